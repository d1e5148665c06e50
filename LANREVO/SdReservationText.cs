/*
 * Maps one row of the SdReservationTexts table to an object and back. A new instance holds -1 IDs
 * and an empty name, and load fills it from a row. Save inserts the row while the ID is still -1
 * and updates it otherwise, writing the generated ID back so a later Save becomes an update. The
 * static Delete and LoadAll work on rows directly; LoadAll counts matching rows first and sizes
 * its array from that count. Database failures are logged through SdlDB.WriteLog, and all methods
 * but Delete then rethrow them wrapped.
 */
#region Using directives

using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

#endregion

namespace LANREVO
{
    [Serializable]
    public class SdReservationText
    {
        #region Properties

        /// <summary>
        /// An ID of -1 means the text has not been stored yet. Save tests for exactly -1, so any
        /// other value, including 0, is treated as an existing row to update.
        /// </summary>
        private int mReservationTextID;
        private int mChannelID;
        private string mName;
        private int mVenueID;

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public int ReservationTextID
        {
            get { return mReservationTextID; }
            set { mReservationTextID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        #endregion

        #region Standard

        /// <summary>
        /// Every ID starts at -1 and the name at an empty string, so saving a fresh instance
        /// inserts a new row.
        /// </summary>
        public SdReservationText()
        {
            mReservationTextID = -1;
            mChannelID = -1;
            mName = "";
            mVenueID = -1;
        }

        #endregion

        #region Public methods

        public bool load(int reservationTextID)
        {
            // IDs of zero or below are rejected before any connection is opened, and the fields
            // keep their current values.
            if (reservationTextID <= 0)
            {
                return false;
            }
            bool result = false;
            SqlDataReader Rd;
            SqlConnection Conn = SdlDB.newConnection();

            try
            {
                string sqlStr = "SELECT ReservationTextID,ChannelID,Name,VenueID " +
                                "FROM SdReservationTexts (NOLOCK) WHERE ReservationTextID= " + reservationTextID.ToString();
                Conn.Open();
                SqlCommand Cmd = new SqlCommand(sqlStr, Conn);
                Rd = Cmd.ExecuteReader();
                // Only the first row is read. When none matches, result stays false and the object
                // is left as it was.
                if (Rd.Read())
                {
                    mReservationTextID = SdlDB.SQLGetId(Rd, 0);
                    mChannelID = SdlDB.SQLGetId(Rd, 1);
                    // A NULL name is stored as an empty string, so Name is not null after a
                    // successful load.
                    mName = Rd.IsDBNull(2) ? "" : Rd.GetString(2);
                    mVenueID = SdlDB.SQLGetId(Rd, 3);

                    result = true;
                }
                Rd.Close();
                Conn.Close();
            }
            catch (Exception ex)
            {
                Conn.Close();
                // Logs with the venue ID held at the time of failure, which is still -1 for an
                // object that was never loaded.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load ReservationTexts", ex);
            }
            return result;
        }

        public bool Save()
        {
            string sqlStr;
            SqlCommand Cmd;
            bool isNew = false;

            // Only the -1 sentinel selects an insert. The OUTPUT clause returns the new identity
            // value, which ExecuteScalar then reads.
            if (mReservationTextID == -1)
            {
                isNew = true;
                sqlStr = "INSERT INTO SdReservationTexts "
                       + "   (ChannelID,Name,VenueID) OUTPUT inserted.ReservationTextID VALUES"
                       + " (" + SdlDB.SQLSetIdStr(mChannelID) + ",@Name"
                       + "," + SdlDB.SQLSetIdStr(mVenueID) + ")";
            }
            else
            {
                sqlStr = "UPDATE SdReservationTexts SET "
                       + " ChannelID =" + SdlDB.SQLSetIdStr(mChannelID) + ",Name =@Name,VenueID ="
                       + SdlDB.SQLSetIdStr(mVenueID) + " WHERE ReservationTextID =" + mReservationTextID.ToString();
            }
            try
            {
                // Save uses the SdlDB.Connection property instead of a new connection. That
                // connection must therefore be closed when Save starts, and Save closes it again
                // on both success and failure.
                SdlDB.Connection.Open();
                Cmd = new SqlCommand(sqlStr, SdlDB.Connection);
                // The name goes in as a parameter rather than being spliced into the SQL, and null
                // is sent as an empty string.
                Cmd.Parameters.Add("@Name", SqlDbType.NVarChar).Value = mName ?? "";
                if (isNew)
                {
                    // Storing the generated ID means a second Save of the same object updates this
                    // row instead of inserting another.
                    mReservationTextID = (int)Cmd.ExecuteScalar();
                }
                else
                {
                    Cmd.ExecuteNonQuery();
                }
                SdlDB.Connection.Close();
            }
            catch (Exception ex)
            {
                SdlDB.Connection.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // Save never returns false: it either returns true or throws. For a failed insert,
                // the message carries -1 as the ID.
                throw new Exception("Could not save Reservation Text " + mReservationTextID.ToString(), ex);
            }
            return true;
        }

        /// <summary>
        /// Reports true whenever the command runs, even if no row had that ID. Errors are logged
        /// with venue -1 and become a false result rather than an exception.
        /// </summary>
        public static bool Delete(int reservationTextID)
        {
            try
            {
                SqlConnection Conn = SdlDB.newConnection();
                SqlCommand Cmd = new SqlCommand("DELETE FROM SdReservationTexts WHERE ReservationTextID = " + reservationTextID, Conn);
                Cmd.CommandType = CommandType.Text;
                Conn.Open();
                Cmd.ExecuteNonQuery();
                Conn.Close();



                return true;

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }

        public static SdReservationText[] LoadAll(int pChannelID)
        {
            // Passing a venue ID of -1 makes the two-argument overload filter by channel alone.
            return LoadAll(pChannelID, -1);
        }

        public static SdReservationText[] LoadAll(int pChannelID, int pVenueID)
        {
            int i = 0;
            int counter = 0;
            string sqlStr;
            SqlDataReader Rd;
            SdReservationText[] Arr = null;
            i = 0;
            try
            {
                // A positive channel ID is required; without one the method returns null even if a
                // venue ID is given. The venue filter applies only when both IDs are positive.
                if (pVenueID > 0 && pChannelID > 0)
                {
                    i = SdlDB.countRows("SdReservationTexts", "WHERE VenueID=" + pVenueID + " AND ChannelID=" + pChannelID, SdlDB.newConnection());
                }
                else if (pChannelID > 0)
                {
                    i = SdlDB.countRows("SdReservationTexts", "WHERE ChannelID=" + pChannelID, SdlDB.newConnection());
                }
                else
                {
                    return null;
                }

                // When no rows match, Arr stays null, so callers get null rather than an empty
                // array.
                if (i > 0)
                {
                    Arr = new SdReservationText[i];

                    sqlStr = "SELECT ReservationTextID,ChannelID,Name,VenueID " +
                             "FROM SdReservationTexts (NOLOCK) WHERE";
                    // A positive pVenueID here implies a positive channel too, because the branch
                    // above returned otherwise. The filters therefore match the ones used for the
                    // count.
                    if (pVenueID > 0)
                    {
                        sqlStr = sqlStr + " VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                    }
                    else if (pChannelID > 0)
                    {
                        sqlStr = sqlStr + " ChannelID=" + pChannelID.ToString();
                    }

                    sqlStr = sqlStr + " ORDER BY Name";
                    SqlCommand Cmd = new SqlCommand(sqlStr, SdlDB.Connection);

                    SdlDB.Connection.Open();
                    Rd = Cmd.ExecuteReader();

                    counter = 0;

                    while (Rd.Read())
                    {
                        // The array was sized from the earlier count, so any extra rows are
                        // dropped, and if fewer rows come back the trailing slots stay null. For
                        // example, a count of 3 followed by 2 returned rows leaves Arr[2] null.
                        if (counter >= i)
                        {
                            break;
                        }
                        Arr[counter] = new SdReservationText();
                        Arr[counter].ReservationTextID = SdlDB.SQLGetId(Rd, 0);
                        Arr[counter].ChannelID = SdlDB.SQLGetId(Rd, 1);
                        Arr[counter].Name = Rd.IsDBNull(2) ? "" : Rd.GetString(2);
                        Arr[counter].VenueID = SdlDB.SQLGetId(Rd, 3);
                        counter = counter + 1;
                    }
                    Rd.Close();
                    SdlDB.Connection.Close();
                }
            }
            catch (Exception ex)
            {
                SdlDB.Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Reservation Texts", ex);
            }
            return Arr;
        }
        #endregion
    }
}
