/*
 * Enumerations giving the fixed value sets for the programmer's command-line options; they are
 * plain value types with no shared state.
 */
using System;

namespace CaltaTor.FlashProgrammer.RFP.CLI {
    public enum ComPortReset { None, Reset, ResetInvert, }

    public enum EndiannessType { Little, Big }

    /// <summary>
    /// Code and Data occupy separate bits, so they combine with bitwise OR; All sets both and None,
    /// being zero, sets neither.
    /// </summary>
    [Flags]
    public enum FillTypes { None = 0, Code = (1 << 0), Data = (1 << 1), All = Code | Data }

    public enum BlankCheckModeType { None, StopWhenBlank, StopWhenNotBlank }

    public enum IOModeType { Auto = 0, Manual = 1 }

    /// <summary>
    /// Each member's value equals its suffix, so casting to int yields that number directly.
    /// </summary>
    public enum ViewSizeType { Size1 = 1, Size2 = 2, Size4 = 4, }

    public enum FlashOptionCommandLineType {
        OptionByte, OptionByteEx, AccessWindow, AccessWindowFlags, Protect,
        ID, Cfpw, Dfpw, LockBit, Otp, Dlm, Boundary, BoundaryFile,
        BlankKey, SecKey, NonSecKey, RmaKey,
        SecKeyHex, NonSecKeyHex, RmaKeyHex, RmaAckKey,
        AL1Key, AL2Key, Security,
        ReadProtection, ReadProtectionFlags, ExtraOption, ExtraOptionFlags, BTBLS, BTBLSFlags,
        OemRootKey0, OemRootKey1, OemRootKey2, OemRootKey3, OemRootKeyFlags, OptionLockBit,
        ArcConfig,
        KeyCertificate, CodeCertificate,
        CpuFlags
    }
}
