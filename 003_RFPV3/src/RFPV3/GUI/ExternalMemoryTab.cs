/*
 * A user control that keeps the project's external memory settings (an enable flag and a selected
 * loader target name in ProjectData.Instance) in step with its checkbox, target combo box and
 * read-only detail labels. LoadData fills the controls from the project and from the loader list
 * returned by Flash.Instance. The checkbox and combo handlers write user changes back into
 * ProjectData and pass the chosen name to Flash.Instance.SetupExternalAreaInfo. SaveData copies
 * the controls into the project before saving. The _is_loading flag keeps both handlers inert
 * while controls are being filled, and only LoadData clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RFPV3.CLI;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI
{
    public partial class ExternalMemoryTab : UserControl
    {
        /// <summary>
        /// true if Program is loading, false if not loading
        /// </summary>
        private bool _is_loading;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ExternalMemoryTab()
        {
            InitializeComponent();
            // Set after InitializeComponent and cleared only at the end of LoadData, so both
            // handlers return early until the first load has completed.
            _is_loading = true;
        }

        private void ExternalMemoryTab_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// [プログラムの起動時, プロジェクトスクロール時] 外部メモリ設定情報を読み出す
        /// プロジェクトの外部メモリ設定情報を取得し、
        /// ユーザーが画面上で設定した外部メモリ情報を設定する。
        /// </summary>
        public void LoadData()
        {
            // Executing
            _is_loading = true;

            // Clear External Loqdre Information
            ClearExternalLoaderInformation();

            // GUI
            this.checkBoxEnableExternalMemorySettings.Checked
                = ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation;
            // Called directly because the CheckedChanged handler returns while _is_loading is
            // true, so it would not enable or disable the group box here.
            this.UpdateGUI();

            List<RFP_ExternalLoaderInfo> loader_infos = new List<RFP_ExternalLoaderInfo>();
            // Flash.Instance fills loader_infos; on a nonzero result the combo box keeps its old
            // items and the labels stay at the "-" set above.
            UInt32 result = Flash.Instance.GetExternalLoaderInfomations(loader_infos);
            if (result == 0)
            {
                // Select External Memory Target
                List<String> loader_names = loader_infos.Select(item => item.name).ToList();
                // Example: with names {"A","B"} and a saved name "C", IndexOf gives -1, which
                // becomes 0 below, so the first loader is shown; a saved "B" gives 1; an empty
                // list forces -1, leaving no selection.
                int select_index = Array.IndexOf(loader_names.ToArray(), ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
                if (loader_names.Count == 0)
                {
                    select_index = -1;
                }
                else
                {
                    select_index = (select_index < 0) ? 0 : select_index;
                }

                this.comboBoxSelectTarget.Items.Clear();
                this.comboBoxSelectTarget.Items.AddRange(loader_names.ToArray());
                // This raises TextChanged, but the handler returns while loading, so
                // SetupExternalAreaInfo is not called and the project name is not replaced by the
                // fallback choice until a handler or SaveData runs.
                this.comboBoxSelectTarget.SelectedIndex = select_index;

                // Target Information
                // 表示中.
                if (select_index >= 0)
                {
                    // select_index can index loader_infos directly because loader_names was
                    // projected from it in the same order.
                    UpdateExternalMemoryInformation(loader_infos[select_index]);
                }
            }

            // End Executing
            _is_loading = false;
        }

        /// <summary>
        /// プロジェクト保存時に外部メモリ設定情報を渡す
        /// GUIに設定された値を返す。
        /// </summary>
        public void SaveData()
        {
            ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation
                = this.checkBoxEnableExternalMemorySettings.Checked;

            // A name is kept only when the feature is enabled; a disabled project is always saved
            // with an empty target name.
            if (ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation)
            {
                if (this.comboBoxSelectTarget.SelectedIndex >= 0)
                {
                    // Items were added as strings in LoadData, so the cast holds.
                    List<string> targetNames = this.comboBoxSelectTarget.Items.Cast<String>().ToList();
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName
                        = targetNames[this.comboBoxSelectTarget.SelectedIndex];
                }
                else
                {
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
                }
            }
            else
            {
                ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
            }
        }

        /// <summary>
        /// [Enable External Flash Loader]が変更されたときにのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxEnableExternalFlashLoader_CheckedChanged(object sender, EventArgs e)
        {
            // Loading
            if (_is_loading)
            {
                return;
            }

            // ProjectData
            ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation
                = this.checkBoxEnableExternalMemorySettings.Checked;
            // Order matters here: store the flag, update the enabled state, derive the name from
            // the combo (empty when disabled or nothing selected), then push that name to Flash.
            this.UpdateGUI();

            // Update Project
            if (ProjectData.Instance.ExternalMemoryTab.EnableExternalMemoryOperation)
            {
                if (this.comboBoxSelectTarget.SelectedIndex < 0)
                {
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
                }
                else
                {
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName
                        = this.comboBoxSelectTarget.Items[this.comboBoxSelectTarget.SelectedIndex].ToString();
                }
            }
            else
            {
                ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
            }

            // Setup Target
            UInt32 result = Flash.Instance.SetupExternalAreaInfo(ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
            if (result != 0)
            {
                // Current Target Data
                ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
                // Clearing the selection can raise TextChanged, and _is_loading is false, so the
                // target handler may run again with an empty name.
                this.comboBoxSelectTarget.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// [Select Target]が変更されたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxSelectTarget_TextChanged(object sender, EventArgs e)
        {
            // Loading
            if (_is_loading)
            {
                return;
            }

            // ProjectData.Instance
            if (this.comboBoxSelectTarget.SelectedIndex < 0)
            {
                ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
            }
            else
            {
                ProjectData.Instance.ExternalMemoryTab.SelectedTargetName
                    = this.comboBoxSelectTarget.Items[this.comboBoxSelectTarget.SelectedIndex].ToString();
            }

            // Get Target Informations
            RFP_ExternalLoaderInfo loader_info = default(RFP_ExternalLoaderInfo);
            // The lookup is made even for an empty name; on success an empty name clears the
            // labels instead of filling them.
            UInt32 result
                = Flash.Instance.GetExternalLoaderInfomation(
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName, ref loader_info);
            if (result == 0)
            {
                // Update GUI
                if (ProjectData.Instance.ExternalMemoryTab.SelectedTargetName == "")
                {
                    ClearExternalLoaderInformation();
                }
                else
                {
                    UpdateExternalMemoryInformation(loader_info);
                }

                // Setup Target
                result = Flash.Instance.SetupExternalAreaInfo(ProjectData.Instance.ExternalMemoryTab.SelectedTargetName);
                // If Flash rejects the target, the project falls back to no target; as in the
                // checkbox handler, setting -1 can re-enter this handler.
                if (result != 0)
                {
                    // Current Target Data
                    ProjectData.Instance.ExternalMemoryTab.SelectedTargetName = "";
                    this.comboBoxSelectTarget.SelectedIndex = -1;
                    // Clear Target Information
                    ClearExternalLoaderInformation();
                }
            }
            else
            {
                // When the lookup fails only the labels are blanked: the project keeps the name
                // stored above and SetupExternalAreaInfo is not called.
                ClearExternalLoaderInformation();
            }
        }

        /// <summary>
        /// [Design Only] Visual Studioでデザインする時にのみ実行されるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExternalMemoryTab_VisibleChanged(object sender, EventArgs e)
        {
            // Does Works for only Software Design
            if (e == EventArgs.Empty)
            {
                // Runs only when the event argument is the shared EventArgs.Empty instance, and
                // each such call reloads everything from the project.
                this.LoadData();
            }
        }

        /// <summary>
        /// [メソッド] グループボックスの状態を更新する
        /// </summary>
        private void UpdateGUI()
        {
            // Group Box and Contens
            this.groupBoxLoaderSettings.Enabled
                = this.checkBoxEnableExternalMemorySettings.Checked;
        }

        /// <summary>
        /// [メソッド] 外部デバイスの情報を表示する
        /// </summary>
        /// <param name="loader_info"></param>
        private void UpdateExternalMemoryInformation(RFP_ExternalLoaderInfo loader_info)
        {
            this.labelDeviceNameValue.Text = loader_info.device_name;
            this.labelExternalDeviceNameValue.Text = loader_info.external_memory_name;
            this.labelStartAddressValue.Text = "0x" + loader_info.start_address.ToHexString(8);
            this.labelMemorySizeValue.Text = Utility.ConvertSizeString(loader_info.external_memory_size) + "B";
            this.labelWriteUnitSizeValue.Text = Utility.ConvertSizeString(loader_info.write_unit) + " Byte";
        }

        /// <summary>
        /// [メソッド] 表示中の外部メモリ情報を消去する
        /// </summary>
        private void ClearExternalLoaderInformation()
        {
            // "-" is the shared placeholder for no target, used on load, for an empty name and
            // after failed lookups or setups.
            this.labelDeviceNameValue.Text = "-";
            this.labelExternalDeviceNameValue.Text = "-";
            this.labelStartAddressValue.Text = "-";
            this.labelMemorySizeValue.Text = "-";
            this.labelWriteUnitSizeValue.Text = "-";
        }
    }
}
