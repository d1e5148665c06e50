// The SQL Server stand-in under Mono's SqlClient: a connection from the suite's setting opens, the first
// commit's SQL runs end to end with the column types its readers take, and failures are SqlExceptions.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Enterprise.Tests.SqlServer
{
    public class SqlServerTests : IClassFixture<SqlServerFixture>
    {
        readonly SqlServerFixture server;
        public SqlServerTests(SqlServerFixture server) { this.server = server; }

        static SqlConnection FromSetting()
        {
            var c = new SqlConnection(ConfigurationManager.ConnectionStrings["Lordalia"].ConnectionString);
            c.Open();
            return c;
        }

        static object Scalar(SqlConnection c, string sql, params (string Name, SqlDbType Type, object Value)[] ps)
        {
            var cmd = new SqlCommand(sql, c);
            foreach (var p in ps) cmd.Parameters.Add(p.Name, p.Type).Value = p.Value;
            return cmd.ExecuteScalar();
        }

        [Fact]
        public void Waitlist_saved_and_loaded_back_through_BrameviaWaitlist_sql()
        {
            var created = new DateTime(2024, 5, 1, 9, 30, 15);
            using (var c = FromSetting())
            {
                // BrameviaWaitlist.save (005_LANREVO) for a new entry, as the code builds it
                var save = new SqlCommand("INSERT INTO SdWaitlists ( ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,BookedByContactID,DateCreated,ReferralID,ChannelID,VenueID) " +
                    "OUTPUT inserted.WaitlistID VALUES (12,NULL,3,7,'Smith party',NULL,1,0,@DateArrival,@DateDeparture,@BookedByContactID,@DateCreated,@ReferralID,@ChannelID,@VenueID)", c);
                save.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = new DateTime(2024, 5, 10);
                save.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = new DateTime(2024, 5, 12);
                save.Parameters.Add("@BookedByContactID", SqlDbType.Int).Value = -1;
                save.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = created;
                save.Parameters.Add("@ReferralID", SqlDbType.Int).Value = DBNull.Value;
                save.Parameters.Add("@ChannelID", SqlDbType.Int).Value = 4;
                save.Parameters.Add("@VenueID", SqlDbType.Int).Value = 17;
                int id = (int)save.ExecuteScalar();
                Assert.True(id > 0);

                // BrameviaWaitlist.load
                var load = new SqlCommand("SELECT TOP 1 WaitlistID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated,BookedByContactID,ReferralID,ChannelID,VenueID FROM SdWaitlists WHERE WaitlistID=" + id, c);
                using (var r = load.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(id, r.GetInt32(0));
                    Assert.Equal(12, r.GetInt32(1));
                    Assert.True(r.IsDBNull(2));
                    Assert.Equal("Smith party", r.GetString(5));
                    Assert.True(r.IsDBNull(6));
                    Assert.True(r.GetBoolean(7));
                    Assert.False(r.GetBoolean(8));
                    Assert.Equal(new DateTime(2024, 5, 12), r.GetDateTime(10));
                    Assert.Equal(created, r.GetDateTime(11));
                    Assert.Equal(-1, r.GetInt32(12));
                    Assert.True(r.IsDBNull(13));
                    Assert.Equal(17, r.GetInt32(15));
                    Assert.False(r.Read());
                }
                Assert.Equal(1, new SqlCommand("UPDATE SdWaitlists SET ContactID=13,GroupName='Jones' WHERE WaitlistID=" + id, c).ExecuteNonQuery());
                Assert.Equal("Jones", Scalar(c, "SELECT GroupName FROM SdWaitlists WHERE GroupName = N'JONES'"));
            }
        }

        [Fact]
        public void Sums_names_and_the_invoiced_flag_come_back_in_their_types()
        {
            using (var c = server.Open())
            {
                int contact = Convert.ToInt32(Scalar(c, "INSERT INTO SdContacts (FirstName, LastName) OUTPUT inserted.Row_ContactID VALUES (@f, @l)", ("@f", SqlDbType.NVarChar, "Anna"), ("@l", SqlDbType.NVarChar, "Smit")));
                int res = Convert.ToInt32(Scalar(c, "INSERT INTO SdReservations (CRSContactID, IsActive) OUTPUT inserted.Row_ReservationID VALUES (@c, 1)", ("@c", SqlDbType.Int, contact)));
                foreach (var amount in new[] { 100.25m, 50.25m, 7m })
                    Scalar(c, "INSERT INTO SdTransactions (Row_ReservationID, OnAccount, Amount, Cancel_TransactionID) VALUES (@r, 0, @a, @x)",
                        ("@r", SqlDbType.Int, res), ("@a", SqlDbType.Decimal, amount), ("@x", SqlDbType.Int, amount == 7m ? (object)1 : DBNull.Value));

                // SdlTransaction's reservation balance
                Assert.Equal(150.50m, (decimal)Scalar(c, "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.Row_ReservationID= " + res + " AND SdTransactions.OnAccount= 0 AND SdTransactions.Cancel_TransactionID IS NULL"));
                Assert.Equal(0m, (decimal)Scalar(c, "SELECT ISNULL(SUM(T.Amount),0) FROM SdTransactions T (NOLOCK) WHERE T.Row_ReservationID = -5"));
                Assert.Equal(3, (int)Scalar(c, "SELECT COUNT(*) FROM SdTransactions WITH (NOLOCK) WHERE Row_ReservationID=@r", ("@r", SqlDbType.Int, res)));
                // SdlReservation's contact name
                Assert.Equal("Anna Smit", Scalar(c, "SELECT (SELECT ISNULL(tmp.FirstName, '') + ' ' + ISNULL(tmp.LastName, '') FROM SdContacts AS tmp (NOLOCK) WHERE tmp.Row_ContactID=R.CRSContactID) AS ContactName FROM SdReservations AS R (NOLOCK) WHERE R.Row_ReservationID=" + res));

                // SdlReservation.AccountInvoiced: DECLARE/SET batch read back as bit
                string invoiced = "DECLARE @invoiced AS bit; SET @invoiced = ( SELECT CASE WHEN ((ISNULL((SELECT TOP 1 I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE  I.Row_ReservationID = @ResID AND I.Cancel_UserID IS NULL AND I.ContactID IS NOT NULL), -1)) > 0 ) THEN 1 ELSE 0 END ) SELECT @invoiced";
                Assert.False((bool)Scalar(c, invoiced, ("@ResID", SqlDbType.Int, res)));
                Scalar(c, "INSERT INTO SdInvoices (Row_ReservationID, ContactID) VALUES (@r, @c)", ("@r", SqlDbType.Int, res), ("@c", SqlDbType.Int, contact));
                Assert.True((bool)Scalar(c, invoiced, ("@ResID", SqlDbType.Int, res)));
            }
        }

        [Fact]
        public void Dates_compare_and_shift_as_on_sql_server()
        {
            using (var c = server.Open())
            {
                int id = Convert.ToInt32(Scalar(c, "INSERT INTO SdWaitlists (DateArrival, DateDeparture) OUTPUT inserted.WaitlistID VALUES ('2024/03/30', @d)", ("@d", SqlDbType.DateTime, new DateTime(2024, 4, 2, 10, 30, 0))));
                Assert.Equal(3, (int)Scalar(c, "SELECT DATEDIFF(dd, DateArrival, DateDeparture) FROM SdWaitlists WHERE WaitlistID=" + id));
                Assert.Equal(new DateTime(2024, 4, 2), (DateTime)Scalar(c, "SELECT DATEADD(dd, DATEDIFF(dd, 0, DateDeparture), 0) FROM SdWaitlists WHERE WaitlistID=" + id));
                Assert.Equal(id, (int)Scalar(c, "SELECT WaitlistID FROM SdWaitlists WHERE DateArrival >= '2024-03-30' AND DateArrival < @to AND WaitlistID=" + id, ("@to", SqlDbType.DateTime, new DateTime(2024, 3, 31))));
                Assert.Equal("30/03/2024", Scalar(c, "SELECT CONVERT(varchar(10), DateArrival, 103) FROM SdWaitlists WHERE WaitlistID=" + id));
            }
        }

        [Fact]
        public void A_failing_statement_is_a_SqlException_and_the_connection_goes_on()
        {
            using (var c = server.Open())
            {
                var e = Assert.Throws<SqlException>(() => Scalar(c, "SELECT NoSuchColumn FROM SdWaitlists"));
                Assert.Equal(207, e.Number);
                Assert.Equal(208, Assert.Throws<SqlException>(() => Scalar(c, "SELECT 1 FROM NoSuchTable")).Number);
                Assert.Equal(1, (int)Scalar(c, "SELECT 1"));
            }
        }

        [Fact]
        public void A_rolled_back_transaction_leaves_nothing()
        {
            using (var c = server.Open())
            {
                using (var tx = c.BeginTransaction())
                {
                    var cmd = new SqlCommand("INSERT INTO SdWaitlists (GroupName) VALUES ('rolled back')", c, tx);
                    Assert.Equal(1, cmd.ExecuteNonQuery());
                    tx.Rollback();
                }
                Assert.Equal(0, (int)Scalar(c, "SELECT COUNT(*) FROM SdWaitlists WHERE GroupName='rolled back'"));
            }
        }

        [Fact]
        public void A_wrong_password_is_refused()
        {
            var b = new SqlConnectionStringBuilder(server.ConnectionString) { Password = "wrong" };
            Assert.Equal(18456, Assert.Throws<SqlException>(() => new SqlConnection(b.ConnectionString).Open()).Number);
        }
    }
}
