/*
 * Tests each SulUtils front-desk list screen in the same way. Rows are seeded through RealRes, the
 * form is opened, and its single ListView is read as string rows. Rows are selected by their Tag
 * id and a button is clicked by its text, then the database and the refreshed list are checked.
 * Dispose closes every opened form, restores static events that Detach cleared and then disposes
 * RealRes. Dates are compared as dd/MM/yyyy, the format the lists show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RES
{
    /// <summary>
    /// The front-desk screens of SulUtils in the RES window on LordaliaServer, their lists read from the database
    /// through its raw SQL, their reservations loaded and saved through it too. Guests: Cara Jones (contact 9101),
    /// Carl Jonas (9102); rooms 101 (11), 102 (12), 103 (13); Ann Smith holds 101 from tomorrow for two nights.
    /// </summary>
    [Collection("RES window")]
    public class ResUtilsTests : IDisposable
    {
        private readonly ResWindow mWindow;
        private readonly RealRes mRes;
        /// <summary>
        /// Each entry pairs a static event field with the delegate it held before Detach cleared
        /// it, so Dispose can put it back.
        /// </summary>
        private readonly List<KeyValuePair<FieldInfo, object>> mDetached = new List<KeyValuePair<FieldInfo, object>>();
        private readonly List<Form> mForms = new List<Form>();
        /// <summary>
        /// Static, so it is fixed once when the type is first used and all tests compare against
        /// the same day.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        public ResUtilsTests(ResWindow pWindow)
        {
            mWindow = pWindow;
            mRes = new RealRes(pWindow);
        }

        public void Dispose()
        {
            foreach (Form f in mForms) f.Dispose();
            foreach (var d in mDetached) d.Key.SetValue(null, d.Value);
            mRes.Dispose();
        }

        private void Contact(int pID, string pFirst, string pLast, params object[] pMore)
        {
            mRes.Contact(pID, pFirst, pLast, pMore);
        }

        private void Res(int pID, int pContactID, int pRoom, DateTime pArrival, int pNights, int pStatus, params object[] pMore)
        {
            mRes.Res(pID, pContactID, pRoom, pArrival, pNights, pStatus, pMore);
        }

        private BrameviaReservation Load(int pID)
        {
            return mRes.S.LoadReservation1(pID);
        }

        private T Open<T>(T pForm) where T : Form
        {
            // Added to mForms before Show, so the form is disposed even if Show throws. DoEvents
            // lets the load handlers fill the list before the test reads it.
            mForms.Add(pForm);
            pForm.Show();
            Application.DoEvents();
            return pForm;
        }

        /// <summary>
        /// Depth-first walk that yields each control before its children, so controls nested in
        /// containers are found too.
        /// </summary>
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
            // Single throws unless the screen has exactly one ListView anywhere in its tree.
            return all(pForm).OfType<ListView>().Single();
        }

        private static string[][] Rows(Form pForm)
        {
            // Each row starts with the item's own text, because WinForms keeps that text in
            // SubItems[0], so r[0] is the first column.
            return List(pForm).Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();
        }

        /// <summary>Selects the rows of the ids given and presses the button.</summary>
        private static void Press(Form pForm, string pButton, params int[] pSelect)
        {
            // Every item is assigned, not only the chosen ones, so earlier selections are cleared.
            // Each item's Tag must hold a boxed int or the cast throws.
            foreach (ListViewItem item in List(pForm).Items) item.Selected = pSelect.Contains((int)item.Tag);
            all(pForm).OfType<Button>().First(b => b.Text == pButton).PerformClick();
            Application.DoEvents();
        }

        private static string Message(Form pForm)
        {
            // The last Label in depth-first order is read as the screen's status message.
            return all(pForm).OfType<Label>().Last().Text;
        }

        /// <summary>Takes the RES window's handlers off a screen's static event for this test.</summary>
        private void Detach(Type pType, string pEvent)
        {
            // A field-like static event is read as a private static field of the same name.
            // Setting it to null drops every handler already attached.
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
            // Only 601 must be listed: 602 arrives tomorrow, 603 is a no-show, and 604 has no
            // contact and a group name.
            Res(601, 9101, 12, Today, 2, 0);
            Res(602, 9101, 13, Today.AddDays(1), 1, 0);
            Res(603, 9101, 13, Today, 1, 1, "NoShow", true);
            Res(604, 9101, 11, Today, 1, 0, "ContactID", null, "GroupName", "Out of service");
            SuhQuickCheckIn form = Open(new SuhQuickCheckIn());
            Assert.Equal(new[] { new[] { "601", "Cara Jones", "102", D(Today), D(Today.AddDays(2)), "Confirmed" } }, Rows(form));

            Press(form, "Check in", 601);
            Assert.Equal(2, Load(601).ReservationStatusID);
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void CheckOutChecksOutABalancedFolioAndMakesAnUnbalancedOneActiveOut()
        {
            Contact(9101, "Cara", "Jones");
            // 611 and 612 are in house with status 2 and are due out by today. 613 also arrives
            // today and is not listed. The list puts 612 first, and r[5] is the balance.
            Res(611, 9101, 12, Today.AddDays(-2), 2, 2);
            Res(612, 9101, 13, Today.AddDays(-3), 2, 2, "BalanceGuest", 150m);
            Res(613, 9101, 11, Today, 1, 2);
            SuhQuickCheckOut form = Open(new SuhQuickCheckOut());
            Assert.Equal(new[] { "612|150.00", "611|0.00" }, Rows(form).Select(r => r[0] + "|" + r[5]));

            // Both are checked out in one press. The zero-balance folio gets status 3, and the one
            // owing 150 gets status 4 along with a message naming it.
            Press(form, "Check out", 611, 612);
            Assert.Equal(new[] { 3, 4 }, new[] { Load(611).ReservationStatusID, Load(612).ReservationStatusID });
            Assert.Equal("Folio 612 has a balance of 150.00: made Active Out.", Message(form).Trim());
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void ACancelledReservationIsRestoredOnlyWhileItsRoomIsFree()
        {
            Contact(9101, "Cara", "Jones");
            // 631 wants room 101 tomorrow, which is already taken, so Restore leaves it inactive.
            // 632 in room 103 is free, so it is restored and leaves the list. User 7 is shown by
            // name in the last column.
            Res(631, 9101, 11, Today.AddDays(1), 1, 0, "IsActive", false, "CancelDate", Today, "CancelReason", "Flight cancelled", "Cancel_UserID", 7);
            Res(632, 9101, 13, Today.AddDays(1), 1, 0, "IsActive", false, "CancelDate", Today.AddDays(-1), "CancelReason", "Ill", "Cancel_UserID", 7);
            SuhCancelledRes form = Open(new SuhCancelledRes());
            Assert.Equal(new[] { "631", "Cara Jones", "101", D(Today.AddDays(1)), D(Today.AddDays(2)), D(Today), "Flight cancelled", "Anna Botha" }, Rows(form)[0]);
            Assert.Equal("632", Rows(form)[1][0]);

            Press(form, "Restore", 631);
            Assert.False(Load(631).IsActive);
            Assert.Equal("101 is no longer free for this stay: reservation 631 cannot be restored.", Message(form));
            Press(form, "Restore", 632);
            Assert.True(Load(632).IsActive);
            Assert.Equal(new[] { "631" }, Rows(form).Select(r => r[0]));
        }

        [Fact]
        public void NewInternetReservationsAreListedUntilMarkedAsSeen()
        {
            Contact(9101, "Cara", "Jones");
            // Only 641 must be listed: it has a web number and a channel. 642 is already marked
            // IntChecked, and 643 has neither.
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
            // 651 owes a deposit of 500 that was due yesterday. Of its two payments, the 200
            // counts and the 300 carrying Cancel_TransactionID 99 does not, so 500 - 200 = 300 is
            // still owed. 652's 300 is fully paid, so it is not listed.
            Res(651, 9101, 12, Today.AddDays(10), 2, 0, "DepositAmount", 500m, "ResDepositDate", Today.AddDays(-1));
            Res(652, 9101, 13, Today.AddDays(10), 2, 0, "DepositAmount", 300m, "ResDepositDate", Today.AddDays(3));
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID) VALUES (651,-200,1)");
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID,Cancel_TransactionID) VALUES (651,-300,1,99)");
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,PaymentTypeID) VALUES (652,-300,2)");
            SuhAccountTrack form = Open(new SuhAccountTrack());
            Assert.Equal(new[] { new[] { "651", "Cara Jones", "102", D(Today.AddDays(10)), D(Today.AddDays(12)), D(Today.AddDays(-1)), "500.00", "200.00", "300.00" } }, Rows(form));
            // Shown in Firebrick because 651's deposit date has already passed.
            Assert.Equal(System.Drawing.Color.Firebrick, List(form).Items[0].ForeColor);
        }

        [Fact]
        public void UninvoicedTransactionsOfDepartedGuestsGoOnAnInvoicePerBillTo()
        {
            Contact(9101, "Cara", "Jones");
            // 661 has three charges: 100, 250 on account 41, and 80. The last one inserted is
            // linked to invoice 1, which leaves 2 charges worth 350 uninvoiced.
            Res(661, 9101, 12, Today.AddDays(-3), 2, 3);
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID,Quantity) VALUES (661,100,31,1)");
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID,Quantity,AccountID) VALUES (661,250,31,1,41)");
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount,ProductID,Quantity) VALUES (661,80,31,1)");
            mRes.Sql("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,IsCancelled) SELECT 1,MAX(TransactionID),0 FROM SdTransactions WHERE ReservationID=661");
            SuhUninvoiced form = Open(new SuhUninvoiced());
            Assert.Equal(new[] { new[] { "661", "Cara Jones", "102", D(Today.AddDays(-3)), D(Today.AddDays(-1)), "Checked out", "2", "350.00" } }, Rows(form));

            Press(form, "Invoice", 661);
            // One invoice per bill-to, each holding one transaction: the 100 charge for contact
            // 9101 and the 250 charge for account 41. The query renders each as
            // AccountID:ContactID:Comments:count, with -1 for null, ordered by that text.
            Assert.Equal(new object[] { "-1:9101:Folio: 661 - Cara Jones:1", "41:-1:Folio: 661 - Sun Tours:1" }, mRes.Column("SELECT CAST(ISNULL(AccountID,-1) AS nvarchar(9))+':'+CAST(ISNULL(ContactID,-1) AS nvarchar(9))"
                + "+':'+Comments+':'+CAST((SELECT COUNT(*) FROM SxInvoiceTransaction X WHERE X.InvoiceID=I.InvoiceID) AS nvarchar(9)) AS Bill FROM SdInvoices I ORDER BY Bill"));
            Assert.Empty(Rows(form));
        }

        [Fact]
        public void InvoicesAreFoundByGuestAndCasualSalesByDay()
        {
            Contact(9101, "Cara", "Jones");
            mRes.Sql("INSERT INTO SdInvoices (VenueID,ReservationID,ContactID,IssueDate) VALUES (1,661,9101,@D)", "@D", Today);
            // No reservation or contact and a Cancel_UserID, so this is the casual sale shown as
            // cancelled ("Yes") in the by-day screen.
            mRes.Sql("INSERT INTO SdInvoices (VenueID,IssueDate,Cancel_UserID) VALUES (1,@D,7)", "@D", Today.AddDays(-1));
            // The guest's invoice: 300 charged and paid.
            mRes.Sql("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,Amount,IsPayment) SELECT InvoiceID,1,300,0 FROM SdInvoices WHERE ReservationID=661;"
                + "INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,Amount,IsPayment) SELECT InvoiceID,2,-300,1 FROM SdInvoices WHERE ReservationID=661");
            SuhInvoiceSearch search = Open(new SuhInvoiceSearch(false));
            Assert.Equal(2, Rows(search).Length);
            // The fourth TextBox in walk order is used as the name filter. The match must show
            // 300.00, the charged amount, even though a -300 payment is also linked.
            all(search).OfType<TextBox>().ElementAt(3).Text = "jon";
            all(search).OfType<Button>().First(b => b.Text == "Search").PerformClick();
            Assert.Equal(new[] { new[] { D(Today), "661", "Cara Jones", "300.00", "" } }, Rows(search).Select(r => r.Skip(1).ToArray()));

            SuhInvoiceSearch sales = Open(new SuhInvoiceSearch(true));
            // The casual sale shows empty folio and name columns and 0.00, since no transactions
            // are linked to it.
            Assert.Equal(new[] { new[] { D(Today.AddDays(-1)), "", "", "0.00", "Yes" } }, Rows(sales).Select(r => r.Skip(1).ToArray()));
        }

        [Fact]
        public void GuestSearchChoosesAContactOrAddsANewOne()
        {
            Contact(9101, "Cara", "Jones");
            Contact(9102, "Carl", "Jonas", "Email", "carl@example.org");
            // Opened with an empty first name and "jon", so both seeded contacts match. The second
            // column shows the email, empty for the contact who has none.
            SuhSearchContactForm form = Open(new SuhSearchContactForm("", "jon"));
            Assert.Equal(new[] { "Carl Jonas|carl@example.org", "Cara Jones|" }, Rows(form).Select(r => r[0] + "|" + r[1]));

            // The first and last TextBox hold the first and last name. New guest must list the
            // saved contact as the only row, already selected. Make reservation must then set
            // MakeRes and return the new ContactID in CustID.
            all(form).OfType<TextBox>().First().Text = "Dan";
            all(form).OfType<TextBox>().Last().Text = "Jonker";
            Press(form, "New guest");
            Assert.Equal(new[] { "Dan Jonker" }, Rows(form).Select(r => r[0]));
            Assert.True(List(form).Items[0].Selected);
            all(form).OfType<Button>().First(b => b.Text == "Make reservation").PerformClick();
            Assert.True(form.MakeRes);
            Assert.Equal(mRes.Column("SELECT ContactID FROM SdContacts WHERE LastName='Jonker'").Single(), form.CustID);
        }

        [Fact]
        public void BirthdaysAndAnniversariesOfTheDayAreListedWithTheirYears()
        {
            // The first contact's birthday is today and its anniversary is tomorrow, so only the
            // birthday is listed. The second contact's anniversary is today. The year column
            // counts whole years, giving 30 and 10.
            Contact(9104, "Eve", "Adams", "Birthdate", Today.AddYears(-30), "AnniversaryDate", Today.AddYears(-5).AddDays(1), "Cell", "082 555");
            Contact(9105, "Frank", "Baker", "AnniversaryDate", Today.AddYears(-10));
            SuhReminders form = Open(new SuhReminders());
            Assert.Equal(new[] { new[] { "Eve Adams", "Birthday", D(Today.AddYears(-30)), "30", "", "082 555" },
                                 new[] { "Frank Baker", "Anniversary", D(Today.AddYears(-10)), "10", "", "" } }, Rows(form));
        }

        [Fact]
        public void NotesListTheUsersOpenNotesAndKeepWhatIsDoneAndWritten()
        {
            Contact(9101, "Cara", "Jones");
            Res(651, 9101, 12, Today.AddDays(10), 2, 0);
            // Note 1 is overdue and linked to 651, so it is shown in Firebrick. Note 2 is due in a
            // week and has no reservation. Marking note 1 done removes it from the list.
            mRes.Sql("INSERT INTO SdNotes (NoteID,UserID,Description,DueDate,ReservationID,Reminded) VALUES (1,7,'Call Cara about the deposit',@D,651,0),(2,7,'Order flowers',@E,NULL,0)",
                "@D", Today.AddDays(-1), "@E", Today.AddDays(7));
            SulNotesForm form = Open(new SulNotesForm());
            Assert.Equal(new[] { D(Today.AddDays(-1)), "Call Cara about the deposit", "651 - Room 102 Cara Jones", "Anna Botha" }, Rows(form)[0]);
            Assert.Equal(System.Drawing.Color.Firebrick, List(form).Items[0].ForeColor);
            Assert.NotEqual(System.Drawing.Color.Firebrick, List(form).Items[1].ForeColor);

            Press(form, "Mark done", 1);
            Assert.Equal(new object[] { 1, 2 }, mRes.Column("SELECT NoteID FROM SdNotes ORDER BY Reminded DESC,NoteID"));
            Assert.Equal(new[] { "Order flowers" }, Rows(form).Select(r => r[1]));

            // A new note for 651 due today. Saving must write a row with an id above the two
            // seeded ones and Reminded false, and close with DialogResult.OK.
            SulNoteForm note = Open(new SulNoteForm(new SdlNote { UserID = 7, ReservationID = 651, DueDate = Today }));
            Assert.Contains(all(note).OfType<Label>(), l => l.Text == "Folio 651 Cara Jones");
            all(note).OfType<TextBox>().Single(t => t.Multiline).Text = "Fruit basket in 102";
            all(note).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            Assert.Equal(new object[] { "Fruit basket in 102", Today, 7, 651, false }, mRes.S.GetDataSet1("SELECT Description,DueDate,UserID,ReservationID,Reminded FROM SdNotes WHERE NoteID>2").Tables[0].Rows[0].ItemArray);
            Assert.Equal(DialogResult.OK, note.DialogResult);
        }

        [Fact]
        public void TheActivityLogShowsWhatWasDoneAndOpensTheTransactionsOfATransactionsActivity()
        {
            mRes.Sql("INSERT INTO SdTransactions (ReservationID,Amount) VALUES (651,20)");
            int tran = (int)mRes.Column("SELECT MAX(TransactionID) FROM SdTransactions").Single();
            // The transaction's id goes in ReferenceID. The 09:30 entry must list before the 08:00
            // one.
            mRes.Sql("INSERT INTO SdlActivityLog (VenueID,UserID,Category,Description,ReferenceID,DateCreated) VALUES (1,7,@C,'User edited a transaction',@T,@D),(1,7,@R,'User printed a report',NULL,@E)",
                "@C", (int)ActivityCategory.TRANSACTION, "@T", tran, "@D", Today.AddHours(9.5), "@R", (int)ActivityCategory.Report, "@E", Today.AddHours(8));
            // The RES window's handlers are removed first, so the double-click reaches only the
            // recording handler. Dispose restores them.
            Detach(typeof(SulActivityLog), "openTransFunc");
            List<int> opened = new List<int>();
            SulActivityLog.openTransFunc += id => opened.Add(id);
            SulActivityLog form = Open(new SulActivityLog());
            Assert.Equal(new[] { Today.AddHours(9.5).ToString("dd/MM/yyyy HH:mm"), "Anna Botha", "TRANSACTION", "User edited a transaction", tran + "" }, Rows(form)[0]);

            List(form).Items[0].Selected = true;
            // OnDoubleClick is protected, so it is invoked through reflection to raise DoubleClick
            // without a mouse. The handler must receive reservation 651, not the transaction id.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(List(form), new object[] { EventArgs.Empty });
            Assert.Equal(new[] { 651 }, opened);
        }

        [Fact]
        public void TheReservationMenuCopiesAStayToAFreeRoomAndShowsTheGuestsHistory()
        {
            Contact(9106, "Gina", "Cole");
            // 671 is in house, 672 is checked out and 673 is inactive. The history shows them
            // newest arrival first: 673, 671, 672.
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
            SulCopyRes copy = Open(new SulCopyRes(671));
            Assert.Equal(new[] { "102", "103" }, all(copy).OfType<ComboBox>().Single().Items.Cast<string>());
            // Index 1 picks room 103.
            all(copy).OfType<ComboBox>().Single().SelectedIndex = 1;
            all(copy).OfType<Button>().First(b => b.Text == "Copy").PerformClick();
            Assert.Equal("Gina Cole", mRes.Chart.CellText(3, 1));   // 103 tomorrow, on the chart at once
            // The copy is the only reservation other than 500 and the three seeded here, so Single
            // fails if the copy was not saved or was saved twice. It must be active with status 0,
            // in product 13 for the two nights from tomorrow, and its id passed to
            // callerOpenResFunc.
            BrameviaReservation saved = Load((int)mRes.Column("SELECT ReservationID FROM SdReservations WHERE ReservationID NOT IN (500,671,672,673)").Single());
            Assert.Equal(new object[] { 13, Today.AddDays(1), Today.AddDays(3), 0, 9106, true }, new object[] { saved.ProductID, saved.DateArrival, saved.DateDeparture, saved.ReservationStatusID, saved.ContactID, saved.IsActive });
            Assert.Equal(new[] { saved.ReservationID }, opened);
        }
    }
}
