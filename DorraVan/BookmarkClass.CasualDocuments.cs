/*
 * Writes a tab-separated transaction table into the active Word document, finding the places to
 * write by bookmark name. Both methods walk the same bookmarks and produce identical text: a
 * header row at "TR_Hd" and one row per transaction at "TR_001". Each step selects the bookmark
 * and then chains Selection.InsertAfter calls. Word extends the selection over inserted text, so
 * each piece lands after the one before it. The caller passes a Word application whose active
 * document already holds these bookmarks, and gets the same application object back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using sharpPDF;
using sharpPDF.Exceptions;
using sharpPDF.Enumerators;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public partial class BookmarkClass
    {
       
        /// <summary>
        /// Fills only the bookmarks named "TR_Hd" and "TR_001" in the active document; bookmarks
        /// with any other name are left as they are.
        /// </summary>
        public Microsoft.Office.Interop.Word.ApplicationClass LoadCasualProfBookMarks(Microsoft.Office.Interop.Word.ApplicationClass pWordApp,List<BrameviaTransaction>pTrans)
        {

        
            object FValue = 1;
            object wdUnits = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object wdMove = Microsoft.Office.Interop.Word.WdMovementType.wdMove;

            foreach (Microsoft.Office.Interop.Word.Bookmark bm in pWordApp.ActiveDocument.Bookmarks)
            {

                switch (bm.Name)
                {
                    // Two tabs follow "Date" so the header columns line up with the data rows,
                    // which also put two tabs after the date; the tax column title comes from the
                    // cached default tax name.
                    case "TR_Hd":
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
                    case "TR_001":
                        bm.Select();
                        // A null list leaves the bookmark selected but adds no rows, and an empty
                        // list has the same result.
                        if (pTrans != null)
                            foreach (BrameviaTransaction t in pTrans)
                            {
                                // Receipts show their creation date; all other transactions show
                                // their effective date.
                                if (t.PaymentTypeID > 0) //PaymetTypeID >0 denotes a receipt, so date created is the date
                                    pWordApp.Selection.InsertAfter(t.DateCreated.ToShortDateString());

                                else
                                    pWordApp.Selection.InsertAfter(t.DateEffective.ToShortDateString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // The transaction's comments fill the description column.
                                pWordApp.Selection.InsertAfter(t.Comments);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // Tax and amount are formatted with two decimals, so a tax of 12.5
                                // appears as "12.50" and 7 as "7.00".
                                pWordApp.Selection.InsertAfter(Convert.ToString(t.Tax1.ToString("0.00")));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToString(t.Amount.ToString("0.00")));
                                // Character 13 ends the row as a new paragraph, so the next
                                // transaction starts on its own line.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }                      

                        break;


                }
            }


            // Returns the same application instance that was passed in, now with its active
            // document edited.
            return pWordApp;

        }

        /// <summary>
        /// For the same bookmarks and transactions, produces text identical to
        /// LoadCasualProfBookMarks.
        /// </summary>
        public Microsoft.Office.Interop.Word.ApplicationClass LoadCasualInvoiceBookMarks(Microsoft.Office.Interop.Word.ApplicationClass pWordApp, List<BrameviaTransaction> pTrans)
        {

            object FValue = 1;
            object wdUnits = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object wdMove = Microsoft.Office.Interop.Word.WdMovementType.wdMove;

            foreach (Microsoft.Office.Interop.Word.Bookmark bm in pWordApp.ActiveDocument.Bookmarks)
            {

                switch (bm.Name)
                {
                    // Uses the same header layout as LoadCasualProfBookMarks, with tab stops
                    // matching the rows written at "TR_001".
                    case "TR_Hd":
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
                    case "TR_001":
                        bm.Select();
                        // With no transactions, the bookmark gets no rows.
                        if (pTrans != null)
                            foreach (BrameviaTransaction t in pTrans)
                            {
                                // A positive payment type marks a receipt, so the creation date is
                                // used instead of the effective date.
                                if (t.PaymentTypeID > 0) //PaymetTypeID >0 denotes a receipt, so date created is the date
                                    pWordApp.Selection.InsertAfter(t.DateCreated.ToShortDateString());

                                else
                                    pWordApp.Selection.InsertAfter(t.DateEffective.ToShortDateString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(t.Comments);
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                // Two-decimal formatting keeps the tax and amount columns
                                // consistent, for example 3 becomes "3.00".
                                pWordApp.Selection.InsertAfter(Convert.ToString(t.Tax1.ToString("0.00")));
                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(Convert.ToString(t.Amount.ToString("0.00")));
                                // The paragraph mark ends the row so the next transaction starts
                                // on a new line.
                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                            }                      

                        break;


                }
            }


            // Hands back the caller's application object for any further work on the document.
            return pWordApp;

        }
    }
}
