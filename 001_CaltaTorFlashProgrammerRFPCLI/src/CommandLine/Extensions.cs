using System.Text.RegularExpressions;
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Extension methods of the command-line programmer: strings, collections, byte conversion and
    /// display names.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Display form of a name: a file path is shown by its file name, a device name (device =
        /// true) as it is.
        /// </summary>
        public static string DP(this string text, bool device = false)
        {
            if (text == null)
                return "";
            return device ? text : Path.GetFileName(text);
        }

        public static bool IsNullOrWhiteSpace(this string text) => string.IsNullOrWhiteSpace(text);

        /// <summary>The lines of a text (CR LF, LF or CR separated).</summary>
        public static IEnumerable<string> ToLines(this string text)
        {
            return (text ?? "").Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Splits at the first separator; with no separator the second part is "".
        /// </summary>
        public static (string, string) ForceSplit(this string text, char separator)
        {
            var index = text.IndexOf(separator);
            return index < 0 ? (text, "") : (text.Substring(0, index), text.Substring(index + 1));
        }

        /// <summary>True when min &lt;= value &lt;= max.</summary>
        public static bool IsInRange(this int value, int min, int max) => min <= value && value <= max;

        public static bool IsAny<T>(this T value, IEnumerable<T> list) => list.Contains(value);

        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static bool Empty<T>(this IEnumerable<T> list) => !list.Any();

        /// <summary>The four bytes of a value, little endian.</summary>
        public static byte[] UIntToByte(this uint value) => BitConverter.GetBytes(value);

        /// <summary>The bytes of the values, four each, little endian.</summary>
        public static byte[] UIntToByte(this IEnumerable<uint> values) => RfpConvert.UIntToByte(values.ToArray(), false);

        /// <summary>Start and end address.</summary>
        public static IEnumerable<uint> ToUIntList(this AddressRange range) => new[] { range.Start, range.End };

        /// <summary>Start and end address of each range in turn.</summary>
        public static IEnumerable<uint> ToUIntList(this IEnumerable<AddressRange> ranges) => ranges.SelectMany(s => s.ToUIntList());

        #region Display names

        private static readonly Dictionary<CommType, string> CommTypeNames = new Dictionary<CommType, string>
        {
            { CommType.UART, "COM port" },
            { CommType.USB, "USB" },
            { CommType.E1, "E1 emulator" },
            { CommType.E20, "E20 emulator" },
            { CommType.E2, "E2 emulator" },
            { CommType.E2Lite, "E2 emulator Lite" },
            { CommType.J_Link, "J-Link" },
        };

        private static readonly Dictionary<InterfaceType, string> InterfaceTypeNames = new Dictionary<InterfaceType, string>
        {
            { InterfaceType.UART, "UART (1 wire)" },
            { InterfaceType.UART63, "UART (2 wire)" },
            { InterfaceType.CSI, "CSI" },
            { InterfaceType.USB, "USB" },
            { InterfaceType.FINE, "FINE" },
            { InterfaceType.SWD, "SWD" },
            { InterfaceType.HS2400, "HS2400" },
        };

        private static readonly Dictionary<SecurityType, string> SecurityTypeNames = new Dictionary<SecurityType, string>
        {
            { SecurityType.ID, "ID code" },
            { SecurityType.CF, "Code flash password" },
            { SecurityType.DF, "Data flash password" },
        };

        private static readonly Dictionary<OptionDataType, string> OptionDataTypeNames = new Dictionary<OptionDataType, string>
        {
            { OptionDataType.OptionByte, "Option bytes" },
            { OptionDataType.OptionByteEx, "Extended option bytes" },
            { OptionDataType.AccessWindow, "Access window" },
            { OptionDataType.AccessWindowFlags, "Access window flags" },
            { OptionDataType.Protect, "Security flags" },
            { OptionDataType.ID, "ID code" },
            { OptionDataType.Cfpw, "Code flash access password" },
            { OptionDataType.Dfpw, "Data flash access password" },
            { OptionDataType.LockBit, "Lock bits" },
            { OptionDataType.Otp, "OTP" },
            { OptionDataType.Dlm, "DLM state" },
            { OptionDataType.Boundary, "Boundary" },
            { OptionDataType.BlankKey, "Blank key" },
            { OptionDataType.SecKey, "SECDBG key" },
            { OptionDataType.NonSecKey, "NONSECDBG key" },
            { OptionDataType.RmaKey, "RMA key" },
            { OptionDataType.RmaAck, "RMA ACK key" },
            { OptionDataType.AL2Key, "AL2 key" },
            { OptionDataType.AL1Key, "AL1 key" },
            { OptionDataType.Security, "Security settings" },
            { OptionDataType.ReadProtection, "Read protection" },
            { OptionDataType.ReadProtectionFlags, "Read protection flags" },
            { OptionDataType.ExtraOption, "Extra option" },
            { OptionDataType.ExtraOptionFlags, "Extra option flags" },
            { OptionDataType.OptionLockBit, "Option lock bits" },
            { OptionDataType.ArcConfig, "ARC configuration" },
            { OptionDataType.BTBLS, "BTBLS" },
            { OptionDataType.BTBLSFlags, "BTBLS flags" },
            { OptionDataType.OemRootKey0, "OEM root key 0" },
            { OptionDataType.OemRootKeyFlags, "OEM root key flags" },
            { OptionDataType.OemRootKey1, "OEM root key 1" },
            { OptionDataType.OemRootKey2, "OEM root key 2" },
            { OptionDataType.OemRootKey3, "OEM root key 3" },
            { OptionDataType.KeyCertificate, "Key certificate" },
            { OptionDataType.CodeCertificate, "Code certificate" },
            { OptionDataType.CpuFlags, "CPU flags" },
        };

        /// <summary>
        /// Display name of an enum value: the program's own text for tools, interfaces, flash
        /// options and ID kinds; otherwise the member name split into words ("BlankCheck" gives
        /// "Blank check").
        /// </summary>
        public static string DisplayName(this Enum value)
        {
            switch (value)
            {
                case CommType c when CommTypeNames.TryGetValue(c, out var commName):
                    return commName;
                case InterfaceType i when InterfaceTypeNames.TryGetValue(i, out var ifName):
                    return ifName;
                case OptionDataType o when OptionDataTypeNames.TryGetValue(o, out var optionName):
                    return optionName;
                case SecurityType t when SecurityTypeNames.TryGetValue(t, out var securityName):
                    return securityName;
            }

            var words = Regex.Replace(value.ToString().Replace('_', ' '), "(?<=[a-z0-9])(?=[A-Z])", " ").Split(' ');
            return string.Join(" ", words.Select((w, i) => i == 0 || w.Length < 2 || w.ToUpperInvariant() == w ? w : w.ToLowerInvariant()));
        }

        #endregion

        #region Address ranges

        /// <summary>The address range of each memory area.</summary>
        public static IEnumerable<AddressRange> ToAddressRange(this IEnumerable<MemoryAreaInfo> areas)
        {
            return areas.Select(s => s.Range);
        }

        /// <summary>
        /// The parts of the ranges that lie inside the filter ranges; an empty filter keeps the
        /// ranges as they are.
        /// </summary>
        public static IEnumerable<AddressRange> FilterAddress(this IEnumerable<AddressRange> ranges, IEnumerable<AddressRange> filter)
        {
            var filters = filter.ToArray();
            if (filters.Length == 0)
                return ranges.ToArray();

            return ranges.Overlap(filters).SortAndMerge();
        }

        /// <summary>The ranges with the removed ranges cut out.</summary>
        public static IEnumerable<AddressRange> RemoveAddress(this IEnumerable<AddressRange> ranges, IEnumerable<AddressRange> remove)
        {
            var result = ranges.ToList();
            foreach (var cut in remove)
            {
                var next = new List<AddressRange>();
                foreach (var r in result)
                {
                    if (cut.End < r.Start || r.End < cut.Start)
                    {
                        next.Add(r);
                        continue;
                    }

                    if (r.Start < cut.Start)
                        next.Add(new AddressRange(r.Start, cut.Start - 1));
                    if (cut.End < r.End)
                        next.Add(new AddressRange(cut.End + 1, r.End));
                }

                result = next;
            }

            return result;
        }

        /// <summary>
        /// The ranges split at the memory area boundaries, so that no range spans two areas.
        /// Parts outside every area are left out.
        /// </summary>
        public static IEnumerable<AddressRange> SplitByArea(this IEnumerable<AddressRange> ranges, MemoryInfo memory)
        {
            return ranges.Overlap(memory.Areas.Select(s => s.Range).OrderBy(s => s.Start).ToArray());
        }

        /// <summary>The parts of the ranges that lie inside the others, one part per overlapping pair.</summary>
        private static IEnumerable<AddressRange> Overlap(this IEnumerable<AddressRange> ranges, AddressRange[] others)
        {
            return ranges.SelectMany(r => others.Where(o => o.Start <= r.End && r.Start <= o.End)
                                                .Select(o => new AddressRange(Math.Max(r.Start, o.Start), Math.Min(r.End, o.End))));
        }

        /// <summary>The ranges sorted by address, overlapping and adjoining ranges joined.</summary>
        public static IEnumerable<AddressRange> SortAndMerge(this IEnumerable<AddressRange> ranges)
        {
            var result = new List<AddressRange>();
            foreach (var r in ranges.OrderBy(s => s.Start))
            {
                if (result.Count > 0 && (long)r.Start <= (long)result[^1].End + 1)
                {
                    var last = result[^1];
                    result[^1] = new AddressRange(last.Start, Math.Max(last.End, r.End));
                }
                else
                {
                    result.Add(r);
                }
            }

            return result;
        }

        /// <summary>The ranges widened to whole write units of their memory areas.</summary>
        public static IEnumerable<AddressRange> AlignWriteUnit(this IEnumerable<AddressRange> ranges, DeviceInfo device)
        {
            return ranges.AlignUnit(device.Memory, s => s.WriteUnitSize);
        }

        /// <summary>The ranges widened to whole erase units (blocks) of their memory areas.</summary>
        public static IEnumerable<AddressRange> AlignEraseUnit(this IEnumerable<AddressRange> ranges, DeviceInfo device)
        {
            return ranges.AlignUnit(device.Memory, s => s.EraseUnitSize);
        }

        private static IEnumerable<AddressRange> AlignUnit(this IEnumerable<AddressRange> ranges, MemoryInfo memory, Func<MemoryAreaInfo, uint> unitOf)
        {
            return ranges.Select(r =>
            {
                var area = memory.Areas.FirstOrDefault(a => a.StartAddress <= r.Start && r.Start <= a.EndAddress);
                var unit = area == null ? 0u : unitOf(area);
                if (unit <= 1)
                    return r;
                long start = area.StartAddress + ((long)r.Start - area.StartAddress) / unit * unit;
                long end = area.StartAddress + ((long)r.End - area.StartAddress + unit) / unit * unit - 1;
                return new AddressRange((uint)start, (uint)Math.Min(end, area.EndAddress));
            }).SortAndMerge();
        }

        #endregion

        /// <summary>
        /// Whether the checksum can be computed over part of an area (CRC-32); the others cover
        /// whole areas only.
        /// </summary>
        public static bool SupportsRangeCheckSum(this SumTypes type) => type == SumTypes.Type1;
    }
}
