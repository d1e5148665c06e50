/*
 * Reads one venue's row from the Clients table through SdlDB.IXVIZOConnection. It can read single
 * columns (payment gateway ID, application ID, name, eCommerce flag) or build a whole BankClient
 * for bank transactions. Every method works the same way: a venue ID of zero or less returns a
 * default without touching the database. Otherwise one query runs, NULL columns become a default,
 * and any failure closes the connection and is rethrown wrapped in a new Exception. All methods
 * except ePayActive also write the error to the SdlDB log before rethrowing.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Holds the banking settings of one venue; instances come from Load, while the static getters
    /// read one column each without building an object.
    /// </summary>
    public class BankClient
    {
        /// <summary>
        /// Filled from the BankingSMS column; a NULL there reads as false.
        /// </summary>
        public Boolean SMS{get;set;}
        public String Name{get;set;}
        /// <summary>
        /// Filled from the BankingUserGroup column, not a column named UserGroup.
        /// </summary>
        public String UserGroup { get; set; }
        public String InvoiceText { get; set; }
        public String ApplicationID { get; set; }
        public String InvoiceLogoURL { get; set; }
        public String LiteApplicationID { get; set; }//For the purpose of the eCommerce switch use this field in the IXVIZO clients table to hold the PayGateID

        public static String GetePayID(int pVenueID)
        {
            //Call to retireve the payment gate ID give a venueID. if none the default is used
            String ePayID = SdlDB.ePayLive;
            // No lookup is made for venue IDs of zero or less; the same SdlDB.ePayLive default is
            // kept when no row matches or its LiteApplicationID is NULL.
            if (pVenueID <= 0) { return ePayID; }
            SqlConnection conn = SdlDB.IXVIZOConnection;
            try
            {
                String sql = "SELECT LiteApplicationID FROM Clients (NOLOCK) WHERE ClientID = " + pVenueID;
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    ePayID = rdr.IsDBNull(0) ? SdlDB.ePayLive : rdr.GetString(0);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", err);
            }
            return ePayID;
        }

        /// <summary>
        /// Returns true only when the venue row exists, has a non-NULL LiteApplicationID and its
        /// eCommerce column is true; a NULL eCommerce value or a missing row gives false.
        /// </summary>
        public static Boolean ePayActive(int pVenueID)
        {
            Boolean s = false;
            SqlConnection conn = SdlDB.IXVIZOConnection;
            if (pVenueID <= 0) { return s; }

            try
            {
                String sql = "SELECT eCommerce FROM Clients (NOLOCK) WHERE LiteApplicationID IS NOT NULL AND ClientID=" + pVenueID;
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    s = !rdr.IsDBNull(0) && rdr.GetBoolean(0);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close(); throw new Exception("Could not load info", err);
            }
            return s;
        }

        public static String GetmPayID(int pVenueID)
        {
            // Unlike GetePayID there is no fallback ID: a bad venue ID, a missing row or a NULL
            // ApplicationID all give an empty string.
            if(pVenueID <= 0){return "";}
            String mPayID = "";

            SqlConnection conn = SdlDB.IXVIZOConnection;
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT ApplicationID FROM Clients (NOLOCK) WHERE ClientID = " + pVenueID, conn);
                conn.Open();
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    mPayID = (rdr.IsDBNull(0)) ? "" : rdr.GetString(0);

                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", err);
            }
            return mPayID;
        }
        /// <summary>
        /// BankTransaction.Save uses this to print the venue name on receipts and as the SMS
        /// customer ID; it returns an empty string when no name is found, but it throws on a
        /// database error.
        /// </summary>
        public static String GetName(int pVenueID)
        {
            if (pVenueID <= 0) { return ""; }
            String name = "";

            SqlConnection conn = SdlDB.IXVIZOConnection;
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT Name FROM Clients (NOLOCK) WHERE ClientID = " + pVenueID, conn);
                conn.Open();
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    name = (rdr.IsDBNull(0)) ? "" : rdr.GetString(0);

                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client details", err);
            }
            return name;
        }

        public static BankClient Load(int pVenueID)
        {
            //Method to load the details necessary for bank transactions
            BankClient bClient = new BankClient();
            // The string properties stay null both here and when no row matches; they only become
            // empty strings when a row is read, so callers must handle both null and empty.
            if (pVenueID <= 0) { return bClient; }

            SqlConnection conn = SdlDB.IXVIZOConnection;
            
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT Name,ApplicationID,InvoiceText,InvoiceLogoURL,BankingUserGroup,"
                                + "BankingSMS,LiteApplicationID FROM Clients WHERE ClientID = " + pVenueID, conn);
                conn.Open();
                SqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read()) //Rows exist
                {
                    bClient.Name = (rdr.IsDBNull(0)) ? "" : rdr.GetString(0);
                    bClient.ApplicationID = (rdr.IsDBNull(1)) ? "" : rdr.GetString(1);
                    bClient.InvoiceText = (rdr.IsDBNull(2)) ? "" : rdr.GetString(2);
                    bClient.InvoiceLogoURL = (rdr.IsDBNull(3)) ? "" : rdr.GetString(3);
                    bClient.UserGroup = (rdr.IsDBNull(4)) ? "" : rdr.GetString(4);
                    bClient.SMS = (!rdr.IsDBNull(5) && rdr.GetBoolean(5));
                    bClient.LiteApplicationID = (rdr.IsDBNull(6)) ? "" : rdr.GetString(6);

                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load client", err);
            }
            return bClient;
        }

    }
}
