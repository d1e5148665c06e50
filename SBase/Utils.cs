using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;

namespace SBase
{
    /// <summary>
    /// Shared helpers of the server-side libraries: the SQL Server connection from the settings,
    /// the SQL text helpers and the log files.
    /// </summary>
    public static class Utils
    {
        public enum LogType { Error, CronLog, Text, SystemAuthentication, Pastel, Exception, Data, DBCommError, Accounting, Fatal, Webserver, CustomXMLLog }

        /// <summary>
        /// The venue database: the program's connection string "Lordalia", else the ConnectionString setting.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                ConnectionStringSettings lSetting = ConfigurationManager.ConnectionStrings["Lordalia"];
                return lSetting != null ? lSetting.ConnectionString : Properties.Settings.Default.ConnectionString;
            }
        }

        /// <summary>
        /// A new, closed connection to the venue database.
        /// </summary>
        public static SqlConnection newConnection()
        {
            return new SqlConnection(ConnectionString);
        }

        /// <summary>
        /// True when the venue runs on the vendor's hosted servers (setting HostedByLordalia).
        /// </summary>
        public static bool IsHostedByLordalia()
        {
            return Properties.Settings.Default.HostedByLordalia;
        }

        #region SQL text

        public static string SQLBoolean(bool pValue)
        {
            return pValue ? "1" : "0";
        }

        public static string SQLString(string pSource)
        {
            return SQLString(pSource, true);
        }

        /// <summary>
        /// The trimmed text in quotes, single quotes replaced; an empty text is NULL or '?'.
        /// </summary>
        public static string SQLString(string pSource, bool pMayNull)
        {
            string lResult = pSource == null ? "" : pSource.Trim();
            if (lResult.Length == 0)
                return pMayNull ? "NULL" : "'?'";
            return "'" + lResult.Replace("'", "’") + "'";
        }

        public static string SQLSetIdStr(int pID)
        {
            return pID < 0 ? "NULL" : pID.ToString();
        }

        public static string SQLSetIdParm(int pID)
        {
            return SQLSetIdStr(pID);
        }

        public static string SQLNull()
        {
            return "NULL";
        }

        public static int SQLObjectGetId(object pField)
        {
            return (pField == null || pField == DBNull.Value) ? -1 : Convert.ToInt32(pField);
        }

        public static int SQLGetObjectZeroId(object pField)
        {
            return (pField == null || pField == DBNull.Value) ? 0 : Convert.ToInt32(pField);
        }

        public static string SQLObjectGetString(object pField)
        {
            return (pField == null || pField == DBNull.Value) ? "" : pField.ToString();
        }

        public static decimal SQLObjectGetDecimal(object pField)
        {
            return (pField == null || pField == DBNull.Value) ? 0m : Convert.ToDecimal(pField);
        }

        public static double SQLGetDouble(object pField)
        {
            return (pField == null || pField == DBNull.Value) ? 0.0 : Convert.ToDouble(pField);
        }

        public static DateTime SQLObjectGetDateTime(object pField)
        {
            DateTime lRet = (pField == null || pField == DBNull.Value) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(pField);
            return lRet < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : lRet;
        }

        #endregion

        #region Row counts

        /// <summary>
        /// Number of rows of pTable that pWhere (a WHERE clause or empty, its values as pParams) selects.
        /// </summary>
        public static int CountRows(string pTable, string pWhere, params SqlParameter[] pParams)
        {
            using (SqlConnection lCon = newConnection())
            using (SqlCommand lComm = new SqlCommand("SELECT COUNT(*) FROM " + pTable + " " + pWhere, lCon))
            {
                lComm.Parameters.AddRange(pParams);
                lCon.Open();
                return Convert.ToInt32(lComm.ExecuteScalar());
            }
        }

        /// <summary>
        /// As CountRows, with one date parameter pParamName in pWhere.
        /// </summary>
        public static int CountRows(string pTable, DateTime pDate, string pWhere, string pParamName)
        {
            using (SqlConnection lCon = newConnection())
            using (SqlCommand lComm = new SqlCommand("SELECT COUNT(*) FROM " + pTable + " " + pWhere, lCon))
            {
                lComm.Parameters.Add(pParamName, SqlDbType.DateTime).Value = pDate;
                lCon.Open();
                return Convert.ToInt32(lComm.ExecuteScalar());
            }
        }

        #endregion

        #region Logs

        public static void WriteLog(Exception pException)
        {
            WriteLog(pException, LogType.Error);
        }

        public static void WriteLog(Exception pException, LogType pLogType)
        {
            write(null, pException, pLogType, true);
        }

        /// <summary>
        /// Appends pMessage to the log of pLogType; pIsError marks the entry as an error.
        /// </summary>
        public static void WriteLog(string pMessage, LogType pLogType, bool pIsError = true)
        {
            write(pMessage, null, pLogType, pIsError);
        }

        /// <summary>
        /// Logs go to LogPath (relative to the program's folder), one file per type and month:
        /// Error-MMyyyy.log, CronLog-MMyyyy.log ...
        /// </summary>
        private static void write(string pMessage, Exception pException, LogType pLogType, bool pIsError)
        {
            try
            {
                if (string.IsNullOrEmpty(pMessage) && pException == null) return;
                string lPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Settings.Default.LogPath);
                Directory.CreateDirectory(lPath);
                string lFile = Path.Combine(lPath, pLogType.ToString() + "-" + DateTime.Now.ToString("MMyyyy") + ".log");
                using (StreamWriter lWriter = new StreamWriter(lFile, true))
                {
                    lWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + (pIsError ? " ERROR" : " INFO"));
                    if (!string.IsNullOrEmpty(pMessage)) lWriter.WriteLine(pMessage);
                    for (Exception lEx = pException; lEx != null; lEx = lEx.InnerException)
                    {
                        lWriter.WriteLine(lEx.Message);
                        lWriter.WriteLine(lEx.StackTrace);
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}
