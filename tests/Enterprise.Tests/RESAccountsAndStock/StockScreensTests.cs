/*
 * Tests the stock status, stock issue and room status screens against two storage areas and two
 * stock products with on-hand balances. The constructor deletes products above 1000 before
 * inserting its own, reloads the server cache, and replaces the client cache's product and storage
 * area lists, which these screens read. Dispose deletes the products again and reloads the server
 * cache.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.RES;
using JalvaVel;
using SulUtils;
using Xunit;

namespace Enterprise.Tests.RESAccountsAndStock
{
    /// <summary>
    /// Stock status, stock issue and room status in the RES window on LordaliaServer: storage areas Bar (1) and Store (2),
    /// stock products Cola (1001, re-order at 10, cost 2.50) and Wine (1002, at 2); 5 Cola in the Bar and 40 in the Store.
    /// </summary>
    [Collection("RES window")]
    public class StockScreensTests : IDisposable
    {
        private readonly ScreenDb mDb;

        public StockScreensTests(ResWindow pWindow)
        {
            mDb = new ScreenDb(pWindow);
            // Products above 1000 are deleted first, so rows left from an earlier test cannot
            // clash with the IDs inserted here.
            mDb.Res.Db.Sql("DELETE FROM SdlProducts WHERE ProductID>1000;INSERT INTO SdlStorageAreas (AreaID,Name,IsActive) VALUES (1,'Bar',1),(2,'Store',1);"
                + "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,StockItem,ReOrderLevel,CostPrice) VALUES (1001,'Cola',2,1,'1',10,2.5),(1002,'Wine',2,1,'1',2,0);"
                + "INSERT INTO SdlGoodsOnHand (ProductID,StorageAreaID,BalanceAvail) VALUES (1001,1,5),(1001,2,40)");
            mDb.Res.S.LoadCache();
            // The server cache reload does not refill the client lists, so they are loaded
            // explicitly.
            SdlCache.Products = mDb.Res.S.LoadAllProducts();
            SdlCache.StorageAreas = mDb.Res.S.LoadAllStorageAreas();
        }

        public void Dispose()
        {
            mDb.Res.Db.Sql("DELETE FROM SdlProducts WHERE ProductID>1000");
            mDb.Res.S.LoadCache();
            mDb.Dispose();
        }

        [Fact]
        public void StockStatusShowsWhatIsOnHandAgainstTheReorderLevel()
        {
            SulStockStatus form = ScreenDb.Open(new SulStockStatus(-1));
            // 5 Cola in the Bar is below the re-order level of 10, 40 in the Store is in stock,
            // and Wine has no balance row, so its area is blank and it shows 0 on hand. Ticking
            // the box keeps only the rows that need stock.
            Assert.Equal(new[] { "Cola|Bar|5.00|10.00|Re-order", "Cola|Store|40.00|10.00|In stock", "Wine||0.00|2.00|Out of stock" }, ScreenDb.Rows(form));
            ScreenDb.Find<CheckBox>(form).Checked = true;
            Assert.Equal(new[] { "Cola|Bar|5.00|10.00|Re-order", "Wine||0.00|2.00|Out of stock" }, ScreenDb.Rows(form));
        }

        [Fact]
        public void IssuingStockRecordsItAtUnitCostAndLowersWhatIsOnHand()
        {
            StockIssue form = ScreenDb.Open(new StockIssue());
            Assert.Equal(new[] { "Cola|5.00" }, ScreenDb.Rows(form));
            ScreenDb.Find<ComboBox>(form, 1).SelectedIndex = 0;
            ScreenDb.Find<NumericUpDown>(form).Value = 3;
            ScreenDb.Find<ComboBox>(form, 2).Text = "Staff meal";

            // Issues 3 Cola at its cost price of 2.50 from area 1, which leaves 5 - 3 = 2 on hand.
            ScreenDb.Press(form, "Issue", 1001);
            Assert.Equal(new[] { "1001|3.00|2.50|1" }, mDb.Rows("SELECT ProductID,Quantity,CostPrice,StorageAreaID FROM SdlIssuedStock"));
            Assert.Equal(new[] { "Issued 3 x Cola from Bar to Anna Botha: Staff meal" }, mDb.Res.Column("SELECT Description FROM SdlActivityLog"));
            Assert.Equal(new[] { "Cola|2.00" }, ScreenDb.Rows(form));

            ScreenDb.Find<NumericUpDown>(form).Value = 3;
            ScreenDb.Press(form, "Issue", 1001);
            // Asking for 3 more than the 2 on hand is refused with a message.
            Assert.Equal("There are only 2 of Cola on hand.", ScreenDb.Message(form));
        }

        [Fact]
        public void RoomStatusIsShownInItsColoursAndSetOnTheSelectedRooms()
        {
            // Status 3 is inactive, so it is left out of the combo box. The CASE has no ELSE, so
            // every product except 11 gets a NULL status.
            mDb.Res.Db.Sql("INSERT INTO GarletorProductStatuses (ProductStatusID,IsActive,Code,Description,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB) VALUES"
                + " (1,1,'CL','Clean',0,0,0,200,255,200),(2,1,'DI','Dirty',255,255,255,200,0,0),(3,0,'OO','Out of order',0,0,0,0,0,0);"
                + "UPDATE SdlProducts SET ProductStatusID=CASE WHEN ProductID=11 THEN 2 END");
            SuhProductStatuses form = ScreenDb.Open(new SuhProductStatuses(11));
            Assert.Equal(new[] { "101|Standard|DI|Dirty" }, ScreenDb.Rows(form));
            // The row's back colour comes from Dirty's ColBack values.
            Assert.Equal(Color.FromArgb(200, 0, 0), ScreenDb.Find<ListView>(form).Items[0].BackColor);
            Assert.Equal(new[] { "CL - Clean", "DI - Dirty" }, ScreenDb.Find<ComboBox>(form).Items.Cast<string>());

            ScreenDb.Find<ComboBox>(form).SelectedIndex = 0;
            ScreenDb.Press(form, "Set status", 11);
            Assert.Equal(new[] { "11|1" }, mDb.Rows("SELECT ProductID,ProductStatusID FROM SdlProducts WHERE ProductStatusID>0"));
            // Opening with -1 lists every room, while 11 listed only room 101; only 101 has a
            // status now.
            Assert.Equal(new[] { "101|Standard|CL|Clean", "102|Standard||", "103|Standard||", "Suite 1|Suite||" }, ScreenDb.Rows(ScreenDb.Open(new SuhProductStatuses(-1))));
        }
    }
}
