/*
 * Extension methods on FlashOptionCommandLineType that sort command-line option kinds and
 * translate them into OptionDataType values. The two predicates split the DLM key options by how
 * the key is supplied: five file-based kinds against three hex-data kinds, with no value in both
 * sets. ConvertToOptionType is a fixed mapping in which several command-line forms share one data
 * type, so after conversion you can no longer tell how the value was given.
 */
using System;

namespace CaltaTor.FlashProgrammer.RFP.CLI
{
    public static class EnumExtensions
    {
        /// <summary>
        /// True for exactly five members. AL1Key and AL2Key are counted here but have no hex-data
        /// counterpart in IsDlmKeyDataType.
        /// </summary>
        public static bool IsDlmKeyFileType(this FlashOptionCommandLineType c)
        {
            return c == FlashOptionCommandLineType.SecKey ||
                   c == FlashOptionCommandLineType.NonSecKey ||
                   c == FlashOptionCommandLineType.RmaKey ||
                   c == FlashOptionCommandLineType.AL1Key ||
                   c == FlashOptionCommandLineType.AL2Key;
        }

        /// <summary>
        /// True only for the three hex-data key forms. This set does not overlap IsDlmKeyFileType,
        /// so at most one of the two predicates holds for any value.
        /// </summary>
        public static bool IsDlmKeyDataType(this FlashOptionCommandLineType c)
        {
            return c == FlashOptionCommandLineType.SecKeyHex ||
                   c == FlashOptionCommandLineType.NonSecKeyHex ||
                   c == FlashOptionCommandLineType.RmaKeyHex;
        }

        /// <summary>
        /// Each listed case returns straight away. Any value without a case, including a member
        /// later added to FlashOptionCommandLineType or an out-of-range cast, falls through to the
        /// exception at the end.
        /// </summary>
        public static OptionDataType ConvertToOptionType(this FlashOptionCommandLineType c)
        {
            switch (c)
            {
                case FlashOptionCommandLineType.OptionByte: return OptionDataType.OptionByte;
                case FlashOptionCommandLineType.OptionByteEx: return OptionDataType.OptionByteEx;
                case FlashOptionCommandLineType.AccessWindow: return OptionDataType.AccessWindow;
                case FlashOptionCommandLineType.AccessWindowFlags: return OptionDataType.AccessWindowFlags;
                case FlashOptionCommandLineType.Protect: return OptionDataType.Protect;
                case FlashOptionCommandLineType.ID: return OptionDataType.ID;
                case FlashOptionCommandLineType.Cfpw: return OptionDataType.Cfpw;
                case FlashOptionCommandLineType.Dfpw: return OptionDataType.Dfpw;
                case FlashOptionCommandLineType.LockBit: return OptionDataType.LockBit;
                case FlashOptionCommandLineType.Otp: return OptionDataType.Otp;
                case FlashOptionCommandLineType.Dlm: return OptionDataType.Dlm;
                case FlashOptionCommandLineType.Boundary: return OptionDataType.Boundary;
                // BoundaryFile and Boundary both become OptionDataType.Boundary. If the source
                // kind matters, check it before converting.
                case FlashOptionCommandLineType.BoundaryFile: return OptionDataType.Boundary;
                case FlashOptionCommandLineType.BlankKey: return OptionDataType.BlankKey;
                case FlashOptionCommandLineType.SecKey: return OptionDataType.SecKey;
                case FlashOptionCommandLineType.NonSecKey: return OptionDataType.NonSecKey;
                case FlashOptionCommandLineType.RmaKey: return OptionDataType.RmaKey;
                // The hex forms collapse onto their file-form types: SecKeyHex and SecKey both
                // give OptionDataType.SecKey, and the same holds for the NonSec and Rma pairs.
                case FlashOptionCommandLineType.SecKeyHex: return OptionDataType.SecKey;
                case FlashOptionCommandLineType.NonSecKeyHex: return OptionDataType.NonSecKey;
                case FlashOptionCommandLineType.RmaKeyHex: return OptionDataType.RmaKey;
                // The names differ across the two enums: RmaAckKey maps to OptionDataType.RmaAck.
                case FlashOptionCommandLineType.RmaAckKey: return OptionDataType.RmaAck;
                case FlashOptionCommandLineType.AL1Key: return OptionDataType.AL1Key;
                case FlashOptionCommandLineType.AL2Key: return OptionDataType.AL2Key;
                case FlashOptionCommandLineType.Security: return OptionDataType.Security;
                case FlashOptionCommandLineType.ReadProtection: return OptionDataType.ReadProtection;
                case FlashOptionCommandLineType.ReadProtectionFlags: return OptionDataType.ReadProtectionFlags;
                case FlashOptionCommandLineType.ExtraOption: return OptionDataType.ExtraOption;
                case FlashOptionCommandLineType.ExtraOptionFlags: return OptionDataType.ExtraOptionFlags;
                case FlashOptionCommandLineType.BTBLS: return OptionDataType.BTBLS;
                case FlashOptionCommandLineType.BTBLSFlags: return OptionDataType.BTBLSFlags;
                case FlashOptionCommandLineType.OemRootKey0: return OptionDataType.OemRootKey0;
                case FlashOptionCommandLineType.OemRootKey1: return OptionDataType.OemRootKey1;
                case FlashOptionCommandLineType.OemRootKey2: return OptionDataType.OemRootKey2;
                case FlashOptionCommandLineType.OemRootKey3: return OptionDataType.OemRootKey3;
                case FlashOptionCommandLineType.OemRootKeyFlags: return OptionDataType.OemRootKeyFlags;
                case FlashOptionCommandLineType.OptionLockBit: return OptionDataType.OptionLockBit;
                case FlashOptionCommandLineType.ArcConfig: return OptionDataType.ArcConfig;
                case FlashOptionCommandLineType.CodeCertificate: return OptionDataType.CodeCertificate;
                case FlashOptionCommandLineType.KeyCertificate: return OptionDataType.KeyCertificate;
                case FlashOptionCommandLineType.CpuFlags: return OptionDataType.CpuFlags;
            }

            // Reached for any value not matched above.
            throw new ArgumentException("Unknown FlashOptionCommandLineType");
        }
    }
}
