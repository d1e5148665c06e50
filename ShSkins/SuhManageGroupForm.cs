/*
 * Lists a group's reservations and runs actions on them. loadRooms fetches the group's
 * reservations ordered by id and finds the master whose id equals the folio. It builds a header
 * spanning the earliest arrival to the latest departure and asks the server for the group balance.
 * Every action ends in changed, which reloads, shows a message and raises the static refresh
 * event. That includes closing the rooming list or group folio dialogs.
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
    /// A group's rooms: each reservation of the group with its guest, stay and status, and the group's balance.
    /// Rooms are opened, added, taken out of the group (not the group folio while it has others), checked in
    /// or out together; Rooming list names the guests, Group folio shows the group's details and account.
    /// </summary>
    public class SuhManageGroupForm : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private int mGroupFolio;
        private List<BrameviaReservation> mRooms = new List<BrameviaReservation>();
        private Label HeaderLabel, BalanceLabel, MessageLabel;
        private ListView RoomsList;

        public SuhManageGroupForm(int pGroupReservationID)
        {
            mGroupFolio = pGroupReservationID;
            InitializeComponent();
            loadRooms();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Group " + mGroupFolio, 640, 430);
            HeaderLabel = Skin.Label(this, "", 10, 8, 620);
            HeaderLabel.Font = new Font(Font, FontStyle.Bold);
            RoomsList = Skin.ResList(this, "RoomsList", 10, 34, 620, 260);
            RoomsList.DoubleClick += delegate { BrameviaReservation r = Skin.Selected<BrameviaReservation>(RoomsList); if (r != null) Skin.OpenFolio(r.ReservationID); };
            BalanceLabel = Skin.Label(this, "", 10, 300, 620);
            BalanceLabel.Name = "BalanceLabel";
            MessageLabel = Skin.Label(this, "", 10, 324, 620);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "AddRoomsButton", "Add rooms...", 10, 354, new EventHandler(AddRoomsButton_Click), 100);
            Skin.Button(this, "RemoveButton", "Take out", 115, 354, new EventHandler(RemoveButton_Click));
            Skin.Button(this, "CheckInButton", "Check all in", 210, 354, delegate { checkInOut(true); });
            Skin.Button(this, "CheckOutButton", "Check all out", 305, 354, delegate { checkInOut(false); }, 100);
            Skin.Button(this, "RoomingButton", "Rooming list...", 10, 392, delegate { new SuhGroupList(mGroupFolio).ShowDialog(this); changed(""); }, 100);
            Skin.Button(this, "GroupFolioButton", "Group folio...", 115, 392, delegate { new SuhGroupSkin2(mGroupFolio).ShowDialog(this); changed(""); }, 100);
            Button close = Skin.Button(this, "CloseButton", "Close", 540, 392, delegate { Close(); });
            CancelButton = close;
        }

        private void loadRooms()
        {
            // A null result becomes an empty list, so master is null and the header reports that
            // the group has no rooms.
            mRooms = (SdlDB.DBServer.GetGroupReservations(mGroupFolio) ?? new List<BrameviaReservation>()).OrderBy(r => r.ReservationID).ToList();
            BrameviaReservation master = mRooms.FirstOrDefault(r => r.ReservationID == mGroupFolio);
            if (master != null) Text = "Group " + mGroupFolio + " - " + master.GroupName;
            // Min and Max run only when master exists, so mRooms is never empty there. Example:
            // rooms staying 3–5 May and 4–7 May show "03 May to 07 May" followed by the year.
            HeaderLabel.Text = master == null ? "Group folio " + mGroupFolio + " has no rooms." :
                "Group " + master.GroupName + " (folio " + mGroupFolio + "), " + mRooms.Count + " rooms, " + mRooms.Min(r => r.DateArrival).ToString("dd MMM") + " to " + mRooms.Max(r => r.DateDeparture).ToString("dd MMM yyyy");
            Skin.ShowReservations(RoomsList, mRooms);
            BalanceLabel.Text = "Group balance: " + Skin.Money(SdlDB.DBServer.CalculateBalanceOnGroup(mGroupFolio));
        }

        private void changed(string pMessage)
        {
            loadRooms();
            MessageLabel.Text = pMessage;
            if (callerRefreshFunc != null) callerRefreshFunc();
        }

        private void AddRoomsButton_Click(object sender, EventArgs e)
        {
            // The master is required; its dates prefill the booking form and its folio is the
            // group the new rooms join.
            BrameviaReservation master = mRooms.FirstOrDefault(r => r.ReservationID == mGroupFolio);
            if (master == null) return;
            if (new SuhGroupBookForm(master.DateArrival, master.DateDeparture, mGroupFolio, -1).ShowDialog(this) == DialogResult.OK) changed("");
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            BrameviaReservation res = Skin.Selected<BrameviaReservation>(RoomsList);
            if (res == null) return;
            // The master can be taken out only when it is the group's last room.
            if (res.ReservationID == mGroupFolio && mRooms.Count > 1)
            {
                MessageLabel.Text = "The group folio stays in the group while it has other rooms.";
                return;
            }
            // Passing -1 takes the reservation out of its group, as the message that follows
            // reports.
            SdlDB.DBServer.ChangeGroupFolio(res.ReservationID, -1);
            changed("Folio " + res.ReservationID + " is no longer in the group.");
        }

        /// <summary>Checks in the rooms that may be (confirmed or provisional, arrived), or checks out those in house.</summary>
        private void checkInOut(bool pIn)
        {
            int done = 0;
            string why = "";
            // Check in considers rooms at or below Provisional and check out only InHouse ones;
            // other rooms are skipped without a message.
            foreach (BrameviaReservation res in mRooms.Where(r => pIn ? r.ReservationStatusID <= Skin.Provisional : r.ReservationStatusID == Skin.InHouse))
            {
                // Skin.CheckInOut returns null on success; a non-empty text is a failure reason,
                // and only the last one is kept. An empty string counts as neither.
                string message = Skin.CheckInOut(this, res, pIn);
                if (message == null) done++;
                else if (message != "") why = message;
            }
            // Example: three rooms, two done and one failing, give "2 rooms checked in." followed
            // by the reason.
            changed(done + " rooms checked " + (pIn ? "in." : "out.") + (why == "" ? "" : " " + why));
        }
    }
}
