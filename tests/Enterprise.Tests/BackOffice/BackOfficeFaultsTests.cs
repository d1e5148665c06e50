// Issues 31 and 25: recipes edited, tips paid, month end, the analysis by product, backup and restore.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using Xunit;
using static Enterprise.Tests.RESSetup2.ScreenDb;

namespace Enterprise.Tests.BackOffice
{
    public class BackOfficeFaultsTests : IClassFixture<ServerFixture>, IDisposable
    {
        readonly ILordaliaServer s;
        readonly DateTime day = DateTime.Today.AddDays(-DateTime.Today.Day);

        public BackOfficeFaultsTests(ServerFixture f)
        {
            s = f.Server;
            if (s.CountRows("SdUsers", "") == 0)
                f.Sql("INSERT INTO SdUsers (UserID,Firstname,LoginName,IsActive) VALUES (1,'Ann','ann',1)",
                    "INSERT INTO SdlExpenseTypes (ExpenseTypeID,Name) VALUES (17,'Tips cash'),(18,'Tips card')",
                    "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,CostPrice,IsRecipe,StockItem) VALUES (40,'Flour',2,1,10,0,1),(41,'Egg',2,1,2,0,1),(46,'Cake',2,1,0,1,0),(1001,'Cola',1,1,8,0,1)");
            s.LoadCache();
            SdlDB.Active = true;
            new SdlCache(true);
            SdlCache.ActiveUser = SdlCache.GetUserFromUserID(1);
        }

        public void Dispose() { SdlDB.Active = false; }

        static T c<T>(Form f, string n) { return (T)(object)f.Controls.Find(n, true)[0]; }

        object v(string sql) { return s.GetDataSet1(sql).Tables[0].Rows[0][0]; }

        [Fact]
        public void RecipeIngredientsAreAddedAndCosted()
        {
            s.SaveRecipeNew(46, 30, new[] { new RecipeProductDetails { ProductId = 40, Qty = 3, CostPrice = 30 } }.ToList());
            var f = Open(new SulUtils.EditRecipes(46, "Cake"));
            var tree = c<TreeView>(f, "ProductsTreeView");
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Egg");
            c<TextBox>(f, "QtyTextBox").Text = "4";
            c<TextBox>(f, "CostPriceTextBox").Text = "2";
            Click(f, "Add >>");
            Assert.True(f.Visible);
            Assert.Equal("38.00", c<TextBox>(f, "TotalCostTextBox").Text);
            f.Close();
        }

        [Fact]
        public void TipIsPaidToStaff()
        {
            s.SetDataSet1("INSERT INTO SdTransactions (TransactionID,UserID,Tip_UserID,Amount,TipPaid) VALUES (900,1,1,30,0)");
            var f = Open(new SuAccounting.SuhTipTrans(900));
            var types = c<ComboBox>(f, "TipPaymentTypeComboBox");
            Assert.True(types.ItemHeight >= TextRenderer.MeasureText("Tips", types.Font).Height);
            types.SelectedItem = "Tips card";
            Click(f, "Pay Gratuity to Staff");
            Assert.Equal("-30.00 18 900", string.Join(" ", s.GetDataSet1("SELECT Amount,ExpenseTypeID,TipPaid_TransactionID FROM SdTransactions WHERE TipPaid_TransactionID=900").Tables[0].Rows[0].ItemArray));
            f.Close();
        }

        [Fact]
        public void MonthEndWaitsForTipsAndClosesOnce()
        {
            s.SetDataSet1("INSERT INTO SdTransactions (TransactionID,Tip_UserID,ExpenseTypeID,Amount,TipPaid,DateEffective) VALUES (901,1,27,5,0,'" + day.ToString("yyyy-MM-dd") + "')");
            var f = Open(new SuReports.SuhMonthEndAnalysis());
            using (var d = new Dialogs()) { Click(f, "Close month"); Assert.Contains("gratuities", d.Texts.Single()); }
            s.SetDataSet1("UPDATE SdTransactions SET TipPaid=1");
            Click(f, "Close month");
            Click(f, "Close month");
            Assert.Equal(1, s.CountRows("SdlMonthEnds", ""));
            Assert.Equal(v("SELECT MonthEndID FROM SdlMonthEnds"), v("SELECT MonthEndID FROM SdTransactions WHERE TransactionID=901"));
            f.Close();
        }

        [Fact]
        public void AnalysisListsTheProduct()
        {
            string old = SdlDB.DefaultReportsPath, dir = SdlDB.DefaultReportsPath = Path.GetTempPath() + Guid.NewGuid() + "/";
            Directory.CreateDirectory(dir + "Custom/Temp");
            s.SetDataSet1("INSERT INTO SdClosingStock (DayEndID,ProductID,UnitsAvailable) VALUES (8,1001,20),(9,1001,17)");
            s.SetDataSet1("INSERT INTO SdTransactions (ProductID,Quantity,Amount,SalesReconID,StorageAreaID,StockUpdated) VALUES (1001,3,75,9,1,'1')");
            new SalesStockAnalysis(SalesStockAnalysis.reportType.Product, new SalesStockAnalysis.StockAnalysisDayEndDetails { FirstSalesReconID = 9, LastSalesReconID = 9, PreviousSalesReconID = 8, StartDate = day, EndDate = DateTime.Now });
            SdlDB.DefaultReportsPath = old;
            var row = new ClosedXML.Excel.XLWorkbook(Directory.GetFiles(dir + "Custom/Temp")[0]).Worksheet(1).RowsUsed().Single(r => r.Cell(1).GetString() == "Cola");
            // Opening, closing and adjusted stock, average cost and selling price (75 for 3).
            Assert.Equal("20 x Units|17 x Units|17 x Units|0|25", string.Join("|", row.Cells(4, 8).Select(x => x.GetString())));
        }

        [Fact]
        public void RestoreBringsBackABackedUpRow()
        {
            Assert.True(SdlDB.DataBaseBackupLocal(1));
            s.SetDataSet1("DELETE FROM SdlProducts WHERE ProductID=41");
            FileInfo file = s.GetBackups(1).First();
            bool restart;
            s.RestoreDatabase(out restart, file.Name, false);
            file.Delete();
            Assert.Equal(1, s.CountRows("SdlProducts", "WHERE ProductID=41"));
        }
    }
}
