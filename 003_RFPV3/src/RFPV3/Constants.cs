using System;

namespace RFPV3
{
    /// <summary>
    /// RFPライブラリ用定数定義クラス.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Values are passed as uint process IDs and are not in declared order: RPID_ERASECHIP (11)
        /// sits after RPID_ERASE (5), and RPID_CLOSE jumps to 20. Do not renumber them.
        /// </summary>
        public enum ProcPid : uint
        {
            /// <summary>
            /// ツール接続.
            /// </summary>
            RPID_OPEN = 1,
            /// <summary>
            /// ターゲットデバイス接続.
            /// </summary>
            RPID_CONNECT = 2,
            /// <summary>
            /// セットアップ.
            /// </summary>
            RPID_SETUP = 3,
            /// <summary>
            /// ブランクチェック.
            /// </summary>
            RPID_BLANKCHECK = 4,
            /// <summary>
            /// イレース.
            /// </summary>
            RPID_ERASE = 5,
            /// <summary>
            /// イレース(チップイレース).
            /// </summary>
            RPID_ERASECHIP = 11,
            /// <summary>
            /// ライト.
            /// </summary>
            RPID_WRITE = 6,
            /// <summary>
            /// イレースライト.
            /// </summary>
            RPID_ERASEWRITE = 7,
            /// <summary>
            /// リード.
            /// </summary>
            RPID_READ = 8,
            /// <summary>
            /// サム値算出.
            /// </summary>
            RPID_CHECKSUM = 9,
            /// <summary>
            /// ベリファイ.
            /// </summary>
            RPID_VERIFY = 10,
            /// <summary>
            /// 切断.
            /// </summary>
            RPID_CLOSE = 20,
        }

        /// <summary>
        /// Option codes are grouped by high byte: 0x00xx general, 0x02xx RH850 settings, 0x03xx
        /// root key and certificates, 0x05xx CPU flags, 0x06xx SIP. A setting and its "FLAG"
        /// partner differ only in the low bit, as in 0x0200 and 0x0201.
        /// </summary>
        public enum OptionDataType : uint
        {
            OPTTYPE_OPBT = (uint)0x0001,		// オプションバイト、機能設定１（90／S3以降）
            OPTTYPE_OPBTEX = (uint)0x0002,		// オプションバイト、機能設定２（90／S3以降）
            OPTTYPE_FAW = (uint)0x0010,		// フラッシュアクセスウィンドウ（78／S3以降）
            OPTTYPE_FAWFLAG = (uint)0x0011,		// フラッシュアクセスウィンドウ有効フラグ（78／S3以降）
            OPTTYPE_PROTECT = (uint)0x0020,		// プロテクトセット（78／S3以降）
            OPTTYPE_ID = (uint)0x0030,		// IDコード（78／S3以降）
            OPTTYPE_CFPW = (uint)0x0040,		// コードフラッシュセキュリティパスワード（９０／RA／TI）
            OPTTYPE_DFPW = (uint)0x0041,		// データフラジュセキュリティパスワード（９０／RA／TI）
            OPTTYPE_LOCKBIT = (uint)0x0050,		// セキュリティレベル設定（78／S3SP以降）
            OPTTYPE_OTP = (uint)0x0060,		// OTP（90／78／S3SP以降）
            OPTTYPE_DLM = (uint)0x0070,		// ＤＬＭ状態（RA / TI）
            OPTTYPE_BOUNDARY = (uint)0x0071,		// BFIBOUNDARY（TI）
            OPTTYPE_BLANKKEY = (uint)0x0080,       // 初期キー（RH850）
            OPTTYPE_SECKEY = (uint)0x0082,       // セキュアキー（RH850）
            OPTTYPE_NONSECKEY = (uint)0x0083,       // 非セキュアキー（RH850）
            OPTTYPE_RMAKEY = (uint)0x0087,       // RMAキー（RH850）
            OPTTYPE_RMAACKKEY = (uint)0x0088,       // RMA ACKキー（RH850）
            OPTTYPE_SECURITY = (uint)0x0100,       // セキュリティ設定（RH850）
            OPTTYPE_READPROTECTION = (uint)0x0200,       // リードプロテクト（RH850）
            OPTTYPE_READPROTECTIONFLAG = (uint)0x0201,       // リードプロテクト有効フラグ（RH850）
            OPTTYPE_EXTRAOPTION = (uint)0x0210,       // 拡張オプション（RH850）
            OPTTYPE_EXTRAOPTIONFLAG = (uint)0x0211,       // 拡張オプション有効フラグ（RH850）
            OPTTYPE_BTBLS = (uint)0x0240,       // バイナリラウンディング（RH850）
            OPTTYPE_BTBLSFLAG = (uint)0x0241,       // バイナリラウンディング有効フラグ（RH850）
            OPTTYPE_AL2KEY = (uint)0x0092,       // 認証キー
            OPTTYPE_AL1KEY = (uint)0x0093,       // 認証キー
            /// <summary>
            /// The root key parts are not consecutive: part 0 is 0x0300, parts 1 to 3 are 0x0303 to
            /// 0x0305, and 0x0301 is the protection flag. Keep each value exactly as it is.
            /// </summary>
            OPTTYPE_OEMROOTKEY0 = (uint)0x0300,	// OEM Root Key (sha1(modulus)[0:7])
            OPTTYPE_OEMROOTKEY1 = (uint)0x0303,	// OEM Root Key (sha1(modulus)[24:31])
            OPTTYPE_OEMROOTKEY2 = (uint)0x0304,	// OEM Root Key (sha1(modulus)[32:39])
            OPTTYPE_OEMROOTKEY3 = (uint)0x0305,	// OEM Root Key (sha1(modulus)[40:47])
            OPTTYPE_OEMROOTKEYFLAG = (uint)0x0301,	// OEM Root Key保護設定
            OPTTYPE_KEYCERT = (uint)0x0310,	// Key証明書
            OPTTYPE_CODECERT = (uint)0x0320,	// CODE証明書
            OPTTYPE_ARCCONFIG = (uint)0x0230,
            OPTTYPE_LOCKBITOPT = (uint)0x0220,	// セキュリティレベル設定（RH850）
            OPTTYPE_CPUFLAG = (uint)0x0500,	// RH850のCPUフラグ情報
            OPTTYPE_SIPOTPARRAY = (uint)0x0610,
            OPTTYPE_SIPSTATUSREG = (uint)0x0611,
            OPTTYPE_SIPPMR = (uint)0x0612,
            // Option types set into a buffer (SetOption); the same numbers as OPTTYPE_*.
            SET_OPBT = OPTTYPE_OPBT,
            SET_OPBTEX = OPTTYPE_OPBTEX,
            SET_ACCESSWIN = OPTTYPE_FAW,
            RFLG_MEM_SETTING_AW = OPTTYPE_FAWFLAG,
            SET_LOCKBIT = OPTTYPE_LOCKBIT,
            SET_OTP = OPTTYPE_OTP,
        };

        /// <summary>
        /// This is a bit set, so modes combine. For example IMAGE | SECURE = 0x0003. Test for a
        /// mode with HasFlag or a mask, not with equality.
        /// </summary>
        [Flags]
        public enum SelectedFileMode : uint
        {
            /// <summary>
            /// NONE is zero, so HasFlag(NONE) is always true. Test for it by comparing with zero.
            /// </summary>
            NONE = 0x0000,
            IMAGE = 0x0001,
            SECURE = 0x0002,
            ENCRYPT = 0x0004,
        }


        /// <summary>
        /// These are fixed lists of DLM states per device family. The arrays are public static and
        /// writable, so any change to them is seen by every user.
        /// </summary>
        public static class EnumDefines
        {
            /// <summary>
            /// This is the RA6 list of states, in the order written here.
            /// </summary>
            public static DlmStateType[] FlashOptionDlmStateTypesRA6 = new DlmStateType[]
            {
                DlmStateType.SSD,
                DlmStateType.NSECSD,
                DlmStateType.DPL,
                DlmStateType.LCK_DBG,
                DlmStateType.LCK_BOOT,
            };

            /// <summary>
            /// The RA8 list uses the OEM_PL states and leaves out SSD, NSECSD, DPL and LCK_DBG.
            /// Only LCK_BOOT is shared with the RA6 list.
            /// </summary>
            public static DlmStateType[] FlashOptionDlmStateTypesRA8 = new DlmStateType[]
            {
                DlmStateType.OEM_PL2,
                DlmStateType.OEM_PL1,
                DlmStateType.OEM_PL0,
                DlmStateType.LCK_BOOT,
            };
        }

        /// <summary>
        ///  DLM State Type
        /// </summary>
        public enum DlmStateType : uint
        {
            /// <summary>
            /// Values 0 to 9 are consecutive. The OEM_PL states start again at 0x12, so range
            /// checks such as "state &lt;= RMA_RET" leave them out.
            /// </summary>
            BLANK = (0),
            CM = (1),
            SSD = (2),
            NSECSD = (3),
            DPL = (4),
            LCK_DBG = (5),
            LCK_BOOT = (6),
            RMA_REQ = (7),
            RMA_ACK = (8),
            RMA_RET = (9),
            /// <summary>
            /// The OEM_PL numbers run upward (0x12, 0x13, 0x14) while the level number in the name
            /// runs downward (PL2, PL1, PL0).
            /// </summary>
            OEM_PL2 = (0x12),
            OEM_PL1 = (0x13),
            OEM_PL0 = (0x14),
        };

        /// <summary>
        ///  Sum Calc Option Type
        /// </summary>
        public enum ChecksumOptionType : uint
        {
            /// <summary> CRC32使用（指定なしの場合デフォルトCRC32を使用）</summary>
            SUMTYPE_CRC32 = 0x00000002,
            /// <summary> CRC16使用</summary>
            SUMTYPE_CRC16 = 0x00000008,
            /// <summary> ADD32使用</summary>
            SUMTYPE_ADD32 = 0x00000001,
            /// <summary> Checkサム反転使用(SUB16)</summary>
            SUMTYPE_SUB16 = 0x00000004,
            /// <summary> Checkサム反転使用(ADD16)</summary>
            SUMTYPE_ADD16 = 0x00000020,
        };

        /// <summary> Operation type </summary>
        public enum OperationType : uint
        {
            /// <summary> Signature </summary>
            Signature = 0,
            /// <summary> Erase </summary>
            Erase = 1,
            /// <summary> Program </summary>
            Program = 2,
            /// <summary> Verify </summary>
            Verify = 3,
            /// <summary> Program Option </summary>
            Program_Option = 4,
            /// <summary> Verify Option </summary>
            Verify_Option = 5,
            /// <summary> Checksum </summary>
            Checksum = 6,
            /// <summary> Create new file </summary>
            Create_New = 7,
            /// <summary> Read Memeory </summary>
            Read_Memory = 8,
            /// <summary> Read BlockInfo </summary>
            Read_BlockInfo = 9,
            /// <summary> Read Option </summary>
            Read_Option = 10,
            /// <summary> Blank Check </summary>
            Blank_Check = 11,
            /// <summary> Read-Modify-Write </summary>
            ReadModifyWrite = 12,

            /// <summary>
            /// These follow on from ReadModifyWrite (12) and keep the numbering unbroken.
            /// </summary>
            SWAS_Recover = 13,
            Initialize = 14,
            TransitState = 15,
        };

        /// <summary> Security mode </summary>
        public enum SecurityModeType : uint
        {
            /// <summary> Command authentication </summary>
            Command = 0,
            /// <summary> ID authentication </summary>
            IDAuthen = 1,
            Full = 2,
            AlwaysAuthen = 3,
        };

        /// <summary> Device type </summary>
        public enum DeviceType : uint
        {
            /// <summary> Device type RX </summary>
            DEVTYPE_RX = 1,
            /// <summary> Device type RH850 </summary>
            DEVTYPE_RH850 = 2,
            /// <summary> Device type RL78 </summary>
            DEVTYPE_RL78 = 3,
            /// <summary> Device type RL78C </summary>
            DEVTYPE_RL78C = 8,
            /// <summary> Device type RL78LP </summary>
            DEVTYPE_RL78LP = 4,
            /// <summary> Device type SYNERGY </summary>
            DEVTYPE_SYNERGY = 5,
            /// <summary> Device type RE </summary>
            DEVTYPE_RE = 6,
            /// <summary> Device type RA </summary>
            DEVTYPE_RA = 7,
            /// <summary> Device type DA </summary>
            DEVTYPE_DA = 9,
            /// <summary> Device type touch IC </summary>
            DEVTYPE_TOUCHIC = 0xa,
            /// <summary>
            /// The R-Car device types jump to 0x14 and 0x15, so they are not next to the other
            /// device types.
            /// </summary>
            DEVTYPE_RCARW = 0x14,
            DEVTYPE_RCARU = 0x15,
        };


        /// <summary> Tool type </summary>
        public enum ToolType : uint
        {
            /// <summary> RS232C </summary>
            COMMTYPE_COMPORT = 1,
            /// <summary> USB </summary>
            COMMTYPE_USB = 3,

            /// <summary> E1 </summary>
            COMMTYPE_E1 = 10,
            /// <summary> E20 </summary>
            COMMTYPE_E20 = 11,
            /// <summary> E2 </summary>
            COMMTYPE_E2 = 12,
            /// <summary> E2Lite </summary>
            COMMTYPE_E2L = 13,
            /// <summary> J-Link </summary>
            COMMTYPE_JLINK = 100,
            COMMTYPE_FP5 = 20,
            COMMTYPE_SKIP = 0xFFFF,
        };

        /// <summary>	Tool connect mode </summary>
        public enum ToolConnectModeType : uint
        {
            /// <summary> Atuo mode (RFP set) </summary>
            RFPSet,
            /// <summary> Use user interface setting </summary>
            UserSet,
        };

        /// <summary> 製造インターフェース種別 </summary>
        public enum ToolInterfaceType : uint
        {
            /// <summary> FINE(UART) P30/P31 </summary>
            IFTYPE_UART1 = (1),
            /// <summary> FINE(UART) P23/P24 </summary>
            IFTYPE_UART2 = (2),
            /// <summary> CSI(SPI) </summary>
            IFTYPE_CSI = (3),
            /// <summary> USB </summary>
            IFTYPE_USB = (4),
            /// <summary> FINE(UART) P60/P61 </summary>
            IFTYPE_FINE = (5),
            /// <summary> SW-DP </summary>
            IFTYPE_SWD = (10),
            // The UART interface as the device list filters it (RL78 with an emulator, other
            // families through a COM port).
            IFTYPE_UART = IFTYPE_UART1,
            IFTYPE_C_API = IFTYPE_UART1,
            IFTYPE_SPI_BC = (13),
        };

        /// <summary> Reset signal type </summary>
        public enum ResetSignalType : uint
        {
            /// <summary> Reset with RTS </summary>
            RFLG_COM_RESET_RTS = 0x01000000,
            /// <summary> Reset with RTS inverted </summary>
            RFLG_COM_RESET_RTS_INVERT = 0x02000000,
            /// <summary> Reset with DTR </summary>
            RFLG_COM_RESET_DTR = 0x04000000,
            /// <summary> Reset with DTR inverted </summary>
            RFLG_COM_RESET_DTR_INVERT = 0x08000000,
        };

        /// <summary> Message mode </summary>
        public enum MessageMode : uint
        {
            /// <summary> Black text </summary>
            Normal = 0,
            /// <summary> Blue text </summary>
            Success = 1,
            /// <summary> Red text </summary>
            Error = 2,
            /// <summary> Orange text </summary>
            Warn = 3,
        };

        /// <summary> Execute action type </summary>
        [Flags]
        public enum AutoProcedureActions : uint
        {
            /// <summary>
            /// None lets an empty action set be stored. Actions are single bits, e.g. Write |
            /// Verify = 48.
            /// </summary>
            None = 0,
            /// <summary> Execute chip erase </summary>
            EraseChip = 1,
            /// <summary> Execute erase all </summary>
            EraseAll = 2,
            /// <summary> Execute range erase </summary>
            EraseRange = 4,
            /// <summary> Excute program </summary>
            Write = 16,
            /// <summary> Execute program and operation verify </summary>
            Verify = 32,
            /// <summary> Excute program option </summary>
            WriteFlashOptions = 256,
            /// <summary> Excute verify option </summary>
            VerifyFlashOptions = 512,
            /// <summary> Excute checksum for device </summary>
            ChecksumDevice = 4096,
            /// <summary> Excute checksum for file </summary>
            ChecksumFile = 8192,
        };

        /// <summary> Flag of auto procedure </summary>
        [Flags]
        public enum AutoProcedureFlags : uint
        {
            /// <summary>
            /// These flags share one uint with gaps between them. 0x00080000 (WithHeader) lies
            /// between SkipIDVerify and IgnoreRange, so pick any new bit against the full list.
            /// </summary>
            None = 0,
            /// <summary> 自動消去を行わない </summary>
            NoAutoErase = 0x00000040,
            /// <summary> BlankCheckを使わず、ベリファイを使って消去済み検証を行う </summary>
            UseVerifyCommand = 0x00000080,
            /// <summary> 消去後空き領域を指定値で埋める（Code領域） </summary>
            FillCode = 0x00001000,
            /// <summary> 消去後空き領域を指定値で埋める（Data領域） </summary>
            FillData = 0x00002000,
            /// <summary> デバイスIDチェックを行わない </summary>
            SkipIDVerify = 0x00020000,
            /// <summary> アプリケーションのサイズが本来の領域の大きさを超えている場合でも強制的にリードを行います。 </summary>
            IgnoreRange = 0x01000000,
            /// <summary> インポートデータ範囲のみのチェックサムを行います </summary>
            AreaChecksum = 0x02000000,
            /// <summary>
            /// WithHeader is declared out of numeric order. Its value, not its position, is what
            /// counts.
            /// </summary>
            WithHeader = 0x00080000,
        };

        /// <summary> Address area </summary>
        public enum AreaType : uint
        {
            /// <summary>
            /// Area codes mix two forms. CODE1 to DATA4 are single bits that can be OR'ed together,
            /// while CONFIG, OTP, BLOCKPROT, ERASECOUNTER and SIPFLASH use a group base plus an
            /// index (e.g. 0x00010000 + 2 = CONFIG3). The indexed ones must not be combined as
            /// bits.
            /// </summary>
            AREA_NULL = (0x00000000),			//	領域無し
            /// <summary>
            /// Every bit is set here, so this value overlaps every other area under a mask test.
            /// </summary>
            AREA_CHIP = (0xffffffff),			//	ファイルサイズチェック無効化（特殊用途以外では非使用）
            /// <summary>
            /// This covers all bits below 0x01000000. Under a mask test it includes the CODE and
            /// DATA bits and also bits of the indexed codes below that line; OPTION, USERKEY, HCU
            /// and EXTERNAL lie outside it.
            /// </summary>
            AREA_ALL = (0x00ffffff),			//	全エリア
            AREA_CODE1 = (0x00000001),			//	コードフラッシュ（バンク１／領域１）
            AREA_CODE2 = (0x00000002),			//	コードフラッシュ（バンク２／領域２）
            AREA_CODE3 = (0x00000004),			//	コードフラッシュ（領域３）
            AREA_CODE4 = (0x00000008),			//	コードフラッシュ（領域４）
            AREA_DATA1 = (0x00000010),			//	データフラッシュ（バンク１／領域１）
            AREA_DATA2 = (0x00000020),			//	データフラッシュ（バンク２／領域２）
            AREA_DATA3 = (0x00000040),			//	データフラッシュ（領域３）
            AREA_DATA4 = (0x00000080),			//	データフラッシュ（領域４）
            /// <summary>
            /// USERBOOT2 is 0x101, which is USERBOOT1 plus 1. It is not a separate bit and also
            /// shares a bit with CODE1.
            /// </summary>
            AREA_USERBOOT1 = (0x00000100),			//	ユーザーブートエリア（90／S1／S3／S3SPのE1モード時）
            AREA_USERBOOT2 = (0x00000101),			//	ユーザーブートエリア（非９０RA／TIの場合はユーザーブートエリア２とみなされます／SX[BF背面]の場合はExCodeFlash[背面]とみなされます）
            /// <summary>
            /// CONFIG1 to CONFIG4 share the base 0x00010000. The OTP group at 0x00030000 has that
            /// same bit set, so a bitwise test for CONFIG also matches OTP areas.
            /// </summary>
            AREA_CONFIG1 = (0x00010000),			//	FSPR（フラッシュシールド保護レジスタ）
            AREA_CONFIG2 = (0x00010001),			//	FASR（フラッシュアクセス状態レジスタ）
            AREA_CONFIG3 = (0x00010002),			//	CFSR（構成設定レジスタ）
            AREA_CONFIG4 = (0x00010003),			//	TI製デバイス ユーザーキー
            AREA_CONFIG_OTP1 = (0x00030000),			//	CFSR-OTPエリア
            AREA_CONFIG_OTP2 = (0x00030001),			//	FASR-OTPエリア
            AREA_CONFIG_OTP3 = (0x00030002),			//	FSPR-OTPエリア
            AREA_CONFIG_OTP4 = (0x00030003),			//	TI製デバイス ロックビット
            AREA_SECURITY = (0x00020000),			//	セキュリティビット（74／78／等のIDコード領域）90／RA／TIのDFPW
            AREA_BLOCKPROT1 = (0x00040000),			//	90／RAの場合はCFPW、TI製デバイスの場合はバンクプロテクションセクター１
            AREA_BLOCKPROT2 = (0x00040001),			//	90／RAの場合はDFPW、TI製デバイスの場合はバンクプロテクションセクター２
            AREA_BLOCKPROT3 = (0x00040002),			//	TI製デバイス バンクプロテクションセクター３
            AREA_BLOCKPROT4 = (0x00040003),			//	TI製デバイス バンクプロテクションセクター４
            AREA_ERASECOUNTER1 = (0x00200000),			//	90／Sy／TIのコードフラッシュ消去回数の格納領域				
            AREA_ERASECOUNTER2 = (0x00200001),			//	90／Sy／TIのデータフラッシュ消去回数の格納領域
            AREA_ERASECOUNTER3 = (0x00200002),			//	90／Sy／TIのコードフラッシュ消去回数の統計領域
            AREA_ERASECOUNTER4 = (0x00200003),			//	90／Sy／TIのデータフラッシュ消去回数の統計領域
            AREA_ERASECOUNTER5 = (0x00200004),			//	0.XkBに拡張されたTIのコードフラッシュ消去回数の格納領域
            AREA_ERASECOUNTER6 = (0x00200005),			//	0.XkBに拡張されたTIのデータフラッシュ消去回数の格納領域
            AREA_ERASECOUNTER7 = (0x00200006),			//	0.XkBに拡張されたTIのコードフラッシュ消去回数の統計領域
            AREA_ERASECOUNTER8 = (0x00200007),			//	0.XkBに拡張されたTIのデータフラッシュ消去回数の統計領域
            AREA_PRODUCT = (0x00100000),			//	製品情報エリア（90／Sy／TIの場合はBLEマクロアドレス）
            AREA_OPTION = (0x01000000),			//	オプションメモリ（78／Sy／Mm／拡張Mm）90の場合はアドレスエリア
            AREA_USERKEY = (0x10000000),			//	Rmの場合はユーザーキー領域
            /// <summary>
            /// AREA_HCU sets the top bit. It fits only because the enum is uint, so casting it to
            /// int gives a negative value.
            /// </summary>
            AREA_HCU = (0x80000000),			//	HCU FLASH内蔵デバイスの場合のHCU領域
            AREA_EXTERNAL1 = (0x40000000),      //  RH850 E2B, E2L_ARC or E2L_FA
            AREA_SIPFLASH1 = (0x41000000),      //  SIP FLASH
            AREA_SIPFLASH2 = (0x41000001),      //  SIP FLASH
        };

        /// <summary> Authentication level </summary>
        public enum AuthenticationLevelType : uint
        {
            /// <summary> Authentication off </summary>
            None = 0,
            /// <summary> AL#2 On/AL#1 On </summary>
            AL0 = 4,
            /// <summary> AL#2 On/AL#1 Off </summary>
            AL1 = 3,
            /// <summary> AL#2 Off </summary>
            AL2 = 2,
        };

        /// <summary> Certificate verification method </summary>
        public enum CertificateVerificationMethodType
        {
            /// <summary> Signature </summary>
            Signature,
            /// <summary> CRC </summary>
            CRC,
        };

        /// <summary> Check set authentication level </summary>
        public enum SetAuthenticationLevelType
        {
            /// <summary> AL#2 On/AL#1 On or AL#2 On/AL#1 Off </summary>
            None,
            /// <summary> AL#2 Off </summary>
            AL2,
            /// <summary> AL#2 On/AL#1 Off </summary>
            AL1,
        };

        /// <summary> Endian type </summary>
        public enum EndianType : uint
        {
            /// <summary> Little Endian </summary>
            RFLG_ENDIAN_LITTLE = 0x00000002,
            /// <summary> Big Endian </summary>
            RFLG_ENDIAN_BIG = 0x00000004,
        };

        /// <summary> Entry mode </summary>
        public enum ModeEntryType : uint
        {
            /// <summary> Normal entry mode </summary>
            MODEENTRY_DEFAULT = 1,
            /// <summary> Manual entry mode </summary>
            MODEENTRY_MANUAL = 2,
            /// <summary> RX610, RX611 entry mode </summary>
            MODEENTRY_RX610 = 0x10,
            /// <summary> RX620, RX621, RX62N, RX62T entry mode </summary>
            MODEENTRY_RX620 = 0x11,
            /// <summary> RH850 Single CPU entry mode </summary>
            MODEENTRY_RH850_E1 = 0x20,
            /// <summary> RH850 Multi CPU entry mode </summary>
            MODEENTRY_RH850_E2 = 0x21,
            /// <summary> RH850 Multi CPU and Flash mode entry mode </summary>
            MODEENTRY_RH850_E2B = 0x22,
        };

        /// <summary> Erase option type </summary>
        public enum EraseOptionType : uint
        {
            /// <summary> Erase dlock </summary>
            EraseBlock,
            /// <summary> Erase specific area </summary>
            EraseAll,
            /// <summary> Erase chip </summary>
            EraseChip,
            EraseRange,
        };

        /// <summary> Flash status type </summary>
        public enum FlashStatusType : uint
        {
            /// <summary> Clear operation </summary>
            Clear,
            /// <summary> Execute operation </summary>
            Operation,
            /// <summary> Normal end of operation </summary>
            NormalEnd,
            /// <summary> Abnormal end of operation（without cancel operation）</summary>
            AbnormalEnd,
            /// <summary> Abnormal end of operation（cancel operation）</summary>
            Cancel,
        };

        /// <summary> Export file type </summary>
        public enum ReadType
        {
            /// <summary> Intel Hex file </summary>
            IntelHex,
            /// <summary> Motorola S-Record file </summary>
            SRecord,
            /// <summary> Binary range file </summary>
            Binary,
            /// <summary> Show file </summary>
            Show,
        };


        /// <summary> Read block bitmap type </summary>
        public enum ReadBlockBmpType : uint
        {
            /// <summary> Determined </summary>
            Determined,
            /// <summary> Indeterminate </summary>
            Indeterminate,
        };

        /// <summary> Read/Verify option type </summary>
        public enum VerifyOptionType : uint
        {
            /// <summary> Read command </summary>
            VerifyOPT_ReadCommand,
            /// <summary> Verify command </summary>
            VerifyOPT_VerifyCommand,
        };

        /// <summary> Reset pin level </summary>
        public enum ResetPinLvlType : uint
        {
            /// <summary> L level</summary>
            Low,
            /// <summary> H level </summary>
            High,
        };

        /// <summary> SVR mode </summary>
        public enum SVRModeType : uint
        {
            /// <summary> No set </summary>
            NoSet,
            /// <summary> Use file </summary>
            UseFile,
            /// <summary> Disable </summary>
            Disable,
        };


        /// <summary> アクセスウィンドウ制御種別 </summary>
        public enum AccessWindowControlType
        {
            /// <summary> 範囲外 </summary>
            Outside,
            /// <summary> 範囲内 </summary>
            Inside,
        };

        /// <summary> Protect data type </summary>
        public enum ProtectDataType : uint
        {
            /// <summary>
            /// These protect codes are single bits but the enum has no [Flags]. Combined values
            /// still work through OR and masks, but ToString will not list the names.
            /// </summary>
            PROTECT_ERASE = 0x00000001,
            PROTECT_WRITE = 0x00000002,
            PROTECT_READ = 0x00000004,
            PROTECT_IDMODE = 0x00000008,
            PROTECT_BOOTAREA = 0x00000010,
            PROTECT_CHIPERASE = 0x00000020,
            PROTECT_ICUS = 0x00010000,
            /// <summary>
            /// The codes are not declared in bit order: TESTMODE (0x100) comes after CONNECT
            /// (0x10000000), and LCKBOOT (0x00100000) comes last.
            /// </summary>
            PROTECT_CONNECT = 0x10000000,
            PROTECT_TESTMODE = 0x00000100,
            PROTECT_AL2 = 0x00200000,
            PROTECT_AL1 = 0x00400000,
            PROTECT_LCKBOOT = 0x00100000,
            // Option types of the security settings set into a buffer (SetOption, with
            // AL_ProtectOption); the same numbers as OPTTYPE_*.
            RFLG_MEM_SETTING_SETIDCODE = OptionDataType.OPTTYPE_ID,
            RFLG_MEM_SETTING_CODEFLASH_PWD = OptionDataType.OPTTYPE_CFPW,
            RFLG_MEM_SETTING_DATAFLASH_PWD = OptionDataType.OPTTYPE_DFPW,
            RFLG_MEM_SETTING_STATE = OptionDataType.OPTTYPE_DLM,
            RFLG_MEM_SETTING_BOUNDARY = OptionDataType.OPTTYPE_BOUNDARY,
            RFLG_MEM_KEY_SECKEY = OptionDataType.OPTTYPE_SECKEY,
            RFLG_MEM_KEY_NONSECKEY = OptionDataType.OPTTYPE_NONSECKEY,
            RFLG_MEM_KEY_USER = OptionDataType.OPTTYPE_RMAKEY,
            RFLG_MEM_SETTING_SECURITY = OptionDataType.OPTTYPE_SECURITY,
            RFLG_MEM_SETTING_RP = OptionDataType.OPTTYPE_READPROTECTION,
            RFLG_MEM_SETTING_RP_WREN = OptionDataType.OPTTYPE_READPROTECTIONFLAG,
            RFLG_MEM_SETTING_EXTRAOPTION = OptionDataType.OPTTYPE_EXTRAOPTION,
            RFLG_MEM_SETTING_EXTRAOPTION_WREN = OptionDataType.OPTTYPE_EXTRAOPTIONFLAG,
            RFLG_MEM_LOCKBIT_OPTION = OptionDataType.OPTTYPE_LOCKBITOPT,
            RFLG_MEM_SETTING_ANTI_ROLLBACK_CONFIG = OptionDataType.OPTTYPE_ARCCONFIG,
            RFLG_MEM_SETTING_BTBLS = OptionDataType.OPTTYPE_BTBLS,
            RFLG_MEM_SETTING_BTBLS_WREN = OptionDataType.OPTTYPE_BTBLSFLAG,
            RFLG_MEM_OEMROOTKEY_PROTECT = OptionDataType.OPTTYPE_OEMROOTKEYFLAG,
            RFLG_MEM_DLM_KEY_CERTIFICATE = OptionDataType.OPTTYPE_KEYCERT,
            RFLG_MEM_DLM_CODE_CERTIFICATE = OptionDataType.OPTTYPE_CODECERT,
            RFLG_MEM_SYNC_PURSUANCE = OptionDataType.OPTTYPE_CPUFLAG,
            RFLG_MEM_SETTING_SFLSH_OTP = OptionDataType.OPTTYPE_SIPOTPARRAY,
            RFLG_MEM_SETTING_SFLSH_STSREG = OptionDataType.OPTTYPE_SIPSTATUSREG,
            RFLG_MEM_SETTING_SFLSH_PMR = OptionDataType.OPTTYPE_SIPPMR,
        };

        /// <summary>
        /// This is a bit set. At present only bit 0 has a meaning.
        /// </summary>
        [Flags]
        public enum OemRootKeyFlags : uint
        {
            /// <summary>
            /// None means no protection is requested. Test for Protection with a mask.
            /// </summary>
            None = 0,
            Protection = 0x01,
            RFLG_MEM_OEMROOTKEY_PROTECT = Protection,
        }

        // Option type groups OR-ed with the option type of a buffer option (the native numbers
        // are the OPTTYPE_* values themselves).
        public const uint AL_AreaOption = 0x00000000;
        public const uint AL_ProtectOption = 0x00000000;

        public const string EMPTY_STR = "";
        public const string TOOL_AUTOSELECT = "Tool_AutoSelect";
        public const int MAX_OPTION_BYTE_ARRAY = 16;
        public const int DEF_MAX_SUPPORT_CLOCK = 8;
        public const int DEF_MAX_CPUCLOCK_RATIOS = 32;
        public const int DEF_MAX_ARRAY_NUM_BR = 32;

        // Protocol numbers reported by RFP_GetDeviceInfo(DEVINFO_PROTOCOL) (TypeCodeRFP PROT_*).
        public const uint RFLG_DEVICE_PROT_TYPE_78K0R = 0x50;
        public const uint RFLG_DEVICE_PROT_TYPE_RL78S3 = TypeCodeRFP.PROT_RL78_C;
        public const uint RFLG_DEVICE_PROT_TYPE_RV40FA = TypeCodeRFP.PROT_RV40F_A;
        public const uint RFLG_DEVICE_PROT_TYPE_RV40FB = TypeCodeRFP.PROT_RV40F_B;
        public const uint RFLG_DEVICE_PROT_TYPE_RX_GENERIC = TypeCodeRFP.PROT_GENERIC;
        public const uint RFLG_DEVICE_PROT_TYPE_RH850_E2X = TypeCodeRFP.PROT_RH850_2B;
        public const uint RFLG_DEVICE_PROT_TYPE_RH850_U2A_U2B = TypeCodeRFP.PROT_RH850_2C;
        public const uint RFLG_DEVICE_PROT_TYPE_RH850_U2C = 33;
        public const uint RFLG_DEVICE_PROT_TYPE_RH850_EPF = 34;
        public const uint RFLG_DEVICE_PROT_TYPE_RA8T1 = TypeCodeRFP.PROT_RA8_A;
        public const uint RFLG_DEVICE_PROT_TYPE_RCR_L1A_A = TypeCodeRFP.PROT_RCAR_U5L;
        public const uint RFLG_DEVICE_PROT_TYPE_SWDFLASHWRITER = TypeCodeRFP.PROT_SWD_A;
        public const uint RFLG_DEVICE_PROT_TYPE_DA = TypeCodeRFP.PROT_DA;

        // id_type codes handed to the query callback (TypeCodeRFP SECTYPE_*).
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_ID_CODE = TypeCodeRFP.SECTYPE_ID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_FLASH_PASS = TypeCodeRFP.SECTYPE_CFPW;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_EEPFLASH_PASS = TypeCodeRFP.SECTYPE_DFPW;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_OCD_ID = TypeCodeRFP.SECTYPE_OCDID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_EEPFLASH_ID = TypeCodeRFP.SECTYPE_DATAFLASHID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_CTEST_ID = TypeCodeRFP.SECTYPE_CTESTID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_RHSIF_ID = TypeCodeRFP.SECTYPE_RHSIFID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID = TypeCodeRFP.SECTYPE_CUSTOMERID;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_B = TypeCodeRFP.SECTYPE_CUSTOMERIDB;
        public const uint RFLG_FUNC_UINITCODE_PROT_ADD_RH_CUSTOMER_ID_C = TypeCodeRFP.SECTYPE_CUSTOMERIDC;
        public const uint RFLG_FUNC_UINITCODE_SET_AUTHKEY_SECDBG = TypeCodeRFP.SECTYPE_SECKEY;
        public const uint RFLG_FUNC_UINITCODE_SET_AUTHKEY_NONSECDBG = TypeCodeRFP.SECTYPE_NONSECKEY;
        public const uint RFLG_FUNC_UINITCODE_SET_AUTHKEY_RMA = TypeCodeRFP.SECTYPE_RMAKEY;
        public const uint RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL2 = TypeCodeRFP.SECTYPE_AL2KEY;
        public const uint RFLG_FUNC_UINITCODE_SET_AUTHKEY_AL1 = TypeCodeRFP.SECTYPE_AL1KEY;

        // Option types read back from a buffer (the same numbers as OptionDataType).
        public enum OptionType : uint
        {
            OPT_OPBT = TypeCodeRFP.OPTTYPE_OPBT,
            OPT_OPBTEX = TypeCodeRFP.OPTTYPE_OPBTEX,
            OPT_FAW = TypeCodeRFP.OPTTYPE_FAW,
            OPT_FAWCTRL = TypeCodeRFP.OPTTYPE_FAWFLAG,
            OPT_IDCODE = TypeCodeRFP.OPTTYPE_ID,
            OPT_PW_CODE = TypeCodeRFP.OPTTYPE_CFPW,
            OPT_PW_DATA = TypeCodeRFP.OPTTYPE_DFPW,
            OPT_LOCK = TypeCodeRFP.OPTTYPE_LOCKBIT,
            OPT_OTP = TypeCodeRFP.OPTTYPE_OTP,
            OPT_LCST = TypeCodeRFP.OPTTYPE_DLM,
            OPT_BNYBL = TypeCodeRFP.OPTTYPE_BOUNDARY,
            OPT_ICUS2ND = TypeCodeRFP.OPTTYPE_SECURITY,
            OPT_PRGRP = TypeCodeRFP.OPTTYPE_READPROTECTIONFLAG,
            OPT_LOCKREG = TypeCodeRFP.OPTTYPE_LOCKBITOPT,
            OPT_AROL = TypeCodeRFP.OPTTYPE_ARCCONFIG,
            OPT_BTBLS = TypeCodeRFP.OPTTYPE_BTBLS,
            OPT_BTBLSCTRL = TypeCodeRFP.OPTTYPE_BTBLSFLAG,
            OPT_CPU_FLG = TypeCodeRFP.OPTTYPE_CPUFLAG,
        }

        public enum DeviceOptionDataType : uint
        {
            DOPT_LOCK = TypeCodeRFP.OPTTYPE_LOCKBIT,
            DOPT_OTP = TypeCodeRFP.OPTTYPE_OTP,
        }

        public enum GET_DeviceInfoType : uint
        {
            RFI_GET_AREA_NUM = TypeCodeRFP.DEVINFO_AREANUM,
            RFI_GET_ID_SIZE = TypeCodeRFP.DEVINFO_IDSIZE,
            RFI_GET_PW_SIZE = TypeCodeRFP.DEVINFO_PWSIZE,
            RFI_GET_OPBT_SIZE = TypeCodeRFP.DEVINFO_OPBTSIZE,
            RFI_GET_OPBTEX_SIZE = TypeCodeRFP.DEVINFO_OPBTEXSIZE,
            RFI_GET_INJECTION_SIZE = TypeCodeRFP.DEVINFO_AUTHKEYSIZE,
            RFI_GET_SUPPORT_OPTION = TypeCodeRFP.DEVINFO_SUPPORT_OPT,
            RFI_GET_SECURITY_ID = TypeCodeRFP.DEVINFO_SUPPORT_CHKSUM,
            RFI_GET_SUPPORT_ICUS = TypeCodeRFP.DEVINFO_SUPPORT_ICUS,
            RFI_GET_SUPPORT_ENDIAN = TypeCodeRFP.DEVINFO_SUPPORT_BIENDIAN,
            RFI_GET_SUPPORT_FAW = TypeCodeRFP.DEVINFO_SUPPORT_FAW,
            RFI_GET_SUPPORT_TM = TypeCodeRFP.DEVINFO_SUPPORT_TM,
            RFI_GET_SUPPORT_GENERIC_AWPR = TypeCodeRFP.DEVINFO_SUPPORT_AWPR,
            RFI_GET_SUPPORT_SVR = TypeCodeRFP.DEVINFO_SUPPORT_SVR,
            RFI_GET_SUPPORT_HEADER = TypeCodeRFP.DEVINFO_SUPPORT_HEADER,
            RFI_GET_SUPPORT_EXTERNAL_MEMORY_AREA = TypeCodeRFP.DEVINFO_SUPPORT_EXT_MEMORY,
            RFI_GET_HASCMD_BLANKCHECK = TypeCodeRFP.DEVINFO_CMD_BLKCHK,
            RFI_GET_HASCMD_VERIFY = TypeCodeRFP.DEVINFO_CMD_VRFDEV,
            RFI_GET_HASCMD_READ = TypeCodeRFP.DEVINFO_CMD_READ,
            RFI_GET_SUPPORT_TZ = TypeCodeRFP.DEVINFO_TRUSTZONE,
            RFI_GET_DEVICE_NAME = TypeCodeRFP.DEVINFO_NAME,
            RFI_GET_PROTOCOL_VERSION = TypeCodeRFP.DEVINFO_PROTOCOL,
        }

        public enum UnlockType : uint
        {
            ID = TypeCodeRFP.SECTYPE_ID,
            CFPW = TypeCodeRFP.SECTYPE_CFPW,
            DFPW = TypeCodeRFP.SECTYPE_DFPW,
            OID = TypeCodeRFP.SECTYPE_OCDID,
            DID = TypeCodeRFP.SECTYPE_DATAFLASHID,
            CTID = TypeCodeRFP.SECTYPE_CTESTID,
            SID = TypeCodeRFP.SECTYPE_RHSIFID,
            CIDA = TypeCodeRFP.SECTYPE_CUSTOMERID,
            CIDB = TypeCodeRFP.SECTYPE_CUSTOMERIDB,
            CIDC = TypeCodeRFP.SECTYPE_CUSTOMERIDC,
            SecKey = TypeCodeRFP.SECTYPE_SECKEY,
            NonSecKey = TypeCodeRFP.SECTYPE_NONSECKEY,
            ROtpKey = TypeCodeRFP.SECTYPE_RMAKEY,
            AL2AKey = TypeCodeRFP.SECTYPE_AL2KEY,
            AL1AKey = TypeCodeRFP.SECTYPE_AL1KEY,
        }

        public enum RFI_SetInfoType : uint
        {
            RFP_CONNECTINFO_RHID_OCDID = TypeCodeRFP.SECTYPE_OCDID,
            RFP_CONNECTINFO_RHID_DF_ID = TypeCodeRFP.SECTYPE_DATAFLASHID,
            RFP_CONNECTINFO_RHID_CTEST_ID = TypeCodeRFP.SECTYPE_CTESTID,
            RFP_CONNECTINFO_RHID_RHSIF_ID = TypeCodeRFP.SECTYPE_RHSIFID,
            RFP_CONNECTINFO_RHID_CUSTOMERID = TypeCodeRFP.SECTYPE_CUSTOMERID,
            RFP_CONNECTINFO_RHID_CUSTOMERID_B = TypeCodeRFP.SECTYPE_CUSTOMERIDB,
            RFP_CONNECTINFO_RHID_CUSTOMERID_C = TypeCodeRFP.SECTYPE_CUSTOMERIDC,
            RFP_CONNECTINFO_SECKEY = TypeCodeRFP.SECTYPE_SECKEY,
            RFP_CONNECTINFO_NONSECKEY = TypeCodeRFP.SECTYPE_NONSECKEY,
            RFP_CONNECTINFO_ACK_RMAKEY = TypeCodeRFP.SECTYPE_RMAKEY,
            RFP_CONNECTINFO_AL2KEY = TypeCodeRFP.SECTYPE_AL2KEY,
            RFP_CONNECTINFO_AL1KEY = TypeCodeRFP.SECTYPE_AL1KEY,
        }

        // Key types asked with RFP_VerifyDeviceOption (OPTTYPE_* key codes, API.LoadKeyType).
        public enum RFP_INJECTION_STATUS : uint
        {
            RFP_INJECTION_STATUS_BLANKKEY = TypeCodeRFP.OPTTYPE_BLANKKEY,
            RFP_INJECTION_STATUS_SECKEY = TypeCodeRFP.OPTTYPE_SECKEY,
            RFP_INJECTION_STATUS_NONSECKEY = TypeCodeRFP.OPTTYPE_NONSECKEY,
            RFP_INJECTION_STATUS_USERKEY = TypeCodeRFP.OPTTYPE_RMAKEY,
            RFP_INJECTION_STATUS_USERKEYACK = TypeCodeRFP.OPTTYPE_RMAACKKEY,
            RFP_INJECTION_STATUS_AL2KEY = TypeCodeRFP.OPTTYPE_AL2KEY,
            RFP_INJECTION_STATUS_AL1KEY = TypeCodeRFP.OPTTYPE_AL1KEY,
            RFP_INJECTION_STATUS_OEMROOTKEY_0 = TypeCodeRFP.OPTTYPE_OEMROOTKEY0,
            RFP_INJECTION_STATUS_OEMROOTKEY_1 = TypeCodeRFP.OPTTYPE_OEMROOTKEY1,
            RFP_INJECTION_STATUS_OEMROOTKEY_2 = TypeCodeRFP.OPTTYPE_OEMROOTKEY2,
            RFP_INJECTION_STATUS_OEMROOTKEY_3 = TypeCodeRFP.OPTTYPE_OEMROOTKEY3,
        }

        // Bits of the security setting word (OPTTYPE_SECURITY), the PROTECT_* bits.
        public enum OptionData : uint
        {
            SECURITY_SETTING_DIS_ERASE = TypeCodeRFP.PROTECT_ERASE,
            SECURITY_SETTING_DIS_PROGRAM = TypeCodeRFP.PROTECT_WRITE,
            SECURITY_SETTING_DIS_READ = TypeCodeRFP.PROTECT_READ,
            SECURITY_SETTING_ID_AUTHEN = TypeCodeRFP.PROTECT_IDMODE,
            SECURITY_SETTING_DIS_BOOTPROG = TypeCodeRFP.PROTECT_BOOTAREA,
            SECURITY_SETTING_DIS_INIT = TypeCodeRFP.PROTECT_CHIPERASE,
            SECURITY_SETTING_DIS_TEST = TypeCodeRFP.PROTECT_TESTMODE,
            SECURITY_SETTING_ICUS = TypeCodeRFP.PROTECT_ICUS,
            SECURITY_SETTING_SERIAL_PROG = TypeCodeRFP.PROTECT_CONNECT,
            SECCURITY_SETTING_LOCK_BOOT_TRANSITION = TypeCodeRFP.PROTECT_LCKBOOT,
            SECCURITY_SETTING_DIS_AUTHEN_AL2 = TypeCodeRFP.PROTECT_AL2,
            SECCURITY_SETTING_DIS_AUTHEN_AL1 = TypeCodeRFP.PROTECT_AL1,
        }

        // The same bits read back (OPT_ICUS2ND).
        [Flags]
        public enum ICUSFlags : uint
        {
            DisableEraseCmd = OptionData.SECURITY_SETTING_DIS_ERASE,
            DisableProgramCmd = OptionData.SECURITY_SETTING_DIS_PROGRAM,
            DisableReadCmd = OptionData.SECURITY_SETTING_DIS_READ,
            SecurityMode = OptionData.SECURITY_SETTING_ID_AUTHEN,
            DisableBootProgram = OptionData.SECURITY_SETTING_DIS_BOOTPROG,
            DisableIDAuth = OptionData.SECURITY_SETTING_DIS_INIT,
            DisableTestmode = OptionData.SECURITY_SETTING_DIS_TEST,
            SmartPkg = OptionData.SECURITY_SETTING_ICUS,
            DisableSerialProgram = OptionData.SECURITY_SETTING_SERIAL_PROG,
            DisableLockBootTransition = OptionData.SECCURITY_SETTING_LOCK_BOOT_TRANSITION,
            DisableAuthenticationAL2 = OptionData.SECCURITY_SETTING_DIS_AUTHEN_AL2,
            DisableAuthenticationAL1 = OptionData.SECCURITY_SETTING_DIS_AUTHEN_AL1,
        }

        public enum TrustZoneInjectionKeyType : uint
        {
            OwnerAuthPublicKey = 0x400,
            KuFwAuthKeyPairKey = 0x401,
            KuFwAuthKeyPairNonce = 0x402,
            AesKey = 0x403,
            ShaDigest = 0x404,
        }

        public enum TrustZonePKIInjectionKeyType : uint
        {
            NonSecurePrivateKey = 0x410,
            NonSecureCertificate = 0x411,
        }

        public enum DRV_Type : uint
        {
            RFLG_DRV_SCAN_S = 1,
            RFLG_DRV_SCAN_R = 2,
        }

        // Flags of RFP_Open.
        public enum OpenMode : uint
        {
            Offline = TypeCodeRFP.RFLG_OFFLINE,
            Query = 0x00000002,
            EnableDebugLog = TypeCodeRFP.RFLG_ENABLEDEBUGLOG,
        }

        public enum CpuFlagType : uint
        {
            Enable1 = TypeCodeRFP.CPUFLAG_CHANGE_CPU1,
            Couete = TypeCodeRFP.CPUFLAG_NOSECEX_CPU1,
        }

        public enum AWControlFlags : uint
        {
            Disable = TypeCodeRFP.FAW_PROTECT,
            Inside = TypeCodeRFP.FAW_CONTROL,
        }

        public enum ProgramProtectionFlags : uint
        {
            Dislable = TypeCodeRFP.RP_PROTECT,
        }

        public enum BTBLSControlType : uint
        {
            Disable = TypeCodeRFP.BTBLS_PROTECT,
        }

        public enum WriteMode : uint
        {
            WithAutoErase = 0,
        }

        public enum SunapiProtocolType : uint
        {
            RPType2 = TypeCodeRFP.PROT_RA6E2,
        }

        public enum SpecialOperationType : uint
        {
            SWAS_RECOVER = TypeCodeRFP.BOOT_SWASRECOVER,
        }

        public enum RFI_SetIdCodeProtectType : uint
        {
            RFI_IDCODE_TYPE_AUTH = TypeCodeRFP.RQT_IDAUTH,
        }

        // Mode entry handed to RFP_ConnectEx when the connect pins are set by the user.
        public enum EntryType : uint
        {
            ENTRYTYPE_SETINITIAL = TypeCodeRFP.MODEENTRY_MANUAL,
        }

    }
}
