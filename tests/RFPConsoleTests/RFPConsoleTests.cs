/*
 * Starts RFPConsole.exe under mono as a separate process and checks what it prints and its exit
 * code. RunMono returns standard output followed by standard error, together with the exit code.
 * One test runs it from an empty folder; the other runs it beside RFPV3.exe and compares its
 * results with running RFPV3.exe directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RFPConsoleTests
{
    public class RFPConsoleTests
    {
        /// <summary>
        /// The test output folder, which holds RFPConsole.exe and RFPV3.exe.
        /// </summary>
        static readonly string OutDir = AppDomain.CurrentDomain.BaseDirectory;

        // Runs "mono RFPConsole.exe <args>" in the given folder, as a user would.
        static (string Output, int ExitCode) RunConsole(string workDir, string args)
            => RunMono(workDir, "RFPConsole.exe", args);

        static (string Output, int ExitCode) RunMono(string workDir, string exe, string args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(OutDir, exe) + "\" " + args)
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
            // The working folder is new and empty, so RFPConsole reports that it could not run
            // RFPV3.exe.
            var (output, exitCode) = RunConsole(dir, "/x");
            Assert.Equal("Error: Failed to run RFPV3.exe.", output.Trim());
            Assert.Equal(1, exitCode);
        }
    

        [Fact]
        public void BesideRfpv3ItRelaysItsOutputAndExitCode()
        {
            // The build puts the real RFPV3.exe beside RFPConsole.exe; with no licence key it
            // prints its licence error and exits 1, and RFPConsole must pass both on unchanged.
            var direct = RunMono(OutDir, "RFPV3.exe", "/console \"my project.rpj\" /command epv");
            // The direct run gets /console in front of the same arguments, and the project name
            // with a space checks that quoting survives the relay.
            var relayed = RunConsole(OutDir, "\"my project.rpj\" /command epv");
            Assert.NotEqual("", direct.Output.Trim());
            Assert.Equal(direct.Output, relayed.Output);
            Assert.Equal(direct.ExitCode, relayed.ExitCode);
            Assert.NotEqual(0, relayed.ExitCode);
        }
    }
}
