// BelraBex's newer layer against the SQL Server stand-in: charges priced from month rates with their levies
// and taxes, the accounting export's summary ledger lines, a goods-received voucher saved through SBase, and
// the credit-limit slip (POSSlipBuilder).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;
using BelraBex;
using Enterprise.Tests.SqlServer;
using POSSlipBuilder.Unformatted;
using Xunit;
using static BelraBex.Structs;

namespace Enterprise.Tests.BelraBexTests
{
    public class BelraBexTests : IClassFixture<SqlServerFixture>, IDisposable
    {
        /// <summary>
        /// Fixture shared by the class's tests; its Open supplies the connection used by Exec and
        /// Scalar.
        /// </summary>
        readonly SqlServerFixture server;
        /// <summary>
        /// The only venue installed for a test. Its name and phone head the credit-limit slip, its
        /// empty website is left off, and the summary test sets PostPaymentsSummary on it. Each
        /// test gets a new instance, so that change does not carry over.
        /// </summary>
        readonly SdlVenueInfo venue = new SdlVenueInfo { VenueID = 1, Name = "Kruger Lodge", TelBusiness = "013 555 0101", WebSite = "" };

        /// <summary>
        /// Installs the one venue and resets the venue cache, so each test starts from a reset
        /// cache.
        /// </summary>
        public BelraBexTests(SqlServerFixture server)
        {
            this.server = server;
            GarletorVenues.mVenues = new[] { venue };
            GarletorCache.ActiveVenue = null;   // the older venue cache's, as when no server has picked one
            GarletorCache.Reset();
        }

        public void Dispose()
        {
            // Undoes the constructor's setup: clears the venue list and resets the cache again.
            GarletorVenues.mVenues = null;
            GarletorCache.Reset();
        }

        /// <summary>
        /// Runs each statement in turn on one connection without a transaction, so statements
        /// before a failing one stay applied.
        /// </summary>
        void Exec(params string[] sql)
        {
            using (SqlConnection c = server.Open())
                foreach (string s in sql) new SqlCommand(s, c).ExecuteNonQuery();
        }

        object Scalar(string sql)
        {
            // Returns the first column of the first row: null when the query returns no rows, and
            // DBNull when the value is NULL.
            using (SqlConnection c = server.Open()) return new SqlCommand(sql, c).ExecuteScalar();
        }

        /// <summary>
        /// A day list for a month rate: 31 comma-separated copies of v, one per possible day. The
        /// value is written in the current culture, which gives whole numbers such as 1000 no
        /// decimal mark.
        /// </summary>
        static string Days(decimal v) => string.Join(",", Enumerable.Repeat(v.ToString(), 31));

        [Fact]
        public void Stay_is_charged_from_the_month_rates_with_its_levy_and_tax()
        {
            // Room type 1 has 15% VAT and a 5-day rule at 0%. The Rack rate charges 1000 per adult
            // and 200 per child in March 2024, with a 1% levy included in the price and taxed at
            // 15%. Reservation 10 is 2 adults and 1 child for 10 to 12 March, two nights.
            Exec("INSERT INTO SdlProductTypes (ProductTypeID,ProductTypeType,IsActive,Name) VALUES (1,'1',1,'Rooms')",
                "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive) VALUES (1,'R1','Double room',1,1)",
                "INSERT INTO SdlTaxes (TaxID,Percentage,Name,IsActive,RuleActive,RuleDays,RulePercentage) VALUES (1,15,'VAT',1,1,5,0)",
                "INSERT INTO SxProductTypeTax (LinkID,ProductTypeID,TaxID) VALUES (1,1,1)",
                "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (1,'Rack',1,0)",
                "INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductTypeID,RateType,IsActive,IsPackage,Adult2,Child1) VALUES (3,2024,1,1,2,1,0,'" + Days(1000) + "','" + Days(200) + "')",
                "INSERT INTO SdlLevies (LevyID,Name,Description,Amount,AmountType,AccomOnly,IsActive) VALUES (1,'Tourism','Tourism levy',1,1,1,1)",
                "INSERT INTO SxRateNameLevy (LinkID,RateNameID,LevyID,IncludedInPrice) VALUES (1,1,1,1)",
                "INSERT INTO SxLevyTax (LinkID,LevyID,TaxID) VALUES (1,1,1)",
                "INSERT INTO SdReservations (ReservationID,ProductID,RateNameID,Adults,Child1,Child2,Child3,DateArrival,DateDepart,IsActive,Agent_AccountID) VALUES (10,1,1,2,1,0,0,'2024-03-10','2024-03-12',1,5)");
            var res = new BrameviaReservation(10);

            List<BrameviaTransaction> trans = new BrameviaTransactionGenerate().ChargeReservationForInvoice(res, new BillAccount { AccountID = 5 }, 1, res.DateArrival);

            var rooms = trans.Where(t => t.ProductID == 1).ToList();
            // Two room lines per night, one for the adults and one for the child.
            Assert.Equal(new[] { 10, 10, 11, 11 }, rooms.Select(t => t.DateEffective.Day));
            Assert.Equal(new[] { 1980m, 198m }, rooms.Take(2).Select(t => t.Amount));   // 2 adults at 1000, a child at 200, less the 1% levy in the price
            Assert.Equal(258.26m, Math.Round(rooms[0].Tax1, 2));                        // 15% held in 1980
            var levies = trans.Where(t => t.LevyID == 1).ToList();
            // Levy lines follow the same split each night: 1% of 2000 = 20 and 1% of 200 = 2.
            Assert.Equal(new[] { 20m, 2m, 20m, 2m }, levies.Select(t => t.Amount));
            // 15% held in 20 is 20 × 15 / 115 = 2.61, just as 1980 × 15 / 115 = 258.26 above.
            Assert.Equal(2.61m, Math.Round(levies[0].Tax1, 2));
            // Two nights of 1980 + 198 + 20 + 2 = 2200 make 4400.
            Assert.Equal(4400m, trans.Sum(t => t.Amount));
            Assert.All(trans, t => Assert.Equal(10, t.ReservationID));

            Exec("UPDATE SdReservations SET DateDepart='2024-03-17' WHERE ReservationID=10");   // 7 nights: past the tax's 5-day rule
            // Recharged from a freshly loaded reservation with an empty bill account after the
            // departure change.
            var longStay = new BrameviaTransactionGenerate().ChargeReservationForInvoice(new BrameviaReservation(10), new BillAccount(), 1, res.DateArrival);
            // Seven nights, each with two room lines and two levy lines: 7 × 4 = 28.
            Assert.Equal(28, longStay.Count);
            Assert.All(longStay.Where(t => t.ProductID == 1), t => Assert.Equal(0m, t.Tax1));
        }

        [Fact]
        public void Month_rates_with_cents_are_charged_alike_under_a_comma_decimal_culture()
        {
            // One night in a cabin at a Unit rate of 850.50 per day, with no tax or levy linked.
            // The day list is written with a point as the decimal mark.
            Exec("INSERT INTO SdlProductTypes (ProductTypeID,ProductTypeType,IsActive,Name) VALUES (21,'1',1,'Cabins')",
                "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive) VALUES (21,'K1','Cabin 1',21,1)",
                "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (21,'Cabin',1,0)",
                "INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductTypeID,RateType,IsActive,IsPackage,Unit) VALUES (3,2024,21,21,0,1,0,'" + string.Join(",", Enumerable.Repeat("850.50", 31)) + "')",
                "INSERT INTO SdReservations (ReservationID,ProductID,RateNameID,Adults,Child1,Child2,Child3,DateArrival,DateDepart,IsActive,Agent_AccountID) VALUES (21,21,21,2,0,0,0,'2024-03-10','2024-03-11',1,5)");
            // The thread culture is switched to German, whose decimal mark is a comma, and
            // restored in finally so that later tests run under the previous one.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var res = new BrameviaReservation(21);

                List<BrameviaTransaction> trans = new BrameviaTransactionGenerate().ChargeReservationForInvoice(res, new BillAccount { AccountID = 5 }, 1, res.DateArrival);

                Assert.Equal(new[] { 850.50m }, trans.Select(t => t.Amount));   // the stored day list is written with a point
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void Yearly_fixed_task_started_after_its_day_first_falls_due_the_next_year()
        {
            // Month 2 with Offset 10 is 10 March, as the comment and the assertion show. Starting
            // on 20 March 2024, that day has already passed.
            var rule = new SdlRecurrence(1) { Type = SdlRecurrence.RecurrenceType.Yearly, Fixed = true, Month = 2, Offset = 10, EndDate = new DateTime(2030, 1, 1) };   // 10 March

            Assert.True(rule.findFirstRecurrence(new DateTime(2024, 3, 20), out DateTime first));
            // So the first date falls a year on.
            Assert.Equal(new DateTime(2025, 3, 10), first);
        }

        [Fact]
        public void Yearly_task_on_a_weekday_already_past_falls_due_in_its_month_next_year()
        {
            // Last Friday of March.
            var rule = new SdlRecurrence(1) { Type = SdlRecurrence.RecurrenceType.Yearly, Month = 2, OffsetTypeProperty = (int)SdlRecurrence.OffsetType.Last, FridayChecked = true, EndDate = new DateTime(2030, 1, 1) };

            Assert.True(rule.findFirstRecurrence(new DateTime(2024, 3, 30), out DateTime first));   // last Friday of March 2024 was the 29th
            // The last Friday of March 2025 is the 28th, since the 31st is a Monday.
            Assert.Equal(new DateTime(2025, 3, 28), first);
        }

        [Fact]
        public void Fortnightly_task_done_on_a_Saturday_next_falls_due_two_weeks_on()
        {
            // Every second week, on Monday and Saturday.
            var rule = new SdlRecurrence(1) { Type = SdlRecurrence.RecurrenceType.Weekly, Interval = 2, MondayChecked = true, SaturdayChecked = true, EndDate = new DateTime(2030, 1, 1) };

            // 9 March 2024 is the Saturday of the week that starts Monday 4 March. The following
            // week is skipped, so the next date is Monday 18 March.
            Assert.True(rule.getNextRecurrence(new DateTime(2024, 3, 9), out DateTime next));
            Assert.Equal(new DateTime(2024, 3, 18), next);
        }

        [Fact]
        public void Monthly_task_on_the_31st_keeps_its_day_after_a_short_month()
        {
            // The 31st of each month.
            var rule = new SdlRecurrence(1) { Type = SdlRecurrence.RecurrenceType.Monthly, Fixed = true, Offset = 31, EndDate = new DateTime(2030, 1, 1) };

            Assert.True(rule.getNextRecurrence(new DateTime(2024, 1, 31), out DateTime feb));
            Assert.True(rule.getNextRecurrence(feb, out DateTime mar));
            // February 2024 has 29 days, so that date is clamped to the 29th. The next date goes
            // back to the 31st rather than staying on the 29th.
            Assert.Equal(new[] { new DateTime(2024, 2, 29), new DateTime(2024, 3, 31) }, new[] { feb, mar });
        }

        [Fact]
        public void Group_is_charged_to_its_master_when_the_master_charges_a_conference_it_has_not()
        {
            // Reservation 81 heads group 81 and has ChargeConference set, while 82 is in the group
            // under another agent; each is one night at 500.
            Exec("INSERT INTO SdlProductTypes (ProductTypeID,ProductTypeType,IsActive,Name) VALUES (81,'1',1,'Chalets')",
                "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive) VALUES (81,'C1','Chalet 1',81,1),(82,'C2','Chalet 2',81,1)",
                "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (81,'Group',1,0)",
                "INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductTypeID,RateType,IsActive,IsPackage,Unit) VALUES (3,2024,81,81,0,1,0,'" + Days(500) + "')",
                "INSERT INTO SdReservations (ReservationID,ProductID,RateNameID,Adults,Child1,Child2,Child3,DateArrival,DateDepart,IsActive,Agent_AccountID,Group_ReservationID,ChargeConference) VALUES "
                + "(81,81,81,2,0,0,0,'2024-03-10','2024-03-11',1,5,81,1),(82,82,81,2,0,0,0,'2024-03-10','2024-03-11',1,6,81,0)");

            List<BrameviaTransaction> trans = new BrameviaTransactionGenerate().ChargeGroupReservations(new BrameviaReservation(81), true, false, 1, new DateTime(2024, 3, 10));

            // Exactly two lines come back, one for each room.
            Assert.Equal(new[] { 81, 82 }, trans.Select(t => t.ProductID).OrderBy(id => id));
            Assert.All(trans, t => Assert.Equal(81, t.ReservationID));   // no conference to carry them: the master does
        }

        [Fact]
        public void Removing_a_rate_the_agent_does_not_hold_keeps_the_rates_it_holds()
        {
            var rates = new BrameviaAccountRates(0);
            rates.insertRate(new BrameviaAccountRates.AccountRatesInfo { mRateNameID = 1, mCommission = 10 });

            // Removing rate 2, which is not held, reports false and leaves rate 1 in place.
            Assert.False(rates.removeRate(2));
            Assert.Equal(new[] { 1 }, rates.AgentRates.Select(r => r.mRateNameID));
            rates.insertRate(new BrameviaAccountRates.AccountRatesInfo { mRateNameID = 3, mCommission = 5 });
            Assert.False(rates.removeRate(2));   // nor with two held
            Assert.Equal(new[] { 1, 3 }, rates.AgentRates.Select(r => r.mRateNameID));
        }

        /// <summary>
        /// Day-end 7 holds two taxed sales on 1000, a levy on 1100 and two payments on 8400;
        /// day-end 8 holds an untaxed 999 on 1000.
        /// </summary>
        [Fact]
        public void Summary_totals_post_one_line_per_ledger_code_and_tax()
        {
            venue.PostPaymentsSummary = true;
            var close = new DateTime(2024, 3, 31);
            // Builds one export row dated the day before close. A non-zero tax gives TaxID 1 at
            // 15%, while a zero tax leaves both at 0.
            AccountingTransStruct Tran(int recon, string gl, decimal amount, decimal tax, int levy = 0, int payment = 0) => new AccountingTransStruct
            { ReconID = recon, GLCode = gl, GLDescription = gl, Amount = amount, TaxAmount = tax, TaxID = tax == 0 ? 0 : 1, TaxPercentage = tax == 0 ? 0 : 15, LevyID = levy, PaymentTypeID = payment, EffectiveDate = close.AddDays(-1) };
            var data = new AccountingExportStruct
            {
                Balances = new AccountingBalanceStruct { Debtor = "GUESTS", CloseDate = close },
                Transactions = new List<AccountingTransStruct> { Tran(7, "1000", 115, 15), Tran(7, "1000", 230, 30), Tran(8, "1000", 999, 0), Tran(7, "1100", 10, 0, levy: 1),
                    Tran(7, "8400", 200, 0, payment: 1), Tran(7, "8400", 155, 0, payment: 1) }
            };

            // Summarises as a day-end for recon 7 only.
            var lines = SdlAccountingExports.DoSummaryTotals(data, BelraBex.Enums.ReportAccountingType.DayEnd, 7);

            Assert.Equal(new[] { "1000", "1100", "8400" }, lines.Select(l => l.GLCode));
            Assert.Equal(new[] { 345m, 10m, -355m }, lines.Select(l => l.Amount));   // the other day-end's 999 stays out; payments post negated
            // 115 + 230 = 345 gross and 15 + 30 = 45 tax, so 345 − 45 = 300 excluding tax.
            Assert.Equal(300m, lines[0].AmountExl);
            Assert.Equal(45m, lines[0].TaxAmount);
            // The 8400 line comes from payment rows, so it is flagged as a payment.
            Assert.True(lines[2].IsPayment);
        }

        [Fact]
        public void Goods_received_are_saved_through_SBase()
        {
            // The detail sequence starts at 40, so the two details get GoodsIDs 40 and 41, as
            // checked below.
            Exec("UPDATE SsSequences SET NextValue=40 WHERE TableName='SdlGoodsReceivedDetail'");
            var header = new GoodsReceivedHeader
            {
                OrderNumber = "PO-7", InvoiceNumber = "INV-3", Supplier = new SdlAccount { accountID = 9 }, VenueAccountNumber = "K01",
                UserID = 2, StorageAreaID = 3, TaxPercentage = 15, DeliveryCost = 50, DeliveryDate = new DateTime(2024, 3, 5)
            };

            Assert.True(header.Save(""));   // a new order
            // Two details for PO-7: 12 units at 8.50, and 2 received at 30 that make 24 units.
            Assert.True(GoodsReceivedDetails.Save(new List<DetailsStruct> {
                new DetailsStruct { OrderNumber = "PO-7", ProductID = 4, UnitsReceived = 12, UnitPrice = 8.5m, TaxPercentage = 15, TotalUnits = 12, MeasurementID = 1 },
                new DetailsStruct { OrderNumber = "PO-7", ProductID = 6, UnitsReceived = 2, UnitPrice = 30, TaxPercentage = 15, TotalUnits = 24, MeasurementID = 1 } }));
            // The invoice total of 171 and tax of 22.3 are written to the header; 171 reads back
            // as 171.00 below.
            Assert.True(GoodsReceivedHeader.UpdateOrderTotals("PO-7", 171, 22.3));

            Assert.Equal("INV-3|9|50.00|171.00", string.Join("|", Scalar("SELECT InvoiceNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber='PO-7'"),
                Scalar("SELECT SupplierID FROM SdlGoodsReceivedHeader"), Scalar("SELECT DeliveryCost FROM SdlGoodsReceivedHeader"), Scalar("SELECT InvoiceAmount FROM SdlGoodsReceivedHeader")));
            // MIN picks the first detail, and the product 6 line is the second.
            Assert.Equal("40,41", string.Join(",", Scalar("SELECT MIN(GoodsID) FROM SdlGoodsReceivedDetail"), Scalar("SELECT MAX(GoodsID) FROM SdlGoodsReceivedDetail WHERE ProductID=6")));

            header.OrderNumber = "PO-8";   // renumbering moves the details with it
            Assert.True(header.Save("PO-7"));
            // Both details now carry PO-8.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM SdlGoodsReceivedDetail WHERE OrderNumber='PO-8'")));
        }

        [Fact]
        public void Goods_received_note_first_saved_under_its_own_number_is_stored()
        {
            var header = new GoodsReceivedHeader
            {
                OrderNumber = "PO-21", InvoiceNumber = "INV-21", Supplier = new SdlAccount { accountID = 9 }, VenueAccountNumber = "K01",
                UserID = 2, StorageAreaID = 3, DeliveryDate = new DateTime(2024, 3, 6)
            };
            try
            {
                // Saved under its own number while no header with that number exists yet.
                Assert.True(header.Save("PO-21"));   // a new note whose old number is its own
                Assert.Equal("INV-21", Scalar("SELECT InvoiceNumber FROM SdlGoodsReceivedHeader WHERE OrderNumber='PO-21'"));
            }
            finally
            {
                // Removed in finally because the database is shared by the class's tests.
                Exec("DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber='PO-21'");
            }
        }

        [Fact]
        public void Goods_received_and_returned_at_fractional_prices_are_saved_where_the_decimal_mark_is_a_comma()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Switches to a comma decimal culture; finally restores it and removes the rows this
            // test wrote.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var header = new GoodsReceivedHeader
                {
                    OrderNumber = "PO-31", InvoiceNumber = "INV-31", Supplier = new SdlAccount { accountID = 9 }, VenueAccountNumber = "K01",
                    UserID = 2, StorageAreaID = 3, TaxPercentage = 15.5, SupplierDiscount = 2.5, DeliveryCost = 12.50m, DeliveryDate = new DateTime(2024, 3, 6)
                };
                Assert.True(header.Save(""));
                Assert.True(GoodsReceivedDetails.Save(new List<DetailsStruct> {
                    new DetailsStruct { OrderNumber = "PO-31", ProductID = 4, UnitsReceived = 10, UnitPrice = 8.50m, TaxPercentage = 15.5m, TotalUnits = 10, MeasurementID = 1 } }));
                Assert.True(GoodsReceivedHeader.UpdateOrderTotals("PO-31", 98.18, 13.18));
                // The GoodsID assigned to the received line is read back so that the return can
                // refer to it.
                int goodsID = Convert.ToInt32(Scalar("SELECT GoodsID FROM SdlGoodsReceivedDetail WHERE OrderNumber='PO-31'"));
                Assert.True(GoodsReturnedDetails.Save(new List<DetailsStruct> {
                    new DetailsStruct { GoodsID = goodsID, OrderNumber = "PO-31", ProductID = 4, UnitsReceived = 2, UnitPrice = 8.50m, TaxPercentage = 15.5m, TotalUnits = 2, MeasurementID = 1 } }));

                // The supplier discount of 2.5 lands in DiscountAmount and the invoice total of
                // 98.18 in InvoiceAmount, each read back unchanged.
                Assert.Equal(new[] { 15.5m, 2.5m, 12.5m, 98.18m }, new[] { "InvoiceTaxPerc", "DiscountAmount", "DeliveryCost", "InvoiceAmount" }
                    .Select(c => Convert.ToDecimal(Scalar("SELECT " + c + " FROM SdlGoodsReceivedHeader WHERE OrderNumber='PO-31'"))));
                Assert.Equal(8.5m, Convert.ToDecimal(Scalar("SELECT UnitPrice FROM SdlGoodsReceivedDetail WHERE OrderNumber='PO-31'")));
                Assert.Equal(15.5m, Convert.ToDecimal(Scalar("SELECT TaxPerc FROM SdlGoodsReturnedDetail WHERE OrderNumber='PO-31'")));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Exec("DELETE FROM SdlGoodsReceivedHeader WHERE OrderNumber='PO-31'", "DELETE FROM SdlGoodsReceivedDetail WHERE OrderNumber='PO-31'",
                    "DELETE FROM SdlGoodsReturnedDetail WHERE OrderNumber='PO-31'");
            }
        }

        [Fact]
        public void Credit_limit_slip_shows_the_balance_against_the_limits_and_is_logged()
        {
            // Account 50 has a 1000 overall limit and a 300 daily limit. User 3 is the operator,
            // with one charge of 150 from January 2024 and one of 100 dated now.
            Exec("INSERT INTO SdAccounts (AccountID,Name,AccountNumber,HasMaxCreditLimit,MaxCreditLimit,HasDailyCreditLimit,DailyCreditLimit) VALUES (50,'Pool Bar','PB01',1,1000,1,300)",
                "INSERT INTO SdUsers (UserID,Firstname,Lastname,IsActive) VALUES (3,'Ann','Lee',1)",
                "INSERT INTO SdTransactions (AccountID,Amount,DateEffective,DateCreated,ProductID) VALUES (50,150,'2024-01-05','2024-01-05',1)",
                "INSERT INTO SdTransactions (AccountID,Amount,DateEffective,DateCreated,ProductID) VALUES (50,100,GETDATE(),GETDATE(),1)");

            // Built for account 50, with user 3 as the operator.
            string slip = CreditLimitSlip.GetCreditLimitSlip(50, 3);

            // The 12-character venue name and the 18-character telephone line are centred in 40
            // columns: 14 + 12 + 14 and 11 + 18 + 11.
            Assert.StartsWith("              Kruger Lodge              \n           Tel : 013 555 0101           \n\nOperator : Ann Lee\n", slip);
            Assert.DoesNotContain("Website", slip);   // a label without its value is left out
            // The max limit counts all charges, 150 + 100 = 250, while the daily limit counts only
            // today's 100.
            Assert.EndsWith("\n\nAccount Name : Pool Bar\nAccount Number : PB01\n\nMax Credit Limit :  250.00 /  1000.00\nDaily Credit Limit :  100.00 /  300.00", slip);
            // Building the slip writes an activity-log row for the operator.
            Assert.Equal(4, Convert.ToInt32(Scalar("SELECT Category FROM SdlActivityLog WHERE UserID=3")));
            // Account 51 was never inserted, so the slip comes back as an empty string.
            Assert.Equal("", CreditLimitSlip.GetCreditLimitSlip(51, 3));
        }
    }
}
