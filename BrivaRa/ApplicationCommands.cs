/*
 * Each field is created once, before the class is first used, and keeps the same Command for the
 * life of the process, so handlers attached at start-up stay in force. The string given to each
 * Command is the field's name spelled exactly, case included. Renaming a field therefore does not
 * change the name a button must carry, and a new command needs a matching CommandName on its
 * button.
 */
using Elegant.Ui;

namespace BrivaRa
{
    /// <summary>
    /// The ribbon's commands, one per CommandName the designer gives its buttons (plus StockStatus, which
    /// linkCommands handles). A Command registers under its name, so clicking a button raises Executed of
    /// the command of the same name.
    /// </summary>
    public static class ApplicationCommands
    {
        /// <summary>
        /// The fields are in ordinal order of their names, with upper case before lower case, which
        /// is why CMSThemeBlue comes before CanRes and CheckIN before CheckedIn; a new command
        /// keeps the list easy to search if it follows the same order.
        /// </summary>
        public static readonly Command AccRates = new Command("AccRates");
        public static readonly Command AccountingExport = new Command("AccountingExport");
        public static readonly Command Accounts = new Command("Accounts");
        public static readonly Command ActiveOut = new Command("ActiveOut");
        public static readonly Command ActivityLog = new Command("ActivityLog");
        public static readonly Command AllReports = new Command("AllReports");
        public static readonly Command AllReservations = new Command("AllReservations");
        public static readonly Command Allocation = new Command("Allocation");
        public static readonly Command Avail = new Command("Avail");
        public static readonly Command Backup = new Command("Backup");
        public static readonly Command Birth = new Command("Birth");
        public static readonly Command BlockRoom = new Command("BlockRoom");
        public static readonly Command BookVenue = new Command("BookVenue");
        public static readonly Command Budgets = new Command("Budgets");
        /// <summary>
        /// This name has the form of an event-handler name, but it is an ordinary command key; a
        /// button reaches it only by carrying exactly this text as its CommandName.
        /// </summary>
        public static readonly Command ButtonInternetRealTime_Click = new Command("ButtonInternetRealTime_Click");
        /// <summary>
        /// The theme commands differ in the case of their prefix: three use "CMSTheme" and the
        /// black one uses "CmsTheme", so each button must carry the spelling written here.
        /// </summary>
        public static readonly Command CMSThemeBlue = new Command("CMSThemeBlue");
        public static readonly Command CMSThemeSilver = new Command("CMSThemeSilver");
        public static readonly Command CMSThemeSystem = new Command("CMSThemeSystem");
        public static readonly Command CRMSetup = new Command("CRMSetup");
        public static readonly Command CanRes = new Command("CanRes");
        public static readonly Command CashUp = new Command("CashUp");
        public static readonly Command CashUpManagement = new Command("CashUpManagement");
        public static readonly Command Changeview = new Command("Changeview");
        /// <summary>
        /// CheckIN and CheckedIn are separate commands with separate names, as are CheckOUT and
        /// CheckedOut, so each handler attaches to its own instance.
        /// </summary>
        public static readonly Command CheckIN = new Command("CheckIN");
        public static readonly Command CheckOUT = new Command("CheckOUT");
        public static readonly Command CheckedIn = new Command("CheckedIn");
        public static readonly Command CheckedOut = new Command("CheckedOut");
        public static readonly Command CmsThemeBlack = new Command("CmsThemeBlack");
        public static readonly Command ConferenceSetup = new Command("ConferenceSetup");
        public static readonly Command Confirmed = new Command("Confirmed");
        public static readonly Command Contacts = new Command("Contacts");
        public static readonly Command DashBoard = new Command("DashBoard");
        public static readonly Command DatabaseActivities = new Command("DatabaseActivities");
        public static readonly Command DayEnd = new Command("DayEnd");
        public static readonly Command Debtors = new Command("Debtors");
        public static readonly Command DepTracking = new Command("DepTracking");
        public static readonly Command Documentation = new Command("Documentation");
        public static readonly Command Employees = new Command("Employees");
        public static readonly Command ForeignExchange = new Command("ForeignExchange");
        public static readonly Command General = new Command("General");
        public static readonly Command GoodsReceived = new Command("GoodsReceived");
        public static readonly Command Groups = new Command("Groups");
        public static readonly Command GuestSurveys = new Command("GuestSurveys");
        public static readonly Command Interfaces = new Command("Interfaces");
        public static readonly Command Internet = new Command("Internet");
        public static readonly Command InternetReservations = new Command("InternetReservations");
        public static readonly Command InvoiceSetup = new Command("InvoiceSetup");
        public static readonly Command Invoicing = new Command("Invoicing");
        public static readonly Command IssueStock = new Command("IssueStock");
        public static readonly Command KeyCardInterface = new Command("KeyCardInterface");
        public static readonly Command LordaliaPOS = new Command("LordaliaPOS");
        public static readonly Command LordaliaSupport = new Command("LordaliaSupport");
        public static readonly Command LordaliaWebsite = new Command("LordaliaWebsite");
        public static readonly Command ManageGroup = new Command("ManageGroup");
        /// <summary>
        /// The name is used exactly as it is written here, so a designer entry needs the same
        /// spelling for its button to raise this command.
        /// </summary>
        public static readonly Command ManageRecipies = new Command("ManageRecipies");
        public static readonly Command MapGL = new Command("MapGL");
        public static readonly Command Marketing = new Command("Marketing");
        public static readonly Command MasterTables = new Command("MasterTables");
        public static readonly Command MonthEnd = new Command("MonthEnd");
        public static readonly Command MyReports = new Command("MyReports");
        public static readonly Command NewReservation = new Command("NewReservation");
        public static readonly Command NoShow = new Command("NoShow");
        public static readonly Command Normal = new Command("Normal");
        public static readonly Command Notes = new Command("Notes");
        public static readonly Command OpenBal = new Command("OpenBal");
        public static readonly Command Other = new Command("Other");
        public static readonly Command OtherRates = new Command("OtherRates");
        public static readonly Command Packages = new Command("Packages");
        public static readonly Command PayComms = new Command("PayComms");
        public static readonly Command PaymentSolutions = new Command("PaymentSolutions");
        public static readonly Command PersonSearch = new Command("PersonSearch");
        public static readonly Command Pilot = new Command("Pilot");
        public static readonly Command PrintScreen = new Command("PrintScreen");
        public static readonly Command Provisional = new Command("Provisional");
        public static readonly Command PurchaseOrder = new Command("PurchaseOrder");
        public static readonly Command Quote = new Command("Quote");
        public static readonly Command Refunds = new Command("Refunds");
        public static readonly Command Reports = new Command("Reports");
        public static readonly Command Rooms = new Command("Rooms");
        public static readonly Command Sales = new Command("Sales");
        public static readonly Command Search = new Command("Search");
        public static readonly Command StockOnHand = new Command("StockOnHand");
        public static readonly Command StockReports = new Command("StockReports");
        public static readonly Command StockStatus = new Command("StockStatus");
        public static readonly Command StockTake = new Command("StockTake");
        public static readonly Command Suppliers = new Command("Suppliers");
        public static readonly Command Sync = new Command("Sync");
        public static readonly Command Tables = new Command("Tables");
        public static readonly Command TipsManagement = new Command("TipsManagement");
        public static readonly Command TransferStock = new Command("TransferStock");
        public static readonly Command VerifyReservations = new Command("VerifyReservations");
        public static readonly Command VerifyStock = new Command("VerifyStock");
        public static readonly Command ViewSales = new Command("ViewSales");
        public static readonly Command Waitlist = new Command("Waitlist");
    }
}
