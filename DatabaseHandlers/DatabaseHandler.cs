using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers.SQLServerHandler;

namespace DatabaseHandlers
{
    namespace DatabaseInterface
    {
        /// <summary>
        /// One database session: a connection, the current command and its parameters.
        /// </summary>
        public interface IDatabase : IDisposable
        {
            void CreateCommand(string pSql);
            void CreateCommand(string pSql, DbTransaction pTransaction);
            void AddParameter(string pName, DbType pType, object pValue, ParameterDirection pDirection);
            void SetCommandTimeout(int pSeconds = 0);
            DbTransaction BeginTransaction();
            DbDataReader ExecuteReader();
            int ExecuteNonQuery();
            object ExecuteScalar();
            int SQLGetId(DbDataReader pReader, int pIndex);
            long SQLGetLongId(DbDataReader pReader, int pIndex);
            decimal SQLGetDecimal(DbDataReader pReader, int pIndex);
            string SQLGetString(DbDataReader pReader, int pIndex);
            DateTime SQLGetDateTime(DbDataReader pReader, int pIndex);
            Guid SQLGetGuid(DbDataReader pReader, int pIndex);
            bool SQLGetBoolean(DbDataReader pReader, int pIndex);
        }
    }

    /// <summary>
    /// Hands out database sessions on the venue's SQL Server.
    /// </summary>
    public static class DatabaseHandler
    {
        /// <summary>
        /// A session on pConnectionString, or on the venue database (SBase.Utils.ConnectionString) when it is empty.
        /// </summary>
        public static IDatabase GetDatabaseHandler(string pConnectionString = "")
        {
            return new SQLServerDatabase(string.IsNullOrEmpty(pConnectionString) ? SBase.Utils.ConnectionString : pConnectionString);
        }

        public static string SQLBoolean(bool pValue)
        {
            return pValue ? "1" : "0";
        }
    }
}
