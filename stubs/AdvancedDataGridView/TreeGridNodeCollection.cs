// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): the
// children of a tree grid node, with only the members RFPV3 calls.
using System.Collections;
using System.Collections.Generic;

namespace AdvancedDataGridView
{
    public class TreeGridNodeCollection : IEnumerable<TreeGridNode>
    {
        private readonly TreeGridNode owner;
        private readonly List<TreeGridNode> list = new List<TreeGridNode>();

        internal TreeGridNodeCollection(TreeGridNode owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        public void Add(TreeGridNode node)
        {
            node.ParentInternal = this.owner;
            this.list.Add(node);
            TreeGridView grid = this.owner.Grid;
            if (grid != null && (this.owner.IsRoot || this.owner.DataGridView == grid))
            {
                grid.InsertRows(node);
                if (!this.owner.IsRoot)
                {
                    grid.InvalidateRow(this.owner.Index);
                }
            }
        }

        public bool Remove(TreeGridNode node)
        {
            TreeGridView grid = this.owner.Grid;
            if (grid != null)
            {
                grid.RemoveRows(node);
            }
            node.ParentInternal = null;
            return this.list.Remove(node);
        }

        public void Clear()
        {
            foreach (TreeGridNode node in this.list.ToArray())
            {
                this.Remove(node);
            }
        }

        public IEnumerator<TreeGridNode> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
