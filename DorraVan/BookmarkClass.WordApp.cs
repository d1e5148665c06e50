/*
 * Fills a Word document's bookmarks with invoice, transaction and guest-list content for the
 * active venue. LoadWordAppBookMarks walks each bookmark in the active document and picks a layout
 * by the bookmark's name. Some layouts type tab-separated lines at the bookmark, one paragraph per
 * record. Others step cell by cell through the Word table the bookmark sits in and add a row for
 * each record. Header bookmarks write column titles whose tab counts match their data bookmarks.
 * After every bookmark is handled, the reservation and a balance worked out from the transactions
 * go to addHyperlinks, and the same application object is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JalvaVel.LordaliaWCF;
using JalvaVel;
using Microsoft.Office.Interop.Word;
using sharpPDF;
using sharpPDF.Enumerators;
using Microsoft.Office.Interop.Excel;
using System.Data;
using System.Drawing;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Reads mActiveVenue and the active document of pWordApp, so the application must already
        /// have a document open. pTrans feeds every transaction layout and pReses feeds both guest
        /// lists. When either list is null, its data bookmarks are selected but stay empty. Header
        /// bookmarks are still written in that case, except TRan_Hd2, which checks pTrans first.
        /// Bookmarks whose names match no case are left untouched. pRes is used only in the final
        /// hyperlink call.
        /// </summary>
        public Microsoft.Office.Interop.Word.ApplicationClass LoadWordAppBookMarks(Microsoft.Office.Interop.Word.ApplicationClass pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans,List<BrameviaReservation> pReses,BrameviaReservation pRes)
        {
            // A line unit, used only by MoveDown in the package branch of the Transactions layout.
            // It drops the cursor one line inside the description cell after a description that
            // ends in a newline.
            object oUnits = WdUnits.wdLine;
            // Row count handed by reference to every InsertRowsBelow call, so each call adds
            // exactly one table row.
            object oCount = 1;
            // Stands in for Word's optional Extend argument. MoveRight and MoveDown therefore use
            // Word's default, which moves the cursor instead of widening the selection.
            object oMissing = System.Reflection.Missing.Value;
            object Unit;
            object Count;
            // Together with Count = 1, each MoveRight call advances the selection by one table
            // cell. The table layouts GR_List2, Extras and Transactions depend on this to fill
            // columns in order.
            Unit = WdUnits.wdCell;
            Count = 1;

            // Holds the folio text for the v2/v3/v5 transaction rows. It is rebuilt for each row
            // before it is cut to 30 characters.
            string tStr = string.Empty;
            // True only when the venue's InvoiceSummarisePackages flag is off and the running
            // application is not PABX. When true, every row in the Transactions layout takes the
            // month-rate description path at 585/695, whatever its package ID.
            bool SummarisePackages = (!mActiveVenue.InvoiceSummarisePackages && SdlDB.CurrentApp != SdlDB.SdlApplication.PABX) ;
            // True only under the PABX application, when the venue has a conference invoice setup
            // whose ConfPackagesSummariseBy is negative. Because SummarisePackages requires a
            // non-PABX application, at most one of these two flags can be true at a time.
            bool Conf2Packages = (mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0 && SdlDB.CurrentApp == SdlDB.SdlApplication.PABX);
            // Each bookmark is handled on its own, in the order the Bookmarks collection yields
            // them. A template can therefore hold any mix of these bookmarks, and each one is
            // filled independently.
            foreach (Bookmark bkMarks in pWordApp.ActiveDocument.Bookmarks)
            {
                // The match is exact and case-sensitive. A bookmark named "tr_hd", for example,
                // reaches no case and is skipped.
                switch (bkMarks.Name)
                {
                        // Transactions
                    case "TR_Hd":

                        // Select moves Word's selection onto the bookmark. InsertAfter then widens
                        // the selection to cover each inserted piece, so consecutive calls append
                        // left to right. Character 9 is a tab. The two tabs after "Date" line this
                        // header up with the two tabs after the date in TR_001 rows.
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The tax column's title comes from the default tax name, so it follows
                        // the venue's setup instead of fixed text.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TR_001":
                        bkMarks.Select();
                        // Every transaction in the list is written, with no filter. Each record
                        // ends with character 13, a Word paragraph mark, so each transaction
                        // becomes its own line under the TR_Hd columns.
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The currency symbol is glued in front of a custom "0.00"
                                // pattern. With a symbol of "$", a tax of 12.5 prints as "$12.50",
                                // and an amount of 0 prints as "$0.00".
                                pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;

                    // Same tab layout as TR_001, but it keeps only rows whose product SdlCache
                    // does not report as accommodation.
                    case "TR_002": //Non Accomm Items Only
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // The filter is the negation of IsAccommodation. It therefore also
                                // keeps levies, payments and expenses, as long as their product ID
                                // is not reported as accommodation.
                                if (!SdlCache.IsAccommodation(p.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // Five tab-ended titles that match the five tab-ended values each GR_List row
                    // writes.
                    case "GR_Hd":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Product");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Product Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Guest Name");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Adults");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Children");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    // One line per reservation, written as tab-separated text rather than table
                    // cells. Compare GR_List2, which fills a table.
                    case "GR_List":
                        bkMarks.Select();
                        if (pReses != null)
                        {
                            foreach (BrameviaReservation p in pReses)
                            {
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(p.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(p.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                // The guest's title and surname are fetched through SdlDB.DBServer
                                // once for every reservation in the list.
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(p.ContactID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                pWordApp.Selection.InsertAfter(p.Adults.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                // The three child counts are summed into one column, so counts of
                                // 1, 2 and 0 print as "3".
                                pWordApp.Selection.InsertAfter((p.Child1 + p.Child2 + p.Child3).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                // The paragraph mark comes after the trailing tab, which ends each
                                // guest row.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;

                    // Fills a Word table row by row instead of typing tab-separated text. The
                    // bookmark must sit in the first cell of a row with at least six cells:
                    // arrival, departure, room type, guest, adults and children.
                    case "GR_List2":
                        bkMarks.Select();
                        if (pReses != null)
                        {
                            foreach (BrameviaReservation p in pReses)
                            {
                                // In this custom date pattern, "/" is the current culture's date
                                // separator rather than a literal slash, so the printed separator
                                // follows the machine's regional settings.
                                pWordApp.Selection.InsertAfter(p.DateArrival.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);

                                pWordApp.Selection.InsertAfter(p.DateDeparture.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);

                                // The product is first turned into its product type ID, and that
                                // type's description is printed, rather than the product's own
                                // name as in GR_List.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductTypeDescription(SdlCache.GetProductTypeID(p.ProductID)));
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);

                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(p.ContactID));
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);

                                pWordApp.Selection.InsertAfter(p.Adults.ToString());
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);

                                pWordApp.Selection.InsertAfter((p.Child1 + p.Child2 + p.Child3).ToString());

                                // After the sixth cell a new row is added under the current one.
                                // The MoveRight that follows is what the code relies on to land in
                                // the new row's first cell, so the next reservation starts at the
                                // left of its own row. This leaves one extra empty row after the
                                // last reservation.
                                pWordApp.Selection.InsertRowsBelow(ref oCount);
                                pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                            }
                        }
                        break;
                    // Writes one fixed block in a single insert, with each label tab-separated
                    // from the venue's bank field. "Branch :" gets two tabs because its label is
                    // shorter than the others, which keeps the values in one column.
                    case "BankDetails":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Banking Details" + "\n" +
                            "Account Holder :" + "\t" + mActiveVenue.BankAccountHolder + "\n" +
                            "Bank Name :" + "\t" + mActiveVenue.BankName + "\n" +
                            "Branch :" + "\t\t" + mActiveVenue.BankBranchName + "\n" +
                            "Branch Code :" + "\t" + mActiveVenue.BankBranchCode + "\n" +
                            "Account Number :" + "\t" + mActiveVenue.BankAccountNumber + "\n" +
                            "Swift Code :" + "\t" + mActiveVenue.BankSwiftCode);
                        break;
                    // Six titles: Date, Description, Qty, Unit Price, the tax name and Total. They
                    // match the six values of each TRans row. Unlike most headers here, there is
                    // no trailing tab after Total.
                    case "TRan_Hd":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Qty");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Unit Price");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Total");
                        break;

                    // Writes every transaction, with a unit price derived from amount and
                    // quantity.
                    case "TRans":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The unit price is the amount divided by the quantity, with a
                                // zero quantity falling back to the whole amount. For example, an
                                // amount of 150 with quantity 3 prints 50.00 after the currency
                                // symbol, and an amount of 80 with quantity 0 prints 80.00.
                                pWordApp.Selection.InsertAfter((p.mQuantity != 0 ? p.mAmount / p.mQuantity : p.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;

                    // Like TRans, but without the tax value. It pairs with the TRan_Hd2 header.
                    case "TRans2":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter((p.mQuantity != 0 ? p.mAmount / p.mQuantity : p.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The second tab leaves the tax column empty, so the amount still
                                // lands under "Total" in the TRan_Hd2 layout.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;

                    // Unlike the other headers, the titles are written only when a transaction
                    // list was given. The double tab before "Total" mirrors the empty tax column
                    // in TRans2 rows.
                    case "TRan_Hd2":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            pWordApp.Selection.InsertAfter("Date");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Description");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Qty");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Unit price");
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Total");
                        }
                        break;
                    // Table-filling layout with four cells per row: date, description, quantity
                    // and amount. Only rows whose product SdlCache reports as non-accommodation
                    // are included.
                    case "Extras":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // This test is IsNonAccommodation, not the negated IsAccommodation
                                // used by TR_002. The two layouts therefore apply separate cache
                                // checks.
                                if (SdlCache.IsNonAccommodation(p.mProductID))
                                {
                                    // Takes the full date value and formats it with the
                                    // culture-dependent "/" separator. The other tab layouts print
                                    // the precomputed short date string instead.
                                    pWordApp.Selection.InsertAfter(p.mDateEffective.ToString("dd/MM/yyyy"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.InsertAfter(p.mQuantity.ToString());
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    // The new row goes under the current one, and the MoveRight
                                    // that follows is relied on to enter it before the next extra
                                    // is written. As in GR_List2, one empty row is left after the
                                    // last match.
                                    pWordApp.Selection.InsertRowsBelow(ref oCount);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                }
                            }
                        }
                        break;

                    // One header shared by three bookmark names. The v2 and v3 names get Date,
                    // Description, Folio, Quantity and Amount, and v5 also gets the tax name
                    // before Amount.
                    case "TR_Hdv2":
                    case "TR_Hdv3":
                    case "TR_Hdv5":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Folio");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The extra tax title appears only for v5. It matches the extra tax value
                        // that TR_001v5 rows write.
                        if (bkMarks.Name == "TR_Hdv5")
                        {
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        }
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    // Three bookmark names share one row writer. Only v5 adds a tax value, and
                    // amounts here are formatted without the currency symbol.
                    case "TR_001v2":
                    case "TR_001v3":
                    case "TR_001v5":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // Charge rows are those with a product or a levy. Rows with
                                // neither fall to the else branch, where only those without a
                                // payment or expense type are printed. Payments and expenses are
                                // therefore left out of this layout and shown by the TRPay
                                // bookmarks instead.
                                if (p.mProductID > 0 || p.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The description is cut to at most 43 characters. A
                                    // 50-character description prints only its first 43, and
                                    // shorter ones print whole, so Substring never runs past the
                                    // end.
                                    pWordApp.Selection.InsertAfter(p.mDescription.Substring(0, (p.mDescription.Length > 43 ? 43 : p.mDescription.Length)));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // An original reservation ID above zero wins over the
                                    // transaction's own reservation ID. For example, a transaction
                                    // moved from reservation 1042 shows "1042 - " followed by that
                                    // reservation's guest name.
                                    if (p.mOriginalReservationID > 0)
                                    {
                                        tStr = p.mOriginalReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(p.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        tStr = p.mReservationID.ToString() + " - " + SdlDB.DBServer.GetGuestName(p.mReservationID);
                                    }
                                    // The folio text is capped at 30 characters by the same length
                                    // check as the description, so long guest names are cut at the
                                    // right edge of the column.
                                    pWordApp.Selection.InsertAfter(tStr.Substring(0,( tStr.Length > 30 ? 30 : tStr.Length)));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The tax value and its tab are written only for v5, keeping
                                    // the column count equal to the TR_Hdv5 header.
                                    if (bkMarks.Name == "TR_001v5")
                                    {
                                        pWordApp.Selection.InsertAfter(p.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    }
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    // Rows with no product, levy, expense type or payment type are
                                    // printed with only a description and an amount. The empty
                                    // tabs skip the folio and quantity columns.
                                    if (p.mProductID<=0 && p.mLevyID<=0 && p.mExpenseTypeID<=0 && p.mPaymentTypeID <= 0)
                                    {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // v5 rows get one more empty tab for the tax column, so the
                                    // amount stays under "Amount" in both layouts.
                                    if (bkMarks.Name == "TR_001v5") pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                }
                            }
                        }
                        break;

                    // Date, Description, two empty columns, then Amount. This matches the two
                    // blank tabs in TRPay_001v2 and TR_002v2 rows.
                    case "TRPay_Hdv2":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TRPay_001v2":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // A row is written when it has a payment type or an expense type.
                                // It is the counterpart of the charge filter in TR_001v2.
                                if (p.mPaymentTypeID > 0 || p.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The amount uses plain "0.00" with no currency symbol, which
                                    // matches the v2/v3 charge rows.
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // Non-accommodation rows in the same layout as TRPay_001v2: date, description,
                    // two blank columns and the amount.
                    case "TR_002v2": //Non Accomm Items Only
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(p.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // A narrower payment header with one empty column between Description and
                    // Amount, matching the two tabs in TRPay_001v3 rows.
                    case "TRPay_Hdv3":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TRPay_001v3":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // Payments are tested first, and rows with only an expense type
                                // fall to the next branch. Both branches write the same line, so a
                                // row with both types is printed once.
                                if (p.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (p.mExpenseTypeID > 0)
                                {
                                    // The expense branch writes the same two-tab layout as the
                                    // payment branch above.
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // Non-accommodation rows with three tabs between description and amount, the
                    // same spacing as TR_002v2.
                    case "TR_002v3": //Non Accomm Items Only
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(p.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // The v4 header copies TR_Hd: a double tab after Date, then Description, the
                    // tax name and Amount.
                    case "TR_Hdv4":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TR_001v4":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // Charges with a product or levy are printed with tax and amount,
                                // both with the currency symbol.
                                if (p.mProductID > 0 || p.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    // As in the v2/v3/v5 writer, rows with no product, levy,
                                    // expense or payment type are printed. In this layout they
                                    // keep the tax column, and payments and expenses are left to
                                    // TRPay_001v4.
                                    if (p.mProductID <= 0 && p.mLevyID <= 0 && p.mExpenseTypeID <= 0 && p.mPaymentTypeID <= 0)
                                    {
                                        pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(p.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                }
                            }
                        }
                        break;

                    // Same columns as TR_Hdv4, so payments can sit in a table shaped like the
                    // charges.
                    case "TRPay_Hdv4":
                        bkMarks.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TRPay_001v4":
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo p in pTrans)
                            {
                                // Payments and expenses in the v4 layout, with tax and amount both
                                // printed with the currency symbol.
                                if (p.mPaymentTypeID > 0 || p.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(p.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(p.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // The richest layout. It fills a six-cell table row per record: date,
                    // description, quantity, unit price, tax and amount. All product and levy
                    // charges are written first, then all payments and expenses. Package charges
                    // may get an extra package description under the main one.
                    case "Transactions":
                        decimal DailyAmount = 0;
                        decimal DailyTax = 0;
                        decimal DailyLevy = 0;
                        decimal Payments = 0;
                        decimal TotalTax = 0;
                        decimal TotalAmount = 0;
                        // False until the first table row has been written. After that, each later
                        // record first adds a new row, so the first record goes into the row that
                        // holds the bookmark.
                        bool WordRowAdded = false;
                        bool AddWordRow = false;
                        string Pkg;
                        BrameviaMonthRates tMR;
                        AddWordRow = false;
                        bkMarks.Select();
                        if (pTrans != null)
                        {
                            // A month-rate set kept across rows, reloaded only when a row's
                            // package differs from the one already loaded.
                            tMR = new BrameviaMonthRates();
                            foreach (BrameviaTransaction.sTransDispInfo T in pTrans)
                            {
                                // Payments and expenses add to the tax and amount totals, and
                                // payments also add to Payments. Product charges add to the daily
                                // figures as well, with the amount net of tax. For example, an
                                // amount of 115 with tax of 15 adds 100 to DailyAmount and 15 to
                                // DailyTax.
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    TotalTax += T.mTax;
                                    TotalAmount += T.mAmount;
                                    if (T.mPaymentTypeID > 0)
                                        Payments += T.mAmount;
                                }
                                else if (T.mProductID > 0)
                                {
                                    DailyLevy += T.mLevies;
                                    TotalTax += T.mTax;
                                    TotalAmount += T.mAmount;
                                    DailyAmount += (T.mAmount - T.mTax);
                                    DailyTax += T.mTax;
                                }
                                // Only product or levy rows are written in this first pass.
                                // Payment and expense rows are counted above but wait for the
                                // second loop.
                                if (T.mProductID > 0 || T.mLevyID > 0)
                                {
                                    if (WordRowAdded)
                                    {
                                        // Top alignment is set on the current row before the new
                                        // row is added under it. MoveRight is then relied on to
                                        // step into that new row's first cell.
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertRowsBelow(ref oCount);
                                        pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    }
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    // The non-short-circuit "|" evaluates all three parts, which
                                    // is harmless since all are plain bools. A negative package ID
                                    // or either summarise flag chooses the month-rate path.
                                    // Otherwise the rate-name path at 627 runs.
                                    if (T.mPackageID < 0 | SummarisePackages | Conf2Packages)
                                    {
                                        // A package ID of zero or below on this path gets only its
                                        // plain description.
                                        if (T.mPackageID > 0)
                                        {
                                            int ProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                            // Reload happens when nothing is loaded yet or when
                                            // the first loaded rate's rate name differs from this
                                            // row's package. The check compares only the rate
                                            // name, so consecutive rows of one package reuse the
                                            // month and year of the first load.
                                            if (tMR.mRateVals == null || tMR.mRateVals[0].mRateNameID != T.mPackageID)
                                                SdlDB.DBServer.LoadMonthRates(ref tMR, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            Pkg = "";
                                            // Only package IDs above 1, on rows that are not
                                            // levies, look for an invoice description. A row with
                                            // package 1, or a levy row, leaves Pkg empty and
                                            // prints its description alone.
                                            if (T.mPackageID > 1 &&
                                                T.mLevyID <= 0)
                                            {
                                                // Non-accommodation product types are matched to a
                                                // rate value by exact product ID, and other types by
                                                // product type ID. The first match wins, and no
                                                // match yields null through ?.
                                                if (SdlCache.IsTypeNonAccommodation(ProductTypeID))
                                                    Pkg = tMR.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                else
                                                    Pkg = tMR.mRateVals.FirstOrDefault(p => p.mProductTypeID == ProductTypeID)?.mInvoiceDescription;
                                            }

                                            // IsNullOrEmpty covers both a null from a failed
                                            // lookup and an empty invoice description, and either
                                            // one falls back to the plain description.
                                            if (!string.IsNullOrEmpty(Pkg))
                                            {
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                // Word's Font.Bold takes -1 for on and 0 for off. It
                                                // applies to whatever the selection covers at that
                                                // moment, and InsertAfter widens the selection over
                                                // inserted text, so each setting's placement
                                                // relative to the inserts decides which text it
                                                // reaches.
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(Pkg);
                                            }
                                            else
                                            {
                                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription);
                                            }
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }
                                    else
                                    {
                                        // The rate-name path starts with an empty Pkg, so a row
                                        // without a package match takes the plain-description
                                        // branch at 655.
                                        Pkg = "";
                                        // AddWordRow picks up the venue's summarise-by-day flag
                                        // here, and the shown code does not read it anywhere.
                                        AddWordRow = mActiveVenue.InvoiceSummarisePackagesByDay;
                                        // Levy rows never look up package details, so a levy
                                        // always prints its plain description.
                                        if (T.mLevyID <= 0)
                                        {
                                            if (SdlCache.RateNames != null)
                                            {
                                                foreach (BrameviaRateName R in SdlCache.RateNames)
                                                {
                                                    // The first rate name with this row's rate name ID,
                                                    // marked as a package and with non-empty details,
                                                    // supplies the package text. The loop stops there.
                                                    if (R.RateNameID == T.mRateNameID && R.IsPackage && !string.IsNullOrEmpty(R.PackageDetails))
                                                    {
                                                        Pkg = R.PackageDetails;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // Pkg cannot be null here, because it starts as "" and is
                                        // only ever given non-empty details, so Length is a safe
                                        // test.
                                        if (Pkg.Length > 0)
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            // Moves one line down inside the cell, onto the line
                                            // opened by the "\n" in the description, so the
                                            // package details are typed below it.
                                            pWordApp.Selection.MoveDown(ref oUnits, ref Count, ref oMissing);
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(Pkg);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }

                                    // From the description cell, four single-cell moves visit
                                    // quantity, unit price, tax and amount. The row must therefore
                                    // have at least six cells.
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    // The "##,###0.00" pattern groups thousands. With a symbol of
                                    // "$", 1234.5 prints as "$1,234.50" and 7 prints as "$7.00".
                                    pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // Set after every written row, so each later record starts by
                                    // adding its own row.
                                    WordRowAdded = true;
                                }
                            }

                            // When any charge row was written, one row is added before the
                            // payments are written.
                            if (WordRowAdded)
                                pWordApp.Selection.InsertRowsBelow(ref oCount);

                            // The second pass walks the same list again and writes only payments
                            // and expenses, so they appear below all charges regardless of their
                            // place in the list.
                            foreach (BrameviaTransaction.sTransDispInfo T in pTrans)
                            {
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    // Top alignment is set on the current cell before the payment
                                    // row is started. When a row already exists, a fresh row is
                                    // added and entered first.
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    if (WordRowAdded)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref oCount);
                                        pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    }
                                    // Payments show their bank date, and expenses show their
                                    // effective date.
                                    if (T.mPaymentTypeID > 0)
                                        pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                    else
                                        pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    // The same flags as in the first pass choose between the
                                    // month-rate and rate-name paths for payment and expense
                                    // descriptions.
                                    if (T.mPackageID < 0 | SummarisePackages | Conf2Packages)
                                    {
                                        if (T.mPackageID > 0)
                                        {
                                            int ProductTypeID = SdlCache.GetProductTypeID(T.mProductID);
                                            // Shares tMR with the first pass, so a package loaded
                                            // for charges is reused here when the rate names
                                            // match.
                                            if (tMR.mRateVals == null || tMR.mRateVals[0].mRateNameID != T.mPackageID)
                                                SdlDB.DBServer.LoadMonthRates(ref tMR, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);
                                            Pkg = "";
                                            // Unlike the first pass, this lookup only rules out
                                            // levies and has no package-above-1 test. Any positive
                                            // package ID can receive an invoice description.
                                            if (T.mLevyID <= 0)
                                            {
                                                if (SdlCache.IsTypeNonAccommodation(ProductTypeID))
                                                    Pkg = tMR.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                                else
                                                    Pkg = tMR.mRateVals.FirstOrDefault(p => p.mProductTypeID == ProductTypeID)?.mInvoiceDescription;
                                            }
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            if (!string.IsNullOrEmpty(Pkg))
                                            {
                                                pWordApp.Selection.Font.Bold = 0;
                                                pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                                pWordApp.Selection.Font.Bold = -1;
                                                pWordApp.Selection.InsertAfter(Pkg);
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
                                        Pkg = "";
                                        // Mirrors the first pass: the summarise-by-day flag is
                                        // copied, and rate-name package details are looked up for
                                        // non-levy rows.
                                        AddWordRow = mActiveVenue.InvoiceSummarisePackagesByDay;
                                        if (T.mLevyID <= 0)
                                        {
                                            if (SdlCache.RateNames != null)
                                            {
                                                foreach (BrameviaRateName R in SdlCache.RateNames)
                                                {
                                                    if (R.RateNameID == T.mRateNameID && R.IsPackage && !string.IsNullOrEmpty(R.PackageDetails))
                                                    {
                                                        Pkg = R.PackageDetails;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (Pkg.Length > 0)
                                        {
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            // As in the first pass, this moves one line down to
                                            // the line opened by the description's "\n" before
                                            // typing the package details.
                                            pWordApp.Selection.MoveDown(ref oUnits, ref Count, ref oMissing);
                                            pWordApp.Selection.InsertAfter(Pkg);
                                            pWordApp.Selection.Font.Bold = 0;
                                        }
                                        else
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            pWordApp.Selection.InsertAfter(T.mDescription);
                                        }
                                    }

                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref oMissing);
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // Kept true so that each further payment or expense adds its
                                    // own row before writing.
                                    WordRowAdded = true;
                                }
                            }
                        }
                        break;
                }
            }


            //'adding Reservation Hyperlink
            addHyperlinks(pWordApp, pRes, getBalance(pTrans), false, false);
            // Returns the same application object it was given, with the document now filled in.
            return pWordApp;
        }
    }
}
