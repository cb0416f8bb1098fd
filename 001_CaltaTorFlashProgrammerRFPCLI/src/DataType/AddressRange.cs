namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// An address range with an inclusive end: (0x1000, 0x10FF) covers 0x100 bytes.
    /// </summary>
    public readonly record struct AddressRange(uint Start, uint End)
    {
        /// <summary>
        /// Number of bytes in the range (long, so the whole 32-bit space fits).
        /// </summary>
        public long Size => (long)End - Start + 1;

        public override string ToString() => $"0x{Start:X8}-0x{End:X8}";
    }
}
