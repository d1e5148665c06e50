/*
 * Lets the user pick a stay, see for each room type how many rooms are free, enter how many of
 * each to take, then book them or save them as a quote. loadFree rebuilds mFree and the grid
 * whenever either date changes; wanted turns the grid's counts into actual rooms from mFree; book
 * checks those rooms and the guest, then saves. The form closes itself before raising
 * openQuoteForm or callerOpenResFunc. Both events are static, so every subscribed handler hears
 * every booking made from any instance.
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
    /// Books quickly from availability: for a stay, the rooms of each room type still free, and how many of
    /// each to take. Book saves them for the guest named (more than one room as a group) and asks the host to
    /// open the reservation or the group (callerOpenResFunc); Quote saves them as a quote instead and asks the
    /// host to open it (openQuoteForm).
    /// </summary>
    public class QuickBook : FormTemplate
    {
        public delegate void openResFunc(int reservationID, bool pGroup);
        public static event openResFunc callerOpenResFunc;
        public delegate void OpenQuoteForm(int pQuoteID);
        public static event OpenQuoteForm openQuoteForm;

        private DateTimePicker ArrivalPicker, DeparturePicker;
        private DataGridView TypesGrid;
        private TextBox FirstnameText, LastnameText, EmailText, GroupText;
        private NumericUpDown AdultsNumber;
        private Label MessageLabel;
        /// <summary>
        /// Room type ID to the free rooms of that type for the current dates; each grid row carries
        /// its type ID in Tag to look up here.
        /// </summary>
        private Dictionary<int, List<BrameviaProduct>> mFree = new Dictionary<int, List<BrameviaProduct>>();

        public QuickBook(DateTime pArrival)
        {
            InitializeComponent();
            // The dates are set before the handlers are attached, so only the explicit loadFree
            // below runs on opening.
            ArrivalPicker.Value = pArrival.Date;
            DeparturePicker.Value = pArrival.Date.AddDays(1);
            // Keeps departure at least a day after arrival; setting DeparturePicker.Value raises
            // its own ValueChanged, so loadFree may run twice.
            ArrivalPicker.ValueChanged += delegate { if (DeparturePicker.Value <= ArrivalPicker.Value) DeparturePicker.Value = ArrivalPicker.Value.AddDays(1); loadFree(); };
            DeparturePicker.ValueChanged += delegate { loadFree(); };
            loadFree();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Quick book", 520, 420);
            Skin.Label(this, "Arrival", 10, 10, 60);
            ArrivalPicker = Skin.Date(this, "ArrivalPicker", 70, 10, DateTime.Today);
            Skin.Label(this, "Departure", 240, 10, 70);
            DeparturePicker = Skin.Date(this, "DeparturePicker", 310, 10, DateTime.Today.AddDays(1));
            TypesGrid = Skin.Put(this, new DataGridView(), "TypesGrid", 10, 44, 500, 170);
            TypesGrid.BackgroundColor = SystemColors.Window;
            TypesGrid.AllowUserToAddRows = TypesGrid.AllowUserToDeleteRows = TypesGrid.RowHeadersVisible = false;
            TypesGrid.Columns.Add("Type", "Room type");
            TypesGrid.Columns.Add("Free", "Free");
            TypesGrid.Columns.Add("Rooms", "Rooms");
            TypesGrid.Columns[0].Width = 280;
            TypesGrid.Columns[0].ReadOnly = TypesGrid.Columns[1].ReadOnly = true;
            string[] labels = { "First name", "Last name", "E-mail", "Group name" };
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Skin.Label(this, labels[i], 10, 224 + i * 30, 90);
                boxes[i] = Skin.Text(this, labels[i].Replace(" ", "").Replace("-", "") + "Text", 100, 224 + i * 30, 240);
            }
            FirstnameText = boxes[0]; LastnameText = boxes[1]; EmailText = boxes[2]; GroupText = boxes[3];
            Skin.Label(this, "Adults a room", 350, 224, 80);
            AdultsNumber = Skin.Number(this, "AdultsNumber", 430, 224, 2);
            MessageLabel = Skin.Label(this, "", 10, 346, 500);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "BookButton", "Book", 220, 384, delegate { book(false); });
            Skin.Button(this, "QuoteButton", "Quote", 315, 384, delegate { book(true); });
            Button close = Skin.Button(this, "CloseButton", "Close", 420, 384, delegate { Close(); });
            CancelButton = close;
        }

        private void loadFree()
        {
            mFree.Clear();
            TypesGrid.Rows.Clear();
            // A stay of zero or fewer nights leaves the grid empty, so wanted then finds nothing
            // to book.
            if (DeparturePicker.Value.Date <= ArrivalPicker.Value.Date) return;
            // All free rooms for the stay are fetched once, then split by room type.
            List<BrameviaProduct> free = Skin.FreeRooms(-1, ArrivalPicker.Value, DeparturePicker.Value, -1);
            foreach (BrameviaProductType type in Skin.RoomTypes())
            {
                mFree[type.ProductTypeID] = free.Where(p => p.ProductTypeID == type.ProductTypeID).ToList();
                // Each type starts at 0 rooms wanted, e.g. 5 free doubles give the row "Double",
                // 5, 0.
                int row = TypesGrid.Rows.Add(type.Name, mFree[type.ProductTypeID].Count, 0);
                TypesGrid.Rows[row].Tag = type.ProductTypeID;
            }
        }

        /// <summary>The free rooms taken, so many of each room type as asked; null when more are asked than are free.</summary>
        private List<BrameviaProduct> wanted()
        {
            List<BrameviaProduct> rooms = new List<BrameviaProduct>();
            foreach (DataGridViewRow row in TypesGrid.Rows)
            {
                int count;
                // Text that is not a number leaves count at 0, since TryParse sets it to 0 on
                // failure; a negative count takes no rooms through Math.Max below.
                int.TryParse(Convert.ToString(row.Cells[2].Value), out count);
                List<BrameviaProduct> free = mFree[(int)row.Tag];
                // Asking 3 rooms of a type with 2 free shows "Only 2 ... rooms are free." and
                // books nothing at all.
                if (count > free.Count)
                {
                    MessageLabel.Text = "Only " + free.Count + " " + row.Cells[0].Value + " rooms are free.";
                    return null;
                }
                // The first rooms in mFree's order are taken.
                rooms.AddRange(free.Take(Math.Max(0, count)));
            }
            if (rooms.Count == 0) MessageLabel.Text = "Give the number of rooms to book.";
            return rooms.Count == 0 ? null : rooms;
        }

        private void book(bool pQuote)
        {
            MessageLabel.Text = "";
            List<BrameviaProduct> rooms = wanted();
            if (rooms == null) return;
            int contactID = Skin.Guest(FirstnameText.Text, LastnameText.Text, EmailText.Text, "");
            // A contact ID of zero or less is taken as no guest given.
            if (contactID <= 0)
            {
                MessageLabel.Text = "Give the guest's name.";
                return;
            }
            // Without a group name the guest's name is used, trimmed so that a missing part leaves
            // no stray space: "Ann" and "" give "Ann".
            string groupName = GroupText.Text.Trim() != "" ? GroupText.Text.Trim() : (FirstnameText.Text.Trim() + " " + LastnameText.Text.Trim()).Trim();
            if (pQuote)
            {
                // Each room in the quote gets the same adult count; QuoteID -1 marks a new quote,
                // and the ID passed on below is read after SaveQuote has run.
                BrameviaQuote quote = new BrameviaQuote { QuoteID = -1, ContactID = contactID, BookedByContactID = -1, OtherAccID = -1, GroupName = groupName,
                    DateArrival = ArrivalPicker.Value.Date, DateDeparture = DeparturePicker.Value.Date, RateNameID = SdlCache.ActiveVenueDefaultRateNameID,
                    UserID = SdlCache.ActiveUserID, Remarks = "",
                    AccProducts = rooms.Select(r => new BrameviaQuoteProduct { ProductID = r.ProductID, Adults = (short)AdultsNumber.Value }).ToList() };
                if (!SdlDB.DBServer.SaveQuote(ref quote, SdlCache.ActiveUserID))
                {
                    MessageLabel.Text = "The quote could not be saved.";
                    return;
                }
                Close();
                if (openQuoteForm != null) openQuoteForm(quote.QuoteID);
                return;
            }
            string message;
            // The stay is booked as a group when more than one room is taken.
            List<BrameviaReservation> saved = Skin.Book(rooms.Select(r => r.ProductID), ArrivalPicker.Value, DeparturePicker.Value, contactID, rooms.Count > 1, groupName,
                (short)AdultsNumber.Value, -1, -1, out message);
            // On a partial booking the message stays, the grid reloads to show what is still free
            // and the form stays open; e.g. 3 asked and 2 saved gives "... 2 of the rooms were
            // booked." and opens the first of them.
            if (saved.Count < rooms.Count)
            {
                MessageLabel.Text = message + (saved.Count > 0 ? " " + saved.Count + " of the rooms were booked." : "");
                loadFree();
                if (saved.Count == 0) return;
            }
            else Close();
            // The group flag follows the rooms asked, not those saved.
            if (callerOpenResFunc != null) callerOpenResFunc(saved[0].ReservationID, rooms.Count > 1);
        }
    }
}
