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
        public static event refreshCacheFunc refreshCache;

        /// <summary>One list: its rows as a table (the key column first) and how a changed or new row is stored.</summary>
        private abstract class Sheet
        {
            public string Title;
            public string Key;
            public Dictionary<string, Func<IEnumerable<KeyValuePair<int, string>>>> Lookups = new Dictionary<string, Func<IEnumerable<KeyValuePair<int, string>>>>();
            public abstract DataTable Load();
            public abstract void Save(DataRow pRow);
        }

        /// <summary>A list kept as rows of a table; a new row takes the next key unless the table numbers it.</summary>
        private class SqlSheet : Sheet
        {
            public string Table, Where = "1=1";
            public bool Identity = true;
            public string[] Columns;
            public object[] Fixed = new object[0];

            public override DataTable Load()
            {
                return ScreenData.Table("SELECT " + Key + ", " + string.Join(", ", Columns) + " FROM " + Table + " WHERE " + Where + " ORDER BY " + Columns[0], Fixed);
            }

            public override void Save(DataRow pRow)
            {
                List<object> values = new List<object>(Fixed);
                foreach (string c in Columns) { values.Add("@" + c); values.Add(pRow[c] == DBNull.Value ? null : pRow[c]); }
                if (pRow.RowState == DataRowState.Modified)
                {
                    values.Add("@Key"); values.Add(pRow[Key]);
                    ScreenData.Execute("UPDATE " + Table + " SET " + string.Join(", ", Columns.Select(c => c + "=@" + c)) + " WHERE " + Key + "=@Key", values.ToArray());
                    return;
                }
                string[] names = Columns.Concat(Enumerable.Range(0, Fixed.Length / 2).Select(i => ((string)Fixed[2 * i]).Substring(1))).ToArray();
                ScreenData.Execute("INSERT INTO " + Table + " (" + (Identity ? "" : Key + ", ") + string.Join(", ", names) + ") " +
                    "SELECT " + (Identity ? "" : "ISNULL(MAX(" + Key + "),0)+1, ") + string.Join(", ", names.Select(n => "@" + n)) + (Identity ? "" : " FROM " + Table), values.ToArray());
            }
        }

        /// <summary>A list that the server loads and saves as objects; the columns are the objects' properties.</summary>
        private class ObjectSheet<T> : Sheet where T : class, new()
        {
            public Func<IEnumerable<T>> LoadAll;
            public Action<T> SaveOne;
            public string[] Properties;
            private List<T> mItems;

            public override DataTable Load()
            {
                mItems = (LoadAll() ?? new T[0]).ToList();
                DataTable table = new DataTable();
                foreach (string p in new[] { Key }.Concat(Properties))
                {
                    Type type = typeof(T).GetProperty(p).PropertyType;
                    table.Columns.Add(p, type.IsEnum ? typeof(int) : type);
                }
                foreach (T item in mItems) table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => typeof(T).GetProperty(c.ColumnName).GetValue(item, null)).ToArray());
                table.AcceptChanges();
                return table;
            }

            public override void Save(DataRow pRow)
            {
                PropertyInfo key = typeof(T).GetProperty(Key);
                T item = pRow.RowState == DataRowState.Added ? new T() : mItems.First(i => key.GetValue(i, null).Equals(pRow[Key]));
                if (pRow.RowState == DataRowState.Added) key.SetValue(item, -1, null);
                foreach (string p in Properties)
                    typeof(T).GetProperty(p).SetValue(item, pRow[p] == DBNull.Value ? null : pRow[p], null);
                SaveOne(item);
            }
        }

        private tableType mType;
        private List<Sheet> mSheets;
        private TabControl SheetsTab;
        private Label MessageLabel;

        public SulTablesSetup(tableType pType)
        {
            mType = pType;
            mSheets = sheets(pType);
            InitializeComponent();
            loadSheets();
        }

        private static Sheet sql(string pTitle, string pTable, string pKey, params string[] pColumns)
        {
            return new SqlSheet { Title = pTitle, Table = pTable, Key = pKey, Columns = pColumns };
        }

        private static ObjectSheet<T> objects<T>(string pTitle, Func<IEnumerable<T>> pLoad, Action<T> pSave, string pKey, params string[] pProperties) where T : class, new()
        {
            return new ObjectSheet<T> { Title = pTitle, LoadAll = pLoad, SaveOne = pSave, Key = pKey, Properties = pProperties };
        }

        private static IEnumerable<KeyValuePair<int, string>> productTypes()
        {
            return SdlDB.DBServer.LoadAllProductTypes1().Select(t => new KeyValuePair<int, string>(t.ProductTypeID, t.Name));
        }

        private static List<Sheet> sheets(tableType pType)
        {
            string[] account = { "AccountNumber", "Name", "CompanyName", "TelNumberWork", "Email", "VATRegNo", "IsActive" };
            object[] venue = { "@VenueID", SdlCache.ActiveVenueID };
            switch (pType)
            {
                case tableType.Suppliers:
                    return new List<Sheet> { new SqlSheet { Title = "Suppliers", Table = "SdAccounts", Key = "AccountID", Identity = false, Columns = account, Where = "IsCreditor=@IsCreditor", Fixed = new object[] { "@IsCreditor", true, "@VenueID", SdlCache.ActiveVenueID } } };
                case tableType.Accounts:
                    return new List<Sheet> { new SqlSheet { Title = "Accounts", Table = "SdAccounts", Key = "AccountID", Identity = false, Columns = account.Concat(new[] { "IsDebtor" }).ToArray(), Where = "ISNULL(IsCreditor,0)=0" } };
                case tableType.Contacts:
                    return new List<Sheet> { new SqlSheet { Title = "Contacts", Table = "SdContacts", Key = "ContactID", Identity = false, Columns = new[] { "LastName", "FirstName", "Email", "Cell", "TellWork", "IsActive" } } };
                case tableType.MasterTables:
                    Sheet subCategories = objects<SubCategory>("Sub categories", () => SdlDB.DBServer.LoadAllSubCategories(), s => SdlDB.DBServer.SaveSubCategory(ref s), "SubCategoryID", "Name", "Description", "ProductTypeID", "IsActive");
                    subCategories.Lookups["ProductTypeID"] = productTypes;
                    return new List<Sheet> { new SqlSheet { Title = "Storage areas", Table = "GarletorStorageAreas", Key = "AreaID", Identity = false, Columns = new[] { "Name" } }, subCategories,
                        new SqlSheet { Title = "Issue reasons", Table = "GarletorIssueReasons", Key = "ReasonID", Identity = false, Columns = new[] { "Reason", "IsActive" } } };
                case tableType.Employees:
                    return new List<Sheet> { objects<SdlUser>("Employees", () => SdlDB.DBServer.LoadAllUsers(), u => SdlDB.DBServer.SaveUser(ref u, true), "UserID",
                        "Firstname", "Lastname", "LoginName", "LoginPassword", "IsSuperUser", "IsActive") };
                case tableType.CRMSetup:
                    return new List<Sheet> {
                        objects<SdlContactText1>(SdlCache.Interfaces.ContactText1 ?? "Contact text 1", () => SdlDB.DBServer.LoadAllContactText1s(), t => SdlDB.DBServer.SaveContactText1(ref t), "ContactText1ID", "Name", "IsActive"),
                        objects<SdlContactText2>(SdlCache.Interfaces.ContactText2 ?? "Contact text 2", () => SdlDB.DBServer.LoadAllContactText2s(), t => SdlDB.DBServer.SaveContactText2(ref t), "ContactText2ID", "Name", "IsActive"),
                        objects<SdlMarketCategory>("Market categories", () => SdlDB.DBServer.LoadAllMarketCategories(), t => SdlDB.DBServer.SaveMarketCategory(ref t), "MarketCategoryID", "Name", "IsActive"),
                        objects<SdlReferal>("Referrals", () => SdlDB.DBServer.LoadAllReferals(), t => SdlDB.DBServer.SaveReferal(ref t), "ReferalID", "Name", "IsActive"),
                        objects<SdlReservationTextThree>("Reservation text", () => SdlDB.DBServer.LoadAllReservationText3s(), t => SdlDB.DBServer.SaveReservationText3(ref t), "ReservationText3ID", "Name", "IsActive"),
                        sql("Titles", "GarletorTitles", "TitleID", "Name") };
                case tableType.Tables:
                    return new List<Sheet> { sql("Payment types", "SdlPaymentTypes", "PaymentTypeID", "Name", "Description", "IsActive"),
                        sql("Expense types", "SdlExpenseTypes", "ExpenseTypeID", "Name", "Description", "IsCredit", "IsTaxable", "IsActive"),
                        new SqlSheet { Title = "Taxes", Table = "SdlTaxes", Key = "TaxID", Columns = new[] { "Name", "Percentage", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        new SqlSheet { Title = "Levies", Table = "SdlLevies", Key = "LevyID", Columns = new[] { "Name", "Amount", "AccomOnly", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        sql("Countries", "SlCountries", "CountryID", "Name") };
                case tableType.Conferences:
                    return new List<Sheet> { new SqlSheet { Title = "Conference types", Table = "SdlConferenceTypes", Key = "ConferenceTypeID", Columns = new[] { "Name", "IsActive" }, Fixed = venue, Where = "VenueID=@VenueID" },
                        sql("Room setups", "SdlConferenceSetupTypes", "ConferenceSetupTypeID", "Name", "DisplaySequence") };
                default:
                    bool activities = pType == tableType.ActivitiesDB;
                    Func<BrameviaProductType, bool> mine = t => activities == (!t.IsAccommodation && !t.IsConference);
                    Sheet products = objects<BrameviaProduct>(activities ? "Activities" : "Rooms",
                        () => { List<int> types = SdlDB.DBServer.LoadAllProductTypes1().Where(mine).Select(t => t.ProductTypeID).ToList(); return SdlDB.DBServer.LoadAllProducts().Where(p => types.Contains(p.ProductTypeID)); },
                        p => SdlDB.DBServer.SaveProduct(ref p), "ProductID", "Name", "Description", "ProductTypeID", "Price", "IsActive");
                    products.Lookups["ProductTypeID"] = () => SdlDB.DBServer.LoadAllProductTypes1().Where(mine).Select(t => new KeyValuePair<int, string>(t.ProductTypeID, t.Name));
                    return new List<Sheet> { objects<BrameviaProductType>(activities ? "Activity types" : "Room types", () => SdlDB.DBServer.LoadAllProductTypes1().Where(mine),
                        t => { if (t.ProductTypeID < 0 && !activities) t.IsAccommodation = true; SdlDB.DBServer.SaveProductType(ref t); }, "ProductTypeID", "Name", "Description", "Is24Hours", "IsActive"), products };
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
                DataGridView grid = ScreenData.Grid(page, 0, 0, page.ClientSize.Width, page.ClientSize.Height);
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = false;
                grid.AllowUserToAddRows = true;
                grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
                grid.Tag = sheet;
                grid.DataError += (s, e) => { MessageLabel.Text = "Not a valid value: " + e.Exception.Message; e.ThrowException = false; };
                grid.DataBindingComplete += (s, e) => lookups((DataGridView)s);
            }
            MessageLabel = ScreenData.Label(this, "", 12, 464, 540);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 562, 462, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 658, 462, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        /// <summary>A column of ids of another list shows and takes that list's names.</summary>
        private static void lookups(DataGridView pGrid)
        {
            Sheet sheet = (Sheet)pGrid.Tag;
            foreach (KeyValuePair<string, Func<IEnumerable<KeyValuePair<int, string>>>> lookup in sheet.Lookups)
            {
                DataGridViewColumn old = pGrid.Columns[lookup.Key];
                if (old == null || old is DataGridViewComboBoxColumn) continue;
                DataGridViewComboBoxColumn names = new DataGridViewComboBoxColumn { Name = lookup.Key + "Name", HeaderText = "Type", DataPropertyName = lookup.Key,
                    DataSource = lookup.Value().ToList(), ValueMember = "Key", DisplayMember = "Value" };
                pGrid.Columns.Insert(old.Index, names);
                old.Visible = false;
            }
        }

        private IEnumerable<DataGridView> grids()
        {
            return SheetsTab.TabPages.Cast<TabPage>().Select(p => p.Controls.OfType<DataGridView>().Single());
        }

        private void loadSheets()
        {
            foreach (DataGridView grid in grids()) grid.DataSource = ((Sheet)grid.Tag).Load();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int saved = 0;
            foreach (DataGridView grid in grids())
            {
                grid.EndEdit();
                DataTable table = (DataTable)grid.DataSource;
                foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified).ToList())
                {
                    if (row.Table.Columns.Cast<DataColumn>().Any(c => c.DataType == typeof(string) && (c.ColumnName == "Name" || c.ColumnName == "LastName" || c.ColumnName == "Reason") && SdlDB.SQLGetString(row[c]).Trim() == ""))
                    {
                        MessageLabel.Text = "A row of " + ((Sheet)grid.Tag).Title + " needs a name.";
                        return;
                    }
                    foreach (DataColumn c in table.Columns) if (c.DataType == typeof(bool) && row[c] == DBNull.Value) row[c] = row.RowState == DataRowState.Added && c.ColumnName == "IsActive";
                    ((Sheet)grid.Tag).Save(row);
                    saved++;
                }
            }
            loadSheets();
            MessageLabel.Text = saved + " rows saved.";
            if (saved > 0 && refreshCache != null) refreshCache();
        }
    }
}
