using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using static RFPV3.CUI;

namespace RFPV3
{
    #region type define
    /// <summary>
    /// RFP ErrorCode Define
    /// </summary>
    public static class ErrorCodeRFP
    {
        /// <summary> Fail </summary>
        public const UInt32 RFP_ERR                        = 0xE0FFFFFF;
        /// <summary> Success </summary>
        public const UInt32 RFP_OK	                       = 0x00000000;

        //# Fatal Error #//
        /// <summary> 動的メモリ不足。システムリソースの状態により異常動作発生の可能性あり </summary>
        public const UInt32 RFPERR_OUTOFMEMORY			   = 0xEF000001;   //  Out of memory
        /// <summary> アプリケーション内部エラー。異常動作発生の可能性あり </summary>
        public const UInt32 RFPERR_FATAL				   = 0xEF00FFFF;   //  RFP internal error

        //# Argument Error #//
        /// <summary> 不正な引数エラー。パラメータの引数の値が不正現在の不正状態） </summary>
        public const UInt32 RFPERR_INVALID_ARG			   = 0xE2000001;   //  Invalid argument
        /// <summary> 不正なハンドル。ハンドルがすでに解放/変更されているか、ハンドルラプタがNullになっている。 </summary>
        public const UInt32 RFPERR_INVALID_HANDLE		   = 0xE2000002;   //  Invalid handle
        /// <summary> RH850で使用時に発生するエラー。RH850でエンディアン指定を必須の関数（Setup／BlankCheck／Read／Write／Erase／EraseWrite／Verify）で指定が無いとこのエラーが発生する </summary>
        public const UInt32 RFPERR_REQUIRE_ENDIAN		   = 0xE2000003;   //  Require endian type
        /// <summary> 有効範囲以外のサイズ指定 </summary>
        public const UInt32 RFPERR_INVALID_SIZE			   = 0xE2000004;   //  Invalid data size
        /// <summary> 不正なアドレス指定 </summary>
        public const UInt32 RFPERR_INVALID_ADDRESS		   = 0xE2000005;   //  Invalid address
        /// <summary> 当該デバイス/ツールで非対応の領域を指定したときに発生 例：80PinのRL78デバイスでcode3を指定する時など </summary>
        public const UInt32 RFPERR_UNSUPPORTED_AREA		   = 0xE2000006;   //  Unsupported memory area

        
        //# Configuration Error #//
        /// <summary> 不正なツール設定。 </summary>
        public const UInt32 RFPERR_BAD_TOOL_CONFIG         = 0xE2000101;   //  Bad emulator configuration
        /// <summary>
        /// The codes in this group share the high byte 0xE2 with the argument errors. Only the
        /// third byte (0x01 here) tells the configuration group apart.
        /// </summary>
        public const UInt32 RFPERR_BAD_FREQUENCY           = 0xE2000102;   //  Bad emulator frequency
        public const UInt32 RFPERR_BAD_BAUDRATE            = 0xE2000103;   //  Bad UART frequency
        public const UInt32 RFPERR_BAD_VOLTAGE             = 0xE2000104;   //  Bad voltage
        public const UInt32 RFPERR_UNSUPPORTED_FUNCTION    = 0xE2000105;   //  Unsupported function
        public const UInt32 RFPERR_ILLEGAL_CALL            = 0xE2000106;   //  Illegal function call
        public const UInt32 RFPERR_REQUIRE_PARAMETER       = 0xE2000107;   //  Require device parameter not specifies
        public const UInt32 RFPERR_HEX_ROMMODE             = 0xE2000108;
        //# Cancel Error #//
        /// <summary> キャンセルボタンでキャンセルした場合に発生 </summary>
        public const UInt32 RFPERR_CANCEL				   = 0xE3000001;   //  Cancel
        /// <summary>
        /// The file codes in 0xE30000xx skip 0xE3000003. Do not assume the numbers are consecutive.
        /// </summary>
        public const UInt32 RFPERR_FILE_NOT_FOUND          = 0xE3000002;   //  File is not found
        /// <summary> ファイルが開けなかった時に発生 </summary>
        public const UInt32 RFPERR_CANNOT_OPEN			   = 0xE3000004;   //  File open error
        public const UInt32 RFPERR_FILE_ALREADY_EXISTS     = 0xE3000005;   //  Output file is already exists
        public const UInt32 RFPERR_CANNOT_SAVE             = 0xE3000006;   //  Cannot save file
        public const UInt32 RFPERR_UNSUPPORTED_FILE        = 0xE3000007;   //  Unsupported file
        public const UInt32 RFPERR_BAD_FILE                = 0xE3000008;   //  Bad file format
        public const UInt32 RFPERR_INVALID_PASSWORD        = 0xE3000009;   //  Invalid password

        

        //# Operation Error #//
        public const UInt32 RFPERR_DATA_ALREADY_EXISTS     = 0xE3000101;   //  Data is already exists
        /// <summary>
        /// The operation errors are 0xE30001xx and skip 0xE300010E. Handle them by exact value.
        /// </summary>
        public const UInt32 RFPERR_OPTION_NOT_FOUND        = 0xE3000102;   //  Option data not found in option file
        public const UInt32 RFPERR_BAD_OPTION              = 0xE3000103;   //  Bad option data
        public const UInt32 RFPERR_DATA_OVERFLOW           = 0xE3000104;   //  Data overflow between multiple range inputs
        public const UInt32 RFPERR_NO_RESPONSE             = 0xE3000105;   //  Not response from RFP 

        /// <summary> Target device mismatch </summary>
        public const UInt32 RFPERR_UNSUPPORTED_DEVICE	   = 0xE3000106;   //  Unsupported device
        /// <summary> ファイルデータとターゲットデバイスの不一致 </summary>
        public const UInt32 RFPERR_DEVICE_MISMATCH		   = 0xE3000107;   //  Device mismatch
        /// <summary>
        /// NO_DATA means there was nothing to write. It is a separate code from COMPARE, so callers
        /// can treat an empty input differently from a mismatch.
        /// </summary>
        public const UInt32 RFPERR_NO_DATA                 = 0xE3000108;   //  No data to write
        public const UInt32 RFPERR_AREA_OVER               = 0xE3000109;   //  Out of range
        /// <summary> Compare error </summary>
        public const UInt32 RFPERR_COMPARE				   = 0xE300010A;   //  Compare error
        public const UInt32 RFPERR_COMPARE_OPTION          = 0xE300010B;   //  Option data compare error
        public const UInt32 RFPERR_RECV_PACKET             = 0xE300010C;   //  Receive packet error
        public const UInt32 RFPERR_INVALID_RESPONSE        = 0xE300010D;   //  Invalid response
        public const UInt32 RFPERR_UNSUPPORTED_EXTFLASH    = 0xE300010F;   //  Unsupported external flash

        //# Communication Error #//
        public const UInt32 RFPERR_COMM_NOT_FOUND          = 0xE3000201;   //  No communication port
        /// <summary>
        /// Communication errors are 0xE30002xx; COMM_NOT_SUPPORTED at 0xE30002FE belongs to the
        /// same range.
        /// </summary>
        public const UInt32 RFPERR_COMM_ALREADY_USED       = 0xE3000202;   //  Communication port already used
        public const UInt32 RFPERR_COMM_CONNECT            = 0xE3000203;   //  Cannot connect to communication port
        public const UInt32 RFPERR_COMM_SENDRECV           = 0xE3000204;   //  Cannot send/receive through communication port
        public const UInt32 RFPERR_COMM_UPDATE             = 0xE3000205;   //  Firmware version error(RFP/Emulator)
        public const UInt32 RFPERR_COMM_INITIALIZE         = 0xE3000206;   //  Initialize emulator error
        public const UInt32 RFPERR_NO_POWER_SUPPLY         = 0xE3000207;   //  Not supply power to external pins 

        /// <summary> 未実装機能 </summary>
        public const UInt32 RFPERR_COMM_NOT_SUPPORTED	   = 0xE30002FE;	//  Not supported function 

        //# Authentication Level Error #//
        /// <summary> 認証レベルエラー </summary>
        public const UInt32 RFPERR_REQUIRE_AUTH				= 0xE3000901;
        /// <summary> 認証不正な遷移時のエラー </summary>
        public const UInt32 RFPERR_TRANSIT_STATE			= 0xE3000902;


        //# Runtime Error #//
        /// <summary> 電源衝突発生 </summary>
        public const UInt32 RFPERR_POWER_COLLISION		   = 0xE4000001;	//  Target voltage is not stable
        /// <summary> リセット信号がLow </summary>
        public const UInt32 RFPERR_RESET_LOW			   = 0xE4000002;	//  Reset signal is low
        /// <summary> Receive timeout </summary>
        public const UInt32 RFPERR_RECV_TIMEOUT			   = 0xE4000003;	//  Receive timeout
        /// <summary> Framing error </summary>
        public const UInt32 RFPERR_RECV_FERR			   = 0xE4000004;	//  Framing Error
        /// <summary> Parity error </summary>
        public const UInt32 RFPERR_RECV_PERR			   = 0xE4000005;	//  Parity Error
        /// <summary> Overrun error </summary>
        public const UInt32 RFPERR_RECV_OERR			   = 0xE4000006;	//  Overrun Error

        



        //# Target Device Error #//
        public const UInt32 RFPERR_DEV_UNKNOWN             = 0xE1000001;   // Unknown Error
        /// <summary>
        /// Device-side errors are 0xE10000xx and skip 0xE100000B.
        /// </summary>
        public const UInt32 RFPERR_DEV_FATAL               = 0xE1000002;   // Fatal Error
        public const UInt32 RFPERR_DEV_NOT_SUPPORTED       = 0xE1000003;   // Not Supported
        public const UInt32 RFPERR_DEV_SENDDATA            = 0xE1000004;   // Send Data Error
        public const UInt32 RFPERR_DEV_OSCCLOCK            = 0xE1000005;   // Selecting Oscillation Clock Error 
        public const UInt32 RFPERR_DEV_CPUCLOCK            = 0xE1000006;   // Setting of CPU Operation Clock Error
        public const UInt32 RFPERR_DEV_AUTHENTICATION      = 0xE1000007;   // Authentication Error
        public const UInt32 RFPERR_DEV_ADDRESS             = 0xE1000008;   // Address Error
        public const UInt32 RFPERR_DEV_BAUDRATE            = 0xE1000009;   // Transmit Speed(BitRate) Error
        public const UInt32 RFPERR_DEV_SEQUENCER           = 0xE100000A;   // Code Flash P/E Sequencer Error 
        public const UInt32 RFPERR_DEV_CONNECT             = 0xE100000C;   // Communication Error
        public const UInt32 RFPERR_DEV_FLOW                = 0xE100000D;   // Command Flow Error
        public const UInt32 RFPERR_DEV_PROTECTION          = 0xE100000E;   // Protection Error
        public const UInt32 RFPERR_DEV_BLANK               = 0xE100000F;   // Blank Check Error
        public const UInt32 RFPERR_DEV_VERIFY              = 0xE1000010;   // Verify Check Error
        public const UInt32 RFPERR_DEV_WRITE               = 0xE1000011;   // Write Error
        public const UInt32 RFPERR_DEV_ERASE               = 0xE1000012;   // Erase Error
        public const UInt32 RFPERR_DEV_READ                = 0xE1000013;   // Read Error
        public const UInt32 RFPERR_DEV_DIRTY               = 0xE1000014;   // Dirty Flag is on
        public const UInt32 RFPERR_DEV_PARAMETER           = 0xE1000015;   // Parameter Error
        public const UInt32 RFPERR_DEV_SECURITY            = 0xE1000016;
        public const UInt32 RFPERR_DEV_EXTFLASH            = 0xE1000017;
        public const UInt32 RFPERR_DEV_SIPFLASH            = 0xE1000018;

        /// <summary>
        /// 0xE6 holds codes specific to the native library. The boot loader ones are 0xE60001xx.
        /// </summary>
        public const UInt32 RFPERR_DEVICE_CPUSTOPCLK       = 0xE6000001;
        //# RFP Specific Error #//
        public const UInt32 RFPERR_UPLOAD_BOOTLOADER       = 0xE6000101;
        public const UInt32 RFPERR_COMM_BOOTLOADER         = 0xE6000102;


        //# Warning #//
        /// <summary> ID不一致 </summary>
        public const UInt32 RFPWRN_IDMISMATCH              = 0x83000001;	//  ID code mismatch
        /// <summary> Code flash password mismatch </summary>
        public const UInt32 RFPWRN_CFPWMISMATCH            = 0x83000002;	//  Control firmware password mismatch
        /// <summary> Data flash password mismatch </summary>
        public const UInt32 RFPWRN_DFPWMISMATCH            = 0x83000003;	//  Data firmware password mismatch
        /// <summary> IDコード未設定 </summary>
        public const UInt32 RFPWRN_IDNOTSET                = 0x83000101;	//  ID code not set
        /// <summary>
        /// Warnings have high byte 0x83 and errors 0xE0 to 0xEF, and both differ from RFP_OK. A
        /// caller that tests only "== RFP_OK" will treat a warning as a failure.
        /// </summary>
        public const UInt32 RFPWRN_UPDATEFIRMWARE          = 0x83000201;	//  Update firmware
    }

    /// <summary>
    /// RfpFileType
    /// </summary>
    public enum RfpFileType : UInt32
	{
		/// <summary>
		/// The file type codes are spaced apart (1, 2, 0x0A, 0x0C, 0x14 and so on). RPE, RPE_IMAGE
		/// and RPE_SECURE are 0x28 to 0x2A.
		/// </summary>
		UNKNOWN	    = 0x0000,
		SREC		= 0x0001,
		IHEX		= 0x0002,
		RPI	    	= 0x000A,
		RPI_SECURE	= 0x000C,
		HCU	    	= 0x0014,
		DDI			= 0x001E,
        RPE         = 0x0028,
        RPE_IMAGE   = 0x0029,
        RPE_SECURE  = 0x002A,
		KEY			= 0x0032,
		SFP			= 0x003c,
 		/// <summary>
 		/// BINARY is 0xffff, far from the other codes, so it cannot clash with them.
 		/// </summary>
 		BINARY      = 0xffff,       // バイナリ指定
    }
   
    /// <summary>
    /// RFP ExternallLoader Info
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_ExternalLoaderInfo
    {
        /// <summary>
        /// Pack = 1 removes all padding, so the layout must match the native record byte for byte:
        /// 64+256+64+4+64+4+4+1+128+128 = 717 bytes. Changing field order or type breaks the
        /// exchange.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        /// <summary>
        /// ByValTStr keeps a fixed buffer that includes the terminator, so at most 255 characters
        /// are usable and longer names are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string loader_file_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string device_name;
        public uint start_address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string external_memory_name;
        public uint external_memory_size;
        public uint write_unit;
        /// <summary>
        /// sector_num is one byte, so the uint fields after it are not aligned. This holds only
        /// because Pack = 1.
        /// </summary>
        public byte sector_num;
        /// <summary>
        /// Fixed array of 32 entries. It must be allocated with exactly 32 elements before it is
        /// passed to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] sector_size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] sector_count;
    }

    /// <summary>
    /// RFP Memory Area Info
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_MemoryAreaInfo
    {
        /// <summary>
        /// The record is 8 × 4 + 64 = 96 bytes, with the name last.
        /// </summary>
        public uint area;             // エリア識別子
        public uint address;          // 開始アドレス
        public uint size;             // サイズ（バイト単位）
        /// <summary>
        /// Write, erase, sum and read unit sizes are in bytes, like size. An operation on this area
        /// should use a start and length that are whole multiples of the matching unit.
        /// </summary>
        public uint write_unitsize;    // （書込最少サイズ）
        public uint erase_unitsize;    // （消去最少サイズ）
        public uint sum_unitsize;
        public uint read_unitsize;     
        public uint attribute;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;     		// エリア名 
    };
	
    /// <summary>
    /// RFP Common List Info
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_CommListInfo
    {
        /// <summary>
        /// The record is 64 + 80 + 1 + 4 = 149 bytes. enable is a single byte, not a 4-byte BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;	        // ポート名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string desc_name;		//  説明的な名前
        public byte enable;			// 使用可能の場合 0 以外
        public uint flag;			// 予約
    };

    /// <summary>
    /// RFP Common Status
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct  RFP_CommStatus
    {
        /// <summary>
        /// The record is 64 + 4 + 4 + 2 = 74 bytes with no padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        public uint version_old;		//  古いバージョン
        public uint version;			//  バージョン
        public ushort vcc;			//  ターゲットの電源電圧
    };

    /// <summary>
    /// RFP Target Status
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_TargetStatus
    {
        /// <summary>
        /// uvcc is in units of 10 mV, e.g. 330 means 3.30 V. The whole record is 8 bytes.
        /// </summary>
        public ushort uvcc;		//  Target(User) Vcc [x10mV]
        public byte ucon;		//  Target users use flag (0:not use)
        public byte urst;		//  Target Reset signal state (0:L / 1:H)
        public uint port_bit;	//  1ビットずつに固定コントロールポートの状態(1:High 0:Low) ※V850ES用
    }

    /// <summary>
    /// The byte fields fall between uint fields, so this 26-byte layout depends on Pack = 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_BaudrateInfo
    {
        public byte setup_required;
        public uint cpu_clock;
        public uint peri_clock;
        public byte baud_type;
        public uint baud_min;
        public uint baud_max;
        public uint baud_num;
        public uint baud_default;
    }

    /// <summary>
    /// オシレータ情報取得の情報（Multi領域構造体用）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RFP_ClockInfo
    {
        /// <summary>
        /// All clock limits are in kHz, e.g. 8000 means 8 MHz. The record is 164 bytes.
        /// </summary>
        public byte setup_required;	// セットアップ実行要否
        public uint osc_min;			// OSC最小 [KHz]
        public uint osc_max;			// OSC最大 [KHz] 
        public uint cpu_min;			// CPU最小 [KHz]
        public uint cpu_max;			// CPU最大 [KHz]
        public uint pclk_min;		// 周辺最小 [KHz]
        public uint pclk_max;		// 周辺最大 [KHz]
        /// <summary>
        /// supportclk holds at most 8 entries. cpuratio and pclkratio each hold at most 32.
        /// </summary>
        public byte supportclk_num;	// 対応系データ
        /// <summary>
        /// This array must be allocated with exactly 8 elements before it goes to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] supportclk;	// 対応系データ
        public byte cpuratio_num;	// 対応CPU比データ
        /// <summary>
        /// The 32 ushorts take 64 bytes. Allocate exactly 32 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] cpuratio;          // 対応CPU比データ
        public byte pclkratio_num;	// 対応PCLK比データ
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] pclkratio;         // 対応PCLK比データ
    }


    /// <summary>
    /// RFP InfoMemoryAreaData
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InfoAreaData
    {
        /// <summary>
        /// The record is five uints, 20 bytes. start_addr and end_addr are plain uints with no
        /// order enforced here.
        /// </summary>
        public UInt32 area_type;	// 消去対象のエリア番号
        public UInt32 target;
        public UInt32 addr_type;
        public UInt32 start_addr;
        public UInt32 end_addr;
    };


    /// <summary>RFP INFOBEGIN 構造体</summary>
    /// <remarks>
    ///	  通知情報の開始通知時に使用される情報を格納する構造体
    /// </remarks>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct InfoBeginData
	{
		/// <summary>
		/// num and total_num come from the native library's start notification. Together with the
		/// struct packing this gives an 8-byte record.
		/// </summary>
		public UInt32 num;				// 番号
		public UInt32 total_num;		// 項目数
	};
	#endregion

	#region interface
    /// <summary>
    /// Interface
    /// </summary>
    public interface IFlashOperation
    {
        /// <summary>
        /// Every operation returns a code from ErrorCodeRFP. RFP_OK is 0 and any other value,
        /// warnings included, is not plain success.
        /// </summary>
        UInt32 Signature();

        /// <summary>
        /// isblank is an out value and is always assigned. Read it only when the return code is
        /// RFP_OK.
        /// </summary>
        UInt32 BlankCheck(out bool isblank);

        UInt32 EraseChip();

        /// <summary>
        /// The flags are positional and all of the same type, so swapping two arguments still
        /// compiles. Check the order whenever this signature is changed.
        /// </summary>
        UInt32 AutoProcedure(bool runErase, bool runWrite, bool runVerify, bool runWriteOption, bool runVerifyOption, bool runChecksum, bool isChipMode);

        UInt32 ChecksumDevice();

        UInt32 ChecksumFile();

        UInt32 ReadBlockInfo();

        UInt32 ReadDeviceInfo();

        UInt32 ReadMemory();

        /// <summary>
        /// Takes the list of changes to apply. Behaviour on an empty list depends on the
        /// implementation.
        /// </summary>
        UInt32 ReadModifyWrite(List<ReadModifyWriteInfo> infos);

        UInt32 SWASRecover();

        /// <summary>
        /// The target state is a DlmStateType. The states allowed differ by device family, as the
        /// EnumDefines lists show.
        /// </summary>
        UInt32 TransitState(Constants.DlmStateType state, bool useUniqueId);
    }
    #endregion
}
