/*
 * Loads all currencies from the server, puts the same list into SdlCache.Currencies, and shows it
 * in an editable grid backed by a DataTable. Save writes back only the rows added or changed since
 * loading, through SaveCurrency, then reloads everything from the server. convert recomputes the
 * result whenever the amount or the chosen currency changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// The foreign currencies the venue takes, each with its symbol and exchange rate (what one unit of the
    /// venue's currency is worth in it). Rates are edited and currencies added in place and saved; an amount in
    /// the venue's currency is converted into the chosen currency.
    /// </summary>
    public class SuhForeignExchange : FormTemplate
    {
        private List<BrameviaCurrency> mCurrencies;
        private DataGridView CurrenciesGrid;
        private NumericUpDown AmountUpDown;
        private ComboBox CurrencyList;
        private Label ResultLabel, MessageLabel;

        public SuhForeignExchange()
        {
            InitializeComponent();
            loadCurrencies();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Foreign exchange", 480, 400);
            CurrenciesGrid = ScreenData.Grid(this, 12, 12, 456, 240);
            CurrenciesGrid.ReadOnly = false;
            CurrenciesGrid.AllowUserToAddRows = true;
            CurrenciesGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            CurrenciesGrid.DataError += (s, e) => { MessageLabel.Text = "Not a valid value."; e.ThrowException = false; };
            ScreenData.Label(this, "Convert", 12, 264, 55);
            AmountUpDown = ScreenData.Add(this, new NumericUpDown(), 70, 264, 100);
            AmountUpDown.DecimalPlaces = 2;
            AmountUpDown.Maximum = 100000000;
            ScreenData.Label(this, "into", 178, 264, 30);
            CurrencyList = ScreenData.List(this, 210, 264, 140);
            AmountUpDown.ValueChanged += (s, e) => convert();
            CurrencyList.SelectedIndexChanged += (s, e) => convert();
            ResultLabel = ScreenData.Label(this, "", 70, 294, 390);
            MessageLabel = ScreenData.Label(this, "", 12, 330, 456);
            ScreenData.Button(this, "Save", 282, 364, SaveButton_Click);
            ScreenData.Button(this, "Close", 378, 364, (s, e) => Close());
        }

        private void loadCurrencies()
        {
            mCurrencies = SdlDB.DBServer.LoadAllCurrencies() ?? new List<BrameviaCurrency>();
            // The cache receives this same list object.
            SdlCache.Currencies = mCurrencies;
            DataTable table = new DataTable();
            table.Columns.Add("CurrencyID", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Symbol", typeof(string));
            table.Columns.Add("Exchange rate", typeof(decimal));
            foreach (BrameviaCurrency c in mCurrencies) table.Rows.Add(c.CurrencyID, c.Name, c.Symbol, c.ExchangeRate);
            // Marks the loaded rows Unchanged, so Save sees only edits and rows typed into the
            // new-row line.
            table.AcceptChanges();
            CurrenciesGrid.DataSource = table;
            ScreenData.Fill(CurrencyList, mCurrencies.Select(c => new KeyValuePair<int, string>(c.CurrencyID, c.Name)));
        }

        private void convert()
        {
            BrameviaCurrency currency = mCurrencies.FirstOrDefault(c => c.CurrencyID == ScreenData.Id(CurrencyList));
            // The amount is multiplied by the rate: 100 at a rate of 0.065 shows 6.50 followed by
            // the symbol. With no currency chosen the result is blank.
            ResultLabel.Text = currency == null ? "" : SdlCache.GetCurrencyString(AmountUpDown.Value) + " is " + (AmountUpDown.Value * currency.ExchangeRate).ToString("0.00") + " " + currency.Symbol;
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            CurrenciesGrid.EndEdit();
            int saved = 0;
            foreach (DataRow row in ((DataTable)CurrenciesGrid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified))
            {
                // One invalid row stops the save there: rows handled before it stay saved, and
                // since nothing is reloaded the grid keeps all edits.
                if (SdlDB.SQLGetString(row["Name"]).Trim() == "" || SdlDB.SQLGetDecimal(row["Exchange rate"]) <= 0)
                {
                    MessageLabel.Text = "Each currency needs a name and a rate above 0.";
                    return;
                }
                // New rows go to the server with CurrencyID -1; changed rows update the loaded
                // object with the same ID.
                BrameviaCurrency currency = row.RowState == DataRowState.Added ? new BrameviaCurrency { CurrencyID = -1 } : mCurrencies.First(c => c.CurrencyID == (int)row["CurrencyID"]);
                currency.Name = SdlDB.SQLGetString(row["Name"]).Trim();
                currency.Symbol = SdlDB.SQLGetString(row["Symbol"]).Trim();
                currency.ExchangeRate = SdlDB.SQLGetDecimal(row["Exchange rate"]);
                // Only successful saves are counted in the message.
                if (SdlDB.DBServer.SaveCurrency(ref currency, SdlCache.ActiveUserID)) saved++;
            }
            loadCurrencies();
            MessageLabel.Text = saved + " currencies saved.";
        }
    }
}
