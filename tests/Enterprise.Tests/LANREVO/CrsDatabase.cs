/*
 * Rewrites the CRS, IXVIZO and Logs connection strings of the running process to the
 * SqlServerFixture database, then seeds one channel row that all venues the tests add are linked
 * to. Exec runs one parameterized statement per call on its own connection, and AddVenue and
 * AddUnitRate build on it to insert linked venue, room and rate rows. NewVenue gives a different
 * ID on each call, so tests sharing the fixture keep apart.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using Enterprise.Tests.SqlServer;
using LANREVO;

namespace Enterprise.Tests.LANREVO
{
    /// <summary>
    /// The CRS database: a SQL Server stand-in (SqlServerFixture) to which the LANREVO settings CRS, IXVIZO and
    /// Logs are pointed. Helpers put the rows a test needs; each test uses its own venue.
    /// </summary>
    public sealed class CrsDatabase : IDisposable
    {
        readonly SqlServerFixture mServer = new SqlServerFixture();
        /// <summary>
        /// Static, so IDs stay unique across fixture instances in one process; the first NewVenue
        /// returns 7001.
        /// </summary>
        static int mNextVenue = 7000;

        public CrsDatabase()
        {
            foreach (string name in new[] { "CRS", "IXVIZO", "Logs" })
            {
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[name];
                // Settings loaded from configuration are read-only, so setting ConnectionString
                // would throw; this clears whichever private flag field exists, and ?. skips a
                // name the runtime lacks.
                foreach (string field in new[] { "readOnly", "_bReadOnly" })
                    typeof(ConfigurationElement).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(setting, false);
                setting.ConnectionString = mServer.ConnectionString;
            }
            // Written once per fixture instance, so all tests of a class share this channel row.
            Exec("INSERT INTO SdChannels (ChannelID,Name,ShowMultipleVenues,IsLiteChannel) VALUES (@p0,'Own website',0,1)", Channel);
        }

        public const int Channel = 9001;

        public int NewVenue() => Interlocked.Increment(ref mNextVenue);

        /// <summary>Runs SQL with parameters @p0, @p1... given in order.</summary>
        public static void Exec(string pSql, params object[] pValues)
        {
            using (SqlConnection conn = SdlDB.newConnection())
            using (SqlCommand cmd = new SqlCommand(pSql, conn))
            {
                // Null is sent as DBNull.Value, since a parameter holding null counts as not
                // supplied and the command fails.
                for (int i = 0; i < pValues.Length; i++) cmd.Parameters.AddWithValue("@p" + i, pValues[i] ?? DBNull.Value);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A venue with tax, the channel, and rooms of one room type linked to that channel.</summary>
        public static void AddVenue(int pVenueID, int pChannelID, int pProductTypeID, params int[] pRooms)
        {
            // Every venue gets tax at 15 percent and currency 'R'; with no rooms passed, only the
            // venue, channel link and room type rows are written.
            Exec("INSERT INTO SdVenues (VenueID,Name,Email,CRSLITECurrencySymbol,UseTax,TaxPercentage) VALUES (@p0,@p1,@p2,'R',1,15)", pVenueID, "Venue " + pVenueID, "desk@venue.example");
            Exec("INSERT INTO SdVenueChannels (VenueID,ChannelID,CommissionPerc,CommAmount,CurrencySymbol) VALUES (@p0,@p1,10,0,'R')", pVenueID, pChannelID);
            Exec("INSERT INTO SdRoomTypes (VenueID,ProductTypeID,ProductTypeName) VALUES (@p0,@p1,'Double')", pVenueID, pProductTypeID);
            // Each room needs both its SdRooms row and its SxChannelRooms link to the channel.
            foreach (int room in pRooms)
            {
                Exec("INSERT INTO SdRooms (VenueID,ProductID,ProductTypeID,ProductName,ProductTypeName) VALUES (@p0,@p1,@p2,@p3,'Double')", pVenueID, room, pProductTypeID, "Room " + room);
                Exec("INSERT INTO SxChannelRooms (VenueID,ChannelID,ProductID) VALUES (@p0,@p1,@p2)", pVenueID, pChannelID, room);
            }
        }

        /// <summary>A per-unit (rack) rate of one price for every day of the month.</summary>
        public static void AddUnitRate(int pVenueID, int pChannelID, int pRateNameID, int pProductTypeID, DateTime pMonth, decimal pPrice)
        {
            // The invariant culture keeps 450.50 from becoming 450,50, which would add a spurious
            // entry to the comma-joined list; price 500 gives 31 entries of 500.
            string days = string.Join(",", new string[31].Select(_ => pPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            string zeros = string.Join(",", new string[31].Select(_ => "0"));
            // Only Unit (@p7) carries the price; the other per-day columns, Quantity included, get
            // the zeros.
            Exec("INSERT INTO SdMonthRates (VenueID,ChannelID,RateNameID,ProductTypeID,MonthVal,YearVal,RateType,IsActive,IsPackage,Single,Sharing,ExtraAdult," +
                "Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,0,1,0,@p6,@p6,@p6,@p6,@p6,@p6,@p7,@p6,@p6,@p6,@p6,@p6)",
                pVenueID, pChannelID, pRateNameID, pProductTypeID, (byte)pMonth.Month, (short)pMonth.Year, zeros, days);
        }

        public void Dispose() => mServer.Dispose();
    }
}
