/*
 * Moves units of a stock product between two stores and lists the day's transfers. The on-hand
 * label follows the source store and the product through their change events. The Transfer button
 * checks the input against the source store's current stock and takes the cost there. It lowers
 * the source and raises the destination at that one cost, records the transfer row, then refreshes
 * the label and the list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Moves stock of a product from one store to another: taken off the first at its cost, put on the second at
    /// the same cost, and recorded as a transfer. The day's transfers are listed.
    /// </summary>
    public class StockTransfer : FormTemplate
    {
        private ComboBox FromList, ToList, ProductList;
        private NumericUpDown UnitsUpDown;
        private Label OnHandLabel, MessageLabel;
        private DataGridView TransfersGrid;

        public StockTransfer()
        {
            InitializeComponent();
            ScreenData.Fill(FromList, ScreenData.Stores());
            ScreenData.Fill(ToList, ScreenData.Stores());
            ScreenData.Fill(ProductList, ScreenData.StockProducts());
            FromList.SelectedIndexChanged += (s, e) => showOnHand();
            ProductList.SelectedIndexChanged += (s, e) => showOnHand();
            showOnHand();
            loadTransfers();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Stock transfer", 560, 440);
            string[] labels = { "From store", "To store", "Product", "Units" };
            for (int i = 0; i < labels.Length; i++) ScreenData.Label(this, labels[i], 12, 12 + i * 30, 80);
            FromList = ScreenData.List(this, 95, 12, 200);
            ToList = ScreenData.List(this, 95, 42, 200);
            ProductList = ScreenData.List(this, 95, 72, 200);
            UnitsUpDown = ScreenData.Add(this, new NumericUpDown(), 95, 102, 90);
            UnitsUpDown.DecimalPlaces = 2;
            UnitsUpDown.Maximum = 1000000;
            OnHandLabel = ScreenData.Label(this, "", 305, 72, 240);
            ScreenData.Button(this, "Transfer", 195, 100, TransferButton_Click);
            MessageLabel = ScreenData.Label(this, "", 12, 135, 536);
            TransfersGrid = ScreenData.Grid(this, 12, 165, 536, 230);
            ScreenData.Button(this, "Close", 458, 404, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void showOnHand()
        {
            // The label changes only when both a source store and a product are chosen; otherwise
            // it keeps its last text.
            if (ScreenData.Id(FromList) > 0 && ScreenData.Id(ProductList) > 0)
                OnHandLabel.Text = "On hand: " + ScreenData.OnHand(ScreenData.Id(ProductList), ScreenData.Id(FromList)).ToString("0.##");
        }

        private void loadTransfers()
        {
            System.Data.DataTable table = new System.Data.DataTable();
            foreach (string c in new[] { "Time", "Product", "From", "To" }) table.Columns.Add(c, typeof(string));
            table.Columns.Add("Units", typeof(decimal));
            // Matches rows dated from midnight today onward, so the list starts empty each day.
            foreach (System.Data.DataRow r in ScreenData.Table("SELECT TransferDate, ProductID, FromStorageAreaID, ToStorageAreaID, Units FROM SdlStockTransfer WHERE TransferDate>=@Today ORDER BY TransferDate",
                "@Today", DateTime.Today).Rows)
                table.Rows.Add(SdlDB.SQLGetDateTime(r[0]).ToShortTimeString(), SdlCache.GetProductName(SdlDB.SQLGetId(r[1])), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[2])),
                    SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[3])), SdlDB.SQLGetDecimal(r[4]));
            TransfersGrid.DataSource = table;
        }

        private void TransferButton_Click(object sender, EventArgs e)
        {
            int from = ScreenData.Id(FromList), to = ScreenData.Id(ToList), productID = ScreenData.Id(ProductList);
            decimal units = UnitsUpDown.Value;
            // The same store on both sides is refused like a missing choice.
            if (from <= 0 || to <= 0 || from == to || productID <= 0 || units <= 0)
            {
                MessageLabel.Text = "Choose two different stores, the product and the units to move.";
                return;
            }
            // The stock is read fresh through ScreenData.OnHand instead of from the label, so a
            // stale label cannot let too much through.
            if (units > ScreenData.OnHand(productID, from))
            {
                MessageLabel.Text = SdlCache.GetStorageAreaName(from) + " does not have " + units.ToString("0.##") + " of " + SdlCache.GetProductName(productID) + ".";
                return;
            }
            BrameviaProduct product = SdlCache.Products.First(p => p.ProductID == productID);
            // The cost is taken before the source drops, for these units in the source store. Both
            // stock updates use it, so the value taken off equals the value put on.
            decimal cost = SdlDB.DBServer.GetProductCurrentCostPrice(product, units, from);
            SdlDB.DBServer.UpdateStockOnHand(productID, from, -units, false, SdlCache.ActiveUserID, cost, "");
            SdlDB.DBServer.UpdateStockOnHand(productID, to, units, true, SdlCache.ActiveUserID, cost, "");
            // The transfer row is written after both stock changes, and its DateTime.Now puts it
            // in today's list.
            ScreenData.Execute("INSERT INTO SdlStockTransfer (Units, ProductID, FromStorageAreaID, TransferDate, ToStorageAreaID) VALUES (@Units, @ProductID, @From, @Date, @To)",
                "@Units", units, "@ProductID", productID, "@From", from, "@Date", DateTime.Now, "@To", to);
            MessageLabel.Text = units.ToString("0.##") + " of " + product.Name + " moved to " + SdlCache.GetStorageAreaName(to) + ".";
            // Resets the units, then refreshes the label and list to show the new stock and the
            // transfer.
            UnitsUpDown.Value = 0;
            showOnHand();
            loadTransfers();
        }
    }
}
