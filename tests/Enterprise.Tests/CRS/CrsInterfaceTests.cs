/*
 * Checks the two-way sync between the PMS and the channel service. Reservations flagged in the PMS
 * are uploaded to the channel, and bookings saved in the channel are downloaded into PMS
 * reservations, contacts, accounts, agent rates and charges. Each test instance clears the
 * reservation tables, hosts a fresh Pms2WebService behind a SoapListener, points SdlDB's private
 * static client at the fixture's client and logs the interface's messages. run starts one sync and
 * waits on its busy flag, and values flattens query results so assertions compare plain arrays.
 * Dispose undoes the listener, the handler, the static field and the active user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Reflection;
using System.Threading;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Pms2WebServer;
using Xunit;
using Lanrevo = LANREVO;

namespace Enterprise.Tests.CRS
{
    /// <summary>The PMS2WEB client, made first: reading its address (the settings) loads the configuration afresh, which would
    /// undo ServerFixture's connection string; then LordaliaServer on the SQL Server stand-in.</summary>
    public sealed class CrsServer : IDisposable
    {
        /// <summary>
        /// Field initializers run in declaration order, so Channel is built before Pms; swapping
        /// these two lines would construct ServerFixture first.
        /// </summary>
        public readonly object Channel = new global::JalvaVel.PMS2WEB.PMS2WEB();
        public readonly ServerFixture Pms = new ServerFixture();

        public void Dispose() { Pms.Dispose(); }
    }

    /// <summary>
    /// ShCRSInterface between LordaliaServer (ServerFixture's Hill Lodge, the PMS) and the PMS2WEB stand-in on its
    /// setting's address (the channel): the PMS's reservations to the channel and the channel's into the PMS.
    /// </summary>
    public class CrsInterfaceTests : IClassFixture<CrsServer>, IDisposable
    {
        readonly ServerFixture f;
        readonly ILordaliaServer s;
        /// <summary>
        /// xUnit creates a new test-class instance per test, so each test starts with an empty
        /// channel service.
        /// </summary>
        readonly Pms2WebService channel = new Pms2WebService();
        /// <summary>
        /// Serves channel on SoapListener.DefaultPrefix for one test and is disposed first in
        /// Dispose.
        /// </summary>
        readonly SoapListener listener;
        /// <summary>
        /// Collects the interface's messages; onMessage adds to it under a lock because the handler
        /// may run on a thread other than the test's.
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// mPMS2WEB is private and static, so reflection is the only way to swap it; the lookup is
        /// done once per class.
        /// </summary>
        static readonly FieldInfo pms2web = typeof(SdlDB).GetField("mPMS2WEB", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Instance initializers run before the constructor body, so this captures the client
        /// already in place before the constructor overwrites it; Dispose puts it back.
        /// </summary>
        readonly object oldPms2web = pms2web.GetValue(null);

        public CrsInterfaceTests(CrsServer pFixture)
        {
            f = pFixture.Pms;
            s = f.Server;
            // The database lives as long as the class fixture, so the rate name, the 15% tax on
            // product type 1, account 20 and the CRS switch are inserted only while SdlRateNames
            // is still empty.
            if (s.CountRows("SdlRateNames", "") == 0)
                f.Sql("INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (2,'Bed and Breakfast',1,0)",
                    "INSERT INTO SdlTaxes (TaxID,Name,Percentage,IsActive) VALUES (1,'VAT',15,1)", "INSERT INTO SxProductTypeTax (ProductTypeID,TaxID) VALUES (1,1)",
                    "INSERT INTO SdAccounts (AccountID,Name) VALUES (20,'Sunway Travel')", "UPDATE SdVenues SET CRSActive=1");
            // Earlier tests' reservations, contacts, charges and notes would otherwise be picked
            // up by the sync or by values.
            f.Sql("DELETE FROM SdReservations", "DELETE FROM SdContacts", "DELETE FROM SdTransactions", "DELETE FROM SdNotes");
            listener = new SoapListener(SoapListener.DefaultPrefix, channel);
            pms2web.SetValue(null, pFixture.Channel);
            // The event is static, so without the matching removal in Dispose every earlier
            // instance would keep receiving messages.
            global::ShCRSInterface.ShCRSInterface.evShowTextMessage += onMessage;
            SdlDB.Active = true;
            // The instance is discarded; it is built only for the effect of its constructor.
            new SdlCache(true);
            SdlCache.ActiveUser = new SdlUser { UserID = 3 };
        }

        void onMessage(string pMessage) { lock (log) log.Add(pMessage); }

        public void Dispose()
        {
            listener.Dispose();
            global::ShCRSInterface.ShCRSInterface.evShowTextMessage -= onMessage;
            pms2web.SetValue(null, oldPms2web);
            SdlCache.ActiveUser = null;
        }

        /// <summary>Runs one sync as the program starts it (download, then upload) and waits for its end.</summary>
        void run()
        {
            // doInterface can return while the sync is still running, so the private mCRSIsBusy
            // flag, read by reflection, shows when it ends.
            var crs = new global::ShCRSInterface.ShCRSInterface();
            var busy = crs.GetType().GetField("mCRSIsBusy", BindingFlags.NonPublic | BindingFlags.Instance);
            crs.doInterface();
            // Polls every 100 ms up to 600 times, about 60 seconds, and stops early once the flag
            // clears.
            for (int i = 0; i < 600 && (bool)busy.GetValue(crs); i++) Thread.Sleep(100);
            // If the sync is still busy, the failure text carries every message logged so far.
            Assert.False((bool)busy.GetValue(crs), "the sync did not end: " + string.Join(" / ", log));
        }

        /// <summary>The values pSql reads through the service, row after row.</summary>
        object[] values(string pSql)
        {
            // Returns all cells of all rows in one array, row by row: one row of two columns gives
            // [a, b], and two rows of one column give [x, y].
            return s.GetDataSet1(pSql).Tables[0].Rows.Cast<DataRow>().SelectMany(r => r.ItemArray).ToArray();
        }

        /// <summary>A channel's booking at the venue: two adults in room 102 at rate 2 for two nights from five days on.</summary>
        static Lanrevo.SdlReservation booking()
        {
            // Dates are relative to today, so the stay is always in the future whenever the test
            // runs.
            return new Lanrevo.SdlReservation
            {
                VenueID = 1, ProductID = 12, RateNameID = 2, Adults = 2, ChannelID = 5, DateArrival = DateTime.Today.AddDays(5), DateDeparture = DateTime.Today.AddDays(7),
                Contacts = new[] { new Lanrevo.SdlContact { FirstName = "Ben", LastName = "Okafor", Email = "ben@example.com" } }
            };
        }

        [Fact]
        public void AReservationUploadedReachesTheChannelWithItsGuest()
        {
            // SRSAvailabilityChanged=1 flags reservation 41 for upload. The contact has no birth
            // date and card type 2, which the channel receives as VISA, and account 20 supplies
            // the booker's name.
            f.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,Email,CCardTypeID,IsActive) VALUES (9,'Ann','Lee','ann@example.com',2,1)",
                "INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,RateNameID,Adults,Other_AccountID,DateArrival,DateDepart,Remarks,IsActive,ReservationStatusID,SRSAvailabilityChanged) " +
                "VALUES (41,1,9,12,2,2,20,'2030-03-01','2030-03-03','Late arrival',1,1,1)");
            run();

            var sent = channel.Bookings.Single().Reservation;
            Assert.Equal(new object[] { 41, 1, 12, 2, "Bed and Breakfast", (short)2, new DateTime(2030, 3, 1), new DateTime(2030, 3, 3), "Late arrival", "Sunway Travel" },
                new object[] { sent.ReservationID, sent.VenueID, sent.ProductID, sent.RateNameID, sent.RateName, sent.Adults, sent.DateArrival, sent.DateDeparture, sent.Remarks, sent.BookedByName });
            var c = sent.Contacts.Single();
            // A missing birth date is sent as SqlDateTime.MinValue.
            Assert.Equal(new object[] { 9, "Ann", "Lee", "ann@example.com", "VISA", SqlDateTime.MinValue.Value },
                new object[] { c.ContactID, c.FirstName, c.LastName, c.Email, c.CCardType, c.BirthDate });
            // The PMS keeps the channel's message and has no more to upload.
            Assert.Equal(new object[] { sent.Row_ReservationID, false }, values("SELECT SRS_MsgID,SRSAvailabilityChanged FROM SdReservations"));
        }

        [Fact]
        public void AChannelReservationIsSavedToThePMSWithItsGuestAndNightlyCharges()
        {
            var b = booking();
            b.BookedByName = "Cape Tours"; b.Remarks = "Sea view please";
            b.Contacts[0].CCardType = "MASTERCARD"; b.Contacts[0].BirthDate = new DateTime(1980, 5, 4);
            // Amounts include the 15% tax: 3000 × 15/115 = 391.30 for the stay, and 1500 × 15/115
            // = 195.65 for each night in the charges checked below.
            var stay = new Lanrevo.SdlTransaction { IsAccommodation = true, ProductID = 12, Nights = 2, Amount = 3000, Tax = 391.30m, Adults = 2, DateEffective = b.DateArrival };
            var paid = new Lanrevo.SdlTransaction { PaymentTypeID = 1, Amount = -1000, DateEffective = b.DateArrival };
            // Save returns the channel's folio; the PMS stores it as CRSFolio, and the following
            // queries use it to find the reservation.
            int folio = channel.Save(b, new[] { stay, paid });
            run();

            var res = s.LoadReservation1(Convert.ToInt32(values("SELECT ReservationID FROM SdReservations WHERE CRSFolio=" + folio)[0]));
            var guest = res.Contacts.Single();
            Assert.Equal(new object[] { 12, 2, (short)2, b.DateArrival, b.DateDeparture, "Sea view please", guest.ContactID },
                new object[] { res.ProductID, res.RateNameID, res.Adults, res.DateArrival, res.DateDeparture, res.Remarks, res.ContactID });
            // MASTERCARD is expected as card type ID 1, where the upload test mapped ID 2 to VISA.
            Assert.Equal(new object[] { "Ben", "Okafor", "ben@example.com", 1, new DateTime(1980, 5, 4) },
                new object[] { guest.Firstname, guest.Lastname, guest.EmailAddress, guest.CCardTypeID, guest.Birthdate });
            // The booker becomes an account of the PMS.
            Assert.Equal("Cape Tours", s.GetAccountName(res.OtherAccID));
            // The stay is charged night by night, the payment once.
            Assert.Equal(new[] { "0 1500.00 195.65", "1 1500.00 195.65", "0 -1000.00 0.00" }, s.LoadTransactions(null, "ReservationID=" + res.ReservationID)
                .Select(t => (t.DateEffective - b.DateArrival).Days + " " + t.Amount + " " + t.Tax1));
            // The channel marks it downloaded as the PMS's reservation, and has no more to give.
            Assert.Equal(res.ReservationID, channel.Find(folio).Reservation.ReservationID);
            // DownloadInfoToPMS takes next and stamp by ref, starting here as null and now, and
            // Lease is zeroed before asking again.
            byte[] next = null;
            DateTime stamp = DateTime.Now;
            channel.Lease = TimeSpan.Zero;
            Assert.False(channel.DownloadInfoToPMS(1, ref next, ref stamp));
        }

        [Fact]
        public void AChannelBookerAndRateNewToTheAgentAreAddedToIt()
        {
            // Contact 30 already belongs to account 20, and that account's only agent rate is rate
            // 7 at 5% commission.
            f.Sql("INSERT INTO SdContacts (ContactID,FirstName,LastName,AccountID,TellWork,IsActive) VALUES (30,'Mary','Smith',20,'021 555 0100',1)",
                "DELETE FROM SdlAgentRates WHERE AccountID=20", "INSERT INTO SdlAgentRates (AccountID,RateNameID,Commission,CommDeducted) VALUES (20,7,5,0)");
            var b = booking();
            b.BookedByName = "Sunway Travel"; b.BookedByContactPerson = "Tom Brown"; b.BookedByTell = "021 555 0199";
            // Rate 99 is not a PMS rate, so the booking gets a custom rate, and 12.5 is the
            // commission expected on it.
            b.RateNameID = 99; b.PricePerDaySharing = 800; b.CommissionPerc = 12.5f;
            channel.Save(b, null);
            run();

            // The agent's other contact keeps her details.
            Assert.Equal(new object[] { "Mary", "Smith", "021 555 0100" }, values("SELECT FirstName,LastName,TellWork FROM SdContacts WHERE ContactID=30"));
            // The booker's contact person becomes a new contact on account 20 with the booker's
            // phone instead of overwriting contact 30.
            Assert.Equal(new object[] { 20, "021 555 0199" }, values("SELECT AccountID,TellWork FROM SdContacts WHERE FirstName='Tom' AND LastName='Brown'"));
            // The agent's commission for the booking's rate (a custom rate, the PMS lacking the channel's) joins its commission for another rate.
            Assert.Equal(new object[] { 1, 12.5f, 7, 5f }, values("SELECT RateNameID,Commission FROM SdlAgentRates WHERE AccountID=20 ORDER BY RateNameID"));
        }

        [Fact]
        public void AChannelRateThePMSLacksBecomesACustomRateAndAWebsiteBookingTakesTheChannelsRate()
        {
            var fromChannel = booking();
            fromChannel.RateNameID = 99; fromChannel.PricePerDaySharing = 800; fromChannel.PricePerDayChild1 = 300; fromChannel.Child1 = 1;
            var fromWebsite = booking();
            fromWebsite.RateNameID = 98; fromWebsite.FromOwnWebsite = true; fromWebsite.ChannelID = 4;
            // The expected order of the next query takes the channel booking's folio to be the
            // lower one, since it was saved first.
            int channelFolio = channel.Save(fromChannel, null), websiteFolio = channel.Save(fromWebsite, null);
            // Links channel 4 to PMS rate 2, so the website booking from channel 4 ends up with
            // rate 2 instead of its own 98.
            channel.SetChannelRate(4, 1, true, 2);
            run();

            Assert.Equal(new object[] { 1, 2 }, values("SELECT RateNameID FROM SdReservations WHERE CRSFolio IN (" + channelFolio + "," + websiteFolio + ") ORDER BY CRSFolio"));
            // The custom rate holds the per-day prices for adults and the first child, 800 and
            // 300, with RateType 1 and no unit price.
            var rate = s.LoadCustomRates(Convert.ToInt32(values("SELECT CustomRateID FROM SdReservations WHERE CRSFolio=" + channelFolio)[0]));
            Assert.Equal(new object[] { (short)1, 800m, 300m, 0m }, new object[] { rate.RateType, rate.Adultpp, rate.Child1pp, rate.Unit });
        }

        [Fact]
        public void AChannelCancellationMakesThePMSReservationInactiveAndCancelsItsCharges()
        {
            var b = booking();
            // CRS_MustBeCanceled makes this saved booking a cancellation.
            b.ChannelID = 12; b.CRS_MustBeCanceled = true;
            int folio = channel.Save(b, new[] { new Lanrevo.SdlTransaction { IsAccommodation = true, ProductID = 12, Nights = 2, Amount = 3000 } });
            // The PMS already holds reservation 41 with the channel's folio and one 1500 charge,
            // so the download must match it by folio and not create another reservation.
            f.Sql("INSERT INTO SdReservations (ReservationID,VenueID,ProductID,CRSFolio,IsActive,DateArrival,DateDepart) VALUES (41,1,12," + folio + ",1,'" + b.DateArrival.ToString("yyyy-MM-dd") + "','" + b.DateDeparture.ToString("yyyy-MM-dd") + "')",
                "INSERT INTO SdTransactions (ReservationID,ProductID,Amount,DateEffective) VALUES (41,12,1500,GETDATE())");
            run();

            // Found by its CRS folio, the PMS's reservation is cancelled with its charges, not charged again.
            Assert.Equal(new object[] { 41, false }, values("SELECT ReservationID,IsActive FROM SdReservations"));
            // Every remaining transaction row has Cancel_TransactionID set, so no live charge is
            // left on the reservation.
            Assert.Equal(new object[] { 0 }, values("SELECT COUNT(*) FROM SdTransactions WHERE Cancel_TransactionID IS NULL"));
            // The cancellation leaves exactly one note, on reservation 41.
            Assert.Equal(new object[] { 41 }, values("SELECT ReservationID FROM SdNotes"));
            // WebUpdated on the channel's booking shows the cancellation was reported back.
            Assert.True(channel.Find(folio).WebUpdated);
        }
    }
}
