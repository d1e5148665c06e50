/*
 * Represents one row of SdReferrals (ID, name, channel and venue) and maps it to and from the
 * database. Load fills the instance from a row chosen by ID; Save inserts when ReferralID is zero
 * or less and keeps the new ID, otherwise it updates; static Delete removes a row by ID; and
 * LoadAll returns an array filtered by channel, venue and name prefix. -1 marks an unset ID
 * throughout, each method opens its own connection from SdlDB.newConnection, and database failures
 * are logged and rethrown wrapped in a new Exception.
 */
#region using...

using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

#endregion

namespace LANREVO
{
    #region SdlReferral class

    /// <summary>
    ///   SdlReferral contains general Referral details
    /// </summary>
    [Serializable]
    public class SdlReferral
    {
        #region Declarations

        /// <summary>
        /// A ReferralID of zero or less is what makes Save choose INSERT instead of UPDATE.
        /// </summary>
        private int mReferralID = -1;
        private string mName = "";
        private int mChannelID = -1;
        private int mVenueID = -1;

        #endregion

        #region Constructor

        /// <summary>
        ///   initialises all of the class variables.
        /// </summary>
        public SdlReferral()
        {
            initNew();
        }

        /// <summary>
        ///   initialises all of the class variables.
        /// </summary>
        private void initNew()
        {
            mReferralID = -1;
            mName = "";
            mChannelID = -1;
            mVenueID = -1;
        }

        #endregion

        #region Functions/Methods

        /// <summary>
        /// Returns the name, which is empty for a new instance.
        /// </summary>
        public override string ToString()
        {
            return mName;
        }

        #region Propreties

       

        public int VenueID
        {
            get
            {
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }

        public int ReferralID
        {
            get
            {
                return mReferralID;
            }
            set
            {
                mReferralID = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public int ChannelID
        {
            get
            {
                return mChannelID;
            }
            set
            {
                mChannelID = value;
            }
        }

        #endregion

        /// <summary>
        ///   Loads all the Referral Details.
        /// </summary>
        /// <param name = "pReferralID">Referral ID.</param>
        /// <returns>true on successful load.</returns>
        public bool Load(int pReferralID)
        {
            // Resetting first means an invalid or unknown ID leaves the object holding defaults
            // rather than the previously loaded referral.
            initNew();
            if (pReferralID <= 0)
            {
                return false;
            }
            var ret = false;
            SqlDataReader dtr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                var cmd = new SqlCommand("SELECT ReferralID,Name,ChannelID,VenueID" +
                    " FROM SdReferrals WHERE ReferralID=" + pReferralID, conn);
                conn.Open();
                dtr = cmd.ExecuteReader();
                // Only the first returned row is read; ret stays false when none matches.
                if (dtr.Read())
                {
                    ret = true;
                    mReferralID = SdlDB.SQLGetId(dtr, 0);
                    mName = SdlDB.SQLGetString(dtr, 1);
                    mChannelID = SdlDB.SQLGetId(dtr, 2);
                    mVenueID = SdlDB.SQLGetId(dtr, 3);
                }

                dtr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                // mVenueID is still -1 here unless the failure happened after the row was read, so
                // most log entries carry -1.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception(
                    "SdReferrals : Error in Referrals table, could not load Referral (" + pReferralID +
                        ")'s details...", ex);
            }
            return ret;
        }

        /// <summary>
        ///   saves the Referral details, and returns true on success.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            string sql;
            SqlConnection con = SdlDB.newConnection();
            var insert = false;
            bool retVal;
            try
            {
                if (mReferralID <= 0)
                {
                    insert = true;
                    sql =
                        "INSERT INTO SdReferrals (Name,VenueID,ChannelID) OUTPUT inserted.ReferralID VALUES " +
                            "(@Name,@VenueID,@ChannelID)";
                }
                else
                {
                    // ChannelID is not changed by the UPDATE; it is part of the WHERE, so after
                    // changing ChannelID on a loaded referral no row matches, nothing is updated,
                    // and Save still returns true.
                    sql =
                        "UPDATE SdReferrals SET Name=@Name, VenueID=@VenueID " +
                            "WHERE ChannelID=@ChannelID AND ReferralID=@ReferralID";
                }
                con.Open();
                var cmd = new SqlCommand(sql, con);

                SqlParameter p;
                p = cmd.Parameters.Add("@Name", SqlDbType.VarChar);
                p.Value = SdlDB.setStringPar(mName, false);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                // @ReferralID is added for both statements even though the INSERT text does not
                // reference it.
                cmd.Parameters.Add("@ReferralID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReferralID);
                // ExecuteScalar returns the value from OUTPUT inserted.ReferralID; storing it
                // means a second Save on the same instance takes the UPDATE path.
                if (insert)
                    mReferralID = (int)cmd.ExecuteScalar();
                else
                    cmd.ExecuteNonQuery();
                SdlDB.Connection.Close();
                con.Close();
                // Save either returns true or throws; it never returns false.
                retVal = true;
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdReferrals ID " + mReferralID, ex);
            }

            return retVal;
        }

        /// <summary>
        ///   removes the Referral from the database.
        /// </summary>
        /// <param name = "pReferralID">Referral ID.</param>
        /// <returns>true on successful delete.</returns>
        public static bool Delete(int pReferralID)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // An ID of zero or less returns false without opening the connection; otherwise
                // true is returned even when no row had that ID.
                if (pReferralID <= 0)
                {
                    return false;
                }
                var strSQL = "DELETE FROM SdReferrals WHERE ReferralID = " + pReferralID;
                conn.Open();
                var cmd = new SqlCommand(strSQL, conn);
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error deleting Referral \n", ex);
            }
            return true;
        }

        /// <summary>
        ///   Loads details for the Referrals, filtering on the branch (channel) the Referral is assigned to
        /// </summary>
        /// <param name = "pChannelID">Channel ID</param>
        /// <returns></returns>
        public static SdlReferral[] LoadAll(int pChannelID)
        {
            // Passing -1 as the venue leaves only the channel filter in place.
            return LoadAll(pChannelID, -1);
        }

        /// <summary>
        ///   Loads details for the Referrals, filtering on the venue and branch (channel) the Referral is assigned to
        /// </summary>
        /// <param name = "pChannelID">Channel ID</param>
        /// <param name = "pVenueID">Venue ID</param>
        /// <returns></returns>
        public static SdlReferral[] LoadAll(int pChannelID, int pVenueID, string name = "")
        {
            // Counts matching rows through SdlDB.countRows, sizes the array to that count, then
            // reads the rows ordered by Name. When the count is zero the method returns null, not
            // an empty array.
            int retsize;
            int i;
            SdlReferral[] refs = null;
            SqlDataReader myReader;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string where = " WHERE 1=1";
                // The venue filter applies only together with a positive channel: LoadAll(3, 8)
                // builds " WHERE 1=1 AND VenueID=8 AND ChannelID=3", while LoadAll(-1, 8) keeps
                // just " WHERE 1=1" and lists every referral.
                if (pVenueID > 0 && pChannelID > 0)
                    where += " AND VenueID=" + pVenueID + " AND ChannelID=" + pChannelID;
                else if (pChannelID > 0)
                    where += " AND ChannelID=" + pChannelID;

                where += String.IsNullOrEmpty(name) ? "" : " AND Name LIKE '" + name.Replace("'", "''") + "%'";
                // The name filter matches names that begin with the given text, with single quotes
                // doubled inside the LIKE literal; the same where clause feeds both the count and
                // the SELECT, so they must stay identical.
                retsize = SdlDB.countRows("SdReferrals", where, conn);

                if (retsize > 0)
                {
                    refs = new SdlReferral[retsize];
                    var sql = "SELECT ReferralID,Name,ChannelID,VenueID FROM SdReferrals" + where + " ORDER BY Name";
                    conn.Open();
                    var cmd = new SqlCommand(sql, conn);
                    myReader = cmd.ExecuteReader();
                    i = 0;
                    while (myReader.Read())
                    {
                        // If more rows arrive than were counted, the extras are dropped; if fewer
                        // arrive, the trailing array elements stay null.
                        if (i >= retsize)
                            break;
                        refs[i] = new SdlReferral();
                        refs[i].ReferralID = SdlDB.SQLGetId(myReader, 0);
                        refs[i].Name = SdlDB.SQLGetString(myReader, 1);
                        refs[i].ChannelID = SdlDB.SQLGetId(myReader, 2);
                        refs[i].VenueID = SdlDB.SQLGetId(myReader, 3);
                        i++;
                    }

                    myReader.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdReferrals : Error in Referrals table, could not load Referrals...", ex);
            }
            return refs;
        }

        #endregion
    }

    #endregion
}
