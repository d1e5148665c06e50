using System;
using System.Data;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF.Enums;

namespace SuReports
{
    /// <summary>
    /// The month-end analysis of a month: the figures of the day-end analysis over the month and the accounts'
    /// balance at its start and end. Close month records the month end and puts the month's transactions that are in
    /// no month end into it. All reservations opens the host's reservation list.
    /// </summary>
    public class SuhMonthEndAnalysis : FormTemplate
    {
        public delegate void OpenSuhAllReservationsFunc();
        public static event OpenSuhAllReservationsFunc callerOpenSuhAllReservationsFunc;

        private DateTimePicker MonthPicker;
        private DataGridView AnalysisGrid;
        private Label MessageLabel;
        private decimal mOpenBalance;
        private decimal mCloseBalance;

        public SuhMonthEndAnalysis()
        {
            InitializeComponent();
            analyse();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Month-end analysis", 560, 500);
            ScreenData.Label(this, "Month", 12, 12, 45);
            MonthPicker = ScreenData.Add(this, new DateTimePicker(), 60, 12, 130);
            MonthPicker.Format = DateTimePickerFormat.Custom;
            MonthPicker.CustomFormat = "MMMM yyyy";
            MonthPicker.Value = DateTime.Today.AddMonths(-1);
            ScreenData.Button(this, "Analyse", 200, 10, (s, e) => analyse());
            ScreenData.Button(this, "Close month", 295, 10, CloseMonthButton_Click);
            AnalysisGrid = ScreenData.Grid(this, 12, 45, 536, 380);
            MessageLabel = ScreenData.Label(this, "", 12, 432, 536);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "All reservations", 12, 464, (s, e) => { if (callerOpenSuhAllReservationsFunc != null) callerOpenSuhAllReservationsFunc(); }, 120).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 458, 464, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private DateTime monthStart { get { return new DateTime(MonthPicker.Value.Year, MonthPicker.Value.Month, 1); } }

        private static decimal accountsBalance(DateTime pBefore)
        {
            return SdlDB.SQLGetDecimal(ScreenData.Scalar("SELECT SUM(Amount) FROM SdTransactions WHERE AccountID>0 AND Cancel_TransactionID IS NULL AND DateEffective<@Before", "@Before", pBefore));
        }

        private void analyse()
        {
            DateTime from = monthStart, to = monthStart.AddMonths(1);
            DataTable table = PeriodAnalysis.Analyse(from, to);
            mOpenBalance = accountsBalance(from);
            mCloseBalance = accountsBalance(to);
            table.Rows.Add("Accounts", "Balance at the start", SdlCache.GetCurrencyString(mOpenBalance));
            table.Rows.Add("Accounts", "Balance at the end", SdlCache.GetCurrencyString(mCloseBalance));
            AnalysisGrid.DataSource = table;
            object closed = ScreenData.Scalar("SELECT MAX(DateCreated) FROM SdlMonthEnds WHERE MonthEndDate=@End", "@End", to.AddDays(-1));
            MessageLabel.Text = closed == null || closed == DBNull.Value ? "This month is not closed." : "This month was closed on " + SdlDB.SQLGetDateTime(closed).ToShortDateString() + ".";
        }

        private void CloseMonthButton_Click(object sender, EventArgs e)
        {
            DateTime from = monthStart, to = monthStart.AddMonths(1);
            int monthEndID = SdlDB.SQLGetId(ScreenData.Scalar("INSERT INTO SdlMonthEnds (MonthEndDate, DateCreated, UserID, OpenBalance, CloseBalance) OUTPUT inserted.MonthEndID " +
                "VALUES (@End, @Now, @UserID, @Open, @Close)", "@End", to.AddDays(-1), "@Now", DateTime.Now, "@UserID", SdlCache.ActiveUserID, "@Open", mOpenBalance, "@Close", mCloseBalance));
            int closed = ScreenData.Execute("UPDATE SdTransactions SET MonthEndID=@MonthEndID WHERE MonthEndID IS NULL AND ISNULL(ExcludeMonthEnds,0)=0 AND DateEffective>=@From AND DateEffective<@To",
                "@MonthEndID", monthEndID, "@From", from, "@To", to);
            SdlDB.DBServer.AddActivity("Month end of " + from.ToString("MMMM yyyy") + ": " + closed + " transactions", ActivityCategory.Posting, monthEndID, SdlCache.ActiveUserID);
            analyse();
        }
    }
}
