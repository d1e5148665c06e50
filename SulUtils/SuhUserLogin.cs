/*
 * Checks a typed user name and password against the cached user list and hands the result to the
 * host through static events, so every panel instance reports to the same subscribers. The host
 * places the panel with SuhUserLoginShow before each use. A successful login sets the active user
 * and records the login before callerLoginOK fires, so handlers already see the new user. The
 * fingerprint path only checks that the named user has a fingerprint on record and leaves the
 * check itself to the host.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// The login panel a program shows inside its main window: a user name and password checked against the
    /// venue's users as LordaliaServer gave them to SdlCache (the name in any case, the password exactly, the
    /// user active). A good login makes the user SdlCache.ActiveUser and raises callerLoginOK; a wrong one is
    /// refused on the panel. Quit raises callerLoginQuit.
    /// </summary>
    public class SuhUserLogin : UserControl
    {
        public delegate void SuhUserLoginOK(int userID);
        public delegate void SuhUserLoginQuit();
        public delegate void FingerLoginFunc(int userID);

        public static event SuhUserLoginOK callerLoginOK;
        public static event SuhUserLoginQuit callerLoginQuit;
        /// <summary>The host's fingerprint check of the user named; the panel offers it only when a host listens.</summary>
        public static event FingerLoginFunc callerfingerLoginFunc;

        /// <summary>
        /// The venue recorded at login; a value of zero or less falls back to
        /// SdlCache.ActiveVenueID.
        /// </summary>
        private int mVenueID;
        private Label TitleLabel;
        private TextBox UserNameTextBox;
        private TextBox PasswordTextBox;
        private Label MessageLabel;
        private Button LoginButton;
        private Button QuitButton;
        private Button FingerButton;

        public SuhUserLogin(int pVenueID)
        {
            mVenueID = pVenueID;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Size = new Size(340, 200);
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Color.WhiteSmoke;
            TitleLabel = new Label();
            TitleLabel.Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);
            TitleLabel.TextAlign = ContentAlignment.MiddleCenter;
            TitleLabel.SetBounds(0, 8, 338, 24);
            Label userLabel = new Label();
            userLabel.Text = "User name";
            userLabel.SetBounds(20, 47, 90, 20);
            Label passwordLabel = new Label();
            passwordLabel.Text = "Password";
            passwordLabel.SetBounds(20, 79, 90, 20);
            UserNameTextBox = new TextBox();
            UserNameTextBox.Name = "UserNameTextBox";
            UserNameTextBox.SetBounds(115, 44, 200, 22);
            PasswordTextBox = new TextBox();
            PasswordTextBox.Name = "PasswordTextBox";
            PasswordTextBox.UseSystemPasswordChar = true;
            PasswordTextBox.SetBounds(115, 76, 200, 22);
            MessageLabel = new Label();
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            MessageLabel.SetBounds(20, 106, 300, 36);
            LoginButton = new Button();
            LoginButton.Name = "LoginButton";
            LoginButton.Text = "Log in";
            LoginButton.SetBounds(155, 150, 75, 28);
            LoginButton.Click += new EventHandler(LoginButton_Click);
            QuitButton = new Button();
            QuitButton.Name = "QuitButton";
            QuitButton.Text = "Quit";
            QuitButton.SetBounds(240, 150, 75, 28);
            QuitButton.Click += new EventHandler(QuitButton_Click);
            FingerButton = new Button();
            FingerButton.Text = "Fingerprint";
            FingerButton.SetBounds(20, 150, 90, 28);
            FingerButton.Click += new EventHandler(FingerButton_Click);
            Controls.AddRange(new Control[] { TitleLabel, userLabel, passwordLabel, UserNameTextBox, PasswordTextBox, MessageLabel, LoginButton, QuitButton, FingerButton });
            PasswordTextBox.KeyDown += new KeyEventHandler(PasswordTextBox_KeyDown);
        }

        /// <summary>Shows the panel in the middle of pParent, in front of its other controls, ready for the user name.</summary>
        public void SuhUserLoginShow(Form pParent)
        {
            TitleLabel.Text = SdlCache.GetAppName(SdlDB.CurrentApp, false) + " - " + SdlCache.ActiveVenueName;
            // Decided on each show, so a host that subscribes to callerfingerLoginFunc after
            // construction still gets the button.
            FingerButton.Visible = callerfingerLoginFunc != null;
            PasswordTextBox.Text = "";
            MessageLabel.Text = "";
            // Centres the panel in the parent's client area, clamped at 0 when the parent is
            // smaller than the panel's 340 by 200.
            Left = Math.Max(0, (pParent.ClientSize.Width - Width) / 2);
            Top = Math.Max(0, (pParent.ClientSize.Height - Height) / 2);
            // With no anchors the panel keeps its place in the middle when the parent is resized.
            Anchor = AnchorStyles.None;
            Visible = true;
            BringToFront();
            pParent.ActiveControl = UserNameTextBox;
        }

        private void PasswordTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) LoginButton_Click(sender, e);
        }

        /// <summary>The active user of that login name, or null.</summary>
        private static SdlUser findUser(string pUserName)
        {
            if (SdlCache.Users == null) return null;
            // The stored name is trimmed and compared without regard to case; if names repeat, the
            // first active match wins.
            return SdlCache.Users.FirstOrDefault(u => u.IsActive && string.Compare((u.LoginName ?? "").Trim(), pUserName, true) == 0);
        }

        private void LoginButton_Click(object sender, EventArgs e)
        {
            SdlUser user = findUser(UserNameTextBox.Text.Trim());
            // The password is compared with case after both sides are trimmed; one message covers
            // both an unknown name and a wrong password.
            if (user == null || string.Compare((user.LoginPassword ?? "").Trim(), PasswordTextBox.Text.Trim(), false) != 0)
            {
                MessageLabel.Text = "The user name or password is not correct.";
                PasswordTextBox.Text = "";
                PasswordTextBox.Focus();
                return;
            }
            MessageLabel.Text = "";
            PasswordTextBox.Text = "";
            SdlCache.ActiveUser = user;
            SdlDB.appLogin(mVenueID > 0 ? mVenueID : SdlCache.ActiveVenueID, user.UserID);
            if (callerLoginOK != null) callerLoginOK(user.UserID);
        }

        private void FingerButton_Click(object sender, EventArgs e)
        {
            SdlUser user = findUser(UserNameTextBox.Text.Trim());
            // A known user with no Fingerprint3 gets the same prompt as an unknown name.
            if (user == null || user.Fingerprint3 == null)
            {
                MessageLabel.Text = "Type the user name of a user with a fingerprint on record.";
                return;
            }
            if (callerfingerLoginFunc != null) callerfingerLoginFunc(user.UserID);
        }

        private void QuitButton_Click(object sender, EventArgs e)
        {
            if (callerLoginQuit != null) callerLoginQuit();
        }
    }
}
