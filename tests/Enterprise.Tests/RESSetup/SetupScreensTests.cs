/*
 * Tests the setup screens of the ribbon against the database: a row is added or changed in a
 * screen's grid, saved and then checked through the server's load calls or direct queries. The
 * sheet helper reaches a tab's grid table by its title, so tests edit the data behind a grid
 * rather than its cells. Tests that change the active venue first call KeepVenue on the server,
 * and the key card test listens on a local port so the settings have something to answer. A static
 * refresh delegate is hooked to count cache refreshes and always unhooked in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using SulUtils;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>The setup screens of the ribbon, each doing its job on LordaliaServer.</summary>
    [Collection("RES window")]
    public class SetupScreensTests : IDisposable
    {
        private readonly SetupServer s;

        public SetupScreensTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
        }

        public void Dispose() { s.Dispose(); }

        /// <summary>
        /// Returns the table bound to the single grid on the tab with exactly this title; it throws
        /// if no tab or more than one has that title.
        /// </summary>
        private static DataTable sheet(Form pForm, string pTitle)
        {
            TabControl tabs = Find<TabControl>(pForm);
            return (DataTable)tabs.TabPages.Cast<TabPage>().Single(p => p.Text == pTitle).Controls.OfType<DataGridView>().Single().DataSource;
        }

        /// <summary>
        /// Three saves are clicked, two on the tables screen and one on suppliers, and each must
        /// refresh the host's cache once, giving 3. A new payment type must come back active, its
        /// changed description must be stored, and a supplier is stored as a creditor account.
        /// </summary>
        [Fact]
        public void ASetupRowIsSavedReadBackAndChangedAndTheHostsCacheRefreshed()
        {
            int refreshed = 0;
            SulTablesSetup.refreshCacheFunc count = () => refreshed++;
            SulTablesSetup.refreshCache += count;
            try
            {
                using (SulTablesSetup tables = Shown(new SulTablesSetup(SulTablesSetup.tableType.Tables)))
                {
                    sheet(tables, "Payment types").Rows.Add(null, "Voucher", "Gift vouchers");
                    Click(tables, "Save");
                    DataRow voucher = sheet(tables, "Payment types").Rows.Cast<DataRow>().Single(r => (string)r["Name"] == "Voucher");
                    Assert.Equal(true, voucher["IsActive"]);
                    voucher["Description"] = "Gift vouchers and coupons";
                    Click(tables, "Save");
                }
                using (SulTablesSetup suppliers = Shown(new SulTablesSetup(SulTablesSetup.tableType.Suppliers)))
                {
                    sheet(suppliers, "Suppliers").Rows.Add(null, "S01", "Fresh Farms");
                    Click(suppliers, "Save");
                    Assert.Equal("Fresh Farms", Assert.Single(sheet(suppliers, "Suppliers").Rows.Cast<DataRow>())["Name"]);
                }
            }
            finally { SulTablesSetup.refreshCache -= count; }
            Assert.Equal(3, refreshed);
            Assert.Equal("Gift vouchers and coupons", s.Scalar("SELECT Description FROM SdlPaymentTypes WHERE Name='Voucher'"));
            Assert.Equal("Fresh Farms", s.Scalar("SELECT Name FROM SdAccounts WHERE IsCreditor=1"));
        }

        /// <summary>
        /// The employee row gets only names and a login; the saved user must come back active.
        /// </summary>
        [Fact]
        public void AnEmployeeIsSavedThroughTheServersUserOperation()
        {
            using (SulTablesSetup employees = Shown(new SulTablesSetup(SulTablesSetup.tableType.Employees)))
            {
                DataTable users = sheet(employees, "Employees");
                DataRow ben = users.NewRow();
                ben["Firstname"] = "Ben";
                ben["Lastname"] = "Dlamini";
                ben["LoginName"] = "ben";
                users.Rows.Add(ben);
                Click(employees, "Save");
            }
            SdlUser saved = s.R.S.LoadAllUsers().Single(u => u.LoginName == "ben");
            Assert.Equal(new object[] { "Ben", "Dlamini", true }, new object[] { saved.Firstname, saved.Lastname, saved.IsActive });
        }

        /// <summary>
        /// The tree's top level holds the types; the first child of the second node is a room, and
        /// choosing it must return the type the test expects, 3.
        /// </summary>
        [Fact]
        public void TheProductTypePickerGivesTheTypeOfTheRoomChosen()
        {
            using (SuhTreeViewProductTypesForm picker = Shown(new SuhTreeViewProductTypesForm(true)))
            {
                TreeView tree = Find<TreeView>(picker);
                Assert.Equal(new[] { "Standard", "Suite" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                Click(picker, "OK");
                Assert.Equal(3, picker.selectedItem().ProductTypeID);
            }
        }

        /// <summary>
        /// A wrong password is refused and the window stays open, so nothing behind it is unlocked.
        /// </summary>
        [Fact]
        public void TheSuperPasswordRefusesAnyOtherPassword()
        {
            using (SulSuperPassword password = Shown(new SulSuperPassword()))
            {
                Find<TextBox>(password).Text = "sem0";
                Click(password, "OK");
                Assert.False(password.passwordAccepted);
                Assert.True(password.Visible);
            }
        }

        /// <summary>
        /// Only documents in the folder for the chosen part are listed, as paths relative to the
        /// help folder; the file at the root is left out.
        /// </summary>
        [Fact]
        public void HelpListsTheDocumentsOfThePart()
        {
            string help = Path.Combine(Application.StartupPath, "Help");
            Directory.CreateDirectory(Path.Combine(help, "Accounting"));
            File.WriteAllText(Path.Combine(help, "Accounting", "Debtors.html"), "<p>Debtors</p>");
            File.WriteAllText(Path.Combine(help, "Setup.html"), "<p>Setup</p>");
            try
            {
                using (SulHelpFiles files = Shown(new SulHelpFiles(SelectedTab.eHAccounting)))
                    Assert.Equal(Path.Combine("Accounting", "Debtors.html"), Find<ListBox>(files).Items.Cast<string>().Single());
            }
            finally { Directory.Delete(help, true); }
        }

        /// <summary>
        /// The listener on port 0 gets a free local port from the system, giving the test a host
        /// that accepts connections. The provider at index 2 is refused as incomplete; the one at
        /// index 1 reaches the listener and is saved with its host and port, while the venue keeps
        /// its name.
        /// </summary>
        [Fact]
        public void KeyCardSettingsAreTestedAgainstTheEncoderAndSaved()
        {
            s.KeepVenue();
            TcpListener encoder = new TcpListener(IPAddress.Loopback, 0);
            encoder.Start();
            int port = ((IPEndPoint)encoder.LocalEndpoint).Port;
            try
            {
                using (global::BelsaTro.KeyCardSetup setup = Shown(new global::BelsaTro.KeyCardSetup()))
                {
                    Find<ComboBox>(setup).SelectedIndex = 2;
                    Find<TextBox>(setup).Text = "127.0.0.1";
                    Find<NumericUpDown>(setup).Value = port;
                    Click(setup, "Test");
                    Assert.Equal("The settings are not complete for VingCard Vision.", Find<Label>(setup, l => l.Text.StartsWith("The")).Text);
                    Find<ComboBox>(setup).SelectedIndex = 1;
                    Click(setup, "Test");
                    Assert.EndsWith(" answers.", Find<Label>(setup, l => l.Text.StartsWith("The")).Text);
                    Click(setup, "Save");
                }
            }
            finally { encoder.Stop(); }
            SdlVenueInfo saved = s.R.S.GetActiveVenue();
            Assert.Equal(new object[] { 1, "127.0.0.1", port, "Hill Lodge" }, new object[] { saved.KeyCardProvider, saved.KeyCardHostName, saved.KeyCardPortNumber, saved.Name });
        }
    
        /// <summary>
        /// The test expects the HTML choice to be stored as 3, with the message and banking flag
        /// saved in the venue settings.
        /// </summary>
        [Fact]
        public void TheInvoiceLayoutIsSavedIntoTheVenuesSettings()
        {
            s.KeepVenue();
            using (SuhInvoiceLayout layout = Shown(new SuhInvoiceLayout()))
            {
                Find<ComboBox>(layout, c => c.Name == "InvoiceFormat").SelectedItem = "HTML";
                Find<TextBox>(layout, t => t.Name == "InvoiceMessage").Text = "Thank you for staying with us.";
                Find<CheckBox>(layout, c => c.Name == "InvoiceBanking").Checked = true;
                Click(layout, "Save");
            }
            SdlVenueInfo saved = s.R.S.GetActiveVenue();
            Assert.Equal(new object[] { 3, "Thank you for staying with us.", true }, new object[] { saved.InvoiceFormat, saved.InvoiceMessage, saved.InvoiceBanking });
        }

        /// <summary>
        /// A save with an empty name is refused with a message; once the name is back, the arrival
        /// time is saved.
        /// </summary>
        [Fact]
        public void TheVenuesGeneralSettingsAreSavedAndAVenueNeedsAName()
        {
            s.KeepVenue();
            using (SuhVenueForm venue = Shown(new SuhVenueForm()))
            {
                Find<TextBox>(venue, t => t.Name == "Name").Text = "";
                Click(venue, "Save");
                Assert.Equal("The venue needs a name.", Find<Label>(venue, l => l.Text.StartsWith("The")).Text);
                Find<TextBox>(venue, t => t.Name == "Name").Text = "Hill Lodge";
                Find<TextBox>(venue, t => t.Name == "TimeArrive").Text = "15:00";
                Click(venue, "Save");
            }
            Assert.Equal("15:00", s.R.S.GetActiveVenue().TimeArrive);
        }

        /// <summary>
        /// The new extra must be the only row after saving and must be stored for venue 1.
        /// </summary>
        [Fact]
        public void AnExtraIsAddedForTheVenue()
        {
            using (ExtraProductSetup extras = Shown(new ExtraProductSetup()))
            {
                DataTable table = (DataTable)Find<DataGridView>(extras).DataSource;
                table.Rows.Add(null, "BRK", "Breakfast", "Meal", 120m);
                Click(extras, "Save");
                Assert.Equal("BRK", Assert.Single(((DataTable)Find<DataGridView>(extras).DataSource).Rows.Cast<DataRow>())["Code"]);
            }
            Assert.Equal(1, s.Scalar("SELECT VenueID FROM SdProducts WHERE Code='BRK'"));
        }

        /// <summary>
        /// A 2500 sale on product 11 is seeded in the second month. Budgeting 10000 in the cell at
        /// index 3 of the Standard row, which the final query expects as month 2, makes the sales
        /// tab show 2500.00 as 25 % of the budget.
        /// </summary>
        [Fact]
        public void ABudgetIsSavedAndTheMonthsSalesShownAgainstIt()
        {
            s.R.Sql("INSERT INTO SdTransactions (ProductID, Amount, DateEffective) VALUES (11, 2500, @D)", "@D", new DateTime(2030, 2, 14));
            using (SuhBudgets budgets = Shown(new SuhBudgets()))
            {
                Find<NumericUpDown>(budgets).Value = 2030;
                DataGridView[] grids = Find<TabControl>(budgets).TabPages.Cast<TabPage>().Select(p => p.Controls.OfType<DataGridView>().Single()).ToArray();
                DataRow standard = ((DataTable)grids[0].DataSource).Rows.Cast<DataRow>().Single(r => (string)r["Category"] == "Standard");
                standard[3] = 10000m;
                Click(budgets, "Save");
                Assert.Equal("2500.00 (25 %)", ((DataTable)grids[1].DataSource).Rows.Cast<DataRow>().Single(r => (string)r["Category"] == "Standard")[3]);
            }
            Assert.Equal(10000m, s.Scalar("SELECT Amount FROM SdlBudgets WHERE BudgetYear=2030 AND BudgetMonth=2 AND ProductTypeID=1"));
        }
    
        /// <summary>
        /// The room's type is given by name, and saving must resolve it to type ID 1 and store the
        /// room as active.
        /// </summary>
        [Fact]
        public void ARoomIsAddedUnderTheTypePickedByName()
        {
            using (SulTablesSetup rooms = Shown(new SulTablesSetup(SulTablesSetup.tableType.ProductType)))
            {
                DataRow room = sheet(rooms, "Rooms").NewRow();
                room["Name"] = "104";
                room["Type"] = "Standard";
                sheet(rooms, "Rooms").Rows.Add(room);
                Click(rooms, "Save");
            }
            BrameviaProduct saved = s.R.S.LoadAllProducts().Single(p => p.Name == "104");
            Assert.Equal(new object[] { 1, true }, new object[] { saved.ProductTypeID, saved.IsActive });
        }
    }
}
