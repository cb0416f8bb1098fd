namespace RFPV3.GUI
{
    partial class CreateNewDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNewDlg));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TextBoxProject = new RFPV3.GUI.TextBoxComponent.PathFileTextBox();
            this.TextBoxFolder = new RFPV3.GUI.TextBoxComponent.PathFileTextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.comboBoxDevice = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelToolDisplay = new System.Windows.Forms.Label();
            this.buttonToolDetails = new System.Windows.Forms.Button();
            this.checkBoxVoltage = new System.Windows.Forms.CheckBox();
            this.comboBoxInterface = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxTool = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.TextBoxProject);
            this.groupBox1.Controls.Add(this.TextBoxFolder);
            this.groupBox1.Controls.Add(this.buttonBrowse);
            this.groupBox1.Controls.Add(this.comboBoxDevice);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // TextBoxProject
            // 
            resources.ApplyResources(this.TextBoxProject, "TextBoxProject");
            this.TextBoxProject.Name = "TextBoxProject";
            // 
            // TextBoxFolder
            // 
            resources.ApplyResources(this.TextBoxFolder, "TextBoxFolder");
            this.TextBoxFolder.Name = "TextBoxFolder";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // comboBoxDevice
            // 
            resources.ApplyResources(this.comboBoxDevice, "comboBoxDevice");
            this.comboBoxDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDevice.FormattingEnabled = true;
            this.comboBoxDevice.Name = "comboBoxDevice";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.labelToolDisplay);
            this.groupBox2.Controls.Add(this.buttonToolDetails);
            this.groupBox2.Controls.Add(this.checkBoxVoltage);
            this.groupBox2.Controls.Add(this.comboBoxInterface);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.comboBoxTool);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelToolDisplay
            // 
            resources.ApplyResources(this.labelToolDisplay, "labelToolDisplay");
            this.labelToolDisplay.Name = "labelToolDisplay";
            // 
            // buttonToolDetails
            // 
            resources.ApplyResources(this.buttonToolDetails, "buttonToolDetails");
            this.buttonToolDetails.Name = "buttonToolDetails";
            this.buttonToolDetails.UseVisualStyleBackColor = true;
            this.buttonToolDetails.Click += new System.EventHandler(this.buttonToolDetails_Click);
            // 
            // checkBoxVoltage
            // 
            resources.ApplyResources(this.checkBoxVoltage, "checkBoxVoltage");
            this.checkBoxVoltage.Name = "checkBoxVoltage";
            this.checkBoxVoltage.UseVisualStyleBackColor = true;
            // 
            // comboBoxInterface
            // 
            resources.ApplyResources(this.comboBoxInterface, "comboBoxInterface");
            this.comboBoxInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInterface.FormattingEnabled = true;
            this.comboBoxInterface.Name = "comboBoxInterface";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // comboBoxTool
            // 
            resources.ApplyResources(this.comboBoxTool, "comboBoxTool");
            this.comboBoxTool.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTool.FormattingEnabled = true;
            this.comboBoxTool.Name = "comboBoxTool";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // CreateNewDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "CreateNewDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CreateNewDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.ComboBox comboBoxDevice;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelToolDisplay;
        private System.Windows.Forms.Button buttonToolDetails;
        private System.Windows.Forms.CheckBox checkBoxVoltage;
        private System.Windows.Forms.ComboBox comboBoxInterface;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxTool;
        private System.Windows.Forms.Label label4;
        private RFPV3.GUI.TextBoxComponent.PathFileTextBox TextBoxProject;
        private RFPV3.GUI.TextBoxComponent.PathFileTextBox TextBoxFolder;
    }
}
