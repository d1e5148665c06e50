/*
 * Lists quotations or waitlist entries from the server, sorted by arrival, and lets the user
 * create, edit, book or delete them, or pick one in select mode. Every change ends in loadQuotes,
 * which rebuilds the whole list from the server. An edit that returns OK, or a booking that saved
 * at least one reservation, also raises the static callerRefreshFunc event so a host can redraw.
 * The mode flags are set before the controls are built because they decide the title and which
 * buttons exist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace ShSkins
{
    /// <summary>
    /// The quotations, or the waitlist (pWaitList): each with its guest, stay and rooms. New and Open edit one
    /// (from the chart, pDate starts a new one for that day); Book turns the one chosen into reservations;
    /// Delete takes it off the list. Asked to pick one for a note (pAddNote), Select sets QuoteID and closes.
    /// </summary>
    public class SuhQuotes : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        /// <summary>
        /// Static, so every instance of this form shares one set of subscribers.
        /// </summary>
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// Stays -1 unless select sets it; callers read it after the dialog returns OK.
        /// </summary>
        public int QuoteID = -1;

        private bool mWaitList, mAddNote;
        private DateTime mNewDate = DateTime.MinValue;
        private ListView QuotesList;
        private Label MessageLabel;

        public SuhQuotes(bool pWaitList) : this(pWaitList, false)
        {
        }

        public SuhQuotes(bool pWaitList, bool pAddNote)
        {
            mWaitList = pWaitList;
            mAddNote = pAddNote;
            // The flags must be set before this call: it reads them for the title and to choose
            // between the Select button and the New, Open, Book and Delete set.
            InitializeComponent();
            loadQuotes();
        }

        public SuhQuotes(bool pWaitList, DateTime pDate) : this(pWaitList, false)
        {
            mNewDate = pDate.Date;
            // The editor opens from Shown rather than from the constructor, so this list is on
            // screen as its owner. mNewDate also makes later New clicks start on the same day.
            Shown += delegate { edit(new SuhQuote(mWaitList, mNewDate)); };
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, mWaitList ? "Waitlist" : "Quotations", 640, 400);
            QuotesList = Skin.List(this, "QuotesList", 10, 10, 620, 300, "No:50", "Guest:160", "Group:120", "Arrival:85", "Departure:85", "Rooms:50", "Remarks:100");
            QuotesList.DoubleClick += delegate { if (mAddNote) select(); else open(); };
            MessageLabel = Skin.Label(this, "", 10, 318, 620);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            if (mAddNote) Skin.Button(this, "SelectButton", "Select", 10, 360, delegate { select(); });
            else
            {
                Skin.Button(this, "NewButton", "New...", 10, 360, delegate { edit(new SuhQuote(mWaitList, mNewDate > DateTime.MinValue ? mNewDate : DateTime.Today)); });
                Skin.Button(this, "OpenButton", "Open...", 105, 360, delegate { open(); });
                Skin.Button(this, "BookButton", "Book", 200, 360, new EventHandler(BookButton_Click));
                Skin.Button(this, "DeleteButton", "Delete", 295, 360, new EventHandler(DeleteButton_Click));
            }
            Button close = Skin.Button(this, "CloseButton", "Close", 540, 360, delegate { Close(); });
            CancelButton = close;
        }

        private void loadQuotes()
        {
            QuotesList.Items.Clear();
            // A null result from the server counts as an empty list. The contact name is fetched
            // for each row whose ContactID is above zero, one server call per row. Rooms shows the
            // count of AccProducts, or 0 when it is null.
            foreach (BrameviaQuote q in (SdlDB.DBServer.LoadQuotes(mWaitList) ?? new List<BrameviaQuote>()).OrderBy(q => q.DateArrival))
                Skin.Row(QuotesList, q, q.QuoteID, q.ContactID > 0 ? SdlDB.DBServer.GetContactNameSurname(q.ContactID) : "", q.GroupName, q.DateArrival, q.DateDeparture,
                    q.AccProducts == null ? 0 : q.AccProducts.Count, q.Remarks);
        }

        private void edit(SuhQuote pForm)
        {
            DialogResult result = pForm.ShowDialog(this);
            // The list is reloaded whatever the dialog returns; the host is told only on OK.
            loadQuotes();
            if (result == DialogResult.OK && callerRefreshFunc != null) callerRefreshFunc();
        }

        private void open()
        {
            BrameviaQuote q = Skin.Selected<BrameviaQuote>(QuotesList);
            if (q != null) edit(new SuhQuote(q.QuoteID));
        }

        private void select()
        {
            BrameviaQuote q = Skin.Selected<BrameviaQuote>(QuotesList);
            if (q == null) return;
            QuoteID = q.QuoteID;
            DialogResult = DialogResult.OK;
        }

        private void BookButton_Click(object sender, EventArgs e)
        {
            BrameviaQuote q = Skin.Selected<BrameviaQuote>(QuotesList);
            if (q == null) return;
            string message;
            List<BrameviaReservation> saved = SuhQuote.Book(q, out message);
            loadQuotes();
            // With nothing saved, the message alone is shown. Otherwise the folio IDs are joined,
            // so 812 and 813 with an empty message give "Booked as folio 812, 813." once the
            // trailing space is trimmed.
            MessageLabel.Text = saved.Count == 0 ? message : ("Booked as folio " + string.Join(", ", saved.Select(r => r.ReservationID)) + ". " + message).Trim();
            if (saved.Count > 0 && callerRefreshFunc != null) callerRefreshFunc();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            BrameviaQuote q = Skin.Selected<BrameviaQuote>(QuotesList);
            if (q == null) return;
            // Passes the active user along with the ID. Unlike Book, it does not raise
            // callerRefreshFunc.
            SdlDB.DBServer.DeleteQuote(q.QuoteID, SdlCache.ActiveUserID);
            loadQuotes();
        }
    }
}
