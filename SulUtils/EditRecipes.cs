/*
 * Edits the component list of one recipe. A product tree on the left is filtered by category,
 * sub-category and search text, and a list on the right shows the recipe's components with
 * measurement and rounded cost. The constructor stores the recipe id and name, builds the
 * controls, then loads categories, the saved components and the product tree. Add, remove and
 * recalculate all edit the working list mRecipeProducts and then rebuild the list view, which also
 * recomputes the total. Nothing reaches the recipe tables until Save, which sends the list and
 * total and then closes. Closing always calls DBServer.RemoveRecipe for this recipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SulUtils;

namespace SulUtils
{
    public partial class EditRecipes : FormTemplate
    {   
        /// <summary>
        /// Sum of the rounded CostPrice of every component, recomputed on each table rebuild and
        /// shown in TotalCostTextBox.
        /// </summary>
        private decimal mRecipeCostPrice;
        /// <summary>
        /// Working copy of the recipe's components; list order is display order, and all edits
        /// happen here until saveRecipes sends it whole.
        /// </summary>
        private List<RecipeProductDetails> mRecipeProducts = new List<RecipeProductDetails>();
        /// <summary>
        /// Set by add, remove and recalculate; only read by the Close button to decide whether to
        /// warn about unsaved changes.
        /// </summary>
        private bool mChangesMade;
        private string mRecipeName = "";
        private int mRecipeID = -1;
        
        /// <summary>
        /// Controls must exist before the caption is extended and before the loaders fill combo
        /// boxes, tree and list, so InitializeComponent comes first.
        /// </summary>
        public EditRecipes(int pRecipeID, string pRecipeName)
        {
            mRecipeID = pRecipeID;
            mRecipeName = pRecipeName;
            InitializeComponent();
            Text += mRecipeName;
            loadCategories();
            getRecipeProducts();
            getAllProducts();
            // Both boxes get a maximum length taken from SdlCache for the Quantity and CostPrice
            // columns, with "0-9,." as the allowed-character argument.
            SulValidateText.initialise(QtyTextBox, SdlCache.UIColumnLength("SdlRecipeProductsQty", "Quantity"), "0-9,.", true);
            SulValidateText.initialise(CostPriceTextBox, SdlCache.UIColumnLength("SdlRecipeProductsQty", "CostPrice"), "0-9,.", true);
            // An empty QtyLabel makes QtyTextBox_TextChanged return early, so no cost lookup runs
            // until a tree selection sets the label text.
            QtyLabel.Text = "";
        }

        /// <summary>
        /// Replaces the whole working list with the stored components and redraws, so any unsaved
        /// edits are discarded.
        /// </summary>
        private void getRecipeProducts()
        {
            mRecipeProducts = DBServer.GetAllRecipeProducts(mRecipeID);
            updateRecipeProductTable();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a selection exists, the quantity
        /// suits the measurement type, the product is not sold only in smaller units, it is not
        /// this recipe, and it has no recipe components of its own.
        /// </summary>
        private bool mayAdd()
        {
            if (ProductsTreeView.SelectedNode == null)
            {
                MessageBox.Show("Please select the product first", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            BrameviaProduct lSelectedProd;
            lSelectedProd = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);

            int prodId = (int)ProductsTreeView.SelectedNode.Tag;

            bool isNum = true;
            decimal lQuantity;
            // For measurement type 0 the quantity must be whole: "3" passes, "2.5" gives 2.5 % 1 =
            // 0.5 and fails. Other types accept any parsable decimal. If type 0 text does not
            // parse, the else-if parses again, fails too and rejects it.
            if (lSelectedProd.MeasurementTypeID == 0 && decimal.TryParse(QtyTextBox.Text, out lQuantity))
            {
                if (lQuantity % 1 != 0)
                {
                    isNum = false;
                }
            }
            else if (!decimal.TryParse(QtyTextBox.Text, out lQuantity))
            {
                isNum = false;
            }

            if (!isNum)
            {
                MessageBox.Show("Please enter a whole number if the measurement is units", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                QtyTextBox.Focus();
                QtyTextBox.SelectAll();
                return false;
            }

            if (lSelectedProd.OnlySoldSmallerUnits)
            {
                MessageBox.Show("Products that are set up as \"Must Be Sold As Smaller Units\"\n cannot be added to a recipe", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            prodId = (int)ProductsTreeView.SelectedNode.Tag;
            // The recipe id is compared with a product id here, so the recipe is itself a product;
            // adding it to its own list is refused.
            if (prodId == mRecipeID)
            {
                MessageBox.Show("Can not add a recipe into itself", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            // A candidate whose own components include a recipe is refused, so a nested recipe can
            // only be one built from plain products.
            if (productContainsRecipe(prodId))
            {
                MessageBox.Show("Recipes that already contain a recipe may not be added to a recipe", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes one DBServer call for the candidate's components and returns true if any has
        /// IsRecipe set; a product with no components returns false.
        /// </summary>
        private bool productContainsRecipe(int productID)
        {
            bool contains = false;
            List<RecipeProductDetails> lProducts = DBServer.GetAllRecipeProducts(productID);

            foreach (RecipeProductDetails lRecipe in lProducts)
            {
                if (lRecipe.IsRecipe) contains = true;
            }
            return contains;
        }

        /// <summary>
        /// Needs at least one selected row; RemoveButton_Click then acts on the first selected row
        /// only.
        /// </summary>
        private bool mayRemove()
        {
            if (RecipeProductsListView.SelectedItems == null || RecipeProductsListView.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select a product to remove first", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// With no changes recorded the form closes without asking; otherwise it closes only on
        /// Yes.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            DialogResult lResult = DialogResult.Yes;
            if (mChangesMade)
            {
                lResult = MessageBox.Show(this, "You will lose all unsaved changes\n\nContinue ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            }
            if (lResult == DialogResult.Yes)
            {
                Close();
            }
        }

        /// <summary>
        /// The quantity must parse and be above zero before mayAdd runs. If the product is already
        /// on the recipe, the typed amount is added to the existing line and the combined line
        /// replaces it in place. Example: 500 ml on the recipe plus 700 typed gives 1200, shown as
        /// "1.2 litre".
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            decimal lQuantity;
            if (string.IsNullOrEmpty(QtyTextBox.Text) || !decimal.TryParse(QtyTextBox.Text, out lQuantity) || lQuantity <= 0)
            {
                QtyTextBox.Focus();
                MessageBox.Show(this, "Please enter an amount first", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            
            if (mayAdd())
            {
                int lProdID = (int)ProductsTreeView.SelectedNode.Tag;
                BrameviaProduct lProd = SdlCache.GetProduct(lProdID);

                // Existing lines are matched by product name, whereas removal matches by
                // ProductId.
                int prodIndex = mRecipeProducts.FindIndex(P => P.ProductName == lProd.Name);

                decimal lQty, lMeasurementUnits, lMeasurement;
                string lMeasurementDescription;
                if (prodIndex >= 0)
                {
                    RecipeProductDetails lProdItem = mRecipeProducts[prodIndex];
                    lQty = lProdItem.Qty + lQuantity;
                }
                else
                {
                    lQty = lQuantity;
                }
                // From here on lQuantity holds the combined line quantity, not the amount just typed.
                // The switch below and Qty on the new line both read it.
                lQuantity = lQty;
                lMeasurementUnits = lQty;
                lMeasurement = lQty;
                lMeasurementDescription = "";

                decimal lCostPrice;
                // The cost used is whatever CostPriceTextBox shows, normally the per-unit price
                // filled in by the tree selection; on a bad value nothing is added.
                if(!getCostPrice(lProd.ProductID, out lCostPrice))
                {                    
                    return;
                }
                RecipeProductDetails lRecipe = new RecipeProductDetails()
                {
                    ProductId = lProd.ProductID,
                    ProductTypeId = lProd.ProductTypeID,
                    CostPriceDate = lProd.CostPriceDate,
                    MeasurementTypeId = lProd.MeasurementTypeID,
                    IsRecipe = lProd.IsRecipe,
                    ProductName = lProd.Name,
                    Qty = lQuantity
                };

                // Non-bulk volume and weight products divide by SalesQuantity below, so a zero
                // SalesQuantity is refused here before the switch runs.
                if ((lProd.MeasurementTypeID == 1 || lProd.MeasurementTypeID == 2) && !lProd.IsBulkProduct && lProd.SalesQuantity == 0)
                {
                    MessageBox.Show(this, "This product has no sales quantity set up\nand cannot be added to a recipe", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                switch(lProd.MeasurementTypeID)
                {
                    // Units converts the quantity into the unit the cost price is quoted in.
                    // Example: a 750 ml product with quantity 1500 gives 2 units, so cost is twice
                    // the per-item price; bulk products give litres, 1500 / 1000 = 1.5.
                    case 1://volume                        
                        if(lProd.IsBulkProduct)
                        {
                            //bulk product, we use litres
                            lMeasurementUnits = lQuantity / 1000;
                        }
                        else
                        {
                            //normal product (includes small product), we use normal sales qty
                            lMeasurementUnits = lQuantity / lProd.SalesQuantity;
                        }
                        
                        // Display uses ml below 1000 and litres from 1000 upward, e.g. 1500
                        // becomes "1.5 litre".
                        if (lQuantity < 1000)
                        {
                            lMeasurement = lQuantity;
                            lMeasurementDescription = " ml";
                        }
                        else if (lQuantity >= 1000)
                        {
                            lMeasurement = lQuantity / 1000;
                            lMeasurementDescription = " litre";
                        }
                        break;
                    // Weight quantities are in grams, while SalesQuantity is divided by 1000 to
                    // give grams. Example: SalesQuantity 500000 is 500 g, so a quantity of 250
                    // gives 0.5 units; bulk products use kg, 250 / 1000 = 0.25.
                    case 2:
                        if (lProd.IsBulkProduct)
                        {
                            //bulk product, we use kg
                            lMeasurementUnits = lQuantity / 1000;
                        }
                        else
                        {
                            //normal product, we use grams
                            lMeasurementUnits = lQuantity / (lProd.SalesQuantity / 1000);
                        }
                            
                        if (lQuantity < 1000)
                        {
                            lMeasurement = lQuantity;
                            lMeasurementDescription = " g";
                        }
                        else
                        {
                            lMeasurement = lQuantity / 1000;
                            lMeasurementDescription = " kg";
                        }
                        break;
                    // Unit-measured products price directly per quantity, so units, measurement
                    // and quantity are the same number.
                    default:
                        lMeasurement = lMeasurementUnits = lQuantity;
                        break;
                }
                // Unit products show a whole number and others two decimals; Math.Round on
                // decimals rounds midpoints to even, so 0.125 becomes 0.12.
                lRecipe.Measurement = (lProd.MeasurementTypeID == 0 ? Math.Round(lMeasurement) : Math.Round(lMeasurement, 2)).ToString() + lMeasurementDescription;
                // Units is stored so reCalculateAll can reprice the line later without repeating
                // the measurement conversion.
                lRecipe.CostPrice = Math.Round(lCostPrice * lMeasurementUnits, 2);
                lRecipe.Units = lMeasurementUnits;

                // Replacing at the found index keeps a merged line in its original position.
                if (prodIndex < 0)
                    mRecipeProducts.Add(lRecipe);
                else
                    mRecipeProducts[prodIndex] = lRecipe;
            
                mChangesMade = true;
                updateRecipeProductTable();

                // The activity is logged at add time, before the recipe itself is saved.
                DBServer.AddActivity("User added " + lProd.Name + " to " + mRecipeName + " recipe", ActivityCategory.Maintenance, -1, SdlCache.ActiveUserID);
            }
        }

        /// <summary>
        /// Rebuilds every row from mRecipeProducts. Each row's Tag holds the ProductId that
        /// RemoveButton_Click reads back. The total uses decimal.ToString without a fixed format,
        /// and saveRecipes later parses that same text as the recipe cost.
        /// </summary>
        private void updateRecipeProductTable()
        {
            RecipeProductsListView.Items.Clear();
            RecipeProductsListView.BeginUpdate();
            List<ListViewItem> lItemList = new List<ListViewItem>();
            decimal lTotalCost = 0;
            for (int lIdx = 0; lIdx < mRecipeProducts.Count; lIdx++)
            {                
                ListViewItem lItem = new ListViewItem(mRecipeProducts[lIdx].ProductName);

                lItem.Tag = mRecipeProducts[lIdx].ProductId;
                lItem.SubItems.Add(mRecipeProducts[lIdx].Measurement);
                lItem.SubItems.Add(mRecipeProducts[lIdx].CostPrice.ToString());

                lItemList.Add(lItem);
                lTotalCost += mRecipeProducts[lIdx].CostPrice;
            }
            mRecipeCostPrice = lTotalCost;
            TotalCostTextBox.Text = mRecipeCostPrice.ToString();
            RecipeProductsListView.Items.AddRange(lItemList.ToArray());
            RecipeProductsListView.EndUpdate();
        }

        /// <summary>
        /// productId is only used on failure, to put the product's last price back in the box.
        /// Empty or non-numeric text makes Convert.ToDecimal throw, which lands in the catch and
        /// returns false so the caller stops.
        /// </summary>
        private bool getCostPrice(int productId, out decimal price)
        {
            try
            {
                price = Convert.ToDecimal(CostPriceTextBox.Text);
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Please make sure the cost\nprice entered is correct", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                price = DBServer.GetProductLastPrice(productId);
                CostPriceTextBox.Text = price.ToString("0.00");
                CostPriceTextBox.Focus();
                return false;
            }
        }
        /// <summary>
        /// Removes the first selected row's product by ProductId; if the id is not in the working
        /// list, nothing changes and no change is recorded.
        /// </summary>
        private void RemoveButton_Click(object sender, EventArgs e)
        {
            if (mayRemove())
            {
                int prodID = int.Parse(RecipeProductsListView.SelectedItems[0].Tag.ToString());
                int lProdIndex = mRecipeProducts.FindIndex(P => (P.ProductId == prodID));

                if (lProdIndex > -1)
                    mRecipeProducts.RemoveAt(lProdIndex);
                else
                    return;

                updateRecipeProductTable();
                mChangesMade = true;

                DBServer.AddActivity("User removed " + SdlCache.GetProductName(prodID) + " from " + mRecipeName + " recipe", ActivityCategory.Maintenance, -1, SdlCache.ActiveUserID);
            }
        }

        /// <summary>
        /// Fills the default quantity, the quantity and price labels and the unit cost for the
        /// selected product. Setting QtyTextBox.Text can fire QtyTextBox_TextChanged, which writes
        /// its own cost, but the assignment at the end of this method runs last and wins.
        /// </summary>
        private void ProductsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (ProductsTreeView.SelectedNode == null) { return; }

            BrameviaProduct lSelectedProd = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
            string measurement = "";

            if (lSelectedProd.MeasurementTypeID > 0)
            {
                if (lSelectedProd.MeasurementTypeID == 1)
                {
                    if (lSelectedProd.IsBulkProduct)
                    {
                        QtyTextBox.Text = "1";
                        measurement = "";
                        CostPriceMeasurementLabel.Text = "( Per Litre )";
                    }
                    else
                    {
                        // Volume sales quantities are in ml: 750 shows "( 750 ml )" and 1500 shows
                        // "( 1.5 litre )"; the quantity box starts at the full sales quantity.
                        if (lSelectedProd.SalesQuantity < 1000)
                        {
                            measurement = "( " + lSelectedProd.SalesQuantity.ToString("0.####") + " ml )";
                        }
                        else
                        {
                            measurement = "( " + (lSelectedProd.SalesQuantity / 1000).ToString("0.##") + " litre )";
                        }
                        QtyTextBox.Text = lSelectedProd.SalesQuantity.ToString("0.####");
                    }

                    QtyLabel.Text = "Specify Quantity\nin ML :";
                }
                else if (lSelectedProd.MeasurementTypeID == 2)//weight
                {
                    if (lSelectedProd.IsBulkProduct)
                    {
                        QtyTextBox.Text = "1";
                        measurement = "";
                        CostPriceMeasurementLabel.Text = "( Per KG )";
                    }
                    else if (lSelectedProd.SalesQuantity < 1000 && lSelectedProd.SalesQuantity > 0)
                    {
                        measurement = "( " + lSelectedProd.SalesQuantity.ToString("0.####") + " mg )";
                        QtyTextBox.Text = (lSelectedProd.SalesQuantity / 1000).ToString("0.####");
                    }
                    else if (lSelectedProd.SalesQuantity >= 1000 && lSelectedProd.SalesQuantity < 1000000)
                    {
                        measurement = "( " + (lSelectedProd.SalesQuantity / 1000).ToString("0.####") + " gram )";
                        QtyTextBox.Text = (lSelectedProd.SalesQuantity / 1000).ToString("0.####");
                    }
                    else if (lSelectedProd.SalesQuantity >= 1000000)
                    {
                        measurement = "( " + (lSelectedProd.SalesQuantity / 1000000).ToString("0.####") + " kg )";
                        QtyTextBox.Text = (lSelectedProd.SalesQuantity / 1000).ToString("0.####");
                    }

                    QtyLabel.Text = "Specify Quantity\nin Grams :";
                }
                else
                {
                    // Other measurement types set the price label text but leave QtyLabel and,
                    // unless it is a small product, the quantity box as they were.
                    if (lSelectedProd.IsSmallProduct)
                    {
                        measurement = "( " + lSelectedProd.SalesQuantity.ToString() + SdlCache.GetProductMeasurementString(lSelectedProd) + " )";
                        QtyTextBox.Text = lSelectedProd.SalesQuantity.ToString("0.####");
                    }
                    else
                    {
                        measurement = "( " + SdlCache.GetProductMeasurementString(lSelectedProd) + " )";
                    }                    
                }
            }
            else
            {
                QtyTextBox.Text = "1";
                measurement = "( Unit )";
                QtyLabel.Text = "Specify Quantity\nin Units :";
            }

            // Bulk products keep the per-litre or per-kg label set above; others turn "( 750 ml )"
            // into "( Per 750 ml )" and "( Unit )" into "( Per Unit )".
            if (!lSelectedProd.IsBulkProduct)
            {
                CostPriceMeasurementLabel.Text = measurement.Replace("(", "( Per");
            }
            
            decimal lCost;

            // Recipes use their cached cost, smaller-unit products derive cost from their master
            // product, and all others use the last recorded price.
            if (lSelectedProd.IsRecipe)
            {
                lCost = getRecipeCostPrice(lSelectedProd.ProductID);
            }
            else if (lSelectedProd.IsSmallProduct)
            {
                lCost = getSmallerUnitLastCostPrice(lSelectedProd);
            }
            else
            {
                lCost = DBServer.GetProductLastPrice(lSelectedProd.ProductID);
            }
            CostPriceTextBox.Text = lCost.ToString("0.00");            
        }

        /// <summary>
        /// Opens the matching editor for a product node, then reloads the tree so edits show. A
        /// node whose text equals any product type or sub-category name counts as a category
        /// heading and is ignored.
        /// </summary>
        private void ProductsTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (ProductsTreeView.SelectedNode != null)
            {
                bool lIsProduct = !SdlCache.ProductTypes.Any(PT => (ProductsTreeView.SelectedNode.Text == PT.Name));

                //check if it's a sub-category
                if (SdlCache.SubCategories.Any(SC => (SC.Name == ProductsTreeView.SelectedNode.Text)))
                {
                    lIsProduct = false;
                }
                if (!lIsProduct) { return; }

                BrameviaProduct lSelectedProd = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
                if (!lSelectedProd.IsSmallProduct)
                {
                    SuhProduct lEditor = new SuhProduct(lSelectedProd);
                    lEditor.ShowDialog(this);
                }
                else
                {
                    // A smaller-unit product with no master gets 0 as the master price passed to
                    // the editor.
                    SmallUnitProducts smallerUnitEditor = new SmallUnitProducts(lSelectedProd.ProductID, lSelectedProd.MasterProductID, (lSelectedProd.MasterProductID > 0 ? DBServer.GetProductLastPrice(lSelectedProd.MasterProductID) : 0));
                    smallerUnitEditor.ShowDialog(this);
                }
                getAllProducts();
            }            
        }

        /// <summary>
        /// Sends the recipe id, the total parsed from TotalCostTextBox (0 if it does not parse) and
        /// the full component list, then refreshes the product cache so recipe costs read through
        /// SdlCache reflect the save. The form closes only on success; on failure it stays open
        /// with the list intact.
        /// </summary>
        private void saveRecipes()
        {
            SulWaitDiag lWaitDiag = new SulWaitDiag("Saving recipe products for: " + mRecipeName, "Recipes");
            try
            {
                decimal lTotCost;
                decimal.TryParse(TotalCostTextBox.Text, out lTotCost);

                DBServer.SaveRecipeNew(mRecipeID, lTotCost, mRecipeProducts);
                lWaitDiag.kill();

                MessageBox.Show(this, "Recipe " + mRecipeName + " saved successfully", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DBServer.AddActivity("User edited recipe " + mRecipeName, ActivityCategory.Maintenance, -1, SdlCache.ActiveUserID);
                SdlCache.Products = DBServer.LoadAllProducts();

                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Recipe " + mRecipeName + " could not be saved", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void ReCalcCostButton_Click(object sender, EventArgs e)
        {
            reCalculateAll();
        }

        /// <summary>
        /// Reprices every line from current prices, keeping each line's Qty, Units and Measurement.
        /// An empty recipe returns before anything is marked changed. Example: Units 1.5 at a price
        /// of 3.40 gives 5.10.
        /// </summary>
        private void reCalculateAll()
        {
            BrameviaProduct lProd;
            decimal lCost;

            if (mRecipeProducts.Count <= 0)
            {
                return;
            }

            // The button stays disabled while the loop runs and is enabled again once the table is
            // redrawn.
            ReCalcCostButton.Enabled = false;
            mChangesMade = true;
            for (int i = 0; i < mRecipeProducts.Count; i++)
            {
                lProd = SdlCache.GetProduct(mRecipeProducts[i].ProductId);
                //use the last cost price for this recipe product
                lCost = mRecipeProducts[i].CostPrice;
            //check if this recipe item is also a recipe
            if (lProd.IsRecipe)
            {
                    //if this recipe item is also a recipe, we need to calculate it's cost differently
                    lCost = getRecipeCostPrice(lProd.ProductID);
            }
                else if (lProd.IsSmallProduct)
            {
                    //if this recipe item is a smaller unit product, we need to calculate it's cost differently
                    lCost = getSmallerUnitLastCostPrice(lProd);
            }
                else
                {
                    //just use the current cost from this product
                    lCost = DBServer.GetProductLastPrice(lProd.ProductID);
                }

                // A new details object replaces the old one rather than editing it, copying every
                // field except the recalculated CostPrice.
                RecipeProductDetails lNewProd = new RecipeProductDetails()
                {
                    ProductId = mRecipeProducts[i].ProductId,
                    ProductTypeId = mRecipeProducts[i].ProductTypeId,
                    CostPriceDate = mRecipeProducts[i].CostPriceDate,
                    MeasurementTypeId = mRecipeProducts[i].MeasurementTypeId,
                    IsRecipe = mRecipeProducts[i].IsRecipe,
                    ProductName = mRecipeProducts[i].ProductName,
                    Qty = mRecipeProducts[i].Qty,
                    CostPrice = Math.Round(lCost * mRecipeProducts[i].Units, 2),
                    Units = mRecipeProducts[i].Units,
                    Measurement = mRecipeProducts[i].Measurement
                };
                mRecipeProducts[i] = lNewProd;
            }
            updateRecipeProductTable();
            ReCalcCostButton.Enabled = true;
        }

        /// <summary>
        /// Recipe products return the CostPrice held in SdlCache, which saveRecipes refreshes.
        /// Smaller-unit products go through the master-product calculation, and anything else
        /// returns the last recorded price.
        /// </summary>
        private decimal getRecipeCostPrice(int pRecipeID)
        {
            BrameviaProduct lProd = SdlCache.GetProduct(pRecipeID);
            if (lProd.IsRecipe)
            {
                return lProd.CostPrice;
            }
            else if (lProd.IsSmallProduct)
            {
                return getSmallerUnitLastCostPrice(lProd);
            }
            else
            {
                return DBServer.GetProductLastPrice(lProd.ProductID);
            }            
        }
        
        private void SaveCloseButton_Click(object sender, EventArgs e)
        {
            saveRecipes();            
        }

        /// <summary>
        /// Looks up a live cost for the typed quantity whenever it parses. Text that does not
        /// parse, and any exception from the lookup, leave CostPriceTextBox showing its previous
        /// value.
        /// </summary>
        private void QtyTextBox_TextChanged(object sender, EventArgs e)
        {
            if (ProductsTreeView.SelectedNode == null || string.IsNullOrEmpty(QtyLabel.Text)) { return; }

            decimal lVal;
            if (!decimal.TryParse(QtyTextBox.Text.Trim(), out lVal)) { return; }
            try
            {
                BrameviaProduct lProd = SdlCache.GetProduct((int)ProductsTreeView.SelectedNode.Tag);
                decimal lCost = DBServer.GetProductCurrentCostPrice(lProd, lVal, -1);

                CostPriceTextBox.Text = lCost.ToString("0.00");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Derives a smaller unit's cost from its master's last price. With no master it returns
        /// its own CostPrice. Bulk volume master: 250 ml / 1000 × 8.00 per litre = 2.00. Bulk
        /// weight master uses 1000000 per kg, so 250000 gives 0.25 × 8.00. Otherwise it scales by
        /// sales quantities: 250 / 1000 × 12.00 = 3.00.
        /// </summary>
        private decimal getSmallerUnitLastCostPrice(BrameviaProduct pSmallerProduct)
        {
            if (pSmallerProduct.MasterProductID <= 0)
                return pSmallerProduct.CostPrice;

            decimal lResult = 0;
            decimal lQty = pSmallerProduct.SalesQuantity;
            
            BrameviaProduct lMaster = SdlCache.GetProduct(pSmallerProduct.MasterProductID);

            decimal lMasterCost = DBServer.GetProductLastPrice(lMaster.ProductID);

            // A zero SalesQuantity on either product, or a bulk master measured in units, falls
            // through and returns 0.
            if(lQty > 0)
            {                
                if(lMaster.IsBulkProduct)
                {
                    switch((MeasurementTypes)(lMaster.MeasurementTypeID))
                    {
                        case MeasurementTypes.Volume:
                            lResult = (lQty / 1000) * lMasterCost;
                            break;
                        case MeasurementTypes.Weight:
                            lResult = (lQty / 1000000) * lMasterCost;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if(lMaster.SalesQuantity > 0)
                    {
                        lResult = (lQty / lMaster.SalesQuantity) * lMasterCost;
                    }
                }
            }
                        
            return lResult;
        }

        /// <summary>
        /// Also fires when the focus handlers swap the placeholder text in or out, so the tree
        /// reloads then too.
        /// </summary>
        private void SearchBox_TextChanged(object sender, EventArgs e)
        {
            getAllProducts();
        }

        /// <summary>
        /// Puts "&lt; All &gt;" with id -1 first and selects it, then adds active main product
        /// types with ids of 1000 or more. Sub-categories are loaded last so they follow the
        /// selected category.
        /// </summary>
        private void loadCategories()
        {
            List<SdlCache.ComboStruct> lCatList = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct lCategory;
            lCategory.mDesc = "< All >";
            lCategory.mID = -1;
            SdlCache.ComboStruct lAll = lCategory;

            CategoryComboBox.BeginUpdate();
            CategoryComboBox.Items.Clear();

            //all categories
            CategoryComboBox.Items.Add(lAll);
            CategoryComboBox.SelectedItem = lAll;

            //get all the product types
            foreach (BrameviaProductType lProdType in SdlCache.ProductTypes)
            {
                if (lProdType.IsActive && lProdType.ProductTypeType == ProductTypeTypes.Main && lProdType.ProductTypeID >= 1000)
                {
                    lCatList.Add(new SdlCache.ComboStruct() { mDesc = lProdType.Name, mID = lProdType.ProductTypeID });
                }
            }
            foreach (SdlCache.ComboStruct lCatCombo in lCatList)
            {
                CategoryComboBox.Items.Add(lCatCombo);
            }

            CategoryComboBox.EndUpdate();
            loadSubCategories();
        }

        /// <summary>
        /// Asks the database whether another user holds this recipe; if so, the user may take it
        /// over and a takeover is logged. Both paths pass the holder id and the choice to
        /// RecipeExist, and its result decides whether the Load handler closes the form.
        /// </summary>
        private bool isHeldByUser()
        {
            int lUserID = DBServer.GetOpenRecipeUserID(mRecipeID, SdlCache.ActiveUserID);
            if (lUserID > 0)
            {
                string username = SdlCache.GetUserDisplayName(lUserID);
                bool lRetryHoldRecipe = MessageBox.Show(this, "This recipe is currently active and held by " + username + ". Do you wish to take it over? If yes, please inform the other user that you have taken it over to avoid data integrity issues", "Recipe currently held by " + username, MessageBoxButtons.YesNo) == DialogResult.Yes ? true : false;
                if (lRetryHoldRecipe)
                {
                    string currentUsername = SdlCache.GetUserDisplayName(SdlCache.ActiveUserID);
                    DBServer.AddActivity("User " + currentUsername + " took over recipe: " + mRecipeName + " from " + username, ActivityCategory.Maintenance, -1, SdlCache.ActiveUserID);
                }
                return DBServer.RecipeExist(mRecipeID, lUserID, lRetryHoldRecipe, SdlCache.ActiveUserID);
            }
            return DBServer.RecipeExist(mRecipeID, lUserID, false, SdlCache.ActiveUserID);
        }

        /// <summary>
        /// Sub-categories are reloaded before the tree so the product filter reads the new
        /// sub-category list.
        /// </summary>
        private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadSubCategories();
            getAllProducts();
        }

        private void SubCatComboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            getAllProducts();
        }

        /// <summary>
        /// Together with the LostFocus handler, shows grey placeholder text while the box is empty
        /// and unfocused.
        /// </summary>
        private void ProductsSearchBox_GotFocus(object sender, EventArgs e)
        {
            if (ProductsSearchBox.Text == "Search Products...")
            {
                ProductsSearchBox.Text = "";
                ProductsSearchBox.ForeColor = System.Drawing.Color.Black;
            }
        }

        private void ProductsSearchBox_LostFocus(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ProductsSearchBox.Text))
            {
                ProductsSearchBox.Text = "Search Products...";
                ProductsSearchBox.ForeColor = System.Drawing.Color.LightGray;
            }
        }

        /// <summary>
        /// Runs the holder check once the form loads; a true result closes the form before any
        /// editing.
        /// </summary>
        private void EditRecipes_Load(object sender, EventArgs e)
        {
            if (isHeldByUser())
                Close();
        }

        /// <summary>
        /// Runs on every close path, including after a save and the close triggered from Load.
        /// </summary>
        private void EditRecipes_FormClosed(object sender, FormClosedEventArgs e)
        {
            DBServer.RemoveRecipe(mRecipeID, SdlCache.ActiveUserID);
        }
    }
}
