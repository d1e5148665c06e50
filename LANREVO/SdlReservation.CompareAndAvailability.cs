/*
 * Reads reservation and room data for a venue from SQL Server and records date ranges whose room
 * availability has changed. CRSCompare reads reservation totals and per-channel room counts,
 * TransmitReservations marks pending reservations as transmitted, and LoadGlobalGroup loads every
 * active reservation in a group. The availability methods (checkAvailability, both updateAvail
 * overloads and UpdateAvail) all feed one private updateAvail. That method inserts an
 * SdAvailability row holding a product, a venue, a date range, an optional reservation id and one
 * Updated bit per channel. The parameterless save overloads fill in defaults and pass on to the
 * three-argument save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;
using System.Xml.Serialization;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Runs two queries over one connection and returns the reservation list, with the room
        /// counts passed back through pRooms. Each reservation's Charges, Payments and Expenses are
        /// sums of non-cancelled transactions, split by which of ProductID, PaymentTypeID or
        /// ExpenseTypeID is set. Each sum covers the reservation itself plus every reservation
        /// whose CRS_GroupReservationID points to it, so a group master row carries the totals of
        /// its members.
        /// </summary>
        public static List<CRSCompare> CRSCompare(int venueID, out List<CRSCompareRoom> pRooms)
        {
            // If the venue has no matching reservations, the caller gets this empty list rather
            // than null.
            List<CRSCompare> result = new List<CRSCompare>();
            // The out parameter is set before anything else, as the compiler requires, so that it
            // is always assigned before the method returns.
            pRooms = new List<CRSCompareRoom>();
            string lSQL = "";
            try
            {
                lSQL = "SELECT Row_ReservationID,CRS_GroupReservationID,ReservationID,GroupFolio,"
                    + "(SELECT SdContacts.FirstName FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID=SdReservations.CRSContactID),"
                    + "(SELECT SdContacts.LastName FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID=SdReservations.CRSContactID),"
                    + "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID)))),"
                    + "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID)))),"
                    + "(SELECT SUM(Amount) FROM SdTransactions (NOLOCK) WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND ((SdTransactions.Row_ReservationID=SdReservations.Row_ReservationID) OR (SdTransactions.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R (NOLOCK) WHERE R.CRS_GroupReservationID=SdReservations.Row_ReservationID)))),"
                    + "(SELECT SdRooms.ProductName FROM SdRooms (NOLOCK) WHERE SdRooms.ProductID=SdReservations.ProductID AND SdRooms.VenueID=SdReservations.VenueID),"
                    + "DateCreated,DateArrival,DateDeparture,IsActive,"
                    + "(SELECT SdRoomTypes.ProductTypeName FROM SdRoomTypes (NOLOCK) WHERE SdRoomTypes.ProductTypeID=SdReservations.ProductTypeID AND SdRoomTypes.VenueID=SdReservations.VenueID),IsTempStorage,NoShow FROM SdReservations (NOLOCK) WHERE DateDeparture>@DateDepart AND VenueID=@VenueID";
                using (SqlConnection lConn = SdlDB.newConnection())
                {
                    using (SqlCommand lCmd = new SqlCommand(lSQL, lConn))
                    {
                        // The filter is strictly greater than today, so stays that depart today
                        // are left out. If today is the 10th, a departure on the 10th is dropped
                        // and one on the 11th is kept.
                        lCmd.Parameters.Add("@DateDepart", SqlDbType.DateTime).Value = DateTime.Today.Date;
                        lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = venueID;
                        lConn.Open();
                        using (SqlDataReader lReader = lCmd.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                CRSCompare item;
                                // A NULL name, room or room type becomes "", and a NULL date
                                // becomes DateTime.Now. IsActive, IsTempStorage and NoShow are
                                // read with no null check, so a NULL there throws and ends up in
                                // the catch below.
                                item = new CRSCompare
                                    {
                                        CRS_ReservationID = SdlDB.SQLGetId(lReader, 0), CRS_GroupReservationID = SdlDB.SQLGetId(lReader, 1), PMS_ReservationID = SdlDB.SQLGetId(lReader, 2),
                                        PMS_Group_ReservationID = SdlDB.SQLGetId(lReader, 3), Firstname = lReader.IsDBNull(4) ? "" : lReader.GetString(4), Lastname = lReader.IsDBNull(5) ? "" : lReader.GetString(5), 
                                        Charges = SdlDB.SQLGetDecimal(lReader, 6), Payments = SdlDB.SQLGetDecimal(lReader, 7),
                                        Expenses = SdlDB.SQLGetDecimal(lReader, 8), Room = lReader.IsDBNull(9) ? "" : lReader.GetString(9), DateCreated = lReader.IsDBNull(10) ? DateTime.Now : lReader.GetDateTime(10),
                                        DateArrival = lReader.IsDBNull(11) ? DateTime.Now : lReader.GetDateTime(11), DateDepart = lReader.IsDBNull(12) ? DateTime.Now : lReader.GetDateTime(12), IsActive = lReader.GetBoolean(13),
                                        RoomType = (lReader.IsDBNull(14) ? "" : lReader.GetString(14)), IsTempStorage = lReader.GetBoolean(15), NoShow = lReader.GetBoolean(16)                                         
                                    };
                                result.Add(item);
                            }
                        }
                    }
                    // The second query gives one row per room type and channel at the venue. The
                    // inner join to SdVenueChannels limits it to channels linked to the venue, and
                    // a room type with no channel-linked rooms gives no row at all. The count
                    // column counts the rooms of that type that SxChannelRooms ties to that
                    // channel, and the channel name has " - All Channels" removed.
                    lSQL = "SELECT SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, (SELECT COUNT(ProductID) "
                                    + "FROM SdRooms (NOLOCK) WHERE SdRooms.ProductTypeID=SdRoomTypes.ProductTypeID AND "
                                    + "SdRooms.VenueID=SdRoomTypes.VenueID AND SdRooms.ProductID IN (SELECT ProductID FROM SxChannelRooms C (NOLOCK) WHERE C.ChannelID = X.ChannelID AND C.VenueID= SdRoomTypes.VenueID)),"
                                    + " (SELECT (REPLACE(C.Name,' - All Channels','')) FROM SdChannels C (NOLOCK) WHERE ChannelID = X.ChannelID) "
                                    + "FROM SdRoomTypes (NOLOCK) INNER JOIN SdRooms R (NOLOCK) ON R.ProductTypeID= SdRoomTypes.ProductTypeID AND R.VenueID= SdRoomTypes.VenueID "
                                    + "INNER JOIN SxChannelRooms X (NOLOCK) ON R.ProductID = X.ProductID AND R.VenueID= SdRoomTypes.VenueID "
                                    + "INNER JOIN SdVenueChannels V (NOLOCK) ON V.ChannelID = X.ChannelID and V.VenueID = SdRoomTypes.VenueID "
                                    + "WHERE SdRoomTypes.VenueID=@VenueID GROUP BY SdRoomTypes.VenueID, SdRoomTypes.ProductTypeID, SdRoomTypes.ProductTypeName, X.ChannelID";
                    //- Count of Rooms, is Done based on New Channel Manager System
                    using (SqlCommand lCmd = new SqlCommand(lSQL, lConn))
                    {
                        // This command reuses the connection opened for the first query, which is
                        // still open because only the first reader has been disposed.
                        lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = venueID;
                        using (SqlDataReader lReader = lCmd.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                CRSCompareRoom item;
                                item = new CRSCompareRoom
                                    {
                                        ProductTypeID = SdlDB.SQLGetId(lReader, 0),
                                        RoomType = lReader.IsDBNull(1) ? "" : lReader.GetString(1),
                                        Rooms = lReader.IsDBNull(2) ? 0 : lReader.GetInt32(2),
                                        Channel = lReader.IsDBNull(3) ? "" : lReader.GetString(3)
                                    };
                                // pRooms is filled only here, so if the first query fails the
                                // caller gets no room data, only the exception.
                                pRooms.Add(item);
                            }
                        }
                    }
                }
            }
            catch (Exception lE)
            {
                // The venue is logged as -1 because the failure is logged at system level. The
                // caller gets a new exception with the original error as its inner exception.
                SdlDB.WriteLog(lE, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", lE);
            }
            return result;
        }

        //Transmit PMS reservations which cannot be sent on createion, but can be sent to test prog if the jobwas missed
        //or company returns a reservation into the PMS
        public static bool TransmitReservations(int pVenueID)
        {
            SqlConnection lConn = null;
            try
            {
                lConn = SdlDB.newConnection();
                // One UPDATE sets IsTransmited to true and WebUpdated to false on every row at the
                // venue that still has IsTransmited false.
                SqlCommand lCmd = new SqlCommand("Update SdReservations Set IsTransmited=@IsTransmited,WebUpdated=@WebUpdated Where VenueID=@VenueID AND IsTransmited=@IsTransmitedWhere", lConn);
                lConn.Open();
                // Two separate bit parameters are used because the same IsTransmited column is set
                // to true in SET and tested against false in WHERE.
                lCmd.Parameters.Add("@IsTransmited", SqlDbType.Bit).Value = true;
                lCmd.Parameters.Add("@WebUpdated", SqlDbType.Bit).Value = false;
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lCmd.Parameters.Add("@IsTransmitedWhere", SqlDbType.Bit).Value = false;
                lCmd.ExecuteNonQuery();
                lConn.Close();
                // Returns true whether or not any rows matched. Failures throw rather than return
                // false.
                return true;
            }
            catch (Exception lE)
            {
                lConn.Close();
                SdlDB.WriteLog(lE, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not Update Transmit Reservations...", lE);
            }
        }

        /// <summary>
        /// Selects active reservations whose CRS_GlobalGroupID or CRS_GroupReservationID equals the
        /// given id. Each one is loaded in full through a fresh SdlReservation and appended only if
        /// load reports success. If no row matches, or none loads, the method returns null rather
        /// than an empty array.
        /// </summary>
        public static SdlReservation[] LoadGlobalGroup(int pCRS_GlobalGroupID)
        {
            SdlReservation item=null;
            SdlReservation[] lstReturn = null; 

            SqlConnection lConn = SdlDB.newConnection();
            try
            {
                //get all reservations for a group
                string lSQL = "SELECT Row_ReservationID FROM SdReservations (NOLOCK) WHERE (CRS_GlobalGroupID=@CRS_GlobalGroupID OR CRS_GroupReservationID=@CRS_GlobalGroupID) AND IsActive=" + SdlDB.SQLBoolean(true);
                lConn.Open();
                SqlCommand lCmd = new SqlCommand(lSQL, lConn);
                lCmd.Parameters.Add("@CRS_GlobalGroupID", SqlDbType.Int).Value = pCRS_GlobalGroupID;
                SqlDataReader lReader = lCmd.ExecuteReader();
                while (lReader.Read())
                {
                    item = new SdlReservation();
                    // The reader gives only the key, and load fills the rest of the instance, so
                    // reservations that fail to load are skipped without a trace.
                    if (item.load(SdlDB.SQLGetId(lReader,0)))
                    {
                        addResToResArray(item, ref lstReturn);
                    }
                }
                
                // The reader is closed before the connection it reads from.
                lReader.Close();
                lConn.Close();
            }
            catch (Exception lE)
            {
                lConn.Close();
                SdlDB.WriteLog(lE, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", lE);
            }
            return lstReturn;
        }

        //called to delete an activated reservation
        private static void updateAvail(int pRow_ReservationID)
        {
            // Ids of zero or less are ignored. Otherwise the stored venue, product and dates are
            // read, and that range is recorded in SdAvailability tagged with this reservation id.
            if (pRow_ReservationID > 0)
            {
                bool lFound = false;
                int lVenueID = -1;
                int lProductID = -1;
                DateTime lDateArrival = DateTime.Now.Date;
                DateTime lDateDeparture = DateTime.Now.Date;
                SqlConnection lConn = SdlDB.newConnection();
                try
                {
                    string lSQL = "SELECT VenueID,ProductID,DateArrival,DateDeparture FROM SdReservations (NOLOCK) WHERE Row_ReservationID=@Row_ReservationID";
                    lConn.Open();
                    SqlCommand lCmd = new SqlCommand(lSQL, lConn);
                    lCmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;
                    SqlDataReader lReader = lCmd.ExecuteReader();
                    if (lReader.Read())
                    {
                        lFound = true;
                        lVenueID = SdlDB.SQLGetId(lReader, 0);
                        lProductID = SdlDB.SQLGetId(lReader, 1);
                        // A NULL departure falls back to now, so the range ends today. The inner
                        // updateAvail then returns without inserting anything.
                        lDateArrival = lReader.IsDBNull(2) ? DateTime.Now : lReader.GetDateTime(2);
                        lDateDeparture = lReader.IsDBNull(3) ? DateTime.Now : lReader.GetDateTime(3);
                    }
                    lReader.Close();
                    lConn.Close();
                }
                catch (Exception lE)
                {
                    lConn.Close();
                    SdlDB.WriteLog(lE, lVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + pRow_ReservationID.ToString() + ")'s details...", lE);
                }
                // If the reservation row no longer exists, nothing is recorded.
                if (lFound)
                {
                    updateAvail(lDateArrival, lDateDeparture, lProductID, pRow_ReservationID, lVenueID);
                }
            }
        }

        /// <summary>
        /// Always records the range held in the in-memory fields, with reservation id -1. For an
        /// update, it also compares against the row stored in the database. If the product, arrival
        /// date or departure date differ, the old stored range is recorded too, so both the
        /// released dates and the newly taken dates get flagged. This has to run before the new
        /// values are written, or the stored row already matches and the old range is never
        /// recorded.
        /// </summary>
        private void checkAvailability(bool pInsert)
        {
            updateAvail(mDateArrival, mDateDeparture, mProductID, -1, mVenueID);
            // A new reservation has no stored row to compare against, so the first range is
            // enough.
            if (pInsert) { return; }
            if (mRow_ReservationID > 0)
            {
                bool lFound = false;
                int lVenueID = -1;
                int lProductID = -1;
                DateTime lDateArrival = DateTime.Now.Date;
                DateTime lDateDeparture = DateTime.Now.Date;
                SqlConnection lConn = SdlDB.newConnection();
                try
                {
                    // Venue is not read back. The old range is recorded under mVenueID, on the
                    // basis that a reservation does not change venue.
                    string lSQL = "SELECT ProductID,DateArrival,DateDeparture FROM SdReservations (NOLOCK) WHERE Row_ReservationID=@Row_ReservationID";
                    lConn.Open();
                    SqlCommand lCmd = new SqlCommand(lSQL, lConn);
                    lCmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = mRow_ReservationID;
                    SqlDataReader lReader = lCmd.ExecuteReader();
                    if (lReader.Read())
                    {
                        lFound = true;
                        lProductID = SdlDB.SQLGetId(lReader, 0);
                        lDateArrival = lReader.IsDBNull(1) ? DateTime.Now : lReader.GetDateTime(1);
                        lDateDeparture = lReader.IsDBNull(2) ? DateTime.Now : lReader.GetDateTime(2);
                    }
                    lReader.Close();
                    lConn.Close();
                }
                catch (Exception lE)
                {
                    lConn.Close();
                    // lVenueID is never set in this method, so the log entry carries -1.
                    SdlDB.WriteLog(lE, lVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + mRow_ReservationID.ToString() + ")'s details...", lE);
                }
                if (lFound)
                {
                    bool lAvailChanged = false;
                    // Only the date part is compared, so a time-only change does not count. For
                    // example, a stored 5th to 8th against an in-memory 6th to 8th differs on
                    // arrival, so 5th to 8th is recorded as well as the 6th to 8th recorded above.
                    if (lProductID != mProductID)
                    {
                        lAvailChanged = true;
                    }
                    if (lDateArrival.Date != mDateArrival.Date)
                    {
                        lAvailChanged = true;
                    }
                    if (lDateDeparture.Date != mDateDeparture.Date)
                    {
                        lAvailChanged = true;
                    }
                    if (lAvailChanged)
                    {
                        // The old range is tagged with the reservation id, while the in-memory
                        // range was recorded with -1.
                        updateAvail(lDateArrival, lDateDeparture, lProductID, mRow_ReservationID, mVenueID);
                    }
                }
            }
        }

        /// <summary>
        /// Passes false for every channel flag, so the inserted row has all thirteen Updated bits
        /// false.
        /// </summary>
        public static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID)
        {            
            updateAvail(pStartDate, pEndDate, pProductID, pRow_ReservationID, pVenueID, false, false, false, false, false, false, false, false, false, false, false, false, false);            
        }

        /// <summary>
        /// Starts with all thirteen flags true and clears only the one matching pSyncType, with no
        /// reservation id. For SyncType.Staah, only Updated_Staah is false. A SyncType not handled
        /// in the switch leaves every flag true.
        /// </summary>
        public static void UpdateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pVenueID, SyncType pSyncType)
        {            
            bool lUpdated_eRes = true;
            bool lUpdated_In1 = true;
            bool lUpdated_Staah = true;
            bool lUpdated_SiteMinder = true;
            bool lUpdated_BookingCom = true;
            bool lUpdated_NBridge = true;
            bool lUpdated_Expedia = true;
            bool lUpdated_TripAdvisor = true;
            bool lUpdated_Agoda = true;
            bool lUpdated_BookingSuite = true;
            bool lUpdated_Sabre = true;
            bool lUpdated_MyAllocator = true;
            bool lUpdated_HostelWorld = true;

            switch (pSyncType)
            {
                case SyncType.In1:
                    lUpdated_In1 = false;
                    break;
                case SyncType.eRes:
                    lUpdated_eRes = false;
                    break;
                case SyncType.Staah:
                    lUpdated_Staah = false;                    
                    break;
                case SdlReservation.SyncType.SiteMinder:
                    lUpdated_SiteMinder = false;
                    break;
                case SdlReservation.SyncType.BookingCom:
                    lUpdated_BookingCom = false;
                    break;
                case SdlReservation.SyncType.BookingSuite:
                    lUpdated_BookingSuite = false;
                    break;
                case SdlReservation.SyncType.NBridge:
                    lUpdated_NBridge = false;
                    break;
                case SdlReservation.SyncType.Expedia:
                    lUpdated_Expedia = false;
                    break;
                case SdlReservation.SyncType.TripAdvisor:
                    lUpdated_TripAdvisor = false;
                    break;
                case SdlReservation.SyncType.Agoda:
                    lUpdated_Agoda = false;
                    break;
                case SdlReservation.SyncType.Sabre:
                    lUpdated_Sabre = false;
                    break;
                case SdlReservation.SyncType.MyAllocator:
                    lUpdated_MyAllocator = false;
                    break;
                case SdlReservation.SyncType.HostelWorld:
                    lUpdated_HostelWorld = false;
                    break;
            }

            // -1 is passed for the reservation id, so the row is not tied to any reservation.
            updateAvail(pStartDate, pEndDate, pProductID, -1, pVenueID, lUpdated_eRes, lUpdated_In1, lUpdated_Staah, lUpdated_SiteMinder, lUpdated_BookingCom,
                        lUpdated_NBridge, lUpdated_Expedia, lUpdated_TripAdvisor, lUpdated_Agoda, lUpdated_BookingSuite, lUpdated_Sabre, lUpdated_MyAllocator, lUpdated_HostelWorld);
        }

        private static void updateAvail(DateTime pStartDate, DateTime pEndDate, int pProductID, int pRow_ReservationID, int pVenueID, bool pUpdated_eRes, bool pUpdated_In1, 
                                        bool pUpdated_Staah, bool pUpdated_SiteMinder, bool pUpdated_BookingCom, bool pUpdated_NBridge, bool pUpdated_Expedia, bool pUpdated_TripAdvisor,
                                        bool pUpdated_Agoda, bool pUpdated_BookingSuite, bool pUpdated_Sabre, bool pUpdated_MyAllocator, bool pUpdated_HostelWorld)
        {

            //Check whether we are working in the past (happens when calling EOD procs from time to time, so can ignore (it will just be there for all time - not a big issue!)
            if (pEndDate.Date <= DateTime.Now.Date) { return; }
            // The early return above means a range ending today or earlier inserts nothing. With
            // today the 10th, an end date of the 10th is skipped. An end date of the 11th is
            // inserted even if the start date is already past.
            SqlConnection lConn = SdlDB.newConnection();
            
            try
            {
                // Each call adds exactly one row, even when an identical range is already present.
                SqlCommand lCmd = new SqlCommand("INSERT INTO SdAvailability (ProductID,Row_ReservationID,VenueID,StartDate,EndDate,"
                                                  + "Updated_eRes,Updated_In1,Updated_Staah,Updated_SiteMinder,Updated_BookingCom,Updated_NBridge,Updated_Expedia,Updated_TripAdvisor,"
                                                  + "Updated_Agoda,Updated_BookingSuite,Updated_Sabre,Updated_MyAllocator,Updated_HostelWorld ) "
                                                  + "VALUES (@ProductID,@Row_ReservationID,@VenueID,@StartDate,@EndDate,"
                                                  + "@Updated_eRes,@Updated_In1,@Updated_Staah,@Updated_SiteMinder,@Updated_BookingCom,@Updated_NBridge,@Updated_Expedia,@Updated_TripAdvisor,"
                                                  + "@Updated_Agoda,@Updated_BookingSuite,@Updated_Sabre,@Updated_MyAllocator,@Updated_HostelWorld)", lConn);
                // All three ids go through SQLSetIdParm, so the -1 passed for "no reservation" is
                // converted there and is not written as-is.
                lCmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductID);
                lCmd.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_ReservationID);
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                // Both dates are cut to midnight, so the time of day never reaches the table.
                lCmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                lCmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                lCmd.Parameters.Add("@Updated_eRes", SqlDbType.Bit).Value = pUpdated_eRes;
                lCmd.Parameters.Add("@Updated_In1", SqlDbType.Bit).Value = pUpdated_In1;
                lCmd.Parameters.Add("@Updated_Staah", SqlDbType.Bit).Value = pUpdated_Staah;
                lCmd.Parameters.Add("@Updated_SiteMinder", SqlDbType.Bit).Value = pUpdated_SiteMinder;
                lCmd.Parameters.Add("@Updated_BookingCom", SqlDbType.Bit).Value = pUpdated_BookingCom;
                lCmd.Parameters.Add("@Updated_NBridge", SqlDbType.Bit).Value = pUpdated_NBridge;
                lCmd.Parameters.Add("@Updated_Expedia", SqlDbType.Bit).Value = pUpdated_Expedia;
                lCmd.Parameters.Add("@Updated_TripAdvisor", SqlDbType.Bit).Value = pUpdated_TripAdvisor;
                lCmd.Parameters.Add("@Updated_Agoda", SqlDbType.Bit).Value = pUpdated_Agoda;
                lCmd.Parameters.Add("@Updated_BookingSuite", SqlDbType.Bit).Value = pUpdated_BookingSuite;
                lCmd.Parameters.Add("@Updated_Sabre", SqlDbType.Bit).Value = pUpdated_Sabre;
                lCmd.Parameters.Add("@Updated_MyAllocator", SqlDbType.Bit).Value = pUpdated_MyAllocator;
                lCmd.Parameters.Add("@Updated_HostelWorld", SqlDbType.Bit).Value = pUpdated_HostelWorld;

                // The connection is opened only after every parameter is bound, keeping it open
                // just for the single insert.
                lConn.Open();
                lCmd.ExecuteNonQuery();
                lConn.Close();
            }
            catch (Exception lE)
            {
                // The failure is logged under the venue passed in, then rethrown wrapped, so a
                // failed availability write stops the caller.
                lConn.Close();
                SdlDB.WriteLog(lE, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update availability", lE);
            }
        }

        public bool save()
        {
            // Saves with rates included.
            return save(true);
        }
        public bool save(bool saveRates)
        {
            // saveRates is passed through and the other two arguments are fixed to true.
            return save(saveRates, true, true);
        }
    }
}
