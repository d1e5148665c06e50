/*
 * Shows one reservation in an editable form, either loaded by its ID or built new from a place on
 * the chart, and moves it through its life cycle using Skin helpers. mRes holds the reservation
 * and mContact its guest. showReservation copies both into the controls once, and showStatus
 * recomputes the title, status, balance and enabled buttons after each action. Save writes the
 * controls back into mRes and saves the guest before the reservation. Every change that succeeds
 * calls refreshHost, so any subscriber to the static event redraws.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SuhCalndr;

namespace ShSkins
{
    /// <summary>
    /// The reservation folio: its guest, room, stay, rate and remarks, its status and balance. Save keeps the
    /// changes (the room must be free for the stay); Check in and Check out move the guest in and out (Check in
    /// then encodes the key cards on the venue's encoder, BelsaTro.CheckInGuestOnEncoder); Charge posts a product, Charge stay the nights at the
    /// reservation's rate; Transactions opens the folio's account; Documents opens the stay's documents
    /// (DorraVan.SulWordApplication); Cancel reservation cancels it (SuhDataAccess.CancelReservation). Made from a
    /// place on the chart (SuhWhere) it is a new reservation until saved.
    /// </summary>
    public class SuhReserSkin1 : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// The reservation being edited. A ReservationID of 0 or below means it is not stored yet,
        /// and showStatus then disables everything except Save.
        /// </summary>
        private BrameviaReservation mRes;
        /// <summary>
        /// The guest's contact, or null when there is none. saveGuest replaces it with the stored
        /// contact when a new guest is made.
        /// </summary>
        private SdlContact mContact;
        private TextBox FirstnameText, LastnameText, EmailText, CellText, GroupText, RemarksText;
        private ComboBox RoomCombo, RateCombo;
        private DateTimePicker ArrivalPicker, DeparturePicker;
        private NumericUpDown AdultsNumber, ChildrenNumber;
        private Label StatusLabel, BalanceLabel, MessageLabel;
        private Button SaveButton, CheckInButton, CheckOutButton, ChargeButton, ChargeStayButton, TransactionsButton, DocumentsButton, CancelResButton;

        public SuhReserSkin1(int pReservationID)
        {
            InitializeComponent();
            mRes = SdlDB.DBServer.LoadReservation1(pReservationID);
            // With no reservation, the form shows only the message and a disabled Save.
            // showReservation is skipped because it reads mRes.
            if (mRes == null)
            {
                Text = "Folio #" + pReservationID;
                MessageLabel.Text = "Reservation " + pReservationID + " was not found.";
                SaveButton.Enabled = false;
                return;
            }
            // The guest is the first contact carried on the reservation. Failing that, it is
            // loaded by ContactID, and it stays null when ContactID is not above zero.
            mContact = mRes.Contacts != null && mRes.Contacts.Count > 0 ? mRes.Contacts[0] : (mRes.ContactID > 0 ? SdlDB.DBServer.LoadContact(mRes.ContactID) : null);
            showReservation();
        }

        public SuhReserSkin1(SuhWhere pWhere)
        {
            InitializeComponent();
            mContact = pWhere.mContactID > 0 ? SdlDB.DBServer.LoadContact(pWhere.mContactID) : null;
            // A chart place with no contact passes -1 as the contact ID. A null start time, end
            // time or description from the chart becomes an empty string.
            mRes = Skin.NewReservation(pWhere.mRmID, pWhere.mDateArr, pWhere.mDateDep, mContact == null ? -1 : mContact.ContactID);
            mRes.StartTime = pWhere.mStartTime ?? "";
            mRes.EndTime = pWhere.mEndTime ?? "";
            mRes.Remarks = pWhere.mDesc ?? "";
            showReservation();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Reservation", 660, 390);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimizeBox = true;
            ShowInTaskbar = true;
            GroupBox guest = Skin.Put(this, new GroupBox(), "GuestGroup", 10, 8, 300, 160);
            guest.Text = "Guest";
            string[] labels = { "First name", "Last name", "E-mail", "Cell phone" };
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Skin.Label(guest, labels[i], 10, 22 + i * 32, 80);
                boxes[i] = Skin.Text(guest, labels[i].Replace(" ", "").Replace("-", "") + "Text", 95, 22 + i * 32, 190);
            }
            FirstnameText = boxes[0]; LastnameText = boxes[1]; EmailText = boxes[2]; CellText = boxes[3];

            GroupBox stay = Skin.Put(this, new GroupBox(), "StayGroup", 320, 8, 330, 290);
            stay.Text = "Stay";
            Skin.Label(stay, "Room", 10, 22, 80);
            RoomCombo = Skin.Combo(stay, "RoomCombo", 95, 22, 220);
            Skin.Label(stay, "Arrival", 10, 54, 80);
            ArrivalPicker = Skin.Date(stay, "ArrivalPicker", 95, 54, DateTime.Today);
            Skin.Label(stay, "Departure", 10, 86, 80);
            DeparturePicker = Skin.Date(stay, "DeparturePicker", 95, 86, DateTime.Today.AddDays(1));
            Skin.Label(stay, "Adults", 10, 118, 80);
            AdultsNumber = Skin.Number(stay, "AdultsNumber", 95, 118, 0);
            Skin.Label(stay, "Children", 185, 118, 55);
            ChildrenNumber = Skin.Number(stay, "ChildrenNumber", 240, 118, 0);
            ChildrenNumber.Width = 75;
            Skin.Label(stay, "Rate", 10, 150, 80);
            RateCombo = Skin.Combo(stay, "RateCombo", 95, 150, 220);
            Skin.Label(stay, "Group", 10, 182, 80);
            GroupText = Skin.Text(stay, "GroupText", 95, 182, 220);
            Skin.Label(stay, "Remarks", 10, 214, 80);
            RemarksText = Skin.Text(stay, "RemarksText", 95, 214, 220);
            RemarksText.Multiline = true;
            RemarksText.Height = 62;

            StatusLabel = Skin.Label(this, "", 10, 180, 300);
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Font = new Font(Font, FontStyle.Bold);
            BalanceLabel = Skin.Label(this, "", 10, 206, 300);
            BalanceLabel.Name = "BalanceLabel";
            MessageLabel = Skin.Label(this, "", 10, 232, 300);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            MessageLabel.Height = 60;

            SaveButton = Skin.Button(this, "SaveButton", "Save", 10, 310, new EventHandler(SaveButton_Click));
            CheckInButton = Skin.Button(this, "CheckInButton", "Check in", 110, 310, delegate { checkInOut(true); });
            CheckOutButton = Skin.Button(this, "CheckOutButton", "Check out", 210, 310, delegate { checkInOut(false); });
            ChargeButton = Skin.Button(this, "ChargeButton", "Charge...", 320, 310, delegate { charge(false); });
            ChargeStayButton = Skin.Button(this, "ChargeStayButton", "Charge stay...", 420, 310, delegate { charge(true); });
            TransactionsButton = Skin.Button(this, "TransactionsButton", "Transactions", 520, 310, new EventHandler(TransactionsButton_Click), 130);
            CancelResButton = Skin.Button(this, "CancelResButton", "Cancel reservation", 10, 352, new EventHandler(CancelResButton_Click), 130);
            DocumentsButton = Skin.Button(this, "DocumentsButton", "Documents...", 150, 352, new EventHandler(DocumentsButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 560, 352, delegate { Close(); });
            CancelButton = close;
        }

        private void showReservation()
        {
            FirstnameText.Text = mContact == null ? "" : mContact.Firstname;
            LastnameText.Text = mContact == null ? "" : mContact.Lastname;
            EmailText.Text = mContact == null ? "" : mContact.EmailAddress;
            CellText.Text = mContact == null ? "" : mContact.TelNumberCell;
            // Rooms are labelled "name (type name)", and the reservation's room is preselected.
            Skin.Fill(RoomCombo, Skin.Rooms(-1), r => r.ProductID, r => r.Name + " (" + SdlCache.GetProductTypesName(r.ProductTypeID) + ")", mRes.ProductID);
            // Dates at or below the picker's minimum, such as an unset DateTime, fall back to
            // today, and a missing departure falls back to one night after arrival. Without this,
            // setting a Value below the picker's range would throw.
            ArrivalPicker.Value = mRes.DateArrival > DateTimePicker.MinimumDateTime ? mRes.DateArrival.Date : DateTime.Today;
            DeparturePicker.Value = mRes.DateDeparture > DateTimePicker.MinimumDateTime ? mRes.DateDeparture.Date : ArrivalPicker.Value.AddDays(1);
            // Negative counts are shown as 0.
            AdultsNumber.Value = Math.Max((short)0, mRes.Adults);
            ChildrenNumber.Value = Math.Max((short)0, mRes.Child1);
            Skin.Fill(RateCombo, Skin.Rates(), r => r.RateNameID, r => r.Name, mRes.RateNameID);
            GroupText.Text = mRes.GroupName ?? "";
            RemarksText.Text = mRes.Remarks ?? "";
            showStatus();
        }

        private void showStatus()
        {
            bool saved = mRes.ReservationID > 0;
            // A stored reservation is titled with its folio number and guest name. withGuest first
            // attaches mContact when the reservation carries no contacts.
            Text = saved ? "Folio #" + mRes.ReservationID + " - " + Skin.GuestName(withGuest()) : "New reservation";
            // An inactive stored reservation reads "Cancelled" whatever its status ID.
            StatusLabel.Text = saved ? (mRes.IsActive ? Skin.StatusName(mRes.ReservationStatusID) : "Cancelled") : "Not saved yet";
            BalanceLabel.Text = saved ? "Balance: " + Skin.Money(Skin.Balance(mRes.ReservationID)) : "";
            // Check in is allowed only from Confirmed or Provisional, and check out only from
            // InHouse. Charging, transactions and cancelling need a stored, active reservation,
            // while documents need only a stored one.
            CheckInButton.Enabled = saved && mRes.IsActive && (mRes.ReservationStatusID == Skin.Confirmed || mRes.ReservationStatusID == Skin.Provisional);
            CheckOutButton.Enabled = saved && mRes.IsActive && mRes.ReservationStatusID == Skin.InHouse;
            ChargeButton.Enabled = ChargeStayButton.Enabled = TransactionsButton.Enabled = CancelResButton.Enabled = saved && mRes.IsActive;
            DocumentsButton.Enabled = saved;
        }

        private BrameviaReservation withGuest()
        {
            // Changes mRes itself: the contact list is set only when it is null or empty, so an
            // existing list is never replaced.
            if (mContact != null && (mRes.Contacts == null || mRes.Contacts.Count == 0))
                mRes.Contacts = new System.Collections.Generic.List<SdlContact> { mContact };
            return mRes;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            MessageLabel.Text = "";
            // Some name is required, but any one of first name, last name or group is enough.
            if (FirstnameText.Text.Trim() == "" && LastnameText.Text.Trim() == "" && GroupText.Text.Trim() == "")
            {
                MessageLabel.Text = "Give the guest's name.";
                return;
            }
            // res is the same object as mRes, so the control values land in mRes even when the
            // save below fails. Save takes it by ref and may hand back another instance, which is
            // then kept.
            BrameviaReservation res = mRes;
            res.ProductID = Skin.ComboID(RoomCombo);
            res.DateArrival = ArrivalPicker.Value.Date;
            res.DateDeparture = DeparturePicker.Value.Date;
            res.Adults = (short)AdultsNumber.Value;
            res.Child1 = (short)ChildrenNumber.Value;
            res.RateNameID = Skin.ComboID(RateCombo);
            res.GroupName = GroupText.Text.Trim();
            res.Remarks = RemarksText.Text.Trim();
            // IsConfRoom follows the chosen room's product, so it must be set after ProductID.
            res.IsConfRoom = SdlCache.IsConference(res.ProductID);
            // The guest is saved first so that a new contact's ID is already on res when the
            // reservation is stored.
            if (!saveGuest(res)) return;
            string message;
            if (!Skin.Save(ref res, out message))
            {
                MessageLabel.Text = message;
                return;
            }
            mRes = res;
            showStatus();
            refreshHost();
        }

        /// <summary>The guest's details kept on their contact; a reservation without one gets the contact named.</summary>
        private bool saveGuest(BrameviaReservation pRes)
        {
            // With neither first nor last name there is no guest to save, and that counts as
            // success, so a group-only reservation passes.
            if (FirstnameText.Text.Trim() == "" && LastnameText.Text.Trim() == "") return true;
            // An existing contact is updated in place from the four boxes. If its save fails,
            // control falls through to the error message.
            if (mContact != null && mContact.ContactID > 0)
            {
                mContact.Firstname = FirstnameText.Text.Trim();
                mContact.Lastname = LastnameText.Text.Trim();
                mContact.EmailAddress = EmailText.Text.Trim();
                mContact.TelNumberCell = CellText.Text.Trim();
                if (SdlDB.DBServer.SaveContact(ref mContact, SdlCache.ActiveUserID)) return true;
            }
            else
            {
                // Otherwise Skin.Guest is given the untrimmed fields. When it returns an ID above
                // zero, that contact is loaded into mContact, set on the reservation and linked
                // through AddContact.
                int contactID = Skin.Guest(FirstnameText.Text, LastnameText.Text, EmailText.Text, CellText.Text);
                if (contactID > 0)
                {
                    mContact = SdlDB.DBServer.LoadContact(contactID);
                    pRes.ContactID = contactID;
                    SdlDB.DBServer.AddContact(ref pRes, contactID);
                    return true;
                }
            }
            MessageLabel.Text = "The guest could not be saved.";
            return false;
        }

        private void checkInOut(bool pIn)
        {
            // Skin.CheckInOut returns null on success and a message otherwise. The message, or an
            // empty string, is shown.
            string message = Skin.CheckInOut(this, mRes, pIn);
            MessageLabel.Text = message ?? "";
            if (message != null) return;
            // Key cards are encoded only after a successful check-in, never on check-out.
            if (pIn) BelsaTro.BelsaTro.CheckInGuestOnEncoder(mRes.ReservationID);
            showStatus();
            refreshHost();
        }

        private void charge(bool pStay)
        {
            // pStay tells SuhCharge whether to charge the stay rather than a single product. The
            // form refreshes only when that dialog returns OK.
            SuhCharge frm = new SuhCharge(mRes, -1, pStay);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                showStatus();
                refreshHost();
            }
        }

        private void TransactionsButton_Click(object sender, EventArgs e)
        {
            SuhTransSkin1 frm = new SuhTransSkin1(mRes.ReservationID);
            // Transactions opens modeless, so this folio may be closed first. Its closing
            // refreshes the balance only while this form still exists.
            frm.FormClosed += delegate { if (!IsDisposed) showStatus(); };
            frm.Show();
        }

        /// <summary>
        /// The stored stay's documents: for its guest, mailed to whoever booked it (else the guest), with its transactions
        /// and its group's stays.
        /// </summary>
        private void DocumentsButton_Click(object sender, EventArgs e)
        {
            // The reservation is reloaded from the server, so the documents use stored data rather
            // than unsaved edits in the form.
            BrameviaReservation res = SdlDB.DBServer.LoadReservation1(mRes.ReservationID);
            using (DorraVan.SulWordApplication frm = new DorraVan.SulWordApplication(res, res.ContactID, res.BookedByContactID > 0 ? res.BookedByContactID : res.ContactID,
                Skin.Transactions(res.ReservationID), SdlDB.DBServer.GetGroupReservations(res.GroupReservationFolio), JalvaVel.LordaliaWCF.Enums.WaitListTypeConsts.OnWaitlist))
                frm.ShowDialog(this);
        }

        private void CancelResButton_Click(object sender, EventArgs e)
        {
            // When CancelReservation returns false, the form is left as it is.
            if (!SulUtils.SuhDataAccess.CancelReservation(mRes, this, SdlDB.DBServer.GetActiveVenue())) return;
            showStatus();
            refreshHost();
        }

        /// <summary>
        /// Static, like the event it raises, so every open folio form notifies the same
        /// subscribers.
        /// </summary>
        private static void refreshHost()
        {
            if (callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
