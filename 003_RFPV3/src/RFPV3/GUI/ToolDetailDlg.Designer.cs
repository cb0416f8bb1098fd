namespace RFPV3.GUI
{
    partial class ToolDetailDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolDetailDlg));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabTool = new System.Windows.Forms.TabPage();
            this.listBoxTool = new System.Windows.Forms.ListBox();
            this.groupBoxToolPower = new System.Windows.Forms.GroupBox();
            this.radioButtonUser = new System.Windows.Forms.RadioButton();
            this.textBoxVoltage = new RFPV3.GUI.TextBoxComponent.NumericTextBox();
            this.radioButton50 = new System.Windows.Forms.RadioButton();
            this.radioButton33 = new System.Windows.Forms.RadioButton();
            this.radioButtonNone = new System.Windows.Forms.RadioButton();
            this.checkBoxSelect = new System.Windows.Forms.CheckBox();
            this.tabReset = new System.Windows.Forms.TabPage();
            this.groupBoxResetSignal = new System.Windows.Forms.GroupBox();
            this.checkBoxInvertDTR = new System.Windows.Forms.CheckBox();
            this.checkBoxDTR = new System.Windows.Forms.CheckBox();
            this.checkBoxRTS = new System.Windows.Forms.CheckBox();
            this.checkBoxInvertRTS = new System.Windows.Forms.CheckBox();
            this.groupBoxDisconnection = new System.Windows.Forms.GroupBox();
            this.comboBoxDisconnect = new System.Windows.Forms.ComboBox();
            this.tabModePin = new System.Windows.Forms.TabPage();
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.checkBoxIOLvl0 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO0 = new System.Windows.Forms.CheckBox();
            this.labelIO0 = new System.Windows.Forms.Label();
            this.labelPinLvlByte = new System.Windows.Forms.Label();
            this.labelPinOutByte = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelEqual1 = new System.Windows.Forms.Label();
            this.checkBoxIOLvl1 = new System.Windows.Forms.CheckBox();
            this.checkBoxIOLvl2 = new System.Windows.Forms.CheckBox();
            this.checkBoxIOLvl3 = new System.Windows.Forms.CheckBox();
            this.checkBoxIOLvl4 = new System.Windows.Forms.CheckBox();
            this.checkBoxIOLvl5 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO1 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO2 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO3 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO4 = new System.Windows.Forms.CheckBox();
            this.checkBoxIO5 = new System.Windows.Forms.CheckBox();
            this.labelIO1 = new System.Windows.Forms.Label();
            this.labelIO2 = new System.Windows.Forms.Label();
            this.labelIO3 = new System.Windows.Forms.Label();
            this.labelIO4 = new System.Windows.Forms.Label();
            this.labelIO5 = new System.Windows.Forms.Label();
            this.labelPinLvl = new System.Windows.Forms.Label();
            this.labelPinOut = new System.Windows.Forms.Label();
            this.comboBoxConnect = new System.Windows.Forms.ComboBox();
            this.timerToolList = new System.Windows.Forms.Timer(this.components);
            this.tabControl.SuspendLayout();
            this.tabTool.SuspendLayout();
            this.groupBoxToolPower.SuspendLayout();
            this.tabReset.SuspendLayout();
            this.groupBoxResetSignal.SuspendLayout();
            this.groupBoxDisconnection.SuspendLayout();
            this.tabModePin.SuspendLayout();
            this.groupBoxConnection.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabTool);
            this.tabControl.Controls.Add(this.tabReset);
            this.tabControl.Controls.Add(this.tabModePin);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabTool
            // 
            this.tabTool.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabTool.Controls.Add(this.listBoxTool);
            this.tabTool.Controls.Add(this.groupBoxToolPower);
            this.tabTool.Controls.Add(this.checkBoxSelect);
            resources.ApplyResources(this.tabTool, "tabTool");
            this.tabTool.Name = "tabTool";
            // 
            // listBoxTool
            // 
            this.listBoxTool.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxTool, "listBoxTool");
            this.listBoxTool.Name = "listBoxTool";
            // 
            // groupBoxToolPower
            // 
            this.groupBoxToolPower.Controls.Add(this.radioButtonUser);
            this.groupBoxToolPower.Controls.Add(this.textBoxVoltage);
            this.groupBoxToolPower.Controls.Add(this.radioButton50);
            this.groupBoxToolPower.Controls.Add(this.radioButton33);
            this.groupBoxToolPower.Controls.Add(this.radioButtonNone);
            resources.ApplyResources(this.groupBoxToolPower, "groupBoxToolPower");
            this.groupBoxToolPower.Name = "groupBoxToolPower";
            this.groupBoxToolPower.TabStop = false;
            // 
            // radioButtonUser
            // 
            resources.ApplyResources(this.radioButtonUser, "radioButtonUser");
            this.radioButtonUser.Name = "radioButtonUser";
            this.radioButtonUser.TabStop = true;
            this.radioButtonUser.UseVisualStyleBackColor = true;
            this.radioButtonUser.CheckedChanged += new System.EventHandler(this.radioButtonUser_CheckedChanged);
            // 
            // textBoxVoltage
            // 
            resources.ApplyResources(this.textBoxVoltage, "textBoxVoltage");
            this.textBoxVoltage.Mode = RFPV3.GUI.TextBoxComponent.NumericTextBox.NumericType.Hex;
            this.textBoxVoltage.Name = "textBoxVoltage";
            this.textBoxVoltage.TextChanged += new System.EventHandler(this.textBoxVoltage_TextChanged);
            // 
            // radioButton50
            // 
            resources.ApplyResources(this.radioButton50, "radioButton50");
            this.radioButton50.Name = "radioButton50";
            this.radioButton50.TabStop = true;
            this.radioButton50.UseVisualStyleBackColor = true;
            // 
            // radioButton33
            // 
            resources.ApplyResources(this.radioButton33, "radioButton33");
            this.radioButton33.Name = "radioButton33";
            this.radioButton33.TabStop = true;
            this.radioButton33.UseVisualStyleBackColor = true;
            // 
            // radioButtonNone
            // 
            resources.ApplyResources(this.radioButtonNone, "radioButtonNone");
            this.radioButtonNone.Checked = true;
            this.radioButtonNone.Name = "radioButtonNone";
            this.radioButtonNone.TabStop = true;
            this.radioButtonNone.UseVisualStyleBackColor = true;
            // 
            // checkBoxSelect
            // 
            resources.ApplyResources(this.checkBoxSelect, "checkBoxSelect");
            this.checkBoxSelect.Name = "checkBoxSelect";
            this.checkBoxSelect.UseVisualStyleBackColor = true;
            // 
            // tabReset
            // 
            this.tabReset.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabReset.Controls.Add(this.groupBoxResetSignal);
            this.tabReset.Controls.Add(this.groupBoxDisconnection);
            resources.ApplyResources(this.tabReset, "tabReset");
            this.tabReset.Name = "tabReset";
            // 
            // groupBoxResetSignal
            // 
            this.groupBoxResetSignal.Controls.Add(this.checkBoxInvertDTR);
            this.groupBoxResetSignal.Controls.Add(this.checkBoxDTR);
            this.groupBoxResetSignal.Controls.Add(this.checkBoxRTS);
            this.groupBoxResetSignal.Controls.Add(this.checkBoxInvertRTS);
            resources.ApplyResources(this.groupBoxResetSignal, "groupBoxResetSignal");
            this.groupBoxResetSignal.Name = "groupBoxResetSignal";
            this.groupBoxResetSignal.TabStop = false;
            // 
            // checkBoxInvertDTR
            // 
            resources.ApplyResources(this.checkBoxInvertDTR, "checkBoxInvertDTR");
            this.checkBoxInvertDTR.Name = "checkBoxInvertDTR";
            this.checkBoxInvertDTR.UseVisualStyleBackColor = true;
            // 
            // checkBoxDTR
            // 
            resources.ApplyResources(this.checkBoxDTR, "checkBoxDTR");
            this.checkBoxDTR.Name = "checkBoxDTR";
            this.checkBoxDTR.UseVisualStyleBackColor = true;
            this.checkBoxDTR.CheckedChanged += new System.EventHandler(this.checkBoxDTR_CheckedChanged);
            // 
            // checkBoxRTS
            // 
            resources.ApplyResources(this.checkBoxRTS, "checkBoxRTS");
            this.checkBoxRTS.Name = "checkBoxRTS";
            this.checkBoxRTS.UseVisualStyleBackColor = true;
            this.checkBoxRTS.CheckedChanged += new System.EventHandler(this.checkBoxRTS_CheckedChanged);
            // 
            // checkBoxInvertRTS
            // 
            resources.ApplyResources(this.checkBoxInvertRTS, "checkBoxInvertRTS");
            this.checkBoxInvertRTS.Name = "checkBoxInvertRTS";
            this.checkBoxInvertRTS.UseVisualStyleBackColor = true;
            // 
            // groupBoxDisconnection
            // 
            this.groupBoxDisconnection.Controls.Add(this.comboBoxDisconnect);
            resources.ApplyResources(this.groupBoxDisconnection, "groupBoxDisconnection");
            this.groupBoxDisconnection.Name = "groupBoxDisconnection";
            this.groupBoxDisconnection.TabStop = false;
            // 
            // comboBoxDisconnect
            // 
            this.comboBoxDisconnect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisconnect.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDisconnect, "comboBoxDisconnect");
            this.comboBoxDisconnect.Name = "comboBoxDisconnect";
            // 
            // tabModePin
            // 
            this.tabModePin.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabModePin.Controls.Add(this.groupBoxConnection);
            resources.ApplyResources(this.tabModePin, "tabModePin");
            this.tabModePin.Name = "tabModePin";
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl0);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO0);
            this.groupBoxConnection.Controls.Add(this.labelIO0);
            this.groupBoxConnection.Controls.Add(this.labelPinLvlByte);
            this.groupBoxConnection.Controls.Add(this.labelPinOutByte);
            this.groupBoxConnection.Controls.Add(this.label1);
            this.groupBoxConnection.Controls.Add(this.labelEqual1);
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl1);
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl2);
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl3);
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl4);
            this.groupBoxConnection.Controls.Add(this.checkBoxIOLvl5);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO1);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO2);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO3);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO4);
            this.groupBoxConnection.Controls.Add(this.checkBoxIO5);
            this.groupBoxConnection.Controls.Add(this.labelIO1);
            this.groupBoxConnection.Controls.Add(this.labelIO2);
            this.groupBoxConnection.Controls.Add(this.labelIO3);
            this.groupBoxConnection.Controls.Add(this.labelIO4);
            this.groupBoxConnection.Controls.Add(this.labelIO5);
            this.groupBoxConnection.Controls.Add(this.labelPinLvl);
            this.groupBoxConnection.Controls.Add(this.labelPinOut);
            this.groupBoxConnection.Controls.Add(this.comboBoxConnect);
            resources.ApplyResources(this.groupBoxConnection, "groupBoxConnection");
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.TabStop = false;
            // 
            // checkBoxIOLvl0
            // 
            resources.ApplyResources(this.checkBoxIOLvl0, "checkBoxIOLvl0");
            this.checkBoxIOLvl0.Name = "checkBoxIOLvl0";
            this.checkBoxIOLvl0.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO0
            // 
            resources.ApplyResources(this.checkBoxIO0, "checkBoxIO0");
            this.checkBoxIO0.Name = "checkBoxIO0";
            this.checkBoxIO0.UseVisualStyleBackColor = true;
            // 
            // labelIO0
            // 
            resources.ApplyResources(this.labelIO0, "labelIO0");
            this.labelIO0.Name = "labelIO0";
            // 
            // labelPinLvlByte
            // 
            resources.ApplyResources(this.labelPinLvlByte, "labelPinLvlByte");
            this.labelPinLvlByte.Name = "labelPinLvlByte";
            // 
            // labelPinOutByte
            // 
            resources.ApplyResources(this.labelPinOutByte, "labelPinOutByte");
            this.labelPinOutByte.Name = "labelPinOutByte";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelEqual1
            // 
            resources.ApplyResources(this.labelEqual1, "labelEqual1");
            this.labelEqual1.Name = "labelEqual1";
            // 
            // checkBoxIOLvl1
            // 
            resources.ApplyResources(this.checkBoxIOLvl1, "checkBoxIOLvl1");
            this.checkBoxIOLvl1.Name = "checkBoxIOLvl1";
            this.checkBoxIOLvl1.UseVisualStyleBackColor = true;
            // 
            // checkBoxIOLvl2
            // 
            resources.ApplyResources(this.checkBoxIOLvl2, "checkBoxIOLvl2");
            this.checkBoxIOLvl2.Name = "checkBoxIOLvl2";
            this.checkBoxIOLvl2.UseVisualStyleBackColor = true;
            // 
            // checkBoxIOLvl3
            // 
            resources.ApplyResources(this.checkBoxIOLvl3, "checkBoxIOLvl3");
            this.checkBoxIOLvl3.Name = "checkBoxIOLvl3";
            this.checkBoxIOLvl3.UseVisualStyleBackColor = true;
            // 
            // checkBoxIOLvl4
            // 
            resources.ApplyResources(this.checkBoxIOLvl4, "checkBoxIOLvl4");
            this.checkBoxIOLvl4.Name = "checkBoxIOLvl4";
            this.checkBoxIOLvl4.UseVisualStyleBackColor = true;
            // 
            // checkBoxIOLvl5
            // 
            resources.ApplyResources(this.checkBoxIOLvl5, "checkBoxIOLvl5");
            this.checkBoxIOLvl5.Name = "checkBoxIOLvl5";
            this.checkBoxIOLvl5.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO1
            // 
            resources.ApplyResources(this.checkBoxIO1, "checkBoxIO1");
            this.checkBoxIO1.Name = "checkBoxIO1";
            this.checkBoxIO1.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO2
            // 
            resources.ApplyResources(this.checkBoxIO2, "checkBoxIO2");
            this.checkBoxIO2.Name = "checkBoxIO2";
            this.checkBoxIO2.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO3
            // 
            resources.ApplyResources(this.checkBoxIO3, "checkBoxIO3");
            this.checkBoxIO3.Name = "checkBoxIO3";
            this.checkBoxIO3.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO4
            // 
            resources.ApplyResources(this.checkBoxIO4, "checkBoxIO4");
            this.checkBoxIO4.Name = "checkBoxIO4";
            this.checkBoxIO4.UseVisualStyleBackColor = true;
            // 
            // checkBoxIO5
            // 
            resources.ApplyResources(this.checkBoxIO5, "checkBoxIO5");
            this.checkBoxIO5.Name = "checkBoxIO5";
            this.checkBoxIO5.UseVisualStyleBackColor = true;
            // 
            // labelIO1
            // 
            resources.ApplyResources(this.labelIO1, "labelIO1");
            this.labelIO1.Name = "labelIO1";
            // 
            // labelIO2
            // 
            resources.ApplyResources(this.labelIO2, "labelIO2");
            this.labelIO2.Name = "labelIO2";
            // 
            // labelIO3
            // 
            resources.ApplyResources(this.labelIO3, "labelIO3");
            this.labelIO3.Name = "labelIO3";
            // 
            // labelIO4
            // 
            resources.ApplyResources(this.labelIO4, "labelIO4");
            this.labelIO4.Name = "labelIO4";
            // 
            // labelIO5
            // 
            resources.ApplyResources(this.labelIO5, "labelIO5");
            this.labelIO5.Name = "labelIO5";
            // 
            // labelPinLvl
            // 
            resources.ApplyResources(this.labelPinLvl, "labelPinLvl");
            this.labelPinLvl.Name = "labelPinLvl";
            // 
            // labelPinOut
            // 
            resources.ApplyResources(this.labelPinOut, "labelPinOut");
            this.labelPinOut.Name = "labelPinOut";
            // 
            // comboBoxConnect
            // 
            this.comboBoxConnect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnect.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxConnect, "comboBoxConnect");
            this.comboBoxConnect.Name = "comboBoxConnect";
            // 
            // timerToolList
            // 
            this.timerToolList.Interval = 500;
            // 
            // ToolDetailDlg
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "ToolDetailDlg";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ToolDetailDlg_FormClosing);
            this.tabControl.ResumeLayout(false);
            this.tabTool.ResumeLayout(false);
            this.tabTool.PerformLayout();
            this.groupBoxToolPower.ResumeLayout(false);
            this.groupBoxToolPower.PerformLayout();
            this.tabReset.ResumeLayout(false);
            this.groupBoxResetSignal.ResumeLayout(false);
            this.groupBoxResetSignal.PerformLayout();
            this.groupBoxDisconnection.ResumeLayout(false);
            this.tabModePin.ResumeLayout(false);
            this.groupBoxConnection.ResumeLayout(false);
            this.groupBoxConnection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabTool;
        private System.Windows.Forms.TabPage tabModePin;
        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.Label labelPinLvlByte;
        private System.Windows.Forms.Label labelPinOutByte;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelEqual1;
        private System.Windows.Forms.CheckBox checkBoxIOLvl1;
        private System.Windows.Forms.CheckBox checkBoxIOLvl2;
        private System.Windows.Forms.CheckBox checkBoxIOLvl3;
        private System.Windows.Forms.CheckBox checkBoxIOLvl4;
        private System.Windows.Forms.CheckBox checkBoxIOLvl5;
        private System.Windows.Forms.CheckBox checkBoxIO1;
        private System.Windows.Forms.CheckBox checkBoxIO2;
        private System.Windows.Forms.CheckBox checkBoxIO3;
        private System.Windows.Forms.CheckBox checkBoxIO4;
        private System.Windows.Forms.CheckBox checkBoxIO5;
        private System.Windows.Forms.Label labelIO1;
        private System.Windows.Forms.Label labelIO2;
        private System.Windows.Forms.Label labelIO3;
        private System.Windows.Forms.Label labelIO4;
        private System.Windows.Forms.Label labelIO5;
        private System.Windows.Forms.Label labelPinLvl;
        private System.Windows.Forms.Label labelPinOut;
        private System.Windows.Forms.ComboBox comboBoxConnect;
        private System.Windows.Forms.ListBox listBoxTool;
        private System.Windows.Forms.GroupBox groupBoxToolPower;
        private System.Windows.Forms.RadioButton radioButton50;
        private System.Windows.Forms.RadioButton radioButton33;
        private System.Windows.Forms.RadioButton radioButtonNone;
        private System.Windows.Forms.CheckBox checkBoxSelect;
        private System.Windows.Forms.CheckBox checkBoxIOLvl0;
        private System.Windows.Forms.CheckBox checkBoxIO0;
        private System.Windows.Forms.Label labelIO0;
        private System.Windows.Forms.Timer timerToolList;
        private System.Windows.Forms.RadioButton radioButtonUser;
        private RFPV3.GUI.TextBoxComponent.NumericTextBox textBoxVoltage;
        private System.Windows.Forms.TabPage tabReset;
        private System.Windows.Forms.GroupBox groupBoxDisconnection;
        private System.Windows.Forms.ComboBox comboBoxDisconnect;
        private System.Windows.Forms.GroupBox groupBoxResetSignal;
        private System.Windows.Forms.CheckBox checkBoxInvertRTS;
        private System.Windows.Forms.CheckBox checkBoxInvertDTR;
        private System.Windows.Forms.CheckBox checkBoxDTR;
        private System.Windows.Forms.CheckBox checkBoxRTS;
    }
}
