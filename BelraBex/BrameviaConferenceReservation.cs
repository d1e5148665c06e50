/*
 * Holds one conference reservation and maps it to a row of the SdConferenceReservations table
 * through OLE DB. The constructor either loads an existing row by a positive ID or fills defaults
 * from the active venue and user. In the defaults, a reservation ID of -1 marks the object as not
 * yet stored. save picks INSERT or UPDATE from that ID, so the object must come from load or
 * initialise first. The static delete removes a row by ID without needing an instance. Each method
 * creates its own connection rather than sharing one.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using JalvaVel;

namespace BelraBex
{

	public class BrameviaConferenceReservation
	{
		/// <summary>
		/// Primary key of the row; any value of 0 or below makes save insert a new row under a
		/// sequence-generated key.
		/// </summary>
		private int mConferenceReservationID;
		/// <summary>
		/// Stored in the Conf_ReservationID column, separate from the row's own key above.
		/// </summary>
		private int mConfResID;
		private int mVenueID;
		private int mOtherAccID;
		private int mAgentID;
		private int mUserID;
		private int mProductID;
		private int mRateNameID;
		/// <summary>
		/// Exposed read-only; save resets it to the current time only when it inserts a new row.
		/// </summary>
		private DateTime mDateCreated;
		private DateTime mDateArrival;
		/// <summary>
		/// save stores arrival and departure with the time of day dropped, while the start and end
		/// time strings below are saved as text.
		/// </summary>
		private DateTime mDateDeparture;
		
		/// <summary>
		/// Head counts map to Int16 columns and are read back with GetInt16.
		/// </summary>
		private short mAdults;
		private short mChild1;
		private short mChild2;
		private short mChild3;
		private bool mIsActive;
		private bool mIsConfRoom;
		/// <summary>
		/// Time strings; when empty they default to the active venue's arrival and departure times.
		/// </summary>
		private string mStartTime;
		private string mEndTime;

		public int ConferenceReservationID			{	get { return mConferenceReservationID; } 
														set { mConferenceReservationID = value; }				}
		public int ConfResID						{	get { return mConfResID; } 
														set { mConfResID = value; }								}
		public int VenueID							{	get { return mVenueID; } 
														set { mVenueID = value; }								}
		public int RateNameID						{	get { return mRateNameID; } 
														set { mRateNameID = value; }							}
		public int OtherAccID						{	get { return mOtherAccID; }	
														set { mOtherAccID = value; }							}
		public int AgentID							{	get { return mAgentID; } 
														set { mAgentID = value; }								}
		public int UserID							{	get { return mUserID; } 
														set { mUserID = value; }								}
		public int ProductID						{	get { return mProductID; } 
														set { mProductID = value; }								}
		
		public DateTime DateCreated					{	get { return mDateCreated; }							}
		public DateTime DateArrival					{	get { return mDateArrival; } 
														set { mDateArrival = value; }							}
		public DateTime DateDeparture				{	get { return mDateDeparture; } 
														set { mDateDeparture = value; }							}

		public short Adults							{	get { return mAdults; } 
														set { mAdults = value; }								}
		public short Child1							{	get { return mChild1; } 
														set { mChild1 = value; }								}
		public short Child2							{	get { return mChild2; } 
														set { mChild2 = value; }								}
		public short Child3							{	get { return mChild3; } 
														set { mChild3 = value; }								}

		public bool IsActive						{	get { return mIsActive; } 
														set { mIsActive = value; }								}
		public bool IsConfRoom						{	get { return mIsConfRoom; } 
														set { mIsConfRoom = value; }							}

		/// <summary>
		/// Both accessors trim; the StartTime setter ignores null and keeps the previous value.
		/// </summary>
		public string StartTime						{	get { return mStartTime.Trim(); }
														set { if (value != null) mStartTime = value.Trim();}	}
		public string EndTime						{	get { return mEndTime.Trim(); }
														set { mEndTime = value.Trim();}							}

		/// <summary>
		/// A positive ID loads that row, and zero or a negative ID gives a fresh unsaved
		/// reservation. If no row matches, initialise is not called, so the ID stays -1 and the
		/// other fields keep their type defaults, apart from the venue times.
		/// </summary>
		public BrameviaConferenceReservation(int pConfResID)
		{
			if (pConfResID > 0)
			{
				load(pConfResID);
			}
			else
			{
				initialise();
			}
		}

		public void initialise()
		{
			// Every key starts at -1, and save reads that reservation ID as 'insert a new row'.
			this.mRateNameID			= this.mProductID 
										= this.mAgentID 
										= this.mOtherAccID 
										= this.mConfResID 
										= this.mConferenceReservationID  = -1;
			// Venue and user are copied from the static active venue and user at the time of
			// creation.
			this.mVenueID				= SdlVenues.ActiveVenueID;
			this.mUserID				= SdlUsers.ActiveUser.UserID;

			this.mDateDeparture = this.mDateArrival = this.mDateCreated = DateTime.Now;

			this.mAdults = this.mChild1 = this.mChild2 = this.mChild3 = 0;
			// Set through the properties rather than the fields; both flags default to true.
			this.IsActive				= this.IsConfRoom = true;
			this.mStartTime = SdlVenues.ActiveVenue.TimeArrive;
			this.mEndTime = SdlVenues.ActiveVenue.TimeDepart;			


		}


		/// <summary>
		/// Returns true only when a row with the ID is read. It returns false without querying for
		/// a non-positive ID or when the database is not active. Query errors propagate after the
		/// connection is closed.
		/// </summary>
		public bool load(int pConfResID)
		{
			bool loaded = false;

			OleDbConnection conn = SdlDB.newConnection();
			
			if(!(pConfResID > 0))
			    return false;

			if(!SdlDB.Active) return false;

			// Reset before querying, so a missing row leaves the object marked unsaved (-1) rather
			// than keeping an earlier key.
			mConferenceReservationID = -1;

			try
			{

				string sql;
				// The column order here fixes the reader indices 0 to 18 used below, so adding or
				// moving a column means renumbering them.
				sql = "SELECT TOP 1 "+
					  "ConferenceReservationID,"+
					  "VenueID," + 
					  "Conf_ReservationID,"+
					  "Other_AccountID," +
					  "Agent_AccountID,"+
					  "UserID,"+
					  "ProductID,"+
					  "RateNameID,"+
					  "IsActive,"+
					  "IsConfRoom,"+
					  "DateCreated,"+
					  "DateArrival,"+
					  "DateDepart,"+
					  "StartTime,"+
					  "EndTime,"+
					  "Adults,"+
					  "Child1," +
					  "Child2," +
					  "Child3 " +
					  "FROM SdConferenceReservations "+
					  "WHERE ConferenceReservationID="+pConfResID.ToString();

				conn.Open();
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				OleDbDataReader reader = cmd.ExecuteReader();
				// TOP 1 plus a single Read takes at most one row.
				if(reader.Read())
				{
					loaded						= true;

					mConferenceReservationID	= SdlDB.SQLGetId(reader,0);
					mVenueID					= SdlDB.SQLGetId(reader,1);
					mConfResID					= SdlDB.SQLGetId(reader,2);
					mOtherAccID					= SdlDB.SQLGetId(reader,3);
					mAgentID					= SdlDB.SQLGetId(reader,4);
					mUserID						= SdlDB.SQLGetId(reader,5);
					mProductID					= SdlDB.SQLGetId(reader,6);
					mRateNameID					= SdlDB.SQLGetId(reader,7);

					mIsActive					= reader.GetBoolean(8);
					mIsConfRoom					= reader.GetBoolean(9);

					mDateCreated				= reader.GetDateTime(10);
					mDateArrival				= reader.GetDateTime(11);
					mDateDeparture				= reader.GetDateTime(12);

					mStartTime					= SdlDB.SQLGetString(reader, 13);
					mEndTime					= SdlDB.SQLGetString(reader, 14);
					mAdults						= reader.GetInt16(15);
					mChild1						= reader.GetInt16(16);
					mChild2						= reader.GetInt16(17);
					mChild3						= reader.GetInt16(18);
				}
				reader.Close();
				conn.Close();

				//Trap known errors, should not appear on live system
				if (this.mStartTime == null || this.mStartTime.Trim() == "")
				{
					// Runs even when no row was read, so an unmatched ID still gets the venue's
					// default times; the properties trim them.
					this.StartTime = SdlVenues.ActiveVenue.TimeArrive;
				}

				if (this.mEndTime == null || this.mEndTime.Trim() == "")
				{
					this.EndTime = SdlVenues.ActiveVenue.TimeDepart;
				}

			}
			catch 
			{
				// Closes the connection, then rethrows the original exception unchanged.
				conn.Close();
				throw;
			}
									
			return loaded;
		}


		/// <summary>
		/// Save the conference reservation
		/// </summary>
		public bool save()
		{
			// Returns true when the statement affects at least one row. Failures are rethrown
			// wrapped with a fixed message, with the original as the inner exception.
			bool saved = false;
			bool newRow = false;
			
			string sql;
			OleDbCommand cmd = null;

			OleDbConnection conn = SdlDB.newConnection();


			if (!SdlDB.Active) return false;

			try 
			{
				// An ID of 0 or below means the row does not exist yet. The table's next sequence
				// value becomes the key, so a later save of the same object updates that row.
				if (this.mConferenceReservationID <= 0)
				{
					newRow = true;

					this.mConferenceReservationID = SdlSequence.getNextValue(conn,
						"SdConferenceReservations");

					// The three ? marks are DateCreated, DateArrival and DateDepart in that order.
					// OLE DB binds parameters by position, not by name, so the Add calls below
					// must follow this order.
					sql = "INSERT INTO SdConferenceReservations (ConferenceReservationID,VenueID,"+
						"Conf_ReservationID,Other_AccountID,Agent_AccountID,UserID," +
						"ProductID,RateNameID,IsActive,"+
						"IsConfRoom,DateCreated,DateArrival,"+
						"DateDepart,StartTime,EndTime,"+
						"Adults,Child1,Child2,Child3) VALUES ("+
						SdlDB.SQLSetIdStr(this.mConferenceReservationID)+","+
						SdlDB.SQLSetIdStr(this.mVenueID)+","+
						SdlDB.SQLSetIdStr(this.mConfResID)+","+
						SdlDB.SQLSetIdStr(this.mOtherAccID)+","+
						SdlDB.SQLSetIdStr(this.mAgentID)+","+
						SdlDB.SQLSetIdStr(this.mUserID)+","+
						SdlDB.SQLSetIdStr(this.mProductID)+","+
						SdlDB.SQLSetIdStr(this.mRateNameID)+","+
						SdlDB.SQLBoolean(this.mIsActive)+","+
						SdlDB.SQLBoolean(this.mIsConfRoom)+",?,?,?,"+
						VelreNix.Tables.SQLString("SdConferenceReservations", "StartTime", this.mStartTime, true)+","+
						VelreNix.Tables.SQLString("SdConferenceReservations", "EndTime", this.mEndTime, true)+","+
						this.mAdults.ToString()+","+
						this.mChild1.ToString()+","+
						this.mChild2.ToString()+","+
						this.mChild3.ToString()+")";
				}
				else
				{
					// Only two placeholders here, since an update never changes DateCreated.
					sql = "UPDATE SdConferenceReservations SET "+
						"VenueID="+SdlDB.SQLSetIdStr(this.mVenueID)+","+
						"Conf_ReservationID="+SdlDB.SQLSetIdStr(this.mConfResID)+","+
						"Other_AccountID="+SdlDB.SQLSetIdStr(this.mOtherAccID)+","+
						"Agent_AccountID="+SdlDB.SQLSetIdStr(this.mAgentID)+","+
						"UserID="+SdlDB.SQLSetIdStr(this.mUserID)+","+
						"ProductID="+SdlDB.SQLSetIdStr(this.mProductID)+","+
						"RateNameID="+SdlDB.SQLSetIdStr(this.mRateNameID)+","+
						"IsActive="+SdlDB.SQLBoolean(this.mIsActive)+","+
						"IsConfRoom="+SdlDB.SQLBoolean(this.mIsConfRoom)+","+
						"DateArrival=?,"+
						"DateDepart=?,"+
						"StartTime="+VelreNix.Tables.SQLString("SdConferenceReservations", "StartTime", mStartTime, true)+","+
						"EndTime="+VelreNix.Tables.SQLString("SdConferenceReservations", "EndTime", mEndTime, true)+","+
						"Adults="+this.mAdults.ToString()+","+
						"Child1="+this.mChild1.ToString()+","+
						"Child2="+this.mChild2.ToString()+","+
						"Child3="+this.mChild3.ToString()+
						" WHERE ConferenceReservationID="+mConferenceReservationID.ToString();
				}

				

				conn.Open();
				cmd = new OleDbCommand(sql, conn);

				// DateCreated is added first and only for inserts, matching the extra placeholder
				// in the INSERT text.
				if (newRow)
				{
					this.mDateCreated = DateTime.Now;
					cmd.Parameters.Add("DateCreated",OleDbType.Date).Value = this.mDateCreated;
				}
				// .Date drops the time of day, e.g. 14:30 on a given day is stored as midnight of
				// that day.
				cmd.Parameters.Add("DateArrival",OleDbType.Date).Value = this.mDateArrival.Date;
				cmd.Parameters.Add("DateDepart",OleDbType.Date).Value = this.mDateDeparture.Date;

				saved= (cmd.ExecuteNonQuery() > 0);
				conn.Close();
			}
			catch(Exception ex)
			{
				conn.Close();
				throw new Exception("Could not save conference reservation", ex);
			}

			return saved;
		}


		/// <summary>
		/// Static: removes a row by ID and reports whether any row was deleted. Non-positive IDs
		/// return false without opening the connection.
		/// </summary>
		public static bool delete(int pConfResID)
		{
			bool deleted = false;

			string sql;

			OleDbConnection conn = SdlDB.newConnection();
			if (pConfResID > 0)
			{
				conn.Open();
				sql = "DELETE FROM SdConferenceReservations WHERE ConferenceReservationID=" +
					pConfResID.ToString();
				OleDbCommand cmd = new OleDbCommand(sql,conn);

				deleted = (cmd.ExecuteNonQuery() > 0);
				conn.Close();
			}
			return deleted;
		}
		
	}
}
