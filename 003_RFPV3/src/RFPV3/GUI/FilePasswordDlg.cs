/*
 * Shows a dialog that either sets whether a file password is kept on this machine (Setting mode)
 * or just takes one from the user (Input mode). On Load it reads the permission and saved-password
 * state from FilePassword. After that, each event handler changes a flag or a control and then
 * calls updateGUI, which rebuilds every Enabled and Checked state from those flags. A saved
 * password is never loaded into the box. Instead an eight-character mask stands in for it, written
 * through InternalSetTextBoxPassword so that TextChanged does not take it for typing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RFPV3.GUI
{
    public partial class FilePasswordDlg : TestableForm
    {
        /// <summary>
        /// Setting shows the save checkbox and saves to the local machine on OK. Input only hands
        /// the typed text to FilePassword.
        /// </summary>
        internal enum DialogMode
        {
            Setting = 0,
            Input,
        }

        private DialogMode mode;

        private bool hasPermission;
        private bool hasSavedPassword;
        /// <summary>
        /// Set only while InternalSetTextBoxPassword writes the box, so textBoxPassword_TextChanged
        /// can tell code changes from typing.
        /// </summary>
        private bool internalTextChange;
        private string displayPasswordString;

        internal FilePasswordDlg(DialogMode mode)
        {
            this.InitializeComponent();
            this.Icon = AppInfo.GetIconResource();
            this.mode = mode;
        }

        private void FilePasswordDlg_Load(object sender, EventArgs e)
        {
            hasPermission = FilePassword.HasPermission();
            hasSavedPassword = FilePassword.HasPassword();
            displayPasswordString = new string(textBoxPassword.PasswordChar, 8);

            if (mode == DialogMode.Setting)
            {
                checkBoxSavePassword.Visible = true;
                labelPermission.Visible = (hasPermission == false);
            }
            else
            {
                checkBoxSavePassword.Visible = false;
                labelPermission.Visible = false;
            }

            updateGUI();
        }

        private void updateGUI()
        {
            if (mode == DialogMode.Setting)
            {
                // With a saved password, show-password stays off and disabled so the mask can't be
                // revealed. OK stays disabled until the user types or unchecks, which clears
                // hasSavedPassword.
                if (hasSavedPassword)
                {
                    this.checkBoxSavePassword.Checked = true;
                    this.checkBoxSavePassword.Enabled = true;
                    this.checkBoxShowPassword.Checked = false;
                    this.checkBoxShowPassword.Enabled = false;
                    this.textBoxPassword.Enabled = true;
                    this.InternalSetTextBoxPassword(displayPasswordString);
                    this.buttonOK.Enabled = false;

                }
                else
                {
                    this.checkBoxSavePassword.Enabled = true;
                    // Example: save checked and box empty gives OK disabled. Save unchecked gives
                    // OK enabled, which clears the stored password.
                    this.checkBoxShowPassword.Enabled = this.checkBoxSavePassword.Checked;
                    this.textBoxPassword.Enabled = this.checkBoxSavePassword.Checked;
                    this.buttonOK.Enabled = (!this.checkBoxSavePassword.Checked)
                                                        || (!string.IsNullOrEmpty(this.textBoxPassword.Text));

                }

                // Without permission, this overrides both branches above and locks every input,
                // including OK.
                if (hasPermission == false)
                {
                    this.checkBoxSavePassword.Enabled = false;
                    this.checkBoxShowPassword.Enabled = false;
                    this.textBoxPassword.Enabled = false;
                    this.buttonOK.Enabled = false;
                }

            }
            else
            {
                // Input mode needs non-empty text before OK can be pressed.
                this.buttonOK.Enabled = (!string.IsNullOrEmpty(this.textBoxPassword.Text));
            }

            // Runs in both modes. In Input mode the show checkbox alone decides masking.
            this.textBoxPassword.UseSystemPasswordChar = (this.checkBoxShowPassword.Checked == false);

        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The OK button's DialogResult is OK, so the form closes with that result after this
            // handler.
            if (this.mode == DialogMode.Setting)
            {
                // 設定モード
                if (this.checkBoxSavePassword.Checked == true)
                {
                    FilePassword.SetPassword(this.textBoxPassword.Text);
                }
                else
                {
                    FilePassword.ClearPassword();
                }

                // Runs after either branch, so both setting and clearing are written through.
                FilePassword.SavePasswordToLocalMachine();
            }
            else
            {
                // 入力モード
                FilePassword.SetPassword(this.textBoxPassword.Text);
            }
            
            // パスワード文字列にダミーの長さが表示されたままになる問題対策
            this.textBoxPassword.Text = "";
        }

        private void checkBoxShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            updateGUI();
        }

        private void checkBoxSavePassword_CheckedChanged(object sender, EventArgs e)
        {
            // Blanking the text also raises TextChanged, which clears hasSavedPassword again and
            // calls updateGUI before the call below.
            if (this.checkBoxSavePassword.Checked == false)
            {
                hasSavedPassword = false;
                this.textBoxPassword.Text = "";
                this.checkBoxShowPassword.Checked = false;
            }
            updateGUI();
        }

        private void textBoxPassword_Enter(object sender, EventArgs e)
        {
            // Focus clears the mask through the internal setter, so hasSavedPassword stays true.
            // If the user leaves without typing, textBoxPassword_Leave calls updateGUI, which
            // writes the mask back.
            if (hasSavedPassword == true)
            {
                InternalSetTextBoxPassword("");
            }
        }

        private void textBoxPassword_Leave(object sender, EventArgs e)
        {
            updateGUI();
        }

        /// <summary>
        /// TextChanged fires inside the assignment, so the flag must be set before it and reset
        /// after it.
        /// </summary>
        private void InternalSetTextBoxPassword(String value)
        {
            // 内部的に変化させたときはフラグを立て、hasSavedPasswordの判定を行わせない
            internalTextChange = true;
            textBoxPassword.Text = value;
            internalTextChange = false;
        }

        private void textBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (internalTextChange == true)
            {
                return;
            }

            hasSavedPassword = false;
            updateGUI();
        }
    }
}
