/*
 * Books the ticked free rooms as one group with Skin.Book, either starting a new group or, given a
 * group folio, adding rooms to it. With a folio the constructor loads its master reservation,
 * fills and locks the group and booker fields and selects its rate, and the booker's contact is
 * then taken from that folio, not from the text boxes. loadRooms rebuilds the room list on each
 * date change and keeps the ticks. After a partial booking mGroupFolio holds the new folio, so
 * Book again adds the rest to the same group.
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
    /// Books a group: its name and the person booking, the stay, and the rooms ticked among those free for the
    /// whole stay. The first room booked holds the group folio. Given a group folio it adds rooms to that group.
    /// </summary>
    public class SuhGroupBookForm : FormTemplate
    {
        /// <summary>
        /// The group folio's reservation ID, zero or less for a new group; it is set from the first
        /// room booked.
        /// </summary>
        private int mGroupFolio;
        /// <summary>
        /// A room to tick when the list is first filled; cleared afterwards.
        /// </summary>
        private int mProductID;
        private DateTimePicker ArrivalPicker, DeparturePicker;
        private TextBox GroupText, FirstnameText, LastnameText, EmailText;
        private NumericUpDown AdultsNumber;
        private ComboBox RateCombo;
        private ListView RoomsList;
        private Label MessageLabel;

        public SuhGroupBookForm() : this(DateTime.Today, DateTime.Today.AddDays(1), -1, -1)
        {
        }

        public SuhGroupBookForm(DateTime pArrival, DateTime pDeparture, int pGroupReservationID, int pProductID)
        {
            mGroupFolio = pGroupReservationID;
            mProductID = pProductID;
            InitializeComponent();
            ArrivalPicker.Value = pArrival.Date;
            // Departure is kept after arrival: arrival and departure both on the 10th give a
            // departure on the 11th.
            DeparturePicker.Value = pDeparture.Date > pArrival.Date ? pDeparture.Date : pArrival.Date.AddDays(1);
            BrameviaReservation master = mGroupFolio > 0 ? SdlDB.DBServer.LoadReservation1(mGroupFolio) : null;
            if (master != null)
            {
                Text = "Add rooms to group " + master.GroupName + " (folio " + mGroupFolio + ")";
                GroupText.Text = master.GroupName;
                // The master's first contact is taken as the booker; with none the fields stay
                // empty.
                SdlContact booker = master.Contacts != null && master.Contacts.Count > 0 ? master.Contacts[0] : null;
                FirstnameText.Text = booker == null ? "" : booker.Firstname;
                LastnameText.Text = booker == null ? "" : booker.Lastname;
                EmailText.Text = booker == null ? "" : booker.EmailAddress;
                // The combo is filled again to select the group's rate in place of the venue
                // default.
                Skin.Fill(RateCombo, Skin.Rates(), r => r.RateNameID, r => r.Name, master.RateNameID);
                GroupText.Enabled = FirstnameText.Enabled = LastnameText.Enabled = EmailText.Enabled = false;
            }
            // The handlers are attached after the dates are set, so rooms load once on opening.
            ArrivalPicker.ValueChanged += delegate { loadRooms(); };
            DeparturePicker.ValueChanged += delegate { loadRooms(); };
            loadRooms();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "New group", 560, 440);
            string[] labels = { "Group name", "First name", "Last name", "E-mail" };
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Skin.Label(this, labels[i], 10, 10 + i * 30, 80);
                boxes[i] = Skin.Text(this, labels[i].Replace(" ", "").Replace("-", "") + "Text", 90, 10 + i * 30, 190);
            }
            GroupText = boxes[0]; FirstnameText = boxes[1]; LastnameText = boxes[2]; EmailText = boxes[3];
            Skin.Label(this, "Arrival", 300, 10, 70);
            ArrivalPicker = Skin.Date(this, "ArrivalPicker", 370, 10, DateTime.Today);
            Skin.Label(this, "Departure", 300, 40, 70);
            DeparturePicker = Skin.Date(this, "DeparturePicker", 370, 40, DateTime.Today.AddDays(1));
            Skin.Label(this, "Adults a room", 300, 70, 70);
            AdultsNumber = Skin.Number(this, "AdultsNumber", 370, 70, 2);
            Skin.Label(this, "Rate", 300, 100, 70);
            RateCombo = Skin.Combo(this, "RateCombo", 370, 100, 180);
            Skin.Fill(RateCombo, Skin.Rates(), r => r.RateNameID, r => r.Name, SdlCache.ActiveVenueDefaultRateNameID);
            Skin.Label(this, "Rooms free for the whole stay (tick those to book)", 10, 132, 400);
            RoomsList = Skin.List(this, "RoomsList", 10, 154, 540, 200, "Room:150", "Room type:180", "Description:180");
            RoomsList.CheckBoxes = true;
            MessageLabel = Skin.Label(this, "", 10, 362, 540);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "BookButton", "Book", 360, 404, new EventHandler(BookButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 460, 404, delegate { Close(); });
            CancelButton = close;
        }

        private void loadRooms()
        {
            // Ticks are read before the list is cleared, so rooms still free stay ticked after a
            // date change while rooms no longer free drop out.
            List<int> ticked = RoomsList.CheckedItems.Cast<ListViewItem>().Select(i => ((BrameviaProduct)i.Tag).ProductID).ToList();
            if (mProductID > 0) ticked.Add(mProductID);
            RoomsList.Items.Clear();
            if (DeparturePicker.Value.Date <= ArrivalPicker.Value.Date) return;
            foreach (BrameviaProduct room in Skin.FreeRooms(-1, ArrivalPicker.Value, DeparturePicker.Value, -1))
                Skin.Row(RoomsList, room, room.Name, SdlCache.GetProductTypesName(room.ProductTypeID), room.Description).Checked = ticked.Contains(room.ProductID);
            // Cleared only once rooms have been listed, so an empty stay keeps the pre-ticked room
            // for the next load.
            mProductID = -1;
        }

        private void BookButton_Click(object sender, EventArgs e)
        {
            List<int> rooms = RoomsList.CheckedItems.Cast<ListViewItem>().Select(i => ((BrameviaProduct)i.Tag).ProductID).ToList();
            if (GroupText.Text.Trim() == "")
            {
                MessageLabel.Text = "Give the group's name.";
                return;
            }
            // For an existing group the contact comes from its folio; for a new one Skin.Guest
            // gives it from the names typed.
            int contactID = mGroupFolio > 0 ? SdlDB.DBServer.GetContactID(mGroupFolio) : Skin.Guest(FirstnameText.Text, LastnameText.Text, EmailText.Text, "");
            if (contactID <= 0)
            {
                MessageLabel.Text = "Give the name of the person booking.";
                return;
            }
            string message;
            List<BrameviaReservation> saved = Skin.Book(rooms, ArrivalPicker.Value, DeparturePicker.Value, contactID, true, GroupText.Text, (short)AdultsNumber.Value,
                Skin.ComboID(RateCombo), mGroupFolio, out message);
            // The first room saved becomes the group folio, so a later Book joins the same group.
            if (saved.Count > 0 && mGroupFolio <= 0) mGroupFolio = saved[0].ReservationID;
            // With every ticked room saved the dialog closes with OK; e.g. 4 ticked and 3 saved
            // instead reloads the rooms and shows "... 3 rooms were booked in group folio"
            // followed by its number.
            if (saved.Count == rooms.Count)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            loadRooms();
            MessageLabel.Text = message + (saved.Count > 0 ? " " + saved.Count + " rooms were booked in group folio " + mGroupFolio + "." : "");
        }
    }
}
