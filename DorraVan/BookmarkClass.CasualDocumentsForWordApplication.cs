/*
 * Fills bookmarks in the active Word document with a tab-separated transaction table. It writes a
 * header row at the bookmark named "TR_Hd" and one paragraph per transaction at "TR_001". Both
 * methods have the same body and return the Application they were given. Each row is built by
 * repeated Selection.InsertAfter calls; Word widens the selection to cover each inserted piece, so
 * the next call appends after it and the pieces land in call order. Bookmarks with any other name
 * are left untouched.
 */
using Microsoft.Office.Interop.Word;
using JalvaVel;
using System;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;


namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Walks every bookmark of the active document and fills only the two known names; the
        /// order of pTrans becomes the row order.
        /// </summary>
        public Application LoadCasualProfBookMarks(Application pWordApp, List<BrameviaTransaction> pTrans)
        {
            object oCount = 1;
            object oUnits = WdUnits.wdCell;
            object oMove = WdMovementType.wdMove;
            foreach (Bookmark oBookMark in pWordApp.ActiveDocument.Bookmarks)
            {
                switch (oBookMark.Name)
                {
                    case "TR_Hd":
                        // Header labels are separated by tab characters (char 9); the double tab
                        // after "Date" matches the double tab written after each row's date, so
                        // the description column lines up.
                        oBookMark.Select();
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        // The tax column heading comes from SdlCache rather than a fixed label.
                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());                        
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                        break;

                    case "TR_001":
                        oBookMark.Select();
                        // With a null list the bookmark is still selected but nothing is written;
                        // an empty list gives the same result.
                        if (pTrans == null) break;
                        foreach (BrameviaTransaction dt in pTrans)
                        {
                            
                            // Payments (PaymentTypeID above zero) show their creation date; any
                            // other transaction, for example one with PaymentTypeID 0, shows its
                            // effective date.
                            if (dt.PaymentTypeID > 0)
                                pWordApp.Selection.InsertAfter(dt.DateCreated.ToShortDateString());
                            else
                                pWordApp.Selection.InsertAfter(dt.DateEffective.ToShortDateString());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(dt.Comments);
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            // Tax and amount use two decimals, so 3.5 becomes "3.50" and 12
                            // becomes "12.00".
                            pWordApp.Selection.InsertAfter(dt.Tax1.ToString("0.00"));
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(dt.Amount.ToString("0.00"));
                            // A carriage return (char 13) ends the paragraph, so each transaction
                            // becomes its own line.
                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                        }
                        break;
                    default:
                        break;
                }
            }
            // The returned object is the one passed in; all document changes have already been
            // made in place.
            return pWordApp;
        }


        /// <summary>
        /// Same steps as LoadCasualProfBookMarks: a header at "TR_Hd" and one row per transaction
        /// at "TR_001".
        /// </summary>
        public Application LoadCasualInvoiceBookMarks(Application pWordApp, List<BrameviaTransaction> pTrans)
        {
            object oCount = 1;
            object oUnits = WdUnits.wdCell;
            object oMove = WdMovementType.wdMove;
            foreach (Bookmark oBookMark in pWordApp.ActiveDocument.Bookmarks)
            {
                switch (oBookMark.Name)
                {
                    case "TR_Hd":
                        oBookMark.Select();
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
                        oBookMark.Select();
                        // A null list leaves the selected bookmark without rows.
                        if (pTrans == null) break;
                        foreach (BrameviaTransaction dt in pTrans)
                        {
                            // Same date rule: creation date when PaymentTypeID is above zero,
                            // effective date otherwise.
                            if (dt.PaymentTypeID > 0)
                                pWordApp.Selection.InsertAfter(dt.DateCreated.ToShortDateString());
                            else
                                pWordApp.Selection.InsertAfter(dt.DateEffective.ToShortDateString());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(dt.Comments);
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(dt.Tax1.ToString("0.00"));
                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                            pWordApp.Selection.InsertAfter(dt.Amount.ToString("0.00"));
                            // The carriage return closes each row as a separate paragraph.
                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                        }
                        break;
                    default:
                        break;
                }
            }
            return pWordApp;
        }

    }
}
