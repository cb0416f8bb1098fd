namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Paths of the program's own files and of output files.
    /// </summary>
    public static class FilePath
    {
        /// <summary>A file or folder in the application folder (where the program lies).</summary>
        public static string GetApplicationFilePath(string relative)
        {
            return Path.Combine(AppContext.BaseDirectory, relative);
        }

        /// <summary>Creates the folder of a file about to be written, if it is missing.</summary>
        public static void CreateFileDirectory(string filePath)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
        }
    }
}
