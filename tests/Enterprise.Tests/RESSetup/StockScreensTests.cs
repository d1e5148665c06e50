/*
 * Drives the stock screens against the setup server and checks the rows they leave behind. Each
 * test seeds SdlGoodsOnHand or an account through raw SQL and opens a screen with Shown. It fills
 * the controls through helpers that find them by type and position, and clicks a button by its
 * caption. It then reads the stock back with onHand or with direct queries. The constructor writes
 * the products and stores to both the database and SdlCache, and Dispose reloads the cache, so
 * every test starts from the same fixture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SulUtils;
using Xunit;
using static Enterprise.Tests.RESSetup.SetupServer;

namespace Enterprise.Tests.RESSetup
{
    /// <summary>
    /// The stock screens, each doing its job on LordaliaServer: stores Bar (1) and Kitchen (2), stock products Beer
    /// (501) and Wine (502) of the Bar type; the server keeps stock as rows of SdlGoodsOnHand.
    /// </summary>
    [Collection("RES window")]
    public class StockScreensTests : IDisposable
    {
        /// <summary>
        /// Created for each test; its R runs SQL against the server and its Scalar reads single
        /// values.
        /// </summary>
        private readonly SetupServer s;

        public StockScreensTests(ResWindow pWindow)
        {
            s = new SetupServer(pWindow);
            s.R.Sql("INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,ReOrderLevel) VALUES (501,'Beer',2,1,12),(502,'Wine',2,1,6);"
                + "INSERT INTO SdlStorageAreas (AreaID,Name,IsActive) VALUES (1,'Bar',1),(2,'Kitchen',1)");
            s.R.S.LoadCache();
            // SdlCache is set by hand after LoadCache, so it holds both products flagged
            // IsStockItem and exactly the Bar and Kitchen stores, whatever LoadCache itself
            // loaded.
            SdlCache.Products = SdlCache.Products.Concat(new[] { new BrameviaProduct { ProductID = 501, Name = "Beer", ProductTypeID = 2, IsStockItem = true, IsActive = true, ReOrderLevel = 12 },
                new BrameviaProduct { ProductID = 502, Name = "Wine", ProductTypeID = 2, IsStockItem = true, IsActive = true, ReOrderLevel = 6 } }).ToList();
            SdlCache.StorageAreas = new List<StorageArea> { new StorageArea { AreaID = 1, Name = "Bar", IsActive = true }, new StorageArea { AreaID = 2, Name = "Kitchen", IsActive = true } };
        }

        public void Dispose()
        {
            s.Dispose();
            // The cache is reloaded after the server is disposed, so the products and stores that
            // the constructor put into the static SdlCache don't carry over to the next test in
            // the collection.
            s.R.S.LoadCache();
        }

        /// <summary>
        /// Each call adds a new row, so two calls for the same product and store make two balances
        /// that onHand adds together.
        /// </summary>
        private void stock(int pProductID, int pStore, decimal pUnits, string pOrder = "")
        {
            s.R.Sql("INSERT INTO SdlGoodsOnHand (ProductID, StorageAreaID, BalanceAvail, OrderNumber) VALUES (@P, @S, @Q, @O)", "@P", pProductID, "@S", pStore, "@Q", pUnits, "@O", pOrder);
        }

        private decimal onHand(int pProductID, int pStore)
        {
            // Sums every row for the product and store, so stock split over several rows reads as
            // one figure, for example 8 plus 4 giving 12.
            return SdlDB.SQLGetDecimal(s.Scalar("SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE ProductID=" + pProductID + " AND StorageAreaID=" + pStore));
        }

        private static void choose(Form pForm, int pIndex, int pValue)
        {
            // Picks a combo box by its place among the form's combo boxes and sets SelectedValue,
            // so it depends on the form's control order and on each combo being bound with the IDs
            // as its values.
            pForm.Controls.OfType<ComboBox>().ElementAt(pIndex).SelectedValue = pValue;
        }

        [Fact]
        public void AStockTransferMovesTheUnitsBetweenStoresAndRefusesMoreThanTheStoreHas()
        {
            stock(501, 1, 24m);
            using (StockTransfer transfer = Shown(new StockTransfer()))
            {
                // The first three combo boxes are from store, to store and product: Bar to
                // Kitchen, Beer.
                choose(transfer, 0, 1);
                choose(transfer, 1, 2);
                choose(transfer, 2, 501);
                Find<NumericUpDown>(transfer).Value = 30m;
                Click(transfer, "Transfer");
                // Bar holds only 24, so asking for 30 is refused with this message.
                Assert.Equal("Bar does not have 30 of Beer.", Find<Label>(transfer, l => l.Text.StartsWith("Bar")).Text);
                Find<NumericUpDown>(transfer).Value = 10m;
                Click(transfer, "Transfer");
                // Skip(1) leaves out the grid's first column; the single row is the 10 that moved.
                Assert.Equal(new[] { "Beer", "Bar", "Kitchen", "10.00" }, Rows(Find<DataGridView>(transfer)).Single().Skip(1));
            }
            // 24 less 10 leaves 14 in Bar, and Kitchen now has 10.
            Assert.Equal(new[] { 14m, 10m }, new[] { onHand(501, 1), onHand(501, 2) });
        }

        [Fact]
        public void GoodsReceivedPutTheLinesOnStockAtTheirCostBeforeTax()
        {
            s.R.Sql("INSERT INTO SdAccounts (AccountID, Name, IsActive, IsCreditor) VALUES (71, 'Fresh Farms', 1, 1)");
            using (GoodsReceived goods = Shown(new GoodsReceived()))
            {
                choose(goods, 0, 71);
                choose(goods, 1, 2);
                // The invoice number, the box marking the prices as including tax, and 15 in the
                // numeric box.
                Find<TextBox>(goods).Text = "INV-88";
                Find<CheckBox>(goods).Checked = true;
                Find<NumericUpDown>(goods).Value = 15m;
                DataTable lines = (DataTable)goods.Controls.OfType<DataGridView>().First().DataSource;
                // Each line is product, units and unit price including tax.
                lines.Rows.Add(501, 24m, 11.5m);
                lines.Rows.Add(502, 6m, 115m);
                Click(goods, "Receive");
            }
            Assert.Equal(new[] { 24m, 6m }, new[] { onHand(501, 2), onHand(502, 2) });
            Assert.Equal(new object[] { "GRV1", 2, "INV-88", true }, s.R.S.GetDataSet1("SELECT OrderNumber, StorageAreaID, InvoiceNumber, InvoiceInclTax FROM SdlGoodsReceivedHeader").Tables[0].Rows[0].ItemArray);
            // Unit prices are stored before tax: 11.5 / 1.15 = 10 and 115 / 1.15 = 100.
            Assert.Equal(new object[] { 10m, 100m }, s.R.Column("SELECT UnitPrice FROM SdlGoodsReceivedDetail ORDER BY ProductID"));
            // One stock row for each received line, tagged with the note number GRV1.
            Assert.Equal(2, s.Scalar("SELECT COUNT(*) FROM SdlGoodsOnHand WHERE OrderNumber='GRV1'"));
        }

        [Fact]
        public void ACountSetsTheStockOfTheProductInItsStore()
        {
            // Two rows of Wine in Bar, 8 under a note number and 4 without one, which the screen
            // shows as a single 12.
            stock(502, 1, 8m, "GRV7");
            stock(502, 1, 4m);
            using (StockOnHand stockOnHand = Shown(new StockOnHand()))
            {
                DataGridView grid = Find<DataGridView>(stockOnHand);
                // The last column, 6.00, equals Wine's reorder level in the fixture.
                Assert.Equal(new[] { "Bar", "Wine", "12.00", "6.00" }, Rows(grid).Single());
                Find<NumericUpDown>(stockOnHand).Value = 9m;
                Find<TextBox>(stockOnHand).Text = "Breakage";
                Click(stockOnHand, "Set stock");
                Assert.Equal("9.00", Rows(grid).Single()[2]);
            }
            // The count of 9 replaces the 12 spread over both rows rather than adding to it, so
            // the sum reads 9.
            Assert.Equal(9m, onHand(502, 1));
        }

        [Fact]
        public void APurchaseOrderIsSavedUnderTheNextNumberAndPrinted()
        {
            s.R.Sql("INSERT INTO SdAccounts (AccountID, Name, IsActive, IsCreditor) VALUES (72, 'Cellar Wines', 1, 1)");
            SdlCache.Accounts.Add(new AccountsStruct { mAccountID = 72, mName = "Cellar Wines", mIsActive = true });
            using (PurchasedOrders orders = Shown(new PurchasedOrders()))
            {
                choose(orders, 0, 72);
                // grids[0] lists the saved orders and grids[1] holds the lines of the order being
                // made.
                DataGridView[] grids = orders.Controls.OfType<DataGridView>().ToArray();
                ((DataTable)grids[1].DataSource).Rows.Add(502, 12m, 80m, "Red");
                Click(orders, "Save order");
                Assert.Equal(new[] { "PO1", "Cellar Wines" }, Rows(grids[0]).Single().Take(2));
                // 12 units at 80 make the order total of 960.00, shown in the fourth column.
                Assert.Equal("960.00", Rows(grids[0]).Single()[3]);
                Click(orders, "Print");
            }
            // Print writes a file named after the order number into the reports Temp folder;
            // Single fails if there is none or more than one.
            string printed = Support.Word.Text(Directory.GetFiles(s.Reports + "Temp", "PurchaseOrder_PO1_*").Single());
            Assert.Contains("Cellar Wines", printed);
            Assert.Contains("Wine |  | 12.0000 | 125.22 | 960.00", printed);
            Assert.Contains("Total | 960.00", printed);
        }

        [Fact]
        public void APurchaseOrderOfTwoLinesIsTypedIntoTheGridAndSaved()
        {
            s.R.Sql("INSERT INTO SdAccounts (AccountID, Name, IsActive, IsCreditor) VALUES (72, 'Cellar Wines', 1, 1)");
            using (PurchasedOrders orders = Shown(new PurchasedOrders()))
            {
                choose(orders, 0, 72);
                DataGridView grid = orders.Controls.OfType<DataGridView>().ElementAt(1);
                foreach (string[] line in new[] { new[] { "Wine", "12", "170" }, new[] { "Beer", "3", "95" } })
                {
                    // Each line starts in the grid's new row, and then its three cells are edited
                    // in turn; the product cell edits through a combo box, the others as text.
                    grid.CurrentCell = grid.Rows[grid.NewRowIndex].Cells["Product"];
                    for (int c = 0; c < 3; c++)
                    {
                        grid.CurrentCell = grid.CurrentRow.Cells[new[] { "Product", "Units", "Unit price incl. tax" }[c]];
                        grid.BeginEdit(true);
                        if (c == 0) ((ComboBox)grid.EditingControl).SelectedItem = line[0];
                        else grid.EditingControl.Text = line[c];
                    }
                    // EndEdit commits the last cell, so the row reaches the grid's data before the
                    // next line starts.
                    grid.EndEdit();
                }
                Click(orders, "Save order");
                // 12 × 170 + 3 × 95 = 2040 + 285 = 2325.00.
                Assert.Equal("2325.00", Rows(orders.Controls.OfType<DataGridView>().First()).Single()[3]);
            }
            // Ordered by ProductID, Beer (501) comes before Wine (502), hence 3 and then 12.
            Assert.Equal(new object[] { 3m, 12m }, s.R.Column("SELECT UnitsOrdered FROM SdlPurchaseOrderDetail ORDER BY ProductID"));
        }
    }
}
