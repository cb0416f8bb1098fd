using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// A memory image with flash options held by the native library (an RFPHex_Create handle).
    /// Every failure of the library throws RfpException.
    /// </summary>
    public class HexBuffer : IDisposable
    {
        /// <summary>RFLG_OVERWRITE: data written over data already in the buffer.</summary>
        private const uint OverwriteFlag = 0x00000200;

        private IntPtr _handle;

        public HexBuffer()
        {
            _handle = NativeMethods.RFPHex_Create();
            if (_handle == IntPtr.Zero)
            {
                throw RfpException.FromLastError(0xE0FFFFFF);
            }
        }

        ~HexBuffer()
        {
            Dispose(false);
        }

        internal IntPtr Handle
        {
            get
            {
                if (_handle == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(nameof(HexBuffer));
                }

                return _handle;
            }
        }

        /// <summary>An image file (.rpi and the like) was loaded: it carries its own options.</summary>
        public bool IsImageFileLoaded { get; private set; }

        /// <summary>A secure file (for the secure factory programming) was loaded.</summary>
        public bool IsSecureFileLoaded { get; private set; }

        public void SetPassword(string password)
        {
            // The library takes the password as 128 bytes of ASCII padded with zeros.
            var bytes = new byte[128];
            var ascii = System.Text.Encoding.ASCII.GetBytes(password);
            Array.Copy(ascii, bytes, Math.Min(ascii.Length, bytes.Length));
            RfpException.Check(NativeMethods.RFPHex_SetPassword(Handle, bytes, 0));
        }

        public void LoadFile(string fileName, uint offset)
        {
            var type = RfpFile.GetFileType(fileName);
            RfpException.Check(NativeMethods.RFPHex_LoadFileOffset(Handle, fileName, offset, 0));
            IsImageFileLoaded |= type.IsImageFileType();
            IsSecureFileLoaded |= type.IsSecureFactoryFileType();
        }

        public void LoadBinary(string fileName, uint address, FileFlags flags)
        {
            RfpException.Check(NativeMethods.RFPHex_LoadBinary(Handle, address, fileName, (uint)flags));
        }

        public void LoadUserKey(string fileName, uint address)
        {
            RfpException.Check(NativeMethods.RFPHex_LoadUserKey(Handle, address, fileName, 0));
        }

        public void LoadKey(string fileName, OptionDataType type)
        {
            RfpException.Check(NativeMethods.RFPHex_LoadKey(Handle, (uint)type, fileName, 0));
        }

        public void Write(uint address, byte[] data)
        {
            RfpException.Check(NativeMethods.RFPHex_SetData(Handle, address, (uint)data.Length, data, OverwriteFlag));
        }

        public byte[] Read(uint address, int size, GetDataFlags flags)
        {
            var data = new byte[size];
            RfpException.Check(NativeMethods.RFPHex_GetData(Handle, address, (uint)size, data, (uint)flags));
            return data;
        }

        public uint ReadUInt(uint address, bool bigEndian)
        {
            var data = Read(address, 4, GetDataFlags.SkipValidation);
            return RfpConvert.ByteToUInt(data, bigEndian);
        }

        public void WriteUInt(uint address, uint value, bool bigEndian)
        {
            Write(address, RfpConvert.UIntToByte(new[] { value }, bigEndian));
        }

        public void SetOption(OptionDataType type, byte[] data)
        {
            RfpException.Check(NativeMethods.RFPHex_SetOption(Handle, (uint)type, (uint)data.Length, data));
        }

        public bool HasOption(OptionDataType type)
        {
            return NativeMethods.RFPHex_GetOptionSize(Handle, (uint)type) != 0;
        }

        /// <summary>
        /// The option's bytes; false (and an empty array) when the buffer does not hold it. The
        /// uint forms are extension methods (HexBufferExtensions), so that `out var` takes this one.
        /// </summary>
        public bool GetOption(OptionDataType type, out byte[] data)
        {
            var size = NativeMethods.RFPHex_GetOptionSize(Handle, (uint)type);
            data = new byte[size];
            if (size == 0)
            {
                return false;
            }

            RfpException.Check(NativeMethods.RFPHex_GetOption(Handle, (uint)type, size, data));
            return true;
        }

        /// <summary>
        /// The password of the secure loader, which only secure files use; the library refuses
        /// those files, so the password is not kept.
        /// </summary>
        public void SetSecureLoaderPassword(int size, byte[] key, byte[] mac)
        {
        }

        public void SaveFile(string fileName, FileType type, SaveFileFlags flags)
        {
            RfpException.Check(NativeMethods.RFPHex_SaveFile(Handle, fileName, (uint)type, (uint)flags));
        }

        public void SaveBinary(string fileName, uint address, int size, FileFlags flags)
        {
            RfpException.Check(NativeMethods.RFPHex_SaveBinary(Handle, fileName, address, (uint)size, (uint)flags));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_handle != IntPtr.Zero)
            {
                NativeMethods.RFPHex_Delete(_handle);
                _handle = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// HexBuffer.GetOption for options made of 32-bit words (little endian in the buffer).
    /// </summary>
    public static class HexBufferExtensions
    {
        public static bool GetOption(this HexBuffer buffer, OptionDataType type, out uint[] data)
        {
            var result = buffer.GetOption(type, out byte[] bytes);
            data = Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToUInt32(bytes, i * 4)).ToArray();
            return result;
        }

        public static bool GetOption(this HexBuffer buffer, OptionDataType type, out uint data)
        {
            var result = buffer.GetOption(type, out uint[] words);
            data = words.FirstOrDefault();
            return result && words.Length > 0;
        }
    }
}
