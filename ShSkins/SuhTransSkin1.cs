/*
 * Shows the transactions of one reservation with totals, and lets the user post charges and
 * payments, cancel a line, or invoice what is open. loadTransactions reloads both the reservation
 * and its transactions from the server, redraws the list and totals, and suggests the outstanding
 * balance as the next payment. Every action that changes the account ends in changed, which
 * reloads, shows a message and raises the static callerRefreshFunc event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace ShSkins
{
    /// <summary>
    /// A folio's account: its charges and payments (cancelled ones greyed), with the balance. Charge posts
    /// products, Pay a payment, Cancel reverses the transaction chosen (for a reason); Invoice puts what is not
    /// invoiced yet on an invoice, one for the guest and one for each account, and produces it in the venue's
    /// invoice format.
    /// </summary>
    public class SuhTransSkin1 : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        /// <summary>
        /// Fixed at construction, while mRes and mTrans are replaced on every reload.
        /// </summary>
        private int mResID;
        private BrameviaReservation mRes;
        private List<BrameviaTransaction> mTrans = new List<BrameviaTransaction>();
        private ListView TransList;
        private Label HeaderLabel, TotalsLabel, MessageLabel;
        private ComboBox PaymentTypeCombo;
        private NumericUpDown AmountNumber;
        private TextBox ReasonText;

        public SuhTransSkin1(int pReservationID)
        {
            mResID = pReservationID;
            InitializeComponent();
            loadTransactions();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Transactions of folio " + mResID, 700, 430);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimizeBox = true;
            ShowInTaskbar = true;
            HeaderLabel = Skin.Label(this, "", 10, 6, 680);
            HeaderLabel.Font = new Font(Font, FontStyle.Bold);
            TransList = Skin.List(this, "TransList", 10, 32, 680, 250, "Date:85", "Description:230", "Qty:45", "Amount:90", "Tax:75", "Invoice:60", "By:90");
            TotalsLabel = Skin.Label(this, "", 10, 288, 680);
            TotalsLabel.Name = "TotalsLabel";
            Skin.Label(this, "Payment", 10, 318, 60);
            PaymentTypeCombo = Skin.Combo(this, "PaymentTypeCombo", 70, 318, 150);
            Skin.Fill(PaymentTypeCombo, (SdlCache.Payments ?? new List<SdlPaymentType>()).Where(p => p.IsActive).OrderBy(p => p.Name), p => p.PaymentTypeID, p => p.Name, -1);
            if (PaymentTypeCombo.Items.Count > 0) PaymentTypeCombo.SelectedIndex = 0;
            AmountNumber = Skin.Number(this, "AmountNumber", 226, 318, 0, 2, 10000000);
            AmountNumber.Width = 100;
            Skin.Button(this, "PayButton", "Pay", 332, 316, new EventHandler(PayButton_Click), 70);
            Skin.Label(this, "Reason", 420, 318, 50);
            ReasonText = Skin.Text(this, "ReasonText", 470, 318, 120);
            Skin.Button(this, "CancelTranButton", "Cancel line", 596, 316, new EventHandler(CancelTranButton_Click), 94);
            MessageLabel = Skin.Label(this, "", 10, 352, 680);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "ChargeButton", "Charge...", 10, 392, new EventHandler(ChargeButton_Click));
            Skin.Button(this, "InvoiceButton", "Invoice", 110, 392, new EventHandler(InvoiceButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 600, 392, delegate { Close(); });
            CancelButton = close;
        }

        private void loadTransactions()
        {
            mRes = SdlDB.DBServer.LoadReservation1(mResID);
            mTrans = Skin.Transactions(mResID);
            // The header stays blank when the reservation cannot be loaded, but the transactions
            // are still listed.
            if (mRes != null)
                HeaderLabel.Text = "Folio " + mResID + " - " + Skin.GuestName(mRes) + ", " + SdlCache.GetProductName(mRes.ProductID) + ", "
                    + mRes.DateArrival.ToString("dd MMM") + " to " + mRes.DateDeparture.ToString("dd MMM yyyy") + " (" + Skin.StatusName(mRes.ReservationStatusID) + ")";
            TransList.Items.Clear();
            // Rows are ordered by effective date, with ties broken by transaction ID. Cancelled
            // lines are marked in their text and greyed.
            foreach (BrameviaTransaction t in mTrans.OrderBy(t => t.DateEffective).ThenBy(t => t.TransactionID))
            {
                ListViewItem item = Skin.Row(TransList, t, t.DateEffective, description(t) + (Skin.Cancelled(t) ? " (cancelled)" : ""), t.Quantity,
                    t.Amount, t.Tax1, t.InvoiceID > 0 ? t.InvoiceID.ToString() : "", SdlCache.DisplayName(t.UserID));
                if (Skin.Cancelled(t)) item.ForeColor = Color.Gray;
            }
            List<BrameviaTransaction> live = mTrans.Where(t => !Skin.Cancelled(t)).ToList();
            // Cancelled lines are left out. A line without a payment type is a charge, and
            // payments are stored negative and negated here. For example, a charge of 500 and a
            // payment stored as -200 give Charges 500, Payments 200 and Balance 300.
            decimal charges = live.Where(t => t.PaymentTypeID <= 0).Sum(t => t.Amount), payments = -live.Where(t => t.PaymentTypeID > 0).Sum(t => t.Amount);
            TotalsLabel.Text = "Charges " + Skin.Money(charges) + "     Payments " + Skin.Money(payments) + "     Balance " + Skin.Money(charges - payments);
            // The suggested payment is the balance clamped between 0 and the amount box's maximum,
            // so a credit balance suggests 0.
            AmountNumber.Value = Math.Max(0, Math.Min(AmountNumber.Maximum, charges - payments));
        }

        private static string description(BrameviaTransaction pTran)
        {
            // Comments win when present; otherwise the payment type's or product's name is used.
            if (!string.IsNullOrEmpty(pTran.Comments)) return pTran.Comments;
            return pTran.PaymentTypeID > 0 ? SdlCache.GetPaymentTypeName(pTran.PaymentTypeID) : SdlCache.GetProductName(pTran.ProductID);
        }

        private void changed(string pMessage)
        {
            loadTransactions();
            MessageLabel.Text = pMessage;
            if (callerRefreshFunc != null) callerRefreshFunc();
        }

        private void ChargeButton_Click(object sender, EventArgs e)
        {
            if (mRes == null) return;
            if (new SuhCharge(mRes, -1, false).ShowDialog(this) == DialogResult.OK) changed("");
        }

        private void PayButton_Click(object sender, EventArgs e)
        {
            int paymentTypeID = Skin.ComboID(PaymentTypeCombo);
            if (mRes == null || paymentTypeID <= 0 || AmountNumber.Value == 0)
            {
                MessageLabel.Text = "Choose how the guest pays and the amount.";
                return;
            }
            // A blank normal transaction is fetched from the server and filled in as a payment
            // with no account or product, quantity 1, dated today.
            BrameviaTransaction tran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Normal);
            tran.ReservationID = mResID;
            tran.ContactID = mRes.ContactID;
            tran.AccountID = -1;
            tran.ProductID = -1;
            tran.PaymentTypeID = paymentTypeID;
            // Payments are posted as negative amounts, which is how loadTransactions tells them
            // apart and sums them.
            tran.Amount = -AmountNumber.Value;
            tran.Quantity = 1;
            tran.Comments = SdlCache.GetPaymentTypeName(paymentTypeID);
            tran.DateEffective = tran.BankDate = DateTime.Today;
            tran.UserID = SdlCache.ActiveUserID;
            if (Skin.Post(new[] { tran }, mResID)) changed("");
            else MessageLabel.Text = "The payment could not be saved.";
        }

        private void CancelTranButton_Click(object sender, EventArgs e)
        {
            BrameviaTransaction tran = Skin.Selected<BrameviaTransaction>(TransList);
            string reason = ReasonText.Text.Trim();
            // The checks run in order: a live line must be chosen, it must not be on an invoice
            // (by its own InvoiceID or by a server check), and a reason must be given before the
            // server is asked to cancel it.
            if (tran == null || Skin.Cancelled(tran)) MessageLabel.Text = "Choose a line that is not cancelled.";
            else if (tran.InvoiceID > 0 || SdlDB.DBServer.IsInvoiced(tran.TransactionID)) MessageLabel.Text = "The line is on an invoice; void the invoice first.";
            else if (reason == "") MessageLabel.Text = "Give the reason for cancelling.";
            else if (!SdlDB.DBServer.CancelTransaction(tran, reason, SdlCache.ActiveUserID)) MessageLabel.Text = "The line could not be cancelled.";
            else
            {
                // Balances are recalculated on the server after the cancellation, before the list
                // is reloaded.
                SdlDB.DBServer.UpdateBalances(mResID);
                ReasonText.Text = "";
                changed("");
            }
        }

        private void InvoiceButton_Click(object sender, EventArgs e)
        {
            if (mRes == null) return;
            string message;
            // Uses mTrans as last loaded, with this reservation as the only one in the list. The
            // result holds the invoice IDs made, so 41 and 42 give "Invoice 41, 42 made."; when it
            // is empty, only the message is shown.
            List<int> made = Skin.Invoice(mRes, new List<BrameviaReservation> { mRes }, mTrans, false, out message);
            if (made.Count > 0) changed(("Invoice " + string.Join(", ", made) + " made. " + message).Trim());
            else MessageLabel.Text = message;
        }
    }
}
