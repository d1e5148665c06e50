/*
 * Tests the accounting screens against a database seeded per test: reservations, payments and
 * debtor accounts are written with direct SQL, a screen is opened with Shown, its controls are set
 * and its buttons clicked, and the test then checks both the grid and the stored rows. Each test
 * gets its own SetupServer over the shared RES window and disposes it afterwards. Two tests hook a
 * static refresh delegate and always unhook it in a finally block, so a failing assertion cannot
 * leave a handler attached for later tests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SuAccounting;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>The accounting screens of the ribbon, each doing its job on LordaliaServer.</summary>
    [Collection("RES window")]
    public class AccountingScreensTests : IDisposable
    {
        /// <summary>
        /// Wraps the shared window for this test; the helpers below write through its R member.
        /// </summary>
        private readonly SetupServer s;
        /// <summary>
        /// Read once per test so every date the test seeds and every period it queries share the
        /// same day.
        /// </summary>
        private readonly DateTime today = DateTime.Today;

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh SetupServer over
        /// the one window the collection shares.
        /// </summary>
        public AccountingScreensTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>
        /// Gives each reservation its own contact, numbered folio plus 1000, so two reservations
        /// never share a guest name; the stated balance is stored as given and is not derived from
        /// payments.
        /// </summary>
        private void reservation(int pFolio, string pFirst, string pLast, DateTime pArrival, int pNights, decimal pBalance)
        {
            s.R.Contact(pFolio + 1000, pFirst, pLast);
            s.R.Res(pFolio, pFolio + 1000, 11, pArrival, pNights, 1, "BalanceGuest", pBalance, "BalanceCompany", 0m);
        }

        /// <summary>
        /// Records a payment on a folio with no account, which is what the verify screen compares a
        /// reservation's stored balance against.
        /// </summary>
        private void paid(int pFolio, decimal pAmount, DateTime pDate)
        {
            s.R.Sql("INSERT INTO SdTransactions (ReservationID, Amount, DateEffective) VALUES (@R, @A, @D)", "@R", pFolio, "@A", pAmount, "@D", pDate);
        }

        /// <summary>
        /// Creates an active debtor whose account number is "ACC" followed by its ID, then one
        /// transaction per tuple with its invoice number and date, so aging and statements have
        /// dated invoices to work on.
        /// </summary>
        private void account(int pAccountID, string pName, params (decimal Amount, DateTime Date, int Invoice)[] pTransactions)
        {
            s.R.Sql("INSERT INTO SdAccounts (AccountID, AccountNumber, Name, IsActive, IsDebtor) VALUES (@A, @N, @Name, 1, 1)", "@A", pAccountID, "@N", "ACC" + pAccountID, "@Name", pName);
            foreach (var t in pTransactions)
                s.R.Sql("INSERT INTO SdTransactions (AccountID, Amount, DateEffective, InvoiceID, Comments) VALUES (@A, @Amount, @D, @I, 'Conference')", "@A", pAccountID, "@Amount", t.Amount, "@D", t.Date, "@I", t.Invoice);
        }

        /// <summary>
        /// Folio 801 arrives in five days and falls inside the four-to-ten-day window; 802 arrives
        /// in forty days and does not. Verify lists only 801, because its stored balance of 500
        /// differs from the 300 paid; clicking Verify sets it to 300, after which no row is left to
        /// list.
        /// </summary>
        [Fact]
        public void AllReservationsListsThePeriodsStaysAndVerifyMendsTheBalancesThatDoNotMatch()
        {
            reservation(801, "Ben", "Moyo", today.AddDays(5), 2, 500m);
            reservation(802, "Cara", "Dube", today.AddDays(40), 1, 0m);
            paid(801, 300m, today);
            using (SuhAllReservations all = Shown(new SuhAllReservations(today.AddDays(4), today.AddDays(10))))
            {
                var row = Assert.Single(Rows(Find<DataGridView>(all)));
                Assert.Equal(new[] { "801", "Ben Moyo", "101" }, row.Take(3));
            }
            using (SuhAllReservations verify = Shown(new SuhAllReservations(SuhAllReservations.FormType.VerifyRes)))
            {
                Assert.Equal("801", Assert.Single(Rows(Find<DataGridView>(verify)))[0]);
                Click(verify, "Verify");
                Assert.Equal(300m, s.Scalar("SELECT BalanceGuest FROM SdReservations WHERE ReservationID=801"));
                Assert.Empty(Rows(Find<DataGridView>(verify)));
            }
        }

        /// <summary>
        /// Account 61 owes 400 from three days ago and 250 from just over two months ago, so the
        /// total is 650, the current column holds 400 and the two-month column holds 250. Receiving
        /// 150 by payment type 1 leaves 650 - 150 = 500, books a -150 transaction and raises the
        /// refresh delegate exactly once.
        /// </summary>
        [Fact]
        public void DebtorsAreAgedByMonthAndAPaymentReceivedLowersWhatTheAccountOwes()
        {
            account(61, "Acme Travel", (400m, today.AddDays(-3), 31), (250m, today.AddMonths(-2).AddDays(-2), 32));
            int refreshed = 0;
            SuhDebtorsLite.SuhCalndrRefreshFunc count = () => refreshed++;
            SuhDebtorsLite.callerRefreshFunc += count;
            try
            {
                using (SuhDebtorsLite debtors = Shown(new SuhDebtorsLite()))
                {
                    DataGridView grid = Find<DataGridView>(debtors);
                    int acme = Rows(grid).FindIndex(r => r[1] == "Acme Travel");
                    // Zero cells are reduced to "0" so the comparison does not depend on how an
                    // empty bucket is formatted.
                    Assert.Equal(new[] { "ACC61", "Acme Travel", "650.00", "400.00", "0", "250.00", "0" }, Rows(grid)[acme].Select(c => c == "0.00" ? "0" : c));
                    // The payment goes to the row holding the current cell, so that cell is set
                    // before the amount is entered.
                    grid.CurrentCell = grid.Rows[acme].Cells[1];
                    Find<NumericUpDown>(debtors).Value = 150m;
                    Find<ComboBox>(debtors).SelectedValue = 1;
                    Click(debtors, "Receive");
                    Assert.Equal("500.00", Rows(grid).Single(r => r[1] == "Acme Travel")[2]);
                }
            }
            finally { SuhDebtorsLite.callerRefreshFunc -= count; }
            Assert.Equal(1, refreshed);
            Assert.Equal(1, s.Scalar("SELECT PaymentTypeID FROM SdTransactions WHERE AccountID=61 AND Amount=-150"));
        }

        /// <summary>
        /// The five-month-old charge of 300 is folded into the opening row; the recent invoice 42
        /// adds 120 for a running balance of 420, and the 100 payment appears in the credit column
        /// and brings it to 320.
        /// </summary>
        [Fact]
        public void DebtorDetailsCarryTheBalanceForwardAndItsStatementListsTheInvoices()
        {
            account(62, "Blue Tours", (300m, today.AddMonths(-5), 41), (120m, today.AddDays(-2), 42), (-100m, today.AddDays(-1), 0));
            using (SuhDebtorDetails details = Shown(new SuhDebtorDetails(62)))
            {
                var rows = Rows(Find<DataGridView>(details));
                Assert.Equal(new[] { "Balance brought forward", "300.00" }, new[] { rows[0][1], rows[0][5] });
                Assert.Equal(new[] { "42", "120.00", "420.00" }, new[] { rows[1][2], rows[1][3], rows[1][5] });
                Assert.Equal(new[] { "100.00", "320.00" }, new[] { rows[2][4], rows[2][5] });
                Click(details, "Statement");
            }
            // The statement is written to the reports Temp folder under a name starting with the
            // account ID, and exactly one such file is expected.
            string statement = Directory.GetFiles(s.Reports + "Temp", "Statement_62_*").Single();
            string text = Support.Word.Text(statement);
            Assert.Contains("Blue Tours", text);
            Assert.Contains("42", Support.Word.AtBookmark(statement, "Details"));
        }

        /// <summary>
        /// The stored balance is set to 900 directly after the payment is inserted, so the
        /// reservation appears as owing; receiving the full 900 brings its balance to 0, removes it
        /// from the grid and raises the refresh delegate.
        /// </summary>
        [Fact]
        public void AReservationDebtorsPaymentIsBookedOnTheReservationAndTheChartRefreshed()
        {
            reservation(811, "Dan", "Kruger", today.AddDays(-3), 2, 0m);
            paid(811, 900m, today.AddDays(-3));
            s.R.Sql("UPDATE SdReservations SET BalanceGuest=900 WHERE ReservationID=811");
            bool refreshed = false;
            SuhReservationDebtors.SuhCalndrRefreshFunc mark = () => refreshed = true;
            SuhReservationDebtors.callerRefreshFunc += mark;
            try
            {
                using (SuhReservationDebtors debtors = Shown(new SuhReservationDebtors()))
                {
                    DataGridView grid = Find<DataGridView>(debtors);
                    int dan = Rows(grid).FindIndex(r => r[0] == "811");
                    Assert.Equal("Dan Kruger", Rows(grid)[dan][1]);
                    grid.CurrentCell = grid.Rows[dan].Cells[0];
                    Find<NumericUpDown>(debtors).Value = 900m;
                    Click(debtors, "Receive");
                    Assert.DoesNotContain(Rows(grid), r => r[0] == "811");
                }
            }
            finally { SuhReservationDebtors.callerRefreshFunc -= mark; }
            Assert.True(refreshed);
            Assert.Equal(0m, s.Scalar("SELECT BalanceGuest FROM SdReservations WHERE ReservationID=811"));
        }

        /// <summary>
        /// The folio starts 200 in credit; refunding 200 in cash with a reason lists one refund row
        /// and leaves BalanceGuest plus BalanceCompany at 0.
        /// </summary>
        [Fact]
        public void ARefundIsPaidFromTheVenueAccountWithItsReason()
        {
            reservation(821, "Eve", "Naidoo", today.AddDays(-1), 1, -200m);
            paid(821, -200m, today.AddDays(-1));
            using (SuhVenueAccount venue = Shown(new SuhVenueAccount()))
            {
                // The first click only opens the refund panel and its prompt; the second click,
                // once the fields are filled, books the refund.
                Click(venue, "Refund");
                Assert.Equal("Enter a reservation's folio, the amount, how it is paid and the reason.", Find<Label>(venue, l => l.Text.StartsWith("Enter")).Text);
                // The folio and amount fields are told apart only by their order inside the panel,
                // so index 0 is the folio and index 1 the amount.
                NumericUpDown[] numbers = venue.Controls.OfType<Panel>().Single().Controls.OfType<NumericUpDown>().ToArray();
                numbers[0].Value = 821;
                numbers[1].Value = 200m;
                Find<TextBox>(venue).Text = "Stay cut short";
                Click(venue, "Refund");
                Assert.Equal(new[] { "821", "Refund", "Stay cut short", "Cash", "200.00" }, Rows(Find<DataGridView>(venue)).Single().Skip(1));
            }
            Assert.Equal(0m, s.Scalar("SELECT BalanceGuest+BalanceCompany FROM SdReservations WHERE ReservationID=821"));
        }
    
        /// <summary>
        /// Each tab holds the GL codes of one kind of item; the first tab is edited for a room and
        /// the second for a payment type.
        /// </summary>
        [Fact]
        public void GLCodesAreSavedPerItemAndReadBack()
        {
            using (SulUtils.SuhGLCodes codes = Shown(new SulUtils.SuhGLCodes()))
            {
                DataTable[] kinds = Find<TabControl>(codes).TabPages.Cast<TabPage>().Select(p => (DataTable)p.Controls.OfType<DataGridView>().Single().DataSource).ToArray();
                kinds[0].Rows.Cast<DataRow>().Single(r => (string)r["Item"] == "Suite 1")["GL account"] = "1000/010";
                kinds[1].Rows.Cast<DataRow>().Single(r => (string)r["Item"] == "Cash")["GL account"] = "8400";
                Click(codes, "Save");
                // The data source is fetched again after saving, so the check reads the table the
                // screen loaded back, not the one the test edited.
                kinds[1] = (DataTable)Find<TabControl>(codes).TabPages[1].Controls.OfType<DataGridView>().Single().DataSource;
                Assert.Equal("8400", kinds[1].Rows.Cast<DataRow>().Single(r => (string)r["Item"] == "Cash")["GL account"]);
            }
            Assert.Equal(new object[] { "1000/010", 21 }, s.R.S.GetDataSet1("SELECT GLAccount, ProductID FROM GarletorGLCodes WHERE ProductID IS NOT NULL").Tables[0].Rows[0].ItemArray);
        }

        /// <summary>
        /// A rate of 0.055 turns 1000 into 1000 × 0.055 = 55.00, which the label shows next to the
        /// amount in the venue's own currency.
        /// </summary>
        [Fact]
        public void AnExchangeRateIsSavedAndAmountsConvertedWithIt()
        {
            using (SulUtils.SuhForeignExchange forex = Shown(new SulUtils.SuhForeignExchange()))
            {
                ((DataTable)Find<DataGridView>(forex).DataSource).Rows.Add(null, "US dollar", "$", 0.055m);
                Click(forex, "Save");
                Find<NumericUpDown>(forex).Value = 1000m;
                Assert.Equal(SdlCache.GetCurrencyString(1000m) + " is 55.00 $", Find<Label>(forex, l => l.Text.Contains(" is ")).Text);
            }
            Assert.Equal(0.055m, s.R.S.LoadAllCurrencies().Single(c => c.Name == "US dollar").ExchangeRate);
        }
    }
}
