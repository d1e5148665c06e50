/*
 * A base form for holding rooms without a guest: each hold is a reservation whose GroupName is
 * mKind and whose contact is unset, so it occupies the room like any booking. pAllocation picks
 * the account variant, which sets AgentID and OtherAccID from the account combo, or the
 * out-of-service variant, which keeps the reason in Remarks and marks the hold NoMove and
 * confirmed. loadLists refills both lists when the dates or the account change and after each hold
 * or release.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace ShSkins
{
    /// <summary>
    /// Rooms held for a period without a guest, each hold a reservation named by its kind (its group name) so
    /// that the chart shows it and no booking takes the room: rooms allocated to an account (SuhAllocForm) or
    /// out of service for a reason (SuhBlockRoomForm). The rooms free for the period are ticked to hold them;
    /// a hold chosen in the list is released.
    /// </summary>
    public abstract class RoomHoldForm : FormTemplate
    {
        private readonly bool mAllocation;
        private readonly string mKind;
        private ComboBox AccountCombo;
        private TextBox ReasonText;
        private DateTimePicker FromPicker, ToPicker;
        private ListView RoomsList, HoldsList;
        private Label MessageLabel;

        internal RoomHoldForm(bool pAllocation)
        {
            mAllocation = pAllocation;
            // mKind is both the search text and the marker that tells a hold from a booking.
            mKind = pAllocation ? "Allocation" : "Out of service";
            // InitializeComponent reads mAllocation, so it must be set first.
            InitializeComponent();
            loadLists();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, mAllocation ? "Allocations" : "Rooms out of service", 700, 420);
            Skin.Label(this, mAllocation ? "Account" : "Reason", 10, 10, 60);
            if (mAllocation)
            {
                AccountCombo = Skin.Combo(this, "AccountCombo", 70, 10, 220);
                Skin.Fill(AccountCombo, (SdlCache.Accounts ?? new List<AccountsStruct>()).Where(a => a.mIsActive).OrderBy(a => a.mName), a => a.mAccountID, a => a.mName, -1);
                AccountCombo.SelectedIndexChanged += delegate { loadLists(); };
            }
            else ReasonText = Skin.Text(this, "ReasonText", 70, 10, 220);
            Skin.Label(this, "From", 300, 10, 40);
            FromPicker = Skin.Date(this, "FromPicker", 340, 10, DateTime.Today);
            Skin.Label(this, "To", 500, 10, 25);
            ToPicker = Skin.Date(this, "ToPicker", 525, 10, DateTime.Today.AddDays(1));
            FromPicker.ValueChanged += delegate { loadLists(); };
            ToPicker.ValueChanged += delegate { loadLists(); };
            Skin.Label(this, "Rooms free for the period", 10, 42, 250);
            RoomsList = Skin.List(this, "RoomsList", 10, 64, 250, 270, "Room:110", "Room type:120");
            RoomsList.CheckBoxes = true;
            Skin.Label(this, mAllocation ? "The account's allocations" : "Rooms out of service", 270, 42, 300);
            HoldsList = Skin.List(this, "HoldsList", 270, 64, 420, 270, "Folio:55", "Room:90", "From:85", "To:85", mAllocation ? "Account:100" : "Reason:100");
            MessageLabel = Skin.Label(this, "", 10, 342, 680);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "HoldButton", mAllocation ? "Allocate" : "Out of service", 10, 380, new EventHandler(HoldButton_Click), 120);
            Skin.Button(this, "ReleaseButton", mAllocation ? "De-allocate" : "Back in service", 270, 380, new EventHandler(ReleaseButton_Click), 120);
            Button close = Skin.Button(this, "CloseButton", "Close", 600, 380, delegate { Close(); });
            CancelButton = close;
        }

        private int accountID()
        {
            // Out-of-service forms have no AccountCombo, hence -1.
            return mAllocation ? Skin.ComboID(AccountCombo) : -1;
        }

        private void loadLists()
        {
            RoomsList.Items.Clear();
            HoldsList.Items.Clear();
            // A stay of zero or fewer nights leaves both lists empty.
            if (ToPicker.Value.Date <= FromPicker.Value.Date) return;
            foreach (BrameviaProduct room in Skin.FreeRooms(-1, FromPicker.Value, ToPicker.Value, -1))
                Skin.Row(RoomsList, room, room.Name, SdlCache.GetProductTypesName(room.ProductTypeID));
            List<BrameviaReservation> holds = SdlDB.DBServer.SearchReservations(mKind, FromPicker.Value.Date, ToPicker.Value.Date, false) ?? new List<BrameviaReservation>();
            // Only exact GroupName matches with no contact count as holds, so a guest booking
            // whose group shares the name is left out; allocations are further limited to the
            // chosen account.
            foreach (BrameviaReservation r in holds.Where(r => r.GroupName == mKind && r.ContactID <= 0 && (!mAllocation || r.AgentID == accountID())).OrderBy(r => r.DateArrival))
                Skin.Row(HoldsList, r, r.ReservationID, SdlCache.GetProductName(r.ProductID), r.DateArrival, r.DateDeparture, mAllocation ? SdlCache.GetAccountName(r.AgentID) : r.Remarks);
        }

        private void HoldButton_Click(object sender, EventArgs e)
        {
            List<BrameviaProduct> rooms = RoomsList.CheckedItems.Cast<ListViewItem>().Select(i => (BrameviaProduct)i.Tag).ToList();
            // Checks run in order, ticked rooms, then account, then reason, and the first one
            // failing is shown.
            string why = rooms.Count == 0 ? "Tick the rooms." : mAllocation && accountID() <= 0 ? "Choose the account." : !mAllocation && ReasonText.Text.Trim() == "" ? "Give the reason." : "";
            MessageLabel.Text = why;
            if (why != "") return;
            foreach (BrameviaProduct room in rooms)
            {
                BrameviaReservation hold = Skin.NewReservation(room.ProductID, FromPicker.Value, ToPicker.Value, -1);
                hold.GroupName = mKind;
                // No guest sleeps in a hold, so it counts no adults.
                hold.Adults = 0;
                if (mAllocation) hold.AgentID = hold.OtherAccID = accountID();
                else
                {
                    hold.Remarks = ReasonText.Text.Trim();
                    hold.NoMove = true;
                    hold.ReservationStatusID = Skin.Confirmed;
                }
                // Saving stops at the first failure; rooms saved before it stay held, and the last
                // message from Save is shown once the lists reload.
                if (!Skin.Save(ref hold, out why)) break;
            }
            loadLists();
            MessageLabel.Text = why;
        }

        private void ReleaseButton_Click(object sender, EventArgs e)
        {
            // Releasing cancels the hold rather than deleting it: it is marked inactive with date,
            // reason and user, and the activity is logged only when the save succeeds.
            BrameviaReservation hold = Skin.Selected<BrameviaReservation>(HoldsList);
            if (hold == null) return;
            hold.IsActive = false;
            hold.CancelDate = DateTime.Now;
            hold.CancelReason = mAllocation ? "De-allocated" : "Back in service";
            hold.CancelByUserID = SdlCache.ActiveUserID;
            if (!SdlDB.DBServer.SaveReservation(ref hold, SdlCache.ActiveUserID)) MessageLabel.Text = "The room could not be released.";
            else SdlDB.DBServer.AddActivity(hold.CancelReason + ": " + SdlCache.GetProductName(hold.ProductID) + ", folio " + hold.ReservationID, JalvaVel.LordaliaWCF.Enums.ActivityCategory.Reservation, hold.ReservationID, SdlCache.ActiveUserID);
            loadLists();
        }
    }
}
