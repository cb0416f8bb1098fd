// The layout of MainForm: the menu, the pages with the five tabs and richTextBoxLog, the message
// log. MainForm.Pages.cs holds what the menu and pages do.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            // Menu
            this.menuStrip = new MenuStrip();
            this.saveProjectToolStripMenuItem = MenuItem("&Save Project", (s, e) => SaveProject());
            ToolStripMenuItem fileMenu = MenuItem("&File", null);
            fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&New Project...", (s, e) => NewProject()),
                MenuItem("&Open Project...", openProjectToolStripMenuItem_Click), this.saveProjectToolStripMenuItem,
                new ToolStripSeparator(), MenuItem("File &Password...", (s, e) => SetFilePassword()),
                new ToolStripSeparator(), MenuItem("E&xit", (s, e) => Close()) });
            this.deviceToolStripMenuItem = MenuItem("&Device", null);
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                MenuItem("&Start", (s, e) => StartProjectOperations()), new ToolStripSeparator(),
                MenuItem("&Blank Check", (s, e) => RunOperations(Constants.OperationType.Blank_Check)),
                MenuItem("Si&gnature", (s, e) => RunOperations(Constants.OperationType.Signature)),
                MenuItem("&Read Memory...", readMemoryToolStripMenuItem_Click),
                MenuItem("Read Block &Information", (s, e) => ReadBlockInfo()),
                MenuItem("Read Flash &Options", (s, e) => ReadFlashOptions()),
                MenuItem("&Initialize", (s, e) => RunOperations(Constants.OperationType.Initialize)) });
            this.menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, this.deviceToolStripMenuItem });

            // Operation page: program files, endian, Start
            this.labelProject = Place(new Label { AutoSize = true }, 8, 10, 0, 0, "");
            this.labelDevice = Place(new Label { AutoSize = true }, 8, 30, 0, 0, "");
            this.listBoxProgramFiles = Place(new ListBox { HorizontalScrollbar = true }, 10, 20, 460, 134, null);
            Button buttonAddFile = Place(new Button(), 480, 20, 90, 23, "&Add...");
            buttonAddFile.Click += buttonAddFile_Click;
            Button buttonRemoveFile = Place(new Button(), 480, 50, 90, 23, "&Remove");
            buttonRemoveFile.Click += buttonRemoveFile_Click;
            GroupBox groupBoxProgramFiles = Place(new GroupBox(), 8, 55, 580, 165, "Program Files");
            groupBoxProgramFiles.Controls.AddRange(new Control[] { this.listBoxProgramFiles, buttonAddFile, buttonRemoveFile });
            this.labelEndian = Place(new Label { AutoSize = true }, 8, 233, 0, 0, "Endian:");
            this.comboBoxEndian = Place(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 80, 230, 200, 21, null);
            this.comboBoxEndian.Items.AddRange(Enum.GetValues(typeof(Constants.EndianType)).Cast<object>().ToArray());
            this.buttonStart = Place(new Button { Font = new Font(Font.FontFamily, 12F, FontStyle.Bold) }, 8, 265, 160, 40, "Start");
            this.buttonStart.Click += (s, e) => StartProjectOperations();
            this.tabPageOperation = Page("Operation", this.labelProject, this.labelDevice, groupBoxProgramFiles,
                this.labelEndian, this.comboBoxEndian, this.buttonStart);

            // Operation settings page: the fields of OperationSettingTab and the operation list
            this.checkedListBoxOperation = Place(new CheckedListBox { CheckOnClick = true }, 10, 20, 180, 120, null);
            this.checkedListBoxOperation.Items.AddRange(new object[] {
                Constants.OperationType.Erase, Constants.OperationType.Program, Constants.OperationType.Verify,
                Constants.OperationType.Program_Option, Constants.OperationType.Verify_Option, Constants.OperationType.Checksum });
            GroupBox groupBoxOperation = Place(new GroupBox(), 8, 8, 200, 150, "Operations");
            groupBoxOperation.Controls.Add(this.checkedListBoxOperation);
            this.checkBoxEraseBeforeProgram = Place(new CheckBox { AutoSize = true }, 216, 12, 0, 0, "Erase before program");
            this.checkBoxFillCode = Place(new CheckBox { AutoSize = true }, 216, 36, 0, 0, "Fill blank code flash");
            this.checkBoxFillData = Place(new CheckBox { AutoSize = true }, 216, 60, 0, 0, "Fill blank data flash");
            this.checkBoxAreaOverError = Place(new CheckBox { AutoSize = true }, 216, 84, 0, 0, "Error when data is outside the areas");
            this.checkBoxSkipIDCodeVerify = Place(new CheckBox { AutoSize = true }, 216, 108, 0, 0, "Skip ID code verify");
            this.checkBoxCreateAndWriteHeaders = Place(new CheckBox { AutoSize = true }, 216, 132, 0, 0, "Create and write headers");
            this.checkBoxUseRangeSum = Place(new CheckBox { AutoSize = true }, 216, 156, 0, 0, "Checksum of the selected blocks");
            this.comboBoxEraseOption = EnumCombo(typeof(Constants.EraseOptionType), 300, 185);
            this.comboBoxVerifyOption = EnumCombo(typeof(Constants.VerifyOptionType), 300, 212);
            this.comboBoxChecksumOption = EnumCombo(typeof(Constants.ChecksumOptionType), 300, 239);
            this.tabPageOperationSetting = Page("Operation Settings", groupBoxOperation,
                this.checkBoxEraseBeforeProgram, this.checkBoxFillCode, this.checkBoxFillData, this.checkBoxAreaOverError,
                this.checkBoxSkipIDCodeVerify, this.checkBoxCreateAndWriteHeaders, this.checkBoxUseRangeSum,
                Place(new Label { AutoSize = true }, 216, 188, 0, 0, "Erase:"), this.comboBoxEraseOption,
                Place(new Label { AutoSize = true }, 216, 215, 0, 0, "Verify:"), this.comboBoxVerifyOption,
                Place(new Label { AutoSize = true }, 216, 242, 0, 0, "Checksum:"), this.comboBoxChecksumOption);

            // The five tabs
            this.blockSettingTab = new BlockSettingTab { Dock = DockStyle.Fill };
            this.deviceOptionTab = new DeviceOptionTab { Dock = DockStyle.Fill };
            this.connectOptionTab = new ConnectOptionTab { Dock = DockStyle.Fill };
            this.uniqueCodeTab = new UniqueCodeTab { Dock = DockStyle.Fill };
            this.externalMemoryTab = new ExternalMemoryTab { Dock = DockStyle.Fill };

            this.tabControlMain = new TabControl { Dock = DockStyle.Fill };
            this.tabControlMain.TabPages.AddRange(new TabPage[] {
                this.tabPageOperation, this.tabPageOperationSetting,
                Page("Block Settings", this.blockSettingTab), Page("Flash Options", this.deviceOptionTab),
                Page("Connect Settings", this.connectOptionTab), Page("Unique Code", this.uniqueCodeTab),
                Page("External Memory", this.externalMemoryTab) });
            this.tabControlMain.Deselecting += tabControlMain_Deselecting;

            // Message log
            this.richTextBoxLog = new RichTextBox { Dock = DockStyle.Bottom, Height = 170, ReadOnly = true, BackColor = SystemColors.Window };

            this.ClientSize = new Size(760, 600);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.richTextBoxLog);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Icon = AppInfo.GetIconResource();
            this.ResumeLayout(false);
            this.PerformLayout();
            LoadPages();
        }

        private static ToolStripMenuItem MenuItem(string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (click != null)
            {
                item.Click += click;
            }
            return item;
        }

        private static T Place<T>(T control, int x, int y, int width, int height, string text) where T : Control
        {
            control.Location = new Point(x, y);
            if (width > 0)
            {
                control.Size = new Size(width, height);
            }
            if (text != null)
            {
                control.Text = text;
            }
            return control;
        }

        private static ComboBox EnumCombo(Type enumType, int x, int y)
        {
            ComboBox comboBox = Place(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, x, y, 200, 21, null);
            comboBox.Items.AddRange(Enum.GetValues(enumType).Cast<object>().ToArray());
            return comboBox;
        }

        private static TabPage Page(string text, params Control[] controls)
        {
            TabPage page = new TabPage(text) { BackColor = SystemColors.ControlLight };
            page.Controls.AddRange(controls);
            return page;
        }

        private MenuStrip menuStrip;
        private ToolStripMenuItem saveProjectToolStripMenuItem;
        private ToolStripMenuItem deviceToolStripMenuItem;
        private TabControl tabControlMain;
        private TabPage tabPageOperation;
        private TabPage tabPageOperationSetting;
        private Label labelProject;
        private Label labelDevice;
        internal ListBox listBoxProgramFiles;
        private Label labelEndian;
        internal ComboBox comboBoxEndian;
        internal Button buttonStart;
        internal CheckedListBox checkedListBoxOperation;
        internal CheckBox checkBoxEraseBeforeProgram;
        private CheckBox checkBoxFillCode;
        private CheckBox checkBoxFillData;
        private CheckBox checkBoxAreaOverError;
        private CheckBox checkBoxSkipIDCodeVerify;
        private CheckBox checkBoxCreateAndWriteHeaders;
        private CheckBox checkBoxUseRangeSum;
        internal ComboBox comboBoxEraseOption;
        private ComboBox comboBoxVerifyOption;
        private ComboBox comboBoxChecksumOption;
        private BlockSettingTab blockSettingTab;
        private DeviceOptionTab deviceOptionTab;
        private ConnectOptionTab connectOptionTab;
        private UniqueCodeTab uniqueCodeTab;
        private ExternalMemoryTab externalMemoryTab;
        /// <summary> The message log that MessageUpdate writes into. </summary>
        internal RichTextBox richTextBoxLog;
    }
}
