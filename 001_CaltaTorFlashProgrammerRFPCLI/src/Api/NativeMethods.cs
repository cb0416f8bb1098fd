/*
 * Declares the P/Invoke entry points of the flash library and the packed structs passed to them.
 * RFP_* calls take the connection handle that RFP_Open returns, and RFPHex_* calls take a
 * memory-image handle from RFPHex_Create. Both handles are plain IntPtr values, so their lifetime
 * is up to the wrappers; HexBuffer, for one, deletes its handle in Dispose. Most calls return a
 * uint status, and HexBuffer passes it to RfpException.Check, where 0 means success and anything
 * else reads RFP_GetLastErrorString. Every struct uses Pack = 1, so field order and field sizes
 * alone fix the byte offsets the library reads.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// Entry points of the native library "RFP" (libRFP.so beside the program), with the
    /// signatures and packed layouts the RFPV3 wrapper uses for the same library.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The marshaller keeps a delegate passed to native code alive only for the call that
        /// passes it. An instance handed to RFP_SetDrvConfig must therefore stay referenced from
        /// managed code for as long as the library may still call it.
        /// </summary>
        internal delegate void RFP_DPROC(IntPtr flash, uint type, uint size, IntPtr data);

        /// <summary>
        /// Passed to RFP_Open, so the same lifetime rule applies: keep the delegate referenced
        /// while the connection handle is in use.
        /// </summary>
        internal delegate uint RFP_IPROC(IntPtr flash, uint type, uint pid, uint param1, IntPtr param2);

        /// <summary>
        /// output is passed by reference, so the callback returns a value through it as well as
        /// through its uint result.
        /// </summary>
        internal delegate uint RFP_QPROC(IntPtr flash, uint type, uint id_type, uint size, IntPtr data, ref uint output);

        /// <summary>
        /// Fills buf with at most bufsize bytes and returns the last error code.
        /// RfpException.FromLastError passes language 0 and a 2048-character builder, and falls
        /// back to the failed call's own result when this returns 0.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetLastErrorString")]
        internal static extern uint RFP_GetLastErrorString(uint lang, [MarshalAs(UnmanagedType.LPStr)][In][Out] StringBuilder buf, uint bufsize);

        /// <summary>
        /// The structs hold strings and are not blittable, so without [Out] the entries the library
        /// fills would not be copied back into comm_info.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetCommList")]
        internal static extern uint RFP_GetCommList(uint comm_type, uint max_list, [In][Out] RFP_CommListInfo[] comm_info);

        /// <summary>
        /// The string is marshalled as ANSI. iproc and qproc come under the delegate lifetime rule
        /// above.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_Open")]
        internal static extern IntPtr RFP_Open(uint dev_type, uint comm_type, [MarshalAs(UnmanagedType.LPStr)][In] string name, uint if_type, uint flag, RFP_IPROC iproc, RFP_QPROC qproc);

        [DllImport("RFP", EntryPoint = "RFP_Close")]
        internal static extern uint RFP_Close(IntPtr flash, uint close_type);

        [DllImport("RFP", EntryPoint = "RFP_GetCommStatus")]
        internal static extern uint RFP_GetCommStatus(IntPtr flash, ref RFP_CommStatus status);

        [DllImport("RFP", EntryPoint = "RFP_SetPowerSupply")]
        internal static extern uint RFP_SetPowerSupply(IntPtr flash, ushort voltage);

        [DllImport("RFP", EntryPoint = "RFP_SetIO")]
        internal static extern uint RFP_SetIO(IntPtr flash, uint out_bit, uint enable_bit);

        /// <summary>
        /// hex is an RFPHex handle read through HexBuffer.Handle. That property throws
        /// ObjectDisposedException once the buffer is disposed, so a disposed buffer fails before
        /// the library is reached.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_ConnectEx")]
        internal static extern uint RFP_ConnectEx(IntPtr flash, uint mode_entry, uint init_baud, uint flag, IntPtr hex);

        /// <summary>
        /// size and data travel separately, so size must not exceed data.Length.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetConnectInfo")]
        internal static extern uint RFP_SetConnectInfo(IntPtr flash, uint setup_type, uint size, [MarshalAs(UnmanagedType.LPArray)][In] byte[] data);

        [DllImport("RFP", EntryPoint = "RFP_GetClockInfo")]
        internal static extern uint RFP_GetClockInfo(IntPtr flash, ref RFP_ClockInfo clkinfo);

        [DllImport("RFP", EntryPoint = "RFP_SetupClock")]
        internal static extern uint RFP_SetupClock(IntPtr flash, byte clk_set, uint osc_clock, uint cpu_clock, uint peri_clock);

        [DllImport("RFP", EntryPoint = "RFP_GetBaudrateInfo")]
        internal static extern uint RFP_GetBaudrateInfo(IntPtr flash, ref RFP_BaudrateInfo baudinfo, [In][Out] uint[] baudrate);

        [DllImport("RFP", EntryPoint = "RFP_SetupBaudrate")]
        internal static extern uint RFP_SetupBaudrate(IntPtr flash, uint baudrate);

        /// <summary>
        /// There is no length parameter. The native buffer is sized from the StringBuilder's
        /// capacity, so the caller must give enough capacity for the longest string.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetDeviceString")]
        internal static extern uint RFP_GetDeviceString(IntPtr flash, uint type, [MarshalAs(UnmanagedType.LPStr)] StringBuilder name);

        /// <summary>
        /// The library writes a single uint for the requested type, and the caller sees it only
        /// after the call returns.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetDeviceInfo")]
        internal static extern uint RFP_GetDeviceInfo(IntPtr flash, uint type, out uint data);

        /// <summary>
        /// Returns a byte rather than the uint status of the other entry points. area_info is
        /// [In][Out] so that the filled entries, including their ByValTStr names, are copied back.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetMemoryInfo")]
        internal static extern byte RFP_GetMemoryInfo(IntPtr flash, [In][Out] RFP_MemoryAreaInfo[] area_info);

        [DllImport("RFP", EntryPoint = "RFP_CheckAreaOver")]
        internal static extern uint RFP_CheckAreaOver(IntPtr flash, IntPtr hex);

        /// <summary>
        /// isBlank is passed by reference and carries the check's outcome back, separately from the
        /// status result.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_BlankCheck")]
        internal static extern uint RFP_BlankCheck(IntPtr flash, uint area, uint flag, ref uint isBlank);

        /// <summary>
        /// startAddr and endAddr carry no size attribute, so the library learns their length only
        /// from addrNum. Both arrays must hold at least addrNum entries.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_AutoProcedure")]
        internal static extern uint RFP_AutoProcedure(IntPtr flash, uint actions, IntPtr hex, Int32 addrNum, uint[] startAddr, uint[] endAddr, uint sum_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Erase")]
        internal static extern uint RFP_Erase(IntPtr flash, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_Read")]
        internal static extern uint RFP_Read(IntPtr flash, IntPtr hex, uint area, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeBlankCheck")]
        internal static extern uint RFP_RangeBlankCheck(IntPtr flash, uint start_addr, uint end_addr, uint flag, ref uint isBlank);

        /// <summary>
        /// SizeParamIndex = 2 points at addr_num (flash is index 0), which ties both arrays to that
        /// count.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeWriteArray")]
        internal static extern uint RFP_RangeWriteArray(IntPtr flash, IntPtr hex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_RangeReadArray")]
        internal static extern uint RFP_RangeReadArray(IntPtr flash, IntPtr hex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 2)][In] uint[] end_addr, uint flag);

        /// <summary>
        /// Here the index is 3, because ohex moves addr_num one place further along.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeCopyHex")]
        internal static extern uint RFP_RangeCopyHex(IntPtr flash, IntPtr ihex, IntPtr ohex, uint addr_num, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3)][In] uint[] start_addr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4, SizeParamIndex = 3)][In] uint[] end_addr, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_WriteDeviceOption")]
        internal static extern uint RFP_WriteDeviceOption(IntPtr flash, IntPtr hex, uint opt_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_ReadDeviceOption")]
        internal static extern uint RFP_ReadDeviceOption(IntPtr flash, IntPtr hex, uint opt_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_BootCommand")]
        internal static extern uint RFP_BootCommand(IntPtr flash, uint type, uint flag);

        [DllImport("RFP", EntryPoint = "RFP_SetupExternalLoader")]
        internal static extern uint RFP_SetupExternalLoader(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] string conf_file_path, [MarshalAs(UnmanagedType.LPStr)] string target_name);

        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderInfo")]
        internal static extern uint RFP_GetExternalLoaderInfo(IntPtr flash, [MarshalAs(UnmanagedType.LPStr)] string target_name, ref RFP_ExternalLoaderInfo loader_info);

        /// <summary>
        /// With [Out] alone, the array's existing content is not copied to native memory; the
        /// entries are replaced by what the library writes.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderList")]
        internal static extern uint RFP_GetExternalLoaderList(IntPtr flash, uint max_list, [Out] RFP_ExternalLoaderInfo[] loader_infos);

        [DllImport("RFP", EntryPoint = "RFP_SetDrvConfig")]
        internal static extern uint RFP_SetDrvConfig(IntPtr flash, uint mode, RFP_DPROC dproc);

        /// <summary>
        /// A zero handle means failure. HexBuffer then throws the library's last error through
        /// RfpException.FromLastError.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_Create")]
        internal static extern IntPtr RFPHex_Create();

        /// <summary>
        /// Must run only once per handle. HexBuffer calls it from Dispose or from the finalizer and
        /// then zeroes its field, so a second Dispose does nothing.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_Delete")]
        internal static extern void RFPHex_Delete(IntPtr hex);

        [DllImport("RFP", EntryPoint = "RFPHex_SetPassword")]
        internal static extern uint RFPHex_SetPassword(IntPtr hex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] password, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadFileOffset")]
        internal static extern uint RFPHex_LoadFileOffset(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)][In] string filename, uint offset, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadBinary")]
        internal static extern uint RFPHex_LoadBinary(IntPtr hex, uint offset, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadKey")]
        internal static extern uint RFPHex_LoadKey(IntPtr hex, uint opt_type, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_LoadUserKey")]
        internal static extern uint RFPHex_LoadUserKey(IntPtr hex, uint address, [MarshalAs(UnmanagedType.LPStr)] string filename, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_SetData")]
        internal static extern uint RFPHex_SetData(IntPtr hex, uint address, uint size, [MarshalAs(UnmanagedType.LPArray)][In] byte[] data, uint flag);

        /// <summary>
        /// The caller allocates the array. HexBuffer.Read allocates exactly size bytes, so the
        /// library's writes stay inside it.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetData")]
        internal static extern uint RFPHex_GetData(IntPtr hex, uint address, uint size, [MarshalAs(UnmanagedType.LPArray)][Out] byte[] data, uint flag);

        /// <summary>
        /// Takes no hex handle, so a file can be classified before any buffer exists. file_type
        /// goes by reference and comes back holding the result.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_CheckFileType")]
        internal static extern uint RFPHex_CheckFileType([MarshalAs(UnmanagedType.LPStr)] string filename, ref RfpFileType file_type);

        /// <summary>
        /// Also works on the file name alone. Both results come back through the ref parameters.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetFileInfo")]
        internal static extern uint RFPHex_GetFileInfo([MarshalAs(UnmanagedType.LPStr)][In] string filename, ref uint file_size, ref uint file_crc);

        [DllImport("RFP", EntryPoint = "RFPHex_SetOption")]
        internal static extern uint RFPHex_SetOption(IntPtr hex, uint opt_type, uint size, [MarshalAs(UnmanagedType.LPArray)][In] byte[] data);

        /// <summary>
        /// HexBuffer treats 0 as "option absent", both in HasOption and before it allocates the
        /// array for GetOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetOptionSize")]
        internal static extern uint RFPHex_GetOptionSize(IntPtr hex, uint opt_type);

        /// <summary>
        /// data has no [Out], but byte[] is blittable and is pinned during the call, so the
        /// library's writes land in the caller's array. HexBuffer sizes that array from
        /// RFPHex_GetOptionSize.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetOption")]
        internal static extern uint RFPHex_GetOption(IntPtr hex, uint opt_type, uint size, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

        [DllImport("RFP", EntryPoint = "RFPHex_SaveFile")]
        internal static extern uint RFPHex_SaveFile(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)][In] string filename, uint file_type, uint flag);

        [DllImport("RFP", EntryPoint = "RFPHex_SaveBinary")]
        internal static extern uint RFPHex_SaveBinary(IntPtr hex, [MarshalAs(UnmanagedType.LPStr)] string filename, uint address, uint size, uint flag);
    }

    /// <summary>
    /// 717 bytes with no padding. A ByValTStr field always takes SizeConst bytes, and a longer
    /// string is cut to SizeConst - 1 characters plus a terminator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_ExternalLoaderInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string loader_file_name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string device_name;
        public uint start_address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string external_memory_name;
        public uint external_memory_size;
        public uint write_unit;
        public byte sector_num;
        /// <summary>
        /// Each of the two uint arrays is a fixed 128-byte block in the native layout, placed
        /// straight after the single byte sector_num.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] sector_size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] sector_count;
    }

    /// <summary>
    /// 96 bytes: eight uints fill the first 32, and name takes the last 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_MemoryAreaInfo
    {
        public uint area;
        public uint address;
        public uint size;
        public uint write_unitsize;
        public uint erase_unitsize;
        public uint sum_unitsize;
        public uint read_unitsize;
        public uint attribute;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
    }

    /// <summary>
    /// 149 bytes. Because Pack = 1 adds no padding, flag starts at offset 145, right after the
    /// single-byte enable, rather than at 148.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_CommListInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string desc_name;
        public byte enable;
        public uint flag;
    }

    /// <summary>
    /// 74 bytes: a 64-byte name, two uints and a ushort.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_CommStatus
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string name;
        public uint version_old;
        public uint version;
        public ushort vcc;
    }

    /// <summary>
    /// 26 bytes. With no padding, cpu_clock sits at offset 1 and baud_min at offset 10, after the
    /// byte field baud_type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_BaudrateInfo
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
    /// 164 bytes. The byte fields shift everything after them: supportclk starts at offset 26,
    /// cpuratio at 35 and pclkratio at 100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct RFP_ClockInfo
    {
        public byte setup_required;
        public uint osc_min;
        public uint osc_max;
        public uint cpu_min;
        public uint cpu_max;
        public uint pclk_min;
        public uint pclk_max;
        public byte supportclk_num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] supportclk;
        public byte cpuratio_num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] cpuratio;
        public byte pclkratio_num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public ushort[] pclkratio;
    }

    /// <summary>
    /// Five uints make 20 bytes; with no byte or ushort fields, Pack = 1 changes nothing here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct InfoAreaData
    {
        public uint area_type;
        public uint target;
        public uint addr_type;
        public uint start_addr;
        public uint end_addr;
    }

    /// <summary>
    /// File kinds the library tells apart (RFPHex_CheckFileType).
    /// </summary>
    public enum RfpFileType : uint
    {
        /// <summary>
        /// UNKNOWN is zero, the default of an RfpFileType, so a variable the library leaves
        /// untouched reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0x0000,
        SREC = 0x0001,
        IHEX = 0x0002,
        RPI = 0x000A,
        RPI_SECURE = 0x000C,
        HCU = 0x0014,
        DDI = 0x001E,
        RPE = 0x0028,
        RPE_IMAGE = 0x0029,
        RPE_SECURE = 0x002A,
        KEY = 0x0032,
        SFP = 0x003c,
        BINARY = 0xffff,
    }
}
