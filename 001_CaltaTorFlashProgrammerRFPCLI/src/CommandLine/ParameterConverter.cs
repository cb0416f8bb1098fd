/*
 * Turns option text into integers, addresses, doubles, byte arrays, keyword values and inclusive
 * address ranges. Whole numbers pass through TryParseNumber, which parses into a long so that
 * callers can apply their own range check. Values with a K/M suffix or a fraction go through
 * ToScaledInteger, which uses decimal arithmetic. Lists are split on commas before each item is
 * converted. Blank text gives a default in some methods and an error in others, such as ToInteger,
 * ToAddress and the range parsers.
 */
using System.Globalization;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Conversion of option parameters. Numbers are decimal, or hexadecimal with a "0x" prefix.
    /// A value that cannot be converted throws ArgumentException("Invalid value: …").
    /// </summary>
    public static class ParameterConverter
    {
        public static int ToIntegerOrDefault(string text, int defaultValue)
        {
            // Only blank text falls back to the default; any other text must parse, so "abc"
            // throws instead of giving defaultValue.
            return string.IsNullOrWhiteSpace(text) ? defaultValue : ToInteger(text);
        }

        /// <summary>A file path as given ("" stays "").</summary>
        public static string ToFilePath(string text)
        {
            return string.IsNullOrWhiteSpace(text) ? "" : text.Trim();
        }

        /// <summary>The value of a keyword (case-insensitive).</summary>
        public static T ToEnum<T>(string text, IReadOnlyDictionary<string, T> names)
        {
            foreach (var pair in names)
            {
                if (string.Equals(pair.Key, text?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return pair.Value;
            }

            // The message lists every keyword in dictionary order, e.g. "Invalid value: x
            // (expected: a, b)".
            throw new ArgumentException(Messages.Cli.InvalidValue(text, names.Keys));
        }

        /// <summary>"&lt;n&gt;[K|M]": 500K gives 500000, 1.5M gives 1500000; "" gives 0 (automatic).</summary>
        public static int ToIntegerWithUnit(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;

            var value = text.Trim();
            var scale = 1;
            // The suffix check ignores case, so "500k" also gives 500000; only the one last
            // character is removed.
            if (value.EndsWith("K", StringComparison.OrdinalIgnoreCase))
                scale = 1000;
            else if (value.EndsWith("M", StringComparison.OrdinalIgnoreCase))
                scale = 1000000;
            if (scale != 1)
                value = value.Substring(0, value.Length - 1);

            // Trace: "1.5M" leaves value "1.5" with scale 1000000, and the result is 1500000. A
            // space before the suffix ("500 K") stays in value and fails the parse.
            return ToScaledInteger(value, scale, text);
        }

        /// <summary>A decimal number ("" gives 0).</summary>
        public static double ToDouble(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return 0;
            // The invariant culture makes the decimal point a dot on every system locale; Float
            // also accepts a sign and an exponent.
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                throw new ArgumentException(Messages.Cli.InvalidValue(text));
            return value;
        }

        /// <summary>A number with a fraction times scale: ("8.5", 1000000) gives 8500000; "" gives 0.</summary>
        public static int ToIntegerWithFloatingPoint(string text, int scale)
        {
            // ToScaledInteger allows only digits and a decimal point, so a signed value such as
            // "-1" throws.
            return string.IsNullOrWhiteSpace(text) ? 0 : ToScaledInteger(text.Trim(), scale, text);
        }

        /// <summary>Hexadecimal bytes, e.g. "0102AABB" (an optional 0x prefix); "" gives none.</summary>
        public static byte[] ToBytes(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return Array.Empty<byte>();

            var hex = text.Trim();
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                hex = hex.Substring(2);
            try
            {
                // Odd digit counts or non-hex characters raise FormatException, which is rethrown
                // as ArgumentException so callers handle only one exception type.
                return Convert.FromHexString(hex);
            }
            catch (FormatException)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(text));
            }
        }

        /// <summary>"&lt;start&gt;,&lt;end&gt;" with an inclusive end.</summary>
        public static AddressRange ToAddressRange(string text)
        {
            var ranges = ToAddressRangeList(text).ToArray();
            // Exactly one pair is allowed: "0x1000,0x10FF" gives a range of size 0x100, and four
            // values throw.
            if (ranges.Length != 1)
                throw new ArgumentException(Messages.Cli.InvalidValue(text));
            return ranges[0];
        }

        /// <summary>"&lt;start&gt;,&lt;end&gt;[,&lt;start&gt;,&lt;end&gt;…]" with inclusive ends.</summary>
        public static IEnumerable<AddressRange> ToAddressRangeList(string text)
        {
            var values = ToUIntArray(text);
            // Blank text splits into no values and throws here; an odd count leaves a start
            // without an end.
            if (values.Length == 0 || values.Length % 2 != 0)
                throw new ArgumentException(Messages.Cli.InvalidValue(text));

            var result = new List<AddressRange>();
            for (var i = 0; i < values.Length; i += 2)
            {
                // Start equal to end is a one-byte range; only a reversed pair is rejected.
                if (values[i] > values[i + 1])
                    throw new ArgumentException(Messages.Cli.InvalidValue(text));
                result.Add(new AddressRange(values[i], values[i + 1]));
            }

            return result;
        }

        public static uint ToAddress(string text)
        {
            // Parsing into long lets "0xFFFFFFFF" pass as 4294967295, while "-1" fails the lower
            // bound.
            if (!TryParseNumber(text, out var value) || value < 0 || value > uint.MaxValue)
                throw new ArgumentException(Messages.Cli.InvalidValue(text));
            return (uint)value;
        }

        public static int ToInteger(string text)
        {
            // "0xFFFFFFFF" parses as 4294967295 and is rejected here instead of wrapping to -1.
            if (!TryParseNumber(text, out var value) || value < int.MinValue || value > int.MaxValue)
                throw new ArgumentException(Messages.Cli.InvalidValue(text));
            return (int)value;
        }

        /// <summary>A comma-separated list of 32-bit values.</summary>
        public static uint[] ToUIntArray(string text)
        {
            return SplitList(text).Select(ToAddress).ToArray();
        }

        /// <summary>A comma-separated list of integers.</summary>
        public static int[] ToIntegerArray(string text)
        {
            return SplitList(text).Select(ToInteger).ToArray();
        }

        private static IEnumerable<string> SplitList(string text)
        {
            // Blank items are dropped: "1,,2 " gives "1" and "2", and null gives no items.
            return (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        private static bool TryParseNumber(string text, out long value)
        {
            value = 0;
            var s = (text ?? "").Trim();
            // A bare "0x" fails the length check; hex digits take no sign, so "0x-1" fails.
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return s.Length > 2 && long.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            return long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
        }

        private static int ToScaledInteger(string value, int scale, string original)
        {
            if (!decimal.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var number))
                throw new ArgumentException(Messages.Cli.InvalidValue(original));
            // Decimal keeps the product exact: "8.5" times 1000000 is 8500000. Because no sign is
            // accepted, only the upper bound needs checking.
            var scaled = number * scale;
            if (scaled > int.MaxValue)
                throw new ArgumentException(Messages.Cli.InvalidValue(original));
            // decimal.Round rounds a midpoint to the even neighbour, so "0.5" with scale 1 gives 0
            // and "1.5" gives 2.
            return (int)decimal.Round(scaled);
        }
    }
}
