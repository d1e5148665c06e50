using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Stock: what is on hand per storage area (BelraBex's BrameviaProduct/GoodsOnHand over SdlGoodsOnHand), its
    /// cost, goods received notes (BelraBex's GoodsReceived*), stock losses and stock takes (SdlStockSchedule, SdlStockTake).
    /// Balances are kept in the products' small measure (ml, mg or units), as the clients divide them by SalesQuantity.
    /// </summary>
    public partial class LordaliaServer
    {
        public void UpdateStockOnHand(int pProductID, int pStorageAreaID, decimal pQuantity, bool pAdd, int pActiveUserID, decimal pCostPrice)
        {
            UpdateStockOnHand(pProductID, pStorageAreaID, pQuantity, pAdd, pActiveUserID, pCostPrice, "");
        }

        /// <summary>
        /// Adds pQuantity units (negative takes them out) to the product's stock in the area, under the note pOrderNumber
        /// when one is given: kept in the product's measure (a smaller unit's on its master product).
        /// </summary>
        public void UpdateStockOnHand(int pProductID, int pStorageAreaID, decimal pQuantity, bool pAdd, int pActiveUserID, decimal pCostPrice, string pOrderNumber)
        {
            SDL.BrameviaProduct product = SDL.GarletorCache.GetProduct(pProductID);
            if (product == null || pStorageAreaID <= 0 || pQuantity == 0) return;
            int stockProductID = product.IsSmallProduct && product.MasterProductID > 0 ? product.MasterProductID : product.ProductID;
            decimal measure = pQuantity * stockFactor(product);
            SDL.BrameviaProduct.UpdateStockOnHand(stockProductID, pStorageAreaID, measure, pQuantity, false, pActiveUserID, pCostPrice, "", pOrderNumber ?? "", -1);
        }

        public List<StorageArea> LoadAllStorageAreas()
        {
            return list<StorageArea>("SELECT * FROM SdlStorageAreas ORDER BY Name");
        }

        public decimal GetProductBalanceInStorageArea(int pProductID, int pStorageAreaID)
        {
            return SDL.BrameviaProducts.GetCurrentBalanceInStorageArea(pProductID, pStorageAreaID);
        }

        /// <summary>A smaller unit's stock: its master product's balance in units of the smaller one's size.</summary>
        public decimal GetCurrentBalanceInStorageAreaForSmaillerUnit(int pProductID, int pStorageAreaID)
        {
            DataRow product = table("SELECT MasterProductID,SalesQuantity FROM SdlProducts WHERE ProductID=@p0", pProductID).Rows.Cast<DataRow>().FirstOrDefault();
            if (product == null || product[0] == DBNull.Value) return GetProductBalanceInStorageArea(pProductID, pStorageAreaID);
            decimal size = product[1] == DBNull.Value ? 0 : Convert.ToDecimal(product[1]);
            decimal balance = GetProductBalanceInStorageArea(Convert.ToInt32(product[0]), pStorageAreaID);
            return size > 0 ? balance / size : balance;
        }

        /// <summary>Per product, the average and latest note price of its units on hand; the product's cost price when no note holds any.</summary>
        public Dictionary<int, ProductCostPrices> GetCostPricesForProductInStorageArea(List<int> pProducts, int pStorageAreaID)
        {
            return SDL.GoodsOnHand.GetCostPricesForProducts(pProducts, pStorageAreaID).ToDictionary(p => p.Key, p => new ProductCostPrices
            {
                AverageCostPrice = p.Value.AverageCostPrice != 0 ? p.Value.AverageCostPrice : scalarDecimal("SELECT CostPrice FROM SdlProducts WHERE ProductID=@p0", p.Key)
            });
        }

        public decimal GetProductCurrentCostPrice(BrameviaProduct pProduct, decimal pSales, int pStorageAreaID)
        {
            return pProduct == null ? 0 : SDL.BrameviaProduct.GetProductCurrentCostPrice(SDL.GarletorCache.GetProduct(pProduct.ProductID), pSales, pStorageAreaID);
        }

        /// <summary>The unit price of the product's received goods, weighted by the units received; its cost price when none was received.</summary>
        public decimal GetProductAveragePrice(int pProductID)
        {
            object price = scalar("SELECT SUM(UnitPrice*NumUnitsReceived)/SUM(NumUnitsReceived) FROM SdlGoodsReceivedDetail WHERE ProductID=@p0 AND NumUnitsReceived>0", pProductID);
            return price != null ? Convert.ToDecimal(price) : scalarDecimal("SELECT CostPrice FROM SdlProducts WHERE ProductID=@p0", pProductID);
        }

        /// <summary>The unit price on the latest note that received the product; its cost price when none did.</summary>
        public decimal GetProductLastPrice(int pProductID)
        {
            object price = scalar("SELECT TOP 1 D.UnitPrice FROM SdlGoodsReceivedDetail D LEFT JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=D.OrderNumber WHERE D.ProductID=@p0 ORDER BY H.DateTimeReceived DESC,D.GoodsID DESC", pProductID);
            return price != null ? Convert.ToDecimal(price) : scalarDecimal("SELECT CostPrice FROM SdlProducts WHERE ProductID=@p0", pProductID);
        }

        /// <summary>The balance (in the product's measure) as it stood at pForDate: today's less what moved in or out after it (SdlStockMovements).</summary>
        public decimal GetStockOnHandForProductForDate(int pProductID, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID)
        {
            return GetProductBalanceInStorageArea(pProductID, pStorageAreaID)
                - scalarDecimal("SELECT SUM(Quantity) FROM SdlStockMovements WHERE ProductID=@p0 AND StorageAreaID=@p1 AND DateCreated>@p2", pProductID, pStorageAreaID, pForDate);
        }

        public void SaveStockLoss(int pTransactionID, int pProductID, int pStorageAreaID, int pSalesDepartmentID, int pPosTabID, short pQuantity, string pReason)
        {
            exec("INSERT INTO SdlStockLoss (TransactionID,ProductID,StorageAreaID,SalesDepartmentID,PosTabID,Quantity,Reason,DateCreated) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)",
                 pTransactionID, pProductID, pStorageAreaID, pSalesDepartmentID, pPosTabID, pQuantity, pReason, DateTime.Now);
        }

        #region Goods received

        public GoodsReceivedHeader LoadGoodsReceivedHeader()
        {
            GoodsReceivedHeader header = blank<GoodsReceivedHeader>();
            header.DeliveryDate = DateTime.Now;
            header.InvoiceInclTax = header.DeliveryIncludeTax = true;
            return header;
        }

        /// <summary>Stores the note under its order number (BelraBex's GoodsReceivedHeader.Save).</summary>
        public void SaveGoodsReceivedHeader(ref GoodsReceivedHeader pGoodsHeader, string pInvoiceNumber)
        {
            SDL.GoodsReceivedHeader header = twin<SDL.GoodsReceivedHeader>(pGoodsHeader);
            header.Supplier = new SDL.SdlAccount(pGoodsHeader.Supplier == null ? -1 : pGoodsHeader.Supplier.accountID);
            header.InvoiceNumber = pInvoiceNumber;
            header.Save(pGoodsHeader.OrderNumber);
        }

        public void SaveGoodsReceivedDetails(List<DetailsStruct> pProducts)
        {
            sequence("SdlGoodsReceivedDetail", "GoodsID");
            SDL.GoodsReceivedDetails.Save(twin<List<SDL.Structs.DetailsStruct>>(pProducts));
        }

        /// <summary>The note's total; the stock-take variance notes it is asked for carry no tax (pStatus 0).</summary>
        public void UpdateOrderTotals(string pOrderNumber, double pTotalCost, int pStatus)
        {
            SDL.GoodsReceivedHeader.UpdateOrderTotals(pOrderNumber, pTotalCost, pStatus);
        }

        #endregion

        #region Stock takes

        /// <summary>
        /// The schedules (deleted ones when not pActiveOnly): storage area, scheduled date, stock list made (when, by
        /// whom), stock taken (when, by whom), ScheduleID, taken, and whether every variance has been posted.
        /// </summary>
        public DataTable GetStockTakesDataTable(bool pActiveOnly)
        {
            DataTable schedules = table("SELECT (SELECT Name FROM SdlStorageAreas A WHERE A.AreaID=S.StorageAreaID) AS StorageArea,S.ScheduledDateTime,S.StockListDateTime," +
                "(SELECT Firstname+' '+Lastname FROM SdUsers U WHERE U.UserID=S.StockListUserID) AS StockListUser,S.StockTakenDateTime," +
                "(SELECT Firstname+' '+Lastname FROM SdUsers U WHERE U.UserID=S.StockTakenUserID) AS StockTakenUser,S.ScheduleID,ISNULL(S.IsCompleted,0) AS IsCompleted," +
                "ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake T WHERE T.ScheduleID=S.ScheduleID AND T.BalanceAvailable<>T.UnitsRecorded),1) AS IsUpdated " +
                "FROM SdlStockSchedule S WHERE ISNULL(S.IsActive,1)=@p0 ORDER BY S.ScheduledDateTime DESC", pActiveOnly);
            schedules.TableName = "StockTakes";
            return schedules;
        }

        public bool IsStockTakeCompleted(int pScheduleID)
        {
            return scalarInt("SELECT COUNT(*) FROM SdlStockSchedule WHERE ScheduleID=@p0 AND IsCompleted=1", pScheduleID) > 0;
        }

        /// <summary>Deleted schedules stay, inactive, to be listed as deleted.</summary>
        public bool DeleteStockTakeSchedule(int pScheduleID)
        {
            return exec("UPDATE SdlStockSchedule SET IsActive=0 WHERE ScheduleID=@p0", pScheduleID) > 0;
        }

        public void AddProductToStockList(int pScheduleID, int pActiveUserID, int pProductID)
        {
            exec("INSERT INTO SdlStockTake (ScheduleID,ProductID,StorageAreaID,UserID,IsTransCreated) SELECT @p0,@p1,StorageAreaID,@p2,0 FROM SdlStockSchedule S WHERE ScheduleID=@p0 " +
                 "AND NOT EXISTS (SELECT 1 FROM SdlStockTake T WHERE T.ScheduleID=@p0 AND T.ProductID=@p1)", pScheduleID, pProductID, pActiveUserID);
        }

        public bool RemoveProductFromStockList(int pScheduleID, int pProductID)
        {
            return exec("DELETE FROM SdlStockTake WHERE ScheduleID=@p0 AND ProductID=@p1", pScheduleID, pProductID) > 0;
        }

        /// <summary>The list is made: each product's balance and cost as they stand now, and who made it when.</summary>
        public void SaveStockTakeList(int pScheduleID, int pActiveUserID, int pStorageAreasID)
        {
            int areaID = pStorageAreasID > 0 ? pStorageAreasID : scalarInt("SELECT StorageAreaID FROM SdlStockSchedule WHERE ScheduleID=@p0", pScheduleID);
            foreach (DataRow row in table("SELECT ProductID FROM SdlStockTake WHERE ScheduleID=@p0", pScheduleID).Rows)
            {
                int productID = Convert.ToInt32(row[0]);
                exec("UPDATE SdlStockTake SET StorageAreaID=@p2,BalanceAvailable=@p3,CostPrice=(SELECT CostPrice FROM SdlProducts WHERE ProductID=@p1) WHERE ScheduleID=@p0 AND ProductID=@p1",
                     pScheduleID, productID, areaID, GetProductBalanceInStorageArea(productID, areaID));
            }
            exec("UPDATE SdlStockSchedule SET StockListDateTime=@p1,StockListUserID=@p2 WHERE ScheduleID=@p0", pScheduleID, DateTime.Now, pActiveUserID);
        }

        /// <summary>The count of one product (pAmount, in its small measure) at pDate, beside the balance it had then.</summary>
        public bool SaveStockTakeRecording(int pStockTakeScheduleID, int pProductID, int pActiveUserID, DateTime pDate, decimal pAmount, int pStorageAreaID)
        {
            AddProductToStockList(pStockTakeScheduleID, pActiveUserID, pProductID);
            return exec("UPDATE SdlStockTake SET UnitsRecorded=@p2,StockTakeDateTime=@p3,UserID=@p4,StorageAreaID=@p5,BalanceAvailable=@p6 WHERE ScheduleID=@p0 AND ProductID=@p1",
                pStockTakeScheduleID, pProductID, pAmount, pDate, pActiveUserID, pStorageAreaID, GetStockOnHandForProductForDate(pProductID, pStorageAreaID, pDate, pStockTakeScheduleID)) > 0;
        }

        public void CompleteStockTakeSchedule1(int pScheduleID, int pActiveUserID, DateTime pRecordedAt)
        {
            exec("UPDATE SdlStockSchedule SET IsCompleted=1,StockTakenDateTime=@p1,StockTakenUserID=@p2 WHERE ScheduleID=@p0", pScheduleID, pRecordedAt, pActiveUserID);
        }

        public bool CompleteStockTakeSchedule(int pStockTakeScheduleID, int pActiveUserID)
        {
            return exec("UPDATE SdlStockSchedule SET IsCompleted=1,StockTakenDateTime=ISNULL(StockTakenDateTime,@p1),StockTakenUserID=ISNULL(StockTakenUserID,@p2) WHERE ScheduleID=@p0",
                pStockTakeScheduleID, DateTime.Now, pActiveUserID) > 0;
        }

        #endregion

        /// <summary>Starts (or moves on) the sequence (SsSequences) BelraBex numbers pTable's rows from, after its highest pKey.</summary>
        private static void sequence(string pTable, string pKey)
        {
            ensureSequence(pTable, pKey);
        }
    }
}
