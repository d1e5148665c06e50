/*
 * Builds the sales and stock analysis spreadsheet for one of five report kinds chosen by
 * mReportType: by storage area, by sales category, by product, unprocessed sales, or a one-page
 * summary. The three listing reports share one pattern: a title, notes and a header row whose
 * optional columns follow the include checkboxes, a parameter list built from
 * mDayEndAnalysisDetails, one batch of queries, recipe rows merged into product rows, and rows
 * reordered into sections with each master product followed by its smaller unit. Each product row
 * then has its stored quantities converted into display units before it is written. The summary
 * adds money totals instead of listing rows, and runs the product queries again for the previous
 * day-end to get the opening stock. Every case ends by calling showExcel on mExcelView.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using DorraVan;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SalesStockAnalysis : JalvaVel.FormTemplate
    {
        #region Analysis

        /// <summary>
        /// Builds and opens one spreadsheet for the report type in mReportType. Each case fetches
        /// its data, orders it into sections and writes a row per product. The wait cursor set
        /// below is only restored at the very end, so an exception in any case leaves it showing.
        /// </summary>
        private void generateReport()
        {
            // sql and the parameter list are reused by every case; the summary replaces the list
            // twice so that only its own parameters are sent.
            string sql;
            DBParam lclDbParam;
            List<DBParam> dbParamList = new List<DBParam>();
            // xlH is the current sheet row and xlY the current column; every data row starts again
            // at column 1.
            int xlH;
            int xlY;
            // The meaning of the selected id depends on the report: a storage area, a sales
            // category (product type) or a product. A value of 0 or less adds no filter parameter,
            // so every item is included.
            int typeId = getSelectedComboBoxItem(0);
            // The include checkboxes are read once, so the header row and every data row use the
            // same values and the column counts stay equal.
            bool inclPurchases = checkBoxIncludePurchaseDetails.Checked;
            bool inclSales = checkBoxIncludeSalesDetails.Checked;
            bool inclIssues = checkBoxIncludeIssuedStockDetails.Checked;
            bool inclTransfers = checkBoxIncludeTransferedStockDetails.Checked;
            bool inclLoss = checkBoxIncludeStockLoss.Checked;

            // Restored at the end of the method, after the switch.
            Cursor = Cursors.WaitCursor;

            // smallerUnit holds the master of a smaller product. It is fetched at the opening
            // stock step of such a row and read again for that same row's purchases and closing
            // stock.
            BrameviaProduct product, smallerUnit = new BrameviaProduct();

            string addLabel = string.Empty;
            string lclCategory = string.Empty;
            string lclStorageArea = string.Empty;
            string lclSubCategory = string.Empty;
            string lblCategory = string.Empty;
            string lblStorageArea = string.Empty;
            string lblSubCategory = string.Empty;
            string measurementType = string.Empty;

            // unitQtyWhole and unitQtyProduct are passed by ref to
            // SdlCache.doStockProductFractionUnits and reset to 0 and null before every call, so
            // nothing carries over from an earlier quantity.
            decimal unitQtyWhole;
            BrameviaProduct unitQtyProduct = null;

            // unitQty is reused for each quantity of a row in turn: opening stock, purchases,
            // sales, issues, transfers, loss, closing stock and variance.
            decimal unitQty, unitQtyFraction;

            decimal costPrice;

            // The variance reason text of the current row, with its trailing separator cut off
            // before it is written.
            string varReason = string.Empty;
            bool isRecipe;
            // Each flag records that a red section heading has been written, so each heading
            // appears at most once in a report.
            bool blockOpenNonStock = false, blockClosedNonStock = false, blockOpenStock = false, blockClosedStock = false;

            // Receives the result of SdlCache.CalculateAmountsFromPriceIncl; only its GP
            // percentage is written.
            SdlCache.CalculationType calculationType;
            // The first sheet row of the current outline group. group(lagCol, xlH - 1) closes the
            // group at the row above the current one; it starts at 0 before any heading is
            // written.
            int lagCol = 0;
            decimal stockLoss;
            decimal closingStock;
            decimal variance;

            // These tables and the view are shared by the listing cases, each of which reassigns
            // them before use.
            DataSet dataSet;
            DataRowCollection rows;
            int rowCount;
            DataTable linked, stockLinked, sales, other;
            DataView dataView;

            // Report kinds without a case write nothing, and the cursor is still reset after the
            // switch.
            switch (mReportType)
            {
                case reportType.StorageArea:
                    // Receives the merged product and recipe rows. Its Rows collection is later
                    // emptied and refilled in display order, so the table itself ends up holding
                    // the sorted rows.
                    DataTable byStorageArea = new DataTable();

                    // mExcelView is a field, so each run replaces the workbook of the previous
                    // one.
                    mExcelView = new ClosedXML("Sales & Stock Analysis - By Storage Area");
                    xlH = mExcelView.setHeader("Sales & Stock Analysis - By Storage Area");
                    // setHeader returns the next free row. Stepping back one puts the day-end line
                    // directly under the header.
                    xlH = xlH - 1; xlY = 1;
                    // Shows a single day-end id, or "first - last" when a range was chosen.
                    mExcelView.setCellValue(xlH, xlY, "Day-End : " + mDayEndAnalysisDetails.FirstSalesReconID + (mDayEndAnalysisDetails.LastSalesReconID != mDayEndAnalysisDetails.FirstSalesReconID ? " - " + mDayEndAnalysisDetails.LastSalesReconID : ""));
                    mExcelView.setRowFontBold(xlH++);
                    // Leaves one empty row between the day-end line and the notes.
                    xlH++;
                    // Each note takes one row in column 1; the xlH++ inside the call moves down
                    // after each note.
                    mExcelView.setCellValue(xlH++, xlY, "This report produces an analysis of your stock position at a selected day - end by storage area and product");
                    mExcelView.setCellValue(xlH++, xlY, "Only active transactions for the day-end selected that are stock controlled are used in the calculation.");
                    mExcelView.setCellValue(xlH++, xlY, "Opening stock is the closing stock of the previous day - end.If this is the first time, then this value will be calculated by using the stock on hand figures");
                    mExcelView.setCellValue(xlH++, xlY, "The report is sorted by storage area / main category / product sequence \nVariance cost is the cost price entered when variances are captured");
                    mExcelView.setCellValue(xlH++, xlY, "Average cost is the cost of ALL product movement(purchased, sold, issued etc) added together and divided by the qty to determine the average cost price");
                    mExcelView.setCellValue(xlH++, xlY, "Average selling price consists of a total of sales items divided by the qty sold to determine the average selling price.");
                    mExcelView.setCellValue(xlH++, xlY, "Average GP % (Gross Profit) is calculated by using sales items only and the cost price recorded on such sales items to calculate the GP % ");
                    mExcelView.setCellValue(xlH++, xlY, "Stock control products not accounted for are sold via the reservation system or conference management system and not via the POS system.This resulted in those sales NOT deducted from stock");
                    mExcelView.setCellValue(xlH++, xlY, "Note: Smaller units that are issued will show under the master units isse quantity");
                    // Blank row, then the column header row is made bold. The optional columns
                    // below must be added in the same order, and under the same checkbox
                    // conditions, as the data cells written per product row, or values land under
                    // the wrong headers.
                    mExcelView.setRowFontBold(++xlH);
                    // Every column gets its width, font size 8 and left alignment before its
                    // header text is written. The first argument of setColWidth is the column and
                    // the second is the width.
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Product");
                    // Sales Category appears in this report because the sections are by storage
                    // area, not by category.
                    mExcelView.setColWidth(xlY, 14); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Sales Category");
                    mExcelView.setColWidth(xlY, 14); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Measurement Type");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Opening Stock");
                    // The optional columns are added one after another, so their positions shift
                    // with the checkboxes. For example, with purchases off and sales on, Sales is
                    // column 5.
                    if (inclPurchases) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Purchases"); }
                    if (inclSales) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Sales"); }
                    if (inclIssues) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Issued"); }
                    if (inclTransfers)
                    {
                        // Transfers take four columns, quantity sent, areas sent to, quantity
                        // received and areas received from, matching the four cells written per
                        // row.
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Transfered To");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Storage Area");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Received From");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Storage Area");
                    }
                    if (inclLoss) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Stock Loss"); }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Closing Stock");
                    // The variance columns depend on transfers or issues being included, not on a
                    // variance option of their own. The per-row code checks the same condition.
                    if (inclTransfers || inclIssues)
                    {
                        // The three variance columns follow the same condition as the three
                        // variance cells written for each row.
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Recorded");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Reason");
                        // This column and the two cost columns after it get the currency format
                        // from getCurrencyFormat.
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Variance Cost Per Unit");
                    }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Adjusted/Actual Closing Stock");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Cost (Excl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Selling Price (Incl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Average GP %");
                    // The last header cell advances the row but not the column, because xlY is
                    // reset for every data row.
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH++, xlY, "Total Value (Excl.)");
                    // One blank row between the header row and the first section.
                    xlH++;

                    // The same parameter list is passed to the batch query and to the merge calls
                    // below.
                    lclDbParam = new DBParam();
                    // The first and last day-end ids bound the range; they are equal when a single
                    // day-end was chosen.
                    lclDbParam.Name = "@FirstSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@LastSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.LastSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    // The start and end dates of the day-end range are sent next to the ids.
                    lclDbParam.Name = "@StartDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@EndDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.EndDate; dbParamList.Add(lclDbParam);
                    // The storage area filter is only sent when one is chosen. The SQL is expected
                    // to treat a missing parameter as "all areas".
                    if (typeId > 0) { lclDbParam = new DBParam(); lclDbParam.Name = "@StorageAreaID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = typeId; dbParamList.Add(lclDbParam); }
                    // Without a previous day-end the parameter is omitted entirely rather than
                    // sent as 0.
                    if (mDayEndAnalysisDetails.PreviousSalesReconID > 0)
                    {
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@PreviousSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.PreviousSalesReconID; dbParamList.Add(lclDbParam);
                    }
                    addLabel = SdlDB.GetSQLParamString(dbParamList);

                    // Four statements go in one batch, so the result holds four tables in this
                    // order: 0 and 1 are product rows from the two getStorageAreaSQL variants, 2
                    // and 3 are recipe rows. The merge calls below pair table 0 with 2 and table 1
                    // with 3. Reordering this concatenation breaks that pairing.
                    sql = getStorageAreaSQL(true) + " " + getStorageAreaSQL(false) + " " + getStorageAreaRecipesSQL(true) + " " + getStorageAreaRecipesSQL(false);
                    // One call runs the whole batch with the parameter list built above.
                    dataSet = SdlDB.DBServer.GetDataSet2(sql, dbParamList);
                    // When the call returns null or no tables, byStorageArea stays the empty table
                    // created above.
                    if (dataSet != null && dataSet.Tables.Count > 0)
                    {
                        // Smaller-unit cost prices are set before the recipes are merged in, so
                        // merged rows see the adjusted costs.
                        byStorageArea = mergeByStorageAreaRecipesToProducts(setSmallerUnitCostPrices(dataSet.Tables[0]), dataSet.Tables[2], dbParamList);

                        // Table 1 and its recipe table 3 get the same cost and merge steps as the
                        // first pair before the two results are folded together.
                        DataTable byStorageAreaStorage = mergeByStorageAreaRecipesToProducts(setSmallerUnitCostPrices(dataSet.Tables[1]), dataSet.Tables[3], dbParamList);

                        // Folds the second result set into the first. When a row has the same
                        // product and storage area as an existing row, only its stock loss is
                        // added to that row (column 23), and the rest of the duplicate is
                        // discarded. Otherwise the row is appended whole.
                        for (int r = 0; r < byStorageAreaStorage.Rows.Count; r++)
                        {
                            // The row is mapped to a struct so its fields can be compared by name.
                            StockCloseByStorageAreaStruct GetStorageAreaStruct = mapToStorageAreaStruct(byStorageAreaStorage.Rows[r]);
                            bool exists = false;

                            // Rows.Count is read on every pass, so rows appended earlier in this
                            // same loop are searched too, and a duplicate within the second set is
                            // folded as well.
                            for (int x = 0; x < byStorageArea.Rows.Count; x++)
                            {
                                StockCloseByStorageAreaStruct openingStorageAreaStruct = mapToStorageAreaStruct(byStorageArea.Rows[x]);
                                if (openingStorageAreaStruct.ProductID == GetStorageAreaStruct.ProductID && openingStorageAreaStruct.StorageAreaID == GetStorageAreaStruct.StorageAreaID)
                                {
                                    // Example: a stock loss of 2 in the first set and 3 in the
                                    // second leaves a stock loss of 5 on the kept row.
                                    openingStorageAreaStruct.StockLoss += GetStorageAreaStruct.StockLoss;
                                    // Writes by column position. The position must stay in step
                                    // with the StockLoss field of mapToStorageAreaStruct.
                                    byStorageArea.Rows[x][23] = openingStorageAreaStruct.StockLoss;
                                    exists = true;
                                    break;
                                }
                            }
                            if (exists)
                                continue;
                            // ItemArray copies the values into a new row of byStorageArea.
                            byStorageArea.Rows.Add(byStorageAreaStorage.Rows[r].ItemArray);
                        }
                    }

                    // rows is the live Rows collection of byStorageArea, so adding to or clearing
                    // it changes byStorageArea itself.
                    rows = byStorageArea.Rows;
                    // A master product with no sales but a smaller unit in the same storage area
                    // that did sell gets a tiny sales value and the smaller unit's StockUpdated
                    // flag. This lets the "Sales > 0" filters below put the master into the same
                    // section as its smaller unit, so the smaller unit is not left without a
                    // parent row.
                    foreach (DataRow row in rows)
                    {
                        // Smaller units are skipped here; only masters are nudged.
                        StockCloseByStorageAreaStruct product1 = mapToStorageAreaStruct(row);
                        if (product1.IsSmallerUnit)
                        {
                            continue;
                        }

                        // A SmallUnitProductID above zero marks a master that has a smaller unit.
                        if (product1.SmallUnitProductID > 0)
                        {
                            foreach (DataRow row2 in rows)
                            {
                                StockCloseByStorageAreaStruct product2 = mapToStorageAreaStruct(row2);
                                if (!product2.IsSmallerUnit)
                                    continue;

                                if (product2.MaterProductID == product1.ProductID)
                                {
                                    if (product2.StorageAreaID == product1.StorageAreaID)
                                    {
                                        if (product2.Sales > 0.00M)
                                        {
                                            if (product1.Sales <= 0.00M)
                                            {
                                                // Example: a master with sales of 0 whose smaller
                                                // unit sold 3 gets 0.0000001. This passes the "Sales
                                                // > 0" filter, yet the "0.####" format used for the
                                                // sales cell prints it as 0.
                                                product1.Sales += 0.0000001M;
                                                product1.StockUpdated = product2.StockUpdated;
                                                // Both the struct and the row are updated, because
                                                // later passes map the row again and never see the
                                                // struct.
                                                row["Sales"] = product1.Sales;
                                                // Column 16 holds StockUpdated for this table
                                                // layout.
                                                row[16] = product1.StockUpdated;
                                            }
                                        }
                                        // Only the first smaller unit matching the master and
                                        // storage area is considered.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The row count is taken once, so rows appended inside this loop are not
                    // visited again.
                    rowCount = Convert.ToInt32(rows.Count);
                    // For each smaller unit with no master row in the same storage area that has
                    // the same StockUpdated flag, a copy of the master is appended. The copy has
                    // sales of 0.0001 and the smaller unit's flag. Later, smaller units are
                    // written only beneath a master with a matching flag, so without this copy
                    // they would vanish from the report.
                    for (int r = 0; r < rowCount; r++)
                    {
                        // Only smaller units start a search; masters are left as they are.
                        StockCloseByStorageAreaStruct product1 = mapToStorageAreaStruct(rows[r]);
                        bool added = false;
                        if (product1.IsSmallerUnit)
                        {
                            // productFound keeps the last master with the same product and storage
                            // area, even when its StockUpdated flag differs.
                            StockCloseByStorageAreaStruct productFound = new StockCloseByStorageAreaStruct();
                            StockCloseByStorageAreaStruct productSmall = new StockCloseByStorageAreaStruct();
                            // The inner loop reads rows.Count each time, so copies appended by
                            // earlier passes of the outer loop are searched as well.
                            for (int y = 0; y < rows.Count; y++)
                            {
                                productSmall = mapToStorageAreaStruct(rows[y]);
                                if (productSmall.IsSmallerUnit)
                                    continue;

                                if (productSmall.SmallUnitProductID <= 0)
                                    continue;

                                if (product1.MaterProductID == productSmall.ProductID)
                                {
                                    if (product1.StorageAreaID == productSmall.StorageAreaID)
                                    {
                                        productFound = productSmall;
                                        // A master with the same flag means the smaller unit
                                        // already has its parent, and no copy is needed.
                                        if (product1.StockUpdated == productSmall.StockUpdated)
                                        {
                                            added = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!added)
                            {
                                // The copy is only made when the last master checked is the one
                                // that matched on product and storage area.
                                if (productFound.ProductID > 0 && productSmall.ProductID == productFound.ProductID)
                                {
                                    // 0.0001 puts the copy in a sold section. The sales cell
                                    // prints it as 0.0001 under the "0.####" format.
                                    productFound.Sales = 0.0001M;
                                    productFound.StockUpdated = product1.StockUpdated;
                                    // Builds a row from the changed struct and appends it to
                                    // byStorageArea.
                                    rows.Add(mapToStorageAreaDataRow(productFound));
                                    // Cleared after use, although it is also recreated for every
                                    // smaller unit.
                                    productFound = new StockCloseByStorageAreaStruct();
                                }
                            }
                        }
                    }

                    // Clone copies only the schema. The Clear calls make sure the copies start
                    // with no rows.
                    linked = byStorageArea.Clone();
                    linked.Rows.Clear();

                    stockLinked = byStorageArea.Clone();
                    stockLinked.Rows.Clear();

                    sales = byStorageArea.Clone();
                    sales.Rows.Clear();

                    other = byStorageArea.Clone();
                    other.Rows.Clear();

                    // Three copies of the same rows, each filtered differently below.
                    foreach (DataRow row in rows)
                    {
                        // linked is not filled here; it collects the filtered sections below.
                        stockLinked.Rows.Add(row.ItemArray);
                        sales.Rows.Add(row.ItemArray);
                        other.Rows.Add(row.ItemArray);
                    }

                    // Sections are built in a fixed order: sold and deducted from stock, then sold
                    // but not deducted, then unsold. The header logic further down relies on this
                    // order, because it opens each section only once, the first time a row of that
                    // kind appears.
                    dataView = stockLinked.DefaultView;
                    // Section 1, sold and deducted from stock. ToTable returns a new table in the
                    // view's sort order, and stockLinked is then pointed at that copy.
                    dataView.RowFilter = "Sales > 0 AND StockUpdated=1";
                    // Within each section the rows are sorted by storage area id, then name, so
                    // one area's rows sit together. The writing loop starts a new area heading
                    // whenever the name changes.
                    dataView.Sort = "StockUpdated DESC, StorageAreaID, ProductName, Sales DESC";
                    stockLinked = dataView.ToTable();
                    for (int i = 0; i < stockLinked.Rows.Count; i++)
                        linked.Rows.Add(stockLinked.Rows[i].ItemArray);

                    // dataView still views the table first copied into stockLinked, so each new
                    // filter selects again from all rows and not from the previous result.
                    dataView.RowFilter = "Sales > 0 AND StockUpdated=0";
                    dataView.Sort = "StockUpdated DESC, StorageAreaID, ProductName,  Sales DESC";
                    sales = dataView.ToTable();
                    // Sold but not deducted rows are appended after section 1, in the same sort
                    // order.
                    for (int i = 0; i < sales.Rows.Count; i++)
                        linked.Rows.Add(sales.Rows[i].ItemArray);

                    // The null check keeps rows without a Sales value, which a plain "Sales <= 0"
                    // filter would drop.
                    dataView.RowFilter = "Sales <= 0 OR Sales IS NULL";
                    dataView.Sort = "StockUpdated DESC, StorageAreaID, ProductName, Sales DESC";
                    // The unsold rows go last, so the unsold heading can only open after the two
                    // sold sections.
                    other = dataView.ToTable();
                    for (int i = 0; i < other.Rows.Count; i++)
                        linked.Rows.Add(other.Rows[i].ItemArray);

                    // The section tables are dropped once their rows are in linked.
                    other = null;
                    sales = null;
                    stockLinked = null;
                    // rows is the live collection of byStorageArea. It is emptied here and
                    // refilled in display order from linked.
                    rows.Clear();

                    // Each master row is followed directly by its smaller unit for the same
                    // storage area and StockUpdated flag. Smaller units are never written on their
                    // own.
                    foreach (DataRow row in linked.Rows)
                    {
                        // Masters are written in linked's order; smaller units only appear when
                        // their master pulls them in.
                        StockCloseByStorageAreaStruct product1 = mapToStorageAreaStruct(row);
                        if (product1.IsSmallerUnit)
                        {
                            continue;
                        }
                        // The master goes first, so its smaller unit always sits directly below
                        // it.
                        rows.Add(mapToStorageAreaDataRow(product1));

                        if (product1.SmallUnitProductID <= 0)
                            continue;
                        // The smaller unit is searched across all of linked but must share the
                        // master's flag, which the two passes above arrange.
                        foreach (DataRow row2 in linked.Rows)
                        {
                            StockCloseByStorageAreaStruct product2 = mapToStorageAreaStruct(row2);
                            if (!product2.IsSmallerUnit)
                                continue;

                            if (product2.MaterProductID == product1.ProductID)
                            {
                                if (product2.StorageAreaID == product1.StorageAreaID)
                                {
                                    if (product2.StockUpdated == product1.StockUpdated)
                                    {
                                        // Only the first match is added; a second smaller unit of
                                        // the same master, area and flag is not written.
                                        rows.Add(mapToStorageAreaDataRow(product2));
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // One sheet row for each entry, with section, area heading and group handling
                    // done before the product cells.
                    foreach (DataRow row in rows)
                    {
                        StockCloseByStorageAreaStruct product1 = mapToStorageAreaStruct(row);
                        // With the "display non-movement" option off, rows with no positive sales,
                        // purchases, issues, transfers, variance or stock loss are skipped. A
                        // master nudged to a tiny sales value above counts as moving.
                        if (!checkBoxDisplayNonMovement.Checked)
                        {
                            // All seven values must be 0 or less for a skip. A row whose only
                            // movement is a stock loss of 1 is kept.
                            if (product1.Sales <= 0.00M && product1.PurchasedUnits <= 0.00M && product1.IssuedStock <= 0.00M && product1.UnitsTransferedToStorageArea <= 0.00M && product1.UnitsRecievedFromStorageArea <= 0.00M && product1.Variance <= 0.00M && product1.StockLoss <= 0.00M)
                            {
                                continue;
                            }
                        }
                        // Each data row starts again at column 1.
                        xlY = 1;

                        // The first sold, not-deducted master row closes the outline group of the
                        // rows above it. It then writes the red section header once, and clears
                        // the storage area names so the next row starts a new area heading.
                        if (!blockOpenStock && !product1.IsSmallerUnit && product1.Sales > 0.00M)
                        {
                            if (!product1.StockUpdated)
                            {
                                // Groups the rows written since lagCol, ending at the last filled
                                // row.
                                mExcelView.group(lagCol, xlH - 1);
                                blockOpenStock = true;
                                // One blank row before the red heading, and one more after it.
                                xlH++;
                                mExcelView.setCellValue(xlH, xlY, "Stock control products not accounted for (sold via reservations or conference system)");
                                mExcelView.setRowFontColor(xlH, Color.Red);
                                mExcelView.setRowFontBold(xlH++);
                                xlH++;
                                lblStorageArea = string.Empty;
                                lclStorageArea = string.Empty;
                            }
                        }
                        else if (!blockClosedStock && product1.Sales <= 0.00M && !product1.IsSmallerUnit)
                        {
                            // The first unsold master closes the current group and opens the
                            // unsold section once. Because this is an else branch, a sold row
                            // never reaches it.
                            mExcelView.group(lagCol, xlH - 1);
                            blockClosedStock = true;
                            xlH++;
                            mExcelView.setCellValue(xlH, xlY, "Un-Sold Stock control products");
                            mExcelView.setRowFontColor(xlH, Color.Red);
                            mExcelView.setRowFontBold(xlH++);
                            xlH++;
                            lblStorageArea = string.Empty;
                            lclStorageArea = string.Empty;
                        }

                        // lagCol marks the first data row of the current storage area, so the
                        // outline group can later run from there to the row before the next
                        // heading.
                        if (string.IsNullOrEmpty(lclStorageArea))
                        {
                            // The area name is looked up by id for every row, and headings compare
                            // names, so two areas sharing a name would share one heading.
                            lclStorageArea = SdlCache.GetStorageAreaName(product1.StorageAreaID);
                            mExcelView.setCellValue(xlH, xlY, lclStorageArea);
                            mExcelView.setRowFontBold(xlH++);
                            lblStorageArea = lclStorageArea;
                            // The group of a new area starts on the row right after its heading.
                            lagCol = xlH;
                        }
                        else
                            lclStorageArea = SdlCache.GetStorageAreaName(product1.StorageAreaID);

                        // A change of storage area closes the previous group and writes a new bold
                        // area heading.
                        if (!lclStorageArea.Equals(lblStorageArea))
                        {
                            // The previous area's group ends on the last data row, above the blank
                            // line written next.
                            mExcelView.group(lagCol, xlH - 1);
                            xlH++;
                            mExcelView.setCellValue(xlH, xlY, lclStorageArea);
                            mExcelView.setRowFontBold(xlH++);
                            lblStorageArea = lclStorageArea;
                            lagCol = xlH;
                        }

                        // SQLGetId converts the row's product id before the cache lookup.
                        product = SdlCache.GetProduct(SdlDB.SQLGetId(product1.ProductID));
                        measurementType = "";
                        // Piece products get no suffix. For others the suffix is " x " plus the
                        // measurement text from the cache, and the Measurement Type column shows
                        // that text without the " x ", or "Unit" for pieces.
                        if (product.MeasurementTypeID != (int)measurementTypes.piece) measurementType = " x " + SdlCache.GetProductMeasurementString(product);
                        // Recipes and products that are neither stock items nor smaller products
                        // have no stock, so their stock columns show "n/a".
                        isRecipe = product.IsRecipe || (!product.IsStockItem && !product.IsSmallProduct);
                        // "(R)" marks recipes, and a "---" prefix marks smaller products so they
                        // read as sub-rows of their master.
                        mExcelView.setCellValue(xlH, xlY++, product.IsRecipe ? product.Name + "(R)" : product.IsSmallProduct ? "---" + product.Name : product.Name);
                        // The sales category shown is the product's own type name from the cache.
                        mExcelView.setCellValue(xlH, xlY++, SdlCache.GetProductTypeNameFromProductTypeID(product.ProductTypeID));
                        mExcelView.setCellValue(xlH, xlY++, string.IsNullOrEmpty(measurementType) ? "Unit" : measurementType.Replace(" x ", ""));
                        // Opening stock is stored in the smallest unit. Non-bulk items are divided
                        // by the sales quantity, for example 48 with a sales quantity of 24 gives
                        // 2. Bulk items measured in grams are divided by 1000 (5000 gives 5), and
                        // those in millilitres by 1,000,000. A sales quantity of 0 or less is
                        // treated as 1, which avoids division by zero.
                        unitQty = SdlDB.SQLGetDecimal(product1.OpeningStock);

                        // A smaller product is converted with its master's settings, because its
                        // stock is held in the master's units.
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            // The master's SalesQuantity, bulk flag and measurement type decide
                            // the division below.
                            smallerUnit = SdlCache.GetProduct(product.MasterProductID);
                            if (!smallerUnit.IsBulkProduct)
                                unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                            else
                            {
                                // Bulk masters in any other measurement type keep the stored value
                                // unchanged.
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            // Products that are not smaller units use their own settings in the
                            // same way, for example 48 with a sales quantity of 24 gives 2.
                            if (!product.IsBulkProduct)
                                unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }

                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;

                        // For smaller products only the whole part returned by the split is shown.
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        // The whole part replaces the split result for smaller products, for
                        // example when the split gives a whole part of 3.
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        // Piece items are shown as whole numbers. Convert.ToInt32 rounds half to
                        // even, so 2.5 shows as 2 and 3.5 as 4.
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        // Recipes and non-stock items show n/a. Other rows show up to four
                        // decimals plus the suffix, so 2.50 prints as 2.5 and 2.00 as 2.
                        mExcelView.setCellValue(xlH, xlY++, isRecipe ? "n/a" : unitQty.ToString("0.####") + measurementType);
                        if (inclPurchases)
                        {
                            // Purchases go straight into the split, without the sales quantity or
                            // bulk division used for opening stock.
                            unitQty = SdlDB.SQLGetDecimal(product1.PurchasedUnits);
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            // The same master or own-product choice as for opening stock decides
                            // which settings the split uses.
                            SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            if (product.IsSmallProduct && product.MasterProductID > 0)
                                unitQty = unitQtyWhole;
                            if (product.MeasurementTypeID == (int)measurementTypes.piece) unitQty = Convert.ToInt32(unitQty);
                            // The measurement suffix is left off for zero quantities.
                            mExcelView.setCellValue(xlH, xlY++, (product.IsRecipe ? "n/a" : unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : "")));
                        }
                        // The sales value is read raw; SQLGetDecimal converts the row value to a
                        // decimal.
                        unitQty = SdlDB.SQLGetDecimal(product1.Sales);
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        // Sales smaller than one sales quantity are shown as they are. Only larger
                        // amounts are passed through the fraction split.
                        if (unitQty >= product.SalesQuantity)
                        {
                            // The split for sales uses the product itself, never its master.
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        }
                        if (inclSales)
                        {
                            // A zero sales figure prints as 0 with no suffix.
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                        }

                        // The fractional part of the raw issued quantity is kept aside and added
                        // back after the split, so partial issues are not lost.
                        unitQty = product1.IssuedStock;
                        // Example: 7.25 issued keeps 0.25 aside, and after the split the 0.25 is
                        // added back to the result.
                        unitQtyFraction = unitQty - Math.Truncate(unitQty);

                        // Bulk items in grams or millilitres are divided by 1000 or 1,000,000, as
                        // for opening stock.
                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == (int)measurementTypes.gram)
                            {
                                unitQty = unitQty / 1000.000M;
                            }
                            else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                            {
                                unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else if (product.IsSmallProduct && product.MasterProductID > 0 && product.SalesQuantity > 0.000M)
                        {
                            // A smaller product of a bulk master is divided by its own sales
                            // quantity, for example 500 with a sales quantity of 250 gives 2.
                            if (SdlCache.GetProduct(product.MasterProductID).IsBulkProduct)
                                unitQty = unitQty / product.SalesQuantity;
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        // The split always uses the product itself here, even for smaller
                        // products.
                        SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);

                        unitQty += unitQtyFraction;
                        if (inclIssues)
                        {
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                        }

                        if (inclTransfers)
                        {
                            unitQty = product1.UnitsTransferedToStorageArea;
                            // Transfers are divided by the sales quantity only for gram and
                            // millilitre products, and are not split. For example, 1500 with a
                            // sales quantity of 500 gives 3.
                            if (product.SalesQuantity > 0.000M && (product.MeasurementTypeID == (int)measurementTypes.gram || product.MeasurementTypeID == (int)measurementTypes.milliLitre))
                                unitQty = unitQty / product.SalesQuantity;
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));

                            // The id list ends in a separator. The last character is removed
                            // before splitting, for example "3,7," becomes ids 3 and 7, shown as
                            // their area names joined by ", ". A non-numeric entry would make
                            // Convert.ToInt32 throw.
                            string storageAreaName = product1.TransferedToStorageAreaIDs.Trim();
                            if (!string.IsNullOrEmpty(storageAreaName))
                            {
                                storageAreaName = storageAreaName.Substring(0, storageAreaName.Length - 1);
                                string[] storageAreaObjs = storageAreaName.Split(new char[] { ',' });
                                storageAreaName = "";
                                for (int i = 0; i < storageAreaObjs.Length; i++)
                                    storageAreaName += (storageAreaObjs.Length > 0 && i > 0 ? ", " : "") + SdlCache.GetStorageArea(Convert.ToInt32(storageAreaObjs[i])).Name;
                            }
                            // An empty id list leaves the area cell empty.
                            mExcelView.setCellValue(xlH, xlY++, storageAreaName);

                            // The received quantity and area names go through the same steps as
                            // the sent ones above.
                            unitQty = product1.UnitsRecievedFromStorageArea;
                            if (product.SalesQuantity > 0.000M && (product.MeasurementTypeID == (int)measurementTypes.gram || product.MeasurementTypeID == (int)measurementTypes.milliLitre))
                                unitQty = unitQty / product.SalesQuantity;
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                            storageAreaName = product1.RecievedFromStorageAreaIDs.Trim();
                            if (!string.IsNullOrEmpty(storageAreaName))
                            {
                                storageAreaName = storageAreaName.Substring(0, storageAreaName.Length - 1);
                                string[] storageAreaObjs = storageAreaName.Split(new char[] { ',' });
                                storageAreaName = "";
                                for (int i = 0; i < storageAreaObjs.Length; i++)
                                    storageAreaName += (storageAreaObjs.Length > 0 && i > 0 ? ", " : "") + SdlCache.GetStorageArea(Convert.ToInt32(storageAreaObjs[i])).Name;
                            }
                            mExcelView.setCellValue(xlH, xlY++, storageAreaName);
                        }
                        if (inclLoss)
                        {
                            // Stock loss goes straight into the split with no unit division.
                            unitQty = product1.StockLoss;
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                        }
                        // Both are reset for every row, so a row with the variance columns off
                        // never subtracts an earlier row's variance.
                        closingStock = 0.00M;
                        variance = 0.00M;
                        // Closing stock uses the same conversion as opening stock, from the stored
                        // value to display units.
                        unitQty = product1.ClosingStock;
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            if (!smallerUnit.IsBulkProduct)
                                unitQty = unitQty / (smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M);
                            else
                            {
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            if (!product.IsBulkProduct)
                                unitQty = unitQty / (product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M);
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        // closingStock keeps the displayed value for the adjusted cell, the
                        // closing stock cell and the total value.
                        closingStock = unitQty;

                        if (inclTransfers || inclIssues)
                        {
                            unitQty = product1.Variance;
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            // Here the split runs before the division, so the division applies to
                            // the split result.
                            SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            // The variance is divided by the sales quantity, and bulk items are
                            // divided again by the gram or millilitre factor.
                            unitQty = unitQty / (product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M);
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                {
                                    unitQty = unitQty / 1000.000M;
                                }
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                {
                                    unitQty = unitQty / 1000000.000M;
                                }
                            }

                            // variance stays 0 when the variance columns are off, so nothing is
                            // subtracted from the closing stock.
                            variance = unitQty;
                        }
                        // The adjusted closing stock is closing minus the recorded variance. For
                        // example, 10 closing with a variance of 2 shows 8.
                        mExcelView.setCellValue(xlH, xlY++, !isRecipe ? (closingStock - variance).ToString("0.####") + measurementType : "n/a");

                        if (inclTransfers || inclIssues)
                        {
                            // A zero variance prints as 0 with no suffix.
                            mExcelView.setCellValue(xlH, xlY++, variance.ToString("0.####") + (variance != 0.00M ? measurementType : ""));
                            varReason = product1.VarianceReason.Trim();
                            // The reason text has a trailing separator, which is removed.
                            if (!string.IsNullOrEmpty(varReason))
                                varReason = varReason.Substring(0, varReason.Length - 1);
                            // The reason is written as it comes, after the last character is
                            // removed.
                            mExcelView.setCellValue(xlH, xlY++, varReason);
                            // The average variance cost per unit is written with two decimals.
                            mExcelView.setCellValue(xlH, xlY++, product1.VarianceCostPerUnitAvg.ToString("0.00"));
                        }
                        mExcelView.setCellValue(xlH, xlY++, closingStock.ToString("0.####") + measurementType);
                        // costPrice is used for the average cost cell, the GP calculation and the
                        // total value.
                        costPrice = product1.CostPrice;
                        // A negative sales quantity on the product is treated as zero from here
                        // on.
                        product.SalesQuantity = product.SalesQuantity > 0.00M ? product.SalesQuantity : 0.00M;
                        mExcelView.setCellValue(xlH, xlY++, costPrice.ToString("0.00"));
                        // Smaller units with no selling price show n/a; every other row shows its
                        // price, even when that price is 0.
                        mExcelView.setCellValue(xlH, xlY++, (product1.IsSmallerUnit && product1.AverageSellingPrice <= 0.00M ? "n/a" : product1.AverageSellingPrice.ToString("0.00")));
                        // GP % is worked out from the average selling price including tax, the
                        // average cost and the category's tax rate. Untaxed products are passed as
                        // such.
                        calculationType = SdlCache.CalculateAmountsFromPriceIncl(product1.AverageSellingPrice, costPrice, getTaxPercent(product.ProductTypeID), product.IsTaxable);
                        // Only the GP percentage of the calculation result is written, with two
                        // decimals and a percent sign.
                        mExcelView.setCellValue(xlH, xlY++, calculationType.mGpPercentage.ToString("0.00") + "%");
                        // Total value is the average cost times the closing stock as shown, before
                        // any variance adjustment.
                        mExcelView.setCellValue(xlH, xlY++, (costPrice * closingStock).ToString("0.00"));
                        // The next product goes on the row below; headings add their own rows as
                        // needed.
                        xlH++;
                    }
                    // Closes the outline group of the last storage area.
                    mExcelView.group(lagCol, xlH - 1);
                    // showExcel is called only after the last row, so the sheet is complete when
                    // it is shown.
                    mExcelView.showExcel();
                    break;

                // Follows the same steps as the storage area report, but the sections are by sales
                // category, and there is an extra column for sales of the same product under other
                // categories.
                case reportType.SalesCategory:
                    DataSet byCategoryDataSet;
                    DataTable bySalesCategory = new DataTable();

                    mExcelView = new ClosedXML("Sales & Stock Analysis - By Sales Category");
                    xlH = mExcelView.setHeader("Sales & Stock Analysis - By Sales Category");
                    xlH = xlH - 1; xlY = 1;
                    // The same day-end line as the first report: a single id, or "first - last"
                    // for a range.
                    mExcelView.setCellValue(xlH, xlY, "Day-End : " + mDayEndAnalysisDetails.FirstSalesReconID + (mDayEndAnalysisDetails.LastSalesReconID != mDayEndAnalysisDetails.FirstSalesReconID ? " - " + mDayEndAnalysisDetails.LastSalesReconID : ""));
                    mExcelView.setRowFontBold(xlH++);
                    xlH++;
                    mExcelView.setCellValue(xlH++, xlY, "This report produces an analysis of all sales (stock controlled and non controlled - ) for a selected day-end and produced by Sales Category/product sequence (sales categry is the category under which the product was sold)");
                    mExcelView.setCellValue(xlH++, xlY, "Only active transactions recorded on the selected day - end are used in the calculation.Non - stock control products will not have any of the stock related columns completed");
                    mExcelView.setCellValue(xlH++, xlY, "Opening stock is the closing stock of the previous day - end.If this is the first time, then this value will be calculated by using the stock on hand figures");
                    mExcelView.setCellValue(xlH++, xlY, "Variance cost is the cost price entered when variances are captured");
                    mExcelView.setCellValue(xlH++, xlY, "Average cost is the cost of ALL product movement(purchased, sold, issued etc) added together and divided by the qty to determine the average cost price");
                    mExcelView.setCellValue(xlH++, xlY, "Average selling price consists of a total of sales items divided by the qty sold to determine the average selling price");
                    mExcelView.setCellValue(xlH++, xlY, "Average GP % (Gross Profit) is calculated by using sales items only and the cost price recorded on such sales items to calculate the GP %");
                    mExcelView.setCellValue(xlH++, xlY, "Note: The same product could appear in more then one sales category.Stock figures will be the same for all entries but sales figures will differ");
                    mExcelView.setCellValue(xlH++, xlY, "Note: Smaller units that are issued will show under the master units isse quantity");
                    // The bold header row follows one blank row, and its optional columns must
                    // follow the same checkbox order as the data cells below.
                    mExcelView.setRowFontBold(++xlH);
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Product");
                    mExcelView.setColWidth(xlY, 14); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    // No Sales Category column here, because the category is the section heading.
                    mExcelView.setCellValue(xlH, xlY++, "Measurement Type");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Opening Stock");
                    if (inclPurchases) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Purchases"); }
                    if (inclSales)
                    {
                        // With sales included there are two columns: this category's sales and the
                        // same product's sales in other categories.
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Total Sales");
                        mExcelView.setColWidth(xlY, 23); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Sales By Other Categories");
                    }
                    if (inclIssues) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Issued"); }
                    // Transfers add no columns in this report; inclTransfers only affects the
                    // variance columns.
                    if (inclLoss) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Stock Loss"); }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Closing Stock");
                    if (inclTransfers || inclIssues)
                    {
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Recorded");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Reason");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Variance Cost");
                    }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Adjusted/Actual Closing Stock");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Cost (Excl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Selling Price (Incl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Average GP %");
                    // The last header cell advances both the row and the column; xlY is reset for
                    // each data row, so the extra column step has no effect.
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH++, xlY++, "Total Value (Excl.)");
                    xlH++;

                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@FirstSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@LastSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.LastSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@StartDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@EndDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.EndDate; dbParamList.Add(lclDbParam);
                    // Here the selected id is sent as a product type filter.
                    if (typeId > 0) { lclDbParam = new DBParam(); lclDbParam.Name = "@ProductTypeID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = typeId; dbParamList.Add(lclDbParam); }
                    if (mDayEndAnalysisDetails.PreviousSalesReconID > 0)
                    {
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@PreviousSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.PreviousSalesReconID; dbParamList.Add(lclDbParam);
                    }
                    var addStr = SdlDB.GetSQLParamString(dbParamList);
                    // The same four-table layout as the storage area report: 0 pairs with 2, and 1
                    // pairs with 3. The rows of the second set are appended without any merging,
                    // so a product can appear more than once.
                    sql = getByCategorySQL(true) + " " + getByCategorySQL(false) + " " + getByCategoryRecipesSQL(true) + " " + getByCategoryRecipesSQL(false);
                    // The same single call runs all four statements with the parameter list.
                    byCategoryDataSet = SdlDB.DBServer.GetDataSet2(sql, dbParamList);
                    if (byCategoryDataSet != null && byCategoryDataSet.Tables.Count > 0)
                    {
                        // Recipes from table 2 are merged into the first product table after its
                        // smaller-unit cost prices are set.
                        bySalesCategory = mergeByCategoryRecipesToProducts(setSmallerUnitCostPrices(byCategoryDataSet.Tables[0]), byCategoryDataSet.Tables[2], dbParamList);
                        DataTable bySalesCategoryStorage = mergeByCategoryRecipesToProducts(setSmallerUnitCostPrices(byCategoryDataSet.Tables[1]), byCategoryDataSet.Tables[3], dbParamList);
                        for (int r = 0; r < bySalesCategoryStorage.Rows.Count; r++)
                        {
                            bySalesCategory.Rows.Add(bySalesCategoryStorage.Rows[r].ItemArray);
                        }
                    }
                    // rowCount is fixed first, so the copies appended below are not themselves
                    // checked.
                    rows = bySalesCategory.Rows; rowCount = Convert.ToInt32(rows.Count);
                    // Same idea as in the storage area report: a smaller unit with no master of
                    // the same StockUpdated flag gets a copy of the last non-smaller row examined,
                    // carrying the smaller unit's flag.
                    for (int r = 0; r < rowCount; r++)
                    {
                        StockCloseByCategoryStruct product1 = mapToByCategoryStruct(rows[r]);
                        bool added = false;
                        if (product1.IsSmallerUnit)
                        {
                            // productSmall is reset to an empty struct for each skipped row. After
                            // the loop it holds either the matching master or the last row that
                            // got past both skips.
                            StockCloseByCategoryStruct productSmall = new StockCloseByCategoryStruct();
                            foreach (DataRow row1 in rows)
                            {
                                productSmall = mapToByCategoryStruct(row1);
                                if (productSmall.IsSmallerUnit)
                                {
                                    productSmall = new StockCloseByCategoryStruct();
                                    continue;
                                }
                                else if (!(productSmall.SmallUnitProductID > 0))
                                {
                                    productSmall = new StockCloseByCategoryStruct();
                                    continue;
                                }

                                else if (product1.MaterProductID == productSmall.ProductID)
                                {
                                    if (product1.StockUpdated == productSmall.StockUpdated)
                                    {
                                        added = true;
                                        break;
                                    }
                                }
                            }
                            if (!added)
                            {
                                // No copy is made when the last row examined was skipped, since it
                                // was reset to an empty struct with a product id of 0.
                                if (productSmall.ProductID > 0)
                                {
                                    // Only the flag is changed; the copy keeps the master's own
                                    // sales value.
                                    productSmall.StockUpdated = product1.StockUpdated;
                                    rows.Add(mapToByCategoryDataRow(productSmall));
                                }
                            }
                        }
                    }

                    // Clone gives the same columns with no rows; the rows are copied in so that
                    // the default view can sort them.
                    DataTable sortedByCategory = bySalesCategory.Clone();
                    sortedByCategory.Rows.Clear();
                    foreach (DataRow row in rows) sortedByCategory.Rows.Add(row.ItemArray);
                    DataView defaultView = sortedByCategory.DefaultView;
                    // Recipes come first, then deducted before not-deducted rows, then category
                    // (and optionally sub-category) and product name. The section and category
                    // header logic below depends on this order.
                    if (checkBoxGroupBySubCategory.Checked)
                        defaultView.Sort = "IsRecipe DESC, StockUpdated DESC, CategoryID, SubCategory, ProductName, ProductID";
                    else
                        defaultView.Sort = "IsRecipe DESC, StockUpdated DESC, CategoryID, ProductName, ProductID";
                    // ToTable returns the rows in the chosen sort order.
                    sortedByCategory = defaultView.ToTable();
                    // rows still belongs to bySalesCategory; it is emptied and refilled from the
                    // sorted copy.
                    rows.Clear();

                    foreach (DataRow row in sortedByCategory.Rows)
                    {
                        // Rows are dropped when the values in columns 5 and 21 are both zero or
                        // less. The positions must match the category query's column order.
                        if (SdlDB.SQLGetDecimal(row[5]) <= 0.00M && SdlDB.SQLGetDecimal(row[21]) <= 0.00M)
                            continue;
                        // Adding the value array creates a new row in bySalesCategory.
                        rows.Add(row.ItemArray);
                    }

                    foreach (DataRow row in rows)
                    {
                        StockCloseByCategoryStruct product1 = mapToByCategoryStruct(row);
                        // Each data row starts at column 1.
                        xlY = 1;
                        // The not-deducted section opens once. Setting lblCategory to null forces
                        // a fresh category heading under it.
                        if (!product1.StockUpdated && !blockOpenNonStock)
                        {
                            blockOpenNonStock = true;
                            // Closes the group of the deducted rows above before the section
                            // heading.
                            mExcelView.group(lagCol, xlH - 1);
                            xlH++;
                            mExcelView.setCellValue(xlH, xlY, "Stock control products not accounted for (sold via reservations or conference system)");
                            mExcelView.setRowFontColor(xlH, Color.Red);
                            mExcelView.setRowFontBold(xlH++);
                            xlH++;
                            lblCategory = null;
                        }

                        // lblCategory is empty for the first row and right after the section
                        // heading, and either case writes a heading and starts a new group.
                        if (string.IsNullOrEmpty(lblCategory))
                        {
                            // Here lblCategory holds the current row's category name and
                            // lclCategory the last heading written, the reverse of how the storage
                            // area report uses its pair.
                            lblCategory = SdlCache.GetProductTypeNameFromProductTypeID(product1.CategoryID);
                            mExcelView.setCellValue(xlH, xlY, lblCategory);
                            mExcelView.setRowFontBold(xlH++);
                            lclCategory = lblCategory;
                            lagCol = xlH;
                        }
                        else
                            lblCategory = SdlCache.GetProductTypeNameFromProductTypeID(product1.CategoryID);

                        // A change of category closes the previous outline group and writes a new
                        // heading.
                        if (!lblCategory.Equals(lclCategory))
                        {
                            mExcelView.group(lagCol, xlH - 1);
                            xlH++;
                            mExcelView.setCellValue(xlH, xlY, lblCategory);
                            mExcelView.setRowFontBold(xlH++);
                            lclCategory = lblCategory;
                            lagCol = xlH;
                        }

                        if (checkBoxGroupBySubCategory.Checked)
                        {
                            // A row without a sub-category writes no heading and keeps the last
                            // one remembered, so a later row of that same sub-category does not
                            // repeat it.
                            if (product1.SubCategoryID > 0)
                                lblSubCategory = SdlCache.GetSubCategoryName(product1.SubCategoryID);
                            else
                                lblSubCategory = null;

                            // The sub-category heading is written only when it differs from the
                            // last one written. It adds no outline group.
                            if (!string.IsNullOrEmpty(lblSubCategory))
                            {
                                if (!lblSubCategory.Equals(lclSubCategory))
                                {
                                    // The sub-category heading takes its own bold row before the
                                    // product.
                                    mExcelView.setCellValue(xlH, xlY, lblSubCategory + " (Sub. Category)");
                                    mExcelView.setRowFontBold(xlH++);
                                    lclSubCategory = lblSubCategory;
                                }
                            }
                        }

                        // Unlike the storage area report, the product id is used directly for the
                        // cache lookup.
                        product = SdlCache.GetProduct(product1.ProductID);
                        // Recipes and products that are neither stock items nor smaller products
                        // show n/a in the stock cells.
                        isRecipe = product.IsRecipe || (!product.IsStockItem && !product.IsSmallProduct);
                        measurementType = "";
                        if (product.MeasurementTypeID != (int)measurementTypes.piece) measurementType = " x " + SdlCache.GetProductMeasurementString(product);
                        mExcelView.setCellValue(xlH, xlY++, product.IsRecipe ? product.Name + "(R)" : product.IsSmallProduct ? "---" + product.Name : product.Name);
                        mExcelView.setCellValue(xlH, xlY++, string.IsNullOrEmpty(measurementType) ? "Unit" : measurementType.Replace(" x ", ""));
                        // Opening stock follows the same conversion and split as in the storage
                        // area report, using the master's settings for smaller products.
                        unitQty = product1.OpeningStock;
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            smallerUnit = SdlCache.GetProduct(product.MasterProductID);
                            if (!smallerUnit.IsBulkProduct)
                                unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                            else
                            {
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            if (!product.IsBulkProduct)
                                unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        // Piece products were rounded to whole numbers just above before being
                        // written.
                        mExcelView.setCellValue(xlH, xlY++, isRecipe ? "n/a" : unitQty.ToString("0.####") + measurementType);
                        if (inclPurchases)
                        {
                            unitQty = SdlDB.SQLGetDecimal(product1.PurchasedUnits);
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            if (product.IsSmallProduct && product.MasterProductID > 0)
                                unitQty = unitQtyWhole;
                            if (product.MeasurementTypeID == (int)measurementTypes.piece) unitQty = Convert.ToInt32(unitQty);
                            // Here the suffix is added even to zero purchases.
                            mExcelView.setCellValue(xlH, xlY++, product.IsRecipe ? "n/a" : unitQty.ToString("0.####") + measurementType);
                        }
                        unitQty = SdlDB.SQLGetDecimal(product1.Sales);
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        // Sales smaller than one sales quantity are left unsplit, as in the
                        // storage area report.
                        if (unitQty >= product.SalesQuantity)
                        {
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        }
                        if (inclSales)
                        {
                            // The sales cell always carries the suffix, even when the value is 0.
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + measurementType);
                        }

                        // Sales of the same product booked under other categories, taken from the
                        // sorted table so the figure sits next to this category's sales.
                        var otherCategorySales = getSalesInOtherCategories(sortedByCategory, product.ProductID, product1.CategoryID);
                        // The other-category figure is split only when it reaches a full sales
                        // quantity, as with sales.
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        if (otherCategorySales >= product.SalesQuantity)
                        {
                            SdlCache.doStockProductFractionUnits(product, ref otherCategorySales, ref unitQtyWhole, ref unitQtyProduct);
                        }
                        if (inclSales)
                        {
                            mExcelView.setCellValue(xlH, xlY++, otherCategorySales.ToString("0.####") + measurementType);
                        }

                        // Issued stock uses the same fraction handling as in the storage area
                        // report, with the fractional part added back after the split.
                        unitQty = product1.IssuedStock;
                        unitQtyFraction = unitQty - Math.Truncate(unitQty);
                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == (int)measurementTypes.gram)
                            {
                                unitQty = unitQty / 1000.000M;
                            }
                            else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                            {
                                unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else if (product.IsSmallProduct && product.MasterProductID > 0 && product.SalesQuantity > 0.000M)
                        {
                            if (SdlCache.GetProduct(product.MasterProductID).IsBulkProduct)
                                unitQty = unitQty / product.SalesQuantity;
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        unitQty += unitQtyFraction;
                        if (inclIssues)
                        {
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + measurementType);
                        }

                        if (inclLoss)
                        {
                            // Stock loss goes straight into the split and prints without a suffix
                            // when it is zero.
                            unitQty = product1.StockLoss;
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                        }
                        variance = 0.00M;
                        closingStock = 0.00M;
                        // Closing stock uses the same conversion and split as opening stock.
                        unitQty = product1.ClosingStock;
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            if (!smallerUnit.IsBulkProduct)
                                unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                            else
                            {
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            if (!product.IsBulkProduct)
                                unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        closingStock = unitQty;

                        if (inclTransfers || inclIssues)
                        {
                            // Unlike the storage area report, the variance here is not passed
                            // through the fraction split; it is only divided.
                            unitQty = product1.Variance;

                            // Example: a variance of 12 with a sales quantity of 6 gives 2.
                            unitQty = unitQty / (product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M);
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                {
                                    unitQty = unitQty / 1000.000M;
                                }
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                {
                                    unitQty = unitQty / 1000000.000M;
                                }
                            }

                            variance = unitQty;
                        }
                        // The adjusted cell shows closing stock minus variance, and n/a for
                        // recipes.
                        mExcelView.setCellValue(xlH, xlY++, !isRecipe ? (closingStock - variance).ToString("0.####") + measurementType : "n/a");

                        if (inclTransfers || inclIssues)
                        {
                            mExcelView.setCellValue(xlH, xlY++, variance.ToString("0.####") + (variance != 0.00M ? measurementType : ""));
                            varReason = product1.VarianceReason.Trim();
                            if (!string.IsNullOrEmpty(varReason))
                                varReason = varReason.Substring(0, varReason.Length - 1);
                            mExcelView.setCellValue(xlH, xlY++, varReason);
                            mExcelView.setCellValue(xlH, xlY++, product1.VarianceCostPerUnitAvg.ToString("0.00"));
                        }
                        // Closing stock shows n/a for recipes here, unlike the storage area
                        // report.
                        mExcelView.setCellValue(xlH, xlY++, (isRecipe ? "n/a" : closingStock.ToString("0.####") + measurementType));

                        costPrice = product1.CostPrice;
                        // A negative sales quantity on the product is treated as zero from here
                        // on.
                        product.SalesQuantity = product.SalesQuantity > 0.00M ? product.SalesQuantity : 0.00M;
                        mExcelView.setCellValue(xlH, xlY++, costPrice.ToString("0.00"));
                        mExcelView.setCellValue(xlH, xlY++, (product1.IsSmallerUnit && product1.AverageSellingPrice <= 0.00M ? "n/a" : product1.AverageSellingPrice.ToString("0.00")));
                        // GP is worked out as in the storage area report, from the average selling
                        // price, average cost, tax rate and taxable flag.
                        calculationType = SdlCache.CalculateAmountsFromPriceIncl(product1.AverageSellingPrice, costPrice, getTaxPercent(product.ProductTypeID), product.IsTaxable);
                        mExcelView.setCellValue(xlH, xlY++, calculationType.mGpPercentage.ToString("0.00") + "%");
                        mExcelView.setCellValue(xlH, xlY++, (costPrice * closingStock).ToString("0.00"));
                        xlH++;
                    }
                    // Closes the outline group of the last category.
                    mExcelView.group(lagCol, xlH - 1);
                    mExcelView.showExcel();
                    break;

                case reportType.Product:
                    DataSet byProductds;
                    // Receives the merged rows; its Rows collection is later cleared and refilled
                    // in display order.
                    DataTable byProduct = new DataTable();

                    // This case only runs for reportType.Product, so the first branch always
                    // applies here.
                    if (mReportType == reportType.Product)
                    {
                        mExcelView = new ClosedXML("Sales & Stock Analysis - By Product");
                        xlH = mExcelView.setHeader("Sales & Stock Analysis - By Product");
                    }
                    else
                    {
                        mExcelView = new ClosedXML("Sales & Stock Analysis - By Product and Range");
                        xlH = mExcelView.setHeader("Sales & Stock Analysis - By Product and Range");
                    }

                    // Steps back one row so the day-end line sits right under the header.
                    xlH = xlH - 1; xlY = 1;
                    mExcelView.setCellValue(xlH, xlY, "Day-End : " + mDayEndAnalysisDetails.FirstSalesReconID + (mDayEndAnalysisDetails.LastSalesReconID != mDayEndAnalysisDetails.FirstSalesReconID ? " - " + mDayEndAnalysisDetails.LastSalesReconID : ""));
                    mExcelView.setRowFontBold(xlH++);
                    xlH++;
                    if (mReportType == reportType.Product)
                    {
                        mExcelView.setCellValue(xlH++, xlY, "This report produces an analysis of all sales (stock controlled and non controlled) for a selected day-end and produced by product sequence");
                        mExcelView.setCellValue(xlH++, xlY, "Only active transactions recorded on the selected day - end are used in the calculation.Non - stock control products will not have any of the stock related columns completed");
                        mExcelView.setCellValue(xlH++, xlY, "Opening stock is the closing stock of the previous day - end.If this is the first time, then this value will be calculated by using the stock on hand figures");
                        mExcelView.setCellValue(xlH++, xlY, "Variance cost is the cost price entered when variances are captured");
                        mExcelView.setCellValue(xlH++, xlY, "Average cost is the cost of ALL product movement(purchased, sold, issued etc) added together and divided by the qty to determine the average cost price");
                        mExcelView.setCellValue(xlH++, xlY, "Average selling price consists of a total of sales items divided by the qty sold to determine the average selling price");
                        mExcelView.setCellValue(xlH++, xlY, "Average GP % (Gross Profit) is calculated by using sales items only and the cost price recorded on such sales items to calculate the GP %");
                        mExcelView.setCellValue(xlH++, xlY, "Note: Smaller units that are issued will show under the master units isse quantity");
                    }
                    else
                    {
                        mExcelView.setCellValue(xlH++, xlY, "This report produces an analysis of all sales (stock controlled and non controlled) for a selected day-end range and produced by product sequence");
                        mExcelView.setCellValue(xlH++, xlY, "Only active transactions recorded on the selected day - end range are used in the calculation.Non - stock control products will not have any of the stock related columns completed");
                        mExcelView.setCellValue(xlH++, xlY, "Variance cost is the cost price entered when variances are captured");
                        mExcelView.setCellValue(xlH++, xlY, "Average cost is the cost of ALL product movement(purchased, sold, issued etc) added together and divided by the qty to determine the average cost price");
                        mExcelView.setCellValue(xlH++, xlY, "Average selling price consists of a total of sales items divided by the qty sold to determine the average selling price");
                        mExcelView.setCellValue(xlH++, xlY, "Average GP % (Gross Profit) is calculated by using sales items only and the cost price recorded on such sales items to calculate the GP %");
                        mExcelView.setCellValue(xlH++, xlY, "Note: Smaller units that are issued will show under the master units isse quantity");
                    }
                    mExcelView.setRowFontBold(++xlH);
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Product");
                    mExcelView.setColWidth(xlY, 14); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    // Sales Categories lists every category the product sold under, taken from the
                    // row's Categories text.
                    mExcelView.setCellValue(xlH, xlY++, "Sales Categories");
                    mExcelView.setColWidth(xlY, 14); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Measurement Type");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Opening Stock");
                    if (inclPurchases) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Purchases"); }
                    // A single sales column; this report has no other-category column.
                    if (inclSales) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Total Sales"); }
                    if (inclIssues) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Issued"); }
                    if (inclLoss) { mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Stock Loss"); }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Closing Stock");
                    if (inclTransfers || inclIssues)
                    {
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Recorded");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Variance Reason");
                        mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Variance Cost");
                    }
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Adjusted/Actual Closing Stock");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Cost (Excl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH, xlY++, "Average Selling Price (Incl.)");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setCellValue(xlH, xlY++, "Average GP %");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setCellValue(xlH++, xlY++, "Total Value (Excl.)");
                    xlH++;

                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@FirstSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@LastSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.LastSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@StartDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@EndDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.EndDate; dbParamList.Add(lclDbParam);
                    // Here the selected id filters by product.
                    if (typeId > 0) { lclDbParam = new DBParam(); lclDbParam.Name = "@ProductID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = typeId; dbParamList.Add(lclDbParam); }
                    if (mDayEndAnalysisDetails.PreviousSalesReconID > 0)
                    {
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@PreviousSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.PreviousSalesReconID; dbParamList.Add(lclDbParam);
                    }
                    // The same four-table layout: 0 pairs with 2, and 1 pairs with 3.
                    sql = getByProductSQL(true) + " " + getByProductSQL(false) + " " + getByProductRecipesSQL(true) + " " + getByProductRecipesSQL(false);
                    byProductds = SdlDB.DBServer.GetDataSet2(sql, dbParamList);
                    addLabel = SdlDB.GetSQLParamString(dbParamList);
                    if (byProductds != null && byProductds.Tables.Count > 0)
                    {
                        // The first product table gets its smaller-unit costs and recipe rows from
                        // table 2.
                        byProduct = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(byProductds.Tables[0]), byProductds.Tables[2], dbParamList);

                        DataTable byProductStorage = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(byProductds.Tables[1]), byProductds.Tables[3], dbParamList);

                        // The second set is appended without merging, so a product may appear
                        // twice.
                        for (int r = 0; r < byProductStorage.Rows.Count; r++)
                        {
                            byProduct.Rows.Add(byProductStorage.Rows[r].ItemArray);
                        }
                    }

                    rows = byProduct.Rows;
                    string lclCategories;
                    // The same nudge as in the storage area report, but matched by product only,
                    // without a storage area. Column 18 holds StockUpdated in this layout.
                    if (byProduct.Rows != null)
                    {
                        foreach (DataRow row in rows)
                        {
                            StockCloseByPoductStruct product1 = mapToByProductStruct(row);
                            if (product1.IsSmallerUnit)
                            {
                                continue;
                            }

                            if (product1.SmallUnitProductID > 0)
                            {
                                foreach (DataRow row2 in rows)
                                {
                                    StockCloseByPoductStruct product2 = mapToByProductStruct(row2);
                                    if (!product2.IsSmallerUnit)
                                        continue;

                                    if (product2.MaterProductID == product1.ProductID)
                                    {
                                        // Here the search stops at the first smaller unit that has
                                        // sales; one without sales is passed over and the search
                                        // goes on.
                                        if (product2.Sales > 0.00M)
                                        {
                                            if (product1.Sales <= 0.00M)
                                            {
                                                product1.Sales += 0.0000001M;
                                                product1.StockUpdated = product2.StockUpdated;
                                                row["Sales"] = product1.Sales;
                                                // The change is written to the row so the section
                                                // filters below see it.
                                                row[18] = product1.StockUpdated;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // stockModified collects the five sections in display order. The other
                        // clones each get every row and are filtered through their own views.
                        DataTable stockModified = byProduct.Clone();
                        stockModified.Rows.Clear();
                        stockLinked = byProduct.Clone();
                        stockLinked.Rows.Clear();
                        sales = byProduct.Clone();
                        sales.Rows.Clear();
                        other = byProduct.Clone();
                        other.Rows.Clear();
                        DataTable nonStockControlled = byProduct.Clone();
                        nonStockControlled.Rows.Clear();
                        DataTable nonSale = byProduct.Clone();
                        nonSale.Rows.Clear();


                        foreach (DataRow row in rows)
                        {
                            stockLinked.Rows.Add(row.ItemArray);
                            sales.Rows.Add(row.ItemArray);
                            other.Rows.Add(row.ItemArray);
                            nonStockControlled.Rows.Add(row.ItemArray);
                            nonSale.Rows.Add(row.ItemArray);
                        }
                        // Five sections in display order. Stock items and smaller units come
                        // first: sold and deducted, sold but not deducted, then unsold. After that
                        // come non-stock items: sold, then unsold. The header logic below expects
                        // this order.
                        dataView = stockLinked.DefaultView;
                        // SmallerUnit=1 lets smaller units into the stock sections even when their
                        // IsStockItem is 0.
                        dataView.RowFilter = "Sales > 0 AND StockUpdated=1 AND (IsStockItem=1 OR SmallerUnit=1)";
                        // Each section has its own table and view, so each filter selects from the
                        // full set of rows.
                        dataView.Sort = "IsRecipe DESC, IsStockItem DESC, StockUpdated DESC, ProductName, Sales DESC ";
                        stockLinked = dataView.ToTable(); for (int i = 0; i < stockLinked.Rows.Count; i++) stockModified.Rows.Add(stockLinked.Rows[i].ItemArray);

                        dataView = sales.DefaultView;
                        dataView.RowFilter = "Sales > 0 AND StockUpdated=0 AND (IsStockItem=1 OR SmallerUnit=1)";
                        dataView.Sort = "IsRecipe DESC, IsStockItem DESC, StockUpdated DESC, ProductName, Sales DESC ";
                        sales = dataView.ToTable(); for (int i = 0; i < sales.Rows.Count; i++) stockModified.Rows.Add(sales.Rows[i].ItemArray);

                        dataView = other.DefaultView;
                        dataView.RowFilter = "(Sales <= 0 OR Sales IS NULL) AND (IsStockItem=1 OR SmallerUnit=1)";
                        dataView.Sort = "IsRecipe DESC, IsStockItem DESC, StockUpdated DESC, ProductName, Sales DESC ";
                        other = dataView.ToTable(); for (int i = 0; i < other.Rows.Count; i++) stockModified.Rows.Add(other.Rows[i].ItemArray);

                        dataView = nonStockControlled.DefaultView;
                        // Non-stock items with sales, whatever their StockUpdated flag.
                        dataView.RowFilter = "Sales > 0 AND IsStockItem=0";
                        dataView.Sort = "IsRecipe DESC, IsStockItem DESC, StockUpdated DESC, ProductName, Sales DESC ";
                        nonStockControlled = dataView.ToTable(); for (int i = 0; i < nonStockControlled.Rows.Count; i++) stockModified.Rows.Add(nonStockControlled.Rows[i].ItemArray);

                        dataView = nonSale.DefaultView;
                        dataView.RowFilter = "(Sales <= 0 OR Sales IS NULL) AND IsStockItem=0";
                        dataView.Sort = "IsRecipe DESC, IsStockItem DESC, StockUpdated DESC, ProductName, Sales DESC ";
                        nonSale = dataView.ToTable(); for (int i = 0; i < nonSale.Rows.Count; i++) stockModified.Rows.Add(nonSale.Rows[i].ItemArray);

                        nonSale = null;
                        nonStockControlled = null;
                        other = null;
                        sales = null;
                        stockLinked = null;
                        // rows still belongs to byProduct and is refilled from stockModified in
                        // section order.
                        rows.Clear();

                        foreach (DataRow row in stockModified.Rows)
                        {
                            StockCloseByPoductStruct product1 = mapToByProductStruct(row);

                            // Non-stock items without sales are dropped here even though the last
                            // section selected them.
                            if (product1.IsSmallerUnit)
                            {
                                continue;
                            }
                            else if (!product1.IsStockItem)
                                if (product1.Sales <= 0.00M)
                                    continue;

                            // The master goes first, so its smaller unit sits directly below it.
                            rows.Add(mapToByProductDataRow(product1));

                            // Masters without a smaller unit are done.
                            if (product1.SmallUnitProductID <= 0)
                                continue;
                            // The first smaller unit of this master is written straight after it,
                            // regardless of StockUpdated.
                            foreach (DataRow row2 in stockModified.Rows)
                            {
                                StockCloseByPoductStruct product2 = mapToByProductStruct(row2);
                                if (!product2.IsSmallerUnit)
                                    continue;

                                if (product2.MaterProductID == product1.ProductID)
                                {
                                    // Only one smaller unit per master is written; it is found in
                                    // stockModified, whichever section it was copied into.
                                    rows.Add(mapToByProductDataRow(product2));
                                    break;
                                }
                            }
                        }
                        // The collected sections are no longer needed once rows holds the display
                        // order.
                        stockModified = null;
                    }

                    foreach (DataRow row in rows)
                    {
                        StockCloseByPoductStruct product1 = mapToByProductStruct(row);
                        // Each data row starts at column 1.
                        xlY = 1;

                        if (!checkBoxDisplayNonMovement.Checked)
                        {
                            // The "no movement" test here also looks at non-stock sales, but
                            // transfers are not checked.
                            if (product1.PurchasedUnits <= 0.00M && product1.Sales <= 0.00M && product1.NonStockSales <= 0.00M && product1.IssuedStock <= 0.00M && product1.Variance <= 0.00M && product1.StockLoss <= 0.00M)
                            {
                                continue;
                            }
                        }

                        // This report makes no group calls; its sections are separated by headings
                        // only.
                        if (!blockOpenStock && !product1.IsSmallerUnit && product1.Sales > 0.00M)
                        {
                            if (!product1.StockUpdated)
                            {
                                blockOpenStock = true;
                                xlH++;
                                mExcelView.setCellValue(xlH, xlY, "Stock control products not accounted for (sold via reservations or conference system)");
                                mExcelView.setRowFontColor(xlH, Color.Red);
                                mExcelView.setRowFontBold(xlH++);
                                xlH++;
                            }
                        }
                        else if (!blockClosedStock && !blockClosedNonStock && product1.IsStockItem && !product1.IsSmallerUnit && product1.Sales <= 0.00M)
                        {
                            // The unsold heading is skipped once the non-stock heading has been
                            // written, so unsold stock rows after it fall under the non-stock
                            // heading.
                            blockClosedStock = true;
                            xlH++;
                            mExcelView.setCellValue(xlH, xlY, "Un-Sold Stock control products");
                            mExcelView.setRowFontColor(xlH, Color.Red);
                            mExcelView.setRowFontBold(xlH++);
                            xlH++;
                        }
                        else if (!blockClosedNonStock && !product1.IsSmallerUnit)
                        {
                            if (!product1.IsStockItem)
                            {
                                // The non-stock heading is written once, at the first non-stock
                                // master that reaches this branch.
                                blockClosedNonStock = true;
                                xlH++;
                                mExcelView.setCellValue(xlH, xlY, "Non Stock control products");
                                mExcelView.setRowFontColor(xlH, Color.Red);
                                mExcelView.setRowFontBold(xlH++);
                                xlH++;
                            }
                        }

                        product = SdlCache.GetProduct(product1.ProductID);
                        isRecipe = product.IsRecipe || (!product.IsStockItem && !product.IsSmallProduct);
                        measurementType = "";
                        if (product.MeasurementTypeID != (int)measurementTypes.piece) measurementType = " x " + SdlCache.GetProductMeasurementString(product);
                        mExcelView.setCellValue(xlH, xlY++, product.IsRecipe ? product.Name + "(R)" : product.IsSmallProduct ? "---" + product.Name : product.Name);
                        // Categories ends in a separator, which is cut off, as with the area id
                        // lists.
                        lclCategories = product1.Categories.Trim();
                        if (!string.IsNullOrEmpty(lclCategories))
                            lclCategories = lclCategories.Substring(0, lclCategories.Length - 1);
                        mExcelView.setCellValue(xlH, xlY++, lclCategories);
                        mExcelView.setCellValue(xlH, xlY++, string.IsNullOrEmpty(measurementType) ? "Unit" : measurementType.Replace(" x ", ""));
                        // Opening stock uses the same conversion as in the other two reports.
                        unitQty = product1.OpeningStock;
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            smallerUnit = SdlCache.GetProduct(product.MasterProductID);
                            if (!smallerUnit.IsBulkProduct)
                                unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                            else
                            {
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            if (!product.IsBulkProduct)
                                unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        mExcelView.setCellValue(xlH, xlY++, isRecipe ? "n/a" : unitQty.ToString("0.####") + measurementType);
                        if (inclPurchases)
                        {
                            // Purchases are read raw and not divided before the split.
                            unitQty = SdlDB.SQLGetDecimal(product1.PurchasedUnits);
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            // Splits the purchase quantity twice. The second call receives the
                            // result of the first.
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            if (product.IsSmallProduct && product.MasterProductID > 0)
                                unitQty = unitQtyWhole;
                            if (product.MeasurementTypeID == (int)measurementTypes.piece) unitQty = Convert.ToInt32(unitQty);
                            mExcelView.setCellValue(xlH, xlY++, (product.IsRecipe ? "n/a" : unitQty.ToString("0.####") + measurementType));
                        }
                        // Sales smaller than one sales quantity are left unsplit.
                        unitQty = SdlDB.SQLGetDecimal(product1.Sales);
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        if (unitQty >= product.SalesQuantity)
                        {
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        }
                        if (inclSales)
                        {
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + measurementType);
                        }

                        // Unlike the other two reports, no fractional part is set aside before the
                        // split.
                        unitQty = product1.IssuedStock;
                        if (product.IsBulkProduct)
                        {
                            if (product.MeasurementTypeID == (int)measurementTypes.gram)
                            {
                                unitQty = unitQty / 1000.000M;
                            }
                            else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                            {
                                unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else if (product.IsSmallProduct && product.MasterProductID > 0 && product.SalesQuantity > 0.000M)
                        {
                            if (SdlCache.GetProduct(product.MasterProductID).IsBulkProduct)
                                unitQty = unitQty / product.SalesQuantity;
                        }

                        //Check: Did this product alter the issued quantity above?If so, the issued quantity must be returned to some value above zero, In case it was rounded down to zero.
                        decimal qtyBeforeRounding = unitQty;

                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);

                        // If the split turns a positive 0.4 into 0, the cell shows 0.4 instead.
                        if (qtyBeforeRounding > 0.00M && unitQty <= 0.00M)
                            unitQty = qtyBeforeRounding;

                        if (inclIssues)
                        {
                            // The issued cell always carries the suffix, even when the value is
                            // zero.
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + measurementType);
                        }

                        if (inclLoss)
                        {
                            unitQty = product1.StockLoss;
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            // Stock loss goes straight into the split, with no unit division.
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            mExcelView.setCellValue(xlH, xlY++, unitQty.ToString("0.####") + (unitQty != 0.00M ? measurementType : ""));
                        }
                        variance = 0.00M;
                        closingStock = 0.00M;
                        // Closing stock uses the same conversion and split as opening stock.
                        unitQty = product1.ClosingStock;
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                        {
                            if (!smallerUnit.IsBulkProduct)
                                unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                            else
                            {
                                if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        else
                        {
                            if (!product.IsBulkProduct)
                                unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                            else
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                    unitQty = unitQty / 1000.000M;
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                    unitQty = unitQty / 1000000.000M;
                            }
                        }
                        unitQtyWhole = 0.00M;
                        unitQtyProduct = null;
                        SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                        if (product.IsSmallProduct && product.MasterProductID > 0)
                            unitQty = unitQtyWhole;
                        if (product.MeasurementTypeID == (int)measurementTypes.piece)
                            unitQty = Convert.ToInt32(unitQty);
                        closingStock = unitQty;

                        if (inclTransfers || inclIssues)
                        {
                            // The variance is divided but not split, as in the category report.
                            unitQty = product1.Variance;
                            unitQty = unitQty / (product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M);
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                {
                                    unitQty = unitQty / 1000.000M;
                                }
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                {
                                    unitQty = unitQty / 1000000.000M;
                                }
                            }

                            variance = unitQty;
                        }
                        // The adjusted cell shows closing stock minus variance, and n/a for
                        // recipes.
                        mExcelView.setCellValue(xlH, xlY++, !isRecipe ? (closingStock - variance).ToString("0.####") + measurementType : "n/a");

                        if (inclTransfers || inclIssues)
                        {
                            mExcelView.setCellValue(xlH, xlY++, variance.ToString("0.####") + (variance != 0.00M ? measurementType : ""));
                            varReason = product1.VarianceReason.Trim();
                            if (!string.IsNullOrEmpty(varReason))
                                varReason = varReason.Substring(0, varReason.Length - 1);
                            mExcelView.setCellValue(xlH, xlY++, varReason);
                            // This report writes the variance cost with up to four decimals, not
                            // two.
                            mExcelView.setCellValue(xlH, xlY++, product1.VarianceCostPerUnitAvg.ToString("0.####"));
                        }
                        // The closing stock cell has no n/a for recipes in this report.
                        mExcelView.setCellValue(xlH, xlY++, closingStock.ToString("0.####") + measurementType);

                        // Each row shows its own average cost, and its GP and total value are
                        // calculated from that cost.
                        costPrice = product1.CostPrice;
                        product.SalesQuantity = product.SalesQuantity > 0.00M ? product.SalesQuantity : 0.00M;
                        mExcelView.setCellValue(xlH, xlY++, costPrice.ToString("0.00"));

                        mExcelView.setCellValue(xlH, xlY++, (product1.IsSmallerUnit && product1.AverageSellingPrice <= 0.00M ? "n/a" : product1.AverageSellingPrice.ToString("0.00")));

                        // GP is worked out from the average selling price, average cost, tax rate
                        // and taxable flag.
                        calculationType = SdlCache.CalculateAmountsFromPriceIncl(product1.AverageSellingPrice, costPrice, getTaxPercent(product.ProductTypeID), product.IsTaxable);
                        mExcelView.setCellValue(xlH, xlY++, calculationType.mGpPercentage.ToString("0.00") + "%");
                        // Total value is the average cost times the closing stock as shown, for
                        // example 12.50 times 4 gives 50.00.
                        mExcelView.setCellValue(xlH, xlY++, (costPrice * closingStock).ToString("0.00"));
                        xlH++;
                    }
                    // No final group call, since this report builds no groups.
                    mExcelView.showExcel();

                    break;

                case reportType.UnProcessedSales:
                    // Filled from the single query below; each row becomes one sheet row.
                    DataTable unProcessed = new DataTable();

                    mExcelView = new ClosedXML("Sales & Stock Analysis - Unprocessed Sales");
                    xlH = mExcelView.setHeader("Sales & Stock Analysis - Unprocessed Sales");
                    xlH = xlH - 1; xlY = 1;
                    // Without a day-end, the report lists sales not yet assigned to any day-end.
                    if (mDayEndAnalysisDetails.FirstSalesReconID > 0)
                    {
                        mExcelView.setCellValue(xlH, xlY, "Day-End : " + mDayEndAnalysisDetails.FirstSalesReconID + (mDayEndAnalysisDetails.LastSalesReconID != mDayEndAnalysisDetails.FirstSalesReconID ? " - " + mDayEndAnalysisDetails.LastSalesReconID : ""));
                        mExcelView.setRowFontBold(xlH++);
                    }
                    // One blank row before the description line.
                    xlH++;
                    // The wording mentions day-ends only when a day-end was chosen.
                    mExcelView.setCellValue(xlH++, xlY, "This report gives a list of all sales" + (mDayEndAnalysisDetails.FirstSalesReconID > 0 ? " that are on a day end" : "") + " where the product being sold is stock controlled but the sale was not deducted from stock on hand (e.g. products sold from the reservation or conference systems)");
                    xlH++;
                    mExcelView.setCellValue(xlH, xlY, "Unprocessed Sales : ");
                    mExcelView.setRowFontBold(xlH++);
                    // The bold header row follows one blank row.
                    mExcelView.setRowFontBold(++xlH);
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Folio No.");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Account No.");
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Product");
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Description");
                    mExcelView.setColWidth(xlY, 17); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Sales Category");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(xlH, xlY++, "Avg. Unit Amount");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left);
                    mExcelView.setCellValue(xlH, xlY++, "Quantity");
                    mExcelView.setColWidth(xlY, 18); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY, HorizontalAlignment.Left); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(xlH, xlY++, "Total Amount");
                    // The first data row goes directly under the header.
                    xlH++;

                    // Lists transactions that were not deducted from stock, have a product, are
                    // not in a minibar category and are not cancelled. They must fall in the
                    // day-end range (or have no day-end when none is chosen), be dated on or
                    // before the start date, and belong to stock-usage product types. Smaller
                    // products and recipes count as stock controlled whatever their stock item
                    // flag. A missing category is shown as "Reservations/Conference". Reading the
                    // row is positional, so the column order in the SELECT must match the row[]
                    // indexes below.
                    sql = "SELECT T.ReservationID,T.AccountID,P.Name,P.Description,ISNULL((SELECT SdlProductTypes.Name FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID=T.CategoryID), 'Reservations/Conference') AS Category,AVG(T.UnitPrice) AS AvgUnitAmount,SUM(T.Quantity) AS Quantity,SUM(T.Amount) " +
                        "FROM SdTransactions T LEFT JOIN SdlProducts P ON T.ProductID = P.ProductID " +
                        "WHERE T.StockUpdated=" + SdlDB.SQLBoolean(false) + " AND T.ProductID IS NOT NULL AND (SELECT SdlProductTypes.IsMiniBar FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeID=T.CategoryID)=" + SdlDB.SQLBoolean(false) + " AND" + (mDayEndAnalysisDetails.FirstSalesReconID > 0 ? " T.SalesReconID >=" + mDayEndAnalysisDetails.FirstSalesReconID + " AND T.SalesReconID <=" + mDayEndAnalysisDetails.LastSalesReconID : " T.SalesReconID IS NULL") + " " +
                        "AND T.Cancel_TransactionID IS NULL AND T.DateEffective <= @EffectiveDate AND P.ProductTypeID IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" + (int)SDLGUICommonFunctionsGlobalCompanyWide.ProductType.StockUsage + ") AND CAST((CASE " +
                        "WHEN P.IsSmallProduct=" + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE CASE WHEN P.IsRecipe=" + SdlDB.SQLBoolean(true) + " THEN " + SdlDB.SQLBoolean(true) + " ELSE P.StockItem END END) AS INT)=" + SdlDB.SQLBoolean(true) + " GROUP BY T.ReservationID,T.AccountID,P.Name,P.Description,T.CategoryID ORDER BY T.ReservationID,T.AccountID,Category,P.Name";

                    // EffectiveDate is the only parameter; the day-end ids are written into the
                    // SQL text as numbers.
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@EffectiveDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);

                    // The rows are read from the table that GetDataSetTable takes from the
                    // returned data set.
                    unProcessed = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, dbParamList));

                    int reservationID;
                    foreach (DataRow row in unProcessed.Rows)
                    {
                        // Each data row starts at column 1.
                        xlY = 1;
                        // The same variable is reused for the account id in the next column.
                        reservationID = SdlDB.SQLGetId(row[0]);
                        // A missing folio id leaves the cell empty.
                        mExcelView.setCellValue(xlH, xlY++, reservationID > 0 ? reservationID.ToString() : "");
                        reservationID = SdlDB.SQLGetId(row[1]);
                        // The account id is shown as its account name, and a missing id as an
                        // empty cell.
                        mExcelView.setCellValue(xlH, xlY++, reservationID > 0 ? SdlCache.GetAccountName(reservationID) : "");
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetString(row[2]));
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetString(row[3]));
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetString(row[4]));
                        // The average unit amount, quantity sum and amount sum are written as
                        // decimal values rather than formatted text.
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetDecimal(row[5]));
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetDecimal(row[6]));
                        mExcelView.setCellValue(xlH, xlY++, SdlDB.SQLGetDecimal(row[7]));
                        xlH++;
                    }
                    mExcelView.showExcel();
                    break;

                case reportType.Summary:
                    DataSet ds;
                    DataTable byP = new DataTable();

                    // The workbook title and the sheet header differ slightly in this report.
                    mExcelView = new ClosedXML("Sales & Stock Analysis - Summary");
                    xlH = mExcelView.setHeader("Sales & Stock Analysis - Summary Stock Movement");
                    xlH = xlH - 1; xlY = 1;
                    // Column 1 holds the labels and column 2 the right-aligned currency values.
                    mExcelView.setColWidth(xlY, 25); mExcelView.setColFontSize(xlY, 8); mExcelView.setColAlignment(xlY++, HorizontalAlignment.Left);
                    mExcelView.setColWidth(xlY, 10); mExcelView.setColFontSize(xlY, 8); mExcelView.setColFormat(xlY, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(xlY, HorizontalAlignment.Right);
                    xlY = 1;
                    // The previous closing stock line shows the first day-end id with
                    // FirstSalesDate; the selected line shows the last id with EndDate.
                    mExcelView.setCellValue(xlH++, xlY, "Date of previous closing stock: Day-end " + mDayEndAnalysisDetails.FirstSalesReconID + " - " + mDayEndAnalysisDetails.FirstSalesDate);
                    mExcelView.setCellValue(xlH++, xlY, "Date of selected closing stock: Day-end " + mDayEndAnalysisDetails.LastSalesReconID + " - " + mDayEndAnalysisDetails.EndDate);
                    mExcelView.setCellValue(xlH++, xlY, "This report produces the cost and net cost to company between two selected stock closing dates. Both dates inclusive are used in the calculation.");
                    xlH++;

                    // A fresh list, so only the six parameters below are sent.
                    dbParamList = new List<DBParam>();

                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@PreviousSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.PreviousSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@FirstSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@LastSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.LastSalesReconID; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@StartDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    // FirstSalesDate is sent only by this report.
                    lclDbParam.Name = "@FirstSalesDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesDate; dbParamList.Add(lclDbParam);
                    lclDbParam = new DBParam();
                    lclDbParam.Name = "@EndDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.EndDate; dbParamList.Add(lclDbParam);

                    // Six tables: 0 to 3 as in the product report, 4 from getPromotionalSQL and 5
                    // from getSummarySQL. The indexes 4 and 5 used below depend on this
                    // concatenation order.
                    sql = getByProductSQL(true) + " " + getByProductSQL(false) + " " + getByProductRecipesSQL(true) + " " + getByProductRecipesSQL(false) + " " + getPromotionalSQL() + " " + getSummarySQL();

                    ds = SdlDB.DBServer.GetDataSet2(sql, dbParamList);
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // Collects the money totals of this period; the opening stock is added
                        // from a second query further down.
                        var summaryReportData = new SummaryReportData();

                        byP = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(ds.Tables[0]), ds.Tables[2], dbParamList);

                        DataTable byProductStorage = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(ds.Tables[1]), ds.Tables[3], dbParamList);

                        // Turnover starts with the sales of both recipe tables, read before their
                        // merge results are used.
                        if (ds.Tables[2].Rows != null && ds.Tables[2].Rows.Count > 0)
                        {
                            // Turnover from the recipe tables is taken from column 12, read as a
                            // decimal amount.
                            for (int r = 0; r < ds.Tables[2].Rows.Count; r++)
                            {
                                summaryReportData.TurnOver += (ds.Tables[2].Rows[r].ItemArray[12] == null) ? 0 : SdlDB.SQLGetDecimal(ds.Tables[2].Rows[r].ItemArray[12]);
                            }
                        }

                        if (ds.Tables[2].Rows != null && ds.Tables[3].Rows.Count > 0)
                        {
                            for (int r = 0; r < ds.Tables[3].Rows.Count; r++)
                            {
                                summaryReportData.TurnOver += (ds.Tables[3].Rows[r].ItemArray[12] == null) ? 0 : SdlDB.SQLGetDecimal(ds.Tables[3].Rows[r].ItemArray[12]);
                            }
                        }
                        // A product that is already present keeps its row, and the second set's
                        // row is ignored entirely.
                        for (int r = 0; r < byProductStorage.Rows.Count; r++)
                        {
                            var storageProduct = mapToByProductStruct(byProductStorage.Rows[r]);
                            bool exists = false;

                            // Rows are matched by product id only, so unlike the storage area
                            // report the second row's stock loss is not added.
                            for (int x = 0; x < byP.Rows.Count; x++)
                            {
                                var openingStorageAreaStruct = mapToByProductStruct(byP.Rows[x]);
                                if (openingStorageAreaStruct.ProductID == storageProduct.ProductID)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                            if (exists)
                                continue;
                            byP.Rows.Add(byProductStorage.Rows[r].ItemArray);
                        }
                        if (byP.Rows != null && byP.Rows.Count > 0)
                        {
                            rows = byP.Rows;
                            if (byP.Rows != null)
                            {
                                foreach (DataRow row2 in rows)
                                {
                                    // The same nudge as in the product report: a master with no
                                    // sales takes a tiny sales value from a smaller unit that
                                    // sold.
                                    StockCloseByPoductStruct product1 = mapToByProductStruct(row2);
                                    if (product1.IsSmallerUnit)
                                    {
                                        continue;
                                    }

                                    if (product1.SmallUnitProductID > 0)
                                    {
                                        foreach (DataRow row in rows)
                                        {
                                            StockCloseByPoductStruct product2 = mapToByProductStruct(row);
                                            if (!product2.IsSmallerUnit)
                                                continue;

                                            if (product2.MaterProductID == product1.ProductID)
                                            {
                                                if (product2.Sales > 0.00M)
                                                {
                                                    if (product1.Sales <= 0.00M)
                                                    {
                                                        product1.Sales += 0.0000001M;
                                                        product1.StockUpdated = product2.StockUpdated;
                                                        row2["Sales"] = product1.Sales;
                                                        row2[18] = product1.StockUpdated;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // One pass per product row adds turnover, issued value, variance and
                        // closing value; nothing is written to the sheet here.
                        for (int f = 0; f < byP.Rows.Count; f++)
                        {
                            var product1 = mapToByProductStruct(byP.Rows[f]);
                            product = SdlCache.GetProduct(product1.ProductID);
                            // smallerUnit is cleared for each row and set only for smaller
                            // products with a master, which are the only rows that read it.
                            smallerUnit = null;
                            if (product.IsSmallProduct && product.MasterProductID > 0)
                                smallerUnit = SdlCache.GetProduct(product.MasterProductID);

                            costPrice = product1.CostPrice;
                            product.SalesQuantity = product.SalesQuantity > 0.00M ? product.SalesQuantity : 0.00M;

                            // Turnover also includes every product row's sales amount.
                            summaryReportData.TurnOver += product1.SalesAmount;

                            // Issued stock is converted as in the product report, with the same
                            // restore of a positive value that the split brings to zero.
                            unitQty = product1.IssuedStock;
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                {
                                    unitQty = unitQty / 1000.000M;
                                }
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                {
                                    unitQty = unitQty / 1000000.000M;
                                }
                            }
                            else if (product.IsSmallProduct && product.MasterProductID > 0 && product.SalesQuantity > 0.000M)
                            {
                                if (SdlCache.GetProduct(product.MasterProductID).IsBulkProduct)
                                    unitQty = unitQty / product.SalesQuantity;
                            }

                            //Check: Did this product alter the issued quantity above?If so, the issued quantity must be returned to some value above zero, In case it was rounded down to zero.
                            decimal qtyBeforeRounding = unitQty;

                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);

                            if (qtyBeforeRounding > 0.00M && unitQty <= 0.00M)
                                unitQty = qtyBeforeRounding;

                            // Issued stock is valued at its issued cost price.
                            summaryReportData.IssuedStock += unitQty * product1.IssuedCostPrice;

                            // Stock loss is split with the product's own settings and not divided
                            // by the sales quantity.
                            stockLoss = product1.StockLoss;
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product, ref stockLoss, ref unitQtyWhole, ref unitQtyProduct);

                            // Stock loss is valued at average cost and added into the variance
                            // total together with the recorded variance below.
                            summaryReportData.Variance += stockLoss * costPrice;

                            closingStock = 0.00M;
                            variance = 0.00M;
                            // Closing stock uses the same conversion and split as in the listing
                            // reports.
                            unitQty = product1.ClosingStock;

                            if (product.IsSmallProduct && product.MasterProductID > 0)
                            {
                                if (!smallerUnit.IsBulkProduct)
                                    unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                                else
                                {
                                    if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                        unitQty = unitQty / 1000.000M;
                                    else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                        unitQty = unitQty / 1000000.000M;
                                }
                            }
                            else
                            {
                                if (!product.IsBulkProduct)
                                    unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                                else
                                {
                                    if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                        unitQty = unitQty / 1000.000M;
                                    else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                        unitQty = unitQty / 1000000.000M;
                                }
                            }
                            unitQtyWhole = 0.00M;
                            unitQtyProduct = null;
                            SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                            if (product.IsSmallProduct && product.MasterProductID > 0)
                                unitQty = unitQtyWhole;
                            if (product.MeasurementTypeID == (int)measurementTypes.piece)
                                unitQty = Convert.ToInt32(unitQty);
                            closingStock = unitQty;

                            // Closing stock is valued at the average cost of this period.
                            summaryReportData.ClosingStock += closingStock * product1.CostPrice;

                            // The variance is divided but not split; every row adds it, whatever
                            // the checkboxes.
                            unitQty = product1.Variance;
                            unitQty = unitQty / (product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M);
                            if (product.IsBulkProduct)
                            {
                                if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                {
                                    unitQty = unitQty / 1000.000M;
                                }
                                else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                {
                                    unitQty = unitQty / 1000000.000M;
                                }
                            }

                            variance = unitQty;

                            // Example: a variance of 2 at an average cost of 15 adds 30 to the
                            // variance total.
                            summaryReportData.Variance += variance * costPrice;
                        }
                        if (ds.Tables[4].Rows != null && ds.Tables[4].Rows.Count > 0)
                        {
                            for (int r = 0; r < ds.Tables[4].Rows.Count; r++)
                            {
                                // Each row of table 4 adds expenses from column 0 and promotions
                                // from column 1.
                                summaryReportData.Expenses += SdlDB.SQLGetDecimal(ds.Tables[4].Rows[r].ItemArray[0]);
                                // Expenses and promotions are added row by row from table 4.
                                summaryReportData.Promotions += SdlDB.SQLGetDecimal(ds.Tables[4].Rows[r].ItemArray[1]);
                            }
                        }

                        if (ds.Tables[5].Rows != null && ds.Tables[5].Rows.Count > 0)
                        {
                            for (int r = 0; r < ds.Tables[5].Rows.Count; r++)
                            {
                                // Each row of table 5 adds goods received from column 0 and
                                // returns from column 1. The amount in column 2 is subtracted from
                                // goods received.
                                summaryReportData.GoodsReceived += SdlDB.SQLGetDecimal(ds.Tables[5].Rows[r].ItemArray[0]);
                                summaryReportData.Returns += SdlDB.SQLGetDecimal(ds.Tables[5].Rows[r].ItemArray[1]);
                                // Example: a row of 500, 20 and 50 adds 450 to goods received and
                                // 20 to returns.
                                summaryReportData.GoodsReceived -= SdlDB.SQLGetDecimal(ds.Tables[5].Rows[r].ItemArray[2]);
                            }
                        }
                        // Moves the window back to the previous day-end and runs the product
                        // queries again. That day-end's closing stock becomes this summary's
                        // opening stock. mDayEndAnalysisDetails itself is changed, so anything
                        // that reads it later sees the shifted day-end and dates.
                        dbParamList = new List<DBParam>();
                        // Example: with day-end 12 selected and 11 before it, first, last and
                        // previous become 11, 11 and the id found before 11.
                        mDayEndAnalysisDetails.FirstSalesReconID = mDayEndAnalysisDetails.PreviousSalesReconID;
                        mDayEndAnalysisDetails.LastSalesReconID = mDayEndAnalysisDetails.PreviousSalesReconID;
                        mDayEndAnalysisDetails.PreviousSalesReconID = getPreviousSalesReconID(mDayEndAnalysisDetails.FirstSalesReconID);

                        // Without an earlier day-end the dates fall back to the SQL minimum date
                        // rather than DateTime.MinValue, which SQL Server cannot store.
                        mDayEndAnalysisDetails.FirstSalesDate = (mDayEndAnalysisDetails.FirstSalesReconID > 0 ? getSalesReconDate(mDayEndAnalysisDetails.FirstSalesReconID) : SqlDateTime.MinValue.Value);
                        // StartDate uses the previous day-end's date when there is one, and
                        // otherwise the first day-end's own date; ids of 1 or less fall back to
                        // the minimum date.
                        mDayEndAnalysisDetails.StartDate = (mDayEndAnalysisDetails.FirstSalesReconID > 1 ? getSalesReconDate(mDayEndAnalysisDetails.PreviousSalesReconID > 0 ? mDayEndAnalysisDetails.PreviousSalesReconID : mDayEndAnalysisDetails.FirstSalesReconID) : SqlDateTime.MinValue.Value);
                        // EndDate is the date of the shifted last day-end.
                        mDayEndAnalysisDetails.EndDate = getSalesReconDate(mDayEndAnalysisDetails.LastSalesReconID);

                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@PreviousSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.PreviousSalesReconID; dbParamList.Add(lclDbParam);
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@FirstSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesReconID; dbParamList.Add(lclDbParam);
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@LastSalesReconID"; lclDbParam.DBType = SqlDbType.Int; lclDbParam.Value = mDayEndAnalysisDetails.LastSalesReconID; dbParamList.Add(lclDbParam);
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@StartDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.StartDate; dbParamList.Add(lclDbParam);
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@FirstSalesDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.FirstSalesDate; dbParamList.Add(lclDbParam);
                        lclDbParam = new DBParam();
                        lclDbParam.Name = "@EndDate"; lclDbParam.DBType = SqlDbType.DateTime; lclDbParam.Value = mDayEndAnalysisDetails.EndDate; dbParamList.Add(lclDbParam);

                        // Only the four product statements run this time; promotions and summary
                        // totals come from the first query.
                        sql = getByProductSQL(true) + " " + getByProductSQL(false) + " " + getByProductRecipesSQL(true) + " " + getByProductRecipesSQL(false);

                        ds = SdlDB.DBServer.GetDataSet2(sql, dbParamList);

                        // If this second query returns nothing, the opening stock stays 0 and the
                        // summary is still written.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            byP = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(ds.Tables[0]), ds.Tables[2], dbParamList);

                            DataTable byProductStorage2 = mergeByProductRecipesToProducts(setSmallerUnitCostPrices(ds.Tables[1]), ds.Tables[3], dbParamList);

                            // The second set is folded in by product id, as in the first pass.
                            for (int r = 0; r < byProductStorage2.Rows.Count; r++)
                            {
                                var storageProduct = mapToByProductStruct(byProductStorage2.Rows[r]);
                                bool exists = false;

                                for (int x = 0; x < byP.Rows.Count; x++)
                                {
                                    var openingStorageAreaStruct = mapToByProductStruct(byP.Rows[x]);
                                    if (openingStorageAreaStruct.ProductID == storageProduct.ProductID)
                                    {
                                        exists = true;
                                        break;
                                    }
                                }
                                if (exists)
                                    continue;
                                byP.Rows.Add(byProductStorage2.Rows[r].ItemArray);
                            }

                            if (byP.Rows != null && byP.Rows.Count > 0)
                            {
                                rows = byP.Rows;
                                if (byP.Rows != null)
                                {
                                    foreach (DataRow row in rows)
                                    {
                                        StockCloseByPoductStruct product1 = mapToByProductStruct(row);
                                        if (product1.IsSmallerUnit)
                                        {
                                            continue;
                                        }

                                        if (product1.SmallUnitProductID > 0)
                                        {
                                            foreach (DataRow row2 in rows)
                                            {
                                                StockCloseByPoductStruct product2 = mapToByProductStruct(row2);
                                                if (!product2.IsSmallerUnit)
                                                    continue;

                                                if (product2.MaterProductID == product1.ProductID)
                                                {
                                                    if (product2.Sales > 0.00M)
                                                    {
                                                        if (product1.Sales <= 0.00M)
                                                        {
                                                            product1.Sales += 0.0000001M;
                                                            product1.StockUpdated = product2.StockUpdated;
                                                            row["Sales"] = product1.Sales;
                                                            row[18] = product1.StockUpdated;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Only closing stock is valued in this pass; turnover, issues and
                            // variance come from the first pass.
                            for (int f = 0; f < byP.Rows.Count; f++)
                            {
                                var product1 = mapToByProductStruct(byP.Rows[f]);
                                product = SdlCache.GetProduct(product1.ProductID);
                                smallerUnit = null;
                                if (product.IsSmallProduct && product.MasterProductID > 0)
                                    smallerUnit = SdlCache.GetProduct(product.MasterProductID);

                                costPrice = product1.CostPrice;
                                product.SalesQuantity = product.SalesQuantity > 0.00M ? product.SalesQuantity : 0.00M;

                                closingStock = 0.00M;
                                unitQty = product1.ClosingStock;

                                if (product.IsSmallProduct && product.MasterProductID > 0)
                                {
                                    if (!smallerUnit.IsBulkProduct)
                                        unitQty /= smallerUnit.SalesQuantity > 0.00M ? smallerUnit.SalesQuantity : 1.00M;
                                    else
                                    {
                                        if (smallerUnit.MeasurementTypeID == (int)measurementTypes.gram)
                                            unitQty = unitQty / 1000.000M;
                                        else if (smallerUnit.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                            unitQty = unitQty / 1000000.000M;
                                    }
                                }
                                else
                                {
                                    if (!product.IsBulkProduct)
                                        unitQty /= product.SalesQuantity > 0.00M ? product.SalesQuantity : 1.00M;
                                    else
                                    {
                                        if (product.MeasurementTypeID == (int)measurementTypes.gram)
                                            unitQty = unitQty / 1000.000M;
                                        else if (product.MeasurementTypeID == (int)measurementTypes.milliLitre)
                                            unitQty = unitQty / 1000000.000M;
                                    }
                                }
                                unitQtyWhole = 0.00M;
                                unitQtyProduct = null;
                                SdlCache.doStockProductFractionUnits(product.IsSmallProduct && product.MasterProductID > 0 ? smallerUnit : product, ref unitQty, ref unitQtyWhole, ref unitQtyProduct);
                                if (product.IsSmallProduct && product.MasterProductID > 0)
                                    unitQty = unitQtyWhole;
                                if (product.MeasurementTypeID == (int)measurementTypes.piece)
                                    unitQty = Convert.ToInt32(unitQty);
                                closingStock = unitQty;

                                // Opening stock is valued at the previous period's average cost.
                                summaryReportData.OpeningStock += closingStock * product1.CostPrice;
                            }
                        }
                        // Expenses are stored with the opposite sign and flipped here for display.
                        summaryReportData.Expenses = summaryReportData.Expenses * (-1.00M);
                        // Worked example: opening 1000 plus received 500 minus issued 100 gives
                        // 1400 available. With a closing value of 900, usage is 500. With a
                        // turnover of 2000, cost is 25%. Promotions of -200 give a non-income
                        // turnover of 200, a net turnover of 1800 and a net cost to company of
                        // about 27.78%.
                        summaryReportData.Available = summaryReportData.OpeningStock + summaryReportData.GoodsReceived - summaryReportData.IssuedStock;
                        summaryReportData.Usage = summaryReportData.Available - summaryReportData.ClosingStock;
                        // A turnover of zero gives a cost of 0%, which avoids division by zero.
                        summaryReportData.Cost = summaryReportData.TurnOver == 0.00M ? 0.00M : (summaryReportData.Usage / summaryReportData.TurnOver) * 100.00M;
                        summaryReportData.NonIncomeTurnover = (summaryReportData.Promotions * -1.00M);
                        // Returns and expenses are shown but are not part of net turnover, which
                        // uses only turnover and non-income turnover.
                        summaryReportData.NetTurnOver = summaryReportData.TurnOver - summaryReportData.NonIncomeTurnover;
                        // When the net turnover is zero, NetCostToCompany keeps the value set when
                        // SummaryReportData was created.
                        if (summaryReportData.NetTurnOver != 0.00M)
                            summaryReportData.NetCostToCompany = (summaryReportData.Usage / summaryReportData.NetTurnOver) * 100.00M;
                        // Each line writes a bold label in column 1 and the currency text in
                        // column 2, then moves to the next row.
                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Opening stock");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.OpeningStock));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Purchases since last closing stock");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.GoodsReceived));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Credit notes since last closing stock");
                        // The credit notes line shows the IssuedStock total.
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.IssuedStock));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Total Availability");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.Available));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Stock on Hand");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.ClosingStock));

                        xlY = 1;
                        // An empty row separates the stock lines from the usage lines.
                        xlH++;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Usage");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.Usage));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "TurnOver");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.TurnOver));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Cost");
                        // Percentage lines are written as text with two decimals, not through
                        // GetCurrencyString.
                        mExcelView.setCellValue(xlH++, xlY, summaryReportData.Cost.ToString("0.00") + " %");

                        xlY = 1;
                        // An empty row separates the cost line from the turnover adjustments.
                        xlH++;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Non-Income Turnover");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.NonIncomeTurnover));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Returns");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.Returns));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Discounts and Expenses");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.Expenses));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "Net Turnover");
                        mExcelView.setCellValue(xlH++, xlY, SdlCache.GetCurrencyString(summaryReportData.NetTurnOver));

                        xlY = 1;
                        mExcelView.setCellFontBold(xlH, xlY);
                        mExcelView.setCellValue(xlH, xlY++, "NET COST TO COMPANY");
                        // The last line is the net cost percentage, for example 27.78 %.
                        mExcelView.setCellValue(xlH++, xlY, summaryReportData.NetCostToCompany.ToString("0.00") + " %");

                        // The sheet is only shown when the first summary query returned tables.
                        mExcelView.showExcel();
                    }
                    // When the first query returns nothing, the case ends with only the header
                    // lines written and no sheet shown.
                    break;
            }
            // Every case ends here, including one whose query returned no rows.
            Cursor = Cursors.Default;
        }

        #endregion
    }
}
