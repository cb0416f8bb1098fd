// MainForm: Instance, the constructor, MessageUpdate, the message boxes and StartFlashThread.
// The layout (MainForm.Designer.cs) and the pages (MainForm.Pages.cs) hold the rest.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set by every constructor call, so Instance returns the most recently constructed form,
        /// or null before any has been built.
        /// </summary>
        private static MainForm _instance;
        /// <summary>
        /// Static, so console and log-file writes from the UI thread and the worker thread are
        /// serialized and one message's line is never interleaved with another's.
        /// </summary>
        private static readonly object _messageLock = new object();

        public static MainForm Instance
        {
            get { return _instance; }
        }

        public MainForm() : this(true)
        {
        }

        /// <summary>
        /// Without a window (console and silent mode) only the messages and the flash thread are
        /// used, and no control is created.
        /// </summary>
        internal MainForm(bool withWindow)
        {
            // Assigned even without a window, so callers reaching MainForm.Instance in console or
            // silent mode still find this form for messages and the flash thread.
            _instance = this;
            if (withWindow)
            {
                InitializeComponent();
            }
        }

        private bool IsSilent
        {
            // richTextBoxLog stays null when InitializeComponent never ran, so a windowless form
            // counts as silent even when silent mode is off.
            get { return CUI.Instance.IsSilentMode || richTextBoxLog == null; }
        }

        /// <summary>
        /// Adds a message to the log: the window's log, stdout in console mode and the /log file.
        /// Called from the worker thread too.
        /// </summary>
        public void MessageUpdate(string message, Constants.MessageMode mode)
        {
            // A null message produces no output at all, while an empty string is still written as
            // a blank line.
            if (message == null)
            {
                return;
            }
            // Only the console and file writes are under the lock; the text box part below is
            // serialized by running on the UI thread instead.
            lock (_messageLock)
            {
                if (CUI.Instance.IsConsoleMode)
                {
                    Console.WriteLine(message);
                }
                if (!string.IsNullOrEmpty(CUI.Instance.LogfilePath))
                {
                    // The file is opened and closed once per message, and each message ends with
                    // CRLF in the encoding CUI supplies.
                    File.AppendAllText(CUI.Instance.LogfilePath, message + "\r\n", CUI.Instance.LogEncoding);
                }
            }
            if (richTextBoxLog != null && !richTextBoxLog.IsDisposed)
            {
                if (richTextBoxLog.InvokeRequired)
                {
                    // BeginInvoke does not wait, so a worker thread that logs keeps running
                    // instead of blocking until the UI thread is free.
                    richTextBoxLog.BeginInvoke(new Action(() => AppendLog(message, mode)));
                }
                else
                {
                    AppendLog(message, mode);
                }
            }
        }

        private void AppendLog(string message, Constants.MessageMode mode)
        {
            Color color = SystemColors.WindowText;
            // Normal and any other mode keep the default window text color.
            switch (mode)
            {
                case Constants.MessageMode.Success: color = Color.Blue; break;
                case Constants.MessageMode.Error: color = Color.Red; break;
                case Constants.MessageMode.Warn: color = Color.DarkOrange; break;
            }
            // Moving the caret to the end with an empty selection makes SelectionColor apply only
            // to the text appended next.
            richTextBoxLog.SelectionStart = richTextBoxLog.TextLength;
            richTextBoxLog.SelectionLength = 0;
            richTextBoxLog.SelectionColor = color;
            // CRLF is turned into a single "\n" so inner line breaks match the "\n" that ends each
            // appended message.
            richTextBoxLog.AppendText(message.Replace("\r\n", "\n") + "\n");
            richTextBoxLog.ScrollToCaret();
        }

        private DialogResult ShowMessage(LocalizeMessage.DialogMessageInfo info, MessageBoxButtons buttons, MessageBoxIcon icon, Constants.MessageMode mode)
        {
            if (IsSilent)
            {
                // No box without a window: the message goes to the log and the default answer is taken.
                MessageUpdate(info.Title + ": " + info.Message, mode);
                // In silent mode a YesNo confirmation is answered Yes, and every OK box returns
                // OK.
                return buttons == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
            }
            if (InvokeRequired)
            {
                // Invoke rather than BeginInvoke is used because the caller needs the
                // DialogResult, so a worker thread waits here until the box is closed.
                return (DialogResult)Invoke(new Func<DialogResult>(() => MessageBox.Show(this, info.Message, info.Title, buttons, icon)));
            }
            return MessageBox.Show(this, info.Message, info.Title, buttons, icon);
        }

        public void DisplayErrorDialog(ErrorMessageType type, string additionalMessage)
        {
            ShowMessage(LocalizeMessage.GetMessage(type, additionalMessage), MessageBoxButtons.OK, MessageBoxIcon.Error, Constants.MessageMode.Error);
        }

        public void DisplayErrorDialog(Exception ex, ErrorMessageType type)
        {
            // Only the exception's Message text is passed on as the additional message.
            DisplayErrorDialog(type, ex.Message);
        }

        public void DisplayWarningDialog(WarningMessageType type, string additionalMessage)
        {
            ShowMessage(LocalizeMessage.GetMessage(type, additionalMessage, false), MessageBoxButtons.OK, MessageBoxIcon.Warning, Constants.MessageMode.Warn);
        }

        public DialogResult DisplayConfirmationDialog(ConfirmationMessageType type, bool japanese)
        {
            return ShowMessage(LocalizeMessage.GetMessage(type, ""), MessageBoxButtons.YesNo, MessageBoxIcon.Question, Constants.MessageMode.Normal);
        }

        /// <summary>
        /// Runs the operations on a BackgroundWorker (Flash.WorkThread) with the progress dialog and
        /// returns when the run is over. Environment.ExitCode is 0 only when the run says "OK".
        /// </summary>
        public void StartFlashThread(List<Constants.OperationType> operations)
        {
            bool silent = IsSilent;
            bool done = false;
            ProgressDlg progressDlg = ProgressDlg.Instance;
            // Cleared before each run so an abort request from an earlier run is not still set for
            // this one.
            progressDlg.IsAborting = false;

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += Flash.Instance.WorkThread;
            worker.ProgressChanged += (s, e) =>
            {
                // silent was read once at the start, so progress is never shown for a run that
                // began windowless.
                if (!silent)
                {
                    progressDlg.UpdateProgress(e.ProgressPercentage, e.UserState as ProgressInfo);
                }
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (e.Error != null)
                {
                    MessageUpdate(e.Error.Message, Constants.MessageMode.Error);
                }
                // An error never counts as a cancel or an OK: a thrown exception logs its message
                // above and then falls through to "Operation failed." with ExitCode 1. A null
                // result or any string other than "OK" fails the same way.
                if (e.Error == null && e.Cancelled)
                {
                    MessageUpdate("Operation aborted.", Constants.MessageMode.Warn);
                    Environment.ExitCode = 1;
                }
                else if (e.Error == null && (e.Result as string) == "OK")
                {
                    MessageUpdate("Operation completed.", Constants.MessageMode.Success);
                    Environment.ExitCode = 0;
                }
                else
                {
                    MessageUpdate("Operation failed.", Constants.MessageMode.Error);
                    Environment.ExitCode = 1;
                }
                done = true;
            };

            // The worker reports to the window's thread in GUI mode, and to the thread pool when
            // there is no window (nothing pumps messages there).
            SynchronizationContext previous = SynchronizationContext.Current;
            // BackgroundWorker takes the current SynchronizationContext when RunWorkerAsync
            // starts, so it is swapped only around that call and restored in the finally block.
            SynchronizationContext.SetSynchronizationContext(silent ? new SynchronizationContext() : new WindowsFormsSynchronizationContext());
            try
            {
                worker.RunWorkerAsync(operations);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            if (!silent)
            {
                progressDlg.Start(this);
            }
            // In GUI mode DoEvents lets the posted ProgressChanged and RunWorkerCompleted
            // callbacks run on this thread; without it, done would never turn true. In silent mode
            // they run on pool threads and the loop only sleeps.
            while (!done)
            {
                if (!silent)
                {
                    Application.DoEvents();
                }
                Thread.Sleep(10);
            }
            if (!silent)
            {
                // The dialog is hidden only after RunWorkerCompleted has logged the outcome and
                // set the exit code.
                progressDlg.Hide();
            }
        }
    }
}
