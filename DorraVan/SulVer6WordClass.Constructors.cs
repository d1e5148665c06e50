using System;
using System.Collections.Generic;
using Word = Microsoft.Office.Interop.Word;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace DorraVan
{
    public partial class SulVer6WordClass
    {
        /// <summary>Path of the PDF a Pdf or POS document was saved to; "" when none was made.</summary>
        public string PDFPath { get; private set; } = "";

        /// <summary>
        /// Builds a document from the venue's version 6 Word template (TemplateN.doc, N from the
        /// venue setting of the document type): merge fields, then the transaction, total and
        /// message bookmarks. An e-mailed document goes to the contact as PDF; otherwise Word is
        /// shown with it.
        /// </summary>
        public SulVer6WordClass(HTMLDocType pHTMLDocType, int pInvoiceID, BrameviaReservation pRes, List<BrameviaReservation> pReses,
            List<BrameviaTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pUseGroupPax,
            bool pDoSort, string pRoomName, string pPosTableName)
            : this(pHTMLDocType, pInvoiceID, pRes, pReses, pTrans, pContact, pAccount, pIsEmail, pIsGuest, pUseGroupPax, pDoSort, pRoomName, pPosTableName, null, false)
        {
        }

        /// <summary>
        /// The Pdf and POS types (a POS tab's casual invoice and pro forma) are only saved as PDF,
        /// opened when pOpenPDF is set, with pFooter in the vFooter field.
        /// </summary>
        internal SulVer6WordClass(HTMLDocType pHTMLDocType, int pInvoiceID, BrameviaReservation pRes, List<BrameviaReservation> pReses,
            List<BrameviaTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pUseGroupPax,
            bool pDoSort, string pRoomName, string pPosTableName, string pFooter, bool pOpenPDF)
        {
            if (!SdlDB.Active) return;
            try
            {
                mActiveVenue = SdlDB.DBServer.GetActiveVenue();
                mRes = pRes ?? SdlDB.DBServer.LoadReservation();
                mReses = pReses;
                mInvoiceID = pInvoiceID;
                mHTMLDocType = pHTMLDocType;
                mIsGuest = pIsGuest;
                mUseGroupPax = pUseGroupPax;
                mRoomName = pRoomName;
                mPosTableName = pPosTableName;
                if (SdlDB.CurrentApp == ShAppTypes.Conferences)
                    mTrans = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.ALL_DISPLAY, mRes, pTrans, pHTMLDocType, pDoSort).Transactions;
                else
                    mTrans = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.ALL_DISPLAY, mRes, pTrans, pHTMLDocType, pDoSort).Transactions;
                mReportProductID = mRes.IsConference ? SdlDB.DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID) : mRes.ProductID;
                mDocName = "Template" + getWordTemplate() + ".doc";
                mWordArray = new VariableClass().LoadVer6WordVariables(pContact, pAccount, mRes, pInvoiceID, pReses, mTrans, pHTMLDocType, pPosTableName, pRoomName, pUseGroupPax);
                if (pFooter != null) mWordArray.Add(new DorraVan.VariableClass.mergeStruct { nameString = "vFooter", valueObject = pFooter });

                mWordApp = new Word.ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(pContact);
                FindAndReplaceAll();
                new BookmarkClass().LoadVer6WordBookMarks(mWordApp, mTrans, mDocName, mReportProductID, mRes, mHTMLDocType, pAccount != null && pAccount.accountID > 0);

                string path;
                if (pHTMLDocType == HTMLDocType.Pdf || pHTMLDocType == HTMLDocType.POS)
                {
                    if (Save2PDF(out path, pOpenPDF)) PDFPath = path;
                }
                else if (pIsEmail)
                {
                    if (Save2PDF(out path, false) && pContact != null && !string.IsNullOrEmpty(pContact.EmailAddress))
                        new SdlMapiEmail().sendClient("Dear " + SdlCache.DisplayName(pContact) + ",\n\nPlease review the attached file(s).",
                            new[] { pContact.EmailAddress }, null, null, new[] { path });
                }
                else mWordApp.Visible = true;
            }
            catch (Exception ex)
            {
                closeWord();
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }
    }
}
