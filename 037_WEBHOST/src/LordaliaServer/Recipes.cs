using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF.Structs;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Recipes (BelraBex's Recipes over SdlRecipeProductsQty and SxTransactionRecipeProducts), and who has a recipe
    /// open for editing (SsOpenRecipes: one holder per recipe).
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
            sequence("SdlRecipeProductsQty", "LinkID");
            SDL.Recipes.SaveRecipe(twin<SDL.Structs.RecipeStruct>(pRecipe));
            SDL.GarletorCache.Reset();
        }

        public void SaveAllRecipes(List<RecipeStruct> pRecipesList)
        {
            sequence("SdlRecipeProductsQty", "LinkID");
            SDL.Recipes.SaveAllRecipes(twin<List<SDL.Structs.RecipeStruct>>(pRecipesList));
            SDL.GarletorCache.Reset();
        }

        /// <summary>The recipe's products and its cost as edited (BelraBex's Recipes.SaveWEBRecipe).</summary>
        public void SaveRecipeNew(int pRecipeID, decimal pTotCost, List<RecipeProductDetails> pRecipeProducts)
        {
            sequence("SdlRecipeProductsQty", "LinkID");
            SDL.Recipes.SaveWEBRecipe(pRecipeID, pTotCost, twin<List<SDL.Structs.RecipeProductDetails>>(pRecipeProducts));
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
        /// Opens the recipe for pActiveUserID: refused while pUserID (another user) holds it, unless pRetryHoldRecipe
        /// takes it over from them.
        /// </summary>
        public bool RecipeExist(int pRecipeID, int pUserID, bool pRetryHoldRecipe, int pActiveUserID)
        {
            if (pUserID > 0 && pUserID != pActiveUserID && !pRetryHoldRecipe) return false;
            exec("DELETE FROM SsOpenRecipes WHERE RecipeID=@p0", pRecipeID);
            exec("INSERT INTO SsOpenRecipes (RecipeID,UserID) VALUES (@p0,@p1)", pRecipeID, pActiveUserID);
            return true;
        }

        /// <summary>The user closed the recipe.</summary>
        public void RemoveRecipe(int pRecipeID, int pActiveUserID)
        {
            exec("DELETE FROM SsOpenRecipes WHERE RecipeID=@p0 AND UserID=@p1", pRecipeID, pActiveUserID);
        }
    }
}
