/*
 * Stores one string value in a fixed subkey of HKEY_LOCAL_MACHINE and reads, writes and deletes
 * it. Every method catches all exceptions and reports success only as a bool.
 */
namespace RFPV3 {
    using System;
    using Microsoft.Win32;

    internal class LocalMachineStorage {
        private static readonly string regPath = @"SOFTWARE\Elmerex\Elmerex Flash Programmer\";
        private static readonly string regPasswordKey = "FilePassword";
        /// <summary>
        /// Reports whether the subkey can be created or opened for writing under
        /// HKEY_LOCAL_MACHINE; any exception, such as lacking write access, gives false.
        /// </summary>
        internal virtual bool HasPermission() {
            try {
                using (Microsoft.Win32.RegistryKey key = Registry.LocalMachine.CreateSubKey(regPath)) {
                }

                return true;
            }
            catch {
            }
            return false;
        }
        internal virtual bool GetData(out string value)
        {
            // Opens the key read-only. A missing key, a missing value or a non-string value gives
            // an empty string and false.
            try {
                using (var writekey = Registry.LocalMachine.OpenSubKey(regPath, false))
                {
                    if (writekey != null)
                    {
                        value = writekey.GetValue(regPasswordKey) as string;
                        if (value == null) {
                            // Thrown only so the catch below sets the empty-string result and
                            // returns false.
                            throw new InvalidOperationException();
                        }
                        return true;
                    }
                }
            }
            catch
            {
            }
            value = "";
            return false;
        }

        internal virtual bool SetData(string value)
        {
            try
            {
                using (var writekey = Registry.LocalMachine.CreateSubKey(regPath)) 
                {
                    writekey.SetValue(regPasswordKey, value,RegistryValueKind.String);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        internal virtual bool ClearData()
        {
            try
            {
                using (var writekey = Registry.LocalMachine.CreateSubKey(regPath))
                {
                    // DeleteValue throws when the value is absent, so clearing a value that does
                    // not exist returns false.
                    writekey.DeleteValue(regPasswordKey);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

    }
}
