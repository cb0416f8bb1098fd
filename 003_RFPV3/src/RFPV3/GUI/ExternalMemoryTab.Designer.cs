namespace RFPV3.GUI
{
    partial class ExternalMemoryTab
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExternalMemoryTab));
            this.groupBoxLoaderSettings = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelWriteUnitSizeValue = new System.Windows.Forms.Label();
            this.labelMemorySizeValue = new System.Windows.Forms.Label();
            this.labelStartAddressValue = new System.Windows.Forms.Label();
            this.labelExternalDeviceNameValue = new System.Windows.Forms.Label();
            this.labelDeviceNameValue = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBoxExternalInfo = new System.Windows.Forms.GroupBox();
            this.labelWriteUnitSize = new System.Windows.Forms.Label();
            this.labelMemorySize = new System.Windows.Forms.Label();
            this.labelStartAddress = new System.Windows.Forms.Label();
            this.labelExternalDeviceName = new System.Windows.Forms.Label();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.groupBoxExtFlashSelectTarget = new System.Windows.Forms.GroupBox();
            this.comboBoxSelectTarget = new System.Windows.Forms.ComboBox();
            this.checkBoxEnableExternalMemorySettings = new System.Windows.Forms.CheckBox();
            this.groupBoxLoaderSettings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxExternalInfo.SuspendLayout();
            this.groupBoxExtFlashSelectTarget.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLoaderSettings
            // 
            this.groupBoxLoaderSettings.Controls.Add(this.groupBox1);
            this.groupBoxLoaderSettings.Controls.Add(this.groupBoxExternalInfo);
            this.groupBoxLoaderSettings.Controls.Add(this.groupBoxExtFlashSelectTarget);
            resources.ApplyResources(this.groupBoxLoaderSettings, "groupBoxLoaderSettings");
            this.groupBoxLoaderSettings.Name = "groupBoxLoaderSettings";
            this.groupBoxLoaderSettings.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelWriteUnitSizeValue);
            this.groupBox1.Controls.Add(this.labelMemorySizeValue);
            this.groupBox1.Controls.Add(this.labelStartAddressValue);
            this.groupBox1.Controls.Add(this.labelExternalDeviceNameValue);
            this.groupBox1.Controls.Add(this.labelDeviceNameValue);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelWriteUnitSizeValue
            // 
            resources.ApplyResources(this.labelWriteUnitSizeValue, "labelWriteUnitSizeValue");
            this.labelWriteUnitSizeValue.Name = "labelWriteUnitSizeValue";
            // 
            // labelMemorySizeValue
            // 
            resources.ApplyResources(this.labelMemorySizeValue, "labelMemorySizeValue");
            this.labelMemorySizeValue.Name = "labelMemorySizeValue";
            // 
            // labelStartAddressValue
            // 
            resources.ApplyResources(this.labelStartAddressValue, "labelStartAddressValue");
            this.labelStartAddressValue.Name = "labelStartAddressValue";
            // 
            // labelExternalDeviceNameValue
            // 
            resources.ApplyResources(this.labelExternalDeviceNameValue, "labelExternalDeviceNameValue");
            this.labelExternalDeviceNameValue.Name = "labelExternalDeviceNameValue";
            // 
            // labelDeviceNameValue
            // 
            resources.ApplyResources(this.labelDeviceNameValue, "labelDeviceNameValue");
            this.labelDeviceNameValue.Name = "labelDeviceNameValue";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupBoxExternalInfo
            // 
            this.groupBoxExternalInfo.Controls.Add(this.labelWriteUnitSize);
            this.groupBoxExternalInfo.Controls.Add(this.labelMemorySize);
            this.groupBoxExternalInfo.Controls.Add(this.labelStartAddress);
            this.groupBoxExternalInfo.Controls.Add(this.labelExternalDeviceName);
            this.groupBoxExternalInfo.Controls.Add(this.labelDeviceName);
            resources.ApplyResources(this.groupBoxExternalInfo, "groupBoxExternalInfo");
            this.groupBoxExternalInfo.Name = "groupBoxExternalInfo";
            this.groupBoxExternalInfo.TabStop = false;
            // 
            // labelWriteUnitSize
            // 
            resources.ApplyResources(this.labelWriteUnitSize, "labelWriteUnitSize");
            this.labelWriteUnitSize.Name = "labelWriteUnitSize";
            // 
            // labelMemorySize
            // 
            resources.ApplyResources(this.labelMemorySize, "labelMemorySize");
            this.labelMemorySize.Name = "labelMemorySize";
            // 
            // labelStartAddress
            // 
            resources.ApplyResources(this.labelStartAddress, "labelStartAddress");
            this.labelStartAddress.Name = "labelStartAddress";
            // 
            // labelExternalDeviceName
            // 
            resources.ApplyResources(this.labelExternalDeviceName, "labelExternalDeviceName");
            this.labelExternalDeviceName.Name = "labelExternalDeviceName";
            // 
            // labelDeviceName
            // 
            resources.ApplyResources(this.labelDeviceName, "labelDeviceName");
            this.labelDeviceName.Name = "labelDeviceName";
            // 
            // groupBoxExtFlashSelectTarget
            // 
            this.groupBoxExtFlashSelectTarget.Controls.Add(this.comboBoxSelectTarget);
            resources.ApplyResources(this.groupBoxExtFlashSelectTarget, "groupBoxExtFlashSelectTarget");
            this.groupBoxExtFlashSelectTarget.Name = "groupBoxExtFlashSelectTarget";
            this.groupBoxExtFlashSelectTarget.TabStop = false;
            // 
            // comboBoxSelectTarget
            // 
            this.comboBoxSelectTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectTarget.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSelectTarget, "comboBoxSelectTarget");
            this.comboBoxSelectTarget.Name = "comboBoxSelectTarget";
            this.comboBoxSelectTarget.TextChanged += new System.EventHandler(this.comboBoxSelectTarget_TextChanged);
            // 
            // checkBoxEnableExternalMemorySettings
            // 
            resources.ApplyResources(this.checkBoxEnableExternalMemorySettings, "checkBoxEnableExternalMemorySettings");
            this.checkBoxEnableExternalMemorySettings.Name = "checkBoxEnableExternalMemorySettings";
            this.checkBoxEnableExternalMemorySettings.UseVisualStyleBackColor = true;
            this.checkBoxEnableExternalMemorySettings.CheckedChanged += new System.EventHandler(this.checkBoxEnableExternalFlashLoader_CheckedChanged);
            // 
            // ExternalMemoryTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxLoaderSettings);
            this.Controls.Add(this.checkBoxEnableExternalMemorySettings);
            this.Name = "ExternalMemoryTab";
            this.Load += new System.EventHandler(this.ExternalMemoryTab_Load);
            this.VisibleChanged += new System.EventHandler(this.ExternalMemoryTab_VisibleChanged);
            this.groupBoxLoaderSettings.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxExternalInfo.ResumeLayout(false);
            this.groupBoxExternalInfo.PerformLayout();
            this.groupBoxExtFlashSelectTarget.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxEnableExternalMemorySettings;
        private System.Windows.Forms.GroupBox groupBoxLoaderSettings;
        private System.Windows.Forms.GroupBox groupBoxExternalInfo;
        private System.Windows.Forms.ComboBox comboBoxSelectTarget;
        private System.Windows.Forms.GroupBox groupBoxExtFlashSelectTarget;
        private System.Windows.Forms.Label labelWriteUnitSize;
        private System.Windows.Forms.Label labelMemorySize;
        private System.Windows.Forms.Label labelStartAddress;
        private System.Windows.Forms.Label labelExternalDeviceName;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelWriteUnitSizeValue;
        private System.Windows.Forms.Label labelMemorySizeValue;
        private System.Windows.Forms.Label labelStartAddressValue;
        private System.Windows.Forms.Label labelExternalDeviceNameValue;
        private System.Windows.Forms.Label labelDeviceNameValue;
    }
}
