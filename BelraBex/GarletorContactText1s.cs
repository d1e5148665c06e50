/*
 * Keeps every row of GarletorContactText1s in a static array that all instances share, and looks
 * names up in it. The constructor fills the array only while it is null. LoadAll rebuilds it, and
 * Save on a GarletorContactText1 calls it after each write.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace BelraBex
{
	public class GarletorContactText1s
	{

		public static GarletorContactText1[] mContacText1s;

		public GarletorContactText1s()
		{
			if(mContacText1s == null)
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
			// The old array is dropped first, so an empty table or a thrown error leaves it null
			// and GetContactText1Name then returns "".
			mContacText1s = null;

			try 
				{
					Count = JalvaVel.GarletorDB.countRows("GarletorContactText1s","");

					if(Count > 0)
					{
						mContacText1s = new GarletorContactText1[Count];
						mQryStr = "SELECT ContactText1ID,IsActive,Name"
							+ " FROM GarletorContactText1s ORDER BY Name";

						mCommand = new OleDbCommand(mQryStr,DbConn);
						DbConn.Open();
						mReader = mCommand.ExecuteReader();
						i = 0;
						while(mReader.Read())
						{
							// Count comes from a separate query, so any rows beyond it are skipped
							// instead of running past the end of the array.
							if(i >= Count)
								break;

							mContacText1s[i] = new GarletorContactText1();
							mContacText1s[i].ContactText1ID = JalvaVel.GarletorDB.SQLGetId(mReader,0);
							mContacText1s[i].IsActive = mReader.GetBoolean(1);
							if (mReader.IsDBNull(2))
								mContacText1s[i].Name = "";
							else
								mContacText1s[i].Name = mReader.GetString(2);

							i++;
						}
						mReader.Close();
						mCommand.Connection.Close();
					}
				}
			catch (Exception ex)
			{
				DbConn.Close();
				throw(new Exception("Could not load Contac Text1s",ex));
			}

			return true;
		}

		public static String GetContactText1Name(int pID)
		{
			if (mContacText1s != null)
			{
				foreach (GarletorContactText1 wRow in mContacText1s)
				{
					if (wRow.ContactText1ID == pID)
					{
						return wRow.Name;
					}
				}
			}
			// Returned when the array is null or no row has the id, for example pID -1.
			return "";
		}

    }
}
