/*
 * Shows the summed on-hand balance of each stock item per store, for all stores or one, next to
 * its re-order level, and lets the user set a counted quantity. loadStock rebuilds the grid from
 * SdlGoodsOnHand whenever the store changes and after every count. AdjustButton_Click reads the
 * StorageAreaID and ProductID of the selected row and applies only the difference between the
 * counted and current stock. It then logs the count with its reason.
 */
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
    /// The stock on hand of each stock product in each store (or one store), against its re-order level. A count
    /// of the selected product sets its stock in its store to what was counted, with the reason logged.
    /// </summary>
    public class StockOnHand : FormTemplate
    {
        private ComboBox StoreList;
        private DataGridView StockGrid;
        private NumericUpDown CountedUpDown;
        private TextBox ReasonTextBox;
        private Label MessageLabel;

        public StockOnHand()
        {
            InitializeComponent();
            // -1 stands for all stores, and loadStock filters by store only for IDs above zero.
            ScreenData.Fill(StoreList, new[] { new KeyValuePair<int, string>(-1, "All stores") }.Concat(ScreenData.Stores()));
            StoreList.SelectedIndexChanged += (s, e) => loadStock();
            loadStock();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Stock on hand", 640, 470);
            ScreenData.Label(this, "Store", 12, 12, 45);
            StoreList = ScreenData.List(this, 60, 12, 200);
            StockGrid = ScreenData.Grid(this, 12, 45, 616, 330);
            ScreenData.Label(this, "Counted", 12, 384, 55).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            CountedUpDown = ScreenData.Add(this, new NumericUpDown(), 70, 384, 90);
            CountedUpDown.DecimalPlaces = 2;
            CountedUpDown.Maximum = 1000000;
            ScreenData.Label(this, "Reason", 170, 384, 50).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ReasonTextBox = ScreenData.Add(this, new TextBox(), 222, 384, 250);
            Button adjust = ScreenData.Button(this, "Set stock", 480, 382, AdjustButton_Click);
            foreach (Control c in new Control[] { CountedUpDown, ReasonTextBox, adjust }) c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 420, 500);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 538, 436, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadStock()
        {
            int store = ScreenData.Id(StoreList);
            // Without a store, the parameter is still passed but the query has no WHERE clause
            // that uses it.
            DataTable stock = ScreenData.Table("SELECT StorageAreaID, ProductID, SUM(BalanceAvail) AS OnHand FROM SdlGoodsOnHand" +
                (store > 0 ? " WHERE StorageAreaID=@StorageAreaID" : "") + " GROUP BY StorageAreaID, ProductID", "@StorageAreaID", store);
            DataTable table = new DataTable();
            table.Columns.Add("StorageAreaID", typeof(int));
            table.Columns.Add("ProductID", typeof(int));
            table.Columns.Add("Store", typeof(string));
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("On hand", typeof(decimal));
            table.Columns.Add("Re-order level", typeof(decimal));
            foreach (DataRow r in stock.Rows)
            {
                // Products missing from the cache or not marked as stock items are skipped, so
                // they are neither shown nor counted.
                BrameviaProduct product = SdlCache.Products.FirstOrDefault(p => p.ProductID == SdlDB.SQLGetId(r["ProductID"]));
                if (product == null || !product.IsStockItem) continue;
                table.Rows.Add(SdlDB.SQLGetId(r["StorageAreaID"]), product.ProductID, SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r["StorageAreaID"])), product.Name,
                    SdlDB.SQLGetDecimal(r["OnHand"]), product.ReOrderLevel);
            }
            // ToTable takes a copy sorted by store and then product, which becomes the grid's
            // source.
            table.DefaultView.Sort = "Store, Product";
            StockGrid.DataSource = table.DefaultView.ToTable();
            // Equal counts as low, so both 3 on hand against a level of 5 and 5 against 5 are
            // counted.
            MessageLabel.Text = table.Rows.Count + " products in stock, " + table.Rows.Cast<DataRow>().Count(r => (decimal)r["On hand"] <= (decimal)r["Re-order level"]) + " at or below their re-order level.";
        }

        private void AdjustButton_Click(object sender, EventArgs e)
        {
            object product = ScreenData.Selected(StockGrid, "ProductID");
            if (product == null || ReasonTextBox.Text.Trim() == "")
            {
                MessageLabel.Text = "Choose a product and give the reason for the count.";
                return;
            }
            int productID = (int)product, store = (int)ScreenData.Selected(StockGrid, "StorageAreaID");
            // The change is the counted value minus the current stock, so counting 8 with 10 on
            // hand gives -2.
            decimal change = CountedUpDown.Value - ScreenData.OnHand(productID, store);
            // When nothing changes, nothing is written or logged and the reason is kept.
            if (change == 0) return;
            SdlDB.DBServer.UpdateStockOnHand(productID, store, change, true, SdlCache.ActiveUserID, 0, "");
            SdlDB.DBServer.AddActivity("Stock of " + SdlCache.GetProductName(productID) + " in " + SdlCache.GetStorageAreaName(store) + " set to " + CountedUpDown.Value + ": " + ReasonTextBox.Text.Trim(),
                ActivityCategory.StockAdjustment, productID, SdlCache.ActiveUserID);
            // Clears the reason so the next count needs its own.
            ReasonTextBox.Text = "";
            loadStock();
        }
    }
}
