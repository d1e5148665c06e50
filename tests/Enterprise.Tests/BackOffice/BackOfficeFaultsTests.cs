/*
 * Back-office tests that drive the suite's own forms and reports against the test database. Each
 * test seeds rows with SQL, then works a form through its named controls and handlers the way a
 * user would. It then checks a control's text, a row count or a row of the exported workbook.
 * Tests that add rows other tests could see delete them in a finally block, so later tests find
 * the data as before whether the asserts pass or not.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Transactions;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using Xunit;

namespace Enterprise.Tests.BackOffice
{
    public partial class BackOfficeTests
    {
        [Fact]
        public void RecipeIsCostedInEditor()
        {
            // Recipe 47 is saved with one line of cost 28 before the editor opens, so the total
            // below counts that line as well as the one added here.
            s.SaveRecipeNew(47, 28, new[] { new RecipeProductDetails { ProductId = 20, Qty = 2, CostPrice = 28 } }.ToList());
            var e = new SulUtils.EditRecipes(47, "");
            e.Show();
            var t = field<TreeView>(e, "ProductsTreeView");
            t.SelectedNode = t.Nodes.Cast<TreeNode>().Single(n => n.Text == "Salt");
            field<TextBox>(e, "QtyTextBox").Text = "3";
            field<TextBox>(e, "CostPriceTextBox").Text = "2";
            click(e, "AddButton_Click");
            Assert.True(e.Visible);
            // 34.00 is the saved 28 plus the added Salt line, quantity 3 at cost 2 (3 × 2 = 6);
            // the editor must still be open after the add.
            Assert.Equal("34.00", field<TextBox>(e, "TotalCostTextBox").Text);
        }

        [Fact]
        public void TipIsPaidToStaff()
        {
            sql("INSERT INTO SdlExpenseTypes (ExpenseTypeID,Name) VALUES (18,'EFT'); INSERT INTO SdTransactions (TransactionID,Tip_UserID,Amount,TipPaid) VALUES (900,1,30,0)");
            // The cache is created after the insert, so it is built from rows that include the EFT
            // expense type.
            new SdlCache(true);
            var w = new SuAccounting.SuhTipTrans(900);
            var p = field<ComboBox>(w, "TipPaymentTypeComboBox");
            // Items must be drawn taller than the font, so the payment types are readable in the
            // list.
            Assert.True(p.ItemHeight > p.Font.Height);
            p.SelectedIndex = 0;
            click(w, "buttonPayStaff_Click");
            // Paying the tip writes a transaction that points back to tip 900 through
            // TipPaid_TransactionID.
            Assert.Equal(1, s.CountRows("SdTransactions", "WHERE TipPaid_TransactionID=900"));
        }

        [Fact]
        public void TipWithNoPaidFlagIsStillOwed()
        {
            // TipPaid is NULL rather than 0; the window must still treat the tip as unpaid.
            sql("INSERT INTO SdTransactions (TransactionID,Tip_UserID,Amount,TipPaid) VALUES (901,1,20,NULL)");
            using (var w = new SuAccounting.SuhTipTrans(901))
            {
                Assert.Single(field<ListView>(w, "DetailsListView").Items);
                Assert.True(field<Button>(w, "buttonPayStaff").Enabled);
            }
        }

        [Fact]
        public void MonthEndWaitsForTips()
        {
            // RES makes its channel on the thread that later opens BelraBex's own connections: no transaction is left there for them to join.
            Uri address = field<ServiceHost>(f, "host").Description.Endpoints[0].Address.Uri;
            SdlDB.CreateChannelFactory(address.Authority + address.AbsolutePath);
            Assert.Null(Transaction.Current);
            // today.AddDays(-today.Day) is the last day of the previous month (on the 15th it
            // steps back 15 days), so the unpaid tip falls in the month being closed.
            sql("INSERT INTO SdTransactions (ExpenseTypeID,TipPaid,DateEffective) VALUES (27,0,@0)", today.AddDays(-today.Day));
            var m = new SuReports.SuhMonthEndAnalysis();
            // The first close is refused with a message about gratuities, because one tip is still
            // unpaid.
            using (var d = new Dialogs()) { click(m, "CloseMonthButton_Click"); Assert.Contains("gratuities", d.Texts.Single()); }
            sql("UPDATE SdTransactions SET TipPaid=1");
            click(m, "CloseMonthButton_Click");
            // Closing twice after the tips are paid must still leave only one month-end row for
            // the user, checked below.
            click(m, "CloseMonthButton_Click");
            // Disposed here: its message box is owned by it, and a finalizer laying it out at exit ends the runner.
            m.Dispose();
            Assert.Equal(1, s.CountRows("SdlMonthEnds", "WHERE UserID=1"));
        }

        [Fact]
        public void AnalysisListsTheProduct()
        {
            sql("INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsRecipe,StockItem) VALUES (1001,'Soda',1,0,1); INSERT INTO SdClosingStock (DayEndID,ProductID,UnitsAvailable) VALUES (9,1001,17); INSERT INTO SdTransactions (ProductID,Quantity,Amount,SalesReconID,StorageAreaID,StockUpdated) VALUES (1001,3,75,9,1,'1')");
            new SdlCache(true);
            new SalesStockAnalysis(SalesStockAnalysis.reportType.Product, new SalesStockAnalysis.StockAnalysisDayEndDetails { FirstSalesReconID = 9, LastSalesReconID = 9, StartDate = today, EndDate = today });
            var r = workbook("*By Product").RowsUsed().Single(x => x.Cell(1).GetString() == "Soda");
            // Cells 5 to 8 of the Soda row: 17 units in closing stock shown twice, 0, and 25,
            // which is the amount of 75 divided by the 3 units sold.
            Assert.Equal("17 x Units|17 x Units|0|25", string.Join("|", r.Cells(5, 8).Select(c => c.GetString())));
        }

        [Fact]
        public void AnalysisCostsProductsAfterOneNotTakenOffStock()
        {
            // Tonic's sale is marked StockUpdated '0' and is listed before Lime; the issue of Lime
            // falls 30 minutes into the day, inside the one-hour range below.
            sql("INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsRecipe,StockItem) VALUES (1002,'Tonic',1,0,1),(1003,'Lime',1,0,1); INSERT INTO SdTransactions (ProductID,Quantity,Amount,SalesReconID,StorageAreaID,StockUpdated) VALUES (1002,2,40,9,1,'0');" +
                "INSERT INTO SdClosingStock (DayEndID,ProductID,UnitsAvailable,CostPrice) VALUES (9,1003,5,4); INSERT INTO SdlIssuedStock (ProductID,Quantity,DateIssued,StorageAreaID) VALUES (1003,1,@0,1)", today.AddMinutes(30));
            try
            {
                new SdlCache(true);
                new SalesStockAnalysis(SalesStockAnalysis.reportType.Product, new SalesStockAnalysis.StockAnalysisDayEndDetails { FirstSalesReconID = 9, LastSalesReconID = 9, StartDate = today, EndDate = today.AddHours(1) });
                var r = workbook("*By Product").RowsUsed().Single(x => x.Cell(1).GetString() == "Lime");
                // Lime keeps its unit cost of 4 in cell 7, and cell 10 holds 20, which is the 5
                // units in closing stock × 4.
                Assert.Equal(new[] { 4m, 20m }, new[] { r.Cell(7).GetValue<decimal>(), r.Cell(10).GetValue<decimal>() });
            }
            finally
            {
                sql("DELETE FROM SdlProducts WHERE ProductID IN (1002,1003); DELETE FROM SdTransactions WHERE ProductID=1002; DELETE FROM SdClosingStock WHERE ProductID=1003; DELETE FROM SdlIssuedStock WHERE ProductID=1003");
            }
        }

        [Fact]
        public void DecimalCheckRefusesLettersWithoutADot()
        {
            var box = new TextBox { Text = "12a" };
            bool okay = true;
            // Letters with no decimal point make the check fail.
            new SulValidate().IsDouble(box, ref okay);
            Assert.False(okay);
            box.Text = "12 ";
            new SulValidate().IsDouble(box, ref okay);
            // The same flag is set back to true once the text is a number: trailing spaces are
            // accepted and the text is rewritten with two decimals.
            Assert.True(okay);
            Assert.Equal("12.00", box.Text);
        }

        [Fact]
        public void AnalysisCostsAnIngredientUsedInRecipesAtItsUnitCost()
        {
            // Toast is a recipe of one Bread each; four Toasts sold for 80 are recorded with Bread
            // at cost 4.
            sql("INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsRecipe,StockItem,MeasurementTypeId) VALUES (1010,'Toast',1,1,0,0),(1011,'Bread',1,0,1,0);" +
                "INSERT INTO SdlRecipeProductsQty (RecipeID,ProductID,Quantity,AppliedDate,IsActive) VALUES (1010,1011,1,@0,1); INSERT INTO SdClosingStock (DayEndID,ProductID,UnitsAvailable,CostPrice) VALUES (9,1011,10,4);" +
                "INSERT INTO SdTransactions (TransactionID,ProductID,Quantity,Amount,SalesReconID,StorageAreaID,StockUpdated,DateCreated) VALUES (950,1010,4,80,9,1,'0',@1);" +
                "INSERT INTO SxTransactionRecipeProducts (TransactionID,RecipeID,ProductID,CostPrice,QuantitySold) VALUES (950,1010,1011,4,1)", today.AddDays(-1), today);
            try
            {
                new SdlCache(true);
                new SalesStockAnalysis(SalesStockAnalysis.reportType.Product, new SalesStockAnalysis.StockAnalysisDayEndDetails { FirstSalesReconID = 9, LastSalesReconID = 9, StartDate = today, EndDate = today });
                var r = workbook("*By Product").RowsUsed().Single(x => x.Cell(1).GetString() == "Bread");
                // Bread is costed at its own unit cost of 4, not at Toast's price of 80 / 4 = 20.
                Assert.Equal(4m, r.Cell(7).GetValue<decimal>());
            }
            finally
            {
                sql("DELETE FROM SdlProducts WHERE ProductID IN (1010,1011); DELETE FROM SdlRecipeProductsQty WHERE RecipeID=1010; DELETE FROM SdClosingStock WHERE ProductID=1011; DELETE FROM SdTransactions WHERE TransactionID=950; DELETE FROM SxTransactionRecipeProducts WHERE TransactionID=950");
            }
        }

        [Fact]
        public void RestoreUndoesADelete()
        {
            // The backup is taken before product 41 is deleted, so restoring it must bring the row
            // back.
            SdlDB.DataBaseBackupLocal(1);
            sql("DELETE FROM SdlProducts WHERE ProductID=41");
            // The restore window closed with nothing chosen restores nothing; the newest backup chosen is restored.
            Func<string, bool> restore = pButton =>
            {
                bool restart;
                using (new Dialogs(DialogResult.Yes, f =>
                {
                    // Only the backup dialog is handled; every other dialog is answered Yes.
                    if (!(f is SulBackupDiag)) return;
                    ListViewItem newest = field<ListView>(f, "BackupListView").Items[0];
                    // The newest backup is selected only for the restore button; closing leaves
                    // nothing chosen.
                    newest.Selected = newest.Focused = pButton == "RestoreButton_Click";
                    click(f, pButton);
                }))
                    SdlDB.DataBaseRestore(1, out restart);
                return restart;
            };
            // Closing without a choice restores nothing and asks for no restart, so the deleted
            // row stays gone.
            Assert.False(restore("CloseButton_Click"));
            Assert.Equal(0, s.CountRows("SdlProducts", "WHERE ProductID=41"));
            Assert.True(restore("RestoreButton_Click"));
            // The restored backup is deleted, so the backup list is left as it was before the
            // test.
            s.GetBackups(1).First().Delete();
            Assert.Equal(1, s.CountRows("SdlProducts", "WHERE ProductID=41"));
        }

        [Fact]
        public void TwoTerminalsAddedInOneSessionAreBothKept()
        {
            sql("INSERT INTO SdlPOSRevenueCentres (POSRevenueID,Name,IsActive) VALUES (5,'Bar',1)");
            s.LoadCache();
            new SdlCache(true);
            try
            {
                // Both terminals are saved from the one open form; each save must add its own row
                // instead of overwriting the first.
                using (var form = new SuhTerminalsForm())
                    foreach (string no in new[] { "T8", "T9" })
                    {
                        field<TextBox>(form, "NameTextBox").Text = "Till " + no;
                        field<TextBox>(form, "NumberTextBox").Text = no;
                        click(form, "SaveButton_Click");
                    }
                Assert.Equal(new object[] { "Till T8", "Till T9" }, s.GetDataSet1("SELECT TerminalName FROM SdPosTerminals WHERE TerminalNo IN ('T8','T9') ORDER BY TerminalNo").Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
            }
            finally
            {
                sql("DELETE FROM SdPosTerminals WHERE TerminalNo IN ('T8','T9');DELETE FROM SdlPOSRevenueCentres WHERE POSRevenueID=5");
            }
        }

        [Fact]
        public void CashUpNumbersGivenOnOpeningAreNew()
        {
            // The numbered row already holds cash-up number 1, and the unnumbered row is dated two
            // years back.
            sql("INSERT INTO SdTransactions (UserID,ProductID,Amount,Quantity,CashUpNumber,DateCashedUp,Comments) VALUES (1,40,25,1,1,@0,'numbered'),(1,40,25,1,NULL,@1,'unnumbered')", today.AddYears(-2), today.AddYears(-2).AddHours(1));
            try
            {
                new SuhCashUp(1).Dispose();
                object number = value("SELECT CashUpNumber FROM SdTransactions WHERE Comments='unnumbered'");
                // Exactly one row holds the new number; had the existing number 1 been reused, the
                // count would be 2.
                Assert.Equal(1, s.CountRows("SdTransactions", "WHERE CashUpNumber=" + number));
            }
            finally
            {
                sql("DELETE FROM SdTransactions WHERE Comments IN ('numbered','unnumbered')");
            }
        }

        [Fact]
        public void ProductSelectClosedWithoutAddReturnsNothing()
        {
            using (var select = new SulProductSelect(new System.Collections.Generic.List<int>(), false, true, true, -1))
            {
                select.Show();
                field<ListView>(select, "ProductListView").Items[0].Checked = true;
                // An item is checked but the form is closed without Add, so the selection stays
                // null.
                select.Close();
                Assert.Null(select.SelectedIDs);
            }
        }

        [Fact]
        public void CashOnHandTotalsSkipACountWithoutDenomination()
        {
            // The table is emptied and left with two denominations, 10 and 20, so the grid's rows
            // are known.
            sql("DELETE FROM SdlCashDenominations; INSERT INTO SdlCashDenominations (CashDenominationType,Value,IsActive) VALUES (2,10,1),(2,20,1)");
            try
            {
                using (var cash = new SulCashOnHand("Ann"))
                {
                    DataGridView grid = field<DataGridView>(cash, "dataGridViewCashOnHand");
                    grid.Rows[0].Cells[1].Value = "3";
                    grid.Rows[0].Cells[3].Value = "2";
                    grid.Rows[1].Cells[3].Value = "1";
                    // Row 2's totals: the 3 entered in column 1 has no denomination and counts
                    // 0.00, while column 3 gives 2 × 10 + 1 × 20 = 40.00.
                    Assert.Equal(new object[] { "0.00", "40.00" }, new[] { grid.Rows[2].Cells[1].Value, grid.Rows[2].Cells[3].Value });
                }
            }
            finally
            {
                sql("DELETE FROM SdlCashDenominations");
            }
        }
    }
}
