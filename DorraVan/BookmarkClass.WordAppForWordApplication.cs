/*
 * Fills the bookmarks of the active Word document with invoice content: column headings,
 * transaction rows, guest reservation lists, bank details and a combined table of charges and
 * payments. The one method walks every bookmark and switches on its name. Each case puts the
 * selection on its bookmark and writes text with InsertAfter, either as tab-separated paragraphs
 * or by stepping across table cells with MoveRight and adding rows with InsertRowsBelow. Heading
 * cases and row cases are paired by name, such as TR_Hdv5 with TR_001v5, and must write the same
 * number of tabs per column. Rows come from pTrans, pReses, mActiveVenue and SdlCache. When every
 * bookmark has been handled, the reservation, the balance from getBalance and the contact ID go to
 * addHyperlinks, and the same application object is returned.
 */
using Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System;
using System.Collections.Generic;
using System.Linq;
using wd = Microsoft.Office.Interop.Word;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        // Load transactions into email /Word bookmarks
        public wd.Application LoadWordAppBookMarks(wd.Application pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans,
            List<BrameviaReservation> pReses, BrameviaReservation pRes, int pContactID)
        {
            // These are boxed as objects because the Word interop methods take them by ref. Cell
            // moves the selection one table cell to the right. Line moves it down one text line.
            object unit = wd.WdUnits.wdCell;
            // count is shared by every MoveRight and MoveDown call, so each move steps exactly one
            // cell or one line. Changing it would skip cells in every table layout at once.
            object count = 1;
            // wdMove collapses the selection at its new place instead of extending it. The text
            // written before the move stays where it is, and the next InsertAfter goes into the
            // new cell only.
            object move = wd.WdMovementType.wdMove;
            // Each InsertRowsBelow call adds this many rows. The table layouts add one record per
            // row, so they rely on the value being one.
            object rowsToInsert = 1;
            // lineUnit is used only by MoveDown in the Transactions case, to step to the next text
            // line inside a description cell.
            object lineUnit = wd.WdUnits.wdLine;

            // This is true only when the venue does not summarise packages and the running app is
            // not Conference. It sends package rows down the summarised description path below.
            bool vSummarisePackages = !mActiveVenue.InvoiceSummarisePackages && (int)SdlDB.CurrentApp != (int)eShadow.Apps.Conference;
            // This is the Conference counterpart. It needs a conference invoice setup whose
            // ConfPackagesSummariseBy is negative, and only applies while the Conference app is
            // running.
            bool vConfSummarisePackages = mActiveVenue.ConfInvoiceSetup != null && mActiveVenue.ConfInvoiceSetup.ConfPackagesSummariseBy < 0 && (int)SdlDB.CurrentApp == (int)eShadow.Apps.Conference;

            // Each bookmark name picks one layout, and names that match no case are left
            // untouched. A template only gets the sections whose bookmarks it contains, in the
            // order Word lists them.
            foreach (wd.Bookmark bm in pWordApp.ActiveDocument.Bookmarks)
            {
                // The match is exact and case-sensitive, so a bookmark spelled another way in a
                // template gets nothing written into it. Several names share one case through
                // stacked labels.
                switch (bm.Name)
                {
                    // This is the heading for the TR_001 and TR_002 rows: Date, Description, the
                    // tax name and Amount, each followed by its tabs.
                    case "TR_Hd":
                        // Select puts the selection on the bookmark. Each InsertAfter then extends
                        // that selection, so the next call lands after the text just written. The
                        // call order is therefore the column order on the page.
                        bm.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        // Character 9 is a tab, which moves text to the next tab stop of the
                        // template paragraph. Date is followed by two tabs so that Description
                        // lines up with the template's stops; the row layouts below repeat the
                        // same tab counts.
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The tax column heading is not a fixed label. It is the name
                        // GetDefaultTaxName returns, so the heading shows the same tax name the
                        // rest of the invoice uses.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        // The heading ends with a trailing tab. The rows end with a paragraph mark
                        // instead, after their last value.
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;
                    // This lists every transaction in pTrans in list order, with no filter, so
                    // payments and expenses print here next to charges.
                    case "TR_001":
                        // Selecting first anchors the insertion point at the bookmark. Every row
                        // after it is appended in turn after the text already written.
                        bm.Select();
                        // When the list is null nothing is written at this bookmark, and an empty
                        // list has the same result. The other list cases follow the same rule.
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // mDateEffectiveShort is already a string, so the date prints in
                                // whatever form the transaction info holds it, with no formatting
                                // here.
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The currency symbol is joined onto the format string as literal
                                // text. With a symbol of "R", a value of 12.5 prints as "R12.50".
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The amount uses the same symbol-prefixed two-decimal format as
                                // the tax column, so both columns show the same number of
                                // decimals.
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                // Character 13 ends the paragraph, so each transaction becomes its
                                // own line.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;
                    // This pairs with the TR_Hd heading. Its row layout is the same as TR_001;
                    // only the filter below differs.
                    case "TR_002":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // This variant leaves out accommodation products and lists every
                                // other transaction, including payments.
                                if (!SdlCache.IsAccommodation(T.mProductID))
                                {
                                    // The tab layout here must match TR_Hd: date, two tabs,
                                    // description, tax and amount.
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    // This is the heading for GR_List: five labels, each closed by a tab, matching
                    // the five tab-closed fields of every GR_List row.
                    case "GR_Hd":
                        bm.Select();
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
                    // This writes one tab-separated paragraph per reservation in pReses, in list
                    // order. It does not use pTrans.
                    case "GR_List":
                        bm.Select();
                        if (pReses != null)
                        {
                            foreach (BrameviaReservation R in pReses)
                            {
                                // The product name and the product description are both looked up
                                // in SdlCache by the reservation's ProductID.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(R.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(R.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The guest column is a DBServer call for each reservation, so a
                                // list of twenty reservations makes twenty lookups.
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(R.ContactID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(R.Adults.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The children column is the total of the three child counts. For
                                // example, 1, 0 and 2 print as 3.
                                pWordApp.Selection.InsertAfter((R.Child1 + R.Child2 + R.Child3).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The last field is closed by a tab like the others, and the
                                // paragraph mark then ends the line for this reservation.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;
                    // This is the table version of the reservation list, with one cell each for
                    // arrival, departure, product type, guest, adults and children.
                    case "GR_List2":
                        bm.Select();
                        if (pReses != null)
                        {
                            foreach (BrameviaReservation R in pReses)
                            {
                                // This layout fills a Word table instead of tab stops, so
                                // MoveRight steps one cell per field. The bookmark must sit in the
                                // first cell of a row with at least six cells.
                                pWordApp.Selection.InsertAfter(R.DateArrival.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                // The departure date uses the same custom pattern as arrival. In
                                // .NET the slash in a custom date pattern is replaced by the
                                // current culture's date separator.
                                pWordApp.Selection.InsertAfter(R.DateDeparture.ToString("dd/MM/yyyy"));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                // The product type description takes two lookups: first the
                                // product's type ID, then that type's description.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductTypeDescription(SdlCache.GetProductTypeID(R.ProductID)));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetContactTitleSurname(R.ContactID));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                pWordApp.Selection.InsertAfter(R.Adults.ToString());
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                // No MoveRight follows the children count. The row is added from
                                // this last cell, and the move after it then reaches the new row.
                                pWordApp.Selection.InsertAfter((R.Child1 + R.Child2 + R.Child3).ToString());
                                // InsertRowsBelow adds an empty row after the one just filled. The
                                // following MoveRight puts the selection in that row, so the next
                                // reservation starts there.
                                pWordApp.Selection.InsertRowsBelow(ref rowsToInsert);
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                            }
                        }
                        break;
                    // This writes the venue's bank details from mActiveVenue as a single block in
                    // one InsertAfter call. Its lines are split with \n, not with the character 13
                    // that the row layouts use.
                    case "BankDetails":
                        bm.Select();
                        // Labels and values are separated by tabs. Branch gets two tabs because
                        // its label is short, which keeps its value in line with the others.
                        pWordApp.Selection.InsertAfter("Banking Details\nAccount Holder :\t"
                                                       + mActiveVenue.BankAccountHolder + "\nBank Name :\t"
                                                       + mActiveVenue.BankName + "\nBranch :\t\t"
                                                       + mActiveVenue.BankBranchName + "\nBranch Code :\t"
                                                       + mActiveVenue.BankBranchCode + "\nAccount Number :\t"
                                                       + mActiveVenue.BankAccountNumber + "\nSwift Code :\t"
                                                       + mActiveVenue.BankSwiftCode);
                        break;

                    // This is the heading for TRans and TRans2. Unlike TR_Hd, it has a single tab
                    // after Date and no tab after the last label, Total.
                    case "TRan_Hd":
                        bm.Select();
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
                    // This lists every transaction with its quantity, a worked unit price, tax and
                    // amount. No filter is applied.
                    case "TRans":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The quantity prints with its default ToString and no currency
                                // format.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The unit price is worked out from the total. An amount of 300
                                // with a quantity of 3 prints as 100.00.
                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;
                    // This has the same columns as TRans except tax. It is laid out to go under
                    // the TRan_Hd2 heading, which has no tax label.
                    case "TRans2":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mDescription);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The unit price uses the same zero-quantity fallback as TRans.
                                pWordApp.Selection.InsertAfter((T.mQuantity != 0 ? T.mAmount / T.mQuantity : T.mAmount).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The tax column is left empty here: two tabs are written where
                                // TRans writes the tax value.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;
                    case "TRan_Hd2":
                        bm.Select();

                        // Unlike the other headings, this one is written only when there is a
                        // transaction list.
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
                            // The second tab in a row steps over the tax column, which keeps Total
                            // in line with the amount in TRans2 rows.
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter("Total");
                        }
                        break;

                    // This writes into a Word table only the transactions for which
                    // SdlCache.IsNonAccommodation returns true, and skips all the others.
                    case "Extras":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo T in pTrans)
                            {
                                if (SdlCache.IsNonAccommodation(T.mProductID))
                                {
                                    // The date is formatted explicitly as dd/MM/yyyy here, not
                                    // through the short date string used by the tab-based layouts.
                                    pWordApp.Selection.InsertAfter(T.mDateEffective.ToString("dd/MM/yyyy"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                    // Each extra takes four cells: date, description, quantity and
                                    // amount. A new row is added after each extra, as in GR_List2.
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertRowsBelow(ref rowsToInsert);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                }
                            }
                        }
                        break;

                    // Three heading names share this case. They write the same columns, except
                    // that TR_Hdv5 adds a tax column before Amount.
                    case "TR_Hdv2":
                    case "TR_Hdv3":
                    case "TR_Hdv5":
                        bm.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The Folio column is filled by the matching row case with the reservation
                        // number and the guest name.
                        pWordApp.Selection.InsertAfter("Folio");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // Only the v5 layout has a tax column. Its row case below must add the
                        // matching tax value, or the columns will no longer line up.
                        if (bm.Name == "TR_Hdv5")
                        {
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        }
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    // This row case serves the v2, v3 and v5 headings. Charges and levies get a
                    // full row and heading-only entries get a shorter row. Payments and expenses
                    // with no product or levy print nothing here.
                    case "TR_001v2":
                    case "TR_001v3":
                    case "TR_001v5":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // don't do payments & expense items
                                if (T.mProductID > 0 || T.mLevyID > 0)
                                {
                                    // A row that has a product or a levy is printed even if it
                                    // also has a payment or expense type.
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The description is cut to at most 43 characters. A
                                    // 50-character description loses its last 7, and shorter ones
                                    // print whole.
                                    pWordApp.Selection.InsertAfter(T.mDescription.Substring(0, T.mDescription.Length > 43 ? 43 : T.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

                                    // This is built again for each row from the reservation
                                    // number, a spaced dash and the guest name.
                                    var vFolioRes = "";
                                    // When the transaction has an original reservation, the folio
                                    // shows that reservation and its guest instead of the current
                                    // one.
                                    if (T.mOriginalReservationID > 0)
                                    {
                                        vFolioRes = T.mOriginalReservationID + " - " + SdlDB.DBServer.GetGuestName(T.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        // get guest name
                                        vFolioRes = T.mReservationID + " - " + SdlDB.DBServer.GetGuestName(T.mReservationID);
                                    }

                                    // The folio text is capped at 30 characters, so a long guest
                                    // name is cut after the reservation number and separator.
                                    pWordApp.Selection.InsertAfter(vFolioRes.Substring(0, vFolioRes.Length > 30 ? 30 : vFolioRes.Length));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The quantity prints with its default formatting, in the
                                    // column headed Quantity.
                                    pWordApp.Selection.InsertAfter(T.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Only v5 writes the tax value. This keeps its rows in step
                                    // with the extra tax heading that TR_Hdv5 writes.
                                    if (bm.Name == "TR_001v5")
                                    {
                                        // The amounts in these layouts print without the currency
                                        // symbol.
                                        pWordApp.Selection.InsertAfter(T.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    }
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                // just headings eg. Season 2014 Accommodation etc.
                                else if (T.mProductID <= 0 && T.mLevyID <= 0 && T.mExpenseTypeID <= 0 && T.mPaymentTypeID <= 0)
                                {
                                    // A heading entry has no product, levy, expense or payment
                                    // type. It keeps the column count by writing tabs for the
                                    // empty folio and quantity cells, and one more for v5's tax
                                    // column.
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Unlike the charge rows above, the heading entry's
                                    // description is not cut to 43 characters.
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    if (bm.Name == "TR_001v5") pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Heading entries still print an amount in the last column,
                                    // with two decimals and no currency symbol.
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // This is the v2 payment heading: Date, Description, two empty tab stops, then
                    // Amount. That is the same spacing that the TRPay_001v2 and TR_002v2 rows use.
                    case "TRPay_Hdv2":
                        bm.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;
                    // This lists only rows with a payment or expense type. Charges for v2
                    // templates are printed by TR_001v2.
                    case "TRPay_001v2":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // just payments & expense items
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Amounts print with two decimals and no currency symbol, as
                                    // in the other v2 rows.
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    // This lists non-accommodation rows, payments included, in the same
                    // four-column tab layout as TRPay_001v2.
                    case "TR_002v2":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(T.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // The v3 payment heading has one tab fewer between Description and Amount than
                    // v2. TRPay_001v3 rows match it, while TR_002v3 rows write three tabs as in
                    // v2.
                    case "TRPay_Hdv3":
                        bm.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;
                    // This lists payment and expense rows for v3 templates, with two tabs between
                    // the description and the amount.
                    case "TRPay_001v3":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // Payments and expenses print the same way. The else-if only
                                // ensures that a row with both IDs is written once.
                                if (T.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (T.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    case "TR_002v3":
                        // This gives the same output as TR_002v2; only the bookmark name differs.
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                if (!SdlCache.IsAccommodation(T.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // for guest type invoices
                    case "TR_Hdv4":
                        // This writes the same heading text and tabs as TR_Hd: Date, two tabs,
                        // Description, the tax name and Amount.
                        bm.Select();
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
                    // This lists charges and levies for guest invoices, with tax and amount shown
                    // in the currency format.
                    case "TR_001v4":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // don't do payments & expense items
                                if (T.mProductID > 0 || T.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                // just headings eg. Season 2014 Accommodation etc.
                                else if (T.mProductID <= 0 && T.mLevyID <= 0 && T.mExpenseTypeID <= 0 && T.mPaymentTypeID <= 0)
                                {
                                    // Unlike the v2, v3 and v5 heading entries, a v4 heading entry
                                    // writes its tax and amount in the same layout and format as a
                                    // charge row.
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // This has the same heading text as TR_Hdv4, so payment rows on guest invoices
                    // line up with charge rows.
                    case "TRPay_Hdv4":
                        bm.Select();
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
                    // This lists payment and expense rows for v4, in the same tab layout and
                    // currency format as the TR_001v4 charges.
                    case "TRPay_001v4":
                        bm.Select();
                        if (pTrans != null)
                        {
                            foreach (var T in pTrans)
                            {
                                // just payments & expense items
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // for new transation format
                    case "Transactions":
                        // These totals are accumulated inside the charge loop. Payment and expense
                        // rows are counted before the skip further down, so they add to the totals
                        // even though they are not written in this loop.
                        decimal totalRental = 0, totalVAT = 0, totalPayments = 0, totalLevies = 0, totalTax = 0, totalAmount = 0;
                        // vFirst turns true once a row has been written. From then on, each new
                        // row is added below the current one before writing, so the first item
                        // fills the row the bookmark already sits in.
                        var vFirst = false;
                        bool vLast = false;

                        vLast = false;
                        // The bookmark must sit in the first cell of a table row with six cells:
                        // date, description, quantity, unit price, tax and total.
                        bm.Select();

                        if (pTrans != null)
                        {
                            // One rate set is reused across rows. It is reloaded only when the
                            // package differs from the rate name of its first loaded value, and
                            // each load uses the month and year of the transaction that caused it.
                            var rates = new BrameviaMonthRates();

                            // The first pass writes charge and levy rows in list order. A second
                            // pass below goes over the same list again and adds payments and
                            // expenses after them.
                            foreach (var T in pTrans)
                            {
                                // Payments and expenses add their tax and amount to the totals,
                                // and only payments add to totalPayments. For example, a payment
                                // of 200 and an expense of 50 raise totalAmount by 250 and
                                // totalPayments by 200.
                                if (T.mPaymentTypeID > 0 || T.mExpenseTypeID > 0)
                                {
                                    totalTax += T.mTax;
                                    totalAmount += T.mAmount;

                                    if (T.mPaymentTypeID > 0)
                                        totalPayments += T.mAmount;
                                }
                                else if (T.mProductID > 0)
                                {
                                    // For product rows, rental is the amount less tax. An amount
                                    // of 115 with tax of 15 adds 100 to rental and 15 to VAT.
                                    totalLevies += T.mLevies;
                                    totalTax += T.mTax;
                                    totalAmount += T.mAmount;
                                    totalRental += (T.mAmount - T.mTax);
                                    totalVAT += T.mTax;
                                }

                                // skip if not product or levies if not booking related
                                if (T.mProductID <= 0 && T.mLevyID <= 0)
                                {
                                    continue;
                                }

                                // Levy rows that have no product get past the skip and are
                                // printed, but the branches above added nothing to the totals for
                                // them.
                                if (vFirst)
                                {
                                    // The alignment is set on the current cell before the new row
                                    // is added below it.
                                    pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                    pWordApp.Selection.InsertRowsBelow(ref rowsToInsert);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                }

                                // Every cell is set to top alignment before it is written. A
                                // description that spans several lines then leaves the short cells
                                // beside it aligned at the top.
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

                                // date
                                pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                // This moves from the date cell to the description cell.
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // description
                                if (T.mPackageID < 0 || vSummarisePackages || vConfSummarisePackages)
                                {
                                    if (T.mPackageID > 0)
                                    {
                                        // The product type ID decides which rate value is searched
                                        // for the invoice description below.
                                        int productTypeId = SdlCache.GetProductTypeID(T.mProductID);

                                        // LoadMonthRates fills rates by ref for the package's
                                        // month and year. For example, a row for package 7 in
                                        // March loads March rates, and a later package 7 row in
                                        // April reuses them, because only the rate name is
                                        // compared.
                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

                                        String vPackageDetailsS = "";

                                        // Invoice descriptions are looked up only when the package
                                        // ID is above 1 and the row is not a levy. Otherwise the
                                        // string stays empty and the plain description is used.
                                        if (T.mPackageID > 1 && T.mLevyID <= 0)
                                        {
                                            // Non-accommodation products are matched on their own
                                            // product ID in the rates. Accommodation is matched on
                                            // product type, so every product of one type shares a
                                            // description.
                                            if (SdlCache.IsTypeNonAccommodation(productTypeId))
                                                vPackageDetailsS = rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                            else vPackageDetailsS = rates.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeId)?.mInvoiceDescription;
                                        }

                                        // A null result from FirstOrDefault and an empty
                                        // description both fall through to the plain description.
                                        if (!string.IsNullOrEmpty(vPackageDetailsS))
                                        {
                                            pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                            // Word treats -1 as true for Bold. The description is
                                            // written plain and the package details bold.
                                            pWordApp.Selection.Font.Bold = 0;
                                            // The description ends with a newline, so the bold
                                            // package details start on a new line in the same
                                            // cell.
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(vPackageDetailsS);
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
                                        // A row without a positive package ID prints only its
                                        // description, not bold.
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.Font.Bold = 0;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                else
                                {
                                    // show package description if applicable
                                    var descStr = T.mDescription;
                                    var vPackageDetails = "";
                                    vLast = mActiveVenue.InvoiceSummarisePackagesByDay;
                                    
                                    // Levies never take package details. Other rows use the first
                                    // package rate name with details that matches the row's rate
                                    // name.
                                    if (T.mLevyID <= 0)
                                    {
                                        // When the RateNames cache is null the details stay empty
                                        // and only the description is printed.
                                        if (SdlCache.RateNames != null)
                                        {
                                            foreach (var R in SdlCache.RateNames)
                                            {
                                                // A match needs the same rate name ID, the package
                                                // flag and details that are not empty. The first
                                                // such entry wins and ends the search.
                                                if (R.RateNameID == T.mRateNameID && R.IsPackage && !string.IsNullOrEmpty(R.PackageDetails))
                                                {
                                                    vPackageDetails = R.PackageDetails;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (vPackageDetails.Length > 0)
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        // On this path the description and the details are both
                                        // bold. Bold is switched off after the details so later
                                        // cells are not affected.
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(descStr + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        // This moves down one line, past the newline that was just
                                        // inserted, so the details start on the next line of the
                                        // same cell.
                                        pWordApp.Selection.MoveDown(ref lineUnit, ref count, ref move);
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(vPackageDetails);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        // Without details the description is written as it is.
                                        // This branch does not set bold, so the selection's
                                        // current bold setting applies.
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(descStr);
                                    }
                                }
                                // This leaves the description cell for the quantity cell.
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // qty
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // An empty format string gives the default number format.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                // The quantity uses the default number format, with no symbol or
                                // fixed decimals.
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // unit price
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // The group pattern adds thousands separators after the symbol
                                // prefix. 12345.5 prints as R12,345.50 when the symbol is "R".
                                pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                // The unit price written above is the transaction's own
                                // mUnitPrice. It is not the amount divided by the quantity, as in
                                // TRans.
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // tax
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // Tax and total use the same grouped, symbol-prefixed format as
                                // the unit price.
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // total
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // Total is the sixth and last cell. No MoveRight follows it, so
                                // the next row is added from here.
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                // This is set only after a row has actually been written, so rows
                                // that were skipped never add an empty table row.
                                vFirst = true;
                            }

                            // then add payments
                            if (vFirst)
                                pWordApp.Selection.InsertRowsBelow(ref rowsToInsert);

                            // The second pass writes payments and expenses into the same six-cell
                            // layout, after the charge rows and the row added for them.
                            foreach (var T in pTrans)
                            {
                                // skip if not payment or expense
                                if (T.mPaymentTypeID <= 0 && T.mExpenseTypeID <= 0)
                                {
                                    continue;
                                }

                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

                                // As in the charge pass, once any row has been written a new row
                                // is added and entered before each further item.
                                if (vFirst)
                                {
                                    pWordApp.Selection.InsertRowsBelow(ref rowsToInsert);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref move);
                                }

                                // date
                                if (T.mPaymentTypeID > 0)
                                    pWordApp.Selection.InsertAfter(T.mBankDateShort);
                                else
                                    pWordApp.Selection.InsertAfter(T.mDateEffectiveShort);
                                // The date written just above is the bank date for payments and
                                // the effective date for expenses.
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // description
                                if (T.mPackageID < 0 || vSummarisePackages || vConfSummarisePackages)
                                {
                                    // Payment and expense rows go through the same package lookup
                                    // as charges, keyed by their own package and product IDs.
                                    if (T.mPackageID > 0)
                                    {
                                        int productTypeId = SdlCache.GetProductTypeID(T.mProductID);
                                        // This shares the rates object with the charge pass, so
                                        // rates loaded there are reused when the package matches.
                                        if (rates.mRateVals == null || rates.mRateVals[0].mRateNameID != T.mPackageID)
                                            SdlDB.DBServer.LoadMonthRates(ref rates, T.mPackageID, T.mDateEffective.Month, T.mDateEffective.Year);

                                        String vPackageDetailsStr = "";

                                        // Unlike the charge loop, this looks up invoice
                                        // descriptions for any positive package ID that is not a
                                        // levy; there is no check for an ID above 1.
                                        if (T.mLevyID <= 0)
                                        {
                                            if (SdlCache.IsTypeNonAccommodation(productTypeId))
                                                vPackageDetailsStr = rates.mRateVals.FirstOrDefault(p => p.mProductID == T.mProductID)?.mInvoiceDescription;
                                            else vPackageDetailsStr = rates.mRateVals.FirstOrDefault(p => p.mProductTypeID == productTypeId)?.mInvoiceDescription;
                                        }

                                        // The alignment is set once here for both branches below,
                                        // before any text goes into the description cell.
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;

                                        if (!string.IsNullOrEmpty(vPackageDetailsStr))
                                        {
                                            pWordApp.Selection.Font.Bold = 0;
                                            pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                            pWordApp.Selection.Font.Bold = -1;
                                            pWordApp.Selection.InsertAfter(vPackageDetailsStr);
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
                                    // show package description if applicable
                                    String vPackageDetails = "";
                                    vLast = mActiveVenue.InvoiceSummarisePackagesByDay;

                                    // As in the charge pass, levy rows never get package details.
                                    if (T.mLevyID <= 0)
                                    {
                                        if (SdlCache.RateNames != null)
                                        {
                                            foreach (var R in SdlCache.RateNames)
                                            {
                                                if (R.RateNameID == T.mRateNameID && R.IsPackage && !string.IsNullOrEmpty(R.PackageDetails))
                                                {
                                                    vPackageDetails = R.PackageDetails;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Unlike the charge pass, this branch does not set the cell
                                    // alignment before it writes the bold description and details.
                                    if (vPackageDetails.Length > 0)
                                    {
                                        pWordApp.Selection.Font.Bold = -1;
                                        pWordApp.Selection.InsertAfter(T.mDescription + "\n");
                                        pWordApp.Selection.Font.Bold = -1;
                                        // This steps past the newline so the details go on the
                                        // next line of the same cell.
                                        pWordApp.Selection.MoveDown(ref lineUnit, ref count, ref move);
                                        pWordApp.Selection.InsertAfter(vPackageDetails);
                                        pWordApp.Selection.Font.Bold = 0;
                                    }
                                    else
                                    {
                                        pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                        pWordApp.Selection.InsertAfter(T.mDescription);
                                    }
                                }
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);


                                // qty
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // The quantity again uses the default number format.
                                pWordApp.Selection.InsertAfter(T.mQuantity.ToString(""));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // unit price
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                // Payment and expense rows show the unit price, tax and total in
                                // the same grouped currency format as charges.
                                pWordApp.Selection.InsertAfter(T.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // tax
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref move);

                                // total
                                pWordApp.Selection.Cells.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
                                pWordApp.Selection.InsertAfter(T.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                                // Setting this keeps later payments adding their own rows, even
                                // when no charge row was written above.
                                vFirst = true;
                            }
                        }

                        break;
                }
            }

            // Links and the balance are added once, after every bookmark has been filled. The
            // balance is taken from the same transaction list that was printed.
            addHyperlinks(pWordApp, pRes, getBalance(pTrans), -1, pContactID);
            // The object returned is the same application that was passed in, with its active
            // document now filled.
            return pWordApp;
        }
    }
}
