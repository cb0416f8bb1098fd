/*
 * Shows the device option settings in a PropertyGrid and copies them between a
 * DeviceOptionProperty object and the shared ProjectData.Instance. The Load handler creates that
 * property object and binds it to the grid. LoadData pulls values from
 * ProjectData.Instance.DeviceOptionTab (and the access window from BlockSettingTab) into it, and
 * SaveData pushes the grid values back. Both methods do nothing until Load has run, because
 * _devOption stays null until then. Values are converted on the way: option bytes become
 * eight-digit hex strings and return through base-16 parsing, and boundary values become strings
 * and return through Extentions.ToInteger.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RFPV3.GUI.PropertyGridComponent;

namespace RFPV3.GUI
{
    // Device Option Tab
    public class DeviceOptionTab : UserControl
    {
        /// <summary>
        /// Property object that the grid edits. It is created only in the Load handler, so LoadData
        /// and SaveData check it for null and skip all work if either runs before Load.
        /// </summary>
        private DeviceOptionProperty _devOption;
        /// <summary>
        /// Designer container, released in Dispose. InitializeComponent never assigns it, so the
        /// null check in Dispose is what keeps that call from throwing.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The only child control. It fills the tab, is bound to _devOption in the Load handler,
        /// and is refreshed by LoadData after new values are copied in.
        /// </summary>
        private PropertyGrid propertyGridControl;

        // Constructor
        public DeviceOptionTab()
        {
            // Builds the grid and attaches the Load and VisibleChanged handlers. It must run
            // before either event can fire, because those handlers depend on the grid existing.
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the control is first loaded. It creates the property object and attaches it to
        /// the grid, which enables LoadData and SaveData. It does not load data itself; that
        /// happens through VisibleChanged or an outside call to LoadData.
        /// </summary>
        private void DeviceOptionTab_Load(object sender, EventArgs e)
        {
            // The false argument is passed to the DeviceOptionProperty constructor unchanged.
            _devOption = new DeviceOptionProperty(false);
            // Binding has to happen before LoadData runs, because LoadData refreshes this same
            // grid after filling the object.
            _devOption.BindPropertyGird(propertyGridControl);
        }

        /// <summary>
        /// Reloads the grid from project data each time visibility changes, on both show and hide.
        /// The reload only happens when the event carries the shared EventArgs.Empty instance.
        /// </summary>
        private void DeviceOptionTab_VisibleChanged(object sender, EventArgs e)
        {
            // EventArgs does not overload ==, so this is a reference comparison. Any other
            // EventArgs object, even an empty one, skips the reload.
            if (e == EventArgs.Empty)
            {
                LoadData();
            }
        }

        /// <summary>
        /// Copies every stored device option into _devOption, then updates which properties are
        /// shown and which are read-only. The grid always reflects ProjectData after this call, and
        /// anything edited in the grid but not yet saved is overwritten.
        /// </summary>
        public void LoadData()
        {
            if (_devOption != null)
            {
                // For devices with TrustZone type 2, a stored DLM state of SSD is replaced by
                // OEM_PL2. The replacement is written into ProjectData itself, not only into the
                // grid, so it stays even if SaveData is never called.
                if (ProjectData.Instance.DeviceInfo.HasTrustZoneType2 &&
                    ProjectData.Instance.DeviceOptionTab.State == Constants.DlmStateType.SSD)
                {
                    // This runs before the assignment to DLM_TargetState below, so the grid
                    // receives the adjusted state.
                    ProjectData.Instance.DeviceOptionTab.State = Constants.DlmStateType.OEM_PL2;
                }

                _devOption.SetLockbit = ProjectData.Instance.DeviceOptionTab.SetLockbit;
                _devOption.SetOTP = ProjectData.Instance.DeviceOptionTab.SetOTP;
                _devOption.SetAccessWindow = ProjectData.Instance.DeviceOptionTab.SetAW;
                // The access window is not stored on DeviceOptionTab. It is derived from
                // BlockSettingTab.ListAW, and the tuple's first item is the start address and its
                // second is the end address. SaveData writes it back through Utility.SetListAW.
                Tuple<int, int> addresses = Utility.GetAWAddress(ProjectData.Instance.BlockSettingTab.ListAW);
                _devOption.AccessWindowStartAddress = addresses.Item1;
                _devOption.AccessWindowEndAddress = addresses.Item2;
                _devOption.AccessWindowControl = ProjectData.Instance.DeviceOptionTab.OperationAW;
                _devOption.AccessWindowDisableRewriting = ProjectData.Instance.DeviceOptionTab.DisableRewritingAW;
                _devOption.SetFlashReadProtection = ProjectData.Instance.DeviceOptionTab.SetRP;
                _devOption.FlashReadProtectionStartBlock = ProjectData.Instance.DeviceOptionTab.StartRP;
                _devOption.FlashReadProtectionEndBlock = ProjectData.Instance.DeviceOptionTab.EndRP;
                _devOption.FlashReadProtectionDisableRewriting = ProjectData.Instance.DeviceOptionTab.DisableRewritingRP;
                _devOption.SetExtraOption = ProjectData.Instance.DeviceOptionTab.SetExtraOption;
                _devOption.ExtraOption = ProjectData.Instance.DeviceOptionTab.ExtraOption;
                _devOption.ExtraOptionDisableRewriting = ProjectData.Instance.DeviceOptionTab.ExtraOptionProtect;
                _devOption.SetBTBLS = ProjectData.Instance.DeviceOptionTab.SetBTBLS;
                _devOption.BTBLS = ProjectData.Instance.DeviceOptionTab.BTBLS;
                _devOption.BTBLSDisableRewriting = ProjectData.Instance.DeviceOptionTab.BTBLSProtect;
                _devOption.SetOptionByte = ProjectData.Instance.DeviceOptionTab.SetOPBT;
                _devOption.EnableSetOptionByteEx = ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT;
                // Each of the sixteen option byte words is shown as uppercase hex padded to eight
                // digits. For example, 31 becomes "0000001F". ListOPBT must hold at least sixteen
                // entries, or indexes 0 through 15 throw.
                _devOption.OPBT0 = ProjectData.Instance.DeviceOptionTab.ListOPBT[0].ToString("X8");
                _devOption.OPBT1 = ProjectData.Instance.DeviceOptionTab.ListOPBT[1].ToString("X8");
                _devOption.OPBT2 = ProjectData.Instance.DeviceOptionTab.ListOPBT[2].ToString("X8");
                _devOption.OPBT3 = ProjectData.Instance.DeviceOptionTab.ListOPBT[3].ToString("X8");
                _devOption.OPBT4 = ProjectData.Instance.DeviceOptionTab.ListOPBT[4].ToString("X8");
                _devOption.OPBT5 = ProjectData.Instance.DeviceOptionTab.ListOPBT[5].ToString("X8");
                _devOption.OPBT6 = ProjectData.Instance.DeviceOptionTab.ListOPBT[6].ToString("X8");
                _devOption.OPBT7 = ProjectData.Instance.DeviceOptionTab.ListOPBT[7].ToString("X8");
                _devOption.OPBT8 = ProjectData.Instance.DeviceOptionTab.ListOPBT[8].ToString("X8");
                _devOption.OPBT9 = ProjectData.Instance.DeviceOptionTab.ListOPBT[9].ToString("X8");
                _devOption.OPBT10 = ProjectData.Instance.DeviceOptionTab.ListOPBT[10].ToString("X8");
                _devOption.OPBT11 = ProjectData.Instance.DeviceOptionTab.ListOPBT[11].ToString("X8");
                _devOption.OPBT12 = ProjectData.Instance.DeviceOptionTab.ListOPBT[12].ToString("X8");
                _devOption.OPBT13 = ProjectData.Instance.DeviceOptionTab.ListOPBT[13].ToString("X8");
                _devOption.OPBT14 = ProjectData.Instance.DeviceOptionTab.ListOPBT[14].ToString("X8");
                _devOption.OPBT15 = ProjectData.Instance.DeviceOptionTab.ListOPBT[15].ToString("X8");
                _devOption.SetICUS = ProjectData.Instance.DeviceOptionTab.SetICUS;
                _devOption.SetSecurity = ProjectData.Instance.DeviceOptionTab.SetSecurity;
                // The grid holds only a boolean. It is true only when the stored mode is IDAuthen.
                // SaveData maps false back to AlwaysAuthen, so after one save any other stored
                // mode ends up as AlwaysAuthen.
                _devOption.IDCodeAuthen = ProjectData.Instance.DeviceOptionTab.SecurityMode == Constants.SecurityModeType.IDAuthen;
                _devOption.DisableBootProgram = ProjectData.Instance.DeviceOptionTab.DisableBootProgram;
                _devOption.DisableEraseCmd = ProjectData.Instance.DeviceOptionTab.DisableEraseCmd;
                _devOption.DisableProgramCmd = ProjectData.Instance.DeviceOptionTab.DisableProgramCmd;
                _devOption.DisableReadCmd = ProjectData.Instance.DeviceOptionTab.DisableReadCmd;
                _devOption.DisableTestMode = ProjectData.Instance.DeviceOptionTab.DisableTestMode;
                _devOption.DisableInitializeCmd = ProjectData.Instance.DeviceOptionTab.DisableInitCmd;
                _devOption.DisableAuthenticationAL2 = ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL2;
                _devOption.DisableAuthenticationAL1 = ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL1;
                _devOption.DisableLockBootTransition = ProjectData.Instance.DeviceOptionTab.DisableLockBootTransition;
                _devOption.SetSecurityCode = ProjectData.Instance.DeviceOptionTab.SetIDandPWD;
                _devOption.IDCode = ProjectData.Instance.DeviceOptionTab.IdCode;
                _devOption.CodeFlashPassword = ProjectData.Instance.DeviceOptionTab.CodeFlashPWD;
                _devOption.DataFlashPassword = ProjectData.Instance.DeviceOptionTab.DataFlashPWD;
                _devOption.SetDisableSerialProgram = ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram;
                // DLM_SetOption and DLM_TargetState come from SetState and State. State has
                // already been adjusted by the TrustZone check at the top.
                _devOption.DLM_SetOption = ProjectData.Instance.DeviceOptionTab.SetState;
                _devOption.DLM_TargetState = ProjectData.Instance.DeviceOptionTab.State;
                _devOption.SetDLMKeys = ProjectData.Instance.DeviceOptionTab.SetDLMKeys;
                _devOption.DLMK_SECDBG = ProjectData.Instance.DeviceOptionTab.KeySECDBG;
                _devOption.DLMK_NONSECDBG = ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG;
                _devOption.DLMK_AL2 = ProjectData.Instance.DeviceOptionTab.KeyAL2;
                _devOption.DLMK_AL1 = ProjectData.Instance.DeviceOptionTab.KeyAL1;
                _devOption.DLMK_RMA = ProjectData.Instance.DeviceOptionTab.KeyRMA;
                _devOption.DLMK_SECDBG_Hex = ProjectData.Instance.DeviceOptionTab.KeySECDBG_Hex;
                _devOption.DLMK_NONSECDBG_Hex = ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG_Hex;
                _devOption.DLMK_RMA_Hex = ProjectData.Instance.DeviceOptionTab.KeyRMA_Hex;
                _devOption.B_SetOption = ProjectData.Instance.DeviceOptionTab.SetBoundary;
                _devOption.B_UseRpdFile = ProjectData.Instance.DeviceOptionTab.UseRpdFile;
                _devOption.B_ReadRpdFile = ProjectData.Instance.DeviceOptionTab.RpdFile;
                // The six boundary values are handed to the grid as strings made with ToString.
                // SaveData reverses this with Extentions.ToInteger.
                _devOption.B_CFS = ProjectData.Instance.DeviceOptionTab.BoundaryCFS.ToString();
                _devOption.B_CFNSC = ProjectData.Instance.DeviceOptionTab.BoundaryCFNSC.ToString();
                _devOption.B_DFS = ProjectData.Instance.DeviceOptionTab.BoundaryDFS.ToString();
                _devOption.B_SRS = ProjectData.Instance.DeviceOptionTab.BoundarySRS.ToString();
                _devOption.B_SRNSC = ProjectData.Instance.DeviceOptionTab.BoundarySRNSC.ToString();
                _devOption.B_DSA = ProjectData.Instance.DeviceOptionTab.BoundaryDSA.ToString();
                _devOption.SetOemRootPublicKey = ProjectData.Instance.DeviceOptionTab.SetOemRootPublicKey;
                _devOption.OemRootPublicKey0 = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey0;
                _devOption.OemRootPublicKey1 = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey1;
                _devOption.OemRootPublicKey2 = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey2;
                _devOption.OemRootPublicKey3 = ProjectData.Instance.DeviceOptionTab.OemRootPublicKey3;
                _devOption.OemRootPublicKeyDisableRewriting = ProjectData.Instance.DeviceOptionTab.OemRootPublicKeyProtect;
                _devOption.SetCertificate = ProjectData.Instance.DeviceOptionTab.SetCertificate;
                _devOption.CertificateVerificationMethod = ProjectData.Instance.DeviceOptionTab.CertificateVerificationMethod;
                _devOption.CodeCertificateFile = ProjectData.Instance.DeviceOptionTab.CodeCertificateFile;
                _devOption.KeyCertificateFile = ProjectData.Instance.DeviceOptionTab.KeyCertificateFile;
                _devOption.SetAntiRollbackConfig = ProjectData.Instance.DeviceOptionTab.SetAntiRollbackConfig;
                _devOption.AntiRollbackARCLS = ProjectData.Instance.DeviceOptionTab.AntiRollbackARCLS;
                _devOption.AntiRollbackARCCS = ProjectData.Instance.DeviceOptionTab.AntiRollbackARCCS;
                _devOption.SetLockBitOption = ProjectData.Instance.DeviceOptionTab.SetLockBitOption;
                _devOption.LockBitOption = ProjectData.Instance.DeviceOptionTab.LockBitOption;
                _devOption.SetCpuFlags = ProjectData.Instance.DeviceOptionTab.SetCpuFlags;
                _devOption.CpuFlagChangeMasterCpuFrom0To1 = ProjectData.Instance.DeviceOptionTab.CpuFlagChangeMasterCpuFrom0To1;
                _devOption.CpuFlagDisableSecurityExtensionForCpu1 = ProjectData.Instance.DeviceOptionTab.CpuFlagDisableSecurityExtensionForCpu1;
                _devOption.SetSipFlash = ProjectData.Instance.DeviceOptionTab.SetSipFlash;
                _devOption.SipFlashOtpArray = ProjectData.Instance.DeviceOptionTab.SipFlashOtpArray;
                _devOption.SipFlashStatusReg = ProjectData.Instance.DeviceOptionTab.SipFlashStatusReg;
                _devOption.SipFlashPMR = ProjectData.Instance.DeviceOptionTab.SipFlashPMR;

                // Visibility of grid entries is recomputed from the newly copied values before the
                // grid redraws. Read-only flags are then applied to every item, using the
                // "All_Item" argument.
                _devOption.UpdateBrowsableProperty();
                propertyGridControl.Refresh();
                _devOption.UpdateReadOnlyProperty("All_Item");
            }
        }

        /// <summary>
        /// Mirror of LoadData: writes every value edited in the grid back into
        /// ProjectData.Instance.DeviceOptionTab, and the access window into BlockSettingTab. It
        /// does nothing if Load has not yet created the property object. Fields are assigned one at
        /// a time, so a conversion that throws partway leaves the earlier fields already updated.
        /// </summary>
        public void SaveData()
        {
            if (_devOption != null)
            {
                ProjectData.Instance.DeviceOptionTab.SetLockbit = _devOption.SetLockbit;
                ProjectData.Instance.DeviceOptionTab.SetOTP = _devOption.SetOTP;
                ProjectData.Instance.DeviceOptionTab.SetAW = _devOption.SetAccessWindow;
                // The access window start and end addresses go through Utility.SetListAW, matching
                // how LoadData read them with Utility.GetAWAddress, rather than being stored on
                // DeviceOptionTab.
                Utility.SetListAW(_devOption.AccessWindowStartAddress, _devOption.AccessWindowEndAddress);
                ProjectData.Instance.DeviceOptionTab.OperationAW = _devOption.AccessWindowControl;
                ProjectData.Instance.DeviceOptionTab.DisableRewritingAW = _devOption.AccessWindowDisableRewriting;
                ProjectData.Instance.DeviceOptionTab.SetRP = _devOption.SetFlashReadProtection;
                ProjectData.Instance.DeviceOptionTab.StartRP = _devOption.FlashReadProtectionStartBlock;
                ProjectData.Instance.DeviceOptionTab.EndRP = _devOption.FlashReadProtectionEndBlock;
                ProjectData.Instance.DeviceOptionTab.DisableRewritingRP = _devOption.FlashReadProtectionDisableRewriting;
                ProjectData.Instance.DeviceOptionTab.SetExtraOption = _devOption.SetExtraOption;
                ProjectData.Instance.DeviceOptionTab.ExtraOption = _devOption.ExtraOption;
                ProjectData.Instance.DeviceOptionTab.ExtraOptionProtect = _devOption.ExtraOptionDisableRewriting;
                ProjectData.Instance.DeviceOptionTab.SetBTBLS = _devOption.SetBTBLS;
                ProjectData.Instance.DeviceOptionTab.BTBLS = _devOption.BTBLS;
                ProjectData.Instance.DeviceOptionTab.BTBLSProtect = _devOption.BTBLSDisableRewriting;
                ProjectData.Instance.DeviceOptionTab.SetOPBT = _devOption.SetOptionByte;
                ProjectData.Instance.DeviceOptionTab.EnableExtendOPBT = _devOption.EnableSetOptionByteEx;
                // Parses each option byte string as base-16 into a 32-bit unsigned value. For
                // example, "0000001F" becomes 31. A null string gives 0, text that is not hex
                // throws FormatException, and more than eight significant hex digits throw
                // OverflowException.
                ProjectData.Instance.DeviceOptionTab.ListOPBT[0] = Convert.ToUInt32(_devOption.OPBT0, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[1] = Convert.ToUInt32(_devOption.OPBT1, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[2] = Convert.ToUInt32(_devOption.OPBT2, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[3] = Convert.ToUInt32(_devOption.OPBT3, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[4] = Convert.ToUInt32(_devOption.OPBT4, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[5] = Convert.ToUInt32(_devOption.OPBT5, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[6] = Convert.ToUInt32(_devOption.OPBT6, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[7] = Convert.ToUInt32(_devOption.OPBT7, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[8] = Convert.ToUInt32(_devOption.OPBT8, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[9] = Convert.ToUInt32(_devOption.OPBT9, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[10] = Convert.ToUInt32(_devOption.OPBT10, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[11] = Convert.ToUInt32(_devOption.OPBT11, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[12] = Convert.ToUInt32(_devOption.OPBT12, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[13] = Convert.ToUInt32(_devOption.OPBT13, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[14] = Convert.ToUInt32(_devOption.OPBT14, 16);
                ProjectData.Instance.DeviceOptionTab.ListOPBT[15] = Convert.ToUInt32(_devOption.OPBT15, 16);
                ProjectData.Instance.DeviceOptionTab.SetICUS = _devOption.SetICUS;
                ProjectData.Instance.DeviceOptionTab.SetSecurity = _devOption.SetSecurity;
                // Reverse of the mapping in LoadData: true stores IDAuthen and false stores
                // AlwaysAuthen.
                ProjectData.Instance.DeviceOptionTab.SecurityMode = _devOption.IDCodeAuthen ? Constants.SecurityModeType.IDAuthen : Constants.SecurityModeType.AlwaysAuthen;
                ProjectData.Instance.DeviceOptionTab.DisableBootProgram = _devOption.DisableBootProgram;
                ProjectData.Instance.DeviceOptionTab.DisableEraseCmd = _devOption.DisableEraseCmd;
                ProjectData.Instance.DeviceOptionTab.DisableProgramCmd = _devOption.DisableProgramCmd;
                ProjectData.Instance.DeviceOptionTab.DisableReadCmd = _devOption.DisableReadCmd;
                ProjectData.Instance.DeviceOptionTab.DisableTestMode = _devOption.DisableTestMode;
                ProjectData.Instance.DeviceOptionTab.DisableInitCmd = _devOption.DisableInitializeCmd;
                ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL2 = _devOption.DisableAuthenticationAL2;
                ProjectData.Instance.DeviceOptionTab.DisableAuthenticationAL1 = _devOption.DisableAuthenticationAL1;
                ProjectData.Instance.DeviceOptionTab.DisableLockBootTransition = _devOption.DisableLockBootTransition;
                ProjectData.Instance.DeviceOptionTab.SetIDandPWD = _devOption.SetSecurityCode;
                ProjectData.Instance.DeviceOptionTab.IdCode = _devOption.IDCode;
                ProjectData.Instance.DeviceOptionTab.CodeFlashPWD = _devOption.CodeFlashPassword;
                ProjectData.Instance.DeviceOptionTab.DataFlashPWD = _devOption.DataFlashPassword;
                ProjectData.Instance.DeviceOptionTab.SetDisableSerialProgram = _devOption.SetDisableSerialProgram;
                ProjectData.Instance.DeviceOptionTab.SetState = _devOption.DLM_SetOption;
                // Stores whatever state the grid holds. The SSD-to-OEM_PL2 adjustment exists only
                // in LoadData and is not repeated here.
                ProjectData.Instance.DeviceOptionTab.State = _devOption.DLM_TargetState;
                ProjectData.Instance.DeviceOptionTab.SetDLMKeys = _devOption.SetDLMKeys;
                ProjectData.Instance.DeviceOptionTab.KeySECDBG = _devOption.DLMK_SECDBG;
                ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG = _devOption.DLMK_NONSECDBG;
                ProjectData.Instance.DeviceOptionTab.KeyAL2 = _devOption.DLMK_AL2;
                ProjectData.Instance.DeviceOptionTab.KeyAL1 = _devOption.DLMK_AL1;
                ProjectData.Instance.DeviceOptionTab.KeyRMA = _devOption.DLMK_RMA;
                ProjectData.Instance.DeviceOptionTab.KeySECDBG_Hex = _devOption.DLMK_SECDBG_Hex;
                ProjectData.Instance.DeviceOptionTab.KeyNONSECDBG_Hex = _devOption.DLMK_NONSECDBG_Hex;
                ProjectData.Instance.DeviceOptionTab.KeyRMA_Hex = _devOption.DLMK_RMA_Hex;
                ProjectData.Instance.DeviceOptionTab.SetBoundary = _devOption.B_SetOption;
                ProjectData.Instance.DeviceOptionTab.UseRpdFile = _devOption.B_UseRpdFile;
                ProjectData.Instance.DeviceOptionTab.RpdFile = _devOption.B_ReadRpdFile;
                // Boundary strings from the grid are turned back into integers with
                // Extentions.ToInteger. This is the reverse of the ToString calls in LoadData.
                ProjectData.Instance.DeviceOptionTab.BoundaryCFS = Extentions.ToInteger(_devOption.B_CFS);
                ProjectData.Instance.DeviceOptionTab.BoundaryCFNSC = Extentions.ToInteger(_devOption.B_CFNSC);
                ProjectData.Instance.DeviceOptionTab.BoundaryDFS = Extentions.ToInteger(_devOption.B_DFS);
                ProjectData.Instance.DeviceOptionTab.BoundarySRS = Extentions.ToInteger(_devOption.B_SRS);
                ProjectData.Instance.DeviceOptionTab.BoundarySRNSC = Extentions.ToInteger(_devOption.B_SRNSC);
                ProjectData.Instance.DeviceOptionTab.BoundaryDSA = Extentions.ToInteger(_devOption.B_DSA);
                ProjectData.Instance.DeviceOptionTab.SetOemRootPublicKey = _devOption.SetOemRootPublicKey;
                ProjectData.Instance.DeviceOptionTab.OemRootPublicKey0 = _devOption.OemRootPublicKey0;
                ProjectData.Instance.DeviceOptionTab.OemRootPublicKey1 = _devOption.OemRootPublicKey1;
                ProjectData.Instance.DeviceOptionTab.OemRootPublicKey2 = _devOption.OemRootPublicKey2;
                ProjectData.Instance.DeviceOptionTab.OemRootPublicKey3 = _devOption.OemRootPublicKey3;
                ProjectData.Instance.DeviceOptionTab.OemRootPublicKeyProtect = _devOption.OemRootPublicKeyDisableRewriting;
                ProjectData.Instance.DeviceOptionTab.SetCertificate = _devOption.SetCertificate;
                ProjectData.Instance.DeviceOptionTab.CertificateVerificationMethod = _devOption.CertificateVerificationMethod;
                ProjectData.Instance.DeviceOptionTab.CodeCertificateFile = _devOption.CodeCertificateFile;
                ProjectData.Instance.DeviceOptionTab.KeyCertificateFile = _devOption.KeyCertificateFile;
                ProjectData.Instance.DeviceOptionTab.SetAntiRollbackConfig = _devOption.SetAntiRollbackConfig;
                ProjectData.Instance.DeviceOptionTab.AntiRollbackARCLS = _devOption.AntiRollbackARCLS;
                ProjectData.Instance.DeviceOptionTab.AntiRollbackARCCS = _devOption.AntiRollbackARCCS;
                ProjectData.Instance.DeviceOptionTab.SetLockBitOption = _devOption.SetLockBitOption;
                ProjectData.Instance.DeviceOptionTab.LockBitOption = _devOption.LockBitOption;
                ProjectData.Instance.DeviceOptionTab.SetCpuFlags = _devOption.SetCpuFlags;
                ProjectData.Instance.DeviceOptionTab.CpuFlagChangeMasterCpuFrom0To1 = _devOption.CpuFlagChangeMasterCpuFrom0To1;
                ProjectData.Instance.DeviceOptionTab.CpuFlagDisableSecurityExtensionForCpu1 = _devOption.CpuFlagDisableSecurityExtensionForCpu1;
                ProjectData.Instance.DeviceOptionTab.SetSipFlash = _devOption.SetSipFlash;
                ProjectData.Instance.DeviceOptionTab.SipFlashOtpArray = _devOption.SipFlashOtpArray;
                ProjectData.Instance.DeviceOptionTab.SipFlashStatusReg = _devOption.SipFlashStatusReg;
                ProjectData.Instance.DeviceOptionTab.SipFlashPMR = _devOption.SipFlashPMR;
            }
        }

        /// <summary>
        /// When called from Dispose rather than a finalizer, this releases the designer container
        /// if one exists. The base call then disposes the child controls, including the grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the grid so that it fills the whole control, with the help pane and toolbar
        /// hidden. Layout is suspended while sizes and the font-based scaling are set, and the Load
        /// and VisibleChanged handlers are attached last. ResumeLayout(false) resumes layout
        /// without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            propertyGridControl = new PropertyGrid();
            SuspendLayout();

            propertyGridControl.Dock = DockStyle.Fill;
            propertyGridControl.HelpVisible = false;
            propertyGridControl.Location = new Point(0, 0);
            propertyGridControl.Name = "propertyGridControl";
            propertyGridControl.Size = new Size(528, 220);
            propertyGridControl.TabIndex = 0;
            propertyGridControl.ToolbarVisible = false;

            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLight;
            Controls.Add(propertyGridControl);
            Name = "DeviceOptionTab";
            Size = new Size(528, 220);
            Load += new EventHandler(DeviceOptionTab_Load);
            VisibleChanged += new EventHandler(DeviceOptionTab_VisibleChanged);
            ResumeLayout(false);
        }
    }
}
