/*
 * Edits one action for either a client or a prospect. The constructor loads it with LoadMessage or
 * LoadProspectMessage, or builds a new one for pVenueID assigned to the active user, then fills
 * the text, due date and user list. save checks the text and user, copies them back, stamps who
 * saved it and when, and sends the serialized action through the save call matching mIsProspect.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IXVIZO.Classes;
using LanteLio;

namespace IXVIZO.Forms
{
    /// <summary>
    /// One action (message) on a client or a prospect: what is to be done, by whom, and when it falls due.
    /// pMessageID -1 writes a new action for the client (or, with pIsProspect, the prospect) pVenueID.
    /// </summary>
    public class MessageForm : Back
    {
        private LanteLio.Message mMessage;
        /// <summary>
        /// Picks the load and save calls; when true, mMessage is a ProspectMessage, which the title
        /// line casts to.
        /// </summary>
        private bool mIsProspect;
        private TextBox MessageTextBox;
        private DateTimePicker MessageDateTimePicker;
        private ComboBox UserComboBox;
        private Button SaveButton, CloseButton;

        public MessageForm(int pMessageID, int pVenueID, bool pIsProspect)
        {
            InitializeComponent();
            DoubleBuffered = true;
            mIsProspect = pIsProspect;

            byte[] lMessageData;
            if (pMessageID > 0 && (pIsProspect ? LANBERIX.LoadProspectMessage(pMessageID, out lMessageData) : LANBERIX.LoadMessage(pMessageID, out lMessageData))) {
                mMessage = (LanteLio.Message)deserialize(lMessageData);
            }
            // Also reached when an ID was given but its load failed, so the form then starts a
            // blank action for pVenueID.
            if (mMessage == null) {
                mMessage = pIsProspect ? new ProspectMessage { ProspectID = pVenueID } : new LanteLio.Message { ClientID = pVenueID };
                mMessage.UserID = DBCommands.ActiveUserID;
            }

            Text = "Action - " + (pIsProspect ? LANBERIX.GetProspectName(((ProspectMessage)mMessage).ProspectID) : LANBERIX.GetClientName(mMessage.ClientID));
            MessageTextBox.Text = mMessage.MessageString;
            MessageDateTimePicker.Value = mMessage.MessageDate;
            // Lists every user and selects the one matching mMessage.UserID; if none matches,
            // nothing is selected and save refuses until one is chosen.
            foreach (User lUser in Users.mUsers) {
                ComboStruct lCombo;
                lCombo.mID = lUser.UserID;
                lCombo.mName = lUser.getDisplayName();
                UserComboBox.Items.Add(lCombo);
                if (lUser.UserID == mMessage.UserID) UserComboBox.SelectedItem = lCombo;
            }
        }

        private bool save()
        {
            if (MessageTextBox.Text.Trim().Length <= 0) {
                MessageBox.Show(this, "You must specify the Action !", "Action Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                MessageTextBox.Focus();
                return false;
            }
            if (UserComboBox.SelectedItem == null) {
                MessageBox.Show(this, "You must specify the User !", "Action Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                UserComboBox.Focus();
                return false;
            }

            mMessage.MessageString = MessageTextBox.Text.Trim();
            // Only the date is kept: a picker value of 14:30 on some day is stored as midnight of
            // that day.
            mMessage.MessageDate = MessageDateTimePicker.Value.Date;
            mMessage.UserID = ((ComboStruct)UserComboBox.SelectedItem).mID;
            // SavedUserID records who saved, while UserID is who the action is for.
            mMessage.SavedUserID = DBCommands.ActiveUserID;
            mMessage.DateSaved = DateTime.Now;

            // On failure the form stays open, so the typed text is not lost.
            if (!(mIsProspect ? LANBERIX.SaveProspectMessage(serialize(mMessage)) : LANBERIX.SaveMessage(serialize(mMessage)))) {
                MessageBox.Show(this, "The action could not be saved !", "Action Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (save()) Close();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// In the button text "&amp;&amp;" shows a single ampersand, since one &amp; would mark an
        /// access key.
        /// </summary>
        private void InitializeComponent()
        {
            MessageTextBox = new TextBox { Name = "MessageTextBox", Location = new Point(80, 12), Size = new Size(360, 90), Multiline = true, ScrollBars = ScrollBars.Vertical, BackColor = Color.LightBlue };
            MessageDateTimePicker = new DateTimePicker { Location = new Point(80, 110), Size = new Size(150, 20), Format = DateTimePickerFormat.Short };
            UserComboBox = new ComboBox { Location = new Point(290, 110), Size = new Size(150, 21), DropDownStyle = ComboBoxStyle.DropDownList };
            SaveButton = new Button { Name = "SaveButton", Text = "Save && Close", Location = new Point(254, 142), Size = new Size(100, 25), ForeColor = Color.Black, UseVisualStyleBackColor = true };
            CloseButton = new Button { Text = "Close", Location = new Point(360, 142), Size = new Size(80, 25), ForeColor = Color.Black, UseVisualStyleBackColor = true, DialogResult = DialogResult.Cancel };
            SaveButton.Click += SaveButton_Click;
            CloseButton.Click += CloseButton_Click;

            SuspendLayout();
            Controls.Add(new Label { Text = "Action :", Location = new Point(5, 15), AutoSize = true, BackColor = Color.Transparent });
            Controls.Add(new Label { Text = "Due :", Location = new Point(5, 113), AutoSize = true, BackColor = Color.Transparent });
            Controls.Add(new Label { Text = "User :", Location = new Point(245, 113), AutoSize = true, BackColor = Color.Transparent });
            Controls.AddRange(new Control[] { MessageTextBox, MessageDateTimePicker, UserComboBox, SaveButton, CloseButton });
            CancelButton = CloseButton;
            ClientSize = new Size(450, 175);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MessageForm";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
