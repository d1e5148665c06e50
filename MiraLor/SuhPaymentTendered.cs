/*
 * Takes one payment of a given type against a table's balance. The tendered box starts at the
 * balance and recalculates a change line on every keystroke. pay rounds the amount, caps cash at
 * the balance and saves it as a negative transaction on the table. MadePayment is set only after
 * that save succeeds, and the dialog then closes with OK.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// Takes a payment of one type on a table: the amount tendered (the balance unless changed) is saved as a
    /// payment line on the table; cash above the balance is given back as change. MadePayment tells whether
    /// a payment was saved.
    /// </summary>
    public class SuhPaymentTendered : PosDialog
    {
        private readonly int mPosTabID;
        private readonly int mPaymentTypeID;
        /// <summary>
        /// Balance due, passed in by the caller. A balance of zero or less makes pay refuse any
        /// payment.
        /// </summary>
        private readonly decimal mBalance;
        private readonly TextBox mTendered;
        private readonly Label mChange;

        public bool MadePayment { get; private set; }
        public decimal Change { get; private set; }

        public SuhPaymentTendered(int pPosTabID, int pPaymentTypeID, decimal pBalance) : base(SdlCache.GetPaymentTypeDescription(pPaymentTypeID) + " Payment", 380, 250)
        {
            mPosTabID = pPosTabID;
            mPaymentTypeID = pPaymentTypeID;
            mBalance = pBalance;
            addLabel("labelBalance", "Balance due :", 20, 20, 150, 30);
            addLabel("labelBalanceAmount", pBalance.ToString("0.00"), 180, 20, 180, 30).Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            addLabel("labelTendered", "Amount tendered :", 20, 64, 150, 30);
            // A zero or negative balance starts the box at 0.00 rather than at the negative
            // amount.
            mTendered = addTextBox("textBoxTendered", pBalance > 0 ? pBalance.ToString("0.00") : "0.00", 180, 60, 180);
            mChange = addLabel("labelChange", "", 20, 104, 340, 30);
            mTendered.TextChanged += (s, e) => showChange();
            AcceptButton = addButton("buttonOK", "OK", 74, 160, 140, 70, (s, e) => pay());
            CancelButton = addButton("buttonClose", "Cancel", 220, 160, 140, 70, DialogResult.Cancel);
        }

        private decimal tendered()
        {
            // A comma is turned into a dot and the text is parsed with the invariant culture, so
            // "12,50" and "12.50" both give 12.50. Text that does not parse counts as 0.
            decimal amount;
            return decimal.TryParse(mTendered.Text.Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount) ? amount : 0;
        }

        private void showChange()
        {
            // Only cash shows change, and only when it is positive. Tendering 50.00 against 45.50
            // shows Change : 4.50, while other payment types, or amounts at or under the balance,
            // clear the label.
            decimal change = tendered() - mBalance;
            mChange.Text = mPaymentTypeID == (int)Tran_Type.Cash && change > 0 ? "Change : " + change.ToString("0.00") : "";
        }

        private void pay()
        {
            // Rounded to two places with halves away from zero, so 12.345 becomes 12.35 before any
            // check.
            decimal amount = Math.Round(tendered(), 2, MidpointRounding.AwayFromZero);
            if (amount <= 0 || mBalance <= 0)
            {
                new ErrorAlertBox(mBalance <= 0 ? "There is no balance to pay on this table." : "Please enter a valid amount", "Semper", "OK", ErrorAlertBox.Type.Error).ShowDialog(this);
                return;
            }
            // Cash above the balance is change, so only the balance is paid.
            if (mPaymentTypeID == (int)Tran_Type.Cash && amount > mBalance)
            {
                // With a balance of 45.50 and 50.00 tendered, Change is 4.50 and 45.50 is saved.
                // Other payment types are saved at the amount entered.
                Change = amount - mBalance;
                amount = mBalance;
            }
            BrameviaTransaction tran = new BrameviaTransaction();
            DBServer.InitialiseTransaction(ref tran, TransactionTypes.Normal);
            tran.PaymentTypeID = mPaymentTypeID;
            tran.Comments = SdlCache.GetPaymentTypeDescription(mPaymentTypeID);
            tran.POSTerminalID = SdlCache.ActiveTerminal.TerminalNo;
            tran.DateEffective = DateTime.Now;
            tran.IsPOSPrinted = true;
            // Payments are stored as negative amounts, so 45.50 paid is saved as -45.50 against
            // the table.
            tran.Amount = -amount;
            tran.PosTabID = mPosTabID;
            MiraLorForm.SetChargedByUserID(ref tran, mPosTabID);
            // When the save fails the dialog stays open with MadePayment false, so the user can
            // try again or cancel.
            if (!DBServer.SaveNewTransaction(ref tran, -1, -1, -1, tran.PaymentTypeID, true, SdlCache.ActiveUserID))
            {
                new ErrorAlertBox("Could not save the payment !", "Semper", "OK", ErrorAlertBox.Type.Error).ShowDialog(this);
                return;
            }
            MadePayment = true;
            // The change is shown once more after the save, so the cashier sees the amount to hand
            // back.
            if (Change > 0)
                new ErrorAlertBox("Change : " + Change.ToString("0.00"), "Semper", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Center).ShowDialog(this);
            DialogResult = DialogResult.OK;
        }
    }
}
