/*
 * Builds its controls in code and stays open until the entered text passes the check in
 * buttonOK_Click. The size passed in sets the title, the text box's MaxLength of two hex digits
 * per byte, and the exact length the OK check demands. Cancel and closing the window leave
 * DialogResult as Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaTor.FlashProgrammer.Common;

namespace RFPV3.GUI.IDandPwdDlgComponent
{
    /// <summary>
    /// Asks for the ID code, password or key the device wants at connection (Flash.RFP_QueryProc).
    /// Value is hex text of exactly the size bytes the driver asked for; OK accepts nothing else.
    /// </summary>
    public class IDCodeAndPwdDlg : Form
    {
        public enum DlgType { ID, Code, Data, ACK_CMAC, ACK_HMAC, Common }

        /// <summary>
        /// The byte count the driver asked for; the text must hold exactly twice as many
        /// characters.
        /// </summary>
        private readonly uint _size;
        private Label labelName;
        private TextBox textBoxValue;
        private CheckBox checkBoxAutoAuthen;
        private Button buttonOK;
        private Button buttonCancel;

        public string Value
        {
            // Trimmed on read, so surrounding spaces do not count toward the length check.
            get => this.textBoxValue.Text.Trim();
            set => this.textBoxValue.Text = value;
        }

        public bool AutoAuthen
        {
            get => this.checkBoxAutoAuthen.Checked;
            set => this.checkBoxAutoAuthen.Checked = value;
        }

        public string IDName
        {
            // Replaces the label chosen from the constructor's type; the colon is added here.
            set => this.labelName.Text = value + ":";
        }

        public IDCodeAndPwdDlg(DlgType type, uint size)
        {
            _size = size;
            string name;
            switch (type)
            {
                case DlgType.ID: name = "ID Code"; break;
                case DlgType.Code: name = "Code Flash Access Password"; break;
                case DlgType.Data: name = "Data Flash Access Password"; break;
                case DlgType.ACK_CMAC: name = "RMA Key (CMAC)"; break;
                case DlgType.ACK_HMAC: name = "RMA Key (HMAC)"; break;
                // Common, and any value not listed above, gets the generic label.
                default: name = "Authentication Code"; break;
            }
            this.labelName = new Label { Name = "labelName", Text = name + ":", Location = new Point(12, 12), AutoSize = true };
            // MaxLength limits typing to 2 × size characters but not text set through Value, so
            // the OK check still tests the length both ways.
            this.textBoxValue = new TextBox { Name = "textBoxValue", Location = new Point(12, 32), Size = new Size(460, 20), MaxLength = (int)size * 2, CharacterCasing = CharacterCasing.Upper };
            this.checkBoxAutoAuthen = new CheckBox { Name = "checkBoxAutoAuthen", Text = "Save the code in the project and authenticate automatically", Location = new Point(12, 60), AutoSize = true };
            // OK has no DialogResult of its own, so a click, or Enter through AcceptButton, only
            // runs buttonOK_Click, which decides whether the form closes.
            this.buttonOK = new Button { Name = "buttonOK", Text = "OK", Location = new Point(316, 90), Size = new Size(75, 23) };
            this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(397, 90), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.Controls.AddRange(new Control[] { this.labelName, this.textBoxValue, this.checkBoxAutoAuthen, this.buttonOK, this.buttonCancel });
            this.Text = "Authentication (" + size + " bytes, hexadecimal)";
            this.ClientSize = new Size(484, 124);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string text = this.Value;
            // Example: size 16 needs exactly 32 characters, all accepted by IsHexString; 31
            // characters, or a letter outside hex, fails.
            if (text.Length != _size * 2 || !text.IsHexString())
            {
                // The error is shown and the dialog stays open with the text kept for correction.
                MainForm.Instance.DisplayErrorDialog(ErrorMessageType.INVALID_INPUT_ERROR, "");
                return;
            }
            // Setting DialogResult closes the modal form with OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
