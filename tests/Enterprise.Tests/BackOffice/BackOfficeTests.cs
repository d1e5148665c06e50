// The rules behind the back-office forms (004, 033), run through the forms' own code against an in-test
// server whose SQL goes to the SQL Server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using SulUtils;
using Xunit;
using static Enterprise.Tests.BackOffice.BackOfficeServer;

namespace Enterprise.Tests.BackOffice
{
    public class BackOfficeTests : IClassFixture<BackOfficeDatabase>, IDisposable
    {
        readonly BackOfficeServer s;
        readonly BackOfficeDatabase db;
        readonly DateTime today = DateTime.Today.AddHours(10);

        public BackOfficeTests(BackOfficeDatabase pDb)
        {
            db = pDb;
            s = new BackOfficeServer(pDb);
            SdlCache.ProductTypes = new List<BrameviaProductType> { new BrameviaProductType { ProductTypeID = 1001, Name = "Beverages", IsActive = true, ProductTypeType = ProductTypeTypes.cPTypeProduct } };
            SdlCache.Products = new List<BrameviaProduct> {
                Product(10, "Cola", p => { p.IsStockItem = true; p.Price = 25; }),
                Product(11, "Corkage", p => p.Price = 50),
                Product(20, "Red Wine", p => { p.IsStockItem = true; p.MeasurementTypeID = 2; p.SalesQuantity = 1000; p.SmallUnitsProductID = 21; }),
                Product(21, "Wine Glass", p => { p.IsSmallProduct = true; p.MasterProductID = 20; p.MeasurementTypeID = 2; p.SalesQuantity = 250; }),
                Product(22, "Beef Patty", p => p.IsStockItem = true),
                Product(23, "Salt", p => p.IsStockItem = true),
                Product(30, "Burger", p => { p.IsRecipe = true; p.Price = 95; p.IsTaxable = true; }),
                Product(31, "Sauce", p => p.IsRecipe = true) };
        }

        public void Dispose() { s.Dispose(); }

        static T field<T>(object pObject, string pName)
        {
            return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        static void click(object pForm, string pHandler)
        {
            pForm.GetType().GetMethod(pHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pForm, new object[] { null, EventArgs.Empty });
        }

        IXLWorksheet workbook(string pPrefix)
        {
            string file = Directory.GetFiles(s.Server.Reports + "Custom/Temp", pPrefix + "_*.xlsx").Single();
            return new XLWorkbook(file).Worksheet(1);
        }

        [Fact]
        public void CashUpTotalsEachPaymentTypeApart()
        {
            db.Exec("SET IDENTITY_INSERT SdlPaymentTypes ON; INSERT INTO SdlPaymentTypes (PaymentTypeID, Name, IsActive) VALUES (1,'Cash',1),(2,'Card',1),(3,'Voucher',1),(4,'EFT',1),(20,'Payout',1)");
            db.Exec("INSERT INTO SdTransactions (UserID, ProductID, Amount, Quantity, CashUpNumber, DateCashedUp) VALUES (1,10,300,12,11,@0)", today);
            foreach (var pay in new[] { new object[] { 1, -100m }, new object[] { 2, -150m }, new object[] { 4, -40m }, new object[] { 3, -10m }, new object[] { 20, 20m } })
                db.Exec("INSERT INTO SdTransactions (UserID, PaymentTypeID, Amount, CashUpNumber, DateCashedUp) VALUES (1,@0,@1,11,@2)", pay[0], pay[1], today);
            s.App(ShAppTypes.POS);

            SuhCashUp.Totals totals;
            new SuhCashUp(1, new BrameviaTerminal()).SummaryReportForPOS(1, 11, true, out totals);

            Assert.Equal(new[] { 300m, -100m, -150m, -40m, -10m, 20m, 20m },
                         new[] { totals.TotalSales, totals.TotalCash, totals.TotalCreditCard, totals.TotalBankTransfer, totals.TotalOtherPayments, totals.TotalPayOuts, totals.Total });
            // The management screen sorts the same cash-up the same way: sales, postings, expenses,
            // revenue, cash, card, transfer, other, payouts, gratuities, balance, commissions.
            Assert.Equal(new[] { 300m, 0, 0, 300m, -100m, -150m, -40m, -10m, 20m, 0, 20m, 0 }, SuhCashUpManagement.CashUpFigures(11));
            ListViewItem day = field<ListView>(new SuhCashUpManagement(), "CashUpListView").Items.Cast<ListViewItem>().Single();
            Assert.Equal(new[] { today.ToString("dd/MM/yyyy"), "1" }, new[] { day.Text, day.SubItems[1].Text });
        }

        [Fact]
        public void StockTakeVarianceIsCostedAndAnAdjustmentRecordsTheNewCount()
        {
            db.Exec("INSERT INTO SdlStockSchedule (ScheduleID, IsActive, StorageAreaID, ScheduledDateTime, IsCompleted) VALUES (5,1,1,@0,0)", today);
            db.Exec("INSERT INTO SdlStockTake (ProductID, ScheduleID, StorageAreaID, BalanceAvailable, UnitsRecorded, StockTakeDateTime, CostPrice) VALUES (10,5,1,24,20,@0,8)", today);
            s.Answers["GetProductCurrentCostPrice"] = a => 8m;

            var variance = new StockTakeVariance(5, 1);
            ListViewItem cola = field<ListView>(variance, "VarianceListView").Items[0];
            Assert.Equal(new[] { "24 x Units", "20 x Units", "-4 x Units" }, new[] { cola.SubItems[3].Text, cola.SubItems[5].Text, cola.SubItems[7].Text });
            Assert.Equal("-32.00", cola.SubItems[cola.SubItems.Count - 1].Text);

            var adjust = new StockTakeAdjustVariance(field<ListView>(variance, "VarianceListView").Items, 5, 1);
            DataGridViewRow row = field<DataGridView>(adjust, "DataGridView").Rows[0];
            row.Cells[field<DataGridViewColumn>(adjust, "hdrUnitsRecorded").Index].Value = 22m;
            Assert.StartsWith("-2", (string)row.Cells[field<DataGridViewColumn>(adjust, "hdrVariance").Index].Value);
            using (new Dialogs(DialogResult.Yes)) click(adjust, "CompleteButton_Click");
            Assert.Equal(22m, db.Query("SELECT UnitsRecorded FROM SdlStockTake WHERE ScheduleID=5").Tables[0].Rows[0][0]);
        }

        [Fact]
        public void RecipesAreCostedFromLastPricesSmallerUnitsAndNestedRecipes()
        {
            var sauce = new RecipeStruct { RecipeID = 31, Name = "Sauce", Products = new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = 23, Qty = 3, Units = 3 } } };
            var burger = new RecipeStruct { RecipeID = 30, Name = "Burger", Products = new List<RecipeProductDetails> {
                new RecipeProductDetails { ProductId = 22, Qty = 2, Units = 2 }, new RecipeProductDetails { ProductId = 21, Qty = 250, Units = 1 }, new RecipeProductDetails { ProductId = 31, Qty = 1, Units = 1, IsRecipe = true } } };
            foreach (var r in new[] { sauce, burger }) r.CostPriceDate = today;
            var prices = new Dictionary<int, decimal> { { 22, 14m }, { 20, 120m }, { 23, 2m } };
            List<RecipeStruct> saved = null;
            s.Answers["LoadRecipes"] = a => new List<RecipeStruct> { burger, sauce };
            s.Answers["GetProductLastPrice"] = a => prices[(int)a[0]];
            s.Answers["SaveAllRecipes"] = a => { saved = (List<RecipeStruct>)a[0]; return null; };

            using (new Dialogs(DialogResult.Yes)) click(new ManageRecipes(), "ReCalcAll_Button_Click");

            // Two patties at 14, a glass that is a quarter of a 120 bottle, and the sauce's three salts at 2.
            Assert.Equal(new[] { 28m, 30m, 6m }, saved[0].Products.Select(p => p.CostPrice));
            Assert.Equal(new[] { 64m, 6m }, saved.Select(r => r.CostPrice));
            SdlCache.Taxes = new List<TaxInfo> { new TaxInfo { mTaxID = 1, mPercentage = 15 } };
            s.Answers["GetProductTaxID"] = a => 1;
            SdlCache.CalculationType costing = SuhRecipesCosting.Costing(saved[0]);
            Assert.Equal(new[] { 82.61m, 18.61m, 22.53m }, new[] { costing.mPriceExcl, costing.mProfit, costing.mGpPercentage }.Select(d => Math.Round(d, 2)));
        }

        [Fact]
        public void UnprocessedSalesListOnlyStockItemsNotYetTakenOffStock()
        {
            db.Exec("INSERT INTO SdlProductTypes (ProductTypeType, Name, IsActive, IsMiniBar) VALUES (@0,'Beverages',1,0)", (int)ProductTypeTypes.cPTypeProduct);
            int category = Convert.ToInt32(db.Query("SELECT MAX(ProductTypeID) FROM SdlProductTypes").Tables[0].Rows[0][0]);
            db.Exec("SET IDENTITY_INSERT SdlProducts ON; INSERT INTO SdlProducts (ProductID, Name, Description, ProductTypeID, StockItem, IsSmallProduct, IsRecipe) VALUES (10,'Cola','Can',@0,'1',0,0),(11,'Corkage','Fee',@0,'0',0,0)", category);
            foreach (var sale in new[] { new object[] { 10, 2, 50m, "0" }, new object[] { 10, 1, 27m, "0" }, new object[] { 10, 4, 100m, "1" }, new object[] { 11, 1, 50m, "0" } })
                db.Exec("INSERT INTO SdTransactions (ReservationID, ProductID, CategoryID, Quantity, UnitPrice, Amount, StockUpdated, DateEffective) VALUES (501,@0,@4,@1,@2/@1,@2,@3,@5)", sale[0], sale[1], sale[2], sale[3], category, today);

            new SalesStockAnalysis(SalesStockAnalysis.reportType.UnProcessedSales, new SalesStockAnalysis.StockAnalysisDayEndDetails { StartDate = today });

            IXLWorksheet sheet = workbook("Sales & Stock Analysis - Unprocessed Sales");
            IXLRow cola = sheet.RowsUsed().Single(r => r.Cell(3).GetString() == "Cola");
            Assert.Equal(new[] { "501", "Beverages" }, new[] { cola.Cell(1).GetString(), cola.Cell(5).GetString() });
            Assert.Equal(new[] { 3m, 77m }, new[] { cola.Cell(7).GetValue<decimal>(), cola.Cell(8).GetValue<decimal>() });
            Assert.DoesNotContain(sheet.RowsUsed(), r => r.Cell(3).GetString() == "Corkage");
        }

        [Fact]
        public void GrossProfitReportSetsSalesAgainstCostWithinTheDates()
        {
            db.Exec("INSERT INTO SdTransactions (ProductID, Quantity, Amount, Tax, CostPrice, DateCreated) VALUES (10,4,115,15,10,@0),(10,2,57.5,7.5,10,@0),(10,9,999,0,1,@1)", today, today.AddDays(-3));
            var report = new StockControl(StockControl.reportType.GrossProfit);
            field<DateTimePicker>(report, "EndDatePicker").Value = DateTime.Today.AddDays(1);
            using (new Dialogs()) click(report, "GenerateButton_Click");

            IXLRow cola = workbook("Gross Profit").RowsUsed().Single(r => r.Cell(1).GetString() == "Cola");
            // 6 sold for 172.50 with 22.50 tax against a cost of 60.
            Assert.Equal(new[] { 6m, 172.5m, 22.5m, 150m, 60m, 90m, 60m }, Enumerable.Range(3, 7).Select(c => cola.Cell(c).GetValue<decimal>()));
        }

        [Fact]
        public void CancellingAReservationKeepsItsRules()
        {
            var venue = s.Server.Venue;
            ProcessCancellationStruct? processed = null;
            BrameviaReservation saved = null;
            s.Answers["ProcessCancellation"] = a => { processed = (ProcessCancellationStruct)a[0]; return null; };
            s.Answers["SaveReservation"] = a => { saved = (BrameviaReservation)a[0]; return true; };
            s.Answers["GetGroupReservations"] = a => new List<BrameviaReservation> { new BrameviaReservation(), new BrameviaReservation() };
            Func<Action<BrameviaReservation>, bool> cancel = pSet =>
            {
                var res = Support.DocumentServer.Blank<BrameviaReservation>();
                res.ReservationID = 700; res.IsActive = true;
                pSet(res);
                using (var dialogs = new Dialogs(DialogResult.OK)) return SuhDataAccess.CancelReservation(res, "Guest asked", null, venue);
            };

            Assert.False(cancel(r => r.GroupReservationFolio = 700));          // the group's master room
            Assert.False(cancel(r => r.ReservationStatusID = 2));              // already in house
            s.Answers["CalculatePaymentsOnReservation"] = a => -200m;
            Assert.False(cancel(r => { }));                                    // paid, and the venue keeps paid bookings
            Assert.Null(processed);

            s.Answers.Remove("CalculatePaymentsOnReservation");
            Assert.True(cancel(r => r.ReservationStatusID = 1));
            Assert.Equal(new object[] { 700, "Guest asked" }, new object[] { processed.Value.Res.ReservationID, processed.Value.CancelReason });
            Assert.False(saved.IsActive);
            Assert.Equal("Guest asked", saved.CancelReason);
        }
    }
}
