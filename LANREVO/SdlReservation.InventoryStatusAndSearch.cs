/*
 * Reads and updates reservation data in SQL Server for SdlReservation. It lists availability rows
 * to send to an external channel, counts per-day room inventory for one room type, searches
 * reservations by many optional filters, and changes group membership and hold state. Queries are
 * built as strings: venue and ID values are written into the text, while dates and free text are
 * bound as parameters. Each method gets its own connection from SdlDB.newConnection. Failures are
 * logged through SdlDB.WriteLog and then either rethrown wrapped or returned as false. Small
 * helpers map sync types to channel IDs and back, and statuses to labels and display colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Returns one entry per distinct venue/product/start/end group of SdAvailability rows for
        /// the given rooms, limited to a future window that depends on pSyncType. With
        /// pCheckWebUpdated set, only rows whose per-sync-type Updated flag is still false are
        /// included. An unrecognised sync type returns an empty list without touching the database.
        /// </summary>
        public static List<availStruct> getReservations2(int pVenueID, bool pCheckWebUpdated,
            SyncType pSyncType, List<int> pActiveRooms)
        {
            string sql = "";
            availStruct avail = new availStruct();
            List<availStruct> reservs = new List<availStruct>();
            // Doubles as the "sync type recognised" flag and as the key passed to
            // RateRule.getMaxDays to size the date window; these values equal the channel IDs
            // GetChannelID returns for the same sync type.
            int rateRuleType = -1;

            try
            {
                // The correlated subquery picks the highest AvailabilityID among active rows that
                // share this group's venue, product and dates, so each grouped row reports its
                // newest active ID. The outer query itself does not filter on Active.
                // ProductTypeID is looked up from SdRooms so results can be ordered by room type.
                sql = "SELECT (SELECT TOP 1 A.AvailabilityID FROM SdAvailability A (NOLOCK) WHERE A.VenueID=SdAvailability.VenueID" +
                    " AND A.ProductID=SdAvailability.ProductID AND A.StartDate=SdAvailability.StartDate" +
                    " AND A.EndDate=SdAvailability.EndDate AND Active=" + SdlDB.SQLBoolean(true) + " order by A.AvailabilityID desc)," +
                    " ProductID, (select SdRooms.ProductTypeID from SdRooms (NOLOCK) where SdRooms.VenueID=SdAvailability.VenueID and SdRooms.ProductID=SdAvailability.ProductID) as ProductTypeID, VenueID, " +
                    "StartDate, EndDate FROM SdAvailability (NOLOCK) WHERE VenueID=" + pVenueID;
                // Each case adds the filter on its own Updated_ column (bound to false below) and
                // an overlap test against today and the window end. SiteMinder and NBridge only
                // require EndDate after today, and BookingSuite only requires StartDate on or
                // before the window end.
                switch (pSyncType)
                {
                    case SyncType.In1:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_In1=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 11;
                        break;
                    case SyncType.eRes:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_eRes=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 12;
                        break;
                    case SyncType.Agoda:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_Agoda=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 293;
                        break;
                    case SyncType.Staah:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_Staah=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 42;
                        break;
                    case SyncType.SiteMinder:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_SiteMinder=@Updated";
                        sql += " AND EndDate>@StartDate";
                        rateRuleType = 52;
                        break;
                    case SyncType.BookingCom:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_BookingCom=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 84;
                        break;
                    case SyncType.BookingSuite:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_BookingSuite=@Updated";
                        sql += " AND StartDate<=@EndDate";
                        rateRuleType = 84;
                        break;
                    case SyncType.NBridge:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_NBridge=@Updated";
                        sql += " AND EndDate>@StartDate";
                        rateRuleType = 156;
                        break;
                    case SyncType.Expedia:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_Expedia=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 157;
                        break;
                    case SyncType.TripAdvisor:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_TripAdvisor=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 494;
                        break;
                    case SyncType.Sabre:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_Sabre=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 493;
                        break;
                    case SyncType.MyAllocator:
                        // This sync type also requires MyAllocatorUpdateID to be null before a row
                        // counts as pending.
                        if (pCheckWebUpdated)
                            sql += " AND Updated_MyAllocator=@Updated AND MyAllocatorUpdateID IS NULL";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 492;
                        break;
                    case SyncType.HostelWorld:
                        if (pCheckWebUpdated)
                            sql += " AND Updated_HostelWorld=@Updated";
                        sql += " AND EndDate>@StartDate AND StartDate<=@EndDate";
                        rateRuleType = 512;
                        break;
                    default: break;
                }
                // Reached only through the default branch, so no SQL runs for sync types without a
                // case.
                if (rateRuleType <= 0)
                    return reservs;

                // Product IDs are written directly into an IN list, one per active room and
                // separated by commas; for rooms 5 and 7 the text becomes "ProductID IN ( 5 , 7
                // )".
                sql += " AND ProductID IN ( ";
                for (int i = 0; i < pActiveRooms.Count; i++)
                {
                    if (i > 0)
                        sql += " , ";
                    sql += pActiveRooms[i];
                }
                // GROUP BY collapses duplicate rows with the same venue, product and dates into
                // one, and ORDER BY returns rooms grouped by type and then by start date.
                sql += " ) GROUP BY SdAvailability.VenueID,StartDate,EndDate,SdAvailability.ProductID ORDER BY ProductTypeID,StartDate";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        // Bound to false so that the Updated_ filters added above select only rows
                        // not yet marked as updated; when those filters were not added, this
                        // parameter is simply unused.
                        cmd.Parameters.Add("@Updated", SqlDbType.Bit).Value = false;
                        cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = DateTime.Today.Date;
                        if (pSyncType == SyncType.BookingSuite)
                        {
                            // BookingSuite uses a fixed window of 360 days from today, where other
                            // sync types use the rate rule maximum for their key.
                            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = DateTime.Today.AddDays(360);
                        }
                        else
                        {
                            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = DateTime.Today.AddDays(RateRule.getMaxDays(rateRuleType));
                        }

                        conn.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // The same avail instance is refilled for every row before it is
                                // added to the list.
                                avail.AvailabilityID = SdlDB.SQLGetId(dr, 0);
                                avail.ProductID = SdlDB.SQLGetId(dr, 1);
                                avail.ProductTypeID = SdlDB.SQLGetId(dr, 2);
                                avail.VenueID = SdlDB.SQLGetId(dr, 3);
                                // NULL dates fall back to today, which makes the stay zero-length,
                                // and the check below then drops it.
                                avail.DateArrival = dr.IsDBNull(4) ? DateTime.Today : dr.GetDateTime(4);
                                avail.DateDeparture = dr.IsDBNull(5) ? DateTime.Today : dr.GetDateTime(5);
                                // The unclamped dates are kept so callers can still see the stored
                                // range after DateArrival is moved forward.
                                avail.OrigDateArrival = avail.DateArrival;
                                avail.OrigDateDeparture = avail.DateDeparture;

                                // Stays that started in the past are clipped to start today,
                                // except for BookingSuite. Example: a stay from yesterday to three
                                // days ahead becomes today to three days ahead.
                                if (pSyncType != SyncType.BookingSuite && avail.DateArrival.Date < DateTime.Today.Date)
                                    avail.DateArrival = DateTime.Today;

                                // Drops zero-length stays and stays that no longer end after the
                                // clipped arrival. A stay that ends today becomes today-to-today
                                // after clipping and is skipped.
                                if (avail.DateArrival != avail.DateDeparture &&
                                    avail.DateDeparture.Date > avail.DateArrival)
                                {
                                    reservs.Add(avail);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged against the venue and then rethrown with the original
                // exception as the inner exception.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }
            return reservs;
        }

        public static List<Inventory> getInventory(DateTime pStartDate, DateTime pEndDate,
            int pProductTypeID, int pVenueID, int pChannelID)
        {
            List<Inventory> invens = new List<Inventory>();
            // The single inv instance is refilled and added once per day.
            Inventory inv = new Inventory();
            String sql;
            // A reservation occupies a day when it arrives on or before that day and departs after
            // it. It must also be active, not in temp storage and not a no-show. Example: arriving
            // on the 10th and departing on the 12th occupies the 10th and 11th but not the 12th.
            String condition = " VenueID=" + pVenueID + " AND DateDeparture>@DateValue AND DateArrival<=@DateValue" +
                " AND IsActive=" + SdlDB.SQLBoolean(true) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) +
                " AND NoShow=" + SdlDB.SQLBoolean(false);

            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();

                    // Physical counts every room of the type. Definitive Availability counts rooms
                    // of the type that no occupying reservation holds. Because the sold columns
                    // test room membership with IN, a room held by several reservations on the
                    // same day is counted once.
                    sql = "SELECT (SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID = @VenueID" +
                        " AND ProductTypeID = " + pProductTypeID + ") AS 'Physical'," +

                        "(SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " +
                        pProductTypeID + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " +
                        condition + ")) AS 'Definitive Availability'," +

                        "(SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID = @VenueID" +
                        " AND ProductTypeID = " + pProductTypeID + " AND ProductID IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " +
                                                condition + " AND ReservationStatusID <> " + Row_ReservationStatus.Provisional +
                                                " AND ReservationStatusID <> " + Row_ReservationStatus.OutOfService + 
                                                ")) AS 'Definitive Sold'," +

                        "(SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " +
                        pProductTypeID + " AND ProductID IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " +
                        condition + " AND ReservationStatusID = " + Row_ReservationStatus.Provisional + ")) AS 'Tentative Sold'," +

                        "(SELECT COUNT(*) FROM SdRooms (NOLOCK) WHERE VenueID = @VenueID AND ProductTypeID = " +
                        pProductTypeID + " AND (ProductID IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " +
                        condition + " AND ReservationStatusID = " + Row_ReservationStatus.OutOfService + ") OR ProductTypeID IN " +
                                        "(SELECT ProductTypeID FROM SdRateRules D (NOLOCK) WHERE D.VenueID = @VenueID AND D.ChannelID = @ChannelID" +
                                        " AND D.RuleType = " + 0 + " AND D.RuleValue = " + 1 + " AND D.FromDate <= @DateValue" +
                                        " AND D.ToDate >= @DateValue" +
                                        " AND D.publicrateid IN (Select ratenameid from SXRatecodes (NOLOCK) WHERE VenueID = @VenueID and ChannelID = @ChannelID AND RateCode is not null)" +
                                        " AND ((SELECT COUNT(*) FROM SXRatecodes (NOLOCK) WHERE VenueID = @VenueID" +
                                        " AND ChannelID = @ChannelID AND RateCode IS NOT NULL" +
                                        " AND ProductTypeID = D.ProductTypeID) = (SELECT COUNT(*) FROM SdRateRules (NOLOCK) WHERE VenueID = @VenueID AND" +
                                        " ChannelID = @ChannelID AND RuleType = " + 0 + " AND RuleValue = " +
                                        1 + " AND FromDate <= @DateValue AND ToDate >= @DateValue AND ProductTypeID = D.ProductTypeID)))))" +
                        " AS 'OUT OF ORDER'";

                    // Days counts whole days, so a range from the 1st to the 4th gives three
                    // iterations: the 1st, 2nd and 3rd.
                    int days = pEndDate.Subtract(pStartDate).Days;
                    for (int i = 0; i < days; i++)
                    {
                        // The single connection opened above is reused for every day's command,
                        // and each reader is disposed before the next command runs on that
                        // connection.
                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            // Only @DateValue changes between days; the venue and channel are
                            // rebound each time because each iteration creates a new command.
                            cmd.Parameters.Add("@DateValue", SqlDbType.DateTime).Value = pStartDate.AddDays(i);
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;

                            using (SqlDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    inv.EffectiveDate = pStartDate.AddDays(i);
                                    inv.Physical = dr.GetInt32(0);
                                    inv.DefinitiveAvailability = dr.GetInt32(1);
                                    inv.DefinitiveSold = dr.GetInt32(2);
                                    inv.TentativeSold = dr.GetInt32(3);
                                    inv.OutOfOrder = dr.GetInt32(4);
                                    invens.Add(inv);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Inventory", ex);
            }

            return invens;
        }

        /// <summary>
        /// Maps a sync type to its numeric channel ID; the numbers match the rate rule keys chosen
        /// in getReservations2. Sync types without a case, such as BookingSuite, return -1.
        /// </summary>
        public static int GetChannelID(SyncType pSyncType)
        {
            switch (pSyncType)
            {
                case SyncType.Agoda:
                    return 293;
                case SyncType.BookingCom:
                    return 84;
                case SyncType.eRes:
                    return 12;
                case SyncType.Expedia:
                    return 157;
                case SyncType.HostelWorld:
                    return 512;
                case SyncType.In1:
                    return 11;
                case SyncType.MyAllocator:
                    return 492;
                case SyncType.NBridge:
                    return 156;
                case SyncType.Sabre:
                    return 493;
                case SyncType.SiteMinder:
                    return 52;
                case SyncType.Staah:
                    return 42;
                case SyncType.TripAdvisor:
                    return 494;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Reverses GetChannelID for the twelve IDs it returns, so GetSyncType(GetChannelID(t))
        /// gives back t for each of those sync types.
        /// </summary>
        public static SyncType GetSyncType(int pChannelID)
        {
            switch (pChannelID)
            {
                case 293:
                    return SyncType.Agoda;
                case 84:
                    return SyncType.BookingCom;
                case 12:
                    return SyncType.eRes;
                case 157:
                    return SyncType.Expedia;
                case 512:
                    return SyncType.HostelWorld;
                case 11:
                    return SyncType.In1;
                case 492:
                    return SyncType.MyAllocator;
                case 156:
                    return SyncType.NBridge;
                case 493:
                    return SyncType.Sabre;
                case 52:
                    return SyncType.SiteMinder;
                case 42:
                    return SyncType.Staah;
                case 494:
                    return SyncType.TripAdvisor;
                // Any unlisted channel ID, including -1, comes back as SyncType.Agoda.
                default:
                    return SyncType.Agoda;
            }
        }

        /// <summary>
        /// True only when the ID is positive and a reservation row with that ID has OutOfService
        /// status. A zero or negative ID short-circuits to false before any query runs.
        /// </summary>
        public static bool IsReservationBlockedRoom(int pRow_ResID)
        {
            return pRow_ResID > 0 && SdlDB.countRows("SdReservations", "WHERE Row_ReservationID=" + pRow_ResID +
                " AND ReservationStatusID=" + Row_ReservationStatus.OutOfService, SdlDB.newConnection()) > 0;
        }

        /// <summary>
        /// Grows the array by one and appends res, replacing the caller's reference through ref. A
        /// null array becomes a one-element array. Each call copies the whole array, so building n
        /// entries this way costs on the order of n squared copies.
        /// </summary>
        private static void addResToResArray(SdlReservation res, ref SdlReservation[] resers)
        {
            SdlReservation[] newResers = null;

            if (resers == null)
            {
                resers = new SdlReservation[1];
                resers[0] = res;
            }
            else
            {
                newResers = new SdlReservation[resers.Length + 1];
                for (int i = 0; i < resers.Length; i++)
                {
                    newResers[i] = resers[i];
                }
                newResers[resers.Length] = res;
            }

            // newResers stays null only in the first-entry branch, where resers was already
            // assigned directly.
            if (newResers != null)
                resers = newResers;
        }

        /// <summary>
        /// Foreground and background colours come from one table, so the text and fill chosen for a
        /// status are always paired.
        /// </summary>
        public static Color getStatusForeColor(int statusID)
        {
            return getStatusBackColor(statusID, false);
        }

        public static Color getStatusBackColor(int statusID)
        {
            return getStatusBackColor(statusID, true);
        }

        private static Color getStatusBackColor(int statusID, bool isBackColor)
        {
            // Salmon is the fallback for statuses not listed below and applies to both foreground
            // and background.
            Color c = Color.Salmon;

            switch (statusID)
            {
                case Row_ReservationStatus.Provisional:
                    if (isBackColor)
                        c = Color.Aqua;
                    else
                        c = Color.Black;
                    break;
                case Row_ReservationStatus.Confirmed:
                    if (isBackColor)
                        c = Color.Yellow;
                    else
                        c = Color.Black;
                    break;
                case Row_ReservationStatus.InHouse:
                    if (isBackColor)
                        c = Color.Lime;
                    else
                        c = Color.Black;
                    break;
                case Row_ReservationStatus.CheckedOut:
                    // Only the CheckedOut status gets white text, to contrast with its dark green
                    // fill; every other listed status uses black text.
                    if (isBackColor)
                        c = Color.DarkGreen;
                    else
                        c = Color.White;
                    break;
                case Row_ReservationStatus.ActiveOut:
                    if (isBackColor)
                        c = Color.Red;
                    else
                        c = Color.Black;
                    break;
                case Row_ReservationStatus.OutOfService:
                    if (isBackColor)
                        c = Color.LightGray;
                    else
                        c = Color.Black;
                    break;
                default: break;
            }
            return c;
        }

        /// <summary>
        /// Returns a short code for the status, or "N/A" for any status not listed.
        /// </summary>
        public static string getStatusText(int statusID)
        {
            string status = "N/A";

            switch (statusID)
            {
                case Row_ReservationStatus.Provisional: status = "P"; break;
                case Row_ReservationStatus.Confirmed: status = "C"; break;
                case Row_ReservationStatus.InHouse: status = "In"; break;
                case Row_ReservationStatus.CheckedOut: status = "O"; break;
                case Row_ReservationStatus.ActiveOut: status = "A"; break;
                case Row_ReservationStatus.OutOfService: status = "OS"; break;
            }

            return status;
        }

        /// <summary>
        /// Long form of getStatusText with the same set of statuses and the same "N/A" fallback.
        /// </summary>
        public static string getStatusTextLong(int statusID)
        {
            string status = "N/A";

            switch (statusID)
            {
                case Row_ReservationStatus.Provisional: status = "Provisional"; break;
                case Row_ReservationStatus.Confirmed: status = "Confirmed"; break;
                case Row_ReservationStatus.InHouse: status = "In House"; break;
                case Row_ReservationStatus.CheckedOut: status = "Checked Out"; break;
                case Row_ReservationStatus.ActiveOut: status = "Active Out"; break;
                case Row_ReservationStatus.OutOfService: status = "Out of Service"; break;
            }

            return status;
        }

        /// <summary>
        /// Formats the venue ID as text and passes it to the string overload, so both overloads
        /// return the same clause.
        /// </summary>
        public static string AvailabilityString(int pVenueID)
        {
            return AvailabilityString(pVenueID.ToString());
        }

        public static string AvailabilityString(string pVenueVal)
        {
            return " VenueID=" + pVenueVal + " AND DateDeparture>@StartDate AND DateArrival<@EndDate " +
                "AND IsActive=" + SdlDB.SQLBoolean(true) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) +
                " AND NoShow=" + SdlDB.SQLBoolean(false);
        }

        /// <summary>
        /// Makes the reservation the head of its own group by setting CRS_GroupReservationID to its
        /// own Row_ReservationID and storing the group name. A null name is stored as an empty
        /// string. Returns true when a row was updated.
        /// </summary>
        public static bool ConvertToGroup(int pRow_ReservationID, string pGroupName)
        {
            bool ret = false;
            SqlConnection conn = SdlDB.newConnection();
            string sql = "";

            try
            {
                sql = "UPDATE SdReservations " +
                    " SET SdReservations.CRS_GroupReservationID=SdReservations.Row_ReservationID, GroupName=@GroupName" +
                    " WHERE Row_ReservationID=" + pRow_ReservationID;

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@GroupName", SqlDbType.VarChar).Value = pGroupName ?? "";
                ret = cmd.ExecuteNonQuery() > 0;
                conn.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed before logging, and the error is rethrown wrapped in a
                // new exception.
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return ret;
        }

        /// <summary>
        /// Reads the NoMove flag of one reservation. Both a missing row and a NULL value give
        /// false.
        /// </summary>
        public static bool ResNoMove(int pRow_ReservationID)
        {
            bool ret = false;
            SqlDataReader dr;
            string sql = "";
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                sql = "SELECT NoMove FROM SdReservations (NOLOCK) WHERE SdReservations.Row_ReservationID = " +
                                  pRow_ReservationID;

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    ret = !dr.IsDBNull(0) ? dr.GetBoolean(0) : false;
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", ex);
            }

            return ret;
        }   
	    
        /// <summary>
        /// Returns an ArrayList of SearchResult values from reservations joined to their contacts,
        /// rooms and room types. OutOfService reservations and non-positive IDs are always
        /// excluded. A non-zero pFolio matches any of the three reservation IDs and skips every
        /// name, status, date and room filter. The venue and active/cancelled filters still apply
        /// in that case.
        /// </summary>
        public static ArrayList SearchReservation(int pFolio, string FirstName, string LastName, string RoomType, string pTellNo,
              DateTime DateArrival, DateTime DateDeparture, bool ISArrivedateTimePickerChecked, bool ISDepartdateTimePickerChecked,
              int ActiveChannelID, bool pOnlyActive, bool pOnlyCancelled, int pVenueID, String pBookedBy, string pCreatedBy,
              int pStatusID,String pBookedByContact, DateTime pCancelAmendedDate, string pRoom)
        {
            string sql = "";
            SearchResult sr;
            ArrayList results = new ArrayList();
            SqlConnection conn = SdlDB.newConnection();
            List<SqlParameter> parms = new List<SqlParameter>();

            try
            {
                // DISTINCT applies to the whole selected row, so a reservation linked to several
                // contacts can appear once per distinct contact. Extras total is the sum of
                // quantity times price, and payments are the two payment amounts added together.
                sql = "SELECT DISTINCT(A.Row_ReservationID),A.ReservationID,A.CRS_GroupReservationID,A.VenueID,A.DateArrival,A.DateDeparture,C.Firstname,C.LastName" +
                    ",A.GroupName,R.Description,A.BookedByName,A.CancelAmendedDate,A.CancelUser,A.CancelReason,A.IsActive,A.ReservationStatusID,A.AccommodationTotal" +
                    ",(SELECT SUM(P.Quantity * P.Price) FROM SdExtraProducts P (NOLOCK) WHERE P.Row_ReservationID=A.Row_ReservationID)" +
                    ",(A.Payment1Amount + A.Payment2Amount)" +
                    ",(SELECT Name FROM SdVenues V (NOLOCK) WHERE V.VenueId=A.VenueId) "+
                    "FROM SdReservations A (NOLOCK) INNER JOIN SxReservationContacts X (NOLOCK)" +
                    " ON A.Row_ReservationID = X.Row_ReservationID INNER JOIN" +
                    " SdContacts C (NOLOCK) ON X.Row_ContactID = C.Row_ContactID " +
                    "INNER JOIN SdRooms R (NOLOCK) ON A.ProductID= R.ProductID AND R.VenueID=A.VenueID INNER JOIN SdRoomTypes RT (NOLOCK) ON RT.ProductTypeID=R.ProductTypeID AND RT.VenueID = A.VenueID WHERE A.Row_ReservationID>0 AND A.ReservationStatusID <> " + Row_ReservationStatus.OutOfService;
                string whereStr = "";
                // pOnlyActive takes precedence: pOnlyCancelled is used only when pOnlyActive is
                // false. The cancelled filter also requires the cancel date to be on or after
                // pCancelAmendedDate.
                if (pOnlyActive)
                {
                    whereStr += " AND A.IsActive=" + SdlDB.SQLBoolean(true);
                }
                else if (pOnlyCancelled)
                {
                    whereStr += " AND A.IsActive=" + SdlDB.SQLBoolean(false);
                    whereStr += " AND A.CancelAmendedDate>=@CancelAmendedDate";
                }

                // A positive venue limits the search to that venue. Otherwise it covers every
                // venue linked to ActiveChannelID in SdVenueChannels.
                if (pVenueID > 0)
                {
                    whereStr += " AND A.VenueID=" + pVenueID;
                }
                else
                {
                    whereStr += " AND A.VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID = " +
                        ActiveChannelID + ") ";
                }

                if (pFolio != 0)
                {
                    whereStr += " AND (A.Row_ReservationID=" + pFolio + " OR A.ReservationID=" + pFolio +
                        " OR A.CRS_GroupReservationID=" + pFolio + ")";
                }
                else
                {
                    // Text filters are prefix matches: the trimmed input gets a trailing % and
                    // straight apostrophes are replaced with typographic ones, so "O'Neil"
                    // searches for "O’Neil%". Callers must pass non-null strings here, because
                    // Trim is called on each.
                    if (pBookedBy.Trim().Length > 0)
                    {
                        whereStr += " AND A.BookedByName LIKE @BookedBy";
                        parms.Add(new SqlParameter("@BookedBy", SqlDbType.VarChar) { Value = pBookedBy.Trim().Replace("'", "’") + "%" });
                    }
                    if (pCreatedBy.Trim().Length > 0)
                    {
                        whereStr += " AND A.CreatedBy LIKE @CreatedBy";
                        parms.Add(new SqlParameter("@CreatedBy", SqlDbType.VarChar) { Value = pCreatedBy.Trim().Replace("'", "’") + "%" });
                    }
                    if (pBookedByContact.Trim().Length > 0)
                    {
                        whereStr += " AND A.BookedByContactPerson LIKE @BookedByContact";
                        parms.Add(new SqlParameter("@BookedByContact", SqlDbType.VarChar) { Value = pBookedByContact.Trim().Replace("'", "’") + "%" });
                    }
                    // A negative status ID means any status.
                    if (pStatusID >= 0) whereStr += " AND A.ReservationStatusID=" + pStatusID;
                    if (FirstName.Trim().Length > 0)
                    {
                        whereStr += " AND C.FirstName LIKE @FirstName";
                        parms.Add(new SqlParameter("@FirstName", SqlDbType.VarChar) { Value = FirstName.Trim().Replace("'", "’") + "%" });
                    }
                    if (LastName.Trim().Length > 0)
                    {
                        // The surname text also matches the group name, so a search can find group
                        // bookings by their group name.
                        whereStr += " AND (C.LastName LIKE @LastName OR A.GroupName LIKE @LastName)";
                        parms.Add(new SqlParameter("@LastName", SqlDbType.VarChar) { Value = LastName.Trim().Replace("'", "’") + "%" });
                    }
                    if (pTellNo.Trim().Length > 0)
                    {
                        whereStr += " AND (C.TellWork LIKE @TellNo OR C.TellHome LIKE @TellNo OR C.Cell LIKE @TellNo)";
                        parms.Add(new SqlParameter("@TellNo", SqlDbType.VarChar) { Value = pTellNo.Trim() + "%" });
                    }

                    // With both pickers checked, the search finds stays overlapping the range.
                    // With only one checked, it bounds arrival from below or departure from above.
                    if (ISArrivedateTimePickerChecked & ISDepartdateTimePickerChecked)
                    {
                        whereStr += " AND A.DateDeparture>=@DateArrival AND A.DateArrival<=@DateDeparture";
                    }
                    else
                    {
                        if (ISArrivedateTimePickerChecked)
                        {
                            whereStr += " AND A.DateArrival>=@DateArrival";
                        }
                        if (ISDepartdateTimePickerChecked)
                        {
                            whereStr += " AND A.DateDeparture<=@DateDeparture";
                        }
                    }
                    // Room type and room name are exact matches, and an empty string skips them.
                    if (RoomType != "")
                    {
                        whereStr += " AND RT.ProductTypeName=@RoomType";
                        parms.Add(new SqlParameter("@RoomType", SqlDbType.VarChar) { Value = RoomType ?? "" });
                    }
                    if (pRoom != "")    
                    {
                        whereStr += " AND R.ProductName=@Room";
                        parms.Add(new SqlParameter("@Room", SqlDbType.VarChar) { Value = pRoom ?? "" });
                    }
                    
                }

                if (whereStr.Trim().Length > 0)
                    sql += " " + whereStr;

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandType = CommandType.Text;
                // The date parameters are always bound, even when the clauses that use them were
                // not added.
                cmd.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = DateArrival;
                cmd.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = DateDeparture;
                cmd.Parameters.Add("@CancelAmendedDate", SqlDbType.DateTime).Value = pCancelAmendedDate;
                cmd.Parameters.AddRange(parms.ToArray());
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    sr.Row_ReservationID = SdlDB.SQLGetId(dr, 0);
                    sr.ReservationID = SdlDB.SQLGetId(dr, 1);
                    sr.CRS_GroupID = SdlDB.SQLGetId(dr, 2);
                    sr.VenueID = SdlDB.SQLGetId(dr, 3);
                    sr.DateArrival = dr.GetDateTime(4);
                    sr.DateDeparture = dr.GetDateTime(5);
                    sr.FirstName = dr.IsDBNull(6) ? "" : dr.GetString(6);
                    sr.LastName = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    sr.GroupName = dr.IsDBNull(8) ? "" : dr.GetString(8);
                    sr.ProductTypeName = dr.IsDBNull(9) ? "" : dr.GetString(9);
                    sr.BookedBy = dr.IsDBNull(10) ? "" : dr.GetString(10);
                    // A NULL cancel date is reported as the current time, and a NULL IsActive as
                    // true.
                    sr.CancelDate = dr.IsDBNull(11) ? DateTime.Now : dr.GetDateTime(11);
                    sr.CancelledUser = dr.IsDBNull(12) ? "" : dr.GetString(12);
                    sr.CancelReason = dr.IsDBNull(13) ? "" : dr.GetString(13);
                    sr.IsActive = dr.IsDBNull(14) ? true : dr.GetBoolean(14);
                    sr.StatusID = SdlDB.SQLGetId(dr, 15);
                    sr.TotalAccommodation = SdlDB.SQLGetDecimal(dr, 16);
                    sr.TotalExtras = SdlDB.SQLGetDecimal(dr, 17);
                    sr.TotalPayments = SdlDB.SQLGetDecimal(dr, 18);
                    sr.VenueName = SdlDB.SQLGetString(dr, 19);
                    results.Add(sr);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Only the message is carried into the new exception, not the original exception.
                throw new Exception(ex.Message);
            }

            return results;
        }

        /// <summary>
        /// Detaches a reservation from its group by setting the group IDs and group folio to -1,
        /// clearing the group name and setting WebUpdated to false. When AccommInvoiced(pRow_ResID,
        /// true) returns true, it returns false with a message and changes nothing. Errors are
        /// logged and returned as false rather than thrown.
        /// </summary>
        public static bool RemoveFromGroup(int pRow_ResID, int pCRS_GroupID, int pActiveUserID, out string msg)
        {
            msg = "";
            if (AccommInvoiced(pRow_ResID, true))
            {
                msg = "There are transactions that are invoiced for this reservation.\n\nPlease cancel invoice/s first...";
                return false;
            }

            SqlConnection conn = SdlDB.newConnection();
            SqlDataReader dr;
            SqlCommand cmd = new SqlCommand("UPDATE SdReservations SET CRS_GlobalGroupID=@CRS_GlobalGroupID," +
                                                                          "CRS_GroupReservationID=@CRS_GroupReservationID," +
                                                                          "GroupFolio=@GroupFolio," +
                                                                          "GroupName=@GroupName," +
                                                                          "WebUpdated=@WebUpdated " +
                                                                          "WHERE Row_ReservationID=@Row_ReservationID", conn);

            try
            {
                conn.Open();
                cmd.Parameters.Add("@CRS_GlobalGroupID", SqlDbType.Int).Value = -1;
                cmd.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = -1;
                cmd.Parameters.Add("@GroupFolio", SqlDbType.Int).Value = -1;
                cmd.Parameters.Add("@GroupName", SqlDbType.VarChar).Value = "";
                cmd.Parameters.Add("@WebUpdated", SqlDbType.Bit).Value = false;
                cmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ResID;

                if (cmd.ExecuteNonQuery() > 0)
                {
                    // When the reservation was not the group head, transactions that were moved
                    // onto the group reservation from it are moved back to it.
                    if (pRow_ResID != pCRS_GroupID)
                    {
                        // Selects uncancelled transactions that sit on the group reservation but
                        // originated from this one, and that are accommodation, of the listed
                        // expense type, or non-accommodation with a positive rate name.
                        string sqlTrans = "SELECT TransactionID FROM SdTransactions (NOLOCK)" +
                            " WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) +
                            " OR ExpenseTypeID=" + 2 + " OR (IsAccommodation=" +
                            SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) )) " +
                            "AND Row_ReservationID = " + pCRS_GroupID + " AND Original_Row_ReservationID = " + pRow_ResID;
                        SdlTransaction trans = new SdlTransaction();

                        cmd = new SqlCommand(sqlTrans, conn);
                        dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            // A transaction is moved back only if it loads and is not on an
                            // invoice; invoiced ones stay on the group reservation.
                            if (trans.Load(SdlDB.SQLGetId(dr, 0)) && !trans.OnInvoice)
                            {
                                trans.Row_ReservationID = pRow_ResID;
                                // Each reassignment is saved through EditTransaction under the
                                // given user with the reason text shown.
                                trans.EditTransaction("Group Allocation Changed", pActiveUserID, false);
                            }
                        }
                        dr.Close();

                        conn.Close();
                    }
                    
                    // Returns true once the update touched a row, whether or not any transactions
                    // were moved.
                    return true;
                }

                conn.Close();
                return false;
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Sets WebUpdated to false and Held_UserID to pHeld_UserID on every reservation in the
        /// array, and saves each one in turn. A failed save stops the loop, leaving the earlier
        /// reservations already saved.
        /// </summary>
        public static void CancelGroup(SdlReservation[] resers, int pHeld_UserID)
        {
            foreach (SdlReservation res in resers)
            {
                res.WebUpdated = false;
                res.Held_UserID = pHeld_UserID;
                res.save();
            }
        }
        /// <summary>
        /// Clears Held_UserID on the reservation itself and on every reservation that shares its
        /// non-null CRS_GroupReservationID or CRS_GlobalGroupID. A NULL group ID never equals
        /// anything, so in that case the matching clause adds no rows.
        /// </summary>
        public static bool UnHoldReservation(int pRow_ReservationID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string sql = "UPDATE SdReservations SET Held_UserID=NULL WHERE " +
                    "(Row_ReservationID=@Row_ReservationID) OR " +
                    "(CRS_GroupReservationID IS NOT NULL AND CRS_GroupReservationID=" +
                    "(SELECT groupRes.CRS_GroupReservationID FROM SdReservations groupRes WHERE groupRes.Row_ReservationID=@Row_ReservationID)) OR " +
                    "(CRS_GlobalGroupID IS NOT NULL AND CRS_GlobalGroupID=" +
                    "(SELECT globalRes.CRS_GlobalGroupID FROM SdReservations globalRes WHERE globalRes.Row_ReservationID=@Row_ReservationID))";

                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;
                // The row count is not checked, so the method returns true even when no row
                // matched. It returns false only if an exception was logged.
                cmd.ExecuteNonQuery();
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }
    }
}
