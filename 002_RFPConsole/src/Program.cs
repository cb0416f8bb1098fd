/*
 * Starts RFPV3.exe with "/console" followed by this program's own arguments, rebuilt into one
 * quoted command line. It echoes each line the child writes to standard output and exits with the
 * child's exit code. If the child cannot be started, it prints an error and exits with 1.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace RFP_Console
{
    class Program
    {
        private static string MakeArguments( string[] args )
        {
            string arguments = "";
            // Example: the argument a "b contains a space and a quote, so its quote becomes \" and
            // the result is "a \"b".
            foreach (var singleArg in args)
            {
                // An empty argument, or one with a space, tab or quote, is quoted; quotes and the
                // backslashes before a quote or the closing quote are escaped.
                arguments += (singleArg.Length > 0 && singleArg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? singleArg
                    : "\"" + Regex.Replace(Regex.Replace(singleArg, @"(\\*)""", "$1$1\\\""), @"(\\+)$", "$1$1") + "\"") + " ";
            }
            return arguments.TrimEnd(); // remove trailing space
        }

        static void Main( string[] args )
        {
            Environment.ExitCode = 0;
            try
            {
                var info = new ProcessStartInfo("RFPV3.exe");
                info.Arguments = "/console " + MakeArguments( args );
                info.UseShellExecute = false;
                info.RedirectStandardInput = false;
                info.RedirectStandardOutput = true;

                // Output lines are printed by dataReceived as they arrive, while this thread
                // blocks in WaitForExit.
                using (var process = Process.Start(info)) {
                    process.OutputDataReceived += dataReceived;
                    process.BeginOutputReadLine();
                    process.WaitForExit();
                    Environment.ExitCode = process.ExitCode;
                }
            }
            catch ( System.ComponentModel.Win32Exception )
            {
                Console.WriteLine( "Error: Failed to run RFPV3.exe." );
                Environment.ExitCode = 1;
            }
        }

        private static void dataReceived( object sender, DataReceivedEventArgs e )
        {
            // A null Data marks the end of the child's output stream, so there is nothing to
            // print.
            if ( e.Data == null ) return;
            Console.WriteLine( e.Data );
        }
    }
}
