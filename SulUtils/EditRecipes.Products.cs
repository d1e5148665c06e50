using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    public partial class EditRecipes
    {
        private int selectedID(ComboBox pComboBox)
        {
            return pComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)pComboBox.SelectedItem).mID : -1;
        }

        /// <summary>
        /// Fills the sub-category filter with "&lt; All &gt;" and the active sub-categories of the
        /// chosen category, by name.
        /// </summary>
        private void loadSubCategories()
        {
            SdlCache.ComboStruct lAll = new SdlCache.ComboStruct() { mDesc = "< All >", mID = -1 };
            int lCategoryID = selectedID(CategoryComboBox);
            SubCatComboBox.BeginUpdate();
            SubCatComboBox.Items.Clear();
            SubCatComboBox.Items.Add(lAll);
            foreach (SubCategory lSub in SdlCache.SubCategories.Where(S => S.IsActive && lCategoryID > 0 && S.CategoryID == lCategoryID).OrderBy(S => S.Name))
                SubCatComboBox.Items.Add(new SdlCache.ComboStruct() { mDesc = lSub.Name, mID = lSub.SubCategoryID });
            SubCatComboBox.SelectedItem = lAll;
            SubCatComboBox.Enabled = SubCatComboBox.Items.Count > 1;
            SubCatComboBox.EndUpdate();
        }

        /// <summary>
        /// Lists the active products that may go into a recipe (no rooms or conference venues), by
        /// name, within the chosen category and sub-category and holding the search text. Each node
        /// carries its ProductID.
        /// </summary>
        private void getAllProducts()
        {
            int lCategoryID = selectedID(CategoryComboBox);
            int lSubCategoryID = selectedID(SubCatComboBox);
            string lSearch = ProductsSearchBox.Text.Trim();
            if (lSearch == "Search Products...") lSearch = "";

            IEnumerable<BrameviaProduct> lProducts = SdlCache.Products.Where(P => P.IsActive && !SdlCache.IsAccommodation(P.ProductID) && !SdlCache.IsConference(P.ProductID));
            if (lCategoryID > 0)
                lProducts = lProducts.Where(P => new[] { P.ProductTypeID, P.CategoryID2, P.CategoryID3, P.CategoryID4, P.CategoryID5 }.Contains(lCategoryID));
            if (lSubCategoryID > 0)
                lProducts = lProducts.Where(P => new[] { P.SubCategoryID, P.SubCategoryID2, P.SubCategoryID3, P.SubCategoryID4, P.SubCategoryID5 }.Contains(lSubCategoryID));
            if (lSearch.Length > 0)
                lProducts = lProducts.Where(P => (P.Name ?? "").ToUpper().Contains(lSearch.ToUpper()));

            ProductsTreeView.BeginUpdate();
            ProductsTreeView.Nodes.Clear();
            foreach (BrameviaProduct lProd in lProducts.OrderBy(P => P.Name))
                ProductsTreeView.Nodes.Add(new TreeNode(lProd.Name) { Tag = lProd.ProductID });
            ProductsTreeView.EndUpdate();
        }
    }
}
