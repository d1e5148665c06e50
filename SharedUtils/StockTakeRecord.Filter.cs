using System;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public partial class StockTakeRecord
    {
        private static int comboID(ComboBox pComboBox)
        {
            return pComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)pComboBox.SelectedItem).mID : -1;
        }

        /// <summary>Fills the sub-category filter with "&lt; All &gt;" and the chosen category's active sub-categories.</summary>
        private void loadSubCategories()
        {
            SdlCache.ComboStruct all = new SdlCache.ComboStruct { mDesc = "< All >", mID = -1 };
            int categoryID = comboID(CategoryComboBox);
            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            SubCatComboBox.Items.Add(all);
            foreach (SubCategory sc in SdlCache.SubCategories.Where(s => s.IsActive && categoryID > 0 && s.CategoryID == categoryID).OrderBy(s => s.Name))
                SubCatComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = sc.Name, mID = sc.SubCategoryID });
            SubCatComboBox.SelectedItem = all;
            SubCatComboBox.EndUpdate();
        }

        /// <summary>Shows the row only when its product is in the chosen category and sub-category.</summary>
        private void checkProduct(DataGridViewRow pRow)
        {
            BrameviaProduct product = pRow.Cells["hdrProduct"].Tag is int ? SdlCache.GetProduct((int)pRow.Cells["hdrProduct"].Tag) : null;
            int categoryID = comboID(CategoryComboBox), subCategoryID = comboID(SubCatComboBox);
            bool visible = product != null
                && (categoryID <= 0 || new[] { product.ProductTypeID, product.CategoryID2, product.CategoryID3, product.CategoryID4, product.CategoryID5 }.Contains(categoryID))
                && (subCategoryID <= 0 || new[] { product.SubCategoryID, product.SubCategoryID2, product.SubCategoryID3, product.SubCategoryID4, product.SubCategoryID5 }.Contains(subCategoryID));
            if (pRow.Visible == visible) return;
            // The grid may not hide its current row, so the current cell is let go first.
            if (!visible && ProductsGridView.CurrentRow == pRow) ProductsGridView.CurrentCell = null;
            pRow.Visible = visible;
        }
    }
}
