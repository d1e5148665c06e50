/*
 * Holds one SdlConferenceSetups row in memory, with ID -1 marking an unsaved record and defaults
 * of quantity 1 and start time "10:00". The ID constructor loads a positive ID and otherwise
 * applies the defaults. save inserts when the ID is -1, drawing a new ID from SdlSequence, and
 * updates by ID otherwise. Both database methods return false when the database is inactive, and
 * they close the connection before rethrowing failures wrapped.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;
namespace BelraBex
{
	public class BrameviaConferenceSetup
	{
		private int mConferenceSetupID=-1;
		private int mConferenceSetupTypeID=-1;
		private int mQTY=1;
		private string mStartTime="10:00";
		private string mDescription="";
		#region Properties
		public int ConferenceSetupID
		{
			get {return mConferenceSetupID;}
			set {mConferenceSetupID=value;}
		}
		public int ConferenceSetupTypeID
		{
			get {return mConferenceSetupTypeID;}
			set {mConferenceSetupTypeID=value;}
		}
		public int QTY
		{
			get {return mQTY;}
			set {mQTY=value;}
		}
		public string StartTime
		{
			get {return mStartTime;}
			set {mStartTime=value;}
		}
		public string Description
		{
			get {return mDescription;}
			set {mDescription=value;}
		}
		#endregion
		#region Constructors
		public BrameviaConferenceSetup()
		{
			initialise();
		}
		/// <summary>
		/// If the row is not found, load leaves the ID at -1 with the initializer defaults, so a
		/// later save inserts a new row.
		/// </summary>
		public BrameviaConferenceSetup(int setupID)
		{
			if (setupID>0)
			{
				load(setupID);
			}
			else
			{
				initialise();
			}
		}
		#endregion
		#region Initialisation
		private void initialise()
		{
			mConferenceSetupID=-1;
			mConferenceSetupTypeID=-1;
			mQTY=1;
			mStartTime="10:00";
			mDescription="";
		}
		#endregion
		#region Functions
		/// <summary>
		/// Returns false for an ID of zero or less, an inactive database, or no matching row. The
		/// ID is reset to -1 before the query, so a failed lookup makes the object look unsaved
		/// while the other fields keep their previous values.
		/// </summary>
		public bool load(int pConfSetupID)
		{
			bool rtn=false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader rdr;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			if (pConfSetupID <= 0) return false;
			if (!JalvaVel.SdlDB.Active ) {return false;}
			mConferenceSetupID=-1;
			try
			{
				sqlStr="SELECT TOP 1 ConferenceSetupID,ConferenceSetupTypeID,QTY,StartTime,Description "+
					" FROM SdlConferenceSetups"+
					" WHERE ConferenceSetupID="+pConfSetupID.ToString();
				conn.Open();
				cmd=new OleDbCommand(sqlStr, conn);
				rdr=cmd.ExecuteReader();
				if (rdr.Read())
				{
					rtn=true;
					mConferenceSetupID=SdlDB.SQLGetId(rdr,0);
					mConferenceSetupTypeID=SdlDB.SQLGetId(rdr,1);
					mQTY=SdlDB.SQLGetId(rdr,2);
					mStartTime=SdlDB.SQLGetString(rdr,3);
                    mDescription=SdlDB.SQLGetString(rdr,4);
				}
				rdr.Close();
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not load ConferenceSetup",ex);
			}
			return rtn;
		}
		public bool save()
		{
			bool rtn =false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			if (!JalvaVel.SdlDB.Active ) {return false;}
			// Any ID other than -1, including 0, takes the update path; if no row has that ID,
			// nothing changes and save returns false.
			if (mConferenceSetupID==-1)
			{
				// The new ID is stored on the object before the insert runs and stays set even if
				// the insert throws.
				mConferenceSetupID=SdlSequence.getNextValue(conn,"SdlConferenceSetups");
				sqlStr="INSERT INTO "+
					"SdlConferenceSetups "+
					"(ConferenceSetupID,ConferenceSetupTypeID,QTY,StartTime,Description"+
					") VALUES ("+
					SdlDB.SQLSetIdStr(mConferenceSetupID)+","+
					SdlDB.SQLSetIdStr(mConferenceSetupTypeID)+","+
					SdlDB.SQLSetIdStr(mQTY)+","+
					VelreNix.Tables.SQLString("SdlConferenceSetups","StartTime",mStartTime,true)+","+
					VelreNix.Tables.SQLString("SdlConferenceSetups","Description",mDescription,false)+
					")";

			}else
			{
				sqlStr="UPDATE SdlConferenceSetups"+
					" SET"+
					" ConferenceSetupID="+SdlDB.SQLSetIdStr(mConferenceSetupID)+
					",ConferenceSetupTypeID="+SdlDB.SQLSetIdStr(mConferenceSetupTypeID)+
					",QTY="+SdlDB.SQLSetIdStr(mQTY)+
					",StartTime="+VelreNix.Tables.SQLString("SdlConferenceSetups","StartTime",mStartTime,true)+
					",Description="+VelreNix.Tables.SQLString("SdlConferenceSetups","Description",mDescription,false)+
					" WHERE ConferenceSetupID="+SdlDB.SQLSetIdStr(mConferenceSetupID);
			}
			try
			{
				conn.Open();
				cmd=new OleDbCommand(sqlStr, conn);
				rtn=(cmd.ExecuteNonQuery()>0);
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not save ConferenceSetupID="+mConferenceSetupID,ex);
			}
				return rtn;
		}
		#endregion
	}
}
