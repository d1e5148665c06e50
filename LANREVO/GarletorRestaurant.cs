/*
 * Maps one row of the GarletorRestaurants table, keyed by VenueID, onto an object holding a name,
 * breakfast and dinner flags, opening and closing hours for each weekday, and a list of cuisine
 * entries. load fills the fields from the row for a given venue. save writes the fields back,
 * first looking up any RestaurantID already stored for the venue to choose between INSERT and
 * UPDATE. Both open their own connection through GarletorDB, and both log any failure through
 * GarletorDB.WriteLog before rethrowing it wrapped in a new exception.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using GarletorDB = LANREVO.SdlDB; // GarletorDB is the later name of LANREVO's SdlDB


namespace LANREVO
{
    public class GarletorRestaurant
    {
        #region Memebers

        /// <summary>
        /// Values of zero or below mean no venue: load refuses them as input, and save returns
        /// false without touching the database.
        /// </summary>
        int mVenueID = -1;
        /// <summary>
        /// save casts each entry to string when it joins them, so putting anything else here makes
        /// save throw. load appends to this list rather than replacing it, so loading twice into
        /// one instance keeps the earlier entries as well.
        /// </summary>
        ArrayList mCuisinesProvided = new ArrayList();

        bool mOffersBreakfast = false;
        bool mOffersDinner = false;

        /// <summary>
        /// Zero or below makes save insert a new row. save overwrites this with the RestaurantID
        /// already stored for the venue, when there is one.
        /// </summary>
        int mRestaurantID = -1;
        string mName = "";

        /// <summary>
        /// Hours are opaque strings: load and save pass them through without parsing them or
        /// checking that From comes before To.
        /// </summary>
        string mMonHoursFrom = "";
        string mMonHoursTo = "";
        string mTueHoursFrom = "";
        string mTueHoursTo = "";
        string mWedHoursFrom = "";
        string mWedHoursTo = "";
        string mThurHoursFrom = "";
        string mThurHoursTo = "";
        string mFriHoursFrom = "";
        string mFriHoursTo = "";
        string mSatHoursFrom = "";
        string mSatHoursTo = "";
        string mSunHoursFrom = "";
        string mSunHoursTo = "";
        #endregion

        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
        public ArrayList CuisinesProvided { get { return mCuisinesProvided; } set { mCuisinesProvided = value; } }

        public int RestaurantID { get { return mRestaurantID; } set { mRestaurantID = value; } }
        public string Name { get { return mName; } set { mName = value; } }

        public bool OffersBreakfast { get { return mOffersBreakfast; } set { mOffersBreakfast = value; } }
        public bool OffersDinner { get { return mOffersDinner; } set { mOffersDinner = value; } }

        public string MonHoursFrom { get { return mMonHoursFrom; } set { mMonHoursFrom = value; } }
        public string MonHoursTo { get { return mMonHoursTo; } set { mMonHoursTo = value; } }

        public string TueHoursFrom { get { return mTueHoursFrom; } set { mTueHoursFrom = value; } }
        public string TueHoursTo { get { return mTueHoursTo; } set { mTueHoursTo = value; } }

        public string WedHoursFrom { get { return mWedHoursFrom; } set { mWedHoursFrom = value; } }
        public string WedHoursTo { get { return mWedHoursTo; } set { mWedHoursTo = value; } }

        public string ThurHoursFrom { get { return mThurHoursFrom; } set { mThurHoursFrom = value; } }
        public string ThurHoursTo { get { return mThurHoursTo; } set { mThurHoursTo = value; } }

        public string FriHoursFrom { get { return mFriHoursFrom; } set { mFriHoursFrom = value; } }
        public string FriHoursTo { get { return mFriHoursTo; } set { mFriHoursTo = value; } }

        public string SatHoursFrom { get { return mSatHoursFrom; } set { mSatHoursFrom = value; } }
        public string SatHoursTo { get { return mSatHoursTo; } set { mSatHoursTo = value; } }

        public string SunHoursFrom { get { return mSunHoursFrom; } set { mSunHoursFrom = value; } }
        public string SunHoursTo { get { return mSunHoursTo; } set { mSunHoursTo = value; } }

        #region Constructor

        public GarletorRestaurant() { }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns false for a venue ID of zero or below without querying, and false when no row
        /// matches. Returns true after filling the fields from the first matching row. Any
        /// exception, including a NULL in a column that is read directly, is logged with venue -1
        /// and rethrown wrapped.
        /// </summary>
        public bool load(int pVenueID)
        {
            if (pVenueID <= 0) return false;
            bool rc = false;
            try
            {
                // The column order here fixes the ordinals 0 to 19 used below, so adding or moving
                // a column means renumbering every read. NOLOCK lets the read see uncommitted
                // rows.
                string lSQL = "SELECT VenueID,RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided FROM GarletorRestaurants (NOLOCK) WHERE VenueID=@VenueID";

                using (SqlConnection ASQLConnectionParam = GarletorDB.newConnection())
                {
                    ASQLConnectionParam.Open();
                    using (SqlCommand cmd = new SqlCommand(lSQL, ASQLConnectionParam))
                    {
                        cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
                        using (SqlDataReader DR = cmd.ExecuteReader())
                        {
                            if (DR.Read())
                            {
                                VenueID = GarletorDB.SQLGetId(DR, 0);
                                RestaurantID = GarletorDB.SQLGetId(DR, 1);
                                Name = GarletorDB.SQLGetString(DR, 2);

                                // These two columns are read with GetBoolean rather than a
                                // GarletorDB helper, so a NULL in either one throws and load
                                // fails.
                                OffersBreakfast = DR.GetBoolean(3);
                                OffersDinner = DR.GetBoolean(4);

                                MonHoursFrom = GarletorDB.SQLGetString(DR, 5);
                                MonHoursTo = GarletorDB.SQLGetString(DR, 6);
                                TueHoursFrom = GarletorDB.SQLGetString(DR, 7);
                                TueHoursTo = GarletorDB.SQLGetString(DR, 8);
                                WedHoursFrom = GarletorDB.SQLGetString(DR, 9);
                                WedHoursTo = GarletorDB.SQLGetString(DR, 10);
                                ThurHoursFrom = GarletorDB.SQLGetString(DR, 11);
                                ThurHoursTo = GarletorDB.SQLGetString(DR, 12);
                                FriHoursFrom = GarletorDB.SQLGetString(DR, 13);
                                FriHoursTo = GarletorDB.SQLGetString(DR, 14);
                                SatHoursFrom = GarletorDB.SQLGetString(DR, 15);
                                SatHoursTo = GarletorDB.SQLGetString(DR, 16);
                                SunHoursFrom = GarletorDB.SQLGetString(DR, 17);
                                SunHoursTo = GarletorDB.SQLGetString(DR, 18);

                                string lIds = "";
                                lIds = GarletorDB.SQLGetString(DR, 19);
                                // The stored column is a comma-joined list: "3,7,12" becomes "3",
                                // "7" and "12". An empty string splits into a single empty entry,
                                // not an empty list.
                                mCuisinesProvided.AddRange(lIds.Split(','));

                                rc = true;

                            }
                        }
                    }
                }
            }
            catch (System.Exception e1)
            {
                GarletorDB.WriteLog(e1, -1, GarletorDB.LogType.System);
                // The original exception stays reachable as InnerException.
                throw new System.Exception("GarletorRestaurants : Error in Restaurants table, could not load Restaurant", e1);
            }
            return rc;
        }


        /// <summary>
        /// Returns false without touching the database unless VenueID is positive and Name is
        /// non-empty. Otherwise it returns true only when the INSERT or UPDATE affects at least one
        /// row.
        /// </summary>
        public bool save()
        {
            if (mVenueID <= 0 || string.IsNullOrEmpty(mName)) return false;
            bool rc = false;
            try
            {
                using (SqlConnection ASQLConnectionParam = GarletorDB.newConnection())
                {
                    ASQLConnectionParam.Open();
                    // The stored RestaurantID decides the branch below. The reader is disposed
                    // before the next command runs, because a connection without multiple active
                    // result sets cannot execute a second command while a reader is open.
                    using (SqlCommand CMD = new SqlCommand("SELECT TOP 1 RestaurantID FROM GarletorRestaurants (NOLOCK) WHERE VenueID=@VenueID", ASQLConnectionParam))
                    {
                        CMD.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = mVenueID;
                        using (SqlDataReader DR = CMD.ExecuteReader())
                        {
                            if (DR.Read())
                            {
                                mRestaurantID = GarletorDB.SQLGetId(DR, 0);
                            }
                        }
                    }

                    // If no row exists but RestaurantID was already set to a positive value,
                    // UPDATE is chosen, matches no row, and save returns false.
                    bool lInsert = mRestaurantID <= 0;

                    string lSQL = string.Empty;

                    // The UPDATE matches by VenueID, so it rewrites every row with that venue, and
                    // it writes back the RestaurantID that was just read.
                    if (lInsert)
                        lSQL = "INSERT INTO GarletorRestaurants ( VenueID,RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided ) VALUES ( @VenueID,@RestaurantID,@Name,@OffersBreakfast,@OffersDinner,@MonHoursFrom,@MonHoursTo,@TueHoursFrom,@TueHoursTo,@WedHoursFrom,@WedHoursTo,@ThurHoursFrom,@ThurHoursTo,@FriHoursFrom,@FriHoursTo,@SatHoursFrom,@SatHoursTo,@SunHoursFrom,@SunHoursTo,@CuisinesProvided)";
                    else
                        lSQL = "UPDATE GarletorRestaurants SET VenueID=@VenueID,RestaurantID=@RestaurantID,Name=@Name,OffersBreakfast=@OffersBreakfast,OffersDinner=@OffersDinner,MonHoursFrom=@MonHoursFrom,MonHoursTo=@MonHoursTo,TueHoursFrom=@TueHoursFrom,TueHoursTo=@TueHoursTo,WedHoursFrom=@WedHoursFrom,WedHoursTo=@WedHoursTo,ThurHoursFrom=@ThurHoursFrom,ThurHoursTo=@ThurHoursTo,FriHoursFrom=@FriHoursFrom,FriHoursTo=@FriHoursTo,SatHoursFrom=@SatHoursFrom,SatHoursTo=@SatHoursTo,SunHoursFrom=@SunHoursFrom,SunHoursTo=@SunHoursTo,CuisinesProvided=@CuisinesProvided WHERE VenueID=@VenueID";


                    using (SqlCommand lCMD = new SqlCommand(lSQL, ASQLConnectionParam))
                    {

                        // One set of parameters serves whichever statement was chosen, so these
                        // names must match the placeholders in both.
                        lCMD.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = GarletorDB.SQLSetIdParm(mVenueID);
                        lCMD.Parameters.Add("@RestaurantID", System.Data.SqlDbType.Int).Value = GarletorDB.SQLSetIdParm(mRestaurantID);
                        lCMD.Parameters.Add("@Name", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mName, false);
                        lCMD.Parameters.Add("@OffersBreakfast", System.Data.SqlDbType.Bit).Value = mOffersBreakfast;
                        lCMD.Parameters.Add("@OffersDinner", System.Data.SqlDbType.Bit).Value = mOffersDinner;
                        lCMD.Parameters.Add("@MonHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mMonHoursFrom, false);
                        lCMD.Parameters.Add("@MonHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mMonHoursTo, false);
                        lCMD.Parameters.Add("@TueHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mTueHoursFrom, false);
                        lCMD.Parameters.Add("@TueHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mTueHoursTo, false);
                        lCMD.Parameters.Add("@WedHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mWedHoursFrom, false);
                        lCMD.Parameters.Add("@WedHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mWedHoursTo, false);
                        lCMD.Parameters.Add("@ThurHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mThurHoursFrom, false);
                        lCMD.Parameters.Add("@ThurHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mThurHoursTo, false);
                        lCMD.Parameters.Add("@FriHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mFriHoursFrom, false);
                        lCMD.Parameters.Add("@FriHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mFriHoursTo, false);
                        lCMD.Parameters.Add("@SatHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mSatHoursFrom, false);
                        lCMD.Parameters.Add("@SatHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mSatHoursTo, false);
                        lCMD.Parameters.Add("@SunHoursFrom", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mSunHoursFrom, false);
                        lCMD.Parameters.Add("@SunHoursTo", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(mSunHoursTo, false);

                        string lIds = "";

                        // Joins the entries with commas and then drops the trailing one: ["3",
                        // "7"] gives "3,7," and then "3,7". An empty list stays "". A list holding
                        // one empty entry, as load produces from an empty column, gives "," and
                        // then "", so that case round-trips.
                        foreach (string d in mCuisinesProvided) { lIds = lIds + d + ","; }

                        if (lIds.Length >= 1)
                        {
                            lIds = lIds.Substring(0, lIds.Length - 1); // chop off last comma
                        }

                        lCMD.Parameters.Add("@CuisinesProvided", System.Data.SqlDbType.VarChar).Value = GarletorDB.setStringPar(lIds, false);

                        rc = lCMD.ExecuteNonQuery() > 0;

                    }
                }
            }
            catch (System.Exception e1)
            {
                // Unlike load, this log entry carries the venue ID being saved.
                GarletorDB.WriteLog(e1, mVenueID, GarletorDB.LogType.System);
                throw new System.Exception("GarletorRestaurants : Error in Restaurants table, could not save Restaurant", e1);
            }
            return rc;
        }
        #endregion
    }
}
