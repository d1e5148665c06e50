/*
 * Reads and writes rate names stored in the SdRateNames table, where each row is keyed by a venue
 * and a rate name ID and may also carry a channel ID. BrameviaRateName holds one row, and its save
 * method either inserts that row or updates it, choosing by whether a matching row already exists.
 * BrameviaRateNames offers static lookups: LoadAll builds BrameviaRateName objects from a query
 * filtered by venue or by channel, and RateNameExists counts matching rows. Each method opens its
 * own connection from SdlDB.newConnection and closes it before returning. On a database error,
 * each method logs the exception through SdlDB.WriteLog and rethrows it wrapped.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    /// <summary>
    /// Summary description for BrameviaRateName.
    /// </summary>
    [Serializable]
	public class BrameviaRateName
	{
		/// <summary>
		/// Filled only from the database, by the INSERT's OUTPUT clause in save or by column 12 in
		/// LoadAll; save never writes this value back in its SQL.
		/// </summary>
		private	int		mRow_RateNameID;
		/// <summary>
		/// Paired with mVenueID to find the row when save updates it; a value of zero or less makes
		/// save fetch a new ID and insert.
		/// </summary>
		private int     mRateNameID;
		private	int		mVenueID;
		private	bool	mIsActive;
		private	bool	mIsPackage;
		private	bool	mIsInternet;
		private	bool	mHasChanged;
		private	bool	mIsMonthRate;
		private	DateTime	mLastDate;
		private	string	mName;
		private	string	mDescription;
		private	Guid	mWebGUID;
        private bool    mConfOnlyRate;
        /// <summary>
        /// At least one of mChannelID and mVenueID must be positive before save will run; ChannelID
        /// is written only by the INSERT, and the UPDATE leaves the stored value as it is.
        /// </summary>
        private int     mChannelID;
        public int Row_RateNameID
        {
            get { return mRow_RateNameID; }
            set { mRow_RateNameID = value; }
        }

        /// <summary>
        /// ChannelID
        /// </summary>
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        /// <summary>
        /// ConfOnlyRate
        /// </summary>
        public bool ConfOnlyRate
        {
            get { return mConfOnlyRate; }
            set { mConfOnlyRate = value; }
        }

        /// <summary>
        /// RateNameID
        /// </summary>
		public int RateNameID
		{
			get { return mRateNameID; }
			set { mRateNameID = value; }
		}


        /// <summary>
        /// VenueID
        /// </summary>
		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}


        /// <summary>
        /// IsActive
        /// </summary>
		public bool IsActive
		{
			get { return mIsActive; }
			set { mIsActive = value; }
		}

        /// <summary>
        /// IsPackage
        /// </summary>
		public bool IsPackage
		{
			get { return mIsPackage; }
			set { mIsPackage = value; }
		}

        /// <summary>
        /// IsInternet
        /// </summary>
		public bool IsInternet
		{
			get { return mIsInternet; }
			set { mIsInternet = value; }
		}

        /// <summary>
        /// HasChanged
        /// </summary>
		public bool HasChanged
		{
			get { return mHasChanged; }
			set { mHasChanged = value; }
		}

        /// <summary>
        /// IsMonthRate
        /// </summary>
		public bool IsMonthRate
		{
			get { return mIsMonthRate; }
			set { mIsMonthRate = value; }
		}

        /// <summary>
        /// LastDate
        /// </summary>
		public DateTime LastDate
		{
			get { return mLastDate; }
			set { mLastDate = value; }
		}

        /// <summary>
        /// Name
        /// </summary>
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

        /// <summary>
        /// Description
        /// </summary>
		public string Description
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

        /// <summary>
        /// WebGUID
        /// </summary>
		public Guid WebGUID
		{
			get { return mWebGUID; }
			set { mWebGUID = value; }
		}

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			// Returns the name unchanged, so it is null until Name is set or the object is loaded.
			return mName;
		}

        /// <summary>
        /// save
        /// </summary>
        /// <returns></returns>
        public bool save()
        {
            // returnValue stays false unless the insert returns a positive Row_RateNameID or the
            // update touches at least one row.
            bool returnValue = false;
            string sqlCommand;
            SqlCommand sqlComm;
            SqlConnection conn = SdlDB.newConnection();
            bool isNew = false;

            // The row needs a venue or a channel. VenueID 0 with ChannelID 5 passes this check,
            // and VenueID 0 with ChannelID 0 is logged and rejected without touching the database.
            if (mVenueID <= 0 && mChannelID <= 0)
            {
                SdlDB.WriteLog("VenueID OR ChannelID invalid. | VenueID: " + mVenueID + " | ChannelID: " + mChannelID, mVenueID, SdlDB.LogType.System, false);
                return false;
            }

            // Chooses between insert and update. With RateNameID 0 it always inserts. With
            // RateNameID 12 it inserts only when countRows reports no row for this VenueID and ID
            // 12, and that insert keeps 12 instead of fetching a new ID.
            if (mRateNameID <= 0 || SdlDB.countRows("SdRateNames", "WHERE VenueID=" + mVenueID + " AND RateNameID=" + mRateNameID, conn) == 0)
            {
                // A new row is always stored as active, whatever IsActive was set to before the
                // call.
                mIsActive = true;

                // The new ID comes from SdlDB.getNextValue for RateNameID in SdRateNames for this
                // venue, and it is stored back on the object before the INSERT text is built.
                if(mRateNameID <= 0)
                    mRateNameID = SdlDB.getNextValue(conn, "RateNameID", "SdRateNames", mVenueID);

                isNew = true;

                // The OUTPUT clause makes the INSERT return the new row's Row_RateNameID, which
                // ExecuteScalar reads below.
                sqlCommand = "INSERT INTO SdRateNames (RateNameID,VenueID,IsActive,Name,Description,IsPackage,IsInternet,HasChanged,WebGUIDno,IsMonthRate,ConfOnlyRate,ChannelID) " +
                        "OUTPUT inserted.Row_RateNameID " +
                        "VALUES (" + mRateNameID + "," + mVenueID + "," + SdlDB.SQLBoolean(mIsActive) + "," + SdlDB.setString(mName, false) + "," + SdlDB.setString(mDescription, true) + "," + SdlDB.SQLBoolean(mIsPackage) + "," + SdlDB.SQLBoolean(mIsInternet) + "," + SdlDB.SQLBoolean(mHasChanged) + ",'" + mWebGUID + "'," + SdlDB.SQLBoolean(mIsMonthRate) + "," + SdlDB.SQLBoolean(mConfOnlyRate) + "," + mChannelID + ")";
            }
            else
            {
                // The update changes only the flags, name, description and WebGUID. VenueID and
                // RateNameID select the row and are not changed, and ChannelID is not part of the
                // statement.
                sqlCommand = "UPDATE SdRateNames SET " +
                    " IsActive=" + SdlDB.SQLBoolean(mIsActive) + ",Name=" + SdlDB.setString(mName, false) + ",Description=" + SdlDB.setString(mDescription, true) + ",IsPackage=" + SdlDB.SQLBoolean(mIsPackage) + ",IsInternet=" + SdlDB.SQLBoolean(mIsInternet) + ",HasChanged=" +
                    SdlDB.SQLBoolean(mHasChanged) + ",WebGUIDno='" + mWebGUID + "',IsMonthRate=" + SdlDB.SQLBoolean(mIsMonthRate) + ",ConfOnlyRate=" + SdlDB.SQLBoolean(mConfOnlyRate) + " WHERE VenueID=" + mVenueID + " AND RateNameID=" + mRateNameID;
            }
            try
            {
                conn.Open();
                sqlComm = new SqlCommand(sqlCommand, conn);
                // isNew decides how the command runs: ExecuteScalar for the INSERT's OUTPUT value,
                // or ExecuteNonQuery for the UPDATE's row count.
                if (isNew)
                {
                    // The OUTPUT value is stored on the object, so a saved new rate carries its
                    // Row_RateNameID without being reloaded.
                    mRow_RateNameID = (int)sqlComm.ExecuteScalar();
                    returnValue = mRow_RateNameID > 0;
                }
                else
                    returnValue = sqlComm.ExecuteNonQuery() > 0;

                conn.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed and the error is logged against the venue, then it is
                // rethrown wrapped with the RateNameID in the message, so callers receive an
                // exception instead of false.
                conn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving RateNameID" + mRateNameID, ex);
            }
            return returnValue;
        }
	}
    /// <summary>
    /// Summary description for BrameviaRateNames.
    /// </summary>
    public class BrameviaRateNames
    {
        /// <summary>
        /// LoadAll
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static BrameviaRateName[] LoadAll(int pVenueID, int pChannelID)
        {

            // Returns null when neither filter is positive. Otherwise it returns an array, which
            // can be empty.
            if (pVenueID <= 0 && pChannelID <= 0)
                return null;

            List<BrameviaRateName> mRate = new List<BrameviaRateName>();
            BrameviaRateName myRate = new BrameviaRateName();

            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                string sqlCommand = "SELECT RateNameID,VenueID,Name,IsActive,IsPackage,IsInternet,HasChanged,Description,WebGUIDno,IsMonthRate,ConfOnlyRate,ChannelID,Row_RateNameID FROM SdRateNames";

                // A positive venue wins over the channel. With venue 0 and channel 7, the query
                // returns rate names linked to channel 7 in SxChannelRates, together with those
                // whose own ChannelID is 7.
                if (pVenueID > 0)
                    sqlCommand += " WHERE VenueID=" + pVenueID;
                else
                    sqlCommand += " WHERE ((RateNameID IN (SELECT RateNameID FROM SxChannelRates X (NOLOCK) WHERE X.ChannelID=" + pChannelID + ")) OR (ChannelID=" + pChannelID + "))";
                // Results are sorted by Name, so the array order follows the names and not the
                // IDs.
                sqlCommand += " ORDER BY Name";
                SqlCommand sqlComm = new SqlCommand(sqlCommand, conn);
                conn.Open();
                dr = sqlComm.ExecuteReader();
                while (dr.Read())
                {
                    // A fresh object is built for each row, so every entry in the list is a
                    // separate instance.
                    myRate = new BrameviaRateName();
                    myRate.RateNameID = SdlDB.SQLGetId(dr, 0);
                    myRate.VenueID = SdlDB.SQLGetId(dr, 1);
                    myRate.Name = SdlDB.SQLGetString(dr, 2);
                    // A NULL flag column is read as false instead of raising an exception.
                    myRate.IsActive = !dr.IsDBNull(3) && dr.GetBoolean(3);
                    myRate.IsPackage = !dr.IsDBNull(4) && dr.GetBoolean(4);
                    myRate.IsInternet = !dr.IsDBNull(5) && dr.GetBoolean(5);
                    myRate.HasChanged = !dr.IsDBNull(6) && dr.GetBoolean(6);
                    myRate.Description = SdlDB.SQLGetString(dr, 7);
                    // A NULL WebGUIDno column loads as Guid.Empty.
                    myRate.WebGUID = dr.IsDBNull(8) ? Guid.Empty : dr.GetGuid(8);
                    myRate.IsMonthRate = !dr.IsDBNull(9) && dr.GetBoolean(9);
                    myRate.ConfOnlyRate = !dr.IsDBNull(10) && dr.GetBoolean(10);
                    myRate.ChannelID = SdlDB.SQLGetId(dr, 11);
                    myRate.Row_RateNameID = SdlDB.SQLGetId(dr, 12);
                    mRate.Add(myRate);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate Names!", ex);
            }
            // The list becomes an array only after the reader and connection are closed; an error
            // before that point is thrown and never returns a partial result.
            return mRate.ToArray();
        }
        /// <summary>
        /// RateNameExists
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pRateNameID"></param>
        /// <returns></returns>
        public static bool RateNameExists(int pVenueID, int pRateNameID)
        {
            // The query is skipped only when both IDs are zero or less. With venue 3 and rate ID
            // 0, the count still runs and simply matches RateNameID 0.
            if (pVenueID <= 0 && pRateNameID <= 0)
                return false;

            
           
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            bool returnValue = false;

            try
            {
                // COUNT(*) always yields one row, so the Read below normally succeeds and the
                // answer is whether the count is above zero.
                SqlCommand sqlComm = new SqlCommand("SELECT COUNT(*) FROM SdRateNames WHERE RateNameID=" + pRateNameID + " AND VenueID=" + pVenueID, conn);
                conn.Open();
                dr = sqlComm.ExecuteReader();
                // The count is read through SdlDB.SQLGetId and compared with zero, so any matching
                // row, even a duplicate, gives true.
                if (dr.Read())
                    returnValue = SdlDB.SQLGetId(dr, 0) > 0;
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could check if Rate Name Exists!", ex);
            }
            return returnValue;
        }
    }
}
