using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>Each ribbon command of the setup, accounting, report and stock screens written here opens its screen from the RES window.</summary>
    [Collection("RES window")]
    public class RibbonCommandsTests : IDisposable
    {
        private readonly SetupServer s;

        public RibbonCommandsTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>Runs the command of the ribbon's button named pCommand (on tab pTab) and the titles of the windows it opened.</summary>
        private string[] run(string pCommand, string pTab = null)
        {
            Elegant.Ui.Ribbon ribbon = s.Window.Find<Elegant.Ui.Ribbon>(c => true);
            if (pTab != null) ribbon.CurrentTabPage = ribbon.TabPages.First(p => p.Text == pTab);
            Elegant.Ui.Button button = ribbon.TabPages.Select(p => Find<Elegant.Ui.Button>(p, b => b.CommandName == pCommand)).FirstOrDefault(b => b != null);
            MethodInfo runCommand = typeof(Elegant.Ui.Button).GetMethod("RunCommand", BindingFlags.NonPublic | BindingFlags.Instance);
            return Dialogs.Run(() => runCommand.Invoke(button, null)).ToArray();
        }

        [Fact]
        public void EachCommandOpensItsScreen()
        {
            var commands = new (string Command, string Tab, string Title)[] {
                ("VerifyReservations", null, "Verify reservations"), ("AllReservations", null, "All reservations"), ("Refunds", null, "Venue account and refunds"),
                ("Reports", "Reservations", "Reports"), ("Reports", "Accounting", "Reports"), ("MyReports", null, "My reports"), ("AllReports", null, "Reports"), ("StockReports", null, "Reports"),
                ("DayEnd", null, "Day-end analysis"), ("MonthEnd", null, "Month-end analysis"), ("KeyCardInterface", null, "Key card interface"),
                ("Employees", null, "Setup: Employees"), ("CRMSetup", null, "Setup: CRMSetup"), ("Tables", null, "Setup: Tables"), ("ConferenceSetup", null, "Setup: Conferences"),
                ("Accounts", null, "Setup: Accounts"), ("Contacts", null, "Setup: Contacts"), ("Rooms", null, "Setup: ProductType"), ("MasterTables", null, "Setup: MasterTables"),
                ("Suppliers", null, "Setup: Suppliers"), ("DatabaseActivities", null, "Activities"), ("Marketing", null, "Marketing: contacts"), ("StockOnHand", null, "Stock on hand"),
                ("TransferStock", null, "Stock transfer"), ("GoodsReceived", null, "Goods received"), ("PurchaseOrder", null, "Purchase orders"), ("DashBoard", null, "Dashboard: Hill Lodge"),
                ("Budgets", null, "Budgets"), ("ForeignExchange", null, "Foreign exchange"), ("InvoiceSetup", null, "Invoice layout"), ("MapGL", null, "General ledger codes"),
                ("General", null, "Venue: Hill Lodge"), ("Other", null, "Extra products"), ("BookVenue", null, "Book at a venue"), ("Documentation", "General", "Help: General") };
            Assert.Equal(commands.Select(c => c.Command + ": " + c.Title), commands.Select(c => c.Command + ": " + string.Join(", ", run(c.Command, c.Tab))));

            // The support screen stays behind the super password: closing the password leaves it shut.
            Assert.Equal(new[] { "Super password" }, run("LordaliaSupport"));

            // Debtors opens beside the main window.
            run("Debtors");
            Form debtors = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Debtors");
            debtors.Close();
        }

        [Fact]
        public void BackupToSupportWithoutSupportReportsNoSuccess()
        {
            // Yes sends the backup to support, which Hill Lodge (support on hold) does not have: no backup, only the question.
            Assert.Equal(new[] { "Backup" }, run("Backup"));
        }
    }
}
