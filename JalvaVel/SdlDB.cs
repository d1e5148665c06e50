/*
 * Serves as the shared database and helper layer for the desktop and web apps. The constructor
 * records the app type and runs initialise. For desktop types, initialise builds the web service
 * clients, removes old registry keys, reads the XML settings and opens the server channel, which
 * is stored in DBServer. Every database helper here (script updates, backups, device registration)
 * calls through that channel, so the constructor must have run first; for the LordaliaWeb type no
 * channel is built. Around this sit SQL literal and field conversion helpers, monthly log files
 * and small form and process utilities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlTypes;
using System.Xml;
using Microsoft.Win32;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Globalization;
using System.Xml.Schema;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Security.AccessControl;

using System.Management;

//For SharpSSH


//For WCF (LordaliaServer)

using System.ServiceModel;
using System.ServiceModel.Description;

//For PMS2WEB

using JalvaVel.PMS2WEB;
using JalvaVel.LANBERIX;
using JalvaVel.GuestAPI;

using JalvaVel.LordaliaWCF;
using Enums = JalvaVel.LordaliaWCF.Enums;


namespace JalvaVel
{
    public partial class SdlDB
    {
        #region Declares
        public const string SupportEmail = "support@vendor.example";

        public const string ChatBotURL = "https://www.tidiochat.com/chat/CHAT_ID_PLACEHOLDER";

        public const string SMSPassword = "SMS_PASSWORD_PLACEHOLDER";
        public const string SMSUserName = "sms-user@vendor.example";
        public const string SystemOrderNumber = "LORDALIA VARIANCE";

        /// <summary>
        /// Each value selects a log file in WriteLog. Values with no case of their own there use
        /// their upper-cased name, so Sockets writes to SOCKETS-MMyyyy.log.
        /// </summary>
        public enum LogType { SRV, POS, CRS, RES, CMS, System, API, ACCTG, Otrum, GOA, eGuest, Apps, NBI, Debug, Payments,
                              Error, Fatal, ErrorLog, SuhAPI, Reports, Miwa, HotelTronix, Sample, Sockets, MiraLor, Pos, Cash, vWriteExceptionToLogDatabase };

        public delegate void delRefreshCalender(bool products, bool bookings);
        /// <summary>
        /// Raised by appsBookingsChanged and appsProductsChanged with flags saying which of
        /// products or bookings to refresh. Being static, it keeps its subscribers for the life of
        /// the process until they remove themselves.
        /// </summary>
        public static event delRefreshCalender evRefreshCalender = null;

        public struct LoggedOnUsers
        {
            public int UserID;
            public DateTime AppHandle;
        }

        private static bool mActive = false;
        /// <summary>
        /// Backs DefaultReportsPath. Its getter adds a trailing separator on read, so an empty
        /// value reads back as just the separator.
        /// </summary>
        private static string mReportsPath = "";
        /// <summary>
        /// These clients are static and shared by every SdlDB instance. Each constructor call
        /// replaces them, and the properties below hand them out.
        /// </summary>
        private static PMS2WEB.PMS2WEB mPMS2WEB;
        private static LANBERIX.LANBERIX mLANBERIX;
        private static GuestAPI.GuestAPI mGuestAPI;
        /// <summary>
        /// Set only by CreateChannelFactory. It stays null for the LordaliaWeb app type, because
        /// initialise returns before the configuration is read.
        /// </summary>
        private static ILordaliaServer mDBServer;
        /// <summary>
        /// Static, so the last SdlDB constructed decides the app type for the whole process. It is
        /// ShBOS until then.
        /// </summary>
        private static Enums.ShAppTypes mCurrentApp = Enums.ShAppTypes.ShBOS;

        public static bool RepaintCalendar = true;

        /// <summary>
        /// Set true by CheckServerError just before it requests Application.Exit. Nothing in this
        /// file resets it.
        /// </summary>
        public static bool IgnoreException = false;

        #endregion

        #region Constructor

        /// <summary>
        /// The app type is stored before initialise runs, because initialise branches on it.
        /// </summary>
        public SdlDB(Enums.ShAppTypes pApp)
        {
            mCurrentApp = pApp;
            initialise();
        }

        /// <summary>
        /// The web app type only builds the GuestAPI and LANBERIX clients and reads the settings
        /// files. Desktop types also build the PMS2WEB client, clean registry keys, read the server
        /// configuration, open the channel and set browser emulation. readIXVIZOConfig must come
        /// after the clients are created, because it assigns their Url.
        /// </summary>
        public void initialise()
        {
            if (mCurrentApp == Enums.ShAppTypes.LordaliaWeb)
            {
                mLANBERIX = new LANBERIX.LANBERIX();
                mGuestAPI = new GuestAPI.GuestAPI();
                keepProgramConfiguration();
                readIXVIZOConfig();
                return;
            }
            
            // The config files written later by readConfiguration and writeToConfig use relative
            // paths. Pinning the current directory to the executable's folder makes them land
            // beside the program.
            Directory.SetCurrentDirectory(Application.StartupPath);

            Elegant.Ui.RibbonLicenser.LicenseKey = "RIBBON_LICENSE_KEY_PLACEHOLDER";
            Elegant.Ui.SkinManager.DefaultTheme = default(Elegant.Ui.EmbeddedTheme);

            mPMS2WEB = new PMS2WEB.PMS2WEB();   // To get LordaliaWCF
            mLANBERIX = new LANBERIX.LANBERIX();
            mGuestAPI = new GuestAPI.GuestAPI();
            keepProgramConfiguration();
            readIXVIZOConfig();
            // Turns off the 100-Continue handshake for every HttpWebRequest in the process.
            // Requests then send their body without first waiting for the server's go-ahead.
            System.Net.ServicePointManager.Expect100Continue = false;
            // The value is in milliseconds: 5 * 60 * 1000 = 300000, which is five minutes.
            mPMS2WEB.Timeout = (5 * 60) * 1000;
            
            // Registry clean-up is best effort. Any failure, such as lacking rights to
            // LocalMachine, is swallowed so startup continues.
            try
            {
                // Kill old junk

                RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lordalia\\CRM", false);
                // OpenSubKey returns null when the key is absent, so the opened handle only serves
                // as an existence test before the tree is deleted.
                if (key != null)
                {
                    Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Lordalia\\CRM");
                }

                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Lordalia\\User", false);
                if (key != null)
                {
                    Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Lordalia\\User");
                }

                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\INT", false);
                if (key != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Lordalia\\INT");
                }

                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\Server", false);
                if (key != null)
                {
                    Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Lordalia\\Server");
                }

                // CreateSubKey opens the Run key writable, creating it if missing. DeleteValue
                // with false does not throw when ShServer is absent.
                key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                if (key != null)
                {
                    key.DeleteValue("ShServer", false);
                }
            }
            catch
            {
            }
            
            // readConfiguration throws when the settings cannot be read or the channel cannot be
            // built. The exception leaves the constructor, and browser emulation is then never
            // set.
            readConfiguration();
            setIEKeyforWebBrowserControl();
        }
        #endregion

        #region Configuration and Connection         

        /// <summary>
        /// Brings SsScripts to its current columns, imports UpdateDB.xml from pPath into it and has
        /// the server run the stored scripts. pDoRestart is true only when the XML saved at least
        /// one script and the server then loaded some. pPath is concatenated directly, so it must
        /// already end in a separator.
        /// </summary>
        public static void UpdateDBScripts(int pVenueID, string pPath, out bool pDoRestart)
        {
            pDoRestart = false;
            try
            {
                // The batch only acts when the ReplicationOnly column is missing: it renames
                // StopOnError to it and drops the other columns along with their defaults. Any
                // error is ignored, so the import goes on either way.
                DBServer.SetDataSet1("IF COL_LENGTH('SsScripts','ReplicationOnly') IS NULL BEGIN " +
                                     "EXEC SP_RENAME 'SsScripts.StopOnError', 'ReplicationOnly', 'COLUMN'; " +
                                     "ALTER TABLE SsScripts DROP DF_SsScripts_RunMetaUpdate; " +
                                     "ALTER TABLE SsScripts DROP DF_SsScripts_TransactionIdent; " +
                                     "ALTER TABLE SsScripts DROP COLUMN RunMetaUpdate; " +
                                     "ALTER TABLE SsScripts DROP COLUMN ProgramVersion; " + 
                                     "ALTER TABLE SsScripts DROP COLUMN TransactionIdent; END"); //remove old unused SsScripts fields
            }
            catch
            {
            }

            // Clear the current scripts

            if (DBServer.CountRows("SsScripts", "WHERE ScriptID=0") <= 0)
                DBServer.SetDataSet1("DELETE FROM SsScripts");

            // Check the XML-file
            
            pPath += "UpdateDB.xml";
            // With no XML file there is nothing to import, and pDoRestart stays false.
            if (!File.Exists(pPath))
                return;

            // Process it      

            if (readXml(pPath))
            {
                pDoRestart = runScripts(pVenueID);
                return;
            }
        }

        /// <summary>
        /// Streams the XML and starts a new DBScriptInfo at each element that carries attributes,
        /// taking its id. Child elements fill in the name and replication flag, and reaching
        /// sql_script saves the script. So script_name and replication_only must come before
        /// sql_script inside each script. Returns true when at least one script was saved.
        /// </summary>
        private static bool readXml(string pPath)
        {
            int count = 0;

            XmlReader reader = XmlReader.Create(pPath);

            JalvaVel.LordaliaWCF.Structs.DBScriptInfo script = new JalvaVel.LordaliaWCF.Structs.DBScriptInfo();

            while (reader.Read())
            {
                // Any element with attributes starts a new script, so an attribute on a child
                // element would reset the fields read so far. A missing id makes GetAttribute
                // return null, which Convert.ToInt32 turns into 0.
                if (reader.HasAttributes)
                {
                    script = new JalvaVel.LordaliaWCF.Structs.DBScriptInfo();
                    script.mScriptID = Convert.ToInt32(reader.GetAttribute("id"));
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // ReadString reads the element's text and moves the reader past it.
                        case "script_name": script.mName = reader.ReadString(); break;
                        // Convert.ToBoolean accepts only true or false in any case. Any other text
                        // throws, and the exception leaves UpdateDBScripts, ending the import.
                        case "replication_only": script.mReplicationOnly = Convert.ToBoolean(reader.ReadString()); break;
                        case "sql_script":
                            // Names are cut to their first 50 characters before saving, so a
                            // 60-character name loses its last 10.
                            if (script.mName.Length > 50) script.mName = script.mName.Substring(0, 50);
                            script.mScript = reader.ReadString(); 
                            // saveToDB either returns 1 or throws, so count equals the number of
                            // sql_script elements handed to the server.
                            count += saveToDB(script); 
                            break;
                    }
                }
            }
            reader.Close();

            return count > 0;
        }

        /// <summary>
        /// Returns the text of the first element named pPath, or, when pPath starts with '@', the
        /// value of that attribute on the root script element. Returns an empty string when nothing
        /// matches. Every '&amp;' is turned into '&amp;amp;' before parsing so raw ampersands load.
        /// Entities already written out are encoded twice, so '&amp;lt;' reads back as the literal
        /// text '&amp;lt;'.
        /// </summary>
        private static string getSingleNode(string pXML, string pPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(pXML.Replace("&", "&amp;"));
            XmlNode node;
            if (pPath.StartsWith("@"))
                node = doc.SelectSingleNode("script/" + pPath);      // effects xml attribute
            else
                node = doc.GetElementsByTagName(pPath)[0];      // effects xml node
            string ret = string.Empty;
            if (node != null)
            {
                if (pPath.StartsWith("@"))
                    ret = node.Value;
                else
                    ret = node.InnerText;
            }
            return ret;
        }

        /// <summary>
        /// Inserts the script only when no row has its ScriptID. Re-importing the same XML
        /// therefore leaves existing rows as they are and still counts 1. Single quotes in the name
        /// and script are doubled so the text stays inside the SQL literals.
        /// </summary>
        private static int saveToDB(JalvaVel.LordaliaWCF.Structs.DBScriptInfo pScript)
        {
            string comm;
            int ret = 0;
            try
            {
                comm = "IF NOT EXISTS (SELECT * FROM SsScripts WHERE ScriptID=" + pScript.mScriptID + ") BEGIN " +
                       "INSERT INTO SsScripts (ScriptID,Name,ReplicationOnly,Script) " +
                       "VALUES ('" + SQLSetIdStr(pScript.mScriptID) + "','" + pScript.mName.Replace("'", "''") + "','" +
                       SQLBoolean(pScript.mReplicationOnly) + "','" + pScript.mScript.Replace("'", "''") + "') END";
                DBServer.SetDataSet1(comm);
                ret = 1;
            }
            catch (Exception e)
            {
                // Rethrows with the same message and the original as the inner exception, so the
                // failure reaches the caller of UpdateDBScripts.
                throw new Exception(e.Message, e);
            }
            return ret;
        }

        /// <summary>
        /// Has the server load the stored scripts into the collection, and runs them for the venue
        /// if any were loaded. On a failed run it shows a message and calls Application.Exit. That
        /// call returns to this method, so true is still returned.
        /// </summary>
        private static bool runScripts(int pVenueID)  // returns Do restart
        {
            LordaliaWCF.SdlDBScripts scripts = new LordaliaWCF.SdlDBScripts();
            if (DBServer.LoadScripts(ref scripts) > 0)
            {
                if (!DBServer.ExecuteScripts(ref scripts, pVenueID))
                {
                    MessageBox.Show(@"Could not run MetaUpdate on database...", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Application.Exit();
                }
                return true;                      // Restart : A new application or MetaUpdates run
            }
            else return false;                     // Continue : No changes made
        }

        /// <summary>
        /// Stores DWORD 11001 under this executable's name in the browser emulation key, so
        /// WebBrowser controls in the process render as IE11. The write is skipped when that exact
        /// value is already present. It needs write access to LocalMachine, and any failure,
        /// including a missing key, is silent.
        /// </summary>
        private void setIEKeyforWebBrowserControl()
        {
            RegistryKey RegKey = null;
            try
            {
                // Entries are keyed by the file name of the executable; a process named X gives
                // the entry name X.exe.
                string fileName = Process.GetCurrentProcess().ProcessName + ".exe";

                // On 64-bit Windows the settings for 32-bit processes live under Wow6432Node.
                // Is64bitOS decides which path is used.
                if (Is64bitOS())
                    RegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);
                else
                    RegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);

                if (RegKey == null) return;

                // Convert.ToString of a missing value (null) gives an empty string. That never
                // equals "11001", so the value is then written.
                string value = Convert.ToString(RegKey.GetValue(fileName));

                int effectiveMode = 11001; //force IE11!

                if (value == effectiveMode.ToString())
                {
                    RegKey.Close();
                    return;
                }
                RegKey.SetValue(fileName, effectiveMode, RegistryValueKind.DWord);
            }
            catch {}
            finally
            {
                if (RegKey != null)
                    RegKey.Close();
            }            
        }

        #endregion
        
        #region Properties
        public static PMS2WEB.PMS2WEB PMS2WEB
        {
            get { return mPMS2WEB; }
        }

        public static LANBERIX.LANBERIX LANBERIX
        {
            get { return mLANBERIX; }
        }

        public static GuestAPI.GuestAPI GuestAPI
        {
            get { return mGuestAPI; }
        }

        /// <summary>
        /// Null until CreateChannelFactory has run. Every database helper in this file calls
        /// through it, so the constructor must have finished with a non-web app type first.
        /// </summary>
        public static ILordaliaServer DBServer
        {
            get { return mDBServer; }
        }

        public static Enums.ShAppTypes CurrentApp
        {
            get { return mCurrentApp; }
        }

        /// <summary>
        /// Returns the first IPv4 address in this host's DNS entry, or the first address of any
        /// kind when none is IPv4. Throws when the entry lists no addresses.
        /// </summary>
        public static string GetCurrentIP()
        {
            string hostName = Dns.GetHostName();
            IPHostEntry hostEntry  = Dns.GetHostEntry(hostName);
            IPAddress address = hostEntry.AddressList[0];
           // Loop through the IP addresses and see if one of them is IPv4
           for (int i = 0; i < hostEntry.AddressList.Length; i++)                {
              if (hostEntry.AddressList[i].AddressFamily ==              System.Net.Sockets.AddressFamily.InterNetwork)                {
                 address = hostEntry.AddressList[i];
                 break;               }
           }
            
           return address.ToString();              
        }


        #endregion
        
        #region Methods

        /// <summary>
        /// Downloads pFilename.zip from the backup folder on the FTP server into DataBase\Backup
        /// under the application's base directory. Returns false and logs the exception on any
        /// failure, for example a missing local folder.
        /// </summary>
        public static bool DownloadBackupFile(string pFilename)
        {
            try
            {
            WebClient client = new WebClient();
            client.Credentials = new NetworkCredential("FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER");
            client.DownloadFile(new Uri(String.Format("ftp://{0}:{1}/{2}", "files.vendor.example", 21, "Client_Backups/" + pFilename + ".zip")), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataBase", "Backup", pFilename + ".zip"));

                 WriteLog("Database uploaded succesfully", SdlDB.LogType.System);
                 return true;
            }
            catch (Exception ex)
            {
                WriteLog(ex, SdlDB.LogType.System);
                return false;
            }
        }
        /// <summary>
        /// Closes every process whose name starts with SH, in any case, except processes whose name
        /// matches this application's product name. KillProcess then handles all processes of that
        /// name, so a name shared by several processes is processed once for each of them.
        /// </summary>
        public static void killLordaliaApps()
        {
            Process[] processCollection = Process.GetProcesses();
            if (processCollection != null)
            {
                foreach (Process p in processCollection)
                {
                    // Names are trimmed and upper-cased before comparing, so case differences
                    // neither spare nor target a process.
                    if (p.ProcessName.Trim().ToUpper() != Application.ProductName.Trim().ToUpper())
                    {
                        if (p.ProcessName.Trim().Substring(0,2).ToUpper() == "SH")
                        {
                            KillProcess(p.ProcessName);
                        }
                    }
                }
            }
        }

        public static bool IsConnectedToInternet()
        {
            // The host comes from the InternetCheckHost application setting.
            return IsConnectedToInternet(global::JalvaVel.Properties.Settings.Default.InternetCheckHost);
        }

        /// <summary>
        /// Counts a successful DNS lookup as being online; no connection to the host is made. A
        /// cached or local resolution therefore counts as connected, and any lookup error as
        /// offline.
        /// </summary>
        public static bool IsConnectedToInternet(string pWebUrl)
        {
            try
            {
                IPHostEntry entry = Dns.GetHostEntry(pWebUrl.Trim());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the reply from the NIST daytime service on TCP port 13 and converts its UTC date
        /// and time to local time. Falls back to DateTime.Now when offline, on any error, or when
        /// the reply's health field is not 0.
        /// </summary>
        public static DateTime GetNISTDate()
        {
            if (!IsConnectedToInternet()) return DateTime.Now;

            DateTime ret = DateTime.Now;
            Random rand = new Random();
            try
            {
                string strNistResult = string.Empty;

                using (StreamReader reader = new StreamReader(new TcpClient("time.nist.gov", 13).GetStream()))
                {
                    strNistResult = reader.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(strNistResult))
                {
                    // The reply is split on single spaces: field 1 holds a two-digit-year date,
                    // field 2 the time and field 5 the health code. Fewer than six fields falls
                    // through to the local clock.
                    string[] data = strNistResult.Split(' ');
                    if (data.Length >= 6)
                    {
                        string dataItem = data[5];
                        if (dataItem == "0")
                        {
                            string[] dtparts = data[1].Split('-');
                            string[] tmparts = data[2].Split(':');

                            // The year has two digits, so 2000 is added. The DateTime is built
                            // with Unspecified kind, which ToLocalTime treats as UTC, so the
                            // server time is shifted into the local zone.
                            DateTime utcTime = new DateTime(Convert.ToInt32(dtparts[0]) + 2000, Convert.ToInt32(dtparts[1]), Convert.ToInt32(dtparts[2]),
                                                            Convert.ToInt32(tmparts[0]), Convert.ToInt32(tmparts[1]), Convert.ToInt32(tmparts[2]));

                            ret = utcTime.ToLocalTime();
                            return ret;
                        }
                    }
                }
            }
            catch
            {
                ret = DateTime.Now;
            }
            return ret;
        }

        /// <summary>
        /// Asks each process of this name to close its main window, and kills it when that request
        /// cannot be sent. A successful CloseMainWindow only posts the close, so the process may
        /// still be running on return. All errors are ignored.
        /// </summary>
        static void KillProcess(string processName)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                    {
                        // Close failed.
                        process.Kill();
                    }
                }
            }
            catch
            {
            }
        }

        public static bool Active
        {
            get { return mActive; }
            set { mActive = value; }
        }

        /// <summary>
        /// The getter adds the platform separator when it is missing and stores the result back, so
        /// "Reports" reads as "Reports\" on Windows.
        /// </summary>
        public static string DefaultReportsPath
        {
            get
            {
                if (!mReportsPath.EndsWith(Path.DirectorySeparatorChar.ToString())) mReportsPath = mReportsPath + Path.DirectorySeparatorChar;
                return mReportsPath;
            }
            set
            {
                mReportsPath = value;
            }
        }

        /// <summary>
        /// Set by readConfiguration from the AutoSave setting, defaulting to true.
        /// </summary>
        public static bool AutoSave { get; set; }

        public static string SQLBoolean(bool doTRUE)
        {
            return doTRUE ? "1" : "0";
        }

        /// <summary>
        /// Builds a quoted SQL literal. Null or blank text gives NULL when allowed, and the literal
        /// '?' otherwise. Other text is trimmed, and each straight single quote becomes a
        /// typographic one, so the stored text differs from the input: it's becomes 'it’s'.
        /// </summary>
        public static string SQLString(string source, bool mayNull)
        {
            string strResult;
            if (source == null)
                return (mayNull ? "NULL" : "'?'");
            else
            {
                strResult = source.Trim();
                if (!(strResult.Length > 0)) strResult = "";
            }

            if (strResult == "")
                return (mayNull ? "NULL" : "'?'");

            strResult = strResult.Replace("'", "’");    // Replace single quote
            strResult = "'" + strResult + "'";

            return strResult;
        }

        /// <summary>
        /// The parameter-value counterpart of SQLString, returned without surrounding quotes. Blank
        /// text gives DBNull.Value or "?"; other text is trimmed and has its quotes replaced the
        /// same way.
        /// </summary>
        public static object SQLStringPar(string pString, bool mayNull)
        {
            if (pString != null)
                pString = pString.Trim();

            if ((pString == null) || (pString.Length <= 0))
                return (mayNull ? DBNull.Value : (Object)"?");
            string result = pString.Trim().Replace("'", "’");    // Replace single quote
            return result;
        }

        /// <summary>
        /// Returns the first table, or a new empty table for a null or table-less set, so callers
        /// can walk Rows without null checks.
        /// </summary>
        public static DataTable GetDataSetTable(DataSet pDataSet)
        {
            if (pDataSet == null)
                return new DataTable();
            if (!(pDataSet.Tables.Count > 0))
                return new DataTable();
            return pDataSet.Tables[0];
        }

        public static string GetSQLParamString(List<LordaliaWCF.Structs.DBParam> pParameters)
        {
            StringBuilder sb = new StringBuilder();

            foreach (LordaliaWCF.Structs.DBParam param in pParameters)
            {
                sb.Append("DECLARE " + param.Name);
                // Only VarChar and NVarChar are given a (MAX) length.
                sb.Append(" AS " + param.DBType.ToString() + ((param.DBType == SqlDbType.VarChar || param.DBType == SqlDbType.NVarChar) ? "(MAX)" : ""));
                sb.Append(" SET " + param.Name);
                sb.Append("=");
                switch (param.DBType)
                {
                    case SqlDbType.DateTime:
                        // The invariant culture keeps the ':' and '.' separators fixed on any
                        // machine culture. Value must be a boxed DateTime, or the cast throws.
                        string dt = ((DateTime)param.Value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                        sb.Append("'" + dt + "'");
                        break;
                    case SqlDbType.Date:
                        // Hyphens are literal in custom formats, so this date text does not depend
                        // on the culture.
                        string d = ((DateTime)param.Value).ToString("yyyy-MM-dd");
                        sb.Append("'" + d + "'");
                        break;
                    case SqlDbType.Time:
                        string t = ((DateTime)param.Value).ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
                        sb.Append("'" + t + "'");
                        break;
                    case SqlDbType.Text:
                        // Text, like the string types below, has its single quotes doubled so the
                        // value stays inside the literal.
                        sb.Append("'" + Convert.ToString(param.Value).Replace("'", "''") + "'");
                        break;
                    case SqlDbType.NVarChar:
                    case SqlDbType.Char:
                    case SqlDbType.NText:
                    case SqlDbType.VarChar:
                        sb.Append("'" + Convert.ToString(param.Value).Replace("'", "''") + "'");
                        break;
                    default:
                        // Numbers and every other type go in unquoted, as their ToString text.
                        sb.Append(param.Value);
                        break;
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null or DBNull reads as -1, the same "no id" value that SQLSetIdParm and SQLSetIdStr
        /// turn back into NULL.
        /// </summary>
        public static int SQLGetId(object pDBField)
        {
            return (!(pDBField != DBNull.Value && (pDBField != null))) ? -1 : Convert.ToInt32(pDBField);
        }

        /// <summary>
        /// Same as SQLGetId, except a missing value reads as 0.
        /// </summary>
        public static int SQLGetZeroId(object pDBField)
        {
            return (!(pDBField != DBNull.Value && (pDBField != null))) ? 0 : Convert.ToInt32(pDBField);
        }

        /// <summary>
        /// A missing value reads as false; other values go through Convert.ToBoolean.
        /// </summary>
        public static bool SQLGetBoolean(object pDBField)
        {
            return (pDBField != DBNull.Value && (pDBField != null)) && Convert.ToBoolean(pDBField);
        }

        public static string SQLGetString(object pDBField)
        {
            return (!(pDBField != DBNull.Value && (pDBField != null))) ? "" : pDBField.ToString();
        }

        public static decimal SQLGetDecimal(object pDBField)
        {
            return (!(pDBField != DBNull.Value && (pDBField != null))) ? decimal.Zero : Convert.ToDecimal(pDBField);
        }

        public static double SQLGetDouble(object pDBField)
        {
            return (!(pDBField != DBNull.Value && (pDBField != null))) ? 0.0 : Convert.ToDouble(pDBField);
        }

        /// <summary>
        /// Null, DBNull and any date earlier than the SQL datetime minimum all come back as that
        /// minimum. DateTime.MinValue therefore becomes SqlDateTime.MinValue, which a SQL datetime
        /// column accepts.
        /// </summary>
        public static DateTime SQLGetDateTime(object pDBField)
        {
            DateTime ret = ((pDBField == DBNull.Value) || (pDBField == null)) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(pDBField);

            return ((ret < SqlDateTime.MinValue.Value) ? SqlDateTime.MinValue.Value : ret);
        }

        /// <summary>
        /// Negative ids become DBNull.Value for a command parameter; 0 and above pass through
        /// unchanged.
        /// </summary>
        public static object SQLSetIdParm(int id)
        {
            if (id < 0)
                return DBNull.Value;
            return id;
        }

        /// <summary>
        /// The text form of SQLSetIdParm: negative ids become NULL, and others become their digits.
        /// </summary>
        public static string SQLSetIdStr(int id)
        {
            return id < 0 ? "NULL" : id.ToString();
        }

        /// <summary>
        /// Wraps a SQL expression so the server drops its time part: the days since day 0 are
        /// counted and added back to day 0, giving midnight of the same date. The argument is SQL
        /// text, such as a column name, not a value.
        /// </summary>
        public static String SQLSetDateNoTimeStr(string pDBField)
        {
            return "DATEADD(dd, DATEDIFF(dd, 0, " + pDBField + "), 0)";
        }

        public static string SQLNull()
        {
            return "NULL";
        }

        /// <summary>
        /// The result changes daily: "sem" followed by the product of the local day and month
        /// numbers.
        /// </summary>
        public static string getSuperPassword()
        {
            int numVal = DateTime.Now.Day * DateTime.Now.Month;
            string ret = @"sem" + numVal;
            return ret;
        }

        /// <summary>
        /// Built from the local clock as day × hour + month, so the value changes every hour.
        /// </summary>
        public static string getLordaliaPassword()
        {
            int numval = ((DateTime.Now.Day * DateTime.Now.Hour) + DateTime.Now.Month);
            return numval.ToString();
        }

        /// <summary>
        /// Checks for a variable that only 64-bit Windows defines. A 32-bit process on 64-bit
        /// Windows also sees it.
        /// </summary>
        public static bool Is64bitOS()
        {
            return Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null;
        }

        /// <summary>
        /// Compares the lower-cased message with fixed connection-failure phrases. On a match it
        /// shows a message, sets IgnoreException, requests Application.Exit and returns true. A
        /// null exception or any other message returns false and leaves handling to the caller.
        /// Only the outer message is checked, not inner exceptions.
        /// </summary>
        public static bool CheckServerError(Exception pException) //app will end if there is an serious connection error!
        {
            if ((pException != null) && (!string.IsNullOrEmpty(pException.Message)))
            {
                // The phrases must stay lower case, since only the message is lowered. The first
                // phrase includes the three dots that readConfiguration and GetDBServer add when
                // they wrap an error, so those wrapped errors match it.
                if ((pException.Message.ToLower().Contains("no connection could be made...")) ||
                            (pException.Message.ToLower().Contains("could not connect to")) ||
                            (pException.Message.ToLower().Contains("connection attempt failed")) ||
                            (pException.Message.ToLower().Contains("could not find endpoint element")) ||
                            (pException.Message.ToLower().Contains("no configuration file was found for your application")) ||
                            (pException.Message.ToLower().Contains("no endpoint element matching this name could be found in the client element")) ||
                            (pException.Message.ToLower().Contains("no endpoint listening at")) ||
                            (pException.Message.ToLower().Contains("remote name could not be resolved")) ||
                            (pException.Message.ToLower().Contains("no connection could be made because the target machine actively refused it")) ||
                            (pException.Message.ToLower().Contains("an incorrect address or soap action")) ||
                            (pException.Message.ToLower().Contains("underlying connection")))
                {
                    MessageBox.Show("Could not connect to server.\n\nCheck your connection and try again !",
                                    "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    IgnoreException = true;
                    Application.Exit();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This hook and the login, logout, reload and exit hooks below have empty bodies, so
        /// calling them does nothing.
        /// </summary>
        public static void appEnding()
        {
        }

        public static void appLogin(int venueID, int userID)
        {
        }

        public static void appLogout()
        {
        }

        public static void appsBookingsChanged(int venueID)
        {
            // Asks subscribers to refresh bookings only; venueID is passed in but not read.
            if (evRefreshCalender != null) evRefreshCalender(false, true);
        }

        public static void appsProductsChanged(int venueID)
        {
            // Asks subscribers to refresh products only.
            if (evRefreshCalender != null) evRefreshCalender(true, false);
        }

        public static void appBookingsReloaded()
        {
        }

        public static void appProductsReloaded()
        {
        }

        public static void appsMustExit(int venueID, string mustExitReason)
        {
        }

        public static int[] appLoggedonUserIDs()
        {
            // Returns null rather than an empty array, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Loads Semper.config from the base directory and fills in the server address when it is
        /// missing. It then reads the reports path and AutoSave, registers each configured bank
        /// terminal with SdlBankTerminals, and builds the server channel. Any failure writes a
        /// template settings file, Lordalia.default, and rethrows with a "No Connection could be
        /// made..." message that CheckServerError recognises.
        /// </summary>
        private bool readConfiguration()
        {
            try
            {
                string terminalType;
                Config config = new Config();
                config.ReadXml(@AppDomain.CurrentDomain.BaseDirectory + @"\Semper.config");
                string hostAddress = "";

                if (config.AppSettings[0].IsDBServerStringNull())
                {
                    // Takes the text before the first backslash or semicolon of the connection
                    // string, removes "Data Source=" and adds port 8000. "Data
                    // Source=DBHOST\inst;..." gives "DBHOST:8000", and "/LordaliaServer" is then
                    // appended.
                    hostAddress = config.AppSettings[0].ConnectionString.Substring(0, config.AppSettings[0].ConnectionString.IndexOfAny(new char[] { '\\', ';' })).Replace("Data Source=", "") + ":8000";
                    config.AppSettings[0].DBServerString = hostAddress + "/LordaliaServer"; 
                    config.WriteXml("Lordalia.config"); //update config file
                }

                hostAddress = config.AppSettings[0].DBServerString;
                DefaultReportsPath = config.AppSettings[0].IsReportsPathNull() ? "" : config.AppSettings[0].ReportsPath.Trim();
                // AutoSave is true when the setting is missing or empty. Otherwise
                // Convert.ToBoolean must parse it, and a bad value throws into the catch below.
                AutoSave = ((config.AppSettings[0].IsAutoSaveNull() || string.IsNullOrEmpty(config.AppSettings[0].AutoSave)) || Convert.ToBoolean(config.AppSettings[0].AutoSave));
                
                if (config.TerminalSettings != null)
                {
                    for (int i = 0; i < config.TerminalSettings.Count; i++)
                    {
                        SdlBankTerminals.BankTerminalInfo info;
                        info.mTermName = config.TerminalSettings[i].TerminalName.Trim();
                        info.mTermID = config.TerminalSettings[i].TerminalID.Trim();
                        // Only the text VCS maps to a known bank type; any other value stays
                        // Unknown.
                        info.mTermType = SdlBankTerminals.BankswitchType.Unknown;
                        info.mPort = config.TerminalSettings[i].PortNumber;
                        terminalType = config.TerminalSettings[i].TerminalType.Trim();
                        if (terminalType == "VCS") info.mTermType = SdlBankTerminals.BankswitchType.VCS;
                        // A null URL column is stored as empty text.
                        if (config.TerminalSettings[i].IsTerminalURLNull())
                            info.mTermURL = string.Empty;
                        else
                            info.mTermURL = config.TerminalSettings[i].TerminalURL;
                        SdlBankTerminals.addBankTerminal(info);
                    }
                }
                // The channel is built last, so the settings above are already applied even when
                // building it fails.
                CreateChannelFactory(hostAddress);
            }
            catch (Exception E)
            {
                // The template holds example host, catalog and path values. It is written to the
                // current directory, which initialise set to the startup folder.
                Config create = new Config();
                create.AppSettings.AddAppSettingsRow(
                                                        "DB_MACHINE:8000/LordaliaServer",
                                                        @"Data Source=DB_MACHINE\lordalia;Initial Catalog=Lordalia0101b;Provider=SQLOLEDB.1;",
                                                        @"C:\LordaliaReportsPath\",
                                                        @"C:\lm2000\",
                                                        "true");
                create.WriteXml("Lordalia.default");
                throw new Exception("No Connection could be made...\n" + E.Message, E);
            }
            return true;
        }

        /// <summary>
        /// Builds the client channel to the server and stores it in mDBServer. A development PC
        /// gets plain HTTP on localhost:8523; otherwise it uses net.tcp to pHostAddress with
        /// security off, raised quotas and four-day timeouts. Under Mono the channel is buffered
        /// and wrapped in OneCallAtATime. Failures are rethrown.
        /// </summary>
        public static bool CreateChannelFactory(string pHostAddress)
        {
            try
            {
                ChannelFactory<ILordaliaServer> cf;
                if (SdlCache.IsLordaliaDevelopmentPC())
                {
                    string endpointAddress = "http://localhost:8523/LordaliaServer";
                    BasicHttpBinding binding = new BasicHttpBinding();
                    binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                    binding.Security.Mode = BasicHttpSecurityMode.None;
                    // Buffer, pool and message limits are all set to Int32.MaxValue, so large
                    // results are not rejected for their size.
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.MaxBufferPoolSize = binding.MaxReceivedMessageSize = Int32.MaxValue;
                    binding.ReaderQuotas.MaxDepth = 1024;
                    binding.ReaderQuotas.MaxBytesPerRead =
                    binding.ReaderQuotas.MaxNameTableCharCount =
                    binding.ReaderQuotas.MaxStringContentLength =
                    binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                    // TimeSpan(4, 0, 0, 0) is four days, so long server operations are not cut off
                    // by the send or receive timeout.
                    binding.ReceiveTimeout = new TimeSpan(4, 00, 00, 00);
                    binding.SendTimeout = new TimeSpan(4, 00, 00, 00);

                    cf = new ChannelFactory<ILordaliaServer>(binding, endpointAddress);
                }
                else
                {

                    NetTcpBinding tcpBinding = new NetTcpBinding();
                    tcpBinding.MaxBufferPoolSize = Int32.MaxValue;
                    tcpBinding.MaxBufferSize = Int32.MaxValue;
                    // Caps the pooled net.tcp connections of this binding at 10.
                    tcpBinding.MaxConnections = 10;
                    tcpBinding.MaxReceivedMessageSize = int.MaxValue;
                    tcpBinding.PortSharingEnabled = false;
                    tcpBinding.TransactionFlow = false;
                    tcpBinding.ListenBacklog = Int32.MaxValue;

                    tcpBinding.Security.Mode = SecurityMode.None;
                    tcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                    tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                    tcpBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;

                    // Mono's NetTcpBinding has no reliable session (null); off is its default.
                    if (tcpBinding.ReliableSession != null) tcpBinding.ReliableSession.Enabled = false;

                    tcpBinding.ReaderQuotas.MaxDepth = 1024;
                    tcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    tcpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                    tcpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                    tcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    
                    tcpBinding.SendTimeout = new TimeSpan(4, 00, 00, 00);
                    tcpBinding.ReceiveTimeout = new TimeSpan(4, 00, 00, 00);

                    // Mono's net.tcp answers only the first call of a streamed channel (the next fails with "Preamble Ack
                    // Record is expected"); buffered, as LordaliaServer's endpoint is under Mono, carries every call.
                    tcpBinding.TransferMode = Type.GetType("Mono.Runtime") == null ? TransferMode.Streamed : TransferMode.Buffered;

                    cf = new ChannelFactory<ILordaliaServer>(tcpBinding, "net.tcp://" + pHostAddress);
                }
                // The DataContractSerializer limits how many objects one message may hold. Raising
                // that limit on every operation lets large object graphs through.
                foreach (OperationDescription op in cf.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                // Opens nothing yet: the WCF channel connects when the first call is made through
                // it.
                mDBServer = cf.CreateChannel();
                // Mono's CreateChannel leaves an ambient transaction on this thread, which the database connections
                // opened on it later (BelraBex's) would join and keep open.
                System.Transactions.Transaction.Current = null;
                // After the transaction is cleared, the channel is wrapped under Mono. From then
                // on every DBServer call goes through the proxy's Invoke, which runs one call at a
                // time under a lock. A server fault reaches the caller as the inner exception
                // rather than a TargetInvocationException.
                if (Type.GetType("Mono.Runtime") != null) mDBServer = (ILordaliaServer)new OneCallAtATime(mDBServer).GetTransparentProxy();
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Uses the same address logic as readConfiguration but builds no channel. Returns
        /// DBServerString, filling it from the connection string when missing. Throws when the file
        /// is missing or has no AppSettings row.
        /// </summary>
        public static string getHostAddress()
        {
            Config config = new Config();
            config.ReadXml(@AppDomain.CurrentDomain.BaseDirectory + @"\Semper.config");
            string hostAddress = "";

            if (config.AppSettings[0].IsDBServerStringNull())
            {
                hostAddress = config.AppSettings[0].ConnectionString.Substring(0, config.AppSettings[0].ConnectionString.IndexOfAny(new char[] { '\\', ';' })).Replace("Data Source=", "") + ":8000";
                config.AppSettings[0].DBServerString = hostAddress + "/LordaliaServer";
                config.WriteXml("Lordalia.config"); //update config file
            }

            hostAddress = config.AppSettings[0].DBServerString;
            return hostAddress; 
        }

        /// <summary>
        /// Builds a separate net.tcp channel to pUrl with the same settings as the non-development
        /// branch of CreateChannelFactory. The channel is returned as is and mDBServer is left
        /// unchanged; unlike there, there is no Mono wrapper and no transaction reset. Any failure
        /// is rethrown with the "No Connection could be made..." prefix.
        /// </summary>
        public static ILordaliaServer GetDBServer(string pUrl)
        {
            #region Configuration
            try
            {
                ChannelFactory<ILordaliaServer> cf;

                NetTcpBinding tcpBinding = new NetTcpBinding();
                tcpBinding.MaxBufferPoolSize = Int32.MaxValue;
                tcpBinding.MaxBufferSize = Int32.MaxValue;
                tcpBinding.MaxConnections = 10;
                tcpBinding.MaxReceivedMessageSize = int.MaxValue;
                tcpBinding.PortSharingEnabled = false;
                tcpBinding.TransactionFlow = false;
                tcpBinding.ListenBacklog = Int32.MaxValue;

                tcpBinding.Security.Mode = SecurityMode.None;
                tcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                tcpBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;

                // Mono's NetTcpBinding has no reliable session (null); off is its default.
                if (tcpBinding.ReliableSession != null) tcpBinding.ReliableSession.Enabled = false;

                tcpBinding.ReaderQuotas.MaxDepth = 1024;
                tcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                tcpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                tcpBinding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                tcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;

                tcpBinding.SendTimeout = new TimeSpan(4, 00, 00, 00);
                tcpBinding.ReceiveTimeout = new TimeSpan(4, 00, 00, 00);

                // Mono's net.tcp answers only the first call of a streamed channel (the next fails with "Preamble Ack
                    // Record is expected"); buffered, as LordaliaServer's endpoint is under Mono, carries every call.
                    tcpBinding.TransferMode = Type.GetType("Mono.Runtime") == null ? TransferMode.Streamed : TransferMode.Buffered;

                // pUrl is host:port/path without a scheme; the net.tcp scheme is added here.
                cf = new ChannelFactory<ILordaliaServer>(tcpBinding, "net.tcp://" + pUrl);


                foreach (OperationDescription op in cf.Endpoint.Contract.Operations)
                {
                    DataContractSerializerOperationBehavior dataContractBehavior = op.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }
                return cf.CreateChannel();
            }
            catch (Exception E)
            {
                throw new Exception("No Connection could be made...\n" + E.Message, E);
            }
            #endregion
        }

        /// <summary>
        /// Reads key=value lines from LordaliaIXVIZO.config beside this assembly, first creating
        /// the file with default GuestAPI and LANBERIX service URLs when it is absent. It sets
        /// those clients' Url and the IXVIZO connection string. Reading stops at the first blank
        /// line, so entries after it are ignored.
        /// </summary>
        private void readIXVIZOConfig()
        {
            string line = "";
            string configFile = Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(SdlDB)).CodeBase).LocalPath) + Path.DirectorySeparatorChar + "LordaliaIXVIZO.config";
            configFile = configFile.Replace("file:\\", "");
            try
            {
                if (!File.Exists(configFile))
                {
                    FileStream fs = new FileStream(configFile, FileMode.Create, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs);                    
                    sw.WriteLine("GuestAPI=https://services.vendor.example/GuestAPI/GuestAPI.asmx");
                    sw.WriteLine("LANBERIX=https://services.vendor.example/LanbeRix/LanbeRix.asmx");
                    sw.Close();
                    fs.Close();
                }
                using (StreamReader sr = new StreamReader(configFile))
                {
                    line = sr.ReadLine();
                    while (line != null && line.Trim() != "")
                    {
                        // Contains, not StartsWith, is used for the two URL keys, and Replace
                        // removes the key text wherever it appears in the line.
                        if (line.Contains("GuestAPI="))
                        {
                            mGuestAPI.Url = line.Replace("GuestAPI=", "");
                        }
                        if (line.Contains("LANBERIX="))
                        {
                            mLANBERIX.Url = line.Replace("LANBERIX=", "");
                        }
                        // Substring keeps everything after the first "IXVIZO=", including any
                        // further '=' characters in the connection string.
                        if (line.StartsWith("IXVIZO="))
                        {
                            mIXVIZOConnectionString = line.Substring("IXVIZO=".Length);
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            catch (Exception E)
            {
                throw new Exception("Error reading / creating connection file", E);
            }
        }

        /// <summary>
        /// Writes a minimal Lordalia.config in the current directory, pointing at serverName with a
        /// reports share on that server. It writes only when the file is absent or recreate is
        /// true, and returns whether it wrote. The Reports folder under the startup path is shared
        /// on every call, before the empty-name check.
        /// </summary>
        public static bool writeToConfig(string serverName, bool recreate)
        {
            string fileName = "Lordalia.config";
            // For server DBHOST this gives ConnectionString "Data Source=DBHOST;Initial
            // Catalog=..." and ReportsPath \\DBHOST\Reports\.
            string settingsLine = "  <AppSettings ConnectionString=\"Data Source=" + serverName + ";Initial Catalog=Lordalia0101b;\" ReportsPath=\"\\\\" + serverName + "\\Reports\\\"/>";

            //Create shared folder for reports
            shareFolder(Application.StartupPath + "\\Reports", "Reports");  

            // An empty name writes nothing, but the share request above has already run.
            if (serverName == string.Empty) return false;

            if (!File.Exists(fileName))
            {
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    writer.WriteLine("<?xml version=\"1.0\" standalone=\"yes\"?>");
                    writer.WriteLine("<Config xmlns=\"http://tempuri.org/Config.xsd\">");
                    writer.WriteLine(settingsLine);
                    writer.WriteLine("</Config>");
                    writer.Close();
                    return true;
                }
            }
            if (recreate)
            {
                // The old file is deleted first, so the new one holds only the single settings
                // line.
                File.Delete(fileName);
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    writer.WriteLine("<?xml version=\"1.0\" standalone=\"yes\"?>");
                    writer.WriteLine("<Config xmlns=\"http://tempuri.org/Config.xsd\">");
                    writer.WriteLine(settingsLine);
                    writer.WriteLine("</Config>");
                    writer.Close();
                    return true;
                }
            }
            return false;
        }
#endregion
        
        #region Database and Files
        public static void WriteLog(string pMessage, LogType pLogType)
        {
            WriteLog(pMessage, null, pLogType);
        }

        public static void WriteLog(Exception pException, LogType pLogType)
        {
            WriteLog("", pException, pLogType);
        }

        /// <summary>
        /// Appends a line with the time and the executable's version to
        /// Logs\&lt;TYPE&gt;-MMyyyy.log under the startup folder. The message and/or the
        /// exception's message and stack trace follow, plus one level of inner exception. The whole
        /// body is inside a catch-all, so logging never throws to the caller, and a failed write is
        /// lost.
        /// </summary>
        public static void WriteLog(string pMessage, Exception pException, LogType pLogType)
        {
            try
            {
                // With no message and no exception there is nothing to write.
                if (string.IsNullOrEmpty(pMessage) && (pException == null)) return;

                // GOA and eGuest entries are prefixed with the GuestAPI client's URL.
                if ((pLogType == LogType.GOA) || (pLogType == LogType.eGuest))
                    pMessage = GuestAPI.Url + " -- " + pMessage;

                string logFile = Path.Combine(Application.StartupPath, "Logs");

                if (!Directory.Exists(logFile))
                {
                    Directory.CreateDirectory(logFile);
                }

                logFile = logFile + Path.DirectorySeparatorChar;

                // Most cases give the upper-cased enum name; eGuest and Debug keep their own case.
                // The default upper-cases any other value.
                switch (pLogType)
                {
                    case LogType.CMS: logFile = logFile + @"CMS"; break;
                    case LogType.CRS: logFile = logFile + @"CRS"; break;
                    case LogType.POS: logFile = logFile + @"POS"; break;
                    case LogType.RES: logFile = logFile + @"RES"; break;
                    case LogType.SRV: logFile = logFile + @"SRV"; break;
                    case LogType.System: logFile = logFile + @"SYSTEM"; break;
                    case LogType.API: logFile = logFile + @"API"; break;
                    case LogType.Otrum: logFile = logFile + @"OTRUM"; break;
                    case LogType.GOA: logFile = logFile + @"GOA"; break;
                    case LogType.eGuest: logFile = logFile + @"eGuest"; break;
                    case LogType.Debug: logFile = logFile + @"Debug"; break;
                    case LogType.NBI: logFile = logFile + @"NBI"; break;
                    case LogType.Payments: logFile = logFile + @"PAYMENTS"; break;
                    default: logFile = logFile + pLogType.ToString().ToUpper(); break;
                }

                // Month first, then the four-digit year, so there is one file per type per month;
                // a System entry in March goes to SYSTEM-03 followed by the year.
                logFile = logFile + @"-" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yyyy") + ".log";

                // FileMode.Append creates the file when it is absent and writes at its end.
                FileStream stream = new FileStream(logFile, FileMode.Append, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream);

                // The version is read from the executable's assembly on every call.
                string version = AssemblyName.GetAssemblyName(Application.ExecutablePath).Version.ToString();
                writer.WriteLine(DateTime.Now.ToString() + " - " + version);

                if (pException == null)
                {
                    writer.WriteLine(pMessage);
                }
                else
                {
                    if (!string.IsNullOrEmpty(pMessage)) writer.WriteLine(pMessage);
                    writer.WriteLine(pException.Message);
                    writer.WriteLine(pException.StackTrace);
                    if (pException.InnerException != null)
                    {
                        writer.WriteLine(pException.InnerException.Message);
                        writer.WriteLine(pException.InnerException.StackTrace);
                    }
                }
                writer.Close();
                stream.Close();
            }
            catch { }
        }

        /// <summary>
        /// Clears the read-only attribute. A missing file and any error are ignored.
        /// </summary>
        public static void SetFileReadonlyFalse(string pFullFilePath)
        {
            try
            {
                if (!File.Exists(pFullFilePath)) return;

                FileInfo f = new FileInfo(pFullFilePath);
                f.IsReadOnly = false;
            }
            catch
            { }
        }

        /// <summary>
        /// Deletes lo&lt;venueID&gt;-*.zip backups in both folders whose creation date is more than
        /// 31 days before today. A file created 32 days ago is deleted; one created 31 days ago
        /// stays. Folders that do not exist are skipped.
        /// </summary>
        private static void deleteOldBackups(int venueID, string path, string secondryPath)
        {
            DateTime today = DateTime.Today;
            if (Directory.Exists(path))
            {
                DirectoryInfo folder = new DirectoryInfo(path);
                foreach (FileInfo backup in folder.GetFiles("lo" + venueID.ToString() + "-*.zip"))
                {
                    if ((today.Date - backup.CreationTime.Date).Days > 31)
                    {
                        File.Delete(backup.FullName);
                    }
                }
            }

            if (Directory.Exists(secondryPath))
            {
                DirectoryInfo secondFolder = new DirectoryInfo(secondryPath);
                foreach (FileInfo backup in secondFolder.GetFiles("lo" + venueID.ToString() + "-*.zip"))
                {
                    if ((today.Date - backup.CreationTime.Date).Days > 31)
                    {
                        File.Delete(backup.FullName);
                    }
                }
            }
        }

        public static string DataBaseRestore(out bool doRestart)                        // used by CMS Only!
        {
            return DataBaseRestore(-1, out doRestart);
        }

        /// <summary>
        /// Gets the venue's backups from the server and lets the user pick one in a modal
        /// SulBackupDiag. It then asks the server to restore the choice and returns the server's
        /// result text plus whether a restart is needed. The parameterless overload passes venueID
        /// -1.
        /// </summary>
        public static string DataBaseRestore(int venueID, out bool doRestart)           // used by POS & CMS Only!
        {
            List<FileInfo> backups = DBServer.GetBackups(venueID);

            SulBackupDiag backupDialog = new SulBackupDiag(venueID, backups);
            backupDialog.ShowDialog();
            string file = backupDialog.BackupName.Trim();

            return DBServer.RestoreDatabase(out doRestart, file, backupDialog.FromInternet);
        }

        public static bool DataBaseBackupLocal(int venueID)
        {
            string FileName = "";
            string StatusMessage = "";
            // The output file name and status message are discarded; only the success flag is
            // returned.
            return DBServer.DataBaseBackup(out FileName, out StatusMessage, venueID);
        }

        /// <summary>
        /// Calls the WMI Win32_Share Create method with type 0 to share path as shareName. Returns
        /// true only when the method's return code is 0. WMI errors throw to the caller.
        /// </summary>
        public static bool shareFolder(string path, string shareName)
        {
            ManagementClass managementClass = new ManagementClass("root\\cimv2", "Win32_Share", null);
            ManagementBaseObject inParams = managementClass.GetMethodParameters("Create");
            inParams["Name"] = shareName;
            inParams["Path"] = path;
            inParams["Type"] = 0;
            ManagementBaseObject outParams = managementClass.InvokeMethod("Create", inParams, null);
            uint statCode = (uint)outParams.Properties["ReturnValue"].Value;
            return statCode == 0;
        }


        #endregion

        #region EventHandlers

        /// <summary>
        /// Looks for an open form whose caption contains "Folio #&lt;id&gt;" or "Refno =
        /// &lt;id&gt;" and brings the first match forward; a Folio match is also restored from
        /// minimised. When a match is found, pForm is not shown; otherwise it is shown, and any
        /// error from Show is ignored. Matching is by substring, so id 12 also matches a caption
        /// for 123.
        /// </summary>
        public static void OpenResForm(FormTemplate pForm, int pResID)
        {
            bool isResOpen = true;

            foreach (Form f in Application.OpenForms)
            {
                if (f.Text.Contains("Folio #" + pResID.ToString()))
                {
                    f.WindowState = FormWindowState.Normal;
                    f.BringToFront();
                    isResOpen = false;
                    break;
                }
                if (f.Text.Contains("Refno = " + pResID.ToString()))
                {
                    f.BringToFront();
                    isResOpen = false;
                    break;
                }
            }

            try
            {
                #region Show Res
                if (isResOpen) pForm.Show();
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// Uses the same pattern, keyed on pForm's own caption. Any open form whose caption
        /// contains that text counts, so when pForm's caption is empty the first open form matches
        /// and pForm is not shown.
        /// </summary>
        public static void OpenForm(FormTemplate pForm, bool pAttachToParent)
        {
            bool isFormOpen = true;
            // The form count is read once before the loop starts.
            for (int i = 0, l = Application.OpenForms.Count; i < l; i++)
            {
                if (Application.OpenForms[i].Text.Contains(pForm.Text))
                {
                    Application.OpenForms[i].WindowState = FormWindowState.Normal;
                    Application.OpenForms[i].BringToFront();
                    isFormOpen = false;
                    break;
                }
            }

            try
            {
                #region Show Form
                if (isFormOpen)
                {
                    pForm.Show();
                    pForm.BringToFront();
                }
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// Matches the form's Name, not its caption, and stops at the first match.
        /// </summary>
        public static void BringFormToFront(string pFormName)
        {
            FormCollection fc = Application.OpenForms;
            foreach (Form frm in fc)
            {
                if (pFormName == frm.Name)
                {
                    frm.BringToFront();
                    break;
                }
            }
        }

        public static void SendFormToBack(string pFormName)
        {
            FormCollection fc = Application.OpenForms;
            foreach (Form frm in fc)
            {
                if (pFormName == frm.Name)
                {
                    frm.SendToBack();
                    break;
                }
            }
        }

        public static void SendAllFormsToBack()
        {
            FormCollection fc = Application.OpenForms;
            foreach (Form frm in fc)
            {
                frm.SendToBack();
            }
        }

        #endregion

        #region New Device

        /// <summary>
        /// Registers this machine with the server by its MAC address and the numeric app type. The
        /// address is empty when no adapter qualifies.
        /// </summary>
        public static LordaliaWCF.DevicesDeviceExecuteInfo InsertNewDevice(Enums.ShAppTypes pCurrentApp)
        {
            string macID = GetMACAddress();
            var device = new LordaliaWCF.DevicesDeviceInfo();
            device.MacAddress = macID;
            device.AppType = (Int32)pCurrentApp;
            
            return DBServer.SaveDeviceInfo(device);
        }

        /// <summary>
        /// Returns the first adapter whose name and description do not contain Virtual or Pseudo
        /// (case-sensitive) and whose address text is non-empty with no "000" run. A1B2C3D4E5F6 is
        /// kept, but 001000AB12CD is skipped. Adapters are taken in the order
        /// GetAllNetworkInterfaces returns them; the result is an empty string when none qualifies.
        /// </summary>
        public static string GetMACAddress()
        {
                string MACAddresses = string.Empty;

                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface network in networkInterfaces)
                {
                    if (!network.Name.Contains("Virtual") && !network.Name.Contains("Pseudo") &&
                            !network.Description.Contains("Virtual") && !network.Description.Contains("Pseudo"))
                    {
                        string address = network.GetPhysicalAddress().ToString();
                        if (address != string.Empty && !address.Contains("000"))
                        {
                            MACAddresses = address;
                            break;
                        }
                    }
                }
                return MACAddresses;
            }

        #endregion

        #region accesscontrol

        /// <summary>
        /// Adds an Allow rule giving the Everyone SID full control, inherited by files and
        /// subfolders. NoPropagateInherit limits that inheritance to the folder's immediate
        /// children. Errors such as a missing folder or lacking rights are ignored.
        /// </summary>
        public static void GrantAccess(string pFullPath)
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(pFullPath);
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
            }
            catch
            { }

        }
        #endregion
    }
}
