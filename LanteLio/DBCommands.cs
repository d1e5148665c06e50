using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace LanteLio
{
    /// <summary>
    /// The shared state and database helpers of the LanteLio library: the logged-in CRM user, the contact
    /// types, and the OleDb helpers of the data classes (the connection is the "LanteLio" connection string
    /// of the program's .config file).
    /// </summary>
    public class DBCommands
    {
        public static int ActiveUserID = -1;

        [Serializable]
        public class ContactTypes
        {
            public static ContactTypes[] mContactTypes = new ContactTypes[0];

            public int ContactTypeID { get; set; }
            public string Name { get; set; } = "";
        }

        /// <summary>
        /// How many tickets of a user stand in each status, as the service counts them for the ticket list.
        /// </summary>
        [Serializable]
        public struct TicketStatusDescriptions
        {
            public string ReAssigned, FutureEnhancement, Closed, InProgress, WaitingClient, Bug, Integration, Installation, AccManage, IT;
        }

        public static OleDbConnection newConnection()
        {
            ConnectionStringSettings lSettings = ConfigurationManager.ConnectionStrings["LanteLio"];
            return new OleDbConnection(lSettings != null ? lSettings.ConnectionString : "");
        }

        public static int countRows(string pTable, string pWhere)
        {
            using (OleDbConnection lConnection = newConnection())
            {
                lConnection.Open();
                return Convert.ToInt32(new OleDbCommand("SELECT COUNT(*) FROM " + pTable + " " + pWhere, lConnection).ExecuteScalar());
            }
        }

        public static string SQLSetBoolean(bool pValue)
        {
            return pValue ? "1" : "0";
        }

        public static string SQLSetString(string pValue, bool pNullIfEmpty)
        {
            if (string.IsNullOrEmpty(pValue))
                return pNullIfEmpty ? "NULL" : "''";
            return "'" + pValue.Replace("'", "''") + "'";
        }

        public static object SQLSetStringParm(string pValue, bool pNullIfEmpty)
        {
            if (string.IsNullOrEmpty(pValue))
                return pNullIfEmpty ? (object)DBNull.Value : "";
            return pValue;
        }

        public static object SQLSetIdParm(int pID)
        {
            return pID > 0 ? (object)pID : DBNull.Value;
        }

        public static int SQLGetId(IDataReader pReader, int pIndex)
        {
            return pReader.IsDBNull(pIndex) ? -1 : Convert.ToInt32(pReader.GetValue(pIndex));
        }

        public static void WriteLog(Exception pException, int pVenueID)
        {
            WriteLog(pException.ToString(), pVenueID, true);
        }

        /// <summary>
        /// Appends a line to LanteLio.log beside the program.
        /// </summary>
        public static void WriteLog(string pMessage, int pVenueID, bool pIsError)
        {
            try
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanteLio.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + (pIsError ? " ERROR" : " INFO") + " venue " + pVenueID + ": " + pMessage + Environment.NewLine);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Next key of a table, from the Sequences table (TableName, NextValue).
    /// </summary>
    public class Sequence
    {
        public static int getNextValue(string pTableName)
        {
            using (OleDbConnection lConnection = DBCommands.newConnection())
            {
                lConnection.Open();
                OleDbCommand lCommand = new OleDbCommand("UPDATE Sequences SET NextValue = NextValue + 1 WHERE TableName = ?", lConnection);
                lCommand.Parameters.Add("@TableName", OleDbType.VarChar).Value = pTableName;
                lCommand.ExecuteNonQuery();
                lCommand = new OleDbCommand("SELECT NextValue - 1 FROM Sequences WHERE TableName = ?", lConnection);
                lCommand.Parameters.Add("@TableName", OleDbType.VarChar).Value = pTableName;
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }
    }
}
