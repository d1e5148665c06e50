/*
 * Searches stored reservations by text over a date range, shows the hits, and either opens a folio
 * or, in select mode, hands the chosen ID back to the caller. Each search replaces the whole list
 * with the server's result. Reinstate re-saves a cancelled hit as active, then repeats the search
 * so the list shows its new state. Select mode is fixed at construction and decides the title, the
 * Open button's caption and whether Reinstate exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace ShSkins
{
    /// <summary>
    /// Finds reservations by guest, group or folio number over a period, the cancelled ones too when asked.
    /// Open shows the folio; Reinstate makes a cancelled reservation active again when its room is still free.
    /// To pick one (pSelectOnly) Select, or a double-click, sets ReservationID and closes.
    /// </summary>
    public class SuhSearchForm : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// Stays -1 until a reservation is chosen in select mode; the caller reads it after an OK
        /// result.
        /// </summary>
        public int ReservationID = -1;

        private bool mSelectOnly;
        private TextBox SearchText;
        private DateTimePicker FromPicker, ToPicker;
        private CheckBox CancelledCheck;
        private ListView ResultsList;
        private Label MessageLabel;

        public SuhSearchForm() : this(false)
        {
        }

        public SuhSearchForm(bool pSelectOnly)
        {
            mSelectOnly = pSelectOnly;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, mSelectOnly ? "Choose a reservation" : "Search reservations", 640, 420);
            Skin.Label(this, "Guest, group or folio", 10, 10, 130);
            SearchText = Skin.Text(this, "SearchText", 140, 10, 170);
            Skin.Label(this, "From", 320, 10, 40);
            FromPicker = Skin.Date(this, "FromPicker", 360, 10, DateTime.Today.AddMonths(-1));
            Skin.Label(this, "To", 320, 40, 40);
            ToPicker = Skin.Date(this, "ToPicker", 360, 40, DateTime.Today.AddMonths(6));
            CancelledCheck = Skin.Put(this, new CheckBox(), "CancelledCheck", 140, 40, 170);
            CancelledCheck.Text = "Cancelled reservations";
            Button search = Skin.Button(this, "SearchButton", "Search", 530, 9, new EventHandler(SearchButton_Click), 100);
            AcceptButton = search;
            ResultsList = Skin.ResList(this, "ResultsList", 10, 74, 620, 270);
            ResultsList.DoubleClick += delegate { openSelected(); };
            MessageLabel = Skin.Label(this, "", 10, 350, 620);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "OpenButton", mSelectOnly ? "Select" : "Open", 10, 384, delegate { openSelected(); });
            if (!mSelectOnly) Skin.Button(this, "ReinstateButton", "Reinstate", 110, 384, new EventHandler(ReinstateButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 540, 384, delegate { Close(); });
            CancelButton = close;
        }

        private void SearchButton_Click(object sender, EventArgs e)
        {
            // The upper bound passed is the day after the To date, not the To date itself. A null
            // result counts as nothing found.
            List<BrameviaReservation> found = SdlDB.DBServer.SearchReservations(SearchText.Text.Trim(), FromPicker.Value.Date, ToPicker.Value.Date.AddDays(1), CancelledCheck.Checked)
                ?? new List<BrameviaReservation>();
            Skin.ShowReservations(ResultsList, found);
            MessageLabel.Text = found.Count == 0 ? "No reservation was found." : "";
        }

        private void openSelected()
        {
            BrameviaReservation res = Skin.Selected<BrameviaReservation>(ResultsList);
            if (res == null) return;
            if (mSelectOnly)
            {
                ReservationID = res.ReservationID;
                DialogResult = DialogResult.OK;
            }
            else Skin.OpenFolio(res.ReservationID);
        }

        private void ReinstateButton_Click(object sender, EventArgs e)
        {
            BrameviaReservation res = Skin.Selected<BrameviaReservation>(ResultsList);
            if (res == null || res.IsActive)
            {
                MessageLabel.Text = "Choose a cancelled reservation.";
                return;
            }
            // The cancel reason and the cancelling user are cleared along with the flag. If Save
            // fails, its message is shown and the list is not refreshed.
            res.IsActive = true;
            res.CancelReason = "";
            res.CancelByUserID = -1;
            string message;
            if (!Skin.Save(ref res, out message))
            {
                MessageLabel.Text = message;
                return;
            }
            // Searching again rebuilds the list and overwrites MessageLabel, so the success text
            // must be set after it.
            SearchButton_Click(sender, e);
            MessageLabel.Text = "Folio " + res.ReservationID + " is active again.";
            if (callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
