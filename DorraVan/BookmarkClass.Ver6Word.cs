/*
 * Fills named bookmarks of an open Word document with invoice data by driving the application's
 * one shared selection. Each case selects its bookmark, writes a cell with InsertAfter, steps to
 * the next cell with MoveRight by cell, and adds a table row below for each further entry. The
 * charges table picks its columns from the template file name in pDocName, while the two VAT-split
 * tables, TotalsForZim and TRans2 always use fixed columns and cell counts. Because text is placed
 * by counting cells, each template's table shape must match the number of moves made here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Microsoft.Office.Interop.Word;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Fills every bookmark in the active document of pWordApp and returns the same application
        /// object after adding links. The running sums are shared across bookmarks and are never
        /// reset between them, so the order of bookmarks in the template decides what the summary
        /// sections see. A bookmark that appears twice adds its transactions to the sums twice.
        /// </summary>
        public ApplicationClass LoadVer6WordBookMarks(ApplicationClass pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans, string pDocName, int pReportProductID, BrameviaReservation pRes, HTMLDocType pHTMLDocType, bool pIsCompany)
        {
            var line_num = 0;
            // Passed by reference to every Word move and insert call. It means one unit and one
            // row per call.
            object o_count = 1;
            // The include-footnotes flag of the page count, which sets it to false first.
            object o_includeFootnotes = 1;
            // The unit for MoveDown calls, one line at a time.
            object o_lineUnit = WdUnits.wdLine;
            // MoveRight and MoveLeft step one table cell at a time. At the last cell of a row,
            // Word wraps to the next row, which the layout code relies on.
            object o_target = WdUnits.wdCell;
            object o_movement = WdMovementType.wdMove;
            // Holds the package detail text for the current row. Each row resets it before use, so
            // a value never carries over to the next row.
            var tgtRate = "";
            // Every bookmark section adds to these totals, and TranSummary reads them afterwards.
            // TranSummary therefore only shows correct figures when it comes after the transaction
            // bookmarks in the document.
            decimal sum_Income = 0;
            decimal sum_TaxCost = 0;
            decimal sum_Levies = 0;
            decimal sum_Expenses = 0;
            decimal sum_Payments = 0;
            // The sum of amounts without tax. The Sales Excl row prints it.
            decimal amountExclTax = 0;
            // The sum of tax. The default tax row prints it.
            decimal taxTotal = 0;
            // Holds the rounded column total for the VAT-split tables. Each of those bookmarks
            // resets it to zero.
            decimal columnAmount = 0;
            // Becomes true once a row has been written. After that, the next row is inserted below
            // instead of writing into the current one. Only the VAT-split bookmarks reset it, so a
            // later "Transactions" bookmark would start by adding a row.
            var isRows = false;
            var isRowsLvl = false;
            // Set only by the two VAT-split tables when a payment or expense row was written; it
            // decides whether five extra cell moves are needed before the column total.
            var isRowsByGuests = false;
            // Declared outside the bookmark loop, so when a second Messages bookmark follows one
            // that wrote text, its first block also gets the two-mark gap.
            var isMsg = false;

            // Conference packages are summarised only in the Kconf app, and only when the
            // summarise setting is negative.
            var IssummariseConfPackages = mActiveVenue.ConfInvoiceSetup != null &&
                                          mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0 &&
                                          SdlDB.CurrentApp == AppTypes.Kconf;
            // This is true when the venue does not summarise packages and the app is not Kconf. In
            // that case, rows use the description from the month rate instead of the rate name's
            // package details.
            var IssummarisePackages = mActiveVenue.InvoiceSummarisePackages == false && !(SdlDB.CurrentApp == AppTypes.Kconf);

            // Bookmarks are visited in the order of the document's collection. Each case selects
            // its bookmark and then moves the selection from cell to cell.
            foreach (Bookmark item in ((Microsoft.Office.Interop.Word._Document) pWordApp.ActiveDocument).Bookmarks)
            {
                // C# compares the names exactly, case included; a bookmark with any other name is
                // passed over and keeps its template text.
                switch (item.Name)
                {
                    // Main charges table. The first pass writes product and levy rows. The second
                    // pass adds payment and expense rows beneath them.
                    case "Transactions":

                        isRowsLvl = false;

                        // Selecting the bookmark puts the cursor where the writing starts; the
                        // cell moves and row inserts below assume the bookmark lies inside the
                        // table whose columns they fill.
                        item.Select();
                        // A null list leaves the table empty and all sums at zero.
                        if (pTrans != null)
                        {
                            // Holds the month rates of a single package. It is reloaded only when
                            // the package changes, so rows of the same package reuse one database
                            // load.
                            var rates = new BrameviaMonthRates();
                            // The payment-or-expense test comes first, so an entry that also
                            // carries a product ID is summed only as a payment or expense.
                            foreach (var T in pTrans)
                            {

                                // Payments and expenses both count towards sum_Income.
                                // sum_Payments adds only the payments. Levy-only rows add nothing
                                // to the sums in this section.
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    // Worked example: a payment of 200.00 with no tax adds 200.00
                                    // to both sum_Income and sum_Payments. An expense of 57.50
                                    // with 7.50 tax adds 57.50 to sum_Income, 7.50 to sum_TaxCost
                                    // and 50.00 to sum_Expenses.
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    if (T.mPaymentTypeID > 0)
                                        sum_Payments = sum_Payments + T.mAmount;
                                    if (T.mExpenseTypeID > 0)
                                        sum_Expenses = sum_Expenses + (T.mAmount - T.mTax);
                                }
                                else if (T.mProductID > 0)
                                {
                                    // In this section only product entries add their levies, and
                                    // those go to sum_Levies without entering sum_Income.
                                    sum_Levies = sum_Levies + T.mLevies;
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    // This adds the amount without tax. For example, amount 115.00
                                    // with tax 15.00 adds 100.00 here and 15.00 to amountAmount.
                                    amountExclTax = amountExclTax + (T.mAmount - T.mTax);
                                    // taxTotal takes only product tax, while sum_TaxCost above
                                    // also takes the tax of payments and expenses.
                                    taxTotal = taxTotal + T.mTax;
                                }

                                // Template4 shows product rows only. Levy rows are still skipped
                                // even though the sums above have already counted them.
                                if (pDocName == "Template4.doc" && T.mProductID <= 0) continue;
                                // Rows with neither a product nor a levy are payments or expenses.
                                // The second pass writes those.
                                if (T.mProductID <= 0 && T.mLevyID <= 0) continue;

                                if (isRows)
                                {
                                    // Alignment is set before the row is inserted so that the new
                                    // row takes on top alignment.
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertRowsBelow(ref o_count);
                                    // After inserting a row, this moves the selection into the
                                    // first cell of the new row.
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                }

                                // Each cell gets top alignment just before its text is written, so
                                // a wrapped description and the one-line figures in the same row
                                // line up at the top.
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // InsertAfter extends the selection over the text it adds, and the
                                // MoveRight that follows leaves the cell, so each column is
                                // written as one insert followed by one cell move.
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                // The non-short-circuit `|` evaluates all three flags, but none of
                                // them has side effects, so the result is the same as with `||`.
                                if (T.mPackageID < 0 | IssummarisePackages | IssummariseConfPackages)
                                {
                                    // Package IDs of zero or below get no rate lookup and print
                                    // only the plain description.
                                    if (T.mPackageID > 0)
                                    {
                                        // The product type decides below whether the month rate is
                                        // matched by product or by product type.
                                        var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                        // mRateVals[0] is treated as the package key of the cached
                                        // rates. This assumes that any loaded rate list is
                                        // non-empty.
                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                        {
                                            // The month and year of the entry's effective date
                                            // choose which month rates are loaded, and the loaded
                                            // list replaces rates for the rows that follow.
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                        }
                                        tgtRate = "";
                                        // Only package IDs above 1 get a rate description. Package
                                        // 1 prints its description alone.
                                        if (T.mPackageID > 1)
                                        {
                                            // Levy entries never get rate text, and
                                            // mayShowPackageDetails decides from the document type
                                            // whether any entry does.
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                // Non-accommodation items are matched by product,
                                                // and accommodation items by product type.
                                                // FirstOrDefault returns null when there is no
                                                // match, which leaves the rate text empty.
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                    tgtRate =
                                                        rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)
                                                            ?.mInvoiceDescription;
                                                else
                                                    tgtRate =
                                                        rates.mRateVals.FirstOrDefault(
                                                            p => p.mProductTypeID == transProductTypeID)?.mInvoiceDescription;
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(tgtRate))
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment =
                                                WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // 0 and -1 are Word's off and on values for Font.Bold.
                                            pWordApp.Selection.Font.Bold = 0;
                                            // The description is plain, and the rate text after
                                            // the line break is bold.
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment =
                                                WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    // Entries that are not summarised look up package details in
                                    // SdlCache.RateNames by mRateNameID instead of loading month
                                    // rates.
                                    tgtRate = "";
                                    // This is assigned on each row, but the method never reads it.
                                    isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        // A null RateNames list leaves tgtRate empty, so only the
                                        // description is written.
                                        if (SdlCache.RateNames != null)
                                        {
                                            // The first package rate with non-empty details wins.
                                            // Later matches are ignored.
                                            foreach (var rate in SdlCache.RateNames)
                                            {
                                                // All three conditions must hold: the same rate
                                                // name, a package rate, and non-empty details.
                                                if (rate.RateNameID == T.mRateNameID)
                                                {
                                                    if (rate.IsPackage)
                                                    {
                                                        if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                        {
                                                            tgtRate = rate.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // tgtRate cannot be null here, because it starts as an empty
                                    // string and only takes non-empty PackageDetails.
                                    if (tgtRate.Length > 0)
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        // In this branch the description itself is bold. This is
                                        // the opposite of the month-rate branch above.
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        // This moves down one line so that the details go under
                                        // the description inside the same cell.
                                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(tgtRate);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // The column layout depends on the template file name. These three
                                // templates have their own column orders, and any other name uses
                                // the default layout below.
                                if (pDocName == "Template4.doc" || pDocName == "Template5.doc" || pDocName == "Template6.doc")
                                {
                                    switch (pDocName)
                                    {
                                        case "Template4.doc":
                                            // Template4 columns are: amount without tax, levies,
                                            // tax, and total with levies. For example, 100.00,
                                            // 5.00, 15.00 and 120.00 for amount 115.00.
                                            pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // The levies cell shows the entry's own levies, which
                                            // product entries have already added to sum_Levies
                                            // above.
                                            pWordApp.Selection.InsertAfter(T.mLevies.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter((T.mAmount + T.mLevies).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            break;
                                        case "Template5.doc":
                                            // An empty format string gives the default numeric
                                            // format.
                                            pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // This is the unit price without tax. For example,
                                            // amount 230.00, tax 30.00 and quantity 2 give 100.00.
                                            // A zero quantity prints the amount without tax.
                                            pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // The last column is the amount with tax, so amount
                                            // 230.00 with tax 30.00 and quantity 2 shows the
                                            // quantity, then 100.00 and 230.00, each figure after
                                            // the venue's currency symbol.
                                            pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            break;
                                        // Template6 writes the same three columns as Template5;
                                        // the two differ only in the page-break rule under
                                        // Messages.
                                        case "Template6.doc":
                                            pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            break;
                                    }
                                }
                                else
                                {
                                    // Both the default and the Template3 layouts start with
                                    // quantity. The default then writes unit price, tax and
                                    // amount, while Template3 writes unit price without tax, line
                                    // total without tax, tax and amount.
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    if (pDocName == "Template3.doc")
                                    {
                                        // Template3 adds a unit price without tax and a line total
                                        // without tax before the tax column.
                                        pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    }
                                    else
                                    {
                                        // The default layout takes the stored unit price as it is,
                                        // instead of deriving it from the amount.
                                        pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    }
                                    // For amount 115.00, tax 15.00 and quantity 1, Template3
                                    // prints the quantity, then 100.00, 100.00, 15.00 and 115.00.
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                }

                                // Set after the first written row, so every later row is inserted
                                // below the previous one.
                                isRows = true;
                            }
                            if (isRows)
                            {
                                // This adds a blank row between the charges and the payments and
                                // expenses that follow.
                                pWordApp.Selection.InsertRowsBelow(ref o_count);
                            }
                            // Second pass. Payments and expenses are written after all charges,
                            // whatever their position in pTrans.
                            foreach (var T in pTrans)
                            {
                                // The same payment-or-expense test as in the summing step picks
                                // the entries for this pass, so each such entry is written once,
                                // in pTrans order.
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.Cells.VerticalAlignment = 
                                        WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    // isRows is still true from any charge row or from an earlier
                                    // payment, so every payment after the first written row gets a
                                    // new row. If nothing has been written yet, the first payment
                                    // fills the bookmark's own row.
                                    if (isRows)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);

                                    }

                                    // Payments show the bank date, and expenses show the effective
                                    // date.
                                    if (T.mPaymentTypeID > 0)
                                        pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                    else
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);

                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    // Descriptions follow the same rules as charge rows:
                                    // summarised entries with a package ID above zero use the
                                    // month rates, and the others use the rate name's package
                                    // details.
                                    if (T.mPackageID < 0 | IssummarisePackages | IssummariseConfPackages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                            // The rates object is shared with the first pass, so a
                                            // payment of the package loaded last reuses that list
                                            // without another load.
                                            if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                            {
                                                SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            }
                                            tgtRate = "";
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                    tgtRate =
                                                        rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.
                                                            mInvoiceDescription;
                                                else
                                                    tgtRate =
                                                        rates.mRateVals.FirstOrDefault(
                                                            p => p.mProductTypeID == transProductTypeID)?.mInvoiceDescription;
                                            }
                                            pWordApp.Selection.Cells.VerticalAlignment =
                                                WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            if (!string.IsNullOrEmpty(tgtRate))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(tgtRate);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        tgtRate = "";
                                        isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.RateNames != null)
                                            {
                                                foreach (var rate in SdlCache.RateNames)
                                                {
                                                    if (rate.RateNameID == T.mRateNameID)
                                                    {
                                                        if (rate.IsPackage)
                                                        {
                                                            if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                            {
                                                                tgtRate = rate.PackageDetails;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (tgtRate.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment =
                                                WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment =
                                        WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    if (pDocName == "Template4.doc" || pDocName == "Template5.doc" ||
                                        pDocName == "Template6.doc")
                                    {
                                        switch (pDocName)
                                        {
                                            case "Template4.doc":
                                                // For a payment of 200.00 with no tax, Template4
                                                // prints 200.00, a blank cell, 0.00 and 200.00.
                                                pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                // Template4 payment rows skip the levies column,
                                                // leaving it empty.
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                // The total here is the amount alone, whereas charge
                                                // rows add their levies to it.
                                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                break;
                                            case "Template5.doc":
                                                // For a payment of 200.00 with no tax and quantity
                                                // 1, Template5 prints the quantity, then 200.00 and
                                                // 200.00.
                                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                break;
                                            case "Template6.doc":
                                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        if (pDocName == "Template3.doc")
                                        {
                                            pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter((T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        }
                                        pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    }
                                    isRows = true;
                                }
                            }
                        }
                        break;
                    // Message blocks are separated by two paragraph marks. isMsg marks that a
                    // block has already been written, so the first block has no leading gap.
                    case "Messages":

                        // Each InsertAfter below appends after the text inserted before it, so
                        // blocks appear in the order they are written: message, banking details,
                        // then cancellation policy.
                        item.Select();

                        // One message text is picked by document type. Types without a case here
                        // write no message, but the banking and cancellation blocks below may
                        // still be added.
                        switch (pHTMLDocType)
                        {
                            case HTMLDocType.ProForma:
                            case HTMLDocType.Tax:
                                // A null message writes nothing. An empty message still counts as
                                // written and causes a gap before the next block.
                                if (mActiveVenue.InvoiceMessage != null)
                                {
                                    if (isMsg)
                                    {
                                        // Character 13 is a carriage return, which Word takes as a
                                        // paragraph mark.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.InvoiceMessage);
                                }
                                break;
                            // RateCard and Quote documents both use ProFormaMessage.
                            case HTMLDocType.RateCard:
                            case HTMLDocType.Quote:
                                if (mActiveVenue.ProFormaMessage != null)
                                {
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.ProFormaMessage);
                                }
                                break;
                            case HTMLDocType.Deposit:
                                // For deposit documents, pRes must not be null when DepositMessage
                                // is set, because its amount and date are read below.
                                if (mActiveVenue.DepositMessage != null)
                                {
                                    // Placeholders in the deposit message are replaced with the
                                    // booking's deposit amount and date. The date is written as
                                    // weekday, day, month name and year.
                                    var depositAmount = pRes.DepositAmount;
                                    var depositDate = pRes.DepositDate;
                                    var target = mActiveVenue.DepositMessage;
                                    // Every "#amount#" is replaced, matching case, by the amount
                                    // written with the currency symbol, a space and two decimals,
                                    // with no thousands separator; for example, 1500 with a symbol
                                    // of "$" gives "$ 1500.00".
                                    target = target.Replace("#amount#", depositAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00"));
                                    // The weekday and month names come from the current culture.
                                    target = target.Replace("#date#", depositDate.ToString("dddd dd MMMM yyyy"));
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    // A message without the placeholders is written unchanged,
                                    // since Replace then finds nothing to swap.
                                    pWordApp.Selection.InsertAfter(target);
                                }
                                break;
                            case HTMLDocType.WaitList:
                                if (mActiveVenue.WaitlistMessage != null)
                                {
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.WaitlistMessage);
                                }
                                break;
                            // Quotation is a separate type from Quote and has its own
                            // QuotationMessage.
                            case HTMLDocType.Quotation:
                                if (mActiveVenue.QuotationMessage != null)
                                {
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter(mActiveVenue.QuotationMessage);
                                }
                                break;
                        }


                        // The banking block is added only when the document type allows it. The
                        // gap before it is written even when every bank field is empty.
                        if (mayShowBankingDetails(pHTMLDocType))
                        {
                            // The banking block sets isMsg even when it adds no text, so a
                            // cancellation policy written after it always starts with a gap.
                            if (isMsg)
                            {
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                            isMsg = true;

                            // Each non-empty field adds a line made of its label, " :", a tab and
                            // the value; with only BankName and BankAccountNumber set, the block
                            // has three lines.
                            var tgt = "Banking Details";
                            if (!string.IsNullOrEmpty(mActiveVenue.BankAccountHolder))
                                tgt = tgt + "\nAccount Holder :\t" + mActiveVenue.BankAccountHolder;
                            if (!string.IsNullOrEmpty(mActiveVenue.BankName))
                                tgt = tgt + "\nBank Name :\t" + mActiveVenue.BankName;
                            if (!string.IsNullOrEmpty(mActiveVenue.BankBranchName))
                                tgt = tgt + "\nBranch :\t" + mActiveVenue.BankBranchName;
                            if (!string.IsNullOrEmpty(mActiveVenue.BankBranchCode))
                                tgt = tgt + "\nBranch Code :\t" + mActiveVenue.BankBranchCode;
                            if (!string.IsNullOrEmpty(mActiveVenue.BankAccountNumber))
                                tgt = tgt + "\nAccount Number :\t" + mActiveVenue.BankAccountNumber;
                            if (!string.IsNullOrEmpty(mActiveVenue.BankSwiftCode))
                                tgt = tgt + "\nSwift Code :\t" + mActiveVenue.BankSwiftCode;

                            // If every bank field is empty, only an empty string is inserted, so
                            // the heading alone is never printed.
                            if (tgt != null && tgt != "Banking Details")
                                pWordApp.Selection.InsertAfter(tgt);
                            else
                                pWordApp.Selection.InsertAfter("");
                        }

                        if (mayShowCancellationPolicy(pHTMLDocType))
                        {
                            // The conference app uses its own cancellation policy text.
                            if (SdlDB.CurrentApp == AppTypes.Kconf)
                            {
                                // A null policy writes nothing and leaves isMsg as it was;
                                // otherwise the heading and the policy go in as one block.
                                if (mActiveVenue.CancellationPolicyConference != null)
                                {
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter("Cancellation Policy\n" +
                                                                      mActiveVenue.CancellationPolicyConference);
                                }
                                
                            }
                            else
                            {
                                if (mActiveVenue.CancellationPolicy != null)
                                {
                                    if (isMsg)
                                    {
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                    isMsg = true;
                                    pWordApp.Selection.InsertAfter("Cancellation Policy\n" +
                                                                      mActiveVenue.CancellationPolicy);
                                }
                            }
                            
                        }

                        // Counts pages after the messages have been inserted.
                        var doc = pWordApp.ActiveDocument;
                        var pWrdStatistc = WdStatistic.wdStatisticPages;
                        o_includeFootnotes = false;
                        // When the document is short, a page break is typed at the Messages
                        // bookmark for Template6 only. This pushes the messages onto a new page.
                        int? pgcount = doc.ComputeStatistics(pWrdStatistc, ref o_includeFootnotes);
                        // ComputeStatistics returns a plain page count, so this holds for one- and
                        // two-page documents.
                        if (pgcount <= 2)
                        {
                            if(pDocName == "Template6.doc")
                            {
                                item.Select();
                                // Setting End to Start collapses the selection to the bookmark's
                                // start, so the typed break goes in front of the messages instead
                                // of over the selected text.
                                pWordApp.Selection.End = pWordApp.Selection.Start;
                                pWordApp.Selection.TypeText("\f");
                            }
                        }

                        break;
                    // Table of rows that carry tax. Rows with zero tax go to the
                    // "TransactionsExclVate" table.
                    case "TransactionsInclVat":

                        isRowsLvl = false;

                        item.Select();
                        if (pTrans != null)
                        {
                            // Each VAT table builds its own rates object, so month rates loaded by
                            // an earlier bookmark are loaded again here.
                            var rates = new BrameviaMonthRates();
                            // Each VAT table starts its own row state and column total. The
                            // running sums carry on from earlier bookmarks.
                            isRowsByGuests = false;
                            isRows = false;
                            columnAmount = 0;
                            foreach (var T in pTrans)
                            {
                                // Only rows with non-zero tax belong here. Negative tax is
                                // included.
                                if (T.mTax == 0) continue;
                                
                                // Zero-tax entries never get this far, so every amount added below
                                // carries tax.
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    // Each amount is rounded to cents before it is added, so the
                                    // column total matches the printed figures. For example,
                                    // 10.005 becomes 10.01.
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    if (T.mPaymentTypeID > 0)
                                        sum_Payments = sum_Payments + T.mAmount;
                                    if (T.mExpenseTypeID > 0)
                                        sum_Expenses = sum_Expenses + (T.mAmount - T.mTax);
                                }
                                else if (T.mProductID > 0)
                                {
                                    sum_Levies = sum_Levies + T.mLevies;
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    amountExclTax = amountExclTax + (T.mAmount - T.mTax);
                                    taxTotal = taxTotal + T.mTax;
                                }
                                else if (T.mLevyID > 0)
                                {
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    sum_Levies = sum_Levies + T.mLevies;
                                }

                                // Payments and expenses are written by the second loop, after they
                                // have been counted above.
                                if (T.mProductID <= 0 && T.mLevyID <= 0) continue;

                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                // Conference package summarising is not applied in the VAT-split
                                // tables.
                                if (T.mPackageID < 0 | IssummarisePackages)
                                {
                                    if (T.mPackageID > 0)
                                    {
                                        var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                        {
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                        }
                                        tgtRate = "";
                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                tgtRate =
                                                    rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.
                                                        mInvoiceDescription;
                                            else
                                                tgtRate =
                                                    rates.mRateVals.FirstOrDefault(
                                                        p => p.mProductTypeID == transProductTypeID)?.mInvoiceDescription;
                                        }

                                        if (!string.IsNullOrEmpty(tgtRate))
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    tgtRate = "";
                                    isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        if (SdlCache.RateNames != null)
                                        {
                                            foreach (var rate in SdlCache.RateNames)
                                            {
                                                if (rate.RateNameID == T.mRateNameID)
                                                {
                                                    if (rate.IsPackage)
                                                    {
                                                        if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                        {
                                                            tgtRate = rate.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }



                                    if (tgtRate.Length > 0)
                                    {
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                        pWordApp.Selection.InsertAfter(tgtRate);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                // The VAT tables ignore pDocName: after the date and description
                                // they always write quantity, unit price without tax, tax and
                                // amount.
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // For amount 57.50, tax 7.50 and quantity 5 this prints 10.00;
                                // with a zero quantity it prints 50.00.
                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                // A row is always added after each charge, so the next charge or
                                // payment starts in a fresh row. When at least one charge was
                                // written, payment rows then insert one more row below that.
                                pWordApp.Selection.InsertRowsBelow(ref o_count);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                isRows = true;
                            }

                            // This second loop writes only payments and expenses, but every taxed
                            // entry sets isRows, so a payment gets a new row even when the entry
                            // before it wrote nothing.
                            foreach (var T in pTrans)
                            {
                                // The same tax filter as in the first loop, so both loops see the
                                // same set of entries.
                                if (T.mTax == 0) continue;
                                pWordApp.Selection.Cells.VerticalAlignment = 
                                    WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    if (isRows)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    }


                                    if (T.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    }

                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    if (T.mPackageID < 0 | IssummarisePackages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                            if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                            {
                                                SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            }
                                            var target = "";
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                    target =
                                                        rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)
                                                            ?.mInvoiceDescription;
                                                else
                                                    target =
                                                        rates.mRateVals.FirstOrDefault(
                                                            p => p.mProductTypeID == transProductTypeID)
                                                            ?.mInvoiceDescription;
                                            }
                                            if (!string.IsNullOrEmpty(target))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(target);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        tgtRate = "";
                                        isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.RateNames != null)
                                            {
                                                foreach (var rate in SdlCache.RateNames)
                                                {
                                                    if (rate.RateNameID == T.mRateNameID)
                                                    {
                                                        if (rate.IsPackage)
                                                        {
                                                            if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                            {
                                                                tgtRate = rate.PackageDetails;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (tgtRate.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment =
                                        WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment =
                                        WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // Records that a payment or expense row was written. The
                                    // cursor then sits in the last cell of that row, not at the
                                    // start of an empty row.
                                    isRowsByGuests = true;
                                }
                                // isRows is set for every taxed row. Once it is set, each later
                                // payment starts with a new row.
                                isRows = true;
                            }

                            // When no payment row was written, the cursor is at the start of the
                            // empty row left by the charges. The extra moves step across that row
                            // to reach the same target cell.
                            if (!isRowsByGuests)
                            {
                                // Five moves cross the six columns of the empty row, from its
                                // first cell to its last.
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            }
                            // These moves reach the total cell by counting cells. The count
                            // depends on the template's column layout.
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            // The total sums every taxed row in this section, including payments
                            // and expenses.
                            pWordApp.Selection.InsertAfter(columnAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                        }

                        break;
                    // The bookmark name ends in "Vate", and it has to match the template exactly.
                    // This table lists rows with zero tax.
                    case "TransactionsExclVate":

                        isRowsLvl = false;

                        item.Select();
                        if (pTrans != null)
                        {
                            var rates = new BrameviaMonthRates();
                            isRowsByGuests = false;
                            isRows = false;
                            columnAmount = 0;
                            foreach (var T in pTrans)
                            {
                                // This is the exact opposite of the InclVat table's test, so when
                                // both bookmarks are present each entry falls in exactly one of
                                // them.
                                if (T.mTax != 0) continue;
                                
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    // Tax is zero in this table, so sum_TaxCost and taxTotal gain
                                    // nothing here and amountExclTax gains the whole amount.
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    if (T.mPaymentTypeID > 0)
                                        sum_Payments = sum_Payments + T.mAmount;
                                    if (T.mExpenseTypeID > 0)
                                        sum_Expenses = sum_Expenses + (T.mAmount - T.mTax);
                                }
                                else if (T.mProductID > 0)
                                {
                                    sum_Levies = sum_Levies + T.mLevies;
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    amountExclTax = amountExclTax + (T.mAmount - T.mTax);
                                    taxTotal = taxTotal + T.mTax;
                                }
                                else if (T.mLevyID > 0)
                                {
                                    sum_TaxCost = sum_TaxCost + T.mTax;
                                    sum_Income = sum_Income + T.mAmount;
                                    columnAmount += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                    sum_Levies = sum_Levies + T.mLevies;
                                }

                                if (T.mProductID <= 0 && T.mLevyID <= 0) continue;

                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                if (T.mPackageID < 0 | IssummarisePackages)
                                {
                                    if (T.mPackageID > 0)
                                    {
                                        var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                        {
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                        }
                                        tgtRate = "";
                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                tgtRate =
                                                    rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.
                                                        mInvoiceDescription;
                                            else
                                                tgtRate =
                                                    rates.mRateVals.FirstOrDefault(
                                                        p => p.mProductTypeID == transProductTypeID)?.mInvoiceDescription;
                                        }
                                        if (!string.IsNullOrEmpty(tgtRate))
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    tgtRate = "";
                                    isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        if (SdlCache.RateNames != null)
                                        {
                                            foreach (var rate in SdlCache.RateNames)
                                            {
                                                if (rate.RateNameID == T.mRateNameID)
                                                {
                                                    if (rate.IsPackage)
                                                    {
                                                        if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                        {
                                                            tgtRate = rate.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (tgtRate.Length > 0)
                                    {
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                        pWordApp.Selection.InsertAfter(tgtRate);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.InsertRowsBelow(ref o_count);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                isRows = true;
                            }

                            foreach (var T in pTrans)
                            {
                                if (T.mTax != 0) continue;
                                pWordApp.Selection.Cells.VerticalAlignment = 
                                    WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    if (isRows)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                                        pWordApp.Selection.Cells.VerticalAlignment =
                                            WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    }


                                    if (T.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    }

                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    if (T.mPackageID < 0 | IssummarisePackages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                            if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                            {
                                                SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            }
                                            var target = "";
                                            if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                    target =
                                                        rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)
                                                            ?.mInvoiceDescription;
                                                else
                                                    target =
                                                        rates.mRateVals.FirstOrDefault(
                                                            p => p.mProductTypeID == transProductTypeID)
                                                            ?.mInvoiceDescription;
                                            }
                                            if (!string.IsNullOrEmpty(target))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(target);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        tgtRate = "";
                                        isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.RateNames != null)
                                            {
                                                foreach (var rate in SdlCache.RateNames)
                                                {
                                                    if (rate.RateNameID == T.mRateNameID)
                                                    {
                                                        if (rate.IsPackage)
                                                        {
                                                            if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                            {
                                                                tgtRate = rate.PackageDetails;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (tgtRate.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                            pWordApp.Selection.InsertAfter(tgtRate);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment =
                                        WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? (T.mAmount - T.mTax) / T.mQuantity : T.mAmount - T.mTax).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    isRowsByGuests = true;
                                }
                                isRows = true;
                            }

                            if (!isRowsByGuests)
                            {
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            }
                            // This table steps three cells instead of six to reach its total cell,
                            // because its layout differs from the taxed table.
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);

                            // The total covers only zero-tax entries, each amount rounded to cents
                            // before it is added.
                            pWordApp.Selection.InsertAfter(columnAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                        }

                        break;

                    // Totals block with fixed positions: VAT, subtotal, taxable, tax free, balance
                    // without levies, levies, and balance. Each value is three cells after the
                    // previous one.
                    case "TotalsForZim":

                        item.Select();
                        // These totals are local to this case: they start at zero for each
                        // TotalsForZim bookmark and never touch the running sums.
                        decimal leviesTaxFree = 0;
                        decimal taxFree = 0;
                        decimal taxAble = 0;
                        decimal exclTaxTotal = 0;
                        decimal balance = 0;
                        decimal subTotal = 0;

                        // Leaves the block empty when there are no transactions.
                        if (pTrans == null) break;
                        foreach (var T in pTrans)
                        {
                            if (T.mLevyID > 0)
                            {
                                // Levy amounts are collected separately so that they can be taken
                                // out of the tax-free figure below.
                                leviesTaxFree += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                            }
                            // A row counts as tax free only when it has neither tax nor levy tax.
                            // Levy rows with no tax land here as well, and line 1189 removes them
                            // again.
                            if (T.mTax <= 0 && T.mLevyTaxes <= 0)
                            {
                                // Like every figure in this block, the amount is rounded to cents
                                // before it is added.
                                taxFree += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);

                            }
                            // Only positive tax makes an entry taxable; an entry with negative tax
                            // counts as tax free when its levy taxes are not positive.
                            if (T.mTax > 0)
                            {
                                // For example, an amount of 115.004 adds 115.00.
                                taxAble += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero);
                                // exclTaxTotal adds the amount minus the tax, each
                                // rounded to cents, which is the value without tax. For example,
                                // 115.00 and 15.00 add 100.00.
                                exclTaxTotal += Math.Round(T.mAmount, 2, MidpointRounding.AwayFromZero) - Math.Round(T.mTax, 2, MidpointRounding.AwayFromZero);
                            }
                        }
                        // For example, tax-free entries totalling 60.00 that include a 10.00 levy
                        // entry leave taxFree at 50.00.
                        taxFree = taxFree - leviesTaxFree;
                        // For example, taxable 115, tax free 50 and levies 10 give a balance of
                        // 175.
                        balance = taxAble + taxFree + leviesTaxFree;
                        // This is the taxable amount minus the value without tax, so subtotal
                        // equals the tax portion. For example, 115 − 100 = 15.
                        subTotal = taxAble - exclTaxTotal;

                        // Only these four document types fill the block. Other types leave the
                        // cells blank.
                        switch (pHTMLDocType)
                        {
                            case HTMLDocType.ProForma:
                            case HTMLDocType.Tax:

                                // The first value goes into the bookmark's own cell and each later
                                // one three cells on, so the seven values span 1 + 6 × 3 = 19
                                // cells.
                                pWordApp.Selection.InsertAfter(exclTaxTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(subTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(taxAble.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(taxFree.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);

                                // This is the balance without levies, or taxable plus tax free.
                                // For example, 175 − 10 = 165.
                                var newAmount = balance - leviesTaxFree;
                                pWordApp.Selection.InsertAfter(newAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(leviesTaxFree.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                break;

                            // RateCard and Quote fill the same seven cells with the same values as
                            // ProForma and Tax.
                            case HTMLDocType.RateCard:
                            case HTMLDocType.Quote:

                                pWordApp.Selection.InsertAfter(exclTaxTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(subTotal.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(taxAble.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(taxFree.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);

                                var newAmount1 = balance - leviesTaxFree;
                                pWordApp.Selection.InsertAfter(newAmount1.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(leviesTaxFree.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.InsertAfter(balance.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                break;
                        }
                        break;

                    // Reads sums collected by earlier bookmarks. If this bookmark comes first in
                    // the document, every figure is zero.
                    case "TranSummary":
                        item.Select();
                        // Header row: without tax, levies, tax, and total with levies.
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Income - sum_TaxCost));
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // With income 345.00, tax 45.00 and levies 10.00, the four cells read
                        // 300.00, 10.00, 45.00 and 355.00. Payments are part of sum_Income, so
                        // they count in these figures too.
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Levies));
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter(getAmountString(sum_TaxCost));
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Income + sum_Levies));

                        // Moves to the next row and back to its label cell. The label and the
                        // value sit in adjacent cells.
                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter("Sales Excl");
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // amountExclTax holds only product entries from the transaction and VAT
                        // bookmarks, so payments and levy-only entries are not part of Sales Excl.
                        pWordApp.Selection.InsertAfter(getAmountString(amountExclTax));

                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter("Expenses Excl");
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // sum_Expenses holds the expenses without tax.
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Expenses));

                        // A null list skips only the levy rows; the tax, subtotal, payments and
                        // balance rows are still written.
                        if (pTrans != null)
                        {
                            // Each levy ID is printed only once. The first transaction that holds
                            // it triggers a scan of all transactions to total it.
                            var lstLvl = new List<int>();
                            foreach (var T in pTrans)
                            {
                                // lvlID keeps the last new levy found in this entry and totalLvls
                                // its total; both start again for every entry and for each new
                                // levy.
                                var lvlID = -1;
                                decimal totalLvls = 0;
                                foreach (var lvlTr in T.mTransacts)
                                {
                                    if (lvlTr.LevyID > 0)
                                    {
                                        // Levy IDs that were already totalled are skipped. The
                                        // check does not guard against a null mTransacts.
                                        if (lstLvl.Contains(lvlTr.LevyID)) continue;
                                        lvlID = lvlTr.LevyID;
                                        totalLvls = 0;
                                        lstLvl.Add(lvlTr.LevyID);
                                        foreach (var otherTran in pTrans)
                                        {
                                            foreach (var otherLvlTr in otherTran.mTransacts)
                                            {
                                                // For example, a levy with ID 3 found with 5.00 in
                                                // one entry and 7.50 in another gives a single row
                                                // of 12.50.
                                                if (otherLvlTr.LevyID == lvlTr.LevyID)
                                                {
                                                    totalLvls = totalLvls + otherLvlTr.Amount;
                                                }
                                            }
                                        }

                                        // Each new levy gets its own row. Levies whose total
                                        // is zero or negative get no row.
                                        if (totalLvls > 0)
                                        {
                                            line_num++;
                                            pWordApp.Selection.InsertRowsBelow(ref o_count);
                                            // Returns to the first cell of the new row, then steps four
                                            // cells right to reach the label column.
                                            pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.InsertAfter(SdlCache.GetLevyName(lvlID));
                                            pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                            pWordApp.Selection.InsertAfter(getAmountString(totalLvls));
                                        }
                                    }

                                }

                            }
                        }

                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // taxTotal holds only product tax, so the tax of payments, expenses and
                        // levy-only entries is left out of this row.
                        pWordApp.Selection.InsertAfter(getAmountString(taxTotal));


                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // For example, 300.00 without tax, 50.00 of expenses, 45.00 of tax and
                        // 10.00 of levies give a subtotal of 405.00.
                        pWordApp.Selection.InsertAfter("Sub - Total");
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // Subtotal is the amount without tax, plus expenses, plus tax, plus
                        // levies.
                        pWordApp.Selection.InsertAfter(getAmountString(amountExclTax + sum_Expenses + taxTotal + sum_Levies));


                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter("Payments");
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // sum_Payments holds the payments of every transaction bookmark read so
                        // far, including both VAT tables.
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Payments));


                        pWordApp.Selection.InsertRowsBelow(ref o_count);
                        pWordApp.Selection.MoveLeft(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        pWordApp.Selection.InsertAfter("Balance");
                        pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                        // Balance does not subtract payments, even though a Payments row is
                        // printed above it.
                        pWordApp.Selection.InsertAfter(getAmountString(sum_Income + sum_Levies));

                        break;
                    // Simple list of every transaction with no filtering. Payments and expenses
                    // are included, and none of the sums are updated.
                    case "TRans2":
                        item.Select();
                        isRowsLvl = false;
                        if (pTrans != null)
                        {
                            var rates = new BrameviaMonthRates();
                            foreach (var T in pTrans)
                            {
                                pWordApp.Selection.Cells.VerticalAlignment =
                                    WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                // Summarised rows go through the month-rate lookup. Otherwise,
                                // package details are taken from the rate name cache.
                                if (T.mPackageID < 0 | IssummarisePackages | IssummariseConfPackages)
                                {
                                    if (T.mPackageID > 0)
                                    {
                                        var transProductTypeID = SdlCache.GetProductTypeID(T.mProductID);

                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                        {
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                        }
                                        var target = "";
                                        if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                        {
                                            if (SdlCache.IsTypeNonAccommodation(transProductTypeID))
                                                target =
                                                    rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.
                                                        mInvoiceDescription;
                                            else
                                                target =
                                                    rates.mRateVals.FirstOrDefault(
                                                        p => p.mProductTypeID == transProductTypeID)?.mInvoiceDescription;
                                        }
                                        if (!string.IsNullOrEmpty(target))
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(target);
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    tgtRate = "";
                                    isRowsLvl = mActiveVenue.InvoiceSummarisePackagesByDay;

                                    if (mayShowPackageDetails(pHTMLDocType) && T.mLevyID <= 0)
                                    {
                                        if (SdlCache.RateNames != null)
                                        {
                                            foreach (var rate in SdlCache.RateNames)
                                            {
                                                if (rate.RateNameID == T.mRateNameID)
                                                {
                                                    if (rate.IsPackage)
                                                    {
                                                        if (!string.IsNullOrEmpty(rate.PackageDetails))
                                                        {
                                                            tgtRate = rate.PackageDetails;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (tgtRate.Length > 0)
                                    {
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.MoveDown(ref o_lineUnit, ref o_count, ref o_movement);
                                        pWordApp.Selection.InsertAfter(tgtRate);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // ToString() with no format gives the same text as the
                                // ToString("") used in the other tables.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // The tab before the value follows a tab stop set in the template
                                // cell.
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                // The unit price here includes tax, unlike the other tables. A
                                // zero quantity prints the amount.
                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                // A row is always added after each entry, so the table ends with
                                // an empty row.
                                pWordApp.Selection.InsertRowsBelow(ref o_count);
                                pWordApp.Selection.MoveRight(ref o_target, ref o_count, ref o_movement);
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                            }
                        }
                        break;
                }

            }
            // Links are added after every bookmark has been filled, using the balance worked out
            // from the transaction list.
            addHyperlinks(pWordApp, pRes, getBalance(pTrans), pIsCompany, true);
            // The same application object is returned, with its document changed in place through
            // the selection.
            return pWordApp;
        }
    }
}
