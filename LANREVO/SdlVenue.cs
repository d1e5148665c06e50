/*
 * Reads venue, channel and free-room data from SQL Server tables for the CRS. SdlVenue fills its
 * public fields from one SdVenues row by column position, and SdlVenues builds on it for pricing
 * snapshots while adding per-channel look-ups from SdVenueChannels and a per-night free-room
 * count. SdlChannels reads single columns of one SdChannels row. Most methods take a fresh
 * connection from SdlDB.newConnection, open it and dispose it before returning, so no connection,
 * command or reader is shared between calls. Ids always travel as SQL parameters, and values come
 * back through SdlDB's SQLGet helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>One venue of the CRS, a row of SdVenues.</summary>
    [Serializable]
    public class SdlVenue
    {
        /// <summary>
        /// load reads these columns by position, not by name, so the order here must match the
        /// order of the i++ reads in load. A column added, removed or moved in one place needs the
        /// same change in the other.
        /// </summary>
        const string Columns = "VenueID,Name,Email,AdminFirstname,AdminLastname,AdminEmail,AdminTell,AdminCell,PhysicalAddress,PhysicalCountryID,Rooms," +
            "WebCancellationPolicy,CRSLITECurrencySymbol,UseTax,TaxPercentage,Levy1Name,Levy1Percentage,Levy1RateType,Levy2Name,Levy2Percentage,Levy2RateType," +
            "SendGuestConfirmationSMS,SendVenueConfirmationSMS,ExpediaHotelCollect";

        /// <summary>
        /// The -1 and empty-string defaults stay in place whenever load finds no row, because load
        /// assigns fields only after a row is read. A VenueID of -1 therefore marks an instance
        /// that was never filled.
        /// </summary>
        public int VenueID = -1;
        public string Name = "";
        public string Email = "";
        public string AdminFirstname = "";
        public string AdminLastname = "";
        public string AdminEmail = "";
        public string AdminTell = "";
        public string AdminCell = "";
        public string PhysicalAddress = "";
        public int PhysicalCountryID = -1;
        public int Rooms;
        public string WebCancellationPolicy = "";
        public string CRSLITECurrencySymbol = "";
        public bool UseTax;
        public float TaxPercentage;
        public string Levy1Name = "";
        public float Levy1Percentage;
        public int Levy1RateType;
        public string Levy2Name = "";
        public float Levy2Percentage;
        public int Levy2RateType;
        public bool SendGuestConfirmationSMS;
        public bool SendVenueConfirmationSMS;
        public string ExpediaHotelCollect = "";

        /// <summary>Loads the venue over pConn (opened and closed here). Returns false when no such venue exists.</summary>
        public bool load(int pVenueID, SqlConnection pConn)
        {
            try
            {
                // The using disposes the caller's connection when load ends, on success, on a
                // missing row or on an exception. Callers must pass a connection they do not
                // reuse, as the ones here do with SdlDB.newConnection().
                using (pConn)
                using (SqlCommand lCmd = new SqlCommand("SELECT " + Columns + " FROM SdVenues WHERE VenueID=@VenueID", pConn))
                {
                    lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                    pConn.Open();
                    using (SqlDataReader dr = lCmd.ExecuteReader())
                    {
                        // With no matching row this returns false before any field is touched, and
                        // the finally blocks of the usings still close the reader and the
                        // connection.
                        if (!dr.Read())
                            return false;
                        // i walks the columns in Columns order; each read advances it by one, so
                        // VenueID is index 0 and ExpediaHotelCollect is index 23.
                        int i = 0;
                        VenueID = SdlDB.SQLGetId(dr, i++);
                        Name = SdlDB.SQLGetString(dr, i++);
                        Email = SdlDB.SQLGetString(dr, i++);
                        AdminFirstname = SdlDB.SQLGetString(dr, i++);
                        AdminLastname = SdlDB.SQLGetString(dr, i++);
                        AdminEmail = SdlDB.SQLGetString(dr, i++);
                        AdminTell = SdlDB.SQLGetString(dr, i++);
                        AdminCell = SdlDB.SQLGetString(dr, i++);
                        PhysicalAddress = SdlDB.SQLGetString(dr, i++);
                        PhysicalCountryID = SdlDB.SQLGetId(dr, i++);
                        // Clamps any negative value to 0. For example, a -1 read here becomes 0,
                        // so Rooms, Levy1RateType and Levy2RateType are never negative after a
                        // load.
                        Rooms = Math.Max(0, SdlDB.SQLGetId(dr, i++));
                        WebCancellationPolicy = SdlDB.SQLGetString(dr, i++);
                        CRSLITECurrencySymbol = SdlDB.SQLGetString(dr, i++);
                        UseTax = SdlDB.SQLGetBoolean(dr, i++);
                        // Decimal columns are narrowed to float; for example, a stored 15.00
                        // becomes 15f.
                        TaxPercentage = (float)SdlDB.SQLGetDecimal(dr, i++);
                        Levy1Name = SdlDB.SQLGetString(dr, i++);
                        Levy1Percentage = (float)SdlDB.SQLGetDecimal(dr, i++);
                        Levy1RateType = Math.Max(0, SdlDB.SQLGetId(dr, i++));
                        Levy2Name = SdlDB.SQLGetString(dr, i++);
                        Levy2Percentage = (float)SdlDB.SQLGetDecimal(dr, i++);
                        Levy2RateType = Math.Max(0, SdlDB.SQLGetId(dr, i++));
                        SendGuestConfirmationSMS = SdlDB.SQLGetBoolean(dr, i++);
                        SendVenueConfirmationSMS = SdlDB.SQLGetBoolean(dr, i++);
                        ExpediaHotelCollect = SdlDB.SQLGetString(dr, i++);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in opening, querying or reading is logged against the venue id as a
                // System entry. It is then rethrown with the original exception kept as
                // InnerException, so callers see one exception type per venue.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load venue " + pVenueID, ex);
            }
        }

        /// <summary>Active reservations of pStatusID on the room, other than the PMS reservation pExcludeReservationID.</summary>
        public static int CountReservationStatusOnProduct(int pProductID, int pStatusID, int pExcludeReservationID, int pVenueID)
        {
            // ISNULL maps a NULL ReservationID to -1 so those rows still compare. Passing
            // pExcludeReservationID = -1 drops the rows with no ReservationID, while passing 500
            // keeps them and drops only reservation 500. Without ISNULL, NULL<>@ExcludeID is
            // unknown, and such rows would never be counted.
            return SdlDB.countRows("SdReservations", "WHERE VenueID=@VenueID AND ProductID=@ProductID AND ReservationStatusID=@StatusID AND IsActive=" + SdlDB.SQLBoolean(true) +
                " AND ISNULL(ReservationID,-1)<>@ExcludeID", SdlDB.newConnection(), new SqlParameter("@VenueID", pVenueID), new SqlParameter("@ProductID", pProductID),
                new SqlParameter("@StatusID", pStatusID), new SqlParameter("@ExcludeID", pExcludeReservationID));
        }

        /// <summary>The venue's rate type (SdlVenueConfig.LevyRateTypes) of levy 1, or of levy 2.</summary>
        public static int GetLevyRateType(int pVenueID, bool pLevy1RateType = true)
        {
            SdlVenue lVenue = new SdlVenue();
            // The bool from load is not checked. For an unknown venue both rate types keep their
            // field default of 0.
            lVenue.load(pVenueID, SdlDB.newConnection());
            return pLevy1RateType ? lVenue.Levy1RateType : lVenue.Levy2RateType;
        }
    }

    /// <summary>Venue look-ups of the CRS: a venue's settings per channel (SdVenueChannels) and its free rooms.</summary>
    public static class SdlVenues
    {
        /// <summary>The venue's pricing settings as the integrators' charging reads them.</summary>
        public struct APIVenue
        {
            public int VenueID;
            public bool UseTax;
            public float TaxPercentage;
            public string CRSLITECurrencySymbol;
            public string ExpediaHotelCollect;
            public string Levy1Name;
            public string Levy2Name;
            public float Levy1Percentage;
            public float Levy2Percentage;
            public int Levy1RateType;
            public int Levy2RateType;
        }

        /// <summary>The venue's log-in at a channel.</summary>
        public struct VenueCodes
        {
            public string UserName;
            public string Password;
        }

        public static SdlVenue getVenue(int pVenueID)
        {
            SdlVenue lVenue = new SdlVenue();
            // A missing venue still returns an instance, with VenueID -1 and empty strings; only
            // database errors throw, coming from load.
            lVenue.load(pVenueID, SdlDB.newConnection());
            return lVenue;
        }

        public static APIVenue getAPIVenue(int pVenueID)
        {
            // Copies only the tax, levy, currency and Expedia fields. For an unknown venue the
            // struct carries VenueID -1 and the unloaded defaults.
            SdlVenue v = getVenue(pVenueID);
            return new APIVenue
            {
                VenueID = v.VenueID, UseTax = v.UseTax, TaxPercentage = v.TaxPercentage, CRSLITECurrencySymbol = v.CRSLITECurrencySymbol,
                ExpediaHotelCollect = v.ExpediaHotelCollect, Levy1Name = v.Levy1Name, Levy2Name = v.Levy2Name, Levy1Percentage = v.Levy1Percentage,
                Levy2Percentage = v.Levy2Percentage, Levy1RateType = v.Levy1RateType, Levy2RateType = v.Levy2RateType
            };
        }

        public static string getEmail(int pVenueID)
        {
            // The query does not use @ChannelID, so -1 is only a filler for scalar's parameter. A
            // missing venue hands null to SQLGetString, and a NULL Email hands it DBNull.
            return SdlDB.SQLGetString(scalar("SELECT Email FROM SdVenues WHERE VenueID=@VenueID", pVenueID, -1, null));
        }

        public static VenueCodes getVenueCodes(int pVenueID, SdlReservation.SyncType pSyncType)
        {
            VenueCodes lCodes = new VenueCodes();
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT UserName,Password FROM SdVenueChannels WHERE VenueID=@VenueID AND ChannelID=@ChannelID", lConn))
            {
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // The sync type is turned into a ChannelID, so each sync type reads its own
                // SdVenueChannels row.
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlReservation.GetChannelID(pSyncType);
                lConn.Open();
                using (SqlDataReader dr = lCmd.ExecuteReader())
                {
                    // With no row for this venue and channel, both fields stay null, the struct
                    // default, rather than empty strings.
                    if (dr.Read())
                    {
                        lCodes.UserName = SdlDB.SQLGetString(dr, 0);
                        lCodes.Password = SdlDB.SQLGetString(dr, 1);
                    }
                }
            }
            return lCodes;
        }

        public static string GetServiceURL(int pVenueID, SdlReservation.SyncType pSyncType)
        {
            return SdlDB.SQLGetString(scalar("SELECT ServiceURL FROM SdVenueChannels WHERE VenueID=@VenueID AND ChannelID=@ChannelID", pVenueID, SdlReservation.GetChannelID(pSyncType), null));
        }

        public static string getSiteMinderServiceURL(int pVenueID)
        {
            // Shorthand for the SiteMinder sync type's ServiceURL row.
            return GetServiceURL(pVenueID, SdlReservation.SyncType.SiteMinder);
        }

        public static string GetVCSTerminal(int pVenueID, int pChannelID)
        {
            return SdlDB.SQLGetString(scalar("SELECT VCSTerminal FROM SdVenueChannels WHERE VenueID=@VenueID AND ChannelID=@ChannelID", pVenueID, pChannelID, null));
        }

        /// <summary>The venue's currency symbol on the channel, else the venue's own.</summary>
        public static string GetCurrencySymbol(int pVenueID, int pChannelID)
        {
            // ISNULL falls back to the venue's own symbol when no channel row exists or its
            // CurrencySymbol is NULL. An empty string on the channel row is not NULL, so it is
            // returned as is.
            return SdlDB.SQLGetString(scalar("SELECT ISNULL((SELECT CurrencySymbol FROM SdVenueChannels WHERE VenueID=@VenueID AND ChannelID=@ChannelID)," +
                "(SELECT CRSLITECurrencySymbol FROM SdVenues WHERE VenueID=@VenueID))", pVenueID, pChannelID, null));
        }

        /// <summary>
        /// Free rooms of the product type on the channel (rooms linked in SxChannelRooms) for each
        /// night from pFrom to pTo inclusive: the rooms no active reservation holds that night.
        /// </summary>
        public static List<int> CountAvailProducts(DateTime pFrom, DateTime pTo, int pVenueID, int pProductTypeID, int pChannelID)
        {
            List<int> lCounts = new List<int>();
            // NOT IN with a NULL anywhere in the subquery list would match no rooms, so the
            // S.ProductID IS NOT NULL filter keeps reservations without a room from zeroing every
            // count. A reservation holds a night when DateArrival <= night < DateDeparture;
            // arriving on the 1st and leaving on the 3rd holds the nights of the 1st and 2nd only.
            string lSQL = "SELECT COUNT(*) FROM SdRooms R WHERE R.VenueID=@VenueID AND R.ProductTypeID=@ProductTypeID" +
                " AND R.ProductID IN (SELECT C.ProductID FROM SxChannelRooms C WHERE C.VenueID=@VenueID AND C.ChannelID=@ChannelID)" +
                " AND R.ProductID NOT IN (SELECT S.ProductID FROM SdReservations S WHERE S.VenueID=@VenueID AND S.ProductID IS NOT NULL" +
                " AND S.IsActive=" + SdlDB.SQLBoolean(true) + " AND S.NoShow=" + SdlDB.SQLBoolean(false) +
                " AND S.ReservationStatusID<>" + (int)SdlReservationStatus.Deleted + " AND S.DateArrival<=@Night AND S.DateDeparture>@Night)";
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand(lSQL, lConn))
            {
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lCmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = pProductTypeID;
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                // One command and one open connection serve every night, and only @Night's value
                // changes per pass.
                SqlParameter lNight = lCmd.Parameters.Add("@Night", SqlDbType.DateTime);
                lConn.Open();
                // Times are stripped, so the list has one entry per calendar night: index 0 is
                // pFrom's night, and pFrom 1st to pTo 3rd gives 3 counts. When pTo is before
                // pFrom, the list is empty.
                for (DateTime d = pFrom.Date; d <= pTo.Date; d = d.AddDays(1))
                {
                    lNight.Value = d;
                    lCounts.Add(Convert.ToInt32(lCmd.ExecuteScalar()));
                }
            }
            return lCounts;
        }

        static object scalar(string pSQL, int pVenueID, int pChannelID, object pDefault)
        {
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand(pSQL, lConn))
            {
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                lConn.Open();
                // ExecuteScalar gives null when the query returns no row, which ?? swaps for
                // pDefault. A NULL column comes back as DBNull.Value instead and is passed through
                // unchanged. Both parameters are always added, even when the SQL names only
                // @VenueID.
                return lCmd.ExecuteScalar() ?? pDefault;
            }
        }
    }

    /// <summary>Channel look-ups of SdChannels.</summary>
    public static class SdlChannels
    {
        public enum ChannelIDs { ExpediaCollect = 157 }

        public static string GetName(int pChannelID)
        {
            return SdlDB.SQLGetString(channelValue("Name", pChannelID));
        }

        public static bool ShowMultipleVenues(int pChannelID)
        {
            return SdlDB.SQLGetBoolean(channelValue("ShowMultipleVenues", pChannelID));
        }

        public static bool IsLiteChannel(int pChannelID)
        {
            return SdlDB.SQLGetBoolean(channelValue("IsLiteChannel", pChannelID));
        }

        /// <summary>
        /// pColumn is written into the SQL text, and the callers here pass fixed column names. An
        /// unknown channel returns null, while a NULL column returns DBNull.Value.
        /// </summary>
        static object channelValue(string pColumn, int pChannelID)
        {
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT " + pColumn + " FROM SdChannels WHERE ChannelID=@ChannelID", lConn))
            {
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                lConn.Open();
                return lCmd.ExecuteScalar();
            }
        }
    }
}
