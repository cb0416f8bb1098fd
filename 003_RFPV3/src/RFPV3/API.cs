/*
 * Wraps a native flash-programming library, loaded as "RFP", behind one shared object that holds a
 * single programmer handle (_flash) and a single hex-data handle (_hex). Most public methods
 * forward to a P/Invoke entry point with those handles and pass the returned status to
 * AddErrorMsgToList. For a nonzero status, that method fetches the native last-error text and
 * appends a localized MessageData to ErrorMsgList. Device calls rely on a successful Open and hex
 * calls on CreateHex. Settings registered with RegisterDrvProc or EnableBootFirmVer only take
 * effect at the next Open, and Close and DeleteHex reset their handles to zero.
 */
using CaltaTor.FlashProgrammer.Common;
using static CaltaTor.FlashProgrammer.Common.LocalizeMessage;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;

namespace RFPV3
{
    public class API
    {
        /// <summary>
        /// Callback signature handed to the native side through RFP_SetDrvConfig; Open installs the
        /// one stored in _dproc.
        /// </summary>
        public delegate void RFP_DPROC(IntPtr flash, uint type, uint size, IntPtr data);

        /// <summary>
        /// Callback signature passed straight through Open to RFP_Open; this class keeps no
        /// reference to the delegate it receives.
        /// </summary>
        public delegate uint RFP_IPROC(IntPtr flash, uint type, uint pid, uint param1, IntPtr param2);

        /// <summary>
        /// Callback signature passed through Open to RFP_Open alongside the RFP_IPROC callback; the
        /// native side writes its answer through the ref output parameter.
        /// </summary>
        public delegate uint RFP_QPROC(IntPtr flash, uint type, uint id_type, uint size, IntPtr data, ref uint output);
        /// <summary>
        /// Driver callback saved by RegisterDrvProc. Holding it in this field keeps the delegate
        /// referenced after Open hands it to the native side.
        /// </summary>
        protected API.RFP_DPROC _dproc;
        /// <summary>
        /// Set only by EnableBootFirmVer and read only in Open, so it affects handles opened after
        /// it is set.
        /// </summary>
        protected bool _show_firmver;

        /// <summary>
        /// One recorded failure: the text shown to the user plus an optional longer description
        /// looked up from the error code.
        /// </summary>
        public struct MessageData
        {
            public string ErrorMessage;

            public string AdditionalMessage;

            /// <summary>
            /// True only when AdditionalMessage holds visible text; null, empty and whitespace-only
            /// descriptions all count as absent.
            /// </summary>
            public bool HasAdditionalMessage
            {
                get
                {
                    return !string.IsNullOrWhiteSpace(this.AdditionalMessage);
                }
            }
        }

        /// <summary>
        /// Flags for WriteDeviceOption, cast to uint and passed unchanged as the native flag
        /// argument.
        /// </summary>
        public enum WriteDeviceOptionFlag : uint
        {
            None = 0U,
            /// <summary>
            /// Takes its value from TypeCodeRFP.RFLG_CHECKONLY, so this enum stays in step with
            /// that constant.
            /// </summary>
            CheckOnly = TypeCodeRFP.RFLG_CHECKONLY
        }

        /// <summary>
        /// Option types for LoadKey; each value is cast to uint and passed as opt_type to
        /// RFPHex_LoadKey.
        /// </summary>
        public enum LoadKeyType : uint
        {
            SecKey = 130U,
            NonSecKey = 131U,
            RMAKey = 135U,
            AL2Key = 146U,
            AL1Key = 147U,
            OemRootKey0 = 768U,
            OemRootKey1 = 771U,
            OemRootKey2 = 772U,
            OemRootKey3 = 773U
        }

        /// <summary>
        /// Backing field for both Instance and InstanceTest; it stays null until one of them
        /// creates or assigns an object.
        /// </summary>
        private static API _instance;
        /// <summary>
        /// Every DllImport below uses the literal "RFP" rather than this constant, so changing it
        /// does not redirect the imports.
        /// </summary>
        internal const string DllPath = "RFP";
        /// <summary>
        /// The native calls below report status as a uint, and the wrappers treat 0 as success and
        /// anything else as an error code for AddErrorMsgToList.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetLastError")]
        private static extern uint RFP_GetLastError();

        [DllImport("RFP", EntryPoint = "RFP_GetLastErrorString")]
        private static extern uint RFP_GetLastErrorString(uint lang, [MarshalAs(UnmanagedType.LPStr)][In][Out] StringBuilder buf, uint bufsize);

        [DllImport("RFP", EntryPoint = "RFP_GetCommList")]
        private static extern uint RFP_GetCommList(uint comm_type, uint max_list, [In][Out] RFP_CommListInfo[] comm_info);

        [DllImport("RFP", EntryPoint = "RFP_Open")]
        private static extern IntPtr RFP_Open(uint dev_type, uint comm_type, [MarshalAs(UnmanagedType.LPStr)] [In] string name, uint if_type, uint flag, API.RFP_IPROC iporc, API.RFP_QPROC qproc);

        [DllImport("RFP", EntryPoint = "RFP_Close")]
        private static extern uint RFP_Close(IntPtr flash, uint close_type);

        [DllImport("RFP", EntryPoint = "RFP_GetCommStatus")]
        private static extern uint RFP_GetCommStatus(IntPtr flash, ref RFP_CommStatus status);

        [DllImport("RFP", EntryPoint = "RFP_SetPowerSupply")]
        private static extern uint RFP_SetPowerSupply(IntPtr flash, ushort voltage);

        [DllImport("RFP", EntryPoint = "RFP_SetIO")]
        private static extern uint RFP_SetIO(IntPtr flash, uint out_bit, uint enable_bit);

        [DllImport("RFP", EntryPoint = "RFP_LoadParameter")]
        private static extern uint RFP_LoadParameter(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] [In] string filename);

        [DllImport("RFP", EntryPoint = "RFP_ConnectEx")]
        private static extern uint RFP_ConnectEx(IntPtr flash, uint mode_entry, uint init_baud, uint flag, IntPtr hex);

        [DllImport("RFP", EntryPoint = "RFP_SetConnectInfo")]
        private static extern uint RFP_SetConnectInfo(IntPtr flash, uint setup_type, uint size, [MarshalAs(UnmanagedType.LPArray)][In] byte[] data);

        [DllImport("RFP", EntryPoint = "RFP_GetClockInfo")]
        private static extern uint RFP_GetClockInfo(IntPtr flash, ref RFP_ClockInfo clkinfo);

        [DllImport("RFP", EntryPoint = "RFP_SetupClock")]
        private static extern uint RFP_SetupClock(IntPtr flash, byte clk_set, uint osc_clock, uint cpu_clock, uint peri_clock);

        [DllImport("RFP", EntryPoint = "RFP_GetBaudrateInfo")]
        private static extern uint RFP_GetBaudrateInfo(IntPtr flash, ref RFP_BaudrateInfo baudinfo, [In][Out] uint[] baudrate);

        [DllImport("RFP", EntryPoint = "RFP_SetupBaudrate")]
        private static extern uint RFP_SetupBaudrate(IntPtr flash, uint baudrate);

        [DllImport("RFP", EntryPoint = "RFP_GetDeviceString")]
        private static extern uint RFP_GetDeviceString(IntPtr flash, uint type, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

        [DllImport("RFP", EntryPoint = "RFP_GetDeviceInfo")]
        private static extern uint RFP_GetDeviceInfo(IntPtr flash, uint type, out uint data);

        [DllImport("RFP", EntryPoint = "RFP_GetMemoryInfo")]
        private static extern byte RFP_GetMemoryInfo(IntPtr flash, [In][Out] RFP_MemoryAreaInfo[] area_info);

        [DllImport("RFP", EntryPoint = "RFP_CheckAreaOver")]
        private static extern uint RFP_CheckAreaOver(IntPtr flash, IntPtr hex);

        [DllImport("RFP", EntryPoint = "RFP_HasAreaData")]
        private static extern uint RFP_HasAreaData(IntPtr flash, IntPtr hex, uint area);

        [DllImport("RFP", EntryPoint = "RFP_HexChecksum")]
        private static extern uint RFP_HexChecksum(IntPtr flash, IntPtr hex, uint sum_type, uint area, uint flag, ref uint hex_sum);

        [DllImport("RFP", EntryPoint = "RFP_SaveParameter")]
        private static extern uint RFP_SaveParameter(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] string filename);

        [DllImport("RFP", EntryPoint = "RFP_BlankCheck")]
        private static extern uint RFP_BlankCheck(IntPtr flash, uint area, uint flag, ref uint isBlank);

        /// <summary>
        /// The only public extern here, so callers can reach it directly as well as through
        /// AutoProcedure.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_AutoProcedure")]
        public static extern uint RFP_AutoProcedure(IntPtr flash, uint actions, IntPtr hex, Int32 addrNum, uint[] startAddr, uint[] endAddr, uint sum_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Erase")]
        private static extern uint RFP_Erase(IntPtr flash, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Write")]
        private static extern uint RFP_Write(IntPtr flash, IntPtr hex, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Verify")]
        private static extern uint RFP_Verify(IntPtr flash, IntPtr hex, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Read")]
        private static extern uint RFP_Read(IntPtr flash, IntPtr hex, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Checksum")]
        private static extern uint RFP_Checksum(IntPtr flash, uint sum_type, uint area, uint flag, ref uint device_sum);

        [DllImport("RFP", EntryPoint = "RFP_RangeBlankCheck")]
        private static extern uint RFP_RangeBlankCheck(IntPtr flash, uint start_addr, uint end_addr, uint flag, ref uint isBlank);

        [DllImport("RFP", EntryPoint = "RFP_RangeEraseArray")]
        private static extern uint RFP_RangeEraseArray(IntPtr flash, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 1)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 1)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeWriteArray")]
        private static extern uint RFP_RangeWriteArray(IntPtr flash, IntPtr hex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeVerifyArray")]
        private static extern uint RFP_RangeVerifyArray(IntPtr flash, IntPtr hex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeChecksum")]
        private static extern uint RFP_RangeChecksum(IntPtr flash, uint sum_type, uint start_addr, uint end_addr, uint flag, ref uint device_sum);

        [DllImport("RFP", EntryPoint = "RFP_RangeRead")]
        private static extern uint RFP_RangeRead(IntPtr flash, IntPtr hex, uint start_addr, uint end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeReadArray")]
        private static extern uint RFP_RangeReadArray(IntPtr flash, IntPtr hex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeCopyHex")]
        private static extern uint RFP_RangeCopyHex(IntPtr flash, IntPtr ihex, IntPtr ohex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_WriteDeviceOption")]
        private static extern uint RFP_WriteDeviceOption(IntPtr flash, IntPtr hex, uint opt_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_VerifyDeviceOption")]
        private static extern uint RFP_VerifyDeviceOption(IntPtr flash, IntPtr hex, uint opt_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_ReadDeviceOption")]
        private static extern uint RFP_ReadDeviceOption(IntPtr flash, IntPtr hex, uint opt_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_BootCommand")]
        private static extern uint RFP_BootCommand(IntPtr flash, uint type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_SetupExternalLoader")]
        private static extern uint RFP_SetupExternalLoader(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] string conf_file_path, [MarshalAs(UnmanagedType.LPStr)] string target_name);

        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderInfo")]
        private static extern uint RFP_GetExternalLoaderInfo(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] string target_name, ref RFP_ExternalLoaderInfo loader_info);

        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderList")]
        private static extern uint RFP_GetExternalLoaderList(IntPtr flash, uint max_list, [Out] RFP_ExternalLoaderInfo[] loader_infos);

        [DllImport("RFP", EntryPoint = "RFPHex_Create")]
        private static extern IntPtr RFPHex_Create();

        [DllImport("RFP", EntryPoint = "RFPHex_Delete")]
        private static extern void RFPHex_Delete(IntPtr hex);

        /// <summary>
        /// SizeConst = 16 fixes the password buffer length used by the marshaller.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SetPassword")]
        private static extern uint RFPHex_SetPassword(IntPtr hex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] password, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadFileOffset")]
        private static extern uint RFPHex_LoadFileOffset(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)] [In] string filename, uint offset, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadBinary")]
        private static extern uint RFPHex_LoadBinary(IntPtr hex, uint offset, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadKey")]
        private static extern uint RFPHex_LoadKey(IntPtr hex, uint opt_type, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadUserKey")]
        private static extern uint RFPHex_LoadUserKey(IntPtr hex, uint address, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_SetData")]
        private static extern uint RFPHex_SetData(IntPtr hex, uint address, uint size, [MarshalAs(UnmanagedType.LPArray)] [In] byte[] data, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_GetData")]
        private static extern uint RFPHex_GetData(IntPtr hex, uint address, uint size, [MarshalAs(UnmanagedType.LPArray)] [Out] byte[] data, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_CheckFileType")]
        private static extern uint RFPHex_CheckFileType([MarshalAs(UnmanagedType.LPStr)] string filename, ref RfpFileType file_type);

        [DllImport("RFP", EntryPoint = "RFPHex_GetFileInfo")]
        private static extern uint RFPHex_GetFileInfo([MarshalAs(UnmanagedType.LPStr)] [In] string filename, ref uint file_size, ref uint file_crc);

        [DllImport("RFP", EntryPoint = "RFPHex_SetOption")]
        private static extern uint RFPHex_SetOption(IntPtr hex, uint opt_type, uint size, [MarshalAs(UnmanagedType.LPArray)] [In] byte[] data);

        [DllImport("RFP", EntryPoint = "RFPHex_GetOptionSize")]
        private static extern uint RFPHex_GetOptionSize(IntPtr hex, uint opt_type);

        [DllImport("RFP", EntryPoint = "RFPHex_GetOption")]
        private static extern uint RFPHex_GetOption(IntPtr hex, uint opt_type, uint size, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

        [DllImport("RFP", EntryPoint = "RFPHex_SaveFile")]
        private static extern uint RFPHex_SaveFile(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)] [In] string filename, uint file_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_SaveBinary")]
        private static extern uint RFPHex_SaveBinary(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)] string filename, uint address, uint size, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_GetChecksum")]
        private static extern uint RFPHex_GetChecksum(IntPtr hex, uint sum_type, uint start_addr, uint end_addr, uint flag, ref uint hex_sum);

        [DllImport("RFP", EntryPoint = "RFP_SetDrvConfig")]
        private static extern uint RFP_SetDrvConfig(IntPtr flash, uint mode, API.RFP_DPROC dproc);

        [DllImport("RFP", EntryPoint = "RFP_SetFlashConfig")]
        private static extern uint RFP_SetFlashConfig(IntPtr flash, uint conf_type, uint conf_data);

        /// <summary>Get Last Error Message(Ex)</summary>
        public string LastErrorMessage
        {
            // LastOrDefault on the empty struct list yields a default MessageData whose
            // ErrorMessage is null, so the ?? turns "no errors yet" into "".
            get { return this.ErrorMsgList.LastOrDefault().ErrorMessage ?? ""; }
        }

        /// <summary>
        /// Check Error Message Non Record To this instance
        /// Be careful to use.
        /// </summary>
        public bool SuppressErrorMessage { get; set; }

        /// <summary>Flash handle</summary>
        protected IntPtr _flash = new IntPtr(0);

        /// <summary>Hex Data handle</summary>
        protected IntPtr _hex = new IntPtr(0);

        /// <summary>
        /// This class only appends to the list; clearing it is left to whoever reads it.
        /// </summary>
        public List<MessageData> ErrorMsgList = new List<MessageData>();
        /// <summary>
        /// Public limit exposed to callers; nothing in this class reads it.
        /// </summary>
        public readonly int MaxAreaNum = 64;

        public API()
        {
        }

        /// <summary>
        /// Lazily creates the shared object on first access and returns the same object on every
        /// later access.
        /// </summary>
        public static API Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new API();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The setter replaces the shared object, so a subclass that overrides the virtual methods
        /// is what Instance returns afterwards. The getter returns null before any creation or
        /// assignment.
        /// </summary>
        public static API InstanceTest
        {
            get
            {
                return _instance;
            }

            set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Reads the native last-error code and also records it. AddErrorMsgToList then queries the
        /// native error string a second time to build the message.
        /// </summary>
        public virtual uint GetLastError()
        {
            uint errcode = RFP_GetLastError();
            this.AddErrorMsgToList(errcode);
            return errcode;
        }

        public virtual uint GetLastErrorString(uint lang, ref string message)
        {
            // The 2048-character capacity is passed as the buffer size, so the native side can
            // bound its write to it.
            StringBuilder sb = new StringBuilder(2048);

            uint ret = RFP_GetLastErrorString(lang, sb, (uint)sb.Capacity);
            message = sb.ToString();

            return ret;
        }

        /// <summary>
        /// Returns the native result without recording an error, so failures here never reach
        /// ErrorMsgList.
        /// </summary>
        public virtual uint GetCommList(uint comm_type, uint max_list, RFP_CommListInfo[] comm_info)
        {
            return RFP_GetCommList(comm_type, max_list, comm_info);
        }

        /// <summary>
        /// Opens the programmer and stores its handle in _flash, replacing whatever handle the
        /// field held.
        /// </summary>
        public virtual uint Open(uint dev_type, uint comm_type, string name, uint if_type, uint flag, API.RFP_IPROC iproc, API.RFP_QPROC qproc)
        {
            // Skip Firmware Update : The flag set RFLG_SKIPFWUPDATE, when Skip Firmware Update
            if (CUI.Instance.IsSkipFwUpdate)
            {
                // Only adds the skip bit; any bits the caller already set in flag are kept.
                flag |= TypeCodeRFP.RFLG_SKIPFWUPDATE;
            }

            _flash = RFP_Open(dev_type, comm_type, name, if_type, flag, iproc, qproc);

            // A zero handle means the open failed. The generic RFP_ERR is recorded and returned
            // because RFP_Open gives no status code of its own.
            if (_flash == System.IntPtr.Zero)
            {
                AddErrorMsgToList(ErrorCodeRFP.RFP_ERR);
                return ErrorCodeRFP.RFP_ERR;
            }

            // The driver callback must be installed on the new handle, which is why
            // RegisterDrvProc has to run before Open for it to take effect.
            if (_dproc != null)
            {
                RFP_SetDrvConfig(_flash, 0, _dproc);
            }

            // It will set display Bootloader firm version.
            if (_show_firmver)
            {
                // Only runs when EnableBootFirmVer was called first. The return value of this
                // configuration call is not checked.
                RFP_SetFlashConfig(_flash, 0x52465001u, 1);
            }

            return 0u;
        }

        /// <summary>
        /// Safe to call when nothing is open: _flash is then zero, ret stays 0, and
        /// AddErrorMsgToList records nothing.
        /// </summary>
        public virtual uint Close(uint close_type = 0u)
        {
            uint ret = 0u;
            if (_flash != System.IntPtr.Zero)
            {
                ret = RFP_Close(_flash, close_type); // 0=none
                // Resetting the handle makes a second Close a no-op and makes later device calls
                // pass a zero handle.
                _flash = new IntPtr(0);
            }

            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetCommStatus(ref RFP_CommStatus status)
        {
            uint ret = RFP_GetCommStatus(_flash, ref status);

            AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetPowerSupply(ushort voltage)
        {
            uint ret = RFP_SetPowerSupply(_flash, voltage);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetIO(uint out_bit, uint enable_bit)
        {
            uint ret = RFP_SetIO(_flash, out_bit, enable_bit);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint LoadParameter(string filename)
        {
            uint ret = RFP_LoadParameter(_flash, filename);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        /// <summary>Connect to Device</summary>
        public virtual uint Connect(uint mode_entry, uint init_baud, uint flag)
        {
            // Passes the current _hex along with the programmer handle. _hex is zero until
            // CreateHex succeeds.
            uint ret = RFP_ConnectEx(_flash, mode_entry, init_baud, flag, _hex);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetConnectInfo(uint setup_type, byte[] data)
        {
            // The size comes from data.Length, so a null array throws before the native call.
            uint ret = RFP_SetConnectInfo(_flash, setup_type, (uint)data.Length, data);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetClockInfo(ref RFP_ClockInfo clkinfo)
        {
            uint ret = RFP_GetClockInfo(_flash, ref clkinfo);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetupClock(uint osc_clock, uint cpu_clock = 0u, uint peri_clock = 0u)
        {
            // The clk_set argument is always 0 here. cpu_clock and peri_clock default to 0 when
            // the caller gives only the oscillator clock.
            uint ret = RFP_SetupClock(_flash, 0, osc_clock, cpu_clock, peri_clock);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetBaudrateInfo(ref RFP_BaudrateInfo baudinfo, uint[] baudrate)
        {
            uint ret = RFP_GetBaudrateInfo(_flash, ref baudinfo, baudrate);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetupBaudrate(uint baudrate)
        {
            uint ret = RFP_SetupBaudrate(_flash, baudrate);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetDeviceInfo(uint type, out string name)
        {
            // The native call gets no buffer size; the 64-character StringBuilder capacity is the
            // only space reserved for the returned text.
            StringBuilder dev_name = new StringBuilder(64);

            uint ret = RFP_GetDeviceString(_flash, type, dev_name);
            name = dev_name.ToString();
            AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetDeviceInfo(uint type, out uint data)
        {
            uint ret = RFP_GetDeviceInfo(_flash, type, out data);
            AddErrorMsgToList(ret);

            return ret;
        }

        /// <summary>
        /// Delegates to the uint overload, which already records any error, and maps any nonzero
        /// value to true; for example, 2 becomes true and 0 becomes false.
        /// </summary>
        public virtual uint GetDeviceInfo(uint type, out bool data)
        {
            uint temp;
            uint ret = this.GetDeviceInfo(type, out temp);
            data = temp != 0;
            return ret;
        }

        /// <summary>
        /// Returns how many area entries the native side filled in. The caller sizes area_info, and
        /// a result of 0 is recorded as a generic RFP_ERR failure.
        /// </summary>
        public virtual byte GetMemoryInfo(RFP_MemoryAreaInfo[] area_info)
        {
            byte info_cnt = RFP_GetMemoryInfo(_flash, area_info);
            if (info_cnt == 0)
            {
                this.AddErrorMsgToList(ErrorCodeRFP.RFP_ERR);
            }

            return info_cnt;
        }

        public virtual uint CheckAreaOver()
        {
            uint ret = RFP_CheckAreaOver(_flash, _hex);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        /// <summary>
        /// Returns the raw native result without recording it, so callers must interpret the code
        /// themselves.
        /// </summary>
        public virtual uint HasAreaData(uint area)
        {
            return RFP_HasAreaData(_flash, _hex, area);
        }

        public virtual uint HexChecksum(uint sum_type, uint area, ref uint hex_sum)
        {
            // Checksums the loaded hex data for one area with the flag fixed at 0, writing the sum
            // into hex_sum.
            uint ret = RFP_HexChecksum(_flash, _hex, sum_type, area, 0, ref hex_sum);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SaveParameter(string filename)
        {
            uint ret = RFP_SaveParameter(_flash, filename);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint BlankCheck(uint area, ref uint isBlank)
        {
            // isBlank is written by the native side; the returned status only says whether the
            // check itself ran.
            uint ret = RFP_BlankCheck(_flash, area, 0u, ref isBlank);
            this.AddErrorMsgToList(ret);
            
            return ret;
        }

        /// <summary>
        /// Runs a combined sequence of device actions chosen by the actions bits against the loaded
        /// hex data, over addrNum start/end pairs.
        /// </summary>
        public virtual uint AutoProcedure(Constants.AutoProcedureActions actions,
                    Int32 addrNum,
                    uint[] startAddr,
                    uint[] endAddr,
                    Constants.ChecksumOptionType sumType,
                    Constants.AutoProcedureFlags flags = Constants.AutoProcedureFlags.None)
        {
            // Each enum is cast to its uint value, so the enum members must match the native
            // constants one for one.
            uint ret = RFP_AutoProcedure(_flash,
                                                (uint)actions,
                                                _hex,
                                                addrNum,
                                                startAddr,
                                                endAddr,
                                                (uint)sumType,
                                                (uint)flags);
            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint Erase(uint area)
        {
            // Erases a whole area with the flag fixed at 0; use RangeErase for address ranges.
            uint ret = RFP_Erase(_flash, area, 0u);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint Write(uint area, uint flag)
        {
            // Writes from the shared hex object, so data must be loaded into _hex before this
            // call.
            uint ret = RFP_Write(_flash, _hex, area, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint Verify(uint area, uint flag)
        {
            // Compares the device against the shared hex object for the given area.
            uint ret = RFP_Verify(_flash, _hex, area, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint Read(uint area, uint flag)
        {
            // Reads device memory into the shared hex object, adding to or overwriting what _hex
            // already holds.
            uint ret = RFP_Read(_flash, _hex, area, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint Checksum(uint sum_type, uint area, ref uint device_sum)
        {
            // Computes the checksum on the device, whereas HexChecksum and GetChecksum compute it
            // from the hex data.
            uint ret = RFP_Checksum(_flash, sum_type, area, 0, ref device_sum);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeBlankCheck(uint start_addr, uint end_addr, ref uint isBlank)
        {
            // Checks one inclusive-looking start/end range given as two addresses, not an area
            // number.
            uint ret = RFP_RangeBlankCheck(_flash, start_addr, end_addr, 0u, ref isBlank);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        /// <summary>
        /// start_addr and end_addr are parallel arrays: entry i describes one range, and addr_num
        /// says how many pairs to use. For example, addr_num 2 with starts {0x0, 0x1000} and ends
        /// {0xFF, 0x10FF} names two ranges.
        /// </summary>
        public virtual uint RangeErase(uint addr_num, uint[] start_addr, uint[] end_addr)
        {
            uint ret = RFP_RangeEraseArray(_flash, addr_num, start_addr, end_addr, 0u);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeWrite(uint addr_num, uint[] start_addr, uint[] end_addr, uint flag)
        {
            // Uses the same parallel start/end array form as RangeErase and takes its data from
            // _hex.
            uint ret = RFP_RangeWriteArray(_flash, _hex, addr_num, start_addr, end_addr, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeVerify(uint addr_num, uint[] start_addr, uint[] end_addr, uint flag)
        {
            // Checks each listed range against the shared hex data.
            uint ret = RFP_RangeVerifyArray(_flash, _hex, addr_num, start_addr, end_addr, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeChecksum(uint sum_type, uint start_addr, uint end_addr, ref uint hex_sum)
        {
            // Device-side checksum over one address range with the flag fixed at 0.
            uint ret = RFP_RangeChecksum(_flash, sum_type, start_addr, end_addr, 0u, ref hex_sum);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeRead(uint start_addr, uint end_addr, uint flag)
        {
            // Single-range read into _hex; the overload below takes parallel arrays for several
            // ranges.
            uint ret = RFP_RangeRead(_flash, _hex, start_addr, end_addr, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeRead(uint addr_num, uint[] start_addr, uint[] end_addr, uint flag)
        {
            // Multi-range form of RangeRead using the same parallel-array layout as RangeErase.
            uint ret = RFP_RangeReadArray(_flash, _hex, addr_num, start_addr, end_addr, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint RangeModifyHex(uint addr_num, uint[] start_addr, uint[] end_addr, uint flag)
        {
            // The selected ranges are copied into a new hex object rather than trimmed in place.
            // On success the old data is deleted and _hex then holds only the copied ranges; on
            // failure the copy is deleted.
            IntPtr hWork = RFPHex_Create();
            uint ret = RFP_RangeCopyHex(_flash, _hex, hWork, addr_num, start_addr, end_addr, flag);

            if (ret == 0)
            {
                RFPHex_Delete(_hex);
                // Any code that copied the old _hex value now holds a handle that RFPHex_Delete
                // has just released.
                _hex = hWork;
            }
            else
            {
                RFPHex_Delete(hWork);
            }

            // The status is recorded after the handle swap, so a failure leaves the original data
            // in _hex and an entry in ErrorMsgList.
            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint WriteDeviceOption(uint opt_type, WriteDeviceOptionFlag flags)
        {
            // Writes option data taken from the shared hex object; passing CheckOnly sets the
            // native check-only flag instead of 0.
            uint ret = RFP_WriteDeviceOption(_flash, _hex, opt_type, (uint)flags);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint VerifyDeviceOption(uint opt_type)
        {
            // Verifies the option in the device against the same option held in _hex.
            uint ret = RFP_VerifyDeviceOption(_flash, _hex, opt_type, 0u);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint ReadDeviceOption(uint opt_type)
        {
            // Reads the device option into _hex, where GetOption or GetOptionUInt can then
            // retrieve it.
            uint ret = RFP_ReadDeviceOption(_flash, _hex, opt_type, 0u);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint WriteState(Constants.DlmStateType dlm_state, bool use_unique_id = false)
        {
            // Uses a temporary hex object so that the data loaded in _hex is left untouched; the
            // object is deleted before returning.
            IntPtr hex = RFPHex_Create();

            // The state is stored as a 4-byte option under OPTTYPE_DLM, which ReadState reads back
            // under the same type.
            RFPHex_SetOption(hex, TypeCodeRFP.OPTTYPE_DLM, 4u,
                            Utility.ConvertUintToByte((uint)dlm_state));

            // use_unique_id = true maps to native flag 1, otherwise to 0.
            uint flag = use_unique_id ? 1u : 0u;
            uint ret = RFP_WriteDeviceOption(_flash, hex, TypeCodeRFP.OPTTYPE_DLM, flag);
            this.AddErrorMsgToList(ret);

            RFPHex_Delete(hex);

            return ret;
        }

        public virtual uint ReadState(out Constants.DlmStateType dlm_state)
        {
            // Reads into a temporary hex object for the same reason as WriteState and deletes it
            // after extracting the state.
            IntPtr hex = RFPHex_Create();
            uint ret = RFP_ReadDeviceOption(_flash, hex, TypeCodeRFP.OPTTYPE_DLM, 0u);

            this.AddErrorMsgToList(ret);

            dlm_state = InternalReadState(ret, hex);

            RFPHex_Delete(hex);

            return ret;
        }

        /// <summary>
        /// Turns a read result into a state. If result is nonzero, it returns SSD without touching
        /// hex. If result is 0, it reads the 4-byte OPTTYPE_DLM option and converts it to
        /// DlmStateType.
        /// </summary>
        internal Constants.DlmStateType InternalReadState(uint result, IntPtr hex)
        {
            Constants.DlmStateType dlm_state = Constants.DlmStateType.SSD;

            if (result == 0)
            {
                byte[] state_data = new byte[4];
                RFPHex_GetOption(hex, TypeCodeRFP.OPTTYPE_DLM, 4u,
                                state_data);
                dlm_state = (Constants.DlmStateType)Utility.ConvertByteToUint(state_data);
            }

            return dlm_state;
        }

        [ExcludeFromCodeCoverage]
        public virtual bool HasInjectedKeyInDevice(uint key_type)
        {
            // Treats a successful verify of the key option against _hex as proof that the key is
            // present. Errors are not recorded here, and any nonzero status yields false.
            if (0 == RFP_VerifyDeviceOption(_flash, _hex, key_type, 0))
            {
                return true;
            }
            
            return false;
        }

        public virtual uint BootCommand(uint type)
        {
            // The flag argument is fixed at 0; only the command type varies.
            uint ret = RFP_BootCommand(_flash, type, 0u);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint SetupExternalLoader(string conf_file_path, string target_name)
        {
            uint ret = RFP_SetupExternalLoader(_flash, conf_file_path, target_name);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetExternalLoaderInfo(string target_name, ref RFP_ExternalLoaderInfo loader_info)
        {
            uint ret = RFP_GetExternalLoaderInfo(_flash, target_name, ref loader_info);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetExternalLoaderList(uint max_list, RFP_ExternalLoaderInfo[] loader_infos)
        {
            // Returns the native result without recording an error. The caller supplies an array
            // with room for max_list entries.
            return RFP_GetExternalLoaderList(_flash, max_list, loader_infos);
        }

        [ExcludeFromCodeCoverage]
        public virtual uint CreateHex()
        {
            // Releases any existing hex object first, so at most one hex handle is owned at a
            // time.
            DeleteHex();

            _hex = RFPHex_Create();
            // A zero handle is treated as failure and reported with the generic RFP_ERR, as in
            // Open.
            if (_hex == System.IntPtr.Zero)
            {
                AddErrorMsgToList(ErrorCodeRFP.RFP_ERR);
                return ErrorCodeRFP.RFP_ERR;
            }

            return 0;
        }

        /// <summary>
        /// Idempotent: with _hex already zero, nothing is released.
        /// </summary>
        public virtual void DeleteHex()
        {
            if (_hex != System.IntPtr.Zero)
            {
                RFPHex_Delete(_hex);
                _hex = new IntPtr(0);
            }
        }

        public virtual uint SetPassword(byte[] password)
        {
            // Sets the password on the shared hex object; the marshaller sends it as a 16-byte
            // array.
            uint ret = RFPHex_SetPassword(_hex, password, 0u);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint LoadFile(string filename, uint offset, uint flag)
        {
            // Loads a file into the shared hex object at the given offset, so CreateHex must have
            // run first.
            uint ret = RFPHex_LoadFileOffset(_hex, filename, offset, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint LoadBinary(uint offset, string filename, uint flag)
        {
            uint ret = RFPHex_LoadBinary(_hex, offset, filename, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint LoadKey(API.LoadKeyType key_type, string filename)
        {
            // The enum value is the native option type; the flag is fixed at 0.
            uint ret = RFPHex_LoadKey(_hex, (uint)key_type, filename, 0u);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint LoadUserKey(uint address, string filename)
        {
            uint ret = RFPHex_LoadUserKey(_hex, address, filename, 0u);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetData(uint address, uint size, byte[] data, uint flag)
        {
            // size is passed separately from data, so it can cover less than the whole array.
            uint ret = RFPHex_SetData(_hex, address, size, data, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetData(uint address, uint size, byte[] data, uint flag)
        {
            // The native side fills the caller's array, which must hold at least size bytes.
            uint ret = RFPHex_GetData(_hex, address, size, data, flag);

            this.AddErrorMsgToList(ret);
            return ret;
        }

        public virtual uint CheckSupportedFileType(string filename, out RfpFileType file_type)
        {
            // Set before the call so file_type holds UNKNOWN if the native side writes nothing.
            file_type = RfpFileType.UNKNOWN;

            uint ret = RFPHex_CheckFileType(filename, ref file_type);
            // Recorded before the DDI check below, so the replacement error code for DDI files
            // adds no entry to ErrorMsgList.
            this.AddErrorMsgToList(ret);

            if (ret == 0)
            {
                if (file_type == RfpFileType.DDI)
                {
                    // The native check succeeded, but this wrapper rejects DDI files and returns
                    // an error while file_type still reports DDI.
                    ret = ErrorCodeRFP.RFPERR_UNSUPPORTED_FILE;
                }

                // Type 0 will handle binary(previous version specification)
                if ((uint)file_type == 0u)
                {
                    file_type = RfpFileType.BINARY;
                }
            }

            return ret;
        }

        public virtual uint GetFileInfo(string filename, out uint file_size, out uint file_crc)
        {
            // Both outputs start at 0 so failed calls return zeros rather than unassigned values.
            file_size = 0;
            file_crc = 0;

            uint ret = RFPHex_GetFileInfo(filename, ref file_size, ref file_crc);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SetOption(uint opt_type, uint size, byte[] data)
        {
            uint ret = RFPHex_SetOption(_hex, opt_type, size, data);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public uint SetOption(uint opt_type, byte[] data)
        {
            // Uses the array length as the size, so the whole array is sent; for example, a 6-byte
            // array gives size 6.
            return this.SetOption(opt_type, (uint)data.Count(), data);
        }

        public uint SetOptionUInt(uint opt_type, uint data)
        {
            // A single uint always becomes a 4-byte option.
            byte[] dataArray = Utility.ConvertUintToByte(data);

            return this.SetOption(opt_type, 4u, dataArray);
        }

        public uint SetOptionUInt(uint opt_type, uint[] dataArray)
        {
            List<byte> work = new List<byte>();

            // Each value adds 4 bytes in order; for example, {1, 2} yields 8 bytes and a declared
            // size of 8.
            foreach (var data in dataArray)
            {
                work.AddRange(Utility.ConvertUintToByte(data));
            }

            return this.SetOption(opt_type, (uint)(4 * dataArray.Length), work.ToArray());
        }

        public virtual uint GetOptionSize(uint opt_type)
        {
            // Returns the size directly and records nothing; 0 stands for an absent option.
            return RFPHex_GetOptionSize(_hex, opt_type);
        }

        public bool HasOption(uint opt_type)
        {
            // True for any nonzero size, since GetOptionSize returns 0 when the option is missing.
            return (this.GetOptionSize(opt_type) != 0);
        }

        public virtual uint GetOption(uint opt_type, uint size, byte[] data)
        {
            uint ret = RFPHex_GetOption(_hex, opt_type, size, data);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public uint GetOptionUInt(uint opt_type, uint num, out uint[] data)
        {
            // Allocated before the read, so on failure the caller still gets num zeros instead of
            // null.
            data = new uint[num];

            // Four bytes per value; for example, num 3 reads 12 bytes, and data[2] comes from byte
            // offset 8.
            uint size = 4u * num;
            byte[] dataArray = new byte[size];

            uint ret = this.GetOption(opt_type, size, dataArray);

            if (ret == 0)
            {
                for (int i = 0; i < num; i++)
                {
                    data[i] = Utility.GetUintFromByteArray(dataArray, 4 * i);
                }
            }

            return ret;
        }

        public uint GetOptionUInt(uint opt_type, out uint data)
        {
            uint[] dataTemp;
            // With num 1 the array always has one element, so dataTemp[0] exists and is 0 when the
            // read failed.
            uint ret = this.GetOptionUInt(opt_type, 1, out dataTemp);
            data = dataTemp[0];

            return ret;
        }

        public virtual uint SaveFile(string filename, RfpFileType file_type, uint flag)
        {
            // Saves the whole shared hex object in the chosen file format.
            uint ret = RFPHex_SaveFile(_hex, filename, (uint)file_type, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint SaveBinary(string filename, uint address, uint size, uint flag)
        {
            // Saves only the block of size bytes starting at address, as raw binary.
            uint ret = RFPHex_SaveBinary(_hex, filename, address, size, flag);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        public virtual uint GetChecksum(uint sum_type, uint start_addr, uint end_addr, ref uint hex_sum)
        {
            // Computes the checksum from the hex data rather than from the device, with the flag
            // fixed at 0.
            uint ret = RFPHex_GetChecksum(_hex, sum_type, start_addr, end_addr, 0u, ref hex_sum);
            this.AddErrorMsgToList(ret);

            return ret;
        }

        /// <summary>
        /// Only stores the callback; it is installed by the next successful Open, not on a handle
        /// that is already open.
        /// </summary>
        public virtual void RegisterDrvProc(RFP_DPROC dproc)
        {
            _dproc = dproc;
        }

        /// <summary>
        /// Nothing in this class turns the setting off again, so every later Open applies it.
        /// </summary>
        public virtual void EnableBootFirmVer()
        {
            _show_firmver = true;
        }

        protected void AddErrorMsgToList(uint errorID)
        {
            // With suppression on, failures are not recorded at all, so LastErrorMessage keeps
            // returning the previous entry.
            if (this.SuppressErrorMessage)
            {
                return;
            }

            if (errorID != 0U)
            {
                string errMsg = "";
                // The returned retVal is treated as the error code for the message, not errorID.
                // The language comes from CUI.Instance.LangCode.
                uint retVal = this.GetLastErrorString(CUI.Instance.LangCode, ref errMsg);

                if (retVal == ErrorCodeRFP.RFPERR_AREA_OVER)
                {
                    // Area-over errors keep the native text exactly as returned, with no prefix
                    // and no extra description.
                    ErrorMsgList.Add(new MessageData() { ErrorMessage = errMsg, AdditionalMessage = "" });
                }
                else if ((retVal == 0u) ||
                        (retVal == ErrorCodeRFP.RFPERR_FATAL) ||
                        (retVal == ErrorCodeRFP.RFPERR_INVALID_ARG) ||
                        (retVal == ErrorCodeRFP.RFPERR_INVALID_HANDLE) ||
                        (retVal == ErrorCodeRFP.RFPERR_REQUIRE_ENDIAN) ||
                        (retVal == ErrorCodeRFP.RFPERR_INVALID_SIZE) ||
                        (retVal == ErrorCodeRFP.RFPERR_UNSUPPORTED_AREA) ||
                        (retVal == ErrorCodeRFP.RFPERR_UNSUPPORTED_FUNCTION) ||
                        (retVal == ErrorCodeRFP.RFPERR_ILLEGAL_CALL) ||
                        (retVal == ErrorCodeRFP.RFPERR_REQUIRE_PARAMETER) ||
                        (retVal == ErrorCodeRFP.RFPERR_HEX_ROMMODE))
                {
                    // Failed Error Code
                    DialogMessageInfo messageInfo = LocalizeMessage.GetMessage(ErrorMessageType.FailedErrorCode, "Code : " + retVal.ToString("X"));
                    // For these codes the native text is dropped and replaced by a localized
                    // "failed" message naming the code in hex.
                    errMsg = messageInfo.Title + ": " + messageInfo.Message;
                    ErrorMsgList.Add(new MessageData() { ErrorMessage = errMsg, AdditionalMessage = "" });
                }
                else
                {
                    // Only the exact culture name "ja-JP" selects the Japanese description; any
                    // other culture uses the default one.
                    bool select_jpn = Thread.CurrentThread.CurrentUICulture.Name == "ja-JP";
                    string description;
                    // The lookup key is the code as eight hex digits, so a code of 0x1A2 is looked
                    // up as "000001A2". If no description is found, AdditionalMessage simply stays
                    // without visible text.
                    LocalizeMessage.TryGetErrorDescription(retVal.ToString("X8"), select_jpn, out description);

                    // "エラー" or "Error"
                    errMsg = String.Format("{0}({1:X})", LocalizeMessages.Error, retVal) + ": " + errMsg;
                    // The final text has the form "<Error>(1A2): <native text>", and the looked-up
                    // description goes into AdditionalMessage.
                    ErrorMsgList.Add(new MessageData() { ErrorMessage = errMsg, AdditionalMessage = description });
                }
            }
        }
    }
}
