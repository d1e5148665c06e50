using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SharedUtils
{
    public partial class SulProductSelect
    {
        private static int comboID(ComboBox pComboBox)
        {
            return pComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)pComboBox.SelectedItem).mID : -1;
        }

        /// <summary>Fills the sub-category filter with "&lt; ALL &gt;" and the chosen category's active sub-categories.</summary>
        private void loadSubCategories()
        {
            mIgnore = true;
            int categoryID = comboID(CategoryComboBox);
            SdlCache.ComboStruct all = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            SubCatComboBox.Items.Add(all);
            foreach (SubCategory sc in SdlCache.SubCategories.Where(s => s.IsActive && categoryID > 0 && s.CategoryID == categoryID).OrderBy(s => s.Name))
                SubCatComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = sc.Name, mID = sc.SubCategoryID });
            SubCatComboBox.SelectedItem = all;
            SubCatComboBox.EndUpdate();
            mIgnore = false;
        }

        private void loadProducts(bool pCheckStorageArea)
        {
            loadProducts(pCheckStorageArea, "");
        }

        private void loadProducts(string pSearch)
        {
            loadProducts(mStockTake && mStorageAreaID > 0, pSearch);
        }

        /// <summary>
        /// Lists the active products that are not excluded, within the chosen category and
        /// sub-category and holding the search text in their name or description: stock items for
        /// stock takes and stock control, purchasable ones for goods received, only those of
        /// categories linked to the storage area when pCheckStorageArea. Rooms and conference
        /// venues are never listed. Rows chosen before stay ticked.
        /// </summary>
        private void loadProducts(bool pCheckStorageArea, string pSearch)
        {
            int categoryID = comboID(CategoryComboBox), subCategoryID = comboID(SubCatComboBox);
            pSearch = (pSearch ?? "").Trim().ToUpper();
            List<int> exclude = mExlude ?? new List<int>();

            IEnumerable<BrameviaProduct> products = SdlCache.Products.Where(p => p.IsActive && !exclude.Contains(p.ProductID)
                && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID));
            if (mStockTake || mStockControl) products = products.Where(p => p.IsStockItem || p.IsSmallProduct);
            if (mGoodsReceived) products = products.Where(p => p.CanBePurchased);
            if (categoryID > 0)
                products = products.Where(p => new[] { p.ProductTypeID, p.CategoryID2, p.CategoryID3, p.CategoryID4, p.CategoryID5 }.Contains(categoryID));
            if (subCategoryID > 0)
                products = products.Where(p => new[] { p.SubCategoryID, p.SubCategoryID2, p.SubCategoryID3, p.SubCategoryID4, p.SubCategoryID5 }.Contains(subCategoryID));
            if (pCheckStorageArea)
                products = products.Where(p => new[] { p.ProductTypeID, p.CategoryID2, p.CategoryID3, p.CategoryID4, p.CategoryID5 }
                                                   .Any(c => c > 0 && SdlCache.IsCategoryAndStorageLinkedToTerminal(c, mStorageAreaID)));
            if (pSearch.Length > 0)
                products = products.Where(p => (p.Name ?? "").ToUpper().Contains(pSearch) || (p.Description ?? "").ToUpper().Contains(pSearch));

            mIgnore = true;
            ProductListView.BeginUpdate();
            ProductListView.Items.Clear();
            foreach (BrameviaProduct product in products)
            {
                ListViewItem item = new ListViewItem(product.Name);
                item.SubItems.Add(product.Description);
                item.Tag = product.ProductID;
                item.Checked = mSelectedIDs != null && mSelectedIDs.Contains(product.ProductID);
                ProductListView.Items.Add(item);
            }
            // A new list is sorted by name from A, whichever way the last one was turned.
            ProductListView.ListViewItemSorter = null;
            SulListViewSorterClass.SortListView(ProductListView, 0, SulListViewSorterClass.dataType.Text);
            ProductListView.EndUpdate();
            mIgnore = false;
        }
    }
}
