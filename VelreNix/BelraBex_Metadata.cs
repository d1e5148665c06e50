/*
 * Caches table and column metadata from SsTables and SsColumns, uses it to trim, truncate and
 * quote strings for SQL, and stores per-grid saved column views in GarletorViews,
 * GarletorViewColumns and SdLastUsedViews. Constructing Tables fills the static mTables array
 * once. TableColumns then finds a table in that array and reads its columns on first use, and the
 * length and string helpers build on TableColumns. Table reads its own SsTables row and columns
 * and saves, lists, deletes and remembers views, and most methods open and close a connection from
 * GarletorDB.newConnection. A Tables instance must exist before the static helpers run, since they
 * loop over mTables and a foreach over a null array throws.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections;
using BelraBex;
using JalvaVel;
using System.Text;
using GarletorUsers = BelraBex.SdlUsers;

namespace VelreNix{
	#region metadata

	/// <summary>
	/// Summary description for Tables.
	/// </summary>
	public class Tables
	{
        /// <summary>
        /// Matches the table by exact, case-sensitive name in the cached array and returns null
        /// when none matches. Columns are read on first request with empty grid and view names, so
        /// readColumns takes its plain SsColumns query. A table whose read returned no columns is
        /// read again on every call.
        /// </summary>
        public static Columns TableColumns(string tableName)
        {
            OleDbConnection conn = GarletorDB.newConnection();
            foreach (Table t in mTables)
            {
                if (t.mName == tableName)
                {
                    if (t.mColumns == null || t.mColumns.Count <= 0)
                        t.readColumns("", tableName, "", conn);
                    return t.mColumns;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the cleaned value for use as a command parameter value, not as literal SQL text.
        /// </summary>
        public static object SQLStringParm(string tableName, string columnName, string pString, bool mayNull)
        {
            return setStringPar(tableName, columnName, pString, mayNull);
        }
        /// <summary>
        /// Returns the cleaned value wrapped in single quotes, ready to splice into SQL text.
        /// </summary>
        public static string SQLString(string tableName, string columnName, string pString, bool mayNull)
        {
            return setString(true, tableName, columnName, pString, mayNull);
        }
        /// <summary>
        /// Trims, then truncates to the column's database length, then replaces apostrophes. With
        /// length 5, "  O'Brien  " becomes "O'Brien", is cut to "O'Bri" and is returned as
        /// "'O’Bri'". If the column is unknown, the length is 0, so any non-empty input becomes
        /// "''".
        /// </summary>
        private static string setString(bool addQuotes, string tableName, string columnName, string pString, bool mayNull)
        {
            int i = DBColumnLength(tableName, columnName);
            if (pString != null)
                pString = pString.Trim();
            if (pString == null)
            {
                // Null and blank input share one result: the SQL keyword NULL when the column
                // allows it, otherwise the literal '?'.
                return mayNull ? "NULL" : "'?'";
            }
            else if (pString.Length <= 0)
            {
                return mayNull ? "NULL" : "'?'";
            }
            string retStr;
            if (pString.Length > i)
            {
                retStr = pString.Substring(0, i).Trim();
            }
            else
            {
                retStr = pString.Trim();
            }
            // Swaps each straight quote for a typographic one so the value cannot end the SQL
            // literal early. The swap is one character for one, so the truncated length is kept.
            retStr = retStr.Replace("'", "’");
            if (addQuotes)
            {
                retStr = "'" + retStr + "'";
            }
            return retStr;

        }
        /// <summary>
        /// Same trimming, truncation and quote swap as setString, but blank input gives
        /// DBNull.Value or an empty string rather than NULL or '?', and no quotes are added.
        /// </summary>
        private static object setStringPar(string tableName, string columnName, string pString, bool mayNull)
        {
            int i  = DBColumnLength(tableName, columnName);
            if (pString != null)
                pString = pString.Trim();
            if (pString == null || pString.Length <= 0)
            {
                object ret;
                if (!mayNull)
                    ret = "";
                else
                    ret = DBNull.Value;
                return ret;
            }
            string retStr = pString.Length > i ? pString.Substring(0, i).Trim() : pString.Trim();
            retStr = retStr.Replace("'", "’");
            return retStr;
        }
        /// <summary>
        /// Returns 0 when the column name has no match. If the table is unknown, TableColumns
        /// returns null and the foreach throws.
        /// </summary>
        static public int DBColumnLength(string tableName, string columnName)
        {
            Columns columns = TableColumns(tableName);
			foreach(Column col in columns)
			{
                if (col.mName == columnName)
                    return col.mLength;
			}
            return 0;
		}
		/// <summary>
		/// Gives the width an input control should allow. String columns use their database length,
		/// decimal columns get 12, any other type gets 6, and an unknown column gets 0.
		/// </summary>
		static public int UIColumnLength(string tableName, string columnName)
		{
			Columns columns = TableColumns(tableName);
			foreach(Column col in columns)
			{
				if(col.mName == columnName)
				{
					if(col.getCodeDataType() == typeof(String))
					{
						// If length is determined by DB, then we simply return the length
						return(col.mLength);
					}	
					else
					{
						if(col.getCodeDataType() == typeof(decimal)) return(12);
						return(6);
					}
				}
			}
			return(0);
		}
        /// <summary>
        /// Matches the column name exactly; an unknown table makes the loop throw, as in
        /// DBColumnLength.
        /// </summary>
        public static bool ColumnExist(string tableName, string columnName)
        {
            Columns columns = TableColumns(tableName);
            foreach (Column col in columns)
            {
                if (col.mName == columnName)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// The cache is static, so only the first instance does the load; later instances reuse
        /// mTables.
        /// </summary>
        public Tables()
		{
			if(mTables == null) loadAll();
		}
		/// <summary>
		/// Counts SsTables rows first to size the array, then fills in names, then reads each
		/// table's own row.
		/// </summary>
		private bool loadAll()
		{
            int tableCount = 0;
            string sql;
            OleDbCommand cmd;
            OleDbDataReader dr;
            OleDbConnection conn = GarletorDB.newConnection();
            if (!GarletorDB.Active)
                return false;
			// This check comes after the Active check, so an inactive database returns false even
			// when the cache is already filled.
			if(mTables != null)return(true);
            tableCount = GarletorDB.countRows("SsTables", "");
            if (tableCount > 0)
            {
                mTables = new Table[tableCount];
                sql = "SELECT Name FROM SsTables";
                cmd = new OleDbCommand(sql, conn);
                conn.Open();
                dr = cmd.ExecuteReader();
                int i = 0;
                while (dr.Read())
                {
                    // Guards against more rows arriving than were counted, which would overrun the
                    // array.
                    if (i >= tableCount)
                    {
                        break;
                    }
                    mTables[i] = new Table();
                    (mTables[i]).mName = dr.GetString(0);
                    ++i;
                }

                // The connection must be closed here because readOnlyTable calls Open on it, and
                // opening an already open OleDbConnection throws.
                conn.Close();
                for (i = 0; i < tableCount; ++i)
                {
                    mTables[i].readOnlyTable(mTables[i].mName, conn);
                }
            }
            // When no tables are counted, mTables stays null, so the next Tables constructor tries
            // the load again.
            return tableCount > 0;
		}
		/// <summary>
		/// Shared cache of every table in SsTables, in reader order; the static helpers all search
		/// it.
		/// </summary>
		public static VelreNix.Table[] mTables = null;
	}
	/// <summary>
	/// Corresponds to a table in the database
	/// </summary>
	public class Table
	{
		/// <summary>
		/// Key from SsTables, set by readOnlyTable; readColumns filters columns by it, so it must
		/// be read first.
		/// </summary>
		public int mTableID;
		public string mName;
		public string mDisplayName;
		public Columns mColumns;
		/// <summary>
		/// Set to -1 by readOnlyTable when SsTables holds null.
		/// </summary>
		public int mSequenceID;
		public string Name{get{return(mName);}set{mName = value;}}
		public Table()
		{
			// Starts empty so that TableColumns sees Count 0 and triggers the lazy column read.
			mColumns = new Columns();
		}
		/// <summary>
		/// Returns the list index, not the display order, of the first column whose mColOrder
		/// equals displayOrder, and throws when none matches.
		/// </summary>
		public int getDisplayCol(int displayOrder)
		{
			for(int i = 0; i < mColumns.Count; ++i)
			{
				if((mColumns[i]).mColOrder == displayOrder)
					return(i);
			}
			throw new System.Exception("Invalid Column display order");
		}
        /// <summary>
        /// Inserts the view header, reads back its ViewID by name, table and grid, then inserts one
        /// GarletorViewColumns row per column in mColumns. Stops at the first column insert that
        /// affects no row, leaving earlier rows in place.
        /// </summary>
        public bool saveViewNew(string ViewName, String gridName)
        {
            bool status = false;
            int viewID = 0;
            string sql;
            OleDbCommand dbcmd;
            int id;
            OleDbConnection conn = GarletorDB.newConnection();
            conn.Open();
            // OleDb binds ? placeholders by position, so the order of the Parameters.Add calls
            // must match the column list; the parameter names are not used for binding.
            sql = "INSERT INTO " +
            "GarletorViews (Name, TableName, GridName) " +
            " VALUES (?,?,?)";
            dbcmd = new OleDbCommand(sql, conn);
            dbcmd.Parameters.Add("Name", OleDbType.VarChar).Value = ViewName;
            dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
            dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
            status = dbcmd.ExecuteNonQuery() > 0;

            if (status)
            {
                sql = "SELECT ViewID FROM GarletorViews WHERE [Name] = ?"
                + " AND TableName = ? AND GridName = ?";
                dbcmd = new OleDbCommand(sql, conn);
                dbcmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = ViewName;
                dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
                dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
                OleDbDataReader dr = dbcmd.ExecuteReader();
                if (dr.Read())
                {
                    viewID = (dr.IsDBNull(0) ? 0 : GarletorDB.SQLGetId(dr, 0));
                    status = true;
                }
                dr.Close();
            }
            conn.Close();

            if (status)
            {
                foreach (Column col in this.mColumns)
                {
                    // A negative sequence value skips this column without ending the save.
                    if ((id = GarletorSequence.getNextValue(conn, "GarletorViewColumns")) < 0)
                        continue;
                    conn.Open();
                    sql = "INSERT INTO " +
                    "GarletorViewColumns (ViewID, ColumnName, DisplayName, DisplayLength, "
                    + "ColOrder, TrueValue, FalseValue) " +
                    " VALUES (?,?,?,?,?,?,?)";

                    dbcmd = new OleDbCommand(sql, conn);
                    dbcmd.Parameters.Add("ViewID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(viewID);
                    dbcmd.Parameters.Add("ColumnName", OleDbType.VarChar).Value = col.mName;
                    dbcmd.Parameters.Add("DisplayName", OleDbType.VarChar).Value = col.mDisplayName;
                    dbcmd.Parameters.Add("DisplayLength", OleDbType.Integer).Value = col.mDisplayLength;
                    dbcmd.Parameters.Add("ColOrder", OleDbType.Integer).Value = col.mColOrder;
                    dbcmd.Parameters.Add("TrueValue", OleDbType.VarChar).Value = col.mTrueValue;
                    dbcmd.Parameters.Add("FalseValue", OleDbType.VarChar).Value = col.mFalseValue;
                    status = dbcmd.ExecuteNonQuery() > 0;
                    conn.Close();
                    if (!status)
                        break;
                }
            }
            return(status);
		}
        /// <summary>
        /// Static lookup for the active user. SdLastUsedViews gives a ViewID, and that ID is then
        /// turned into a view name through GarletorViews. Returns "" when no last view is stored or
        /// its name is null.
        /// </summary>
        public static string getLastView(String gridName, string tableName)
        {
            ArrayList viewNames = new ArrayList();
            string sql;
            OleDbConnection conn = GarletorDB.newConnection();
            int userId = GarletorUsers.ActiveUser.UserID;
            // -1 marks "no row found" and stops the second query.
            int luViewID = -1;
            string versionName = "";

            conn.Open();
            sql = "SELECT ViewID FROM SdLastUsedViews WHERE UserID = ? "
                + "AND TableName = ? AND GridName = ?";
            OleDbCommand dbcmd = new OleDbCommand(sql, conn);
            dbcmd.Parameters.Add("UserID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(userId);
            dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = tableName;
            dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
            OleDbDataReader dr = dbcmd.ExecuteReader();
            if (dr.Read())
            {
                luViewID = (dr.IsDBNull(0) ? -1 : GarletorDB.SQLGetId(dr, 0));
            }
            dr.Close();
            conn.Close();
            if (luViewID != -1)
            {
                conn.Open();
                sql = "SELECT [Name] FROM GarletorViews WHERE ViewID = ?";
                dbcmd = new OleDbCommand(sql, conn);
                dbcmd.Parameters.Add("ViewID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(luViewID);
                dr = dbcmd.ExecuteReader();
                if (dr.Read())
                {
                    versionName = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                }
                dr.Close();
                conn.Close();
            }
            return (versionName);
        }
        /// <summary>
        /// Upserts the active user's last-used view for this table and grid: it inserts a row under
        /// a new sequence ID when none exists and otherwise updates the ViewID. The view ID is
        /// found by name alone, taking the first match.
        /// </summary>
        public void saveLastView(String viewName, String gridName)
        {
            ArrayList viewNames = new ArrayList();
            string sql;
            OleDbConnection conn = GarletorDB.newConnection();
            int userId = GarletorUsers.ActiveUser.UserID;
            int luViewID = -1;
            int viewID = -1;

            conn.Open();
            sql = "SELECT LastUsedViewID FROM SdLastUsedViews WHERE UserID = ? "
                + "AND TableName = ? AND GridName = ?";
            OleDbCommand dbcmd = new OleDbCommand(sql, conn);
            dbcmd.Parameters.Add("UserID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(userId);
            dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
            dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
            OleDbDataReader dr = dbcmd.ExecuteReader();
            if (dr.Read())
            {
                luViewID = (dr.IsDBNull(0) ? -1 : GarletorDB.SQLGetId(dr, 0));
            }
            dr.Close();
            conn.Close();
            conn.Open();
            sql = "SELECT ViewID FROM GarletorViews WHERE [Name] = ?";
            dbcmd = new OleDbCommand(sql, conn);
            dbcmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = viewName;
            dr = dbcmd.ExecuteReader();
            if (dr.Read())
            {
                viewID = (dr.IsDBNull(0) ? -1 : GarletorDB.SQLGetId(dr, 0));
            }
            dr.Close();
            conn.Close();
            if (luViewID == -1)
            {
                conn.Open();
                int luID;
                // A negative sequence value means no row is inserted, and nothing tells the
                // caller.
                if ((luID = GarletorSequence.getNextValue(conn, "SdLastUsedViews")) >= 0)
                {
                    sql = "INSERT INTO " +
                    "SdLastUsedViews (LastUsedViewID, UserID, TableName, GridName, ViewID) " +
                    " VALUES (?,?,?,?,?)";

                    dbcmd = new OleDbCommand(sql, conn);
                    dbcmd.Parameters.Add("LastUsedViewID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(luID);
                    dbcmd.Parameters.Add("UserID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(userId);
                    dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
                    dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
                    dbcmd.Parameters.Add("ViewID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(viewID);
                    dbcmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            else
            {
                conn.Open();
                sql = "UPDATE SdLastUsedViews SET ViewID = ? " +
                "WHERE LastUsedViewID = " + luViewID.ToString();
                dbcmd = new OleDbCommand(sql, conn);
                dbcmd.Parameters.Add("ViewID", OleDbType.Integer).Value = GarletorDB.SQLSetIdParm(viewID);
                dbcmd.ExecuteNonQuery();
                conn.Close();
            }
        }
        /// <summary>
        /// Appends to the caller's list without clearing it, turning null names into "". Returns
        /// true only if at least one view exists for this table and grid.
        /// </summary>
        public bool readViews(ArrayList viewNames, String gridName)
        {
            bool status = false;
            string sql;
            OleDbConnection conn = GarletorDB.newConnection();
            conn.Open();
            sql = "SELECT [Name] FROM GarletorViews WHERE TableName = ? AND GridName = ?";
            OleDbCommand dbcmd = new OleDbCommand(sql, conn);
            dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
            dbcmd.Parameters.Add("GridName", OleDbType.VarChar).Value = gridName;
            OleDbDataReader dr = dbcmd.ExecuteReader();
            while (dr.Read())
            {
                viewNames.Add(dr.IsDBNull(0) ? "" : dr.GetString(0));
                status = true;
            }
            dr.Close();
            conn.Close();
            return (status);
        }
		/// <summary>
		/// Writes display settings back to existing GarletorViewColumns rows, finding each row only
		/// by the column's mViewColumnID. Those IDs come from a readColumns call that named a view.
		/// Stops at the first update that matches no row, and returns false when mColumns is empty.
		/// </summary>
		public bool saveView(string viewName)
		{
			bool status = false;
			string sql;
			OleDbCommand dbcmd;
			OleDbConnection conn = GarletorDB.newConnection();
			conn.Open();
			foreach(Column col in mColumns)
			{
				sql = "UPDATE GarletorViewColumns " +
					"SET DisplayName = ?, DisplayLength= ?, ColOrder = ?, TrueValue = ?, FalseValue = ?  WHERE  ViewColumnID = " +
					col.mViewColumnID;

				dbcmd = new OleDbCommand(sql, conn);						
				dbcmd.Parameters.Add("DisplayName", OleDbType.VarChar).Value = col.mDisplayName;
				dbcmd.Parameters.Add("DisplayLength", OleDbType.Integer).Value = col.mDisplayLength;
				dbcmd.Parameters.Add("ColOrder", OleDbType.Integer).Value = col.mColOrder;
				dbcmd.Parameters.Add("TrueValue", OleDbType.VarChar).Value = col.mTrueValue;
				dbcmd.Parameters.Add("FalseValue", OleDbType.VarChar).Value = col.mFalseValue;
				status = dbcmd.ExecuteNonQuery() > 0;
				if(!status)
					break;
			}
			conn.Close();
			return(status);
		}
		/// <summary>
		/// Looks up the view by name and table, then deletes its column rows and last-used
		/// references before the view row itself, so no child rows are left pointing at a removed
		/// view. The returned status reflects only the final delete.
		/// </summary>
		public bool deleteView(string viewName)
		{
			bool status = false;
			string sql;
			OleDbCommand dbcmd;
			int viewID = 0;
			OleDbConnection conn = GarletorDB.newConnection();
			conn.Open();
			sql = "SELECT ViewID FROM GarletorViews WHERE [Name] = ?"
				+ " AND TableName = ?";
			dbcmd = new OleDbCommand(sql, conn);
			dbcmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = viewName;
			dbcmd.Parameters.Add("TableName", OleDbType.VarChar).Value = this.mName;
			OleDbDataReader dr = dbcmd.ExecuteReader();
			if(dr.Read())
			{
				viewID = (dr.IsDBNull(0) ? 0 : GarletorDB.SQLGetId(dr, 0));
				status = true;
			}
			dr.Close();

			sql = "DELETE FROM GarletorViewColumns WHERE ViewID = " + viewID.ToString();

			dbcmd = new OleDbCommand(sql, conn);						
			status = dbcmd.ExecuteNonQuery() > 0;

			sql = "DELETE FROM SdLastUsedViews WHERE ViewID = " + viewID.ToString();
			dbcmd = new OleDbCommand(sql, conn);						
			status = dbcmd.ExecuteNonQuery() > 0;

			sql = "DELETE FROM GarletorViews WHERE ViewID = " + viewID.ToString();
			dbcmd = new OleDbCommand(sql, conn);						
			status = dbcmd.ExecuteNonQuery() > 0;

			conn.Close();
			return(status);
		}

		/// <summary>
		/// Rebuilds mColumns from scratch. With a view name, it joins SsColumns to that view's
		/// column rows by column name, so only columns in the view come back. Without one, it reads
		/// display settings from SsColumns itself. On any exception it shows a message box and
		/// returns false, and mColumns may then be partly filled.
		/// </summary>
		public bool readColumns(String GridName, String TableName, String ViewName, OleDbConnection removeMe)
		{
			OleDbConnection conn = GarletorDB.newConnection();
			mColumns.Clear();
			try{
				conn.Open();
				Column col;
				String sql;
				OleDbCommand dbcmd;	

				if(ViewName != "")
				{
					sql = "SELECT s.ColumnID, s.Name, s.DataType, s.KeyType, s.Length, s.LookupTable, " +
						" s.LookupCol, s.LookupDisplayField, s.LookupFilterField, " + 
						" vc.DisplayName, vc.ViewColumnID, vc.DisplayLength, vc.ColOrder, vc.Flags, " + 
						" vc.TrueValue, vc.FalseValue " +
						" FROM SsColumns s, SsTables t, GarletorViewColumns vc, GarletorViews v " + 
						" WHERE s.TableID = ? AND s.TableID = t.TableID AND t.Name = v.TableName AND v.[Name] = ? " +
						"AND v.GridName = ? AND vc.ViewID = v.ViewID " +
						" AND vc.ColumnName = s.Name " +
						" ORDER BY s.ColumnID ";
					dbcmd = new OleDbCommand(sql, conn);
					// The table ID is bound as text rather than as an integer.
					dbcmd.Parameters.Add("s.TableID", OleDbType.VarChar).Value = this.mTableID.ToString();
					dbcmd.Parameters.Add("v.[Name]", OleDbType.VarChar).Value = ViewName;
					dbcmd.Parameters.Add("v.GridName", OleDbType.VarChar).Value = GridName;
				}	
				else
				{
					// ColumnID is selected twice so that ordinal 10, the view column ID in the
					// view query, holds the column's own ID here, and both queries share one
					// reader layout.
					sql = "SELECT ColumnID, Name, DataType, KeyType, Length, LookupTable, " +
						" LookupCol, LookupDisplayField, LookupFilterField, " + 
						" DisplayName, ColumnID, DisplayLength, ColOrder, Flags, " +
						" TrueValue, FalseValue " +
						" FROM SsColumns " + 
						" WHERE TableID = " + this.mTableID.ToString() +
						" ORDER BY ColumnID ";
					dbcmd = new OleDbCommand(sql, conn);
				}

				OleDbDataReader dr = dbcmd.ExecuteReader();
				while(dr.Read())
				{
					col = new Column();
					col.mColumnID = GarletorDB.SQLGetId(dr, 0);
					col.mName = dr.GetString(1);
					col.mDataType = dr.GetString(2);
					// The integer key type is cast straight to the KeyType enum.
					col.mKeyType = (KeyType)dr.GetInt32(3);
					col.mLength = dr.GetInt32(4);
			
					// Lookup fields are read only when a lookup table is set; ordinal 6 is then
					// read with no null check.
					if(!dr.IsDBNull(5))
					{
						col.mLookupTable = dr.GetString(5);
						col.mLookupID = dr.GetString(6);
						if(!dr.IsDBNull(7)) col.mLookupDisplayField = dr.GetString(7);
						if(!dr.IsDBNull(8)) col.mLookupFilterField = dr.GetString(8);
					}

					// Display name, display length and order are read without null checks, so a
					// null in any of them throws and ends in the catch path.
					col.mDisplayName = dr.GetString(9);		
					col.mViewColumnID = GarletorDB.SQLGetId(dr, 10);
					col.mDisplayLength = dr.GetInt32(11);
					col.mColOrder = dr.GetInt32(12);
					if(!dr.IsDBNull(13)) col.mFlags = dr.GetInt32(13);
					if(!dr.IsDBNull(14)) col.mTrueValue = dr.GetString(14);
					if(!dr.IsDBNull(15)) col.mFalseValue = dr.GetString(15);
					mColumns.Add(col);
				}

				conn.Close();
				return(true);
			}
			catch
			{
				MessageBox.Show("Error reading Metadata columns for Table:"
					+ TableName + " View:" + ViewName);
				conn.Close();
				return(false);
			}
		}
		/// <summary>
		/// Writes every column's DisplayLength back to SsColumns by ColumnID, reusing one command
		/// and changing only its parameter values per row. Returns true unless an update throws,
		/// and the exception is then wrapped. Updates already run are not undone.
		/// </summary>
		public bool save()
		{
			OleDbConnection conn = GarletorDB.newConnection();			
			try
			{
				conn.Open();
				OleDbCommand upCmd = new OleDbCommand("Update SsColumns set DisplayLength = ? WHERE ColumnID = ? ", conn);
				// Width is added before colid to match the order of the ? placeholders.
				OleDbParameter width = upCmd.Parameters.Add("width", OleDbType.Integer);
				OleDbParameter colid = upCmd.Parameters.Add("colid", OleDbType.Integer);

				for(int i=0; i < this.mColumns.Count; i++)
				{
					width.Value = this.mColumns[i].mDisplayLength;
					colid.Value = this.mColumns[i].mColumnID;
					upCmd.ExecuteNonQuery();
				}
			}
			catch(Exception ex)
			{
				throw new Exception("Error updating column widths", ex);
			}
			finally
			{
				conn.Close();
			}
			return(true);
		}

		/// <summary>
		/// Opens the passed connection, so it must be closed on entry, and closes it before
		/// returning in both branches. DisplayName falls back to the table name when null.
		/// </summary>
		public bool readOnlyTable(string TableName, OleDbConnection conn)
		{	 
			conn.Open();	

			OleDbCommand dbcmd = new OleDbCommand("SELECT TableID, DisplayName, SequenceID FROM SsTables WHERE Name = ?", conn);
			dbcmd.Parameters.Add("Name", OleDbType.VarChar).Value = TableName;
			OleDbDataReader dr = dbcmd.ExecuteReader();	

			if(dr.Read())
			{
                this.mTableID = GarletorDB.SQLGetId(dr, 0);
				this.mDisplayName = dr.IsDBNull(1) ? TableName : dr.GetString(1);
                this.mSequenceID = dr.IsDBNull(2) ? -1 : GarletorDB.SQLGetId(dr, 2);
                this.mName = TableName;
				conn.Close();
				return(true);
			}
			else
			{
				conn.Close();
				return(false);
			}
		}

		/// <summary>
		/// Returns the ID as a string, or "" when no table has that name; the connection rules are
		/// the same as readOnlyTable.
		/// </summary>
		public static string getTableID(string TableName, OleDbConnection conn)
		{	 
			int TableId = -1;
			conn.Open();	
			
			OleDbCommand dbcmd = new OleDbCommand("SELECT TableID FROM SsTables WHERE Name = ?", conn);
			dbcmd.Parameters.Add("Name", OleDbType.VarChar).Value = TableName;
			OleDbDataReader dr = dbcmd.ExecuteReader();	

			if(dr.Read())
			{
                TableId = GarletorDB.SQLGetId(dr, 0);
                conn.Close();
				return(TableId.ToString());
			}
			else
			{
				conn.Close();
				return("");
			}
		}

		/// <summary>
		/// The order matters: readOnlyTable sets mTableID, which readColumns filters on.
		/// </summary>
		public bool readTableAndColumns(string GridName, string TableName, string ViewName, OleDbConnection conn)
		{
			if(!readOnlyTable(TableName, conn)) return(false);
			if(!readColumns(GridName, TableName, ViewName, conn)) return(false);
			return(true);
		}
	}
	#endregion
}
