/*
 * Lets the user pick a communication tool unit and its connection settings for a given tool,
 * device and interface type. The constructor fills the list of attached units and the two mode
 * combo boxes, then shows or removes the tab pages and groups that apply. A timer refreshes the
 * unit list while the dialog is open. Two Application.Idle handlers keep the OK button state and
 * the pin byte labels current. The caller reads and writes the settings through the public
 * properties, which convert between checkbox and radio states and packed numbers. FormClosing
 * detaches the timer and idle handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace RFPV3.GUI
{
    public partial class ToolDetailDlg : TestableForm
    {
        /// <summary>
        /// Tool kind this dialog was opened for; UpdateToolListBox passes it to GetCommList to ask
        /// for matching units.
        /// </summary>
        private Constants.ToolType                  _tool;
        private Constants.DeviceType                _device;
        /// <summary>
        /// User-entered voltage in tenths of a volt, e.g. text "3.3" gives 33. It is refreshed from
        /// textBoxVoltage whenever the text or the User radio button changes, and ToolPower returns
        /// it only when the User option is checked.
        /// </summary>
        private uint                                _voltage;

        public ToolDetailDlg(Constants.ToolType tool, Constants.DeviceType device, Constants.ToolInterfaceType ifType, bool isNewCreate = false)
        {
            _tool    = tool;
            _device  = device;
            _voltage = 0;

            // Looks up the tool's display name in the RFPV3.Constants resources, using the enum
            // member name as the key; it is shown in the window title.
            ResourceManager rm   = new ResourceManager("RFPV3.Constants",Assembly.GetExecutingAssembly());
            string          name = rm.GetString(Enum.GetName(typeof(Constants.ToolType), tool));

            InitializeComponent();

            this.Icon = AppInfo.GetIconResource();
           
            // Replaces the Hex mode set by the designer, so the voltage box takes decimal text
            // such as "3.3".
            textBoxVoltage.Mode = RFPV3.GUI.TextBoxComponent.NumericTextBox.NumericType.Decimal;

            this.Text = this.Text + " ("+ name + ")";

            // Fills the list once right away so a ToolNum set by the caller right after
            // construction can find its entry before the first timer tick.
            UpdateToolListBox();

            // Each combo is bound to Key/Value pairs built from an enum, so SelectedValue holds
            // the numeric key that the mode properties cast to and from.
            comboBoxConnect.ValueMember = "Key";
            comboBoxConnect.DisplayMember = "Value";
            comboBoxConnect.DataSource = CommonFunction.CreateMappingEnum(typeof(Constants.ToolConnectModeType));

            comboBoxDisconnect.ValueMember = "Key";
            comboBoxDisconnect.DisplayMember = "Value";
            comboBoxDisconnect.DataSource = CommonFunction.CreateMappingEnum(typeof(Constants.ResetPinLvlType));

            // Runs after the combo is bound because UpdateCheckBoxIO reads ToolConnectMode from
            // SelectedValue. The handlers below are attached only afterwards, so binding and these
            // first updates do not raise them.
            UpdateCheckBoxIO();
            UpdateCheckBoxIOLvl();

            checkBoxIO0.CheckedChanged += new System.EventHandler(this.checkBoxIO0_CheckedChanged);
            checkBoxIO1.CheckedChanged += new System.EventHandler(this.checkBoxIO1_CheckedChanged);
            checkBoxIO2.CheckedChanged += new System.EventHandler(this.checkBoxIO2_CheckedChanged);
            checkBoxIO3.CheckedChanged += new System.EventHandler(this.checkBoxIO3_CheckedChanged);
            checkBoxIO4.CheckedChanged += new System.EventHandler(this.checkBoxIO4_CheckedChanged);
            checkBoxIO5.CheckedChanged += new System.EventHandler(this.checkBoxIO5_CheckedChanged);

            comboBoxConnect.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnect_SelectedIndexChanged);

            checkBoxSelect.CheckedChanged += new System.EventHandler(this.checkBoxSelect_CheckedChanged);
            listBoxTool.Click += new System.EventHandler(this.listBoxTool_Click);

            this.timerToolList.Tick += new System.EventHandler(this.timerToolList_Tick);
            // Application.Idle is a static event, so these handlers stay attached until
            // ToolDetailDlg_FormClosing removes them.
            Application.Idle        += new System.EventHandler(this.OnUpdateOKbutton);
            Application.Idle        += new System.EventHandler(this.OnUpdatePinDisplay);
            timerToolList.Enabled = true;


            // The reset-signal group is shown only for the COM port tool, which is also the only
            // tool that hides the auto-select checkbox.
            bool tabTool = tool == Constants.ToolType.COMMTYPE_COMPORT ? true : false;
            bool tabMode = tool == Constants.ToolType.COMMTYPE_COMPORT ? false :
                           tool == Constants.ToolType.COMMTYPE_USB     ? false :
                           tool == Constants.ToolType.COMMTYPE_JLINK   ? false : true;
            // The mode pin tab starts enabled for every tool except COM port, USB and J-Link; the
            // device checks below and the SWD check then turn it off. For example RX with E2L
            // keeps it, while any other device not named below loses it with E2L.
            bool checkModePin = tool == Constants.ToolType.COMMTYPE_COMPORT ? false :
                              tool == Constants.ToolType.COMMTYPE_USB     ? false :
                              tool == Constants.ToolType.COMMTYPE_JLINK   ? false : true;


            if (device == Constants.DeviceType.DEVTYPE_RH850) {
                checkModePin = false;
            } else if (device == Constants.DeviceType.DEVTYPE_RCARU) {
                checkModePin = false;
            } else if (device == Constants.DeviceType.DEVTYPE_RL78) {
                checkModePin = false;
            } else if (device == Constants.DeviceType.DEVTYPE_RL78C) {
                checkModePin = false;
            } else if (device == Constants.DeviceType.DEVTYPE_RL78LP) {
                checkModePin = false;
            } else if (device == Constants.DeviceType.DEVTYPE_TOUCHIC) {
                checkModePin = false;
            } else if (device != Constants.DeviceType.DEVTYPE_RX) {
                if (tool == Constants.ToolType.COMMTYPE_E2L) {
                    checkModePin = false;
                }
            }

            if (ifType == Constants.ToolInterfaceType.IFTYPE_SWD) {
                checkModePin = false;
            }


            checkBoxSelect.Visible      = !tabTool;
            groupBoxDisconnection.Visible   = tabMode;
            groupBoxResetSignal.Visible = tabTool;
            groupBoxConnection.Visible  = checkModePin;


            // Tools without power output get ToolPower 0, which checks the None option, and the
            // whole power group is hidden. E2L keeps the group but loses the 5.0V option.
            if (!Utility.HasToolPower(tool)) {
                this.ToolPower = 0;
                groupBoxToolPower.Visible = false;
            }
            else if (tool == Constants.ToolType.COMMTYPE_E2L) {
                radioButton50.Visible = false;   
            }

            // Only the E2 tool offers a user-entered voltage; for every other tool the 5.0V option
            // is labelled as coming from USB VBUS.
            if (tool == Constants.ToolType.COMMTYPE_E2) {
                radioButtonUser.Visible = true;
                textBoxVoltage.Visible = true;
                radioButton50.Text = "&5.0V";
            } else {
                radioButtonUser.Visible = false;
                textBoxVoltage.Visible = false;
                radioButton50.Text = "&5.0V (USB VBUS)";
            }

            // Pages are removed rather than hidden. The reset tab goes only when both the
            // disconnection and reset-signal groups are hidden, which happens for USB and J-Link.
            if (checkModePin == false) {
                tabControl.TabPages.Remove(tabModePin);
            }
            if (tabMode == false && tabTool == false) {
                tabControl.TabPages.Remove(tabReset);
            }
        }

        /// <summary>
        /// Serial of the chosen unit, the auto-select constant when auto-select is checked, or an
        /// empty string when nothing is selected. An empty result keeps the OK button disabled.
        /// </summary>
        public string ToolNum
        {
            get {
                if( checkBoxSelect.Checked == true ) {
                    return Constants.TOOL_AUTOSELECT;
                } else if( listBoxTool.Items.Count > 0  && listBoxTool.SelectedIndex != -1) {
                    return ((ToolInfoData)listBoxTool.SelectedItem).GetSerial();
                }
                return "";
            }
            // A non-auto value selects the list entry with that serial, or clears the selection
            // when no entry matches.
            set {
                if( value == Constants.TOOL_AUTOSELECT ) {
                    checkBoxSelect.Checked = true;
                } else {
                    checkBoxSelect.Checked = false;
                    UpdateToolSelect(value);
                }
            }
        }

        /// <summary>
        /// Power in tenths of a volt: None is 0, 3.3V is 33, 5.0V is 50, User returns _voltage.
        /// </summary>
        public uint ToolPower
        {
            get {
                if (radioButtonNone.Checked) {
                    return 0;
                }
                else if (radioButton33.Checked) {
                    return 33;
                }
                else if (radioButton50.Checked) {
                    return 50;
                }
                else if (radioButtonUser.Checked) {
                    return _voltage;
                }
                return 0;
            }
            set {
                if(value == 0) {
                    radioButtonNone.Checked = true;
                }
                else if (value == 33) {
                    radioButton33.Checked = true;
                }
                else if (value == 50) {
                    radioButton50.Checked = true;
                }
                else {
                    radioButtonUser.Checked = true;
                    this.textBoxVoltage.Text = ( (double)value / 10).ToString("F1");
                }
            }
        }

        public Constants.ToolConnectModeType ToolConnectMode
        {
            get { return (Constants.ToolConnectModeType)(uint)this.comboBoxConnect.SelectedValue; }
            set { this.comboBoxConnect.SelectedValue = (uint)value; }
        }

        /// <summary>
        /// Packs the six output checkboxes into bits 0 to 5, checkBoxIO0 being bit 0. For example
        /// IO0 and IO3 checked give 0x09. The setter ignores bits 6 and 7.
        /// </summary>
        public byte ToolConnectPinOut
        {
            get {
                byte pin_out = 0;
                if(this.checkBoxIO0.Checked) {
                    pin_out |= 0x01;
                }
                if(this.checkBoxIO1.Checked) {
                    pin_out |= 0x02;
                }
                if(this.checkBoxIO2.Checked) {
                    pin_out |= 0x04;
                }
                if(this.checkBoxIO3.Checked) {
                    pin_out |= 0x08;
                }
                if(this.checkBoxIO4.Checked) {
                    pin_out |= 0x10;
                }
                if(this.checkBoxIO5.Checked) {
                    pin_out |= 0x20;
                }
                return pin_out;
            }
            set {
                this.checkBoxIO0.Checked = (value & 0x01) != 0 ? true : false;
                this.checkBoxIO1.Checked = (value & 0x02) != 0 ? true : false;
                this.checkBoxIO2.Checked = (value & 0x04) != 0 ? true : false;
                this.checkBoxIO3.Checked = (value & 0x08) != 0 ? true : false;
                this.checkBoxIO4.Checked = (value & 0x10) != 0 ? true : false;
                this.checkBoxIO5.Checked = (value & 0x20) != 0 ? true : false;
            }
        }

        /// <summary>
        /// Same bit layout as ToolConnectPinOut, built from the level checkboxes.
        /// </summary>
        public byte ToolConnectPinLvl
        {
            get {
                byte pin_lvl = 0;
                if(this.checkBoxIOLvl0.Checked) {
                    pin_lvl |= 0x01;
                }
                if(this.checkBoxIOLvl1.Checked) {
                    pin_lvl |= 0x02;
                }
                if(this.checkBoxIOLvl2.Checked) {
                    pin_lvl |= 0x04;
                }
                if(this.checkBoxIOLvl3.Checked) {
                    pin_lvl |= 0x08;
                }
                if(this.checkBoxIOLvl4.Checked) {
                    pin_lvl |= 0x10;
                }
                if(this.checkBoxIOLvl5.Checked) {
                    pin_lvl |= 0x20;
                }
                return pin_lvl;
            }
            set {
                this.checkBoxIOLvl0.Checked = (value & 0x01) != 0 ? true : false;
                this.checkBoxIOLvl1.Checked = (value & 0x02) != 0 ? true : false;
                this.checkBoxIOLvl2.Checked = (value & 0x04) != 0 ? true : false;
                this.checkBoxIOLvl3.Checked = (value & 0x08) != 0 ? true : false;
                this.checkBoxIOLvl4.Checked = (value & 0x10) != 0 ? true : false;
                this.checkBoxIOLvl5.Checked = (value & 0x20) != 0 ? true : false;
            }
        }

        public Constants.ResetPinLvlType ToolDisconnectReset
        {
            get { return (Constants.ResetPinLvlType)this.comboBoxDisconnect.SelectedValue; }
            set { this.comboBoxDisconnect.SelectedValue = (uint)value; }
        }

        /// <summary>
        /// RTS uses 0x01000000 when plain and 0x02000000 when inverted; DTR uses 0x04000000 or
        /// 0x08000000 the same way. An unchecked signal adds no bit, whatever its invert box shows.
        /// </summary>
        public uint ToolResetSignalFlag
        {
            get {
                uint signal = 0;
                if(checkBoxRTS.Checked) {
                    signal |= (checkBoxInvertRTS.Checked ? 0x02000000U : 0x01000000U);
                }
                if(checkBoxDTR.Checked) {
                    signal |= (checkBoxInvertDTR.Checked ? 0x08000000U : 0x04000000U);
                }
                return signal;
            }
            // All four boxes are cleared first so bits absent from the value leave them off. If
            // both the plain and the inverted bit of a signal are set, the plain bit wins, because
            // it is tested first.
            set {
                checkBoxRTS.Checked = false;
                checkBoxInvertRTS.Checked = false;
                checkBoxDTR.Checked = false;
                checkBoxInvertDTR.Checked = false;

                if ((value & 0x01000000) != 0) {
                    checkBoxRTS.Checked = true;
                } else if ((value & 0x02000000) != 0) {
                    checkBoxRTS.Checked = true;
                    checkBoxInvertRTS.Checked = true;
                }
                if ((value & 0x04000000) != 0) {
                    checkBoxDTR.Checked = true;
                } else if ((value & 0x08000000) != 0) {
                    checkBoxDTR.Checked = true;
                    checkBoxInvertDTR.Checked = true;
                }
            }
        }

        /// <summary>
        /// A mode change can enable or disable the IO checkboxes, so the level checkboxes are
        /// re-derived after that.
        /// </summary>
        private void comboBoxConnect_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIO();
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO5_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO4_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO3_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO2_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO1_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        private void checkBoxIO0_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateCheckBoxIOLvl();
        }
        /// <summary>
        /// Runs on every idle cycle and shows both packed bytes as two hex digits, e.g. "0x09".
        /// </summary>
        private void OnUpdatePinDisplay(Object sender, EventArgs e)
        {
            labelPinOutByte.Text = "0x" + this.ToolConnectPinOut.ToString("X2");
            labelPinLvlByte.Text = "0x" + this.ToolConnectPinLvl.ToString("X2");
        }

        /// <summary>
        /// OK requires a chosen or auto-selected unit. With User voltage it also requires 18 to 55
        /// tenths, i.e. 1.8V to 5.5V; text that does not parse gives 0 and fails this check.
        /// </summary>
        private void OnUpdateOKbutton(Object sender, EventArgs e)
        {
            bool enable = true;
            if( string.IsNullOrEmpty(ToolNum) ) {
                enable = false;
            }
            if (this.radioButtonUser.Checked) {
                if (_voltage < 18 || _voltage > 55) {
                    enable = false;
                }
            }

            if (enable) {
                this.buttonOK.Enabled = true;
            }
            else {
                this.buttonOK.Enabled = false;
            }
        }


        private void timerToolList_Tick(Object sender, EventArgs e)
        {
            this.UpdateToolListBox();
        }

        /// <summary>
        /// While auto-select is on, the list selection is cleared on toggle and on every click, so
        /// no unit appears chosen alongside it.
        /// </summary>
        private void checkBoxSelect_CheckedChanged(Object sender, EventArgs e)
        {
            if(this.checkBoxSelect.Checked == true) {
                this.listBoxTool.SelectedIndex = -1;
            }
        }

        private void listBoxTool_Click(Object sender, EventArgs e)
        {
            if(this.checkBoxSelect.Checked == true) {
                this.listBoxTool.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Removes the timer and static Idle handlers so they no longer run against this dialog
        /// after it closes.
        /// </summary>
        private void ToolDetailDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.timerToolList.Tick -= this.timerToolList_Tick;
            timerToolList.Stop(); 
            timerToolList.Enabled = false;
            Application.Idle -= this.OnUpdateOKbutton;
            Application.Idle -= this.OnUpdatePinDisplay;
        }
        /// <summary>
        /// The name test also matches the checkBoxIOLvl boxes, so in RFPSet mode all twelve are
        /// disabled. UpdateCheckBoxIOLvl must run afterwards to decide which level boxes are
        /// enabled again.
        /// </summary>
        private void UpdateCheckBoxIO()
        {
            foreach (Control control in groupBoxConnection.Controls) {
                if (control.Name.Contains("checkBoxIO")) {
                    if (this.ToolConnectMode == Constants.ToolConnectModeType.RFPSet) {
                        control.Enabled = false;
                    }
                    else {
                        control.Enabled = true;
                    }
                }
            }
        }


        /// <summary>
        /// A level box is usable only when its output box is both enabled and checked, e.g. IO2
        /// unchecked disables IOLvl2.
        /// </summary>
        private void UpdateCheckBoxIOLvl()
        {
            checkBoxIOLvl0.Enabled = (checkBoxIO0.Enabled && checkBoxIO0.Checked) ? true : false;
            checkBoxIOLvl1.Enabled = (checkBoxIO1.Enabled && checkBoxIO1.Checked) ? true : false;
            checkBoxIOLvl2.Enabled = (checkBoxIO2.Enabled && checkBoxIO2.Checked) ? true : false;
            checkBoxIOLvl3.Enabled = (checkBoxIO3.Enabled && checkBoxIO3.Checked) ? true : false;
            checkBoxIOLvl4.Enabled = (checkBoxIO4.Enabled && checkBoxIO4.Checked) ? true : false;
            checkBoxIOLvl5.Enabled = (checkBoxIO5.Enabled && checkBoxIO5.Checked) ? true : false;
        }


        /// <summary>
        /// Asks for up to 64 units of the current tool kind and syncs the list in place instead of
        /// rebuilding it, so an unchanged entry and its selection survive each 500 ms refresh.
        /// </summary>
        private void UpdateToolListBox()
        {
            RFP_CommListInfo[]  commList    = new RFP_CommListInfo[64];
            uint numComm                   = API.Instance.GetCommList((uint)_tool, 64, commList);

      
            ToolInfoData[] newTool      = new ToolInfoData[numComm];
            for(uint i = 0; i < numComm; ++i ) {
                newTool[i] = new ToolInfoData(commList[i].name, commList[i].desc_name, commList[i].enable);
            }

            // Contains uses ToolInfoData.Equals, so a unit whose enable state changes counts as a
            // new entry. It is added here, and its old entry is removed below.
            foreach (ToolInfoData toolInfo in newTool) {
                if (listBoxTool.Items.Contains(toolInfo) == false) {
                    listBoxTool.Items.Add(toolInfo);
                }
            }

            // Items to drop are gathered first because the Items collection cannot be changed
            // while it is being enumerated.
            List<ToolInfoData> discardData = new List<ToolInfoData>();
            foreach (object item in listBoxTool.Items) {
                if (newTool.Contains(item) == false) {
                    discardData.Add((ToolInfoData)item);
                }
            }
            foreach (ToolInfoData item in discardData) {
                listBoxTool.Items.Remove(item);
            }

            this.listBoxTool.Update();
        }


        /// <summary>
        /// Matches by serial only; with no match the selection is cleared, which leaves ToolNum
        /// empty.
        /// </summary>
        private void UpdateToolSelect(string toolnum)
        {
            foreach (ToolInfoData item in listBoxTool.Items) {
                if( item.GetSerial() == toolnum ) {
                    listBoxTool.SelectedItem = item;
                    return;
                }
            }
            listBoxTool.SelectedItem = null;
        }

        #region Private methods

        /// <summary>
        /// One unit entry in the list box, holding its serial, description and whether it is free
        /// to use.
        /// </summary>
        private class ToolInfoData
        {
            public ToolInfoData(string name, string desc_name, byte enable)
            {
                this.toolName = name;
                this.descName = desc_name;
                this.enable = (enable == 0) ? false : true;
            }
            public string GetSerial()
            {
                return this.toolName;
            }

            public override bool Equals(object obj)
            {
                // null 、及び自己が保有する型(class)以外はfalse
                if (obj == null || this.GetType().Equals(obj.GetType()) != true)
                { return false; }

                // The description is not compared, so two entries differing only in description
                // are treated as the same unit. The hash uses only the name, which keeps equal
                // entries in the same bucket.
                return toolName == ((ToolInfoData)obj).toolName &&
                       enable.Equals(((ToolInfoData)obj).enable);
            }

            public override int GetHashCode()
            {
                return toolName.GetHashCode();
            }

            /// <summary>
            /// With a description the name is left-aligned in five characters, e.g. "AB   : desc";
            /// without one only the name is shown. Entries whose enable flag is off are wrapped in
            /// the ToolInUse resource format.
            /// </summary>
            public override string ToString()
            {
                string result;

                if (descName != "") {
                    result =  String.Format("{0, -5} : {1}", toolName, descName);
                }
                else {
                    result = toolName;
                }

                if (this.enable == true) {
                    return (result);
                }
                else {
                    return ( String.Format(Properties.Resources.ToolInUse, result) );
                }
            }

            private string toolName;
            private bool   enable;
            private string descName;
        }

        #endregion

        /// <summary>
        /// The voltage box is editable only while User is checked, and _voltage is re-read so
        /// ToolPower matches the current text.
        /// </summary>
        private void radioButtonUser_CheckedChanged(object sender, EventArgs e) {
            this.textBoxVoltage.Enabled = radioButtonUser.Checked;
            this._voltage = this.GetCustomVoltage();
        }

        private void textBoxVoltage_TextChanged(object sender, EventArgs e) {
            this._voltage = this.GetCustomVoltage();
        }

        /// <summary>
        /// Converts volts to tenths, rounding, e.g. "3.25" becomes 32 under banker's rounding and
        /// "5.5" becomes 55. Text that does not parse, including empty text, gives 0.
        /// </summary>
        private uint GetCustomVoltage() {
            double readvalue;

            if (double.TryParse(this.textBoxVoltage.Text, out readvalue)) {
                return (uint)Math.Round(readvalue * 10);
            }
            else { 
                return 0;
            }
        }


        /// <summary>
        /// The invert option applies only to a signal that is used, so it is enabled only while
        /// that signal is checked.
        /// </summary>
        private void checkBoxRTS_CheckedChanged(object sender, EventArgs e) {
            this.checkBoxInvertRTS.Enabled = this.checkBoxRTS.Checked;
        }

        private void checkBoxDTR_CheckedChanged(object sender, EventArgs e) {
            this.checkBoxInvertDTR.Enabled = this.checkBoxDTR.Checked;
        }
    }
}
