/*
 * Asks for the super password. passwordAccepted is set on each OK press, and only a match closes
 * the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Asks for the super password of the day (SdlDB.getSuperPassword) before a vendor screen opens; passwordAccepted
    /// is true only when it was typed exactly.
    /// </summary>
    public class SulSuperPassword : FormTemplate
    {
        public bool passwordAccepted = false;
        private TextBox PasswordTextBox;
        private Label MessageLabel;

        public SulSuperPassword()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Super password", 300, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ScreenData.Label(this, "Password", 12, 14, 70);
            PasswordTextBox = ScreenData.Add(this, new TextBox(), 85, 14, 200);
            PasswordTextBox.UseSystemPasswordChar = true;
            MessageLabel = ScreenData.Label(this, "", 12, 46, 276);
            MessageLabel.ForeColor = Color.Firebrick;
            AcceptButton = ScreenData.Button(this, "OK", 112, 90, OKButton_Click, 80);
            Button cancel = ScreenData.Button(this, "Cancel", 205, 90, (s, e) => Close(), 80);
            CancelButton = cancel;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // An exact, case-sensitive comparison against the password fetched on each press.
            passwordAccepted = PasswordTextBox.Text == SdlDB.getSuperPassword();
            if (!passwordAccepted)
            {
                MessageLabel.Text = "The password is not correct.";
                // Selecting the wrong entry lets the next attempt overwrite it.
                PasswordTextBox.SelectAll();
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
