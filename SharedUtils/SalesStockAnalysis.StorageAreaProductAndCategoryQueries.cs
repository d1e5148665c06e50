/*
 * Builds and runs the stock-movement queries behind the sales stock analysis form.
 * createByStorageAreaProduct runs a one-product, one-storage-area query itself and maps its single
 * row into a StockCloseByStorageAreaStruct. getByCategorySQL and getByCategoryRecipesSQL only
 * return SQL text: the first gives one aggregated row per non-recipe product and category, the
 * second one row per recipe sale transaction. mergeByCategoryRecipesToProducts reads the recipe
 * rows by column position and adds each recipe's ingredient usage into the product table. All of
 * them read the recon IDs in mDayEndAnalysisDetails and rely on the caller's parameter list for
 * dates and recon IDs, and the category SQL also follows the category combo box and check boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    /// <summary>
    /// This is the Sales Stock Analysis implementation.
    /// </summary>
    public partial class SalesStockAnalysis : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Create a by product struct.
        /// </summary>
        /// <param name="productDetails">Product details</param>
        /// <param name="pParams">The parameters</param>
        /// <returns>Returns the stock close struct</returns>
        private StockCloseByStorageAreaStruct createByStorageAreaProduct(SalesStockAnalysis.ProductDetails productDetails, List<DBParam> pParams)
        {
            // If the query returns no row, this default instance is what gets returned, apart from
            // the small-unit cost step below.
            var productStorageAreaStruct =  new StockCloseByStorageAreaStruct();
            // Opening stock is chosen in three ways. With a previous recon, it is that recon's
            // closing stock. Without one, it is current goods on hand when FirstSalesReconID is
            // above 1. Otherwise it is a literal 0. Every branch ends up named OpeningStock, so
            // the column position does not change.
            string sql = " SELECT";
            // Stock rows for a small product are read under its master product ID (the CAST CASE).
            // A small unit therefore reports its master's stock figures.
            if (mDayEndAnalysisDetails.PreviousSalesReconID > 0) //--------------------------------------Previous ReconID = 0, This occurs when there is no recon ID
                                                                 { sql += " ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdClosingStock.StorageAreaID=@StorageAreaID),0) AS OpeningStock"; }
            else //when no old recon sel opening balance to blanck
            {
                // This test is strict. A FirstSalesReconID of exactly 1 falls through to the zero
                // branch, not to goods on hand.
                if (mDayEndAnalysisDetails.FirstSalesReconID > 1 ) //set opening balance to current balance
                {
                    // The alias is added after the if/else at the join point below, so both inner
                    // branches share it.
                    sql += " ISNULL((SELECT SUM(SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdlGoodsOnHand.StorageAreaID=@StorageAreaID),0)";
                }
                else //nothing just set it to 0
                {
                    // The leading space keeps the literal apart from the SELECT keyword.
                    sql += " 0";
                }
                // The alias is appended here once for both inner branches. Adding it inside a
                // branch as well would duplicate it.
                sql += " AS OpeningStock";
            }
            // The column order here fixes the row indexes read below, from OpeningStock at 0 to
            // SellingPrice at 15. Date windows exclude @StartDate and include @EndDate, so a
            // receipt stamped exactly at @StartDate is left out. ClosingStock has no ISNULL and
            // can come back NULL. Transfers, issues and stock takes match P.ProductID directly,
            // while stock, purchases and cost use the master ID for small products. The FOR XML
            // PATH('') columns join IDs or reasons with ", ", for example areas 3 and 7 give "3,
            // 7, ".
            sql += ",(SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID = @LastSalesReconID AND SdClosingStock.ProductID = (CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT))\tAND SdClosingStock.StorageAreaID = @StorageAreaID) AS ClosingStock,(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived - SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID = (CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.StorageAreaID = @StorageAreaID AND SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate)) AS PurchasedUnits,(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = P.ProductID AND SdlIssuedStock.StorageAreaID = @StorageAreaID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock,(SELECT SUM(STransfOut.Units) FROM SdlStockTransfer STransfOut WHERE STransfOut.ProductID = P.ProductID AND STransfOut.FromStorageAreaID = @StorageAreaID AND STransfOut.TransferDate > @StartDate AND STransfOut.TransferDate <= @EndDate) AS UnitsTransferedTo,(SELECT CAST(STransfOut.ToStorageAreaID AS NVARCHAR) + ', ' as [text()] FROM SdlStockTransfer STransfOut WHERE STransfOut.ProductID = P.ProductID AND STransfOut.FromStorageAreaID = @StorageAreaID AND STransfOut.TransferDate > @StartDate AND STransfOut.TransferDate <= @EndDate FOR XML PATH('')) AS TransferedToStorageArea,(SELECT SUM(STransfIn.Units)  FROM SdlStockTransfer STransfIn WHERE STransfIn.ProductID = P.ProductID AND STransfIn.ToStorageAreaID = @StorageAreaID AND STransfIn.TransferDate > @StartDate AND STransfIn.TransferDate <= @EndDate) AS UnitsTransferedFrom,(SELECT CAST(STransfIn.FromStorageAreaID AS NVARCHAR) + ', ' as [text()] FROM SdlStockTransfer STransfIn WHERE STransfIn.ProductID = P.ProductID AND STransfIn.ToStorageAreaID = @StorageAreaID AND STransfIn.TransferDate > @StartDate AND STransfIn.TransferDate <= @EndDate FOR XML PATH('')) AS RecievedFromStorageArea,(SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = P.ProductID AND STV.StorageAreaID = @StorageAreaID ) AS Variance,(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = P.ProductID AND ST.StorageAreaID = @StorageAreaID FOR XML PATH('')) AS VarianceReason,(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = P.ProductID AND STC.StorageAreaID = @StorageAreaID) AS VarianceCostUnit,P.IsSmallProduct AS SmallerUnit,P.MasterProductID AS MaterProductID,P.SmallUnitProductID AS SmallUnitProductID,(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND CS.StorageAreaID = @StorageAreaID AND (CS.DayEndID >= @FirstSalesReconID) AND(CS.DayEndID <= @LastSalesReconID)) AS CostPrice,(SELECT AVG(SxTransactionRecipeProducts.SellingPrice) FROM SxTransactionRecipeProducts WHERE SxTransactionRecipeProducts.TransactionID=@TransactionID AND SxTransactionRecipeProducts.ProductID=P.ProductID) AS SellingPrice FROM SdlProducts P WHERE P.ProductID=@ProductID";
            // The parameters are copied into a new array and list, so the Add and RemoveAll calls
            // below change only this method's list and leave pParams with its entries.
            var dbParams = new DBParam[pParams.Count];
            pParams.CopyTo(dbParams);
            List<DBParam> dbParams2 = dbParams.ToList();
            // @ProductID and @TransactionID are added per call. SellingPrice reads the
            // recipe-product selling price for this product within that one transaction.
            var param = new DBParam() { Name = "@ProductID", DBType = SqlDbType.Int, Value = productDetails.ProductID };
            dbParams2.Add(param);
            param = new DBParam() { Name = "@TransactionID", DBType = SqlDbType.Int, Value = productDetails.TransactionID };
            dbParams2.Add(param);
            // Any @StorageAreaID supplied by the caller is removed first. This way the product's
            // own storage area is used and the name is not declared twice.
            dbParams2.RemoveAll(P => P.Name == "@StorageAreaID");
            param = new DBParam() { Name = "@StorageAreaID", DBType = SqlDbType.Int, Value = productDetails.StorageAreaID };
            dbParams2.Add(param);
            string paramString = SdlDB.GetSQLParamString(dbParams2);
            // The query runs with the merged list, so @StartDate, @EndDate, the recon IDs and
            // @PreviousSalesReconID must already be in pParams.
            DataTable dataTableProductByStorageArea = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dbParams2));
            // Only the first row is read. The filter is a single P.ProductID from SdlProducts.
            if (dataTableProductByStorageArea.Rows.Count > 0)
            {
                // The indexes follow the SELECT order. Inserting a column in the SQL shifts every
                // later index. IsRecipe is fixed at false and CountTrans at 1 for rows built here.
                productStorageAreaStruct = new StockCloseByStorageAreaStruct
                {
                    ProductID = productDetails.ProductID,
                    StorageAreaID = productDetails.StorageAreaID,
                    OpeningStock = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][0]),
                    ClosingStock = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][1]),
                    PurchasedUnits = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][2]),
                    IssuedStock = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][3]),
                    UnitsTransferedToStorageArea = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][4]),
                    TransferedToStorageAreaIDs = SdlDB.SQLGetString(dataTableProductByStorageArea.Rows[0][5]),
                    UnitsRecievedFromStorageArea = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][6]),
                    RecievedFromStorageAreaIDs = SdlDB.SQLGetString(dataTableProductByStorageArea.Rows[0][7]),
                    Variance = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][8]),
                    VarianceReason = SdlDB.SQLGetString(dataTableProductByStorageArea.Rows[0][9]),
                    VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][10]),
                    IsSmallerUnit = SdlDB.SQLGetBoolean(dataTableProductByStorageArea.Rows[0][11]),
                    MaterProductID = SdlDB.SQLGetId(dataTableProductByStorageArea.Rows[0][12]),
                    SmallUnitProductID = SdlDB.SQLGetId(dataTableProductByStorageArea.Rows[0][13]),
                    CostPrice = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][14]),
                    AverageSellingPrice = SdlDB.SQLGetDecimal(dataTableProductByStorageArea.Rows[0][15]),
                    IsRecipe = false,
                    CountTrans = 1
                };
            }

            // For a small unit, CostPrice holds the averaged closing-stock cost of the master
            // product, because the SQL matched CS.ProductID to the master ID. That value is
            // converted here.
            if (productStorageAreaStruct.IsSmallerUnit)
            {
                // Both products come from the cache, the master through MaterProductID and the
                // small unit through the struct's own ProductID. getSmallerUnitCostPrice then
                // replaces CostPrice with its result.
                BrameviaProduct productMaster = SdlCache.GetProduct(productStorageAreaStruct.MaterProductID);
                BrameviaProduct productSmaller = SdlCache.GetProduct(productStorageAreaStruct.ProductID);
                productStorageAreaStruct.CostPrice = getSmallerUnitCostPrice(productMaster, productSmaller, productStorageAreaStruct.CostPrice);
            }
            // The row values are returned. If there was no row, the struct keeps its defaults.
            return productStorageAreaStruct;
        }
        /// <summary>
        /// Gets the SQL for by category
        /// </summary>
        /// <param name="pUpdatedStock">True if we need only the updated stock else false</param>
        /// <returns>Returns the query string</returns>
        private string getByCategorySQL(bool pUpdatedStock)
        {
            // Opening and closing stock here are not filtered by storage area, so they sum every
            // storage area for the product or its master.
            string sql = "SELECT DISTINCT SdlProducts.ProductID,T.CategoryID AS CategoryID";
            // The comment on the previous-recon branch applies here too. The difference is that
            // the SUM spans all storage areas of the product or its master.
            if (mDayEndAnalysisDetails.PreviousSalesReconID > 0) //--------------------------------------Previous ReconID = 0, This occurs when there is no recon ID
                                                                 { sql += ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS OpeningStock"; }
            else //when no old recon sel opening balance to blanck
            {
                // As in the storage-area query, a FirstSalesReconID of 1 or less gives an opening
                // stock of 0.
                if (mDayEndAnalysisDetails.FirstSalesReconID>1) //set opening balance to current balance
                {
                    sql += "," + "ISNULL((SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0)";
                }
                else //nothing just set it to 0
                {
                    sql += "," + "0";
                }
                sql += " AS OpeningStock";
            }
            // Reversed transactions count negatively in Sales, so a sale of 5 reversed within the
            // same recon range nets to 0. Purchases skip goods-received orders whose number starts
            // with 'LORDALIA VARIANCE'. Product types flagged IsMiniBar are treated as
            // stock-updated whatever T.StockUpdated holds, so they only appear in the
            // pUpdatedStock = true query. Only products with ID 1000 or more, in forecourt product
            // types and not recipes, are returned. Recipes come from getByCategoryRecipesSQL.
            // StockUpdated is a constant column echoing pUpdatedStock, so rows can be told apart
            // after the two result sets are combined.
            sql += ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID=@LastSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct="+SdlDB.SQLBoolean(true)+" THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS ClosingStock,(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived - SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID = SdlProducts.ProductID AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate AND SdlGoodsReceivedHeader.OrderNumber NOT LIKE 'LORDALIA VARIANCE%')) AS PurchasedUnits,CAST(SUM(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END)) AS DECIMAL) AS Sales,0 AS TotalSalesInOtherCategories,(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = SdlProducts.ProductID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock,(SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = SdlProducts.ProductID) AS Variance,(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = SdlProducts.ProductID FOR XML PATH('')) AS VarianceReason,(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = SdlProducts.ProductID) AS VarianceCostUnit,(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct="+SdlDB.SQLBoolean(true)+" THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT)) AND (CS.DayEndID >= @FirstSalesReconID) AND (CS.DayEndID <= @LastSalesReconID)) AS CostPrice,(SELECT (SUM(TAV.Amount) / SUM(TAV.Quantity)) FROM SdTransactions TAV WHERE TAV.ProductID=SdlProducts.ProductID AND TAV.SalesReconID >= @FirstSalesReconID AND TAV.SalesReconID <= @LastSalesReconID AND TAV.DateEffective > @StartDate AND TAV.DateEffective <= @EndDate AND TAV.Cancel_TransactionID IS NULL) AS AverageSellingPrice,SdlProducts.Name AS ProductName,CAST((CASE WHEN SdlProducts.IsSmallProduct = "+SdlDB.SQLBoolean(true)+" THEN "+SdlDB.SQLBoolean(true)+" ELSE SdlProducts.StockItem END) AS INT) AS IsStockItem,SdlProducts.IsSmallProduct AS SmallerUnit,SdlProducts.MasterProductID AS MaterProductID,SdlProducts.SmallUnitProductID AS SmallUnitProductID,SdlProducts.IsRecipe AS IsRecipe,COUNT(T.CostPrice) AS CountTrans" + (pUpdatedStock ? "," + SdlDB.SQLBoolean(true) : "," + SdlDB.SQLBoolean(false)) +" AS StockUpdated,(SELECT CAST(SUM(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=SdlProducts.ProductID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID))  AS StockLoss" + (checkBoxGroupBySubCategory.Checked? ",(CASE WHEN ((T.CategoryID IS NOT NULL AND T.CategoryID > 0) AND (SdlProducts.SubCategoryID IS NOT NULL OR SdlProducts.SubCategoryID2 IS NOT NULL OR SdlProducts.SubCategoryID3 IS NOT NULL OR SdlProducts.SubCategoryID4 IS NOT NULL OR SdlProducts.SubCategoryID5 IS NOT NULL)) THEN (SELECT SC.SubCategoryID FROM SdlSubCategories SC WHERE (SC.ProductTypeID=T.CategoryID AND (SC.SubCategoryID=SdlProducts.SubCategoryID OR SC.SubCategoryID=SdlProducts.SubCategoryID2 OR SC.SubCategoryID=SdlProducts.SubCategoryID3 OR SC.SubCategoryID=SdlProducts.SubCategoryID4 OR SC.SubCategoryID=SdlProducts.SubCategoryID5))) ELSE NULL END) AS SubCategory" : "")+" FROM SdlProducts LEFT JOIN SdTransactions T ON ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR (T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) AND T.ProductID IS NOT NULL AND (SELECT SdlProductTypes.ProductTypeType FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID IN (SELECT SdlProducts.ProductTypeID FROM SdlProducts WHERE SdlProducts.ProductID = T.ProductID))=" + (int)ProductTypes.ProductType.FORECOURT + " AND T.CategoryID IS NOT NULL AND SdlProducts.ProductID = T.ProductID WHERE SdlProducts.ProductID >= 1000 AND (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = "+SdlDB.SQLBoolean(true)+" THEN "+SdlDB.SQLBoolean(true)+" ELSE ISNULL(T.StockUpdated, "+SdlDB.SQLBoolean(false)+") END)=" + (pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)) + " AND T.CategoryID IS NOT NULL AND SdlProducts.IsRecipe="+ SdlDB.SQLBoolean(false);
            // @ProductTypeID is only referenced when a category is picked in the first combo box.
            // The caller must then include it in the parameters, or the query fails on an
            // undeclared variable.
            if (getSelectedComboBoxItem(0) > 0)
            {
                sql += " AND T.CategoryID=@ProductTypeID";
            }
            // This repeats the IsStockItem expression, so small products always pass and other
            // products pass only when StockItem is set.
            if (checkBoxExcludeNonStock.Checked) sql += " AND CAST((CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE SdlProducts.StockItem END) AS INT)= " + SdlDB.SQLBoolean(true);
            // The subcategory columns join the GROUP BY only when the SubCategory column was
            // selected, and ORDER BY SubCategory is added under the same check. The WHERE clause
            // keeps IsRecipe false, so the IsRecipe DESC key does not reorder anything here.
            sql += " GROUP BY SdlProducts.ProductID,SdlProducts.IsSmallProduct,SdlProducts.MasterProductID,SdlProducts.SmallUnitProductID,SdlProducts.StockItem,SdlProducts.IsRecipe,SdlProducts.ProductTypeID,SdlProducts.Name,T.CategoryID" + (checkBoxGroupBySubCategory.Checked ? ",SdlProducts.SubCategoryID,SdlProducts.SubCategoryID2,SdlProducts.SubCategoryID3,SdlProducts.SubCategoryID4,SdlProducts.SubCategoryID5" : "") + " ORDER BY SdlProducts.IsRecipe DESC,CategoryID" + (checkBoxGroupBySubCategory.Checked ? ",SubCategory" : "") + ",ProductName,SdlProducts.ProductID";
            // The string is returned without being run. Its parameters come from the caller's list
            // at execution.
            return sql;
        }
        private string getByCategoryRecipesSQL(bool pUpdatedStock)
        {
            // mergeByCategoryRecipesToProducts reads these columns by position: 0 ProductID, 1
            // CategoryID, 2 Sales, 6 StockUpdated, 7 SubCategory, 8 StockLoss, 9 DateCreated, 10
            // IsStockItem, 11 TransactionID, 12 StorageAreaID. SubCategory is selected whatever
            // the check box says, so position 7 stays fixed. Cancelled transactions get 0 for
            // sales, cost and selling price. Only they get a StockLoss, which is the average
            // quantity over all matching stock-loss transactions for the product in the date
            // range.
            string sql = "SELECT SdlProducts.ProductID,T.CategoryID AS CategoryID,(CASE WHEN T.Cancel_TransactionID IS NULL THEN CAST(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END) AS DECIMAL) ELSE 0 END) AS Sales,(CASE WHEN T.Cancel_TransactionID IS NULL THEN T.CostPrice ELSE 0 END) AS CostPrice,(CASE WHEN T.Cancel_TransactionID IS NULL THEN (T.Amount / T.Quantity) ELSE 0 END) AS AverageSellingPrice,SdlProducts.Name AS ProductName" + (pUpdatedStock ? "," + SdlDB.SQLBoolean(true) : "," + SdlDB.SQLBoolean(false)) + " AS StockUpdated,(CASE WHEN ((T.CategoryID IS NOT NULL AND T.CategoryID > 0) AND (SdlProducts.SubCategoryID IS NOT NULL OR SdlProducts.SubCategoryID2 IS NOT NULL OR SdlProducts.SubCategoryID3 IS NOT NULL OR SdlProducts.SubCategoryID4 IS NOT NULL OR SdlProducts.SubCategoryID5 IS NOT NULL)) THEN (SELECT SC.SubCategoryID FROM SdlSubCategories SC WHERE (SC.ProductTypeID=T.CategoryID AND (SC.SubCategoryID=SdlProducts.SubCategoryID OR SC.SubCategoryID=SdlProducts.SubCategoryID2 OR SC.SubCategoryID=SdlProducts.SubCategoryID3 OR SC.SubCategoryID=SdlProducts.SubCategoryID4 OR SC.SubCategoryID=SdlProducts.SubCategoryID5))) ELSE NULL END) AS SubCategory,(CASE WHEN T.Cancel_TransactionID IS NULL THEN 0 ELSE (SELECT CAST(SUM(SLT.Quantity)/COUNT(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=SdlProducts.ProductID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID)) END) AS StockLoss,T.DateCreated,CAST((CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE (CASE WHEN SdlProducts.IsRecipe = "+ SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) +" ELSE SdlProducts.StockItem END) END) AS INT) AS IsStockItem,T.TransactionID AS TransactionID,T.StorageAreaID AS StorageAreaID FROM SdlProducts INNER JOIN SdTransactions T ON (  ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR(T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) OR (T.TransactionID IN(SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SL.StorageAreaID = T.StorageAreaID AND SL.ProductID = T.ProductID AND SL.DateCreated >= @StartDate AND SL.DateCreated <= @EndDate)) ) AND T.ProductID IS NOT NULL AND (SELECT SdlProductTypes.ProductTypeType FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID IN (SELECT SdlProducts.ProductTypeID FROM SdlProducts WHERE SdlProducts.ProductID = T.ProductID))=" + (int)ProductTypes.ProductType.FORECOURT + " AND T.CategoryID IS NOT NULL AND SdlProducts.ProductID = T.ProductID WHERE SdlProducts.ProductID >= 1000" + @" AND (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE ISNULL(T.StockUpdated, " + SdlDB.SQLBoolean(false) + @") END)=" + (pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)) + " AND T.CategoryID IS NOT NULL AND SdlProducts.IsRecipe=" + SdlDB.SQLBoolean(true);
            // The same @ProductTypeID rule applies as in getByCategorySQL.
            if (getSelectedComboBoxItem(0) > 0)
            {
                sql += " AND T.CategoryID=@ProductTypeID";
            }
            // Recipes count as stock items in this expression, so this filter keeps every recipe
            // row and every small product.
            if (checkBoxExcludeNonStock.Checked) sql += " AND CAST((CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE (CASE WHEN SdlProducts.IsRecipe = "+ SdlDB.SQLBoolean(true) +" THEN " + SdlDB.SQLBoolean(true) + " ELSE SdlProducts.StockItem END) END) AS INT)= " + SdlDB.SQLBoolean(true);
            // The GROUP BY also lists the subcategory and transaction columns, so rows do not
            // merge across transactions. That keeps one row per recipe sale for the merge.
            sql += " GROUP BY SdlProducts.ProductID,T.CategoryID,T.Quantity,T.Amount,T.Reversed_SalesReconID,SdlProducts.Name,SdlProducts.IsSmallProduct,SdlProducts.IsRecipe,SdlProducts.StockItem,T.DateCreated,SdlProducts.SubCategoryID,SdlProducts.SubCategoryID2,SdlProducts.SubCategoryID3,SdlProducts.SubCategoryID4,SdlProducts.SubCategoryID5,T.CostPrice,T.TransactionID,T.StorageAreaID,T.Cancel_TransactionID ORDER BY SdlProducts.IsRecipe DESC,CategoryID,SubCategory,ProductName,SdlProducts.ProductID";
            return sql;
        }
        /// <summary>
        /// Merge the by category recipe products to products
        /// </summary>
        /// <param name="pDataTableProducts">Product list</param>
        /// <param name="pDataTableRecipes">Recipe list</param>
        /// <param name="pParams">The parameter</param>
        /// <returns>Returns the data table</returns>
        private DataTable mergeByCategoryRecipesToProducts(DataTable pDataTableProducts, DataTable pDataTableRecipes, List<DBParam> pParams)
        {
            // Each recipe transaction row is expanded into its ingredients. Every ingredient's
            // usage is added to the matching product row in pDataTableProducts, or a new row is
            // added for it.
            for (int i = 0; i < pDataTableRecipes.Rows.Count; i++)
            {
                DataRow rowRet = pDataTableRecipes.Rows[i];
                // The recipe is loaded for the product in column 0 using the transaction's
                // DateCreated from column 9.
                RecipeStruct recipe = SdlDB.DBServer.LoadRecipe(Convert.ToInt32(rowRet[0]), Convert.ToDateTime(rowRet[9]));
                // If a recipe has no ingredients, its transaction adds nothing and the table is
                // not committed for that row.
                if (recipe.Products.Count > 0)
                {
                    foreach (var rp in recipe.Products)
                    {
                        bool foundRow = false;
                        // Rows.Count is re-read on every pass. Rows added for earlier ingredients
                        // or recipes are therefore searched too.
                        for (int j = 0; j < pDataTableProducts.Rows.Count; j++)
                        {
                            // Each product row goes through mapToByCategoryStruct for the
                            // comparison. The row is written back only when it matches.
                            var stockByCategoryStruct = mapToByCategoryStruct(pDataTableProducts.Rows[j]);
                            // Rows match on ingredient product and recipe category, and on
                            // subcategory too when grouping is on. With grouping off, the first
                            // row with the same product and category takes the usage.
                            if (stockByCategoryStruct.ProductID == rp.ProductId && stockByCategoryStruct.CategoryID == SdlDB.SQLGetId(rowRet[1]) && (checkBoxGroupBySubCategory.Checked ? stockByCategoryStruct.SubCategoryID == SdlDB.SQLGetId(rowRet[7]) : true))
                            {
                                // The sales figure from before the increase is kept. The cost step
                                // below works from the increment and reweights by it.
                                var previousSales = stockByCategoryStruct.Sales;
                                // Ingredient usage equals units per recipe times recipe sales. For
                                // example, 2 units in a recipe sold 3 times adds 6. A reversed
                                // sale of 3 subtracts 6, and a cancelled transaction adds 0.
                                stockByCategoryStruct.Sales += rp.Units * SdlDB.SQLGetDecimal(rowRet[2]);
                                // Cost is looked up per recipe transaction and storage area
                                // (columns 11 and 12) for the units this recipe transaction used.
                                var cpsp =  getRecipeProductCostSellingPrice(SdlDB.SQLGetId(rowRet[11]), rp.ProductId, stockByCategoryStruct.Sales - previousSales, SdlDB.SQLGetId(rowRet[12]));
                                // The recipe's per-unit cost times the units it used is added to
                                // the row's existing total cost (per-unit cost times previous
                                // sales) and then divided by total sales to get a per-unit figure.
                                // For example, 10 + 3 x 2 over 8 units gives 2. When sales are
                                // zero or negative the summed value is left undivided.
                                stockByCategoryStruct.CostPrice = stockByCategoryStruct.CostPrice * Convert.ToDecimal(previousSales) + Convert.ToDecimal(cpsp[0]) * (stockByCategoryStruct.Sales - previousSales);
                                // The division happens only for positive sales, which avoids
                                // dividing by zero.
                                decimal sales=Convert.ToDecimal(stockByCategoryStruct.Sales);
                                if(sales > 0)
                                    stockByCategoryStruct.CostPrice = stockByCategoryStruct.CostPrice / sales;
                                // A row that receives recipe usage has its average selling price
                                // set to 0, for both matched and new rows.
                                stockByCategoryStruct.AverageSellingPrice = 0;
                                // The stock loss in column 8 is scaled by the ingredient's units,
                                // the same way sales are.
                                stockByCategoryStruct.StockLoss += rp.Units * SdlDB.SQLGetDecimal(rowRet[8]);
                                object[] dataRow = mapToByCategoryDataRow(stockByCategoryStruct);
                                // The whole row is replaced through ItemArray.
                                // mapToByCategoryDataRow must therefore return values in the
                                // table's column order.
                                pDataTableProducts.Rows[j].ItemArray = dataRow;
                                foundRow = true;
                                // Only the first matching row is updated for each ingredient.
                                break;
                            }
                        }
                        // If no row matches, a row for the ingredient is built from
                        // createByCategoryProduct and appended.
                        if (!foundRow)
                        {
                            // The ingredient takes the recipe row's category and transaction ID.
                            // Convert.ToInt32 is safe for the category because the recipe SQL
                            // requires T.CategoryID IS NOT NULL.
                            SalesStockAnalysis.ProductDetails productDetails2 = new SalesStockAnalysis.ProductDetails() { ProductID = rp.ProductId, CategoryID = Convert.ToInt32(rowRet[1]), TransactionID = Convert.ToInt32(rowRet[11]) };
                            StockCloseByCategoryStruct stockByCategoryStructNew = createByCategoryProduct(productDetails2, pParams);
                            // StockUpdated, IsStockItem and, when grouping, SubCategory are copied
                            // from the recipe row. This lets the new row sort and filter with its
                            // recipe.
                            stockByCategoryStructNew.StockUpdated = SdlDB.SQLGetBoolean(rowRet[6]);
                            stockByCategoryStructNew.ProductName = SdlCache.GetProductName(rp.ProductId);
                            stockByCategoryStructNew.IsStockItem = SdlDB.SQLGetBoolean(rowRet[10]);
                            if (checkBoxGroupBySubCategory.Checked)
                            {
                                stockByCategoryStructNew.SubCategoryID = SdlDB.SQLGetId(rowRet[7]);
                            }
                            // Recipe usage is added on top of whatever Sales
                            // createByCategoryProduct returned.
                            stockByCategoryStructNew.Sales += rp.Units * SdlDB.SQLGetDecimal(rowRet[2]);
                            // When no positive cost came back, the product's current cost price is
                            // looked up for the total sales at the recipe's storage area from
                            // column 12.
                            if (stockByCategoryStructNew.CostPrice <= decimal.Zero)
                            {
                                stockByCategoryStructNew.CostPrice = SdlDB.DBServer.GetProductCurrentCostPrice(SdlCache.GetProduct(rp.ProductId), stockByCategoryStructNew.Sales, SdlDB.SQLGetId(rowRet[12]));
                            }
                            stockByCategoryStructNew.AverageSellingPrice = 0;
                            stockByCategoryStructNew.StockLoss += rp.Units * SdlDB.SQLGetDecimal(rowRet[8]);
                            object[] dataRow = mapToByCategoryDataRow(stockByCategoryStructNew);
                            // The appended row is visible to later ingredients and recipe rows. A
                            // later recipe using the same ingredient and category updates this row
                            // instead of adding another.
                            pDataTableProducts.Rows.Add(dataRow);
                        }
                    }
                    // Changes are committed once per recipe row that has ingredients, so added and
                    // modified rows are marked unchanged.
                    pDataTableProducts.AcceptChanges();
                }
            }
            // The same table instance that came in is returned, now changed.
            return pDataTableProducts;
        }
    }
}
