/*
 * Manages a license key file kept at a fixed path under the local application data directory. A
 * key file is valid when its length and bytes match an expected sequence. Activation validates a
 * chosen file and copies it to that path, and deactivation validates the installed file and
 * deletes it. Every failure is reported as false instead of being thrown.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Security;

namespace RFPV3
{
    /// <summary>
    /// ライセンス事務をしきったクラス
    /// </summary>
    public static class License
    {
        /// <summary>
        /// ローカルアプリケーションデータ内の鍵データのパスを取得
        /// </summary>
        public static string GetLicenseKeyDataPath()
        {
            return filepath;
        }

        /// <summary>
        /// 現在鍵の確認
        /// </summary>
        public static bool CheckKey()
        {
            return CheckKey(GetLicenseKeyDataPath());
        }
        /// <summary>
        /// Computed once, when the class is first used, and returned by GetLicenseKeyDataPath.
        /// </summary>
        private static string filepath = Path.Combine(Utility.GetLocalAppDataDirectory(), "rfp_v3_data");
        /// <summary>
        /// この鍵が本物か確認
        /// </summary>
        public static bool CheckKey(string path)
        {
            // The expected key contents; its length also sets how many bytes must be in the file
            // and how many are read.
            byte[] bytes = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            try
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader fileReader = new BinaryReader(fileStream))
                    {
                        // Checking the length first rejects longer files too, even when they start
                        // with the expected bytes.
                        if (fileStream.Length != bytes.Length)
                        {
                            // Caught below like a missing file or an IO error, so every failure
                            // ends as false.
                            throw new FormatException();
                        }
                        byte[] read = fileReader.ReadBytes(bytes.Length);
                        if (!read.SequenceEqual(bytes))
                        {
                            throw new FormatException();
                        }
                        return true;
                    }
                }
            }
            catch (Exception)
            {

            }

            return false;
        }
        /// <summary>
        /// 指定した鍵を使用する
        /// </summary>
        public static bool ActivateKey(string key_path)
        {
            bool is_key = CheckKey(key_path);
            /* ファイルコピー */
            if (is_key)
            {
                try
                {
                    string data_path = GetLicenseKeyDataPath();
                    // File.Copy with overwrite fails on a read-only target, so that flag is
                    // cleared first.
                    if (File.Exists(data_path) && (File.GetAttributes(data_path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        FileInfo info = new FileInfo(data_path);
                        info.Attributes = FileAttributes.Normal;
                    }
                    File.Copy(key_path, data_path, true);
                    // The copy can carry a read-only flag over from the source; clearing it keeps
                    // later activation and deletion from failing.
                    if ((File.GetAttributes(data_path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        FileInfo info = new FileInfo(data_path);
                        info.Attributes = FileAttributes.Normal;
                    }
                }
                catch (Exception)
                {
                    // The key itself was valid, but it could not be installed.
                    is_key = false;
                }
            }

            return is_key;
        }
        /// <summary>
        /// 現在鍵を無効化
        /// </summary>
        public static bool DeactivateKey()
        {
            // Only a valid installed key is deleted; a missing or invalid file is left in place.
            if (!CheckKey(GetLicenseKeyDataPath()))
            {
                return false;
            }
            try
            {
                File.Delete(GetLicenseKeyDataPath());
                return true;
            }
            catch (Exception)
            {

            }

            return false;
        }
    }
}
