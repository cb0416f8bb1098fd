/*
 * Wraps the native programming library behind one object. Open gets a library handle for a tool
 * and stores the device family and interface, Connect brings up the target, and the other methods
 * pass that handle to native calls. Each result goes through Check, which first rethrows an
 * exception that an event handler raised inside a callback, then turns a non-zero library code
 * into an RfpException. The three callback delegates are built once in the constructor and handed
 * to the library by Open, and they turn native reports into the On* events. Close and Dispose
 * reset the handle to zero, after which Handle throws until the next Open.
 */
using System.Runtime.InteropServices;
using System.Text;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// A programming tool and the device wired to it, driven through the native library "RFP".
    /// Open connects the tool, Connect the device; each later call runs one library function and
    /// throws RfpException with the library's code and text when it fails. The library's
    /// callbacks come back as the On* events.
    /// </summary>
    public class Flash : IDisposable
    {
        // Callback kinds of the information callback (RFP_IPROC)
        private const uint InfoBegin = 0;
        private const uint InfoEnd = 1;
        private const uint InfoProgress = 2;
        private const uint InfoArea = 3;
        private const uint InfoWarning = 4;
        private const uint InfoMessage = 5;

        // Query kind of the query callback (RFP_QPROC): an authentication code
        private const uint QueryIdAuthentication = 0;

        // Driver traffic kinds (RFP_DPROC)
        private const uint DriverSend = 1;
        private const uint DriverReceive = 2;

        // Device information items (RFP_GetDeviceInfo / RFP_GetDeviceString)
        private const uint DevInfoSupportOption = 10;
        private const uint DevInfoSupportChecksum = 11;
        private const uint DevInfoSupportHeader = 18;
        private const uint DevInfoSupportExternalMemory = 19;
        private const uint DevInfoCommandBlankCheck = 30;
        private const uint DevInfoCommandRead = 32;
        private const uint DevInfoTrustZone = 50;
        private const uint DevInfoName = 100;
        private const uint DevInfoVersion = 101;
        private const uint DevInfoProtocol = 902;
        private const uint DevInfoCode = 903;
        private const uint DevInfoDeviceId = 904;

        private const uint BootSwasRecover = 0x1B;
        private const int MaxAreaNum = 64;
        /// <summary>
        /// For the comm, baud-rate and external-loader lists, the callers cap the count the library
        /// reports at these array lengths before reading entries.
        /// </summary>
        private const int MaxCommList = 64;
        private const int MaxBaudrates = 64;
        private const int MaxExternalLoaders = 256;

        /// <summary>
        /// Zero means no tool is open: Open sets it, Close and Dispose clear it, and Handle throws
        /// while it is zero.
        /// </summary>
        private IntPtr _handle;
        /// <summary>
        /// Set by Open. _deviceType drives DefaultInitialBaudrate and the option list in
        /// GetDeviceInfo, and _interface drives DefaultInitialBaudrate.
        /// </summary>
        private DeviceType _deviceType;
        private InterfaceType _interface;

        // The delegates handed to the library live as long as this object, so the garbage
        // collector does not take them while the library may still call them.
        private readonly NativeMethods.RFP_IPROC _iproc;
        private readonly NativeMethods.RFP_QPROC _qproc;
        private readonly NativeMethods.RFP_DPROC _dproc;

        // An exception thrown by an event handler inside a callback; it must not cross the native
        // frames, so it is kept and thrown once the library call returns.
        private Exception _callbackException;

        /// <summary>
        /// Each callback method is bound to a delegate once, so the same instances go to RFP_Open
        /// and RFP_SetDrvConfig on every Open.
        /// </summary>
        public Flash()
        {
            _iproc = InformationProc;
            _qproc = QueryProc;
            _dproc = DriverProc;
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization; it
        /// closes a handle that is still open.
        /// </summary>
        ~Flash()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only these two events answer the library: a non-zero return from a handler becomes 1 in
        /// the callback, which asks the library to cancel.
        /// </summary>
        public event FlashQueryEventHandler<FlashProgressChangedEventArgs> OnFlashProgressChanged;
        public event FlashQueryEventHandler<QueryIDEventArgs> OnQueryID;
        public event FlashEventHandler<FlashAreaChangedEventArgs> OnFlashAreaChanged;
        public event FlashEventHandler<FlashBeginEventArgs> OnFlashBegin;
        public event FlashEventHandler<FlashEndEventArgs> OnFlashEnd;
        public event FlashEventHandler<FlashWarningEventArgs> OnFlashWarning;
        public event FlashEventHandler<FlashLogMessageEventArgs> OnFlashLogMessage;
        public event FlashEventHandler<DriverSendRecvEventArgs> OnDriverSendToDevice;
        public event FlashEventHandler<DriverSendRecvEventArgs> OnDriverRecvFromDevice;

        /// <summary>The connected device (filled by GetDeviceInfo).</summary>
        public DeviceInfo Device { get; private set; } = new DeviceInfo();

        /// <summary>The connected tool (filled by Open).</summary>
        public ToolInfo Tool { get; private set; } = new ToolInfo();

        /// <summary>While true, begin, progress, area, warning and log events are not raised.</summary>
        public bool SuppressInformationEvent { get; set; }

        /// <summary>
        /// The speed the connection starts with: RL78 devices start at 115200 bps, the SWD
        /// interface at 1.5 MHz; others take none (0).
        /// </summary>
        public int DefaultInitialBaudrate
        {
            get
            {
                // The interface is tested before the family, so an RL78 device over SWD gets
                // 1500000, not 115200.
                if (_interface == InterfaceType.SWD)
                {
                    return 1500000;
                }

                if (_deviceType == DeviceType.RL78 || _deviceType == DeviceType.RL78LP ||
                    _deviceType == DeviceType.RL78C || _deviceType == DeviceType.RL78L8 ||
                    _deviceType == DeviceType.RL78VF4)
                {
                    return 115200;
                }

                return 0;
            }
        }

        /// <summary>
        /// Open uses this for Tool.HasSpeed, so it reflects the device and interface passed to that
        /// same Open.
        /// </summary>
        public bool HasDefaultInitialBaudrate() => DefaultInitialBaudrate != 0;

        private IntPtr Handle
        {
            // Methods that need an open tool read the handle here, so calling one before Open or
            // after Close throws InvalidOperationException instead of passing a zero handle.
            get
            {
                if (_handle == IntPtr.Zero)
                {
                    throw new InvalidOperationException("The tool is not connected");
                }

                return _handle;
            }
        }

        #region Tool

        /// <summary>The tools or ports of a kind the library finds.</summary>
        public IEnumerable<CommInfo> GetCommList(CommType type)
        {
            // The library gets the array length as its limit and returns how many it found. The
            // count is capped at 64, so a larger report cannot read past the array, and a null
            // name becomes an empty string.
            var list = new RFP_CommListInfo[MaxCommList];
            var count = NativeMethods.RFP_GetCommList((uint)type, (uint)list.Length, list);
            return list.Take((int)Math.Min(count, (uint)list.Length))
                       .Select(s => new CommInfo { Name = s.name ?? "" })
                       .ToList();
        }

        public void Open(DeviceType device, CommType tool, string toolName, InterfaceType interfaceType, OpenFlags flags)
        {
            // Reopening first closes the old handle without a run request, so one Flash holds one
            // tool at a time; if that close fails, Check throws and no new open is attempted.
            if (_handle != IntPtr.Zero)
            {
                Close(CloseType.None);
            }

            // These are stored before RFP_Open so that HasDefaultInitialBaudrate, used for
            // Tool.HasSpeed below, sees the new device and interface. Device is reset because its
            // data came from the previous connection.
            _deviceType = device;
            _interface = interfaceType;
            Device = new DeviceInfo();
            // Both null and empty tool names reach the library as null, so the two are treated
            // alike.
            _handle = NativeMethods.RFP_Open((uint)device, (uint)tool, string.IsNullOrEmpty(toolName) ? null : toolName,
                                             (uint)interfaceType, (uint)flags, _iproc, _qproc);
            // Callbacks can fire during RFP_Open, so a handler's exception is rethrown before the
            // handle is tested.
            ThrowCallbackException();
            // RFP_Open signals failure with a zero handle rather than a result code, so Check
            // cannot be used here.
            if (_handle == IntPtr.Zero)
            {
                throw RfpException.FromLastError(0xE0FFFFFF);
            }

            // The driver traffic goes to the trace events.
            NativeMethods.RFP_SetDrvConfig(_handle, 0, _dproc);

            // The comm status supplies the port or serial name and the firmware versions for Tool.
            var status = new RFP_CommStatus();
            Check(NativeMethods.RFP_GetCommStatus(_handle, ref status));
            // HasSpeed is true for a UART port, or when the device family and interface have a
            // default starting speed.
            Tool = new ToolInfo
            {
                Type = tool,
                // A COM port is named by its port; a tool by its kind, with its serial number.
                Name = tool == CommType.UART ? status.name ?? "" : tool.ToString(),
                SerialName = tool == CommType.UART ? "" : status.name ?? "",
                InterfaceName = interfaceType.ToString(),
                Version = VersionString(status.version),
                OldVersion = VersionString(status.version_old),
                HasSpeed = tool == CommType.UART || HasDefaultInitialBaudrate(),
            };
        }

        /// <summary>A version word 0xMMmmrrbb as "M.mm.rr.bb" (0: none).</summary>
        private static string VersionString(uint version)
        {
            return version == 0
                ? ""
                : $"{version >> 24}.{(version >> 16) & 0xFF:00}.{(version >> 8) & 0xFF:00}.{version & 0xFF:00}";
        }

        public void Close(CloseType type)
        {
            // Closing with no open tool does nothing, so Close may be called more than once.
            if (_handle == IntPtr.Zero)
            {
                return;
            }

            var result = NativeMethods.RFP_Close(_handle, (uint)type);
            // The handle is cleared before the result is checked, so a failing close still leaves
            // the object closed and surfaces only as an exception.
            _handle = IntPtr.Zero;
            Check(result);
        }

        /// <summary>Powers the target with the given voltage (the library takes units of 10 mV).</summary>
        public void SetPowerSupply(double voltage)
        {
            // Volts become rounded units of 10 mV: 3.3 V sends 330 and 5.0 V sends 500.
            Check(NativeMethods.RFP_SetPowerSupply(Handle, (ushort)Math.Round(voltage * 100)));
        }

        /// <summary>Drives the tool's mode pins IO0..IO5: Low and High are driven, the others left free.</summary>
        public void SetModePin(UserPort port)
        {
            // Pin i maps to bit i of both words: enableBits marks the driven pins and outBits
            // their high level. Example: IO0 High, IO2 Low and the rest Ignore give enableBits
            // 0b101 = 5 and outBits 0b001 = 1. A null pin counts as Ignore.
            uint outBits = 0;
            uint enableBits = 0;
            var pins = new[] { port.IO0, port.IO1, port.IO2, port.IO3, port.IO4, port.IO5 };
            for (int i = 0; i < pins.Length; i++)
            {
                var level = pins[i]?.Level ?? PortLevel.Ignore;
                if (level == PortLevel.Low || level == PortLevel.High)
                {
                    enableBits |= 1u << i;
                    if (level == PortLevel.High)
                    {
                        outBits |= 1u << i;
                    }
                }
            }

            Check(NativeMethods.RFP_SetIO(Handle, outBits, enableBits));
        }

        #endregion

        #region Device connection

        /// <summary>An authentication code sent with the connection.</summary>
        public void SetConnectInfo(SecurityType type, byte[] data)
        {
            // The array length is sent as the code's size, so a null array throws before the
            // library is called.
            Check(NativeMethods.RFP_SetConnectInfo(Handle, (uint)type, (uint)data.Length, data));
        }

        public void Connect(ModeEntryType modeEntry, int initialSpeed, ConnectFlags flags, HexBuffer userloader)
        {
            // The speed is passed unchanged, so 0 sends no starting speed; with no user loader,
            // the library gets a zero handle.
            Check(NativeMethods.RFP_ConnectEx(Handle, (uint)modeEntry, (uint)initialSpeed, (uint)flags,
                                              userloader?.Handle ?? IntPtr.Zero));
        }

        public void GetClockInfo(out ClockInfo info)
        {
            // Of the result, only setup_required and the oscillator range are copied into
            // ClockInfo; the filled clock lists are dropped.
            var native = new RFP_ClockInfo
            {
                supportclk = new byte[8],
                cpuratio = new ushort[32],
                pclkratio = new ushort[32],
            };
            Check(NativeMethods.RFP_GetClockInfo(Handle, ref native));
            info = new ClockInfo { IsSetupRequired = native.setup_required != 0 };
            // osc_min and osc_max are multiplied by 1000 and truncated to int: 8.0 becomes 8000
            // and 20.5 becomes 20500.
            info.InputClock.Min = (int)(native.osc_min * 1000);
            info.InputClock.Max = (int)(native.osc_max * 1000);
        }

        /// <summary>Sets the input clock (Hz).</summary>
        public void SetupClock(int inputClock, int cpuClock, int peripheralClock)
        {
            Check(NativeMethods.RFP_SetupClock(Handle, 0, (uint)inputClock, (uint)cpuClock, (uint)peripheralClock));
        }

        /// <summary>The speeds the device takes; info holds the default and whether a setup is needed.</summary>
        public IEnumerable<int> GetBaudrateInfo(out BaudrateInfo info)
        {
            // The list has room for 64 speeds. baud_num is capped at that, so a baud_num of 5
            // returns the first five entries.
            var native = new RFP_BaudrateInfo();
            var list = new uint[MaxBaudrates];
            Check(NativeMethods.RFP_GetBaudrateInfo(Handle, ref native, list));
            info = new BaudrateInfo
            {
                IsSetupRequired = native.setup_required != 0,
                DefaultBaudrate = (int)native.baud_default,
            };
            return list.Take((int)Math.Min(native.baud_num, (uint)list.Length)).Select(s => (int)s).ToList();
        }

        public void SetupBaudrate(int baudrate)
        {
            Check(NativeMethods.RFP_SetupBaudrate(Handle, (uint)baudrate));
        }

        /// <summary>Reads what the connected device offers into Device.</summary>
        public void GetDeviceInfo()
        {
            // A failed item query yields 0 or an empty string instead of throwing, so an item the
            // device lacks reads as unsupported.
            var device = new DeviceInfo
            {
                DeviceName = GetDeviceString(DevInfoName).TrimEnd(),
                Protocol = GetDeviceValue(DevInfoProtocol),
                HasFlashOption = GetDeviceValue(DevInfoSupportOption) != 0,
                SupportHeader = GetDeviceValue(DevInfoSupportHeader) != 0,
                SupportExternalMemory = GetDeviceValue(DevInfoSupportExternalMemory) != 0,
                SupportsBlankCheck = GetDeviceValue(DevInfoCommandBlankCheck) != 0,
                SupportsReadCommand = GetDeviceValue(DevInfoCommandRead) != 0,
                HasTrustZone = GetDeviceValue(DevInfoTrustZone) != 0,
            };

            // The checksum item is the set of sum types (SUMTYPE_* bits) the device computes.
            var sums = GetDeviceValue(DevInfoSupportChecksum);
            // A SumTypes value is kept when it shares any bit with the reported mask, so a member
            // whose value is zero is never kept.
            device.SupportsChecksumTypes = Enum.GetValues<SumTypes>().Where(s => (sums & (uint)s) != 0).ToList();

            // RFP_GetMemoryInfo returns how many of the 64 slots it filled. Each filled slot
            // becomes a MemoryAreaInfo, and a null name reads as empty.
            var areas = new RFP_MemoryAreaInfo[MaxAreaNum];
            var count = NativeMethods.RFP_GetMemoryInfo(Handle, areas);
            device.Memory = new MemoryInfo(areas.Take(count).Select(s => new MemoryAreaInfo
            {
                Area = (AreaType)s.area,
                Name = s.name ?? "",
                StartAddress = s.address,
                Size = s.size,
                WriteUnitSize = s.write_unitsize,
                EraseUnitSize = s.erase_unitsize,
            }));
            // The option list comes from the family chosen at Open, not from the device itself,
            // and stays empty when the device reports no flash option support.
            device.SupportedFlashOptions = device.HasFlashOption ? SupportedOptions(_deviceType) : Array.Empty<OptionDataType>();
            // Device is replaced only after every query is done, so a throw midway leaves the
            // previous Device in place.
            Device = device;
        }

        /// <summary>The flash options of each device family the library programs.</summary>
        private static IEnumerable<OptionDataType> SupportedOptions(DeviceType type)
        {
            // Families without a case here, RL78L8 and RL78VF4 among them, get an empty list.
            switch (type)
            {
                case DeviceType.RX:
                    return new[] { OptionDataType.OptionByte, OptionDataType.AccessWindow, OptionDataType.AccessWindowFlags, OptionDataType.ID, OptionDataType.LockBit };
                case DeviceType.RH850:
                    return new[] { OptionDataType.OptionByte, OptionDataType.Protect, OptionDataType.ID, OptionDataType.Security };
                case DeviceType.RL78:
                case DeviceType.RL78LP:
                case DeviceType.RL78C:
                case DeviceType.TouchIC:
                    return new[]
                    {
                        OptionDataType.OptionByte, OptionDataType.Protect, OptionDataType.ID, OptionDataType.Security,
                        OptionDataType.BTBLS, OptionDataType.BTBLSFlags,
                    };
                case DeviceType.RA:
                case DeviceType.Synergy:
                case DeviceType.RE:
                    return new[]
                    {
                        OptionDataType.AccessWindow, OptionDataType.AccessWindowFlags, OptionDataType.ID, OptionDataType.Dlm,
                        OptionDataType.Boundary, OptionDataType.Security, OptionDataType.BlankKey, OptionDataType.SecKey,
                        OptionDataType.NonSecKey, OptionDataType.RmaKey, OptionDataType.RmaAck, OptionDataType.AL2Key,
                        OptionDataType.AL1Key, OptionDataType.OemRootKey0, OptionDataType.OemRootKeyFlags,
                        OptionDataType.OemRootKey1, OptionDataType.OemRootKey2, OptionDataType.OemRootKey3,
                        OptionDataType.KeyCertificate, OptionDataType.CodeCertificate,
                    };
                default:
                    return Array.Empty<OptionDataType>();
            }
        }

        private string GetDeviceString(uint type)
        {
            var text = new StringBuilder(64);
            // The text buffer starts with room for 64 characters. A non-zero result gives an empty
            // string, which GetSignatureMessage then leaves out.
            return NativeMethods.RFP_GetDeviceString(Handle, type, text) == 0 ? text.ToString() : "";
        }

        private uint GetDeviceValue(uint type)
        {
            // A failed query reads as 0, which GetDeviceInfo treats as "not supported".
            return NativeMethods.RFP_GetDeviceInfo(Handle, type, out var value) == 0 ? value : 0;
        }

        /// <summary>Fails with the library's area-over error when the buffer holds data outside the device.</summary>
        public void CheckAreaOver(HexBuffer buffer)
        {
            Check(NativeMethods.RFP_CheckAreaOver(Handle, buffer.Handle));
        }

        #endregion

        #region Information

        public IEnumerable<string> GetSignatureMessage(bool internalMode)
        {
            const string prefix = "    ";
            // Lines with empty values are skipped, so a device that reports only its name yields
            // just "Signature:" and the Device line.
            var lines = new List<string> { "Signature:" };
            AddIfAny(lines, prefix + "Device: ", Device.DeviceName);
            AddIfAny(lines, prefix + "Boot Firmware Version: ", GetDeviceString(DevInfoVersion));
            AddIfAny(lines, prefix + "Device Unique ID: ", GetDeviceString(DevInfoDeviceId));
            AddIfAny(lines, prefix + "Device Code: ", GetDeviceString(DevInfoCode));
            // Reading the lifecycle state is a library read that may raise information callbacks.
            // The events are muted for it, and the caller's setting is restored even if the read
            // throws.
            if (Device.HasTrustZone)
            {
                var suppress = SuppressInformationEvent;
                try
                {
                    SuppressInformationEvent = true;
                    lines.Add(prefix + "Current state: " + ReadState());
                }
                finally
                {
                    SuppressInformationEvent = suppress;
                }
            }

            return lines;
        }

        private static void AddIfAny(List<string> lines, string label, string value)
        {
            // Values that are only whitespace count as empty, and kept values lose their trailing
            // blanks.
            if (!string.IsNullOrWhiteSpace(value))
            {
                lines.Add(label + value.TrimEnd());
            }
        }

        public IEnumerable<string> GetMemorySizeMessage()
        {
            var lines = new List<string> { "Memory:" };
            foreach (var area in Device.Memory.Areas)
            {
                // The block size is appended only when the area reports an erase unit. Example:
                // size 1048576 with erase unit 8192 ends in "(1 MB), block 8 KB".
                lines.Add($"    {area.Name}: 0x{area.StartAddress:X8}-0x{area.EndAddress:X8} ({SizeString(area.Size)})" +
                          (area.EraseUnitSize != 0 ? $", block {SizeString(area.EraseUnitSize)}" : ""));
            }

            return lines;
        }

        private static string SizeString(uint size)
        {
            // The largest unit that divides the size exactly is used: 2097152 gives "2 MB", 3072
            // gives "3 KB", and 1536 gives "1536 bytes".
            if (size >= 1024 * 1024 && size % (1024 * 1024) == 0)
            {
                return $"{size / (1024 * 1024)} MB";
            }

            if (size >= 1024 && size % 1024 == 0)
            {
                return $"{size / 1024} KB";
            }

            return $"{size} bytes";
        }

        #endregion

        #region Device lifecycle and options

        public DlmStateType ReadState()
        {
            using (var buffer = new HexBuffer())
            {
                // The Dlm option is read into a temporary buffer that is disposed once the state
                // number is taken out, and that number is cast to DlmStateType.
                Check(NativeMethods.RFP_ReadDeviceOption(Handle, buffer.Handle, (uint)OptionDataType.Dlm, 0));
                buffer.GetOption(OptionDataType.Dlm, out uint state);
                return (DlmStateType)state;
            }
        }

        public void WriteState(DlmStateType state, bool useUniqueId)
        {
            using (var buffer = new HexBuffer())
            {
                // The state goes into the buffer as four bytes in the machine's byte order
                // (BitConverter), and only the Dlm option is written.
                buffer.SetOption(OptionDataType.Dlm, BitConverter.GetBytes((uint)state));
                var flags = useUniqueId ? WriteDeviceOptionFlags.UseUniqueId : WriteDeviceOptionFlags.None;
                Check(NativeMethods.RFP_WriteDeviceOption(Handle, buffer.Handle, (uint)OptionDataType.Dlm, (uint)flags));
            }
        }

        /// <summary>Writes (or with CheckOnly only checks) one flash option of the buffer; a check of an option the buffer does not hold passes.</summary>
        public void WriteDeviceOption(HexBuffer buffer, OptionDataType type, WriteDeviceOptionFlags flags)
        {
            if (flags.HasFlag(WriteDeviceOptionFlags.CheckOnly) && !buffer.HasOption(type))
            {
                return;
            }

            // Without CheckOnly, the library is called even when the buffer lacks the option, and
            // its result decides.
            Check(NativeMethods.RFP_WriteDeviceOption(Handle, buffer.Handle, (uint)type, (uint)flags));
        }

        public void SwasRecover()
        {
            Check(NativeMethods.RFP_BootCommand(Handle, BootSwasRecover, 0));
        }

        #endregion

        #region Memory

        public void BlankCheck(AddressRange range, out bool isBlank)
        {
            // blank starts at 0, so isBlank stays false unless the library sets a non-zero value.
            uint blank = 0;
            Check(NativeMethods.RFP_RangeBlankCheck(Handle, range.Start, range.End, 0, ref blank));
            isBlank = blank != 0;
        }

        /// <summary>Blank check of a whole area; area is the memory area checked (null when unknown).</summary>
        public void BlankCheck(AreaType areaType, out bool isBlank, out MemoryAreaInfo area)
        {
            uint blank = 0;
            // The area is looked up only after the check, so an area type missing from
            // Device.Memory still checks but returns area as null.
            Check(NativeMethods.RFP_BlankCheck(Handle, (uint)areaType, 0, ref blank));
            isBlank = blank != 0;
            area = Device.Memory.Areas.FirstOrDefault(s => s.Area == areaType);
        }

        public void AutoProcedure(AutoProcedureActions actions, HexBuffer buffer, AddressRange[] ranges, SumTypes sumType,
                                  AutoProcedureFlags flags)
        {
            // Ranges are sent as two parallel arrays of starts and ends with ranges.Length as the
            // count, so an empty array sends a count of 0.
            Check(NativeMethods.RFP_AutoProcedure(Handle, (uint)actions, buffer.Handle, ranges.Length, Starts(ranges),
                                                  Ends(ranges), (uint)sumType, (uint)flags));
        }

        /// <summary>Copies the ranges of source (and its flash options) into destination as the device will hold them.</summary>
        public void WriteToHexBuffer(HexBuffer source, HexBuffer destination, AddressRange[] ranges, FlashFlags flags)
        {
            // Unlike Write, the flags pass unchanged here, ReadModifyWrite included.
            Check(NativeMethods.RFP_RangeCopyHex(Handle, source.Handle, destination.Handle, (uint)ranges.Length,
                                                 Starts(ranges), Ends(ranges), (uint)flags));
        }

        public void Erase(AreaType area)
        {
            Check(NativeMethods.RFP_Erase(Handle, (uint)area, 0));
        }

        public void Read(HexBuffer buffer, AddressRange[] ranges)
        {
            Read(buffer, ranges, ReadFlags.None);
        }

        public void Read(HexBuffer buffer, AddressRange[] ranges, ReadFlags flags)
        {
            Check(NativeMethods.RFP_RangeReadArray(Handle, buffer.Handle, (uint)ranges.Length, Starts(ranges),
                                                   Ends(ranges), (uint)flags));
        }

        public void Read(HexBuffer buffer, AddressRange range, ReadFlags flags)
        {
            // A single range is wrapped in a one-element array and takes the array path.
            Read(buffer, new[] { range }, flags);
        }

        /// <summary>Reads a whole area; AreaType.FlashOption reads every flash option of the device.</summary>
        public void Read(HexBuffer buffer, AreaType area, ReadFlags flags)
        {
            Check(NativeMethods.RFP_Read(Handle, buffer.Handle, (uint)area, (uint)flags));
        }

        /// <summary>Writes the ranges; the library erases touched blocks that are not blank first.</summary>
        public void Write(HexBuffer buffer, AddressRange[] ranges, FlashFlags flags)
        {
            // ReadModifyWrite is cleared before the call, so setting it here has no effect; the
            // fill bits pass through.
            Check(NativeMethods.RFP_RangeWriteArray(Handle, buffer.Handle, (uint)ranges.Length, Starts(ranges),
                                                    Ends(ranges), (uint)(flags & ~FlashFlags.ReadModifyWrite)));
        }

        /// <summary>
        /// Starts and Ends keep the order of ranges, so element i of each describes the same range.
        /// Ranges 0x0-0xFF and 0x1000-0x10FF give {0x0, 0x1000} and {0xFF, 0x10FF}.
        /// </summary>
        private static uint[] Starts(AddressRange[] ranges) => ranges.Select(s => s.Start).ToArray();

        private static uint[] Ends(AddressRange[] ranges) => ranges.Select(s => s.End).ToArray();

        #endregion

        #region External loader

        public void SetupExternalLoader(string path, string name)
        {
            Check(NativeMethods.RFP_SetupExternalLoader(Handle, path, name));
        }

        public IEnumerable<string> GetExternalLoaderInfo(string name)
        {
            // The sector arrays are allocated before the call, with 32 entries each.
            var info = NewLoaderInfo();
            Check(NativeMethods.RFP_GetExternalLoaderInfo(Handle, name, ref info));
            var lines = new List<string>
            {
                "External loader: " + info.name,
                "    Loader file: " + info.loader_file_name,
                "    Device: " + info.device_name,
                $"    Start address: 0x{info.start_address:X8}",
                "    External memory: " + info.external_memory_name,
                $"    Size: {SizeString(info.external_memory_size)}",
                $"    Write unit: {info.write_unit} bytes",
            };
            // sector_num is capped at 32, the length of the sector arrays, so a larger count
            // cannot index past them; a sector_num of 3 adds three lines.
            for (int i = 0; i < Math.Min((int)info.sector_num, 32); i++)
            {
                lines.Add($"    Sector: {SizeString(info.sector_size[i])} x {info.sector_count[i]}");
            }

            return lines;
        }

        public IEnumerable<string> GetExternalLoaderNameList()
        {
            // Every one of the 256 entries gets its sector arrays before the call, as
            // NewLoaderInfo does for a single query; only the first count names are returned,
            // capped at 256.
            var infos = new RFP_ExternalLoaderInfo[MaxExternalLoaders];
            for (int i = 0; i < infos.Length; i++)
            {
                infos[i] = NewLoaderInfo();
            }

            var count = NativeMethods.RFP_GetExternalLoaderList(Handle, (uint)infos.Length, infos);
            return infos.Take((int)Math.Min(count, (uint)infos.Length)).Select(s => s.name).ToList();
        }

        private static RFP_ExternalLoaderInfo NewLoaderInfo()
        {
            return new RFP_ExternalLoaderInfo { sector_size = new uint[32], sector_count = new uint[32] };
        }

        #endregion

        #region Callbacks

        private uint InformationProc(IntPtr flash, uint type, uint pid, uint param1, IntPtr param2)
        {
            // While suppressed, every information callback answers 0 and raises no event, end
            // events included, so nothing is cancelled from here.
            if (SuppressInformationEvent)
            {
                return 0;
            }

            try
            {
                // Kinds other than the six known ones fall through and answer 0.
                switch (type)
                {
                    case InfoBegin:
                        OnFlashBegin?.Invoke(this, new FlashBeginEventArgs((EventProcessType)pid));
                        break;
                    case InfoEnd:
                        OnFlashEnd?.Invoke(this, new FlashEndEventArgs());
                        break;
                    case InfoProgress:
                        // A progress handler's non-zero answer becomes 1, which asks the library
                        // to cancel; with no handler, the step continues.
                        if (OnFlashProgressChanged != null &&
                            OnFlashProgressChanged(this, new FlashProgressChangedEventArgs((int)param1)) != 0)
                        {
                            return 1;
                        }

                        break;
                    case InfoArea:
                        // param2 points to an InfoAreaData struct, and a null pointer raises no
                        // event.
                        if (param2 != IntPtr.Zero)
                        {
                            RaiseAreaChanged(Marshal.PtrToStructure<InfoAreaData>(param2));
                        }

                        break;
                    case InfoWarning:
                        OnFlashWarning?.Invoke(this, new FlashWarningEventArgs((ApiWarningCode)param1));
                        break;
                    case InfoMessage:
                        OnFlashLogMessage?.Invoke(this, new FlashLogMessageEventArgs((int)param1,
                            param2 == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(param2)));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the first exception is kept until the next Check, and the callback answers
                // 1, the same answer as a cancel request.
                _callbackException ??= ex;
                return 1;
            }

            return 0;
        }

        private void RaiseAreaChanged(InfoAreaData info)
        {
            var e = new FlashAreaChangedEventArgs();
            switch (info.area_type)
            {
                case 1: // a memory area, with a range (2) or a start address (1)
                    e.Area = (AreaType)info.target;
                    e.HasArea = true;
                    // addr_type 2 gives start..end and 1 gives a one-address range, so start
                    // 0x1000 with addr_type 1 yields 0x1000-0x1000; other values leave HasAddress
                    // false.
                    if (info.addr_type == 2 || info.addr_type == 1)
                    {
                        e.HasAddress = true;
                        e.Address = new AddressRange(info.start_addr, info.addr_type == 2 ? info.end_addr : info.start_addr);
                    }

                    break;
                case 2: // a flash option
                    e.HasOptionData = true;
                    e.OptionData = (OptionDataType)info.target;
                    break;
                case 3: // a protection setting
                    e.HasProtectFlag = true;
                    e.ProtectFlag = (ProtectFlags)info.target;
                    break;
                // Unknown area kinds raise no event.
                default:
                    return;
            }

            OnFlashAreaChanged?.Invoke(this, e);
        }

        private uint QueryProc(IntPtr flash, uint type, uint idType, uint size, IntPtr data, ref uint output)
        {
            // Other query kinds answer 0 without touching output.
            if (type != QueryIdAuthentication)
            {
                return 0;
            }

            try
            {
                // The library's buffer is copied in, so the handler sees its current contents and
                // IDSize equals size.
                var bytes = new byte[size];
                if (data != IntPtr.Zero && size > 0)
                {
                    Marshal.Copy(data, bytes, 0, (int)size);
                }

                var e = new QueryIDEventArgs((SecurityType)idType, bytes);
                // With no handler, a non-zero answer or a null ID, the callback answers 1 and
                // writes nothing back.
                if (OnQueryID == null || OnQueryID(this, e) != 0 || e.ID == null)
                {
                    return 1;
                }

                if (data != IntPtr.Zero)
                {
                    // The handler's ID is written back cut to size bytes, and output reports that
                    // length: a 20-byte ID with size 16 writes 16 and sets output to 16, while an
                    // 8-byte ID sets 8.
                    Marshal.Copy(e.ID, 0, data, Math.Min(e.ID.Length, (int)size));
                }

                output = (uint)Math.Min(e.ID.Length, (int)size);
                return 0;
            }
            catch (Exception ex)
            {
                _callbackException ??= ex;
                return 1;
            }
        }

        private void DriverProc(IntPtr flash, uint type, uint size, IntPtr data)
        {
            try
            {
                // Traffic kinds other than send and receive are ignored, and bytes are copied only
                // when the event for that direction has a handler.
                var handler = type == DriverSend ? OnDriverSendToDevice : type == DriverReceive ? OnDriverRecvFromDevice : null;
                if (handler == null)
                {
                    return;
                }

                var bytes = new byte[size];
                if (data != IntPtr.Zero && size > 0)
                {
                    Marshal.Copy(data, bytes, 0, (int)size);
                }

                handler(this, new DriverSendRecvEventArgs(bytes));
            }
            catch (Exception ex)
            {
                // This callback returns nothing, so the exception is only stored, to be thrown at
                // the next Check or after RFP_Open.
                _callbackException ??= ex;
            }
        }

        private void ThrowCallbackException()
        {
            // The stored exception is cleared before it is thrown, so it is raised only once;
            // ExceptionDispatchInfo keeps the handler's original stack trace.
            var ex = _callbackException;
            _callbackException = null;
            if (ex != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        /// <summary>Throws what a callback threw, else the library's error when result is not 0.</summary>
        private void Check(uint result)
        {
            // A handler's exception is thrown in preference to the result, so the caller sees the
            // handler's failure rather than the library error that follows the callback's answer
            // of 1.
            ThrowCallbackException();
            RfpException.Check(result);
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose and the finalizer both close an open handle without a run request and do not
            // check the close result.
            if (_handle != IntPtr.Zero)
            {
                NativeMethods.RFP_Close(_handle, (uint)CloseType.None);
                _handle = IntPtr.Zero;
            }
        }
    }
}
