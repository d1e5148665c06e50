/*
 * Loads and saves one row of the SdBilkers table through the fields of a BrameviaBilkers object.
 * load fills every field from the row, and subqueries supply the venue name and the contact's full
 * name. save writes the IDs and text back, inserting when no BilkerID is set and updating
 * otherwise. Both methods open a fresh connection from GarletorDB and wrap any failure in an
 * exception that names the bilker ID.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{

	internal class BrameviaBilkers
	{
		private int mBilkerID;
		private int mContactID;
		private int mVenueID;
		private string mCaseNumber;
		private string mOffence;
		private string mContactDetail;
		private string mVenueName;


		public string VenueName{get{return mVenueName;}set{mVenueName=value;}}
		public string ContactDetail{get{return mContactDetail;}set{mContactDetail=value;}}
		public int BilkerID{get{return mBilkerID;}set{mBilkerID=value;}}
		public int ContactID{get{return mContactID;}set{mContactID=value;}}
		public int VenueID{get{return mVenueID;}set{mVenueID=value;}}
		public string CaseNumber{get{return mCaseNumber;}set{mCaseNumber=value;}}
		public string Offence{get{return mOffence;}set{mOffence=value;}}

		public BrameviaBilkers()
		{	}

		public bool load(int pBilkerID)
		{
			// IDs of zero or below never reach the database; the call reports false and leaves the
			// fields as they were.
			if(pBilkerID <= 0) return false;
			bool retVal = false;

			OleDbConnection myConnection = GarletorDB.newConnection();
			try
			{
				// The two subqueries turn the venue and contact keys into display text, so reader
				// columns 3 and 4 hold the venue name and "FirstName LastName" instead of IDs.
				string sqlCommand="SELECT BilkerID,ContactID,VenueID," 
					+ "(Select Name From SdVenues Where VenueID = SdBilkers.VenueID),"
					+ "(Select FirstName + ' ' + LastName "
					+ "From SdContacts Where Row_ContactID = SdBilkers.ContactID),"
					+ "CaseNumber,Offence FROM SdBilkers WHERE BilkerID=?";

				myConnection.Open();
				OleDbCommand myCommand = new OleDbCommand(sqlCommand,myConnection);
				myCommand.Parameters.Add("BilkerID",
					OleDbType.Integer).Value = pBilkerID;
				OleDbDataReader myReader = myCommand.ExecuteReader();

				// When no row matches, retVal stays false and none of the fields change.
				if(myReader.Read())
				{
					retVal = true;
					// Null columns become -1 for IDs and an empty string for text, so callers test
					// for -1 or "" rather than null.
					mBilkerID = myReader.IsDBNull(0) ? -1 : myReader.GetInt32(0);
					mContactID = myReader.IsDBNull(1) ? -1 : myReader.GetInt32(1);
					mVenueID = myReader.IsDBNull(2) ? -1 : myReader.GetInt32(2);
					mVenueName = myReader.IsDBNull(3) ? "" : myReader.GetString(3);
					mContactDetail = myReader.IsDBNull(4) ? "" : myReader.GetString(4);
					mCaseNumber = myReader.IsDBNull(5) ? "" : myReader.GetString(5);

					mOffence = myReader.IsDBNull(6) ? "" : myReader.GetString(6);
				}
				myReader.Close();

				myConnection.Close();

				return retVal;
			}
			catch(Exception e)
			{
				myConnection.Close();
				throw new Exception("GarletorBilkers : Error in Bilkers table, could not load Bilker "
								+" (" + pBilkerID.ToString() + ")'s details...",e);
			}
		}
		public bool save()
		{
			// A bilker must point at a positive venue and contact; otherwise nothing is written
			// and false comes back.
			if(mVenueID <= 0) return false;
			if(mContactID <= 0) return false;
			int rowsAffected=0;
			try
			{
				OleDbConnection myConnection = GarletorDB.newConnection();
				string sqlCommand="";

				// A BilkerID below 1 marks a new record. It takes the next SdBilkers value from
				// GarletorSequence before the insert, so the object already holds its new ID when
				// save returns.
				if(mBilkerID < 1)
				{
					mBilkerID = GarletorSequence.getNextValue(myConnection,"SdBilkers");

					// BilkerID is the last insert column so that both statements take their five
					// positional ? values in the same order.
					sqlCommand = "Insert Into SdBilkers("
						+ "ContactID,VenueID,CaseNumber,Offence,BilkerID"
						+ ")Values(?,?,?,?,?)";
				}
				else
				{
					sqlCommand = "Update SdBilkers "
						+ "Set ContactID=?,VenueID=?,CaseNumber=?,"
						+ "Offence=? "
						+ "Where BilkerID=?";
				}
					
				OleDbCommand myCommand = new OleDbCommand(sqlCommand,myConnection);
				myConnection.Open();

				// OleDb binds ? placeholders by position, not by name, so this order must match
				// both the insert column list and the update SET list followed by its WHERE key.
				myCommand.Parameters.Add("ContactID",
					OleDbType.Integer).Value = mContactID;
				myCommand.Parameters.Add("VenueID",
					OleDbType.Integer).Value = mVenueID;
				myCommand.Parameters.Add("CaseNumber",
					OleDbType.VarChar).Value = mCaseNumber;
				myCommand.Parameters.Add("Offence",
					OleDbType.VarChar).Value = mOffence;
				myCommand.Parameters.Add("BilkerID",
					OleDbType.Integer).Value = mBilkerID;

				rowsAffected = myCommand.ExecuteNonQuery();
				myConnection.Close();
				// True comes back once the statement has run, whatever rowsAffected holds.
				return true;
			}
			catch(Exception e)
			{
				throw new Exception("GarletorBilkers : Error in Bilkers table, could not save Bilker "
					+" (" + mBilkerID.ToString() + ")'s details...",e);
			}
		}
	}
}
