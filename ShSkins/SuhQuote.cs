/*
 * Edits a quote or waitlist entry and can turn it into reservations. Both constructors end in
 * showQuote, which fills every field from mQuote and calls showRooms. showRooms rebuilds the room
 * list with availability for the chosen dates. save checks the form, writes the fields back into
 * the quote, saves it on the server and shows it again; Print and Book go ahead only after a
 * successful save. Book is static, so a stored quote can be booked without the form, and it
 * deletes the quote once every requested room is booked.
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
    /// A quotation (or waitlist entry): the guest or group, the stay, the rate, the rooms asked for and the
    /// lines priced by LordaliaServer. Save keeps it, Print produces the quotation in the venue's format, Book
    /// turns it into reservations when its rooms are free and takes it off the list.
    /// </summary>
    public class SuhQuote : FormTemplate
    {
        /// <summary>
        /// Never null after construction: a quote that cannot be loaded is replaced by a new one.
        /// </summary>
        private BrameviaQuote mQuote;
        private TextBox FirstnameText, LastnameText, EmailText, GroupText, RemarksText;
        private DateTimePicker ArrivalPicker, DeparturePicker;
        private ComboBox RateCombo;
        private NumericUpDown AdultsNumber;
        private ListView RoomsList, LinesList;
        private Label TotalLabel, MessageLabel;

        public SuhQuote(int pQuoteID)
        {
            InitializeComponent();
            mQuote = SdlDB.DBServer.LoadQuote(pQuoteID);
            if (mQuote == null)
            {
                MessageLabel.Text = "Quote " + pQuoteID + " was not found.";
                // showQuote does not clear MessageLabel, so this error stays visible over the
                // blank quote.
                mQuote = newQuote(false, DateTime.Today);
            }
            showQuote();
        }

        /// <summary>A new quote (or waitlist entry) for a stay from pArrival.</summary>
        internal SuhQuote(bool pWaitList, DateTime pArrival)
        {
            InitializeComponent();
            mQuote = newQuote(pWaitList, pArrival);
            showQuote();
        }

        private static BrameviaQuote newQuote(bool pWaitList, DateTime pArrival)
        {
            // QuoteID -1 makes showQuote title it "(new)" and skip loading lines; the stay
            // defaults to one night from pArrival.
            return new BrameviaQuote { QuoteID = -1, IsWaitlist = pWaitList, ContactID = -1, BookedByContactID = -1, OtherAccID = -1, CustomRateID = -1,
                DateArrival = pArrival.Date, DateDeparture = pArrival.Date.AddDays(1), RateNameID = SdlCache.ActiveVenueDefaultRateNameID,
                UserID = SdlCache.ActiveUserID, AccProducts = new List<BrameviaQuoteProduct>() };
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Quotation", 640, 520);
            string[] labels = { "First name", "Last name", "E-mail", "Group name" };
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Skin.Label(this, labels[i], 10, 10 + i * 30, 80);
                boxes[i] = Skin.Text(this, labels[i].Replace(" ", "").Replace("-", "") + "Text", 90, 10 + i * 30, 200);
            }
            FirstnameText = boxes[0]; LastnameText = boxes[1]; EmailText = boxes[2]; GroupText = boxes[3];
            Skin.Label(this, "Arrival", 320, 10, 70);
            ArrivalPicker = Skin.Date(this, "ArrivalPicker", 400, 10, DateTime.Today);
            Skin.Label(this, "Departure", 320, 40, 70);
            DeparturePicker = Skin.Date(this, "DeparturePicker", 400, 40, DateTime.Today.AddDays(1));
            Skin.Label(this, "Rate", 320, 70, 70);
            RateCombo = Skin.Combo(this, "RateCombo", 400, 70, 220);
            Skin.Label(this, "Adults a room", 320, 100, 80);
            AdultsNumber = Skin.Number(this, "AdultsNumber", 400, 100, 2);
            RoomsList = Skin.List(this, "RoomsList", 10, 134, 300, 200, "Room:120", "Room type:110", "Free:50");
            RoomsList.CheckBoxes = true;
            LinesList = Skin.List(this, "LinesList", 320, 134, 310, 200, "Date:80", "Description:140", "Amount:80");
            TotalLabel = Skin.Label(this, "", 320, 338, 310);
            TotalLabel.Name = "TotalLabel";
            Skin.Label(this, "Remarks", 10, 368, 80);
            RemarksText = Skin.Text(this, "RemarksText", 90, 368, 540);
            MessageLabel = Skin.Label(this, "", 10, 400, 620);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            MessageLabel.Height = 36;
            Skin.Button(this, "SaveButton", "Save", 10, 484, new EventHandler(SaveButton_Click));
            Skin.Button(this, "PrintButton", "Print", 110, 484, new EventHandler(PrintButton_Click));
            Skin.Button(this, "BookButton", "Book", 210, 484, new EventHandler(BookButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 540, 484, delegate { Close(); });
            CancelButton = close;
            ArrivalPicker.ValueChanged += delegate { showRooms(); };
            DeparturePicker.ValueChanged += delegate { showRooms(); };
        }

        private void showQuote()
        {
            Text = (mQuote.IsWaitlist ? "Waitlist entry" : "Quotation") + (mQuote.QuoteID > 0 ? " " + mQuote.QuoteID : " (new)");
            SdlContact contact = mQuote.ContactID > 0 ? SdlDB.DBServer.LoadContact(mQuote.ContactID) : null;
            FirstnameText.Text = contact == null ? "" : contact.Firstname;
            LastnameText.Text = contact == null ? "" : contact.Lastname;
            EmailText.Text = contact == null ? "" : contact.EmailAddress;
            GroupText.Text = mQuote.GroupName ?? "";
            RemarksText.Text = mQuote.Remarks ?? "";
            ArrivalPicker.Value = mQuote.DateArrival.Date;
            // A departure not after the arrival is shown as the next day, so the pickers never
            // show a stay of zero nights.
            DeparturePicker.Value = mQuote.DateDeparture.Date > mQuote.DateArrival.Date ? mQuote.DateDeparture.Date : mQuote.DateArrival.Date.AddDays(1);
            Skin.Fill(RateCombo, Skin.Rates(), r => r.RateNameID, r => r.Name, mQuote.RateNameID);
            // The first requested room's adult count fills the single field; a negative count is
            // shown as zero.
            if (mQuote.AccProducts != null && mQuote.AccProducts.Count > 0) AdultsNumber.Value = Math.Max((short)0, mQuote.AccProducts[0].Adults);
            showRooms();
            LinesList.Items.Clear();
            List<BrameviaTransaction> lines = mQuote.QuoteID > 0 ? (SdlDB.DBServer.GetQuoteTransactions(mQuote.QuoteID) ?? new List<BrameviaTransaction>()) : new List<BrameviaTransaction>();
            foreach (BrameviaTransaction t in lines) Skin.Row(LinesList, t, t.DateEffective, string.IsNullOrEmpty(t.Comments) ? SdlCache.GetProductName(t.ProductID) : t.Comments, t.Amount);
            TotalLabel.Text = "Total: " + Skin.Money(lines.Sum(t => t.Amount));
        }

        /// <summary>Every room, those of the quote ticked, with whether it is free for the stay.</summary>
        private void showRooms()
        {
            // On the first showing the list is empty, so the quote's own rooms are ticked; later
            // rebuilds after a date change keep the user's ticks.
            List<int> ticked = RoomsList.Items.Count > 0 ? RoomsList.CheckedItems.Cast<ListViewItem>().Select(i => ((BrameviaProduct)i.Tag).ProductID).ToList()
                : (mQuote.AccProducts ?? new List<BrameviaQuoteProduct>()).Select(p => p.ProductID).ToList();
            // Without a valid stay no availability is asked for, and every room shows "no".
            List<int> free = DeparturePicker.Value.Date > ArrivalPicker.Value.Date ? Skin.FreeRooms(-1, ArrivalPicker.Value, DeparturePicker.Value, -1).Select(p => p.ProductID).ToList() : new List<int>();
            RoomsList.Items.Clear();
            foreach (BrameviaProduct room in Skin.Rooms(-1))
                Skin.Row(RoomsList, room, room.Name, SdlCache.GetProductTypesName(room.ProductTypeID), free.Contains(room.ProductID) ? "yes" : "no").Checked = ticked.Contains(room.ProductID);
        }

        private bool save()
        {
            MessageLabel.Text = "";
            List<int> rooms = RoomsList.CheckedItems.Cast<ListViewItem>().Select(i => ((BrameviaProduct)i.Tag).ProductID).ToList();
            // The guest is resolved before the other checks; a non-positive id is the first error
            // reported.
            int contactID = Skin.Guest(FirstnameText.Text, LastnameText.Text, EmailText.Text, "");
            if (contactID <= 0) MessageLabel.Text = "Give the guest's name.";
            else if (DeparturePicker.Value.Date <= ArrivalPicker.Value.Date) MessageLabel.Text = "The departure must be after the arrival.";
            else if (rooms.Count == 0) MessageLabel.Text = "Tick the rooms asked for.";
            // The checks form one chain, so only the first failure is shown; a non-empty label is
            // the failure test, which is why it was cleared above.
            if (MessageLabel.Text != "") return false;
            BrameviaQuote quote = mQuote;
            quote.ContactID = contactID;
            quote.GroupName = GroupText.Text.Trim();
            quote.Remarks = RemarksText.Text.Trim();
            quote.DateArrival = ArrivalPicker.Value.Date;
            quote.DateDeparture = DeparturePicker.Value.Date;
            quote.RateNameID = Skin.ComboID(RateCombo);
            // Every ticked room gets the same adult count from AdultsNumber.
            quote.AccProducts = rooms.Select(r => new BrameviaQuoteProduct { ProductID = r, Adults = (short)AdultsNumber.Value }).ToList();
            if (!SdlDB.DBServer.SaveQuote(ref quote, SdlCache.ActiveUserID))
            {
                MessageLabel.Text = "The quote could not be saved.";
                return false;
            }
            mQuote = quote;
            // Redisplaying loads the priced lines for the saved id; the room ticks survive because
            // the list is not empty.
            showQuote();
            return true;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            save();
        }

        private void PrintButton_Click(object sender, EventArgs e)
        {
            if (!save()) return;
            // The second argument is true for a quote and false for a waitlist entry; the object
            // is disposed at once.
            new DorraVan.SulWordApplication(mQuote, !mQuote.IsWaitlist, false).Dispose();
        }

        private void BookButton_Click(object sender, EventArgs e)
        {
            if (!save()) return;
            string message;
            List<BrameviaReservation> saved = Book(mQuote, out message);
            MessageLabel.Text = saved.Count == 0 ? message : "Booked as folio " + string.Join(", ", saved.Select(r => r.ReservationID)) + ". " + message;
            // The form closes with OK only when rooms were booked and no message came back; a
            // partial booking keeps it open showing the message.
            if (saved.Count > 0 && message == "") DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Books a quote's rooms for its stay (more than one as a group) for its guest; when all are booked the
        /// quote comes off the list. Returns the reservations made.
        /// </summary>
        internal static List<BrameviaReservation> Book(BrameviaQuote pQuote, out string pMessage)
        {
            List<BrameviaQuoteProduct> rooms = pQuote.AccProducts ?? new List<BrameviaQuoteProduct>();
            string name = pQuote.GroupName;
            // Without a group name, the guest's name is used.
            if (string.IsNullOrEmpty(name)) name = SdlDB.DBServer.GetContactNameSurname(pQuote.ContactID);
            // More than one room is booked as a group; the first room's adults apply to all rooms,
            // and zero is passed when none are requested.
            List<BrameviaReservation> saved = Skin.Book(rooms.Select(p => p.ProductID), pQuote.DateArrival, pQuote.DateDeparture, pQuote.ContactID, rooms.Count > 1, name,
                rooms.Count > 0 ? rooms[0].Adults : (short)0, pQuote.RateNameID, -1, out pMessage);
            // The quote is deleted and the activity logged only when every room is booked.
            // Example: three rooms requested and two booked keeps the quote.
            if (rooms.Count > 0 && saved.Count == rooms.Count)
            {
                SdlDB.DBServer.DeleteQuote(pQuote.QuoteID, SdlCache.ActiveUserID);
                SdlDB.DBServer.AddActivity((pQuote.IsWaitlist ? "Waitlist entry " : "Quote ") + pQuote.QuoteID + " booked", JalvaVel.LordaliaWCF.Enums.ActivityCategory.Reservation, saved[0].ReservationID, SdlCache.ActiveUserID);
            }
            return saved;
        }
    }
}
