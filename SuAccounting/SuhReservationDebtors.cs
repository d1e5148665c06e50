/*
 * Lists active reservations arrived by a chosen date whose guest or company balance is above zero,
 * and books a payment against the selected one. After a payment is saved, the server recalculates
 * the reservation's balances before the list reloads, so a fully paid reservation drops out.
 * callerRefreshFunc then lets subscribers refresh.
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
    /// The reservations whose guest or company still owes, arrived up to a date. A payment received is booked on
    /// the selected reservation and its balances recalculated; the booking chart is told to refresh.
    /// </summary>
    public class SuhReservationDebtors : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        /// <summary>
        /// This static event is separate from the one in SuhDebtorsLite and has its own
        /// subscribers.
        /// </summary>
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private DateTimePicker ArrivedPicker;
        private DataGridView ReservationsGrid;
        private NumericUpDown AmountUpDown;
        private ComboBox PaymentTypeList;
        private Label MessageLabel;

        public SuhReservationDebtors()
        {
            InitializeComponent();
            loadReservations();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Reservation debtors", 720, 440);
            ScreenData.Label(this, "Arrived by", 12, 12, 70);
            ArrivedPicker = ScreenData.Add(this, new DateTimePicker(), 85, 12, 130);
            ArrivedPicker.Format = DateTimePickerFormat.Short;
            ArrivedPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Show", 225, 10, (s, e) => loadReservations());
            ReservationsGrid = ScreenData.Grid(this, 12, 45, 696, 320);
            ScreenData.Label(this, "Payment", 12, 374, 60).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            AmountUpDown = ScreenData.Add(this, new NumericUpDown(), 75, 374, 100);
            AmountUpDown.DecimalPlaces = 2;
            AmountUpDown.Maximum = 100000000;
            PaymentTypeList = ScreenData.List(this, 185, 374, 140);
            ScreenData.Fill(PaymentTypeList, SdlCache.Payments.Where(p => p.IsActive).Select(p => new KeyValuePair<int, string>(p.PaymentTypeID, p.Name)));
            Button receive = ScreenData.Button(this, "Receive", 335, 372, ReceiveButton_Click);
            foreach (Control c in new Control[] { AmountUpDown, PaymentTypeList, receive }) c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 406, 560);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 618, 404, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadReservations()
        {
            // A row qualifies if either balance is above zero. Guest 50 with company -20 is listed
            // and adds 30 to the total; guest 0 with company -20 is not listed.
            DataTable table = ScreenData.Table("SELECT R.ReservationID AS Folio, LTRIM(ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'')) AS Guest, " +
                "R.DateArrival AS Arrival, R.DateDepart AS Departure, ISNULL(R.BalanceGuest,0) AS [Guest owes], ISNULL(R.BalanceCompany,0) AS [Company owes] " +
                "FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID WHERE R.IsActive=1 AND R.DateArrival<=@Arrived " +
                "AND (ISNULL(R.BalanceGuest,0)>0 OR ISNULL(R.BalanceCompany,0)>0) ORDER BY R.DateArrival", "@Arrived", ArrivedPicker.Value.Date);
            ReservationsGrid.DataSource = table;
            MessageLabel.Text = table.Rows.Count + " reservations owe " + SdlCache.GetCurrencyString(table.Rows.Cast<DataRow>()
                .Sum(r => SdlDB.SQLGetDecimal(r["Guest owes"]) + SdlDB.SQLGetDecimal(r["Company owes"])));
        }

        private void ReceiveButton_Click(object sender, EventArgs e)
        {
            object folio = ScreenData.Selected(ReservationsGrid, "Folio");
            // One message covers a missing reservation, amount or payment type.
            if (folio == null || AmountUpDown.Value <= 0 || ScreenData.Id(PaymentTypeList) < 0)
            {
                MessageLabel.Text = "Choose a reservation, the amount received and how it was paid.";
                return;
            }
            int reservationID = SdlDB.SQLGetId(folio);
            BrameviaTransaction payment = SdlDB.DBServer.LoadTransaction(TransactionTypes.Credit);
            payment.ReservationID = reservationID;
            // AccountID -1 with the reservation's contact ties the payment to the reservation
            // rather than to a debtor account.
            payment.AccountID = -1;
            payment.ContactID = SdlDB.DBServer.GetContactID(reservationID);
            payment.Amount = -AmountUpDown.Value;
            payment.PaymentTypeID = ScreenData.Id(PaymentTypeList);
            payment.Comments = "Payment received";
            payment.DateEffective = DateTime.Now;
            payment.UserID = SdlCache.ActiveUserID;
            if (!SdlDB.DBServer.SaveNewTransaction(ref payment, -1, -1, -1, -1, false, SdlCache.ActiveUserID))
            {
                MessageLabel.Text = "The payment was not saved.";
                return;
            }
            // Without this step the stored balances the query filters on stay unchanged, and the
            // paid reservation would still be listed.
            SdlDB.DBServer.UpdateBalances(reservationID);
            AmountUpDown.Value = 0;
            loadReservations();
            if (callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
