/*
 * Holds one password in a static byte buffer, kept in the form crypt.ProtectMemory leaves it in.
 * It is persisted through LocalMachineStorage as a Base64 string of crypt.ProtectData output.
 * SetPassword or LoadPasswordFromLocalMachine fills the buffer, and GetPasswordData hands out an
 * unprotected copy. SavePasswordToLocalMachine writes that copy to storage, or clears storage when
 * the copy is empty. When setting or loading fails, the buffer is zeroed and dropped rather than
 * left half-filled.
 */
using System;
using System.Linq;
using System.Text;

namespace RFPV3
{
    internal static class FilePassword
    {
        internal static bool HasPermission()
        {
            return FilePassword.storage.HasPermission();
        }

        internal static bool HasPassword()
        {
            string temp;
            // Only the success flag of GetData matters here; the stored text is thrown away.
            return FilePassword.storage.GetData(out temp);
        }

        internal static bool LoadPasswordFromLocalMachine()
        {
            try
            {
                string encryptedPasswordBase64;
                // Reverses the save path: Base64 decode, then UnprotectData, then ProtectMemory so
                // the buffer ends in the same in-memory form SetPassword produces.
                if (FilePassword.storage.GetData(out encryptedPasswordBase64))
                {
                    var derEncryptedPassword = Convert.FromBase64String(encryptedPasswordBase64);
                    FilePassword.encryptedPassword = FilePassword.crypt.UnprotectData(derEncryptedPassword);
                    FilePassword.crypt.ProtectMemory(ref FilePassword.encryptedPassword);
                    return true;
                }
            }
            catch
            {
                
            }

            // Reached when no entry is stored or any step throws, for example on malformed Base64,
            // so no password stays loaded.
            FilePassword.ClearPassword();
            return false;
        }

        internal static bool SavePasswordToLocalMachine()
        {
            var saved = true;
            byte[] password;
            // An unset password comes back as an empty array, which the branch below turns into
            // clearing the stored entry.
            FilePassword.GetPasswordData(out password);

            try
            {
                if (password.Length == 0)
                {
                    saved = FilePassword.storage.ClearData();
                }
                else
                {
                    var derEncryptedPassword = FilePassword.crypt.ProtectData(password);
                    var encryptedPasswordBase64 = Convert.ToBase64String(derEncryptedPassword);

                    saved = FilePassword.storage.SetData(encryptedPasswordBase64);
                }
            }
            catch
            {
                saved = false;
            }

            // The plain copy is zeroed whether or not saving succeeded.
            FilePassword.ClearData(password);
            return saved;
        }

        internal static bool SetPassword(string password)
        {
            try
            {
                // The buffer is a fixed 128 bytes of zeros, and the ASCII bytes overwrite its
                // start, so trailing zeros follow the text. Non-ASCII characters become '?'. A
                // password longer than 128 bytes makes CopyTo throw, which ends in ClearPassword.
                FilePassword.encryptedPassword = Enumerable.Repeat<byte>(0, FilePassword.encryptedPasswordLength).ToArray<byte>();
                Encoding.ASCII.GetBytes(password).CopyTo(FilePassword.encryptedPassword, 0);
                FilePassword.crypt.ProtectMemory(ref FilePassword.encryptedPassword);
                return true;
            }
            catch
            {
                
            }

            FilePassword.ClearPassword();
            return false;
        }

        internal static void ClearPassword()
        {
            FilePassword.ClearData(FilePassword.encryptedPassword);
            FilePassword.encryptedPassword = null;
        }

        /// <summary>
        /// The caller owns the returned copy and should zero it with ClearData when done, as
        /// SavePasswordToLocalMachine does. A missing password or a failed unprotect gives an empty
        /// array.
        /// </summary>
        internal static void GetPasswordData(out byte[] password)
        {
            if (FilePassword.encryptedPassword == null)
            {
                password = new byte[0];
                return;
            }

            try
            {
                // The copy is unprotected, so the stored buffer keeps its protected form.
                password = new byte[FilePassword.encryptedPassword.Length];
                FilePassword.encryptedPassword.CopyTo(password, 0);
                FilePassword.crypt.UnprotectMemory(ref password);
            }
            catch
            {
                password = new byte[0];
            }
        }

        /// <summary>
        /// Zeroes the array in place, so the change reaches every reference to the same array. Null
        /// is ignored.
        /// </summary>
        internal static void ClearData(byte[] value)
        {
            if (value == null)
            {
                return;
            }

            for (var i = 0; i < value.Length; i++)
            {
                value[i] = 0;
            }
        }

        private static Byte[] encryptedPassword = null;
        private static readonly int encryptedPasswordLength = 128;

        private static LocalMachineStorage storage = new LocalMachineStorage();
        private static Cryptography crypt = new Cryptography();
    }
}
