/*
 * Keeps rate names for the active venue in memory and persists edits to them.
 * BrameviaRateName.save inserts or updates one SdlRateNames row and then calls
 * BrameviaRateNames.reload, which refills the shared static mRateNames array. Lookups such as
 * getRateName, getRateDescription and isPackage, and the AccommodationOnly filter in getRateNames,
 * read only that cached array, so they see nothing until a constructor or reload has filled it.
 * The other queries read SdlRateNames, agent rates and month rates directly, and use the current
 * month's BrameviaMonthRates to work out which products a rate covers.
 */
using System;
using System.Data;
using System.Data.OleDb;
using JalvaVel;
using SdlTreeNode = BelraBex.GarletorTreeNode;

namespace BelraBex
{
	public partial class BrameviaRateName{
		private int mRateNameID;
		private int mVenueID;
		private bool mIsActive;
		private bool mIsPackage;
		private bool mIsInternet;
		/// <summary>
		/// Stored and loaded as a plain column, with no logic in this class that sets it.
		/// </summary>
		private bool mHasChanged;
		private bool mIsMonthRate;
		private System.DateTime mLastDate;
		private string mName;
		private string mDescription;
		/// <summary>
		/// Written into the SQL wrapped in quotes, using the Guid's string form. It is read back as
		/// Guid.Empty when the column is null.
		/// </summary>
		private Guid mWebGUID;

		public int RateNameID{
			get{ return mRateNameID; }
			set{ mRateNameID = value; }
		}

		public int VenueID{
			get{ return mVenueID; }
			set{ mVenueID = value; }
		}

		public bool IsActive{
			get{ return mIsActive; }
			set{ mIsActive = value; }
		}

		public bool IsPackage{
			get{ return mIsPackage; }
			set{ mIsPackage = value; }
		}

		public bool IsInternet{
			get{ return mIsInternet; }
			set{ mIsInternet = value; }
		}

		public bool HasChanged{
			get{ return mHasChanged; }
			set{ mHasChanged = value; }
		}

		public bool IsMonthRate{
			get{ return mIsMonthRate; }
			set{ mIsMonthRate = value; }
		}

		public System.DateTime LastDate{
			get{ return mLastDate; }
			set{ mLastDate = value; }
		}

		public string Name{
			get{ return mName; }
			set{ mName = value; }
		}

		public string Description{
			get{ return mDescription; }
			set{ mDescription = value; }
		}

		public Guid WebGUID{
			get{ return mWebGUID; }
			set{ mWebGUID = value; }
		}

		public BrameviaRateName()
		{
		}

		public override string ToString()
		{
			return mName;
		}

		/// <summary>
		/// Inserts when RateNameID is zero or negative and updates otherwise. It returns true when
		/// a row was affected, and false without touching the database when SdlDB is not active.
		/// </summary>
		public bool save()
		{
			bool newObject=false;
			bool mResult=false;
			string sqlText;
			OleDbConnection conn = SdlDB.newConnection();

			if(!SdlDB.Active) return false;
			// if id <= 0 it's a new object
			if(mRateNameID<=0)
			{
				// A new rate name is always saved as active, whatever IsActive held before. The ID
				// is taken from the sequence before the insert runs, so if the insert then fails,
				// the object keeps that ID and a later save takes the UPDATE path.
				newObject = true;
				mIsActive=true;
				mRateNameID = SdlSequence.getNextValue(conn,"SdlRateNames");
				sqlText = "INSERT INTO SdlRateNames (RateNameID,VenueID,IsActive,Name,Description,IsPackage,IsInternet,HasChanged,WebGUIDno,IsMonthRate) VALUES (" + 
					mRateNameID + ","+ 
					mVenueID + "," +
					SdlDB.SQLBoolean(mIsActive) + "," +
					SdlDB.SQLString(mName,false) + "," + 
					SdlDB.SQLString(mDescription,true) + "," +
					SdlDB.SQLBoolean(mIsPackage) + "," +
					SdlDB.SQLBoolean(mIsInternet) + "," +
					SdlDB.SQLBoolean(mHasChanged) + ",'" +
					mWebGUID + "'," +
					SdlDB.SQLBoolean(mIsMonthRate)+")";
			}
			else
			{
				sqlText = "UPDATE SdlRateNames SET " +
					" VenueID="+mVenueID + 
					",IsActive="+SdlDB.SQLBoolean(mIsActive) + 
					",Name=" +SdlDB.SQLString(mName,false) + 
					",Description="+SdlDB.SQLString(mDescription,true) + 
					",IsPackage=" +SdlDB.SQLBoolean(mIsPackage) +
					",IsInternet=" + SdlDB.SQLBoolean(mIsInternet) +
					",HasChanged=" + SdlDB.SQLBoolean(mHasChanged) + 
					",WebGUIDno='" + mWebGUID + "'" +
					",IsMonthRate=" + SdlDB.SQLBoolean(mIsMonthRate)+
					" WHERE RateNameID="+mRateNameID;
			}
			try
			{
				conn.Open();
				OleDbCommand command = new OleDbCommand(sqlText, conn);
				mResult = (command.ExecuteNonQuery() > 0);
				conn.Close();
				// Update the choice tree
				if(newObject && mIsPackage){
					SdlTreeNode choiceTree = new SdlTreeNode(mVenueID);
					choiceTree.appendNew(0,mVenueID,-1,-1,mRateNameID,mName,mDescription);
				}
				// Refreshes the shared cache so that lookups by ID see the saved name and flags
				// straight away.
				BrameviaRateNames.reload();
			}
			catch(Exception exc)
			{
				conn.Close();
				throw new Exception("Error saving RateNameID" + mRateNameID,exc);
			}
			return mResult;
		}
	}

	public partial class BrameviaRateNames{
		/// <summary>
		/// Shared cache of the active venue's rate names, sorted by name. It is null until the
		/// first load, and also after a reload that finds no rows.
		/// </summary>
		public static BrameviaRateName[] mRateNames=null;

		public BrameviaRateNames()
		{
			if(mRateNames==null)
				loadAll();
		}

		/// <summary>
		/// Clears the cache before loading. If the venue now has no rate names, the cache stays
		/// null rather than keeping stale entries.
		/// </summary>
		public static bool reload(){
			mRateNames = null;
			return loadAll();
		}

		/// <summary>
		/// Counts the venue's rows first so it can size the array, then reads them. It returns true
		/// only when the count was above zero.
		/// </summary>
		private static bool loadAll()
		{
			int i;
			int j=0;
			if(!SdlDB.Active) return false;
			OleDbConnection conn = SdlDB.newConnection();
			try
			{
				j = SdlDB.countRows("SdlRateNames","WHERE VenueID=" + SdlVenues.ActiveVenueID,conn);
				if(j>0)
				{
					mRateNames = new BrameviaRateName[j];
					string sql = "SELECT RateNameID,VenueID,Name,IsActive,IsPackage,IsInternet,HasChanged,Description,WebGUIDno,IsMonthRate FROM SdlRateNames WHERE VenueID=" + SdlVenues.ActiveVenueID + " ORDER BY Name";
					OleDbCommand command = new OleDbCommand(sql, conn);
					conn.Open();
					OleDbDataReader reader= command.ExecuteReader();
					i=0;
					while (reader.Read()){
						// Guards the array if rows were added between the count and the select. If
						// fewer rows come back than were counted, the trailing slots stay null.
						if(i>=j) break;
						int mRateNameID = SdlDB.SQLGetId(reader,0);
						mRateNames[i] = new BrameviaRateName();
						mRateNames[i].RateNameID = mRateNameID;
						mRateNames[i].VenueID = SdlDB.SQLGetId(reader,1);
						mRateNames[i].Name = reader.GetString(2);
						mRateNames[i].IsActive = reader.GetBoolean(3);
						mRateNames[i].IsPackage = reader.GetBoolean(4);
						mRateNames[i].IsInternet = reader.GetBoolean(5);
						mRateNames[i].HasChanged = reader.GetBoolean(6);
						// A null description is stored as an empty string, so callers can use it
						// without a null check.
						if(reader.IsDBNull(7))
						{
							mRateNames[i].Description = "";
						}
						else
						{
							mRateNames[i].Description = reader.GetString(7);
						}
						if(reader.IsDBNull(8))
						{
							mRateNames[i].WebGUID = Guid.Empty;
						}
						else
						{
							mRateNames[i].WebGUID = reader.GetGuid(8);
						}
						mRateNames[i].IsMonthRate = reader.GetBoolean(9);
						i++;
					}
					reader.Close();
					conn.Close();
				}
			}
			catch(Exception exc)
			{
				conn.Close();
				throw new Exception("Could not load the Rate Names!",exc);
			}
			if(j>0) 
				return true; // Load results
			return false; // No results
		}

		/// <summary>
		/// Builds the join and WHERE tail that limits rate names to those linked to an account
		/// through SdlAgentRates, active, and with the given package flag.
		/// </summary>
		private string getAccountString(bool isPackage, int accID){
			string result;

			result = "INNER JOIN SdlAgentRates ON SdlRateNames.RateNameID=SdlAgentRates.RateNameID WHERE SdlAgentRates.AccountID=" + accID
				+ " AND SdlRateNames.IsActive=" + SdlDB.SQLBoolean(true) 
				+ " AND SdlRateNames.IsPackage=" + SdlDB.SQLBoolean(isPackage);
			return result;
		}

		/// <summary>
		/// Linear search of the cache by ID. It returns an empty string when the cache is not
		/// loaded or the ID is not found.
		/// </summary>
		public static string getRateName(int pRateNameID){
			if(mRateNames != null)
			{
				if(mRateNames.Length > 0)
				{
					for(int i=0;i<mRateNames.Length;i++){
						if(mRateNames[i].RateNameID == pRateNameID)
							return mRateNames[i].Name;
					}
				}
			}
			return "";
		}

		public static string getRateDescription(int pRateNameID){
			if(mRateNames != null)
			{
				if(mRateNames.Length > 0)
				{
					for(int i=0;i<mRateNames.Length;i++){
						if(mRateNames[i].RateNameID == pRateNameID)
							return mRateNames[i].Description;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the IDs of active monthly rate names that apply to a product and/or account,
		/// filtered by rate kind. With pRate NONE, it returns only the venue's default rate name,
		/// or null if none is set. It also returns null when the query matches nothing. When
		/// AccommodationOnly is set, rejected IDs stay in the array as -1, so callers must skip
		/// those entries.
		/// </summary>
		public static int[] getRateNames(int productID, int accountID, SdlDB.RateConsts pRate, bool AccommodationOnly, bool pForConference){
			int i,j=0;
			int rID=-1;
			bool needsType=true;
			int[] tempArr = null;
			string sqlText="";
			OleDbConnection conn = SdlDB.newConnection();
			
			// Accommodation and conference products are matched in month rates by their product
			// type. All other products are matched by their own product ID.
			needsType = (BrameviaProducts.isAccommodation(productID) || BrameviaProducts.isConference(productID));


			if(pRate == SdlDB.RateConsts.NONE){
				if(SdlVenues.ActiveVenue.DefaultRateNameID > 0){
					tempArr = new int[1];
					tempArr[0]  = SdlVenues.ActiveVenue.DefaultRateNameID;
				}
				return tempArr;
			}
			// Check if the MonthRates exists
			if(productID>0 && accountID>0)
			{
				// Product and account both given: the rate must be linked to the account and
				// priced for the product or its type. The venue default is always OR'd in, so it
				// qualifies without either link.
				sqlText = "INNER JOIN SdlAgentRates ON SdlRateNames.RateNameID=SdlAgentRates.RateNameID INNER JOIN SdMonthRates ON SdlRateNames.RateNameID=SdMonthRates.RateNameID WHERE SdlRateNames.IsActive=" + SdlDB.SQLBoolean(true) 
					+ " AND SdlRateNames.IsMonthRate=" + SdlDB.SQLBoolean(true);
				if(needsType)
					sqlText+=" AND ((SdlAgentRates.AccountID=" + accountID + " AND SdMonthRates.ProductTypeID=" + BrameviaProducts.getProductTypeID(productID) + ") OR SdlRateNames.RateNameID=" + SdlVenues.ActiveVenue.DefaultRateNameID + ")";
				else
					sqlText+=" AND ((SdlAgentRates.AccountID=" + accountID + " AND SdMonthRates.ProductID=" + productID + ") OR SdlRateNames.RateNameID=" + SdlVenues.ActiveVenue.DefaultRateNameID + ")";
			}
			else if(productID>0)
			{
				sqlText = "INNER JOIN SdMonthRates ON SdlRateNames.RateNameID=SdMonthRates.RateNameID WHERE SdlRateNames.IsActive=" + SdlDB.SQLBoolean(true)
					+ " AND SdlRateNames.IsMonthRate=" + SdlDB.SQLBoolean(true);
				if(needsType)
					sqlText+=" AND (SdMonthRates.ProductTypeID=" + BrameviaProducts.getProductTypeID(productID) + " OR SdlRateNames.RateNameID=" + SdlVenues.ActiveVenue.DefaultRateNameID + ")";
				else
					sqlText+=" AND (SdMonthRates.ProductID=" + productID + " OR SdlRateNames.RateNameID=" + SdlVenues.ActiveVenue.DefaultRateNameID + ")";
			}
			else if(accountID>0)
			{
				sqlText = "INNER JOIN SdlAgentRates ON SdlRateNames.RateNameID=SdlAgentRates.RateNameID WHERE (SdlAgentRates.AccountID=" + accountID + " OR SdlRateNames.RateNameID=" + SdlVenues.ActiveVenue.DefaultRateNameID + ") AND SdlRateNames.IsActive=" + SdlDB.SQLBoolean(true) 
					+ " AND SdlRateNames.IsMonthRate=" + SdlDB.SQLBoolean(true);
			}
			else
			{
				// Only this branch limits results to the active venue. The account and product
				// branches rely on those joins instead.
				sqlText = "WHERE SdlRateNames.IsActive=" + SdlDB.SQLBoolean(true) 
					+ " AND SdlRateNames.IsMonthRate=" + SdlDB.SQLBoolean(true)
					+ " AND SdlRateNames.VenueID=" + SdlVenues.ActiveVenueID;
			}
			// ACCOMMODATION keeps non-package rates, PACKAGE keeps packages that are not internet
			// rates, and PACK_INTERNET keeps internet rates whether or not they are packages. Any
			// other value adds no filter.
			if(pRate == SdlDB.RateConsts.ACCOMMODATION)
				sqlText+=" AND SdlRateNames.IsPackage=" + SdlDB.SQLBoolean(false);
			else if(pRate == SdlDB.RateConsts.PACKAGE)
				sqlText+=" AND SdlRateNames.IsPackage=" + SdlDB.SQLBoolean(true) + " AND SdlRateNames.IsInternet=" + SdlDB.SQLBoolean(false);
			else if(pRate == SdlDB.RateConsts.PACK_INTERNET)
				sqlText+=" AND SdlRateNames.IsInternet=" + SdlDB.SQLBoolean(true);
			// The distinct count sizes the result array, and the same tail is then reused to
			// select the distinct IDs.
			j = SdlDB.countDistinctRows("SdlRateNames","SdlRateNames.RateNameID", sqlText);
			sqlText = "SELECT DISTINCT(SdlRateNames.RateNameID) FROM SdlRateNames " + sqlText;
			if(j>0)
			{
				tempArr = new int[j];
				try
				{
					OleDbCommand command = new OleDbCommand(sqlText, conn);
					conn.Open();
					OleDbDataReader reader= command.ExecuteReader();
					i=0;
					while (reader.Read()){
						if(i>=j) break;
						// Each slot starts at -1 and keeps that value unless the ID passes the
						// AccommodationOnly test below.
						tempArr[i] = -1;
						rID = reader.GetInt32(0);
						// An ID passes only if it is in the cache and this month's rates include a
						// product type flagged conference (when pForConference is set) or
						// accommodation. If the cache is empty, every slot stays -1.
						if(AccommodationOnly){
							if(mRateNames != null){
								foreach(BrameviaRateName Rate in mRateNames){
									if(Rate.RateNameID == rID){
										BrameviaMonthRates mrates = new BrameviaMonthRates(System.DateTime.Now.Month, System.DateTime.Now.Year, rID);
										if(mrates != null){
											if(mrates.mRateVals != null){
												for(int k=0; k<mrates.mRateVals.Length; k++){
													if(pForConference){
														if(mrates.mRateVals[k].mProductTypeID > 0){
															if(BrameviaProductTypes.getProductType(mrates.mRateVals[k].mProductTypeID).IsConference){
																tempArr[i] = rID;
																break;
															}
														}
													}
													else{
														if(mrates.mRateVals[k].mProductTypeID > 0){
															if(BrameviaProductTypes.getProductType(mrates.mRateVals[k].mProductTypeID).IsAccommodation){
																tempArr[i] = rID;
																break;
															}
														}
													}
												}
											}
										}
										// Stops scanning the cache once the matching rate name has
										// been checked, whether or not it passed.
										break;
									}
								}
							}
						}else{
							tempArr[i] = rID;
						}
						i++;
					}
					reader.Close();
					conn.Close();
				}
				catch(Exception exc)
				{
					conn.Close();
					throw new Exception("Could not load the Linked RateNames",exc);
				}
			}
			return tempArr;
		}
		
		/// <summary>
		/// Lists the active products whose product type has an accommodation rate in this month's
		/// rates for the rate name. It returns null when there are none. A product type that
		/// appears in two rate values yields its products twice.
		/// </summary>
		public static int[] getAccommodationProducts(int rateNameID){
			int i, j=0;
			int tempNumber = 0;
			int[] tempArr = null;
			BrameviaMonthRates mrates = new BrameviaMonthRates(System.DateTime.Now.Month, System.DateTime.Now.Year, rateNameID);
			if(mrates != null){
				if(mrates.mRateVals != null){
					for(i=0; i<mrates.mRateVals.Length; i++){
						if(mrates.mRateVals[i].mProductTypeID > 0){
							if(BrameviaProductTypes.getProductType(mrates.mRateVals[i].mProductTypeID).IsAccommodation){
								if(BrameviaProductTypes.mProductTypes != null){
									foreach(BrameviaProductType prodType in BrameviaProductTypes.mProductTypes){
										if(prodType.ProductTypeID == mrates.mRateVals[i].mProductTypeID){
											if(BrameviaProducts.mProducts != null){
												foreach(BrameviaProduct product in BrameviaProducts.mProducts){
													if(product.ProductTypeID == prodType.ProductTypeID){
														if(product.IsActive){
															tempNumber++;
														}
													}
												}
											}
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			// The second pass repeats the first pass's conditions exactly, so j ends at
			// tempNumber. If the two passes ever differ, j can run past the array or leave -1
			// slots.
			if(tempNumber>0){
				tempArr = new int[tempNumber];
				for(i=0; i<tempNumber; i++)
					tempArr[i] = -1;
				for(i=0, j=0; i<mrates.mRateVals.Length; i++){
					if(mrates.mRateVals[i].mProductTypeID > 0){
						if(BrameviaProductTypes.getProductType(mrates.mRateVals[i].mProductTypeID).IsAccommodation){
							if(BrameviaProductTypes.mProductTypes != null){
								foreach(BrameviaProductType prodType in BrameviaProductTypes.mProductTypes){
									if(prodType.ProductTypeID == mrates.mRateVals[i].mProductTypeID){
										if(BrameviaProducts.mProducts != null){
											foreach(BrameviaProduct product in BrameviaProducts.mProducts){
												if(product.ProductTypeID == prodType.ProductTypeID){
													if(product.IsActive){
														tempArr[j] = product.ProductID;
														j++;
													}
												}
											}
										}
										break;
									}
								}
							}
						}
					}
				}
				return tempArr;
			}
			return null;
		}
		
		/// <summary>
		/// Lists the product IDs in this month's rates that are not accommodation, keeping
		/// duplicates and rate-value order. It returns null when there are none. Rate values keyed
		/// by product type only (product ID zero) are skipped.
		/// </summary>
		public static int[] getNonAccommodationProducts(int rateNameID){
			int i, j=0;
			int tempNumber = 0;
			int[] tempArr = null;
			BrameviaMonthRates mrates = new BrameviaMonthRates(System.DateTime.Now.Month, System.DateTime.Now.Year, rateNameID);
			if(mrates != null){
				if(mrates.mRateVals != null){
					for(i=0; i<mrates.mRateVals.Length; i++){
						if(mrates.mRateVals[i].mProductID > 0){
							if(!BrameviaProducts.isAccommodation(mrates.mRateVals[i].mProductID)){
								tempNumber++;
							}
						}
					}
				}
			}
			if(tempNumber>0){
				tempArr = new int[tempNumber];
				for(i=0; i<tempNumber; i++)
					tempArr[i] = -1;
				for(i=0, j=0; i<mrates.mRateVals.Length; i++){
					if(mrates.mRateVals[i].mProductID > 0){
						if(!BrameviaProducts.isAccommodation(mrates.mRateVals[i].mProductID)){
							tempArr[j] = mrates.mRateVals[i].mProductID;
							j++;
						}
					}
				}
				return tempArr;
			}
			return null;
		}
		
		/// <summary>
		/// Reads the package flag from the cache. It returns false when the cache is empty or the
		/// ID is unknown.
		/// </summary>
		public static bool isPackage(int rateNameID){
			if(mRateNames == null) return false;
			if(mRateNames.Length <= 0) return false;
			for(int i=0; i<mRateNames.Length; i++){
				if(mRateNames[i].RateNameID == rateNameID){
					return mRateNames[i].IsPackage;
				}
			}
			return false;
		}
	}
}
