/*
 * Builds a per-product, per-storage-area stock analysis for a range of day ends and folds recipe
 * sales into their ingredients. getStorageAreaSQL yields one grouped row per stock product and
 * area, with 24 columns in an order that mapToStorageAreaStruct reads by index.
 * getStorageAreaRecipesSQL yields one row per recipe transaction.
 * mergeByStorageAreaRecipesToProducts walks those recipe rows, expands each recipe into its
 * ingredients, and adds their sales, weighted cost and stock loss to the matching product rows,
 * appending rows where none match. The two map methods convert between a product DataRow and
 * StockCloseByStorageAreaStruct so the merge can edit fields by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public partial class SalesStockAnalysis : FormTemplate
    {
        /// <summary>
        /// Returns SQL that pairs every storage area with every product whose ID exceeds 1000,
        /// left-joins sales transactions in the recon range, and groups per product and area. The
        /// column order must match the indexes used in mapToStorageAreaStruct and
        /// mapToStorageAreaDataRow. pUpdatedStock picks either transactions that have updated stock
        /// or those that have not, and is also returned as the StockUpdated column. The
        /// date-bounded subqueries exclude StartDate and include EndDate.
        /// </summary>
        private string getStorageAreaSQL(bool pUpdatedStock)
        {
            var SQL = "SELECT  P.ProductID";
            // Opening stock is the previous day end's closing stock when one exists. Otherwise it
            // is current goods on hand if the first recon ID is above 1, and 0 if not. Small
            // products are looked up under their master product ID in both sources.
            if (mDayEndAnalysisDetails.PreviousSalesReconID > 0)
                SQL += ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" +
                       SdlDB.SQLBoolean(true) +
                       " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdClosingStock.StorageAreaID=SA.AreaID),0) AS OpeningStock";
            else
                SQL += (mDayEndAnalysisDetails.FirstSalesReconID > 1
                    ? ",ISNULL((SELECT SUM(SdlGoodsOnHand.BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" +
                      SdlDB.SQLBoolean(true) +
                      " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdlGoodsOnHand.StorageAreaID=SA.AreaID),0)"
                    : ",0") + " AS OpeningStock";
            // Closing stock is the closing-stock total recorded at the last recon in the range,
            // keyed by the master product for small products, and 0 when nothing is recorded.
            SQL +=
                ",ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID=@LastSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN P.IsSmallProduct=" +
                SdlDB.SQLBoolean(true) +
                " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND SdClosingStock.StorageAreaID=SA.AreaID),0) AS ClosingStock";
            // Purchases are received minus returned units for goods received into the area within
            // the date window, skipping orders whose number matches the LIKE pattern. Unlike the
            // stock columns, this uses the product's own ID rather than its master ID, and gives
            // NULL when nothing was received.
            SQL +=
                ",(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived-SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID=P.ProductID AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.StorageAreaID=SA.AreaID AND SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate AND SdlGoodsReceivedHeader.OrderNumber NOT LIKE 'SEMPER VARIANCE%')) AS PurchasedUnits";
            // A row whose Reversed_SalesReconID is set counts negatively. For example, quantities
            // 4 and 3, with the second reversed, give 1.
            SQL +=
                ",CAST(SUM(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END)) AS DECIMAL) AS Sales";
            SQL +=
                ",(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID=P.ProductID AND SdlIssuedStock.StorageAreaID=SA.AreaID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock";
            // Transfers out of this area give the total units plus a list of destination area IDs
            // built with FOR XML PATH(''). The list looks like "4, 7, " with a trailing separator,
            // or is NULL when there were no transfers; an ID repeats once per transfer.
            SQL +=
                ",(SELECT SUM(STransfOut.Units) FROM SdlStockTransfer STransfOut WHERE STransfOut.ProductID = P.ProductID AND STransfOut.FromStorageAreaID = SA.AreaID AND STransfOut.TransferDate > @StartDate AND STransfOut.TransferDate <= @EndDate) AS UnitsTransferedTo,(SELECT CAST(STransfOut.ToStorageAreaID AS NVARCHAR) + ', ' as [text()] FROM SdlStockTransfer STransfOut WHERE STransfOut.ProductID = P.ProductID AND STransfOut.FromStorageAreaID = SA.AreaID AND STransfOut.TransferDate > @StartDate AND STransfOut.TransferDate <= @EndDate FOR XML PATH('')) AS TransferedToStorageArea";
            // Same pair for transfers into this area, listing the source area IDs instead.
            SQL +=
                ",(SELECT SUM(STransfIn.Units)  FROM SdlStockTransfer STransfIn WHERE STransfIn.ProductID = P.ProductID AND STransfIn.ToStorageAreaID = SA.AreaID AND STransfIn.TransferDate > @StartDate AND STransfIn.TransferDate <= @EndDate) AS UnitsTransferedFrom,(SELECT CAST(STransfIn.FromStorageAreaID AS NVARCHAR) + ', ' as [text()] FROM SdlStockTransfer STransfIn WHERE STransfIn.ProductID = P.ProductID AND STransfIn.ToStorageAreaID = SA.AreaID AND STransfIn.TransferDate > @StartDate AND STransfIn.TransferDate <= @EndDate FOR XML PATH('')) AS RecievedFromStorageArea";
            // Variance sums counted minus available units over the window's stock takes. Products
            // with a master product use the master's stock-take rows; all others use their own.
            SQL +=
                ",(CASE WHEN P.MasterProductID IS NOT NULL THEN (SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = P.MasterProductID AND STV.StorageAreaID = SA.AreaID) ELSE (SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = P.ProductID AND STV.StorageAreaID = SA.AreaID) END) AS Variance";

            // Reasons are concatenated like the transfer lists but always read from the product's
            // own stock takes, so for products with a master they can come from different rows
            // than the Variance figure.
            SQL +=
                ",(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = P.ProductID AND ST.StorageAreaID = SA.AreaID FOR XML PATH('')) AS VarianceReason";
            // VarianceCostUnit averages cost over the window's stock takes. CostPrice averages
            // closing-stock cost across every day end from the first to the last recon ID.
            SQL +=
                ",(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = P.ProductID AND STC.StorageAreaID = SA.AreaID) AS VarianceCostUnit,(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN P.IsSmallProduct=" +
                SdlDB.SQLBoolean(true) +
                " THEN P.MasterProductID ELSE P.ProductID END AS INT)) AND CS.StorageAreaID = SA.AreaID AND(CS.DayEndID >= @FirstSalesReconID) AND(CS.DayEndID <= @LastSalesReconID)) AS CostPrice";
            // AverageSellingPrice divides total amount by total quantity of the joined
            // transactions, so it is NULL when the product had none. CountTrans counts joined
            // transactions with a non-null cost price.
            SQL +=
                ",(SUM(T.Amount) / SUM(T.Quantity)) AS AverageSellingPrice,SA.AreaID AS StorageAreaID" +
                (pUpdatedStock ? "," + SdlDB.SQLBoolean(true) : "," + SdlDB.SQLBoolean(false)) +
                " AS StockUpdated,P.IsSmallProduct AS SmallerUnit,P.MasterProductID AS MaterProductID,P.SmallUnitProductID AS SmallUnitProductID,P.IsRecipe,COUNT(T.CostPrice) AS CountTrans,P.Name AS ProductName";
            // Stock loss sums the quantities of cancelled tab transactions in the window that also
            // appear in the stock-loss table for the same product, area and tab.
            SQL +=
                ",(SELECT CAST(SUM(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=P.ProductID AND SLT.StorageAreaID=SA.AreaID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID))  AS StockLoss FROM SdlStorageAreas SA INNER JOIN SdlProducts P ON P.ProductID > 1000";
            // A transaction joins when either its sales recon or its reversal recon lies within
            // the range.
            SQL +=
                " LEFT JOIN SdTransactions T ON ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR (T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) AND T.ProductID = P.ProductID AND T.ProductID IS NOT NULL AND T.StorageAreaID IS NOT NULL AND T.StorageAreaID = SA.AreaID";
            // A transaction counts as stock-updated when its category is a minibar type or its
            // StockUpdated flag is set, and the row is kept only when that matches pUpdatedStock.
            // A product-area pair with no transaction gets NULL from the category lookup and falls
            // to false, so it appears only in the not-updated query. Small products pass the
            // stock-item test whatever their StockItem value.
            SQL +=
                " WHERE (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = " +
                SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) +
                " ELSE ISNULL(T.StockUpdated, " + SdlDB.SQLBoolean(false) +
                ") END)=" + (pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)) +
                " AND CAST((CASE WHEN P.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " +
                SdlDB.SQLBoolean(true) + " ELSE P.StockItem END) AS INT)= " + SdlDB.SQLBoolean(true);
            // A positive selection in combo box 0 limits the result to that one storage area,
            // which the caller must bind as @StorageAreaID.
            if (getSelectedComboBoxItem(0) > 0)
                SQL += " AND SA.AreaID = @StorageAreaID";
            // Recipes sort first, then rows are ordered by area and by descending sales.
            SQL +=
                " GROUP BY P.Name,P.ProductID,SA.AreaID,P.IsSmallProduct,P.MasterProductID,P.SmallUnitProductID,P.IsRecipe ORDER BY P.IsRecipe DESC, SA.AreaID,Sales DESC, P.Name,PurchasedUnits,IssuedStock,TransferedToStorageArea,RecievedFromStorageArea,Variance";
            return SQL;
        }

        /// <summary>
        /// Returns SQL that gives one row per recipe transaction rather than per product.
        /// mergeByStorageAreaRecipesToProducts reads its columns by index: 0 product ID, 1 sales, 4
        /// area, 5 stock-updated flag, 7 stock loss, 8 creation date and 9 transaction ID.
        /// </summary>
        private string getStorageAreaRecipesSQL(bool pUpdatedStock)
        {
            // Cancelled transactions report 0 sales. Live ones report their quantity, negated when
            // reversed.
            var SQL = "SELECT  P.ProductID,(CASE WHEN T.Cancel_TransactionID IS NULL THEN CAST(T.Quantity * (CASE WHEN T.Reversed_SalesReconID IS NOT NULL THEN -1 ELSE 1 END) AS DECIMAL) ELSE 0 END) AS Sales";
            SQL +=
                ",(CASE WHEN T.Cancel_TransactionID IS NULL THEN T.CostPrice ELSE 0 END) AS CostPrice,(CASE WHEN T.Cancel_TransactionID IS NULL THEN (SUM(T.Amount) / SUM(T.Quantity)) ELSE 0 END) AS SellingPrice,SA.AreaID AS StorageAreaID";
            SQL += (pUpdatedStock ? "," + SdlDB.SQLBoolean(true) : "," + SdlDB.SQLBoolean(false)) +
                   " AS StockUpdated,P.Name AS ProductName";
            // For cancelled rows, StockLoss is the average quantity of the product's cancelled
            // stock-loss transactions in the window, taken across all areas; live rows report 0.
            // Because the join is inner, a recipe only appears if it has a transaction in the
            // recon range or one logged in the stock-loss table between the dates.
            SQL +=
                ",(CASE WHEN T.Cancel_TransactionID IS NULL THEN 0 ELSE (SELECT CAST(SUM(SLT.Quantity)/COUNT(SLT.Quantity) AS DECIMAL) FROM SdTransactions SLT WHERE SLT.DateEffective > @StartDate AND SLT.DateEffective <= @EndDate AND SLT.PosTabID IS NOT NULL AND SLT.Cancel_TransactionID IS NOT NULL AND SLT.ProductID=P.ProductID AND SLT.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SLT.ProductID= SL.ProductID AND SLT.StorageAreaID= SL.StorageAreaID AND SLT.PosTabID= SL.PosTabID)) END) AS StockLoss,T.DateCreated AS DateCreated,T.TransactionID AS TransactionID FROM SdlStorageAreas SA INNER JOIN SdlProducts P ON P.IsRecipe = " +
                   SdlDB.SQLBoolean(true) +
                   " INNER JOIN SdTransactions T ON ( ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR(T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) OR (T.TransactionID IN (SELECT SL.TransactionID FROM SdlStockLoss SL WHERE SL.StorageAreaID = T.StorageAreaID AND SL.ProductID = T.ProductID AND SL.DateCreated >= @StartDate AND SL.DateCreated <= @EndDate)) ) AND T.ProductID = P.ProductID AND T.ProductID IS NOT NULL AND T.StorageAreaID IS NOT NULL AND T.StorageAreaID = SA.AreaID";
            // Cancelled rows always evaluate to false, so they appear only when pUpdatedStock is
            // false. Live rows use the same minibar-or-StockUpdated test as the product query.
            SQL +=
                " WHERE(CASE WHEN T.Cancel_TransactionID IS NULL THEN (CASE WHEN (SELECT PT.IsMiniBar FROM SdlProductTypes PT WHERE PT.ProductTypeID = T.CategoryID) = " +
                SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) +
                " ELSE ISNULL(T.StockUpdated, " + SdlDB.SQLBoolean(false) + ") END) ELSE " +
                SdlDB.SQLBoolean(false) + " END)=" + (pUpdatedStock ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)) +
                " AND CAST((CASE WHEN P.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN " +
                SdlDB.SQLBoolean(true) + " ELSE (CASE WHEN P.IsRecipe = " + SdlDB.SQLBoolean(true) + " THEN " +
                SdlDB.SQLBoolean(true) + " ELSE P.StockItem END) END) AS INT)= " + SdlDB.SQLBoolean(true) +
                " AND P.IsRecipe=" + SdlDB.SQLBoolean(true);
            if (getSelectedComboBoxItem(0) > 0)
                SQL += " AND SA.AreaID = @StorageAreaID";
            // Grouping by TransactionID keeps each transaction on its own row, so
            // SUM(Amount)/SUM(Quantity) is that one transaction's price.
            SQL +=
                " GROUP BY P.Name,P.ProductID,SA.AreaID,P.IsSmallProduct,P.MasterProductID,P.SmallUnitProductID,P.IsRecipe,T.Amount,T.Quantity,T.Reversed_SalesReconID,T.DateCreated,T.CostPrice,T.TransactionID,T.Cancel_TransactionID ORDER BY P.IsRecipe DESC, SA.AreaID,Sales DESC, P.Name";
            return SQL;
        }

        /// <summary>
        /// Changes pDataTableProducts in place and returns it; its rows must follow the product
        /// query's 24-column layout. For each recipe row, it loads the recipe as of that
        /// transaction's creation date. Each ingredient is then applied to the row with the same
        /// product ID and storage area. pParams is used only when a new row has to be created.
        /// </summary>
        private DataTable mergeByStorageAreaRecipesToProducts(DataTable pDataTableProducts,
            DataTable pDataTableRecipes, List<DBParam> pParams)
        {
            for (var z = 0; z < pDataTableRecipes.Rows.Count; z++)
            {
                var rDR = pDataTableRecipes.Rows[z];
                //Load recipe struct
                var rRS = SdlDB.DBServer.LoadRecipe(Convert.ToInt32(rDR[0]), Convert.ToDateTime(rDR[8]));
                // A recipe with no ingredients leaves the table unchanged and skips AcceptChanges.
                if (rRS.Products.Count > 0)
                {
                    foreach (var rPS in rRS.Products)
                    {
                        var rTransfer = false;
                        // Linear search that maps each row until the first match; only that first
                        // matching row is updated.
                        for (var i = 0; i < pDataTableProducts.Rows.Count; i++)
                        {
                            //Map to productStruct
                            var rDT = mapToStorageAreaStruct(pDataTableProducts.Rows[i]);
                            if (rDT.ProductID == rPS.ProductId && SdlDB.SQLGetId(rDR[4]) == rDT.StorageAreaID)
                            {
                                // Ingredient sales are recipe units times recipe sales. For
                                // example, 0.2 units per recipe with 3 recipes sold adds 0.6.
                                // Sales is raised before the cost lookup, which is given the units
                                // this recipe used; the per-unit cost found is weighted by them.
                                var rPrevSales = Convert.ToDecimal(rDT.Sales);
                                rDT.Sales = rDT.Sales + rPS.Units*SdlDB.SQLGetDecimal(rDR[1]);
                                var rQuery = getRecipeProductCostSellingPrice(SdlDB.SQLGetId(rDR[9]), rPS.ProductId,
                                    rDT.Sales - rPrevSales, SdlDB.SQLGetId(rDR[4]));
                                // Cost becomes the sales-weighted average of the old cost and the
                                // new per-unit cost. For example, 10 units at 2.00 plus 0.6 units
                                // at 3.00 gives (20 + 1.8) / 10.6 ≈ 2.06. With no previous sales,
                                // this reduces to the new per-unit cost.
                                rDT.CostPrice = rDT.CostPrice*rPrevSales + Convert.ToDecimal(rQuery[0])*(rDT.Sales - rPrevSales);
                                var rSales = Convert.ToDecimal(rDT.Sales);
                                // When total sales are zero or negative, the division is skipped
                                // and the weighted sum itself remains as CostPrice.
                                if (rSales > 0)
                                    rDT.CostPrice = rDT.CostPrice/rSales;
                                // Average selling price is set to 0 on every ingredient row a
                                // recipe touches, replacing the value from the product query.
                                rDT.AverageSellingPrice = 0;
                                // Ingredient stock loss scales like sales, using the recipe row's
                                // stock-loss column times the recipe units.
                                rDT.StockLoss = rDT.StockLoss + rPS.Units*SdlDB.SQLGetDecimal(rDR[7]);

                                //Map back to data row
                                var rNR = mapToStorageAreaDataRow(rDT);
                                // Setting ItemArray replaces every cell of the row, so the array's
                                // order must match the table's columns.
                                pDataTableProducts.Rows[i].ItemArray = rNR;
                                rTransfer = true;
                                break;
                            }
                        }
                        // No row exists yet for this ingredient in this area, so one is built and
                        // appended. Later recipe rows for the same ingredient and area then find
                        // and update it.
                        if (!rTransfer)
                        {
                            //Add product data
                            var rPD = new ProductDetails();
                            rPD.ProductID = rPS.ProductId;
                            rPD.StorageAreaID = SdlDB.SQLGetId(rDR[4]);
                            rPD.TransactionID = SdlDB.SQLGetId(rDR[9]);
                            var rSS = createByStorageAreaProduct(rPD, pParams);
                            rSS.StockUpdated = SdlDB.SQLGetBoolean(rDR[5]);
                            rSS.ProductName = SdlCache.GetProductName(rPS.ProductId);
                            rSS.Sales = rPS.Units*SdlDB.SQLGetDecimal(rDR[1]);
                            if (rSS.CostPrice <= 0)
                            {
                                // A non-positive cost is replaced by the product's current cost
                                // price for the quantity sold in that area.
                                rSS.CostPrice = SdlDB.DBServer.GetProductCurrentCostPrice(SdlCache.GetProduct(rPS.ProductId), rSS.Sales, SdlDB.SQLGetId(rDR[4]));
                            }
                            rSS.AverageSellingPrice = 0;
                            rSS.StockLoss = rSS.StockLoss + rPS.Units*SdlDB.SQLGetDecimal(rDR[7]);

                            var rNR = mapToStorageAreaDataRow(rSS);
                            pDataTableProducts.Rows.Add(rNR);
                        }
                    }
                    // Commits the edits and additions once for each recipe row that had
                    // ingredients.
                    pDataTableProducts.AcceptChanges();
                }
            }
            return pDataTableProducts;
        }

        /// <summary>
        /// Reads a product-query row by column position, so the index order must match
        /// getStorageAreaSQL's SELECT list. SdlDB helpers convert each cell to the field's type.
        /// </summary>
        private StockCloseByStorageAreaStruct mapToStorageAreaStruct(DataRow pDataRow)
        {
            var rStorageAreaStruct = new StockCloseByStorageAreaStruct
            {
                ProductID = SdlDB.SQLGetId(pDataRow[0]),
                OpeningStock = SdlDB.SQLGetDecimal(pDataRow[1]),
                ClosingStock = SdlDB.SQLGetDecimal(pDataRow[2]),
                PurchasedUnits = SdlDB.SQLGetDecimal(pDataRow[3]),
                Sales = SdlDB.SQLGetDecimal(pDataRow[4]),
                IssuedStock = SdlDB.SQLGetDecimal(pDataRow[5]),
                UnitsTransferedToStorageArea = SdlDB.SQLGetDecimal(pDataRow[6]),
                TransferedToStorageAreaIDs = SdlDB.SQLGetString(pDataRow[7]),
                UnitsRecievedFromStorageArea = SdlDB.SQLGetDecimal(pDataRow[8]),
                RecievedFromStorageAreaIDs = SdlDB.SQLGetString(pDataRow[9]),
                Variance = SdlDB.SQLGetDecimal(pDataRow[10]),
                VarianceReason = SdlDB.SQLGetString(pDataRow[11]),
                VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(pDataRow[12]),
                CostPrice = SdlDB.SQLGetDecimal(pDataRow[13]),
                AverageSellingPrice = SdlDB.SQLGetDecimal(pDataRow[14]),
                StorageAreaID = SdlDB.SQLGetId(pDataRow[15]),
                StockUpdated = SdlDB.SQLGetBoolean(pDataRow[16]),
                IsSmallerUnit = SdlDB.SQLGetBoolean(pDataRow[17]),
                MaterProductID = SdlDB.SQLGetId(pDataRow[18]),
                SmallUnitProductID = SdlDB.SQLGetId(pDataRow[19]),
                IsRecipe = SdlDB.SQLGetBoolean(pDataRow[20]),
                CountTrans = SdlDB.SQLGetId(pDataRow[21]),
                ProductName = SdlDB.SQLGetString(pDataRow[22]),
                StockLoss = SdlDB.SQLGetDecimal(pDataRow[23])
            };
            return rStorageAreaStruct;
        }

        private object[] mapToStorageAreaDataRow(StockCloseByStorageAreaStruct pProdStruct)
        {
            // Reflection only sets the array's length and fills positions beyond 23, skipping
            // fields whose names start with "Unknown". GetFields does not guarantee field order,
            // so the assignments below set the positions the table expects. The struct needs at
            // least 24 such fields.
            var rDataRow =
                pProdStruct.GetType()
                    .GetFields()
                    .Where(f => !f.Name.StartsWith("Unknown"))
                    .Select(f => f.GetValue(pProdStruct))
                    .ToArray();
            rDataRow[0] = pProdStruct.ProductID;
            rDataRow[1] = pProdStruct.OpeningStock;
            rDataRow[2] = pProdStruct.ClosingStock;
            rDataRow[3] = pProdStruct.PurchasedUnits;
            rDataRow[4] = pProdStruct.Sales;
            rDataRow[5] = pProdStruct.IssuedStock;
            rDataRow[6] = pProdStruct.UnitsTransferedToStorageArea;
            rDataRow[7] = pProdStruct.TransferedToStorageAreaIDs;
            rDataRow[8] = pProdStruct.UnitsRecievedFromStorageArea;
            rDataRow[9] = pProdStruct.RecievedFromStorageAreaIDs;
            rDataRow[10] = pProdStruct.Variance;
            rDataRow[11] = pProdStruct.VarianceReason;
            rDataRow[12] = pProdStruct.VarianceCostPerUnitAvg;
            rDataRow[13] = pProdStruct.CostPrice;
            rDataRow[14] = pProdStruct.AverageSellingPrice;
            rDataRow[15] = pProdStruct.StorageAreaID;
            rDataRow[16] = pProdStruct.StockUpdated;
            rDataRow[17] = pProdStruct.IsSmallerUnit;
            rDataRow[18] = pProdStruct.MaterProductID;
            rDataRow[19] = pProdStruct.SmallUnitProductID;
            rDataRow[20] = pProdStruct.IsRecipe;
            rDataRow[21] = pProdStruct.CountTrans;
            rDataRow[22] = pProdStruct.ProductName;
            rDataRow[23] = pProdStruct.StockLoss;

            return rDataRow;
        }
    }
}
