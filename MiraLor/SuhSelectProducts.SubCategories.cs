/*
 * Rebuilds the sub-category combo from the cached sub-categories, matching each to the chosen
 * category by its product type ID, with the ALL entry (ID -1) always first.
 */
using System.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace MiraLor
{
    public partial class SuhSelectProducts
    {
        /// <summary>
        /// Fills the sub-category list with "&lt; ALL &gt;" and the active sub-categories of the chosen category;
        /// selecting one reloads the products.
        /// </summary>
        private void loadSubCategories()
        {
            SubCategoryComboBox.BeginUpdate();
            SubCategoryComboBox.Items.Clear();
            SdlCache.ComboStruct cs = new SdlCache.ComboStruct() { mDesc = "< ALL >", mID = -1 };
            SubCategoryComboBox.Items.Add(cs);
            // With no category chosen, the ALL entry stands in for it, so its ID of -1 skips the
            // loop below.
            SdlCache.ComboStruct category = CategoryComboBox.SelectedItem == null ? cs : (SdlCache.ComboStruct)CategoryComboBox.SelectedItem;
            // An ID of 0 or less, or an unloaded cache, leaves only the ALL entry.
            if (category.mID > 0 && SdlCache.SubCategories != null)
            {
                foreach (SubCategory sc in SdlCache.SubCategories.Where(a => a.IsActive && a.ProductTypeID == category.mID))
                {
                    cs.mID = sc.SubCategoryID;
                    cs.mDesc = sc.Name;
                    SubCategoryComboBox.Items.Add(cs);
                }
            }
            SubCategoryComboBox.EndUpdate();
            // Index 0 is always the ALL entry, whatever was selected before.
            SubCategoryComboBox.SelectedIndex = 0;
        }
    }
}
