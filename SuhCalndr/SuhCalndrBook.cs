/*
 * Lets the user confirm a booking for a room type: the dates, times for a room booked by the hour,
 * one free room of the type and a description. The free-room list is rebuilt at construction and
 * on every date change, and it keeps the chosen room while that room is still free. OK validates
 * the input, writes the choice into the SuhWhere the form was given and closes with
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SuhCalndr
{
    /// <summary>
    /// Books a stay picked on the chart (or a room type picked for a contact): the arrival and departure
    /// (and times for a room booked by the hour), a room of the type that is free for the whole stay, and a
    /// description. calWhere holds the stay as chosen.
    /// </summary>
    public class SuhCalndrBook : FormTemplate
    {
        private SuhWhere mWhere;
        private DateTimePicker ArrivalPicker;
        private DateTimePicker DeparturePicker;
        private TextBox StartTimeTextBox;
        private TextBox EndTimeTextBox;
        private ComboBox RoomComboBox;
        private TextBox DescTextBox;
        private Label MessageLabel;
        /// <summary>
        /// Parallel to RoomComboBox's items, with item i being mFreeRooms[i], so the two are always
        /// rebuilt together.
        /// </summary>
        private List<BrameviaProduct> mFreeRooms = new List<BrameviaProduct>();

        public SuhCalndrBook(SuhWhere pWhere)
        {
            mWhere = pWhere;
            InitializeComponent();
            ArrivalPicker.Value = pWhere.mDateArr.Date;
            // A departure that is not after the arrival becomes the next day, unless the room is
            // booked by the hour: an arrival and departure both on the 10th give the 11th.
            DeparturePicker.Value = (pWhere.mDateDep.Date > pWhere.mDateArr.Date || pWhere.mIs24Hour) ? pWhere.mDateDep.Date : pWhere.mDateArr.Date.AddDays(1);
            StartTimeTextBox.Text = pWhere.mStartTime ?? "";
            EndTimeTextBox.Text = pWhere.mEndTime ?? "";
            DescTextBox.Text = pWhere.mDesc ?? "";
            // The handlers are hooked after the first values are set, so setting those values
            // loads no rooms; loadFreeRooms runs once below instead.
            ArrivalPicker.ValueChanged += new EventHandler(Dates_ValueChanged);
            DeparturePicker.ValueChanged += new EventHandler(Dates_ValueChanged);
            loadFreeRooms();
        }

        public SuhWhere calWhere
        {
            get { return mWhere; }
        }

        private void InitializeComponent()
        {
            Text = "Book " + (string.IsNullOrEmpty(mWhere.mRmTypeName) ? "a room" : mWhere.mRmTypeName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 250);
            ArrivalPicker = new DateTimePicker();
            DeparturePicker = new DateTimePicker();
            StartTimeTextBox = new TextBox();
            EndTimeTextBox = new TextBox();
            RoomComboBox = new ComboBox();
            RoomComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DescTextBox = new TextBox();
            MessageLabel = new Label();
            MessageLabel.ForeColor = Color.Firebrick;
            Button OKButton = new Button();
            OKButton.Text = "OK";
            OKButton.Click += new EventHandler(OKButton_Click);
            Button CancelButton = new Button();
            CancelButton.Text = "Cancel";
            CancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = OKButton;
            this.CancelButton = CancelButton;
            string[] labels = { "Arrival", "Departure", "From / to time", "Room", "Description" };
            for (int i = 0; i < labels.Length; i++)
            {
                Label l = new Label();
                l.Text = labels[i];
                l.SetBounds(12, 15 + i * 32, 100, 20);
                Controls.Add(l);
            }
            ArrivalPicker.SetBounds(120, 12, 240, 22);
            DeparturePicker.SetBounds(120, 44, 240, 22);
            StartTimeTextBox.SetBounds(120, 76, 70, 22);
            EndTimeTextBox.SetBounds(200, 76, 70, 22);
            StartTimeTextBox.Enabled = EndTimeTextBox.Enabled = mWhere.mIs24Hour;
            RoomComboBox.SetBounds(120, 108, 240, 22);
            DescTextBox.SetBounds(120, 140, 240, 22);
            MessageLabel.SetBounds(12, 172, 356, 34);
            OKButton.SetBounds(204, 212, 75, 26);
            CancelButton.SetBounds(285, 212, 75, 26);
            Controls.AddRange(new Control[] { ArrivalPicker, DeparturePicker, StartTimeTextBox, EndTimeTextBox, RoomComboBox, DescTextBox, MessageLabel, OKButton, CancelButton });
        }

        private void Dates_ValueChanged(object sender, EventArgs e)
        {
            loadFreeRooms();
        }

        /// <summary>The rooms of the type that no reservation takes on any day of the stay (a no-show takes none).</summary>
        private void loadFreeRooms()
        {
            DateTime arrival = ArrivalPicker.Value.Date, departure = DeparturePicker.Value.Date;
            // Read before the items are cleared so the chosen room is kept; at first load nothing
            // is selected yet, and the room picked on the chart is used.
            int selected = RoomComboBox.SelectedIndex >= 0 ? mFreeRooms[RoomComboBox.SelectedIndex].ProductID : mWhere.mRmID;
            List<BrameviaReservation> bookings = new List<BrameviaReservation>();
            // A departure before the arrival loads no bookings, and OK rejects such dates anyway.
            // A same-day stay asks for the arrival day up to the next day.
            if (departure >= arrival)
                bookings = SdlDB.DBServer.LoadCalendarReservations(arrival, departure > arrival ? departure : arrival.AddDays(1)) ?? bookings;
            // A room is free when it is active, of the type, and has no booking in the loaded
            // range except no-shows.
            mFreeRooms = (SdlCache.Products ?? new List<BrameviaProduct>())
                .Where(p => p.IsActive && p.ProductTypeID == mWhere.mRmTypeID && !bookings.Any(r => r.ProductID == p.ProductID && !r.NoShow))
                .OrderBy(p => p.Name).ToList();
            RoomComboBox.Items.Clear();
            foreach (BrameviaProduct room in mFreeRooms) RoomComboBox.Items.Add(room.Name);
            // FindIndex gives -1 when the previous room is no longer free, which leaves nothing
            // selected, so OK asks for a room.
            RoomComboBox.SelectedIndex = mFreeRooms.FindIndex(p => p.ProductID == selected);
            MessageLabel.Text = mFreeRooms.Count == 0 ? "No room of this type is free for these dates." : "";
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            DateTime arrival = ArrivalPicker.Value.Date, departure = DeparturePicker.Value.Date;
            // A stay that departs on its arrival day is allowed only for rooms booked by the hour.
            if (departure < arrival || (departure == arrival && !mWhere.mIs24Hour))
            {
                MessageLabel.Text = "The departure must be after the arrival.";
                return;
            }
            if (RoomComboBox.SelectedIndex < 0)
            {
                MessageLabel.Text = "Choose a free room.";
                return;
            }
            BrameviaProduct room = mFreeRooms[RoomComboBox.SelectedIndex];
            mWhere.mRmID = room.ProductID;
            mWhere.mRmName = room.Name;
            mWhere.mRmDesc = room.Description ?? "";
            mWhere.mDateArr = arrival;
            mWhere.mDateDep = departure;
            mWhere.mStartTime = StartTimeTextBox.Text.Trim();
            mWhere.mEndTime = EndTimeTextBox.Text.Trim();
            mWhere.mDesc = DescTextBox.Text.Trim();
            DialogResult = DialogResult.OK;
        }
    }
}
