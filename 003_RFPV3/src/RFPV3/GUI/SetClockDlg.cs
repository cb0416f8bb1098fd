/*
 * Asks for the device's input clock, keeping Clock in Hz while the box shows MHz with six
 * decimals. Load fills the box from Clock, so callers set Clock before showing the dialog. OK
 * parses the box and checks it against the device's clock limits from ProjectData, and only then
 * writes Clock and closes with OK. Any rejection shows an error and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaTor.FlashProgrammer.Common;
using RFPV3.GUI;

namespace RFPV3
{
    /// <summary>
    /// Asks for the input clock when the device needs one (Flash.ConnectQuery). Clock is in Hz
    /// (what RFP_SetupClock takes); the box shows it in MHz like the connect option tab, and OK
    /// accepts only a number inside the device's osc_min..osc_max (kHz, RFP_ClockInfo).
    /// </summary>
    public class SetClockDlg : Form
    {
        private Label labelFrequency;
        private TextBox textBoxFrequency;
        private Label labelMHz;
        private Button buttonOK;
        private Button buttonCancel;

        public uint Clock { get; set; }

        public SetClockDlg()
        {
            this.labelFrequency = new Label { Text = "Input clock frequency:", Location = new Point(12, 15), AutoSize = true };
            this.textBoxFrequency = new TextBox { Name = "textBoxFrequency", Location = new Point(150, 12), Size = new Size(100, 20) };
            this.labelMHz = new Label { Text = "MHz", Location = new Point(256, 15), AutoSize = true };
            this.buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(116, 48), Size = new Size(75, 23) };
            this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(206, 48), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.Controls.AddRange(new Control[] { this.labelFrequency, this.textBoxFrequency, this.labelMHz, this.buttonOK, this.buttonCancel });
            this.Text = "Set Clock";
            this.ClientSize = new Size(300, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            // For example, Clock 8000000 shows as 8.000000. The current culture picks the decimal
            // separator, the same culture TryParse uses in buttonOK_Click.
            this.Load += (s, e) => this.textBoxFrequency.Text = ((double)this.Clock / 1_000_000).ToString("F6");
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            double value;
            // The upper limit, uint.MaxValue / 1,000,000 (about 4294.967 MHz), keeps value *
            // 1,000,000 inside the uint range for the cast below.
            if (!double.TryParse(this.textBoxFrequency.Text, out value) || value < 0 || value > uint.MaxValue / 1_000_000.0)
            {
                MainForm.Instance.DisplayErrorDialog(ErrorMessageType.InvalidClock, "");
                return;
            }
            // Rounding instead of truncating keeps an entry such as 12.5 at exactly 12500000 Hz
            // despite floating-point error.
            uint clock = (uint)Math.Round(value * 1_000_000);
            RFP_ClockInfo info = ProjectData.Instance.DeviceInfo.ClockInfo;
            // osc_min and osc_max are in kHz, so they are multiplied by 1000 to compare in Hz. The
            // error text divides them by 1000 to show MHz, so osc_min 1000 shows as 1.000000.
            if (clock > info.osc_max * 1000 || clock < info.osc_min * 1000)
            {
                MainForm.Instance.DisplayErrorDialog(ErrorMessageType.InvalidClockRange,
                    (info.osc_min / 1_000.0).ToString("F6") + " - " + (info.osc_max / 1_000.0).ToString("F6"));
                return;
            }
            this.Clock = clock;
            // Assigning DialogResult is what closes the modal dialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
