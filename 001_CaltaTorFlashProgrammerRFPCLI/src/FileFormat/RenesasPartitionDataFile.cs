using System.Globalization;

namespace CaltaTor.FlashProgrammer.FileFormat
{
    /// <summary>
    /// Partition data file (.rpd): INI-style "KEY=value" lines (hexadecimal, optional 0x prefix)
    /// before the first [section]. The sizes are given in bytes and held in KB, the unit of the
    /// boundary flash option. FLASH_S_SIZE is required; the other keys default to 0.
    /// </summary>
    public class RenesasPartitionDataFile
    {
        public uint CodeFlashSecure { get; private set; }
        public uint CodeFlashCallable { get; private set; }
        public uint DataFlashSecure { get; private set; }
        public uint SramSecure { get; private set; }
        public uint SramCallable { get; private set; }
        public uint DataFlashStart { get; private set; }

        /// <summary>Reads the file; content that is not a partition data file throws FileFormatException.</summary>
        public void LoadFile(string path)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var rawLine in File.ReadAllLines(path))
            {
                var line = rawLine.Trim();
                if (line.StartsWith("["))
                    break;
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                var index = line.IndexOf('=');
                if (index <= 0)
                    throw new FileFormatException($"Invalid line: {line}");
                values[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }

            if (!values.ContainsKey("FLASH_S_SIZE"))
                throw new FileFormatException("FLASH_S_SIZE not found");

            CodeFlashSecure = ReadKilobytes(values, "FLASH_S_SIZE");
            CodeFlashCallable = ReadKilobytes(values, "FLASH_C_SIZE");
            DataFlashSecure = ReadKilobytes(values, "DATA_FLASH_S_SIZE");
            SramSecure = ReadKilobytes(values, "RAM_S_SIZE");
            SramCallable = ReadKilobytes(values, "RAM_C_SIZE");
            DataFlashStart = ReadKilobytes(values, "DATA_FLASH_S_START");
        }

        private static uint ReadKilobytes(Dictionary<string, string> values, string key)
        {
            if (!values.TryGetValue(key, out var text))
                return 0;
            var hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
                throw new FileFormatException($"Invalid value: {key}={text}");
            return value / 1024;
        }
    }
}
