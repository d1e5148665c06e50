/*
 * Maps rows of the SdProductTypes table to serializable objects and provides the instance and
 * static calls that read, write and delete those rows. A caller builds an object with the
 * constructor or Load, changes its properties, then calls Save. Save inserts when ProductTypeID is
 * not positive and updates otherwise, keeping the new identity after an insert. LoadAll fills an
 * array for one venue or channel, sized by a count taken first, and ProductTypeExists searches
 * that array. Each database method opens its own connection from SdlDB.newConnection, closes it,
 * logs any exception through SdlDB.WriteLog and rethrows it wrapped.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;

using System.Data.SqlClient;

namespace LANREVO
{
	[Serializable()]
	public class SdlProductType	
	{
		// when add new field also updated initNew() function
        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }
        public int MaxQuantity
        {
            get { return mMaxQuantity; }
            set { mMaxQuantity = value; }
        }
        public string Type
        {
            get { return mType; }
            set { mType = value; }
        }
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        public decimal Price
        {
            get { return mPrice; }
            set { mPrice = value; }
        }
        public Boolean Taxed
        {
            get { return mTaxed; }
            set { mTaxed = value; }
        }
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        /// <summary>
        /// These two names are not reset by initNew and are not read by Load or written by Save;
        /// only LoadAll fills them, from the SdVenues row of the type's venue, so they stay null on
        /// other objects unless a caller sets them.
        /// </summary>
        public string Levy1Name { get; set; }
        public string Levy2Name { get; set; }
        public bool Levy1Applied
        {
            get { return mLevy1Applied; }
            set { mLevy1Applied = value; }
        }
        public bool Levy2Applied
        {
            get { return mLevy2Applied; }
            set { mLevy2Applied = value; }
        }
        /// <summary>
        /// Holds the number of SdProducts rows that point at this type, computed by a subquery in
        /// Load and LoadAll; Save never writes it back.
        /// </summary>
        public int ProductsAllocated
        {
            get { return mProductsAllocated; }
            set { mProductsAllocated = value; }
        }

        /// <summary>
        /// The initial values here match the ones initNew assigns, so a new object and a reset
        /// object look the same; -1 for an ID means the object has no database row or link yet.
        /// </summary>
        private int mProductTypeID = -1;
		private int mMaxQuantity = 1;
		private string mType = "";
		private string mDescription = "";
		private decimal mPrice = 0;
		private Boolean mTaxed = true;
		private int mChannelID = -1;
		private int mVenueID = -1;
        private Boolean mLevy1Applied = false;
        private Boolean mLevy2Applied = false;
        private int mProductsAllocated = 0;

		// constructor will set default values
		public SdlProductType()
		{
            initNew();
		}

        /// <summary>
        /// set the object to default values
        /// </summary>
        private void initNew()
        {
            // Save treats any ProductTypeID of zero or less as new, so resetting to -1 makes the
            // next Save an INSERT.
            mProductTypeID = -1;
            mMaxQuantity = 1;
            mType = "";
            mDescription = "";
            mPrice = 0;
            mTaxed = true;
            mChannelID = -1;
            mVenueID = -1;
            mLevy1Applied = false;
            mLevy2Applied = false;
            mProductsAllocated = 0;
        }
        /// <summary>
        /// Returns a string representation of the ProductTypeName
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, Type "VIP" and Description "Front row" give "VIP - Front row"; with
            // both empty the result is " - ".
            return this.mType + " - " + this.mDescription;
        }

        /// <summary>
        /// loads 1 producttype
        /// </summary>
        /// <param name="pProductTypeID"></param>
        public bool Load(int pProductTypeID)
        {
            // Resetting first means a non-positive ID or a missing row leaves the object at
            // defaults rather than holding values from an earlier load; a non-positive ID returns
            // false without touching the database.
            initNew();
            if (pProductTypeID <= 0) return false;

            bool loadme = false;
            SqlConnection dataconnection = SdlDB.newConnection();
            string sql;
            try
            {
                // The reads below go by column position, so this SELECT list and the ordinals 0 to
                // 10 must change together; column 10 is the count of products that use this type.
                sql = "SELECT PT.ProductTypeID,PT.Type,PT.Description,PT.Price,PT.Taxed,PT.ChannelID,PT.VenueID,PT.MaxQuantity," +
                        "PT.Levy1Applied,PT.Levy2Applied," +
                        "(SELECT COUNT(*) FROM SdProducts AS P WHERE P.ProductTypeID = PT.ProductTypeID) " +
                        "FROM SdProductTypes AS PT WHERE PT.ProductTypeID=" + pProductTypeID;
                dataconnection.Open();
                SqlCommand cmd = new SqlCommand(sql, dataconnection);
                SqlDataReader rs = cmd.ExecuteReader();

                // Only the first row is read; when no row matches, loadme stays false and the
                // defaults from initNew remain.
                if (rs.Read())
                {
                    loadme = true;
                    mProductTypeID = SdlDB.SQLGetId(rs, 0);
                    mType = SdlDB.SQLGetString(rs, 1);
                    mDescription = SdlDB.SQLGetString(rs, 2);
                    mPrice = SdlDB.SQLGetDecimal(rs, 3);
                    // A NULL Taxed becomes true and NULL levy flags become false, the same as the
                    // defaults; MaxQuantity is read with GetInt32 and has no NULL check, so a NULL
                    // there throws and ends up in the catch below.
                    mTaxed = rs.IsDBNull(4) ? true : rs.GetBoolean(4);
                    mChannelID = SdlDB.SQLGetId(rs, 5);
                    mVenueID = SdlDB.SQLGetId(rs, 6);
                    mMaxQuantity = rs.GetInt32(7);
                    mLevy1Applied = rs.IsDBNull(8) ? false : rs.GetBoolean(8);
                    mLevy2Applied = rs.IsDBNull(9) ? false : rs.GetBoolean(9);
                    mProductsAllocated = SdlDB.SQLGetId(rs, 10);
                }
                rs.Close();
                dataconnection.Close();
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                // mVenueID is logged here; it is -1 if the failure came before the row was read,
                // or the loaded venue if it came later.
                SdlDB.WriteLog(sqlexc, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdProductTypes : Error in ProductTypes table, could not load ProductType (" + pProductTypeID + ")'s details...", sqlexc);
            }
            return loadme;
        }

        /// <summary>
        /// saves this object in the SdProductTypes table
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            string sql;
            SqlCommand cmd;
            SqlConnection dataconnection = SdlDB.newConnection();
            bool bInsert = false;
            try
            {
                // An ID of 0 or -1 means INSERT, and any positive ID means UPDATE of that row.
                if (mProductTypeID <= 0)
                {
                    bInsert = true;
                    // OUTPUT inserted.ProductTypeID returns the new identity as a one-value
                    // result, which ExecuteScalar reads below.
                    sql = "INSERT INTO SdProductTypes (" + 
                            "Type,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Levy1Applied,Levy2Applied" +
                            ") OUTPUT inserted.ProductTypeID " +
                            "VALUES (@Type,@Description,@Price,@Taxed,@ChannelID,@VenueID,@MaxQuantity,@Levy1Applied,@Levy2Applied)";
                }
                else
                {
                    sql = "UPDATE SdProductTypes SET " +
                            "Type=@Type,Description=@Description,Price=@Price,Taxed=@Taxed," +
                            "ChannelID=@ChannelID,VenueID=@VenueID,MaxQuantity=@MaxQuantity," +
                            "Levy1Applied=@Levy1Applied,Levy2Applied=@Levy2Applied " +
                            "WHERE ProductTypeID=@ProductTypeID";
                }
                dataconnection.Open();
                cmd = new SqlCommand(sql, dataconnection);

                // The same parameter set is added for both statements; @ProductTypeID appears only
                // in the UPDATE text. MaxQuantity is passed through SQLSetIdParm, the same helper
                // used for the IDs.
                cmd.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(mType, false);
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDescription, false);
                cmd.Parameters.Add("@Price", SqlDbType.Decimal).Value = mPrice;
                cmd.Parameters.Add("@Taxed", SqlDbType.Bit).Value = mTaxed;
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@MaxQuantity", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxQuantity);
                cmd.Parameters.Add("@Levy1Applied", SqlDbType.Bit).Value = mLevy1Applied;
                cmd.Parameters.Add("@Levy2Applied", SqlDbType.Bit).Value = mLevy2Applied;
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);

                if (bInsert)
                {
                    // Storing the new identity makes a later Save on this object update the row it
                    // just created instead of inserting another one.
                    mProductTypeID = (int)cmd.ExecuteScalar();
                }
                else
                {
                    // The affected row count is not checked, so an UPDATE for an ID that no longer
                    // exists still returns true.
                    cmd.ExecuteNonQuery();
                }
                dataconnection.Close();
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                SdlDB.WriteLog(sqlexc, mVenueID, SdlDB.LogType.System);
                // After a failed insert the message shows the ID from before the insert, such as
                // -1.
                throw new Exception("Error saving SdProductTypes ID " + mProductTypeID, sqlexc);
            }
            // Every failure throws, so the only return value is true.
            return true;
        }

        /// <summary>
        /// deletes this producttype from the database
        /// </summary>
        /// <param name="pProductTypeID"></param>
        /// <param name="pChannelID"></param>
        /// <param name="pVenueID"></param>
        public static bool Delete(int pProductTypeID, int pChannelID, int pVenueID)
        {
            SqlConnection dataconnection = SdlDB.newConnection();
            try
            {
                string sql;

                // Invalid arguments return false before the connection is opened; a true result
                // does not mean a row was removed, because the row count is ignored.
                if (pProductTypeID <= 0) return false;
                if (pChannelID <= 0 && pVenueID <= 0) return false;

                // ChannelID takes priority over VenueID: Delete(5, 2, 9) removes ProductTypeID 5
                // only if its ChannelID is 2 and ignores the venue.
                if (pChannelID > 0)
                {
                    sql = "DELETE FROM SdProductTypes WHERE ProductTypeID = " + pProductTypeID + " AND ChannelID = " + pChannelID;
                }
                else
                {
                    sql = "DELETE FROM SdProductTypes WHERE ProductTypeID = " + pProductTypeID + " AND VenueID = " + pVenueID;
                }
                dataconnection.Open();
                SqlCommand cmd = new SqlCommand(sql, dataconnection);
                cmd.ExecuteNonQuery();
                dataconnection.Close();
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                SdlDB.WriteLog(sqlexc, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting ProductType \n", sqlexc);
            }
            return true;
        }

        /// <summary>
        /// deletes all product types for a channel or venue
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pVenueID"></param>
        public static bool DeleteAll(int pChannelID, int pVenueID)
        {
            SqlConnection dataconnection = SdlDB.newConnection();
            try
            {
                string sql;

                // Like Delete, a positive channel takes priority, so DeleteAll(2, 9) clears every
                // type of channel 2 and leaves venue 9's types alone.
                if (pChannelID <= 0 && pVenueID <= 0) return false;
                if (pChannelID > 0)
                {
                    sql = "DELETE FROM SdProductTypes WHERE ChannelID = " + pChannelID;
                }
                else
                {
                    sql = "DELETE FROM SdProductTypes WHERE VenueID = " + pVenueID;
                }
                dataconnection.Open();
                SqlCommand cmd = new SqlCommand(sql, dataconnection);
                cmd.ExecuteNonQuery();
                dataconnection.Close();
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                SdlDB.WriteLog(sqlexc, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting ProductTypes \n", sqlexc);
            }
            return true;
        }
        /// <summary>
        /// deletes all product type for a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        public static bool DeleteVenueAll(int pVenueID)
        {
            SqlConnection dataconnection = SdlDB.newConnection();
            try
            {
                // A non-positive venue returns false without opening the connection, the same as
                // the guards in the other delete methods.
                if (pVenueID <= 0) return false;
                string sql = "DELETE FROM SdProductTypes WHERE VenueID = " + pVenueID;
                dataconnection.Open();
                SqlCommand cmd = new SqlCommand(sql, dataconnection);
                cmd.ExecuteNonQuery();
                dataconnection.Close();
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                SdlDB.WriteLog(sqlexc, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting ProductTypes \n", sqlexc);
            }
            return true;
        }

        /// <summary>
        /// loads all product types
        /// </summary>
        /// <returns></returns>
        public static SdlProductType[] LoadAll(int pChannelID)
        {
            // Passing -1 for the venue makes the two-argument overload filter by channel.
            return LoadAll(pChannelID, -1);
        }
        public static SdlProductType[] LoadAll(int pChannelID, int pVenueID)
        {
            int counter = 0;
            int size = 0;
            SdlProductType[] producttypes = null;
            SqlConnection dataconnection = SdlDB.newConnection();

            // Returns null when neither ID is positive; note that here the venue takes priority
            // over the channel, the opposite of Delete and DeleteAll, so LoadAll(2, 9) reads venue
            // 9's types.
            if (pChannelID <= 0 && pVenueID <= 0) return null;

            try
            {
                // first we need to count the number of rows, so we can set the size of the array
                if (pVenueID > 0)
                {
                    // The count and the SELECT are separate statements. If rows are added between
                    // them, the break at the top of the read loop drops the extra rows; if rows
                    // are removed, the slots at the end of the array stay null.
                    size = SdlDB.countRows("SdProductTypes", "WHERE VenueID=" + pVenueID, dataconnection);
                }
                else if (pChannelID > 0)
                {
                    size = SdlDB.countRows("SdProductTypes", "WHERE ChannelID=" + pChannelID, dataconnection);
                }

                // A count of zero skips the query and returns null, not an empty array, so callers
                // must check for null.
                if (size > 0)
                {
                    producttypes = new SdlProductType[size];

                    string sql = "SELECT PT.ProductTypeID,PT.Type,PT.Description,PT.Price,PT.Taxed,PT.ChannelID,PT.VenueID,PT.MaxQuantity,";
                    sql += "PT.Levy1Applied,PT.Levy2Applied,";
                    sql += "(SELECT COUNT(*) FROM SdProducts AS P WHERE P.ProductTypeID = PT.ProductTypeID),";
                    // The levy names come from the venue row whose VenueId matches the type's
                    // VenueId, read WITH (NOLOCK); a type with no matching venue gets NULL in
                    // these columns.
                    sql += "(SELECT V.Levy1Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId = PT.VenueId) AS Levy1Name,";
                    sql += "(SELECT V.Levy2Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId = PT.VenueId) AS Levy2Name ";
                    sql += "FROM SdProductTypes AS PT WHERE";
                    if (pVenueID > 0)
                    {
                        sql += " PT.VenueID=" + pVenueID;
                    }
                    else if (pChannelID > 0)
                    {
                        sql += " PT.ChannelID=" + pChannelID;
                    }
                    // Ordering by ProductTypeID returns the array in ascending ID order.
                    sql += " ORDER BY PT.ProductTypeID";
                    dataconnection.Open();

                    SqlCommand cmd = new SqlCommand(sql, dataconnection);
                    SqlDataReader rs = cmd.ExecuteReader();
                    counter = 0;
                    while (rs.Read())
                    {
                        // Stops before the array index goes past the size from countRows.
                        if (counter >= size) break;

                        producttypes[counter] = new SdlProductType();
                        producttypes[counter].ProductTypeID = SdlDB.SQLGetId(rs, 0);
                        producttypes[counter].Type = SdlDB.SQLGetString(rs, 1);
                        producttypes[counter].Description = SdlDB.SQLGetString(rs, 2);
                        // Price is read here with a direct NULL check that gives 0, instead of the
                        // SdlDB.SQLGetDecimal helper used in Load.
                        producttypes[counter].Price = rs.IsDBNull(3) ? 0 : rs.GetDecimal(3);
                        producttypes[counter].Taxed = rs.IsDBNull(4) ? true : rs.GetBoolean(4);
                        producttypes[counter].ChannelID = SdlDB.SQLGetId(rs, 5);
                        producttypes[counter].VenueID = SdlDB.SQLGetId(rs, 6);
                        producttypes[counter].MaxQuantity = rs.GetInt32(7);
                        producttypes[counter].Levy1Applied = rs.IsDBNull(8) ? false : rs.GetBoolean(8);
                        producttypes[counter].Levy2Applied = rs.IsDBNull(9) ? false : rs.GetBoolean(9);
                        producttypes[counter].ProductsAllocated = SdlDB.SQLGetId(rs, 10);
                        // Columns 11 and 12 exist only in this query, which is why Load never
                        // fills the levy names.
                        producttypes[counter].Levy1Name = SdlDB.SQLGetString(rs, 11);
                        producttypes[counter].Levy2Name = SdlDB.SQLGetString(rs, 12);
                        counter++;
                    }
                    rs.Close();
                    dataconnection.Close();
                }
            }
            catch (Exception sqlexc)
            {
                dataconnection.Close();
                SdlDB.WriteLog(sqlexc, pVenueID, SdlDB.LogType.System);
                // Logged with pVenueID, which is -1 when the call came from the channel-only
                // overload.
                throw new Exception("SdProducts : Error in Products table, could not load Products...", sqlexc);
            }
            return producttypes;
        }

        /// <summary>
        /// Returns true if a product type exists with a given name, for a given channel or venue
        /// Also returns the productTypeId of the product type in pOutProductTypeID
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <param name="pVenueID"></param>
        /// <param name="ProductTypeName"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pOutProductTypeID"></param>
        /// <returns></returns>
        public static bool ProductTypeExists(int pChannelID, int pVenueID, string ProductTypeName, int pProductTypeID, out int pOutProductTypeID)
        {
            bool exists = false;
            // The out value is -1 whenever the method returns false, including when LoadAll
            // returns null.
            pOutProductTypeID = -1;

            SdlProductType[] pts = LoadAll(pChannelID, pVenueID);
            if (pts == null) return false;
            foreach (SdlProductType pt in pts)
            {
                // The search has two modes. A pProductTypeID above -1 matches by ID only and
                // ignores the name; with -1 the name is compared case-insensitively through
                // ToLower. For example, (2, -1, "vip", -1) matches a type named "VIP" and returns
                // its ID in pOutProductTypeID.
                if (pProductTypeID > -1)
                {
                    if (pt.ProductTypeID != pProductTypeID) continue;

                    pOutProductTypeID = pt.ProductTypeID;
                    exists = true;
                    break;
                }
                else if (pt.Type.ToLower() == ProductTypeName.ToLower())
                {
                    pOutProductTypeID = pt.ProductTypeID;
                    exists = true;
                    break;
                }
            }
            return exists;
        }
    }
}
