using System.Text;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    /// <summary>
    /// Console output of the command-line programmer. Everything written to the screen also goes to
    /// the -log file; driver traffic goes to the -tracelog file (and to the screen with -showtrace).
    /// </summary>
    public static class Terminal
    {
        /// <summary>A text file that output is copied to; inactive until SetFile gets a path.</summary>
        public class LogFile
        {
            private StreamWriter _writer;

            public bool IsActive => _writer != null;

            /// <summary>Starts writing to a new file at path; an empty path stops writing.</summary>
            public void SetFile(string path)
            {
                _writer?.Dispose();
                _writer = null;
                if (string.IsNullOrWhiteSpace(path))
                    return;

                FilePath.CreateFileDirectory(path);
                _writer = new StreamWriter(path, false, new UTF8Encoding(false)) { AutoFlush = true };
            }

            public void Write(string text)
            {
                _writer?.Write(text);
            }
        }

        /// <summary>The progress bar of a running flash operation (0-100 %).</summary>
        public class ProgressBarView
        {
            private const int Width = 40;
            private int _maximum = 100;
            private int _value;

            internal bool IsShown { get; private set; }

            /// <summary>Set when the user pressed Escape while the bar was running.</summary>
            public bool IsCanceled { get; private set; }

            private static bool IsVisible => !NoProgressBar && !Console.IsOutputRedirected;

            public void Start(int maximum)
            {
                _maximum = maximum > 0 ? maximum : 100;
                _value = 0;
                IsCanceled = false;
                UpdateProgressBar();
            }

            public void SetProgress(int value)
            {
                _value = Math.Clamp(value, 0, _maximum);
            }

            public void UpdateProgressBar()
            {
                CheckCancelKey();
                if (!IsVisible)
                    return;

                var filled = _value * Width / _maximum;
                Console.Write($"\r[{new string('#', filled)}{new string('.', Width - filled)}] {_value * 100 / _maximum,3}%");
                IsShown = true;
            }

            public void Stop()
            {
                Clear();
            }

            /// <summary>Removes the bar from the current console line.</summary>
            internal void Clear()
            {
                if (!IsShown)
                    return;
                Console.Write("\r" + new string(' ', Width + 8) + "\r");
                IsShown = false;
            }

            private void CheckCancelKey()
            {
                try
                {
                    while (!Console.IsInputRedirected && Console.KeyAvailable)
                    {
                        if (Console.ReadKey(true).Key == ConsoleKey.Escape)
                            IsCanceled = true;
                    }
                }
                catch (InvalidOperationException)
                {
                    // no console input
                }
            }
        }

        public static bool NoQuery { get; set; }
        public static bool NoProgressBar { get; set; }
        public static bool NoColor { get; set; }
        public static bool ShowTraceLog { get; set; }
        public static bool ShowTraceTime { get; set; }

        public static LogFile Log { get; } = new LogFile();
        public static LogFile TraceLog { get; } = new LogFile();
        public static ProgressBarView ProgressBar { get; } = new ProgressBarView();

        public static void Write(string text)
        {
            ProgressBar.Clear();
            Console.Write(text);
            Log.Write(text);
        }

        public static void WriteLine() => WriteLine("");

        public static void WriteLine(string text) => Write(text + Environment.NewLine);

        public static void WriteLine(string text, ConsoleColor color)
        {
            if (NoColor || Console.IsOutputRedirected)
            {
                WriteLine(text);
                return;
            }

            var old = Console.ForegroundColor;
            Console.ForegroundColor = color;
            try
            {
                Write(text);
            }
            finally
            {
                Console.ForegroundColor = old;
            }

            WriteLine();
        }

        public static void WriteLines(IEnumerable<string> lines)
        {
            foreach (var line in lines)
                WriteLine(line);
        }

        public static void WriteErrorMessage(string message)
        {
            WriteLine("Error: " + message, ConsoleColor.Red);
        }

        public static void WriteWarningMessage(string message)
        {
            WriteLine("Warning: " + message, ConsoleColor.Yellow);
        }

        /// <summary>
        /// Asks the user; the answer is "" (cancel) when nothing is entered, at the end of input,
        /// and always with -noquery.
        /// </summary>
        public static string Query(string prompt)
        {
            Write(prompt + ": ");
            if (NoQuery)
            {
                WriteLine();
                return "";
            }

            var answer = Console.ReadLine() ?? "";
            Log.Write(answer + Environment.NewLine);
            return answer.Trim();
        }

        /// <summary>
        /// Dump of memory: 16 bytes a line after the address, in units of 1, 2 or 4 bytes in the given
        /// byte order.
        /// </summary>
        public static void ViewMemory(uint start, byte[] data, uint unitBytes, bool bigEndian)
        {
            var unit = (int)Math.Max(1, unitBytes);
            for (var offset = 0; offset < data.Length; offset += 16)
            {
                var line = new StringBuilder($"{start + (uint)offset:X8}:");
                for (var i = offset; i < Math.Min(offset + 16, data.Length); i += unit)
                {
                    ulong value = 0;
                    for (var b = 0; b < unit && i + b < data.Length; b++)
                    {
                        var shift = bigEndian ? (unit - 1 - b) * 8 : b * 8;
                        value |= (ulong)data[i + b] << shift;
                    }

                    line.Append(' ').Append(value.ToString("X" + unit * 2));
                }

                WriteLine(line.ToString());
            }
        }

        /// <summary>Driver traffic: to the trace log file, and to the screen with -showtrace.</summary>
        public static void CommunicationLogWrite(string text)
        {
            TraceLog.Write(text);
            if (ShowTraceLog)
                Write(text);
        }
    }
}
