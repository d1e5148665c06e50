/*
 * Shows the period figures of the picked calendar month plus the account balances at its start and
 * end, and closes the month through BelraBex's MonthEndAnalysisClass. A close runs two checks, may
 * offer the reservation list instead, and then in order lets doMonthEnd settle the month end id,
 * stamps the month's untagged transactions with that id and generates the balances. analyse
 * refreshes everything after construction and after each close.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MonthEndAnalysisClass = BelraBex.MonthEndAnalysisClass;
using BrivaRa;
using JalvaVel;

namespace SuReports
{
    /// <summary>
    /// The month-end analysis of a month: the figures of the day-end analysis over the month and the accounts'
    /// balance at its start and end. Close month runs BelraBex's MonthEndAnalysisClass (its checks, the month end and
    /// its balances) and puts the month's transactions that are in no month end into it. All reservations opens the
    /// host's reservation list.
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

        /// <summary>
        /// The picker's day is dropped: any date in March gives March 1st, and the month runs up to
        /// the first of the next month, exclusive.
        /// </summary>
        private DateTime monthStart { get { return new DateTime(MonthPicker.Value.Year, MonthPicker.Value.Month, 1); } }

        /// <summary>
        /// Uncancelled transactions that have an account, dated strictly before pBefore. The start
        /// balance therefore covers everything before the month's first day, and the end balance
        /// everything before the next month's first day.
        /// </summary>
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
            // Takes the latest creation date among the month ends dated inside the month; no row
            // gives null or DBNull, and the month then counts as not closed.
            object closed = ScreenData.Scalar("SELECT MAX(DateCreated) FROM SdlMonthEnds WHERE MonthEndDate>=@From AND MonthEndDate<@To", "@From", from, "@To", to);
            MessageLabel.Text = closed == null || closed == DBNull.Value ? "This month is not closed." : "This month was closed on " + SdlDB.SQLGetDateTime(closed).ToShortDateString() + ".";
        }

        private void CloseMonthButton_Click(object sender, EventArgs e)
        {
            DateTime from = monthStart, to = monthStart.AddMonths(1);
            // Gives BelraBex's own cache a venue that carries this venue's account id when it has
            // none, before any MonthEndAnalysisClass call.
            if (BelraBex.SdlCache.ActiveVenue == null) BelraBex.SdlCache.ActiveVenue = new BelraBex.SdlVenueInfo { AccountID = SdlCache.ActiveVenueAccountID };
            // The second check runs only if the first passes; if either fails, its message shows
            // as an error and the close stops before anything is written.
            BelraBex.Structs.ResponseStruct check = MonthEndAnalysisClass.allowMonthEndPreCheckLoadData(MonthEndAnalysisClass.getMonthEndDateTime(from), true);
            if (check.Result) check = MonthEndAnalysisClass.allowMonthEndNotPreCheckLoadData(from, true);
            if (!check.Result)
            {
                MessageBox.Show(this, check.MessageText, check.CaptionText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A passing check can still bring a message. Answering Yes opens the reservation list
            // and leaves the month open, while No or an empty message goes on to close.
            if (check.MessageText.Length > 0 && MessageBox.Show(this, check.MessageText, check.CaptionText, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                if (callerOpenSuhAllReservationsFunc != null) callerOpenSuhAllReservationsFunc();
                return;
            }
            // The month's month end, when it was closed before, takes the month's later transactions; a new one is
            // numbered from its sequence.
            int monthEndID = SdlDB.SQLGetId(ScreenData.Scalar("SELECT MAX(MonthEndID) FROM SdlMonthEnds WHERE MonthEndDate>=@From AND MonthEndDate<@To", "@From", from, "@To", to));
            // monthEndID is passed by ref, and the value doMonthEnd leaves in it is the one the
            // transactions are stamped with and the balances are generated for.
            MonthEndAnalysisClass.doMonthEnd(ref monthEndID, from, false, BelraBex.Enums.MonthEndFilter.All, false, SdlCache.ActiveUserID);
            // Only transactions that have no month end and are not excluded are taken, so closing
            // the month again takes only later ones; cancelled transactions are stamped too.
            ScreenData.Execute("UPDATE SdTransactions SET MonthEndID=@MonthEndID WHERE MonthEndID IS NULL AND ISNULL(ExcludeMonthEnds,0)=0 AND DateEffective>=@From AND DateEffective<@To",
                "@MonthEndID", monthEndID, "@From", from, "@To", to);
            MonthEndAnalysisClass.GenerateBalances(monthEndID);
            analyse();
        }
    }
}
