/*
 * Static SQL Server helpers on SdlReservation that count, list and flag reservations and
 * availability rows. The two counting methods pair the WHERE fragment from
 * AvailabilityString(venue) with bound @StartDate and @EndDate values. The list loaders build the
 * rows shown per channel (temporary, not yet synced, held, cancelled), and loadAll passes a WHERE
 * clause to the instance load. The update methods form two cycles. In one, SetLastSaved clears
 * WebUpdated so a reservation shows up in LoadSyncReservations, and the reservation-level
 * setWebUpdated sets it again. In the other, SetMyAllocatorUpdateID stamps SdAvailability rows,
 * getMyAllocatorUpdateIDs reads stamps not yet confirmed, and the list-based setWebUpdated
 * confirms or clears them. Every method opens its own connection from SdlDB.newConnection, logs
 * failures with SdlDB.WriteLog and rethrows them wrapped in a new Exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Windows.Forms;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Counts SdReservations rows for product pProdID that match the AvailabilityString filter
        /// for the venue, leaving out the row whose Row_ReservationID equals pIgnoreResID. A
        /// non-positive pProdID returns 0 without querying. Only integers are concatenated into the
        /// SQL; both dates are bound as parameters.
        /// </summary>
        public static int countReservationsOnProduct(DateTime pArrive, DateTime pDepart, int pVenueID, int pProdID, int pIgnoreResID)
        {
            int count = 0;

            SqlDataReader dataReader; // = null;
            // The connection is created before the product guard but only opened inside the try,
            // so the early return leaves it unopened.
            SqlConnection objConn = SdlDB.newConnection();
            if (pProdID <= 0)
            {
                return 0;
            }
            try
            {
                SqlCommand sqlComm = new SqlCommand("SELECT COUNT(Row_ReservationID) FROM SdReservations (NOLOCK) WHERE ProductID=" + pProdID + " AND Row_ReservationID<>" + pIgnoreResID + " AND " + AvailabilityString(pVenueID), objConn);
                // .Date drops the time of day, so an arrival at 14:30 is compared as midnight of
                // that day; the same applies to the departure below.
                sqlComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pArrive.Date;
                sqlComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pDepart.Date;
                objConn.Open();
                dataReader = sqlComm.ExecuteReader();
                // Read the records from database
                if (dataReader.Read())
                {
                    // COUNT always yields exactly one row, so Read succeeds and column 0 holds the
                    // total (0 when nothing matches).
                    count = dataReader.GetInt32(0);
                }
                dataReader.Close();
                objConn.Close();
            }
            catch (Exception Ex)
            {
                // The connection is closed before logging so it is released even when the command
                // or reader failed; the caller then receives the wrapped exception, not a count.
                objConn.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations for ProductID=" + pProdID, Ex);
            }
            return count;
        }

        /// <summary>
        /// Returns one counter per room from SdlRoom.LoadAll(pVenueID, pChannelID, true), where
        /// numArray[i] is the number of matching reservation rows whose ProductID equals
        /// rooms[i].ProductID. Returns null when LoadAll returns null. Reservations whose product
        /// has no room in that list are not counted anywhere.
        /// </summary>
        public static int[] countReservationsOnAllProducts(DateTime arrive, DateTime depart, int pVenueID, int pChannelID = -1)
        {
            int[] numArray = null;
            SqlDataReader passedReader = null;
            SqlConnection objConn = SdlDB.newConnection();
            SdlRoom[] rooms = SdlRoom.LoadAll(pVenueID, pChannelID, true);
            if (rooms == null)
            {
                return numArray;
            }
            numArray = new int[rooms.Length];
            for (int i = 0; i < rooms.Length; i++)
            {
                numArray[i] = 0;
            }
            try
            {
                // ORDER BY ProductID groups equal product IDs into consecutive rows, which lets
                // the loop below search the rooms array only once per run of identical IDs.
                SqlCommand command = new SqlCommand("SELECT ProductID FROM SdReservations (NOLOCK) WHERE " + AvailabilityString(pVenueID) + " ORDER BY ProductID", objConn);
                command.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = arrive.Date;
                command.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = depart.Date;
                objConn.Open();
                passedReader = command.ExecuteReader();
                // lastProductID is the product whose room index is currently held in index; -1
                // means the current product matched no room, so its rows are skipped.
                int lastProductID = -1;
                int index = -1;
                while (passedReader.Read())
                {
                    int prodID = SdlDB.SQLGetId(passedReader, 0);
                    // The room search runs only when the product changes. Example: rooms [9, 5]
                    // and rows 5, 5, 9. The first 5 searches and finds index 1, the second 5
                    // reuses index 1, and 9 searches and finds index 0. The result is [1, 2].
                    if (lastProductID != prodID)
                    {
                        // lastProductID is reset before searching so that an unmatched product
                        // leaves it at -1. Because -1 never equals a real ID, the next row with
                        // that same product searches again and is skipped again.
                        lastProductID = -1;
                        index = 0;
                        while (index < rooms.Length)
                        {
                            // The first room carrying the product wins, so if two rooms share a
                            // ProductID all counts go to the earlier one.
                            if (rooms[index].ProductID == prodID)
                            {
                                lastProductID = prodID;
                                break;
                            }
                            index++;
                        }
                    }
                    // index can be left equal to rooms.Length after a failed search, so this check
                    // is what keeps the increment inside the array.
                    if (lastProductID >= 0)
                    {
                        numArray[index]++;
                    }
                }
                passedReader.Close();
                objConn.Close();
            }
            catch (Exception Ex)
            {
                objConn.Close();
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations for all the Products from " + arrive.ToShortDateString() + " to " + depart.ToShortDateString(), Ex);
            }
            return numArray;
        }

        /// <summary>
        /// Forwards with pProductID -1. The five-argument loadAll treats any non-positive product
        /// as every product that the venue has in SdRooms.
        /// </summary>
        public static SdlReservation[] loadAll(DateTime pArrive, DateTime pDepart, int pVenueID, bool pExcludeTempStorageAndNoShow)
        {
            return loadAll(pArrive, pDepart, pVenueID, pExcludeTempStorageAndNoShow, -1);
        }

        /// <summary>
        /// Load temporary Jazz reservations
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static ArrayList LoadTempReservations(int pChannelID)
        {
            // Returns an ArrayList of TempStorage items, one per active temporary-storage
            // reservation in any venue linked to pChannelID through SdVenueChannels. A
            // non-positive channel gives an empty list without querying.
            ArrayList data = new ArrayList();
            if (pChannelID <= 0)
            {
                return data;
            }
            TempStorage tempStorage;
            SqlDataReader dataReader;
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                // The column order here (id, guest name, "product - type", arrival, departure,
                // venue name) must match the reader indexes below. Inside the subquery ISNULL
                // keeps the name from being NULL when one part is missing, but the subquery itself
                // is NULL when no contact row matches.
                string returnQuery = "SELECT Row_ReservationID,(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') " +
                    "FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),(SELECT ProductName + ' - ' + ProductTypeName AS Expr1 FROM SdRooms (NOLOCK) WHERE(VenueID = SdReservations.VenueID) " +
                    "AND (ProductID = SdReservations.ProductID)) AS ProductTypeName,DateArrival,DateDeparture,(SELECT Name FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID) " +
                    "FROM SdReservations (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID = " + pChannelID + " ) AND IsTempStorage=" + SdlDB.SQLBoolean(true) + " AND IsActive=" + SdlDB.SQLBoolean(true);
                objConn.Open();
                SqlCommand comm = new SqlCommand(returnQuery, objConn);
                dataReader = comm.ExecuteReader();
                while (dataReader.Read())
                {
                    tempStorage = new TempStorage();
                    tempStorage.Folio = SdlDB.SQLGetId(dataReader, 0);
                    // A NULL guest, product or venue becomes an empty string, so items never carry
                    // null text.
                    tempStorage.Guest = dataReader.IsDBNull(1) ? "" : dataReader.GetString(1);
                    tempStorage.Product = dataReader.IsDBNull(2) ? "" : dataReader.GetString(2);
                    // A NULL date is replaced with the current local time rather than left unset,
                    // so callers cannot tell a missing date from a real one.
                    tempStorage.Arrival = dataReader.IsDBNull(3) ? DateTime.Now : dataReader.GetDateTime(3);
                    tempStorage.Departure = dataReader.IsDBNull(4) ? DateTime.Now : dataReader.GetDateTime(4);
                    tempStorage.Venue = dataReader.IsDBNull(5) ? "" : dataReader.GetString(5);
                    data.Add(tempStorage);
                }
                // Close the reader and connection
                dataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                // -1 is passed as the venue to the log because this query spans all venues of a
                // channel.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load temporary Reservations. Details...", ex);
            }
            return data;
        }

        /// <summary>
        /// Load synchronising data
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static ArrayList LoadSyncReservations(int pChannelID)
        {
            // Returns HeldRes items for every reservation in the channel's venues whose WebUpdated
            // is false. Per the overview, SetLastSaved clears that flag and the reservation-level
            // setWebUpdated sets it. There is no IsActive filter here, so inactive rows are
            // included as long as they are not yet flagged.
            ArrayList data = new ArrayList();
            if (pChannelID <= 0)
            {
                return data;
            }
            HeldRes heldRes;
            SqlDataReader dataReader;
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                // Nine columns in this order: id, venue, guest, "product - type", group, arrival,
                // departure, holder name, held date. The HeldRes assignments below read them by
                // these positions.
                string returnQuery = "SELECT Row_ReservationID,(SELECT SdVenues.Name " +
                    "FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID),(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') " +
                    "FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),(SELECT SdRooms.ProductName + ' - ' + SdRooms.ProductTypeName " +
                    "FROM SdRooms (NOLOCK) " +
                    "WHERE SdRooms.VenueID = SdReservations.VenueID AND SdRooms.ProductID = SdReservations.ProductID),GroupName,DateArrival,DateDeparture,(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname " +
                    "FROM SdUsers (NOLOCK) " +
                    "WHERE SdUsers.UserID=SdReservations.Held_UserID),HeldDate " +
                    "FROM SdReservations (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID = " + pChannelID + " ) AND WebUpdated=" + SdlDB.SQLBoolean(false);
                objConn.Open();
                SqlCommand comm = new SqlCommand(returnQuery, objConn);
                dataReader = comm.ExecuteReader();
                while (dataReader.Read())
                {
                    heldRes = new HeldRes();
                    heldRes.Folio = SdlDB.SQLGetId(dataReader, 0);
                    heldRes.Venue = dataReader.IsDBNull(1) ? "" : dataReader.GetString(1);
                    heldRes.Guest = dataReader.IsDBNull(2) ? "" : dataReader.GetString(2);
                    heldRes.Product = dataReader.IsDBNull(3) ? "" : dataReader.GetString(3);
                    heldRes.Group = dataReader.IsDBNull(4) ? "" : dataReader.GetString(4);
                    heldRes.Arrival = dataReader.IsDBNull(5) ? DateTime.Now : dataReader.GetDateTime(5);
                    heldRes.Departure = dataReader.IsDBNull(6) ? DateTime.Now : dataReader.GetDateTime(6);
                    // HeldBy is the concatenated SdUsers name for Held_UserID; it is empty when
                    // the reservation has no holder or the user row is missing.
                    heldRes.HeldBy = dataReader.IsDBNull(7) ? "" : dataReader.GetString(7);
                    heldRes.HeldFrom = dataReader.IsDBNull(8) ? DateTime.Now : dataReader.GetDateTime(8);
                    data.Add(heldRes);
                }
                // Close the reader and connection
                dataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation Details...", ex);
            }
            return data;
        }

        /// <summary>
        /// Load held Jazz reservations
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static ArrayList LoadHeldReservations(int pChannelID, int pUserID)
        {
            // Returns the channel's active reservations that are held: by pUserID when it is
            // positive, otherwise by any user. A non-positive channel gives an empty list.
            ArrayList data = new ArrayList();
            if (pChannelID <= 0)
            {
                return data;
            }
            HeldRes heldRes;
            string returnQuery;

            //Load held Jazz Reservations
            SqlDataReader dataReader;
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                returnQuery = "SELECT Row_ReservationID,(SELECT SdVenues.Name " +
                    "FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID),(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') " +
                    "FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),(SELECT SdRooms.ProductName + ' - ' + SdRooms.ProductTypeName " +
                    "FROM SdRooms (NOLOCK) " +
                    "WHERE SdRooms.VenueID = SdReservations.VenueID AND SdRooms.ProductID = SdReservations.ProductID),GroupName,DateArrival,DateDeparture,(SELECT SdUsers.Firstname + ' ' + SdUsers.Lastname " +
                    "FROM SdUsers (NOLOCK) " +
                    "WHERE SdUsers.UserID=SdReservations.Held_UserID),HeldDate " +
                    "FROM SdReservations (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID = " + pChannelID + ") AND IsActive=" + SdlDB.SQLBoolean(true);
                // Only the integer pUserID is appended; the else branch keeps the result limited
                // to rows that have some holder rather than all active rows.
                if (pUserID > 0)
                {
                    returnQuery += " AND Held_UserID=" + pUserID;
                }
                else
                {
                    returnQuery += " AND Held_UserID IS NOT NULL";
                }
                objConn.Open();
                SqlCommand comm = new SqlCommand(returnQuery, objConn);
                dataReader = comm.ExecuteReader();
                // Rows are mapped into HeldRes with the same column positions as in
                // LoadSyncReservations.
                while (dataReader.Read())
                {
                    heldRes = new HeldRes();
                    heldRes.Folio = SdlDB.SQLGetId(dataReader, 0);
                    heldRes.Venue = dataReader.IsDBNull(1) ? "" : dataReader.GetString(1);
                    heldRes.Guest = dataReader.IsDBNull(2) ? "" : dataReader.GetString(2);
                    heldRes.Product = dataReader.IsDBNull(3) ? "" : dataReader.GetString(3);
                    heldRes.Group = dataReader.IsDBNull(4) ? "" : dataReader.GetString(4);
                    heldRes.Arrival = dataReader.IsDBNull(5) ? DateTime.Now : dataReader.GetDateTime(5);
                    heldRes.Departure = dataReader.IsDBNull(6) ? DateTime.Now : dataReader.GetDateTime(6);
                    heldRes.HeldBy = dataReader.IsDBNull(7) ? "" : dataReader.GetString(7);
                    heldRes.HeldFrom = dataReader.IsDBNull(8) ? DateTime.Now : dataReader.GetDateTime(8);
                    data.Add(heldRes);
                }
                // Close the reader and connection
                dataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load held Reservations Details...", ex);
            }
            return data;
        }

        /// <summary>
        /// Load cancelled Jazz reservations
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static ArrayList LoadCancelledReservations(int pChannelID, DateTime pStartDate)
        {
            // Returns CancelledRes items for inactive reservations in the channel's venues whose
            // CancelAmendedDate is on or after the start of pStartDate. A non-positive channel
            // gives an empty list.
            ArrayList data = new ArrayList();
            if (pChannelID <= 0)
            {
                return data;
            }
            CancelledRes cancelledRes;
            SqlDataReader dataReader;
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                // Nine columns: id, guest, "product - type", arrival, departure, cancel date,
                // cancel user, cancel reason, venue. The venue comes last here, unlike in the held
                // and sync queries.
                string returnQuery = "SELECT Row_ReservationID,(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') " +
                    "FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),(SELECT ProductName + ' - ' + ProductTypeName AS Expr1 FROM SdRooms (NOLOCK) WHERE(VenueID = SdReservations.VenueID) " +
                    "AND (ProductID = SdReservations.ProductID)) AS ProductTypeName,DateArrival,DateDeparture,CancelAmendedDate,CancelUser,CancelReason,(SELECT Name FROM SdVenues (NOLOCK) WHERE SdVenues.VenueID=SdReservations.VenueID) " +
                    "FROM SdReservations (NOLOCK) " +
                    "WHERE VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID = " + pChannelID + ") AND IsActive=" + SdlDB.SQLBoolean(false) + " AND CancelAmendedDate>=@CancelAmendedDate";
                //Open the connection
                objConn.Open();
                SqlCommand comm = new SqlCommand(returnQuery, objConn);
                // Binding pStartDate.Date means a start value of 16:00 still includes
                // cancellations made earlier that same day.
                comm.Parameters.Add("@CancelAmendedDate", SqlDbType.DateTime).Value = pStartDate.Date;
                dataReader = comm.ExecuteReader();
                while (dataReader.Read())
                {
                    cancelledRes = new CancelledRes();
                    cancelledRes.Folio = SdlDB.SQLGetId(dataReader, 0);
                    cancelledRes.Guest = dataReader.IsDBNull(1) ? "" : dataReader.GetString(1);
                    cancelledRes.Product = dataReader.IsDBNull(2) ? "" : dataReader.GetString(2);
                    cancelledRes.Arrival = dataReader.IsDBNull(3) ? DateTime.Now : dataReader.GetDateTime(3);
                    cancelledRes.Departure = dataReader.IsDBNull(4) ? DateTime.Now : dataReader.GetDateTime(4);
                    cancelledRes.CancelDate = dataReader.IsDBNull(5) ? DateTime.Now : dataReader.GetDateTime(5);
                    cancelledRes.CancelledUser = dataReader.IsDBNull(6) ? "" : dataReader.GetString(6);
                    cancelledRes.CancelReason = dataReader.IsDBNull(7) ? "" : dataReader.GetString(7);
                    cancelledRes.Venue = dataReader.IsDBNull(8) ? "" : dataReader.GetString(8);
                    data.Add(cancelledRes);
                }
                // Close the reader and connection
                dataReader.Close();
                objConn.Close();
            }
            catch (Exception ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load temporary Reservations. Details...", ex);
            }
            return data;
        }

        /// <summary>
        /// Loads the venue's active reservations that overlap the range from pArrive to pDepart,
        /// ordered by departure. The condition is departure after pArrive and arrival on or before
        /// pDepart. Example with pArrive day 10 and pDepart day 12: a stay from day 8 to day 10 is
        /// excluded because its departure is not after day 10, while a stay from day 12 to day 14
        /// is included.
        /// </summary>
        public static SdlReservation[] loadAll(DateTime pArrive, DateTime pDepart, int pVenueID, bool pExcludeTempStorageAndNoShow, int pProductID)
        {
            List<SdlReservation> data = new List<SdlReservation>();
            try
            {
                // The parameter names are crossed on purpose: @DateDeparture holds the requested
                // arrival and @DateArrival holds the requested departure, matching the column each
                // one is compared with.
                string sqlStr = "WHERE VenueID=" + pVenueID + " AND DateDeparture>@DateDeparture AND DateArrival<=@DateArrival AND IsActive=" + SdlDB.SQLBoolean(true);
                if (pProductID > 0)
                {
                    sqlStr += " AND ProductID=" + pProductID;
                }
                else
                {
                    // Without a specific product, the result is limited to products listed in
                    // SdRooms for this venue, so reservations on products without a room row are
                    // left out.
                    sqlStr += " AND ProductID IN (SELECT ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + pVenueID + ")";
                }
                // When the flag is set, temporary-storage and no-show reservations are excluded;
                // otherwise both are returned together with normal ones.
                if (pExcludeTempStorageAndNoShow)
                {
                    sqlStr += " AND IsTempStorage=" + SdlDB.SQLBoolean(false);
                    sqlStr += " AND NoShow=" + SdlDB.SQLBoolean(false);
                }
                sqlStr += " ORDER BY DateDeparture";

                List<SqlParameter> sqlParams = new List<SqlParameter>();
                var param1 = new SqlParameter("@DateDeparture", SqlDbType.DateTime);
                param1.Value = pArrive.Date;
                sqlParams.Add(param1);

                var param2 = new SqlParameter("@DateArrival", SqlDbType.DateTime);
                param2.Value = pDepart.Date;
                sqlParams.Add(param2);

                // The instance exists only to call load, which receives the clause from WHERE
                // onward together with the two bound dates.
                SdlReservation res = new SdlReservation();
                data = res.load(sqlStr, sqlParams);
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception(
                    "SdlReservation : Error in Reservations table, could not load Reservations...", ex);
            }

            return data.ToArray();
        }


        /// <summary>
        /// Writes pUpdateID into MyAllocatorUpdateID on the venue's SdAvailability rows whose
        /// product belongs to pProductTypeID and whose StartDate and EndDate both lie inside the
        /// given range. Invalid ids or an empty update ID return false without touching the
        /// database; otherwise the result is true when at least one row changed.
        /// </summary>
        public static bool SetMyAllocatorUpdateID(int pVenueID, string pUpdateID, int pProductTypeID, DateTime pStartDate, DateTime pEndDate)
        {
            bool blRet = false;
            if ((pVenueID <= 0) || (pProductTypeID <= 0) || string.IsNullOrEmpty(pUpdateID))
            {
                return blRet;
            }

            try
            {
                string strQuery = "UPDATE SdAvailability SET MyAllocatorUpdateID = @UpdateID WHERE VenueID = " + pVenueID + 
                    " AND ProductID IN " +
                    "(SELECT ProductID FROM SdRooms (NOLOCK) WHERE VenueID = SdAvailability.VenueID AND ProductTypeID = " + pProductTypeID + ") " +
                    "AND StartDate >= @StartDate AND EndDate <= @EndDate";
                // The using blocks dispose the command and the connection even when
                // ExecuteNonQuery throws, so this method has no explicit Close.
                using (SqlConnection objConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(strQuery, objConn))
                    {
                        sqlComm.Parameters.Add("@UpdateID", SqlDbType.NVarChar).Value = pUpdateID;
                        sqlComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                        sqlComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                        objConn.Open();
                        blRet = (sqlComm.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception Ex)
            {
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", Ex);
            }
            return blRet;
        }


        /// <summary>
        /// Lists MyAllocator update IDs on the venue's availability rows that are stamped but not
        /// yet confirmed, each paired with the hotel code of the product's room type. Returns null
        /// for a non-positive venue but an empty list when nothing is pending, so callers must
        /// handle both.
        /// </summary>
        public static List<MyAllocatorQuery> getMyAllocatorUpdateIDs(int pVenueID)
        {
            if (pVenueID <= 0)
            {
                return null;
            }

            List<MyAllocatorQuery> retRows = new List<MyAllocatorQuery>();
            try
            {
                // The hotel code is found through two nested lookups: availability product to
                // SdRooms.ProductTypeID, then to SdRoomTypes. GROUP BY includes ProductID, so one
                // update ID spanning several products comes back once per product.
                string strQuery = "SELECT MyAllocatorUpdateID,(SELECT MyAllocatorHotelCode FROM SdRoomTypes (NOLOCK) " +
                    "WHERE SdRoomTypes.VenueID = SdAvailability.VenueID AND SdRoomTypes.ProductTypeID = " +
                    "(SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID = SdAvailability.VenueID AND SdRooms.ProductID = SdAvailability.ProductID)) " +
                    "FROM SdAvailability (NOLOCK) WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IS NOT NULL AND Updated_MyAllocator=@Updated " +
                    "GROUP BY MyAllocatorUpdateID, VenueID, ProductID";
                using (SqlConnection objConn = SdlDB.newConnection())
                {
                    using (SqlCommand sqlComm = new SqlCommand(strQuery, objConn))
                    {
                        // Selecting rows where Updated_MyAllocator is false is what separates
                        // pending stamps from those already confirmed by setWebUpdated.
                        sqlComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = false;
                        objConn.Open();
                        using (var dataReader = sqlComm.ExecuteReader())
                        {                        
                            while (dataReader.Read())
                            {
                                MyAllocatorQuery ramRow;
                                ramRow = new MyAllocatorQuery();
                                ramRow.UpdateID = SdlDB.SQLGetString(dataReader, 0);
                                ramRow.HotelCode = SdlDB.SQLGetString(dataReader, 1);
                                // Rows lacking either the update ID or the hotel code are dropped,
                                // so every returned item has both values set.
                                if (!string.IsNullOrEmpty(ramRow.UpdateID) && !string.IsNullOrEmpty(ramRow.HotelCode))
                                {
                                    retRows.Add(ramRow);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load MyAllocator UpdateID's", Ex);
            }
            return retRows;
        }


        /// <summary>
        /// Closes out MyAllocator update IDs for a venue. Success IDs get Updated_MyAllocator set
        /// to true, which removes them from getMyAllocatorUpdateIDs. Error IDs have
        /// MyAllocatorUpdateID set back to NULL, so SetMyAllocatorUpdateID can stamp those rows
        /// again. The return value comes from whichever update ran last; with both lists present it
        /// reflects only the error update, and with neither it is false.
        /// </summary>
        public static bool setWebUpdated(int pVenueID, List<string> pSuccessIDs, List<string> pErrorIDs)
        {
            bool blRet = false;
            string strWhere = "";
            try
            {
                if ((pSuccessIDs != null) && (pSuccessIDs.Count > 0))
                {
                    strWhere = "UPDATE SdAvailability SET ";
                    strWhere += "Updated_MyAllocator=@Updated WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IN ( ";
                    // The loop builds one placeholder per ID, so three IDs give "IN ( @SuccessID0
                    // , @SuccessID1 , @SuccessID2 )". The values themselves are bound below, never
                    // concatenated.
                    for (int i = 0; i < pSuccessIDs.Count; i++)
                    {
                        if (i > 0)
                        {
                            strWhere += " , ";
                        }
                        strWhere += "@SuccessID" + i;
                    }
                    strWhere += " )";

                    using (SqlConnection objConn = SdlDB.newConnection())
                    {
                        using (SqlCommand sqlComm = new SqlCommand(strWhere, objConn))
                        {
                            // A CommandTimeout of 0 lets a large update run without ADO.NET ever
                            // timing it out.
                            sqlComm.CommandTimeout = 0;
                            sqlComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                            for (int i = 0; i < pSuccessIDs.Count; i++)
                            {
                                // A null list entry is sent as DBNull. In SQL, IN never matches
                                // NULL, so that entry affects no rows.
                                sqlComm.Parameters.Add("@SuccessID" + i, SqlDbType.NVarChar).Value = (object)pSuccessIDs[i] ?? DBNull.Value;
                            }
                            objConn.Open();
                            blRet = (sqlComm.ExecuteNonQuery() > 0);
                        }
                    }
                }

                if ((pErrorIDs != null) && (pErrorIDs.Count > 0))
                {
                    strWhere = "UPDATE SdAvailability SET ";
                    // This update runs on its own connection after the success update has
                    // finished; a failure here does not undo the success update.
                    strWhere += "MyAllocatorUpdateID = NULL WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IN ( ";
                    for (int i = 0; i < pErrorIDs.Count; i++)
                    {
                        if (i > 0)
                        {
                            strWhere += " , ";
                        }
                        strWhere += "@ErrorID" + i;
                    }
                    strWhere += " )";

                    using (SqlConnection objConn = SdlDB.newConnection())
                    {
                        using (SqlCommand sqlComm = new SqlCommand(strWhere, objConn))
                        {
                            sqlComm.CommandTimeout = 0;
                            for (int i = 0; i < pErrorIDs.Count; i++)
                            {
                                sqlComm.Parameters.Add("@ErrorID" + i, SqlDbType.NVarChar).Value = (object)pErrorIDs[i] ?? DBNull.Value;
                            }
                            objConn.Open();
                            blRet = (sqlComm.ExecuteNonQuery() > 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", Ex);
            }
            return blRet;
        }


        /// <summary>
        /// Sets the per-channel flag column chosen by pSyncType to true on the venue's
        /// SdAvailability rows matching any entry in pResers, skipping rows where it is already
        /// true. The OR criteria are split into several statements to keep each one near 38000
        /// characters. The result reflects only the last statement, and it is false when pResers is
        /// empty.
        /// </summary>
        public static bool setWebUpdated2(List<availStruct> pResers, SyncType pSyncType, int pVenueID)
        {
            bool blRet = false;
            string strWhere = "";
            string strCompState = "";
            string strCriteria = "";

            try
            {
                strWhere = "UPDATE SdAvailability SET ";

                // Each case sets both the column being written and the <> guard on that same
                // column, so a new channel type needs both strings. An unlisted type returns false
                // before any SQL runs.
                switch (pSyncType)
                {
                    case SyncType.In1:
                        strWhere += "Updated_In1=@Updated";
                        strCompState = "Updated_In1<>@Updated AND";
                        break;
                    case SyncType.eRes:
                        strWhere += "Updated_eRes=@Updated";
                        strCompState = "Updated_eRes<>@Updated AND";
                        break;
                    case SyncType.Staah:
                        strWhere += "Updated_Staah=@Updated";
                        strCompState = "Updated_Staah<>@Updated AND";
                        break;
                    case SyncType.SiteMinder:
                        strWhere += "Updated_SiteMinder=@Updated";
                        strCompState = "Updated_SiteMinder<>@Updated AND";
                        break;
                    case SyncType.BookingCom:
                        strWhere += "Updated_BookingCom=@Updated";
                        strCompState = "Updated_BookingCom<>@Updated AND";
                        break;
                    case SyncType.BookingSuite:
                        strWhere += "Updated_BookingSuite=@Updated";
                        strCompState = "Updated_BookingSuite<>@Updated AND";
                        break;
                    case SyncType.NBridge:
                        strWhere += "Updated_NBridge=@Updated";
                        strCompState = "Updated_NBridge<>@Updated AND";
                        break;
                    case SyncType.Expedia:
                        strWhere += "Updated_Expedia=@Updated";
                        strCompState = "Updated_Expedia<>@Updated AND";
                        break;
                    case SyncType.TripAdvisor:
                        strWhere += "Updated_TripAdvisor=@Updated";
                        strCompState = "Updated_TripAdvisor<>@Updated AND";
                        break;
                    case SyncType.Agoda:
                        strWhere += "Updated_Agoda=@Updated";
                        strCompState = "Updated_Agoda<>@Updated AND";
                        break;
                    case SyncType.Sabre:
                        strWhere += "Updated_Sabre=@Updated";
                        strCompState = "Updated_Sabre<>@Updated AND";
                        break;
                    case SyncType.MyAllocator:
                        strWhere += "Updated_MyAllocator=@Updated";
                        strCompState = "Updated_MyAllocator<>@Updated AND";
                        break;
                    default:
                        return false;
                }

                // This prefix ends with an open parenthesis that stays the same for every batch;
                // each batch's criteria are appended after it and closed by " )".
                strWhere += " WHERE VenueID=" + pVenueID + " AND " + strCompState + " ( ";

                using (SqlConnection objConn = SdlDB.newConnection())
                {
                    // i marks the first entry of the current batch. The inner loop moves i to the
                    // last entry it appended, so the outer i++ starts the next batch right after
                    // it.
                    for (int i = 0; i < pResers.Count; i++)
                    {
                        strCriteria = string.Empty;
                        for (int u = i; u < pResers.Count; u++)
                        {
                            if ((u - i) > 0)
                            {
                                strCriteria += " OR";
                            }
                            // Each entry matches rows at or below its AvailabilityID for the same
                            // product, with start and end dates equal to its original arrival and
                            // departure. Both sides go through a varchar conversion cut to a
                            // prefix, so only the date text is compared.
                            strCriteria += " (AvailabilityID<=" + pResers[u].AvailabilityID +
                                " AND ProductID=" + pResers[u].ProductID +
                                " and CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,StartDate),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,'" + pResers[u].OrigDateArrival.Date.ToString("yyyy-MM-dd") + "'),0,12))" +
                                " and CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,EndDate),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,'" + pResers[u].OrigDateDeparture.Date.ToString("yyyy-MM-dd") + "'),0,12)))";

                            // The length test runs after entry u is appended, so u stays in this
                            // batch and a statement can go past 38000 characters by that one
                            // entry. Example: if entries 0 to 4 fit and entry 5 crosses the limit,
                            // the batch holds 0 to 5 and the next starts at 6.
                            if ((strWhere + strCriteria).Length > 38000)
                            {
                                i = u;
                                break;
                            }
                            else
                            {
                                // Reaching the last entry without crossing the limit sets i so
                                // that the outer loop ends after this statement.
                                if ((u + 1) >= pResers.Count)
                                {
                                    i = u;
                                }
                            }
                        }

                        strCriteria += " )";

                        using (SqlCommand sqlComm = new SqlCommand(strWhere + strCriteria, objConn))
                        {
                            sqlComm.CommandTimeout = 0;
                            sqlComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                            // One connection is shared by all batches and opened only for the
                            // first one.
                            if (objConn.State != ConnectionState.Open)
                            {
                                objConn.Open();
                            }
                            // Each batch overwrites blRet, so an earlier batch that changed rows
                            // can still be reported as false if the last one changed none.
                            blRet = (sqlComm.ExecuteNonQuery() > 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SdlDB.WriteLog(Ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", Ex);
            }
            return blRet;
        }

        /// <summary>
        /// Sets WebUpdated to false and LastSaved to now on the reservation and on every
        /// reservation whose CRS_GroupReservationID points to it. This puts the whole group back
        /// into LoadSyncReservations. A non-positive id returns true without doing anything.
        /// </summary>
        public static bool SetLastSaved(int pRow_ResID)
        {
            if (pRow_ResID <= 0)
            {
                return true;
            }
            bool blRet = false;
            // Create SQL Connection  
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                string strQuery = "UPDATE SdReservations SET WebUpdated=" + (SdlDB.SQLBoolean(false)) + ",LastSaved=@LastSaved WHERE Row_ReservationID=" + pRow_ResID + " OR ((CRS_GroupReservationID IS NOT NULL) AND (CRS_GroupReservationID = " + pRow_ResID + "))";
                objConn.Open();
                SqlCommand sqlComm = new SqlCommand(strQuery, objConn);
                // The timestamp is the application server's local time, not the database server's.
                sqlComm.Parameters.Add("@LastSaved", SqlDbType.DateTime).Value = DateTime.Now;
                blRet = (sqlComm.ExecuteNonQuery() > 0);
                // Close the connection
                objConn.Close();
            }
            catch (Exception Ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                SdlDB.WriteLog(Ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", Ex);
            }
            return blRet;
        }

        /// <summary>
        /// Marks one reservation of the venue as downloaded: it sets WebUpdated to true, stamps
        /// LastDownloaded and stores resID as ReservationID. GroupFolio is written only for a
        /// positive groupID and otherwise left unchanged. Because both the row id and the venue
        /// must match, a mismatched pair changes nothing and returns false.
        /// </summary>
        public static bool setWebUpdated(int row_ResID, int resID, int groupID, int venueID, DateTime? LastDownloaded = null)
        {
            bool blRet = false;
            string strQuery = "";
            // Create SQL Connection  
            SqlConnection objConn = SdlDB.newConnection();

            try
            {
                // The parameter is nullable because a default value must be a compile-time
                // constant and DateTime.Now is not; a missing value is replaced with the current
                // time here.
                if (!LastDownloaded.HasValue)
                    LastDownloaded = DateTime.Now;

                strQuery = "UPDATE SdReservations SET WebUpdated=" + (SdlDB.SQLBoolean(true)) + ",LastDownloaded=@LastDownloaded,ReservationID=" + SdlDB.SQLSetIdStr(resID);
                if (groupID > 0)
                {
                    strQuery += ",GroupFolio=" + SdlDB.SQLSetIdStr(groupID);
                }

                // Only integer values are concatenated into the SQL; the timestamp is bound as a
                // parameter below.
                strQuery += " WHERE Row_ReservationID=" + row_ResID + " AND VenueID = " + venueID;
                objConn.Open();
                SqlCommand sqlComm = new SqlCommand(strQuery, objConn);
                sqlComm.Parameters.Add("@LastDownloaded", SqlDbType.DateTime).Value = LastDownloaded;
                blRet = (sqlComm.ExecuteNonQuery() > 0);
                // Close the connection
                objConn.Close();
            }
            catch (Exception Ex)
            {
                // Make sure the connection is closed
                objConn.Close();
                SdlDB.WriteLog(Ex, venueID, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", Ex);
            }
            return blRet;
        }
    }
}
