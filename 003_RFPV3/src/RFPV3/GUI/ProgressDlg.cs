/*
 * Shows one reused, non-blocking progress window for a flash run. Instance returns the live
 * dialog, or builds a new one after the old one is disposed. Start resets the dialog and shows it,
 * and UpdateProgress moves the bar and may change the text and the Abort button. Clicking Abort
 * only sets IsAborting, so the run has to read that flag to stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    /// <summary>
    /// Progress of a flash run: percent, the current text and an Abort button. The callbacks of the
    /// native library poll IsAborting.
    /// </summary>
    public class ProgressDlg : Form
    {
        private static ProgressDlg _instance;

        public static ProgressDlg Instance
        {
            get
            {
                // A modeless form shown with Show is disposed when it is closed. The IsDisposed
                // test therefore gives the next caller a fresh dialog instead of a dead one.
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new ProgressDlg();
                }
                return _instance;
            }
        }

        /// <summary>Set by the Abort button; read by every callback of the library.</summary>
        public bool IsAborting { get; set; }

        private readonly ProgressBar progressBar;
        private readonly Label labelText;
        private readonly Label labelPercent;
        private readonly Button buttonAbort;

        public ProgressDlg()
        {
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);

            labelText = new Label { Location = new Point(12, 10), Size = new Size(336, 20) };
            progressBar = new ProgressBar { Location = new Point(12, 36), Size = new Size(280, 20), Minimum = 0, Maximum = 100 };
            labelPercent = new Label { Location = new Point(300, 38), Size = new Size(48, 20), Text = "0%" };
            buttonAbort = new Button { Location = new Point(273, 72), Size = new Size(75, 25), Text = "Abort" };
            // The button is greyed at once so it cannot be clicked again, and it stays greyed
            // because UpdateProgress checks IsAborting before enabling it.
            buttonAbort.Click += (s, e) =>
            {
                IsAborting = true;
                buttonAbort.Enabled = false;
            };
            Controls.AddRange(new Control[] { labelText, progressBar, labelPercent, buttonAbort });
        }

        /// <summary>Shows the dialog (not modal) for a new run.</summary>
        public void Start(IWin32Window owner)
        {
            buttonAbort.Enabled = false;
            labelText.Text = "";
            UpdateProgress(0, null);
            if (!Visible)
            {
                Show(owner);
            }
        }

        public void UpdateProgress(int percent, ProgressInfo info)
        {
            // The bounds 0 and 100 match the bar's Minimum and Maximum, and ProgressBar.Value
            // throws for a value outside them.
            percent = Utility.Clamp(percent, 0, 100);
            progressBar.Value = percent;
            labelPercent.Text = percent + "%";
            // An empty ProgressText or ProgressAbort leaves the current label or button state as
            // it is, so one ProgressInfo can change one of them without the other.
            if (info != null && info.ProgressChange)
            {
                if (!string.IsNullOrEmpty(info.ProgressText))
                {
                    labelText.Text = info.ProgressText;
                }
                if (!string.IsNullOrEmpty(info.ProgressAbort))
                {
                    buttonAbort.Enabled = info.ProgressAbort == "Yes" && !IsAborting;
                }
            }
        }
    }
}
