namespace CaltaTor.FlashProgrammer.ComponentModel
{
    /// <summary>
    /// Byte array helpers.
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Pads on the left with fill up to totalLength; a longer array is returned as it is.
        /// </summary>
        public static byte[] PadLeft(this byte[] data, int totalLength, byte fill)
        {
            if (data.Length >= totalLength)
                return data;
            return Enumerable.Repeat(fill, totalLength - data.Length).Concat(data).ToArray();
        }
    }
}
