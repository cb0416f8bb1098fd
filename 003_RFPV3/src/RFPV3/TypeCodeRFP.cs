/*
 * Holds the numeric vocabulary shared with the flash programming layer: area selectors, attribute
 * and protection bit masks, writing-flag bits, device, protocol, connection and checksum codes,
 * callback kinds, and device-information query keys. Nothing here runs, and every member is a uint
 * compile-time constant, so its value is built into any code that uses it when that code is
 * compiled. Two kinds of value are mixed. Single-bit masks are meant to be OR-ed into one word and
 * tested with AND, while enumerated codes must be compared whole. Several RFLG_ groups reuse the
 * same bits, so once they are combined in one word, bits from different groups cannot be told
 * apart.
 */
using System;
using System.Collections.Generic;

namespace RFPV3
{
	/// <summary>
	/// Static, so it cannot be instantiated, and its members are reached as TypeCodeRFP.NAME.
	/// </summary>
	public static class TypeCodeRFP
	{
		#region 定数
		// 書き込み対象エリア
		public const uint AREA_NULL = 0x00000000;
		/// <summary>
		/// All 32 bits are set, so an AND with any nonzero area value is nonzero; unlike AREA_ALL,
		/// its top byte is also set.
		/// </summary>
		public const uint AREA_CHIP = 0xFFFFFFFF;		// チップイレース
		/// <summary>
		/// Covers the low 24 bits only: every value from AREA_CODE1 through AREA_ERASECOUNTER8 has
		/// no bit above bit 23, while AREA_OPTION, AREA_USERKEY, AREA_HCU and AREA_EXTERNAL1 have
		/// no bit inside it, e.g. AREA_ALL &amp; AREA_USERKEY == 0.
		/// </summary>
		public const uint AREA_ALL = 0x00FFFFFF;		// チップイレース以外のすべてのエリア

		/// <summary>
		/// Code and data flash blocks each take a bit of their own, so several blocks combine by
		/// OR: AREA_CODE1 | AREA_DATA2 = 0x00000021.
		/// </summary>
		public const uint AREA_CODE1 = 0x00000001;		// コードフラッシュ（ブロック1）
		public const uint AREA_CODE2 = 0x00000002;		// コードフラッシュ（ブロック2）
		public const uint AREA_CODE3 = 0x00000004;		// コードフラッシュ（ブロック3）
		public const uint AREA_CODE4 = 0x00000008;		// コードフラッシュ（ブロック4）
		public const uint AREA_DATA1 = 0x00000010;		// データフラッシュ（ブロック1）
		public const uint AREA_DATA2 = 0x00000020;		// データフラッシュ（ブロック2）
		public const uint AREA_DATA3 = 0x00000040;		// データフラッシュ（ブロック3）
		public const uint AREA_DATA4 = 0x00000080;		// データフラッシュ（ブロック4）
		public const uint AREA_USERBOOT1 = 0x00000100;	// ユーザブートエリア（ブロック1）
		/// <summary>
		/// Here the low bits carry a block number rather than a separate bit: 0x100 + 1, which as a
		/// bit pattern equals AREA_USERBOOT1 | AREA_CODE1.
		/// </summary>
		public const uint AREA_USERBOOT2 = 0x00000101;	// ユーザブートエリア（ブロック2）

		/// <summary>
		/// Config, security, OTP, block-protect, product and erase-counter values follow one
		/// pattern, where the upper 16 bits name the area kind and the lower bits give a zero-based
		/// block index, e.g. AREA_CONFIG3 = 0x00010000 + 2.
		/// </summary>
		public const uint AREA_CONFIG1 = 0x00010000;		// コンフィグエリア（ブロック1）
		public const uint AREA_CONFIG2 = 0x00010001;		// コンフィグエリア（ブロック2）
		public const uint AREA_CONFIG3 = 0x00010002;		// コンフィグエリア（ブロック3）
		public const uint AREA_CONFIG4 = 0x00010003;		// コンフィグエリア（ブロック4）

		public const uint AREA_SECURITY = 0x00020000;		// セキュリティ管理エリア
		public const uint AREA_CONFIG_OTP1 = 0x00030000;	// コンフィグOTPエリア（ブロック1）
		public const uint AREA_CONFIG_OTP2 = 0x00030001;	// コンフィグOTPエリア（ブロック2）
		public const uint AREA_CONFIG_OTP3 = 0x00030002;	// コンフィグOTPエリア（ブロック3）
		public const uint AREA_CONFIG_OTP4 = 0x00030003;	// コンフィグOTPエリア（ブロック4）

		public const uint AREA_BLOCKPROT1 = 0x00040000;		// ブロックプロテクトエリア（ブロック1）
		public const uint AREA_BLOCKPROT2 = 0x00040001;		// ブロックプロテクトエリア（ブロック2）
		public const uint AREA_BLOCKPROT3 = 0x00040002;		// ブロックプロテクトエリア（ブロック3）
		public const uint AREA_BLOCKPROT4 = 0x00040003;		// ブロックプロテクトエリア（ブロック4）
		
		public const uint AREA_PRODUCT = 0x00100000;		// 製品情報エリア

		/// <summary>
		/// Erase counters run to eight blocks, indices 0 through 7, while the other block-indexed
		/// kinds stop at four.
		/// </summary>
		public const uint AREA_ERASECOUNTER1 = 0x00200000;	// イレースカウンタ（ブロック1）
		public const uint AREA_ERASECOUNTER2 = 0x00200001;	// イレースカウンタ（ブロック2）
		public const uint AREA_ERASECOUNTER3 = 0x00200002;	// イレースカウンタ（ブロック3）
		public const uint AREA_ERASECOUNTER4 = 0x00200003;	// イレースカウンタ（ブロック4）
		public const uint AREA_ERASECOUNTER5 = 0x00200004;	// イレースカウンタ（ブロック5）
		public const uint AREA_ERASECOUNTER6 = 0x00200005;	// イレースカウンタ（ブロック6）
		public const uint AREA_ERASECOUNTER7 = 0x00200006;	// イレースカウンタ（ブロック7）
		public const uint AREA_ERASECOUNTER8 = 0x00200007;	// イレースカウンタ（ブロック8）

		/// <summary>
		/// Each of these three is a single bit above bit 23: bit 24, bit 28 and bit 31
		/// respectively.
		/// </summary>
		public const uint AREA_OPTION = 0x01000000;			// オプション制御データ
		public const uint AREA_USERKEY = 0x10000000;		// ユーザ認証コード
		public const uint AREA_HCU = 0x80000000;			// コード参照時のHCU FWエリア（RH850のみ）

		public const uint AREA_EXTERNAL1 = 0x40000000;		// RH850外部FLASH
		/// <summary>
		/// SiP blocks share bit 30 with AREA_EXTERNAL1, add the AREA_OPTION bit and put the block
		/// index in the low bits: 0x40000000 | 0x01000000 | 1 = AREA_SIPFLASH2.
		/// </summary>
		public const uint AREA_SIPFLASH1 = 0x41000000;		// SiPフラッシュ（ブロック1）
		public const uint AREA_SIPFLASH2 = 0x41000001;		// SiPフラッシュ（ブロック2）
		

		/// <summary>
		/// A count, not an area selector like the values above it.
		/// </summary>
		public const uint AREA_MAXNUM = 32;				// 最大エリア数（コンフィグエリア用）

		// メモリエリア属性
		public const uint MATTR_BACKSIDE = 0x00000001;		// 表・裏エリア差異
		/// <summary>
		/// Memory area attributes are separate bits and combine freely, e.g. MATTR_LOCKBIT |
		/// MATTR_OTP = 0x0000000C.
		/// </summary>
		public const uint MATTR_DESCORDER = 0x00000002;		// ディスクリプタ順書き込み
		public const uint MATTR_LOCKBIT = 0x00000004;		// ロックビットで保護可能
		public const uint MATTR_OTP = 0x00000008;			// OTPエリア
		/// <summary>
		/// Uses the top bit, so it never overlaps the low attribute bits.
		/// </summary>
		public const uint MATTR_INTERNAL = 0x80000000;		// プログラマ制御用（実書き込み不可）

		// オプション種別
		public const uint OPTTYPE_OPBT = 0x01;		// OPBTエリア
		/// <summary>
		/// Option types are whole codes, not bits: OPTTYPE_OPBT | OPTTYPE_OPBTEX gives 0x03, which
		/// is no defined type.
		/// </summary>
		public const uint OPTTYPE_OPBTEX = 0x02;	// OPBTEXエリア

		public const uint OPTTYPE_FAW = 0x10;		// フラッシュ制御エリア
		/// <summary>
		/// A code and the code one above it form pairs throughout: FAW 0x10 with FAWFLAG 0x11,
		/// READPROTECTION, EXTRAOPTION and BTBLS at 0x200, 0x210 and 0x240 with their FLAG codes
		/// one higher, and OEMROOTKEY0 0x300 with OEMROOTKEYFLAG 0x301.
		/// </summary>
		public const uint OPTTYPE_FAWFLAG = 0x11;	// フラッシュ制御エリア
		public const uint OPTTYPE_PROTECT = 0x20;	// 保護エリア
		public const uint OPTTYPE_ID = 0x30;		// IDエリア
		public const uint OPTTYPE_CFPW = 0x40;		// CODEプロテクトエリア
		public const uint OPTTYPE_DFPW = 0x41;		// DATAプロテクトエリア
		public const uint OPTTYPE_LOCKBIT = 0x50;	// ロックビットエリア
		public const uint OPTTYPE_OTP = 0x60;		// OTPエリア
		public const uint OPTTYPE_DLM = 0x70;		// DLM保護エリア
		public const uint OPTTYPE_BOUNDARY = 0x71;		// DLM保護エリア

		// セキュリティエリア
		public const uint OPTTYPE_BLANKKEY = 0x80;		// ブランクキー未登録
		/// <summary>
		/// Key option codes sit in 0x80–0x88, while the SECTYPE_ constants give keys of the same
		/// names other values (0x32–0x3A), so the two sets are not interchangeable.
		/// </summary>
		public const uint OPTTYPE_SECKEY = 0x82;		// セキュリティキー
		public const uint OPTTYPE_NONSECKEY = 0x83;		// 非セキュリティキー
		public const uint OPTTYPE_RMAKEY = 0x87;		// RMAキー
		public const uint OPTTYPE_RMAACKKEY = 0x88;		// RMA-ACKキー

		// RL78
		public const uint OPTTYPE_SECURITY = 0x100;			// セキュリティ管理リザルト
		/// <summary>
		/// RL78 result codes occupy 0x100 and 0x200–0x241, above every one-byte code defined
		/// earlier, so they cannot collide with them.
		/// </summary>
		public const uint OPTTYPE_READPROTECTION = 0x200;	// RDP管理リザルト
		public const uint OPTTYPE_READPROTECTIONFLAG = 0x201;
		public const uint OPTTYPE_EXTRAOPTION = 0x210;		// エキストラオプションリザルト
		public const uint OPTTYPE_EXTRAOPTIONFLAG = 0x211;
		public const uint OPTTYPE_LOCKBITOPT = 0x220;		// ロックビット管理リザルト
		public const uint OPTTYPE_ARCCONFIG = 0x230;		// ロックビット管理リザルト
		public const uint OPTTYPE_BTBLS = 0x240;			// ブート回復設定リザルト
		public const uint OPTTYPE_BTBLSFLAG = 0x241;

		//FSELでは使用しない
		public const uint OPTTYPE_AL2KEY = 0x92;		// AL2キー
		/// <summary>
		/// These sit in the 0x9x range, just after the 0x8x key codes.
		/// </summary>
		public const uint OPTTYPE_AL1KEY = 0x93;		// AL1キー

		// RH850固有
		public const uint OPTTYPE_OEMROOTKEY0 = 0x300;
		/// <summary>
		/// RH850 codes use 0x300–0x320; 0x302 is unassigned, so OEMROOTKEY1 to OEMROOTKEY3
		/// (0x303–0x305) are not OEMROOTKEY0 plus the key number.
		/// </summary>
		public const uint OPTTYPE_OEMROOTKEYFLAG = 0x301;
		public const uint OPTTYPE_OEMROOTKEY1 = 0x303;
		public const uint OPTTYPE_OEMROOTKEY2 = 0x304;
		public const uint OPTTYPE_OEMROOTKEY3 = 0x305;
		public const uint OPTTYPE_KEYCERT = 0x310;
		public const uint OPTTYPE_CODECERT = 0x320;
		
		// Synergy固有
		public const uint OPTTYPE_CPUFLAG					= 0x500;

		// RA6T2固有
		public const uint OPTTYPE_SIPOTPARRAY				= 0x610;
		/// <summary>
		/// Device-specific codes continue in their own 0x100 blocks: 0x500, then 0x610–0x612.
		/// </summary>
		public const uint OPTTYPE_SIPSTATUSREG				= 0x611;
		public const uint OPTTYPE_SIPPMR					= 0x612;

		//-----------------------------------------------------------------------------
		// フラッシュ制御ビット
		// （OPTTYPE_OPBTデータとOPTTYPE_OPBTEXデータが保存しています。）
		//-----------------------------------------------------------------------------
		// 保護ビットの意味
		public const uint PROTECT_ERASE = 0x00000001;	// イレース禁止
		/// <summary>
		/// Protection settings are single bits OR-ed into one word, e.g. PROTECT_ERASE |
		/// PROTECT_WRITE | PROTECT_READ = 0x00000007; bits 6, 7 and 9–15 are unassigned.
		/// </summary>
		public const uint PROTECT_WRITE = 0x00000002;	// 書き込み禁止
		public const uint PROTECT_READ = 0x00000004;	// リード禁止
		public const uint PROTECT_IDMODE = 0x00000008;	// IDモードでアクセス禁止
		public const uint PROTECT_BOOTAREA = 0x00000010;	// 部分ブロックイレース禁止
		public const uint PROTECT_CHIPERASE = 0x00000020;	// チップイレース禁止
		public const uint PROTECT_TESTMODE = 0x00000100;		// テストモードでアクセス禁止
		public const uint PROTECT_ICUS = 0x00010000;		// 内蔵リソースでアクセス禁止
		public const uint PROTECT_CONNECT = 0x10000000;		// 接続禁止
		//
		public const uint PROTECT_AL2 = 0x00200000;		// AL2によるアクセス禁止
		/// <summary>
		/// PROTECT_LCKBOOT, PROTECT_AL2 and PROTECT_AL1 occupy bits 20, 21 and 22, while
		/// RFLG_AUTH_AL2 and RFLG_AUTH_AL1 use bits 20 and 21, so the AL bit positions differ
		/// between protection words and flag words.
		/// </summary>
		public const uint PROTECT_AL1 = 0x00400000;		// AL1によるアクセス禁止
		public const uint PROTECT_LCKBOOT = 0x00100000;	// セキュリティビットによる開放コマンド実行禁止

		// ライティングフラグの意味
		// コマンド関係
		public const uint RFLG_OFFLINE = 0x00000001;	// オフライン書き込み
		// デバイス関係
		public const uint RFLG_UNIQUEID_AUTH = 0x00000001;	// ユニーク ID認証
		/// <summary>
		/// Little and big endian are separate bits, so a flag word can carry neither, either, or
		/// both.
		/// </summary>
		public const uint RFLG_ENDIAN_LITTLE = 0x00000002;	// デバイスのエンディアン指定
		public const uint RFLG_ENDIAN_BIG = 0x00000004;		// デバイスのエンディアン指定
		public const uint RFLG_LOWVOLTAGE = 0x00000008;		// 低電圧モード
		public const uint RFLG_FORCECONNECT = 0x00000010;	// 強制接続モード
		// 動作制御
		public const uint RFLG_NOERASE = 0x00000020;		// イレースモードを強制的に拒否する
		public const uint RFLG_NOAUTOERASE = 0x00000040;	// 自動イレース動作を抑止する
		public const uint RFLG_USEVERIFYCMD = 0x00000080;	// ベリファイを専用コマンドで行う
		public const uint RFLG_PARTIALREAD = 0x00000100;	// 部分リードを行う
		public const uint RFLG_OVERWRITE = 0x00000200;		// オーバーライト
		public const uint RFLG_BLANKCHECK = 0x00000400;		// ブランクチェック
		public const uint RFLG_DEFAULTCLOCK = 0x00000800;	// デフォルトクロック
		/// <summary>
		/// Filling is chosen separately for code, data and option areas, one bit each, so any
		/// subset can be requested, e.g. all three give 0x00007000.
		/// </summary>
		public const uint RFLG_FILLCODE = 0x00001000;		// 未指定部分をデフォルト値で埋める
		public const uint RFLG_FILLDATA = 0x00002000;		// 未指定部分をデフォルト値で埋める
		public const uint RFLG_FILLOPT = 0x00004000;		// 未指定部分をデフォルト値で埋める
		// ベリファイ動作設定
		public const uint RFLG_VERIFY = 0x00010000;			// ベリファイを行う
		public const uint RFLG_SKIPIDVERIFY = 0x00020000;	// writeAndecによるベリファイでID照合を回避
		public const uint RFLG_SKIPOPTVERIFY = 0x00040000;	// writeAndecによるベリファイでOptエリアを回避
		public const uint RFLG_WITHHEADER = 0x00080000;		// ヘッダ付で処理を行う
		public const uint RFLG_ENCRYPT = 0x00100000;		// 内部データを暗号モードで処理する
		// リセット制御（プログラマ用）
		public const uint RFLG_COM_RESET_RTS = 0x01000000;
		/// <summary>
		/// RFLG_COM_RESET_RTS with RFLG_COM_RESET_RTS_INVERT, RFLG_SVROVERRIDE with
		/// RFLG_SVRDISABLE, and RFLG_IGNORERANGE with RFLG_AREA_CHECKSUM all use bits 24 and 25, so
		/// a set bit there alone does not say which group it belongs to.
		/// </summary>
		public const uint RFLG_COM_RESET_RTS_INVERT = 0x02000000;
		public const uint RFLG_COM_RESET_DTR = 0x04000000;
		public const uint RFLG_COM_RESET_DTR_INVERT = 0x08000000;
		// デバッグログ出力
		public const uint RFLG_CHECKONLY = 0x10000000;

		/// <summary>
		/// Equal to RFLG_CHECKONLY (bit 28), so the two cannot be told apart once set.
		/// </summary>
		public const uint RFLG_ENABLEDEBUGLOG = 0x10000000;
		// [31:28]サーバ認証強制
		public const uint RFLG_FORCEUPDATE = 0x80000000;

		// CommonシリーズIO制御
		public const uint RFLG_SVROVERRIDE	= 0x01000000;
		public const uint RFLG_SVRDISABLE	= 0x02000000;

		// RL78視簡易オプション処理（非公開機能）
		public const uint RFLG_RL78LPDF = 0x20000000;

		// RH850サブシーケンスフラグ
		public const uint RFLG_IGNORERANGE		= 0x01000000;
		public const uint RFLG_AREA_CHECKSUM	= 0x02000000;

		// RH850獲得モード
		public const uint RFLG_AUTH_AL2			= 0x00100000;
		/// <summary>
		/// RFLG_AUTH_AL2 shares bit 20 with RFLG_ENCRYPT.
		/// </summary>
		public const uint RFLG_AUTH_AL1			= 0x00200000;

		// プログラマUI制御
		public const uint RFLG_SKIPFWUPDATE 	= 0x40000000;

		//-----------------------------------------------------------------------------
		// 動作対象デバイス
		//-----------------------------------------------------------------------------
		public const uint DEVTYPE_NULL = 0;		// デバイスタイプ無し
		/// <summary>
		/// Device types are codes, not bits: DEVTYPE_RX | DEVTYPE_RH850 gives 3, which is
		/// DEVTYPE_RL78. Values run 0–10, then 20 and 21.
		/// </summary>
		public const uint DEVTYPE_RX = 1;		// RXシリーズ
		public const uint DEVTYPE_RH850 = 2;	// RH850シリーズ
		public const uint DEVTYPE_RL78 = 3;		// RL78シリーズ
		public const uint DEVTYPE_RL78LP = 4;	// RL78Lシリーズ
		public const uint DEVTYPE_SYNERGY = 5;	// Synergyシリーズ
		public const uint DEVTYPE_RE = 6;		// REシリーズ
		public const uint DEVTYPE_RA = 7;		// RAシリーズ
		public const uint DEVTYPE_RL78C = 8;	// RL78Cシリーズ
		public const uint DEVTYPE_DA = 9;		// Douplシリーズ
		public const uint DEVTYPE_TOUCHIC = 10;	// RL78Touchシリーズ
		public const uint DEVTYPE_RCARW = 20;	// R-Car書き込み
		public const uint DEVTYPE_RCARU = 21;	// R-Carアップデート

		//-----------------------------------------------------------------------------
		// プロトコル種別
		//-----------------------------------------------------------------------------
		public const uint PROT_RL78_A = 1;	// RL78A型（ベリファイを自動行う）
		/// <summary>
		/// Protocol codes are grouped by family in ranges of ten: 1–6 (with PROT_GENERIC at 3),
		/// 10–14, 20–21, 30–32, 40–46, then 60, 70, 100 and 200. Values 13 and 41 are unassigned,
		/// and OR-ing codes yields other codes, e.g. PROT_RL78_A | PROT_RL78_B = PROT_GENERIC.
		/// </summary>
		public const uint PROT_RL78_B = 2;	// RL78B型
		public const uint PROT_GENERIC = 3;	// Generic（Common）プロトコル
		public const uint PROT_RL78_C = 4;	// RL78C型（話すだけ、ねとういゆく）
		public const uint PROT_RL78_D = 5;	// RL78TOP（話すだけ、ねとういゆく）
		public const uint PROT_RL78_C2 = 6;	// RL78C型 + RL78K1B対応
		public const uint PROT_RV40F_A = 10;	// RV40F Rev.A型
		public const uint PROT_RV40F_B = 11;	// RV40F Rev.B型
		public const uint PROT_RV40F_C = 12;	// RV40F Rev.C型
		public const uint PROT_RV40F_RX2 = 14;	// RV40F RX2型 RX23,RX24
		public const uint PROT_SYNERGY = 20;	// Cortex-Mxシリーズ（RA4,RX72N,RX66T,SAxx）
		public const uint PROT_RISCV = 21;	   // RISC-Vコア（RX26T)
		public const uint PROT_RH850_2A = 30;	// RH850 プロトコル版
		public const uint PROT_RH850_2B = 31;	// RH850 プロトコル版
		public const uint PROT_RH850_2C = 32;	// RH850 プロトコル版
		public const uint PROT_RA6TZ = 40;   	// Cortex-Mxシリーズ(RA6T1/3用)
		public const uint PROT_RA8_A = 42;		//RAxシリーズ（RA8T1用）
		public const uint PROT_RA6E2 = 43;		//RAxシリーズ (RA6E2用)
		public const uint PROT_RA8_B = 44; 		//RAxシリーズ（RA8T1用）
		public const uint PROT_RA4L1 = 45;   	// Cortex-Mxシリーズ(RA4L1用)
		public const uint PROT_RA2L2 = 46;   	// Cortex-Mxシリーズ(RA2L2用) 
		public const uint PROT_RCAR_W1D = 60;	// R-Car Autoware
		public const uint PROT_RCAR_U5L = 70;	// R-Car IoT AutosarSW
		public const uint PROT_SWD_A = 100;		// DA SWDプロトコル (bleよう)

		public const uint PROT_DA = 200;        // DOUPLシリーズ

		//-----------------------------------------------------------------------------
		// 通信制御フラグ
		//-----------------------------------------------------------------------------
		// 接続種別
		public const uint COMMTYPE_COMPORT = 1;
		/// <summary>
		/// Connection types are codes with gaps: 2 and 4–9 are unassigned, 10–13 form one cluster,
		/// and COMMTYPE_JLINK stands apart at 100.
		/// </summary>
		public const uint COMMTYPE_USB = 3;
		public const uint COMMTYPE_E1 = 10;
		public const uint COMMTYPE_E20 = 11;
		public const uint COMMTYPE_E2 = 12;
		public const uint COMMTYPE_E2L = 13;
		public const uint COMMTYPE_JLINK = 100;

		// 接続インターフェース種別
		public const uint IFTYPE_UART1 = 1;
		/// <summary>
		/// Interface types 1–5 are consecutive, and IFTYPE_SWD jumps to 10.
		/// </summary>
		public const uint IFTYPE_UART2 = 2;
		public const uint IFTYPE_CSI = 3;
		public const uint IFTYPE_USB = 4;
		public const uint IFTYPE_FINE = 5;
		public const uint IFTYPE_SWD = 10;

		//-----------------------------------------------------------------------------
		// コールバック情報種別
		//-----------------------------------------------------------------------------
		// イベント発生通知時
		public const uint RIT_BEGIN = 0;     // メソッド実行開始
		/// <summary>
		/// Notification kinds run 0–5, and the query kinds below restart at 0, so RQT_IDAUTH has
		/// the same value as RIT_BEGIN and a value alone does not say which set it came from.
		/// </summary>
		public const uint RIT_END = 1;       // メソッド実行終了
		public const uint RIT_PROGRESS = 2;  // 進捗度表示
		public const uint RIT_AREA = 3;      // エリア変更
		public const uint RIT_WARNING = 4;      // 警告
		public const uint RIT_MESSAGE = 5;      // メッセージ

		// 問い合わせ時
		public const uint RQT_IDAUTH = 0;				// 認証ID入力
		/// <summary>
		/// Query codes 1 and 2 are unassigned.
		/// </summary>
		public const uint RQT_CLKMODESEL = 3;			// クロック入力


		//-----------------------------------------------------------------------------
		// 実行中メソッドID
		//-----------------------------------------------------------------------------
		public const uint RPID_NULL = 0;
		/// <summary>
		/// Method IDs run 0–11 in one sequence, with RPID_CLOSE set apart at 20.
		/// </summary>
		public const uint RPID_OPEN = 1;
		public const uint RPID_CONNECT = 2;
		public const uint RPID_SETUP = 3;
		public const uint RPID_BLANKCHECK = 4;
		public const uint RPID_ERASE = 5;
		public const uint RPID_WRITE = 6;
		public const uint RPID_ERASEWRITE = 7;
		public const uint RPID_READ = 8;
		public const uint RPID_CHECKSUM = 9;
		public const uint RPID_VERIFY = 10;
		public const uint RPID_ERASECHIP = 11;

		public const uint RPID_CLOSE = 20;


		//-----------------------------------------------------------------------------
		// CloseModeType
		//-----------------------------------------------------------------------------
		public const uint CLOSETYPE_NORMAL = 0;			// 通常
		/// <summary>
		/// Close modes are consecutive codes 0–3, not bits, so only one applies at a time.
		/// </summary>
		public const uint CLOSETYPE_KEEP = 1;			// 状態保持
		public const uint CLOSETYPE_RSTHIZ = 2;			// リセットポート解放
		public const uint CLOSETYPE_RSTPLS = 3;			// リセットポート解放＋リセット信号パルスを発行して解放

		//-----------------------------------------------------------------------------
		// ポート出力情報
		//-----------------------------------------------------------------------------
		public const uint IOPORT_RST = 0x00010000;
		/// <summary>
		/// IO0–IO5 take bits 0–5 and RST takes bit 16, so one word can hold all seven, e.g.
		/// IOPORT_RST | IOPORT_IO0 = 0x00010001.
		/// </summary>
		public const uint IOPORT_IO5 = 0x00000020;
		public const uint IOPORT_IO4 = 0x00000010;
		public const uint IOPORT_IO3 = 0x00000008;
		public const uint IOPORT_IO2 = 0x00000004;
		public const uint IOPORT_IO1 = 0x00000002;
		public const uint IOPORT_IO0 = 0x00000001;

		//-----------------------------------------------------------------------------
		// 通信制御フラグ
		//-----------------------------------------------------------------------------
		// RL78通信システムコントロール
		public const uint MODEENTRY_DEFAULT = 1;
		/// <summary>
		/// Mode-entry values are codes grouped by high nibble: 1–2, 0x10–0x11 and 0x20–0x22.
		/// </summary>
		public const uint MODEENTRY_MANUAL = 2;
		// RH850通信システムコントロール
		public const uint MODEENTRY_RX610 = 0x10;
		public const uint MODEENTRY_RX620 = 0x11;
		// RH850通信システムコントロール（E2/E2LにてFC4（E2/E2L）認証を行う場合は`MODEENTRY_RH850_E2B`を指定し、E1用認証鍵を使用する場合は`MODEENTRY_RH850_E1`を指定する）
		public const uint MODEENTRY_RH850_E1 = 0x20;
		public const uint MODEENTRY_RH850_E2 = 0x21;
		public const uint MODEENTRY_RH850_E2B = 0x22;

		//-----------------------------------------------------------------------------
		// チェックサムの演算方法
		//-----------------------------------------------------------------------------
		public const uint SUMTYPE_ADD32 = 0x00000001;
		/// <summary>
		/// Checksum types are single bits (0x01, 0x02, 0x04, 0x08, 0x20); 0x10 is not assigned.
		/// </summary>
		public const uint SUMTYPE_CRC32 = 0x00000002;
		public const uint SUMTYPE_SUB16 = 0x00000004;
		public const uint SUMTYPE_CRC16 = 0x00000008;
		public const uint SUMTYPE_ADD16 = 0x00000020;

		//-----------------------------------------------------------------------------
		// セキュリティタイプ
		//-----------------------------------------------------------------------------
		public const uint SECTYPE_NONE = 0x00;
		/// <summary>
		/// Security types are codes, not bits, in clusters 0x00–0x03, 0x0A–0x0E (0x0B unused),
		/// 0x14–0x16 and 0x32–0x3F.
		/// </summary>
		public const uint SECTYPE_ID = 0x01;
		public const uint SECTYPE_CFPW = 0x02;
		public const uint SECTYPE_DFPW = 0x03;

		public const uint SECTYPE_OCDID = 0x0A;
		public const uint SECTYPE_DATAFLASHID = 0x0C;
		public const uint SECTYPE_CTESTID = 0x0D;
		public const uint SECTYPE_RHSIFID = 0x0E;

		public const uint SECTYPE_CUSTOMERID = 0x14;
		public const uint SECTYPE_CUSTOMERIDB = 0x15;
		public const uint SECTYPE_CUSTOMERIDC = 0x16;

		public const uint SECTYPE_BLANKKEY = 0x32;		// ブランクキー未登録
		public const uint SECTYPE_SECKEY = 0x34;		// セキュリティキー
		public const uint SECTYPE_NONSECKEY = 0x35;		// 非セキュリティキー
		public const uint SECTYPE_RMAKEY = 0x39;		// RMAキー
		public const uint SECTYPE_RMAACKKEY = 0x3a;		// RMA-ACKキー
		public const uint SECTYPE_AL2KEY = 0x3E;		// AL2キー
		public const uint SECTYPE_AL1KEY = 0x3F;		// AL1キー

		//-----------------------------------------------------------------------------
		// デバイス情報の取得
		//-----------------------------------------------------------------------------
		public const uint DEVINFO_AREANUM = 0x01;				// 操作エリア数			
		/// <summary>
		/// Device-information keys are plain codes in separate ranges: sizes 1–8 (2 unused),
		/// feature support 10–19, command availability 30–32, then 50, 100–101, 200, 900–904 and
		/// 910–914.
		/// </summary>
		public const uint DEVINFO_IDSIZE = 0x03;				// IDサイズ				
		public const uint DEVINFO_PWSIZE = 0x04;				// パスワードサイズ		
		public const uint DEVINFO_OPBTSIZE = 0x05;				// OPBTサイズ			
		public const uint DEVINFO_OPBTEXSIZE = 0x06;			// OPBTEXサイズ			
		public const uint DEVINFO_AUTHKEYSIZE = 0x07;			// 認証コードサイズ			
		public const uint DEVINFO_OPTKEYSIZE = 0x08;			// 認証コードサイズ

		public const uint DEVINFO_SUPPORT_OPT = 10;			// オプション機能サポート
		public const uint DEVINFO_SUPPORT_CHKSUM = 11;		// チェックサム演算方式
		public const uint DEVINFO_SUPPORT_ICUS = 12;			// 内蔵リソースアクセス方式
		public const uint DEVINFO_SUPPORT_BIENDIAN = 13;		// ビッグエンディアン機能サポート
		public const uint DEVINFO_SUPPORT_FAW = 14;			// FAW設定
		public const uint DEVINFO_SUPPORT_TM = 15;			// テストモードサポート
		public const uint DEVINFO_SUPPORT_AWPR = 16;			// 全面保護
		public const uint DEVINFO_SUPPORT_SVR = 17;			// 高信頼書き換え制御有無
		public const uint DEVINFO_SUPPORT_HEADER = 18;		// ヘッダー付処理サポート
		public const uint DEVINFO_SUPPORT_EXT_MEMORY = 19;	// 外部フラッシュサポート
		
		public const uint DEVINFO_CMD_BLKCHK = 30;			// ブランクチェック方式
		public const uint DEVINFO_CMD_VRFDEV = 31;			// ベリファイ用コマンド有無
		public const uint DEVINFO_CMD_READ = 32;				// リードコマンド有無

		public const uint DEVINFO_TRUSTZONE = 50;				// TrustZoneの有効無効

		public const uint DEVINFO_NAME = 100;					// デバイス名称
		public const uint DEVINFO_VERSION = 101;				// ドライババージョン

		// プロトコル依存値
		public const uint DEVINFO_REQUIRED_CLOCK = 900;		// 必要クロック周波数
		public const uint DEVINFO_REQUIRED_BAUDRATE = 901;	// 必要ボーレート
		public const uint DEVINFO_PROTOCOL = 902;				// プロトコル種別
		public const uint DEVINFO_CODE = 903;					// 製品コード
		public const uint DEVINFO_DEVICEID = 904;				// デバイスID
		
		// 外部FLASH情報
		public const uint DEVINFO_EXTFLASH_NAME = 910;		// 外部FLASH：デバイス名称
		public const uint DEVINFO_EXTFLASH_SIZE = 911;		// 外部FLASH：容量
		public const uint DEVINFO_EXTFLASH_MANU_ID = 912;		// 外部FLASH：Manufacturer ID
		public const uint DEVINFO_EXTFLASH_DEV_TYPE = 913;	// 外部FLASH：Device Type
		public const uint DEVINFO_EXTFLASH_DEV_DENS = 914;	// 外部FLASH：Device Density

		public const uint DEVINFO_ALCODE = 200;				// AL2 or AL1 コード配置アドレス

		// クロックタイプ
		public const uint CLK_RESONATOR = 0x01;
		public const uint CLK_CLOCK = 0x02;
		public const uint CLK_INTOSC = 0x03;

		// 言語モード
		public const uint RFPLANG_AUTO = 0x00;
		/// <summary>
		/// 1033 and 1041 are the Windows locale identifiers for English (United States) and
		/// Japanese, while RFPLANG_AUTO uses 0.
		/// </summary>
		public const uint RFPLANG_EN = 1033;
		public const uint RFPLANG_JP = 1041;

		// DPLブートステータス
		public const uint BOOT_SWASRECOVER = 0x1b;

		// DLM状態
		public const uint DLMST_BLANK = 0x0;
		/// <summary>
		/// DLM states are codes 0x0–0x9 and 0x12–0x14; 0xA–0x11 are unassigned.
		/// </summary>
		public const uint DLMST_CM = 0x1;
		public const uint DLMST_SSD = 0x2;
		public const uint DLMST_NSECSD = 0x3;
		public const uint DLMST_DPL = 0x4;
		public const uint DLMST_LCK_DBG = 0x5;
		public const uint DLMST_LCK_BOOT = 0x6;
		public const uint DLMST_RMA = 0x7;
		public const uint DLMST_RMA_ACK = 0x8;
		public const uint DLMST_RMA_RET = 0x9;
		public const uint DLMST_OEM_PL2 = 0x12;
		public const uint DLMST_OEM_PL1 = 0x13;
		public const uint DLMST_OEM_PL0 = 0x14;

		// FAW Master List
		public const uint FAW_PROTECT = 0x1;	// 読み出し/書き込み/イレース（メモリ書換ソフト交換機能は構成変更不可）
		public const uint FAW_CONTROL = 0x2;	// 書き込み/イレース

		public const uint RP_PROTECT = 0x1;		// 読み出し/書き込み/イレース保護
		/// <summary>
		/// RP_PROTECT, EO_PROTECT, BTBLS_PROTECT and FAW_PROTECT all equal 0x1, so their values
		/// alone do not distinguish them.
		/// </summary>
		public const uint EO_PROTECT = 0x1;		// EO制御保護
		public const uint BTBLS_PROTECT = 0x1;	// ブート回復設定保護

		/// <summary>
		/// CPU flags are bits 0 and 1, so both can be set together (0x3).
		/// </summary>
		public const uint CPUFLAG_CHANGE_CPU1 = 0x1;
		public const uint CPUFLAG_NOSECEX_CPU1 = 0x2;

		#endregion 定数
	}

}
