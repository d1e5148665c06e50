// LordaliaServer (WEBHOST) as RES and POS reach it: hosted in a ServiceHost on the SQL Server stand-in, called
// through the WCF client SdlDB.CreateChannelFactory builds, each test reading its results back through the service.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Enterprise.Tests.SqlServer;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using Xunit;

namespace Enterprise.Tests.Server
{
    /// <summary>The service on a free port of 127.0.0.1 with the clients' net.tcp binding (buffered, as under Mono), a venue "Hill Lodge" licensed for RES only.</summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the database exists before the
        /// host opens and the seed rows are written; it is disposed last, after the host is closed.
        /// </summary>
        public readonly SqlServerFixture Database = new SqlServerFixture();
        readonly ServiceHost host = new ServiceHost(typeof(LordaliaServer.LordaliaServer));
        /// <summary>
        /// Holds the client proxy read from SdlDB.DBServer once CreateChannelFactory has run; every
        /// test in a class that takes this fixture calls the service through this one proxy.
        /// </summary>
        public readonly ILordaliaServer Server;

        public ServerFixture()
        {
            // Binding a listener to port 0 lets the OS pick a free port; the port is read and the
            // listener stopped so the service host can bind that same port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Security is off and transfer is buffered; message size and string-content quotas are
            // raised to int.MaxValue so large DataSets and strings are not rejected by the default
            // limits.
            host.AddServiceEndpoint(typeof(ILordaliaServer), new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Buffered, MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = { MaxStringContentLength = int.MaxValue } },
                "net.tcp://127.0.0.1:" + port + "/LordaliaServer");
            host.Open();
            // Runs after host.Open, so the client is built against an endpoint that is already
            // listening, and before Server is read from SdlDB.DBServer.
            SdlDB.CreateChannelFactory("127.0.0.1:" + port + "/LordaliaServer");
            Server = SdlDB.DBServer;
            // Seed rows go in through the service itself, since Sql calls SetDataSet1, with fixed
            // IDs the tests rely on: rooms 11 and 12 of type 1, bar product 20 of type 2, and
            // payment type 1; the venue's TimeArrive of 14:00 later becomes a reservation's ETA.
            Sql("INSERT INTO SdAccounts (AccountID,Name) VALUES (1,'Hill Lodge')",
                "INSERT INTO SdVenues (VenueID,AccountID,Name,MayRun,VenueSupport,TimeArrive,TimeDepart) VALUES (1,1,'Hill Lodge',2,'02,Account on hold','14:00','10:00')",
                "INSERT INTO SdlProductTypes (ProductTypeID,Name,ProductTypeType,IsActive) VALUES (1,'Standard','1',1),(2,'Bar','0',1)",
                "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive) VALUES (11,'101',1,1),(12,'102',1,1),(20,'Beer',2,1)",
                "INSERT INTO SdlPaymentTypes (PaymentTypeID,Name,IsActive) VALUES (1,'Cash',1)");
            // Comes after the seed rows so the service's cache holds the products, types and
            // payment type; tests that add rate data call LoadCache again.
            Server.LoadCache();
        }

        /// <summary>
        /// Each string is sent as its own SetDataSet1 call, in order, so a later statement may rely
        /// on rows an earlier one wrote.
        /// </summary>
        public void Sql(params string[] pSql)
        {
            foreach (string s in pSql) Server.SetDataSet1(s);
        }

        public void Dispose()
        {
            // The host is closed before the database is disposed, so no service call runs against
            // a database that is already gone.
            host.Close();
            Database.Dispose();
        }
    }

    /// <summary>
    /// All tests here share one fixture and so one database; they pick distinct rooms, dates and
    /// IDs (for example stays 10 and 20 days out on room 12) so their rows do not collide.
    /// </summary>
    public class LordaliaServerTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture f;
        readonly ILordaliaServer s;

        public LordaliaServerTests(ServerFixture pFixture)
        {
            f = pFixture;
            s = pFixture.Server;
        }

        /// <summary>
        /// Builds an unsaved reservation from the service's blank template: two adults, departure
        /// equal to arrival plus pNights, and one new guest with ContactID -1 and surname Smith;
        /// for example, Stay(11, 1, 2, ...) arrives tomorrow and occupies nights 1 and 2.
        /// </summary>
        BrameviaReservation Stay(int pRoom, int pFromDays, int pNights, string pGuest)
        {
            BrameviaReservation res = s.LoadReservation();
            res.ProductID = pRoom;
            res.Adults = 2;
            res.DateArrival = DateTime.Today.AddDays(pFromDays);
            res.DateDeparture = res.DateArrival.AddDays(pNights);
            res.Contacts = new List<SdlContact> { new SdlContact { ContactID = -1, Firstname = pGuest, Lastname = "Smith" } };
            return res;
        }

        /// <summary>
        /// Saves the transaction and asserts that the save succeeds; a product with payment type -1
        /// makes a charge, and ProductID -1 with a payment type makes a payment. The returned t
        /// carries the ID the save assigned through ref.
        /// </summary>
        BrameviaTransaction Tran(int pResID, int pProductID, int pPaymentTypeID, decimal pAmount)
        {
            BrameviaTransaction t = s.LoadTransaction();
            t.ReservationID = pResID; t.ProductID = pProductID; t.PaymentTypeID = pPaymentTypeID; t.Amount = pAmount;
            Assert.True(s.SaveNewTransaction(ref t, -1, -1, pProductID, -1, false, 7));
            return t;
        }

        [Fact]
        public void Raw_sql_runs_as_the_clients_send_it()
        {
            // SetDataSet2 returns the number of rows affected; the parameter travels as a DBParam
            // list over WCF.
            Assert.Equal(1, s.SetDataSet2("INSERT INTO SdlMarketCategories (Name,IsActive) VALUES (@Name,1)",
                new List<DBParam> { new DBParam { Name = "@Name", DBType = SqlDbType.NVarChar, Value = "Leisure" } }));
            DataTable t = s.GetDataSet1("SELECT Name FROM SdlMarketCategories").Tables[0];
            Assert.Equal("Leisure", t.Rows[0][0]);
            // CountRows takes a table name and the text of a WHERE clause.
            Assert.Equal(1, s.CountRows("SdlMarketCategories", "WHERE IsActive=1"));
            Assert.Equal("Leisure", s.LoadAllMarketCategories().Single().Name);
        }

        [Fact]
        public void Licence_and_support_are_answered_from_the_venue_and_refuse_what_it_lacks()
        {
            Assert.False(s.MayExecuteApp((int)ShAppTypes.POS));   // MayRun holds RES only, whatever the serial says
            Assert.False(s.MayRunApp(ShAppTypes.ShCMS));
            string message;
            // Fails because the venue's VenueSupport was seeded with a hold entry; the out message
            // ends with its text.
            Assert.False(s.CheckSupportAgreement(out message));
            Assert.EndsWith("Account on hold", message);
            Assert.Equal("Hill Lodge", s.GetActiveVenue().Name);
        }

        [Fact]
        public void Reservation_is_saved_with_its_guest_refused_on_a_taken_room_and_shown_on_the_chart()
        {
            BrameviaReservation ann = Stay(11, 1, 2, "Ann");
            Assert.True(s.SaveReservation(ref ann, 7));
            // Reloaded by ID so the assertions see what was stored, not the object the save
            // updated.
            BrameviaReservation loaded = s.LoadReservation1(ann.ReservationID);
            Assert.Equal(new[] { "Ann Smith" }, loaded.Contacts.Select(c => c.Firstname + " " + c.Lastname));
            // The reservation's main ContactID becomes the saved guest's new ID, not the -1 it was
            // built with.
            Assert.Equal(loaded.Contacts[0].ContactID, loaded.ContactID);
            // Stay never sets an ETA, so the value comes from the venue's TimeArrive.
            Assert.Equal("14:00", loaded.ETA);

            BrameviaReservation bob = Stay(11, 2, 2, "Bob");
            Assert.False(s.SaveReservation(ref bob, 7));            // night 2 is Ann's
            bob = Stay(11, 3, 1, "Bob");
            Assert.True(s.SaveReservation(ref bob, 7));             // arrives the day Ann leaves
            // The window from today to seven days out covers both stays; it is filtered to room 11
            // because other tests book room 12.
            Assert.Equal(new[] { "Ann", "Bob" }, s.LoadCalendarReservations(DateTime.Today, DateTime.Today.AddDays(7))
                .Where(r => r.ProductID == 11).Select(r => r.Contacts[0].Firstname));
            // The lower-case full name finds only the first stay, even though the second guest has
            // the same surname.
            Assert.Equal(new[] { ann.ReservationID }, s.SearchReservations("ann smith", DateTime.Today, DateTime.Today.AddDays(7), false).Select(r => r.ReservationID));
        }

        [Fact]
        public void Quote_is_kept_with_its_rooms_until_taken_off_the_list()
        {
            // QuoteID starts at -1 and is read back after SaveQuote through ref.
            BrameviaQuote q = new BrameviaQuote { QuoteID = -1, GroupName = "Choir", DateArrival = DateTime.Today, DateDeparture = DateTime.Today.AddDays(2),
                AccProducts = new List<BrameviaQuoteProduct> { new BrameviaQuoteProduct { ProductID = 11, Adults = 2 }, new BrameviaQuoteProduct { ProductID = 12, Adults = 1 } } };
            Assert.True(s.SaveQuote(ref q, 7));
            // The quote is picked out by ID from LoadQuotes(false), and its rooms come back in the
            // order 11, 12.
            Assert.Equal(new[] { 11, 12 }, s.LoadQuotes(false).Single(x => x.QuoteID == q.QuoteID).AccProducts.Select(p => p.ProductID));
            s.DeleteQuote(q.QuoteID, 7);
            // After DeleteQuote, loading the quote by ID yields null.
            Assert.Null(s.LoadQuote(q.QuoteID));
        }

        [Fact]
        public void Contacts_and_accounts_are_stored_found_and_limited()
        {
            // LoadContact gives a blank contact to fill in; SaveContact writes the new ID back
            // through ref.
            SdlContact c = s.LoadContact();
            c.Firstname = "Lee"; c.Lastname = "Ng"; c.EmailAddress = "lee@example.com";
            Assert.True(s.SaveContact(ref c, 7));
            SdlContact found = null;
            // found starts null and is filled by SearchGuest when first name, surname and email
            // match.
            Assert.True(s.SearchGuest(ref found, "Lee", "Ng", "lee@example.com"));
            Assert.Equal(c.ContactID, found.ContactID);

            SdlAccount a = s.LoadAccount1();
            a.name = "Pool Bar"; a.AccountContacts = new List<SdlContact> { c };
            Assert.True(s.SaveAccount(ref a, 7));
            Assert.Equal(new[] { "Lee" }, s.LoadAccount(a.accountID).AccountContacts.Select(x => x.Firstname));
            // The limit is written straight to the table; the check is strict, so a spend of 100
            // stays within it and 100.01 exceeds it.
            f.Sql("UPDATE SdAccounts SET HasDailyCreditLimit=1,DailyCreditLimit=100 WHERE AccountID=" + a.accountID);
            Assert.False(s.CreditLimitExceeded(a.accountID, 100));
            Assert.True(s.CreditLimitExceeded(a.accountID, 100.01m));
        }

        [Fact]
        public void Transactions_carry_levies_and_balances_and_change_only_by_reversal()
        {
            // Rate name 5 links levy 3 (Amount 10, AmountType 1) with IncludedInPrice=1, so a
            // charge at rate 5 has the levy taken out of the amount instead of added to it.
            f.Sql("INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (5,'Bar rate',1,0)",
                "INSERT INTO SdlLevies (LevyID,Name,Description,Amount,AmountType,AccomOnly,IsActive) VALUES (3,'Tourism','Tourism levy',10,1,0,1)",
                "INSERT INTO SxRateNameLevy (LinkID,RateNameID,LevyID,IncludedInPrice) VALUES (1,5,3,1)");
            BrameviaReservation res = Stay(12, 10, 1, "Cy");
            Assert.True(s.SaveReservation(ref res, 7));
            BrameviaTransaction beer = s.LoadTransaction();
            beer.ReservationID = res.ReservationID; beer.ProductID = 20; beer.Amount = 110; beer.RateNameID = 5;
            Assert.True(s.SaveNewTransaction(ref beer, -1, -1, 20, -1, true, 7));
            // The amount entered is 110; the levy is 10% of 110, which is 11, leaving 99 on the
            // charge and 11 on the levy line.
            Assert.Equal(99m, beer.Amount);                          // the 10% levy is in the price
            Assert.Equal(11m, beer.LevyTrans.Amount);
            Tran(res.ReservationID, -1, 1, 50);                      // a payment is kept negative
            // The balance counts the charge and the levy (99 + 11 = 110) less the 50 payment,
            // which gives 60.
            Assert.Equal(60m, s.LoadReservation1(res.ReservationID).BalanceGuest);

            // Kept to show that the edit does not change the row in place.
            int before = beer.TransactionID;
            beer.Amount = 80;
            // The edit produces a new transaction with a new ID in place of the old one.
            Assert.True(s.EditTransaction(ref beer, "price", 7));
            Assert.NotEqual(before, beer.TransactionID);
            // Only rows with no Cancel_TransactionID are listed: the -50 payment and the new 80,
            // split by the same 10% into 72 and 8; the 99 and 11 no longer appear.
            Assert.Equal(new[] { -50m, 72m, 8m }, s.LoadTransactions(null, "ReservationID=" + res.ReservationID + " AND Cancel_TransactionID IS NULL").Select(t => t.Amount));
            // 72 + 8 − 50 = 30.
            Assert.Equal(30m, s.LoadReservation1(res.ReservationID).BalanceGuest);
            // The amount is still 80, so an edit that changes nothing is refused.
            Assert.False(s.EditTransaction(ref beer, "no change", 7));
        }

        [Fact]
        public void Invoice_takes_transactions_once_and_voiding_frees_them()
        {
            // Twenty days out on room 12 keeps this stay apart from the levy test's stay.
            BrameviaReservation res = Stay(12, 20, 1, "Di");
            Assert.True(s.SaveReservation(ref res, 7));
            BrameviaTransaction t = Tran(res.ReservationID, 20, -1, 30);
            BrameviaInvoice inv = s.LoadInvoice();
            inv.ReservationID = res.ReservationID;
            // Adds the listed transaction IDs to the unsaved invoice held by ref.
            s.AddInvoiceTransactions(ref inv, new List<int> { t.TransactionID });
            string error;
            Assert.True(s.SaveInvoice(ref inv, out error, 7));
            Assert.Equal(inv.InvoiceID, s.GetInvoiceIDOnReservation(res.ReservationID, false));
            // A transaction on a saved invoice cannot be cancelled.
            Assert.False(s.CancelTransaction(t, "invoiced", 7));

            BrameviaInvoice second = s.LoadInvoice();
            s.AddInvoiceTransactions(ref second, new List<int> { t.TransactionID });
            // The same transaction cannot go on a second invoice, and the error names its ID.
            Assert.False(s.SaveInvoice(ref second, out error, 7));
            Assert.Contains(t.TransactionID.ToString(), error);
            // Voiding the invoice releases the transaction, so the cancel refused earlier now
            // succeeds.
            Assert.True(s.VoidInvoice(inv, inv.InvoiceID, "wrong guest", 7));
            Assert.True(s.CancelTransaction(t, "now free", 7));
        }

        [Fact]
        public void Stay_is_charged_from_its_month_rates_night_by_night()
        {
            // One entry per day of the month, 31 entries of 400, so every night in March is
            // charged 400.
            string days = string.Join(",", Enumerable.Repeat("400", 31));
            // March 10 of next year is always in the future and leaves all three nights inside
            // March.
            DateTime arrive = new DateTime(DateTime.Today.Year + 1, 3, 10);
            f.Sql("INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (6,'Rack',1,0)",
                "INSERT INTO SdMonthRates (MonthVal,YearVal,RateNameID,ProductTypeID,RateType,IsActive,IsPackage,Unit) VALUES (3," + arrive.Year + ",6,1,0,1,0,'" + days + "')");
            // Reloaded so the cache holds rate 6 and its month rates.
            s.LoadCache();
            // pFromDays is the number of days until that date, so arrival falls on March 10.
            BrameviaReservation res = Stay(11, (arrive - DateTime.Today).Days, 3, "Ed");
            res.RateNameID = 6;
            Assert.True(s.SaveReservation(ref res, 7));
            BrameviaTransactionGenerate gen = s.LoadTransactionGenerate();
            // Charges the nights of 10, 11 and 12 March at 400 each: 3 × 400 = 1200.
            List<BrameviaTransaction> charged = s.ChargeReservation3(ref gen, res, false, 6, 7);
            Assert.Equal(new[] { 10, 11, 12 }, charged.Select(t => t.DateEffective.Day));
            Assert.Equal(1200m, s.LoadReservation1(res.ReservationID).BalanceGuest);
            // A second run with the same gen returns no transactions.
            Assert.Empty(s.ChargeReservation3(ref gen, res, false, 6, 7));   // nights already charged are left alone
        }
    }
}
