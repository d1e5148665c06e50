using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using MiraLor;
using Xunit;

namespace Enterprise.Tests.POS
{
    /// <summary>
    /// The POS window against the in-test server: log on, tables, charging, orders and dockets on the printer
    /// stand-in, payments, the cash drawer stand-in, closing to an invoice and payouts. Dialogs are answered
    /// by a script, in the order they open.
    /// </summary>
    public class PosTests : IClassFixture<PosServer>, IDisposable
    {
        private readonly PosServer mServer;
        private readonly MiraLorForm mForm;
        private readonly Queue<Action<Form>> mScript = new Queue<Action<Form>>();
        private readonly List<string> mDialogs = new List<string>();
        private readonly HashSet<Form> mAnswered = new HashSet<Form>();
        private readonly Timer mTimer = new Timer { Interval = 50 };

        public PosTests(PosServer pServer)
        {
            mServer = pServer;
            new SdlCache(true);
            SdlCache.ActiveUser = null;
            SdlCache.ActiveTerminal = new SdlCache.POSTerminal { POSTerminalID = 1, TerminalNo = "T1", RateNameID = 1, PrintLocal = true, PrintLocalOrders = true,
                CashDrawerExist = true, ScalePort = "", ESDPortName = "", CombinedPrinter = "", FooterInvoice = "" };
            typeof(MiraLorForm).GetField("mSplash", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new SulWaitDiag("Loading", "POS"));
            unsubscribe();
            mTimer.Tick += (s, e) => answer();
            mTimer.Start();
            foreach (string f in Directory.GetFiles(mServer.Printers)) File.Delete(f);
            mForm = new MiraLorForm();
            mForm.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            mTimer.Dispose();
            unsubscribe();
            mForm.Dispose();
        }

        /// <summary>The login's events are static: windows of other tests stay subscribed to them.</summary>
        private static void unsubscribe()
        {
            foreach (Type t in new[] { typeof(SulUtils.SuhUserLogin), typeof(DigitalPersona.Identification) })
                foreach (FieldInfo f in t.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    f.SetValue(null, null);
        }

        /// <summary>The next dialog that opens gets the next step of the script; one without a step is cancelled.</summary>
        private void answer()
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !mAnswered.Contains(f));
            if (dialog == null) return;
            mAnswered.Add(dialog);
            mDialogs.Add(dialog.GetType().Name + ": " + string.Join(" ", dialog.Controls.OfType<Label>().Select(l => l.Text)));
            Action<Form> step = mScript.Count > 0 ? mScript.Dequeue() : (f => f.DialogResult = DialogResult.Cancel);
            dialog.BeginInvoke((Action)(() =>
            {
                try { step(dialog); }
                catch (Exception e) { mDialogs.Add("unanswered: " + e.Message); dialog.DialogResult = DialogResult.Cancel; }
            }));
        }

        private PosTests then(Action<Form> pStep)
        {
            mScript.Enqueue(pStep);
            return this;
        }

        private PosTests press(string pButton)
        {
            return then(f => ((Button)f.Controls.Find(pButton, true)[0]).PerformClick());
        }

        private PosTests type(string pBox, string pText, string pButton)
        {
            return then(f => { f.Controls.Find(pBox, true)[0].Text = pText; ((Button)f.Controls.Find(pButton, true)[0]).PerformClick(); });
        }

        private T field<T>(string pName)
        {
            return (T)typeof(MiraLorForm).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(mForm);
        }

        private void click(string pButton)
        {
            field<Button>(pButton).PerformClick();
            Application.DoEvents();
        }

        private void call(string pMethod, params object[] pArgs)
        {
            typeof(MiraLorForm).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mForm, pArgs);
            Application.DoEvents();
        }

        private void logIn(string pUser, string pPin)
        {
            Control login = field<Control>("mLogin");
            login.Controls["UserNameTextBox"].Text = pUser;
            login.Controls["PasswordTextBox"].Text = pPin;
            ((Button)login.Controls["LoginButton"]).PerformClick();
            Application.DoEvents();
        }

        private int selectedTab { get { return field<int>("mSelectedPosTabID"); } }

        /// <summary>
        /// Logs on with the PIN, opens a new table of the name, charges a Coke by button and a burger by bar
        /// code and, with pSend, sends the order and is back on the home screen with the table selected.
        /// </summary>
        private int openTableWithOrder(string pUser, string pPin, string pName, bool pSend)
        {
            logIn(pUser, pPin);
            type("textBoxName", pName, "buttonOK");
            click("buttonNewTable");
            ((Button)field<Panel>("panelCategories").Controls["CategoriesButton1"]).PerformClick();
            ((Button)field<Panel>("panelProducts").Controls["ProductsButton1"]).PerformClick();
            field<TextBox>("textBoxBarCode").Text = "6002";
            call("textBoxBarCode_KeyPress", mForm, new KeyPressEventArgs('\r'));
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
            field<ListView>("TabsListView").Items.Cast<ListViewItem>().Single(i => (int)i.Tag == pTab).Selected = true;
            Application.DoEvents();
        }

        private DataTable rows(string pSql)
        {
            return mServer.query(pSql, null).Tables[0];
        }

        private string printed()
        {
            return string.Concat(Directory.GetFiles(mServer.Printers, "*.prn").Select(File.ReadAllText));
        }

        [Fact]
        public void LogsOnWithThePinAndRefusesAWrongOne()
        {
            Assert.False(field<Control>("panelPosTab").Enabled);
            logIn("ben", "9999");
            Assert.Equal(-1, SdlCache.ActiveUserID);
            Assert.Contains("not correct", field<Control>("mLogin").Controls["MessageLabel"].Text);
            Assert.False(field<Control>("panelPosTab").Enabled);

            logIn("ben", "5678");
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
            Application.DoEvents();
            Assert.Contains(mDialogs, d => d.StartsWith("MessageBoxForm"));
            Assert.Equal(-1, SdlCache.ActiveUserID);
            Assert.False(field<Control>("panelPosTab").Enabled);
        }

        [Fact]
        public void OpensANewTableAndChargesByButtonAndBarCode()
        {
            int tab = openTableWithOrder("ben", "5678", "Table 5", false);
            Assert.True(tab > 0);
            Assert.True(field<Control>("panelTabTrans").Visible);
            DataTable lines = rows("SELECT ProductID, Amount, UserID, IsPOSPrinted FROM SdTransactions WHERE PosTabID=" + tab + " ORDER BY TransactionID");
            Assert.Equal(new[] { 100, 101 }, lines.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            Assert.Equal(new[] { 15m, 85m }, lines.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[1])));
            Assert.Equal(2, field<ListView>("TransactionsListView").Items.Count);
            Assert.Equal("Table 5", rows("SELECT Name FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]);
        }

        [Fact]
        public void SendsTheOrderAndPrintsTheDocketOnTheSlipPrinter()
        {
            int tab = openTableWithOrder("ben", "5678", "Table 6", true);
            Assert.Equal(2, rows("SELECT COUNT(*) FROM SdTransactions WHERE IsPOSPrinted=1 AND PosTabID=" + tab).Rows[0][0]);
            Assert.True(field<Control>("panelPosTab").Visible);
            Assert.Contains("ORDER Table 6", printed());
            Assert.Contains("1 X Beef Burger  85.00", printed());
            Assert.Contains("\x1b@\x1dV\x01", printed());

            click("buttonDocketHome");
            Assert.Contains("DOCKET Table : Table 6   Covers : 0", printed());
            Assert.Contains("TOTAL 100.00", printed());
        }

        [Fact]
        public void TakesCashOpensTheDrawerAndClosesTheTableToAnInvoice()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 7", true);
            press("buttonPayment1").type("textBoxTendered", "200", "buttonOK").press("buttonOK").press("buttonYes").press("buttonYes");
            click("buttonCashHome");
            Assert.Contains("ErrorAlertBox: Change : 100.00", mDialogs);
            Assert.Equal(-100m, rows("SELECT Amount FROM SdTransactions WHERE PaymentTypeID=1 AND PosTabID=" + tab).Rows[0][0]);
            Assert.Contains("DrawerOpen 7", File.ReadAllText(Path.Combine(mServer.Printers, "USBCR.drawer")));
            Assert.Contains("\x1bp0\x19\xfa", File.ReadAllText(Path.Combine(mServer.Printers, "Bar.prn"), System.Text.Encoding.GetEncoding(28591)));
            Assert.True(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
            Assert.Equal(3, rows("SELECT COUNT(*) FROM SxInvoiceTransaction X JOIN SdTransactions T ON T.TransactionID=X.TransactionID WHERE T.PosTabID=" + tab).Rows[0][0]);
            Assert.Contains("TOTAL 0.00", printed());
        }

        [Fact]
        public void PaysOutWhatWasOverpaidAndClosesTheTable()
        {
            int tab = openTableWithOrder("anna", "1234", "Table 8", true);
            press("buttonPayment2").type("textBoxTendered", "120", "buttonOK");
            click("buttonCashHome");
            Assert.Equal(-20m, MiraLorForm.GetTabBalanceFromDatabase(tab));
            select(tab);
            press("buttonYes").press("buttonYes").press("buttonNo");
            click("PayoutButton");
            Assert.Contains("PosMessageBox: A payout amount of R20.00 will be added to this table", mDialogs);
            Assert.Equal(20m, rows("SELECT Amount FROM SdTransactions WHERE PaymentTypeID=20 AND PosTabID=" + tab).Rows[0][0]);
            Assert.True(Convert.ToBoolean(rows("SELECT Closed FROM SdPosTabs WHERE PosTabID=" + tab).Rows[0][0]));
        }
    }
}
