/*
 * Searches all venues for room types that have free rooms for a date range and head count, then
 * books the first free room of the chosen type. search fills both the grid and mFreeRooms under
 * the same venue/type key, and BookButton_Click reads that key back. Booking works from the last
 * search's free rooms and then reruns the search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Books a guest at another venue of the group: the venues' room types that have rooms free for the whole stay
    /// (taking the adults asked), and Book makes a reservation in a free room of the chosen one, marked as made from
    /// this venue.
    /// </summary>
    public class SulBookAtVenueSearch : FormTemplate
    {
        private DateTimePicker ArrivalPicker, DeparturePicker;
        private NumericUpDown AdultsUpDown;
        private TextBox GuestTextBox;
        private DataGridView VenuesGrid;
        private Label MessageLabel;
        /// <summary>
        /// Maps the key "venueID/room type name" to the ProductIDs of that type's free rooms, in
        /// query order.
        /// </summary>
        private Dictionary<string, List<int>> mFreeRooms = new Dictionary<string, List<int>>();

        public SulBookAtVenueSearch()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Book at a venue", 620, 440);
            ScreenData.Label(this, "Arrival", 12, 12, 50);
            ArrivalPicker = ScreenData.Add(this, new DateTimePicker(), 65, 12, 110);
            ScreenData.Label(this, "Departure", 185, 12, 65);
            DeparturePicker = ScreenData.Add(this, new DateTimePicker(), 252, 12, 110);
            ArrivalPicker.Format = DeparturePicker.Format = DateTimePickerFormat.Short;
            ArrivalPicker.Value = DateTime.Today;
            DeparturePicker.Value = DateTime.Today.AddDays(1);
            ScreenData.Label(this, "Adults", 372, 12, 45);
            AdultsUpDown = ScreenData.Add(this, new NumericUpDown { Minimum = 1, Maximum = 20, Value = 2 }, 420, 12, 50);
            ScreenData.Button(this, "Search", 518, 10, (s, e) => search());
            VenuesGrid = ScreenData.Grid(this, 12, 45, 596, 310);
            ScreenData.Label(this, "Guest", 12, 366, 45).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            GuestTextBox = ScreenData.Add(this, new TextBox(), 60, 366, 300);
            GuestTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Book", 370, 364, BookButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 404, 500);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 518, 402, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void search()
        {
            DateTime from = ArrivalPicker.Value.Date, to = DeparturePicker.Value.Date;
            if (to <= from) { MessageLabel.Text = "The departure must be after the arrival."; return; }
            // Rooms taken, as "venueID/productID": any active reservation that overlaps the stay,
            // with the departure day exclusive, so a stay leaving on the new arrival day does not
            // block the room.
            HashSet<string> booked = new HashSet<string>(ScreenData.Table("SELECT VenueID, ProductID FROM SdReservations WHERE IsActive=1 AND DateArrival<@To AND DateDepart>@From",
                "@From", from, "@To", to).Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetId(r[0]) + "/" + SdlDB.SQLGetId(r[1])));
            DataTable table = new DataTable();
            table.Columns.Add("Key", typeof(string));
            table.Columns.Add("Venue", typeof(string));
            table.Columns.Add("Room type", typeof(string));
            table.Columns.Add("Free rooms", typeof(int));
            mFreeRooms.Clear();
            // A room with no MaxPax counts as holding 99. Rooms are grouped by venue and type
            // name, so types with the same name at two venues stay apart.
            foreach (var type in ScreenData.Table("SELECT R.VenueID, V.Name, R.ProductTypeName, R.ProductID FROM SdRooms R JOIN SdVenues V ON V.VenueID=R.VenueID WHERE ISNULL(R.MaxPax,99)>=@Adults ORDER BY V.Name, R.ProductTypeName",
                "@Adults", (int)AdultsUpDown.Value).Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r[0]) + "/" + SdlDB.SQLGetString(r[2])))
            {
                List<int> free = type.Where(r => !booked.Contains(SdlDB.SQLGetId(r[0]) + "/" + SdlDB.SQLGetId(r[3]))).Select(r => SdlDB.SQLGetId(r[3])).ToList();
                // Types with every room taken are left out of both the grid and mFreeRooms.
                if (free.Count == 0) continue;
                mFreeRooms[type.Key] = free;
                table.Rows.Add(type.Key, SdlDB.SQLGetString(type.First()[1]), SdlDB.SQLGetString(type.First()[2]), free.Count);
            }
            VenuesGrid.DataSource = table;
            // The key column stays in the table for ScreenData.Selected but is hidden from view.
            VenuesGrid.Columns["Key"].Visible = false;
            MessageLabel.Text = table.Rows.Count == 0 ? "No venue has a room free for this stay." : "";
        }

        private void BookButton_Click(object sender, EventArgs e)
        {
            object key = ScreenData.Selected(VenuesGrid, "Key");
            if (key == null || GuestTextBox.Text.Trim() == "") { MessageLabel.Text = "Choose a venue's room type and give the guest's name."; return; }
            BrameviaReservation res = SdlDB.DBServer.LoadReservation() ?? new BrameviaReservation();
            SdlDB.DBServer.InitialiseReservation(ref res);
            // The venue is the part of the key before the first slash.
            res.VenueID = int.Parse(((string)key).Split('/')[0]);
            // Always takes the first free room of the type from the last search.
            res.ProductID = mFreeRooms[(string)key][0];
            res.DateArrival = ArrivalPicker.Value.Date;
            res.DateDeparture = DeparturePicker.Value.Date;
            res.Adults = (short)AdultsUpDown.Value;
            res.GroupName = GuestTextBox.Text.Trim();
            res.FromVenueID = SdlCache.ActiveVenueID;
            res.UserID = SdlCache.ActiveUserID;
            res.IsActive = true;
            if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID)) { MessageLabel.Text = "The reservation was not made."; return; }
            MessageLabel.Text = "Reservation " + res.ReservationID + " made at " + ScreenData.Selected(VenuesGrid, "Venue") + ".";
            // Searching again drops the booked room from the counts.
            search();
        }
    }
}
