/*
 * Lists the products with a positive balance in the chosen storage area and issues a quantity of
 * one of them to an employee. LoadList fills mOnHand with the per-product sums and shows them by
 * product name. IssueButton_Click checks the quantity against that same dictionary, so it relies
 * on the list loaded for the area now selected. An issue takes the cost price first, then writes
 * the SdlIssuedStock row, lowers stock, logs the activity and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// Issue stock (right 910, asked by the ribbon): the products on hand in a storage area. Issue takes the
    /// quantity given of the selected product out of the area for the employee chosen, with the reason: the
    /// issue is recorded at the product's present cost price (SdlIssuedStock, which the stock analyses read),
    /// the stock on hand is lowered and the activity log tells who received it and why.
    /// </summary>
    public class StockIssue : SulListForm
    {
        /// <summary>
        /// Area IDs in the same order as the names added to AreaComboBox, so the selected index
        /// maps straight to an ID.
        /// </summary>
        private readonly List<int> mAreaIDs;
        /// <summary>
        /// User IDs in the same order as the display names added to UserComboBox.
        /// </summary>
        private readonly List<int> mUserIDs;
        /// <summary>
        /// Maps product ID to the on-hand quantity in the area as last loaded. Both the shown rows
        /// and the over-issue check read it.
        /// </summary>
        private readonly Dictionary<int, decimal> mOnHand = new Dictionary<int, decimal>();
        private ComboBox AreaComboBox;
        private ComboBox UserComboBox;
        private ComboBox ReasonComboBox;
        private NumericUpDown QuantityUpDown;

        public StockIssue()
            : base("Issue stock", 0, "Product|240", "On hand|90")
        {
            Width += 240;
            List<StorageArea> areas = SdlCache.StorageAreas.Where(a => a.IsActive).ToList();
            mAreaIDs = areas.Select(a => a.AreaID).ToList();
            AreaComboBox = AddFilter("Storage area", new ComboBox(), 150);
            AreaComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AreaComboBox.Items.AddRange(areas.Select(a => (object)a.Name).ToArray());
            // With no active areas, nothing is selected and AreaID is -1.
            if (areas.Count > 0) AreaComboBox.SelectedIndex = 0;
            // Changing the area reloads the list and with it mOnHand.
            AreaComboBox.SelectedIndexChanged += delegate { RefreshList(); };
            List<SdlUser> users = SdlCache.Users.Where(u => u.IsActive).OrderBy(u => SdlCache.DisplayName(u)).ToList();
            mUserIDs = users.Select(u => u.UserID).ToList();
            UserComboBox = AddFilter("Issue to", new ComboBox(), 150);
            UserComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            UserComboBox.Items.AddRange(users.Select(u => (object)SdlCache.DisplayName(u)).ToArray());
            QuantityUpDown = AddFilter("Quantity", new NumericUpDown(), 70);
            QuantityUpDown.DecimalPlaces = 2;
            // The quantity ranges from 0 to 100000 with two decimals.
            QuantityUpDown.Maximum = 100000;
            ReasonComboBox = AddFilter("Reason", new ComboBox(), 200);
            ReasonComboBox.Items.AddRange(SdlCache.IssueReasons.Cast<object>().ToArray());
            AddButton("Issue", new EventHandler(IssueButton_Click));
        }

        private int AreaID
        {
            // -1 when no area is selected.
            get { return AreaComboBox.SelectedIndex < 0 ? -1 : mAreaIDs[AreaComboBox.SelectedIndex]; }
        }

        protected override void LoadList()
        {
            // Only products whose balances sum above zero are kept. For example, rows of 5 and -2
            // give 3 and are listed, while 2 and -2 give 0 and are left out.
            DataTable dt = Query("SELECT ProductID,SUM(BalanceAvail) AS OnHand FROM SdlGoodsOnHand WHERE StorageAreaID=@AreaID GROUP BY ProductID HAVING SUM(BalanceAvail)>0",
                                 "@AreaID", AreaID);
            mOnHand.Clear();
            foreach (DataRow dr in dt.Rows) mOnHand[SdlDB.SQLGetId(dr["ProductID"])] = SdlDB.SQLGetDecimal(dr["OnHand"]);
            // Rows are sorted by product name, and each row's ID is the product ID that SelectedID
            // returns.
            foreach (KeyValuePair<int, decimal> product in mOnHand.OrderBy(p => SdlCache.GetProductName(p.Key)))
                AddRow(product.Key, SdlCache.GetProductName(product.Key), product.Value);
        }

        private void IssueButton_Click(object sender, EventArgs e)
        {
            decimal quantity = QuantityUpDown.Value;
            // No product, no employee or a zero quantity stops here with a message.
            if (SelectedID <= 0 || UserComboBox.SelectedIndex < 0 || quantity <= 0)
            {
                Message.Text = "Select the product, the employee and the quantity to issue.";
                return;
            }
            BrameviaProduct product = SdlCache.GetProduct(SelectedID);
            // With 4 on hand and 5 asked, the issue is refused with "There are only 4 of …".
            if (quantity > mOnHand[product.ProductID])
            {
                Message.Text = "There are only " + mOnHand[product.ProductID].ToString("0.##") + " of " + product.Name + " on hand.";
                return;
            }
            // The cost price is taken before stock is lowered, for this quantity in this area. The
            // same value goes into the issue row and the stock update.
            decimal costPrice = SdlDB.DBServer.GetProductCurrentCostPrice(product, quantity, AreaID);
            Execute("INSERT INTO SdlIssuedStock (ProductID,Quantity,DateIssued,CostPrice,StorageAreaID) VALUES (@ProductID,@Quantity,@Date,@CostPrice,@AreaID)",
                    "@ProductID", product.ProductID, "@Quantity", quantity, "@Date", DateTime.Now, "@CostPrice", costPrice, "@AreaID", AreaID);
            // The negative quantity lowers the area's stock by the amount issued.
            SdlDB.DBServer.UpdateStockOnHand(product.ProductID, AreaID, -quantity, true, SdlCache.ActiveUserID, costPrice);
            string issue = "Issued " + quantity.ToString("0.##") + " x " + product.Name + " from " + AreaComboBox.Text + " to " + UserComboBox.Text;
            // The reason is optional and is appended after a colon only when it is not blank.
            // Typed text counts, because the combo keeps its default editable style.
            SdlDB.DBServer.AddActivity(issue + (ReasonComboBox.Text.Trim().Length > 0 ? ": " + ReasonComboBox.Text.Trim() : ""), ActivityCategory.StockAdjustment, product.ProductID, SdlCache.ActiveUserID);
            Message.Text = issue + ".";
            // Resets the quantity and reloads, so mOnHand holds the new balance before the next
            // issue.
            QuantityUpDown.Value = 0;
            RefreshList();
        }
    }
}
