using System.Text;
using System.Security.Cryptography;

namespace RFPV3
{
    internal class Cryptography
    {
        private static readonly string entropyString = "RFPV3";

        internal virtual byte[] ProtectData(byte[] userData)
        {
            // LocalMachine scope lets any account on the same machine decrypt the data, but
            // another machine cannot. The same entropy must be passed to both Protect and
            // Unprotect.
            return ProtectedData.Protect(userData, Encoding.ASCII.GetBytes(entropyString), DataProtectionScope.LocalMachine);
        }

        internal virtual byte[] UnprotectData(byte[] encryptedData)
        {
            return ProtectedData.Unprotect(encryptedData, Encoding.ASCII.GetBytes(entropyString), DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// The array length must be a multiple of 16 bytes. Encryption happens in place, so the ref
        /// keyword is not needed here. Where the platform has no in-memory protection (Mono), the
        /// bytes stay as they are.
        /// </summary>
        internal virtual void ProtectMemory(ref byte[] userData)
        {
            try { ProtectedMemory.Protect(userData, MemoryProtectionScope.SameProcess); }
            catch (System.PlatformNotSupportedException) { }
        }

        internal virtual void UnprotectMemory(ref byte[] encryptedData)
        {
            try { ProtectedMemory.Unprotect(encryptedData, MemoryProtectionScope.SameProcess); }
            catch (System.PlatformNotSupportedException) { }
        }
    }
}
