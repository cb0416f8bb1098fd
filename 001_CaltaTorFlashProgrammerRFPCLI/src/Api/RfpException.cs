namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// A failure of the native library (or a step the program cancels), with the library's code
    /// and text.
    /// </summary>
    public class RfpException : Exception
    {
        public RfpException(ApiErrorCode errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public ApiErrorCode ErrorCode { get; }

        /// <summary>The code as eight hex digits, the key of the error descriptions.</summary>
        public string ErrorCodeString => ((uint)ErrorCode).ToString("X8");

        /// <summary>
        /// The library's last error as an exception: the message is "text (code)".
        /// </summary>
        internal static RfpException FromLastError(uint result)
        {
            var text = new System.Text.StringBuilder(2048);
            uint code = NativeMethods.RFP_GetLastErrorString(0, text, (uint)text.Capacity);
            if (code == 0)
            {
                code = result;
            }

            var message = text.ToString();
            if (string.IsNullOrWhiteSpace(message))
            {
                message = "Library function failed";
            }

            return new RfpException((ApiErrorCode)code, $"{message} ({code:X8})");
        }

        /// <summary>Throws the library's last error when result is not 0.</summary>
        internal static void Check(uint result)
        {
            if (result != 0)
            {
                throw FromLastError(result);
            }
        }
    }
}
