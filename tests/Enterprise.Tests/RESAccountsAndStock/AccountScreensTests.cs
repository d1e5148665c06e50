/*
 * Tests commissions, interface postings, the accounting export, internet channels and gratuities
 * in the shared RES window. The constructor seeds contact 9101 and reservation 701 through
 * ScreenDb's RealRes. Each test then inserts transactions with Tran, opens the screen with
 * ScreenDb.Open, and compares its list rows, which ScreenDb gives as column texts joined by "|".
 * Tests that change venue or report settings set them back at the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RESAccountsAndStock
{
    /// <summary>
    /// Commissions, interface postings, the accounting export, gratuities and the internet channels in the RES window on
    /// LordaliaServer. Guest Cara Jones (9101) stayed in room 101 up to today (folio 701, checked out, agent Sun Tours).
    /// </summary>
    [Collection("RES window")]
    public class AccountScreensTests : IDisposable
    {
        private readonly ScreenDb mDb;
        /// <summary>
        /// Captured once per run, so every test and every expected date string here use the same
        /// day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        public AccountScreensTests(ResWindow pWindow)
        {
            mDb = new ScreenDb(pWindow);
            mDb.Res.Contact(9101, "Cara", "Jones");
            // Reservation 701 carries account 41 in its Other_AccountID column, which is how its
            // commissions reach that agent.
            mDb.Res.Res(701, 9101, 11, Today.AddDays(-2), 2, 3, "Other_AccountID", 41);
        }

        public void Dispose()
        {
            mDb.Dispose();
        }

        /// <summary>Transaction pID with the columns given as name, value pairs.</summary>
        private void Tran(int pID, params object[] pColumns)
        {
            // Column names are TransactionID followed by every even-indexed item of pColumns, so
            // pColumns must alternate name and value. For example, Tran(9001, "Amount", 100m)
            // gives names TransactionID,Amount and SQL "VALUES (@TransactionID,@Amount)".
            string[] names = new[] { "TransactionID" }.Concat(Enumerable.Range(0, pColumns.Length / 2).Select(i => (string)pColumns[2 * i])).ToArray();
            // The parameter list is flattened to match: each name gets an "@" prefix and values
            // pass through, giving "@TransactionID", 9001, "@Amount", 100m.
            mDb.Res.Sql("INSERT INTO SdTransactions (" + string.Join(",", names) + ") VALUES (@" + string.Join(",@", names) + ")",
                new object[] { "@TransactionID", pID }.Concat(pColumns.Select((v, i) => i % 2 == 0 ? "@" + v : v)).ToArray());
        }

        [Fact]
        public void CommissionsOwedToAgentsArePaidOrWrittenOffByAReversingExpense()
        {
            mDb.Res.Sql("INSERT INTO SdlAgentRates (AccountID,RateNameID,CommDeducted) VALUES (41,1,0)");
            // Expense type 2 rows are the commissions owed; two are on 701, 100.00 and 40.00.
            Tran(9001, "ReservationID", 701, "AccountID", 41, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 100m, "DateEffective", Today);
            Tran(9002, "ReservationID", 701, "AccountID", 41, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 40m, "DateEffective", Today);
            mDb.Res.Res(702, 9101, 12, Today, 1, 2, "Other_AccountID", 41);
            // The 60.00 on reservation 702 is not among the listed rows checked below.
            Tran(9003, "ReservationID", 702, "AccountID", 41, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 60m, "DateEffective", Today);
            SuhPayCommissionForm form = ScreenDb.Open(new SuhPayCommissionForm(-1));
            string day = Today.ToString("dd/MM/yyyy");
            Assert.Equal(new[] { "Sun Tours|701|" + day + "|100.00", "Sun Tours|701|" + day + "|40.00" }, ScreenDb.Rows(form));

            ScreenDb.Find<TextBox>(form).Text = "EFT 881";
            // Pays row 9001 using the reference typed above.
            ScreenDb.Press(form, "Pay", 9001);
            Assert.Equal("1 commission(s) paid: 100.00", ScreenDb.Message(form));
            ScreenDb.Press(form, "Write off", 9002);
            Assert.Empty(ScreenDb.Rows(form));
            // Paying and writing off each add a reversing transaction: the amount is negated and
            // linked back through Comm_TransactionID, with expense type 3 for paid and 4 for
            // written off. Both carry the reference and CommissionPaid. Filtering on IDs above
            // 9003 keeps only these new rows.
            Assert.Equal(new[] { "9001|41|701|-100.00|3|EFT 881|True", "9002|41|701|-40.00|4|EFT 881|True" },
                mDb.Rows("SELECT Comm_TransactionID,AccountID,ReservationID,Amount,ExpenseTypeID,Comments,CommissionPaid FROM SdTransactions WHERE TransactionID>9003 ORDER BY TransactionID"));
        }

        [Fact]
        public void InterfacesListTheTelephoneAndPosPostingsToReservations()
        {
            // Postings by user 99 are listed as Telephone once Int_UserID is 99 and the cached
            // venue is reset.
            mDb.Res.Sql("UPDATE SdVenues SET Int_UserID='99'");
            SdlCache.ResetVenue();
            Tran(9001, "ReservationID", 701, "UserID", 99, "Amount", 12.5m, "Comments", "Call 0215551234", "DateEffective", Today.AddHours(9));
            // A PosTabID makes this a POS posting, named after product 31, Dinner. 9003, by user 7
            // without a tab, is left out of the list.
            Tran(9002, "ReservationID", 701, "UserID", 7, "PosTabID", 5, "ProductID", 31, "Amount", 80m, "DateEffective", Today.AddHours(20));
            Tran(9003, "ReservationID", 701, "UserID", 7, "Amount", 300m, "Comments", "Room", "DateEffective", Today);
            SulInterface form = ScreenDb.Open(new SulInterface());
            string day = Today.ToString("dd/MM/yyyy");
            // The newest posting is listed first: 20:00 before 09:00.
            Assert.Equal(new[] { day + " 20:00|POS|701|101|Cara Jones|Dinner|80.00", day + " 09:00|Telephone|701|101|Cara Jones|Call 0215551234|12.50" }, ScreenDb.Rows(form));

            // Index 1 narrows the list to telephone postings after Refresh.
            ScreenDb.Find<ComboBox>(form).SelectedIndex = 1;
            ScreenDb.Press(form, "Refresh");
            Assert.Equal(new[] { "Telephone" }, ScreenDb.Rows(form).Select(r => r.Split('|')[1]));
            mDb.Res.Sql("UPDATE SdVenues SET Int_UserID=NULL");
        }

        [Fact]
        public void CloseAndPostPutsTheUnexportedTransactionsInAnExportAndWritesItsJournal()
        {
            string reports = SdlDB.DefaultReportsPath;
            // The export file is written under the reports path, so it is pointed at the temp
            // folder. The path and the venue flag are restored in finally even if an assertion
            // fails.
            SdlDB.DefaultReportsPath = System.IO.Path.GetTempPath();
            try
            {
                mDb.Res.Sql("UPDATE SdVenues SET ManageByInvoiceControl=1");
                Assert.True(mDb.Res.S.GetActiveVenue().ManageByInvoiceControl);
                // Product 21 and payment type 1 each get a GL account, and these appear in the
                // journal lines.
                mDb.Res.Sql("INSERT INTO GarletorGLCodes (GLAccount,ProductID) VALUES ('1000/000',21);INSERT INTO GarletorGLCodes (GLAccount,PaymentTypeID) VALUES ('8400/000',1)");
                Tran(9001, "ReservationID", 701, "ProductID", 21, "Amount", 300m, "Tax1", 39.13m, "DateEffective", Today.AddHours(10));
                Tran(9002, "ReservationID", 701, "PaymentTypeID", 1, "Amount", -300m, "Comments", "Card, Visa", "DateEffective", Today.AddHours(11));
                // 9003 is dated tomorrow and 9004 has Cancel_TransactionID set; neither is in the
                // export, so only 9001 and 9002 are posted.
                Tran(9003, "ReservationID", 701, "ProductID", 21, "Amount", 300m, "DateEffective", Today.AddDays(1));
                Tran(9004, "ReservationID", 701, "ProductID", 21, "Amount", 90m, "DateEffective", Today, "Cancel_TransactionID", 1);
                SuhAccountingExport form = ScreenDb.Open(new SuhAccountingExport());
                Assert.Empty(ScreenDb.Rows(form));

                ScreenDb.Press(form, "Close and post");
                string export = mDb.Rows("SELECT AccountingExportID FROM SdlAccountingExports").Single();
                // Columns 0, 2 and 3 are the export ID, the number of transactions and their
                // total: 300.00 - 300.00 = 0.00.
                Assert.Equal(new[] { export + "|2|0.00" }, ScreenDb.Rows(form).Select(r => r.Split('|')).Select(r => r[0] + "|" + r[2] + "|" + r[3]));
                string file = SdlCache.GetReportPath() + "AccountingExport" + export + ".csv";
                Assert.Equal("2 transaction(s) posted in export " + export + ": " + file, ScreenDb.Message(form));
                string day = Today.ToString("yyyy-MM-dd");
                // Journal dates use yyyy-MM-dd, a description containing a comma is quoted, and
                // the payment's tax is 0.00.
                Assert.Equal(new[] { "Date,Reference,Folio,GL account,Description,Amount,Tax", day + ",9001,701,1000/000,Suite 1,300.00,39.13",
                                     day + ",9002,701,8400/000,\"Card, Visa\",-300.00,0.00" }, System.IO.File.ReadAllLines(file));
                System.IO.File.Delete(file);

                // Both transactions now belong to an export, so a second Close and post finds
                // nothing to post up to today.
                ScreenDb.Press(form, "Close and post");
                Assert.Equal("There is nothing to post up to " + Today.ToString("dd/MM/yyyy") + ".", ScreenDb.Message(form));
            }
            finally
            {
                SdlDB.DefaultReportsPath = reports;
                mDb.Res.Sql("UPDATE SdVenues SET ManageByInvoiceControl=0");
            }
        }

        [Fact]
        public void InternetChannelsAreTakenOnWithTheirTermsAndRoomsAndDropped()
        {
            // Channel 2 is already taken on with a 10% deposit, rate 1 and room 11; channel 1 has
            // no terms.
            mDb.Res.Sql("INSERT INTO SdChannels (ChannelID,Name) VALUES (1,'Booking.com'),(2,'Own website');"
                + "INSERT INTO SdVenueChannels (VenueID,ChannelID,CommissionPerc,DepositPerc,RateNameID) VALUES (1,2,0,10,1);INSERT INTO SxChannelRooms (ChannelID,ProductID,VenueID) VALUES (2,11,1)");
            SuhInternetForm form = ScreenDb.Open(new SuhInternetForm());
            // A channel that is not taken on shows blank terms.
            Assert.Equal(new[] { "Booking.com||||", "Own website|Yes|0.00|10.00|Rack" }, ScreenDb.Rows(form));
            ListView list = ScreenDb.Find<ListView>(form);
            CheckedListBox rooms = ScreenDb.Find<CheckedListBox>(form);
            list.Items[1].Selected = true;
            // Selecting a row loads its terms: the tick box, the second number box (deposit) 10,
            // rate combo index 1, and room 101 ticked.
            Assert.Equal(new object[] { true, 10m, 1, "101" }, new object[] { ScreenDb.Find<CheckBox>(form).Checked, ScreenDb.Find<NumericUpDown>(form, 1).Value,
                                                                              ScreenDb.Find<ComboBox>(form).SelectedIndex, rooms.CheckedItems.Cast<string>().Single() });

            // The other row is deselected first, so only one channel is selected when editing.
            list.Items[1].Selected = false;
            list.Items[0].Selected = true;
            ScreenDb.Find<CheckBox>(form).Checked = true;
            ScreenDb.Find<NumericUpDown>(form).Value = 15;
            ScreenDb.Find<ComboBox>(form).SelectedIndex = 1;
            // Room indexes 1 and 3 are 102 and Suite 1, stored as products 12 and 21; commission
            // 15 comes from the first number box.
            rooms.SetItemChecked(1, true);
            rooms.SetItemChecked(3, true);
            ScreenDb.Click(form, "Save");
            Assert.Equal(new[] { "1|1|15|0|1", "1|2|0|10|1" }, mDb.Rows("SELECT VenueID,ChannelID,CommissionPerc,DepositPerc,RateNameID FROM SdVenueChannels ORDER BY ChannelID"));
            Assert.Equal(new[] { "1|12", "1|21", "2|11" }, mDb.Rows("SELECT ChannelID,ProductID FROM SxChannelRooms ORDER BY ChannelID,ProductID"));
            Assert.Equal("Booking.com|Yes|15.00|0.00|Rack", ScreenDb.Rows(form)[0]);

            list.Items[0].Selected = false;
            list.Items[1].Selected = true;
            // Unticking and saving drops channel 2's terms and its room links, leaving only
            // channel 1's two rooms.
            ScreenDb.Find<CheckBox>(form).Checked = false;
            ScreenDb.Click(form, "Save");
            Assert.Equal(new[] { "1" }, mDb.Rows("SELECT ChannelID FROM SdVenueChannels"));
            Assert.Equal(new[] { "1", "1" }, mDb.Rows("SELECT ChannelID FROM SxChannelRooms"));
            Assert.Equal("Own website||||", ScreenDb.Rows(form)[1]);
        }

        [Fact]
        public void GratuitiesAreListedWithWhatIsOwedAndRetainedThroughTheTipWindow()
        {
            // 9001 is a 25.00 gratuity still owed to user 7. 9002 was paid out by 9003, and the
            // two point at each other through TipPaid_TransactionID.
            Tran(9001, "UserID", 99, "Tip_UserID", 7, "Amount", 25m, "Comments", "Gratuity", "DateEffective", Today.AddHours(12), "TipPaid", false);
            Tran(9002, "UserID", 99, "Tip_UserID", 7, "Amount", 30m, "Comments", "Gratuity", "DateEffective", Today.AddHours(10), "TipPaid", true, "TipPaid_TransactionID", 9003);
            Tran(9003, "UserID", 7, "Tip_UserID", 7, "Amount", -30m, "DateEffective", Today.AddHours(11), "TipPaid", true, "TipPaid_TransactionID", 9002);
            SuhTipsManagement form = ScreenDb.Open(new SuhTipsManagement());
            string day = Today.ToString("dd/MM/yyyy");
            // The payout 9003 itself is not listed; rows are in time order, 10:00 before 12:00.
            Assert.Equal(new[] { day + " 10:00|Anna Botha||Gratuity|30.00|Paid", day + " 12:00|Anna Botha||Gratuity|25.00|Owed" }, ScreenDb.Rows(form));

            string[] tip = null;
            // Press blocks while the tip window is modal, so a timer polls every 50 ms for it. On
            // the first tick that finds it, the timer stops, reads the rows, retains the gratuity
            // and closes the window.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                Form window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (window == null) return;
                timer.Stop();
                tip = ScreenDb.Rows(window);
                ScreenDb.Click(window, "Retain Gratuity");
                window.Close();
            };
            timer.Start();
            ScreenDb.Press(form, "Open", 9001);
            // Disposed only after Press returns, that is, after the modal window has closed.
            timer.Dispose();
            Assert.Equal(new[] { "|Anna Botha|Gratuity|25.00" }, tip);
            // Row 1 is 9001, now shown as retained instead of owed.
            Assert.Equal("Retained", ScreenDb.Rows(form)[1].Split('|').Last());
            Assert.Equal(new object[] { "User retained gratuity from: Anna Botha" }, mDb.Res.Column("SELECT Description FROM SdlActivityLog"));
        }
    }
}
