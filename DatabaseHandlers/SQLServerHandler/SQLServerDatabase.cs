/*
 * Holds one SqlConnection and one current SqlCommand. CreateCommand opens the connection if needed
 * and replaces the previous command; AddParameter and the Execute methods then act on that
 * command. The SQLGet helpers turn database nulls into fixed fallback values. Transactions come
 * from BeginTransaction on the same connection and must be passed to CreateCommand for a command
 * to join them.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using DatabaseHandlers.DatabaseInterface;

namespace DatabaseHandlers.SQLServerHandler
{
    /// <summary>
    /// IDatabase on SQL Server through SqlClient. The connection opens with the first command and
    /// closes when the session is disposed; a reader is read before the next command runs.
    /// </summary>
    public class SQLServerDatabase : IDatabase
    {
        private readonly SqlConnection mConnection;
        private SqlCommand mCommand;
        /// <summary>
        /// -1 means no timeout was set, so new commands keep SqlCommand's default.
        /// </summary>
        private int mTimeout = -1;

        public SQLServerDatabase(string pConnectionString)
        {
            mConnection = new SqlConnection(pConnectionString);
        }

        private void open()
        {
            if (mConnection.State != ConnectionState.Open)
                mConnection.Open();
        }

        public void CreateCommand(string pSql)
        {
            CreateCommand(pSql, null);
        }

        public void CreateCommand(string pSql, DbTransaction pTransaction)
        {
            // The connection stays open across commands until Dispose.
            open();
            if (mCommand != null) mCommand.Dispose();
            // A null transaction runs the command outside any transaction, while a non-null one
            // must be a SqlTransaction, because the cast throws for any other DbTransaction.
            mCommand = new SqlCommand(pSql, mConnection, (SqlTransaction)pTransaction);
            if (mTimeout >= 0) mCommand.CommandTimeout = mTimeout;
        }

        public void AddParameter(string pName, DbType pType, object pValue, ParameterDirection pDirection)
        {
            // Parameters belong to the current command, so they must be added after CreateCommand,
            // and they are dropped when the next CreateCommand replaces it.
            SqlParameter lParam = mCommand.CreateParameter();
            lParam.ParameterName = pName;
            lParam.DbType = pType;
            lParam.Direction = pDirection;
            // A null value is sent as DBNull, so the parameter reaches the server as SQL NULL.
            lParam.Value = pValue ?? DBNull.Value;
            mCommand.Parameters.Add(lParam);
        }

        public void SetCommandTimeout(int pSeconds)
        {
            mTimeout = pSeconds;
            // The value is also stored, so commands created later get the same timeout.
            if (mCommand != null) mCommand.CommandTimeout = pSeconds;
        }

        public DbTransaction BeginTransaction()
        {
            open();
            return mConnection.BeginTransaction();
        }

        public DbDataReader ExecuteReader()
        {
            return mCommand.ExecuteReader();
        }

        public int ExecuteNonQuery()
        {
            return mCommand.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return mCommand.ExecuteScalar();
        }

        public int SQLGetId(DbDataReader pReader, int pIndex)
        {
            // A null column reads as a fixed value: IDs give -1, decimals 0, strings "", dates SQL
            // Server's smallest datetime, GUIDs Guid.Empty and booleans false.
            return pReader.IsDBNull(pIndex) ? -1 : Convert.ToInt32(pReader.GetValue(pIndex));
        }

        public long SQLGetLongId(DbDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? -1 : Convert.ToInt64(pReader.GetValue(pIndex));
        }

        public decimal SQLGetDecimal(DbDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? 0m : Convert.ToDecimal(pReader.GetValue(pIndex));
        }

        public string SQLGetString(DbDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? "" : pReader.GetValue(pIndex).ToString();
        }

        public DateTime SQLGetDateTime(DbDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(pReader.GetValue(pIndex));
        }

        public Guid SQLGetGuid(DbDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? Guid.Empty : pReader.GetGuid(pIndex);
        }

        public bool SQLGetBoolean(DbDataReader pReader, int pIndex)
        {
            return !pReader.IsDBNull(pIndex) && Convert.ToBoolean(pReader.GetValue(pIndex));
        }

        public void Dispose()
        {
            if (mCommand != null) mCommand.Dispose();
            mConnection.Dispose();
        }
    }
}
