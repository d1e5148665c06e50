using System;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RESSetup2
{
    /// <summary>
    /// Commissions, interface postings, the accounting export, gratuities and the internet channels in the RES
    /// window, on the SQL Server stand-in. Guest Cara Jones (9101) stays in room 101 (reservation 701).
    /// </summary>
    [Collection("RES window")]
    public class AccountScreensTests : IClassFixture<SqlServerFixture>, IDisposable
    {
        private readonly ScreenDb mDb;
        private static readonly DateTime Today = DateTime.Today;

        public AccountScreensTests(ResWindow pWindow, SqlServerFixture pSql)
        {
            mDb = new ScreenDb(pWindow, pSql);
            mDb.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (9101,'Cara','Jones',1)");
            Res(701, 3, "Other_AccountID", 50);
        }

        public void Dispose()
        {
            mDb.Dispose();
        }

        /// <summary>Cara's reservation in room 101 of status pStatus (rate 1), with the columns pMore as name, value pairs.</summary>
        private void Res(int pID, int pStatus, params object[] pMore)
        {
            mDb.Sql("INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,RateNameID,DateArrival,DateDepart,ReservationStatusID,IsActive) VALUES (@ID,0,9101,11,1,@A,@D,@S,1)",
                    "@ID", pID, "@A", Today.AddDays(-2), "@D", Today, "@S", pStatus);
            for (int i = 0; i < pMore.Length; i += 2) mDb.Sql("UPDATE SdReservations SET " + pMore[i] + "=@V WHERE ReservationID=@ID", "@V", pMore[i + 1], "@ID", pID);
        }

        /// <summary>A transaction of the columns given as name, value pairs; its id.</summary>
        private int Tran(params object[] pColumns)
        {
            string[] names = Enumerable.Range(0, pColumns.Length / 2).Select(i => (string)pColumns[2 * i]).ToArray();
            return Convert.ToInt32(mDb.Query("INSERT INTO SdTransactions (" + string.Join(",", names) + ") OUTPUT inserted.TransactionID VALUES (@" + string.Join(",@", names) + ")",
                pColumns.Select((v, i) => i % 2 == 0 ? "@" + v : v).ToArray()).Tables[0].Rows[0][0]);
        }

        [Fact]
        public void CommissionsOwedToAgentsArePaidOrWrittenOffByAReversingExpense()
        {
            mDb.Sql("INSERT INTO SdlAgentRates (AccountID,RateNameID,CommDeducted) VALUES (50,1,0),(51,1,1)");
            int owed = Tran("ReservationID", 701, "AccountID", 50, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 100m, "DateEffective", Today);
            int second = Tran("ReservationID", 701, "AccountID", 50, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 40m, "DateEffective", Today);
            Res(702, 2, "Other_AccountID", 50);
            Tran("ReservationID", 702, "AccountID", 50, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 60m);
            Res(703, 3, "Other_AccountID", 51);
            Tran("ReservationID", 703, "AccountID", 51, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 70m);
            int invoiced = Tran("ReservationID", 701, "AccountID", 50, "ExpenseTypeID", 2, "IsIncome", false, "Amount", 80m);
            mDb.Sql("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,IsCancelled) VALUES (1,@T,0)", "@T", invoiced);
            SuhPayCommissionForm form = mDb.Open(new SuhPayCommissionForm(-1));
            Assert.Equal(new[] { "Sun Tours|701|" + Today.ToString("dd/MM/yyyy") + "|100.00", "Sun Tours|701|" + Today.ToString("dd/MM/yyyy") + "|40.00" }, ScreenDb.Rows(form));

            ScreenDb.Find<TextBox>(form).Text = "EFT 881";
            ScreenDb.Press(form, "Pay", owed);
            Assert.Equal("50|701|-100.00|3|EFT 881", string.Join("|", mDb.Saved.Select(t => t.AccountID + "|" + t.ReservationID + "|" + t.Amount.ToString("0.00") + "|" + t.ExpenseTypeID + "|" + t.Comments)));
            Assert.Equal(new[] { owed + "|True|", mDb.Saved[0].TransactionID + "|True|" + owed },
                         mDb.Rows("SELECT TransactionID,CommissionPaid,Comm_TransactionID FROM SdTransactions WHERE CommissionPaid=1 ORDER BY TransactionID"));
            Assert.Equal("1 commission(s) paid: 100.00", ScreenDb.Message(form));

            ScreenDb.Press(form, "Write off", second);
            Assert.Equal(4, mDb.Saved[1].ExpenseTypeID);
            Assert.Empty(ScreenDb.Rows(form));
        }

        [Fact]
        public void InterfacesListTheTelephoneAndPosPostingsToReservations()
        {
            SdlVenueInfo venue = new SdlVenueInfo { Name = "Hill Lodge", InterfaceUserID = 99 };
            mDb.Window.Server.Ops["GetActiveVenue"] = a => venue;
            SdlCache.ResetVenue();
            Tran("ReservationID", 701, "UserID", 99, "Amount", 12.5m, "Comments", "Call 0215551234", "DateEffective", Today.AddHours(9));
            Tran("ReservationID", 701, "UserID", 7, "PosTabID", 5, "ProductID", 21, "Amount", 80m, "DateEffective", Today.AddHours(20));
            Tran("ReservationID", 701, "UserID", 7, "Amount", 300m, "Comments", "Room", "DateEffective", Today);
            Tran("UserID", 7, "PosTabID", 6, "Amount", 45m, "DateEffective", Today);
            Tran("ReservationID", 701, "UserID", 99, "Amount", 5m, "Comments", "Call", "DateEffective", Today, "Cancel_TransactionID", 1);
            SulInterface form = mDb.Open(new SulInterface());
            string day = Today.ToString("dd/MM/yyyy");
            Assert.Equal(new[] { day + " 20:00|POS|701|101|Cara Jones|Suite 1|80.00", day + " 09:00|Telephone|701|101|Cara Jones|Call 0215551234|12.50" }, ScreenDb.Rows(form));

            ScreenDb.Find<ComboBox>(form).SelectedIndex = 1;
            ScreenDb.Press(form, "Refresh");
            Assert.Equal(new[] { "Telephone" }, ScreenDb.Rows(form).Select(r => r.Split('|')[1]));
        }
    
        [Fact]
        public void CloseAndPostPutsTheUnexportedTransactionsInAnExportAndWritesItsJournal()
        {
            string reports = SdlDB.DefaultReportsPath;
            SdlDB.DefaultReportsPath = System.IO.Path.GetTempPath();
            try
            {
                mDb.Sql("INSERT INTO SdlGLCodes (GLAccount,ProductID) VALUES ('1000/000',21)");
                mDb.Sql("INSERT INTO SdlGLCodes (GLAccount,PaymentTypeID) VALUES ('8400/000',1)");
                int stay = Tran("ReservationID", 701, "ProductID", 21, "Amount", 300m, "Tax1", 39.13m, "DateEffective", Today.AddHours(10));
                int paid = Tran("ReservationID", 701, "PaymentTypeID", 1, "Amount", -300m, "Comments", "Card, Visa", "DateEffective", Today.AddHours(11));
                Tran("ReservationID", 701, "ProductID", 21, "Amount", 300m, "DateEffective", Today.AddDays(1));
                Tran("ReservationID", 701, "ProductID", 21, "Amount", 90m, "DateEffective", Today, "Cancel_TransactionID", 1);
                Tran("ReservationID", 701, "ProductID", 21, "Amount", 70m, "DateEffective", Today, "Pastel_ExportID", 99);
                SuhAccountingExport form = mDb.Open(new SuhAccountingExport());
                Assert.Empty(ScreenDb.Rows(form));

                ScreenDb.Press(form, "Close and post");
                string export = mDb.Rows("SELECT AccountingExportID FROM SdlAccountingExports").Single();
                Assert.Equal(new[] { export + "|2|0.00" }, ScreenDb.Rows(form).Select(r => r.Split('|')).Select(r => r[0] + "|" + r[2] + "|" + r[3]));
                string file = SdlCache.GetReportPath() + "AccountingExport" + export + ".csv";
                Assert.Equal("2 transaction(s) posted in export " + export + ": " + file, ScreenDb.Message(form));
                string day = Today.ToString("yyyy-MM-dd");
                Assert.Equal(new[] { "Date,Reference,Folio,GL account,Description,Amount,Tax", day + "," + stay + ",701,1000/000,Suite 1,300.00,39.13",
                                     day + "," + paid + ",701,8400/000,\"Card, Visa\",-300.00,0.00" }, System.IO.File.ReadAllLines(file));
                System.IO.File.Delete(file);

                ScreenDb.Press(form, "Close and post");
                Assert.Equal("There is nothing to post up to " + Today.ToString("dd/MM/yyyy") + ".", ScreenDb.Message(form));
                Assert.Single(ScreenDb.Rows(form));
            }
            finally
            {
                SdlDB.DefaultReportsPath = reports;
            }
        }
    
        [Fact]
        public void InternetChannelsAreTakenOnWithTheirTermsAndRoomsAndDropped()
        {
            mDb.Sql("INSERT INTO SdChannels (ChannelID,Name) VALUES (1,'Booking.com'),(2,'Own website')");
            mDb.Sql("INSERT INTO SdVenueChannels (VenueID,ChannelID,CommissionPerc,DepositPerc,RateNameID) VALUES (0,2,0,10,1)");
            mDb.Sql("INSERT INTO SxChannelRooms (ChannelID,ProductID,VenueID) VALUES (2,11,0)");
            SuhInternetForm form = mDb.Open(new SuhInternetForm());
            Assert.Equal(new[] { "Booking.com||||", "Own website|Yes|0.00|10.00|Rack rate" }, ScreenDb.Rows(form));
            ListView list = ScreenDb.Find<ListView>(form);
            CheckedListBox rooms = ScreenDb.Find<CheckedListBox>(form);
            list.Items[1].Selected = true;
            Assert.Equal(new object[] { true, 10m, 1, "101" }, new object[] { ScreenDb.Find<CheckBox>(form).Checked, ScreenDb.Find<NumericUpDown>(form, 1).Value,
                                                                              ScreenDb.Find<ComboBox>(form).SelectedIndex, rooms.CheckedItems.Cast<string>().Single() });

            list.Items[1].Selected = false;
            list.Items[0].Selected = true;
            ScreenDb.Find<CheckBox>(form).Checked = true;
            ScreenDb.Find<NumericUpDown>(form).Value = 15;
            ScreenDb.Find<ComboBox>(form).SelectedIndex = 1;
            rooms.SetItemChecked(1, true);
            rooms.SetItemChecked(2, true);
            ScreenDb.Click(form, "Save");
            Assert.Equal(new[] { "0|1|15|0|1", "0|2|0|10|1" }, mDb.Rows("SELECT VenueID,ChannelID,CommissionPerc,DepositPerc,RateNameID FROM SdVenueChannels ORDER BY ChannelID"));
            Assert.Equal(new[] { "1|12", "1|13", "2|11" }, mDb.Rows("SELECT ChannelID,ProductID FROM SxChannelRooms ORDER BY ChannelID,ProductID"));
            Assert.Equal("Booking.com|Yes|15.00|0.00|Rack rate", ScreenDb.Rows(form)[0]);

            list.Items[0].Selected = false;
            list.Items[1].Selected = true;
            ScreenDb.Find<CheckBox>(form).Checked = false;
            ScreenDb.Click(form, "Save");
            Assert.Equal(new[] { "1" }, mDb.Rows("SELECT ChannelID FROM SdVenueChannels"));
            Assert.Equal(new[] { "1", "1" }, mDb.Rows("SELECT ChannelID FROM SxChannelRooms"));
            Assert.Equal("Own website||||", ScreenDb.Rows(form)[1]);
        }
    
        [Fact]
        public void GratuitiesAreListedWithWhatIsOwedAndRetainedThroughTheTipWindow()
        {
            SdlCache.Users.Add(new SdlUser { UserID = 8, Firstname = "Ben", Lastname = "Dube", IsActive = true });
            try
            {
                mDb.Window.Server.Ops["LoadExpenseType"] = a => new SdlExpenseType();
            int owed = Tran("UserID", 7, "Tip_UserID", 8, "Amount", 25m, "Comments", "Gratuity", "DateEffective", Today.AddHours(12), "TipPaid", false);
                int paid = Tran("UserID", 7, "Tip_UserID", 8, "Amount", 30m, "Comments", "Gratuity", "DateEffective", Today.AddHours(10), "TipPaid", true);
                int payout = Tran("UserID", 7, "Tip_UserID", 8, "Amount", -30m, "DateEffective", Today.AddHours(11), "TipPaid", true, "TipPaid_TransactionID", paid);
                mDb.Sql("UPDATE SdTransactions SET TipPaid_TransactionID=@P WHERE TransactionID=@T", "@P", payout, "@T", paid);
                Tran("UserID", 7, "Tip_UserID", 8, "Amount", 15m, "DateEffective", Today, "Cancel_TransactionID", 1);
                Tran("UserID", 7, "Amount", 15m, "DateEffective", Today);
                SuhTipsManagement form = mDb.Open(new SuhTipsManagement());
                string day = Today.ToString("dd/MM/yyyy");
                Assert.Equal(new[] { day + " 10:00|Ben Dube|Anna Botha|Gratuity|30.00|Paid", day + " 12:00|Ben Dube|Anna Botha|Gratuity|25.00|Owed" }, ScreenDb.Rows(form));

                string[] tip = null;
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
                ScreenDb.Press(form, "Open", owed);
                timer.Dispose();
                Assert.Equal(new[] { "Anna Botha|Ben Dube|Gratuity|25.00" }, tip);
                Assert.Equal("Retained", ScreenDb.Rows(form)[1].Split('|').Last());
                ScreenDb.Find<CheckBox>(form).Checked = true;
                ScreenDb.Press(form, "Refresh");
                Assert.Empty(ScreenDb.Rows(form));
            }
            finally
            {
                SdlCache.Users.RemoveAll(u => u.UserID == 8);
            }
        }
    }
}
