/*
 * Shared data-access helpers for the LANREVO classes. The connection factories build a new
 * SqlClient connection from a named config connection string on every call, while the Connection
 * property hands one lazily created instance to every caller. The conversion helpers map between
 * .NET values and database values: on reading, NULL becomes -1, "", false, zero or the SQL Server
 * date minimum; on writing, negative IDs and chosen empty strings become DBNull or NULL text.
 * Every WriteLog overload ends in writeLogLine, which appends to one file per log type per day.
 * countRows and getNextValue open a caller's connection only when it is closed, and close only
 * what they opened.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;

namespace LANREVO
{
    /// <summary>
    /// The CRS database layer shared by every LANREVO class: SqlClient connections from the
    /// connection strings "CRS", "IXVIZO" and "Logs" of the application's config, the helpers
    /// that turn values into SQL text or parameters and back, and the log.
    /// </summary>
    public static class SdlDB
    {
        /// <summary>
        /// The member name is written into the log file name, so renaming a member starts a
        /// separate set of files.
        /// </summary>
        public enum LogType { System, BookingCom, Debug, GuestAPI }

        /// <summary>
        /// Channel IDs of the integrators. SiteMinder and MyAllocator are not the sync channels 52
        /// and 492 (RateRule.getMaxDays lists those beside them).
        /// </summary>
        public enum ChannelID
        {
            /// <summary>
            /// eRes and eReservations share the value 12, and ToString on that value may give
            /// either name, so compare the numbers rather than the text.
            /// </summary>
            Staah = 42, SiteMinder = 53, eRes = 12, eReservations = 12, In1 = 11, BookingCom = 84, NBridge = 156,
            Expedia = 157, Agoda = 293, MyAllocator = 491, HostelWorld = 512, ShDotEU = 500, iPerformance = 501
        }

        /// <summary>The RateType column of SdMonthRates: 0 per unit, 1 per person, 2 per occupancy.</summary>
        public enum RateTypeConsts { Rack = 0, PP = 1, Sliding = 2, perUnit = 0, perPerson = 1 }

        public enum RateRuleType { Closed, MinimumStay, MaximumStay, ClosedOnArrival, ClosedOnDeparture, MinAdvance, MaxAdvance }

        public enum ReservationStatusIDs { PaidInFull = 5 }

        /// <summary>
        /// Static readonly fields are read once, when SdlDB is first used, so a setting changed
        /// later is not seen by this process.
        /// </summary>
        public static readonly int LordaliaUserID = AppSettings.Get("LordaliaUserID", 1);

        /// <summary>
        /// These fields are filled from the keys SMTPHost, SMTPUser and SMTPPassword, not from keys
        /// named after the fields.
        /// </summary>
        public static readonly string APIHost = AppSettings.Get("SMTPHost", "127.0.0.1");
        public static readonly string APIUser = AppSettings.Get("SMTPUser", "");
        public static readonly string APIPass = AppSettings.Get("SMTPPassword", "");
        public static readonly string SMSUserName = AppSettings.Get("SMSUserName", "");
        public static readonly string SMSPassword = AppSettings.Get("SMSPassword", "");
        public static readonly string ePayLive = AppSettings.Get("ePayLive", "");
        public static readonly string VCSLordaliaTerminal = AppSettings.Get<string>("VCSLordaliaTerminal");
        public static readonly string VCSLordaliaActivityTerminal = AppSettings.Get<string>("VCSLordaliaActivityTerminal");

        /// <summary>
        /// Backing field of Connection. It is set on the first read of that property and never
        /// replaced or disposed in this class.
        /// </summary>
        private static SqlConnection mConnection;

        static string connectionString(string pName)
        {
            // A missing name throws ConfigurationErrorsException that includes the name, so a
            // misconfigured key fails at the first connection attempt rather than producing an
            // empty connection string.
            ConnectionStringSettings lSetting = ConfigurationManager.ConnectionStrings[pName];
            if (lSetting == null)
                throw new ConfigurationErrorsException("Connection string '" + pName + "' is not set");
            return lSetting.ConnectionString;
        }

        /// <summary>
        /// Each call returns a new, closed connection. The caller opens it and is responsible for
        /// closing or disposing it.
        /// </summary>
        public static SqlConnection newConnection()
        {
            return new SqlConnection(connectionString("CRS"));
        }

        public static SqlConnection NewLogConnection()
        {
            return new SqlConnection(connectionString("Logs"));
        }

        /// <summary>
        /// Because this is a property, every read builds another connection object, so two reads
        /// give two separate connections.
        /// </summary>
        public static SqlConnection IXVIZOConnection
        {
            get { return new SqlConnection(connectionString("IXVIZO")); }
        }

        /// <summary>One CRS connection shared by its callers, who open and close it themselves.</summary>
        public static SqlConnection Connection
        {
            get
            {
                // The instance is created here but not opened, and every caller gets the same one.
                if (mConnection == null)
                    mConnection = newConnection();
                return mConnection;
            }
        }

        #region Logs

        public static void WriteLog(Exception pException, int pVenueID, LogType pLogType)
        {
            // Logs the exception's full ToString text, which includes its stack trace and inner
            // exceptions.
            writeLogLine(pLogType, pVenueID, pException.ToString());
        }

        public static void WriteLog(string pMessage, int pVenueID, LogType pLogType, bool pSendMail = false)
        {
            writeLogLine(pLogType, pVenueID, pMessage);
        }

        public static void WriteLog(string pMessage, Exception pException, LogType pLogType, string pRequest)
        {
            // Logged under venue -1. The message is followed by the exception and then the
            // request, each on its own line, and either part is left out when null or empty.
            writeLogLine(pLogType, -1, pMessage + (pException == null ? "" : "\n" + pException) + (string.IsNullOrEmpty(pRequest) ? "" : "\n" + pRequest));
        }

        public static void APIWriteLog(int pVenueID, Exception pException, LogType pLogType)
        {
            writeLogLine(pLogType, pVenueID, "API: " + pException);
        }

        /// <summary>
        /// Appends one entry to Logs/LANREVO_{type}_{yyyyMMdd}.log under the setting "LogPath"
        /// (the application folder when unset). A log that cannot be written is skipped.
        /// </summary>
        static void writeLogLine(LogType pLogType, int pVenueID, string pText)
        {
            try
            {
                // LogPath is looked up on every call, so a change takes effect at the next entry.
                // Directory.CreateDirectory does nothing when the folder already exists.
                string lDir = Path.Combine(AppSettings.Get("LogPath", AppDomain.CurrentDomain.BaseDirectory), "Logs");
                Directory.CreateDirectory(lDir);
                // The file name holds the log type and the local date, so each type gets one file
                // per day. Each entry is a single line of local time, "Venue", the venue number
                // and the text.
                File.AppendAllText(Path.Combine(lDir, "LANREVO_" + pLogType + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " Venue " + pVenueID + ": " + pText + Environment.NewLine);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        #endregion

        #region Values to and from SQL

        public static int SQLGetId(object pDBField)
        {
            // NULL and null become -1, so a stored 0 reads as 0 while a NULL reads as -1.
            return (pDBField == null || pDBField == DBNull.Value) ? -1 : Convert.ToInt32(pDBField);
        }

        public static int SQLGetId(IDataRecord pReader, int pIndex)
        {
            return SQLGetId(pReader.GetValue(pIndex));
        }

        public static string SQLGetString(object pDBField)
        {
            // Non-string values are converted with ToString, so an int column holding 5 reads as
            // "5".
            return (pDBField == null || pDBField == DBNull.Value) ? "" : pDBField.ToString();
        }

        public static string SQLGetString(IDataRecord pReader, int pIndex)
        {
            return SQLGetString(pReader.GetValue(pIndex));
        }

        public static decimal SQLGetDecimal(object pDBField)
        {
            return (pDBField == null || pDBField == DBNull.Value) ? decimal.Zero : Convert.ToDecimal(pDBField);
        }

        public static decimal SQLGetDecimal(IDataRecord pReader, int pIndex)
        {
            return SQLGetDecimal(pReader.GetValue(pIndex));
        }

        public static decimal DataSetGetDecimal(object pDBField)
        {
            return SQLGetDecimal(pDBField);
        }

        public static bool SQLGetBoolean(object pDBField)
        {
            // NULL reads as false. Any other value goes through Convert.ToBoolean, so a bit or a
            // numeric 1 reads as true.
            return pDBField != null && pDBField != DBNull.Value && Convert.ToBoolean(pDBField);
        }

        public static bool SQLGetBoolean(IDataRecord pReader, int pIndex)
        {
            return SQLGetBoolean(pReader.GetValue(pIndex));
        }

        public static DateTime SQLGetDateTime(object pDBField)
        {
            DateTime ret = (pDBField == null || pDBField == DBNull.Value) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(pDBField);
            // Values before the SQL Server datetime minimum, including DateTime.MinValue, are
            // raised to that minimum, so the result always fits a datetime parameter.
            return ret < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : ret;
        }

        public static DateTime SQLGetDateTime(IDataRecord pReader, int pIndex)
        {
            return SQLGetDateTime(pReader.GetValue(pIndex));
        }

        public static object SQLSetIdParm(int pID)
        {
            // Only negative values become NULL: -1 is written as NULL and 0 is written as 0.
            return pID < 0 ? (object)DBNull.Value : pID;
        }

        public static string SQLSetIdStr(int pID)
        {
            // The text form of SQLSetIdParm, for statements built by concatenation: -1 gives
            // "NULL" and 12 gives "12".
            return pID < 0 ? "NULL" : pID.ToString();
        }

        public static string SQLBoolean(bool pValue)
        {
            return pValue ? "1" : "0";
        }

        /// <summary>A quoted SQL string literal; an empty value gives NULL when pNullable.</summary>
        public static string setString(string pValue, bool pNullable = false)
        {
            if (string.IsNullOrEmpty(pValue))
                return pNullable ? "NULL" : "''";
            // Single quotes are doubled, so O'Neil becomes 'O''Neil'.
            return "'" + pValue.Replace("'", "''") + "'";
        }

        /// <summary>A string parameter value; null, or an empty value when pNullable, gives DBNull.</summary>
        public static object setStringPar(string pValue, bool pNullable = false)
        {
            // A null value is always DBNull. An empty string becomes DBNull only when pNullable is
            // set; otherwise it is stored as "".
            if (pValue == null || (pNullable && pValue.Length == 0))
                return DBNull.Value;
            return pValue;
        }

        #endregion

        #region Queries

        /// <summary>Counts the rows of pTable matching pWhere (which starts with WHERE, its values as pParams), opening and closing pConn.</summary>
        public static int countRows(string pTable, string pWhere, SqlConnection pConn, params SqlParameter[] pParams)
        {
            // lOpened records whether this call opened the connection, so a connection the caller
            // already had open is left open afterwards.
            bool lOpened = pConn.State != ConnectionState.Open;
            try
            {
                if (lOpened) pConn.Open();
                // pTable and pWhere go into the statement as text. Only the values supplied
                // through pParams are sent as parameters.
                using (SqlCommand lCmd = new SqlCommand("SELECT COUNT(*) FROM " + pTable + " " + pWhere, pConn))
                {
                    lCmd.Parameters.AddRange(pParams);
                    return Convert.ToInt32(lCmd.ExecuteScalar());
                }
            }
            finally
            {
                if (lOpened) pConn.Close();
            }
        }

        /// <summary>The next free value of pColumn in pTable for the venue (the highest plus one).</summary>
        public static int getNextValue(SqlConnection pConn, string pColumn, string pTable, int pVenueID)
        {
            bool lOpened = pConn.State != ConnectionState.Open;
            try
            {
                if (lOpened) pConn.Open();
                // ISNULL covers a venue with no rows: none gives 1, and a highest value of 7 gives
                // 8. The value is only read, not reserved, since nothing is written here.
                using (SqlCommand lCmd = new SqlCommand("SELECT ISNULL(MAX(" + pColumn + "),0) + 1 FROM " + pTable + " WHERE VenueID=@VenueID", pConn))
                {
                    lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                    return Convert.ToInt32(lCmd.ExecuteScalar());
                }
            }
            finally
            {
                if (lOpened) pConn.Close();
            }
        }

        #endregion

        public static bool ListIsNullOrEmpty<T>(ICollection<T> pList)
        {
            return pList == null || pList.Count == 0;
        }

        public static bool IsZero(decimal pValue)
        {
            return pValue == decimal.Zero;
        }

        /// <summary>Channels that book through a synchronised online channel (those with a SyncType).</summary>
        public static bool IsOnlineChannel(int pChannelID)
        {
            // True only when mapping the channel to its sync type, and that sync type back to a
            // channel, returns the same ID. Zero and negative IDs return false without either
            // call.
            return pChannelID > 0 && SdlReservation.GetChannelID(SdlReservation.GetSyncType(pChannelID)) == pChannelID;
        }
    }
}
