/*
 * Keeps one static array of conference types that every instance shares. It is loaded from
 * SdlConferenceTypes, ordered by name, when an instance is created while the array is still null.
 */
using System;
using System.Data.OleDb;
using JalvaVel;


namespace BelraBex
{

	public class SdlConferenceTypes 
	{
		private static SdlConferenceType[] mConferenceTypes;	// static list!!! do not change!!

		public SdlConferenceType[] ConferenceTypes { get { return mConferenceTypes; } }

		public SdlConferenceTypes()
		{
			if (mConferenceTypes == null)
				this.LoadAll();
		}

		internal bool LoadAll()
		{
			int i;
			int cnt;
			string sql;
			OleDbCommand cmd;
			OleDbDataReader result;

			OleDbConnection conn = SdlDB.newConnection();
			
			// Returns false before touching the shared array when the database is not active.
			if(!SdlDB.Active)
			{
				return false;
			}

			cnt = 0;
			// Cleared before reloading, so it stays null when the table is empty or the load
			// fails.
			mConferenceTypes = null;
			try 
			{
				cnt = SdlDB.countRows("SdlConferenceTypes","");
				if (cnt > 0)
				{
					mConferenceTypes = new SdlConferenceType[cnt];
                    sql = "SELECT ConferenceTypeID,VenueID,IsActive,Name FROM SdlConferenceTypes ORDER BY Name";
					cmd = new OleDbCommand(sql,conn);
					conn.Open();
					result = cmd.ExecuteReader();
					i = 0;
					while (result.Read())
					{
						// Stops at the counted size if rows were added between counting and
						// reading; if fewer rows arrive, the trailing slots stay null.
						if (i >= cnt) break; 
						mConferenceTypes[i] = new SdlConferenceType();
						mConferenceTypes[i].ConferenceTypeID = SdlDB.SQLGetId(result,0);
						mConferenceTypes[i].VenueID			 = SdlDB.SQLGetId(result,1);
						mConferenceTypes[i].IsActive		 = result.GetBoolean(2);
						mConferenceTypes[i].Name			 = result.IsDBNull(3) ? "" : result.GetString(3);

						i++;
					}
					result.Close();
					cmd.Connection.Close();
				}
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not load the Conference Types", ex);
			}

			return true;
		}

	}

}
