/*
 * Shows the uncancelled transactions on the active venue account over a date range, and pays
 * refunds from it to a reservation. loadTransactions reads by SdlCache.ActiveVenueAccountID and
 * replaces PaymentTypeID with its name. RefundButton_Click checks that the folio loads, then saves
 * a debit on the venue account tied to that reservation. It then recalculates the reservation's
 * balances, logs an activity and reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SuAccounting
{
    /// <summary>
    /// The venue's own account: the money it paid out over a period (refunds to guests among them). A refund is
    /// paid from the venue account to a reservation, with the reason, and the reservation's balances recalculated.
    /// </summary>
    public class SuhVenueAccount : FormTemplate
    {
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private DataGridView TransactionsGrid;
        private NumericUpDown FolioUpDown;
        private NumericUpDown AmountUpDown;
        private ComboBox PaymentTypeList;
        private TextBox ReasonTextBox;
        private Label MessageLabel;

        public SuhVenueAccount()
        {
            InitializeComponent();
            loadTransactions();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Venue account and refunds", 720, 460);
            ScreenData.Label(this, "From", 12, 12, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 55, 12, 130);
            ScreenData.Label(this, "To", 195, 12, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 222, 12, 130);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            FromPicker.Value = DateTime.Today.AddMonths(-1);
            ToPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Show", 365, 10, (s, e) => loadTransactions());
            TransactionsGrid = ScreenData.Grid(this, 12, 45, 696, 300);
            Panel refund = new Panel();
            refund.SetBounds(12, 352, 696, 64);
            refund.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Controls.Add(refund);
            ScreenData.Label(refund, "Refund folio", 0, 2, 75);
            FolioUpDown = ScreenData.Add(refund, new NumericUpDown(), 78, 2, 80);
            FolioUpDown.Maximum = int.MaxValue;
            ScreenData.Label(refund, "Amount", 168, 2, 50);
            AmountUpDown = ScreenData.Add(refund, new NumericUpDown(), 220, 2, 100);
            AmountUpDown.DecimalPlaces = 2;
            AmountUpDown.Maximum = 100000000;
            PaymentTypeList = ScreenData.List(refund, 330, 2, 140);
            ScreenData.Fill(PaymentTypeList, SdlCache.Payments.Where(p => p.IsActive).Select(p => new KeyValuePair<int, string>(p.PaymentTypeID, p.Name)));
            ScreenData.Label(refund, "Reason", 0, 34, 75);
            ReasonTextBox = ScreenData.Add(refund, new TextBox(), 78, 34, 392);
            ScreenData.Button(refund, "Refund", 480, 32, RefundButton_Click);
            MessageLabel = ScreenData.Label(this, "", 12, 426, 560);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 618, 424, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadTransactions()
        {
            // The upper bound is the day after To, so the whole To day is included.
            DataTable table = ScreenData.Table("SELECT DateEffective AS Date, ReservationID AS Folio, Comments AS Description, PayoutReason AS Reason, PaymentTypeID, Amount " +
                "FROM SdTransactions WHERE AccountID=@AccountID AND Cancel_TransactionID IS NULL AND DateEffective>=@From AND DateEffective<@To ORDER BY DateEffective",
                "@AccountID", SdlCache.ActiveVenueAccountID, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            // Paid by goes at ordinal 4, after Reason, taking the place of PaymentTypeID, which is
            // removed next.
            table.Columns.Add("Paid by", typeof(string)).SetOrdinal(4);
            foreach (DataRow r in table.Rows) r["Paid by"] = SdlCache.GetPaymentTypeName(SdlDB.SQLGetId(r["PaymentTypeID"]));
            table.Columns.Remove("PaymentTypeID");
            TransactionsGrid.DataSource = table;
            // Amounts are summed as stored, so refunds on this account add up as positive figures.
            MessageLabel.Text = "Paid out " + SdlCache.GetCurrencyString(table.Rows.Cast<DataRow>().Sum(r => SdlDB.SQLGetDecimal(r["Amount"])));
        }

        private void RefundButton_Click(object sender, EventArgs e)
        {
            int folio = (int)FolioUpDown.Value;
            // A folio of 0 skips the load and fails the check below.
            BrameviaReservation res = folio > 0 ? SdlDB.DBServer.LoadReservation1(folio) : null;
            // Unlike the payment forms, a refund also requires a reason, which is stored as
            // PayoutReason.
            if (res == null || res.ReservationID <= 0 || AmountUpDown.Value <= 0 || ScreenData.Id(PaymentTypeList) < 0 || ReasonTextBox.Text.Trim() == "")
            {
                MessageLabel.Text = "Enter a reservation's folio, the amount, how it is paid and the reason.";
                return;
            }
            BrameviaTransaction refund = SdlDB.DBServer.LoadTransaction(TransactionTypes.Debit);
            refund.ReservationID = folio;
            refund.ContactID = res.ContactID;
            refund.AccountID = SdlCache.ActiveVenueAccountID;
            // The refund is a positive debit, while payments received elsewhere are stored
            // negative.
            refund.Amount = AmountUpDown.Value;
            refund.PaymentTypeID = ScreenData.Id(PaymentTypeList);
            refund.PayoutReason = ReasonTextBox.Text.Trim();
            refund.Comments = "Refund";
            refund.DateEffective = DateTime.Now;
            refund.UserID = SdlCache.ActiveUserID;
            if (!SdlDB.DBServer.SaveNewTransaction(ref refund, -1, -1, -1, -1, false, SdlCache.ActiveUserID))
            {
                MessageLabel.Text = "The refund was not saved.";
                return;
            }
            // The recalculation makes the reservation's stored balances include the refund.
            SdlDB.DBServer.UpdateBalances(folio);
            // The activity is logged only after the save succeeds, against the folio and the
            // active user.
            SdlDB.DBServer.AddActivity("Refund of " + SdlCache.GetCurrencyString(refund.Amount) + ": " + refund.PayoutReason, ActivityCategory.TRANSACTION, folio, SdlCache.ActiveUserID);
            // Only the amount and reason are cleared, so the folio and payment type stay for
            // another refund.
            AmountUpDown.Value = 0;
            ReasonTextBox.Text = "";
            loadTransactions();
        }
    }
}
