/*
 * Shows a device's memory layout as a three-level tree grid, with one top device row, one row per
 * area and one row per block, and four check box columns: Erase, Select (PV), Lockbit and OTP.
 * LoadData builds the tree from ProjectData.Instance.DeviceInfo when the grid is empty. On later
 * calls it refreshes block check states from the shared ProjectData.Instance.BlockSettingTab
 * lists, and SaveData writes checked, editable block cells back into those lists. A click toggles
 * a cell in every selected row and its subtree, then OwnerButtonChecked recomputes ancestor states
 * as Checked, Unchecked or Indeterminate. Block rows are matched to list entries by the number
 * left after removing "Block" from the row name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using AdvancedDataGridView;
using System.ComponentModel;
using System.Drawing;

namespace RFPV3.GUI;
public class BlockSettingTab : UserControl
{
    private IContainer components;

    private TreeGridView BlockTreeView;

    private TreeGridColumn ColumnRegion;

    private TreeGridTextBoxColumn ColumnStart;

    private TreeGridTextBoxColumn ColumnEnd;

    private TreeGridTextBoxColumn ColumnSize;

    private TreeGridCheckBoxColumn ColumnErase;

    private TreeGridCheckBoxColumn ColumnPV;

    private TreeGridCheckBoxColumn ColumnLock;

    private TreeGridCheckBoxColumn ColumnOTP;

    /// <summary>
    /// Read-only filler column with an empty header placed after the check box columns; it is index
    /// 8, so it falls outside the 4..7 cell indexes used by the code.
    /// </summary>
    private DataGridViewTextBoxColumn ColumnDumy;

    public BlockSettingTab()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs on both show and hide, but reloads only when the args are the shared EventArgs.Empty
    /// instance (a reference comparison); any other args object skips LoadData.
    /// </summary>
    private void BlockSettingTab_VisibleChanged(object sender, EventArgs e)
    {
        if (e == EventArgs.Empty)
        {
            LoadData();
        }
    }

    /// <summary>
    /// Also wired to CellContentDoubleClick, so each click of a double click toggles. Column index
    /// &gt;= 4 limits this to the check box columns, and the ReadOnly test excludes the filler
    /// column and unsupported cells.
    /// </summary>
    private void BlockTreeViewCellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        if (BlockTreeView.CurrentCell != null && !BlockTreeView.CurrentCell.ReadOnly && e.RowIndex >= 0 && BlockTreeView.CurrentCell.ColumnIndex >= 4)
        {
            // Values are stored as CheckState by addNode and OwnerButtonChecked, so the cast
            // holds; Indeterminate falls to the else branch, so a mixed parent becomes Unchecked
            // when clicked.
            CheckState check = (CheckState)BlockTreeView.CurrentCell.Value;
            if (check == CheckState.Unchecked)
            {
                check = CheckState.Checked;
            }
            else
            {
                check = CheckState.Unchecked;
            }
            // With FullRowSelect, every selected row gets the new state, not only the clicked one;
            // rows whose cell in this column is read-only are skipped.
            foreach (TreeGridNode node in BlockTreeView.SelectedRows)
            {
                if (!node.Cells[BlockTreeView.CurrentCell.ColumnIndex].ReadOnly)
                {
                    ChildButtonChecked(node, BlockTreeView.CurrentCell.ColumnIndex, check);
                }
            }
            // Recomputes ancestors of the clicked row only, from its parent up to the top row.
            if (BlockTreeView.CurrentNode.Parent != null) OwnerButtonChecked(BlockTreeView.CurrentNode.Parent, BlockTreeView.CurrentCell.ColumnIndex);
        }
    }

    /// <summary>
    /// Adds a row at the root when parent is null, otherwise under parent. Cell indexes follow the
    /// column order set in InitializeComponent: 0 name, 1 start, 2 end, 3 size, 4..7 the check
    /// boxes.
    /// </summary>
    private TreeGridNode addNode(TreeGridNode parent, string name, string start, string end, string size, CheckState erase, CheckState pv, CheckState locking, CheckState otp)
    {
        TreeGridNode node = new TreeGridNode();
        node.CreateCells(BlockTreeView);
        if (parent != null)
        {
            parent.Nodes.Add(node);
        }
        else
        {
            BlockTreeView.Nodes.Add(node);
        }
        node.Cells[0].Value = name;
        node.Cells[1].Value = start;
        node.Cells[2].Value = end;
        node.Cells[3].Value = size;
        node.Cells[4].Value = erase;
        node.Cells[5].Value = pv;
        node.Cells[6].Value = locking;
        node.Cells[7].Value = otp;
        return node;
    }

    /// <summary>
    /// Block row overload; parent must be non-null. Erase starts Unchecked, while Select starts
    /// Checked if the block number is in ListPV or in ListErase.
    /// </summary>
    private TreeGridNode addNode(TreeGridNode parent, string name, string start, string end, string size, int blocknum)
    {
        TreeGridNode node = new TreeGridNode();
        node.CreateCells(BlockTreeView);
        parent.Nodes.Add(node);
        node.Cells[0].Value = name;
        node.Cells[1].Value = start;
        node.Cells[2].Value = end;
        node.Cells[3].Value = size;
        node.Cells[4].Value = CheckState.Unchecked;
        if (ProjectData.Instance.BlockSettingTab.ListPV.Contains(blocknum) || ProjectData.Instance.BlockSettingTab.ListErase.Contains(blocknum))
        {
            node.Cells[5].Value = CheckState.Checked;
        }
        else
        {
            node.Cells[5].Value = CheckState.Unchecked;
        }
        if (ProjectData.Instance.BlockSettingTab.ListLockbit.Contains(blocknum))
        {
            node.Cells[6].Value = CheckState.Checked;
        }
        else
        {
            node.Cells[6].Value = CheckState.Unchecked;
        }
        if (ProjectData.Instance.BlockSettingTab.ListOTP.Contains(blocknum))
        {
            node.Cells[7].Value = CheckState.Checked;
        }
        else
        {
            node.Cells[7].Value = CheckState.Unchecked;
        }
        return node;
    }

    /// <summary>
    /// Sets the node's own cell without checking ReadOnly; the caller checks it. Recursion descends
    /// only through editable children, so a read-only child also shields its whole subtree.
    /// </summary>
    private void ChildButtonChecked(TreeGridNode node, int index, CheckState chk)
    {
        node.Cells[index].Value = chk;
        foreach (TreeGridNode n in node.Nodes)
        {
            if (!n.Cells[index].ReadOnly)
            {
                ChildButtonChecked(n, index, chk);
            }
        }
    }

    /// <summary>
    /// Only editable children are counted. Example: children Checked and Unchecked give
    /// Indeterminate. With no editable children both flags stay true, so Checked is set and then
    /// overwritten, leaving Unchecked. The walk continues to the root even when this node's cell is
    /// read-only.
    /// </summary>
    private void OwnerButtonChecked(TreeGridNode node, int index)
    {
        bool allChecked = true;
        bool allUnchecked = true;
        foreach (TreeGridNode n in node.Nodes)
        {
            if (!n.Cells[index].ReadOnly)
            {
                if ((CheckState)n.Cells[index].Value != CheckState.Checked)
                {
                    allChecked = false;
                }
                if ((CheckState)n.Cells[index].Value != CheckState.Unchecked)
                {
                    allUnchecked = false;
                }
            }
        }
        if (!node.Cells[index].ReadOnly)
        {
            if (allChecked)
            {
                node.Cells[index].Value = CheckState.Checked;
            }
            if (allUnchecked)
            {
                node.Cells[index].Value = CheckState.Unchecked;
            }
            if (!allChecked && !allUnchecked)
            {
                node.Cells[index].Value = CheckState.Indeterminate;
            }
        }
        if (node.Parent != null)
        {
            OwnerButtonChecked(node.Parent, index);
        }
    }

    /// <summary>
    /// End address is start + size - 1, e.g. start 0x00001000 and size 0x400 give "0x000013FF". A
    /// cell is made read-only where the area or block lacks that support, so clicks and SaveData
    /// skip it.
    /// </summary>
    private void BlockSettingTabTreeAppendNodeArea(TreeGridNode nodeTop, AreaInfo area)
    {
        string areaSize = Utility.ConvertSizeString(area.Size);
        TreeGridNode nodeArea = addNode(nodeTop, area.Name, $"0x{area.StartAddress:X8}", $"0x{area.StartAddress + area.Size - 1:X8}", areaSize, CheckState.Unchecked, CheckState.Unchecked, CheckState.Unchecked, CheckState.Unchecked);
        nodeArea.DefaultCellStyle.ForeColor = Color.Blue;
        if (!area.SupportErase)
        {
            nodeArea.Cells[4].ReadOnly = true;
        }
        if (!area.SupportWrite)
        {
            nodeArea.Cells[5].ReadOnly = true;
        }
        if (!area.SupportLockbit)
        {
            nodeArea.Cells[6].ReadOnly = true;
        }
        if (!area.SupportOTP)
        {
            nodeArea.Cells[7].ReadOnly = true;
        }
        // Blocks are taken from the device-wide list and kept only if their AreaType matches this
        // area, in list order.
        foreach (BlockInfo blockinfo in ProjectData.Instance.DeviceInfo.ListBlock)
        {
            if (blockinfo.AreaType == area.AreaType)
            {
                string blockSize = Utility.ConvertSizeString(blockinfo.Size);
                TreeGridNode nodeBlock = addNode(nodeArea, blockinfo.Name, $"0x{blockinfo.StartAddress:X8}", $"0x{blockinfo.StartAddress + blockinfo.Size - 1:X8}", blockSize, blockinfo.Num);
                nodeBlock.DefaultCellStyle.ForeColor = Color.Green;
                if (!blockinfo.SupportErase)
                {
                    nodeBlock.Cells[4].ReadOnly = true;
                }
                if (!blockinfo.SupportWrite)
                {
                    nodeBlock.Cells[5].ReadOnly = true;
                }
                if (!blockinfo.SupportLockbit)
                {
                    nodeBlock.Cells[6].ReadOnly = true;
                }
                if (!blockinfo.SupportOTP)
                {
                    nodeBlock.Cells[7].ReadOnly = true;
                }
            }
        }
        // Sets the area's states from its new blocks, and through the recursion refreshes the top
        // row too.
        OwnerButtonChecked(nodeArea, 4);
        OwnerButtonChecked(nodeArea, 5);
        OwnerButtonChecked(nodeArea, 6);
        OwnerButtonChecked(nodeArea, 7);
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, because removing from parent.Nodes while
    /// enumerating it would break the foreach. Every child whose name equals area_name is removed.
    /// </summary>
    private void BlockSettingTabTreeRemoveNodeArea(TreeGridNode parent, string area_name)
    {
        List<TreeGridNode> matches = new List<TreeGridNode>();
        foreach (TreeGridNode node in parent.Nodes)
        {
            if (node.Cells[0].Value.ToString() == area_name)
            {
                matches.Add(node);
            }
        }
        foreach (TreeGridNode match in matches)
        {
            parent.Nodes.Remove(match);
        }
    }

    public void BlockSettingTabTreeDelete()
    {
        BlockTreeView.Nodes.Clear();
    }

    public void LoadData()
    {
        // An empty grid means a first load, so the full tree is built; otherwise only the existing
        // rows are refreshed.
        if (BlockTreeView.RowCount == 0)
        {
            TreeGridNode nodeTop = addNode(null, ProjectData.Instance.DeviceInfo.DeviceInfo.name, null, null, null, CheckState.Unchecked, CheckState.Unchecked, CheckState.Unchecked, CheckState.Unchecked);
            foreach (AreaInfo area in ProjectData.Instance.DeviceInfo.ListArea)
            {
                BlockSettingTabTreeAppendNodeArea(nodeTop, area);
            }
            // The Erase column is hidden whatever the device reports; Lockbit and OTP columns
            // follow device support.
            ColumnErase.Visible = false;
            if (ProjectData.Instance.DeviceInfo.SupportLockbit)
            {
                ColumnLock.Visible = true;
            }
            else
            {
                ColumnLock.Visible = false;
            }
            if (ProjectData.Instance.DeviceInfo.SupportOTP)
            {
                ColumnOTP.Visible = true;
            }
            else
            {
                ColumnOTP.Visible = false;
            }
            nodeTop.Expand();
            return;
        }
        TreeGridNode existingTop = BlockTreeView.Nodes.First();
        // Rebuilds the "External Flash 1" area once per request: it is removed, re-added from
        // AREA_EXTERNAL1 areas only when external memory operation is enabled, and the flag is
        // then cleared.
        if (ProjectData.Instance.UpdateExternalMemoryArea)
        {
            BlockSettingTabTreeRemoveNodeArea(existingTop, "External Flash 1");
            if (ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation)
            {
                foreach (AreaInfo area in ProjectData.Instance.DeviceInfo.ListArea)
                {
                    if (area.AreaType == Constants.AreaType.AREA_EXTERNAL1)
                    {
                        BlockSettingTabTreeAppendNodeArea(existingTop, area);
                    }
                }
            }
            ProjectData.Instance.UpdateExternalMemoryArea = false;
        }
        // Unlike the block addNode overload, Select here reflects only ListPV, and Erase reflects
        // ListErase.
        foreach (TreeGridNode nodeArea in existingTop.Nodes)
        {
            foreach (TreeGridNode nodeBlock in nodeArea.Nodes)
            {
                // Takes the block number from the row name, e.g. "Block12" gives 12; a name that
                // leaves non-digits throws FormatException.
                int blocknum = int.Parse(((string)nodeBlock.Cells[0].Value).Replace("Block", ""));
                if (ProjectData.Instance.BlockSettingTab.ListErase.Contains(blocknum))
                {
                    nodeBlock.Cells[4].Value = CheckState.Checked;
                }
                else
                {
                    nodeBlock.Cells[4].Value = CheckState.Unchecked;
                }
                if (ProjectData.Instance.BlockSettingTab.ListPV.Contains(blocknum))
                {
                    nodeBlock.Cells[5].Value = CheckState.Checked;
                }
                else
                {
                    nodeBlock.Cells[5].Value = CheckState.Unchecked;
                }
                if (ProjectData.Instance.BlockSettingTab.ListLockbit.Contains(blocknum))
                {
                    nodeBlock.Cells[6].Value = CheckState.Checked;
                }
                else
                {
                    nodeBlock.Cells[6].Value = CheckState.Unchecked;
                }
                if (ProjectData.Instance.BlockSettingTab.ListOTP.Contains(blocknum))
                {
                    nodeBlock.Cells[7].Value = CheckState.Checked;
                }
                else
                {
                    nodeBlock.Cells[7].Value = CheckState.Unchecked;
                }
            }
            // Area states are recomputed after their blocks change, because refreshed block cells
            // do not update their parents.
            OwnerButtonChecked(nodeArea, 4);
            OwnerButtonChecked(nodeArea, 5);
            OwnerButtonChecked(nodeArea, 6);
            OwnerButtonChecked(nodeArea, 7);
        }
    }

    /// <summary>
    /// Does nothing before the tree exists. Otherwise the four lists are cleared and rebuilt from
    /// block rows only; a read-only cell is not saved even if it shows Checked.
    /// </summary>
    public void SaveData()
    {
        if (BlockTreeView.RowCount != 0)
        {
            ProjectData.Instance.BlockSettingTab.ListErase.Clear();
            ProjectData.Instance.BlockSettingTab.ListPV.Clear();
            ProjectData.Instance.BlockSettingTab.ListLockbit.Clear();
            ProjectData.Instance.BlockSettingTab.ListOTP.Clear();
            TreeGridNode nodeTop = BlockTreeView.Nodes.First();
            foreach (TreeGridNode nodeArea in nodeTop.Nodes)
            {
                foreach (TreeGridNode nodeBlock in nodeArea.Nodes)
                {
                    int blocknum = int.Parse(((string)nodeBlock.Cells[0].Value).Replace("Block", ""));
                    if (!nodeBlock.Cells[4].ReadOnly && (CheckState)nodeBlock.Cells[4].Value == CheckState.Checked)
                    {
                        ProjectData.Instance.BlockSettingTab.ListErase.Add(blocknum);
                    }
                    if (!nodeBlock.Cells[5].ReadOnly && (CheckState)nodeBlock.Cells[5].Value == CheckState.Checked)
                    {
                        ProjectData.Instance.BlockSettingTab.ListPV.Add(blocknum);
                    }
                    if (!nodeBlock.Cells[6].ReadOnly && (CheckState)nodeBlock.Cells[6].Value == CheckState.Checked)
                    {
                        ProjectData.Instance.BlockSettingTab.ListLockbit.Add(blocknum);
                    }
                    if (!nodeBlock.Cells[7].ReadOnly && (CheckState)nodeBlock.Cells[7].Value == CheckState.Checked)
                    {
                        ProjectData.Instance.BlockSettingTab.ListOTP.Add(blocknum);
                    }
                }
            }
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The column order added here fixes the cell indexes used throughout. EditProgrammatically
    /// keeps users from editing cells directly, so check boxes change only through the click
    /// handler, and ThreeState lets the Indeterminate parent state display.
    /// </summary>
    private void InitializeComponent()
    {
        this.BlockTreeView = new AdvancedDataGridView.TreeGridView();
        this.ColumnRegion = new AdvancedDataGridView.TreeGridColumn();
        this.ColumnStart = new AdvancedDataGridView.TreeGridTextBoxColumn();
        this.ColumnEnd = new AdvancedDataGridView.TreeGridTextBoxColumn();
        this.ColumnSize = new AdvancedDataGridView.TreeGridTextBoxColumn();
        this.ColumnErase = new AdvancedDataGridView.TreeGridCheckBoxColumn();
        this.ColumnPV = new AdvancedDataGridView.TreeGridCheckBoxColumn();
        this.ColumnLock = new AdvancedDataGridView.TreeGridCheckBoxColumn();
        this.ColumnOTP = new AdvancedDataGridView.TreeGridCheckBoxColumn();
        this.ColumnDumy = new System.Windows.Forms.DataGridViewTextBoxColumn();
        ((System.ComponentModel.ISupportInitialize)(this.BlockTreeView)).BeginInit();
        this.SuspendLayout();
        // 
        // BlockTreeView
        // 
        this.BlockTreeView.AllowUserToAddRows = false;
        this.BlockTreeView.AllowUserToDeleteRows = false;
        this.BlockTreeView.AllowUserToResizeRows = false;
        this.BlockTreeView.BackgroundColor = System.Drawing.SystemColors.Window;
        this.BlockTreeView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
        this.BlockTreeView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        this.BlockTreeView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnRegion,
            this.ColumnStart,
            this.ColumnEnd,
            this.ColumnSize,
            this.ColumnErase,
            this.ColumnPV,
            this.ColumnLock,
            this.ColumnOTP,
            this.ColumnDumy});
        this.BlockTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.BlockTreeView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
        this.BlockTreeView.GridColor = System.Drawing.SystemColors.Window;
        this.BlockTreeView.ImageList = null;
        this.BlockTreeView.Location = new System.Drawing.Point(0, 0);
        this.BlockTreeView.Name = "BlockTreeView";
        this.BlockTreeView.RowHeadersVisible = false;
        this.BlockTreeView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.BlockTreeView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.BlockTreeView.Size = new System.Drawing.Size(595, 296);
        this.BlockTreeView.TabIndex = 1;
        this.BlockTreeView.TabStop = false;
        this.BlockTreeView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.BlockTreeViewCellContentClick);
        this.BlockTreeView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.BlockTreeViewCellContentClick);
        // 
        // ColumnRegion
        // 
        this.ColumnRegion.DefaultNodeImage = null;
        this.ColumnRegion.Frozen = true;
        this.ColumnRegion.HeaderText = "Region";
        this.ColumnRegion.Name = "ColumnRegion";
        this.ColumnRegion.ReadOnly = true;
        this.ColumnRegion.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.ColumnRegion.Width = 180;
        // 
        // ColumnStart
        // 
        this.ColumnStart.Frozen = true;
        this.ColumnStart.HeaderText = "Start";
        this.ColumnStart.Name = "ColumnStart";
        this.ColumnStart.ReadOnly = true;
        this.ColumnStart.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.ColumnStart.Width = 85;
        // 
        // ColumnEnd
        // 
        this.ColumnEnd.Frozen = true;
        this.ColumnEnd.HeaderText = "End";
        this.ColumnEnd.Name = "ColumnEnd";
        this.ColumnEnd.ReadOnly = true;
        this.ColumnEnd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.ColumnEnd.Width = 85;
        // 
        // ColumnSize
        // 
        this.ColumnSize.Frozen = true;
        this.ColumnSize.HeaderText = "Size";
        this.ColumnSize.Name = "ColumnSize";
        this.ColumnSize.ReadOnly = true;
        this.ColumnSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.ColumnSize.Width = 40;
        // 
        // ColumnErase
        // 
        this.ColumnErase.Frozen = true;
        this.ColumnErase.HeaderText = "Erase";
        this.ColumnErase.Name = "ColumnErase";
        this.ColumnErase.ThreeState = true;
        this.ColumnErase.Width = 45;
        // 
        // ColumnPV
        // 
        this.ColumnPV.Frozen = true;
        this.ColumnPV.HeaderText = "Select";
        this.ColumnPV.Name = "ColumnPV";
        this.ColumnPV.Resizable = System.Windows.Forms.DataGridViewTriState.True;
        this.ColumnPV.ThreeState = true;
        this.ColumnPV.Width = 45;
        // 
        // ColumnLock
        // 
        this.ColumnLock.Frozen = true;
        this.ColumnLock.HeaderText = "Lockbit";
        this.ColumnLock.Name = "ColumnLock";
        this.ColumnLock.ThreeState = true;
        this.ColumnLock.Width = 45;
        // 
        // ColumnOTP
        // 
        this.ColumnOTP.Frozen = true;
        this.ColumnOTP.HeaderText = "OTP";
        this.ColumnOTP.Name = "ColumnOTP";
        this.ColumnOTP.ThreeState = true;
        this.ColumnOTP.Width = 45;
        // 
        // ColumnDumy
        // 
        this.ColumnDumy.Frozen = true;
        this.ColumnDumy.HeaderText = "";
        this.ColumnDumy.Name = "ColumnDumy";
        this.ColumnDumy.ReadOnly = true;
        this.ColumnDumy.Resizable = System.Windows.Forms.DataGridViewTriState.False;
        this.ColumnDumy.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
        this.ColumnDumy.Width = 590;
        // 
        // BlockSettingTab
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.ControlLight;
        this.Controls.Add(this.BlockTreeView);
        this.Name = "BlockSettingTab";
        this.Size = new System.Drawing.Size(595, 296);
        this.VisibleChanged += new System.EventHandler(this.BlockSettingTab_VisibleChanged);
        ((System.ComponentModel.ISupportInitialize)(this.BlockTreeView)).EndInit();
        this.ResumeLayout(false);

    }
}
