/*
 * Static helpers that build value/text pairs from an enum and convert between bytes and hex text.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;

namespace RFPV3
{
    public static class CommonFunction
    {
        /// <summary>
        /// Each enum value becomes a pair of the value read as uint and the text stored under its
        /// member name in the RFPV3.Constants resources; the result is a KeyValuePair&lt;uint,
        /// string&gt;[] returned as Array.
        /// </summary>
        public static Array CreateMappingEnum(Type enumType)
        {
            ResourceManager rm = new ResourceManager("RFPV3.Constants", Assembly.GetExecutingAssembly());

            Array values = Enum.GetValues(enumType);
            KeyValuePair<uint, string>[] items = new KeyValuePair<uint, string>[values.Length];
            int i = 0;
            foreach (uint value in values)
            {
                items[i] = new KeyValuePair<uint, string>(value, rm.GetString(Enum.GetName(enumType, value)));
                i++;
            }

            return items;
        }

        public static string CovertByteArrayToString(this byte[] data)
        {
            string strHex = BitConverter.ToString(data);

            // BitConverter gives uppercase pairs joined by hyphens, e.g. {0x0A, 0xFF} gives 0A-FF,
            // so removing the hyphens yields 0AFF.
            return strHex.Replace("-", "");
        }

        public static byte[] ConvertStringToByteArray(this string text)
        {
            // Only outer whitespace is trimmed. After that the length must be even, an empty
            // string gives an empty array, and each two-character chunk is parsed as base 16.
            text = text.Trim();

            if ((text.Length % 2) != 0)
            {
                throw new FormatException();
            }

            int cnt = text.Length / 2;

            byte[] bytes = new byte[cnt];
            int pos = 0;
            for (int i = 0; i < cnt; i++)
            {
                bytes[i] = Convert.ToByte(text.Substring(pos, 2), 16);
                pos += 2;
            }

            return bytes;
        }
    }
}
