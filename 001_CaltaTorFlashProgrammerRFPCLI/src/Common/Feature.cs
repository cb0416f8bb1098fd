namespace CaltaTor.FlashProgrammer.Common
{
    /// <summary>
    /// Facts about this program.
    /// </summary>
    public static class Feature
    {
        /// <summary>The version of the program module ("major.minor.build").</summary>
        public static string GetVersion()
        {
            var version = typeof(Feature).Assembly.GetName().Version ?? new Version(1, 0, 0);
            return $"{version.Major}.{version.Minor:00}.{Math.Max(version.Build, 0):00}";
        }
    }
}
