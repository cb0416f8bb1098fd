// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): a small
// tree grid built on DataGridView with only the members RFPV3 calls.
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    /// <summary>
    /// A DataGridView whose rows are TreeGridNodes. Every node of the tree is a row of the grid,
    /// placed after its parent and earlier siblings; a collapsed node's descendants stay in the
    /// grid as hidden rows. Clicking the +/- glyph of the tree column expands or collapses a node.
    /// </summary>
    public class TreeGridView : DataGridView
    {
        private readonly TreeGridNode root;

        public TreeGridView()
        {
            this.root = new TreeGridNode(this);
            this.RowTemplate = new TreeGridNode();
            this.AllowUserToAddRows = false;
        }

        /// <summary>The top-level nodes (their Parent is null, their Level 1).</summary>
        public TreeGridNodeCollection Nodes
        {
            get { return this.root.Nodes; }
        }

        public TreeGridNode CurrentNode
        {
            get { return this.CurrentRow as TreeGridNode; }
        }

        public ImageList ImageList { get; set; }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && this.Columns[e.ColumnIndex] is TreeGridColumn)
            {
                TreeGridNode node = this.Rows[e.RowIndex] as TreeGridNode;
                if (node != null && node.HasChildren && e.X < TreeGridCell.GlyphRight(node))
                {
                    if (node.IsExpanded)
                    {
                        node.Collapse();
                    }
                    else
                    {
                        node.Expand();
                    }
                    return;
                }
            }
            base.OnCellMouseDown(e);
        }

        /// <summary>Puts a node that has just joined the tree, and its subtree, into the rows.</summary>
        internal void InsertRows(TreeGridNode node)
        {
            TreeGridNode parent = node.ParentInternal;
            int index = this.LastRowIndex(parent, node) + 1;
            this.Rows.Insert(index, node);
            node.Visible = parent.IsRoot || (parent.Visible && parent.IsExpanded);
            if (node.HasChildren)
            {
                foreach (TreeGridNode child in node.Nodes)
                {
                    this.InsertRows(child);
                }
            }
        }

        internal void RemoveRows(TreeGridNode node)
        {
            if (node.HasChildren)
            {
                foreach (TreeGridNode child in node.Nodes)
                {
                    this.RemoveRows(child);
                }
            }
            if (node.DataGridView == this)
            {
                this.Rows.Remove(node);
            }
        }

        /// <summary>Shows or hides the descendants of a node after it was expanded or collapsed.</summary>
        internal void UpdateVisibility(TreeGridNode node)
        {
            bool visible = (node.IsRoot || node.Visible) && node.IsExpanded;
            foreach (TreeGridNode child in node.Nodes)
            {
                if (child.DataGridView == this)
                {
                    child.Visible = visible;
                    this.UpdateVisibility(child);
                }
            }
        }

        /// <summary>The row index of the last row of node's subtree, leaving out 'except'.</summary>
        private int LastRowIndex(TreeGridNode node, TreeGridNode except)
        {
            int last = node.IsRoot ? -1 : node.Index;
            foreach (TreeGridNode child in node.Nodes)
            {
                if (child != except && child.DataGridView == this)
                {
                    last = this.LastRowIndex(child, except);
                }
            }
            return last;
        }
    }
}
