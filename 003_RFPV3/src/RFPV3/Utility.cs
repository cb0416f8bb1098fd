/*
 * Static helpers for little-endian byte and word conversion, hex and decimal parsing, CRC-32,
 * block address lists, size, voltage and version text, and paths, plus a loader folder path, a
 * modify flag, an INI reader and a hex formatting extension. The block and path helpers read the
 * shared ProjectData instance (DeviceInfo.ListBlock, ProjectFile) at call time, and SetListAW
 * writes BlockSettingTab.ListAW, so their results follow whatever that instance holds. INI text is
 * read in two steps: LoadFile groups the lines by section, then SplitLines turns one section's
 * lines into a key/value lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace RFPV3
{
    /// <summary>
    /// Conversions and path helpers shared by the core and the windows.
    /// </summary>
    public static class Utility
    {
        #region Bytes and numbers

        public static byte[] ConvertUintToByte(uint value)
        {
            // Little-endian by default: 0x11223344 gives 44 33 22 11.
            return ConvertUintToByte(value, false);
        }

        public static byte[] ConvertUintToByte(uint value, bool bigEndian)
        {
            // The low byte comes first; with bigEndian the reverse gives 11 22 33 44.
            byte[] bytes = { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
            if (bigEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        public static byte[] ConvertUintToByte(uint[] values, bool bigEndian)
        {
            // Each value adds four bytes in turn, so n values give 4n bytes.
            return values.SelectMany(v => ConvertUintToByte(v, bigEndian)).ToArray();
        }

        public static uint ConvertByteToUint(byte[] data)
        {
            return ConvertByteToUint(data, false);
        }

        /// <summary>
        /// Only data[0..3] is read: fewer than four bytes throws, and bytes past index 3 are
        /// ignored.
        /// </summary>
        public static uint ConvertByteToUint(byte[] data, bool bigEndian)
        {
            uint value = 0;
            for (int i = 0; i < 4; i++)
            {
                // Little-endian reads data[3] first, so it ends up in the high byte: 44 33 22 11
                // gives 0x11223344.
                uint b = data[bigEndian ? i : 3 - i];
                value = (value << 8) | b;
            }
            return value;
        }

        public static uint GetUintFromByteArray(byte[] data, int offset)
        {
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64;
            // it throws when fewer than four bytes follow offset.
            return BitConverter.ToUInt32(data, offset);
        }

        /// <summary>
        /// Stores the bytes as little-endian words into list from startIndex on (growing the list
        /// when needed). A trailing partial word is padded with 0xFF.
        /// </summary>
        public static uint GetUintInfoFromByteArray(byte[] data, List<uint> list, int startIndex)
        {
            // Example: the six bytes 01..06 with startIndex 2 set list[2] = 0x04030201 and list[3]
            // = 0xFFFF0605.
            for (int i = 0; i * 4 < data.Length; i++)
            {
                byte[] word = { 0xFF, 0xFF, 0xFF, 0xFF };
                Array.Copy(data, i * 4, word, 0, Math.Min(4, data.Length - i * 4));
                uint value = GetUintFromByteArray(word, 0);
                int index = startIndex + i;
                // Positions up to index that are missing are filled with 0xFFFFFFFF, so a gap
                // between the old end of the list and startIndex reads as all ones.
                while (list.Count <= index)
                {
                    list.Add(0xFFFFFFFF);
                }
                list[index] = value;
            }
            // The result is always 0; the words are returned through list.
            return 0;
        }

        public static List<byte> GetByteListFromUintList(this List<uint> list)
        {
            // Each word gives four bytes, low byte first, so 4n bytes for n words; 0xFF padding
            // added by GetUintInfoFromByteArray stays in the output.
            return list.SelectMany(v => ConvertUintToByte(v)).ToList();
        }

        public static void SwapEndian_4Byte(byte[] data, uint size)
        {
            // Only whole words inside size are reversed, so a trailing one to three bytes stay as
            // they are; a size larger than data throws.
            for (uint i = 0; i + 3 < size; i += 4)
            {
                Array.Reverse(data, (int)i, 4);
            }
        }

        public static uint HexStringToUint32(string text)
        {
            // Convert.ToUInt32 with base 16 accepts an optional "0x" prefix; empty or malformed
            // text throws FormatException, and more than eight digits throws OverflowException.
            return Convert.ToUInt32(text, 16);
        }

        public static uint BinStringToUint32(string text)
        {
            return Convert.ToUInt32(text, 2);
        }

        public static bool TryParseHex(string text, out uint value)
        {
            // null is treated as empty text, which fails to parse and gives false.
            text = (text ?? "").Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }
            // AllowHexSpecifier takes no sign, prefix or spaces, so the prefix and the spaces are
            // removed above; more than eight digits gives false.
            return uint.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }

        public static uint ParseHex(string text)
        {
            // No "0x" is stripped here, so "0x10" throws FormatException, and null text throws.
            return uint.Parse(text.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        /// <summary>Hex text to a number; "" or bad text gives 0.</summary>
        public static uint ToHexNumber(this string text)
        {
            uint value;
            return uint.TryParse((text ?? "").Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>Hex text with or without "0x" to a number; "" gives 0, bad text throws.</summary>
        public static uint ToHexNumberAllowPrefix(this string text)
        {
            text = (text ?? "").Trim();
            if (text.Length == 0)
            {
                return 0;
            }
            // Unlike ToHexNumber, a "0x" prefix is accepted here through HexStringToUint32.
            return HexStringToUint32(text);
        }

        public static bool TryConvertToEnum<T>(this string text, out T value) where T : struct
        {
            // Case is ignored. Enum.TryParse also accepts any number, such as "99", and combined
            // names; IsDefined then rejects every value that is not a single named member.
            if (!string.IsNullOrWhiteSpace(text) && Enum.TryParse(text.Trim(), true, out value) && Enum.IsDefined(typeof(T), value))
            {
                return true;
            }
            value = default(T);
            return false;
        }

        public static int Clamp(int value, int min, int max)
        {
            // When min is greater than max the result is min.
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>CRC-32 (IEEE 802.3, as zip) of the UTF-8 bytes of the text.</summary>
        public static uint GetCRC(string text)
        {
            // The reflected polynomial with initial and final values of all ones; "123456789"
            // gives 0xCBF43926, and null or "" gives 0.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(text ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return ~crc;
        }

        #endregion

        #region Blocks

        /// <summary>
        /// The start addresses of the listed blocks as 4-byte little-endian words (the option data
        /// of lock bits, OTP and the access window).
        /// </summary>
        public static void GetBlockAddrList(List<int> blockNums, List<BlockInfo> blocks, ref List<byte> data)
        {
            // Blocks are taken in ascending start address, whatever the order of blockNums;
            // numbers that match no block are skipped. The bytes are appended to whatever data
            // already holds.
            foreach (BlockInfo block in blocks.Where(b => blockNums.Contains(b.Num)).OrderBy(b => b.StartAddress))
            {
                data.AddRange(ConvertUintToByte(block.StartAddress));
            }
        }

        /// <summary>
        /// The address ranges of the listed blocks; adjoining blocks make one range.
        /// </summary>
        public static void GetBlockAddrList(List<int> blockNums, List<BlockInfo> blocks, ref List<uint> startList, ref List<uint> endList)
        {
            // Ranges are appended after whatever startList and endList already hold, and blocks
            // are taken in address order.
            foreach (BlockInfo block in blocks.Where(b => blockNums.Contains(b.Num)).OrderBy(b => b.StartAddress))
            {
                int last = endList.Count - 1;
                // A block that starts one past the last end extends that range: 0x0000-0x1FFF and
                // 0x2000-0x3FFF give one range, 0x0000-0x3FFF. The uint.MaxValue test stops end +
                // 1 from wrapping to 0 and joining a block at address 0.
                if (last >= 0 && endList[last] != uint.MaxValue && endList[last] + 1 == block.StartAddress)
                {
                    endList[last] = block.EndAddress;
                }
                else
                {
                    startList.Add(block.StartAddress);
                    endList.Add(block.EndAddress);
                }
            }
        }

        /// <summary>The inverse of GetBlockAddrList: block numbers of the start addresses in data.</summary>
        public static uint GetBlockNumList(byte[] data, List<BlockInfo> blocks, ref List<int> blockNums)
        {
            // Only whole four-byte words are read and trailing bytes are ignored; a word that
            // matches no block's start address is skipped.
            for (int i = 0; i + 3 < data.Length; i += 4)
            {
                uint address = GetUintFromByteArray(data, i);
                BlockInfo block = blocks.FirstOrDefault(b => b.StartAddress == address);
                if (block != null)
                {
                    blockNums.AddUniqueItem(block.Num);
                }
            }
            // The result is always 0; the numbers are added to blockNums.
            return 0;
        }

        /// <summary>
        /// The lowest-addressed and highest-addressed blocks of the access window (blocks may be
        /// numbered from either end of the memory); -1, -1 when it is empty.
        /// </summary>
        public static Tuple<int, int> GetAWAddress(List<int> listAW)
        {
            // A null listAW selects no blocks. The pair holds block numbers, not addresses, taken
            // from the first and last blocks in address order.
            List<BlockInfo> blocks = ProjectData.Instance.DeviceInfo.ListBlock.Where(b => listAW != null && listAW.Contains(b.Num)).OrderBy(b => b.StartAddress).ToList();
            if (blocks.Count == 0)
            {
                return new Tuple<int, int>(-1, -1);
            }
            return new Tuple<int, int>(blocks.First().Num, blocks.Last().Num);
        }

        /// <summary>The access window: every block from the start block's address to the end block's.</summary>
        public static void SetListAW(int startBlock, int endBlock)
        {
            List<BlockInfo> blocks = ProjectData.Instance.DeviceInfo.ListBlock;
            BlockInfo start = blocks.FirstOrDefault(b => b.Num == startBlock);
            BlockInfo end = blocks.FirstOrDefault(b => b.Num == endBlock);
            List<int> list = new List<int>();
            // An unknown start or end number leaves the list empty.
            if (start != null && end != null)
            {
                // Every block whose start address lies between the two start addresses, both
                // included; if the end block lies below the start block, no block matches.
                list.AddRange(blocks.Where(b => b.StartAddress >= start.StartAddress && b.StartAddress <= end.StartAddress).Select(b => b.Num));
            }
            // The new list replaces ListAW, also when it is empty.
            ProjectData.Instance.BlockSettingTab.ListAW = list;
        }

        #endregion

        #region Text

        public static string ConvertSizeString(uint size)
        {
            // Only exact multiples are shortened: 0x200000 gives "2 M", 0x1800 gives "6 K", and
            // 0x1801 stays "6145".
            if (size >= 0x100000 && size % 0x100000 == 0)
            {
                return (size / 0x100000) + " M";
            }
            if (size >= 0x400 && size % 0x400 == 0)
            {
                return (size / 0x400) + " K";
            }
            return size.ToString();
        }

        /// <summary>A voltage in tenths of a volt: 33 gives "3.3V"; without decimal, 50 gives "5V".</summary>
        public static string GetVoltageString(uint power, bool hasDecimal)
        {
            double volt = power / 10.0;
            // With hasDecimal, 50 gives "5.0V"; the value has at most one decimal, so neither
            // format rounds.
            return volt.ToString(hasDecimal ? "0.0" : "0.#", CultureInfo.InvariantCulture) + "V";
        }

        /// <summary>0x01020300 gives "V1.02.03".</summary>
        public static string ConvertVersionInfo(uint version)
        {
            // The low byte is ignored and the last two parts are padded to two digits: 0x0A0B0C00
            // gives "V10.11.12".
            return string.Format("V{0}.{1:00}.{2:00}", (version >> 24) & 0xFF, (version >> 16) & 0xFF, (version >> 8) & 0xFF);
        }

        public static bool HasToolPower(this Constants.ToolType tool)
        {
            // Only these three tool types give true; every other type gives false.
            return tool == Constants.ToolType.COMMTYPE_E1 || tool == Constants.ToolType.COMMTYPE_E2 || tool == Constants.ToolType.COMMTYPE_E2L;
        }

        #endregion

        #region Paths

        public static bool IsAbsolutePath(string path)
        {
            // IsPathRooted is true for a path such as "\data" without a drive, so GetAbsolutePath
            // returns such a path unchanged.
            return !string.IsNullOrEmpty(path) && Path.IsPathRooted(path);
        }

        private static string GetProjectDirectory()
        {
            string project = ProjectData.Instance.ProjectFile;
            // With no project file, or when its folder comes out empty, the process's current
            // directory is used.
            string dir = string.IsNullOrEmpty(project) ? "" : Path.GetDirectoryName(Path.GetFullPath(project));
            return string.IsNullOrEmpty(dir) ? Environment.CurrentDirectory : dir;
        }

        /// <summary>A path relative to the project file's folder made absolute ("" stays "").</summary>
        public static string GetAbsolutePath(this string path)
        {
            if (string.IsNullOrEmpty(path) || IsAbsolutePath(path))
            {
                return path ?? "";
            }
            return Path.GetFullPath(Path.Combine(GetProjectDirectory(), path));
        }

        /// <summary>A path inside the project file's folder made relative to it; others stay absolute.</summary>
        public static string TryGetProjectRelativePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path ?? "";
            }
            string full = GetAbsolutePath(path);
            // Exactly one trailing separator is kept so that a "C:\proj" folder doesn't match
            // "C:\project2\..."; the ordinal comparison is case-sensitive, so a path that differs
            // only in letter case stays absolute.
            string dir = GetProjectDirectory().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(dir, StringComparison.Ordinal) ? full.Substring(dir.Length) : full;
        }

        public static string GetDisplayFileName(string path)
        {
            return path ?? "";
        }

        public static string GetDefaultAppDirectory()
        {
            // Personal is the user's Documents folder; the folder is not created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RFPV3");
        }

        /// <summary>The folder of the program's per-user data (ends with a separator).</summary>
        public static string GetLocalAppDataDirectory()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RFPV3");
            try
            {
                // Failures are swallowed, so the folder may not exist when the path is returned.
                Directory.CreateDirectory(dir);
            }
            catch (Exception)
            {
            }
            return dir + Path.DirectorySeparatorChar;
        }

        public static void SafeFileDelete(string path)
        {
            try
            {
                // Errors while checking or deleting are ignored.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }

    public static class Settings
    {
        /// <summary>The external loader configurations shipped beside the program.</summary>
        public static string ExternalMemoryConfigurationFilePath
        {
            get
            {
                string appDir = AppDomain.CurrentDomain.BaseDirectory;
                // The path is built from the program's base directory, not from the project's
                // folder.
                return Path.Combine(appDir, "Resources", "ExternalMemory", "RA", "configurations");
            }
        }
    }

    /// <summary>Flags of RFPHex_SetData.</summary>
    public enum RfpModifyFlag : uint
    {
        /// <summary>Bytes that already hold data may be replaced.</summary>
        RFP_MODIFY_ZERO = 0x200,
    }

    /// <summary>
    /// Text in INI form: "[section]" lines start a section, "key=value" lines, ";" or "#" comments.
    /// </summary>
    public static class IniFileFormat
    {
        public class Section
        {
            /// <summary>
            /// Keys are compared without regard to case.
            /// </summary>
            private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            internal Section(IEnumerable<string> lines)
            {
                foreach (string line in lines)
                {
                    int pos = line.IndexOf('=');
                    // pos > 0 skips lines that have no '=' or that start with it. The value runs
                    // from the first '=' on, so it may contain '='; a repeated key keeps its last
                    // value.
                    if (pos > 0)
                    {
                        _values[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                    }
                }
            }

            /// <summary>Throws KeyNotFoundException when the key is absent.</summary>
            public string GetValue(string key)
            {
                // The lookup ignores case, as the dictionary was built with OrdinalIgnoreCase.
                return _values[key];
            }

            public string GetValueOrDefault(string key)
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : "";
            }
        }

        /// <summary>The lines of each section by name; "" holds the lines before the first section.</summary>
        public static Dictionary<string, List<string>> LoadFile(string[] lines)
        {
            var result = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var current = new List<string>();
            // The "" entry is created first so that lines before the first header are kept.
            result[""] = current;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new List<string>();
                    // Section names ignore case, and a repeated header replaces the earlier lines
                    // of that section, so only its last block survives.
                    result[line.Substring(1, line.Length - 2).Trim()] = current;
                    continue;
                }
                current.Add(line);
            }
            return result;
        }

        public static Section SplitLines(IEnumerable<string> lines)
        {
            // Comments are not filtered here; the lines are expected to come from LoadFile, which
            // has already dropped them.
            return new Section(lines);
        }
    }
}

namespace RFPV3.CLI
{
    public static class NumberExtensions
    {
        public static string ToHexString(this uint value, int digits)
        {
            // Uppercase, padded to at least digits and never cut: 0x1A with 4 gives "001A".
            return value.ToString("X" + digits);
        }
    }
}
