using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RES
{
    /// <summary>
    /// The front-desk screens of SulUtils in the RES window, their lists read from the database (schema.sql on the
    /// SQL Server stand-in) through the in-test server's GetDataSet2, their reservations loaded and saved there
    /// too. Guests: Cara Jones (contact 9101), Carl Jonas (9102); rooms 101 (11), 102 (12), 103 (13); Ann Smith
    /// holds 101 from tomorrow for two nights on the chart.
    /// </summary>
    [Collection("RES window")]
    public class ResUtilsTests : IClassFixture<SqlServerFixture>, IDisposable
    {
        private readonly ResWindow mWindow;
        private readonly SqlServerFixture mDb;
        private readonly Dictionary<string, Func<object[], object>> mOps;
        private readonly List<KeyValuePair<FieldInfo, object>> mDetached = new List<KeyValuePair<FieldInfo, object>>();
        private readonly List<Form> mForms = new List<Form>();
        private static readonly DateTime Today = DateTime.Today;

        public ResUtilsTests(ResWindow pWindow, SqlServerFixture pDb)
        {
            mWindow = pWindow;
            mDb = pDb;
            Assert.True(mWindow.LogIn("anna", "Secret1"));
            foreach (string table in new[] { "SdReservations", "SdContacts", "SdTransactions", "SxInvoiceTransaction", "SdInvoices" }) Sql("DELETE FROM " + table);
            mOps = new Dictionary<string, Func<object[], object>>(mWindow.Server.Ops);
            var ops = mWindow.Server.Ops;
            ops["GetDataSet2"] = a => run((string)a[0], (List<DBParam>)a[1], true);
            ops["SetDataSet2"] = a => run((string)a[0], (List<DBParam>)a[1], false);
            ops["LoadReservation1"] = a =>
            {
                DataRow r = SdlDB.GetDataSetTable((DataSet)ops["GetDataSet2"](new object[] { "SELECT * FROM SdReservations WHERE ReservationID=" + a[0], null })).Rows[0];
                return new BrameviaReservation { ReservationID = (int)r["ReservationID"], ProductID = (int)r["ProductID"], ContactID = (int)r["ContactID"],
                    ReservationStatusID = (int)r["ReservationStatusID"], DateArrival = (DateTime)r["DateArrival"], DateDeparture = (DateTime)r["DateDepart"],
                    IsActive = (bool)r["IsActive"], NoShow = SdlDB.SQLGetBoolean(r["NoShow"]), BalanceGuest = SdlDB.SQLGetDecimal(r["BalanceGuest"]) };
            };
            ops["SaveReservation"] = a =>
            {
                BrameviaReservation res = (BrameviaReservation)a[0];
                Saved.Add(res);
                if (res.ReservationID <= 0) res.ReservationID = 777;
                else Sql("UPDATE SdReservations SET ReservationStatusID=@S,IsActive=@A,NoShow=@N WHERE ReservationID=@ID",
                         "@S", res.ReservationStatusID, "@A", res.IsActive, "@N", res.NoShow, "@ID", res.ReservationID);
                return true;
            };
        }

        private readonly List<BrameviaReservation> Saved = new List<BrameviaReservation>();

        public void Dispose()
        {
            foreach (Form f in mForms) f.Dispose();
            foreach (var d in mDetached) d.Key.SetValue(null, d.Value);
            mWindow.Server.Ops.Clear();
            foreach (var op in mOps) mWindow.Server.Ops[op.Key] = op.Value;
        }

        /// <summary>The in-test server's GetDataSet2 (pQuery) and SetDataSet2: pSql run on the database.</summary>
        private object run(string pSql, List<DBParam> pParams, bool pQuery)
        {
            using (SqlConnection c = mDb.Open())
            {
                SqlCommand cmd = new SqlCommand(pSql, c);
                foreach (DBParam p in pParams ?? new List<DBParam>()) cmd.Parameters.Add(p.Name, p.DBType).Value = p.Value;
                if (!pQuery) return cmd.ExecuteNonQuery();
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
        }

        private void Sql(string pSql, params object[] pParams)
        {
            using (SqlConnection c = mDb.Open())
            {
                SqlCommand cmd = new SqlCommand(pSql, c);
                for (int i = 0; i < pParams.Length; i += 2) cmd.Parameters.AddWithValue((string)pParams[i], pParams[i + 1]);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Sets the columns pMore of the row of pTable where pKey is pID, given as name and value pairs.</summary>
        private void Set(string pTable, string pKey, int pID, object[] pMore)
        {
            for (int i = 0; i < pMore.Length; i += 2) Sql("UPDATE " + pTable + " SET " + pMore[i] + "=@V WHERE " + pKey + "=@ID", "@V", pMore[i + 1], "@ID", pID);
        }

        /// <summary>A reservation of the venue (0), active unless pMore says otherwise.</summary>
        private void Res(int pID, int pContactID, int pRoom, DateTime pArrival, int pNights, int pStatus, params object[] pMore)
        {
            Sql("INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive) VALUES (@ID,0,@C,@P,@A,@D,@S,1)",
                "@ID", pID, "@C", pContactID, "@P", pRoom, "@A", pArrival, "@D", pArrival.AddDays(pNights), "@S", pStatus);
            Set("SdReservations", "ReservationID", pID, pMore);
        }

        private void Contact(int pID, string pFirst, string pLast, params object[] pMore)
        {
            Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (@ID,@F,@L,1)", "@ID", pID, "@F", pFirst, "@L", pLast);
            Set("SdContacts", "ContactID", pID, pMore);
        }

        private T Open<T>(T pForm) where T : Form
        {
            mForms.Add(pForm);
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        private static IEnumerable<Control> all(Control pParent)
        {
            foreach (Control c in pParent.Controls)
            {
                yield return c;
                foreach (Control cc in all(c)) yield return cc;
            }
        }

        private static ListView List(Form pForm)
        {
            return all(pForm).OfType<ListView>().Single();
        }

        private static string[][] Rows(Form pForm)
        {
            return List(pForm).Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();
        }

        /// <summary>Selects the rows of the ids given and presses the button.</summary>
        private static void Press(Form pForm, string pButton, params int[] pSelect)
        {
            foreach (ListViewItem item in List(pForm).Items) item.Selected = pSelect.Contains((int)item.Tag);
            all(pForm).OfType<Button>().First(b => b.Text == pButton).PerformClick();
            Application.DoEvents();
        }

        private static string Message(Form pForm)
        {
            return all(pForm).OfType<Label>().Last().Text;
        }

        /// <summary>Takes the RES window's handlers off a screen's static event for this test.</summary>
        private void Detach(Type pType, string pEvent)
        {
            FieldInfo f = pType.GetField(pEvent, BindingFlags.Static | BindingFlags.NonPublic);
            mDetached.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
            f.SetValue(null, null);
        }

        private static string D(DateTime pDate)
        {
            return pDate.ToString("dd/MM/yyyy");
        }

        [Fact]
        public void CheckInListsTodaysArrivalsAndSetsThemInHouse()
        {
            Contact(9101, "Cara", "Jones");
            Res(601, 9101, 12, Today, 2, 0);
            Res(602, 9101, 13, Today.AddDays(1), 1, 0);
            Res(603, 9101, 13, Today, 1, 1, "NoShow", true);
            SuhQuickCheckIn form = Open(new SuhQuickCheckIn());
            Assert.Equal(new[] { new[] { "601", "Cara Jones", "102", D(Today), D(Today.AddDays(2)), "Confirmed" } }, Rows(form));

            Press(form, "Check in", 601);
            Assert.Equal(2, Saved.Single().ReservationStatusID);
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void CheckOutChecksOutABalancedFolioAndMakesAnUnbalancedOneActiveOut()
        {
            Contact(9101, "Cara", "Jones");
            Res(611, 9101, 12, Today.AddDays(-2), 2, 2);
            Res(612, 9101, 13, Today.AddDays(-3), 2, 2, "BalanceGuest", 150m);
            Res(613, 9101, 11, Today, 1, 2);
            SuhQuickCheckOut form = Open(new SuhQuickCheckOut());
            Assert.Equal(new[] { "612|150.00", "611|0.00" }, Rows(form).Select(r => r[0] + "|" + r[5]));

            Press(form, "Check out", 611, 612);
            Assert.Equal(new[] { "611:3", "612:4" }, Saved.Select(r => r.ReservationID + ":" + r.ReservationStatusID).OrderBy(s => s));
            Assert.Equal("Folio 612 has a balance of 150.00: made Active Out.", Message(form).Trim());
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void NoShowsOfTheLastMonthAreListedAndReinstated()
        {
            Contact(9101, "Cara", "Jones");
            Res(621, 9101, 12, Today.AddDays(-2), 2, 0, "NoShow", true, "DepositAmount", 200m);
            Res(622, 9101, 12, Today.AddDays(-40), 2, 0, "NoShow", true);
            Res(623, 9101, 13, Today.AddDays(-2), 2, 0, "NoShow", false);
            SuhNoShow form = Open(new SuhNoShow());
            Assert.Equal(new[] { new[] { "621", "Cara Jones", "102", D(Today.AddDays(-2)), D(Today), "200.00", "0.00" } }, Rows(form));

            Press(form, "Reinstate", 621);
            Assert.False(Saved.Single().NoShow);
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void ACancelledReservationIsRestoredOnlyWhileItsRoomIsFree()
        {
            Contact(9101, "Cara", "Jones");
            Res(631, 9101, 11, Today.AddDays(1), 1, 0, "IsActive", false, "CancelDate", Today, "CancelReason", "Flight cancelled", "Cancel_UserID", 7);
            Res(632, 9101, 13, Today.AddDays(1), 1, 0, "IsActive", false, "CancelDate", Today.AddDays(-1), "CancelReason", "Ill", "Cancel_UserID", 7);
            SuhCancelledRes form = Open(new SuhCancelledRes());
            Assert.Equal(new[] { "631", "Cara Jones", "101", D(Today.AddDays(1)), D(Today.AddDays(2)), D(Today), "Flight cancelled", "Anna Botha" }, Rows(form)[0]);
            Assert.Equal("632", Rows(form)[1][0]);

            Press(form, "Restore", 631);
            Assert.Empty(Saved);
            Assert.Equal("101 is no longer free for this stay: reservation 631 cannot be restored.", Message(form));
            Press(form, "Restore", 632);
            Assert.True(Saved.Single().IsActive);
            Assert.Equal(new[] { "631" }, Rows(form).Select(r => r[0]));
        }

        [Fact]
        public void NewInternetReservationsAreListedUntilMarkedAsSeen()
        {
            Contact(9101, "Cara", "Jones");
            Res(641, 9101, 12, Today.AddDays(5), 2, 0, "WebResNumber", "BK-1001", "ChannelID", 3, "DateCreated", Today);
            Res(642, 9101, 13, Today.AddDays(5), 2, 0, "FromOwnWebsite", true, "IntChecked", true, "DateCreated", Today);
            Res(643, 9101, 13, Today.AddDays(6), 2, 0, "DateCreated", Today);
            SuhOnlineReservations form = Open(new SuhOnlineReservations());
            Assert.Equal(new[] { new[] { "641", "Cara Jones", "102", D(Today.AddDays(5)), D(Today.AddDays(7)), "BK-1001", D(Today), "Confirmed" } }, Rows(form));

            Press(form, "Mark as seen", 641);
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void DepositTrackingShowsWhatIsStillOwedOverdueInRed()
        {
            Contact(9101, "Cara", "Jones");
            Res(651, 9101, 12, Today.AddDays(10), 2, 0, "DepositAmount", 500m, "ResDepositDate", Today.AddDays(-1));
            Res(652, 9101, 13, Today.AddDays(10), 2, 0, "DepositAmount", 300m, "ResDepositDate", Today.AddDays(3));
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID) VALUES (651,-200,1)");
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID,Cancel_TransactionID) VALUES (651,-300,1,99)");
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID) VALUES (652,-300,2)");
            SuhAccountTrack form = Open(new SuhAccountTrack());
            Assert.Equal(new[] { new[] { "651", "Cara Jones", "102", D(Today.AddDays(10)), D(Today.AddDays(12)), D(Today.AddDays(-1)), "500.00", "200.00", "300.00" } }, Rows(form));
            Assert.Equal(System.Drawing.Color.Firebrick, List(form).Items[0].ForeColor);
        }

        [Fact]
        public void UninvoicedTransactionsOfDepartedGuestsGoOnAnInvoicePerBillTo()
        {
            Contact(9101, "Cara", "Jones");
            Res(661, 9101, 12, Today.AddDays(-3), 2, 3);
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID) VALUES (661,100,5)");
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID,AccountID) VALUES (661,250,5,40)");
            Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID) VALUES (661,80,5)");
            Sql("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,IsCancelled) SELECT 1,MAX(TransactionID),0 FROM SdTransactions WHERE ReservationID=661");
            List<BrameviaInvoice> invoices = new List<BrameviaInvoice>();
            mWindow.Server.Ops["LoadInvoice"] = a => new BrameviaInvoice();
            mWindow.Server.Ops["GetContactID"] = a => 9101;
            mWindow.Server.Ops["GetGuestName"] = a => "Cara Jones";
            mWindow.Server.Ops["LoadTransaction1"] = a => { ((BrameviaTransaction)a[0]).TransactionID = (int)a[1]; return true; };
            mWindow.Server.Ops["SaveInvoice"] = a =>
            {
                BrameviaInvoice inv = (BrameviaInvoice)a[0];
                invoices.Add(inv);
                foreach (BrameviaTransaction t in inv.Transactions) Sql("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,IsCancelled) VALUES (2,@T,0)", "@T", t.TransactionID);
                return true;
            };
            SuhUninvoiced form = Open(new SuhUninvoiced());
            Assert.Equal(new[] { new[] { "661", "Cara Jones", "102", D(Today.AddDays(-3)), D(Today.AddDays(-1)), "Checked out", "2", "350.00" } }, Rows(form));

            Press(form, "Invoice", 661);
            Assert.Equal(new[] { "-1:9101:Folio: 661 - Cara Jones:1", "40:-1:Folio: 661 - :1" },
                invoices.Select(i => i.AccountID + ":" + i.ContactID + ":" + i.Comments + ":" + i.Transactions.Count).OrderBy(s => s));
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void InvoicesAreFoundByGuestAndCasualSalesByDay()
        {
            Contact(9101, "Cara", "Jones");
            Sql("INSERT INTO SdInvoices (VenueID,ReservationID,ContactID,IssueDate) VALUES (0,661,9101,@D)", "@D", Today);
            Sql("INSERT INTO SdInvoices (VenueID,IssueDate,Cancel_UserID) VALUES (0,@D,7)", "@D", Today.AddDays(-1));
            SuhInvoiceSearch search = Open(new SuhInvoiceSearch(false));
            Assert.Equal(2, Rows(search).Length);
            all(search).OfType<TextBox>().ElementAt(3).Text = "jon";
            all(search).OfType<Button>().First(b => b.Text == "Search").PerformClick();
            Assert.Equal(new[] { new[] { D(Today), "661", "Cara Jones", "0.00", "" } }, Rows(search).Select(r => r.Skip(1).ToArray()));

            SuhInvoiceSearch sales = Open(new SuhInvoiceSearch(true));
            Assert.Equal(new[] { new[] { D(Today.AddDays(-1)), "", "", "0.00", "Yes" } }, Rows(sales).Select(r => r.Skip(1).ToArray()));
        }

        [Fact]
        public void GuestSearchChoosesAContactOrAddsANewOne()
        {
            Contact(9101, "Cara", "Jones");
            Contact(9102, "Carl", "Jonas", "Email", "carl@example.org");
            SuhSearchContactForm form = Open(new SuhSearchContactForm("", "jon"));
            Assert.Equal(new[] { "Carl Jonas|carl@example.org", "Cara Jones|" }, Rows(form).Select(r => r[0] + "|" + r[1]));

            mWindow.Server.Ops["LoadContact"] = a => new SdlContact();
            mWindow.Server.Ops["InitNewContact"] = a => null;
            mWindow.Server.Ops["SaveContact"] = a =>
            {
                SdlContact c = (SdlContact)a[0];
                Contact(c.ContactID = 9103, c.Firstname, c.Lastname);
                return true;
            };
            all(form).OfType<TextBox>().First().Text = "Dan";
            all(form).OfType<TextBox>().Last().Text = "Jonker";
            Press(form, "New guest");
            Assert.Equal(new[] { "Dan Jonker" }, Rows(form).Select(r => r[0]));
            Assert.True(List(form).Items[0].Selected);
            all(form).OfType<Button>().First(b => b.Text == "Make reservation").PerformClick();
            Assert.True(form.MakeRes);
            Assert.Equal(9103, form.CustID);
        }

        [Fact]
        public void BirthdaysAndAnniversariesOfTheDayAreListedWithTheirYears()
        {
            Contact(9104, "Eve", "Adams", "Birthdate", Today.AddYears(-30), "AnniversaryDate", Today.AddYears(-5).AddDays(1), "Cell", "082 555");
            Contact(9105, "Frank", "Baker", "AnniversaryDate", Today.AddYears(-10));
            SuhReminders form = Open(new SuhReminders());
            Assert.Equal(new[] { new[] { "Eve Adams", "Birthday", D(Today.AddYears(-30)), "30", "", "082 555" },
                                 new[] { "Frank Baker", "Anniversary", D(Today.AddYears(-10)), "10", "", "" } }, Rows(form));
        }

        [Fact]
        public void NotesListTheUsersOpenNotesAndKeepWhatIsDoneAndWritten()
        {
            List<object[]> loads = new List<object[]>();
            List<SdlNote> saved = new List<SdlNote>();
            mWindow.Server.Ops["LoadAllNotes"] = a =>
            {
                loads.Add(a);
                return new List<SdlNote> {
                    new SdlNote { NoteID = 1, UserID = 7, Description = "Call Cara about the deposit", DueDate = Today.AddDays(-1), EntityText = "651 - Room 102 Cara Jones" },
                    new SdlNote { NoteID = 2, UserID = 7, Description = "Order flowers", DueDate = Today.AddDays(7) } };
            };
            mWindow.Server.Ops["SaveNote"] = a => { saved.Add((SdlNote)a[0]); return null; };
            SulNotesForm form = Open(new SulNotesForm());
            Assert.Equal(new object[] { 7, false, false, NoteEntity.Folio, -1 }, loads.Single());
            Assert.Equal(new[] { D(Today.AddDays(-1)), "Call Cara about the deposit", "651 - Room 102 Cara Jones", "Anna Botha" }, Rows(form)[0]);
            Assert.Equal(System.Drawing.Color.Firebrick, List(form).Items[0].ForeColor);
            Assert.NotEqual(System.Drawing.Color.Firebrick, List(form).Items[1].ForeColor);

            Press(form, "Mark done", 1);
            Assert.True(saved.Single().IsReminded && saved.Single().NoteID == 1);

            mWindow.Server.Ops["GetGuestName"] = a => "Cara Jones";
            SulNoteForm note = Open(new SulNoteForm(new SdlNote { UserID = 7, ReservationID = 651, DueDate = Today }));
            Assert.Contains(all(note).OfType<Label>(), l => l.Text == "Folio 651 Cara Jones");
            all(note).OfType<TextBox>().Single(t => t.Multiline).Text = "Fruit basket in 102";
            all(note).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            Assert.Equal(new object[] { "Fruit basket in 102", Today, 7, 651, DialogResult.OK },
                new object[] { saved[1].Description, saved[1].DueDate, saved[1].UserID, saved[1].ReservationID, note.DialogResult });
        }

        [Fact]
        public void TheActivityLogShowsWhatWasDoneAndOpensTheTransactionsOfATransactionsActivity()
        {
            List<object[]> loads = new List<object[]>();
            mWindow.Server.Ops["LoadActivities"] = a =>
            {
                loads.Add(a);
                return new List<SdlActivity> {
                    new SdlActivity { DateCreated = Today.AddHours(9.5), UserID = 7, Category = ActivityCategory.TRANSACTION, Activity = "User edited a transaction", LinkID = 88 },
                    new SdlActivity { DateCreated = Today.AddHours(8), UserID = 7, Category = ActivityCategory.Report, Activity = "User printed a report", LinkID = -1 } };
            };
            mWindow.Server.Ops["LoadTransaction1"] = a => { ((BrameviaTransaction)a[0]).ReservationID = 651; return true; };
            Detach(typeof(SulActivityLog), "openTransFunc");
            List<int> opened = new List<int>();
            SulActivityLog.openTransFunc += id => opened.Add(id);
            SulActivityLog form = Open(new SulActivityLog());
            Assert.Equal(new object[] { Today, Today.AddDays(1) }, loads.Single());
            Assert.Equal(new[] { Today.AddHours(9.5).ToString("dd/MM/yyyy HH:mm"), "Anna Botha", "TRANSACTION", "User edited a transaction", "88" }, Rows(form)[0]);

            List(form).Items[0].Selected = true;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(List(form), new object[] { EventArgs.Empty });
            Assert.Equal(new[] { 651 }, opened);
        }

        [Fact]
        public void TheReservationMenuCopiesAStayToAFreeRoomAndShowsTheGuestsHistory()
        {
            Contact(9106, "Gina", "Cole");
            Res(671, 9106, 12, Today.AddDays(-1), 2, 2);
            Res(672, 9106, 13, Today.AddDays(-90), 3, 3);
            Res(673, 9106, 13, Today.AddDays(30), 1, 0, "IsActive", false);
            SulCustomContextMenu menu = new SulCustomContextMenu(new BrameviaReservation { ReservationID = 671, ContactID = 9106 });
            Assert.Equal(new[] { "Transactions", "Charge...", "Copy reservation...", "Guest history..." }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));

            SulReservationHistory history = Open(new SulReservationHistory(9106));
            Assert.Equal("Reservation history - Gina Cole", history.Text);
            Assert.Equal(new[] { "673:Cancelled", "671:In house", "672:Checked out" }, Rows(history).Select(r => r[0] + ":" + r[5]));

            // Copied to the two nights after it, when Ann Smith holds 101: 102 and 103 are free.
            Detach(typeof(SulCopyRes), "callerOpenResFunc");
            List<int> opened = new List<int>();
            SulCopyRes.callerOpenResFunc += id => opened.Add(id);
            mWindow.Server.Ops["GetGuestName"] = a => "Gina Cole";
            SulCopyRes copy = Open(new SulCopyRes(671));
            Assert.Equal(new[] { "102", "103" }, all(copy).OfType<ComboBox>().Single().Items.Cast<string>());
            all(copy).OfType<ComboBox>().Single().SelectedIndex = 1;
            all(copy).OfType<Button>().First(b => b.Text == "Copy").PerformClick();
            BrameviaReservation saved = Saved.Single();
            Assert.Equal(new object[] { 13, Today.AddDays(1), Today.AddDays(3), 0, 9106, true }, new object[] { saved.ProductID, saved.DateArrival, saved.DateDeparture, saved.ReservationStatusID, saved.ContactID, saved.IsActive });
            Assert.Equal(new[] { 777 }, opened);
        }
    }
}
