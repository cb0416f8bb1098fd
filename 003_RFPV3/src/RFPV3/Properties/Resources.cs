//------------------------------------------------------------------------------
// Strongly typed access to Properties/Resources.resx (written in the form the resource
// designer generates).
//------------------------------------------------------------------------------

namespace RFPV3.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// Each property reads one named entry from the embedded resource set through a single shared
    /// ResourceManager. Strings come back as stored for the chosen culture, and images are rebuilt
    /// from byte arrays on every access.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The ResourceManager getter creates this on first use, and it is kept for the rest of the
        /// process.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// It is null by default, which makes every lookup use the thread's CurrentUICulture, the
        /// culture Program.Run sets from the command line's language code.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Nothing needs an instance, because all members are static.
        /// </summary>
        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded name of Properties/Resources.resx in
                    // this assembly, or every lookup throws MissingManifestResourceException.
                    resourceMan = new ResourceManager("RFPV3.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Setting Culture overrides the thread's UI culture for every property below, and setting
        /// it back to null restores the default.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Image entries are stored as byte arrays. Each call wraps the bytes in a MemoryStream and
        /// decodes a new Bitmap, so each access returns a separate object that the caller owns and
        /// should dispose.
        /// </summary>
        private static Bitmap GetImage(string name)
        {
            // A Bitmap made from a stream needs that stream open for the Bitmap's lifetime, so the
            // stream is not disposed. A missing name gives null, and the MemoryStream constructor
            // then throws ArgumentNullException.
            return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject(name, resourceCulture)));
        }

        /// <summary>
        /// Each string property passes its own name as the key. The key literal, not the property
        /// name, must match the .resx entry, and a key missing from every culture returns null.
        /// </summary>
        internal static string LoadFile
        {
            get { return ResourceManager.GetString("LoadFile", resourceCulture); }
        }

        internal static string Connect_ToolInfo
        {
            get { return ResourceManager.GetString("Connect_ToolInfo", resourceCulture); }
        }

        internal static string Connect_ToolPower
        {
            get { return ResourceManager.GetString("Connect_ToolPower", resourceCulture); }
        }

        internal static string FirmVersion
        {
            get { return ResourceManager.GetString("FirmVersion", resourceCulture); }
        }

        internal static string FirmVersionOld
        {
            get { return ResourceManager.GetString("FirmVersionOld", resourceCulture); }
        }

        internal static string FirmVersionNew
        {
            get { return ResourceManager.GetString("FirmVersionNew", resourceCulture); }
        }

        internal static string Query_GetDeviceInfo
        {
            get { return ResourceManager.GetString("Query_GetDeviceInfo", resourceCulture); }
        }

        internal static string Query_AreaInfo
        {
            get { return ResourceManager.GetString("Query_AreaInfo", resourceCulture); }
        }

        internal static string BaudrateInformation
        {
            get { return ResourceManager.GetString("BaudrateInformation", resourceCulture); }
        }

        internal static string Connect_DeviceInfo
        {
            get { return ResourceManager.GetString("Connect_DeviceInfo", resourceCulture); }
        }

        internal static string Connect_ClockInfo
        {
            get { return ResourceManager.GetString("Connect_ClockInfo", resourceCulture); }
        }

        internal static string UcpWarnEnd
        {
            get { return ResourceManager.GetString("UcpWarnEnd", resourceCulture); }
        }

        internal static string UcpSuccess
        {
            get { return ResourceManager.GetString("UcpSuccess", resourceCulture); }
        }

        internal static string UcpErrorOverwrite
        {
            get { return ResourceManager.GetString("UcpErrorOverwrite", resourceCulture); }
        }

        internal static string UcpErrorGet
        {
            get { return ResourceManager.GetString("UcpErrorGet", resourceCulture); }
        }

        internal static string UcpWarnIncrement
        {
            get { return ResourceManager.GetString("UcpWarnIncrement", resourceCulture); }
        }

        /// <summary>
        /// As with the other strings, the text comes from the current culture's satellite resources
        /// when they exist, falling back to the neutral .resx.
        /// </summary>
        internal static string ProgressText
        {
            get { return ResourceManager.GetString("ProgressText", resourceCulture); }
        }

        internal static string OperationArea
        {
            get { return ResourceManager.GetString("OperationArea", resourceCulture); }
        }

        internal static string OperationAddress
        {
            get { return ResourceManager.GetString("OperationAddress", resourceCulture); }
        }

        internal static string OperationStartAddress
        {
            get { return ResourceManager.GetString("OperationStartAddress", resourceCulture); }
        }

        internal static string OptionInfo
        {
            get { return ResourceManager.GetString("OptionInfo", resourceCulture); }
        }

        internal static string ProtectInfo
        {
            get { return ResourceManager.GetString("ProtectInfo", resourceCulture); }
        }

        internal static string ReadBlankInfo
        {
            get { return ResourceManager.GetString("ReadBlankInfo", resourceCulture); }
        }

        internal static string NotBlank
        {
            get { return ResourceManager.GetString("NotBlank", resourceCulture); }
        }

        internal static string Blank
        {
            get { return ResourceManager.GetString("Blank", resourceCulture); }
        }

        internal static string Tool_AutoSelect
        {
            get { return ResourceManager.GetString("Tool_AutoSelect", resourceCulture); }
        }

        internal static string ConnectOptionTab_ToolDetailNum
        {
            get { return ResourceManager.GetString("ConnectOptionTab_ToolDetailNum", resourceCulture); }
        }

        internal static string ConnectOptionTab_ToolDetailPower
        {
            get { return ResourceManager.GetString("ConnectOptionTab_ToolDetailPower", resourceCulture); }
        }

        internal static string CreateNewDlg_SelectProjectFolder
        {
            get { return ResourceManager.GetString("CreateNewDlg_SelectProjectFolder", resourceCulture); }
        }

        internal static string ToolInUse
        {
            get { return ResourceManager.GetString("ToolInUse", resourceCulture); }
        }

        internal static string UcpFileFilter
        {
            get { return ResourceManager.GetString("UcpFileFilter", resourceCulture); }
        }

        /// <summary>
        /// The bitmap getters call GetImage, so reading check twice yields two distinct Bitmap
        /// instances that must each be disposed.
        /// </summary>
        internal static Bitmap check
        {
            get { return GetImage("check"); }
        }

        internal static Bitmap lockingBlock
        {
            get { return GetImage("lockingBlock"); }
        }

        internal static Bitmap checkTop
        {
            get { return GetImage("checkTop"); }
        }

        internal static Bitmap checkArea
        {
            get { return GetImage("checkArea"); }
        }

        internal static Bitmap lockingTop
        {
            get { return GetImage("lockingTop"); }
        }

        internal static Bitmap lockingArea
        {
            get { return GetImage("lockingArea"); }
        }

        /// <summary>
        /// Like every image getter, this one relies on the resource being stored as a byte array.
        /// Any other stored type fails the cast in GetImage with InvalidCastException.
        /// </summary>
        internal static Bitmap checkIndeterminate
        {
            get { return GetImage("checkIndeterminate"); }
        }

        internal static Bitmap lockingIndeterminate
        {
            get { return GetImage("lockingIndeterminate"); }
        }
    }
}
