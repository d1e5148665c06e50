/*
 * Maps rows of the SdRooms table to SdlRoom objects and offers static queries over a venue's
 * rooms, optionally narrowed to one channel through SxChannelRooms. Every database method opens
 * its own connection from SdlDB.newConnection, closes it on success and again in its catch block,
 * logs the failure through SdlDB.WriteLog with the venue ID and rethrows it wrapped in a new
 * Exception. Instances are filled by load or LoadAll and written back by save, which picks between
 * insert and update from the RoomID and from an existing matching row. UpdateRooms builds on save
 * and SdlRoomType to add rooms until a venue reaches a target count. LoadAll, getFirstAvailRoom,
 * getProductID and RoomActive share one channel rule: a channel with no SxChannelRooms rows for
 * the venue sees every room, otherwise only the linked products.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;
 
namespace LANREVO
{
    /// <summary>
    /// One SdRooms row, and the state that save writes back. Marked Serializable so instances,
    /// including their private fields, can be serialized.
    /// </summary>
    [Serializable]
    public class SdlRoom
    {
        /// <summary>
        /// The numeric values are set explicitly, so they stay the same when stored or passed
        /// around as integers.
        /// </summary>
        public enum RoomFilter
        { 
            All = 0,
            CRS = 1,
            Website = 2,
            Integrator = 3
        }

        #region private fields

        /// <summary>
        /// -1 marks a room not yet stored. save treats any value of 0 or less as needing a lookup
        /// or an insert.
        /// </summary>
        int mRoomID = -1;
        int mProductID = -1;
        int mProductTypeID = -1;
        /// <summary>
        /// First sort key in LoadAll, ahead of ProductTypeID and ProductName.
        /// </summary>
        int mDispSequence = 0;
        int mVenueID = -1;
        string mProductName = "";
        bool mShowCRS = true;
        bool mShowWebsite = true;
        bool mShowIntegrator = true;
        string mDescription = "";
        /// <summary>
        /// New rooms start out excluded from surveys unless this is cleared before save.
        /// </summary>
        bool mExcludeFromSurveys = true;

        #endregion

        #region public properties

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public bool ShowCRS
        {
            get { return mShowCRS; }
            set { mShowCRS = value; }
        }

        public bool ShowWebsite
        {
            get { return mShowWebsite; }
            set { mShowWebsite = value; }
        }

        public bool ShowIntegrator
        {
            get { return mShowIntegrator; }
            set { mShowIntegrator = value; }
        }

        public int RoomID
        {
            get { return mRoomID; }
            set { mRoomID = value; }
        }

        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }

        public int DispSequence
        {
            get { return mDispSequence; }
            set { mDispSequence = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public string ProductName
        {
            get { return mProductName; }
            set { mProductName = value; }
        }

        public bool ExcludeFromSurveys
        {
            get { return mExcludeFromSurveys; }
            set { mExcludeFromSurveys = value; }
        }

        /// <summary>
        /// Filled only by LoadAll, from the type name of the room's ProductTypeId. load and initNew
        /// leave it alone, and save does not write it.
        /// </summary>
        public string AllocatedTo { get; set; }

        #endregion

        #region public methods

        public SdlRoom()
        {
            initNew();
    	}

        /// <summary>
        /// Puts back the same defaults as the field initializers. load calls it first, so a missing
        /// row leaves defaults rather than values from an earlier room. AllocatedTo is not reset.
        /// </summary>
        private void initNew()
        {
            mRoomID = -1;
            mProductID = -1;
            mProductTypeID = -1;
            mDispSequence = 0;
            mVenueID = -1;
            mProductName = "";
            mShowCRS = true;
            mShowWebsite = true;
            mShowIntegrator = true;
            mDescription = "";
            mExcludeFromSurveys = true;
        }

        /// <summary>
        /// Returns false without touching the database for an ID of 0 or less. It returns true only
        /// when a row was read, and false with default values when no row matches.
        /// </summary>
        public bool load(int roomID)
        {
            initNew();
            if (roomID <= 0) return false;
            bool loaded = false;

            SqlDataReader sqlRead;
            SqlConnection SQLcon = SdlDB.newConnection();
            // The column order here fixes the ordinals 0 to 10 read below, so a column added or
            // moved must be matched there.
            String ss = "SELECT RoomID,ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys FROM SdRooms (NOLOCK) WHERE RoomID=" + roomID.ToString();
            try
            {
                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                SQLcon.Open();
                sqlRead = cmd.ExecuteReader();

                if (sqlRead.Read())
                {
                    loaded = true;

                    mRoomID = SdlDB.SQLGetId(sqlRead, 0);
                    mProductID = SdlDB.SQLGetId(sqlRead, 1);
                    mProductTypeID = SdlDB.SQLGetId(sqlRead, 2);
                    mDispSequence = SdlDB.SQLGetId(sqlRead, 3);
                    mVenueID = SdlDB.SQLGetId(sqlRead, 4);
                    mProductName = sqlRead.IsDBNull(5) ? "" : sqlRead.GetString(5);
                    mShowCRS = sqlRead.GetBoolean(6);
                    mShowWebsite = sqlRead.GetBoolean(7);
                    mShowIntegrator = sqlRead.GetBoolean(8);
                    mDescription = sqlRead.IsDBNull(9) ? "" : sqlRead.GetString(9);
                    mExcludeFromSurveys = sqlRead.GetBoolean(10);
                }
                sqlRead.Close();

                SQLcon.Close();

            }
            catch (Exception ex)
            {
                SQLcon.Close();

                // mVenueID is still -1 here if the failure happened before a row was read, because
                // initNew ran first.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Error in Rooms table, could not load Room (" + roomID.ToString() + ")'s details...", ex);
            }
            return loaded;
        }

        /// <summary>
        /// Returns true after a successful insert or update. Every failure is logged and thrown, so
        /// false is never returned.
        /// </summary>
        public bool save()
        {
            string ss;
            SqlCommand cmd;
            SqlConnection SQLcon = SdlDB.newConnection();
            Boolean insert = false;
            try
            {
                // A room without an ID is first matched against an existing row by ProductID,
                // ProductTypeID and VenueID, so it does not create a duplicate. For example, a new
                // room with product 5, type 2 and venue 1 picks up RoomID 40 if that row exists,
                // and is then updated.
                if (mRoomID <= 0) mRoomID = getRoomID();
                else
                {
                    // A positive ID with no row behind it is reset to -1, so the room is inserted
                    // with a new identity rather than updating nothing. The count runs on a
                    // separate connection.
                    int cnt = SdlDB.countRows("SdRooms", " WHERE RoomID=" + mRoomID, SdlDB.newConnection());
                    if (cnt <= 0) mRoomID = -1;
                }

                if (mRoomID <= 0)
                {
                    insert = true;
                    // OUTPUT inserted.RoomID returns the new identity as a one-row result, which
                    // ExecuteScalar reads below.
                    ss = "INSERT INTO SdRooms (ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys";
                    ss += " ) OUTPUT inserted.RoomID VALUES (@ProductID,@ProductTypeID,@DispSequence,@VenueID,@ProductName,@ShowCRS,@ShowWebsite,@ShowIntegrator,@Description,@ExcludeFromSurveys)";
                }
                else
                {
                    ss = "UPDATE SdRooms SET ProductID=@ProductID,ProductTypeID=@ProductTypeID,DispSequence=@DispSequence,VenueID=@VenueID,ProductName=@ProductName,ShowCRS=@ShowCRS,ShowWebsite=@ShowWebsite,ShowIntegrator=@ShowIntegrator,Description=@Description,ExcludeFromSurveys=@ExcludeFromSurveys";
                    ss += " WHERE RoomID=@RoomID";
                }
                SQLcon.Open();
                cmd = new SqlCommand(ss, SQLcon);

                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductID);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                cmd.Parameters.Add("@DispSequence", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mDispSequence);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@ProductName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductName, false);
                cmd.Parameters.Add("@ShowCRS", SqlDbType.Bit).Value = mShowCRS;
                cmd.Parameters.Add("@ShowWebsite", SqlDbType.Bit).Value = mShowWebsite;
                cmd.Parameters.Add("@ShowIntegrator", SqlDbType.Bit).Value = mShowIntegrator;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDescription, false);
                cmd.Parameters.Add("@ExcludeFromSurveys", SqlDbType.Bit).Value = mExcludeFromSurveys;

                // Added in both cases. The INSERT text never refers to it.
                cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomID);

                // The cast needs the RoomID column to come back as an int. After an insert, the
                // object holds the new key.
                if (insert) mRoomID = (int)cmd.ExecuteScalar();
                else cmd.ExecuteNonQuery();

                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);

                throw new Exception("Error saving SdlRoom ID " + mRoomID.ToString(), ex);
            }
            return true;
        }

        /// <summary>
        /// Returns the RoomID of the first row matching this object's ProductID, ProductTypeID and
        /// VenueID, or -1 if none matches. With several matches, the row taken is whichever the
        /// server returns first.
        /// </summary>
        private int getRoomID()
        {
            int roomID = -1;
            String ss;
            SqlDataReader sqlRead;
            SqlConnection SQLcon = SdlDB.newConnection();
            try
            {
                SQLcon.Open();
                ss = "SELECT RoomID FROM SdRooms (NOLOCK) WHERE ProductID=" + mProductID + " AND ProductTypeID=" + mProductTypeID + " AND VenueID=" + mVenueID;
                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                sqlRead = cmd.ExecuteReader();

                if (sqlRead.Read())
                {
                    roomID = SdlDB.SQLGetId(sqlRead, 0);
                }
                sqlRead.Close();

                SQLcon.Close();

            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRooms : Error in Rooms table, could not load Room (" + mRoomID.ToString() + ")'s details...", ex);
            }
            return roomID;
        }

        /// <summary>
        /// Needs both IDs to be positive, and removes a room only where it belongs to the given
        /// venue. Returns true even when no row matched.
        /// </summary>
        public static bool delete(int pRoomID, int pVenueID)
        {
            SqlConnection SQLcon = SdlDB.newConnection();
            try
            {
                // Returns before the connection is opened, so the catch block is not involved.
                if (pRoomID <= 0 || pVenueID <= 0) return false;

                string ss = "DELETE FROM SdRooms WHERE RoomID = " + pRoomID + " AND VenueID = " + pVenueID;
                SQLcon.Open();

                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                cmd.ExecuteNonQuery();

                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("Error deleting Room \n", ex);
            }
            return true;
        }

        /// <summary>
        /// Removes every SdRooms row of the venue. Channel links in SxChannelRooms are left as they
        /// are.
        /// </summary>
        public static bool deletaAll(int pVenueID)
        {
            SqlConnection SQLcon = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0) return false;

                string ss = "DELETE FROM SdRooms WHERE VenueID = " + pVenueID;
                SQLcon.Open();

                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                cmd.ExecuteNonQuery();

                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("Error deleting Rooms \n", ex);
            }
            return true;
        }

        /// <summary>
        /// Builds one SdlRoom per SdRooms row of the venue, ordered by DispSequence, ProductTypeID
        /// and ProductName. pChannelID narrows the list, and pCheckOldData allows one unfiltered
        /// retry when the channel-filtered result is empty.
        /// </summary>
        public static SdlRoom[] LoadAll(int pVenueID, int pChannelID, bool pCheckOldData = true)
        {
            SdlRoom sdlBE = null;
            List<SdlRoom> rooms = new List<SdlRoom>();
            String ss;
            SqlDataReader sqlRead;
            SqlConnection SQLCon = SdlDB.newConnection();
            try
            {
                // The AllocatedTo column is a subquery for the room type's name within the same
                // venue, read as ordinal 11.
                ss = "SELECT RoomID,ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys,(SELECT ProductTypeName FROM SdRoomTypes RT (NOLOCK) WHERE RT.ProductTypeId=SdRooms.ProductTypeId AND VenueId=" + pVenueID + ") AS AllocatedTo FROM SdRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
                // Keeps rooms whose ProductID is linked to the channel, or all rooms when the
                // channel has no links at this venue. For example, if channel 7 links products 3
                // and 4, only those come back; if it links none, every room does.
                if (pChannelID > 0)
                    ss += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ") = 0))";
                ss += " ORDER BY DispSequence,ProductTypeID,ProductName";
                SQLCon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLCon);
                sqlRead = cmd.ExecuteReader();
                while (sqlRead.Read())
                {
                    sdlBE = new SdlRoom();

                    sdlBE.RoomID = SdlDB.SQLGetId(sqlRead, 0);
                    sdlBE.ProductID = SdlDB.SQLGetId(sqlRead, 1);
                    sdlBE.ProductTypeID = SdlDB.SQLGetId(sqlRead, 2);
                    sdlBE.DispSequence = SdlDB.SQLGetId(sqlRead, 3);
                    sdlBE.VenueID = SdlDB.SQLGetId(sqlRead, 4);
                    sdlBE.ProductName = sqlRead.IsDBNull(5) ? "" : sqlRead.GetString(5);
                    sdlBE.ShowCRS = sqlRead.GetBoolean(6);
                    sdlBE.ShowWebsite = sqlRead.GetBoolean(7);
                    sdlBE.ShowIntegrator = sqlRead.GetBoolean(8);
                    sdlBE.Description = sqlRead.IsDBNull(9) ? "" : sqlRead.GetString(9);
                    sdlBE.ExcludeFromSurveys = sqlRead.GetBoolean(10);
                    sdlBE.AllocatedTo = SdlDB.SQLGetString(sqlRead, 11);

                    rooms.Add(sdlBE);
                }
                sqlRead.Close();
                SQLCon.Close();
            }
            catch (Exception ex)
            {
                SQLCon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
            }

            // With a channel given and nothing returned, the list is loaded again with channel -1.
            // That call cannot recurse further, because its channel test fails.
            if (pCheckOldData && rooms.Count <= 0 && pChannelID > 0)
                return LoadAll(pVenueID, -1);

            return rooms.ToArray();
        }

        /// <summary>
        /// Appends pProductID by allocating an array one longer and copying the old items across,
        /// so each call costs O(n). A null array becomes a one-item array. For example, {3, 4} plus
        /// 9 gives {3, 4, 9}.
        /// </summary>
        public static void addProductIDToArray(int pProductID, ref int[] pRoomIDs)
        {
            int[] tempprodids = null;
            if (pRoomIDs == null)
            {
                pRoomIDs = new int[1];
                pRoomIDs[0] = pProductID;
            }
            else
            {
                tempprodids = new int[pRoomIDs.Length + 1];
                for (int i = 0; i < pRoomIDs.Length; i++)
                {
                    tempprodids[i] = pRoomIDs[i];
                }
                tempprodids[pRoomIDs.Length] = pProductID;
            }
            // tempprodids stays null only in the null-input branch, where pRoomIDs was already
            // set.
            if (tempprodids != null) pRoomIDs = tempprodids;
        }

        /// <summary>
        /// Returns the lowest ProductID of the given type at the venue that is not among the
        /// SdReservations rows matching SdlReservation.AvailabilityString. It applies the usual
        /// channel rule and returns -1 when no room qualifies.
        /// </summary>
        public static int getFirstAvailRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture, int pVenueID, int pChannelID)
        {
            int ProductID = -1;
            String ss;
            SqlDataReader sqlRead;
            SqlConnection SQLCon = SdlDB.newConnection();
            try
            {
                ss = "SELECT TOP 1 ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + pVenueID + " AND ProductTypeID=" + pProductTypeID + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations (NOLOCK) WHERE " + SdlReservation.AvailabilityString(pVenueID) + ")";
                // Same channel rule as LoadAll. Here the count test is <= 0, which behaves like =
                // 0 because COUNT is never negative.
                if (pChannelID > 0)
                    ss += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID + " AND ChannelID= " + pChannelID + ") <= 0))";
                ss += " ORDER BY ProductID ASC";
                SQLCon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLCon);
                // Only the date part of the arrival and departure is bound. No other part of the
                // query refers to @StartDate or @EndDate, so any use of them comes from the text
                // that AvailabilityString returns.
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pArrival.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pDeparture.Date;
                sqlRead = cmd.ExecuteReader();
                if (sqlRead.Read())
                {
                    ProductID = SdlDB.SQLGetId(sqlRead, 0);
                }
                sqlRead.Close();
                SQLCon.Close();
            }
            catch (Exception ex)
            {
                SQLCon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            return ProductID;
        }

        /// <summary>
        /// Get the Room/ Product IDs of a venue
        /// </summary>
        public static SdlRoom[] getProductID(int venueID)
        {
            // Stays null when the venue has no rooms, so callers get null rather than an empty
            // array.
            SdlRoom[] sdlr = null;
            List<SdlRoom> rooms = new List<SdlRoom>();
            string strSQL = "SELECT ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + venueID.ToString();
            SqlConnection conn = SdlDB.newConnection();
            SqlCommand cmd = new SqlCommand(strSQL, conn);
            cmd.CommandType = CommandType.Text;
            try
            {
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();              
                while (dr.Read())
                {
                    SdlRoom room = new SdlRoom();
                    // Only ProductID is filled. The other fields keep the defaults from the
                    // constructor.
                    room.ProductID = dr.GetInt32(0);
                    rooms.Add(room);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            if (rooms.Count > 0) sdlr = rooms.ToArray();
            return sdlr;
        }

        /// <summary>
        /// Returns the lowest ProductID of the given type at the venue under the channel rule, or
        /// -1 if there is none. Unlike getFirstAvailRoom, it does not check reservations.
        /// </summary>
        public static int getProductID(int pProductTypeID, int pVenueID, int pChannelID)
        {
            int ProductID = -1;
            String ss;
            SqlDataReader sqlRead;
            SqlConnection SQLCon = SdlDB.newConnection();

            try
            {
                ss = "SELECT TOP 1 ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ProductTypeID = " + pProductTypeID;
                if (pChannelID > 0)
                    ss += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID + " AND ChannelID= " + pChannelID + ") <= 0))";
                ss += " ORDER BY ProductID ASC";
                SQLCon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLCon);
                sqlRead = cmd.ExecuteReader();
                if (sqlRead.Read())
                {
                    ProductID = SdlDB.SQLGetId(sqlRead, 0);
                }
                sqlRead.Close();
                SQLCon.Close();
            }
            catch (Exception ex)
            {
                SQLCon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            return ProductID;
        }

        /// <summary>
        /// Looks up the type of a product within a venue using bound parameters. It returns -1 when
        /// there is no row or the column is NULL.
        /// </summary>
        public static int GetProductTypeID(int pProductID, int pVenueID)
        {
            int productTypeID = -1;
            SqlConnection SQLCon = SdlDB.newConnection();
            SqlCommand cmd = new SqlCommand("Select ProductTypeID From SdRooms (NOLOCK) Where ProductID=@ProductID AND VenueID=@VenueID", SQLCon);
            try
            {
                SQLCon.Open();
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = pProductID;
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                SqlDataReader sqlRead = cmd.ExecuteReader();
                if (sqlRead.Read())
                {
                    productTypeID = sqlRead.IsDBNull(0) ? -1 : sqlRead.GetInt32(0);
                }
                sqlRead.Close();
                SQLCon.Close();

                // The value is returned from inside the try block after the reader and connection
                // are closed.
                return productTypeID;
            }
            catch (Exception ex)
            {
                SQLCon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Error in Rooms table, could not load Product typeID...", ex);
            }
        }

        /// <summary>
        /// Adds rooms until the venue has at least pRooms. It never deletes rooms, so a venue at or
        /// above the target is left unchanged and true is returned. Returns false for non-positive
        /// arguments, or when no room type could be found or created.
        /// </summary>
        public static bool UpdateRooms(int pVenueID, int pRooms)
        {
            if (pVenueID <= 0 || pRooms <= 0) return false;

            SqlConnection SQLCon = SdlDB.newConnection();

            
                // This count runs outside the try block, so its failures reach the caller without
                // being logged here.
                int cnt = SdlDB.countRows("SdRooms","WHERE VenueID=" + pVenueID, SQLCon);

                if (cnt < pRooms)
                {
                    // For example, 3 existing rooms and a target of 5 give 2 rooms to add.
                    int insertCnt = pRooms - cnt;

                    SqlDataReader sqlRead;

                    int roomTypeID = -1;
                    try
                    {
                        SQLCon.Open();
                        // Takes whichever of the venue's room types the server returns first. All
                        // new rooms get that type.
                        SqlCommand cmd = new SqlCommand("SELECT TOP 1 RoomTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID, SQLCon);
                        sqlRead = cmd.ExecuteReader();
                        if (sqlRead.Read())
                        {
                            roomTypeID = SdlDB.SQLGetId(sqlRead, 0);
                        }
                        sqlRead.Close();
                        SQLCon.Close();

                        SdlRoomType roomType = new SdlRoomType();  
                        // A venue with no room type gets a default "Accommodation" type created
                        // and saved first.
                        if (roomTypeID <= 0)
                        { 
                            roomType.VenueID = pVenueID;
                            roomType.ProductTypeName = "Accommodation";
                            roomType.ProductTypeDescription = "Accommodation";
                            roomType.save();
                        }
                        else
                            roomType.load(roomTypeID);
                        // If neither saving nor loading produced a positive ProductTypeID, no
                        // rooms are added.
                        if(roomType.ProductTypeID <= 0) return false;

                        for (int i = 0; i < insertCnt; i++)
                        {
                            SdlRoom sdlroom = new SdlRoom();
                            sdlroom.VenueID = pVenueID;
                            // Each new room takes the next ProductID for the venue from
                            // SdlDB.getNextValue. A non-positive value throws into the catch
                            // below, and rooms already saved in earlier passes stay saved.
                            sdlroom.ProductID = SdlDB.getNextValue(SQLCon, "ProductID", "SdRooms", pVenueID);
                            if (sdlroom.ProductID <= 0) throw new Exception("SdlRoom : Error: Rooms Sequence returned -1");
                            // The room is named after its product number, so ProductID 12 gives
                            // the name "12".
                            sdlroom.mProductName = sdlroom.mProductID.ToString();                            
                            sdlroom.mProductTypeID = roomType.ProductTypeID;
                            // With RoomID still -1, save first looks for a matching row and
                            // otherwise inserts.
                            sdlroom.save();
                        }                        
                        // Runs once, after all new rooms are saved, so the type counts include
                        // them.
                        SdlRoomType.UpdateRoomTypesCount(pVenueID);
                    }
                    catch (Exception ex)
                    {
                        SQLCon.Close();

                        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                        throw new Exception("Error updating rooms SdlRooms venueID " + pVenueID.ToString(), ex);
                    }
                }
                return true;
            
        }

        #endregion

        #region Channel Room methods

        /// <summary>
        /// Links a room to a channel at most once per VenueID, RoomID and ChannelID. It returns
        /// true when the link already exists and false when the venue, channel or room ID is not
        /// positive. pProductID is not range-checked.
        /// </summary>
        public static bool LinkRoomToChannel(int pVenueID, int pChannelID, int pRoomID, int pProductID)
        {
            SqlConnection SQLcon = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0 || pChannelID <= 0 || pRoomID <= 0) return false;

                int cnt = SdlDB.countRows("SxChannelRooms", " WHERE VenueID=" + pVenueID + " AND RoomID=" + pRoomID + " AND ChannelID=" + pChannelID, SdlDB.newConnection());
                if (cnt > 0) return true;

                string ss = "INSERT INTO SxChannelRooms (VenueID,ChannelID,RoomID,ProductID";
                // ExecuteNonQuery does not read the OUTPUT row, so the new LinkID is not passed
                // back.
                ss += " ) OUTPUT inserted.LinkID VALUES (@VenueID,@ChannelID,@RoomID,@ProductID)";
                SQLcon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLcon);

                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomID);
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductID);

                cmd.ExecuteNonQuery();

                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Could not Link Room To Channel...", ex);
            }
            return true;
        }

        /// <summary>
        /// Deletes channel links at one of three scopes, checked in this order: pRemoveAll deletes
        /// every link of the venue, pAllChannelRooms deletes all links of one channel, and
        /// otherwise a single room's link is deleted. Each branch checks only the IDs it uses. For
        /// example, with pAllChannelRooms set, venue 1 and channel 7, all links of channel 7 go and
        /// pRoomID is ignored.
        /// </summary>
        public static bool RemoveWebRoomsFromChannel(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms)
        {
            string ss;
            SqlConnection SQLcon = SdlDB.newConnection();
            try
            {
                if (pRemoveAll)
                { 
                    if (pVenueID <= 0) return false;
                    ss = "DELETE SxChannelRooms WHERE VenueID=" + pVenueID.ToString();
                }
                else if (pAllChannelRooms)
                { 
                    if (pVenueID <= 0 || pChannelID <= 0) return false;
                    ss = "DELETE SxChannelRooms WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                }
                else
                { 
                    if (pVenueID <= 0 || pChannelID <= 0 || pRoomID <= 0) return false;
                    ss = "DELETE SxChannelRooms WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString() + " AND RoomID=" + pRoomID.ToString();
                }
                SQLcon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                cmd.ExecuteNonQuery();

                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Could not Remove Room/s From Web/Channel...", ex);
            }
            return true;
        }

        /// <summary>
        /// Returns the ProductIDs linked to the channel, in no set order. Invalid IDs give an empty
        /// list rather than an error, and a product linked more than once appears more than once.
        /// </summary>
        public static List<int> GetWebRoomProductIdsLinkedToChannel(int pVenueID, int pChannelID)
        {
            SqlDataReader sqlRead;
            SqlConnection SQLcon = SdlDB.newConnection();

            List<int> productIds = new List<int>();
            try
            {
                if (pVenueID <= 0 || pChannelID <= 0) return productIds;

                String ss = "SELECT ProductID FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                SQLcon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                sqlRead = cmd.ExecuteReader();
                int iRoomProductID;
                while (sqlRead.Read())
                {
                    iRoomProductID = SdlDB.SQLGetId(sqlRead, 0);
                    productIds.Add(iRoomProductID);
                }
                sqlRead.Close();
                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Could not get Rooms Linked to Channel...", ex);
            }
            return productIds;
        }

        /// <summary>
        /// Applies the channel rule to one product. A channel with no links at the venue makes
        /// every product active; otherwise the product is active only if a link for it exists.
        /// Non-positive IDs give false.
        /// </summary>
        public static bool RoomActive(int pVenueID, int pChannelID, int pProductID)
        {
            SqlDataReader sqlRead;
            SqlConnection SQLcon = SdlDB.newConnection();

            bool bRoomIDActive = false;
            try
            {
                if (pVenueID <= 0 || pChannelID <= 0 || pProductID <= 0) return false;

                String ss = "SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= " + pChannelID.ToString();
                SQLcon.Open();
                SqlCommand cmd = new SqlCommand(ss, SQLcon);
                sqlRead = cmd.ExecuteReader();
                if (sqlRead.Read())
                {
                    int cnt = SdlDB.SQLGetId(sqlRead, 0);
                    if (cnt <= 0) bRoomIDActive = true;
                }
                // The first reader must be closed before the second command runs on the same
                // connection, since a SqlConnection allows only one open reader unless multiple
                // active result sets are enabled.
                sqlRead.Close();

                // The second query runs only when the channel has links, because an unlinked
                // channel has already made the product active.
                if (!bRoomIDActive)
                {
                    ss = "SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= " + pChannelID.ToString() + " AND ProductID= " + pProductID.ToString();
                    
                    cmd = new SqlCommand(ss, SQLcon);
                    sqlRead = cmd.ExecuteReader();

                    if (sqlRead.Read())
                    {
                        int cnt = SdlDB.SQLGetId(sqlRead, 0);
                        if (cnt > 0) bRoomIDActive = true;
                    }
                    sqlRead.Close();
                }
                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();

                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);

                throw new Exception("SdlRoom : Could not Check if Room is active for Channel", ex);
            }
            return bRoomIDActive;
        }

        #endregion 

    }

}
