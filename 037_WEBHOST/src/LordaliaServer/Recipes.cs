using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF.Structs;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Recipes (BelraBex's Recipes over SdlRecipeProductsQty and SxTransactionRecipeProducts; saved as it saves them,
    /// see saveRecipe), and who has a recipe open for editing (SsOpenRecipes: one holder per recipe).
    /// </summary>
    public partial class LordaliaServer
    {
        public RecipeStruct LoadRecipe(int pRecipeID, DateTime pDate)
        {
            return twin<RecipeStruct>(SDL.Recipes.Load(pRecipeID, pDate));
        }

        public List<RecipeStruct> LoadRecipes(bool pActiveOnly, DateTime pDate)
        {
            return twin<List<RecipeStruct>>(SDL.Recipes.LoadAll(pActiveOnly, pDate));
        }

        public void SaveRecipe(RecipeStruct pRecipe)
        {
            saveRecipe(pRecipe.RecipeID, pRecipe.Products);
        }

        /// <summary>Each recipe's products, and its cost as worked out again (BelraBex's Recipes.SaveAllRecipes: one failing leaves the others).</summary>
        public void SaveAllRecipes(List<RecipeStruct> pRecipesList)
        {
            foreach (RecipeStruct recipe in pRecipesList ?? new List<RecipeStruct>())
            {
                try
                {
                    saveRecipe(recipe.RecipeID, recipe.Products);
                    exec("UPDATE SdlProducts SET CostPrice=@p1,CostPriceDate=@p2 WHERE ProductID=@p0", recipe.RecipeID, recipe.CostPrice, recipe.CostPriceDate);
                }
                catch (Exception e) { SBase.Utils.WriteLog(e, SBase.Utils.LogType.Error); }
            }
            SDL.GarletorCache.Reset();
        }

        /// <summary>The recipe's products and its cost as edited (BelraBex's Recipes.SaveWEBRecipe).</summary>
        public void SaveRecipeNew(int pRecipeID, decimal pTotCost, List<RecipeProductDetails> pRecipeProducts)
        {
            saveRecipe(pRecipeID, pRecipeProducts);
            exec("UPDATE SdlProducts SET CostPrice=@p1,CostPriceDate=@p2 WHERE ProductID=@p0", pRecipeID, pTotCost, DateTime.Now);
            SDL.GarletorCache.Reset();
        }

        /// <summary>
        /// The recipe's products from now (as BelraBex's Recipes.SaveRecipe stores them: the earlier set made inactive,
        /// the new one under one AppliedDate, a weight's quantity kept in thousandths, an ingredient's cost date moved
        /// when its cost changed), in one transaction. The rows are numbered before it starts: the SQL Server stand-in
        /// lets one connection write at a time, so Recipes' numbering from a second connection inside its transaction
        /// would wait on it.
        /// </summary>
        private void saveRecipe(int pRecipeID, List<RecipeProductDetails> pProducts)
        {
            pProducts = pProducts ?? new List<RecipeProductDetails>();
            List<int> links = pProducts.Select(p => newID("SdlRecipeProductsQty", "LinkID")).ToList();
            DateTime applied = DateTime.Now;
            using (System.Data.SqlClient.SqlConnection con = open())
            using (System.Data.SqlClient.SqlTransaction tx = con.BeginTransaction())
            {
                System.Data.SqlClient.SqlCommand cmd = command(con, "UPDATE SdlRecipeProductsQty SET IsActive=0 WHERE RecipeID=@p0", new object[] { pRecipeID });
                cmd.Transaction = tx;
                cmd.ExecuteNonQuery();
                for (int i = 0; i < pProducts.Count; i++)
                {
                    RecipeProductDetails p = pProducts[i];
                    cmd = command(con, "INSERT INTO SdlRecipeProductsQty (LinkID,RecipeID,ProductID,Quantity,CostPrice,AppliedDate,IsActive) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,1)",
                        new object[] { links[i], pRecipeID, p.ProductId, p.MeasurementTypeId == 2 ? p.Qty * 1000 : p.Qty, p.CostPrice, applied });
                    cmd.Transaction = tx;
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
            foreach (RecipeProductDetails p in pProducts)
                exec("UPDATE SdlProducts SET CostPriceDate=@p1 WHERE ProductID=@p0 AND ISNULL(CostPrice,0)<>@p2", p.ProductId, DateTime.Now, p.CostPrice);
            SDL.GarletorCache.Reset();
        }

        /// <summary>The recipe is no longer sold: its product goes inactive.</summary>
        public bool RemoveRecipeHeader(int pRecipeID)
        {
            bool removed = SDL.Recipes.DeactivateRecipe(pRecipeID);
            SDL.GarletorCache.Reset();
            return removed;
        }

        public List<RecipeProductDetails> GetAllRecipeProducts(int pRecipeID)
        {
            return twin<List<RecipeProductDetails>>(SDL.Recipes.GetRecipeProducts(pRecipeID, DateTime.Now));
        }

        /// <summary>The quantity of pProdID in recipe pRecipeProductID as stored; -1 when the recipe holds none.</summary>
        public decimal GetRecipeProductQuantity(int pRecipeProductID, int pProdID, DateTime pDate)
        {
            return SDL.Recipes.GetRecipeProductQty(pRecipeProductID, pProdID, pDate);
        }

        /// <summary>The products in recipe pProductID on pDate.</summary>
        public List<int> GetRecipeProducts(int pProductID, DateTime pDate)
        {
            return SDL.Recipes.GetRecipeProductIDs(pProductID, pDate);
        }

        public decimal GetChargedRecipeProductTransactionCostPrice(int pRecipeTransactionID, int pProdID)
        {
            return SDL.Recipes.GetChargedRecipeProductTransactionCostPrice(pRecipeTransactionID, pProdID);
        }

        /// <summary>Whether anyone has a recipe open.</summary>
        public bool CheckActiveRecipes()
        {
            return scalarInt("SELECT COUNT(*) FROM SsOpenRecipes") > 0;
        }

        /// <summary>The user other than pActiveUserID who has the recipe open; -1 when none.</summary>
        public int GetOpenRecipeUserID(int pRecipeID, int pActiveUserID)
        {
            return scalarInt("SELECT TOP 1 UserID FROM SsOpenRecipes WHERE RecipeID=@p0 AND UserID<>@p1", pRecipeID, pActiveUserID);
        }

        /// <summary>
        /// Whether the recipe stays held by pUserID (another user, not taken over by pRetryHoldRecipe), so the editor
        /// closes; otherwise pActiveUserID now holds it (false).
        /// </summary>
        public bool RecipeExist(int pRecipeID, int pUserID, bool pRetryHoldRecipe, int pActiveUserID)
        {
            if (pUserID > 0 && pUserID != pActiveUserID && !pRetryHoldRecipe) return true;
            exec("DELETE FROM SsOpenRecipes WHERE RecipeID=@p0", pRecipeID);
            exec("INSERT INTO SsOpenRecipes (RecipeID,UserID) VALUES (@p0,@p1)", pRecipeID, pActiveUserID);
            return false;
        }

        /// <summary>The user closed the recipe.</summary>
        public void RemoveRecipe(int pRecipeID, int pActiveUserID)
        {
            exec("DELETE FROM SsOpenRecipes WHERE RecipeID=@p0 AND UserID=@p1", pRecipeID, pActiveUserID);
        }
    }
}
