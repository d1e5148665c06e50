/*
 * Lists each recipe under the given tree nodes with its cost, price, tax, profit and gross profit
 * percentage. Each figure comes from Costing, which matches the recipe to the product of the same
 * ID and passes that product's price and tax to the shared SdlCache calculation.
 */
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// The costing of the recipes in the recipe tree: each recipe's cost against its selling price,
    /// with the tax, the profit and the gross profit percentage of the price excluding tax.
    /// </summary>
    public class SuhRecipesCosting : FormTemplate
    {
        private readonly ListView CostingListView = new ListView();

        public SuhRecipesCosting(TreeNodeCollection pRecipeNodes)
        {
            Text = "Recipe Costing";
            ClientSize = new Size(700, 420);
            StartPosition = FormStartPosition.CenterParent;
            CostingListView.SetBounds(8, 8, 684, 370);
            CostingListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            CostingListView.View = View.Details;
            CostingListView.FullRowSelect = true;
            CostingListView.Columns.Add("Recipe", 200);
            foreach (string c in new[] { "Cost (Excl.)", "Price (Incl.)", "Tax", "Price (Excl.)", "Profit", "GP %" })
                CostingListView.Columns.Add(c, 78, HorizontalAlignment.Right);
            Button close = new Button { Text = "Close", Size = new Size(80, 28), Location = new Point(612, 384), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            close.Click += (s, e) => Close();
            Controls.Add(CostingListView);
            Controls.Add(close);
            CancelButton = close;

            // foreach over a TreeNodeCollection visits only these nodes, not their children; nodes
            // not tagged with a RecipeStruct are skipped.
            foreach (TreeNode node in pRecipeNodes)
            {
                RecipeStruct recipe = node.Tag as RecipeStruct;
                if (recipe == null) continue;
                SdlCache.CalculationType calc = Costing(recipe);
                ListViewItem item = new ListViewItem(recipe.Name) { Tag = recipe.RecipeID };
                // Values are added in the same order as the columns after Recipe, so the two lists
                // must change together.
                foreach (decimal d in new[] { calc.mCostPrice, calc.mPriceIncl, calc.mTax, calc.mPriceExcl, calc.mProfit, calc.mGpPercentage })
                    item.SubItems.Add(d.ToString("0.00"));
                // A negative profit shows the row in red.
                if (calc.mProfit < 0) item.ForeColor = Color.Red;
                CostingListView.Items.Add(item);
            }
        }

        /// <summary>The recipe's cost against the selling price and tax of its product.</summary>
        public static SdlCache.CalculationType Costing(RecipeStruct pRecipe)
        {
            // The recipe's ID is used as the product ID. Without such a product the price and tax
            // percentage are 0 and the amounts are worked out as not taxable.
            BrameviaProduct product = SdlCache.GetProduct(pRecipe.RecipeID);
            TaxInfo tax = product == null ? null : SdlCache.GetTaxInfo(SdlDB.DBServer.GetProductTaxID(product.ProductID));
            return SdlCache.CalculateAmountsFromPriceIncl(product == null ? 0 : product.Price, pRecipe.CostPrice,
                                                          tax == null ? 0 : (decimal)tax.mPercentage, product != null && product.IsTaxable);
        }
    }
}
