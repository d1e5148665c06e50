/*
 * Produces an invoice, pro forma, deposit request or quick quote document for reservations, an
 * account or a contact. The full constructor runs initialise on a background thread. initialise
 * loads the venue and contact, prepares the transactions, then follows the venue's configured
 * output format: it either hands off to the HTML, PDF or version 6 Word generators, or fills this
 * class's fields and passes a template name to doWordAppMerge. On the Word path, mWordArray is
 * built as placeholder name/value pairs from the reservation, account, contact and laid-out
 * transactions. Open copies a template and opens the copy in mWordApp, findAndReplaceSelection
 * fills the placeholders, and Save2PDF exports the result and shuts Word. mWordApp must be set
 * before Open, and Open must run before findAndReplaceSelection, which reads the mOutput that Open
 * sets.
 */
using System;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;
using Enums = JalvaVel.LordaliaWCF.Enums;
using System.IO;
using System.Windows.Forms;
using JalvaVel.LordaliaWCF.Enums;
using System.Threading;
using JalvaVel;
using static JalvaVel.SdlDB;

namespace DorraVan
{

    public partial class SulWordInvoiceClass
    {


        /// <summary>
        /// Document opened by Open; findAndReplaceSelection checks its ReadOnly flag and changes
        /// nothing while it is read-only.
        /// </summary>
        Microsoft.Office.Interop.Word.Document mOutput = null;
        /// <summary>
        /// Merge pairs: each entry's nameString is searched for in the document and its valueObject
        /// text replaces it. A null list makes findAndReplaceSelection return without changes.
        /// </summary>
        List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        /// <summary>
        /// Word instance that Open, Save2PDF, findAndReplaceSelection and closeWord all work on;
        /// while it is null, closeWord has nothing to shut.
        /// </summary>
        Microsoft.Office.Interop.Word.ApplicationClass mWordApp = null;
        /// <summary>
        /// Stays 0 in the quick-quote constructor, so that path builds its merge variables with
        /// invoice ID 0.
        /// </summary>
        int mInvoiceID = 0;
        bool mIsEmail = false;

        /// <summary>
        /// Reservation read by the Word path; Open puts its ReservationID in the temp file name, so
        /// it must be set before Open runs.
        /// </summary>
        BrameviaReservation mRes = null;
        SdlAccount mAccount = null;
        List<BrameviaTransaction.sTransDispInfo> mTrans = null;
        SdlContact mContact = null;
        List<BrameviaReservation> mReses = null;
        SdlVenueInfo mActiveVenue = null;

        /// <summary>
        /// Starts true and is set false in initialise for account, responsible-person and
        /// group-responsible invoices; the HTML, PDF and version 6 generators receive it.
        /// </summary>
        bool mIsGuest = true;
        /// <summary>
        /// Product whose report path holds the templates and the Temp folder. It is -1 until the
        /// Word path in initialise sets it, and it stays -1 on the quick-quote path.
        /// </summary>
        int mReportProductID = -1;
        public SulWordInvoiceClass(int pInvoiceID, bool pIsProForma, bool pIsDepositRequest, BrameviaReservation pRes, int pContactID, SdlAccount pAccount, List<BrameviaTransaction> pTrans, List<BrameviaReservation> pReses, Enums.InvoiceTypeConsts pInvoiceType, bool pIsEmail, bool pUseGroupPax)
        {
            // initialise runs on its own thread and the constructor does not wait for it, so the
            // object's fields may still be empty when the caller gets it back.
            Thread l_Thread = new Thread(() => initialise(pInvoiceID, pIsProForma, pIsDepositRequest, pRes, pContactID, pAccount, pTrans, pReses, pInvoiceType, pIsEmail, pUseGroupPax)); ;
            l_Thread.Start();
        }

        public SulWordInvoiceClass(List<BrameviaReservation> pResers, List<BrameviaTransaction> pTrans, bool pIsEmail)
        {
            // With no transaction list, no quick quote is produced and every field keeps its
            // initial value.
            if (pTrans == null)
                return;

            mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
            for (int i = 0; i < pTrans.Count; i++)
            {
                // Any transaction without a positive ID gets its 1-based position in the list. For
                // example, a third entry with ID 0 becomes 3, and a first entry with ID -1 becomes
                // 1.
                if (!(pTrans[i].TransactionID > 0))
                {
                    pTrans[i].TransactionID = i + 1;
                }
            }

            mIsGuest = true;
            mIsEmail = pIsEmail;
            // The first reservation drives the layout and the template variables, so pResers must
            // hold at least one entry.
            mRes = pResers[0];
            // Loads the contact with ID -1, not a caller-supplied contact.
            mContact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
            mReses = pResers;

            // Conference installs lay the transactions out with the conference layout and any
            // other app uses the standard one. Only the resulting Transactions list is kept.
            if (JalvaVel.SdlDB.CurrentApp == ApplicationConsts.CONFERENCE)
            {
                ConfTransactionLayout l_Layout = DBServer.LoadConfTransactionLayout(Enums.TransactionViewConsts.ACCOUNTING_PROFORMA, mRes, pTrans, Enums.HTMLDocType.INVOICE, true);
                mTrans = l_Layout.Transactions;
            }
            else
            {
                BrameviaTransactionLayout l_Layout = JalvaVel.SdlDB.DBServer.LoadTransactionLayout(Enums.TransactionViewConsts.ACCOUNTING_PROFORMA, mRes, pTrans, Enums.HTMLDocType.INVOICE, true);
                mTrans = l_Layout.Transactions;
            }

            VariableClass l_Vars = new VariableClass();
            // mAccount is still null and mInvoiceID still 0 at this point, so the quote variables
            // carry no account and invoice ID 0.
            mWordArray = l_Vars.LoadWordClassVariables(mRes, mAccount, mContact, mInvoiceID, mTrans, mReses);
            // Unlike the other constructor, this runs synchronously on the caller's thread and
            // always uses the same template.
            doWordAppMerge("QuickQuote.doc");
        }

        /// <summary>
        /// Does the invoice work for the full constructor on a worker thread. It stops early,
        /// producing nothing, when the database is not active, when neither a reservation nor an
        /// account is given, or when the contact cannot be loaded.
        /// </summary>
        private void initialise(int pInvoiceID, bool pIsProForma, bool pIsDepositRequest, BrameviaReservation pRes, int pContactID, SdlAccount pAccount, List<BrameviaTransaction> pTrans, List<BrameviaReservation> pReses, Enums.InvoiceTypeConsts pInvoiceType, bool pIsEmail, bool pUseGroupPax)
        {
            if (!JalvaVel.SdlDB.Active)
                return;
            if (pRes == null && pAccount == null)
                return;
             
            mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
            mContact = JalvaVel.SdlDB.DBServer.LoadContact(pContactID);
            if (mContact == null)
                return;

            mIsEmail = pIsEmail;
            // Bill-to for the pro forma rebuild: the account when one is given, otherwise the
            // contact, with the unused side set to -1.
            JalvaVel.LordaliaWCF.Structs.BillAccount bill = new JalvaVel.LordaliaWCF.Structs.BillAccount();
            bill.AccountID = pAccount == null ? -1 : pAccount.accountID;
            bill.ContactID = pAccount == null ? pContactID : -1;
            bill.DisplayText = "";
            // An invoice ID of zero or below means a pro forma, so the transactions are rebuilt
            // from the reservation. A call made with an account and no reservation keeps the
            // transactions it was given.
            if (pInvoiceID <= 0 && pRes != null)
                pTrans = DBServer.GetProFormaTransactions(pInvoiceID, pRes, pTrans, bill, SdlCache.ActiveUserID, pRes.DateArrival);

            // Same list object as pTrans after any pro forma rebuild, or null when there are no
            // transactions; every generator below receives it.
            List<BrameviaTransaction> l_PostedTrans = null;
            if (pTrans != null)
            {
                l_PostedTrans = pTrans;
            }

            if (l_PostedTrans != null)
            {
                // Same position-based numbering as in the quick-quote constructor.
                for (int i = 0; i < l_PostedTrans.Count; i++)
                {
                    if (!(l_PostedTrans[i].TransactionID > 0))
                    {
                        l_PostedTrans[i].TransactionID = i + 1;
                    }
                }
            }

            // FOR_GUEST, FOR_GROUP_GUESTS and any other type leave mIsGuest at its initial true.
            switch (pInvoiceType)
            {
                case Enums.InvoiceTypeConsts.FOR_ACCOUNT:
                    mIsGuest = false;
                    break;
                case Enums.InvoiceTypeConsts.FOR_RESPONSIBLE_PERSON:
                    mIsGuest = false;
                    break;
                case Enums.InvoiceTypeConsts.FOR_GROUP_RESPONSIBLE:
                    mIsGuest = false;
                    break;
            }

            // The venue stores a format per document kind. A deposit request uses DepositFormat
            // even when pIsProForma is also set; otherwise a pro forma uses ProformaFormat and a
            // final invoice uses InvoiceFormat. A format with no case here produces nothing.
            switch (pIsDepositRequest ? mActiveVenue.DepositFormat : pIsProForma ? mActiveVenue.ProformaFormat : mActiveVenue.InvoiceFormat)
            {
                case Enums.InvoiceConsts.HTML:
                    {
                        // Document type precedence: deposit request first, then pro forma, then
                        // cash sale versus ordinary invoice as decided by IsCashSale. The PDF and
                        // version 6 cases repeat this choice.
                        Enums.HTMLDocType type = Enums.HTMLDocType.PROFORMA;
                        if (pIsDepositRequest) { type = Enums.HTMLDocType.DEPOSIT_PAYMENT_REQUEST; }
                        else
                        {
                            if (pIsProForma) { type = Enums.HTMLDocType.PROFORMA; }
                            else { type = IsCashSale(pInvoiceID) ? Enums.HTMLDocType.CASH_SALE : Enums.HTMLDocType.INVOICE; }
                        }
                        // Constructing the HTML generator is the whole hand-off; pRes is passed as
                        // given, possibly null.
                        SulHTMLDocumentClass l_Doc = new SulHTMLDocumentClass(type, pInvoiceID, pRes, pReses, l_PostedTrans, mContact, pAccount, pIsEmail, mIsGuest, true);
                        break;
                    }
                // The Word path reads mRes directly, so an account invoice without a reservation
                // gets a default one, as the other generators do.
                case Enums.InvoiceConsts.WORD:
                    mInvoiceID = pInvoiceID;
                    mRes = pRes ?? DBServer.LoadReservation();
                    mReses = pReses;
                    mAccount = pAccount;

                    // Conference reservations take their report product from the conference's
                    // first venue product; others use the reservation's own ProductID. Open later
                    // uses this to locate the template folder.
                    mReportProductID = mRes.IsConference ? DBServer.GetFirstVenueProductIDFromConference(mRes.ReservationID) : mRes.ProductID;

                    if (JalvaVel.SdlDB.CurrentApp == ApplicationConsts.CONFERENCE)
                    {
                        ConfTransactionLayout l_Layout =  DBServer.LoadConfTransactionLayout(Enums.TransactionViewConsts.ACCOUNTING_PROFORMA, mRes, l_PostedTrans, Enums.HTMLDocType.INVOICE, true);
                        mTrans = l_Layout.Transactions;
                    }
                    else
                    {
                        BrameviaTransactionLayout l_Layout = JalvaVel.SdlDB.DBServer.LoadTransactionLayout(Enums.TransactionViewConsts.ACCOUNTING_PROFORMA, mRes, l_PostedTrans, Enums.HTMLDocType.INVOICE, true);
                        mTrans = l_Layout.Transactions;
                    }
                    VariableClass l_Vars = new VariableClass();
                    // Built from pAccount and pInvoiceID, which equal the mAccount and mInvoiceID
                    // just set.
                    mWordArray = l_Vars.LoadWordClassVariables(mRes, pAccount, mContact, pInvoiceID, mTrans, mReses);
                    // FOR_GUEST and FOR_RESPONSIBLE_PERSON choose between a deposit pro forma, a
                    // plain pro forma and an invoice template. FOR_ACCOUNT and the two group types
                    // ignore the deposit flag and choose only between pro forma and invoice. Any
                    // other invoice type merges no template.
                    switch (pInvoiceType)
                    {
                        case Enums.InvoiceTypeConsts.FOR_GUEST:
                            if (pIsProForma)
                            {
                                if (pIsDepositRequest)
                                {
                                    doWordAppMerge("DepositProFormaGuest.doc");
                                }
                                else
                                {
                                    doWordAppMerge("ProFormaGuest.doc");
                                }
                            }
                            else
                            {
                                doWordAppMerge("InvoiceGuest.doc");
                            }
                            break;
                        case Enums.InvoiceTypeConsts.FOR_RESPONSIBLE_PERSON:
                            if (pIsProForma)
                            {
                                if (pIsDepositRequest)
                                {
                                    doWordAppMerge("DepositProFormaResponsible.doc");
                                }
                                else
                                {
                                    doWordAppMerge("ProFormaResponsible.doc");
                                }
                            }
                            else
                            {
                                doWordAppMerge("InvoiceResponsible.doc");
                            }
                            break;
                        case Enums.InvoiceTypeConsts.FOR_ACCOUNT:
                            if (pIsProForma)
                            {
                                doWordAppMerge("ProFormaAccount.doc");
                            }
                            else
                            {
                                doWordAppMerge("InvoiceAccount.doc");
                            }
                            break;
                        case Enums.InvoiceTypeConsts.FOR_GROUP_GUESTS:
                            if (pIsProForma)
                            {
                                doWordAppMerge("GroupGuestProforma.doc");
                            }
                            else
                            {
                                doWordAppMerge("GroupGuestInvoice.doc");
                            }
                            break;
                        case Enums.InvoiceTypeConsts.FOR_GROUP_RESPONSIBLE:
                            if (pIsProForma)
                            {
                                doWordAppMerge("GroupResponsibleProforma.doc");
                            }
                            else
                            {
                                doWordAppMerge("GroupResponsibleInvoice.doc");
                            }
                            break;
                    }
                    break;
                case Enums.InvoiceConsts.PDF:
                    {
                        Enums.HTMLDocType type = Enums.HTMLDocType.PROFORMA;
                        if (pIsDepositRequest) { type = Enums.HTMLDocType.DEPOSIT_PAYMENT_REQUEST; }
                        else
                        {
                            if (pIsProForma) { type = Enums.HTMLDocType.PROFORMA; }
                            else { type = IsCashSale(pInvoiceID) ? Enums.HTMLDocType.CASH_SALE : Enums.HTMLDocType.INVOICE; }
                        }
                        // Unlike the HTML generator, the PDF and version 6 generators also receive
                        // pUseGroupPax.
                        SulPDFApplication l_Doc = new SulPDFApplication(type, pInvoiceID, pRes, pReses, l_PostedTrans, mContact, pAccount, pIsEmail, mIsGuest, pUseGroupPax, true);
                        break;
                    }
                case Enums.InvoiceConsts.WORD_VER_6:
                    {
                        Enums.HTMLDocType type = Enums.HTMLDocType.PROFORMA;
                        if (pIsDepositRequest) { type = Enums.HTMLDocType.DEPOSIT_PAYMENT_REQUEST; }
                        else
                        {
                            if (pIsProForma) { type = Enums.HTMLDocType.PROFORMA; }
                            else { type = IsCashSale(pInvoiceID) ? Enums.HTMLDocType.CASH_SALE : Enums.HTMLDocType.INVOICE; }
                        }
                        SulVer6WordClass l_Doc = new SulVer6WordClass(type, pInvoiceID, pRes, pReses, l_PostedTrans, mContact, pAccount, pIsEmail, mIsGuest, pUseGroupPax, true, "", "");
                        break;
                    }
            }
        }

        /// <summary>
        /// Treats an invoice as a cash sale when its SdInvoices row has neither a ReservationID nor
        /// an AccountID. An ID with no such row yields false.
        /// </summary>
        bool IsCashSale(int pInvoiceID)
        {
            return DBServer.CountRows("SdInvoices", "WHERE InvoiceID = " + pInvoiceID + " AND ReservationID IS NULL AND AccountID IS NULL") > 0;
        }

        /// <summary>
        /// Clearing mWordApp makes any later closeWord call skip closing and quitting.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

        /// <summary>
        /// Closes every open document and quits Word, passing Type.Missing so Word applies its
        /// default for each optional argument; does nothing when mWordApp is null.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                Object l_Missing = Type.Missing;
                mWordApp.Documents.Close(ref l_Missing, ref l_Missing, ref l_Missing);
                mWordApp.Quit(ref l_Missing, ref l_Missing, ref l_Missing);
            }
        }

        /// <summary>
        /// Works on a copy so the template in the report folder is not edited. The copy's name is
        /// the template name minus its last four characters, then the reservation ID and the
        /// current day, month, year, hour, minute and second, unpadded and joined by underscores.
        /// For example, InvoiceGuest.doc for reservation 1234 becomes Temp\InvoiceGuest_1234_
        /// followed by the six time parts and .doc. Returns the full path of the copy.
        /// </summary>
        private String Open(string strFileName)
        {
            Object Missing = Type.Missing;
            Object FileName = SdlCache.GetReportPath(mReportProductID) + "Temp" + Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";
            FileName = FileName.ToString() + mRes.ReservationID + "_";
            FileName = FileName.ToString() + DateTime.Now.Day + "_";
            FileName = FileName.ToString() + DateTime.Now.Month + "_";
            FileName = FileName.ToString() + DateTime.Now.Year + "_";
            FileName = FileName.ToString() + DateTime.Now.Hour + "_";
            FileName = FileName.ToString() + DateTime.Now.Minute + "_";
            FileName = FileName + DateTime.Now.Second.ToString() + ".doc";
            // The Temp folder under the report path is created on first use.
            if (!Directory.Exists(SdlCache.GetReportPath(mReportProductID) + "Temp" + Path.DirectorySeparatorChar))
                Directory.CreateDirectory(SdlCache.GetReportPath(mReportProductID) + "Temp" + Path.DirectorySeparatorChar);

            // A copy made in the same second for the same reservation and template has the same
            // name, so it is removed before copying.
            if (File.Exists(FileName.ToString()))
                File.Delete(FileName.ToString());

            JalvaVel.SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath(mReportProductID) + strFileName);
            File.Copy(SdlCache.GetReportPath(mReportProductID) + strFileName, FileName.ToString());

            //OPEN THE TEMP DOCUMENT INTO WORD.
            if (mWordApp.Version == "9.0")
            {
                // The open call is chosen by exact match on mWordApp.Version: 9.0, 10.0 and 11.0
                // each get their own Documents method, and every other version string uses
                // OpenOld.
                mOutput = mWordApp.Documents.Open2000(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(ref FileName, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing, ref Missing);
            }
            // Any error while switching the window to print view is swallowed, so the document
            // path is still returned.
            try
            {
                mWordApp.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
            }
            catch
            {
            }
            return FileName.ToString();
        }

        /// <summary>
        /// Exports the active document as PDF beside it, replacing .doc in its full name with .pdf.
        /// On success it returns true and the PDF path, optionally opening the file with
        /// Process.Start; on any error it returns false with an empty path. closeWord runs in both
        /// cases, so Word cannot be used after this call.
        /// </summary>
        private Boolean Save2PDF(out String pPath, bool pOpenfile)
        {
            bool l_OK = false;
            try
            {
                Object l_Missing = Type.Missing;
                Object l_FilePath = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                Object l_FileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;

                pPath = l_FilePath.ToString();
                mWordApp.ActiveDocument.SaveAs(ref l_FilePath, ref l_FileFormat, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing,
                                              ref l_Missing, ref l_Missing, ref l_Missing, ref l_Missing);

                if (pOpenfile)
                    System.Diagnostics.Process.Start(pPath);
                l_OK = true;
            }
            catch
            {
                pPath = "";
            }

            closeWord();

            return l_OK;
        }

        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }
        //REPLACE / ADD TO SELECTION
        private void findAndReplaceSelection()
        {
            Boolean blnLongAlturaValue = false;
            String strLongAlturaValue ="";

            Object strSearch = "";
            Object strReplace = "";
            // Find options shared by every Execute below: case-insensitive, whole-word, forward
            // search, wdFindAsk wrapping and Replace All.
            Object whatWhere = Microsoft.Office.Interop.Word.WdFindWrap.wdFindAsk;
            Object False = false;
            Object True = true;
            Object ReplaceAll = Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll;


            if (mOutput.ReadOnly)
                return;

            if (mWordArray == null)
                return;

            for (int i = 0; i < mWordArray.Count; i++)
            {//For each word replace
                {

                    // A null value clears the placeholder. Line feeds become carriage returns,
                    // which Word uses as paragraph marks.
                    strReplace = (mWordArray[i].valueObject == null ? "" : mWordArray[i].valueObject.ToString()).Replace("\n", "\r").Trim();
                    strSearch = mWordArray[i].nameString.Trim();

                    strLongAlturaValue = "";

                    // Values longer than 200 characters are written in pieces, so no replacement
                    // passed to Find.Execute exceeds 200 characters. The first 197 characters go
                    // in followed by a #|# marker, and each later piece replaces that marker.
                    blnLongAlturaValue = strReplace.ToString().Length > 200;

                    if (blnLongAlturaValue)
                    {
                        strLongAlturaValue = strReplace.ToString().Substring(197, strReplace.ToString().Length - 197);
                        strReplace = strReplace.ToString().Substring(0, 197) + "#|#";
                    }

                    // The marker passes run only when the placeholder was found. For a
                    // 450-character value: the placeholder gets characters 0-196 plus #|# (200
                    // characters). That leaves 253, so the marker gets the next 197 plus a new
                    // marker. That leaves 56, so the marker gets those and the loop ends, giving
                    // 197 + 197 + 56 = 450.
                    if (mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False) && blnLongAlturaValue)
                    {
                        strSearch = "#|#";

                        while (strLongAlturaValue.Length > 0)
                        {
                            if (strLongAlturaValue.Length > 200)
                            {
                                strReplace = strLongAlturaValue.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False);
                                strLongAlturaValue = strLongAlturaValue.Substring(197, strLongAlturaValue.Length - 197);
                            }
                            else
                            {
                                strReplace = strLongAlturaValue.ToString();
                                mWordApp.Selection.Find.Execute(ref strSearch, ref False, ref True, ref False, ref False, ref False, ref True, ref whatWhere, ref False, ref strReplace, ref ReplaceAll, ref False, ref False, ref False, ref False);
                                strLongAlturaValue = "";
                            }
                        }
                    }
                }
            }
            // After all replacements, moves the cursor back to the start of the document without
            // selecting anything.
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object extend = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            mWordApp.Selection.HomeKey(ref unit, ref extend);
        }

        private void findAndReplaceHeaderFooter()
        {
        }
    }
}
