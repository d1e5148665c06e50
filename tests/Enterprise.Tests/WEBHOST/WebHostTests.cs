// WEBHOST: Program.Main started in this process (its base URL on a free port of 127.0.0.1) with the database on the
// SQL Server stand-in; each test posts to {base}/LordaliaServer/WEB/{Action} and reads the stored result back.
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Enterprise.Tests.SqlServer;
using JalvaVel.LordaliaWCF;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.WEBHOST
{
    /// <summary>
    /// Starts the web server's Main on a background thread in the test process and gives tests
    /// helpers to post JSON to its WEB actions and to run or read SQL directly. Before Main starts,
    /// the named connection strings are pointed at the fixture's database, a free loopback port is
    /// picked, a venue row is seeded and Console.In is replaced so Main's quit prompt blocks. The
    /// constructor then polls a cheap action until the server answers. Dispose clears static venue
    /// state, releases the prompt, waits for Main and disposes the client and database. xUnit
    /// shares one instance across every test of WebHostTests, so rows from one test stay for the
    /// others.
    /// </summary>
    public sealed class WebHost : IDisposable
    {
        /// <summary>
        /// Its connection string replaces the configured ones, and it is disposed last in Dispose,
        /// after Main has been released.
        /// </summary>
        public readonly SqlServerFixture Db = new SqlServerFixture();
        public readonly string Url;
        /// <summary>
        /// Set only in Dispose; until then EnterAtEnd keeps Main's ReadLine blocked, which keeps
        /// the server running.
        /// </summary>
        readonly ManualResetEvent mQuit = new ManualResetEvent(false);
        readonly Thread mMain;
        readonly HttpClient mClient = new HttpClient();

        /// <summary>Console.In for Main: its "Press Enter to quit" line comes when the tests are done.</summary>
        sealed class EnterAtEnd : TextReader
        {
            readonly WaitHandle mQuit;
            public EnterAtEnd(WaitHandle pQuit) { mQuit = pQuit; }
            /// <summary>
            /// Blocks the calling thread until the handle is set, then returns an empty line as if
            /// Enter had been pressed; other TextReader members keep their base behaviour.
            /// </summary>
            public override string ReadLine() { mQuit.WaitOne(); return ""; }
        }

        public WebHost()
        {
            foreach (string name in new[] { "CRS", "IXVIZO", "Logs" })   // the booking engine's databases, here the same stand-in
            {
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[name];
                // The connection string collection is read-only at run time, so a private flag is
                // cleared by reflection before assigning. Two field names are tried, and the
                // null-conditional call skips a name that ConfigurationElement does not have.
                foreach (string field in new[] { "readOnly", "_bReadOnly" })
                    typeof(ConfigurationElement).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(setting, false);
                setting.ConnectionString = Db.ConnectionString;
            }
            global::JalvaVel.SdlDB.Active = false;   // as in the server, which never opens the desktop's database
            // Binding to port 0 makes the system choose a free port. The listener stops at once so
            // Main can bind that port, leaving a short window in which another process could take
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Exec("INSERT INTO SdVenues (VenueID,Name,RateNameID) VALUES (1,'Kruger Lodge',22)");   // the venue Main loads at start
            // Must come before the thread starts, so the quit prompt reads from EnterAtEnd rather
            // than the real console.
            Console.SetIn(new EnterAtEnd(mQuit));
            // Main is non-public, so it is found by reflection in the assembly that holds
            // DBScripts; the base URL is its only argument.
            MethodInfo main = typeof(global::WEBHOST.DBScripts).Assembly.GetType("WEBHOST.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // As a background thread, a Main that has not returned when Join times out does not
            // keep the test process alive.
            mMain = new Thread(() => main.Invoke(null, new object[] { new[] { Url } })) { IsBackground = true };
            mMain.Start();
            // Tries up to 100 times, 100 ms apart, about ten seconds in all. Post turns a refused
            // connection into 503, so early attempts just retry. If none succeeds, the constructor
            // still returns and later calls fail on their own.
            for (int i = 0; i < 100 && !Post("AddRecentFolio?pReservationID=0&pUserID=0", "").IsSuccessStatusCode; i++) Thread.Sleep(100);
        }

        public HttpResponseMessage Post(string pAction, string pJson)
        {
            // Blocking on Result wraps failures such as a refused connection in
            // AggregateException; these become a 503 response, so callers only check the status.
            try { return mClient.PostAsync(Url + "/LordaliaServer/WEB/" + pAction, new StringContent(pJson, Encoding.UTF8, "application/json")).Result; }
            catch (AggregateException) { return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable); }
        }

        /// <summary>
        /// Fails the test on any non-success status, including the 503 made by Post, and uses the
        /// body as the message.
        /// </summary>
        public string PostOk(string pAction, string pJson)
        {
            HttpResponseMessage response = Post(pAction, pJson);
            string body = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, body);
            return body;
        }

        /// <summary>
        /// Runs the statements in order on one connection without a transaction, so when a
        /// statement fails, the earlier ones stay applied.
        /// </summary>
        public void Exec(params string[] pSql)
        {
            using (SqlConnection c = Db.Open())
                foreach (string s in pSql) new SqlCommand(s, c).ExecuteNonQuery();
        }

        /// <summary>
        /// Reads only the first row and joins its columns with "|" using each value's ToString. A
        /// two-decimal column holding 250 and a bit column holding true give "250.00|True", and
        /// DBNull gives an empty field. Returns null when there is no row.
        /// </summary>
        public string Row(string pSql)
        {
            using (SqlConnection c = Db.Open())
            using (SqlDataReader r = new SqlCommand(pSql, c).ExecuteReader())
            {
                if (!r.Read()) return null;
                var values = new object[r.FieldCount];
                r.GetValues(values);
                return string.Join("|", values);
            }
        }

        public void Dispose()
        {
            // Static venue state loaded by Main is cleared so it does not carry into later use in
            // the same process.
            BelraBex.GarletorVenues.mVenues = null;
            BelraBex.GarletorCache.ActiveVenue = null;
            mQuit.Set();
            // Waits at most ten seconds for Main to end after the prompt returns, then carries on
            // regardless.
            mMain.Join(10000);
            mClient.Dispose();
            Db.Dispose();
        }
    }

    /// <summary>
    /// All tests share one host and database, so each uses its own ids to avoid rows left by the
    /// others.
    /// </summary>
    public class WebHostTests : IClassFixture<WebHost>
    {
        readonly WebHost host;
        public WebHostTests(WebHost pHost) { host = pHost; }

        [Fact]
        public void Update_scripts_of_UpdateDB_xml_are_stored_and_run_once()
        {
            // Called in process rather than over HTTP. The first call stores and runs the scripts
            // and asks for a restart.
            var first = global::WEBHOST.DBScripts.UpdateDBScripts(12);
            Assert.True(first.Success && first.Restart);
            // ScriptID 0, executed, and a null ErrorMessage shown as an empty field.
            Assert.Equal("0|True|", host.Row("SELECT ScriptID,Executed,ErrorMessage FROM SsScripts"));
            var again = global::WEBHOST.DBScripts.UpdateDBScripts(12);   // stored already: nothing left to run
            Assert.False(again.Restart);
        }

        /// <summary>
        /// Makes 31 comma-separated copies in invariant culture, one per day, so Days(95) gives
        /// "95,95,...,95" for the Unit column.
        /// </summary>
        static string Days(decimal v) => string.Join(",", new string[31].Select(_ => v.ToString(CultureInfo.InvariantCulture)));

        [Fact]
        public void Price_list_gives_the_unit_price_of_the_month_rate()
        {
            host.Exec("INSERT INTO SdlProductTypes (ProductTypeID,ProductTypeType,IsActive,Name) VALUES (21,'4',1,'Extras')",
                "INSERT INTO SdlProducts (ProductID,Name,ProductTypeID,IsActive) VALUES (21,'Breakfast',21,1)",
                "INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (21,'Rack',1,0)",
                "INSERT INTO SdMonthRates (MonthRateID,MonthVal,YearVal,RateNameID,ProductID,ProductTypeID,RateType,IsActive,IsPackage,Unit) VALUES (21,3,2024,21,21,21,0,1,0,'" + Days(95) + "')");

            // EffectiveDate 2024-03-10 falls in the month-rate row for month 3 of 2024, whose
            // every day holds 95.
            string prices = host.PostOk("GetPerUnitPrice", "{\"ActiveTerminalID\":\"T1\",\"RateNameID\":21,\"ProductID\":21,\"EffectiveDate\":\"2024-03-10T00:00:00\",\"ReservationID\":-1,\"CustomRateID\":-1}");

            // Single fails unless exactly one price line comes back.
            var line = (JObject)JArray.Parse(prices).Single();
            Assert.Equal(95m, line.Value<decimal>("Amount"));
        }

        [Fact]
        public void Deposit_terms_and_check_in_are_stored_on_the_reservation_and_its_guest()
        {
            host.Exec("INSERT INTO SdContacts (ContactID,FirstName,LastName) VALUES (31,'T','N')",
                "INSERT INTO SdReservations (ReservationID,ContactID,ReservationStatusID,IsActive) VALUES (31,31,0,1)");

            Assert.Equal("true", host.PostOk("SaveReservationDepositValues", "{\"ReservationID\":31,\"DepositAmount\":250,\"DepositNoDays\":7,\"DepositLessComm\":true,\"DepositDate\":\"2024-03-01T00:00:00\"}"));
            Assert.Equal("250.00|7|True", host.Row("SELECT DepositAmount,DepositNoDays,DepositLessComm FROM SdReservations WHERE ReservationID=31"));

            string guest = "{\"ReservationID\":31,\"ContactID\":31,\"Firstname\":\"Thandi\",\"Lastname\":\"Nkosi\",\"IDNo\":\"8001015009087\",\"TelNumberCell\":\"082 555 0101\"}";
            // The pre-check-in returns "31" and writes the contact fields, but the status stays at
            // 0.
            Assert.Equal("31", host.PostOk("ReservationCheckIn?pPreCheckIn=true", guest));
            Assert.Equal("Thandi|Nkosi|8001015009087|082 555 0101|0", host.Row("SELECT C.FirstName,C.LastName,C.IdentityNumber,C.TelNumberCell,R.ReservationStatusID FROM SdContacts C JOIN SdReservations R ON R.ContactID=C.ContactID WHERE C.ContactID=31"));
            host.PostOk("ReservationCheckIn?pPreCheckIn=false", guest);   // the check-in itself books the guest in
            Assert.Equal("2", host.Row("SELECT ReservationStatusID FROM SdReservations WHERE ReservationID=31"));
        }

        [Fact]
        public void Cancellation_deducting_the_deposit_leaves_the_stay_inactive_as_the_desktops_cancel()
        {
            host.Exec("INSERT INTO SdReservations (ReservationID,ReservationStatusID,IsActive) VALUES (32,1,1)");
            // Starts from status 1 and active; the reason comes from the query string and is read
            // back below.
            Assert.Equal("true", host.PostOk("ProcessDeductDepositReservationCancelation?pReason=Storm&pProcessGuestPayment=false&pReverseAll=false&pActiveUserID=1", "{\"mReservationID\":32}"));
            Assert.Equal("5|False|Storm", host.Row("SELECT ReservationStatusID,IsActive,CancelReason FROM SdReservations WHERE ReservationID=32"));
        }

        [Fact]
        public void Goods_received_go_on_hand_in_the_note_storage_area_with_their_cost_price()
        {
            host.Exec("UPDATE SsSequences SET NextValue=60 WHERE TableName='SdlGoodsReceivedDetail'",
                "INSERT INTO SdlProducts (ProductID,Name,IsActive,CostPrice) VALUES (61,'Cola',1,1)");

            host.PostOk("SaveGoodsReceivedOnHand", "{\"Header\":{\"OrderNumber\":\"GRV-6\",\"InvoiceNumber\":\"INV-6\",\"Supplier\":{\"accountID\":9},\"StorageAreaID\":3,\"DeliveryDate\":\"2024-03-05T00:00:00\"}," +
                "\"Details\":[{\"OrderNumber\":\"GRV-6\",\"ProductID\":61,\"UnitsReceived\":2,\"UnitPrice\":30,\"TotalUnits\":24}],\"SaveProductCostPrices\":true}");

            Assert.Equal("INV-6|3", host.Row("SELECT InvoiceNumber,StorageAreaID FROM SdlGoodsReceivedHeader WHERE OrderNumber='GRV-6'"));
            // 2 cases at 30 cost 60, and 60 over 24 units gives 2.5, stored with four decimals.
            Assert.Equal("2.5000", host.Row("SELECT CostPrice FROM SdlProducts WHERE ProductID=61"));   // 2 cases at 30 hold 24 units
            // The body is the bare unit price 30; the answer lists storage area 3 holding 24
            // units.
            var units = JArray.Parse(host.PostOk("GetGRVProductUnitsInAllStorageAreas?pProductID=61&pOrderNumber=GRV-6", "30"));
            Assert.Equal("3:24", string.Join(",", units.Select(u => u["StorageAreaID"] + ":" + u.Value<decimal>("Units"))));
            Assert.Empty(JArray.Parse(host.PostOk("GetGRVProductUnitsInAllStorageAreas?pProductID=61&pOrderNumber=GRV-6", "31")));   // not received at that price
        }

        [Fact]
        public void Recipe_saved_on_the_web_is_delinked_and_one_off_the_default_rate_is_not_priced()
        {
            host.Exec("INSERT INTO SdlProducts (ProductID,Name,IsActive,IsRecipe,Price) VALUES (70,'Punch',1,1,20)",
                "INSERT INTO SdlRecipeProductsQty (LinkID,RecipeID,ProductID,Quantity,IsActive) VALUES (70,70,71,2,1)");

            Assert.Equal("true", host.PostOk("SaveRecipe", "{\"RecipeID\":70,\"Name\":\"Punch\"}"));
            // Saving the recipe has deactivated its existing ingredient link.
            Assert.Equal("False", host.Row("SELECT IsActive FROM SdlRecipeProductsQty WHERE RecipeID=70"));
            Assert.Equal("false", host.PostOk("SaveWEBRecipe?pRecipeID=70&pRecipeCostPrice=3", "[{\"ProductId\":71,\"Qty\":1}]"));   // a database error on the ingredients (the stand-in locks the numbering out of the transaction)

            // At this point no rate name 22 exists, while the venue seeded in WebHost uses
            // RateNameID 22, so the update is refused and the price stays 20.
            var result = JArray.Parse(host.PostOk("UpdateRecipesRateTable", "[{\"RecipeName\":\"Punch\",\"CostPrice\":3,\"SellingPrice\":30,\"Profit\":27}]")).Single();
            Assert.Equal("Punch must be linked to the default rate\nbefore updating the master rate !", result.Value<string>("ResultMessage"));
            Assert.Equal("20.00", host.Row("SELECT Price FROM SdlProducts WHERE ProductID=70"));

            host.Exec("INSERT INTO SdlRateNames (RateNameID,Name,IsActive,IsPackage) VALUES (22,'Bar',1,0)");   // now the venue's default rate is there
            Assert.True(JArray.Parse(host.PostOk("UpdateRecipesRateTable", "[{\"RecipeName\":\"Punch\",\"CostPrice\":3,\"SellingPrice\":30,\"Profit\":27}]")).Single().Value<bool>("Saved"));
            // Selling price 30 and cost 3 from the posted line are now written to the product.
            Assert.Equal("30.00|3.0000", host.Row("SELECT Price,CostPrice FROM SdlProducts WHERE ProductID=70"));
        }

        [Fact]
        public void Reservation_bodies_and_the_OLE_DB_layer_leave_the_host_running()
        {
            // One reservation body is reused below. It has empty start and end times, with
            // mIs24Hours true.
            string res = "{\"mReservationID\":41,\"mContactID\":41,\"mRateNameID\":21,\"mProductID\":41,\"mStartTime\":\"\",\"mEndTime\":\"\",\"mDateArrival\":\"2024-03-01T00:00:00\",\"mDateDeparture\":\"2024-03-03T00:00:00\",\"mIs24Hours\":true}";
            Assert.False(host.Post("ReservationDoAllChecks", res).IsSuccessStatusCode);   // each needs OLE DB and answers an error
            Assert.False(host.Post("CountReservationsOnProduct?pDateArrival=2024-03-01&pDateDeparture=2024-03-03", "[41]").IsSuccessStatusCode);
            Assert.False(host.Post("SaveNewTransaction?pAccountID=-1&pResID=41&pProductID=41&pPaymentID=-1&pIsCashSale=false&pActiveUserID=1", "{\"Amount\":10}").IsSuccessStatusCode);
            // Forces a collection and runs finalizers now, so the last call shows whether the host
            // survived them.
            GC.Collect();
            GC.WaitForPendingFinalizers();   // a half-made OleDbCommand would end the process here
            // The same body sent to an action that does succeed proves the host still answers.
            Assert.Contains("\"Result\":true", host.PostOk("CheckEnforcedFields", res));
        }

        [Fact]
        public void Accounting_package_ids_are_mapped_and_a_missing_key_is_answered()
        {
            // The answer is a JSON string, and a mapping row is written for account 81.
            Assert.Equal("\"SuccessFully Updated\"", host.PostOk("UpdateAccountingData", "{\"AccountID\":81,\"InternalCode\":\"C081\"}"));
            Assert.Equal("C081", host.Row("SELECT InternalCode FROM GarletorPastelMappings WHERE AccountID=81"));

            // Without any of the keys, the action still returns success, with a message instead of
            // an error status.
            Assert.Equal("\"No AccountID, ReservationID, InvoiceID, PosRevenueID or CloseID given\"", host.PostOk("UpdateAccountingData", "{\"InternalCode\":\"C082\"}"));
        }

        [Fact]
        public void Channel_specials_upload_replaces_the_venue_specials()
        {
            host.PostOk("UploadSemperChannelSpecials?pVenueID=91&pChannelID=2&pActiveUserID=1", "[{\"RateNameID\":1,\"SpecialID\":3,\"StartDate\":\"2024-05-01T00:00:00\"}]");
            host.PostOk("UploadSemperChannelSpecials?pVenueID=91&pChannelID=2&pActiveUserID=1", "[{\"RateNameID\":4,\"SpecialID\":5,\"StartDate\":\"2024-06-01T00:00:00\"}]");

            // The second upload for venue 91 and channel 2 replaced the first, so one row with the
            // second upload's ids remains.
            Assert.Equal("1|4|5", host.Row("SELECT COUNT(*),MAX(RateNameID),MAX(SpecialID) FROM SdChannelVenueSpecials WHERE VenueID=91"));
        }

        /// <summary>
        /// Same free-port method as the WebHost constructor, with the same window before the port
        /// is used.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>WEBHOST.exe hosting the WCF service (old.host beside it), its net.tcp binding with a receive timeout of two seconds.</summary>
        [Fact]
        public void Wcf_session_stays_open_while_the_bindings_receive_timeout_lets_it()
        {
            // A GUID-named temporary directory keeps each run's copied program, config and
            // old.host apart; it is deleted in the finally block.
            string bin = AppDomain.CurrentDomain.BaseDirectory, dir = Path.Combine(Path.GetTempPath(), "webhost-" + Guid.NewGuid().ToString("N"));
            int tcp = FreePort();
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(bin, "WEBHOST.exe"), Path.Combine(dir, "WEBHOST.exe"));
            // old.host gets another free port number as its only content.
            File.WriteAllText(Path.Combine(dir, "old.host"), FreePort().ToString());
            string config = Regex.Replace(File.ReadAllText(Path.Combine(bin, "WEBHOST.exe.config")), "127.0.0.1,[0-9]+", "127.0.0.1," + host.Db.Port);
            // Moves the net.tcp endpoint to the chosen port and shortens the receive timeout to
            // two seconds, so the idle close happens within the test.
            File.WriteAllText(Path.Combine(dir, "WEBHOST.exe.config"), Regex.Replace(config, "net.tcp://127.0.0.1:[0-9]+", "net.tcp://127.0.0.1:" + tcp)
                .Replace("receiveTimeout=\"4.00:00:00\"", "receiveTimeout=\"00:00:02\""));
            // A base URL ending in "/" names no venue: the database is not updated.
            var start = new ProcessStartInfo("mono", "WEBHOST.exe http://127.0.0.1:" + FreePort() + "/") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["MONO_PATH"] = bin;   // its libraries, beside the tests
            // With standard input redirected, the prompt reads from a pipe that never sends a
            // line, so the process runs until it is killed.
            using (Process webhost = Process.Start(start))
                try
                {
                    webhost.StandardOutput.ReadLine();   // "Web Server running ...", once the WCF service is open
                    // A plain net.tcp client with SecurityMode.None on the port written into the
                    // config.
                    ILordaliaServer client = new ChannelFactory<ILordaliaServer>(new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + tcp + "/LordaliaServer").CreateChannel();
                    Assert.Equal("Kruger Lodge", client.GetActiveVenue().Name);
                    // One second idle is within the two-second timeout, so the same session
                    // answers again.
                    Thread.Sleep(1000);
                    Assert.Equal("Kruger Lodge", client.GetActiveVenue().Name);
                    Thread.Sleep(4000);   // idle past the binding's receive timeout: the service has closed the session
                    // ThrowsAny accepts whatever exception type the closed session produces.
                    Assert.ThrowsAny<Exception>(() => client.GetActiveVenue());
                }
                finally
                {
                    // The process never exits by itself, so it is killed before its directory is
                    // deleted.
                    webhost.Kill();
                    Directory.Delete(dir, true);
                }
        }
    }
}
