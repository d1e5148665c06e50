/*
 * Keeps a shared table, SsOpenReservations, recording which user currently has which reservation
 * open. reservationExist checks whether another user holds the reservation or its group. If no one
 * does, it records the current user as holder through addReservation. The remove methods delete
 * rows for one reservation, for one user or for everyone. Each method opens its own connection,
 * and database errors are logged and rethrown wrapped.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
    [System.Serializable]
    public class SdlOpenReservations
    {
        /// <summary>
        /// Returns true only when another user holds the reservation; msg then holds a prompt
        /// naming that user and blockingUserID holds their ID. A null or unsaved reservation (ID 0
        /// or below) returns false and records nothing. Otherwise, when nobody else holds it, a row
        /// for the current user is inserted and false is returned, whether or not the insert
        /// reported one row.
        /// </summary>
        public static bool reservationExist(SdlReservation pRes, int pCurrentUserID, out string msg, out int blockingUserID)
        {
            msg = "";
            blockingUserID = -1;
            if (pRes == null)
                return false;

            if (pRes.Row_ReservationID <= 0)
                return false;

            int resID = pRes.Row_ReservationID;
            // When the reservation belongs to a group, the check below looks at the whole group,
            // so another user's open row for any reservation in that group blocks this one.
            int groupResID = pRes.CRS_GroupID;

            int userID = -1;
            string userName = "";
            
            userID = getUserID(resID, groupResID, pCurrentUserID, out userName);
            if (userID > 0)
            {
                msg = "This" + (groupResID > 0 ? " group " : " ") + "reservation is currently active and held by " + userName + 
                    "\n\nDo you wish to take control of the reservation?\n\n " +
                    "If you do so, any changes by any other user may overwrite your changes. Please contact the user holding the reservation to first close it OR do not save the reservation to avoid loss of information.";
                blockingUserID = userID;
            }
            else
            {
                if (!addReservation(pRes, pCurrentUserID))
                {
                    return false;
                }
            }
            return (userID > 0);
        }

        /// <summary>
        /// Rows held by the current user are excluded, so reopening one's own reservation never
        /// blocks. If several rows match, the last one read wins; with no rows the result stays -1
        /// and the name stays empty.
        /// </summary>
        private static int getUserID(int resID, int groupResID, int pCurrentUserID, out string pUserName)
        {
            int userID = -1;
            pUserName = "";
            string SQL = "";

            SqlConnection cn = SdlDB.newConnection();
            try
            {
                // The subquery joins first and last names with a space and treats NULL parts as
                // empty; the Trim below removes the space left when either part is missing.
                SQL = "SELECT S.UserID, (SELECT ISNULL(U.Firstname, '') + ' ' + ISNULL(U.Lastname, '') FROM SdUsers AS U WHERE U.UserID = S.UserID) FROM SsOpenReservations AS S";
                if (groupResID > 0)
                    SQL += " WHERE UserID!=" + pCurrentUserID + " AND CRS_GroupReservationID=" + groupResID;
                else
                    SQL += " WHERE UserID!=" + pCurrentUserID + " AND Row_ReservationID=" + resID;
                
                cn.Open();
                SqlCommand cmd = new SqlCommand(SQL, cn);
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    userID = SdlDB.SQLGetId(reader, 0);
                    pUserName = SdlDB.SQLGetString(reader, 1).Trim();
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not load user details", ex);
            }
            return userID;
        }

        public static bool addReservation(SdlReservation pRes, int pCurrentUserID)
        {
            bool res = false;
            SqlConnection cn = SdlDB.newConnection();
            if (pRes == null)
                return false;
            try
            {
                string SQL = "INSERT INTO SsOpenReservations (Row_ReservationID,CRS_GroupReservationID,UserID) VALUES (" +
                    SdlDB.SQLSetIdStr(pRes.Row_ReservationID) + "," +
                    SdlDB.SQLSetIdStr(pRes.CRS_GroupID) + "," +
                    SdlDB.SQLSetIdStr(pCurrentUserID) + ")";

                cn.Open();
                SqlCommand cmd = new SqlCommand(SQL, cn);
                // Success means exactly one row was inserted.
                res = (cmd.ExecuteNonQuery()==1);
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not add user reservations", ex);
            }

            return res;
        }

        public static bool removeReservation(int pResID, int pCurrentUserID)
        {
            bool res = false;
            SqlConnection cn = SdlDB.newConnection();

            if (pResID > 0)
            {
                try
                {
                    cn.Open();
                    // Deletes only by Row_ReservationID and user; the group column is not used
                    // here. An ID of 0 or below returns false without running a query.
                    res = new SqlCommand("DELETE FROM SsOpenReservations WHERE "
                        + "Row_ReservationID=" + pResID.ToString()
                        + " AND UserID=" + pCurrentUserID.ToString(), cn).ExecuteNonQuery() > 0;
                    cn.Close();
                }
                catch (Exception ex)
                {
                    cn.Close();
                    SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);                    
                    throw new Exception("Could not remove reservation", ex);
                }
            }
            return res;
        }

        public static bool removeUserReservations(int pCurrentUserID)
        {
            SqlConnection cn = SdlDB.newConnection();
            bool res = false;
            try
            {
                cn.Open();
                // Removes every open row held by this user and returns true if at least one row
                // was deleted.
                res = new SqlCommand("DELETE FROM SsOpenReservations WHERE "
                        + "UserID=" + pCurrentUserID.ToString(), cn).ExecuteNonQuery() > 0;
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not remove user reservations", ex);
            }
            return res;
        }

        public static void removeAllReservations()
        {
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                cn.Open();
                // Clears the table for all users at once, releasing every hold, including those of
                // other users.
                new SqlCommand("DELETE FROM SsOpenReservations", cn).ExecuteNonQuery();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not remove reservations", ex);
            }
        }

    }
}
