/*
 * Runs SQL text that arrives from the client against the venue database. It takes optional typed
 * parameters and opens a fresh connection for each call. Queries come back as a DataSet and
 * statements as an affected-row count; both paths build their command through sqlCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    /// <summary>The raw-SQL operations: the clients' own SQL, run on the venue database as sent.</summary>
    public partial class LordaliaServer
    {
        public DataSet GetDataSet1(string pSql)
        {
            // Runs the query with no parameters.
            return GetDataSet2(pSql, null);
        }

        public DataSet GetDataSet2(string pSql, List<DBParam> pParams)
        {
            using (SqlConnection con = open())
            using (SqlDataAdapter da = new SqlDataAdapter(sqlCommand(con, pSql, pParams)))
            {
                DataSet ds = new DataSet();
                // Fill loads every result set the SQL returns into its own table. The connection
                // is closed when the using block ends.
                da.Fill(ds);
                return ds;
            }
        }

        public int SetDataSet1(string pSqlStr)
        {
            // Runs the statement with no parameters.
            return SetDataSet2(pSqlStr, null);
        }

        public int SetDataSet2(string pSql, List<DBParam> pParams)
        {
            using (SqlConnection con = open())
                return sqlCommand(con, pSql, pParams).ExecuteNonQuery();
        }

        public int CountRows(string pTable, string pWhere)
        {
            // Passed on unchanged to SBase.Utils.CountRows.
            return SBase.Utils.CountRows(pTable, pWhere);
        }

        /// <summary>pSql with the client's parameters, each of its own SQL type.</summary>
        private static SqlCommand sqlCommand(SqlConnection pCon, string pSql, List<DBParam> pParams)
        {
            SqlCommand cmd = new SqlCommand(pSql, pCon);
            if (pParams != null)
                foreach (DBParam p in pParams)
                    cmd.Parameters.Add(p.Name, p.DBType).Value = p.Value ?? DBNull.Value;
            return cmd;
        }
    }
}
