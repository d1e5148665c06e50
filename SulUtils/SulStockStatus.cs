/*
 * Lists stock products with their units on hand in each storage area, set against their re-order
 * levels. The constructor fills the area filter and keeps the matching area IDs. LoadList sums
 * balances per product and area, then pairs each product with its sums, giving one row per area
 * where the product has stock records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Stock status: each stock product's units on hand in each storage area (SdlGoodsOnHand) against its
    /// re-order level; those at or below it are to be re-ordered. A storage area or "re-order only" narrows
    /// the list; pProductID above 0 shows that product only.
    /// </summary>
    public class SulStockStatus : SulListForm
    {
        private readonly int mProductID;
        /// <summary>
        /// Kept parallel to the combo items: index 0 is -1 for All, and each later index holds the
        /// ID of the area added at the same position.
        /// </summary>
        private readonly List<int> mAreaIDs = new List<int> { -1 };
        private ComboBox AreaComboBox;
        private CheckBox ReorderCheckBox;

        public SulStockStatus(int pProductID)
            : base("Stock status", 0, "Product|200", "Storage area|140", "On hand|80", "Re-order level|90", "Status|100")
        {
            mProductID = pProductID;
            AreaComboBox = AddFilter("Storage area", new ComboBox(), 150);
            AreaComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AreaComboBox.Items.Add("All");
            foreach (StorageArea area in SdlCache.StorageAreas.Where(a => a.IsActive))
            {
                mAreaIDs.Add(area.AreaID);
                AreaComboBox.Items.Add(area.Name);
            }
            AreaComboBox.SelectedIndex = 0;
            // Changing either filter reloads the list at once.
            AreaComboBox.SelectedIndexChanged += delegate { RefreshList(); };
            ReorderCheckBox = AddFilter("", new CheckBox(), 130);
            ReorderCheckBox.Text = "Re-order only";
            ReorderCheckBox.CheckedChanged += delegate { RefreshList(); };
        }

        protected override void LoadList()
        {
            // Math.Max turns a missing selection (-1) into All.
            int areaID = mAreaIDs[Math.Max(0, AreaComboBox.SelectedIndex)];
            DataTable dt = Query("SELECT ProductID,StorageAreaID,SUM(BalanceAvail) AS OnHand FROM SdlGoodsOnHand WHERE (@AreaID<0 OR StorageAreaID=@AreaID)"
                                 + " AND (@ProductID<=0 OR ProductID=@ProductID) GROUP BY ProductID,StorageAreaID", "@AreaID", areaID, "@ProductID", mProductID);
            ILookup<int, DataRow> onHand = dt.Rows.Cast<DataRow>().ToLookup(r => SdlDB.SQLGetId(r["ProductID"]));
            // With a product ID given, that product is shown even if it is inactive or not a stock
            // item.
            foreach (BrameviaProduct product in SdlCache.Products.Where(p => mProductID > 0 ? p.ProductID == mProductID : p.IsStockItem && p.IsActive).OrderBy(p => p.Name))
            {
                List<KeyValuePair<int, decimal>> areas = onHand[product.ProductID].Select(r => new KeyValuePair<int, decimal>(SdlDB.SQLGetId(r["StorageAreaID"]), SdlDB.SQLGetDecimal(r["OnHand"]))).ToList();
                // A product with no balance records still gets one row, with 0 on hand in the
                // chosen area; under All, the area is -1 and its name is left blank.
                if (areas.Count == 0) areas.Add(new KeyValuePair<int, decimal>(areaID, 0));
                foreach (KeyValuePair<int, decimal> area in areas)
                {
                    // With a re-order level of 5: -2 or 0 gives Out of stock, 3 or 5 gives
                    // Re-order, and 5.5 gives In stock. Re-order only hides just the last kind.
                    string status = area.Value <= 0 ? "Out of stock" : area.Value <= product.ReOrderLevel ? "Re-order" : "In stock";
                    if (ReorderCheckBox.Checked && status == "In stock") continue;
                    AddRow(product.ProductID, product.Name, area.Key < 0 ? "" : SdlCache.GetStorageAreaName(area.Key), area.Value, product.ReOrderLevel, status);
                }
            }
        }
    }
}
