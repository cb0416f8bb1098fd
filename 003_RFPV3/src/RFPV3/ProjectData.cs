/*
 * Holds every setting of one flash-programming project in nested per-tab objects, together with
 * the device description those settings are checked against. A single shared object is created on
 * first use of Instance. Each nested object has an Initialize that restores its defaults, and the
 * outer Initialize calls all of them in turn. Backup copies the shared object into a second static
 * copy. IsModified then serializes both copies to XML and compares the text. The device predicates
 * near the end read the protocol code and DeviceType to decide which operations and options the
 * rest of the program offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RFPV3
{
    public class ProjectData
    {

        #region Member Property

        /// <summary>
        /// Initialize sets this to false, and no code in this class sets it to true.
        /// </summary>
        public bool IsLoaded;

        /// <summary>
        /// IsModified compares this path, ParameterFile and DeviceKey as plain strings before it
        /// builds any XML, so a change to any of the three counts as a modification at once.
        /// </summary>
        public string ProjectFile;

        public string ParameterFile;

        public string DeviceKey;

        /// <summary>
        /// Initialize resets this to DEVTYPE_RH850. The family predicates such as IsRL78Family,
        /// IsRX and IsRCarU test this value, while the others test the protocol code in DeviceInfo.
        /// </summary>
        public Constants.DeviceType DeviceType;

        /// <summary>
        /// Holds one program file entry: its path, its load address and the file type found for it.
        /// ToString joins the three with slashes and prints the address as eight upper-case hex
        /// digits, so type X, path "a.hex" and address 0x1000 give "X/a.hex/00001000".
        /// </summary>
        [Serializable]
        public class ProgramFileInfo
        {
            /// <summary>
            /// Starts as an empty string rather than null, so an entry made with the parameterless
            /// constructor still has a string path.
            /// </summary>
            public string FilePath = "";

            public uint Address;

            public RfpFileType FileType;

            public ProgramFileInfo()
            {
            }

            public ProgramFileInfo(string filePath, uint address, RfpFileType fileType)
            {
                FilePath = filePath;
                Address = address;
                FileType = fileType;
            }

            public override string ToString()
            {
                return $"{FileType}/{FilePath}/{Address:X8}";
            }
        }

        /// <summary>
        /// Holds the list of program files and the endian choice. The flags derived from the file
        /// types are recomputed on every read, so they always match the current list.
        /// </summary>
        [Serializable]
        public class OperationTabData
        {
            public Constants.EndianType Endian;
            public List<ProgramFileInfo> ProgramFiles { get; set; } = new List<ProgramFileInfo>();

            /// <summary>
            /// Asks Flash.Instance for the type of each file again and stores it only when the call
            /// returns true. A file whose type cannot be found keeps its earlier type instead of
            /// being cleared.
            /// </summary>
            public void ReloadProgramFilesType()
            {
                foreach (var file in ProgramFiles)
                {
                    RfpFileType newFileType;
                    if (Flash.Instance.GetProgramFileType(file.FilePath, out newFileType,true))
                    {
                        file.FileType = newFileType;
                    }
                }
            }

            /// <summary>
            /// Sets one flag for each category in which at least one file falls. For example, an
            /// image file plus an encrypted file give IMAGE | ENCRYPT. An empty list gives NONE.
            /// </summary>
            public Constants.SelectedFileMode ProgramFileMode
            {
                get
                {
                    var fileMode = Constants.SelectedFileMode.NONE;
                    if (ProgramFiles.Any(s => s.FileType.IsImageFileType()))
                    {
                        fileMode |= Constants.SelectedFileMode.IMAGE;
                    }
                    if (ProgramFiles.Any(s => s.FileType.IsSecureFactoryFileType()))
                    {
                        fileMode |= Constants.SelectedFileMode.SECURE;
                    }
                    if (ProgramFiles.Any(s => s.FileType.IsEncryptedFileType()))
                    {
                        fileMode |= Constants.SelectedFileMode.ENCRYPT;
                    }
                    return fileMode;
                }
            }

            public OperationTabData()
            {
                Initialize();
            }

            /// <summary>
            /// Clears the existing list in place rather than replacing it, so any other code that
            /// holds a reference to ProgramFiles sees the list empty.
            /// </summary>
            public void Initialize()
            {
                Endian = Constants.EndianType.RFLG_ENDIAN_LITTLE;
                ProgramFiles.Clear();
            }

          
            /// <summary>
            /// Rebuilds ProgramFileMode on each read, which scans the whole file list, and then
            /// tests only the IMAGE bit.
            /// </summary>
            public bool IsImageFileSelected
            {
                get
                {
                    return ProgramFileMode.HasFlag(Constants.SelectedFileMode.IMAGE);
                }
            }

            public bool IsSecureFileSelected
            {
                get
                {
                    return ProgramFileMode.HasFlag(Constants.SelectedFileMode.SECURE);
                }
            }
        }

        /// <summary>
        /// Holds the program, erase and verify options and the list of operations to run. The
        /// comments in Initialize record the defaults.
        /// </summary>
        [Serializable]
        public class OperationSettingTabData
        {
            public bool FillCode;
            public bool FillData;
            public bool EraseBeforeProram;
            public Constants.VerifyOptionType VerifyOption;
            public bool AreaOverError;
            public bool SkipIDCodeVerify; // for R850 8bit
            public bool CreateAndWriteHeaders; // for RA
            public bool UseRangeSum;

            public Constants.EraseOptionType EraseOption; // for RX, RH850
            public Constants.ChecksumOptionType ChecksumOption; // for DA_Protocol

            public List<Constants.OperationType> ListOperation;

            /// <summary>
            /// The list is created before Initialize runs, because Initialize calls Clear on it and
            /// would throw on a null list.
            /// </summary>
            public OperationSettingTabData()
            {
                ListOperation = new List<Constants.OperationType>();
                Initialize();
            }

            public void Initialize()
            {
                FillCode = false; // ブランクエリアにFFhを0で埋める
                FillData = false; // ブランクエリアにFFhを0で埋める
                EraseBeforeProram = false; // プログラムの前にフラッシュメモリを消去する
                AreaOverError = true;
                VerifyOption = Constants.VerifyOptionType.VerifyOPT_ReadCommand;
                EraseOption = Constants.EraseOptionType.EraseBlock;
                ChecksumOption = Constants.ChecksumOptionType.SUMTYPE_ADD32;
                SkipIDCodeVerify = false;
                CreateAndWriteHeaders = true;
                UseRangeSum = false;

                // Clearing leaves no operation selected after a reset. ProgramFileRequired is then
                // false unless the SVR file mode alone requires a file.
                ListOperation.Clear();
            }
        }

        /// <summary>
        /// Holds five lists of block numbers, one for each per-block setting. Initialize only
        /// clears them, so an empty list means no block is selected for that setting.
        /// </summary>
        [Serializable]
        public class BlockSettingTabData
        {
            public List<Int32> ListErase;
            public List<Int32> ListPV;
            public List<Int32> ListLockbit; // for RL
            public List<Int32> ListOTP;
            public List<Int32> ListAW;

            /// <summary>
            /// All five lists are allocated here because Initialize clears them and would fail on
            /// null.
            /// </summary>
            public BlockSettingTabData()
            {
                ListErase = new List<Int32>();
                ListPV = new List<Int32>();
                ListLockbit = new List<Int32>(); // for RL
                ListOTP = new List<Int32>();
                ListAW = new List<Int32>();

                Initialize();
            }

            public void Initialize()
            {
                ListErase.Clear();
                ListPV.Clear();
                ListLockbit.Clear(); // for RL
                ListOTP.Clear();
                ListAW.Clear();
            }
        }

        /// <summary>
        /// Holds the device option settings. Each group has a Set flag that switches it on and
        /// value fields that carry its data. HasAnyOption joins the Set flags with the certificate
        /// check in IsValidOptions to tell whether any option is to be written.
        /// </summary>
        [Serializable]
        public class DeviceOptionTabData
        {
            public bool SetLockbit;
            public bool SetOTP; //for RX and RH
            public bool SetAW; //for RX
            public Constants.AccessWindowControlType OperationAW; //for RX
            public bool DisableRewritingAW; //for RX
            public bool SetOPBT;
            public bool EnableExtendOPBT;
            public List<UInt32> ListOPBT;
            public bool SetICUS;
            public bool SetSecurity; //for RA

            public Constants.SecurityModeType SecurityMode; //for RX
            public bool DisableEraseCmd; //for RX
            public bool DisableProgramCmd; //for RX
            public bool DisableReadCmd; //for RX

            public bool DisableBootProgram; //for RX
            public bool DisableTestMode; //for RX
            public bool DisableAuthenticationAL1; //for RH
            public bool DisableAuthenticationAL2; //for RH
            public bool DisableLockBootTransition; //for RH

            public bool SetBTBLS; //for R8C
            public string BTBLS; //for R8C
            public bool BTBLSProtect;

            public bool SetIDandPWD; //for R850 8bit
            public string IdCode; // for R850 8bit
            public string CodeFlashPWD; // for R850 8bit
            public string DataFlashPWD; // for R850 8bit

            public bool SetDisableSerialProgram; //for R850 8bit

            public bool SetState; //for R850
            public Constants.DlmStateType State; //for R850

            public bool SetDLMKeys; //for R850
            public string KeySECDBG; // for R850
            public string KeyNONSECDBG; // for R850
            public string KeyRMA; // for R850
            public string KeySECDBG_Hex; // for R850
            public string KeyNONSECDBG_Hex; // for R850
            public string KeyRMA_Hex; // for R850
            public string KeyAL2; // for R850
            public string KeyAL1; // for R850

            public bool SetBoundary; // for R850
            public bool UseRpdFile; // for R850
            public string RpdFile;  // for R850
            public Int32 BoundaryCFS; // for R850
            public Int32 BoundaryCFNSC; // for R850
            public Int32 BoundaryDFS; // for R850
            public Int32 BoundarySRS; // for R850
            public Int32 BoundarySRNSC; // for R850
            public Int32 BoundaryDSA; // for R850
            public bool DisableInitCmd; // Access Mode  for R850

            public bool SetCpuFlags; // for R850 (for R850 Multi CPU)
            public bool CpuFlagChangeMasterCpuFrom0To1; // for R850 (for R850 Multi CPU)
            public bool CpuFlagDisableSecurityExtensionForCpu1; // for R850 (for R850 Multi CPU)

            public bool SetRP; // for RA
            public Int32 StartRP;  // for RA
            public Int32 EndRP;  // for RA
            public bool DisableRewritingRP; // for RA

            public bool SetExtraOption; // for RA
            public string ExtraOption;  // for RA
            public bool ExtraOptionProtect; // for RA

            public bool SetOemRootPublicKey; // for RA
            public string OemRootPublicKey0;  // for RA
            public string OemRootPublicKey1;  // for RA
            public string OemRootPublicKey2;  // for RA
            public string OemRootPublicKey3;  // for RA
            public bool OemRootPublicKeyProtect; // for RA

            public bool SetCertificate; // for RA
            public Constants.CertificateVerificationMethodType CertificateVerificationMethod;  // for RA
            public string CodeCertificateFile;  // for RA
            public string KeyCertificateFile;  // for RA

            public bool SetAntiRollbackConfig; // for RA
            public string AntiRollbackARCLS; // for RA
            public string AntiRollbackARCCS; // for RA

            public bool SetLockBitOption; // for RA
            public string LockBitOption;  // for RA

            public bool SetSipFlash;
            public string SipFlashOtpArray;
            public string SipFlashStatusReg;
            public string SipFlashPMR;

            /// <summary>
            /// Initialize copies these three constants into the SIP flash fields, so a reset always
            /// restores exactly these strings.
            /// </summary>
            public const string SipFlashOtpArrayDefaultValue = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
            public const string SipFlashStatusRegDefaultValue = "00";
            public const string SipFlashPMRDefaultValue = "FF";

            /// <summary>
            /// When SetCertificate is off, the certificate fields are not checked and this returns
            /// true. When it is on, a code certificate path is required. A key certificate path is
            /// also required, but only with the Signature method, so Signature with a blank key
            /// path is invalid.
            /// </summary>
            private bool IsValidOptions
            {
                get
                {
                    if (SetCertificate)
                    {
                        if (string.IsNullOrWhiteSpace(CodeCertificateFile))
                        {
                            return false;
                        }
                        if (CertificateVerificationMethod == Constants.CertificateVerificationMethodType.Signature &&
                            string.IsNullOrWhiteSpace(KeyCertificateFile))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }

            /// <summary>
            /// The list is created with capacity MAX_OPTION_BYTE_ARRAY before Initialize fills it
            /// to exactly that many entries.
            /// </summary>
            public DeviceOptionTabData()
            {
                ListOPBT = new List<UInt32>(Constants.MAX_OPTION_BYTE_ARRAY);
                Initialize();
            }

            public void Initialize()
            {
                SetLockbit = false;
                SetOTP = false;

                SetAW = false;
                OperationAW = Constants.AccessWindowControlType.Outside;
                DisableRewritingAW = false;

                // boot area protection 
                SetOPBT = false;
                EnableExtendOPBT = false;
                // Clearing before the loop keeps the list at MAX_OPTION_BYTE_ARRAY entries.
                // Without it, each further call to Initialize would append another full set.
                ListOPBT.Clear();
                for (int ii = 0; ii < Constants.MAX_OPTION_BYTE_ARRAY; ii++)
                {
                    // Each entry starts with all bits set to UInt32.MaxValue.
                    ListOPBT.Add(UInt32.MaxValue);
                }

                // ICU-S
                SetICUS = false;

                // Security Control
                SetSecurity = false;

                SecurityMode = Constants.SecurityModeType.Command;

                // Security Flag
                DisableEraseCmd = false;
                DisableProgramCmd = false;
                DisableReadCmd = false;

                DisableBootProgram = false;
                DisableTestMode = false;

                DisableAuthenticationAL1 = false;
                DisableAuthenticationAL2 = false;
                DisableLockBootTransition = false;


                // BTBLS Control
                SetBTBLS = false;
                // The BTBLS group starts with BTBLSProtect on, unlike most protect flags in this
                // method.
                BTBLS = "0F";
                BTBLSProtect = true;

                // ID/Password Control
                SetIDandPWD = false;
                IdCode = "";
                CodeFlashPWD = "";
                DataFlashPWD = "";

                SetDisableSerialProgram = false;

                SetState = false;
                State = Constants.DlmStateType.SSD;

                SetDLMKeys = false;
                KeySECDBG = "";
                KeyNONSECDBG = "";
                KeyRMA = "";
                KeySECDBG_Hex = "";
                KeyNONSECDBG_Hex = "";
                KeyRMA_Hex = "";
                KeyAL2 = "";
                KeyAL1 = "";

                SetBoundary = false;
                UseRpdFile = false;
                RpdFile = "";
                BoundaryCFS = 0;
                BoundaryCFNSC = 0;
                BoundaryDFS = 0;
                BoundarySRS = 0;
                BoundarySRNSC = 0;
                BoundaryDSA = 0;
                DisableInitCmd = false;

                SetCpuFlags = false;
                CpuFlagChangeMasterCpuFrom0To1 = false;
                CpuFlagDisableSecurityExtensionForCpu1 = false;

                SetRP = false;
                // The RP start and end reset to -1, not 0.
                StartRP = -1;
                EndRP = -1;
                DisableRewritingRP = false;

                SetExtraOption = false;
                ExtraOption = "";
                ExtraOptionProtect = false;

                SetOemRootPublicKey = false;
                OemRootPublicKey0 = "";
                OemRootPublicKey1 = "";
                OemRootPublicKey2 = "";
                OemRootPublicKey3 = "";

                OemRootPublicKeyProtect = false;

                SetCertificate = false;
                CertificateVerificationMethod = Constants.CertificateVerificationMethodType.Signature;
                CodeCertificateFile = "";
                KeyCertificateFile = "";

                SetAntiRollbackConfig = false;
                AntiRollbackARCLS = "FFFF";
                AntiRollbackARCCS = "FFFF";

                SetLockBitOption = false;
                // This is the reset value of the lock bit option string, kept as a literal here
                // rather than as a named constant.
                LockBitOption = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";

                SetSipFlash = false;
                SipFlashOtpArray = SipFlashOtpArrayDefaultValue;
                SipFlashStatusReg = SipFlashStatusRegDefaultValue;
                SipFlashPMR = SipFlashPMRDefaultValue;
            }

            /// <summary>
            /// Read/Write AntiRollbackARCLS/AntiRollbackARCCS properties as AR config.
            /// </summary>
            public UInt32 AntiRollbackUIntValue
            {
                // Parses both strings as hexadecimal and puts ARCCS in the high half. For example,
                // ARCLS "1234" and ARCCS "ABCD" give 0xABCD1234. The defaults "FFFF" and "FFFF"
                // give 0xFFFFFFFF. A string that is not valid hex, or that is larger than FFFF,
                // makes Convert throw.
                get
                {
                    UInt16 lsValue = Convert.ToUInt16(AntiRollbackARCLS, 16);
                    UInt16 csValue = Convert.ToUInt16(AntiRollbackARCCS, 16);
                    return ((UInt32)csValue << 16) | lsValue;
                }
                // Splits the value the other way, writing each half as four upper-case hex digits.
                // For example, 0x00010002 stores ARCLS "0002" and ARCCS "0001", so a get that
                // follows returns the same number.
                set
                {
                    AntiRollbackARCLS = (value & 0xFFFF).ToString("X4");
                    AntiRollbackARCCS = ((value >> 16) & 0xFFFF).ToString("X4");
                }
            }

            /// <summary>
            /// Needs SetDLMKeys on and at least one of the eight key strings not blank. A key made
            /// only of whitespace counts as missing, and with SetDLMKeys off any keys that are
            /// entered are ignored.
            /// </summary>
            public bool HasAnyKey
            {
                get
                {
                    return SetDLMKeys &&
                        (!string.IsNullOrWhiteSpace(KeySECDBG) ||
                         !string.IsNullOrWhiteSpace(KeyNONSECDBG) ||
                         !string.IsNullOrWhiteSpace(KeyRMA) ||
                         !string.IsNullOrWhiteSpace(KeySECDBG_Hex) ||
                         !string.IsNullOrWhiteSpace(KeyNONSECDBG_Hex) ||
                         !string.IsNullOrWhiteSpace(KeyRMA_Hex) ||
                         !string.IsNullOrWhiteSpace(KeyAL2) ||
                         !string.IsNullOrWhiteSpace(KeyAL1));
                }
            }

            /// <summary>
            /// IsValidOptions is tested first. An incomplete certificate setup therefore makes this
            /// false even when other Set flags are on, and the DLM keys count only through
            /// HasAnyKey.
            /// </summary>
            public bool HasAnyOption
            {
                get
                {
                    return IsValidOptions &&
                        (SetLockbit ||
                         SetOTP ||
                         SetAW ||
                         SetRP ||
                         SetExtraOption ||
                         SetOPBT ||
                         SetICUS ||
                         SetSecurity ||
                         SetBTBLS ||
                         SetIDandPWD ||
                         SetDisableSerialProgram ||
                         SetBoundary ||
                         SetState ||
                         HasAnyKey ||
                         SetOemRootPublicKey ||
                         SetCertificate ||
                         SetAntiRollbackConfig ||
                         SetLockBitOption ||
                         SetCpuFlags ||
                         SetSipFlash);
                }
            }
        }

        /// <summary>
        /// Holds the tool, interface and authentication settings for connecting to the target. The
        /// authentication ID and key fields are the ones that SetIDData writes and the
        /// ClearAllIDCode and ClearUnusedAuthenticationCode methods reset.
        /// </summary>
        [Serializable]
        public class ConnectOptionTabData
        {
            public Constants.ToolType Tool;
            public string ToolNum;

            public UInt32 ToolPower;

            public Constants.ToolConnectModeType ToolConnectMode;
            public byte ToolConnectPinOut;
            public byte ToolConnectPinLvl;
            public Constants.ResetPinLvlType ToolDisconnectReset;

            public Constants.ToolInterfaceType ToolInterface;
            public UInt32 ToolSpeed;
            public bool ToolWideVoltage;

            public UInt32 ToolResetSignalFlag;
            public UInt32 MainClock;

            public bool AutoAuthen;
            public string IdCodeAuthen;
            public string CodeFlashPWDAuthen;
            public string DataFlashPWDAuthen;

            public bool RHID_OcdIdEnable; // for RH850
            public bool RHID_CustomerIdEnable; // for RH850
            public bool RHID_CustomerIdBEnable; // for RH850U2x
            public bool RHID_CustomerIdCEnable; // for RH850U2x
            public bool RHID_DataFlashIdEnable; // for RH850
            public bool RHID_CTestIdEnable; // for RH850
            public bool RHID_RHSIFIdEnable; // for RH850
            public string RHID_OcdId; // for RH850
            public string RHID_CustomerId; // for RH850
            public string RHID_CustomerIdB; // for RH850
            public string RHID_CustomerIdC; // for RH850
            public string RHID_DataFlashId; // for RH850
            public string RHID_CTestId; // for RH850
            public string RHID_RHSIFId; // for RH850
            public string AuthKeySECDBG; // for RH850U2x
            public string AuthKeyNONSECDBG; // for RH850U2x
            public string AuthKeyRMA; // for RH850U2x
            public string AuthKeyAL2; // for RH850U2x
            public string AuthKeyAL1; // for RH850U2x
            public Constants.SetAuthenticationLevelType SetAuthenticationLevel;

            public Constants.SVRModeType SVRMode;

            /// <summary>
            /// Shows the speed in bps with group separators for every interface except SWD, and in
            /// MHz with one decimal for SWD. For example, 115200 gives "115,200 bps" and an SWD
            /// speed of 4000000 gives "4.0 MHz". With the "#,#" format a speed of 0 prints no
            /// digits, which leaves " bps".
            /// </summary>
            public string ToolSpeedString
            {
                get
                {
                    if (ToolInterface != Constants.ToolInterfaceType.IFTYPE_SWD)
                    {
                        return $"{ToolSpeed:#,#} bps";
                    }
                    else
                    {
                        return $"{ToolSpeed/1000000.0:F1} MHz";
                    }
                }
            }

            public ConnectOptionTabData()
            {
                Initialize();
            }

            public void Initialize()
            {
                // The defaults are the E1 tool with automatic tool selection, UART2 at 9600, no
                // main clock and no authentication.
                Tool = Constants.ToolType.COMMTYPE_E1;
                ToolNum = Constants.TOOL_AUTOSELECT;

                ToolPower = 0;

                ToolConnectMode = Constants.ToolConnectModeType.RFPSet;
                ToolConnectPinOut = 0;
                ToolConnectPinLvl = 0;
                ToolDisconnectReset = Constants.ResetPinLvlType.Low;

                ToolResetSignalFlag = 0;
                ToolInterface = Constants.ToolInterfaceType.IFTYPE_UART2;
                ToolSpeed = 9600;
                ToolWideVoltage = false;
                MainClock = 0;

                AutoAuthen = false;
                IdCodeAuthen = "";
                CodeFlashPWDAuthen = "";
                DataFlashPWDAuthen = "";

                RHID_OcdIdEnable = false;
                RHID_CustomerIdEnable = false;
                RHID_CustomerIdBEnable = false;
                RHID_CustomerIdCEnable = false;
                RHID_DataFlashIdEnable = false;
                RHID_CTestIdEnable = false;
                RHID_RHSIFIdEnable = false;
                RHID_OcdId = "";
                RHID_CustomerId = "";
                RHID_CustomerIdB = "";
                RHID_CustomerIdC = "";
                RHID_DataFlashId = "";
                RHID_CTestId = "";
                RHID_RHSIFId = "";

                AuthKeySECDBG = "";
                AuthKeyNONSECDBG = "";
                AuthKeyRMA = "";
                AuthKeyAL2 = "";
                AuthKeyAL1 = "";

                SetAuthenticationLevel = Constants.SetAuthenticationLevelType.None;
                // SVR mode starts as UseFile. On a device whose DeviceInfo reports support_svr,
                // ProgramFileRequired then asks for a program file even when no program or verify
                // operation is chosen.
                SVRMode = Constants.SVRModeType.UseFile;
            }



        }

        /// <summary>
        /// Holds the unique code settings: whether they are on, the code file, and the index range.
        /// IsModified treats NextIndex specially when AllData is set.
        /// </summary>
        [Serializable]
        public class UniqueCodeTabData
        {
            public bool Enable;
            public string CodeFile;
            public bool AllData;
            /// <summary>
            /// When AllData is true, IsModified hides changes to this index so that moving through
            /// the codes alone does not mark the project as modified.
            /// </summary>
            public UInt32 NextIndex;
            public UInt32 EndIndex;
            public bool Overwrite;

            public UniqueCodeTabData()
            {
                Initialize();
            }

            public void Initialize()
            {
                Enable = false;
                CodeFile = "";
                AllData = true;
                NextIndex = 0;
                EndIndex = 0;
                Overwrite = false;
            }
        }

        /// <summary>
        /// Holds whether the external memory operation is enabled and the name of the selected
        /// target. The name is reset to an empty string.
        /// </summary>
        [Serializable]
        public class ExternalMemoryTabData
        {
            public bool EnableExternalMemoryOperation;
            public string SelectedTargetName;

            public ExternalMemoryTabData()
            {
                Initialize();
            }

            public void Initialize()
            {
                EnableExternalMemoryOperation = false;
                SelectedTargetName = "";
            }
        }
        /// <summary>
        /// Describes the connected device: its clock and baud-rate data, a DeviceInfo record, its
        /// areas and its blocks. It is not marked Serializable, and Backup shares it between both
        /// copies instead of copying it. The capability properties here read only the fields of the
        /// DeviceInfo record.
        /// </summary>
        public class DeviceInfoData
        {
            /// <summary>
            /// Most fields of this struct are counts and sizes plus support and command flags. The
            /// property getters of the outer class read them directly.
            /// </summary>
            public struct RFP_DeviceInfo
            {
                public string name;
                public UInt32 protocol;
                public UInt32 area_num;
                public UInt32 id_size;
                public UInt32 pw_size;
                public UInt32 key_size;
                public UInt32 opbt_size;
                public UInt32 opbtex_size;
                public UInt32 checksum_flag;
                public UInt32 al_code;

                public bool support_option;
                public bool support_icus;
                public bool support_endian;
                public bool support_faw;
                public bool support_generic_awpr;
                public bool support_svr;
                public bool support_tm;
                public bool support_tz;
                public bool support_header;
                public bool support_external_memory;

                public bool hascmd_blankcheck;
                public bool hascmd_verify;
                public bool hascmd_read;
            }

            public RFP_ClockInfo ClockInfo;
            public RFP_BaudrateInfo BaudrateInfo;
            public UInt32 [] BaudrateArray;

            /// <summary>
            /// This is a field, not a property, so the Initialize lines can assign members of the
            /// struct in place. If it were a property, each access would return a copy and those
            /// assignments would not compile.
            /// </summary>
            public RFP_DeviceInfo DeviceInfo;
            public List<AreaInfo> ListArea;
            public List<BlockInfo> ListBlock;

            public bool SupportLockbit;
            public bool SupportOTP;

            /// <summary>
            /// Forwards support_faw. DeviceOptionTabData has no matching check, so its AW settings
            /// keep their values whether or not the device reports this support.
            /// </summary>
            public bool SupportAccessWindow
            {
                get
                {
                    return DeviceInfo.support_faw;
                }
            }

            public bool HasGenericAccessWindowProtection
            {
                get
                {
                    return DeviceInfo.support_generic_awpr;
                }
            }

            /// <summary>
            /// Returns whether RH850 ROM and Emulation Prevention Function has support_tz.
            /// support_tz is defined with the standard RFP DLL API for querying device info.
            /// There are two tz protection type. Type1(RH850) and Type2(RA8)
            /// Type1 supports "Specify TrustZone Secure/Non-Secure Boundary."
            /// Type2 supports "USER TrustZone Boundary Select"
            /// If support_tz is true, then one of type is supported. There is no support_tz false and type 1,2 is both supported.
            /// </summary>
            public bool HasTrustZone
            {
                get
                {
                    return DeviceInfo.support_tz;
                }
            }

            /// <summary> 
            /// Test if given MCU has type1 support_tz.
            /// </summary>                        
            public bool HasTrustZoneType1
            {
                // Type1 needs support_tz plus one of the listed protocols, and R-Car W1x counts as
                // Type1. PROT_RA4L1 is tested the same way in IsSupportSWDBoot and
                // IsSupportedSecureFactory.
                get
                {
                    // For example, an RA4L1 device with support_tz set is Type1, but the same
                    // protocol with support_tz clear is not.
                    return HasTrustZone && 
                        (     DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RH850_EPF
                           || DeviceInfo.protocol == TypeCodeRFP.PROT_RA4L1
                           || IsRCarW1x
                        );
                }
            }

            /// <summary> 
            /// Test if given MCU has type2 support_tz.
            /// is is RA8 with trustzone? (TEMPORARY CODE)
            /// </summary>                        
            public bool HasTrustZoneType2
            {
                get
                {
                    // This requires both support_tz and one of the two RA8 protocol codes that
                    // IsRA8 tests.
                    return HasTrustZone && (IsRA8);
                }
            }

            /// <summary> 
            /// Test if the given MCU supports SWD boot.
            /// </summary>                        
            public bool IsSupportSWDBoot
            {
                get
                {
                    // Unlike the TrustZone checks, this does not look at support_tz. The protocol
                    // code alone decides.
                    return IsRA8 || (DeviceInfo.protocol== Constants.RFLG_DEVICE_PROT_TYPE_RCR_L1A_A) || IsRCarW1x || (DeviceInfo.protocol == TypeCodeRFP.PROT_RA4L1);
                }
            }

            public int IDSize
            {
                get
                {
                    return (int)DeviceInfo.id_size;
                }
            }
            public int PasswordSize
            {
                get
                {
                    return (int)DeviceInfo.pw_size;
                }
            }
            public int AuthenticationKeySize
            {
                get
                {
                    return (int)DeviceInfo.key_size;
                }
            }
            public int InputEncryptedKeySize
            {
                get
                {
                    // This size is fixed and does not depend on the connected device, unlike the
                    // other size properties, which read DeviceInfo.
                    return 48;
                }
            }

            public int OptionByteSize
            {
                get
                {
                    return (int)DeviceInfo.opbt_size;
                }
            }
            public int OptionByteExSize
            {
                get
                {
                    return (int)DeviceInfo.opbtex_size;
                }
            }

            /// <summary> 
            /// Test if the MCU Protocol is RA8 type.
            /// </summary>                        
            public bool IsRA8
            {
                get
                {
                    return IsRA8x1 || IsRA8x2;
                }
            }

            /// <summary> 
            /// Test if the MCU Protocol is RA8 Type 1.
            /// </summary>                        
            public bool IsRA8x1
            {
                get
                {
                    return DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RA8T1;
                }
            }

            /// <summary> 
            /// Test if the MCU Protocol is RA8 Type 2.
            /// </summary>                        
            public bool IsRA8x2
            {
                get
                {
                    return DeviceInfo.protocol == TypeCodeRFP.PROT_RA8_B;
                }
            }

            /// <summary> 
            /// Test if the MCU Protocol is R-CarW1 type.
            /// </summary>                        
            public bool IsRCarW1x
            {
                get
                {
                    return DeviceInfo.protocol == TypeCodeRFP.PROT_RCAR_W1D;
                }
            }

            /// <summary> 
            /// Test if the given MCU supports "Secure Factory Programming".
            /// </summary>                        
            public bool IsSupportedSecureFactory
            {
                get
                {
                    return IsRA8 || (DeviceInfo.protocol == TypeCodeRFP.PROT_RA4L1);
                }
            }

            /// <summary> 
            /// Test if the given MCU supports "Encryption".
            /// </summary>                        
            public bool IsSupportedUserKey
            {
                get
                {
                    // This expression is the same as the one in IsSupportedUniqueIdAuthentication,
                    // so the two are always equal.
                    return HasTrustZone && !IsRCarW1x;
                }
            }

            /// <summary> 
            /// Test if the given MCU only supports "Directly enter the key code" instead of "Input encrypted key code".
            /// </summary>                        
            public bool IsOnlySupportsDirectKeyInput
            {
                get
                {
                    // HasTrustZoneType1 already counts R-Car W1x, so this is true exactly when
                    // support_tz is set and the protocol is R-Car W1x. It is then the opposite of
                    // IsSupportedUserKey for that device.
                    return HasTrustZoneType1 && IsRCarW1x;
                }
            }

            /// <summary> 
            /// Test if the given MCU supports "Unique ID authentication".
            /// </summary>                        
            public bool IsSupportedUniqueIdAuthentication
            {
                get
                {
                    return HasTrustZone && !IsRCarW1x;
                }
            }

            /// <summary> 
            /// Test there is a external flash or not.
            /// </summary>                        
            public bool HasExternalFlashType
            {
                get
                {
                    return DeviceInfo.support_external_memory;
                }
            }


            /// <summary>
            /// The fixed-size arrays are allocated once here with lengths taken from Constants.
            /// Initialize never replaces them.
            /// </summary>
            public DeviceInfoData()
            {
                ClockInfo = new RFP_ClockInfo();
                ClockInfo.supportclk = new byte[Constants.DEF_MAX_SUPPORT_CLOCK];
                ClockInfo.cpuratio = new UInt16[Constants.DEF_MAX_CPUCLOCK_RATIOS];
                ClockInfo.pclkratio = new UInt16[Constants.DEF_MAX_CPUCLOCK_RATIOS];

                BaudrateInfo = new RFP_BaudrateInfo();
                BaudrateArray = new UInt32[Constants.DEF_MAX_ARRAY_NUM_BR];

                DeviceInfo = new RFP_DeviceInfo();
                ListArea = new List<AreaInfo>();
                ListBlock = new List<BlockInfo>();

                Initialize();
            }

            public void Initialize()
            {
                // Only the scalar fields and the entry counts are zeroed. The arrays allocated in
                // the constructor keep their length and whatever contents they had before.
                ClockInfo.setup_required = 0;
                ClockInfo.osc_max = 0;
                ClockInfo.osc_min = 0;
                ClockInfo.cpu_max = 0;
                ClockInfo.cpu_min = 0;
                ClockInfo.pclk_max = 0;
                ClockInfo.pclk_min = 0;
                ClockInfo.supportclk_num = 0;
                ClockInfo.cpuratio_num = 0;
                ClockInfo.pclkratio_num = 0;

                BaudrateInfo.setup_required = 0;
                BaudrateInfo.cpu_clock = 0;
                BaudrateInfo.peri_clock = 0;
                BaudrateInfo.baud_type = 0;
                BaudrateInfo.baud_max = 0;
                BaudrateInfo.baud_min = 0;
                BaudrateInfo.baud_num = 0;

                DeviceInfo.name = "";
                DeviceInfo.protocol = 0;
                DeviceInfo.area_num = 0;
                DeviceInfo.id_size = 0;
                DeviceInfo.pw_size = 0;
                DeviceInfo.key_size = 0;
                DeviceInfo.opbt_size = 0;
                DeviceInfo.opbtex_size = 0;
                DeviceInfo.checksum_flag = 0;
                DeviceInfo.al_code = 0;
                DeviceInfo.support_option = false;
                DeviceInfo.support_icus = false;
                DeviceInfo.support_endian = false;
                DeviceInfo.support_faw = false;
                DeviceInfo.support_generic_awpr = false;
                DeviceInfo.support_tm = false;
                DeviceInfo.support_tz = false;
                DeviceInfo.support_svr = false;
                DeviceInfo.support_header = false;
                DeviceInfo.support_external_memory = false;
                DeviceInfo.hascmd_blankcheck = false;
                DeviceInfo.hascmd_verify = false;
                DeviceInfo.hascmd_read = false;

                // The list is cleared in place, so HasCodeFlash and the other area tests return
                // false until new areas are added.
                SupportLockbit = false;
                SupportOTP = false;

                ListArea.Clear();
                ListBlock.Clear();
            }
        }

        /// <summary>
        /// Holds general settings that are not part of any tab. Backup does not copy this object,
        /// so the backup keeps its own Setting.
        /// </summary>
        public class SettingData
        {
            public bool AutoDisconnect;
            public SettingData()
            {
                Initialize();
            }
            public void Initialize()
            {
                AutoDisconnect = true;
            }
        }
        #endregion

        #region Member Value

        public OperationTabData OperationTab;
        public OperationSettingTabData OperationSettingTab;
        public BlockSettingTabData BlockSettingTab;
        public DeviceOptionTabData DeviceOptionTab;
        public ConnectOptionTabData ConnectOptionTab;
        public UniqueCodeTabData UniqueCodeTab;
        public ExternalMemoryTabData ExternalMemoryTab;
        public DeviceInfoData DeviceInfo;
        public SettingData Setting;

        #endregion

        #region Function

        private static ProjectData _instance;
        private static ProjectData _backup;
        /// <summary>
        /// Creates the shared object the first time this property is read and returns that same
        /// object after that. InstanceTest can replace it or set it to null.
        /// </summary>
        public static ProjectData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProjectData();
                }
                return _instance;
            }
        }

        public bool UpdateExternalMemoryArea { get; set; }

        /// <summary>
        /// Each nested object already resets itself in its own constructor. The call at the end
        /// therefore mainly sets the top-level fields, even though it also runs the nested
        /// Initialize methods a second time.
        /// </summary>
        public ProjectData()
        {
            OperationTab = new OperationTabData();
            OperationSettingTab = new OperationSettingTabData();
            BlockSettingTab = new BlockSettingTabData();
            DeviceOptionTab = new DeviceOptionTabData();
            ConnectOptionTab = new ConnectOptionTabData();
            UniqueCodeTab = new UniqueCodeTabData();
            ExternalMemoryTab = new ExternalMemoryTabData();
            DeviceInfo = new DeviceInfoData();
            Setting = new SettingData();

            Initialize();
        }

        /// <summary>
        /// The nested objects are reset in place rather than replaced, so references to them that
        /// callers already hold stay valid after a reset.
        /// </summary>
        public void Initialize()
        {
            IsLoaded = false;
			ProjectFile = Constants.EMPTY_STR;
			ParameterFile = Constants.EMPTY_STR;
			DeviceKey = Constants.EMPTY_STR;
            DeviceType = Constants.DeviceType.DEVTYPE_RH850;

            OperationTab.Initialize();
            OperationSettingTab.Initialize();
            BlockSettingTab.Initialize();
            DeviceOptionTab.Initialize();
            ConnectOptionTab.Initialize();
            UniqueCodeTab.Initialize();
            ExternalMemoryTab.Initialize();
            DeviceInfo.Initialize();
            Setting.Initialize();
        }

        /// <summary>
        /// Gives direct access to the static backup copy, including setting it to null. When it is
        /// null, IsModified returns false.
        /// </summary>
        public static ProjectData BackupDataTest
        {
            get { return _backup; }
            set { _backup = value; }
        }
        public static ProjectData InstanceTest
        {
            get { return _instance; }
            set { _instance = value; }
        }
        /// <summary>
        /// Works on the static fields, not on this object, so calling it on any instance backs up
        /// Instance. When no shared object exists yet, the backup is still created with default
        /// values.
        /// </summary>
        public void Backup()
        {
            if (_backup == null) _backup = new ProjectData();
            if (_instance != null)
            {
                _backup.ProjectFile = _instance.ProjectFile;
                _backup.ParameterFile = _instance.ParameterFile;
                _backup.DeviceKey = _instance.DeviceKey;
                _backup.DeviceType= _instance.DeviceType;
                // Only the reference is copied, so the backup and the live object share one
                // DeviceInfoData. Later device changes appear in both, and they never show up as a
                // difference.
                _backup.DeviceInfo = _instance.DeviceInfo;

                // Each tab is copied through DeepCopy. Assigning the tab object directly would
                // make the backup share it, and then no later edit could ever show as a change.
                _backup.OperationTab = _instance.OperationTab.DeepCopy();
                _backup.OperationSettingTab = _instance.OperationSettingTab.DeepCopy();
                _backup.BlockSettingTab = _instance.BlockSettingTab.DeepCopy();
                _backup.DeviceOptionTab = _instance.DeviceOptionTab.DeepCopy();
                _backup.ConnectOptionTab = _instance.ConnectOptionTab.DeepCopy();
                _backup.UniqueCodeTab = _instance.UniqueCodeTab.DeepCopy();
                _backup.ExternalMemoryTab = _instance.ExternalMemoryTab.DeepCopy();
            }
        }
        /// <summary>
        /// Returns false until both static copies exist, so it cannot report a change before the
        /// first Backup. It is also false after a reset with InstanceTest.
        /// </summary>
        public bool IsModified()
        {
            if (_instance == null || _backup == null) return false;

            if (_backup.ProjectFile != _instance.ProjectFile) return true;
            if (_backup.ParameterFile != _instance.ParameterFile) return true;
            if (_backup.DeviceKey != _instance.DeviceKey) return true;

            // The live NextIndex is saved before it is overwritten for the comparison, and the
            // finally block restores it even if the XML serialization throws.
            var preserveNextIndex = _instance.UniqueCodeTab.NextIndex;
            if(_instance.UniqueCodeTab.AllData)
            {
                // With AllData on, the backup's index is copied in so that the two copies match on
                // this field. For example, a live index of 7 against a backup of 3 is compared as
                // 3 and 3, and the live object still holds 7 afterwards.
                _instance.UniqueCodeTab.NextIndex = _backup.UniqueCodeTab.NextIndex;
            }

            try
            {
                // Both copies are serialized with the same arguments and then compared as whole
                // XML strings. Any field that the serializer writes and that differs between them
                // therefore counts as a change.
                var xml_backup = XML.ProjectDataToXML(Constants.EMPTY_STR, _backup, true);
                var xml_instance = XML.ProjectDataToXML(Constants.EMPTY_STR, _instance, true);
                if (xml_backup.InnerXml != xml_instance.InnerXml) return true;
            }
            finally
            {
                _instance.UniqueCodeTab.NextIndex = preserveNextIndex;
            }
            return false;
        }

        /// <summary>
        /// Gives the display name for an ID or key type code. An unknown code gives an empty
        /// string, not an exception.
        /// </summary>
        public string GetIDName(UInt32 id_type)
        {
            switch (id_type)
            {
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_ID_CODE: return "ID Code";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_FLASH_PASS: return "Code Flash Access Password";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_EEPFLASH_PASS: return "Data Flash Access Password";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_OCD_ID: return "OCD ID";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID: return "Customer ID";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_B: return "Customer ID B";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_C: return "Customer ID C";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_EEPFLASH_ID: return "Data Flash ID";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CTEST_ID: return "C-TEST ID";
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_RHSIF_ID: return "RHSIF ID";

                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_SECDBG: return "SECDBG Key";
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_NONSECDBG: return "NONSECDBG Key";
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_RMA: return "RMA Key";
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL2: return "AL2 Key";
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL1: return "AL1 Key";
            }
            return "";
        }

        /// <summary>
        /// Each code is written only to its authentication field in ConnectOptionTab, never to the
        /// DeviceOptionTab fields. An unknown code changes nothing.
        /// </summary>
        public void SetIDData(UInt32 id_type, string id_data)
        {
            switch (id_type)
            {
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_ID_CODE: ConnectOptionTab.IdCodeAuthen = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_FLASH_PASS: ConnectOptionTab.CodeFlashPWDAuthen = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_EEPFLASH_PASS: ConnectOptionTab.DataFlashPWDAuthen = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_OCD_ID: ConnectOptionTab.RHID_OcdId = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID: ConnectOptionTab.RHID_CustomerId = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_B: ConnectOptionTab.RHID_CustomerIdB = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_C: ConnectOptionTab.RHID_CustomerIdC = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_EEPFLASH_ID: ConnectOptionTab.RHID_DataFlashId = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_CTEST_ID: ConnectOptionTab.RHID_CTestId = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_PROT_ADD_RH_RHSIF_ID: ConnectOptionTab.RHID_RHSIFId = id_data; break;

                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_SECDBG: ConnectOptionTab.AuthKeySECDBG = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_NONSECDBG: ConnectOptionTab.AuthKeyNONSECDBG = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_RMA: ConnectOptionTab.AuthKeyRMA = id_data; break;
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL2: ConnectOptionTab.AuthKeyAL2 = id_data;break;
                case Constants.RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL1: ConnectOptionTab.AuthKeyAL1 = id_data; break;

            }
        }

        /// <summary>
        /// Resets ID code fields.
        /// </summary>
        public void ClearAllIDCode()
        {
            // This clears the ID and password fields of both tabs. The DLM key strings in
            // DeviceOptionTab are left unchanged.
            DeviceOptionTab.IdCode = "";
            DeviceOptionTab.CodeFlashPWD = "";
            DeviceOptionTab.DataFlashPWD = "";

            ConnectOptionTab.IdCodeAuthen = "";
            ConnectOptionTab.RHID_OcdId = "";
            ConnectOptionTab.RHID_CustomerId = "";
            ConnectOptionTab.RHID_CustomerIdB = "";
            ConnectOptionTab.RHID_CustomerIdC = "";
            ConnectOptionTab.RHID_DataFlashId = "";
            ConnectOptionTab.RHID_CTestId = "";
            ConnectOptionTab.RHID_RHSIFId = "";
            ConnectOptionTab.CodeFlashPWDAuthen = "";
            ConnectOptionTab.DataFlashPWDAuthen = "";
            ConnectOptionTab.AuthKeySECDBG = "";
            ConnectOptionTab.AuthKeyNONSECDBG = "";
            ConnectOptionTab.AuthKeyRMA = "";
            ConnectOptionTab.AuthKeyAL2 = "";
            ConnectOptionTab.AuthKeyAL1 = "";
        }

        /// <summary>
        /// Clears unused unique ID authentication code field.
        /// </summary>
        public void ClearUnusedAuthenticationCode()
        {
            // When automatic authentication is off, the ID, password and key fields are cleared
            // together.
            if (!ConnectOptionTab.AutoAuthen)
            {
                ConnectOptionTab.IdCodeAuthen = "";
                ConnectOptionTab.CodeFlashPWDAuthen = "";
                ConnectOptionTab.DataFlashPWDAuthen = "";
                ConnectOptionTab.AuthKeySECDBG = "";
                ConnectOptionTab.AuthKeyNONSECDBG = "";
                ConnectOptionTab.AuthKeyRMA = "";
                ConnectOptionTab.AuthKeyAL2 = "";
                ConnectOptionTab.AuthKeyAL1 = "";
            }
            // Each RH850 ID is cleared only by its own enable flag, whatever the AutoAuthen
            // setting is. For example, with AutoAuthen on but RHID_OcdIdEnable off, only the OCD
            // ID is cleared.
            if (!ConnectOptionTab.RHID_OcdIdEnable)
            {
                ConnectOptionTab.RHID_OcdId = "";
            }
            if (!ConnectOptionTab.RHID_CustomerIdEnable)
            {
                ConnectOptionTab.RHID_CustomerId = "";
            }
            if (!ConnectOptionTab.RHID_CustomerIdBEnable)
            {
                ConnectOptionTab.RHID_CustomerIdB = "";
            }
            if (!ConnectOptionTab.RHID_CustomerIdCEnable)
            {
                ConnectOptionTab.RHID_CustomerIdC = "";
            }
            if (!ConnectOptionTab.RHID_DataFlashIdEnable)
            {
                ConnectOptionTab.RHID_DataFlashId = "";
            }
            if (!ConnectOptionTab.RHID_CTestIdEnable)
            {
                ConnectOptionTab.RHID_CTestId = "";
            }
            if (!ConnectOptionTab.RHID_RHSIFIdEnable)
            {
                ConnectOptionTab.RHID_RHSIFId = "";
            }
        }

        /// <summary>
        /// A file is needed when the list contains Program or Verify. Otherwise it is needed only
        /// when the device reports support_svr and the SVR mode is UseFile. The list must not be
        /// null, because Contains is called on it.
        /// </summary>
        public bool ProgramFileRequired(List<Constants.OperationType> listOperation)
        {
            if (listOperation.Contains(Constants.OperationType.Program) || listOperation.Contains(Constants.OperationType.Verify))
            {
                return true;
            }
            if (DeviceInfo.DeviceInfo.support_svr &&
                ConnectOptionTab.SVRMode == Constants.SVRModeType.UseFile)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Before any device data is loaded, ListArea is empty, so this and the other area tests
        /// return false.
        /// </summary>
        public bool HasCodeFlash()
        {
            return DeviceInfo.ListArea.Any(s => s.AreaType == Constants.AreaType.AREA_CODE1 ||
                                                s.AreaType == Constants.AreaType.AREA_CODE2 ||
                                                s.AreaType == Constants.AreaType.AREA_CODE3 ||
                                                s.AreaType == Constants.AreaType.AREA_CODE4);
        }

        public bool HasUserBootArea()
        {
            return DeviceInfo.ListArea.Any(s => s.AreaType == Constants.AreaType.AREA_USERBOOT1 ||
                                                s.AreaType == Constants.AreaType.AREA_USERBOOT2);
        }

        public bool HasDataFlash()
        {
            return DeviceInfo.ListArea.Any(s => s.AreaType == Constants.AreaType.AREA_DATA1 ||
                                                s.AreaType == Constants.AreaType.AREA_DATA2 ||
                                                s.AreaType == Constants.AreaType.AREA_DATA3 ||
                                                s.AreaType == Constants.AreaType.AREA_DATA4);
        }

        public bool HasExternalFlash()
        {
            return DeviceInfo.ListArea.Any(s => s.AreaType == Constants.AreaType.AREA_EXTERNAL1);
        }

        public bool HasSipFlash()
        {
            return DeviceInfo.ListArea.Any(s => s.AreaType == Constants.AreaType.AREA_SIPFLASH1 ||
                                                s.AreaType == Constants.AreaType.AREA_SIPFLASH2);
        }

        /// <summary>
        /// This uses the current DeviceType. The overload below accepts any type, which
        /// IsToolInterfaceVisible uses for a type that has not been applied yet.
        /// </summary>
        public bool IsRL78Family()
        {
            return IsRL78Family(DeviceType);
        }

        public bool IsRL78Family(Constants.DeviceType deviceType)
        {
            switch (deviceType)
            {
                case Constants.DeviceType.DEVTYPE_RL78:
                case Constants.DeviceType.DEVTYPE_RL78C:
                case Constants.DeviceType.DEVTYPE_RL78LP:
                // The touch IC type is counted as part of the RL78 family here, so the family-wide
                // checks also apply to it.
                case Constants.DeviceType.DEVTYPE_TOUCHIC:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// This excludes RL78 devices whose protocol is 78K0R. IsSupportWideVoltage gives the same
        /// result.
        /// </summary>
        public bool IsRL78FamilyWithoutG10()
        {
            return IsRL78Family() && !IsRL78LowPinType();
        }
        public bool IsRL78LowPinType()
        {
            return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_78K0R;
        }

        public bool IsRL78_C()
        {
            return DeviceType == Constants.DeviceType.DEVTYPE_RL78C;
        }

        public bool IsTouchIC()
        {
            return DeviceType == Constants.DeviceType.DEVTYPE_TOUCHIC;
        }

        public bool IsSupportWideVoltage()
        {
            return IsRL78FamilyWithoutG10();
        }

        public bool IsRV40F_AB()
        {
            if (DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RV40FA) return true;
            if (DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RV40FB) return true;
            return false;
        }

        public bool IsRH850E2x() //TEMPORARY CODE
        { return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RH850_E2X; }

        public bool IsRH850U2A_U2B() //TEMPORARY CODE
        { return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RH850_U2A_U2B; }

        public bool IsRH850U2C() //TEMPORARY CODE
        { return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RH850_U2C; }

        public bool IsRH850U2x() //TEMPORARY CODE
        { return IsRH850U2A_U2B() || IsRH850U2C(); }

        public bool IsRH850Gen2() //TEMPORARY CODE
        { return IsRH850E2x() || IsRH850U2x(); }

        public bool IsRCarU() //TEMPORARY CODE
        { return DeviceType == Constants.DeviceType.DEVTYPE_RCARU; }

        public bool IsRX() //TEMPORARY CODE
        { return DeviceType == Constants.DeviceType.DEVTYPE_RX; }

        public bool IsRXGeneric()
        {
            return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RX_GENERIC;
        }

        public bool IsSWDFlashLoaderProtocol()
        {
            return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_SWDFLASHWRITER;
        }

        public bool IsDAProtocol()
        {
            return DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_DA;
        }

        /// <summary>
        /// The order of the checks matters. Protocols and types that are excluded return false
        /// before the DeviceType test, so an RH850 device with an E2x or U2x protocol gives false
        /// even though its DeviceType is RH850.
        /// </summary>
        public bool IsSupportChipErase()
        {
            if (IsRXGeneric()) return false; //not defined by DLL, use following
            if (IsRH850Gen2() || IsRCarU() || IsTouchIC()) return false; //not defined by DLL, use following
            if (DeviceType == Constants.DeviceType.DEVTYPE_RX ||
                DeviceType == Constants.DeviceType.DEVTYPE_RH850 ||
                IsRL78FamilyWithoutG10())
            {
                return true;
            }
            return false;
        }

        public bool IsSupportErase()
        {
            // Only the 78K0R protocol turns this off. Every other device, including one that is
            // not loaded and has protocol 0, is reported as able to erase.
            if (IsRL78LowPinType())
            {
                return false;
            }
            return true;
        }

        public bool IsSupportVerify()
        {
            if (IsRL78LowPinType())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This depends on DeviceType alone, with no check of the protocol.
        /// </summary>
        public bool IsSupportBlankSkipRead()
        {
            if (DeviceType == Constants.DeviceType.DEVTYPE_RX ||
                DeviceType == Constants.DeviceType.DEVTYPE_RH850 ||
                DeviceType == Constants.DeviceType.DEVTYPE_RCARU)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is true when the device reports a nonzero ID, password or key size.
        /// </summary>
        public bool HasAnyAuthenticationCode()
        {
            return DeviceInfo.DeviceInfo.id_size != 0 ||
                   DeviceInfo.DeviceInfo.pw_size != 0 ||
                   DeviceInfo.DeviceInfo.key_size != 0;
        }

        public bool IsSupportRHID() //TEMPORARY CODE
        {
            // This needs a nonzero ID size and an RH850 Gen2 or R-Car U device. The next two
            // checks narrow it further: multiple customer IDs exclude E2x, and the RHSIF ID is
            // limited to E2x and U2A/U2B.
            return (DeviceInfo.DeviceInfo.id_size != 0) && (IsRH850Gen2() || IsRCarU());
        }

        public bool IsSupportMultipleCustomerID() //TEMPORARY CODE
        {
            return IsSupportRHID() && (!IsRH850E2x());
        }

        public bool IsSupportRHSIFID() //TEMPORARY CODE
        {
            return IsSupportRHID() && (IsRH850E2x() || IsRH850U2A_U2B());
        }

        public bool IsSupportBTBLS()
        {
            // This reads the shared Instance rather than this object, so on any other ProjectData
            // it reports the shared object's device.
            return ProjectData.Instance.DeviceInfo.DeviceInfo.protocol == Constants.RFLG_DEVICE_PROT_TYPE_RL78S3;
        }

        public bool IsSupportExternalMemorySetting()
        {
            // The device must report external memory, and the DA protocol is excluded even when it
            // does.
            return DeviceInfo.HasExternalFlashType && !IsDAProtocol();
        }
        #endregion

        #region Utility

        /// <summary>
        /// RL78-family types always show the interface choice. For every other type, the interface
        /// choice is hidden for the COM port and USB tool types and shown for all others.
        /// </summary>
        public bool IsToolInterfaceVisible(Constants.DeviceType deviceType, Constants.ToolType toolType)
        {
            if (IsRL78Family(deviceType))
            {
                return true;
            }

            if (toolType == Constants.ToolType.COMMTYPE_COMPORT ||
                toolType == Constants.ToolType.COMMTYPE_USB)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
