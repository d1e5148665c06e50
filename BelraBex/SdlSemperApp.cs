/*
 * Holds the Semper applications listed in SdlSemperApps. One class is a single row that can save
 * itself; the other keeps every row in a static array shared by all instances and answers name and
 * description lookups from it. The array is loaded the first time a BrameviaSemperApps is built,
 * and BrameviaSemperApp.save() reloads it after writing so the lookups see the change. The lookups
 * only read the array and return "Not Found" until it has been loaded.
 */
using System;
using JalvaVel;

namespace BelraBex
{
	#region declaration of class BrameviaSemperApp
	/// <summary>
	/// This holds information relating to a single Semper 2000 application and the
	/// methods for loading and maintaining this information.
	/// </summary>
	public class BrameviaSemperApp
	{
		private int mAppID;
		private string mName;
		private string mDescription;
				
		public int AppID
		{
			get { return mAppID; }
			set { mAppID = value; }
		}
		public string Name
		{
			get { return mName; }
			// Both setters trim, so names and descriptions are stored and compared without
			// surrounding spaces.
			set { mName = value.Trim();}
		}
		public string Description
		{
			get { return mDescription; }
			set { mDescription = value.Trim(); }
		}

		#region constructors
		public BrameviaSemperApp()
		{
			initialise();
		}
		#endregion
		/// <summary>
		/// Set each class variable to has an identifiable 'non-loaded' value.
		/// The application types are 'not' datacoded as they seldom change.
		/// </summary>
		public void initialise()
		{
			mAppID = -1 ;
			mName = "";
			mDescription = "";
		}

		/// <summary>
		/// Saves this <see cref="BrameviaSemperApp"/> to the db
		/// </summary>
		public bool save()
		{	
			string lQuery ;
			int lNewID = -1;
			System.Data.OleDb.OleDbCommand lCommand;

			System.Data.OleDb.OleDbConnection lConnection = JalvaVel.SdlDB.newConnection();
			
			if (!JalvaVel.SdlDB.Active ) return false;

			// Only exactly -1 counts as unsaved; any other ID, other negative values included,
			// takes the UPDATE path.
			if (this.mAppID == -1)	// never been saved
			{
				// The new ID is stored only after the INSERT succeeds, so if the command throws, this
				// object keeps the unsaved marker and the next save() sends an INSERT again.
				lNewID = SdlSequence.getNextValue(lConnection, "SdlSemperApps");
				lQuery = "INSERT INTO SdlSemperApps (AppID,Name,Description) VALUES ("  + SdlDB.SQLSetIdStr(lNewID)
					+ "," + VelreNix.Tables.SQLString("SdlSemperApps" , "Name" , mName , false )
					+ "," + VelreNix.Tables.SQLString("SdlSemperApps" , "Desctiption" , mDescription , false ) 
					+ ")";
			}
			else			
			{
				lQuery = "UPDATE SdlSemperApps SET  Name=" + VelreNix.Tables.SQLString("SdlSemperApps" , "Name" , mName , false) 
						 + ",Description=" + VelreNix.Tables.SQLString("SdlSemperApps" , "Description" , Description , false )  
						 + " WHERE AppID = " + mAppID.ToString();
			}
			try
			{
				lConnection.Open(); 
				lCommand = new System.Data.OleDb.OleDbCommand(lQuery, lConnection);
				// The affected-row count is not checked, so save() returns true even for an UPDATE
				// that matched no row; errors reach the caller only as the rethrown exception,
				// after the connection is closed.
				lCommand.ExecuteNonQuery();
				if (lNewID != -1) this.mAppID = lNewID;
				lConnection.Close(); 				
			}
			catch
			{
				lConnection.Close(); 
				throw;
			}
			// Constructing the collection loads the cache if it is still empty, and the explicit
			// loadAll() then rereads it, so the static array reflects this save.
			BrameviaSemperApps lApps = new BrameviaSemperApps();
			lApps.loadAll();
			
			return true;

		}
	}
	#endregion

	#region declaration of class BrameviaSemperApps
	/// <summary>
	/// Summary description for BrameviaSemperApps.
	/// </summary>
	public class BrameviaSemperApps
	{
		public BrameviaSemperApp[] SemperApps{
			get {return mSemperApps;}
		}
		/// <summary>
		/// Shared by every instance and by the static lookups; the SemperApps property exposes this
		/// same array.
		/// </summary>
		public static BrameviaSemperApp[] mSemperApps;


		public BrameviaSemperApps()
		{
			if (mSemperApps == null) loadAll();
		}

		internal bool loadAll()
		{            

			int count;
			System.Data.OleDb.OleDbConnection transactionDBCon = JalvaVel.SdlDB.newConnection();
			
			// When the database is inactive the method returns false before the array is cleared,
			// so the previous cache stays in place.
			if (!JalvaVel.SdlDB.Active ) return false;

			count = 0;
			mSemperApps = null;
			
			try
			{                
				// The array is sized from this count before reading, and the rows come back
				// ordered by Name. Rows beyond the count are ignored, and with zero rows the cache
				// stays null while the method still returns true.
				count = SdlDB.countRows("SdlSemperApps" , "");
				if (count > 0)
				{
					mSemperApps = new BrameviaSemperApp[count];
					
					string lQuery = "SELECT AppID,Name,Description FROM SdlSemperApps ORDER BY Name";
					System.Data.OleDb.OleDbCommand lCommand = new System.Data.OleDb.OleDbCommand(lQuery, transactionDBCon);
					transactionDBCon.Open();
					System.Data.OleDb.OleDbDataReader dataReader = lCommand.ExecuteReader();

					int index = 0;
					while(dataReader.Read())
					{ 
						if (index >= count) 
						{
							break;
						}
						mSemperApps[index] = new BrameviaSemperApp();
						mSemperApps[index].AppID		= SdlDB.SQLGetId(dataReader,0);
						mSemperApps[index].Name			=  dataReader.GetString(1);
						mSemperApps[index].Description	= dataReader.GetString(2);
						index++;
					}// while					
					dataReader.Close();
					lCommand.Connection.Close();
				}
			}
			catch(Exception err)
			{
				transactionDBCon.Close();
				throw new Exception( "Could not load the Semper applications information!", err);
			}
			return true;
		}

        public static string getAppName(int pAppID)
        {
            // Matches on AppID and returns the trimmed name; an unloaded cache and an unknown ID
            // both give "Not Found".
            if ( mSemperApps == null ) return "Not Found";
            if (mSemperApps != null) {
                foreach (BrameviaSemperApp lApp in mSemperApps) {
                    if ( lApp.AppID == pAppID ) {
                        return lApp.Name.Trim();
                    }
                }
            }
            return "Not Found" ;
        }

        public static string getAppDesc(int pAppID)
        {
            if (mSemperApps == null) return "Not Found";
            if (mSemperApps != null) {
                foreach (BrameviaSemperApp lApp in mSemperApps) {
                    if (lApp.AppID == pAppID) {
                        return lApp.Description.Trim();
                    }
                }
            }
            return "Not Found";
        }
    }
	#endregion
}
