/*
 * Saves one SMS text as a row in the IXVIZO SMSs table for the active venue and reports whether
 * exactly one row was inserted. Any failure is rethrown wrapped with a fixed message.
 */
using System;
using System.Data.OleDb;

namespace BelraBex.IXVIZO
{
    /// <summary>
    /// Summary description for SdlSMS.
    /// </summary>
    public class SdlSMS
    {
        public static bool save(string smsText)
        {
            bool bReturn = false;
            try
            {
                // The ID joins the user ID digits with the next sequence value, so user 12 and
                // value 345 give 12345. getNextValue opens and closes the still-closed connection
                // itself, and Convert.ToInt32 throws if the joined digits exceed the int range.
                string sql = "INSERT INTO SMSs (SMSID,ClientID,SMSData,DateCreated,DateSaved,DateSend) VALUES ("
                    + JalvaVel.SdlDB.SQLSetIdStr(Convert.ToInt32(SdlUsers.ActiveUser.UserID.ToString() + IXVIZOSequence.getNextValue(JalvaVel.SdlDB.IXVIZOConnection, "SMSs")))
                    + "," + JalvaVel.SdlDB.SQLSetIdStr(SdlVenues.ActiveVenueID)
                    + "," + JalvaVel.SdlDB.SQLString(smsText, false)
                    + ",?,?,?)";

                JalvaVel.SdlDB.IXVIZOConnection.Open();

                OleDbCommand cmd = new OleDbCommand(sql, JalvaVel.SdlDB.IXVIZOConnection);
                cmd.Parameters.Add("DateCreated", OleDbType.Date).Value = System.DateTime.Now;
                // DateSaved is set to DateTime.MinValue, while DateCreated and DateSend both get
                // the current time.
                cmd.Parameters.Add("DateSaved", OleDbType.Date).Value = System.DateTime.MinValue;
                cmd.Parameters.Add("DateSend", OleDbType.Date).Value = System.DateTime.Now;

                bReturn = (cmd.ExecuteNonQuery() == 1);

                JalvaVel.SdlDB.IXVIZOConnection.Close();
            }
            catch (System.Exception e)
            {
                JalvaVel.SdlDB.IXVIZOConnection.Close();
                throw new Exception("Could not save SMS", e);
            }

            return bReturn;
        }
    }
}
