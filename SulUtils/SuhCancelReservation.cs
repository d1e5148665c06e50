/*
 * A dialog that collects a cancellation fee, a refund amount, a refund payment type and a pay-now
 * choice, which the caller reads from the properties after it closes. The constructor totals the
 * payments once into mPayments, stacks the rows and makes the refund follow the fee. OK checks
 * that the fee plus the refund fit within mPayments before it sets the properties and MayCancel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// Settles the payments of a reservation being cancelled: the guest's (pAccount false) or the
    /// company account's (pAccount true). The user keeps a cancellation fee and refunds the rest,
    /// or less, by a payment type, now or later. MayCancel is false when the dialog is closed
    /// without OK.
    /// </summary>
    public class SuhCancelReservation : FormTemplate
    {
        private readonly TextBox FeeTextBox = new TextBox();
        private readonly TextBox RefundTextBox = new TextBox();
        private readonly ComboBox RefundTypeComboBox = new ComboBox();
        private readonly CheckBox PayNowCheckBox = new CheckBox();
        /// <summary>
        /// Payments received, as a positive amount. The stored sum is negative, so the sign is
        /// flipped: a stored -300 becomes 300.
        /// </summary>
        private readonly decimal mPayments;
        /// <summary>
        /// True while the fee handler is writing the refund box. The handler returns at once when
        /// the flag is already set.
        /// </summary>
        private bool mIgnore;

        public bool MayCancel { get; private set; }
        public decimal RefundAmount { get; private set; }
        public int RefundTypeID { get; private set; }
        public bool PayNow { get; private set; }
        public decimal CanFeeAmount { get; private set; }

        public SuhCancelReservation(BrameviaReservation pRes, bool pAccount)
        {
            // -1 means no refund type and stays so unless OK is pressed with a positive refund.
            RefundTypeID = -1;
            mPayments = -getPayments(pRes.ReservationID, pAccount);
            Text = "Cancel Folio " + pRes.ReservationID + (pAccount ? " - Company Payments" : " - Guest Payments");
            ClientSize = new Size(330, 215);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            int y = 12;
            // Places the label at the left and the control at x 160, then moves y down by 30. Rows
            // therefore stack in call order, and the buttons sit below the last row.
            Func<string, Control, Control> row = (pText, pControl) =>
            {
                Controls.Add(new Label { Text = pText, Location = new Point(12, y + 3), Size = new Size(140, 20) });
                pControl.SetBounds(160, y, 158, 22);
                Controls.Add(pControl);
                y += 30;
                return pControl;
            };
            row("Payments received :", new Label { Text = mPayments.ToString("0.00"), TextAlign = ContentAlignment.MiddleRight, Name = "PaymentsLabel" });
            row("Cancellation fee :", FeeTextBox);
            row("Refund amount :", RefundTextBox);
            row("Refund by :", RefundTypeComboBox);
            PayNowCheckBox.Text = "Pay the refund now";
            row("", PayNowCheckBox);
            // Both boxes are limited to the length of SdTransactions.Amount and to digits, commas
            // and points.
            SulValidateText.initialise(FeeTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            SulValidateText.initialise(RefundTextBox, SdlCache.UIColumnLength("SdTransactions", "Amount"), "0-9,.", true);
            RefundTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (SdlPaymentType p in SdlCache.Payments.Where(p => p.IsActive))
                RefundTypeComboBox.Items.Add(new SdlCache.ComboStruct { mID = p.PaymentTypeID, mDesc = p.Name });
            if (RefundTypeComboBox.Items.Count > 0) RefundTypeComboBox.SelectedIndex = 0;
            // Starts with no fee and everything received as the refund.
            FeeTextBox.Text = "0.00";
            RefundTextBox.Text = mPayments.ToString("0.00");
            FeeTextBox.TextChanged += (s, e) =>
            {
                if (mIgnore) return;
                mIgnore = true;
                // The refund follows the fee. With 300 received, a fee of 50 gives 250, a fee of
                // 400 gives 0, and an unreadable fee counts as 0 and gives 300. Editing the refund
                // never changes the fee.
                RefundTextBox.Text = Math.Max(0, mPayments - amount(FeeTextBox)).ToString("0.00");
                mIgnore = false;
            };
            Button ok = new Button { Text = "OK", Location = new Point(160, y + 4), Size = new Size(75, 26) };
            // Cancel closes through its DialogResult without running OKButton_Click, so MayCancel
            // stays false.
            Button cancel = new Button { Text = "Cancel", Location = new Point(243, y + 4), Size = new Size(75, 26), DialogResult = DialogResult.Cancel };
            ok.Click += OKButton_Click;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Text that does not parse counts as 0.
        /// </summary>
        private static decimal amount(TextBox pBox)
        {
            decimal d;
            return decimal.TryParse(pBox.Text, out d) ? d : 0;
        }

        /// <summary>The sum of the uncancelled payments on the reservation (negative, as stored).</summary>
        private static decimal getPayments(int pReservationID, bool pAccount)
        {
            // Guest payments have no AccountID and company payments have one. Only rows with a
            // payment type that were not cancelled are summed.
            string sql = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=@ReservationID AND PaymentTypeID IS NOT NULL AND Cancel_TransactionID IS NULL AND AccountID IS " + (pAccount ? "NOT NULL" : "NULL");
            List<DBParam> lParams = new List<DBParam> { new DBParam { Name = "@ReservationID", DBType = SqlDbType.Int, Value = pReservationID } };
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, lParams));
            // Returns 0 when no table or no row comes back.
            return dt != null && dt.Rows.Count > 0 ? SdlDB.SQLGetDecimal(dt.Rows[0][0]) : 0;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            decimal fee = amount(FeeTextBox), refund = amount(RefundTextBox);
            // With 300 received, a fee of 100 and a refund of 250 make 350 and are refused. Totals
            // below 300 are accepted.
            if (fee + refund > mPayments)
            {
                MessageBox.Show(this, "The fee and refund may not be more than the " + mPayments.ToString("0.00") + " received.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // A payment type is required only when there is something to refund.
            if (refund > 0 && !(RefundTypeComboBox.SelectedItem is SdlCache.ComboStruct))
            {
                MessageBox.Show(this, "Please choose how the refund is paid.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            CanFeeAmount = fee;
            RefundAmount = refund;
            RefundTypeID = refund > 0 ? ((SdlCache.ComboStruct)RefundTypeComboBox.SelectedItem).mID : -1;
            PayNow = PayNowCheckBox.Checked;
            // MayCancel is set last, after all the values the caller reads.
            MayCancel = true;
            Close();
        }
    }
}
