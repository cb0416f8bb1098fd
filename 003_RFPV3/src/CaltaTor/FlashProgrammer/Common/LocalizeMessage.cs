/*
 * Maps error, warning and confirmation enum values to an English dialog title and text, and looks
 * up an extra description for 8-digit hex error codes. Each GetMessage overload fixes the title
 * for its kind and takes the text from its own static table. It then hands both to Make, which
 * appends the caller's additional message on a new line. The tables are filled once by static
 * initializers and only read afterwards.
 */
using System;
using System.Collections.Generic;

namespace CaltaTor.FlashProgrammer.Common
{
    /// <summary>
    /// Each value needs an entry in ErrorTexts: GetMessage indexes the dictionary directly, so a
    /// value without one throws KeyNotFoundException.
    /// </summary>
    public enum ErrorMessageType
    {
        FailedErrorCode,
        ProgramFileIgnored,
        ProgramFileNotSpecified,
        ProgramFileNotExists,
        AreaOver,
        FileExtensionError,
        CannotOpenRpdFile,
        AuthenticationError,
        SetOptionBothError,
        DccComInvalid,
        InvalidFlashLoader,
        INVALID_INPUT_ERROR,
        FILE_ACCESS_ERROR,
        InvalidClock,
        InvalidClockRange,
    }

    /// <summary>
    /// Each value needs an entry in WarningTexts or GetMessage throws KeyNotFoundException.
    /// AreaOver shares its name with ErrorMessageType.AreaOver but has its own text, saying the
    /// outside data is ignored.
    /// </summary>
    public enum WarningMessageType
    {
        AreaOver,
        DccComValid,
        AlreadyConnectedWithTool,
        NOT_WRITE_UNLOCK_STATUS_WARNING,
    }

    /// <summary>
    /// Each value needs an entry in ConfirmationTexts for GetMessage to find.
    /// </summary>
    public enum ConfirmationMessageType
    {
        YESNO_OVERWRITE,
    }

    /// <summary>
    /// Title and text of the messages shown in boxes and written to the log. Shared by RFPV3 and the
    /// command-line programmer.
    /// </summary>
    public static class LocalizeMessage
    {
        /// <summary>
        /// The result of every GetMessage overload. Title is "Error", "Warning" or "Confirmation"
        /// by overload, and Message is the table text plus any additional message.
        /// </summary>
        public class DialogMessageInfo
        {
            public string Title;
            public string Message;
        }

        /// <summary>
        /// Its Error text matches the title that GetMessage gives error messages.
        /// </summary>
        public static class LocalizeMessages
        {
            public static string Error { get { return "Error"; } }
        }

        /// <summary>
        /// Holds one text for each of the fifteen ErrorMessageType values.
        /// </summary>
        private static readonly Dictionary<ErrorMessageType, string> ErrorTexts = new Dictionary<ErrorMessageType, string>
        {
            { ErrorMessageType.FailedErrorCode, "The operation failed." },
            { ErrorMessageType.ProgramFileIgnored, "The program file is ignored." },
            { ErrorMessageType.ProgramFileNotSpecified, "No program file is specified." },
            { ErrorMessageType.ProgramFileNotExists, "The program file does not exist." },
            { ErrorMessageType.AreaOver, "The program data is outside the device's memory areas." },
            { ErrorMessageType.FileExtensionError, "The file type is not supported." },
            { ErrorMessageType.CannotOpenRpdFile, "The boundary file cannot be opened." },
            { ErrorMessageType.AuthenticationError, "Authentication failed." },
            { ErrorMessageType.SetOptionBothError, "The option data is set both in a program file and in the project." },
            { ErrorMessageType.DccComInvalid, "The communication command is invalid for this device." },
            { ErrorMessageType.InvalidFlashLoader, "The file is not a valid code file." },
            { ErrorMessageType.INVALID_INPUT_ERROR, "The input is invalid." },
            { ErrorMessageType.FILE_ACCESS_ERROR, "The file cannot be accessed." },
            { ErrorMessageType.InvalidClock, "The clock value is invalid." },
            { ErrorMessageType.InvalidClockRange, "The clock value is out of range." },
        };

        /// <summary>
        /// Holds one text for each of the four WarningMessageType values.
        /// </summary>
        private static readonly Dictionary<WarningMessageType, string> WarningTexts = new Dictionary<WarningMessageType, string>
        {
            { WarningMessageType.AreaOver, "The program data outside the device's memory areas is ignored." },
            { WarningMessageType.DccComValid, "The communication command is used." },
            { WarningMessageType.AlreadyConnectedWithTool, "The device is already connected with the tool." },
            { WarningMessageType.NOT_WRITE_UNLOCK_STATUS_WARNING, "This setting cannot be written while the device is locked." },
        };

        /// <summary>
        /// Its single entry covers the single ConfirmationMessageType value.
        /// </summary>
        private static readonly Dictionary<ConfirmationMessageType, string> ConfirmationTexts = new Dictionary<ConfirmationMessageType, string>
        {
            { ConfirmationMessageType.YESNO_OVERWRITE, "The file already exists. Overwrite it?" },
        };

        // Extra explanation printed after the native error text, keyed by the 8-digit hex code.
        private static readonly Dictionary<string, string> ErrorDescriptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "E3000002", "Check that the file exists." },
            { "E3000007", "This file type is not supported." },
            { "E3000008", "Check the contents of the file." },
            { "E3000106", "The device does not match the project's device." },
            { "E300010A", "The data in the device differs from the program data." },
            { "E3000201", "Check that the tool is connected." },
        };

        /// <summary>
        /// Example: INVALID_INPUT_ERROR with "" gives Title "Error" and Message "The input is
        /// invalid."; with "x" the Message gains a second line, "x".
        /// </summary>
        public static DialogMessageInfo GetMessage(ErrorMessageType type, string additionalMessage)
        {
            return Make("Error", ErrorTexts[type], additionalMessage);
        }

        /// <summary>
        /// Same lookup and assembly as the error overload, under the title "Warning"; the text
        /// comes from WarningTexts alone.
        /// </summary>
        public static DialogMessageInfo GetMessage(WarningMessageType type, string additionalMessage, bool japanese)
        {
            return Make("Warning", WarningTexts[type], additionalMessage);
        }

        public static DialogMessageInfo GetMessage(ConfirmationMessageType type, string additionalMessage)
        {
            return Make("Confirmation", ConfirmationTexts[type], additionalMessage);
        }

        /// <summary>
        /// Returns true with the description when the code is in the table. The comparer ignores
        /// case, so "e3000002" finds the same entry as "E3000002".
        /// </summary>
        public static bool TryGetErrorDescription(string code, bool japanese, out string description)
        {
            // A null code is tested first, because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (code != null && ErrorDescriptions.TryGetValue(code, out description))
            {
                return true;
            }
            // Every failing case, null or unknown code, leaves description as an empty string
            // rather than null.
            description = "";
            return false;
        }

        /// <summary>
        /// Builds the message for all three overloads. A null or empty additionalMessage leaves the
        /// text alone, so no trailing blank line appears.
        /// </summary>
        private static DialogMessageInfo Make(string title, string text, string additionalMessage)
        {
            string message = string.IsNullOrEmpty(additionalMessage) ? text : text + Environment.NewLine + additionalMessage;
            return new DialogMessageInfo { Title = title, Message = message };
        }
    }
}
