/*
 * Lists purchase orders with each order's total and records new orders from a supplier, a delivery
 * date and an editable grid of lines. The constructor builds mLines before InitializeComponent,
 * because that method binds LinesGrid to the table, then fills the supplier list with active
 * creditor accounts and loads the orders. Saving checks the lines and writes one header row and
 * one detail row per line under a single order number. It then clears the grid and reloads the
 * list so the new order and its total appear.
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
    /// The purchase orders placed with suppliers, with their totals. A new order (supplier, delivery date, lines of
    /// product, units, unit price with tax and remarks) is saved under the next order number, each line with its price
    /// for all its units (SdlPurchaseOrderDetail.PriceIncl, as the order's document reads it); Print makes the chosen
    /// order's Word document (DorraVan).
    /// </summary>
    public class PurchasedOrders : FormTemplate
    {
        private DataGridView OrdersGrid, LinesGrid;
        private ComboBox SupplierList;
        private DateTimePicker DeliveryPicker;
        /// <summary>
        /// Backing table of LinesGrid. SaveButton_Click reads its columns back by name, so a
        /// renamed column must be renamed there too.
        /// </summary>
        private DataTable mLines;
        private Label MessageLabel;

        public PurchasedOrders()
        {
            // The table has to exist before InitializeComponent passes it to ScreenData.LinesGrid.
            mLines = new DataTable();
            mLines.Columns.Add("ProductID", typeof(int));
            mLines.Columns.Add("Units", typeof(decimal));
            mLines.Columns.Add("Unit price incl. tax", typeof(decimal));
            mLines.Columns.Add("Remarks", typeof(string));
            InitializeComponent();
            ScreenData.Fill(SupplierList, ScreenData.Table("SELECT AccountID, Name FROM SdAccounts WHERE IsCreditor=1 AND IsActive=1 ORDER BY Name").Rows.Cast<DataRow>()
                .Select(r => new KeyValuePair<int, string>(SdlDB.SQLGetId(r[0]), SdlDB.SQLGetString(r[1]))));
            loadOrders();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Purchase orders", 640, 560);
            OrdersGrid = ScreenData.Grid(this, 12, 12, 616, 200);
            OrdersGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ScreenData.Button(this, "Print", 538, 218, PrintButton_Click);
            ScreenData.Label(this, "New order for", 12, 254, 90);
            SupplierList = ScreenData.List(this, 105, 254, 220);
            ScreenData.Label(this, "Delivery", 340, 254, 55);
            DeliveryPicker = ScreenData.Add(this, new DateTimePicker(), 400, 254, 130);
            DeliveryPicker.Format = DateTimePickerFormat.Short;
            DeliveryPicker.Value = DateTime.Today.AddDays(1);
            LinesGrid = ScreenData.LinesGrid(this, 12, 286, 616, 190, mLines);
            MessageLabel = ScreenData.Label(this, "", 12, 486, 500);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save order", 538, 484, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 538, 524, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadOrders()
        {
            // Total is a subquery that sums the order's PriceIncl rows, so an order with no detail
            // rows shows no total. The LEFT JOIN keeps orders whose supplier account is missing,
            // with an empty Supplier. The latest delivery comes first.
            OrdersGrid.DataSource = ScreenData.Table("SELECT H.OrderNumber AS [Order], A.Name AS Supplier, H.DeliveryDateTime AS Delivery, " +
                "(SELECT SUM(D.PriceIncl) FROM SdlPurchaseOrderDetail D WHERE D.OrderNumber=H.OrderNumber) AS Total " +
                "FROM SdlPurchaseOrderHeader H LEFT JOIN SdAccounts A ON A.AccountID=H.SupplierID ORDER BY H.DeliveryDateTime DESC");
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Commits the cell being edited so its value is in mLines before the rows are read.
            LinesGrid.EndEdit();
            // Rows deleted in the grid and blank rows without a product are left out.
            List<DataRow> lines = mLines.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r["ProductID"] != DBNull.Value).ToList();
            int supplierID = ScreenData.Id(SupplierList);
            // A single line with zero or negative units rejects the whole order, and nothing is
            // written.
            if (supplierID <= 0 || lines.Count == 0 || lines.Any(l => SdlDB.SQLGetDecimal(l["Units"]) <= 0))
            {
                MessageLabel.Text = "Choose the supplier and give a line per product ordered.";
                return;
            }
            // The order number is "PO" followed by what ScreenData.Next returns for this name and
            // count query.
            string order = "PO" + ScreenData.Next("PurchaseOrders", "SELECT COUNT(*) FROM SdlPurchaseOrderHeader");
            // The order number fills both OrderNumber and InternalOrderNumber. The tax percent is
            // the default tax's, or the mPercentage of a new TaxInfo when the cache returns none.
            ScreenData.Execute("INSERT INTO SdlPurchaseOrderHeader (OrderNumber, SupplierID, SupplierContactID, DeliveryDateTime, TaxPercent, DiscountAmount, DiscountInclTax, DeliveryCost, DeliveryCostInclTax, InternalOrderNumber) " +
                "VALUES (@Order, @SupplierID, NULL, @Delivery, @Tax, 0, 1, 0, 1, @Order)", "@Order", order, "@SupplierID", supplierID, "@Delivery", DeliveryPicker.Value.Date,
                "@Tax", (decimal)(SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID()) ?? new TaxInfo()).mPercentage);
            // PriceIncl is units times unit price, so 3 units at 12.50 store 37.50, which
            // loadOrders then sums into Total.
            foreach (DataRow line in lines)
                ScreenData.Execute("INSERT INTO SdlPurchaseOrderDetail (OrderNumber, ProductID, UnitsOrdered, PriceIncl, ExcludeVat, Remarks) VALUES (@Order, @ProductID, @Units, @Price, 0, @Remarks)",
                    "@Order", order, "@ProductID", line["ProductID"], "@Units", SdlDB.SQLGetDecimal(line["Units"]), "@Price", SdlDB.SQLGetDecimal(line["Units"]) * SdlDB.SQLGetDecimal(line["Unit price incl. tax"]), "@Remarks", SdlDB.SQLGetString(line["Remarks"]));
            MessageLabel.Text = "Order " + order + " saved.";
            // Empties the lines grid for the next order.
            mLines.Clear();
            loadOrders();
        }

        private void PrintButton_Click(object sender, EventArgs e)
        {
            // Null when no order row is selected, and then Print does nothing.
            object order = ScreenData.Selected(OrdersGrid, "Order");
            if (order == null) return;
            new DorraVan.PurchaseOrderWordClass((string)order, false, false);
            MessageLabel.Text = "Order " + order + " is in Word.";
        }
    }
}
