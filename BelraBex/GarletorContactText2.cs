/*
 * Represents one row of GarletorContactText2s and saves it. Save returns false when the database
 * is not active. Otherwise it inserts when the id is still -1 and updates the row when it is not.
 * It then reloads the static array in GarletorContactText2s so that GetContactText2Name reflects
 * the write.
 */
using System;
using System.Data.OleDb;

namespace BelraBex
{
	public class GarletorContactText2
	{

		private int mContacText2ID;
		public int ContactText2ID
		{
			get { return mContacText2ID; }
			set { mContacText2ID = value; }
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

		public GarletorContactText2()
		{
			mContacText2ID = -1;
			mIsActive = true;
			mName = "";
		}
		
		public bool Save()
		{
			string SqlStr;

			OleDbConnection DbConn = JalvaVel.GarletorDB.newConnection();

			if(!JalvaVel.GarletorDB.Active)
				return false;
			
			if(mContacText2ID == -1)
			{
				// The id is drawn before the insert and is reset to -1 if the insert throws.
				mContacText2ID = GarletorSequence.getNextValue(DbConn,"GarletorContactText2s");
				SqlStr = "INSERT INTO GarletorContactText2s "
					+ "   (ContactText2ID,IsActive,Name) VALUES ("
					+ JalvaVel.GarletorDB.SQLSetIdStr(mContacText2ID) + ","
					+ JalvaVel.GarletorDB.SQLBoolean(true) + ",?)";
			}
			else
				SqlStr = "UPDATE GarletorContactText2s SET "
					+ " IsActive= " 
					+ JalvaVel.GarletorDB.SQLBoolean(mIsActive)
					+ ",Name= ?"
					+ " WHERE ContactText2ID =" + mContacText2ID.ToString();

			try 
			{
				DbConn.Open();
				OleDbCommand DBCommand = new OleDbCommand(SqlStr,DbConn);
				// The one "?" in either statement is filled by position from this parameter, and a
				// null Name becomes "".
				DBCommand.Parameters.AddWithValue("@Name", mName ?? "");
				DBCommand.ExecuteNonQuery();
				DbConn.Close();
			}
			catch (Exception ex)
			{
				DbConn.Close();
				// The exception is built before the id is reset, so its message keeps the id drawn
				// from the sequence.
				Exception SaveEx = new Exception("Could not save Contac Text2 " + mContacText2ID.ToString(),ex);
				if(SqlStr.StartsWith("INSERT"))
					mContacText2ID = -1;
				throw(SaveEx);
			}

			GarletorContactText2s ContactText2s = new GarletorContactText2s();
			ContactText2s.LoadAll();

			return true;
		}




}
}
