/*
 * Maps product-level stock-close data between DataRow, StockCloseByPoductStruct and object[]
 * forms. It builds and runs per-product SQL that gathers opening and closing stock, purchases,
 * issues, stock-take variance, non-stock sales and prices over a date and sales-recon range. It
 * converts smaller-unit products' cost prices from their master product, and looks up previous
 * recon ids, recon dates and tax percents. Shared form state steers the work: mReportType picks
 * the column layout in setSmallerUnitCostPrices, and mDayEndAnalysisDetails picks how opening
 * stock is found. The SQL text builders expect callers to bind @StartDate, @EndDate,
 * @FirstSalesReconID, @LastSalesReconID and @PreviousSalesReconID.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
#endregion

namespace SharedUtils
{
    #region Class
    public partial class SalesStockAnalysis : FormTemplate
    {
        #region Private functions
        private StockCloseByPoductStruct mapToByProductStruct(DataRow pDataRow)
        {
            // Columns are read by position, so the query feeding this must return them in exactly
            // this order (0–23). IssuedCostPrice is derived rather than read: column 23 is divided
            // by IssuedStock (column 7), giving 0 when nothing was issued to avoid dividing by
            // zero. Example: column 23 = 120 and IssuedStock = 8 gives 15.
            StockCloseByPoductStruct lRptProductStruct = new StockCloseByPoductStruct()
            {
                ProductID = SdlDB.SQLGetId(pDataRow[0]),
                Categories = SdlDB.SQLGetString(pDataRow[1]),
                OpeningStock = SdlDB.SQLGetDecimal(pDataRow[2]),
                ClosingStock = SdlDB.SQLGetDecimal(pDataRow[3]),
                PurchasedUnits = SdlDB.SQLGetDecimal(pDataRow[4]),
                Sales = SdlDB.SQLGetDecimal(pDataRow[5]),
                NonStockSales = SdlDB.SQLGetDecimal(pDataRow[6]),
                IssuedStock = SdlDB.SQLGetDecimal(pDataRow[7]),
                Variance = SdlDB.SQLGetDecimal(pDataRow[8]),
                VarianceReason = SdlDB.SQLGetString(pDataRow[9]),
                VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(pDataRow[10]),
                CostPrice = SdlDB.SQLGetDecimal(pDataRow[11]),
                AverageSellingPrice = SdlDB.SQLGetDecimal(pDataRow[12]),
                IsStockItem = SdlDB.SQLGetBoolean(pDataRow[13]),
                IsSmallerUnit = SdlDB.SQLGetBoolean(pDataRow[14]),
                MaterProductID = SdlDB.SQLGetId(pDataRow[15]),
                SmallUnitProductID = SdlDB.SQLGetId(pDataRow[16]),
                IsRecipe = SdlDB.SQLGetBoolean(pDataRow[17]),
                StockUpdated = SdlDB.SQLGetBoolean(pDataRow[18]),
                CountTrans = SdlDB.SQLGetId(pDataRow[19]),
                ProductName = SdlDB.SQLGetString(pDataRow[20]),
                StockLoss = SdlDB.SQLGetDecimal(pDataRow[21]),
                SalesAmount = SdlDB.SQLGetDecimal(pDataRow[22]),
                IssuedCostPrice = (SdlDB.SQLGetDecimal(pDataRow[7]) == 0) ? 0 : SdlDB.SQLGetDecimal(pDataRow[23]) / SdlDB.SQLGetDecimal(pDataRow[7])
            };

            return lRptProductStruct;
        }
        private object[] mapToByProductDataRow(StockCloseByPoductStruct pProdStruct)
        {
            // The array's length comes from the struct's public fields whose names don't start
            // with "Unknown"; the struct therefore needs at least 24 such fields or the
            // assignments below throw.
            var values = pProdStruct.GetType().GetFields()
                .Where(f => !f.Name.StartsWith("Unknown"))
                .Select(f => f.GetValue(pProdStruct)).ToArray();

            // Slots 0–23 are set explicitly in the same order mapToByProductStruct reads them, so
            // a row built here maps back to the same struct regardless of the order reflection
            // returns fields in.
            values[0] = pProdStruct.ProductID;
            values[1] = pProdStruct.Categories;
            values[2] = pProdStruct.OpeningStock;
            values[3] = pProdStruct.ClosingStock;
            values[4] = pProdStruct.PurchasedUnits;
            values[5] = pProdStruct.Sales;
            values[6] = pProdStruct.NonStockSales;
            values[7] = pProdStruct.IssuedStock;
            values[8] = pProdStruct.Variance;
            values[9] = pProdStruct.VarianceReason;
            values[10] = pProdStruct.VarianceCostPerUnitAvg;
            values[11] = pProdStruct.CostPrice;
            values[12] = pProdStruct.AverageSellingPrice;
            values[13] = pProdStruct.IsStockItem;
            values[14] = pProdStruct.IsSmallerUnit;
            values[15] = pProdStruct.MaterProductID;
            values[16] = pProdStruct.SmallUnitProductID;
            values[17] = pProdStruct.IsRecipe;
            values[18] = pProdStruct.StockUpdated;
            values[19] = pProdStruct.CountTrans;
            values[20] = pProdStruct.ProductName;
            values[21] = pProdStruct.StockLoss;
            values[22] = pProdStruct.SalesAmount;
            // Here the already-derived per-unit issued cost is stored in slot 23, not the total
            // that mapToByProductStruct divides by IssuedStock.
            values[23] = pProdStruct.IssuedCostPrice;
            return values;
        }
        private decimal getSalesInOtherCategories(DataTable pDatatable, int pProductID, int pNotInCategoryID)
        {
            decimal lResult = 0;
            List<DataRow> lProduct;

            // Selects every row for the product whose CategoryID differs from the excluded one;
            // the table must have int ProductID and CategoryID columns and a Sales column.
            lProduct = pDatatable.AsEnumerable().Where(row => row.Field<int>("ProductID") == pProductID && row.Field<int>("CategoryID") != pNotInCategoryID).ToList();
            if (lProduct != null)
            {
                foreach (DataRow productRow in lProduct)
                {
                    // Example: product 5 has rows in categories 1, 2 and 3 with Sales 3, 4 and 2;
                    // excluding category 1 sums 4 + 2 = 6. No matching rows gives 0.
                    lResult = lResult + Convert.ToDecimal(productRow["Sales"]);
                }
            }

            return lResult;
        }
        private StockCloseByPoductStruct createByProductProduct(ProductDetails productDetails, List<DBParam> pParams)
        {
            StockCloseByPoductStruct lPrStruct = new StockCloseByPoductStruct();
            string lSQL = " SELECT";

            // With no previous recon id (getPreviousSalesReconID returns -1), opening stock can't
            // come from the previous day end's closing stock.
            if (mDayEndAnalysisDetails.PreviousSalesReconID <= 0)
            {
                if (mDayEndAnalysisDetails.FirstSalesReconID > 1)
                {
                    // Opening stock falls back to the current goods-on-hand balance; a
                    // smaller-unit product is looked up under its master product id, because stock
                    // is held against the master.
                    lSQL = lSQL + " " + "ISNULL((SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE SdlGoodsOnHand.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0)";
                }
                else
                {
                    // Otherwise opening stock is the constant 0.
                    lSQL = lSQL + " " + "0";
                }

                lSQL = lSQL + " " + "AS OpeningStock";
            }
            else
            {
                // The normal case: opening stock is the previous day end's closing stock, again
                // counted against the master product for smaller units.
                lSQL = lSQL + " " + "ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE SdClosingStock.DayEndID=@PreviousSalesReconID AND SdClosingStock.ProductID=(CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS OpeningStock";
            }

            // Column order after OpeningStock is fixed and is read by index below: ClosingStock,
            // PurchasedUnits, IssuedStock, Variance, VarianceReason, VarianceCostUnit,
            // SmallerUnit, MaterProductID, SmallUnitProductID, Categories, NonStockSales,
            // AvgCostPriceUnit, SellingPrice. Date filters exclude @StartDate and include
            // @EndDate. FOR XML PATH('') joins reasons and category names into one string, each
            // followed by ", ". NonStockSales counts only uncancelled transactions with
            // StockUpdated = 0 and a storage area, within the recon range.
            lSQL = lSQL + "," + "ISNULL((SELECT SUM(SdClosingStock.UnitsAvailable) FROM SdClosingStock WHERE DayEndID = @LastSalesReconID AND SdClosingStock.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT))),0) AS ClosingStock," + "(SELECT SUM(SdlGoodsReceivedDetail.NumUnitsReceived - SdlGoodsReceivedDetail.NumUnitsReturned) FROM SdlGoodsReceivedDetail WHERE SdlGoodsReceivedDetail.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct = " + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT)) AND SdlGoodsReceivedDetail.OrderNumber IN (SELECT SdlGoodsReceivedHeader.OrderNumber FROM SdlGoodsReceivedHeader WHERE SdlGoodsReceivedHeader.DateTimeReceived > @StartDate AND SdlGoodsReceivedHeader.DateTimeReceived <= @EndDate)) AS PurchasedUnits," + "(SELECT SUM(SdlIssuedStock.Quantity) FROM SdlIssuedStock WHERE SdlIssuedStock.ProductID = SdlProducts.ProductID AND SdlIssuedStock.DateIssued > @StartDate AND SdlIssuedStock.DateIssued <= @EndDate) AS IssuedStock," + "(SELECT SUM(STV.UnitsRecorded - STV.BalanceAvailable) FROM SdlStockTake STV WHERE STV.StockTakeDateTime > @StartDate AND STV.StockTakeDateTime <= @EndDate AND STV.ProductID = SdlProducts.ProductID) AS Variance," + "(SELECT ST.Reason + ', ' as [text()] FROM SdlStockTake ST WHERE ST.StockTakeDateTime > @StartDate AND ST.StockTakeDateTime <= @EndDate AND ST.ProductID = SdlProducts.ProductID FOR XML PATH('')) AS VarianceReason," + "(SELECT AVG(STC.CostPrice) FROM SdlStockTake STC WHERE STC.StockTakeDateTime > @StartDate AND STC.StockTakeDateTime <= @EndDate AND STC.ProductID = SdlProducts.ProductID) AS VarianceCostUnit, SdlProducts.IsSmallProduct AS SmallerUnit,SdlProducts.MasterProductID AS MaterProductID,SdlProducts.SmallUnitProductID AS SmallUnitProductID,(SELECT SdlProductTypes.Name + ', ' as [text()] FROM SdlProductTypes WHERE (SdlProductTypes.ProductTypeID = SdlProducts.ProductTypeID OR SdlProductTypes.ProductTypeID = SdlProducts.CategoryID2 OR SdlProductTypes.ProductTypeID = SdlProducts.CategoryID3 OR SdlProductTypes.ProductTypeID = SdlProducts.CategoryID4 OR SdlProductTypes.ProductTypeID = SdlProducts.CategoryID5) for xml path('')) AS Categories,CAST((SELECT SUM(T2.Quantity) FROM SdTransactions T2 WHERE T2.ProductID = SdlProducts.ProductID AND T2.StockUpdated = 0 AND T2.SalesReconID >= @FirstSalesReconID AND T2.SalesReconID <= @LastSalesReconID AND T2.Cancel_TransactionID IS NULL AND T2.StorageAreaID IS NOT NULL) AS DECIMAL) AS NonStockSales," + "(SELECT AVG(CS.CostPrice) FROM SdClosingStock CS WHERE CS.ProductID = (CAST(CASE WHEN SdlProducts.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN SdlProducts.MasterProductID ELSE SdlProducts.ProductID END AS INT)) AND (CS.DayEndID >= @FirstSalesReconID) AND (CS.DayEndID <= @LastSalesReconID)) AS AvgCostPriceUnit," + "(SELECT AVG(SxTransactionRecipeProducts.SellingPrice) FROM SxTransactionRecipeProducts WHERE SxTransactionRecipeProducts.TransactionID=@TransactionID AND SxTransactionRecipeProducts.ProductID=SdlProducts.ProductID) AS SellingPrice FROM SdlProducts WHERE SdlProducts.ProductID = @ProductID";

            // ToList makes a new list, so adding the per-product parameters leaves the caller's
            // list untouched for reuse across products.
            List<DBParam> lParams = pParams.ToList();
            lParams.Add(new DBParam { Name = "@ProductID", DBType = SqlDbType.Int, Value = productDetails.ProductID });
            lParams.Add(new DBParam { Name = "@TransactionID", DBType = SqlDbType.Int, Value = productDetails.TransactionID });
            DataTable lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
            // If the product id isn't found, the default struct is returned with zero values and
            // IsSmallerUnit false.
            if (lDT.Rows.Count > 0)
            {
                // Row indexes follow the SELECT order, so index 12 (AvgCostPriceUnit) feeds
                // CostPrice and 13 (SellingPrice) feeds AverageSellingPrice. CountTrans is fixed
                // at 1 and IsRecipe at false.
                lPrStruct = new StockCloseByPoductStruct
                {
                    ProductID = productDetails.ProductID,
                    OpeningStock = SdlDB.SQLGetDecimal(lDT.Rows[0][0]),
                    ClosingStock = SdlDB.SQLGetDecimal(lDT.Rows[0][1]),
                    PurchasedUnits = SdlDB.SQLGetDecimal(lDT.Rows[0][2]),
                    IssuedStock = SdlDB.SQLGetDecimal(lDT.Rows[0][3]),
                    Variance = SdlDB.SQLGetDecimal(lDT.Rows[0][4]),
                    VarianceReason = SdlDB.SQLGetString(lDT.Rows[0][5]),
                    VarianceCostPerUnitAvg = SdlDB.SQLGetDecimal(lDT.Rows[0][6]),
                    IsSmallerUnit = SdlDB.SQLGetBoolean(lDT.Rows[0][7]),
                    MaterProductID = SdlDB.SQLGetId(lDT.Rows[0][8]),
                    SmallUnitProductID = SdlDB.SQLGetId(lDT.Rows[0][9]),
                    Categories = SdlDB.SQLGetString(lDT.Rows[0][10]),
                    NonStockSales = SdlDB.SQLGetDecimal(lDT.Rows[0][11]),
                    CostPrice = SdlDB.SQLGetDecimal(lDT.Rows[0][12]),
                    AverageSellingPrice = SdlDB.SQLGetDecimal(lDT.Rows[0][13]),
                    CountTrans = 1,
                    IsRecipe = false
                };
            }

            // CostPrice came from the master's closing-stock rows, so a smaller unit's cost is
            // rescaled to its own size here.
            if (lPrStruct.IsSmallerUnit)
            {
                BrameviaProduct lMasterProd = SdlCache.GetProduct(lPrStruct.MaterProductID);
                BrameviaProduct lSmallProd = SdlCache.GetProduct(lPrStruct.ProductID);
                lPrStruct.CostPrice = getSmallerUnitCostPrice(lMasterProd, lSmallProd, lPrStruct.CostPrice);
            }

            return lPrStruct;
        }
        
        /// <summary>
        /// Returns a two-element array: [0] cost price, [1] selling price, both decimals after
        /// either branch.
        /// </summary>
        private object[] getRecipeProductCostSellingPrice(int pTransactionID, int pProductID, decimal pQty, int pStorageAreaID)
        {
            object[] lRetVals = new object[2];
            lRetVals[0] = 0;
            lRetVals[1] = 0;

            string lSQL = "SELECT CostPrice, SellingPrice FROM SxTransactionRecipeProducts WHERE TransactionID = @TransactionID AND ProductID = @ProductID";
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@TransactionID", DBType = SqlDbType.Int, Value = pTransactionID });
            lParams.Add(new DBParam { Name = "@ProductID", DBType = SqlDbType.Int, Value = pProductID });
            DataTable lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
            // When the transaction recorded this product in SxTransactionRecipeProducts, those
            // stored prices win; only the first matching row is used.
            if (lDT.Rows.Count > 0)
            {
                lRetVals[0] = SdlDB.SQLGetDecimal(lDT.Rows[0][0]);
                lRetVals[1] = SdlDB.SQLGetDecimal(lDT.Rows[0][1]);
            }
            else
            {
                // Otherwise falls back to the product's current cost for the given quantity and
                // storage area, and its average selling price.
                lRetVals[0] = SdlDB.DBServer.GetProductCurrentCostPrice(SdlCache.GetProduct(pProductID), pQty, pStorageAreaID);
                lRetVals[1] = SdlDB.DBServer.GetProductAveragePrice(pProductID);
            }

            return lRetVals;
        }

        /// <summary>
        /// Rewrites the cost-price cell of each smaller-unit row in place and returns the same
        /// table instance. Any report type without a case below leaves the rows unchanged.
        /// </summary>
        private DataTable setSmallerUnitCostPrices(DataTable pDataTable)
        {
            decimal lCostPrice = 0;
            BrameviaProduct lSmallProd = null;
            BrameviaProduct lMasterProd = null;

            for (int lCount = 0; lCount < pDataTable.Rows.Count; lCount++)
            {
                switch (mReportType)
                {
                    case reportType.StorageArea:
                        // The storage-area layout keeps cost price in column 13.
                        StockCloseByStorageAreaStruct lStkStruct = mapToStorageAreaStruct(pDataTable.Rows[lCount]);
                        if (lStkStruct.IsSmallerUnit)
                        {
                            lCostPrice = lStkStruct.CostPrice;
                            lSmallProd = SdlCache.GetProduct(lStkStruct.ProductID);
                            lMasterProd = SdlCache.GetProduct(lStkStruct.MaterProductID);
                            lCostPrice = getSmallerUnitCostPrice(lMasterProd, lSmallProd, lCostPrice);
                            pDataTable.Rows[lCount][13] = lCostPrice;
                        }
                        break;
                    case reportType.SalesCategory:
                        // The sales-category layout keeps cost price in column 11.
                        StockCloseByCategoryStruct lCatStruct = mapToByCategoryStruct(pDataTable.Rows[lCount]);
                        if (lCatStruct.IsSmallerUnit)
                        {
                            lCostPrice = lCatStruct.CostPrice;
                            lSmallProd = SdlCache.GetProduct(lCatStruct.ProductID);
                            lMasterProd = SdlCache.GetProduct(lCatStruct.MaterProductID);
                            lCostPrice = getSmallerUnitCostPrice(lMasterProd, lSmallProd, lCostPrice);
                            pDataTable.Rows[lCount][11] = lCostPrice;
                        }
                        break;
                    // Product and summary reports share the product row layout read by
                    // mapToByProductStruct, where cost price is column 11.
                    case reportType.Product:
                    case reportType.Summary:
                        StockCloseByPoductStruct lPrStruct = mapToByProductStruct(pDataTable.Rows[lCount]);
                        if (lPrStruct.IsSmallerUnit)
                        {
                            lCostPrice = lPrStruct.CostPrice;
                            lSmallProd = SdlCache.GetProduct(lPrStruct.ProductID);
                            lMasterProd = SdlCache.GetProduct(lPrStruct.MaterProductID);
                            lCostPrice = getSmallerUnitCostPrice(lMasterProd, lSmallProd, lCostPrice);
                            pDataTable.Rows[lCount][11] = lCostPrice;
                        }
                        break;
                }
            }

            return pDataTable;
        }
        /// <summary>
        /// Returns the master-unit cost unchanged unless pProduct is a smaller unit with a master
        /// id above 0.
        /// </summary>
        private decimal getSmallerUnitCostPrice(BrameviaProduct pMasterProduct, BrameviaProduct pProduct, decimal pMasterUnitCostPrice)
        {
            decimal lCostPrice = pMasterUnitCostPrice;
            if (pProduct.MasterProductID > 0 && pProduct.IsSmallProduct)
            {
                // Bulk masters scale by the smaller unit's SalesQuantity over a divisor fixed by
                // measurement type; other measurement types keep the cost unchanged. Example for
                // liters: SalesQuantity 2000 and cost 5 gives (2000 / 1000) * 5 = 10.
                if (pMasterProduct.IsBulkProduct)
                {
                    switch (pMasterProduct.MeasurementTypeID)
                    {
                        case (int)MeasurementTypes.Kilograms:
                            lCostPrice = (pProduct.SalesQuantity / 1000000) * lCostPrice;
                            break;
                        case (int)MeasurementTypes.Liters:
                            lCostPrice = (pProduct.SalesQuantity / 1000) * lCostPrice;
                            break;
                    }
                }
                else
                {

                    // Non-bulk masters scale by the ratio of the two SalesQuantity values; a
                    // master SalesQuantity of 0 or less leaves the cost unchanged.
                    if (pMasterProduct.SalesQuantity > 0)
                        lCostPrice = (pProduct.SalesQuantity / pMasterProduct.SalesQuantity) * lCostPrice;
                }
            }
            return lCostPrice;
        }
        
        /// <summary>
        /// Returns the highest recon id below the given one, or -1 if none. Example: ids 3, 7 and 9
        /// exist; 9 gives 7 and 3 gives -1.
        /// </summary>
        private int getPreviousSalesReconID(int pSalesReconID)
        {
            int lRetVal = -1;
            string lQuery = "SELECT TOP 1 SalesReconID FROM SdSalesRecon WHERE SalesReconID < @SalesReconID ORDER BY SalesReconID DESC";
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@SalesReconID", DBType = SqlDbType.Int, Value = pSalesReconID });
            DataTable lDatatable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lQuery, lParams));
            if (lDatatable.Rows.Count > 0)
            {
                lRetVal = SdlDB.SQLGetId(lDatatable.Rows[0].ItemArray[0]);
                return lRetVal;
            }

            return -1;
        }
        private DateTime getSalesReconDate(int pSalesReconID)
        {
            // When the id isn't found, SqlDateTime.MinValue is returned, the smallest date SQL
            // Server's datetime type accepts.
            DateTime lRetVal = SqlDateTime.MinValue.Value;
            string lQuery = "SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID = @SalesReconID";
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@SalesReconID", DBType = SqlDbType.Int, Value = pSalesReconID });
            DataTable lDatatable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lQuery, lParams));
            if (lDatatable.Rows.Count > 0)
            {
                lRetVal = SdlDB.SQLGetDateTime(lDatatable.Rows[0].ItemArray[0]);
            }
            return lRetVal;
        }
        private decimal getTaxPercent(int productTypeID)
        {
            decimal lPercentage = 0.0m;
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@ProductTypeID", DBType = SqlDbType.Int, Value = productTypeID });
            var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = @ProductTypeID", lParams));
            // If the product type links to several taxes, the last row read wins; an empty value
            // gives 0, and no rows give 0.
            foreach (DataRow row in dt.Rows)
            {
                lPercentage = row[0].ToString().Length > 0 ? decimal.Parse(row[0].ToString()) : 0;
            }
            return lPercentage;
        }
        private System.DateTime getDayEndDate(int pReconID)
        {
            // If no recon row matches, the current time is returned; if several match, the last
            // one read wins.
            DateTime lReconDate = DateTime.Now;
            try
            {
                string lSQL = "SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID=@SalesReconID";
                List<DBParam> lParams = new List<DBParam>();
                lParams.Add(new DBParam { Name = "@SalesReconID", DBType = SqlDbType.Int, Value = pReconID });
                var lDt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
                foreach (DataRow lDr in lDt.Rows)
                {
                    lReconDate = SdlDB.SQLGetDateTime(lDr[0]);
                }
            }
            catch (Exception selEx)
            {
                // Any query or conversion failure is rethrown with the original as the inner
                // exception.
                throw new Exception("Could not get Day End Date", selEx);
            }

            return lReconDate;
        }
        private void checkBoxExcludeNonStock_CheckedChanged(object sender, EventArgs e)
        {
            // Only the product report is reloaded; the wait cursor shows while loadProducts runs.
            if (mReportType == reportType.Product)
            {
                this.Cursor = Cursors.WaitCursor;
                loadProducts();
                this.Cursor = Cursors.Default;
            }
        }
        private void SalesStockAnalysis_Load(object sender, EventArgs e)
        {
            if (mReportType != reportType.UnProcessedSales)
            {
                // With no day ends to choose from, the report can't be produced, so the form
                // reports the error and closes itself during load.
                if (comboBoxFromDayEnd.Items == null || !(comboBoxFromDayEnd.Items.Count > 0))
                {
                    MessageBox.Show(this, "Cannot generate 'Sales and Stock Analysis' reports without day ends with a closing stock.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                }
            }
        }
        #endregion
        #region Private functions for SQL
        private string getPromotionalSQL()
        {
            var lSQL = new System.Text.StringBuilder();
            lSQL.Append("SELECT");
            // The first column has no alias: it sums Amount over transactions with an expense type
            // that were posted or reversed within the recon range, so a reversal in range counts
            // even if the original sale wasn't.
            lSQL.Append(" (SELECT SUM(ISNULL(Amount,0)) FROM SdTransactions T (NOLOCK) WHERE ((T.SalesReconID >= @FirstSalesReconID AND T.SalesReconID <= @LastSalesReconID) OR (T.Reversed_SalesReconID >= @FirstSalesReconID AND T.Reversed_SalesReconID <= @LastSalesReconID)) AND ExpenseTypeID IS NOT NULL)");
            // Promotions are PromotionalValue times Quantity over uncancelled transactions with a
            // rate rule; this date filter includes both @StartDate and @EndDate.
            lSQL.Append(",(SELECT SUM(ISNULL(T3.PromotionalValue,0) * T3.Quantity) FROM SdTransactions T3 (NOLOCK) WHERE T3.POSRateRuleID IS NOT NULL AND T3.Cancel_TransactionID IS NULL AND T3.DateEffective>= @StartDate AND T3.DateEffective <= @EndDate) AS Promotions");
            return lSQL.ToString();
        }
        private string getSummarySQL()
        {
            System.Text.StringBuilder lbSQL = new System.Text.StringBuilder();
            lbSQL.Append("SELECT ");
            // Received value includes tax: units * unit price * (100 + TaxPerc) / 100. Example: 10
            // units at 5 with TaxPerc 15 gives 50 * 1.15 = 57.5. Orders numbered like 'SEMPER
            // VARIANCE%' are excluded here and in the two columns below.
            lbSQL.Append("(SELECT SUM((GRV.NumUnitsReceived * GRV.UnitPrice) * ((100 + GRV.TaxPerc)/100)) FROM SdlGoodsReceivedDetail GRV (NOLOCK) WHERE GRV.OrderNumber IN (SELECT GRV3.OrderNumber FROM SdlGoodsReceivedHeader GRV3 (NOLOCK) WHERE GRV3.DateTimeReceived > @StartDate AND GRV3.DateTimeReceived <= @EndDate AND OrderNumber NOT LIKE 'SEMPER VARIANCE%')) AS ReceivedUnits ");
            lbSQL.Append(",(SELECT SUM((GRV2.NumUnitsReturned * GRV2.UnitPrice) * ((100 + GRV2.TaxPerc)/100)) FROM SdlGoodsReceivedDetail GRV2 (NOLOCK) WHERE GRV2.OrderNumber IN (SELECT GRV4.OrderNumber FROM SdlGoodsReceivedHeader GRV4 (NOLOCK) WHERE GRV4.DateTimeReceived > @StartDate AND GRV4.DateTimeReceived <= @EndDate AND OrderNumber NOT LIKE 'SEMPER VARIANCE%')) AS ReturnedUnits ");
            lbSQL.Append(",(SELECT SUM(DiscountAmount) FROM SdlGoodsReceivedHeader (NOLOCK) WHERE DateTimeReceived > @StartDate AND DateTimeReceived <= @EndDate AND OrderNumber NOT LIKE 'SEMPER VARIANCE%') AS Discounts");
            return lbSQL.ToString();
        }
        private string getClosingStockSQL()
        {
            System.Text.StringBuilder lbSQL = new System.Text.StringBuilder();
            lbSQL.Append("SELECT ");
            lbSQL.Append("SdClosingStock.DayEndID");
            lbSQL.Append(",SdClosingStock.ProductID");
            lbSQL.Append(",SdClosingStock.UnitsAvailable");
            lbSQL.Append(",SdClosingStock.costPrice");
            // Returns closing-stock rows for both the last and the previous day end together, so
            // callers must split them by DayEndID.
            lbSQL.Append(" FROM SdClosingStock (NOLOCK) WHERE SdClosingStock.DayEndID=@LastSalesReconID OR SdClosingStock.DayEndID=@PreviousSalesReconID");
            return lbSQL.ToString();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer, and may be null if nothing was added to it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
    #endregion
}
