/*
 * Takes a new reservation through three panels stacked in one place, of which only the current one
 * is visible, with Back, Next and Finish enabled according to the page. Next on the first page
 * checks the dates, asks Skin.FreeRooms for the rooms free over the stay and fills the room list
 * before moving on. Finish gets a contact id for the guest, builds the reservation for the chosen
 * room with the counts, rate, status and remarks, and saves it. The dialog closes with OK only
 * when the save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;

namespace ShWizards
{
    /// <summary>
    /// A new reservation in three steps: the stay (dates, room type, guests), a room free for the whole stay
    /// with its rate and status, and the guest (found among the venue's contacts by name and e-mail, or added).
    /// Finish saves the reservation; the ribbon then redraws the chart.
    /// </summary>
    public class ReservationWizard : FormTemplate
    {
        /// <summary>
        /// One panel per step, all at the same position and size; showPage makes only the current
        /// one visible.
        /// </summary>
        private Panel[] mPages;
        /// <summary>
        /// Index of the visible step, from 0 to 2; the Back button steps down from it.
        /// </summary>
        private int mPage = 0;
        private DateTimePicker ArrivalPicker, DeparturePicker;
        private ComboBox RoomTypeCombo, RateCombo, StatusCombo;
        private NumericUpDown AdultsNumber, ChildrenNumber;
        private ListView RoomsList;
        private TextBox FirstnameText, LastnameText, EmailText, CellText, RemarksText;
        private Label MessageLabel, StepLabel;
        private Button BackButton, NextButton, FinishButton;
        /// <summary>
        /// Rooms found for the stay last checked; rebuilt each time Next leaves the first page.
        /// </summary>
        private List<BrameviaProduct> mFreeRooms = new List<BrameviaProduct>();

        public ReservationWizard()
        {
            InitializeComponent();
            showPage(0);
        }

        /// <summary>
        /// Text box names are built from the labels with spaces and hyphens removed, so "E-mail"
        /// gives EmailText and "Cell phone" gives CellphoneText. The room type list starts with
        /// Any, whose id is -1.
        /// </summary>
        private void InitializeComponent()
        {
            Skin.Dialog(this, "New reservation", 520, 330);
            StepLabel = Skin.Label(this, "", 12, 8, 490);
            StepLabel.Font = new Font(Font, FontStyle.Bold);
            mPages = new Panel[3];
            for (int i = 0; i < mPages.Length; i++) mPages[i] = Skin.Put(this, new Panel(), "Page" + i, 12, 34, 496, 210);

            Panel p = mPages[0];
            Skin.Label(p, "Arrival", 0, 0);
            ArrivalPicker = Skin.Date(p, "ArrivalPicker", 110, 0, DateTime.Today);
            Skin.Label(p, "Departure", 0, 32);
            DeparturePicker = Skin.Date(p, "DeparturePicker", 110, 32, DateTime.Today.AddDays(1));
            Skin.Label(p, "Room type", 0, 64);
            RoomTypeCombo = Skin.Combo(p, "RoomTypeCombo", 110, 64, 220);
            RoomTypeCombo.Items.Add(new SdlCache.ComboStruct { mID = -1, mDesc = "Any" });
            foreach (BrameviaProductType t in Skin.RoomTypes()) RoomTypeCombo.Items.Add(new SdlCache.ComboStruct { mID = t.ProductTypeID, mDesc = t.Name });
            RoomTypeCombo.SelectedIndex = 0;
            Skin.Label(p, "Adults", 0, 96);
            AdultsNumber = Skin.Number(p, "AdultsNumber", 110, 96, 2);
            Skin.Label(p, "Children", 0, 128);
            ChildrenNumber = Skin.Number(p, "ChildrenNumber", 110, 128, 0);

            p = mPages[1];
            RoomsList = Skin.List(p, "RoomsList", 0, 0, 496, 130, "Room:160", "Room type:160", "Description:160");
            Skin.Label(p, "Rate", 0, 142);
            RateCombo = Skin.Combo(p, "RateCombo", 110, 142, 220);
            Skin.Fill(RateCombo, Skin.Rates(), r => r.RateNameID, r => r.Name, SdlCache.ActiveVenueDefaultRateNameID);
            Skin.Label(p, "Status", 0, 174);
            StatusCombo = Skin.Combo(p, "StatusCombo", 110, 174, 220);
            Skin.Fill(StatusCombo, new[] { Skin.Provisional, Skin.Confirmed }, s => s, Skin.StatusName, Skin.Provisional);

            p = mPages[2];
            string[] labels = { "First name", "Last name", "E-mail", "Cell phone", "Remarks" };
            TextBox[] boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Skin.Label(p, labels[i], 0, i * 32);
                boxes[i] = Skin.Text(p, labels[i].Replace(" ", "").Replace("-", "") + "Text", 110, i * 32, 300);
            }
            FirstnameText = boxes[0]; LastnameText = boxes[1]; EmailText = boxes[2]; CellText = boxes[3]; RemarksText = boxes[4];

            MessageLabel = Skin.Label(this, "", 12, 250, 496);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            BackButton = Skin.Button(this, "BackButton", "< Back", 130, 292, delegate { showPage(mPage - 1); }, 85);
            NextButton = Skin.Button(this, "NextButton", "Next >", 220, 292, new EventHandler(NextButton_Click), 85);
            FinishButton = Skin.Button(this, "FinishButton", "Finish", 325, 292, new EventHandler(FinishButton_Click), 85);
            Button cancel = Skin.Button(this, "CancelButton", "Cancel", 420, 292, null, 85);
            cancel.DialogResult = DialogResult.Cancel;
            CancelButton = cancel;
        }

        /// <summary>
        /// pPage must be 0, 1 or 2, since the step titles array has three entries. The message is
        /// cleared here, so any message must be set after calling showPage.
        /// </summary>
        private void showPage(int pPage)
        {
            mPage = pPage;
            for (int i = 0; i < mPages.Length; i++) mPages[i].Visible = i == pPage;
            StepLabel.Text = new[] { "1. The stay", "2. The room and its rate", "3. The guest" }[pPage];
            BackButton.Enabled = pPage > 0;
            NextButton.Enabled = pPage < mPages.Length - 1;
            FinishButton.Enabled = pPage == mPages.Length - 1;
            MessageLabel.Text = "";
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            if (mPage == 0)
            {
                // Only the dates are compared, so a stay needs at least one night: the same
                // arrival and departure date is refused.
                if (DeparturePicker.Value.Date <= ArrivalPicker.Value.Date)
                {
                    MessageLabel.Text = "The departure must be after the arrival.";
                    return;
                }
                // The room type id is -1 when Any is chosen; the free rooms are listed with name,
                // type name and description.
                mFreeRooms = Skin.FreeRooms(Skin.ComboID(RoomTypeCombo), ArrivalPicker.Value, DeparturePicker.Value, -1);
                RoomsList.Items.Clear();
                foreach (BrameviaProduct room in mFreeRooms) Skin.Row(RoomsList, room, room.Name, SdlCache.GetProductTypesName(room.ProductTypeID), room.Description);
                if (RoomsList.Items.Count > 0) RoomsList.Items[0].Selected = true;
                showPage(1);
                // Set after showPage, which clears the message. The user still reaches the room
                // page with an empty list, and Next there asks for a room.
                if (mFreeRooms.Count == 0) MessageLabel.Text = "No room is free for the whole stay.";
            }
            else if (Skin.Selected<BrameviaProduct>(RoomsList) == null) MessageLabel.Text = "Choose a room.";
            else showPage(2);
        }

        private void FinishButton_Click(object sender, EventArgs e)
        {
            // Either name is enough; only when both are blank is the guest refused.
            if (FirstnameText.Text.Trim() == "" && LastnameText.Text.Trim() == "")
            {
                MessageLabel.Text = "Give the guest's name.";
                return;
            }
            BrameviaProduct room = Skin.Selected<BrameviaProduct>(RoomsList);
            // Skin.Guest gives back the contact id; zero or less stops the save with nothing
            // written for the reservation.
            int contactID = Skin.Guest(FirstnameText.Text, LastnameText.Text, EmailText.Text, CellText.Text);
            if (contactID <= 0)
            {
                MessageLabel.Text = "The guest could not be saved.";
                return;
            }
            BrameviaReservation res = Skin.NewReservation(room.ProductID, ArrivalPicker.Value, DeparturePicker.Value, contactID);
            // The number boxes' values are cast to short for the adult and child counts.
            res.Adults = (short)AdultsNumber.Value;
            res.Child1 = (short)ChildrenNumber.Value;
            // The rate and status come from the combos' ids, filled in InitializeComponent with
            // the venue's default rate and the provisional status preselected.
            res.RateNameID = Skin.ComboID(RateCombo);
            res.ReservationStatusID = Skin.ComboID(StatusCombo);
            res.Remarks = RemarksText.Text.Trim();
            string message;
            // On failure Skin.Save gives the text that is shown, and the dialog stays open so the
            // user can change the entries.
            if (!Skin.Save(ref res, out message))
            {
                MessageLabel.Text = message;
                return;
            }
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
