/*
 * Stores and maintains saved searches through OLE DB: a search is one SdSearches record holding a
 * name, a search string and a table name, and its criteria are SdSearchRows records linked to it
 * by SearchID. Each public static method opens its own connection from
 * JalvaVel.GarletorDB.newConnection, runs its statements and closes it, so calls share no
 * connection state. New ids for both tables come from GarletorSequence.getNextValue on the open
 * connection before each insert. search_Update reads the current rows through loadSearchRows and
 * then reconciles them with a new list by position. The search and searchRow classes are the plain
 * records that the loaders fill.
 */
namespace BelraBex
{
    #region USINGS
    using System;
    using System.Text;
    using System.Collections;
    using System.Data.OleDb;
    #endregion


	/// <summary>
	/// GarletorSearches contains all of the methods to interact with the database regarding the saving and deleting of searches
	/// </summary>
    #region CLASS DECLARATION
    public class GarletorSearches
    {
    #endregion CLASS DECLARATION
		#region CONSTRUCTOR
		/// <summary>
		/// The constructor for the GarletorSearches
		/// </summary>
        #region METHOD CONSTRUCTOR
        public GarletorSearches()
        {
            
        }
        #endregion METHOD CONSTRUCTOR
        #endregion CONSTRUCTOR
		#region APP METHODS
		/// <summary>
		/// call to insert a new search into the database
		/// </summary>
		/// <param name="name">the name of the search</param>
		/// <param name="sql">the sql </param>
		/// <param name="tableName">the name of the table the search applies to</param>
		/// <returns>the id of the new search</returns>
        #region METHOD insertSearch
        public static int insertSearch(string name, string sql, string tableName)
        {
            int id;
            string sqlCode;
            OleDbCommand cmd;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();
            conn.Open();

            // getNextValue is called on the connection opened above. A negative result means no id
            // was obtained, so the insert is skipped and that negative value is returned to the
            // caller unchanged.
            if ((id = GarletorSequence.getNextValue(conn, "SdSearches")) >= 0)
            {
                sqlCode = "INSERT INTO SdSearches (SearchID, [Name], SearchString, TableName) " +
                    " VALUES (?,?,?,?)";

                cmd = new OleDbCommand(sqlCode, conn);
                // OLE DB binds ? placeholders by position, not by name, so these Add calls must
                // stay in the same order as the column list.
                cmd.Parameters.Add("SearchID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(id);
                cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;
                cmd.Parameters.Add("SearchString", OleDbType.VarChar).Value = sql;
                cmd.Parameters.Add("TableName", OleDbType.VarChar).Value = tableName;

                cmd.ExecuteNonQuery();
            }

            conn.Close();

            return id;
        }
        #endregion METHOD insertSearch
		/// <summary>
		/// call to delete saved search
		/// </summary>
		/// <param name="searchID">the id of the search to delete</param>
		/// <returns>true delete was succesful</returns>
        #region METHOD search_Delete
        public static bool search_Delete(int searchID)
        {
            bool deleted = false;
            string sqlCode;
            OleDbCommand cmd;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();
            conn.Open();

            // Criteria rows are removed before the search record, so no SdSearchRows entries are
            // left referring to a SearchID that no longer exists.
            sqlCode = "DELETE FROM SdSearchRows WHERE SearchID = " + searchID;

            cmd = new OleDbCommand(sqlCode, conn);

            deleted = (cmd.ExecuteNonQuery() > 0);

            conn.Close();
            conn.Open();

            sqlCode = "DELETE FROM SdSearches WHERE SearchID = " + searchID;

            cmd = new OleDbCommand(sqlCode, conn);

            // deleted is overwritten here, so the return value reports only whether an SdSearches
            // record was removed. A search with no criteria rows still returns true if its record
            // existed.
            deleted = (cmd.ExecuteNonQuery() > 0);

            conn.Close();

            return deleted;
        }
        #endregion METHOD search_Delete
		/// <summary>
		/// called to update an existing search
		/// </summary>
		/// <param name="newRows">the new set of rows for the search</param>
		/// <param name="searchID">search you would like to update</param>
		/// <returns>true search successfully updated</returns>
        #region METHOD search_Update
        public static bool search_Update(System.Collections.ArrayList newRows,
            int searchID)
        {
            bool updated = false;

            string sqlCode;
            OleDbCommand cmd;

            int id;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

            ArrayList oldSearchRows = new ArrayList();

            // Reads the current rows of the search through loadSearchRows, which uses its own
            // connection. conn is opened and closed around each statement below.
            loadSearchRows(oldSearchRows, searchID);

            int i = 0;

            // Rows are paired by list position. Example: with 3 old and 5 new rows, the 3 old
            // records are updated in place from new rows 0 to 2, then new rows 3 and 4 are
            // inserted. With 4 old and 1 new row, the first old record is updated and the other 3
            // are deleted. Equal counts only update.
            if (newRows.Count >= oldSearchRows.Count)
            {
                foreach (searchRow sr in oldSearchRows)
                {
                    conn.Open();
                    sqlCode = "UPDATE SdSearchRows SET Field = ?, Comparison = ?, ValueText = ?, ValueDate = ? " +
                        "WHERE SearchRowID = " + sr.mID;

                    cmd = new OleDbCommand(sqlCode, conn);

                    cmd.Parameters.Add("Field", OleDbType.VarChar).Value = ((searchRow)newRows[i]).field;
                    cmd.Parameters.Add("Comparison", OleDbType.Integer).Value = ((searchRow)newRows[i]).comp;
                    cmd.Parameters.Add("ValueText", OleDbType.VarChar).Value = ((searchRow)newRows[i]).valText;
                    cmd.Parameters.Add("ValueDate", OleDbType.Date).Value = ((searchRow)newRows[i]).dateTime;

                    // updated is reassigned by every statement, so the method returns the outcome
                    // of the last statement run. It returns false when both lists are empty.
                    updated = (cmd.ExecuteNonQuery() > 0);

                    conn.Close();

                    i++;
                }

                // i carries on from the update loop, so only the new rows beyond the old count are
                // inserted. Each gets a fresh SdSearchRows id from the sequence, and a negative id
                // skips that row.
                for (; i < newRows.Count; i++)
                {
                    conn.Open();

                    if ((id = GarletorSequence.getNextValue(conn, "SdSearchRows")) >= 0)
                    {
                        sqlCode = "INSERT INTO SdSearchRows (SearchRowID, Field, SearchID, Comparison, ValueText, ValueDate) " +
                            " VALUES (?,?,?,?,?,?)";

                        cmd = new OleDbCommand(sqlCode, conn);

                        cmd.Parameters.Add("SearchRowID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(id);
                        cmd.Parameters.Add("Field", OleDbType.VarChar).Value = ((searchRow)newRows[i]).field;
                        // The inserted row is linked to the searchID passed to this method, not to
                        // the searchID stored in the searchRow object.
                        cmd.Parameters.Add("SearchID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(searchID);
                        cmd.Parameters.Add("Comparison", OleDbType.Integer).Value = ((searchRow)newRows[i]).comp;
                        cmd.Parameters.Add("ValueText", OleDbType.VarChar).Value = ((searchRow)newRows[i]).valText;
                        cmd.Parameters.Add("ValueDate", OleDbType.Date).Value = ((searchRow)newRows[i]).dateTime;

                        updated = (cmd.ExecuteNonQuery() > 0);
                    }

                    conn.Close();
                }
            }
            else
            {
                // Here newRows is shorter, so i advances together with j and indexes both lists at
                // the same position.
                for (int j = 0; j < newRows.Count; j++)
                {
                    conn.Open();

                    sqlCode = "UPDATE SdSearchRows SET Field = ?, Comparison = ?, ValueText = ?, ValueDate = ? " +
                        "WHERE SearchRowID = " + ((searchRow)oldSearchRows[i]).mID;

                    cmd = new OleDbCommand(sqlCode, conn);

                    cmd.Parameters.Add("Field", OleDbType.VarChar).Value = ((searchRow)newRows[i]).field;
                    cmd.Parameters.Add("Comparison", OleDbType.Integer).Value = ((searchRow)newRows[i]).comp;
                    cmd.Parameters.Add("ValueText", OleDbType.VarChar).Value = ((searchRow)newRows[i]).valText;
                    cmd.Parameters.Add("ValueDate", OleDbType.Date).Value = ((searchRow)newRows[i]).dateTime;

                    updated = (cmd.ExecuteNonQuery() > 0);

                    conn.Close();

                    i++;
                }

                // Deletes the old records that have no counterpart in newRows, starting where the
                // update loop stopped.
                for (; i < oldSearchRows.Count; i++)
                {
                    conn.Open();

                    sqlCode = "DELETE FROM SdSearchRows WHERE SearchRowID = " + ((searchRow)oldSearchRows[i]).mID;

                    cmd = new OleDbCommand(sqlCode, conn);

                    updated = (cmd.ExecuteNonQuery() > 0);

                    conn.Close();
                }
            }

            return updated;
        }
        #endregion METHOD search_Update
		/// <summary>
		/// called to renname a search
		/// </summary>
		/// <param name="searchID">search to rename</param>
		/// <param name="name"> new name</param>
		/// <returns>true successfully renamed</returns>
        #region METHOD search_Rename
        public static bool search_Rename(int searchID, string name)
        {
            bool renamed = false;
            string sqlCode;
            OleDbCommand cmd;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

            conn.Open();

            // Only the [Name] column is changed. The method returns false when no SdSearches
            // record has this id.
            sqlCode = "UPDATE SdSearches SET [Name] = ? WHERE SearchID = " + searchID;

            cmd = new OleDbCommand(sqlCode, conn);

            cmd.Parameters.Add("[Name]", OleDbType.VarChar).Value = name;

            renamed = (cmd.ExecuteNonQuery() > 0);

            conn.Close();

            return renamed;
        }
        #endregion
		/// <summary>
		/// loads the saved searches for a table
		/// </summary>
		/// <param name="searches">receives the searches found</param>
		/// <param name="tableName">the name of the table the searches apply to</param>
		/// <returns>true at least one search was loaded</returns>
        #region METHOD loadSearches
        public static bool loadSearches(ArrayList searches, string tableName)
        {
            bool succeeded = false;

            search newSearch;

            string sqlCommand;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

            // The caller's list is cleared first, so it holds only this table's searches, or
            // nothing when the query finds none.
            searches.Clear();

            // Only the name and id are read, in SearchID order. The stored search string is not
            // loaded into the search objects.
            sqlCommand = "SELECT [Name], SearchID FROM SdSearches WHERE [TableName] = ? ORDER BY SearchID";

            conn.Open();

            OleDbCommand cmd = new OleDbCommand(sqlCommand, conn);

            // A null tableName is sent as an empty string, so it matches only records whose
            // TableName is empty.
            cmd.Parameters.Add("TableName", OleDbType.VarChar).Value = tableName ?? String.Empty;

            OleDbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                newSearch = new search();

                newSearch.mName = (reader.IsDBNull(0) ? String.Empty : 
                    reader.GetString(0));
                // A null id is reported as -1.
                newSearch.mID = (reader.IsDBNull(1) ? -1 : 
                    JalvaVel.GarletorDB.SQLGetId(reader, 1));
                
                searches.Add(newSearch);

                succeeded = true;
            }

            reader.Close();

            conn.Close();

            return succeeded;
        }
        #endregion METHOD loadSearches
        #region METHOD loadSearchRows
        /// <summary>
        /// Fills searchRows with the criteria of one search and returns true when at least one row
        /// was found. The list is cleared first. The query has no ORDER BY, so the row order is
        /// whatever the database returns, and search_Update pairs rows by that order.
        /// </summary>
        public static bool loadSearchRows(ArrayList searchRows, int searchID)
        {
            bool succeeded = false;

            searchRow newSearchRow;

            string sqlCommand;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

            searchRows.Clear();

            sqlCommand = "SELECT [SearchRowID], Field, SearchID, Comparison, ValueText, ValueDate " +
                "FROM SdSearchRows WHERE SearchID = " + searchID;

            conn.Open();

            OleDbCommand cmd = new OleDbCommand(sqlCommand, conn);

            OleDbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                newSearchRow = new searchRow();

                // Null columns get defaults instead of raising an error: -1 for ids, empty strings
                // for text, 0 for the comparison and the current time for a missing date.
                newSearchRow.mID = (reader.IsDBNull(0) ? -1 : 
                    JalvaVel.GarletorDB.SQLGetId(reader, 0));
                newSearchRow.field = (reader.IsDBNull(1) ? String.Empty :
                    reader.GetString(1));
                newSearchRow.searchID = (reader.IsDBNull(2) ? -1 :
                    JalvaVel.GarletorDB.SQLGetId(reader, 2));
                newSearchRow.comp = (reader.IsDBNull(3) ? 0 : 
                    reader.GetInt32(3));
                newSearchRow.valText = (reader.IsDBNull(4) ? String.Empty :
                    reader.GetString(4));
                newSearchRow.dateTime = (reader.IsDBNull(5) ? DateTime.Now :
                    reader.GetDateTime(5));

                searchRows.Add(newSearchRow);

                succeeded = true;
            }

            reader.Close();

            conn.Close();

            return succeeded;
        }
        #endregion METHOD loadSearchRows
        #region METHOD insertSearchRow
        /// <summary>
        /// Adds one criteria row to a search, using an id taken from the SdSearchRows sequence. It
        /// returns true when a record was written and false when the sequence yields a negative
        /// value.
        /// </summary>
        public static bool insertSearchRow(string field, int comp, string valText,
            DateTime dateTime, int searchID)
        {
            bool inserted = false;
            int id;
            string sqlCode;
            OleDbCommand cmd;

            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

			conn.Open();

			if ((id = GarletorSequence.getNextValue(conn, "SdSearchRows")) >= 0)
			{
                sqlCode = "INSERT INTO SdSearchRows (SearchRowID, Field, SearchID, Comparison, ValueText, ValueDate) " +
                    " VALUES (?,?,?,?,?,?)";

                cmd = new OleDbCommand(sqlCode, conn);

				cmd.Parameters.Add("SearchRowID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(id);
                cmd.Parameters.Add("Field", OleDbType.VarChar).Value = field;
                cmd.Parameters.Add("SearchID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(searchID);
                cmd.Parameters.Add("Comparison", OleDbType.Integer).Value = comp;
                cmd.Parameters.Add("ValueText", OleDbType.VarChar).Value = valText;
                cmd.Parameters.Add("ValueDate", OleDbType.Date).Value = dateTime;

                inserted = (cmd.ExecuteNonQuery() > 0);
            }

			conn.Close();

            return inserted;
        }
        #endregion METHOD insertSearchRow
        #endregion APP METHODS

        /// <summary>
        /// Holds one saved search as read by loadSearches: its name and SearchID, with -1 when the
        /// id is null.
        /// </summary>
        public class search
        {
            public string mName;
            public int mID;
        }
        /// <summary>
        /// Holds one criteria row. field, comp, valText and dateTime map to the Field, Comparison,
        /// ValueText and ValueDate columns; mID maps to SearchRowID and searchID to the owning
        /// search.
        /// </summary>
        public class searchRow
        {
            public string field;
            public string valText;
            public int comp;
            public DateTime dateTime;
            public int searchID;
            public int mID;
        }
    }
}
