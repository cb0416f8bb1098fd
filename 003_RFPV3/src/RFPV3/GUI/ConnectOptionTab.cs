/*
 * Lets the user edit the connection settings held in ProjectData.Instance.ConnectOptionTab: tool,
 * interface, speed, main clock, SVR mode and authentication level. LoadData fills the controls
 * from the project once it is loaded. While it rebinds the tool and interface lists, it detaches
 * their SelectedIndexChanged handlers so that filling the lists writes nothing back. A user change
 * cascades: a new tool rebuilds the interface list, and a new tool, interface or clock fetches a
 * fresh baud list through Flash.Instance.GetBaudrateList and resets the speed to the device
 * default. Most controls write into the project as they change, and SaveData also copies the speed
 * and authentication level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RFPV3.GUI {
	// --------------------------------------------------------------------
	public class ConnectOptionTab : TestableSupportUserControl {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxCommunication;
		private System.Windows.Forms.Label labelTool;
		private System.Windows.Forms.ComboBox comboBoxInterface;
		private System.Windows.Forms.Label labelInterface;
		private System.Windows.Forms.ComboBox comboBoxTool;
		private System.Windows.Forms.Label labelBps;
		private RFPV3.GUI.TextBoxComponent.NumericComboBox comboBoxSpeed;
		private System.Windows.Forms.Label labelSpeed;
		private System.Windows.Forms.CheckBox checkBoxWideVoltage;
		private System.Windows.Forms.Label labelToolDetail;
		private System.Windows.Forms.Button buttonToolDetail;
		private System.Windows.Forms.GroupBox groupBoxMainClock;
		private System.Windows.Forms.Label labelHz;
		private System.Windows.Forms.Label labelFrequency;
		private System.Windows.Forms.GroupBox groupBoxAuthentication;
		private System.Windows.Forms.Button buttonIdCode;
		private RFPV3.GUI.TextBoxComponent.NumericTextBox numericTextBoxFrequency;
		private uint Clock {
			// The text is in MHz and the value is in Hz, rounded to the nearest: "12.3456789"
			// becomes 12,345,679. The getter throws on text that is not a number, so callers must
			// parse the text first.
			get => (uint)Math.Round(double.Parse(numericTextBoxFrequency.Text) * 1_000_000);
			// Writes six decimals, so 12,345,679 Hz shows as "12.345679" and 0 shows as
			// "0.000000".
			set => numericTextBoxFrequency.Text = ((double)value / 1_000_000).ToString("F6");
		}
		private System.Windows.Forms.GroupBox groupBoxSVR;
		private System.Windows.Forms.RadioButton radioButtonSVRDisable;
		private System.Windows.Forms.RadioButton radioButtonSVRUsingFile;
		private System.Windows.Forms.CheckBox checkBoxSVROverride;
		private System.Windows.Forms.ComboBox comboBoxAuthenticationLevel;
		private System.Windows.Forms.CheckBox checkBoxSetAuthenticationLevel;

		// --------------------------------------------------------------------
		public ConnectOptionTab() {
			InitializeComponent();
			// InitializeComponent sets this box to Hex, so this assignment must come after it to
			// make the box take decimal MHz text.
			this.numericTextBoxFrequency.Mode = RFPV3.GUI.TextBoxComponent.NumericTextBox.NumericType.Decimal;

			this.comboBoxSpeed.Mode = RFPV3.GUI.TextBoxComponent.NumericComboBox.NumericType.Integer;

			// Shows "0.000000" until LoadData writes the project's clock, and only if the device
			// needs a clock setting.
			this.Clock = 0;

			this.labelBps.Text = "bps";

			// This must be after InitializeComponent().
			this.comboBoxSpeed.FormatString = "#,#";
		}

		// --------------------------------------------------------------------
		private void ConnectOptionTab_VisibleChanged(object sender, EventArgs e) {
			// Visible is not checked, so a reload happens on hiding as well as showing, but only
			// when the event carries the EventArgs.Empty instance.
			if(e == EventArgs.Empty) {
				this.LoadData();
			}
		}

		// --------------------------------------------------------------------
		private void TrySelectComboBoxValue(ComboBox comboBox, uint value) {
			// A value that is not among the bound Keys leaves SelectedValue null, so the first
			// item is chosen instead.
			comboBox.SelectedValue = value;
			if(comboBox.SelectedValue == null) {
				comboBox.SelectedIndex = 0;
			}
		}

		// --------------------------------------------------------------------
		private void comboBoxTool_SelectedIndexChanged(object sender, EventArgs e) {
			Constants.ToolType value = (Constants.ToolType)((ComboBox)sender).SelectedValue;

			// Reselecting the same tool does nothing, so the interface, speed and tool details
			// keep their values.
			if(ProjectData.Instance.ConnectOptionTab.Tool != value) {
				ProjectData.Instance.ConnectOptionTab.Tool = value;

				// Detached so that rebinding the interface list does not fetch a baud list for a
				// half-updated tool and interface pair; the single fetch happens below.
				this.comboBoxInterface.SelectedIndexChanged -= new System.EventHandler(this.comboBoxInterface_SelectedIndexChanged);
				this.InterfaceListUpdate();
				this.TrySelectComboBoxValue(this.comboBoxInterface, (uint)ProjectData.Instance.ConnectOptionTab.ToolInterface);
				this.comboBoxInterface.SelectedIndexChanged += new System.EventHandler(this.comboBoxInterface_SelectedIndexChanged);
				// Stores whatever ended up selected, so if the new tool does not offer the saved
				// interface, the first listed interface becomes the project's interface.
				ProjectData.Instance.ConnectOptionTab.ToolInterface = (Constants.ToolInterfaceType)this.comboBoxInterface.SelectedValue;

				this.GetBaudrateAndSpeedListUpdate();

				// ツール詳細情報の初期設定
				ProjectData.Instance.ConnectOptionTab.ToolPower = 0;
				// Changing the tool always resets ToolPower to 0 and replaces ToolNum, dropping
				// whatever the detail dialog had set for the previous tool.
				if(value != Constants.ToolType.COMMTYPE_COMPORT) {
					// ToolDetailDispUpdata checks for this same value and shows
					// the localized auto-select text in its place.
					ProjectData.Instance.ConnectOptionTab.ToolNum = Constants.TOOL_AUTOSELECT;
				} else {
					// Asks for at most 64 COM ports. A return of 0 leaves ToolNum empty, and any
					// other return takes the name of the first entry.
					RFP_CommListInfo[] commListInfos = new RFP_CommListInfo[64];
					if(API.Instance.GetCommList(TypeCodeRFP.COMMTYPE_COMPORT, (uint)commListInfos.Length, commListInfos) == 0) {
						ProjectData.Instance.ConnectOptionTab.ToolNum = System.String.Empty;
					} else {
						ProjectData.Instance.ConnectOptionTab.ToolNum = commListInfos[0].name;
					}
				}

				this.ToolDetailDispUpdata();
			}
		}

		// --------------------------------------------------------------------
		private void comboBoxInterface_SelectedIndexChanged(object sender, EventArgs e) {
			Constants.ToolInterfaceType value = (Constants.ToolInterfaceType)((ComboBox)sender).SelectedValue;

			// Only a real change refetches the baud list, which also resets ToolSpeed to the
			// device default.
			if(ProjectData.Instance.ConnectOptionTab.ToolInterface != value) {
				ProjectData.Instance.ConnectOptionTab.ToolInterface = value;

				this.GetBaudrateAndSpeedListUpdate();
			}
		}

		// --------------------------------------------------------------------
		internal void SaveToolSpeed() {
			// Any exception, such as the cast below when nothing is selected, is swallowed and
			// leaves ToolSpeed as it was.
			try {
				// DropDown is set only for the COM port tool in SpeedListUpdate, and it is the
				// only style that lets the user type a speed.
				if(this.comboBoxSpeed.DropDownStyle == ComboBoxStyle.DropDown) {
					uint value;
					// With AllowThousands, "115,200" parses to 115200 in the current culture. Text
					// that does not parse, such as an empty string or one with leading spaces,
					// leaves ToolSpeed unchanged.
					if(uint.TryParse(this.comboBoxSpeed.Text, System.Globalization.NumberStyles.AllowThousands, null, out value)) {
						ProjectData.Instance.ConnectOptionTab.ToolSpeed = value;
					}
				} else {
					ProjectData.Instance.ConnectOptionTab.ToolSpeed = (uint)this.comboBoxSpeed.SelectedItem;
				}
			} catch { }
		}

		// --------------------------------------------------------------------
		private void comboBoxSpeed_TextChanged(object sender, EventArgs e) {
			// Runs on every keystroke, so each parsable intermediate text such as "11" is briefly
			// stored before "115200" replaces it.
			this.SaveToolSpeed();
		}

		private void checkBoxWideVoltage_CheckedChanged(object sender, EventArgs e) {
			ProjectData.Instance.ConnectOptionTab.ToolWideVoltage = ((CheckBox)sender).Checked;
		}

		private void checkBoxSVROverride_CheckedChanged(object sender, EventArgs e) {
			// This handler serves the check box and both radio buttons. With override off the mode
			// is NoSet whatever radio is checked. When LoadData's switch sets the check box before
			// the radios, the last of these calls writes the mode that matches the saved one.
			if(this.checkBoxSVROverride.Checked) {
				ProjectData.Instance.ConnectOptionTab.SVRMode = this.radioButtonSVRUsingFile.Checked ? Constants.SVRModeType.UseFile : Constants.SVRModeType.Disable;
			} else {
				ProjectData.Instance.ConnectOptionTab.SVRMode = Constants.SVRModeType.NoSet;
			}
			SVRUpdate();
		}

		// --------------------------------------------------------------------
		private void buttonToolDetail_Click(object sender, EventArgs e) {
			// The dialog works on copies of the current tool details. Only OK writes them back, so
			// Cancel leaves the project unchanged.
			ToolDetailDlg toolDetailDlg = this.NewTestableForm<ToolDetailDlg>(new ToolDetailDlg(
					ProjectData.Instance.ConnectOptionTab.Tool, ProjectData.Instance.DeviceType, ProjectData.Instance.ConnectOptionTab.ToolInterface, false)
				);
			toolDetailDlg.ToolNum = ProjectData.Instance.ConnectOptionTab.ToolNum;
			toolDetailDlg.ToolPower = ProjectData.Instance.ConnectOptionTab.ToolPower;
			toolDetailDlg.ToolConnectMode = ProjectData.Instance.ConnectOptionTab.ToolConnectMode;
			toolDetailDlg.ToolConnectPinOut = ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut;
			toolDetailDlg.ToolConnectPinLvl = ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl;
			toolDetailDlg.ToolDisconnectReset = ProjectData.Instance.ConnectOptionTab.ToolDisconnectReset;
			toolDetailDlg.ToolResetSignalFlag = ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag;
			if(toolDetailDlg.ShowDialog() == DialogResult.OK) {
				ProjectData.Instance.ConnectOptionTab.ToolNum = toolDetailDlg.ToolNum;
				ProjectData.Instance.ConnectOptionTab.ToolPower = toolDetailDlg.ToolPower;
				ProjectData.Instance.ConnectOptionTab.ToolConnectMode = toolDetailDlg.ToolConnectMode;
				ProjectData.Instance.ConnectOptionTab.ToolConnectPinOut = toolDetailDlg.ToolConnectPinOut;
				ProjectData.Instance.ConnectOptionTab.ToolConnectPinLvl = toolDetailDlg.ToolConnectPinLvl;
				ProjectData.Instance.ConnectOptionTab.ToolDisconnectReset = toolDetailDlg.ToolDisconnectReset;
				ProjectData.Instance.ConnectOptionTab.ToolResetSignalFlag = toolDetailDlg.ToolResetSignalFlag;

				this.ToolDetailDispUpdata();
			}
			// A form shown with ShowDialog is not disposed on close, so it is disposed here.
			toolDetailDlg.Dispose();
		}

		// --------------------------------------------------------------------
		private void buttonIdCode_Click(object sender, EventArgs e) {
			// The dialog's result is ignored here; nothing on this tab is updated after it closes.
			IDCodeSettingDlg idCodeSettingDlg = this.NewTestableForm<IDCodeSettingDlg>(new IDCodeSettingDlg());
			idCodeSettingDlg.ShowDialog();
			idCodeSettingDlg.Dispose();
		}

		// --------------------------------------------------------------------
		private void numericTextBoxFrequency_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			// Modified is set only by user edits, so focus leaving an unedited box skips
			// validation.
			if(this.numericTextBoxFrequency.Modified) {
				double value;

				// Cancelling keeps focus in the box until the text parses. This check also
				// guarantees that the Clock getter below does not throw.
				if(!double.TryParse(this.numericTextBoxFrequency.Text, out value)) {
					MainForm.Instance.DisplayErrorDialog(CaltaTor.FlashProgrammer.Common.ErrorMessageType.InvalidClock, "");
					e.Cancel = true;
					return;
				}

				// The bounds are in kHz (RFP_ClockInfo), and the message shows them in MHz, e.g. 1,000
				// to 20,000 gives "1.000000 - 20.000000". Cancelling keeps focus in the box.
				if(this.Clock > ProjectData.Instance.DeviceInfo.ClockInfo.osc_max * 1000 || this.Clock < ProjectData.Instance.DeviceInfo.ClockInfo.osc_min * 1000) {
					string message =
						(ProjectData.Instance.DeviceInfo.ClockInfo.osc_min / 1_000.0).ToString("F6")
						+ " - "
						+ (ProjectData.Instance.DeviceInfo.ClockInfo.osc_max / 1_000.0).ToString("F6")
						;
					MainForm.Instance.DisplayErrorDialog(CaltaTor.FlashProgrammer.Common.ErrorMessageType.InvalidClockRange, message);
					e.Cancel = true;
					return;
				}

				// Only a changed clock refetches the baud list, which resets ToolSpeed to the
				// device default.
				if(ProjectData.Instance.ConnectOptionTab.MainClock != this.Clock) {
					ProjectData.Instance.ConnectOptionTab.MainClock = this.Clock;
					this.GetBaudrateAndSpeedListUpdate();
				}

				// Cleared so that the next focus change skips validation unless the user edits the
				// box again.
				this.numericTextBoxFrequency.Modified = false;
			}
		}

		// --------------------------------------------------------------------
		private void InterfaceListUpdate() {
			object selectedItem = this.comboBoxInterface.SelectedItem;

			// インタフェースコンボボックス項目生成
			var list = DeviceListFile.Instance.GetInterfaceList(ProjectData.Instance.DeviceKey,
					ProjectData.Instance.ConnectOptionTab.Tool);
			// SWD flash loader devices keep only SWD. Other devices drop SWD unless they support
			// SWD boot or use the DA protocol.
			if(ProjectData.Instance.IsSWDFlashLoaderProtocol()) {
				list.RemoveAll(s => !(s.Key == ((uint)Constants.ToolInterfaceType.IFTYPE_SWD)));
			} else if(!ProjectData.Instance.DeviceInfo.IsSupportSWDBoot && !ProjectData.Instance.IsDAProtocol()) {
				list.RemoveAll(s => s.Key == ((uint)Constants.ToolInterfaceType.IFTYPE_SWD));
			}

			this.comboBoxInterface.ValueMember = "Key";
			this.comboBoxInterface.DisplayMember = "Value";
			this.comboBoxInterface.DataSource = list;
			// This raises SelectedIndexChanged, which is why both callers detach the interface
			// handler first.
			this.comboBoxInterface.SelectedIndex = 0;

			// A single interface is still shown, disabled, when IsToolInterfaceVisible asks for
			// it; otherwise the row is hidden.
			bool visible = list.Count > 1 || ProjectData.Instance.IsToolInterfaceVisible(ProjectData.Instance.DeviceType, ProjectData.Instance.ConnectOptionTab.Tool);
			this.comboBoxInterface.Enabled = list.Count > 1;
			this.labelInterface.Visible = visible;
			this.comboBoxInterface.Visible = visible;
		}

		// --------------------------------------------------------------------
		private void SpeedListUpdate() {
			// Detached so that the style, format and DataSource changes below do not pass
			// intermediate text to SaveToolSpeed.
			this.comboBoxSpeed.TextChanged -= new System.EventHandler(this.comboBoxSpeed_TextChanged);

			if(ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_COMPORT) {
				// Only the COM port tool gets a typeable box; every other tool gets a fixed list.
				this.comboBoxSpeed.DropDownStyle = ComboBoxStyle.DropDown;
			} else {
				this.comboBoxSpeed.DropDownStyle = ComboBoxStyle.DropDownList;
			}

			// speed.
			if(ProjectData.Instance.ConnectOptionTab.ToolInterface == Constants.ToolInterfaceType.IFTYPE_SWD) {
				this.labelBps.Text = "MHz";
				// The two commas before the point divide by 1,000,000, so a stored 4,000,000 shows
				// as "4" MHz and 1,500,000 shows as "1.5".
				this.comboBoxSpeed.FormatString = "#,#,,.#";
			} else {
				this.labelBps.Text = "bps";
				this.comboBoxSpeed.FormatString = "#,#";
			}

			// USB hides the speed row and leaves ToolSpeed untouched.
			if(ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_USB) {
				this.labelSpeed.Visible = false;
				this.comboBoxSpeed.Visible = false;
				this.labelBps.Visible = false;
			} else {
				uint selected_value = ProjectData.Instance.ConnectOptionTab.ToolSpeed;

				// Takes the first baud_num entries of BaudrateArray in reverse order. A saved
				// speed missing from them is appended at the end, so IndexOf below always finds
				// it.
				var source = ProjectData.Instance.DeviceInfo.BaudrateArray.Take((int)ProjectData.Instance.DeviceInfo.BaudrateInfo.baud_num).Reverse().ToList();
				if(!source.Contains(selected_value)) {
					source.Add(selected_value);
				}
				this.comboBoxSpeed.DataSource = source;

				this.comboBoxSpeed.SelectedIndex = source.IndexOf(selected_value);

				this.labelSpeed.Visible = true;
				this.comboBoxSpeed.Visible = true;
				this.labelBps.Visible = true;
			}

			this.comboBoxSpeed.TextChanged += new System.EventHandler(this.comboBoxSpeed_TextChanged);
		}

		// --------------------------------------------------------------------
		private void GetBaudrateAndSpeedListUpdate() {
			// On success ToolSpeed is reset to the device default before the list is rebuilt. On
			// failure the error is shown and the old speed list stays.
			if(Flash.Instance.GetBaudrateList(true)) {
				ProjectData.Instance.ConnectOptionTab.ToolSpeed = ProjectData.Instance.DeviceInfo.BaudrateInfo.baud_default;
				this.SpeedListUpdate();
			} else {
				MainForm.Instance.MessageUpdate(Flash.Instance.GetLastErrorMsg(), Constants.MessageMode.Error);
			}
		}

		// --------------------------------------------------------------------
		private void ToolDetailDispUpdata() {
			string toolNumText, toolDetailDisp;

			// TOOL_AUTOSELECT is a marker value, so it is shown as localized text rather than as a
			// tool number.
			if(ProjectData.Instance.ConnectOptionTab.ToolNum == Constants.TOOL_AUTOSELECT) {
				toolNumText = Properties.Resources.Tool_AutoSelect;
			} else {
				toolNumText = ProjectData.Instance.ConnectOptionTab.ToolNum;
			}

			toolDetailDisp = Properties.Resources.ConnectOptionTab_ToolDetailNum + toolNumText;

			// The power part is appended only for tools that have power. E2 passes false to
			// GetVoltageString and every other such tool passes true.
			if(Utility.HasToolPower(ProjectData.Instance.ConnectOptionTab.Tool)) {
				bool voltageSet = true;
				if(ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_E2) {
					voltageSet = false;
				}
				toolDetailDisp += "  " + Properties.Resources.ConnectOptionTab_ToolDetailPower;
				toolDetailDisp += Utility.GetVoltageString(ProjectData.Instance.ConnectOptionTab.ToolPower, voltageSet);
			}

			this.labelToolDetail.Text = toolDetailDisp;
		}

		private void SVRUpdate() {
			// Devices without SVR support hide the group. For the others, the radios are enabled
			// only while override is checked.
			if(ProjectData.Instance.DeviceInfo.DeviceInfo.support_svr) {
				this.groupBoxSVR.Visible = true;
				this.radioButtonSVRUsingFile.Enabled = this.checkBoxSVROverride.Checked;
				this.radioButtonSVRDisable.Enabled = this.checkBoxSVROverride.Checked;
			} else {
				this.groupBoxSVR.Visible = false;
			}
		}

		private void UpdateAuthenticationLevelItems() {
			this.comboBoxAuthenticationLevel.Enabled = this.checkBoxSetAuthenticationLevel.Checked;
		}

		// --------------------------------------------------------------------
		public void LoadData() {
			// Before a project is loaded, the controls are left as they are.
			if(!ProjectData.Instance.IsLoaded) {
				return;
			}

			// Detached so that binding the list does not run the tool handler, which would reset
			// interface, speed, ToolNum and ToolPower.
			this.comboBoxTool.SelectedIndexChanged -= new System.EventHandler(this.comboBoxTool_SelectedIndexChanged);
			List<KeyValuePair<uint, string>> list;
			// A project whose saved tool is USB gets a one-entry list, so the box is disabled
			// below.
			if(ProjectData.Instance.ConnectOptionTab.Tool == Constants.ToolType.COMMTYPE_USB) {
				// RL78プログラマにてUSB接続を行う対象デバイス。
				list = new List<KeyValuePair<uint, string>>() {
					DeviceListFile.Instance.GetKeyPair(Constants.ToolType.COMMTYPE_USB)
				};
			} else if(ProjectData.Instance.IsSWDFlashLoaderProtocol()) {
				// SWD flash loader devices offer only the COM port, FP5 and SKIP entries from the
				// device's tool list.
				list = DeviceListFile.Instance.GetToolList(ProjectData.Instance.DeviceKey).Where(n =>
						n.Key == (uint)Constants.ToolType.COMMTYPE_COMPORT ||
						n.Key == (uint)Constants.ToolType.COMMTYPE_FP5 ||
						n.Key == (uint)Constants.ToolType.COMMTYPE_SKIP
				).ToList();
			} else {
				// コネクション設定 通信 ツール 一覧
				list = DeviceListFile.Instance.GetToolList(ProjectData.Instance.DeviceKey)
				.Where(n => n.Key != (uint)Constants.ToolType.COMMTYPE_USB)
				.ToList(); // RL78プログラマの USB接続を表示しない。
			}
			// Disabled when there is at most one choice.
			this.comboBoxTool.Enabled = list.Count() > 1;
			this.comboBoxTool.ValueMember = "Key";
			this.comboBoxTool.DisplayMember = "Value";
			this.comboBoxTool.DataSource = list;
			// If the saved tool is not listed, the first item is shown, but the project's Tool
			// stays unchanged because the handler is detached.
			this.TrySelectComboBoxValue(this.comboBoxTool, (uint)ProjectData.Instance.ConnectOptionTab.Tool);
			this.comboBoxTool.SelectedIndexChanged += new System.EventHandler(this.comboBoxTool_SelectedIndexChanged);

			this.comboBoxInterface.SelectedIndexChanged -= new System.EventHandler(this.comboBoxInterface_SelectedIndexChanged);
			this.InterfaceListUpdate();
			// As for the tool, a saved interface that is not listed shows the first item without
			// changing the project's interface.
			this.TrySelectComboBoxValue(this.comboBoxInterface, (uint)ProjectData.Instance.ConnectOptionTab.ToolInterface);
			this.comboBoxInterface.SelectedIndexChanged += new System.EventHandler(this.comboBoxInterface_SelectedIndexChanged);

			// Unlike a tool change, this keeps the saved ToolSpeed instead of resetting it to the
			// device default.
			this.SpeedListUpdate();

			this.ToolDetailDispUpdata();

			// ワイドボルテージ表示
			if(ProjectData.Instance.IsSupportWideVoltage()) {
				this.checkBoxWideVoltage.Visible = true;
				this.checkBoxWideVoltage.Checked = ProjectData.Instance.ConnectOptionTab.ToolWideVoltage;
			} else {
				this.checkBoxWideVoltage.Visible = false;
				this.checkBoxWideVoltage.Checked = false;
			}

			// メインクロック設定表示
			if(ProjectData.Instance.DeviceInfo.ClockInfo.setup_required == 0 ||
				ProjectData.Instance.DeviceInfo.ClockInfo.osc_max == ProjectData.Instance.DeviceInfo.ClockInfo.osc_min) {
				this.groupBoxMainClock.Visible = false;
			} else {
				this.Clock = ProjectData.Instance.ConnectOptionTab.MainClock;
				this.groupBoxMainClock.Visible = true;
			}

			// if device has authentication code
			this.groupBoxAuthentication.Visible = ProjectData.Instance.HasAnyAuthenticationCode();

			// SVR対応デバイスの場合表示する
			switch(ProjectData.Instance.ConnectOptionTab.SVRMode) {
				case Constants.SVRModeType.UseFile:
					this.checkBoxSVROverride.Checked = true;
					this.radioButtonSVRUsingFile.Checked = true;
					this.radioButtonSVRDisable.Checked = false;
					break;
				case Constants.SVRModeType.Disable:
					this.checkBoxSVROverride.Checked = true;
					this.radioButtonSVRUsingFile.Checked = false;
					this.radioButtonSVRDisable.Checked = true;
					break;
				default:
					this.checkBoxSVROverride.Checked = false;
					this.radioButtonSVRUsingFile.Checked = true;
					this.radioButtonSVRDisable.Checked = false;
					break;
			}
			SVRUpdate();

			// Set Authentication Level
			if(ProjectData.Instance.DeviceInfo.HasTrustZoneType2) {
				this.checkBoxSetAuthenticationLevel.Visible = true;
				this.comboBoxAuthenticationLevel.Visible = true;

				this.comboBoxAuthenticationLevel.Items.Clear();	// Because it is reused, it must be cleared.
				this.comboBoxAuthenticationLevel.Items.AddRange(new object[] { "AL2", "AL1" });
				// AL2 is preselected, so a level of None shows AL2 in a disabled box.
				this.comboBoxAuthenticationLevel.SelectedIndex = 0;

				if(ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel == Constants.SetAuthenticationLevelType.None) {
					this.checkBoxSetAuthenticationLevel.Checked = false;
				} else {
					// A level that is neither AL2 nor AL1 still checks the box and keeps AL2
					// selected.
					if(ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel == Constants.SetAuthenticationLevelType.AL2) {
						this.comboBoxAuthenticationLevel.SelectedItem = "AL2";
					} else if(ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel == Constants.SetAuthenticationLevelType.AL1) {
						this.comboBoxAuthenticationLevel.SelectedItem = "AL1";
					}
					this.checkBoxSetAuthenticationLevel.Checked = true;
				}
			} else {
				this.checkBoxSetAuthenticationLevel.Visible = false;
				this.comboBoxAuthenticationLevel.Visible = false;
			}
			// Needed because setting Checked raises CheckedChanged only when the value actually
			// changes.
			this.UpdateAuthenticationLevelItems();
		}

		// --------------------------------------------------------------------
		public void SaveData() {
			// Speed is copied again here because a parse failure during typing may have left an
			// older value stored.
			this.SaveToolSpeed();

			if(!this.checkBoxSetAuthenticationLevel.Checked) {
				ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel = Constants.SetAuthenticationLevelType.None;
			} else {
				// If the selected item is neither string, the stored level is left unchanged.
				if(this.comboBoxAuthenticationLevel.SelectedItem as string == "AL2") {
					ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel = Constants.SetAuthenticationLevelType.AL2;
				} else if(this.comboBoxAuthenticationLevel.SelectedItem as string == "AL1") {
					ProjectData.Instance.ConnectOptionTab.SetAuthenticationLevel = Constants.SetAuthenticationLevelType.AL1;
				}
			}
		}

		private void checkBoxSetAuthenticationLevel_CheckedChanged(object sender, EventArgs e) {
			this.UpdateAuthenticationLevelItems();
		}

		// --------------------------------------------------------------------
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// --------------------------------------------------------------------
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectOptionTab));
			this.groupBoxCommunication = new System.Windows.Forms.GroupBox();
			this.checkBoxWideVoltage = new System.Windows.Forms.CheckBox();
			this.labelToolDetail = new System.Windows.Forms.Label();
			this.buttonToolDetail = new System.Windows.Forms.Button();
			this.labelBps = new System.Windows.Forms.Label();
			this.comboBoxSpeed = new RFPV3.GUI.TextBoxComponent.NumericComboBox();
			this.labelSpeed = new System.Windows.Forms.Label();
			this.comboBoxInterface = new System.Windows.Forms.ComboBox();
			this.labelInterface = new System.Windows.Forms.Label();
			this.comboBoxTool = new System.Windows.Forms.ComboBox();
			this.labelTool = new System.Windows.Forms.Label();
			this.groupBoxMainClock = new System.Windows.Forms.GroupBox();
			this.numericTextBoxFrequency = new RFPV3.GUI.TextBoxComponent.NumericTextBox();
			this.labelHz = new System.Windows.Forms.Label();
			this.labelFrequency = new System.Windows.Forms.Label();
			this.groupBoxAuthentication = new System.Windows.Forms.GroupBox();
			this.comboBoxAuthenticationLevel = new System.Windows.Forms.ComboBox();
			this.checkBoxSetAuthenticationLevel = new System.Windows.Forms.CheckBox();
			this.buttonIdCode = new System.Windows.Forms.Button();
			this.groupBoxSVR = new System.Windows.Forms.GroupBox();
			this.radioButtonSVRDisable = new System.Windows.Forms.RadioButton();
			this.radioButtonSVRUsingFile = new System.Windows.Forms.RadioButton();
			this.checkBoxSVROverride = new System.Windows.Forms.CheckBox();
			this.groupBoxCommunication.SuspendLayout();
			this.groupBoxMainClock.SuspendLayout();
			this.groupBoxAuthentication.SuspendLayout();
			this.groupBoxSVR.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxCommunication
			// 
			resources.ApplyResources(this.groupBoxCommunication, "groupBoxCommunication");
			this.groupBoxCommunication.Controls.Add(this.checkBoxWideVoltage);
			this.groupBoxCommunication.Controls.Add(this.labelToolDetail);
			this.groupBoxCommunication.Controls.Add(this.buttonToolDetail);
			this.groupBoxCommunication.Controls.Add(this.labelBps);
			this.groupBoxCommunication.Controls.Add(this.comboBoxSpeed);
			this.groupBoxCommunication.Controls.Add(this.labelSpeed);
			this.groupBoxCommunication.Controls.Add(this.comboBoxInterface);
			this.groupBoxCommunication.Controls.Add(this.labelInterface);
			this.groupBoxCommunication.Controls.Add(this.comboBoxTool);
			this.groupBoxCommunication.Controls.Add(this.labelTool);
			this.groupBoxCommunication.Name = "groupBoxCommunication";
			this.groupBoxCommunication.TabStop = false;
			// 
			// checkBoxWideVoltage
			// 
			resources.ApplyResources(this.checkBoxWideVoltage, "checkBoxWideVoltage");
			this.checkBoxWideVoltage.Name = "checkBoxWideVoltage";
			this.checkBoxWideVoltage.UseVisualStyleBackColor = true;
			this.checkBoxWideVoltage.CheckedChanged += new System.EventHandler(this.checkBoxWideVoltage_CheckedChanged);
			// 
			// labelToolDetail
			// 
			resources.ApplyResources(this.labelToolDetail, "labelToolDetail");
			this.labelToolDetail.Name = "labelToolDetail";
			this.labelToolDetail.UseMnemonic = false;
			// 
			// buttonToolDetail
			// 
			resources.ApplyResources(this.buttonToolDetail, "buttonToolDetail");
			this.buttonToolDetail.Name = "buttonToolDetail";
			this.buttonToolDetail.UseVisualStyleBackColor = true;
			this.buttonToolDetail.Click += new System.EventHandler(this.buttonToolDetail_Click);
			// 
			// labelBps
			// 
			resources.ApplyResources(this.labelBps, "labelBps");
			this.labelBps.Name = "labelBps";
			// 
			// comboBoxSpeed
			// 
			resources.ApplyResources(this.comboBoxSpeed, "comboBoxSpeed");
			this.comboBoxSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSpeed.FormattingEnabled = true;
			this.comboBoxSpeed.Name = "comboBoxSpeed";
			// 
			// labelSpeed
			// 
			resources.ApplyResources(this.labelSpeed, "labelSpeed");
			this.labelSpeed.Name = "labelSpeed";
			// 
			// comboBoxInterface
			// 
			resources.ApplyResources(this.comboBoxInterface, "comboBoxInterface");
			this.comboBoxInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxInterface.FormattingEnabled = true;
			this.comboBoxInterface.Name = "comboBoxInterface";
			// 
			// labelInterface
			// 
			resources.ApplyResources(this.labelInterface, "labelInterface");
			this.labelInterface.Name = "labelInterface";
			// 
			// comboBoxTool
			// 
			resources.ApplyResources(this.comboBoxTool, "comboBoxTool");
			this.comboBoxTool.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTool.FormattingEnabled = true;
			this.comboBoxTool.Name = "comboBoxTool";
			// 
			// labelTool
			// 
			resources.ApplyResources(this.labelTool, "labelTool");
			this.labelTool.Name = "labelTool";
			// 
			// groupBoxMainClock
			// 
			resources.ApplyResources(this.groupBoxMainClock, "groupBoxMainClock");
			this.groupBoxMainClock.Controls.Add(this.numericTextBoxFrequency);
			this.groupBoxMainClock.Controls.Add(this.labelHz);
			this.groupBoxMainClock.Controls.Add(this.labelFrequency);
			this.groupBoxMainClock.Name = "groupBoxMainClock";
			this.groupBoxMainClock.TabStop = false;
			// 
			// numericTextBoxFrequency
			// 
			resources.ApplyResources(this.numericTextBoxFrequency, "numericTextBoxFrequency");
			this.numericTextBoxFrequency.Mode = RFPV3.GUI.TextBoxComponent.NumericTextBox.NumericType.Hex;
			this.numericTextBoxFrequency.Name = "numericTextBoxFrequency";
			this.numericTextBoxFrequency.Validating += new System.ComponentModel.CancelEventHandler(this.numericTextBoxFrequency_Validating);
			// 
			// labelHz
			// 
			resources.ApplyResources(this.labelHz, "labelHz");
			this.labelHz.Name = "labelHz";
			// 
			// labelFrequency
			// 
			resources.ApplyResources(this.labelFrequency, "labelFrequency");
			this.labelFrequency.Name = "labelFrequency";
			// 
			// groupBoxAuthentication
			// 
			resources.ApplyResources(this.groupBoxAuthentication, "groupBoxAuthentication");
			this.groupBoxAuthentication.Controls.Add(this.comboBoxAuthenticationLevel);
			this.groupBoxAuthentication.Controls.Add(this.checkBoxSetAuthenticationLevel);
			this.groupBoxAuthentication.Controls.Add(this.buttonIdCode);
			this.groupBoxAuthentication.Name = "groupBoxAuthentication";
			this.groupBoxAuthentication.TabStop = false;
			// 
			// comboBoxAuthenticationLevel
			// 
			resources.ApplyResources(this.comboBoxAuthenticationLevel, "comboBoxAuthenticationLevel");
			this.comboBoxAuthenticationLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAuthenticationLevel.FormattingEnabled = true;
			this.comboBoxAuthenticationLevel.Name = "comboBoxAuthenticationLevel";
			// 
			// checkBoxSetAuthenticationLevel
			// 
			resources.ApplyResources(this.checkBoxSetAuthenticationLevel, "checkBoxSetAuthenticationLevel");
			this.checkBoxSetAuthenticationLevel.Name = "checkBoxSetAuthenticationLevel";
			this.checkBoxSetAuthenticationLevel.UseVisualStyleBackColor = true;
			this.checkBoxSetAuthenticationLevel.CheckedChanged += new System.EventHandler(this.checkBoxSetAuthenticationLevel_CheckedChanged);
			// 
			// buttonIdCode
			// 
			resources.ApplyResources(this.buttonIdCode, "buttonIdCode");
			this.buttonIdCode.Name = "buttonIdCode";
			this.buttonIdCode.UseVisualStyleBackColor = true;
			this.buttonIdCode.Click += new System.EventHandler(this.buttonIdCode_Click);
			// 
			// groupBoxSVR
			// 
			resources.ApplyResources(this.groupBoxSVR, "groupBoxSVR");
			this.groupBoxSVR.Controls.Add(this.radioButtonSVRDisable);
			this.groupBoxSVR.Controls.Add(this.radioButtonSVRUsingFile);
			this.groupBoxSVR.Controls.Add(this.checkBoxSVROverride);
			this.groupBoxSVR.Name = "groupBoxSVR";
			this.groupBoxSVR.TabStop = false;
			// 
			// radioButtonSVRDisable
			// 
			resources.ApplyResources(this.radioButtonSVRDisable, "radioButtonSVRDisable");
			this.radioButtonSVRDisable.Name = "radioButtonSVRDisable";
			this.radioButtonSVRDisable.TabStop = true;
			this.radioButtonSVRDisable.UseVisualStyleBackColor = true;
			this.radioButtonSVRDisable.CheckedChanged += new System.EventHandler(this.checkBoxSVROverride_CheckedChanged);
			// 
			// radioButtonSVRUsingFile
			// 
			resources.ApplyResources(this.radioButtonSVRUsingFile, "radioButtonSVRUsingFile");
			this.radioButtonSVRUsingFile.Name = "radioButtonSVRUsingFile";
			this.radioButtonSVRUsingFile.TabStop = true;
			this.radioButtonSVRUsingFile.UseVisualStyleBackColor = true;
			this.radioButtonSVRUsingFile.CheckedChanged += new System.EventHandler(this.checkBoxSVROverride_CheckedChanged);
			// 
			// checkBoxSVROverride
			// 
			resources.ApplyResources(this.checkBoxSVROverride, "checkBoxSVROverride");
			this.checkBoxSVROverride.Name = "checkBoxSVROverride";
			this.checkBoxSVROverride.UseVisualStyleBackColor = true;
			this.checkBoxSVROverride.CheckedChanged += new System.EventHandler(this.checkBoxSVROverride_CheckedChanged);
			// 
			// ConnectOptionTab
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLight;
			this.Controls.Add(this.groupBoxSVR);
			this.Controls.Add(this.groupBoxAuthentication);
			this.Controls.Add(this.groupBoxMainClock);
			this.Controls.Add(this.groupBoxCommunication);
			this.Name = "ConnectOptionTab";
			this.VisibleChanged += new System.EventHandler(this.ConnectOptionTab_VisibleChanged);
			this.groupBoxCommunication.ResumeLayout(false);
			this.groupBoxCommunication.PerformLayout();
			this.groupBoxMainClock.ResumeLayout(false);
			this.groupBoxMainClock.PerformLayout();
			this.groupBoxAuthentication.ResumeLayout(false);
			this.groupBoxAuthentication.PerformLayout();
			this.groupBoxSVR.ResumeLayout(false);
			this.groupBoxSVR.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
