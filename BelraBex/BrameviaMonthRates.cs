/*
 * Keeps one month's rate table for a rate name in memory as an array of kRateVals entries, one per
 * product or product type, each with 31 day slots of prices and quantities. load reads the
 * matching SdMonthRates rows and splits each comma-separated text column into the day arrays. save
 * deletes that month's rows and inserts the in-memory entries again under fresh IDs. The static
 * helpers build a table for a date through the three-argument constructor, then check whether
 * products are covered, pick a rate type or read one day's prices. Other static methods delete a
 * product's or type's rows from every table, or list the months saved for product types.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Windows.Forms;

using JalvaVel;

namespace BelraBex
{
	public partial class BrameviaMonthRates
	{
		/// <summary>
		/// Copied into every entry that add creates. It is set either by the package constructor or
		/// from the first loaded row.
		/// </summary>
		private bool mIsPackage = false;
		/// <summary>
		/// Together with mYear, this stamps entries created by add. The loading constructor leaves
		/// both fields at the current month and year.
		/// </summary>
		private int mMonth = DateTime.Now.Month;
		private int mYear = DateTime.Now.Year;
		/// <summary>
		/// Both constructors overwrite this with -1. The loading constructor then takes the value
		/// from the first row it read.
		/// </summary>
		private int mRateNameID = SdlVenues.ActiveVenue.DefaultRateNameID;


		/// <summary>
		/// One SdMonthRates row. Entries from add carry one positive ID and -1 in the other ID
		/// slot. Each array holds 31 slots, and day d of the month sits at index d-1. getRateAmount
		/// reads only some of the arrays, depending on mRateType. Because this is a struct, edit it
		/// through mRateVals[i].field so the stored element changes and not a copy.
		/// </summary>
		public struct kRateVals
		{
			/// <summary>
			/// Set to -1 by add. load fills it from the row, and save replaces it with a new
			/// sequence value on every save.
			/// </summary>
			public int mMonthRateID;           
			public int mProductID;
			public int mProductTypeID;          
			public int mVenueID;                
			public int mMonth;           
			public int mYear;            
			public int mRateType;
			public int mRateNameID;      
			public bool mIsActive;       
			public bool mIsPackage;      
			/// <summary>
			/// Per-day integer counts, stored and parsed like the price columns but without a
			/// culture.
			/// </summary>
			public int[] mQuantity;
			public decimal[] mAdult1;    
			public decimal[] mAdult2;    
			public decimal[] mAdult3;    
			public decimal[] mAdult4;    
			public decimal[] mAdult5;    
			public decimal[] mAdult6;    
			public decimal[] mAdult7;    
			public decimal[] mAdult8;    
			public decimal[] mAdult9p;   
			public decimal[] mChild1;    
			public decimal[] mChild2;    
			public decimal[] mChild3;    
			public decimal[] mUnit;      
			public decimal[] mAdultpp;   
			public decimal[] mChild1pp;  
			public decimal[] mChild2pp;  
			public decimal[] mChild3pp;  

		}

		/// <summary>
		/// Null until the first add or a load that reads rows. load resets it to null before
		/// querying.
		/// </summary>
		public kRateVals[] mRateVals = null;

		/// <summary>
		/// rateNameID &lt;= 0 skips the database and leaves an empty table with mRateNameID -1.
		/// load wraps database errors in an exception, so this constructor can throw.
		/// </summary>
		public BrameviaMonthRates(int pMonth, int pYear, int rateNameID)
		{
			mRateNameID = -1;
			mRateVals = null;

			if(rateNameID>0)
			{
				load(rateNameID, pMonth, pYear);

				if(mRateVals!=null)
				{
					// The query filters on a single rate name, so the first row's rate name and
					// package flag stand for the whole table.
					mRateNameID = mRateVals[0].mRateNameID;
					mIsPackage = mRateVals[0].mIsPackage;
				}
			}
		}


		//--------------------------------------------------------------------- constructor
		public BrameviaMonthRates(bool isPackage, int pMonth, int pYear)
		{
			// Starts an empty table. Callers add entries through addProduct or addProductType and
			// then call save.
			mIsPackage = isPackage;
			mMonth = pMonth;
			mYear = pYear;
			mRateNameID = -1;
			mRateVals = null;
		}
		//--------------------------------------------------------------------- addProduct
		public void addProduct(int pProdID, int rateType)
		{
			// -1 fills the product-type slot, so this entry is matched and saved as a product row.
			add(pProdID, -1, rateType);
		}

		//--------------------------------------------------------------------- addProductType
		public void addProductType(int pProdTypeID, int rateType)
		{
			// -1 fills the product slot, so this entry is treated as a type row by save,
			// productExist, getRateType and getPrice.
			add(-1, pProdTypeID, rateType);
		}

		/// <summary>
		/// Appends an entry with 31 zeroed days, dated to the table's month and year, under the
		/// venue's default rate name. Exactly one of the two IDs is expected to be positive and the
		/// other -1.
		/// </summary>
		private void add(int pProdID, int pProdTypeID, int rateType)
		{
			int idx;

			// An entry is compared only on whichever ID it holds positive. A repeated product or
			// type ID returns without any change, so adding product 7 twice leaves one entry. A
			// type ID equal to a product ID does not collide, because pProdID is then -1.
			if(mRateVals!=null)
			{
				for(idx=0; idx<mRateVals.Length; idx++)
				{
					if(mRateVals[idx].mProductID>0)
					{
						if(mRateVals[idx].mProductID==pProdID) return;
					}
					else if(mRateVals[idx].mProductTypeID>0)
					{
						if(mRateVals[idx].mProductTypeID==pProdTypeID) return;
					}

				}
			}
			     
			// The array grows by one slot per call. Array.Copy copies the struct values, and each
			// copy keeps references to the same day arrays.
			if(mRateVals==null)  
			{
				mRateVals = new kRateVals[1];
			}
			else
			{
				kRateVals[] newRates = new kRateVals[mRateVals.Length + 1];
				Array.Copy(mRateVals, newRates, mRateVals.Length);
				mRateVals = newRates;
			}

			if(mRateVals!=null)
			{
				mRateVals[mRateVals.Length-1].mMonthRateID = -1;
				mRateVals[mRateVals.Length-1].mProductID = pProdID;
				mRateVals[mRateVals.Length-1].mProductTypeID = pProdTypeID;
				mRateVals[mRateVals.Length-1].mVenueID = SdlVenues.ActiveVenueID;
				mRateVals[mRateVals.Length-1].mMonth = mMonth;
				mRateVals[mRateVals.Length-1].mYear = mYear;
				mRateVals[mRateVals.Length-1].mRateType = rateType;
				// This uses the venue's default rate name rather than this table's. load
				// overwrites it with the stored value straight afterwards.
				mRateVals[mRateVals.Length-1].mRateNameID = SdlVenues.ActiveVenue.DefaultRateNameID;
				mRateVals[mRateVals.Length-1].mIsActive = true;
				mRateVals[mRateVals.Length-1].mIsPackage = mIsPackage;

				// Always 31 slots, whatever the month's length.
				mRateVals[mRateVals.Length-1].mQuantity = new int[31];
				mRateVals[mRateVals.Length-1].mAdult1 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult2 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult3 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult4 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult5 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult6 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult7 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult8 = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdult9p = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild1 = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild2 = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild3 = new decimal[31];
				mRateVals[mRateVals.Length-1].mUnit = new decimal[31];
				mRateVals[mRateVals.Length-1].mAdultpp = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild1pp = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild2pp = new decimal[31];
				mRateVals[mRateVals.Length-1].mChild3pp = new decimal[31];

				int x;

				for(x=0; x<31; x++)
				{
					mRateVals[mRateVals.Length-1].mQuantity[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult1[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult2[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult3[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult4[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult5[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult6[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult7[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult8[x] = 0;
					mRateVals[mRateVals.Length-1].mAdult9p[x] = 0;
					mRateVals[mRateVals.Length-1].mChild1[x] = 0;
					mRateVals[mRateVals.Length-1].mChild2[x] = 0;
					mRateVals[mRateVals.Length-1].mChild3[x] = 0;
					mRateVals[mRateVals.Length-1].mUnit[x] = 0;
					mRateVals[mRateVals.Length-1].mAdultpp[x] = 0;
					mRateVals[mRateVals.Length-1].mChild1pp[x] = 0;
					mRateVals[mRateVals.Length-1].mChild2pp[x] = 0;
					mRateVals[mRateVals.Length-1].mChild3pp[x] = 0;
				}
			}

		}
		//--------------------------------------------------------------------- load
		public bool load(int rateNameID, int pMonth, int pYear)
		{
			// rateType starts as adult but is replaced from each row before use.
			int idx = 0;
			int monthRateID = 0;
			int rateType = SdlDB.RateTypeAdult;
			bool couldLoad = false;
			char[] splitter = {','};
			string[] list = null;

			int compYear = 0;
			int compMonth = 0;

            int newProductTypeID = -1;
            int newProductID = -1;

			string adult1arr="";
			string adult2arr="";
			string adult3arr="";
			string adult4arr="";
			string adult5arr="";
			string adult6arr="";
			string adult7arr="";
			string adult8arr="";
			string adult9parr="";
			string child1arr="";
			string child2arr="";
			string child3arr="";
			string unitarr="";
			string adultpparr="";
			string child1pparr="";
			string child2pparr="";
			string child3pparr="";
			string quantityarr="";

			string columns="";

			// The connection object is created before the active check and is never opened on the
			// early returns below.
			OleDbConnection myConnection = SdlDB.newConnection();

			// The database being inactive returns false and leaves mRateVals as it was. A rate
			// name <= 0 clears the table and then returns false.
			if(!SdlDB.Active) return false;

			mRateVals = null;

			if(rateNameID<=0) return false;

			try
			{
				// The column order fixes every reader index below. Index 4 (month) is read as a
				// byte, 5 (year) as Int16, 6 (rate type) as a byte, 8 and 9 as booleans, and 10 to
				// 27 as text.
				columns = "SELECT MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity";

				columns += " FROM SdMonthRates WHERE RateNameID=" + rateNameID + " AND MonthVal=" + pMonth + " AND YearVal=" + pYear;
			
				myConnection.Open();

				// The ORDER BY clause is appended after Open but before the command is built, so
				// the statement is complete when it runs.
				columns += " ORDER BY YearVal,MonthVal,ProductTypeID,ProductID";

				OleDbCommand myCommand = new OleDbCommand(columns, myConnection);
				OleDbDataReader myReader = myCommand.ExecuteReader();

				while(myReader.Read())
				{
					// The return value is true as soon as one row is read, even if later parsing
					// throws.
					couldLoad = true;

					// Holds the first row's month and year. The WHERE clause already limits rows
					// to pMonth and pYear, so every row passes the check below.
					if(compMonth==0 || compYear==0)     //For Rate Info Check
					{
						compMonth = myReader.GetByte(4);
						compYear = myReader.GetInt16(5);
					}
				
					if(compMonth==myReader.GetByte(4)||compYear==myReader.GetInt16(5)) //For Rate Info Check
					{
						monthRateID = SdlDB.SQLGetId(myReader,0);
						newProductID = SdlDB.SQLGetId(myReader,1);
						newProductTypeID = SdlDB.SQLGetId(myReader,2);
						rateType = myReader.GetByte(6);
						// add appends an entry with zeroed arrays and defaults. The lines that
						// follow overwrite its fields with the stored values.
						add(newProductID, newProductTypeID, rateType);

						mRateVals[mRateVals.Length-1].mMonthRateID = monthRateID;
						mRateVals[mRateVals.Length-1].mProductID = newProductID;
						mRateVals[mRateVals.Length-1].mProductTypeID = newProductTypeID;

						mRateVals[mRateVals.Length-1].mVenueID = SdlDB.SQLGetId(myReader,3);
						mRateVals[mRateVals.Length-1].mMonth = myReader.GetByte(4);
						mRateVals[mRateVals.Length-1].mYear = myReader.GetInt16(5);
						mRateVals[mRateVals.Length-1].mRateType = rateType;
						mRateVals[mRateVals.Length-1].mRateNameID = SdlDB.SQLGetId(myReader,7);
						mRateVals[mRateVals.Length-1].mIsActive = myReader.GetBoolean(8);
						mRateVals[mRateVals.Length-1].mIsPackage = myReader.GetBoolean(9);

						adult1arr = SdlDB.SQLGetString(myReader, 10);
						adult2arr = SdlDB.SQLGetString(myReader, 11);
						adult3arr = SdlDB.SQLGetString(myReader, 12);
						adult4arr = SdlDB.SQLGetString(myReader, 13);
						adult5arr = SdlDB.SQLGetString(myReader, 14);
						adult6arr = SdlDB.SQLGetString(myReader, 15);
						adult7arr = SdlDB.SQLGetString(myReader, 16);
						adult8arr = SdlDB.SQLGetString(myReader, 17);
						adult9parr = SdlDB.SQLGetString(myReader, 18);

						child1arr = SdlDB.SQLGetString(myReader, 19);
						child2arr = SdlDB.SQLGetString(myReader, 20);
						child3arr = SdlDB.SQLGetString(myReader, 21);
						unitarr = SdlDB.SQLGetString(myReader, 22);

						adultpparr = SdlDB.SQLGetString(myReader, 23);
						child1pparr = SdlDB.SQLGetString(myReader, 24);
						child2pparr = SdlDB.SQLGetString(myReader, 25);
						child3pparr = SdlDB.SQLGetString(myReader, 26);

						quantityarr = SdlDB.SQLGetString(myReader, 27);

						// Each text column holds 31 comma-separated numbers in invariant format,
						// read by position. For example, "120.00,120.00,..." puts 120.00 in
						// mAdult1[0]. Extra items are ignored. Fewer than 31 items, or an empty or
						// non-numeric item, throws, and the error is wrapped below.
						list = adult1arr.Split(splitter);

						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult1[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult2arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult2[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult3arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult3[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult4arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult4[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult5arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult5[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult6arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult6[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult7arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult7[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult8arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult8[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adult9parr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdult9p[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child1arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild1[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child2arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild2[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child3arr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild3[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = unitarr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mUnit[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = adultpparr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mAdultpp[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child1pparr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild1pp[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child2pparr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild2pp[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = child3pparr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							mRateVals[mRateVals.Length-1].mChild3pp[idx] = Convert.ToDecimal(list[idx], CultureInfo.InvariantCulture);
						}

						list = quantityarr.Split(splitter);
						for(idx=0; idx < 31; idx++)
						{
							// Quantities are plain integers, parsed with Convert.ToInt32.
							mRateVals[mRateVals.Length-1].mQuantity[idx] = Convert.ToInt32(list[idx]);
						}
					}

				}

				// The reader is closed before the connection that serves it.
				myReader.Close();
				myConnection.Close();
			}
			catch(Exception ex)
			{
				// The caller sees "Could not load the Rate" with the database or parse error as
				// its inner exception.
				myConnection.Close();
				throw new Exception("Could not load the Rate", ex);
			}

			return couldLoad;
		}

		//--------------------------------------------------------------------- save
		public bool save(bool pIsAccom)
		{
			// pIsAccom selects which half of a non-package table is rewritten. True covers
			// product-type entries and false covers product entries. The result is false only when
			// the database is inactive or there is no table. Any failure is wrapped and thrown.
			int x;
			string stat_dsql;

			OleDbConnection myConnection = SdlDB.newConnection();

			if(!SdlDB.Active) return false;
			if(mRateVals==null) return false;

			try
			{
				myConnection.Open();

				// The delete scope comes from entry 0, so every entry is expected to share its
				// month, year and rate name.
				if(mRateVals.Length>0)
				{
					stat_dsql = "DELETE FROM SdMonthRates WHERE MonthVal=" + mRateVals[0].mMonth;
					stat_dsql += " AND YearVal=" + mRateVals[0].mYear;
					stat_dsql += " AND RateNameID=" + mRateVals[0].mRateNameID;

					// A non-package save removes only the rows of the kind being written, so the
					// other kind survives. A package save removes every row of that month and rate
					// name.
					if(!mRateVals[0].mIsPackage)
					{
						if(pIsAccom) stat_dsql += " AND ProductTypeID IS NOT NULL";
						else stat_dsql += " AND ProductID IS NOT NULL";
					}

					OleDbCommand myCommand = new OleDbCommand(stat_dsql, myConnection);
					myCommand.ExecuteNonQuery();
				}

				for(int i=0; i<mRateVals.Length; i++)
				{
					// This mirrors the delete filter. For example, with pIsAccom true, an entry
					// with product 12 is skipped and an entry with type 3 is inserted. Package
					// entries are written whatever pIsAccom says.
					if(!mRateVals[i].mIsPackage)
					{
						if(pIsAccom)
						{
							if(mRateVals[i].mProductID>0) continue;
						}
						else
						{
							if(mRateVals[i].mProductTypeID>0) continue;
						}
					}
					// Entries with neither ID positive are not written.
					if(mRateVals[i].mProductID>0 || mRateVals[i].mProductTypeID>0)
					{
						// The old rows were just deleted, so each entry takes a new ID from the
						// sequence. The venue is reset to the active venue.
						mRateVals[i].mMonthRateID = SdlSequence.getNextValue(myConnection, "SdMonthRates");
						mRateVals[i].mVenueID = SdlVenues.ActiveVenueID;

						stat_dsql = "INSERT INTO SdMonthRates (MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity) VALUES (";
					
						stat_dsql += SdlDB.SQLSetIdStr(mRateVals[i].mMonthRateID) + ",";
						stat_dsql += SdlDB.SQLSetIdStr(mRateVals[i].mProductID) + ",";
						stat_dsql += SdlDB.SQLSetIdStr(mRateVals[i].mProductTypeID) + ",";
						stat_dsql += SdlDB.SQLSetIdStr(mRateVals[i].mVenueID) + ",";
						// The Byte and Int16 casts match the GetByte and GetInt16 reads in load.
						stat_dsql += (Byte)mRateVals[i].mMonth + ",";
						stat_dsql += (Int16)mRateVals[i].mYear + ",";
						stat_dsql += (Byte)mRateVals[i].mRateType + ",";
						stat_dsql += SdlDB.SQLSetIdStr(mRateVals[i].mRateNameID) + ",";
						stat_dsql += SdlDB.SQLBoolean(mRateVals[i].mIsActive) + ",";
						stat_dsql += SdlDB.SQLBoolean(mRateVals[i].mIsPackage);

						// Each array becomes one quoted text value of 31 invariant-culture
						// numbers. The trailing comma is cut off with Substring, giving
						// "a,b,...,z".
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult1[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult2[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult3[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult4[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult5[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult6[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult7[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult8[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdult9p[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";

						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild1[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild2[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild3[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";

						// Unlike the other columns, this one keeps its trailing comma, so the text
						// splits into 32 items with the last one empty. load reads only the first
						// 31.
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mUnit[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql += "'";

						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mAdultpp[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild1pp[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";
						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild2pp[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";

						stat_dsql += ",'";
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mChild3pp[x].ToString(CultureInfo.InvariantCulture) + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "'";

						stat_dsql += ",'";
						// Quantities are written as plain integers, which Convert.ToInt32 reads
						// back in load.
						for(x=0; x<31; x++) stat_dsql += mRateVals[i].mQuantity[x] + ",";
						stat_dsql = stat_dsql.Substring(0, stat_dsql.Length-1);
						stat_dsql += "')";
					
						// One INSERT per written entry, all on the same open connection.
						OleDbCommand myCommand = new OleDbCommand(stat_dsql, myConnection);
						myCommand.ExecuteNonQuery();
                    }
				}

				myConnection.Close();
			}
			catch(Exception ex)
			{
				myConnection.Close();
				// The caller sees "Could not save the Rate" with the database error as its inner
				// exception.
				throw new Exception("Could not save the Rate", ex);
			}

			return true;
		}

		/// <summary>
		/// Checks the reservation's product, or every product of its group, against the current
		/// month's table and shows a warning for a product that is not covered.
		/// </summary>
		public static bool productExist(BrameviaReservation pRes, int rateNameID)
		{
			return productExist(pRes.ReservationID, pRes.GroupReservationFolio, rateNameID);
		}


		/// <summary>
		/// Checks a single product against the current month's table without showing any message.
		/// </summary>
		public static bool productExist(int prodID, int rateNameID)
		{
			int[] products = new int[1];
			products[0] = prodID;
			
            return productExist(products, rateNameID, false);
		}

		private static bool productExist(int resID, int groupResID, int rateNameID)
		{
			int[] products = null;

			// A positive group folio switches the check to every product of the group. Otherwise
			// only the reservation's own product is checked.
			if(groupResID>0) products = BrameviaReservation.getGroupProducts(groupResID);
			else
			{
				products = new int[1];
				products[0] = BrameviaReservation.getProductID(resID);
			}

			return productExist(products, rateNameID, true);
		}

		/// <summary>
		/// The check always uses today's month, not the reservation's dates. Only product-type
		/// entries count, matched on the product's type, and product entries are ignored.
		/// </summary>
		private static bool productExist(int[] products, int rateNameID, bool showMessage)
		{
			// No rate name counts as covered and skips the lookup.
			if(rateNameID<=0) return true;

			BrameviaMonthRates monthRate = new BrameviaMonthRates(DateTime.Today.Month, DateTime.Today.Year, rateNameID);
			// An empty table, an empty product-type cache or no products all return false.
			if(monthRate.mRateVals==null) return false;
			if(monthRate.mRateVals.Length<=0) return false;
			if(BrameviaProductTypes.mProductTypes==null) return false;
			if(BrameviaProductTypes.mProductTypes.Length<=0) return false;
			if(products==null) return false;
			if(products.Length<=0) return false;

			bool isFound = false;
			int product;
			int ptypeID = -1;
			int monthIdx = 0;
			string warning;

			foreach(int prod in products)
			{
				isFound = false;
				product = prod;

				// Each product's type is looked up and then confirmed against the cached product
				// types.
				ptypeID = BrameviaProducts.getProductTypeID(product);

				foreach(BrameviaProductType pType in BrameviaProductTypes.mProductTypes)
				{
					// A product whose type is inactive, or missing from the cache, stays not
					// found.
					if(pType.IsActive)
					{
						if(pType.ProductTypeID==ptypeID)
						{
							for(monthIdx=0; monthIdx<monthRate.mRateVals.Length; monthIdx++)
							{
								if(monthRate.mRateVals[monthIdx].mProductTypeID>0)
								{
									if(monthRate.mRateVals[monthIdx].mProductTypeID==pType.ProductTypeID)
									{
										isFound = true;
										break;
									}
								}
							}

							// Stops at the first cached type with a matching ID, whether or not
							// the table had an entry for it.
							break;
						}
					}
				}

				// The first uncovered product ends the loop, so the warning names only that
				// product. The result is true only when every product was found.
				if(!isFound)
				{
					// The warning text is built even when showMessage is false and nothing is
					// displayed.
					warning = "Warning!\n\nThe room(s) selected (" + BrameviaProducts.getProductName(product) + ") is not defined in the rate table (" + BrameviaRateNames.getRateName(rateNameID) + ") for this company.\n\nThe (" + BrameviaRateNames.getRateName(SdlVenues.ActiveVenue.DefaultRateNameID) + ") will be used.\n\nYou may:\n\n1. Correct the rate table and re-generate your transactions.\n\n2. Select a different room that is defined and re-generate your transactions\n\n3. Keep (" + BrameviaRateNames.getRateName(SdlVenues.ActiveVenue.DefaultRateNameID) + ") as selected";
					if(showMessage) MessageBox.Show(warning, "Rate Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
				}
			}

			return isFound;
		}


		/// <summary>
		/// Deletes this product's rows from every month and rate name.
		/// </summary>
		public static void removeProductFromAllRates(int prodID)
		{
			removeFromAllRates(prodID, -1);
		}

		/// <summary>
		/// Deletes the type's rows and then the rows of every loaded product of that type. Products
		/// missing from BrameviaProducts.mProducts are not reached.
		/// </summary>
		public static void removeProductTypeFromAllRates(int prodTypeID)
		{
			// This runs first and removes the type's own rows. The loop below then reaches its
			// products.
			removeFromAllRates(-1, prodTypeID);

			if(BrameviaProducts.mProducts!=null)
			{
				for(int prodIdx=0; prodIdx<BrameviaProducts.mProducts.Length; prodIdx++)
				{
					if(BrameviaProducts.mProducts[prodIdx].ProductTypeID == prodTypeID)
					{
						removeFromAllRates(BrameviaProducts.mProducts[prodIdx].ProductID, -1);
					}
				}
			}
		}

		/// <summary>
		/// Deletes rows by product ID when prodID &gt; 0; otherwise it deletes by product-type ID.
		/// Both IDs &lt;= 0, or an inactive database, return without doing anything. No month, rate
		/// name or venue filter is applied.
		/// </summary>
		private static void removeFromAllRates(int prodID, int prodTypeID)
		{
			string stat_dsql = "";
			OleDbConnection myConnection = SdlDB.newConnection();

			if(prodID<=0 && prodTypeID<=0) return;
			if(!SdlDB.Active) return;

			try
			{
				if(prodID>0)stat_dsql ="DELETE FROM SdMonthRates WHERE ProductID IS NOT NULL AND ProductID=" + prodID;
				else if(prodTypeID>0) stat_dsql = "DELETE FROM SdMonthRates WHERE ProductTypeID IS NOT NULL AND ProductTypeID=" + prodTypeID;
												
				myConnection.Open();

				OleDbCommand myCommand = new OleDbCommand(stat_dsql, myConnection);
				myCommand.ExecuteNonQuery();

				myConnection.Close();
			}
			catch(Exception ex)
			{
				myConnection.Close();
				// The caller sees "Could not delete Rate" with the database error as its inner
				// exception.
				throw new Exception("Could not delete Rate", ex);
			}

		}

		/// <summary>
		/// Returns each distinct year and month that has product-type rows for the rate name, as
		/// first-of-month DateTime values in ascending order. The list is empty when the database
		/// is inactive or pRateNameID &lt;= 0.
		/// </summary>
		public static ArrayList getAccomSavedDates(int pRateNameID)
		{
			string stat_dsql;
			DateTime dt;
			ArrayList rateList = new ArrayList();

			OleDbConnection myConnection = SdlDB.newConnection();

			if(!SdlDB.Active) return rateList;

			if(!(pRateNameID > 0)) return rateList;

			try
			{
				myConnection.Open();

				stat_dsql = "SELECT YearVal, MonthVal";
				stat_dsql += " FROM SdMonthRates WHERE RateNameID=" + pRateNameID + " AND ProductTypeID IS NOT NULL";
				stat_dsql += " GROUP BY YearVal, MonthVal";
				stat_dsql += " ORDER BY YearVal, MonthVal";

				OleDbCommand myCommand = new OleDbCommand(stat_dsql, myConnection);
				OleDbDataReader myReader = myCommand.ExecuteReader();

				while(myReader.Read())
				{
					dt = new DateTime(myReader.GetInt16(0), myReader.GetByte(1), 1);

					// Months before the current one are skipped, and the current month is kept.
					// With today in month 3 of year Y, (Y, 2) is dropped and (Y, 3) and (Y + 1, 1)
					// stay.
					if(DateTime.Now.Year > dt.Year) continue;
					if(DateTime.Now.Year == dt.Year && DateTime.Now.Month > dt.Month) continue;

					rateList.Add(dt);
				}

				myReader.Close();
				myConnection.Close();
			}
			catch(Exception ex)
			{
				myConnection.Close();
				// The caller sees "Could not load the Dates" with the database error as its inner
				// exception.
				throw new Exception("Could not load the Dates", ex);
			}

			return rateList;
		}


		/// <summary>
		/// Loads the table for the date's month. Accommodation and conference products are matched
		/// against type entries by their product type. Other products are matched against product
		/// entries by product ID. An empty table gives adult for every product.
		/// </summary>
		public static SdlDB.RateTypeConsts getRateType(int productID, int rateNameID, DateTime date)
		{
			SdlDB.RateTypeConsts rateType = SdlDB.RateTypeConsts.RateTypeAdult;
			BrameviaMonthRates monthRateArr = new BrameviaMonthRates(date.Month, date.Year, rateNameID);

			if(monthRateArr.mRateVals!=null)
			{
				if(monthRateArr.mRateVals.Length>0)
				{
					bool isAccom = BrameviaProducts.isAccommodation(productID) || BrameviaProducts.isConference(productID);

					for(int rateIdx=0; rateIdx < monthRateArr.mRateVals.Length; rateIdx++)
					{
						if(isAccom)
						{
							if(monthRateArr.mRateVals[rateIdx].mProductTypeID>0)
							{
								// The product's type ID is looked up again on every loop pass.
								if(monthRateArr.mRateVals[rateIdx].mProductTypeID==BrameviaProducts.getProductTypeID(productID))
								{
									rateType = (SdlDB.RateTypeConsts)monthRateArr.mRateVals[rateIdx].mRateType;
									// With no matching type entry, the adult default set above is
									// returned.
									break;
								}
							}
						}
						else
						{
							// Set on every pass, so a non-accommodation product with no matching
							// product entry gets unit. A match breaks out of the loop with the
							// stored type instead.
							rateType = SdlDB.RateTypeConsts.RateTypeUnit;

							if(monthRateArr.mRateVals[rateIdx].mProductID>0)
							{
								if(monthRateArr.mRateVals[rateIdx].mProductID==productID)
								{
									rateType = (SdlDB.RateTypeConsts)monthRateArr.mRateVals[rateIdx].mRateType;
									break;
								}
							}
						}
					}
				}
			}

			return rateType;
		}

		/// <summary>
		/// All outputs start at zero and the rate type at adult, so each early return yields zero
		/// prices. The product must have a positive type ID.
		/// </summary>
		public static void getPrice(int rateNameID, int pProductID, DateTime effectiveDate, out decimal pSinglePrice, out decimal pSharingPrice, out decimal pExtraAdultPrice, out decimal pPerAdultPrice, out decimal pChild1Price, out decimal pChild2Price, out decimal pChild3Price, out decimal pUnitPrice, out int pRateType)
		{
			int pTypeID;

			pUnitPrice = 0;
			pChild3Price = 0;
			pChild2Price = 0;
			pChild1Price = 0;
			pPerAdultPrice = 0;
			pExtraAdultPrice = 0;
			pSharingPrice = 0;
			pSinglePrice = 0;

			pRateType = SdlDB.RateTypeAdult;

			if(pProductID <= 0) return;
			pTypeID = BrameviaProducts.getProductTypeID(pProductID);
			if(pTypeID <= 0) return;
			
			BrameviaMonthRates monthRateArr = new BrameviaMonthRates(effectiveDate.Month, effectiveDate.Year, rateNameID);

			// A constructor call never returns null.
			if(monthRateArr == null) return;
			if(monthRateArr.mRateVals == null) return;
			if(monthRateArr.mRateVals.Length <= 0) return;

			for(int monthIdx=0; monthIdx < monthRateArr.mRateVals.Length; monthIdx++)
			{
				// load filtered on the same month and year, so every loaded entry passes this
				// check.
				if(monthRateArr.mRateVals[monthIdx].mMonth==effectiveDate.Month && monthRateArr.mRateVals[monthIdx].mYear == effectiveDate.Year)
				{
					// Only product-type entries are compared, even for products that getRateType
					// prices by product. The first matching entry supplies both the rate type and
					// the prices.
					if(monthRateArr.mRateVals[monthIdx].mProductTypeID == pTypeID)
					{
						pRateType = monthRateArr.mRateVals[monthIdx].mRateType;
						getRateAmount(effectiveDate, monthRateArr.mRateVals[monthIdx], out pSinglePrice, out pSharingPrice, out pExtraAdultPrice, out pPerAdultPrice, out pChild1Price, out pChild2Price, out pChild3Price, out pUnitPrice);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Reads the slot at effectiveDate.Day - 1, so days 1 to 31 map to indexes 0 to 30. For
		/// example, day 15 reads index 14.
		/// </summary>
		private static void getRateAmount(DateTime effectiveDate,
			BrameviaMonthRates.kRateVals rateInfo,
			out decimal pSinglePrice,
			out decimal pSharingPrice,
			out decimal pExtraAdultPrice,
			out decimal pPerAdultPrice,
			out decimal pChild1Price,
			out decimal pChild2Price,
			out decimal pChild3Price,
			out decimal pUnitPrice)
		{
			pUnitPrice = 0;
			pChild3Price = 0;
			pChild2Price = 0;
			pChild1Price = 0;
			pPerAdultPrice = 0;
			pExtraAdultPrice = 0;
			pSharingPrice = 0;
			pSinglePrice = 0;

			// An adult rate gives single from mAdult1, sharing from mAdult2 and extra adult from
			// mAdult3, plus the three child prices. mAdult4 to mAdult9p are not read here.
			if(rateInfo.mRateType == SdlDB.RateTypeAdult)
			{
				pSinglePrice = rateInfo.mAdult1[effectiveDate.Day-1];
				pSharingPrice = rateInfo.mAdult2[effectiveDate.Day-1];
				pExtraAdultPrice = rateInfo.mAdult3[effectiveDate.Day-1];
				pChild1Price = rateInfo.mChild1[effectiveDate.Day-1];
				pChild2Price = rateInfo.mChild2[effectiveDate.Day-1];
				pChild3Price = rateInfo.mChild3[effectiveDate.Day-1];
			}
			else if(rateInfo.mRateType == SdlDB.RateTypeAccom)
			{
				pPerAdultPrice = rateInfo.mAdultpp[effectiveDate.Day-1];
				pChild1Price = rateInfo.mChild1pp[effectiveDate.Day-1];
				pChild2Price = rateInfo.mChild2pp[effectiveDate.Day-1];
				pChild3Price = rateInfo.mChild3pp[effectiveDate.Day-1];
			}
			else if(rateInfo.mRateType == SdlDB.RateTypeUnit)
			{
				pUnitPrice = rateInfo.mUnit[effectiveDate.Day-1];
			}
		}

	}
}
