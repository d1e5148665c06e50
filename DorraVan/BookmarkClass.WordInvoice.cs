/*
 * Writes invoice and guest-register content into the bookmarks of the active Word document. One
 * method walks every bookmark and switches on its name: heading bookmarks get fixed column titles,
 * and row bookmarks get one line per matching transaction or reservation. Most layouts are plain
 * text, with a tab between columns and a paragraph mark after each row, so headings and rows line
 * up only when they emit the same tabs. The Transactions bookmark fills Word table cells instead.
 * Every transaction bookmark filters the same pTrans list, and SdlCache and DBServer supply tax
 * names, product data, currency symbol and guest names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Microsoft.Office.Interop.Word;
using MSExcel = Microsoft.Office.Interop.Excel;
using sPDF = sharpPDF;
using sPDFEnumerators = sharpPDF.Enumerators;
using JalvaVel.LordaliaWCF;
using JalvaVel;
using static JalvaVel.SdlDB;
using System.Xml.Serialization;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// This will load the User's selected Invoice Variable
        /// </summary>
        public ApplicationClass LoadWordInvoiceBookMarks(ApplicationClass pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans, List <BrameviaReservation> pReses)
        {
            // Unit, Extend and Count are objects because the Word interop MoveRight takes its
            // arguments by reference as objects. They mean: move by one cell, without extending
            // the selection.
            object Unit;
            object Extend;
            object Count;

            // ResDesc holds the folio text for the v2, v3 and v5 row cases. It is reassigned for
            // every written transaction before it is inserted, so text built for an earlier
            // transaction or bookmark never reaches the page.
            string ResDesc = string.Empty;

            Unit = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            Extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            Count = 1;

            // Each bookmark is handled on its own, in the order the document's Bookmarks
            // collection yields them. A name that matches no case falls through the switch, which
            // has no default branch, so that bookmark is left as it is. A document must be active
            // when this runs.
            foreach (Bookmark oBk in pWordApp.ActiveDocument.Bookmarks)
            {
                // Matching is an exact, case-sensitive string comparison, so a bookmark whose name
                // differs only in letter case or carries extra characters matches no case and gets
                // no content.
                switch (oBk.Name.ToString())
                {
                    #region DefaultTemplateV1

                    /********************************************
                    /Default Template versions Version 1
                    /********************************************/

                    case "TR_Hd":

                        // Selecting the bookmark puts the Word selection on it. Each
                        // Selection.InsertAfter then appends after the selection and extends it
                        // over the new text, so successive calls write left to right in call
                        // order. Reordering the calls reorders the columns on the page.
                        oBk.Select();
                        // Heading columns are Date, an empty column, Description, the tax name and
                        // Amount. The second tab after Date matches the double tab written after
                        // the date in TR_001 and TR_002 rows, which keeps Description at the third
                        // tab stop. No paragraph mark is added, so the heading stays on the
                        // bookmark's own line.
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        // The tax column title comes from SdlCache.GetDefaultTaxName, so the
                        // heading shows whatever name the cache returns at the time of the call
                        // rather than a fixed word.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName()); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Rows are written for transactions that have a product or levy id above zero,
                    // plus transactions whose product, levy, expense and payment ids are all zero
                    // or below. A transaction with only a payment or expense id is skipped here;
                    // TRPay_001 writes those.
                    case "TR_001":
                        oBk.Select();
                        // With a null list the bookmark is selected but nothing is written; an
                        // empty list gives the same outcome.
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Example: mProductID 12 with mLevyID 0 takes this branch. A
                                // transaction with mPaymentTypeID 3 and every other id at zero
                                // matches neither branch and is left out.
                                if (oTrans.mProductID > 0 || (oTrans.mLevyID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    // Character 13 is Word's paragraph mark and ends the row, so
                                    // the next transaction starts on a new paragraph. Tax and
                                    // amount use the fixed pattern 0.00 with the current culture's
                                    // decimal separator, e.g. 12.5 prints as 12.50.
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0) 
                                    && (oTrans.mExpenseTypeID <= 0) && (oTrans.mPaymentTypeID <= 0))
                                {
                                    // This branch writes the same columns as the first one; its
                                    // condition admits transactions with no product, levy, expense
                                    // or payment id, e.g. one whose four ids are all 0.
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    // TRPay_Hd repeats the TR_Hd titles, so the payment rows under it use the same
                    // five tab stops: Date, blank, Description, tax name, Amount.
                    case "TRPay_Hd":

                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName()); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // TRPay_001 writes, in list order, only transactions with a payment type or
                    // expense type id above zero, using the same date, blank, description, tax and
                    // amount columns as TR_001.
                    case "TRPay_001":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Example: mPaymentTypeID 2 with mExpenseTypeID 0 is written. A
                                // transaction with only a product id is not, whatever its amount.
                                if (oTrans.mPaymentTypeID > 0 || oTrans.mExpenseTypeID>0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    // TR_002 tests only SdlCache.IsAccommodation on the product id, so every
                    // transaction the cache does not report as accommodation is written, whatever
                    // its levy, expense or payment ids. Rows use the same five-column text layout
                    // as TR_001.
                    case "TR_002":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {

                                if (!SdlCache.IsAccommodation(oTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }

                        break;

                    #endregion

                    #region DefaultTemplateV2

                    /********************************************
                    /Default Template versions Version 2
                    /********************************************/

                    case "TR_Hdv2":

                        // Version 2 headings drop the blank column of version 1: Date,
                        // Description, Folio, Quantity and Amount, each followed by a single tab.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Folio"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
 
                        pWordApp.Selection.InsertAfter("Quantity"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    case "TR_Hdv3":

                        // TR_Hdv3 writes exactly the same titles as TR_Hdv2, so a template using
                        // either bookmark name gets identical headings.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        
                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Folio"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Quantity"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;


                    case "TR_Hdv5":

                        // TR_Hdv5 is TR_Hdv2 with the tax-name column placed between Quantity and
                        // Amount, giving the six columns that TR_001v5 rows write.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Folio"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Quantity"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName()); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Rows follow the Date, Description, Folio, Quantity, Amount layout. The Folio
                    // column holds a reservation number and guest name instead of the tax figure
                    // that version 1 printed.
                    case "TR_001v2":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mProductID > 0 || (oTrans.mLevyID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // The description is cut to at most 43 characters: a
                                    // 50-character description keeps its first 43, while a
                                    // 20-character one is written whole.
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription.Substring(0, oTrans.mDescription.Length > 43 ? 43 : oTrans.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // The folio refers to the original reservation when its id is
                                    // above zero, otherwise to the transaction's own reservation.
                                    // Example: mOriginalReservationID 0 and mReservationID 1542
                                    // gives "1542 - " followed by the name that GetGuestName(1542)
                                    // returns.
                                    if (oTrans.mOriginalReservationID > 0)
                                    {
                                        // GetGuestName is called once for each product or levy row
                                        // written, so the number of calls grows with the list.
                                        ResDesc = oTrans.mOriginalReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        ResDesc = oTrans.mReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mReservationID);
                                    }
                                    // The folio text is limited to 30 characters, id and separator
                                    // included: for id 1542 the prefix "1542 - " uses 7, leaving
                                    // 23 characters for the guest name.
                                    pWordApp.Selection.InsertAfter(ResDesc.Substring(0,ResDesc.Length>30? 30 :ResDesc.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // Quantity is written with its default ToString, not with the
                                    // 0.00 pattern used for the amount.
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0)
                                    && (oTrans.mExpenseTypeID <= 0) && (oTrans.mPaymentTypeID <= 0))
                                {
                                    // Transactions with no product, levy, expense or payment id
                                    // keep their full, uncut description and leave Folio and
                                    // Quantity empty, which is why two extra tabs follow the
                                    // description before the amount.
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;


                    // TR_001v3 repeats TR_001v2 step for step: same filters, same 43- and
                    // 30-character limits, same choice of reservation for the folio, same columns.
                    case "TR_001v3":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mProductID > 0 || (oTrans.mLevyID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription.Substring(0, oTrans.mDescription.Length > 43 ? 43 : oTrans.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    if (oTrans.mOriginalReservationID > 0)
                                    {
                                        ResDesc = oTrans.mOriginalReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        ResDesc = oTrans.mReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mReservationID);
                                    }
                                    pWordApp.Selection.InsertAfter(ResDesc.Substring(0, ResDesc.Length > 30 ? 30 : ResDesc.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0)
                                    && (oTrans.mExpenseTypeID <= 0) && (oTrans.mPaymentTypeID <= 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    // TR_001v5 adds the tax amount between Quantity and Amount, matching the six
                    // columns of TR_Hdv5; otherwise it follows TR_001v2.
                    case "TR_001v5":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mProductID > 0 || (oTrans.mLevyID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription.Substring(0, oTrans.mDescription.Length > 43 ? 43 : oTrans.mDescription.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    if (oTrans.mOriginalReservationID > 0)
                                    {
                                        ResDesc = oTrans.mOriginalReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mOriginalReservationID);
                                    }
                                    else
                                    {
                                        ResDesc = oTrans.mReservationID + " - " + SdlDB.DBServer.GetGuestName(oTrans.mReservationID);
                                    }
                                    pWordApp.Selection.InsertAfter(ResDesc.Substring(0, ResDesc.Length > 30 ? 30 : ResDesc.Length));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0)
                                    && (oTrans.mExpenseTypeID <= 0) && (oTrans.mPaymentTypeID <= 0))
                                {
                                    // For transactions without any id the folio, quantity and tax
                                    // columns stay blank, so four tabs follow the description here
                                    // instead of the three used in the v2 and v3 cases.
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    // TRPay_Hdv2 titles only Date, Description and Amount; the two bare tabs give
                    // the Folio and Quantity positions no title, so the amount still sits in the
                    // fifth column.
                    case "TRPay_Hdv2":

                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());   

                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Payments and expenses are written with date, description, two empty columns
                    // and amount; no tax, folio or quantity is shown for them.
                    case "TRPay_001v2":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mPaymentTypeID > 0 || oTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // Descriptions in these rows are written whole, without the
                                    // 43-character cut applied to product and levy rows.
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;


                    // TR_002v2 writes every transaction not reported as accommodation, in the same
                    // date, description, two blanks, amount layout as TRPay_001v2.
                    case "TR_002v2":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {

                                if (!SdlCache.IsAccommodation(oTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }

                        break;

                    case "TRPay_Hdv3":

                        // TRPay_Hdv3 has one untitled column between Description and Amount,
                        // giving four columns in all.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Each row has four columns: date, description, one empty column and the
                    // amount.
                    case "TRPay_001v3":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Payments are tested first and expenses only in the else branch,
                                // so a transaction carrying both ids is written once. Both
                                // branches write identical rows, and the single loop keeps list
                                // order rather than putting payments before expenses.
                                if (oTrans.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mExpenseTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                        pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                        pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                        pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                        pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(((char)13).ToString());
                                    }
                            }
                        break;

                    // Rows take the same layout as TR_002v2: date, description, two empty columns
                    // and the amount, for each transaction not reported as accommodation.
                    case "TR_002v3":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {

                                if (!SdlCache.IsAccommodation(oTrans.mProductID))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString("0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }

                        break;

                    #endregion

                    #region DefaultTemplateV4

                    /********************************************
                    /Default Template versions Version 4
                    /********************************************/
                    case "TR_Hdv4":

                        // TR_Hdv4 repeats the version 1 heading: Date, blank, Description, tax
                        // name and Amount.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName()); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Filters and columns are the same as in TR_001; the only change is that tax
                    // and amount carry the venue currency symbol.
                    case "TR_001v4":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mProductID > 0 || (oTrans.mLevyID > 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // The currency symbol is joined into the custom format string,
                                    // where characters that are not format specifiers are copied
                                    // literally; with symbol $ a tax of 7.5 prints as $7.50. A
                                    // symbol holding a format character such as 0, #, a period or
                                    // % is read as part of the pattern instead.
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                                else if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0)
                                    && (oTrans.mExpenseTypeID <= 0) && (oTrans.mPaymentTypeID <= 0))
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol +"0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol +"0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    // TRPay_Hdv4 has the same five titles as TR_Hdv4, so payment rows under it
                    // line up with the charge rows.
                    case "TRPay_Hdv4":

                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName()); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Amount"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // Payments and expenses use the version 1 layout, with the currency symbol
                    // added to tax and amount.
                    case "TRPay_001v4":
                        oBk.Select();
                        if (pTrans != null)
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mPaymentTypeID > 0 || oTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        break;

                    #endregion

                    #region GuestRegisterV1

                    /********************************************
                    /Guest Register Template versions Version 1
                    /********************************************/

                    case "GR_Hd":

                        // Each guest register title, the last one included, is followed by a tab,
                        // matching the trailing tab that GR_List writes before its paragraph mark.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Product"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Product Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Guest Name"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Adults"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());
                        pWordApp.Selection.InsertAfter("Children"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // GR_List reads the reservation list rather than the transactions; a null list
                    // writes nothing.
                    case "GR_List":
                        oBk.Select();
                        if (pReses != null)
                            foreach (BrameviaReservation oRes in pReses)
                            {
                                // Product name and description are looked up in SdlCache by the
                                // reservation's product id, and the guest column comes from
                                // DBServer.GetContactTitleSurname for the reservation's contact,
                                // one call per reservation.
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductName(oRes.ProductID));
                                pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(oRes.ProductID));
                                pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                pWordApp.Selection.InsertAfter(DBServer.GetContactTitleSurname(oRes.ContactID));
                                pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                pWordApp.Selection.InsertAfter(oRes.Adults.ToString());
                                pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                // Children is the sum of the three child counts, e.g. Child1 2,
                                // Child2 1 and Child3 0 prints 3. The addition happens before
                                // ToString, so the result is a number, not the digits joined
                                // together.
                                pWordApp.Selection.InsertAfter((oRes.Child1 + oRes.Child2 + oRes.Child3).ToString());
                                pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                pWordApp.Selection.InsertAfter(((Char)13).ToString());
                            }

                        break;

                    #endregion
                    #region GuestRegisterV2

                    /********************************************
                    /Guest Register Template versions Version 2
                    /********************************************/


                    case "GRP_TransHd":

                        // Six column titles are written, in the order GRP_Trans fills them: Date,
                        // Description, Receipt, Quantity, Price P/N and Total.
                        oBk.Select();
                        pWordApp.Selection.InsertAfter("Date"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Description"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Receipt"); pWordApp.Selection.InsertAfter(((Char)9)
                            .ToString());

                        pWordApp.Selection.InsertAfter("Quantity"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Price P/N"); pWordApp.Selection.InsertAfter(((Char)9).ToString());

                        pWordApp.Selection.InsertAfter("Total"); pWordApp.Selection.InsertAfter(((Char)9).ToString());
                        break;

                    // pTrans is walked four times, so rows come out grouped: products, then
                    // levies, then expenses, then payments, each group in list order. The tests
                    // are independent, so a transaction with, say, both a product id and a payment
                    // type id is written once in each matching group.
                    case "GRP_Trans":
                        oBk.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Only transactions with a product id join this first group, and
                                // only this group can show a price in the Price P/N column.
                                if (oTrans.mProductID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    if (SdlCache.IsAccommodation(oTrans.mProductID) && oTrans.mQuantity != 0)
                                    {
                                        // The per-night price is only worked out for accommodation
                                        // products, e.g. an amount of 300.00 over a quantity of 3
                                        // gives 100.00. With a quantity of zero, the price column
                                        // is left empty rather than printing a value.
                                        pWordApp.Selection.InsertAfter((oTrans.mAmount/(decimal)oTrans.mQuantity).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    }
                                    else
                                    {
                                        // An empty string adds no text; the tab that follows still
                                        // moves on to the Total column, so Price P/N stays blank
                                        // for this row.
                                        pWordApp.Selection.InsertAfter("");
                                    }

                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    // Total is the full transaction amount with the currency
                                    // symbol, e.g. 300 shows as $300.00 when the symbol is $.
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Levy rows have the same columns as product rows, but Price P/N
                                // is always left empty.
                                if (oTrans.mLevyID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Expense rows follow all levy rows, again with Price P/N left
                                // empty.
                                if (oTrans.mExpenseTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                // Payment rows come last, after every product, levy and expense
                                // row.
                                if (oTrans.mPaymentTypeID > 0)
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mReceipt);
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString());
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter("");
                                    pWordApp.Selection.InsertAfter(((Char)9).ToString());
                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                    pWordApp.Selection.InsertAfter(((char)13).ToString());
                                }
                            }
                        }
                        break;
                    

                #endregion

               #region NativeTemplate

                    /********************************************
                    /Native Template
                    /********************************************/

                    case "Transactions":

                        Decimal mPayments;
                        Decimal mLevies;
                        Decimal mTax;
                        Decimal mNet;
                        Decimal mBalance;
                        Decimal mGross;
                        // oRow is the number of rows each InsertRowsBelow call adds, one, and it
                        // is an object because the interop takes the count by reference.
                        object oRow = 1;

                        mPayments = 0;
                        mLevies = 0;
                        mTax = 0;
                        mNet = 0;
                        mBalance = 0;
                        mGross = 0;

                        // InsertedRow records whether any row has been written yet. The payment
                        // pass uses it to decide whether to add a row before writing, so when no
                        // product or levy row came first the first payment goes into the row
                        // holding the bookmark.
                        bool InsertedRow = false;


                        // This case expects the bookmark to sit in the first cell of a Word table
                        // row: each value goes into the current cell, and MoveRight by one cell
                        // steps to the next one.
                        oBk.Select();
                        if (pTrans != null)
                        {
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mPaymentTypeID > 0 || (oTrans.mExpenseTypeID > 0))
                                {
                                    mTax += oTrans.mTax;
                                    mGross += oTrans.mAmount;
                                    if (oTrans.mPaymentTypeID>0)
                                    mPayments += oTrans.mAmount;
                                }
                                else if (oTrans.mProductID > 0)
                                {
                                    mLevies += oTrans.mLevies;
                                    mTax += oTrans.mTax;
                                    mGross += oTrans.mAmount;
                                    mNet += oTrans.mAmount - oTrans.mTax;
                                    mBalance += oTrans.mTax;
                                }
                                // The empty branch skips transactions with neither a product nor a
                                // levy id. Every other transaction is written as six cells: date,
                                // description, quantity, unit price, tax and amount.
                                if (oTrans.mProductID <= 0 && (oTrans.mLevyID <= 0))
                                {}
                                else
                                {
                                    pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    // Unit price, tax and amount use ##,###0.00 after the currency
                                    // symbol: at least one integer digit, the culture's thousands
                                    // grouping and two decimals. With symbol $ and comma grouping,
                                    // 1234.5 prints $1,234.50 and 0.5 prints $0.50.
                                    pWordApp.Selection.InsertAfter(oTrans.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // After the amount cell, a row is added below the current one
                                    // and the selection moves on by one cell before the next
                                    // transaction is written.
                                    pWordApp.Selection.InsertRowsBelow(ref oRow);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);
                                    InsertedRow = true;
      
                                }

                                
                            }

                            // The second pass writes payments and expenses after every product and
                            // levy row, whatever their place in the list.
                            foreach (BrameviaTransaction.sTransDispInfo oTrans in pTrans)
                            {
                                if (oTrans.mPaymentTypeID > 0 || (oTrans.mExpenseTypeID > 0))
                                {
                                    // Once any row has been written, another row is inserted
                                    // before this transaction's cells are filled. This pass never
                                    // adds a row after its own amount cell, so rows are added
                                    // ahead of each payment or expense rather than behind it.
                                    if (InsertedRow == true)
                                    {
                                        pWordApp.Selection.InsertRowsBelow(ref oRow);
                                        pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    }
                                    // Payments show their bank date; expenses keep the effective
                                    // date used for the product and levy rows.
                                    if (oTrans.mPaymentTypeID > 0)
                                    {
                                        pWordApp.Selection.InsertAfter(oTrans.mBankDateShort);
                                    }
                                    else
                                    {
                                        pWordApp.Selection.InsertAfter(oTrans.mDateEffectiveShort);
                                    }
                                    
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mDescription);
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mQuantity.ToString(""));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    pWordApp.Selection.MoveRight(ref Unit, ref Count, ref Extend);

                                    pWordApp.Selection.InsertAfter(oTrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                                    // Setting the flag after the first payment or expense written
                                    // makes every later one in this pass insert its own row first.
                                    InsertedRow = true;
                                }
                            }
                        }
                        break;
                    #endregion
                }
            }

            // The application object passed in is returned, with its active document now filled.
            return pWordApp;
        }
    }
}
