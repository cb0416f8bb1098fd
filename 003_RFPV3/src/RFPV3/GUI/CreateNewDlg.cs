/*
 * Collects the settings for a new project (folder, name, device, tool, interface and tool
 * details), writes them into ProjectData and starts a create operation. On load the device list is
 * bound and defaults are set. Choosing a device then drives a chain of updates: the tool list, the
 * interface list, the tool number, the summary label and the wide-voltage checkbox. An
 * Application.Idle handler keeps the OK button in step with the inputs. OK first proves the
 * project file can be created, then copies every setting into ProjectData, runs Create_New through
 * MainForm, and closes only if the exit code is 0.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using RFPV3.GUI;
using System.Linq;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI
{
    public partial class CreateNewDlg : TestableForm
    {
        /// <summary>
        /// Holds TOOL_AUTOSELECT for tools other than COM port, the first COM port name found, or
        /// an empty string when none is found; the empty string keeps OK disabled.
        /// </summary>
        public string ToolNum;	// Number of Tool.
        public uint ToolPower; // power source of MCU from COMPort and FTDI tool.
        public Constants.ToolConnectModeType ToolConnectMode; // power connection mode
        /// <summary>
        /// The two pin fields are reset to 0 on every device change and are otherwise changed only
        /// by the tool details dialog.
        /// </summary>
        public byte ToolConnectPinOut;  // output pin number for PinCtr Connect Mode
        public byte ToolConnectPinLvl;  // Output level for PinCtr Connect Mode
        public Constants.ResetPinLvlType ToolDisconnectReset;// Level of resetting the circuit when the tool is disconnected.
        /// <summary>
        /// Set once on load and not reset when the device changes, so a value picked in the details
        /// dialog survives a device switch.
        /// </summary>
        public uint ToolResetSignalFlag; // Flag for Reset Signal

        public CreateNewDlg()
        {
            InitializeComponent();
            Icon = AppInfo.GetIconResource();
        }

        /// <summary>
        /// In force mode the file sits directly in the folder, otherwise in a subfolder named after
        /// the project: folder C:\Work and name Demo give C:\Work\Demo.rpj or
        /// C:\Work\Demo\Demo.rpj.
        /// </summary>
        public string ProjectFile
        {
            get
            {
                if (CUI.Instance.IsForceMode)
                {
                    return Path.Combine(TextBoxFolder.Text, TextBoxProject.Text + ".rpj");
                }
                else
                {
                    return Path.Combine(TextBoxFolder.Text, TextBoxProject.Text, TextBoxProject.Text + ".rpj");
                }
            }
        }

        public Constants.DeviceType DeviceType
        {
            // SelectedValue is the device key string because the combo's ValueMember is "Key".
            get { return DeviceListFile.Instance.GetDeviceType((string)comboBoxDevice.SelectedValue); }
        }

        public Constants.ToolType Tool
        {
            get { return (Constants.ToolType)this.comboBoxTool.SelectedValue; }
            // Cast to uint so the value compares equal to the tool list's uint keys; a boxed enum
            // would match no item.
            set { this.comboBoxTool.SelectedValue = (uint)value; }
        }

        public Constants.ToolInterfaceType ToolInterface
        {
            get { return (Constants.ToolInterfaceType)this.comboBoxInterface.SelectedValue; }
        }

        public bool ToolWideVoltage
        {
            get { return this.checkBoxVoltage.Checked; }
            set { this.checkBoxVoltage.Checked = value; }
        }

        private void CreateNewDlg_Load(object sender, EventArgs e)
        {
            comboBoxDevice.ValueMember = "Key";
            comboBoxDevice.DisplayMember = "Value";
            comboBoxDevice.DataSource = DeviceListFile.Instance.GetDeviceList();
            // Assumes the device list is not empty, since index 0 on an empty list throws.
            comboBoxDevice.SelectedIndex = 0;

            TextBoxProject.Mode = TextBoxComponent.PathFileTextBox.ControlType.File;
            TextBoxFolder.Mode = TextBoxComponent.PathFileTextBox.ControlType.Path;
            TextBoxProject.Text = "";
            TextBoxFolder.Text = Utility.GetDefaultAppDirectory();
            ToolNum = Constants.TOOL_AUTOSELECT;
            ToolPower = 0;
            ToolResetSignalFlag = 0x09000000u;

            if (CUI.Instance.IsForceMode == true)
            {
                // In force mode the fields are filled from the CUI project path and locked, so
                // ProjectFile rebuilds that same path.
                TextBoxFolder.Text = Path.GetDirectoryName(CUI.Instance.ProjectPath);
                TextBoxProject.Text = Path.GetFileNameWithoutExtension(CUI.Instance.ProjectPath);
                TextBoxProject.Enabled = false;
                TextBoxFolder.Enabled = false;
                buttonBrowse.Enabled = false;
            }

            // The first update runs before the change handlers are attached, so the index changes
            // made while binding don't run the chain again.
            UpdateMicrocontroller();

            comboBoxDevice.SelectedIndexChanged += new EventHandler(comboBoxDevice_SelectedIndexChanged);
            comboBoxTool.SelectedIndexChanged += new EventHandler(comboBoxTool_SelectedIndexChanged);
            // The button is re-checked whenever the UI goes idle; the handler is removed on close
            // because Application.Idle is static and would otherwise keep calling into the closed
            // form.
            Application.Idle += new EventHandler(OnUpdateOKbutton);
            FormClosed += (s, a) => Application.Idle -= OnUpdateOKbutton;
        }

        /// <summary>
        /// Order matters: the tool combo must be filled before the interface list and the tool
        /// number, which both read Tool, and the label reads the ToolNum and ToolPower those steps
        /// set.
        /// </summary>
        private void UpdateMicrocontroller()
        {
            this.ToolConnectMode = Constants.ToolConnectModeType.RFPSet;
            this.ToolConnectPinOut = 0;
            this.ToolConnectPinLvl = 0;
            this.ToolDisconnectReset = Constants.ResetPinLvlType.Low;
            this.ToolWideVoltage = false;

            UpdateComboBoxTool();
            UpdateComboBoxInterface();
            UpdateToolSelection();
            UpdateLabelToolDisplay();
            UpdateWideVoltage();
        }

        private void comboBoxDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A device change resets connect mode, pin settings, reset level and wide voltage to
            // their defaults.
            UpdateMicrocontroller();
        }

        private void comboBoxTool_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A tool change keeps connect mode, pin settings and wide voltage, and recomputes only
            // the interface, the tool number and the label.
            UpdateComboBoxInterface();
            UpdateToolSelection();
            UpdateLabelToolDisplay();
        }

        private void UpdateToolSelection()
        {
            // Power resets to 0 on every tool change, whatever the details dialog set before.
            this.ToolPower = 0;
            if (this.Tool != Constants.ToolType.COMMTYPE_COMPORT)
            {
                this.ToolNum = Constants.TOOL_AUTOSELECT;
                return;
            }

            // Checking COM Port.
            RFP_CommListInfo[] commlistInfo = new RFP_CommListInfo[64];

            // Getting Comm List...
            if (API.Instance.GetCommList(TypeCodeRFP.COMMTYPE_COMPORT, 64, commlistInfo) == 0)
            {
                // A result of 0 means no COM port was listed; the empty ToolNum then disables OK
                // until a port is picked in the details dialog.
                this.ToolNum = "";
                return;
            }

            // The first listed port is taken by default.
            ToolNum = commlistInfo[0].name;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            BrowserDialog browserDialog = new BrowserDialog(BrowserDialog.DialogType.Folder);
            browserDialog.Title = Properties.Resources.CreateNewDlg_SelectProjectFolder;

            if (Directory.Exists(TextBoxFolder.Text) == true)
            {
                browserDialog.InitialDirectory = TextBoxFolder.Text;
            }
            else
            {
                // Falls back to the user's Documents folder when the typed folder does not exist.
                browserDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            if (browserDialog.ShowDialog() == DialogResult.OK)
            {
                TextBoxFolder.Text = browserDialog.SelectedPath;
            }
        }

        private void buttonToolDetails_Click(object sender, EventArgs e)
        {
            // The current tool settings are copied into the details dialog; only OK copies them
            // back, so Cancel leaves this dialog unchanged.
            ToolDetailDlg dlg = this.NewTestableForm<ToolDetailDlg>(new ToolDetailDlg(Tool, DeviceType, ToolInterface, true));
            dlg.ToolNum = ToolNum;
            dlg.ToolPower = ToolPower;
            dlg.ToolConnectMode = ToolConnectMode;
            dlg.ToolConnectPinOut = ToolConnectPinOut;
            dlg.ToolConnectPinLvl = ToolConnectPinLvl;
            dlg.ToolDisconnectReset = ToolDisconnectReset;
            dlg.ToolResetSignalFlag = ToolResetSignalFlag;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.ToolNum = dlg.ToolNum;
                this.ToolPower = dlg.ToolPower;
                this.ToolConnectMode = dlg.ToolConnectMode;
                this.ToolConnectPinOut = dlg.ToolConnectPinOut;
                this.ToolConnectPinLvl = dlg.ToolConnectPinLvl;
                this.ToolDisconnectReset = dlg.ToolDisconnectReset;
                this.ToolResetSignalFlag = dlg.ToolResetSignalFlag;
                UpdateLabelToolDisplay();
            }
            // Dispose is called here because a form shown with ShowDialog is not disposed when it
            // closes.
            dlg.Dispose();
        }

        private void OnUpdateOKbutton(object sender, EventArgs e)
        {
            // Checks only for empty text; names made only of whitespace pass here and are rejected
            // by CheckFilePathInput.
            if ((TextBoxProject.Text == string.Empty) || (TextBoxFolder.Text == string.Empty) || (ToolNum == ""))
            {
                buttonOK.Enabled = false;
                return;
            }

            buttonOK.Enabled = true;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (CheckFilePathInput() == false)
            {
                return;
            }

            // The device key is the combo's SelectedValue string, the same key DeviceType is
            // looked up from.
            ProjectData.Instance.DeviceKey = ((string)comboBoxDevice.SelectedValue);
            ProjectData.Instance.DeviceType = DeviceType;
            ProjectData.Instance.ProjectFile = ProjectFile;

            ProjectData.Instance.ConnectOptionTab.Tool = Tool;
            ProjectData.Instance.ConnectOptionTab.ToolInterface = ToolInterface;
            ProjectData.Instance.ConnectOptionTab.ToolWideVoltage = ToolWideVoltage;
            ProjectData.Instance.ConnectOptionTab.ToolNum = ToolNum;
            ProjectData.Instance.ConnectOptionTab.ToolPower = ToolPower;
            ProjectData.Instance.ConnectOptionTab.ToolConnectMode = ToolConnectMode;
            ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut = ToolConnectPinOut;
            ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl = ToolConnectPinLvl;
            ProjectData.Instance.ConnectOptionTab.ToolDisconnectReset = ToolDisconnectReset;
            ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag = ToolResetSignalFlag;

            List<Constants.OperationType> operations = new List<Constants.OperationType>();
            // Create new project.
            operations.Add(Constants.OperationType.Create_New);

            MainForm.Instance.StartFlashThread(operations);

            // A nonzero Environment.ExitCode after StartFlashThread returns keeps the dialog open.
            if (Environment.ExitCode == 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private bool CheckFilePathInput()
        {
            // A name or folder that is empty or only whitespace is rejected before any file system
            // access.
            if (string.IsNullOrEmpty(TextBoxProject.Text) || string.IsNullOrWhiteSpace(TextBoxProject.Text) ||
                string.IsNullOrEmpty(TextBoxFolder.Text) || string.IsNullOrWhiteSpace(TextBoxFolder.Text))                             
            {
                MainForm.Instance.DisplayErrorDialog(ErrorMessageType.INVALID_INPUT_ERROR, "");
                return false;
            }

            FileStream f = null;
            try
            {
                // A relative folder is rejected, and its text is selected so the user can correct
                // it.
                if (Path.IsPathRooted(TextBoxFolder.Text) == false)
                {
                    MainForm.Instance.DisplayErrorDialog(ErrorMessageType.INVALID_INPUT_ERROR, "");
                    TextBoxFolder.Focus();
                    TextBoxFolder.SelectAll();
                    return false;
                }

                if (File.Exists(ProjectFile))
                {
                    // For an existing project file, declining the overwrite prompt returns false
                    // without touching the file.
                    if (MainForm.Instance.DisplayConfirmationDialog(ConfirmationMessageType.YESNO_OVERWRITE, false) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                // Creating the directory (and the project subfolder) and the file proves the path
                // is writable; bad characters or missing access throw and are reported as a file
                // access error.
                Directory.CreateDirectory(Path.GetDirectoryName(ProjectFile));
                f = File.Create(ProjectFile);
            }
            catch (Exception ex)
            {
                MainForm.Instance.DisplayErrorDialog(ex, ErrorMessageType.FILE_ACCESS_ERROR);
                return false;
            }
            finally
            {
                // The handle is closed before the probe file is deleted below.
                if (f != null)
                {
                    f.Close();
                }
            }

            // Deletes the probe file, including an existing file the user agreed to overwrite;
            // directories created above remain.
            Utility.SafeFileDelete(ProjectFile);
            return true;
        }

        private void UpdateComboBoxTool()
        {
            string deviceKey = (string)comboBoxDevice.SelectedValue;
            List<KeyValuePair<uint, string>> toolList = DeviceListFile.Instance.GetToolList(deviceKey);

            this.comboBoxTool.ValueMember = "Key";
            this.comboBoxTool.DisplayMember = "Value";
            this.comboBoxTool.DataSource = toolList;
            this.comboBoxTool.SelectedIndex = 0;
            // With a single tool the combo is disabled but still shows the choice.
            this.comboBoxTool.Enabled = toolList.Count() > 1;
        }

        private void UpdateComboBoxInterface()
        {
            string deviceKey = (string)comboBoxDevice.SelectedValue;
            List<KeyValuePair<uint, string>> interfaceList = DeviceListFile.Instance.GetInterfaceList(deviceKey, Tool);

            this.comboBoxInterface.DataSource = interfaceList;
            this.comboBoxInterface.ValueMember = "Key";
            this.comboBoxInterface.DisplayMember = "Value";
            this.comboBoxInterface.SelectedIndex = 0;

            // When the number of Interfaces is 2 or more or "ProjectData.Instance.IsToolInterfaceVisible" is "True", interface is visible.
            bool enabled = (interfaceList.Count > 1);
            // The combo stays visible with one interface if ProjectData asks for it, and is then
            // shown but disabled.
            bool visible = enabled || ProjectData.Instance.IsToolInterfaceVisible(DeviceType, Tool);
            this.comboBoxInterface.Enabled = enabled;
            this.label5.Visible = visible;
            this.comboBoxInterface.Visible = visible;
        }

        private void UpdateWideVoltage()
        {
            string deviceKey = (string)comboBoxDevice.SelectedValue;
            Constants.DeviceType devType = DeviceListFile.Instance.GetDeviceType(deviceKey);
            // Only these three device types show the checkbox; for others it is hidden and stays
            // unchecked, because UpdateMicrocontroller clears it first.
            switch (devType)
            {
            case Constants.DeviceType.DEVTYPE_RL78:
            case Constants.DeviceType.DEVTYPE_RL78C:
            case Constants.DeviceType.DEVTYPE_TOUCHIC:
                this.checkBoxVoltage.Visible = true;
                break;
            default:
                this.checkBoxVoltage.Visible = false;
                break;
            }
        }

        private void UpdateLabelToolDisplay()
        {
            string toolNumText;
            if (this.ToolNum == Constants.TOOL_AUTOSELECT)
            {
                // Shows localized text instead of the internal auto-select value.
                toolNumText = Properties.Resources.Tool_AutoSelect;
            }
            else
            {
                toolNumText = ToolNum;
            }

            string labelStr = Properties.Resources.ConnectOptionTab_ToolDetailNum + toolNumText;
            // The voltage is appended only for tools with a power supply; E2 passes false as the
            // second GetVoltageString argument, and every other such tool passes true.
            if (Utility.HasToolPower(this.Tool))
            {
                bool power1_8flag = true;
                if (this.Tool == Constants.ToolType.COMMTYPE_E2)
                {
                    power1_8flag = false;
                }
                labelStr = labelStr + "  " + Properties.Resources.ConnectOptionTab_ToolDetailPower;
                labelStr = labelStr + Utility.GetVoltageString(this.ToolPower, power1_8flag);
            }

            labelToolDisplay.Text = labelStr;
        }

    }// public partial class CreateNewDlg : TestableForm
}
