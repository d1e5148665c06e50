/*
 * Reads one venue's row from the Clients table by ClientID, either a single column through the
 * static lookups or several columns at once through Load into a BankClient. Every method follows
 * the same pattern. A non-positive ID returns an empty result without touching the database.
 * Otherwise the method opens the connection from SdlDB.IXVIZOConnection, reads only the first row,
 * turns NULL into an empty string or false, and closes the reader and then the connection. On
 * failure it closes the connection and rethrows a general Exception with the original as the inner
 * exception, logging first through SdlDB.WriteLog in every method except ePayActive.
 */
using System;

namespace LANREVO
{
    /// <summary>
    /// Holds the banking fields of one Clients row; only Load fills them, and they stay null (SMS
    /// false) when no row matches or the ID is not positive.
    /// </summary>
    public class BankClient
    {
        /// <summary>
        /// Taken from the BankingSMS column; NULL reads as false.
        /// </summary>
        public bool SMS { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Filled from the BankingUserGroup column.
        /// </summary>
        public string UserGroup { get; set; }
        public string InvoiceText {get;set;}
        public string ApplicationID {get;set;}
        public string InvoiceLogoURL { get; set; }
        public string LiteApplicationID { get; set; }

        /// <summary>
        /// Returns the LiteApplicationID column; an unknown ClientID and a NULL column both give an
        /// empty string, so callers cannot tell them apart.
        /// </summary>
        public static string GetePayID(int pVenueID)
        {
            if (pVenueID <= 0) return "";

            string lReturn = "";

            string lSQL = "SELECT LiteApplicationID FROM Clients WHERE ClientID = " + pVenueID;

            var lConn = SdlDB.IXVIZOConnection;
            try
            {
                lConn.Open();
                var lCmd = new System.Data.SqlClient.SqlCommand(lSQL, lConn);
                var lReader = lCmd.ExecuteReader();
                if (lReader.Read())
                {
                    lReturn = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed here as well as in the try, so it does not stay open
                // when opening, querying or reading throws.
                lConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", ex);
            }
            return lReturn;
        }

        /// <summary>
        /// True only when a row has a non-NULL LiteApplicationID and a true eCommerce flag; for
        /// example, eCommerce = 1 with LiteApplicationID NULL returns false because the WHERE
        /// clause drops the row.
        /// </summary>
        public static bool ePayActive(int pVenueID)
        {
            var lReturn = false;

            if (pVenueID <= 0) return lReturn;
            
            var lSQL = "SELECT eCommerce FROM Clients WHERE LiteApplicationID IS NOT NULL AND ClientID=" + pVenueID.ToString();

            var lConn = SdlDB.IXVIZOConnection;
            try
            {
                lConn.Open();
                var lCmd = new System.Data.SqlClient.SqlCommand(lSQL, lConn);
                var lReader = lCmd.ExecuteReader();
                if (lReader.Read())
                {
                    lReturn = !lReader.IsDBNull(0) && lReader.GetBoolean(0);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception ex)
            {
                // Unlike the other lookups, this path rethrows without writing to the log.
                lConn.Close();
                throw new Exception("Could not load info", ex);
            }
            return lReturn;
        }

        /// <summary>
        /// Same lookup as GetePayID, but on the ApplicationID column.
        /// </summary>
        public static string GetmPayID(int pVenueID)
        {
            if (pVenueID <= 0) return "";

            string lReturn = "";

            string lSQL = "SELECT ApplicationID FROM Clients WHERE ClientID = " + pVenueID;

            var lConn = SdlDB.IXVIZOConnection;

            try
            {
                lConn.Open();
                var lCmd = new System.Data.SqlClient.SqlCommand(lSQL, lConn);
                var lReader = lCmd.ExecuteReader();
                if (lReader.Read())
                {
                    lReturn = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", ex);
            }
            return lReturn;
        }

        public static string GetName(int pVenueID)
        {
            if (pVenueID <= 0) return "";

            string lReturn = "";

            string lSQL = "SELECT Name FROM Clients WHERE ClientID = " + pVenueID;

            var lConn = SdlDB.IXVIZOConnection;

            try
            {
                lConn.Open();
                var lCmd = new System.Data.SqlClient.SqlCommand(lSQL, lConn);
                var lReader = lCmd.ExecuteReader();
                if (lReader.Read())
                {
                    lReturn = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", ex);
            }
            return lReturn;
        }
        
        /// <summary>
        /// Always returns an instance, never null. A non-positive ID or no matching row gives a
        /// BankClient with null string properties, while a found row turns each NULL column into an
        /// empty string.
        /// </summary>
        public static BankClient Load(int pVenueID)
        {
            var lReturn = new BankClient();

            if (pVenueID <= 0) return lReturn;

            string lSQL = "SELECT Name,ApplicationID,InvoiceText,InvoiceLogoURL,BankingUserGroup,BankingSMS,LiteApplicationID FROM Clients WHERE ClientID = " + pVenueID;

            var lConn = SdlDB.IXVIZOConnection;
            try
            {
                lConn.Open();
                var lCmd = new System.Data.SqlClient.SqlCommand(lSQL, lConn);
                var lReader = lCmd.ExecuteReader();
                // The ordinals below follow the SELECT list order, so any change to the query's
                // columns must be matched here.
                if (lReader.Read())
                {
                    lReturn.Name = lReader.IsDBNull(0) ? "" : lReader.GetString(0);
                    lReturn.ApplicationID = lReader.IsDBNull(1) ? "" : lReader.GetString(1);
                    lReturn.InvoiceText = lReader.IsDBNull(2) ? "" : lReader.GetString(2);
                    lReturn.InvoiceLogoURL = lReader.IsDBNull(3) ? "" : lReader.GetString(3);
                    lReturn.UserGroup = lReader.IsDBNull(4) ? "" : lReader.GetString(4);
                    // NULL is checked first because GetBoolean throws on a NULL value.
                    lReturn.SMS = !lReader.IsDBNull(5) && lReader.GetBoolean(5);
                    lReturn.LiteApplicationID = lReader.IsDBNull(6) ? "" : lReader.GetString(6);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client", ex);
            }
            return lReturn;
        }
    }
}
