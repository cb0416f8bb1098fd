using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Message texts of the command-line programmer.
    /// </summary>
    public static class Messages
    {
        public static string LoadFileError(string path) => $"Failed to load file: {path}";

        public static string NotSupportFunction(string name) => $"This device does not support {name}";

        public static string ImageFileWithUnusedOption(string option) => $"This option cannot be used with an image file: {option}";

        public static string SecureFileWithUnusedOption(string option) => $"This option cannot be used with a secure file: {option}";

        /// <summary>"[area name] start - end" for a range of the device's memory.</summary>
        public static string RangeLogMessage(Flash flash, AddressRange range)
        {
            var area = flash.Device.Memory.Areas.FirstOrDefault(s => s.StartAddress <= range.Start && range.Start <= s.EndAddress);
            return $"[{AreaName(area, area?.Area)}] 0x{range.Start:X8} - 0x{range.End:X8}";
        }

        /// <summary>"[area name]" for a whole area.</summary>
        public static string RangeLogMessage(Flash flash, AreaType areaType)
        {
            var area = flash.Device.Memory.Areas.FirstOrDefault(s => s.Area == areaType);
            return $"[{AreaName(area, areaType)}]";
        }

        /// <summary>"[area name] start - end" for a range of an area.</summary>
        public static string RangeLogMessage(Flash flash, AreaType areaType, AddressRange range)
        {
            return $"{RangeLogMessage(flash, areaType)} 0x{range.Start:X8} - 0x{range.End:X8}";
        }

        /// <summary>"[Flash option] name" for a flash option.</summary>
        public static string RangeLogMessage(Flash flash, OptionDataType option) => $"[Flash option] {option.DisplayName()}";

        /// <summary>"[Security] flags" for protection settings.</summary>
        public static string RangeLogMessage(Flash flash, ProtectFlags flags) => $"[Security] {flags}";

        private static string AreaName(MemoryAreaInfo area, AreaType? areaType)
        {
            if (area != null && !string.IsNullOrWhiteSpace(area.Name))
                return area.Name;
            return areaType?.DisplayName() ?? "Unknown area";
        }

        /// <summary>
        /// Messages about command-line options and their values.
        /// </summary>
        public static class Cli
        {
            public static string InvalidValue(string value) => $"Invalid value: {value}";

            public static string InvalidValue(string value, IEnumerable<string> candidates) =>
                $"Invalid value: {value} (expected: {string.Join(", ", candidates)})";

            public static string InvalidSize(string value) => $"Invalid size: {value}";

            public static string InvalidDataSize(string value) => $"Invalid data size: {value}";

            public static string RequiredOption(string name) => $"Option required: -{name}";

            /// <summary>The command-line keyword of a value (the first one when it has several).</summary>
            public static string EnumName<T>(IReadOnlyDictionary<string, T> names, T value)
            {
                return names.FirstOrDefault(s => EqualityComparer<T>.Default.Equals(s.Value, value)).Key ?? value.ToString();
            }
        }
    }
}
