// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): a text column of the tree grid.
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    public class TreeGridTextBoxColumn : DataGridViewTextBoxColumn
    {
    }
}
