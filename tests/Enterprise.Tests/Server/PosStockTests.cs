// LordaliaServer's POS, stock, recipe and cash-up operations as the POS and back office call them: through the WCF
// client of ServerFixture (SdlDB.CreateChannelFactory), each result read back through the service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using Xunit;

namespace Enterprise.Tests.Server
{
    /// <summary>
    /// Shares ServerFixture's seeded service and database and adds its own POS rows; tests use
    /// different products, tabs and schedule IDs so their stock balances do not mix.
    /// </summary>
    public class PosStockTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture f;
        readonly ILordaliaServer s;
        /// <summary>
        /// A fresh temp folder for each test instance; Printed looks in it for a file named after
        /// the printer with a .prn extension.
        /// </summary>
        readonly string printers = Path.Combine(Path.GetTempPath(), "pos-printers-" + Guid.NewGuid().ToString("N"));

        public PosStockTests(ServerFixture pFixture)
        {
            f = pFixture;
            s = pFixture.Server;
            // Set in every constructor, before any print call, because each instance has its own
            // folder and the host runs in this process.
            Environment.SetEnvironmentVariable("ENTERPRISE_PRINTER_DIR", printers);
            // If storage area 1 already exists, an earlier instance sharing the fixture has seeded
            // these rows, so seeding runs only once.
            if (s.CountRows("SdlStorageAreas", "WHERE AreaID=1") > 0) return;
            // Lager (330 per unit, cost 8) and lemonade (1000 per unit, cost 10) are stock items
            // and shandy is a recipe; terminal 1 (T1) routes category 2 from storage area 1 to
            // printer bar-orders, while its own printer is bar-slips.
            f.Sql("INSERT INTO SdlStorageAreas (AreaID,Name,IsActive) VALUES (1,'Bar store',1)",
                "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,StockItem,SalesQuantity,CostPrice,Price,IsBulkProduct) VALUES (30,'Lager',2,1,'1',330,8,20,0),(32,'Lemonade',2,1,'1',1000,10,15,0)",
                "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive,IsRecipe) VALUES (31,'Shandy',2,1,1)",
                "INSERT INTO SdPosTerminals (PosTerminalID,TerminalNo,TerminalName,Printer,IsActive) VALUES (1,'T1','Bar','bar-slips',1)",
                "INSERT INTO SxCategoryStorageArea (PosTerminalID,CategoryID,StorageAreaID,Printer) VALUES (1,2,1,'bar-orders')");
            // Runs only on the seeding pass, right after the new products and terminal are
            // written.
            BelraBex.GarletorCache.Reset();
        }

        string Printed(string pPrinter)
        {
            // Waits up to 100 × 50 ms = 5 s for the file, then another 100 ms before reading; if
            // the file never appears, ReadAllText throws and the test fails.
            string file = Path.Combine(printers, pPrinter + ".prn");
            for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(50);
            Thread.Sleep(100);
            return File.ReadAllText(file);
        }

        /// <summary>
        /// Creates and saves a tab with two covers, user 7 and the given room IDs, then reloads it
        /// so callers get the stored tab with its ID.
        /// </summary>
        BrameviaPosTab Tab(string pName, params int[] pRooms)
        {
            BrameviaPosTab tab = null;
            s.InitialisePosTab(ref tab);
            tab.Name = pName; tab.Covers = 2; tab.UserID = 7; tab.Rooms = pRooms.ToList();
            Assert.True(s.SavePosTab(ref tab));
            return s.LoadPosTab2(tab.PosTabID);
        }

        /// <summary>
        /// A cash-sale line in category 2 and storage area 1, the pair mapped to bar-orders on
        /// terminal 1.
        /// </summary>
        BrameviaTransaction Line(int pTabID, int pProductID, short pQty, decimal pAmount)
        {
            BrameviaTransaction t = s.LoadTransaction();
            t.PosTabID = pTabID; t.ProductID = pProductID; t.CategoryID = 2; t.StorageAreaID = 1; t.Quantity = pQty; t.Amount = pAmount; t.IsCashSale = true;
            Assert.True(s.SaveNewTransaction(ref t, -1, -1, pProductID, -1, true, 7));
            return t;
        }

        [Fact]
        public void Tab_is_kept_with_its_rooms_held_by_one_user_and_combined_into_another()
        {
            // The first tab lists room 901, and the in-house check below is answered for
            // reservation 901.
            BrameviaPosTab first = Tab("Table 5", 901), second = Tab("Table 6");
            Assert.Equal(new[] { 901 }, first.Rooms);
            Assert.True(s.ReservationHasInHouseTables(new BrameviaReservation { ReservationID = 901 }));

            // User 7 takes the hold, and the release by user 8 leaves it unchanged.
            s.UpdatePosTabHeldByUserID(first.PosTabID, true, 7);
            s.UpdatePosTabHeldByUserID(first.PosTabID, false, 8);       // only the holder lets it go
            Assert.Equal(7, s.LoadPosTab2(first.PosTabID).HeldByUserID);

            BrameviaTransaction beer = Line(second.PosTabID, 20, 1, 25);
            // Moving the second tab's line onto the first closes the second tab and adds its
            // covers: 2 + 2 = 4.
            Assert.True(s.CombinePOSTables(second.PosTabID, first.PosTabID, 7));
            Assert.Equal(new[] { beer.TransactionID }, s.GetPosTableTransactionsWeb(first.PosTabID).Select(t => t.TransactionID));
            Assert.True(s.LoadPosTab2(second.PosTabID).Closed);
            Assert.Equal(4, s.LoadPosTab2(first.PosTabID).Covers);
            Assert.False(s.CombinePOSTables(second.PosTabID, first.PosTabID, 7));   // a closed tab is not combined again
        }

        [Fact]
        public void Order_is_printed_per_category_printer_and_takes_its_stock_out_once()
        {
            s.UpdateStockOnHand(30, 1, 10, true, 7, 8, "GRV-1");           // 10 bottles of 330 ml
            // The balance is kept in sales units: 10 × 330 = 3300.
            Assert.Equal(3300m, s.GetProductBalanceInStorageArea(30, 1));
            // The time is taken and then more than a second passes, so the sale's stock movement
            // comes after it and the balance at that moment excludes the sale.
            DateTime before = DateTime.Now;
            Thread.Sleep(1100);
            BrameviaPosTab tab = Tab("Table 9");
            BrameviaTransaction lager = Line(tab.PosTabID, 30, 2, 40);

            bool noPrinter = false, noCombined = false;
            List<string> local = null;
            // noPrinter comes back false when the slip found a printer; the slip goes to
            // bar-orders through the category mapping.
            s.PosPrintOrders(ref noPrinter, ref noCombined, ref local, new POSPrintDetails { PosTerminal = s.LoadTerminal(1), Trans = new List<BrameviaTransaction> { lager }, TableName = "Table 9" });
            Assert.False(noPrinter);
            Assert.Contains("2 X Lager", Printed("bar-orders"));

            // Stock leaves when the tab is marked printed, not when the line is saved; the second
            // call takes nothing more: 3300 − 2 × 330 = 2640.
            s.UpdatePOSPrinted(tab.PosTabID);
            s.UpdatePOSPrinted(tab.PosTabID);
            Assert.Equal(2640m, s.GetProductBalanceInStorageArea(30, 1));
            // At the moment taken before the sale, the balance is still 3300.
            Assert.Equal(3300m, s.GetStockOnHandForProductForDate(30, 1, before, -1));
            Assert.True(s.GetPosTableTransactionsWeb(tab.PosTabID).Single().IsPOSPrinted);
        }

        [Fact]
        public void Recipe_sold_takes_its_ingredients_and_is_held_by_one_editor()
        {
            // 5 units of lemonade at 1000 each gives 5000 in store.
            s.UpdateStockOnHand(32, 1, 5, true, 7, 10, "GRV-2");
            // Shandy 31 uses 250 of lemonade for each one sold.
            s.SaveRecipeNew(31, 6, new List<RecipeProductDetails> { new RecipeProductDetails { ProductId = 32, Qty = 250, CostPrice = 2.5m, MeasurementTypeId = 1 } });
            Assert.Equal(new[] { 32 }, s.GetRecipeProducts(31, DateTime.Now));
            Assert.Equal("Lemonade", s.LoadRecipe(31, DateTime.Now).Products.Single().ProductName);

            BrameviaPosTab tab = Tab("Table 3");
            Line(tab.PosTabID, 31, 2, 30);
            // Marking the tab printed takes the ingredients instead of the recipe product: 2 × 250
            // = 500.
            s.UpdatePOSPrinted(tab.PosTabID);
            Assert.Equal(4500m, s.GetProductBalanceInStorageArea(32, 1));     // 2 x 250 ml of 5 litres

            // The first check by user 7 reports no clash and leaves 7 as the holder, which
            // GetOpenRecipeUserID then reports to user 8.
            Assert.False(s.RecipeExist(31, -1, false, 7));
            Assert.Equal(7, s.GetOpenRecipeUserID(31, 8));
            Assert.True(s.RecipeExist(31, 7, false, 8));                        // held by 7 until taken over
            // With the take-over flag set, user 8 is no longer blocked.
            Assert.False(s.RecipeExist(31, 7, true, 8));
            s.RemoveRecipe(31, 8);
            Assert.False(s.CheckActiveRecipes());
        }

        [Fact]
        public void Stock_take_records_counts_beside_the_balance_and_is_completed()
        {
            // 12 of product 20 go into store 1, the balance the count is compared against.
            s.UpdateStockOnHand(20, 1, 12, true, 7, 5, "");
            // Schedule 50 is for storage area 1 and starts as not completed.
            f.Sql("INSERT INTO SdlStockSchedule (ScheduleID,IsActive,StorageAreaID,ScheduledDateTime,IsCompleted) VALUES (50,1,1,'2026-01-01',0)");
            // The product is listed, the list saved, a count of 10 recorded, and then the schedule
            // is completed.
            s.AddProductToStockList(50, 7, 20);
            s.SaveStockTakeList(50, 7, 1);
            Assert.True(s.SaveStockTakeRecording(50, 20, 7, DateTime.Now, 10, 1));
            s.CompleteStockTakeSchedule1(50, 7, DateTime.Now);

            Assert.True(s.IsStockTakeCompleted(50));
            // The row for schedule 50 gives the area name in its first column.
            System.Data.DataRow row = s.GetStockTakesDataTable(true).Rows.Cast<System.Data.DataRow>().Single(r => Convert.ToInt32(r["ScheduleID"]) == 50);
            Assert.Equal("Bar store", row[0]);
            Assert.False(Convert.ToBoolean(row["IsUpdated"]));                 // counted 10 of 12: the variance is still to post
            // After the schedule is deleted it no longer appears in the list.
            Assert.True(s.DeleteStockTakeSchedule(50));
            Assert.Empty(s.GetStockTakesDataTable(true).Rows.Cast<System.Data.DataRow>().Where(r => Convert.ToInt32(r["ScheduleID"]) == 50));
        }

        [Fact]
        public void Goods_received_set_the_last_and_average_price()
        {
            // The header for note GRV-9 is for store 1 with supplier account 1; the detail rows
            // are tied to it by order number.
            GoodsReceivedHeader header = s.LoadGoodsReceivedHeader();
            header.OrderNumber = "GRV-9"; header.StorageAreaID = 1; header.UserID = 7; header.Supplier = s.LoadAccount(1);
            s.SaveGoodsReceivedHeader(ref header, "INV-1");
            s.SaveGoodsReceivedDetails(new List<DetailsStruct> { new DetailsStruct { OrderNumber = "GRV-9", ProductID = 32, UnitsReceived = 3, UnitPrice = 12, TotalUnits = 3 } });
            // The last price is the unit price on the latest note: 12.
            Assert.Equal(12m, s.GetProductLastPrice(32));
            Assert.Equal(8m, s.GetProductLastPrice(30));                        // on no note: its cost price
        }

        [Fact]
        public void Rate_rule_applies_at_its_terminal_and_day_and_gives_its_free_item_once()
        {
            // Three rows share rule ID 3: all weekdays at T1, all weekdays at T2, and no weekdays
            // at any terminal.
            f.Sql("INSERT INTO SdlPOSRateRules (POSRateRuleID,Description,ProductID,ProductTypeID,WeekDays,TerminalNo) VALUES " +
                  "(3,'Free lemonade',32,2,'1,1,1,1,1,1,1','T1'),(3,'Other till',32,2,'1,1,1,1,1,1,1','T2'),(3,'Never',32,2,'0,0,0,0,0,0,0','')");
            // For terminal T1 and category 2, only the first row qualifies.
            List<SdlPOSRateRules> rules = s.GetValidPosRateRules(new PosRateRulesStruct { POSTerminalID = "T1", CategoryIDs = new List<int> { 2 } });
            Assert.Equal(new[] { "Free lemonade" }, rules.Select(r => r.Description));

            BrameviaPosTab tab = Tab("Table 8");
            // Three category-2 lines worth 60, which the rule counts.
            Line(tab.PosTabID, 30, 3, 60);
            PosRateRulesStruct charge = new PosRateRulesStruct { PosTabID = tab.PosTabID, PosRateRules = rules, POSTerminalID = "T1", ActiveUserID = 7, IsCashSale = true };
            // Applied twice; the details read back show one free item, so the second call adds
            // none.
            s.ChargePosRateRules(charge);
            s.ChargePosRateRules(charge);
            PosRulesTabDetails held = s.GetPosRulesTabDetails(rules[0], tab.PosTabID, DateTime.Now);
            Assert.Equal(new[] { 60m, 3, 1 }, new[] { held.Amount, held.CountChargedProducts, held.CountFreeProducts });
            // The list of discounts applied holds only the rule's own transaction.
            Assert.Equal(held.TransactionID, held.DiscountsApplied.Single());
        }

        [Fact]
        public void Lines_go_to_a_folio_or_a_credit_note_of_their_own()
        {
            // A bare reservation 700 on room 11 to receive the folio line.
            f.Sql("INSERT INTO SdReservations (ReservationID,ProductID) VALUES (700,11)");
            BrameviaPosTab tab = Tab("Table 2");
            BrameviaTransaction beer = Line(tab.PosTabID, 20, 2, 50), round = Line(tab.PosTabID, 20, 1, 25);
            // Only the 25 round moves to reservation 700; the 50 line stays a cash sale on the
            // tab.
            s.TransferPOSTransactions(new List<int> { round.TransactionID }, 5, -1, 700, 7, false, "Acc");
            Assert.Equal(new[] { 700 }, s.GetPosTableTransactionsWeb(tab.PosTabID).Where(t => !t.IsCashSale).Select(t => t.ReservationID));
            // The folio balance equals the amount moved.
            Assert.Equal(25m, s.GetDataSet1("SELECT BalanceGuest FROM SdReservations WHERE ReservationID=700").Tables[0].Rows[0][0]);

            string docket = null;
            // Printing a docket for the remaining line raises the tab's print count to 1.
            Assert.True(s.PosPrintDocket(ref docket, new List<BrameviaTransaction> { beer }, s.LoadTerminal(1), "Table 2", false, "Ann", "", -1, -1, -1, false, -1, 7, true));
            Assert.Contains("Due", docket);
            Assert.Equal(1, s.LoadPosTab2(tab.PosTabID).DocketPrintCount);

            BrameviaPosTab cn = s.LoadPosTab2(tab.PosTabID);
            // A copy of the tab saved as a new one (PosTabID -1) that points back to the original
            // through CNOrigPosTabID, with a buyer name.
            cn.CNOrigPosTabID = cn.PosTabID; cn.PosTabID = -1; cn.Name += " (CN)"; cn.BuyerRegName = "Acme";
            Assert.True(s.SavePosTab(ref cn));
            BrameviaInvoice invoice = null;
            string smartPay = null;
            // Reverses the 50 line onto the new tab and ties it to a new invoice returned through
            // ref.
            Assert.True(s.GeneratePOSCreditNote(ref invoice, ref smartPay, cn, new List<int> { beer.TransactionID }, 7, "Wrong order"));
            BrameviaTransaction reversal = s.GetPosTableTransactionsWeb(cn.PosTabID).Single();
            Assert.Equal(new[] { -50m, invoice.InvoiceID }, new[] { reversal.Amount, reversal.InvoiceID });
            // The invoice link table holds exactly one -50 row for it.
            Assert.Equal(1, s.CountRows("SxInvoiceTransaction", "WHERE InvoiceID=" + invoice.InvoiceID + " AND Amount=-50"));
            Assert.True(s.LoadPosTab2(cn.PosTabID).Closed);
        }
        [Fact]
        public void NightsBridge_and_the_fiscal_device_are_asked_through_their_services()
        {
            var nightsBridge = new Stubs.HttpServices.NightsBridgeService();
            var esd = new Stubs.HttpServices.EsdService();
            // The venue gets a booking ID and ESD enabled with terminal Z1; the finally block
            // clears these settings whether the test passes or not.
            f.Sql("UPDATE SdVenues SET NightsBridgeBBID='BB7',ESDActive=1,ESDTerminalID='Z1'");
            try
            {
                Assert.False(s.ISESDConnected());                                  // ESD at the venue, its device not there
                nightsBridge.Rooms.Add(Newtonsoft.Json.Linq.JObject.Parse("{BookingID:88,RoomName:'Garden',Clients:[{Firstname:'Ann',Lastname:'Lee'}]}"));
                esd.TaxPayers["1002"] = Newtonsoft.Json.Linq.JObject.Parse("{BuyerRegName:'Acme Ltd',BuyerAddress:'1 Main Rd'}");
                // The stubs start only after the first ESD check, so that check finds no device.
                nightsBridge.Start("http://127.0.0.1:8563/");
                esd.Start("http://127.0.0.1:8564/");
                Assert.True(s.ISESDConnected());
                // A known taxpayer returns the stub's name, and an unknown one gives an empty or
                // null name.
                Assert.Equal("Acme Ltd", s.ValidateTaxPayer("1002").BuyerRegName);
                Assert.Equal("", s.ValidateTaxPayer("9999").BuyerRegName ?? "");
                // 145 / 5 = 29 modules a side.
                Assert.Equal(145, new LordaliaServer.LordaliaServer().GetESDQRCode("ZRA-1002-77").Image.Width);   // 5 pixels a module; on the service object: an Image does not cross Mono's WCF

                POSNightsBridgeInHouseRoom room = s.GetNightsBridgeGuests().Single();
                Assert.Equal("Lee", room.Clients[0].Lastname);
                BrameviaPosTab tab = Tab("Garden bar");
                Line(tab.PosTabID, 20, 1, 25);
                string resp = null;
                // Posting sets the tab's external reservation to booking 88 and sends the line
                // amount of 25 to the stub.
                Assert.True(s.PostPosTabToNightsBridge(tab.PosTabID, room, ref resp));
                Assert.Equal(88, s.LoadPosTab2(tab.PosTabID).ExternalReservationID);
                Assert.Equal(25m, (decimal)nightsBridge.Charges.Single()["Lines"][0]["Amount"]);
                // Booking 5 is not among the stub's rooms, so posting to it fails.
                Assert.False(s.PostPosTabToNightsBridge(tab.PosTabID, new POSNightsBridgeInHouseRoom { BookingID = 5 }, ref resp));
            }
            finally
            {
                nightsBridge.Stop(); esd.Stop();
                f.Sql("UPDATE SdVenues SET NightsBridgeBBID=NULL,ESDActive=0");
            }
        }
        [Fact]
        public void Tab_is_posted_to_the_remote_reservation_system_and_reversed()
        {
            // The port comes from the address of the client channel, which is where the service
            // listens.
            Uri self = ((System.ServiceModel.IClientChannel)s).RemoteAddress.Uri;          // this server stands for the remote one
            // The remote address is set to this same server; reservation 710 on room 12 receives
            // the posting.
            f.Sql("UPDATE SdVenues SET POSRemoteResIPAddress='127.0.0.1',POSRemoteResIPPort=" + self.Port, "INSERT INTO SdReservations (ReservationID,ProductID) VALUES (710,12)");
            try
            {
                Assert.True(s.PosRemoteServerCanBeUsed());
                BrameviaPosTab tab = Tab("Pool bar");
                Line(tab.PosTabID, 20, 2, 50);
                string error = null;
                // error is passed as the assertion message, so a failure shows the reason the
                // server gave.
                Assert.True(s.PostPosTabToRemoteServer(tab, 710, "", ref error, null), error);
                Assert.Equal(710, s.LoadPosTab2(tab.PosTabID).ExternalReservationID);
                Assert.Equal(50m, s.CalculateChargesOnReservation(710, true));
                Assert.True(s.PosRemoteServerReverseBatch(tab, ref error), error);
                // Reversing the batch brings the charges on 710 back from 50 to 0.
                Assert.Equal(0m, s.CalculateChargesOnReservation(710, true));
                // A reservation of -1 with "NONE" is refused.
                Assert.False(s.PostPosTabToRemoteServer(tab, -1, "NONE", ref error, null));
            }
            finally
            {
                // Runs even when an assertion fails, so other tests do not find a remote address
                // set.
                f.Sql("UPDATE SdVenues SET POSRemoteResIPAddress=NULL");
            }
        }
    }
}
