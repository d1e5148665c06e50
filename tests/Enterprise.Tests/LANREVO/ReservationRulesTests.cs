/*
 * Feeds fixed inputs into the static status helpers of SdlReservation, into fresh SdlReservation
 * instances and into BrameviaRate.bundleRates, then compares the results field by field. UnitRate
 * is the shared input for the bundling facts: it turns a start date and a list of daily prices
 * into one rack-rate message that has one day per price. Each fact builds its own objects, so no
 * state passes between facts and they can run in any order. The bundling facts take their dates
 * from DateTime.Today, so their expected dates move with the calendar rather than being fixed
 * values.
 */
using System;
using System.Drawing;
using LANREVO;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    /// <summary>Rules of the booking engine that need no database: status texts and colours, rate bundling, guest and extra lists.</summary>
    public class ReservationRulesTests
    {
        /// <summary>
        /// The last row passes 99, which is not one of the listed statuses; the test expects "N/A"
        /// for both texts and Salmon for both colours.
        /// </summary>
        [Theory]
        [InlineData(Row_ReservationStatus.Provisional, "P", "Provisional", "Aqua", "Black")]
        [InlineData(Row_ReservationStatus.Confirmed, "C", "Confirmed", "Yellow", "Black")]
        [InlineData(Row_ReservationStatus.InHouse, "In", "In House", "Lime", "Black")]
        [InlineData(Row_ReservationStatus.CheckedOut, "O", "Checked Out", "DarkGreen", "White")]
        [InlineData(Row_ReservationStatus.ActiveOut, "A", "Active Out", "Red", "Black")]
        [InlineData(Row_ReservationStatus.OutOfService, "OS", "Out of Service", "LightGray", "Black")]
        [InlineData(99, "N/A", "N/A", "Salmon", "Salmon")]
        public void StatusHasItsTextsAndColours(int status, string text, string longText, string back, string fore)
        {
            Assert.Equal(text, SdlReservation.getStatusText(status));
            Assert.Equal(longText, SdlReservation.getStatusTextLong(status));
            // Color equality compares the colour's name as well as its ARGB value, so these pass
            // only if the helpers return named colours.
            Assert.Equal(Color.FromName(back), SdlReservation.getStatusBackColor(status));
            Assert.Equal(Color.FromName(fore), SdlReservation.getStatusForeColor(status));
        }

        [Fact]
        public void RemovingAnotherContactKeepsTheOnlyContact()
        {
            var res = new SdlReservation();
            res.addContact(new SdlContact { Row_ContactID = 5, FirstName = "Ann" });

            // No contact with ID 6 was added, so after the call the list must still hold exactly
            // one contact, and that contact must have ID 5.
            res.removeContact(6);

            Assert.Equal(5, Assert.Single(res.Contacts).Row_ContactID);
        }

        [Fact]
        public void RemovingAnotherChargeNumberKeepsTheOnlyExtraProduct()
        {
            var res = new SdlReservation();
            res.AddExtraProduct(new SdlExtraProduct { ProductID = 7, Description = "Breakfast" });

            // The only extra product was added with ProductID 7 and nothing was added under 2, so
            // the single Breakfast item must remain.
            res.RemoveExtraProduct(2);

            Assert.Equal("Breakfast", Assert.Single(res.ExtraProducts).Description);
        }

        static BrameviaRate.BundleMessage UnitRate(DateTime start, params decimal[] prices)
        {
            // EndDate is the start plus prices.Length − 1 days, giving one day per element of
            // mUnit; five prices starting tomorrow end four days after tomorrow.
            return new BrameviaRate.BundleMessage
            {
                RateType = (int)SdlDB.RateTypeConsts.Rack, StartDate = start, EndDate = start.AddDays(prices.Length - 1), mUnit = prices
            };
        }

        [Fact]
        public void UnitRatesAreBundledIntoRunsOfOnePrice()
        {
            var start = DateTime.Today.AddDays(1);

            // The five prices 100, 100, 120, 120, 120 should form two runs: days 0–1 at 100 and
            // days 2–4 at 120.
            var bundles = BrameviaRate.bundleRates(UnitRate(start, 100, 100, 120, 120, 120), (int)SdlDB.ChannelID.BookingCom);

            Assert.Equal(2, bundles.Count);
            Assert.Equal(new object[] { start, start.AddDays(1), 100m }, new object[] { bundles[0].StartDate, bundles[0].EndDate, bundles[0].Unit });
            Assert.Equal(new object[] { start.AddDays(2), start.AddDays(4), 120m }, new object[] { bundles[1].StartDate, bundles[1].EndDate, bundles[1].Unit });
        }

        [Fact]
        public void AWeekOfOnePriceIsSentAsOneWeekDayBundle()
        {
            var start = DateTime.Today.AddDays(1);

            // All seven days are priced at 100, and with the extra true argument the test expects
            // one bundle whose first week-day rate is 100 and covers seven days of the week.
            var bundle = Assert.Single(BrameviaRate.bundleRates(UnitRate(start, 100, 100, 100, 100, 100, 100, 100), (int)SdlDB.ChannelID.BookingCom, true));

            Assert.Equal(new object[] { start, start.AddDays(6), 100m, 7 }, new object[] { bundle.StartDate, bundle.EndDate, bundle.WeekDayRates[0].Unit, bundle.WeekDayRates[0].DayOfWeeks.Count });
        }

        [Fact]
        public void PastAndUnpricedDaysAreNotSent()
        {
            var start = DateTime.Today.AddDays(-1);

            // The start is yesterday. Day −1 at 90 is in the past and is dropped. Days 0 and 1 at
            // 80 form one run. Days 2 and 3, priced 0, are dropped. That leaves one bundle at 80
            // from today to tomorrow.
            var bundles = BrameviaRate.bundleRates(UnitRate(start, 90, 80, 80, 0, 0), (int)SdlDB.ChannelID.BookingCom);

            var bundle = Assert.Single(bundles);
            Assert.Equal(new object[] { DateTime.Today, DateTime.Today.AddDays(1), 80m }, new object[] { bundle.StartDate, bundle.EndDate, bundle.Unit });
        }

        [Fact]
        public void RatesBeyondTheChannelWindowAreCut()
        {
            var prices = new decimal[800];
            for (int i = 0; i < prices.Length; i++) prices[i] = 50;

            // 800 days at 50 from today make a single run; for this channel the test expects the
            // run cut so that it ends 445 days after today.
            var bundle = Assert.Single(BrameviaRate.bundleRates(UnitRate(DateTime.Today, prices), (int)SdlDB.ChannelID.Agoda));

            Assert.Equal(DateTime.Today.AddDays(445), bundle.EndDate);
        }
    }
}
