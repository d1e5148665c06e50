/*
 * Reads and writes company accounts in SdAccounts. save inserts a new row and keeps its generated
 * id, CheckIfAccountExists counts rows with a given name in one scope, and LoadAccountInfos and
 * GetAccountContactDetails look accounts, and a contact through SdContacts, up by company name.
 * The scope rules differ: the existence check uses the channel when its id is above zero and the
 * venue otherwise, while both lookups accept a row matching either the venue or the channel. Every
 * method opens and disposes its own connection, so no connection state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// A company account of the CRS (booked-by or pay-by company), a row of SdAccounts, kept per
    /// venue or per channel.
    /// </summary>
    public class SdlAccount
    {
        /// <summary>
        /// A plain copy of one SdAccounts row as LoadAccountInfos returns it; it is marked
        /// serializable so it can be stored or sent as a value.
        /// </summary>
        [Serializable]
        public struct AccountInfo
        {
            public int Row_AccountID;
            public string CompanyName;
            public string Type;
            public string Tell;
            public string Cell;
            public string Email;
        }

        public struct AccContactDetails
        {
            public string ContactEmail;
            public string ContactTell;
        }

        /// <summary>
        /// -1 marks an account that has not been saved; save replaces it with the id the database
        /// assigns.
        /// </summary>
        public int Row_AccountID { get; set; } = -1;
        public string CompanyName { get; set; } = "";
        /// <summary>
        /// ChannelID and VenueID start at -1 and reach the database only through
        /// SdlDB.SQLSetIdParm.
        /// </summary>
        public int ChannelID { get; set; } = -1;
        public int VenueID { get; set; } = -1;
        public string Type { get; set; } = "";

        /// <summary>
        /// Only IntTourOperator has its own display text; every other value is shown by its enum
        /// member name.
        /// </summary>
        public static string GetAccountTypeText(AccountType pType)
        {
            switch (pType)
            {
                case AccountType.IntTourOperator: return "International Tour Operator";
                default: return pType.ToString();
            }
        }

        /// <summary>Inserts the account. Returns true when the row was written.</summary>
        public bool save()
        {
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("INSERT INTO SdAccounts (CompanyName,ChannelID,VenueID,AccountType) OUTPUT inserted.Row_AccountID " +
                "VALUES (@CompanyName,@ChannelID,@VenueID,@AccountType)", lConn))
            {
                lCmd.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = SdlDB.setStringPar(CompanyName);
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelID);
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                lCmd.Parameters.Add("@AccountType", SqlDbType.VarChar).Value = SdlDB.setStringPar(Type, true);
                lConn.Open();
                // The OUTPUT clause makes the insert return the new Row_AccountID as a single
                // scalar, which SdlDB.SQLGetId converts. Success is judged by that id being
                // positive, not by a row count.
                Row_AccountID = SdlDB.SQLGetId(lCmd.ExecuteScalar());
                return Row_AccountID > 0;
            }
        }

        /// <summary>Whether an account of that name exists on the channel (pChannelID > 0) or else at the venue.</summary>
        public static bool CheckIfAccountExists(string pCompanyName, int pChannelID, int pVenueID)
        {
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT COUNT(*) FROM SdAccounts WHERE CompanyName=@CompanyName AND " +
                (pChannelID > 0 ? "ChannelID=@ID" : "VenueID=@ID"), lConn))
            {
                // A null name is sent as an empty string, so the query runs with a non-null
                // parameter.
                lCmd.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = pCompanyName ?? "";
                lCmd.Parameters.Add("@ID", SqlDbType.Int).Value = pChannelID > 0 ? pChannelID : pVenueID;
                lConn.Open();
                return Convert.ToInt32(lCmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>The booked-by and pay-by accounts of a reservation, found by name at the venue or on the channel.</summary>
        public static List<AccountInfo> LoadAccountInfos(int pVenueID, int pChannelID, string pBookedByName, string pPayByName)
        {
            List<AccountInfo> lInfos = new List<AccountInfo>();
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT Row_AccountID,CompanyName,AccountType,Tell,Cell,Email FROM SdAccounts " +
                "WHERE (CompanyName=@BookedBy OR CompanyName=@PayBy) AND (VenueID=@VenueID OR ChannelID=@ChannelID) ORDER BY Row_AccountID", lConn))
            {
                lCmd.Parameters.Add("@BookedBy", SqlDbType.VarChar).Value = pBookedByName ?? "";
                lCmd.Parameters.Add("@PayBy", SqlDbType.VarChar).Value = pPayByName ?? "";
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                lConn.Open();
                using (SqlDataReader dr = lCmd.ExecuteReader())
                {
                    // When nothing matches, the list is returned empty rather than null.
                    while (dr.Read())
                        lInfos.Add(new AccountInfo
                        {
                            Row_AccountID = SdlDB.SQLGetId(dr, 0), CompanyName = SdlDB.SQLGetString(dr, 1), Type = SdlDB.SQLGetString(dr, 2),
                            Tell = SdlDB.SQLGetString(dr, 3), Cell = SdlDB.SQLGetString(dr, 4), Email = SdlDB.SQLGetString(dr, 5)
                        });
                }
            }
            return lInfos;
        }

        /// <summary>E-mail and work phone of the account's contact named pContactPerson (first and last name).</summary>
        public static AccContactDetails GetAccountContactDetails(string pCompanyName, string pContactPerson, int pVenueID, int pChannelID)
        {
            AccContactDetails lDetails = new AccContactDetails();
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT TOP 1 C.Email,C.TellWork FROM SdContacts C INNER JOIN SdAccounts A ON C.CompanyID=A.Row_AccountID " +
                "WHERE A.CompanyName=@CompanyName AND (A.VenueID=@VenueID OR A.ChannelID=@ChannelID) AND (ISNULL(C.FirstName,'') + ' ' + ISNULL(C.LastName,''))=@ContactPerson", lConn))
            {
                lCmd.Parameters.Add("@CompanyName", SqlDbType.VarChar).Value = pCompanyName ?? "";
                // Only the outer spaces of the caller's name are trimmed; the inner spacing must
                // match the stored first and last name exactly.
                lCmd.Parameters.Add("@ContactPerson", SqlDbType.VarChar).Value = (pContactPerson ?? "").Trim();
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lCmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                lConn.Open();
                using (SqlDataReader dr = lCmd.ExecuteReader())
                {
                    // If no contact matches, both fields keep their struct default of null.
                    if (dr.Read())
                    {
                        lDetails.ContactEmail = SdlDB.SQLGetString(dr, 0);
                        lDetails.ContactTell = SdlDB.SQLGetString(dr, 1);
                    }
                }
            }
            return lDetails;
        }
    }
}
