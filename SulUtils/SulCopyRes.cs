/*
 * Offers new dates and a free room of the same room type for an existing reservation, then saves a
 * new reservation built from a reloaded copy of it. The free-room list is rebuilt whenever either
 * date changes and keeps the chosen room if it is still free. A saved copy sets the dialog result,
 * tells the apps that bookings changed and is passed to callerOpenResFunc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Copies a reservation to a new stay: the same guest, rate and party in a room of the same type that is
    /// free for the new dates. The copy is a new, expected reservation of its own, which is then opened.
    /// </summary>
    public class SulCopyRes : FormTemplate
    {
        public delegate void openResFunc(int reservationID);
        public static event openResFunc callerOpenResFunc;

        private BrameviaReservation mRes;
        private List<BrameviaProduct> mFreeRooms = new List<BrameviaProduct>();
        private DateTimePicker ArrivalPicker;
        private DateTimePicker DeparturePicker;
        private ComboBox RoomComboBox;
        private Label MessageLabel;

        public SulCopyRes(int pReservationID)
        {
            mRes = SdlDB.DBServer.LoadReservation1(pReservationID);
            InitializeComponent();
            // The copy keeps the original length, with at least one night: a three-night stay that
            // has already ended gets today as arrival and three days from today as departure.
            int nights = Math.Max(1, (mRes.DateDeparture.Date - mRes.DateArrival.Date).Days);
            ArrivalPicker.Value = mRes.DateDeparture.Date > DateTime.Today ? mRes.DateDeparture.Date : DateTime.Today;
            DeparturePicker.Value = ArrivalPicker.Value.AddDays(nights);
            // The handlers are attached after the pickers are set, so the defaults trigger no
            // loads; a single load follows.
            ArrivalPicker.ValueChanged += delegate { loadFreeRooms(); };
            DeparturePicker.ValueChanged += delegate { loadFreeRooms(); };
            loadFreeRooms();
        }

        private void InitializeComponent()
        {
            string guest = mRes.Contacts != null && mRes.Contacts.Count > 0 ? SdlCache.DisplayName(mRes.Contacts[0]) : SdlDB.DBServer.GetGuestName(mRes.ReservationID);
            Text = "Copy reservation " + mRes.ReservationID;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 210);
            Label fromLabel = new Label();
            fromLabel.Text = guest + ", " + SdlCache.GetProductName(mRes.ProductID) + ", " + mRes.DateArrival.ToString("dd/MM/yyyy") + " - " + mRes.DateDeparture.ToString("dd/MM/yyyy");
            fromLabel.SetBounds(12, 12, 356, 20);
            ArrivalPicker = new DateTimePicker();
            DeparturePicker = new DateTimePicker();
            RoomComboBox = new ComboBox();
            RoomComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            MessageLabel = new Label();
            MessageLabel.ForeColor = Color.Firebrick;
            Button CopyButton = new Button();
            CopyButton.Text = "Copy";
            CopyButton.Click += new EventHandler(CopyButton_Click);
            Button CancelButton = new Button();
            CancelButton.Text = "Cancel";
            CancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = CopyButton;
            this.CancelButton = CancelButton;
            string[] labels = { "Arrival", "Departure", "Room" };
            for (int i = 0; i < labels.Length; i++)
            {
                Label l = new Label();
                l.Text = labels[i];
                l.SetBounds(12, 47 + i * 32, 100, 20);
                Controls.Add(l);
            }
            ArrivalPicker.SetBounds(120, 44, 240, 22);
            DeparturePicker.SetBounds(120, 76, 240, 22);
            RoomComboBox.SetBounds(120, 108, 240, 22);
            MessageLabel.SetBounds(12, 138, 356, 30);
            CopyButton.SetBounds(204, 172, 75, 26);
            CancelButton.SetBounds(285, 172, 75, 26);
            Controls.AddRange(new Control[] { fromLabel, ArrivalPicker, DeparturePicker, RoomComboBox, MessageLabel, CopyButton, CancelButton });
        }

        /// <summary>The rooms of the reservation's room type that no reservation takes on any night of the new stay (a no-show takes none).</summary>
        private void loadFreeRooms()
        {
            DateTime arrival = ArrivalPicker.Value.Date, departure = DeparturePicker.Value.Date;
            // Read before mFreeRooms is replaced. On the first load nothing is selected, so the
            // original room is preferred.
            int selected = RoomComboBox.SelectedIndex >= 0 ? mFreeRooms[RoomComboBox.SelectedIndex].ProductID : mRes.ProductID;
            int typeID = SdlCache.GetProductTypeID(mRes.ProductID);
            // When departure is not after arrival, no reservations are read and every active room
            // of the type is listed; CopyButton_Click refuses those dates anyway.
            List<BrameviaReservation> stays = departure > arrival ? SdlDB.DBServer.LoadCalendarReservations(arrival, departure) ?? new List<BrameviaReservation>() : new List<BrameviaReservation>();
            mFreeRooms = (SdlCache.Products ?? new List<BrameviaProduct>())
                .Where(p => p.IsActive && p.ProductTypeID == typeID && !stays.Any(r => r.ProductID == p.ProductID && !r.NoShow))
                .OrderBy(p => p.Name).ToList();
            RoomComboBox.Items.Clear();
            foreach (BrameviaProduct room in mFreeRooms) RoomComboBox.Items.Add(room.Name);
            // Keeps the previous room if it is still free, otherwise takes the first: a missing
            // room (-1) with four free rooms gives 0, and an empty list gives -1.
            RoomComboBox.SelectedIndex = Math.Max(mFreeRooms.FindIndex(p => p.ProductID == selected), mFreeRooms.Count > 0 ? 0 : -1);
            MessageLabel.Text = mFreeRooms.Count == 0 ? "No room of this type is free for these dates." : "";
        }

        private void CopyButton_Click(object sender, EventArgs e)
        {
            if (DeparturePicker.Value.Date <= ArrivalPicker.Value.Date)
            {
                MessageLabel.Text = "The departure must be after the arrival.";
                return;
            }
            if (RoomComboBox.SelectedIndex < 0)
            {
                MessageLabel.Text = "Choose a free room.";
                return;
            }
            BrameviaReservation copy = SdlDB.DBServer.LoadReservation1(mRes.ReservationID);
            // The ID is set to -1 before saving, and success needs a positive ID back.
            copy.ReservationID = -1;
            copy.ProductID = mFreeRooms[RoomComboBox.SelectedIndex].ProductID;
            copy.DateArrival = ArrivalPicker.Value.Date;
            copy.DateDeparture = DeparturePicker.Value.Date;
            copy.DateCreated = DateTime.Now;
            copy.UserID = SdlCache.ActiveUserID;
            // Status 1 is kept, and any other status becomes 0.
            copy.ReservationStatusID = copy.ReservationStatusID == 1 ? 1 : 0;
            copy.IsActive = true;
            copy.NoShow = false;
            // Cancellation, group, key card, balance and booking-channel fields are reset so that
            // the copy carries none of the original's history.
            copy.CancelDate = DateTime.MinValue;
            copy.CancelReason = "";
            copy.CancelByUserID = -1;
            copy.GroupReservationFolio = -1;
            copy.KeyCardCreated = false;
            copy.BalanceGuest = copy.BalanceCompany = 0;
            copy.WebResNumber = "";
            copy.ChannelID = copy.CRSFolio = 0;
            copy.FromOwnWebsite = false;
            if (!SdlDB.DBServer.SaveReservation(ref copy, SdlCache.ActiveUserID) || copy.ReservationID <= 0)
            {
                MessageLabel.Text = "The copy could not be saved.";
                return;
            }
            DialogResult = DialogResult.OK;
            SdlDB.appsBookingsChanged(SdlCache.ActiveVenueID);   // the chart shows the copy
            if (callerOpenResFunc != null) callerOpenResFunc(copy.ReservationID);
        }
    }
}
