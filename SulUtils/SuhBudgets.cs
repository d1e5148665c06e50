/*
 * Shows a year's budget per active product type and month in an editable grid, with a second grid
 * of actual sales in the same layout. loadBudget builds both tables through months(), so row N of
 * one is the same type as row N of the other. It fills the budget from SdlBudgets, marks it
 * unchanged, then groups the year's transactions by type and month. Save rewrites only the rows
 * the user edited and reloads.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// The venue's budget of a year: per sales category the amount it is to sell in each month, edited in place and
    /// saved (SdlBudgets). Actual shows against it what was charged in each month, as a share of the budget.
    /// </summary>
    public class SuhBudgets : FormTemplate
    {
        /// <summary>
        /// AbbreviatedMonthNames has thirteen entries, so the first twelve are taken. The month
        /// columns follow ProductTypeID and Category, which puts January at column index 2 and
        /// month m at 1 + m.
        /// </summary>
        private static readonly string[] mMonths = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedMonthNames.Take(12).ToArray();
        private NumericUpDown YearUpDown;
        private DataGridView BudgetGrid, ActualGrid;
        private Label MessageLabel;

        public SuhBudgets()
        {
            InitializeComponent();
            loadBudget();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Budgets", 860, 520);
            ScreenData.Label(this, "Year", 12, 12, 35);
            YearUpDown = ScreenData.Add(this, new NumericUpDown(), 50, 12, 80);
            YearUpDown.Minimum = 2000;
            YearUpDown.Maximum = 2100;
            YearUpDown.Value = DateTime.Today.Year;
            YearUpDown.ValueChanged += (s, e) => loadBudget();
            TabControl tabs = new TabControl();
            tabs.SetBounds(12, 45, 836, 420);
            tabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(tabs);
            foreach (string title in new[] { "Budget", "Actual" })
            {
                TabPage page = new TabPage(title);
                tabs.TabPages.Add(page);
                DataGridView grid = ScreenData.Grid(page, 0, 0, 100, 100);
                grid.Dock = DockStyle.Fill;
                if (title == "Budget") { BudgetGrid = grid; grid.ReadOnly = false; grid.SelectionMode = DataGridViewSelectionMode.CellSelect; }
                else ActualGrid = grid;
            }
            BudgetGrid.DataError += (s, e) => { MessageLabel.Text = "An amount is a number."; e.ThrowException = false; };
            MessageLabel = ScreenData.Label(this, "", 12, 482, 640);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 662, 480, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 758, 480, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        /// <summary>
        /// The budget table uses decimal and the actual table uses string, so an actual cell can
        /// hold text such as "1500.00 (125 %)".
        /// </summary>
        private DataTable months(Type pType)
        {
            DataTable table = new DataTable();
            table.Columns.Add("ProductTypeID", typeof(int));
            table.Columns.Add("Category", typeof(string)).ReadOnly = true;
            foreach (string m in mMonths) table.Columns.Add(m, pType);
            foreach (var type in SdlCache.ProductTypes.Where(t => t.IsActive).OrderBy(t => t.Name)) table.Rows.Add(type.ProductTypeID, type.Name);
            return table;
        }

        private void loadBudget()
        {
            int year = (int)YearUpDown.Value;
            DataTable budget = months(typeof(decimal)), actual = months(typeof(string));
            foreach (DataRow r in ScreenData.Table("SELECT ProductTypeID, BudgetMonth, Amount FROM SdlBudgets WHERE VenueID=@VenueID AND BudgetYear=@Year", "@VenueID", SdlCache.ActiveVenueID, "@Year", year).Rows)
            {
                DataRow row = budget.Rows.Cast<DataRow>().FirstOrDefault(b => (int)b["ProductTypeID"] == SdlDB.SQLGetId(r[0]));
                // BudgetMonth 3 lands in column 4. Amounts for types that are inactive or missing
                // from the cache find no row and are dropped.
                if (row != null) row[1 + SdlDB.SQLGetId(r[1])] = SdlDB.SQLGetDecimal(r[2]);
            }
            // Marks the loaded values Unchanged so that Save sees only the rows the user edited as
            // Modified.
            budget.AcceptChanges();
            // Only uncancelled positive amounts with a product, from 1 January up to but not
            // including next 1 January, are read. They are grouped by product type and month.
            foreach (var sold in ScreenData.Table("SELECT ProductID, DateEffective, Amount FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND Amount>0 AND ProductID>0 AND DateEffective>=@From AND DateEffective<@To",
                "@From", new DateTime(year, 1, 1), "@To", new DateTime(year + 1, 1, 1)).Rows.Cast<DataRow>()
                .GroupBy(r => new { Type = SdlCache.GetProductTypeID(SdlDB.SQLGetId(r[0])), Month = SdlDB.SQLGetDateTime(r[1]).Month }))
            {
                DataRow row = actual.Rows.Cast<DataRow>().FirstOrDefault(a => (int)a["ProductTypeID"] == sold.Key.Type);
                if (row == null) continue;
                decimal amount = sold.Sum(r => SdlDB.SQLGetDecimal(r[2]));
                // Reads the budget row at the same index as the actual row, which holds because
                // both tables come from months() in the same order.
                object planned = budget.Rows[actual.Rows.IndexOf(row)][1 + sold.Key.Month];
                // 1500 sold against 1200 planned shows "1500.00 (125 %)". With no budget, or a
                // budget of zero, only the amount shows.
                row[1 + sold.Key.Month] = amount.ToString("0.00") + (planned is decimal && (decimal)planned > 0 ? " (" + (100 * amount / (decimal)planned).ToString("0") + " %)" : "");
            }
            BudgetGrid.DataSource = budget;
            ActualGrid.DataSource = actual;
            // Sums every month cell; DBNull cells are not decimal and so are skipped.
            MessageLabel.Text = "Budget " + year + ": " + SdlCache.GetCurrencyString(budget.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray.Skip(2)).OfType<decimal>().Sum());
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            BudgetGrid.EndEdit();
            int year = (int)YearUpDown.Value;
            foreach (DataRow row in ((DataTable)BudgetGrid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Modified))
            {
                // All months of an edited row are deleted and reinserted, so a cell that was
                // emptied leaves no SdlBudgets row.
                ScreenData.Execute("DELETE FROM SdlBudgets WHERE VenueID=@VenueID AND BudgetYear=@Year AND ProductTypeID=@TypeID", "@VenueID", SdlCache.ActiveVenueID, "@Year", year, "@TypeID", row["ProductTypeID"]);
                for (int m = 1; m <= 12; m++)
                    if (row[1 + m] != DBNull.Value)
                        ScreenData.Execute("INSERT INTO SdlBudgets (VenueID, BudgetYear, BudgetMonth, ProductTypeID, Amount) VALUES (@VenueID, @Year, @Month, @TypeID, @Amount)",
                            "@VenueID", SdlCache.ActiveVenueID, "@Year", year, "@Month", m, "@TypeID", row["ProductTypeID"], "@Amount", (decimal)row[1 + m]);
            }
            // The activity is logged on every save, whether or not any row was modified.
            SdlDB.DBServer.AddActivity("Budget of " + year + " changed", ActivityCategory.Budget, year, SdlCache.ActiveUserID);
            loadBudget();
        }
    }
}
