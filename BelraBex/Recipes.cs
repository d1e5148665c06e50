/*
 * Recipes are cached products flagged IsRecipe, and their ingredient lines live in
 * SdlRecipeProductsQty as dated sets. Each save deactivates a recipe's old rows and inserts a new
 * set stamped with the current time. Readers pick the set whose AppliedDate is the latest active
 * one at or before a given date, using getAppliedDateString together with an @Date parameter that
 * every such query must bind. Costing reads today's selling price from the SdMonthRates row for
 * the venue's default rate name and a tax percentage for the product type, and
 * UpdateRecipesRateTable writes prices back to the product and to six months of rate rows. On
 * sale, each ingredient's cost and selling price is recorded per transaction in
 * SxTransactionRecipeProducts, and those rows can be copied to a replacement transaction.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using BaseClass = SBase.Utils;
using DatabaseH = DatabaseHandlers.DatabaseHandler;
using DatabaseI = DatabaseHandlers.DatabaseInterface.IDatabase;
using static SBase.Utils;

namespace BelraBex
{
    /// <summary>
    /// Holds no state of its own, so every member either reads SdlCache.Products or opens and
    /// disposes its own database handler per call.
    /// </summary>
    public class Recipes
    {
        /// <summary>
        /// Scans the cached product list linearly and returns true only for a product with this ID
        /// that is flagged IsRecipe, so an unknown ID yields false rather than an error.
        /// </summary>
        public static bool IsProductRecipe(int pProductID)
        {
            foreach (BrameviaProduct mProduct in SdlCache.Products)
            {
                if (mProduct.ProductID == pProductID && mProduct.IsRecipe)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Produces header-only records sorted by name, one per recipe, without ingredient lines;
        /// pForDate is handed on to getWebRecipeStruct, which does not read it, so the result does
        /// not depend on the date.
        /// </summary>
        public static List<Structs.WebRecipeStruct> LoadAllWebRecipes(bool pOnlyActive, DateTime pForDate)
        {
            List<Structs.WebRecipeStruct> mRecipeData = new List<Structs.WebRecipeStruct>();
            // When pOnlyActive is false the conditional collapses to true, so inactive recipes are
            // included; IsRecipe is required either way.
            List<BrameviaProduct> mProducts =
                (from mProduct in SdlCache.Products where (pOnlyActive ? mProduct.IsActive : true) && mProduct.IsRecipe orderby mProduct.Name select mProduct).ToList();
            foreach (BrameviaProduct mRecipe in mProducts)
            {
                Structs.WebRecipeStruct mProduct = getWebRecipeStruct(mRecipe, pForDate);
                mRecipeData.Add(mProduct);
            }
            return mRecipeData;
        }

        /// <summary>
        /// Same filter and ordering as LoadAllWebRecipes but returns only product IDs and also
        /// drops recipes marked NeverIssued; pForDate is not used, and the empty list created first
        /// is simply replaced by the query result.
        /// </summary>
        public static List<int> LoadAllRecipeIDs(bool pOnlyActive, DateTime pForDate)
        {
            List<int> mRecipeIDs = new List<int>();
            mRecipeIDs = (from mProduct in SdlCache.Products where (pOnlyActive ? mProduct.IsActive : true) && mProduct.IsRecipe && !mProduct.NeverIssued orderby mProduct.Name select mProduct.ProductID).ToList();
            return mRecipeIDs;
        }

        /// <summary>
        /// Unlike LoadAllWebRecipes, each recipe also gets its ingredient lines as of pForDate,
        /// which costs one database query per recipe through GetRecipeProducts.
        /// </summary>
        public static List<Structs.RecipeStruct> LoadAll(bool pOnlyActive, DateTime pForDate)
        {
            List<Structs.RecipeStruct> mRecipeData = new List<Structs.RecipeStruct>();
            List<BrameviaProduct> mProducts =
                (from mProduct in SdlCache.Products where (pOnlyActive ? mProduct.IsActive : true) && mProduct.IsRecipe orderby mProduct.Name select mProduct).ToList();
            foreach (BrameviaProduct mRecipe in mProducts)
            {
                Structs.RecipeStruct mProduct = getRecipeStruct(mRecipe, pForDate);
                mRecipeData.Add(mProduct);
            }
            return mRecipeData;
        }

        /// <summary>
        /// Only an active recipe is found; for an inactive, non-recipe or unknown ID the freshly
        /// constructed RecipeStruct is returned with nothing copied into it, and no exception is
        /// raised.
        /// </summary>
        public static Structs.RecipeStruct Load(int pRecipeID, DateTime pForDate)
        {
            Structs.RecipeStruct mRecipeData = new Structs.RecipeStruct();
            BrameviaProduct mRecipe = SdlCache.Products.FirstOrDefault(a => a.IsActive && a.IsRecipe && a.ProductID == pRecipeID);
            if (mRecipe != null)
                mRecipeData = getRecipeStruct(mRecipe, pForDate);
            return mRecipeData;
        }

        /// <summary>
        /// Copies header fields only; pForDate is accepted for symmetry with getRecipeStruct and is
        /// not read.
        /// </summary>
        private static Structs.WebRecipeStruct getWebRecipeStruct(BrameviaProduct pRecipe, DateTime pForDate)
        {
            Structs.WebRecipeStruct mRecipeData = new Structs.WebRecipeStruct();
            mRecipeData.RecipeID = pRecipe.ProductID;
            mRecipeData.Name = pRecipe.Name;
            mRecipeData.ProductTypeID = pRecipe.ProductTypeID;
            mRecipeData.CostPrice = pRecipe.CostPrice;
            // Values earlier than the smallest SQL Server datetime are raised to that minimum so
            // the date can later be written back to a datetime column; DateTime.MinValue, for
            // example, becomes SqlDateTime.MinValue.
            mRecipeData.CostPriceDate = pRecipe.CostPriceDate >= SqlDateTime.MinValue.Value ? pRecipe.CostPriceDate : SqlDateTime.MinValue.Value;
            mRecipeData.NeverIssued = pRecipe.NeverIssued;
            mRecipeData.NeverSold = pRecipe.NeverSold;
            mRecipeData.CanBeSoldAsDouble = pRecipe.CanBeSoldAsDouble;
            return mRecipeData;
        }

        /// <summary>
        /// Same header copy as getWebRecipeStruct plus the ingredient lines, loaded for pForDate
        /// through GetRecipeProducts.
        /// </summary>
        private static Structs.RecipeStruct getRecipeStruct(BrameviaProduct pRecipe, DateTime pForDate)
        {
            Structs.RecipeStruct mRecipeData = new Structs.RecipeStruct();
            mRecipeData.RecipeID = pRecipe.ProductID;
            mRecipeData.Name = pRecipe.Name;
            mRecipeData.ProductTypeID = pRecipe.ProductTypeID;
            // Any database failure here surfaces as the wrapped exception from GetRecipeProducts
            // and aborts LoadAll or Load.
            mRecipeData.Products = GetRecipeProducts(pRecipe.ProductID, pForDate);
            mRecipeData.CostPrice = pRecipe.CostPrice;
            mRecipeData.CostPriceDate = pRecipe.CostPriceDate >= SqlDateTime.MinValue.Value ? pRecipe.CostPriceDate : SqlDateTime.MinValue.Value;
            mRecipeData.NeverIssued = pRecipe.NeverIssued;
            mRecipeData.NeverSold = pRecipe.NeverSold;
            mRecipeData.CanBeSoldAsDouble = pRecipe.CanBeSoldAsDouble;
            return mRecipeData;
        }

        /// <summary>
        /// A non-empty pRecipeIDs overrides pRecipeID and fetches the lines of all listed recipes
        /// in one query, each row carrying its RecipeId; DateTime.MinValue for pForDate means now.
        /// Rows come back with quantities converted for display and with Units derived for costing.
        /// </summary>
        public static List<Structs.RecipeProductDetails> GetRecipeProducts(int pRecipeID, DateTime pForDate, List<int> pRecipeIDs = null)
        {
            if (pForDate == DateTime.MinValue)
                pForDate = DateTime.Now;

            List<Structs.RecipeProductDetails> pResult = new List<Structs.RecipeProductDetails>();
            // Column positions are read by index below: 0 ProductID, 1 Quantity, 2 the line's own
            // CostPrice, 3 the product's CostPriceDate, 4 MeasurementTypeId, 5 IsBulkProduct, 6
            // SalesQuantity, 7 ProductTypeID, 8 IsRecipe, 9 RecipeID, 10 Name; reordering the
            // select list breaks every reader call.
            string mSql = "SELECT R.ProductID,R.Quantity,R.CostPrice,P.CostPriceDate,P.MeasurementTypeId,P.IsBulkProduct,P.SalesQuantity,P.ProductTypeID," +
                "(SELECT PP.IsRecipe FROM SdlProducts PP WHERE PP.ProductID=P.ProductID),R.RecipeID,P.Name FROM SdlRecipeProductsQty R " +
                " INNER JOIN SdlProducts P ON R.ProductId=P.ProductID";

            if(pRecipeIDs != null && pRecipeIDs.Count > 0)
            {
                // Builds a comma-separated ID list without a trailing comma, e.g. [5, 8, 12] gives
                // "5,8,12", because only elements before the last get a comma appended.
                string mIDs = "";
                for(int i=0; i < pRecipeIDs.Count; i++)
                {
                    if (i < pRecipeIDs.Count - 1)
                        mIDs += pRecipeIDs[i].ToString() + ",";
                    else
                        mIDs +=  pRecipeIDs[i].ToString();
                }
                mSql += " WHERE R.RecipeID IN(" + mIDs.ToString() + ")";
            }
            else
                mSql += " WHERE R.RecipeID=" + pRecipeID.ToString();
            
            // The applied-date subquery is resolved per recipe row when a list of recipe IDs was
            // passed, and for pRecipeID otherwise. It reads @Date, so that parameter must be added before
            // execution.
            mSql += " AND R.AppliedDate=" + getAppliedDateString("R", (pRecipeIDs != null && pRecipeIDs.Count > 0) ? -1 : pRecipeID) + " AND R.IsActive=" + DatabaseH.SQLBoolean(true);

                // Any failure, including SQL errors and conversion errors while reading, is
                // rethrown wrapped with the original as inner exception, so callers never receive
                // a partial list.
                try
                {
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler()) 
                {
                    mDb.CreateCommand(mSql);
                    mDb.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mReader = mDb.ExecuteReader()) 
                    {
                        while (mReader.Read()) 
                        {
                            // mUnits starts equal to the stored quantity, so measurement types
                            // other than 1 and 2 keep Units equal to Qty with no conversion.
                            decimal mQty = mDb.SQLGetDecimal(mReader, 1);
                            decimal mUnits = mQty;
                            int mMeasureId = mDb.SQLGetId(mReader, 4);
                            bool mIsBulkProduct = mDb.SQLGetBoolean(mReader, 5);
                            decimal mSalesQuantity = mDb.SQLGetDecimal(mReader, 6);
                            if (mMeasureId == 1 || mMeasureId == 2) //Litres, Metric Kilogram
                            {
                                // units in the recipe sheet are kgs, so device by 1000
                                if (mMeasureId == 2)
                                    mQty = mQty / 1000;

                                // For type 1 the stored quantity is not divided first, so a bulk
                                // line stored as 750 gives Units 0.75.
                                if (mIsBulkProduct)
                                {
                                    // if the product is bulk, e.g. 1000 ml wine bottle, then devide to get 1 bottle,
                                    mUnits = mQty / 1000;
                                }
                                else
                                {
                                    // not bulk, device the qty with the standard sales qty, if any, if not one, e.g. 3 cl of nativa = 30 nativa, 30/30 = 1 unit
                                    decimal mSQty = (mMeasureId == 2 ? mSalesQuantity / 1000 : mSalesQuantity);
                                    // Worked case for type 1: stored 30 with SalesQuantity 30
                                    // gives 30 / 30 = 1 unit. For type 2, stored 500 becomes Qty
                                    // 0.5 and SalesQuantity 250 becomes 0.25, giving 2 units. A
                                    // zero or negative sales quantity divides by 1.
                                    mUnits = mQty / (mSQty <= 0 ? 1 : mSQty);
                                }
                                // Only Units is forced positive; Qty keeps its sign from the
                                // stored value.
                                if (mUnits < 0)
                                    mUnits *= -1;
                            }

                            // Builds the display text from the quantity after the type 2 division
                            // above; for type 1, 250 gives "250 ml" and 1500 gives "1.5 litre",
                            // while other types get only a trailing space after the number.
                            string mMeasurement = "";
                            decimal mMVal = mQty;
                            if (mMeasureId == 1)
                            {
                                if (mMVal < 1000)
                                    mMeasurement = "ml";
                                else if (mMVal >= 1000)
                                {
                                    mMVal = mMVal / 1000;
                                    mMeasurement = "litre";
                                }
                            }
                            else if (mMeasureId == 2)
                            {
                                if (mMVal < 1000)
                                    mMeasurement = "g";
                                else if (mMVal >= 1000)
                                {
                                    mMVal = mMVal / 1000;
                                    mMeasurement = "kg";
                                }
                            }
                            // Qty here is the converted value, so for type 2 it is the stored
                            // figure divided by 1000; SaveRecipe and SaveWEBRecipe multiply type 2
                            // quantities by 1000 on write, and the two steps must stay paired for
                            // a load and save round trip to keep stored values unchanged.
                            Structs.RecipeProductDetails mProduct = new Structs.RecipeProductDetails
                            {
                                ProductId = mDb.SQLGetId(mReader, 0),
                                Qty = mQty,
                                CostPrice = mDb.SQLGetDecimal(mReader, 2),
                                CostPriceDate = mDb.SQLGetDateTime(mReader, 3),
                                Units = mUnits,
                                MeasurementTypeId = mMeasureId,
                                ProductTypeId = mDb.SQLGetId(mReader, 7),
                                IsRecipe = mDb.SQLGetBoolean(mReader, 8),
                                RecipeId = mDb.SQLGetId(mReader, 9),
                                ProductName = mDb.SQLGetString(mReader, 10),
                                Measurement = mMVal.ToString("0.##") + " " + mMeasurement
                            };
                            // Lines are appended in reader order; the query has no ORDER BY, so
                            // callers should not rely on any line order.
                            pResult.Add(mProduct);
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not get recipe products", ex); }
            return pResult;
        }

        /// <summary>
        /// Returns false only for a non-positive ID. The first cached product with this ID is
        /// marked inactive and saved whether or not it is flagged as a recipe, and true is returned
        /// even when no product matched. Ingredient rows in SdlRecipeProductsQty are left
        /// untouched.
        /// </summary>
        public static bool DeactivateRecipe(int pRecipeID)
        {
            if (pRecipeID <= 0) return false;
            try
            {
                foreach (BrameviaProduct mProduct in SdlCache.Products)
                {
                    if (mProduct.ProductID == pRecipeID)
                    {
                        mProduct.IsActive = false;
                        mProduct.Save();
                        break;
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not delete the recipe", ex); }
            return true;
        }

        /// <summary>
        /// Returns the raw stored quantity of one ingredient in the applied set as of pForDate,
        /// with no unit conversion, or -1 when no row matches; with several matching rows only the
        /// first read is used.
        /// </summary>
        public static decimal GetRecipeProductQty(int pRecipeID, int pProductID, DateTime pForDate)
        {
            if (pForDate == DateTime.MinValue)
                pForDate = DateTime.Now;

            decimal mRes = -1;
            string mSql = "SELECT Quantity FROM SdlRecipeProductsQty WHERE RecipeID=" + BaseClass.SQLSetIdStr(pRecipeID) + " AND ProductID=" + BaseClass.SQLSetIdStr(pProductID) +
                " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try
            {
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    mDb.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        if (mReader.HasRows)
                        {
                            mReader.Read();
                            // A NULL Quantity makes Convert.ToDecimal throw, which is rethrown
                            // wrapped by the catch below.
                            mRes = Convert.ToDecimal(mReader[0]);
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not get Recipes Product Quantities", ex); }
            return mRes;
        }

        /// <summary>
        /// A lighter reader than GetRecipeProducts: it returns the stored quantity unconverted, so
        /// type 2 quantities are not divided by 1000, and it fills only product ID, cost, quantity
        /// and measurement type. The NOLOCK hints let it read rows that other transactions have not
        /// yet committed.
        /// </summary>
        public static List<Structs.RecipeProductDetails> GetRecipeProductsDetails(int pRecipeID, DateTime pForDate)
        {
            if (pForDate == DateTime.MinValue)
                pForDate = DateTime.Now;

            List<Structs.RecipeProductDetails> mRecipes = new List<Structs.RecipeProductDetails>();
            // This first instance is never added; each row gets a new object below, so the list
            // holds distinct entries.
            Structs.RecipeProductDetails mRecipeProductDetails = new Structs.RecipeProductDetails();
            string mSql = "SELECT ProductId,CostPrice,Quantity,(SELECT MeasurementTypeId FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductId=SdlRecipeProductsQty.ProductId) " +
                "FROM SdlRecipeProductsQty WITH (NOLOCK) WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipeID) + " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try
            {
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    mDb.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            mRecipeProductDetails = new Structs.RecipeProductDetails
                            {
                                ProductId = mDb.SQLGetId(mReader, 0),
                                CostPrice = mDb.SQLGetDecimal(mReader, 1),
                                Qty = mDb.SQLGetDecimal(mReader, 2),
                                MeasurementTypeId = mDb.SQLGetId(mReader, 3)
                            };
                            mRecipes.Add(mRecipeProductDetails);
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not get Recipes Products", ex); }
            return mRecipes;
        }

        /// <summary>
        /// Returns the ingredient product IDs of the recipe's applied set as of pForDate, or an
        /// empty list when no set qualifies; SaveRecipeSalesData relies on this to decide whether
        /// there is anything to record.
        /// </summary>
        public static List<int> GetRecipeProductIDs(int pRecipeID, DateTime pForDate)
        {
            if (pForDate == DateTime.MinValue)
                pForDate = DateTime.Now;

            string mSql;
            List<int> mRecipeProductsID = new List<int>();
            mSql = "SELECT ProductID FROM SdlRecipeProductsQty WHERE RecipeID=" + SBase.Utils.SQLSetIdStr(pRecipeID) + " AND IsActive=" + DatabaseH.SQLBoolean(true) +
                " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty", pRecipeID);
            try
            {
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    mDb.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        while (mReader.Read())
                            mRecipeProductsID.Add(mDb.SQLGetId(mReader, 0));
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not get Recipes Products", ex); }
            return mRecipeProductsID;
        }

        /// <summary>
        /// Sets only CostPrice on the first cached product with this ID, without touching
        /// CostPriceDate; an ID that is not cached is silently ignored, and only a failure inside
        /// Save raises the wrapped exception.
        /// </summary>
        public static void UpdateRecipeCost(int pRecipeID, decimal pCost)
        {
            try
            {
                foreach (BrameviaProduct mProduct in SdlCache.Products)
                {
                    if (mProduct.ProductID == pRecipeID)
                    {
                        mProduct.CostPrice = pCost;
                        mProduct.Save();
                        break;
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error updating price for recipe #" + pRecipeID.ToString(), ex); }
        }

        /// <summary>
        /// Each recipe is written in its own transaction by SaveRecipe, and a recipe whose save
        /// fails is skipped. Any exception inside the per-recipe block is swallowed, so the method
        /// returns true however many recipes failed. Only an exception outside that block, such as
        /// a null list, reaches the outer catch.
        /// </summary>
        public static bool SaveAllRecipes(List<Structs.RecipeStruct> pRecipes)
        {
            try
            {
                foreach (Structs.RecipeStruct mRecipe in pRecipes)
                {
                    try {
                        if (!SaveRecipe(mRecipe))
                            continue;

                        // Runs only after SaveRecipe returned true; a null product from the cache
                        // would throw here, and the inner catch would swallow it.
                        BrameviaProduct mProduct = SdlCache.GetProduct(mRecipe.RecipeID);
                        mProduct.CostPrice = mRecipe.CostPrice;
                        mProduct.CostPriceDate = mRecipe.CostPriceDate;
                        mProduct.Save();
                    }
                    catch { }
                }
            }
            catch (Exception ex) { throw new Exception("Error saving recipes", ex); }
            return true;
        }

        /// <summary>
        /// For each recipe this runs two queries: one finds today's selling price in the default
        /// rate name's month rates, and one finds the product type's tax percentage. It then
        /// derives markup, excluding-tax price and GP percentage. Cost comes from the recipe
        /// struct, not from its ingredient lines.
        /// </summary>
        public static List<Structs.RecipeCostingsStruct> GetRecipeCostingsData(List<Structs.RecipeStruct> pRecipes)
        {
            List<Structs.RecipeCostingsStruct> pResult = new List<Structs.RecipeCostingsStruct>();
            // These three variables are declared outside the loop but are reassigned for each
            // recipe before use, so no value carries from one recipe to the next.
            decimal mSellingPriceExcl = 0;
            string mTaxVal = "0";
            int mProductTypeID = 0;
            try
            {
                foreach (Structs.RecipeStruct mRecipe in pRecipes)
                {
                    decimal mCostPrice = mRecipe.CostPrice;

                    decimal mSellingPrice = 0;

                    int mRateType = 0;
                    string[] mUnitArray = null;
                    bool mTaxable = false;

                    // Month and year come from the current clock, not from any argument. TOP 1
                    // without ORDER BY takes whichever matching row the server returns first.
                    string mSql = "SELECT TOP 1  sdm.RateType, sdm.Adultpp, sdm.Unit, sdp.IsTaxable FROM SdMonthRates sdm " +
                        " LEFT JOIN SdlProducts sdp ON sdm.ProductID = sdp.ProductID " +
                        " WHERE sdm.ProductID=" + mRecipe.RecipeID + " AND sdm.MonthVal=" + DateTime.Now.Month.ToString() +
                        " AND sdm.YearVal=" + DateTime.Now.Year.ToString() + " AND sdm.RateNameID=" + SdlCache.ActiveVenue.DefaultRateNameID.ToString() +
                        " AND sdm.IsActive=" + DatabaseH.SQLBoolean(true);

                    using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                    {
                        mDb.CreateCommand(mSql);
                        using (DbDataReader mReader = mDb.ExecuteReader())
                        {
                            while (mReader.Read())
                            {
                                // RateType is read as a byte. Value 1 takes the price list from
                                // Adultpp and value 0 from Unit; any other value leaves mUnitArray
                                // null, so the selling price stays 0.
                                mRateType = mReader.GetByte(0);
                                if (mRateType == 1)
                                    mUnitArray = mDb.SQLGetString(mReader, 1).Split(Convert.ToChar(","));
                                else if (mRateType == 0)
                                    mUnitArray = mDb.SQLGetString(mReader, 2).Split(Convert.ToChar(","));
                                mTaxable = mDb.SQLGetBoolean(mReader, 3);
                                // The column holds one comma-separated price per day, indexed by
                                // day of month minus one; on the 3rd with "10,10,12,..." the price
                                // is 12. A list shorter than today's day throws, and the outer
                                // catch then fails the whole call.
                                if (mUnitArray != null)
                                    mSellingPrice = Convert.ToDecimal(mUnitArray[DateTime.Now.Day - 1]);
                            }
                        }
                    }


                    Structs.RecipeCostingsStruct mRecipeCostingsStruct = new Structs.RecipeCostingsStruct();
                    mRecipeCostingsStruct.RecipeID = mRecipe.RecipeID;
                    mRecipeCostingsStruct.RecipeName = mRecipe.Name;
                    // Rounds to two decimals by formatting and parsing back, e.g. 12.346 becomes
                    // 12.35; both steps use the current culture, so the separator matches.
                    mRecipeCostingsStruct.CostPrice = Convert.ToDecimal(mCostPrice.ToString("0.00"));
                    mRecipeCostingsStruct.ProductTypeID = mRecipe.ProductTypeID;
                    mRecipeCostingsStruct.SellingPrice = Convert.ToDecimal(mSellingPrice.ToString("0.00"));
                    mRecipeCostingsStruct.IsTaxable = mTaxable;
                    // Markup on cost rather than margin on price: selling 15 against cost 10 gives
                    // (15 / 10 - 1) * 100 = 50.00. It is 0 unless both prices are positive.
                    if (mSellingPrice > 0 && mCostPrice > 0)
                        mRecipeCostingsStruct.ProfitMarginPercent = Convert.ToDecimal(((mSellingPrice / mCostPrice - 1) * 100).ToString("0.00"));
                    else
                        mRecipeCostingsStruct.ProfitMarginPercent = 0;
                    mSellingPrice = 0;
                    // Both branches yield the same value, so mSellingPrice now holds the
                    // two-decimal rounded price used for the tax calculation below.
                    mSellingPrice = (mRecipeCostingsStruct.SellingPrice != 0) ? mRecipeCostingsStruct.SellingPrice : 0;

                    mTaxVal = "0";
                    mProductTypeID = mRecipeCostingsStruct.ProductTypeID;
                    // A product type linked to several taxes returns several rows; the loop keeps
                    // only the last percentage read, not a sum, and with no rows mTaxVal stays
                    // "0".
                    string mTaxSql = "SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID " +
                        "WHERE sxt.ProductTypeID = " + mProductTypeID.ToString();
                    using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                    {
                        mDb.CreateCommand(mTaxSql);
                        using (DbDataReader mReader = mDb.ExecuteReader())
                        {
                            while (mReader.Read())
                            {
                                // The percentage is carried as a string and converted back with
                                // Convert.ToDecimal below, both using the current culture.
                                mTaxVal = SBase.Utils.SQLGetDouble(mReader[0]).ToString().Length > 0 ? SBase.Utils.SQLGetDouble(mReader[0]).ToString() : "0";
                            }
                        }
                    }

                    // The last argument is passed as true; the result's mPriceExcl and
                    // mGpPercentage are the only fields used.
                    SdlCache.CalculationType mData = SdlCache.CalculateAmountsFromPriceIncl(mSellingPrice, mCostPrice, Convert.ToDecimal(mTaxVal), true);
                    // The non-short-circuit & evaluates both operands, which gives the same result
                    // here because both are plain bools. A non-taxable recipe reports an
                    // excluding-tax price of 0, not its selling price.
                    if (mSellingPrice > 0 & mTaxable)
                        mSellingPriceExcl = Convert.ToDecimal(mData.mPriceExcl.ToString("0.00"));
                    else
                        mSellingPriceExcl = 0;
                    mRecipeCostingsStruct.SellingPriceExcl = Convert.ToDecimal(mSellingPriceExcl.ToString("0.00"));
                    // Profit stores the GP percentage from the calculation, rounded to two
                    // decimals, and is 0 whenever cost or selling price is 0;
                    // UpdateRecipesRateTable skips entries whose Profit is 0.
                    mRecipeCostingsStruct.Profit = Convert.ToDecimal(((mCostPrice == 0 || mSellingPrice == 0) ? 0 : mData.mGpPercentage).ToString("0.00"));
                    mRecipeCostingsStruct.Recipe = mRecipe;
                    pResult.Add(mRecipeCostingsStruct);
                }
            }
            catch (Exception ex) 
            {
                // The error is logged before the wrapped rethrow, and no partial list is returned,
                // so one failing recipe fails the whole batch.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
                throw new Exception("Error getting recipe costings", ex); 
            }
            return pResult;
        }

        private static decimal calculateTotalPrice(Structs.RecipeStruct pRecipe)
        {
            decimal mResult = 0;
            if (pRecipe.Products.Count > 0)
            {
                foreach (Structs.RecipeProductDetails mDetails in pRecipe.Products)
                {
                    mResult = mResult + Convert.ToDecimal((mDetails.CostPrice * mDetails.Units).ToString("0.00"));
                }
            }
            return Convert.ToDecimal(mResult.ToString("0.00"));
        }

        /// <summary>
        /// Recipes with zero Profit or zero SellingPrice are skipped without a result entry. A
        /// result entry is added only when the recipe had to be linked to the default rate name,
        /// with Saved true, or could not be linked, with Saved false; recipes that were already
        /// linked are updated without a result entry.
        /// </summary>
        public static List<Structs.RecipeCostingsResult> UpdateRecipesRateTable(List<Structs.RecipeCostingsStruct> pRecipes)
        {
            List<Structs.RecipeCostingsResult> pResult = new List<Structs.RecipeCostingsResult>();
            try
            {
                foreach (Structs.RecipeCostingsStruct mRecipe in pRecipes)
                {
                    Structs.RecipeCostingsResult pResultItem = new Structs.RecipeCostingsResult();
                    pResultItem.Saved = true;
                    pResultItem.ResultMessage = "";
                    if (mRecipe.Profit != 0 && mRecipe.SellingPrice != 0)
                    {
                        // The product is resolved by its name, not by RecipeID, so renamed or
                        // duplicate names change which product gets updated; a null product throws
                        // and aborts all remaining recipes through the outer catch.
                        int mProdID = SdlCache.GetProductID(mRecipe.RecipeName.ToString());
                        BrameviaProduct mProd = SdlCache.GetProduct(mProdID);
                        // if the recipe is not linked to a rate, we will link it to the default rate
                        if (!BrameviaProduct.IsProductLinkedToRate(mProd.ProductID)) {
                            BrameviaRateName mRateName = new BrameviaRateName();
                            // Takes the first cached rate name whose ID equals the venue default.
                            // If none matches, the freshly constructed BrameviaRateName stays in
                            // place, and its RateNameID decides the branch below.
                            foreach (BrameviaRateName rn in SdlCache.RateNames.Where(r => r.RateNameID == SdlCache.ActiveVenue.DefaultRateNameID))
                            {
                                mRateName = rn;
                                break;
                            }
                            if (mRateName.RateNameID > 0) {
                                // Linking adds the product ID to the rate name's list and saves
                                // the rate name before prices are written, so a later failure
                                // still leaves the link in place.
                                mRateName.ProductIDs.Add(mProd.ProductID);
                                mRateName.Save();
                                pResult.Add(pResultItem); 
                            }
                            else {
                                pResultItem.Saved = false;
                                pResultItem.ResultMessage = mProd.Name + " must be linked to the default rate\nbefore updating the master rate !";
                                pResult.Add(pResultItem);
                                continue;
                            }
                        }
                        
                        // Profit here holds the GP percentage computed in GetRecipeCostingsData;
                        // it is stored as a double on the product.
                        mProd.ProfitMargin = Convert.ToDouble(mRecipe.Profit);
                        mProd.Price = Convert.ToDecimal(mRecipe.SellingPrice);
                        mProd.Save();

                        // The product is saved again through UpdateRecipeCost with the new cost,
                        // and then every rate row for the next six months gets the new selling
                        // price.
                        UpdateRecipeCost(mProd.ProductID, mRecipe.CostPrice);
                        saveRecipeSellingPrice(mProd.ProductID, mRecipe.SellingPrice);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error saving recipe costings", ex); }
            return pResult;
        }

        /// <summary>
        /// Makes sure a default-rate month row exists for the current month, then writes the same
        /// price into every day of the recipe's month rate rows for the current month and the five
        /// following months.
        /// </summary>
        private static void saveRecipeSellingPrice(int pRecipeID, decimal pPrice)
        {
            int mMonth = DateTime.Now.Month;
            int mYear = DateTime.Now.Year;
            
            string mSql;
            string mUnits = "";
            string mWhere = " WHERE ProductID=" + pRecipeID.ToString() + " AND MonthVal=" + mMonth.ToString() + " AND YearVal=" + mYear.ToString() +
                " AND RateNameID=" + SdlCache.ActiveVenue.DefaultRateNameID.ToString();

            // The count is limited to the venue's default rate name and the current month only;
            // later months are not checked or created here.
            if (SBase.Utils.CountRows("SdMonthRates", mWhere) <= 0)
            {
                BrameviaMonthRates mRates = new BrameviaMonthRates();
                mRates.AddNewProductRates(pRecipeID, -1, SdlCache.ActiveVenue.DefaultRateNameID);
            }

            // Builds 31 copies of the price, each followed by a comma, e.g. 12.50 gives
            // "12.50,12.50,...,12.50,". The trailing comma adds an empty 32nd element on Split,
            // which is never read because the day index stays at most 30.
            for (int i = 0; i < 31; i++)
            {
                mUnits = mUnits + pPrice.ToString() + ",";
            }

            // Walks six consecutive months with year rollover; starting in month 11 it visits 11,
            // 12, then 1, 2, 3, 4 of the next year, since reaching 13 resets to 1 and increments
            // the year.
            for (int i = 1; i <= 6; i++)
            {
                if (mMonth > 12)
                {
                    mMonth = 1;
                    mYear = mYear + 1;
                }
                // Unlike the count above, this select is not limited to the default rate name, so
                // rows of every rate name for this product and month are rewritten.
                mSql = @"SELECT MonthRateID, RateType FROM SdMonthRates " +
                    " WHERE ProductID=" + pRecipeID.ToString() + " AND MonthVal=" + mMonth.ToString() + " AND YearVal=" + mYear.ToString();
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            int mMonthRateID = mDb.SQLGetId(mReader, 0);
                            int mRateType = mReader.GetByte(1);
                            // RateType 0 rows store the price list in Unit and RateType 1 rows in
                            // Adultpp, matching how GetRecipeCostingsData reads them; RateType 2
                            // rows are skipped.
                            if (mRateType == 0)
                                mSql = "UPDATE SdMonthRates SET Unit=" + SBase.Utils.SQLString(mUnits) + " WHERE MonthRateID=" + mMonthRateID.ToString();
                            else if (mRateType == 1)
                                mSql = "UPDATE SdMonthRates SET Adultpp=" + SBase.Utils.SQLString(mUnits) + " WHERE MonthRateID=" + mMonthRateID.ToString();
                            else if (mRateType == 2)
                                continue;

                            // A second handler runs the update because mDb still has its reader
                            // open on the select.
                            using (DatabaseI mDbS = DatabaseH.GetDatabaseHandler())
                            {
                                mDbS.CreateCommand(mSql);
                                mDbS.ExecuteNonQuery();
                            }
                        }
                    }
                }
                // The month advances after the month's rows are processed, so the rollover check
                // at the top of the next pass handles 12 → 13.
                mMonth = mMonth + 1;
            }
        }

        /// <summary>
        /// In one transaction, every existing row of the recipe is deactivated and, unless
        /// pDelinkProducts is true, the struct's lines are inserted as a new active set dated now.
        /// With pDelinkProducts the recipe is left with no active lines, so date-based readers find
        /// nothing for it. Failure returns false instead of throwing.
        /// </summary>
        public static bool SaveRecipe(Structs.RecipeStruct pRecipe, bool pDelinkProducts = false)
        {
            DateTime mAppliedDate = DateTime.Now;
            string mSql;
            DbTransaction mDbTrans = null;
            DatabaseI mDb = DatabaseH.GetDatabaseHandler();
            try
            {
                mDbTrans = mDb.BeginTransaction();

                // Deactivate previous recipes for the reicipe being saved (if it exist)
                mSql = "UPDATE SdlRecipeProductsQty SET IsActive=" + DatabaseH.SQLBoolean(false) + " WHERE RecipeID=" + BaseClass.SQLSetIdStr(pRecipe.RecipeID);
                mDb.CreateCommand(mSql, mDbTrans);
                mDb.ExecuteNonQuery();

                if (!pDelinkProducts)
                {
                    foreach (Structs.RecipeProductDetails mProduct in pRecipe.Products)
                    {
                        // Reverses the load-side conversion for type 2, e.g. Qty 0.5 is stored as
                        // 500; other types are stored as given.
                        decimal mQty = mProduct.Qty;
                        if (mProduct.MeasurementTypeId == 2)
                            mQty = mQty * 1000;

                        // Each line gets a fresh LinkID from the sequence named after the table.
                        int mLinkId = SdlSequence.GetNextValue("SdlRecipeProductsQty");
                        // All lines of one save share mAppliedDate, so the applied-date subquery
                        // returns the whole new set together.
                        mSql = "INSERT INTO SdlRecipeProductsQty ( LinkID,RecipeID,ProductID,Quantity,CostPrice,AppliedDate,IsActive) VALUES (" + BaseClass.SQLSetIdParm(mLinkId) + ","
                            + BaseClass.SQLSetIdParm(pRecipe.RecipeID) + "," + BaseClass.SQLSetIdParm(mProduct.ProductId) + ",@Quantity,@CostPrice,@AppliedDate,@IsActive)";
                        mDb.CreateCommand(mSql, mDbTrans);
                        mDb.AddParameter("@Quantity", DbType.Decimal, mQty, ParameterDirection.Input);
                        mDb.AddParameter("@CostPrice", DbType.Decimal, mProduct.CostPrice, ParameterDirection.Input);
                        mDb.AddParameter("@AppliedDate", DbType.DateTime, mAppliedDate, ParameterDirection.Input);
                        mDb.AddParameter("@IsActive", DbType.Boolean, true, ParameterDirection.Input);
                        mDb.ExecuteNonQuery();

                        // The ingredient product's CostPriceDate is refreshed when its cost
                        // differs from the line's cost, but its CostPrice is not changed here; it
                        // is saved in either case.
                        BrameviaProduct mRepProd = BrameviaProducts.GetProduct(mProduct.ProductId);
                        if (mRepProd.CostPrice != mProduct.CostPrice)
                            mRepProd.CostPriceDate = DateTime.Now;
                        mRepProd.Save();
                    }
                }

                // Errors are logged and rolled back rather than rethrown, and the method returns
                // false.
                mDbTrans.Commit();

            }
            catch (Exception ex) 
            {
                // Rollback runs only when BeginTransaction succeeded; a failure before that leaves
                // mDbTrans null.
                if (mDbTrans != null)
                    mDbTrans.Rollback();
                BaseClass.WriteLog("Error saving recipe " + pRecipe.Name, SBase.Utils.LogType.Error);
                BaseClass.WriteLog(ex, SBase.Utils.LogType.Error);
                return false;
            }
            finally
            {
                // The handler is disposed on both the success and failure paths, after commit or
                // rollback.
                if (mDb != null)
                    mDb.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Writes the given lines as a new active set exactly as SaveRecipe does, without the
        /// delink option. After the commit it also sets the recipe product's CostPrice to
        /// pRecipeCostPrice and its CostPriceDate to now.
        /// </summary>
        public static bool SaveWEBRecipe(int pRecipeID, decimal pRecipeCostPrice, List<Structs.RecipeProductDetails> pRecipeProducts)
        {
            DateTime mAppliedDate = DateTime.Now;
            string mSql;
            DbTransaction mDbTrans = null;
            DatabaseI mDb = DatabaseH.GetDatabaseHandler();
            try
            {
                mDbTrans = mDb.BeginTransaction();

                // Deactivate previous recipes for the reicipe being saved (if it exist)
                mSql = "UPDATE SdlRecipeProductsQty SET IsActive=" + DatabaseH.SQLBoolean(false) + " WHERE RecipeID=" + BaseClass.SQLSetIdStr(pRecipeID);
                mDb.CreateCommand(mSql, mDbTrans);
                mDb.ExecuteNonQuery();

                foreach (Structs.RecipeProductDetails mProduct in pRecipeProducts)
                {
                    decimal mQty = mProduct.Qty;
                    if (mProduct.MeasurementTypeId == 2)
                        mQty = mQty * 1000;

                    int mLinkId = SdlSequence.GetNextValue("SdlRecipeProductsQty");
                    mSql = "INSERT INTO SdlRecipeProductsQty ( LinkID,RecipeID,ProductID,Quantity,CostPrice,AppliedDate,IsActive) VALUES (" + BaseClass.SQLSetIdParm(mLinkId) + ","
                        + BaseClass.SQLSetIdParm(pRecipeID) + "," + BaseClass.SQLSetIdParm(mProduct.ProductId) + ",@Quantity,@CostPrice,@AppliedDate,@IsActive)";
                    mDb.CreateCommand(mSql, mDbTrans);
                    mDb.AddParameter("@Quantity", DbType.Decimal, mQty, ParameterDirection.Input);
                    mDb.AddParameter("@CostPrice", DbType.Decimal, mProduct.CostPrice, ParameterDirection.Input);
                    mDb.AddParameter("@AppliedDate", DbType.DateTime, mAppliedDate, ParameterDirection.Input);
                    mDb.AddParameter("@IsActive", DbType.Boolean, true, ParameterDirection.Input);
                    mDb.ExecuteNonQuery();

                    BrameviaProduct mRepProd = BrameviaProducts.GetProduct(mProduct.ProductId);
                    if (mRepProd.CostPrice != mProduct.CostPrice)
                        mRepProd.CostPriceDate = DateTime.Now;
                    mRepProd.Save();
                }

                mDbTrans.Commit();

                // This product update runs after the ingredient rows are committed.
                BrameviaProduct mRecipeProd = SdlCache.GetProduct(pRecipeID);
                mRecipeProd.CostPrice = pRecipeCostPrice;
                mRecipeProd.CostPriceDate = DateTime.Now;
                mRecipeProd.Save();
            }
            catch (Exception ex)
            {
                if (mDbTrans != null)
                    mDbTrans.Rollback();
                BaseClass.WriteLog(ex, SBase.Utils.LogType.Error);
                return false;
            }
            finally
            {
                if (mDb != null)
                    mDb.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Finds recipes whose applied set as of pForDate includes the product. The date subquery
        /// is correlated per row through the table name, so each candidate recipe is checked
        /// against its own latest date. The IDs are then matched against cached recipe products, so
        /// IDs not in the cache or not flagged IsRecipe are dropped.
        /// </summary>
        public static List<BrameviaProduct> LoadRecipeProductsContainingProduct(int pProductID, DateTime pForDate)
        {
            if (pForDate == DateTime.MinValue)
                pForDate = DateTime.Now;
            string mSql;
            List<BrameviaProduct> mRecipes = null;
            List<int> mRecipeIDs = new List<int>();
            mSql = "SELECT DISTINCT RecipeID FROM SdlRecipeProductsQty WHERE ProductID=" + BaseClass.SQLSetIdStr(pProductID) + " AND IsActive=" +
                DatabaseH.SQLBoolean(true) + " AND AppliedDate=" + getAppliedDateString("SdlRecipeProductsQty");
            try
            {
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    mDb.AddParameter("@Date", DbType.DateTime, pForDate, ParameterDirection.Input);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        while (mReader.Read())
                            mRecipeIDs.Add(mDb.SQLGetId(mReader, 0));
                    }
                }
                // The list is created before matching and every failure is rethrown, so a normal
                // return is never null, though it may be empty.
                mRecipes = new List<BrameviaProduct>();
                foreach (int mRecipeID in mRecipeIDs)
                {
                    foreach (BrameviaProduct mProduct in SdlCache.Products.Where(a => a.IsRecipe))
                    {
                        if (mRecipeID == mProduct.ProductID)
                            mRecipes.Add(mProduct);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Could not get Recipe", ex); }
            return mRecipes;
        }

        private static string getAppliedDateString(string pTableName, int pRecipeID = -1)
        {
            // With rows written only through SaveRecipe or SaveWEBRecipe, only the latest saved
            // set is active, so a @Date earlier than that set's AppliedDate finds no date.
            if (pRecipeID <= 0)
                return "(SELECT TOP 1 RD.AppliedDate FROM SdlRecipeProductsQty RD WHERE RD.RecipeID=" + pTableName + ".RecipeID AND RD.AppliedDate<=@Date AND RD.IsActive=" + DatabaseH.SQLBoolean(true) + " ORDER BY RD.AppliedDate DESC)";
            return "(SELECT TOP 1 RD.AppliedDate FROM SdlRecipeProductsQty RD WHERE RD.RecipeID=" + pRecipeID.ToString() + " AND RD.AppliedDate<=@Date AND RD.IsActive=" + DatabaseH.SQLBoolean(true) + " ORDER BY RD.AppliedDate DESC)";
        }

        /// <summary>
        /// For a sold recipe, writes one breakdown row per ingredient of its current set: the
        /// quantity per recipe in sales units, and the cost that GetProductCurrentCostPrice returns
        /// for the total amount used. The early return fires only when all four arguments are
        /// non-positive, and every path returns true.
        /// </summary>
        public static bool SaveRecipeSalesData(int pTransactionID, int pRecipeID, int pStorageAreaID, decimal pQuantity)
        {
            if (pTransactionID <= 0 && pRecipeID <= 0 && pStorageAreaID <= 0 && pQuantity <= 0)
                return true;

            if (!Recipes.IsProductRecipe(pRecipeID))
                return true;
            // Ingredients are taken as of now, not as of the transaction's date.
            List<int> mRecipeProductsID = GetRecipeProductIDs(pRecipeID, DateTime.Now);

            if (mRecipeProductsID.Count <= 0)
                return true;

            foreach (int mRecipeProductID in mRecipeProductsID)
            {
                // Ingredient IDs missing from the product cache are skipped without a breakdown
                // row.
                BrameviaProduct mProduct = SdlCache.Products.Find(a => a.ProductID == mRecipeProductID);
                if (mProduct != null)
                {
                    decimal mRecipeQty = Recipes.GetRecipeProductQty(pRecipeID, mRecipeProductID, DateTime.Now);
                    decimal mRecipeProdSalesQty = Recipes.GetRecipeProductQty(pRecipeID, mRecipeProductID, DateTime.Now);
                    // mRecipeProdSalesQty starts as the raw stored quantity. A sales quantity
                    // takes precedence, e.g. 30 / 30 = 1. Otherwise a bulk litre line of 750 gives
                    // 0.75 and a bulk kilogram line is divided by 1,000,000. Non-bulk lines
                    // without a sales quantity keep the raw value.
                    if (mProduct.SalesQuantity > 0)
                        mRecipeProdSalesQty = mRecipeQty / mProduct.SalesQuantity;
                    else if (mProduct.IsBulkProduct)
                    {
                        if (mProduct.MeasurementTypeID == 1) // Litre
                            mRecipeProdSalesQty = mRecipeQty / 1000;
                        else if (mProduct.MeasurementTypeID == 2) // KG
                            mRecipeProdSalesQty = mRecipeQty / 1000000;
                    }
                    // The cost lookup gets the total consumed, pQuantity times the per-recipe
                    // figure (3 recipes × 0.75 = 2.25), while the stored quantity stays the
                    // per-recipe figure.
                    Recipes.SaveRecipeProductSalesData(pTransactionID, pRecipeID, mProduct.ProductID, BrameviaProduct.GetProductCurrentCostPrice(mProduct, pQuantity * mRecipeProdSalesQty, pStorageAreaID), mRecipeProdSalesQty);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the cost recorded for the first matching breakdown row of the transaction and
        /// product, or 0 when none exists.
        /// </summary>
        public static decimal GetChargedRecipeProductTransactionCostPrice(int pTranID, int pProductID)
        {
            decimal mResult = 0;
            try
            {
                string mSql = " SELECT CostPrice FROM SxTransactionRecipeProducts WHERE TransactionID=" + pTranID.ToString() +
                    " AND ProductID=" + pProductID.ToString();
                using (DatabaseI mDb = DatabaseH.GetDatabaseHandler())
                {
                    mDb.CreateCommand(mSql);
                    using (DbDataReader mReader = mDb.ExecuteReader())
                    {
                        if (mReader.Read())
                            mResult = mDb.SQLGetDecimal(mReader, 0);
                    }
                }
            }
            catch (Exception ex) { throw new Exception("Error getting recipe products cost price (tranID)-" + pTranID.ToString(), ex); }
            return mResult;

        }

        /// <summary>
        /// Prices one ingredient through the transaction's rate setup: the transaction row gives
        /// the rate name, effective date, guest counts, reservation and custom rate. The matching
        /// BrameviaTransactionGenerate method then fills its charge list, and the product's Amount
        /// from that list becomes the selling price. Returns true when the insert affected a row.
        /// </summary>
        public static bool SaveRecipeProductSalesData(int pTransactionID, int pRecipeID, int pProductID, decimal pCostPrice, decimal pQuantity)
        {
            if (pTransactionID <= 0 && pRecipeID <= 0 && pQuantity <= 0)
                return true;
            bool res = false;

            try
            {
                BrameviaTransactionGenerate mGen = new BrameviaTransactionGenerate();
                Enums.RateTypeConsts mRateType = Enums.RateTypeConsts.perUnit;
                using (DatabaseI mDbGl = DatabaseH.GetDatabaseHandler())
                {

                    // Columns by index: 0 RateNameID, 1 DateEffective, 2–5 guest counts read as
                    // Int16, 6 ReservationID, 7 the reservation's CustomRateID; a NULL in columns
                    // 2–5 makes GetInt16 throw.
                    string mSqlGl = "SELECT RateNameID,DateEffective,Adults,Child1,Child2,Child3,ReservationID,(SELECT R.CustomRateID FROM SdReservations R WHERE R.ReservationID=SdTransactions.ReservationID) FROM SdTransactions (NOLOCK) WHERE TransactionID=" + pTransactionID.ToString();
                    mDbGl.CreateCommand(mSqlGl);
                    using (DbDataReader mReader = mDbGl.ExecuteReader())
                    {
                        if (mReader.Read())
                        {
                            // The rate type is looked up only when the transaction's rate name ID
                            // is above zero. Otherwise it stays per-unit.
                            if (mDbGl.SQLGetId(mReader, 0) > 0)
                                mRateType = BrameviaMonthRates.GetRateType(pProductID, mDbGl.SQLGetId(mReader, 0), mDbGl.SQLGetDateTime(mReader, 1));

                            short mAdults = mReader.GetInt16(2);
                            short mChildOne = mReader.GetInt16(3);
                            short mChildTwo = mReader.GetInt16(4);
                            short mChildThree = mReader.GetInt16(5);


                            // When the transaction row is missing, no pricing method runs and the
                            // selling price falls back to 0; a rate type other than these three
                            // likewise produces no charge for the product.
                            switch (mRateType)
                            {
                                case Enums.RateTypeConsts.perUnit:
                                    mGen.GetPerUnitPrice(mDbGl.SQLGetId(mReader, 0), pProductID, mDbGl.SQLGetDateTime(mReader, 1),
                                        mDbGl.SQLGetId(mReader, 6), mDbGl.SQLGetId(mReader, 7));
                                    break;

                                case Enums.RateTypeConsts.perPerson:
                                    mGen.GetPerPersonPrice(mDbGl.SQLGetId(mReader, 0), pProductID, mDbGl.SQLGetDateTime(mReader, 1), mAdults, mChildOne, mChildTwo, mChildThree,
                                    false, mDbGl.SQLGetId(mReader, 6), mDbGl.SQLGetId(mReader, 7));
                                    break;

                                case Enums.RateTypeConsts.Sliding:
                                    mGen.GetSlidingPrice(mDbGl.SQLGetId(mReader, 0), pProductID, mDbGl.SQLGetDateTime(mReader, 1), mAdults, mChildOne, mChildTwo, mChildThree, 0,
                                        mDbGl.SQLGetId(mReader, 6), mDbGl.SQLGetId(mReader, 7));
                                    break;
                            }
                        }
                    }

                    // Both a null charge list and a list without this product lead to a selling
                    // price of 0 below.
                    BrameviaTransaction productDailyRate = mGen.mChargeTransactions == null ? null : mGen.mChargeTransactions.FirstOrDefault(T => T.ProductID == pProductID);
                    
                    int mSxTransactionRecipeProductsLinkID = SdlSequence.GetNextValue("SxTransactionRecipeProducts");
                    // The insert has no column list, so the values must follow the table's column
                    // order: LinkID, TransactionID, RecipeID, ProductID, CostPrice, SellingPrice
                    // and the quantity column.
                    mSqlGl = "INSERT INTO SxTransactionRecipeProducts VALUES(" + 
                        BaseClass.SQLSetIdParm(mSxTransactionRecipeProductsLinkID) + "," + BaseClass.SQLSetIdParm(pTransactionID) + "," + BaseClass.SQLSetIdParm(pRecipeID) + 
                        "," + BaseClass.SQLSetIdParm(pProductID) + ",@CostPrice,@SellingPrice,@Quantity)";
                    mDbGl.CreateCommand(mSqlGl);
                    mDbGl.AddParameter("@CostPrice", DbType.Decimal, pCostPrice, ParameterDirection.Input);
                    mDbGl.AddParameter("@SellingPrice", DbType.Decimal, productDailyRate == null ? 0 : productDailyRate.Amount, ParameterDirection.Input);
                    mDbGl.AddParameter("@Quantity", DbType.Decimal, pQuantity, ParameterDirection.Input);
                    res = mDbGl.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex) { throw new Exception("Error saving recipe breakdown RecipeID -" + pRecipeID.ToString(), ex); }
            return res;
        }

        /// <summary>
        /// Copies every breakdown row of the old transaction to the new one with fresh LinkIDs,
        /// keeping recipe, product, cost, selling price and quantity. res reflects only the last
        /// insert and is false when the old transaction had no rows.
        /// </summary>
        public static bool SaveRecipeProductSalesData(int pNewTransactionID, int pOldTransactionID)
        {
            bool res = false;
            try
            {
                string mSqlGl = " SELECT RecipeID, ProductID, CostPrice, SellingPrice, QuantitySold FROM SxTransactionRecipeProducts WHERE TransactionID=" + pOldTransactionID.ToString();
                using (DatabaseI mDbGl = DatabaseH.GetDatabaseHandler())
                {
                    mDbGl.CreateCommand(mSqlGl);
                    using (DbDataReader mReader = mDbGl.ExecuteReader())
                    {
                        while (mReader.Read())
                        {
                            int mLinkID = SdlSequence.GetNextValue("SxTransactionRecipeProducts");
                            mSqlGl = "INSERT INTO SxTransactionRecipeProducts (LinkID,TransactionID,RecipeID,ProductID,CostPrice,SellingPrice,QuantitySold) VALUES (" + 
                                mLinkID.ToString() + "," + pNewTransactionID.ToString() + "," + mDbGl.SQLGetId(mReader, 0).ToString() + "," + mDbGl.SQLGetId(mReader, 1).ToString() + "," +
                                "@CostPrice,@SellingPrice,@Quantity)";
                            // A separate handler runs each insert because mDbGl still holds the
                            // open reader; each row is committed on its own, with no transaction
                            // around the copy.
                            using (DatabaseI mDbS = DatabaseH.GetDatabaseHandler())
                            {
                                mDbS.CreateCommand(mSqlGl);
                                mDbS.AddParameter("@CostPrice", DbType.Decimal, mDbGl.SQLGetDecimal(mReader, 2), ParameterDirection.Input);
                                mDbS.AddParameter("@SellingPrice", DbType.Decimal, mDbGl.SQLGetDecimal(mReader, 3), ParameterDirection.Input);
                                mDbS.AddParameter("@Quantity", DbType.Decimal, mDbGl.SQLGetDecimal(mReader, 4), ParameterDirection.Input);
                                res = mDbS.ExecuteNonQuery() > 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { 
                throw new Exception("Error saving recipe breakdown from transaction edit OldTransactionID=" + pOldTransactionID.ToString() + ", NewTransactionID=" + pNewTransactionID.ToString(), ex);
            }
            return res;
        }
    }
}
