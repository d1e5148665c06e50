/*
 * Builds the list of recipes that can be issued, one entry per recipe and storage area pair
 * reached through terminal category mappings, each carrying its stock ingredients with balances
 * converted to stock units. GetRecipesToIssue calls getRecipeProducts for each pair, which
 * recurses into nested recipes and calls getPortionAvailable for small products. StockIssue then
 * groups already validated lines by RecipeID, hands each group to IssueStock.StockIssue, and
 * writes one activity log entry per recipe that was written. The class keeps no fields, so every
 * call reads products from GarletorCache and balances from BrameviaProducts afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelraBex
{
    /// <summary>
    /// Lists recipes that can be issued per storage area and issues recipe ingredients through
    /// IssueStock.
    /// </summary>
    public class IssueStockRecipe
    {
        #region "Structs"
        /// <summary>
        /// One ingredient of a recipe as offered for issue, already tied to the storage area whose
        /// balance it reports.
        /// </summary>
        public struct ProductDetailsStruct
        {
            public int RecipeID;
            public decimal QuantityInRecipe;
            public BrameviaProduct Product;
            /// <summary>
            /// Held in the master product's stock units: whole packs for pack products, litres or
            /// kilograms for bulk ones.
            /// </summary>
            public decimal ProductBalance;
            public int StorageAreaID;
            public decimal IssueQuantity;
            /// <summary>
            /// Describes the unit of ProductBalance, which for a small product is the master
            /// product's unit rather than its own.
            /// </summary>
            public string MasterMeasurement;
            public string Measurement;
            /// <summary>
            /// Stays 0 for any ingredient that is not a small product.
            /// </summary>
            public decimal PortionsAvailable;
        }

        /// <summary>
        /// One recipe offered for issue in one storage area; the same recipe can appear once for
        /// each area it maps to.
        /// </summary>
        public struct StockIssueRecipeDetails
        {
            public int RecipeID;
            public BrameviaProduct Product;
            public int StorageAreaID;
            public string StorageAreaName;
            /// <summary>
            /// Holds only issuable stock ingredients, with nested recipes already flattened and
            /// every RecipeID set to this recipe.
            /// </summary>
            public List<ProductDetailsStruct> RecipeProducts;
            public int MeasurementTypeID;
            public string Measurement;
            public string CategoryName;
            public string SubCategoryName;
        }
        #endregion

        /// <summary>
        /// Returns a recipe once per storage area reached through a terminal category mapping, and
        /// drops recipes that have no issuable ingredients.
        /// </summary>
        public static List<StockIssueRecipeDetails> GetRecipesToIssue()
        {
            var returnValue = new List<StockIssueRecipeDetails>();
            try
            {
                // Recipes marked as never issued are removed here, so they are neither listed nor
                // available as nested recipes in getRecipeProducts.
                var storedRecipes = Recipes.LoadAll(true, DateTime.Now).Where(R => R.NeverIssued == false).ToList();
                foreach (var recipe in storedRecipes)
                {
                    // Reset for each recipe and overwritten by every matching mapping; it is only
                    // used inside the matching branch.
                    var storageAreaID = -1;
                    // The recipe's product is read from the cache with no null check, and its
                    // categories decide which storage areas list it.
                    var recipeProduct = GarletorCache.GetProduct(recipe.RecipeID);
                    foreach (var terminal in GarletorCache.Terminals)
                    {
                        foreach (var categoryPrinter in terminal.CategoryStoragePrinterList)
                        {
                            // Any of a recipe's five categories can map it to a storage area.
                            if (categoryPrinter.CategoryID == recipeProduct.ProductTypeID ||
                                categoryPrinter.CategoryID == recipeProduct.CategoryID2 ||
                                categoryPrinter.CategoryID == recipeProduct.CategoryID3 ||
                                categoryPrinter.CategoryID == recipeProduct.CategoryID4 ||
                                categoryPrinter.CategoryID == recipeProduct.CategoryID5)
                            {
                                storageAreaID = categoryPrinter.StorageAreaID;
                                // A mapping whose storage area is zero or negative lists nothing.
                                if (recipeProduct.IsRecipe && storageAreaID > 0)
                                {
                                    // Several terminals can share a mapping, so duplicate recipe
                                    // and storage area pairs are skipped.
                                    if (!returnValue.Any(R => R.StorageAreaID == storageAreaID && R.RecipeID == recipeProduct.ProductID))
                                    {
                                        // Ingredients are rebuilt for each pair because every
                                        // balance depends on the storage area.
                                        var issueStockRecipe = new StockIssueRecipeDetails()
                                        {
                                            RecipeID = recipeProduct.ProductID,
                                            Product = recipeProduct,
                                            StorageAreaID = storageAreaID,
                                            StorageAreaName = GarletorCache.GetStorageAreaName(storageAreaID),
                                            RecipeProducts = getRecipeProducts(storedRecipes, recipe, storageAreaID),
                                            MeasurementTypeID = recipeProduct.MeasurementTypeID,
                                            Measurement = GarletorCache.GetProductMeasurementString(recipeProduct),
                                            CategoryName = GarletorCache.GetProductTypeNameFromProductTypeID(recipeProduct.ProductTypeID),
                                            SubCategoryName = GarletorCache.GetSubCategoryName(recipeProduct.SubCategoryID)
                                        };
                                        // For example, a recipe whose ingredients are all inactive
                                        // or never issued is left out entirely.
                                        if (issueStockRecipe.RecipeProducts.Count > 0)
                                            returnValue.Add(issueStockRecipe);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Recipes for Stock Take Issue", ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Flattens nested recipes into their stock ingredients, and tags every ingredient with the
        /// top-level recipe ID.
        /// </summary>
        static List<ProductDetailsStruct> getRecipeProducts(List<Structs.RecipeStruct> pRecipes, Structs.RecipeStruct pRecipe, int pStorageAreaID)
        {
            var recipeProducts = new List<ProductDetailsStruct>();
            // Also covers a nested recipe that was not found or is never issued, since
            // FirstOrDefault then gives a default struct whose RecipeID is 0.
            if (pRecipe.RecipeID <= 0 || pRecipe.Products == null) return new List<ProductDetailsStruct>();

            foreach (var recipeItem in pRecipe.Products)
            {
                // Read from the cache without a null check, so an ingredient missing from the
                // cache throws and fails the whole listing.
                var product = GarletorCache.GetProduct(recipeItem.ProductId);
                BrameviaProduct smallerUnitsProduct = null;

                if (product.IsActive)
                {
                    // A small product is included only when it has a master product to take its
                    // balance from.
                    if (!product.IsSmallProduct || (product.MasterProductID > 0))
                    {
                        if (product.IsRecipe) //this is a recipe within the recipe, so get the children of that recipe
                        {
                            // Searches the same list that GetRecipesToIssue loaded, so nested
                            // recipes resolve against the recipes read for that call.
                            var recipe = pRecipes.Where(R => R.NeverIssued == false).FirstOrDefault(R => R.RecipeID == product.ProductID);
                            var children = getRecipeProducts(pRecipes, recipe, pStorageAreaID);
                            for (int i = 0; i < children.Count; i++)
                            {
                                // ProductDetailsStruct is a value type, so the changed copy must
                                // be written back into the list or the new RecipeID is lost.
                                var item = children[i];
                                item.RecipeID = pRecipe.RecipeID;
                                children[i] = item;
                            }
                            recipeProducts.AddRange(children);
                        }
                        else if (product.IsStockItem || product.IsSmallProduct)
                        {
                            // The smaller-units product is looked up only to decide, below,
                            // whether the ingredient may still be issued.
                            if (product.SmallUnitsProductID > 0)
                                smallerUnitsProduct = GarletorCache.GetProduct(product.SmallUnitsProductID);

                            //if it is not 'Not Issue' or the smaller unit is not 'NotIssued'
                            if (!product.NeverIssued || ((smallerUnitsProduct != null) && !smallerUnitsProduct.NeverIssued))
                            {
                                decimal productBalance = 0;
                                //if its a fraction product, we need to get the main product.
                                BrameviaProduct masterProduct = null;
                                // A small product has no balance of its own, so stock is read
                                // through its master product; any other product is its own master.
                                if (product.IsSmallProduct)
                                    masterProduct = GarletorCache.GetProduct(product.MasterProductID);
                                else masterProduct = GarletorCache.GetProduct(product.ProductID);

                                // Balance is read from the master product, because smaller units
                                // share stock with it.
                                productBalance = BrameviaProducts.GetCurrentBalanceInStorageArea(masterProduct.ProductID, pStorageAreaID);
                                // For example, a bulk balance of 2500 ml becomes 2.5 litres, while
                                // a non-bulk 2250 ml balance with a 750 ml pack becomes 3 packs.
                                if (masterProduct.IsBulkProduct)
                                {
                                    if (masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                                        productBalance = productBalance / 1000;
                                    else if (masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                                        productBalance = productBalance / 1000000;
                                }
                                else
                                {
                                    if ((masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre) ||
                                        (masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram))
                                        productBalance = productBalance / ((masterProduct.SalesQuantity > 0) ? masterProduct.SalesQuantity : 1);
                                }

                                // The recipe amount is stored as given, with no unit conversion,
                                // unlike the balance.
                                var quantityInRecipe = recipeItem.Units;

                                // Portions are worked out from the master balance already
                                // converted above, so getPortionAvailable expects stock units, not
                                // raw ml or grams.
                                var productDetail = new ProductDetailsStruct
                                {
                                    RecipeID = pRecipe.RecipeID,
                                    QuantityInRecipe = quantityInRecipe,
                                    Product = product,
                                    ProductBalance = productBalance,
                                    StorageAreaID = pStorageAreaID,
                                    MasterMeasurement = product.IsSmallProduct ? GarletorCache.GetProductMeasurementString(product.MasterProductID) : GarletorCache.GetProductMeasurementString(product),
                                    Measurement = GarletorCache.GetProductMeasurementString(product),
                                    PortionsAvailable = product.IsSmallProduct ? getPortionAvailable(product, productBalance) : 0
                                };

                                recipeProducts.Add(productDetail);
                            }
                        }
                    }
                }
            }
            return recipeProducts;
        }

        /// <summary>
        /// Converts the master balance into portions of the small product; for example 1.5 litres
        /// in bulk with a 250 ml portion gives 6.
        /// </summary>
        static decimal getPortionAvailable(BrameviaProduct pProduct, decimal pProductBalance)
        {
            var returnValue = 0M;
            // Any product that is not a small product returns 0.
            if (pProduct.IsSmallProduct)
            {
                // The master product decides how the stock-unit balance is turned back into the
                // small product's units.
                var masterProduct = GarletorCache.GetProduct(pProduct.MasterProductID);
                if (masterProduct.IsBulkProduct)
                {
                    // Bulk balances are held in litres or kilograms, so they are scaled back to ml
                    // or grams before dividing by the portion size.
                    if (masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Milliletre)
                        returnValue = (pProductBalance * 1000) / ((pProduct.SalesQuantity > 0) ? pProduct.SalesQuantity : 1);
                    else if (masterProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Gram)
                        returnValue = (pProductBalance * 1000000) / ((pProduct.SalesQuantity > 0) ? pProduct.SalesQuantity : 1);
                }
                else
                {
                    // For example, 3 bottles of a 750 ml master with a 150 ml portion give (3 ×
                    // 750) / 150 = 15 portions.
                    returnValue = (pProductBalance * masterProduct.SalesQuantity) / ((pProduct.SalesQuantity > 0) ? pProduct.SalesQuantity : 1);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Every line must belong to a recipe, otherwise nothing is issued and false is returned.
        /// </summary>
        public static bool StockIssue(int pUserID, IssueStock.StockIssueListData pIssueStockDetails, int pActiveUserID, string pReason)
        {
            var stockDetails = pIssueStockDetails.Stock;
            // Lines are grouped by recipe so that each recipe is written and logged on its own.
            var recipeIDs = stockDetails.Select(c => c.RecipeID).Distinct().ToList();
            // Checked before anything is written, so a single line without a recipe stops the
            // whole issue.
            if (recipeIDs.Any(R => R <= 0)) return false;
            foreach (var recipeID in recipeIDs)
            {
                var recipeName = BrameviaProducts.GetProductName(recipeID);
                // Only in-stock lines are issued; the no-stock lines are used for the log text
                // alone.
                var stockToIssueProds = stockDetails.Where(P => P.RecipeID == recipeID).ToList();
                //Do Stock Issue
                if (IssueStock.StockIssue(pUserID, stockToIssueProds, pActiveUserID, pReason))
                {
                    // The full no-stock list is attached to the log entry of each recipe issued.
                    CreateIssueStockActivityLog(pUserID, pActiveUserID, recipeName, pReason, pIssueStockDetails.NoStock);
                }
            }
            // Returns true even when an individual recipe issue fails to write.
            return true;
        }

        /// <summary>
        /// Writes one Stock activity entry naming the recipe, the receiving user and the reason,
        /// then lists excluded products, and always returns true.
        /// </summary>
        public static bool CreateIssueStockActivityLog(int pUserID, int pActiveUserID, string pRecipeName, string pReason, List<Structs.IssueStockStruct> pNoStockToIssueProds)
        {
            // The receiving user's name is used, while the entry itself is recorded against
            // pActiveUserID.
            var userName = GarletorCache.GetUserFirstLastName(pUserID);

            var stringBuilder = new StringBuilder("User issued the following recipe, '" + pRecipeName + "' to " + userName + ", Reason: '" + pReason + "'");
            if ((pNoStockToIssueProds != null) && pNoStockToIssueProds.Count > 0)
            {
                stringBuilder.AppendLine()
                    .Append("The following products were excluded from the issue due to insufficient stock:")
                    .AppendLine();

                // For example, excluded products A, B, A produce "AB, A", because any line sharing
                // the last line's product ID gets no comma.
                foreach (var issueItem in pNoStockToIssueProds)
                {
                    stringBuilder.Append(BrameviaProducts.GetProductName(issueItem.ProductID));
                    if (pNoStockToIssueProds[pNoStockToIssueProds.Count - 1].ProductID != issueItem.ProductID)
                    {
                        stringBuilder.Append(", ");
                    }
                }
            }
            // The entry is not linked to a specific record, which is why -1 is passed in that
            // position.
            GarletorActivityLog.AddActivity(stringBuilder.ToString(), Enums.ActivityCategory.Stock, -1, pActiveUserID);
            return true;
        }
    }
}
