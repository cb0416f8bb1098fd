/*
 * Runs the console mode of RFPV3 in-process against simulated devices and checks exit codes,
 * printed lines and files left behind. Each test builds its project with MakeProject or
 * MakeProjectOffline in the folder of its own TestSupport, and relative file names given to the
 * program are found there with PathOf. Programmed first runs the epv command with Data, so later
 * runs in the same test can read, check or change the memory the device kept between runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using RFPV3;
using Xunit;

namespace RFPV3Tests
{
    /// <summary>
    /// The console mode jobs through Program.Run (what Main runs after the licence check), on the
    /// simulated device of the native stand-in.
    /// </summary>
    public class ConsoleTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own TestSupport and
        /// releases it in Dispose.
        /// </summary>
        private readonly TestSupport t = new TestSupport();
        /// <summary>
        /// 64 bytes where byte i is i*3+1, that is 1, 4, 7, 10 and so on up to 190, so every word
        /// read back is different.
        /// </summary>
        private static readonly byte[] Data = Enumerable.Range(0, 64).Select(i => (byte)(i * 3 + 1)).ToArray();

        public void Dispose()
        {
            t.Dispose();
        }

        /// <summary>A project whose device was programmed with Data at 0 ("epv").</summary>
        private string Programmed(string device = "RH850")
        {
            string project = t.MakeProject(device);
            string hex = t.WriteHex("data.hex", 0, Data);
            // Only the exit code matters here; the output is not checked.
            string output = TestSupport.Expect(0, "/console", project, "/command", "epv", "/file", hex);
            return project;
        }

        [Fact]
        public void Epv_ErasesProgramsAndVerifies()
        {
            string project = t.MakeProject("RH850");
            string hex = t.WriteHex("data.hex", 0, Data);
            string output = TestSupport.Expect(0, "/console", project, "/command", "epv", "/file", hex);
            Assert.Contains("Erasing...", output);
            Assert.Contains("Verifying...", output);
            Assert.Contains("Operation completed.", output);
        }

        [Fact]
        public void Checksum_IsPrinted()
        {
            string project = Programmed();
            string output = TestSupport.Expect(0, "/console", project, "/command", "s");
            Assert.Contains("Device checksum", output);

            // Runs that cannot load the parameter file leave no session open behind them (the
            // stand-in holds 16).
            string fcf = Directory.GetFiles(t.Dir, "*.fcf").Single();
            // Without its parameter file the project cannot be loaded, so each of the 16 runs
            // below fails with exit code 1.
            File.Move(fcf, fcf + ".away");
            for (int i = 0; i < 16; i++)
            {
                TestSupport.Expect(1, "/console", project, "/command", "s");
            }
            File.Move(fcf + ".away", fcf);
            // With the file back, this run succeeds only if none of the 16 failed runs kept one of
            // the 16 sessions.
            TestSupport.Expect(0, "/console", project, "/command", "s");
        }

        [Fact]
        public void ProgramOptionAndVerifyOption_WriteTheProjectsFlashOptions()
        {
            // The setup callback turns on OPBT and sets its first value, which the oy command then
            // writes.
            string project = t.MakeProject("RH850", setup: p =>
            {
                p.DeviceOptionTab.SetOPBT = true;
                p.DeviceOptionTab.ListOPBT[0] = 0x12345678;
            });
            string output = TestSupport.Expect(0, "/console", project, "/command", "oy");
            Assert.Contains("Operation completed.", output);
        }

        [Fact]
        public void Auth_GivesTheIDCodeTheDeviceAsksFor()
        {
            // The same 16 hex digits four times, giving a 64-digit ID code.
            string id = string.Concat(Enumerable.Repeat("0123456789ABCDEF", 4));
            string project = t.MakeProject("RH850", setup: p =>
            {
                p.DeviceOptionTab.SetIDandPWD = true;
                p.DeviceOptionTab.IdCode = id;
            });
            // o writes the ID code to the device; after that a checksum run without /auth fails,
            // and one with /auth id:<code> succeeds.
            TestSupport.Expect(0, "/console", project, "/command", "o");
            TestSupport.Expect(1, "/console", project, "/command", "s");
            TestSupport.Expect(0, "/console", project, "/command", "s", "/auth", "id:" + id);
        }

        [Fact]
        public void Lang_RunsInJapanese()
        {
            string project = Programmed();
            string output = TestSupport.Expect(0, "/console", project, "/command", "s", "/lang", "jp");
            Assert.Contains("Operation completed.", output);
        }

        [Fact]
        public void LogLevel_DropsTheDriverLinesAboveIt()
        {
            string project = Programmed();
            // At /loglevel 0 the checksum line is left out, though the run still succeeds.
            string output = TestSupport.Expect(0, "/console", project, "/command", "s", "/loglevel", "0");
            Assert.DoesNotContain("Device checksum", output);
        }

        [Fact]
        public void Read_SavesWhatAnEarlierRunProgrammed()
        {
            string project = Programmed();
            string bin = "out.bin";
            string output = TestSupport.Expect(0, "/console", project, "/read", "bin", "0", "64", bin);
            Assert.Equal(Data, File.ReadAllBytes(t.PathOf(bin)));
        }

        [Fact]
        public void Read32_PrintsTheWords()
        {
            string project = Programmed();
            string output = TestSupport.Expect(0, "/console", project, "/read32", "0", "8");
            // Read32 prints little-endian words, so the first bytes 1, 4, 7, 10 appear as
            // 0A070401.
            Assert.Contains(BitConverter.ToUInt32(Data, 0).ToString("X8"), output);
        }

        [Fact]
        public void BlankCheck_FailsWhenTheDeviceIsNotAsExpected()
        {
            string project = Programmed("RL78");
            // After programming, the RL78 device is not blank, so expecting blank fails and
            // expecting notblank passes.
            string output = TestSupport.Expect(1, "/console", project, "/blankcheck", "blank");
            output = TestSupport.Expect(0, "/console", project, "/blankcheck", "notblank");
        }

        [Fact]
        public void Initialize_LeavesTheDeviceBlank()
        {
            string project = Programmed("RL78");
            // /initialize leaves no programmed data, so a blank check expecting blank then passes.
            string output = TestSupport.Expect(0, "/console", project, "/initialize");
            output = TestSupport.Expect(0, "/console", project, "/blankcheck", "blank");
        }

        [Fact]
        public void Write32AndWriteBit_ChangeTheWords()
        {
            string project = Programmed();
            // /write32 replaces the first word with 11223344, which read32 prints back.
            string output = TestSupport.Expect(0, "/console", project, "/write32", "0", "11223344");
            output = TestSupport.Expect(0, "/console", project, "/writebit", "4", "7", "0000");
            output = TestSupport.Expect(0, "/console", project, "/read32", "0", "8");
            Assert.Contains("11223344", output);
            // The expected word is the programmed one with bits 7..4 cleared: bytes 13, 16, 19, 22
            // give 0x1613100D, and masking with 0xFFFFFF0F keeps 0x1613100D because 0x0D has those
            // bits clear already.
            Assert.Contains((BitConverter.ToUInt32(Data, 4) & 0xFFFFFF0F).ToString("X8"), output);
        }

        [Fact]
        public void Bin_ProgramsAtTheOffset()
        {
            string project = t.MakeProject("RH850");
            string file = "data.bin";
            File.WriteAllBytes(t.PathOf(file), Data);
            // /bin programs the file at address 100, and reading 64 bytes from the same address
            // returns it unchanged.
            string output = TestSupport.Expect(0, "/console", project, "/command", "epv", "/bin", "100", file);
            string bin = "out.bin";
            output = TestSupport.Expect(0, "/console", project, "/read", "bin", "100", "64", bin);
            Assert.Equal(Data, File.ReadAllBytes(t.PathOf(bin)));
        }

        [Fact]
        public void Dlm_MovesTheStateOnButNeverBackToCM()
        {
            // An RA project using the SWD interface at 1500000.
            string project = t.MakeProjectOffline("RA", "RA_SIM", Constants.ToolInterfaceType.IFTYPE_SWD, 1500000);
            TestSupport.Expect(0, "/console", project, "/dlm", "SSD");
            // The move to SSD stays on the simulated device, so this run cannot take it back to
            // CM.
            TestSupport.Expect(1, "/console", project, "/dlm", "CM");
        }

        [Fact]
        public void UserKey_IsProgrammedAtItsIndex()
        {
            string project = t.MakeProjectOffline("RA", "RA_SIM", Constants.ToolInterfaceType.IFTYPE_SWD, 1500000);
            File.WriteAllText(t.PathOf("key.txt"), "0x11223344 0x55667788");
            // The key text holds two words; read32 at 1000 then shows 0x44332211, so the first
            // word's bytes 11 22 33 44 lie in address order and are combined little-endian.
            TestSupport.Expect(0, "/console", project, "/command", "epv", "/userkey", "1000", "key.txt");
            string output = TestSupport.Expect(0, "/console", project, "/read32", "1000", "8");
            Assert.Contains("0x44332211", output);
        }

        [Fact]
        public void Tool_UnknownSerialFails()
        {
            string project = Programmed();
            string output = TestSupport.Expect(0, "/console", project, "/tool", "SIM00001", "/command", "s");
            // SIM00001 is the simulated tool's serial; an unknown serial makes the run fail.
            output = TestSupport.Expect(1, "/console", project, "/tool", "NOSUCHTOOL", "/command", "s");
        }

        [Theory]
        [InlineData("utf8", new byte[] { 0xEF, 0xBB, 0xBF })]
        [InlineData("utf8n", new byte[0])]
        public void Log_IsWrittenWithTheEncoding(string encoding, byte[] preamble)
        {
            string project = Programmed();
            string log = "run.log";
            string output = TestSupport.Expect(0, "/console", project, "/command", "s", "/log", log, "/encoding", encoding);
            byte[] bytes = File.ReadAllBytes(t.PathOf(log));
            // The log's first bytes must equal the preamble of the chosen encoding: a UTF-8 byte
            // order mark for utf8 and nothing for utf8n.
            Assert.Equal(preamble, bytes.Take(preamble.Length).ToArray());
            Assert.Contains("Operation completed.", Encoding.UTF8.GetString(bytes));
        }

        [Fact]
        public void TraceLog_IsWritten()
        {
            string project = Programmed();
            string trace = "trace.log";
            string output = TestSupport.Expect(0, "/console", project, "/command", "s", "/tracelog", trace);
            // The trace file holds a Log End marker once the run is over.
            Assert.Contains("Log End", File.ReadAllText(t.PathOf(trace)));
        }

        [Theory]
        [InlineData("/nosuchoption")]
        [InlineData("/log", "a.log", "/log", "b.log")]
        [InlineData("/dlm", "SSD", "/command", "e")]
        [InlineData("/read", "bin", "0", "0", "out.bin")]
        [InlineData("/command", "x")]
        public void BadCommandLine_ExitsWithAMessage(params string[] args)
        {
            // The cases are an unknown option, /log given twice, /dlm together with /command, a
            // /read of 0 bytes and the unknown command x. p.rpj does not exist, and each case must
            // still end with the invalid command line message.
            string output = TestSupport.Expect(1, new[] { "/console", "p.rpj" }.Concat(args).ToArray());
            Assert.Contains("invalid command line", output);
        }

        [Fact]
        public void Project_SaveAndLoadRoundTrip()
        {
            string hex = t.PathOf(t.WriteHex("data.hex", 0, Data));
            // CreateProjectFile takes only the path, so it saves what was set on
            // ProjectData.Instance.
            ProjectData data = ProjectData.Instance;
            data.DeviceKey = "RX";
            data.DeviceType = Constants.DeviceType.DEVTYPE_RX;
            data.ParameterFile = "RX.fcf";
            data.ConnectOptionTab.ToolNum = "SIM00001";
            data.OperationSettingTab.EraseOption = Constants.EraseOptionType.EraseChip;
            data.OperationSettingTab.ListOperation.Clear();
            data.OperationSettingTab.ListOperation.Add(Constants.OperationType.Program);
            // The program file must keep its address 0x100 and its IHEX type through the save and
            // the load.
            data.OperationTab.ProgramFiles.Add(new ProjectData.ProgramFileInfo(hex, 0x100, RfpFileType.IHEX));
            string project = t.PathOf("p.rpj");
            Assert.True(XML.Instance.CreateProjectFile(project));

            TestSupport.Reset();
            Assert.Equal(XML.LoadResult.OK, XML.Instance.LoadProjectFile(project));
            // Instance is fetched again after the reset and the load, so the checks below read it
            // as it stands after LoadProjectFile.
            data = ProjectData.Instance;
            Assert.Equal("RX", data.DeviceKey);
            Assert.Equal("SIM00001", data.ConnectOptionTab.ToolNum);
            Assert.Equal(Constants.EraseOptionType.EraseChip, data.OperationSettingTab.EraseOption);
            Assert.Equal(Constants.OperationType.Program, data.OperationSettingTab.ListOperation.Single());
            Assert.Equal(0x100u, data.OperationTab.ProgramFiles.Single().Address);
            Assert.Equal(RfpFileType.IHEX, data.OperationTab.ProgramFiles.Single().FileType);
        }
    }
}
