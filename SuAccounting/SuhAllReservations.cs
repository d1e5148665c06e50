/*
 * Lists active reservations that overlap a date range, with guest, room, status and balances. In
 * VerifyRes mode it adds the sum of uncancelled transactions and keeps only the rows whose guest
 * plus company balance differs from that sum. Both constructors build the controls before setting
 * the pickers and calling loadReservations, which reads the picker values. Show reloads the list.
 * Verify asks the server to update the balances of every listed folio, then reloads.
 */
using System;
using System.Data;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SuAccounting
{
    /// <summary>
    /// The venue's reservations that stay on at least one day of a period, with their guest, room, status and
    /// balances. As VerifyRes it lists the reservations whose stored balances differ from their transactions,
    /// and Verify has LordaliaServer recalculate them.
    /// </summary>
    public class SuhAllReservations : FormTemplate
    {
        /// <summary>
        /// VerifyRes adds the Verify button and the Transactions column, and changes the total
        /// label's wording.
        /// </summary>
        public enum FormType { AllReservations, VerifyRes }

        /// <summary>
        /// ProductID and ReservationStatusID are fetched only to fill the Room and Status columns,
        /// and are then removed from the table.
        /// </summary>
        private const string mSelect = "SELECT R.ReservationID AS Folio, LTRIM(ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'')) AS Guest, R.ProductID, R.ReservationStatusID, " +
            "R.DateArrival AS Arrival, R.DateDepart AS Departure, ISNULL(R.BalanceGuest,0) AS [Guest balance], ISNULL(R.BalanceCompany,0) AS [Company balance]";
        private FormType mType;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private DataGridView ReservationsGrid;
        private Label TotalLabel;

        public SuhAllReservations(FormType pType)
        {
            mType = pType;
            InitializeComponent();
            FromPicker.Value = DateTime.Today;
            ToPicker.Value = DateTime.Today.AddMonths(1);
            loadReservations();
        }

        public SuhAllReservations(DateTime pStartDate, DateTime pEndDate)
        {
            mType = FormType.AllReservations;
            InitializeComponent();
            FromPicker.Value = pStartDate.Date;
            ToPicker.Value = pEndDate.Date;
            loadReservations();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, mType == FormType.VerifyRes ? "Verify reservations" : "All reservations", 760, 460);
            ScreenData.Label(this, "From", 12, 12, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 55, 12, 130);
            ScreenData.Label(this, "To", 195, 12, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 222, 12, 130);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            ScreenData.Button(this, "Show", 365, 10, (s, e) => loadReservations());
            if (mType == FormType.VerifyRes) ScreenData.Button(this, "Verify", 460, 10, VerifyButton_Click);
            ReservationsGrid = ScreenData.Grid(this, 12, 45, 736, 370);
            TotalLabel = ScreenData.Label(this, "", 12, 425, 500);
            TotalLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 658, 424, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadReservations()
        {
            // Overlap test: departure after From and arrival on or before To. With From 1 Mar, a
            // stay departing 1 Mar is left out, while one arriving 1 Mar is shown. Transactions
            // with a Cancel_TransactionID are not summed.
            string sql = mSelect + (mType == FormType.VerifyRes ? ", ISNULL((SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.ReservationID=R.ReservationID AND T.Cancel_TransactionID IS NULL),0) AS [Transactions]" : "") +
                " FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID" +
                " WHERE R.IsActive=1 AND R.DateDepart>@From AND R.DateArrival<=@To ORDER BY R.DateArrival, R.ReservationID";
            DataTable table = ScreenData.Table(sql, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date);
            if (mType == FormType.VerifyRes)
            {
                // Select() returns an array snapshot, so rows can be removed while looping.
                // Example: balances 100 + 50 against transactions 150 is removed; 100 + 50 against
                // 120 stays.
                foreach (DataRow row in table.Select())
                    if (SdlDB.SQLGetDecimal(row["Guest balance"]) + SdlDB.SQLGetDecimal(row["Company balance"]) == SdlDB.SQLGetDecimal(row["Transactions"])) table.Rows.Remove(row);
            }
            // SetOrdinal places Room and Status right after Folio and Guest, ahead of the date
            // columns.
            table.Columns.Add("Room", typeof(string)).SetOrdinal(2);
            table.Columns.Add("Status", typeof(string)).SetOrdinal(3);
            decimal total = 0;
            foreach (DataRow row in table.Rows)
            {
                row["Room"] = SdlCache.GetProductName(SdlDB.SQLGetId(row["ProductID"]));
                row["Status"] = ShSkins.Skin.StatusName(SdlDB.SQLGetId(row["ReservationStatusID"]));
                // In VerifyRes mode this total is computed but not shown.
                total += SdlDB.SQLGetDecimal(row["Guest balance"]) + SdlDB.SQLGetDecimal(row["Company balance"]);
            }
            table.Columns.Remove("ProductID");
            table.Columns.Remove("ReservationStatusID");
            ReservationsGrid.DataSource = table;
            TotalLabel.Text = table.Rows.Count + (mType == FormType.VerifyRes ? " reservations whose balances do not match their transactions" : " reservations, balance owing " + SdlCache.GetCurrencyString(total));
        }

        private void VerifyButton_Click(object sender, EventArgs e)
        {
            // Only the folios currently shown are updated. The reload then drops those whose
            // balances now match their transactions.
            foreach (DataRow row in ((DataTable)ReservationsGrid.DataSource).Rows)
                SdlDB.DBServer.UpdateBalances(SdlDB.SQLGetId(row["Folio"]));
            loadReservations();
        }
    }
}
