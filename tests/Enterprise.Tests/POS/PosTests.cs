/*
 * Drives the POS main form from test code. The constructor seeds the shared fixture database once,
 * sets the static SdlDB and SdlCache state, starts a 50 ms Windows Forms timer that answers modal
 * dialogs, and shows the form. Tests click the form's private buttons and call its private
 * handlers through reflection, pumping messages with Application.DoEvents. A click that opens a
 * modal dialog blocks inside that dialog's message loop; the timer keeps ticking there and hands
 * each newly opened dialog the next queued script step. Script steps must therefore be queued, in
 * the order the dialogs will open, before the click that opens them. Results are checked against
 * database rows, the dialog log and the printer output files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using MiraLor;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Enterprise.Tests.POS
{
    /// <summary>
    /// The POS window against LordaliaServer (ServerFixture): log on, tables, charging, orders and dockets on the
    /// printer stand-in, payments, the cash drawer stand-in, closing to an invoice, payouts and the cash-up. The
    /// venue's users, products, payment types and terminal are put in through the service's raw SQL. Dialogs are
    /// answered by a script, in the order they open.
    /// </summary>
    public partial class PosTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// The class fixture and its database are shared by every test in the class, so rows
        /// inserted by one test are still there for the later ones.
        /// </summary>
        private readonly ServerFixture f;
        private readonly MiraLorForm mForm;
        /// <summary>
        /// Each test instance gets its own directory. The environment variable set below points
        /// printer output there, and each printer writes to a file named after it, such as Bar.prn.
        /// </summary>
        private readonly string mPrinters = Path.Combine(Path.GetTempPath(), "pos-printers-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds one step per expected dialog and is consumed front to back as answer meets each
        /// new modal form.
        /// </summary>
        private readonly Queue<Action<Form>> mScript = new Queue<Action<Form>>();
        /// <summary>
        /// Logs each dialog as its type name, a colon and its label texts joined by spaces, for
        /// example "ErrorAlertBox: Change : 100.00"; assertions search this list.
        /// </summary>
        private readonly List<string> mDialogs = new List<string>();
        /// <summary>
        /// Keeps a dialog from being given a second step on a later tick while its first step is
        /// still pending or while it is still closing.
        /// </summary>
        private readonly HashSet<Form> mAnswered = new HashSet<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, including inside a modal dialog's own
        /// message loop, which is what lets answer run while a test's click is blocked in that
        /// dialog.
        /// </summary>
        private readonly Timer mTimer = new Timer { Interval = 50 };
        /// <summary>
        /// A private static field of SdlDB. The constructor sets it to POS and Dispose sets it back
        /// to ShBOS.
        /// </summary>
        private static readonly FieldInfo mCurrentApp = typeof(SdlDB).GetField("mCurrentApp", BindingFlags.NonPublic | BindingFlags.Static);

        public PosTests(ServerFixture pFixture)
        {
            f = pFixture;
            Directory.CreateDirectory(mPrinters);
            Environment.SetEnvironmentVariable("ENTERPRISE_PRINTER_DIR", mPrinters);
            // Seeds the database only when user 1 is absent, because the fixed IDs must not be
            // inserted a second time into the shared database.
            if (f.Server.CountRows("SdUsers", "WHERE UserID=1") == 0)
            {
                // Adds three users with the PINs the tests log on with, rate name 1, products 100
                // and 101 priced 15 and 85 with bar codes 6001 and 6002, the payment types and
                // terminal 1, whose printer is Bar. It also routes category 2 on that terminal to
                // the Kitchen printer.
                f.Sql("INSERT INTO SdUsers (UserID,Firstname,Lastname,LoginName,LoginPassword,IsActive,IsSuperUser) VALUES (1,'Anna','Manager','anna','1234',1,1),(2,'Ben','Waiter','ben','5678',1,0),(3,'Cy','Barman','cy','4321',1,0)",
                    "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (1,'Standard',1,0)",
                    "UPDATE SdVenues SET CurrencySymbol='R',RateNameID=1",
                    "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive,Price,BarCode) VALUES (100,'COKE','Coke 330ml',2,1,15,'6001'),(101,'BURGER','Beef Burger',2,1,85,'6002')",
                    "UPDATE SdlPaymentTypes SET PosSelectable=1",
                    "INSERT INTO SdlPaymentTypes (PaymentTypeID,Name,IsActive,PosSelectable) VALUES (2,'Credit Card',1,1),(20,'Payout',1,0)",
                    "INSERT INTO SdPosTerminals (PosTerminalID,TerminalNo,TerminalName,Printer,IsActive,ProductTypes) VALUES (1,'T1','Bar','Bar',1,'2')",
                    "INSERT INTO SxCategoryStorageArea (PosTerminalID,CategoryID,StorageAreaID,Printer) VALUES (1,2,1,'Kitchen')");
                // The binary value goes through a VarBinary parameter rather than into SQL text;
                // only user 2 gets it.
                f.Server.SetDataSet2("UPDATE SdUsers SET Fingerprint3=@f WHERE UserID=2", new List<DBParam> { new DBParam { Name = "@f", DBType = SqlDbType.VarBinary, Value = new byte[] { 7, 7, 7 } } });
                // Reloads the server's cache so that it picks up the rows just inserted.
                f.Server.LoadCache();
            }
            // These settings are static, so every test has to set them again; ActiveUser is
            // cleared so that each test starts logged off.
            SdlDB.Active = true;
            mCurrentApp.SetValue(null, ShAppTypes.POS);
            new SdlCache(true);
            SdlCache.ActiveUser = null;
            // The terminal is given empty scale, ESD and combined-printer settings, and
            // CashDrawerExist is true, which the cash test relies on when it checks the drawer
            // file.
            SdlCache.ActiveTerminal = new SdlCache.POSTerminal { POSTerminalID = 1, TerminalNo = "T1", RateNameID = 1, CashDrawerExist = true,
                ScalePort = "", ESDPortName = "", CombinedPrinter = "", FooterInvoice = "" };
            // The form's private static mSplash is given a wait dialog before the form is
            // constructed.
            typeof(MiraLorForm).GetField("mSplash", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new SulWaitDiag("Loading", "POS"));
            // Clears the handlers left by earlier tests' windows before this form subscribes.
            unsubscribe();
            mTimer.Tick += (s, e) => answer();
            // The timer starts before the form is created, so dialogs opened while the form is
            // built or shown are answered too.
            mTimer.Start();
            mForm = new MiraLorForm();
            mForm.Show();
            // Pumps the messages queued while the form was shown, before any test touches it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            // The timer goes first, so no further script step is handed out while the form is
            // being torn down.
            mTimer.Dispose();
            unsubscribe();
            // The window's balance threads end in an Invoke on it, answered only while its messages are pumped.
            for (int i = 0; i < 50; i++, Thread.Sleep(20)) Application.DoEvents();
            mForm.Dispose();
            SdlDB.Active = false;
            mCurrentApp.SetValue(null, ShAppTypes.ShBOS);
        }

        /// <summary>The login's events are static: windows of other tests stay subscribed to them.</summary>
        private static void unsubscribe()
        {
            // Sets every static delegate-typed field of the two types to null, which drops all
            // subscribers of their static events at once.
            foreach (Type t in new[] { typeof(SulUtils.SuhUserLogin), typeof(DigitalPersona.Identification) })
                foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    f.SetValue(null, null);
        }

        /// <summary>The next dialog that opens gets the next step of the script; one without a step is cancelled.</summary>
        private void answer()
        {
            // Takes the most recently opened modal form that is visible and not yet answered. A
            // dialog opened from inside a scripted step therefore gets the next step, rather than
            // its parent getting it again.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !mAnswered.Contains(f));
            if (dialog == null) return;
            // The dialog is marked before its step runs, because the step is only posted and the
            // timer can tick again while the dialog is still open.
            mAnswered.Add(dialog);
            mDialogs.Add(dialog.GetType().Name + ": " + string.Join(" ", dialog.Controls.OfType<Label>().Select(l => l.Text)));
            // With the script empty, the dialog is cancelled so that an unexpected dialog cannot
            // block the test.
            Action<Form> step = mScript.Count > 0 ? mScript.Dequeue() : (f => f.DialogResult = DialogResult.Cancel);
            // Posts the step to the dialog's thread, so it runs after this tick handler has
            // returned.
            dialog.BeginInvoke((Action)(() =>
            {
                // A failing step, such as a control name that Find cannot match, is logged as
                // "unanswered: …" and its dialog is cancelled, so the test fails on its assertions
                // instead of hanging.
                try { step(dialog); }
                catch (Exception e) { mDialogs.Add("unanswered: " + e.Message); dialog.DialogResult = DialogResult.Cancel; }
            }));
        }

        /// <summary>
        /// Returns this so steps can be chained, for example type(...).press(...). The chain order
        /// must match the order in which the dialogs open.
        /// </summary>
        private PosTests then(Action<Form> pStep)
        {
            mScript.Enqueue(pStep);
            return this;
        }

        private PosTests press(string pButton)
        {
            // Controls.Find searches nested controls by name. Index [0] throws when nothing
            // matches, and answer turns that into a cancel.
            return then(f => ((Button)f.Controls.Find(pButton, true)[0]).PerformClick());
        }

        private PosTests type(string pBox, string pText, string pButton)
        {
            // Fills the box and clicks the button as a single step, so both act on the same
            // dialog.
            return then(f => { f.Controls.Find(pBox, true)[0].Text = pText; ((Button)f.Controls.Find(pButton, true)[0]).PerformClick(); });
        }

        private T field<T>(string pName)
        {
            // Reads a public or private instance field of the form by name. A misspelt name makes
            // GetField return null, which throws.
            return (T)typeof(MiraLorForm).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(mForm);
        }

        private void click(string pButton)
        {
            // PerformClick runs the handler synchronously; if it opens a modal dialog, the call
            // returns only after the script has closed that dialog.
            field<Button>(pButton).PerformClick();
            // Handles the messages the click posted before the test checks state.
            Application.DoEvents();
        }

        private void call(string pMethod, params object[] pArgs)
        {
            // Calls the form's private handlers directly, for example the bar-code KeyPress
            // handler with an Enter character.
            typeof(MiraLorForm).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mForm, pArgs);
            Application.DoEvents();
        }

        private void logIn(string pUser, string pPin)
        {
            // The log-on controls are reached by name inside the form's mLogin control, and their
            // text is set directly rather than typed.
            Control login = field<Control>("mLogin");
            login.Controls["UserNameTextBox"].Text = pUser;
            login.Controls["PasswordTextBox"].Text = pPin;
            ((Button)login.Controls["LoginButton"]).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The tab the form has selected, read from its private mSelectedPosTabID field.
        /// </summary>
        private int selectedTab { get { return field<int>("mSelectedPosTabID"); } }

        /// <summary>
        /// Logs on with the PIN, opens a new table of the name, charges a Coke by button and a burger by bar
        /// code and, with pSend, sends the order and is back on the home screen with the table selected.
        /// </summary>
        private int openTableWithOrder(string pUser, string pPin, string pName, bool pSend)
        {
            logIn(pUser, pPin);
            // The answer to the name dialog is queued before buttonNewTable is clicked, because
            // that click blocks until the dialog closes.
            type("textBoxName", pName, "buttonOK");
            click("buttonNewTable");
            field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
            field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Coke 330ml").PerformClick();
            field<TextBox>("textBoxBarCode").Text = "6002";
            // Passing '\r' to the handler submits bar code 6002, which the seeded rows give to
            // product 101 at 85.
            call("textBoxBarCode_KeyPress", mForm, new KeyPressEventArgs('\r'));
            // The ID is read before the order is sent, so select can find the same tab in the list
            // afterwards.
            int tab = selectedTab;
            if (pSend)
            {
                click("buttonSendOrder");
                select(tab);
            }
            return tab;
        }

        private void select(int pTab)
        {
            // The list items carry the tab ID in Tag. Single throws if the tab is missing from the
            // list or appears twice.
            field<ListView>("TabsListView").Items.Cast<ListViewItem>().Single(i => (int)i.Tag == pTab).Selected = true;
            Application.DoEvents();
        }

        private DataTable rows(string pSql)
        {
            // Returns only the first table of the result set.
            return f.Server.GetDataSet1(pSql).Tables[0];
        }

        /// <summary>What the printer stand-in holds for the printer, once it holds pExpected (or after 5 s).</summary>
        private string printed(string pPrinter, string pExpected)
        {
            // Polls up to 50 times at 100 ms intervals. It returns the last text read even if
            // pExpected never appears, or "" if the file never appears, so a failing assertion
            // shows what was printed.
            string file = Path.Combine(mPrinters, pPrinter), text = "";
            for (int i = 0; i < 50 && !text.Contains(pExpected); i++, Thread.Sleep(100))
                if (File.Exists(file)) text = File.ReadAllText(file, System.Text.Encoding.GetEncoding(28591));
            return text;
        }

        [Fact]
        public void LogsOnWithThePinAndRefusesAWrongOne()
        {
            // Before anyone logs on, the tab panel stays disabled.
            Assert.False(field<Control>("panelPosTab").Enabled);
            logIn("ben", "9999");
            // −1 means no user is active.
            Assert.Equal(-1, SdlCache.ActiveUserID);
            Assert.Contains("not correct", field<Control>("mLogin").Controls["MessageLabel"].Text);
            Assert.False(field<Control>("panelPosTab").Enabled);

            logIn("ben", "5678");
            // User 2 becomes the active user and the terminal label shows that user's full name.
            Assert.Equal(2, SdlCache.ActiveUserID);
            Assert.True(field<Control>("panelPosTab").Enabled);
            Assert.Equal("Ben Waiter", field<Label>("labelTerminalUser").Text);
        }

        [Fact]
        public void RefusesAFingerprintLogOnWithoutTheUsersFinger()
        {
            Control login = field<Control>("mLogin");
            login.Controls["UserNameTextBox"].Text = "ben";
            ((Button)login.Controls.Cast<Control>().Single(c => c.Text == "Fingerprint")).PerformClick();
            // Nothing in the script answers this, so the message box that opens is logged and
            // cancelled.
            Application.DoEvents();
            Assert.Contains(mDialogs, d => d.StartsWith("MessageBoxForm"));
            Assert.Equal(-1, SdlCache.ActiveUserID);
            Assert.False(field<Control>("panelPosTab").Enabled);
        }

        [Fact]
        public void AReaderThatDoesNotOpenReportsNoCapturedImage()
        {
            var reader = new iScannerInterface.BioNetACS();
            int captured = 0;
            reader.CaptureEnd += (i, image) => captured++;
            // The static device status is set to a non-zero value only for the capture and is set
            // back to 0 in finally, so later tests see the default.
            BioNetACSLib.BioNetACSDLL.DeviceStatus = 1;
            try { reader.CaptureImage(); }
            finally { BioNetACSLib.BioNetACSDLL.DeviceStatus = 0; }
            // The test expects a reader that fails to open to raise CaptureEnd zero times.
            Assert.Equal(0, captured);
        }

        [Fact]
        public void OpensANewTableAndChargesByButtonAndBarCode()
        {
            // pSend is false, so the order stays unsent and the transaction panel stays on screen.
            int tab = openTableWithOrder("ben", "5678", "Table 5", false);
            Assert.True(tab > 0);
            Assert.True(field<Control>("panelTabTrans").Visible);
            DataTable lines = rows("SELECT ProductID, Amount, UserID FROM SdTransactions WHERE PosTabID=" + tab + " ORDER BY TransactionID");
            // Each row becomes "product amount user". The expected rows are the button sale
            // (product 100 at 15) and the bar-code sale (product 101 at 85), both by user 2; the
            // "0" format drops the decimals.
            Assert.Equal(new[] { "100 15 2", "101 85 2" }, lines.Rows.Cast<DataRow>().Select(r => r[0] + " " + Convert.ToDecimal(r[1]).ToString("0") + " " + r[2]));
            Assert.Equal(2, field<ListView>("TransactionsListView").Items.Count);
            Assert.Equal("Table 5", rows("SELECT Name FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]);
        }

        [Fact]
        public void OpensNoDeliveryWhileTheUsersEarlierDeliveryIsOpen()
        {
            // An open Delivery-type tab already exists for user 2 before the button is pressed.
            f.Sql("INSERT INTO SdPosTabs (Name,UserID,Closed,IsDeleted,TableTypeID) VALUES ('Delivery',2,0,0," + (int)PosTableType.Delivery + ")");
            try
            {
                SdlCache.POSTerminal terminal = SdlCache.ActiveTerminal;
                terminal.ExcludeResSystem = true;
                // The changed terminal is assigned back to ActiveTerminal, and doTerminalSettings
                // then applies it to the form.
                SdlCache.ActiveTerminal = terminal;
                call("doTerminalSettings");
                logIn("ben", "5678");
                // The tab count is taken before the click, to show that the click adds no tab.
                int tabs = f.Server.CountRows("SdPosTabs", "");
                click("buttonDelivery");
                // The refusal is shown as an ErrorAlertBox, and no DeliveryForm follows.
                Assert.Contains("ErrorAlertBox: Tab/Table already exists !", mDialogs);
                Assert.Equal(tabs, f.Server.CountRows("SdPosTabs", ""));
                Assert.DoesNotContain(mDialogs, d => d.StartsWith("DeliveryForm"));
            }
            finally { f.Sql("DELETE FROM SdPosTabs WHERE Name='Delivery'"); }
        }

        [Fact]
        public void ListsTheProductsInTheTerminalsOrderBesideTheCategorysOwnRow()
        {
            // Inserts three sequence rows for terminal 1 and product type 2: the category's own
            // row (no subcategory, no product) at 1, product 100 at 1 and product 101 at 2. The
            // expected button order is therefore Coke before Burger.
            f.Sql("INSERT INTO SdlPOSDisplaySequences (POSTerminalID,ProductTypeID,SubCategoryID,ProductID,DisplaySequence) VALUES (1,2,NULL,NULL,1),(1,2,NULL,100,1),(1,2,NULL,101,2)");
            try
            {
                logIn("ben", "5678");
                type("textBoxName", "Table 8", "buttonOK");
                click("buttonNewTable");
                field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
                // Sorting by Top and then Left reads the buttons in screen order, and buttons with
                // empty text are ignored.
                Assert.Equal(new[] { "Coke 330ml", "Beef Burger" }, field<Panel>("panelProducts").Controls.OfType<Button>().Where(b => b.Text != "").OrderBy(b => b.Top).ThenBy(b => b.Left).Select(b => b.Text));
            }
            finally { f.Sql("DELETE FROM SdlPOSDisplaySequences"); }
        }

        [Fact]
        public void ListsTheSubcategoriesInTheTerminalsOrderBesideTheCategorysOwnRow()
        {
            // The CASE gives Whites sequence 1 and Reds sequence 2, next to the category's own row
            // at 1, so Whites is expected to come first.
            f.Sql("INSERT INTO SdlSubCategories (Name,ProductTypeID,IsActive) VALUES ('Reds',2,1),('Whites',2,1)",
                "INSERT INTO SdlPOSDisplaySequences (POSTerminalID,ProductTypeID,SubCategoryID,ProductID,DisplaySequence) SELECT 1,2,NULL,NULL,1 UNION ALL SELECT 1,2,SubCategoryID,NULL,CASE Name WHEN 'Whites' THEN 1 ELSE 2 END FROM SdlSubCategories");
            try
            {
                // The subcategory cache is reloaded so the form sees the new rows; finally clears
                // it again.
                SdlCache.SubCategories = SdlDB.DBServer.LoadAllSubCategories();
                logIn("ben", "5678");
                type("textBoxName", "Table 9", "buttonOK");
                click("buttonNewTable");
                field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
                Assert.Equal(new[] { "Whites", "Reds" }, field<Panel>("panelSubCategories").Controls.OfType<Button>().Where(b => b.Text != "").OrderBy(b => b.Top).ThenBy(b => b.Left).Select(b => b.Text));
            }
            finally { f.Sql("DELETE FROM SdlPOSDisplaySequences", "DELETE FROM SdlSubCategories"); SdlCache.SubCategories.Clear(); }
        }

        [Fact]
        public void SendsTheOrderToTheCategoryPrinterAndPrintsTheDocketOnTheTerminals()
        {
            int tab = openTableWithOrder("ben", "5678", "Table 6", true);
            // Both lines of the order are marked as printed once the order is sent.
            Assert.Equal(2, f.Server.CountRows("SdTransactions", "WHERE IsPOSPrinted=1 AND PosTabID=" + tab));
            Assert.True(field<Control>("panelPosTab").Visible);
            Assert.Contains("1 X Beef Burger", printed("Kitchen.prn", "Beef Burger"));
            // The kitchen file must contain the expected control-byte sequence as well as the
            // order line.
            Assert.Contains("\x1b@\x1dV\x01", printed("Kitchen.prn", "\x1dV"));

            click("buttonDocketHome");
            // The docket goes to Bar, the terminal's printer; the amount due is 15 + 85 = 100.
            string docket = printed("Bar.prn", "Due");
            Assert.Contains("Table : Table 6   Covers : 0", docket);
            Assert.Matches(@"Due +100\.00", docket);
        }

        [Fact]
        public void TakesCashOpensTheDrawerAndClosesTheTableToAnInvoice()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 7", true);
            // Four dialogs are answered in order: the tendered amount 200 with OK, then OK, Yes
            // and Yes. The change is 200 − 100 = 100.
            type("textBoxTendered", "200", "buttonOK").press("buttonOK").press("buttonYes").press("buttonYes");
            click("buttonCashHome");
            Assert.Contains("ErrorAlertBox: Change : 100.00", mDialogs);
            // The cash payment is stored as a negative amount: −100 against a bill of 100.
            Assert.Equal(-100m, rows("SELECT Amount FROM SdTransactions WHERE PaymentTypeID=1 AND PosTabID=" + tab).Rows[0][0]);
            Assert.Contains("DrawerOpen 7", File.ReadAllText(Path.Combine(mPrinters, "USBCR.drawer")));
            // The terminal printer must also receive the expected control bytes.
            Assert.Contains("\x1bp0\x19\xfa", printed("Bar.prn", "\x1bp0"));
            Assert.True(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
            // Three rows are invoiced: the two sales and the cash payment.
            Assert.Equal(3, f.Server.CountRows("SdTransactions", "WHERE InvoiceID>0 AND PosTabID=" + tab));
            Assert.Matches(@"Paid +100\.00", printed("Bar.prn", "Paid"));
        }

        [Fact]
        public void PaysOutWhatWasOverpaidAndClosesTheTable()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 8", true);
            // Tendering 120 on card against a bill of 100 leaves a balance of −20.
            type("textBoxTendered", "120", "buttonOK");
            click("buttonCreditCardHome");
            Assert.Equal(-20m, MiraLorForm.GetTabBalanceFromDatabase(tab));
            select(tab);
            // These three answers are queued before the payout click, for the dialogs it opens.
            press("buttonYes").press("buttonYes").press("buttonNo");
            click("PayoutButton");
            Assert.Contains("PosMessageBox: A payout amount of R20.00 will be added to this table", mDialogs);
            // The payout is stored as +20 under payment type 20, which brings the balance back to
            // 0.
            Assert.Equal(20m, rows("SELECT Amount FROM SdTransactions WHERE PaymentTypeID=20 AND PosTabID=" + tab).Rows[0][0]);
            Assert.Equal(0m, MiraLorForm.GetTabBalanceFromDatabase(tab));
            Assert.True(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
        }

        [Fact]
        public void OpensATableForAGuestInHouseAndClosesItToTheRoom()
        {
            // Reservation 900 arrives today and departs in two days.
            f.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (900,'Bob','Jones',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID) VALUES (900,1,900,12,'"
                + DateTime.Today.ToString("yyyy-MM-dd") + "','" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + "',2,1,2,1)");
            logIn("anna", "1234");
            // Ticks the reservation's guest in the room list and confirms; this is queued before
            // buttonNewInHouseTables is clicked.
            then(d =>
            {
                ((ListView)d.Controls.Find("listViewRooms", true)[0]).Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Bob Jones").Checked = true;
                ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
            });
            click("buttonNewInHouseTables");
            // The new tab's name joins a room label and the guest's name; the test finds the tab
            // by that name.
            int tab = Convert.ToInt32(rows("SELECT PosTabID FROM SdPosTabs WHERE Name='102 - Bob Jones'").Rows[0][0]);
            select(tab);
            // The double-click handler opens the tab for charging.
            call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
            field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
            field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Coke 330ml").PerformClick();
            click("buttonSendOrder");
            select(tab);
            // These answers are queued for the dialogs that closing to the room opens.
            press("buttonYes").press("buttonNo");
            click("buttonCloseRoom");
            // Only the Coke at 15 is expected to be posted to reservation 900.
            Assert.Equal(15m, rows("SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=900").Rows[0][0]);
        }

        [Fact]
        public void KeepsTheProductSwapScreenOpenWhenItsCloseIsAnsweredNo()
        {
            // Adds product 1000 at 40 and reservation 930, with an 85 charge for product 101
            // already posted to it.
            f.Sql("INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive,Price) VALUES (1000,'WINE','House Wine',2,1,40)",
                "INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (930,'Gil','Ross',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID) VALUES (930,1,930,11,'"
                + DateTime.Today.ToString("yyyy-MM-dd") + "','" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + "',2,1,2,1)",
                "INSERT INTO SdTransactions (ReservationID,ProductID,Quantity,UnitPrice,Amount,DateEffective) VALUES (930,101,1,85,85,GETDATE())");
            try
            {
                f.Server.LoadCache();
                // Both caches are reloaded so the form knows product 1000; finally reloads them
                // again after the product is deleted.
                SdlCache.Products = SdlDB.DBServer.LoadAllProducts();
                logIn("anna", "1234");
                then(d =>
                {
                    ((ListView)d.Controls.Find("listViewRooms", true)[0]).Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Gil Ross").Checked = true;
                    ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
                });
                click("buttonNewInHouseTables");
                int tab = Convert.ToInt32(rows("SELECT PosTabID FROM SdPosTabs WHERE Name='101 - Gil Ross'").Rows[0][0]);
                select(tab);
                call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
                field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
                field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "House Wine").PerformClick();
                click("buttonSendOrder");
                select(tab);
                ProductSwopScreen swap = null;
                bool openAfterNo = false;
                // The step takes the product swap screen and clicks its close button twice. The
                // first click opens a confirmation that the following queued step answers No, and
                // the screen must then still be open with no result. The second click's
                // confirmation is answered Yes.
                then(d =>
                {
                    swap = (ProductSwopScreen)d;
                    Button close = (Button)d.Controls.Find("closeBtn", true)[0];
                    close.PerformClick();
                    openAfterNo = d.Visible && d.DialogResult == DialogResult.None;
                    close.PerformClick();
                }).press("buttonNo").press("buttonYes").press("buttonYes").press("buttonNo");
                click("buttonCloseRoom");
                // One confirmation is expected for each of the two close clicks.
                Assert.Equal(2, mDialogs.Count(d => d.StartsWith("PosMessageBox: Close Table without swopping Products ?")));
                Assert.True(openAfterNo);
                Assert.True(swap.IsClosed);
            }
            finally { f.Sql("DELETE FROM SdlProducts WHERE ProductID=1000"); f.Server.LoadCache(); SdlCache.Products = SdlDB.DBServer.LoadAllProducts(); }
        }

        [Fact]
        public void AsksBeforePostingATableOfTwoRoomsAndPostsNothingOnNo()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd"), depart = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
            f.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (910,'Cal','Moss',1),(911,'Dee','Moss',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID) VALUES (910,1,910,11,'"
                + today + "','" + depart + "',2,1,2,1),(911,1,911,12,'" + today + "','" + depart + "',2,1,2,1)");
            logIn("anna", "1234");
            // Names the table and ticks both rooms whose guest surname matches, so this one table
            // is tied to two reservations.
            then(d =>
            {
                d.Controls.Find("textBoxName", true)[0].Text = "Moss party";
                foreach (ListViewItem i in ((ListView)d.Controls.Find("listViewRooms", true)[0]).Items.Cast<ListViewItem>().Where(i => i.SubItems[1].Text.EndsWith("Moss")))
                    i.Checked = true;
                ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
            });
            click("buttonNewTable");
            int tab = selectedTab;
            // Selects the first option in the list dialog; this is queued before the category
            // click.
            then(d => { ((ListView)d.Controls.Find("listViewOptions", true)[0]).Items[0].Selected = true; ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick(); });
            field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
            field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Coke 330ml").PerformClick();
            click("buttonSendOrder");
            select(tab);
            // No is the answer to the question of posting to the pre-defined reservations.
            press("buttonNo");
            click("buttonCloseRoom");
            // After No, nothing is posted to either reservation and the tab stays open.
            Assert.Equal(0, f.Server.CountRows("SdTransactions", "WHERE ReservationID IN (910,911)"));
            Assert.Contains("PosMessageBox: Post transactions to pre-defined reservations ?", mDialogs);
            Assert.False(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
        }

        [Fact]
        public void LeavesATableClosedToAnInvoicedRoomAsItWasWhenReInstateIsRefused()
        {
            f.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,IsActive) VALUES (920,'Eve','Lamb',1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,DateArrival,DateDepart,ReservationStatusID,IsActive,Adults,RateNameID) VALUES (920,1,920,11,'"
                + DateTime.Today.ToString("yyyy-MM-dd") + "','" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + "',2,1,2,1)");
            logIn("anna", "1234");
            then(d =>
            {
                ((ListView)d.Controls.Find("listViewRooms", true)[0]).Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "Eve Lamb").Checked = true;
                ((Button)d.Controls.Find("buttonOK", true)[0]).PerformClick();
            });
            click("buttonNewInHouseTables");
            int tab = Convert.ToInt32(rows("SELECT PosTabID FROM SdPosTabs WHERE Name='101 - Eve Lamb'").Rows[0][0]);
            select(tab);
            call("TabsListView_DoubleClick", mForm, EventArgs.Empty);
            field<Panel>("panelCategories").Controls.OfType<Button>().Single(b => b.Text == "Bar").PerformClick();
            field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Coke 330ml").PerformClick();
            field<Panel>("panelProducts").Controls.OfType<Button>().Single(b => b.Text == "Beef Burger").PerformClick();
            click("buttonSendOrder");
            select(tab);
            press("buttonYes").press("buttonNo");
            click("buttonCloseRoom");
            // Counts this tab's transactions that are linked to reservation 920 and not cancelled.
            string linked = "WHERE PosTabID=" + tab + " AND ReservationID=920 AND Cancel_TransactionID IS NULL";
            int before = f.Server.CountRows("SdTransactions", linked);
            // Creates an invoice for reservation 920, puts the earliest linked transaction on it,
            // and records every invoiced row of the tab in SxInvoiceTransaction.
            f.Sql("INSERT INTO SdInvoices (IsCancelled,ReservationID) VALUES (0,920)",
                "UPDATE SdTransactions SET InvoiceID=(SELECT MAX(InvoiceID) FROM SdInvoices) WHERE TransactionID=(SELECT MIN(TransactionID) FROM SdTransactions " + linked + ")",
                "INSERT INTO SxInvoiceTransaction (InvoiceID,IsCancelled,TransactionID) SELECT InvoiceID,0,TransactionID FROM SdTransactions WHERE InvoiceID>0 AND PosTabID=" + tab);
            // Switches to closed tabs and selects the one closed to the room; the first
            // confirmation is answered Yes before reinstating.
            click("buttonClosed");
            select(tab);
            press("buttonYes");
            click("ReInstateButton");
            Assert.Contains(mDialogs, d => d.StartsWith("ErrorAlertBox: This table has been invoiced"));
            // The refusal must leave the linked transactions as they were, and the tab must stay
            // closed.
            Assert.Equal(before, f.Server.CountRows("SdTransactions", linked));
            Assert.True(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
        }

        [Fact]
        public void CashesUpTheUsersSalesAndPrintsTheSlipOnTheTerminalPrinter()
        {
            // User 3 sells and logs off, then user 1 takes the payment of 100 cash.
            int tab = openTableWithOrder("cy", "4321", "Table 9", true);
            click("buttonLogOff");
            logIn("anna", "1234");
            select(tab);
            type("textBoxTendered", "100", "buttonOK").press("buttonYes").press("buttonNo");
            click("buttonCashHome");
            // The step selects user 3, whose ID is in Tag, in the cash-up list. It then calls the
            // list's click handler directly, because setting Selected does not raise Click. The
            // CashUpButton click opens a confirmation that the next step answers Yes, and then the
            // dialog is closed.
            then(d =>
            {
                ListViewItem cy = ((ListView)d.Controls.Find("UsersListView", true)[0]).Items.Cast<ListViewItem>().Single(i => (int)i.Tag == 3);
                cy.Selected = cy.Focused = true;
                d.GetType().GetMethod("UsersListView_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { null, EventArgs.Empty });
                ((Button)d.Controls.Find("CashUpButton", true)[0]).PerformClick();
                d.Close();
            }).then(d => d.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Yes").PerformClick());
            click("buttonCashUp");
            // After cash-up, none of user 3's transactions is left without a cash-up number.
            Assert.Equal(0, f.Server.CountRows("SdTransactions", "WHERE UserID=3 AND CashUpNumber IS NULL"));
            // The slip goes to the terminal printer and shows the user's name and sales of 100.
            string slip = printed("Bar.prn", "Total Sales");
            Assert.Contains(":Cy Barman", slip);
            Assert.Contains("Total Sales : R100.00", slip);
        }
    }
}
