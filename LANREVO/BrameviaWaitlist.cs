/*
 * Handles a waitlist entry stored in SdWaitlists together with its product rows in
 * SdWaitlistProducts. Those products are split in memory into accommodation and other products by
 * their Accommodation flag. A BrameviaWaitlist is filled by load, or by initialise for a new
 * entry. save then inserts or updates the header row and, on success, calls saveProducts, which
 * deletes every stored product for the entry and inserts the two lists again. Static helpers
 * delete an entry with its dependent rows, list entries for a venue and channel, and build display
 * names. Each database step opens and closes its own connection, and the steps share no
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
namespace LANREVO
{
    /// <summary>
    /// Summary description for BrameviaWaitlist.
    /// </summary>
    [Serializable]
	public class BrameviaWaitlist
	{

        /// <summary>
        /// Waitlist Product
        /// </summary>
        public class BrameviaWaitlistProduct
        {
            /// <summary>
            /// Product ID
            /// </summary>
            public int ProductID;
            /// <summary>
            /// Adults
            /// </summary>
            public short Adults;
            /// <summary>
            /// Child 1
            /// </summary>
            public short Child1;
            /// <summary>
            /// Child 2
            /// </summary>
            public short Child2;
            /// <summary>
            /// Child 3
            /// </summary>
            public short Child3;
            /// <summary>
            /// Accommodation
            /// </summary>
            public bool Accommodation;
            /// <summary>
            /// Venue ID
            /// </summary>
            public int VenueID;
            /// <summary>
            /// Channel ID
            /// </summary>
            public int ChannelID;

            /// <summary>
            /// These per-day prices load as 0 when the column is NULL, and priceParms writes them
            /// back as decimal parameters when the products are saved again.
            /// </summary>
            public decimal PricePerDayUnit;
            public decimal PricePerDaySingle;
            public decimal PricePerDayExtraAdult;
            public decimal PricePerDayChild1;
            public decimal PricePerDayChild2;
            public decimal PricePerDayChild3;
        }

		/// <summary>
		/// A value of zero or less means the entry is not stored yet. save then inserts the row and
		/// replaces this value with the WaitlistID returned by the INSERT's OUTPUT clause.
		/// </summary>
		private	int	mWaitlistID;
		private	int	mContactID;
        private int mBookedByContactID;
		private	int	mOtherAccID;
		private	int	mRateNameID;
		private	int	mUserID;
		private	bool	mIsActive;
		private	bool	mIsWaitlist;
		private	string	mGroupName;
		private	string	mRemarks;
        private DateTime mDateCreated;
		private	DateTime	mDateArrival;
		private	DateTime	mDateDeparture;
        /// <summary>
        /// After load, each list is either null or holds at least one product, because loadProducts
        /// returns null when nothing matches. saveProducts writes nothing for a null list and
        /// nothing for an empty one.
        /// </summary>
        private List<BrameviaWaitlistProduct> mAccProducts;
        private List<BrameviaWaitlistProduct> mProducts;
        private int mReferralID;
        private int mChannelID;
        private int mVenueID;

        /// <summary>
        /// Venue ID
        /// </summary>
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        /// <summary>
        /// Channel ID
        /// </summary>
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        /// <summary>
        /// Referral ID
        /// </summary>
        public int ReferralID
        {
            get { return mReferralID; }
            set { mReferralID = value; }
        }
        /// <summary>
        /// WaitlistID
        /// </summary>
        public int WaitlistID
        {
            get { return mWaitlistID; }
            set { mWaitlistID = value; }
        }
        /// <summary>
        /// BookedByContactID
        /// </summary>
        public int BookedByContactID
        {
            get { return mBookedByContactID; }
            set { mBookedByContactID = value; }
        }
        /// <summary>
        /// ContactID
        /// </summary>
        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
        /// <summary>
		/// OtherAccID
		/// </summary>
		public int OtherAccID
		{
			get { return mOtherAccID; }
			set { mOtherAccID = value; }
		}
        /// <summary>
		/// RateNameID
		/// </summary>
		public int RateNameID
		{
			get { return mRateNameID; }
			set { mRateNameID = value; }
		}
        /// <summary>
		/// UserID
		/// </summary>
		public int UserID
		{
			get { return mUserID; }
			set { mUserID = value; }
		}
        /// <summary>
		/// IsActive
		/// </summary>
		public bool IsActive
		{
			get { return mIsActive; }
			set { mIsActive = value; }
		}
        /// <summary>
		/// IsWaitlist
		/// </summary>
		public bool IsWaitlist
		{
			get { return mIsWaitlist; }
			set { mIsWaitlist = value; }
		}
        /// <summary>
		/// GroupName
		/// </summary>
		public string GroupName
		{
			get { return mGroupName; }
			set { mGroupName = value; }
		}
        /// <summary>
		/// Remarks
		/// </summary>
		public string Remarks
		{
			get { return mRemarks; }
			set { mRemarks = value; }
		}
        /// <summary>
		/// DateCreated
		/// </summary>
		public DateTime DateCreated
		{
			get { return mDateCreated; }
			set { mDateCreated = value; }
		}
        /// <summary>
		/// DateArrival
		/// </summary>
		public DateTime DateArrival
		{
			get { return mDateArrival; }
			set { mDateArrival = value; }
		}
        /// <summary>
		/// DateDeparture
		/// </summary>
		public DateTime DateDeparture
		{
			get { return mDateDeparture; }
			set { mDateDeparture = value; }
		}
        /// <summary>
        /// Accommodation
        /// </summary>
		public List<BrameviaWaitlistProduct> AccProducts
		{
			get { return mAccProducts; }
			set { mAccProducts = value; }
		}
        /// <summary>
        /// Products
        /// </summary>
        public List<BrameviaWaitlistProduct> Products
        {
            get { return mProducts; }
            set { mProducts = value; }
        }

        /// <summary>
        /// Load waitlist by ID
        /// </summary>
        /// <param name="pWaitlistID"></param>
        public BrameviaWaitlist(int pWaitlistID)
        {
            // A positive ID loads that entry from the database. Any other value gives a new,
            // unsaved entry with the defaults from initialise.
            if(pWaitlistID > 0)
                load(pWaitlistID);
            else
                initialise();
        }

        /// <summary>
        /// Initialise waitlist
        /// </summary>
        public BrameviaWaitlist()
        {

        }

		/// <summary>
		/// initialise
		/// </summary>
		public void initialise()
		{
			// IDs start at -1, so save's ContactID and OtherAccID check and its insert test both
			// treat them as unset. RateNameID starts at 0 instead.
			mWaitlistID	=	-1;
			mContactID	=	-1;
            mBookedByContactID = -1;
			mOtherAccID	=	-1;
			mRateNameID	=	0;
			mUserID	=	-1;
			mGroupName	=	"";
			mRemarks	=	"";
			mIsActive	=	true;
			mIsWaitlist	=	false;
            mAccProducts = null;
            mProducts = null;
            mDateCreated = DateTime.Now;
			mDateArrival	=	DateTime.Now;
            mReferralID = -1;
            mChannelID = -1;
            mVenueID = -1;
			// With these defaults, the stay runs from now until the same time tomorrow, though
			// save stores only the date part of each.
			mDateDeparture	=	DateTime.Now.AddDays(1);
		}
		
		/// <summary>
		/// load
		/// </summary>
		/// <param name="pWaitlistID"></param>
		/// <returns></returns>
		public bool load(int pWaitlistID)
		{
			bool	returnValue	=	false;
			SqlConnection conn	=	SdlDB.newConnection();
			SqlDataReader	dr;
			
			// The guard comes after the connection object is created but before it is opened, so a
			// rejected ID never reaches the database.
			if(pWaitlistID <= 0)
				return false;
			
			// The ID is cleared first, so if no row is found mWaitlistID stays -1 and the method
			// returns false. The other fields keep the values they had before the call.
			mWaitlistID = -1;

			try
			{
				string sqlCommand = "SELECT TOP 1 WaitlistID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated,BookedByContactID,ReferralID,ChannelID,VenueID FROM SdWaitlists WHERE WaitlistID=" + pWaitlistID.ToString();	
				conn.Open();
				SqlCommand sqlComm	= new SqlCommand(sqlCommand, conn);
				dr	=	sqlComm.ExecuteReader();
				if(dr.Read())
				{
					returnValue = true;
					mWaitlistID = SdlDB.SQLGetId(dr, 0);
					mContactID = SdlDB.SQLGetId(dr, 1);
					mOtherAccID = SdlDB.SQLGetId(dr, 2);
					mRateNameID = SdlDB.SQLGetId(dr, 3);
					mUserID = SdlDB.SQLGetId(dr, 4);
					if(dr.IsDBNull(5))
						mGroupName = "";
					else
						mGroupName = dr.GetString(5).Trim();
					if(dr.IsDBNull(6))
						mRemarks = "";
					else
						mRemarks = dr.GetString(6).Trim();
					// These flag and date columns are read without NULL checks, so a NULL in any
					// of them raises an exception that is rethrown as "Could not load the
					// Waitlist".
					mIsActive = dr.GetBoolean(7);
					mIsWaitlist	= dr.GetBoolean(8);
					mDateArrival = dr.GetDateTime(9);
					mDateDeparture = dr.GetDateTime(10);
					mDateCreated = dr.GetDateTime(11);
                    mBookedByContactID = SdlDB.SQLGetId(dr, 12);
                    mReferralID = SdlDB.SQLGetId(dr, 13);
                    mChannelID = SdlDB.SQLGetId(dr, 14);
                    mVenueID = SdlDB.SQLGetId(dr, 15);
				}
				dr.Close();
				
                // The reader and connection are closed before loadProducts runs, because each
                // loadProducts call opens its own connection.
                conn.Close();

                // Both product lists are reloaded even when no header row was found, and then they
                // query by the -1 ID.
                mAccProducts = loadProducts(true);
                mProducts = loadProducts(false);
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not load the Waitlist", ex);
			}
		  return returnValue;
		}
			
		/// <summary>
		/// save
		/// </summary>
		/// <returns></returns>
		public bool save()
        {
            bool returnValue = false;
            bool isNew = false;
            SqlConnection conn = SdlDB.newConnection();
            string sqlCommand;
            SqlCommand sqlComm;
            // An entry needs a contact or an other-account ID. When both are zero or less, save
            // returns false without writing anything.
            if (mContactID <= 0 && mOtherAccID <= 0)
                return false;
            try
            {
                // The insert is chosen only by the ID on the object. A positive WaitlistID always
                // leads to an UPDATE, even when that row no longer exists.
                if (mWaitlistID <= 0)
                {
                    isNew = true;
                    sqlCommand = "INSERT INTO SdWaitlists ( ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,BookedByContactID,DateCreated,ReferralID,ChannelID,VenueID) " +
                    "OUTPUT inserted.WaitlistID " +
                    "VALUES (" + SdlDB.SQLSetIdStr(mContactID) + "," + SdlDB.SQLSetIdStr(mOtherAccID) + "," + SdlDB.SQLSetIdStr(mRateNameID) + "," + SdlDB.SQLSetIdStr(mUserID) + "," + SdlDB.setString(mGroupName, true) + "," + SdlDB.setString(mRemarks, true) + "," + 
                        SdlDB.SQLBoolean(mIsActive) + "," + SdlDB.SQLBoolean(mIsWaitlist) + ",@DateArrival,@DateDeparture,@BookedByContactID,@DateCreated,@ReferralID,@ChannelID,@VenueID)";
                }
                else
                {
                    sqlCommand = "UPDATE SdWaitlists SET ContactID=" + SdlDB.SQLSetIdStr(mContactID) + ",OtherAccID=" + SdlDB.SQLSetIdStr(mOtherAccID) + ",RateNameID=" + SdlDB.SQLSetIdStr(mRateNameID) + ",UserID=" + SdlDB.SQLSetIdStr(mUserID) + ",GroupName=" +
                        SdlDB.setString(mGroupName, true) + ",Remarks=" + SdlDB.setString(mRemarks, true) + ",IsActive=" + SdlDB.SQLBoolean(mIsActive) + ",IsWaitlist=" + SdlDB.SQLBoolean(mIsWaitlist) + ",DateArrival=@DateArrival,DateDeparture=@DateDeparture,BookedByContactID=@BookedByContactID,ReferralID=@ReferralID,ChannelID=@ChannelID,VenueID=@VenueID WHERE WaitlistID=" + mWaitlistID.ToString();
                }
                conn.Open();
                sqlComm = new SqlCommand(sqlCommand, conn);
                // Only the date part is stored, so an arrival at 14:30 on a given day is saved as
                // midnight of that day.
                sqlComm.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = mDateArrival.Date;
                sqlComm.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = mDateDeparture.Date;
                // BookedByContactID and the three IDs below pass through SQLSetIdParm like the
                // other IDs.
                sqlComm.Parameters.Add("@BookedByContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookedByContactID);
                // DateCreated is set and sent only on insert. The UPDATE text has no DateCreated
                // column, so the stored creation time never changes after the first save.
                if (isNew)
                {
                    mDateCreated = DateTime.Now;
                    sqlComm.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = mDateCreated;
                }
                sqlComm.Parameters.Add("@ReferralID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mReferralID);
                sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                sqlComm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);

                if (isNew)
                {
                    // The new WaitlistID from the OUTPUT clause is stored before saveProducts
                    // runs, so the product rows are written under the new ID.
                    mWaitlistID = (int)sqlComm.ExecuteScalar();
                    returnValue = mWaitlistID > 0;
                }
                else
                    returnValue = sqlComm.ExecuteNonQuery() == 1;

                conn.Close();

                // saveProducts runs on a separate connection after this one closes. If it fails,
                // the header row written above stays in place and the error is rethrown.
                if(returnValue)
                    saveProducts();
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not save Waitlist", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Reads every product row for the current mWaitlistID and keeps only those whose
        /// Accommodation flag matches the argument. With three rows, two of them flagged as
        /// accommodation, true returns those two and false returns the other one.
        /// </summary>
        private List<BrameviaWaitlistProduct> loadProducts(bool pIsAccommodation)
        {
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            List<BrameviaWaitlistProduct> completelist = new List<BrameviaWaitlistProduct>();
            BrameviaWaitlistProduct prod = null;
            List<BrameviaWaitlistProduct> myReturn=null;
            try
            {
                string sqlCommand = "SELECT ProductID,Adults,Child1,Child2,Child3,Accommodation,PricePerDayUnit,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3 FROM SdWaitlistProducts WHERE WaitlistID=" +
                    mWaitlistID;

                conn.Open();
                SqlCommand sqlComm = new SqlCommand(sqlCommand, conn);
                dr = sqlComm.ExecuteReader();
                while (dr.Read())
                {
                    prod = new BrameviaWaitlistProduct();
                    prod.ProductID = SdlDB.SQLGetId(dr, 0);
                    prod.Adults = dr.IsDBNull(1) ? (short)0 : dr.GetInt16(1);
                    prod.Child1 = dr.IsDBNull(2) ? (short)0 : dr.GetInt16(2);
                    prod.Child2 = dr.IsDBNull(3) ? (short)0 : dr.GetInt16(3);
                    prod.Child3 = dr.IsDBNull(4) ? (short)0 : dr.GetInt16(4);
                    // Accommodation is read without a NULL check, because its value decides which
                    // of the two lists the row joins.
                    prod.Accommodation = dr.GetBoolean(5);
                    prod.PricePerDayUnit = dr.IsDBNull(6) ? 0 : dr.GetDecimal(6);
                    prod.PricePerDaySingle = dr.IsDBNull(7) ? 0 : dr.GetDecimal(7);
                    prod.PricePerDayExtraAdult = dr.IsDBNull(8) ? 0 : dr.GetDecimal(8);
                    prod.PricePerDayChild1 = dr.IsDBNull(9) ? 0 : dr.GetDecimal(9);
                    prod.PricePerDayChild2 = dr.IsDBNull(10) ? 0 : dr.GetDecimal(10);
                    prod.PricePerDayChild3 = dr.IsDBNull(11) ? 0 : dr.GetDecimal(11);
                    if(pIsAccommodation)
                    {
                        if(prod.Accommodation)
                            completelist.Add(prod);
                    }
                    else
                    {
                        if(!prod.Accommodation)
                            completelist.Add(prod);
                    }
                }
                dr.Close();
                
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not load products", ex);
            }

            // An empty result is returned as null rather than as an empty list, so callers must
            // check for null before using Count.
            if (completelist.Count > 0)
            {
                myReturn = new List<BrameviaWaitlistProduct>();
                for (int i = 0; i < completelist.Count; i++)
                    myReturn.Add(completelist[i]);
            }
            return myReturn;
        }

        /// <summary>
        /// Replaces the stored products for this entry with the two in-memory lists. Every existing
        /// row for the entry is deleted first, so each save writes the full set again instead of
        /// merging with what is stored.
        /// </summary>
        private void saveProducts()
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                // The delete runs even when both lists are null, so saving with no lists removes
                // every stored product for the entry.
                new SqlCommand("DELETE FROM SdWaitlistProducts WHERE WaitlistID=" + mWaitlistID, conn).ExecuteNonQuery();
                if (mAccProducts != null)
                {
                    for (int i = 0; i < mAccProducts.Count; i++)
                    {

                        // Venue and channel come from the parent entry, not from the product. The
                        // per-day prices are written with the product.
                        priceParms(new SqlCommand("INSERT INTO SdWaitlistProducts (WaitlistID,ProductID,Adults,Child1,Child2,Child3,Accommodation,VenueID,ChannelID,PricePerDayUnit,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3) VALUES (" +
                            SdlDB.SQLSetIdStr(mWaitlistID) + "," + SdlDB.SQLSetIdStr(mAccProducts[i].ProductID) + "," + mAccProducts[i].Adults.ToString() + "," + mAccProducts[i].Child1.ToString() + "," +
                            mAccProducts[i].Child2.ToString() + "," + mAccProducts[i].Child3.ToString() + "," + SdlDB.SQLBoolean(mAccProducts[i].Accommodation) + "," + SdlDB.SQLSetIdStr(mVenueID) + "," + SdlDB.SQLSetIdStr(mChannelID) + ",@PricePerDayUnit,@PricePerDaySingle,@PricePerDayExtraAdult,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3)", conn), mAccProducts[i]).ExecuteNonQuery();
                    }
                }
                // Each row's Accommodation column comes from the product's own flag, not from the
                // list it sits in. A product in Products with Accommodation set to true will load
                // back into AccProducts.
                if (mProducts != null)
                {
                    for (int i = 0; i < mProducts.Count; i++)
                    {
                        priceParms(new SqlCommand("INSERT INTO SdWaitlistProducts (WaitlistID,ProductID,Adults,Child1,Child2,Child3,Accommodation,VenueID,ChannelID,PricePerDayUnit,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3) VALUES (" +
                            SdlDB.SQLSetIdStr(mWaitlistID) + "," + SdlDB.SQLSetIdStr(mProducts[i].ProductID) + "," + mProducts[i].Adults.ToString() + "," + mProducts[i].Child1.ToString() + "," +
                            mProducts[i].Child2.ToString() + "," + mProducts[i].Child3.ToString() + "," + SdlDB.SQLBoolean(mProducts[i].Accommodation) + "," + SdlDB.SQLSetIdStr(mVenueID) + "," + SdlDB.SQLSetIdStr(mChannelID) + ",@PricePerDayUnit,@PricePerDaySingle,@PricePerDayExtraAdult,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3)", conn), mProducts[i]).ExecuteNonQuery();
                    }
                }
                conn.Close();

            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not save products", ex);
            }
        }

        /// <summary>
        /// Adds the six price parameters that the INSERT text names, then returns the same command
        /// so the caller can run ExecuteNonQuery on it straight away.
        /// </summary>
        private static SqlCommand priceParms(SqlCommand pCmd, BrameviaWaitlistProduct pProduct)
        {
            pCmd.Parameters.Add("@PricePerDayUnit", SqlDbType.Decimal).Value = pProduct.PricePerDayUnit;
            pCmd.Parameters.Add("@PricePerDaySingle", SqlDbType.Decimal).Value = pProduct.PricePerDaySingle;
            pCmd.Parameters.Add("@PricePerDayExtraAdult", SqlDbType.Decimal).Value = pProduct.PricePerDayExtraAdult;
            pCmd.Parameters.Add("@PricePerDayChild1", SqlDbType.Decimal).Value = pProduct.PricePerDayChild1;
            pCmd.Parameters.Add("@PricePerDayChild2", SqlDbType.Decimal).Value = pProduct.PricePerDayChild2;
            pCmd.Parameters.Add("@PricePerDayChild3", SqlDbType.Decimal).Value = pProduct.PricePerDayChild3;
            return pCmd;
        }

        /// <summary>
        /// deleteTransaction
        /// </summary>
        /// <param name="pWaitlistTransactionID"></param>
        /// <returns></returns>
        public bool deleteTransaction(int pWaitlistTransactionID)
        {
            // Deletes a single SdWaitlistTransactions row by TransactionID. It uses no state of
            // this instance.
            bool	returnValue	=	false;
			SqlConnection conn	=	SdlDB.newConnection();
			
			// A non-positive ID returns false without a query. Any other ID returns true once the
			// DELETE runs, even if no row matched.
			if(pWaitlistTransactionID <= 0)
				return false;
			try
			{
				string	sqlCommand	=	"DELETE FROM SdWaitlistTransactions WHERE TransactionID=" + pWaitlistTransactionID;	
				conn.Open();
				SqlCommand sqlComm	= new SqlCommand(sqlCommand, conn);
				sqlComm.ExecuteNonQuery();
				conn.Close();
                returnValue = true;
            }
			catch(Exception ex)
			{
		        conn.Close();
				throw new Exception("Could not delete transaction", ex);
			}
			return returnValue;
		}


        /// <summary>
        /// changeWaitlistTransID
        /// </summary>
        /// <param name="pWaitlistID"></param>
        /// <param name="pOldProductID"></param>
        /// <param name="pNewProductID"></param>
        /// <returns></returns>
        public bool changeWaitlistTransID(int pWaitlistID, int pOldProductID, int pNewProductID)
        {
            // Moves every transaction of the given waitlist from the old product ID to the new one
            // and overwrites Comments in the same statement.
            bool returnValue = false;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                string comments = "";
                conn.Open();
                // Comments is replaced by what SdlDB.setString produces for the local comments
                // value. The result is true whenever the statement runs, even if it matched no
                // rows.
                new SqlCommand("UPDATE SdWaitlistTransactions SET ProductID=" + pNewProductID + ",Comments=" + SdlDB.setString(comments, false) + " WHERE WaitlistID=" + pWaitlistID + " AND ProductID=" + 
                    pOldProductID, conn).ExecuteNonQuery();
                conn.Close();
                returnValue = true;
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not delete transaction", ex);
            }
            return returnValue;
        }



        /// <summary>
        /// delete
        /// </summary>
        /// <param name="pWaitlistID"></param>
        /// <returns></returns>
        public static bool delete(int pWaitlistID)
        {
            // Removes an entry together with its dependent rows, using its own connection and no
            // transaction.
            bool returnValue = false;
            SqlConnection conn = SdlDB.newConnection();

            if (pWaitlistID <= 0)
                return returnValue;
            try
            {
                conn.Open();
                // Transactions and products are deleted before the SdWaitlists row. A failure
                // partway leaves the earlier deletes in effect and rethrows the error.
                new SqlCommand("DELETE FROM SdWaitlistTransactions WHERE WaitlistID=" + pWaitlistID, conn).ExecuteNonQuery();
                new SqlCommand("DELETE FROM SdWaitlistProducts WHERE WaitlistID=" + pWaitlistID, conn).ExecuteNonQuery();
                new SqlCommand("DELETE FROM SdWaitlists WHERE WaitlistID=" + pWaitlistID, conn).ExecuteNonQuery();
                conn.Close();
                returnValue = true;
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not delete Waitlist", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// GetGuestDisplayName
        /// </summary>
        /// <param name="pWaitlistID"></param>
        /// <returns></returns>
		public static string GetGuestDisplayName(int pWaitlistID)
		{
			// Returns the first and last name of the entry's contact joined by a space. It returns
			// an empty result when the entry or the contact is not found.
			string displayName="";			
			SqlDataReader	dr;
			SqlConnection conn	=	SdlDB.newConnection();
            try
            {
                // Under SQL Server's default null concatenation, a NULL first or last name makes
                // the whole expression NULL, and it is then read as empty below.
                string sqlCommand = "SELECT Firstname + ' ' + Lastname FROM sdContacts WHERE sdContacts.ContactID = (SELECT ContactID FROM SdWaitlists WHERE WaitlistID = " + pWaitlistID.ToString() + ")";
                conn.Open();
                SqlCommand sqlComm = new SqlCommand(sqlCommand, conn);
                dr = sqlComm.ExecuteReader();
                if (dr.Read())
                {
                    displayName = dr.IsDBNull(0) ? "" : dr.GetString(0).Trim();
                }
                dr.Close();
                // sqlComm.Connection is the same object as conn, so this closes the connection
                // opened above.
                sqlComm.Connection.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not load the guest details", ex);
            }
			return displayName;
		}

        /// <summary>
        /// LoadAllWaitlistItems
        /// </summary>
        /// <param name="pIsActive"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static BrameviaWaitlist[] LoadAllWaitlistItems(bool pIsActive, int pVenueID, int pChannelID)
        {
            // Returns null when no rows match. Otherwise it returns an array sized by an initial
            // count of matching rows.
            BrameviaWaitlist[] returnValue = null;
            int itemno = 0, counter = 0;
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                // The count and the SELECT use the same IsActive, VenueID and ChannelID filters,
                // so the array normally holds every row the reader returns.
                counter = SdlDB.countRows("SdWaitlists", "WHERE WaitlistID IS NOT NULL AND IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND VenueID=" + pVenueID + " AND ChannelID=" + pChannelID, conn);
                if (counter > 0)
                {
                    returnValue = new BrameviaWaitlist[counter];

                    string sqlCommand = "SELECT  WaitlistID,ContactID,OtherAccID,BookedByContactID,DateArrival,DateDeparture,Remarks,IsActive,IsWaitlist,UserID,ChannelID,VenueID FROM SdWaitlists" +
                    " WHERE IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND ChannelID=" + pChannelID + " AND VenueID=" + pVenueID; 
                    conn.Open();
                    SqlCommand sqlComm = new SqlCommand(sqlCommand, conn);
                    dr = sqlComm.ExecuteReader();
                    itemno = 0;
                    bool hasRows = dr.HasRows;
                    while (dr.Read())
                    {
                        // The count and the read run as separate queries. If more rows arrive than
                        // were counted, the extras are dropped. If fewer arrive, the trailing
                        // array slots stay null.
                        if (itemno >= counter)
                            break;
                        else
                            returnValue[itemno] = new BrameviaWaitlist();
                        // Only these columns are read. GroupName, RateNameID, ReferralID,
                        // DateCreated and both product lists keep the defaults of the
                        // parameterless constructor.
                        returnValue[itemno].WaitlistID = SdlDB.SQLGetId(dr,0);
                        returnValue[itemno].ContactID = SdlDB.SQLGetId(dr,1);
                        returnValue[itemno].OtherAccID = SdlDB.SQLGetId(dr,2);
                        returnValue[itemno].BookedByContactID = SdlDB.SQLGetId(dr,3);
                        returnValue[itemno].DateArrival = dr.GetDateTime(4);
                        returnValue[itemno].DateDeparture = dr.GetDateTime(5);
                        if (dr.IsDBNull(6))
                            returnValue[itemno].Remarks = "";
                        else
                            returnValue[itemno].Remarks = dr.GetString(6).Trim();
                        returnValue[itemno].IsActive = dr.GetBoolean(7);
                        returnValue[itemno].IsWaitlist = dr.GetBoolean(8);

                        returnValue[itemno].UserID = SdlDB.SQLGetId(dr, 9);
                        returnValue[itemno].ChannelID = SdlDB.SQLGetId(dr, 10);
                        returnValue[itemno].VenueID = SdlDB.SQLGetId(dr, 11);
                        itemno++;
                    }
                    dr.Close();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                throw new Exception("Could not load Waitlists", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// GetBookedByContactPersonDisplayName
        /// </summary>
        /// <param name="pContactID"></param>
        /// <returns></returns>
        public static string GetBookedByContactPersonDisplayName(int pContactID)
        {
            // A negative ID returns an empty result at once. Zero and positive IDs are passed on
            // to SdlContact's load and getDisplayName.
            if (pContactID < 0)
                return "";
            SdlContact myContact = new SdlContact();
            myContact.load(pContactID);
            return myContact.getDisplayName();
        }

	}
}
