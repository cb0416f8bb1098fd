using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RFPConsoleTests
{
    public class RFPConsoleTests
    {
        static readonly string OutDir = AppDomain.CurrentDomain.BaseDirectory;

        // Runs "mono RFPConsole.exe <args>" in the given folder, as a user would.
        static (string Output, int ExitCode) RunConsole(string workDir, string args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(OutDir, "RFPConsole.exe") + "\" " + args)
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true,
            };
            using (var process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (output, process.ExitCode);
            }
        }

        [Fact]
        public void WithoutRfpv3ItPrintsTheErrorAndExits1()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rfpconsole-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var (output, exitCode) = RunConsole(dir, "/x");
            Assert.Equal("Error: Failed to run RFPV3.exe.", output.Trim());
            Assert.Equal(1, exitCode);
        }
    }
}
