/*
 * Asks the native library for a file's type, size and CRC-32, and passes each result code to
 * RfpException.Check before using the value. It also groups file types with extension predicates
 * and converts between 32-bit words and bytes in either byte order.
 */
namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>Size and CRC-32 of a file (RFPHex_GetFileInfo).</summary>
    public class RfpFileInfo
    {
        internal RfpFileInfo(uint size, uint crc)
        {
            Size = size;
            Crc = crc;
        }

        public uint Size { get; }
        public uint Crc { get; }
    }

    /// <summary>File questions answered by the native library.</summary>
    public static class RfpFile
    {
        public static RfpFileType GetFileType(string fileName)
        {
            // Starts as UNKNOWN and is filled in by reference by the native call.
            var type = RfpFileType.UNKNOWN;
            RfpException.Check(NativeMethods.RFPHex_CheckFileType(fileName, ref type));
            // Type 0 is a plain binary file.
            return type == RfpFileType.UNKNOWN ? RfpFileType.BINARY : type;
        }

        public static RfpFileInfo GetFileInfo(string fileName)
        {
            uint size = 0;
            uint crc = 0;
            RfpException.Check(NativeMethods.RFPHex_GetFileInfo(fileName, ref size, ref crc));
            return new RfpFileInfo(size, crc);
        }

        public static bool IsImageFileType(this RfpFileType fileType)
        {
            return fileType == RfpFileType.HCU ||
                   fileType == RfpFileType.RPI || fileType == RfpFileType.RPI_SECURE ||
                   fileType == RfpFileType.RPE_IMAGE || fileType == RfpFileType.RPE_SECURE;
        }

        public static bool IsSecureFactoryFileType(this RfpFileType fileType)
        {
            return fileType == RfpFileType.SFP || fileType == RfpFileType.RPI_SECURE ||
                   fileType == RfpFileType.RPE_SECURE;
        }

        public static bool IsSingleUseOnlyFileType(this RfpFileType fileType)
        {
            // RPI is an image type but not single-use, while RPI_SECURE is image, secure factory
            // and single-use all at once.
            return IsSecureFactoryFileType(fileType) ||
                   fileType == RfpFileType.HCU || fileType == RfpFileType.RPE_IMAGE;
        }
    }

    /// <summary>Conversions between 32-bit words and bytes.</summary>
    public static class RfpConvert
    {
        public static byte[] UIntToByte(uint[] data, bool bigEndian)
        {
            // Four output bytes per word, so word i lands at offset i * 4.
            var result = new byte[data.Length * 4];
            for (int i = 0; i < data.Length; i++)
            {
                var bytes = BitConverter.GetBytes(data[i]);
                // BitConverter gives host order, so bytes are reversed only when the requested
                // order differs from the host's. For example, 0x11223344 big endian on a
                // little-endian host gives 11 22 33 44.
                if (bigEndian == BitConverter.IsLittleEndian)
                {
                    Array.Reverse(bytes);
                }

                Array.Copy(bytes, 0, result, i * 4, 4);
            }

            return result;
        }

        public static uint ByteToUInt(byte[] data, bool bigEndian)
        {
            // Only the first four bytes count; any further bytes are ignored.
            var bytes = data.Take(4).ToArray();
            if (bigEndian == BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt32(bytes, 0);
        }
    }
}
