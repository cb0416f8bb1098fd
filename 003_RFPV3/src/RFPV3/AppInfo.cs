using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Drawing;

namespace RFPV3
{
    public static class AppInfo
    {
        [FlagsAttribute]
        public enum AppFlag : uint
        {
            NONE = 0,
        }

        public static string CustomName { internal get; set; } = "";
        public static int Revision { internal get; set; } = 0;
        public static int EvaluationNumber { internal get; set; } = 0;
        public static string Date { internal get; set; } = "";
        public static string CustomAttentionMessage { internal get; set; } = "";
        public static AppFlag Flags { get; set; } = AppFlag.NONE;

        /// <summary>
        /// Resets every field to its default; because of the Conditional attribute, calls to it are
        /// compiled only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Initialize()
        {
            CustomName = "";
            Revision = 0;
            EvaluationNumber = 0;
            Date = "";
            CustomAttentionMessage = "";
            Flags = AppFlag.NONE;
        }

        public static bool IsProductVersion
        {
            get
            {
                return (EvaluationNumber == 0);
            }
        }

        /// <summary>
        /// Reads the file version resource anew on every access; nothing is cached.
        /// </summary>
        private static FileVersionInfo AppVersionInfo
        {
            get
            {
                string location = Assembly.GetExecutingAssembly().Location;

                return FileVersionInfo.GetVersionInfo(location);
            }
        }

        private static string VMark
        {
            get
            {
                string vMark;
                if (IsProductVersion)
                {
                    vMark = "V";
                }
                else
                {
                    vMark = "E";
                }
                return vMark;
            }
        }

        private static string EvaluationMark
        {
            get
            {
                string evaluationMark;
                // Maps 1..26 to a..z and 27..52 to A..Z, e.g. 3 gives 'c' and 28 gives 'B'; 0,
                // negatives and values above 52 give no mark.
                if ((1 <= EvaluationNumber) && (EvaluationNumber <= 26))
                {
                    int charCode = ((int)'a') + EvaluationNumber - 1;
                    evaluationMark = (Convert.ToChar(charCode)).ToString();
                }
                else if ((27 <= EvaluationNumber) && (EvaluationNumber <= 52))
                {
                    int charCode = ((int)'A') + (EvaluationNumber - 27);
                    evaluationMark = (Convert.ToChar(charCode)).ToString();
                }
                else
                {
                    evaluationMark = "";
                }
                return evaluationMark;
            }
        }

        private static string CustomString
        {
            get
            {
                // A null, empty or blank name adds nothing; otherwise the name is appended after a
                // hyphen.
                if (string.IsNullOrWhiteSpace(CustomName))
                {
                    return "";
                }

                return ("-" + CustomName);
            }
        }

        public static Icon GetIconResource()
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            // Loads the icon embedded in the assembly under this manifest resource name.
            Stream myStream = myAssembly.GetManifestResourceStream("RFPV3.Resources.icon.ico");

            Icon myIcon = new Icon(myStream);

            return myIcon;
        }

        public static string GetProductName()
        {
            return AppVersionInfo.ProductName;
        }

        public static string GetCopyright()
        {
            return AppVersionInfo.LegalCopyright;
        }

        public static string GetBaseVersion()
        {
            return string.Format("V{0}.{1:00}", AppVersionInfo.FileMajorPart, AppVersionInfo.FileMinorPart);
        }

        public static string GetBaseVersionWithCustomName()
        {
            return string.Format("V{0}.{1:00}{2}", AppVersionInfo.FileMajorPart, AppVersionInfo.FileMinorPart, CustomString);
        }

        public static string GetShortVersion()
        {
            // Same as GetLongVersion without the revision, e.g. V3.02 for a product build of file
            // version 3.2 with no custom name.
            return string.Format("{0}{1}.{2:00}{3}{4}", VMark, AppVersionInfo.FileMajorPart, AppVersionInfo.FileMinorPart, EvaluationMark, CustomString);
        }

        /// <summary>
        /// With file version 3.2, Revision 5, EvaluationNumber 2 and CustomName X this yields
        /// E3.02.05b-X; minor part and revision are padded to two digits.
        /// </summary>
        public static string GetLongVersion()
        {
            return string.Format("{0}{1}.{2:00}.{3:00}{4}{5}", VMark, AppVersionInfo.FileMajorPart, AppVersionInfo.FileMinorPart, Revision, EvaluationMark, CustomString);
        }

        public static string GetDateString()
        {
            return "[" + Date + "]";
        }

        public static string GetAdditionalVersionString()
        {
            if (!IsProductVersion)
            {
                return "Preliminary Version";
            }
            return "";
        }

        public static string GetFullVersion()
        {
            // Joins the long version and the bracketed Date with one space; an empty Date still
            // gives [].
            return GetLongVersion() + ' ' + GetDateString();
        }

        /// <summary>
        /// A non-blank custom message wins; otherwise evaluation builds get the fixed preliminary
        /// warning and product builds an empty string.
        /// </summary>
        public static string GetAttentionMessage()
        {
            if (!string.IsNullOrWhiteSpace(CustomAttentionMessage))
            {
                return CustomAttentionMessage;
            }
            if (!IsProductVersion)
            {
                return "This software is a preliminary version. Please use it at your own risk.";
            }
            return "";
        }
    }
}
