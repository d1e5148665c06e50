/*
 * Keeps one venue's row from the SdPosSetup table in memory as integer settings, a directory, a
 * delimiter, a port and a file type. LoadAll reads the row for the cache's active venue into the
 * properties. SaveInfo writes the properties back, inserting a row under a sequence-generated ID
 * when the venue has none and updating by VenueID otherwise. Both methods return false without
 * querying when the database is inactive, and both log a failure before rethrowing it wrapped.
 * SaveInfo ends by calling LoadAll, so after a save the object reflects the table.
 */
namespace ObvoTec {
	
	using System;
	using System.Data;

	public class PosInfo
	{

		private int mProductID;
		public int ProductID {
			get {
				return mProductID;
			}
			set {
				mProductID = value;
			}
		}

		/// <summary>
		/// Set only when SaveInfo inserts a row; LoadAll does not read it, so after loading an
		/// existing row it keeps this instance's last value, zero by default.
		/// </summary>
		private int mPosSetupID;
		public int PosSetupID {
			get {
				return this.mPosSetupID;
			}
		}

		/// <summary>
		/// Set only by SaveInfo from the cache's active venue; LoadAll filters by the cache
		/// directly and leaves this field as it was.
		/// </summary>
		private int mVenueID;
		public int VenueID {
			get {
				return this.mVenueID;
			}
		}

		/// <summary>
		/// LoadAll sets 1600 when the stored Port is a database null; it is the only integer column
		/// with such a fallback.
		/// </summary>
		private int mPort;
		public int Port {
			get {
				return mPort;
			}
			set {
				mPort = value;
			}
		}

		private int mFileTypeID;
		public int FileTypeID {
			get {
				return mFileTypeID;
			}
			set {
				mFileTypeID = value;
			}
		}

		private string mDirectory;
		public string Directory {
			get {
				return mDirectory;
			}
			set {
				mDirectory = value;
			}
		}

		private string mDelimiter;
		public string Delimiter {
			get {
				return mDelimiter;
			}
			set {
				mDelimiter = value;
			}
		}

		/// <summary>
		/// The Col/Len integers are written and read as one block; the SQL lists Split, Room, Exc
		/// and Rec with Len before Col, and LoadAll maps values by position, so a reordering must
		/// match in the SELECT list and the index reads.
		/// </summary>
		private int mDateCol;
		public int DateCol {
			get {
				return mDateCol;
			}
			set {
				mDateCol = value;
			}
		}

		private int mDateLen;
		public int DateLen {
			get {
				return mDateLen;
			}
			set {
				mDateLen = value;
			}
		}

		private int mAccountCol;
		public int AccountCol {
			get {
				return mAccountCol;
			}
			set {
				mAccountCol = value;
			}
		}

		private int mAccountLen;
		public int AccountLen {
			get {
				return mAccountLen;
			}
			set {
				mAccountLen = value;
			}
		}

		private int mSplitCol;
		public int SplitCol {
			get {
				return mSplitCol;
			}
			set {
				mSplitCol = value;
			}
		}

		private int mSplitLen;
		public int SplitLen {
			get {
				return mSplitLen;
			}
			set {
				mSplitLen = value;
			}
		}

		private int mRoomCol;
		public int RoomCol {
			get {
				return mRoomCol;
			}
			set {
				mRoomCol = value;
			}
		}

		private int mRoomLen;
		public int RoomLen {
			get {
				return mRoomLen;
			}
			set {
				mRoomLen = value;
			}
		}

		private int mTermCol;
		public int TermCol {
			get {
				return mTermCol;
			}
			set {
				mTermCol = value;
			}
		}

		private int mTermLen;
		public int TermLen {
			get {
				return mTermLen;
			}
			set {
				mTermLen = value;
			}
		}

		private int mTipCol;
		public int TipCol {
			get {
				return mTipCol;
			}
			set {
				mTipCol = value;
			}
		}

		private int mTipLen;
		public int TipLen {
			get {
				return mTipLen;
			}
			set {
				mTipLen = value;
			}
		}

		private int mVatCol;
		public int VatCol {
			get {
				return mVatCol;
			}
			set {
				mVatCol = value;
			}
		}

		private int mVatLen;
		public int VatLen {
			get {
				return mVatLen;
			}
			set {
				mVatLen = value;
			}
		}

		private int mExcCol;
		public int ExcCol {
			get {
				return mExcCol;
			}
			set {
				mExcCol = value;
			}
		}

		private int mExcLen;
		public int ExcLen {
			get {
				return mExcLen;
			}
			set {
				mExcLen = value;
			}
		}

		private int mRecCol;
		public int RecCol {
			get {
				return mRecCol;
			}
			set {
				mRecCol = value;
			}
		}

		private int mRecLen;
		public int RecLen {
			get {
				return mRecLen;
			}
			set {
				mRecLen = value;
			}
		}

		/// <summary>
		/// VenueID is copied from the cache before the active check, so it changes even when false
		/// is returned.
		/// </summary>
		public bool SaveInfo() {
			this.mVenueID = JalvaVel.SdlCache.ActiveVenueID;
			if (!JalvaVel.SdlDB.Active) {
				return false;
			}
			try {
				int existingVenueID = 0;
				string sql = "SELECT VenueID FROM SdPosSetup WHERE VenueID="+this.VenueID;
				DataTable table = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sql));
				// With no row, existingVenueID stays 0 and the insert branch runs.
				if (table.Rows.Count > 0)
					existingVenueID = JalvaVel.SdlDB.SQLGetId(table.Rows[0].ItemArray[0]);
				if (existingVenueID == 0) {
					//INSERT
					this.mPosSetupID = JalvaVel.SdlDB.DBServer.GetnextValueSequence("SdPosSetup");
					// Directory is trimmed and stored as NULL when null or blank; Delimiter is not
					// trimmed, so a single space is kept and only null or empty becomes NULL.
					// Single quotes in both are doubled for the SQL literal.
					sql = "INSERT INTO SdPosSetup (" +
						"PosSetupID,VenueID,PosFileType,ProductID,Directory,Delimiter,DateCol,DateLen,AccountCol,AccountLen,SplitLen,"+
						"SplitCol,RoomLen,RoomCol,TermCol,TermLen,TipCol,TipLen,VatCol,VatLen,ExcLen,ExcCol,RecLen,RecCol,Port" +
						") VALUES (" +
						JalvaVel.SdlDB.SQLSetIdStr(PosSetupID) + "," +
						JalvaVel.SdlDB.SQLSetIdStr(VenueID) + "," +
						JalvaVel.SdlDB.SQLSetIdStr(FileTypeID) + "," +
						JalvaVel.SdlDB.SQLSetIdStr(ProductID) + "," +
						(((Directory == null) || (Directory.Trim().Length == 0)) ? "NULL" : "'" + Directory.Trim().Replace("'", "''") + "'") + "," +
						(((Delimiter == null) || (Delimiter.Length == 0)) ? "NULL" : "'"+Delimiter.Replace("'", "''")+"'") + "," +
						DateCol + "," + DateLen + "," + AccountCol + "," + AccountLen + "," + SplitLen + "," + SplitCol + "," +
						RoomLen + "," + RoomCol + "," + TermCol + "," + TermLen + "," + TipCol + "," + TipLen + "," +
						VatCol + "," + VatLen + "," + ExcLen + "," + ExcCol + "," + RecLen + "," + RecCol + "," + Port +
						")";
				} else {
					//UPDATE
					sql = "UPDATE SdPosSetup SET " +
						"VenueID=" + JalvaVel.SdlDB.SQLSetIdStr(VenueID) +
						",PosFileType=" + JalvaVel.SdlDB.SQLSetIdStr(FileTypeID) +
						",ProductID=" + JalvaVel.SdlDB.SQLSetIdStr(ProductID) +
						",Directory=" + (((Directory == null) || (Directory.Trim().Length == 0)) ? "NULL" : "'" + Directory.Trim().Replace("'", "''") + "'") +
						",Delimiter=" + (((Delimiter == null) || (Delimiter.Length == 0)) ? "NULL" : "'"+Delimiter.Replace("'", "''")+"'") +
						",DateCol=" + DateCol + ",DateLen=" + DateLen + ",AccountCol=" + AccountCol + ",AccountLen=" + AccountLen + 
						",SplitLen=" + SplitLen + ",SplitCol=" + SplitCol + ",RoomLen=" + RoomLen + ",RoomCol=" + RoomCol + 
						",TermCol=" + TermCol + ",TermLen=" + TermLen + ",TipCol=" + TipCol + ",TipLen=" + TipLen +
						",VatCol=" + VatCol + ",VatLen=" + VatLen + ",ExcLen=" + ExcLen + ",ExcCol=" + ExcCol + ",RecLen=" + RecLen + 
						",RecCol=" + RecCol + ",Port=" + Port + 
						" WHERE VenueID=" + VenueID;

				}
				// Both branches run through this one call; an update affects every row whose
				// VenueID matches.
				JalvaVel.SdlDB.DBServer.SetDataSet1(sql);
			} catch (Exception e) {
				// The exception is logged, then wrapped with its message and kept as the inner
				// exception.
				JalvaVel.SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.Sample);
				throw new Exception("Could not save info: " + e.Message, e);
			}
			// Reloads so the properties hold the stored values; LoadAll's result is ignored and
			// true is returned.
			this.LoadAll();
			return true;
		}

		public bool LoadAll() {
			if (!JalvaVel.SdlDB.Active) {
				return false;
			}
			// Set before the query, so with no matching row FileTypeID becomes 2 and every other
			// property keeps its previous value.
			FileTypeID = 2;
			try {
				String sql = "SELECT PosFileType,ProductID,Directory,Delimiter,DateCol,DateLen,AccountCol,AccountLen,SplitLen,"+
					"SplitCol,RoomLen,RoomCol,TermCol,TermLen,TipCol,TipLen,VatCol,VatLen,ExcLen,ExcCol,RecLen,RecCol,Port "+
					"FROM SdPosSetup WHERE VenueID=" + JalvaVel.SdlCache.ActiveVenueID;
				DataTable table = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(sql));
				// Only the first row is read if several match.
				if (table.Rows.Count > 0) {
					FileTypeID = JalvaVel.SdlDB.SQLGetId(table.Rows[0].ItemArray[0]);
					ProductID = JalvaVel.SdlDB.SQLGetId(table.Rows[0].ItemArray[1]);
					Directory = JalvaVel.SdlDB.SQLGetString(table.Rows[0].ItemArray[2]);
					Delimiter = JalvaVel.SdlDB.SQLGetString(table.Rows[0].ItemArray[3]);
					// Convert.ToInt32 throws on a database null, so a null in any of these columns
					// ends in the wrapped "Could not load info" exception rather than a zero.
					DateCol = Convert.ToInt32(table.Rows[0].ItemArray[4]);
					DateLen = Convert.ToInt32(table.Rows[0].ItemArray[5]);
					AccountCol = Convert.ToInt32(table.Rows[0].ItemArray[6]);
					AccountLen = Convert.ToInt32(table.Rows[0].ItemArray[7]);
					SplitLen = Convert.ToInt32(table.Rows[0].ItemArray[8]);
					SplitCol = Convert.ToInt32(table.Rows[0].ItemArray[9]);
					RoomLen = Convert.ToInt32(table.Rows[0].ItemArray[10]);
					RoomCol = Convert.ToInt32(table.Rows[0].ItemArray[11]);
					TermCol = Convert.ToInt32(table.Rows[0].ItemArray[12]);
					TermLen = Convert.ToInt32(table.Rows[0].ItemArray[13]);
					TipCol = Convert.ToInt32(table.Rows[0].ItemArray[14]);
					TipLen = Convert.ToInt32(table.Rows[0].ItemArray[15]);
					VatCol = Convert.ToInt32(table.Rows[0].ItemArray[16]);
					VatLen = Convert.ToInt32(table.Rows[0].ItemArray[17]);
					ExcLen = Convert.ToInt32(table.Rows[0].ItemArray[18]);
					ExcCol = Convert.ToInt32(table.Rows[0].ItemArray[19]);
					RecLen = Convert.ToInt32(table.Rows[0].ItemArray[20]);
					RecCol = Convert.ToInt32(table.Rows[0].ItemArray[21]);
					if (table.Rows[0].ItemArray[22] == System.DBNull.Value)
						Port = 1600;
					else
						Port = Convert.ToInt32(table.Rows[0].ItemArray[22]);
				}
			} catch (Exception e) {
				JalvaVel.SdlDB.WriteLog(e, JalvaVel.SdlDB.LogType.Sample);
				throw new Exception("Could not load info: " + e.Message, e);
			}
			return true;
		}
	} //class
} //namespace
