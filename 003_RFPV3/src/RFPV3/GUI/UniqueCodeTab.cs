/*
 * A settings tab for a unique-code feature that copies values between
 * ProjectData.Instance.UniqueCodeTab and its controls. LoadData fills the controls while
 * _is_loading makes the change handlers return early, then refreshes which controls are enabled
 * and the info labels. SaveData writes the control values back. Choosing a file with the browse
 * button checks it with UCP.GetFileInfo, stores its path and resets the index range from the
 * ucp_info it fills in. ShowUCPData calls UCP.GetCodeData for the next and final index and shows
 * the info text it returns.
 */
using System;
using System.Windows.Forms;
using RFPV3.Properties;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI
{
    public partial class UniqueCodeTab : UserControl
    {
        /// <summary>
        /// Filled by UCP.GetFileInfo; its start_index and end_index reset the range in
        /// InitializeIndex and in both validators.
        /// </summary>
        private UCP.UCPInfo ucp_info;

        /// <summary>
        /// True from construction until LoadData finishes; while set, handlers skip so filling the
        /// controls cannot write to project data or reset the loaded indices.
        /// </summary>
        private bool _is_loading;

        public UniqueCodeTab()
        {
            this.InitializeComponent();
            this._is_loading = true;
            // Both index boxes take integers only.
            this.textBoxNextIndex.Mode = TextBoxComponent.NumericTextBox.NumericType.Integer;
            this.textBoxFinalIndex.Mode = TextBoxComponent.NumericTextBox.NumericType.Integer;
        }

        public void LoadData()
        {
            this._is_loading = true;

            this.checkBoxEnable.Checked = ProjectData.Instance.UniqueCodeTab.Enable;
            this.textBoxCodeFile.Text = Utility.GetDisplayFileName(ProjectData.Instance.UniqueCodeTab.CodeFile);
            this.radioButtonRangeAll.Checked = ProjectData.Instance.UniqueCodeTab.AllData;
            // Set explicitly so the pair matches the stored AllData flag whatever state the radios
            // were in before.
            this.radioButtonRangeUser.Checked = !this.radioButtonRangeAll.Checked;
            this.textBoxNextIndex.Text = ProjectData.Instance.UniqueCodeTab.NextIndex.ToString();
            this.textBoxFinalIndex.Text = ProjectData.Instance.UniqueCodeTab.EndIndex.ToString();
            this.checkBoxSettingOverwrite.Checked = ProjectData.Instance.UniqueCodeTab.Overwrite;

            // Cleared before the refresh calls; those calls do not check the flag.
            this._is_loading = false;

            // 情報表示更新
            this.UpdateGUI();
            this.ShowUCPData();
        }

        public void SaveData()
        {
            ProjectData.Instance.UniqueCodeTab.Enable = this.checkBoxEnable.Checked;
            ProjectData.Instance.UniqueCodeTab.AllData = this.radioButtonRangeAll.Checked;
            // A blank or unparsable index is saved as 0.
            ProjectData.Instance.UniqueCodeTab.NextIndex = this.GetUserNextIndex();
            ProjectData.Instance.UniqueCodeTab.EndIndex = this.GetUserFinalIndex();
            ProjectData.Instance.UniqueCodeTab.Overwrite = this.checkBoxSettingOverwrite.Checked;
        }

        #region イベントハンドラ

        private void UniqueCodeTab_Load(object sender, EventArgs e)
        {

        }

        private void UniqueCodeTab_VisibleChanged(object sender, EventArgs e)
        {
            // Reloads from project data only when the event args object is EventArgs.Empty itself.
            if (e == EventArgs.Empty)
            {
                this.LoadData();
            }
    }

    private void checkBoxEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (this._is_loading)
            {
                return;
            }

            // Written at once because ReloadUCPFile checks the project's Enable value, not the
            // checkbox.
            ProjectData.Instance.UniqueCodeTab.Enable = this.checkBoxEnable.Checked;
            this.UpdateGUI();

            this.ShowUCPData();
        }

        private void radioButtonRangeAll_CheckedChanged(object sender, EventArgs e)
        {
            if (this._is_loading)
            {
                return;
            }

            // Only switching to "all" resets the indices to the file's full range; switching to
            // user range keeps the current numbers.
            if (this.radioButtonRangeAll.Checked)
            {
                this.InitializeIndex();
            }

            this.UpdateGUI();
            this.ShowUCPData();
        }

        private void radioButtonRangeUser_CheckedChanged(object sender, EventArgs e)
        {
            if (this._is_loading)
            {
                return;
            }

            // Only the enabled state changes here; the info labels keep their text.
            this.UpdateGUI();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            BrowserDialog dialog = new BrowserDialog(BrowserDialog.DialogType.Open);
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The stored code file, made absolute, preselects the file in the dialog.
            dialog.SelectFile = Utility.GetAbsolutePath(ProjectData.Instance.UniqueCodeTab.CodeFile);
            dialog.Filter = Resources.UcpFileFilter;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (UCP.GetFileInfo(dialog.FileName, out this.ucp_info) == false)
                {
                    // On an invalid file the stored path and index range stay as they were.
                    MainForm.Instance.DisplayErrorDialog(ErrorMessageType.InvalidFlashLoader, dialog.FileName);
                    return;
                }
                // The path is stored through TryGetProjectRelativePath and shown through
                // GetDisplayFileName.
                ProjectData.Instance.UniqueCodeTab.CodeFile = Utility.TryGetProjectRelativePath(dialog.FileName);
                this.textBoxCodeFile.Text = Utility.GetDisplayFileName(ProjectData.Instance.UniqueCodeTab.CodeFile);
                // A new file always resets the range to its own start and end indices.
                this.InitializeIndex();

                this.ShowUCPData();
            }
        }

        private void textBoxNextIndex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this._is_loading)
            {
                return;
            }
            uint index;
            // Text that is not a uint, such as "abc" or "-1", is replaced with the file's
            // start_index after a reload; any valid number is kept as typed, without a range
            // check, and focus is never held.
            if (uint.TryParse(this.textBoxNextIndex.Text, out index) == false)
            {
                this.ReloadUCPFile();
                this.textBoxNextIndex.Text = this.ucp_info.start_index.ToString();
            }

            this.ShowUCPData();
        }

        private void textBoxFinalIndex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this._is_loading)
            {
                return;
            }
            uint index;
            // Same handling as the next index, restoring end_index instead.
            if (uint.TryParse(this.textBoxFinalIndex.Text, out index) == false)
            {
                this.ReloadUCPFile();
                this.textBoxFinalIndex.Text = this.ucp_info.end_index.ToString();
            }

            this.ShowUCPData();
        }
        #endregion

        private void UpdateGUI()
        {
            // When disabled, only the three groups are switched off; the index boxes keep their
            // own enabled state for next time.
            if (this.checkBoxEnable.Checked)
            {
                this.groupBoxCodeFile.Enabled = true;
                this.groupBoxIndexRange.Enabled = true;
                this.groupBoxSetting.Enabled = true;
                if (this.radioButtonRangeAll.Checked == true)
                {
                    this.textBoxNextIndex.Enabled = false;
                    this.textBoxFinalIndex.Enabled = false;
                }
                else
                {
                    this.textBoxNextIndex.Enabled = true;
                    this.textBoxFinalIndex.Enabled = true;
                }
            }
            else
            {
                this.groupBoxCodeFile.Enabled = false;
                this.groupBoxIndexRange.Enabled = false;
                this.groupBoxSetting.Enabled = false;
            }
        }

        private uint GetUserNextIndex()
        {
            uint index;
            // TryParse leaves 0 on failure, so "" or "x" returns 0.
            uint.TryParse(this.textBoxNextIndex.Text, out index);
            return index;
        }

        private uint GetUserFinalIndex()
        {
            uint index;
            uint.TryParse(this.textBoxFinalIndex.Text, out index);
            return index;
        }

        /// <summary>
        /// UCPファイルのデータ情報表示
        /// </summary>
        private void ShowUCPData()
        {
            // Each label starts as "----" and is replaced only when its index parses and
            // GetCodeData succeeds; address, length and binary are not used.
            if (this.checkBoxEnable.Checked)
            {
                this.labelNextIndexInfo.Text = "----";
                this.labelFinalIndexInfo.Text = "----";

                uint nextIndex = 0;
                uint finalIndex = 0;
                uint address;
                uint length;
                byte[] binary;
                string info;

                // Relative project paths are resolved before lookup.
                string codeFile = Utility.GetAbsolutePath(ProjectData.Instance.UniqueCodeTab.CodeFile);

                if (uint.TryParse(this.textBoxNextIndex.Text, out nextIndex) && UCP.GetCodeData(codeFile, nextIndex, out address, out length, out binary, out info))
                {
                    this.labelNextIndexInfo.Text = info;
                }

                if (uint.TryParse(this.textBoxFinalIndex.Text, out finalIndex) && UCP.GetCodeData(codeFile, finalIndex, out address, out length, out binary, out info))
                {
                    this.labelFinalIndexInfo.Text = info;
                }
            }
            else
            {
                this.labelNextIndexInfo.Text = "";
                this.labelFinalIndexInfo.Text = "";
            }
        }

        public bool ReloadUCPFile()
        {
            // Returns false when the feature is off in project data or the file check fails;
            // ucp_info is only meaningful after true.
            if (ProjectData.Instance.UniqueCodeTab.Enable)
            {
                if (UCP.GetFileInfo(Utility.GetAbsolutePath(ProjectData.Instance.UniqueCodeTab.CodeFile), out this.ucp_info))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resets the range in project data and in both boxes; does nothing if the reload fails.
        /// </summary>
        public void InitializeIndex()
        {
            if (this.ReloadUCPFile())
            {
                ProjectData.Instance.UniqueCodeTab.NextIndex = this.ucp_info.start_index;
                ProjectData.Instance.UniqueCodeTab.EndIndex = this.ucp_info.end_index;

                this.textBoxNextIndex.Text = ProjectData.Instance.UniqueCodeTab.NextIndex.ToString();
                this.textBoxFinalIndex.Text = ProjectData.Instance.UniqueCodeTab.EndIndex.ToString();
            }
        }
    }
}
