/*
 * Fills a grid with chosen figures from SuReports.PeriodAnalysis for today, the month to date and
 * the year to date. A line below gives the reservations created today and what the accounts owe.
 * Everything is recomputed on opening and on Refresh.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// The venue at a glance: rooms sold, occupancy, arrivals, departures, charges and payments today, this month
    /// and this year, with the reservations made today and what the accounts owe.
    /// </summary>
    public class SulDashBoard : FormTemplate
    {
        private static readonly string[] mFigures = { "Room nights sold", "Occupancy", "Guest nights", "Arrivals", "Departures", "Total charges", "Total payments" };
        private DataGridView FiguresGrid;
        private Label MessageLabel;

        public SulDashBoard()
        {
            InitializeComponent();
            refresh();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Dashboard: " + SdlCache.ActiveVenueName, 560, 330);
            FiguresGrid = ScreenData.Grid(this, 12, 12, 536, 240);
            MessageLabel = ScreenData.Label(this, "", 12, 262, 536);
            ScreenData.Button(this, "Refresh", 362, 294, (s, e) => refresh()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 458, 294, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void refresh()
        {
            DateTime today = DateTime.Today;
            DataTable table = new DataTable();
            foreach (string c in new[] { "Figure", "Today", "This month", "This year" }) table.Columns.Add(c, typeof(string));
            // All three periods end at tomorrow's midnight, which is excluded; they start today,
            // on the first of the month and on the first of January.
            DataTable[] periods = { PeriodAnalysis(today, today.AddDays(1)), PeriodAnalysis(new DateTime(today.Year, today.Month, 1), today.AddDays(1)), PeriodAnalysis(new DateTime(today.Year, 1, 1), today.AddDays(1)) };
            // Each figure is looked up by its Item text in each period's table; a figure that a
            // period lacks shows blank.
            foreach (string figure in mFigures)
                table.Rows.Add(new object[] { figure }.Concat(periods.Select(p => p.Rows.Cast<DataRow>().Where(r => (string)r["Item"] == figure).Select(r => r["Value"]).FirstOrDefault() ?? "")).ToArray());
            FiguresGrid.DataSource = table;
            // Counts reservations by creation time within today, from midnight up to but not
            // including tomorrow's midnight.
            int made = SdlDB.SQLGetZeroId(ScreenData.Scalar("SELECT COUNT(*) FROM SdReservations WHERE DateCreated>=@Today AND DateCreated<@Tomorrow", "@Today", today, "@Tomorrow", today.AddDays(1)));
            // Sums the amounts of uncancelled transactions on any account.
            decimal owed = SdlDB.SQLGetDecimal(ScreenData.Scalar("SELECT SUM(Amount) FROM SdTransactions WHERE AccountID>0 AND Cancel_TransactionID IS NULL"));
            MessageLabel.Text = made + " reservations made today. The accounts owe " + SdlCache.GetCurrencyString(owed) + ".";
        }

        private static DataTable PeriodAnalysis(DateTime pFrom, DateTime pTo)
        {
            return SuReports.PeriodAnalysis.Analyse(pFrom, pTo);
        }
    }
}
