/*
 * Builds one tab per entry in Kinds, each with an editable grid whose Tag is that kind's
 * GarletorGLCodes column; the tag decides which items are listed and which column the SQL reads
 * and writes. loadCodes lists every item of each kind from SdlCache with its account and
 * description, blank where none is stored. Save replaces the stored row of each edited item by a
 * delete and an insert, then reloads all tabs. Items and Codes are static, so other code can read
 * the same mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Maps what the venue sells and takes to the accounts of its general ledger: each product, payment
    /// type, expense type and levy gets a GL account (and its description), kept per venue in GarletorGLCodes. The
    /// accounting export posts by these accounts.
    /// </summary>
    public class SuhGLCodes : FormTemplate
    {
        /// <summary>The kinds of item mapped: the tab, the GL table's column of the item, and the venue's items.</summary>
        internal static readonly KeyValuePair<string, string>[] Kinds = {
            new KeyValuePair<string, string>("Products", "ProductID"), new KeyValuePair<string, string>("Payment types", "PaymentTypeID"),
            new KeyValuePair<string, string>("Expense types", "ExpenseTypeID"), new KeyValuePair<string, string>("Levies", "LevyID") };

        private TabControl KindsTab;
        private Label MessageLabel;

        public SuhGLCodes()
        {
            InitializeComponent();
            loadCodes();
        }

        internal static IEnumerable<KeyValuePair<int, string>> Items(string pColumn)
        {
            switch (pColumn)
            {
                // The default branch serves LevyID and any other column name.
                case "ProductID": return SdlCache.Products.Select(p => new KeyValuePair<int, string>(p.ProductID, p.Name));
                case "PaymentTypeID": return SdlCache.Payments.Select(p => new KeyValuePair<int, string>(p.PaymentTypeID, p.Name));
                case "ExpenseTypeID": return SdlCache.ExpenseTypes.Select(x => new KeyValuePair<int, string>(x.ExpenseTypeID, x.Name));
                default: return SdlCache.Levies.Select(l => new KeyValuePair<int, string>(l.mLevyID, l.mName));
            }
        }

        /// <summary>The venue's GL account of each item of a kind.</summary>
        internal static Dictionary<int, string> Codes(string pColumn)
        {
            // pColumn goes into the SQL text itself, not as a parameter, so it has to be one of
            // the column names in Kinds. Rows with a NULL item are skipped, and when an item has
            // several rows GroupBy keeps the first row's account, so ToDictionary never sees a
            // duplicate key.
            return ScreenData.Table("SELECT " + pColumn + ", GLAccount FROM GarletorGLCodes WHERE VenueID=@VenueID AND " + pColumn + " IS NOT NULL", "@VenueID", SdlCache.ActiveVenueID)
                .Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r[0])).ToDictionary(g => g.Key, g => SdlDB.SQLGetString(g.First()[1]));
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "General ledger codes", 600, 460);
            KindsTab = new TabControl();
            KindsTab.SetBounds(12, 12, 576, 396);
            KindsTab.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(KindsTab);
            foreach (KeyValuePair<string, string> kind in Kinds)
            {
                TabPage page = new TabPage(kind.Key);
                KindsTab.TabPages.Add(page);
                DataGridView grid = ScreenData.Grid(page, 0, 0, 100, 100);
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = false;
                grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
                grid.Tag = kind.Value;
            }
            MessageLabel = ScreenData.Label(this, "", 12, 424, 380);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 402, 422, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 498, 422, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private IEnumerable<DataGridView> grids()
        {
            // Each tab page holds exactly one grid; Single throws if a page ever has none or more
            // than one.
            return KindsTab.TabPages.Cast<TabPage>().Select(p => p.Controls.OfType<DataGridView>().Single());
        }

        private void loadCodes()
        {
            foreach (DataGridView grid in grids())
            {
                string column = (string)grid.Tag;
                // Descriptions are read in a separate query, and the first row per item is used,
                // as Codes does for accounts.
                DataTable descriptions = ScreenData.Table("SELECT " + column + ", GLAccountDescription FROM GarletorGLCodes WHERE VenueID=@VenueID AND " + column + " IS NOT NULL", "@VenueID", SdlCache.ActiveVenueID);
                Dictionary<int, string> codes = Codes(column);
                DataTable table = new DataTable();
                table.Columns.Add("ItemID", typeof(int));
                // The item name is read-only, so only the account and description can be edited;
                // ItemID carries the key for Save.
                table.Columns.Add("Item", typeof(string)).ReadOnly = true;
                table.Columns.Add("GL account", typeof(string));
                table.Columns.Add("Description", typeof(string));
                foreach (KeyValuePair<int, string> item in Items(column))
                    table.Rows.Add(item.Key, item.Value, codes.ContainsKey(item.Key) ? codes[item.Key] : "",
                        descriptions.Rows.Cast<DataRow>().Where(r => SdlDB.SQLGetId(r[0]) == item.Key).Select(r => SdlDB.SQLGetString(r[1])).FirstOrDefault() ?? "");
                // Marks every row Unchanged, so Save finds only rows the user edited.
                table.AcceptChanges();
                grid.DataSource = table;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int saved = 0;
            foreach (DataGridView grid in grids())
            {
                // Commits a cell still being edited so its value reaches the DataTable before row
                // states are read.
                grid.EndEdit();
                string column = (string)grid.Tag;
                foreach (DataRow row in ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Modified))
                {
                    // Delete then insert leaves at most one row per item and venue; a blank
                    // account deletes the mapping without a new row, and it is still counted as
                    // saved.
                    ScreenData.Execute("DELETE FROM GarletorGLCodes WHERE VenueID=@VenueID AND " + column + "=@ItemID", "@VenueID", SdlCache.ActiveVenueID, "@ItemID", row["ItemID"]);
                    if (SdlDB.SQLGetString(row["GL account"]).Trim() != "")
                        ScreenData.Execute("INSERT INTO GarletorGLCodes (VenueID, " + column + ", GLAccount, GLAccountDescription) VALUES (@VenueID, @ItemID, @GLAccount, @Description)",
                            "@VenueID", SdlCache.ActiveVenueID, "@ItemID", row["ItemID"], "@GLAccount", SdlDB.SQLGetString(row["GL account"]).Trim(), "@Description", SdlDB.SQLGetString(row["Description"]).Trim());
                    saved++;
                }
            }
            loadCodes();
            MessageLabel.Text = saved + " codes saved.";
        }
    }
}
