/*
 * Holds one row of the GarletorContactText1s table and writes it to the database. Save inserts
 * when the id is -1, the value a new object starts with, and updates otherwise. Once the write
 * succeeds, it reloads the static array kept by GarletorContactText1s so that name lookups see the
 * change.
 */
using System;
using System.Data.OleDb;

namespace BelraBex
{
	public class GarletorContactText1
	{

		private int mContacText1ID;
		public int ContactText1ID
		{
			get { return mContacText1ID; }
			set { mContacText1ID = value; }
		}

		private bool mIsActive;
		public bool IsActive
		{
			get { return mIsActive; }
			set  { mIsActive = value; }
		}

		private string mName;
		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public GarletorContactText1()
		{
			mContacText1ID = -1;
			mIsActive = true;
			mName = "";
		}
		
		public bool Save()
		{
			string SqlStr;

			OleDbConnection DbConn = JalvaVel.GarletorDB.newConnection();

			if(!JalvaVel.GarletorDB.Active)
				return false;
			
			if(mContacText1ID == -1)
			{
				// The sequence supplies the id before the insert; a failed insert resets
				// the id to -1.
				mContacText1ID = GarletorSequence.getNextValue(DbConn,"GarletorContactText1s");
				// An insert always stores IsActive as true, whatever mIsActive holds, and only
				// Name goes in as a parameter.
				SqlStr = "INSERT INTO GarletorContactText1s "
					+ "   (ContactText1ID,IsActive,Name) VALUES ("
					+ JalvaVel.GarletorDB.SQLSetIdStr(mContacText1ID) + ","
					+ JalvaVel.GarletorDB.SQLBoolean(true) + ",?)";
			}
			else
				SqlStr = "UPDATE GarletorContactText1s SET "
					+ " IsActive=" 
					+ JalvaVel.GarletorDB.SQLBoolean(mIsActive)
					+ ",Name =?"
					+ " WHERE ContactText1ID =" + mContacText1ID.ToString();

			try 
			{
				DbConn.Open();
				OleDbCommand DBCommand = new OleDbCommand(SqlStr,DbConn);
				// OleDb fills "?" placeholders by position, not by the "@Name" label, so this
				// single parameter supplies the one "?". A null Name is stored as an empty string.
				DBCommand.Parameters.AddWithValue("@Name", mName ?? "");
				DBCommand.ExecuteNonQuery();
				DbConn.Close();
			}
			catch (Exception ex)
			{
				DbConn.Close();
				// The id is read before the reset below so that the message names the id that
				// failed.
				string FailedID = mContacText1ID.ToString();
				if(SqlStr.StartsWith("INSERT"))
					mContacText1ID = -1;
				throw(new Exception("Could not save Contac Text1 " + FailedID,ex));
			}

			GarletorContactText1s ContactText1s = new GarletorContactText1s();
			ContactText1s.LoadAll();

			return true;
		}




}
}
