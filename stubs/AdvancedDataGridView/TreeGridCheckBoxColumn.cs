// Stand-in for the AdvancedDataGridView control library (outside code, not in this tree): a check box column of the tree grid.
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    /// <summary>A check box column; with ThreeState its values are CheckState.</summary>
    public class TreeGridCheckBoxColumn : DataGridViewCheckBoxColumn
    {
    }
}
