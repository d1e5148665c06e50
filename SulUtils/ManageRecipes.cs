/*
 * Shows the recipes loaded from the database as a two-level tree. Each root node is a recipe whose
 * Tag holds its RecipeStruct, and each child is a component whose Tag holds a
 * RecipeProductDetails. loadRecipes builds the tree and keeps the root nodes in
 * mRecipesTreeViewOriginal; search filters from that list, and removal keeps it in step with the
 * tree. Cost recalculation works on the selected root node and rewrites the node texts and tags in
 * place. Creating or editing a recipe opens a modal dialog, after which the tree is reloaded and
 * the current filter is reapplied.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;

using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    public partial class ManageRecipes : FormTemplate
    {
        /// <summary>
        /// Recipes as last returned by the database. getRecipeCostPrice searches this list, not the
        /// tree, so nested recipe costs come from the data as of the last load.
        /// </summary>
        private List<RecipeStruct> mRecipes = new List<RecipeStruct>();

        /// <summary>
        /// Root nodes of the full, unfiltered tree. SearchButton_Click rebuilds the visible tree
        /// only from this list, so a node missing here vanishes from every view.
        /// </summary>
        private List<TreeNode> mRecipesTreeViewOriginal = new List<TreeNode>();

        public ManageRecipes()
        {
            InitializeComponent();
            // The tree is filled during construction, so the form opens already populated.
            loadRecipes();
        }

        /// <summary>
        /// Replaces both the cached recipe list and the tree, adding one root node per recipe with
        /// its components as children. BeginUpdate/EndUpdate wrap the rebuild so the control
        /// repaints only once.
        /// </summary>
        private void loadRecipes()
        {
            mRecipes = SdlDB.DBServer.LoadRecipes(true, DateTime.Now);
            mRecipesTreeViewOriginal = new List<TreeNode>();

            RecipeTreeView.BeginUpdate();
            RecipeTreeView.Nodes.Clear();
            foreach (RecipeStruct recipeStruct in mRecipes)
            {
                TreeNode nodeRecipe = getRecipeNode(recipeStruct);
                RecipeTreeView.Nodes.Add(nodeRecipe);

                // A recipe with no products keeps a root node with no children.
                if (recipeStruct.Products.Count > 0)
                    nodeRecipe.Nodes.AddRange(getProductNodes(recipeStruct.Products));
            }
            RecipeTreeView.EndUpdate();

            // Taken from the tree after it is built, so the list holds the same node objects that
            // are shown. Searching later re-adds these objects, and their children come with them.
            foreach (TreeNode node in RecipeTreeView.Nodes)
            {
                mRecipesTreeViewOriginal.Add(node);
            }
        }

        /// <summary>
        /// Builds the text "Name (Cost: &lt;symbol&gt; 0.00) " and appends the cost date and "*"
        /// only when CostPriceDate is later than SqlDateTime.MinValue. For example, name Soup with
        /// cost 2.5 gives "Soup (Cost: $ 2.50) " before any date. RecalculateCosts later searches
        /// for the "(Cost:" marker written here.
        /// </summary>
        private TreeNode getRecipeNode(RecipeStruct pRecipe)
        {
            string nodeText =
                    pRecipe.Name + " (Cost: " + pRecipe.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ") " +
                    (pRecipe.CostPriceDate > SqlDateTime.MinValue ? pRecipe.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");

            TreeNode nodeRecipe = new TreeNode(nodeText);
            // The Tag gets a new RecipeStruct with six fields taken from pRecipe. Products is
            // assigned the same list reference.
            RecipeStruct nodeTag = new RecipeStruct();
            nodeTag.Name = pRecipe.Name;
            nodeTag.RecipeID = pRecipe.RecipeID;
            nodeTag.CostPrice = pRecipe.CostPrice;
            nodeTag.Products = pRecipe.Products;
            nodeTag.CostPriceDate = pRecipe.CostPriceDate;
            nodeTag.ProductTypeID = pRecipe.ProductTypeID;
            nodeRecipe.Tag = nodeTag;

            return nodeRecipe;
        }

        /// <summary>
        /// Returns one child node per component, in list order. Each node's text shows the quantity
        /// in a readable unit, a unit count and the stored cost.
        /// </summary>
        private TreeNode[] getProductNodes(List<RecipeProductDetails> pProducts)
        {
            List<TreeNode> childNodes = new List<TreeNode>();

            foreach (RecipeProductDetails recipeProductDetails in pProducts)
            {
                BrameviaProduct product = SdlCache.GetProduct(recipeProductDetails.ProductId);
                decimal qty = recipeProductDetails.Qty;

                decimal tempQty = qty;
                string smallerUnitName = "";

                // Quantities are kept in ml or grams and switched to litres or kg from 1000
                // upward. For example, a volume qty of 1500 becomes 1.5 "litre" and a weight qty
                // of 250 stays 250 "gram". Other measurement types get no unit name.
                if (product.MeasurementTypeID == (int)MeasurementTypes.Volume)
                {
                    if (tempQty < 1000)
                        smallerUnitName = "ml";
                    else if (tempQty >= 1000)
                    {
                        tempQty = (qty / 1000);
                        smallerUnitName = "litre";
                    }
                }
                else if (product.MeasurementTypeID == (int)MeasurementTypes.Weight)
                {
                    if (tempQty < 1000)
                        smallerUnitName = "gram";
                    else if (tempQty >= 1000)
                    {
                        tempQty = (qty / 1000);
                        smallerUnitName = "kg";
                    }
                }

                // The "0.##" format drops trailing zeros, so 1.50 shows as "1.5" and 250 as "250".
                string nodeText = product.Name + (product.IsRecipe ? " (Recipe)" : "") + " (" + tempQty.ToString("0.##");

                // The measurement type from this call drives the switch and is stored in the tag,
                // while product.MeasurementTypeID above only chooses the unit name.
                MeasurementTypes productMesType = SdlCache.GetProductMeasurementType(recipeProductDetails.ProductId);
                try
                {
                    switch (productMesType)
                    {
                        case MeasurementTypes.Volume:
                            // The plural depends on qty divided by SalesQuantity, not on Units.
                            // For example, qty 660 with SalesQuantity 330 gives 2 and "Units)",
                            // while qty 330 gives exactly 1 and "Unit)". Without a SalesQuantity,
                            // 1000 ml is used as the divisor.
                            if (product.SalesQuantity > 0)
                                nodeText = nodeText + ' ' + smallerUnitName + " - " +
                                           recipeProductDetails.Units.ToString("0.##") + (((qty / product.SalesQuantity) > 1) ? " Units)" : " Unit)");
                            else
                                nodeText = nodeText + ' ' + smallerUnitName + " - " +
                                           recipeProductDetails.Units.ToString("0.##") + (((qty / 1000) > 1) ? " Units)" : " Unit)");
                            break;
                        case MeasurementTypes.Weight:
                            // Weight follows the same rule, but with 1,000,000 as the fallback
                            // divisor, so qty 2,000,000 gives 2 and "Units)".
                            if (product.SalesQuantity > 0)
                                nodeText = nodeText + ' ' + smallerUnitName + " - " +
                                           recipeProductDetails.Units.ToString("0.##") + (((qty / product.SalesQuantity) > 1) ? " Units)" : " Unit)");
                            else
                                nodeText = nodeText + ' ' + smallerUnitName + " - " +
                                           recipeProductDetails.Units.ToString("0.##") + (((qty / 1000000) > 1) ? " Units)" : " Unit)");
                            break;
                        default:
                            // Other types show no quantity unit or unit count, only "Unit)" or
                            // "Units)" depending on whether the raw qty is above 1.
                            nodeText = nodeText + " - " + (qty > 1 ? " Units)" : " Unit)");
                            break;
                    }

                    // The cost shown is the stored line cost from the database, not a recalculated
                    // one.
                    nodeText = nodeText + " (Cost: " + recipeProductDetails.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ")";
                    // The tag keeps ProductId, Qty, Units, CostPrice, IsRecipe and the measurement
                    // type. RecalculateCosts reads ProductId and Units from it and writes the new
                    // CostPrice back.
                    TreeNode childNode = new TreeNode(nodeText)
                                             {
                                                 Tag =
                                                     new RecipeProductDetails
                                                         {
                                                             ProductId = recipeProductDetails.ProductId,
                                                             CostPrice = recipeProductDetails.CostPrice,
                                                             Qty = recipeProductDetails.Qty,
                                                             Units = recipeProductDetails.Units,
                                                             MeasurementTypeId = (int)productMesType,
                                                             IsRecipe = recipeProductDetails.IsRecipe
                                                         }
                                             };
                    childNodes.Add(childNode);
                }
                catch (Exception ex)
                {
                    // A failure while formatting or building this component's node is wrapped and
                    // rethrown, which stops the rest of the load.
                    throw new Exception("Could not load all recipes", ex);
                }
            }

            return childNodes.ToArray();
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RecipeTreeView_DoubleClick(object sender, EventArgs e)
        {
            ChangeRecipe_Button.PerformClick();
        }

        private void RecipeCostingButton_Click(object sender, EventArgs e)
        {
            SuhRecipesCosting f = new SuhRecipesCosting(RecipeTreeView.Nodes);
            f.ShowDialog(this);
        }

        /// <summary>
        /// Sums each component's unit price times its Units for the recipe with this ID in
        /// mRecipes. Nested recipe components are priced by calling this method again. Returns 0
        /// when no recipe matches or the recipe has no products.
        /// </summary>
        private decimal getRecipeCostPrice(int pRecipeID)
        {
            decimal cost = 0m;
            foreach (RecipeStruct recipeStruct in mRecipes)
                if (pRecipeID == recipeStruct.RecipeID)
                {
                    TreeNode nodeRecipe = getRecipeNode(recipeStruct);

                    if (recipeStruct.Products.Count > 0)
                    {
                        foreach (RecipeProductDetails recipeProductDetail in recipeStruct.Products)
                        {
                            BrameviaProduct product = SdlCache.GetProduct(recipeProductDetail.ProductId);

                            decimal prodCostPrice = 0;
                            if (product.IsRecipe) // For Recipe component need to recalculate its price (might be price has changed)
                            {
                                prodCostPrice = getRecipeCostPrice(product.ProductID);
                            }
                            else if (product.IsSmallProduct) // Check for small product
                            {
                                prodCostPrice = getSmallerUnitLastCostPrice(product);
                            }
                            else // Last cost price
                            {
                                prodCostPrice = SdlDB.DBServer.GetProductLastPrice(product.ProductID);
                            }
                            // For example, a unit price of 0.80 with Units 2.5 adds 2.00.
                            cost += (prodCostPrice * recipeProductDetail.Units);
                        }
                    }
                }
            return cost;
        }

        /// <summary>
        /// Prices a product sold in a smaller size from its master product's last price. When
        /// MasterProductID is not positive, the product's own CostPrice is returned. The result is
        /// 0 when the smaller product has no positive SalesQuantity, or when a bulk master is
        /// neither volume nor weight.
        /// </summary>
        private decimal getSmallerUnitLastCostPrice(BrameviaProduct pSmallerProduct)
        {
            decimal lastCost = 0;
            decimal smallerCost = 0;

            if (pSmallerProduct.MasterProductID > 0)
            {
                BrameviaProduct bigQntyProduct = SdlCache.GetProduct(pSmallerProduct.MasterProductID);
                lastCost = SdlDB.DBServer.GetProductLastPrice(bigQntyProduct.ProductID);

                decimal smallerProductQnty = pSmallerProduct.SalesQuantity;
                if (smallerProductQnty > 0)
                {
                    if (bigQntyProduct.IsBulkProduct)
                    {
                        switch ((MeasurementTypes)bigQntyProduct.MeasurementTypeID)
                        {
                            case MeasurementTypes.Volume:
                                // A bulk master's last price is per litre, so a 250 ml
                                // SalesQuantity with a last price of 20 costs 250 / 1000 × 20 = 5.
                                smallerCost = (smallerProductQnty / 1000) * lastCost; // 1 Litre volume
                                break;
                            case MeasurementTypes.Weight:
                                // A bulk weight master is divided by 1,000,000 here, so a
                                // SalesQuantity of 500,000 with a last price of 10 gives 5.
                                smallerCost = (smallerProductQnty / 1000000) * lastCost; // 1 Kg weight
                                break;
                        }
                    }
                    else
                    {
                        // For a non-bulk master, the price is scaled by the ratio of sizes. For
                        // example, a 35 size from a 700 master with a last price of 14 gives 35 /
                        // 700 × 14 = 0.70. A master without a positive SalesQuantity leaves the
                        // result at 0.
                        if (bigQntyProduct.SalesQuantity > 0)
                            smallerCost = (smallerProductQnty / bigQntyProduct.SalesQuantity) * lastCost;
                    }
                }
            }
            else
            {
                return pSmallerProduct.CostPrice;
            }

            return smallerCost;
        }

        /// <summary>
        /// Recalculates and saves every root recipe, but only after the server reports that no one
        /// is working on recipes and the user confirms.
        /// </summary>
        private void ReCalcAll_Button_Click(object sender, EventArgs e)
        {
            //to check for active recipes
            if (SdlDB.DBServer.CheckActiveRecipes())                 {
                        MessageBox.Show(this, "There are users still working on recipes \n Make sure no one is working on a recipe before continuing", "Active Recipes",
                                        MessageBoxButtons.OK);
                        return;
                    }


            if (MessageBox.Show(this, "This might take some time to complete", "Semper", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                
                ReCalcAll_Button.Enabled = false;
                SulWaitDiag mbox = new SulWaitDiag("Calculating recipe costs", "Recipes");

                List<RecipeStruct> recipesList = new List<RecipeStruct>();
                // Only the root nodes currently in the tree are visited, so an active search
                // filter limits which recipes are recalculated and saved.
                for (int i = 0; i < RecipeTreeView.Nodes.Count; i++)
                {
                    // Selecting the node first is required because RecalculateCosts works only on
                    // the selected node.
                    RecipeTreeView.SelectedNode = RecipeTreeView.Nodes[i];
                    RecalculateCosts();
                    // The Tag is read after RecalculateCosts, so it carries the new cost, date and
                    // product list.
                    recipesList.Add((RecipeStruct)RecipeTreeView.Nodes[i].Tag);
                }
                
                // All recipes are saved in one call after every node is updated, and the wait
                // dialog is closed only afterwards.
                SdlDB.DBServer.SaveAllRecipes(recipesList);
                mbox.kill();
                ReCalcAll_Button.Enabled = true;
                SdlDB.DBServer.AddActivity("User re-calculated all recipes costs", ActivityCategory.ApplicationChange, -1, SdlCache.ActiveUserID);
            }
        }

        /// <summary>
        /// Reprices every component of the selected recipe and updates each child's tag and text,
        /// then the recipe's tag and text. Each node's text must contain "(Cost:", which
        /// getRecipeNode and getProductNodes write into every node they create.
        /// </summary>
        private void RecalculateCosts()
        {
            decimal recipeCost = 0;
            int idxLast;
            string nodeBaseText;

            List<RecipeProductDetails> recipeProductDetailsList = new List<RecipeProductDetails>();

            foreach (TreeNode childNode in RecipeTreeView.SelectedNode.Nodes)
            {
                RecipeProductDetails childNodeTag = (RecipeProductDetails)childNode.Tag;
                BrameviaProduct product = SdlCache.GetProduct(childNodeTag.ProductId);

                decimal prodCostPrice = 0;
                if (product.IsRecipe) // For Recipe component need to recalculate its price (might be price has changed)
                {
                    prodCostPrice = getRecipeCostPrice(product.ProductID);
                }
                else if (product.IsSmallProduct) // Check for small product
                {
                    prodCostPrice = getSmallerUnitLastCostPrice(product);
                }
                else // Last cost price
                {
                    prodCostPrice = SdlDB.DBServer.GetProductLastPrice(product.ProductID);
                }

                // The child CostPrice becomes the line total, the unit price times Units, and the
                // recipe cost is the sum of these totals.
                childNodeTag.CostPrice = prodCostPrice * childNodeTag.Units;
                recipeCost = recipeCost + (prodCostPrice * childNodeTag.Units);

                // Set text
                idxLast = childNode.Text.IndexOf("(Cost:", StringComparison.Ordinal);
                // Keeps everything before the old cost, including the quantity text, so only the
                // cost part is rewritten.
                nodeBaseText = childNode.Text.Substring(0, idxLast);
                childNode.Text = nodeBaseText + "(Cost: " + childNodeTag.CostPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ")";
                childNode.Tag = childNodeTag;

                recipeProductDetailsList.Add(childNodeTag);
            }

            // Update recipe in selected node
            RecipeStruct tag = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;
            tag.CostPrice = recipeCost;
            // Setting the date to now means the rebuilt text always includes the date and "*".
            tag.CostPriceDate = DateTime.Now;
            tag.Products = recipeProductDetailsList;
            RecipeTreeView.SelectedNode.Tag = tag;

            idxLast = RecipeTreeView.SelectedNode.Text.IndexOf("(Cost:", StringComparison.Ordinal);
            nodeBaseText = RecipeTreeView.SelectedNode.Text.Substring(0, idxLast);
            // The recipe text is rebuilt the same way, replacing the old cost and date.
            RecipeTreeView.SelectedNode.Text = nodeBaseText + "(Cost: " + recipeCost.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00") + ") " +
                                (tag.CostPriceDate > SqlDateTime.MinValue ? tag.CostPriceDate.ToString("dd/MM/yyyy HH:mm") + "*" : "");
            RecipeTreeView.SelectedNode.Tag = tag;

            // Recalculate product used in other recipe
            foreach (TreeNode node in RecipeTreeView.Nodes)
            {
                // Looks for other recipes that use this recipe as a component.
                if (tag.RecipeID != ((RecipeStruct)node.Tag).RecipeID)
                {
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        // The code treats a component whose ProductId equals this RecipeID as this
                        // recipe. The parent recipe is then selected and the Re-Calc All button's
                        // click is raised.
                        if (tag.RecipeID == ((RecipeProductDetails)childNode.Tag).ProductId)
                        {
                            RecipeTreeView.SelectedNode = node;
                            ReCalcAll_Button.PerformClick();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A positive NewAddedProductID after the product dialog closes means a recipe product was
        /// created, so its recipe editor opens straight away.
        /// </summary>
        private void NewRecipe_Button_Click(object sender, EventArgs e)
        {
            SuhProduct f = new SuhProduct(true);
            f.ShowDialog(this);
            if (f.NewAddedProductID > 0)
            {
                BrameviaProduct product = SdlCache.GetProduct(f.NewAddedProductID);
                openEditRecipeModal(product.ProductID, product.Name);
            }
        }

        private void ChangeRecipe_Button_Click(object sender, EventArgs e)
        {
            // Only a root recipe node with a tag can be edited, so component nodes and an empty
            // selection are ignored.
            if (RecipeTreeView.SelectedNode == null || RecipeTreeView.SelectedNode.Level != 0 || RecipeTreeView.SelectedNode.Tag == null)
                return;

            RecipeStruct recipe = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;
            openEditRecipeModal(recipe.RecipeID, recipe.Name);
        }

        /// <summary>
        /// The editor is modal. Afterwards the tree is reloaded from the database and the search is
        /// reapplied, so the current filter text still applies.
        /// </summary>
        private void openEditRecipeModal(int pRecipeID, string pRecipeName)
        {
            EditRecipes f = new EditRecipes(pRecipeID, pRecipeName);
            f.ShowDialog();

            loadRecipes();
            SearchButton.PerformClick();
        }

        private void RemoveRecipe_Button_Click(object sender, EventArgs e)
        {
            // Only a selected root recipe node with a tag can be removed.
            if (RecipeTreeView.SelectedNode == null ||
                RecipeTreeView.SelectedNode.Tag == null ||
                RecipeTreeView.SelectedNode.Level != 0)
                return;

            if (MessageBox.Show(this, "This will permanently delete the recipe.\nContinue?",
                "Semper", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            RecipeStruct recipe = (RecipeStruct)RecipeTreeView.SelectedNode.Tag;
            // If the header removal fails, the user is shown an error and both the tree and the
            // lists stay unchanged.
            if (!SdlDB.DBServer.RemoveRecipeHeader(recipe.RecipeID))
            {
                MessageBox.Show(this, "Could not remove recipe", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            SdlDB.DBServer.SaveRecipe(recipe);

            RecipeTreeView.SelectedNode.Remove();
            // The node is also removed from the unfiltered list so later searches do not bring it
            // back. This relies on the recipe being present there, as loadRecipes adds every root
            // node.
            mRecipesTreeViewOriginal.RemoveAt(mRecipesTreeViewOriginal.FindIndex(node => ((RecipeStruct)node.Tag).RecipeID == recipe.RecipeID));

            // The product cache is reloaded after removal.
            SdlCache.Products = SdlDB.DBServer.LoadAllProducts();

            SdlDB.DBServer.AddActivity("User removed a recipe product - " + recipe.Name, ActivityCategory.ApplicationChange, -1, SdlCache.ActiveUserID);
        }

        /// <summary>
        /// Rebuilds the visible tree from the unfiltered root list. The filter is a
        /// case-insensitive substring match on the full node text, so cost figures and dates can
        /// match as well as names.
        /// </summary>
        private void SearchButton_Click(object sender, EventArgs e)
        {
            RecipeTreeView.BeginUpdate();
            RecipeTreeView.Nodes.Clear();

            // Blank text and the grey placeholder both count as no filter and show every recipe.
            if (!String.IsNullOrEmpty(RecipesSearchBox.Text.Trim()) && RecipesSearchBox.Text != "Search Recipes...")
            {
                TreeNode[] result = (from node in mRecipesTreeViewOriginal
                                     where node.Text.ToUpper().Contains(RecipesSearchBox.Text.ToUpper().Trim())
                                     select node).ToArray();
                RecipeTreeView.Nodes.AddRange(result);
            }
            else
            {
                RecipeTreeView.Nodes.AddRange(mRecipesTreeViewOriginal.ToArray());
            }
            RecipeTreeView.EndUpdate();
        }

        private void RecipesSearchBox_GotFocus(object sender, EventArgs e)
        {
            // Clears the placeholder on focus so typing starts in an empty box with black text.
            if (RecipesSearchBox.Text == "Search Recipes...")
            {
                RecipesSearchBox.Text = "";
                RecipesSearchBox.ForeColor = Color.Black;
            }
        }

        private void RecipesSearchBox_LostFocus(object sender, EventArgs e)
        {
            // Restores the grey placeholder when the box is left empty or only whitespace, which
            // SearchButton_Click treats as no filter.
            if (String.IsNullOrWhiteSpace(RecipesSearchBox.Text))
            {
                RecipesSearchBox.Text = "Search Recipes...";
                RecipesSearchBox.ForeColor = Color.LightGray;
            }
        }

        private void ClearButton_Click(object sender, EventArgs e)
        {
            // Resets to the placeholder and runs the search, which shows every recipe again.
            RecipesSearchBox.Text = "Search Recipes...";
            RecipesSearchBox.ForeColor = Color.LightGray;
            SearchButton.PerformClick();
        }
    }
}
