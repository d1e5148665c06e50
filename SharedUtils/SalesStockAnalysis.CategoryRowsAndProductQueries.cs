/*
 * Builds and maps the rows of a stock-against-sales analysis, both per category and per product.
 * By-category rows move between a DataRow, a StockCloseByCategoryStruct and an object array in one
 * fixed column order. A 23rd sub-category column is present only while the group-by-subcategory
 * box is checked. createByCategoryProduct fills one such struct for a single product with its own
 * query. The by-product path runs two queries, one aggregating non-recipe products and one listing
 * recipe transactions one row each, and mergeByProductRecipesToProducts then spreads each recipe
 * sale onto its ingredients' product rows. Every query expects the caller to supply
 * @FirstSalesReconID, @LastSalesReconID, @StartDate and @EndDate, plus the other parameters each
 * one names.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public partial class SalesStockAnalysis : FormTemplate
    {
        /// <summary>
        /// Reads a by-category row by position, so the columns must come in this exact order, the
        /// same one mapToByCategoryDataRow writes. Column 22 is read only while
        /// checkBoxGroupBySubCategory is checked, so a 22-column row is enough otherwise. When the
        /// box is unchecked, SubCategoryID is set to -2. The SdlDB.SQLGet helpers turn each cell
        /// into the field's type.
        /// </summary>
        private SalesStockAnalysis.StockCloseByCategoryStruct mapToByCategoryStruct(DataRow pDataRow)
        {
            return new SalesStockAnalysis.StockCloseByCategoryStruct
            {
                ProductID = SdlDB.SQLGetId(pDataRow[0]),
                CategoryID = SdlDB.SQLGetId(pDataRow[1]),
                OpeningStock = SdlDB.SQLGetDecimal(pDataRow[2]),
                ClosingStock = SdlDB.SQLGetDecimal(pDataRow[3]),
                PurchasedUnits = SdlDB.SQLGetDecimal(pDataRow[4]),
                Sales = SdlDB.SQLGetDecimal(pDataRow[5]),
                TotalSalesInOtherCategories = SdlDB.SQLGetDecimal(pDataRow[6]),
                IssuedStock = SdlDB.SQLGetDecimal(pDataRow[7]),
                Variance = SdlDB.SQLGetDecimal(pDataRow[8]),
                VarianceReason = SdlDB.SQLGetString(pDataRow[9]),
                VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(pDataRow[10]),
                CostPrice = SdlDB.SQLGetDecimal(pDataRow[11]),
                AverageSellingPrice = SdlDB.SQLGetDecimal(pDataRow[12]),
                ProductName = SdlDB.SQLGetString(pDataRow[13]),
                IsStockItem = SdlDB.SQLGetBoolean(pDataRow[14]),
                IsSmallerUnit = SdlDB.SQLGetBoolean(pDataRow[15]),
                MaterProductID = SdlDB.SQLGetId(pDataRow[16]),
                SmallUnitProductID = SdlDB.SQLGetId(pDataRow[17]),
                IsRecipe = SdlDB.SQLGetBoolean(pDataRow[18]),
                CountTrans = SdlDB.SQLGetId(pDataRow[19]),
                StockUpdated = SdlDB.SQLGetBoolean(pDataRow[20]),
                StockLoss = SdlDB.SQLGetDecimal(pDataRow[21]),
                SubCategoryID = checkBoxGroupBySubCategory.Checked ? SdlDB.SQLGetId(pDataRow[22]) : -2
            }; 
        }
        /// <summary>
        /// Inverse of mapToByCategoryStruct: lays a struct out as row values in the same column
        /// order. The checkbox state decides whether a 23rd SubCategoryID value is written.
        /// </summary>
        private object[] mapToByCategoryDataRow(SalesStockAnalysis.StockCloseByCategoryStruct pProdStruct)
        {
            // With sub-categories on, the array is sized from the struct's public fields whose
            // names don't begin with Unknown and is pre-filled with their values by reflection; it
            // needs at least 23 entries for the writes below. Slots 0 to 22 are then overwritten
            // by name, so the reflection order matters only for any slots past 22. With
            // sub-categories off, a plain 22-slot array is used.
            object[] array = checkBoxGroupBySubCategory.Checked ? ((from f in pProdStruct.GetType().GetFields()
                                                                    where !f.Name.StartsWith("Unknown")
                                                                    select f).Select((FieldInfo f) => f.GetValue(pProdStruct)).ToArray<object>()) : new object[22];
            // These are the same positions that mapToByCategoryStruct reads; keep both methods in
            // step when adding or moving a column.
            array[0] = pProdStruct.ProductID;
            array[1] = pProdStruct.CategoryID;
            array[2] = pProdStruct.OpeningStock;
            array[3] = pProdStruct.ClosingStock;
            array[4] = pProdStruct.PurchasedUnits;
            array[5] = pProdStruct.Sales;
            array[6] = pProdStruct.TotalSalesInOtherCategories;
            array[7] = pProdStruct.IssuedStock;
            array[8] = pProdStruct.Variance;
            array[9] = pProdStruct.VarianceReason;
            array[10] = pProdStruct.VarianceCostPerUnitAvg;
            array[11] = pProdStruct.CostPrice;
            array[12] = pProdStruct.AverageSellingPrice;
            array[13] = pProdStruct.ProductName;
            array[14] = pProdStruct.IsStockItem;
            array[15] = pProdStruct.IsSmallerUnit;
            array[16] = pProdStruct.MaterProductID;
            array[17] = pProdStruct.SmallUnitProductID;
            array[18] = pProdStruct.IsRecipe;
            array[19] = pProdStruct.CountTrans;
            array[20] = pProdStruct.StockUpdated;
            array[21] = pProdStruct.StockLoss;
            // Slot 22 exists only in the reflection-sized array, so it is written only on this
            // branch.
            if (checkBoxGroupBySubCategory.Checked)
            {
                array[22] = pProdStruct.SubCategoryID;
            }
            return array;
        }
        /// <summary>
        /// Builds one by-category struct for a single product by running a one-row query for its
        /// stock, purchase, issue, stock-take and price figures. Sales,
        /// TotalSalesInOtherCategories, StockLoss, IsStockItem, StockUpdated and SubCategoryID are
        /// left at their defaults. CountTrans is set to 1 and IsRecipe to false.
        /// </summary>
        private SalesStockAnalysis.StockCloseByCategoryStruct createByCategoryProduct(SalesStockAnalysis.ProductDetails productDetails, List<DBParam> pParams)
        {
            // Starts as the default struct, so a query that returns no rows yields zeros, false
            // and a null reason, and the smaller-unit step below is then skipped.
            SalesStockAnalysis.StockCloseByCategoryStruct stockCloseByCategoryStruct = default(SalesStockAnalysis.StockCloseByCategoryStruct);
            string pSQL = " SELECT";
            // Opening stock depends on where the run sits. With no previous recon ID, a first
            // recon ID of 1 or less gives a literal 0, for example PreviousSalesReconID 0 and
            // FirstSalesReconID 1 give "0 AS OpeningStock". A higher first ID takes the current
            // goods-on-hand balance. Otherwise it is the closing stock recorded at the previous
            // recon, which needs @PreviousSalesReconID.
            if (this.mDayEndAnalysisDetails.PreviousSalesReconID <= 0)
            {
                pSQL += " " + ((this.mDayEndAnalysisDetails.FirstSalesReconID <= 1) ? "0" : ("ISNULL((SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0)")) + " AS OpeningStock";
            }
            else
            {
                pSQL += " ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS OpeningStock";
            }
            // Smaller-unit products read stock, receipts and cost from their master product, so
            // the figures come out in master-product units. Purchases and the averages return NULL
            // when no rows match. Columns 10 and 11 are read below as decimals.
            pSQL = pSQL + ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID = @LastSalesReconID AND SdClosingStock.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS ClosingStock,(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived - SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT)) AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate)) AS PurchasedUnits,(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = SdlProducts.ProductID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock,(SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = SdlProducts.ProductID) AS Variance,(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = SdlProducts.ProductID FOR XML PATH('')) AS VarianceReason,(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = SdlProducts.ProductID) AS VarianceCostUnit, SdlProducts.IsSmallProduct AS SmallerUnit,SdlProducts.MasterProductID AS MaterProductID,SdlProducts.SmallUnitProductID AS SmallUnitProductID,(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT)) AND (CS.DayEndID >= @FirstSalesReconID) AND (CS.DayEndID <= @LastSalesReconID)) AS CostPrice,(SELECT AVG(SxTransactionRecipeProducts.SellingPrice) FROM SxTransactionRecipeProducts WHERE SxTransactionRecipeProducts.TransactionID=@TransactionID AND SxTransactionRecipeProducts.ProductID=SdlProducts.ProductID) AS SellingPrice FROM SdlProducts WHERE SdlProducts.ProductID = @ProductID";
            // ToList makes a new list, so the caller's list does not gain the two parameters added
            // here.
            List<DBParam> productParams = pParams.ToList<DBParam>();
            productParams.Add(new DBParam
            {
                Name = "@ProductID",
                DBType = SqlDbType.Int,
                Value = productDetails.ProductID
            });
            // @TransactionID picks the transaction whose recipe-product selling prices are
            // averaged for the SellingPrice column.
            productParams.Add(new DBParam
            {
                Name = "@TransactionID",
                DBType = SqlDbType.Int,
                Value = productDetails.TransactionID
            });
            // The reads below depend on the SELECT order: OpeningStock, ClosingStock,
            // PurchasedUnits, IssuedStock, Variance, VarianceReason, VarianceCostUnit,
            // SmallerUnit, MaterProductID, SmallUnitProductID, CostPrice, SellingPrice. Only the
            // first row is read.
            DataTable dataSetTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSQL, productParams));
            if (dataSetTable.Rows.Count > 0)
            {
                // ProductID and CategoryID come from productDetails, not from the query.
                stockCloseByCategoryStruct = new SalesStockAnalysis.StockCloseByCategoryStruct
                {
                    ProductID = productDetails.ProductID,
                    CategoryID = productDetails.CategoryID,
                    OpeningStock = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][0]),
                    ClosingStock = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][1]),
                    PurchasedUnits = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][2]),
                    IssuedStock = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][3]),
                    Variance = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][4]),
                    VarianceReason = SdlDB.SQLGetString(dataSetTable.Rows[0][5]),
                    VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][6]),
                    IsSmallerUnit = SdlDB.SQLGetBoolean(dataSetTable.Rows[0][7]),
                    MaterProductID = SdlDB.SQLGetId(dataSetTable.Rows[0][8]),
                    SmallUnitProductID = SdlDB.SQLGetId(dataSetTable.Rows[0][9]),
                    CostPrice = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][10]),
                    AverageSellingPrice = SdlDB.SQLGetDecimal(dataSetTable.Rows[0][11]),
                    CountTrans = 1,
                    IsRecipe = false
                };
            }
            // CostPrice at this point is still the master product's figure.
            // getSmallerUnitCostPrice is given both cached products and that figure, and its
            // result replaces CostPrice.
            if (stockCloseByCategoryStruct.IsSmallerUnit)
            {
                BrameviaProduct masterProduct = SdlCache.GetProduct(stockCloseByCategoryStruct.MaterProductID);
                BrameviaProduct product = SdlCache.GetProduct(stockCloseByCategoryStruct.ProductID);
                stockCloseByCategoryStruct.CostPrice = this.getSmallerUnitCostPrice(masterProduct, product, stockCloseByCategoryStruct.CostPrice);
            }
            return stockCloseByCategoryStruct;
        }
        /// <summary>
        /// Returns SQL that folds each non-recipe product's transactions over the recon range into
        /// one row, for stock-updated or non-stock-updated sales as pUpdatedStock picks. Columns
        /// come out as ProductID, Categories, OpeningStock, ClosingStock, PurchasedUnits, Sales,
        /// NonStockSales, IssuedStock, Variance, VarianceReason, VarianceCostUnit,
        /// AvgCostPriceUnit, AverageSellingPrice, IsStockItem, SmallerUnit, MaterProductID,
        /// SmallUnitProductID, IsRecipe, StockUpdated, CountTrans, ProductName, StockLoss,
        /// SalesAmount and a second IssuedStock.
        /// </summary>
        private string getByProductSQL(bool pUpdatedStock)
        {
            // Categories joins the names of whichever of the product's five category IDs match,
            // each followed by ", ", through FOR XML PATH. For example, types named Bar and Food
            // give a string like "Bar, Food, ".
            string sql = "SELECT P.ProductID,(SELECT SdlProductTypes.Name + ', ' as [text()] FROM SdlProductTypes WHERE (SdlProductTypes.ProductTypeID = P.ProductTypeID OR SdlProductTypes.ProductTypeID = P.CategoryID2 OR SdlProductTypes.ProductTypeID = P.CategoryID3 OR SdlProductTypes.ProductTypeID = P.CategoryID4 OR SdlProductTypes.ProductTypeID = P.CategoryID5) for xml path('')) AS Categories";
            // This is the same opening-stock rule as in createByCategoryProduct, written against
            // alias P. Each branch supplies its own leading comma.
            if (this.mDayEndAnalysisDetails.PreviousSalesReconID <= 0)
            {
                sql += ((this.mDayEndAnalysisDetails.FirstSalesReconID <= 1) ? ",0" : (",ISNULL((SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT))),0)")) + " AS OpeningStock";
            }
            else
            {
                sql += ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN P.MasterProductID ELSE P.ProductID END AS INT))),0) AS OpeningStock";
            }
            // Sales counts reversed transactions as negative. Goods-received orders whose number
            // starts with 'LORDALIA VARIANCE' are left out of purchases. IssuedStock is selected
            // twice; the second one is the issued cost total.
            sql = string.Concat(new object[] { sql, ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID = @LastSalesReconID AND SdClosingStock.ProductID = (CAST(CASE WHEN P.IsSmallProduct =", SdlDB.SQLBoolean(true), " THEN P.MasterProductID ELSE P.ProductID END AS INT))),0) AS ClosingStock,(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived - SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID = (CAST(CASE WHEN P.IsSmallProduct=", SdlDB.SQLBoolean(true), " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate AND SdlGoodsReceivedHeader.OrderNumber NOT LIKE 'LORDALIA VARIANCE%')) AS PurchasedUnits,CAST(SUM(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END)) AS DECIMAL) AS Sales,CAST((SELECT SUM(T2.Quantity) FROM SdTransactions T2 WHERE T2.ProductID = T.ProductID AND T2.StockUpdated = ", SdlDB.SQLBoolean(false), " AND T2.SalesReconID >= @FirstSalesReconID AND T2.SalesReconID <= @LastSalesReconID AND T2.Cancel_TransactionID IS NULL AND T2.StorageAreaID IS NOT NULL) AS DECIMAL) AS NonStockSales,(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = P.ProductID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock,(SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = P.ProductID ) AS Variance,(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = P.ProductID FOR XML PATH('')) AS VarianceReason,(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = P.ProductID) AS VarianceCostUnit,(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN P.IsSmallProduct=", SdlDB.SQLBoolean(true), " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND (CS.DayEndID >= @FirstSalesReconID) AND (CS.DayEndID <= @LastSalesReconID)) AS AvgCostPriceUnit,(SUM(T.Amount) / SUM(T.Quantity)) AS AverageSellingPrice,CAST((CASE WHEN P.IsSmallProduct = ", SdlDB.SQLBoolean(true), " THEN ", SdlDB.SQLBoolean(true), " ELSE P.StockItem END) AS INT) AS IsStockItem,P.IsSmallProduct AS SmallerUnit,P.MasterProductID AS MaterProductID,P.SmallUnitProductID AS SmallUnitProductID,P.IsRecipe AS IsRecipe", pUpdatedStock ? ("," + SdlDB.SQLBoolean(true)) : ("," + SdlDB.SQLBoolean(false)), " AS StockUpdated,COUNT(T.CostPrice) AS CountTrans ,P.Name AS ProductName,(SELECT CAST(SUM(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=P.ProductID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID))  AS StockLoss,CAST(SUM(T.Amount * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END)) AS DECIMAL) AS SalesAmount,(SELECT SUM(SdlIssuedStock.CostPrice * SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = P.ProductID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock" });
            // The LEFT JOIN keeps products with no transaction in range. For them every T column
            // is NULL, the mini-bar lookup yields NULL, and ISNULL makes the stock-updated test
            // false, so such products appear only when pUpdatedStock is false. Transactions in a
            // mini-bar category always count as stock-updated. Only products with ID 1000 and up,
            // that are not recipes and whose main type has ProductTypeType 1, are kept.
            sql = string.Concat(new object[]
			{
				sql,
				" FROM SdlProducts P LEFT JOIN SdTransactions T ON ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR (T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) AND T.ProductID = P.ProductID AND T.ProductID IS NOT NULL AND T.StorageAreaID IS NOT NULL WHERE P.ProductID >= 1000 AND P.IsRecipe=",
				SdlDB.SQLBoolean(false),
				" AND (SELECT SdlProductTypes.ProductTypeType FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID = P.ProductTypeID) = ",
				1,
				" AND (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = ",
				SdlDB.SQLBoolean(true),
				" THEN ",
				SdlDB.SQLBoolean(true),
				" ELSE ISNULL(T.StockUpdated, ",
				SdlDB.SQLBoolean(false),
				") END)=",
				pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)
			});
            // With a product picked in the first combo box, rows narrow to that product or to
            // recipes that list it as an ingredient. The caller must then pass @ProductID.
            if (this.getSelectedComboBoxItem(0) > 0)
            {
                sql += " AND ((P.ProductID=@ProductID) OR (P.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@ProductID)))";
            }
            // Smaller-unit products count as stock items here, matching the IsStockItem column.
            if (this.checkBoxExcludeNonStock.Checked)
            {
                sql = sql + " AND CAST((CASE WHEN P.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE P.StockItem END) AS INT)=" + SdlDB.SQLBoolean(true);
            }
            // GROUP BY lists every product column used outside an aggregate, plus T.ProductID.
            // Ordering puts recipes, stock items and stock-updated rows first, then higher Sales,
            // then sorts by name.
            return sql + " GROUP BY P.Name,P.ProductID,P.IsSmallProduct,P.MasterProductID,P.SmallUnitProductID,P.ProductTypeID,P.CategoryID2,P.CategoryID3,P.CategoryID4,P.CategoryID5,T.ProductID,P.StockItem,P.IsRecipe ORDER BY P.IsRecipe DESC,IsStockItem DESC,StockUpdated DESC,Sales DESC,P.Name";
        }
        /// <summary>
        /// Returns SQL listing recipe products one row per transaction rather than one per product,
        /// since the GROUP BY includes TransactionID and the other transaction columns. Columns are
        /// ProductID, Categories, Sales, NonStockSales, AvgCostPriceUnit, SellingPrice,
        /// StockUpdated, ProductName, StockLoss, DateCreated, TransactionID, StorageAreaID and
        /// SalesAmount. mergeByProductRecipesToProducts reads them by these positions.
        /// </summary>
        private string getByProductRecipesSQL(bool pUpdatedStock)
        {
            // The INNER JOIN takes transactions in the recon range, plus any recorded in
            // SdlStockLoss for the same product and storage area within the dates. A cancelled
            // transaction shows 0 sales, cost and price. As StockLoss it shows the SUM divided by
            // the COUNT of the product's stock-loss transaction quantities in the dates, while an
            // uncancelled one shows 0. The final filter treats cancelled rows as not
            // stock-updated, so they appear only when pUpdatedStock is false.
            string sql = "SELECT P.ProductID,(SELECT SdlProductTypes.Name + ', ' as [text()] FROM SdlProductTypes WHERE (SdlProductTypes.ProductTypeID = P.ProductTypeID OR SdlProductTypes.ProductTypeID = P.CategoryID2 OR SdlProductTypes.ProductTypeID = P.CategoryID3 OR SdlProductTypes.ProductTypeID = P.CategoryID4 OR SdlProductTypes.ProductTypeID = P.CategoryID5) for xml path('')) AS Categories,(CASE WHEN T.Cancel_TransactionID IS NULL THEN CAST(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END) AS DECIMAL) ELSE 0 END) AS Sales,(CASE WHEN T.Cancel_TransactionID IS NULL THEN CAST((SELECT SUM(T2.Quantity) FROM SdTransactions T2 WHERE T2.ProductID = T.ProductID AND T2.StockUpdated = 0 AND T2.SalesReconID >= @FirstSalesReconID AND T2.SalesReconID <= @LastSalesReconID AND T2.Cancel_TransactionID IS NULL AND T2.StorageAreaID IS NOT NULL) AS DECIMAL) ELSE 0 END) AS NonStockSales ,(CASE WHEN T.Cancel_TransactionID IS NULL THEN T.CostPrice ELSE 0 END) AS AvgCostPriceUnit,(CASE WHEN T.Cancel_TransactionID IS NULL THEN (T.Amount / T.Quantity) ELSE 0 END) AS SellingPrice,(CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE ISNULL(T.StockUpdated, " + SdlDB.SQLBoolean(false) + ") END) AS StockUpdated,P.Name AS ProductName,(CASE WHEN T.Cancel_TransactionID IS NULL THEN 0 ELSE (SELECT CAST(SUM(SLT.Quantity)/COUNT(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=P.ProductID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID)) END) AS StockLoss,T.DateCreated,T.TransactionID,T.StorageAreaID,CAST(SUM(T.Amount * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END)) AS DECIMAL) AS SalesAmount FROM SdlProducts P INNER JOIN SdTransactions T ON (  ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR(T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) OR (T.TransactionID IN(SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SL.StorageAreaID = T.StorageAreaID AND SL.ProductID = T.ProductID AND SL.DateCreated >= @StartDate AND SL.DateCreated <= @EndDate)) ) AND T.ProductID = P.ProductID AND T.ProductID IS NOT NULL AND T.StorageAreaID IS NOT NULL WHERE P.ProductID >= 1000 AND P.IsRecipe=" + SdlDB.SQLBoolean(true) + " AND (SELECT SdlProductTypes.ProductTypeType FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID = P.ProductTypeID) = " + 1 + " AND (CASE WHEN T.Cancel_TransactionID IS NULL THEN (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = " + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE ISNULL(T.StockUpdated, " + SdlDB.SQLBoolean(false) + ") END) ELSE " + SdlDB.SQLBoolean(false) + " END)=" + (pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false));
            // This is the same product filter as in getByProductSQL. Here the recipe branch can
            // match, so picking an ingredient also lists the recipes that use it.
            if (this.getSelectedComboBoxItem(0) > 0)
            {
                sql += " AND ((P.ProductID=@ProductID) OR (P.ProductID IN (SELECT RPQ.RecipeID FROM SdlRecipeProductsQty RPQ WHERE RPQ.ProductID=@ProductID)))";
            }
            return sql + " GROUP BY P.Name,P.ProductID,T.ProductID,T.CategoryID,T.StockUpdated,P.ProductTypeID,P.CategoryID2,P.CategoryID3,P.CategoryID4,P.CategoryID5,T.Quantity,T.Amount,T.Reversed_SalesReconID,T.DateCreated,T.CostPrice,T.TransactionID,T.StorageAreaID,T.Cancel_TransactionID ORDER BY StockUpdated DESC,Sales DESC,P.Name";
        }
        /// <summary>
        /// Spreads each recipe transaction onto the product rows of its ingredients and returns the
        /// same product table, changed in place. For each recipe row, the recipe is loaded as it
        /// stood at the transaction's DateCreated. Each ingredient's units times the recipe row's
        /// Sales are added to that ingredient's Sales, and the same is done for StockLoss. An
        /// ingredient with no row yet gets one built by createByProductProduct.
        /// </summary>
        private DataTable mergeByProductRecipesToProducts(DataTable pDataTableProducts, DataTable pDataTableRecipes, List<DBParam> pParams)
        {
            for (int i = 0; i < pDataTableRecipes.Rows.Count; i++)
            {
                DataRow dataRow = pDataTableRecipes.Rows[i];
                // Column 0 is the recipe ProductID and column 9 is DateCreated, in
                // getByProductRecipesSQL's order. Later reads use 2 for Sales, 6 for StockUpdated,
                // 8 for StockLoss, 10 for TransactionID and 11 for StorageAreaID.
                RecipeStruct recipeStruct = SdlDB.DBServer.LoadRecipe(Convert.ToInt32(dataRow[0]), Convert.ToDateTime(dataRow[9]));
                // A recipe with no ingredients adds nothing, and AcceptChanges is skipped for it.
                if (recipeStruct.Products.Count > 0)
                {
                    foreach (RecipeProductDetails ingredient in recipeStruct.Products)
                    {
                        bool foundRow = false;
                        // Linear search that maps each row to a struct just to compare ProductID.
                        // Because of the break, only the first matching row is updated.
                        for (int j = 0; j < pDataTableProducts.Rows.Count; j++)
                        {
                            SalesStockAnalysis.StockCloseByPoductStruct stockCloseByPoductStruct = this.mapToByProductStruct(pDataTableProducts.Rows[j]);
                            if (stockCloseByPoductStruct.ProductID == ingredient.ProductId)
                            {
                                // previousSales is kept so that Sales minus previousSales below is
                                // exactly this sale's ingredient units. For example, 0.5 units per
                                // recipe times a recipe row Sales of 4 adds 2.
                                decimal previousSales = stockCloseByPoductStruct.Sales;
                                stockCloseByPoductStruct.Sales += ingredient.Units * SdlDB.SQLGetDecimal(dataRow[2]);
                                // Element 0 of the result is used as the per-unit cost of the
                                // units this sale consumed. The call is given the recipe
                                // transaction, the ingredient, those units and the storage area.
                                object[] costSellingPrice = this.getRecipeProductCostSellingPrice(SdlDB.SQLGetId(dataRow[10]), ingredient.ProductId, stockCloseByPoductStruct.Sales - previousSales, SdlDB.SQLGetId(dataRow[11]));
                                // The per-unit cost from costSellingPrice[0] times the units this
                                // sale used is added to the row's cost so far (its per-unit
                                // CostPrice times the previous Sales). It is then divided by the
                                // new Sales total, so the row ends up holding a cost per unit.
                                stockCloseByPoductStruct.CostPrice = stockCloseByPoductStruct.CostPrice * previousSales + Convert.ToDecimal(costSellingPrice[0]) * (stockCloseByPoductStruct.Sales - previousSales);
                                // For example, a CostPrice of 2.00 over 10 sold, plus 2 units at
                                // 3.00, gives 2.00×10 + 3.00×2 = 26. Divided by the new Sales of
                                // 12, that is about 2.1667.
                                decimal sales = Convert.ToDecimal(stockCloseByPoductStruct.Sales);
                                // When the new Sales is zero or negative, for instance after
                                // reversals, the division is skipped and CostPrice keeps the
                                // weighted total.
                                if (sales > 0m)
                                {
                                    stockCloseByPoductStruct.CostPrice = stockCloseByPoductStruct.CostPrice / sales;
                                }
                                stockCloseByPoductStruct.AverageSellingPrice = 0m;
                                // A recipe row's StockLoss is non-zero only for cancelled
                                // stock-loss transactions, so only those add ingredient units
                                // times that quantity.
                                stockCloseByPoductStruct.StockLoss += ingredient.Units * SdlDB.SQLGetDecimal(dataRow[8]);
                                object[] rowValues = this.mapToByProductDataRow(stockCloseByPoductStruct);
                                // Setting ItemArray writes every column back, so
                                // mapToByProductDataRow has to lay values out in the order
                                // mapToByProductStruct reads them.
                                pDataTableProducts.Rows[j].ItemArray = rowValues;
                                foundRow = true;
                                break;
                            }
                        }
                        if (!foundRow)
                        {
                            // createByProductProduct receives the ingredient's ID and the recipe
                            // transaction's ID, along with the caller's parameters.
                            SalesStockAnalysis.ProductDetails productDetails = new SalesStockAnalysis.ProductDetails
                            {
                                ProductID = ingredient.ProductId,
                                TransactionID = SdlDB.SQLGetId(dataRow[10])
                            };
                            SalesStockAnalysis.StockCloseByPoductStruct stockCloseByPoductStruct = this.createByProductProduct(productDetails, pParams);
                            stockCloseByPoductStruct.ProductName = SdlCache.GetProductName(ingredient.ProductId);
                            // Both flags take the recipe row's StockUpdated value, which the
                            // mini-bar rule in the recipe query may already have forced to true.
                            stockCloseByPoductStruct.StockUpdated = (stockCloseByPoductStruct.IsStockItem = SdlDB.SQLGetBoolean(dataRow[6]));
                            stockCloseByPoductStruct.Sales += ingredient.Units * SdlDB.SQLGetDecimal(dataRow[2]);
                            // A cost of zero or less is replaced by the product's current cost
                            // price. That price is looked up for the row's Sales quantity and the
                            // recipe row's storage area.
                            if (stockCloseByPoductStruct.CostPrice <= 0m)
                            {
                                stockCloseByPoductStruct.CostPrice = SdlDB.DBServer.GetProductCurrentCostPrice(SdlCache.GetProduct(ingredient.ProductId), stockCloseByPoductStruct.Sales, SdlDB.SQLGetId(dataRow[11]));
                            }
                            stockCloseByPoductStruct.AverageSellingPrice = 0m;
                            stockCloseByPoductStruct.StockLoss += ingredient.Units * SdlDB.SQLGetDecimal(dataRow[8]);
                            object[] rowValues = this.mapToByProductDataRow(stockCloseByPoductStruct);
                            // Rows.Add appends the row, so a later ingredient with the same ID,
                            // from this recipe or a later one, finds and updates it in the search
                            // above.
                            pDataTableProducts.Rows.Add(rowValues);
                        }
                    }
                    // AcceptChanges marks this recipe's edits and added rows as unchanged, so the
                    // returned table carries no pending row states.
                    pDataTableProducts.AcceptChanges();
                }
            }
            return pDataTableProducts;
        }
    }
}
