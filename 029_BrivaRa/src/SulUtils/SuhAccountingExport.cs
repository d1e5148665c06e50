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
    /// Exports the period's transactions that no export has taken yet to the accounting package: totalled per GL
    /// account (a charge by its product's sales category, a payment by its type, an expense by its type, a levy by
    /// the levy; see SuhGLCodes). Export records the export, marks its transactions with it and opens its lines in
    /// Excel for the accounting package's import.
    /// </summary>
    public class SuhAccountingExport : FormTemplate
    {
        private const string mWhere = " FROM SdTransactions WHERE Pastel_ExportID IS NULL AND Cancel_TransactionID IS NULL AND DateEffective>=@From AND DateEffective<@To";
        private DateTimePicker FromPicker, ToPicker;
        private DataGridView LinesGrid;
        private Label MessageLabel;

        public SuhAccountingExport()
        {
            InitializeComponent();
            preview();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Accounting export", 620, 460);
            ScreenData.Label(this, "From", 12, 12, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 55, 12, 130);
            ScreenData.Label(this, "To", 195, 12, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 222, 12, 130);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            FromPicker.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            ToPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Preview", 365, 10, (s, e) => preview());
            ScreenData.Button(this, "Export", 460, 10, ExportButton_Click);
            LinesGrid = ScreenData.Grid(this, 12, 45, 596, 370);
            MessageLabel = ScreenData.Label(this, "", 12, 426, 480);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 518, 424, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private object[] period()
        {
            return new object[] { "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1) };
        }

        /// <summary>The lines of the export: per GL account its description, debit and credit.</summary>
        private DataTable lines()
        {
            Dictionary<string, Dictionary<int, string>> codes = SuhGLCodes.Kinds.ToDictionary(k => k.Value, k => SuhGLCodes.Codes(k.Value));
            DataTable table = new DataTable();
            table.Columns.Add("GL account", typeof(string));
            table.Columns.Add("For", typeof(string));
            table.Columns.Add("Debit", typeof(decimal));
            table.Columns.Add("Credit", typeof(decimal));
            table.Columns.Add("Transactions", typeof(int));
            var posted = ScreenData.Table("SELECT Amount, ProductID, PaymentTypeID, ExpenseTypeID, LevyID" + mWhere, period()).Rows.Cast<DataRow>().Select(r =>
            {
                string column = SdlDB.SQLGetId(r["LevyID"]) > 0 ? "LevyID" : SdlDB.SQLGetId(r["PaymentTypeID"]) > 0 ? "PaymentTypeID" : SdlDB.SQLGetId(r["ExpenseTypeID"]) > 0 ? "ExpenseTypeID" : "CategoryID";
                int item = column == "CategoryID" ? SdlCache.GetProductTypeID(SdlDB.SQLGetId(r["ProductID"])) : SdlDB.SQLGetId(r[column]);
                string account = codes[column].ContainsKey(item) ? codes[column][item] : "";
                string name = SuhGLCodes.Items(column).Where(i => i.Key == item).Select(i => i.Value).FirstOrDefault() ?? "";
                return new { Account = account == "" ? "(no GL code)" : account, For = account == "" ? name : SuhGLCodes.Kinds.First(k => k.Value == column).Key, Amount = SdlDB.SQLGetDecimal(r["Amount"]) };
            });
            foreach (var account in posted.GroupBy(p => p.Account + "|" + p.For).OrderBy(g => g.Key))
            {
                decimal total = account.Sum(p => p.Amount);
                table.Rows.Add(account.First().Account, account.First().For, total > 0 ? (object)total : null, total < 0 ? (object)(-total) : null, account.Count());
            }
            return table;
        }

        private void preview()
        {
            DataTable table = lines();
            LinesGrid.DataSource = table;
            int missing = table.Rows.Cast<DataRow>().Count(r => (string)r["GL account"] == "(no GL code)");
            MessageLabel.Text = table.Rows.Cast<DataRow>().Sum(r => (int)r["Transactions"]) + " transactions to export" + (missing > 0 ? ", " + missing + " lines without a GL code." : ".");
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            DataTable table = lines();
            if (table.Rows.Count == 0) { MessageLabel.Text = "Nothing to export in this period."; return; }
            int exportID = SdlDB.SQLGetId(ScreenData.Scalar("INSERT INTO SdlAccountingExports (DateExported) OUTPUT inserted.AccountingExportID VALUES (@Now)", "@Now", DateTime.Now));
            int marked = ScreenData.Execute("UPDATE SdTransactions SET Pastel_ExportID=@ExportID, ExportDate=@Now" + mWhere.Substring(mWhere.IndexOf(" WHERE")),
                new object[] { "@ExportID", exportID, "@Now", DateTime.Now }.Concat(period()).ToArray());
            ScreenData.Excel("Accounting export " + exportID, table);
            preview();
            MessageLabel.Text = "Export " + exportID + ": " + marked + " transactions.";
        }
    }
}
