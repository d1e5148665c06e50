/*
 * Edits one note and saves its text, due day, the user it is for, and an optional account,
 * reservation and quote. The reservation and quote are picked through static events that the host
 * window handles, and they are written into the note as soon as they are found. The other fields
 * are copied in only when Save passes its check.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// One note or reminder: its text, the day it is due, the user it is for, and the reservation, account and
    /// quote it is about, each found and opened through the host window (the static events). Save keeps it.
    /// </summary>
    public class SulNoteForm : FormTemplate
    {
        /// <summary>
        /// Each event is static, so one host handler serves every note form; with no handler
        /// attached, the matching Find or Open button does nothing.
        /// </summary>
        public delegate int GetReservationIDFromSearch();
        public static event GetReservationIDFromSearch getReservationIDFromSearch;
        public delegate void OpenResForm(int reservationID);
        public static event OpenResForm openResForm;
        public delegate void OpenDebtorDetailForm(int accountID);
        public static event OpenDebtorDetailForm openDebtorDetailForm;
        public delegate int OpenQuotesForm(bool pAddNote);
        public static event OpenQuotesForm openQuotesForm;
        public delegate void OpenQuoteForm(int pQuoteID);
        public static event OpenQuoteForm openQuoteForm;

        private SdlNote mNote;
        private TextBox DescriptionTextBox;
        private DateTimePicker DuePicker;
        private ComboBox UserComboBox;
        private ComboBox AccountComboBox;
        private Label ReservationLabel;
        private Label QuoteLabel;
        private SdlUser[] mUsers;
        private AccountsStruct[] mAccounts;

        public SulNoteForm(SdlNote pNote)
        {
            mNote = pNote;
            InitializeComponent();
            DescriptionTextBox.Text = pNote.Description ?? "";
            // An unset date such as DateTime.MinValue lies below the picker's lowest allowed
            // value, so today is shown instead.
            DuePicker.Value = pNote.DueDate.Year > 1753 ? pNote.DueDate : DateTime.Today;
            // Inactive users are left out unless the note is already for them, so an existing
            // assignment still shows.
            mUsers = (SdlCache.Users ?? new System.Collections.Generic.List<SdlUser>()).Where(u => u.IsActive || u.UserID == pNote.UserID).ToArray();
            UserComboBox.Items.AddRange(mUsers.Select(u => (object)SdlCache.DisplayName(u)).ToArray());
            // If the note's user is not in the list, FindIndex gives -1 and nothing is selected;
            // Save then uses the active user.
            UserComboBox.SelectedIndex = Array.FindIndex(mUsers, u => u.UserID == pNote.UserID);
            mAccounts = (SdlCache.Accounts ?? new System.Collections.Generic.List<AccountsStruct>()).Where(a => a.mIsActive || a.mAccountID == pNote.AccountID).ToArray();
            AccountComboBox.Items.Add("");
            AccountComboBox.Items.AddRange(mAccounts.Select(a => (object)a.mName).ToArray());
            // A blank first item stands for no account, so the combo index is the array index plus
            // one. The account at mAccounts[2] sits at index 3, and a missing account (-1) lands
            // on the blank.
            AccountComboBox.SelectedIndex = Array.FindIndex(mAccounts, a => a.mAccountID == pNote.AccountID) + 1;
            showLinks();
        }

        private void InitializeComponent()
        {
            Text = mNote.NoteID > 0 ? "Note" : "New note";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 330);
            DescriptionTextBox = new TextBox();
            DescriptionTextBox.Multiline = true;
            DescriptionTextBox.ScrollBars = ScrollBars.Vertical;
            DuePicker = new DateTimePicker();
            DuePicker.Format = DateTimePickerFormat.Short;
            UserComboBox = new ComboBox();
            UserComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AccountComboBox = new ComboBox();
            AccountComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ReservationLabel = new Label();
            QuoteLabel = new Label();
            string[] labels = { "Note", "Due", "For", "Reservation", "Account", "Quote" };
            int[] tops = { 12, 120, 152, 186, 220, 254 };
            for (int i = 0; i < labels.Length; i++)
            {
                Label l = new Label();
                l.Text = labels[i];
                l.SetBounds(12, tops[i] + 3, 85, 20);
                Controls.Add(l);
            }
            DescriptionTextBox.SetBounds(100, 12, 348, 96);
            DuePicker.SetBounds(100, 120, 130, 22);
            UserComboBox.SetBounds(100, 152, 200, 22);
            ReservationLabel.SetBounds(100, 189, 190, 20);
            AccountComboBox.SetBounds(100, 220, 190, 22);
            QuoteLabel.SetBounds(100, 257, 190, 20);
            Controls.AddRange(new Control[] { DescriptionTextBox, DuePicker, UserComboBox, ReservationLabel, AccountComboBox, QuoteLabel });
            addButton("Find...", 296, 186, delegate
            {
                int id = getReservationIDFromSearch != null ? getReservationIDFromSearch() : -1;
                if (id > 0) mNote.ReservationID = id;
                showLinks();
            });
            addButton("Open", 374, 186, delegate { if (mNote.ReservationID > 0 && openResForm != null) openResForm(mNote.ReservationID); });
            addButton("Open", 374, 220, delegate { int id = selectedAccountID(); if (id > 0 && openDebtorDetailForm != null) openDebtorDetailForm(id); });
            addButton("Find...", 296, 254, delegate
            {
                int id = openQuotesForm != null ? openQuotesForm(true) : -1;
                if (id > 0) mNote.QuoteID = id;
                showLinks();
            });
            addButton("Open", 374, 254, delegate { if (mNote.QuoteID > 0 && openQuoteForm != null) openQuoteForm(mNote.QuoteID); });
            AcceptButton = addButton("Save", 292, 294, new EventHandler(SaveButton_Click));
            CancelButton = addButton("Cancel", 374, 294, delegate { DialogResult = DialogResult.Cancel; });
        }

        private Button addButton(string pText, int pLeft, int pTop, EventHandler pClick)
        {
            Button b = new Button();
            b.Text = pText;
            b.SetBounds(pLeft, pTop, 74, 26);
            b.Click += pClick;
            Controls.Add(b);
            return b;
        }

        private void showLinks()
        {
            // The guest's name is fetched from the server each time the links are shown.
            ReservationLabel.Text = mNote.ReservationID > 0 ? "Folio " + mNote.ReservationID + " " + SdlDB.DBServer.GetGuestName(mNote.ReservationID) : "(none)";
            QuoteLabel.Text = mNote.QuoteID > 0 ? "Quote " + mNote.QuoteID : "(none)";
        }

        private int selectedAccountID()
        {
            // Index 0 (the blank item) and no selection both give -1.
            return AccountComboBox.SelectedIndex > 0 ? mAccounts[AccountComboBox.SelectedIndex - 1].mAccountID : -1;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // A note with only spaces is refused, and the form stays open.
            if (DescriptionTextBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Type the note.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            mNote.Description = DescriptionTextBox.Text.Trim();
            mNote.DueDate = DuePicker.Value.Date;
            mNote.UserID = UserComboBox.SelectedIndex >= 0 ? mUsers[UserComboBox.SelectedIndex].UserID : SdlCache.ActiveUserID;
            mNote.AccountID = selectedAccountID();
            SdlDB.DBServer.SaveNote(ref mNote, SdlCache.ActiveUserID);
            DialogResult = DialogResult.OK;
        }
    }
}
