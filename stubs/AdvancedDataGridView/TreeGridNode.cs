// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): one node
// of the tree grid, with only the members RFPV3 calls.
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    /// <summary>
    /// A row of a TreeGridView that is also a tree node. A node joins the grid's rows once it is
    /// added under the grid's Nodes or under a node that is already in the grid.
    /// </summary>
    public class TreeGridNode : DataGridViewRow
    {
        private TreeGridNodeCollection nodes;
        private readonly TreeGridView rootOf;

        public TreeGridNode()
        {
        }

        /// <summary>The hidden root that holds a grid's top-level nodes.</summary>
        internal TreeGridNode(TreeGridView grid)
        {
            this.rootOf = grid;
            this.IsExpanded = true;
        }

        internal bool IsRoot
        {
            get { return this.rootOf != null; }
        }

        /// <summary>The grid this node's tree belongs to, or null while the tree is detached.</summary>
        internal TreeGridView Grid
        {
            get { return this.rootOf ?? (this.ParentInternal != null ? this.ParentInternal.Grid : null); }
        }

        internal TreeGridNode ParentInternal { get; set; }

        public TreeGridNodeCollection Nodes
        {
            get { return this.nodes ?? (this.nodes = new TreeGridNodeCollection(this)); }
        }

        /// <summary>The parent node; null for a top-level node.</summary>
        public TreeGridNode Parent
        {
            get { return this.ParentInternal == null || this.ParentInternal.IsRoot ? null : this.ParentInternal; }
        }

        /// <summary>1 for a top-level node, 2 for its children and so on.</summary>
        public int Level
        {
            get { return this.Parent == null ? 1 : this.Parent.Level + 1; }
        }

        public bool IsExpanded { get; private set; }

        public bool HasChildren
        {
            get { return this.nodes != null && this.nodes.Count > 0; }
        }

        public void Expand()
        {
            this.IsExpanded = true;
            this.UpdateGrid();
        }

        public void Collapse()
        {
            this.IsExpanded = false;
            this.UpdateGrid();
        }

        private void UpdateGrid()
        {
            TreeGridView grid = this.Grid;
            if (grid != null && this.DataGridView == grid)
            {
                grid.UpdateVisibility(this);
                grid.InvalidateRow(this.Index);
            }
        }
    }
}
