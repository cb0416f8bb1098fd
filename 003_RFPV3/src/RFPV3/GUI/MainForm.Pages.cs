/*
 * Links the window's controls to ProjectData. Loading copies the project into the operation pages
 * and the five tabs, and saving copies them back. Project commands reset ProjectData.Instance
 * before reading or creating a project, then reload every page. Operations go through
 * RunOperations, which saves first so the device works with what is on screen, runs the list
 * through StartFlashThread and reads success from Environment.ExitCode. The read commands then
 * take their results from TempData.Instance, which they clear before the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaltaTor.FlashProgrammer.Common;
using RFPV3.GUI.PropertyGridComponent;

namespace RFPV3.GUI
{
    /// <summary>
    /// The project commands (new, open, save, file password), the operation page, the operation
    /// settings page and the operations the window can start.
    /// </summary>
    partial class MainForm
    {
        /// <summary>
        /// The extensions only filter browsing; AddProgramFile still asks Flash.GetProgramFileType
        /// for the type.
        /// </summary>
        private const string ProgramFileFilter = "Program files (*.hex;*.mot;*.srec;*.s;*.bin;*.rpi)|*.hex;*.mot;*.srec;*.s;*.bin;*.rpi|All files (*.*)|*.*";

        #region Project

        /// <summary> File - New Project: CreateNewDlg queries the device, then the .rpj is written. </summary>
        public void NewProject()
        {
            // Taken before Initialize clears the project, so a cancelled dialog can reopen it; it
            // is empty when nothing was loaded.
            string previous = ProjectData.Instance.IsLoaded ? ProjectData.Instance.ProjectFile : "";
            ProjectData.Instance.Initialize();
            using (CreateNewDlg dlg = new CreateNewDlg())
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    // Cancelled: the project that was open comes back.
                    if (previous != "")
                    {
                        // OpenProject reloads the tabs and, through LoadPages, updates the window
                        // itself.
                        OpenProject(previous);
                    }
                    // Needed when nothing was open before, since Initialize cleared the project
                    // and the title, menus and tabs must show that.
                    UpdateWindow();
                    return;
                }
            }
            // A write failure only shows an error; the new project stays in memory and the tabs
            // still load.
            if (!XML.Instance.CreateProjectFile(ProjectData.Instance.ProjectFile))
            {
                DisplayErrorDialog(ErrorMessageType.FILE_ACCESS_ERROR, ProjectData.Instance.ProjectFile);
            }
            LoadTabs();
        }

        private void openProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BrowserDialog dialog = new BrowserDialog(BrowserDialog.DialogType.Open);
            dialog.Title = "Open Project";
            dialog.Filter = "Project files (*.rpj)|*.rpj|All files (*.*)|*.*";
            // Browsing starts in the application's default folder, not in the folder of the open
            // project.
            dialog.InitialDirectory = Utility.GetDefaultAppDirectory();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                OpenProject(dialog.FileName);
            }
        }

        /// <summary> File - Open Project: the .rpj, then the device information of its parameter file. </summary>
        public bool OpenProject(string projectPath)
        {
            // Clears any earlier project, so values absent from the new file do not carry over.
            ProjectData.Instance.Initialize();
            // Set first: program files and the parameter file are relative to the project folder.
            ProjectData.Instance.ProjectFile = Path.GetFullPath(projectPath);
            XML.LoadResult result = XML.Instance.LoadProjectFile(ProjectData.Instance.ProjectFile);
            bool loaded = result == XML.LoadResult.OK;
            if (!loaded)
            {
                // Cleared again so that half-read values are dropped before the pages reload.
                ProjectData.Instance.Initialize();
                DisplayErrorDialog(ErrorMessageType.FILE_ACCESS_ERROR, projectPath + " (" + result + ")");
            }
            else if (!Flash.Instance.LoadDeviceInfo())
            {
                // The project stays loaded when only the device information fails, and the method
                // still returns true, because its result reports the project file alone.
                DisplayErrorDialog(ErrorMessageType.FailedErrorCode, Flash.Instance.GetLastErrorMsg());
            }
            // Runs on every path, so the pages match ProjectData after the call.
            LoadTabs();
            return loaded;
        }

        /// <summary> File - Save Project </summary>
        public bool SaveProject()
        {
            // The tabs are saved into ProjectData before the file is written, so edits not yet
            // saved on the visible tab are included.
            SaveTabs();
            if (!XML.Instance.CreateProjectFile(ProjectData.Instance.ProjectFile))
            {
                DisplayErrorDialog(ErrorMessageType.FILE_ACCESS_ERROR, ProjectData.Instance.ProjectFile);
                return false;
            }
            return true;
        }

        /// <summary> File - File Password: the password saved on this machine. </summary>
        public void SetFilePassword()
        {
            using (FilePasswordDlg dlg = new FilePasswordDlg(FilePasswordDlg.DialogMode.Setting))
            {
                dlg.ShowDialog(this);
            }
        }

        #endregion

        #region Tabs and pages

        /// <summary>
        /// LoadPages runs even without a project, so the labels and UpdateWindow reflect the
        /// cleared state; the five tabs load only for a loaded project.
        /// </summary>
        private void LoadTabs()
        {
            LoadPages();
            if (!ProjectData.Instance.IsLoaded)
            {
                return;
            }
            // A new device needs a new block tree.
            blockSettingTab.BlockSettingTabTreeDelete();
            blockSettingTab.LoadData();
            deviceOptionTab.LoadData();
            connectOptionTab.LoadData();
            uniqueCodeTab.LoadData();
            externalMemoryTab.LoadData();
        }

        /// <summary>
        /// The reverse of LoadTabs, into ProjectData.Instance only; it writes no file.
        /// </summary>
        private void SaveTabs()
        {
            SavePages();
            blockSettingTab.SaveData();
            deviceOptionTab.SaveData();
            connectOptionTab.SaveData();
            uniqueCodeTab.SaveData();
            externalMemoryTab.SaveData();
        }

        /// <summary> The tabs reload when they are shown again, so a page is saved as it is left. </summary>
        private void tabControlMain_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Nothing is saved without a project.
            if (!ProjectData.Instance.IsLoaded || e.TabPage == null)
            {
                return;
            }
            // Each tab sits directly on its page, as Page in the designer places it, so scanning
            // the page's own controls finds it.
            foreach (Control control in e.TabPage.Controls)
            {
                if (control is BlockSettingTab) ((BlockSettingTab)control).SaveData();
                if (control is DeviceOptionTab) ((DeviceOptionTab)control).SaveData();
                if (control is ConnectOptionTab) ((ConnectOptionTab)control).SaveData();
                if (control is UniqueCodeTab) ((UniqueCodeTab)control).SaveData();
                if (control is ExternalMemoryTab) ((ExternalMemoryTab)control).SaveData();
            }
            // The two built-in pages have no SaveData of their own; SavePages stores both at once.
            if (e.TabPage == tabPageOperation || e.TabPage == tabPageOperationSetting)
            {
                SavePages();
            }
        }

        private void LoadPages()
        {
            ProjectData project = ProjectData.Instance;
            labelProject.Text = "Project: " + project.ProjectFile;
            labelDevice.Text = "Device: " + project.DeviceInfo.DeviceInfo.name;
            listBoxProgramFiles.Items.Clear();
            // The list box holds the same ProgramFileInfo objects in the same order as
            // ProgramFiles, and buttonRemoveFile_Click relies on that shared index.
            listBoxProgramFiles.Items.AddRange(project.OperationTab.ProgramFiles.ToArray());
            comboBoxEndian.SelectedItem = project.OperationTab.Endian;
            // The endian controls are hidden for devices without endian support, but SavePages
            // still stores the combo box's value.
            labelEndian.Visible = comboBoxEndian.Visible = project.DeviceInfo.DeviceInfo.support_endian;

            ProjectData.OperationSettingTabData setting = project.OperationSettingTab;
            // Each fixed operation item is checked by membership in ListOperation; operations that
            // are not among the items are not shown.
            for (int i = 0; i < checkedListBoxOperation.Items.Count; i++)
            {
                checkedListBoxOperation.SetItemChecked(i, setting.ListOperation.Contains((Constants.OperationType)checkedListBoxOperation.Items[i]));
            }
            checkBoxEraseBeforeProgram.Checked = setting.EraseBeforeProram;
            checkBoxFillCode.Checked = setting.FillCode;
            checkBoxFillData.Checked = setting.FillData;
            checkBoxAreaOverError.Checked = setting.AreaOverError;
            checkBoxSkipIDCodeVerify.Checked = setting.SkipIDCodeVerify;
            checkBoxCreateAndWriteHeaders.Checked = setting.CreateAndWriteHeaders;
            checkBoxUseRangeSum.Checked = setting.UseRangeSum;
            comboBoxEraseOption.SelectedItem = setting.EraseOption;
            comboBoxVerifyOption.SelectedItem = setting.VerifyOption;
            comboBoxChecksumOption.SelectedItem = setting.ChecksumOption;
            UpdateWindow();
        }

        private void SavePages()
        {
            ProjectData project = ProjectData.Instance;
            // The casts here need a selected item in each combo box; LoadPages selects the
            // project's values.
            project.OperationTab.Endian = (Constants.EndianType)comboBoxEndian.SelectedItem;

            ProjectData.OperationSettingTabData setting = project.OperationSettingTab;
            // Verify_Option is kept last, where the project loader puts it.
            setting.ListOperation.Clear();
            // OrderBy on a bool sorts false first and is stable, so the list-box order is kept
            // except for Verify_Option. Checked Program, Verify_Option and Checksum are stored as
            // Program, Checksum, Verify_Option. Only checked items are kept.
            setting.ListOperation.AddRange(checkedListBoxOperation.CheckedItems.Cast<Constants.OperationType>()
                .OrderBy(op => op == Constants.OperationType.Verify_Option));
            setting.EraseBeforeProram = checkBoxEraseBeforeProgram.Checked;
            setting.FillCode = checkBoxFillCode.Checked;
            setting.FillData = checkBoxFillData.Checked;
            setting.AreaOverError = checkBoxAreaOverError.Checked;
            setting.SkipIDCodeVerify = checkBoxSkipIDCodeVerify.Checked;
            setting.CreateAndWriteHeaders = checkBoxCreateAndWriteHeaders.Checked;
            setting.UseRangeSum = checkBoxUseRangeSum.Checked;
            setting.EraseOption = (Constants.EraseOptionType)comboBoxEraseOption.SelectedItem;
            setting.VerifyOption = (Constants.VerifyOptionType)comboBoxVerifyOption.SelectedItem;
            setting.ChecksumOption = (Constants.ChecksumOptionType)comboBoxChecksumOption.SelectedItem;
        }

        /// <summary> Title, and what can be used before a project is open. </summary>
        private void UpdateWindow()
        {
            bool loaded = ProjectData.Instance.IsLoaded;
            // Example: with demo.rpj open the title is "demo - " followed by the product name and
            // short version; without a project only the product name and version show.
            Text = (loaded ? Path.GetFileNameWithoutExtension(ProjectData.Instance.ProjectFile) + " - " : "")
                   + AppInfo.GetProductName() + " " + AppInfo.GetShortVersion();
            // Device operations, Save and the pages stay disabled until a project is loaded; the
            // other File commands stay usable.
            saveProjectToolStripMenuItem.Enabled = loaded;
            deviceToolStripMenuItem.Enabled = loaded;
            tabControlMain.Enabled = loaded;
        }

        private void buttonAddFile_Click(object sender, EventArgs e)
        {
            BrowserDialog dialog = new BrowserDialog(BrowserDialog.DialogType.Open);
            dialog.Title = "Add Program File";
            dialog.Filter = ProgramFileFilter;
            // Browsing starts in the project's folder.
            dialog.InitialDirectory = Path.GetDirectoryName(ProjectData.Instance.ProjectFile);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                AddProgramFile(dialog.FileName);
            }
        }

        /// <summary>
        /// Adds a program file; binary and key files ask for their address, HEX and S-record files
        /// for an offset.
        /// </summary>
        public bool AddProgramFile(string filePath)
        {
            RfpFileType fileType;
            // When the type cannot be determined nothing is added, and no message is shown here.
            if (!Flash.Instance.GetProgramFileType(filePath, out fileType))
            {
                return false;
            }
            uint address = 0;
            // Types that need an address or allow an offset open FileAddressDlg; other types keep
            // address 0.
            if (fileType.IsRequiredAddress() || fileType.SupportOffset())
            {
                // The second argument is true for types that only take an optional offset and
                // false for types that must have an address.
                using (FileAddressDlg dlg = new FileAddressDlg(filePath, !fileType.IsRequiredAddress()))
                {
                    dlg.AdditionalTitleText = "- " + Path.GetFileName(filePath);
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }
                    address = dlg.Address;
                }
            }
            // The path is stored relative to the project wherever TryGetProjectRelativePath can
            // make it so.
            ProjectData.ProgramFileInfo file = new ProjectData.ProgramFileInfo(Utility.TryGetProjectRelativePath(filePath), address, fileType);
            // Both lists are appended at the end, which keeps their indexes aligned.
            ProjectData.Instance.OperationTab.ProgramFiles.Add(file);
            listBoxProgramFiles.Items.Add(file);
            return true;
        }

        private void buttonRemoveFile_Click(object sender, EventArgs e)
        {
            int index = listBoxProgramFiles.SelectedIndex;
            // With no selection SelectedIndex is -1 and nothing is removed.
            if (index >= 0)
            {
                ProjectData.Instance.OperationTab.ProgramFiles.RemoveAt(index);
                listBoxProgramFiles.Items.RemoveAt(index);
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Runs the operations with the window's current settings. True when the run ended "OK".
        /// </summary>
        public bool RunOperations(params Constants.OperationType[] operations)
        {
            // Saves every page and tab first, so the run uses what the window shows.
            SaveTabs();
            StartFlashThread(operations.ToList());
            // The unique code index moves on after programming; the tab shows the new one.
            uniqueCodeTab.LoadData();
            // Success means Environment.ExitCode is 0 after StartFlashThread returns; the value is
            // read here, not reset.
            return Environment.ExitCode == 0;
        }

        /// <summary> Start: the operation list of the project. </summary>
        public bool StartProjectOperations()
        {
            // Saved first so the check below sees the boxes as they are checked now.
            SavePages();
            // An empty list is refused with an error before any device work starts.
            if (ProjectData.Instance.OperationSettingTab.ListOperation.Count == 0)
            {
                DisplayErrorDialog(ErrorMessageType.INVALID_INPUT_ERROR, "No operation is selected in the operation settings.");
                return false;
            }
            // RunOperations saves again through SaveTabs, which repeats SavePages with the same
            // values.
            return RunOperations(ProjectData.Instance.OperationSettingTab.ListOperation.ToArray());
        }

        private void readMemoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Read Memory";
                dialog.Filter = "Motorola S-record (*.mot)|*.mot|Intel HEX (*.hex)|*.hex";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ReadMemory(dialog.FileName);
                }
            }
        }

        /// <summary> Reads the whole device into the file: Intel HEX for .hex, else S-record. </summary>
        public bool ReadMemory(string fileName)
        {
            // TempData is cleared before the target is set, since the run reads the file name and
            // type from it.
            TempData.Instance.Initialize();
            TempData.Instance.SaveFileName = fileName;
            // The extension decides the format, ignoring case: dump.HEX gives Intel HEX, while
            // dump.mot or any other name gives an S-record.
            TempData.Instance.SaveFileType = string.Equals(Path.GetExtension(fileName), ".hex", StringComparison.OrdinalIgnoreCase)
                ? Constants.ReadType.IntelHex : Constants.ReadType.SRecord;
            return RunOperations(Constants.OperationType.Read_Memory);
        }

        /// <summary> Reads the block state, shows it, and takes the chosen lists into the block settings. </summary>
        public bool ReadBlockInfo()
        {
            TempData.Instance.Initialize();
            // The dialog opens only after a successful read, since it shows what the run left in
            // TempData.
            if (!RunOperations(Constants.OperationType.Read_BlockInfo))
            {
                return false;
            }
            using (ReadBlockInfoDlg dlg = new ReadBlockInfoDlg())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ProjectData.BlockSettingTabData blocks = ProjectData.Instance.BlockSettingTab;
                    // Each chosen list replaces the project's list with a copy, so later changes
                    // to TempData leave the project unchanged.
                    if (dlg.FeedbackNotblank)
                    {
                        blocks.ListPV = new List<int>(TempData.Instance.BlockInfoNotBlank);
                    }
                    if (dlg.FeedbackLockbit)
                    {
                        blocks.ListLockbit = new List<int>(TempData.Instance.BlockInfoLockbit);
                    }
                    if (dlg.FeedbackOTP)
                    {
                        blocks.ListOTP = new List<int>(TempData.Instance.BlockInfoOTP);
                    }
                    // Reloaded so the block tab shows the lists just taken.
                    blockSettingTab.LoadData();
                }
            }
            return true;
        }

        /// <summary> Reads the flash options and shows them in a read-only option grid. </summary>
        public bool ReadFlashOptions()
        {
            TempData.Instance.Initialize();
            if (!RunOperations(Constants.OperationType.Read_Option))
            {
                return false;
            }
            using (Form viewer = new Form())
            {
                viewer.Text = "Flash Options (read from the device)";
                viewer.ClientSize = new System.Drawing.Size(480, 420);
                viewer.StartPosition = FormStartPosition.CenterParent;
                viewer.ShowInTaskbar = false;
                viewer.Icon = AppInfo.GetIconResource();
                // A fresh tab that is disposed with the viewer, so the main window's option tab is
                // not touched.
                DeviceOptionTab view = new DeviceOptionTab { Dock = DockStyle.Fill };
                viewer.Controls.Add(view);
                // The option tab shows the project's options: the options read stand in for them
                // while the viewer is open, and its grid object is put in display mode.
                viewer.Shown += (s, e) =>
                {
                    ((DeviceOptionProperty)((PropertyGrid)view.Controls[0]).SelectedObject).IsDisplayMode = true;
                    // LoadData reads the swapped-in options in the display mode set just before.
                    // view.Controls[0] must be the tab's PropertyGrid holding a
                    // DeviceOptionProperty.
                    view.LoadData();
                };
                // The project's own options and ListAW are kept so they can be put back once the
                // viewer closes.
                ProjectData.DeviceOptionTabData options = ProjectData.Instance.DeviceOptionTab;
                List<int> listAW = ProjectData.Instance.BlockSettingTab.ListAW;
                // The swap happens before ShowDialog, so the Shown handler finds the values read
                // from the device.
                ProjectData.Instance.DeviceOptionTab = TempData.Instance.DeviceOption;
                ProjectData.Instance.BlockSettingTab.ListAW = TempData.Instance.BlockInfoAW;
                try
                {
                    viewer.ShowDialog(this);
                }
                finally
                {
                    // Restored in finally, so the project regains its own options even when the
                    // dialog throws.
                    ProjectData.Instance.DeviceOptionTab = options;
                    ProjectData.Instance.BlockSettingTab.ListAW = listAW;
                }
            }
            return true;
        }

        #endregion
    }
}
