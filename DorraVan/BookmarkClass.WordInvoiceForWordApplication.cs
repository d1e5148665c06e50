/*
 * Fills the bookmarks of an open Word document with invoice, payment, group receipt and
 * transaction-table content, drawn from a list of transaction display records and a list of
 * reservations. A single pass walks the active document's bookmarks and switches on each name;
 * names the switch does not list are left untouched. Header bookmarks write fixed column captions.
 * List bookmarks filter the transactions and write one tab-separated line per match, ended by a
 * paragraph mark. The "Transactions" bookmark instead fills Word table cells by moving from cell
 * to cell, and the application object that came in is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel.LordaliaWCF;
using JalvaVel;
using static JalvaVel.SdlDB;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        #region WordTemplates

        /// <summary>
        /// pWordApp must have an active document, since every bookmark is read from it. pTrans and
        /// pReses may each be null: header bookmarks are still written, but list bookmarks that
        /// depend on a null list insert nothing. Text goes in through the application's shared
        /// Selection, so each case first selects its bookmark and then appends in reading order.
        /// Word's InsertAfter widens the selection to include the new text, so each later call
        /// lands after the previous one.
        /// </summary>
        public Word.Application LoadWordInvoiceBookMarks(Word.Application pWordApp,
            List<BrameviaTransaction.sTransDispInfo> pTrans, List<BrameviaReservation> pReses)
        {
            // These three are declared as object because the Word interop MoveRight call takes its
            // unit, count and extend arguments by ref as object. Only the "Transactions" case uses
            // them.
            object iUnitType;
            object iCount;
            object iMove;

            // Together these mean "move one table cell without extending the selection", so each
            // MoveRight call steps the cursor into the next cell.
            iUnitType = Word.WdUnits.wdCell;
            iCount = 1;
            iMove = Word.WdMovementType.wdMove;

            // Each case starts by selecting its own bookmark, so the cases do not depend on one
            // another. The order in which the collection yields bookmarks only affects where the
            // selection is left at the end.
            foreach (Word.Bookmark mark in pWordApp.ActiveDocument.Bookmarks)
            {
                // Names are compared exactly, case included. A bookmark whose name matches no case
                // passes through the switch and keeps its template content.
                switch (mark.Name)
                {
                    #region Transactions and Receipt Statment Templates

                    #region Invoice
                    // Header captions are separated by tab characters (char 9), and the template's
                    // tab stops turn them into columns. The double tab after "Date" matches the
                    // double tab written after each date in the "TR_001" and "TR_002" rows, which
                    // keeps captions and values in the same columns. The tax caption is looked up
                    // through the cache rather than being fixed text.
                    case "TR_Hd":
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.              
                        break;

                    // Selecting the bookmark moves the insertion point there. Without this, the
                    // rows would be appended wherever the previous case left the selection.
                    case "TR_001":
                        mark.Select();
                        // When pTrans is null the bookmark is still selected but nothing is
                        // written, so the template keeps only whatever the bookmark already held.
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Charge rows: a transaction is listed when it has a product or a
                                // levy, or when it has none of product, levy, expense or payment.
                                // A transaction with only a payment or expense type is left out
                                // here and is written by "TRPay_001" instead. For example,
                                // productID 0, levyID 0 and paymentTypeID 3 matches neither branch
                                // and is skipped.
                                if (mTrans.mProductID > 0 || mTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Amounts use the "0.00" custom format, which gives two
                                    // decimals with no grouping and no currency symbol, so 1234.5
                                    // becomes "1234.50".
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    // Char 13 is a paragraph mark, so each transaction ends its
                                    // own line in the document.
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (mTrans.mProductID <= 0 && mTrans.mLevyID <= 0 && mTrans.mExpenseTypeID <= 0 && !(mTrans.mPaymentTypeID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }

                            }
                        }
                        break;

                    // Uses the same captions and the same double tab after "Date" as "TR_Hd", so
                    // the payment list lines up under the same tab stops as the charge list.
                    case "TRPay_Hd":
                        mark.Select();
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

                    case "TRPay_001":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Lists payments and expenses only. A record that carries both a
                                // product and a payment type appears both here and in "TR_001".
                                if (mTrans.mPaymentTypeID > 0 || mTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    case "TR_002":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // The filter looks only at the product ID and applies no payment,
                                // expense or levy test. Which of those records appear therefore
                                // depends on how the cache answers for their product ID.
                                if (!SdlCache.IsAccommodation(mTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    #endregion

                    #region Invoice v2
                    // Three template variants share one header. They differ only in that v5 adds
                    // the tax caption between "Quantity" and "Amount". Unlike "TR_Hd", a single
                    // tab follows each caption, so the rows below also use single tabs.
                    case "TR_Hdv2":
                    case "TR_Hdv3":
                    case "TR_Hdv5":
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Folio");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        // Only the v5 bookmark gets the extra caption. v2 and v3 go straight from
                        // "Quantity" to "Amount".
                        if (mark.Name == "TR_Hdv5")
                        {
                            pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        }
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TR_001v2":
                    case "TR_001v3":
                    case "TR_001v5":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Same charge filter as "TR_001", but the line follows the v2
                                // header: date, description, folio, quantity, then tax for v5
                                // only, then amount.
                                if (mTrans.mProductID > 0 || mTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The description is cut to at most 43 characters, and shorter
                                    // text is kept whole; a 50-character description keeps its
                                    // first 43. The else branch below writes the description
                                    // uncut.
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription.Substring(0, mTrans.mDescription.Length > 43 ? 43 : mTrans.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    string resData;
                                    // The folio field uses mOriginalReservationID when it is
                                    // positive and otherwise mReservationID. Either way it is
                                    // written as "ID - guest name", with the name fetched from the
                                    // database for each row.
                                    if (mTrans.mOriginalReservationID > 0)
                                    {
                                        resData = mTrans.mOriginalReservationID.ToString() + " - " + DBServer.GetGuestName(mTrans.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        resData = mTrans.mReservationID.ToString() + " - " + DBServer.GetGuestName(mTrans.mReservationID);
                                    }
                                    // Cut to 30 characters. For example, reservation 1502 with a
                                    // 40-character guest name gives a 47-character string ("1502 -
                                    // " is 7 characters), of which only the first 30 are written,
                                    // so long names lose their ending.
                                    pWordApp.Selection.InsertAfter(resData.Substring(0, resData.Length > 30 ? 30 : resData.Length));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // Only the v5 template has a tax column, so only v5 gets a tax
                                    // value and its tab. v2 and v3 rows have five fields, matching
                                    // their header.
                                    if (mark.Name == "TR_001v5")
                                    {
                                        pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    }
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (mTrans.mProductID <= 0 && mTrans.mLevyID <= 0 && mTrans.mExpenseTypeID <= 0 && !(mTrans.mPaymentTypeID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // In v2 and v3 there is no tax column, so these tabs skip
                                    // folio and quantity only. A v5 template skips its tax column
                                    // too.
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    if (mark.Name == "TR_001v5") pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }

                            }
                        }
                        break;

                    // Counting tab-separated fields, "Amount" is the fifth field here, the same
                    // position it holds under "TR_Hdv2". The two empty slots sit where that header
                    // has folio and quantity.
                    case "TRPay_Hdv2":
                        mark.Select();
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
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Same payment-or-expense filter as "TRPay_001". The rows follow
                                // the header above, with two empty fields before the amount and no
                                // tax field.
                                if (mTrans.mPaymentTypeID > 0 || mTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    case "TR_002v2":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Same non-accommodation filter as "TR_002". The rows are laid out
                                // with empty folio and quantity fields, so the amount is the fifth
                                // field, as in the v2 headers.
                                if (!SdlCache.IsAccommodation(mTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    #endregion

                    #region Invoice v3
                    // This v3 payment header has only one empty field between "Description" and
                    // "Amount", so the amount is the fourth field, one fewer than under "TR_Hdv3".
                    // The payment rows below keep that count.
                    case "TRPay_Hdv3":
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TRPay_001v3":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Both branches write identical lines. Because the payment test
                                // comes first, a transaction with both a payment and an expense
                                // type is written once, not twice.
                                if (mTrans.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (mTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    case "TR_002v3":
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Unlike "TRPay_001v3", this list keeps two empty fields, so its
                                // amount is the fifth field, as under "TR_Hdv3".
                                if (!SdlCache.IsAccommodation(mTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;
                    #endregion

                    #region Invoice v4
                    // Same captions and double tab as "TR_Hd". The v4 rows differ from v1 only in
                    // how tax and amount are formatted.
                    case "TR_Hdv4":
                        mark.Select();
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
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Same charge filter as "TR_001": product or levy rows, plus rows
                                // with none of product, levy, expense or payment.
                                if (mTrans.mProductID > 0 || mTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The currency symbol is placed inside the custom format
                                    // string, so it appears as a literal prefix; with symbol "$",
                                    // a tax of 12.5 becomes "$12.50". The leading "" makes the
                                    // format argument a string whatever type the symbol has.
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                                else if (mTrans.mProductID <= 0 && mTrans.mLevyID <= 0 && mTrans.mExpenseTypeID <= 0 && !(mTrans.mPaymentTypeID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // Same captions as "TR_Hdv4", so payments line up under the charge list's
                    // columns.
                    case "TRPay_Hdv4":
                        mark.Select();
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
                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Same payment-or-expense filter as "TRPay_001", written with the
                                // currency-prefixed v4 format.
                                if (mTrans.mPaymentTypeID > 0 || mTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    #endregion

                    #region GroupReceipt
                    // Group receipt header with one caption per field written by "GR_List", in the
                    // same order, each followed by a tab.
                    case "GR_Hd":
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Product");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Product Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Guest Name");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Adults");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        pWordApp.Selection.InsertAfter("Children");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                        break;

                    // Lists reservations rather than transactions, one line per reservation in
                    // list order. A null or empty pReses writes nothing.
                    case "GR_List":
                        mark.Select();
                        if (pReses != null)
                        {
                            foreach (BrameviaReservation mRes in pReses)
                            {
                                // Product name and description come from the cache by product ID.
                                // The guest field is the contact's title and surname, fetched from
                                // the database for each reservation.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(mRes.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.                    
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(mRes.ProductID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.                    
                                pWordApp.Selection.InsertAfter(DBServer.GetContactTitleSurname(mRes.ContactID));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.                    
                                pWordApp.Selection.InsertAfter(mRes.Adults.ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.
                                // The three child counts are summed into one "Children" value; for
                                // example, 1, 0 and 2 give "3".
                                pWordApp.Selection.InsertAfter((mRes.Child1 + mRes.Child2 + mRes.Child3).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Appending a tab.                    
                                // The tab written just before the paragraph mark mirrors the
                                // trailing tab after "Children" in the header.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }
                        }
                        break;
                    #endregion

                    #region GroupReceipt Bookmark Area
                    // Six captions for the grouped transaction rows below. "Price P/N" is filled
                    // only for accommodation products.
                    case "GRP_TransHd":
                        mark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Receipt");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Quantity");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Price P/N");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Total");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "GRP_Trans":
                        mark.Select();
                        if (pTrans != null)
                        {
                            // Rows are written in four passes over the same list, so they come out
                            // grouped: products first, then levies, expenses and payments, each
                            // group in list order. A transaction that matches more than one test,
                            // such as one with both a product and a levy, is written once per
                            // matching pass.
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                if (mTrans.mProductID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    // The price is the amount divided by the quantity, computed
                                    // only for accommodation products with a non-zero quantity.
                                    // For example, amount 300 and quantity 3 with symbol "$" give
                                    // "$100.00". Other products get no text, and the following tab
                                    // keeps the total in its column.
                                    if (SdlCache.IsAccommodation(mTrans.mProductID) && mTrans.mQuantity != 0)
                                    {
                                        pWordApp.Selection.InsertAfter((mTrans.mAmount / mTrans.mQuantity).ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    }
                                    else { pWordApp.Selection.InsertAfter(""); }
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }

                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Levy rows never show a price. The empty insert plus its tab
                                // keeps the same six-field layout as the product rows.
                                if (mTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }

                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Expense rows use the same six fields as levy rows, with the
                                // price left empty.
                                if (mTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }

                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                // Payment rows come last, with the same six fields and an empty
                                // price.
                                if (mTrans.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                }
                            }
                        }
                        break;

                    // Unlike the other cases, this one needs the bookmark to sit in a Word table
                    // cell, with at least six cells reachable to its right in reading order. Each
                    // of the six values is inserted, and the selection moves one cell right
                    // between them, so a row is filled with date, description, quantity, unit
                    // price, tax and amount.
                    case "Transactions":
                        decimal dcDuePayments = 0;
                        decimal dcLevies = 0;
                        decimal dcTax = 0;
                        decimal dcAmount = 0;
                        decimal dcNet = 0;
                        decimal dcGst = 0;
                        // InsertRowsBelow takes its row count by ref as object, and 1 adds a
                        // single row per call.
                        object iTblRows = 1;
                        // Set once any table row has been written. The payment pass reads it to
                        // decide whether to open a new row before writing.
                        bool isTrans = false;

                        mark.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo mTrans in pTrans)
                            {
                                if (mTrans.mPaymentTypeID > 0 || mTrans.mExpenseTypeID > 0)
                                {
                                    dcTax += mTrans.mTax;
                                    dcAmount += mTrans.mAmount;
                                    if (mTrans.mPaymentTypeID > 0)
                                        dcDuePayments += mTrans.mAmount;
                                }
                                else if (mTrans.mProductID > 0)
                                {
                                    dcLevies += mTrans.mLevies;
                                    dcTax += mTrans.mTax;
                                    dcAmount += mTrans.mAmount;
                                    dcNet += (mTrans.mAmount - mTrans.mTax);
                                    dcGst += mTrans.mTax;
                                }

                                // Charge rows (product or levy) are written in this first pass, in
                                // list order. Payments and expenses follow in the second pass, so
                                // charges sit above payments in the table whatever their order in
                                // pTrans.
                                if (mTrans.mProductID > 0 || mTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(mTrans.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(mTrans.mDescription);
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    // An empty format string gives the value's default text form,
                                    // so a quantity of 2 prints "2".
                                    pWordApp.Selection.InsertAfter(mTrans.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    // The "##,###0.00" format groups thousands and keeps two
                                    // decimals, after the currency symbol prefix. For example,
                                    // 1234.5 with "$" becomes "$1,234.50", and 0.5 becomes
                                    // "$0.50".
                                    pWordApp.Selection.InsertAfter(mTrans.mUnitPrice.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(mTrans.mTax.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(mTrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // After the amount cell, a row is added below and the
                                    // selection moves one cell on before the next transaction's
                                    // date is written.
                                    pWordApp.Selection.InsertRowsBelow(ref iTblRows);
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    isTrans = true;
                                }
                            }


                            // The second pass writes payment and expense rows. When a row has
                            // already been written, it adds a row below and moves one cell on
                            // before writing, so each of these transactions gets its own row. When
                            // none has been written, the first one goes into the bookmark's own
                            // row.
                            pTrans.ForEach(daytrans =>
                            {
                                if (daytrans.mPaymentTypeID > 0 || daytrans.mExpenseTypeID > 0)
                                {
                                    if (isTrans)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref iTblRows);
                                        pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    }
                                    // Payments show their bank date, while expenses show the
                                    // effective date, so the first column mixes the two kinds of
                                    // date.
                                    if (daytrans.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(daytrans.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(daytrans.mDateEffectiveShort);
                                    }
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(daytrans.mDescription);
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(daytrans.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(daytrans.mUnitPrice.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(daytrans.mTax.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref iUnitType, ref iCount, ref iMove);
                                    pWordApp.Selection.InsertAfter(daytrans.mAmount.ToString("" + SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // Unlike the first pass, no row is added after the amount
                                    // here. The next payment or expense adds its own row before
                                    // writing, so this pass does not leave a blank row after its
                                    // last entry.
                                    isTrans = true;
                                }
                            });

                        }
                        break;
                        #endregion
                        #endregion
                }
            }
            // The document has been changed in place through the application object, and the same
            // instance is handed back to the caller.
            return pWordApp;
        }
        #endregion
    }
}
