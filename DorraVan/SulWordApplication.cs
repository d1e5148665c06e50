/*
 * Builds merged documents for a reservation, quote or waitlist entry by filling Word templates
 * with values from the reservation, its contact and its transactions. It can also list stored HTML
 * templates and send the results by email. Each constructor loads the reservation, contact, group
 * reservations and transaction layout, then builds mWordArray, a list of merge name/value pairs,
 * through VariableClass. The two form constructors then fill the report list for the user; the
 * others merge a named template at once without showing the form. Word merges copy the template
 * into a Temp folder (Open), replace every variable in the body, headers and footers
 * (FindAndReplaceAll), and can save the result as PDF (Save2PDF), which also shuts Word down
 * through closeWord. mWordApp, mOutput and mDocName are shared across these steps, so mDocName
 * must be set and mWordApp non-null before Open runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms ;
using System.Runtime.InteropServices;
using SWord = Microsoft.Office.Interop.Word;

using SP = JalvaVel.LordaliaWCF ;
using SC = JalvaVel.SdlCache ;
using SD = JalvaVel.SdlDB ;
using ST = JalvaVel.LordaliaWCF.Structs ;
using SE = JalvaVel.LordaliaWCF.Enums;

using HTMLDocs;

namespace DorraVan
{
	public partial class SulWordApplication : JalvaVel.FormTemplate
	{
		/// <summary>
		/// File name of the Word template to merge, relative to getPath(). Open strips its last
		/// four characters to build the output name, so it must be at least four characters long.
		/// </summary>
		private string mDocName ;
        /// <summary>
        /// Document opened by Open from the temp copy. findAndReplaceSelection skips all replacing
        /// when this document is read-only.
        /// </summary>
        private SWord.Document mOutput;
		/// <summary>
		/// Running Word instance. closeWord and the Quit handler set it to null; Open and the
		/// replace methods need it to be non-null.
		/// </summary>
		private SWord.ApplicationClass mWordApp ;
		private SP.BrameviaReservation	mRes = null ;
        /// <summary>
        /// Transaction lines from the group or cashier layout, passed to VariableClass to build the
        /// merge values.
        /// </summary>
        private List<SP.BrameviaTransaction.sTransDispInfo> mTrans ;
        /// <summary>
        /// Other reservations of the same group folio. For a quote this holds one synthetic
        /// reservation per accommodation product, or stays null when the quote has none.
        /// </summary>
        private List<SP.BrameviaReservation> mReses = null;
        private SP.SdlContact mContact = null ;
        /// <summary>
        /// Optional alternate recipient, set only by the constructor that takes pEmailContactID.
        /// When it is non-null, ExecuteButton_Click mails it instead of mContact.
        /// </summary>
        private SP.SdlContact mEmailContact = null;
        private SE.WaitListTypeConsts mWaitlistType;
        public System.Windows.Forms.Button ExecuteButton;
        private System.Windows.Forms.RadioButton DisplayRadioButton;
        private System.Windows.Forms.RadioButton EmailRadioButton;
        private System.Windows.Forms.GroupBox groupBoxGenerate;
        private System.Windows.Forms.ListView ReportListView;
        private System.Windows.Forms.ColumnHeader FileNameHeader;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Button DeleteHtmlBtn;
        private System.Windows.Forms.Button eGuestBtn;
        private System.Windows.Forms.Button buttonClose;
        private SP.SdlVenueInfo mActiveVenue = null ;
        /// <summary>
        /// Print or Email comes from constructor flags or from the radio buttons at execution time.
        /// EmailDirect is set only by the direct-email constructor.
        /// </summary>
        private SendFormatEnum mSendFormat = SendFormatEnum.Print;
        /// <summary>
        /// Merge variables as name/value pairs. Each nameString is searched for in the document and
        /// replaced by the text of its valueObject; a null value blanks the name.
        /// </summary>
        private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
        /// <summary>
        /// When true, getPath and getTempPath use the default report path instead of the
        /// reservation product's folder.
        /// </summary>
        private bool mForceDefaultPath = false ;
        /// <summary>
        /// Name of the most recent merged output file, built by Open.
        /// </summary>
        private string mFinalFileName = "";
        private System.ComponentModel.Container components = null;

		private enum SendFormatEnum
		{
			Print = 0,
			Email = 1,
            EmailDirect = 2
		}

        /// <summary>
        /// One row of the report list, stored in the ListViewItem Tag. HTML templates fill
        /// mHTMLText and mHTMLDocID and leave the file fields empty. Word templates fill mFilename
        /// and mFullPath and set mHTMLDocID to -1.
        /// </summary>
        private struct ReportInfo
        {
            public bool mIsHTML;
            public string mName;
            public string mFilename;
            public string mFullPath;
            public string mHTMLText;
            public int mHTMLDocID;
        }

		/// <summary>
		/// Prepares the interactive form for a reservation and contact, with pEmailContactID as the
		/// mail recipient. It returns early, before the report list is filled, in three cases: the
		/// database is inactive, there is no reservation while the type is OnWaitlist, or the
		/// contact cannot be loaded. In those cases the form shows an empty list.
		/// </summary>
		public SulWordApplication(SP.BrameviaReservation pRes, 
                              int pContactID,
                              int pEmailContactID,
							  List<SP.BrameviaTransaction> pTrans, 
                              List<SP.BrameviaReservation> pReses ,
                              SE.WaitListTypeConsts		pWaitlistType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			if (!SD.Active) return ;
			if ((pRes == null) && (pWaitlistType == SE.WaitListTypeConsts.OnWaitlist)) return ;
			mContact = SD.DBServer.LoadContact(pContactID) ;
			// The email contact may come back null; that only means mail goes to mContact instead.
			mEmailContact = SD.DBServer.LoadContact(pEmailContactID);
			if (mContact == null) return ;

            mActiveVenue = SD.DBServer.GetActiveVenue();

			mRes		  = pRes ;
			mReses        = pReses;
			mWaitlistType = pWaitlistType ;

            // The bill account passed to GetProFormaTransactions takes the agent from the
            // reservation and the contact from pContactID; its display text is left empty.
            ST.BillAccount lBillAccount;
			lBillAccount = new ST.BillAccount();
			lBillAccount.AccountID = pRes.AgentID ;
			lBillAccount.ContactID = pContactID ;
			lBillAccount.DisplayText = "" ;

			// pTrans is replaced by the pro-forma transactions for the reservation and its arrival
			// date. The layout below works on this result, not on the list passed in.
			pTrans = SD.DBServer.GetProFormaTransactions(	-1, 
															pRes, 
															pTrans, 
															lBillAccount,
													SC.ActiveUserID,
													pRes.DateArrival);

            // Conferences use the conference layout and every other application the standard one.
            // Both use the group view for invoices and expose the resulting lines as Transactions.
            if (SD.CurrentApp == SE.ShAppTypes.Conferences)
            {
                SP.ConfTransactionLayout trans2 = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                        mRes,
                                                                                        pTrans,
                                                                                        SE.HTMLDocType.Invoice,
                                                                                        true);
                mTrans = trans2.Transactions;
            }
            else
            {
                SP.BrameviaTransactionLayout trans = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                mRes,
                                                                                pTrans,
                                                                                SE.HTMLDocType.Invoice,
                                                                                true);
                mTrans = trans.Transactions;
            }

            // The report list is filled before the merge variables are built; it depends only on
            // mRes.ProductID and the stored HTML documents.
            loadReports();

            VariableClass lWordClass = new VariableClass();

            // This builds the base variable set. ExecuteButton_Click replaces it with the custom
            // set before each Word merge.
            mWordArray = lWordClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);

            // The eGuest button is shown only in the Reservations application.
            eGuestBtn.Visible = (SD.CurrentApp == SE.ShAppTypes.Reservations);
		}


        /// <summary>
        /// Same as the other form constructor but with no separate email contact, so mEmailContact
        /// stays null and mail goes to mContact.
        /// </summary>
        public SulWordApplication(SP.BrameviaReservation pRes,
                              int pContactID,
                              List<SP.BrameviaTransaction> pTrans,
                              List<SP.BrameviaReservation> pReses,
                              SE.WaitListTypeConsts pWaitlistType)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            if (!SD.Active) return;
            if ((pRes == null) && (pWaitlistType == SE.WaitListTypeConsts.OnWaitlist)) return;
            mContact = SD.DBServer.LoadContact(pContactID);
            if (mContact == null) return;

            mActiveVenue = SD.DBServer.GetActiveVenue();

            mRes = pRes;
            mReses = pReses;
            mWaitlistType = pWaitlistType;

            ST.BillAccount lBillAccount;
            lBillAccount = new ST.BillAccount();
            lBillAccount.AccountID = pRes.AgentID;
            lBillAccount.ContactID = pContactID;
            lBillAccount.DisplayText = "";

            pTrans = SD.DBServer.GetProFormaTransactions(-1,
                                                            pRes,
                                                            pTrans,
                                                            lBillAccount,
                                                    SC.ActiveUserID,
                                                    pRes.DateArrival);

            if (SD.CurrentApp == SE.ShAppTypes.Conferences)
            {
                SP.ConfTransactionLayout trans2 = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                        mRes,
                                                                                        pTrans,
                                                                                        SE.HTMLDocType.Invoice,
                                                                                        true);
                mTrans = trans2.Transactions;
            }
            else
            {
                SP.BrameviaTransactionLayout trans = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                mRes,
                                                                                pTrans,
                                                                                SE.HTMLDocType.Invoice,
                                                                                true);
                mTrans = trans.Transactions;
            }

            loadReports();

            VariableClass lWordClass = new VariableClass();

            mWordArray = lWordClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);

            eGuestBtn.Visible = (SD.CurrentApp == SE.ShAppTypes.Reservations);
        }

		/// <summary>
		/// Merges the template docName for reservation pResID at once, without calling
		/// InitializeComponent or filling a report list, so this instance has no controls. The
		/// reservation's own contact is used, and pIsEmail only chooses between the Email and Print
		/// formats.
		/// </summary>
		public SulWordApplication(	int pResID, string docName, 
									bool pIsEmail, bool showWord )
		{
			if (!SD.Active) return ;
			mRes = SD.DBServer.LoadReservation1(pResID) ;
			if (mRes == null) return ;
			mContact = SD.DBServer.LoadContact(mRes.ContactID) ;
			if (mContact == null) return ;
            mActiveVenue = SD.DBServer.GetActiveVenue();
			
			if (pIsEmail) mSendFormat = SendFormatEnum.Email ;
			else mSendFormat = SendFormatEnum.Print ;

            // Group reservations come from the reservation's group folio.
            mReses = SD.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
            mWaitlistType = SE.WaitListTypeConsts.OnWaitlist;

            // A debit transaction template is loaded and passed, with the reservation ID, to
            // GetReservationGroupTransactions to fetch the group's transactions.
            SP.BrameviaTransaction lTran = SD.DBServer.LoadTransaction(SE.TransactionTypes.Debit);
            List<SP.BrameviaTransaction> lTrans = SD.DBServer.GetReservationGroupTransactions(lTran, mRes.ReservationID, false);
            if (SD.CurrentApp == SE.ShAppTypes.Conferences)
            {
                SP.ConfTransactionLayout voutput = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                        mRes,
                                                                                        lTrans,
                                                                                        SE.HTMLDocType.Invoice,
                                                                                        true);
                mTrans = voutput.Transactions;
            }
            else
            {
                SP.BrameviaTransactionLayout output = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                mRes,
                                                                                lTrans,
                                                                                SE.HTMLDocType.Invoice,
                                                                                true);
                mTrans = output.Transactions;
            }

            VariableClass lWordClass = new VariableClass();

            mWordArray = lWordClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
            // The wait cursor shows during the merge and the previous cursor is restored
            // afterwards. An exception in the merge skips the restore.
            Cursor tempCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            mDocName = docName;
			doWordAppMerge(showWord);
            Cursor.Current = tempCursor;
		}

        /// <summary>
        /// Merges pDocName and sends it by email without showing this form. It does nothing if the
        /// database is inactive, the reservation is null, its contact cannot be loaded, or the
        /// contact has no email address.
        /// </summary>
        public SulWordApplication(SP.BrameviaReservation pRes, string pDocName)
        {
            // Any exception during the direct-email merge is reported to the user, and Word and
            // the cursor are reset.
            try
            {
                if (!SD.Active) return;
                if (pRes == null) return;
                mRes = pRes;

                mContact = SD.DBServer.LoadContact(mRes.ContactID);
                if (mContact == null) return;
                if (string.IsNullOrEmpty(mContact.EmailAddress)) return;

                mActiveVenue = SD.DBServer.GetActiveVenue();
                // These three settings select direct email. The venue object is told to convert
                // custom documents to PDF, the format becomes EmailDirect, and templates are read
                // from the default report path rather than the product folder.
                mActiveVenue.ConvertCustomDocsPDF = true;
                mSendFormat = SendFormatEnum.EmailDirect;
                mForceDefaultPath = true;
                mReses = SD.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
                mWaitlistType = SE.WaitListTypeConsts.OnWaitlist;

                SP.BrameviaTransaction lTran = SD.DBServer.LoadTransaction(SE.TransactionTypes.Debit);
                List<SP.BrameviaTransaction> lTrans = SD.DBServer.GetReservationGroupTransactions(lTran,
                                                                                             mRes.ReservationID,
                                                                                             false);
                if (SD.CurrentApp == SE.ShAppTypes.Conferences)
                {
                    SP.ConfTransactionLayout voutput = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                            mRes,
                                                                                            lTrans,
                                                                                            SE.HTMLDocType.Invoice,
                                                                                            true);
                    mTrans = voutput.Transactions;
                }
                else
                {
                    SP.BrameviaTransactionLayout output = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                    mRes,
                                                                                    lTrans,
                                                                                    SE.HTMLDocType.Invoice,
                                                                                    true);
                    mTrans = output.Transactions;
                }

                VariableClass lWordClass = new VariableClass();
                mWordArray = lWordClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
                Cursor tempCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                mDocName = pDocName;
                // The merge is always called with showWord set to true here.
                doWordAppMerge(true);
                Cursor.Current = tempCursor;
            }
            catch (Exception ex)
            {
                // Word is closed so no partly merged instance is left running. The cursor is reset
                // because the normal restore in the try block was skipped.
                Cursor.Current = Cursors.Default;
                closeWord();
                MessageBox.Show(ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Works like the pResID constructor, except that a pContactID greater than zero picks the
        /// contact. Zero or a negative ID falls back to mRes.ContactID.
        /// </summary>
        public SulWordApplication(int pResID, int pContactID, string docName,
                                    bool pIsEmail, bool showWord)
        {
            if (!SD.Active) return;
            mRes = SD.DBServer.LoadReservation1(pResID);
            if (mRes == null) return;
            if (pContactID > 0) mContact = SD.DBServer.LoadContact(pContactID);
            else mContact = SD.DBServer.LoadContact(mRes.ContactID);
            if (mContact == null) return;
            mActiveVenue = SD.DBServer.GetActiveVenue();

            if (pIsEmail) mSendFormat = SendFormatEnum.Email;
            else mSendFormat = SendFormatEnum.Print;

            mReses = SD.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
            mWaitlistType = SE.WaitListTypeConsts.OnWaitlist;

            SP.BrameviaTransaction lTran = SD.DBServer.LoadTransaction(SE.TransactionTypes.Debit);
            List<SP.BrameviaTransaction> lTrans = SD.DBServer.GetReservationGroupTransactions(lTran, mRes.ReservationID, false);

            if (SD.CurrentApp == SE.ShAppTypes.Conferences)
            {
                SP.ConfTransactionLayout voutput = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                        mRes,
                                                                                        lTrans,
                                                                                        SE.HTMLDocType.Invoice,
                                                                                        true);
                mTrans = voutput.Transactions;
            }
            else
            {
                SP.BrameviaTransactionLayout output = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.GroupView,
                                                                                mRes,
                                                                                lTrans,
                                                                                SE.HTMLDocType.Invoice,
                                                                                true);
                mTrans = output.Transactions;
            }

            VariableClass lWordClass = new VariableClass();
            mWordArray = lWordClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
            Cursor tempCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            mDocName = docName;
            doWordAppMerge(showWord);
            Cursor.Current = tempCursor;
        }

        /// <summary>
        /// Produces a quotation (pIsQuote true) or a waitlist document for a quote, in the format
        /// the venue sets for that kind. No reservation exists, so a blank one from LoadReservation
        /// is filled from the quote: its ID becomes the quote ID, the product is -1 and all
        /// occupancy counts are 0.
        /// </summary>
        public SulWordApplication(SP.BrameviaQuote pQuote, bool pIsQuote, bool pIsEmail)
        {
            if (!SD.Active) return;
            mActiveVenue = SD.DBServer.GetActiveVenue();
            mRes = SD.DBServer.LoadReservation();
            mReses = null;
            mRes.ReservationID = pQuote.QuoteID;
            mRes.ContactID = pQuote.ContactID;
            mRes.BookedByContactID = pQuote.BookedByContactID;
            mRes.OtherAccID = pQuote.OtherAccID;
            // The agent is also taken from OtherAccID; LoadAccount(mRes.AgentID) uses it below.
            mRes.AgentID = pQuote.OtherAccID;
            mRes.RateNameID = pQuote.RateNameID;
            mRes.UserID = pQuote.UserID;
            mRes.GroupName = pQuote.GroupName;
            mRes.Remarks = pQuote.Remarks;
            mRes.DateArrival = pQuote.DateArrival;
            mRes.DateDeparture = pQuote.DateDeparture;
            mRes.ProductID = -1;
            mRes.Adults = 0;
            mRes.Child1 = 0;
            mRes.Child2 = 0;
            mRes.Child3 = 0;
            // A quote with a conference type becomes a conference reservation that is its own
            // conference and its own group folio. Otherwise the folio is -1.
            if (pQuote.ConfTypeID > 0)
            {
                mRes.IsConference = true;
                mRes.ConfResID = mRes.ReservationID;
            }
            mRes.GroupReservationFolio = (mRes.IsConference) ? mRes.ReservationID : -1;
            // Reservations use the quote's custom rate; every other application uses its
            // conference custom rate.
            if (SD.CurrentApp == SE.ShAppTypes.Reservations) mRes.CustomRateID = pQuote.CustomRateID;
            else mRes.CustomRateID = pQuote.ConfCustomRateID;
            if (mRes == null) return;

            // The booked-by contact is used when set. Only a negative BookedByContactID falls back
            // to the quote's main contact, so zero is loaded as it is. Example: BookedByContactID
            // -1 and ContactID 55 loads contact 55.
            int mContactID = -1;
            if (pQuote.BookedByContactID < 0) mContactID = pQuote.ContactID;
            else mContactID = pQuote.BookedByContactID;
            mContact = SD.DBServer.LoadContact(mContactID);
            if (mContact == null) return;

            // Each accommodation product on the quote becomes a blank reservation carrying its
            // product, its occupancy and the quote's contact, giving the merge one entry per
            // product. With no products, mReses stays null.
            if (pQuote.AccProducts != null)
            {
                if (pQuote.AccProducts.Count > 0)
                {
                    mReses = new List<SP.BrameviaReservation>();
                    for (int i = 0; i < pQuote.AccProducts.Count; i++)
                    {
                        mReses.Add(SD.DBServer.LoadReservation());
                        mReses[i].ProductID = pQuote.AccProducts[i].ProductID;
                        mReses[i].Adults = pQuote.AccProducts[i].Adults;
                        mReses[i].Child1 = pQuote.AccProducts[i].Child1;
                        mReses[i].Child2 = pQuote.AccProducts[i].Child2;
                        mReses[i].Child3 = pQuote.AccProducts[i].Child3;
                        mReses[i].ContactID = mRes.ContactID;
                    }
                }
            }

            if (pIsEmail) mSendFormat = SendFormatEnum.Email;
            else mSendFormat = SendFormatEnum.Print;

            List<SP.BrameviaTransaction> lTrans = SD.DBServer.GetQuoteTransactions(pQuote.QuoteID);

            // The quotation format applies when pIsQuote is true, the waitlist format otherwise. A
            // value matching none of the four cases produces nothing.
            int lQuoteFormat = pIsQuote ? mActiveVenue.QuotationFormat : mActiveVenue.WaitlistFormat;

            switch (lQuoteFormat)
            {
                // HTML, PDF and Word version 6 output are handled by their own document classes.
                // Each is constructed with WaitlistAgent or Quotation as the type and an email
                // flag taken from mSendFormat.
                case SE.InvoiceConsts.HTML:
					SE.HTMLDocType docType = SE.HTMLDocType.WaitlistAgent ;
					if (pIsQuote) docType = SE.HTMLDocType.Quotation;
                    SulHTMLDocumentClass docHtml = new SulHTMLDocumentClass(docType,
                                                         -1,
                                                         mRes,
                                                         mReses,
                                                         lTrans,
                                                         mContact,
                                                         SD.DBServer.LoadAccount(mRes.AgentID),
                                                         (this.mSendFormat == SendFormatEnum.Email) ? true : false,
                                                         false,
                                                         true);
                    break;
                // For Word, this class merges one of four fixed templates, using the cashier view
                // of the quote transactions rather than the group view used elsewhere.
                case SE.InvoiceConsts.WORD:
                    mWaitlistType = SP.Enums.WaitListTypeConsts.OnWaitlist;
                    SP.BrameviaTransactionLayout trans;
                    VariableClass lWordClass ;

                    if (SD.CurrentApp != SE.ShAppTypes.Conferences)
                    {
                        trans = SD.DBServer.LoadTransactionLayout(SE.TransactionViewConsts.CashierView,
                                                                    mRes,
                                                                    lTrans,
                                                                    SE.HTMLDocType.Invoice,
                                                                    true); 
                        mTrans = trans.Transactions;

                        lWordClass = new VariableClass();
                        this.mWordArray = lWordClass.LoadWordClassVariables(mRes,
                                                                    null,
                                                                    mContact,
                                                                    -1,
                                                                    mTrans,
                                                                    mReses);
                    }
                    else
                    {
                        SP.ConfTransactionLayout confTrans = SD.DBServer.LoadConfTransactionLayout(SE.TransactionViewConsts.CashierView,
                                                                mRes,
                                                                lTrans,
                                                                SE.HTMLDocType.Invoice,
                                                                true);
                        mTrans = confTrans.Transactions;

                        lWordClass = new VariableClass();
                        this.mWordArray = lWordClass.LoadWordClassVariables(mRes,
                                                                    null,
                                                                    mContact,
                                                                    -1,
                                                                    mTrans,
                                                                    mReses);
                    }
                    Cursor tempCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
					// The template depends on whether the quote has another account. A positive
					// OtherAccID picks QuoteBooked or WaitlistAgent; otherwise QuoteGuest or
					// WaitlistGuest is used. Example: a quotation with OtherAccID 0 merges
					// QuoteGuest.doc.
					if (pIsQuote)
					{
						if (pQuote.OtherAccID > 0)
						{
							mDocName = "QuoteBooked.doc";
							doWordAppMerge(true);
						}
						else{
							mDocName = "QuoteGuest.doc";
							doWordAppMerge(true);
						}
					}
					else{
						if (pQuote.OtherAccID > 0)
						{
							mDocName = "WaitlistAgent.doc";
							doWordAppMerge(true);
						}
						else{
							mDocName = "WaitlistGuest.doc";
							doWordAppMerge(true);
						}
					}
                    Cursor.Current = tempCursor;
                    break;
                case SE.InvoiceConsts.PDF:
					SE.HTMLDocType pdfDocType = SE.HTMLDocType.WaitlistAgent ;
					if (pIsQuote) pdfDocType = SE.HTMLDocType.Quotation;
                    SulPDFApplication pdfDoc = new SulPDFApplication(pdfDocType,
                                                                                -1,
                                                                                mRes,
                                                                                mReses,
                                                                                lTrans,
                                                                                mContact,
                                                                                SD.DBServer.LoadAccount(mRes.AgentID),
                                                                                (this.mSendFormat == SendFormatEnum.Email) ? true : false,
                                                                                false,
                                                                                true,
                                                                                true);
                    break;
                case SE.InvoiceConsts.WORD_VER_6:
					SE.HTMLDocType sulDocType = SE.HTMLDocType.WaitlistAgent;
					if (pIsQuote) sulDocType = SE.HTMLDocType.Quotation;
                    SulVer6WordClass sulDoc = new SulVer6WordClass(sulDocType,
                                                        -1,
                                                        mRes,
                                                        mReses,
                                                        lTrans,
                                                        mContact,
                                                        SD.DBServer.LoadAccount(mRes.AgentID),
                                                        (this.mSendFormat == SendFormatEnum.Email) ? true : false,
                                                        false,
                                                        true,
                                                        true,
                                                        "",
                                                        "");
                    break;
            }
        }

		/// <summary>
		/// Disposes the designer components only; this method does not touch mWordApp.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer layout: texts and positions come from the form's resources, and the button,
		/// list and form events are wired to the handlers below. DisplayRadioButton starts checked,
		/// so execution defaults to Print.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SulWordApplication));
			this.ExecuteButton = new System.Windows.Forms.Button();
			this.DisplayRadioButton = new System.Windows.Forms.RadioButton();
			this.EmailRadioButton = new System.Windows.Forms.RadioButton();
			this.groupBoxGenerate = new System.Windows.Forms.GroupBox();
			this.ReportListView = new System.Windows.Forms.ListView();
			this.FileNameHeader = new System.Windows.Forms.ColumnHeader();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.DeleteHtmlBtn = new System.Windows.Forms.Button();
			this.eGuestBtn = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.groupBoxGenerate.SuspendLayout();
			this.SuspendLayout();
			// 
			// ExecuteButton
			// 
			resources.ApplyResources(this.ExecuteButton, "ExecuteButton");
			this.ExecuteButton.Name = "ExecuteButton";
			this.ExecuteButton.Click += new System.EventHandler(this.ExecuteButton_Click);
			// 
			// DisplayRadioButton
			// 
			resources.ApplyResources(this.DisplayRadioButton, "DisplayRadioButton");
			this.DisplayRadioButton.Checked = true;
			this.DisplayRadioButton.Name = "DisplayRadioButton";
			this.DisplayRadioButton.TabStop = true;
			this.DisplayRadioButton.UseVisualStyleBackColor = false;
			// 
			// EmailRadioButton
			// 
			resources.ApplyResources(this.EmailRadioButton, "EmailRadioButton");
			this.EmailRadioButton.Name = "EmailRadioButton";
			this.EmailRadioButton.UseVisualStyleBackColor = false;
			// 
			// groupBoxGenerate
			// 
			resources.ApplyResources(this.groupBoxGenerate, "groupBoxGenerate");
			this.groupBoxGenerate.Controls.Add(this.ExecuteButton);
			this.groupBoxGenerate.Controls.Add(this.DisplayRadioButton);
			this.groupBoxGenerate.Controls.Add(this.EmailRadioButton);
			this.groupBoxGenerate.Name = "groupBoxGenerate";
			this.groupBoxGenerate.TabStop = false;
			// 
			// ReportListView
			// 
			resources.ApplyResources(this.ReportListView, "ReportListView");
			this.ReportListView.CheckBoxes = true;
			this.ReportListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.FileNameHeader});
			this.ReportListView.FullRowSelect = true;
			this.ReportListView.GridLines = true;
			this.ReportListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ReportListView.MultiSelect = false;
			this.ReportListView.Name = "ReportListView";
			this.ReportListView.UseCompatibleStateImageBehavior = false;
			this.ReportListView.View = System.Windows.Forms.View.Details;
			this.ReportListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ReportListView_ItemChecked);
			this.ReportListView.Click += new System.EventHandler(this.ReportListView_Click);
			this.ReportListView.Resize += new System.EventHandler(this.ReportListView_Resize);
			// 
			// FileNameHeader
			// 
			resources.ApplyResources(this.FileNameHeader, "FileNameHeader");
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.UseVisualStyleBackColor = true;
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			// 
			// DeleteHtmlBtn
			// 
			resources.ApplyResources(this.DeleteHtmlBtn, "DeleteHtmlBtn");
			this.DeleteHtmlBtn.Name = "DeleteHtmlBtn";
			this.DeleteHtmlBtn.UseVisualStyleBackColor = true;
			this.DeleteHtmlBtn.Click += new System.EventHandler(this.DeleteHtmlBtn_Click);
			// 
			// eGuestBtn
			// 
			resources.ApplyResources(this.eGuestBtn, "eGuestBtn");
			this.eGuestBtn.Name = "eGuestBtn";
			this.eGuestBtn.UseVisualStyleBackColor = true;
			this.eGuestBtn.Click += new System.EventHandler(this.eGuestBtn_Click);
			// 
			// buttonClose
			// 
			resources.ApplyResources(this.buttonClose, "buttonClose");
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// SulWordApplication
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.eGuestBtn);
			this.Controls.Add(this.DeleteHtmlBtn);
			this.Controls.Add(this.buttonEdit);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.ReportListView);
			this.Controls.Add(this.groupBoxGenerate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SulWordApplication";
			this.Load += new System.EventHandler(this.SulWordApplication_Load);
			this.groupBoxGenerate.ResumeLayout(false);
			this.groupBoxGenerate.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#region private routines

		/// <summary>
		/// Rebuilds the report list from two sources: HTML documents from the database first, then
		/// Word files in the product's report folder. All items are recreated unchecked, so earlier
		/// checks are lost and the Execute and Edit buttons are reset at the end. Always returns
		/// true.
		/// </summary>
		private bool loadReports()
		{
			ReportInfo report ;
			string name = "" ;
			ListViewGroup grp = new ListViewGroup() ;

			ReportListView.BeginUpdate() ;
            ReportListView.Groups.Clear();
			ReportListView.Items.Clear() ;

			List<SP.BrameviaHTMLDoc> htmlDocs = SD.DBServer.LoadHTMLDocs(true) ;
			// Delete is enabled while any HTML documents exist. ReportListView_ItemChecked later
			// narrows it to a single checked HTML item.
			DeleteHtmlBtn.Enabled = htmlDocs.Count > 0 ;
			if (htmlDocs.Count > 0)
			{
				grp = new ListViewGroup("HTML Documents") ;
				ReportListView.Groups.Add(grp) ;
				foreach(SP.BrameviaHTMLDoc item in htmlDocs)
				{
					report = new ReportInfo() ;
					report.mIsHTML = true ;
					report.mFilename = "" ;
					report.mFullPath = "" ;
					report.mName = item.Name ;
					report.mHTMLDocID = item.HTMLDocID ;
					report.mHTMLText = item.HTMLText ;
					ListViewItem li = new ListViewItem(report.mName) ;
					li.Tag = report ;
					li.Group = grp ;
					ReportListView.Items.Add(li) ;
				}
			}

			// The product's report folder is created if missing so the file listing below does not
			// fail; mRes must be non-null here.
			if (!Directory.Exists(SC.GetReportPath(mRes.ProductID))) Directory.CreateDirectory(SC.GetReportPath(mRes.ProductID)) ;
			if (!Directory.Exists(SC.GetReportPath(mRes.ProductID))) Directory.CreateDirectory(SC.GetReportPath(mRes.ProductID)) ;
			DirectoryInfo dirInfo = new DirectoryInfo(SC.GetReportPath(mRes.ProductID));

			foreach (FileInfo fInfo in dirInfo.GetFiles("*.doc"))
			{
                // This removes the extension. GetFiles("*.doc") can also return longer extensions
                // such as ".docx".
                name = Path.GetFileNameWithoutExtension(fInfo.Name);
                // Only files named group_title are listed; a name without an underscore is
                // skipped. Example: Guest_Welcome.doc appears as Welcome under the group Guest,
                // and A_B_C.doc appears as B_C under A.
                if (name.IndexOf("_") == -1) continue;
                report = new ReportInfo();
                report.mName = name.Substring(0, name.IndexOf("_"));
                //groupname
                if (grp.Header != report.mName)
                {
                    // A new group starts whenever the prefix differs from the header of the most
                    // recently created group. Files are therefore grouped by runs of equal
                    // prefixes, in the order GetFiles returns them.
                    grp = new ListViewGroup(report.mName);
                    ReportListView.Groups.Add(grp);
                }

                report.mIsHTML = false;
                report.mFilename = fInfo.Name;
                report.mFullPath = fInfo.FullName;
                report.mName = name.Substring(name.IndexOf("_") + 1);
                report.mHTMLDocID = -1;
                report.mHTMLText = "";
                ListViewItem li = new ListViewItem(report.mName);
                li.Tag = report;
                li.Group = grp;
                ReportListView.Items.Add(li);
			}
			ReportListView.EndUpdate() ;

			// No item is checked after a reload, so this disables both Execute and Edit.
			ExecuteButton.Enabled = ReportListView.CheckedItems.Count > 0 ;
			buttonEdit.Enabled	  = ReportListView.CheckedItems.Count == 1 ;
			return true ;
		}

		/// <summary>
		/// Calls the two-argument merge with the second flag set to true. ExecuteButton_Click
		/// instead calls the two-argument form with false for each Word report.
		/// </summary>
		private string doWordAppMerge( bool showWord )
		{
			return doWordAppMerge(showWord, true);
		}

		/// <summary>
		/// Temp folder under the template path, where merged copies are written so the templates
		/// themselves stay unchanged. The report path is expected to end with a separator, because
		/// Temp is appended to it directly.
		/// </summary>
		private string getTempPath()
		{
			string	path = "" ;
			path = SC.GetReportPath() ;
			if (!mForceDefaultPath) path = SC.GetReportPath(mRes.ProductID) ;
			return path + "Temp" + Path.DirectorySeparatorChar ;
		}

		/// <summary>
		/// Folder holding the Word templates: the product's report folder, or the default report
		/// path when mForceDefaultPath is set.
		/// </summary>
		private string getPath()
		{
			string	path = "" ;
			path = SC.GetReportPath() ;
			if (!mForceDefaultPath) path = SC.GetReportPath(mRes.ProductID) ;
			return path ;
		}

        /// <summary>
        /// Clears the Word reference when Word quits, so closeWord does not call into an instance
        /// that has already closed.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }

		/// <summary>
		/// Closes all open documents and quits Word with default arguments, then drops the
		/// reference. It does nothing when the reference is already null.
		/// </summary>
		private void closeWord()
		{
			if (mWordApp != null)
			{
				object missing = System.Type.Missing;
				mWordApp.Documents.Close(ref missing, ref missing, ref missing) ;
				mWordApp.Quit(ref missing, ref missing, ref missing);
				mWordApp = null ;
			}
		}

		/// <summary>
		/// Copies the template to a uniquely named file in the temp folder, opens the copy in Word,
		/// and returns its full path. mDocName and mRes must be set and mWordApp must be running.
		/// </summary>
		private string Open()
		{
			object missingFile = System.Type.Missing;

			// The output name is the template name without its last four characters, followed by
			// the reservation ID and the current day, month, year, hour, minute and second, joined
			// by underscores without zero padding. Example: Invoice.doc for reservation 1234
			// becomes Invoice_1234_ plus those six numbers and .doc, so two merges in the same
			// second share a name.
			mFinalFileName = mDocName.Trim().Substring(0, mDocName.Trim().Length-4) + "_" ;
			mFinalFileName += mRes.ReservationID + "_" ;
			mFinalFileName += System.DateTime.Now.Day + "_" ;
			mFinalFileName += System.DateTime.Now.Month + "_" ;
			mFinalFileName += System.DateTime.Now.Year + "_" ;
			mFinalFileName += System.DateTime.Now.Hour + "_" ;
			mFinalFileName += System.DateTime.Now.Minute + "_" ;
			mFinalFileName += System.DateTime.Now.Second ;
			mFinalFileName += ".doc" ;

			string tempPath = getTempPath() ;
			object FileName = tempPath + mFinalFileName ;
			if (!System.IO.Directory.Exists(tempPath)) System.IO.Directory.CreateDirectory(tempPath) ;

			// An older copy with the same name is deleted first, because File.Copy without
			// overwrite fails when the target already exists.
			if (System.IO.File.Exists(FileName.ToString())) System.IO.File.Delete(FileName.ToString()) ;

			string getPathName = getPath() ;

			// The template's read-only flag is cleared before copying. File.Copy carries file
			// attributes over, and a read-only copy would make findAndReplaceSelection skip every
			// replacement.
			SD.SetFileReadonlyFalse(getPathName + mDocName) ;
            System.IO.File.Copy(getPathName + mDocName, FileName.ToString());

			// The Open method is picked by the Version string Word reports: Open2000 for 9.0,
			// Open2002 for 10.0, Open for 11.0 and OpenOld for any other value. Only the file name
			// is given to each; all other arguments are missing.
			if (mWordApp.Version == "9.0")
			{
				mOutput = mWordApp.Documents.Open2000(ref FileName, ref missingFile, ref missingFile, ref missingFile,
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile, ref missingFile, ref missingFile) ;
			}
			else if (mWordApp.Version == "10.0")
			{
				mOutput = mWordApp.Documents.Open2002(ref FileName, ref missingFile, ref missingFile, ref missingFile,
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile, ref missingFile) ;
			}
			else if (mWordApp.Version == "11.0")
			{
				mOutput = mWordApp.Documents.Open(ref FileName, ref missingFile, ref missingFile, ref missingFile,
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile, ref missingFile, ref missingFile) ;
					
			}
			else
			{
				mOutput = mWordApp.Documents.OpenOld(ref FileName, ref missingFile, ref missingFile, ref missingFile,
					ref missingFile, ref missingFile, ref missingFile, ref missingFile, 
					ref missingFile, ref missingFile);
			}

				// Print view is requested, and any failure here is ignored so the merge goes on.
				try
				{
					mWordApp.ActiveWindow.View.Type = SWord.WdViewType.wdPrintView ;
				}catch{}
            return FileName.ToString() ;
		}

		/// <summary>
		/// Saves the active document as PDF beside it, using the document's full name with .doc
		/// replaced by .pdf, and opens the PDF with the shell when pOpenfile is true. On any
		/// failure pPath is empty and false is returned. Word is closed in both cases, so the
		/// document is no longer available afterwards.
		/// </summary>
		private bool Save2PDF(out string pPath, bool pOpenfile)
		{
			bool retVal = false ;
			try
			{
				object missing = System.Type.Missing ;
				object FileFormat = SWord.WdSaveFormat.wdFormatPDF ;
				object FileName = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf") ;
				pPath = FileName.ToString() ;
				mWordApp.ActiveDocument.SaveAs(ref FileName, ref FileFormat, ref missing,
					ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
					ref missing, ref missing, ref missing, ref missing, ref missing); //save it in PDF Format

				if (pOpenfile) System.Diagnostics.Process.Start(pPath);
				retVal = true ;
			}catch
			{
				pPath = "" ;
			}
			closeWord() ;
			return retVal ;
		}

		/// <summary>
		/// Replaces variables in the main text first and then in every header and footer; both
		/// steps work on the current Selection.
		/// </summary>
		private void FindAndReplaceAll()
		{
				findAndReplaceSelection();
				findAndReplaceHeaderFooter();
		}

		/// <summary>
		/// Replaces every merge variable within the current Selection, using Word's Find.Execute
		/// with replace-all. Nothing changes when the document is read-only or mWordArray is null.
		/// </summary>
		private void findAndReplaceSelection()
		{
			bool bObjectSafe = false ;
			string valueString = "" ;
			object findText = "" ;
			object replaceText = "" ;
			// These are the positional arguments to Word's Find.Execute. Here the integers 2 are
			// passed through unchanged as the Wrap and Replace arguments.
			object wrap = 2 ;
			object falseObject = false ;
			object trueObject = true ;
			object replaceAll = 2 ;

            if (mOutput.ReadOnly)
            {
                return;
            }

			if (mWordArray == null) return ;
			// Variables are applied in list order, so text inserted by one entry can be matched
			// again by the name of a later entry.
			for(int a=0;a < mWordArray.Count;a++)
			{
				// A null value blanks its field.
				if (mWordArray[a].valueObject == null)
				{
					replaceText = "" ;
					findText = mWordArray[a].nameString.Trim() ;
					mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
						ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject, ref falseObject, ref falseObject, ref falseObject);
				}
				else
				{
					// Line breaks become carriage returns, the paragraph mark Word uses, and
					// leading and trailing spaces are trimmed.
					replaceText = mWordArray[a].valueObject.ToString().Replace("\n", "\r").Trim();
                    findText = mWordArray[a].nameString.Trim() ;
					valueString	 = "" ;
					//Word has a limit of 255 characters for replace of any string, so longer values are split into chunks
					//the split cannot guarantee that it will occur in an area that will not jeopardize the original layout of the document
					bObjectSafe = (replaceText.ToString().Length > 200) ;
					// Values over 200 characters are written in pieces. The first 197 characters
					// plus a #|# marker replace the variable; each later pass replaces the marker
					// with the next 197 characters and a new marker, until a final piece of 200 or
					// fewer ends it. Example: a 450-character value is written as 197, then 197,
					// then the last 56 characters.
					if (bObjectSafe) 
					{
						valueString = replaceText.ToString().Substring(197, replaceText.ToString().Length - 197);
						replaceText = replaceText.ToString().Substring(0, 197) + "#|#" ;
					}

					// The continuation passes run only if the variable was found; otherwise the
					// rest of the value is dropped.
					if (mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
						ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject, ref falseObject, ref falseObject, ref falseObject) && bObjectSafe)
					{
						// Every later pass searches for the marker, so each one fills the place
						// left by the previous piece.
						findText = "#|#" ;
						while(valueString.Length > 0)
						{
							if (valueString.Length > 200)
							{
								replaceText = valueString.ToString().Substring(0, 197) + "#|#" ;
								mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
									ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject, ref falseObject, ref falseObject, ref falseObject);
								valueString = valueString.Substring(197, valueString.Length - 197);
							}
							else
							{
								replaceText = valueString.ToString(); ;
								mWordApp.Selection.Find.Execute(ref findText, ref falseObject, ref trueObject, ref falseObject, ref falseObject, ref falseObject,
									ref trueObject, ref wrap, ref falseObject, ref replaceText, ref replaceAll, ref falseObject, ref falseObject, ref falseObject, ref falseObject);
								valueString = "" ;
							}
						}
					}
				}
			}
			// Ends by moving the selection to the start of its story.
			object unit = SWord.WdUnits.wdStory;
			object extend = SWord.WdMovementType.wdMove;
			mWordApp.Selection.HomeKey(ref unit, ref extend);
		}

		/// <summary>
		/// Runs findAndReplaceSelection on each header and footer range of every section, selecting
		/// that range first, then selects the whole document again.
		/// </summary>
		private void findAndReplaceHeaderFooter()
		{
			foreach (SWord.Section wordSection in mWordApp.ActiveDocument.Sections)
			{
				//Turn off track revisions
				mWordApp.ActiveDocument.TrackRevisions = false;    

				//Get the header range and add the header details.
				SWord.HeadersFooters headers = wordSection.Headers;
				foreach(SWord.HeaderFooter header in headers)
				{
					header.Range.Select() ;
					findAndReplaceSelection() ;
				}

				// Get the footer range and add the footer details.
				SWord.HeadersFooters footers = wordSection.Footers;
				foreach(SWord.HeaderFooter footer in footers)
				{
					footer.Range.Select() ;
					findAndReplaceSelection() ;
				}
			}
			mWordApp.ActiveDocument.Select() ;
		}

		/// <summary>
		/// Returns pHTML with every merge variable replaced by ordinal, case-sensitive string
		/// substitution. Null values remove the name, and line breaks become &lt;br&gt; tags. With
		/// a null mWordArray the text is returned unchanged.
		/// </summary>
		private string FindAndReplaceHTML(string pHTML)
		{
			if (mWordArray == null) return pHTML ;
			for(int a=0;a < mWordArray.Count;a++)
			{
				if (mWordArray[a].valueObject == null){
					pHTML = pHTML.Replace(mWordArray[a].nameString.Trim(), "") ;
				}
				else
					pHTML = pHTML.Replace(mWordArray[a].nameString.Trim(), mWordArray[a].valueObject.ToString().Replace("\n", "<br>").Trim()) ;
			}
			return pHTML ;
		}

		/// <summary>
		/// Builds a multi-line summary of a reservation's guest and stay. Returns an empty string
		/// when the reservation or its main contact is missing.
		/// </summary>
		private string getResInfo(SP.BrameviaReservation pRes)
		{
			if (pRes == null) return "" ;
			SP.SdlContact pCont = SC.GetReservationMainContact(pRes) ;
			if (pCont == null) return "" ;

			// Lines for the two venue-defined reservation texts appear only when the venue has a
			// label for them. Nationality is left out when the postal country contains UNSPECIFIED
			// in any case, and the birth date is included only when known. Nights is the whole-day
			// difference of the dates; for example, arrival on the 10th and departure on the 13th
			// give 3.
			string lResInfo = (string.IsNullOrEmpty(mActiveVenue.ReservationText2) ? "" : mActiveVenue.ReservationText2 + ": " + pRes.UserText1 + "\n")
										+ (string.IsNullOrEmpty(mActiveVenue.ReservationText3) ? "" : mActiveVenue.ReservationText3 +  ": " + SC.GetReservationText3Name(pRes.ReservationText3ID)+ "\n")
										+ (pCont.AddressPostalCntry.ToUpper().Contains("UNSPECIFIED") ? "" : "Nationality: " + SC.CountryGet(pCont.CountryID).Name + "\n")
										+ (pCont.birthDateKnown ? "Date of Birth: " + pCont.Birthdate.ToString("dd MMMM yyyy") + "\n" : "")
										+ "Accommodation: " + SC.GetProductDescription(pRes.ProductID) 
										+ "\nArrival Date: " + pRes.DateArrival.ToString("dddd dd MMMM yyyy")
										+ "\nDeparture Date: " + pRes.DateDeparture.ToString("dddd dd MMMM yyyy")
										+ "\nNights: " + (pRes.DateDeparture - pRes.DateArrival).Days ;
			return lResInfo ;
		}
		#endregion
		#region user_interface_routines

		/// <summary>
		/// Merges every checked report. HTML items are joined into one mail body. Each Word item
		/// gets a fresh custom variable set, is merged through Word, and its returned path is kept
		/// as an attachment. With Email chosen, everything goes out in one message.
		/// </summary>
		private void ExecuteButton_Click(object sender, System.EventArgs e)
		{
			if (ReportListView.CheckedItems.Count <= 0) return ;
			if (EmailRadioButton.Checked) mSendFormat = SendFormatEnum.Email ;
			else mSendFormat = SendFormatEnum.Print ;

			string mailBody = "" ;
			bool bIsHTML = false ;
			ReportInfo report ;
			Cursor tmpCursor = Cursor.Current ;
			Cursor.Current = Cursors.WaitCursor ;
            List<string> lfnames = new List<string>(); 
			foreach (ListViewItem li in ReportListView.CheckedItems)
			{
				report = (ReportInfo) li.Tag ;
				if (report.mIsHTML)
				{
					bIsHTML = true;
					mailBody += FindAndReplaceHTML(report.mHTMLText) ;
				}
				else
				{
					mDocName = report.mFilename ;
                    VariableClass lVariableUDFs = new VariableClass();
                    // mWordArray is replaced here and not restored, so any HTML item processed
                    // after a Word item is merged with the custom variable set.
                    this.mWordArray = lVariableUDFs.LoadCustomWordClassVariables(mRes, null, mContact, -1,
                                                                               mTrans, mReses);
                    
                    lfnames.Add(doWordAppMerge(true, false)) ;
				}
			}
            if (EmailRadioButton.Checked)
            {
                string[] files = lfnames.ToArray();
                JalvaVel.SdlMapiEmail tMail = new JalvaVel.SdlMapiEmail();
                // Mail goes to the alternate email contact when one was given, otherwise to the
                // main contact. When only Word items were checked, the body is a short greeting;
                // if any HTML item was checked, its merged HTML becomes the body and the Outlook
                // client is used.
                if (mEmailContact == null)
                {
                    if (!bIsHTML) mailBody = "Dear " + SC.DisplayName(mContact) + ",\n\n"
                                      + "Please review the attached file(s).";
                    string[] recipients = { mContact.EmailAddress };
                    if (!bIsHTML) tMail.sendClient(mailBody, recipients, null, null, files);
                    else tMail.sendClientOutlook(mailBody, recipients, null, null, files);
                }
                else
                {
                    if (!bIsHTML) mailBody = "Dear " + SC.DisplayName(mEmailContact) + ",\n\n"
                                      + "Please review the attached file(s).";
                    string[] recipients = { mEmailContact.EmailAddress };
                    if (!bIsHTML) tMail.sendClient(mailBody, recipients, null, null, files);
                    else tMail.sendClientOutlook(mailBody, recipients, null, null, files);
                }
            }
            else if (DisplayRadioButton.Checked & bIsHTML)
                MessageBox.Show(this, "Cannot Display an HTML Document!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            Cursor.Current = tmpCursor;
		}

		/// <summary>
		/// The single column fills the list width less 22; for a list 300 wide the column is 278.
		/// </summary>
		private void SulWordApplication_Load(object sender, System.EventArgs e)
		{
			FileNameHeader.Width = ReportListView.Width - 22 ;
		}

		/// <summary>
		/// Keeps the column width in step with the list when it is resized.
		/// </summary>
		private void ReportListView_Resize(object sender, System.EventArgs e)
		{
			FileNameHeader.Width = ReportListView.Width - 22 ;
		}

		private void ReportListView_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Opens the HTML editor for a new document (ID -1), then reloads the list so the new
		/// document appears; this clears all checks.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			EditorForm frm = new EditorForm(-1) ;
			frm.ShowDialog(this) ;
			loadReports() ;
		}

		/// <summary>
		/// Edits the first checked report after the permission check. HTML documents open in the
		/// editor by their ID; Word files open in their associated program. The list is reloaded
		/// afterwards, which clears all checks.
		/// </summary>
		private void buttonEdit_Click(object sender, System.EventArgs e)
		{
			if (!SC.ActiveUserMayExecute(521, this)) return ;
			if (ReportListView.CheckedItems.Count <= 0) return ;
            ReportInfo report = (ReportInfo)ReportListView.CheckedItems[0].Tag;
			if (report.mIsHTML || report.mHTMLDocID > 0)
			{
				EditorForm frm = new EditorForm(report.mHTMLDocID) ;
				frm.ShowDialog(this) ;
			}
			else
			{
				System.Diagnostics.Process.Start(report.mFullPath);
			}
			loadReports() ;
		}

		/// <summary>
		/// Execute needs at least one checked item, Edit exactly one, and Delete exactly one that
		/// is an HTML document.
		/// </summary>
		private void ReportListView_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			ExecuteButton.Enabled = ReportListView.CheckedItems.Count > 0 ;
			if (ReportListView.CheckedItems.Count == 1)
			{
				buttonEdit.Enabled = true ;
				ReportInfo report = (ReportInfo) ReportListView.CheckedItems[0].Tag ;
				DeleteHtmlBtn.Enabled = report.mIsHTML ;
			}
			else
			{
				buttonEdit.Enabled = false ;
				DeleteHtmlBtn.Enabled = false ;
			}

		}

		/// <summary>
		/// Deletes the checked HTML documents from SdHTMLDocs after the permission check and a
		/// confirmation; checked Word files are ignored. Only positive IDs go into the list, so IDs
		/// 4 and 9 give IN (4,9).
		/// </summary>
		private void DeleteHtmlBtn_Click(object sender, System.EventArgs e)
		{
			if (!SC.ActiveUserMayExecute(522, this)) return ;
			if (ReportListView.Items.Count <= 0 || ReportListView.CheckedItems.Count <= 0) return ;
			DialogResult result = DialogResult.No ;
			result = MessageBox.Show("Are you sure you want to permanently delete all the selected HTML Documents ?",
				"Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) ;
			if (result == DialogResult.No) return ;
            List<int> input = new List<int>();
			foreach (ListViewItem li in ReportListView.CheckedItems)
			{
				ReportInfo report = (ReportInfo) li.Tag ;
				if (report.mIsHTML) input.Add(report.mHTMLDocID) ;
			}

			if (input.Count <= 0) return ;
			
			var lst = string.Join(",", input.Where(n => n > 0).Select(n => n.ToString()).ToArray()) ;

			string deleteSql = "DELETE FROM SdHTMLDocs WHERE HTMLDocID IN (" + lst + ")" ;
			// Success means at least one affected row was reported; the list is reloaded either
			// way.
			bool success = SD.DBServer.SetDataSet1(deleteSql) > 0;
			loadReports() ;
			MessageBox.Show("HTML Documents Removed " + (success ? "Successfully !" : "Unsuccessfully !"),
				"Semper", MessageBoxButtons.OK, success ? MessageBoxIcon.Asterisk : MessageBoxIcon.Error) ;
		}

        /// <summary>
        /// Sends an eGuest activation to the reservation's main contact. If the venue is not
        /// allowed eGuest, the button is disabled after a message. Otherwise the contact needs a
        /// cell number or an email address. The user then chooses the channel, or is offered email
        /// only when the SMS service is off.
        /// </summary>
        private void eGuestBtn_Click(object sender, EventArgs e)
        {
            if (!SC.ActiveVenueAllowEGuest)
            {
                MessageBox.Show(this, "You have not been activated for eGuest.",
                        "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                eGuestBtn.Enabled = false;
            }
            else
            {
                int lContactID = mRes.ContactID;
                if (lContactID <= 0) return ;
                SP.SdlContact lContact = SC.GetContact(lContactID);
                bool lhasCell = false;
                bool lhasEmail = false;
                lhasCell = (lContact.TelNumberCell.Length > 0);
                lhasEmail = (lContact.EmailAddress.Length > 0);
                if (!lhasCell && !lhasEmail)
                {
                    MessageBox.Show(this, "The Selected Contact does not have any Cell Number or Email Address !",
                        "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    if (SC.ActiveVenueAllowSMSWebservice)
                    {
                        // Button labels depend on what the contact has: both give SMS and Email,
                        // email alone gives only Email, and a cell number alone gives only SMS.
                        // The choice is read back as the button's text.
                        SemperMessageBox msgBox = new SemperMessageBox("Would you like to activate eGuest using " 
                                            + (lhasCell ? "SMS" : "") + (lhasEmail ? (lhasCell ? " or " : "") + " Email" : "") + "?",
                            "eGuest", lhasEmail && lhasCell ? "SMS" : "",
                                                                                         lhasEmail ? "Email" : lhasCell ? "SMS" : "",
                                                                         "Cancel");
						msgBox.ShowDialog() ;
						// Cancel or no choice stops here. SMS sends by SMS, and any other choice
						// sends by email.
						if (msgBox.Result == "Cancel" || msgBox.Result == string.Empty) return ;
						if (msgBox.Result == "SMS")	sendEGuest(false, lContactID) ;
						else sendEGuest(true, lContactID);						
                    }
                    else
                    {
                        MessageBox.Show("Your SMS service has not been activated." +
                                     "\nIn order to send SMS activations, please visit Venue Settings (system) found under Setup & Admin to activate.",
                                     "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        DialogResult res = MessageBox.Show(this, "Would you like to activate eGuest with Email?",
                            "eGuest", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (res == DialogResult.Yes) sendEGuest(true, lContactID);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the eGuest notification for this reservation and contact through
        /// SendGOANotification and reports the outcome; msg receives the reason shown on failure.
        /// Returns false, with no message, when the contact cannot be loaded.
        /// </summary>
        private bool sendEGuest(bool pDoEmail, int pContactID)
        {
            bool retVal = false;
            SP.SdlContact lContact = SC.GetContact(pContactID);
            if (lContact == null) return retVal ;
            SP.GuesobleNorAccountGuestsStruct guest = new SP.GuesobleNorAccountGuestsStruct() { ResID = mRes.ReservationID, ContactID = pContactID,
                                                                                               Email = lContact.EmailAddress, Cell = lContact.TelNumberCell};
                    bool lSendSMS = !pDoEmail;
                    string msg = string.Empty;
            retVal = SD.DBServer.SendGOANotification(ref msg, guest, lSendSMS, JalvaVel.SdlCache.ActiveUserID, true);
                    if (retVal)
                        MessageBox.Show(this, (lSendSMS ? "SMS" : "Email") +" has been generated for the guest and was sent automatically.",
                            "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                        MessageBox.Show(this, "The guest was un-successfully informed.\n" + msg + ".\n\nPlease try again..",
                            "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return retVal;
        }

        /// <summary>
        /// Closes the form; mWordApp is not touched here.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
		#endregion
	}
}
