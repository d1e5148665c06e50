/*
 * Holds the client's in-memory copy of the venue's server data in static fields, so every form
 * reads the same lists and the same active venue, user and terminal. Creating an SdlCache runs one
 * full load: each list is fetched through SdlDB.DBServer, a few small tables are read with SQL
 * sent over the same channel, and the active user is re-bound to the fresh user list. The active
 * user's security rights are fetched on the first check and dropped whenever ActiveUser is set.
 * Terminal settings live in an XML file beside the program; they are read on first load and
 * written by SavePOSTerminalInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel
{
    /// <summary>
    /// The POS screen layouts a terminal can use.
    /// </summary>
    public enum TerminalLayoutEnum { UITouchLandscape, UITouchPortrait };

    /// <summary>
    /// A card payment device (PayBay) of the venue.
    /// </summary>
    public class SdlPaymentDevices
    {
        /// <summary>
        /// Filled from SdPaymentDevices in the constructor; a NULL column reads as -1 through
        /// SQLGetId.
        /// </summary>
        public int PaymentDeviceID { get; set; }
        public int ModelID { get; set; }
    }

    /// <summary>
    /// The client's cache of server data: the active venue, user and POS terminal, and the venue's lists
    /// (products, rates, users, taxes, ...) with the look-ups and calculations built on them. new SdlCache()
    /// fills it from LordaliaServer; callers replace single lists after they change them.
    /// </summary>
    public partial class SdlCache
    {
        #region Types

        /// <summary>
        /// An ID/text pair for combo boxes; ToString returns the text, which is what a combo box
        /// shows for the item.
        /// </summary>
        public struct ComboStruct
        {
            public int mID;
            public string mDesc;

            public override string ToString()
            {
                return mDesc;
            }
        }

        /// <summary>
        /// A set of price figures handled as one value; because it is a struct, each assignment
        /// copies all six fields.
        /// </summary>
        public struct CalculationType
        {
            public decimal mPriceIncl;
            public decimal mPriceExcl;
            public decimal mTax;
            public decimal mCostPrice;
            public decimal mProfit;
            public decimal mGpPercentage;
        }

        /// <summary>
        /// The settings of the POS terminal this machine is, kept in POSTerminal.config beside the program.
        /// </summary>
        public struct POSTerminal
        {
            /// <summary>
            /// -1 on a terminal that was never saved, as set by newPOSTerminal.
            /// </summary>
            public int POSTerminalID;
            public string TerminalNo;
            public int RateNameID;
            public TerminalLayoutEnum Layout;
            public int PosTheme;
            public bool ShowStock;
            public bool DisableSales;
            public bool ExcludeResSystem;
            public bool ShowSeparator;
            public bool EnablePlateControl;
            public int DaldefenSiteID;
            public string ScalePort;
            public int ChequeRaplacementID;
            public bool PrintLocal;
            public bool PrintLocalCashup;
            public bool PrintLocalOrders;
            public string CombinedPrinter;
            public bool UsePredefinedTables;
            public bool CashDrawerExist;
            public bool OpenCashDrawerAllPayments;
            public bool TableQuickClose;
            public bool AddTextMessageOnProcess;
            public bool DescendingOrder;
            public string ESDPortName;
            public int FiscalDeviceID;
            public string FooterInvoice;
            public bool IgnorePrintWarnings;
            public bool PermitDuplicateTables;
            public bool ShowCategoryProductsOnly;
            public bool ShowProductsCode;
            public bool ShowProductsPrice;
            public bool TakeoutsRequireContactDetails;
            public bool UseWordInvoice;
        }

        /// <summary>
        /// The venue's link to a remote reservation system for POS postings.
        /// </summary>
        public class POSRemoteRes
        {
            public string IPAddressString { get; set; }
            public int IPPort { get; set; }
            public bool PostCasualSales { get; set; }

            /// <summary>
            /// Parsed again on every read. It is null when IPAddressString is missing or is not a
            /// valid address, because TryParse on "" fails without throwing, so callers must check
            /// for null before connecting.
            /// </summary>
            public IPAddress IPAddress
            {
                get
                {
                    IPAddress ip;
                    return IPAddress.TryParse(IPAddressString ?? "", out ip) ? ip : null;
                }
            }
        }

        /// <summary>
        /// A lookup table (titles, languages, ...) as ID/name elements.
        /// </summary>
        public class LookupList
        {
            /// <summary>
            /// Filled row by row by loadLookup in query order; the constructor's queries sort by
            /// name.
            /// </summary>
            public List<SdlLookupElement> list = new List<SdlLookupElement>();
        }

        #endregion

        #region Lists

        /// <summary>
        /// All lists are static and shared by every form. The constructor replaces each list object
        /// rather than refilling it, so code holding an old reference keeps the old contents after
        /// a reload.
        /// </summary>
        public static List<BrameviaProduct> Products = new List<BrameviaProduct>();
        public static List<BrameviaProductType> ProductTypes = new List<BrameviaProductType>();
        public static List<SubCategory> SubCategories = new List<SubCategory>();
        public static List<AccountsStruct> Accounts = new List<AccountsStruct>();
        public static List<SdlContactText1> ContactText1s = new List<SdlContactText1>();
        public static List<SdlContactText2> ContactText2s = new List<SdlContactText2>();
        public static List<BrameviaRateName> RateNames = new List<BrameviaRateName>();
        public static List<SdlUser> Users = new List<SdlUser>();
        public static List<BrameviaTerminal> Terminals = new List<BrameviaTerminal>();
        public static List<StorageArea> StorageAreas = new List<StorageArea>();
        public static List<SdlCountry> Countries = new List<SdlCountry>();
        public static List<SdlExpenseType> ExpenseTypes = new List<SdlExpenseType>();
        public static List<SdlMarketCategory> MarketCategories = new List<SdlMarketCategory>();
        public static List<SdlReservationTextThree> ReservationText3s = new List<SdlReservationTextThree>();
        public static List<SdlReferal> Referals = new List<SdlReferal>();
        public static List<SdlPOSRateRules> PosRateRules = new List<SdlPOSRateRules>();
        public static List<SdlModifierRules> ModifierRules = new List<SdlModifierRules>();
        public static List<SellingOptions> SellingOptions = new List<SellingOptions>();
        public static List<SdlPaymentType> Payments = new List<SdlPaymentType>();
        public static List<LevyInfo> Levies = new List<LevyInfo>();
        public static List<BrameviaCurrency> Currencies = new List<BrameviaCurrency>();
        public static List<ProductVolume> ProductVolumes = new List<ProductVolume>();
        public static List<ProductWeight> ProductWeights = new List<ProductWeight>();
        public static List<TaxInfo> Taxes = new List<TaxInfo>();
        public static List<SdlReservationStatus> ReservationStatuses = new List<SdlReservationStatus>();
        public static List<SdlAccountType> LuAccountTypes = new List<SdlAccountType>();
        /// <summary>
        /// Built in the constructor from a direct SQL query rather than a server load method.
        /// </summary>
        public static List<SdlPaymentDevices> PaymentDevices = new List<SdlPaymentDevices>();
        /// <summary>
        /// Only active reasons, as plain strings in ReasonID order.
        /// </summary>
        public static List<string> IssueReasons = new List<string>();
        public static LookupList LuLookupTitles = new LookupList();
        public static LookupList LuLookupLanguages = new LookupList();
        public static LookupList LuLookupRelationshipTypes = new LookupList();
        public static LookupList LuLookupPOSRevenueIDs = new LookupList();

        // Scale bar codes carry product IDs from this number up.
        public const int DefaultScaleProductID = 1;

        /// <summary>
        /// Created on the first read of the ImageList property and then kept for the life of the
        /// program.
        /// </summary>
        private static ImageList mImageList = null;
        /// <summary>
        /// Null until the first load; until then the ActiveVenue* properties read mNoVenue instead.
        /// </summary>
        private static SdlVenueInfo mActiveVenue = null;
        private static SdlUser mActiveUser = null;
        /// <summary>
        /// The active user's granted security IDs. Null means not loaded yet, and setting
        /// ActiveUser clears it so the next check queries again.
        /// </summary>
        private static HashSet<int> mActiveUserRights = null;
        /// <summary>
        /// Starts with newPOSTerminal's defaults, so ActiveTerminal can be used before the settings
        /// file is read.
        /// </summary>
        private static POSTerminal mActiveTerminal = newPOSTerminal();
        /// <summary>
        /// Users already told about the rate in this session. It is held only in memory, so it
        /// empties on restart and on ResetRateNotified.
        /// </summary>
        private static HashSet<int> mRateNotifiedUsers = new HashSet<int>();
        /// <summary>
        /// Emptied on every load of the cache.
        /// </summary>
        private static Dictionary<string, int> mColumnLengths = new Dictionary<string, int>();

        #endregion

        #region Constructor

        /// <summary>
        /// Loads the cache from LordaliaServer. pFirstLoad also loads this machine's POS terminal settings;
        /// a reload keeps the active user and terminal.
        /// </summary>
        public SdlCache(bool pFirstLoad)
        {
            // Every call goes through the channel SdlDB created, so the constructor throws if that
            // channel was never set up or the server cannot be reached. If a load fails part way,
            // the lists already replaced keep their new contents.
            ILordaliaServer db = SdlDB.DBServer;
            mActiveVenue = db.GetActiveVenue();
            Products = db.LoadAllProducts();
            ProductTypes = db.LoadAllProductTypes1();
            SubCategories = db.LoadAllSubCategories();
            Accounts = db.LoadAllAccounts();
            ContactText1s = db.LoadAllContactText1s();
            ContactText2s = db.LoadAllContactText2s();
            RateNames = db.LoadAllRateNames();
            Users = db.LoadAllUsers();
            Terminals = db.LoadAllTerminals();
            StorageAreas = db.LoadAllStorageAreas();
            Countries = db.LoadAllCountries();
            ExpenseTypes = db.LoadAllExpenseTypes();
            MarketCategories = db.LoadAllMarketCategories();
            ReservationText3s = db.LoadAllReservationText3s();
            Referals = db.LoadAllReferals();
            PosRateRules = db.LoadAllPosRateRules();
            ModifierRules = db.LoadAllModifierRules();
            SellingOptions = db.LoadAllSellingOptions();
            Payments = db.LoadAllPaymentTypes();
            Currencies = db.LoadAllCurrencies();
            ProductVolumes = db.LoadAllProductVolumes();
            ProductWeights = db.LoadAllProductWeights();
            Taxes = db.LoadAllTaxes();
            LuAccountTypes = db.LoadAllAccountTypes();
            Levies = db.LoadAllLevies();
            ReservationStatuses = db.LoadAllReservationStatuses();
            // Both columns go through SQLGetId, so a NULL becomes -1. Example: a row (5, NULL)
            // gives PaymentDeviceID 5 and ModelID -1.
            PaymentDevices = getTable("SELECT PaymentDeviceID,ModelID FROM SdPaymentDevices").Rows.Cast<DataRow>()
                     .Select(r => new SdlPaymentDevices { PaymentDeviceID = SdlDB.SQLGetId(r[0]), ModelID = SdlDB.SQLGetId(r[1]) }).ToList();
            // SQLBoolean(true) gives "1", so the filter reads IsActive=1.
            IssueReasons = loadStrings("SELECT Reason FROM GarletorIssueReasons WHERE IsActive=" + SdlDB.SQLBoolean(true) + " ORDER BY ReasonID");
            LuLookupTitles = loadLookup("SELECT TitleID, Name FROM GarletorTitles ORDER BY Name");
            LuLookupLanguages = loadLookup("SELECT LanguageID, Name FROM GarletorLanguages ORDER BY Name");
            LuLookupRelationshipTypes = loadLookup("SELECT RelationshipTypeID, Name FROM GarletorRelationshipTypes ORDER BY Name");
            LuLookupPOSRevenueIDs = loadLookup("SELECT POSRevenueID, Name FROM SdlPOSRevenueCentres ORDER BY Name");
            mColumnLengths.Clear();
            // This must follow the Users load. The active user is swapped for the freshly loaded
            // record with the same ID; if that user no longer exists, the old object is kept. The
            // setter runs in both cases, so the cached rights are always dropped.
            if (mActiveUser != null) ActiveUser = GetUserFromUserID(mActiveUser.UserID) ?? mActiveUser;
            // Only the first load reads the terminal file, so a reload keeps any terminal settings
            // held in memory.
            if (pFirstLoad) mActiveTerminal = GetPOSTerminalInfo();
        }

        /// <summary>
        /// Without parameters the plain GetDataSet1 call is used; with parameters GetDataSet2 sends
        /// the list. GetDataSetTable turns a null or table-less result into an empty table, so
        /// callers simply see zero rows.
        /// </summary>
        private static DataTable getTable(string pSQL, params DBParam[] pParams)
        {
            if (pParams.Length == 0) return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSQL));
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSQL, pParams.ToList()));
        }

        /// <summary>
        /// Packs one named, typed value for GetDataSet2; pName must match the @ placeholder in the
        /// SQL text.
        /// </summary>
        private static DBParam param(string pName, SqlDbType pType, object pValue)
        {
            DBParam p = new DBParam();
            p.Name = pName;
            p.DBType = pType;
            p.Value = pValue;
            return p;
        }

        /// <summary>
        /// Reads only the first column; a NULL becomes "" through SQLGetString.
        /// </summary>
        private static List<string> loadStrings(string pSQL)
        {
            return getTable(pSQL).Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetString(r[0])).ToList();
        }

        /// <summary>
        /// Expects the ID in column 0 and the name in column 1; a NULL ID becomes -1 and a NULL
        /// name becomes "".
        /// </summary>
        private static LookupList loadLookup(string pSQL)
        {
            LookupList lookup = new LookupList();
            foreach (DataRow row in getTable(pSQL).Rows)
            {
                SdlLookupElement elm = new SdlLookupElement();
                elm.ID = SdlDB.SQLGetId(row[0]);
                elm.name = SdlDB.SQLGetString(row[1]);
                lookup.list.Add(elm);
            }
            return lookup;
        }

        /// <summary>
        /// Re-reads only the venue record and leaves every list as it is.
        /// </summary>
        public static void ResetVenue()
        {
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        }

        /// <summary>
        /// Refreshes only Accounts, for callers that changed accounts and don't need a full reload.
        /// </summary>
        public static void ReloadAccounts()
        {
            Accounts = SdlDB.DBServer.LoadAllAccounts();
        }

        #endregion

        #region Active venue

        /// <summary>
        /// Returned by venue before any venue is loaded, so ActiveVenueID reads -1 and the
        /// properties below return defaults instead of throwing.
        /// </summary>
        private static readonly SdlVenueInfo mNoVenue = new SdlVenueInfo { VenueID = -1 };

        private static SdlVenueInfo venue { get { return mActiveVenue ?? mNoVenue; } }

        /// <summary>
        /// Each property reads through venue, and string values are coalesced to "" so callers
        /// never get null.
        /// </summary>
        public static int ActiveVenueID { get { return venue.VenueID; } }
        public static string ActiveVenueName { get { return venue.Name ?? ""; } }
        public static string ActiveVenueCurrencySymbol { get { return venue.CurrencySymbol ?? ""; } }
        public static int ActiveVenueDefaultRateNameID { get { return venue.DefaultRateNameID; } }
        public static int ActiveVenueAccountID { get { return venue.AccountID; } }
        public static string ActiveVenueVATRegNo { get { return venue.VATRegNo ?? ""; } }
        public static bool ActiveVenuePromptReason { get { return venue.PromptReason; } }
        public static string ActiveVenueVenueType { get { return venue.VenueType ?? ""; } }
        public static bool ActiveVenueBOSinCMS { get { return venue.BOSinCMS; } }
        public static bool ActiveVenueAllowSMSWebservice { get { return venue.AllowSMSWebservice; } }
        public static bool ActiveVenueAllowGOA { get { return venue.AllowGOA; } }
        public static bool ActiveVenueAllowEGuest { get { return venue.AllowEGuest; } }
        public static bool ActiveVenueAltCurrencyActivated { get { return venue.AltCurrencyActivated; } }
        public static string ActiveVenueAltCurrencyName { get { return venue.AltCurrencyName ?? ""; } }
        public static bool ActiveVenueManageByInvoiceControl { get { return venue.ManageByInvoiceControl; } }
        public static string ActiveVenueContactDatabaseName { get { return venue.ContactDatabaseName ?? ""; } }
        public static string ActiveVenueNightsBridgeBBID { get { return venue.NightsBridgeBBID ?? ""; } }

        /// <summary>
        /// A new object is built on every read, so changes made to it are not kept.
        /// </summary>
        public static POSRemoteRes ActiveVenuePOSRemoteRes
        {
            get
            {
                return new POSRemoteRes { IPAddressString = venue.POSRemoteResIPAddress, IPPort = venue.POSRemoteResIPPort, PostCasualSales = venue.POSRemoteResPostCasualSales };
            }
        }

        /// <summary>
        /// The venue's interface settings: key cards and the fiscal (ESD) device.
        /// </summary>
        public static SdlVenueInfo Interfaces { get { return venue; } }

        /// <summary>
        /// The name of a table shared by venues, in the venue's contact database when it has one.
        /// </summary>
        public static string GetSharedTableName(string pTableName)
        {
            // Example: with a contact database named Central, GetSharedTableName("SdContacts")
            // gives "[Central].dbo.SdContacts". With a blank name it returns "SdContacts"
            // unchanged.
            string db = ActiveVenueContactDatabaseName.Trim();
            return db.Length == 0 ? pTableName : "[" + db + "].dbo." + pTableName;
        }

        public static string ContactTableName { get { return GetSharedTableName("SdContacts"); } }

        public static string GetReportPath()
        {
            return SdlDB.DefaultReportsPath;
        }

        /// <summary>
        /// The folder of a product's documents: a sub-folder named after the product when there is one,
        /// else the venue's reports folder.
        /// </summary>
        public static string GetReportPath(int pProductID)
        {
            // DefaultReportsPath always ends with the directory separator, so the product name can
            // be appended directly.
            string path = SdlDB.DefaultReportsPath;
            BrameviaProduct product = GetProduct(pProductID);
            // The sub-folder must already exist, because none is created here. Example: a product
            // named " Spa " under reports folder R gives R + "Spa" + separator when that folder
            // exists.
            if (product != null && !string.IsNullOrEmpty(product.Name) && Directory.Exists(path + product.Name.Trim()))
                return path + product.Name.Trim() + Path.DirectorySeparatorChar;
            return path;
        }

        /// <summary>
        /// Asks the server, not the local disk, for the venue's backup files.
        /// </summary>
        public static List<FileInfo> GetBackups(int pVenueID)
        {
            return SdlDB.DBServer.GetBackups(pVenueID);
        }

        public static string GetBankingGETUrl()
        {
            // Returns "" when the PMS2WEB client was never created, as in the web app, or when it
            // has no Url.
            if (SdlDB.PMS2WEB == null || string.IsNullOrEmpty(SdlDB.PMS2WEB.Url)) return "";
            // Resolving the relative name against the service Url replaces the last path segment,
            // so the page comes from the same folder as the service.
            return new Uri(new Uri(SdlDB.PMS2WEB.Url), "Banking.aspx").ToString();
        }

        public static string GetAppName(ShAppTypes pApp, bool pShortName)
        {
            TorbeTec.GarletorSerial.ShAppTypes app;
            // The two enums are matched by member name; a member with no counterpart falls back to
            // its own name.
            if (Enum.TryParse(pApp.ToString(), out app))
                return TorbeTec.GarletorSerial.getAppName(app, pShortName);
            return pApp.ToString();
        }

        /// <summary>
        /// A machine of the vendor's own network.
        /// </summary>
        public static bool IsLordaliaPC()
        {
            return string.Equals(Environment.UserDomainName, "LORDALIA", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A vendor's machine running under the debugger, which uses the server on this machine.
        /// </summary>
        public static bool IsLordaliaDevelopmentPC()
        {
            // CreateChannelFactory uses this to choose the local HTTP endpoint instead of the
            // configured net.tcp host.
            return IsLordaliaPC() && Debugger.IsAttached;
        }

        public static ImageList ImageList
        {
            get
            {
                // Created on first access; the same list is returned after that.
                if (mImageList == null) mImageList = new ImageList();
                return mImageList;
            }
        }

        #endregion

        #region Active user

        public static SdlUser ActiveUser
        {
            get { return mActiveUser; }
            set
            {
                // Setting any user, even the same one, drops the cached rights, so the next
                // ActiveUserMayExecute reads them again from SxUserAppSecurity.
                mActiveUser = value;
                mActiveUserRights = null;
            }
        }

        /// <summary>
        /// Returns -1 when nobody is logged on, the same value the SQL helpers use for a missing
        /// ID.
        /// </summary>
        public static int ActiveUserID { get { return mActiveUser == null ? -1 : mActiveUser.UserID; } }

        public static bool ActiveUserMayExecute(int pSecurityID)
        {
            return ActiveUserMayExecute(pSecurityID, null);
        }

        /// <summary>
        /// Whether the active user has the right pSecurityID (super users have all; IDs of 0 or less need
        /// none). A refusal is told to the user when pPromptParent is given.
        /// </summary>
        public static bool ActiveUserMayExecute(int pSecurityID, IWin32Window pPromptParent)
        {
            // The order of checks matters: a non-positive ID passes even with no user, while a
            // missing user fails every real right.
            if (pSecurityID <= 0) return true;
            if (mActiveUser == null) return false;
            if (mActiveUser.IsSuperUser) return true;
            // The first real check after a user change loads all granted IDs in one query, and
            // later checks use that set. Rights granted on the server afterwards are not seen
            // until ActiveUser is set again.
            if (mActiveUserRights == null)
            {
                mActiveUserRights = new HashSet<int>();
                foreach (DataRow row in getTable("SELECT AppSecuretyID FROM SxUserAppSecurity WHERE UserID=@UserID", param("@UserID", SqlDbType.Int, mActiveUser.UserID)).Rows)
                    mActiveUserRights.Add(SdlDB.SQLGetId(row[0]));
            }
            if (mActiveUserRights.Contains(pSecurityID)) return true;
            // Without a parent window the refusal is silent, so callers that want the user told
            // must pass one.
            if (pPromptParent != null)
                MessageBox.Show(pPromptParent, mActiveUser.Firstname + ", you do not have the security rights to do this. (" + pSecurityID + ")",
                                "Lordalia Security", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        public static bool GetUserRateNotified(int pUserID)
        {
            return mRateNotifiedUsers.Contains(pUserID);
        }

        public static void SetUserRateNotified(int pUserID, bool pNotified)
        {
            // Add and Remove both do nothing when the user is already in, or already missing from,
            // the set.
            if (pNotified) mRateNotifiedUsers.Add(pUserID); else mRateNotifiedUsers.Remove(pUserID);
        }

        public static void ResetRateNotified()
        {
            mRateNotifiedUsers.Clear();
        }

        public static SdlUser GetUserFromUserID(int pUserID)
        {
            // The first match wins; returns null when the list is null or has no such user.
            return Users == null ? null : Users.FirstOrDefault(u => u.UserID == pUserID);
        }

        public static string DisplayName(int pUserID)
        {
            return DisplayName(GetUserFromUserID(pUserID));
        }

        public static string DisplayName(SdlUser pUser)
        {
            // Each part is trimmed and the joined string is trimmed again, so a missing part
            // leaves no stray space. Example: Firstname " Ann" with Lastname null gives "Ann".
            return pUser == null ? "" : ((pUser.Firstname ?? "").Trim() + " " + (pUser.Lastname ?? "").Trim()).Trim();
        }

        public static string DisplayName(SdlContact pContact)
        {
            return pContact == null ? "" : ((pContact.Firstname ?? "").Trim() + " " + (pContact.Lastname ?? "").Trim()).Trim();
        }

        /// <summary>
        /// Gives the same result as DisplayName.
        /// </summary>
        public static string GetUserFirstLastName(int pUserID)
        {
            return DisplayName(pUserID);
        }

        public static string GetUserDisplayName(int pUserID)
        {
            return DisplayName(pUserID);
        }

        #endregion

        #region Active POS terminal

        /// <summary>
        /// POSTerminal is a struct, so the getter returns a copy. Changing a field on that copy has
        /// no effect until the whole value is assigned back or saved.
        /// </summary>
        public static POSTerminal ActiveTerminal
        {
            get { return mActiveTerminal; }
            set { mActiveTerminal = value; }
        }

        /// <summary>
        /// Held only in memory; it is not part of the saved terminal settings.
        /// </summary>
        public static int ActiveTerminalDefaultRateID { get; set; }

        /// <summary>
        /// The file sits beside the executable, not in the working directory.
        /// </summary>
        private static string terminalFile { get { return Path.Combine(Application.StartupPath, "POSTerminal.config"); } }

        /// <summary>
        /// Fields not set here keep their type defaults (0, false, null); the string fields are set
        /// to "" so callers need not check them for null.
        /// </summary>
        private static POSTerminal newPOSTerminal()
        {
            POSTerminal term = new POSTerminal();
            term.POSTerminalID = -1;
            term.TerminalNo = "";
            term.RateNameID = -1;
            term.ScalePort = "";
            term.CombinedPrinter = "";
            term.ESDPortName = "";
            term.FooterInvoice = "";
            return term;
        }

        /// <summary>
        /// This machine's POS terminal settings, or a new terminal's when none were saved.
        /// </summary>
        public static POSTerminal GetPOSTerminalInfo()
        {
            // A missing file is not an error: a default terminal with ID -1 is returned and
            // nothing is written.
            if (!File.Exists(terminalFile)) return newPOSTerminal();
            using (FileStream fs = File.OpenRead(terminalFile))
            {
                // Fields absent from the XML come back as type defaults, not the values
                // newPOSTerminal sets, so a file lacking newer fields yields null strings there. A
                // malformed file throws.
                return (POSTerminal)new XmlSerializer(typeof(POSTerminal)).Deserialize(fs);
            }
        }

        public static void SavePOSTerminalInfo(POSTerminal pTerminal)
        {
            // File.Create overwrites any earlier file.
            using (FileStream fs = File.Create(terminalFile))
            {
                new XmlSerializer(typeof(POSTerminal)).Serialize(fs, pTerminal);
            }
            // The active terminal changes only after the write succeeds; a failed write throws
            // before this line.
            mActiveTerminal = pTerminal;
        }

        /// <summary>
        /// Whether a POS terminal prints the product type from the storage area.
        /// </summary>
        public static bool IsCategoryAndStorageLinkedToTerminal(int pProductTypeID, int pStorageAreaID)
        {
            // True when any terminal lists the category and storage-area pair in its printer list.
            // A null Terminals list, or a terminal without such a list, counts as no link.
            return Terminals != null && Terminals.Any(t => t.CategoryStoragePrinterList != null &&
                   t.CategoryStoragePrinterList.Any(c => c.CategoryID == pProductTypeID && c.StorageAreaID == pStorageAreaID));
        }

        #endregion
    }
}
