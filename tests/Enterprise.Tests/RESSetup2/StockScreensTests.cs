using System;
using System.Drawing;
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
    /// <summary>Stock status, stock issue and room status in the RES window, on the SQL Server stand-in.</summary>
    [Collection("RES window")]
    public class StockScreensTests : IClassFixture<SqlServerFixture>, IDisposable
    {
        private readonly ScreenDb mDb;

        public StockScreensTests(ResWindow pWindow, SqlServerFixture pSql)
        {
            mDb = new ScreenDb(pWindow, pSql);
            mDb.Sql("INSERT INTO SdlGoodsOnHand (ProductID,StorageAreaID,BalanceAvail) VALUES (1001,1,5),(1001,2,40)");
        }

        public void Dispose()
        {
            mDb.Dispose();
        }

        [Fact]
        public void StockStatusShowsWhatIsOnHandAgainstTheReorderLevel()
        {
            SulStockStatus form = mDb.Open(new SulStockStatus(-1));
            Assert.Equal(new[] { "Cola|Bar|5.00|10.00|Re-order", "Cola|Store|40.00|10.00|In stock", "Wine||0.00|2.00|Out of stock" }, ScreenDb.Rows(form));

            ScreenDb.Find<CheckBox>(form).Checked = true;
            Assert.Equal(new[] { "Cola|Bar|5.00|10.00|Re-order", "Wine||0.00|2.00|Out of stock" }, ScreenDb.Rows(form));
            ScreenDb.Find<CheckBox>(form).Checked = false;
            ScreenDb.Find<ComboBox>(form).SelectedIndex = 2;
            Assert.Equal(new[] { "Cola|Store|40.00|10.00|In stock", "Wine|Store|0.00|2.00|Out of stock" }, ScreenDb.Rows(form));
            Assert.Equal(new[] { "Wine||0.00|2.00|Out of stock" }, ScreenDb.Rows(mDb.Open(new SulStockStatus(1002))));
        }

        [Fact]
        public void IssuingStockRecordsItAtCostAndLowersWhatIsOnHand()
        {
            mDb.Window.Server.Ops["GetProductCurrentCostPrice"] = a => ((BrameviaProduct)a[0]).ProductID == 1001 && (decimal)a[1] == 3 && (int)a[2] == 1 ? 7.5m : 0m;
            mDb.Window.Server.Ops["UpdateStockOnHand"] = a => mDb.Void("UPDATE SdlGoodsOnHand SET BalanceAvail=BalanceAvail+@Q WHERE ProductID=@P AND StorageAreaID=@A",
                                                                      "@Q", (bool)a[3] ? a[2] : -(decimal)a[2], "@P", a[0], "@A", a[1]);
            StockIssue form = mDb.Open(new StockIssue());
            Assert.Equal(new[] { "Cola|5.00" }, ScreenDb.Rows(form));
            ScreenDb.Find<ComboBox>(form, 1).SelectedIndex = 0;
            ScreenDb.Find<NumericUpDown>(form).Value = 3;
            ScreenDb.Find<ComboBox>(form, 2).Text = "Staff meal";

            ScreenDb.Press(form, "Issue", 1001);
            Assert.Equal(new[] { "1001|3.00|7.50|1" }, mDb.Rows("SELECT ProductID,Quantity,CostPrice,StorageAreaID FROM SdlIssuedStock"));
            Assert.Equal("Issued 3 x Cola from Bar to Anna Botha: Staff meal", mDb.Activities.Single());
            Assert.Equal(new[] { "Cola|2.00" }, ScreenDb.Rows(form));

            ScreenDb.Find<NumericUpDown>(form).Value = 3;
            ScreenDb.Press(form, "Issue", 1001);
            Assert.Equal("There are only 2 of Cola on hand.", ScreenDb.Message(form));
            Assert.Single(mDb.Rows("SELECT ProductID FROM SdlIssuedStock"));
        }

        [Fact]
        public void RoomStatusIsShownInItsColoursAndSetOnTheSelectedRooms()
        {
            mDb.Sql("INSERT INTO GarletorProductStatuses (ProductStatusID,IsActive,Code,Description,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB) VALUES"
                    + " (1,1,'CL','Clean',0,0,0,200,255,200),(2,1,'DI','Dirty',255,255,255,200,0,0),(3,0,'OO','Out of order',0,0,0,0,0,0)");
            mDb.Sql("INSERT INTO GarletorProducts (ProductID,Name,ProductStatusID) VALUES (11,'101',2),(12,'102',NULL),(13,'103',NULL),(21,'Suite 1',NULL)");
            SuhProductStatuses form = mDb.Open(new SuhProductStatuses(11));
            Assert.Equal(new[] { "101|Standard|DI|Dirty" }, ScreenDb.Rows(form));
            Assert.Equal(Color.FromArgb(200, 0, 0), ScreenDb.Find<ListView>(form).Items[0].BackColor);
            Assert.Equal(new[] { "CL - Clean", "DI - Dirty" }, ScreenDb.Find<ComboBox>(form).Items.Cast<string>());

            ScreenDb.Find<ComboBox>(form).SelectedIndex = 0;
            ScreenDb.Press(form, "Set status", 11);
            Assert.Equal(new[] { "101|Standard|CL|Clean" }, ScreenDb.Rows(form));
            Assert.Equal(new[] { "11|1" }, mDb.Rows("SELECT ProductID,ProductStatusID FROM GarletorProducts WHERE ProductStatusID IS NOT NULL"));

            form = mDb.Open(new SuhProductStatuses(-1));
            Assert.Equal(new[] { "101|Standard|CL|Clean", "102|Standard||", "103|Standard||", "Suite 1|Suite||" }, ScreenDb.Rows(form));
        }
    }
}
