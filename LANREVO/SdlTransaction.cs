/*
 * Models one ledger row of SdTransactions (a charge, payment or expense on a reservation) and
 * holds the static routines that create, reverse, move and total such rows. A row's amount is
 * never rewritten: Save inserts a new row each time, and cancellations and edits insert a
 * reversing copy with the negated amount, then mark the original through Cancel_TransactionID, so
 * both rows drop out of every query that filters on Cancel_TransactionID IS NULL. Accommodation
 * charging runs from ChargeAccommodation into generateRoomCharges, which first cancels earlier
 * accommodation rows, then builds room, child and package rows through getRoomCharge,
 * generateRoomTranLevies and chargePackageProduct, saves them and ends with ChargeCommission.
 * After saves and cancels, UpdateBalances re-sums the reservation and writes its guest and account
 * balances. Instance loaders fill the object they are called on and clone it per row, which is why
 * callers run them on throwaway instances.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;

namespace LANREVO {
	/// <summary>
	/// IDs use -1 for unset, and the code treats zero or below as absent: Save refuses a
	/// reservation ID of zero or below, OnInvoice needs InvoiceID above 0 and IsCancelled needs
	/// CancelTransactionID above 0. The class is marked serializable, as is its nested report
	/// struct.
	/// </summary>
	[Serializable]
	public class SdlTransaction {
		//Primary Keys - set by load/save
		int mTransactionID = -1;

		//Relationships - set by load/save
		int mChannelID = -1;
		/// <summary>
		/// Reservation whose balance the amount counts toward, since CalcReservationBalance sums by
		/// this column. For group bookings charged to the master room it holds the master's
		/// reservation ID (the group ID), while Original_Row_ReservationID keeps the booking the
		/// charge came from.
		/// </summary>
		int mRow_ReservationID = -1;
		int mOriginal_Row_ReservationID = -1;  //If new reservations containing multiple bookings, a transaction might originally be saved under a different reservation than for what it is taken (i.e. master booking, no transactions are saved to, in group reservations) - set by load
		int mVenueID = -1;
		int mProductID = -1;
		int mPaymentTypeID = -1;
		int mUserID = -1;

		//Members
		RateType mRatePriceType;
		/// <summary>
		/// Splits the ledger in two: false rows make up the guest balance and true rows the account
		/// balance in CalcReservationBalance, and TransferAllTransactions flips this flag to move
		/// rows between the two.
		/// </summary>
		bool mOnAccount = false;
		DateTime mBankDate = DateTime.Now;  //auto-formatted on save, as CRS only uses dates
		DateTime mDateCreated = DateTime.Now;
		DateTime mDateEffective = DateTime.Now.Date;  //auto-formatted on save, as CRS only uses dates
		DateTime mDateChanged = DateTime.Now;
		string mChangeReason = "";
		int mChangeByUserID = -1;
		string mExtraProductName = "";
		string mExtraProductDescription = "";
		string mExtraProductTypeName = "";
		string mComments = "";
		/// <summary>
		/// Divisor for the unit price. Save raises any value of zero or below to 1 before dividing,
		/// and getRoomCharge hands it 0 for per-unit room rows.
		/// </summary>
		short mQuantity = 1;
		decimal mAmount = 0;
		decimal mUnitPrice = 0;
		/// <summary>
		/// Tax portion contained within Amount, not added on top of it. A value of 0 is read as not
		/// yet calculated: the Tax getter and LoadTransactions recompute it with calcTax, and Save
		/// recomputes it on every insert.
		/// </summary>
		decimal mTax = 0;
		int mExpenseTypeID = -1;
		/// <summary>
		/// Links a row and its reversal in both directions: CancelTransaction inserts the reversal
		/// with this set to the original's ID, then updates the original to point at the reversal.
		/// Both rows therefore count as cancelled and are left out of balances and of loads that
		/// filter on Cancel_TransactionID IS NULL.
		/// </summary>
		int mCancelTransactionID = -1;

		short mAdults = 0;
		short mChild1 = 0;
		short mChild2 = 0;
		short mChild3 = 0;
		short mNights = 1;
		/// <summary>
		/// Tax rate as a percentage, e.g. 15 for 15%. Save overwrites it with its pTaxPerc
		/// argument, so a value set beforehand only matters to code that reads it before the save,
		/// such as generateRoomTranLevies.
		/// </summary>
		double mTaxPerc = 0;
		bool mIsAccommodation = false;
		/// <summary>
		/// Filled only by LoadTransactions, from the first active invoice (Cancel_UserID null) of
		/// the same venue and reservation that links this transaction; other paths leave it at -1,
		/// which keeps OnInvoice false.
		/// </summary>
		int mInvoiceID = -1;
		/// <summary>
		/// Levy amounts held inside Amount: calcTax removes their sum from Amount before extracting
		/// tax, and the ShowHotelLevies rule adds them into Amount when charges are built.
		/// </summary>
		decimal mLevy1Total = 0;
		decimal mLevy2Total = 0;

		int mRateNameID = -1;
		/// <summary>
		/// -1 means the row has no rule of its own; getLevyRateType then supplies the venue's levy
		/// 1 rate type when Save writes the LevyRule column.
		/// </summary>
		int mLevyRule = -1;
		int mPMSProductID = -1;
		string mEresTranNumber = string.Empty;

		/// <summary>
		/// Numeric values are the stored PaymentTypeID values, so they can't be renumbered; the
		/// gaps are IDs this class doesn't name. Any positive payment type makes a row a payment,
		/// which Save turns negative.
		/// </summary>
		public enum PaymentTypes {
			Cash = 1,
			CreditCard = 2,
			Cheque = 3,
			BankTransfer = 4,
			DebitCard = 7,
			eCommerce = 11,
			InternetCC = 12
		}



		/// <summary>
		/// Negative pseudo product ID for cancellation fees, which IsProduct accepts alongside
		/// positive IDs and CancelAllTransactions can filter out.
		/// </summary>
		public enum Products {
			CancellationFee = -2
		}

		/// <summary>
		/// Stored ExpenseTypeID values. Commissions marks the negative trade-discount rows that
		/// ChargeCommission creates, and reverseCommission, TransferAllTransactions and
		/// TransferGroupTransactions select rows by it.
		/// </summary>
		public enum ExpenseTypes {
			Refund = 1
			,
			Commissions = 2
			,Promotions = 3
			,Staff = 4
			,Discount = 5
			,CommissionsPaid = 6
            ,Purchases = 7
			,WriteOffCredit = 14
			,WriteOffDebit = 15
			,DepositBalanceDue = 21
			,Consumable = 23
		}

		/// <summary>
		/// Stored as RatePriceTypeID and cast straight back from the integer on load; new instances
		/// start at PerUnit.
		/// </summary>
		public enum RateType {
			PerUnit = 1
			,
			PerPerson = 2
			,SingleAdult = 3
			,PerAdultSharing = 4
			,ExtraAdult = 5
		}

		/// <summary>
		/// Maps a payment type ID to display text used in comments. IDs outside the switch,
		/// including -1, return the initial "Cash".
		/// </summary>
		public static string GetPaymentTypeText(int pPaymentTypeID) {
			string s = "Cash";

			switch (pPaymentTypeID) {
                case (int)PaymentTypes.Cash:
					s = "Cash";

					break;

                case (int)PaymentTypes.CreditCard:
					s = "Credit Card";

					break;

                case (int)PaymentTypes.Cheque:
					s = "Cheque";

					break;

                case (int)PaymentTypes.BankTransfer:
					s = "Bank Transfer";

					break;

                case (int)PaymentTypes.DebitCard:
					s = "Debit Card";

					break;

                case (int)PaymentTypes.eCommerce:
					s = "eCommerce";

					break;

                case (int)PaymentTypes.InternetCC:
					s = "Internet Payment";

					break;
				
			}

			return s;
		}

		/// <summary>
		/// Same mapping for expense types, except that unknown IDs give an empty string.
		/// </summary>
		public static string GetExpenseTypeText(int pExpenseTypeID) {
			string s = "";

			switch (pExpenseTypeID) {
                case (int)ExpenseTypes.Refund:
					s = "Refund";

					break;

                case (int)ExpenseTypes.Commissions:
					s = "Commissions";

					break;

                case (int)ExpenseTypes.Promotions:
					s = "Promotions";
					break;

                case (int)ExpenseTypes.Staff:
					s = "Staff";
					break;

                case (int)ExpenseTypes.Discount:
					s = "Discount";
					break;

                case (int)ExpenseTypes.CommissionsPaid:
					s = "Commissions Paid";

					break;

                case (int)ExpenseTypes.Purchases:
					s = "Purchases";
					break;

                case (int)ExpenseTypes.WriteOffCredit:
					s = "Write Off - Credit";

					break;

                case (int)ExpenseTypes.WriteOffDebit:
					s = "Write Off - Debit";

					break;

                case (int)ExpenseTypes.DepositBalanceDue:
					s = "Deposit Balance Due";

					break;

                case (int)ExpenseTypes.Consumable:
					s = "Consumable";

					break;
				
			}

			return s;
		}

        public int RateNameID {
            get {
                return mRateNameID;
            }

            set {
                mRateNameID = value;
            }
        }

		public decimal Levy1Total {
			get {
				return mLevy1Total;
			}

			set {
				mLevy1Total = value;
			}
		}

		public decimal Levy2Total {
			get {
				return mLevy2Total;
			}

			set {
				mLevy2Total = value;
			}
		}

		/// <summary>
		/// Combined levy amount; calcTax subtracts it from Amount before extracting tax.
		/// </summary>
		public decimal LevyTotal {
			get {
				return mLevy1Total + mLevy2Total;
			}
		}

		/// <summary>
		/// Extracts the tax contained in a tax-inclusive levy and rounds it half away from zero to
		/// cents. With Levy1Total 115 and TaxPerc 15: 115 × 15 / 115 = 15.00.
		/// </summary>
		public decimal Levy1Taxes {
			get {
				return decimal.Round((this.mLevy1Total * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
			}
		}

		public decimal Levy2Taxes {
			get {
				return decimal.Round((this.mLevy2Total * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
			}
		}

		/// <summary>
		/// Rounds once on the sum, so it can differ by a cent from Levy1Taxes plus Levy2Taxes:
		/// levies of 1.05 each at 15% give 0.14 + 0.14 = 0.28 separately but 2.10 × 15 / 115 =
		/// 0.2739, rounded to 0.27, combined.
		/// </summary>
		public decimal LevyTaxes {
			get {
				return decimal.Round(((this.mLevy1Total + this.mLevy2Total) * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
			}
		}

		/// <summary>
		/// True only when a load found an active invoice; CancelTransaction refuses invoiced rows
		/// unless its check is turned off, and the transfer routines skip them.
		/// </summary>
		public bool OnInvoice {
			get {
				return mInvoiceID > 0;
			}
		}

		public int InvoiceID {
			get {
				return mInvoiceID;
			}
		}

		public double TaxPerc {
			get {
				return mTaxPerc;
			}

			set {
				mTaxPerc = value;
			}
		}

		public bool IsAccommodation {
			get {
				return mIsAccommodation;
			}

			set {
				mIsAccommodation = value;
			}
		}

		public RateType RatePriceType {
			get {
				return mRatePriceType;
			}

			set {
				mRatePriceType = value;
			}
		}

		public int ChannelID {
			get {
				return mChannelID;
			}

			set {
				mChannelID = value;
			}
		}

		public short Adults {
			get {
				return mAdults;
			}

			set {
				mAdults = value;
			}
		}

		public short Child1 {
			get {
				return mChild1;
			}

			set {
				mChild1 = value;
			}
		}

		public short Child2 {
			get {
				return mChild2;
			}

			set {
				mChild2 = value;
			}
		}

		public short Child3 {
			get {
				return mChild3;
			}

			set {
				mChild3 = value;
			}
		}

		public short Nights {
			get {
				return mNights;
			}

			set {
				mNights = value;
			}
		}

		public int TransactionID {
			get {
				return mTransactionID;
			}

			set {
				mTransactionID = value;
			}
		}

		public int ChangeByUserID {
			get {
				return mChangeByUserID;
			}

			set {
				mChangeByUserID = value;
			}
		}

		public int Row_ReservationID {
			get {
				return mRow_ReservationID;
			}

			set {
				mRow_ReservationID = value;
			}
		}

		public int Original_Row_ReservationID {
			get {
				return mOriginal_Row_ReservationID;
			}

			set {
				mOriginal_Row_ReservationID = value;
			}
		}

		public int VenueID {
			get {
				return mVenueID;
			}

			set {
				mVenueID = value;
			}
		}

		/// <summary>
		/// A row counts as a product sale when ProductID is positive or equals the cancellation-fee
		/// constant; the default -1 does not. Save accepts a row as a product, a payment or an
		/// expense.
		/// </summary>
		public bool IsProduct {
			get {
				if (mProductID > 0 || mProductID == (int)Products.CancellationFee)
					return true;
				else
					return false;
			}
		}

		public int ProductID {
			get {
				return mProductID;
			}

			set {
				mProductID = value;
			}
		}

		public int PaymentTypeID {
			get {
				return mPaymentTypeID;
			}

			set {
				mPaymentTypeID = value;
			}
		}

		public int UserID {
			get {
				return mUserID;
			}

			set {
				mUserID = value;
			}
		}

		public bool OnAccount {
			get {
				return mOnAccount;
			}

			set {
				mOnAccount = value;
			}
		} 

		public short Quantity {
			get {
				return mQuantity;
			}

			set {
				mQuantity = value;
			}
		} 

		public DateTime BankDate {
			get {
				return mBankDate;
			}

			set {
				mBankDate = value;
			}
		} 

		public DateTime DateCreated {
			get {
				return mDateCreated;
			}

			set {
				mDateCreated = value;
			}
		} 

		public DateTime DateEffective {
			get {
				return mDateEffective;
			}

			set {
				mDateEffective = value;
			}
		} 

		public DateTime DateChanged {
			get {
				return mDateChanged;
			}

			set {
				mDateChanged = value;
			}
		} 

		public string ChangeReason {
			get {
				return mChangeReason;
			}

			set {
				mChangeReason = value;
			}
		} 

		public string Comments {
			get {
				return mComments;
			}

			set {
				mComments = value;
			}
		}

		public string ExtraProductName {
			get {
				return mExtraProductName;
			}

			set {
				mExtraProductName = value;
			}
		} 

		public string ExtraProductDescription {
			get {
				return mExtraProductDescription;
			}

			set {
				mExtraProductDescription = value;
			}
		} 

		public string ExtraProductTypeName {
			get {
				return mExtraProductTypeName;
			}

			set {
				mExtraProductTypeName = value;
			}
		} 

		public decimal Amount {
			get {
				return mAmount;
			}

			set {
				mAmount = value;
			}
		}


		/// <summary>
		/// Lazily derives and keeps Amount / Quantity when no unit price is stored, so 300 over a
		/// quantity of 3 gives 100. Because zero means unset, a genuine zero unit price is derived
		/// again on each read.
		/// </summary>
		public decimal UnitPrice {
			get {
				if (mUnitPrice == 0) {
					mUnitPrice = mAmount / mQuantity;
				}

				return mUnitPrice;
			}

			set {
				mUnitPrice = value;
			}
		}

		/// <summary>
		/// Same lazy rule for tax: when the stored tax is 0 it is recalculated from the current
		/// Amount, levies and TaxPerc, and the result is kept.
		/// </summary>
		public decimal Tax {
			get {
				if (mTax == 0) {
					calcTax();
				}

				return mTax;
			}

			set {
				mTax = value;
			}
		}

		public int ExpenseTypeID {
			get {
				return mExpenseTypeID;
			}

			set {
				mExpenseTypeID = value;
			}
		}

		public int CancelTransactionID {
			get {
				return mCancelTransactionID;
			}

			set {
				mCancelTransactionID = value;
			}
		}

		/// <summary>
		/// True on a cancelled original and on its reversal, since both carry a positive
		/// CancelTransactionID. Save checks this so that the reversal of a payment is not negated
		/// again.
		/// </summary>
		public bool IsCancelled {
			get {
				if (mCancelTransactionID > 0) {
					return true;
				}

				return false;
			}

		}


		
		public int LevyRule {
			get {
				return mLevyRule;
			}

			set {
				mLevyRule = value;
			}
		}

		public int PMSProductID {
			get {
				return mPMSProductID;
			}

			set {
				mPMSProductID = value;
			}
		}

		public string EresTranNumber {
			get {
				return mEresTranNumber;
			}

			set {
				mEresTranNumber = value;
			}
		}


		
		/// <summary>
		/// A new instance gets today's dates, quantity 1, nights 1 and -1 for every ID; loaders use
		/// such throwaway instances because LoadTransactions overwrites the fields of the object it
		/// runs on.
		/// </summary>
		public SdlTransaction() {
			initNew();
		}

		/// <summary>
		/// Runs after the field initializers, so its values are the ones a new instance ends up
		/// with; a changed default must be changed here to take effect. Dates come from the clock
		/// at construction, with the time part dropped from DateEffective.
		/// </summary>
		void initNew() {
			mTransactionID = -1;
			mRatePriceType = RateType.PerUnit;
			mChannelID = -1;
			mRow_ReservationID = -1;
			mOriginal_Row_ReservationID = -1;
			mVenueID = -1;
			mProductID = -1;
			mPaymentTypeID = -1;
			mUserID = -1;
			mOnAccount = false;
			mBankDate = DateTime.Now;
			mDateCreated = DateTime.Now;
			mDateEffective = DateTime.Now.Date;
			mDateChanged = DateTime.Now;
			mChangeReason = "";
			mChangeByUserID = -1;

			mComments = "";
			mExtraProductName = "";
			mExtraProductDescription = "";
			mExtraProductTypeName = "";
			mQuantity = 1;
			mAmount = 0;
			mUnitPrice = 0;
			mTax = 0;
			mExpenseTypeID = -1;
			mCancelTransactionID = -1;
			mAdults = 0;
			mChild1 = 0;
			mChild2 = 0;
			mChild3 = 0;
			mNights = 1;
			mIsAccommodation = false;
			mInvoiceID = -1;
			mLevy1Total = 0;
			mLevy2Total = 0;
			mRateNameID = -1;
			mLevyRule = -1;
			mPMSProductID = -1;
			mEresTranNumber = string.Empty;
		}

		/// <summary>
		/// Loads one row by ID into this instance and reports whether it was found. The fields hold
		/// that row afterwards because LoadTransactions reads every row into this object before
		/// cloning it.
		/// </summary>
		public bool Load(int pTranID) {
			return LoadTransactions("WHERE SdTransactions.TransactionID=" + pTranID.ToString()) != null;
		}

		
	

		/// <summary>
		/// Overload with no ordering; the clause must start with WHERE, as it is appended raw after
		/// FROM SdTransactions.
		/// </summary>
		public SdlTransaction[] LoadTransactions(string whereClause) {
			return LoadTransactions(whereClause, "");
		}

		/// <summary>
		/// Returns null for an empty clause or when countRows finds nothing, otherwise an array
		/// sized by that count. Each row is read into this instance's own fields, backfilled, and
		/// copied out with MemberwiseClone, so after the call this object holds the last row read.
		/// If fewer rows come back than were counted, the leftover slots keep fresh default
		/// instances; rows beyond the count are dropped by the index guard.
		/// </summary>
		public SdlTransaction[] LoadTransactions(string whereClause, string orderBy) {
			if ((whereClause.Length <= 0))
				return null;

			SqlConnection myConnection = SdlDB.newConnection();
			int rows = SdlDB.countRows("SdTransactions", whereClause, myConnection);
			if (rows <= 0)
				return null;

			// Pre-filled with defaults so no slot is null even when the reader returns fewer rows
			// than were counted.
			SdlTransaction[] transLoad = new SdlTransaction[rows];
			for (int i = 0; i < rows; i++) {
				transLoad[i] = new SdlTransaction();
			}

			
			try {
				// The column order fixes the reader indexes used below. Index 20 (LevyID) and 30
				// (Levy_SourceID) are selected but not read, 29 is the active-invoice lookup, and
				// 36 to 38 are the product code, description and type.
				string sql = "SELECT SdTransactions.TransactionID,SdTransactions.RatePriceTypeID,SdTransactions.ChannelID,SdTransactions.Row_ReservationID,SdTransactions.VenueID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.UserID,SdTransactions.OnAccount,SdTransactions.BankDate,SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.DateChanged,SdTransactions.ChangeReason,SdTransactions.Change_UserID,SdTransactions.Comments,SdTransactions.Quantity,SdTransactions.Amount,SdTransactions.UnitPrice,SdTransactions.Tax,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.Cancel_TransactionID,SdTransactions.Adults,SdTransactions.Child1,SdTransactions.Child2,SdTransactions.Child3,SdTransactions.TaxPerc,SdTransactions.IsAccommodation,(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction AS sx WHERE sx.TransactionID = SdTransactions.TransactionID and sx.VenueID = SdTransactions.VenueID AND sx.InvoiceID IN (SELECT i.InvoiceID FROM SdInvoices AS i WHERE i.Cancel_UserID IS NULL and i.VenueID = SdTransactions.VenueID AND i.Row_ReservationID = SdTransactions.Row_ReservationID)),SdTransactions.Levy_SourceID,SdTransactions.Levy1Total,SdTransactions.Levy2Total,SdTransactions.Original_Row_ReservationID,SdTransactions.RateNameID,SdTransactions.Nights,(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),SdTransactions.LevyRule,SdTransactions.PMSProductID FROM SdTransactions " + whereClause + " " + orderBy;
				myConnection.Open();
				SqlCommand myCommand = new SqlCommand(sql, myConnection);
				SqlDataReader myReader = myCommand.ExecuteReader();
				int i = 0;
				while (myReader.Read()) {
					mTransactionID = myReader.GetInt32(0);
					// Columns read directly with GetInt32, GetDateTime and GetInt16 must hold
					// values; nullable ones go through the SdlDB helpers or IsDBNull checks that
					// fall back to 0, an empty string or false.
					mRatePriceType = (RateType)myReader.GetInt32(1);
					mChannelID = SdlDB.SQLGetId(myReader, 2);
					mRow_ReservationID = SdlDB.SQLGetId(myReader, 3);
					mVenueID = SdlDB.SQLGetId(myReader, 4);
					mProductID = SdlDB.SQLGetId(myReader, 5);
					mPaymentTypeID = SdlDB.SQLGetId(myReader, 6);
					mUserID = SdlDB.SQLGetId(myReader, 7);
					mOnAccount = (!myReader.IsDBNull(8) && myReader.GetBoolean(8));
					mBankDate = myReader.GetDateTime(9);
					mDateCreated = myReader.GetDateTime(10);
					mDateEffective = myReader.GetDateTime(11);
					mDateChanged = myReader.GetDateTime(12);
					mChangeReason = (myReader.IsDBNull(13) ? "" : myReader.GetString(13).Trim());
					mChangeByUserID = SdlDB.SQLGetId(myReader, 14);
					mComments = (myReader.IsDBNull(15) ? "" : myReader.GetString(15).Trim());
					mQuantity = myReader.GetInt16(16);
					mAmount = myReader.GetDecimal(17);
					mUnitPrice = SdlDB.SQLGetDecimal(myReader, 18);
					mTax = (myReader.IsDBNull(19) ? 0 : myReader.GetDecimal(19));
					mExpenseTypeID = SdlDB.SQLGetId(myReader, 21);
					mCancelTransactionID = SdlDB.SQLGetId(myReader, 22);
					mAdults = Convert.ToInt16(myReader.IsDBNull(23) ? 0 : myReader.GetInt16(23));
					mChild1 = Convert.ToInt16(myReader.IsDBNull(24) ? 0 : myReader.GetInt16(24));
					mChild2=Convert.ToInt16(myReader.IsDBNull(25) ? 0 : myReader.GetInt16(25));
					mChild3=Convert.ToInt16(myReader.IsDBNull(26) ? 0 : myReader.GetInt16(26));
					mTaxPerc = Convert.ToDouble(myReader.IsDBNull(27) ? 0 : myReader.GetDouble(27));
					mIsAccommodation = (!myReader.IsDBNull(28) && myReader.GetBoolean(28));
					mInvoiceID = SdlDB.SQLGetId(myReader, 29);
					mLevy1Total = SdlDB.SQLGetDecimal(myReader, 31);
					mLevy2Total = SdlDB.SQLGetDecimal(myReader, 32);
					mOriginal_Row_ReservationID = SdlDB.SQLGetId(myReader, 33);
					mRateNameID = SdlDB.SQLGetId(myReader, 34);
					// A null night count falls back to 1, matching a new instance.
					mNights = Convert.ToInt16(myReader.IsDBNull(35) ? 1 : myReader.GetInt16(35));

					// These come from SdProducts; rows with no matching product, such as payments
					// and expenses, get "Unknown".
					mExtraProductName = (myReader.IsDBNull(36) ? "Unknown" :myReader.GetString(36).Trim());
					mExtraProductDescription = (myReader.IsDBNull(37) ? "Unknown" :myReader.GetString(37).Trim());
					mExtraProductTypeName = (myReader.IsDBNull(38) ? "Unknown" : myReader.GetString(38).Trim());
					mLevyRule = SdlDB.SQLGetId(myReader, 39);
					mPMSProductID = SdlDB.SQLGetId(myReader, 40);
					


					// Rows saved without an original reservation are treated as originating from
					// the reservation they are charged to, so lookups keyed on
					// Original_Row_ReservationID still find them.
					if (mOriginal_Row_ReservationID <= 0) {
						mOriginal_Row_ReservationID = mRow_ReservationID;
					}


					// Backfills unit price and tax the same way as the property getters, so the
					// clones carry values even for rows stored with zeros.
					if (mUnitPrice == 0) {
						mUnitPrice = mAmount / mQuantity;
					}

					if (mTax == 0) {
						calcTax();
					}

					// MemberwiseClone copies the fields just read, so each array slot is a
					// separate object; the guard stops at the counted size if more rows arrive
					// than countRows reported.
					if ((i < transLoad.Length)) {
						transLoad[i] = (SdlTransaction)this.MemberwiseClone();
						i++;
					} else 
						break;
				}
				myReader.Close();
				myConnection.Close();
			} catch (Exception ex) {
				myConnection.Close();
				SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
				if (!String.IsNullOrEmpty(ex.Message)) {
					if (ex.Message.Contains("Data is Null")) {
						SdlDB.WriteLog("TransactionID = " + mTransactionID + " RatePriceType = " + mRatePriceType + " ChannelID = " + mChannelID, mVenueID, SdlDB.LogType.System, false);
					}
				}
				throw new Exception("Could not load the transactions", ex);
			}

			return transLoad;
		}

		 
		/// <summary>
		/// Static variant that loads every transaction of a venue into the ref array through the
		/// property setters. Its select omits the invoice and Levy_SourceID columns, so indexes
		/// from 29 on sit two lower than in LoadTransactions, InvoiceID stays -1 and tax is not
		/// backfilled here; the Tax getter does that on first read. Returns true once the array is
		/// built, including an empty array for a venue with no rows.
		/// </summary>
		public static bool loadAllTransactions(int pVenueID, ref SdlTransaction[] pTransLoad) {
			SqlConnection myConnection = SdlDB.newConnection();

			pTransLoad = null;
			string whereClause = "WHERE VenueID=" + pVenueID;
			int rows = SdlDB.countRows("SdTransactions", whereClause, myConnection);

			pTransLoad = new SdlTransaction[rows];
			for (int i = 0; i < rows; i++) {
				pTransLoad[i] = new SdlTransaction();
			}


			try {
				string sql = "SELECT SdTransactions.TransactionID,SdTransactions.RatePriceTypeID,SdTransactions.ChannelID,SdTransactions.Row_ReservationID,SdTransactions.VenueID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.UserID,SdTransactions.OnAccount,SdTransactions.BankDate,SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.DateChanged,SdTransactions.ChangeReason,SdTransactions.Change_UserID,SdTransactions.Comments,SdTransactions.Quantity,SdTransactions.Amount,SdTransactions.UnitPrice,SdTransactions.Tax,SdTransactions.LevyID,SdTransactions.ExpenseTypeID,SdTransactions.Cancel_TransactionID,SdTransactions.Adults,SdTransactions.Child1,SdTransactions.Child2,SdTransactions.Child3,SdTransactions.TaxPerc,SdTransactions.IsAccommodation,SdTransactions.Levy1Total,SdTransactions.Levy2Total,SdTransactions.Original_Row_ReservationID,SdTransactions.RateNameID,SdTransactions.Nights,(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID),SdTransactions.LevyRule,SdTransactions.PMSProductID FROM SdTransactions " + whereClause;
				myConnection.Open();
				SqlCommand myCommand = new SqlCommand(sql, myConnection);
				SqlDataReader myReader = myCommand.ExecuteReader();
				int i = 0;
				while (myReader.Read()) {
					pTransLoad[i].TransactionID = myReader.GetInt32(0);
					pTransLoad[i].RatePriceType = (RateType)myReader.GetInt32(1);
					pTransLoad[i].ChannelID = myReader.GetInt32(2);
					pTransLoad[i].Row_ReservationID = SdlDB.SQLGetId(myReader, 3);
					pTransLoad[i].VenueID = SdlDB.SQLGetId(myReader, 4);
					pTransLoad[i].ProductID = SdlDB.SQLGetId(myReader, 5);
					pTransLoad[i].PaymentTypeID = SdlDB.SQLGetId(myReader, 6);
					pTransLoad[i].UserID = SdlDB.SQLGetId(myReader, 7);
					pTransLoad[i].OnAccount = (!myReader.IsDBNull(8) && myReader.GetBoolean(8));
					pTransLoad[i].BankDate = myReader.GetDateTime(9);
					pTransLoad[i].DateCreated = myReader.GetDateTime(10);
					pTransLoad[i].DateEffective = myReader.GetDateTime(11);
					pTransLoad[i].DateChanged = myReader.GetDateTime(12);
					pTransLoad[i].ChangeReason = (myReader.IsDBNull(13) ? "" : myReader.GetString(13).Trim());
					pTransLoad[i].ChangeByUserID = SdlDB.SQLGetId(myReader, 14);
					pTransLoad[i].Comments = (myReader.IsDBNull(15) ? "" : myReader.GetString(15).Trim());
					pTransLoad[i].Quantity = myReader.GetInt16(16);
					pTransLoad[i].Amount = myReader.GetDecimal(17);
					pTransLoad[i].UnitPrice = SdlDB.SQLGetDecimal(myReader, 18);
					pTransLoad[i].Tax = (myReader.IsDBNull(19) ? 0 : myReader.GetDecimal(19));
					pTransLoad[i].ExpenseTypeID = SdlDB.SQLGetId(myReader, 21);
					pTransLoad[i].CancelTransactionID = SdlDB.SQLGetId(myReader, 22);
					pTransLoad[i].Adults = Convert.ToInt16(myReader.IsDBNull(23) ? 0 : myReader.GetInt16(23));
					pTransLoad[i].Child1 = Convert.ToInt16(myReader.IsDBNull(24) ? 0 : myReader.GetInt16(24));
					pTransLoad[i].Child2 = Convert.ToInt16(myReader.IsDBNull(25) ? 0 : myReader.GetInt16(25));
					pTransLoad[i].Child3 = Convert.ToInt16(myReader.IsDBNull(26) ? 0 : myReader.GetInt16(26));
					pTransLoad[i].TaxPerc = Convert.ToDouble(myReader.IsDBNull(27) ? 0 : myReader.GetDouble(27));
					pTransLoad[i].IsAccommodation = (!myReader.IsDBNull(28) && myReader.GetBoolean(28));
					pTransLoad[i].Levy1Total = SdlDB.SQLGetDecimal(myReader, 29);
					pTransLoad[i].Levy2Total = SdlDB.SQLGetDecimal(myReader, 30);
					pTransLoad[i].Original_Row_ReservationID = SdlDB.SQLGetId(myReader, 31);
					pTransLoad[i].RateNameID = SdlDB.SQLGetId(myReader, 32);
					pTransLoad[i].Nights = Convert.ToInt16(myReader.IsDBNull(33) ? 1 : myReader.GetInt16(33));

					pTransLoad[i].ExtraProductName = (myReader.IsDBNull(34) ? "Unknown" :myReader.GetString(34).Trim());
					pTransLoad[i].ExtraProductDescription = (myReader.IsDBNull(35) ? "Unknown" :myReader.GetString(35).Trim());
					pTransLoad[i].ExtraProductTypeName = (myReader.IsDBNull(36) ? "Unknown" : myReader.GetString(36).Trim());


					pTransLoad[i].LevyRule = SdlDB.SQLGetId(myReader, 37);
					pTransLoad[i].PMSProductID = SdlDB.SQLGetId(myReader, 38);


					if (pTransLoad[i].Original_Row_ReservationID <= 0) {
						pTransLoad[i].Original_Row_ReservationID = pTransLoad[i].Row_ReservationID;
					}

					if (pTransLoad[i].UnitPrice == 0) {
						pTransLoad[i].UnitPrice = pTransLoad[i].Amount / pTransLoad[i].Quantity;
					}



					if ((i < pTransLoad.Length)) {
						pTransLoad[i] = pTransLoad[i];
						i++;
					} else 
						break;
				}
				myReader.Close();
				myConnection.Close();
			} catch (Exception ex) {
				myConnection.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new Exception("Could not load the transactions", ex);
			}

			return pTransLoad != null;
		}

		/// <summary>
		/// Returns null for a non-positive transaction ID; otherwise loads every uncancelled
		/// commission row whose original reservation matches, which reverseCommission then cancels.
		/// </summary>
		public static SdlTransaction[] GetTranCommissionAndLevies(int pTranID, int pOriginal_Row_ReservationID) {
			SdlTransaction[] gatherTrans = null;
			string sql = "";

			if (pTranID <= 0)
				return gatherTrans;

			sql = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Original_Row_ReservationID=" + pOriginal_Row_ReservationID + " AND SdTransactions.ExpenseTypeID = " + (int)SdlTransaction.ExpenseTypes.Commissions + ")";
			
			SdlTransaction dummyTran = new SdlTransaction();
			// Standard ledger order shared by the reservation loaders: per reservation, guest rows
			// (OnAccount false) before account rows, then products, payments and expenses by
			// descending ID, then effective date.
			string ORDERB_BY = "ORDER BY SdTransactions.Row_ReservationID,SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
			gatherTrans = dummyTran.LoadTransactions(sql, ORDERB_BY);

			return gatherTrans;
		}
	

		/// <summary>
		/// Uncancelled rows charged to a reservation; GetOriginalResTrans instead selects rows that
		/// originated from it, and the two differ when group charges sit on the master room.
		/// </summary>
		public static SdlTransaction[] GetResTrans(int pRow_ReservationID) {
			return GetResTrans("Row_ReservationID", pRow_ReservationID);
		}

		public static SdlTransaction[] GetOriginalResTrans(int pRow_ReservationID) {
			return GetResTrans("Original_Row_ReservationID", pRow_ReservationID);
		}

		/// <summary>
		/// pField is placed into the SQL as a column name; the two public wrappers pass
		/// Row_ReservationID or Original_Row_ReservationID.
		/// </summary>
		private static SdlTransaction[] GetResTrans(string pField, int pRow_ReservationID) {
			string sql = "";

			sql = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions." + pField + "=" + pRow_ReservationID;

			SdlTransaction dummyTran = new SdlTransaction();
			string ORDERB_BY = "ORDER BY SdTransactions." + pField + ",SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
			return dummyTran.LoadTransactions(sql, ORDERB_BY);
		}

		/// <summary>
		/// Uncancelled rows charged to the given reservation or to any reservation whose
		/// CRS_GroupReservationID equals it, i.e. a whole group when given the master's ID.
		/// </summary>
		public SdlTransaction[] GetResTransAll(int pCRS_GroupReservationID) {
			string sql = "";

			sql = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Row_ReservationID=" + pCRS_GroupReservationID + " OR SdTransactions.Row_ReservationID IN (SELECT tmpR.Row_ReservationID FROM SdReservations AS tmpR WHERE tmpR.CRS_GroupReservationID=" + pCRS_GroupReservationID.ToString() + ")) " ;
			string ORDER_BY = "ORDER BY SdTransactions.Row_ReservationID,SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
			SdlTransaction aTransInfo = new SdlTransaction();
			return aTransInfo.LoadTransactions(sql, ORDER_BY);
		}

		
		/// <summary>
		/// Shortcut that updates the reservation balances after the insert. A call with one or two
		/// arguments binds here, since C# prefers the overload that needs no omitted optional
		/// parameter.
		/// </summary>
		public bool Save(float pTaxPerc, bool pCheckNegative = true) {
			return Save(pTaxPerc, pCheckNegative, true);
		}

		/// <summary>
		/// Inserts this object as a new SdTransactions row and returns whether an ID came back.
		/// Before inserting it normalises the row: turns positive payments negative, forces
		/// Quantity to at least 1, recomputes UnitPrice and Tax from Amount, stamps DateCreated and
		/// may look up a PMS product. Afterwards it refreshes balances when asked and calls
		/// SetWebUpdatedToFalse on success. Database errors are logged and rethrown wrapped.
		/// </summary>
		public bool Save(float pTaxPerc, bool pCheckNegative, bool pUpdateBalances = true) {
			bool isOK = false;
			SqlCommand myCommand;

			SqlConnection myConnection = SdlDB.newConnection();

			// A row must be a payment, a product sale or an expense, and must belong to a
			// reservation; otherwise nothing is written and false comes back without an exception.
			if ((mPaymentTypeID <= 0 && IsProduct == false && mExpenseTypeID <= 0)) 
				return false;
			if (mRow_ReservationID <= 0) {
				return false;
			}
			// Rows saved without a user are recorded under SdlDB.LordaliaUserID.
			if (mUserID <= 0)
				mUserID = SdlDB.LordaliaUserID;



			if (mOriginal_Row_ReservationID <= 0) {
				mOriginal_Row_ReservationID = mRow_ReservationID;
			}

			try {
				mTaxPerc = pTaxPerc;
				// Payments are stored negative so they offset charges in the balance sums: a 500
				// payment becomes -500. Reversals (IsCancelled) and callers passing pCheckNegative
				// false keep the sign they were given, and payments that are already negative are
				// left alone.
				if ((mPaymentTypeID > 0 && mAmount > 0 && IsCancelled == false) && pCheckNegative)
					mAmount = -mAmount;

				if (mQuantity <= 0) {
					mQuantity = 1;
				}

				// Overwrites any unit price set earlier with Amount / Quantity, e.g. 480 over 6
				// gives 80; calcTax then takes the tax out of Amount using the rate just assigned.
				mUnitPrice = mAmount / mQuantity;
				calcTax();
				// Resetting the ID means Save never updates an existing row; re-saving a loaded
				// transaction adds a second live row unless the stored one is cancelled first, as
				// EditTransaction does.
				mTransactionID = -1;
				mDateCreated = DateTime.Now;
                // IDs, flags, counts and strings are inlined through the SdlDB helpers, while
                // dates, money, the tax rate, levy rule and PMS product go in as parameters.
                // Negative child counts are written as 0 and nights below 1 as 1. OUTPUT
                // inserted.TransactionID hands the new identity to ExecuteScalar.
                string sql = "INSERT INTO SdTransactions ( SdTransactions.RatePriceTypeID,SdTransactions.ChannelID,SdTransactions.Row_ReservationID,SdTransactions.VenueID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,SdTransactions.UserID,SdTransactions.OnAccount,SdTransactions.BankDate,SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.DateChanged,SdTransactions.ChangeReason,SdTransactions.Change_UserID,SdTransactions.Comments,SdTransactions.Quantity,SdTransactions.Amount,SdTransactions.UnitPrice,SdTransactions.Tax,SdTransactions.ExpenseTypeID,SdTransactions.Cancel_TransactionID,SdTransactions.Adults,SdTransactions.Child1,SdTransactions.Child2,SdTransactions.Child3,SdTransactions.TaxPerc,SdTransactions.IsAccommodation,SdTransactions.Original_Row_ReservationID,SdTransactions.Levy1Total,SdTransactions.Levy2Total,SdTransactions.RateNameID,SdTransactions.Nights,SdTransactions.LevyRule,SdTransactions.PMSProductID) OUTPUT inserted.TransactionID VALUES (" + SdlDB.SQLSetIdStr((int)mRatePriceType) + "," + SdlDB.SQLSetIdStr(mChannelID) + "," + SdlDB.SQLSetIdStr(mRow_ReservationID) + "," + SdlDB.SQLSetIdStr(mVenueID) + "," + SdlDB.SQLSetIdStr(mProductID) + "," + SdlDB.SQLSetIdStr(mPaymentTypeID) + "," + SdlDB.SQLSetIdStr(mUserID) + "," + SdlDB.SQLBoolean(mOnAccount) + ",@BankDate,@DateCreated,@DateEffective,@DateChanged," + SdlDB.setString(mChangeReason, true) + "," + SdlDB.SQLSetIdStr(mChangeByUserID) + "," + SdlDB.setString(mComments, true) + "," + mQuantity + ",@Amount,@UnitPrice,@Tax," + SdlDB.SQLSetIdStr(mExpenseTypeID) + "," + SdlDB.SQLSetIdStr(mCancelTransactionID) + "," + (mAdults >= 0 || mAdults == (int)Products.CancellationFee ? mAdults : 0) + "," + (mChild1 >= 0 ? mChild1 : 0) + "," + (mChild2 >= 0 ? mChild2 : 0) + "," + (mChild3 >= 0 ? mChild3 : 0) + ",@TaxPerc," + SdlDB.SQLBoolean(mIsAccommodation) + "," + SdlDB.SQLSetIdStr(mOriginal_Row_ReservationID) + ",@Levy1Total,@Levy2Total," + SdlDB.SQLSetIdStr(mRateNameID) + "," + (mNights > 0 ? mNights : 1) + ",@LevyRule,@PMSProductID)";

				// Runs after the SQL text is built but still takes effect, because the PMS product
				// goes in through a parameter bound later. Only non-accommodation products without
				// a PMS product get the package lookup.
				if (mPMSProductID <= 0 && ProductID > 0 && !this.IsAccommodation) {
					mPMSProductID = SdlProduct.GetPMSPackageProductID(ProductID);
				}

				myCommand = new SqlCommand(sql, myConnection);
                // A CommandTimeout of 0 lets the insert wait without a time limit.
                myCommand.CommandTimeout = 0;

				// Non-payment rows get today's date as bank date; payments keep their own bank
				// date, cut to the day.
				if (mPaymentTypeID <= 0)
					myCommand.Parameters.Add("@BankDate", SqlDbType.DateTime).Value = DateTime.Now.Date;
				else 
					myCommand.Parameters.Add("@BankDate", SqlDbType.DateTime).Value = mBankDate.Date;

				myCommand.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = DateTime.Now;
				myCommand.Parameters.Add("@DateEffective", SqlDbType.DateTime).Value = mDateEffective.Date;
				myCommand.Parameters.Add("@DateChanged", SqlDbType.DateTime).Value = mDateChanged;
				myCommand.Parameters.Add("@Amount", SqlDbType.Money).Value = mAmount;
				myCommand.Parameters.Add("@UnitPrice", SqlDbType.Money).Value = mUnitPrice;
				myCommand.Parameters.Add("@Tax", SqlDbType.Money).Value = mTax;
				myCommand.Parameters.Add("@TaxPerc", SqlDbType.Float).Value = mTaxPerc;
				myCommand.Parameters.Add("@Levy1Total", SqlDbType.Money).Value = mLevy1Total;
				myCommand.Parameters.Add("@Levy2Total", SqlDbType.Money).Value = mLevy2Total;
				// The LevyRule column receives the row's own rule or, when that is -1, the venue's
				// levy 1 rate type.
				myCommand.Parameters.Add("@LevyRule", SqlDbType.Int).Value = getLevyRateType(VenueID, true);
				myCommand.Parameters.Add("@PMSProductID", SqlDbType.Int).Value = mPMSProductID;

				myConnection.Open();
				lock (myConnection) {
					mTransactionID = (int)myCommand.ExecuteScalar();
					isOK = (mTransactionID > 0);
				}
				myConnection.Close();

			} catch (Exception ex) {
				if (myConnection.State == ConnectionState.Open) {
					myConnection.Close();
				}

				SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
				throw new Exception("Error saving transactions", ex);
			}

			// The balance refresh runs even when the insert returned no ID; callers saving many
			// rows pass false and call UpdateBalances once at the end, as ChargeIntegrators does.
			if (pUpdateBalances) {
				SdlTransaction.UpdateBalances(mRow_ReservationID);
			}

			if (isOK) {
				SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
			}

			return isOK;
		}

		/// <summary>
		/// Returns the row's LevyRule when it is set (above -1), otherwise the venue default from
		/// SdlVenue; Save asks for the levy 1 type.
		/// </summary>
		int getLevyRateType(int pVenueID, bool pLevy1RateType = true) {
			if (this.LevyRule > -1) {
				return this.LevyRule;
			} else {
				return SdlVenue.GetLevyRateType(pVenueID, pLevy1RateType);
			}
		}

		/// <summary>
		/// Books a trade-discount commission against a reservation as a negative, on-account
		/// Commissions expense computed from pAmount. Nothing happens for a non-positive amount, a
		/// missing reservation, one booked by nobody or by "&lt;Guest&gt;", or when the commission
		/// details yield zero. Where a deposit exists and commission is deducted, it first records
		/// the deposit as an on-account internet payment, once per pair of charge-to and original
		/// reservations.
		/// </summary>
		public static void ChargeCommission(SdlReservation pRes, int pChargeTo_Row_ReservationID, decimal pAmount, float pCommTax, bool pIsLiteChannel) {
			if (pAmount <= 0) {
				return;
			}

			if (pRes == null || pRes.BookedByName.Trim() == "" || pRes.BookedByName == "<Guest>") {
				return;
			}

			SdlReservation.CommDetails comDetails = SdlReservation.GetCommDetails(pRes.Row_ReservationID);
			SdlTransaction tran = new SdlTransaction();

			tran.ChannelID = pRes.ChannelID;
			tran.VenueID = pRes.VenueID;
			tran.Row_ReservationID = pChargeTo_Row_ReservationID;
			tran.Original_Row_ReservationID = pRes.Row_ReservationID;
			tran.Comments = "Trade Discount";
			tran.Quantity = 1;
			tran.ExpenseTypeID = (int)SdlTransaction.ExpenseTypes.Commissions;

			tran.UserID = -1;
			tran.OnAccount = true;
			tran.IsAccommodation = false;
			// A percentage commission takes precedence over a fixed amount. 1000 at 10% gives
			// -100, computed in single precision before converting to decimal; with neither set,
			// Amount stays 0 and nothing is saved below.
			if (comDetails.CommissionPerc != 0) {
								tran.UnitPrice = tran.Amount = (decimal)((float)pAmount * comDetails.CommissionPerc / 100) * -1;
			} else if (comDetails.CommissionAmount != 0) {
				tran.UnitPrice = tran.Amount = comDetails.CommissionAmount * -1;
			}



			decimal TotalResCommissions = tran.Amount * -1;
			if (TotalResCommissions != 0) {
				if (pRes.DepositTotal != 0) {
					//If group reservation, only charge if this reservation is master as commissions paid are also reported for master booking..
					if (pRes.CRS_GroupID <= 0 || pRes.Row_ReservationID == pRes.CRS_GroupID) {
						// Only group masters and standalone bookings reach this step; other group
						// members skip the deposit but still get their commission row.
						if (TotalResCommissions != 0 && comDetails.CommissionDeducted) {
							tran.DateEffective = DateTime.Now.Date;
							//See if deposit has already been deducted..
							if (SdlDB.countRows("SdTransactions", "WHERE Cancel_TransactionID IS NULL AND OnAccount=" + SdlDB.SQLBoolean(true) + " AND Row_ReservationID=" + pChargeTo_Row_ReservationID + " AND Original_Row_ReservationID=" + pRes.Row_ReservationID + " AND PaymentTypeID=" + (int)PaymentTypes.InternetCC, SdlDB.newConnection()) <= 0) {
								//..not previously deducted, so do so
                                SdlTransaction tmpTran = new SdlTransaction();
                                // The deposit row is dated at arrival and saved with
                                // pCheckNegative false, so Save keeps the sign of DepositTotal
                                // instead of negating it like other payments; the count check
                                // above keeps repeated recharges from booking it twice.
                                tmpTran.DateEffective = pRes.DateArrival;
                                tmpTran.ChannelID = pRes.ChannelID;
                                tmpTran.VenueID = pRes.VenueID;
                                tmpTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                                tmpTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                                tmpTran.Comments = GetPaymentTypeText((int)PaymentTypes.InternetCC);
                                tmpTran.Quantity = 1;
                                tmpTran.PaymentTypeID = (int)PaymentTypes.InternetCC;

                                tmpTran.UserID = -1;
                                tmpTran.OnAccount = true;
                                tmpTran.IsAccommodation = false;
                                tmpTran.UnitPrice = tmpTran.Amount = pRes.DepositTotal;
                                tmpTran.Save((float)pCommTax, false);
							}
						}
					}
				}

				// The commission row goes through Save's default path; having no payment type, its
				// already negative amount is kept.
				tran.Save((float)pCommTax);
			}


			
		}

		/// <summary>
		/// Charges a whole group by its ID: the master reservation first, then every other member,
		/// in the same order as the reservation-based overload. Messages from generateRoomCharges
		/// are discarded, and the result is true for any positive group ID, even when no
		/// reservations load.
		/// </summary>
		public static bool ChargeAccommodation(int pCRS_GroupID, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol) {
			
			if (pCRS_GroupID <= 0) {
				return false;
			}

			string s = "";


			SdlReservation[] resers = SdlReservation.LoadGroup(pCRS_GroupID);
			//Generate master booking charges first..
			if (resers != null) {
				foreach (SdlReservation res in resers) {
					if (res.Row_ReservationID == res.CRS_GroupID) {
						SdlTransaction.generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out s);
					}
				}
				//..now do each individual reservation.
				foreach (SdlReservation res in resers) {
					if (res.Row_ReservationID != res.CRS_GroupID) {
						SdlTransaction.generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out s);
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Convenience overload that charges the whole group when the reservation belongs to one.
		/// </summary>
		public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, out string msg, string child1="", string child2="",string child3="") {
			return ChargeAccommodation(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out msg, child1, child2, child3); 
		}

		/// <summary>
		/// Charges one reservation, or its whole group when pDoGroup is set and it has a group ID.
		/// Returns false only for a reservation without an ID; otherwise true, with msg carrying a
		/// refusal (invoiced accommodation) from generateRoomCharges. A message from the master
		/// stops the members from being charged, and a message from a member stops the remaining
		/// members.
		/// </summary>
		public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1, string child2, string child3) {
			
			msg = "";
			if (pRes.Row_ReservationID <= 0) {
				return false;
			}

			if (pDoGroup && pRes.CRS_GroupID > 0) {
				SdlReservation[] resers = SdlReservation.LoadGroup(pRes.CRS_GroupID);
				//Generate master booking charges first..
				if (resers != null) {
					bool errFound = false;
					foreach (SdlReservation res in resers) {
						if (res.Row_ReservationID == res.CRS_GroupID) {
							generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
							if (!string.IsNullOrEmpty(msg)) {
								errFound = true;
								break;
							}
						}
					}
					if (!errFound) {
						//..now do each individual reservation.
						foreach (SdlReservation res in resers) {
							if (res.Row_ReservationID != res.CRS_GroupID) {
								generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
								if (!string.IsNullOrEmpty(msg)) {
									break;
								}
							}
						}
					}
				}
			} else {
				generateRoomCharges(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
			}

			return true;
		}

		/// <summary>
		/// Books what an integrator sent for a reservation: an optional deposit, one accommodation
		/// row per rate detail, and the add-on products. Each save skips the balance update, and
		/// UpdateBalances runs once at the end, or in the catch before rethrowing. Calls flagged as
		/// coming from the PMS first cancel existing accommodation and skip the deposit and add-on
		/// steps.
		/// </summary>
		public static void ChargeIntegrators(SdlReservation pRes, SdlVenues.APIVenue pVenue, bool pIsFromPMS=false) {
			try {
				int days = 1;

				if (pIsFromPMS) {
					// Cancels earlier accommodation and rate-linked rows before rebooking;
					// reservations with a positive GroupFolio look them up by charged-to
					// reservation, others by originating reservation.
					accomReCharge(pRes.Row_ReservationID, SdlDB.LordaliaUserID, pRes.GroupFolio > 0);
				}

				SdlTransaction tran;

				if (!pIsFromPMS) {
					if (pRes.CRS_GroupID <= 0 || pRes.Row_ReservationID == pRes.CRS_GroupID) {
						// A guest-side deposit payment is booked only for standalone bookings or
						// the group master, when there is accommodation to pay for and a non-zero
						// deposit; Save turns a positive deposit negative.
						if (pRes.AccommodationTotal > 0 && pRes.DepositTotal != 0) {
							tran = new SdlTransaction();
							tran.DateEffective = pRes.DateArrival;
							tran.ChannelID = pRes.ChannelID;
							tran.VenueID = pRes.VenueID;
							tran.Row_ReservationID = pRes.Row_ReservationID;
							tran.PaymentTypeID = (int)PaymentTypes.InternetCC;

							tran.OnAccount = false;
							tran.Comments = "Deposit - " + GetPaymentTypeText((int)PaymentTypes.InternetCC);
							tran.Amount = pRes.DepositTotal;

							tran.Save(0f, true, false);
						}
					}
				}

				

				// Everything below needs rate details; without them only the deposit may have been
				// booked.
				if (pRes.RateDetails != null && pRes.RateDetails.Count > 0) {
					if (pVenue.VenueID <= 0) {
						pVenue = SdlVenues.getAPIVenue(pRes.VenueID);
					}

					//Check if accommodation is taxable else don't charge tax for accommodation..
					float accomTax = 0f;
					// Accommodation tax applies only when the venue uses tax, and for the one
					// channel singled out by the collect constant, only when the venue's collect
					// setting is the literal "Hotel Collect".
					if (pVenue.UseTax) {
						if (pRes.ChannelID != (int)SdlChannels.ChannelIDs.ExpediaCollect || (pRes.ChannelID == (int)SdlChannels.ChannelIDs.ExpediaCollect && pVenue.ExpediaHotelCollect == "Hotel Collect")) {
							accomTax = pVenue.TaxPercentage;
						}
					}

					string productTypeName = SdlRoomType.getProductTypeName(pRes.ProductID, pRes.VenueID);

					// days stays 1, so each rate detail becomes a one-night row priced at its
					// after-tax amount: a detail of 120 gives Quantity 1 and Amount 120. Rows
					// count as account charges when a payer other than "<Guest>" is named.
					foreach (rateInfo rInfo in pRes.RateDetails) {
						tran = new SdlTransaction();
						tran.DateEffective = rInfo.EffectiveDate;
						tran.ChannelID = pRes.ChannelID;
						tran.VenueID = pRes.VenueID;
						tran.Row_ReservationID = pRes.Row_ReservationID;
						tran.Original_Row_ReservationID = pRes.Row_ReservationID;
						tran.Comments = productTypeName + " for " + days.ToString() + " " + (days > 1 ? "nights" : "night") + " @ " + pVenue.CRSLITECurrencySymbol + rInfo.AmountAfterTax.ToString("0.00") + " pupn";
						tran.Quantity = (short)days;
						tran.ProductID = pRes.ProductID;

						tran.UnitPrice = rInfo.AmountAfterTax;

						tran.Amount = rInfo.AmountAfterTax * days;

						tran.IsAccommodation = true;
						tran.OnAccount = !string.IsNullOrEmpty(pRes.PayByName) && !pRes.PayByName.Equals("<Guest>");
						// TaxPerc here feeds generateRoomTranLevies, which starts its combined
						// percentage from it; Save then replaces it with accomTax, which is 0 when
						// the channel rule above withholds tax.
						tran.TaxPerc = pVenue.UseTax ? pVenue.TaxPercentage : 0;
						tran.RateNameID = pRes.RateNameID;
						tran.Nights = (short)days;
						tran.LevyRule = pVenue.Levy1RateType;

						generateRoomTranLevies(ref tran, pVenue.Levy1Name, pVenue.Levy2Name, pVenue.Levy1Percentage, pVenue.Levy2Percentage, pVenue.Levy1RateType, pVenue.Levy2RateType);
						tran.Save(accomTax, true, false);
					}

					if (!pIsFromPMS) {
						if (pRes.AddOns != null && pRes.AddOns.Count > 0) {
							// Existing add-on product rows of the reservation are cancelled before
							// the add-ons are added again, so resubmitting the same add-ons
							// doesn't duplicate them.
							CancelAddOnProducts(pRes.Row_ReservationID, pRes.VenueID);
							foreach (SdlReservation.AddOn addOn in pRes.AddOns) {
								// The product comes from the add-on's ID or a lookup by name, and
								// the name likewise falls back to the product's name; add-ons
								// still without a name are skipped.
								int prodID = addOn.productID > 0 ? addOn.productID : SdlProduct.GetAddOnProductID(addOn.name, pRes.VenueID);
								string originalAddOnName = addOn.name;
								if (string.IsNullOrEmpty(originalAddOnName) && addOn.productID > 0) {
									originalAddOnName = SdlProduct.GetAddOnProductName(addOn.productID, pRes.VenueID);
								}
								if (!string.IsNullOrEmpty(originalAddOnName)) {
									DateTime effDate = pRes.DateArrival;
									if (addOn.EffectiveDate > DateTime.MinValue) {
										effDate = addOn.EffectiveDate;
									}
									
									// One pass per night, counted from the add-on's own effective
									// date when it has one, otherwise from arrival.
									for (int i = 0; i < addOn.nights; i++) {
										tran = new SdlTransaction();
										tran.DateEffective = effDate.AddDays(i).Date;
										tran.ChannelID = pRes.ChannelID;
										tran.VenueID = pRes.VenueID;
										tran.Row_ReservationID = pRes.Row_ReservationID;
										tran.Original_Row_ReservationID = pRes.Row_ReservationID;
										tran.Comments = originalAddOnName;
										tran.OnAccount = false;
										tran.TaxPerc = pVenue.UseTax ? pVenue.TaxPercentage : 0;
										tran.ProductID = prodID;
										tran.Quantity = 1;

										// price_mode sets quantity and frequency: 0, 1 and 5
										// charge once with quantity 1; 2 charges once with the
										// person count; 3 charges every night with quantity 1; 4
										// and 6 charge every night with the person count. Any
										// other mode charges every night with quantity 1. The
										// continue statements skip the rest of the nightly pass.
										// Example: mode 4, 2 persons, 3 nights at 50 gives three
										// rows of 100.
										switch (addOn.price_mode) {
											case 0:
												if (i > 0) {
													continue;
												}

												tran.Quantity = 1;
												break;
											case 1:
												if (i > 0) {
													continue;
												}
												
												tran.Quantity = 1;
												break;
											case 2:
												if (i > 0) {
													continue;
												}

												tran.Quantity = (short)addOn.persons;
												break;
											case 3:
												tran.Quantity = 1;

												break;
											case 4:
												tran.Quantity = (short)addOn.persons;

												break;
											case 5:
												if (i > 0) {
													continue;
												}
												
												tran.Quantity = 1;

												break;
											case 6:
												tran.Quantity = (short)addOn.persons;
												break;
										}



										// Amount is unit price times quantity, and Save keeps that
										// unit price because Quantity is at least 1 here.
										tran.UnitPrice = addOn.price_per_unit;
										tran.Amount = tran.UnitPrice * tran.Quantity;
										tran.Save(accomTax, true, false);
									}
								}
							}
						}
					}
				}

			} catch (Exception ex) {
				// On any failure the balances are still refreshed so that rows already inserted
				// are reflected, and the error is then rethrown.
				SdlDB.WriteLog(ex, pVenue.VenueID, SdlDB.LogType.System);
				SdlTransaction.UpdateBalances(pRes.Row_ReservationID);
				throw new Exception("Error charging integrator transactions", ex);
			}

			SdlTransaction.UpdateBalances(pRes.Row_ReservationID);
		}

		/// <summary>
		/// Cancels accommodation rows, and non-accommodation rows linked to a rate name (package
		/// products), so they can be charged again. Each goes through CancelTransaction, so
		/// invoiced rows are left in place and accommodation cancels also reverse commissions.
		/// </summary>
		static void accomReCharge(int pRow_ResID, int pActiveUserID, bool pDoGroup) {
			SdlTransaction[] resTrans = null;
			if (pDoGroup) {
				resTrans = GetResTrans(pRow_ResID);
			} else {
				resTrans = GetOriginalResTrans(pRow_ResID);
			}

			if (resTrans != null) {
				foreach (SdlTransaction tran in resTrans) {
					if (tran.IsAccommodation || (!tran.IsAccommodation && tran.RateNameID > 0)) {
						tran.CancelTransaction("Accommodation Recharged", pActiveUserID);
					}
				}
			}
		}

		/// <summary>
		/// Cancels every commission row from the original reservation with the same reason and
		/// user; CancelTransaction calls it when an accommodation row is cancelled.
		/// </summary>
		void reverseCommission(int pTranID, int pOriginal_Row_ReservationID, string pReason, int pActiveUserID) {
			SdlTransaction[] comTrans = GetTranCommissionAndLevies(pTranID, pOriginal_Row_ReservationID);

			if (comTrans != null) {
				foreach (SdlTransaction tran in comTrans) {
					tran.CancelTransaction(pReason, pActiveUserID);
				}
			}

		}

		/// <summary>
		/// Recalculates all accommodation charges for one reservation: refuses when accommodation
		/// is invoiced, cancels the earlier charges, picks the per-night price by rate type and
		/// adult count, saves room, child and package rows, then books commission on the total.
		/// Rows go to the group master when the reservation charges the master room, while
		/// Original_Row_ReservationID keeps the reservation itself. msg stays empty unless charging
		/// was refused.
		/// </summary>
		static void generateRoomCharges(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1 = "", string child2 = "", string child3 = "") {
			msg = "";
			bool canCharge = true;

			//1. Check if allowed for charging
			if (SdlReservation.AccommInvoiced(pRes.Row_ReservationID, true)) {
				// The refusal message names either the group or the reservation; nothing is
				// cancelled or charged in that case.
				if (pRes.CRS_GroupID > 0) {
					msg = "There are transactions that are invoiced for this group.\nPlease cancel invoice/s first...";
				} else {
					msg = "There are transactions that are invoiced for this reservation.\nPlease cancel invoice/s first...";
				}
				return;
			}

			//2. Reverse all previous charges for this reservation..
			accomReCharge(pRes.Row_ReservationID, pUserID, pDoGroup);

			//3. Now charge for it
			int chargeTo_Row_ReservationID = pRes.Row_ReservationID;
			// Group members set to charge the master room charge the master, whose reservation ID
			// is the group ID.
			if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) {
				chargeTo_Row_ReservationID = pRes.CRS_GroupID;
			}
			decimal totCharged = 0;

			// Night count from calendar dates only, ignoring times: arrival on the 1st and
			// departure on the 4th give 3.
			int days = (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days;


			SdlDB.RateTypeConsts rateType = BrameviaRate.getRateType(pRes.ProductTypeID, pRes.RateNameID, pRes.DateArrival, pVenueID, pChannelID, pIsLiteChannel);
			// Per-unit rates charge one row of unit price × nights. A per-unit rate with no unit
			// price falls through to the per-adult branch below.
			if (rateType == SdlDB.RateTypeConsts.perUnit && pRes.PricePerDayUnit > 0) {
				totCharged += saveRoomCharge(pRes.PricePerDayUnit, 0, 0, 0, 0, days, true, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
			} else if (rateType == SdlDB.RateTypeConsts.perPerson) {
				// Per-person rates charge every adult the single price.
				if (pRes.Adults > 0) {
					totCharged += saveRoomCharge(pRes.PricePerDaySingle, pRes.Adults, 0, 0, 0, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
				}
			} else {
				// Other rate types: with a rate name, take the per-person price for the exact
				// adult count (1 single, 2 sharing, 3 extra adult, 4 to 8 their own prices, 9 or
				// more the 9+ price); without one, use the unit price if set, else the single,
				// sharing or extra-adult price. Example: 2 adults sharing at 80 for 3 nights
				// charge 480.
				decimal onePersonAmt = 0;
				if (pRes.Adults > 0) {
					if (pRes.RateNameID > 0) {
						switch (pRes.Adults) {
							case 1:
								onePersonAmt = pRes.PricePerDaySingle;
								break;
							case 2:
								onePersonAmt = pRes.PricePerDaySharing;
								break;
							case 3:
								onePersonAmt = pRes.PricePerDayExtraAdult;
								break;
							case 4:
								onePersonAmt = pRes.PricePerDayAdult4;
								break;
							case 5:
								onePersonAmt = pRes.PricePerDayAdult5;
								break;
							case 6:
								onePersonAmt = pRes.PricePerDayAdult6;
								break;
							case 7:
								onePersonAmt = pRes.PricePerDayAdult7;
								break;
							case 8:
								onePersonAmt = pRes.PricePerDayAdult8;
								break;
							default:
								onePersonAmt = pRes.PricePerDayAdult9p;
								break;
						}
						totCharged += saveRoomCharge(onePersonAmt, pRes.Adults, 0, 0, 0, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
					} else if (pRes.PricePerDayUnit > 0) {
						totCharged += saveRoomCharge(pRes.PricePerDayUnit, 0, 0, 0, 0, days, true, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
					} else {
						switch (pRes.Adults) {
							case 1:
								onePersonAmt = pRes.PricePerDaySingle;
								break;
							case 2:
								onePersonAmt = pRes.PricePerDaySharing;
								break;
							default:
								onePersonAmt = pRes.PricePerDayExtraAdult;
								break;
						}

						totCharged += saveRoomCharge(onePersonAmt, pRes.Adults, 0, 0, 0, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
					}
				}
			}



			// Child charges apply to every rate type except per-unit, each child band only when it
			// has both a count and a price.
			if (rateType != SdlDB.RateTypeConsts.perUnit) {
				if (pRes.Child1 > 0 && pRes.PricePerDayChild1 > 0) {
					totCharged += saveRoomCharge(pRes.PricePerDayChild1, 0, pRes.Child1, 0, 0, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
				}
				if (pRes.Child2 > 0 && pRes.PricePerDayChild2 > 0) {
					totCharged += saveRoomCharge(pRes.PricePerDayChild2, 0, 0, pRes.Child2, 0, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
				}
				if (pRes.Child3 > 0 && pRes.PricePerDayChild3 > 0) {
					totCharged += saveRoomCharge(pRes.PricePerDayChild3, 0, 0, 0, pRes.Child3, days, false, pRes.DateArrival, chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
				}
			}

			if (pRes.RateNameID > 0) {
				BrameviaRate rateVals = new BrameviaRate(pVenueID, pChannelID, pRes.DateArrival.Month, pRes.DateArrival.Year, pRes.RateNameID);
				// Package products are charged only when the rate's first value row is a package.
				// The per-day arrays are indexed by the arrival's day of month minus one, so the
				// 5th reads slot 4, and every value is taken from the arrival day.
				if (rateVals.mRateVals != null && rateVals.mRateVals[0].mIsPackage) {
					decimal packagePrice = 0;
					string s;
					int qty=0;
					decimal price;
					foreach (BrameviaRate.RateValues val in rateVals.mRateVals) {
						if (val.mProductID > 0 && val.mIsActive && val.mIsPackage) {
							// A zero quantity for the day means one per night of stay, so a
							// 3-night stay gives 3. Rate type 0 prices the product per unit; any
							// other type charges adults and each child band separately at their
							// own per-person prices, with the quantity multiplied by the head
							// count.
							qty = (val.mQuantity[pRes.DateArrival.Day - 1] == 0 ? (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days : val.mQuantity[pRes.DateArrival.Day - 1]);
							if (val.mRateType == 0) {
								price = val.mUnit[pRes.DateArrival.Day - 1];
								s = "";
								packagePrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID, 0, 0, 0, 0);
							} else {
								if (pRes.Adults > 0) {
									price = val.mAdultpp[pRes.DateArrival.Day - 1];
									s = " - per Adult";
									packagePrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty * pRes.Adults, price, val.mProductID, pRes.Adults, 0, 0, 0);
								}
								if (pRes.Child1 > 0) {
									price = val.mChild1pp[pRes.DateArrival.Day - 1];
									s = " - per " + (string.IsNullOrEmpty(child1) ? "child" : child1);
									packagePrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty * pRes.Child1, price, val.mProductID, 0, pRes.Child1, 0, 0);
								}
								if (pRes.Child2 > 0) {
									price = val.mChild2pp[pRes.DateArrival.Day - 1];
									s = " - per " + (string.IsNullOrEmpty(child2) ? "child" : child2);
									packagePrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty * pRes.Child2, price, val.mProductID, 0, 0, pRes.Child2, 0);
								}
								if (pRes.Child3 > 0) {
									price = val.mChild3pp[pRes.DateArrival.Day - 1];
									s = " - per " + (string.IsNullOrEmpty(child3) ? "child" : child3);
									packagePrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty * pRes.Child3, price, val.mProductID, 0, 0, 0, pRes.Child3);
								}
							}
						}
					}
					if (canCharge) {
						totCharged += packagePrice;
					}
				}
			}
			// Commission is based on everything charged here, package rows included;
			// ChargeCommission returns early for a total of zero or less.
			ChargeCommission(pRes, chargeTo_Row_ReservationID, totCharged, pCommTax, pIsLiteChannel);
		}

		/// <summary>
		/// Builds, levies and saves one package product row for a reservation and returns its saved
		/// amount, or 0 when Save fails. Tax applies only when the package is taxed. Levies apply
		/// only to non-negative amounts of products flagged for that levy, using the same three
		/// rate-type rules as generateRoomTranLevies.
		/// </summary>
		static decimal chargePackageProduct(SdlReservation pRes, int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pDescription, int pQuantity, decimal pPrice, int pProductID, short pAdults, short pChild1, short pChild2, short pChild3) {
			SdlProduct.PackageProduct pack = SdlProduct.GetPackageProduct(pProductID);
			int chargeTo_Row_ReservationID = pRes.Row_ReservationID;
			if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) {
				chargeTo_Row_ReservationID = pRes.CRS_GroupID;
			}

			SdlTransaction theTran = new SdlTransaction();
			theTran.DateEffective = pRes.DateArrival;
			theTran.ChannelID = pRes.ChannelID;
			theTran.VenueID = pRes.VenueID;
			theTran.Comments = pack.Description + pDescription;
			theTran.Quantity = (short)pQuantity;

			theTran.ProductID = pProductID;
			theTran.UserID = pUserID;
			theTran.Amount = pPrice * theTran.Quantity;
			theTran.OnAccount = pOnAccount;
			theTran.RateNameID = pRes.RateNameID;
			theTran.Adults = pAdults;
			theTran.Child1 = pChild1;
			theTran.Child2 = pChild2;
			theTran.Child3 = pChild3;
			theTran.Row_ReservationID = chargeTo_Row_ReservationID;
			theTran.Original_Row_ReservationID = pRes.Row_ReservationID;

			if (theTran.Amount != 0 && theTran.ProductID > 0) {
				if (pLevy1Percentage > 0 || pLevy2Percentage > 0) {
					if (pack.Levy1Applied || pack.Levy2Applied) {
						double totPerc = 0;
						float TaxPerc = (pack.Taxed ? pTaxPerc : 0);

						// Value and ShowHotelLevies treat pLevy1Percentage as a percentage of the
						// amount: 200 at 5 gives 10. The Percentage type only adds to totPerc
						// here; the split happens below.
						if ((pLevy1Percentage > 0 && pack.Levy1Applied && theTran.Amount >= 0)) {
							theTran.Levy1Total = (decimal)pLevy1Percentage;
							switch (pLevy1RateType) {
								case (int)SdlVenueConfig.LevyRateTypes.Value:
									theTran.Levy1Total = (theTran.Amount * theTran.Levy1Total) / 100;
									break;
								case (int)SdlVenueConfig.LevyRateTypes.Percentage:
									totPerc += pLevy1Percentage;
									break;
								case (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
									theTran.Levy1Total = (theTran.Amount * theTran.Levy1Total) / 100;
									break;
							}
						}

						if ((pLevy2Percentage > 0 && pack.Levy2Applied && theTran.Amount >= 0)) {
							theTran.Levy2Total = (decimal)pLevy2Percentage;
							switch (pLevy2RateType) {
								case (int)SdlVenueConfig.LevyRateTypes.Value:
									theTran.Levy2Total = (theTran.Amount * theTran.Levy2Total) / 100;
									break;
								case (int)SdlVenueConfig.LevyRateTypes.Percentage:
									totPerc += pLevy2Percentage;
									break;
								case (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
									theTran.Levy2Total = (theTran.Amount * theTran.Levy2Total) / 100;
									break;
							}
						}

						// For levy 1 rate type Percentage the amount is treated as including tax
						// and levies: the net is Amount − Amount × totPerc / (totPerc + 100). With
						// 230, a 5% levy and 15% tax, totPerc is 20, the net about 191.67 and the
						// levy about 9.58. Levy 2's rate type does not choose this branch.
						if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.Percentage) {
							decimal minusAmt = theTran.Amount;
							totPerc += TaxPerc;
							minusAmt = theTran.Amount - (theTran.Amount * System.Convert.ToDecimal(totPerc)) / (System.Convert.ToDecimal(totPerc + 100));

							if (pLevy1Percentage > 0 && pack.Levy1Applied) {
								theTran.Levy1Total = (minusAmt * (decimal)pLevy1Percentage) / 100;
							}
							if (pLevy2Percentage > 0 && pack.Levy2Applied) {
								theTran.Levy2Total = (minusAmt * (decimal)pLevy2Percentage) / 100;
							}

						} else if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies) {
							// ShowHotelLevies adds the levies on top of the amount: 200 plus a 10
							// levy saves 210.
							theTran.Amount += theTran.LevyTotal;
						}

					}
				}
			}




			// Save applies the package's tax rate and its usual sign rules; the amount returned
			// includes any levy added above.
			if (theTran.Save(pack.Taxed ? pTaxPerc : 0, true)) {
				return theTran.Amount;
			}
			return 0M;
		}

        /// <summary>
        /// Same construction and levy logic as chargePackageProduct, but it returns the row unsaved
        /// and without head counts; GetRateTransactions uses it for previews.
        /// </summary>
        private static SdlTransaction getPackageProductTrans(SdlReservation pRes, int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pDescription, int pQuantity, decimal pPrice, int pProductID)
        {
            SdlProduct.PackageProduct pack = SdlProduct.GetPackageProduct(pProductID);
            int chargeTo_Row_ReservationID = pRes.Row_ReservationID;

            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
            {
                chargeTo_Row_ReservationID = pRes.CRS_GroupID;
            }

            SdlTransaction theTran = new SdlTransaction();
            theTran.DateEffective = pRes.DateArrival;
            theTran.ChannelID = pRes.ChannelID;
            theTran.VenueID = pRes.VenueID;
            theTran.Comments = pack.Description + pDescription;
            theTran.Quantity = (short)pQuantity;
            theTran.ProductID = pProductID;
            theTran.UserID = pUserID;
            theTran.Amount = pPrice * theTran.Quantity;
            theTran.OnAccount = pOnAccount;
            theTran.RateNameID = pRes.RateNameID;
            theTran.Row_ReservationID = chargeTo_Row_ReservationID;
            theTran.Original_Row_ReservationID = pRes.Row_ReservationID;

            if (theTran.Amount != 0 && theTran.ProductID > 0)
            {
                if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                {
                    if (pack.Levy1Applied || pack.Levy2Applied)
                    {
                        double totPerc = 0;
                        float TaxPerc = (pack.Taxed ? pTaxPerc : 0);

                        if ((pLevy1Percentage > 0 && pack.Levy1Applied && theTran.Amount >= 0))
                        {
                            theTran.Levy1Total = (decimal)pLevy1Percentage;

                            switch (pLevy1RateType)
                            {
                                case (int)SdlVenueConfig.LevyRateTypes.Value:
                                    theTran.Levy1Total = (theTran.Amount * theTran.Levy1Total) / 100;
                                    break;
                                case (int)SdlVenueConfig.LevyRateTypes.Percentage:
                                    totPerc += pLevy1Percentage;
                                    break;
                                case (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
                                    theTran.Levy1Total = (theTran.Amount * theTran.Levy1Total) / 100;
                                    break;
                            }
                        }

                        if ((pLevy2Percentage > 0 && pack.Levy2Applied && theTran.Amount >= 0))
                        {
                            theTran.Levy2Total = (decimal)pLevy2Percentage;

                            switch (pLevy2RateType)
                            {
                                case (int)SdlVenueConfig.LevyRateTypes.Value:
                                    theTran.Levy2Total = (theTran.Amount * theTran.Levy2Total) / 100;
                                    break;
                                case (int)SdlVenueConfig.LevyRateTypes.Percentage:
                                    totPerc += pLevy2Percentage;
                                    break;
                                case (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
                                    theTran.Levy2Total = (theTran.Amount * theTran.Levy2Total) / 100;
                                    break;
                            }
                        }

                        if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.Percentage)
                        {
                            decimal minusAmt = theTran.Amount;
                            totPerc += TaxPerc;
                            minusAmt = theTran.Amount - (theTran.Amount * System.Convert.ToDecimal(totPerc)) / (System.Convert.ToDecimal(totPerc + 100));

                            if (pLevy1Percentage > 0 && pack.Levy1Applied)
                            {
                                theTran.Levy1Total = (minusAmt * (decimal)pLevy1Percentage) / 100;
                            }

                            if (pLevy2Percentage > 0 && pack.Levy2Applied)
                            {
                                theTran.Levy2Total = (minusAmt * (decimal)pLevy2Percentage) / 100;
                            }
                        }
                        else if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies)
                        {
                            theTran.Amount += theTran.LevyTotal;
                        }
                    }
                }
            }

            return theTran;
        }

		/// <summary>
		/// Builds a room row with getRoomCharge, saves it with the accommodation tax and returns
		/// its amount, which counts toward commission whether or not Save succeeded.
		/// </summary>
		static decimal saveRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1 = "", string child2 = "", string child3 = "") {
			SdlTransaction tran;
			tran = getRoomCharge(pUnitPrice, pAdults, pChild1, pChild2, pChild3, pNights, pPerUnit, pDateArrival, pChargeTo_Row_ReservationID, pOriginal_Row_ReservationID, pProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRateNameID, pCurrSymbol, child1, child2, child3);
			tran.Save(pAccomTax,true);
			return tran.Amount;

		}

		/// <summary>
		/// Builds an unsaved accommodation row and its description. Per unit, the charge is price ×
		/// nights and the text ends with "pupn". Per person, the first positive band among adults,
		/// child 1, 2 and 3 is charged at price × heads × nights. Quantity is nights × total heads,
		/// so per-unit rows get 0, which Save raises to 1, making their stored unit price the whole
		/// amount. Levies are computed from the final amount.
		/// </summary>
		static SdlTransaction getRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1="", string child2="", string child3="") {
			string people = "";
			string ppt = "";
			decimal charge = pUnitPrice;
			if (pPerUnit) {
				ppt = "pupn";
			} else {
				if (pAdults > 0) {
					charge = (pAdults * pUnitPrice);
					people = " for " + pAdults + " " + (pAdults > 1 ? "adults" : "adult");

					if (pAdults == 1) {
						ppt = "pppn single";
					} else if (pAdults == 2) {
						ppt = "pppn sharing";
					} else if (pAdults >= 3) {
						ppt = "pppn";
					}
				} else if (pChild1 > 0) {
					charge = (pChild1 * pUnitPrice);
					people = " for " + pChild1 + " " + (string.IsNullOrEmpty(child1) ? (pChild1 > 1 ? "children" : "child") : child1);
					ppt = "pppn";
				} else if (pChild2 > 0) {
					charge = (pChild2 * pUnitPrice);
					people = " for " + pChild2 + " " + (string.IsNullOrEmpty(child2) ? (pChild2 > 1 ? "children" : "child") : child2);
					ppt = "pppn";
				} else if (pChild3 > 0) {
					charge = (pChild3 * pUnitPrice);
					people = " for " + pChild3 + " " + (string.IsNullOrEmpty(child3) ? (pChild3 > 1 ? "children" : "child") : child3);
					ppt = "pppn";
				}
			}
			// Text example with symbol R, 2 adults, 3 nights at 80: " for 2 adults for 3 nights @
			// R80.00 pppn sharing", later prefixed with the product type name.
			people = people + " for " + pNights + " " + (pNights > 1 ? "nights" : "night") + " @ " + pCurrSymbol + pUnitPrice.ToString("0.00") + " " + ppt;
			charge = (charge * pNights);
			SdlTransaction tran = new SdlTransaction();
			tran.DateEffective = pDateArrival;
			tran.ChannelID = pChannelID;
			tran.VenueID = pVenueID;
			tran.Row_ReservationID = pChargeTo_Row_ReservationID;
			tran.Comments = SdlRoomType.getProductTypeName(pProductID, pVenueID) + people;
			tran.Quantity = (short)(pNights * (pAdults + pChild1 + pChild2 + pChild3));
			tran.ProductID = pProductID;
			tran.UserID = pUserID;
			tran.UnitPrice = pUnitPrice;
			tran.Amount = charge;
			tran.IsAccommodation = true;
			tran.OnAccount = pOnAccount;
			tran.TaxPerc = pAccomTax;
			tran.RateNameID = pRateNameID;
			tran.Nights = (short)pNights;
			tran.Adults = pAdults;
			tran.Child1 = pChild1;
			tran.Child2 = pChild2;
			tran.Child3 = pChild3;
			generateRoomTranLevies(ref tran, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType);
			tran.Original_Row_ReservationID = pOriginal_Row_ReservationID;
			return tran;
		}

		/// <summary>
		/// Sets Levy1Total and Levy2Total on an accommodation row and, for ShowHotelLevies, adds
		/// them into Amount. Both start at zero and stay there for a zero amount, a row without a
		/// product, or when neither levy is positive; only accommodation rows with a non-negative
		/// amount receive levies.
		/// </summary>
		static void generateRoomTranLevies(ref SdlTransaction pSourceTran, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType) {
			pSourceTran.Levy1Total = 0;
			pSourceTran.Levy2Total = 0;

			//No use to log non existing transaction..
			if (pSourceTran.Amount == 0)
				return;

			if (pSourceTran.ProductID <= 0) {
				return;
			}

			//No point logging if there is nothing to log..
			if ((pLevy1Percentage <= 0 && pLevy2Percentage <= 0)) {
				return;
			}

			// The combined percentage starts from the row's tax rate, so the net amount below
			// excludes tax as well as percentage levies.
			double totPerc = pSourceTran.TaxPerc;

			if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation && pSourceTran.Amount >= 0) {
				

				//can be percentage or value type (compatible to match previous rate type selection variations applied for levies - UI will however just configure as value so this can evolve in the future by enable percentage type levies)..
				pSourceTran.Levy1Total = (decimal)pLevy1Percentage;
				switch (pLevy1RateType) {
					case (int)SdlVenueConfig.LevyRateTypes.Value:
						pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
						
						break;
                    case (int)SdlVenueConfig.LevyRateTypes.Percentage:
						totPerc += pLevy1Percentage;
                        break;
                    case (int) SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
                        pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
						break;
				}
			}
			if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation && pSourceTran.Amount >= 0) {
				

				//can be percentage or value type (compatible to match previous rate type selection variations applied for levies - UI will however just conFigure as value so this can evolve in the future by enable percentage type levies)..
				pSourceTran.Levy2Total = (decimal)pLevy2Percentage;
				switch (pLevy2RateType) {
					case (int)SdlVenueConfig.LevyRateTypes.Value:
						pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;

						break;
					case (int)SdlVenueConfig.LevyRateTypes.Percentage:
                        totPerc += pLevy2Percentage;
                        break;
                    case (int) SdlVenueConfig.LevyRateTypes.ShowHotelLevies:
                        pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;
						break;
				}
			}

			// Example with rate type Percentage: Amount 230, TaxPerc 15 and levy 1 at 5 give
			// totPerc 20, net 230 − 230 × 20 / 120 ≈ 191.67 and Levy1Total ≈ 9.58. With totPerc 0
			// the net is the full amount.
			if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.Percentage) {
				decimal minusAmt = pSourceTran.Amount;
				minusAmt = pSourceTran.Amount - (pSourceTran.Amount * System.Convert.ToDecimal(totPerc)) / (System.Convert.ToDecimal(totPerc + 100));

				if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation) {
					pSourceTran.Levy1Total = (minusAmt * (decimal)pLevy1Percentage) / 100;
				}

				if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation) {
					pSourceTran.Levy2Total = (minusAmt * (decimal)pLevy2Percentage) / 100;
				}

			} else if (pLevy1RateType == (int)SdlVenueConfig.LevyRateTypes.ShowHotelLevies) {
				// This choice follows levy 1's rate type only, and applies to both levies.
				pSourceTran.Amount += pSourceTran.LevyTotal;
			}
		}

		/// <summary>
		/// Builds unsaved preview rows for several reservations: room, child and package rows in
		/// the manner of generateRoomCharges, with nothing cancelled, saved or commissioned. Unlike
		/// the saving path, a positive unit price always means a per-unit row, child rows are added
		/// whatever their price, and every row is a guest row. Person rows are charged to the
		/// reservation itself.
		/// </summary>
		public static SdlTransaction[] GetRateTransactions(SdlReservation[] pResers, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol) {
			List<SdlTransaction> trans = new List<SdlTransaction>();
			SdlTransaction tran = new SdlTransaction();
			foreach (SdlReservation res in pResers) {

				int nights = (res.DateDeparture.Date - res.DateArrival.Date).Days;
				if (res.PricePerDayUnit > 0) {
					// Per-unit preview rows carry -1 as the charge-to reservation, while
					// Original_Row_ReservationID still names the reservation.
					trans.Add(getRoomCharge(res.PricePerDayUnit, 0, 0, 0, 0, nights, true, res.DateArrival, -1, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol));
				} else {
					if (res.Adults > 0) {
						decimal onePersonAmt = 0;
						switch (res.Adults) {
							case 1:
								onePersonAmt = res.PricePerDaySingle;
								break;
							case 2:
								onePersonAmt = res.PricePerDaySharing;
								break;
							case 3:
								onePersonAmt = res.PricePerDayExtraAdult;
								break;
							case 4:
								onePersonAmt = res.PricePerDayAdult4;
								break;
							case 5:
								onePersonAmt = res.PricePerDayAdult5;
								break;
							case 6:
								onePersonAmt = res.PricePerDayAdult6;
								break;
							case 7:
								onePersonAmt = res.PricePerDayAdult7;
								break;
							case 8:
								onePersonAmt = res.PricePerDayAdult8;
								break;
							default:
								onePersonAmt = res.PricePerDayAdult9p;
								break;
						}
						tran = getRoomCharge(onePersonAmt, res.Adults, 0, 0, 0, nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
						trans.Add(tran);
					}
					if (res.Child1 > 0) {
						tran = getRoomCharge(res.PricePerDayChild1, 0, res.Child1, 0, 0, nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
						trans.Add(tran);
					}
					if (res.Child2 > 0) {
						tran = getRoomCharge(res.PricePerDayChild2, 0, 0, res.Child2, 0, nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
						trans.Add(tran);
					}
					if (res.Child3 > 0) {
						tran = getRoomCharge(res.PricePerDayChild3, 0, 0, 0, res.Child3, nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
						trans.Add(tran);
					}



				}
				// Package rows follow the rules of generateRoomCharges, except that child rows are
				// labelled " - per child" instead of custom band names.
				if (res.RateNameID > 0) {
					BrameviaRate rateVals = new BrameviaRate(res.VenueID, res.ChannelID, res.DateArrival.Month, res.DateArrival.Year, res.RateNameID);
					if (rateVals.mRateVals != null && rateVals.mRateVals[0].mIsPackage) {
						string s;
						int qty;
						decimal price;
						foreach (BrameviaRate.RateValues val in rateVals.mRateVals) {
							if (val.mProductID > 0 && val.mIsActive && val.mIsPackage) {
								qty = (val.mQuantity[res.DateArrival.Day - 1] == 0 ? (res.DateDeparture.Date - res.DateArrival.Date).Days : val.mQuantity[res.DateArrival.Day - 1]);
								if (val.mRateType == 0) {
									price = val.mUnit[res.DateArrival.Day - 1];
									s = "";
									tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID);
									trans.Add(tran);
								} else {
									int baseQty = qty;
									if (res.Adults > 0) {
										price = val.mAdultpp[res.DateArrival.Day - 1];
										qty = (baseQty * res.Adults);
										s = " - per Adult";
										tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID);
										trans.Add(tran);
									}
									if (res.Child1 > 0) {
										price = val.mChild1pp[res.DateArrival.Day - 1];
										qty = (baseQty * res.Child1);
										s = " - per child";
										tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID);
										trans.Add(tran);
									}
									if (res.Child2 > 0) {
										price = val.mChild2pp[res.DateArrival.Day - 1];
										qty = (baseQty * res.Child2);
										s = " - per child";
										tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID);
										trans.Add(tran);
									}
									if (res.Child3 > 0) {
										price = val.mChild3pp[res.DateArrival.Day - 1];
										qty = (baseQty * res.Child3);
										s = " - per child";
										tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, s, qty, price, val.mProductID);
										trans.Add(tran);
									}
								}
							}
						}
					}
				}

			}

			return trans.ToArray();
		}

		/// <summary>
		/// Recomputes and stores the balances, discarding the totals.
		/// </summary>
		public static void UpdateBalances(int pRow_ReservationID) {
			decimal guestBalance = 0;
			decimal accountBalance = 0;
			UpdateBalances(pRow_ReservationID, out guestBalance, out accountBalance);
		}

		//Updates the transaction balances on the reservation. A refresh before starting is encouraged to avoid overwrite with corrupt data!
		public static void UpdateBalances(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance) {
			guestBalance = 0;
			accountBalance = 0;
			SqlConnection myConnection = SdlDB.newConnection();

			//calculate balance..
			SdlTransaction.CalcReservationBalance(pRow_ReservationID, out guestBalance, out accountBalance);

			//assuming you'll do a refresh from the db before updaring, the grand total should not have been corrupted from this method..
			
			try {
                // The balance calculation above runs outside this try, so its errors propagate;
                // only failures of this UPDATE are logged and swallowed.
                string SQL = "UPDATE SdReservations SET BalanceGuest=@BalanceGuest,BalanceCompany=@BalanceCompany WHERE Row_ReservationID=" + pRow_ReservationID;
				myConnection.Open();
				SqlCommand myCommand = new SqlCommand(SQL, myConnection);
				myCommand.Parameters.Add("@BalanceGuest", SqlDbType.Money).Value = guestBalance;
				myCommand.Parameters.Add("@BalanceCompany", SqlDbType.Money).Value = accountBalance;
				myCommand.ExecuteNonQuery();
				myConnection.Close();
			} catch (Exception ex) {
				myConnection.Close();
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
			}
		}

		/// <summary>
		/// Sums uncancelled amounts charged to the reservation in one query, split into guest
		/// (OnAccount false) and account (OnAccount true) totals. Charges are positive and payments
		/// negative, so 480 of charges and a -500 payment give a guest balance of -20. A
		/// non-positive ID returns zeros without a query; errors are logged and rethrown.
		/// </summary>
		public static void CalcReservationBalance(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance) {
			guestBalance = 0;
			accountBalance = 0;
			SqlConnection myConnect = SdlDB.newConnection();
            SqlDataReader myReader ;
			string sqlGuestBalance;
			string sqlAccountBalance;

			if (pRow_ReservationID <= 0) {
				return;
			}

			try {
				myConnect.Open();

				sqlGuestBalance = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" + pRow_ReservationID.ToString() + " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
				sqlAccountBalance = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" + pRow_ReservationID.ToString() + " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL";
				
				SqlCommand myCommand2 = new SqlCommand("SELECT (" + sqlGuestBalance + ") AS resBalance,(" + sqlAccountBalance + ") AS accBalance", myConnect);
                myCommand2.CommandTimeout = 0;
				myReader = myCommand2.ExecuteReader();
				if ((myReader.Read())) {
					guestBalance = SdlDB.SQLGetDecimal(myReader, 0);
					accountBalance = SdlDB.SQLGetDecimal(myReader, 1);
				}
				myReader.Close();
				myConnect.Close();
			} catch (Exception ex) {
				myConnect.Close();
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				throw new Exception("Could not calculate balance", ex);

			}
		}

		/// <summary>
		/// Extracts the tax included in the non-levy part of the amount: Amount 240 with 10 of
		/// levies at 15% gives 230 × 15 / 115 = 30. Negative amounts give negative tax, and nothing
		/// is rounded here.
		/// </summary>
		void calcTax() {
			mTax = (mAmount - LevyTotal) * (decimal)mTaxPerc / (100 + (decimal)mTaxPerc);
		}

		/// <summary>
		/// Cancels each transaction in turn and returns false if any cancel reported failure; later
		/// items are still attempted. A null list returns true.
		/// </summary>
		public static bool CancelTransactions(List<SdlTransaction> pTrans, string pReason, int pActiveUserID) {
			bool ret = true;
			if (pTrans != null) {
				foreach (SdlTransaction tran in pTrans) {
					if (!tran.CancelTransaction(pReason, pActiveUserID)) {
						ret = false;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Cancels with commission reversal and the invoice check both on.
		/// </summary>
		public bool CancelTransaction(string pReason, int pActiveUserID) {
			return CancelTransaction(pReason, pActiveUserID, true);
		}

		public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions) {
			return CancelTransaction(pReason, pActiveUserID, pReverseCommissions, true);
		}

		/// <summary>
		/// Reverses a transaction by inserting a copy with negated amount and tax that points back
		/// to it, then marking the original as cancelled. Invoiced rows are refused when
		/// pCheckIfInvoiced is set, and rows already cancelled are left as they are; both return
		/// false. Returns true only when the original row was updated.
		/// </summary>
		public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced) {
			if (pCheckIfInvoiced && OnInvoice) {
				return false;
			}

			bool ret = false;

			try {
				if (mCancelTransactionID <= 0) {
					SqlConnection myConnection;
					// MemberwiseClone keeps every descriptive field of the original; the
					// reversal's own ID comes from Save, which resets it.
					SdlTransaction tCancel = (SdlTransaction)this.MemberwiseClone();
					tCancel.Amount = tCancel.Amount * -1;
					tCancel.Tax = tCancel.Tax * -1;
					tCancel.DateChanged = DateTime.Now;
					tCancel.ChangeByUserID = pActiveUserID;
					tCancel.ChangeReason = pReason;
					// Setting CancelTransactionID makes the clone IsCancelled, so Save won't
					// negate it again and a -500 payment is reversed by +500. Save recalculates
					// the reversal's tax from its negated amount.
					tCancel.CancelTransactionID = mTransactionID;
					if (tCancel.Save((float)tCancel.TaxPerc, true)) {
						myConnection = SdlDB.newConnection();
						try {
							// The IS NULL guard makes the update match nothing if the original was
							// cancelled in the meantime, and ret is then false.
							string sql = "UPDATE SdTransactions SET Cancel_TransactionID=" + tCancel.TransactionID + ",DateChanged=@DateChanged,Change_UserID=" + pActiveUserID + ",ChangeReason=" + SdlDB.setString(pReason, true) + " WHERE TransactionID=" + mTransactionID + " AND Cancel_TransactionID IS NULL";
							myConnection.Open();
							SqlCommand myCommand = new SqlCommand(sql, myConnection);
							myCommand.Parameters.Add("@DateChanged", SqlDbType.DateTime).Value = DateTime.Now;
							ret = myCommand.ExecuteNonQuery() > 0;
							myConnection.Close();
							// Balances are recomputed whether or not the original row was updated.
							SdlTransaction.UpdateBalances(mRow_ReservationID);
							if (ret) {
								// Commission reversal follows only for accommodation rows and only
								// when the caller asks for it.
								if (mIsAccommodation & pReverseCommissions) {
									reverseCommission(mTransactionID, mOriginal_Row_ReservationID, pReason, pActiveUserID);
								}
								SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
							}
						} catch (Exception ex) {
							myConnection.Close();
							SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
							throw new Exception("Could not update the transaction", ex);
						}
					}
				}
			} catch (Exception ex) {
				SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
				throw new Exception("Could not cancel the transaction", ex);

			}

			return ret;
		}

		/// <summary>
		/// Cancels add-on product rows that originated from the reservation, found through the
		/// venue's add-on product type, under SdlDB.LordaliaUserID with a fixed reason.
		/// </summary>
		public static bool CancelAddOnProducts(int pRow_ResID, int pVenueID) {
			int prodTypeID = SdlProduct.GetAddOnProductTypeID(pVenueID);
			string where = " Original_Row_ReservationID=" + pRow_ResID + " AND ProductID IN (SELECT P.ProductID FROM SdProducts P WHERE P.ProductTypeID=" + prodTypeID.ToString() + " AND P.VenueID=" + pVenueID + ")";
			return CancelAllTransactions(pRow_ResID, "Reservation updated by integrator", SdlDB.LordaliaUserID, false, where);
		}

		/// <summary>
		/// Cancels every uncancelled row that originated from the reservation, wherever it is
		/// charged.
		/// </summary>
		public static bool CancelAllOriginalTransactions(int pRow_ResID, string pReason, int pActiveUserID) {
			return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, false, " Original_Row_ReservationID=" + pRow_ResID);
		}
		
		/// <summary>
		/// Cancels rows charged to or originating from the reservation. For a whole group whose
		/// master doesn't pay, the selection becomes every row charged to any active reservation of
		/// the group instead.
		/// </summary>
		public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, bool pEntireGroup) {
			string where = " (Row_ReservationID=" + pRow_ResID + " OR Original_Row_ReservationID=" + pRow_ResID + ")";
			if (pEntireGroup && !SdlReservation.MasterPays(pRow_ResID)) {
				where = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID.ToString() + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
			}
			return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, pExludingCancellationFees, where);
		}

		/// <summary>
		/// Shared worker: pWhere is a condition without WHERE and is inserted raw. Loads matching
		/// uncancelled rows and cancels each with default options, so invoiced rows are skipped and
		/// accommodation cancels reverse commissions. Returns false only for a non-positive
		/// reservation ID; individual cancel results are not reported.
		/// </summary>
		public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, string pWhere) {
			if (pRow_ResID <= 0) {
				return false;
			}

			//update existing transactions to remove..
			SdlTransaction aTran = new SdlTransaction();
			
			try {
				// With the exclusion flag a row stays in only if it has a product other than the
				// cancellation fee or an expense type other than refund; payment rows with neither
				// also drop out.
				if (pExludingCancellationFees) {
					pWhere = pWhere + " AND ((ProductID IS NOT NULL AND ProductID<>" + (int)SdlTransaction.Products.CancellationFee + ") OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + (int)SdlTransaction.ExpenseTypes.Refund + "))";
				}

				SdlTransaction[] trans = aTran.LoadTransactions(" WHERE " + pWhere + " AND Cancel_TransactionID IS NULL");
					
				if (trans != null) {
					if (trans.Length > 0) {
						foreach (SdlTransaction tran in trans) {
							tran.CancelTransaction(pReason, pActiveUserID);
						}
					}
				}
			} catch (Exception ex) {
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				throw new Exception("Could not cancel transactions", ex);
			}
			return true;
		}

		/// <summary>
		/// Moves uncancelled, uninvoiced rows between guest and account by cancelling and re-saving
		/// each with the new OnAccount flag. When the master pays only the reservation's own rows
		/// move; otherwise the rows of every active group reservation. Moving to account then
		/// charges commission on the moved total, while moving back to the guest leaves commission
		/// rows where they are.
		/// </summary>
		public static bool TransferAllTransactions(int pRow_ResID, int pActiveUserID, bool pToAccount, bool pAccomOnly, bool pIsLiteChannel, float pCommTax, bool pReverseCommissions) {
			if (pRow_ResID <= 0) {
				return false;
			}

			string whereClause = "";
			if (SdlReservation.MasterPays(pRow_ResID)) {
				whereClause = " Row_ReservationID=" + pRow_ResID;
			} else {
				whereClause = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID.ToString() + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
			}
			if (pAccomOnly) {
                whereClause = whereClause + " AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";
                    }
            // Selects rows currently on the side opposite the target.
            string sql = "SELECT TransactionID FROM SdTransactions WHERE " + whereClause + " AND OnAccount=" + SdlDB.SQLBoolean(!pToAccount) + " AND Cancel_TransactionID IS NULL";
                    
			SdlTransaction transInfo = new SdlTransaction();
			SqlConnection myConnect = SdlDB.newConnection();
			SqlDataReader myReader;
			
			try {
				myConnect.Open();
				SqlCommand myCommand = new SqlCommand(sql, myConnect);
				myReader = myCommand.ExecuteReader();
				
				decimal totalCharge = 0;
				while ((myReader.Read())) {
					// One instance is reused; Load overwrites every field it reads before the row
					// is edited.
					if (transInfo.Load(SdlDB.SQLGetId(myReader, 0)) && transInfo.OnInvoice == false) {
						if (pToAccount || transInfo.ExpenseTypeID != (int)SdlTransaction.ExpenseTypes.Commissions) {
							transInfo.OnAccount = pToAccount;
							// Only rows edited successfully count toward the commission base;
							// moving 480 of accommodation charges gives a base of 480.
							if (transInfo.EditTransaction("Pay By Changed", pActiveUserID, pReverseCommissions)) {
								totalCharge += transInfo.Amount;
							}
						}
					}
				}
				myReader.Close();
				myConnect.Close();

				// Commission is charged to the group master when the reservation charges the
				// master room.
				if (pToAccount && totalCharge > 0) {
					SdlReservation res = new SdlReservation();
					if (res.load(pRow_ResID)) {
						int commChargeTo_Row_ReservationID = res.Row_ReservationID;
						if (res.CRS_GroupID > 0 && res.ChargeMasterRoom) {
							commChargeTo_Row_ReservationID = res.CRS_GroupID;
						}
						ChargeCommission(res, commChargeTo_Row_ReservationID, totalCharge, pCommTax, pIsLiteChannel);
					}
				}
				
			} catch (Exception ex) {
				myConnect.Close();
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				throw new Exception("Could not transfer transactions", ex);
			}

			return true;
		}

		/// <summary>
		/// Switches a group between charging the master room and charging each member, then moves
		/// accommodation, commission and rate-linked rows to match by cancel-and-resave without
		/// commission reversal. The row moves run only when the flag update touched at least one
		/// reservation, and invoiced rows stay where they are.
		/// </summary>
		public static bool TransferGroupTransactions(int pCRS_GroupID, int pActiveUserID, bool pToMaster) {
			if (pCRS_GroupID <= 0) {
				return false;
			}

			string sql;
			SqlConnection myConnect = SdlDB.newConnection();
			SqlDataReader myReader;

			try {
				sql = "UPDATE SdReservations SET ChargeMasterRoom = " + SdlDB.SQLBoolean(pToMaster) + " WHERE CRS_GroupReservationID = " + pCRS_GroupID;
				SdlReservation.SetLastSaved(pCRS_GroupID);
				myConnect.Open();
				if (new SqlCommand(sql, myConnect).ExecuteNonQuery() > 0) {


					// Toward the master, rows on any group reservation move to the master's ID;
					// back, rows on the master return to their Original_Row_ReservationID. Rows
					// already in place are skipped.
					sql = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + (int)SdlTransaction.ExpenseTypes.Commissions + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";

					if (pToMaster) {
						sql = sql + " AND Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID + ")";
					} else {
						sql = sql + " AND Row_ReservationID = " + pCRS_GroupID;
					}

                    SdlTransaction transInfo = new SdlTransaction();

                    SqlCommand myCommand = new SqlCommand(sql, myConnect);
					myReader = myCommand.ExecuteReader();
					while ((myReader.Read())) {
						if (transInfo.Load(SdlDB.SQLGetId(myReader, 0)) && transInfo.OnInvoice == false) {
							if (pToMaster) {
								if (transInfo.Row_ReservationID != pCRS_GroupID) {
									transInfo.Row_ReservationID = pCRS_GroupID;
									transInfo.EditTransaction("Group Allocation Changed", pActiveUserID, false);
								}
							} else {
								if (transInfo.Row_ReservationID != transInfo.Original_Row_ReservationID) {
									transInfo.Row_ReservationID = transInfo.Original_Row_ReservationID;
									transInfo.EditTransaction("Group Allocation Changed", pActiveUserID, false);
								}
							}
						}
					}
					myReader.Close();
				}
                myConnect.Close();
            } catch (Exception ex) {
				myConnect.Close();
				SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
				throw new Exception("Could not transfer transactions", ex);
			}
			return true;
		}

        /// <summary>
        /// Switches a reservation's uncancelled accommodation rows to a new product and swaps the
        /// old product type name for the new one in each comment. Edits skip commission reversal
        /// and the invoice check, so invoiced rows change too and keep their invoice link through
        /// EditTransaction. Returns false without changes when the reservation, product or either
        /// type name is missing.
        /// </summary>
        public static bool ChangeTransactionProduct(int pRow_ReservationID, int pProductID, string pNewProductName, string pOldProductName, string pNewProductTypeName, string pOldProductTypeName, int pActiveUserID) {
            if (pRow_ReservationID <= 0)
            {
                return false;
            }

            if (pProductID <= 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(pNewProductTypeName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(pOldProductTypeName))
            {
                return false;
            }

            SqlDataReader myReader;
            SqlConnection myConnect = SdlDB.newConnection();

            try
            {
                string sql = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND Row_ReservationID = " + pRow_ReservationID;

                myConnect.Open();

                SqlCommand myCommand = new SqlCommand(sql, myConnect);
                myReader = myCommand.ExecuteReader();
                while ((myReader.Read()))
                {
                    SdlTransaction transInfo = new SdlTransaction();
                    if (transInfo.Load(SdlDB.SQLGetId(myReader, 0)) && transInfo.ProductID != pProductID)
                    {
                        // Replace swaps every occurrence of the old type name, so "Double for 2
                        // adults ..." becomes "Twin for 2 adults ..." when moving from Double to
                        // Twin.
                        transInfo.Comments = transInfo.Comments.Replace(pOldProductTypeName, pNewProductTypeName);
                        transInfo.ProductID = pProductID;

                        transInfo.EditTransaction("Accomodation product changed", pActiveUserID, false, false);
                    }
                }
                myReader.Close();
                myConnect.Close();
            }
            catch (Exception ex)
            {
                myConnect.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", ex);
            }

            return true;
        }

		/// <summary>
		/// Edits with commission reversal and the invoice check both on.
		/// </summary>
		public bool EditTransaction(string pReason, int pActiveUserID) {
			return EditTransaction(pReason, pActiveUserID, true); 
		}

		public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions) {
			return EditTransaction(pReason, pActiveUserID, pReverseCommissions, true);
		}

		/// <summary>
		/// Applies this object's current field values as a replacement for its stored row: reloads
		/// the stored copy by TransactionID, cancels it, then saves this object as a new row.
		/// Returns false when the stored row isn't found or its cancel reports failure, and the
		/// replacement is then not saved. Save uses the object's own tax rate and runs the usual
		/// balance refresh.
		/// </summary>
		public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced) {
			SdlTransaction tran = new SdlTransaction();
			if (tran.Load(TransactionID)) {
				if (tran.CancelTransaction(pReason, pActiveUserID, pReverseCommissions, pCheckIfInvoiced)) {
					//Save new updated transaction..

					bool isOk = this.Save((float)mTaxPerc);
					// When invoicing was not checked and the row was on an invoice, the invoice
					// link is moved from the old ID to the new one so the invoice keeps its line;
					// a failure there is only logged.
					if (isOk && !pCheckIfInvoiced && InvoiceID > 0) {
						//Repoint new transaction to existing invoice..
						SqlConnection myConnection = SdlDB.newConnection();
						try {
							
							string sql = "UPDATE SxInvoiceTransaction SET TransactionID = " + TransactionID + " WHERE TransactionID = " + tran.TransactionID + " AND InvoiceID = " + InvoiceID + " AND VenueID = " + VenueID;

							myConnection.Open();
							new SqlCommand(sql, myConnection).ExecuteNonQuery();
							myConnection.Close();
						} catch (Exception ex) {
							myConnection.Close();
							SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
						}

					}
					return isOk;
				}
			}
			return false;
		}

		/// <summary>
		/// Flat row for the CRS transaction report; the fields follow the report query's columns in
		/// order.
		/// </summary>
		[Serializable]
		public struct CRSreportInfo {
			public int VenueID;
			public int mRow_ReservationID;
			public string mComments;
			public decimal mTax;
			public decimal mAmount;
			public DateTime mDateEffective;
			public DateTime mBankDate;
			public DateTime mDateCreated;
		}


		/// <summary>
		/// Report rows for an inclusive date range: payments by bank date, everything else by
		/// effective date, both compared with the start and end days. Limited to one venue or, for
		/// a venue of 0 or below, to every venue of the channel, with cancelled rows excluded.
		/// pSQLWhere is appended raw, so it must start with AND. Returns null for a reversed range
		/// or any error, otherwise an ArrayList of boxed CRSreportInfo values.
		/// </summary>
		public static ArrayList GetCRSTransReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere) {
			int pos;
			CRSreportInfo transInfo;

			string sql = "";

			SqlDataReader myReader;
			SqlConnection myConnect = SdlDB.newConnection();
			ArrayList arrAll = new ArrayList();

			if (pStartDate > pEndDate) {
				return null;
			}

			try {
				sql = "SELECT SdTransactions.VenueID ,SdTransactions.Row_ReservationID ,SdTransactions.Comments ,SdTransactions.Tax ,SdTransactions.Amount ,SdTransactions.DateEffective ,SdTransactions.BankDate ,SdTransactions.DateCreated FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND ((SdTransactions.PaymentTypeID is not null and SdTransactions.BankDate>=@StartDate and SdTransactions.BankDate<=@EndDate) or (SdTransactions.PaymentTypeID is null and SdTransactions.DateEffective>=@StartDate and SdTransactions.DateEffective<=@EndDate))";
				if (pVenueID > 0) {
					sql = sql + " AND VenueID=" + pVenueID;
				} else {
					sql = sql + " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WHERE ChannelID=" + pChannelID + ")";
				}
				if (pSQLWhere.Trim().Length > 0) {
					sql = sql + pSQLWhere;
				}
				myConnect.Open();
				SqlCommand myCommand = new SqlCommand(sql, myConnect);
				myCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
				myCommand.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
				myReader = myCommand.ExecuteReader();
				while ((myReader.Read())) {
					pos = 0;
					transInfo = new CRSreportInfo();
					// pos advances with each read, keeping the reads in step with the select list.
					transInfo.VenueID = myReader.GetInt32(pos++);
					transInfo.mRow_ReservationID = SdlDB.SQLGetId(myReader, pos++);
					transInfo.mComments = SdlDB.SQLGetString(myReader, pos++);
					transInfo.mTax = SdlDB.SQLGetDecimal(myReader, pos++);
					transInfo.mAmount = SdlDB.SQLGetDecimal(myReader, pos++);
					transInfo.mDateEffective = myReader.GetDateTime(pos++);
					transInfo.mBankDate = myReader.GetDateTime(pos++);
					transInfo.mDateCreated = myReader.GetDateTime(pos++);

					arrAll.Add(transInfo);
				}
				myReader.Close();
				myConnect.Close();
			} catch (Exception ex) {
				myConnect.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				return null;
			}
			return arrAll;
		}



	}




}
