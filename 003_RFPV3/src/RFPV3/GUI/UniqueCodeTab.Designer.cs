namespace RFPV3.GUI {
    partial class UniqueCodeTab {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniqueCodeTab));
            this.checkBoxEnable = new System.Windows.Forms.CheckBox();
            this.groupBoxCodeFile = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxCodeFile = new System.Windows.Forms.TextBox();
            this.groupBoxIndexRange = new System.Windows.Forms.GroupBox();
            this.radioButtonRangeUser = new System.Windows.Forms.RadioButton();
            this.radioButtonRangeAll = new System.Windows.Forms.RadioButton();
            this.labelFinalIndexInfo = new System.Windows.Forms.Label();
            this.labelNextIndexInfo = new System.Windows.Forms.Label();
            this.textBoxFinalIndex = new RFPV3.GUI.TextBoxComponent.NumericTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxNextIndex = new RFPV3.GUI.TextBoxComponent.NumericTextBox();
            this.groupBoxSetting = new System.Windows.Forms.GroupBox();
            this.checkBoxSettingOverwrite = new System.Windows.Forms.CheckBox();
            this.groupBoxCodeFile.SuspendLayout();
            this.groupBoxIndexRange.SuspendLayout();
            this.groupBoxSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxEnable
            // 
            resources.ApplyResources(this.checkBoxEnable, "checkBoxEnable");
            this.checkBoxEnable.Name = "checkBoxEnable";
            this.checkBoxEnable.UseVisualStyleBackColor = true;
            this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
            // 
            // groupBoxCodeFile
            // 
            resources.ApplyResources(this.groupBoxCodeFile, "groupBoxCodeFile");
            this.groupBoxCodeFile.Controls.Add(this.buttonBrowse);
            this.groupBoxCodeFile.Controls.Add(this.textBoxCodeFile);
            this.groupBoxCodeFile.Name = "groupBoxCodeFile";
            this.groupBoxCodeFile.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxCodeFile
            // 
            resources.ApplyResources(this.textBoxCodeFile, "textBoxCodeFile");
            this.textBoxCodeFile.Name = "textBoxCodeFile";
            this.textBoxCodeFile.ReadOnly = true;
            this.textBoxCodeFile.TabStop = false;
            // 
            // groupBoxIndexRange
            // 
            resources.ApplyResources(this.groupBoxIndexRange, "groupBoxIndexRange");
            this.groupBoxIndexRange.Controls.Add(this.radioButtonRangeUser);
            this.groupBoxIndexRange.Controls.Add(this.radioButtonRangeAll);
            this.groupBoxIndexRange.Controls.Add(this.labelFinalIndexInfo);
            this.groupBoxIndexRange.Controls.Add(this.labelNextIndexInfo);
            this.groupBoxIndexRange.Controls.Add(this.textBoxFinalIndex);
            this.groupBoxIndexRange.Controls.Add(this.label2);
            this.groupBoxIndexRange.Controls.Add(this.label1);
            this.groupBoxIndexRange.Controls.Add(this.textBoxNextIndex);
            this.groupBoxIndexRange.Name = "groupBoxIndexRange";
            this.groupBoxIndexRange.TabStop = false;
            // 
            // radioButtonRangeUser
            // 
            resources.ApplyResources(this.radioButtonRangeUser, "radioButtonRangeUser");
            this.radioButtonRangeUser.Name = "radioButtonRangeUser";
            this.radioButtonRangeUser.TabStop = true;
            this.radioButtonRangeUser.UseVisualStyleBackColor = true;
            this.radioButtonRangeUser.CheckedChanged += new System.EventHandler(this.radioButtonRangeUser_CheckedChanged);
            // 
            // radioButtonRangeAll
            // 
            resources.ApplyResources(this.radioButtonRangeAll, "radioButtonRangeAll");
            this.radioButtonRangeAll.Name = "radioButtonRangeAll";
            this.radioButtonRangeAll.TabStop = true;
            this.radioButtonRangeAll.UseVisualStyleBackColor = true;
            this.radioButtonRangeAll.CheckedChanged += new System.EventHandler(this.radioButtonRangeAll_CheckedChanged);
            // 
            // labelFinalIndexInfo
            // 
            resources.ApplyResources(this.labelFinalIndexInfo, "labelFinalIndexInfo");
            this.labelFinalIndexInfo.Name = "labelFinalIndexInfo";
            // 
            // labelNextIndexInfo
            // 
            resources.ApplyResources(this.labelNextIndexInfo, "labelNextIndexInfo");
            this.labelNextIndexInfo.Name = "labelNextIndexInfo";
            // 
            // textBoxFinalIndex
            // 
            resources.ApplyResources(this.textBoxFinalIndex, "textBoxFinalIndex");
            this.textBoxFinalIndex.Name = "textBoxFinalIndex";
            this.textBoxFinalIndex.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxFinalIndex_Validating);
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
            // textBoxNextIndex
            // 
            resources.ApplyResources(this.textBoxNextIndex, "textBoxNextIndex");
            this.textBoxNextIndex.Name = "textBoxNextIndex";
            this.textBoxNextIndex.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxNextIndex_Validating);
            // 
            // groupBoxSetting
            // 
            resources.ApplyResources(this.groupBoxSetting, "groupBoxSetting");
            this.groupBoxSetting.Controls.Add(this.checkBoxSettingOverwrite);
            this.groupBoxSetting.Name = "groupBoxSetting";
            this.groupBoxSetting.TabStop = false;
            // 
            // checkBoxSettingOverwrite
            // 
            resources.ApplyResources(this.checkBoxSettingOverwrite, "checkBoxSettingOverwrite");
            this.checkBoxSettingOverwrite.Name = "checkBoxSettingOverwrite";
            this.checkBoxSettingOverwrite.UseVisualStyleBackColor = true;
            // 
            // UniqueCodeTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.groupBoxSetting);
            this.Controls.Add(this.groupBoxIndexRange);
            this.Controls.Add(this.groupBoxCodeFile);
            this.Controls.Add(this.checkBoxEnable);
            this.Name = "UniqueCodeTab";
            this.Load += new System.EventHandler(this.UniqueCodeTab_Load);
            this.VisibleChanged += new System.EventHandler(this.UniqueCodeTab_VisibleChanged);
            this.groupBoxCodeFile.ResumeLayout(false);
            this.groupBoxCodeFile.PerformLayout();
            this.groupBoxIndexRange.ResumeLayout(false);
            this.groupBoxIndexRange.PerformLayout();
            this.groupBoxSetting.ResumeLayout(false);
            this.groupBoxSetting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxEnable;
        private System.Windows.Forms.GroupBox groupBoxCodeFile;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxCodeFile;
        private System.Windows.Forms.GroupBox groupBoxIndexRange;
        private RFPV3.GUI.TextBoxComponent.NumericTextBox textBoxFinalIndex;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private RFPV3.GUI.TextBoxComponent.NumericTextBox textBoxNextIndex;
        private System.Windows.Forms.GroupBox groupBoxSetting;
        private System.Windows.Forms.CheckBox checkBoxSettingOverwrite;
        private System.Windows.Forms.Label labelFinalIndexInfo;
        private System.Windows.Forms.Label labelNextIndexInfo;
        private System.Windows.Forms.RadioButton radioButtonRangeUser;
        private System.Windows.Forms.RadioButton radioButtonRangeAll;
    }
}
