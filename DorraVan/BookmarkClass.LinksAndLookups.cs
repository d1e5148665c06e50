/*
 * Puts payment links, guest links and data rows into the active Word document, and decides which
 * statement lines and document sections to show. Most edits follow one pattern: a collapsed range
 * at the document start is used to find a placeholder word, the match is selected, and then it is
 * replaced by text or by a hyperlink. addHyperlinks handles the two guest-link placeholders
 * through insertGOSHyperlink, which writes its text through insertText, and then handles the
 * deposit and account-balance links. The mActiveVenue field holds the venue settings read when the
 * object is built, and the reference builder and the mayShow checks all read it. fillBookmark and
 * getSQLString read conference setup rows and write them into a Word table at a bookmark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JalvaVel;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Microsoft.Office.Interop.Word;
using DataTable = System.Data.DataTable;


namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Finds the PayDeposit and PayAccount placeholders and turns each into a "Click Here"
        /// payment link. The guest links are handled first, and only when a reservation was passed.
        /// Each search starts again from a new empty range at offset 0, because a successful Find
        /// moves the range onto the text it matched.
        /// </summary>
        private void addHyperlinks(Microsoft.Office.Interop.Word.Application pWordApp, JalvaVel.LordaliaWCF.BrameviaReservation pRes, decimal pSelectedBalance, int pAccID, int pCntID)
        {
            // Missing.Value is passed by ref for every optional COM argument that Word should
            // default.
            object missing = System.Reflection.Missing.Value;
            object placeholder;
            object mFindText = "";
            object mTextAfter = "";
            object mWrap = 2;
            object matchCase = false;
            object matchWholeWord = true;
            object matchWildCards = false;
            object matchSoundsLike = false;
            object matchAllWordForms = false;
            object forward = true;
            object format = false;
            object matchOther = false;
            // In Word's Find.Execute, a Replace value of 2 means replace all. The matching flags
            // below fill the positional argument slots in Word's order.
            object mReplace = 2;

            Hyperlinks hyperlinks = pWordApp.ActiveDocument.Hyperlinks;
            Range range;
            placeholder = missing;
            object start = 0;
            object end = 0;
            // A range from 0 to 0 is collapsed at the document start, so a forward Find from it
            // searches the body.
            range = pWordApp.ActiveDocument.Range(ref start, ref end);

            //eGuest location hyperlinks
            if (pRes != null)
            {
                insertGOSHyperlink(pWordApp, hyperlinks, range, pRes, "eGuestAccLink", false);
                insertGOSHyperlink(pWordApp, hyperlinks, range, pRes, "eGuestRegLink", true);
            }
            else pRes = new JalvaVel.LordaliaWCF.BrameviaReservation();

            //Deposit make payment hyperlink
            start = 0; end = 0;
            range = pWordApp.ActiveDocument.Range(ref start, ref end);
            placeholder = "PayDeposit";
            // A successful Execute redefines range to the matched placeholder. Selecting it lets
            // the later InsertAfter add text after the link.
            if (range.Find.Execute(ref placeholder, ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing))
            {
                range.Select();
                // When there is no positive deposit, the placeholder is replaced with empty text
                // instead of a link.
                if (pRes.DepositAmount <= 0)
                {
                    mFindText = "PayDeposit";
                    range.Find.Execute(ref mFindText, ref matchCase, ref matchWholeWord, ref matchWildCards, ref matchSoundsLike,
                                       ref matchAllWordForms, ref forward, ref mWrap, ref format,
                                       ref mTextAfter, ref mReplace, ref matchOther, ref matchOther, ref matchOther,
                                       ref matchOther);
                }
                else
                {
                    // The account id is the agent id. When it is above 0, cntid is sent as -1;
                    // otherwise the contact id is sent. For example, agent 12 gives
                    // accid=12&cntid=-1, and agent 0 with contact 55 gives accid=0&cntid=55.
                    object mURL = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Deposit", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pRes.AgentID.ToString() + "&cntid=" + (pRes.AgentID > 0 ? -1 : pRes.ContactID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenueID.ToString();
                    // Spaces come from the reference text, such as "Deposit - Folio 123 - ...".
                    // They are encoded as %20 before the amount is appended.
                    mURL = mURL.ToString().Replace(" ", "%20");
                    mURL = mURL + "&amount=" + pRes.DepositAmount.ToString("0.00");
                    object mText = "Click Here";
                    String mNewLine = "\n";
                    // Hyperlinks.Add replaces the matched placeholder with the display text, and
                    // the selection is then followed by a line break.
                    hyperlinks.Add(range, ref mURL, ref missing, ref missing, ref mText, ref missing);
                    pWordApp.ActiveWindow.Selection.InsertAfter(mNewLine);
                }
            }

            //Account balance payment hyperlink
            start = 0; end = 0;
            range = pWordApp.ActiveDocument.Range(ref start, ref end);
            placeholder = "PayAccount";
            if (range.Find.Execute(ref placeholder, ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing))
            {
                range.Select();
                // This uses the same cntid rule as the deposit link, but it is keyed on the pAccID
                // and pCntID passed in, not on the reservation's agent.
                object mURL = SdlCache.GetBankingGETUrl() + "?description=" + getReference("Payment", pRes.ReservationID) + "&resid=" + pRes.ReservationID.ToString() + "&accid=" + pAccID.ToString() + "&cntid=" + (pAccID > 0 ? -1 : pCntID).ToString() + "&download=false&venueid=" + SdlCache.ActiveVenueID.ToString();
                mURL = mURL.ToString().Replace(" ", "%20");
                // A zero or negative balance is sent as "0.00", so the link is still made. For
                // example, -15 gives amount=0.00 and 250.5 gives amount=250.50.
                mURL = mURL + "&amount=" + (pSelectedBalance <= 0 ? "0.00" : pSelectedBalance.ToString("0.00"));
                object mText = "Click Here";
                String mNewLine = "\n";
                hyperlinks.Add(range, ref mURL, ref missing, ref missing, ref mText, ref missing);
                pWordApp.ActiveWindow.Selection.InsertAfter(mNewLine);
            }
        }

        /// <summary>
        /// Replaces the placeholder pString either with nothing or with the venue activation text
        /// followed by a "Click here to view" link. The link is shown only when the venue allows it
        /// and the reservation has an id above 0, is not a conference or a conference room, has
        /// contacts, does not have status 3, and has a main contact with an id above 0. Any failed
        /// check sets mMayShow to false, so all the checks combine as an AND.
        /// </summary>
        private void insertGOSHyperlink(Microsoft.Office.Interop.Word.Application pWordApp, Hyperlinks myLinks, Range myRange, JalvaVel.LordaliaWCF.BrameviaReservation pRes, string pString, bool pIsRegForm)
        {
            bool mMayShow = true;
            if (!SdlCache.ActiveVenueAllowGOA) mMayShow = false;
            if (pRes == null || pRes.ReservationID <= 0 || pRes.IsConference || pRes.IsConfRoom) mMayShow = false;
            if (pRes.Contacts.Count <= 0) mMayShow = false;
            if (pRes.ReservationStatusID == 3) mMayShow = false;
            SdlContact mContact = SdlCache.GetReservationMainContact(pRes);
            if (mContact == null || mContact.ContactID <= 0) mMayShow = false;
            if (!mMayShow) insertText(pWordApp, pString, "");
            else
            {
                // The link data is looked up for the main contact. pIsRegForm selects which kind
                // of link is wanted.
                JalvaVel.LordaliaWCF.Structs.GOSWebLinkData mLinkData = JalvaVel.SdlDB.DBServer.GetGOSWebLinkData(pRes.ReservationID, mContact.ContactID, pIsRegForm);
                // Line breaks are normalised to "\r" because Word uses "\r" as its paragraph mark.
                // Then a unique marker is appended. The placeholder is replaced by the text and marker,
                // and the marker is then found again and turned into the hyperlink.
                mLinkData.VenueActivationText = mLinkData.VenueActivationText.Replace("\r\n", "\r").Replace("\n", "\r");
                // The marker text must not occur elsewhere in the document, because the first
                // match of it is what becomes the link.
                String mInfoID = "#|GOSLink|#";
                mLinkData.VenueActivationText = mLinkData.VenueActivationText + "\r" + mInfoID;

                // The activation text, ending with the marker, replaces the placeholder, and the
                // hyperlink then covers the marker text.
                insertText(pWordApp, pString, mLinkData.VenueActivationText);
                object start = 0;
                object end = 0;
                // The passed myRange is replaced by a new collapsed range at the start, so the
                // marker search covers the whole document.
                myRange = pWordApp.ActiveDocument.Range(ref start, ref end);
                // The variable end is reused here as the text to find, which is the marker.
                end = mInfoID;
                Microsoft.Office.Interop.Word.Find findObject2 = myRange.Find;
                object missing = System.Type.Missing;
                if (findObject2.Execute(ref end, ref missing, ref missing, ref missing, ref missing,
                           ref missing, ref missing, ref missing, ref missing,
                           ref missing, ref missing, ref missing, ref missing,
                           ref missing, ref missing))
                {
                    myRange.Select();
                    object myAddress = mLinkData.WebLink;
                    object myTarget = "Click here to view";
                    object missingTip = System.Type.Missing;
                    // The link's display text replaces the marker, so the activation text stays
                    // above the link.
                    myLinks.Add(myRange, ref myAddress, ref missingTip, ref missingTip, ref myTarget, ref missingTip);
                    pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                }
            }
        }

        /// <summary>
        /// Replaces the first whole-word match of pFindValue with pReplaceValue, using replace all.
        /// Long values are written in chunks through a temporary "#|#" marker, which keeps each
        /// replacement short enough for Word's Find. If the value is not found, nothing changes.
        /// </summary>
        private void insertText(Microsoft.Office.Interop.Word.Application pWordApp, String pFindValue, String pReplaceValue)
        {
            Object mFindValue = pFindValue;
            Object mReplaceValue = pReplaceValue;
            Object mReplace = 2;
            Object mMatchCase = false;
            Object mMatchWholeWord = true;
            Object mWrap = 2;

            object start = 0;
            object end = 0;
            Microsoft.Office.Interop.Word.Range myRange = pWordApp.ActiveDocument.Range(ref start, ref end);
            Microsoft.Office.Interop.Word.Find mFind = myRange.Find;
            object missing = System.Type.Missing;
            mFindValue = pFindValue;
            // This first search only checks that the placeholder exists and selects it. The
            // replace below then runs on the matched range.
            if (mFind.Execute(ref mFindValue, ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing, ref missing, ref missing,
                       ref missing, ref missing))
            {
                myRange.Select();
                string mSubValue = "";
                // For example, with a 450-character value, the first replace writes characters 0
                // to 196 plus "#|#" and keeps 253 characters. One loop pass writes 197 more plus
                // "#|#" and keeps 56 characters, and the last pass writes those 56 in place of the
                // marker.
                bool mIsGreaterThan200 = mReplaceValue.ToString().Length > 200;
                if (mIsGreaterThan200)
                {
                    // Substring(197, Length - 197) takes everything after the first 197
                    // characters, which becomes the first leftover.
                    mSubValue = mReplaceValue.ToString().Substring(197, mReplaceValue.ToString().Length - 197);
                    mReplaceValue = mReplaceValue.ToString().Substring(0, 197) + "#|#";
                }

                // The arguments are in positional order. False goes to the matching flags, true
                // goes to MatchWholeWord and Forward, mReplaceValue goes to ReplaceWith, and 2
                // goes to Replace.
                myRange.Find.Execute(ref mFindValue, ref mMatchCase, ref mMatchWholeWord, ref mMatchCase, ref mMatchCase,
                                     ref mMatchCase, ref mMatchWholeWord, ref mWrap, ref mMatchCase,
                                     ref mReplaceValue, ref mReplace, ref mMatchCase, ref mMatchCase, ref mMatchCase,
                                     ref mMatchCase);
                if (mIsGreaterThan200)
                {
                    // From here on, each chunk is written by finding the marker left by the
                    // previous chunk. Chunks after the first run through the window's
                    // Selection.Find, not through myRange.
                    mFindValue = "#|#";
                    while (mSubValue.Length > 0)
                    {
                        if (mSubValue.Length > 200)
                        {
                            mReplaceValue = mSubValue.ToString().Substring(0, 197) + "#|#";
                            pWordApp.ActiveWindow.Selection.Find.Execute(ref mFindValue, ref mMatchCase, ref mMatchWholeWord, ref mMatchCase, ref mMatchCase,
                                                                         ref mMatchCase, ref mMatchWholeWord, ref mWrap, ref mMatchCase,
                                                                         ref mReplaceValue, ref mReplace, ref mMatchCase, ref mMatchCase, ref mMatchCase,
                                                                         ref mMatchCase);
                            // Each pass keeps the text after the 197 characters just written. The
                            // loop ends when the else branch writes the last part, of 200
                            // characters or fewer, without a marker.
                            mSubValue = mSubValue.Substring(197, mSubValue.Length - 197);
                        }
                        else
                        {
                            mReplaceValue = mSubValue.ToString();
                            pWordApp.ActiveWindow.Selection.Find.Execute(ref mFindValue, ref mMatchCase, ref mMatchWholeWord, ref mMatchCase, ref mMatchCase,
                                                                         ref mMatchCase, ref mMatchWholeWord, ref mWrap, ref mMatchCase,
                                                                         ref mReplaceValue, ref mReplace, ref mMatchCase, ref mMatchCase, ref mMatchCase,
                                                                         ref mMatchCase);
                            mSubValue = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the payment description placed in the links. For example, for type "Deposit",
        /// reservation 123 and venue 4 at 15:30:12, the result is "Deposit - Folio 123 - 4153012".
        /// The venue id and the HHmmss time are joined with no separator. When the reservation id
        /// is not above 0, the folio part is left out.
        /// </summary>
        private string getReference(string pType, int pReservationID)
        {
            if (pReservationID > 0)
                return pType + " - Folio " + pReservationID.ToString() + " - " + mActiveVenue.VenueID.ToString() + DateTime.Now.ToString("HHmmss");
            return pType + " - " + mActiveVenue.VenueID.ToString()+ DateTime.Now.ToString("HHmmss");
        }

        /// <summary>
        /// This field is loaded once when the object is created. The reference builder and the
        /// three mayShow checks below all read it.
        /// </summary>
        private JalvaVel.LordaliaWCF.SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();

        #region MAYSHOW
        /// <summary>
        /// Returns true when a dated statement line should be left out. A Custom statement hides
        /// dates outside the start to end dates, with both ends included and only the date part
        /// compared. A Current statement hides dates after the present moment, and it hides every
        /// line whose credit note is paid. Any other statement type shows every line.
        /// </summary>
        public bool mayNotShow(DateTime pDate, DateTime pStartDate, DateTime pEndDate, bool pCreditNotePaid, SulWordStatementClass.StatementType pStatementType)
        {
            if (pStatementType == SulWordStatementClass.StatementType.Custom)
            {
                if (pDate.Date > pEndDate.Date || pDate.Date < pStartDate.Date) return true;
            }
            else if (pStatementType == SulWordStatementClass.StatementType.Current)
            {
                // pDate.Date is compared with DateTime.Now, which includes the time of day, so
                // today's date is never hidden by this check.
                if (pDate.Date > DateTime.Now) return true;
                if (pCreditNotePaid) return true;
            }
            return false;
        }
        /// <summary>
        /// Only Current statements hide amounts, and only those that round to zero at two decimals.
        /// Math.Round uses banker's rounding here, so 0.004 and 0.005 are hidden while 0.015 rounds
        /// to 0.02 and is shown.
        /// </summary>
        private bool mayNotShow(decimal pAmount, SulWordStatementClass.StatementType pStatementType)
        {
            if (pStatementType == SulWordStatementClass.StatementType.Current)
                return (Math.Round(pAmount, 2) == 0);
            return false;
        }
        #endregion
        public string getAmountString(decimal mAmount)
        {
            // The currency symbol is put in front of the custom numeric format, so 1234.5 prints
            // as the symbol followed by 1,234.50, with separators taken from the current culture.
            return mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "##,###0.00");
        }
        /// <summary>
        /// Reads the detail lines of a purchase order into structs, in the column order of the
        /// SELECT. It returns an empty list when the order has no lines.
        /// </summary>
        private List<JalvaVel.LordaliaWCF.Structs.PurchaseOrderDetailsStruct> getProductsList(string pOrderNo)
        {
            List<JalvaVel.LordaliaWCF.Structs.PurchaseOrderDetailsStruct> mProductsList = new List<JalvaVel.LordaliaWCF.Structs.PurchaseOrderDetailsStruct>();
            string mSQL = string.Empty;
            // The order number goes through SdlDB.SQLString before it is joined into the SQL text.
            mSQL = "SELECT ProductID,Remarks,UnitsOrdered,PriceIncl,ExcludeVat FROM SdlPurchaseOrderDetail WHERE OrderNumber=" + SdlDB.SQLString(pOrderNo, false);
            DataTable mDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQL));
            if (mDataTable.Rows.Count > 0)
            {
                foreach (DataRow rd in mDataTable.Rows)
                {
                    JalvaVel.LordaliaWCF.Structs.PurchaseOrderDetailsStruct mStructDet = new JalvaVel.LordaliaWCF.Structs.PurchaseOrderDetailsStruct();
                    mStructDet.ProductID = SdlDB.SQLGetId(rd[0]);
                    mStructDet.Remarks = SdlDB.SQLGetString(rd[1]);
                    mStructDet.UnitsOrdered = SdlDB.SQLGetDecimal(rd[2]);
                    mStructDet.PriceIncl = SdlDB.SQLGetDecimal(rd[3]);
                    // The database column ExcludeVat is stored in the struct field ExcludeTax.
                    mStructDet.ExcludeTax = SdlDB.SQLGetBoolean(rd[4]);

                    mProductsList.Add(mStructDet);
                }
            }
            return mProductsList;
        }

        /// <summary>
        /// Returns true when the venue flag that matches the document type is set. CasualProforma
        /// appears in two clauses, so either the pro-forma flag or the casual pro-forma flag
        /// enables it. Any type that is not listed returns false.
        /// </summary>
        public bool mayShowPackageDetails(HTMLDocType pMayShowPackageDetails)
        {
            if ((pMayShowPackageDetails == HTMLDocType.Deposit && mActiveVenue.DepositPackage) ||
                (pMayShowPackageDetails == HTMLDocType.ProFormaRes && mActiveVenue.ProFormaPackage) ||
                (pMayShowPackageDetails == HTMLDocType.CasualProforma && mActiveVenue.ProFormaPackage) ||
                (pMayShowPackageDetails == HTMLDocType.Quotation && mActiveVenue.QuotationPackage) ||
                (pMayShowPackageDetails == HTMLDocType.Invoice && mActiveVenue.InvoicePackage) ||
                (pMayShowPackageDetails == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoicePackage) ||
                (pMayShowPackageDetails == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaPackage) ||
                (pMayShowPackageDetails == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaPackage) ||
                (pMayShowPackageDetails == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage) ||
                (pMayShowPackageDetails == HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This uses the same type-to-flag mapping as the package check, with the venue's banking
        /// flags. CasualProforma again passes on either of its two flags.
        /// </summary>
        public bool mayShowBankingDetails(HTMLDocType pHTMLDocType)
        {
            if ((pHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositBanking) ||
                (pHTMLDocType == HTMLDocType.ProFormaRes && mActiveVenue.ProFormaBanking) ||
                (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaBanking) ||
                (pHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking) ||
                (pHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) ||
                (pHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceBanking) ||
                (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaBanking) ||
                (pHTMLDocType == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaBanking) ||
                (pHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking) ||
                (pHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This uses the same mapping with the venue's cancellation-policy flags, and
        /// CasualProforma passes on either of its two flags.
        /// </summary>
        public bool mayShowCancellationPolicy(HTMLDocType pHTMLDocType)
        {
            if ((pHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositCancel) ||
                (pHTMLDocType == HTMLDocType.ProFormaRes && mActiveVenue.ProFormaCancel) ||
                (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaCancel) ||
                (pHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel) ||
                (pHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) ||
                (pHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceCancel) ||
                (pHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaCancel) ||
                (pHTMLDocType == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaCancel) ||
                (pHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel) ||
                (pHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills the caller's list lazily, only for the function-sheet report and only while the
        /// list is still null. A list that was already built, even an empty one, is left as it is.
        /// The setup types are read in DisplaySequence order.
        /// </summary>
        private void getConferenceSetupTypes(SulConferenceReports.ConfReports pRep, ref List<SulConferenceReports.ConferenceSetupTypeStruct> pConferenceSetupTypes)
        {
            if (pRep == SulConferenceReports.ConfReports.funcSheet)
            {
                if (pConferenceSetupTypes == null)
                {
                    pConferenceSetupTypes = new List<SulConferenceReports.ConferenceSetupTypeStruct>();
                    string mSQL = "SELECT ConferenceSetupTypeID,Name,DisplaySequence FROM SdlConferenceSetupTypes (NOLOCK) ORDER BY DisplaySequence";
                    DataTable mData = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(mSQL));
                    if (mData.Rows != null)
                    {
                        foreach (DataRow row in mData.Rows)
                        {
                            SulConferenceReports.ConferenceSetupTypeStruct confSetup = new SulConferenceReports.ConferenceSetupTypeStruct();
                            confSetup.ConferenceSetupTypeID = SdlDB.SQLGetId(row[0]);
                            confSetup.Name = SdlDB.SQLGetString(row[1]);
                            confSetup.DisplaySequence = SdlDB.SQLGetId(row[2]);
                            pConferenceSetupTypes.Add(confSetup);
                        }
                    }
                }
            }
        }
        #region FILLBOOKMARK

        /// <summary>
        /// Writes conference setup rows for each reservation into a Word table that starts at the
        /// bookmark. The caption "pName :" is written first. Each reservation with rows gets a
        /// header line with the product name and folio, followed by one new table row per setup
        /// record. InsertRowsBelow works only when the selection is inside a table, so the bookmark
        /// must sit in a table cell.
        /// </summary>
        private void fillBookmark(Microsoft.Office.Interop.Word.Bookmark bkMark, string pName, int setupType, Microsoft.Office.Interop.Word.Application pWordApp, JalvaVel.LordaliaWCF.BrameviaReservation[] pVenues)
        {
            bool mFirst = true;
            bool mHasRows = false;
            object countRows = 1;
            object moveRight = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            object moveBeginLine = Microsoft.Office.Interop.Word.WdUnits.wdLine;
            object move = Microsoft.Office.Interop.Word.WdMovementType.wdMove;
            string sqlstr = "";
            string mTitle = "";

            // When pWordApp is null, the method returns before anything is written. When pVenues
            // is null, it returns after the caption has been written.
            if (pWordApp == null) return;
            bkMark.Select();
            pWordApp.Selection.InsertAfter(pName + " :");

            try
            {
                if (pVenues == null) return;
                for (int i = 0; i < pVenues.Length; i++)
                {
                    // The columns returned depend on setupType, and the index reads below rely on
                    // that column order.
                    sqlstr = getSQLString(pVenues[i].ProductID, pVenues[i].ReservationID, setupType, mRes);
                    mFirst = true;
                    DataTable mSetup = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlstr));

                    foreach (DataRow rd in mSetup.Rows)
                    {
                        if (mFirst)
                        {
                            // mHasRows persists across reservations. The first reservation writes
                            // its header next to the caption, and each later reservation first
                            // opens a new row for its header.
                            if (mHasRows)
                            {
                                pWordApp.Selection.InsertRowsBelow(ref countRows);
                                pWordApp.Selection.HomeKey(ref moveBeginLine, ref move);
                            }
                            // Moving right one cell and starting from the line start places the
                            // text in the next cell of the current row.
                            pWordApp.Selection.MoveRight(ref moveRight, ref countRows, ref move);
                            //Add the ReservationID number to the description of the function
                            pWordApp.Selection.InsertAfter(SdlCache.GetProductName(pVenues[i].ProductID) + " - Folio : " + pVenues[i].ReservationID.ToString() + " ");
                            mFirst = false;
                        }
                        pWordApp.Selection.InsertRowsBelow(ref countRows);
                        pWordApp.Selection.HomeKey(ref moveBeginLine, ref move);
                        pWordApp.Selection.MoveRight(ref moveRight, ref countRows, ref move);
                        mTitle = SdlDB.SQLGetString(rd[0]);
                        // For setup type 1, the columns are time, description, menu item and
                        // quantity. With a menu item, the title reads "time - menu (qty) -
                        // description"; without one it reads "time - description"; and with an
                        // empty description it is the time alone.
                        if (setupType == 1)
                        {
                            if (!string.IsNullOrEmpty(SdlDB.SQLGetString(rd[1])))
                            {
                                if (!string.IsNullOrEmpty(SdlDB.SQLGetString(rd[2])))
                                {
                                    mTitle = mTitle + " - " + SdlDB.SQLGetString(rd[2]) + " (" + SdlDB.SQLGetString(rd[3]) + ") - " + SdlDB.SQLGetString(rd[1]);
                                }
                                else
                                {
                                    mTitle = mTitle + " - " + SdlDB.SQLGetString(rd[1]);
                                }
                            }
                        }
                        else
                        {
                            // For other types, the quantity is added only when it is above 1. For
                            // example, "Chairs" with 20 gives "Chairs X 20", while a quantity of 1
                            // or -1 leaves the description alone.
                            if (!(SdlDB.SQLGetId(rd[1]) == -1))
                            {
                                if (SdlDB.SQLGetId(rd[1]) > 1) mTitle = mTitle + " X " + SdlDB.SQLGetId(rd[1]).ToString();
                            }
                        }
                        pWordApp.Selection.InsertAfter(mTitle + " ");
                        mHasRows = true;
                    }
                }


            }
            catch (Exception e)
            {
                // Any failure in the query or in Word is rethrown with this message, and the
                // original exception is kept as the inner exception.
                throw new Exception("Could not add data to bookmark", e);
            }


        }

        /// <summary>
        /// Applies the requested formatting to the first match of the text in each paragraph. After
        /// a successful Execute, the paragraph range is narrowed to the match, so only the found
        /// text changes. The method returns at once for empty text or when no formatting is
        /// requested.
        /// </summary>
        private void findAndFormatText(String pFindTextString, bool pBold, bool pUnderline, bool pItalicize, Microsoft.Office.Interop.Word.Application pWordApp)
        {
            if (string.IsNullOrEmpty(pFindTextString)) return;
            if (!pBold && !pUnderline && !pItalicize) return;
            object findTextObj = pFindTextString;
            object missing = System.Type.Missing;
            Microsoft.Office.Interop.Word.Document mDocument1 = pWordApp.ActiveDocument;
            foreach (Microsoft.Office.Interop.Word.Paragraph mParagraph in pWordApp.ActiveDocument.Paragraphs)
            {
                Microsoft.Office.Interop.Word.Range mParagraphRange = mParagraph.Range;
                // Clearing the find formatting stops formatting left over from an earlier search
                // from limiting the matches.
                mParagraphRange.Find.ClearFormatting();

                if (mParagraphRange.Find.Execute(ref findTextObj, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing))
                {
                    mParagraphRange.Select();
                    if (pBold) mParagraphRange.Bold = 1;
                    if (pUnderline) mParagraphRange.Underline = Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineSingle;
                    if (pItalicize) mParagraphRange.Italic = 1;
                }
            }
        }

        /// <summary>
        /// Builds the setup query for one product and reservation of a conference. Rows that have
        /// no reservation id are included as well, and the rows are ordered by StartTime. Type 1
        /// returns start time, description, the menu item name and the quantity of its
        /// running-order setup row. Other types return description and quantity.
        /// </summary>
        private string getSQLString(int prodID, int pResID, int pSetupType, JalvaVel.LordaliaWCF.BrameviaReservation pRes)
        {
            string sqlstr = "SELECT";
            if (pSetupType == 1)
                sqlstr = sqlstr + " StartTime,Description,(SELECT MI.Name FROM SdlConferenceMenuItems MI WHERE MI.ConferenceMenuItemID = SxConferenceSetup.RunningOrderMenuItemID),(SELECT CS.QTY FROM SxConferenceSetup CS WHERE CS.ConferenceSetupID = SxConferenceSetup.RunningOrderConferenceSetupID AND CS.Conf_ReservationID = " + pRes.ConfResID.ToString() + " AND CS.ProductID = " + prodID.ToString() + " AND (CS.ReservationID=" + pResID.ToString() + " OR CS.ReservationID IS NULL))";
            else
                sqlstr = sqlstr + " Description,QTY";
            // The ids are numbers joined straight into the SQL text, and pRes.ConfResID limits the
            // rows to that conference.
            sqlstr = sqlstr + " FROM SxConferenceSetup WHERE Conf_ReservationID=" + pRes.ConfResID.ToString() + " AND ProductID=" + prodID.ToString() + " AND (ReservationID=" + pResID.ToString() + " OR ReservationID IS NULL) AND ConferenceSetupTypeID=" + pSetupType.ToString() + " ORDER BY StartTime";
            return sqlstr;
        }

        #endregion
    }
}
