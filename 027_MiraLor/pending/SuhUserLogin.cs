// The login screen SulUtils.SuhUserLogin (shared by RES and POS; RES's issue 11 writes it for the library):
// what the POS calls, doing the work, until it comes into the library; then delete this file.
// A user logs on with the user name and password, or with the password (PIN) alone when no other active
// user has it; a wrong one is refused and the screen stays up.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    public class SuhUserLogin : UserControl
    {
        public delegate void SuhUserLoginOK(int pUserID);
        public delegate void SuhUserLoginQuit();
        public delegate void FingerLoginFunc(int pUserID);

        public static event SuhUserLoginOK callerLoginOK;
        public static event SuhUserLoginQuit callerLoginQuit;
        public static event FingerLoginFunc callerfingerLoginFunc;

        private readonly TextBox textBoxUser = new TextBox();
        private readonly TextBox textBoxPassword = new TextBox();
        private readonly Label labelMessage = new Label();
        private readonly Button buttonOK = new Button();
        private readonly Button buttonQuit = new Button();
        private int mVenueID;

        public SuhUserLogin(int pVenueID)
        {
            mVenueID = pVenueID;
            Name = "SuhUserLogin";
            Size = new Size(380, 250);
            BackColor = Color.FromArgb(26, 78, 133);
            ForeColor = Color.White;
            Font = new Font("Arial", 12F);
            Controls.Add(new Label { Text = "Log On", Location = new Point(16, 10), Size = new Size(340, 30), Font = new Font("Arial", 16F, FontStyle.Bold) });
            Controls.Add(new Label { Text = "User :", Location = new Point(16, 56), Size = new Size(130, 24) });
            Controls.Add(new Label { Text = "Password / PIN :", Location = new Point(16, 96), Size = new Size(130, 24) });
            textBoxUser.SetBounds(150, 52, 210, 28);
            textBoxUser.Name = "textBoxUser";
            textBoxPassword.SetBounds(150, 92, 210, 28);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.PasswordChar = '*';
            labelMessage.SetBounds(16, 128, 344, 48);
            labelMessage.Name = "labelMessage";
            labelMessage.ForeColor = Color.Yellow;
            buttonOK.SetBounds(150, 182, 100, 50);
            buttonOK.Name = "buttonOK";
            buttonOK.Text = "OK";
            buttonQuit.SetBounds(260, 182, 100, 50);
            buttonQuit.Name = "buttonQuit";
            buttonQuit.Text = "Quit";
            buttonOK.BackColor = buttonQuit.BackColor = Color.FromArgb(229, 229, 229);
            buttonOK.ForeColor = buttonQuit.ForeColor = Color.FromArgb(26, 78, 133);
            buttonOK.Click += (s, e) => logIn();
            buttonQuit.Click += (s, e) => { Visible = false; if (callerLoginQuit != null) callerLoginQuit(); };
            textBoxPassword.KeyPress += (s, e) => { if (e.KeyChar == (char)Keys.Return) { e.Handled = true; logIn(); } };
            Controls.AddRange(new Control[] { textBoxUser, textBoxPassword, labelMessage, buttonOK, buttonQuit });
        }

        /// <summary>
        /// Shows the login centred over pParent, in front of its other controls, with empty boxes.
        /// </summary>
        public void SuhUserLoginShow(Form pParent)
        {
            textBoxUser.Text = textBoxPassword.Text = labelMessage.Text = "";
            Location = new Point(Math.Max(0, (pParent.ClientSize.Width - Width) / 2), Math.Max(0, (pParent.ClientSize.Height - Height) / 2));
            Visible = true;
            BringToFront();
            textBoxPassword.Focus();
        }

        private void logIn()
        {
            string name = textBoxUser.Text.Trim();
            string password = textBoxPassword.Text;
            var users = (SdlCache.Users ?? Enumerable.Empty<SdlUser>().ToList()).Where(u => u.IsActive && password.Length > 0 && u.LoginPassword == password
                            && (name.Length == 0 || string.Equals((u.LoginName ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase))).ToList();
            if (users.Count != 1)
            {
                labelMessage.Text = "Incorrect user name or password.";
                textBoxPassword.Text = "";
                textBoxPassword.Focus();
                return;
            }
            SdlCache.ActiveUser = users[0];
            Visible = false;
            if (callerLoginOK != null) callerLoginOK(users[0].UserID);
        }
    }
}
