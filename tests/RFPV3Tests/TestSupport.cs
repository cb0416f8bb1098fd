using System;
using System.Collections.Generic;
using System.IO;
using RFPV3;
using RFPV3.GUI;

namespace RFPV3Tests
{
    /// <summary>
    /// A temporary folder with its own simulated device state (RFP_SIM_DIR), fresh program state,
    /// and helpers to make projects and run the program behind the licence check.
    /// </summary>
    public sealed class TestSupport : IDisposable
    {
        public string Dir { get; }
        private readonly string previousDirectory;

        static TestSupport()
        {
            // The runner shadow-copies RFPV3.exe; its DllImport("RFP") looks beside that copy.
            string shadow = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            string native = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libRFP.so");
            if (!File.Exists(Path.Combine(shadow, "libRFP.so")) && File.Exists(native))
            {
                File.Copy(native, Path.Combine(shadow, "libRFP.so"));
            }
        }

        public TestSupport()
        {
            Dir = Path.Combine(Path.GetTempPath(), "rfpv3tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Dir, "sim"));
            // Mono's SetEnvironmentVariable reaches the native getenv; the stand-in reads it at
            // each RFP_Open.
            Environment.SetEnvironmentVariable("RFP_SIM_DIR", Path.Combine(Dir, "sim"));
            // Command lines name files relative to the folder: under Linux an absolute path
            // starts with '/', which the command line reads as an option.
            previousDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Dir;
            DeviceListFile.Instance.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices.xml"));
            Reset();
        }

        /// <summary>Fresh command line, project and run state (the program keeps them in singletons).</summary>
        public static void Reset()
        {
            CUI.InstanceTest = null;
            ProjectData.Instance.Initialize();
            TempData.Instance.Initialize();
            Environment.ExitCode = 0;
        }

        public string PathOf(string name)
        {
            return Path.Combine(Dir, name);
        }

        /// <summary>
        /// Makes a project for a device of Devices.xml as File - New does (Create_New queries the
        /// simulated device and writes the parameter file), then writes the .rpj; returns its name.
        /// </summary>
        public string MakeProject(string deviceKey, Constants.ToolType tool = Constants.ToolType.COMMTYPE_E2, Action<ProjectData> setup = null)
        {
            Reset();
            CUI.Instance.IsSilentMode = true;
            string project = PathOf(deviceKey + ".rpj");
            new MainForm(false);
            ProjectData data = ProjectData.Instance;
            data.DeviceKey = deviceKey;
            data.DeviceType = DeviceListFile.Instance.GetDeviceType(deviceKey);
            data.ProjectFile = project;
            data.ConnectOptionTab.Tool = tool;
            data.ConnectOptionTab.ToolInterface = (Constants.ToolInterfaceType)DeviceListFile.Instance.GetInterfaceList(deviceKey, tool)[0].Key;
            data.ConnectOptionTab.ToolNum = Constants.TOOL_AUTOSELECT;
            CUI.Instance.IsConsoleMode = true;
            TextWriter stdout = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                MainForm.Instance.StartFlashThread(new List<Constants.OperationType> { Constants.OperationType.Create_New });
            }
            finally
            {
                Console.SetOut(stdout);
            }
            if (Environment.ExitCode != 0)
            {
                throw new InvalidOperationException("Create_New failed for " + deviceKey + ":\n" + writer);
            }
            setup?.Invoke(data);
            if (!XML.Instance.CreateProjectFile(project))
            {
                throw new InvalidOperationException("The project cannot be written: " + project);
            }
            Reset();
            return Path.GetFileName(project);
        }

        /// <summary>
        /// Makes a project without asking the device: the parameter file is written in the form the
        /// stand-in saves it ("key=value" lines). For devices whose query connection the stand-in
        /// refuses (RA over SWD asks for 9600 bps).
        /// </summary>
        public string MakeProjectOffline(string deviceKey, string deviceName, Constants.ToolInterfaceType toolInterface, uint speed)
        {
            Reset();
            File.WriteAllText(PathOf(deviceName + ".fcf"), "Family=" + deviceKey + "\nDevice=" + deviceName + "\nClock=0\nBaudrate=" + speed + "\n");
            ProjectData data = ProjectData.Instance;
            data.DeviceKey = deviceKey;
            data.DeviceType = DeviceListFile.Instance.GetDeviceType(deviceKey);
            data.ProjectFile = PathOf(deviceKey + ".rpj");
            data.ParameterFile = deviceName + ".fcf";
            data.ConnectOptionTab.Tool = Constants.ToolType.COMMTYPE_E2;
            data.ConnectOptionTab.ToolInterface = toolInterface;
            data.ConnectOptionTab.ToolSpeed = speed;
            data.ConnectOptionTab.ToolNum = Constants.TOOL_AUTOSELECT;
            if (!XML.Instance.CreateProjectFile(data.ProjectFile))
            {
                throw new InvalidOperationException("The project cannot be written: " + data.ProjectFile);
            }
            Reset();
            return deviceKey + ".rpj";
        }

        /// <summary>Runs the program after the licence check; returns the exit code and stdout.</summary>
        public static int Run(out string output, params string[] args)
        {
            Reset();
            TextWriter stdout = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                return Program.Run(args);
            }
            finally
            {
                Console.SetOut(stdout);
                output = writer.ToString();
            }
        }

        /// <summary>Runs the program after the licence check, checks the exit code and returns stdout.</summary>
        public static string Expect(int exitCode, params string[] args)
        {
            string output;
            int code = Run(out output, args);
            Xunit.Assert.True(code == exitCode, "exit code " + code + ", expected " + exitCode + ":\n" + output);
            return output;
        }

        /// <summary>An Intel HEX file with the bytes at address; returns its name.</summary>
        public string WriteHex(string name, uint address, byte[] data)
        {
            var lines = new List<string>();
            lines.Add(Record(0, 4, new byte[] { (byte)(address >> 24), (byte)(address >> 16) }));
            for (int i = 0; i < data.Length; i += 16)
            {
                byte[] chunk = new byte[Math.Min(16, data.Length - i)];
                Array.Copy(data, i, chunk, 0, chunk.Length);
                lines.Add(Record((ushort)(address + i), 0, chunk));
            }
            lines.Add(":00000001FF");
            string path = PathOf(name);
            File.WriteAllLines(path, lines);
            return name;
        }

        private static string Record(ushort offset, byte type, byte[] data)
        {
            var bytes = new List<byte> { (byte)data.Length, (byte)(offset >> 8), (byte)offset, type };
            bytes.AddRange(data);
            byte sum = 0;
            bytes.ForEach(b => sum += b);
            bytes.Add((byte)(0x100 - sum));
            return ":" + BitConverter.ToString(bytes.ToArray()).Replace("-", "");
        }

        public void Dispose()
        {
            Reset();
            Environment.CurrentDirectory = previousDirectory;
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
