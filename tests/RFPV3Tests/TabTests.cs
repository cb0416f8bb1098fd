/*
 * Exercises each tab of the main window end to end. For every test a project is made and opened in
 * a fresh MainForm with the wanted tab selected. The test then edits it through the tab's private
 * controls, property descriptors of the grid rows, or mouse handlers called by reflection, and
 * runs, saves and reopens the project. Results are checked in ProjectData, in the log, and in
 * device memory read back by running the program in console mode. Modal dialogs are answered by
 * WhenShown, which arms a 50 ms timer before the call that shows them and acts once a matching
 * form is visible. The window is replaced by each OpenTab and MakeRxProject and released in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AdvancedDataGridView;
using CaltaTor.FlashProgrammer.Common;
using RFPV3;
using RFPV3.GUI;
using Xunit;

namespace RFPV3Tests
{
    /// <summary>
    /// The jobs of the five tabs and their dialogs, inside the main window (under Xvfb) on the
    /// simulated device of the native stand-in.
    /// </summary>
    public class TabTests : IDisposable
    {
        private readonly TestSupport t = new TestSupport();
        private MainForm window;

        public void Dispose()
        {
            if (window != null)
            {
                window.Dispose();
            }
            t.Dispose();
        }

        /// <summary>Opens the project in a new main window and shows the tab holding T.</summary>
        private T OpenTab<T>(string project) where T : Control
        {
            // The previous window is released before state is reset and a new window is built.
            if (window != null)
            {
                window.Dispose();
            }
            TestSupport.Reset();
            window = new MainForm();
            window.Show();
            Assert.True(window.OpenProject(project));
            T tab = Find<T>(window);
            TabControl tabs = Find<TabControl>(window);
            // Assumes that T sits directly on a TabPage; otherwise the cast fails.
            tabs.SelectedTab = (TabPage)tab.Parent;
            // Lets the selected page lay out before the test reads cell rectangles or grid rows.
            Application.DoEvents();
            return tab;
        }

        private static T Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                // Depth-first: a child is tested before its descendants, and the first match in
                // Controls order wins. Returns null when there is none.
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static T Field<T>(object owner, string name)
        {
            // Reads only instance fields declared on the runtime type itself. A name declared
            // elsewhere makes GetField return null, and GetValue then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Acts on the first form of type T shown from now on (inside its modal loop).</summary>
        private static void WhenShown<T>(Action<T> act) where T : Form
        {
            WhenShown(f => f is T, f => act((T)f));
        }

        /// <summary>A left click in a grid cell (its middle unless x is given), through the grid's mouse handlers.</summary>
        private static void ClickCell(DataGridView grid, int column, int row, int? x = null)
        {
            Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            // The point is the cell's vertical middle. Horizontally it is the middle, or x pixels
            // from the cell's left edge; for example, x = 20 lands on a row's +/- glyph in column
            // 0.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + (x ?? cell.Width / 2), cell.Y + cell.Height / 2, 0);
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
            {
                // Calls the protected handlers in the order a real click raises them, with no OS
                // mouse input.
                typeof(DataGridView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
            }
            Application.DoEvents();
        }

        /// <summary>Adds a HEX program file on the operation page, keeping offset 0 in FileAddressDlg.</summary>
        private void AddProgramFile(string path)
        {
            WhenShown<FileAddressDlg>(dialog => Field<Button>(dialog, "buttonOK").PerformClick());
            Assert.True(window.AddProgramFile(path));
        }

        private byte[] ReadDevice(string project, uint address, int size)
        {
            // The address is written as hex and the size as decimal; for example, 0x100 and 4 give
            // "100" and "4". The file is then read from t.Dir.
            int exitCode = TestSupport.Run(out string output, "/console", project, "/read", "bin", address.ToString("X"), size.ToString(), "read.bin");
            Assert.True(exitCode == 0, output);
            return File.ReadAllBytes(t.PathOf("read.bin"));
        }

        /// <summary>The window's message log (message boxes go there in silent mode).</summary>
        private string Log()
        {
            // The first RichTextBox found in the window.
            return Find<RichTextBox>(window).Text;
        }

        private static void WhenShown(Func<Form, bool> which, Action<Form> act)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Re-checked every tick, so the timer stays armed until a matching form becomes
                // visible.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && which(f));
                if (form != null)
                {
                    // Disposed before act runs, so the action runs only once, even when it opens
                    // another modal loop.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        /// <summary>The descriptor of the grid's row for a property (what the grid edits it through).</summary>
        private static PropertyDescriptor Row(PropertyGrid grid, string name)
        {
            // Climbs to the root so that the search covers every category, not only the selected
            // row's.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            return Rows(root).First(item => item.PropertyDescriptor != null && item.PropertyDescriptor.Name == name).PropertyDescriptor;
        }

        private static IEnumerable<GridItem> Rows(GridItem item)
        {
            // Lists an item before its children, depth-first.
            return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(Rows));
        }

        private static void SetGridValue(PropertyGrid grid, string name, object value)
        {
            // Sets the value through the row's descriptor, as the grid's editor would. Refresh
            // redraws the rows from the object.
            Row(grid, name).SetValue(grid.SelectedObject, value);
            grid.Refresh();
        }

        private static object GridValue(PropertyGrid grid, string name)
        {
            return Row(grid, name).GetValue(grid.SelectedObject);
        }

        [Fact]
        public void BlockSettingTab_TickedBlocksAreSavedAndProgrammedAlone()
        {
            string project = t.MakeProject("RA");
            BlockSettingTab tab = OpenTab<BlockSettingTab>(project);
            TreeGridView tree = Find<TreeGridView>(tab);
            TreeGridNode codeFlash = tree.Nodes.First().Nodes.First();
            // Expanding the area gives its block rows indexes and display rectangles for
            // ClickCell. Column 5 holds the tick boxes.
            codeFlash.Expand();
            // The device row's box ticks everything (it threw before: the top row has no parent);
            // the area's box clears its blocks; then blocks 0 and 2 are ticked.
            ClickCell(tree, 5, 0);
            Assert.Equal(CheckState.Checked, codeFlash.Cells[5].Value);
            ClickCell(tree, 5, codeFlash.Index);
            TreeGridNode[] blocks = codeFlash.Nodes.ToArray();
            ClickCell(tree, 5, blocks[0].Index);
            ClickCell(tree, 5, blocks[2].Index);
            // Two of the area's blocks are ticked, so both the area and the device row show a
            // partial tick.
            Assert.Equal(CheckState.Indeterminate, codeFlash.Cells[5].Value);
            Assert.Equal(CheckState.Indeterminate, tree.Nodes.First().Cells[5].Value);
            // The area's +/- glyph collapses and expands it.
            ClickCell(tree, 0, codeFlash.Index, 20);
            Assert.False(blocks[0].Visible);
            ClickCell(tree, 0, codeFlash.Index, 20);
            Assert.True(blocks[0].Visible);
            // Saves the ticks so that the reopened window can be checked against them.
            Assert.True(window.SaveProject());

            tab = OpenTab<BlockSettingTab>(project);
            tree = Find<TreeGridView>(tab);
            blocks = tree.Nodes.First().Nodes.First().Nodes.ToArray();
            Assert.Equal(new[] { CheckState.Checked, CheckState.Unchecked, CheckState.Checked },
                blocks.Take(3).Select(b => (CheckState)b.Cells[5].Value).ToArray());

            // 24 KiB over blocks 0-2 (8 KiB each): only blocks 0 and 2 are programmed.
            byte[] data = Enumerable.Repeat((byte)0x5A, 0x6000).ToArray();
            AddProgramFile(t.WriteHex("three.hex", 0, data));
            Assert.True(window.RunOperations(Constants.OperationType.Erase, Constants.OperationType.Program, Constants.OperationType.Verify), Log());
            byte[] device = ReadDevice(project, 0, 0x6000);
            // Offsets 0, 0x2000 and 0x4000 are the first bytes of blocks 0, 1 and 2. Block 1 was
            // not ticked, so it reads 0xFF.
            Assert.Equal(0x5A, device[0]);
            Assert.Equal(0xFF, device[0x2000]);
            Assert.Equal(0x5A, device[0x4000]);
        }

        [Fact]
        public void ReadBlockInfoDlg_ShowsTheProgrammedBlockAsNotBlankAndTheLockedBlock()
        {
            // RX code flash: blocks counted from the top (block 1 at 0xFFFFC000); block 2 gets its lock bit.
            string project = MakeRxProject(dialog => AnswerClock(dialog, "16"));
            // The lock setting is put into ProjectData and written to the project file, so that
            // the console run below applies it to block 2.
            ProjectData.Instance.DeviceOptionTab.SetLockbit = true;
            ProjectData.Instance.BlockSettingTab.ListLockbit.Add(2);
            Assert.True(XML.Instance.CreateProjectFile(project));
            t.WriteHex("one.hex", 0xFFFFC000, new byte[] { 1, 2, 3, 4 });
            // Runs the console command on one.hex, which writes four bytes at the start of block
            // 1.
            Assert.Equal(0, TestSupport.Run(out string output, "/console", "RX.rpj", "/command", "epvo", "/file", "one.hex"));
            BlockSettingTab tab = OpenTab<BlockSettingTab>(project);
            Image[] notBlank = null, locked = null;
            WhenShown<ReadBlockInfoDlg>(dialog =>
            {
                TreeGridView view = Find<TreeGridView>(dialog);
                TreeGridNode codeFlash = view.Nodes.First().Nodes.First();
                codeFlash.Expand();
                // Column 4 of each block holds an image when the block is not blank, and column 5
                // when it is locked. Null means no image.
                notBlank = codeFlash.Nodes.Take(3).Select(b => b.Cells[4].Value as Image).ToArray();
                locked = codeFlash.Nodes.Take(3).Select(b => b.Cells[5].Value as Image).ToArray();
                // Ticking both boxes before OK makes the dialog copy not-blank blocks and lock
                // bits into the block settings.
                Field<CheckBox>(dialog, "checkBoxNotBlank").Checked = true;
                Field<CheckBox>(dialog, "checkBoxLockbit").Checked = true;
                Field<Button>(dialog, "buttonOK").PerformClick();
            });
            Assert.True(window.ReadBlockInfo(), Log());
            Assert.Null(notBlank[0]);
            Assert.NotNull(notBlank[1]);
            Assert.Null(notBlank[2]);
            Assert.Equal(new[] { false, false, true }, locked.Select(image => image != null).ToArray());
            // "Not blank" and the lock bits taken into the block settings: block 1 selected, block 2 locked.
            Assert.Equal(new List<int> { 1 }, ProjectData.Instance.BlockSettingTab.ListPV);
            Assert.Equal(new List<int> { 2 }, ProjectData.Instance.BlockSettingTab.ListLockbit);
            TreeGridNode[] blocks = Find<TreeGridView>(tab).Nodes.First().Nodes.First().Nodes.ToArray();
            // Column 6 of the block tab shows the lock bit taken in.
            Assert.Equal(CheckState.Checked, blocks[2].Cells[6].Value);
        }

        [Fact]
        public void DeviceOptionTab_OptionSetInTheGridIsProgrammedAndReadBack()
        {
            string project = t.MakeProject("RH850");
            DeviceOptionTab tab = OpenTab<DeviceOptionTab>(project);
            PropertyGrid grid = Find<PropertyGrid>(tab);
            // The option bytes are written only while SetOptionByte is true.
            SetGridValue(grid, "SetOptionByte", true);
            // The hex text becomes 0x12345678 in ListOPBT[0], as asserted after programming.
            SetGridValue(grid, "OPBT0", "12345678");
            // Text that is not hex is refused: the old value stays.
            object opbt1 = GridValue(grid, "OPBT1");
            SetGridValue(grid, "OPBT1", "XYZ");
            Assert.Equal(opbt1, GridValue(grid, "OPBT1"));
            Assert.True(window.RunOperations(Constants.OperationType.Program_Option), Log());
            Assert.Equal(0x12345678u, ProjectData.Instance.DeviceOptionTab.ListOPBT[0]);
            Assert.True(window.SaveProject());

            string read = null;
            // The read-back viewer is matched by its title prefix and closed once the value is
            // taken.
            WhenShown(f => f.Text.StartsWith("Flash Options"), viewer =>
            {
                read = (string)GridValue(Find<PropertyGrid>(viewer), "OPBT0");
                viewer.Close();
            });
            Assert.True(window.ReadFlashOptions(), Log());
            Assert.Equal("12345678", read);
        }

        [Fact]
        public void DeviceOptionTab_AccessWindowOfTopDownNumberedBlocksIsProgrammedAndShownAgain()
        {
            // RX numbers its code flash blocks from the top: Block13 at 0xFFFE4000 lies below Block4 at 0xFFFF6000.
            string project = MakeRxProject(dialog => AnswerClock(dialog, "16"));
            DeviceOptionTab tab = OpenTab<DeviceOptionTab>(project);
            List<BlockInfo> blocks = ProjectData.Instance.DeviceInfo.ListBlock;
            // Start and end are block numbers, not addresses.
            int start = blocks.First(b => b.StartAddress == 0xFFFE4000).Num;
            int end = blocks.First(b => b.StartAddress == 0xFFFF6000).Num;
            PropertyGrid grid = Find<PropertyGrid>(tab);
            SetGridValue(grid, "SetAccessWindow", true);
            SetGridValue(grid, "AccessWindowStartAddress", start);
            SetGridValue(grid, "AccessWindowEndAddress", end);
            Assert.True(window.SaveProject());
            // From Block13 down to Block4 inclusive is 13 - 4 + 1 = 10 blocks in the access window
            // list.
            Assert.Equal(10, ProjectData.Instance.BlockSettingTab.ListAW.Count);
            Assert.True(window.RunOperations(Constants.OperationType.Program_Option), Log());

            int[] read = null;
            WhenShown(f => f.Text.StartsWith("Flash Options"), viewer =>
            {
                PropertyGrid shown = Find<PropertyGrid>(viewer);
                read = new[] { (int)GridValue(shown, "AccessWindowStartAddress"), (int)GridValue(shown, "AccessWindowEndAddress") };
                viewer.Close();
            });
            Assert.True(window.ReadFlashOptions(), Log());
            Assert.Equal(new[] { start, end }, read);

            // A reopened project must show the same block numbers in the tab.
            grid = Find<PropertyGrid>(OpenTab<DeviceOptionTab>(project));
            Assert.Equal(start, GridValue(grid, "AccessWindowStartAddress"));
            Assert.Equal(end, GridValue(grid, "AccessWindowEndAddress"));
        }

        /// <summary>
        /// File - New for the RX device in the window (Create_New queries the simulated device,
        /// which needs an input clock: SetClockDlg is answered by 'answer'), then the .rpj.
        /// </summary>
        private string MakeRxProject(Action<SetClockDlg> answer)
        {
            TestSupport.Reset();
            window = new MainForm();
            window.Show();
            // Fills ProjectData the way the New dialog would, and chooses the connection tool and
            // interface directly.
            ProjectData data = ProjectData.Instance;
            data.DeviceKey = "RX";
            data.DeviceType = DeviceListFile.Instance.GetDeviceType("RX");
            data.ProjectFile = t.PathOf("RX.rpj");
            data.ConnectOptionTab.Tool = Constants.ToolType.COMMTYPE_E2;
            data.ConnectOptionTab.ToolInterface = Constants.ToolInterfaceType.IFTYPE_FINE;
            data.ConnectOptionTab.ToolNum = Constants.TOOL_AUTOSELECT;
            // Armed before StartFlashThread, because Create_New shows SetClockDlg while it queries
            // the device.
            WhenShown(answer);
            window.StartFlashThread(new List<Constants.OperationType> { Constants.OperationType.Create_New });
            // ExitCode is how the operation's result is checked here. The log is shown on failure.
            Assert.True(Environment.ExitCode == 0, Log());
            Assert.True(XML.Instance.CreateProjectFile(data.ProjectFile));
            return data.ProjectFile;
        }

        private static void AnswerClock(SetClockDlg dialog, string megahertz)
        {
            // The frequency is typed in MHz.
            Field<TextBox>(dialog, "textBoxFrequency").Text = megahertz;
            Field<Button>(dialog, "buttonOK").PerformClick();
        }

        [Fact]
        public void SetClockDlg_AsksTheInputClockAtNewProjectAndRefusesOneOutOfRange()
        {
            MakeRxProject(dialog =>
            {
                // Message boxes go to the log while silent: 30 MHz is outside 8-24 MHz.
                CUI.Instance.IsSilentMode = true;
                // 30 MHz is refused. The error goes to the log while silent mode is on, and the
                // dialog stays open.
                AnswerClock(dialog, "30");
                CUI.Instance.IsSilentMode = false;
                Assert.True(dialog.Visible);
                // 12.5 MHz is stored in Hz as 12500000.
                AnswerClock(dialog, "12.5");
            });
            Assert.Contains("8.000000 - 24.000000", Log());
            Assert.Equal(12500000u, ProjectData.Instance.ConnectOptionTab.MainClock);
        }

        [Fact]
        public void ConnectOptionTab_ClockAndToolDetailsSurviveSaveAndReopen()
        {
            string project = MakeRxProject(dialog => AnswerClock(dialog, "16"));
            ConnectOptionTab tab = OpenTab<ConnectOptionTab>(project);
            Control frequency = Field<Control>(tab, "numericTextBoxFrequency");
            // An invalid clock shows the program's error (in the log while silent) and is not taken.
            CUI.Instance.IsSilentMode = true;
            frequency.Text = "abc";
            ((TextBoxBase)frequency).Modified = true;
            window.ValidateChildren();
            Assert.Contains(LocalizeMessage.GetMessage(ErrorMessageType.InvalidClock, "").Title, Log());
            // 20 MHz is taken as 20000000 Hz and shown again as "20.000000" after reopening.
            frequency.Text = "20";
            ((TextBoxBase)frequency).Modified = true;
            window.ValidateChildren();
            CUI.Instance.IsSilentMode = false;
            Assert.Equal(20000000u, ProjectData.Instance.ConnectOptionTab.MainClock);

            // Tool details: the simulated tool is listed and chosen, with 3.3 V power.
            WhenShown<ToolDetailDlg>(dialog =>
            {
                dialog.ToolNum = "SIM00001";
                // The power is in tenths of a volt: 33 is the 3.3 V seen in the log later.
                dialog.ToolPower = 33;
                // Runs the dialog's idle handlers so that they see the new values before OK.
                Application.RaiseIdle(EventArgs.Empty);
                Field<Button>(dialog, "buttonOK").PerformClick();
            });
            // Shows ToolDetailDlg, which the armed WhenShown answers.
            Field<Button>(tab, "buttonToolDetail").PerformClick();
            Assert.Equal("SIM00001", ProjectData.Instance.ConnectOptionTab.ToolNum);
            Assert.True(window.SaveProject());

            tab = OpenTab<ConnectOptionTab>(project);
            Assert.Equal("20.000000", Field<Control>(tab, "numericTextBoxFrequency").Text);
            Assert.Equal(33u, ProjectData.Instance.ConnectOptionTab.ToolPower);
            Assert.Contains("SIM00001", Field<Label>(tab, "labelToolDetail").Text);
            // The project connects with the tool powering the target at 3.3 V.
            Assert.True(window.RunOperations(Constants.OperationType.Signature), Log());
            Assert.Contains("3.3V", Log());
        }

        [Fact]
        public void UniqueCodeTab_TwoProgramRunsWriteTwoCodes()
        {
            string project = t.MakeProject("RH850");
            string ucp = t.PathOf("codes.ucp");
            // After a comment line, each line holds an index, an address, a code and a label. All
            // three codes go to 0x100.
            File.WriteAllLines(ucp, new[] { "# serial numbers", "1,00000100,A1A2A3A4,serial 1", "2,00000100,B1B2B3B4,serial 2", "3,00000100,C1C2C3C4,serial 3" });
            UniqueCodeTab tab = OpenTab<UniqueCodeTab>(project);
            Field<CheckBox>(tab, "checkBoxEnable").Checked = true;
            // What Browse does with the chosen file.
            ProjectData.Instance.UniqueCodeTab.CodeFile = Utility.TryGetProjectRelativePath(ucp);
            // Starts the indexes from the chosen file before the data is loaded into the tab.
            tab.InitializeIndex();
            tab.LoadData();
            Assert.Equal("1", Field<Control>(tab, "textBoxNextIndex").Text);
            Assert.Equal("3", Field<Control>(tab, "textBoxFinalIndex").Text);
            AddProgramFile(t.WriteHex("app.hex", 0, new byte[] { 0x10, 0x20, 0x30, 0x40 }));

            Assert.True(window.RunOperations(Constants.OperationType.Erase, Constants.OperationType.Program, Constants.OperationType.Verify), Log());
            Assert.True(window.SaveProject());
            // The first run wrote code 1. The next index (2) is saved and then read back after
            // reopening.
            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3, 0xA4 }, ReadDevice(project, 0x100, 4));
            // The next index was saved with the project.
            tab = OpenTab<UniqueCodeTab>(project);
            Assert.Equal("2", Field<Control>(tab, "textBoxNextIndex").Text);
            Assert.True(window.RunOperations(Constants.OperationType.Erase, Constants.OperationType.Program, Constants.OperationType.Verify), Log());
            Assert.Equal(new byte[] { 0xB1, 0xB2, 0xB3, 0xB4 }, ReadDevice(project, 0x100, 4));
            // Each program run advances the index by one, here from 2 to 3.
            Assert.Equal("3", Field<Control>(tab, "textBoxNextIndex").Text);
        }

        [Fact]
        public void ExternalMemoryTab_ChosenLoaderIsShownAndItsAreaJoinsTheBlockSettings()
        {
            string project = t.MakeProject("RA");
            ExternalMemoryTab tab = OpenTab<ExternalMemoryTab>(project);
            ComboBox loaders = Field<ComboBox>(tab, "comboBoxSelectTarget");
            Assert.NotEmpty(loaders.Items);
            Field<CheckBox>(tab, "checkBoxEnableExternalMemorySettings").Checked = true;
            // Ticking the enable box shows the details of the selected loader.
            Assert.Equal("Simulated QSPI flash", Field<Label>(tab, "labelExternalDeviceNameValue").Text);
            Assert.Equal("64 KB", Field<Label>(tab, "labelMemorySizeValue").Text);
            Assert.True(window.SaveProject());

            OpenTab<ExternalMemoryTab>(project);
            // The first loader in the list was saved as the selected target.
            Assert.Equal(loaders.Items[0], ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
            BlockSettingTab blocks = OpenTab<BlockSettingTab>(project);
            // Re-applying the loader replaces the area's rows (removed by the name "External Flash 1").
            ProjectData.Instance.UpdateExternalMemoryArea = true;
            blocks.LoadData();
            Assert.Single(Find<TreeGridView>(blocks).Nodes.First().Nodes, area => (string)area.Cells[1].Value == "0x60000000");
        }

        [Fact]
        public void IDCodeAndPwdDlg_AnswersTheDevicesIDCodeQuery()
        {
            string project = t.MakeProject("RH850");
            // 1 to 32 as two hex digits each: "0102…1F20", 64 characters.
            string id = string.Concat(Enumerable.Range(1, 32).Select(i => i.ToString("X2")));
            DeviceOptionTab options = OpenTab<DeviceOptionTab>(project);
            PropertyGrid grid = Find<PropertyGrid>(options);
            // The ID code is written only while SetSecurityCode is true.
            SetGridValue(grid, "SetSecurityCode", true);
            SetGridValue(grid, "IDCode", id);
            Assert.True(window.RunOperations(Constants.OperationType.Program_Option), Log());
            Assert.True(window.SaveProject());

            // The next connection asks for the ID code: a short value is refused with the
            // program's error, then the right one is given and kept for later connections.
            WhenShown<RFPV3.GUI.IDandPwdDlgComponent.IDCodeAndPwdDlg>(dialog =>
            {
                CUI.Instance.IsSilentMode = true;
                // A four-character value is refused with the program's input error, and the dialog
                // stays open.
                dialog.Value = "1234";
                Field<Button>(dialog, "buttonOK").PerformClick();
                CUI.Instance.IsSilentMode = false;
                Assert.True(dialog.Visible);
                dialog.Value = id;
                // AutoAuthen keeps the code in IdCodeAuthen for later connections, as asserted
                // below.
                dialog.AutoAuthen = true;
                Field<Button>(dialog, "buttonOK").PerformClick();
            });
            Assert.True(window.RunOperations(Constants.OperationType.Signature), Log());
            Assert.Contains(LocalizeMessage.GetMessage(ErrorMessageType.INVALID_INPUT_ERROR, "").Title, Log());
            Assert.Equal(id, ProjectData.Instance.ConnectOptionTab.IdCodeAuthen);
            Assert.True(window.SaveProject());

            // The connect tab's ID code settings show it.
            ConnectOptionTab connect = OpenTab<ConnectOptionTab>(project);
            object shown = null;
            WhenShown<IDCodeSettingDlg>(dialog =>
            {
                shown = GridValue(Find<PropertyGrid>(dialog), "IDCode");
                dialog.Close();
            });
            // Opens IDCodeSettingDlg, whose grid must show the kept code.
            Field<Button>(connect, "buttonIdCode").PerformClick();
            Assert.Equal(id, shown);
        }
    }
}
