using System.Reflection;
using System.Runtime.InteropServices;
using CaltaTor.FlashProgrammer.Api;

namespace CliTests
{
    /// <summary>
    /// Runs the command-line programmer the way Main does (Program.InternalMain with a new Flash),
    /// with the console captured, and makes temporary files and device-state folders.
    /// </summary>
    public static class TestSupport
    {
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        private static readonly MethodInfo InternalMain =
            typeof(Flash).Assembly.GetType("CaltaTor.FlashProgrammer.RFP.CLI.Program")!
                .GetMethod("InternalMain", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!;

        /// <summary>Runs the program; the exit code and everything it wrote to the console.</summary>
        public static (int ExitCode, string Output) Run(params string[] args)
        {
            var output = new StringWriter();
            var oldOut = Console.Out;
            var oldIn = Console.In;
            Console.SetOut(output);
            Console.SetIn(new StringReader("")); // no input: a query is answered with cancel
            try
            {
                using var flash = new Flash();
                var code = InternalMain.Invoke(null, new object[] { flash, args })!;
                return ((int)code, output.ToString());
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetIn(oldIn);
            }
        }

        /// <summary>A new empty temporary folder.</summary>
        public static string NewTempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "clitests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A text file in a new temporary folder.</summary>
        public static string TempFile(string name, string content)
        {
            var path = Path.Combine(NewTempDir(), name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>A binary file in a new temporary folder.</summary>
        public static string TempFile(string name, byte[] content)
        {
            var path = Path.Combine(NewTempDir(), name);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// Points the native stand-in at a new empty device-state folder (RFP_SIM_DIR, read at each
        /// RFP_Open; set through libc because the runtime's own environment does not reach getenv).
        /// </summary>
        public static string NewSimDir()
        {
            var dir = NewTempDir();
            SetEnv("RFP_SIM_DIR", dir, 1);
            return dir;
        }
    }
}
