/*
 * Drives the main window as a user would: each test opens a real MainForm, calls the method behind
 * a menu command, and answers the modal dialogs it opens from WinForms timers that tick inside the
 * dialog's modal loop. Answer finds the dialog on one tick and then runs one step per tick, and
 * Drive asserts that every step ran. A watchdog timer, shared by the test instance, closes any
 * modal form that stays open for more than eight seconds and records it. Dispose turns those
 * records into a failure after the window and the TestSupport instance are released. NewProject
 * and ProgramProject build the common starting states through the dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RFPV3;
using RFPV3.GUI;
using RFPV3.GUI.PropertyGridComponent;
using Xunit;

namespace RFPV3Tests
{
    /// <summary>
    /// The main window's jobs under Xvfb: the real window and dialogs, driven through their
    /// controls; modal dialogs are driven from a timer while they are open.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// The values run 1, 4, 7 … 190 for i = 63, so none wraps in the byte cast.
        /// </summary>
        private static readonly byte[] Data = Enumerable.Range(0, 64).Select(i => (byte)(i * 3 + 1)).ToArray();
        private readonly TestSupport t = new TestSupport();
        private MainForm form;

        /// <summary>
        /// Filled by the watchdog. Dispose asserts that it is empty, so a dialog that had to be
        /// force-closed fails the test.
        /// </summary>
        private readonly List<string> unexpected = new List<string>();
        private Timer watchdog;

        /// <summary>
        /// The watchdog goes first so that no tick closes forms during teardown. The assert comes
        /// last so that all cleanup runs even when it fails.
        /// </summary>
        public void Dispose()
        {
            watchdog?.Dispose();
            form?.Close();
            form?.Dispose();
            t.Dispose();
            Assert.True(unexpected.Count == 0, string.Join("\n", unexpected));
        }

        private MainForm Window(string project = null)
        {
            // A modal dialog no step answers is noted and closed, so that a test fails instead of
            // waiting for it.
            Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            // One timer serves the instance, but each call adds another Tick handler with its own
            // seen map. A test that calls Window twice has two.
            watchdog = watchdog ?? new Timer { Interval = 1000, Enabled = true };
            watchdog.Tick += (s, e) =>
            {
                // ToList takes a snapshot, because Close changes Application.OpenForms while the
                // loop runs.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (!seen.ContainsKey(f))
                    {
                        // The first sighting only records the time. At 1 s ticks, the form is
                        // closed on roughly the ninth tick after that.
                        seen[f] = DateTime.Now;
                    }
                    else if ((DateTime.Now - seen[f]).TotalSeconds > 8)
                    {
                        // The message is the caption plus the values of the dialog's private
                        // string fields, read by reflection, to show what the dialog held.
                        unexpected.Add(f.Text + ": " + string.Join(" ", f.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(f))));
                        f.Close();
                    }
                }
            };
            form = new MainForm();
            form.Show();
            // Lets the window's Load and Shown handlers run before the test reads its controls.
            Application.DoEvents();
            if (project != null)
            {
                Assert.True(form.OpenProject(project));
            }
            return form;
        }

        /// <summary>
        /// Runs show() while the first visible form that matches is driven: one step per timer
        /// tick, so the dialog's idle updates run between steps. True when every step ran.
        /// </summary>
        private static bool Answer<T>(Action show, Func<T, bool> match, params Action<T>[] steps) where T : Form
        {
            // Counts the steps started. At the end it is compared with steps.Length.
            int step = 0;
            T dialog = null;
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that show() enters.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Once found, the dialog is kept, and later ticks do not look again. A null match
                // accepts any visible T.
                if (dialog == null)
                {
                    // Found on one tick, driven from the next: its Load has run by then.
                    dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                }
                else if (step < steps.Length)
                {
                    // step is incremented before the step runs. If a step opens a nested modal
                    // dialog, ticks arriving meanwhile do not run it again; after the last step
                    // they see step == steps.Length and do nothing.
                    steps[step++](dialog);
                }
            };
            timer.Start();
            try
            {
                show();
            }
            finally
            {
                // Disposed even when show() throws, so that this timer cannot drive a form shown
                // later.
                timer.Dispose();
            }
            // False when the dialog never appeared or closed early. For example, with three steps
            // and a dialog closed by the second, show() returns with step == 2.
            return step == steps.Length;
        }

        private static void Drive<T>(Action show, params Action<T>[] steps) where T : Form
        {
            Assert.True(Answer(show, null, steps), typeof(T).Name + " was not driven to its end");
        }

        private static TControl Find<TControl>(Control parent, string name) where TControl : Control
        {
            // Controls.Find with true searches every descendant. Single throws unless exactly one
            // control has that name.
            return (TControl)parent.Controls.Find(name, true).Single();
        }

        private static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>File - New Project for the device (RX asks for its input clock); the .rpj path.</summary>
        private string NewProject(string device)
        {
            // The second step clicks OK inside a nested Answer, because OK may open SetClockDlg,
            // which the inner timer answers. The inner result is ignored: for a device that never
            // shows SetClockDlg, it is simply false.
            Drive<CreateNewDlg>(() => form.NewProject(),
                d =>
                {
                    Find<ComboBox>(d, "comboBoxDevice").SelectedValue = device;
                    Find<TextBox>(d, "TextBoxProject").Text = device;
                    Find<TextBox>(d, "TextBoxFolder").Text = t.Dir;
                },
                d => Answer<SetClockDlg>(() => Click(d, "buttonOK"), null, c =>
                {
                    // The frequency is in MHz. The RX range the program enforces is 8 to 24, so 12
                    // is accepted.
                    Find<TextBox>(c, "textBoxFrequency").Text = "12";
                    Click(c, "buttonOK");
                }));
            // The project goes into a folder named after it, under t.Dir.
            return t.PathOf(device + "/" + device + ".rpj");
        }

        /// <summary>A new project whose operation list is Erase, Program, Verify of one HEX file.</summary>
        private void ProgramProject(string device)
        {
            Window();
            NewProject(device);
            // WriteHex returns a name that PathOf turns into a full path under t.Dir.
            string hex = t.PathOf(t.WriteHex("data.hex", 0, Data));
            // A HEX file carries its own addresses, so FileAddressDlg only needs OK.
            Drive<FileAddressDlg>(() => form.AddProgramFile(hex), d => Click(d, "buttonOK"));
            for (int i = 0; i < 3; i++)
            {
                form.checkedListBoxOperation.SetItemChecked(i, true);
            }
        }

        [Fact]
        public void NewProject_QueriesTheSimulatedDeviceAndWritesTheProject()
        {
            Window();
            string project = NewProject("RH850");

            Assert.True(File.Exists(project));
            Assert.NotEmpty(Directory.GetFiles(Path.GetDirectoryName(project), "*.fcf"));
            Assert.Equal("RH850", ProjectData.Instance.DeviceKey);
            Assert.True(ProjectData.Instance.IsLoaded);
            Assert.StartsWith("RH850 - ", form.Text);
        }

        [Fact]
        public void InvalidProjectName_ShowsTheInputError()
        {
            Window();
            string caption = null;
            // The steps fill in a blank name, expect a MessageBoxForm (matched by type name) when
            // OK is clicked, and then cancel the dialog.
            Drive<CreateNewDlg>(() => form.NewProject(),
                d =>
                {
                    Find<TextBox>(d, "TextBoxProject").Text = "  ";
                    Find<TextBox>(d, "TextBoxFolder").Text = t.Dir;
                },
                d => Assert.True(Answer<Form>(() => Click(d, "buttonOK"), f => f.GetType().Name == "MessageBoxForm", f => { caption = f.Text; f.Close(); })),
                d => Click(d, "buttonCancel"));

            Assert.Equal("Error", caption);
            // A refused name leaves no project loaded.
            Assert.False(ProjectData.Instance.IsLoaded);
        }

        [Fact]
        public void SavedSettings_ComeBackWhenTheProjectIsReopened()
        {
            Window();
            string project = NewProject("RX");
            form.checkedListBoxOperation.SetItemChecked(0, true);
            form.checkedListBoxOperation.SetItemChecked(2, true);
            form.checkBoxEraseBeforeProgram.Checked = true;
            form.comboBoxEraseOption.SelectedItem = Constants.EraseOptionType.EraseChip;
            // The endian choice is shown for the RX device.
            Assert.True(form.comboBoxEndian.Visible);
            form.comboBoxEndian.SelectedItem = Constants.EndianType.RFLG_ENDIAN_BIG;
            Assert.True(form.SaveProject());

            form.Close();
            // Called between the two windows, so the checks after reopening rely on what
            // OpenProject reads.
            TestSupport.Reset();
            Window(project);
            // CheckedItems follow list order, so items 0 and 2 come back as Erase and Verify.
            Assert.Equal(new object[] { Constants.OperationType.Erase, Constants.OperationType.Verify }, form.checkedListBoxOperation.CheckedItems.Cast<object>());
            Assert.True(form.checkBoxEraseBeforeProgram.Checked);
            Assert.Equal(Constants.EraseOptionType.EraseChip, form.comboBoxEraseOption.SelectedItem);
            Assert.Equal(Constants.EndianType.RFLG_ENDIAN_BIG, form.comboBoxEndian.SelectedItem);
        }

        [Fact]
        public void AddProgramFiles_TheBinaryAsksForItsAddress()
        {
            Window();
            NewProject("RX");
            string hex = t.PathOf(t.WriteHex("code.hex", 0, Data));
            string bin = t.PathOf("code.bin");
            File.WriteAllBytes(bin, Data);

            Drive<FileAddressDlg>(() => form.AddProgramFile(hex), d => Click(d, "buttonOK"));
            Drive<FileAddressDlg>(() => form.AddProgramFile(bin),
                d =>
                {
                    // The address label is visible for a binary file, because a binary has no
                    // addresses of its own.
                    Assert.True(Find<Label>(d, "labelAddress").Visible);
                    // The text is read as hex, giving the 0xFFFE0000 asserted below.
                    Find<TextBox>(d, "textBoxAddress").Text = "FFFE0000";
                    Click(d, "buttonOK");
                });

            List<ProjectData.ProgramFileInfo> files = ProjectData.Instance.OperationTab.ProgramFiles;
            Assert.Equal(new[] { RfpFileType.IHEX, RfpFileType.BINARY }, files.Select(f => f.FileType).ToArray());
            Assert.Equal(0xFFFE0000u, files[1].Address);
            Assert.Equal(2, form.listBoxProgramFiles.Items.Count);
        }

        [Fact]
        public void Start_RunsEraseProgramVerifyWithProgress()
        {
            ProgramProject("RA");
            bool progress = false;
            // The flag is ORed, so a progress dialog that was shown and then hidden still counts.
            ProgressDlg.Instance.VisibleChanged += (s, e) => progress |= ProgressDlg.Instance.Visible;
            form.buttonStart.PerformClick();

            string log = form.richTextBoxLog.Text;
            Assert.True(progress);
            Assert.Equal(0, Environment.ExitCode);
            // LastIndexOf takes each message's final occurrence. 0 < erase also requires some text
            // before it in the log.
            int erase = log.LastIndexOf("Erasing..."), program = log.LastIndexOf("Programming..."), verify = log.LastIndexOf("Verifying...");
            Assert.True(0 < erase && erase < program && program < verify, log);
            Assert.EndsWith("Operation completed.\n", log);
        }

        [Fact]
        public void ReadMemory_WritesTheProgrammedData()
        {
            ProgramProject("RA");
            Assert.True(form.StartProjectOperations());
            string read = t.PathOf("read.hex");

            Assert.True(form.ReadMemory(read));
            // BitConverter.ToString gives "01-04-07-0A-…". Without the dashes, the first 16 bytes
            // read "0104070A0D…", which the test expects to find in one record of the written HEX
            // file.
            Assert.Contains(BitConverter.ToString(Data, 0, 16).Replace("-", ""), File.ReadAllText(read));
        }

        [Fact]
        public void BlankCheckAndSignature_ReportInTheLog()
        {
            Window();
            NewProject("RA");
            Assert.True(form.RunOperations(Constants.OperationType.Blank_Check));
            Assert.True(form.RunOperations(Constants.OperationType.Signature));
            // The signature output must name the device reported in DeviceInfo.
            Assert.Contains(ProjectData.Instance.DeviceInfo.DeviceInfo.name, form.richTextBoxLog.Text);
        }

        [Fact]
        public void ReadFlashOptions_ShowsThemInDisplayMode()
        {
            Window();
            NewProject("RX");
            DeviceOptionProperty shown = null;
            // The show action itself asserts that ReadFlashOptions returned true. The viewer is
            // matched by its title prefix.
            Assert.True(Answer<Form>(() => Assert.True(form.ReadFlashOptions()), f => f.Text.StartsWith("Flash Options"),
                f => { shown = (DeviceOptionProperty)Find<PropertyGrid>(f, "propertyGridControl").SelectedObject; f.Close(); }));

            Assert.True(shown.IsDisplayMode);
        }

        [Fact]
        public void ReadBlockInfo_TheNotBlankBlocksGoIntoTheBlockSettings()
        {
            ProgramProject("RA");
            Assert.True(form.StartProjectOperations());
            Drive<ReadBlockInfoDlg>(() => Assert.True(form.ReadBlockInfo()),
                d => Find<CheckBox>(d, "checkBoxNotBlank").Checked = true,
                d => Click(d, "buttonOK"));

            Assert.Single(ProjectData.Instance.BlockSettingTab.ListPV);
            // The block settings receive exactly the list of not-blank blocks.
            Assert.Equal(TempData.Instance.BlockInfoNotBlank, ProjectData.Instance.BlockSettingTab.ListPV);
        }

        [Fact]
        public void FilePassword_IsSavedOnThisMachine()
        {
            Window();
            // One step per tick: tick the save box, type the password, press OK.
            Drive<FilePasswordDlg>(() => form.SetFilePassword(),
                d => Find<CheckBox>(d, "checkBoxSavePassword").Checked = true,
                d => Find<TextBox>(d, "textBoxPassword").Text = "secret",
                d => Click(d, "buttonOK"));
            Assert.True(FilePassword.HasPassword());

            // Saving switched off clears it again.
            Drive<FilePasswordDlg>(() => form.SetFilePassword(),
                d => Find<CheckBox>(d, "checkBoxSavePassword").Checked = false,
                d => Click(d, "buttonOK"));
            Assert.False(FilePassword.HasPassword());
        }
    }
}
