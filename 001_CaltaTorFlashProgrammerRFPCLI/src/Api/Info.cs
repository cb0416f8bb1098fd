using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// The connected tool (RFP_GetCommStatus after RFP_Open).
    /// </summary>
    public class ToolInfo
    {
        public CommType Type { get; internal set; }
        public string Name { get; internal set; } = "";
        public string SerialName { get; internal set; } = "";
        public string InterfaceName { get; internal set; } = "";
        public string Version { get; internal set; } = "";
        public string OldVersion { get; internal set; } = "";
        public bool HasVersion => !string.IsNullOrEmpty(Version);
        public bool IsUpdated => HasVersion && !string.IsNullOrEmpty(OldVersion) && OldVersion != Version;

        /// <summary>The emulators E1, E2 and E2 Lite can power the target.</summary>
        public bool HasPowerSupply => Type == CommType.E1 || Type == CommType.E2 || Type == CommType.E2Lite;

        /// <summary>Only a serial port (or USB) link has a speed the user chooses.</summary>
        public bool HasSpeed { get; internal set; }

        /// <summary>The emulators drive the mode pins; a COM port or USB cannot.</summary>
        public bool HasUserIO => Type != CommType.UART && Type != CommType.USB;
    }

    /// <summary>
    /// A communication port or tool the library lists (RFP_GetCommList).
    /// </summary>
    public class CommInfo
    {
        public string Name { get; internal set; } = "";
    }

    /// <summary>
    /// Input clock the device needs (RFP_GetClockInfo; the library gives kHz, this gives Hz).
    /// </summary>
    public class ClockInfo
    {
        public class ClockRange
        {
            public int Min { get; internal set; }
            public int Max { get; internal set; }
            public bool InRange(int value) => value >= Min && value <= Max;
        }

        public bool IsSetupRequired { get; internal set; }
        public bool HasRangeInputClock => InputClock.Min != InputClock.Max;
        public ClockRange InputClock { get; } = new ClockRange();
    }

    /// <summary>
    /// Communication speeds the device takes (RFP_GetBaudrateInfo).
    /// </summary>
    public class BaudrateInfo
    {
        public bool IsSetupRequired { get; internal set; }
        public int DefaultBaudrate { get; internal set; }
    }

    /// <summary>
    /// One memory area of the device (RFP_GetMemoryInfo).
    /// </summary>
    public class MemoryAreaInfo
    {
        public AreaType Area { get; internal set; }
        public string Name { get; internal set; } = "";
        public uint StartAddress { get; internal set; }
        public uint Size { get; internal set; }
        public uint EndAddress => (uint)((long)StartAddress + Size - 1);
        public AddressRange Range => new AddressRange(StartAddress, EndAddress);
        public uint WriteUnitSize { get; internal set; }
        public uint EraseUnitSize { get; internal set; }
        public bool SupportsWrite => WriteUnitSize != 0;
        public bool SupportsBlankCheck => EraseUnitSize != 0;
    }

    /// <summary>
    /// The memory map of the connected device.
    /// </summary>
    public class MemoryInfo
    {
        private readonly List<MemoryAreaInfo> _areas = new List<MemoryAreaInfo>();

        internal MemoryInfo(IEnumerable<MemoryAreaInfo> areas)
        {
            _areas.AddRange(areas);
        }

        public IEnumerable<MemoryAreaInfo> Areas => _areas;

        /// <summary>The areas the ranges touch, in memory-map order.</summary>
        public IEnumerable<AreaType> GetAreaTypes(AddressRange[] ranges)
        {
            return _areas.Where(a => ranges.Any(r => r.Start <= a.EndAddress && a.StartAddress <= r.End))
                         .Select(a => a.Area)
                         .Distinct();
        }
    }

    /// <summary>
    /// What the connected device offers (RFP_GetDeviceInfo / RFP_GetDeviceString, read after the
    /// connection by Flash.GetDeviceInfo).
    /// </summary>
    public class DeviceInfo
    {
        internal DeviceInfo()
        {
        }

        public string DeviceName { get; internal set; } = "";
        public uint Protocol { get; internal set; }
        public MemoryInfo Memory { get; internal set; } = new MemoryInfo(Array.Empty<MemoryAreaInfo>());
        public IEnumerable<SumTypes> SupportsChecksumTypes { get; internal set; } = Array.Empty<SumTypes>();
        public SumTypes DefaultChecksumType => SupportsChecksumTypes.Contains(SumTypes.Type1) || !SupportsChecksumTypes.Any()
            ? SumTypes.Type1
            : SupportsChecksumTypes.First();
        public bool HasChecksum => SupportsChecksumTypes.Any();
        public bool HasFlashOption { get; internal set; }
        public IEnumerable<OptionDataType> SupportedFlashOptions { get; internal set; } = Array.Empty<OptionDataType>();
        public bool HasTrustZone { get; internal set; }
        /// <summary>TrustZone of the first kind (the RH850 protection, protocols 34, 45 and 60).</summary>
        public bool HasTrustZoneType1 => HasTrustZone && (Protocol == 34u || Protocol == 45u || Protocol == 60u);
        public bool IsRA8x2 => Protocol == 44u;
        public bool IsOnlySupportsDirectKeyInput => HasTrustZoneType1 && Protocol == 60u;
        public bool SupportsUserKey => HasTrustZone && Protocol != 60u;
        public bool IsSupportedRpdFile => HasTrustZone;
        public bool HasSwasRecover => HasTrustZone;
        public bool SupportExternalMemory { get; internal set; }
        public bool SupportHeader { get; internal set; }
        public bool SupportsBlankCheck { get; internal set; }
        public bool SupportsRangeBlankCheck => SupportsBlankCheck;
        public bool SupportsReadCommand { get; internal set; }
    }
}
