/*
 * Runs the device jobs of the command-line programmer against simulated RA, RX, RL78 and RH850
 * targets, and checks the printed output, exit codes and the memory left behind. The constructor
 * runs before each test, so every test gets a new device-state folder and its own copy of the
 * code-and-data hex file. Within one test the simulated device keeps its memory between Run calls,
 * which lets a later -read-view or -read see what an earlier -auto wrote. RunOk requires exit code
 * 0 and RunRA adds the RA device and E2 tool options; failing cases call TestSupport.Run directly
 * to check the code and the message.
 */
using Xunit;

namespace CliTests
{
    /// <summary>
    /// The jobs that talk to a tool and a device, run through Program.InternalMain against the
    /// native stand-in's simulated tool and target (a new device-state folder per test).
    /// </summary>
    public class DeviceJobTests
    {
        // 11 22 33 44 at 0x10 (RA code flash) and AA BB CC DD at 0x08000100 (RA data flash).
        private const string CodeAndDataHex =
            ":040010001122334442\n:020000040800F2\n:04010000AABBCCDDED\n:00000001FF\n";

        // 01 02 03 04 at 0x09000000, outside every area of the RA device.
        private const string OutsideHex = ":020000040900F1\n:0400000001020304F2\n:00000001FF\n";

        /// <summary>
        /// 32 hex digits, the 16-byte ID code that the prompt in IdCodeIsAskedForAndTakenFromAuth
        /// asks for.
        /// </summary>
        private const string IdCode = "00112233445566778899AABBCCDDEEFF";

        /// <summary>
        /// Path of the hex file written by the constructor, in a temporary folder of its own for
        /// each test.
        /// </summary>
        private readonly string _hex;

        public DeviceJobTests()
        {
            // This must come before any Run call of the test, since the device-state folder is
            // read at each open.
            TestSupport.NewSimDir();
            _hex = TestSupport.TempFile("user.hex", CodeAndDataHex);
        }

        private static string RunOk(params string[] args)
        {
            var (code, output) = TestSupport.Run(args);
            // The output is the assertion message, so a failing run shows what the program
            // printed.
            Assert.True(code == 0, output);
            return output;
        }

        private static string RunRA(params string[] args) => RunOk(new[] { "-d", "RA", "-t", "e2" }.Concat(args).ToArray());

        private static string ViewRA(string address, string size) => RunRA("-read-view", address, size);

        [Fact]
        public void SignatureShowsDeviceAndMemorySizes()
        {
            var output = RunRA("-sig", "-iomode", "manual", "-io0", "high", "-io1", "low");

            Assert.Contains("Tool: E2 (SIM00001)", output);
            Assert.Contains("Connected to RA_SIM", output);
            Assert.Contains("Device: RA_SIM", output);
            Assert.Contains("Code Flash: 0x00000000-0x0001FFFF (128 KB)", output);
        }

        [Fact]
        public void ListSpeedsShowsDeviceSpeeds()
        {
            var output = RunRA("-ls");

            Assert.Contains("[Speed]", output);
            Assert.Contains("115200", output);
        }

        [Fact]
        public void ListFlashOptionsShowsOptionsOfTheDevice()
        {
            var output = RunRA("-lfo");

            Assert.Contains("-fo state", output);
            // The list depends on the device: the RA shows -fo state but not -fo opbt, and the
            // trailing space makes the match the whole option name.
            Assert.DoesNotContain("-fo opbt ", output);
        }

        [Fact]
        public void ComPortConnectionUsesGivenSpeed()
        {
            var output = RunOk("-d", "RL78", "-port", "COM1", "-speed", "500K", "-dtr", "-sig");

            Assert.Contains("Tool: COM1", output);
            // The speed 500K is read as 500,000 bps.
            Assert.Contains("Speed: 500,000 bps", output);
        }

        [Fact]
        public void InputClockIsQueriedUnlessGiven()
        {
            // Run's empty console input cancels the clock query, giving exit code 1 and User
            // Cancelled; with -osc 12 the same signature job succeeds.
            var (code, output) = TestSupport.Run("-d", "RX", "-t", "e2", "-sig", "-noquery");
            Assert.Equal(1, code);
            Assert.Contains("User Cancelled", output);

            Assert.Contains("Main Clock: 12 MHz", RunOk("-d", "RX", "-t", "e2", "-sig", "-osc", "12", "-voltage", "3.3", "-run"));
        }

        [Fact]
        public void AutoProgramsDataThatReadGivesBack()
        {
            RunRA("-auto", "-file", _hex);
            var read = Path.Combine(TestSupport.NewTempDir(), "read.hex");
            RunRA("-read", read, "-format", "hex", "-skip-blankread");

            var text = File.ReadAllText(read);
            // The read-back record covers 16 bytes from 0x10: the four programmed bytes followed
            // by erased FF bytes.
            Assert.Contains(":1000100011223344FFFFFFFFFFFFFFFFFFFFFFFF", text);
            Assert.Contains("AABBCCDD", text);
        }

        [Fact]
        public void ReadBinAndReadViewShowProgrammedBytes()
        {
            RunRA("-auto", "-file", _hex);
            var bin = Path.Combine(TestSupport.NewTempDir(), "out.bin");

            RunRA("-read-bin", "0x10", "4", bin);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, File.ReadAllBytes(bin));
            // -view-size 4 groups the bytes into 32-bit words, little-endian unless told
            // otherwise, so bytes 11 22 33 44 show as 44332211; -endian big shows them in address
            // order.
            Assert.Contains("00000010: 44332211", RunRA("-read-view", "0x10", "4", "-view-size", "4"));
            Assert.Contains("00000010: 11223344", RunRA("-read-view", "0x10", "4", "-view-size", "4", "-endian", "big"));
        }

        [Fact]
        public void RangeLimitsProgrammingToTheGivenArea()
        {
            RunRA("-auto", "-file", _hex, "-range", "0x08000000,0x08001FFF");

            // With -range set to the data flash, the code flash bytes at 0x10 stay erased while
            // the data flash bytes are written.
            Assert.Contains("00000010: FF FF FF FF", ViewRA("0x10", "4"));
            Assert.Contains("08000100: AA BB CC DD", ViewRA("0x08000100", "4"));
        }

        [Fact]
        public void RangeExcludeLeavesTheRangeUntouched()
        {
            RunRA("-erase", "-program", "-file", _hex, "-range-exclude", "0x08000000,0x08001FFF");

            // The reverse of -range: the code flash is written and the excluded data flash stays
            // erased.
            Assert.Contains("00000010: 11 22 33 44", ViewRA("0x10", "4"));
            Assert.Contains("08000100: FF FF FF FF", ViewRA("0x08000100", "4"));
        }

        [Fact]
        public void ProgramWithoutEraseOntoWrittenMemoryFailsWithLibraryCode()
        {
            RunRA("-epv", "-file", _hex);

            // The first run left the bytes written, so programming the same file again with
            // -noerase fails and the message carries the library's E1000011 code.
            var (code, output) = TestSupport.Run("-d", "RA", "-t", "e2", "-program", "-noerase", "-file", _hex);

            Assert.Equal(1, code);
            Assert.Contains("not erased. (E1000011)", output);
        }

        [Fact]
        public void DataOutsideTheDeviceIsAnErrorUnlessNoCheckRange()
        {
            var outside = TestSupport.TempFile("outside.hex", OutsideHex);

            // OutsideHex lies outside every RA area, so without -nocheck-range the whole job
            // fails; with it the run only warns and still programs the other file's data.
            var (code, output) = TestSupport.Run("-d", "RA", "-t", "e2", "-auto", "-file", outside, "-file", _hex);
            Assert.Equal(1, code);
            Assert.Contains("(use -nocheck-range)", output);

            output = RunRA("-auto", "-file", outside, "-file", _hex, "-nocheck-range");
            Assert.Contains("Warning", output);
            Assert.Contains("00000010: 11 22 33 44", ViewRA("0x10", "4"));
        }

        [Fact]
        public void BlankCheckModeStopsOnMismatch()
        {
            RunRA("-auto", "-file", _hex);

            // After -auto the device holds data, so requiring a blank result fails with exit code
            // 1.
            var (code, output) = TestSupport.Run("-d", "RA", "-t", "e2", "-blankcheck", "-blankcheck-mode", "blank");
            Assert.Equal(1, code);
            Assert.Contains("Blank check results do not match", output);
            // A range blank check covers whole write units (128 bytes on the RA code flash).
            Assert.Contains("0x00000000 - 0x0000007F: Not Blank", RunRA("-blankcheck", "-range", "0x10,0x10"));

            // After -erase-chip the two modes swap outcomes: blank passes and notblank fails.
            RunRA("-erase-chip");
            Assert.Contains("Blank", RunRA("-blankcheck", "-blankcheck-mode", "blank"));
            Assert.Equal(1, TestSupport.Run("-d", "RA", "-t", "e2", "-blankcheck", "-blankcheck-mode", "notblank").ExitCode);
        }

        [Fact]
        public void BlankCheckOnDeviceWithoutItIsRefused()
        {
            var (code, output) = TestSupport.Run("-d", "RH850", "-t", "e2", "-blankcheck");

            Assert.Equal(1, code);
            Assert.Contains("This device does not support Blank check", output);
        }

        [Fact]
        public void DeviceChecksumEqualsFileChecksum()
        {
            RunRA("-auto", "-file", _hex);

            var device = RunRA("-checksum", "-crc");
            var file = RunRA("-checksum-file", "-file", _hex, "-checksum-type", "crc");

            // Takes the line naming the CRC32 code flash checksum and keeps the text after its
            // last ": ", so the device and file sums are compared as strings.
            string Sum(string text, string kind) =>
                text.Split('\n').First(s => s.Contains(kind + " checksum (CRC32) Code Flash")).Split(": ").Last().Trim();
            Assert.Equal(Sum(device, "Device"), Sum(file, "File"));
        }

        [Fact]
        public void Write32AndWriteBitChangeOnlyTheirBits()
        {
            RunRA("-auto", "-file", _hex);

            // -writebit 0x10 7 0000 clears bits 7..4 of the byte at 0x10, turning 0x11 into 0x01,
            // and -write32 stores 0x12345678 at 0x14 as 78 56 34 12; the ninth byte at 0x18 stays
            // FF.
            RunRA("-write32", "0x14", "0x12345678", "-writebit", "0x10", "7", "0000");

            Assert.Contains("00000010: 01 22 33 44 78 56 34 12 FF", ViewRA("0x10", "9"));
        }

        [Fact]
        public void FlashOptionIsProgrammedAndReadBack()
        {
            RunRA("-fo", "aw", "0x0,0x2000", "-fo", "aw-flags", "inside", "-program");

            var output = RunRA("-read-flashoptions");

            Assert.Contains("Access window: 00000000,00002000", output);
            Assert.Contains("Access window flags: inside", output);
        }

        [Fact]
        public void WriteRpiImageIsProgrammedBack()
        {
            var image = Path.Combine(TestSupport.NewTempDir(), "image.rpi");
            // -write-rpi saves the hex file as an image, and the next run programs from that image
            // alone.
            RunRA("-write-rpi", image, "-file", _hex);

            RunRA("-file", image, "-program");

            Assert.Contains("08000100: AA BB CC DD", ViewRA("0x08000100", "4"));
        }

        [Fact]
        public void DlmStateChangesAndRefusesGoingBack()
        {
            // The move from CM to NSECSD stays on the simulated device, so the next run's request
            // to go back to CM is refused with E3000902.
            Assert.Contains("CM -> NSECSD", RunRA("-dlm", "nsecsd", "-use-uid"));

            var (code, output) = TestSupport.Run("-d", "RA", "-t", "e2", "-dlm", "cm");

            Assert.Equal(1, code);
            Assert.Contains("cannot change from state NSECSD to CM. (E3000902)", output);
        }

        [Fact]
        public void SwasRecoverRuns()
        {
            Assert.Contains("SWAS", RunRA("-swas-recover"));
        }

        [Fact]
        public void IdCodeIsAskedForAndTakenFromAuth()
        {
            // Once the ID code is programmed, connecting needs it: the empty console input cancels
            // the prompt, and -auth id supplies the code so the last run succeeds.
            RunRA("-fo", "id", IdCode, "-program");

            var (code, output) = TestSupport.Run("-d", "RA", "-t", "e2", "-sig", "-noquery");
            Assert.Equal(1, code);
            Assert.Contains("ID code (16 Bytes)", output);
            Assert.Contains("User Cancelled", output);

            RunRA("-sig", "-auth", "id", IdCode);
        }

        [Fact]
        public void UserKeyIsProgrammed()
        {
            var key = TestSupport.TempFile("user.key", "0123456789ABCDEF0123456789ABCDEF");

            // The key file's hex text is written at 0x100, and its first bytes read back there in
            // order.
            RunRA("-userkey", "0x100", key, "-program");

            Assert.Contains("00000100: 01 23 45 67", ViewRA("0x100", "4"));
        }

        [Fact]
        public void ExternalLoaderIsListedShownAndSetUp()
        {
            Assert.Contains("SIM_QSPI_64K", RunRA("-list-external-loader"));
            Assert.Contains("Start address: 0x60000000", RunRA("-show-external-loader", "SIM_QSPI_64K"));
            // Choosing the loader adds its area 0x60000000-0x6000FFFF to the -sig output.
            Assert.Contains("0x60000000-0x6000FFFF", RunRA("-external-loader", "SIM_QSPI_64K", "-sig"));
        }

        [Fact]
        public void LogAndTraceFilesHoldWhatRunShowed()
        {
            var dir = TestSupport.NewTempDir();
            var log = Path.Combine(dir, "run.log");
            var trace = Path.Combine(dir, "trace.log");

            // Trace lines start with a millisecond timestamp and eight hex digits, and -time adds
            // the elapsed seconds to the console output.
            var output = RunRA("-sig", "-log", log, "-tracelog", trace, "-time", "-nocolor", "-noprogress",
                               "-loglevel", "10", "-debug-enable", "-showtrace");

            Assert.Contains("Connected to RA_SIM", File.ReadAllText(log));
            Assert.Matches(@"\[\d\d:\d\d:\d\d\.\d{3}\] [0-9A-F]{8}", File.ReadAllText(trace));
            Assert.Matches(@"Time: \d+\.\d sec", output);
        }
    }
}
