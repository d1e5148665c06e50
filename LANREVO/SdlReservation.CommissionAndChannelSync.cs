/*
 * Keeps reservation rows in the SdReservations table in step with outside channels. It clears or
 * flags rows so they are picked up again, fills a reservation's per-day prices and commission from
 * rate, account and channel settings, and lists the reservations or room products that are due for
 * upload. Each method opens its own connection from SdlDB.newConnection and builds its SQL as a
 * string. On failure it logs through SdlDB.WriteLog and rethrows a new Exception with the original
 * as the inner exception. SetRateValues and setCommDetails read and write instance fields, so the
 * reservation's venue, channel, product and dates must already be set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Newtonsoft.Json;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Unlinks the given reservations from their PMS ids and flags their rows as not
        /// web-updated, both limited to pVenueID. A null or empty list returns false without
        /// touching the database. The boolean returned reflects only the second UPDATE, because the
        /// first one's result is overwritten.
        /// </summary>
        public static bool ResetWebUpdated(List<CRSCompare> pCRSResers,int pVenueID)
        {
            if (SdlDB.ListIsNullOrEmpty<CRSCompare>(pCRSResers))
                return false;
            bool bool_return = false;
            string mySQL = "";
            try
            {
                string rowidstring = string.Empty;
                string resstring = string.Empty;
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    // The first UPDATE runs only if at least one entry has a PMS id above zero.
                    // Once it runs, every entry's PMS_ReservationID is joined, including zero
                    // ones; ids 0 and 57 give "0 , 57".
                    if (pCRSResers.Exists(c => c.PMS_ReservationID > 0))
                    {
                        for (int i = 0; i < pCRSResers.Count; i++)
                        {
                            // The separator is decided by whether the string already has content
                            // rather than by the index, so it comes out the same as the index test
                            // used for rowidstring below.
                            if (!string.IsNullOrEmpty(resstring))
                                resstring += " , ";
                            resstring += pCRSResers[i].PMS_ReservationID.ToString();
                        }
                        // Clearing ReservationID also takes the row out of
                        // getBookingSuiteReservations, which requires ReservationID IS NOT NULL.
                        mySQL = "UPDATE SdReservations SET ReservationID=NULL, GroupFolio=NULL";
                        mySQL += " WHERE ReservationID IN (" + resstring + ") AND VenueID = " + pVenueID;
                        // The connection is opened here only when the PMS branch runs; the State
                        // check further down opens it when this branch was skipped.
                        conn.Open();
                        using (SqlCommand cmd = new SqlCommand(mySQL, conn))
                        {
                            bool_return = (cmd.ExecuteNonQuery() > 0);
                        }
                    }
                    // The second UPDATE always runs for a non-empty list. It matches rows on
                    // Row_ReservationID using each entry's CRS_ReservationID, so ids 12 and 40
                    // give "12 , 40".
                    for (int i = 0; i < pCRSResers.Count; i++)
                    {
                        if (i > 0)
                            rowidstring += " , ";
                        rowidstring += pCRSResers[i].CRS_ReservationID.ToString();                      
                    }

                    // Setting WebUpdated to false is what makes getCRSReservation select the row
                    // again, since its query picks rows where WebUpdated is false.
                    mySQL = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(false);
                    mySQL += " WHERE Row_ReservationID IN (" + rowidstring + ") AND VenueID = " + pVenueID;                                               

                    if (conn.State == ConnectionState.Closed)
                        conn.Open();
                    using (SqlCommand cmd = new SqlCommand(mySQL, conn))
                    {
                        // This overwrites the first UPDATE's result, so true means at least one
                        // row had its WebUpdated flag reset.
                        bool_return = (cmd.ExecuteNonQuery() > 0);
                    }

                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                // The caller gets a generic message, and the database error is kept as the inner
                // exception.
                throw new Exception("Could not change the value for the reservation",e);
            }
            return bool_return;
        }

        /// <summary>
        /// Fills the reservation's per-day price properties with average rates for the stay under
        /// pRateNameID. BrameviaRatePrices.getAveragePrice computes every price and a mode code,
        /// and the mode decides which prices are kept. It returns without changing anything if the
        /// rate name, venue, channel or product id is zero or below.
        /// </summary>
        public void SetRateValues(int pRateNameID,bool pIsBookNow = false)
        {                    
            if (pRateNameID <= 0 || VenueID <= 0 || ChannelID <= 0 || ProductID <= 0)
                return;            
            // The initial 2 is only a placeholder, because RV_return is an out argument that
            // getAveragePrice always assigns.
            int RV_return = 2;
            decimal PricePerDaySingle;
            decimal PricePerDaySharing;
            decimal PricePerDayExtraAdult;
            decimal PricePerDayAdult4;
            decimal PricePerDayAdult5;
            decimal PricePerDayAdult6;
            decimal PricePerDayAdult7;
            decimal PricePerDayAdult8;
            decimal PricePerDayAdult9p;
            decimal PricePerDayPerPerson;
            decimal PricePerDayUnit;
            decimal PricePerDayChild1;
            decimal PricePerDayChild2;
            decimal PricePerDayChild3;
            // The product type is looked up once and stored in mProductTypeID, so later calls
            // reuse it instead of querying again.
            if (mProductTypeID <= 0)
                mProductTypeID = SdlRoom.GetProductTypeID(mProductID, mVenueID);
            // The trailing arguments pass the book-now flag, whether an account is attached
            // (mAccountID above zero), and a constant false.
            BrameviaRatePrices.getAveragePrice(mDateArrival, mDateDeparture, pRateNameID,
              mVenueID, mChannelID, mProductTypeID, out PricePerDaySingle, out PricePerDaySharing, out PricePerDayExtraAdult,
              out PricePerDayAdult4, out PricePerDayAdult5, out PricePerDayAdult6, out PricePerDayAdult7,
              out PricePerDayAdult8, out PricePerDayAdult9p, out PricePerDayPerPerson, out PricePerDayChild1, out PricePerDayChild2,
              out PricePerDayChild3, out PricePerDayUnit, out RV_return, pIsBookNow, (mAccountID > 0), false);
            // All thirteen price properties are zeroed first, so a price from an earlier call or
            // another mode cannot survive into the new result.
            this.PricePerDayUnit = 0;
            this.PricePerDayChild1 = 0;
            this.PricePerDayChild2 = 0;
            this.PricePerDayChild3 = 0;
            this.PricePerDaySingle = 0;
            this.PricePerDaySharing = 0;
            this.PricePerDayExtraAdult = 0;
            this.PricePerDayAdult4 = 0;
            this.PricePerDayAdult5 = 0;
            this.PricePerDayAdult6 = 0;
            this.PricePerDayAdult7 = 0;
            this.PricePerDayAdult8 = 0;
            this.PricePerDayAdult9p = 0;
            // Mode 0 keeps only the unit price, and every guest-based price stays at zero.
            if (RV_return == 0)
            {
                this.PricePerDayUnit = PricePerDayUnit;
            }
            else
            {
                // Any mode other than 0 copies the child prices, including mode values other than
                // 1 and 2, which get nothing else.
                this.PricePerDayChild1 = PricePerDayChild1;
                this.PricePerDayChild2 = PricePerDayChild2;
                this.PricePerDayChild3 = PricePerDayChild3;
                if (RV_return == 1)
                {
                    // Mode 1 spreads one per-person price over single, sharing and extra adult;
                    // with a per-person price of 50, all three become 50 and adults 4 to 9+ stay
                    // 0.
                    this.PricePerDaySingle = PricePerDayPerPerson;
                    this.PricePerDaySharing = PricePerDayPerPerson;
                    this.PricePerDayExtraAdult = PricePerDayPerPerson;
                }
                else if (RV_return == 2)
                {
                    // Mode 2 copies each occupancy price as computed, from single through nine or
                    // more adults.
                    this.PricePerDaySingle = PricePerDaySingle;
                    this.PricePerDaySharing = PricePerDaySharing;
                    this.PricePerDayExtraAdult = PricePerDayExtraAdult;
                    this.PricePerDayAdult4 = PricePerDayAdult4;
                    this.PricePerDayAdult5 = PricePerDayAdult5;
                    this.PricePerDayAdult6 = PricePerDayAdult6;
                    this.PricePerDayAdult7 = PricePerDayAdult7;
                    this.PricePerDayAdult8 = PricePerDayAdult8;
                    this.PricePerDayAdult9p = PricePerDayAdult9p;
                }
            }
        }

        /// <summary>
        /// Sets AccommodationTotal on every row of the venue whose WebResNumber equals bookingRef
        /// and returns true if any row changed. A null bookingRef is sent as an empty string, so it
        /// only matches rows stored with an empty WebResNumber.
        /// </summary>
        public static bool setAccommodationTotal(int venueID, String bookingRef, decimal accVal)
        {
            bool bool_return = false;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                String mySQL = "UPDATE SdReservations SET AccommodationTotal=@AccommodationTotal WHERE WebResNumber = @WebResNumber AND VenueID = " + venueID;
                conn.Open();
                SqlCommand myComm = new SqlCommand(mySQL, conn);

                // The amount is bound as a typed decimal parameter, so no number formatting enters
                // the SQL text.
                myComm.Parameters.Add("@AccommodationTotal", SqlDbType.Decimal).Value = accVal;
                myComm.Parameters.AddWithValue("@WebResNumber", bookingRef ?? "");

                bool_return = (myComm.ExecuteNonQuery() > 0);
                // The connection is closed on the success path here and again in the catch block,
                // because this method does not use a using block.
                conn.Close();


            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, venueID, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation",e);
            }
            return bool_return;
        }

        /// <summary>
        /// Returns one reservation that needs to be pushed out for the venue, or null if none
        /// qualifies, its id is not positive, or load fails. A row qualifies when WebUpdated is
        /// false or when it was saved after it was last downloaded.
        /// </summary>
        public static SdlReservation getCRSReservation(int venueID)
        {
            int reservation_id = -1;
            SqlDataReader myReader;
            SqlConnection conn;
            SdlReservation myReservation = null;
            conn = SdlDB.newConnection();
            try
            {
                // The query has no ORDER BY, so the server decides which row TOP 1 returns when
                // several qualify. Rows missing either LastSaved or LastDownloaded qualify only
                // through the WebUpdated flag.
                String mySQL = "SELECT TOP 1 Row_ReservationID FROM SdReservations (NOLOCK) WHERE VenueID=" + venueID + " AND ((WebUpdated=" + SdlDB.SQLBoolean(false) + ") OR ((LastDownloaded IS NOT NULL) AND (LastSaved IS NOT NULL) AND (LastSaved > LastDownloaded)))";
                conn.Open();
                SqlCommand myComm = new SqlCommand(mySQL, conn);
                myReader = myComm.ExecuteReader();
                if (myReader.Read())
                {
                    reservation_id = SdlDB.SQLGetId(myReader, 0);
                    if (reservation_id > 0)
                    {
                        myReservation = new SdlReservation();
                        // load fills the object from the row id, and a false result is turned into
                        // null so callers never get a half-loaded reservation.
                        if (!myReservation.load(reservation_id))
                            myReservation = null;
                    }
                }
                // The reader is closed before the connection; on an exception only the connection
                // is closed.
                myReader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, venueID, SdlDB.LogType.System);
                throw new Exception("Could not get web reservations", e);
            }
            return myReservation;
        }

        /// <summary>
        /// Reads the stored commission settings of one reservation row. If the row is missing, or a
        /// column is NULL, the matching field keeps its default of false or zero.
        /// </summary>
        public static CommDetails GetCommDetails(int pRow_ReservationID)
        {
            SqlDataReader myReader;
            SqlConnection conn = SdlDB.newConnection();
            CommDetails com = new CommDetails();
            try
            {
                // Defaults are set before the query so that a missing row still returns a fully
                // initialised CommDetails.
                com.CommissionDeducted = false;
                com.CommissionPerc = 0;
                com.CommissionAmount = 0;
                conn.Open();
                String mySQL = "SELECT CommissionDeducted,CommissionPerc,CommissionAmount FROM SdReservations (NOLOCK) WHERE Row_ReservationID=" + pRow_ReservationID.ToString();

                SqlCommand myComm = new SqlCommand(mySQL, conn);
                myReader = myComm.ExecuteReader();
                if (myReader.Read())
                {
                    com.CommissionDeducted = ((!myReader.IsDBNull(0)) && myReader.GetBoolean(0));
                    // GetFloat reads the percentage as a single-precision value, so the column has
                    // to be of SQL real type for this read to succeed.
                    com.CommissionPerc = myReader.IsDBNull(1) ? 0 : myReader.GetFloat(1);
                    com.CommissionAmount = myReader.IsDBNull(2) ? 0 : myReader.GetDecimal(2);
                }
                myReader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                // The venue is logged as -1 because this method only receives a row id.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not load commission details...", e);
            }
            return com;
        }

        /// <summary>
        /// Works out the commission for this reservation from where it came from and stores it in
        /// mCommissionPerc, mCommissionAmount and mCommissionDeducted. Own-website bookings use the
        /// account, the multi-venue channel row or the venue-channel row. Other bookings use the
        /// account and rate-name link that matches the booker's company name.
        /// </summary>
        private void setCommDetails()
        {
            String mySQL;
            SqlDataReader myReader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // Resetting first means that when no settings row is found, the reservation ends
                // up with no commission and nothing deducted.
                mCommissionAmount = 0;
                mCommissionPerc = 0;
                mCommissionDeducted = false;
                conn.Open();
                if (mFromOwnWebsite)
                {
                    if (mAccountID > 0)
                    {
                        // With an account, only the account's default percentage applies, the flat
                        // amount stays 0 and nothing is marked as deducted.
                        mySQL = "SELECT DefaultCommissionPercentage FROM SdAccounts a (NOLOCK) WHERE a.Row_AccountID = " + mAccountID;
                        SqlCommand myCommc = new SqlCommand(mySQL, conn);
                        myReader = myCommc.ExecuteReader();
                        if (myReader.Read())
                        {
                            mCommissionAmount = 0;
                            mCommissionPerc = myReader.IsDBNull(0) ? 0 : myReader.GetFloat(0);
                            mCommissionDeducted = false;
                        }
                        myReader.Close();
                    }
                    else if (SdlChannels.ShowMultipleVenues(mChannelID))
                    {
                        // For a channel that shows multiple venues, the channel-wide figures
                        // apply. The flat amount is used only when the percentage is zero: a
                        // percentage of 0 with an amount of 12.50 gives an amount of 12.50, while
                        // a percentage of 10 leaves the amount at 0.
                        mySQL = "SELECT LordaliaCommPerc,LordaliaCommAmount,CommissionDeducted FROM SdChannels (NOLOCK) WHERE ChannelID=" + mChannelID;
                        SqlCommand myComm = new SqlCommand(mySQL, conn);
                        myReader = myComm.ExecuteReader();
                        if (myReader.Read())
                        {
                            mCommissionPerc = myReader.IsDBNull(0) ? 0 : myReader.GetFloat(0);
                            mCommissionAmount = 0;
                            if (mCommissionPerc == 0)
                                mCommissionAmount = myReader.IsDBNull(1) ? 0 : myReader.GetDecimal(1);
                            mCommissionDeducted = (!myReader.IsDBNull(2) && myReader.GetBoolean(2));
                        }
                        myReader.Close();
                    }
                    else
                    {
                        // Otherwise the settings for this venue and channel pair apply, with the
                        // same rule that the flat amount is used only when the percentage is zero.
                        mySQL = "SELECT CommissionPerc,CommAmount FROM SdVenueChannels (NOLOCK) WHERE VenueID = " + mVenueID + " AND ChannelID = " + mChannelID;

                        SqlCommand myComm = new SqlCommand(mySQL, conn);
                        myReader = myComm.ExecuteReader();
                        if (myReader.Read())
                        {
                            mCommissionPerc = myReader.IsDBNull(0) ? 0 : myReader.GetFloat(0);
                            mCommissionAmount = 0;
                            if (mCommissionPerc == 0)
                                mCommissionAmount = myReader.IsDBNull(1) ? 0 : myReader.GetDecimal(1);
                            // Here commission counts as deducted only when the venue's VCS
                            // terminal is one of the two SdlDB terminal values and mDepositTotal
                            // is non-zero; any other terminal leaves it false.
                            String VCSTerminal = SdlVenues.GetVCSTerminal(mVenueID, mChannelID);
                            if (VCSTerminal == SdlDB.VCSLordaliaTerminal || VCSTerminal == SdlDB.VCSLordaliaActivityTerminal)
                            {
                                if (!SdlDB.IsZero(mDepositTotal))
                                {
                                    mCommissionDeducted = true;
                                }
                                else
                                {
                                    mCommissionDeducted = false;
                                }
                            }
                            else
                                mCommissionDeducted = false;
                        }
                        myReader.Close();
                    }
                }
                else
                {
                    // Bookings not from the own website take their percentage from
                    // SxAccountRateNames and their deducted flag from the linked account's
                    // DeductFromDeposit.
                    bool bool_IsOnlineChannel = SdlDB.IsOnlineChannel(mChannelID);
                    bool IsLite = SdlChannels.IsLiteChannel(mChannelID);
                    mySQL = "SELECT sx.CommPerc,(SELECT a.DeductFromDeposit FROM SdAccounts a (NOLOCK) WHERE a.Row_AccountID = sx.Row_AccountID) FROM SxAccountRateNames AS sx (NOLOCK) WHERE sx.VenueID = " + mVenueID;
                    // Online channels match account rate names across all channels of the venue,
                    // so the channel filter is added only for other channels.
                    if (!bool_IsOnlineChannel)
                        mySQL += " AND sx.ChannelID = " + mChannelID;
                    // The account is found by CompanyName equal to mBookedByName, which is passed
                    // as a parameter, and TOP 1 takes one match. For lite or online channels the
                    // account is looked up within the venue; otherwise it is looked up within the
                    // channel.
                    mySQL += " AND sx.Row_AccountID = (SELECT TOP 1 a.Row_AccountID FROM SdAccounts AS a (NOLOCK) WHERE a.CompanyName=@CompanyName"
                        + " AND " + ((IsLite || bool_IsOnlineChannel) ? "a.VenueID=" + mVenueID : "a.ChannelID=" + mChannelID) + ")";
                    // With a rate name, the matching SdRateNames row must belong to the venue. For
                    // channels that are not online, the rate must also be linked to the channel in
                    // SxChannelRates or be owned by it. Without a rate name the filter asks for
                    // Row_RateNameID -1.
                    if (mRateNameID > 0)
                    {
                        mySQL += " AND sx.Row_RateNameID = (SELECT r.Row_RateNameID FROM SdRateNames AS r (NOLOCK) WHERE r.RateNameID="
                            + mRateNameID + " AND r.VenueID=" + mVenueID + (bool_IsOnlineChannel ? "" : " AND ((r.RateNameID IN (SELECT RateNameID FROM SxChannelRates X (NOLOCK) WHERE X.ChannelID="
                            + mChannelID + ")) OR (r.ChannelID=" + mChannelID + "))") + " )";
                    }
                    else mySQL += " AND sx.Row_RateNameID=-1";

                    SqlCommand myComm = new SqlCommand(mySQL, conn);
                    myComm.Parameters.AddWithValue("@CompanyName", mBookedByName ?? "");
                    myReader = myComm.ExecuteReader();
                    if (myReader.Read())
                    {
                        mCommissionAmount = 0;
                        // CommPerc is read as a double and narrowed to float, while the other
                        // branches read their percentages with GetFloat.
                        mCommissionPerc = myReader.IsDBNull(0) ? 0 : (float)myReader.GetDouble(0);
                        mCommissionDeducted = !myReader.IsDBNull(1) && myReader.GetBoolean(1);
                        // Channel 84 always counts as deducted whatever the account flag says;
                        // getActiveRooms uses the same channel id for its BookingCom and
                        // BookingSuite cases.
                        if (mChannelID == 84)
                            mCommissionDeducted = true;
                    }
                    myReader.Close();
                }
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load commission details...", e);
            }
        }

        /// <summary>
        /// Same as getBookingSuiteReservations with the pending-upload filter switched on.
        /// </summary>
        public static List<SdlReservation> GetBookingSuiteReservations(int pVenueID, List<int> pProductTypeIDs)
        {
            return getBookingSuiteReservations(pVenueID, pProductTypeIDs, true);
        }

        /// <summary>
        /// Returns an empty list without querying reservations when the venue has no active rooms
        /// for this sync type. Otherwise it passes the room list to the four-argument overload with
        /// true.
        /// </summary>
        public static List<availStruct> getReservations2(int pVenueID, SyncType pSyncType)
        {
            List<int> activeRooms = getActiveRooms(pVenueID, pSyncType);
            if (activeRooms == null || activeRooms.Count <= 0)
                return new List<availStruct>();
            return getReservations2(pVenueID, true, pSyncType, activeRooms);
        }

        /// <summary>
        /// Loads the venue's reservations, limited to rooms of the given product types and
        /// optionally to those pending upload, as lightly filled SdlReservation objects. A venue id
        /// of zero or below returns an empty list without a query.
        /// </summary>
        public static List<SdlReservation> getBookingSuiteReservations(int pVenueID, List<int> pProductTypeIDs, bool pCheckWebUpdated)
        {
            String mySQL;
            SqlDataReader myReader;
            SdlReservation myRes = new SdlReservation();
            List<SdlReservation> myResList = new List<SdlReservation>();
            if (pVenueID <= 0) return myResList;
            try
            {
                mySQL = "SELECT ";
                mySQL += " Row_ReservationID,ReservationID,VenueID,ReservationStatusID,";
                mySQL += " ProductID,ChannelID,GroupFolio,Adults,Child1,Child2,Child3,";
                // The product type comes from a correlated subquery on SdRooms, so a reservation
                // whose product has no room row reads as NULL here and then goes through
                // SdlDB.SQLGetId.
                mySQL += " SourceCode,MarketCode,(SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID + " AND SdRooms.ProductID=SdReservations.ProductID),";
                mySQL += " DateCreated,IsActive,NoShow,Referral,RateNameID,UploadedBookingCom,BookingComMarketCode,";
                mySQL += " DateArrival,DateDeparture ";
                mySQL += " FROM SdReservations (NOLOCK) WHERE VenueID=" + pVenueID + "";
                if (pCheckWebUpdated)
                {
                    // A row is pending when it was never uploaded and is active and not a no-show,
                    // when it is stamped with the SQL minimum date bound below, or when it was
                    // saved after its last upload. Rows stamped by SetUploadedBookingCom therefore
                    // come back only after a later save.
                    mySQL += " AND ((UploadedBookingCom IS NULL AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") OR UploadedBookingCom=@UploadedBookingCom OR UploadedBookingCom < LastSaved)";
                }
                mySQL += " AND ProductID IN (SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID;
                // A null or empty list adds no product type filter, so every room product of the
                // venue qualifies.
                if (pProductTypeIDs != null && pProductTypeIDs.Count > 0)
                {
                    mySQL += " AND ProductTypeID IN ( ";
                    for (int i = 0; i < pProductTypeIDs.Count; i++)
                    {
                        if (i > 0)
                            mySQL += " , ";
                        mySQL += pProductTypeIDs[i];
                    }
                    mySQL += " )";
                }

                // Status 5 rows and rows without a ReservationID, such as those cleared by
                // ResetWebUpdated, are always left out whatever the filter flag.
                mySQL += ") AND ReservationStatusID <> " + 5 + " AND ReservationID IS NOT NULL";

                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand myComm = new SqlCommand(mySQL, conn))
                    {
                        // Binding SqlDateTime.MinValue lets rows stamped with the SQL minimum date
                        // count as pending.
                        myComm.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = SqlDateTime.MinValue;
                        conn.Open();
                        using (myReader = myComm.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                // A new object is made for each row because the list keeps a
                                // reference to every one added.
                                myRes = new SdlReservation();
                                myRes.Row_ReservationID = SdlDB.SQLGetId(myReader, 0);
                                myRes.ReservationID = SdlDB.SQLGetId(myReader, 1);
                                myRes.VenueID = SdlDB.SQLGetId(myReader, 2);
                                myRes.ReservationStatusID = SdlDB.SQLGetId(myReader, 3);
                                myRes.ProductID = SdlDB.SQLGetId(myReader, 4);
                                myRes.ChannelID = SdlDB.SQLGetId(myReader, 5);
                                myRes.GroupFolio = SdlDB.SQLGetId(myReader, 6);
                                myRes.Adults = myReader.IsDBNull(7) ? (short)0 : myReader.GetInt16(7);
                                myRes.Child1 = myReader.IsDBNull(8) ? (short)0 : myReader.GetInt16(8);
                                myRes.Child2 = myReader.IsDBNull(9) ? (short)0 : myReader.GetInt16(9);
                                myRes.Child3 = myReader.IsDBNull(10) ? (short)0 : myReader.GetInt16(10);
                                myRes.SourceCode = myReader.IsDBNull(11) ? "" : myReader.GetString(11);
                                myRes.MarketCode = myReader.IsDBNull(12) ? "" : myReader.GetString(12);
                                myRes.ProductTypeID = SdlDB.SQLGetId(myReader, 13);
                                // A NULL creation date falls back to the current time, and the
                                // same happens for arrival and departure further down; a NULL
                                // IsActive reads as true.
                                myRes.CreatedOn = myReader.IsDBNull(14) ? DateTime.Now : myReader.GetDateTime(14);
                                myRes.IsActive = myReader.IsDBNull(15) ? true : myReader.GetBoolean(15);
                                myRes.NoShow = myReader.IsDBNull(16) ? false : myReader.GetBoolean(16);
                                myRes.Referral = myReader.IsDBNull(17) ? "" : myReader.GetString(17);
                                myRes.RateNameID = SdlDB.SQLGetId(myReader, 18);
                                myRes.UploadedBookingCom = (myReader.IsDBNull(19) ? DateTime.MinValue : myReader.GetDateTime(19));
                                myRes.BookingComMarketCode = (myReader.IsDBNull(20) ? "" : myReader.GetString(20));
                                //0 date adds an hour - protection agains SQLMinDate
                                if (myRes.UploadedBookingCom != DateTime.MinValue)
                                {
                                    try
                                    {
                                        // The SQL minimum date is turned into a DateTime by
                                        // parsing its string form. A stored minimum then becomes
                                        // DateTime.MinValue, the same as NULL, and a parse failure
                                        // is ignored and leaves the value unchanged.
                                        DateTime sDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                                        if (myRes.UploadedBookingCom == sDate)
                                            myRes.UploadedBookingCom = DateTime.MinValue;
                                    }
                                    catch
                                    {
                                    }
                                }
                                myRes.DateArrival = (myReader.IsDBNull(21) ? DateTime.Now : myReader.GetDateTime(21));
                                myRes.DateDeparture = (myReader.IsDBNull(22) ? DateTime.Now : myReader.GetDateTime(22));
                                myResList.Add(myRes);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get reservations", e);
            }
            return myResList;
        }

        /// <summary>
        /// Stamps the listed reservation rows with the current time as their upload time and
        /// returns true if any row changed. pVenue is used only for its VenueID when logging an
        /// error.
        /// </summary>
        public static bool SetUploadedBookingCom(List<int> pResers, SdlVenues.APIVenue pVenue)
        {
            String mySQL;
            bool bool_return = false;
            try
            {
                // The ids are joined into the IN list, so ids 3 and 9 give "IN (3 , 9 )".
                mySQL = "UPDATE SdReservations SET UploadedBookingCom = @UploadedBookingCom WHERE Row_ReservationID in (";
                for (int i = 0; i < pResers.Count; i++)
                {
                    if (i > 0)
                        mySQL += " , ";
                    mySQL += pResers[i];

                }
                mySQL += " )";
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand myComm = new SqlCommand(mySQL, conn))
                    {
                        // The stamp is local server time, and getBookingSuiteReservations compares
                        // it against LastSaved to decide whether a row is pending again.
                        myComm.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = DateTime.Now;

                        bool_return = (myComm.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenue.VenueID, SdlDB.LogType.System);
                throw new Exception("Could not update reservation", ex);
            }
            return bool_return;
        }

        /// <summary>
        /// Returns the venue's room product ids that can be synced for pSyncType. Each sync type
        /// chooses a channel id and, for all but BookingSuite, requires its own room and hotel code
        /// columns on the room type. Any other sync type returns an empty list without a query.
        /// </summary>
        public static List<int> getActiveRooms(int pVenueID, SyncType pSyncType)
        {
            String mySQL;
            List<int> pList = new List<int>();
            int channelID = -1;

            try
            {
                mySQL = "SELECT SdRooms.ProductID from SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID;
                // For sync types other than BookingSuite, a room qualifies if SxChannelRooms maps
                // it to the channel, or if the venue has no SxChannelRooms rows for that channel
                // at all, which makes every room qualify. The subquery on SdRoomTypes opened here
                // is closed by the string each switch case adds.
                if (pSyncType != SdlReservation.SyncType.BookingSuite)
                    mySQL += " AND ((SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=@ChannelID)) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= @ChannelID) <= 0)) AND SdRooms.ProductTypeID in (SELECT SdRoomTypes.ProductTypeID from SdRoomTypes (NOLOCK) WHERE SdRoomTypes.VenueID=" + pVenueID.ToString();

                switch (pSyncType)
                {
                    case SyncType.In1:
                        // A code counts as set only if it is not NULL, not empty and not "?", and
                        // the room code and hotel code must both be set; the cases below use the
                        // same pattern on their own columns.
                        mySQL += " AND SdRoomTypes.In1RoomCode is not null AND SdRoomTypes.In1RoomCode <> '' AND SdRoomTypes.In1RoomCode <> '?' AND SdRoomTypes.In1HotelCode is not null AND SdRoomTypes.In1HotelCode <> '' AND SdRoomTypes.In1HotelCode <> '?')";
                        channelID = 11;
                        break;
                    case SyncType.eRes:
                        mySQL += " AND SdRoomTypes.eResRoomCode is not null AND SdRoomTypes.eResRoomCode <> '' AND SdRoomTypes.eResRoomCode <> '?' AND SdRoomTypes.eResHotelCode is not null AND SdRoomTypes.eResHotelCode <> '' AND SdRoomTypes.eResHotelCode <> '?')";
                        channelID = 12;
                        break;
                    case SyncType.Agoda:
                        mySQL += " AND SdRoomTypes.AgodaRoomCode is not null AND SdRoomTypes.AgodaRoomCode <> '' AND SdRoomTypes.AgodaRoomCode <> '?' AND SdRoomTypes.AgodaHotelCode is not null AND SdRoomTypes.AgodaHotelCode <> '' AND SdRoomTypes.AgodaHotelCode <> '?')";
                        channelID = 293;
                        break;
                    case SyncType.Staah:
                        mySQL += " AND SdRoomTypes.StaahRoomCode is not null AND SdRoomTypes.StaahRoomCode <> '' AND SdRoomTypes.StaahRoomCode <> '?' AND SdRoomTypes.StaahHotelCode is not null AND SdRoomTypes.StaahHotelCode <> '' AND SdRoomTypes.StaahHotelCode <> '?')";
                        channelID = 42;
                        break;
                    case SyncType.SiteMinder:
                        mySQL += " AND SdRoomTypes.SiteMinderRoomCode is not null AND SdRoomTypes.SiteMinderRoomCode <> '' AND SdRoomTypes.SiteMinderRoomCode <> '?' AND SdRoomTypes.SiteMinderHotelCode is not null AND SdRoomTypes.SiteMinderHotelCode <> '' AND SdRoomTypes.SiteMinderHotelCode <> '?')";
                        channelID = 52;
                        break;
                    case SyncType.BookingCom:
                        mySQL += " AND SdRoomTypes.BookingComRoomCode is not null AND SdRoomTypes.BookingComRoomCode <> '' AND SdRoomTypes.BookingComRoomCode <> '?' AND SdRoomTypes.BookingComHotelCode is not null AND SdRoomTypes.BookingComHotelCode <> '' AND SdRoomTypes.BookingComHotelCode <> '?')";
                        channelID = 84;
                        break;
                    // BookingSuite adds no code filter, so every room of the venue is returned;
                    // the channel id is set only so that the check below lets the query run.
                    case SyncType.BookingSuite:
                        channelID = 84;
                        break;
                    case SyncType.NBridge:
                        mySQL += " AND SdRoomTypes.NBridgeRoomCode is not null AND SdRoomTypes.NBridgeRoomCode <> '' AND SdRoomTypes.NBridgeRoomCode <> '?' AND SdRoomTypes.NBridgeHotelCode is not null AND SdRoomTypes.NBridgeHotelCode <> '' AND SdRoomTypes.NBridgeHotelCode <> '?')";
                        channelID = 156;
                        break;
                    case SyncType.Expedia:
                        mySQL += " AND SdRoomTypes.ExpediaRoomCode is not null AND SdRoomTypes.ExpediaRoomCode <> '' AND SdRoomTypes.ExpediaRoomCode <> '?' AND SdRoomTypes.ExpediaHotelCode is not null AND SdRoomTypes.ExpediaHotelCode <> '' AND SdRoomTypes.ExpediaHotelCode <> '?')";
                        channelID = 157;
                        break;
                    case SyncType.TripAdvisor:
                         mySQL += " AND SdRoomTypes.TripAdvisorRoomCode is not null AND SdRoomTypes.TripAdvisorRoomCode <> '' AND SdRoomTypes.TripAdvisorRoomCode <> '?' AND SdRoomTypes.TripAdvisorHotelCode is not null AND SdRoomTypes.TripAdvisorHotelCode <> '' AND SdRoomTypes.TripAdvisorHotelCode <> '?')";
                         channelID = 494;
                         break;
                     case SyncType.Sabre:
                         mySQL += " AND SdRoomTypes.SabreRoomCode is not null AND SdRoomTypes.SabreRoomCode <> '' AND SdRoomTypes.SabreRoomCode <> '?' AND SdRoomTypes.SabreHotelCode is not null AND SdRoomTypes.SabreHotelCode <> '' AND SdRoomTypes.SabreHotelCode <> '?')";
                         channelID = 493;
                         break;
                     case SyncType.MyAllocator:
                         mySQL += " AND SdRoomTypes.MyAllocatorRoomCode is not null AND SdRoomTypes.MyAllocatorRoomCode <> '' AND SdRoomTypes.MyAllocatorRoomCode <> '?' AND SdRoomTypes.MyAllocatorHotelCode is not null AND SdRoomTypes.MyAllocatorHotelCode <> '' AND SdRoomTypes.MyAllocatorHotelCode <> '?')";
                         channelID = 492;
                         break;
                     case SyncType.HostelWorld:
                        mySQL += " AND SdRoomTypes.HostelWorldRoomCode is not null AND SdRoomTypes.HostelWorldRoomCode <> '' AND SdRoomTypes.HostelWorldRoomCode <> '?' AND SdRoomTypes.HostelWorldHotelCode is not null AND SdRoomTypes.HostelWorldHotelCode <> '' AND SdRoomTypes.HostelWorldHotelCode <> '?')";
                        channelID = 512;
                        break;
                    default:
                        break;
                }
                // channelID keeps its -1 only in the default case, which ends here with an empty
                // list.
                if (channelID <= 0)
                    return pList;
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand myComm = new SqlCommand(mySQL, conn))
                    {
                        // The channel id is bound as the @ChannelID parameter, which is used twice
                        // in the filter added for non-BookingSuite sync types.
                        myComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = channelID;

                        using (SqlDataReader myReader = myComm.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                int pID = SdlDB.SQLGetId(myReader, 0);
                                // Ids of zero or below from SdlDB.SQLGetId are dropped, so the
                                // list holds only positive product ids.
                                if (pID > 0)
                                    pList.Add(pID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Active Rooms", ex);
            }
            return pList;
        }
    }
}
