/*
 * Holds one row of GarletorGLCodes and moves ledger-code data between that table and the program
 * through OleDb. An instance is reset by initialise, which the constructor calls, and filled from
 * one row by load. The static getters each read a single column for a given code ID, and
 * getGLCodeID looks a code up by the item it is tied to. saveAll replaces the whole table with an
 * array of instances and writes the new IDs back into them. emptyCodesExist reports whether any
 * active payment type, product, levy or expense type has no code row, and each database method
 * returns a fixed result at once when GarletorDB.Active is false.
 */
using System;
using System.Data;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// One row of GarletorGLCodes: a ledger account tied to a venue and to at most one product,
	/// payment type, expense type or levy.
	/// </summary>
	public class GarletorGLCode
	{
		#region Fields (11) 

		/// <summary>
		/// -1 marks an unset ID here and in the other ID fields; the constructor's call to
		/// initialise resets them all, and it replaces this venue value with the active venue.
		/// </summary>
		private int mGLCodeID = -1;
		private string mGLAccount = "";
        private string mGLAccountDescription = "";
		private int mVenueID = -1;
		private int mProductID = -1;
		private int mLevyID = -1;
		private int mPaymentTypeID = -1;
		private int mExpenseTypeID = -1;
        private string mDefaultAccount = "";
        private string mReverseAccount = "";
        private bool mGenerateReversal = false;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// constructor
		/// </summary>
		public GarletorGLCode()
		{
			// initialise
			initialise();
		}

		#endregion Constructors 

		#region Properties (11) 

		/// <summary>
		/// GLCodeID
		/// </summary>
		public int GLCodeID
		{
			get { return mGLCodeID; }
			// saveAll overwrites this with a fresh sequence value for every entry it stores, so an
			// ID set by a caller is not kept in the table.
			set	{ mGLCodeID=value; }
		}

		/// <summary>
		/// GLAccount
		/// </summary>
		public string GLAccount
		{
			// saveAll stores an entry only when this is non-null and not blank after trimming, and
			// writes it trimmed with single quotes doubled.
			get { return mGLAccount; }
			set	
            { 
                mGLAccount = value; 
            }
		}

        public string GLAccountDescription
        {
            get { return mGLAccountDescription; }
            set
            {
                mGLAccountDescription = value;
            }
        }

        public string DefaultAccount
        {
            get { return mDefaultAccount; }
            set
            {
                mDefaultAccount = value;
            }
        }

        /// <summary>
        /// When saved, a null or blank value here is written as NULL rather than as an empty
        /// string.
        /// </summary>
        public string ReverseAccount
        {
            get { return mReverseAccount; }
            set
            {
                mReverseAccount = value;
            }
        }

        public bool GenerateReversal
        {
            get { return mGenerateReversal; }
            set
            {
                mGenerateReversal = value;
            }
        }

		/// <summary>
		/// VenueID
		/// </summary>
		public int VenueID
		{
			// saveAll writes this number straight into the INSERT, so the default from initialise
			// (the active venue) is what gets stored unless a caller changes it.
			get { return mVenueID; }
			set	 { mVenueID=value; }
		}

		/// <summary>
		/// ProductID
		/// </summary>
		public int ProductID
		{
			// getGLCodeID checks this link before the payment type, expense type and levy links,
			// so one code row is meant to be found through one item.
			get { return mProductID; }
			set	 { mProductID=value; }
		}

		/// <summary>
		/// LevyID
		/// </summary>
		public int LevyID
		{
			get { return mLevyID; }
			set	{ mLevyID=value; }
		}

		/// <summary>
		/// PaymentTypeID
		/// </summary>
		public int PaymentTypeID
		{
			get { return mPaymentTypeID; }
			set	 { mPaymentTypeID=value; }
		}

		/// <summary>
		/// ExpenseTypeID
		/// </summary>
		public int ExpenseTypeID
		{
			get { return mExpenseTypeID; }
			set	 { mExpenseTypeID=value; }
		}

		#endregion Properties 

		#region Methods (10) 

		/// <summary>
		/// initialise
		/// </summary>
		public void initialise()
		{
			// Returns every field to its unset state. The venue is taken from
			// GarletorVenues.ActiveVenueID at the moment of the call, so a new object belongs to
			// whichever venue is then active.
			mGLCodeID = -1;
			mGLAccount = "";
			mGLAccountDescription = "";
			mVenueID = GarletorVenues.ActiveVenueID;
			mProductID = -1;
			mLevyID = -1;
			mPaymentTypeID = -1;
			mExpenseTypeID = -1;
            mDefaultAccount = "";
            mReverseAccount = "";
            mGenerateReversal = false;
        }

		/// <summary>
		/// load
		/// </summary>
		public bool load(int pGLCodeID)
		{
			// Returns true only when a row with the given ID was read into this object; the
			// object's fields are set from that one row.
			bool value = false;
			string aSql;
			OleDbCommand aCommand;
			OleDbDataReader aReader;
			OleDbConnection aConnection = GarletorDB.newConnection();
			// Neither early return changes any field, so a call with 0 or a negative ID leaves the
			// object as it was.
			if (pGLCodeID <= 0) return false;
			if (!GarletorDB.Active) return false;
    		// Set before the query, so a valid ID that matches no row leaves GLCodeID at 0 while
    		// the other fields keep their previous values; for example, load(5) with no row 5
    		// returns false with GLCodeID 0.
    		mGLCodeID = 0;
			try
			{
			    aSql = "SELECT TOP 1 "+
				       " GLCodeID,GLAccount,GLAccountDescription,DefaultAccount,VenueID,ExpenseTypeID,ProductID,LevyID,PaymentTypeID,ReverseAccount,GenerateReversal"+
				       " FROM GarletorGLCodes"+
				       " WHERE GLCodeID=" + pGLCodeID.ToString();
			    aConnection.Open();
			    aCommand = new OleDbCommand(aSql, aConnection);
			    aReader = aCommand.ExecuteReader();
			    if (aReader.Read())
			    {
                    value = true;
                    // The column order of the SELECT fixes these ordinals, so the list and the
                    // reads must change together.
                    mGLCodeID = aReader.GetInt32(0);
                    // GLAccount is read as stored and not trimmed, while the description, default
                    // and reverse accounts are trimmed and turn NULL into an empty string.
                    mGLAccount = aReader.GetString(1);
                    if (aReader.IsDBNull(2)) { mGLAccountDescription = ""; } else { mGLAccountDescription = aReader.GetString(2).Trim(); }
                    if (aReader.IsDBNull(3)) { mDefaultAccount = ""; } else { mDefaultAccount = aReader.GetString(3).Trim(); }
                    mVenueID = GarletorDB.SQLGetId(aReader, 4);
                    mExpenseTypeID = GarletorDB.SQLGetId(aReader, 5);
                    mProductID = GarletorDB.SQLGetId(aReader, 6);
                    mLevyID = GarletorDB.SQLGetId(aReader, 7);
                    mPaymentTypeID = GarletorDB.SQLGetId(aReader, 8);
                    if (aReader.IsDBNull(9)) { mReverseAccount = ""; } else { mReverseAccount = aReader.GetString(9).Trim(); }
                    // GetBoolean needs the column to come back as a boolean type from the
                    // provider; a value of another type makes this throw, which the catch below
                    // wraps.
                    mGenerateReversal = aReader.GetBoolean(10);
			    }
			    aReader.Close();
			    aConnection.Close();
			}
			catch (Exception e)
			{
				// On any failure the connection is closed and the error is rethrown wrapped, so a
				// caller sees "Could not load the GL Code" with the original as its inner
				// exception.
				aConnection.Close();
				throw new Exception("Could not load the GL Code", e);
			}
			return value;
		}

        /// <summary>
        /// gets the ID of the GLCode used by the item specified else -1
        /// </summary>
        public static int getGLCodeID(int productID, int paymentID, int expenseID, int levyID)
        {
            // Stays -1 when the database is inactive or no row matches.
            int value = -1;
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return -1;
            try
            {
                aSql = "SELECT GLCodeID FROM GarletorGLCodes";
                // Only the first positive ID is used, in the order product, payment type, expense
                // type, levy; for example, getGLCodeID(0, 7, 3, 0) filters on PaymentTypeID=7 and
                // ignores expense type 3.
                if (productID > 0)
                {
                    aSql = aSql + " WHERE ProductID=" + productID.ToString();
                }
                else if (paymentID > 0)
                {
                    aSql = aSql + " WHERE PaymentTypeID=" + paymentID.ToString();
                }
                else if (expenseID > 0)
                {
                    aSql = aSql + " WHERE ExpenseTypeID=" + expenseID.ToString();
                }
                else if (levyID > 0)
                {
                    aSql = aSql + " WHERE LevyID=" + levyID.ToString();
                }
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                // Only the first returned row is read; the query has no ORDER BY, so if several
                // rows match, the database decides which ID comes back.
                if (aReader.Read())
                {
                    value = aReader.GetInt32(0);
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        /// <summary>
        /// gets the GLAccount value associated with pGLCodeID (or empty string).
        /// </summary>
        public static string getGLAccount(int pGLCodeID)
        {
            // The static getters each open and close their own connection for one column, so
            // reading several values for one code costs one round trip per value where load needs
            // only one.
            string value = "";
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return "";
            try
            {
                aSql = "SELECT GLAccount FROM GarletorGLCodes WHERE GLCodeID="+pGLCodeID.ToString();
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                if (aReader.Read())
                {
                    // No IsDBNull check is made here, unlike the other string getters, so the
                    // column is read as a string as it comes.
                    value = aReader.GetString(0).Trim();
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        public static string getGLAccountDescription(int pGLCodeID)
        {
            // Returns an empty string when the database is inactive, when no row has the ID, or
            // when the stored description is NULL.
            string value = "";
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return "";
            try
            {
                aSql = "SELECT GLAccountDescription FROM GarletorGLCodes WHERE GLCodeID="+pGLCodeID.ToString();
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                if (aReader.Read())
                {
                    if (aReader.IsDBNull(0)) { value = ""; } else { value = aReader.GetString(0).Trim(); }
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        public static string getDefaultAccount(int pCodeID)
        {
            // Same pattern as getGLAccountDescription: an empty string for an inactive database, a
            // missing row or a NULL value, otherwise the trimmed text.
            string value = "";
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return "";
            try
            {
                aSql = "SELECT DefaultAccount FROM GarletorGLCodes WHERE GLCodeID=" + pCodeID.ToString();
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                if (aReader.Read())
                {
                    if (aReader.IsDBNull(0)) { value = ""; } else { value = aReader.GetString(0).Trim(); }
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        public static string getReverseAccount(int pCodeID)
        {
            // An empty string here covers both a missing row and a NULL or blank stored value, so
            // callers cannot tell them apart from the result.
            string value = "";
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return "";
            try
            {
                aSql = "SELECT ReverseAccount FROM GarletorGLCodes WHERE GLCodeID=" + pCodeID.ToString();
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                if (aReader.Read())
                {
                    if (aReader.IsDBNull(0)) { value = ""; } else { value = aReader.GetString(0).Trim(); }
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        public static bool getGenerateReversal(int pCodeID)
        {
            // False is returned both for a code whose flag is off and for an ID with no row.
            bool value = false;
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            if (!GarletorDB.Active) return false;
            try
            {
                aSql = "SELECT GenerateReversal FROM GarletorGLCodes WHERE GLCodeID=" + pCodeID.ToString();
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                if (aReader.Read())
                {
                    value = aReader.GetBoolean(0);
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check value", e);
            }
            return value;
        }

        /// <summary>
        /// Save all Codes
        /// </summary>
        public static void saveAll(GarletorGLCode[] pGLCodes)
        {
            // Replaces the table's whole contents: every existing row is deleted and each usable
            // entry is inserted again under a new ID, all on one connection and transaction.
            string aSql;
            OleDbCommand aCommand;
            OleDbTransaction aTransaction;
            OleDbConnection aConnection = GarletorDB.newConnection();
            // Returns before opening anything, so an inactive database leaves both the table and
            // the array untouched.
            if (!GarletorDB.Active) return;
            // open the database
            aConnection.Open();
            // The transaction starts before the delete, so nothing changes in the table for other
            // readers until the commit below.
            aTransaction = aConnection.BeginTransaction();
            // Delete the existing Codes
            aSql = "DELETE FROM GarletorGLCodes";
            try
            {
                aCommand = new OleDbCommand(aSql, aConnection, aTransaction);
                // The delete and the inserts run in one transaction, which closing the connection
                // on a failure rolls back, so the existing codes stay.
                aCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not delete GLCodes", e);
            }
            // If there are no Codes to save then skip this part
            if (pGLCodes != null)
            {
                if (pGLCodes.Length > 0)
                {
                    for (int i = 0; i < pGLCodes.Length; i++)
                    {
                        if (pGLCodes[i].GLAccount != null)
                        {
                            // Entries skipped for a blank account are not stored and keep whatever
                            // GLCodeID they had.
                            if (pGLCodes[i].GLAccount.Trim() != "")
                            {
                                // Each saved entry gets a new ID written back into the object, so
                                // the caller's array carries the stored IDs after the call. The
                                // sequence is taken on a connection of its own, outside the
                                // transaction.
                                try
                                {
                                    // The ID is set on the object before its INSERT runs, so if a
                                    // later insert fails, entries handled earlier keep new IDs
                                    // even though their rows are not committed.
                                    pGLCodes[i].mGLCodeID = GarletorSequence.getNextValue(GarletorDB.newConnection(),"GarletorGLCodes");
                                }
                                catch (Exception e)
                                {
                                    aConnection.Close();
                                    throw new Exception("Could not save GLCodes", e);
                                }
                                // Text values are built into the SQL string; the account and
                                // reverse account have their single quotes doubled here, while the
                                // description and default account go through GarletorDB.SQLString.
                                aSql =  "INSERT INTO GarletorGLCodes (GLCodeID,GLAccount,GLAccountDescription,DefaultAccount,VenueID,ExpenseTypeID,ProductID,LevyID,PaymentTypeID,ReverseAccount,GenerateReversal) VALUES (" +
                                    GarletorDB.SQLSetIdStr(pGLCodes[i].mGLCodeID) + ",'"+
                                    pGLCodes[i].mGLAccount.Trim().Replace("'", "''") + "'," +
                                    GarletorDB.SQLString(pGLCodes[i].mGLAccountDescription, true) + "," +
                                    GarletorDB.SQLString(pGLCodes[i].mDefaultAccount, true) + "," +
                                    pGLCodes[i].mVenueID.ToString() + "," +
                                    GarletorDB.SQLSetIdStr(pGLCodes[i].mExpenseTypeID) + "," +
                                    GarletorDB.SQLSetIdStr(pGLCodes[i].mProductID) + "," +
                                    GarletorDB.SQLSetIdStr(pGLCodes[i].mLevyID) + "," +
                                    GarletorDB.SQLSetIdStr(pGLCodes[i].mPaymentTypeID) + "," +
                                    ((pGLCodes[i].mReverseAccount != null && pGLCodes[i].mReverseAccount.Trim().Length > 0) ? "'" + pGLCodes[i].mReverseAccount.Trim().Replace("'", "''") + "'" : "NULL") + "," +
                                    GarletorDB.SQLBoolean(pGLCodes[i].mGenerateReversal) + ")";
                                try
                                {
                                    aCommand = new OleDbCommand(aSql, aConnection, aTransaction);
                                    aCommand.ExecuteNonQuery();
                                }
                                catch (Exception e)
                                {
                                    aConnection.Close();
                                    throw new Exception("Could not save GLCodeID=" + pGLCodes[i].mGLCodeID, e);
                                }
                            }
                        }
                    }
                }
            }
            // Commit is reached only when the delete and every insert succeeded; each failure path
            // above closes the connection and throws first.
            aTransaction.Commit();
            // close the database
            aConnection.Close();
        }

        /// <summary>
        /// determines whether any Codes are empty - returns true if empty codes exist
        /// </summary>
        public static bool emptyCodesExist()
        {
            // Holds the sum of the four counts; more than zero means at least one active item has
            // no code.
            int value = 0;
            string aSql;
            OleDbCommand aCommand;
            OleDbDataReader aReader;
            OleDbConnection aConnection = GarletorDB.newConnection();
            // An inactive database reports that empty codes exist, the opposite of the other
            // methods' empty results, so a caller checking before going on is stopped.
            if (!GarletorDB.Active) return true;
            try
            {
                // Each subquery counts active items in one table that have no code row pointing at
                // them; the query has no outer table, so it always returns exactly one row.
                aSql = "SELECT"+
                       " (SELECT COUNT(*) AS Expr1 FROM GarletorPaymentTypes WHERE (PaymentTypeID NOT IN (SELECT PaymentTypeID FROM GarletorGLCodes AS GarletorGLCodes_1 WHERE (PaymentTypeID = GarletorPaymentTypes.PaymentTypeID))) AND (IsActive = 1)) AS Expr1,"+
                       " (SELECT COUNT(*) AS Expr1 FROM GarletorProducts WHERE (ProductID NOT IN (SELECT ProductID FROM GarletorGLCodes AS GarletorGLCodes_2 WHERE (ProductID = GarletorProducts.ProductID))) AND (IsActive = 1)) AS Expr2,"+
                       " (SELECT COUNT(*) AS Expr1 FROM GarletorLevies WHERE (LevyID NOT IN (SELECT LevyID FROM GarletorGLCodes AS GarletorGLCodes_3 WHERE (LevyID = GarletorLevies.LevyID))) AND (IsActive = 1)) AS Expr3,"+
                       " (SELECT COUNT(*) AS Expr1 FROM GarletorExpenseTypes WHERE (ExpenseTypeID NOT IN (SELECT ExpenseTypeID FROM GarletorGLCodes AS GarletorGLCodes_4 WHERE (ExpenseTypeID = GarletorExpenseTypes.ExpenseTypeID))) AND (IsActive = 1)) AS Expr4";
                aConnection.Open();
                aCommand = new OleDbCommand(aSql, aConnection);
                aReader = aCommand.ExecuteReader();
                // The single row holds the four counts, even when GarletorGLCodes has no rows.
                if (aReader.Read())
                {
                    // For example, counts of 0, 2, 0 and 1 give 3, so the method returns true;
                    // only all four at zero gives false.
                    value = aReader.GetInt32(0);
                    value += aReader.GetInt32(1);
                    value += aReader.GetInt32(2);
                    value += aReader.GetInt32(3);
                }
                aReader.Close();
                aConnection.Close();
            }
            catch (Exception e)
            {
                aConnection.Close();
                throw new Exception("Could not check values", e);
            }
            // Only active rows (IsActive = 1) are counted, so inactive items without codes never
            // make this true.
            return (value > 0);
        }

		#endregion Methods 
    }
}
