namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Settings of the whole run, set from the command line.
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>Library log messages up to this level are shown (-loglevel, default 5).</summary>
        public static int LogLevel { get; set; } = 5;

        /// <summary>Error messages with the library's detail (-debug-enable).</summary>
        public static bool ApiErrorVerbose { get; set; }

        /// <summary>-internal</summary>
        public static bool IsInternalMode { get; set; }

        /// <summary>The library writes its debug log from log level 10 on.</summary>
        public static bool IsEnableDebugLog => LogLevel >= 10;
    }
}
