/*
 * Represents one SxConferenceSetup row linking a conference setup to a conference reservation and
 * a product, with its own copy of type, quantity, start time and description. Links are only
 * inserted, never updated: save writes a row once and refuses when LinkID is already set.
 * deleteAllonProduct clears every link for one reservation and product, so deleting and then
 * saving new links replaces a product's setups.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;
namespace BelraBex
{
	public class BrameviaSxConferenceSetup
	{
		private int mLinkID=-1;
		private int mConferenceSetupID=-1;
		private int mConfResID=-1;
		private int mProductID=-1;
		private int mConferenceSetupTypeID=-1;
		private int mQTY=1;
		private string mStartTime="10:00";
		private string mDescription="";
		#region Properties
		public int LinkID
		{
			get {return mLinkID;}
			set {mLinkID=value;}
		}
		public int ConferenceSetupID
		{
			get {return mConferenceSetupID;}
			set {mConferenceSetupID=value;}
		}
		public int ConfResID
		{
			get {return mConfResID;}
			set {mConfResID=value;}
		}
		public int ProductID
		{
			get {return mProductID;}
			set {mProductID=value;}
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
		public BrameviaSxConferenceSetup()
		{
			initialise();
		}
		#endregion
		#region Initialisation
		/// <summary>
		/// Public, so resetting LinkID to -1 here lets the same object be saved again as a new
		/// link.
		/// </summary>
		public void initialise()
		{
			mLinkID=-1;
			mConferenceSetupID=-1;
			mProductID=-1;
			mConfResID=-1;
			mConferenceSetupTypeID=-1;
			mQTY=1;
			mStartTime="10:00";
			mDescription="";
		}
		#endregion
		#region Functions
		/// <summary>
		/// Returns true when at least one link was deleted and false when none matched; the
		/// database's active flag is not checked here.
		/// </summary>
		public static bool deleteAllonProduct(int pConfID,int pProdID)
		{
			bool rtn =false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection conn=JalvaVel.SdlDB.newConnection();
			try
			{
				conn.Open();
				sqlStr="DELETE FROM SxConferenceSetup "+
						" WHERE Conf_ReservationID="+pConfID.ToString()+
						" AND ProductID="+pProdID.ToString();
				cmd=new OleDbCommand(sqlStr, conn);
				rtn=(cmd.ExecuteNonQuery() >0);
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not delete Conference Setups",ex);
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
		    // A LinkID other than -1 means this link was already written, so nothing is saved.
		    if (!(mLinkID==-1)) {return false;}
			// The sequence value is taken and stored before the insert and remains on the object
			// if the insert throws.
			mLinkID=SdlSequence.getNextValue(conn,"SxConferenceSetup");
			sqlStr="INSERT INTO "+
				"SxConferenceSetup "+
				"(LinkID,ConferenceSetupID,Conf_ReservationID,ConferenceSetupTypeID,ProductID,QTY,StartTime,Description"+
				") VALUES ("+
				SdlDB.SQLSetIdStr(mLinkID)+","+
				SdlDB.SQLSetIdStr(mConferenceSetupID)+","+
				SdlDB.SQLSetIdStr(mConfResID)+","+
				SdlDB.SQLSetIdStr(mConferenceSetupTypeID)+","+
				SdlDB.SQLSetIdStr(mProductID)+","+
				SdlDB.SQLSetIdStr(mQTY)+","+
				VelreNix.Tables.SQLString("SdlConferenceSetups","StartTime",mStartTime,true)+","+
				VelreNix.Tables.SQLString("SdlConferenceSetups","Description",mDescription,false)+
				")";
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
