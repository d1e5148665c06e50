/*
 * Caches the whole GarletorContactText2s table, sorted by Name, in a static array that every
 * instance and the static lookup share. Constructing an instance loads the table only if nothing
 * is cached yet. LoadAll always reloads it, and returns false without touching the array when the
 * database is not active.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace BelraBex
{
	public class GarletorContactText2s
	{

		public static GarletorContactText2[] mContacText2s;

		public GarletorContactText2s()
		{
			if(mContacText2s == null)
				LoadAll();
		}


		internal bool LoadAll()
		{
			int i;
			int Count;
			string mQryStr;

			OleDbCommand mCommand;
			OleDbDataReader mReader;
			OleDbConnection DbConn = JalvaVel.GarletorDB.newConnection();

			if(!JalvaVel.GarletorDB.Active)
				return false;

			Count = 0;
			mContacText2s = null;

			try 
				{
					Count = JalvaVel.GarletorDB.countRows("GarletorContactText2s","");

					if(Count > 0)
					{
						// The array is sized from a row count taken before the select runs.
						mContacText2s = new GarletorContactText2[Count];
						mQryStr = "SELECT ContactText2ID,IsActive,Name"
							+ " FROM GarletorContactText2s ORDER BY Name";

						mCommand = new OleDbCommand(mQryStr,DbConn);
						DbConn.Open();
						mReader = mCommand.ExecuteReader();
						i = 0;
						while(mReader.Read())
						{
							if(i >= Count)
								break;

							mContacText2s[i] = new GarletorContactText2();
							mContacText2s[i].ContactText2ID = JalvaVel.GarletorDB.SQLGetId(mReader,0);
							mContacText2s[i].IsActive = mReader.GetBoolean(1);
                            // A NULL Name is read as an empty string, so a loaded row never holds
                            // a null name.
                            if (mReader.IsDBNull(2))
                                mContacText2s[i].Name = "";
                            else
                                mContacText2s[i].Name = mReader.GetString(2);

							i++;
						}
						mReader.Close();
						mCommand.Connection.Close();
					}
				}
			catch (Exception ex)
			{
				DbConn.Close();
				throw(new Exception("Could not load Contac Text2s",ex));
			}

			return true;
		}

		public static String GetContactText2Name(int pID)
		{
			if (mContacText2s != null)
			{
				// A linear scan where the first row with a matching id wins.
				foreach (GarletorContactText2 wRow in mContacText2s)
				{
					if (wRow.ContactText2ID == pID)
					{
						return wRow.Name;
					}
				}
			}
			return "";
		}

	}
}
