using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using JalvaVel.LordaliaWCF;
using Xunit;
using Lanrevo = LANREVO;

namespace Enterprise.Tests.CRS
{
    /// <summary>ShCRSInterface (013): the PMS's reservations to the channel and the channel's into the PMS.</summary>
    public class CrsInterfaceTests
    {
        [Fact]
        public void AReservationUploadedReachesTheChannelWithItsGuest()
        {
            using (var pms = new CrsSync())
            {
                var res = CrsSync.Blank<BrameviaReservation>();
                res.ReservationID = 41; res.VenueID = 7; res.ProductID = 12; res.RateNameID = 2; res.Adults = 2; res.OtherAccID = 20;
                res.DateArrival = new DateTime(2030, 3, 1); res.DateDeparture = new DateTime(2030, 3, 3); res.Remarks = "Late arrival";
                var guest = CrsSync.Blank<SdlContact>();
                guest.ContactID = 9; guest.Firstname = "Ann"; guest.Lastname = "Lee"; guest.EmailAddress = "ann@example.com"; guest.CCardTypeID = 2;
                res.Contacts.Add(guest);
                pms.Reservations[41] = res;
                pms.Answers["GetSRSReservations"] = a => new List<int> { 41 };
                pms.Answers["GetAccountName"] = a => (int)a[0] == 20 ? "Sunway Travel" : "";
                pms.Run();

                var sent = pms.Channel.Bookings.Single().Reservation;
                Assert.Equal(new object[] { 41, 7, 12, 2, "Bed and Breakfast", (short)2, new DateTime(2030, 3, 1), new DateTime(2030, 3, 3), "Late arrival", "Sunway Travel" },
                    new object[] { sent.ReservationID, sent.VenueID, sent.ProductID, sent.RateNameID, sent.RateName, sent.Adults, sent.DateArrival, sent.DateDeparture, sent.Remarks, sent.BookedByName });
                var c = sent.Contacts.Single();
                Assert.Equal(new object[] { 9, "Ann", "Lee", "ann@example.com", "VISA", SqlDateTime.MinValue.Value },
                    new object[] { c.ContactID, c.FirstName, c.LastName, c.Email, c.CCardType, c.BirthDate });
                // The PMS keeps the channel's row as the reservation's CRS folio.
                Assert.Equal(new object[] { 41, sent.Row_ReservationID }, pms.Args("SetSRSID"));
            }
        }

        [Fact]
        public void AChannelReservationIsSavedToThePMSWithItsGuestAndNightlyCharges()
        {
            using (var pms = new CrsSync())
            {
                var booking = CrsSync.ChannelBooking();
                booking.BookedByName = "Sunway Travel"; booking.Remarks = "Sea view please";
                booking.Contacts[0].CCardType = "MASTERCARD"; booking.Contacts[0].BirthDate = new DateTime(1980, 5, 4);
                var stay = new Lanrevo.SdlTransaction { IsAccommodation = true, ProductID = 12, Nights = 2, Amount = 3000, Tax = 391.30m, Adults = 2, DateEffective = booking.DateArrival };
                var paid = new Lanrevo.SdlTransaction { PaymentTypeID = 3, Amount = -1000, DateEffective = booking.DateArrival };
                int row = pms.Channel.Save(booking, new[] { stay, paid });
                pms.Run();

                var res = pms.Reservations.Values.Single();
                var guest = res.Contacts.Single();
                Assert.Equal(new object[] { row, 12, 2, (short)2, booking.DateArrival, booking.DateDeparture, "Sea view please", guest.ContactID, 3 },
                    new object[] { res.CRSFolio, res.ProductID, res.RateNameID, res.Adults, res.DateArrival, res.DateDeparture, res.Remarks, res.ContactID, res.UserID });
                Assert.Equal(new object[] { "Ben", "Okafor", "ben@example.com", 1, new DateTime(1980, 5, 4), true },
                    new object[] { guest.Firstname, guest.Lastname, guest.EmailAddress, guest.CCardTypeID, guest.Birthdate, guest.birthDateKnown });
                // The booker becomes an account of the PMS.
                var booker = (SdlAccount)pms.Args("SaveAccount")[0];
                Assert.Equal(new object[] { "Sunway Travel", 3, booker.accountID }, new object[] { booker.name, booker.accountTypeID, res.OtherAccID });
                // The stay is charged night by night, the payment once.
                Assert.Equal(new[] { "0 1500 195.65", "1 1500 195.65", "0 -1000 0" },
                    pms.Transactions.Select(t => (t.DateEffective - booking.DateArrival).Days + " " + t.Amount + " " + t.Tax1));
                Assert.All(pms.Transactions, t => Assert.Equal(res.ReservationID, t.ReservationID));
                // The channel marks it downloaded as the PMS's reservation, and has no more to give.
                Assert.Equal(res.ReservationID, pms.Channel.Find(row).Reservation.ReservationID);
                byte[] next = null;
                DateTime stamp = DateTime.Now;
                pms.Channel.Lease = TimeSpan.Zero;
                Assert.False(pms.Channel.DownloadInfoToPMS(7, ref next, ref stamp));
            }
        }

        [Fact]
        public void AChannelRateThePMSLacksBecomesACustomRateAndAWebsiteBookingTakesTheChannelsRate()
        {
            using (var pms = new CrsSync())
            {
                var fromChannel = CrsSync.ChannelBooking();
                fromChannel.RateNameID = 99; fromChannel.PricePerDaySharing = 800; fromChannel.PricePerDayChild1 = 300; fromChannel.Child1 = 1;
                var fromWebsite = CrsSync.ChannelBooking();
                fromWebsite.RateNameID = 98; fromWebsite.FromOwnWebsite = true; fromWebsite.ChannelID = 4;
                int channelRow = pms.Channel.Save(fromChannel, null), websiteRow = pms.Channel.Save(fromWebsite, null);
                pms.Channel.SetChannelRate(4, 7, true, 2);
                pms.Answers["SaveCustomRates"] = a => { ((BrameviaCustomRate)a[0]).CustomRateID = 70; return true; };
                pms.Run();

                var rate = (BrameviaCustomRate)pms.Args("SaveCustomRates")[0];
                Assert.Equal(new object[] { (short)1, 800m, 300m, 0m }, new object[] { rate.RateType, rate.Adultpp, rate.Child1pp, rate.Unit });
                var saved = pms.Reservations.Values.ToDictionary(r => r.CRSFolio);
                Assert.Equal(new object[] { 1, 70 }, new object[] { saved[channelRow].RateNameID, saved[channelRow].CustomRateID });
                Assert.Equal(2, saved[websiteRow].RateNameID);
            }
        }

        [Fact]
        public void AChannelCancellationMakesThePMSReservationInactiveAndCancelsItsCharges()
        {
            using (var pms = new CrsSync())
            {
                var booking = CrsSync.ChannelBooking();
                booking.ChannelID = 12; booking.CRS_MustBeCanceled = true;
                int row = pms.Channel.Save(booking, new[] { new Lanrevo.SdlTransaction { IsAccommodation = true, ProductID = 12, Nights = 2, Amount = 3000 } });
                var res = CrsSync.Blank<BrameviaReservation>();
                res.ReservationID = 41; res.CRSFolio = row; res.VenueID = 7; res.ProductID = 12; res.IsActive = true;
                pms.Reservations[41] = res;
                pms.Run();

                // Found by its CRS folio, the PMS's reservation is cancelled, not charged again.
                Assert.Equal(new[] { 41 }, pms.Reservations.Keys);
                Assert.False(pms.Reservations[41].IsActive);
                Assert.Equal(new object[] { 41, false, "Cancelled by eRes", true }, pms.Args("CancelAllTransactions1").Take(4));
                Assert.Equal(41, ((SdlNote)pms.Args("SaveNote")[0]).ReservationID);
                Assert.Empty(pms.Transactions);
                Assert.True(pms.Channel.Find(row).WebUpdated);
            }
        }
    }
}
