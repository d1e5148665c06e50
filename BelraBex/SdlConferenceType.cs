/*
 * Stores one conference type with its venue, name and active flag, saves it to SdlConferenceTypes,
 * and offers a static lookup of a type's name by ID. Save inserts when the ID is -1 and updates
 * otherwise. After any write that does not throw, it reloads the full type list through
 * SdlConferenceTypes.LoadAll.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;
namespace BelraBex
{
	public class SdlConferenceType
	{
		#region variables
		int mConferenceTypeID=-1;
		int mVenueID;
		string mName;
		bool mIsActive=true;
		#endregion
		#region Properties
		public int ConferenceTypeID
		{
			get {return mConferenceTypeID;}
			set {mConferenceTypeID=value;}
		}
		public int VenueID
		{
			get {return mVenueID;}
			set {mVenueID=value;}
		}
		public bool IsActive
		{
			get {return mIsActive;}
			set {mIsActive=value;}
		}
		public string Name
		{
			get {return mName;}
			// Trimming means a null value throws here; mName starts null, so ToString needs Name
			// to have been set first.
			set {mName=value.Trim();}
		}

		#endregion
		public override string ToString()
		{
			return mName.Trim();
		}
		#region Functions
		public bool Save()
		{
			bool rtn =false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			if (!JalvaVel.SdlDB.Active ) {return false;}
			// New rows are always written as active whatever IsActive holds; only updates store
			// the flag.
			if (mConferenceTypeID==-1)
			{
				mConferenceTypeID=SdlSequence.getNextValue(conn,"SdlConferenceTypes");
				sqlStr="INSERT INTO "+
					"SdlConferenceTypes "+
					"(ConferenceTypeID,"+
					"VenueID,"+ 
					"IsActive,"+
					"Name) VALUES ("+
					SdlDB.SQLSetIdStr(mConferenceTypeID)+","+
					SdlDB.SQLSetIdStr(mVenueID)+","+
					SdlDB.SQLBoolean(true)+","+
					VelreNix.Tables.SQLString("SdlConferenceTypes","Name",mName,false)+
					")";
			}else
			{
				sqlStr="UPDATE SdlConferenceTypes"+
					" SET "+
                    " VenueID="+SdlDB.SQLSetIdStr(mVenueID)+
					",IsActive="+SdlDB.SQLBoolean(mIsActive)+
					",Name="+VelreNix.Tables.SQLString("SdlConferenceTypes","Name",mName,false)+
					" WHERE ConferenceTypeID ="+mConferenceTypeID;
			}
			try
			{
				conn.Open();
				cmd=new OleDbCommand(sqlStr, conn);
				rtn=(cmd.ExecuteNonQuery() >0);
				conn.Close();
			}
			catch
			{
				conn.Close();
				throw;
			}
            SdlConferenceTypes types=new SdlConferenceTypes();
            types.LoadAll();
			return rtn;
		}
		/// <summary>
		/// Returns an empty string for IDs of zero or less, an inactive database, a missing row or
		/// a null name.
		/// </summary>
		public static string getName(int pConfTypeID)
		{
			string rtn;
			rtn = "";
			if (pConfTypeID <= 0) return "";
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader rdr;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			if (!JalvaVel.SdlDB.Active ) {return "";}
			try
			{
				sqlStr="SELECT Name FROM SdlConferenceTypes"+
					" WHERE ConferenceTypeID="+pConfTypeID.ToString();
				conn.Open();
				cmd=new OleDbCommand(sqlStr, conn);
				rdr=cmd.ExecuteReader();
				if (rdr.Read())
				{
					rtn =(rdr.IsDBNull(0)? "":rdr.GetString(0));
				}
				rdr.Close();
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not get name",ex);
			}
			return rtn;
		}
		#endregion
	}
}
