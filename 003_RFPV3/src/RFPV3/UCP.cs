using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RFPV3
{
    /// <summary>
    /// Unique code file (UCP): one code per line, written into the program data at the project's
    /// next index before each programming run.
    ///
    ///   # comment
    ///   index,address,hexbytes[,text]
    ///
    /// index: decimal (0..4294967295), each at most once; address: hex with or without "0x";
    /// hexbytes: the code's bytes as an even number of hex digits (at least one byte); text: an
    /// optional description printed in the log (the rest of the line). Blank lines and lines
    /// starting with '#' are skipped; any other malformed line makes the whole file invalid. The
    /// file's index range runs from the smallest to the largest index.
    /// Example:  1,0000FF00,0123456789ABCDEF,serial 0001
    /// </summary>
    public static class UCP
    {
        public struct UCPInfo
        {
            public uint start_index;
            public uint end_index;
        }

        private class Entry
        {
            public uint Address;
            public byte[] Data;
            public string Text;
        }

        private static Dictionary<uint, Entry> Load(string path)
        {
            var entries = new Dictionary<uint, Entry>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split(new[] { ',' }, 4);
                if (parts.Length < 3)
                {
                    throw new FormatException(line);
                }
                uint index = uint.Parse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture);
                byte[] data = parts[2].Trim().ConvertStringToByteArray();
                if (data.Length == 0)
                {
                    throw new FormatException(line);
                }
                entries.Add(index, new Entry
                {
                    Address = Utility.HexStringToUint32(parts[1].Trim()),
                    Data = data,
                    Text = parts.Length > 3 ? parts[3].Trim() : "",
                });
            }
            return entries;
        }

        public static bool GetFileInfo(string path, out UCPInfo info)
        {
            info = new UCPInfo();
            try
            {
                var entries = Load(path);
                if (entries.Count == 0)
                {
                    return false;
                }
                info.start_index = uint.MaxValue;
                foreach (uint index in entries.Keys)
                {
                    info.start_index = Math.Min(info.start_index, index);
                    info.end_index = Math.Max(info.end_index, index);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool GetCodeData(string path, uint index, out uint address, out uint length, out byte[] binary, out string info)
        {
            address = 0;
            length = 0;
            binary = new byte[0];
            info = "";
            try
            {
                Entry entry;
                if (!Load(path).TryGetValue(index, out entry))
                {
                    return false;
                }
                address = entry.Address;
                length = (uint)entry.Data.Length;
                binary = entry.Data;
                info = entry.Text;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
