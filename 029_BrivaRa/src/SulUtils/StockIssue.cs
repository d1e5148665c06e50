using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// Issues stock out of a store for use in the house (kitchen, housekeeping...): taken off the store's stock at
    /// its cost and recorded as issued stock, with the reason logged. The day's issues are listed.
    /// </summary>
    public class StockIssue : FormTemplate
    {
        private ComboBox StoreList, ProductList, ReasonList;
        private NumericUpDown QuantityUpDown;
        private Label MessageLabel;
        private DataGridView IssuesGrid;

        public StockIssue()
        {
            InitializeComponent();
            ScreenData.Fill(StoreList, ScreenData.Stores());
            ScreenData.Fill(ProductList, ScreenData.StockProducts());
            ReasonList.Items.AddRange(SdlCache.IssueReasons.ToArray());
            loadIssues();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Issue stock", 560, 440);
            string[] labels = { "Store", "Product", "Quantity", "Reason" };
            for (int i = 0; i < labels.Length; i++) ScreenData.Label(this, labels[i], 12, 12 + i * 30, 80);
            StoreList = ScreenData.List(this, 95, 12, 200);
            ProductList = ScreenData.List(this, 95, 42, 200);
            QuantityUpDown = ScreenData.Add(this, new NumericUpDown(), 95, 72, 90);
            QuantityUpDown.DecimalPlaces = 2;
            QuantityUpDown.Maximum = 1000000;
            ReasonList = ScreenData.Add(this, new ComboBox(), 95, 102, 200);
            ScreenData.Button(this, "Issue", 305, 100, IssueButton_Click);
            MessageLabel = ScreenData.Label(this, "", 12, 135, 536);
            IssuesGrid = ScreenData.Grid(this, 12, 165, 536, 230);
            ScreenData.Button(this, "Close", 458, 404, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadIssues()
        {
            DataTable table = new DataTable();
            foreach (string c in new[] { "Time", "Store", "Product" }) table.Columns.Add(c, typeof(string));
            table.Columns.Add("Quantity", typeof(decimal));
            table.Columns.Add("Cost", typeof(decimal));
            foreach (DataRow r in ScreenData.Table("SELECT DateIssued, StorageAreaID, ProductID, Quantity, CostPrice FROM SdlIssuedStock WHERE DateIssued>=@Today ORDER BY DateIssued", "@Today", DateTime.Today).Rows)
                table.Rows.Add(SdlDB.SQLGetDateTime(r[0]).ToShortTimeString(), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[1])), SdlCache.GetProductName(SdlDB.SQLGetId(r[2])),
                    SdlDB.SQLGetDecimal(r[3]), SdlDB.SQLGetDecimal(r[4]));
            IssuesGrid.DataSource = table;
        }

        private void IssueButton_Click(object sender, EventArgs e)
        {
            int store = ScreenData.Id(StoreList), productID = ScreenData.Id(ProductList);
            decimal quantity = QuantityUpDown.Value;
            if (store <= 0 || productID <= 0 || quantity <= 0 || ReasonList.Text.Trim() == "")
            {
                MessageLabel.Text = "Choose the store, the product, the quantity and the reason.";
                return;
            }
            if (quantity > ScreenData.OnHand(productID, store))
            {
                MessageLabel.Text = SdlCache.GetStorageAreaName(store) + " does not have " + quantity.ToString("0.##") + " of " + SdlCache.GetProductName(productID) + ".";
                return;
            }
            BrameviaProduct product = SdlCache.Products.First(p => p.ProductID == productID);
            decimal cost = SdlDB.DBServer.GetProductCurrentCostPrice(product, quantity, store);
            SdlDB.DBServer.UpdateStockOnHand(productID, store, quantity, false, SdlCache.ActiveUserID, cost, "");
            ScreenData.Execute("INSERT INTO SdlIssuedStock (Quantity, ProductID, DateIssued, CostPrice, StorageAreaID) VALUES (@Quantity, @ProductID, @Date, @Cost, @Store)",
                "@Quantity", quantity, "@ProductID", productID, "@Date", DateTime.Now, "@Cost", cost, "@Store", store);
            SdlDB.DBServer.AddActivity("Issued " + quantity.ToString("0.##") + " of " + product.Name + " from " + SdlCache.GetStorageAreaName(store) + ": " + ReasonList.Text.Trim(),
                ActivityCategory.StockAdjustment, productID, SdlCache.ActiveUserID);
            MessageLabel.Text = quantity.ToString("0.##") + " of " + product.Name + " issued.";
            QuantityUpDown.Value = 0;
            loadIssues();
        }
    }
}
