/*
 * Holds one reservation reason (id, active flag and description) and saves it to
 * GarletorReservationReasons. Save records in IsNew whether the id was -1 before drawing a new
 * one, then runs an insert or an update with the description as a positional parameter. On success
 * it reloads the static array in GarletorReservationReasons. On failure it closes the connection,
 * restores -1 for a new row and rethrows the error wrapped.
 */
using System;
using System.Data.OleDb;

namespace BelraBex
{
	public class GarletorReservationReason
	{

		private int mResReasonID;
		public int ReservationReasonID
		{
			get { return mResReasonID; }
			set { mResReasonID = value; }
		}

		private bool mIsActive;
		public bool IsActive
		{
			get { return mIsActive; }
			set  { mIsActive = value; }
		}

		private string mDescription;
		public string Description
		{
			get { return mDescription; }
			set { mDescription = value; }
		}

		public GarletorReservationReason()
		{
			mResReasonID = -1;
			mIsActive = true;
			mDescription = "";
		}
		
		public bool Save()
		{
			String SqlStr;

			OleDbConnection DbConn = JalvaVel.GarletorDB.newConnection();

			if(!JalvaVel.GarletorDB.Active)
				return false;
			
			// This is captured before the id is replaced. After the sequence call, mResReasonID is
			// no longer -1 and could not tell a new row from an existing one.
			bool IsNew = (mResReasonID == -1);
			if(mResReasonID == -1)
				{
					// The id is taken from the sequence before the insert, so it is set in the
					// object before the insert runs; a failed insert sets it back to -1.
					mResReasonID = GarletorSequence.getNextValue(DbConn,"GarletorReservationReasons");
					SqlStr = "INSERT INTO GarletorReservationReasons "
						+ "   (ReservationReasonID,IsActive,Description) VALUES ("
						+ JalvaVel.GarletorDB.SQLSetIdStr(mResReasonID) + ","
						+ JalvaVel.GarletorDB.SQLBoolean(true) + ",?)";
				}
			else
				SqlStr = "UPDATE GarletorReservationReasons SET IsActive=" 
					+ JalvaVel.GarletorDB.SQLBoolean(mIsActive)
					+ ",Description =?"
					+ " WHERE ReservationReasonID =" + mResReasonID.ToString();

			try 
				{
					DbConn.Open();
					OleDbCommand DBCommand = new OleDbCommand(SqlStr,DbConn);
					DBCommand.Parameters.AddWithValue("@Description", mDescription ?? "");
                    DBCommand.ExecuteNonQuery();
					DbConn.Close();
				}
			catch (Exception ex)
				{
					DbConn.Close();
					Exception SaveEx = new Exception("Could not save Reservation Reason " + mResReasonID.ToString(),ex);
					if(IsNew)
						mResReasonID = -1;
					throw(SaveEx);
				}

			GarletorReservationReasons ResReasons = new GarletorReservationReasons();
			ResReasons.LoadAll();

			return true;
		}




}
}
