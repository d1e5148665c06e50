using System;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// Summary description for BrameviaLevies.
	/// </summary>
	public partial class BrameviaLevies
	{
		#region static members
		/// <summary>
		/// A static cache shared by every instance; save() reloads it after each write.
		/// </summary>
		public static LevyInfo[] mLevies = null;

		#endregion

		#region public enums and datatypes

		public enum LevyAmountTypes : int
		{
			/// <summary>
			/// Amount calculated as a percentage of already known amount
			/// </summary>
			Percentage = 1
			,
			/// <summary>
			/// Amount added for every item - person/night
			/// </summary>
			perUnit = 2
			,
			/// <summary>
			/// The older name of perUnit
			/// </summary>
			PerProduct = perUnit
		};

		/// <summary>
		/// The datamatipulation key for a Levy
		/// </summary>
		public struct LevyInfo
		{
			public int		mLevyID			;
			public int		mVenueID		;
			public string	mName			;
			public string	mDescription	;
			public LevyAmountTypes	mAmountType; //1 = percentage, 2 = PerUnit
			public double	mAmount			;
			public bool		mAccomOnly		;
			public bool		mIsActive		;
		}

		/// <summary>
		/// The datamatipulation key for a rate Name, used for billing accounts
		/// </summary>
		public struct RateLevyInfo
		{
			// Determine whether the Tax is included in the rate or ot
			public LevyInfo	mLevyInfo		;
			public bool		mIncludedInPrice;
			public BrameviaTaxes.TaxInfo[] mTaxes;
		}

		#endregion
				
		#region construction and initialisation
		
		public BrameviaLevies()
		{
			if (mLevies == null) loadAll();

		}

		/// <summary>
		/// Returns true only when at least one row was read; an empty table leaves mLevies null and
		/// returns false.
		/// </summary>
		private static bool loadAll()
		{            

			int count = 0;
			int index = 0;
		
			byte lAmountType;

			System.Data.OleDb.OleDbConnection lDBconnection = JalvaVel.SdlDB.newConnection();
			
            if (!JalvaVel.SdlDB.Active ) return false;

			mLevies = null;

			try
			{                
				count = SdlDB.countRows("SdlLevies" , "");
				
				if (count > 0)
				{
					mLevies = new LevyInfo[count];
					
					string lQuery = "SELECT " + 
						"LevyID,VenueID,Name,Description,Amount,AmountType,AccomOnly,IsActive " +
						"FROM SdlLevies " + 
						"ORDER BY LevyID";
					System.Data.OleDb.OleDbCommand lCommand = new System.Data.OleDb.OleDbCommand(lQuery, lDBconnection);
					
					lDBconnection.Open();
					System.Data.OleDb.OleDbDataReader dataReader = lCommand.ExecuteReader();

					index = 0;
					while(dataReader.Read())
					{ 
						if (index >= count) 
						{
							break;
						}

						mLevies[index].mLevyID		= dataReader.GetInt32(0);
						mLevies[index].mVenueID		= dataReader.GetInt32(1);
						mLevies[index].mName		= dataReader.GetString(2).Trim();
						if (dataReader.IsDBNull(3))
						{
							mLevies[index].mDescription = "";
						}
						else
						{
							mLevies[index].mDescription	= dataReader.GetString(3).Trim();
						}
						mLevies[index].mAmount		= dataReader.GetDouble(4);

						// AmountType is read as a byte and cast without a range check, so a stored
						// value other than 1 or 2 becomes an unnamed enum value.
						lAmountType					= dataReader.GetByte(5);
						mLevies[index].mAmountType	= (LevyAmountTypes) lAmountType;

						mLevies[index].mAccomOnly	= dataReader.GetBoolean(6);
						mLevies[index].mIsActive	= dataReader.GetBoolean(7);

						index++;
					}// while

					dataReader.Close();
					lDBconnection.Close();
				}
			}
			catch(Exception exception)
			{
				lDBconnection.Close();
				throw new Exception("Could not load all the Levies", exception);
			}
			return (index > 0 );
		}
		#endregion

		public static bool save(out int levyID, LevyInfo levyInfo)
		{
			bool valid = false;
			System.Data.OleDb.OleDbConnection DBconnection	= JalvaVel.SdlDB.newConnection();
			string query;
			
			// Any ID of zero or below is treated as a new levy, which is also forced to the active
			// venue and set active, whatever the caller passed.
			if (levyInfo.mLevyID <= 0)
			{
				levyInfo.mVenueID	= SdlVenues.ActiveVenueID;
				levyInfo.mIsActive	= true;
				// levyInfo is a struct passed by value, so the assigned ID reaches the caller only
				// through the out parameter.
				levyInfo.mLevyID	= SdlSequence.getNextValue(DBconnection, "SdlLevies");

				query = "INSERT INTO SdlLevies " +
					"(LevyID,VenueID,Name,Description,Amount,AmountType,AccomOnly,IsActive) VALUES (" +
					JalvaVel.SdlDB.SQLSetIdStr(levyInfo.mLevyID) + "," +
					JalvaVel.SdlDB.SQLSetIdStr(levyInfo.mVenueID) + "," +
					JalvaVel.SdlDB.SQLString(levyInfo.mName,false) + "," +
					JalvaVel.SdlDB.SQLString(levyInfo.mDescription,true) + "," +
					levyInfo.mAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
					(int)levyInfo.mAmountType + "," +
					JalvaVel.SdlDB.SQLBoolean(levyInfo.mAccomOnly) + "," +
					JalvaVel.SdlDB.SQLBoolean(levyInfo.mIsActive) + ")";
			}
			else
			{
				query = "UPDATE SdlLevies SET " +
					" VenueID=" + JalvaVel.SdlDB.SQLSetIdStr(levyInfo.mVenueID) +
					",Name=" + JalvaVel.SdlDB.SQLString(levyInfo.mName,false) +
					",Description=" + JalvaVel.SdlDB.SQLString(levyInfo.mDescription,true) +
					",Amount=" + levyInfo.mAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) +
					",AmountType=" + (int)levyInfo.mAmountType +
					",AccomOnly=" + JalvaVel.SdlDB.SQLBoolean(levyInfo.mAccomOnly) +
					",IsActive=" + JalvaVel.SdlDB.SQLBoolean(levyInfo.mIsActive) +
					" WHERE LevyID=" + levyInfo.mLevyID;
			}

			try
			{
				DBconnection.Open(); 
				System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
				valid = command.ExecuteNonQuery() > 0;
				DBconnection.Close();
				// If the command throws, levyID is never assigned, but the exception leaves the
				// method anyway.
				levyID = levyInfo.mLevyID;

				//
				// Read the saved information in to our datamodel's storage.
				//
				loadAll();
			}
			catch(System.Exception exception)
			{
				DBconnection.Close();
				throw new System.Exception("Could not save LevyID=" + levyInfo.mLevyID, exception);
			}
			return valid;
		}
	
		/// <summary>
		/// This returns all the Taxes for a specified Levy.
		/// </summary>
		/// <param name="levyID">The Levy to search for in the DB. null is 
		/// returned if no taxes were found.
		/// </param>
		public static int[] getTaxes(int levyID)
		{
			int[] taxIDs	= null;
			int count, index;
			
			System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
			
			// Returns null for a non-positive ID and also when the levy has no linked taxes, so
			// callers must handle null.
			if (levyID <= 0) return null;

			string condition = "WHERE LevyID=" + levyID;
			count = SdlDB.countRows("SxLevyTax" , condition);
			if (count > 0)
			{
				taxIDs = new int[count];
				try
				{
					DBconnection.Open();
					string query = "SELECT TaxID FROM SxLevyTax " + condition;
                    System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
					System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
					index = 0;
					while (reader.Read())
					{
						taxIDs[index]	= reader.GetInt32(0);
						index			+= 1;
						if (index >= count) break;
					}
					reader.Close();
					DBconnection.Close();
				}
				catch(Exception err)
				{
					DBconnection.Close();
					throw new Exception("Error getting the Taxes used by LevyID=" + levyID, err);
				}
			}
			return taxIDs;
		}

		/// <summary>
		/// This returns all the Levies for a specified Rate Named, includes the LevyInfo.
		/// </summary>
		/// <param name="rateNameID">The Rate Name to search for in the DB. null is 
		/// returned if no levies at all were found.
		/// </param>
		public static RateLevyInfo[] getLevies(int rateNameID)
		{
			RateLevyInfo[] levyInfos = null;
			int count, index, cacheIndex;

			System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
			
			if (rateNameID <= 0) return null;

			string condition = "WHERE RateNameID=" + rateNameID;
			count = SdlDB.countRows("SxRateNameLevy" , condition);

			if (count > 0)
			{
				levyInfos = new RateLevyInfo[count];
				try
				{
					DBconnection.Open();
					//
					// Get the levies and the IncludeInPrice flags
					//
					string query = "SELECT LevyID,IncludedInPrice FROM SxRateNameLevy " + condition;
                    System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
					System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
					index = 0;
					while (reader.Read())
					{
						levyInfos[index].mLevyInfo.mLevyID		= reader.GetInt32(0);
						levyInfos[index].mIncludedInPrice		= reader.GetBoolean(1);
						index									+= 1;
						// Rows beyond the earlier count are dropped; if fewer rows come back, the
						// remaining entries keep LevyID 0.
						if (index >= count) break;
					}
					
					reader.Close();
					DBconnection.Close();
					if (levyInfos != null)
					{
						// Only the link rows were read above; names, amounts and types come from
						// the levy cache, which is loaded here if still empty.
						if (mLevies == null) loadAll();
						if (mLevies != null)
						{
							//
							// Now find the details of the levy
							// 
							for (index = 0; index < count; index++)
							{
								for (cacheIndex = 0; cacheIndex < mLevies.Length; cacheIndex++)
									if (mLevies[cacheIndex].mLevyID == levyInfos[index].mLevyInfo.mLevyID)
								{
									// This copy overwrites the whole nested LevyInfo; a linked ID
									// missing from the cache keeps only its ID and default values.
									levyInfos[index].mLevyInfo = mLevies[cacheIndex];
									break;
								}
								//
								// Get the taxes for the levy
								//
								levyInfos[index].mTaxes = BrameviaTaxes.getTaxInfos(getTaxes(levyInfos[index].mLevyInfo.mLevyID));
							}
						}
					}
				}
				catch(Exception err)
				{
					DBconnection.Close();
					throw new Exception("Error getting the Levies used by RateNameID=" + rateNameID, err);
				}
			}
			return levyInfos;
		}

		/// <summary>
		/// Updates the link between a rateName and the levies to be applied
		/// </summary>
		/// <param name="rateNameID">The RateName for which the Levies are to be linked</param>
		/// <param name="levyInfos">The Levies to be linked with the RateName</param>
		public static bool putLevies(int rateNameID, RateLevyInfo[] levyInfos)
		{
			int asInt;
			bool valid = true;
			System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
			
			if (rateNameID <= 0) return false;

			try
			{
				DBconnection.Open();
				//
				// Delete the existing data
				//
				string query = "DELETE FROM SxRateNameLevy WHERE RateNameID=" + rateNameID;
				System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
				command.ExecuteNonQuery();
				//
				// Do we have new data to save?
				//
				if (levyInfos != null)
				{
					for (int index = 0; index < levyInfos.Length; index++)
					{
						asInt = SdlSequence.getNextValue(DBconnection, "SxRateNameLevy");
						// The positional VALUES list assumes the table columns are in the order
						// LinkID, RateNameID, LevyID, IncludedInPrice.
						query = "INSERT INTO SxRateNameLevy VALUES (?,?,?,?)";
						command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
						command.Parameters.Add("LinkID" , System.Data.OleDb.OleDbType.Integer).Value = asInt;
						command.Parameters.Add("RateNameID" , System.Data.OleDb.OleDbType.Integer).Value = rateNameID;
						command.Parameters.Add("LevyID" , System.Data.OleDb.OleDbType.Integer).Value = levyInfos[index].mLevyInfo.mLevyID;
						command.Parameters.Add("IncludeInPrice" , System.Data.OleDb.OleDbType.Boolean).Value = levyInfos[index].mIncludedInPrice;
						if (command.ExecuteNonQuery() < 1) valid = false;
					}
				}
				DBconnection.Close();
			}
			catch(Exception err)
			{
				DBconnection.Close();
				throw new Exception("Error updating Levies for RateName=" + rateNameID, err);
			}
			return valid;
		}

		/// <summary>
		/// Updates the link between a levy and taxes to be applied
		/// </summary>
		/// <param name="levyID">The Levy for which the Taxes are to be linked</param>
		/// <param name="taxIDs">The Taxes to be linked with the Levy</param>
		public static bool putTaxes(int levyID, int[] taxIDs)
		{
			int asInt;
			bool valid = true;
			System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
			
			if (levyID <= 0) return false;

			try
			{
				DBconnection.Open();
				//
				// Delete any existing data
				//
				string query = "DELETE FROM SxLevyTax WHERE LevyID=" + levyID;
				System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
				command.ExecuteNonQuery();
				//
				// Do we have new data to save?
				//
				if (taxIDs != null)
				{
					for (int index = 0; index < taxIDs.Length; index++)
					{
						asInt = SdlSequence.getNextValue(DBconnection, "SxLevyTax");
						// As with putLevies, the existing links are deleted first, and the
						// positional columns assume the order LinkID, LevyID, TaxID.
						query = "INSERT INTO SxLevyTax VALUES (?,?,?)";
						command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
						command.Parameters.Add("LinkID" , System.Data.OleDb.OleDbType.Integer).Value = asInt;
						command.Parameters.Add("LevyID" , System.Data.OleDb.OleDbType.Integer).Value = levyID;
						command.Parameters.Add("TaxID" , System.Data.OleDb.OleDbType.Integer).Value = taxIDs[index] ;
						if (command.ExecuteNonQuery() < 1) valid = false;
					}
				}
				DBconnection.Close();
			}
			catch(Exception err)
			{
				DBconnection.Close();
				throw new Exception("Error updating Taxes for Levy=" + levyID, err);
			}
			return valid;
		}

		#region General Access Methods
	
		/// <summary>
		/// Reads only the cache and does not load it, so this returns an empty string until
		/// something has filled mLevies.
		/// </summary>
		public static string getLevyDescription(int levyID)
		{
			if ( mLevies != null ) 
			{
				if (levyID > 0)
				{
					foreach(LevyInfo info in mLevies)
						if (levyID==info.mLevyID) 
						{
							return info.mDescription;
						}
				}
			}
			return "";
		}

		public static string getLevyName(int levyID)
		{
			if ( mLevies != null ) 
			{
				if (levyID > 0)
				{
					foreach(LevyInfo info in mLevies)
						if (levyID==info.mLevyID) 
						{
							return info.mName;
						}
				}
			}
			return "";
		}
	
		#endregion
	}
}
