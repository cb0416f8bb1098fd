/*
 * Shows the device's memory map as a three-level tree (device, areas, blocks) with hex start and
 * end addresses and sizes, and marks each block's not-blank, lock-bit and OTP state with an image.
 * Block states come from the block-number sets in TempData. Area and device images are not stored
 * anywhere: OwnerImageChecked derives them from the children, giving a full, empty or
 * indeterminate image. On load the tree is built from the top down, and each area's images are
 * rolled up right after its blocks are added. Lock-bit and OTP columns and check boxes are hidden
 * when the device reports no support for them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using AdvancedDataGridView;

namespace RFPV3.GUI
{
    /// <summary>
    /// Dialog whose grid is filled once in the Load handler and whose only output is the state of
    /// the three feedback check boxes.
    /// </summary>
    public class ReadBlockInfoDlg : TestableForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Cell indexes in every node follow the column order given to Columns.AddRange: 0 region,
        /// 1 start, 2 end, 3 size, 4 not-blank, 5 locking, 6 OTP, 7 ColumnDumy. The code below uses
        /// these indexes directly, so reordering the columns changes what each index means.
        /// </summary>
        private AdvancedDataGridView.TreeGridView BlockInfoView;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBoxFeedback;
        private System.Windows.Forms.CheckBox checkBoxOTP;
        private System.Windows.Forms.CheckBox checkBoxLockbit;
        private System.Windows.Forms.CheckBox checkBoxNotBlank;
        private AdvancedDataGridView.TreeGridColumn ColumnRegion;
        private AdvancedDataGridView.TreeGridTextBoxColumn ColumnStart;
        private AdvancedDataGridView.TreeGridTextBoxColumn ColumnEnd;
        private AdvancedDataGridView.TreeGridTextBoxColumn ColumnSize;
        private System.Windows.Forms.DataGridViewImageColumn ColumnNotBlank;
        private System.Windows.Forms.DataGridViewImageColumn ColumnLocking;
        private System.Windows.Forms.DataGridViewImageColumn ColumnOTP;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDumy;

        public ReadBlockInfoDlg()
        {
            InitializeComponent();
            Icon = AppInfo.GetIconResource();
        }

        /// <summary>
        /// Each of the three properties returns the check box's live Checked value, so reading it
        /// after the dialog closes gives the user's final choice.
        /// </summary>
        public bool FeedbackNotblank
        {
            get { return this.checkBoxNotBlank.Checked; }
        }
        public bool FeedbackLockbit
        {
            get { return this.checkBoxLockbit.Checked; }
        }
        public bool FeedbackOTP
        {
            get { return this.checkBoxOTP.Checked; }
        }

        private void ReadBlockInfoDlg_Load(object sender, EventArgs e)
        {
            // An image column draws a placeholder image for null cells by default. Setting
            // NullValue to null makes a null cell draw as blank, which is how "no state" is shown.
            this.ColumnNotBlank.DefaultCellStyle.NullValue = null;
            this.ColumnLocking.DefaultCellStyle.NullValue = null;
            this.ColumnOTP.DefaultCellStyle.NullValue = null;


            // The device root node carries only a name; its address and size cells stay null.
            TreeGridNode deviceNode = addNode(null, ProjectData.Instance.DeviceInfo.DeviceInfo.name, null, null, null);
            foreach (AreaInfo areaInfo in ProjectData.Instance.DeviceInfo.ListArea)
            {
                    String areaSize = Utility.ConvertSizeString(areaInfo.Size);
                    // The end address is inclusive. For example, start 0x00010000 with size 0x400
                    // gives "0x000103FF". X8 pads the address to eight hex digits.
                    TreeGridNode areaNode = addNode(deviceNode, areaInfo.Name, string.Format("0x{0:X8}", areaInfo.StartAddress), string.Format("0x{0:X8}", areaInfo.StartAddress + areaInfo.Size - 1), areaSize);
                    areaNode.DefaultCellStyle.ForeColor = Color.Blue;

                    // A read-only cell means "not supported". OwnerImageChecked skips such cells
                    // when it gathers child states, and it never overwrites a read-only parent
                    // cell.
                    if (!(areaInfo.SupportWrite))
                    {
                        areaNode.Cells[4].ReadOnly = true;
                    }
                    if (!(areaInfo.SupportLockbit))
                    {
                        areaNode.Cells[5].ReadOnly = true;
                    }
                    if (!(areaInfo.SupportOTP))
                    {
                        areaNode.Cells[6].ReadOnly = true;
                    }

                    // Blocks are tied to an area only by a matching AreaType, and the whole block
                    // list is scanned once per area. A block whose AreaType matches no area never
                    // appears in the tree.
                    foreach (BlockInfo block in ProjectData.Instance.DeviceInfo.ListBlock)
                    {
                        if (block.AreaType == areaInfo.AreaType)
                        {
                            String blockSize = Utility.ConvertSizeString(block.Size);
                            TreeGridNode blockNode = addNode(areaNode, block.Name, string.Format("0x{0:X8}", block.StartAddress), string.Format("0x{0:X8}", block.StartAddress + block.Size - 1), blockSize, block.Num);
                            blockNode.DefaultCellStyle.ForeColor = Color.Green;

                            if (!(block.SupportWrite))
                            {
                                blockNode.Cells[4].ReadOnly = true;
                            }
                            if (!(block.SupportLockbit))
                            {
                                blockNode.Cells[5].ReadOnly = true;
                            }
                            if (!(block.SupportOTP))
                            {
                                blockNode.Cells[6].ReadOnly = true;
                            }

                        }
                    }
                    // This runs only after all of the area's blocks exist, because the roll-up
                    // reads the children. Each call also climbs to the device node, so after the
                    // last area the device cells reflect every area.
                    OwnerImageChecked(areaNode, 4);
                    OwnerImageChecked(areaNode, 5);
                    OwnerImageChecked(areaNode, 6);
            }

            if (!(ProjectData.Instance.DeviceInfo.SupportLockbit))
            {
                ColumnLocking.Visible = false;
            }
            if (!(ProjectData.Instance.DeviceInfo.SupportOTP))
            {
                ColumnOTP.Visible = false;
            }

            deviceNode.Expand();
            if (!(ProjectData.Instance.DeviceInfo.SupportLockbit))
            {
                checkBoxLockbit.Visible = false;
            }
            if (!(ProjectData.Instance.DeviceInfo.SupportOTP))
            {
                checkBoxOTP.Visible = false;
            }
        }


        /// <summary>
        /// Overload for the device and area nodes. A null parent adds the node at the grid's top
        /// level. CreateCells gives the node one cell per grid column before any Cells index is
        /// written.
        /// </summary>
        private TreeGridNode addNode(TreeGridNode parent, String name, String start, String end, String size)
        {
            TreeGridNode newnode = new TreeGridNode();
            newnode.CreateCells(BlockInfoView);
            if (parent != null)
            {
                parent.Nodes.Add(newnode);
            }
            else
            {
                this.BlockInfoView.Nodes.Add(newnode);
            }

            newnode.Cells[0].Value = name;
            newnode.Cells[1].Value = start;
            newnode.Cells[2].Value = end;
            newnode.Cells[3].Value = size;
            newnode.Cells[4].Value = null;
            newnode.Cells[5].Value = null;
            newnode.Cells[6].Value = null;
            newnode.Cells[7].Value = null;
            return newnode;
        }

        /// <summary>
        /// Overload for block nodes. It expects a non-null parent and sets status images from the
        /// TempData sets looked up by blocknum.
        /// </summary>
        private TreeGridNode addNode(TreeGridNode parent, String name, String start, String end, String size, int blocknum)
        {
            TreeGridNode newnode = new TreeGridNode();
            newnode.CreateCells(BlockInfoView);
            parent.Nodes.Add(newnode);

            newnode.Cells[0].Value = name;
            newnode.Cells[1].Value = start;
            newnode.Cells[2].Value = end;
            newnode.Cells[3].Value = size;

            if (TempData.Instance.BlockInfoNotBlank.Contains(blocknum))
            {
                // new Bitmap makes a copy, so the transparency and Tag apply only to this cell's
                // image. The Determined tag is what makes the roll-up count the block as fully
                // set.
                Bitmap bmp = new Bitmap(RFPV3.Properties.Resources.check);
                bmp.MakeTransparent(Color.White);
                bmp.Tag = Constants.ReadBlockBmpType.Determined;
                newnode.Cells[4].Value = bmp;
            }
            else
            {
                newnode.Cells[4].Value = null;
            }
            if (TempData.Instance.BlockInfoLockbit.Contains(blocknum))
            {
                Bitmap bmp = new Bitmap(RFPV3.Properties.Resources.lockingBlock);
                bmp.MakeTransparent(Color.White);
                bmp.Tag = Constants.ReadBlockBmpType.Determined;
                newnode.Cells[5].Value = bmp;
            }
            else
            {
                newnode.Cells[5].Value = null;
            }
            if (TempData.Instance.BlockInfoOTP.Contains(blocknum))
            {
                // The OTP state uses the same lockingBlock image as the lock-bit state.
                Bitmap bmp = new Bitmap(RFPV3.Properties.Resources.lockingBlock);
                bmp.MakeTransparent(Color.White);
                bmp.Tag = Constants.ReadBlockBmpType.Determined;
                newnode.Cells[6].Value = bmp;
            }
            else
            {
                newnode.Cells[6].Value = null;
            }

            return newnode;
        }

        /// <summary>
        /// Sets one status column of a parent from its writable children, then repeats this for
        /// each ancestor. Only children whose cell is not read-only are considered. Example: one
        /// child has a Determined image and another is null, so both flags turn false and the
        /// parent gets an indeterminate image. All children Determined gives a full image, and all
        /// children null gives null.
        /// </summary>
        private void OwnerImageChecked(TreeGridNode node, int index)
        {
            Boolean onlyChild_Check = true;
            Boolean onlyChild_NoData = true;

            foreach (TreeGridNode childNode in node.Nodes)
            {
                if (!childNode.Cells[index].ReadOnly)
                {
                    if (childNode.Cells[index].Value != null)
                        onlyChild_NoData = false;

                    if (childNode.Cells[index].Value == null)
                        onlyChild_Check = false;
                    else
                    {
                        // This cast assumes every non-null status image carries a ReadBlockBmpType
                        // tag. Both addNode and this method set one on every image they create.
                        if ((Constants.ReadBlockBmpType)((Bitmap)childNode.Cells[index].Value).Tag == Constants.ReadBlockBmpType.Indeterminate)
                            onlyChild_Check = false;
                    }
                }
            }

            if (!node.Cells[index].ReadOnly)
            {
                if (onlyChild_Check)
                {
                    // Columns 4 and 7 use the check-style images, and the other columns use the
                    // locking-style ones.
                    if (index == 4 || index == 7)
                    {
                        Bitmap bmp;
                        // Top-level nodes (Level 1, the device) get the "Top" image, and deeper
                        // parents get the "Area" image.
                        if (node.Level == 1)//Only Region_Info
                            bmp = new Bitmap(RFPV3.Properties.Resources.checkTop);
                        else
                            bmp = new Bitmap(RFPV3.Properties.Resources.checkArea);
                        bmp.MakeTransparent(Color.White);
                        bmp.Tag = Constants.ReadBlockBmpType.Determined;
                        node.Cells[index].Value = bmp;
                    }
                    else
                    {
                        Bitmap bmp;
                        if (node.Level == 1)//Only Region_Info
                            bmp = new Bitmap(RFPV3.Properties.Resources.lockingTop);
                        else
                            bmp = new Bitmap(RFPV3.Properties.Resources.lockingArea);
                        bmp.MakeTransparent(Color.White);
                        bmp.Tag = Constants.ReadBlockBmpType.Determined;
                        node.Cells[index].Value = bmp;
                    }
                }

                // When no child is writable, both flags stay true. This assignment runs after the
                // full image is set, so the cell ends up empty.
                if (onlyChild_NoData)
                    node.Cells[index].Value = null;

                if (!onlyChild_Check && !onlyChild_NoData)
                {
                    if (index == 4 || index == 7)
                    {
                        Bitmap bmp = new Bitmap(RFPV3.Properties.Resources.checkIndeterminate);
                        bmp.MakeTransparent(Color.White);
                        bmp.Tag = Constants.ReadBlockBmpType.Indeterminate;
                        node.Cells[index].Value = bmp;
                    }
                    else
                    {
                        Bitmap bmp = new Bitmap(RFPV3.Properties.Resources.lockingIndeterminate);
                        bmp.MakeTransparent(Color.White);
                        bmp.Tag = Constants.ReadBlockBmpType.Indeterminate;
                        node.Cells[index].Value = bmp;
                    }
                }
            }

            // Walks upward until Parent is null, recomputing each ancestor from its own children.
            if (node.Parent != null)
            {
                OwnerImageChecked(node.Parent, index);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup. EditMode is EditProgrammatically, so users cannot edit cells.
        /// The three image columns are not marked ReadOnly, which leaves per-cell ReadOnly free to
        /// mark unsupported states. The OK button is the AcceptButton and returns DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadBlockInfoDlg));
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxFeedback = new System.Windows.Forms.GroupBox();
            this.checkBoxOTP = new System.Windows.Forms.CheckBox();
            this.checkBoxLockbit = new System.Windows.Forms.CheckBox();
            this.checkBoxNotBlank = new System.Windows.Forms.CheckBox();
            this.BlockInfoView = new AdvancedDataGridView.TreeGridView();
            this.ColumnRegion = new AdvancedDataGridView.TreeGridColumn();
            this.ColumnStart = new AdvancedDataGridView.TreeGridTextBoxColumn();
            this.ColumnEnd = new AdvancedDataGridView.TreeGridTextBoxColumn();
            this.ColumnSize = new AdvancedDataGridView.TreeGridTextBoxColumn();
            this.ColumnNotBlank = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnLocking = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnOTP = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnDumy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxFeedback.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BlockInfoView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // groupBoxFeedback
            // 
            this.groupBoxFeedback.Controls.Add(this.checkBoxOTP);
            this.groupBoxFeedback.Controls.Add(this.checkBoxLockbit);
            this.groupBoxFeedback.Controls.Add(this.checkBoxNotBlank);
            resources.ApplyResources(this.groupBoxFeedback, "groupBoxFeedback");
            this.groupBoxFeedback.Name = "groupBoxFeedback";
            this.groupBoxFeedback.TabStop = false;
            // 
            // checkBoxOTP
            // 
            resources.ApplyResources(this.checkBoxOTP, "checkBoxOTP");
            this.checkBoxOTP.Name = "checkBoxOTP";
            this.checkBoxOTP.UseVisualStyleBackColor = true;
            // 
            // checkBoxLockbit
            // 
            resources.ApplyResources(this.checkBoxLockbit, "checkBoxLockbit");
            this.checkBoxLockbit.Name = "checkBoxLockbit";
            this.checkBoxLockbit.UseVisualStyleBackColor = true;
            // 
            // checkBoxNotBlank
            // 
            resources.ApplyResources(this.checkBoxNotBlank, "checkBoxNotBlank");
            this.checkBoxNotBlank.Name = "checkBoxNotBlank";
            this.checkBoxNotBlank.UseVisualStyleBackColor = true;
            // 
            // BlockInfoView
            // 
            this.BlockInfoView.AllowUserToAddRows = false;
            this.BlockInfoView.AllowUserToDeleteRows = false;
            this.BlockInfoView.AllowUserToResizeRows = false;
            this.BlockInfoView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.BlockInfoView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.BlockInfoView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.BlockInfoView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnRegion,
            this.ColumnStart,
            this.ColumnEnd,
            this.ColumnSize,
            this.ColumnNotBlank,
            this.ColumnLocking,
            this.ColumnOTP,
            this.ColumnDumy});
            this.BlockInfoView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.BlockInfoView.GridColor = System.Drawing.SystemColors.Window;
            this.BlockInfoView.ImageList = null;
            resources.ApplyResources(this.BlockInfoView, "BlockInfoView");
            this.BlockInfoView.MultiSelect = false;
            this.BlockInfoView.Name = "BlockInfoView";
            this.BlockInfoView.RowHeadersVisible = false;
            this.BlockInfoView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.BlockInfoView.TabStop = false;
            // 
            // ColumnRegion
            // 
            this.ColumnRegion.DefaultNodeImage = null;
            this.ColumnRegion.Frozen = true;
            resources.ApplyResources(this.ColumnRegion, "ColumnRegion");
            this.ColumnRegion.Name = "ColumnRegion";
            this.ColumnRegion.ReadOnly = true;
            this.ColumnRegion.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnStart
            // 
            this.ColumnStart.Frozen = true;
            resources.ApplyResources(this.ColumnStart, "ColumnStart");
            this.ColumnStart.Name = "ColumnStart";
            this.ColumnStart.ReadOnly = true;
            this.ColumnStart.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnEnd
            // 
            this.ColumnEnd.Frozen = true;
            resources.ApplyResources(this.ColumnEnd, "ColumnEnd");
            this.ColumnEnd.Name = "ColumnEnd";
            this.ColumnEnd.ReadOnly = true;
            this.ColumnEnd.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnSize
            // 
            this.ColumnSize.Frozen = true;
            resources.ApplyResources(this.ColumnSize, "ColumnSize");
            this.ColumnSize.Name = "ColumnSize";
            this.ColumnSize.ReadOnly = true;
            this.ColumnSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnNotBlank
            // 
            this.ColumnNotBlank.Frozen = true;
            resources.ApplyResources(this.ColumnNotBlank, "ColumnNotBlank");
            this.ColumnNotBlank.Name = "ColumnNotBlank";
            this.ColumnNotBlank.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnLocking
            // 
            this.ColumnLocking.Frozen = true;
            resources.ApplyResources(this.ColumnLocking, "ColumnLocking");
            this.ColumnLocking.Name = "ColumnLocking";
            this.ColumnLocking.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnOTP
            // 
            this.ColumnOTP.Frozen = true;
            resources.ApplyResources(this.ColumnOTP, "ColumnOTP");
            this.ColumnOTP.Name = "ColumnOTP";
            this.ColumnOTP.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnDumy
            // 
            this.ColumnDumy.Frozen = true;
            resources.ApplyResources(this.ColumnDumy, "ColumnDumy");
            this.ColumnDumy.Name = "ColumnDumy";
            this.ColumnDumy.ReadOnly = true;
            this.ColumnDumy.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnDumy.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ReadBlockInfoDlg
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.groupBoxFeedback);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.BlockInfoView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "ReadBlockInfoDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ReadBlockInfoDlg_Load);
            this.groupBoxFeedback.ResumeLayout(false);
            this.groupBoxFeedback.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BlockInfoView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
