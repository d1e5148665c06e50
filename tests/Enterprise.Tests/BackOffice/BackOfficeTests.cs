// The rules behind the back-office forms (SharedUtils, SuAccounting, SulUtils, SuReports), run through the forms' own code against
// LordaliaServer (ServerFixture): the venue's rows go in through the service's raw SQL, results are read back
// through the service.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using SulUtils;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Enterprise.Tests.BackOffice
{
    public partial class BackOfficeTests : IClassFixture<ServerFixture>, IDisposable
    {
        readonly ServerFixture f;
        readonly ILordaliaServer s;
        /// <summary>
        /// Ten in the morning of the day the test runs, so rows dated with it fall inside today's
        /// reports, and the day-end text in FormsOpenWithTheirData reads 10:00:00.
        /// </summary>
        readonly DateTime today = DateTime.Today.AddHours(10);
        /// <summary>
        /// A fresh folder per test instance. It ends in a slash because subfolders are added by
        /// plain concatenation, as in reports + "Custom/Temp". xUnit builds a new instance for each
        /// test, so workbook() only sees files the current test wrote.
        /// </summary>
        readonly string reports = Path.Combine(Path.GetTempPath(), "backoffice-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// Read before the constructor changes it, so that Dispose can put the previous path back.
        /// </summary>
        readonly string oldReports = SdlDB.DefaultReportsPath;
        /// <summary>
        /// Private static field of SdlDB, written through reflection.
        /// CashUpTotalsEachPaymentTypeApart sets it to POS, and Dispose returns it to ShBOS for the
        /// next test.
        /// </summary>
        static readonly FieldInfo mCurrentApp = typeof(SdlDB).GetField("mCurrentApp", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Seeds the shared database, then loads the service cache and builds a client cache after
        /// it. It then signs in user 1 and builds the reports folder before pointing SdlDB at it.
        /// </summary>
        public BackOfficeTests(ServerFixture pFixture)
        {
            f = pFixture;
            s = pFixture.Server;
            // The fixture outlives each test, so the seed rows go in only while user 1 is absent.
            // For the recipe test, Red Wine (42) costs 120 for 1000 units and names Wine Glass
            // (43) as its small unit, which holds 250 of them.
            if (s.CountRows("SdUsers", "WHERE UserID=1") == 0)
                f.Sql("INSERT INTO SdUsers (UserID,Firstname,Lastname,LoginName,LoginPassword,IsActive,IsSuperUser) VALUES (1,'Ann','Manager','ann','1234',1,1)",
                    "INSERT INTO SdlPaymentTypes (PaymentTypeID,Name,IsActive) VALUES (2,'Card',1),(3,'Voucher',1),(4,'EFT',1),(20,'Payout',1)",
                    "UPDATE SdlProductTypes SET IsMiniBar=0 WHERE ProductTypeID=2",
                    "INSERT INTO SdlStorageAreas (AreaID,Name,IsActive) VALUES (1,'Bar store',1)",
                    "INSERT INTO SdlTaxes (TaxID,Name,Percentage,IsActive,VenueID) VALUES (1,'VAT',15,1,1)",
                    "INSERT INTO SxProductTypeTax (LinkID,ProductTypeID,TaxID) VALUES (1,2,1)",
                    "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive,StockItem,Price,CostPrice,MeasurementTypeId,SalesQuantity,SmallUnitProductID,IsSmallProduct,MasterProductID,IsRecipe,IsTaxable,IsBulkProduct) VALUES " +
                    "(40,'Cola','Can',2,1,'1',25,8,0,1,NULL,0,NULL,0,1,0),(41,'Corkage','Fee',2,1,'0',50,0,0,1,NULL,0,NULL,0,1,0),(42,'Red Wine','Bottle',2,1,'1',0,120,2,1000,43,0,NULL,0,1,0)," +
                    "(43,'Wine Glass','Glass',2,1,'0',0,0,2,250,NULL,1,42,0,1,0),(44,'Beef Patty','Patty',2,1,'1',0,14,0,1,NULL,0,NULL,0,1,0),(45,'Salt','Salt',2,1,'1',0,2,0,1,NULL,0,NULL,0,1,0)," +
                    "(46,'Burger','Burger',2,1,'0',95,0,0,1,NULL,0,NULL,1,1,0),(47,'Sauce','Sauce',2,1,'0',0,0,0,1,NULL,0,NULL,1,1,0)");
            // The service cache is loaded before the client cache is built. FormsOpenWithTheirData
            // repeats both calls after its own inserts, so forms built afterwards see the new
            // rows.
            s.LoadCache();
            SdlDB.Active = true;
            new SdlCache(true);
            SdlCache.ActiveUser = SdlCache.GetUserFromUserID(1);
            // Custom/Temp is where workbook() looks for generated xlsx files, and Temp holds the
            // file that the stock-take import reads.
            Directory.CreateDirectory(reports + "Custom/Temp");
            Directory.CreateDirectory(reports + "Temp");
            // Copies the templates from the build output's Reports folder into the new folder
            // before the path is switched. GetFiles throws if that folder is missing.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(file, reports + Path.GetFileName(file));
            SdlDB.DefaultReportsPath = reports;
        }

        public void Dispose()
        {
            // Restores the statics that the constructor and tests changed, then deletes the folder
            // recursively along with every workbook the test produced.
            mCurrentApp.SetValue(null, ShAppTypes.ShBOS);
            SdlDB.DefaultReportsPath = oldReports;
            SdlDB.Active = false;
            SdlCache.ActiveUser = null;
            Directory.Delete(reports, true);
        }

        /// <summary>Raw SQL through the service, its values given as @0, @1...</summary>
        void sql(string pSql, params object[] pValues)
        {
            // Each value becomes parameter @index, typed by its runtime type. DateTime, decimal
            // and int map to their SQL types; anything else, including strings and null, goes as
            // NVarChar. For example, sql("... @0,@1", 2, -150m) sends @0 as Int 2 and @1 as
            // Decimal -150.
            s.SetDataSet2(pSql, pValues.Select((v, i) => new DBParam { Name = "@" + i, Value = v,
                DBType = v is DateTime ? SqlDbType.DateTime : v is decimal ? SqlDbType.Decimal : v is int ? SqlDbType.Int : SqlDbType.NVarChar }).ToList());
        }

        object value(string pSql)
        {
            // Returns the first column of the first row of the first table. A query that returns
            // no rows throws rather than yielding null.
            return s.GetDataSet1(pSql).Tables[0].Rows[0][0];
        }

        static T field<T>(object pObject, string pName)
        {
            // Reads a private field declared on the object's own runtime type. A wrong name gives
            // a null FieldInfo and so a NullReferenceException, and a private field of a base
            // class is not found.
            return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        static void click(object pForm, string pHandler)
        {
            // Runs a private event handler directly with a null sender, so no button or menu has
            // to exist or be visible. An exception thrown in the handler arrives wrapped in a
            // TargetInvocationException.
            pForm.GetType().GetMethod(pHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pForm, new object[] { null, EventArgs.Empty });
        }

        IXLWorksheet workbook(string pPrefix)
        {
            // Single requires exactly one file named prefix_*.xlsx, so a report that writes
            // nothing, or writes twice, fails here.
            string file = Directory.GetFiles(reports + "Custom/Temp", pPrefix + "_*.xlsx").Single();
            return new XLWorkbook(file).Worksheet(1);
        }

        [Fact]
        public void CashUpTotalsEachPaymentTypeApart()
        {
            // Every row carries cash-up number 11, the number that both the summary and
            // CashUpFigures are asked for.
            sql("INSERT INTO SdTransactions (UserID, ProductID, Amount, Quantity, CashUpNumber, DateCashedUp) VALUES (1,40,300,12,11,@0)", today);
            // Pairs of payment type and amount: payments are negative, and type 20 is a positive
            // payout of 20. The assertion shows types 1, 2, 4 and 3 feeding cash, card, bank
            // transfer and other.
            foreach (var pay in new[] { new object[] { 1, -100m }, new object[] { 2, -150m }, new object[] { 4, -40m }, new object[] { 3, -10m }, new object[] { 20, 20m } })
                sql("INSERT INTO SdTransactions (UserID, PaymentTypeID, Amount, CashUpNumber, DateCashedUp) VALUES (1,@0,@1,11,@2)", pay[0], pay[1], today);
            // The summary is built with the application marked as POS, and Dispose sets it back.
            mCurrentApp.SetValue(null, ShAppTypes.POS);

            SuhCashUp.Totals totals;
            new SuhCashUp(1, new BrameviaTerminal()).SummaryReportForPOS(1, 11, true, out totals);

            // Total is the sum of every line: 300 − 100 − 150 − 40 − 10 + 20 = 20.
            Assert.Equal(new[] { 300m, -100m, -150m, -40m, -10m, 20m, 20m },
                         new[] { totals.TotalSales, totals.TotalCash, totals.TotalCreditCard, totals.TotalBankTransfer, totals.TotalOtherPayments, totals.TotalPayOuts, totals.Total });
            // The management screen sorts the same cash-up the same way: sales, postings, expenses,
            // revenue, cash, card, transfer, other, payouts, gratuities, balance, commissions.
            Assert.Equal(new[] { 300m, 0, 0, 300m, -100m, -150m, -40m, -10m, 20m, 0, 20m, 0 }, SuhCashUpManagement.CashUpFigures(11));
            // Building the form fills its list, and Single demands exactly one cash-up row, dated
            // today.
            ListViewItem day = field<ListView>(new SuhCashUpManagement(), "CashUpListView").Items.Cast<ListViewItem>().Single();
            Assert.Equal(new[] { today.ToString("dd/MM/yyyy"), "1" }, new[] { day.Text, day.SubItems[1].Text });
        }

        [Fact]
        public void StockTakeImportOfAFileThatCannotBeReadIsNotReportedAsCompleted()
        {
            // Schedule 9 is for store 1 and not completed; cola is put on its list and the list is
            // saved, so the form has a schedule to import into.
            sql("INSERT INTO SdlStockSchedule (ScheduleID,IsActive,StorageAreaID,ScheduledDateTime,IsCompleted) VALUES (9,1,1,@0,0)", today);
            s.AddProductToStockList(9, 1, 40);
            s.SaveStockTakeList(9, 1, 1);
            // Plain text under an .xlsx name, so opening it as a workbook fails.
            File.WriteAllText(reports + "Temp/count.xlsx", "not a workbook");
            using (var take = new StockTake())
            using (var d = new Dialogs(DialogResult.OK))
            {
                take.Show();
                // Item tags hold schedule IDs, and First throws if schedule 9 is not listed.
                field<ListView>(take, "ScheduleListView").Items.Cast<ListViewItem>().First(i => (int)i.Tag == 9).Selected = true;
                field<OpenFileDialog>(take, "OpenFileDialog").FileName = reports + "Temp/count.xlsx";
                // The FileOk handler is invoked directly with a fresh CancelEventArgs, so no file
                // dialog appears. The equality below allows only the one error text, so any
                // completion message after it would fail the test.
                typeof(StockTake).GetMethod("OpenFileDialog_FileOk", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(take, new object[] { null, new System.ComponentModel.CancelEventArgs() });
                Assert.Equal(new[] { "There was a problem opening the document" }, d.Texts);
            }
        }

        [Fact]
        public void StockTakeVarianceIsCostedAndAnAdjustmentRecordsTheNewCount()
        {
            // Expected 24 on hand, 20 counted, at a cost of 8 each.
            sql("INSERT INTO SdlStockSchedule (ScheduleID, IsActive, StorageAreaID, ScheduledDateTime, IsCompleted) VALUES (5,1,1,@0,0)", today);
            sql("INSERT INTO SdlStockTake (ProductID, ScheduleID, StorageAreaID, BalanceAvailable, UnitsRecorded, StockTakeDateTime, CostPrice) VALUES (40,5,1,24,20,@0,8)", today);

            var variance = new StockTakeVariance(5, 1);
            ListViewItem cola = field<ListView>(variance, "VarianceListView").Items[0];
            // Variance is counted minus expected: 20 − 24 = −4 units.
            Assert.Equal(new[] { "24 x Units", "20 x Units", "-4 x Units" }, new[] { cola.SubItems[3].Text, cola.SubItems[5].Text, cola.SubItems[7].Text });
            // The last column costs the variance: −4 × 8 = −32.00.
            Assert.Equal("-32.00", cola.SubItems[cola.SubItems.Count - 1].Text);

            // The adjustment form takes the variance list's items. Changing the count to 22 gives
            // 22 − 24 = −2, and StartsWith leaves room for the units text after the number.
            var adjust = new StockTakeAdjustVariance(field<ListView>(variance, "VarianceListView").Items, 5, 1);
            DataGridViewRow row = field<DataGridView>(adjust, "DataGridView").Rows[0];
            // Cells are found through the column fields' Index, so the lookup does not depend on
            // column order.
            row.Cells[field<DataGridViewColumn>(adjust, "hdrUnitsRecorded").Index].Value = 22m;
            Assert.StartsWith("-2", (string)row.Cells[field<DataGridViewColumn>(adjust, "hdrVariance").Index].Value);
            // Completion is confirmed with Yes, then the stored count is read back from
            // SdlStockTake.
            using (new Dialogs(DialogResult.Yes)) click(adjust, "CompleteButton_Click");
            Assert.Equal(22m, Convert.ToDecimal(value("SELECT UnitsRecorded FROM SdlStockTake WHERE ScheduleID=5")));
        }

        [Fact]
        public void RecipesAreCostedFromLastPricesSmallerUnitsAndNestedRecipes()
        {
            // Sauce (47) is three units of salt (45).
            s.SaveRecipeNew(47, 0, new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = 45, Qty = 3, Units = 3, MeasurementTypeId = 0 } });
            // Burger (46) is two patties, 250 units of the wine glass (43) and one sauce flagged
            // IsRecipe, so its cost has to come through the nested recipe.
            s.SaveRecipeNew(46, 0, new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = 44, Qty = 2, Units = 2, MeasurementTypeId = 0 },
                new RecipeProductDetails { ProductId = 43, Qty = 250, Units = 1, MeasurementTypeId = 0 }, new RecipeProductDetails { ProductId = 47, Qty = 1, Units = 1, IsRecipe = true, MeasurementTypeId = 0 } });

            // Disposed here: its message box is owned by it, and a finalizer laying it out at exit ends the runner.
            using (var recipes = new ManageRecipes()) using (new Dialogs(DialogResult.Yes)) click(recipes, "ReCalcAll_Button_Click");

            // A glass that is a quarter of a 120 bottle, two patties at 14, and the sauce's three salts at 2.
            RecipeStruct burger = s.LoadRecipe(46, DateTime.Now);
            Assert.Equal(new[] { 30m, 28m, 6m }, burger.Products.OrderBy(p => p.ProductId).Select(p => p.CostPrice));
            // Recalculation writes the totals back to SdlProducts: the burger is 30 + 28 + 6 = 64
            // and the sauce 3 × 2 = 6.
            Assert.Equal(new[] { 64m, 6m }, new[] { 46, 47 }.Select(id => Convert.ToDecimal(value("SELECT CostPrice FROM SdlProducts WHERE ProductID=" + id))));
            SdlCache.CalculationType costing = SuhRecipesCosting.Costing(burger);
            // A price of 95 with 15% tax gives 95 / 1.15 = 82.61 excluding tax. Profit is 82.61 −
            // 64 = 18.61, and 18.61 / 82.61 = 22.53%.
            Assert.Equal(new[] { 82.61m, 18.61m, 22.53m }, new[] { costing.mPriceExcl, costing.mProfit, costing.mGpPercentage }.Select(d => Math.Round(d, 2)));
        }

        [Fact]
        public void UnprocessedSalesListOnlyStockItemsNotYetTakenOffStock()
        {
            // Colas of 2 for 50 and 1 for 27 are not yet off stock, while 4 for 100 already are,
            // and corkage (41) is not a stock item. UnitPrice is worked out in SQL as amount over
            // quantity.
            foreach (var sale in new[] { new object[] { 40, 2, 50m, "0" }, new object[] { 40, 1, 27m, "0" }, new object[] { 40, 4, 100m, "1" }, new object[] { 41, 1, 50m, "0" } })
                sql("INSERT INTO SdTransactions (ReservationID, ProductID, CategoryID, Quantity, UnitPrice, Amount, StockUpdated, DateEffective) VALUES (501,@0,2,@1,@2/@1,@2,@3,@4)", sale[0], sale[1], sale[2], sale[3], today);

            // Constructing the form writes the workbook; nothing else is called before it is read.
            new SalesStockAnalysis(SalesStockAnalysis.reportType.UnProcessedSales, new SalesStockAnalysis.StockAnalysisDayEndDetails { StartDate = today });

            IXLWorksheet sheet = workbook("Sales & Stock Analysis - Unprocessed Sales");
            // Single shows that the two unprocessed cola sales merge into one row: 2 + 1 = 3 units
            // and 50 + 27 = 77.
            IXLRow cola = sheet.RowsUsed().Single(r => r.Cell(3).GetString() == "Cola");
            Assert.Equal(new[] { "501", "Bar" }, new[] { cola.Cell(1).GetString(), cola.Cell(5).GetString() });
            Assert.Equal(new[] { 3m, 77m }, new[] { cola.Cell(7).GetValue<decimal>(), cola.Cell(8).GetValue<decimal>() });
            // Corkage is left out even though it is unprocessed, because its product has StockItem
            // '0'.
            Assert.DoesNotContain(sheet.RowsUsed(), r => r.Cell(3).GetString() == "Corkage");
        }

        [Fact]
        public void GrossProfitReportSetsSalesAgainstCostWithinTheDates()
        {
            // Two wine sales today, 4 for 115 and 2 for 57.5, at a cost of 10 per unit, plus a 999
            // sale three days back that must fall outside the dates.
            sql("INSERT INTO SdTransactions (ProductID, Quantity, Amount, Tax, CostPrice, DateCreated) VALUES (42,4,115,15,10,@0),(42,2,57.5,7.5,10,@0),(42,9,999,0,1,@1)", today, today.AddDays(-3));
            var report = new StockControl(StockControl.reportType.GrossProfit);
            // The end date is tomorrow so that today's 10:00 rows are inside the range; the start
            // is left as the form sets it.
            field<DateTimePicker>(report, "EndDatePicker").Value = DateTime.Today.AddDays(1);
            using (new Dialogs()) click(report, "GenerateButton_Click");

            // Columns 3 to 9 hold quantity 4 + 2 = 6, sales 115 + 57.5, tax 15 + 7.5, net 150,
            // cost 6 × 10 = 60, profit 150 − 60 = 90, and 90 / 150 = 60%.
            IXLRow wine = workbook("Gross Profit").RowsUsed().Single(r => r.Cell(1).GetString() == "Red Wine");
            // 6 sold for 172.50 with 22.50 tax against a cost of 60.
            Assert.Equal(new[] { 6m, 172.5m, 22.5m, 150m, 60m, 90m, 60m }, Enumerable.Range(3, 7).Select(c => wine.Cell(c).GetValue<decimal>()));
        }

        [Fact]
        public void CancellingAReservationKeepsItsRules()
        {
            // Reservation 700 heads group 700 with 701 in it, 702 has status 2, 703 gets a payment
            // below, and 704 is plain. All of them are a month ahead.
            sql("INSERT INTO SdReservations (ReservationID,ProductID,IsActive,ReservationStatusID,Group_ReservationID,DateArrival,DateDepart) VALUES (700,11,1,1,700,@0,@1),(701,12,1,1,700,@0,@1),(702,11,1,2,NULL,@0,@1),(703,12,1,1,NULL,@0,@1),(704,11,1,1,NULL,@0,@1)",
                today.AddDays(30), today.AddDays(31));
            // This payment of 200 is what makes 703 a paid booking.
            sql("INSERT INTO SdTransactions (ReservationID,PaymentTypeID,Amount,DateEffective) VALUES (703,1,-200,@0)", today);
            SdlVenueInfo venue = s.GetActiveVenue();
            // Each call reloads the reservation and answers prompts with OK inside its own Dialogs
            // scope.
            Func<int, bool> cancel = pID =>
            {
                using (new Dialogs(DialogResult.OK)) return SuhDataAccess.CancelReservation(s.LoadReservation1(pID), "Guest asked", null, venue);
            };

            Assert.False(cancel(700));          // the group's master room
            Assert.False(cancel(702));          // already in house
            Assert.False(cancel(703));          // paid, and the venue keeps paid bookings
            // A refused cancellation leaves the booking active.
            Assert.True(s.LoadReservation1(703).IsActive);

            // Reservation 704 is in no group, has status 1 and is unpaid, so it is cancelled and
            // keeps the reason given.
            Assert.True(cancel(704));
            BrameviaReservation cancelled = s.LoadReservation1(704);
            Assert.False(cancelled.IsActive);
            Assert.Equal("Guest asked", cancelled.CancelReason);
        }

        /// <summary>Opens report pReport of the list and reads the screen it shows.</summary>
        static string opened(SuReports.SuhReportForm pList, string pReport, Func<Form, string> pRead)
        {
            // Single fails unless exactly one report in the list has this text.
            ListBox list = field<ListBox>(pList, "ReportsList");
            list.SelectedItem = list.Items.Cast<object>().Single(i => i.ToString() == pReport);
            string seen = null;
            // run shows a modal form and does not return until it closes. The WinForms timer's
            // ticks are handled on the UI thread while that modal loop runs, so a tick can find
            // the form, read it and close it.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (o, e) =>
                {
                    // Ticks that come before the form is shown find nothing and wait for the next
                    // 50 ms tick.
                    Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x != pList);
                    if (shown == null) return;
                    // Stopped first, so no further tick reads or closes a form while this one is
                    // handled.
                    timer.Stop();
                    seen = shown.GetType().Name + ": " + pRead(shown);
                    shown.Close();
                };
                timer.Start();
                pList.GetType().GetMethod("run", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pList, null);
            }
            // Null when run returned without showing another modal form; otherwise the form's type
            // name, a colon, and what pRead returned.
            return seen;
        }

        [Fact]
        public void StockTakeIsScheduledForAStoreOnADay()
        {
            using (var schedule = new SharedUtils.StockTakeSchedule())
            {
                // Shown first, because PerformClick raises the click only when the button can be
                // selected, which needs a visible form.
                schedule.Show();
                field<ComboBox>(schedule, "StorageAreaComboBox").SelectedIndex = 0;
                field<DateTimePicker>(schedule, "ScheduleDatePicker").Value = today.AddDays(2);
                field<Button>(schedule, "CreateButton").PerformClick();
                Assert.True(schedule.DoReload);
                // Expects store 1 and the day two ahead at midnight: the stored time drops the
                // picker's 10:00.
                Assert.Equal(new object[] { 1, today.Date.AddDays(2) }, s.GetDataSet1("SELECT StorageAreaID,ScheduledDateTime FROM SdlStockSchedule WHERE ScheduleID=" + schedule.ScheduleID).Tables[0].Rows[0].ItemArray);
            }
        }

        [Fact]
        public void FormsOpenWithTheirData()
        {
            // Seed rows for the forms below: a terminal, month end 3 opening at 1250, day end 9
            // with closing stock, schedule 6 listing cola, two cash denominations, the sauce
            // recipe, a survey, and a tip paid to user 1.
            sql("INSERT INTO SdPosTerminals (PosTerminalID,TerminalNo,TerminalName,Printer,IsActive) VALUES (1,'T1','Bar','bar',1)");
            sql("INSERT INTO SdlMonthEnds (MonthEndID,MonthEndDate,OpenBalance,CloseBalance) VALUES (3,@0,1250,900)", today);
            sql("INSERT INTO SdSalesRecon (SalesReconID,SalesReconDate,DayEndTotal,CreatedUserID,CreatedDate) VALUES (9,@0,500,1,@0)", today);
            sql("INSERT INTO SdClosingStock (DayEndID,ProductID,UnitsAvailable,CostPrice) VALUES (9,40,12,8)");
            sql("INSERT INTO SdlStockSchedule (ScheduleID,IsActive,StorageAreaID,ScheduledDateTime,IsCompleted) VALUES (6,1,1,@0,0)", today);
            sql("INSERT INTO SdlCashDenominations (CashDenominationType,Value,IsActive) VALUES (2,100,1),(1,5,1)");
            s.AddProductToStockList(6, 1, 40);
            s.SaveStockTakeList(6, 1, 1);
            s.SaveRecipeNew(47, 0, new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = 45, Qty = 3, Units = 3 } });
            sql("INSERT INTO SdSurveys (VenueID,DateReceived,ReservationID,GuestName,Source,Score,Comments) VALUES (1,@0,704,'Lee Ng','Booking.com',9.5,'Lovely')", today);
            sql("INSERT INTO SdTransactions (UserID,Tip_UserID,Comments,Amount,DateEffective) VALUES (1,1,'Tip',30,@0)", today);
            // Both caches are reloaded in the constructor's order, so forms built after this see
            // the new rows.
            s.LoadCache();
            new SdlCache(true);

            // Shows the terminal name followed by its number.
            Assert.Equal(new[] { "Bar T1" }, field<ListView>(new SuhTerminalsForm(), "TerminalsListView").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
            // Month end 3's opening balance, shown with two decimals.
            Assert.Equal("1250.00", field<TextBox>(new SuhOpeningBalance(3, true), "txtValue").Text);
            Assert.Contains(field<ListView>(new StockTake(), "ScheduleListView").Items.Cast<ListViewItem>(), i => (int)i.Tag == 6 && i.Text == "Bar store");
            Assert.Equal("Cola", field<DataGridView>(new StockTakeRecord(6, 1), "ProductsGridView").Rows[0].Cells["hdrProduct"].Value);
            Assert.Equal("Salt", field<ListView>(new EditRecipes(47, "Sauce"), "RecipeProductsListView").Items.Cast<ListViewItem>().Single().Text);
            DataGridViewRow cash = field<DataGridView>(new SulCashOnHand("Ann"), "dataGridViewCashOnHand").Rows[0];
            // Both denominations sit in the first grid row, 5 in column 0 and 100 in column 2.
            Assert.Equal(new object[] { "5.00", "100.00" }, new[] { cash.Cells[0].Value, cash.Cells[2].Value });
            // The tip's TransactionID is assigned by the database, so it is looked up by its
            // comment.
            int tip = Convert.ToInt32(value("SELECT MAX(TransactionID) FROM SdTransactions WHERE Comments='Tip'"));
            // The tip's detail starts with the full name of user 1, to whom it was paid.
            Assert.Equal("Ann Manager", field<ListView>(new SuAccounting.SuhTipTrans(tip), "DetailsListView").Items[0].Text);
            using (var surveys = new SulSurveysList())
            using (new Dialogs(DialogResult.OK))
            {
                // The list is shown before its embedded SulSurveys control is read; the guest name
                // is in the third column.
                surveys.Show();
                Assert.Equal("Lee Ng", field<ListView>(field<SulSurveys>(surveys, "SulSurveys"), "SurveysListView").Items[0].SubItems[2].Text);
            }
            // The stock reports of the ribbon offer the sales and stock analysis, with the day ends to choose from.
            Assert.Equal("SalesStockAnalysis: 9 - " + today.ToString("dd/MM/yyyy HH:mm:ss"),
                opened(new SuReports.SuhReportForm(SuReports.ReportFilter.ReportFilterStock), "Sales & stock analysis: Product", x => field<ComboBox>(x, "comboBoxFromDayEnd").Items[0].ToString()));
        }
    }
}
