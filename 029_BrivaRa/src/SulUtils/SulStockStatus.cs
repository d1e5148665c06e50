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
    /// The stock status of every stock product in a store (or all stores, -1): on hand, re-order level, last price
    /// paid and whether it is out, to be re-ordered or fine; optionally only those to order. Excel takes the list.
    /// </summary>
    public class SulStockStatus : FormTemplate
    {
        private int mStorageAreaID;
        private ComboBox StoreList;
        private CheckBox ToOrderCheckBox;
        private DataGridView StatusGrid;
        private Label MessageLabel;

        public SulStockStatus(int pStorageAreaID)
        {
            mStorageAreaID = pStorageAreaID;
            InitializeComponent();
            ScreenData.Fill(StoreList, new[] { new KeyValuePair<int, string>(-1, "All stores") }.Concat(ScreenData.Stores()));
            StoreList.SelectedValue = mStorageAreaID;
            StoreList.SelectedIndexChanged += (s, e) => loadStatus();
            ToOrderCheckBox.CheckedChanged += (s, e) => loadStatus();
            loadStatus();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Stock status", 640, 460);
            ScreenData.Label(this, "Store", 12, 12, 45);
            StoreList = ScreenData.List(this, 60, 12, 200);
            ToOrderCheckBox = ScreenData.Add(this, new CheckBox(), 275, 12, 200);
            ToOrderCheckBox.Text = "Only what is to be ordered";
            StatusGrid = ScreenData.Grid(this, 12, 45, 616, 360);
            MessageLabel = ScreenData.Label(this, "", 12, 426, 400);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Excel", 442, 424, ExcelButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 538, 424, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadStatus()
        {
            int store = ScreenData.Id(StoreList);
            Dictionary<int, decimal> onHand = ScreenData.Table("SELECT ProductID, SUM(BalanceAvail) FROM SdlGoodsOnHand" + (store > 0 ? " WHERE StorageAreaID=@StorageAreaID" : "") + " GROUP BY ProductID",
                "@StorageAreaID", store).Rows.Cast<DataRow>().ToDictionary(r => SdlDB.SQLGetId(r[0]), r => SdlDB.SQLGetDecimal(r[1]));
            DataTable table = new DataTable();
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("On hand", typeof(decimal));
            table.Columns.Add("Re-order level", typeof(decimal));
            table.Columns.Add("Last price", typeof(decimal));
            table.Columns.Add("Status", typeof(string));
            foreach (BrameviaProduct product in SdlCache.Products.Where(p => p.IsActive && p.IsStockItem).OrderBy(p => p.Name))
            {
                decimal stock = onHand.ContainsKey(product.ProductID) ? onHand[product.ProductID] : 0;
                string status = stock <= 0 ? "Out of stock" : stock <= product.ReOrderLevel ? "Re-order" : "In stock";
                if (ToOrderCheckBox.Checked && status == "In stock") continue;
                table.Rows.Add(product.Name, stock, product.ReOrderLevel, SdlDB.DBServer.GetProductLastPrice(product.ProductID), status);
            }
            StatusGrid.DataSource = table;
            MessageLabel.Text = table.Rows.Cast<DataRow>().Count(r => (string)r["Status"] != "In stock") + " products to order.";
        }

        private void ExcelButton_Click(object sender, EventArgs e)
        {
            ScreenData.Excel("Stock status", (DataTable)StatusGrid.DataSource);
        }
    }
}
