/*
 * Byte-packed interop struct, fields in declared order, 24 bytes in all.
 */
using System.Runtime.InteropServices;

namespace RFPV3
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct RFP_DetailError
    {
        public uint result;
        public uint ext_code;
        /// <summary>
        /// Marshalled inline as four uints, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] info;
    }
}
