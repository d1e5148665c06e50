/*
 * Shows one row per room of a reservation's group and saves edited guest names back to those
 * reservations. The constructor loads the reservation and widens it to every reservation sharing
 * its group folio, or keeps just that one when it has none. It fills the grid sorted by room name
 * and tags each row with its reservation. Save walks the rows and resolves each changed name to a
 * contact id through Skin.Guest. It makes that contact the reservation's only one, saves the
 * reservation, and raises the static refresh event if any room changed.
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
    /// The rooming list of a reservation's group: each room with the guest staying in it. A name typed in is
    /// found among the venue's contacts (or added) and becomes that room's guest when saved.
    /// </summary>
    public class SuhGroupList : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private List<BrameviaReservation> mRooms = new List<BrameviaReservation>();
        private DataGridView GuestsGrid;
        private Label MessageLabel;

        public SuhGroupList(int pReservationID)
        {
            InitializeComponent();
            BrameviaReservation res = SdlDB.DBServer.LoadReservation1(pReservationID);
            if (res == null) return;
            // A GroupReservationFolio above zero puts the reservation in a group; a null group
            // result gives an empty grid rather than an exception.
            mRooms = res.GroupReservationFolio > 0 ? (SdlDB.DBServer.GetGroupReservations(res.GroupReservationFolio) ?? new List<BrameviaReservation>()) : new List<BrameviaReservation> { res };
            Text = "Rooming list" + (string.IsNullOrEmpty(res.GroupName) ? "" : " of " + res.GroupName);
            foreach (BrameviaReservation r in mRooms.OrderBy(r => SdlCache.GetProductName(r.ProductID)))
            {
                SdlContact guest = r.Contacts != null && r.Contacts.Count > 0 ? r.Contacts[0] : null;
                int row = GuestsGrid.Rows.Add(r.ReservationID, SdlCache.GetProductName(r.ProductID), guest == null ? "" : guest.Firstname, guest == null ? "" : guest.Lastname, guest == null ? "" : guest.EmailAddress);
                // Save casts this tag back, and AllowUserToAddRows is off, so no row ever lacks a
                // reservation.
                GuestsGrid.Rows[row].Tag = r;
            }
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Rooming list", 600, 360);
            GuestsGrid = Skin.Put(this, new DataGridView(), "GuestsGrid", 10, 10, 580, 270);
            GuestsGrid.BackgroundColor = SystemColors.Window;
            GuestsGrid.AllowUserToAddRows = GuestsGrid.AllowUserToDeleteRows = GuestsGrid.RowHeadersVisible = false;
            foreach (string col in new[] { "Folio", "Room", "First name", "Last name", "E-mail" }) GuestsGrid.Columns.Add(col.Replace(" ", ""), col);
            GuestsGrid.Columns[0].ReadOnly = GuestsGrid.Columns[1].ReadOnly = true;
            GuestsGrid.Columns[0].Width = 60;
            GuestsGrid.Columns[4].Width = 160;
            MessageLabel = Skin.Label(this, "", 10, 288, 580);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "SaveButton", "Save", 400, 322, new EventHandler(SaveButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 500, 322, delegate { Close(); });
            CancelButton = close;
        }

        private static string cell(DataGridViewRow pRow, int pColumn)
        {
            return Convert.ToString(pRow.Cells[pColumn].Value ?? "").Trim();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int changed = 0;
            foreach (DataGridViewRow row in GuestsGrid.Rows)
            {
                BrameviaReservation res = (BrameviaReservation)row.Tag;
                SdlContact guest = res.Contacts != null && res.Contacts.Count > 0 ? res.Contacts[0] : null;
                string first = cell(row, 2), last = cell(row, 3), email = cell(row, 4);
                // Rows with both names blank are skipped, so a guest is never removed here; rows
                // matching the current guest are skipped too. Example: Ann Lee with a null e-mail
                // and an empty e-mail cell counts as unchanged.
                if ((first == "" && last == "") || (guest != null && guest.Firstname == first && guest.Lastname == last && (guest.EmailAddress ?? "") == email)) continue;
                int contactID = Skin.Guest(first, last, email, "");
                if (contactID <= 0) continue;
                // Clearing first leaves the new contact as the only one, so it is Contacts[0] on
                // the next load.
                SdlDB.DBServer.DeleteAllContacts(ref res);
                SdlDB.DBServer.AddContact(ref res, contactID);
                res.ContactID = contactID;
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID)) continue;
                // The reservation handed back by SaveReservation replaces the tag, so a second
                // Save compares against the stored guest.
                row.Tag = res;
                changed++;
            }
            MessageLabel.Text = changed + " rooms have their guest named.";
            if (changed > 0 && callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
