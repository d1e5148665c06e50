/*
 * Edits the setup lists of one kind, with one tab and grid per list. sheets builds the list
 * definitions for the chosen kind: SqlSheet rows are read and written as table rows, and
 * ObjectSheet rows go through the server's own load and save operations. Each grid's Tag holds its
 * sheet, which loads, checks and saves that grid. Save refuses everything if any sheet objects;
 * otherwise it saves all sheets and reloads them. When rows were saved, it raises refreshCache so
 * the host reloads its cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// The venue's setup lists of one kind (suppliers, stock master tables, employees, CRM lists, general tables,
    /// conference lists, accounts, contacts, room types and rooms, activities), a tab per list. Rows are edited and
    /// added in place (a row is retired by clearing Active) and Save stores what changed, through the list's own
    /// server operation where there is one and as rows of its table elsewhere; the host is then told to reload its cache.
    /// </summary>
    public class SulTablesSetup : FormTemplate
    {
        public enum tableType { Suppliers, MasterTables, Employees, CRMSetup, Tables, Conferences, Accounts, Contacts, ProductType, ActivitiesDB }
        public delegate void refreshCacheFunc();
        /// <summary>
        /// Static, so the host's handler serves every setup window; with none attached, nothing is
        /// reloaded after a save.
        /// </summary>
        public static event refreshCacheFunc refreshCache;

        private tableType mType;
        private List<Sheet> mSheets;
        private TabControl SheetsTab;
        private Label MessageLabel;

        public SulTablesSetup(tableType pType)
        {
            mType = pType;
            // Built before InitializeComponent, which makes one tab per sheet.
            mSheets = sheets(pType);
            InitializeComponent();
            loadSheets();
        }

        /// <summary>
        /// Shorthand for a table sheet with only a title, a table, a key column and the edited
        /// columns.
        /// </summary>
        private static Sheet sql(string pTitle, string pTable, string pKey, params string[] pColumns)
        {
            return new SqlSheet { Title = pTitle, Table = pTable, Key = pKey, Columns = pColumns };
        }

        /// <summary>
        /// Wraps a server load and a per-object save with the key and the edited properties.
        /// </summary>
        private static ObjectSheet<T> objects<T>(string pTitle, Func<IEnumerable<T>> pLoad, Action<T> pSave, string pKey, params string[] pProperties) where T : class, new()
        {
            return new ObjectSheet<T> { Title = pTitle, LoadAll = pLoad, SaveOne = pSave, Key = pKey, Properties = pProperties };
        }

        /// <summary>
        /// Pairs of type ID and name, used as the choices for a ProductTypeID column.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, string>> productTypes()
        {
            return SdlDB.DBServer.LoadAllProductTypes1().Select(t => new KeyValuePair<int, string>(t.ProductTypeID, t.Name));
        }

        private static List<Sheet> sheets(tableType pType)
        {
            // Columns shared by the suppliers and accounts sheets; Accounts adds IsDebtor.
            string[] account = { "AccountNumber", "Name", "CompanyName", "TelNumberWork", "Email", "VATRegNo", "IsActive" };
            // A parameter name and value pair for the venue-scoped sheets.
            object[] venue = { "@VenueID", SdlCache.ActiveVenueID };
            switch (pType)
            {
                case tableType.Suppliers:
                    // Suppliers are the accounts marked as creditors, and @IsCreditor is supplied
                    // through Fixed.
                    return new List<Sheet> { new SqlSheet { Title = "Suppliers", Table = "SdAccounts", Key = "AccountID", Identity = false, Columns = account, Where = "IsCreditor=@IsCreditor", Fixed = new object[] { "@IsCreditor", true, "@VenueID", SdlCache.ActiveVenueID } } };
                case tableType.Accounts:
                    // Here a null IsCreditor counts as 0, so every account that is not a creditor
                    // shows.
                    return new List<Sheet> { new SqlSheet { Title = "Accounts", Table = "SdAccounts", Key = "AccountID", Identity = false, Columns = account.Concat(new[] { "IsDebtor" }).ToArray(), Where = "ISNULL(IsCreditor,0)=0" } };
                case tableType.Contacts:
                    return new List<Sheet> { new SqlSheet { Title = "Contacts", Table = "SdContacts", Key = "ContactID", Identity = false, Columns = new[] { "LastName", "FirstName", "Email", "Cell", "TellWork", "IsActive" } } };
                case tableType.MasterTables:
                    Sheet subCategories = objects<SubCategory>("Sub categories", () => SdlDB.DBServer.LoadAllSubCategories(), s => SdlDB.DBServer.SaveSubCategory(ref s), "SubCategoryID", "Name", "Description", "ProductTypeID", "IsActive");
                    // Gives ProductTypeID the product types as its lookup.
                    subCategories.Lookups["ProductTypeID"] = productTypes;
                    return new List<Sheet> { new SqlSheet { Title = "Storage areas", Table = "SdlStorageAreas", Key = "AreaID", Identity = false, Columns = new[] { "Name", "IsActive" } }, subCategories,
                        new SqlSheet { Title = "Issue reasons", Table = "GarletorIssueReasons", Key = "ReasonID", Identity = false, Columns = new[] { "Reason", "IsActive" } } };
                case tableType.Employees:
                    return new List<Sheet> { objects<SdlUser>("Employees", () => SdlDB.DBServer.LoadAllUsers(), u => SdlDB.DBServer.SaveUser(ref u, true), "UserID",
                        "Firstname", "Lastname", "LoginName", "LoginPassword", "IsSuperUser", "IsActive") };
                case tableType.CRMSetup:
                    // The first two titles come from the venue's interface settings, with fixed
                    // names when those are null.
                    return new List<Sheet> {
                        objects<SdlContactText1>(SdlCache.Interfaces.ContactText1 ?? "Contact text 1", () => SdlDB.DBServer.LoadAllContactText1s(), t => SdlDB.DBServer.SaveContactText1(ref t), "ContactText1ID", "Name", "IsActive"),
                        objects<SdlContactText2>(SdlCache.Interfaces.ContactText2 ?? "Contact text 2", () => SdlDB.DBServer.LoadAllContactText2s(), t => SdlDB.DBServer.SaveContactText2(ref t), "ContactText2ID", "Name", "IsActive"),
                        objects<SdlMarketCategory>("Market categories", () => SdlDB.DBServer.LoadAllMarketCategories(), t => SdlDB.DBServer.SaveMarketCategory(ref t), "MarketCategoryID", "Name", "IsActive"),
                        objects<SdlReferal>("Referrals", () => SdlDB.DBServer.LoadAllReferals(), t => SdlDB.DBServer.SaveReferal(ref t), "ReferalID", "Name", "IsActive"),
                        objects<SdlReservationTextThree>("Reservation text", () => SdlDB.DBServer.LoadAllReservationText3s(), t => SdlDB.DBServer.SaveReservationText3(ref t), "ReservationText3ID", "Name", "IsActive"),
                        sql("Titles", "GarletorTitles", "TitleID", "Name") };
                case tableType.Tables:
                    // Taxes, levies and conference types are limited to the active venue through
                    // Where and the venue parameter; the other sheets of this kind are not.
                    return new List<Sheet> { sql("Payment types", "SdlPaymentTypes", "PaymentTypeID", "Name", "Description", "IsActive"),
                        sql("Expense types", "SdlExpenseTypes", "ExpenseTypeID", "Name", "Description", "IsCredit", "IsTaxable", "IsActive"),
                        new SqlSheet { Title = "Taxes", Table = "SdlTaxes", Key = "TaxID", Columns = new[] { "Name", "Percentage", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        new SqlSheet { Title = "Levies", Table = "SdlLevies", Key = "LevyID", Columns = new[] { "Name", "Amount", "AccomOnly", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        sql("Countries", "SlCountries", "CountryID", "Name") };
                case tableType.Conferences:
                    return new List<Sheet> { new SqlSheet { Title = "Conference types", Table = "SdlConferenceTypes", Key = "ConferenceTypeID", Columns = new[] { "Name", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        sql("Room setups", "SdlConferenceSetupTypes", "ConferenceSetupTypeID", "Name", "DisplaySequence") };
                default:
                    // ProductType, ActivitiesDB and any kind not listed above arrive here.
                    bool activities = pType == tableType.ActivitiesDB;
                    // Activities are the product types that are neither accommodation nor
                    // conference; Rooms takes the rest, so conference types show with the rooms.
                    Func<BrameviaProductType, bool> mine = t => activities == (!t.IsAccommodation && !t.IsConference);
                    Sheet products = objects<BrameviaProduct>(activities ? "Activities" : "Rooms",
                        () => { List<int> types = SdlDB.DBServer.LoadAllProductTypes1().Where(mine).Select(t => t.ProductTypeID).ToList(); return SdlDB.DBServer.LoadAllProducts().Where(p => types.Contains(p.ProductTypeID)); },
                        p => SdlDB.DBServer.SaveProduct(ref p), "ProductID", "Name", "Description", "ProductTypeID", "Price", "IsActive");
                    products.Lookups["ProductTypeID"] = () => SdlDB.DBServer.LoadAllProductTypes1().Where(mine).Select(t => new KeyValuePair<int, string>(t.ProductTypeID, t.Name));
                    // The types sheet comes first and the products sheet after it. A room type
                    // whose ProductTypeID is below 0 is made an accommodation type before the
                    // save; activity types are saved as they stand.
                    return new List<Sheet> { objects<BrameviaProductType>(activities ? "Activity types" : "Room types", () => SdlDB.DBServer.LoadAllProductTypes1().Where(mine),
                        t => { if (t.ProductTypeID < 0 && !activities) t.ProductTypeType = JalvaVel.LordaliaWCF.Enums.ProductTypeTypes.Accomodation; SdlDB.DBServer.SaveProductType(ref t); }, "ProductTypeID", "Name", "Description", "Is24Hours", "IsActive"), products };
            }
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, mType == tableType.ActivitiesDB ? "Activities" : "Setup: " + mType, 760, 500);
            SheetsTab = new TabControl();
            SheetsTab.SetBounds(12, 12, 736, 436);
            SheetsTab.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(SheetsTab);
            foreach (Sheet sheet in mSheets)
            {
                TabPage page = new TabPage(sheet.Title);
                SheetsTab.TabPages.Add(page);
                sheet.Grid(page).DataError += (s, e) => { MessageLabel.Text = "Not a valid value: " + e.Exception.Message; e.ThrowException = false; };
            }
            MessageLabel = ScreenData.Label(this, "", 12, 464, 540);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 562, 462, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 658, 462, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private IEnumerable<DataGridView> grids()
        {
            // Each tab page must hold exactly one grid whose Tag is its sheet; Single throws
            // otherwise.
            return SheetsTab.TabPages.Cast<TabPage>().Select(p => p.Controls.OfType<DataGridView>().Single());
        }

        private void loadSheets()
        {
            // Reloads every grid through its own sheet.
            foreach (DataGridView grid in grids()) ((Sheet)grid.Tag).Load(grid);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int saved = 0;
            foreach (DataGridView grid in grids())
            {
                // Every sheet is checked before any is saved, so a refusal on one tab means
                // nothing is saved on any tab.
                string refused = ((Sheet)grid.Tag).Refused(grid);
                if (refused != null) { MessageLabel.Text = refused; return; }
            }
            // Each sheet returns how many rows it saved, and the grids are then reloaded from what
            // was stored.
            foreach (DataGridView grid in grids()) saved += ((Sheet)grid.Tag).SaveChanges(grid);
            loadSheets();
            MessageLabel.Text = saved + " rows saved.";
            // The cache is refreshed only when something was saved.
            if (saved > 0 && refreshCache != null) refreshCache();
        }
    }
}
