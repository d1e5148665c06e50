/*
 * Adds the stock side of a product: how it is measured and costed, which products it links to, and
 * its categories. Read builds a product from one row read in cColumns order, and LoadAll uses it
 * for every product. Save writes back the price and sales fields. UpdateStockOnHand adjusts a
 * storage area balance and records the movement in one batch. The static BrameviaProducts helpers
 * look products up through GarletorCache and sum stock on hand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// A product's stock and recipe details (SdlProducts): how it is measured and sold, its cost,
    /// its smaller unit or master product, and its categories.
    /// </summary>
    public partial class BrameviaProduct
    {
        /// <summary>Enums.MeasurementTypes.</summary>
        public int MeasurementTypeID { get; set; }
        /// <summary>The contents of one unit sold, in the small measure (ml, mg) of MeasurementTypeID.</summary>
        public decimal SalesQuantity { get; set; }
        public decimal CostPrice { get; set; }
        public DateTime CostPriceDate { get; set; }
        public decimal Price { get; set; }
        public double ProfitMargin { get; set; }
        public bool IsStockItem { get; set; }
        public bool IsBulkProduct { get; set; }
        public bool IsRecipe { get; set; }
        public bool IsSmallProduct { get; set; }
        public bool NeverIssued { get; set; }
        public bool NeverSold { get; set; }
        public bool CanBeSoldAsDouble { get; set; }
        /// <summary>
        /// -1 marks a link or category that is not set.
        /// </summary>
        public int MasterProductID { get; set; } = -1;
        public int SmallUnitsProductID { get; set; } = -1;
        public int SubCategoryID { get; set; } = -1;
        public int CategoryID2 { get; set; } = -1;
        public int CategoryID3 { get; set; } = -1;
        public int CategoryID4 { get; set; } = -1;
        public int CategoryID5 { get; set; } = -1;

        /// <summary>
        /// Read takes values by position, so this list and the indexes in Read must stay in step.
        /// </summary>
        internal const string cColumns = "ProductID,ProductTypeID,VenueID,IsActive,IsTaxable,IsHidden,Name,Description,MeasurementTypeId,SalesQuantity,CostPrice,CostPriceDate,Price,ProfitMargin,StockItem,IsBulkProduct,IsRecipe,IsSmallProduct,NeverIssued,NeverSold,CanBeSoldAsDouble,MasterProductID,SmallUnitProductID,SubCategoryID,CategoryID2,CategoryID3,CategoryID4,CategoryID5";

        internal static BrameviaProduct Read(IDatabase db, DbDataReader dr)
        {
            BrameviaProduct p = new BrameviaProduct(db.SQLGetId(dr, 0));
            p.ProductTypeID = db.SQLGetId(dr, 1);
            p.VenueID = db.SQLGetId(dr, 2);
            // A NULL IsActive or IsTaxable reads as true. IsHidden has no such rule.
            p.IsActive = dr.IsDBNull(3) || db.SQLGetBoolean(dr, 3);
            p.IsTaxable = dr.IsDBNull(4) || db.SQLGetBoolean(dr, 4);
            p.IsHidden = db.SQLGetBoolean(dr, 5);
            p.Name = db.SQLGetString(dr, 6);
            p.Description = db.SQLGetString(dr, 7);
            // Negative ids are raised to 0, so -1 becomes 0.
            p.MeasurementTypeID = Math.Max(0, db.SQLGetId(dr, 8));
            p.SalesQuantity = db.SQLGetDecimal(dr, 9);
            p.CostPrice = db.SQLGetDecimal(dr, 10);
            p.CostPriceDate = db.SQLGetDateTime(dr, 11);
            p.Price = db.SQLGetDecimal(dr, 12);
            // The margin is stored as a decimal and held as a double.
            p.ProfitMargin = (double)db.SQLGetDecimal(dr, 13);
            // StockItem is read as an id, and any value above zero counts as a stock item.
            p.IsStockItem = db.SQLGetId(dr, 14) > 0;
            p.IsBulkProduct = db.SQLGetBoolean(dr, 15);
            p.IsRecipe = db.SQLGetBoolean(dr, 16);
            p.IsSmallProduct = db.SQLGetBoolean(dr, 17);
            p.NeverIssued = db.SQLGetBoolean(dr, 18);
            p.NeverSold = db.SQLGetBoolean(dr, 19);
            p.CanBeSoldAsDouble = db.SQLGetBoolean(dr, 20);
            p.MasterProductID = db.SQLGetId(dr, 21);
            p.SmallUnitsProductID = db.SQLGetId(dr, 22);
            p.SubCategoryID = db.SQLGetId(dr, 23);
            p.CategoryID2 = db.SQLGetId(dr, 24);
            p.CategoryID3 = db.SQLGetId(dr, 25);
            p.CategoryID4 = db.SQLGetId(dr, 26);
            p.CategoryID5 = db.SQLGetId(dr, 27);
            return p;
        }

        /// <summary>Stores the product's stock and price details.</summary>
        public bool Save()
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Only these ten columns are written. The type, venue, tax flag, measurement,
                // stock flags, links and categories are left as stored. No matching ProductID
                // gives false.
                db.CreateCommand("UPDATE SdlProducts SET Name=@Name,Description=@Description,IsActive=@IsActive,CostPrice=@CostPrice,CostPriceDate=@CostPriceDate,Price=@Price,ProfitMargin=@ProfitMargin,NeverIssued=@NeverIssued,NeverSold=@NeverSold,CanBeSoldAsDouble=@CanBeSoldAsDouble WHERE ProductID=@ProductID");
                db.AddParameter("@Name", DbType.String, Name ?? "", ParameterDirection.Input);
                db.AddParameter("@Description", DbType.String, Description ?? "", ParameterDirection.Input);
                db.AddParameter("@IsActive", DbType.Boolean, IsActive, ParameterDirection.Input);
                db.AddParameter("@CostPrice", DbType.Decimal, CostPrice, ParameterDirection.Input);
                // Dates earlier than SQL Server's datetime minimum, such as an unset DateTime, are
                // raised to that minimum so the parameter stays in range.
                db.AddParameter("@CostPriceDate", DbType.DateTime, CostPriceDate < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : CostPriceDate, ParameterDirection.Input);
                db.AddParameter("@Price", DbType.Decimal, Price, ParameterDirection.Input);
                // The cast back to decimal throws OverflowException for NaN or a margin outside
                // decimal's range.
                db.AddParameter("@ProfitMargin", DbType.Decimal, (decimal)ProfitMargin, ParameterDirection.Input);
                db.AddParameter("@NeverIssued", DbType.Boolean, NeverIssued, ParameterDirection.Input);
                db.AddParameter("@NeverSold", DbType.Boolean, NeverSold, ParameterDirection.Input);
                db.AddParameter("@CanBeSoldAsDouble", DbType.Boolean, CanBeSoldAsDouble, ParameterDirection.Input);
                db.AddParameter("@ProductID", DbType.Int32, ProductID, ParameterDirection.Input);
                return db.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>The cost of one unit of the product when pQuantity is taken out: its current cost price (callers multiply by the quantity).</summary>
        public static decimal GetProductCurrentCostPrice(BrameviaProduct pProduct, decimal pQuantity, int pStorageAreaID)
        {
            // A null product costs 0.
            return pProduct == null ? 0 : pProduct.CostPrice;
        }

        /// <summary>True when any month rate prices the product.</summary>
        public static bool IsProductLinkedToRate(int pProductID)
        {
            // Counts rows for the product across every month, rate name and venue.
            return SBase.Utils.CountRows("SdMonthRates", "WHERE ProductID=@ProductID", new System.Data.SqlClient.SqlParameter("@ProductID", pProductID)) > 0;
        }

        /// <summary>
        /// Adds pQuantity (negative to take stock out) to the product's balance in the storage area
        /// (SdlGoodsOnHand), under the goods received note pOrderNumber when one is given, starting
        /// the balance when there is none, and records the move (SdlStockMovements).
        /// </summary>
        public static bool UpdateStockOnHand(int pProductID, int pStorageAreaID, decimal pQuantity, decimal pUnits, bool pIsStockTake, int pUserID, decimal pCostPrice, string pReason, string pOrderNumber, int pTransactionID)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // The UPDATE matches NULL order numbers as empty. Only when it touches no row does
                // the INSERT start a balance, with the quantity as its value. A balance of 10 with
                // -3 becomes 7, while no balance with -3 starts at -3. The movement row is always
                // inserted.
                db.CreateCommand("UPDATE SdlGoodsOnHand SET BalanceAvail=ISNULL(BalanceAvail,0)+@Quantity WHERE ProductID=@ProductID AND StorageAreaID=@StorageAreaID AND ISNULL(OrderNumber,'')=@OrderNumber " +
                    "IF @@ROWCOUNT=0 INSERT INTO SdlGoodsOnHand (OrderNumber,ProductID,StorageAreaID,BalanceAvail) VALUES (@OrderNumber,@ProductID,@StorageAreaID,@Quantity) " +
                    "INSERT INTO SdlStockMovements (ProductID,StorageAreaID,Quantity,OrderNumber,CostPrice,IsStockTake,Reason,TransactionID,UserID,DateCreated) " +
                    "VALUES (@ProductID,@StorageAreaID,@Quantity,@OrderNumber,@CostPrice,@IsStockTake,@Reason,@TransactionID,@UserID,@Date)");
                db.AddParameter("@Quantity", DbType.Decimal, pQuantity, ParameterDirection.Input);
                db.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                db.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                // A null order number is sent as empty. That matches rows whose OrderNumber is
                // NULL, and new balances are stored with an empty order number.
                db.AddParameter("@OrderNumber", DbType.String, pOrderNumber ?? "", ParameterDirection.Input);
                db.AddParameter("@CostPrice", DbType.Decimal, pCostPrice, ParameterDirection.Input);
                db.AddParameter("@IsStockTake", DbType.Boolean, pIsStockTake, ParameterDirection.Input);
                db.AddParameter("@Reason", DbType.String, pReason ?? "", ParameterDirection.Input);
                // Ids of zero or below are stored as NULL.
                db.AddParameter("@TransactionID", DbType.Int32, pTransactionID > 0 ? (object)pTransactionID : DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@UserID", DbType.Int32, pUserID > 0 ? (object)pUserID : DBNull.Value, ParameterDirection.Input);
                // DateCreated is taken from this machine's clock, not the server's.
                db.AddParameter("@Date", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                return db.ExecuteNonQuery() > 0;
            }
        }
    }

    public partial class BrameviaProducts
    {
        /// <summary>Every product of the venue database, read over SqlClient.</summary>
        public static List<BrameviaProduct> LoadAll()
        {
            // Reads straight from the table, not through GarletorCache, ordered by name.
            List<BrameviaProduct> products = new List<BrameviaProduct>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT " + BrameviaProduct.cColumns + " FROM SdlProducts ORDER BY Name");
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read()) products.Add(BrameviaProduct.Read(db, dr));
            }
            return products;
        }

        public static BrameviaProduct GetProduct(int pProductID)
        {
            // All the lookups below go through the cache and fall back to "" or -1 when it has no
            // product.
            return GarletorCache.GetProduct(pProductID);
        }

        public static string GetProductName(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            return product == null ? "" : product.Name;
        }

        public static string GetProductDescription(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            return product == null ? "" : product.Description;
        }

        public static int GetProductTypeID(int pProductID)
        {
            BrameviaProduct product = GetProduct(pProductID);
            // -1 for an unknown product, which GetRateType's positive-type check relies on.
            return product == null ? -1 : product.ProductTypeID;
        }

        /// <summary>The product's stock on hand in the storage area (SdlGoodsOnHand).</summary>
        public static decimal GetCurrentBalanceInStorageArea(int pProductID, int pStorageAreaID)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Sums every balance row in the area across all order numbers. No rows gives NULL,
                // which the line below turns into 0.
                db.CreateCommand("SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE ProductID=@ProductID AND StorageAreaID=@StorageAreaID");
                db.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                db.AddParameter("@StorageAreaID", DbType.Int32, pStorageAreaID, ParameterDirection.Input);
                object balance = db.ExecuteScalar();
                return balance == null || balance == DBNull.Value ? 0 : Convert.ToDecimal(balance);
            }
        }
    }
}
