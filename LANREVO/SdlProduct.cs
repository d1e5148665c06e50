/*
 * Maps venue or channel products, stored in SdProducts, to objects and back. An instance loads one
 * row by ID with Load, and Save inserts it when ProductID is not positive or updates it otherwise.
 * The static methods delete rows by channel or venue scope and load product lists. They also
 * translate between CRS and PMS product IDs, read the tax and levy flags of a product's type, and
 * find or create "Internet" add-on products and their product type. Each database call opens its
 * own connection from SdlDB.newConnection, logs any error through SdlDB.WriteLog and rethrows it
 * wrapped with a table-specific message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
	/// <summary>
	/// SdlProduct object v1.1
	/// </summary>
	[Serializable()]
	public class SdlProduct
	{
		#region Constructors

        /// <summary>
        /// A value of zero or below marks a product not yet stored; Save inserts in that case and
        /// fills this field from the generated key.
        /// </summary>
        int mProductID = -1;		
		int mPMSProductID = -1;
		int mProductTypeID = -1;
        int mMaxQuantity = 1;
		string mType = "";
		string mCode = "";
		string mDescription = "";		
        decimal mPrice = 0;
		/// <summary>
		/// Taxed and the two levy flags have no public property. In this class only Load sets them
		/// from the database, and Save writes them.
		/// </summary>
		bool mTaxed = true;
        int mChannelID = -1;
        int mVenueID = -1;
		bool mLevy1Applied = false;
		bool mLevy2Applied = false;
		/// <summary>
		/// Holds the slot numbers 1 to 4 of the Image1 to Image4 columns that are not NULL. For
		/// example, a row with only Image1 and Image3 set gives [1, 3].
		/// </summary>
		List<int> mImagesLoaded = new List<int>();
		bool mDisplayOnWeb = true;

		public SdlProduct()
		{
			initNew();
		}
		/// <summary>
		/// Also called by Load before it reads, so a lookup that finds no row leaves these defaults
		/// in place.
		/// </summary>
		private void initNew()
		{
			//Set Defaults
			mProductID = -1;
            mMaxQuantity = 1;
			mType = "";
			mCode = "";
			mDescription = "";			
			mPrice = 0;
			mTaxed = true;
			mChannelID = -1;
			mVenueID = -1;
			mImagesLoaded = new List<int>();
			mDisplayOnWeb = true;
			mLevy1Applied = false;
			mLevy2Applied = false;
			mProductTypeID = -1;
		}

		/// <summary>
		/// Joins type, code and description. For example, Type "A", Code "B" and Description "C"
		/// give "A - B C"; empty fields still leave their separators.
		/// </summary>
		public override string ToString()
		{
			return this.Type + " - " + this.Code + " " + this.Description;
		}

		#endregion
		#region "Load"
		/// <summary>
		/// Returns true only when a row with this ID exists. For IDs of zero or below it returns
		/// false without touching the database.
		/// </summary>
		public bool Load(int pProductID)
		{
			initNew();
			if (pProductID <= 0) return false;
			bool found = false;
			SqlConnection objConnection = SdlDB.newConnection();
			try
			{
                SqlCommand objCommand = new SqlCommand("SELECT ProductID,Type,Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Image1,Image2,Image3,Image4,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,PMSProductID FROM SdProducts"+ " WHERE ProductID=" + pProductID.ToString(), objConnection);
				objConnection.Open();
				SqlDataReader objReader = objCommand.ExecuteReader();
                if (objReader.Read())
                {
                    found = true;
                    mProductID = SdlDB.SQLGetId(objReader, 0);
                    mType = SdlDB.SQLGetString(objReader, 1);
                    mCode = SdlDB.SQLGetString(objReader, 2);
                    mDescription = SdlDB.SQLGetString(objReader, 3);
                    mPrice = (!objReader.IsDBNull(4)) ? objReader.GetDecimal(4) : 0;
                    // The NULL defaults differ by column: Taxed and DisplayOnWeb fall back to
                    // true, while the levy flags fall back to false.
                    mTaxed = (objReader.IsDBNull(5)) ? true : objReader.GetBoolean(5);
					mChannelID = SdlDB.SQLGetId(objReader, 6);
					mVenueID = SdlDB.SQLGetId(objReader, 7);
					// MaxQuantity is read without a NULL check, so a NULL there throws and ends in
					// the wrapped exception.
					mMaxQuantity = objReader.GetInt32(8);
					mImagesLoaded = new List<int>();
					if( !objReader.IsDBNull(9) ) mImagesLoaded.Add(1);
					if( !objReader.IsDBNull(10)) mImagesLoaded.Add(2);
					if( !objReader.IsDBNull(11)) mImagesLoaded.Add(3);
					if( !objReader.IsDBNull(12)) mImagesLoaded.Add(4);
					mLevy1Applied = ( !objReader.IsDBNull(13) ) && objReader.GetBoolean(13);
					mLevy2Applied = ( !objReader.IsDBNull(14) ) && objReader.GetBoolean(14);
					mProductTypeID = SdlDB.SQLGetId(objReader, 15);
					mDisplayOnWeb = (objReader.IsDBNull(16)) ? true : objReader.GetBoolean(16);

					mPMSProductID = SdlDB.SQLGetId(objReader, 17);
				}
				objReader.Close();
				objConnection.Close();
			}
			catch (Exception exc)
			{
				objConnection.Close();
				// The venue logged is -1 if the failure came before the row was read. Otherwise it
				// is the venue just loaded.
				SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product (" + pProductID.ToString() + ")'s details...", exc);
			}
			return found;
		}
		#endregion		
		#region "Save"
		/// <summary>
		/// Always returns true; every failure comes out as an exception instead. pFromPMS is not
		/// stored on the object, so each save writes the FromPMS column from this argument alone.
		/// For example, an update called with no argument sets FromPMS to false.
		/// </summary>
		public bool Save(bool pFromPMS = false)
		{
			string strSql;
			// The OUTPUT clause makes the INSERT return the new ProductID as a one-row result,
			// which ExecuteScalar reads below.
			if( mProductID <= 0 )
				strSql = "INSERT INTO SdProducts (Type,Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,FromPMS,PMSProductID) OUTPUT inserted.ProductID VALUES (@Type,@Code,@Description,@Price,@Taxed,@ChannelID,@VenueID,@MaxQuantity,@Levy1Applied,@Levy2Applied,@ProductTypeID,@DisplayOnWeb,@FromPMS,@PMSProductID)";
			else
                strSql = "UPDATE SdProducts SET Type=@Type,Code=@Code,Description=@Description,Price=@Price,Taxed=@Taxed,ChannelID=@ChannelID,VenueID=@VenueID,MaxQuantity=@MaxQuantity,Levy1Applied=@Levy1Applied,Levy2Applied=@Levy2Applied,ProductTypeID=@ProductTypeID,DisplayOnWeb=@DisplayOnWeb,FromPMS=@FromPMS,PMSProductID=@PMSProductID WHERE ProductID=@ProductID";
			bool blnInsert = (mProductID <= 0);

			SqlConnection objConnection = SdlDB.newConnection();
			try
			{
				objConnection.Open();
				SqlCommand objCommand = new SqlCommand(strSql, objConnection);
				// An empty Type is filled from the product type named by mProductTypeID before
				// saving, and the type's Description is used as the text. The object keeps this
				// value after the save.
				if (String.IsNullOrEmpty(mType))
				{
					SdlProductType objProductType = new SdlProductType();
					objProductType.Load(mProductTypeID);
					mType = objProductType.Description;
                }
				objCommand.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(mType, false);
				objCommand.Parameters.Add("@Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCode, false);
				objCommand.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDescription, false);
				objCommand.Parameters.Add("@Price", SqlDbType.Decimal).Value = mPrice;
                objCommand.Parameters.Add("@Taxed", SqlDbType.Bit).Value = mTaxed;
				objCommand.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
				objCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
				// MaxQuantity goes through SQLSetIdParm, like the ID fields.
				objCommand.Parameters.Add("@MaxQuantity", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxQuantity);
				objCommand.Parameters.Add("@Levy1Applied", SqlDbType.Bit).Value = mLevy1Applied;
				objCommand.Parameters.Add("@Levy2Applied", SqlDbType.Bit).Value = mLevy2Applied;
				objCommand.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
				objCommand.Parameters.Add("@DisplayOnWeb", SqlDbType.Bit).Value = mDisplayOnWeb;
				objCommand.Parameters.Add("@FromPMS", SqlDbType.Bit).Value = pFromPMS;
				objCommand.Parameters.Add("@PMSProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPMSProductID);
				// Added for both statements; only the UPDATE text refers to @ProductID.
				objCommand.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductID);
				// After an insert this object holds its new ID, so a second Save call on the same
				// object updates that row instead of inserting again.
				if(blnInsert)
					mProductID = (int)objCommand.ExecuteScalar();
				else
					objCommand.ExecuteNonQuery();
				objConnection.Close();
			}
			catch( Exception objExc )
			{
				objConnection.Close();
				SdlDB.WriteLog(objExc, mVenueID, SdlDB.LogType.System);
				throw new Exception("Error saving SdProducts ID " + this.mProductID.ToString(),objExc);
			}
			return true;
		}
		#endregion
		#region "Delete"
		/// <summary>
		/// Needs a positive product ID and at least one positive scope. The channel takes
		/// precedence: with channel 5 and venue 9 the row must match ChannelID 5, and the venue is
		/// ignored. Returns true even if no row matched.
		/// </summary>
		public static bool Delete(int pProductID, int pChannelID,int pVenueID)
		{
			string strSql;
			SqlConnection objConnection = SdlDB.newConnection();
			try
			{
				// These early returns happen inside the try before the connection is opened.
				if (pProductID <= 0) return false;
				if(pChannelID <= 0 && pVenueID <= 0) return false;
				if(pChannelID > 0)
					strSql = "DELETE FROM SdProducts WHERE ProductID = " + pProductID + " AND ChannelID = " + pChannelID;
				else
					strSql = "DELETE FROM SdProducts WHERE ProductID = " + pProductID + " AND VenueID = " + pVenueID;
				objConnection.Open();
				SqlCommand objCommand = new SqlCommand(strSql, objConnection);
				objCommand.ExecuteNonQuery();
				objConnection.Close();
			}
			catch (Exception exc)
			{
				objConnection.Close();
				SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
				throw new Exception("Error deleting Product \n",exc);
			}
			return true;
		}
		/// <summary>
		/// Uses the same scope rule as Delete: the channel if positive, otherwise the venue. It
		/// removes every product in that scope.
		/// </summary>
		public static bool DeleteAll(int pChannelID, int pVenueID)
		{
			string strSql;
			SqlConnection objConnection = SdlDB.newConnection();
			try
			{
				if(pChannelID <= 0 && pVenueID <= 0) return false;
				if(pChannelID > 0)
					strSql = "DELETE FROM SdProducts WHERE ChannelID = " + pChannelID;
				else
					strSql = "DELETE FROM SdProducts WHERE VenueID = " + pVenueID;
				objConnection.Open();
				SqlCommand objCommand = new SqlCommand(strSql, objConnection);
				objCommand.ExecuteNonQuery();
				objConnection.Close();
			}
			catch (Exception exc)
			{
				objConnection.Close();
				SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
				throw new Exception("Error deleting Products \n",exc);
			}
			return true;
		}
		/// <summary>
		/// Removes only the venue's products whose FromPMS flag equals pFromPMS. With the default
		/// false, rows saved with pFromPMS true are kept.
		/// </summary>
		public static bool DeleteVenueAll(int pVenueID, bool pFromPMS = false)
		{
			SqlConnection objConnection = SdlDB.newConnection();
			try
			{
				if(pVenueID <= 0) return false;
				string strSql = "DELETE FROM SdProducts WHERE VenueID = "+pVenueID+" AND FromPMS = " + SdlDB.SQLBoolean(pFromPMS);
				objConnection.Open();
				SqlCommand objCommand = new SqlCommand(strSql, objConnection);
				objCommand.ExecuteNonQuery();
				objConnection.Close();
			}
			catch (Exception exc)
			{
				objConnection.Close();
				SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
				throw new Exception("Error deleting Products \n", exc);
			}
			return true;
		}
		#endregion		
		#region "LoadAll"
		/// <summary>
		/// Loads by channel only, passing -1 as the venue.
		/// </summary>
		public static SdlProduct[] LoadAll(int pChannelID)
		{
			return SdlProduct.LoadAll(pChannelID,-1);
		}
		/// <summary>
		/// Here the venue takes precedence, the opposite of Delete: with venue 9 and channel 5 only
		/// VenueID 9 is loaded. It returns null when neither scope is positive or no rows match.
		/// </summary>
		public static SdlProduct[] LoadAll(int pChannelID, int pVenueID)
		{
			int row;
			int noRows;
			SdlProduct[] resultSet = null;
			SqlConnection objConnection = SdlDB.newConnection();		
			// This return comes after a connection object has been created but before it is
			// opened.
			if(pChannelID <= 0 && pVenueID <= 0) return null;
			try
			{
				if(pVenueID > 0)
					noRows = SdlDB.countRows("SdProducts", "WHERE VenueID=" + pVenueID, objConnection);
				else if(pChannelID > 0)
					noRows = SdlDB.countRows("SdProducts", "WHERE ChannelID=" + pChannelID, objConnection);
				else
					noRows = 0;

				if (noRows > 0)
				{
					resultSet = new SdlProduct[noRows];
					// Type is read through a subquery from the product type's Type column, not
					// from the product's own Type column that Load reads. Taxed and the levy
					// columns are selected but not copied below, so objects from this method keep
					// the defaults: taxed, no levies.
					string strSql = "SELECT ProductID,(SELECT PT.Type FROM SdProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeId = P.ProductTypeId),Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Image1,Image2,Image3,Image4,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,PMSProductID FROM SdProducts P WITH (NOLOCK) WHERE";
					//Venue?
					if(pVenueID > 0)
						strSql += " VenueID=" + pVenueID.ToString();
					else if(pChannelID > 0)
						strSql += " ChannelID=" + pChannelID.ToString();
					strSql += " ORDER BY ProductID";
					objConnection.Open();
					SqlCommand objCommand = new SqlCommand(strSql, objConnection);
					SqlDataReader objReader = objCommand.ExecuteReader();
					row = 0;
					while (objReader.Read())
					{
						// Guards the array against rows added after the count; any extra rows are
						// dropped.
						if (row >= noRows) break;
						resultSet[row] = new SdlProduct();
						resultSet[row].ProductID = SdlDB.SQLGetId(objReader, 0);
						resultSet[row].Type = SdlDB.SQLGetString(objReader, 1);
						resultSet[row].Code = SdlDB.SQLGetString(objReader, 2);
						resultSet[row].Description = SdlDB.SQLGetString(objReader, 3);
						resultSet[row].Price = (!objReader.IsDBNull(4)) ? objReader.GetDecimal(4) : 0;
						resultSet[row].ChannelID = SdlDB.SQLGetId(objReader, 6);
						resultSet[row].VenueID = SdlDB.SQLGetId(objReader, 7);
						resultSet[row].MaxQuantity = objReader.GetInt32(8);
						resultSet[row].ImagesLoaded = new List<int>();
						if( !objReader.IsDBNull(9) ) resultSet[row].ImagesLoaded.Add(1);
						if( !objReader.IsDBNull(10)) resultSet[row].ImagesLoaded.Add(2);
						if( !objReader.IsDBNull(11)) resultSet[row].ImagesLoaded.Add(3);
						if( !objReader.IsDBNull(12)) resultSet[row].ImagesLoaded.Add(4);
						resultSet[row].ProductTypeID = SdlDB.SQLGetId(objReader, 15);
						resultSet[row].DisplayOnWeb = (objReader.IsDBNull(16)) ? true : objReader.GetBoolean(16);
						resultSet[row].PMSProductID = SdlDB.SQLGetId(objReader, 17);
						row++;
					}
					objReader.Close();
					objConnection.Close();
				}
			}
			catch (Exception exc)
			{
				objConnection.Close();
				SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
				throw new Exception("SdProducts : Error in Products table, could not load Products...",exc);
			}
			return resultSet;
		}
		#endregion
        #region "Package Products"
        /// <summary>
        /// Returns the default struct, with a null Description and all flags false, when the ID is
        /// not positive or no row exists. The three flags come from the product's type, not the
        /// product, and a missing type or a NULL reads as false.
        /// </summary>
        public static PackageProduct GetPackageProduct(int pProductID)
        {
            PackageProduct result = new PackageProduct();
            if (pProductID <= 0) return result;
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                SqlCommand objCommand = new SqlCommand("SELECT p.Description,(SELECT pt.Taxed FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID),(SELECT pt.Levy1Applied FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID),(SELECT pt.Levy2Applied FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID) FROM SdProducts AS p WHERE p.ProductID=" + pProductID.ToString(), objConnection);
                objConnection.Open();
                SqlDataReader objReader = objCommand.ExecuteReader();
                if (objReader.Read())
                {
                    result.Description = SdlDB.SQLGetString(objReader, 0);
                    result.Taxed = (!objReader.IsDBNull(1)) && objReader.GetBoolean(1);
                    result.Levy1Applied = (!objReader.IsDBNull(2)) && objReader.GetBoolean(2);
                    result.Levy2Applied = (!objReader.IsDBNull(3)) && objReader.GetBoolean(3);
                }
                objReader.Close();
                objConnection.Close();
            }
            catch (Exception exc)
            {
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product (" + pProductID.ToString() + ")'s details...", exc);
            }
            return result;
        }
        /// <summary>
        /// A value type returned by GetPackageProduct.
        /// </summary>
        public struct PackageProduct
        {
            public string Description;
            public bool Taxed;
            public bool Levy1Applied;
            public bool Levy2Applied;
        }

        /// <summary>
        /// Translates a PMS product ID into this table's ProductID within one venue. It returns -1
        /// when the PMS ID is not positive or nothing matches. If several rows match, the first one
        /// returned is used.
        /// </summary>
        public static int GetCRSPackageProductID(int pPMSProductID, int pVenueID)
        {
            int result = -1;
            if (pPMSProductID <= 0) return result;
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                // Only the PMS ID is checked for range; the venue is put into the filter as given.
                SqlCommand objCommand = new SqlCommand("SELECT p.ProductID FROM SdProducts AS p (NOLOCK) WHERE p.PMSProductID=" + pPMSProductID + " AND p.VenueID=" + pVenueID, objConnection);
                objConnection.Open();
                SqlDataReader objReader = objCommand.ExecuteReader();
                if (objReader.Read())
                {
                    result = SdlDB.SQLGetId(objReader, 0);
                }
                objReader.Close();
                objConnection.Close();
            }
            catch (Exception exc)
            {
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not get CRSProductID from PMSProductID (" + pPMSProductID.ToString() + ")...", exc);
            }
            return result;
        }

        /// <summary>
        /// Looks up a product's PMSProductID by ProductID. It returns -1 when the ID is not
        /// positive or no row exists; otherwise it returns whatever SQLGetId yields for the stored
        /// value.
        /// </summary>
        public static int GetPMSPackageProductID(int pCSRProductID)
        {
            int result = -1;
            if (pCSRProductID <= 0) return result;
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                SqlCommand objCommand = new SqlCommand("SELECT p.PMSProductID FROM SdProducts AS p WHERE p.ProductID=" + pCSRProductID, objConnection);
                objConnection.Open();
                SqlDataReader objReader = objCommand.ExecuteReader();
                if (objReader.Read())
                {
                    result = SdlDB.SQLGetId(objReader, 0);
                }
                objReader.Close();
                objConnection.Close();
            }
            catch (Exception exc)
            {
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not get PMSProductID from CRSProductID (" + pCSRProductID.ToString() + ")...", exc);
            }
            return result;
        }

        #endregion
        #region "Internet Add On"
        /// <summary>
        /// Finds or creates the "Internet" product whose Code is pName for a venue, and returns its
        /// ID. It returns -1 for a null or empty name, or when no product type can be found or
        /// created.
        /// </summary>
        public static int GetAddOnProductID(string pName, int pVenueID)
        {
            int result = -1;
            if (string.IsNullOrEmpty(pName)) return result;
            int vProductTypeID = -1;
            try
            {
                // Cut to 32 characters before both the lookup and the insert, so a 40-character
                // name is stored and later matched by its first 32 characters.
                if (pName.Length > 32) pName = pName.Substring(0, 32);
                string vStr = "SELECT p.ProductID FROM SdProducts AS p (NOLOCK) WHERE p.Code=@Code AND p.Type='Internet' AND VenueID=" + pVenueID;
                using (SqlConnection objConnection = SdlDB.newConnection())
                {
                    objConnection.Open();
                    using (SqlCommand objCommand = new SqlCommand(vStr, objConnection))
                    {
                        objCommand.Parameters.Add("@Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pName, false);
                        using (SqlDataReader objReader = objCommand.ExecuteReader())
                        {
                            if (objReader.Read())
                            {
                                result = SdlDB.SQLGetId(objReader, 0);
                            }
                        }
                    }
                }
                //Sort Product type
                if (result <= 0)
                {
                    vProductTypeID = GetAddOnProductTypeID(pVenueID);
                    if (vProductTypeID <= 0) return result;
                }
                //Create product
                if (result <= 0)
                {
                    // The new product gets Code and Description equal to the cut name and the
                    // class defaults for everything else: price 0, taxed, channel -1.
                    SdlProduct vProduct = new SdlProduct();
                    vProduct.Type = "Internet";
                    vProduct.Code = pName;
                    vProduct.Description = pName;
                    vProduct.ProductTypeID = vProductTypeID;
                    vProduct.VenueID = pVenueID;
                    // Save returns true or throws, so on success result becomes the ID that the
                    // INSERT generated.
                    if (vProduct.Save())
                        result = vProduct.ProductID;
                }
            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product (" + pName + ")'s details...", exc);
            }
            return result;
        }
        /// <summary>
        /// Finds the venue's product type with Type "Internet", or creates one that is taxed, has
        /// no levies and has no channel. It returns -1 only when the lookup finds nothing and the
        /// type's Save returns false.
        /// </summary>
        public static int GetAddOnProductTypeID(int pVenueID)
        {
            int result = -1;
            SqlConnection objConnection = SdlDB.newConnection();
            try
            {
                objConnection.Open();
                SqlCommand objCommand = new SqlCommand("SELECT p.ProductTypeID FROM SdProductTypes AS p WHERE p.Type=" + SdlDB.setString("Internet", true) + " AND VenueID=" + pVenueID, objConnection);
                SqlDataReader objReader = objCommand.ExecuteReader();
                if (objReader.Read())
                {
                    result = SdlDB.SQLGetId(objReader, 0);
                }
                objReader.Close();
                objConnection.Close();
                // The reader and connection are closed before the create step, so the type is
                // saved after this method's own connection is released.
                if (result <= 0)
                {
                    SdlProductType vProductType = new SdlProductType();
                    vProductType.Type = "Internet";
                    vProductType.Description = "Internet";
                    vProductType.VenueID = pVenueID;
                    vProductType.ChannelID = -1;
                    vProductType.Taxed = true;
                    vProductType.Levy1Applied = false;
                    vProductType.Levy2Applied = false;
                    if (vProductType.Save())
                        result = vProductType.ProductTypeID;
                }

            }
            catch (Exception exc)
            {
                objConnection.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product Type (Internet)'s details...", exc);
            }
            return result;
        }
        /// <summary>
        /// Returns the stored Code of a product in the given venue, which GetAddOnProductID sets to
        /// the product's name. It returns an empty string when no row matches.
        /// </summary>
        internal static string GetAddOnProductName(int pProductID, int pVenueID)
        {
            string result = string.Empty;
            try
            {
                using (SqlConnection objConnection = SdlDB.newConnection())
                {
                    objConnection.Open();
                    using (SqlCommand objCommand = new SqlCommand("SELECT p.Code FROM SdProducts AS p (NOLOCK) WHERE p.ProductID=" + pProductID + " AND VenueID=" + pVenueID, objConnection))
                    {
                        using (SqlDataReader objReader = objCommand.ExecuteReader())
                        {
                            if (objReader.Read())
                            {
                                result = SdlDB.SQLGetString(objReader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product name...", exc);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Simple accessors. Setting ImagesLoaded replaces the list object, and Load and LoadAll
        /// each assign a new list.
        /// </summary>
        public bool DisplayOnWeb { get { return mDisplayOnWeb; } set { mDisplayOnWeb = value; } }
        public int ProductTypeID { get { return mProductTypeID; } set { mProductTypeID = value; } }
        public List<int> ImagesLoaded { get { return mImagesLoaded; } set { mImagesLoaded = value; } }
        public int MaxQuantity { get { return mMaxQuantity; } set { mMaxQuantity = value; } }
        public int ProductID { get { return mProductID; } set { mProductID = value; } }
        public int PMSProductID { get { return mPMSProductID; } set { mPMSProductID = value; } }
        public string Type { get { return mType; } set { mType = value; } }
        public string Code { get { return mCode; } set { mCode = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }
        public decimal Price { get { return mPrice; } set { mPrice = value; } }
        public int ChannelID { get { return mChannelID; } set { mChannelID = value; } }
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
    }//Class
}//Namespace
