/*
 * SdlMarketCategory is one row of SdlMarketCategories; Save inserts it when its id is -1,
 * otherwise updates it, and then reloads the static list that SdlMarketCategories holds. That list
 * is filled, sorted by name, by the first construction of SdlMarketCategories and reused by later
 * ones.
 */
using System;
using System.Data;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	#region SdlMarketCategory Class
	public class SdlMarketCategory
	{
		#region Member Variables
		private int mMarketCategoryID;
		private bool mIsActive;
		private string mName;
		#endregion

		public override string ToString(){
			return mName;
		}

		public int MarketCategoryID
		{
			get {return mMarketCategoryID;}
			set {mMarketCategoryID = value;}
		}
		public bool IsActive
		{
			get {return mIsActive;}
			set {mIsActive = value;}
		}
		public string Name
		{
			get {return mName;}
			// Stores the name trimmed; a null value throws.
			set {mName = value.Trim();}
		}

		public bool Save()
		{
			string query;
			OleDbCommand	comm;
			OleDbConnection con = SdlDB.newConnection();
			if (! SdlDB.Active) return false;

			// -1 marks an unsaved category; the insert takes a new id from the sequence and always
			// writes IsActive as true.
			if (this.mMarketCategoryID == -1)
			{
				mMarketCategoryID = SdlSequence.getNextValue(con,"SdlMarketCategories");
				// Quotes in the name are doubled, e.g. Bob's is written as 'Bob''s'.
				query  = "INSERT INTO SdlMarketCategories" +
					"(MarketCategoryID,IsActive,Name) VALUES ("	+
					SdlDB.SQLSetIdStr(mMarketCategoryID)
					+","+SdlDB.SQLBoolean(true)
					+",'"+mName.ToString().Trim().Replace("'", "''")+"')";
			}
			else {
				query = "UPDATE SdlMarketCategories SET IsActive="+SdlDB.SQLBoolean(mIsActive) +
					",Name='"+mName.ToString().Trim().Replace("'", "''") +
					"' WHERE MarketCategoryID = " + this.mMarketCategoryID.ToString();
			}
			try
			{
				con.Open();
				comm	= new OleDbCommand(query,con);
				comm.ExecuteNonQuery();
				con.Close();
			
			} 
			catch 
			{
				con.Close();
				// A failed insert resets the id to -1 so a later Save tries an insert again; the
				// sequence value already taken is not reused.
				if(query.StartsWith("INSERT"))
					mMarketCategoryID = -1;
				throw;
			}
			// The constructor loads only while the list is null, so LoadAll is called to pick up
			// this change.
			SdlMarketCategories wMarkCats = new SdlMarketCategories();
			wMarkCats.LoadAll();
			return true;
		}
	} // end class
	#endregion

	public class SdlMarketCategories {
		public SdlMarketCategories(){
			if (mMarketCategories == null) LoadAll();
		}
		public static SdlMarketCategory[] mMarketCategories = null;

		internal bool LoadAll( ) {
			OleDbConnection wConn = SdlDB.newConnection();
			if (! SdlDB.Active)	return false;
			int	wLoop,wCtr = 0;
			// Cleared before counting, so an empty table leaves the list null.
			mMarketCategories = null;
			try {

				wCtr = SdlDB.countRows("SdlMarketCategories", "");
				if (wCtr > 0) {
					mMarketCategories = new SdlMarketCategory[wCtr];
					string wQuery= "SELECT MarketCategoryID,IsActive,Name FROM SdlMarketCategories ORDER BY Name"; 
					OleDbCommand wCom = new OleDbCommand(wQuery, wConn);
					wConn.Open();
					OleDbDataReader wReader =  wCom.ExecuteReader();
					wLoop = 0;
					while (wReader.Read()){
						// Rows added after the count are dropped rather than overrunning the
						// array.
						if (wLoop >= wCtr) break;
						mMarketCategories[wLoop] = new SdlMarketCategory();
						mMarketCategories[wLoop].MarketCategoryID =  SdlDB.SQLGetId(wReader,0);
						mMarketCategories[wLoop].IsActive = wReader.GetBoolean(1);
						mMarketCategories[wLoop].Name = wReader.GetString(2);
						wLoop += 1;
					}
					wReader.Close();
					wCom.Connection.Close();
				}
			} catch (System.Exception e) {
				wConn.Close();
				throw new System.Exception ("Could not load the Market Category Information!", e);
			}
			return true;
		}
	}
}
