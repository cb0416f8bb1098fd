/*
 * Static extension helpers used across the program. They cover list membership and comparison,
 * string parsing and hex formatting, WinForms menu and combo box shortcuts, a bitmask test and a
 * serialization-based copy. Each method stands alone and none of them keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace RFPV3
{
    public static class Extentions
    {
        #region Linq
        public static bool IsAny<T>(this T value, IEnumerable<T> list)
        {
            return list.Contains(value);
        }
        #endregion Linq

        #region String
        public static bool IsNullOrWhiteSpace(this string src)
        {
            return string.IsNullOrWhiteSpace(src);
        }
        public static string ToYesNoString(this bool value)
        {
            return value ? "Yes" : "No";
        }
        #endregion String

        #region List

        /// <summary>
        /// Counts must match, then each item of a1 must appear somewhere in a2. Order is ignored
        /// and repeats are not counted, so [1,1,2] matches [1,2,2]: both have three items, and
        /// every item of the first list appears in the second.
        /// </summary>
        public static bool SequenceMatch<T>(this List<T> a1, List<T> a2)
        {
            if (a1.Count != a2.Count)
            {
                return false;
            }

            return a1.All(x => a2.Contains(x));
        }

        #endregion List

        #region ToolStripMenuItem

        public static void SetEnabledAndVisible(this ToolStripMenuItem item, bool value)
        {
            item.Enabled = value;
            item.Visible = value;
        }

        #endregion ToolStripMenuItem

        #region Generic
        public static void AddUniqueItem<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Any parse failure gives 0, whether the text is null, empty, non-numeric or out of range,
        /// so a real "0" cannot be told apart from bad input.
        /// </summary>
        public static int ToInteger(this string value)
        {
            try
            {
                return int.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Round-trips src through a BinaryFormatter in memory, so T and everything it references
        /// must be serializable or Serialize throws. The stream is rewound to 0 before reading
        /// back.
        /// </summary>
        public static T DeepCopy<T>(this T src)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(memory, src);
                memory.Position = 0;
                return (T)formatter.Deserialize(memory);
            }
        }
        
        #endregion Generic

        #region Enum

        /// <summary>
        /// True only when every bit of flag is set in value, so a flag of 0 always gives true.
        /// </summary>
        public static bool HasFlag(this UInt32 value, UInt32 flag)
        {
            return (value & flag) == flag;
        }

        #endregion Enum

        #region Hex

        public static string[] SplitToLines(this string value)
        {
            // CRLF is turned into LF first so a Windows line break does not yield an extra empty
            // entry. A lone CR or LF still splits, and null or empty input gives an empty array.
            return string.IsNullOrEmpty(value) ? new string[] { } : value.Replace("\r\n", "\n").Split('\r', '\n');
        }

        public static bool IsHexString(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            foreach (var ch in s)
            {
                if (!Uri.IsHexDigit(ch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pads on the right with fillChar to byteCount*2 digits, then cuts to that length. With 2
        /// bytes, "ab" becomes "ABFF" and "123456" becomes "1234".
        /// </summary>
        public static string GetClampedHexString(this string value, int byteCount, char fillChar = 'F')
        {
            var digitCount = byteCount * 2;
            return value.PadRight(digitCount, fillChar).Substring(0, digitCount).ToUpperInvariant();
        }

        /// <summary>
        /// The fill goes on the left, but any excess is still cut from the right. With 2 bytes,
        /// "ab" becomes "FFAB", while "123456" still becomes "1234".
        /// </summary>
        public static string GetClampedHexStringLeftFill(this string value, int byteCount, char fillChar = 'F')
        {
            var digitCount = byteCount * 2;
            return value.PadLeft(digitCount, fillChar).Substring(0, digitCount).ToUpperInvariant();
        }

        #endregion

        #region ComboBox

        /// <summary>
        /// Returns the index that Add assigns, or -1 when the condition skips the item.
        /// </summary>
        public static int AddIf(this ComboBox.ObjectCollection value, object item, bool condition)
        {
            if(condition)
                return value.Add(item);
            return -1;
        }

        #endregion
    }
}
