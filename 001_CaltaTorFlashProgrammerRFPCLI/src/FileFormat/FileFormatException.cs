namespace CaltaTor.FlashProgrammer.FileFormat
{
    /// <summary>
    /// The content of a file is not in the expected format.
    /// </summary>
    public class FileFormatException : Exception
    {
        public FileFormatException(string message)
            : base(message)
        {
        }
    }
}
