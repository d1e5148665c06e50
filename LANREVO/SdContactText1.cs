/*
 * Maps rows of the SdContactText1s table (id, channel, name, venue) to objects. An instance either
 * fills itself from one row through load, or is saved: Save inserts it when its id is still -1 and
 * updates the row otherwise. The static Delete and LoadAll work on rows by id or by channel. load
 * and Delete open a fresh connection from SdlDB.newConnection, but Save and LoadAll open and close
 * the shared SdlDB.Connection. That connection must not already be open when they start, because
 * opening an open SqlConnection throws.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO {

	/// <summary>
	/// Summary description for SdContactText1.
	/// </summary>
	[Serializable()]
	public class SdContactText1 {

		public int VenueID {
			get { return this.mVenueID; }
			set { this.mVenueID = value; }
		}//VenueID

		#region Attributes

		private int mContactText1ID;
		private int mChannelID;
		private string mName;
		private int mVenueID;

		public int ContactText1ID {
			get { return this.mContactText1ID; }
			set { this.mContactText1ID = value; }
		}//ContactText1ID

		public int ChannelID {
			get { return this.mChannelID; }
			set { this.mChannelID = value; }
		}//ChannelID

		public string Name {
			get { return this.mName; }
			set { this.mName = value; }
		}//Name
		#endregion

		/// <summary>
		/// The -1 ids mark an object that has no row yet. Save checks ContactText1ID == -1 to
		/// decide on INSERT, so a new object must keep that value until it is saved.
		/// </summary>
		public SdContactText1() {
			this.mContactText1ID = -1;
			this.mChannelID = -1;
			this.mName = "";
			this.mVenueID = -1;
		}//constructor

		public bool load(int contactText1ID) {
			// Ids of zero or below return false without querying.
			if(contactText1ID <= 0) { return false; }
			bool valid = false;

			SqlDataReader dr;
			SqlConnection connection = SdlDB.newConnection();

			try {
				string sql = "SELECT ContactText1ID,ChannelID,Name,VenueID FROM SdContactText1s WHERE ContactText1ID= " + contactText1ID.ToString();
				connection.Open();
				SqlCommand cmd = new SqlCommand(sql,connection);
				dr = cmd.ExecuteReader();

				// Only the first row is read. If no row matches, valid stays false and the fields
				// keep their earlier values.
				if(dr.Read()) {
									mContactText1ID= SdlDB.SQLGetId(dr, 0);

						mChannelID= SdlDB.SQLGetId(dr, 1);

						mName= (dr.IsDBNull(2))? "":dr.GetString(2);

						mVenueID= SdlDB.SQLGetId(dr, 3);
 valid= true; }

				dr.Close();
				connection.Close();
			}
			catch(Exception e) {
				connection.Close();
				// The log gets mVenueID as it was before the load, which is -1 on a fresh object.
				SdlDB.WriteLog(e,mVenueID,SdlDB.LogType.System);
				throw new Exception("Could not load Contact Text1s",e);
			}
			return valid;
		}//load

		public bool Save() {
			string sqlStr;
			SqlCommand sqlCmd;
			bool isInsert = false;

			if(mContactText1ID == -1) {
				isInsert = true;

				// OUTPUT inserted.ContactText1ID returns the new row's id. ExecuteScalar stores
				// it, so a second Save on the same object runs UPDATE instead of inserting again.
				sqlStr = "INSERT INTO SdContactText1s " +
					"(ChannelID,Name,VenueID) OUTPUT inserted.ContactText1ID VALUES (" + 
					SdlDB.SQLSetIdStr(mChannelID) + ",@Name," + 
					SdlDB.SQLSetIdStr(mVenueID) + 
					")"; }//isInsert

			else {
				sqlStr = "UPDATE SdContactText1s SET " + 
					" ChannelID =" + SdlDB.SQLSetIdStr(mChannelID) + 
					",Name =@Name" + 
					",VenueID =" + SdlDB.SQLSetIdStr(mVenueID) + 
					" WHERE ContactText1ID =" + mContactText1ID.ToString(); }//isUpdate

			try {
				SdlDB.Connection.Open();
				sqlCmd = new SqlCommand(sqlStr,SdlDB.Connection);
				// Name is sent as a parameter, and a null name is stored as an empty string.
				sqlCmd.Parameters.AddWithValue("@Name", mName ?? "");
				if(isInsert) {
					mContactText1ID=(int)sqlCmd.ExecuteScalar(); }
				else {
					sqlCmd.ExecuteNonQuery(); }
				SdlDB.Connection.Close(); }
			catch(Exception e) {
				SdlDB.Connection.Close();
				SdlDB.WriteLog(e,mVenueID,SdlDB.LogType.System);
				throw new Exception("Could not save Contact Text1 " + mContactText1ID.ToString() ,e); }

			// Success always returns true; a failure throws instead of returning false.
			return true;
		}//Save

		#region Static Functions

		public static bool Delete(int contactText1ID) {
			try {
				SqlConnection connection = SdlDB.newConnection();
				// Unlike load and Save, Delete does not throw. It logs with venue -1 and returns
				// false.
				SqlCommand cmd=new SqlCommand("DELETE FROM SdContactText1s WHERE ContactText1ID = " + contactText1ID,connection);
				cmd.CommandType=System.Data.CommandType.Text;
				connection.Open();
				cmd.ExecuteNonQuery();
				connection.Close(); 			
				return true; }
			catch(Exception e) {
				//log it to DB
				SdlDB.WriteLog(e,-1,SdlDB.LogType.System);
				return false;}
		}//Delete

		public static SdContactText1[] LoadAll(int pChannelID) {
			// A venue of -1 makes LoadAll filter by channel alone.
			return SdContactText1.LoadAll(pChannelID,-1);
		}//LoadAll

		public static SdContactText1[] LoadAll(int pChannelID, int pVenueID) {
			int i = 0;
			int tot = 0;
			SqlDataReader dr;
			SdContactText1[] ar = null;

			tot = 0;
			try {

				// The row count sizes the array before the select runs. For example, LoadAll(5, 0)
				// counts with "WHERE ChannelID=5" only, because venue 0 is not positive.
				if(pVenueID > 0 && pChannelID > 0) {
					tot = SdlDB.countRows("SdContactText1s","WHERE VenueID=" + pVenueID + " AND ChannelID=" + pChannelID,SdlDB.newConnection()); }
				else if(pChannelID > 0) {
					tot = SdlDB.countRows("SdContactText1s","WHERE ChannelID=" + pChannelID,SdlDB.newConnection()); }
				else {
					// This returns null, not an empty array, when the channel is not positive. ar
					// also stays null when the count is zero.
					return null; }

				if(tot > 0) {
					ar = new SdContactText1[tot];
														string sql = "SELECT ContactText1ID,ChannelID,Name,VenueID FROM SdContactText1s WHERE";
					// With a venue id the select filters on venue and channel, as the count did.
					if(pVenueID > 0) {
						sql = sql + " VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString(); }
					else if(pChannelID > 0) {
						sql = sql + " ChannelID=" + pChannelID.ToString(); }
					sql += " ORDER BY Name";

					SqlCommand cmd = new SqlCommand(sql,SdlDB.Connection);
					SdlDB.Connection.Open();
					dr = cmd.ExecuteReader();
					i = 0;
					while(dr.Read()) {
						// If more rows arrive than were counted, the extras are dropped. If fewer
						// arrive, the last array slots remain null.
						if(i >= tot) { break; }
						ar[i]=new SdContactText1();

												ar[i].ContactText1ID= SdlDB.SQLGetId(dr, 0);

						ar[i].ChannelID= SdlDB.SQLGetId(dr, 1);

						ar[i].Name= (dr.IsDBNull(2)? "":dr.GetString(2));

						ar[i].VenueID= SdlDB.SQLGetId(dr, 3);
 i++; }
					dr.Close();
					SdlDB.Connection.Close();
				}//if
			}
			catch(Exception e) {
				SdlDB.Connection.Close();
				SdlDB.WriteLog(e,pVenueID,SdlDB.LogType.System);
				throw new Exception("Could not load Contact Text1s",e); }
			return ar;
		}//LoadAll

		#endregion
	}//SdContactText1
}//LANREVO
