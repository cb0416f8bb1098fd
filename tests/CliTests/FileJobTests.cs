/*
 * Runs the jobs of the command-line programmer that need no device and checks their output, exit
 * code and any saved file. The constructor gives every test a new device-state folder. The
 * -output-file tests load hex, binary and -data input and read the saved file back through
 * HexBuffer at the expected addresses. The error tests require exit code 1 with exactly one line
 * containing Error.
 */
using CaltaTor.FlashProgrammer.Api;
using Xunit;

namespace CliTests
{
    /// <summary>
    /// The jobs that need no device: help, version, the lists, saving loaded data with
    /// -output-file, and the errors of the command line.
    /// </summary>
    public class FileJobTests
    {
        // Four bytes DE AD BE EF at 0x1000 in Intel HEX.
        private const string HexFile = ":04100000DEADBEEFB4\n:00000001FF\n";

        public FileJobTests()
        {
            // Gives each test a fresh device-state folder, as DeviceJobTests does.
            TestSupport.NewSimDir();
        }

        [Fact]
        public void HelpListsEveryDescribedOption()
        {
            var (code, output) = TestSupport.Run("-help");

            Assert.Equal(0, code);
            Assert.Contains("Usage:", output);
            // Only options with a description appear: the generic -io<n> line is listed, but -io1
            // and -svr-override are not.
            foreach (var option in new[] { "-device <type>", "-output-file <type> <file>", "-io<n> <signal>", "-list-devices", "-file-offset <offset> <hex file>" })
                Assert.Contains(option, output);
            Assert.DoesNotContain("-io1", output);        // no description
            Assert.DoesNotContain("-svr-override", output);
        }

        [Fact]
        public void VersionShowsTitleAndModuleVersion()
        {
            var (code, output) = TestSupport.Run("-version", "-nologo");

            Assert.Equal(0, code);
            Assert.Contains("Flash Programmer CLI V1.11", output);
            Assert.Matches(@"Module Version: V\d+\.\d+", output);
            // -version prints the title and module version without the success message that a job
            // ends with.
            Assert.DoesNotContain("Operation successful", output);
        }

        [Fact]
        public void NologoHidesTitle()
        {
            var (code, output) = TestSupport.Run("-nologo", "-list-devices");

            Assert.Equal(0, code);
            // -nologo removes both the title and the module version line.
            Assert.DoesNotContain("Flash Programmer CLI", output);
            Assert.DoesNotContain("Module Version", output);
        }

        [Fact]
        public void ListDevicesShowsDeviceList()
        {
            // -ld is the short form of -list-devices.
            var (code, output) = TestSupport.Run("-ld");

            Assert.Equal(0, code);
            Assert.Contains("[Device]", output);
            foreach (var device in new[] { "RX (simulated)", "RH850 (simulated)", "RL78 (simulated)", "RA (simulated)" })
                Assert.Contains(device, output);
        }

        [Fact]
        public void ListToolsShowsSimulatedToolButNotComPort()
        {
            var (code, output) = TestSupport.Run("-device", "RX", "-list-tools");

            Assert.Equal(0, code);
            // The E2 tool line and its indented serial SIM00001 are listed, but no line starts
            // with com, so COM ports are left to -list-ports.
            Assert.Matches(@"(?m)^e2 +E2 emulator\s*$", output);
            Assert.Contains("  SIM00001", output);
            Assert.DoesNotMatch(@"(?m)^com ", output);
        }

        [Fact]
        public void ListPortsShowsComPort()
        {
            var (code, output) = TestSupport.Run("-device", "RX", "-list-ports");

            Assert.Equal(0, code);
            Assert.Matches(@"\[Port\]\s+COM1", output);
        }

        [Fact]
        public void ListInterfacesShowsInterfacesOfDeviceAndTool()
        {
            var (code, output) = TestSupport.Run("-device", "RX", "-tool", "e2", "-list-interfaces");

            Assert.Equal(0, code);
            Assert.Contains("[Interface]", output);
            // Each interface is shown with its key and name on one line, here for the RX device
            // with the E2 tool.
            Assert.Matches(@"(?m)^fine +FINE", output);
            Assert.Matches(@"(?m)^uart1 +UART", output);
        }

        [Theory]
        [InlineData("hex")]
        [InlineData("srec")]
        [InlineData("rpi")]
        public void OutputFileSavesLoadedDataAtTheirAddresses(string format)
        {
            var hex = TestSupport.TempFile("a.hex", HexFile);
            var bin = TestSupport.TempFile("b.bin", new byte[] { 1, 2, 3 });
            var output = Path.Combine(TestSupport.NewTempDir(), "out." + format);

            // Three sources at three addresses: the hex file at 0x1000, the binary at 0x2000 and
            // the -data bytes at 0x3000, all saved into the one output file.
            var (code, text) = TestSupport.Run("-device", "RX", "-output-file", format, output, "-file", hex,
                "-bin", "0x2000", bin, "-data", "0x3000", "AABBCC");

            Assert.True(code == 0, text);
            using var saved = new HexBuffer();
            // Each of the three saved formats is read back with the same LoadFile call and checked
            // byte by byte at 0x1000, 0x2000 and 0x3000.
            saved.LoadFile(output, 0);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, saved.Read(0x1000, 4, GetDataFlags.None));
            Assert.Equal(new byte[] { 1, 2, 3 }, saved.Read(0x2000, 3, GetDataFlags.None));
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC }, saved.Read(0x3000, 3, GetDataFlags.None));
        }

        [Fact]
        public void OutputFileWithoutDataFails()
        {
            var output = Path.Combine(TestSupport.NewTempDir(), "out.hex");

            var (code, text) = TestSupport.Run("-device", "RX", "-output-file", "hex", output);

            Assert.Equal(1, code);
            Assert.Contains("Error: No data specified", text);
            // The failed job must not leave an output file behind.
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void TwoImageFilesFail()
        {
            var image = Path.Combine(TestSupport.NewTempDir(), "a.rpi");
            Assert.Equal(0, TestSupport.Run("-device", "RX", "-output-file", "rpi", image, "-data", "0x1000", "01").ExitCode);
            var copy = Path.Combine(TestSupport.NewTempDir(), "b.rpi");
            // The copy gives two image files with the same content, so the error comes from their
            // number and not from a bad image.
            File.Copy(image, copy);

            // The two images are passed as plain trailing arguments after the output path.
            var (code, text) = TestSupport.Run("-device", "RX", "-output-file", "hex", Path.Combine(TestSupport.NewTempDir(), "out.hex"), image, copy);

            Assert.Equal(1, code);
            Assert.Contains("Error: Multiple files cannot be specified with image file", text);
        }

        [Theory]
        [InlineData("Unknown option: -frobnicate", "-device", "RX", "-frobnicate")]
        [InlineData("Option required: -device", "-tool", "e2", "-sig")]
        [InlineData("Invalid value: x", "-device", "RX", "-tool", "e2", "-speed", "x")]
        [InlineData("Invalid value: NoSuchDevice", "-device", "NoSuchDevice", "-sig")]
        [InlineData("Options cannot be used together: -run, -reset", "-device", "RX", "-run", "-reset")]
        public void CommandLineErrorsGiveOneMessageAndExitCode1(string message, params string[] args)
        {
            var (code, output) = TestSupport.Run(args);

            Assert.Equal(1, code);
            Assert.Contains("Error: " + message, output);
            // Assert.Single requires exactly one line containing Error, so no error is reported
            // twice.
            Assert.Single(output.Split('\n'), s => s.Contains("Error"));
        }

        [Fact]
        public void MissingFileGivesOneMessageAndExitCode1()
        {
            var missing = Path.Combine(TestSupport.NewTempDir(), "missing.hex");

            // The -file path does not exist, and the message must name it on a single Error line.
            var (code, output) = TestSupport.Run("-device", "RX", "-output-file", "hex", missing + ".out", "-file", missing);

            Assert.Equal(1, code);
            Assert.Contains("missing.hex", output);
            Assert.Single(output.Split('\n'), s => s.Contains("Error"));
        }
    }
}
