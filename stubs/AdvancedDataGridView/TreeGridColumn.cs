// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): the tree
// column and its cell, which draw the indentation and the +/- glyph; only the members RFPV3 calls.
using System.Drawing;
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public TreeGridColumn()
        {
            this.CellTemplate = new TreeGridCell();
        }

        /// <summary>An image drawn before every node's text, or null for none.</summary>
        public Image DefaultNodeImage { get; set; }

        public override object Clone()
        {
            TreeGridColumn column = (TreeGridColumn)base.Clone();
            column.DefaultNodeImage = this.DefaultNodeImage;
            return column;
        }
    }

    public class TreeGridCell : DataGridViewTextBoxCell
    {
        internal const int IndentWidth = 16;
        private const int GlyphSize = 9;

        /// <summary>The right edge (from the cell's left) of the glyph area of a node.</summary>
        internal static int GlyphRight(TreeGridNode node)
        {
            return (node.Level - 1) * IndentWidth + IndentWidth;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            TreeGridNode node = rowIndex >= 0 && this.DataGridView != null ? this.DataGridView.Rows[rowIndex] as TreeGridNode : null;
            int left = cellBounds.X + (node != null ? GlyphRight(node) : IndentWidth);
            if (node != null && node.HasChildren)
            {
                Rectangle box = new Rectangle(left - IndentWidth + (IndentWidth - GlyphSize) / 2,
                    cellBounds.Y + (cellBounds.Height - GlyphSize) / 2, GlyphSize - 1, GlyphSize - 1);
                graphics.FillRectangle(Brushes.White, box);
                graphics.DrawRectangle(Pens.Gray, box);
                int midY = box.Y + box.Height / 2;
                int midX = box.X + box.Width / 2;
                graphics.DrawLine(Pens.Black, box.X + 2, midY, box.Right - 2, midY);
                if (!node.IsExpanded)
                {
                    graphics.DrawLine(Pens.Black, midX, box.Y + 2, midX, box.Bottom - 2);
                }
            }

            TreeGridColumn column = this.OwningColumn as TreeGridColumn;
            if (column != null && column.DefaultNodeImage != null)
            {
                Image image = column.DefaultNodeImage;
                graphics.DrawImage(image, left, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
                left += image.Width + 2;
            }

            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0 && formattedValue is string text)
            {
                bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
                Rectangle textBounds = new Rectangle(left, cellBounds.Y, cellBounds.Right - left, cellBounds.Height);
                TextRenderer.DrawText(graphics, text, cellStyle.Font, textBounds,
                    selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }
    }
}
