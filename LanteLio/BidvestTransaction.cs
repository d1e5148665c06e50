/*
 * Stores and queries card payment records in a BidvestTransactions table over OleDb. A
 * BidvestTransaction object holds one row, and Save inserts it under an ID taken from Sequence.
 * LoadAllVenueIDs finds venues that still have rows not marked Downloaded, LoadAll reads one
 * venue's rows by that flag, and MarkDownloaded sets the flag on a single row. Exist reports
 * whether a matching payment is already stored, and BidvestBanking.Search runs a query built from
 * optional criteria plus caller-supplied filter text. Every database method opens its own
 * connection and closes it on both paths, and on failure it logs through DBCommands.WriteLog and
 * rethrows the error wrapped in a new Exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text;

namespace LanteLio
{
    /// <summary>
    /// One row of BidvestTransactions; the ID properties use -1 to mean unset, and Save treats any
    /// TransactionID above zero as already stored.
    /// </summary>
    public class BidvestTransaction
    {
        #region Declarations

        public int TransactionID { get; set; }
        public int AccountID { get; set; }
        public int ReservationID { get; set; }
        public int ContactID { get; set; }
        public int VenueID { get; set; }
        public decimal Amount { get; set; }
        public string CreditCardReference { get; set; }
        public DateTime DateCreated { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Held as a float here, bound as a Double parameter on insert and read back with GetFloat.
        /// </summary>
        public float LordaliaPerc { get; set; }
        public string CurrencyCode { get; set; }
        public decimal ExchangeRate { get; set; }
        public bool Downloaded { get; set; }

       #endregion

        #region Constructors

        public BidvestTransaction()
        {
            Initialise();
        }

        /// <summary>
        /// Resets every field to its unsaved state; DateCreated gets the current local time, but
        /// Save replaces it and loads overwrite it from the row.
        /// </summary>
        public void Initialise()
        {
            TransactionID = -1;
            AccountID = -1;
            ReservationID = -1;
            ContactID = -1;
            VenueID = -1;
            Amount = 0;
            CreditCardReference = "";
            DateCreated = DateTime.Now;
            Comments = "";
            LordaliaPerc = 0;
            CurrencyCode = "";
            ExchangeRate = 0;
            Downloaded = false;
        }

       #endregion

        #region List Methods

        public static List<int> LoadAllVenueIDs()
        {
            List<int> lstVenueIDs = new List<int>();
            OleDbConnection connection = DBCommands.newConnection();
            OleDbDataReader reader;

            try
            {
                // Returns each distinct VenueID that has at least one row with Downloaded false;
                // the NOLOCK hint lets the read see rows not yet committed by other transactions.
                string sql = "SELECT DISTINCT(VenueID) FROM BidvestTransactions WITH (NOLOCK) WHERE Downloaded = " + DBCommands.SQLSetBoolean(false);
                OleDbCommand command = new OleDbCommand(sql, connection);
                connection.Open();
                reader = command.ExecuteReader();
                while (reader.Read())
                    lstVenueIDs.Add(DBCommands.SQLGetId(reader, 0));
                reader.Close();
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load Clients", e);
            }
            return lstVenueIDs;
        }

        public static List<BidvestTransaction> LoadAll(int pVenueID, bool pDownloaded)
        {
            BidvestTransaction item;
            List<BidvestTransaction> bidvestTransactions = new List<BidvestTransaction>();
            // Non-positive venue IDs, such as the -1 of an unset object, return an empty list
            // without touching the database.
            if (pVenueID <= 0)
                return bidvestTransactions;

            OleDbConnection connection = DBCommands.newConnection();
            OleDbDataReader reader;

            try
            {
                string sql = "SELECT TransactionID,VenueID,Amount,CreditCardReference,DateCreated,Comments,LordaliaPerc,CurrencyCode,ExchangeRate,Downloaded,AccountID,ReservationID,ContactID FROM BidvestTransactions WITH (NOLOCK) WHERE VenueID=" + pVenueID + " AND Downloaded=" + DBCommands.SQLSetBoolean(pDownloaded);
                OleDbCommand command = new OleDbCommand(sql, connection);
                connection.Open();
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    item = new BidvestTransaction();
                    // Reader indexes follow the SELECT column order, so adding or reordering a
                    // column in the query needs the same change here.
                    item.TransactionID = DBCommands.SQLGetId(reader, 0);
                    item.VenueID = DBCommands.SQLGetId(reader, 1);
                    item.Amount = reader.GetDecimal(2);
                    item.CreditCardReference = reader.GetString(3);
                    item.DateCreated = reader.GetDateTime(4);
                    // Only Comments is checked for NULL; the other string, date and numeric
                    // columns are read directly, so a NULL in any of them throws and the whole
                    // load fails with the wrapped exception.
                    item.Comments = reader.IsDBNull(5) ? "" : reader.GetString(5);
                    item.LordaliaPerc = reader.GetFloat(6);
                    item.CurrencyCode = reader.GetString(7);
                    item.ExchangeRate = reader.GetDecimal(8);
                    item.Downloaded = reader.GetBoolean(9);
                    item.AccountID = DBCommands.SQLGetId(reader, 10);
                    item.ReservationID = DBCommands.SQLGetId(reader, 11);
                    item.ContactID = DBCommands.SQLGetId(reader, 12);
                    bidvestTransactions.Add(item);
                }
                reader.Close();
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load transactions", e);
            }
            return bidvestTransactions;
        }


        #endregion

        #region Methods

        public static bool Exist(int pVenueID, string pCreditCardReference, decimal pAmount, string pCurrencyCode = "")
        {
            try
            {
                // Amount is formatted with the invariant culture so the literal always uses a dot,
                // e.g. 1250.5m becomes 1250.5 even where the local decimal separator is a comma.
                string filter = "WHERE CreditCardReference=" + DBCommands.SQLSetString(pCreditCardReference, false) + " AND VenueID=" + pVenueID + " AND Amount=" + pAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // An empty currency code leaves currency out of the match, so the same reference
                // and amount in any currency counts as existing.
                if (!string.IsNullOrEmpty(pCurrencyCode))
                    filter += " AND CurrencyCode=" + DBCommands.SQLSetString(pCurrencyCode, false);
                // countRows receives the table name and this WHERE text, and any count above zero
                // means a match.
                return DBCommands.countRows("BidvestTransactions", filter) > 0;
            }
            catch (Exception e)
            {
                DBCommands.WriteLog(e, pVenueID);
                throw new Exception("Could not check transactions", e);
            }
        }

        public static bool MarkDownloaded(int pTranID)
        {
            // Non-positive IDs return false without running a query.
            if (pTranID <= 0)
                return false;

            bool retVal = false;
            OleDbConnection connection = DBCommands.newConnection();

            try
            {
                string sql = "UPDATE BidvestTransactions SET Downloaded=? WHERE TransactionID=" + pTranID;
                connection.Open();
                OleDbCommand command = new OleDbCommand(sql, connection);
                // Only the flag value is bound as a parameter, and it is always true; nothing in
                // this method clears the flag.
                command.Parameters.Add("@Downloaded", OleDbType.Boolean).Value = true;
                // True when at least one row changed, so an ID that matches no row yields false
                // rather than an exception.
                retVal = command.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not update Transaction", e);
            }
            return retVal;
        }

        #endregion

        #region Save Methods

        public bool Save()
        {
            // Only new objects are inserted; an object that already carries a positive
            // TransactionID returns false and writes nothing.
            if (TransactionID > 0)
                return false;
            bool retVal = false;
            OleDbConnection connection = DBCommands.newConnection();

            try
            {
                // The ID is taken from the sequence before the insert runs; if the insert then
                // throws, the object keeps this ID, so calling Save again on it returns false.
                TransactionID = Sequence.getNextValue("BidvestTransactions");
                string sql = @"INSERT INTO BidvestTransactions (TransactionID,VenueID,DateCreated,Amount,CreditCardReference,Comments,LordaliaPerc,CurrencyCode,ExchangeRate,Downloaded,AccountID,ReservationID,ContactID ) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?)";
                // DateCreated is always replaced with the save time, whatever the caller set.
                DateCreated = DateTime.Now;
                connection.Open();
                OleDbCommand command = new OleDbCommand(sql, connection);
                // OleDb binds the ? markers by position, so these Add calls must stay in the same
                // order as the column list in the INSERT.
                command.Parameters.Add("@TransactionID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(TransactionID);
                command.Parameters.Add("@VenueID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(VenueID);
                command.Parameters.Add("@DateCreated", OleDbType.Date).Value = DateCreated;
                command.Parameters.Add("@Amount", OleDbType.Currency).Value = Amount;
                command.Parameters.Add("@CreditCardReference", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(CreditCardReference, false);
                command.Parameters.Add("@Comments", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(Comments, false);
                command.Parameters.Add("@LordaliaPerc", OleDbType.Double).Value = LordaliaPerc;
                command.Parameters.Add("@CurrencyCode", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(CurrencyCode, false);
                command.Parameters.Add("@ExchangeRate", OleDbType.Currency).Value = ExchangeRate;
                command.Parameters.Add("@Downloaded", OleDbType.Boolean).Value = Downloaded;
                command.Parameters.Add("@AccountID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(AccountID); ;
                command.Parameters.Add("@ReservationID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(ReservationID); ;
                command.Parameters.Add("@ContactID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(ContactID); ;
                // Success means exactly one row was inserted; only then is a log line with the
                // reference and the amount at two decimals written for the venue.
                retVal = command.ExecuteNonQuery() == 1;
                connection.Close();
                if (retVal)
                    DBCommands.WriteLog("Payment Successful.\nReference: " + CreditCardReference + "\nAmount: " + Amount.ToString("0.00"), VenueID, false);
            }
            catch (Exception e)
            {
                connection.Close();
                DBCommands.WriteLog(e, VenueID);
                throw new Exception("Error saving Transaction", e);
            }
            return retVal;
        }

        #endregion
    }

    public class BidvestBanking
    {
        /// <summary>
        /// Builds the query by appending clauses: a venue match, then optional amount, reference
        /// and currency checks, then the caller's filter text verbatim. A zero Amount or an empty
        /// reference or currency skips that check.
        /// </summary>
        public static List<BidvestTransaction> Search(int VenueID, decimal Amount, string CreditCardReference, string CurrencyCode, string filter, DateTime pDate1, DateTime pDate2)
        {
            BidvestTransaction item;
            List<BidvestTransaction> lstTrans = new List<BidvestTransaction>();
            OleDbConnection connection = DBCommands.newConnection();
            OleDbDataReader reader;

            try
            {
                string sql = "SELECT TransactionID,VenueID,Amount,CreditCardReference,DateCreated,Comments,LordaliaPerc,CurrencyCode,ExchangeRate,Downloaded,AccountID,ReservationID,ContactID FROM BidvestTransactions";
                // The IS NOT NULL branch makes sure a WHERE clause always exists, so every later
                // clause can start with AND.
                if (VenueID > 0)
                    sql += " WHERE VenueID = " + VenueID;
                else
                    sql += " WHERE VenueID IS NOT NULL";
                if (Amount != 0)
                    sql += " AND Amount=" + Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(CreditCardReference))
                    sql += " AND CreditCardReference=" + DBCommands.SQLSetString(CreditCardReference, false);
                if (!string.IsNullOrEmpty(CurrencyCode))
                    sql += " AND CurrencyCode=" + DBCommands.SQLSetString(CurrencyCode, false);
                // filter is appended as is, so it must bring its own leading space and connector,
                // such as " AND ...".
                sql += filter;
                connection.Open();
                OleDbCommand command = new OleDbCommand(sql, connection);
                // The two dates are bound by position to ? markers, which can only come from
                // filter; pDate1 fills the first marker and pDate2 the second.
                command.Parameters.Add("@Date1", OleDbType.Date).Value = pDate1;
                command.Parameters.Add("@Date2", OleDbType.Date).Value = pDate2;
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    item = new BidvestTransaction();
                    // Same column mapping and NULL handling as LoadAll, so a change to the SELECT
                    // list must be mirrored in both methods.
                    item.TransactionID = DBCommands.SQLGetId(reader, 0);
                    item.VenueID = DBCommands.SQLGetId(reader, 1);
                    item.Amount = reader.GetDecimal(2);
                    item.CreditCardReference = reader.GetString(3);
                    item.DateCreated = reader.GetDateTime(4);
                    item.Comments = reader.IsDBNull(5) ? "" : reader.GetString(5);
                    item.LordaliaPerc = reader.GetFloat(6);
                    item.CurrencyCode = reader.GetString(7);
                    item.ExchangeRate = reader.GetDecimal(8);
                    item.Downloaded = reader.GetBoolean(9);
                    item.AccountID = DBCommands.SQLGetId(reader, 10);
                    item.ReservationID = DBCommands.SQLGetId(reader, 11);
                    item.ContactID = DBCommands.SQLGetId(reader, 12);
                    lstTrans.Add(item);
                }
                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                connection.Close();
                DBCommands.WriteLog(ex, -1);
                throw new Exception("Could not search transactions", ex);
            }
            return lstTrans;
        }
    }
}
