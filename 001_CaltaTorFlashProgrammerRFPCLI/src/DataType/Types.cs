namespace CaltaTor.FlashProgrammer.DataType
{
    // The values are the numbers of the native library "RFP" (COMMTYPE_*, IFTYPE_*, DEVTYPE_*,
    // MODEENTRY_*, SECTYPE_*, DLMST_*, SUMTYPE_*, AREA_*, file types), since they are passed to it as
    // they are. Names with no native counterpart get numbers the library does not use.

    /// <summary>Tool (communication) type.</summary>
    public enum CommType : uint
    {
        UART = 1,
        /// <summary>Same tool as UART (the serial port).</summary>
        Uart = UART,
        USB = 3,
        E1 = 10,
        E20 = 11,
        E2 = 12,
        E2Lite = 13,
        J_Link = 100,
    }

    /// <summary>Communication interface between the tool and the device.</summary>
    public enum InterfaceType : uint
    {
        UART = 1,
        /// <summary>Serial communication interface: the plain UART.</summary>
        Sci = UART,
        UART63 = 2,
        CSI = 3,
        USB = 4,
        FINE = 5,
        SWD = 10,
        HS2400 = 0x100,
    }

    /// <summary>Device family.</summary>
    public enum DeviceType : uint
    {
        RX = 1,
        RH850 = 2,
        RL78 = 3,
        RL78LP = 4,
        Synergy = 5,
        RE = 6,
        RA = 7,
        RL78C = 8,
        DA = 9,
        TouchIC = 0x0A,
        RCarW = 0x14,
        RCarU = 0x15,
        RL78L8 = 0x100,
        RFM = 0x101,
        RL78VF4 = 0x102,
    }

    /// <summary>How the device is put into its programming mode.</summary>
    public enum ModeEntryType : uint
    {
        Boot = 1,
        /// <summary>Manual entry: the tool drives the mode pins (-io0..-io5) and the reset signal.</summary>
        UserIO = 2,
        ResetSignal = UserIO,
        RX610 = 0x10,
        RX620 = 0x11,
        RH850_E1 = 0x20,
        RH850_E2 = 0x21,
        RH850_E2B = 0x22,
    }

    /// <summary>Level of a tool's mode pin.</summary>
    public enum PortLevel : uint
    {
        Ignore = 0,
        Low = 1,
        High = 2,
        HighZ = 3,
    }

    /// <summary>One mode pin of the tool.</summary>
    public class Port
    {
        public Port(PortLevel level)
        {
            Level = level;
        }

        public PortLevel Level { get; }
    }

    /// <summary>The six mode pins IO0..IO5 of the tool.</summary>
    public class UserPort
    {
        public UserPort(PortLevel io0, PortLevel io1, PortLevel io2, PortLevel io3, PortLevel io4, PortLevel io5)
        {
            IO0 = new Port(io0);
            IO1 = new Port(io1);
            IO2 = new Port(io2);
            IO3 = new Port(io3);
            IO4 = new Port(io4);
            IO5 = new Port(io5);
        }

        public Port IO0 { get; set; }
        public Port IO1 { get; set; }
        public Port IO2 { get; set; }
        public Port IO3 { get; set; }
        public Port IO4 { get; set; }
        public Port IO5 { get; set; }
    }

    /// <summary>Kind of authentication code (SECTYPE_*).</summary>
    public enum SecurityType : uint
    {
        ID = 0x01,
        Id = ID,
        CF = 0x02,
        DF = 0x03,
        OID = 0x0A,
        DEVID = 0x0C,
        ContTypeID = 0x0D,
        SIFID = 0x0E,
        ContCertA = 0x14,
        ContCertB = 0x15,
        ContCertC = 0x16,
        RootKeyHash1 = 0x34,
        RootKeyHash2 = 0x35,
        RootKeyHash3 = 0x39,
        RotKeyHash2 = 0x3E,
        RotKetHash1 = 0x3F,
        SerialNumber = 0x100,
    }

    /// <summary>Device lifecycle (DLM) state.</summary>
    public enum DlmStateType : uint
    {
        BlankState = 0x0,
        CmState = 0x1,
        SingleScanDistribution = 0x2,
        NonSecureScanDistribution = 0x3,
        DeadPacket = 0x4,
        LockDebug = 0x5,
        LockBoot = 0x6,
        RMA_Request = 0x7,
        RMA_Acknowledge = 0x8,
        RMA_Return = 0x9,
        OEM_Protect_2 = 0x12,
        OEM_Protect_1 = 0x13,
        OEM_Protect_0 = 0x14,
        DSPD = 0x100,
        DebuggingAllowed = 0x101,
        User = 0x102,
        SslpMode = 0x103,
    }

    /// <summary>File format of a saved buffer.</summary>
    public enum FileType : uint
    {
        SRec = 0x01,
        Intel = 0x02,
        Hex = Intel,
        RenesasPartition = 0x0A,
    }

    /// <summary>Checksum algorithm (SUMTYPE_*).</summary>
    public enum SumTypes : uint
    {
        /// <summary>CRC-32</summary>
        Type1 = 0x02,
        /// <summary>32-bit additive</summary>
        Type2 = 0x01,
        /// <summary>16-bit subtractive</summary>
        Type3 = 0x04,
        /// <summary>CRC-16</summary>
        Type4 = 0x08,
        /// <summary>16-bit additive</summary>
        Type5 = 0x20,
    }

    /// <summary>Memory area (AREA_*).</summary>
    public enum AreaType : uint
    {
        /// <summary>The whole chip, flash options included.</summary>
        All = 0xFFFFFFFF,
        Code1 = 0x00000001,
        Code2 = 0x00000002,
        Code3 = 0x00000004,
        Code4 = 0x00000008,
        Data1 = 0x00000010,
        Data2 = 0x00000020,
        Data3 = 0x00000040,
        Data4 = 0x00000080,
        UserBoot1 = 0x00000100,
        UserBoot2 = 0x00000101,
        Config1 = 0x00010000,
        FlashOption = 0x01000000,
        UserKey = 0x10000000,
        External1 = 0x40000000,
    }

    [Flags]
    public enum AccessWindowFlags : uint
    {
        AccessWindowProtect = 0x1,
        AccessWindowInside = 0x2,
    }

    [Flags]
    public enum ReadProtectionFlags : uint
    {
        ReadProtectProtect = 0x1,
    }

    [Flags]
    public enum ExtraOptionFlags : uint
    {
        ExtraOptionProtect = 0x1,
    }

    [Flags]
    public enum BTBLSFlags : uint
    {
        BTBLSProtect = 0x1,
    }

    [Flags]
    public enum OemRootKeyFlags : uint
    {
        OemRootKeyProtect = 0x1,
    }

    [Flags]
    public enum CpuFlags : uint
    {
        CpuSelect = 0x1,
        NoSecEx = 0x2,
    }

    /// <summary>
    /// Protection bits (PROTECT_*). The command-line keys e, p, r, b, t, ce (Names.ProtectFlagParameters)
    /// name erase, write, read, boot area, test mode and chip erase protection.
    /// </summary>
    [Flags]
    public enum ProtectFlags : uint
    {
        Ce = 0x00000001,
        Pe = 0x00000002,
        Cf = 0x00000004,
        Id = 0x00000008,
        Bt = 0x00000010,
        Df = 0x00000020,
        TRM = 0x00000100,
        Icus = 0x00010000,
        Lckb = 0x00100000,
        Al2 = 0x00200000,
        Al1 = 0x00400000,
        Con = 0x10000000,
    }
}
