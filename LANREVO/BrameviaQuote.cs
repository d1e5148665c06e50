/*
 * Holds one quote row from SdQuotes together with its product lines from SdQuoteProducts, and
 * reads, writes and deletes them with plain SqlClient commands. Each database method opens its own
 * connection from SdlDB.newConnection, closes it on both the normal path and in the catch, and
 * rethrows failures as an Exception with a short message and the original as inner exception. load
 * reads the quote row and then calls loadProducts twice, splitting product rows by their
 * Accommodation flag into two lists. save writes the quote row first and only on success calls
 * saveProducts, which deletes the quote's product rows and inserts both lists again. Id values of
 * -1 or 0 mark "not set", and a QuoteID of zero or less makes save insert instead of update.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// The attribute marks the class for runtime serialization, which covers all the private fields
    /// below.
    /// </summary>
    [Serializable]
    public class BrameviaQuote
    {
        #region PRIVATE VARIABLES

        /// <summary>
        /// Zero or less means the quote has no row yet: save inserts in that case and otherwise
        /// updates the row with this id.
        /// </summary>
        private Int32 mQuoteID;
        /// <summary>
        /// save returns false without writing when neither this nor mOtherAccID is positive.
        /// </summary>
        private Int32 mContactID;
        private Int32 mBookedByContactID;
        private Int32 mOtherAccID;
        /// <summary>
        /// Defaults to 0 in initialise, where most other ids default to -1.
        /// </summary>
        private Int32 mRateNameID;
        private Int32 mConfRateNameID;
        private Int32 mConfTypeID;
        private Int32 mUserID;
        private bool mIsActive;
        private bool mIsWaitlist;
        private string mGroupName;
        private string mRemarks;
        private DateTime mDateCreated;
        private DateTime mDateArrival;
        private DateTime mDateDeparture;
        /// <summary>
        /// Filled by load with the product rows whose Accommodation flag is true, and null when
        /// there are none.
        /// </summary>
        private List<BrameviaQuoteProduct> mAccProducts; // this nefore stroed seperately to record hold accommodation seperately
        /// <summary>
        /// Filled by load with the product rows whose Accommodation flag is false, and null when
        /// there are none.
        /// </summary>
        private List<BrameviaQuoteProduct> mProducts;
        /// <summary>
        /// delete reads this column back from SdQuotes and removes the matching SdCustomRates row
        /// once the quote row is gone.
        /// </summary>
        private Int32 mCustomRateID;
        private Int32 mConfCustomRateID;
        /// <summary>
        /// Stored in the SdQuotes column named Referral.
        /// </summary>
        private Int32 mReferralID;
        /// <summary>
        /// Passed to SdlDB.getNextValue whenever a new QuoteID or QuoteProductID is drawn, so it
        /// must be set before save runs.
        /// </summary>
        private Int32 mVenueID;
        #endregion


        #region PUBLIC VARIABLES

        /// <summary>
        /// One SdQuoteProducts row: the product, head counts for adults and three child bands, and
        /// whether it is accommodation; load reads the counts with GetInt16, so they are 16-bit
        /// values.
        /// </summary>
        public class BrameviaQuoteProduct
        {
            public Int32 ProductID;
            public Int16 Adults;
            public Int16 Child1;
            public Int16 Child2;
            public Int16 Child3;
            /// <summary>
            /// loadProducts uses this flag to choose the list; saveProducts writes the flag as it
            /// stands, so an item whose flag is false but which sits in AccProducts appears in
            /// Products after the next load.
            /// </summary>
            public bool Accommodation;
        }
        public Int32 VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public Int32 ReferralID
        {
            get { return mReferralID; }
            set { mReferralID = value; }
        }
        public Int32 CustomRateID
        {
            get { return mCustomRateID; }
            set { mCustomRateID = value; }
        }
        public Int32 ConfTypeID
        {
            get { return mConfTypeID; }
            set { mConfTypeID = value; }

        }
        public Int32 QuoteID
        {
            get { return mQuoteID; }
            set { mQuoteID = value; }
        }
        public Int32 BookedByContactID
        {
            get { return mBookedByContactID; }
            set { mBookedByContactID = value; }
        }
        public Int32 ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
        public Int32 OtherAccID
        {
            get { return mOtherAccID; }
            set { mOtherAccID = value; }
        }
        public Int32 RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }
        public Int32 UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }
        /// <summary>
        /// LoadAllWaitlistItems filters on this value together with IsWaitlist.
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public bool IsWaitlist
        {
            get { return mIsWaitlist; }
            set { mIsWaitlist = value; }
        }
        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }
        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }
        /// <summary>
        /// save overwrites this with DateTime.Now on insert, and the update statement leaves the
        /// stored value as it is.
        /// </summary>
        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }
        /// <summary>
        /// save stores only the date part, so an arrival at 14:30 comes back from load as midnight
        /// of the same day.
        /// </summary>
        public DateTime DateArrival
        {
            get { return mDateArrival; }
            set { mDateArrival = value; }
        }
        public DateTime DateDeparture
        {
            get { return mDateDeparture; }
            set { mDateDeparture = value; }
        }
        /// <summary>
        /// The setter replaces the list reference; saveProducts writes whatever list is held here
        /// at save time, and a null list writes no accommodation rows.
        /// </summary>
        public List<BrameviaQuoteProduct> AccProducts
        {
            get { return mAccProducts; }
            set { mAccProducts = value; }
        }
        public List<BrameviaQuoteProduct> Products
        {
            get { return mProducts; }
            set { mProducts = value; }
        }

        #endregion

        #region METHODS
        //***************************************************
        // Constructors
        //***************************************************
        public BrameviaQuote(Int32 pQuoteID)
        {
            // A positive id loads from the database and anything else gets the defaults from
            // initialise; the result of load is discarded, so a missing row shows only as QuoteID
            // being -1.
            if (pQuoteID > 0)
            {
                load(pQuoteID);
            }
            else
            {
                initialise();
            }
        }
        /// <summary>
        /// Leaves every field at its CLR default (0, false, null, DateTime.MinValue) rather than
        /// the initialise values; with QuoteID 0, a later save inserts a new row.
        /// </summary>
        public BrameviaQuote() { }

        //***************************************************
        // initialise member variables
        //***************************************************
        public void initialise()
        {
            mQuoteID = -1;
            mContactID = -1;
            mBookedByContactID = -1;
            mOtherAccID = -1;
            // Rate name defaults to 0 while most other ids default to -1; both values count as "no
            // id" in the checks below.
            mRateNameID = 0;
            mConfTypeID = -1;
            mUserID = -1;
            mGroupName = "";
            mRemarks = "";
            mIsActive = true;
            mIsWaitlist = false;
            // Both product lists start as null rather than empty, and saveProducts skips a null
            // list.
            mAccProducts = null;
            mProducts = null;
            // Only a placeholder for a new quote, since save replaces DateCreated with the time of
            // the insert.
            mDateCreated = DateTime.Now;
            mDateArrival = DateTime.Now;
            mCustomRateID = -1;
            mConfCustomRateID = -1;
            mReferralID = 0;
            mVenueID = 0;
            // new quotes default to a 1 night duration
            mDateDeparture = DateTime.Now.AddDays(1);
        }

        //***************************************************
        // load Quote details
        //***************************************************
        public bool load(Int32 pQuoteID)
        {
            bool returnValue = false; ;
            String sqlText;
            SqlCommand cmd;
            SqlDataReader reader;

            // The connection object is created before the id check, but it is opened only inside
            // the try.
            SqlConnection conn = SdlDB.newConnection();

            // A non-positive id returns false without touching any field.
            if (pQuoteID <= 0)
            {
                return false;
            }
            // Reset first so that a missing row leaves the object marked unsaved; all other fields
            // keep whatever values they held before the call.
            mQuoteID = -1;

            try
            {
                // The column order here fixes the ordinal indexes used below, so adding or moving
                // a column means renumbering every reader call.
                sqlText = "SELECT TOP 1 QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated,BookedByContactID,CustomRateID,Referral,VenueID FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();
                conn.Open();
                cmd = new SqlCommand(sqlText, conn);
                reader = cmd.ExecuteReader();
                // Read returns false when no row matches, which leaves returnValue false and the
                // fields unchanged.
                if (reader.Read())
                {
                    returnValue = true;
                    mQuoteID = SdlDB.SQLGetId(reader, 0);
                    mContactID = SdlDB.SQLGetId(reader, 1);
                    mOtherAccID = SdlDB.SQLGetId(reader, 2);
                    mRateNameID = SdlDB.SQLGetId(reader, 3);
                    mUserID = SdlDB.SQLGetId(reader, 4);
                    // A NULL group name or remark becomes an empty string, and stored text is
                    // trimmed of surrounding spaces.
                    if (reader.IsDBNull(5))
                    {
                        mGroupName = "";
                    }
                    else
                    {
                        mGroupName = reader.GetString(5).Trim();
                    }
                    if (reader.IsDBNull(6))
                    {
                        mRemarks = "";
                    }
                    else
                    {
                        mRemarks = reader.GetString(6).Trim();
                    }
                    // GetBoolean and GetDateTime throw on NULL, so these columns must hold values
                    // or load fails with the wrapped exception.
                    mIsActive = reader.GetBoolean(7);
                    mIsWaitlist = reader.GetBoolean(8);
                    mDateArrival = reader.GetDateTime(9);
                    mDateDeparture = reader.GetDateTime(10);
                    mDateCreated = reader.GetDateTime(11);
                    mBookedByContactID = SdlDB.SQLGetId(reader, 12);
                    mCustomRateID = SdlDB.SQLGetId(reader, 13);
                    mReferralID = SdlDB.SQLGetId(reader, 14);
                    mVenueID = SdlDB.SQLGetId(reader, 15);
                }
                // Closed before loadProducts runs, because each loadProducts call opens its own
                // connection.
                reader.Close();
                conn.Close();
                // load product lists
                mAccProducts = loadProducts(true);
                mProducts = loadProducts(false);
            }
            catch (Exception e)
            {
                conn.Close();
                // Any failure here, including one raised inside loadProducts, is wrapped under
                // this message.
                throw new Exception("Could not load the Quote", e);
            }
            return returnValue;
        }

        //***************************************************
        // save current Quote
        //***************************************************
        public bool save()
        {
            bool returnValue = false;
            bool isInsert = false;
            String sqlText;
            SqlCommand cmd;

            SqlConnection conn = SdlDB.newConnection();
            // This check runs before the try, so a ContactID of -1 with an OtherAccID of 0 returns
            // false and writes nothing.
            if ((mContactID <= 0) && (mOtherAccID <= 0))
            {
                // must be at least one person/account selected
                return false;
            }

            try
            {
                // A quote with no stored id is inserted and one with an id is updated.
                if (mQuoteID <= 0)
                {
                    // insert new Quote
                    isInsert = true;
                    // The new id is stored in mQuoteID before the insert runs, so if the insert
                    // throws the field is already positive and a second save call takes the update
                    // branch.
                    mQuoteID = SdlDB.getNextValue(conn, "QuoteID", "SdQuotes", mVenueID);
                    // Id and boolean values are formatted into the text through SdlDB helpers,
                    // while text, dates and the remaining ids go in as parameters; OUTPUT
                    // inserted.QuoteID returns the stored id so ExecuteScalar can read it back.
                    sqlText = "INSERT INTO SdQuotes (QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,BookedByContactID,DateCreated,CustomRateID,Referral,VenueID) OUTPUT inserted.QuoteID VALUES (" +
                        SdlDB.SQLSetIdStr(mQuoteID) +
                        "," + SdlDB.SQLSetIdStr(mContactID) +
                        "," + SdlDB.SQLSetIdStr(mOtherAccID) +
                        "," + SdlDB.SQLSetIdStr(mRateNameID) +
                        "," + SdlDB.SQLSetIdStr(mUserID) +
                        ",@GroupName" +
                        ",@Remarks" +
                        "," + SdlDB.SQLBoolean(mIsActive) +
                        "," + SdlDB.SQLBoolean(mIsWaitlist) +
                        ",@DateArrival" +
                        ",@DateDeparture" +
                        ",@BookedByContactID" +
                        ",@DateCreated" +
                        ",@CustomRateID" +
                        ",@ReferralID" +
                        ",@VenueID" +
                        ")";
                }
                else
                {
                    // update existing Quote
                    sqlText = "UPDATE SdQuotes SET " +
                        "ContactID=" + SdlDB.SQLSetIdStr(mContactID) +
                        ",OtherAccID=" + SdlDB.SQLSetIdStr(mOtherAccID) +
                        ",RateNameID=" + SdlDB.SQLSetIdStr(mRateNameID) +
                        ",UserID=" + SdlDB.SQLSetIdStr(mUserID) +
                        ",GroupName=@GroupName" +
                        ",Remarks=@Remarks" +
                        ",IsActive=" + SdlDB.SQLBoolean(mIsActive) +
                        ",IsWaitlist=" + SdlDB.SQLBoolean(mIsWaitlist) +
                        ",DateArrival=@DateArrival" +
                        ",DateDeparture=@DateDeparture" +
                        ",BookedByContactID=@BookedByContactID" +
                        ",CustomRateID=@CustomRateID" +
                        ",Referral=@ReferralID,VenueID=@VenueID WHERE QuoteID=" +
                        mQuoteID.ToString();
                }

                // The connection opens only after the SQL text is built, and the same command text
                // serves both branches from here on.
                conn.Open();
                cmd = new SqlCommand(sqlText, conn);
                cmd.Parameters.AddWithValue("@GroupName", mGroupName ?? "");
                cmd.Parameters.AddWithValue("@Remarks", mRemarks ?? "");
                // Only the date part is sent for arrival and departure, which drops any time of
                // day.
                cmd.Parameters.Add("@DateArrival", System.Data.SqlDbType.DateTime).Value = mDateArrival.Date;
                cmd.Parameters.Add("@DateDeparture", System.Data.SqlDbType.DateTime).Value = mDateDeparture.Date;
                cmd.Parameters.Add("@BookedByContactID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookedByContactID);

                // DateCreated is sent only on insert, because the update statement has no
                // @DateCreated placeholder and keeps the stored creation date.
                if (isInsert)
                {
                    mDateCreated = DateTime.Now;
                    cmd.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime).Value = mDateCreated;
                }
                cmd.Parameters.Add("@ConfTypeID", System.Data.SqlDbType.Int).Value = mConfTypeID;
                // Custom rate, referral and venue IDs pass through SQLSetIdParm, as
                // BookedByContactID does.
                cmd.Parameters.Add("@CustomRateID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCustomRateID);
                cmd.Parameters.Add("@ReferralID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReferralID);
                cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);

                // An insert counts as success when a positive id comes back, and an update only
                // when exactly one row changed; if the row has left the table the update affects 0
                // rows, returns false and saves no products.
                if (isInsert)
                {
                    // The cast to Int32 requires the QuoteID column returned by OUTPUT to be an
                    // int.
                    mQuoteID = (Int32)cmd.ExecuteScalar();
                    returnValue = (mQuoteID > 0);
                }
                else
                    returnValue = (cmd.ExecuteNonQuery() == 1);

                // Closed before saveProducts, which opens its own connection.
                conn.Close();

                // Products are written only after the quote row is stored; a failure inside
                // saveProducts is caught below and wrapped a second time as "Could not save
                // Quote".
                if (returnValue)
                {
                    // save product and pass counts to database
                    saveProducts();
                }
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not save Quote", e);
            }
            return returnValue;
        }

        //***************************************************
        // Load the products for the Quote
        //***************************************************
        private List<BrameviaQuoteProduct> loadProducts(bool pIsAccommodation)
        {
            String sqlText;
            SqlCommand cmd = null;
            SqlDataReader reader;

            SqlConnection conn = SdlDB.newConnection();
            // Collects the rows of the requested kind before they are copied into the returned
            // list.
            List<BrameviaQuoteProduct> dList = new List<BrameviaQuoteProduct>();
            BrameviaQuoteProduct rec = null;
            // Stays null unless at least one row matches, so callers get null rather than an empty
            // list.
            List<BrameviaQuoteProduct> retList = null;
            try
            {
                // Every product row of the quote is read and the filtering is done in C#, so the
                // two calls from load each read all rows.
                sqlText = "SELECT ProductID,Adults,Child1,Child2,Child3,Accommodation FROM SdQuoteProducts WHERE QuoteID=" + mQuoteID;
                conn.Open();
                cmd = new SqlCommand(sqlText, conn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    rec = new BrameviaQuoteProduct();
                    rec.ProductID = SdlDB.SQLGetId(reader, 0);
                    // The count columns are read as 16-bit integers, and a NULL in any of them
                    // makes GetInt16 throw.
                    rec.Adults = reader.GetInt16(1);
                    rec.Child1 = reader.GetInt16(2);
                    rec.Child2 = reader.GetInt16(3);
                    rec.Child3 = reader.GetInt16(4);
                    rec.Accommodation = reader.GetBoolean(5);

                    // Example: for three rows of which two are accommodation, the call with true
                    // returns those two and the call with false returns the third.
                    if (pIsAccommodation)
                    {
                        if (rec.Accommodation)
                        {
                            dList.Add(rec);
                        }
                    }
                    else
                    {
                        if (!rec.Accommodation)
                        {
                            dList.Add(rec);
                        }
                    }
                }
                // Both are closed before the copy below, which needs no database access.
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not load products", e);
            }
            // put it in array
            if (dList.Count > 0)
            {
                // A fresh list is built only when rows were found, which keeps null as the result
                // for zero rows.
                retList = new List<BrameviaQuoteProduct>();

                for (Int32 i = 0; i < dList.Count; i++)
                {
                    retList.Add(dList[i]);
                }
            }
            return retList;
        }

        //***************************************************
        // Save the products for the Quote
        //***************************************************
        private void saveProducts()
        {
            Int32 quoteProductID = -1;
            String sqlText;
            SqlCommand cmd = null;

            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // The delete and every insert share this one connection.
                conn.Open();

                // delete any existing products
                sqlText = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + mQuoteID;
                // Replacing all rows this way means that with both lists null the quote ends up
                // with no product rows; the statements run one at a time without a transaction, so
                // an exception after the delete leaves only the rows inserted up to that point.
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();
                if (mAccProducts != null)
                {
                    for (var accIndex = 0; accIndex < mAccProducts.Count; accIndex++)
                    {
                        // Each row draws a new QuoteProductID, so product row ids change on every
                        // save.
                        quoteProductID = SdlDB.getNextValue(conn, "QuoteProductID", "SdQuoteProducts", mVenueID);
                        // The Accommodation value comes from the item's own flag, not from the
                        // list it sits in.
                        sqlText = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3,Accommodation) VALUES (" +
                            SdlDB.SQLSetIdStr(quoteProductID) +
                            "," + SdlDB.SQLSetIdStr(mQuoteID) +
                            "," + SdlDB.SQLSetIdStr(mAccProducts[accIndex].ProductID) +
                            "," + mAccProducts[accIndex].Adults.ToString() +
                            "," + mAccProducts[accIndex].Child1.ToString() +
                            "," + mAccProducts[accIndex].Child2.ToString() +
                            "," + mAccProducts[accIndex].Child3.ToString() +
                            "," + SdlDB.SQLBoolean(mAccProducts[accIndex].Accommodation) +
                            ")";
                        cmd = new SqlCommand(sqlText, conn);
                        cmd.ExecuteNonQuery();
                    }
                }

                // Non-accommodation items are inserted after the accommodation ones; the order
                // only affects which QuoteProductID values each row gets.
                if (mProducts != null)
                {
                    for (var productIndex = 0; productIndex < mProducts.Count; productIndex++)
                    {
                        quoteProductID = SdlDB.getNextValue(conn, "QuoteProductID", "SdQuoteProducts", mVenueID);
                        sqlText = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3,Accommodation) VALUES (" +
                            SdlDB.SQLSetIdStr(quoteProductID) +
                            "," + SdlDB.SQLSetIdStr(mQuoteID) +
                            "," + SdlDB.SQLSetIdStr(mProducts[productIndex].ProductID) +
                            "," + mProducts[productIndex].Adults.ToString() +
                            "," + mProducts[productIndex].Child1.ToString() +
                            "," + mProducts[productIndex].Child2.ToString() +
                            "," + mProducts[productIndex].Child3.ToString() +
                            "," + SdlDB.SQLBoolean(mProducts[productIndex].Accommodation) +
                            ")";
                        cmd = new SqlCommand(sqlText, conn);
                        cmd.ExecuteNonQuery();
                    }
                }
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not save products", e);
            }
        }

        //***************************************************
        // delete transaction
        //***************************************************
        public bool deleteTransaction(Int32 pQuoteTransactionID)
        {
            bool returnValue = false;
            String sqlText;
            SqlCommand cmd = null;

            SqlConnection conn = SdlDB.newConnection();

            // A non-positive id returns false before the connection is opened.
            if (pQuoteTransactionID <= 0)
            {
                return false;
            }
            try
            {
                // A single statement removes the transaction and every row whose
                // LevySource_TransactionID refers to it.
                sqlText = "DELETE FROM SdQuoteTransactions WHERE QuoteTransactionID=" + pQuoteTransactionID + " OR LevySource_TransactionID=" + pQuoteTransactionID;
                conn.Open();
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                // True once the statement runs, even when no row matched.
                returnValue = true;
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not delete transaction", e);
            }
            return returnValue;
        }

        //***************************************************
        // changeQuoteTransID
        //***************************************************
        public bool changeQuoteTransID(int pQuoteID, int pOldProductID, int pNewProductID)
        {
            bool returnValue = false;
            String sqlText;
            SqlCommand cmd = null;

            SqlConnection conn = SdlDB.newConnection();

            try
            {

                // This local string is the value written to Comments below.
                string comments = "";

                conn.Open();
                // Every transaction of the quote that points at the old product is moved to the
                // new one, and each matched row's Comments is rewritten from the local comments
                // string.
                sqlText = "UPDATE SdQuoteTransactions SET ProductID=" + pNewProductID + ",Comments=" + SdlDB.setString(comments, false) + " WHERE QuoteID=" + pQuoteID + " AND ProductID=" + pOldProductID;
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();
                conn.Close();
                // True once the statement runs, whatever the number of rows changed.
                returnValue = true;
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not delete transaction", e);
            }
            return returnValue;
        }

	

        //***************************************************
        // Delete Quote record
        //***************************************************
        public static bool delete(Int32 pQuoteID)
        {
            bool returnValue = false;
            Int32 rateID = -1;
            String sqlText;
            SqlCommand cmd;
            SqlDataReader reader;

            SqlConnection conn = SdlDB.newConnection();

            // A non-positive id returns false before the connection is opened.
            if (pQuoteID <= 0)
            {
                return returnValue;
            }
            try
            {
                // Set only when the quote row is found, so a missing quote skips the rate delete.
                bool deleteRate = false;
                conn.Open();

                // Notes, transactions and product rows that refer to the quote are removed before
                // the quote row itself; none of these statements share a transaction, so a failure
                // partway leaves the earlier deletes in place.
                sqlText = "DELETE FROM SdNotes WHERE QuoteID=" + pQuoteID;
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();


                sqlText = "DELETE FROM SdQuoteTransactions WHERE QuoteID=" + pQuoteID;
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();

                sqlText = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + pQuoteID;
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();

                // Get the rateID stored at the same time as the quote
                // We are going to delete that rate, but not yet
                sqlText = "SELECT CustomRateID FROM SdQuotes WHERE QuoteID=" + pQuoteID;
                // The rate id must be read before the quote row goes, because after that delete
                // nothing left records which rate belonged to it.
                cmd = new SqlCommand(sqlText, conn);
                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    rateID = SdlDB.SQLGetId(reader, 0);
                    deleteRate = true;
                }
                // The reader is closed before the next command, because a connection without
                // multiple active result sets allows only one open reader.
                reader.Close();

                // Delete the quote
                sqlText = "DELETE FROM SdQuotes WHERE QuoteID=" + pQuoteID;
                cmd = new SqlCommand(sqlText, conn);
                cmd.ExecuteNonQuery();

                // Only now do we delete rates if we can
                if (deleteRate)
                {
                    // Only a positive rate id is deleted; -1 or 0 means the quote had no custom
                    // rate.
                    if (rateID > 0)
                    {
                        sqlText = "DELETE FROM SdCustomRates WHERE CustomRateID = " + rateID;
                        cmd = new SqlCommand(sqlText, conn);
                        cmd.ExecuteNonQuery();
                    }
                }

                reader.Close();
                conn.Close();
                // Returns true once every statement has run, even when no quote row matched.
                returnValue = true;
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not delete quote", e);
            }
            return returnValue;
        }

        //***************************************************
        // get display name for a primary contact
        //***************************************************
        public static string GetGuestDisplayName(Int32 pQuoteID)
        {
            String returnValue = "";
            String sqlText;
            SqlCommand cmd;
            SqlDataReader reader;

            SqlConnection conn = SdlDB.newConnection();

            try
            {
                // The subquery finds the quote's ContactID; under default SQL Server settings, if
                // either name part is NULL the joined name is NULL, and the code below turns that
                // into an empty string.
                sqlText = "SELECT Firstname + ' ' + Lastname FROM sdContacts WHERE sdContacts.ContactID = (SELECT ContactID FROM SdQuotes WHERE QuoteID = " + pQuoteID + ")";
                cmd = new SqlCommand(sqlText, conn);
                conn.Open();

                reader = cmd.ExecuteReader();

                // A missing quote or contact gives no row, so the method returns an empty string.
                if (reader.Read())
                {
                    returnValue = reader.IsDBNull(0) ? "" : reader.GetString(0).Trim();
                }
                reader.Close();
                // cmd.Connection is conn, so this closes the same connection opened above.
                cmd.Connection.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not load the guest details", e);
            }

            return returnValue;
        }

        //***************************************************
        // Load waitlist items
        //***************************************************
        public static BrameviaQuote[] LoadAllWaitlistItems(bool isActive)
        {
            // Stays null when SdQuotes has no rows at all, which differs from the empty array
            // returned when rows exist but none match.
            BrameviaQuote[] retQuotes = null;
            Int32 i = 0;
            Int32 iRecCount = 0;
            String sqlText;
            SqlCommand cmd;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                // find out how many we are retrieving
                iRecCount = SdlDB.countRows("SdQuotes", "WHERE QuoteID IS NOT NULL", conn);
                // The count covers every quote, not only waitlisted ones, so the array is an upper
                // bound that is shrunk afterwards: 50 quotes of which 7 are waitlisted at the
                // requested activity state give an array of 50 cut to 7.
                if (iRecCount > 0)
                {
                    // get quotes
                    retQuotes = new BrameviaQuote[iRecCount];

                    sqlText = "SELECT  QuoteID,ContactID,OtherAccID,BookedByContactID,DateArrival,DateDeparture,Remarks,IsActive,IsWaitlist,UserID,VenueID FROM SdQuotes";
                    if (isActive)
                        sqlText += " WHERE IsActive=" + SdlDB.SQLBoolean(true);
                    else
                        sqlText += " WHERE IsActive=" + SdlDB.SQLBoolean(false);
                    // Only waitlisted quotes are kept, in addition to the active or inactive
                    // filter chosen above.
                    sqlText += " AND IsWaitlist=" + SdlDB.SQLBoolean(true);
                    conn.Open();
                    cmd = new SqlCommand(sqlText, conn);
                    reader = cmd.ExecuteReader();
                    i = 0;
                    while (reader.Read())
                    {
                        // Stops if more rows arrive than were counted, so the array index never
                        // runs past its length.
                        if (i >= iRecCount)
                        {
                            break;
                        }

                        // These objects are only partly filled: group name, rate ids, DateCreated
                        // and both product lists keep CLR defaults, and saving one as it is would
                        // write those defaults over the stored values.
                        retQuotes[i] = new BrameviaQuote();
                        retQuotes[i].mQuoteID = SdlDB.SQLGetId(reader, 0);
                        retQuotes[i].mContactID = SdlDB.SQLGetId(reader, 1);
                        retQuotes[i].mOtherAccID = SdlDB.SQLGetId(reader, 2);
                        retQuotes[i].mBookedByContactID = SdlDB.SQLGetId(reader, 3);
                        retQuotes[i].mDateArrival = reader.GetDateTime(4);
                        retQuotes[i].mDateDeparture = reader.GetDateTime(5);
                        if (reader.IsDBNull(6))
                        {
                            retQuotes[i].mRemarks = "";
                        }
                        else
                        {
                            retQuotes[i].mRemarks = reader.GetString(6).Trim();
                        }
                        retQuotes[i].mIsActive = reader.GetBoolean(7);
                        retQuotes[i].mIsWaitlist = reader.GetBoolean(8);
                        retQuotes[i].mUserID = SdlDB.SQLGetId(reader, 9);
                        retQuotes[i].mVenueID = SdlDB.SQLGetId(reader, 10);
                        i++;
                    }
                    reader.Close();
                    // Cuts the array to the number of rows read, which gives a length of 0 when
                    // nothing matched.
                    Array.Resize(ref retQuotes, i);
                    conn.Close();
                }
                // The return sits inside the try, so a failure at any step reaches the catch and
                // is wrapped as "Could not load Quotes".
                return retQuotes;
            }
            catch (Exception e)
            {
                conn.Close();
                throw new Exception("Could not load Quotes", e);
            }
        }
        //***************************************************
        // Get display name for booking contact in quote
        public static string GetBookedByContactPersonDisplayName(Int32 pContactID)
        {
            // Only negative ids return an empty string here; zero is passed on to SdlContact.load.
            if (pContactID < 0)
                return "";

            SdlContact pCon = new SdlContact();
            // The result of load is not checked, so the display name is whatever getDisplayName
            // gives for the contact in its current state.
            pCon.load(pContactID);
            return pCon.getDisplayName();
        }
        #endregion
    }

}
