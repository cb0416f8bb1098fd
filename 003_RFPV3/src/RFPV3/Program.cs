/*
 * Starts the program by checking the licence first, and a key file may be installed at that point.
 * Run then parses the command line, loads the device list stored next to the executable and the
 * stored file password, and applies the requested culture. From there control goes either to
 * RunSilent, which loads the project, applies command-line overrides and runs the operations
 * without Application.Run, or to the windowed MainForm under Application.Run. Failures found
 * before that split return exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using RFPV3.GUI;

[assembly: InternalsVisibleTo("RFPV3Tests")]

namespace RFPV3
{
    internal static class Program
    {
        /// <summary>
        /// The licence check first; everything after it is in Run.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (!License.CheckKey())
            {
                // The raw arguments are scanned here because CUI has not parsed them yet. A
                // /console or /silent run gets no key dialog and exits with 1.
                bool console = args.Any(a => a.Equals("/console", StringComparison.OrdinalIgnoreCase) || a.Equals("/silent", StringComparison.OrdinalIgnoreCase));
                if (console)
                {
                    Console.WriteLine("Error: no licence key is installed. Start RFPV3 without /console or /silent to install a key file.");
                    return 1;
                }
                if (!ActivateLicense())
                {
                    return 1;
                }
            }
            return Run(args);
        }

        /// <summary>
        /// Lets the user pick key files until one is valid; false when the user gives up.
        /// </summary>
        private static bool ActivateLicense()
        {
            // Visual styles are enabled here because this dialog runs before Run, which enables
            // them only on its windowed path.
            Application.EnableVisualStyles();
            MessageBox.Show("No licence key is installed. Select the key file.", "RFPV3", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Cancelling the file dialog is the only way out other than a valid key. An invalid
            // file shows an error and the picker opens again.
            while (true)
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    dialog.Title = "Select the licence key file";
                    dialog.Filter = "All files (*.*)|*.*";
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    if (License.ActivateKey(dialog.FileName))
                    {
                        return true;
                    }
                }
                MessageBox.Show("The file is not a valid licence key.", "RFPV3", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Everything after the licence check: the command line, the device list, the file
        /// password, the language, then the console/silent run or the window. Returns the exit
        /// code (0 only when a console run ends "OK").
        /// </summary>
        internal static int Run(string[] args)
        {
            CUI cui = CUI.Instance;
            if (!cui.CommandLinAnalyze(args))
            {
                Console.WriteLine("Error: invalid command line: " + string.Join(" ", args));
                return 1;
            }

            // Devices.xml is looked up in the executable's folder, not the working directory, so
            // starting the program from another folder still finds it.
            string deviceList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Devices.xml");
            if (!DeviceListFile.Instance.LoadFile(deviceList))
            {
                Console.WriteLine("Error: the device list cannot be loaded: " + deviceList);
                return 1;
            }

            FilePassword.LoadPasswordFromLocalMachine();

            // LangCode is used as a Windows culture identifier (LCID), and zero keeps the system
            // culture. It is set on this thread before any form is built, so resource lookups and
            // number parsing follow it.
            if (cui.LangCode != 0)
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo((int)cui.LangCode);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo((int)cui.LangCode);
            }

            if (cui.IsConsoleMode && !cui.IsSilentMode)
            {
                // /console without a project (CUI turns silent mode off then).
                Console.WriteLine("Error: a project file (.rpj) is required.");
                return 1;
            }
            // MainForm(false) is never handed to Application.Run, so no message loop runs for it.
            if (cui.IsSilentMode)
            {
                return RunSilent(new MainForm(false));
            }

            Application.EnableVisualStyles();
            MainForm mainForm = new MainForm();
            // The project is opened in Shown, not before Application.Run, so the window appears
            // first. Force mode starts a new project and ignores any project path.
            mainForm.Shown += (s, e) =>
            {
                if (cui.IsForceMode)
                {
                    mainForm.NewProject();
                }
                else if (cui.ProjectPath != "")
                {
                    mainForm.OpenProject(cui.ProjectPath);
                }
            };
            Application.Run(mainForm);
            // The windowed run always returns 0, whatever happened during it.
            return 0;
        }

        /// <summary>
        /// Console and silent mode: loads the project, takes the command line's files and read
        /// range, and runs the operations.
        /// </summary>
        private static int RunSilent(MainForm mainForm)
        {
            CUI cui = CUI.Instance;
            // The project data is initialized and its file path recorded before the XML load fills
            // it. The device information is read only after the project has loaded.
            ProjectData.Instance.Initialize();
            ProjectData.Instance.ProjectFile = cui.ProjectPath;
            XML.LoadResult result = XML.Instance.LoadProjectFile(cui.ProjectPath);
            if (result != XML.LoadResult.OK)
            {
                mainForm.MessageUpdate("Error: the project file cannot be loaded (" + result + "): " + cui.ProjectPath, Constants.MessageMode.Error);
                return 1;
            }
            if (!Flash.Instance.LoadDeviceInfo())
            {
                mainForm.MessageUpdate(Flash.Instance.GetLastErrorMsg() ?? "Error: the device information cannot be read.", Constants.MessageMode.Error);
                return 1;
            }

            // Program files given on the command line replace the project's.
            if (cui.ProgramPath.Any() || cui.BinaryPath.Any() || cui.UserKeys.Any())
            {
                List<ProjectData.ProgramFileInfo> files = ProjectData.Instance.OperationTab.ProgramFiles;
                // Program files get offset 0 and the type that GetProgramFileType finds. If it
                // fails, the run ends with 1 and this method prints no message.
                files.Clear();
                foreach (string path in cui.ProgramPath)
                {
                    RfpFileType type;
                    if (!Flash.Instance.GetProgramFileType(path, out type))
                    {
                        return 1;
                    }
                    files.Add(new ProjectData.ProgramFileInfo(path, 0, type));
                }
                files.AddRange(cui.BinaryPath.Select(b => new ProjectData.ProgramFileInfo(b.FilePath, b.Offset, RfpFileType.BINARY)));
                // Each UserKeys entry passes its Key as the second constructor argument, the slot
                // that binaries use for their offset, and its Value as the path.
                files.AddRange(cui.UserKeys.Select(k => new ProjectData.ProgramFileInfo(k.Value, k.Key, RfpFileType.KEY)));
            }

            // Operations named on the command line take precedence; otherwise the project's list
            // is used.
            List<Constants.OperationType> operations = cui.OperationList.Any() ? cui.OperationList : ProjectData.Instance.OperationSettingTab.ListOperation;
            if (operations.Contains(Constants.OperationType.Read_Memory))
            {
                TempData.Instance.SaveFileType = cui.ReadFileFormat;
                TempData.Instance.SaveFileName = cui.ReadOutputFile;
                TempData.Instance.MemInfoArea = Constants.AreaType.AREA_ALL;
                TempData.Instance.MemInfoStartAddr = cui.ReadAddress;
                // The end address is inclusive: ReadAddress 0x1000 with ReadSize 0x100 gives an
                // end address of 0x10FF.
                TempData.Instance.MemInfoEndAddr = cui.ReadAddress + cui.ReadSize - 1;
            }
            if (!operations.Any())
            {
                mainForm.MessageUpdate("Error: no operation is given.", Constants.MessageMode.Error);
                return 1;
            }

            if (cui.TraceLogPath != "")
            {
                Flash.Instance.EnableDriverLog(cui.TraceLogPath);
            }
            // A copy of the list is passed, so the run does not share the CUI's or the project's
            // list object.
            mainForm.StartFlashThread(new List<Constants.OperationType>(operations));
            Flash.Instance.CloseDriverLog();
            // The exit code is whatever Environment.ExitCode holds at this point; nothing in this
            // method sets it.
            return Environment.ExitCode;
        }
    }
}
