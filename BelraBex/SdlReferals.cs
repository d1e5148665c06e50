/*
 * Keeps the referral sources: SdlReferal inserts or updates one record, and SdlReferals holds a
 * shared static array of all of them, sorted by name. The array is filled by LoadAll and searched
 * by getName. Every successful Save reloads it, so lookups see the change at once.
 */
using System;
using System.Data;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	#region SdlReferal Class
	public class SdlReferal
	{
		#region Member Variables
		private int mReferalID;
		private bool mIsActive;
		private string mName;
		#endregion

		public int ReferalID
		{
			get {return mReferalID;}
			set {mReferalID = value;}
		}
		public bool IsActive
		{
			get {return mIsActive;}
			set {mIsActive = value;}
		}
		public string Name
		{
			get {return mName;}
			set {mName = value.Trim();}
		}

		public bool Save()
		{
			string query;
			OleDbCommand	comm;
			OleDbConnection con = SdlDB.newConnection();
			if (! SdlDB.Active) return false;

			// -1 marks an unsaved referral; its ID comes from the sequence before the insert, so a
			// failed insert still uses up a number.
			if (this.mReferalID == -1)
			{
				mReferalID = SdlSequence.getNextValue(con,"SdlReferals");
				// New referrals are always stored as active, whatever IsActive holds.
				query  = "INSERT INTO SdlReferals" +
					"        (ReferalID,IsActive,Name) VALUES ("	+
					SdlDB.SQLSetIdStr(mReferalID)
					+","+SdlDB.SQLBoolean(true)
					+","+VelreNix.Tables.SQLString("SdlReferals", "Name", mName, false)
					+")";
			}
			else {
				query = "UPDATE SdlReferals SET IsActive=" + SdlDB.SQLBoolean(mIsActive) +
					",Name=" +VelreNix.Tables.SQLString("SdlReferals", "Name", mName, false) 
					+ " WHERE ReferalID = " + this.mReferalID.ToString();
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
				// Resetting the ID to -1 after a failed insert lets the next Save take the insert
				// path again with a fresh number.
				if(query.StartsWith("INSERT"))
					mReferalID = -1;
				throw;
			}
			// The cache is already loaded by then, so LoadAll is called directly to refresh it.
			SdlReferals wRefs = new SdlReferals();
			wRefs.LoadAll();
			return true;
		}
	} // end class
	#endregion

	public class SdlReferals {
		public SdlReferals(){
			// The shared array loads only on first construction; later instances reuse it until
			// LoadAll runs again.
			if (mReferals == null) LoadAll();
		}
		#region Member Variables
		public static SdlReferal[] mReferals;
		#endregion
		internal bool LoadAll( ) {
			OleDbConnection wConn = SdlDB.newConnection();
			if (! SdlDB.Active)	return false;
			int	wLoop,wCtr = 0;
			// The array is cleared first, so it stays null when the table is empty or loading
			// fails, and getName then returns an empty string.
			mReferals = null;
			try {

				wCtr = SdlDB.countRows("SdlReferals", "");
				if (wCtr > 0) {
					mReferals = new SdlReferal[wCtr];
					string wQuery= "SELECT ReferalID,IsActive,Name FROM SdlReferals ORDER BY Name"; 
					OleDbCommand wCom = new OleDbCommand(wQuery, wConn);
					wConn.Open();
					OleDbDataReader wReader =  wCom.ExecuteReader();
					wLoop = 0;
					while (wReader.Read()){
						// The array is sized from the earlier count, so rows added since then are
						// skipped. If rows were removed, the trailing entries stay null.
						if (wLoop >= wCtr) break;
						mReferals[wLoop] = new SdlReferal();
						mReferals[wLoop].ReferalID =  SdlDB.SQLGetId(wReader,0);
						mReferals[wLoop].IsActive = wReader.GetBoolean(1);
						mReferals[wLoop].Name = wReader.GetString(2);
						wLoop += 1;
					}
					wReader.Close();
					wCom.Connection.Close();
				}
			} catch (System.Exception e) {
				wConn.Close();
				throw new System.Exception ("Could not load the Referal Information!", e);
			}
			return true;
		}
		/// <summary>
		/// Returns an empty string when the cache is not loaded, the ID is 0 or below, or nothing
		/// matches.
		/// </summary>
		public static String  getName(int refID){
			if (mReferals != null && refID > 0){
				foreach(SdlReferal wRef in mReferals){
					// The first referral with a matching ID wins.
					if (refID == wRef.ReferalID) return wRef.Name;
				}
			}
			return "";
		}
	}
}
