using System;
using System.Web;
using System.Xml.XPath;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;
using JalvaVel;

namespace BelraBex
{
	public partial class BrameviaTransaction
	{
		#region enumerations
		/// <summary>
		/// Chooses how a row is stored: loading maps IsIncome true to Income and false to Expense,
		/// so a load never produces OpenBalance, and saveTranQuote writes IsIncome true only for
		/// Income while sending OpenBalance down a separate path that needs an account.
		/// </summary>
		public enum TransactionTypes
		{
			Income,
			Expense,
			OpenBalance
		};
		#endregion enumerations

		#region Properties
		/// <summary>
		/// -1 marks an object not yet saved; saveTranQuote replaces it with the next SdTransactions
		/// or SdQuoteTransactions sequence value on every insert, so saving the same object twice
		/// yields two rows.
		/// </summary>
		private int                 mTransactionID = -1;		    //PK
        private TransactionTypes    mTransactionType = TransactionTypes.Income;
		private int                 mReservationID = -1;	        //Not Required
        private int                 mPosTabID = -1;                 //Not Required
		/// <summary>
		/// When a save is made as a cash sale, saveTranQuote clears account, reservation and
		/// contact before inserting.
		/// </summary>
		private bool			    mIsCashSale = false;	        //Not Required
		private bool			    mIsDeposit = false;		        //Not Required
		private bool			    mIsTransferred = false;	        //Not Required
		private bool				mIsPOSPrinted = true;	        //Not Required
		private string			    mPOSComment = "";		        //Not Required
		private string				mInvRecp = "";			        //Not Required
		
		private int                 mVenueID = -1;                  //Required
        private int                 mProductID = -1;                //Not Required
        private int					mPackageID = -1;				//Not Required
		private int                 mPaymentTypeID = -1;            //Not Required
		/// <summary>
		/// Written as TransferedFrom_ReservationID; saveTranQuote sets it to the passed original
		/// reservation, or to the current reservation when none is passed, and the cancel,
		/// allocation and lookup queries use it to find rows moved off a folio.
		/// </summary>
		private int					mOriginalReservationID = -1;	//Not Required
		private int					mOriginalAccountID = -1;		//Not Required
        private int                 mUserID = -1;                   //Required
        private int                 mAccountID = -1;                //Not Required
		private int					mContactID = -1;				//Not Required
		private int                 mTomsaTransID = -1;             //Not Required
		private int					mCommTransID = -1;				//Not Required
       
		/// <summary>
		/// Kept only on payment rows: at insert, rows with no payment type get today's date as
		/// BankDate instead of this value.
		/// </summary>
		private DateTime     		mBankDate = DateTime.Now;				//Required
        private DateTime     		mDateCreated = DateTime.Now;			//Required
        private DateTime     		mDateEffective = DateTime.Now.Date;		//Required
        private DateTime     		mDateChanged = DateTime.Now;            //Required
		private DateTime     		mExportDate = DateTime.MinValue;        //Not Required
        /// <summary>
        /// Filled only by loading, as the DateCashedUp column converted to text, or empty when
        /// null; it is not written back on insert.
        /// </summary>
        private string       		mCashUpDate = "";						//Not Required
        private string       		mChangeReason = "";                     //Not Required
		private int					mChangeByUserID=-1;						//Not Required
		private string				mComments = "";							//Not Required
       
		/// <summary>
		/// Must be positive when saved: saveTranQuote raises zero or negative quantities to 1
		/// before dividing Amount by it for the unit price.
		/// </summary>
		private short				mQuantity = 1;							//Required
		private int					mConfResID = -1;						//Not Required
		private decimal      		mAmount = 0;	   						//Required
		/// <summary>
		/// Zero means not known; the UnitPrice getter and loading both derive it as Amount divided
		/// by Quantity in that case.
		/// </summary>
		private decimal      		mUnitPrice = 0;							//Not Required
 
		private int					mTax1ID = -1;							//Not Required
		private decimal      		mTax1 = 0;              				//Not Required
		private int					mTax2ID = -1;							//Not Required
		private decimal      		mTax2 = 0;		        				//Not Required
		private int					mTax3ID = -1;							//Not Required
		private decimal      		mTax3 = 0;              				//Not Required
		private int					mTax4ID = -1;							//Not Required
		private decimal      		mTax4 = 0;		        				//Not Required
		private int					mTax5ID = -1;							//Not Required
		private decimal      		mTax5 = 0;		        				//Not Required

		/// <summary>
		/// A zero percentage is treated as not yet known and derived from the matching tax amount
		/// by calcTaxPercentsage, both on load and in the getters.
		/// </summary>
		private double     			mTax1Perc = 0;							//Required
		private double     			mTax2Perc = 0;		        			//Not Required
		private double     			mTax3Perc = 0;              			//Not Required
		private double     			mTax4Perc = 0;		        			//Not Required
		private double     			mTax5Perc = 0;		        			//Not Required

		private int					mCreditNoteID = -1;						//Not Required
		private int 				mRefundID = -1;							//Not Required
		private int					mLevyID = -1;							//Not Required
		private int					mExpenseTypeID = -1;					//Not Required
		private bool				mCommissionPaid = false;				//Not Required
		private bool			    mIsOpenBalance = false;					//Not Required
        /// <summary>
        /// Only ever set to null in the code here, and compare checks it by reference.
        /// </summary>
        private int[]				mCashUpTranID = null;					//Not Required
	
		private decimal      		mRefundAmount = decimal.Zero;			//Not Required
		private DateTime     		mRefundDate = DateTime.MinValue;		//Not Required
		private string       		mRefundComments = string.Empty;			//Not Required
		private int					mRefundUserID = -1;						//Not Required

		//receipt values
		private int					mReceiptID = -1;						//Not Required - Receipt Screen

		//invoice values
		private int					mInvoiceID = -1;						//Not Required - Invoice Screen

		//cancellation variables
		private int					mCancelTransactionID = -1;				//Not Required

		//CRS Payment No
		private int					mCRSPaymentNo = -1;						//Not Required

		#endregion Properties
		
		#region Public Properties
		public int CRSPaymentNo
		{
			get{ return mCRSPaymentNo; }
			set{ mCRSPaymentNo = value; }
		}

		public int TransactionID
		{
			get{ return mTransactionID; }
            set{ mTransactionID = value; }
		}

		/// <summary>
		/// Read-only: set by loading, from the first SdReceipts row for the transaction, or by
		/// saveTranQuote when it creates a receipt for a new payment.
		/// </summary>
		public int ReceiptID
		{
			get{ return mReceiptID; }
		}

		/// <summary>
		/// Read-only: loading takes it from the first non-cancelled SxInvoiceTransaction link for
		/// this transaction, which is separate from the SdTransactions.InvoiceID column written by
		/// updateCommInvoiceID.
		/// </summary>
		public int InvoiceID
		{
			get{ return mInvoiceID; }
		}

		public string InvRecp
		{
			get{ return mInvRecp; }
			set{ mInvRecp = value; }
		}

		public int ChangeByUserID
		{
			get{ return mChangeByUserID; }
			set{ mChangeByUserID = value; }
		}

        public bool IsDeposit
        {
			get{ return mIsDeposit;}
			set{ mIsDeposit = value; }
        }

		/// <summary>
		/// True only for Income; an OpenBalance object reports false for both IsIncome and
		/// IsExpense.
		/// </summary>
		public bool IsIncome
		{
			get{ return (mTransactionType == TransactionTypes.Income ? true : false);}
		}

		public bool IsExpense
		{
			get{ return (mTransactionType == TransactionTypes.Expense ? true : false);}
		}

        public TransactionTypes TransactionType
        {
			get{ return mTransactionType;}
			set{ mTransactionType = value; }
        }

		public bool IsCashSale
		{
			get{ return mIsCashSale;}
			set{ mIsCashSale = value; }
		}

        public int ReservationID
        {
			get{ return mReservationID; }
			set{ mReservationID = value; }
        }

        public int PosTabID
        {
			get{ return mPosTabID; }
			set{ mPosTabID = value; }
        }

        public int OriginalReservationID
        {
			get{ return mOriginalReservationID; }
			set{ mOriginalReservationID = value; }
        }

        public int OriginalAccountID
        {
			get{ return mOriginalAccountID; }
			set{ mOriginalAccountID = value; }
        }

        public int VenueID
        {
			get{ return mVenueID; }
			set{ mVenueID = value; }
        }

        /// <summary>
        /// Read-only here; loading fills it from Tomsa_TransactionID, initialise resets it to -1,
        /// and saveTranQuote writes it back unchanged.
        /// </summary>
        public int TomsaTransID
        {
			get{ return mTomsaTransID; }
        }

		public int CommTransID
		{
			get{ return mCommTransID; }
			set{ mCommTransID = value; }
		}

        public int ProductID
        {
			get{ return mProductID; }
			set{ mProductID = value; }
        }

		public int PackageID
		{
			get{ return mPackageID; }
			set{ mPackageID = value; }
		}

        public int PaymentTypeID
        {
			get{ return mPaymentTypeID; }
            set{ mPaymentTypeID = value; }
        }

        public int UserID
        {
			get{ return mUserID; }
            set{ mUserID = value; }
        }

        public int AccountID
        {
			get{ return mAccountID; }
            set{ mAccountID = value; }
        }

		public int ContactID
		{
			get{ return mContactID; }
			set{ mContactID = value; }
		}
	
		public int ConfResID
		{
			get{ return mConfResID; }
			set{ mConfResID = value; }
		}

		public short Quantity
		{
			get{ return mQuantity; }
			set{ mQuantity = value; }
		}

        public DateTime BankDate
        {
			get{ return mBankDate; }
			set{ mBankDate = value; }
        }

        public DateTime DateCreated
        {
			get{ return mDateCreated; }
			set{ mDateCreated = value; }
        }

        public DateTime DateEffective
        {
			get{ return mDateEffective; }
			set{ mDateEffective = value; }
        }

        public DateTime DateChanged
        {
			get{ return mDateChanged; }
			set{ mDateChanged = value; }
        }

        public DateTime ExportDate
        {
			get{ return mExportDate; }
			set{ mExportDate = value; }
        }

        public string ChangeReason
        {
			get{ return mChangeReason; }
			set{ mChangeReason = value; }
        }

		public string Comments
		{
			get{ return mComments; }
			set{ mComments = value; }
		}

        public decimal Amount
        {
			get{return mAmount;}
			set{mAmount = value;}
        }

        public decimal UnitPrice
        {
			get
			{ 
				// Lazily derives and caches the unit price when none is stored: an Amount of 150
				// with Quantity 3 gives 50. A stored nonzero value is returned as is, even if
				// Amount has changed since.
				if (mUnitPrice==decimal.Zero) mUnitPrice = mAmount/mQuantity; 
				return mUnitPrice;
			}
			set{mUnitPrice = value;}
        }

        public double Tax1Perc
        {
			get
			{ 
				// Derives the percentage from the Tax1 amount when none is set and keeps it;
				// calcTaxPercentsage returns 0 for a zero tax or amount, so in that case the
				// derivation repeats on every read. Tax2Perc to Tax5Perc follow the same rule with
				// their own tax amounts.
				if (mTax1Perc==0) mTax1Perc = calcTaxPercentsage(mTax1,mAmount);
				return mTax1Perc;
			}
			set{mTax1Perc = value;}
        }

        public double Tax2Perc
        {
			get
			{ 
				if (mTax2Perc==0) mTax2Perc = calcTaxPercentsage(mTax2,mAmount);
				return mTax2Perc;
			}
			set{mTax2Perc = value;}
        }

        public double Tax3Perc
        {
			get
			{ 
				if (mTax3Perc==0) mTax3Perc = calcTaxPercentsage(mTax3,mAmount);
				return mTax3Perc;
			}
			set{mTax3Perc = value;}
        }

        public double Tax4Perc
        {
			get
			{ 
				if (mTax4Perc==0) mTax4Perc = calcTaxPercentsage(mTax4,mAmount);
				return mTax4Perc;
			}
			set{mTax4Perc = value;}
        }

        public double Tax5Perc
        {
			get
			{ 
				if (mTax5Perc==0) mTax5Perc = calcTaxPercentsage(mTax5,mAmount);
				return mTax5Perc;
			}
			set{mTax5Perc = value;}
        }

        public decimal Tax1
        {
			get{return mTax1;}
			set{mTax1 = value;}
        }

        public decimal Tax2
        {
			get{return mTax2;}
			set{mTax2 = value;}
        }

        public decimal Tax3
        {
			get{return mTax3;}
			set{mTax3 = value;}
        }

        public decimal Tax4
        {
			get{return mTax4;}
			set{mTax4 = value;}
        }

        public decimal Tax5
        {
			get{return mTax5;}
			set{mTax5 = value;}
        }

		public int Tax1ID
		{
			get{ return mTax1ID; }
			set{ mTax1ID = value; }
		}

		public int Tax2ID
		{
			get{ return mTax2ID; }
			set{ mTax2ID = value; }
		}

		public int Tax3ID
		{
			get{ return mTax3ID; }
			set{ mTax3ID = value; }
		}

		public int Tax4ID
		{
			get{ return mTax4ID; }
			set{ mTax4ID = value; }
		}

		public int Tax5ID
		{
			get{ return mTax5ID; }
			set{ mTax5ID = value; }
		}

        /// <summary>
        /// Read-only; set by loading and by saveTranQuote from its transfer argument, which the
        /// save wrappers here pass as false.
        /// </summary>
        public bool IsTransferred
        {
			get{ return mIsTransferred; }
        }

		public bool IsPOSPrinted
		{
			get{ return mIsPOSPrinted; }
			set { mIsPOSPrinted = value; }
		}
	
		public string POSComment
		{
			get{ return mPOSComment; }
			set { mPOSComment = value; }
		}

		public int CreditNoteID
		{
			get{ return mCreditNoteID; }
			set{ mCreditNoteID = value; }
		}

		public int[] CashUpTranID
		{
			get{ return mCashUpTranID; }
		}

		public int RefundID
		{
			get{ return mRefundID; }
		}

        public int LevyID
        {
			get{ return mLevyID; }
			set{ mLevyID = value; }
        }

		public int ExpenseTypeID
		{
			get{ return mExpenseTypeID; }
			set{ mExpenseTypeID = value; }
		}

		public bool CommissionPaid
		{
			get{return mCommissionPaid;}
			set{mCommissionPaid = value;}
		}

        /// <summary>
        /// Read-only; it becomes true only when an OpenBalance transaction is saved with a positive
        /// account, or when a loaded row has it set.
        /// </summary>
        public bool IsOpenBalance
        {
			get{ return mIsOpenBalance; }
        }

		public decimal RefundAmount
		{
			get{ return mRefundAmount;}
			set{ mRefundAmount = value; }
		}

		public DateTime RefundDate
		{
			get{ return mRefundDate;}
			set{ mRefundDate = value; }
		}

		public string RefundComments
		{
			get{ return mRefundComments;}
			set{ mRefundComments = value; }
		}

		public int RefundUserID
		{
			get{return mRefundUserID;}
			set{mRefundUserID = value;}
		}

		public int CancelTransactionID
		{
			get{return mCancelTransactionID;}
			set{mCancelTransactionID = value;}
		}

		/// <summary>
		/// Both rows of a reversal have Cancel_TransactionID set: the reversal points to the
		/// original and the original is updated to point to the reversal, so both report
		/// IsCancelled and drop out of every Cancel_TransactionID IS NULL query.
		/// </summary>
		public bool IsCancelled
		{
			get{return (mCancelTransactionID>0);}
		}
		#endregion Public Properties

		#region constructors and Destructors
		/// <summary>
		/// Global switch read by updateBalances: while false, saves and cancellations skip
		/// recalculating and writing reservation balances, and the out balances come back as zero.
		/// </summary>
		public static bool MayCalculateBalance = true;
		/// <summary>
		/// Selects which filter fragment checkTransactionQuery builds.
		/// </summary>
		public enum TransactionStatus {Active, InActive, Reversed, OnCreditNote, Transferred}

		/// <summary>
		/// Every new instance starts from initialise, so it picks up the active venue and, when a
		/// user list exists, the active user.
		/// </summary>
		public BrameviaTransaction(TransactionTypes isIncomeExpense)
		{
			initialise(isIncomeExpense);
		}

        /// <summary>
        /// Resets every field for reuse. It reads the active venue and user, so both must be set
        /// before any BrameviaTransaction is built.
        /// </summary>
        public void initialise(TransactionTypes isIncomeExpense)
        {
            // Fields not assigned here, such as Amount, UnitPrice, ExpenseTypeID, the five tax
            // percentages, InvoiceID, InvRecp and ChangeReason, keep whatever they held before, so
            // callers that reuse an instance, as createRefund does, assign Amount and
            // ExpenseTypeID again afterwards.
            mTransactionType = isIncomeExpense;
            mTransactionID = -1;
            mReservationID = -1;
            mPosTabID = -1;
            mAccountID = -1;
			mContactID = -1;
            mPackageID = -1;
            mPaymentTypeID = -1;
            mProductID = -1;
			mTomsaTransID = -1;
			mCommTransID = -1;
			mCreditNoteID = -1;
			mRefundID = -1;

			mTax1ID=-1;
			mChangeByUserID = -1;
			mTax1 = 0;
			mTax2ID = -1;
			mTax2 = 0;
			mTax3ID = -1;
			mTax3 = 0;
			mTax4ID = -1;
			mTax4 = 0;
			mTax5ID = -1;
			mTax5 = 0;
			mQuantity=1;
			mConfResID = -1;
            mVenueID = SdlVenues.ActiveVenueID;
            // The newer layer runs with no desktop login (no user list); its callers pass the user.
            mUserID = SdlUsers.Users == null ? -1 : SdlUsers.ActiveUser.UserID;
            mOriginalReservationID = -1;
            mOriginalAccountID = -1;
            mIsDeposit = false;
			mIsCashSale = false;
			mIsTransferred = false;
			mIsPOSPrinted = true;
			mPOSComment = "";

            mBankDate = DateTime.Now;
            mDateCreated = DateTime.Now;
            mDateEffective = DateTime.Now.Date;
			mDateChanged = DateTime.Now;
            mExportDate = DateTime.MinValue;
            mCashUpDate = "";
            mComments = "";
            mCashUpTranID = null;

            mLevyID = -1;
			mCommissionPaid=false;
            mIsOpenBalance = false;

			mRefundAmount = decimal.Zero;
			mRefundDate = DateTime.MinValue;
			mRefundComments = string.Empty;
			mRefundUserID = -1;
			mCancelTransactionID = -1;

			mReceiptID = -1;

			mCRSPaymentNo = -1;
        }
		#endregion constructors and Destructors

		#region Public Methods

		/// <summary>
		/// Loads without an ORDER BY, so rows come in whatever order the database returns.
		/// </summary>
		public BrameviaTransaction[] loadTransactions(string whereClause)
		{
			return loadTransactions(whereClause, "");
		}

        /// <summary>
        /// Returns null when the database is inactive, the clause is empty or it matches no rows.
        /// The clause is counted with SdlDB.countRows first and the array sized to that count; each
        /// row read is written into this instance's fields and a MemberwiseClone of it stored, so
        /// afterwards this instance holds the last row, which load relies on. The clause must begin
        /// with WHERE or a JOIN and is concatenated into the SQL as given.
        /// </summary>
        public BrameviaTransaction[] loadTransactions(string whereClause,string orderBy)
        {
			int loop;

			//Description: Loads transactions from the database

			OleDbConnection con = SdlDB.newConnection();

			if (!SdlDB.Active)
			{
				return null;
			}

			if (whereClause.Length == 0)
			{
				return null;
			}

			int numRows = SdlDB.countRows("SdTransactions",whereClause);

			if (numRows <= 0) return null;
			// Pre-filled with fresh Income objects, so if fewer rows are read than were counted
			// the remaining slots hold new, unsaved transactions rather than null.
			BrameviaTransaction[] transactionArray = new BrameviaTransaction[numRows];

			//Create trasaction array
			for (loop = 0; loop < numRows; loop++) transactionArray[loop] = new BrameviaTransaction(TransactionTypes.Income);

			// The column order of this SELECT fixes the reader indexes used below, 0 to 62; adding
			// or moving a column means renumbering every later GetXxx call. ReceiptID and
			// InvoiceID come from TOP 1 subqueries, so a transaction linked to several receipts or
			// invoices reports only one of each.
			try
			{
				//TransactionType is based on IsIncome
				string sqlStr = "SELECT SdTransactions.TransactionID,SdTransactions.ReservationID,SdTransactions.IsIncome,SdTransactions.VenueID,SdTransactions.ProductID,SdTransactions.UserID,SdTransactions.AccountID,SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.DateChanged,SdTransactions.DateCashedUp,SdTransactions.ChangeReason,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.InvRecp,SdTransactions.IsDeposit,SdTransactions.IsCashSale,SdTransactions.PaymentTypeID,SdTransactions.Tax1_TaxID,SdTransactions.Tax1,SdTransactions.Tax2_TaxID,SdTransactions.Tax2,SdTransactions.Tax3_TaxID,SdTransactions.Tax3,SdTransactions.Tax4_TaxID,SdTransactions.Tax4,SdTransactions.Tax5_TaxID,SdTransactions.Tax5,SdTransactions.IsTransferred,SdTransactions.Tomsa_TransactionID,SdTransactions.Comm_TransactionID,SdTransactions.Package_RateNameID,SdTransactions.CreditNoteID,SdTransactions.Refund_TransactionID,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.CommissionPaid,SdTransactions.ExportDate,SdTransactions.IsOpenBalance,SdTransactions.Change_UserID,SdTransactions.Quantity,SdTransactions.TransferedFrom_ReservationID,SdTransactions.PosTabID,SdTransactions.Conf_ReservationID,SdTransactions.Refund_Amount,SdTransactions.Refund_Date,SdTransactions.Refund_Comment,SdTransactions.Refund_UserID,SdTransactions.IsPOSPrinted,SdTransactions.POSComment,SdTransactions.Cancel_TransactionID,(SELECT TOP 1 SdReceipts.ReceiptID FROM SdReceipts WHERE SdReceipts.TransactionID=SdTransactions.TransactionID) AS ReceiptID,(SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID,SdTransactions.Original_AccountID,SdTransactions.UnitPrice,SdTransactions.Tax1Perc,SdTransactions.Tax2Perc,SdTransactions.Tax3Perc,SdTransactions.Tax4Perc,SdTransactions.Tax5Perc,SdTransactions.BankDate,SdTransactions.ContactID,SdTransactions.CRSPaymentNo FROM SdTransactions " + whereClause + " " + orderBy;

				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader reader = cmd.ExecuteReader();

				// Each pass overwrites this instance's fields from the current row before cloning
				// it.
				for (loop = 0; reader.Read(); loop++)
				{
					//Set Details

					mTransactionID = reader.GetInt32(0);
                    mReservationID = SdlDB.SQLGetId(reader,1);
					// IsIncome is the only type column, so OpenBalance rows load as Income or
					// Expense, with IsOpenBalance carrying the distinction.
					if (reader.GetBoolean(2)) mTransactionType = TransactionTypes.Income;
					else mTransactionType = TransactionTypes.Expense;

                    //Required fields
                    mVenueID = SdlDB.SQLGetId(reader,3);
                    mProductID = SdlDB.SQLGetId(reader,4);
                    mUserID = SdlDB.SQLGetId(reader,5);
                    mAccountID = SdlDB.SQLGetId(reader,6); 
                    mDateCreated = reader.GetDateTime(7);
                    mDateEffective = reader.GetDateTime(8);
                    mDateChanged = reader.GetDateTime(9);

                    //Possibly null values
                    mCashUpDate = reader.IsDBNull(10) ? "" : reader.GetDateTime(10).ToString();
                    mChangeReason = reader.IsDBNull(11) ? "" : reader.GetString(11).Trim();
                    mComments = reader.IsDBNull(12) ? "" : reader.GetString(12).Trim();

                    mAmount = reader.GetDecimal(13);
					mInvRecp = reader.IsDBNull(14) ? "" : reader.GetString(14).Trim();
                    mIsDeposit = reader.GetBoolean(15);
					mIsCashSale = reader.GetBoolean(16);

					mPaymentTypeID = SdlDB.SQLGetId(reader,17);
					mTax1ID = SdlDB.SQLGetId(reader,18);
					mTax1 = reader.IsDBNull(19) ? 0 : reader.GetDecimal(19);
					mTax2ID = SdlDB.SQLGetId(reader,20);
					mTax2 = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21);
					mTax3ID = SdlDB.SQLGetId(reader,22);
					mTax3 = reader.IsDBNull(23) ? 0 : reader.GetDecimal(23);
					mTax4ID = SdlDB.SQLGetId(reader,24);
					mTax4 = reader.IsDBNull(25) ? 0 : reader.GetDecimal(25);
					mTax5ID = SdlDB.SQLGetId(reader,26);
					mTax5 = reader.IsDBNull(27) ? 0 : reader.GetDecimal(27);
				
					mIsTransferred = reader.GetBoolean(28);
					mTomsaTransID = SdlDB.SQLGetId(reader,29);
					mCommTransID = SdlDB.SQLGetId(reader,30);
					mPackageID = SdlDB.SQLGetId(reader,31);
					mCreditNoteID = SdlDB.SQLGetId(reader,32);
					mRefundID = SdlDB.SQLGetId(reader,33);

					mLevyID = SdlDB.SQLGetId(reader,34);
					mExpenseTypeID = SdlDB.SQLGetId(reader,35);
					mCommissionPaid = (!reader.IsDBNull(36) && reader.GetBoolean(36));
					
					//Disable editing of a credit note
					if (mCreditNoteID>0)
					{
						// Replaces whatever comment was stored, so a loaded credit-note row always
						// shows this fixed text and the product-description fallback below never
						// applies to it.
						mComments = "Credit Note : " + mCreditNoteID.ToString();
					}

                    mExportDate = reader.IsDBNull(37) ? DateTime.MinValue : reader.GetDateTime(37);
                    mIsOpenBalance = reader.GetBoolean(38);
	
					mChangeByUserID = SdlDB.SQLGetId(reader,39);
					// Quantity is read as a 16-bit integer to match the short field.
					mQuantity = reader.GetInt16(40);
						
					mOriginalReservationID = SdlDB.SQLGetId(reader,41);
					mPosTabID = SdlDB.SQLGetId(reader,42);
					mConfResID = SdlDB.SQLGetId(reader,43);

					mRefundAmount = SdlDB.SQLGetDecimal(reader,44);
					mRefundDate = reader.IsDBNull(45) ? DateTime.MinValue : reader.GetDateTime(45);
					mRefundComments  = SdlDB.SQLGetString(reader,46);
					mRefundUserID = SdlDB.SQLGetId(reader,47);

					mIsPOSPrinted = reader.GetBoolean(48);
					mPOSComment = SdlDB.SQLGetString(reader,49);

					mCancelTransactionID = SdlDB.SQLGetId(reader,50);

					//Receipt and Invoice
					mReceiptID = SdlDB.SQLGetId(reader,51);
					mInvoiceID = SdlDB.SQLGetId(reader,52);

					//Old Account
					mOriginalAccountID = SdlDB.SQLGetId(reader,53);

					mUnitPrice = SdlDB.SQLGetDecimal(reader,54);

					mTax1Perc = Convert.ToDouble((reader.IsDBNull(55))?0:reader.GetDouble(55));
					mTax2Perc = Convert.ToDouble((reader.IsDBNull(56))?0:reader.GetDouble(56));
					mTax3Perc = Convert.ToDouble((reader.IsDBNull(57))?0:reader.GetDouble(57));
					mTax4Perc = Convert.ToDouble((reader.IsDBNull(58))?0:reader.GetDouble(58));
					mTax5Perc = Convert.ToDouble((reader.IsDBNull(59))?0:reader.GetDouble(59));

					mBankDate = reader.GetDateTime(60);

					mContactID = SdlDB.SQLGetId(reader,61);

					//CRS Payment No
					mCRSPaymentNo = SdlDB.SQLGetId(reader,62);

					// Backfills unit price and tax percentages for rows stored with zeros, by the
					// same rules as the property getters; a row with Amount 115 and Tax1 15 gets
					// Tax1Perc 15.0.
					if (mUnitPrice==decimal.Zero) mUnitPrice = mAmount/mQuantity;
					if (mTax1Perc==0) mTax1Perc = calcTaxPercentsage(mTax1,mAmount);
					if (mTax2Perc==0) mTax2Perc = calcTaxPercentsage(mTax2,mAmount);
					if (mTax3Perc==0) mTax3Perc = calcTaxPercentsage(mTax3,mAmount);
					if (mTax4Perc==0) mTax4Perc = calcTaxPercentsage(mTax4,mAmount);
					if (mTax5Perc==0) mTax5Perc = calcTaxPercentsage(mTax5,mAmount);
						
					//Comments

					if (mComments == null || mComments.Trim().Length == 0)
					{
						// With no stored comment, the first cached product whose ID matches
						// supplies its Description; unlike saveTranQuote, the product Name is not
						// used when the description is blank.
						foreach (BrameviaProduct prod in BrameviaProducts.mProducts)
						{
							if (prod.ProductID == mProductID)
							{
								mComments = prod.Description;
								break;
							}
						}
					}

					// MemberwiseClone is shallow, so each clone shares the CashUpTranID array
					// reference with this instance; the count guard stops reading if more rows
					// arrive than were counted.
					if (loop<transactionArray.Length) transactionArray[loop] = (BrameviaTransaction)this.MemberwiseClone();
					else  break;
				}
			
				reader.Close();
				con.Close();

			}
			catch (Exception exp)
			{
				con.Close();
				// Closes the connection and rethrows with the original exception as
				// InnerException, so callers see the generic message on top.
				throw new Exception("Could not load the transactions",exp);
			}
				
			return transactionArray;
        }

		/// <summary>
		/// Turns a tax amount that is included in amount into a percentage of the net amount,
		/// rounded to one decimal: amount 115 with tax 15 gives 15/100*100 = 15.0, and amount 110
		/// with tax 10 gives 10.0. Returns 0 when either value is zero or when the tax equals the
		/// whole amount, which would leave nothing to divide by.
		/// </summary>
		private static double calcTaxPercentsage(decimal tax, decimal amount)
		{
			if (amount==decimal.Zero) return 0;
			if (tax==decimal.Zero) return 0;
			if ((amount-tax)==decimal.Zero) return 0;
			return (double)System.Math.Round((100*(tax/(amount-tax))),1);
		}

		/// <summary>
		/// Fills this instance with the row for pTranID through loadTransactions and reports
		/// whether it was found; on false the instance keeps its previous field values, because
		/// loadTransactions returns before touching them. A failing query throws rather than
		/// returning false.
		/// </summary>
		public bool load(int pTranID)
        {
			//Description: loads a transaction
			BrameviaTransaction[] tranArr = loadTransactions("WHERE SdTransactions.TransactionID="+pTranID);
			if (tranArr==null) return false;
			else return true;
        }

		/// <summary>
		/// For accommodation products, takes the stay's arrival and departure from
		/// BrameviaReservation for the effective date so the long-stay rule can apply; other
		/// products use now for both dates, which is a zero-day stay.
		/// </summary>
		public static decimal calcTax(decimal pAmount,BrameviaTaxes.TaxInfo pTax, int pProductID,DateTime pDateEffective)
		{
			DateTime arrDate = DateTime.Now;
			DateTime depDate = DateTime.Now;

			if (pProductID>0)
			{
				if (BrameviaProducts.isAccommodation(pProductID))
				{
					arrDate = BrameviaReservation.getArrivalDate(pProductID,pDateEffective);
					depDate = BrameviaReservation.getDepartureDate(pProductID,pDateEffective);
				}
			}
			return calcTax(pAmount,pTax,pProductID,arrDate,depDate,pDateEffective);
		}

		/// <summary>
		/// Without a product the long-stay rule is never applied, so only the base percentage is
		/// used.
		/// </summary>
		public static decimal calcTax(decimal pAmount,BrameviaTaxes.TaxInfo pTax,DateTime pDateEffective)
		{
			return calcTax(pAmount,pTax,-1,DateTime.Now,DateTime.Now,pDateEffective);
		}

		/// <summary>
		/// Backs the tax out of a tax-inclusive amount: tax = amount * p / (100 + p), so 115 at 15
		/// percent gives 15. When the tax's rule is active, the product is accommodation and the
		/// stay is longer than mRuleDays whole days, mRulePercentage replaces p; 1050 at a rule
		/// percentage of 5 gives 50. A zero amount returns 0 without reading the rule.
		/// </summary>
		public static decimal calcTax(decimal pAmount,BrameviaTaxes.TaxInfo pTax, int pProductID,DateTime pDateArrival, DateTime pDateDeparture ,DateTime pDateEffective)
		{
			decimal tax = 0;
			decimal percent = (decimal)pTax.mPercentage;

			if (pAmount != 0)
			{
				if (pTax.mRuleActive)
				{
					if (pProductID>0)
					{
						if (BrameviaProducts.isAccommodation(pProductID))
						{
							TimeSpan ts = (pDateDeparture - pDateArrival);
							// TimeSpan.Days counts whole days, so a stay of exactly mRuleDays days
							// keeps the base percentage.
							if (ts.Days>pTax.mRuleDays)
							{
								percent = (decimal)pTax.mRulePercentage;
							}
						}
					}
				}
				tax = pAmount*percent/(100+percent);
			}
			
			return tax;
		}

		/// <summary>
		/// Reads IsDeposit straight from the table rather than from this instance; non-positive
		/// IDs, missing rows and null values all give false.
		/// </summary>
		public bool isDepositTransaction(int tranID)
		{
			bool result = false;
			if (tranID<=0) return result;

			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT IsDeposit FROM SdTransactions WHERE TransactionID=" + tranID;
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				con.Open();
				object val = cmd.ExecuteScalar();
				if (val!=null && val!=DBNull.Value) result = (bool)val;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not get transaction type",exp);
			}
			return result;
		}

		/// <summary>
		/// Returns true for any reservation, product and date and leaves effectiveDate as passed;
		/// saveTranQuote calls it before inserting each non-quote, non-reversal row.
		/// </summary>
		public static bool checkEffectiveDate(int reservationID, int productID, ref DateTime effectiveDate)
		{
			return true;
		}

        /// <summary>
        /// Changes the account on this object and then goes through editTransaction, so the stored
        /// row is reversed and a new row with the new account is inserted under a new
        /// TransactionID.
        /// </summary>
        public void updateAccountID(int pAccountID)
        {
            mAccountID = pAccountID;
            editTransaction("Account changed to " +SdlAccount.getName(pAccountID));
        }

		/// <summary>
		/// This method is used to link transactions to a group transaction.
		/// Used by the Group Maintenance.
		/// </summary>
		/// <param name="pResID">new Reservation ID</param>
		public void updateReservationID(int pResID)
        {
			// Takes the contact of the target reservation so the moved transaction bills that
			// reservation's contact.
			updateReservationID(pResID,BrameviaReservation.getContactID(pResID));
        }

		/// <summary>
		/// This method is used to link transactions to a group transaction and change the contact id.
		/// Used by the Group Maintenance.
		/// </summary>
		/// <param name="pResID">new Reservation ID</param>
		public void updateReservationID(int pResID,int pContactID)
		{
			mReservationID = pResID;
			mContactID = pContactID;
			// editTransaction reverses the stored row and inserts this object as a new one; if
			// nothing differs from the stored copy, no rows are written.
			editTransaction("Folio changed to " + pResID);
		}

        /// <summary>
        /// Finds the reservation's active rows with ProductID 1, including rows transferred from
        /// it, and for each sets the given product and its description through editTransaction. One
        /// instance is reused: each load overwrites its fields before the edit. Returns false only
        /// for a non-positive reservation.
        /// </summary>
        public static bool allocateAccommodation( int reservationID, int productID )
        {
			//Description: Allocate a charge based on some rules

            if ( reservationID <= 0 ) return false;

            OleDbConnection con = SdlDB.newConnection();
            OleDbDataReader reader;
            OleDbCommand cmd;
            string selectStr;
            BrameviaTransaction t = new BrameviaTransaction(TransactionTypes.Income);

            try
            {
                // Matches rows on the folio with no TransferedFrom_ReservationID, and any row
                // whose TransferedFrom_ReservationID is the folio, which by saveTranQuote's
                // default also covers rows saved directly to it.
                selectStr = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ((ReservationID=" +reservationID + " AND TransferedFrom_ReservationID IS NULL) OR TransferedFrom_ReservationID=" + reservationID + ") AND ProductID="+ 1;
                con.Open();
                cmd = new OleDbCommand( selectStr, con );
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    if (t.load(SdlDB.SQLGetId(reader,0)))
                    {
						t.Comments = BrameviaProducts.getProductDescription(productID);
						t.ProductID = productID;
						t.editTransaction("Added to calendar");
                    }
                }
                reader.Close();
                con.Close();
            }
            catch (Exception exp)
            {
                con.Close();
                throw new Exception("Could not allocate transactions",exp);
            }

            return true;
        }

        /// <summary>
        /// Counterpart of allocateAccommodation: each active row on or transferred from the
        /// reservation whose product type has ProductTypeType 0 is edited back to ProductID 1 with
        /// the comment Unallocated.
        /// </summary>
        public static bool unAllocateAccommodation( int reservationID )
        {
			//Description: undo an allocation based on some rules
            if ( reservationID <= 0 ) return false;

            OleDbConnection con = SdlDB.newConnection();
            OleDbDataReader reader;
            OleDbCommand cmd;
            string selectStr;
            BrameviaTransaction t = new BrameviaTransaction(TransactionTypes.Income);

            try
            {
                selectStr = "SELECT SdTransactions.TransactionID FROM SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.Cancel_TransactionID IS NULL AND ((ReservationID=" +reservationID + " AND TransferedFrom_ReservationID IS NULL) OR TransferedFrom_ReservationID=" + reservationID + ") AND SdlProductTypes.ProductTypeType="+ 0;
                con.Open();
                cmd = new OleDbCommand( selectStr, con );
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    if (t.load(SdlDB.SQLGetId(reader,0)))
                    {
						t.Comments = "Unallocated";
						t.ProductID = 1;
						t.editTransaction("Removed from calendar");
                    }
                }
                reader.Close();
                con.Close();
            }
            catch (Exception exp)
            {
                con.Close();
                throw new Exception("Could not un-allocate transactions",exp);
            }

            return true;
        }

		/// <summary>
		/// Updates all transactions on a tab to be POR printed. Used by the file open
		/// dialog, so that the tabs do not list on the till.
		/// </summary>
		public static void updatePOSPrinted(int posTabID)
		{
			// Updates in place every row on the tab, cancelled ones included, with no reversal
			// trail and no balance recalculation.
			string updateComm = "UPDATE SdTransactions SET IsPOSPrinted="+SdlDB.SQLBoolean(true) + " WHERE PosTabID=" + posTabID;
			OleDbConnection con = SdlDB.newConnection();
			con.Open();
			OleDbCommand cmdComm = new OleDbCommand(updateComm,con);
			cmdComm.ExecuteNonQuery();
			con.Close();
		}

		/// <summary>
		/// Sets CreditNotePaid directly on one row; like the other direct UPDATEs here it bypasses
		/// editTransaction, so no reversal rows are created and balances are not recalculated.
		/// </summary>
		public static void updateCreditNotePaid(int pTranID)
		{
			string updateComm = "UPDATE SdTransactions SET CreditNotePaid="+SdlDB.SQLBoolean(true) + " WHERE TransactionID=" + pTranID;
			OleDbConnection con = SdlDB.newConnection();
			con.Open();
			OleDbCommand cmdComm = new OleDbCommand(updateComm,con);
			cmdComm.ExecuteNonQuery();
			con.Close();
		}

		/// <summary>
		/// Uses this instance's TransactionID, so it must hold a loaded or saved row;
		/// cancelTransaction calls it on a commission's source transaction to clear the paid flag.
		/// </summary>
		public void updateCommPaid(bool isPaid)
		{
			string updateComm = "UPDATE SdTransactions SET CommissionPaid="+SdlDB.SQLBoolean(isPaid) + " WHERE TransactionID=" + mTransactionID;
			OleDbConnection con = SdlDB.newConnection();
			con.Open();
			OleDbCommand cmdComm = new OleDbCommand(updateComm,con);
			cmdComm.ExecuteNonQuery();
			con.Close();
		}

		/// <summary>
		/// Writes the SdTransactions.InvoiceID column, which cancelInvoiceTransactions later
		/// selects on; it does not touch the SxInvoiceTransaction links that isOnInvoice and
		/// loading read.
		/// </summary>
		public void updateCommInvoiceID(int invID)
		{
			string updateComm = "UPDATE SdTransactions SET InvoiceID=" + invID + " WHERE TransactionID=" + mTransactionID;
			OleDbConnection con = SdlDB.newConnection();
			con.Open();
			OleDbCommand cmdComm = new OleDbCommand(updateComm,con);
			cmdComm.ExecuteNonQuery();
			con.Close();
		}

		/// <summary>
		/// Returns the ID of the first expense row whose Comm_TransactionID points at pTranID, or 0
		/// when there is none or the database is inactive; cancelled commission rows are included
		/// in the search.
		/// </summary>
		private int checkForCommission(int pTranID)
		{
			int result = 0;
			if (!SdlDB.Active) return result;

			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT TransactionID FROM SdTransactions WHERE Comm_TransactionID=" + pTranID.ToString() + " AND IsIncome=" + SdlDB.SQLBoolean(false);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				OleDbDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					result = SdlDB.SQLGetId(reader,0);
				}
				reader.Close();
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not check value",exp);
			}
			return result;
		}

		/// <summary>
		/// Returns the first active commission expense, expense type 2, on the reservation, or -1
		/// when there is none; this sentinel differs from checkForCommission's 0.
		/// </summary>
		public static int checkCommission(int resID)
		{
			int result = -1;
			if (!SdlDB.Active) return result;

			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT TransactionID FROM SdTransactions WHERE ReservationID=" + resID.ToString() + " AND ExpenseTypeID=" + 2+ " AND Cancel_TransactionID IS NULL AND IsIncome=" + SdlDB.SQLBoolean(false);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				OleDbDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					result = SdlDB.SQLGetId(reader,0);
				}
				reader.Close();
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not check value",exp);
			}
			return result;
		}

		/// <summary>
		/// reverses the commission transaction unpon payment reversal if the agent 
		/// is responsable for the commission
		/// </summary>
		public void reverseCommPayment()
		{
			//get the commTranID
			int commTranID = -1;
			// Only commission rows, expense type 2, are handled; any other type returns at once
			// without touching the database.
			if (!SdlDB.Active) return;
			if (ExpenseTypeID!=2) return;

			OleDbConnection con = SdlDB.newConnection();
			try
			{
				con.Open();
				// Finds an active row whose Comm_TransactionID is this commission's ID; only the
				// first such row is reversed.
				string sqlStr = "SELECT TransactionID FROM SdTransactions WHERE Comm_TransactionID=" + TransactionID.ToString() + " AND Cancel_TransactionID IS NULL";
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				OleDbDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					commTranID = SdlDB.SQLGetId(reader,0);
				}
				reader.Close();
				con.Close();
				// The lookup connection is already closed here; cancelTransaction works through
				// its own connections.
				if (commTranID>0)
				{
					BrameviaTransaction tran = new BrameviaTransaction(TransactionTypes.Income);
					if (tran.load(commTranID))
					{
						tran.cancelTransaction("Commission Updated");
					}
				}

			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not reverse commission paid",exp);
			}
		}

		public static void reverseComm(int tranID)
		{
			BrameviaTransaction tran = new BrameviaTransaction(TransactionTypes.Income);
			if (tran.load(tranID))
			{
				tran.cancelTransaction("Commission Updated");
			}
		}

		/// <summary>
		/// The export date goes in as an OleDb positional parameter, while the transaction ID is
		/// concatenated into the statement.
		/// </summary>
		public static void markExported(int pTranID, DateTime pExportDate)
		{
			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string updateStr = "UPDATE SdTransactions SET ExportDate=? WHERE TransactionID=" + pTranID.ToString();
				con.Open();
				OleDbCommand cmd = new OleDbCommand(updateStr,con);
				cmd.Parameters.Add ("ExportDate",OleDbType.Date).Value = pExportDate;
				cmd.ExecuteNonQuery();
				con.Close();

			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Error updating transaction as being exported", exp);
			}
		}

		public int loadCommTran (int transactionID)
		{
			int result;
			result = checkForCommission(transactionID);
			return result;
		}

		/// <summary>
		/// Records a refund as an expense on the venue's own account against the folio, keeping the
		/// guest's account as OriginalAccountID. For refund type 13, once the user confirms the
		/// credit-note prompt, a second expense of the negated amount is saved on the guest's
		/// account, or the venue's when none, with no reservation: 200 becomes +200 on the venue
		/// account and -200 on the guest account. Returns false only when the prompt is declined; a
		/// zero amount saves nothing and returns true.
		/// </summary>
		public static bool createRefund(int pResID,int pAccID,decimal pAmmount, int pRefundTypeID)
		{
			BrameviaTransaction resTran;
			if (pAmmount!=decimal.Zero)
			{
				if (pRefundTypeID==13)
				{
					DialogResult result;
					// Blocks until the user answers the modal message box.
					result = MessageBox.Show("Warning !\n\nA credit note transaction can not be reversed.\n\nContinue ?","Credit Note",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
					if (result != DialogResult.Yes)
					{
						return false;
					}
				}

				resTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
				resTran.Amount = pAmmount;
				resTran.AccountID = SdlVenues.ActiveVenue.AccountID;
				resTran.OriginalAccountID = pAccID;
				resTran.ReservationID = pResID;
				resTran.ExpenseTypeID = pRefundTypeID;
				resTran.DateEffective = System.DateTime.Now;
				resTran.Comments = SdlExpenseTypes.getDescription(pRefundTypeID)+ " - (" + pResID + " - " + BrameviaReservation.getGuestName(pResID) + ")";
				// saveResTran saves with the object's own account and reservation; saveTranQuote
				// accepts an expense when either of them, or a contact, is positive.
				resTran.saveResTran();

				if (pRefundTypeID == 13)
				{
					if (pAccID <=0) pAccID = SdlVenues.ActiveVenue.AccountID;

					// initialise clears IDs and dates but not Amount or ExpenseTypeID, so both are
					// assigned again below.
					resTran.initialise(BrameviaTransaction.TransactionTypes.Expense);
					resTran.Amount = pAmmount*(new decimal(-1));
					resTran.AccountID = pAccID;
					resTran.OriginalAccountID = pAccID;
					resTran.ReservationID = -1;
					resTran.ExpenseTypeID = pRefundTypeID;
					resTran.DateEffective = System.DateTime.Now;
					resTran.Comments = SdlExpenseTypes.getDescription(pRefundTypeID)+ " - (" + pResID + " - " + BrameviaReservation.getGuestName(pResID) + ")";
					resTran.saveResTran();
				}
			}
			return true;
		}

		/// <summary>
		/// Saves one expense of type 8 on the venue's own account for the folio, with the guest
		/// account kept as OriginalAccountID and that type's description as comment; a zero amount
		/// saves nothing.
		/// </summary>
		public static void createCancellationFee(int pResID,int pAccID,decimal pAmmount)
		{
			BrameviaTransaction resTran;
			if (pAmmount!=decimal.Zero)
			{
				resTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
				resTran.Amount = pAmmount;
				resTran.AccountID = SdlVenues.ActiveVenue.AccountID;
				resTran.OriginalAccountID = pAccID;
				resTran.ReservationID = pResID;
				resTran.ExpenseTypeID = 8;
				resTran.DateEffective = System.DateTime.Now;
				resTran.Comments = SdlExpenseTypes.getDescription(8);
				resTran.saveResTran();
			}
		}

		/// <summary>
		/// This method is used when a reservation is reversed and not cancelled
		/// Will immediatelly create the payments as expenses if they are not transferred to transactions.
		/// </summary>
		/// <param name="pResID">Reservation Id</param>
		public static void createPayments(int pResID)
		{
			BrameviaTransaction[] transList;
			BrameviaTransaction tempTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			// Loads the active rows of the single reservation, not of its group.
			transList = tempTrans.getResGroupTrans(pResID,false);
			if (transList != null)
			{
				for (int loop = 0; loop < transList.Length;loop ++)
				{
					// Takes each active payment row and saves it again under the venue's own
					// account with its former account kept as OriginalAccountID. saveResTran
					// always inserts, so this adds a new row per payment while the loaded row
					// itself stays as it was.
					if (transList[loop].PaymentTypeID > 0 && transList[loop].CancelTransactionID<=0)
					{
						transList[loop].OriginalAccountID = transList[loop].AccountID;
						transList[loop].AccountID = SdlVenues.ActiveVenue.AccountID;
						transList[loop].saveResTran();
					}
				}
			}
		}

		public bool commissionOnTransaction(int transactionID)
		{
			if (checkForCommission(transactionID) >0)
			{
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Inserts a new row from the object's own account, reservation, product and payment type
		/// as a plain save, neither cash sale nor refund, with the reservation also recorded as its
		/// original.
		/// </summary>
		public bool saveResTran()
		{
			return doPrivateSave(mAccountID,mReservationID,mProductID,mPaymentTypeID,false,false,false,false);
		}

		/// <summary>
		/// function for reservation reversal and transfer trans
		/// </summary>
		public bool saveResTran(int pOriginalReserID)
		{
			// Same as saveResTran but records pOriginalReserID as TransferedFrom_ReservationID; a
			// non-positive value falls back to the current reservation in saveTranQuote.
			return create(mAccountID,mReservationID,pOriginalReserID,mProductID,mPaymentTypeID,false,false,false,false);
		}

		public bool saveNew(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale)
		{
			return doPrivateSave(pAccID,pResID,pProdID,pPayID,isCashSale,false,false,false);
		}

		/// <summary>
		/// Interface saves run under a given user; a non-positive user falls back to the venue's
		/// InterfaceUserID, so this path does not read the active desktop user.
		/// </summary>
		public bool saveInterface(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pUserID)
		{
			if(pUserID<=0) pUserID = SdlVenues.ActiveVenue.InterfaceUserID;
			return saveTranQuote(false,System.DateTime.Now, pAccID,pResID,pResID,pProdID,pPayID,isCashSale,false,false,false, pUserID);
		}

		/// <summary>
		/// The refund flag keeps positive income payments from being negated, suppresses the
		/// payment-type comment default and skips the receipt.
		/// </summary>
		public bool saveNewRefund(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale)
		{
			return doPrivateSave(pAccID,pResID,pProdID,pPayID,isCashSale,false,false,true);
		}

		/// <summary>
		/// Used by saveCreditNoteTransactions after it has set the credit note ID and negated the
		/// amounts.
		/// </summary>
		public bool saveNewCreditNoteTransactions(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale)
		{
			return doPrivateSave(pAccID,pResID,pProdID,pPayID,isCashSale,true,false,false);
		}

		private bool doPrivateSave(int pAccntID,int pReserID,int pProductID,int pPaymentID, bool isaCashSale,bool isaReversal,bool isaTransfer, bool isRefund)
		{
			// Every doPrivateSave caller stamps the current time as creation date and records the
			// reservation as its own original.
			return doSave(DateTime.Now, pAccntID, pReserID, pReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer,isRefund);
		}

		/// <summary>
		/// function for reservation reversal and transfer trans
		/// </summary>
		public bool create(int pAccntID,int pReserID,int pOriginalReserID,int pProductID,int pPaymentID, bool isaCashSale,bool isaReversal,bool isaTransfer, bool isRefund)
		{
			return doSave(DateTime.Now, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer,isRefund);
		}

		/// <summary>
		/// this function save quote 
		/// </summary>
		public bool insertNew(DateTime pDateCreated,int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale)
		{
			// Lets the caller supply the creation date kept on the object; the row's DateCreated
			// column is still bound to the current time at insert.
			return doSave(pDateCreated, pAccID, pResID, pResID, pProdID, pPayID, isCashSale, false,false,false);
		}

		/// <summary>
		/// Inserts a new Transaction for a quote
		/// </summary>
		public bool insertQuote(DateTime pDateCreated,int pAccID, int pResID)
		{
			// Writes to SdQuoteTransactions with pResID as the quote ID; needs an active user and
			// uses the object's own product and payment type.
			return saveTranQuote(true,pDateCreated, pAccID, pResID, mOriginalReservationID, mProductID, mPaymentTypeID,false,false,false,false, SdlUsers.ActiveUser.UserID);
		}

		public bool insertQuote(DateTime pDateCreated,int pAccID, int pResID, int pOriginalReserID)
		{
			return saveTranQuote(true,pDateCreated, pAccID, pResID, pOriginalReserID, mProductID, mPaymentTypeID,false,false,false,false, SdlUsers.ActiveUser.UserID);
		}

		private bool doSave(DateTime pDateCreated ,int pAccntID,int pReserID,int pOriginalReserID,int pProductID,int pPaymentID, bool isaCashSale,bool isaReversal,bool isaTransfer, bool isRefund)
		{
			// Reads SdlUsers.ActiveUser, so every doSave path needs a logged-in user.
			return saveTranQuote(false, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer,isRefund, SdlUsers.ActiveUser.UserID);
		}

		/// <summary>
		/// All Transaction saving methods leads up to here 
		/// </summary>
		private bool saveTranQuote(bool pIsQuote, DateTime pDateCreated, int pAccntID,int pReserID,int pOriginalReserID,int pProductID,int pPaymentID, bool isaCashSale,bool isaReversal,bool isaTransfer, bool isRefund, int pUserID)
		{
			// The connection is created before the active check and is passed to
			// SdlSequence.getNextValue before it is opened; it is opened only for the insert
			// itself.
			OleDbConnection con = SdlDB.newConnection();
			if (!SdlDB.Active) return false;
			string insertStr;
			OleDbCommand cmd;

			//Check Account and Reservation ID if not cashsale or open so, one or the other can be 0
			if (this.TransactionType != TransactionTypes.OpenBalance)
			{
				// Cash sales carry no account, reservation or contact; all three are cleared
				// whatever was passed.
				if (isaCashSale)
				{
					pAccntID = -1;
					pReserID = -1;
					mContactID = -1;
				}
				else
				{
					// A non-cash row must belong to at least one of reservation, contact or
					// account, or nothing is saved and false is returned.
					if (pReserID <= 0 && mContactID<=0 && pAccntID<=0) return false;

					// Quote rows never keep a contact; real rows on a reservation with neither
					// contact nor account take the reservation's contact.
					if (pIsQuote) 
					{
						mContactID = -1;
					}
					else
					{
						if (pReserID > 0 && mContactID<=0 && pAccntID<=0) mContactID = BrameviaReservation.getContactID(pReserID);
					}
				}

				// An income row also needs a payment type, product or levy.
				if (mTransactionType == TransactionTypes.Income)
				{
					//Either a payment method or a product must be present...
					if (pPaymentID <= 0 && pProductID <=0 && mLevyID <=0) return false;
				}

				// From here the passed IDs replace the object's own, and the user is overwritten
				// with pUserID, so the saving user rather than the earlier creator is recorded.
				mAccountID = pAccntID;
				mReservationID = pReserID;
				mProductID = pProductID;
				mPaymentTypeID = pPaymentID;
				mIsCashSale = isaCashSale;
				mIsTransferred = isaTransfer;
				mUserID = pUserID;

				if (mTransactionType == TransactionTypes.Income)
				{
					// Default comment for income: the product's description, or its name when the
					// description is blank; for rows without a product that are not refunds, the
					// payment type's description or name. An existing comment is never replaced.
					if (mComments == null || mComments.Trim().Length == 0)
					{
						if (mProductID > 0)
						{
							foreach (BrameviaProduct prod in BrameviaProducts.mProducts)
							{
								if (prod.ProductID == mProductID)
								{
									if (prod.Description.Trim() == "" || prod.Description == null)
									{
										mComments = prod.Name;
									}
									else
									{
										mComments = prod.Description;
									}
									break;
								}
							}
						}
						else
						{
							if (!isRefund)
							{
								foreach (SdlPaymentType _pay in SdlPaymentTypes.mPaymentTypes)
								{
									if (_pay.PaymentTypeID == mPaymentTypeID)
									{
										if (_pay.Description.Trim() == "" || _pay.Description == null)
										{
											mComments = _pay.Name;
										}
										else
										{
											mComments = _pay.Description;
										}
										break;
									}
								}
							}
						}
					}
				}
				else
				{
					if (mComments == null || mComments.Trim().Length == 0)
					{
						// Only expense type 2 gets a default comment naming the folio, for example
						// Commission on Folio 1234; other types keep an empty comment.
						switch (mExpenseTypeID)
						{
							case 2: //Commission
								mComments = "Commission on Folio " + mReservationID;
								break;
							case 3:
								break;
							case 1:
								break;
						}
					}
				}

				if (mTransactionType == TransactionTypes.Income)
				{
					if (!isRefund)
					{
						// Income payments are stored negative: a payment entered as +500 is saved
						// as -500 with Tax1 negated too, unless it is a refund, a cancellation
						// reversal, a transfer or mSkipNegativeCheck is set. Tax2 to Tax5 keep
						// their sign, and a payment already entered negative is left alone.
						if (mPaymentTypeID > 0 && mAmount > 0 && !mSkipNegativeCheck)
						{
							if (!this.IsCancelled && !this.mIsTransferred)
							{
								mAmount = -this.mAmount;
								mTax1 = -this.mTax1;
							}
						}
					}
				}
			}
			else //open balance setting
			{
				// Open balances skip all the checks above and keep the object's current mAccountID
				// rather than pAccntID; without a positive account nothing is saved.
				if (mAccountID > 0)
				{
					this.mIsOpenBalance = true;
				}
				else return false;
			}
			

			try
			{
				// Every call inserts a fresh row: any existing ID is dropped and a new sequence
				// value assigned below.
				this.mTransactionID = -1;
				// A positive pOriginalReserID is kept; otherwise the current reservation becomes
				// the original, so untransferred rows store their own folio in
				// TransferedFrom_ReservationID.
				if (pOriginalReserID > 0) mOriginalReservationID = pOriginalReserID;
				else mOriginalReservationID = mReservationID;
				this.mDateCreated = pDateCreated;

				if (pIsQuote)
				{
					// Quote rows take their ID from the SdQuoteTransactions sequence and put the
					// reservation argument into QuoteID; all other columns are written the same
					// way as for real rows.
					mTransactionID = SdlSequence.getNextValue(con,"SdQuoteTransactions");
					insertStr = "INSERT INTO SdQuoteTransactions (QuoteTransactionID,QuoteID,";
				}
				else
				{
					// Reversal rows, with CancelTransactionID set, skip the effective-date check,
					// which may adjust mDateEffective through its ref argument.
					if (this.IsCancelled == false) 
						if (checkEffectiveDate(this.mReservationID, this.mProductID,ref this.mDateEffective) == false) throw new Exception("Effective date on an accommodation Transaction may not fall outside its Reservation arrival or departure...");
					mTransactionID = SdlSequence.getNextValue(con,"SdTransactions");
					insertStr = "INSERT INTO SdTransactions (TransactionID,ReservationID,";
				}

				// Derived values are recomputed on every save, so a UnitPrice or tax percentage
				// set by a caller is overwritten: Amount 300 with Quantity 0 becomes Quantity 1
				// and UnitPrice 300, and Amount 115 with Tax1 15 gives Tax1Perc 15.0.
				if (mQuantity<=0) mQuantity = 1;
				mUnitPrice = mAmount/mQuantity;
				mTax1Perc  = calcTaxPercentsage(mTax1,mAmount);
				mTax2Perc  = calcTaxPercentsage(mTax2,mAmount);
				mTax3Perc  = calcTaxPercentsage(mTax3,mAmount);
				mTax4Perc  = calcTaxPercentsage(mTax4,mAmount);
				mTax5Perc  = calcTaxPercentsage(mTax5,mAmount);

				// The column list and the VALUES list must stay in the same order. The five ?
				// placeholders are, in order, BankDate, DateCreated, DateEffective, DateChanged
				// and ExportDate; OleDb binds parameters by position, so the Parameters.Add calls
				// below must follow the same order.
				insertStr = insertStr + "PosTabID,VenueID,ProductID,UserID,AccountID,ContactID,TransferedFrom_ReservationID,Original_AccountID,BankDate,"
					+ "DateCreated,DateEffective,DateChanged,ChangeReason,Comments,Quantity,Amount,InvRecp,IsDeposit,IsCashSale,"
					+ "IsTransferred,IsIncome,PaymentTypeID,Tax1_TaxID,Tax1,Tax2_TaxID,Tax2,Tax3_TaxID,Tax3,"
					+ "Tax4_TaxID,Tax4,Tax5_TaxID,Tax5,Tomsa_TransactionID,Comm_TransactionID,Package_RateNameID,CreditNoteID,"
					+ "Refund_TransactionID,LevyID,ExpenseTypeID,CommissionPaid,ExportDate,"
					+ "IsOpenBalance,Change_UserID,Conf_ReservationID,"
					+ "IsPOSPrinted,POSComment,Cancel_TransactionID,UnitPrice,Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc,CRSPaymentNo) VALUES (" +
					SdlDB.SQLSetIdStr(mTransactionID) + "," +
					SdlDB.SQLSetIdStr(mReservationID) + "," +
					SdlDB.SQLSetIdStr(mPosTabID) + "," +
					SdlDB.SQLSetIdStr(mVenueID) + "," +
					SdlDB.SQLSetIdStr(mProductID) + "," +
					SdlDB.SQLSetIdStr(mUserID) + "," +
					SdlDB.SQLSetIdStr(mAccountID) + "," +
					SdlDB.SQLSetIdStr(mContactID) + "," +
					SdlDB.SQLSetIdStr(mOriginalReservationID) + "," +
					SdlDB.SQLSetIdStr(mOriginalAccountID) + "," +
					"?," +
					"?," +
					"?," +
					"?," +
					VelreNix.Tables.SQLString("SdTransactions","ChangeReason",this.mChangeReason,true) + "," +
					VelreNix.Tables.SQLString("SdTransactions","Comments",this.mComments,true) + "," +
					this.mQuantity + "," +
					this.mAmount.ToString("0.00") + "," +
					VelreNix.Tables.SQLString("SdTransactions","InvRecp",this.mInvRecp,true) + "," +
					SdlDB.SQLBoolean(this.mIsDeposit) + "," +
					SdlDB.SQLBoolean(this.mIsCashSale) + "," +
					SdlDB.SQLBoolean(this.mIsTransferred) + "," +
					((this.mTransactionType == TransactionTypes.Income) ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false)) + "," +
					SdlDB.SQLSetIdStr(mPaymentTypeID) + "," +
					SdlDB.SQLSetIdStr(mTax1ID) + "," +
					this.mTax1.ToString("0.00") + "," +
					SdlDB.SQLSetIdStr(mTax2ID) + "," +
					this.mTax2.ToString("0.00") + "," +
					SdlDB.SQLSetIdStr(mTax3ID) + "," +
					this.mTax3.ToString("0.00") + "," +
					SdlDB.SQLSetIdStr(mTax4ID) + "," +
					this.mTax4.ToString("0.00") + "," +
					SdlDB.SQLSetIdStr(mTax5ID) + "," +
					this.mTax5.ToString("0.00") + "," +
					SdlDB.SQLSetIdStr(mTomsaTransID) + "," +
					SdlDB.SQLSetIdStr(mCommTransID) + "," +
					SdlDB.SQLSetIdStr(mPackageID) + "," +
					SdlDB.SQLSetIdStr(mCreditNoteID) + "," +
					SdlDB.SQLSetIdStr(mRefundID) + "," +
					SdlDB.SQLSetIdStr(mLevyID) + "," +
					SdlDB.SQLSetIdStr(mExpenseTypeID) + "," +
					SdlDB.SQLBoolean(mCommissionPaid) + "," +
					"?," +
					SdlDB.SQLBoolean(mIsOpenBalance) + "," +
					SdlDB.SQLSetIdStr(mChangeByUserID) + "," +
					SdlDB.SQLSetIdStr(mConfResID) + "," +
					SdlDB.SQLBoolean(mIsPOSPrinted) + "," +
					VelreNix.Tables.SQLString("SdTransactions","POSComment",this.mPOSComment,true) + "," +
					SdlDB.SQLSetIdStr(mCancelTransactionID) + "," +
					this.mUnitPrice.ToString("0.00") + "," +
					this.mTax1Perc+ "," +
					this.mTax2Perc+ "," +
					this.mTax3Perc+ "," +
					this.mTax4Perc+ "," +
					this.mTax5Perc+ "," + 
					SdlDB.SQLSetIdStr(mCRSPaymentNo)+ ")";
				// Locks on this call's own connection object while opening it, inserting and
				// closing.
				lock(con)
				{
					con.Open();
					cmd = new OleDbCommand(insertStr,con);
					// Payment rows keep their own bank date and every other row is banked today.
					// BankDate and DateEffective are stored as dates only, DateCreated as the
					// current date and time, and DateChanged with its time.
					if (pPaymentID <= 0) cmd.Parameters.Add("BankDate",OleDbType.Date).Value = System.DateTime.Now.Date;
					else cmd.Parameters.Add("BankDate",OleDbType.Date).Value = this.mBankDate.Date;
					cmd.Parameters.Add("DateCreated",OleDbType.Date).Value = System.DateTime.Now;
					cmd.Parameters.Add("DateEffective",OleDbType.Date).Value = mDateEffective.Date;
					cmd.Parameters.Add("DateChanged",OleDbType.Date).Value = mDateChanged;
					// The export date always starts null on a new row, including the row inserted
					// by editTransaction; markExported sets it later.
					cmd.Parameters.Add("ExportDate",OleDbType.Date).Value = System.DBNull.Value;
					cmd.ExecuteNonQuery();
					con.Close();
				}
			}
			catch (Exception exp)
			{
				// On failure the object keeps the new TransactionID it was assigned even though no
				// row was written.
				con.Close();
				throw new Exception("Error saving transations",exp);
			}			

			//Create receipt on payment if transaction is a payment type and not a quote
			if (!pIsQuote) 
			{
				// Receipts are made only for saved payments that are not reversals or refunds. An
				// existing ReceiptID is passed to the new receipt object; only when there was none
				// is the new receipt ID kept and appended to the row's comment.
				if (!this.IsCancelled)
				{
					if (!isRefund)
					{
						if (mPaymentTypeID > 0)
						{
							string payment = "Payment Receipt on Folio " + mReservationID;
							BrameviaReceipts rcp = new BrameviaReceipts();
							rcp.Comments = payment;
							rcp.ReceiptID = mReceiptID;
							rcp.TransactionID = mTransactionID;
							rcp.save();
							if (mReceiptID <=0) 
							{
								mReceiptID = rcp.ReceiptID;
								updateReceiptID(rcp.ReceiptID);
							}
						}
					}
				}

				// update account and conference id for confres
				updateConfAccountID(mTransactionID, mReservationID);
			}

			//Update Balance
			updateBalances(mReservationID);

			return true;
		}

		/// <summary>
		/// Works only for reservations in a group; loads the active rows of every reservation in
		/// that group and reallocates them by the reservation's ChargeMaster flag.
		/// </summary>
		public static void changeGroupAllocation(BrameviaReservation pRes)
		{
			if (pRes.GroupReservationFolio <= 0) return;

			BrameviaTransaction tempTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			BrameviaTransaction[] transList = tempTrans.getResGroupTrans(pRes.GroupReservationFolio,true);
			changeGroupAllocation(pRes.GroupReservationFolio,pRes.ChargeMaster,transList);
		}

		/// <summary>
		/// The group reservation's allocation is updated first, then each uninvoiced charge row,
		/// meaning a levy, package, commission, accommodation or conference product, is moved. With
		/// ChargeMaster set, rows not yet on the group folio are transferred to it, except
		/// commission rows, which are cancelled; without it, rows whose original reservation is
		/// another folio are transferred back there. Each move reverses the old row and inserts a
		/// new one.
		/// </summary>
		public static void changeGroupAllocation(int pGroupResID, bool pChargeMaster, BrameviaTransaction[] pTransList)
		{
			if (pGroupResID <=0) return;
			
			BrameviaReservation.changeGroupAllocation(pGroupResID,pChargeMaster);
				
			//Allocate to group now
			BrameviaTransaction tranData = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			if (pTransList != null)
			{
				foreach (BrameviaTransaction _tran in pTransList)
				{
					if (_tran.LevyID > 0 || _tran.PackageID>0 || (_tran.ExpenseTypeID > 0 && 2 == _tran.ExpenseTypeID) || BrameviaProducts.isAccommodation(_tran.ProductID) || BrameviaProducts.isConference(_tran.ProductID))
					{
						if (!_tran.isOnInvoice())
						{
							if (pChargeMaster)
							{
								if (_tran.ReservationID != pGroupResID)
								{
									if (_tran.ExpenseTypeID>0 && _tran.ExpenseTypeID==2) //Delete Comm invoice on grp allocation change
										_tran.cancelTransaction("Group allocation changed");
									else
										transferTrans(_tran.TransactionID, pGroupResID);
								}
							}
								//Allocate to individual if it wasn't charged to the main account
							else
							{
								if (_tran.OriginalReservationID>0)
								{
									if (_tran.OriginalReservationID!=pGroupResID)
									{
										transferTrans(_tran.TransactionID, _tran.OriginalReservationID);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Discards the computed balances; use the overload with out parameters to read them.
		/// </summary>
		public static void updateBalances(int reservationID)
		{
			decimal guestBalance = decimal.Zero;
			decimal accountBalance = decimal.Zero;
			updateBalances(reservationID,out guestBalance, out accountBalance);
		}

		/// <summary>
		/// Computes the guest and company balances with calcReservationBalance, writes them to
		/// SdReservations and records them through SdlDB.addBalance. It does not return early for a
		/// non-positive reservation; calcReservationBalance then yields zeros and the UPDATE finds
		/// no matching row.
		/// </summary>
		public static void updateBalances(int reservationID, out decimal guestBalance, out decimal accountBalance)
		{
			guestBalance = decimal.Zero;
			accountBalance = decimal.Zero;

			if (!MayCalculateBalance) return;

			guestBalance = decimal.Zero;
			accountBalance = decimal.Zero;

			OleDbConnection connection = SdlDB.newConnection();
			string updateStr;
			OleDbCommand cmd;

			//Calculate new balance
			calcReservationBalance(reservationID, out guestBalance, out accountBalance);

			//Update fields always
			updateStr = "UPDATE SdReservations SET BalanceGuest=" + guestBalance.ToString() + ",BalanceCompany=" + accountBalance.ToString() +" WHERE ReservationID=" + reservationID;
			connection.Open();
			cmd = new OleDbCommand(updateStr,connection);
			cmd.ExecuteNonQuery();
			connection.Close();


			//Update Balance Detail Table
			SdlDB.addBalance(reservationID,guestBalance,accountBalance);
		}


		/// <summary>
		/// Appends the receipt number in brackets to the stored comment only, so Cash becomes Cash
		/// (42); mComments in memory is unchanged, so a later compare against a reloaded copy sees
		/// a difference.
		/// </summary>
		private void updateReceiptID(int pReceiptID)
		{
			string updateStr;
			OleDbCommand cmd;
			OleDbConnection connection = SdlDB.newConnection();
			updateStr = "UPDATE SdTransactions SET Comments=" +
				VelreNix.Tables.SQLString("SdTransactions","Comments",(this.mComments + " (" + pReceiptID +")"),true) +
				" WHERE TransactionID=" + this.mTransactionID;
			connection.Open();
			cmd = new OleDbCommand(updateStr,connection);
			cmd.ExecuteNonQuery();
			connection.Close();
		}

		/// <summary>
		/// Returns the venue's percentage of the amount added on top: 200 at 1 gives 2; zero when
		/// the venue has no positive percentage.
		/// </summary>
		private decimal calcTomsaLevy()
		{
			decimal tomsa = decimal.Zero;
			if (SdlVenues.ActiveVenue.TomsaPercentage > 0)
			{
				tomsa = this.mAmount * (decimal)SdlVenues.ActiveVenue.TomsaPercentage;
				tomsa = tomsa /100;
			}
			return tomsa;
		}

		/// <summary>
		/// Divides the amount by 100 plus the venue percentage; with a percentage of 1, an amount
		/// of 202 gives 2.
		/// </summary>
		private decimal calcTomsaLevyIncluded()
		{
			decimal tomsa = decimal.Zero;
			if (SdlVenues.ActiveVenue.TomsaPercentage > 0)
			{
				tomsa = this.mAmount/(100 + (decimal)SdlVenues.ActiveVenue.TomsaPercentage);
			}
			return tomsa;
		}
		/// <summary>
		/// Calculates balance on a group folio, including balances on its sub folio's...
		/// </summary>
		public static decimal calcBalanceOnGroup(int groupResID)
		{
			decimal guestBalance = decimal.Zero;
			decimal accountBalance = decimal.Zero;
			if (!(groupResID>0)) return decimal.Zero;
			// Group mode sums over every reservation whose Group_ReservationID is the given folio.
			calcReservationBalance(groupResID, out guestBalance, out accountBalance,true);
			return (guestBalance+accountBalance);
		}

		public static decimal calcBalanceGuestOnGroup(int groupResID)
		{
			decimal guestBalance = decimal.Zero;
			decimal accountBalance = decimal.Zero;
			if (!(groupResID>0)) return decimal.Zero;
			calcReservationBalance(groupResID, out guestBalance, out accountBalance,true);
			return guestBalance;
		}

		public static decimal calcBalanceCompanyOnGroup(int groupResID)
		{
			decimal guestBalance = decimal.Zero;
			decimal accountBalance = decimal.Zero;
			if (!(groupResID>0)) return decimal.Zero;
			calcReservationBalance(groupResID, out guestBalance, out accountBalance,true);
			return accountBalance;
		}

		/// <summary>
		/// Guest plus company balance of a single reservation, computed fresh and not written back.
		/// </summary>
		public static decimal calcReservationBalance(int pResID)
		{
			decimal guestBalance = decimal.Zero;
			decimal accountBalance = decimal.Zero;
			if (!(pResID>0)) return decimal.Zero;
			calcReservationBalance(pResID, out guestBalance, out accountBalance,false);
			return (guestBalance+accountBalance);
		}

		/// <summary>
		/// This function calculates the balance of a reservation
		/// </summary>
		/// <param name="reservationID">Reservation for which to calculate balance, if cash sale - calculates balance of the cashsale...</param>
		private static void calcReservationBalance(int reservationID, out decimal guestBalance,out decimal accountBalance)
		{
			calcReservationBalance(reservationID,out guestBalance,out accountBalance,false);
		}

		/// <summary>
		/// The guest sum takes active rows with no account that are not commission, plus commission
		/// rows billed to the reservation's other account when that agent's rate for the
		/// reservation's rate name has CommDeducted true. The company sum takes active rows with an
		/// account that are either not commission or commission whose rate has CommDeducted false.
		/// Debtor allocations are then added to the company balance.
		/// </summary>
		private static void calcReservationBalance(int reservationID, out decimal guestBalance,out decimal accountBalance,bool isGroup)
		{
			guestBalance = decimal.Zero;
			accountBalance = decimal.Zero;

			if (reservationID<=0) return;

			OleDbConnection connection = SdlDB.newConnection();
			OleDbCommand cmdReservation;
			string sqlReservation;
			string sqlStr;
			string sqlAccount;
			string sqlAgent;
			OleDbDataReader myReader;
			
			try
			{
				connection.Open();
				sqlReservation = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
				sqlReservation = sqlReservation + " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID";
				if (isGroup)
				{
					sqlReservation = sqlReservation + " WHERE SdReservations.Group_ReservationID=" + reservationID.ToString();
				}
				else
				{
					sqlReservation = sqlReservation + " WHERE SdTransactions.ReservationID=" + reservationID.ToString();
				}
				// Restricted to the active venue, so a reservation's rows under another venue are
				// left out of both sums.
				sqlReservation = sqlReservation + " AND SdTransactions.VenueID=" + SdlVenues.ActiveVenueID.ToString() +
					" AND ((SdTransactions.AccountID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.ExpenseTypeID IS NULL OR SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>" + 2 + ")) OR " +
					" (SdTransactions.AccountID IS NOT NULL AND SdTransactions.AccountID=SdReservations.Other_AccountID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID=" + 2 +
					" AND (SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdReservations.Other_AccountID AND SdlAgentRates.RateNameID=SdReservations.RateNameID)=" + SdlDB.SQLBoolean(true) +
					"))";

				sqlAccount = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
				sqlAccount = sqlAccount + " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID";
				if (isGroup)
				{
					sqlAccount = sqlAccount + " WHERE SdReservations.Group_ReservationID=" + reservationID.ToString();
				}
				else
				{
					sqlAccount = sqlAccount + " WHERE SdTransactions.ReservationID=" + reservationID.ToString();
				}

				sqlAccount = sqlAccount + " AND SdTransactions.VenueID=" + SdlVenues.ActiveVenueID.ToString() +
						" AND SdTransactions.AccountID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND ((SdTransactions.ExpenseTypeID IS NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.ExpenseTypeID<>" + 2 + "))) OR " +
						"(SdTransactions.ExpenseTypeID IS NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.ExpenseTypeID=" + 2 + ")) AND (SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions.AccountID AND SdlAgentRates.RateNameID=SdReservations.RateNameID)=" + SdlDB.SQLBoolean(false) + "))";

				sqlAgent = "SELECT SdReservations.Agent_AccountID FROM SdReservations WHERE SdReservations.ReservationID=" + reservationID.ToString();

				// The two sums are scalar subqueries inside a SELECT over this reservation's own
				// rows, so if the reservation has no transactions of its own no row is read and
				// both sums stay zero, even in group mode.
				sqlStr = "SELECT (" + sqlReservation + ") AS resBalance,(" + sqlAccount + ") AS accBalance FROM SdTransactions WHERE SdTransactions.ReservationID=" + reservationID.ToString();
				cmdReservation = new OleDbCommand(sqlStr,connection);
				myReader = cmdReservation.ExecuteReader();
				
				if (myReader.Read())
				{
					guestBalance = SdlDB.SQLGetDecimal(myReader,0);
					accountBalance = SdlDB.SQLGetDecimal(myReader,1);
				}
				connection.Close();

				//Also include any balance on debtor
				accountBalance += BrameviaDebtor.getDebtorAlloctions(reservationID);
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not calculate balance",exp);
			}
		}

		/// <summary>
		/// Sums active charge rows, those with a product or levy, for the reservation in the active
		/// venue; with all false only rows without an account count. Returns 0 for no rows or a
		/// non-positive ID.
		/// </summary>
		public static decimal calcChargesOnReservation(int reservationID, bool all)
		{
			object resTotal;
			decimal balance = decimal.Zero;

			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL)";
				if (!all)
				{
					sqlStr = sqlStr + " AND AccountID IS NULL";
				}
		
				cmd = new OleDbCommand(sqlStr,con);
				resTotal = cmd.ExecuteScalar();
				if (resTotal != null && resTotal != DBNull.Value) balance = (decimal)resTotal;

				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate balance",exp);
			}

			return balance;
		}

		/// <summary>
		/// Same totalling as calcChargesOnReservation but over payment rows; income payments saved
		/// through saveTranQuote are stored negative, so payments give a negative total.
		/// </summary>
		public static decimal calcPaymentsOnReservation(int reservationID, bool all)
		{
			object resTotal;
			decimal balance = decimal.Zero;

			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL";
				if (!all)
				{
					sqlStr = sqlStr + " AND AccountID IS NULL";
				}
		
				cmd = new OleDbCommand(sqlStr,con);
				resTotal = cmd.ExecuteScalar();
				if (resTotal != null && resTotal != DBNull.Value) balance = (decimal)resTotal;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate balance",exp);
			}

			return balance;
		}

		/// <summary>
		/// Splits payment totals by who pays: forAccount true sums rows with an account, false rows
		/// without.
		/// </summary>
		public static decimal calcPaymentBalance(int reservationID, bool forAccount)
		{
			object resTotal;
			decimal balance = decimal.Zero;

			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL";
				if (forAccount)
				{
					sqlStr = sqlStr + " AND AccountID IS NOT NULL";
				}
				else
				{
					sqlStr = sqlStr + " AND AccountID IS NULL";
				}
		
				cmd = new OleDbCommand(sqlStr,con);
				resTotal = cmd.ExecuteScalar();
				if (resTotal != null && resTotal != DBNull.Value) balance = (decimal)resTotal;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate balance",exp);
			}

			return balance;
		}

		/// <summary>
		/// Sums active expense rows, commission and refunds included.
		/// </summary>
		public static decimal calcExpensesOnReservation(int reservationID, bool all)
		{
			object resTotal;
			decimal balance = decimal.Zero;

			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL AND ExpenseTypeID IS NOT NULL";
				if (!all)
				{
					sqlStr = sqlStr + " AND AccountID IS NULL";
				}
		
				cmd = new OleDbCommand(sqlStr,con);
				resTotal = cmd.ExecuteScalar();
				if (resTotal != null && resTotal != DBNull.Value) balance = (decimal)resTotal;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate balance",exp);
			}

			return balance;
		}

		/// <summary>
		/// Each wrapper passes an extra filter that must begin with AND; calcTotalTaxOnReservation
		/// passes none and totals every active row.
		/// </summary>
		public static decimal calcTotalTaxOnCharges(int reservationID,bool all)
		{
			return calcTotalTax(reservationID,all,"AND (ProductID IS NOT NULL OR LevyID IS NOT NULL)");
		}

		public static decimal calcTotalTaxOnPayments(int reservationID,bool all)
		{
			return calcTotalTax(reservationID,all,"AND PaymentTypeID IS NOT NULL");
		}

		public static decimal calcTotalTaxOnExpenses(int reservationID,bool all)
		{
			return calcTotalTax(reservationID,all,"AND ExpenseTypeID IS NOT NULL");
		}

		public static decimal calcTotalTaxOnReservation(int reservationID,bool all)
		{
			return calcTotalTax(reservationID,all,"");
		}

		/// <summary>
		/// Adds up the sums of the five tax columns for the matching active rows, treating a null
		/// sum as zero: Tax1 sums of 30 and Tax2 sums of 5 give 35.
		/// </summary>
		private static decimal calcTotalTax(int reservationID,bool all,string pStr)
		{
			decimal balance = decimal.Zero;
			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr =
					"SELECT SUM(Tax1), SUM(Tax2), SUM(Tax3), SUM(Tax4), SUM(Tax5) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL";
				
				if (pStr.Trim().Length>0)
				{
					sqlStr = sqlStr + " " + pStr;
				}

				if (!all)
				{
					sqlStr = sqlStr + " AND AccountID IS NULL";
				}

				cmd = new OleDbCommand(sqlStr,con);
				OleDbDataReader reader = cmd.ExecuteReader();
				if (reader.Read())
				{
					balance += (reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0));
					balance += (reader.IsDBNull(1) ? decimal.Zero : reader.GetDecimal(1));
					balance += (reader.IsDBNull(2) ? decimal.Zero : reader.GetDecimal(2));
					balance += (reader.IsDBNull(3) ? decimal.Zero : reader.GetDecimal(3));
					balance += (reader.IsDBNull(4) ? decimal.Zero : reader.GetDecimal(4));
				}
				reader.Close();
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate taxes",exp);
			}

			return balance;
		}

		/// <summary>
		/// Sums active deposit payments on the reservation for one exact contact and account: a
		/// positive ID must match, and a non-positive one requires the column to be null, so
		/// deposits with a contact are not counted when contactID is -1.
		/// </summary>
		public static decimal calcDepositsOnReservation(int reservationID,int contactID,int accountID)
		{
			object resTotal;
			decimal balance = decimal.Zero;

			string sqlStr;
			OleDbCommand cmd;

			OleDbConnection con = SdlDB.newConnection();
			if (reservationID<=0) return decimal.Zero;

			try
			{
				con.Open();
				sqlStr = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + reservationID.ToString() + " AND VenueID=" + SdlVenues.ActiveVenueID.ToString() + " AND Cancel_TransactionID IS NULL AND IsDeposit=" + SdlDB.SQLBoolean(true) + " AND PaymentTypeID IS NOT NULL";

				if (contactID>0) sqlStr = sqlStr + " AND ContactID=" + contactID.ToString();
				else sqlStr = sqlStr + " AND ContactID IS NULL";

				if (accountID>0) sqlStr = sqlStr + " AND AccountID=" + accountID.ToString();
				else sqlStr = sqlStr + " AND AccountID IS NULL";

				cmd = new OleDbCommand(sqlStr,con);
				resTotal = cmd.ExecuteScalar();
				if (resTotal != null && resTotal != DBNull.Value) balance = (decimal)resTotal;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not calculate balance",exp);
			}

			return balance;
		}

		/// <summary>
		/// Selects on the SdTransactions.InvoiceID column written by updateCommInvoiceID and
		/// cancels each active match with pReason. cancelTransaction refuses rows still linked to
		/// an invoice through SxInvoiceTransaction, so those stay active. Returns false only for a
		/// non-positive invoice.
		/// </summary>
		public static bool cancelInvoiceTransactions(int invoiceID, string pReason)
		{
			if (invoiceID<=0) return false;
			string cmdStr;
			OleDbCommand cmd;
			OleDbDataReader reader;
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			OleDbConnection connection = SdlDB.newConnection();
			try
			{
				connection.Open();

				cmdStr = "SELECT TransactionID FROM SdTransactions WHERE SdTransactions.InvoiceID=" + invoiceID + " AND Cancel_TransactionID IS NULL";

				cmd = new OleDbCommand(cmdStr,connection);
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					if (trans.load(SdlDB.SQLGetId(reader,0)))
					{
						trans.cancelTransaction(pReason);
					}
				}

				reader.Close();
				connection.Close();
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not cancel transactions",exp);
			}
			return true;
		}

		/// <summary>
		/// Cancels every active row on the reservation, or across its group, except rows on the
		/// venue's own account. Single-reservation mode also picks up rows transferred from it;
		/// group mode joins on reservations and does not. Invoiced rows are refused by
		/// cancelTransaction and remain.
		/// </summary>
		public static bool cancelAllTransactions(int reservationID, bool isGroup, string pReason)
		{
			string cmdStr;
			string fromWhereStr="";
			if (reservationID<=0) return false;

			OleDbCommand cmd;
			OleDbDataReader reader;
			BrameviaTransaction trans;

			if (!isGroup)
			{
				fromWhereStr = " FROM SdTransactions WHERE (SdTransactions.ReservationID=" + reservationID + " OR SdTransactions.TransferedFrom_ReservationID=" + reservationID + ")";
			}
			else
			{
				fromWhereStr = " FROM SdReservations JOIN SdTransactions ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID=" + reservationID;
			}

			fromWhereStr = fromWhereStr + " AND (AccountID IS NULL OR AccountID<>" + SdlVenues.ActiveVenue.AccountID + ")";

			trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			OleDbConnection connection = SdlDB.newConnection();

			try
			{
				connection.Open();

				cmdStr = "SELECT TransactionID" + fromWhereStr + " AND Cancel_TransactionID IS NULL";

				cmd = new OleDbCommand(cmdStr,connection);
				reader = cmd.ExecuteReader();

				while (reader.Read())
				{
					//Cancel the transaction
					if (trans.load(SdlDB.SQLGetId(reader,0)))
					{
						trans.cancelTransaction(pReason);
					}
				}

				reader.Close();
				connection.Close();
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not cancel transactions",exp);
			}
			return true;
		}

		/// <summary>
		/// Cancels every active row tied to the conference through Conf_ReservationID, with
		/// Conference Cancelled as the reason.
		/// </summary>
		public static void cancelConferenceTransactions(int pConfID)
		{
			string cmdStr="";

			if (!SdlDB.Active) return;
			if (pConfID<=0) return;

			OleDbCommand cmd;
			OleDbDataReader reader;

			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			OleDbConnection connection = SdlDB.newConnection();
			try
			{
				connection.Open();

				cmdStr = "SELECT TransactionID FROM SdTransactions WHERE Conf_ReservationID=" + pConfID + " AND Cancel_TransactionID IS NULL";

				cmd = new OleDbCommand(cmdStr,connection);
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					if (trans.load(SdlDB.SQLGetId(reader,0)))
					{
						trans.cancelTransaction("Conference Cancelled");
					}
				}

				reader.Close();

				connection.Close();
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not cancel conference transactions",exp);
			}
		}

		/// <summary>
		/// Instance wrapper that ignores this instance's own ID and checks pTranID.
		/// </summary>
		public bool isInvoiced(int pTranID)
		{
			return isOnInvoice(pTranID);
		}

		public static bool isOnInvoice(int pTranID)
		{
			return isOnInvoice(pTranID,false);
		}

		public static bool isOnInvoice(int pTranID, bool pDeleteProforma)
		{
			int invoiceID;
			return isOnInvoice(pTranID,pDeleteProforma,out invoiceID);
		}

		public bool isOnInvoiceNumber(int pTranID, out int invoiceID)
		{
			return isOnInvoice(pTranID,out invoiceID);
		}

		public static bool isOnInvoice(int pTranID, out int invoiceID)
		{
			return isOnInvoice(pTranID,false,out invoiceID);
		}

		/// <summary>
		/// Checks this instance's own ID; an unsaved object with ID -1 or 0 is never on an invoice.
		/// </summary>
		public bool isOnInvoice()
		{
			if (TransactionID<=0) return false;
			int invoiceID;
			return isOnInvoice(TransactionID,false,out invoiceID);
		}

		/// <summary>
		/// An invoice counts when a non-cancelled SxInvoiceTransaction link exists; with
		/// pDeleteProforma only proforma invoices count. invoiceID receives the first invoice
		/// found, or -1.
		/// </summary>
		public static bool isOnInvoice(int pTranID, bool pDeleteProforma, out int invoiceID)
		{
			string criteria;
			int count = 0;
			invoiceID = -1;

			if (!SdlDB.Active) return false;

			criteria = "INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
				" WHERE SxInvoiceTransaction.TransactionID=" + pTranID + " AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false);
		
			if (pDeleteProforma) criteria = criteria + " AND SdInvoices.IsProforma=" + SdlDB.SQLBoolean(true);

			count = SdlDB.countRows("SdInvoices",criteria);
			
			if (count<=0)
			{
				return false;
			}
			else
			{

				string sqlStr;
				OleDbCommand cmd;
				object objID;

				OleDbConnection con = SdlDB.newConnection();
				try
				{
					sqlStr = "SELECT SdInvoices.InvoiceID FROM SdInvoices " + criteria; 
					//Connect and get a connection
					con.Open();
					cmd = new OleDbCommand(sqlStr,con);
					objID = cmd.ExecuteScalar();
					if (objID!=null && objID!=DBNull.Value) invoiceID = (int)objID;
					con.Close();

					// When asked to delete a proforma, every link row of the transaction is
					// removed, not only the proforma's, and the invoice itself is deleted once it
					// has no links left. The method still returns true, since invoiceID was found
					// before the delete.
					if (invoiceID>0 && pDeleteProforma)
					{
						con.Open();
						sqlStr = "DELETE FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID = " + pTranID;
						cmd = new OleDbCommand(sqlStr,con);
						cmd.ExecuteNonQuery();
						
						count = SdlDB.countRows("SxInvoiceTransaction"," WHERE InvoiceID = " + invoiceID);
						if (count<=0)
						{
							sqlStr = "DELETE FROM SdInvoices WHERE InvoiceID = " + invoiceID; 
							cmd = new OleDbCommand(sqlStr,con);
							cmd.ExecuteNonQuery();
						}
						con.Close();
					}
				}
				catch (Exception exp)
				{
					con.Close();
					throw new Exception("Could not get details",exp);
				}
				return (invoiceID>0);
			}
		}

		//Checks transaction query string, used in
		//BrameviaConferenceGrid, BrameviaTransactionGrid, BrameviaTransactionTreeView
		public static String checkTransactionQuery()
		{
			// Builds a filter fragment that starts with AND, so callers append it to a clause that
			// already has WHERE.
			return checkTransactionQuery(TransactionStatus.Active,SdlVenues.ActiveVenueID);
		}

		public static String checkTransactionQuery(TransactionStatus pStatus)
		{
			return checkTransactionQuery(pStatus,SdlVenues.ActiveVenueID);
		}

		public static String checkTransactionQuery(TransactionStatus pStatus, int pVenueID)
		{
			string result = "";
			switch (pStatus)
			{
				case TransactionStatus.Active:
					result = 
						" AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
						" AND SdTransactions.VenueID=" + pVenueID;
					break;
				case TransactionStatus.InActive:
					// InActive covers every cancelled row, transferred or not, while Reversed
					// covers only the untransferred ones.
					result = " AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.VenueID=" + pVenueID;
					break;
				case TransactionStatus.Reversed:
					result = 
						" AND SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
						" AND SdTransactions.VenueID=" + pVenueID;
					break;
				case TransactionStatus.OnCreditNote:
					result = 
						" AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
						" AND SdTransactions.CreditNoteID IS NOT NULL AND SdTransactions.VenueID=" + pVenueID;
					break;
				case TransactionStatus.Transferred:
					result = 
						" AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(true) +
						" AND SdTransactions.VenueID=" + pVenueID;
					break;
				// A value outside the enum gets the active filter with credit-note rows also
				// excluded.
				default: 
					result = 
						" AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
						" AND SdTransactions.CreditNoteID IS NULL AND SdTransactions.VenueID=" + pVenueID;
					break;
			}
			return result;
		}

		//Saves to the credit note transaction id from the Credit Note screen with the values passed
		public bool saveCreditNoteTransactions(int pCreditNoteID, int pTransactionID)
		{
			bool result = false;
			if (pTransactionID<=0) return result;

			// Cancels the original first, which inserts its negated reversal, then reloads the
			// original, clears its cancel link, tags it with the credit note and saves it negated
			// as a new row. A charge of 100 thus leaves the original 100, the reversal -100 and a
			// credit-note row of -100 with only Tax1 negated; the first two drop out of totals, so
			// the folio carries -100. If the original is invoiced the cancel fails and nothing is
			// saved.
			if (cancelCreditNoteTransactions(pCreditNoteID,pTransactionID))
			{
				if (this.load(pTransactionID))
				{
					mCreditNoteID = pCreditNoteID;
					mCancelTransactionID = -1;
					mAmount = -mAmount;
					mTax1 = -mTax1;
					result = saveNewCreditNoteTransactions(this.mAccountID,mReservationID,mProductID,mPaymentTypeID,false);
				}
			}
			return result;
		}

		
		/// <summary>
		/// Needs both IDs positive and returns the result of cancelling the transaction, so it is
		/// also false when the row is invoiced or already cancelled.
		/// </summary>
		private bool cancelCreditNoteTransactions(int pCreditNoteID, int pTransactionID)
		{
			bool result=false;
			
			if (pCreditNoteID <= 0 )
				return result;

			if (pTransactionID <=0 )
				return result;

			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			if (trans.load(pTransactionID))
			{
				result = trans.cancelTransaction("Credit Note Updated");
			}

			return result;
		}

		/// <summary>
		/// Array sized from a prior count of active rows on either reservation, then filled in read
		/// order; null when there are none.
		/// </summary>
		public int[] getLinkedTrans(int pResID, int pLinkedResID)
		{
			int[] transArray = null;

			int numRows = 0;
			int counter = 0;
			string sqlStr = "";
			string whereStr = "";
			OleDbConnection cmd = SdlDB.newConnection();
			OleDbCommand myOleDbCommand;
			OleDbDataReader myReader; 
			whereStr = " WHERE (ReservationID=" + pResID + " OR ReservationID=" + pLinkedResID + ") AND Cancel_TransactionID IS NULL";
			numRows = SdlDB.countRows("SdTransactions",whereStr);
			if (numRows>0) transArray = new int[numRows];
			
			try
			{
				sqlStr = "SELECT TransactionID FROM SdTransactions" + whereStr;
				cmd.Open();
				myOleDbCommand = new OleDbCommand(sqlStr,cmd);
				myReader = myOleDbCommand.ExecuteReader();
		
				while(myReader.Read())
				{
					transArray[counter] = SdlDB.SQLGetId(myReader,0);
					counter = counter + 1;
				}
				myReader.Close();
				cmd.Close();
			}
			catch (Exception exp)
			{
				cmd.Close();
				throw new Exception ("Could not load linked transactions", exp);
			}

			return transArray;
		}

		/// <summary>
		/// Active row IDs directly on the reservation, leaving out rows that only name it as their
		/// original.
		/// </summary>
		public int[] getResTrans(int pResID)
		{
			int[] transArray = null;
			int numRows = 0;
			int counter = 0;
			string sqlStr = "";
			string whereStr = "";
			OleDbConnection cmd = SdlDB.newConnection();

			whereStr = " WHERE ReservationID=" + pResID + " AND Cancel_TransactionID IS NULL";
			numRows = SdlDB.countRows("SdTransactions",whereStr);
			if (numRows>0) transArray = new int[numRows];
			
			try
			{
				sqlStr = "SELECT TransactionID FROM SdTransactions" + whereStr;
				cmd.Open();
				OleDbCommand myOleDbCommand = new OleDbCommand(sqlStr,cmd);
				OleDbDataReader myReader = myOleDbCommand.ExecuteReader();
		
				while(myReader.Read())
				{
					transArray[counter] = SdlDB.SQLGetId(myReader,0);
					counter = counter + 1;
				}
				myReader.Close();
				cmd.Close();
			}
			catch (Exception exp)
			{
				cmd.Close();
				throw new Exception ("Could not load transactions", exp);
			}

			return transArray;
		}

		/// <summary>
		/// Earliest creation date among active rows for the product on the reservation; today when
		/// there are none.
		/// </summary>
		public static DateTime getFirstAccomTranDate(int pResID,int prodID)
		{
			DateTime dtmValue = System.DateTime.Today;
			string sqlStr = "";
			OleDbConnection cmd = SdlDB.newConnection();

			try
			{
				sqlStr = "SELECT MIN(DateCreated) FROM SdTransactions WHERE ReservationID=" + pResID + " AND ProductID=" + prodID + " AND Cancel_TransactionID IS NULL";
				cmd.Open();
				OleDbCommand myOleDbCommand = new OleDbCommand(sqlStr,cmd);
				OleDbDataReader myReader = myOleDbCommand.ExecuteReader();

				if(myReader.Read())
				{
					dtmValue = myReader.IsDBNull(0) ? System.DateTime.Today : myReader.GetDateTime(0);
				}
				myReader.Close();
				cmd.Close();
			}
			catch (Exception exp)
			{
				cmd.Close();
				throw new Exception ("Could not load transactions", exp);
			}

			return dtmValue;
		}
		
		/// <summary>
		/// Loads the row, moves it to the new folio with no contact, and commits through
		/// editTransaction, which reverses the old row and inserts the moved copy. Payment rows
		/// lose their original reservation, so the new row records the new folio as original; other
		/// rows keep the folio they came from.
		/// </summary>
		public static void transferTrans(int tranID, int resID)
		{
			//Description: Move a transaction to a new folio receiving the correct account id
			if (resID<=0) return;
			if (tranID<=0) return;
					
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);

			//Only change the earlier reservation flag (changed for cashups on conferences, they are the same id by default now)
			if (trans.PaymentTypeID>0) trans.OriginalReservationID = -1;
		
			trans.ContactID = -1;
			trans.ReservationID = resID;

			trans.editTransaction("Folio changed to " + resID);
		}
		
		/// <summary>
		/// Sets contact and account together; passing -1 for one clears it, as
		/// transferBillAccountTransactions does.
		/// </summary>
		public static void transferTrans(int tranID, int contactID, int accountID)
		{
			//Description: Move a transaction to a new account
			if (contactID<=0 && accountID<=0) return;
			if (tranID<=0) return;
					
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);

			//Only change the earlier reservation flag (changed for cashups on conferences, they are the same id by default now)
			if (trans.PaymentTypeID>0) trans.OriginalReservationID = -1;
		
			trans.ContactID = contactID;
			trans.AccountID = accountID;

			trans.editTransaction("Acccount / Contact changed");
		}
		
		/// <summary>
		/// Creates a new row for a share of this transaction, billed to another contact or account;
		/// this transaction itself is not changed. The share is perc/100 of Amount rounded to one
		/// decimal: 40 of 250 gives 100.0, and 33.3 of 333.33 gives 111.0. Taxes for the share are
		/// recalculated from the product's type or the levy's taxes, using the given stay dates.
		/// </summary>
		public bool split(float perc, int contactID, int accountID, short qty, DateTime dateArrival, DateTime dateDeparture)
		{
			if (contactID<=0 && accountID<=0) return false;
			if (perc<=0) return false;
					
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			if (trans.load(mTransactionID))
			{
				//Initialize the newly copied
				trans.Amount = mAmount*(decimal)(perc/100);
				trans.Amount = Math.Round(trans.Amount,1);
				// saveNew recomputes UnitPrice as Amount over Quantity, so the values set here
				// matter only through Quantity.
				if (qty>1)
				{
					trans.Quantity = qty;
					trans.UnitPrice = trans.Amount/qty;
				}
				else
				{
					trans.Quantity = 1;
					trans.UnitPrice = trans.Amount;
				}
				BrameviaTaxes.TaxInfo[] taxes = null;
				if (trans.ProductID>0)
				{
					int productTypeID = BrameviaProducts.getProductTypeID(trans.ProductID);
					taxes = BrameviaTaxes.getTaxInfos(productTypeID);
				}
				else if (trans.LevyID>0)
				{
					int[] levyTaxes = null;
					levyTaxes = BrameviaLevies.getTaxes(trans.LevyID);
					taxes = BrameviaTaxes.getTaxInfos(levyTaxes);
				}

				if (taxes !=null)
				{
					// The tax info at index i fills tax slot i+1 and only the first five are used;
					// an inactive tax leaves its slot as loaded from the original row.
					for (int loop = 0; loop<taxes.Length; loop ++)
					{
						switch (loop)
						{
							case 0:
								if (taxes[loop].mIsActive)
								{
									trans.Tax1ID = taxes[loop].mTaxID;
									trans.Tax1 = calcTax(trans.Amount,taxes[loop],trans.ProductID,dateArrival,dateDeparture,trans.DateEffective);
								}
								break;
							case 1:
								if (taxes[loop].mIsActive)
								{
									trans.Tax2ID = taxes[loop].mTaxID;
									trans.Tax2 = calcTax(trans.Amount,taxes[loop],trans.ProductID,dateArrival,dateDeparture,trans.DateEffective);
								}
								break;
							case 2:
								if (taxes[loop].mIsActive)
								{
									trans.Tax3ID = taxes[loop].mTaxID;
									trans.Tax3 = calcTax(trans.Amount,taxes[loop],trans.ProductID,dateArrival,dateDeparture,trans.DateEffective);
								}
								break;
							case 3:
								if (taxes[loop].mIsActive)
								{
									trans.Tax4ID = taxes[loop].mTaxID;
									trans.Tax4 = calcTax(trans.Amount,taxes[loop],trans.ProductID,dateArrival,dateDeparture,trans.DateEffective);
								}
								break;
							case 4:
								if (taxes[loop].mIsActive)
								{
									trans.Tax5ID = taxes[loop].mTaxID;
									trans.Tax5 = calcTax(trans.Amount,taxes[loop],trans.ProductID,dateArrival,dateDeparture,trans.DateEffective);
								}
								break;
						}
					}
				}

				// Clearing the ID is not what makes the row new; saveTranQuote always assigns a
				// fresh ID on insert.
				trans.TransactionID = -1;
				trans.ContactID = contactID;
				trans.AccountID = accountID;

				return trans.saveNew(trans.AccountID,trans.ReservationID,trans.ProductID,trans.PaymentTypeID,trans.IsCashSale);
			}
			else
				return false;
		}

		/// <summary>
		/// Inserts an unchanged duplicate through saveNew and returns the new ID, or -1 when the
		/// source is missing or the save is refused. The copy's creation date and user become now
		/// and the active user.
		/// </summary>
		public static int makeCopy(int tranID)
		{
			int newTranID = -1;
			if (tranID<=0) return newTranID;
					
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			if (trans.load(tranID))
			{
				//Initialize the newly copied
				trans.TransactionID = -1;
				if (trans.saveNew(trans.AccountID,trans.ReservationID,trans.ProductID,trans.PaymentTypeID,trans.IsCashSale))
				{
					newTranID = trans.TransactionID;
				}
			}
			return newTranID;
		}

		/// <summary>
		/// Moves the row to another folio through editTransaction while keeping its contact and
		/// original reservation, unlike transferTrans.
		/// </summary>
		public static void transferToReservation(int tranID, int resID)
		{
			//Description: Move a transaction to a new folio receiving the correct account id
			if (resID<=0) return;
			if (tranID<=0) return;

			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);

			if (trans != null)
			{
				trans.ReservationID = resID;
				trans.editTransaction("Folio changed to " + resID);
			}
		}

		public static void transferToAccount(int tranID, int accID)
		{
			//Description: Move a transaction to a new Account
			if (accID<=0) return;
			if (tranID<=0) return;

			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);

			if (trans != null)
			{
				trans.updateAccountID(accID);
			}
		}

		/// <summary>
		/// changes the payresponsibleID of all transactions with the folio specified
		/// </summary>
		/// <param name="confID">conference ID</param>
		/// <param name="payRespID">payment Respponsible ID</param>
		public static void setAllPayRespID(int confID, int payRespID)
		{
			// For every active row tied to the conference, the account is changed through
			// updateAccountID, so each one produces a reversal and a new row.
			if (confID<=0) return;
			string cmdStr;
			OleDbCommand cmd;
			OleDbDataReader reader;
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			OleDbConnection connection = SdlDB.newConnection();
			try
			{
				connection.Open();

				cmdStr = "SELECT TransactionID FROM SdTransactions WHERE Conf_ReservationID=" + confID + " AND Cancel_TransactionID IS NULL";

				cmd = new OleDbCommand(cmdStr,connection);
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					if (trans.load(SdlDB.SQLGetId(reader,0)))
					{
						trans.updateAccountID(payRespID);
					}
				}

				reader.Close();
				connection.Close();
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not change transactions",exp);
			}
		}
		/// <summary>
		/// Moves a row to another POS tab through the edit trail, reversing the old row and
		/// inserting the moved one.
		/// </summary>
		public static void changePOSID(int tranID, int tabID)
		{
			//Description: Move a transaction to a new POS tabID
			if (tabID<=0) return;
			if (tranID<=0) return;
					
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);

			if (trans != null)
			{
				trans.mPosTabID = tabID;
				trans.editTransaction("POS Tab changed");
			}
		}

		/// <summary>
		/// Re-bills every active commission row on the reservation to the given account, each
		/// through its own reversal and new row.
		/// </summary>
		public static void changeCommTransResponsibility(int resID, int accountID)
		{
			//Description: This method is to change the responsible account for the Commission transactions
			if (resID<=0) return;
			if (accountID<=0) return;
			string cmdStr;
			OleDbCommand cmd;
			OleDbDataReader reader;
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			OleDbConnection connection = SdlDB.newConnection();
			try
			{
				connection.Open();

				cmdStr = "SELECT TransactionID FROM SdTransactions WHERE ReservationID=" + resID + " AND ExpenseTypeID=" + 2 + " AND Cancel_TransactionID IS NULL";

				cmd = new OleDbCommand(cmdStr,connection);
				reader = cmd.ExecuteReader();
				while (reader.Read())
				{
					if (trans.load(SdlDB.SQLGetId(reader,0)))
					{
						trans.updateAccountID(accountID);
					}
				}

				reader.Close();
				connection.Close();
			}
			catch (Exception exp)
			{
				connection.Close();
				throw new Exception("Could not change transactions",exp);
			}
		}

		/// <summary>
		/// Runs after every non-quote save: when the reservation is a conference with a conference
		/// link, the saved row is moved to the agent's account and the conference ID through
		/// editTransaction. On the save that editTransaction triggers, the loaded values already
		/// match, so compare stops any further edit.
		/// </summary>
		private static void updateConfAccountID(int tranID, int resID)
		{
			if (resID <= 0) return;

			BrameviaReservation res = new BrameviaReservation(SdlVenues.ActiveVenue);
			if (!res.load(resID)) return;
			if (res.ConfResID<=0) return;
			if (!res.IsConference) return;

			int confResID = res.ConfResID;
			int agentID = res.AgentID;

			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			trans.load(tranID);
			if (trans != null)
			{
				if (trans.mAccountID != agentID || trans.mConfResID != confResID)
				{
					trans.mAccountID = agentID;
					trans.mConfResID = confResID;
					trans.editTransaction("Account changed to " + SdlAccount.getName(agentID));
				}
			}
		}
		
		/// <summary>
		/// Active row IDs for all reservations in the group, found through an inner join on
		/// SdReservations.
		/// </summary>
		public int[] getGroupTrans(int groupResID)
		{
			int[] transArray = null;

			int numRows = 0;
			int counter = 0;
			string sqlStr = "";
			string whereStr = " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.Group_ReservationID=" + groupResID + " AND SdTransactions.Cancel_TransactionID IS NULL";
			OleDbConnection cmd = SdlDB.newConnection();
			numRows = SdlDB.countRows("SdTransactions",whereStr);
			if (numRows>0) transArray = new int[numRows];
			
			try
			{
				sqlStr = "SELECT TransactionID FROM SdTransactions" + whereStr;
				cmd.Open();
				OleDbCommand myOleDbCommand = new OleDbCommand(sqlStr,cmd);
				OleDbDataReader myReader = myOleDbCommand.ExecuteReader();
		
				while(myReader.Read())
				{
					transArray[counter] = SdlDB.SQLGetId(myReader,0);
					counter = counter + 1;
				}
				myReader.Close();
				cmd.Close();
			}
			catch (Exception exp)
			{
				cmd.Close();
				throw new Exception ("Could not load transactions", exp);
			}

			return transArray;
		}
		
		/// <summary>
		/// Returns full objects for the conference's active rows, or null when there are none.
		/// </summary>
		public BrameviaTransaction[] getConfTrans(int confID)
		{
			BrameviaTransaction[] transArray = null;
			BrameviaTransaction trans = null;

			string whereStr = "";
			OleDbConnection cmd = SdlDB.newConnection();
			
			whereStr = " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.Conf_ReservationID=" + confID;
			trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			transArray =  trans.loadTransactions(whereStr);

			return transArray;
		}

		/// <summary>
		/// Loads quote rows the way loadTransactions loads real ones: counts, pre-fills the array,
		/// writes each row into this instance and stores a shallow clone. QuoteID goes into
		/// ReservationID, and rows are sorted by descending ProductID, LevyID, PaymentTypeID and
		/// ExpenseTypeID, then by effective date. Unit price and tax percentages are not backfilled
		/// here, so the property getters derive them on first read.
		/// </summary>
		public BrameviaTransaction[] getQuoteTransactions(int quoteID)
		{
			if (!SdlDB.Active) return null;
			if (quoteID<=0) return null;

			string sqlStr;
			string critStr;
			OleDbCommand cmd;
			OleDbDataReader reader;

			critStr = "WHERE QuoteID=" + quoteID;

			int numRows = SdlDB.countRows("SdQuoteTransactions",critStr);
			if (numRows<=0) return null;

			BrameviaTransaction[] transactionArray = new BrameviaTransaction[numRows];

			//Create trasaction array
			for (int loop = 0; loop < numRows; loop++) transactionArray[loop] = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			OleDbConnection con = SdlDB.newConnection();
			try
			{
				// Column positions differ from loadTransactions after index 50: Original_AccountID
				// is 51 and BankDate 52, and the receipt, invoice, unit price, tax percentage,
				// contact and CRS columns are absent, so those fields keep whatever this instance
				// already held.
				sqlStr = "SELECT QuoteTransactionID,QuoteID,IsIncome,VenueID,ProductID,UserID,AccountID,DateCreated,DateEffective,DateChanged,DateCashedUp,ChangeReason,Comments,Amount,InvRecp,IsDeposit,IsCashSale,PaymentTypeID,Tax1_TaxID,Tax1,Tax2_TaxID,Tax2,Tax3_TaxID,Tax3,Tax4_TaxID,Tax4,Tax5_TaxID,Tax5,IsTransferred,Tomsa_TransactionID,Comm_TransactionID,Package_RateNameID,CreditNoteID,Refund_TransactionID,LevyID,ExpenseTypeID,CommissionPaid,ExportDate,IsOpenBalance,Change_UserID,Quantity,TransferedFrom_ReservationID,PosTabID,Conf_ReservationID,Refund_Amount,Refund_Date,Refund_Comment,Refund_UserID,IsPOSPrinted,POSComment,Cancel_TransactionID,Original_AccountID,BankDate FROM SdQuoteTransactions " + critStr + " ORDER BY ProductID DESC,LevyID DESC,PaymentTypeID DESC,ExpenseTypeID DESC,DateEffective";

				//Connect and get a connection
				con.Open();
				cmd = new OleDbCommand(sqlStr,con);
				reader = cmd.ExecuteReader();

				for (int loop = 0; reader.Read(); loop++)
				{
					//Set Details

					mTransactionID = reader.GetInt32(0);
					mReservationID = SdlDB.SQLGetId(reader,1);
					if (reader.GetBoolean(2)) mTransactionType = TransactionTypes.Income;
					else mTransactionType = TransactionTypes.Expense;

					//Required fields
					mVenueID = SdlDB.SQLGetId(reader,3);
					mProductID = SdlDB.SQLGetId(reader,4);
					mUserID = SdlDB.SQLGetId(reader,5);
					mAccountID = SdlDB.SQLGetId(reader,6); 
					mDateCreated = reader.GetDateTime(7);
					mDateEffective = reader.GetDateTime(8);
					mDateChanged = reader.GetDateTime(9);

					//Possibly null values
					mCashUpDate = reader.IsDBNull(10) ? "" : reader.GetDateTime(10).ToString();
					mChangeReason = reader.IsDBNull(11) ? "" : reader.GetString(11).Trim();
					mComments = reader.IsDBNull(12) ? "" : reader.GetString(12).Trim();

					mAmount = reader.GetDecimal(13);
					mInvRecp = reader.IsDBNull(14) ? "" : reader.GetString(14).Trim();
					mIsDeposit = reader.GetBoolean(15);
					mIsCashSale = reader.GetBoolean(16);

					mPaymentTypeID = SdlDB.SQLGetId(reader,17);
					mTax1ID = SdlDB.SQLGetId(reader,18);
					mTax1 = reader.IsDBNull(19) ? 0 : reader.GetDecimal(19);
					mTax2ID = SdlDB.SQLGetId(reader,20);
					mTax2 = reader.IsDBNull(21) ? 0 : reader.GetDecimal(21);
					mTax3ID = SdlDB.SQLGetId(reader,22);
					mTax3 = reader.IsDBNull(23) ? 0 : reader.GetDecimal(23);
					mTax4ID = SdlDB.SQLGetId(reader,24);
					mTax4 = reader.IsDBNull(25) ? 0 : reader.GetDecimal(25);
					mTax5ID = SdlDB.SQLGetId(reader,26);
					mTax5 = reader.IsDBNull(27) ? 0 : reader.GetDecimal(27);

					mIsTransferred = reader.GetBoolean(28);
					mTomsaTransID = SdlDB.SQLGetId(reader,29);
					mCommTransID = SdlDB.SQLGetId(reader,30);
					mPackageID = SdlDB.SQLGetId(reader,31);
					mCreditNoteID = SdlDB.SQLGetId(reader,32);
					mRefundID = SdlDB.SQLGetId(reader,33);

					mLevyID = SdlDB.SQLGetId(reader,34);
					mExpenseTypeID = SdlDB.SQLGetId(reader,35);
					mCommissionPaid = (!reader.IsDBNull(36) && reader.GetBoolean(36));

					//Disable editing of a credit note
					if (mCreditNoteID>0)
					{
						mComments = "Credit Note : " + mCreditNoteID.ToString();
					}

					mExportDate = reader.IsDBNull(37) ? DateTime.MinValue : reader.GetDateTime(37);
					mIsOpenBalance = reader.GetBoolean(38);

					mChangeByUserID = SdlDB.SQLGetId(reader,39);
					mQuantity = reader.GetInt16(40);
						
					mOriginalReservationID = SdlDB.SQLGetId(reader,41);
					mPosTabID = SdlDB.SQLGetId(reader,42);
					mConfResID = SdlDB.SQLGetId(reader,43);

					mRefundAmount = SdlDB.SQLGetDecimal(reader,44);
					mRefundDate = reader.IsDBNull(45) ? DateTime.MinValue : reader.GetDateTime(45);
					mRefundComments  = SdlDB.SQLGetString(reader,46);
					mRefundUserID = SdlDB.SQLGetId(reader,47);

					mIsPOSPrinted = reader.GetBoolean(48);
					mPOSComment = SdlDB.SQLGetString(reader,49);

					mCancelTransactionID = SdlDB.SQLGetId(reader,50);

					//Old Account
					mOriginalAccountID = SdlDB.SQLGetId(reader,51);

					mBankDate = reader.GetDateTime(52);

					//Comments

					if (mComments == null || mComments.Trim().Length == 0)
					{
						foreach (BrameviaProduct prod in BrameviaProducts.mProducts)
						{
							if (prod.ProductID == mProductID)
							{
								mComments = prod.Description;
								break;
							}
						}
					}

					if (loop<transactionArray.Length) transactionArray[loop] = (BrameviaTransaction)this.MemberwiseClone();
					else  break;
				}
			
				reader.Close();
				con.Close();

			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not load the transactions",exp);
			}
				
			return transactionArray;
		}

		/// <summary>
		/// Active rows for a reservation, or for all reservations of a group when isGroup is true,
		/// sorted by reservation, account and then the type columns.
		/// </summary>
		public BrameviaTransaction[] getResGroupTrans(int groupResID, bool isGroup)
		{
			return getResGroupTrans(groupResID,isGroup, false);
		}

		public BrameviaTransaction[] getResGroupTrans(int groupResID, bool isGroup, bool includeTransferred)
		{	
			BrameviaTransaction[] transArr = null;
			BrameviaTransaction trans = null;
			string whereStr = "";
			OleDbConnection cmd = SdlDB.newConnection();

			whereStr = " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdTransactions.Cancel_TransactionID IS NULL";
			if (isGroup)
				whereStr = whereStr +" AND (SdReservations.Group_ReservationID=" + groupResID;
			else
				whereStr = whereStr + " AND (SdTransactions.ReservationID=" + groupResID;
			// With includeTransferred, rows whose TransferedFrom_ReservationID is the given ID are
			// added; the inner join still requires their current reservation to exist.
			if (includeTransferred)
				whereStr = whereStr + " OR SdTransactions.TransferedFrom_ReservationID=" + groupResID;
			whereStr = whereStr + ")";
			
			trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			string orderStr = "ORDER BY SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID DESC,SdTransactions.LevyID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
			transArr =  trans.loadTransactions(whereStr,orderStr);

			return transArr;
		}

		/// <summary>
		/// Active rows that belong to the reservation by origin: rows with no original that sit on
		/// it, and rows whose original is it wherever they are now.
		/// </summary>
		public BrameviaTransaction[] getResOriginalTrans(int pResID)
		{	
			BrameviaTransaction[] transArr = null;
			BrameviaTransaction trans = null;
			string whereStr = "";
			OleDbConnection cmd = SdlDB.newConnection();

			whereStr = " INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
				"WHERE SdTransactions.Cancel_TransactionID IS NULL AND ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID=" + pResID + ") OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID=" + pResID + "))";
			trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			string orderStr = "ORDER BY SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID DESC,SdTransactions.LevyID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
			transArr =  trans.loadTransactions(whereStr,orderStr);

			return transArr;
		}

		/// <summary>
		/// Charges the given amount as commission with no sign change; chargeCommWithPerc passes a
		/// percentage instead.
		/// </summary>
		public bool chargeCommWithAmnt(int pResID, int pAgentID, decimal pAmount)
		{
			return raiseCommission(pResID,pAgentID,pAmount,-1,false);
		}

		/// <summary>
		/// Bases the commission on the company balance when positive, else on the guest balance;
		/// returns false when neither is positive.
		/// </summary>
		public bool chargeCommWithPerc(int pResID, int pAgentID, decimal pCommPerc)
		{
			BrameviaReservation res = new BrameviaReservation(SdlVenues.ActiveVenue,pResID);
			
			if (res.BalanceCompany>0)
				return raiseCommission(pResID,pAgentID,res.BalanceCompany,pCommPerc,true);
			else if (res.BalanceGuest>0)
				return raiseCommission(pResID,pAgentID,res.BalanceGuest,pCommPerc,true);

			return false;
		}

		/// <summary>
		/// Reinitialises this instance as an expense and builds a commission: with a percentage,
		/// the amount is minus pAmount times pCommPerc over 100, so 10 percent of 1000 is -100. For
		/// a taxable agent the venue's default tax is added on top through calcCommTax: at 15
		/// percent that is -15, giving a stored amount of -115. The row is dated on the
		/// reservation's departure and saved on the agent's account with no product or payment.
		/// </summary>
		private bool raiseCommission(int pResID, int pAgentID, decimal pAmount, decimal pCommPerc, bool pHasCommPerc)
		{
			if (pResID<=0 || pAgentID<=0) return false;
						
			initialise(BrameviaTransaction.TransactionTypes.Expense);

			//Non taxable
			if (!SdlAccount.isTaxable(pAgentID)) 
			{
				if (pHasCommPerc)
					mAmount = (pAmount*pCommPerc/100)*-1;
				else
					mAmount = pAmount;
			}
			else
			{
				if (pHasCommPerc)
					mAmount = pAmount*pCommPerc/100*-1;
				else
					mAmount = pAmount;

				int[] venueTaxes = new int[1];
				venueTaxes[0] = SdlVenues.ActiveVenue.DefaultTax.mTaxID;
				BrameviaTaxes.TaxInfo[] taxes = BrameviaTaxes.getTaxInfos(venueTaxes);
					
				if (taxes != null)
				{
					for (int loop = 0; loop<taxes.Length; loop ++)
					{
						if (taxes[loop].mIsActive)
						{
							switch (loop)
							{
								case 0:
									if (taxes[loop].mIsActive)
									{
										mTax1ID = taxes[loop].mTaxID;
										mTax1 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 1:
									if (taxes[loop].mIsActive)
									{
										mTax2ID = taxes[loop].mTaxID;
										mTax2 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 2:
									if (taxes[loop].mIsActive)
									{
										mTax3ID = taxes[loop].mTaxID;
										mTax3 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 3:
									if (taxes[loop].mIsActive)
									{
										mTax4ID = taxes[loop].mTaxID;
										mTax4 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 4:
									if (taxes[loop].mIsActive)
									{
										mTax5ID = taxes[loop].mTaxID;
										mTax5 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
							}
						}
					}
				}
			}

			// The tax slots start at zero after initialise, so for non-taxable agents this leaves
			// the amount unchanged.
			mAmount = mAmount + mTax1 + mTax2 + mTax3 + mTax4 + mTax5;
			mExpenseTypeID = 2;
			
			mDateEffective = BrameviaReservation.getDepartureDate(pResID);

			// The saveNew result is not checked; the method reports true whenever both IDs were
			// positive.
			saveNew(pAgentID,pResID,-1,-1,false);
			return true;
		}

		/// <summary>
		/// Commission linked to a source transaction: amount times percentage over 100, negated,
		/// worked out in float before conversion to decimal. CommTransID records the source, so
		/// cancelling the source later finds and cancels this commission through
		/// checkForCommission.
		/// </summary>
		public void raiseCommission(int transID, int resID, int agentID, float percentage, decimal amount)
		{
			if (transID<=0) return;
			if (resID<=0) return;
			if (agentID<=0) return;
			if (amount<=0) return;
			if (percentage <=0) return;

			initialise(BrameviaTransaction.TransactionTypes.Expense);

			//Non taxable
			if (!SdlAccount.isTaxable(agentID)) 
			{
				mAmount = ((decimal)((float)amount*percentage/100)*-1);
			}
			else
			{
				mAmount = ((decimal)((float)amount*percentage/100)*-1);

				int[] venueTaxes = new int[1];
				venueTaxes[0] = SdlVenues.ActiveVenue.DefaultTax.mTaxID;
				BrameviaTaxes.TaxInfo[] taxes = BrameviaTaxes.getTaxInfos(venueTaxes);
					
				if (taxes != null)
				{
					for (int loop = 0; loop<taxes.Length; loop ++)
					{
						if (taxes[loop].mIsActive)
						{
							switch (loop)
							{
								case 0:
									if (taxes[loop].mIsActive)
									{
										mTax1ID = taxes[loop].mTaxID;
										mTax1 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 1:
									if (taxes[loop].mIsActive)
									{
										mTax2ID = taxes[loop].mTaxID;
										mTax2 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 2:
									if (taxes[loop].mIsActive)
									{
										mTax3ID = taxes[loop].mTaxID;
										mTax3 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 3:
									if (taxes[loop].mIsActive)
									{
										mTax4ID = taxes[loop].mTaxID;
										mTax4 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 4:
									if (taxes[loop].mIsActive)
									{
										mTax5ID = taxes[loop].mTaxID;
										mTax5 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
							}
						}
					}
				}
			}

			mAmount = mAmount + mTax1 + mTax2 + mTax3 + mTax4 + mTax5;

			mCommTransID = transID;
			mExpenseTypeID = 2;
			
			mDateEffective = BrameviaReservation.getDepartureDate(resID);

			saveNew(agentID,resID,-1,-1,false);
		}

		/// <summary>
		/// Same as the public overload, but the percentage comes from the agent's commission rate
		/// for the rate name; a non-positive percentage raises nothing.
		/// </summary>
		private void raiseCommission(int transID, int resID, int agentID, int rateNameID, decimal amount)
		{
			if (transID<=0) return;
			if (resID<=0) return;
			if (agentID<=0) return;
			if (rateNameID<=0) return;
			if (amount<=0) return;
			float percentage = (float)BrameviaAccountRates.getCommPercentage(agentID,rateNameID);
			if (percentage <=0) return;

			initialise(BrameviaTransaction.TransactionTypes.Expense);

			//Non taxable
			if (!SdlAccount.isTaxable(agentID)) 
			{
				mAmount = ((decimal)((float)amount*percentage/100)*-1);
			}
			else
			{
				mAmount = ((decimal)((float)amount*percentage/100)*-1);

				int[] venueTaxes = new int[1];
				venueTaxes[0] = SdlVenues.ActiveVenue.DefaultTax.mTaxID;
				BrameviaTaxes.TaxInfo[] taxes = BrameviaTaxes.getTaxInfos(venueTaxes);
					
				if (taxes != null)
				{
					for (int loop = 0; loop<taxes.Length; loop ++)
					{
						if (taxes[loop].mIsActive)
						{
							switch (loop)
							{
								case 0:
									if (taxes[loop].mIsActive)
									{
										mTax1ID = taxes[loop].mTaxID;
										mTax1 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 1:
									if (taxes[loop].mIsActive)
									{
										mTax2ID = taxes[loop].mTaxID;
										mTax2 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 2:
									if (taxes[loop].mIsActive)
									{
										mTax3ID = taxes[loop].mTaxID;
										mTax3 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 3:
									if (taxes[loop].mIsActive)
									{
										mTax4ID = taxes[loop].mTaxID;
										mTax4 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
								case 4:
									if (taxes[loop].mIsActive)
									{
										mTax5ID = taxes[loop].mTaxID;
										mTax5 = calcCommTax(mAmount,taxes[loop]);
									}
									break;
							}
						}
					}
				}
			}

			mAmount = mAmount + mTax1 + mTax2 + mTax3 + mTax4 + mTax5;

			mCommTransID = transID;
			mExpenseTypeID = 2;
			
			mDateEffective = BrameviaReservation.getDepartureDate(resID);

			saveNew(agentID,resID,-1,-1,false);
		}


		/// <summary>
		/// Adds tax on top of a tax-exclusive amount, amount times p over 100, so -100 at 15 gives
		/// -15; calcTax instead extracts tax already included in the amount.
		/// </summary>
		public decimal calcCommTax(decimal pAmount,BrameviaTaxes.TaxInfo pTax)
		{
			decimal tax = 0;
			decimal percent = (decimal)pTax.mPercentage;

			if (pAmount != 0)
			{
				tax = pAmount*percent/100;
			}
			return tax;
		}

		/// <summary>
		/// Finds active commission rows with no tax IDs and a nonzero amount and loads each as a
		/// full object, ready for fixTranTax.
		/// </summary>
		public BrameviaTransaction[] getTransTax()
		{	
			
			BrameviaTransaction[] transArr = null;
			BrameviaTransaction trans = null;
			OleDbConnection cmd;
			OleDbCommand myOleDbCommand;
			OleDbDataReader myReader;
			string sqlStr = "";
			cmd = SdlDB.newConnection();
			try
			{
				sqlStr = "SELECT SdTransactions.TransactionID FROM SdTransactions WHERE ExpenseTypeID=" + 2 + " AND SdTransactions.Cancel_TransactionID IS NULL AND Tax1_TaxID IS NULL AND Tax2_TaxID IS NULL AND Tax3_TaxID IS NULL AND Tax4_TaxID IS NULL AND Tax5_TaxID IS NULL AND SdTransactions.Amount<>0";
				myOleDbCommand = new OleDbCommand(sqlStr,cmd);
				cmd.Open();
				myReader = myOleDbCommand.ExecuteReader();
				while(myReader.Read())
				{
					trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
					trans.load(SdlDB.SQLGetId(myReader,0));
					addTrans(trans,ref transArr);
				}
				myReader.Close();
				cmd.Close();
			}
		
			catch (Exception exp)
			{
				cmd.Close();
				throw new Exception("Could not get commission transactions",exp);
			}
		return transArr;
		}

		/// <summary>
		/// Grows the array by one and copies the old entries, so building n rows this way copies on
		/// the order of n squared entries.
		/// </summary>
		private void addTrans(BrameviaTransaction transaction, ref BrameviaTransaction[] tranArray)
		{
			BrameviaTransaction[] newTransArr = null;

			if (tranArray == null)
			{
				tranArray = new BrameviaTransaction[1];
				tranArray[0] = transaction;
			}
			else
			{
				newTransArr = new BrameviaTransaction[tranArray.Length + 1];

				for (int loop = 0; loop < tranArray.Length; loop++)
				{
					newTransArr[loop] = tranArray[loop];
				}

				newTransArr[tranArray.Length] = transaction;
			}
			if (newTransArr != null) tranArray = newTransArr;
		}

		/// <summary>
		/// Gives each nonzero row the venue's default tax as Tax1, treating the stored amount as
		/// tax-inclusive: -115 at 15 percent yields -15. Each change goes through editTransaction,
		/// so every fixed row is reversed and reissued.
		/// </summary>
		public void fixTranTax(ref BrameviaTransaction[] tranArr)
		{
			if (tranArr!=null)
			{
				foreach (BrameviaTransaction tran in tranArr)
				{
					if (tran.Amount != (decimal)0)
					{
						tran.mTax1 = calcTax(tran.Amount,SdlVenues.ActiveVenue.DefaultTax,System.DateTime.Now);
						tran.mTax1ID = SdlVenues.ActiveVenue.DefaultTax.mTaxID;
						tran.editTransaction("Tax changed to " + tran.mTax1.ToString("0.00"));
					}
				}
			}
		}

		/// <summary>
		/// Scans the cached rate names; false for unknown or non-positive IDs or when the cache is
		/// null.
		/// </summary>
		public bool isPackage(int rateNameID)
		{
			bool result = false;
			if (rateNameID<=0) return result;
			if (BrameviaRateNames.mRateNames !=null)
			{
				foreach (BrameviaRateName _rateNames in BrameviaRateNames.mRateNames)
				{
					if (rateNameID == _rateNames.RateNameID)
					{
						result = _rateNames.IsPackage;
						break;
					}
				}
			}
			return result;
		}

		public string packageName(int rateNameID)
		{
			string result = string.Empty;
			if (rateNameID<=0) return result;
			if (BrameviaRateNames.mRateNames !=null)
			{
				foreach (BrameviaRateName _rateNames in BrameviaRateNames.mRateNames)
				{
					if (rateNameID == _rateNames.RateNameID)
					{
						result = _rateNames.Description;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Cancels the in-memory rows that are saved product charges on the reservation for the
		/// given date and package; rows already cancelled in memory are skipped, and
		/// cancelTransaction refuses invoiced ones.
		/// </summary>
		public void reversePackage(int packageID, int resID, DateTime effectiveDate, string reason, ref BrameviaTransaction[] tranArr)
		{
			if (tranArr!=null)
			{
				foreach(BrameviaTransaction tran in tranArr)
				{
					//Is a product
					if (tran.TransactionID<=0) continue;	//Not created by POS
					if (tran.ProductID<= 0) continue;		//Not a product
					if (tran.ReservationID <=0) continue;	//Not on right reservation
					if (tran.ReservationID != resID) continue;
					if (tran.IsCancelled) continue;			//is cancelled....
					if (tran.DateEffective.Date!=effectiveDate.Date) continue;
					if (tran.PackageID!=packageID) continue;
	
					//Is a package
					tran.cancelTransaction(reason);
				}
			}
		}

		/// <summary>
		/// Loads the found row into tran; tran stays null when nothing is found.
		/// </summary>
		public bool tranExist(int productID, int quoteResID, DateTime effectiveDate, bool isQuote, out BrameviaTransaction tran)
		{
			tran = null;
			int tranID;
			bool check = tranExist(productID,quoteResID,effectiveDate,isQuote,out tranID);
			if (check)
			{
				if (tranID>0)
				{
					tran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
					tran.load(tranID);
				}
			}
			return check;
		}

		public bool tranExist(int productID, int quoteResID, DateTime effectiveDate, bool isQuote)
		{
			int tranID = -1;
			return tranExist(productID,quoteResID,effectiveDate,isQuote,out tranID);
		}

		/// <summary>
		/// For quotes, looks for any row of the product on that date in the quote. For reservations
		/// the NoShow flag sets the scope: a no-show reservation is searched on its own, otherwise
		/// the product is looked for on that date across every reservation that is not a no-show,
		/// narrowed to this reservation only for conference products. A missing reservation row or
		/// a null NoShow gives false.
		/// </summary>
		private bool tranExist(int productID, int quoteResID, DateTime effectiveDate, bool isQuote, out int tranID)
		{
			tranID = -1;

			OleDbConnection con = SdlDB.newConnection();
			try
			{
			
				if (isQuote)
				{
					string sqlStr = "SELECT TOP 1 QuoteTransactionID FROM SdQuoteTransactions WHERE DateEffective=?"
						+ " AND QuoteID=" + quoteResID + " AND ProductID=" + productID;

					con.Open();
					OleDbCommand cmd = new OleDbCommand(sqlStr,con);
					cmd.Parameters.Add ("effectiveDate",OleDbType.Date).Value = effectiveDate.Date;
					OleDbDataReader reader = cmd.ExecuteReader();
					
					if (reader.Read())
					{
						tranID = SdlDB.SQLGetId(reader,0);
					}
					con.Close();
				}
				else
				{
					string sqlStr = "SELECT NoShow FROM SdReservations WHERE ReservationID=" + quoteResID;
					con.Open();
					OleDbCommand cmd = new OleDbCommand(sqlStr,con);
					OleDbDataReader reader = cmd.ExecuteReader();
					if (reader.Read())
					{
						if (!reader.IsDBNull(0))
						{
							if (reader.GetBoolean(0)) 
							{
								// The first reader is closed before the same connection runs the
								// second query.
								reader.Close();
								sqlStr = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE DateEffective=? AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND ProductID=" + productID + " AND ReservationID=" + quoteResID;
								cmd = new OleDbCommand(sqlStr,con);
								cmd.Parameters.Add ("effectiveDate",OleDbType.Date).Value = effectiveDate.Date;
								reader = cmd.ExecuteReader();
										
								if (reader.Read())
								{
									tranID = SdlDB.SQLGetId(reader,0);
								}
							}
							else
							{
								reader.Close();
								sqlStr = "SELECT TOP 1 TransactionID FROM SdTransactions WHERE DateEffective=? AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND ProductID=" + productID + " AND (SELECT NoShow FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID)=" + SdlDB.SQLBoolean(false);
								if (BrameviaProducts.isConference(productID))
								{
									sqlStr = sqlStr + " AND ReservationID=" + quoteResID;
								}
								cmd = new OleDbCommand(sqlStr,con);
								cmd.Parameters.Add ("effectiveDate",OleDbType.Date).Value = effectiveDate.Date;
								reader = cmd.ExecuteReader();
										
								if (reader.Read())
								{
									tranID = SdlDB.SQLGetId(reader,0);
								}
							}
						}
					}
					con.Close();
				}
			
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not check if charge exists",exp);
			}
			//Either the trans ID has been set or not
			return (tranID > 0);
		}

		/// <summary>
		/// Counts non-cancelled invoices on the reservation billed to the account, or else to the
		/// contact; with neither positive, any invoice on the reservation counts.
		/// </summary>
		public static bool tranInvoicedOnBillAccount(int pResID, int pAccountID, int pContactID)
		{
			string whereClause;
			whereClause = " WHERE IsCancelled=" + SdlDB.SQLBoolean(false) +
				" AND ReservationID=" + pResID;
			if (pAccountID>0)
			{
				whereClause = whereClause + " AND AccountID=" + pAccountID;
			}
			else if (pContactID>0)
			{
				whereClause = whereClause + " AND ContactID=" + pContactID;
			}

			return (SdlDB.countRows("SdInvoices", whereClause)>0);
		}

		public static void transferContactTransactions(int pResID, int oldContactID, int newContactID)
		{
			transferBillAccountTransactions(pResID, -1,-1, oldContactID, newContactID);
		}
		public static void transferAccountTransactions(int pResID, int oldAccountID, int newAccountID)
		{
			transferBillAccountTransactions(pResID, oldAccountID, newAccountID, -1, -1);
		}
		public static void cancelContactTransactions (int pResID, int pContactID)
		{
			transferBillAccountTransactions(pResID, -1, -1, pContactID, -1);	
		}
		public static void cancelAccountTransactions(int pResID, int pAccountID)
		{
			transferBillAccountTransactions(pResID, pAccountID, -1, -1, -1);	
		}

		/// <summary>
		/// Works on the reservation's own active rows. A positive old contact takes precedence:
		/// matching rows are cancelled when the new contact is not positive, otherwise moved to it
		/// with the account cleared. Otherwise rows matching the old account are cancelled or moved
		/// the same way with the contact cleared.
		/// </summary>
		private static void transferBillAccountTransactions(int pResID, int oldAccountID, int newAccountID, int oldContactID, int newContactID)
		{
			BrameviaTransaction tan = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			BrameviaTransaction[] tran = tan.getResGroupTrans(pResID,false);
			if (tran!=null)
			{
				for(int loop=0; loop<tran.Length;loop++)
				{
					if (tran[loop].ReservationID==pResID)
					{
						if (oldContactID>0)
						{
							if (tran[loop].ContactID ==oldContactID)
							{
								if (newContactID<=0)
									tran[loop].cancelTransaction("Acccount / Contact changed");
								else
									transferTrans(tran[loop].TransactionID, newContactID, -1);
							}
						}
						else if (oldAccountID>0)
						{
							if (tran[loop].AccountID ==oldAccountID)
							{
								if (newAccountID<=0)
									tran[loop].cancelTransaction("Acccount / Contact changed");
								else
									transferTrans(tran[loop].TransactionID, -1, newAccountID);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts active rows on the reservation for the date whose product type has
		/// ProductTypeType 0; the count is used only when the provider returns it as an Int32,
		/// otherwise the result is false.
		/// </summary>
		public bool accomChargeExist(int resID, DateTime effectiveDate)
		{
			bool check = false;
			int numRows = 0;
			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT COUNT(*) FROM SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.DateEffective=? AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID=" + resID + " AND SdlProductTypes.ProductTypeType=" + 0;
				//Open connection
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add ("effectiveDate",OleDbType.Date).Value = effectiveDate.Date;

				con.Open(); 
				//Create object and execute
				object val = cmd.ExecuteScalar(); 
				if (val!=null && val!=DBNull.Value) if (val.GetType()== typeof(int)) numRows = (int)val;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not get rate name type",exp);
			}
			if (numRows>0) check = true;

			return check;
		}

		/// <summary>
		/// Quote counterpart of accomChargeExist, counting in SdQuoteTransactions.
		/// </summary>
		public bool quoteAccomChargeExist(int quoteID, DateTime effectiveDate)
		{
			bool check = false;
			int numRows = 0;
			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT COUNT(*) FROM SdQuoteTransactions INNER JOIN SdlProducts ON SdQuoteTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdQuoteTransactions.DateEffective=? AND SdQuoteTransactions.Cancel_TransactionID IS NULL AND SdQuoteTransactions.QuoteID=" + quoteID + " AND SdlProductTypes.ProductTypeType=" + 0;
				//Open connection
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add ("effectiveDate",OleDbType.Date).Value = effectiveDate.Date;

				con.Open(); 
				//Create object and execute
				object val = cmd.ExecuteScalar(); 
				if (val!=null && val!=DBNull.Value) if (val.GetType()== typeof(int)) numRows = (int)val;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not get rate name type",exp);
			}
			if (numRows>0) check = true;

			return check;
		}

		/// <summary>
		/// Rebuilds the array without entries whose CancelTransactionID is set in memory; the
		/// database is not reread, and an array whose entries are all cancelled becomes null.
		/// </summary>
		public static void refreshTranArray(ref BrameviaTransaction[] tranArr)
		{
			BrameviaTransaction[] tempArr = null;
			tempArr = tranArr;
			tranArr = null;
			if (tempArr != null)
			{
				for (int loop = 0; loop<tempArr.Length; loop++)
				{
					if (!tempArr[loop].IsCancelled)
					{
						addTranToTranArray(tempArr[loop], ref tranArr);
					}
				}
			}
		}

		/// <summary>
		/// adds 2 arrays together into one function, so that it is faster for adding big groups together
		/// </summary>
		/// <param name="trans">Transaction array to be added</param>
		/// <param name="tranArray">Reference to the transaction array containing the new transaction</param>
		public static void addTransToTranArray(BrameviaTransaction[] trans, ref BrameviaTransaction[] tranArray)
		{
			// Unlike addTranToTranArray, cancelled entries are not filtered out here.
			if (trans == null) return;
			int counter = 0;
			int loopTwo = 0;
			BrameviaTransaction[] tempTranArr = null;

			if (tranArray == null)
			{
				tranArray = new BrameviaTransaction[trans.Length];
				for (counter = 0; counter < trans.Length; counter++)
				{
					tranArray[counter] = trans[counter];
				}
			}
			else
			{
				tempTranArr = new BrameviaTransaction[tranArray.Length + trans.Length];
				for (counter = 0; counter < tranArray.Length; counter++)
				{
					tempTranArr[counter] = tranArray[counter];
				}

				for (loopTwo = 0; loopTwo < trans.Length; loopTwo++)
				{
					tempTranArr[counter] = trans[loopTwo];
					counter = counter + 1;
				}
			}
			if (tempTranArr != null) tranArray = tempTranArr;
		}

		/// <summary>
		/// Adds a transaction object to an array of transactions
		/// </summary>
		/// <param name="tran">Transaction object to be added</param>
		/// <param name="tranArray">Reference to the transaction array containing the new transaction.</param>
		public static void addTranToTranArray(BrameviaTransaction tran, ref BrameviaTransaction[] tranArray)
		{
			//Do not add cancelled transactions
			if (tran.IsCancelled) return;
			BrameviaTransaction[] tempTranArr = null;
			if (tranArray == null)
			{
				tranArray = new BrameviaTransaction[1];
				tranArray[0] = tran;
			}
			else
			{
				tempTranArr = new BrameviaTransaction[tranArray.Length + 1];

				//Copy the current array over
				for (int counter = 0; counter < tranArray.Length; counter++) tempTranArr[counter] = tranArray[counter];

				//Add the new line at the end
				tempTranArr[tranArray.Length] = tran;
			}
			if (tempTranArr != null) tranArray = tempTranArr;
		}

		/// <summary>
		/// Reissues the row with its current amount; passing true lets an invoiced commission be
		/// cancelled and the invoice relinked to the new row.
		/// </summary>
		public void updateCommissionAmount()
		{
			editTransaction("Amount changed to " + Amount.ToString("0.00"),true);
		}

		/// <summary>
		/// Returns 0, not -1, when there is no receipt or the value is not an Int32.
		/// </summary>
		public static int getReceiptID(int tranID)
		{
			int receiptID = 0;
			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT ReceiptID FROM SdReceipts WHERE TransactionID=" + tranID;
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				con.Open();
				object val = cmd.ExecuteScalar();
				if (val!=null && val!=DBNull.Value) if (val.GetType()== typeof(int)) receiptID = (int)val;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not get receipt ID",exp);
			}
			return receiptID;
		}

		public static int getExpenseTypeID(int tranID)
		{
			int resultID = 0;
			OleDbConnection con = SdlDB.newConnection();
			try
			{
				string sqlStr = "SELECT ExpenseTypeID FROM SdTransactions WHERE TransactionID=" + tranID;
				OleDbCommand cmd = new OleDbCommand(sqlStr,con);
				con.Open();
				object val = cmd.ExecuteScalar();
				if (val!=null && val!=DBNull.Value) if (val.GetType()== typeof(int)) resultID = (int)val;
				con.Close();
			}
			catch (Exception exp)
			{
				con.Close();
				throw new Exception("Could not get expense type ID",exp);
			}
			return resultID;
		}

		/// <summary>
		/// True when any row on the reservation has Cancel_TransactionID set; since both an
		/// original and its reversal carry it, one cancellation is enough.
		/// </summary>
		public static bool ReversedExists(int resID)
		{
			int count = 0;
			count = SdlDB.countRows("SdTransactions", " WHERE ReservationID=" +
				SdlDB.SQLSetIdStr(resID) +	" AND Cancel_TransactionID IS NOT NULL");
			return (count>0);
		}

		/// <summary>
		/// Uses the whole group's rows when the reservation is in a group, else the reservation's
		/// own; messages is returned as null.
		/// </summary>
		public bool changeTransResponsable(int oldAccountID, int newAccountID, BrameviaReservation reser, out ArrayList messages)
		{
			messages = null;
			BrameviaTransaction[] transList;
			BrameviaTransaction tempTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			if (reser.GroupReservationFolio > 0)
			{
				transList = tempTrans.getResGroupTrans(reser.GroupReservationFolio,true);
			}
			else
			{
				transList = tempTrans.getResGroupTrans(reser.ReservationID, false);
			}
			return changeTransResponsable(oldAccountID,newAccountID,reser, transList, out messages);
		}

		/// <summary>
		/// Commission rows are moved to the reservation's other account when they differ and are
		/// not invoiced. Other rows match the old account, or the reservation's contact when no old
		/// account is given, and uninvoiced matches move to the new account; a non-positive new
		/// account hands them back to the reservation's contact.
		/// </summary>
		private bool changeTransResponsable(int oldAccountID, int newAccountID, BrameviaReservation reser, BrameviaTransaction[] transList, out ArrayList messages)
		{
			messages = null;
			if (transList == null) return false;
			BrameviaTransaction tempTranObj = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			for (int loop=0; loop<transList.Length; loop++)
			{
				if (transList[loop].ExpenseTypeID == 2) //Commission transaction...
				{
					if (reser.OtherAccID>0)
					{
						if (transList[loop].AccountID != reser.OtherAccID)
						{
							if (!tempTranObj.isInvoiced(transList[loop].TransactionID))
							{
								transList[loop].AccountID = reser.OtherAccID;
								transList[loop].updateAccountID(reser.OtherAccID);
							}
						}
					}
				}
				else
				{
					if ((oldAccountID>0 && transList[loop].AccountID == oldAccountID) || ((oldAccountID<=0 && transList[loop].ContactID == reser.ContactID)))
					{
						if (!tempTranObj.isInvoiced(transList[loop].TransactionID))
						{
							if (newAccountID<=0) transList[loop].ContactID = reser.ContactID;
							transList[loop].AccountID = newAccountID;
							transList[loop].updateAccountID(newAccountID);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Includes rows transferred away and cancels every uninvoiced charge-type row regardless
		/// of date.
		/// </summary>
		public static bool reverseAccom(BrameviaReservation reser, out ArrayList messages)
		{
			messages = null;
			BrameviaTransaction[] transList;
			BrameviaTransaction tempTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			transList = tempTrans.getResGroupTrans(reser.ReservationID,false,true);
			return checkOverCharge(false,reser, transList, out messages);
		}

		public static bool checkOverCharge(bool fromDates, BrameviaReservation reser, BrameviaTransaction[] tranArr)
		{
			ArrayList list;
			return checkOverCharge(fromDates,reser, tranArr, out list);
		}

		public static bool checkOverCharge(bool fromDates, BrameviaReservation reser, out ArrayList messages)
		{
			messages = null;
			BrameviaTransaction[] transList;
			BrameviaTransaction tempTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			// The group's rows are used only when the reservation is in a group and charges the
			// master folio.
			if (reser.GroupReservationFolio > 0 && reser.ChargeMaster)
			{
				transList = tempTrans.getResGroupTrans(reser.GroupReservationFolio,true);
			}
			else
			{
				transList = tempTrans.getResGroupTrans(reser.ReservationID, false);
			}
			return checkOverCharge(fromDates,reser, transList, out messages);
		}

		/// <summary>
		/// Charge-type rows are commission, levies, package charges that are neither payment nor
		/// expense, and accommodation or conference products. With fromDates, only rows belonging
		/// to this reservation, by original reservation when one is set, are checked against the
		/// stay and those outside it cancelled; otherwise every charge-type row is cancelled.
		/// Invoiced rows are kept and reported in messages. Returns false only for a null list.
		/// </summary>
		public static bool checkOverCharge(bool fromDates, BrameviaReservation reser, BrameviaTransaction[] transList, out ArrayList messages)
		{
			string reason = "The dates for this reservation was changed";
			bool found = false;
			messages = new ArrayList();
			//Exit if no trans
			if (transList == null)
			{
				return false;
			}
			else
			{
				int invoiceID;
				bool checkTran = false;
				if (fromDates)
				{
					foreach (BrameviaTransaction _tran in transList)
					{
						if (_tran.CancelTransactionID>0) continue; //cancelled already...
						//Check if it's a charge...
						if (_tran.ExpenseTypeID>0 && _tran.ExpenseTypeID==2 || _tran.LevyID>0 || (_tran.PackageID>0 && _tran.PaymentTypeID<=0 && _tran.ExpenseTypeID<=0) || BrameviaProducts.isAccommodation(_tran.ProductID) || BrameviaProducts.isConference(_tran.ProductID))
						{
							//Check reservationID
							checkTran = false;
							if (_tran.OriginalReservationID <= 0)
							{
								if (_tran.ReservationID == reser.ReservationID) checkTran = true;
							}
							else
							{
								if (_tran.OriginalReservationID == reser.ReservationID)	checkTran = true;
							}
							
							if (checkTran)
							{
								// A row found on an invoice only sets found, which adds one
								// general message at the end; the second lookup fetches an invoice
								// number for a per-row message.
								if (!_tran.isOnInvoice()) 
								{
									if (!_tran.isOnInvoiceNumber(_tran.TransactionID, out invoiceID))
									{
										// Normal and conference stays cancel rows dated before
										// arrival or after departure, keeping the departure day.
										// For 24-hour stays, non-commission rows on or after the
										// departure date are also cancelled: with arrival on the
										// 10th and departure on the 12th, a charge dated the 12th
										// is reversed while a commission dated the 12th stays.
										if (!reser.Is24Hours || reser.IsConfRoom || reser.IsConference)
										{
											if (_tran.DateEffective < reser.DateArrival || _tran.DateEffective > reser.DateDeparture)
											{
												_tran.cancelTransaction(reason);
											}
										}
										else
										{
											//Another check day use(ALL OR NOTHING) and next day use (day begins at arrival time)
											if (_tran.ExpenseTypeID>0 && _tran.ExpenseTypeID==2)
											{
												if (_tran.DateEffective < reser.DateArrival || _tran.DateEffective > reser.DateDeparture)
												{
													//Comm charge
													_tran.cancelTransaction(reason);
												}
											}
											else
											{
												if (_tran.DateEffective < reser.DateArrival || _tran.DateEffective >= reser.DateDeparture)
												{
													_tran.cancelTransaction(reason);
												}
											}
										}
									}
									else
									{
										messages.Add ("Transaction '" + _tran.Comments + "' on " + _tran.DateEffective.ToShortDateString() + " is on an invoice #" + invoiceID + ".\nCannot reverse invoiced transactions!");
									}
								}
								else
								{
									found = true;
								}
							}
						}
					}
				}
				else
				{
					foreach (BrameviaTransaction _tran in transList)
					{
						if (_tran.CancelTransactionID>0) continue; //cancelled already...
						//Check if it's a charge...
						if (_tran.ExpenseTypeID>0 && _tran.ExpenseTypeID==2 || _tran.LevyID>0 || (_tran.PackageID>0 && _tran.PaymentTypeID<=0 && _tran.ExpenseTypeID<=0) || BrameviaProducts.isAccommodation(_tran.ProductID) || BrameviaProducts.isConference(_tran.ProductID))
						{
							if (!_tran.isOnInvoice()) 
							{
								if (!_tran.isOnInvoiceNumber(_tran.TransactionID,out invoiceID)) _tran.cancelTransaction(reason);
								else
								{
									messages.Add ("Transaction '" + _tran.Comments + "' on " + _tran.DateEffective.ToShortDateString() + " is on an invoice #" + invoiceID + ".\nCannot reverse invoiced transactions!");
								}
							}
							else
							{
								found = true;
							}
						}
					}
				}
				if (found) messages.Add("One or more Transactions are on invoice.\nCannot reverse invoiced transactions!");
				return true;
			}
		}

		/// <summary>
		/// This function adds all commissions to the deposit total on the fly
		/// Used for cashups
		/// </summary>
		/// <param name="tmpTrans">list of transactions</param>
		/// <param name="pRes">Reservation of the guest receipt transactions</param>
		/// <returns>The new list of transactions</returns>
		public static BrameviaTransaction[] addCommToDeposit(BrameviaTransaction[] tmpTrans,BrameviaReservation pRes)
		{
			// Folds the reservation's commission rows into its deposit for display: commission
			// rows are removed, the rest are reloaded from the database as fresh objects, and the
			// commission totals are added to the first deposit row, or to a new unsaved deposit
			// line dated at reservation creation if there is none. A deposit of 500 with
			// commission -50 shows 450. Nothing is written to the database, and when the
			// commissions total zero the list is returned unchanged.
			int tranCount = 0;
			decimal tranAmount = decimal.Zero;
			decimal tranValue = decimal.Zero;
			foreach (BrameviaTransaction _tran in tmpTrans)
			{
				if (_tran.ReservationID==pRes.ReservationID)
				{
					if (_tran.ExpenseTypeID==2)
					{
						tranCount++;
						tranValue += _tran.UnitPrice;
						tranAmount += _tran.Amount;
					}
				}
			}
			if (tranCount>0)
			{
				if (tranAmount!=decimal.Zero)
				{
					int count = 0;
					BrameviaTransaction[] newTransArr = null;
					// Sized by removing exactly the counted commission rows, which the second loop
					// skips with the same test.
					BrameviaTransaction[] tempArr = new BrameviaTransaction[tmpTrans.Length-tranCount];
					foreach (BrameviaTransaction _tran in tmpTrans)
					{
						if (_tran.ReservationID==pRes.ReservationID)
						{
							if (_tran.ExpenseTypeID==2)
							{
								continue;
							}
						}
						tempArr[count] = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
						tempArr[count].load(_tran.TransactionID);
						count++;
					}

					bool found = false;
					foreach (BrameviaTransaction _tran in tempArr)
					{
						if (_tran.IsDeposit)
						{
							found = true;
							_tran.UnitPrice = _tran.UnitPrice + tranValue;
							_tran.Amount = _tran.Amount + tranAmount;
							break;
						}
					}

					if (found)
					{
						newTransArr = tempArr;
					}
					else
					{
						count = 0;
						// When no deposit exists, every remaining row is reloaded once more and
						// the extra line appended at the end.
						newTransArr = new BrameviaTransaction[tempArr.Length+1];
						foreach (BrameviaTransaction _tran in tempArr)
						{
							newTransArr[count] = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
							newTransArr[count].load(_tran.TransactionID);
							count++;
						}
						newTransArr[count] = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
						newTransArr[count].PaymentTypeID=13;
						newTransArr[count].BankDate=pRes.DateCreated;
						newTransArr[count].DateCreated=pRes.DateCreated;
						newTransArr[count].DateEffective=pRes.DateCreated;
						newTransArr[count].Comments="Deposit Payment";
						newTransArr[count].Quantity=1;
						newTransArr[count].UnitPrice=tranAmount;
						newTransArr[count].Amount=tranAmount;
					}

					return newTransArr;
				}
			}
			return tmpTrans;
		}

		public bool cancelTransaction(string pReason)
		{
			return cancelTransaction(pReason,false);
		}

		/// <summary>
		/// Reverses a row: loads the stored copy and, unless it is already cancelled or, without
		/// pChangeInvoice, invoiced, inserts a copy with the amount and all five taxes negated
		/// whose CancelTransactionID points at the original. The original is then updated to point
		/// at the reversal, so both drop out of active totals and 100 with -100 nets to nothing.
		/// Linked commission is then unwound and the balances of both reservations recalculated.
		/// Returns false when nothing was reversed.
		/// </summary>
		public bool cancelTransaction(string pReason, bool pChangeInvoice)
		{
			string updateStr = "";
			OleDbConnection con;
			OleDbCommand cmd;
		 	
			BrameviaTransaction sdTransaction = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			int tranCommID;
			if (sdTransaction.load(this.TransactionID))
			{
				if (sdTransaction.CancelTransactionID<=0)
				{
					if (!pChangeInvoice)
						if (sdTransaction.isOnInvoice()) return false;

					//Reverse all amounts...
					sdTransaction.Amount = sdTransaction.Amount * -1;
					sdTransaction.Tax1 = sdTransaction.Tax1 * -1;
					sdTransaction.Tax2 = sdTransaction.Tax2 * -1;
					sdTransaction.Tax3 = sdTransaction.Tax3 * -1;
					sdTransaction.Tax4 = sdTransaction.Tax4 * -1;
					sdTransaction.Tax5 = sdTransaction.Tax5 * -1;
					sdTransaction.DateChanged = DateTime.Now;
					sdTransaction.ChangeByUserID = SdlUsers.ActiveUser.UserID;
					sdTransaction.ChangeReason = pReason;
					sdTransaction.CancelTransactionID = this.TransactionID;
					// saveNew sees CancelTransactionID set, so it skips the payment sign flip, the
					// effective-date check and the receipt.
					if (sdTransaction.saveNew(sdTransaction.AccountID,sdTransaction.ReservationID,sdTransaction.ProductID,sdTransaction.PaymentTypeID,sdTransaction.IsCashSale))
					{
						con = SdlDB.newConnection();

						try
						{
							updateStr = "UPDATE SdTransactions SET Cancel_TransactionID=" + sdTransaction.TransactionID +
								",DateChanged=?,Change_UserID=" + SdlUsers.ActiveUser.UserID + 
								",ChangeReason=" + SdlDB.SQLString(pReason,true);
							// The IS NULL guard leaves an original that is already linked
							// unchanged; the reversal row has been inserted either way.
							updateStr += " WHERE TransactionID=" + this.TransactionID + " AND Cancel_TransactionID IS NULL";
				            
							con.Open();
							cmd = new OleDbCommand(updateStr,con);
							cmd.Parameters.Add ("DateChanged",OleDbType.Date).Value = System.DateTime.Now;
							cmd.ExecuteNonQuery();
							con.Close();
					
							// A commission row with a source clears the source's CommissionPaid
							// flag; any other row cancels the commission raised against it,
							// recursively through this same method.
							if (this.CommTransID>0) //Check if we are reversing a comm trans, then set the comm paid boolean to false
							{
								if(sdTransaction.load(CommTransID))
								{
									sdTransaction.updateCommPaid(false);
								}
							}
							else //Reverse comm if already raised...
							{
								tranCommID = checkForCommission(this.TransactionID);
								if(tranCommID>0)
								{
									if(sdTransaction.load(tranCommID))
									{
										sdTransaction.cancelTransaction(pReason);
									}
								}
							}

							// sdTransaction may have been reloaded with the source or commission
							// row above, so its ReservationID here is that of the last row loaded
							// into it.
							if (sdTransaction.ReservationID == mReservationID)
							{
								updateBalances(mReservationID);
							}
							else
							{
								updateBalances(mReservationID);
								updateBalances(sdTransaction.mReservationID);
							}

							return true;
						}
						catch (Exception exp)
						{
							con.Close();
							throw new Exception("Could not update the transaction",exp);
						}
					}
				}
			}
			return false;
		}
		
		public bool editTransaction(string pReason)
		{
			return editTransaction(pReason, false);
		}

		/// <summary>
		/// Commits edits to this object as a reversal plus a new row: the stored copy is loaded and
		/// compared, and when they differ the stored row is cancelled and this object inserted
		/// through create under a new TransactionID. Editing a charge from 100 to 120 leaves 100,
		/// -100 and 120, with only 120 active. When nothing changed or the cancel is refused, no
		/// rows are written and false is returned.
		/// </summary>
		public bool editTransaction(string pReason, bool pChangeInvoice)
		{
			//Description: Helper function to edit transaction without creating transaction trails (when things are unchanged)
		
			BrameviaTransaction tmpTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
			if (tmpTran.load(TransactionID))
			{
				//Do not save to db if no changes were made...
				if (!compare(tmpTran))
				{
					bool isInv = tmpTran.isOnInvoice();
					if (tmpTran.cancelTransaction(pReason,pChangeInvoice))
					{
						int oldID = this.TransactionID;
						// The original reservation is kept, defaulting to the current one; the
						// cash-sale flag survives only while the row has no reservation, account
						// or contact, since saveTranQuote would otherwise clear those.
						bool result = create(mAccountID,mReservationID,(mOriginalReservationID<=0) ? mReservationID : mOriginalReservationID,mProductID,mPaymentTypeID,(mIsCashSale && mReservationID<=0 && mAccountID<=0 && mContactID<=0),false,false,false);
						int newID = this.TransactionID;

						// With pChangeInvoice, invoice links move from the old ID to the new one
						// so the invoice follows the reissued row.
						if (isInv && pChangeInvoice) 
						{
							BrameviaInvoice.changeInvoiceTransaction(oldID,newID);
						}
						return result;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when every listed property matches. CashUpTranID is compared by reference, and
		/// UnitPrice, the tax percentages, OriginalAccountID and CRSPaymentNo are not compared, so
		/// changing only those makes editTransaction write nothing.
		/// </summary>
		public bool compare(BrameviaTransaction pTran)
		{
			if	(AccountID != pTran.AccountID ||
				ContactID != pTran.ContactID ||
				Amount != pTran.Amount ||
				CancelTransactionID != pTran.CancelTransactionID ||
				CashUpTranID != pTran.CashUpTranID ||
				ChangeByUserID != pTran.ChangeByUserID ||
				ChangeReason != pTran.ChangeReason ||
				Comments != pTran.Comments ||
				CommissionPaid != pTran.CommissionPaid ||
				CommTransID != pTran.CommTransID ||
				ConfResID != pTran.ConfResID ||
				CreditNoteID != pTran.CreditNoteID ||
				DateChanged != pTran.DateChanged ||
				BankDate != pTran.BankDate ||
				DateCreated != pTran.DateCreated ||
				DateEffective != pTran.DateEffective ||
				ExpenseTypeID != pTran.ExpenseTypeID ||
				ExportDate != pTran.ExportDate ||
				InvoiceID != pTran.InvoiceID ||
				InvRecp != pTran.InvRecp ||
				IsCancelled != pTran.IsCancelled ||
				IsCashSale != pTran.IsCashSale ||
				IsDeposit != pTran.IsDeposit ||
				IsExpense != pTran.IsExpense ||
				IsIncome != pTran.IsIncome ||
				IsOpenBalance != pTran.IsOpenBalance ||
				IsPOSPrinted != pTran.IsPOSPrinted ||
				IsTransferred != pTran.IsTransferred ||
				LevyID != pTran.LevyID ||
				OriginalReservationID != pTran.OriginalReservationID ||
				PackageID != pTran.PackageID ||
				PaymentTypeID != pTran.PaymentTypeID ||
				POSComment != pTran.POSComment ||
				PosTabID != pTran.PosTabID ||
				ProductID != pTran.ProductID ||
				Quantity != pTran.Quantity ||
				ReceiptID != pTran.ReceiptID ||
				RefundAmount != pTran.RefundAmount ||
				RefundComments != pTran.RefundComments ||
				RefundDate != pTran.RefundDate ||
				RefundID != pTran.RefundID ||
				RefundUserID != pTran.RefundUserID ||
				ReservationID != pTran.ReservationID ||
				Tax1 != pTran.Tax1 ||
				Tax1ID != pTran.Tax1ID ||
				Tax2 != pTran.Tax2 ||
				Tax2ID != pTran.Tax2ID ||
				Tax3 != pTran.Tax3 ||
				Tax3ID != pTran.Tax3ID ||
				Tax4 != pTran.Tax4 ||
				Tax4ID != pTran.Tax4ID ||
				Tax5 != pTran.Tax5 ||
				Tax5ID != pTran.Tax5ID ||
				TomsaTransID != pTran.TomsaTransID ||
				TransactionID != pTran.TransactionID ||
				TransactionType != pTran.TransactionType ||
				UserID != pTran.UserID ||
				VenueID != pTran.VenueID
				)
			{
				return false;
			}
			else
				return true;
		}
		#endregion Public Methods
	}
}
