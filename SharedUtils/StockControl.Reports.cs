/*
 * Builds the stock control dialog's reports as workbooks from server queries and the dialog's
 * current choices. generateReport picks a handler by mReportType, and the few that only set a
 * value or run the stock take code close or return early. Every other handler builds one workbook
 * and then shows it. The handlers share the excelView and mRow fields: startSheet creates the
 * workbook and writes the titles, addRow writes a row and moves mRow down, and addTotals sums the
 * columns from mFirstRow down to the last row written. The date pickers supply @From and @To, and
 * several combo boxes change meaning with the report type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    using ClosedXML = DorraVan.ClosedXML;

    /// <summary>
    /// The report engine of the stock control dialog: each report type reads its rows from the
    /// server with the dialog's choices and writes them to a workbook, which is then opened.
    /// </summary>
    public partial class StockControl
    {
        /// <summary>
        /// Row number of the first data row under the column titles. startSheet sets it and
        /// addTotals reads it as the top of every sum range.
        /// </summary>
        private int mFirstRow;

        /// <summary>
        /// Gives the mID of the selected ComboStruct, or -1 when nothing is selected or the item is
        /// of another type. Callers treat -1 and the "&lt; ALL &gt;" entry's -1 alike as "no
        /// filter".
        /// </summary>
        private static int comboID(ComboBox pComboBox)
        {
            return pComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)pComboBox.SelectedItem).mID : -1;
        }

        /// <summary>
        /// Dates count with their time of day only when the start picker's custom format shows
        /// hours. A null format counts as no time.
        /// </summary>
        private bool withTime { get { return (StartDatePicker.CustomFormat ?? "").Contains("HH"); } }
        /// <summary>
        /// Without a time the range starts at midnight of the day shown, whatever time the picker
        /// holds.
        /// </summary>
        private DateTime fromDate { get { return withTime ? StartDatePicker.Value : StartDatePicker.Value.Date; } }
        /// <summary>The end of the range: the time shown, or the end of the day shown.</summary>
        private DateTime toDate { get { return withTime ? EndDatePicker.Value : EndDatePicker.Value.Date.AddDays(1); } }

        private static DBParam param(string pName, SqlDbType pType, object pValue)
        {
            return new DBParam { Name = pName, DBType = pType, Value = pValue };
        }

        /// <summary>Runs a query with the report's dates as @From and @To, and any other parameters.</summary>
        private DataTable query(string pSql, params DBParam[] pParams)
        {
            // @From and @To are always added first, so extra parameters must use other names.
            // Every query passed here may reference both.
            List<DBParam> ps = new List<DBParam> { param("@From", SqlDbType.DateTime, fromDate), param("@To", SqlDbType.DateTime, toDate) };
            ps.AddRange(pParams);
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSql, ps));
        }

        /// <summary>Starts the workbook with the venue header, the period when pDated, and bold column titles.</summary>
        private void startSheet(bool pDated, params string[] pHeaders)
        {
            // Falls back to day/month/year when the picker has no custom format. When the format
            // includes hours, the printed period shows times too.
            string format = StartDatePicker.CustomFormat ?? "dd/MM/yyyy";
            // Each report replaces excelView with a new workbook named after the report label.
            // generateReport shows it once the handler returns.
            excelView = new ClosedXML(ReportNameLabel.Text);
            // setHeader returns the row where the column titles go. The dated form also prints the
            // start and end values of the pickers.
            mRow = pDated ? excelView.setHeader(ReportNameLabel.Text, StartDatePicker.Value.ToString(format), EndDatePicker.Value.ToString(format))
                          : excelView.setHeader(ReportNameLabel.Text);
            excelView.setRowFontBold(mRow);
            for (int i = 0; i < pHeaders.Length; i++)
            {
                // The first column holds names and is wider (28); every other column is 14.
                excelView.setColWidth(i + 1, i == 0 ? 28 : 14);
                excelView.setCellValue(mRow, i + 1, pHeaders[i]);
            }
            // Moves mRow to the first data row and remembers that row for addTotals.
            mFirstRow = ++mRow;
        }

        private void addRow(params object[] pValues)
        {
            for (int i = 0; i < pValues.Length; i++)
                excelView.setCellValue(mRow, i + 1, pValues[i] is decimal ? Math.Round((decimal)pValues[i], 4) : pValues[i]);
            mRow++;
        }

        /// <summary>A bold line summing the given columns over the rows written since the titles.</summary>
        private void addTotals(params int[] pColumns)
        {
            // The label row is bold and starts with "Totals" even when there is nothing to sum.
            excelView.setRowFontBold(mRow);
            excelView.setCellValue(mRow, 1, "Totals");
            // When no data row was written, mRow still equals mFirstRow, and only the label is
            // set. This avoids a formula whose range would end above where it starts.
            if (mRow > mFirstRow)
                foreach (int c in pColumns)
                    excelView.setCellFormulaA1(mRow, c, "=Sum(" + excelView.getCellName(mFirstRow, c) + ":" + excelView.getCellName(mRow - 1, c) + ")");
            mRow++;
        }

        private static bool inCategory(BrameviaProduct pProduct, int pCategoryID)
        {
            // An ID of zero or less matches every product, even a null one. Otherwise the product
            // must exist and carry the ID in its ProductTypeID or in any of CategoryID2 to
            // CategoryID5.
            return pCategoryID <= 0 || (pProduct != null && new[] { pProduct.ProductTypeID, pProduct.CategoryID2, pProduct.CategoryID3, pProduct.CategoryID4, pProduct.CategoryID5 }.Contains(pCategoryID));
        }

        private static bool inSubCategory(BrameviaProduct pProduct, int pSubCategoryID)
        {
            // Same rule as inCategory, checked against the five sub-category fields.
            return pSubCategoryID <= 0 || (pProduct != null && new[] { pProduct.SubCategoryID, pProduct.SubCategoryID2, pProduct.SubCategoryID3, pProduct.SubCategoryID4, pProduct.SubCategoryID5 }.Contains(pSubCategoryID));
        }

        private static decimal percent(decimal pPart, decimal pWhole)
        {
            // A zero whole gives 0 instead of dividing by zero. For example, 25 of 80 gives 31.25.
            return pWhole == 0 ? 0 : Math.Round(pPart / pWhole * 100, 2);
        }

        /// <summary>
        /// Fills a category list with "&lt; ALL &gt;" and the active sales categories, by name;
        /// for the stock margins only those linked to the chosen storage area.
        /// </summary>
        private void LoadCategories(ComboBox pComboBox)
        {
            // Only the stock margins category list depends on a storage area. The -1 used for
            // every other list turns the link check below off.
            int areaID = pComboBox == CategoryGMComboBox ? comboID(StorageAreaGMComboBox) : -1;
            SdlCache.ComboStruct all = new SdlCache.ComboStruct { mDesc = "< ALL >", mID = -1 };
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            pComboBox.Items.Add(all);
            // Keeps active types with IDs of 1000 and up that are of the product kind. When an
            // area is chosen, a type must also be linked to that area.
            foreach (BrameviaProductType t in SdlCache.ProductTypes.Where(t => t.IsActive && t.ProductTypeID >= 1000 && t.ProductTypeType == ProductTypeTypes.cPTypeProduct
                                                                          && (areaID <= 0 || SdlCache.IsCategoryAndStorageLinkedToTerminal(t.ProductTypeID, areaID))).OrderBy(t => t.Name))
                pComboBox.Items.Add(new SdlCache.ComboStruct { mDesc = t.Name, mID = t.ProductTypeID });
            // Starting on "< ALL >" makes comboID return -1, so a fresh list filters nothing.
            pComboBox.SelectedItem = all;
            pComboBox.EndUpdate();
        }

        /// <summary>A transfer goes to another storage area, so the chosen source leaves the destinations.</summary>
        private void FromStorageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The current destination is read before the list is cleared, so it can be selected
            // again if it is still allowed.
            int fromID = comboID(FromStorageComboBox), toID = comboID(ToStorageComboBox);
            ToStorageComboBox.BeginUpdate();
            ToStorageComboBox.Items.Clear();
            foreach (object item in FromStorageComboBox.Items)
                if (((SdlCache.ComboStruct)item).mID <= 0 || ((SdlCache.ComboStruct)item).mID != fromID)
                {
                    ToStorageComboBox.Items.Add(item);
                    if (((SdlCache.ComboStruct)item).mID == toID) ToStorageComboBox.SelectedItem = item;
                }
            // If the old destination was just removed because it is now the source, the first
            // remaining entry is selected instead.
            if (ToStorageComboBox.SelectedIndex < 0 && ToStorageComboBox.Items.Count > 0) ToStorageComboBox.SelectedIndex = 0;
            ToStorageComboBox.EndUpdate();
        }

        private void generateReport()
        {
            // The first four cases close the dialog or return without showing a workbook. Every
            // later case breaks out so that the workbook is shown at the end.
            switch (mReportType)
            {
                case reportType.GetOrderBy:
                    // The chosen order is left in GetOrderByType for whoever opened the dialog,
                    // and the dialog closes without running a report.
                    GetOrderByType = CatSubRadioButton.Checked ? OrderByType.CategorySubCategory : CatRadioButton.Checked ? OrderByType.Category : OrderByType.Product;
                    Close();
                    return;
                case reportType.StockListReport:
                    bool added;
                    // added comes back true when the stock list was newly added. Only then is the
                    // list saved for the schedule, area and active user, and an activity logged.
                    StockTake.GenerateStockListReport(mScheduleID, radioButtonCategorySort.Checked, mProductTypeStorageAreaID, EffectiveRadioButton.Checked, true, out added);
                    if (added)
                    {
                        SdlDB.DBServer.SaveStockTakeList(mScheduleID, SdlCache.ActiveUserID, mProductTypeStorageAreaID);
                        SdlDB.DBServer.AddActivity("User created the stock list of schedule " + mScheduleID, ActivityCategory.StockTake, mScheduleID, SdlCache.ActiveUserID);
                    }
                    Close();
                    return;
                case reportType.RecordStockTake:
                    // Recording a stock take uses the product sort option, passes false for both
                    // trailing flags and does not save or log anything.
                    StockTake.GenerateStockListReport(mScheduleID, radioButtonProductSort.Checked, mProductTypeStorageAreaID, false, false, out added);
                    return;
                case reportType.StockTakeVariance:
                    // The selected item's Tag must hold the schedule ID as an int. When nothing is
                    // selected, nothing happens.
                    if (StockTakeListView.SelectedItems.Count > 0) RunStockTakeVarianceReport((int)StockTakeListView.SelectedItems[0].Tag);
                    return;
                case reportType.BottomMovers:
                case reportType.HighestProfitItems:
                    // These two reports need the count of rows entered in NumberTextBox, so they
                    // stop here when inputOK fails.
                    if (!inputOK()) return;
                    productSalesReport();
                    break;
                case reportType.GrossProfit:
                case reportType.Top20:
                case reportType.StockProfitCalculator:
                    productSalesReport();
                    break;
                case reportType.IncomeAnalysis:
                case reportType.IncomeAnalysisByCategory:
                    incomeAnalysisReport();
                    break;
                case reportType.IssuedStock:
                case reportType.IssuedStockPerUsers:
                case reportType.IssuedStockByReason:
                case reportType.IssuedStockByStorageArea:
                    issuedStockReport();
                    break;
                case reportType.GoodsReceived:
                case reportType.GoodsReceivedPerSupplier:
                case reportType.GoodsReceivedPerCategory:
                case reportType.GoodsReturned:
                    goodsReceivedReport();
                    break;
                case reportType.PrepSheet:
                    prepSheetReport();
                    break;
                case reportType.VoidTrans:
                    voidTransReport();
                    break;
                case reportType.StockLoss:
                case reportType.PromotionalLoss:
                    lossReport();
                    break;
                case reportType.StockOnHand:
                case reportType.StockOnHandDetailed:
                case reportType.StockOnHandPerProduct:
                    stockOnHandReport();
                    break;
                case reportType.StockTakeStorageAreaVariance:
                    storageAreaVarianceReport();
                    break;
                case reportType.StockTransfer:
                    stockTransferReport();
                    break;
                case reportType.StockMargins:
                    stockMarginsReport();
                    break;
                case reportType.RecipeProducts:
                    recipeProductsReport();
                    break;
                case reportType.Pricelist:
                    pricelistReport();
                    break;
                case reportType.IncomeByType:
                    incomeByTypeReport();
                    break;
            }
            // excelView is only null when no report has built a workbook, so a report that ran
            // always opens its own sheet.
            if (excelView != null) excelView.showExcel();
        }

        /// <summary>One product's sales over the range.</summary>
        public struct ProductSales
        {
            public int ProductID;
            public decimal Quantity, SalesIncl, Tax, Cost;
            public decimal SalesExcl { get { return SalesIncl - Tax; } }
            public decimal Profit { get { return SalesExcl - Cost; } }
            public decimal GP { get { return percent(Profit, SalesExcl); } }
        }

        /// <summary>
        /// The products' uncancelled sales between the dates (created or effective), with their
        /// tax and cost (the unit cost of each sale times its quantity).
        /// </summary>
        private List<ProductSales> getProductSales(string pDateColumn)
        {
            // pDateColumn is joined straight into the SQL, and the only values passed are the
            // literal column names DateEffective and DateCreated. Cancelled sales are left out,
            // and a missing tax or unit cost counts as 0 in its sum.
            DataTable dt = query("SELECT ProductID, SUM(Quantity), SUM(Amount), SUM(ISNULL(Tax,0)), SUM(ISNULL(CostPrice,0) * Quantity) FROM SdTransactions WHERE ProductID IS NOT NULL AND Cancel_TransactionID IS NULL AND "
                                 + pDateColumn + " >= @From AND " + pDateColumn + " < @To GROUP BY ProductID");
            return dt.Rows.Cast<DataRow>().Select(r => new ProductSales
            {
                ProductID = SdlDB.SQLGetId(r[0]), Quantity = SdlDB.SQLGetDecimal(r[1]), SalesIncl = SdlDB.SQLGetDecimal(r[2]),
                Tax = SdlDB.SQLGetDecimal(r[3]), Cost = SdlDB.SQLGetDecimal(r[4])
            }).ToList();
        }

        /// <summary>Gross profit by product, the top 20 sellers, the N slowest stock items or the N most profitable products.</summary>
        private void productSalesReport()
        {
            // The effective option chooses which transaction date decides whether a sale falls in
            // the range.
            List<ProductSales> sales = getProductSales(EffectiveRadioButton.Checked ? "DateEffective" : "DateCreated");
            // Gross profit, top 20 and the stock profit calculator keep this alphabetical order.
            // The switch below replaces it for the ranked reports.
            IEnumerable<ProductSales> rows = sales.OrderBy(s => SdlCache.GetProductName(s.ProductID));
            int n = 0;
            // An empty or non-numeric count leaves n at 0, and Take(0) then writes no rows.
            int.TryParse(NumberTextBox.Text.Trim(), out n);
            switch (mReportType)
            {
                case reportType.Top20: rows = sales.OrderByDescending(s => s.Quantity).Take(20); break;
                case reportType.HighestProfitItems: rows = sales.OrderByDescending(s => s.Profit).Take(n); break;
                case reportType.BottomMovers:
                    // The query groups by ProductID, so the keys are unique and ToDictionary
                    // cannot meet a duplicate.
                    Dictionary<int, ProductSales> sold = sales.ToDictionary(s => s.ProductID);
                    // Every active stock item is included, and those with no sales get an all-zero
                    // row. The unsold items therefore sort first, tied items by name, before the
                    // first n are taken.
                    rows = SdlCache.Products.Where(p => p.IsActive && p.IsStockItem)
                                            .Select(p => sold.ContainsKey(p.ProductID) ? sold[p.ProductID] : new ProductSales { ProductID = p.ProductID })
                                            .OrderBy(s => s.Quantity).ThenBy(s => SdlCache.GetProductName(s.ProductID)).Take(n);
                    break;
            }
            startSheet(true, "Product", "Description", "Quantity", "Sales (Incl.)", "Tax", "Sales (Excl.)", "Cost", "Profit", "GP %");
            foreach (ProductSales s in rows)
                addRow(SdlCache.GetProductName(s.ProductID), SdlCache.GetProductDescription(s.ProductID), s.Quantity, s.SalesIncl, s.Tax, s.SalesExcl, s.Cost, s.Profit, s.GP);
            // Columns 3 to 8 are summed. GP % is left out because a sum of percentages means
            // nothing.
            addTotals(3, 4, 5, 6, 7, 8);
        }

        /// <summary>Sales by category (and product unless by category only), within the chosen category and sub-category.</summary>
        private void incomeAnalysisReport()
        {
            bool byCategory = mReportType == reportType.IncomeAnalysisByCategory;
            // The by-category version ignores the category and sub-category choices and covers
            // every product.
            int categoryID = byCategory ? -1 : comboID(CategoryComboBox), subCategoryID = byCategory ? -1 : comboID(SubCategoryComboBox);
            // Sales are always taken by effective date. Products missing from the cache are
            // grouped under the name GetProductTypesName gives for -1.
            var rows = getProductSales("DateEffective").Select(s => new { Sale = s, Product = SdlCache.GetProduct(s.ProductID) })
                                                       .Where(x => inCategory(x.Product, categoryID) && inSubCategory(x.Product, subCategoryID))
                                                       .GroupBy(x => SdlCache.GetProductTypesName(x.Product != null ? x.Product.ProductTypeID : -1)).OrderBy(g => g.Key);
            startSheet(true, byCategory ? "Category" : "Category / Product", "Quantity", "Sales (Incl.)", "Tax", "Sales (Excl.)", "Cost", "Profit");
            foreach (var g in rows)
            {
                if (byCategory)
                {
                    // The by-category version writes one summed row per category and no product
                    // lines.
                    addRow(g.Key, g.Sum(x => x.Sale.Quantity), g.Sum(x => x.Sale.SalesIncl), g.Sum(x => x.Sale.Tax), g.Sum(x => x.Sale.SalesExcl), g.Sum(x => x.Sale.Cost), g.Sum(x => x.Sale.Profit));
                    continue;
                }
                // Each category starts with a bold heading row. Its products follow indented with
                // three spaces, in name order.
                excelView.setRowFontBold(mRow);
                addRow(g.Key);
                foreach (var x in g.OrderBy(x => x.Product != null ? x.Product.Name : ""))
                    addRow("   " + SdlCache.GetProductName(x.Sale.ProductID), x.Sale.Quantity, x.Sale.SalesIncl, x.Sale.Tax, x.Sale.SalesExcl, x.Sale.Cost, x.Sale.Profit);
            }
            // Category headings hold only text, so the sums count each product line once.
            addTotals(2, 3, 4, 5, 6, 7);
        }

        /// <summary>Stock issued between the dates, for one user, reason or storage area, or by user.</summary>
        private void issuedStockReport()
        {
            string sql = "SELECT DateIssued, ProductID, Quantity, CostPrice, StorageAreaID, UserID, Reason FROM SdlIssuedStock WHERE DateIssued >= @From AND DateIssued < @To";
            List<DBParam> ps = new List<DBParam>();
            // UsersComboBox serves several report types. It holds a user for the issued stock
            // report and a storage area for the by-area report.
            if (mReportType == reportType.IssuedStock && comboID(UsersComboBox) > 0)
            {
                sql += " AND UserID=@UserID";
                ps.Add(param("@UserID", SqlDbType.Int, comboID(UsersComboBox)));
            }
            else if (mReportType == reportType.IssuedStockByStorageArea && comboID(UsersComboBox) > 0)
            {
                sql += " AND StorageAreaID=@StorageAreaID";
                ps.Add(param("@StorageAreaID", SqlDbType.Int, comboID(UsersComboBox)));
            }
            else if (mReportType == reportType.IssuedStockByReason && UsersComboBox.SelectedItem != null && UsersComboBox.SelectedItem.ToString() != "< ALL >")
            {
                sql += " AND Reason=@Reason";
                ps.Add(param("@Reason", SqlDbType.NVarChar, UsersComboBox.SelectedItem.ToString()));
            }
            // The per-user report sorts by user first, so that each user's rows are consecutive
            // and the grouping below works.
            DataTable dt = query(sql + " ORDER BY " + (mReportType == reportType.IssuedStockPerUsers ? "UserID, " : "") + "DateIssued", ps.ToArray());
            startSheet(true, "Product", "Date Issued", "Quantity", "Cost Price", "Value", "Storage Area", "User", "Reason");
            // int.MinValue matches no user ID, so the first row always writes a heading.
            int user = int.MinValue;
            foreach (DataRow r in dt.Rows)
            {
                if (mReportType == reportType.IssuedStockPerUsers && SdlDB.SQLGetId(r[5]) != user)
                {
                    user = SdlDB.SQLGetId(r[5]);
                    excelView.setRowFontBold(mRow);
                    addRow(SdlCache.DisplayName(user));
                }
                decimal qty = SdlDB.SQLGetDecimal(r[2]), cost = SdlDB.SQLGetDecimal(r[3]);
                // Value is quantity times unit cost, not rounded until addRow rounds it to four
                // places.
                addRow(SdlCache.GetProductName(SdlDB.SQLGetId(r[1])), SdlDB.SQLGetDateTime(r[0]).ToString("dd/MM/yyyy HH:mm"), qty, cost, qty * cost,
                       SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[4])), SdlCache.DisplayName(SdlDB.SQLGetId(r[5])), SdlDB.SQLGetString(r[6]));
            }
            // Only quantity and value are summed. Summing unit cost prices would mean nothing.
            addTotals(3, 5);
        }

        /// <summary>
        /// Goods received (or returned) between the dates, line by line, for one receiving user,
        /// supplier or category, sorted by date or supplier; stock take corrections only when asked.
        /// </summary>
        private void goodsReceivedReport()
        {
            bool returned = mReportType == reportType.GoodsReturned;
            // Returns come from the return lines. Receipts count the units received less any
            // returned, with a null returned count taken as 0, and both are joined to the header
            // for supplier, invoice and receiving user.
            string sql = returned
                ? "SELECT R.DateReturned, H.OrderNumber, H.InvoiceNumber, H.SupplierID, R.ProductID, R.NumUnitsReturned, R.UnitPrice, R.TaxPerc, H.ReceivingUserID FROM SdlGoodsReturnedDetail R INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=R.OrderNumber WHERE R.DateReturned >= @From AND R.DateReturned < @To"
                : "SELECT H.DateTimeReceived, H.OrderNumber, H.InvoiceNumber, H.SupplierID, D.ProductID, D.NumUnitsReceived - ISNULL(D.NumUnitsReturned,0), D.UnitPrice, D.TaxPerc, H.ReceivingUserID FROM SdlGoodsReceivedDetail D INNER JOIN SdlGoodsReceivedHeader H ON H.OrderNumber=D.OrderNumber WHERE H.DateTimeReceived >= @From AND H.DateTimeReceived < @To";
            List<DBParam> ps = new List<DBParam>();
            int chosen = comboID(UsersComboBox);
            // The same combo means a receiving user for goods received and returned, a supplier
            // for the per-supplier report and a category for the per-category report. The category
            // filter is applied in memory below.
            if (chosen > 0 && (mReportType == reportType.GoodsReceived || returned))
            {
                sql += " AND H.ReceivingUserID=@UserID";
                ps.Add(param("@UserID", SqlDbType.Int, chosen));
            }
            if (chosen > 0 && mReportType == reportType.GoodsReceivedPerSupplier)
            {
                sql += " AND H.SupplierID=@SupplierID";
                ps.Add(param("@SupplierID", SqlDbType.Int, chosen));
            }
            // Unless the box is checked, receipts whose order number starts with a fixed prefix
            // are left out. The filter applies to receipts only.
            if (!returned && !checkBoxIncludeSemperVariance.Checked) sql += " AND H.OrderNumber NOT LIKE 'LORDALIA VARIANCE%'";
            bool bySupplier = SupplierSortRadioButton.Checked || mReportType == reportType.GoodsReceivedPerSupplier;
            var rows = query(sql, ps.ToArray()).Rows.Cast<DataRow>()
                       .Where(r => mReportType != reportType.GoodsReceivedPerCategory || inCategory(SdlCache.GetProduct(SdlDB.SQLGetId(r[4])), chosen))
                       .OrderBy(r => bySupplier ? SdlCache.GetAccountName(SdlDB.SQLGetId(r[3])) : "").ThenBy(r => SdlDB.SQLGetDateTime(r[0]));
            startSheet(true, "Product", "Date", "Order", "Invoice", "Supplier", "Units", "Unit Price (Excl.)", "Total (Excl.)", "Tax", "Total (Incl.)");
            foreach (DataRow r in rows)
            {
                // Tax is rounded to cents from the line total. For example, 10 units at 4.50 give
                // 45.00, and at 15 % tax that is 6.75, for 51.75 including tax.
                decimal units = SdlDB.SQLGetDecimal(r[5]), price = SdlDB.SQLGetDecimal(r[6]), total = units * price, tax = Math.Round(total * SdlDB.SQLGetDecimal(r[7]) / 100, 2);
                addRow(SdlCache.GetProductName(SdlDB.SQLGetId(r[4])), SdlDB.SQLGetDateTime(r[0]).ToString("dd/MM/yyyy"), SdlDB.SQLGetString(r[1]), SdlDB.SQLGetString(r[2]),
                       SdlCache.GetAccountName(SdlDB.SQLGetId(r[3])), units, price, total, tax, total + tax);
            }
            // Units and the three totals are summed; unit prices are not.
            addTotals(6, 8, 9, 10);
        }

        /// <summary>What the kitchen prepares on the day: the recipes sold and what goes into them.</summary>
        private void prepSheetReport()
        {
            // The sheet covers one day, from @From to midnight after the start date. @To is still
            // supplied but not used, and @From carries a time when the pickers show hours.
            DataTable dt = query("SELECT ProductID, SUM(Quantity) FROM SdTransactions WHERE ProductID IS NOT NULL AND Cancel_TransactionID IS NULL AND DateEffective >= @From AND DateEffective < @From2 GROUP BY ProductID",
                                 param("@From2", SqlDbType.DateTime, StartDatePicker.Value.Date.AddDays(1)));
            startSheet(false, "Recipe / Ingredient", "Quantity", "Measure");
            foreach (DataRow r in dt.Rows.Cast<DataRow>().OrderBy(r => SdlCache.GetProductName(SdlDB.SQLGetId(r[0]))))
            {
                BrameviaProduct recipe = SdlCache.GetProduct(SdlDB.SQLGetId(r[0]));
                // Only products marked as recipes appear. Other products sold that day are
                // skipped.
                if (recipe == null || !recipe.IsRecipe) continue;
                decimal sold = SdlDB.SQLGetDecimal(r[1]);
                excelView.setRowFontBold(mRow);
                addRow(recipe.Name, sold, "Portions");
                // Ingredient quantities are per portion and are multiplied by the portions sold,
                // e.g. 0.2 × 12 = 2.4. A null ingredient list is treated as empty.
                foreach (RecipeProductDetails d in SdlDB.DBServer.GetAllRecipeProducts(recipe.ProductID) ?? new List<RecipeProductDetails>())
                    addRow("   " + SdlCache.GetProductName(d.ProductId), d.Qty * sold, d.Measurement ?? SdlCache.GetProductMeasurementString(SdlCache.GetProduct(d.ProductId)));
            }
        }

        /// <summary>POS sales that were cancelled or changed between the dates, with who did it and why.</summary>
        private void voidTransReport()
        {
            // Only POS tab lines for products count, and only those cancelled or given a change
            // reason. The date range applies to DateChanged, and the left join leaves the table
            // name null when the tab is missing.
            DataTable dt = query("SELECT T.DateChanged, P.Name, T.ProductID, T.Quantity, T.Amount, T.UserID, T.Change_UserID, T.ChangeReason FROM SdTransactions T LEFT JOIN SdPosTabs P ON P.PosTabID=T.PosTabID "
                                 + "WHERE T.PosTabID IS NOT NULL AND T.ProductID IS NOT NULL AND (T.Cancel_TransactionID IS NOT NULL OR T.ChangeReason IS NOT NULL) AND T.DateChanged >= @From AND T.DateChanged < @To ORDER BY T.DateChanged");
            startSheet(true, "Product", "Date", "Table", "Quantity", "Amount", "Sold By", "Changed By", "Reason");
            foreach (DataRow r in dt.Rows)
                addRow(SdlCache.GetProductName(SdlDB.SQLGetId(r[2])), SdlDB.SQLGetDateTime(r[0]).ToString("dd/MM/yyyy HH:mm"), SdlDB.SQLGetString(r[1]), SdlDB.SQLGetDecimal(r[3]),
                       SdlDB.SQLGetDecimal(r[4]), SdlCache.DisplayName(SdlDB.SQLGetId(r[5])), SdlCache.DisplayName(SdlDB.SQLGetId(r[6])), SdlDB.SQLGetString(r[7]));
            // Quantity and amount are summed.
            addTotals(4, 5);
        }

        /// <summary>
        /// Stock written off between the dates: the stock losses with their cost, or the sales given
        /// away on promotion (within the chosen category and product) with the value given away.
        /// </summary>
        private void lossReport()
        {
            bool promotion = mReportType == reportType.PromotionalLoss;
            // Promotions are sales with a non-zero PromotionalValue. Losses take quantity, amount
            // and cost from their linked transaction, and with the left join a loss without one
            // shows zeros.
            DataTable dt = promotion
                ? query("SELECT DateEffective, ProductID, Quantity, Amount, PromotionalValue, StorageAreaID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ProductID IS NOT NULL AND PromotionalValue <> 0 AND DateEffective >= @From AND DateEffective < @To ORDER BY DateEffective")
                : query("SELECT L.DateCreated, L.ProductID, T.Quantity, T.Amount, ISNULL(T.CostPrice,0) * T.Quantity, L.StorageAreaID FROM SdlStockLoss L LEFT JOIN SdTransactions T ON T.TransactionID=L.TransactionID WHERE L.DateCreated >= @From AND L.DateCreated < @To ORDER BY L.DateCreated");
            // The category and product filters apply only to promotions. For losses both stay -1,
            // so every row passes.
            int categoryID = promotion ? comboID(CategoryComboBox) : -1, productID = promotion ? comboID(ProductsComboBox) : -1;
            startSheet(true, "Product", "Date", "Storage Area", "Quantity", "Amount", promotion ? "Promotional Value" : "Cost");
            foreach (DataRow r in dt.Rows)
            {
                int id = SdlDB.SQLGetId(r[1]);
                // Filtering happens in memory, after the query, against the cached product.
                if (!inCategory(SdlCache.GetProduct(id), categoryID) || (productID > 0 && productID != id)) continue;
                addRow(SdlCache.GetProductName(id), SdlDB.SQLGetDateTime(r[0]).ToString("dd/MM/yyyy HH:mm"), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[5])),
                       SdlDB.SQLGetDecimal(r[2]), SdlDB.SQLGetDecimal(r[3]), SdlDB.SQLGetDecimal(r[4]));
            }
            addTotals(4, 5, 6);
        }

        /// <summary>
        /// The stock items on hand in each storage area (the chosen one, or the products listed in
        /// the filter), with their sales not yet taken off the stock, what is left after them and
        /// whether it is time to re-order.
        /// </summary>
        private void stockOnHandReport()
        {
            // Only the detailed form shown with mShowStockOnHandForm uses the combo filters, and
            // in it ProductsComboBox holds the storage area. Otherwise every active area and
            // product is listed.
            bool detailed = mReportType == reportType.StockOnHandDetailed && mShowStockOnHandForm;
            int areaID = detailed ? comboID(ProductsComboBox) : -1, categoryID = detailed ? comboID(CategoryComboBox) : -1, subCategoryID = detailed ? comboID(SubCategoryComboBox) : -1;
            // mFilterStr is a comma list of product IDs, and parts that are not positive integers
            // are dropped. For example, "12, x, 7" gives 12 and 7, and an empty or null string
            // filters nothing.
            List<int> only = (mFilterStr ?? "").Split(',').Select(s => { int i; return int.TryParse(s.Trim(), out i) ? i : -1; }).Where(i => i > 0).ToList();
            // Sums the uncancelled sales whose stock has not been updated (StockUpdated null or
            // false), keyed "product/area" such as "12/3". Grouping again in memory keeps
            // ToDictionary safe from repeated keys.
            Dictionary<string, decimal> unprocessed = query("SELECT ProductID, StorageAreaID, SUM(Quantity) FROM SdTransactions WHERE ProductID IS NOT NULL AND Cancel_TransactionID IS NULL AND (StockUpdated IS NULL OR StockUpdated=@False) GROUP BY ProductID, StorageAreaID",
                                                            param("@False", SqlDbType.Bit, false))
                .Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r[0]) + "/" + SdlDB.SQLGetId(r[1])).ToDictionary(g => g.Key, g => g.Sum(r => SdlDB.SQLGetDecimal(r[2])));
            // Collects one ProductID/Price row per product line; each row is passed to
            // insertValues.
            DataTable price = new DataTable();
            price.Columns.Add("ProductID", typeof(int));
            price.Columns.Add("Price", typeof(decimal));
            // The empty titles belong to columns that insertValues fills beside the named ones.
            startSheet(false, "Product", "Price (Incl.)", "Unprocessed Sales", "", "On Hand", "", "Available", "", "Re-Order Level", "Status");
            foreach (StorageArea area in SdlCache.StorageAreas.Where(a => a.IsActive && (areaID <= 0 || a.AreaID == areaID)).OrderBy(a => a.Name))
            {
                excelView.setRowFontBold(mRow);
                addRow(area.Name);
                // Small products are always left out, as are products outside the ID list and the
                // chosen category and sub-category.
                foreach (BrameviaProduct p in SdlCache.Products.Where(p => p.IsActive && p.IsStockItem && !p.IsSmallProduct && (only.Count == 0 || only.Contains(p.ProductID))
                                                                       && inCategory(p, categoryID) && inSubCategory(p, subCategoryID)).OrderBy(p => p.Name))
                {
                    decimal sold;
                    // A product with no pending sales in this area leaves sold at 0.
                    unprocessed.TryGetValue(p.ProductID + "/" + area.AreaID, out sold);
                    // insertValues writes the line and advances mRow through the ref parameter.
                    // The pending sales are passed twice, and the product and area IDs are passed
                    // separately.
                    insertValues(ref mRow, price.Rows.Add(p.ProductID, p.Price), p, sold, sold, p.ProductID, area.AreaID);
                }
            }
        }

        /// <summary>The variances of the stock takes done between the dates, sorted by category, sub-category or product.</summary>
        private void storageAreaVarianceReport()
        {
            // Takes stock take lines only from active, completed schedules taken within the range.
            DataTable dt = query("SELECT S.ScheduleID, T.ProductID, T.StorageAreaID, T.BalanceAvailable, T.UnitsRecorded FROM SdlStockTake T INNER JOIN SdlStockSchedule S ON S.ScheduleID=T.ScheduleID "
                                 + "WHERE S.IsActive=@True AND S.IsCompleted=@True AND S.StockTakenDateTime >= @From AND S.StockTakenDateTime < @To", param("@True", SqlDbType.Bit, true));
            // Lines for products missing from the cache are dropped. With product sort the
            // category key is always "", and sub-categories are sorted only when their option is
            // checked, with name last.
            var rows = dt.Rows.Cast<DataRow>().Select(r => new { Row = r, Product = SdlCache.GetProduct(SdlDB.SQLGetId(r[1])) }).Where(x => x.Product != null)
                         .OrderBy(x => radioButtonProductSort.Checked ? "" : SdlCache.GetProductTypesName(x.Product.ProductTypeID))
                         .ThenBy(x => SubCategoryRadioButton.Checked ? SdlCache.GetSubCategoryName(x.Product.SubCategoryID) : "").ThenBy(x => x.Product.Name);
            // Builds the workbook by hand instead of calling startSheet, with a fixed
            // day/month/year period. mFirstRow is not set and no totals are written.
            excelView = new ClosedXML(ReportNameLabel.Text);
            mRow = excelView.setHeader(ReportNameLabel.Text, StartDatePicker.Value.ToString("dd/MM/yyyy"), EndDatePicker.Value.ToString("dd/MM/yyyy"));
            printStockTakeHeaders(mRow++, 1);
            foreach (var x in rows)
            {
                // Stored amounts are divided by the product's SalesQuantity when it is positive.
                // For example, a balance of 3000 with SalesQuantity 750 shows as 4, and a
                // SalesQuantity of zero or less leaves values unchanged.
                decimal unit = x.Product.SalesQuantity > 0 ? x.Product.SalesQuantity : 1;
                decimal balance = SdlDB.SQLGetDecimal(x.Row[3]) / unit, units = SdlDB.SQLGetDecimal(x.Row[4]) / unit;
                // The variance is units recorded minus balance available, so a shortage is
                // negative.
                addRow(SdlDB.SQLGetId(x.Row[0]), x.Product.Name, SdlCache.GetProductTypesName(x.Product.ProductTypeID), SdlCache.GetSubCategoryName(x.Product.SubCategoryID),
                       SdlCache.GetStorageAreaName(SdlDB.SQLGetId(x.Row[2])), balance, units, units - balance, SdlCache.GetProductMeasurementString(x.Product));
            }
        }

        /// <summary>Stock moved between storage areas between the dates, for the chosen areas, category, sub-category and product.</summary>
        private void stockTransferReport()
        {
            // Each combo left on "< ALL >" or unselected gives -1, which turns off its filter
            // below.
            int fromID = comboID(FromStorageComboBox), toID = comboID(ToStorageComboBox), categoryID = comboID(CategoryComboBox), subCategoryID = comboID(SubCategoryComboBox), productID = comboID(ProductsComboBox);
            // All transfers in the range are read, and the area, product and category filters are
            // applied in memory.
            DataTable dt = query("SELECT TransferDate, ProductID, FromStorageAreaID, ToStorageAreaID, Units FROM SdlStockTransfer WHERE TransferDate >= @From AND TransferDate < @To ORDER BY TransferDate");
            startSheet(true, "Product", "Date", "From", "To", "Units", "Measure");
            foreach (DataRow r in dt.Rows)
            {
                BrameviaProduct p = SdlCache.GetProduct(SdlDB.SQLGetId(r[1]));
                // Transfers of products missing from the cache are skipped, as are those outside
                // any chosen area, product, category or sub-category.
                if (p == null || (fromID > 0 && fromID != SdlDB.SQLGetId(r[2])) || (toID > 0 && toID != SdlDB.SQLGetId(r[3])) || (productID > 0 && productID != p.ProductID)
                    || !inCategory(p, categoryID) || !inSubCategory(p, subCategoryID)) continue;
                addRow(p.Name, SdlDB.SQLGetDateTime(r[0]).ToString("dd/MM/yyyy HH:mm"), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[2])), SdlCache.GetStorageAreaName(SdlDB.SQLGetId(r[3])),
                       SdlDB.SQLGetDecimal(r[4]), SdlCache.GetProductMeasurementString(p));
            }
            // Only the units are summed.
            addTotals(5);
        }

        /// <summary>The margin of each product's selling price over its average cost in the chosen storage area.</summary>
        private void stockMarginsReport()
        {
            // The category list depends on this area, since LoadCategories filters it by area for
            // this report.
            int areaID = comboID(StorageAreaGMComboBox), categoryID = comboID(CategoryGMComboBox);
            // Accommodation and conference products are always left out, and with the stock only
            // option so are products that are not stock items.
            List<BrameviaProduct> products = SdlCache.Products.Where(p => p.IsActive && !p.IsSmallProduct && (!OnlyStockRadioButton.Checked || p.IsStockItem) && inCategory(p, categoryID)
                                                                       && !SdlCache.IsAccommodation(p.ProductID) && !SdlCache.IsConference(p.ProductID)).OrderBy(p => p.Name).ToList();
            // The cost call is skipped when there are no products, leaving costs null.
            Dictionary<int, ProductCostPrices> costs = products.Count == 0 ? null : SdlDB.DBServer.GetCostPricesForProductInStorageArea(products.Select(p => p.ProductID).ToList(), areaID);
            startSheet(false, "Product", "Price (Incl.)", "Tax", "Price (Excl.)", "Average Cost", "Margin", "GP %");
            foreach (BrameviaProduct p in products)
            {
                ProductCostPrices cost;
                // Uses the area's average cost when the server returned one, and the product's own
                // cost price otherwise.
                decimal average = costs != null && costs.TryGetValue(p.ProductID, out cost) ? cost.AverageCostPrice : p.CostPrice;
                TaxInfo tax = SdlCache.GetTaxInfo(SdlDB.DBServer.GetProductTaxID(p.ProductID));
                // Without tax info the rate is 0. CalculateAmountsFromPriceIncl also gets the
                // product's taxable flag and works out the other amounts from the price including
                // tax.
                SdlCache.CalculationType c = SdlCache.CalculateAmountsFromPriceIncl(p.Price, average, tax == null ? 0 : (decimal)tax.mPercentage, p.IsTaxable);
                // GP % is rounded to two places here. addRow rounds the other decimals to four.
                addRow(p.Name, c.mPriceIncl, c.mTax, c.mPriceExcl, c.mCostPrice, c.mProfit, Math.Round(c.mGpPercentage, 2));
            }
        }

        /// <summary>Every active recipe with what goes into it and its cost.</summary>
        private void recipeProductsReport()
        {
            startSheet(false, "Recipe / Ingredient", "Quantity", "Units", "Cost");
            // A null recipe list is treated as empty, and recipes are listed by name.
            foreach (RecipeStruct recipe in (SdlDB.DBServer.LoadRecipes(true, DateTime.Now) ?? new List<RecipeStruct>()).OrderBy(r => r.Name))
            {
                excelView.setRowFontBold(mRow);
                // The recipe row shows its total cost, worked out by recipeTotalCostPrice, and
                // leaves quantity and units blank.
                addRow(recipe.Name, "", "", recipeTotalCostPrice(recipe));
                foreach (RecipeProductDetails d in recipe.Products)
                    addRow("   " + SdlCache.GetProductName(d.ProductId), d.Measurement ?? d.Qty.ToString("0.##"), d.Units, d.CostPrice);
            }
        }

        /// <summary>Today's price of each product at the chosen rate; only products in stock when asked.</summary>
        private void pricelistReport()
        {
            int rateID = comboID(rateComboBox);
            // Only this month's active rate rows for the chosen rate are read, whatever the date
            // pickers hold.
            DataTable rates = query("SELECT ProductID, Unit FROM SdMonthRates WHERE RateNameID=@RateNameID AND MonthVal=@Month AND YearVal=@Year AND IsActive=@True AND ProductID IS NOT NULL",
                                    param("@RateNameID", SqlDbType.Int, rateID), param("@Month", SqlDbType.Int, DateTime.Now.Month), param("@Year", SqlDbType.Int, DateTime.Now.Year), param("@True", SqlDbType.Bit, true));
            // With the box checked, only products with a positive available balance somewhere are
            // kept. Otherwise inStock stays null and nothing is filtered out by stock.
            HashSet<int> inStock = pricelistCbx.Checked
                ? new HashSet<int>(SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT DISTINCT ProductID FROM SdlGoodsOnHand WHERE BalanceAvail > 0")).Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetId(r[0])))
                : null;
            startSheet(false, "Product", "Description", "Category", "Price (Incl.)");
            foreach (DataRow r in rates.Rows.Cast<DataRow>().OrderBy(r => SdlCache.GetProductName(SdlDB.SQLGetId(r[0]))))
            {
                BrameviaProduct p = SdlCache.GetProduct(SdlDB.SQLGetId(r[0]));
                if (p == null || !p.IsActive || (inStock != null && !inStock.Contains(p.ProductID))) continue;
                // Unit holds one comma-separated price per day of the month, and today's price is
                // entry Day - 1, so the 3rd uses the third entry.
                string[] days = SdlDB.SQLGetString(r[1]).Split(',');
                decimal price;
                // When the list is too short or the entry does not parse, the price is 0.
                decimal.TryParse(days.Length >= DateTime.Now.Day ? days[DateTime.Now.Day - 1] : "", out price);
                addRow(p.Name, p.Description, SdlCache.GetProductTypesName(p.ProductTypeID), price);
            }
        }

        /// <summary>The income of the POS tables opened between the dates, by kind of table, with the covers served.</summary>
        private void incomeByTypeReport()
        {
            // These parameters are built here because printIncomeByTypeData runs the SQL itself
            // instead of going through query.
            List<DBParam> ps = new List<DBParam> { param("@From", SqlDbType.DateTime, fromDate), param("@To", SqlDbType.DateTime, toDate) };
            // The subqueries total each tab's uncancelled product and levy amounts with and
            // without tax, its expense lines and its payment lines. The waiter's name is first and
            // last name joined, with a missing part taken as empty.
            string sql = "SELECT P.Name, P.DateCreated, P.Covers, (SELECT TOP 1 ISNULL(U.Firstname,'') + ' ' + ISNULL(U.Lastname,'') FROM SdUsers U WHERE U.UserID=P.UserID), "
                       + "(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.PosTabID=P.PosTabID AND T.Cancel_TransactionID IS NULL AND (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL)), "
                       + "(SELECT SUM(T.Amount - ISNULL(T.Tax,0)) FROM SdTransactions T WHERE T.PosTabID=P.PosTabID AND T.Cancel_TransactionID IS NULL AND (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL)), "
                       + "(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.PosTabID=P.PosTabID AND T.Cancel_TransactionID IS NULL AND T.ExpenseTypeID IS NOT NULL), "
                       + "(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.PosTabID=P.PosTabID AND T.Cancel_TransactionID IS NULL AND T.PaymentTypeID IS NOT NULL) "
                       + "FROM SdPosTabs P WHERE P.TableTypeID=@TableTypeID AND P.DateCreated >= @From AND P.DateCreated < @To ORDER BY P.DateCreated";
            startSheet(true, "Table", "Waiter", "Date", "Covers", "Sales (Incl.)", "Tax", "Expenses", "Payments");
            // Moves mRow back onto the title row before the per-type sections are written.
            mRow--;
            IncomeByTypeTotals totals = new IncomeByTypeTotals();
            // Each table type is passed once, in enum order, and each call adds to the shared
            // totals through ref.
            foreach (PosTableType type in Enum.GetValues(typeof(PosTableType)))
                printIncomeByTypeData(ps, sql, type, ref totals);
            // Leaves a gap after the last section before the grand totals.
            mRow += 2;
            excelView.setRowFontBold(mRow);
            // The grand totals are values accumulated while writing, not formulas.
            addRow("Grand Totals", "", "", totals.Covers, totals.SalesIncl, totals.SalesExcl, totals.Expenses, totals.Payments);
        }
    }
}
