/*
 * Exercises the LANREVO booking classes end to end against the CrsDatabase fixture, which xUnit
 * creates once for the class and passes to the constructor. Each test takes fresh venue IDs from
 * NewVenue, seeds the rows it needs through the fixture's helpers, then saves domain objects and
 * reads them back through their own load calls or direct SQL. Because the database is shared,
 * assertions only look at rows filtered by the test's own venue or reservation ID.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using LANREVO;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    /// <summary>The booking engine's reservation jobs against the CRS database (SQL Server stand-in).</summary>
    public class CrsReservationTests : IClassFixture<CrsDatabase>
    {
        /// <summary>
        /// RoomType is passed as the product type ID both to AddVenue and to the rates, and
        /// RateName as the rate name ID, so the rows a test seeds and the reservations it builds
        /// match.
        /// </summary>
        const int Channel = CrsDatabase.Channel, RoomType = 10, RateName = 3;
        readonly CrsDatabase mDb;

        public CrsReservationTests(CrsDatabase db)
        {
            mDb = db;
        }

        /// <summary>
        /// Builds a confirmed stay for two adults with one guest contact; departure is arrival plus
        /// nights, so arrival today+3 with 2 nights departs today+5.
        /// </summary>
        static SdlReservation NewReservation(int venue, int room, DateTime arrival, int nights)
        {
            var res = new SdlReservation
            {
                VenueID = venue, ChannelID = Channel, ProductID = room, ProductTypeID = RoomType, RateNameID = RateName, DateArrival = arrival,
                DateDeparture = arrival.AddDays(nights), Adults = 2, ReservationStatusID = Row_ReservationStatus.Confirmed, WebResNumber = "W" + venue,
                Remarks = "Late arrival", BookedByName = ""
            };
            res.addContact(new SdlContact { FirstName = "Ann", LastName = "Smith", Email = "ann@guest.example", VenueID = venue });
            return res;
        }

        [Fact]
        public void ReservationIsSavedAndLoadedBack()
        {
            int venue = mDb.NewVenue();
            CrsDatabase.AddVenue(venue, Channel, RoomType, 101);
            var res = NewReservation(venue, 101, DateTime.Today.AddDays(3), 2);

            Assert.True(res.save());

            var back = new SdlReservation();
            Assert.True(back.load(res.Row_ReservationID));
            // Elements are compared with object.Equals, so Adults must be expected as a short: a
            // boxed int 2 would not equal it.
            Assert.Equal(new object[] { venue, 101, DateTime.Today.AddDays(3), DateTime.Today.AddDays(5), (short)2, "Late arrival", "W" + venue },
                new object[] { back.VenueID, back.ProductID, back.DateArrival, back.DateDeparture, back.Adults, back.Remarks, back.WebResNumber });
            var guest = Assert.Single(back.Contacts);
            Assert.Equal("Ann Smith", guest.getDisplayName());
            // The saved reservation's CRSContactID must point at the contact row added with it.
            Assert.Equal(guest.Row_ContactID, back.CRSContactID);
        }

        [Fact]
        public void WaitlistEntryIsSavedLoadedBackAndChanged()
        {
            // Built with -1; after save, entry.WaitlistID is the ID reloaded below.
            var entry = new BrameviaWaitlist(-1) { ContactID = 12, RateNameID = RateName, UserID = 7, GroupName = "Smith party", ChannelID = Channel, VenueID = mDb.NewVenue(),
                DateArrival = new DateTime(2024, 5, 10, 15, 30, 0), DateDeparture = new DateTime(2024, 5, 12) };
            Assert.True(entry.save());
            var back = new BrameviaWaitlist(entry.WaitlistID);
            // Unset fields come back as defaults: -1 for OtherAccID, BookedByContactID and
            // ReferralID, an empty Remarks, active and not a waitlist; the arrival time of 15:30
            // is dropped, leaving 10 May.
            Assert.Equal(new object[] { 12, -1, "Smith party", "", true, false, new DateTime(2024, 5, 10), -1, -1, entry.VenueID },
                new object[] { back.ContactID, back.OtherAccID, back.GroupName, back.Remarks, back.IsActive, back.IsWaitlist, back.DateArrival, back.BookedByContactID, back.ReferralID, back.VenueID });
            back.GroupName = "Jones";
            // The second save must update the same entry, since it is reloaded by the unchanged
            // WaitlistID.
            Assert.True(back.save());
            Assert.Equal("Jones", new BrameviaWaitlist(entry.WaitlistID).GroupName);
        }

        [Fact]
        public void WaitlistRoomKeepsItsPricePerDay()
        {
            var entry = new BrameviaWaitlist(-1) { ContactID = 12, UserID = 7, ChannelID = Channel, VenueID = mDb.NewVenue(), DateArrival = new DateTime(2024, 6, 1), DateDeparture = new DateTime(2024, 6, 3),
                AccProducts = new System.Collections.Generic.List<BrameviaWaitlist.BrameviaWaitlistProduct> { new BrameviaWaitlist.BrameviaWaitlistProduct { ProductID = 101, Adults = 2, Accommodation = true, PricePerDayUnit = 450.50m } } };
            Assert.True(entry.save());

            // The product list is reloaded with the entry, and its decimal price must keep both
            // decimals.
            Assert.Equal(450.50m, Assert.Single(new BrameviaWaitlist(entry.WaitlistID).AccProducts).PricePerDayUnit);
        }

        [Fact]
        public void ClosingDaysKeepsTheEarlierDaysOfAnOverlappedOpenRule()
        {
            int venue = mDb.NewVenue();
            DateTime day = DateTime.Today.AddDays(5);
            // Seeds an active closed rule from day to day+7.
            CrsDatabase.Exec("INSERT INTO SdRateRules (VenueID,ChannelID,RuleType,RuleValue,FromDate,ToDate,PublicRateID,CompanyRateID,ProductTypeID,Updated,DateCreated,OffsetType,IsActive) " +
                "VALUES (@p0,@p1,@p2,0,@p3,@p4,@p5,0,@p6,1,@p7,'',1)", venue, Channel, (int)SdlDB.RateRuleType.Closed, day, day.AddDays(7), RateName, RoomType, DateTime.Now);

            // The new rule covers day+4 to day+11, overlapping the last four days of the old one.
            Assert.True(RateRule.DeactivateOldRules(new RateRule.Rule { VenueID = venue, ChannelID = Channel, RuleType = (int)SdlDB.RateRuleType.Closed, RuleValue = 1,
                FromDate = day.AddDays(4), ToDate = day.AddDays(11), PublicRateID = RateName, ProductTypeID = RoomType }));

            // Read directly and ordered by RateRuleID, so the old rule comes before any row
            // written for it.
            var rules = new DataTable();
            using (var conn = SdlDB.newConnection())
            using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT FromDate,ToDate,IsActive FROM SdRateRules WHERE VenueID=@p0 ORDER BY RateRuleID", conn))
            {
                cmd.Parameters.AddWithValue("@p0", venue);
                new System.Data.SqlClient.SqlDataAdapter(cmd).Fill(rules);
            }
            // The old rule is deactivated and a new active row keeps its uncovered part: day to
            // day+3, the day before the new rule starts.
            Assert.Equal(new[] { (day, day.AddDays(7), false), (day, day.AddDays(3), true) },
                rules.Rows.Cast<DataRow>().Select(r => ((DateTime)r[0], (DateTime)r[1], (bool)r[2])));
        }

        [Fact]
        public void FreeRoomsAreBundledIntoRunsOfOneCount()
        {
            int venue = mDb.NewVenue();
            DateTime start = DateTime.Today.AddDays(10);
            // Two rooms; the reservation takes room 201 for the nights of start+2 and start+3.
            CrsDatabase.AddVenue(venue, Channel, RoomType, 201, 202);
            Assert.True(NewReservation(venue, 201, start.AddDays(2), 2).save());

            var days = new SdlReservation.availStruct { VenueID = venue, ProductTypeID = RoomType, DateArrival = start, DateDeparture = start.AddDays(5) };
            // The query spans five days from start.
            var runs = SdlReservation.bundleAvailability(days, Channel, 400);

            // Free counts per day are 2, 2, 1, 1, 2, giving three runs; the first two end on their
            // last day, while the last ends on the query's departure date.
            Assert.Equal(new[] { (start, start.AddDays(1), 2), (start.AddDays(2), start.AddDays(3), 1), (start.AddDays(4), start.AddDays(5), 2) },
                runs.Select(r => (r.StartDate, r.EndDate, r.TypeCount)));
        }

        [Fact]
        public void AccommodationIsChargedAndPaymentBalancesIt()
        {
            int venue = mDb.NewVenue();
            // A date in next year lies in the future whenever the test runs, and AddUnitRate seeds
            // every day of its month.
            DateTime arrival = new DateTime(DateTime.Today.Year + 1, 3, 10);
            CrsDatabase.AddVenue(venue, Channel, RoomType, 301);
            CrsDatabase.AddUnitRate(venue, Channel, RateName, RoomType, arrival, 500);
            var res = NewReservation(venue, 301, arrival, 2);
            // SetRateValues must pick up the 500 unit rate seeded for this venue, channel, rate
            // name and room type.
            res.SetRateValues(RateName);
            Assert.Equal(500m, res.PricePerDayUnit);
            Assert.True(res.save());

            Assert.True(SdlTransaction.ChargeAccommodation(res, true, false, true, venue, Channel, 1, 0, 15, "", "", 0, 0, 0, 0, "R", out string msg));
            Assert.Equal("", msg);
            SdlTransaction.CalcReservationBalance(res.Row_ReservationID, out decimal guest, out decimal account);
            // Two nights at 500 give 1000 owed by the guest and none by the account.
            Assert.Equal((1000m, 0m), (guest, account));

            var payment = new SdlTransaction { Row_ReservationID = res.Row_ReservationID, VenueID = venue, ChannelID = Channel, PaymentTypeID = 1, Amount = 1000, Comments = "Cash" };
            Assert.True(payment.Save(0));
            var back = new SdlReservation();
            // Balances are read from a reloaded reservation, so the 1000 payment must have been
            // stored against it.
            back.load(res.Row_ReservationID);
            Assert.Equal((0m, 0m), (back.BalanceGuest, back.BalanceCompany));
        }

        [Fact]
        public void ChargesWithAFractionalTaxAreSavedUnderACommaCulture()
        {
            int venue = mDb.NewVenue();
            CrsDatabase.AddVenue(venue, Channel, RoomType, 601);
            var res = NewReservation(venue, 601, DateTime.Today.AddDays(3), 1);
            Assert.True(res.save());
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator; the fractional tax 15.5 must still be
            // stored as 15.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(new SdlTransaction { Row_ReservationID = res.Row_ReservationID, VenueID = venue, ProductID = 601, Amount = 115.50m, Comments = "Dinner" }.Save(15.5f));
                Assert.True(new SdlQuoteTransaction { Row_ReservationID = res.Row_ReservationID, VenueID = venue, ProductID = 601, Amount = 115.50m, Comments = "Quoted dinner" }.Save(15.5f));
            }
            finally
            {
                // Restored in finally so later tests on this thread are unaffected, even if a save
                // throws.
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // One TaxPerc per save is expected, both read through GetResTrans.
            Assert.Equal(new[] { 15.5, 15.5 }, SdlTransaction.GetResTrans(res.Row_ReservationID).Select(t => t.TaxPerc));
        }

        [Fact]
        public void PackageIsChargedForEveryRoomNightWhenDepartureIsEarlierInTheDay()
        {
            int venue = mDb.NewVenue();
            DateTime arrival = new DateTime(DateTime.Today.Year + 1, 4, 10);
            CrsDatabase.AddVenue(venue, Channel, RoomType, 701);
            // 31 entries cover any month; the Unit column gets 80 for every day.
            string days = string.Join(",", Enumerable.Repeat("80", 31)), zeros = string.Join(",", Enumerable.Repeat("0", 31));
            // ProductID 900 with IsPackage 1 is the package the charge below must add.
            CrsDatabase.Exec("INSERT INTO SdMonthRates (VenueID,ChannelID,RateNameID,ProductID,MonthVal,YearVal,RateType,IsActive,IsPackage,Single,Sharing,ExtraAdult," +
                "Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity) VALUES (@p0,@p1,@p2,900,@p3,@p4,0,1,1,@p5,@p5,@p5,@p5,@p5,@p5,@p6,@p5,@p5,@p5,@p5,@p5)",
                venue, Channel, RateName, (byte)arrival.Month, (short)arrival.Year, zeros, days);
            var res = NewReservation(venue, 701, arrival.AddHours(14), 2);
            // Arrival at 14:00 and departure at 10:00 two days later span 44 hours, under two full
            // days, but still two room nights.
            res.DateDeparture = arrival.AddDays(2).AddHours(10);
            res.PricePerDayUnit = 500;
            Assert.True(res.save());

            Assert.True(SdlQuoteTransaction.ChargeAccommodation(res, true, false, true, venue, Channel, 1, 0, 15, "", "", 0, 0, 0, 0, "R", out string msg));

            // The package line must be charged for both nights, not for the single whole day the
            // hours span.
            Assert.Equal((short)2, SdlTransaction.GetResTrans(res.Row_ReservationID).Single(t => t.ProductID == 900).Quantity);
        }

        [Fact]
        public void PackageIsPricedForTheDayOfArrival()
        {
            int venue = mDb.NewVenue();
            DateTime arrival = new DateTime(DateTime.Today.Year + 1, 4, 10);
            CrsDatabase.AddVenue(venue, Channel, RoomType, 801);
            // The arrival day costs 80 and every other day 95.
            string days = string.Join(",", Enumerable.Range(1, 31).Select(d => d == arrival.Day ? "80" : "95")), zeros = string.Join(",", Enumerable.Repeat("0", 31));
            CrsDatabase.Exec("INSERT INTO SdMonthRates (VenueID,ChannelID,RateNameID,ProductID,MonthVal,YearVal,RateType,IsActive,IsPackage,Single,Sharing,ExtraAdult," +
                "Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity) VALUES (@p0,@p1,@p2,900,@p3,@p4,0,1,1,@p5,@p5,@p5,@p5,@p5,@p5,@p6,@p5,@p5,@p5,@p5,@p5)",
                venue, Channel, RateName, (byte)arrival.Month, (short)arrival.Year, zeros, days);
            var res = NewReservation(venue, 801, arrival, 2);
            res.PricePerDayUnit = 500;
            Assert.True(res.save());

            Assert.True(SdlQuoteTransaction.ChargeAccommodation(res, true, false, true, venue, Channel, 1, 0, 15, "", "", 0, 0, 0, 0, "R", out string msg));

            // Both nights take the arrival day's price: 2 × 80 = 160, where per-day prices would
            // give 175.
            Assert.Equal(160m, SdlTransaction.GetResTrans(res.Row_ReservationID).Single(t => t.ProductID == 900).Amount);
        }

        [Fact]
        public void VenueAfterOneWithABadAddressIsStillMailed()
        {
            int first = mDb.NewVenue(), second = mDb.NewVenue();
            CrsDatabase.AddVenue(first, Channel, RoomType);
            CrsDatabase.AddVenue(second, Channel, RoomType);
            // The first venue's admin address has no @, while the second's is well formed.
            CrsDatabase.Exec("UPDATE SdVenues SET AdminEmail='desk.venue.example' WHERE VenueID=@p0", first);
            CrsDatabase.Exec("UPDATE SdVenues SET AdminEmail='front@second.example' WHERE VenueID=@p0", second);
            var room = new SdlTempBooking.ProductInfo { IsAccom = true, Description = "Double", Amount = 500, DepositAmount = 100, DateArrive = DateTime.Today, DateDepart = DateTime.Today.AddDays(1), Adults = 2 };
            var bookings = new[] { first, second }.Select(v => new SdlTempBooking { VenueID = v, LastName = "Smith", Products = new System.Collections.ArrayList { room } }).ToList();
            string kept = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            // The test expects the server on port 25 to keep each received message as an .eml file
            // in kept.
            using (new MailServer.SmtpServer(25, kept))
                SdlTempBooking.SendBookingEmailVenue("V1", "R", bookings, new System.Collections.Generic.List<string> { "Venue " + second + " - W2" });

            // Exactly one message must exist, and it must reach the second venue, so the bad first
            // address does not stop the later venue from being mailed.
            Assert.Contains("front@second.example", System.IO.File.ReadAllText(System.IO.Directory.GetFiles(kept, "*.eml").Single()));
            System.IO.Directory.Delete(kept, true);
        }

        [Fact]
        public void StatusReportListsChargesAndPaymentsPerReservation()
        {
            int venue = mDb.NewVenue();
            CrsDatabase.AddVenue(venue, Channel, RoomType, 401, 402);
            var inHouse = NewReservation(venue, 401, DateTime.Today, 1);
            // Only this reservation is in house; the other stays confirmed and must be left out of
            // the report.
            inHouse.ReservationStatusID = Row_ReservationStatus.InHouse;
            Assert.True(inHouse.save());
            Assert.True(NewReservation(venue, 402, DateTime.Today, 1).save());
            Assert.True(new SdlTransaction { Row_ReservationID = inHouse.Row_ReservationID, VenueID = venue, PaymentTypeID = 1, Amount = 250 }.Save(0));

            DataTable report = LiteReports.ReservationsByStatus(venue, Row_ReservationStatus.InHouse).Tables[0];

            DataRow row = Assert.Single(report.Rows.Cast<DataRow>());
            Assert.Equal(inHouse.Row_ReservationID, Convert.ToInt32(row["Row_ReservationID"]));
            Assert.Equal("Ann Smith", row["Guest"]);
            // The 250 payment appears negated, as -250, in the guest payment column.
            Assert.Equal(-250m, Convert.ToDecimal(row["TransPayGuest"]));
        }

        [Fact]
        public void FailedExtraProductSaveKeepsTheStoredExtras()
        {
            int venue = mDb.NewVenue();
            CrsDatabase.AddVenue(venue, Channel, RoomType, 501);
            var res = NewReservation(venue, 501, DateTime.Today.AddDays(3), 2);
            res.AddExtraProduct(new SdlExtraProduct { ProductID = 7, Quantity = 2, Price = 50, Description = "Breakfast" });
            Assert.True(res.save());

            // The null in the list must make SaveAll throw.
            Assert.ThrowsAny<Exception>(() => SdlExtraProduct.SaveAll(res.Row_ReservationID,
                new[] { new SdlExtraProduct { ProductID = 8, Quantity = 1, Price = 20, Description = "Wine" }, null }));

            // After the throw only Breakfast may remain: the stored extra is neither removed nor
            // joined by Wine.
            Assert.Equal("Breakfast", Assert.Single(SdlExtraProduct.LoadAll(res.Row_ReservationID)).Description);
        }
    }
}
