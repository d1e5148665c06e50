/*
 * SdlReservationStatus holds one status's code, description, and font and fill colours as RGB
 * bytes. Save writes it with VenueID 0, then rebuilds the static list in SdlReservationStatuses by
 * clearing it and constructing that class. The list is loaded, ordered by id, whenever
 * SdlReservationStatuses is constructed while it is null, and getStatus searches it by id.
 */
namespace BelraBex {
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Drawing;
	using JalvaVel;

	#region SdlReservationStatus  Class

	public class SdlReservationStatus	{

		#region Internal Members

		/// <summary>
		/// -1 marks a status not yet stored; Save inserts it and takes an id from the sequence.
		/// </summary>
		private int mReservationStatusID = -1;
		private bool mIsActive = true;
		private string mCode;
		private string mDescription;
		/// <summary>
		/// Defaults to white text on a black fill.
		/// </summary>
		private byte mColFontR = 255, mColFontG = 255, mColFontB = 255;
		private byte mColFillR = 0, mColFillG = 0, mColFillB = 0;

		#endregion

		public int ReservationStatusID {
			get { return mReservationStatusID;}
			set { mReservationStatusID = value;}
		}
		public bool IsActive {
			get { return mIsActive;}
			set { mIsActive = value;}
		}
		public string Code {
			get { return mCode;}
			set { mCode = value.Trim();}
		}
		public string Description {
			get { return mDescription;}
			set { mDescription = value.Trim();}
		}
		public byte ColFontR {
			get { return mColFontR;}
			set { mColFontR = value;}
		}
		public byte ColFontG {
			get { return mColFontG;}
			set { mColFontG = value;}
		}
		public byte ColFontB {
			get { return mColFontB;}
			set { mColFontB = value;}
		}
		public byte ColFillR {
			get { return mColFillR;}
			set { mColFillR = value;}
		}
		public byte ColFillG {
			get { return mColFillG;}
			set { mColFillG = value;}
		}
		public byte ColFillB {
			get { return mColFillB;}
			set { mColFillB = value;}
		}
		/// <summary>
		/// FromArgb with three components gives an opaque colour, and the setter keeps only R, G
		/// and B, so a half-transparent red reads back as opaque red.
		/// </summary>
		public System.Drawing.Color FontColor {
			get { return System.Drawing.Color.FromArgb(mColFontR,mColFontG,mColFontB);}
			set {
				mColFontR = value.R;
				mColFontG = value.G;
				mColFontB = value.B;
			}
		}
		/// <summary>
		/// Works the same way as FontColor, on the fill bytes.
		/// </summary>
		public System.Drawing.Color FillColor {
			get { return System.Drawing.Color.FromArgb(mColFillR,mColFillG,mColFillB);}
			set {
				mColFillR = value.R;
				mColFillG = value.G;
				mColFillB = value.B;
			}
		}
		public override string ToString(){
			// Pads the code to three characters, so code OK and description Held give "OK  -
			// Held".
			return this.mCode.PadRight(3,' ') + " - " + this.mDescription;
		}

		public bool Save() {
			string sql;
			OleDbCommand command;
			OleDbConnection connection = SdlDB.newConnection();
			if (! SdlDB.Active)	return false;

			if (this.mReservationStatusID == -1) {
				mReservationStatusID = SdlSequence.getNextValue(connection,"SdlReservationStatuses");
				// A new status is always stored as active, whatever IsActive holds.
				sql = "INSERT INTO SdlReservationStatuses "
					+ "    (ReservationStatusID,VenueID,IsActive,Code,Description,ColFontR,ColFontG,ColFontB,ColFillR,ColFillG,ColFillB) VALUES ("
					+            SdlDB.SQLSetIdStr(mReservationStatusID)
					+ ",0,"+ SdlDB.SQLBoolean(true)
					+ "," + VelreNix.Tables.SQLString("SdlReservationStatuses", "Code", mCode, false)
					+ "," + VelreNix.Tables.SQLString("SdlReservationStatuses", "Description", mDescription, true)
					+ "," + mColFontR
					+ "," + mColFontG
					+ "," + mColFontB
					+ "," + mColFillR
					+ "," + mColFillG
					+ "," + mColFillB
					+ ")";
			} else {
				// Both branches write VenueID as 0 and every colour byte as a plain number.
				sql = "UPDATE SdlReservationStatuses SET " 
					+ "  VenueID=0"
					+ ",IsActive=" + SdlDB.SQLBoolean(mIsActive) 
					+ ",Code=" + VelreNix.Tables.SQLString("SdlReservationStatuses", "Code", mCode, false)
					+ ",Description=" +VelreNix.Tables.SQLString("SdlReservationStatuses", "Description", mDescription, true)
					+ ",ColFontR="  + mColFontR.ToString()
					+ ",ColFontG="  + mColFontG.ToString()
					+ ",ColFontB="  + mColFontB.ToString()
					+ ",ColFillR="  + mColFillR.ToString()
					+ ",ColFillG="  + mColFillG.ToString()
					+ ",ColFillB="  + mColFillB.ToString()
					+ " WHERE ReservationStatusID =" + this.mReservationStatusID.ToString();
			}
			try {
				connection.Open();
				command	= new OleDbCommand(sql,connection);
				command.ExecuteNonQuery();
				connection.Close();

			} catch {
				connection.Close();
				throw;

			}
			// Clearing the list first makes the constructor's null check pass, so it reloads from
			// the table; without it the old list would stay.
			SdlReservationStatuses.mReservationStatuses = null;
			SdlReservationStatuses wStatus = new SdlReservationStatuses();
			return true;
		}
	} // end class

	#endregion


	#region SdlReservationStatuses Class

	public class SdlReservationStatuses	{

		#region Internal Members

		public static SdlReservationStatus[] mReservationStatuses;

		#endregion


		#region Indexer

		public static SdlReservationStatus getStatus(int resStatID){
			// Returns null when the list has not been loaded, the id is negative or no status
			// matches; it never triggers a load itself.
			if (SdlReservationStatuses.mReservationStatuses != null && resStatID >=0){
				foreach (SdlReservationStatus wRS in SdlReservationStatuses.mReservationStatuses){
					if (resStatID == wRS.ReservationStatusID){
						return wRS;
					}
				}
			}
			return null;
		}
		#endregion

		
		public SdlReservationStatuses(){
			// Loads only when no list is held, so repeated construction reuses the static array.
			if (SdlReservationStatuses.mReservationStatuses == null) LoadAll();
		}

		internal bool LoadAll( ) {
			OleDbConnection wConn = SdlDB.newConnection();
			if (! SdlDB.Active)	return false;
			int	wLoop,wCtr = 0;
			// Cleared before counting, so an empty table leaves the list null.
			SdlReservationStatuses.mReservationStatuses = null;
			try	{
				wCtr = SdlDB.countRows("SdlReservationStatuses", "");
				if (wCtr > 0) {
					SdlReservationStatuses.mReservationStatuses = new SdlReservationStatus[wCtr];
					string wQuery= "SELECT ReservationStatusID,IsActive,Code,Description,ColFontR,ColFontG,ColFontB,ColFillR,ColFillG,ColFillB "
						+   " FROM SdlReservationStatuses ORDER BY ReservationStatusID"; 
					OleDbCommand wCom = new OleDbCommand(wQuery, wConn);
					wConn.Open();
					OleDbDataReader wReader =  wCom.ExecuteReader();
					wLoop = 0;
					while (wReader.Read()){
						// Rows added after the count are dropped rather than overrunning the
						// array.
						if (wLoop >= wCtr) break;
						SdlReservationStatuses.mReservationStatuses[wLoop] = new SdlReservationStatus();
						SdlReservationStatuses.mReservationStatuses[wLoop].ReservationStatusID = SdlDB.SQLGetId(wReader,0);
						SdlReservationStatuses.mReservationStatuses[wLoop].IsActive = wReader.GetBoolean(1);
						SdlReservationStatuses.mReservationStatuses[wLoop].Code = wReader.GetString(2);
						// A null description becomes an empty string, because the Description
						// setter calls Trim and would throw on null.
						if (wReader.IsDBNull(3)) SdlReservationStatuses.mReservationStatuses[wLoop].Description = "";
						else SdlReservationStatuses.mReservationStatuses[wLoop].Description = wReader.GetString(3);
						// GetByte expects the colour columns to hold byte values, matching the 0
						// to 255 range of each component.
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFontR = wReader.GetByte(4);
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFontG = wReader.GetByte(5);
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFontB = wReader.GetByte(6);
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFillR = wReader.GetByte(7);
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFillG = wReader.GetByte(8);
						SdlReservationStatuses.mReservationStatuses[wLoop].ColFillB = wReader.GetByte(9);
						wLoop += 1;
					}
					wReader.Close();
					wCom.Connection.Close();
				}

			} catch (System.Exception e) {
				wConn.Close();
				throw new System.Exception ("Could not load the Reservation Statuses", e);

			}
			return true;
		}
	} // end class

	#endregion

}
