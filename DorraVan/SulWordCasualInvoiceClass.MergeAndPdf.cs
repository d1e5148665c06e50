using System;
using System.Collections.Generic;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace DorraVan
{
    public partial class SulWordCasualInvoiceClass
    {
        /// <summary>
        /// Merges the casual invoice template: a Temp copy is opened in Word, the merge names are
        /// replaced, the transaction rows go in at the bookmarks, and Word is shown with the result.
        /// </summary>
        private void doWordAppMerge(string pDocName)
        {
            try
            {
                mWordApp = new Word.ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(pDocName);
                FindAndReplaceAll();
                new BookmarkClass().LoadCasualInvoiceBookMarks(mWordApp, mTrans);
                mWordApp.Visible = true;
            }
            catch (Exception ex)
            {
                closeWord();
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }

        /// <summary>
        /// Keeps a PDF of a POS tab's casual invoice, or of its pro forma while no invoice exists,
        /// through the version 6 Word layout (the Pdf and POS document types). The file is written
        /// to the reports Temp folder and opened only when pOpenFile is set; its path is returned,
        /// or "" when nothing was made. The terminal's invoice footer fills the vFooter field.
        /// </summary>
        public static string SaveCasualInvoicePDF(int pResID, int pInvoiceID, List<BrameviaTransaction> pTrans, int pPosTabID, string pPosTableName, bool pOpenFile, string pFooter, string pRoomName)
        {
            if (!SdlDB.Active) return "";
            BrameviaReservation res = pResID > 0 ? SdlDB.DBServer.LoadReservation1(pResID) : null;
            SdlContact cont = res == null ? null : SdlCache.GetContact(res.ContactID);
            var doc = new SulVer6WordClass(pInvoiceID > 0 ? HTMLDocType.Pdf : HTMLDocType.POS, pInvoiceID, res, null, pTrans, cont, null,
                false, false, true, false, pRoomName, pPosTableName, pFooter, pOpenFile);
            return doc.PDFPath;
        }
    }
}
