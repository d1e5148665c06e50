/*
 * Edits a group as a whole and shows its combined account. loadGroup fetches every reservation of
 * the group folio and takes the one whose id equals the folio as master. It fills the header
 * fields from the master and lists all rooms' transactions by date, then by id, greying cancelled
 * lines and leaving them out of the balance. Save, Charge and Invoice each act on the server and
 * then go through changed, which reloads everything, shows a message and raises the static refresh
 * event.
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
    /// The group folio: the group's name, status and remarks, kept on each of its rooms by Save, and the
    /// group's account, the lines of all its rooms. Charge posts to the group folio; Invoice puts the lines
    /// not invoiced yet on the group's invoices.
    /// </summary>
    public class SuhGroupSkin2 : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// The group folio id, which is also the reservation id of the master room.
        /// </summary>
        private int mGroupFolio;
        /// <summary>
        /// Null when no reservation of the group has the folio's id; Save, Charge and Invoice then
        /// do nothing.
        /// </summary>
        private BrameviaReservation mMaster;
        private List<BrameviaReservation> mRooms = new List<BrameviaReservation>();
        private List<BrameviaTransaction> mTrans = new List<BrameviaTransaction>();
        private TextBox GroupText, RemarksText;
        private ComboBox StatusCombo;
        private ListView TransList;
        private Label TotalsLabel, MessageLabel;

        public SuhGroupSkin2(int pGroupReservationID)
        {
            // Set before InitializeComponent, which puts it in the dialog title.
            mGroupFolio = pGroupReservationID;
            InitializeComponent();
            loadGroup();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Group folio " + mGroupFolio, 680, 440);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimizeBox = true;
            ShowInTaskbar = true;
            Skin.Label(this, "Group name", 10, 10, 80);
            GroupText = Skin.Text(this, "GroupText", 90, 10, 220);
            Skin.Label(this, "Status", 330, 10, 50);
            StatusCombo = Skin.Combo(this, "StatusCombo", 380, 10, 150);
            Skin.Label(this, "Remarks", 10, 40, 80);
            RemarksText = Skin.Text(this, "RemarksText", 90, 40, 440);
            Skin.Button(this, "SaveButton", "Save", 580, 9, new EventHandler(SaveButton_Click));
            TransList = Skin.List(this, "TransList", 10, 74, 660, 250, "Date:85", "Room:80", "Description:220", "Amount:90", "Tax:75", "Invoice:60");
            TotalsLabel = Skin.Label(this, "", 10, 330, 660);
            TotalsLabel.Name = "TotalsLabel";
            MessageLabel = Skin.Label(this, "", 10, 354, 660);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "ChargeButton", "Charge...", 10, 400, new EventHandler(ChargeButton_Click));
            Skin.Button(this, "InvoiceButton", "Invoice", 110, 400, new EventHandler(InvoiceButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 580, 400, delegate { Close(); });
            CancelButton = close;
        }

        private void loadGroup()
        {
            mRooms = SdlDB.DBServer.GetGroupReservations(mGroupFolio) ?? new List<BrameviaReservation>();
            mMaster = mRooms.FirstOrDefault(r => r.ReservationID == mGroupFolio);
            if (mMaster == null)
            {
                MessageLabel.Text = "Group folio " + mGroupFolio + " was not found.";
                return;
            }
            Text = "Group folio " + mGroupFolio + " - " + mMaster.GroupName;
            GroupText.Text = mMaster.GroupName ?? "";
            RemarksText.Text = mMaster.Remarks ?? "";
            Skin.Fill(StatusCombo, new[] { Skin.Provisional, Skin.Confirmed }, s => s, Skin.StatusName, mMaster.ReservationStatusID);
            // Status is editable only while every room is at or below Provisional; otherwise the
            // combo is locked and Save leaves every room's status as it is.
            StatusCombo.Enabled = mRooms.All(r => r.ReservationStatusID <= Skin.Provisional);
            // One Skin.Transactions call per room; the combined list is kept in mTrans because
            // Invoice works from it.
            mTrans = mRooms.SelectMany(r => Skin.Transactions(r.ReservationID)).ToList();
            TransList.Items.Clear();
            foreach (BrameviaTransaction t in mTrans.OrderBy(t => t.DateEffective).ThenBy(t => t.TransactionID))
            {
                // A transaction whose reservation is not among the rooms is still listed, with an
                // empty room cell.
                BrameviaReservation room = mRooms.FirstOrDefault(r => r.ReservationID == t.ReservationID);
                ListViewItem item = Skin.Row(TransList, t, t.DateEffective, room == null ? "" : SdlCache.GetProductName(room.ProductID),
                    (t.Comments ?? "") + (Skin.Cancelled(t) ? " (cancelled)" : ""), t.Amount, t.Tax1, t.InvoiceID > 0 ? t.InvoiceID.ToString() : "");
                if (Skin.Cancelled(t)) item.ForeColor = Color.Gray;
            }
            // Example: lines of 100 and 50 plus a cancelled 30 give a group balance of 150.
            TotalsLabel.Text = mRooms.Count + " rooms     Group balance " + Skin.Money(mTrans.Where(t => !Skin.Cancelled(t)).Sum(t => t.Amount));
        }

        private void changed(string pMessage)
        {
            // Reloading before setting the message means the text is shown against fresh data.
            loadGroup();
            MessageLabel.Text = pMessage;
            if (callerRefreshFunc != null) callerRefreshFunc();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (mMaster == null) return;
            if (GroupText.Text.Trim() == "")
            {
                MessageLabel.Text = "Give the group's name.";
                return;
            }
            int saved = 0;
            foreach (BrameviaReservation room in mRooms)
            {
                // Copied to a local because SaveReservation takes it by ref.
                BrameviaReservation res = room;
                res.GroupName = GroupText.Text.Trim();
                res.Remarks = RemarksText.Text.Trim();
                if (StatusCombo.Enabled) res.ReservationStatusID = Skin.ComboID(StatusCombo);
                if (SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID)) saved++;
            }
            // Example: four rooms with three saved shows "1 rooms could not be saved."; when all
            // are saved, the message is cleared.
            changed(saved == mRooms.Count ? "" : (mRooms.Count - saved) + " rooms could not be saved.");
        }

        private void ChargeButton_Click(object sender, EventArgs e)
        {
            // The charge dialog works on the master room; the form reloads only when it returns
            // OK.
            if (mMaster != null && new SuhCharge(mMaster, -1, false).ShowDialog(this) == DialogResult.OK) changed("");
        }

        private void InvoiceButton_Click(object sender, EventArgs e)
        {
            if (mMaster == null) return;
            string message;
            // made holds the numbers of the invoices created; message carries the rest of the
            // outcome.
            List<int> made = Skin.Invoice(mMaster, mRooms, mTrans, true, out message);
            // When no invoice was made, nothing is reloaded and only the message is shown.
            if (made.Count > 0) changed(("Invoice " + string.Join(", ", made) + " made. " + message).Trim());
            else MessageLabel.Text = message;
        }
    }
}
