using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

using JalvaVel.LordaliaWCF;

namespace JalvaVel
{
    /// <summary>
    /// The older generation of SdlDB (its callers also call it GarletorDB): a direct OleDb connection to the
    /// database named by Semper.config, row counts, reader helpers and the constants of that layer.
    /// </summary>
    public partial class SdlDB
    {
        public enum TransactionViewConsts { OnePerline, OnePerTransaction, OnePerlinePerItem };
        public enum RateConsts { NONE, ACCOMMODATION, PACKAGE, PACK_INTERNET };
        // Rates by the number of adults (sliding), per person, or per unit.
        public enum RateTypeConsts { RateTypeUnit = 0, RateTypeAccom = 1, RateTypeAdult = 2, SLIDING = RateTypeAdult, PER_PERSON = RateTypeAccom, PER_UNIT = RateTypeUnit };
        public const int RateTypeAdult = (int)RateTypeConsts.RateTypeAdult;
        public const int RateTypeAccom = (int)RateTypeConsts.RateTypeAccom;
        public const int RateTypeUnit = (int)RateTypeConsts.RateTypeUnit;
        public enum SkinTypes { Standard };

        // Older names of the applications CurrentApp is compared with.
        public static class enApp
        {
            public const LordaliaWCF.Enums.ShAppTypes Room = LordaliaWCF.Enums.ShAppTypes.POS;
            public const LordaliaWCF.Enums.ShAppTypes Conference = LordaliaWCF.Enums.ShAppTypes.Conferences;
        }
        public static class SdlApplication { public const LordaliaWCF.Enums.ShAppTypes PABX = LordaliaWCF.Enums.ShAppTypes.Conferences; }
        public static class SemperModule { public const LordaliaWCF.Enums.ShAppTypes Conferences = LordaliaWCF.Enums.ShAppTypes.Conferences; }

        public struct ReservationBalance
        {
            public int ReservationID;
            public decimal BalanceGuest;
            public decimal BalanceCompany;
        }

        // The latest balances worked out for reservations in this process, which BrameviaReservation reads
        // before its own stored values.
        public static List<ReservationBalance> ReservationBalances = null;

        private static string mConnectionString = null;
        private static string mIXVIZOConnectionString = "";
        private static OleDbConnection mIXVIZOConnection = null;

        /// <summary>
        /// Start of the older programs: reads the database connection from Semper.config, without the
        /// LordaliaServer channel.
        /// </summary>
        public SdlDB()
        {
            readConnectionString();
        }

        private static void readConnectionString()
        {
            Config config = new Config();
            config.ReadXml(AppDomain.CurrentDomain.BaseDirectory + @"\Semper.config");
            mConnectionString = config.AppSettings[0].ConnectionString;
        }

        public static string ConnectionString
        {
            get
            {
                if (mConnectionString == null) readConnectionString();
                return mConnectionString;
            }
        }

        // Mono's System.Web puts its web configuration in the place of the program's own .config the first
        // time a SOAP proxy is made; the program's is put back so that its settings (connection strings,
        // the server channel's) are still the ones read.
        private static readonly System.Reflection.FieldInfo mConfigurationField = typeof(System.Configuration.ConfigurationManager)
            .GetField("configSystem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        private static readonly object mProgramConfiguration = mConfigurationField == null ? null : mConfigurationField.GetValue(null);

        private static void keepProgramConfiguration()
        {
            if (mProgramConfiguration != null) mConfigurationField.SetValue(null, mProgramConfiguration);
        }

        public static string Version
        {
            get { return Application.ProductVersion; }
        }

        public static OleDbConnection newConnection()
        {
            return oleDbConnection(ConnectionString);
        }

        // Mono has no OLE DB: its OleDbConnection and OleDbCommand throw from the constructor and again from the
        // finalizer, which ends the process. So no connection is made there, and the call that asks for one throws
        // before the older layer can make a command on it.
        private static OleDbConnection oleDbConnection(string pConnectionString)
        {
            if (Type.GetType("Mono.Runtime") != null)
                throw new NotSupportedException("OLE DB connections are not available on this runtime.");
            return new OleDbConnection(pConnectionString);
        }

        /// <summary>
        /// The connection to the IXVIZO support database, named by the IXVIZO= line of LordaliaIXVIZO.config.
        /// </summary>
        public static OleDbConnection IXVIZOConnection
        {
            get
            {
                if (mIXVIZOConnection == null) mIXVIZOConnection = oleDbConnection(mIXVIZOConnectionString);
                return mIXVIZOConnection;
            }
        }

        public static int countRows(string pTable, string pWhere)
        {
            using (OleDbConnection conn = newConnection())
            {
                return countRows(pTable, pWhere, conn);
            }
        }

        public static int countRows(string pTable, string pWhere, OleDbConnection pConnection)
        {
            return Convert.ToInt32(executeScalar("SELECT COUNT(*) FROM " + pTable + " " + pWhere, pConnection, null));
        }

        /// <summary>
        /// Counts rows where pWhere holds one ? that takes pDate.
        /// </summary>
        public static int countRows(string pTable, DateTime pDate, string pWhere)
        {
            using (OleDbConnection conn = newConnection())
            {
                return Convert.ToInt32(executeScalar("SELECT COUNT(*) FROM " + pTable + " " + pWhere, conn, pDate));
            }
        }

        public static int countDistinctRows(string pTable, string pColumn, string pWhere)
        {
            using (OleDbConnection conn = newConnection())
            {
                return Convert.ToInt32(executeScalar("SELECT COUNT(DISTINCT " + pColumn + ") FROM " + pTable + " " + pWhere, conn, null));
            }
        }

        public static bool rowsExist(string pTable, string pColumn, string pWhere)
        {
            using (OleDbConnection conn = newConnection())
            {
                object val = executeScalar("SELECT TOP 1 " + pColumn + " FROM " + pTable + " " + pWhere, conn, null);
                return val != null;
            }
        }

        private static object executeScalar(string pSQL, OleDbConnection pConnection, DateTime? pDate)
        {
            bool wasClosed = pConnection.State == ConnectionState.Closed;
            try
            {
                if (wasClosed) pConnection.Open();
                OleDbCommand cmd = new OleDbCommand(pSQL, pConnection);
                if (pDate.HasValue) cmd.Parameters.Add("Date", OleDbType.Date).Value = pDate.Value;
                return cmd.ExecuteScalar();
            }
            finally
            {
                if (wasClosed) pConnection.Close();
            }
        }

        public static int SQLGetId(IDataReader pReader, int pIndex)
        {
            return SQLGetId(pReader.GetValue(pIndex));
        }

        public static string SQLGetString(IDataReader pReader, int pIndex)
        {
            return SQLGetString(pReader.GetValue(pIndex));
        }

        public static decimal SQLGetDecimal(IDataReader pReader, int pIndex)
        {
            return SQLGetDecimal(pReader.GetValue(pIndex));
        }

        public static string SQLString(string source)
        {
            return SQLString(source, true);
        }

        public static void WriteLog(Exception pException)
        {
            WriteLog(pException, LogType.Error);
        }

        public static void addBalance(int pReservationID, decimal pBalanceGuest, decimal pBalanceCompany)
        {
            if (ReservationBalances == null) ReservationBalances = new List<ReservationBalance>();
            ReservationBalances.RemoveAll(rb => rb.ReservationID == pReservationID);
            ReservationBalance bal;
            bal.ReservationID = pReservationID;
            bal.BalanceGuest = pBalanceGuest;
            bal.BalanceCompany = pBalanceCompany;
            ReservationBalances.Add(bal);
        }

        /// <summary>
        /// Has LordaliaServer back up the venue's database and gives the folder (ending in a separator) and
        /// name of the backup file.
        /// </summary>
        public static bool DataBaseBackup(int pVenueID, out string pPath, out string pFile)
        {
            string fileName;
            string status;
            pPath = "";
            pFile = "";
            if (!DBServer.DataBaseBackup(out fileName, out status, pVenueID))
            {
                WriteLog(status, LogType.System);
                return false;
            }
            pPath = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar;
            pFile = Path.GetFileName(fileName);
            return true;
        }
    }
}
