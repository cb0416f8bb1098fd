/*
 * Backs a property-grid page of device options. Each option group has a master Set* flag plus
 * value rows, and attributes give the grid each row's category, order, converter and editor.
 * UpdateBrowsableProperty first hides every descriptor and makes it read-only or writable from the
 * display-mode flag. It then shows only the rows that the device loaded in ProjectData.Instance
 * supports, calls UpdateProperties and refreshes the grid. ProcessPropertyValueChanged handles
 * value-change notices: it normalises or rejects typed hex and count strings, shows warning
 * dialogs for flags on fixed name lists, then calls UpdateProperties again. UpdateProperties keeps
 * each value row read-only unless display mode is off and its master flag is set, and it also
 * adjusts a few device-specific visibilities and forced values.
 */
using System;
using System.Linq;
using System.Drawing.Design;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using CaltaTor.FlashProgrammer.Forms.PropertyGridComponent;
using CaltaTor.MicomTool.ComponentModel;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI.PropertyGridComponent
{
    /// <summary>
    /// Class store data of Device Option property
    /// </summary>
    public class DeviceOptionProperty : PropertyGridBase, IPropertyValueChangedNoticeProcessor, IGetProtocol
    {
        #region Constructor

        /// <summary>
        /// Display mode flag
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal bool IsDisplayMode
        {
            get { return _viewMode; }
            // Reads and writes the same _viewMode field the constructor sets. Changing it alone
            // neither re-hides nor re-locks anything, because the flag is read only when
            // UpdateBrowsableProperty or UpdateProperties runs, so call one of them afterwards.
            set { _viewMode = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewMode">Display only mode</param>
        public DeviceOptionProperty(bool viewMode = false)
        {
            // Only records the mode and touches no descriptor, so UpdateBrowsableProperty must run
            // before the grid reflects it. With the default false, every row that gets shown
            // starts writable, and UpdateProperties then locks each one whose master flag is off.
            _viewMode = viewMode;
        }

        /// <summary>
        /// Get protocol of current device
        /// </summary>
        [ExcludeFromCodeCoverage]
        public uint GetProtocol()
        {
            // Reads the protocol code of the device currently held by the ProjectData singleton,
            // so the result changes as soon as another device is loaded. The same field also
            // drives several visibility tests in UpdateBrowsableProperty and UpdateProperties.
            return ProjectData.Instance.DeviceInfo.DeviceInfo.protocol;
        }

        #endregion

        #region Property corresponding with Device Option property sheet

        #region Lockbit
        /// <summary>
        /// Set Lockbit
        /// </summary>
        [Category("Lockbit"), CategoryOrder(0),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetLockbit { set; get; }
        /// <summary>
        /// When true, every descriptor is made read-only, the View* mirrors replace their Set*
        /// flags, and most master Set* rows stay hidden. It is read only inside
        /// UpdateBrowsableProperty and UpdateProperties.
        /// </summary>
        bool _viewMode;
        /// <summary>
        /// Lockbit status
        /// </summary>
        [Category("Lockbit"), PropertyOrder(1),
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool ViewLockbit
        {
            // Mirrors SetLockbit with no storage of its own, so it always shows the same value. In
            // display mode UpdateBrowsableProperty shows this row in place of SetLockbit.
            get { return SetLockbit; }
        }
        #endregion

        #region OTP
        /// <summary>
        /// Enable OTP
        /// </summary>
        [Category("OTP"), CategoryOrder(1),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetOTP { set; get; }
        /// <summary>
        /// OTP status
        /// </summary>
        [Category("OTP"), PropertyOrder(1),
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(true)]
        public bool ViewOTP
        {
            // Same mirroring as ViewLockbit, applied to SetOTP. With no setter, the value can
            // change only through SetOTP.
            get { return SetOTP; }
        }
        #endregion

        #region OptionByte
        /// <summary>
        /// Flag use to display Set Option Byte
        /// </summary>
        [Category("OptionByte"), CategoryOrder(4),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetOptionByte { set; get; }

        /// <summary>
        /// Flag use to display extend of Option Byte
        /// </summary>
        [Category("OptionByte"), PropertyOrder(1),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool EnableSetOptionByteEx { set; get; }

        /// <summary>
        /// Option byte start address offset 0
        /// </summary>
        [Category("OptionByte"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT0 { get; set; }

        /// <summary>
        /// Option byte start address offset 4
        /// </summary>
        [Category("OptionByte"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT1 { get; set; }

        /// <summary>
        /// Option byte start address offset 8
        /// </summary>
        [Category("OptionByte"), PropertyOrder(4),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT2 { get; set; }

        /// <summary>
        /// Option byte start address offset C
        /// </summary>
        [Category("OptionByte"), PropertyOrder(5),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT3 { get; set; }

        /// <summary>
        /// Option byte end address offset 0
        /// </summary>
        [Category("OptionByte"), PropertyOrder(6),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT4 { get; set; }

        /// <summary>
        /// Option byte end address offset 4
        /// </summary>
        [Category("OptionByte"), PropertyOrder(7),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT5 { get; set; }

        /// <summary>
        /// Option byte end address offset 8
        /// </summary>
        [Category("OptionByte"), PropertyOrder(8),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT6 { get; set; }

        /// <summary>
        /// Option byte end address offset C
        /// </summary>
        [Category("OptionByte"), PropertyOrder(9),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT7 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte user option extended offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(10),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT8 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte user option extended offset 14
        /// </summary>
        [Category("OptionByte"), PropertyOrder(11),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT9 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte ICUS1R offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(12),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT10 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte ICUS2R offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(13),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT11 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte OPIDS offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(14),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT12 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte DDPCG offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(15),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT13 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte OPHWR offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(16),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT14 { get; set; }

        /// <summary>
        /// RH850G3K, RH850G3M: Option byte OPRGN offset 10
        /// </summary>
        [Category("OptionByte"), PropertyOrder(17),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFF"), ReadOnly(false)]
        public string OPBT15 { get; set; }
        #endregion

        #region DLM
        /// <summary>
        /// Flag use to display Set DLM
        /// </summary>
        [Category("DLM"), CategoryOrder(6),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DLM_SetOption { set; get; }

        /// <summary>
        /// DLM lifecycle state (for RA8x1)
        /// </summary>
        [Category("DLM"), PropertyOrder(1),
        PropertyValueChangedNotice,
        TypeConverter(typeof(DlmStateSelectionEnumConverter)),
        ReadOnly(false)]
        public Constants.DlmStateType DLM_TargetState { set; get; }
        #endregion

        #region DLM Keys
        /// <summary>
        /// Use key file input
        /// </summary>
        [Category("DLMKeys"), CategoryOrder(7),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetDLMKeys { set; get; }

        /// <summary>
        /// Secure Debug Key file (claim from OEM2 owned user)  (for RA8x1)
        /// </summary>
        private string dlmk_secdbg;
        /// <summary>
        /// Key-file path shown for HasTrustZoneType1 devices in edit mode, unless the device
        /// reports IsOnlySupportsDirectKeyInput, in which case DLMK_SECDBG_Hex is shown instead.
        /// UpdateProperties keeps it locked unless SetDLMKeys is true.
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_SECDBG
        {
            // Stores whatever Utility.TryGetProjectRelativePath returns for the entered path
            // rather than the entered text, so reading the property back can give a different
            // string from the one assigned. Every file-path property in this class stores its
            // value the same way.
            set { dlmk_secdbg = Utility.TryGetProjectRelativePath(value); }
            get { return dlmk_secdbg; }
        }

        /// <summary>
        /// Non-Secure Debug Key file (claim from OEM1 owned user) (for RA8x1)
        /// </summary>
        private string dlmk_nonsecdbg;
        /// <summary>
        /// Shown and locked under the same conditions as DLMK_SECDBG: HasTrustZoneType1 without
        /// direct-only key input, edit mode, and SetDLMKeys set.
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_NONSECDBG
        {
            set { dlmk_nonsecdbg = Utility.TryGetProjectRelativePath(value); }
            get { return dlmk_nonsecdbg; }
        }

        /// <summary>
        /// Authentication Level 2 Key file
        /// </summary>
        private string dlmk_al2;
        /// <summary>
        /// Shown only for HasTrustZoneType2 devices in edit mode, together with DLMK_AL1 and
        /// DLMK_RMA. It has no *_Hex counterpart.
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_AL2
        {
            set { dlmk_al2 = Utility.TryGetProjectRelativePath(value); }
            get { return dlmk_al2; }
        }

        /// <summary>
        /// Authentication Level 1 Key file
        /// </summary>
        private string dlmk_al1;
        /// <summary>
        /// Shown in the same HasTrustZoneType2 branch as DLMK_AL2 and locked by the same SetDLMKeys
        /// flag.
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(4),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_AL1
        {
            set { dlmk_al1 = Utility.TryGetProjectRelativePath(value); }
            get { return dlmk_al1; }
        }

        /// <summary>
        /// RMA Key file
        /// </summary>
        private string dlmk_rma;
        /// <summary>
        /// The only key-file row that both TrustZone branches of UpdateBrowsableProperty can show.
        /// For HasTrustZoneType1 devices with direct-only key input, DLMK_RMA_Hex appears in its
        /// place.
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(5),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_RMA
        {
            set { dlmk_rma = Utility.TryGetProjectRelativePath(value); }
            get { return dlmk_rma; }
        }

        /// <summary>
        /// Secure Debug Key file (claim from OEM2 owned user)  (for RA8x1)
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(6),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_SECDBG_Hex { set; get; }

        /// <summary>
        /// Non-Secure Debug Key file (claim from OEM1 owned user)  (for RA8x1)
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(7),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_NONSECDBG_Hex { set; get; }

        /// <summary>
        /// RMA Key file
        /// </summary>
        [Category("DLMKeys"), PropertyOrder(8),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string DLMK_RMA_Hex { set; get; }
        #endregion

        #region Boundary
        /// <summary>
        /// Configures Boundary
        /// </summary>
        [Category("Boundary"), CategoryOrder(8),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool B_SetOption { set; get; }

        /// <summary>
        /// Use RPD file input
        /// </summary>
        [Category("Boundary"), PropertyOrder(1),
        PropertyValueChangedNotice(),
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool B_UseRpdFile { set; get; }

        /// <summary>
        /// RPD file input path
        /// </summary>
        string b_rpdFile;
        /// <summary>
        /// Unlike the other Boundary rows, this one carries no PropertyValueChangedNotice
        /// attribute. UpdateProperties makes it visible, for both TrustZone types, only while
        /// B_UseRpdFile is true.
        /// </summary>
        [Category("Boundary"), PropertyOrder(2),
        Editor(typeof(RpdFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string B_ReadRpdFile
        {
            // Path conversion as for the key files; the stored value is what
            // Utility.TryGetProjectRelativePath returns.
            set { b_rpdFile = Utility.TryGetProjectRelativePath(value); }
            get { return b_rpdFile; }
        }

        /// <summary>
        /// Number of sectors to secure the area of the Code Flash
        /// </summary>
        [Category("Boundary"), PropertyOrder(10),
        PropertyValueChangedNotice(),
        DefaultValue("0"), ReadOnly(false)]
        public string B_CFS { set; get; }

        /// <summary>
        /// Number of sectors to set as non-secure of the Code Flash
        /// </summary>
        [Category("Boundary"), PropertyOrder(11),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_CFNSC { set; get; }

        /// <summary>
        /// Number of sectors to secure the area of the SIP-Flash (for R-Car W1x)
        /// </summary>
        [Category("Boundary"), PropertyOrder(20),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_DSA { set; get; }

        /// <summary>
        /// Number of sectors to secure the area of the Data Flash
        /// </summary>
        [Category("Boundary"), PropertyOrder(21),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_DFS { set; get; }

        /// <summary>
        /// Number of sectors to set as read access shield area of the SRAM (for R-Car W1x)
        /// </summary>
        [Category("Boundary"), PropertyOrder(30),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_SRS {
            // B_SRS and B_SFS both read and write b_srs_sfs, so setting one changes the other.
            // UpdateProperties can show B_SRS only for HasTrustZoneType1 devices and B_SFS only
            // for HasTrustZoneType2 devices, so the one stored count appears under whichever name
            // suits the device.
            set { b_srs_sfs = value; }
            get { return b_srs_sfs; }
        }

        /// <summary>
        /// Number of sectors to secure the area of the SIP-Flash
        /// </summary>
        [Category("Boundary"), PropertyOrder(31),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_SFS {
            // Writes the same b_srs_sfs field as B_SRS. For example, assigning "12" here makes
            // B_SRS read back "12" too, and the count rules in ProcessPropertyValueChanged apply
            // under either name.
            set { b_srs_sfs = value; }
            get { return b_srs_sfs; }
        }

        /// <summary>
        /// Number of sectors to set as non-secure of the SRAM (for R-Car W1x)
        /// </summary>
        [Category("Boundary"), PropertyOrder(32),
        PropertyValueChangedNotice,
        DefaultValue("0"), ReadOnly(false)]
        public string B_SRNSC { set; get; }

        /// <summary>
        /// Single backing store shared by B_SRS and B_SFS.
        /// </summary>
        string b_srs_sfs;
        #endregion

        #region Security
        /// <summary>
        /// Configures Security
        /// </summary>
        [Category("Security"), CategoryOrder(10),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetSecurity { set; get; }

        /// <summary>
        /// Enable authenticate ID code
        /// </summary>
        [Category("Security"), PropertyOrder(1),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool IDCodeAuthen { set; get; }

        /// <summary>
        /// Disable Unique ID Code Write command
        /// </summary>
        [Category("Security"), PropertyOrder(3),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableInitializeCmd { set; get; }

        /// <summary>
        /// Disable erase command
        /// </summary>
        [Category("Security"), PropertyOrder(4),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableEraseCmd { set; get; }

        /// <summary>
        /// Disable program command
        /// </summary>
        [Category("Security"), PropertyOrder(5),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableProgramCmd { set; get; }

        /// <summary>
        /// Disable read command
        /// </summary>
        [Category("Security"), PropertyOrder(6),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableReadCmd { set; get; }

        /// <summary>
        /// Disable boot program
        /// </summary>
        [Category("Security"), PropertyOrder(12),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableBootProgram { set; get; }

        /// <summary>
        /// Disable writing by test mode
        /// </summary>
        [Category("Security"), PropertyOrder(13),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableTestMode { set; get; }

        /// <summary>
        /// Disable Authentication with Authentication Level 2 Key (UIK2) and swith to OEM encrypted communication mode (for RA8x1)
        /// </summary>
        [Category("Security"), PropertyOrder(20),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableAuthenticationAL2 { set; get; }

        /// <summary>
        /// Disable Authentication with Authentication Level 1 Key (UIK1) and swith to OEM encrypted communication mode (for RA8x1)
        /// </summary>
        [Category("Security"), PropertyOrder(21),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableAuthenticationAL1 { set; get; }

        /// <summary>
        /// Disable transition commands to reduce current consumption (for RA8x1)
        /// </summary>
        [Category("Security"), PropertyOrder(22),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool DisableLockBootTransition { set; get; }
        #endregion

        #region BTBLS
        /// <summary>
        /// Configures Jump the Boot
        /// </summary>
        [Category("BTBLS"), CategoryOrder(11),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetBTBLS { set; get; }

        /// <summary>
        /// BTB spare area
        /// </summary>
        [Category("BTBLS"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("0F"), ReadOnly(false)]
        public string BTBLS { set; get; }

        /// <summary>
        /// Get disable rewriting
        /// </summary>
        [Category("BTBLS"), PropertyOrder(2),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(true), ReadOnly(false)]
        public bool BTBLSDisableRewriting { set; get; }
        #endregion

        #region CpuFlags
        /// <summary>
        /// Enable CPU-Flags processing
        /// </summary>
        [Category("CpuFlags"), CategoryOrder(20),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetCpuFlags { set; get; }

        /// <summary>
        /// Change CPU0 from 0 to 1 (for RA8x2)
        /// </summary>
        [Category("CpuFlags"), PropertyOrder(1),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool CpuFlagChangeMasterCpuFrom0To1 { set; get; }

        /// <summary>
        /// Disable SecurityExtension setting for CPU1 (for RA8x2)
        /// </summary>
        [Category("CpuFlags"), PropertyOrder(2),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool CpuFlagDisableSecurityExtensionForCpu1 { set; get; }
        #endregion

        #region SipFlash
        /// <summary>
        /// Enable SipFlash information protection
        /// </summary>
        [Category("SipFlash"), CategoryOrder(30),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetSipFlash { set; get; }

        /// <summary>
        /// SIP-Flash instruction OTP array
        /// </summary>
        [Category("SipFlash"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"), ReadOnly(false)]
        public string SipFlashOtpArray { set; get; }

        /// <summary>
        /// SIP-Flash status register
        /// </summary>
        [Category("SipFlash"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("00"), ReadOnly(false)]
        public string SipFlashStatusReg { set; get; }

        /// <summary>
        /// SIP-Flash protection/mode register
        /// </summary>
        [Category("SipFlash"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FF"), ReadOnly(false)]
        public string SipFlashPMR { set; get; }
        #endregion

        #region AccessWindow
        /// <summary>
        /// Flag use to display Access window
        /// </summary>
        [Category("AccessWindow"), CategoryOrder(120),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetAccessWindow { set; get; }

        /// <summary>
        /// Holds a block number, matched against each block's Num in DeviceInfo.ListBlock, not an
        /// address. UpdateBrowsableProperty registers the lowest-addressed SupportAW block as this
        /// row's default.
        /// </summary>
        int _awStartBlockNumber;
        /// <summary>
        /// Address to start write mode
        /// </summary>
        [Category("AccessWindow"), PropertyOrder(2),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(BlockConverterAWStart)),
        ReadOnly(false)]
        public int AccessWindowStartAddress
        {
            set
            {
                // The new block is stored first so that the comparison below already sees it.
                _awStartBlockNumber = value;
                // GetBlockStartAddress throws InvalidOperationException when a block number has no
                // match, for example when the other end still holds a number that no block uses.
                // The empty catch then leaves the other end unchanged instead of failing the
                // assignment.
                try
                {
                    // Blocks are compared by start address, not by block number, so the order
                    // follows the memory map even if Num values do not rise with address.
                    uint start = GetBlockStartAddress(_awStartBlockNumber);
                    uint end = GetBlockStartAddress(_awEndBlockNumber);
                    // A start above the current end pulls the end up to the same block, so the
                    // window never inverts. For example, with block 2 at 0x2000 and end block 1 at
                    // 0x1000, choosing start 2 also moves the end to 2.
                    if (start > end)
                    {
                        _awEndBlockNumber = _awStartBlockNumber;
                    }
                }
                catch { }
            }
            get { return _awStartBlockNumber; }
        }
        /// <summary>
        /// End block number of the access window. Both setters keep its start address no lower than
        /// the start block's.
        /// </summary>
        int _awEndBlockNumber;
        /// <summary>
        /// Address to end write mode
        /// </summary>
        [Category("AccessWindow"), PropertyOrder(3),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(BlockConverterAWEnd)),
        ReadOnly(false)]
        public int AccessWindowEndAddress
        {
            set { 
                // Mirror of the start setter. An end placed below the current start drags the
                // start down to the same block, so the end just chosen always survives.
                _awEndBlockNumber = value;
                try
                {
                    uint start = GetBlockStartAddress(_awStartBlockNumber);
                    uint end = GetBlockStartAddress(_awEndBlockNumber);
                    // For example, with start block 3 at 0x3000, choosing end block 1 at 0x1000
                    // makes both ends block 1. Equal addresses leave both ends alone.
                    if (start > end)
                    {
                        _awStartBlockNumber = _awEndBlockNumber;
                    }
                }
                catch { }
            }
            get { return _awEndBlockNumber; }
        }

        /// <summary>
        /// Select access window control type
        /// </summary>
        [Category("AccessWindow"), PropertyOrder(4),
        PropertyValueChangedNotice,
        TypeConverter(typeof(FAWTypeConverter)),
        DefaultValue(Constants.AccessWindowControlType.Outside),
        ReadOnly(false)]
        public Constants.AccessWindowControlType AccessWindowControl { set; get; }
        /// <summary>
        /// Access window disable rewriting flag
        /// </summary>
        [Category("AccessWindow"), PropertyOrder(5),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool AccessWindowDisableRewriting { set; get; }
        #endregion

        #region Unique ID Code
        /// <summary>
        /// Unique ID Code
        /// </summary>
        [Category("IDCode"), CategoryOrder(130),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetSecurityCode { set; get; }
        /// <summary>
        /// Unique ID Code
        /// </summary>
        [Category("IDCode"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        ReadOnly(false)]
        public string IDCode { set; get; }
        /// <summary>
        /// User boot Area ID Code
        /// </summary>
        [Category("IDCode"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        ReadOnly(false)]
        public string CodeFlashPassword { set; get; }
        /// <summary>
        /// Data Flash Area ID Code
        /// </summary>
        [Category("IDCode"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        ReadOnly(false)]
        public string DataFlashPassword { set; get; }

        #endregion

        #region ICUS
        /// <summary>
        /// Set ICUS
        /// </summary>
        [Category("ICUS"), CategoryOrder(150),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetICUS { set; get; }
        /// <summary>
        /// ICUS status
        /// </summary>
        [Category("ICUS"), PropertyOrder(1),
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(true)]
        public bool ViewICUS
        {
            // Mirrors SetICUS, like ViewLockbit does for SetLockbit, and is shown in display mode
            // in its place.
            get { return SetICUS; }
        }
        #endregion

        #region RF
        /// <summary>
        /// Configures flash read protection
        /// </summary>
        [Category("RP"), CategoryOrder(160),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetFlashReadProtection { set; get; }

        /// <summary>
        /// -1 means no read-protection range is chosen. The two setters keep both ends at -1
        /// together, or both at real block numbers.
        /// </summary>
        int _rpStartBlockNumber = -1;
        /// <summary>
        /// Address to start read protection
        /// </summary>
        [Category("RP"), PropertyOrder(1),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(BlockConverterRPStart)),
        DefaultValue(-1), ReadOnly(false)]
        public int FlashReadProtectionStartBlock
        {
            set { 
                _rpStartBlockNumber = value;
                // Clearing the start also clears the end, so a half-set range never remains.
                if (_rpStartBlockNumber == -1)
                {
                    _rpEndBlockNumber = -1;
                    return;
                }
                // When no end exists yet, or the new start is beyond it, the end follows the
                // start. For example, start 5 with end -1 gives 5..5, and start 7 with end 4 gives
                // 7..7. Unlike the access window, blocks here are compared by number, not by
                // address.
                if (_rpEndBlockNumber == -1 || _rpStartBlockNumber > _rpEndBlockNumber)
                {
                    _rpEndBlockNumber = _rpStartBlockNumber;
                }
                return;
            }
            get { return _rpStartBlockNumber; }
        }
        /// <summary>
        /// End block of the read-protection range; -1, together with the start, means unset.
        /// </summary>
        int _rpEndBlockNumber = -1;
        /// <summary>
        /// Address to end read protection
        /// </summary>
        [Category("RP"), PropertyOrder(2),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(BlockConverterRPEnd)),
        DefaultValue(-1), ReadOnly(false)]
        public int FlashReadProtectionEndBlock
        {
            set { 
                _rpEndBlockNumber = value;
                // Setting -1 here resets the start as well.
                if (_rpEndBlockNumber == -1)
                {
                    _rpStartBlockNumber = -1;
                    return;
                }
                // Symmetric to the start setter. With start 6, choosing end 3 moves the start to
                // 3. With start -1, choosing end 3 gives 3..3.
                if (_rpStartBlockNumber == -1 || _rpStartBlockNumber > _rpEndBlockNumber)
                {
                    _rpStartBlockNumber = _rpEndBlockNumber;
                }
                return;
            }
            get { return _rpEndBlockNumber; }
        }
        /// <summary>
        /// Get disable rewriting
        /// </summary>
        [Category("RP"), PropertyOrder(3),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool FlashReadProtectionDisableRewriting { set; get; }
        #endregion

        #region Serial program disable
        /// <summary>
        /// Disable serial program
        /// </summary>
        [Category("DisableSerialProgram"), CategoryOrder(190),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetDisableSerialProgram { set; get; }

        /// <summary>
        /// Disable serial program info
        /// </summary>
        [Category("DisableSerialProgram"), PropertyOrder(1),
        TypeConverter(typeof(BooleanYesNoConverter)),
        ReadOnly(true), DefaultValue(false)]
        public bool DisableSerialProgramInfo { set; get; }

        /// <summary>
        /// Disable debugger and serial program
        /// </summary>
        [Category("DisableSerialProgram"), PropertyOrder(1),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetDisableDebuggerAndSerialProgram 
        { 
            // Alias of SetDisableSerialProgram with no storage of its own. UpdateBrowsableProperty
            // shows this name when isSupportAW is true and SetDisableSerialProgram for RH850
            // device types, but both read and write one value.
            set{ SetDisableSerialProgram = value;}
            get{ return SetDisableSerialProgram; }
        }
        /// <summary>
        /// Disable debugger and serial program info
        /// </summary>
        [Category("DisableSerialProgram"), PropertyOrder(1),
        TypeConverter(typeof(BooleanYesNoConverter)),
        ReadOnly(true), DefaultValue(false)]
        public bool DisableDebuggerAndSerialProgramInfo 
        {
            // Read-only mirror of DisableSerialProgramInfo. It appears in display mode under the
            // isSupportAW branch, where the RH850 branch shows DisableSerialProgramInfo itself.
            get { return DisableSerialProgramInfo; }
        }
        #endregion

        #region ExtraOption
        /// <summary>
        /// Setting extra option
        /// </summary>
        [Category("ExtraOption"), CategoryOrder(200),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetExtraOption { set; get; }

        /// <summary>
        /// Extra option
        /// </summary>
        [Category("ExtraOption"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        ReadOnly(false)]
        public string ExtraOption { set; get; }

        /// <summary>
        /// Rewriting extra option
        /// </summary>
        [Category("ExtraOption"), PropertyOrder(2),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool ExtraOptionDisableRewriting { set; get; }
        #endregion

        #region Configure Lifecycle management (for RA8x1)

        /// <summary>
        /// Configures Lifecycle management
        /// </summary>
        [Category("LockBitOption"), CategoryOrder(210),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetLockBitOption { set; get; }

        /// <summary>
        /// Value to disable proper use of JTAG/DBGSWD (for RA8x1)
        /// </summary>
        [Category("LockBitOption"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"), ReadOnly(false)]
        public string LockBitOption { set; get; }
        #endregion

        #region Configure Anti-Rollback (for RA8x1)
        /// <summary>
        /// Configures Anti-Rollback settings
        /// </summary>
        [Category("AntiRollbackConfig"), CategoryOrder(220),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetAntiRollbackConfig { set; get; }

        /// <summary>
        /// Maximum Version of Control Settings for secure user boot mat.(for RA8x1)
        /// </summary>
        [Category("AntiRollbackConfig"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFF"), ReadOnly(false)]
        public string AntiRollbackARCLS { set; get; }
        /// <summary>
        /// Maximum Version of Control Settings for non-secure user boot mat. (for RA8x1)
        /// </summary>
        [Category("AntiRollbackConfig"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(HexadecimalEditor), typeof(UITypeEditor)),
        DefaultValue("FFFF"), ReadOnly(false)]
        public string AntiRollbackARCCS { set; get; }
        #endregion  

        #region Configures the OEM root public key settings  (for RA8x1)
        /// <summary>
        /// Configures OEM root public key
        /// </summary>
        [Category("OemRootPublicKey"), CategoryOrder(300),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetOemRootPublicKey { set; get; }

        /// <summary>
        /// Backing field for the first OEM root public key path, which is the only key row shown
        /// for IsRA8x1 devices.
        /// </summary>
        string _oemRootPublicKey0;
        /// <summary>
        /// Public key file 0
        /// </summary>
        [Category("OemRootPublicKey"), PropertyOrder(1),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string OemRootPublicKey0 {
            // Stores the result of Utility.TryGetProjectRelativePath, like the other path rows.
            // UpdateProperties locks it unless SetOemRootPublicKey is set.
            set { _oemRootPublicKey0 = Utility.TryGetProjectRelativePath(value); }
            get { return _oemRootPublicKey0; }
        }

        /// <summary>
        /// Key rows 1 to 3 are shown only for HasTrustZoneType2 devices that are not IsRA8x1, and
        /// only in edit mode.
        /// </summary>
        string _oemRootPublicKey1;
        /// <summary>
        /// Public key file 1
        /// </summary>
        [Category("OemRootPublicKey"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string OemRootPublicKey1
        {
            set { _oemRootPublicKey1 = Utility.TryGetProjectRelativePath(value); }
            get { return _oemRootPublicKey1; }
        }

        string _oemRootPublicKey2;
        /// <summary>
        /// Public key file 2
        /// </summary>
        [Category("OemRootPublicKey"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string OemRootPublicKey2
        {
            set { _oemRootPublicKey2 = Utility.TryGetProjectRelativePath(value); }
            get { return _oemRootPublicKey2; }
        }

        string _oemRootPublicKey3;
        /// <summary>
        /// Public key file 3
        /// </summary>
        [Category("OemRootPublicKey"), PropertyOrder(4),
        PropertyValueChangedNotice,
        Editor(typeof(KeyFileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string OemRootPublicKey3
        {
            set { _oemRootPublicKey3 = Utility.TryGetProjectRelativePath(value); }
            get { return _oemRootPublicKey3; }
        }

        /// <summary>
        /// Get disable rerewriting
        /// </summary>
        [Category("OemRootPublicKey"), PropertyOrder(10),
        PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanYesNoConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool OemRootPublicKeyDisableRewriting { set; get; }
        #endregion

        #region Set Certificate (for RA8x1)
        /// <summary>
        /// Set Certificate
        /// </summary>
        [Category("Certificate"), CategoryOrder(310),
        PropertyOrder(0), PropertyValueChangedNotice,
        TypeConverter(typeof(BooleanSetNosetConverter)),
        DefaultValue(false), ReadOnly(false)]
        public bool SetCertificate { set; get; }

        /// <summary>
        /// Certificate Verification Method
        /// </summary>
        [Category("Certificate"), CategoryOrder(310),
        PropertyOrder(1), PropertyValueChangedNotice,
        UpdatePropertyGrid,
        DefaultValue(Constants.CertificateVerificationMethodType.Signature), ReadOnly(false)]
        public Constants.CertificateVerificationMethodType CertificateVerificationMethod { set; get; }

        /// <summary>
        /// Code Certificate File
        /// </summary>
        private string _codeCertificateFile;
        /// <summary>
        /// Code certificate path, edited with the standard WinForms FileNameEditor. It is editable
        /// only when SetCertificate is true and display mode is off.
        /// </summary>
        [Category("Certificate"), PropertyOrder(2),
        PropertyValueChangedNotice,
        Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string CodeCertificateFile
        {
            set { _codeCertificateFile = Utility.TryGetProjectRelativePath(value); }
            get { return _codeCertificateFile; }
        }

        /// <summary>
        /// Key Certificate File
        /// </summary>
        private string _keyCertificateFile;
        /// <summary>
        /// On IsRA8 devices this row is visible only in edit mode while
        /// CertificateVerificationMethod is Signature. Switching to another method hides it but
        /// leaves the stored path as it is.
        /// </summary>
        [Category("Certificate"), PropertyOrder(3),
        PropertyValueChangedNotice,
        Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor)),
        DefaultValue(""), ReadOnly(false)]
        public string KeyCertificateFile
        {
            set { _keyCertificateFile = Utility.TryGetProjectRelativePath(value); }
            get { return _keyCertificateFile; }
        }
        #endregion

        #endregion

        #region Warning

        /// <summary>
        /// Show the warning message
        /// </summary>
        /// <param name="type">Type of message</param>
        /// <param name="message">Message title</param>
        internal void ShowWarning(WarningMessageType type, string message)
        {
            // Forwards to the main form's DisplayWarningDialog. Every warning in
            // ProcessPropertyValueChanged passes through here with type
            // NOT_WRITE_UNLOCK_STATUS_WARNING, and the message is a display name, a category or a
            // DLM state name.
            MainForm.Instance.DisplayWarningDialog(type, message);
        }

        #endregion

        #region UpdateBrowsableProperty

        /// <summary>
        /// Update Browsable attribute of inner properties
        /// </summary>
        public void UpdateBrowsableProperty()
        {
            // Device facts are computed once, before the reset pass. isRH850P1x, isSupportAW,
            // isG1E and isG3MG3K each compare the protocol code of ProjectData.Instance.DeviceInfo
            // against fixed TypeCodeRFP values.
            bool isRH850 = (ProjectData.Instance.DeviceType == Constants.DeviceType.DEVTYPE_RH850);
            bool isRH850P1x = (ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RV40F_C);
            bool isRL78_NonG10 = ProjectData.Instance.IsRL78FamilyWithoutG10();
            // This tests the PROT_RL78_C and PROT_RL78_C2 protocols, not
            // DeviceInfo.SupportAccessWindow. It gates AccessWindowControl, read protection, extra
            // option and the debugger-and-serial-program rows.
            bool isSupportAW = (ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RL78_C ||
                    ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RL78_C2);
            bool isSupportBTBLS = ProjectData.Instance.IsSupportBTBLS();
            bool isG1E = ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RL78_D;
            // True for the PROT_RA6TZ or PROT_RA4L1 protocol. It affects only which Security rows
            // appear.
            bool isG3MG3K = (ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RA6TZ ||
                                ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RA4L1);
            // Reset pass: every descriptor is hidden, then made read-only in display mode or
            // writable otherwise. The branches below therefore only switch rows on, and any row
            // that no branch names stays hidden.
            foreach (DynamicPropertyDescriptor d in EnumProperties())
            {
                d.SetBrowsable(false);
                if (!_viewMode)
                {
                    d.SetReadOnly(false);
                }
                else
                {
                    d.SetReadOnly(true);
                }
            }
            //Lockbit
            if (ProjectData.Instance.DeviceInfo.SupportLockbit)
            {
                // Display mode shows the read-only View* mirror instead of the editable Set* flag.
                // The OTP and ICUS groups follow the same pattern.
                if (_viewMode)
                {
                    SetBrowsableProperty("ViewLockbit", true);
                }
                else
                {
                    SetBrowsableProperty("SetLockbit", true);
                }
            }
            //OTP
            if (ProjectData.Instance.DeviceInfo.SupportOTP)
            {
                if (_viewMode)
                {
                    SetBrowsableProperty("ViewOTP", true);
                }
                else
                {
                    SetBrowsableProperty("SetOTP", true);
                }
            }
            //Access window
            if (ProjectData.Instance.DeviceInfo.SupportAccessWindow)
            {
                // SetAccessWindow is shown in both modes. In display mode the range rows appear
                // only if TempData.Instance.DeviceOption.SetAW is set.
                SetBrowsableProperty("SetAccessWindow", true);
                if (!_viewMode || TempData.Instance.DeviceOption.SetAW)
                {
                    SetBrowsableProperty("AccessWindowStartAddress", true);
                    SetBrowsableProperty("AccessWindowEndAddress", true);
                    // The control-type selector is limited to the isSupportAW protocols. The
                    // rewriting-disable row is also offered to devices with
                    // HasGenericAccessWindowProtection.
                    if (isSupportAW)
                    {
                        SetBrowsableProperty("AccessWindowControl", true);
                    }
                    if (isSupportAW || ProjectData.Instance.DeviceInfo.HasGenericAccessWindowProtection)
                    {
                        SetBrowsableProperty("AccessWindowDisableRewriting", true);
                    }
                    // Both queries sort blocks by StartAddress and keep those with SupportAW.
                    // First then picks the lowest and the highest such block, and their Num values
                    // become the grid defaults for the two ends. First throws
                    // InvalidOperationException if no block supports the access window, so a
                    // device reporting SupportAccessWindow needs at least one SupportAW block.
                    var firstBlockHaveAW = (from b in ProjectData.Instance.DeviceInfo.ListBlock
                                            orderby b.StartAddress
                                            where b.SupportAW
                                            select b);

                    var lastBlockHaveAW = (from b in ProjectData.Instance.DeviceInfo.ListBlock
                                            orderby b.StartAddress descending
                                            where b.SupportAW
                                            select b);

                    // For example, SupportAW blocks numbered 4, 5 and 6 at rising addresses give
                    // defaults 4 for the start and 6 for the end.
                    SetPropertyDefaultValue("AccessWindowStartAddress", firstBlockHaveAW.First().Num);
                    SetPropertyDefaultValue("AccessWindowEndAddress", lastBlockHaveAW.First().Num);
                }
            }
            // RF for RH850//RX
            if (isSupportAW)
            {
                // The read-protection switch and range rows appear only in edit mode. The
                // rewriting-disable flag is shown in display mode as well.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetFlashReadProtection", true);
                    SetBrowsableProperty("FlashReadProtectionStartBlock", true);
                    SetBrowsableProperty("FlashReadProtectionEndBlock", true);
                }
                SetBrowsableProperty("FlashReadProtectionDisableRewriting", true);
            }
            //Extra option RX
            if (isSupportAW)
            {
                // Same split as read protection: the switch and value rows appear in edit mode
                // only, the rewriting-disable flag in both modes.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetExtraOption", true);
                    SetBrowsableProperty("ExtraOption", true);
                }
                SetBrowsableProperty("ExtraOptionDisableRewriting", true);
            }

            //OptionByte
            if (isRH850)
            {
                // Option-byte sizes are divided by 4 to get row counts, and integer division drops
                // any remainder. For example, OptionByteSize 32 gives 8 rows, and 30 would give 7.
                int opbtSize = ProjectData.Instance.DeviceInfo.OptionByteSize / 4;
                // In display mode the extended size comes from TempData.Instance.OpbtExSize; in
                // edit mode it comes from the device's OptionByteExSize.
                int opbtExSize = ((_viewMode) ? TempData.Instance.OpbtExSize
                    : ProjectData.Instance.DeviceInfo.OptionByteExSize) / 4;

                if (!_viewMode)
                {
                    // SetOptionByte is offered only when at least one OPBT row will be visible.
                    // EnableSetOptionByteEx is offered only when extended rows exist.
                    if (opbtSize + opbtExSize > 0)
                        SetBrowsableProperty("SetOptionByte", true);

                    if (opbtExSize > 0)
                        SetBrowsableProperty("EnableSetOptionByteEx", true);
                }

                // Base rows fill upward from OPBT0. For example, opbtSize 8 shows OPBT0 to OPBT7.
                for (int i = 0; i < opbtSize; i++)
                    SetBrowsableProperty(string.Format("OPBT{0}", i), true);

                // Extended rows always start at OPBT8, whatever opbtSize is. For example,
                // opbtExSize 2 shows OPBT8 and OPBT9.
                for (int i = 0; i < opbtExSize; i++)
                    SetBrowsableProperty(string.Format("OPBT{0}", 8 + i), true);

                // This runs after both loops, so for support_icus devices OPBT8, OPBT10 and OPBT11
                // stay hidden even when the extended count would have shown them.
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.support_icus)
                {
                    SetBrowsableProperty("OPBT8", false);
                    SetBrowsableProperty("OPBT10", false);
                    SetBrowsableProperty("OPBT11", false);
                }
            }
            //ICUS
            if (ProjectData.Instance.DeviceInfo.DeviceInfo.support_icus)
            {
                // Same View/Set swap as Lockbit and OTP, keyed on the device's support_icus flag.
                if (_viewMode)
                {
                    SetBrowsableProperty("ViewICUS", true);
                }
                else
                {
                    SetBrowsableProperty("SetICUS", true);
                }
            }

            //DLM
            if (ProjectData.Instance.DeviceInfo.HasTrustZoneType1)
            {
                // HasTrustZoneType1 and HasTrustZoneType2 are handled as alternatives through
                // else-if. If a device reported both, only the type 1 rows would appear.
                if (!_viewMode)
                {
                    SetBrowsableProperty("DLM_SetOption", true);
                }
                SetBrowsableProperty("DLM_TargetState", true);
                // The type 1 branch registers SSD as the default DLM target state, and the type 2
                // branch registers OEM_PL2.
                SetPropertyDefaultValue("DLM_TargetState", Constants.DlmStateType.SSD);

                if (!_viewMode)
                {
                    // Enable Set DLM Keys
                    SetBrowsableProperty("SetDLMKeys", true);
                    // IsOnlySupportsDirectKeyInput swaps the three key-file rows for their *_Hex
                    // counterparts. ProcessPropertyValueChanged sizes those hex values with
                    // DeviceInfo.InputEncryptedKeySize.
                    if (ProjectData.Instance.DeviceInfo.IsOnlySupportsDirectKeyInput)
                    {
                        SetBrowsableProperty("DLMK_SECDBG_Hex", true);
                        SetBrowsableProperty("DLMK_NONSECDBG_Hex", true);
                        SetBrowsableProperty("DLMK_RMA_Hex", true);
                    }
                    else
                    {
                        SetBrowsableProperty("DLMK_SECDBG", true);
                        SetBrowsableProperty("DLMK_NONSECDBG", true);
                        SetBrowsableProperty("DLMK_RMA", true);
                    }
                }
                // Only the Boundary switch and RPD rows are enabled here. UpdateProperties later
                // makes the numeric B_* counts visible, depending on B_UseRpdFile and the device's
                // memories.
                if (!_viewMode)
                {
                    // Enable Set Boundary
                    SetBrowsableProperty("B_SetOption", true);
                    SetBrowsableProperty("B_UseRpdFile", true);
                    SetBrowsableProperty("B_ReadRpdFile", true);
                }
            }
            else if (ProjectData.Instance.DeviceInfo.HasTrustZoneType2)
            {
                if (!_viewMode)
                {
                    SetBrowsableProperty("DLM_SetOption", true);
                }
                SetBrowsableProperty("DLM_TargetState", true);
                SetPropertyDefaultValue("DLM_TargetState", Constants.DlmStateType.OEM_PL2);

                if (!_viewMode)
                {
                    // Enable Set DLM Keys
                    SetBrowsableProperty("SetDLMKeys", true);
                    SetBrowsableProperty("DLMK_AL2", true);
                    SetBrowsableProperty("DLMK_AL1", true);
                    SetBrowsableProperty("DLMK_RMA", true);
                }
                if (!_viewMode)
                {
                    // Enable Set Boundary
                    SetBrowsableProperty("B_SetOption", true);
                    SetBrowsableProperty("B_UseRpdFile", true);
                    SetBrowsableProperty("B_ReadRpdFile", true);
                }
                // The anti-rollback switch appears only in edit mode. Its two value rows are shown
                // in both modes and locked by UpdateProperties.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetAntiRollbackConfig", true);
                }
                SetBrowsableProperty("AntiRollbackARCLS", true);
                SetBrowsableProperty("AntiRollbackARCCS", true);

                // Lock-bit option rows are limited to IsRA8x1 within the type 2 branch.
                // LockBitOption itself also shows in display mode.
                if (ProjectData.Instance.DeviceInfo.IsRA8x1)
                {
                    if (!_viewMode)
                    {
                        SetBrowsableProperty("SetLockBitOption", true);
                    }
                    SetBrowsableProperty("LockBitOption", true);
                }

                // IsRA8x1 devices get a single public-key row plus the rewriting-disable flag.
                // Other type 2 devices get four key rows and no rewriting-disable row, all in edit
                // mode only.
                if (ProjectData.Instance.DeviceInfo.IsRA8x1)
                {
                    if (!_viewMode)
                    {
                        SetBrowsableProperty("SetOemRootPublicKey", true);
                        SetBrowsableProperty("OemRootPublicKey0", true);
                        SetBrowsableProperty("OemRootPublicKeyDisableRewriting", true);
                    }
                }
                else
                {
                    if (!_viewMode)
                    {
                        SetBrowsableProperty("SetOemRootPublicKey", true);
                        SetBrowsableProperty("OemRootPublicKey0", true);
                        SetBrowsableProperty("OemRootPublicKey1", true);
                        SetBrowsableProperty("OemRootPublicKey2", true);
                        SetBrowsableProperty("OemRootPublicKey3", true);
                    }
                }

                // All four certificate rows are enabled in edit mode. UpdateProperties may hide
                // KeyCertificateFile again on IsRA8 devices.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetCertificate", true);
                    SetBrowsableProperty("CertificateVerificationMethod", true);
                    SetBrowsableProperty("CodeCertificateFile", true);
                    SetBrowsableProperty("KeyCertificateFile", true);
                }
            }

            //Security for RH850
            if (isRH850 | isRL78_NonG10 | isG3MG3K | ProjectData.Instance.DeviceInfo.IsRA8 | ProjectData.Instance.DeviceInfo.IsRCarW1x)
            {
                // The enclosing test joins its bools with the non-short-circuit | operator. For
                // bools this gives the same result as ||, though every operand is evaluated.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetSecurity", true);
                }
                // IDCodeAuthen appears for RH850 device types or isSupportAW protocols, except on
                // the PROT_RV40F_C protocol.
                if (!isRH850P1x && (isRH850 | isSupportAW))
                {
                    SetBrowsableProperty("IDCodeAuthen", true);
                }
                // DisableInitializeCmd is limited to isG3MG3K, IsRA8 and IsRCarW1x devices.
                if (isG3MG3K | ProjectData.Instance.DeviceInfo.IsRA8 | ProjectData.Instance.DeviceInfo.IsRCarW1x)
                {
                    SetBrowsableProperty("DisableInitializeCmd", true);
                }
                // The three authentication and lock-boot rows are specific to IsRA8 devices.
                // UpdateProperties locks them with the other SetSecurity rows.
                if (ProjectData.Instance.DeviceInfo.IsRA8)
                {
                    SetBrowsableProperty("DisableAuthenticationAL2", true);
                    SetBrowsableProperty("DisableAuthenticationAL1", true);
                    SetBrowsableProperty("DisableLockBootTransition", true);
                }
            }
            //Security for RL78,RH850
            if (isRH850 | isRL78_NonG10)
            {
                // The erase and program disables are shared by RH850 device types and
                // isRL78_NonG10 devices. The read disable is RH850-only, while the boot-program
                // disable and BTBLS rows are limited to isRL78_NonG10.
                SetBrowsableProperty("DisableEraseCmd", true);
                SetBrowsableProperty("DisableProgramCmd", true);

                if (isRH850)
                {
                    SetBrowsableProperty("DisableReadCmd", true);
                }
                if (isRL78_NonG10)
                {
                    // BTBLS rows additionally require IsSupportBTBLS. SetBTBLS is hidden in
                    // display mode, while BTBLS and its rewriting flag stay visible.
                    if (isSupportBTBLS)
                    {
                        if (!_viewMode)
                        {
                            SetBrowsableProperty("SetBTBLS", true);
                        }
                        SetBrowsableProperty("BTBLS", true);
                        SetBrowsableProperty("BTBLSDisableRewriting", true);
                    }
                    SetBrowsableProperty("DisableBootProgram", true);
                }
            }
            //Security for G1D
            if (isG1E)
            {
                // DisableTestMode is shown only for the PROT_RL78_D protocol.
                SetBrowsableProperty("DisableTestMode", true);
            }
            //CpuFlags
            if (ProjectData.Instance.DeviceInfo.IsRA8x2)
            {
                // CPU-flag rows are limited to IsRA8x2 devices, and the switch is hidden in
                // display mode.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetCpuFlags", true);
                }
                SetBrowsableProperty("CpuFlagChangeMasterCpuFrom0To1", true);
                SetBrowsableProperty("CpuFlagDisableSecurityExtensionForCpu1", true);
            }
            //SipFlash
            if (ProjectData.Instance.HasSipFlash())
            {
                // SIP-Flash rows follow ProjectData.Instance.HasSipFlash(). The switch is
                // edit-mode only, while the three value rows show in both modes.
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetSipFlash", true);
                }
                SetBrowsableProperty("SipFlashOtpArray", true);
                SetBrowsableProperty("SipFlashStatusReg", true);
                SetBrowsableProperty("SipFlashPMR", true);
            }

            //ID code for RH850
            if (isRH850)
            {
                if (!_viewMode)
                {
                    SetBrowsableProperty("SetSecurityCode", true);
                }
                // IDCode and the two password rows appear only when their sizes are positive. The
                // same IDSize and PasswordSize are passed to GetClampedHexString in
                // ProcessPropertyValueChanged.
                if (ProjectData.Instance.DeviceInfo.IDSize > 0)
                {
                    SetBrowsableProperty("IDCode", true);
                }
                if (ProjectData.Instance.DeviceInfo.PasswordSize > 0)
                {
                    SetBrowsableProperty("CodeFlashPassword", true);
                    SetBrowsableProperty("DataFlashPassword", true);
                }
            }

            //Serial program disable for RH850
            if (isRH850)
            {
                // RH850 device types show DisableSerialProgramInfo in display mode and
                // SetDisableSerialProgram in edit mode.
                if (_viewMode)
                {
                    SetBrowsableProperty("DisableSerialProgramInfo", true);
                }
                else
                {
                    SetBrowsableProperty("SetDisableSerialProgram", true);
                }
            }

            //Serial program disable for RX
            if (isSupportAW)
            {
                // isSupportAW protocols use the debugger-and-serial-program names, which read and
                // write the same underlying values.
                if (_viewMode)
                {
                    SetBrowsableProperty("DisableDebuggerAndSerialProgramInfo", true);
                }
                else
                {
                    SetBrowsableProperty("SetDisableDebuggerAndSerialProgram", true);
                }
            }

            // UpdateProperties must run after the visibility pass. It adds read-only state from
            // the master flags and overrides some visibility (the boundary counts, the RV40F_A/B
            // security rows and KeyCertificateFile). The grid is refreshed last so it redraws with
            // the final descriptor state.
            UpdateProperties();

            // Refresh property grid
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Looks up a block by its Num in DeviceInfo.ListBlock and returns its StartAddress. First
        /// throws InvalidOperationException when no block has that number, and the access-window
        /// setters catch it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private uint GetBlockStartAddress(int blockNum)
        {
            return ProjectData.Instance.DeviceInfo.ListBlock.First(s => s.Num == blockNum).StartAddress;
        }

        /// <summary>
        /// Update Read only attribute of property
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        public void UpdateReadOnlyProperty(string propertyName)
        {
            // Recomputes every dependent read-only and visibility setting through
            // UpdateProperties, whichever property is named.
            UpdateProperties();
        }

        #endregion UpdateBrowsableProperty
        
        #region ProcessPropertyValueChanged

        /// <summary>
        /// Process some Property Value Changed event to override actual behavior of class. 
        /// </summary>
        /// <param name="descriptor">Descriptor of property</param>
        /// <param name="component">Component</param>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        public void ProcessPropertyValueChanged(DynamicPropertyDescriptor descriptor, object component, object oldValue, object newValue)
        {
            #region Check hex value
            // Only string values enter this block. Each branch writes back with SetValueDirect
            // either the normalised text or oldValue, so an entry rejected by a check quietly
            // reverts to the previous value.
            if (newValue is String)
            {
                string newString = newValue as string;
                // All sixteen option-byte rows share one rule: text that passes IsHexString goes
                // through GetClampedHexString with 4, and anything else restores the previous
                // value.
                if ((new string[] { "OPBT0", "OPBT1", "OPBT2", "OPBT3",
                                    "OPBT4", "OPBT5", "OPBT6", "OPBT7",
                                    "OPBT8", "OPBT9", "OPBT10", "OPBT11",
                                    "OPBT12", "OPBT13", "OPBT14", "OPBT15"}.Contains(descriptor.Name))
                )
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(4));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // IDCode uses the same rule but takes its size argument from DeviceInfo.IDSize,
                // the value that also decides whether the row is shown.
                if (new string[] { "IDCode" }.Contains(descriptor.Name))
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(ProjectData.Instance.DeviceInfo.IDSize));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // Both password rows take their size argument from DeviceInfo.PasswordSize.
                if (new string[] { "CodeFlashPassword", "DataFlashPassword" }.Contains(descriptor.Name))
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(ProjectData.Instance.DeviceInfo.PasswordSize));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // Boundary counts are decimal, not hex. int.TryParse accepts text such as "12" or
                // " -3" but rejects "0x10", "1.5" or numbers beyond the int range, and those
                // restore the old value. Parsed numbers pass through Utility.Clamp with bounds 0
                // and 65535 and are stored back as text.
                if (new string[] { "B_CFS", "B_CFNSC", "B_DFS", "B_SRS",
                                    "B_SFS", "B_SRNSC", "B_DSA"}.Contains(descriptor.Name))
                {
                    int count;
                    if (int.TryParse(newString, out count))
                        descriptor.SetValueDirect(component, Utility.Clamp(count, 0, 65535).ToString())
                        ;
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // ExtraOption passes 13 to GetClampedHexString.
                if (descriptor.Name == "ExtraOption")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(13));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // BTBLS uses GetClampedHexStringLeftFill with 1 and no fill character, unlike the
                // SIP-Flash registers below, which pass '0' or 'F'.
                if (descriptor.Name == "BTBLS")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexStringLeftFill(1));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // Both anti-rollback rows pass 2 to GetClampedHexString.
                if (descriptor.Name == "AntiRollbackARCLS" || descriptor.Name == "AntiRollbackARCCS")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(2));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // LockBitOption passes 18 to GetClampedHexString.
                if (descriptor.Name == "LockBitOption")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(18));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                if (new string[] { "DLMK_SECDBG_Hex", "DLMK_NONSECDBG_Hex", "DLMK_RMA_Hex"}.Contains(descriptor.Name)) {
                    // Blank input is checked first, so clearing the field stores an empty string
                    // instead of going on to the hex test and reverting. Non-blank hex is sized by
                    // DeviceInfo.InputEncryptedKeySize.
                    if (newString.IsNullOrWhiteSpace())
                        descriptor.SetValueDirect(component, "");
                    else if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(ProjectData.Instance.DeviceInfo.InputEncryptedKeySize));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                // The SIP-Flash OTP array passes 65 to GetClampedHexString.
                if (descriptor.Name == "SipFlashOtpArray")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexString(65));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                if (descriptor.Name == "SipFlashStatusReg")
                {
                    // The status register is left-filled with '0' and the protection/mode register
                    // with 'F'; their default strings consist only of those characters.
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexStringLeftFill(1, '0'));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
                if (descriptor.Name == "SipFlashPMR")
                {
                    if (newString.IsHexString())
                        descriptor.SetValueDirect(component, newString.GetClampedHexStringLeftFill(1, 'F'));
                    else
                        descriptor.SetValueDirect(component, oldValue);
                }
            }
            #endregion

            #region Show warning
            // Boolean changes warn only when a flag is switched on; clearing a flag never shows a
            // dialog.
            if (newValue is bool)
            {
                bool isSet = (bool)newValue;
                // No name appears both in the generic lists and in the specific checks below, so a
                // single change shows at most one dialog.
                if (isSet == true)
                {
                    // Warning: Write shall be executed only for changing from the data programed to the SPPEN verified status to locked status.
                    if (new string[] { "SetDisableSerialProgram", "SetDisableDebuggerAndSerialProgram",
                    "DisableBootProgram", "DisableInitializeCmd", "DisableEraseCmd",
                    "DisableAuthenticationAL2", "DisableAuthenticationAL1", "DisableLockBootTransition",
                    "ExtraOptionDisableRewriting", "OemRootPublicKeyDisableRewriting",
                    "CpuFlagChangeMasterCpuFrom0To1", "CpuFlagDisableSecurityExtensionForCpu1"
                    }.Contains(descriptor.Name))
                    {
                        // Flags on this list name the warning after the row's DisplayName.
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, descriptor.DisplayName);
                    }
                    // Warning: Once programmed to OTP area, cannot be writable again.
                    else if (new string[] { "SetOTP", "SetICUS", "SetAntiRollbackConfig", "SetLockBitOption",}.Contains(descriptor.Name))
                    {
                        // The OTP-style master flags name the warning after the row's Category
                        // instead of the row itself.
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, descriptor.Category);
                    }

                    // Specific warning
                    if (descriptor.Name == "IDCodeAuthen" && ProjectData.Instance.IsRL78_C())
                    {
                        // IDCodeAuthen warns only when ProjectData.Instance.IsRL78_C() is true. On
                        // other devices, enabling it shows no dialog.
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, descriptor.DisplayName);
                    }
                    else if (descriptor.Name == "AccessWindowDisableRewriting" && ProjectData.Instance.IsRX())
                    {
                        // AccessWindowDisableRewriting warns only for IsRX devices.
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, descriptor.DisplayName);
                    }
                    else if (descriptor.Name == "SetOemRootPublicKey" && ProjectData.Instance.DeviceInfo.IsRA8x2)
                    {
                        // SetOemRootPublicKey warns, by category, only for IsRA8x2 devices.
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, descriptor.Category);
                    }
                }
            }
            if (newValue is Constants.DlmStateType)
            {
                Constants.DlmStateType state = (Constants.DlmStateType)newValue;
                // Only DLM_TargetState carries this enum type among the checked names. Just the
                // LCK_DBG and LCK_BOOT states warn, with the enum name from ToString as the
                // message.
                if (descriptor.Name == "DLM_TargetState")
                {
                    // Warning: When setting, read of the memory data and the forward transition of the DLM state are disabled.
                    if (state == Constants.DlmStateType.LCK_DBG || state == Constants.DlmStateType.LCK_BOOT)
                    {
                        ShowWarning(WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, state.ToString());
                    }
                }
            }
            #endregion

            // Runs after the normalisation and warnings, so a newly set master flag immediately
            // unlocks its dependent rows.
            UpdateProperties();
        }
        #endregion ProcessPropertyValueChanged

        #region UpdateProperties

        /// <summary>
        /// Update readonly/browsable value base on dependency
        /// </summary>
        public void UpdateProperties()
        {
            // isRH850P1x affects only IDCodeAuthen below, and enableSetDeviceSecurity gates the
            // SetSecurity-to-BTBLS coupling. Both are read fresh from ProjectData on each call.
            bool isRH850P1x = ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RV40F_C;
            bool enableSetDeviceSecurity = ProjectData.Instance.IsSupportBTBLS();

            // OptionByte
            SetReadOnlyProperty("OPBT0", _viewMode || !SetOptionByte);
            // Each OPBT row is editable only with display mode off and SetOptionByte set. OPBT8 to
            // OPBT15 also need EnableSetOptionByteEx, so SetOptionByte true with
            // EnableSetOptionByteEx false unlocks OPBT0 to OPBT7 only.
            SetReadOnlyProperty("OPBT1", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT2", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT3", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT4", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT5", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT6", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT7", _viewMode || !SetOptionByte);
            SetReadOnlyProperty("OPBT8", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT9", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT10", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT11", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT12", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT13", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT14", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);
            SetReadOnlyProperty("OPBT15", _viewMode || !SetOptionByte || !EnableSetOptionByteEx);

            // Security
            SetReadOnlyProperty("IDCodeAuthen", _viewMode || !SetSecurity || isRH850P1x);
            // Every security disable row follows SetSecurity. IDCodeAuthen, set on the line
            // before, also stays locked for the RV40F_C protocol.
            SetReadOnlyProperty("DisableEraseCmd", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableInitializeCmd", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableProgramCmd", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableReadCmd", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableBootProgram", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableTestMode", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableAuthenticationAL2", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableAuthenticationAL1", _viewMode || !SetSecurity);
            SetReadOnlyProperty("DisableLockBootTransition", _viewMode || !SetSecurity);
            // For the RV40F_A and RV40F_B protocols, enabling IDCodeAuthen hides the erase,
            // program and read disable rows, locks SetSecurityCode and copies SetSecurity into it.
            // Turning IDCodeAuthen off shows the rows again and unlocks SetSecurityCode, but
            // leaves the copied value.
            if (ProjectData.Instance.DeviceType == Constants.DeviceType.DEVTYPE_RH850)
            {
                //ID code
                if (ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RV40F_A ||
                        ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == TypeCodeRFP.PROT_RV40F_B)
                {
                    SetBrowsableProperty("DisableEraseCmd", !IDCodeAuthen);
                    SetBrowsableProperty("DisableProgramCmd", !IDCodeAuthen);
                    SetBrowsableProperty("DisableReadCmd", !IDCodeAuthen);
                    SetReadOnlyProperty("SetSecurityCode", _viewMode || IDCodeAuthen);
                    if (IDCodeAuthen)
                        SetSecurityCode = SetSecurity;
                }
            }

            // BTBLS
            if (enableSetDeviceSecurity)
            {
                // With IsSupportBTBLS, a set SetSecurity forces SetBTBLS on and locks it. Clearing
                // SetSecurity only unlocks SetBTBLS, whose value stays true until the user changes
                // it.
                if (SetSecurity)
                {
                    SetBTBLS = SetSecurity;
                    SetReadOnlyProperty("SetBTBLS", true);
                }
                else
                {
                    SetReadOnlyProperty("SetBTBLS", false);
                }
                // In edit mode an enabled SetBTBLS forces BTBLSDisableRewriting to true. That row
                // is always read-only, so it cannot be cleared by hand while SetBTBLS stays on.
                if (SetBTBLS && ! _viewMode) BTBLSDisableRewriting = true;
            }
            // This reads SetBTBLS after the coupling above may have changed it, so BTBLS unlocks
            // in the same pass in which SetSecurity forces SetBTBLS on.
            SetReadOnlyProperty("BTBLS", _viewMode || !SetBTBLS);
            SetReadOnlyProperty("BTBLSDisableRewriting", true);

            // CpuFlags
            SetReadOnlyProperty("CpuFlagChangeMasterCpuFrom0To1", _viewMode || !SetCpuFlags);
            // Both CPU-flag rows follow SetCpuFlags.
            SetReadOnlyProperty("CpuFlagDisableSecurityExtensionForCpu1", _viewMode || !SetCpuFlags);

            // SipFlash
            SetReadOnlyProperty("SipFlashOtpArray", _viewMode || !SetSipFlash);
            // All three SIP-Flash value rows follow SetSipFlash.
            SetReadOnlyProperty("SipFlashStatusReg", _viewMode || !SetSipFlash);
            SetReadOnlyProperty("SipFlashPMR", _viewMode || !SetSipFlash);

            // Unique ID Code
            SetReadOnlyProperty("IDCode", _viewMode || !SetSecurityCode);
            // The ID code and password rows follow SetSecurityCode, which for RV40F_A/B protocols
            // may hold the copy of SetSecurity made above.
            SetReadOnlyProperty("CodeFlashPassword", _viewMode || !SetSecurityCode);
            SetReadOnlyProperty("DataFlashPassword", _viewMode || !SetSecurityCode);

            //Access Window
            SetReadOnlyProperty("AccessWindowStartAddress", _viewMode || !SetAccessWindow);
            // The range, control and rewriting rows all follow SetAccessWindow. The range setters
            // can still change the other end when edited.
            SetReadOnlyProperty("AccessWindowEndAddress", _viewMode || !SetAccessWindow);
            SetReadOnlyProperty("AccessWindowControl", _viewMode || !SetAccessWindow);
            SetReadOnlyProperty("AccessWindowDisableRewriting", _viewMode || !SetAccessWindow);

            //RF
            SetReadOnlyProperty("FlashReadProtectionStartBlock", _viewMode || !SetFlashReadProtection);
            // The read-protection rows follow SetFlashReadProtection, and the -1 pairing in the
            // setters applies whenever they are editable.
            SetReadOnlyProperty("FlashReadProtectionEndBlock", _viewMode || !SetFlashReadProtection);
            SetReadOnlyProperty("FlashReadProtectionDisableRewriting", _viewMode || !SetFlashReadProtection);

            //Option Value
            SetReadOnlyProperty("ExtraOption", _viewMode || !SetExtraOption);
            // Both extra-option value rows follow SetExtraOption.
            SetReadOnlyProperty("ExtraOptionDisableRewriting", _viewMode || !SetExtraOption);

            // DLM
            SetReadOnlyProperty("DLM_TargetState", _viewMode || !DLM_SetOption);
            // DLM_TargetState follows DLM_SetOption, while every key row, whether file or hex,
            // follows SetDLMKeys.
            SetReadOnlyProperty("DLMK_SECDBG", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_SECDBG_Hex", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_NONSECDBG", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_NONSECDBG_Hex", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_AL2", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_AL1", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_RMA", _viewMode || !SetDLMKeys);
            SetReadOnlyProperty("DLMK_RMA_Hex", _viewMode || !SetDLMKeys);

            // Boundary
            SetReadOnlyProperty("B_UseRpdFile", _viewMode || !B_SetOption);
            // B_ReadRpdFile is the only Boundary row keyed on B_UseRpdFile rather than
            // B_SetOption. Since B_UseRpdFile itself locks without B_SetOption, a B_UseRpdFile
            // left true keeps the path editable even with B_SetOption off.
            SetReadOnlyProperty("B_ReadRpdFile", _viewMode || !B_UseRpdFile);
            SetReadOnlyProperty("B_CFS", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_CFNSC", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_DFS", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_SRS", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_SFS", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_SRNSC", _viewMode || !B_SetOption);
            SetReadOnlyProperty("B_DSA", _viewMode || !B_SetOption);
            // For type 1 devices the RPD path and the numeric counts exclude each other: turning
            // B_UseRpdFile on hides every count. B_SFS is always hidden, so the shared value
            // appears as B_SRS, and B_DSA appears only on IsRCarW1x.
            if (ProjectData.Instance.DeviceInfo.HasTrustZoneType1)
            {
                SetBrowsableProperty("B_ReadRpdFile", B_UseRpdFile);
                SetBrowsableProperty("B_CFS", !B_UseRpdFile);
                SetBrowsableProperty("B_CFNSC", !B_UseRpdFile);
                SetBrowsableProperty("B_DFS", !B_UseRpdFile);
                SetBrowsableProperty("B_SRS", !B_UseRpdFile);
                SetBrowsableProperty("B_SFS", false);
                SetBrowsableProperty("B_SRNSC", !B_UseRpdFile);
                SetBrowsableProperty("B_DSA", !B_UseRpdFile && ProjectData.Instance.DeviceInfo.IsRCarW1x);
            }
            else if (ProjectData.Instance.DeviceInfo.HasTrustZoneType2)
            {
                // Type 2 devices show only B_CFS, B_DFS when the device has data flash, and B_SFS
                // when it has SIP-Flash. The shared b_srs_sfs value therefore appears as B_SFS
                // here.
                SetBrowsableProperty("B_ReadRpdFile", B_UseRpdFile);
                SetBrowsableProperty("B_CFS", !B_UseRpdFile);
                SetBrowsableProperty("B_CFNSC", false);
                SetBrowsableProperty("B_DFS", !B_UseRpdFile && ProjectData.Instance.HasDataFlash());
                SetBrowsableProperty("B_SRS", false);
                SetBrowsableProperty("B_SFS", !B_UseRpdFile && ProjectData.Instance.HasSipFlash());
                SetBrowsableProperty("B_SRNSC", false);
                SetBrowsableProperty("B_DSA", false);
            }

            // Root public key
            SetReadOnlyProperty("OemRootPublicKey0", _viewMode || !SetOemRootPublicKey);
            // All four key rows and the rewriting flag follow SetOemRootPublicKey, whichever of
            // them UpdateBrowsableProperty made visible.
            SetReadOnlyProperty("OemRootPublicKey1", _viewMode || !SetOemRootPublicKey);
            SetReadOnlyProperty("OemRootPublicKey2", _viewMode || !SetOemRootPublicKey);
            SetReadOnlyProperty("OemRootPublicKey3", _viewMode || !SetOemRootPublicKey);
            SetReadOnlyProperty("OemRootPublicKeyDisableRewriting", _viewMode || !SetOemRootPublicKey);

            // Certificate
            SetReadOnlyProperty("CertificateVerificationMethod", _viewMode || !SetCertificate);
            // The verification method and both file rows follow SetCertificate.
            SetReadOnlyProperty("CodeCertificateFile", _viewMode || !SetCertificate);
            SetReadOnlyProperty("KeyCertificateFile", _viewMode || !SetCertificate);
            if (ProjectData.Instance.DeviceInfo.IsRA8)
            {
                // This also hides the row in display mode. For example, display mode gives hidden,
                // edit mode with Signature gives visible, and edit mode with any other method
                // gives hidden.
                SetBrowsableProperty("KeyCertificateFile", !_viewMode && (CertificateVerificationMethod == Constants.CertificateVerificationMethodType.Signature));
            }

            // Anti-Rollback
            SetReadOnlyProperty("AntiRollbackARCLS", _viewMode || !SetAntiRollbackConfig);
            // The anti-rollback values follow SetAntiRollbackConfig, and LockBitOption, handled
            // last, follows SetLockBitOption in the same way.
            SetReadOnlyProperty("AntiRollbackARCCS", _viewMode || !SetAntiRollbackConfig);

            // Lifecycle management
            SetReadOnlyProperty("LockBitOption", _viewMode || !SetLockBitOption);
        }

        #endregion UpdateProperties

    }
}
