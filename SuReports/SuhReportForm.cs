/*
 * Lists the reports for one filter, runs the chosen one and shows its result. Report definitions
 * live in one static list shared by every instance: SQL reports come from the field initializer
 * and screen reports are added by the static constructor. A SQL report runs with @From and @To
 * taken from the pickers, gets name columns beside its id columns and is bound to the grid, from
 * which it can be exported; a screen report opens as a modal dialog instead. Favourites are rows
 * of SdlReportFavorites keyed by user and report name, so a report's name serves as its identity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SuReports
{
    /// <summary>
    /// Only the first four values are ever a report's own filter; MyReports and AllReports only
    /// choose which reports a screen lists.
    /// </summary>
    public enum ReportFilter { ReportFilterStock, RsvReports, FroReports, AccReports, MyReports, AllReports }

    /// <summary>
    /// The reports of one ribbon tab (stock, reservations, front desk, accounting), the user's own choice of them
    /// (My reports) or all. A report runs over a period into the grid, and goes to Excel from there; a report that
    /// is a screen of its own opens it.
    /// </summary>
    public class SuhReportForm : FormTemplate
    {
        /// <summary>
        /// Exactly one of Sql and Screen is set: run uses Screen when it is not null and the SQL
        /// otherwise. ToString gives the text that the list box shows.
        /// </summary>
        private class Report
        {
            public string Name;
            public ReportFilter Filter;
            public string Sql;
            public Func<Form> Screen;
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// LTRIM drops the leading space when there is no first name, so a null first name with the
        /// last name X gives X.
        /// </summary>
        private const string mGuest = "LTRIM(ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,'')) AS Guest";
        /// <summary>
        /// The fragment ends in its WHERE clause, so each report appends AND conditions.
        /// Cancellations and No-shows write their own FROM and so also list inactive reservations.
        /// </summary>
        private const string mReservations = " FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID WHERE R.IsActive=1";
        private static readonly List<Report> mReports = new List<Report>
        {
            new Report { Name = "Arrivals", Filter = ReportFilter.RsvReports, Sql = "SELECT R.ReservationID AS Folio, " + mGuest + ", R.ProductID, R.DateArrival AS Arrival, R.DateDepart AS Departure, R.Adults" + mReservations + " AND R.DateArrival>=@From AND R.DateArrival<@To ORDER BY R.DateArrival" },
            new Report { Name = "Departures", Filter = ReportFilter.RsvReports, Sql = "SELECT R.ReservationID AS Folio, " + mGuest + ", R.ProductID, R.DateArrival AS Arrival, R.DateDepart AS Departure, ISNULL(R.BalanceGuest,0)+ISNULL(R.BalanceCompany,0) AS Balance" + mReservations + " AND R.DateDepart>=@From AND R.DateDepart<@To ORDER BY R.DateDepart" },
            new Report { Name = "Reservations made", Filter = ReportFilter.RsvReports, Sql = "SELECT R.ReservationID AS Folio, " + mGuest + ", R.ProductID, R.DateCreated AS Made, R.DateArrival AS Arrival, R.DateDepart AS Departure, R.UserID" + mReservations + " AND R.DateCreated>=@From AND R.DateCreated<@To ORDER BY R.DateCreated" },
            new Report { Name = "Cancellations", Filter = ReportFilter.RsvReports, Sql = "SELECT R.ReservationID AS Folio, " + mGuest + ", R.DateArrival AS Arrival, R.CancelDate AS Cancelled, R.CancelReason AS Reason FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID WHERE R.CancelDate>=@From AND R.CancelDate<@To ORDER BY R.CancelDate" },
            new Report { Name = "Guests in house", Filter = ReportFilter.FroReports, Sql = "SELECT R.ProductID, R.ReservationID AS Folio, " + mGuest + ", R.DateArrival AS Arrival, R.DateDepart AS Departure, R.Adults, ISNULL(R.BalanceGuest,0) AS [Guest balance]" + mReservations + " AND R.DateArrival<@To AND R.DateDepart>@From ORDER BY R.ProductID" },
            new Report { Name = "No-shows", Filter = ReportFilter.FroReports, Sql = "SELECT R.ReservationID AS Folio, " + mGuest + ", R.ProductID, R.DateArrival AS Arrival FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID WHERE R.NoShow=1 AND R.DateArrival>=@From AND R.DateArrival<@To ORDER BY R.DateArrival" },
            new Report { Name = "Transactions", Filter = ReportFilter.AccReports, Sql = "SELECT T.DateEffective AS Date, T.ReservationID AS Folio, T.AccountID, T.Comments AS Description, T.PaymentTypeID, T.Amount FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND T.DateEffective>=@From AND T.DateEffective<@To ORDER BY T.DateEffective" },
            new Report { Name = "Payments by type", Filter = ReportFilter.AccReports, Sql = "SELECT T.PaymentTypeID, COUNT(*) AS Payments, -SUM(T.Amount) AS Amount FROM SdTransactions T WHERE T.Cancel_TransactionID IS NULL AND T.Amount<0 AND T.PaymentTypeID>0 AND T.DateEffective>=@From AND T.DateEffective<@To GROUP BY T.PaymentTypeID" },
            new Report { Name = "Invoices", Filter = ReportFilter.AccReports, Sql = "SELECT I.InvoiceID AS Invoice, I.IssueDate AS Issued, I.ReservationID AS Folio, I.AccountID, (SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.InvoiceID=I.InvoiceID) AS Total FROM SdInvoices I WHERE ISNULL(I.IsCancelled,0)=0 AND I.IssueDate>=@From AND I.IssueDate<@To ORDER BY I.InvoiceID" },
            new Report { Name = "Account balances", Filter = ReportFilter.AccReports, Sql = "SELECT A.AccountNumber AS Account, A.Name, SUM(T.Amount) AS Balance FROM SdAccounts A JOIN SdTransactions T ON T.AccountID=A.AccountID AND T.Cancel_TransactionID IS NULL WHERE T.DateEffective<@To GROUP BY A.AccountNumber, A.Name ORDER BY A.Name" },
            new Report { Name = "Reservation export", Filter = ReportFilter.RsvReports, Screen = () => new ReservationExportReport() },
        };

        /// <summary>The stock reports are those of the stock report engine (SharedUtils.StockControl) and the sales and stock analyses, each a screen of its own.</summary>
        static SuhReportForm()
        {
            // Each stock report type except three becomes a report. Its name gets a space before
            // each capital that follows a lower-case letter or digit, is lower-cased and has top20
            // spaced out, so a type named Top20Products would give top 20 products. The foreach
            // variable is new on every pass, so each Screen lambda opens its own type.
            foreach (SharedUtils.StockControl.reportType type in Enum.GetValues(typeof(SharedUtils.StockControl.reportType)).Cast<SharedUtils.StockControl.reportType>().Except(new[] { SharedUtils.StockControl.reportType.RecordStockTake,
                SharedUtils.StockControl.reportType.StockListReport, SharedUtils.StockControl.reportType.GetOrderBy }))
                mReports.Add(new Report { Name = System.Text.RegularExpressions.Regex.Replace(type.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ").ToLower().Replace("top20", "top 20"),
                    Filter = ReportFilter.ReportFilterStock, Screen = () => new SharedUtils.StockControl(type) });
            foreach (SharedUtils.SalesStockAnalysis.reportType type in Enum.GetValues(typeof(SharedUtils.SalesStockAnalysis.reportType)))
                mReports.Add(new Report { Name = "Sales & stock analysis: " + type, Filter = ReportFilter.ReportFilterStock, Screen = () => new SharedUtils.SalesStockAnalysis(type) });
            // Runs after every report is in and capitalises the first letter of each name; an
            // empty name would throw here.
            foreach (Report r in mReports) r.Name = char.ToUpper(r.Name[0]) + r.Name.Substring(1);
        }

        private ReportFilter mFilter;
        private ListBox ReportsList;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private DataGridView ResultGrid;
        private Button MineButton;
        private Label MessageLabel;

        public SuhReportForm(ReportFilter pFilter)
        {
            // This must be set before InitializeComponent, which reads it for the window title.
            mFilter = pFilter;
            InitializeComponent();
            loadReports();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, mFilter == ReportFilter.MyReports ? "My reports" : "Reports", 900, 520);
            ReportsList = new ListBox();
            ReportsList.SetBounds(12, 12, 200, 460);
            ReportsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            ReportsList.SelectedIndexChanged += (s, e) => MineButton.Text = isMine(selected()) ? "Not mine" : "Mine";
            ReportsList.DoubleClick += (s, e) => run();
            Controls.Add(ReportsList);
            ScreenData.Label(this, "From", 222, 12, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 265, 12, 120);
            ScreenData.Label(this, "To", 395, 12, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 422, 12, 120);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            FromPicker.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            ToPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Run", 555, 10, (s, e) => run(), 70);
            ScreenData.Button(this, "Excel", 630, 10, ExcelButton_Click, 70);
            MineButton = ScreenData.Button(this, "Mine", 705, 10, MineButton_Click, 80);
            ResultGrid = ScreenData.Grid(this, 222, 45, 666, 427);
            MessageLabel = ScreenData.Label(this, "", 12, 484, 700);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 798, 482, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private Report selected()
        {
            return ReportsList.SelectedItem as Report;
        }

        /// <summary>
        /// Reads the database on every call, and isMine calls it on each change of selection, so
        /// the Mine button follows the stored favourites.
        /// </summary>
        private List<string> mine()
        {
            return ScreenData.Table("SELECT Name FROM SdlReportFavorites WHERE UserID=@UserID", "@UserID", SdlCache.ActiveUserID)
                .Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetString(r[0])).ToList();
        }

        private bool isMine(Report pReport)
        {
            return pReport != null && mine().Contains(pReport.Name);
        }

        private void loadReports()
        {
            // Only MyReports loads the favourites, and it lists just those, since no report has
            // MyReports as its filter. AllReports lists everything, and each other filter lists
            // its own reports.
            List<string> mine = mFilter == ReportFilter.MyReports ? this.mine() : null;
            ReportsList.Items.Clear();
            foreach (Report r in mReports)
                if (mFilter == ReportFilter.AllReports || r.Filter == mFilter || (mine != null && mine.Contains(r.Name))) ReportsList.Items.Add(r);
            // Selecting the first item raises SelectedIndexChanged, which sets the Mine button's
            // text.
            if (ReportsList.Items.Count > 0) ReportsList.SelectedIndex = 0;
            MessageLabel.Text = ReportsList.Items.Count == 0 ? "No reports here yet: choose Mine on a report of another list." : "";
        }

        private void run()
        {
            Report report = selected();
            if (report == null) return;
            if (report.Screen != null)
            {
                // The screen is disposed when its dialog closes, and the grid keeps the last SQL
                // result.
                using (Form screen = report.Screen()) screen.ShowDialog(this);
                return;
            }
            // Adding a day makes the To date count in full: From the 1st and To the 15th run from
            // midnight on the 1st up to midnight on the 16th.
            DataTable table = ScreenData.Table(report.Sql, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            nameIDs(table);
            ResultGrid.DataSource = table;
            MessageLabel.Text = report.Name + ": " + table.Rows.Count + " rows";
        }

        /// <summary>Beside each column of ids of the venue's lists, the names they stand for.</summary>
        private static void nameIDs(DataTable pTable)
        {
            Func<int, string> area = SdlCache.GetStorageAreaName;
            Dictionary<string, KeyValuePair<string, Func<int, string>>> names = new Dictionary<string, KeyValuePair<string, Func<int, string>>> {
                { "ProductID", new KeyValuePair<string, Func<int, string>>("Product", SdlCache.GetProductName) },
                { "PaymentTypeID", new KeyValuePair<string, Func<int, string>>("Paid by", SdlCache.GetPaymentTypeName) },
                { "UserID", new KeyValuePair<string, Func<int, string>>("User", SdlCache.GetUserDisplayName) },
                { "AccountID", new KeyValuePair<string, Func<int, string>>("Account name", SdlCache.GetAccountName) },
                { "SupplierID", new KeyValuePair<string, Func<int, string>>("Supplier", SdlCache.GetAccountName) },
                { "StorageAreaID", new KeyValuePair<string, Func<int, string>>("Store", area) },
                { "FromStorageAreaID", new KeyValuePair<string, Func<int, string>>("From store", area) },
                { "ToStorageAreaID", new KeyValuePair<string, Func<int, string>>("To store", area) } };
            // ToList takes a snapshot because the loop adds columns to the collection it would
            // otherwise be enumerating. Each name column goes right after its id column, so
            // ProductID at ordinal 2 gets Product at 3, and each cell is filled by passing the
            // row's id to that column's function.
            foreach (DataColumn c in pTable.Columns.Cast<DataColumn>().Where(c => names.ContainsKey(c.ColumnName)).ToList())
            {
                DataColumn name = pTable.Columns.Add(names[c.ColumnName].Key, typeof(string));
                name.SetOrdinal(c.Ordinal + 1);
                foreach (DataRow row in pTable.Rows) row[name] = names[c.ColumnName].Value(SdlDB.SQLGetId(row[c]));
            }
        }

        private void ExcelButton_Click(object sender, EventArgs e)
        {
            // Exports whatever the grid holds; before any SQL report has run the grid holds
            // nothing and the click does nothing.
            DataTable table = ResultGrid.DataSource as DataTable;
            if (table == null) return;
            ScreenData.Excel(selected().Name, table);
            MessageLabel.Text = selected().Name + " is in Excel.";
        }

        private void MineButton_Click(object sender, EventArgs e)
        {
            Report report = selected();
            if (report == null) return;
            // Toggles the favourite, and the Reports column records the filter that the report
            // belongs to.
            if (isMine(report))
                ScreenData.Execute("DELETE FROM SdlReportFavorites WHERE UserID=@UserID AND Name=@Name", "@UserID", SdlCache.ActiveUserID, "@Name", report.Name);
            else
                ScreenData.Execute("INSERT INTO SdlReportFavorites (Name, Reports, UserID) VALUES (@Name, @Reports, @UserID)", "@Name", report.Name, "@Reports", report.Filter.ToString(), "@UserID", SdlCache.ActiveUserID);
            // In My reports the list is rebuilt, since the report may just have left it; elsewhere
            // only the button text flips.
            if (mFilter == ReportFilter.MyReports) loadReports();
            else MineButton.Text = isMine(report) ? "Not mine" : "Mine";
        }
    }
}
