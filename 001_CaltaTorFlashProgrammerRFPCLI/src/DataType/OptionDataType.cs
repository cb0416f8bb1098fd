namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Flash option data type. The values are the option types (OPTTYPE_*) of the native library.
    /// Declared in CaltaTor.FlashProgrammer so that EnumExtensions.cs (which imports only System)
    /// reaches it as well.
    /// - Command-line names: OptionByte … CpuFlags; the RA/RH850 names used by the command-line
    ///   checks (FlashSecurityFlags, BTFlash, OemRootKeyHash_0, OemRootKeyFlag_0, CodeCert1/2,
    ///   ROTPK1-3, DlmStateControl) are the same options under another name.
    /// - Read-back names (the labels of -read-flashoptions): each option the device returns is shown
    ///   under the label whose print form fits its data (flags, numbers, bytes); labels with no
    ///   option of this library get numbers the library does not use.
    /// </summary>
    public enum OptionDataType : uint
    {
        OptionByte = 0x01,
        OptionByteEx = 0x02,
        AccessWindow = 0x10,
        AccessWindowFlags = 0x11,
        Protect = 0x20,
        ID = 0x30,
        Cfpw = 0x40,
        Dfpw = 0x41,
        LockBit = 0x50,
        Otp = 0x60,
        Dlm = 0x70,
        Boundary = 0x71,
        BlankKey = 0x80,
        SecKey = 0x82,
        NonSecKey = 0x83,
        RmaKey = 0x87,
        RmaAck = 0x88,
        AL2Key = 0x92,
        AL1Key = 0x93,
        Security = 0x100,
        ReadProtection = 0x200,
        ReadProtectionFlags = 0x201,
        ExtraOption = 0x210,
        ExtraOptionFlags = 0x211,
        OptionLockBit = 0x220,
        ArcConfig = 0x230,
        BTBLS = 0x240,
        BTBLSFlags = 0x241,
        OemRootKey0 = 0x300,
        OemRootKeyFlags = 0x301,
        OemRootKey1 = 0x303,
        OemRootKey2 = 0x304,
        OemRootKey3 = 0x305,
        KeyCertificate = 0x310,
        CodeCertificate = 0x320,
        CpuFlags = 0x500,

        // Other names of the same options
        FlashSecurityFlags = BTBLS,
        BTFlash = BTBLSFlags,
        OemRootKeyHash_0 = OemRootKey0,
        OemRootKeyFlag_0 = OemRootKeyFlags,
        ROTPK1 = OemRootKey1,
        ROTPK2 = OemRootKey2,
        ROTPK3 = OemRootKey3,
        CodeCert1 = KeyCertificate,
        CodeCert2 = CodeCertificate,
        DlmStateControl = Dlm,

        // Read-back labels
        AccessWindowControl = AccessWindowFlags,
        SecurityFlagsControl = Protect,
        SecurityManagementControl = ReadProtectionFlags,
        ExtraOptionControl = ExtraOptionFlags,
        BtblsInformation = BTBLSFlags,
        CPUClockControl = CpuFlags,
        BoundaryControl = Boundary,
        SecurityId = ID,
        DivisionArea = AccessWindow,
        DataFlashArea = ReadProtection,
        SelfManagedArea = LockBit,
        SelfManagedSwap = Otp,
        SelfManagedControl = ArcConfig,
        UserOption = OptionByte,
        UserOptionNumber = OptionByteEx,
        UserId1 = Cfpw,
        UserId2 = Dfpw,
        UserId3 = OemRootKeyFlags,
        SelfProgrammingArea1 = Security,
        SelfProgrammingArea2 = OptionLockBit,
        UserOptionSizeControl = ExtraOption,
        BootSizeControl = BTBLS,
        BootSwapOption1 = OemRootKey0,
        BootSwapOption2 = OemRootKey1,
        BootSwapOption3 = OemRootKey2,
        ProductCode = OemRootKey3,
        UserId4 = KeyCertificate,
        UserIdType = CodeCertificate,
        UartSmsControl = 0x1001,
        SCIBaudControl = 0x1002,
        CodeFlashArea = 0x1003,
        ProductType = 0x1004,
    }
}
