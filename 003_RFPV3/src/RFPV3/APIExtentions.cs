/*
 * Classifies RfpFileType and DeviceType values by plain equality tests. Callers use it to ask
 * which handling a file type needs (image, secure factory, encryption, single use, hex or binary,
 * address, offset) or whether a device is in the RL78 family. The methods hold no state and may be
 * called in any order.
 */
namespace RFPV3
{
    public static class APIExtentions
    {
        public static bool IsImageFileType(this RfpFileType fileType)
        {
            return (fileType == RfpFileType.HCU) ||
                   (fileType == RfpFileType.RPI) || (fileType == RfpFileType.RPI_SECURE) ||
                   (fileType == RfpFileType.RPE_IMAGE) || (fileType == RfpFileType.RPE_SECURE);
        }

        public static bool IsSecureFactoryFileType(this RfpFileType fileType)
        {
            return (fileType == RfpFileType.SFP) || (fileType == RfpFileType.RPI_SECURE) || 
                  (fileType == RfpFileType.RPE_SECURE);
        }

        public static bool IsEncryptedFileType(this RfpFileType fileType)
        {
            return (fileType == RfpFileType.RPE) ||
                   (fileType == RfpFileType.RPE_IMAGE) || (fileType == RfpFileType.RPE_SECURE);
        }

        /// <summary>
        /// True for SFP, RPI_SECURE and RPE_SECURE through IsSecureFactoryFileType, plus HCU and
        /// RPE_IMAGE.
        /// </summary>
        public static bool IsSingleUseOnlyFileType(this RfpFileType fileType)
        {
            return IsSecureFactoryFileType(fileType) ||
                   (fileType == RfpFileType.HCU) || (fileType == RfpFileType.RPE_IMAGE);
        }

        public static bool IsSimpleHexFile(this RfpFileType fileType)
        {
            return (fileType == RfpFileType.SREC) || (fileType == RfpFileType.IHEX);
        }

        /// <summary>
        /// Anything that is neither KEY nor BINARY counts as hex, so this is exactly the negation
        /// of IsRequiredAddress, and any enum value not named in these two checks lands here by
        /// default.
        /// </summary>
        public static bool IsHexFile(this RfpFileType fileType)
        {
            return !(fileType.IsUserKeyFile() || fileType.IsBinaryFile());
        }

        public static bool IsUserKeyFile(this RfpFileType fileType)
        {
            return fileType == RfpFileType.KEY;
        }

        public static bool IsBinaryFile(this RfpFileType fileType)
        {
            return fileType == RfpFileType.BINARY;
        }

        public static bool IsRequiredAddress(this RfpFileType fileType)
        {
            return (fileType == RfpFileType.BINARY) || (fileType == RfpFileType.KEY);
        }

        /// <summary>
        /// Only SREC and IHEX accept an offset; other types that IsHexFile accepts, such as RPI, do
        /// not.
        /// </summary>
        public static bool SupportOffset(this RfpFileType fileType)
        {
            return fileType.IsSimpleHexFile();
        }

        /// <summary>
        /// Four device types count as RL78 family, DEVTYPE_TOUCHIC among them.
        /// </summary>
        public static bool IsRL78Family(this Constants.DeviceType deviceType)
        {
            return (deviceType == Constants.DeviceType.DEVTYPE_RL78) || (deviceType == Constants.DeviceType.DEVTYPE_RL78C) || 
                   (deviceType == Constants.DeviceType.DEVTYPE_RL78LP) || (deviceType == Constants.DeviceType.DEVTYPE_TOUCHIC);
        }
    }
}
