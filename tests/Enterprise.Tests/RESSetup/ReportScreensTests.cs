/*
 * Tests the report and analysis screens against transactions written straight into the database.
 * Reports are picked from the list, run over a period and checked in the grid; day end and month
 * end are run, closed and checked by the marks they leave on the transactions. Several tests
 * capture the windows a click opens through Dialogs.Run, with a callback that reads each window
 * before it is dismissed. The period tests depend on dates: a transaction's time of day keeps it
 * in its day, and the next day's falls outside.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using SuhCalndr;
using SuReports;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>The report and analysis screens, each doing its job on LordaliaServer.</summary>
    [Collection("RES window")]
    public class ReportScreensTests : IDisposable
    {
        private readonly SetupServer s;

        public ReportScreensTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>
        /// Writes a transaction with no reservation; the account defaults to -1 unless a test
        /// passes one.
        /// </summary>
        private void transaction(DateTime pDate, decimal pAmount, int pProductID, int pPaymentTypeID, int pAccountID = -1)
        {
            s.R.Sql("INSERT INTO SdTransactions (Amount, ProductID, PaymentTypeID, AccountID, DateEffective) VALUES (@A, @P, @T, @Acc, @D)",
                "@A", pAmount, "@P", pProductID, "@T", pPaymentTypeID, "@Acc", pAccountID, "@D", pDate);
        }

        /// <summary>
        /// The period is a single day, so the two cash payments of 300 and 200 (one five hours
        /// later) total 500 in two transactions, the card payment 50 in one, and the next day's 999
        /// is left out. Marking the report as the user's own makes it the only entry of the
        /// MyReports list, and unmarking it empties that list.
        /// </summary>
        [Fact]
        public void AReportRunsOverItsPeriodAndTheUsersOwnReportsAreKept()
        {
            DateTime day = new DateTime(2031, 3, 10);
            s.R.Sql("INSERT INTO SdlPaymentTypes (PaymentTypeID,Name,IsActive) VALUES (2,'Card',1)");
            // The card type is added to the cached payment types as well, since the row was
            // written to the table directly.
            SdlCache.Payments.Add(new SdlPaymentType { PaymentTypeID = 2, Name = "Card", IsActive = true });
            transaction(day, -300m, 0, 1);
            transaction(day.AddHours(5), -200m, 0, 1);
            transaction(day, -50m, 0, 2);
            transaction(day.AddDays(1), -999m, 0, 1);
            using (SuhReportForm reports = Shown(new SuhReportForm(ReportFilter.AccReports)))
            {
                ListBox list = Find<ListBox>(reports);
                Assert.Equal(new[] { "Transactions", "Payments by type", "Invoices", "Account balances" }, list.Items.Cast<object>().Select(o => o.ToString()));
                list.SelectedIndex = 1;
                DateTimePicker[] period = reports.Controls.OfType<DateTimePicker>().ToArray();
                period[0].Value = period[1].Value = day;
                Click(reports, "Run");
                // Rows are sorted by count and reversed, so the two-payment cash row comes before
                // the one-payment card row.
                Assert.Equal(new[] { new[] { "Cash", "2", "500.00" }, new[] { "Card", "1", "50.00" } }, Rows(Find<DataGridView>(reports)).OrderBy(r => r[1]).Reverse());
                Click(reports, "Mine");
            }
            using (SuhReportForm mine = Shown(new SuhReportForm(ReportFilter.MyReports)))
            {
                Assert.Equal("Payments by type", Find<ListBox>(mine).Items.Cast<object>().Single().ToString());
                Click(mine, "Not mine");
                Assert.Empty(Find<ListBox>(mine).Items);
            }
        }

        /// <summary>
        /// A reservation is saved through the reservation screen and then opened as folio 500 and
        /// cancelled, with the confirmation answered OK; the cancellations report must list only
        /// that folio.
        /// </summary>
        [Fact]
        public void CancellationsListTheCancelledStaysOnly()
        {
            SuhReserSkin1 booked = Shown(new SuhReserSkin1(new SuhWhere { mRmID = 12, mDateArr = DateTime.Today, mDateDep = DateTime.Today.AddDays(1), mContactID = -1 }));
            RealRes.Get<TextBox>(booked, "FirstnameText").Text = "Cara";
            RealRes.Click(booked, "SaveButton");
            using (new Dialogs(DialogResult.OK)) RealRes.Click(Shown(new SuhReserSkin1(500)), "CancelResButton");
            using (SuhReportForm reports = Shown(new SuhReportForm(ReportFilter.RsvReports)))
            {
                ListBox list = Find<ListBox>(reports);
                list.SelectedItem = list.Items.Cast<object>().Single(o => o.ToString() == "Cancellations");
                Click(reports, "Run");
                Assert.Equal(new[] { "500" }, Rows(Find<DataGridView>(reports)).Select(r => r[0]));
            }
        }

        /// <summary>
        /// The day has one reservation, a 500 charge on product 11 and a 300 cash payment. Analysis
        /// shows the day's occupancy figures, 500.00 under Standard and 300.00 under Cash, and
        /// counts both transactions as not yet in a day end. Closing the day stamps both with that
        /// date, and the day's reservations open in the All reservations screen listing 901.
        /// </summary>
        [Fact]
        public void DayEndAnalysesTheDayAndClosesItsTransactions()
        {
            DateTime day = new DateTime(2032, 6, 1);
            s.R.Res(901, 100, 11, day, 3, 1);
            transaction(day.AddHours(9), 500m, 11, 0);
            transaction(day.AddHours(10), -300m, 0, 1);
            using (SuhDayEndAnalysis dayEnd = Shown(new SuhDayEndAnalysis()))
            {
                Find<DateTimePicker>(dayEnd).Value = day;
                Click(dayEnd, "Analyse");
                var items = Rows(Find<DataGridView>(dayEnd)).ToDictionary(r => r[1], r => r[2]);
                Assert.Equal(new[] { "4", "1", "25.0 %", "2", "1", "0" }, new[] { "Rooms", "Room nights sold", "Occupancy", "Guest nights", "Arrivals", "Departures" }.Select(i => items[i]));
                Assert.Equal(new[] { "500.00", "300.00" }, new[] { items["Standard"], items["Cash"] });
                Assert.Equal("2 transactions of this day are in no day end yet.", Find<Label>(dayEnd, l => l.Text.Contains("day end")).Text);
                Click(dayEnd, "Close day");
                // The RES window opens the day's reservations.
                string folio = null;
                // The callback reads the folio from the opened window while it is still open; the
                // returned titles must be exactly that one screen.
                Assert.Equal("All reservations", Dialogs.Run(() => Click(dayEnd, "Day's reservations"), f => folio = Rows(Find<DataGridView>(f)).Single()[0]).Single());
                Assert.Equal("901", folio);
            }
            Assert.Equal(new object[] { "2032-06-01", "2032-06-01" }, s.R.Column("SELECT InDayEnd FROM SdTransactions"));
        }

        /// <summary>
        /// The month is the previous calendar month. The 100 before its first day is the opening
        /// balance and the 250 inside it raises the closing balance to 350; closing takes only the
        /// in-month transaction, so one row gets a month-end ID.
        /// </summary>
        [Fact]
        public void MonthEndIsRecordedWithTheAccountsBalancesAndTakesTheMonthsTransactions()
        {
            DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            transaction(month.AddDays(-3), 100m, 0, 0, 61);
            transaction(month.AddDays(4), 250m, 0, 0, 61);
            using (SuhMonthEndAnalysis monthEnd = Shown(new SuhMonthEndAnalysis()))
            {
                var items = Rows(Find<DataGridView>(monthEnd)).ToDictionary(r => r[1], r => r[2]);
                Assert.Equal(new[] { "100.00", "350.00" }, new[] { items["Balance at the start"], items["Balance at the end"] });
                Click(monthEnd, "Close month");
                Assert.Equal("This month was closed on " + DateTime.Today.ToShortDateString() + ".", Find<Label>(monthEnd, l => l.Text.Contains("closed")).Text);
            }
            Assert.Equal(500m, s.Scalar("SELECT CloseBalance FROM SdlMonthEnds")); // charge+payment
            Assert.Equal(1, s.Scalar("SELECT COUNT(*) FROM SdTransactions WHERE MonthEndID IS NOT NULL"));
        }
    
        /// <summary>
        /// Each tuple gives a report filter, the report's name in the list and the form type that
        /// running it opens instead of filling the grid.
        /// </summary>
        [Fact]
        public void ReportsThatAreScreensOfTheirOwnOpenThem()
        {
            foreach (var report in new[] { (ReportFilter.RsvReports, "Reservation export", typeof(ReservationExportReport)), (ReportFilter.ReportFilterStock, "Gross profit", typeof(SharedUtils.StockControl)) })
                using (SuhReportForm reports = Shown(new SuhReportForm(report.Item1)))
                {
                    ListBox list = Find<ListBox>(reports);
                    list.SelectedItem = list.Items.Cast<object>().Single(i => i.ToString() == report.Item2);
                    Type opened = null;
                    Dialogs.Run(() => Click(reports, "Run"), f => opened = f.GetType());
                    Assert.Equal(report.Item3, opened);
                }
        }
    }
}
