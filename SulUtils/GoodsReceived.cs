/*
 * Takes a delivery entered as a header plus product lines and records it against a supplier and
 * store. On Receive, the lines are checked, converted to a pre-tax unit cost, booked onto stock
 * one by one and then saved with a header, order total and detail list. The grid below lists
 * deliveries received since midnight and reloads after each receipt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// Receives a supplier's delivery into a store: its invoice number, order number and lines (product, units,
    /// unit price with or without tax). Receive puts each line on the store's stock at its cost before tax and records
    /// the delivery (header, order total and lines). The day's deliveries are listed.
    /// </summary>
    public class GoodsReceived : FormTemplate
    {
        private ComboBox SupplierList, StoreList;
        private TextBox InvoiceTextBox, OrderTextBox;
        private CheckBox InclTaxCheckBox;
        private NumericUpDown TaxUpDown;
        private DataTable mLines;
        private DataGridView LinesGrid, ReceivedGrid;
        private Label MessageLabel;

        public GoodsReceived()
        {
            // The three columns edited through LinesGrid; ReceiveButton_Click reads them by these
            // names.
            mLines = new DataTable();
            mLines.Columns.Add("ProductID", typeof(int));
            mLines.Columns.Add("Units", typeof(decimal));
            mLines.Columns.Add("Unit price", typeof(decimal));
            InitializeComponent();
            // Only active creditor accounts are offered as suppliers.
            ScreenData.Fill(SupplierList, ScreenData.Table("SELECT AccountID, Name FROM SdAccounts WHERE IsCreditor=1 AND IsActive=1 ORDER BY Name").Rows.Cast<DataRow>()
                .Select(r => new KeyValuePair<int, string>(SdlDB.SQLGetId(r[0]), SdlDB.SQLGetString(r[1]))));
            ScreenData.Fill(StoreList, ScreenData.Stores());
            // Starts at the default tax rate, or 0 through an empty TaxInfo when none is found.
            TaxUpDown.Value = (decimal)(SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()) ?? new TaxInfo()).mPercentage;
            loadReceived();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Goods received", 640, 540);
            string[] labels = { "Supplier", "Store", "Invoice no.", "Order no." };
            for (int i = 0; i < labels.Length; i++) ScreenData.Label(this, labels[i], 12, 12 + i * 30, 80);
            SupplierList = ScreenData.List(this, 95, 12, 220);
            StoreList = ScreenData.List(this, 95, 42, 220);
            InvoiceTextBox = ScreenData.Add(this, new TextBox(), 95, 72, 150);
            OrderTextBox = ScreenData.Add(this, new TextBox(), 95, 102, 150);
            InclTaxCheckBox = ScreenData.Add(this, new CheckBox(), 330, 12, 170);
            InclTaxCheckBox.Text = "Prices include tax";
            ScreenData.Label(this, "Tax %", 330, 42, 45);
            TaxUpDown = ScreenData.Add(this, new NumericUpDown(), 380, 42, 70);
            TaxUpDown.DecimalPlaces = 2;
            LinesGrid = ScreenData.LinesGrid(this, 12, 135, 616, 170, mLines);
            LinesGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MessageLabel = ScreenData.Label(this, "", 12, 312, 500);
            ScreenData.Button(this, "Receive", 538, 310, ReceiveButton_Click);
            ReceivedGrid = ScreenData.Grid(this, 12, 345, 616, 150);
            ScreenData.Button(this, "Close", 538, 504, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadReceived()
        {
            ReceivedGrid.DataSource = ScreenData.Table("SELECT H.DateTimeReceived AS Received, H.OrderNumber AS [Order], H.InvoiceNumber AS Invoice, A.Name AS Supplier, H.InvoiceAmount AS Amount " +
                "FROM SdlGoodsReceivedHeader H LEFT JOIN SdAccounts A ON A.AccountID=H.SupplierID WHERE H.DateTimeReceived>=@Today ORDER BY H.DateTimeReceived", "@Today", DateTime.Today);
        }

        private void ReceiveButton_Click(object sender, EventArgs e)
        {
            LinesGrid.EndEdit();
            // EndEdit commits the cell being typed in. Deleted rows and rows without a product are
            // skipped.
            List<DataRow> lines = mLines.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r["ProductID"] != DBNull.Value).ToList();
            int supplierID = ScreenData.Id(SupplierList), store = ScreenData.Id(StoreList);
            // Receiving needs a supplier, a store, an invoice number, at least one line and
            // positive units on every line.
            if (supplierID <= 0 || store <= 0 || InvoiceTextBox.Text.Trim() == "" || lines.Count == 0 || lines.Any(l => SdlDB.SQLGetDecimal(l["Units"]) <= 0))
            {
                MessageLabel.Text = "Choose the supplier and store, give the invoice number and a line per product received.";
                return;
            }
            // A blank order number gets one generated with the GRV prefix.
            string order = OrderTextBox.Text.Trim() == "" ? "GRV" + ScreenData.Next("GoodsReceived", "SELECT COUNT(*) FROM SdlGoodsReceivedHeader") : OrderTextBox.Text.Trim();
            decimal tax = TaxUpDown.Value, total = 0;
            List<DetailsStruct> details = new List<DetailsStruct>();
            foreach (DataRow line in lines)
            {
                int productID = (int)line["ProductID"];
                decimal units = SdlDB.SQLGetDecimal(line["Units"]), price = SdlDB.SQLGetDecimal(line["Unit price"]);
                // With tax-inclusive prices, the cost is price ÷ (1 + rate/100) to four places.
                // For example, 115 at 15% gives 100.0000.
                decimal cost = InclTaxCheckBox.Checked ? Math.Round(price / (1 + tax / 100), 4) : price;
                total += units * cost;
                // Stock is updated line by line before the header is saved, so an exception
                // part-way leaves earlier lines on stock without a recorded delivery.
                SdlDB.DBServer.UpdateStockOnHand(productID, store, units, true, SdlCache.ActiveUserID, cost, order);
                // Tax and TotalUnits are cast to int, dropping fractions: 15.5% gives 15 and 2.5
                // units gives 2, while UnitsReceived keeps 2.5.
                details.Add(new DetailsStruct { OrderNumber = order, ProductID = productID, TaxPercentage = (int)tax, TotalUnits = (int)units, TotalGoodsOnHand = units,
                    UnitPrice = cost, MeasurementID = 0, UnitsReceived = units });
            }
            // The header comes from the server, or a new one, and its fields are then overwritten
            // here.
            GoodsReceivedHeader header = SdlDB.DBServer.LoadGoodsReceivedHeader() ?? new GoodsReceivedHeader();
            header.OrderNumber = order;
            header.Supplier = SdlDB.DBServer.LoadAccount(supplierID);
            header.StorageAreaID = store;
            header.InvoiceInclTax = InclTaxCheckBox.Checked;
            header.TaxPercentage = (double)tax;
            header.UserID = SdlCache.ActiveUserID;
            header.DeliveryDate = DateTime.Now;
            SdlDB.DBServer.SaveGoodsReceivedHeader(ref header, InvoiceTextBox.Text.Trim());
            SdlDB.DBServer.UpdateOrderTotals(order, (double)total, 0);
            SdlDB.DBServer.SaveGoodsReceivedDetails(details);
            MessageLabel.Text = "Received " + lines.Count + " lines on " + order + ", " + SdlCache.GetCurrencyString(total) + " before tax.";
            // Cleared only after every call succeeded, so a failed receipt keeps the lines for
            // another try.
            mLines.Clear();
            InvoiceTextBox.Text = OrderTextBox.Text = "";
            loadReceived();
        }
    }
}
