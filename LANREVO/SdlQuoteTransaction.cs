/*
 * Stores, loads, charges, cancels and moves the money rows of the SdTransactions table behind
 * reservations and quotes, one SdlQuoteTransaction per row. To charge a stay, ChargeAccommodation
 * calls generateRoomCharges. That method cancels the stay's earlier room and package rows, builds
 * new ones through getRoomCharge, generateRoomTranLevies and chargePackageProduct, saves them, and
 * ends with ChargeCommission; GetRateTransactions builds the same rows unsaved for a quote. A
 * stored row's amounts are never edited in place: Save always inserts, and CancelTransaction and
 * EditTransaction insert a negated reversal, link the pair through Cancel_TransactionID and
 * re-save edited data as a new row. Save and CancelTransaction both finish by recomputing the
 * reservation's guest and account balances, and the static mTotalComms carries covered commission
 * from ChargeCommission back to ChargeAccommodation.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
#region SdlQuoteTransaction
namespace LANREVO
{
    /// <summary>
    /// Each instance holds one SdTransactions row in its fields. Instance loaders such as Load and
    /// LoadTransactions write every row they read into the fields of the instance they are called
    /// on, so after a call that instance holds the last row read while the returned array holds
    /// separate copies. Static helpers build fresh instances, set properties and call Save, which
    /// inserts a new row from those fields.
    /// </summary>
    public class SdlQuoteTransaction
    {
        #region Variables
        /// <summary>
        /// -1 marks an instance not yet stored; Save resets it to -1 before inserting and then
        /// takes the id returned by the INSERT's OUTPUT clause, so saving the same instance twice
        /// writes two rows.
        /// </summary>
        private int mTransactionID = -1;
        /// <summary>
        /// Written and read as RatePriceTypeID; initNew sets PerUnit, and none of the charge
        /// builders in this class change it, so the rows they save keep PerUnit.
        /// </summary>
        private RateType mRatePriceType;
        private int mChannelID = -1;
        /// <summary>
        /// The reservation the amount is booked against and whose balances it counts toward. For a
        /// group that charges the master room this is the master's id (CRS_GroupID), not the
        /// guest's own reservation.
        /// </summary>
        private int mRow_ReservationID = -1;
        /// <summary>
        /// The reservation the charge was raised for. Save and LoadTransactions copy
        /// Row_ReservationID into it when it is not positive, so it falls back to the charged
        /// reservation; TransferGroupTransactions uses it to move charges back from the master
        /// room.
        /// </summary>
        private int mOriginal_Row_ReservationID = -1;
        private int mVenueID = -1;
        private int mProductID = -1;
        private int mPaymentTypeID = -1;
        private int mUserID = -1;
        private bool mOnAccount = false;
        /// <summary>
        /// Only meaningful for payments: Save writes today's date for any row without a positive
        /// PaymentTypeID and the date part of this field otherwise, and GetCRSTransReport filters
        /// payments on it.
        /// </summary>
        private DateTime mBankDate = DateTime.Now;
        private DateTime mDateCreated = DateTime.Now;
        private DateTime mDateEffective = DateTime.Now.Date;
        private DateTime mDateChanged = DateTime.Now;
        private string mChangeReason = "";
        private int mChangeByUserID = -1;
        private string mExtraProductName = "";
        private string mExtraProductDescription = "";
        private string mExtraProductTypeName = "";
        private string mComments = "";
        /// <summary>
        /// Save forces values below 1 to 1 before dividing Amount by it, so a row it writes never
        /// has a zero quantity.
        /// </summary>
        private short mQuantity = 1;
        /// <summary>
        /// The sign carries meaning: charges are positive, payments are stored negative (Save flips
        /// positive payment amounts), and commission rows are written negative. Balances are plain
        /// sums of this column.
        /// </summary>
        private decimal mAmount = 0;
        /// <summary>
        /// Zero means not set: the UnitPrice getter and both loaders replace it with Amount /
        /// Quantity, and Save always recomputes it that way before inserting.
        /// </summary>
        private decimal mUnitPrice = 0;
        /// <summary>
        /// Zero means not computed: the Tax getter and LoadTransactions call calcTax when it is 0,
        /// and Save always recomputes it.
        /// </summary>
        private decimal mTax = 0;
        private int mExpenseTypeID = -1;
        /// <summary>
        /// Links a reversal to its original in both directions: CancelTransaction saves the negated
        /// copy with this set to the original's id, then stamps the original with the copy's id.
        /// Any positive value makes IsCancelled true, and the balance sums and reservation listings
        /// skip rows where it is set.
        /// </summary>
        private int mCancelTransactionID = -1;
        private short mAdults = 0;//for RoomCharge only
        private short mChild1 = 0;//for RoomCharge only
        private short mChild2 = 0;
        private short mChild3 = 0;
        /// <summary>
        /// Defaults to 1; Save writes 1 for any value below 1, and LoadTransactions reads a NULL as
        /// 1.
        /// </summary>
        private short mNights = 1;
        private bool mIsAccommodation = false;
        /// <summary>
        /// A percentage such as 15 for 15%, applied tax-inclusively: calcTax and the levy tax
        /// properties take the tax part of a gross amount as gross × p / (100 + p).
        /// </summary>
        private double mTaxPerc = 0;
        /// <summary>
        /// Only LoadTransactions fills this, from the first live invoice link for the row; there is
        /// no setter, so instances built in code keep -1 and OnInvoice stays false for them.
        /// </summary>
        private int mInvoiceID = -1;
        /// <summary>
        /// Whether levy amounts sit inside Amount depends on the levy rate type (see
        /// generateRoomTranLevies); calcTax subtracts their sum from Amount before taking tax.
        /// </summary>
        private decimal mLevy1Total = 0;
        private decimal mLevy2Total = 0;
        private int mRateNameID = -1;
        #endregion
        #region Enumerations
        /// <summary>
        /// Product ids with a fixed meaning. CancellationFee is negative, so IsProduct tests for it
        /// explicitly and CancelAllTransactions can leave such rows out.
        /// </summary>
        public enum Products
        {
            CancellationFee = -2
        }
        /// <summary>
        /// Values stored in PaymentTypeID; GetPaymentTypeText maps the same numbers to display
        /// text, so the two must be changed together.
        /// </summary>
        public enum PaymentTypes
        {
            Cash = 1,
            CreditCard = 2,
            Cheque = 3,
            BankTransfer = 4,
            DebitCard = 7,
            eCommerce = 11,
            InternetCC = 12
        }
        /// <summary>
        /// These values must match the ExpenseTypeID values stored in SdTransactions. Commissions,
        /// CommissionsPaid and DepositBalanceDue rows are the ones reverseCommission finds and cancels.
        /// </summary>
        public enum ExpenseTypes
        {
            Refund = 1,
            Commissions = 2,
            CommissionsPaid = 6,
            WriteOffCredit = 14,
            WriteOffDebit = 15,
            DepositBalanceDue = 21
        }
        /// <summary>
        /// Stored as RatePriceTypeID; LoadTransactions casts the stored integer straight to this
        /// enum, so a number outside these values still loads, as an unnamed enum value.
        /// </summary>
        public enum RateType
        {
            PerUnit = 1,
            PerPerson = 2,
            SingleAdult = 3,
            PerAdultSharing = 4,
            ExtraAdult = 5
        }
        #endregion
        #region Static Functions
        /// <summary>
        /// Maps the PaymentTypes numbers to display text. Any id without a case, such as 5 or -1,
        /// falls through and returns Cash, the initial value.
        /// </summary>
        public static string GetPaymentTypeText(int pPaymentTypeID)
        {
            string lPTName = "Cash";

            switch (pPaymentTypeID)
            {
                case 1: lPTName = "Cash"; break;
                case 2: lPTName = "Credit Card"; break;
                case 3: lPTName = "Cheque"; break;
                case 4: lPTName = "Bank Transfer"; break;
                case 7: lPTName = "Debit Card"; break;
                case 11: lPTName = "eCommerce"; break;
                case 12: lPTName = "Internet Credit Card"; break;
            }

            return lPTName;
        }
        #endregion
        #region Shared Properties
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }
        /// <summary>
        /// Always incl. VAT (in case of SA)
        /// </summary>
        public decimal Levy1Total
        {
            get { return mLevy1Total; }
            set { mLevy1Total = value; }
        }
        /// <summary>
        /// Always incl. VAT (in case of SA)
        /// </summary>
        public decimal Levy2Total
        {
            get { return mLevy2Total; }
            set { mLevy2Total = value; }
        }
        /// <summary>
        /// Always incl. VAT (in case of SA)
        /// </summary>
        public decimal LevyTotal
        {
            get { return mLevy1Total + mLevy2Total; }
        }
        /// <summary>
        /// Not incl. Levies... Just of levy1
        /// </summary>
        public decimal Levy1Taxes
        {
            get
            {
                // Extracts the tax contained in the tax-inclusive levy amount and rounds to cents,
                // halves away from zero. Example: Levy1Total 11.50 at TaxPerc 15 gives 11.50 × 15
                // / 115 = 1.50.
                decimal lValue = (mLevy1Total * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc);
                return decimal.Round(lValue, 2, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Not incl. Levies... Just of levy2
        /// </summary>
        public decimal Levy2Taxes
        {
            get
            {
                decimal lValue = (mLevy2Total * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc);
                return decimal.Round(lValue, 2, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Total taxes... Not incl. any levies
        /// </summary>
        public decimal LevyTaxes
        {
            get
            {
                // Rounds once on the combined levies, so it can differ by a cent from Levy1Taxes +
                // Levy2Taxes. Example at 15%: levies of 0.05 each give 0.0065 apiece, which round
                // to 0.01 each (0.02 together), while 0.10 × 15 / 115 = 0.013 rounds to 0.01.
                decimal lValue = ((mLevy1Total + mLevy2Total) * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc);
                return decimal.Round(lValue, 2, MidpointRounding.AwayFromZero);
            }
        }
        public bool OnInvoice
        {
            get
            {
                // Positive only for rows loaded through LoadTransactions that have a live invoice
                // link; CancelTransaction and EditTransaction refuse such rows unless their
                // invoice check is switched off.
                return mInvoiceID > 0;
            }
        }
        public int InvoiceID
        {
            get
            {
                return mInvoiceID;
            }
        }
        /// <summary>
        /// Save overwrites this with its pTaxPerc argument before computing tax, so callers that
        /// set it pass the same value to Save; the levy builders read it before saving.
        /// </summary>
        public double TaxPerc
        {
            get
            {
                return mTaxPerc;
            }
            set
            {
                mTaxPerc = value;
            }
        }
        /// <summary>
        /// Marks room charges. Only these rows get levies in generateRoomTranLevies, and cancelling
        /// one triggers reverseCommission; accomReCharge cancels them along with rate-priced rows.
        /// </summary>
        public bool IsAccommodation
        {
            get
            {
                return mIsAccommodation;
            }
            set
            {
                mIsAccommodation = value;
            }
        }
        public RateType RatePriceType
        {
            get
            {
                return mRatePriceType;
            }
            set
            {
                mRatePriceType = value;
            }
        }
        public int ChannelID
        {
            get
            {
                return mChannelID;
            }
            set
            {
                mChannelID = value;
            }
        }
        /// <summary>
        /// Save writes negative values as 0 with the single exception of -2, which it passes
        /// through.
        /// </summary>
        public short Adults
        {
            get
            {
                return mAdults;
            }
            set
            {
                mAdults = value;
            }
        }
        public short Child1
        {
            get
            {
                return mChild1;
            }
            set
            {
                mChild1 = value;
            }
        }
        public short Child2
        {
            get
            {
                return mChild2;
            }
            set
            {
                mChild2 = value;
            }
        }
        public short Child3
        {
            get
            {
                return mChild3;
            }
            set
            {
                mChild3 = value;
            }
        }
        public short Nights
        {
            get
            {
                return mNights;
            }
            set
            {
                mNights = value;
            }
        }
        public int TransactionID
        {
            get
            {
                return mTransactionID;
            }
            set
            {
                mTransactionID = value;
            }
        }
        public int ChangeByUserID
        {
            get
            {
                return mChangeByUserID;
            }
            set
            {
                mChangeByUserID = value;
            }
        }
        public int Row_ReservationID
        {
            get
            {
                return mRow_ReservationID;
            }
            set
            {
                mRow_ReservationID = value;
            }
        }
        public int Original_Row_ReservationID
        {
            get
            {
                return mOriginal_Row_ReservationID;
            }
            set
            {
                mOriginal_Row_ReservationID = value;
            }
        }
        public int VenueID
        {
            get
            {
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }
        /// <summary>
        /// True for positive product ids and for the negative CancellationFee id; Save accepts a
        /// row without payment or expense type only when this is true.
        /// </summary>
        public bool IsProduct
        {
            get
            {
                if (mProductID > 0 || mProductID == (int)Products.CancellationFee)
                    return true;
                else
                    return false;
            }
        }
        public int ProductID
        {
            get
            {
                return mProductID;
            }
            set
            {
                mProductID = value;
            }
        }
        public int PaymentTypeID
        {
            get
            {
                return mPaymentTypeID;
            }
            set
            {
                mPaymentTypeID = value;
            }
        }
        public int UserID
        {
            get
            {
                return mUserID;
            }
            set
            {
                mUserID = value;
            }
        }
        /// <summary>
        /// Splits a reservation's money: CalcReservationBalance sums rows with this false into the
        /// guest balance and true into the account (company) balance, and TransferAllTransactions
        /// moves rows between the two by re-saving them.
        /// </summary>
        public bool OnAccount
        {
            get
            {
                return mOnAccount;
            }
            set
            {
                mOnAccount = value;
            }
        }
        public short Quantity
        {
            get
            {
                return mQuantity;
            }
            set
            {
                mQuantity = value;
            }
        }
        public DateTime BankDate
        {
            get
            {
                return mBankDate;
            }
            set
            {
                mBankDate = value;
            }
        }
        public DateTime DateCreated
        {
            get
            {
                return mDateCreated;
            }
            set
            {
                mDateCreated = value;
            }
        }
        public DateTime DateEffective
        {
            get
            {
                return mDateEffective;
            }
            set
            {
                mDateEffective = value;
            }
        }
        public DateTime DateChanged
        {
            get
            {
                return mDateChanged;
            }
            set
            {
                mDateChanged = value;
            }
        }
        public string ChangeReason
        {
            get
            {
                return mChangeReason;
            }
            set
            {
                mChangeReason = value;
            }
        }
        public string Comments
        {
            get
            {
                return mComments;
            }
            set
            {
                mComments = value;
            }
        }
        /// <summary>
        /// Loaded from the product's Code column, with Unknown when no product matches; Save does
        /// not write the three ExtraProduct fields.
        /// </summary>
        public string ExtraProductName
        {
            get
            {
                return mExtraProductName;
            }
            set
            {
                mExtraProductName = value;
            }
        }
        public string ExtraProductDescription
        {
            get
            {
                return mExtraProductDescription;
            }
            set
            {
                mExtraProductDescription = value;
            }
        }
        public string ExtraProductTypeName
        {
            get
            {
                return mExtraProductTypeName;
            }
            set
            {
                mExtraProductTypeName = value;
            }
        }
        public decimal Amount
        {
            get
            {
                return mAmount;
            }
            set
            {
                mAmount = value;
            }
        }
        public decimal UnitPrice
        {
            get
            {
                // Derives and caches Amount / Quantity when unset. Example: Amount 3000 with
                // Quantity 6 gives 500.
                if (mUnitPrice.Equals(0))
                    mUnitPrice = mAmount / (decimal)mQuantity;

                return mUnitPrice;
            }
            set
            {
                mUnitPrice = value;
            }
        }
        public decimal Tax
        {
            get
            {
                // Computes tax lazily through calcTax while it is still 0; a tax that truly is 0
                // is simply recomputed on each read.
                if (mTax.Equals(0))
                    calcTax();

                return mTax;
            }
            set
            {
                mTax = value;
            }
        }
        public int ExpenseTypeID
        {
            get
            {
                return mExpenseTypeID;
            }
            set
            {
                mExpenseTypeID = value;
            }
        }
        public int CancelTransactionID
        {
            get { return mCancelTransactionID; }
            set { mCancelTransactionID = value; }
        }
        public bool IsCancelled
        {
            get
            {
                // True for both sides of a cancelled pair, since the original and its reversal
                // each carry the other's id.
                return mCancelTransactionID > 0;
            }
        }
        #endregion
        #region Constructors & Destructor
        public SdlQuoteTransaction()
        {
            // All defaults are set through initNew, which repeats the field initializers.
            initNew();
        }
        #endregion
        #region Private Functions
        private void initNew()
        {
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


        }
        #endregion
        #region Shared Functions
        /// <summary>
        /// Fills this instance from the row with the given id and reports whether it exists. The
        /// returned array is discarded because LoadTransactions has already written the row into
        /// this instance's fields.
        /// </summary>
        public bool Load(int pTranID)
        {
            SdlQuoteTransaction[] lTran = LoadTransactions("WHERE SdTransactions.TransactionID=" + pTranID);
            return lTran != null;
        }
        public SdlQuoteTransaction[] LoadTransactions(string whereClause)
        {
            return LoadTransactions(whereClause, "");
        }
        /// <summary>
        /// Counts matching rows, sizes the result array, then reads each row into this instance's
        /// own fields, snapshots them with MemberwiseClone and stores the copy. whereClause must
        /// start with WHERE and orderBy, when given, with ORDER BY, since both are appended as
        /// text. Returns null when whereClause is empty or nothing matches; database errors are
        /// logged and rethrown wrapped.
        /// </summary>
        public SdlQuoteTransaction[] LoadTransactions(string whereClause, string orderBy)
        {
            int i;
            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn = SdlDB.newConnection();

            if (whereClause.Length <= 0)
                return null;

            // The count fixes the array size: if the select returns fewer rows the spare slots
            // stay as default new instances, and reading stops once the array is full.
            int lCount = SdlDB.countRows("SdTransactions", whereClause, lConn);
            if (lCount <= 0)
                return null;

            SdlQuoteTransaction[] lTrans = new SdlQuoteTransaction[lCount];

            for (i = 0; i < lCount; i++)
                lTrans[i] = new SdlQuoteTransaction();

            try
            {
                // Column order is fixed: the reads use ordinals 0–38, with 29 the invoice subquery
                // and 36–38 the product Code, Description and Type, so adding or moving a column
                // shifts every later ordinal. The invoice subquery takes the first
                // SxInvoiceTransaction link whose invoice has no Cancel_UserID and matches the
                // row's venue and reservation, so a cancelled invoice makes its rows read as not
                // invoiced.
                lSQL = "SELECT " +
                    "SdTransactions.TransactionID"
                    + ",SdTransactions.RatePriceTypeID"
                    + ",SdTransactions.ChannelID"
                    + ",SdTransactions.Row_ReservationID"
                    + ",SdTransactions.VenueID"
                    + ",SdTransactions.ProductID"
                    + ",SdTransactions.PaymentTypeID"
                    + ",SdTransactions.UserID"
                    + ",SdTransactions.OnAccount"
                    + ",SdTransactions.BankDate"
                    + ",SdTransactions.DateCreated"
                    + ",SdTransactions.DateEffective"
                    + ",SdTransactions.DateChanged"
                    + ",SdTransactions.ChangeReason"
                    + ",SdTransactions.Change_UserID"
                    + ",SdTransactions.Comments"
                    + ",SdTransactions.Quantity"
                    + ",SdTransactions.Amount"
                    + ",SdTransactions.UnitPrice"
                    + ",SdTransactions.Tax"
                    + ",SdTransactions.LevyID"
                    + ",SdTransactions.ExpenseTypeID"
                    + ",SdTransactions.Cancel_TransactionID"
                    + ",SdTransactions.Adults"
                    + ",SdTransactions.Child1"
                    + ",SdTransactions.Child2"
                    + ",SdTransactions.Child3"
                    + ",SdTransactions.TaxPerc"
                    + ",SdTransactions.IsAccommodation"
                    + ",(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction AS sx WHERE sx.TransactionID = SdTransactions.TransactionID and sx.VenueID = SdTransactions.VenueID AND sx.InvoiceID IN (SELECT i.InvoiceID FROM SdInvoices AS i WHERE i.Cancel_UserID IS NULL and i.VenueID = SdTransactions.VenueID AND i.Row_ReservationID = SdTransactions.Row_ReservationID))"
                    + ",SdTransactions.Levy_SourceID"
                    + ",SdTransactions.Levy1Total"
                    + ",SdTransactions.Levy2Total"
                    + ",SdTransactions.Original_Row_ReservationID"
                    + ",SdTransactions.RateNameID"
                    + ",SdTransactions.Nights"
                    + ",(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + ",(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + ",(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + " FROM SdTransactions " + whereClause + " " + orderBy;

                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);

                lReader = lCom.ExecuteReader();
                i = 0;
                while (lReader.Read())
                {
                    // Columns read straight with GetInt32, GetDateTime, GetInt16 or GetDecimal are
                    // expected to be non-NULL; the others go through IsDBNull checks or SdlDB
                    // helpers.
                    mTransactionID = lReader.GetInt32(0);
                    mRatePriceType = (RateType)lReader.GetInt32(1);
                    mChannelID = lReader.GetInt32(2);
                    mRow_ReservationID = SdlDB.SQLGetId(lReader, 3);
                    mVenueID = SdlDB.SQLGetId(lReader, 4);
                    mProductID = SdlDB.SQLGetId(lReader, 5);
                    mPaymentTypeID = SdlDB.SQLGetId(lReader, 6);
                    mUserID = SdlDB.SQLGetId(lReader, 7);
                    mOnAccount = !lReader.IsDBNull(8) && lReader.GetBoolean(8);
                    mBankDate = lReader.GetDateTime(9);
                    mDateCreated = lReader.GetDateTime(10);
                    mDateEffective = lReader.GetDateTime(11);
                    mDateChanged = lReader.GetDateTime(12);
                    mChangeReason = lReader.IsDBNull(13) ? "" : lReader.GetString(13).Trim();
                    mChangeByUserID = SdlDB.SQLGetId(lReader, 14);
                    mComments = lReader.IsDBNull(15) ? "" : lReader.GetString(15).Trim();
                    mQuantity = lReader.GetInt16(16);
                    mAmount = lReader.GetDecimal(17);
                    mUnitPrice = SdlDB.SQLGetDecimal(lReader, 18);
                    mTax = lReader.IsDBNull(19) ? 0 : lReader.GetDecimal(19);
                    mExpenseTypeID = SdlDB.SQLGetId(lReader, 21);
                    mCancelTransactionID = SdlDB.SQLGetId(lReader, 22);

                    mAdults = Convert.ToInt16(lReader.IsDBNull(23) ? 0 : lReader.GetInt16(23));
                    mChild1 = Convert.ToInt16(lReader.IsDBNull(24) ? 0 : lReader.GetInt16(24));
                    mChild2 = Convert.ToInt16(lReader.IsDBNull(25) ? 0 : lReader.GetInt16(25));
                    mChild3 = Convert.ToInt16(lReader.IsDBNull(26) ? 0 : lReader.GetInt16(26));
                    mTaxPerc = Convert.ToDouble(lReader.IsDBNull(27) ? 0 : lReader.GetDouble(27));
                    mIsAccommodation = !lReader.IsDBNull(28) && lReader.GetBoolean(28);
                    mInvoiceID = SdlDB.SQLGetId(lReader, 29);
                    mLevy1Total = SdlDB.SQLGetDecimal(lReader, 31);
                    mLevy2Total = SdlDB.SQLGetDecimal(lReader, 32);
                    mOriginal_Row_ReservationID = SdlDB.SQLGetId(lReader, 33);
                    mRateNameID = SdlDB.SQLGetId(lReader, 34);
                    // A NULL night count reads as 1, matching the default and Save's floor.
                    mNights = Convert.ToInt16(lReader.IsDBNull(35) ? 1 : lReader.GetInt16(35));

                    mExtraProductName = lReader.IsDBNull(36) ? "Unknown" : lReader.GetString(36).Trim();
                    mExtraProductDescription = lReader.IsDBNull(37) ? "Unknown" : lReader.GetString(37).Trim();
                    mExtraProductTypeName = lReader.IsDBNull(38) ? "Unknown" : lReader.GetString(38).Trim();


                    // The same fallbacks Save applies: the original reservation defaults to the
                    // charged one, UnitPrice is derived from Amount and Quantity, and a zero Tax
                    // is computed from TaxPerc. Save never stores Quantity below 1, so rows it
                    // wrote give the division a non-zero divisor.
                    if (!(mOriginal_Row_ReservationID > 0)) mOriginal_Row_ReservationID = mRow_ReservationID;
                    if (mUnitPrice.Equals(0)) mUnitPrice = mAmount / mQuantity;
                    if (mTax.Equals(0)) calcTax();

                    // MemberwiseClone copies every field, and all fields are value types or
                    // strings, so each stored copy stays independent of the later rows written
                    // into this instance.
                    if (i < lTrans.Length)
                        lTrans[i] = (SdlQuoteTransaction)this.MemberwiseClone();
                    else
                        break;
                    i++;
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception lEx)
            {
                // The connection is closed and the error logged under this instance's current
                // VenueID before the wrapped exception is thrown.
                lConn.Close();
                SdlDB.WriteLog(lEx, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the transactions", lEx);
            }
            return lTrans;
        }
        /// <summary>
        /// Static variant that loads every row of a venue, cancelled ones included, into new
        /// instances through the property setters. It has no invoice subquery, so InvoiceID stays
        /// -1 and the ordinals from Levy1Total on are two lower than in LoadTransactions. An empty
        /// venue gives an empty array rather than null, and the result is true unless an exception
        /// is thrown.
        /// </summary>
        public static bool loadAllTransactions(int pVenueID, ref SdlQuoteTransaction[] pTransLoad)
        {
            int i;
            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn = SdlDB.newConnection();

            pTransLoad = null;
            string lWhere = "WHERE VenueID=" + pVenueID;
            int lCount = SdlDB.countRows("SdTransactions", lWhere, lConn);
            pTransLoad = new SdlQuoteTransaction[lCount];

            for (i = 0; i < lCount; i++)
                pTransLoad[i] = new SdlQuoteTransaction();

            try
            {
                lSQL = "SELECT " +
                    "SdTransactions.TransactionID"
                    + ",SdTransactions.RatePriceTypeID"
                    + ",SdTransactions.ChannelID"
                    + ",SdTransactions.Row_ReservationID"
                    + ",SdTransactions.VenueID"
                    + ",SdTransactions.ProductID"
                    + ",SdTransactions.PaymentTypeID"
                    + ",SdTransactions.UserID"
                    + ",SdTransactions.OnAccount"
                    + ",SdTransactions.BankDate"
                    + ",SdTransactions.DateCreated"
                    + ",SdTransactions.DateEffective"
                    + ",SdTransactions.DateChanged"
                    + ",SdTransactions.ChangeReason"
                    + ",SdTransactions.Change_UserID"
                    + ",SdTransactions.Comments"
                    + ",SdTransactions.Quantity"
                    + ",SdTransactions.Amount"
                    + ",SdTransactions.UnitPrice"
                    + ",SdTransactions.Tax"
                    + ",SdTransactions.LevyID"
                    + ",SdTransactions.ExpenseTypeID"
                    + ",SdTransactions.Cancel_TransactionID"
                    + ",SdTransactions.Adults"
                    + ",SdTransactions.Child1"
                    + ",SdTransactions.Child2"
                    + ",SdTransactions.Child3"
                    + ",SdTransactions.TaxPerc"
                    + ",SdTransactions.IsAccommodation"
                    + ",SdTransactions.Levy1Total"
                    + ",SdTransactions.Levy2Total"
                    + ",SdTransactions.Original_Row_ReservationID"
                    + ",SdTransactions.RateNameID"
                    + ",SdTransactions.Nights"
                    + ",(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + ",(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + ",(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)"
                    + " FROM SdTransactions " + lWhere;


                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);
                lReader = lCom.ExecuteReader();
                i = 0;
                while (lReader.Read())
                {
                    // Each row goes into its own pre-built instance through the properties, so
                    // this static method needs no instance of its own.
                    pTransLoad[i].TransactionID = lReader.GetInt32(0);
                    pTransLoad[i].RatePriceType = (RateType)lReader.GetInt32(1);
                    pTransLoad[i].ChannelID = lReader.GetInt32(2);
                    pTransLoad[i].Row_ReservationID = SdlDB.SQLGetId(lReader, 3);
                    pTransLoad[i].VenueID = SdlDB.SQLGetId(lReader, 4);
                    pTransLoad[i].ProductID = SdlDB.SQLGetId(lReader, 5);
                    pTransLoad[i].PaymentTypeID = SdlDB.SQLGetId(lReader, 6);
                    pTransLoad[i].UserID = SdlDB.SQLGetId(lReader, 7);
                    pTransLoad[i].OnAccount = !lReader.IsDBNull(8) && lReader.GetBoolean(8);
                    pTransLoad[i].BankDate = lReader.GetDateTime(9);
                    pTransLoad[i].DateCreated = lReader.GetDateTime(10);
                    pTransLoad[i].DateEffective = lReader.GetDateTime(11);
                    pTransLoad[i].DateChanged = lReader.GetDateTime(12);
                    pTransLoad[i].ChangeReason = lReader.IsDBNull(13) ? "" : lReader.GetString(13).Trim();
                    pTransLoad[i].ChangeByUserID = SdlDB.SQLGetId(lReader, 14);
                    pTransLoad[i].Comments = lReader.IsDBNull(15) ? "" : lReader.GetString(15).Trim();
                    pTransLoad[i].Quantity = lReader.GetInt16(16);
                    pTransLoad[i].Amount = lReader.GetDecimal(17);
                    pTransLoad[i].UnitPrice = SdlDB.SQLGetDecimal(lReader, 18);
                    // Tax is kept as read; no calcTax runs here, so a zero tax is computed by the
                    // Tax getter on first read.
                    pTransLoad[i].Tax = lReader.IsDBNull(19) ? 0 : lReader.GetDecimal(19);
                    pTransLoad[i].ExpenseTypeID = SdlDB.SQLGetId(lReader, 21);
                    pTransLoad[i].CancelTransactionID = SdlDB.SQLGetId(lReader, 22);
                    pTransLoad[i].Adults = Convert.ToInt16(lReader.IsDBNull(23) ? 0 : lReader.GetInt16(23));
                    pTransLoad[i].Child1 = Convert.ToInt16(lReader.IsDBNull(24) ? 0 : lReader.GetInt16(24));
                    pTransLoad[i].Child2 = Convert.ToInt16(lReader.IsDBNull(25) ? 0 : lReader.GetInt16(25));
                    pTransLoad[i].Child3 = Convert.ToInt16(lReader.IsDBNull(26) ? 0 : lReader.GetInt16(26));
                    pTransLoad[i].TaxPerc = Convert.ToDouble(lReader.IsDBNull(27) ? 0 : lReader.GetDouble(27));
                    pTransLoad[i].IsAccommodation = !lReader.IsDBNull(28) && lReader.GetBoolean(28);
                    pTransLoad[i].Levy1Total = SdlDB.SQLGetDecimal(lReader, 29);
                    pTransLoad[i].Levy2Total = SdlDB.SQLGetDecimal(lReader, 30);
                    pTransLoad[i].Original_Row_ReservationID = SdlDB.SQLGetId(lReader, 31);
                    pTransLoad[i].RateNameID = SdlDB.SQLGetId(lReader, 32);
                    pTransLoad[i].Nights = Convert.ToInt16(lReader.IsDBNull(33) ? 1 : lReader.GetInt16(33));

                    pTransLoad[i].ExtraProductName = lReader.IsDBNull(34) ? "Unknown" : lReader.GetString(34).Trim();
                    pTransLoad[i].ExtraProductDescription = lReader.IsDBNull(35) ? "Unknown" : lReader.GetString(35).Trim();
                    pTransLoad[i].ExtraProductTypeName = lReader.IsDBNull(36) ? "Unknown" : lReader.GetString(36).Trim();


                    // Same fallbacks as LoadTransactions for the original reservation and the unit
                    // price.
                    if (!(pTransLoad[i].Original_Row_ReservationID > 0)) pTransLoad[i].Original_Row_ReservationID = pTransLoad[i].Row_ReservationID;
                    if (pTransLoad[i].UnitPrice.Equals(0)) pTransLoad[i].UnitPrice = pTransLoad[i].Amount / pTransLoad[i].Quantity;

                    if (i < pTransLoad.Length)
                        pTransLoad[i] = pTransLoad[i];
                    else
                        break;
                    i++;
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the transactions", lEx);
            }
            return pTransLoad != null;
        }
        /// <summary>
        /// Returns the live Commissions, CommissionsPaid and DepositBalanceDue rows raised for one
        /// original reservation, or null when pTranID is not positive or none exist. pTranID only
        /// gates the call; the rows are picked by reservation, not by transaction.
        /// </summary>
        public static SdlQuoteTransaction[] GetTranCommissionAndLevies(int pTranID, int pOriginal_Row_ReservationID)
        {
            SdlQuoteTransaction[] lTran = null;
            SdlQuoteTransaction lQuoteTransaction = null;
            string lWhere = "";

            if (!(pTranID > 0)) return lTran;
            // Commissions, CommissionsPaid and DepositBalanceDue rows are picked, so reversing an
            // accommodation charge also reverses the rows booked with its commission.
            lWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Original_Row_ReservationID=" + pOriginal_Row_ReservationID
                + " AND SdTransactions.ExpenseTypeID IN (" + (int)ExpenseTypes.Commissions + "," + (int)ExpenseTypes.CommissionsPaid + "," + (int)ExpenseTypes.DepositBalanceDue + "))";
            lQuoteTransaction = new SdlQuoteTransaction();
            // Same ordering as the reservation listings: by reservation, then OnAccount ascending,
            // then product, payment and expense type descending, then effective date.
            string lOrderBy = "ORDER BY SdTransactions.Row_ReservationID,SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";

            lTran = lQuoteTransaction.LoadTransactions(lWhere, lOrderBy);

            return lTran;
        }
        /// <summary>
        /// Live rows charged to the reservation, including charges moved onto it from other rooms
        /// of its group.
        /// </summary>
        public static SdlQuoteTransaction[] GetResTrans(int pRow_ReservationID)
        {
            return GetResTrans("Row_ReservationID", pRow_ReservationID);
        }
        /// <summary>
        /// Live rows raised for the reservation wherever they are charged, for example on a master
        /// room.
        /// </summary>
        public static SdlQuoteTransaction[] GetOriginalResTrans(int pRow_ReservationID)
        {
            return GetResTrans("Original_Row_ReservationID", pRow_ReservationID);
        }
        /// <summary>
        /// pField is spliced into the SQL as a column name, and the two public wrappers pass only
        /// Row_ReservationID or Original_Row_ReservationID. Returns null when no live row matches.
        /// </summary>
        private static SdlQuoteTransaction[] GetResTrans(string pField, int pRow_ReservationID)
        {
            SdlQuoteTransaction[] lTran = null;
            SdlQuoteTransaction lQuoteTransaction = null;
            string lWhere = "";

            lWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions." + pField + "=" + pRow_ReservationID;
            lQuoteTransaction = new SdlQuoteTransaction();
            string lOrderBy = "ORDER BY SdTransactions." + pField + ",SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";

            lTran = lQuoteTransaction.LoadTransactions(lWhere, lOrderBy);

            return lTran;
        }
        /// <summary>
        /// Does not use this instance's fields; it loads into a fresh instance. Selects live rows
        /// on the given id itself and on every reservation whose CRS_GroupReservationID equals it,
        /// so a master id returns the whole group.
        /// </summary>
        public SdlQuoteTransaction[] GetResTransAll(int pCRS_GroupReservationID)
        {
            SdlQuoteTransaction[] lTran = null;
            SdlQuoteTransaction lQuoteTransaction = null;
            string lWhere = "";

            lWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Row_ReservationID=" + pCRS_GroupReservationID + " OR SdTransactions.Row_ReservationID IN (SELECT tmpR.Row_ReservationID FROM SdReservations AS tmpR WHERE tmpR.CRS_GroupReservationID=" + pCRS_GroupReservationID + ")) ";

            string lOrderBy = "ORDER BY SdTransactions.Row_ReservationID,SdTransactions.OnAccount,SdTransactions.ProductID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";

            lQuoteTransaction = new SdlQuoteTransaction();
            lTran = lQuoteTransaction.LoadTransactions(lWhere, lOrderBy);

            return lTran;
        }
        /// <summary>
        /// Inserts this instance as a new SdTransactions row after normalising it, then recomputes
        /// the reservation's balances and, on success, calls SdlReservation.SetWebUpdatedToFalse.
        /// Returns false before any query when the row has no payment type, product or expense
        /// type, or no reservation. Example: a payment of 500 with PaymentTypeID 2 and pTaxPerc 0
        /// is stored as Amount -500, Quantity 1, UnitPrice -500, Tax 0.
        /// </summary>
        public bool Save(float pTaxPerc)
        {
            bool lSuccess = false;
            string lSQL;
            SqlCommand lCom;
            SqlConnection lConn = SdlDB.newConnection();

            if (mPaymentTypeID <= 0
                && !IsProduct
                && mExpenseTypeID <= 0)
                return false;

            if (mRow_ReservationID <= 0)
                return false;

            // Rows without a user are attributed to the default user id kept by SdlDB.
            if (!(mUserID > 0)) mUserID = SdlDB.LordaliaUserID;
            if (!(mOriginal_Row_ReservationID > 0)) mOriginal_Row_ReservationID = mRow_ReservationID;

            try
            {
                // The argument wins over any TaxPerc set earlier, and calcTax below uses it.
                mTaxPerc = pTaxPerc;

                // Payments are stored negative. Cancelled rows are excluded because the reversal
                // of a payment carries a positive amount on purpose; flipping it would double the
                // payment instead of cancelling it.
                if (mPaymentTypeID > 0 && mAmount > 0 && !IsCancelled) mAmount = -mAmount;
                if (!(mQuantity > 0)) mQuantity = 1;
                // Always recomputed, overriding any UnitPrice a caller set; a per-unit room row
                // built with Quantity 0 gets Quantity 1 and a unit price equal to the whole
                // amount.
                mUnitPrice = mAmount / mQuantity;
                // Tax is recomputed from Amount minus levies, replacing any Tax set earlier,
                // including the negated tax CancelTransaction assigns.
                calcTax();
                // Forces an insert: an instance that was loaded or saved before gets a new row and
                // a new id.
                mTransactionID = -1;
                mDateCreated = DateTime.Now;

                lConn.Open();

                // Money, dates and the tax rate go in as typed parameters; ids, flags, counts and
                // text are written into the SQL through SdlDB helpers. OUTPUT
                // inserted.TransactionID makes ExecuteScalar return the new id.
                lSQL = "INSERT INTO SdTransactions " +
                    "(SdTransactions.RatePriceTypeID"
                    + ",SdTransactions.ChannelID"
                    + ",SdTransactions.Row_ReservationID"
                    + ",SdTransactions.VenueID"
                    + ",SdTransactions.ProductID"
                    + ",SdTransactions.PaymentTypeID"
                    + ",SdTransactions.UserID"
                    + ",SdTransactions.OnAccount"
                    + ",SdTransactions.BankDate"
                    + ",SdTransactions.DateCreated"
                    + ",SdTransactions.DateEffective"
                    + ",SdTransactions.DateChanged"
                    + ",SdTransactions.ChangeReason"
                    + ",SdTransactions.Change_UserID"
                    + ",SdTransactions.Comments"
                    + ",SdTransactions.Quantity"
                    + ",SdTransactions.Amount"
                    + ",SdTransactions.UnitPrice"
                    + ",SdTransactions.Tax"
                    + ",SdTransactions.ExpenseTypeID"
                    + ",SdTransactions.Cancel_TransactionID"
                    + ",SdTransactions.Adults"
                    + ",SdTransactions.Child1"
                    + ",SdTransactions.Child2"
                    + ",SdTransactions.Child3"
                    + ",SdTransactions.TaxPerc"
                    + ",SdTransactions.IsAccommodation"
                    + ",SdTransactions.Original_Row_ReservationID"
                    + ",SdTransactions.Levy1Total"
                    + ",SdTransactions.Levy2Total"
                    + ",SdTransactions.RateNameID"
                    + ",SdTransactions.Nights) OUTPUT inserted.TransactionID VALUES (" +
                    SdlDB.SQLSetIdStr((int)mRatePriceType) + ","
                    + SdlDB.SQLSetIdStr(mChannelID) + ","
                    + SdlDB.SQLSetIdStr(mRow_ReservationID) + ","
                    + SdlDB.SQLSetIdStr(mVenueID) + ","
                    + SdlDB.SQLSetIdStr(mProductID) + ","
                    + SdlDB.SQLSetIdStr(mPaymentTypeID) + ","
                    + SdlDB.SQLSetIdStr(mUserID) + ","
                    + SdlDB.SQLBoolean(mOnAccount) + ","
                    + "@BankDate,@DateCreated,@DateEffective,@DateChanged,"
                    + SdlDB.setString(mChangeReason, true) + ","
                    + SdlDB.SQLSetIdStr(mChangeByUserID) + ","
                    + SdlDB.setString(mComments, true) + ","
                    + mQuantity + ",@Amount,@UnitPrice,@Tax,"
                    + SdlDB.SQLSetIdStr(mExpenseTypeID) + ","
                    + SdlDB.SQLSetIdStr(mCancelTransactionID) + ","
                    + ((mAdults >= 0 || mAdults == -2) ? mAdults : 0) + ","  //allow -2 for cancellation fee amendment
                    + ((mChild1 >= 0) ? mChild1 : 0) + ","
                    + ((mChild2 >= 0) ? mChild2 : 0) + ","
                    + ((mChild3 >= 0) ? mChild3 : 0) + ","
                    + "@TaxPerc,"
                    + SdlDB.SQLBoolean(mIsAccommodation) + ","
                    + SdlDB.SQLSetIdStr(mOriginal_Row_ReservationID) + ","
                    + "@Levy1Total,@Levy2Total,"
                    + SdlDB.SQLSetIdStr(mRateNameID) + ","
                    + ((mNights > 0) ? mNights : 1) + ")";
                lock (lConn)
                {
                    lCom = new SqlCommand(lSQL, lConn);
                    // Non-payment rows always get today's date as bank date; payments keep their
                    // BankDate, date part only.
                    if (!(mPaymentTypeID > 0)) lCom.Parameters.Add("@BankDate", System.Data.SqlDbType.DateTime).Value = System.DateTime.Now.Date; else lCom.Parameters.Add("@BankDate", System.Data.SqlDbType.DateTime).Value = mBankDate.Date;
                    lCom.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime).Value = System.DateTime.Now;
                    lCom.Parameters.Add("@DateEffective", System.Data.SqlDbType.DateTime).Value = mDateEffective.Date;
                    lCom.Parameters.Add("@DateChanged", System.Data.SqlDbType.DateTime).Value = mDateChanged;
                    lCom.Parameters.Add("@Amount", System.Data.SqlDbType.Money).Value = mAmount;
                    lCom.Parameters.Add("@UnitPrice", System.Data.SqlDbType.Money).Value = mUnitPrice;
                    lCom.Parameters.Add("@Tax", System.Data.SqlDbType.Money).Value = mTax;
                    lCom.Parameters.Add("@TaxPerc", System.Data.SqlDbType.Float).Value = mTaxPerc;
                    lCom.Parameters.Add("@Levy1Total", System.Data.SqlDbType.Money).Value = mLevy1Total;
                    lCom.Parameters.Add("@Levy2Total", System.Data.SqlDbType.Money).Value = mLevy2Total;
                    mTransactionID = (int)lCom.ExecuteScalar();

                    lSuccess = mTransactionID > 0;

                    lConn.Close();
                }

            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving transations", lEx);
            }

            // Balances are refreshed whenever the insert did not throw, even if no positive id
            // came back.
            UpdateBalances(mRow_ReservationID);

            if (lSuccess) SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);

            return lSuccess;
        }
        /// <summary>
        /// Running total of commission already covered by the deposit, added to by ChargeCommission
        /// only when the deposit exceeds the commission. Being static, it is shared by every call
        /// in the process: ChargeAccommodation resets it at the start and reads it at the end to
        /// size the Deposit Balance Due row, and ChargeCommission calls made elsewhere add to
        /// whatever total is current.
        /// </summary>
        private static decimal mTotalComms = 0;
        /// <summary>
        /// Books the agent's commission on pAmount as negative on-account rows against
        /// pChargeTo_Row_ReservationID, with Original_Row_ReservationID set to the reservation
        /// itself. When the reservation has a deposit and the agent deducts commission, the deposit
        /// is split into Commissions Paid and Commissions rows; when the agent does not deduct it,
        /// a Deposit Balance Due row records the deposit instead.
        /// </summary>
        public static void ChargeCommission(SdlReservation pRes, int pChargeTo_Row_ReservationID, decimal pAmount, float pCommTax, bool pIsLiteChannel)
        {
            SdlReservation.CommDetails lComm;
            SdlQuoteTransaction lTran;
            SdlQuoteTransaction anotherLTran;
            decimal lCommAmount;

            //Only process if there are trade agents...
            if (pAmount <= 0) return;
            // Reservations with no agent name, or booked as <Guest>, earn no commission, so
            // nothing is written.
            if (pRes == null || pRes.BookedByName.Trim() == "" || pRes.BookedByName == "<Guest>") return;

            lComm = SdlReservation.GetCommDetails(pRes.Row_ReservationID);
            lTran = new SdlQuoteTransaction();
            anotherLTran = new SdlQuoteTransaction();

            lTran.ChannelID = pRes.ChannelID;
            lTran.VenueID = pRes.VenueID;
            lTran.Row_ReservationID = pChargeTo_Row_ReservationID;
            lTran.Original_Row_ReservationID = pRes.Row_ReservationID;
            lTran.Comments = "Trade Discount";
            lTran.Quantity = 1;
            lTran.ExpenseTypeID = (int)ExpenseTypes.Commissions;
            lTran.UserID = -1;
            lTran.OnAccount = true;
            lTran.IsAccommodation = false;
            // Commission is computed in float, converted to decimal and negated. Example: pAmount
            // 2000 at 10% gives -200, and lCommAmount keeps the positive 200.
            lTran.UnitPrice = lTran.Amount = (decimal)((float)(((float)pAmount * lComm.CommissionPerc) / 100f)) * -1;
            lCommAmount = lTran.Amount * -1;

            //** One must cater for when you don't charge the deposit in the master room...
            //Only if there is a deposit total...
            if (!(lTran.Amount * -1).Equals(0))
            {
                if (!pRes.DepositTotal.Equals(0))
                {
                    // Deducted commission: the deposit is set against the positive commission in
                    // one of the three cases below.
                    if (!(lTran.Amount * -1).Equals(0) && lComm.CommissionDeducted)
                    {
                        lTran.DateEffective = DateTime.Now.Date;

                        // Deposit smaller than commission. Example: commission 200 and deposit
                        // 150: the two-decimal values 200.00 and -150.00 differ, so a Commissions
                        // row of -150 is saved, then a Commissions Paid row of +150, and lTran is
                        // reset to the remaining -50, which the final Save writes as a second
                        // Commissions row.
                        if (pRes.DepositTotal < (lTran.Amount * -1))
                        {
                            if (decimal.Parse((lTran.Amount * -1).ToString("0.00")) != decimal.Parse((pRes.DepositTotal * -1).ToString("0.00")))
                            {
                                lTran.UnitPrice = lTran.Amount = (pRes.DepositTotal * -1);
                                lTran.Save(pCommTax);
                            }

                            anotherLTran = new SdlQuoteTransaction();
                            anotherLTran.DateEffective = DateTime.Now;
                            anotherLTran.ChannelID = pRes.ChannelID;
                            anotherLTran.VenueID = pRes.VenueID;
                            anotherLTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                            anotherLTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                            anotherLTran.Comments = "Commissions Paid";
                            anotherLTran.Quantity = 1;
                            anotherLTran.ExpenseTypeID = (int)ExpenseTypes.CommissionsPaid;
                            anotherLTran.UserID = -1;
                            anotherLTran.OnAccount = true;
                            anotherLTran.IsAccommodation = false;
                            anotherLTran.UnitPrice = anotherLTran.Amount = pRes.DepositTotal;
                            anotherLTran.Save(pCommTax);

                            lTran.UnitPrice = lTran.Amount = (lCommAmount - pRes.DepositTotal) * -1;
                        }
                        else if (pRes.DepositTotal == (lTran.Amount * -1))
                        {
                            // Deposit equal to commission, for example both 200: a Commissions
                            // Paid row of +200 here, and the full -200 Commissions row is saved at
                            // the end.
                            anotherLTran = new SdlQuoteTransaction();
                            anotherLTran.DateEffective = DateTime.Now;
                            anotherLTran.ChannelID = pRes.ChannelID;
                            anotherLTran.VenueID = pRes.VenueID;
                            anotherLTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                            anotherLTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                            anotherLTran.Comments = "Commissions Paid";
                            anotherLTran.Quantity = 1;
                            anotherLTran.ExpenseTypeID = (int)ExpenseTypes.CommissionsPaid;
                            anotherLTran.UserID = -1;
                            anotherLTran.OnAccount = true;
                            anotherLTran.IsAccommodation = false;
                            anotherLTran.UnitPrice = anotherLTran.Amount = (lTran.Amount * -1);
                            anotherLTran.Save(pCommTax);
                        }
                        else if (pRes.DepositTotal > (lTran.Amount * -1))
                        {
                            // Deposit larger than commission, for example deposit 300 and
                            // commission 200: a Commissions Paid row of +200, and the 200 is added
                            // to mTotalComms so ChargeAccommodation can book the remaining 100 as
                            // Deposit Balance Due.
                            anotherLTran = new SdlQuoteTransaction();
                            anotherLTran.DateEffective = DateTime.Now;
                            anotherLTran.ChannelID = pRes.ChannelID;
                            anotherLTran.VenueID = pRes.VenueID;
                            anotherLTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                            anotherLTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                            anotherLTran.Comments = "Commissions Paid";
                            anotherLTran.Quantity = 1;
                            anotherLTran.ExpenseTypeID = (int)ExpenseTypes.CommissionsPaid;
                            anotherLTran.UserID = -1;
                            anotherLTran.OnAccount = true;
                            anotherLTran.IsAccommodation = false;
                            anotherLTran.UnitPrice = anotherLTran.Amount = (lTran.Amount * -1);
                            anotherLTran.Save(pCommTax);

                            mTotalComms += (lTran.Amount * -1);
                        }
                    }
                    else if (!lComm.CommissionDeducted)
                    {
                        // Commission not deducted: unless FromOwnWebsite is set, the whole deposit
                        // is recorded as a positive Deposit Balance Due row; the Commissions row
                        // is still saved below.
                        if (!pRes.FromOwnWebsite)
                        {
                            anotherLTran = new SdlQuoteTransaction();
                            anotherLTran.ChannelID = pRes.ChannelID;
                            anotherLTran.VenueID = pRes.VenueID;
                            anotherLTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                            anotherLTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                            anotherLTran.Comments = "Deposit Balance Due";
                            anotherLTran.Quantity = 1;
                            anotherLTran.ExpenseTypeID = (int)ExpenseTypes.DepositBalanceDue;
                            anotherLTran.UserID = -1;
                            anotherLTran.OnAccount = true;
                            anotherLTran.IsAccommodation = false;
                            anotherLTran.UnitPrice = anotherLTran.Amount = pRes.DepositTotal;
                            anotherLTran.Save(pCommTax);
                        }
                    }
                }

                // Reached whenever the commission is non-zero, whatever the deposit. It saves
                // lTran at its current amount, which the smaller-deposit case has cut to the
                // remainder; with no deposit it is the full negative commission.
                lTran.Save(pCommTax);
            }
        }
        /// <summary>
        /// Charges every room of a group: the master reservation (Row_ReservationID equal to
        /// CRS_GroupID) first, then the rest, so the master's deposit, channel and venue are
        /// captured for the closing Deposit Balance Due row. Messages from generateRoomCharges are
        /// discarded, so an invoiced room is skipped without stopping the others. Returns false
        /// only for a non-positive group id.
        /// </summary>
        public static bool ChargeAccommodation(int pCRS_GroupID, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol)
        {
            string lMsg = "";

            if (!(pCRS_GroupID > 0)) return false;

            // Cleared so only commission covered by deposits during this call counts toward the
            // closing row.
            mTotalComms = 0;

            decimal lDepositTotal = new decimal(0);
            int lChannelID = 0;
            int lVenueID = 0;

            SdlReservation[] lResers = SdlReservation.LoadGroup(pCRS_GroupID);
            if (lResers != null)
            {
                foreach (SdlReservation lRes in lResers)
                {
                    if (!(lRes.Row_ReservationID == lRes.CRS_GroupID)) continue;

                    lDepositTotal = lRes.DepositTotal;
                    lChannelID = lRes.ChannelID;
                    lVenueID = lRes.VenueID;

                    generateRoomCharges(lRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out lMsg);
                }

                foreach (SdlReservation lRes in lResers)
                {
                    if (!(lRes.Row_ReservationID != lRes.CRS_GroupID)) continue;
                    generateRoomCharges(lRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out lMsg);
                }



                // Books deposit minus covered commission as Deposit Balance Due on the master.
                // Example: deposit 300 and covered commission 200 give a row of 100. Nothing is
                // written when no commission was covered or the master has no deposit.
                if (!mTotalComms.Equals(0))
                {
                    if (!lDepositTotal.Equals(0))
                    {
                        //must be sure that the Deposit total = CommissionT + the deposit balance due
                        //so put the difference in the deposit balance due
                        //UnitPrice = lDepositTotal - mTotalComms
                        SdlQuoteTransaction aLTran = new SdlQuoteTransaction();
                        aLTran.ChannelID = lChannelID;
                        aLTran.VenueID = lVenueID;
                        aLTran.Row_ReservationID = pCRS_GroupID;
                        aLTran.Original_Row_ReservationID = pCRS_GroupID;
                        aLTran.Comments = "Deposit Balance Due";
                        aLTran.Quantity = 1;
                        aLTran.ExpenseTypeID = (int)ExpenseTypes.DepositBalanceDue;
                        aLTran.UserID = -1;
                        aLTran.OnAccount = true;
                        aLTran.IsAccommodation = false;
                        aLTran.UnitPrice = aLTran.Amount = lDepositTotal - mTotalComms;
                        aLTran.Save(pCommTax);

                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Convenience overload that always charges the whole group when the reservation belongs to
        /// one.
        /// </summary>
        public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, out string msg, string child1 = "", string child2 = "", string child3 = "") { return ChargeAccommodation(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out msg, child1, child2, child3); }
        /// <summary>
        /// Charges one reservation, or its whole group when pDoGroup is set and CRS_GroupID is
        /// positive, then books the Deposit Balance Due remainder. It returns true even when
        /// generateRoomCharges refused because of invoices, so callers check msg, which then holds
        /// the refusal text.
        /// </summary>
        public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax
            , string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1, string child2, string child3)
        {
            msg = "";
            mTotalComms = 0;

            if (!(pRes.Row_ReservationID > 0)) return false;

            // Master first, stopping at its refusal; the other rooms are charged only when the
            // master succeeded, and that loop stops at its first refusal, leaving the rooms before
            // it already charged.
            if (pDoGroup && pRes.CRS_GroupID > 0)
            {
                SdlReservation[] lResers = SdlReservation.LoadGroup(pRes.CRS_GroupID);
                if (lResers != null)
                {

                    bool lGotError = false;

                    foreach (SdlReservation lRes in lResers)
                    {
                        if (!(lRes.Row_ReservationID == lRes.CRS_GroupID)) continue;

                        generateRoomCharges(lRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
                        if (!string.IsNullOrEmpty(msg))
                        {
                            lGotError = true; break;
                        }
                    }

                    if (!lGotError)
                    {
                        foreach (SdlReservation lRes in lResers)
                        {
                            if (!(lRes.Row_ReservationID != lRes.CRS_GroupID)) continue;
                            generateRoomCharges(lRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
                            if (!string.IsNullOrEmpty(msg))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                generateRoomCharges(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
            }

            // The remainder row goes on the master when the group charges the master room,
            // otherwise on this reservation, and it uses pRes's own deposit.
            int lChargeTo_Row_ReservationID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) lChargeTo_Row_ReservationID = pRes.CRS_GroupID;

            if (!mTotalComms.Equals(0))
            {
                if (!pRes.DepositTotal.Equals(0))
                {
                    //must be sure that the Deposit total = CommissionT + the deposit balance due
                    //so put the difference in the deposit balance due
                    //UnitPrice = lDepositTotal - mTotalComms
                    SdlQuoteTransaction aLTran = new SdlQuoteTransaction();
                    aLTran.ChannelID = pRes.ChannelID;
                    aLTran.VenueID = pRes.VenueID;
                    aLTran.Row_ReservationID = lChargeTo_Row_ReservationID;
                    aLTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                    aLTran.Comments = "Deposit Balance Due";
                    aLTran.Quantity = 1;
                    aLTran.ExpenseTypeID = (int)ExpenseTypes.DepositBalanceDue;
                    aLTran.UserID = -1;
                    aLTran.OnAccount = true;
                    aLTran.IsAccommodation = false;
                    aLTran.UnitPrice = aLTran.Amount = pRes.DepositTotal - mTotalComms;
                    aLTran.Save(pCommTax);

                }
            }

            return true;
        }
        /// <summary>
        /// Saves a reservation received from an external booking source: its deposit as an Internet
        /// credit card payment, one accommodation row per rate detail, then its add-ons after
        /// cancelling the earlier add-on rows. Tax rate, levies and currency symbol come from the
        /// venue record. The deposit is booked only for a reservation outside a group or for the
        /// group's master.
        /// </summary>
        public static void ChargeIntegrators(SdlReservation pRes)
        {
            int lNights = 1;
            SdlQuoteTransaction lQuoteTran;

            if (!(pRes.CRS_GroupID > 0) || pRes.Row_ReservationID == pRes.CRS_GroupID)
            {//just add the main reservation only when it's from another integrator... When it's from own website it gets saved from the website...
                if (pRes.AccommodationTotal > 0)
                {
                    //commissions is nett from SA..
                    if (pRes.DepositTotal != 0)
                    {
                        // Save turns this positive deposit into a negative payment row; the rate 0
                        // means no tax on the payment.
                        lQuoteTran = new SdlQuoteTransaction();
                        lQuoteTran.BankDate = DateTime.Today;
                        lQuoteTran.DateEffective = pRes.DateArrival;
                        lQuoteTran.ChannelID = pRes.ChannelID;
                        lQuoteTran.VenueID = pRes.VenueID;
                        lQuoteTran.Row_ReservationID = pRes.Row_ReservationID;
                        lQuoteTran.PaymentTypeID = (int)PaymentTypes.InternetCC;
                        lQuoteTran.OnAccount = false;
                        lQuoteTran.Comments = "Deposit - " + GetPaymentTypeText((int)PaymentTypes.InternetCC);
                        lQuoteTran.Amount = pRes.DepositTotal;
                        lQuoteTran.Save(0);
                    }
                }
            }

            //Integrators always book with an arrival and departure date.
            if (pRes.RateDetails != null && pRes.RateDetails.Count > 0)
            {
                //get the venue currency symbol...
                SdlVenue lVen = new SdlVenue();
                lVen.load(pRes.VenueID, SdlDB.newConnection());

                foreach (rateInfo rateInfo in pRes.RateDetails)
                {
                    // lNights stays 1, so each rate detail becomes a one-night row dated on its
                    // EffectiveDate, with quantity 1 and amount equal to AmountAfterTax.
                    lQuoteTran = new SdlQuoteTransaction();
                    lQuoteTran.DateEffective = rateInfo.EffectiveDate;
                    lQuoteTran.ChannelID = pRes.ChannelID;
                    lQuoteTran.VenueID = pRes.VenueID;
                    lQuoteTran.Row_ReservationID = pRes.Row_ReservationID;
                    lQuoteTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                    lQuoteTran.Comments = SdlRoomType.getProductTypeName(pRes.ProductID, pRes.VenueID) + " for " + lNights.ToString() + " " + (lNights > 1 ? "nights" : "night") + " @ " + lVen.CRSLITECurrencySymbol + rateInfo.AmountAfterTax.ToString("0.00") + " pupn";
                    lQuoteTran.Quantity = (short)lNights;
                    lQuoteTran.ProductID = pRes.ProductID;
                    lQuoteTran.UnitPrice = rateInfo.AmountAfterTax;
                    lQuoteTran.Amount = (rateInfo.AmountAfterTax * lNights);
                    lQuoteTran.IsAccommodation = true;
                    lQuoteTran.OnAccount = false;
                    lQuoteTran.TaxPerc = lVen.UseTax ? lVen.TaxPercentage : 0;
                    lQuoteTran.RateNameID = pRes.RateNameID;
                    lQuoteTran.Nights = (short)lNights;
                    // Levies are worked out before Save because rate type 3 changes Amount and
                    // calcTax subtracts the levies.
                    generateRoomTranLevies(ref lQuoteTran, lVen.Levy1Name, lVen.Levy2Name, lVen.Levy1Percentage, lVen.Levy2Percentage, (int)lVen.Levy1RateType, (int)lVen.Levy2RateType);
                    lQuoteTran.Save(lVen.UseTax ? lVen.TaxPercentage : 0);
                }

                // Earlier add-on rows raised for this reservation are cancelled before the current
                // list is written, so resending a booking replaces add-ons instead of adding them
                // twice. This runs only when rate details are present.
                CancelAddOnProducts(pRes.Row_ReservationID, pRes.VenueID);

                //after rooms, we save the addons... if there any!
                if (pRes.AddOns != null && pRes.AddOns.Count > 0)
                {
                    foreach (SdlReservation.AddOn addOn in pRes.AddOns)
                    {
                        int lProductID = SdlProduct.GetAddOnProductID(addOn.name, pRes.VenueID);

                        // One pass per add-on night. Modes 0, 1, 2 and 5 continue past every pass
                        // after the first, so they give a single row on the arrival date; modes 3,
                        // 4 and 6 give one row per night. Modes 2, 4 and 6 use the person count as
                        // quantity; any other mode number gets quantity 1 on every night.
                        for (int i = 0; i < addOn.nights; i++)
                        {
                            lQuoteTran = new SdlQuoteTransaction();
                            lQuoteTran.DateEffective = pRes.DateArrival.AddDays(i).Date;
                            lQuoteTran.ChannelID = pRes.ChannelID;
                            lQuoteTran.VenueID = pRes.VenueID;
                            lQuoteTran.Row_ReservationID = pRes.Row_ReservationID;
                            lQuoteTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                            lQuoteTran.Comments = addOn.name;
                            lQuoteTran.OnAccount = false;
                            lQuoteTran.TaxPerc = lVen.UseTax ? lVen.TaxPercentage : 0;
                            lQuoteTran.ProductID = lProductID;
                            lQuoteTran.Quantity = 1;

                            switch (addOn.price_mode)
                            {
                                case 0:
                                    if (i > 0) { continue; }
                                    lQuoteTran.Quantity = 1;
                                    break;
                                case 1:
                                    if (i > 0) { continue; }
                                    lQuoteTran.Quantity = 1;
                                    break;
                                case 2:
                                    if (i > 0) { continue; }
                                    lQuoteTran.Quantity = (short)addOn.persons;
                                    break;
                                case 3:
                                    lQuoteTran.Quantity = 1;
                                    break;
                                case 4:
                                    lQuoteTran.Quantity = (short)addOn.persons;
                                    break;
                                case 5:
                                    if (i > 0) { continue; }
                                    lQuoteTran.Quantity = 1;
                                    break;
                                case 6:
                                    lQuoteTran.Quantity = (short)addOn.persons;
                                    break;
                            }

                            // Example: mode 4, 3 nights, 2 persons at 50 gives three rows of
                            // quantity 2 and amount 100, dated arrival, arrival + 1 and arrival +
                            // 2.
                            lQuoteTran.UnitPrice = addOn.price_per_unit;
                            lQuoteTran.Amount = (lQuoteTran.UnitPrice * lQuoteTran.Quantity);
                            lQuoteTran.Save(lVen.UseTax ? lVen.TaxPercentage : 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cancels the stay's existing room and rate-priced rows before new ones are written, so
        /// recharging replaces charges instead of adding them. With pDoGroup it takes rows charged
        /// to the reservation; otherwise rows raised for it wherever charged.
        /// </summary>
        private static void accomReCharge(int pRow_ResID, int pActiveUserID, bool pDoGroup)
        {
            SdlQuoteTransaction[] lTrans = null;
            if (pDoGroup) lTrans = GetResTrans(pRow_ResID);
            else lTrans = GetOriginalResTrans(pRow_ResID);

            if (lTrans != null)
            {
                foreach (SdlQuoteTransaction lTran in lTrans)
                {
                    //Instead of recharging, just cancel the accommodation transaction entirely...
                    //mIsAccommodation cater for room charges made by CRSLite
                    //RateNameID > 0 cater for room charges made by CRS
                    if (lTran.IsAccommodation || (!lTran.IsAccommodation && lTran.RateNameID > 0))
                    {
                        // CancelTransaction's defaults check invoices and reverse commissions, so
                        // invoiced rows stay and each cancelled room row also cancels the
                        // reservation's live commission rows.
                        lTran.CancelTransaction("Accommodation Recharged", pActiveUserID);
                    }
                }
            }
        }
        /// <summary>
        /// Cancels the live commission-related rows of the original reservation after an
        /// accommodation row is cancelled. Rows this class writes with those expense types have
        /// IsAccommodation false, so cancelling them does not come back into this method.
        /// </summary>
        private void reverseCommission(int pTranID, int pOriginal_Row_ReservationID, string pReason, int pActiveUserID)
        {
            SdlQuoteTransaction[] lTrans = GetTranCommissionAndLevies(pTranID, pOriginal_Row_ReservationID);
            if (lTrans != null)
            {
                foreach (SdlQuoteTransaction lTran in lTrans)
                {
                    lTran.CancelTransaction(pReason, pActiveUserID);
                }
            }
        }
        /// <summary>
        /// Rebuilds one reservation's stay charges: refuses with a message when accommodation is
        /// invoiced, cancels the existing room and package rows, saves new room rows per guest
        /// category and package product rows, and charges commission on the total. lSaveProduct is
        /// always true here, so package amounts always count toward the commission base.
        /// </summary>
        private static void generateRoomCharges(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax
            , string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1 = "", string child2 = "", string child3 = "")
        {
            msg = "";
            bool lSaveProduct = true;

            //must check if this is not an accommodated invoiced reservation ... Must make sure that its commission must stay the same...
            if (SdlReservation.AccommInvoiced(pRes.Row_ReservationID, true))
            {
                if (pRes.CRS_GroupID > 0)
                {
                    msg = "There are transactions that are invoiced for this group.\nPlease cancel invoice/s first...";
                }
                else
                {
                    msg = "There are transactions that are invoiced for this reservation.\nPlease cancel invoice/s first...";
                }
                return;
            }

            accomReCharge(pRes.Row_ReservationID,
                pUserID, pDoGroup);

            int lChargeTo_Row_ReservationID = pRes.Row_ReservationID;
            // Charges go to the master room when the group charges it; Original_Row_ReservationID
            // still records this reservation.
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) lChargeTo_Row_ReservationID = pRes.CRS_GroupID;
            decimal lTotalCharged = 0;
            // Nights are counted between calendar dates, so times of day are ignored; arrival on
            // the 1st and departure on the 4th gives 3.
            int lNights = (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days;

            // A positive per-unit price charges the room as a whole and skips per-person rows.
            // Otherwise adults use the single, sharing or extra-adult price by head count, the
            // extra-adult price applying to all adults when there are three or more, and each
            // child category with a count gets its own row.
            if (pRes.PricePerDayUnit > 0)
                lTotalCharged += saveRoomCharge(pRes.PricePerDayUnit, 0, 0, 0, 0, lNights, true, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
            else
            {
                if (pRes.Adults == 1)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDaySingle, pRes.Adults, 0, 0, 0, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
                else if (pRes.Adults == 2)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDaySharing, pRes.Adults, 0, 0, 0, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
                else if (pRes.Adults >= 3)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDayExtraAdult, pRes.Adults, 0, 0, 0, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);

                if (pRes.Child1 > 0)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDayChild1, 0, pRes.Child1, 0, 0, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                if (pRes.Child2 > 0)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDayChild2, 0, 0, pRes.Child2, 0, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                if (pRes.Child3 > 0)
                    lTotalCharged += saveRoomCharge(pRes.PricePerDayChild3, 0, 0, 0, pRes.Child3, lNights, false, pRes.DateArrival, lChargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
            }

            // Package products are added when the rate counts as a package, judged by its first
            // rate value. Every rate value is read at index DateArrival.Day - 1, so prices and
            // quantities come from the arrival day of the month the rate was loaded for.
            if (pRes.RateNameID > 0)
            {
                BrameviaRate lRate = new BrameviaRate(pVenueID, pChannelID, pRes.DateArrival.Month, pRes.DateArrival.Year, pRes.RateNameID);
                if (lRate.mRateVals != null)
                {
                    if (lRate.mRateVals[0].mIsPackage)
                    {
                        decimal lAmt = 0;
                        foreach (BrameviaRate.RateValues lRateVal in lRate.mRateVals)
                        {
                            if (lRateVal.mProductID > 0)
                            {
                                if (lRateVal.mIsActive && lRateVal.mIsPackage)
                                {
                                    int lQty = 0;
                                    decimal lPPPU = 0;
                                    string lExtraDesc = "";

                                    // A stored quantity of 0 means one per night of the stay.
                                    lQty = (lRateVal.mQuantity[pRes.DateArrival.Day - 1] == 0 ? (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days : lRateVal.mQuantity[pRes.DateArrival.Day - 1]);
                                    // Rate type 0 charges the product per unit; any other type
                                    // charges per person, multiplying the base quantity by each
                                    // category's head count. Example: base 3 nights, 2 adults at
                                    // 40 gives quantity 6 and amount 240.
                                    if (lRateVal.mRateType == 0)
                                    {
                                        lPPPU = lRateVal.mUnit[pRes.DateArrival.Day - 1];
                                        lExtraDesc = "";
                                        lAmt += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                    }
                                    else
                                    {
                                        int lBaseQty = lQty;
                                        if (pRes.Adults > 0)
                                        {
                                            lPPPU = (lRateVal.mAdultpp[pRes.DateArrival.Day - 1]);
                                            lQty = (lBaseQty * pRes.Adults);
                                            lExtraDesc = " - per Adult";
                                            lAmt += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                        }

                                        if (pRes.Child1 > 0)
                                        {
                                            lPPPU = (lRateVal.mChild1pp[pRes.DateArrival.Day - 1]);
                                            lQty = (lBaseQty * pRes.Child1);
                                            lExtraDesc = " - per " + (string.IsNullOrEmpty(child1) ? "child" : child1);
                                            lAmt += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                        }

                                        if (pRes.Child2 > 0)
                                        {
                                            lPPPU = (lRateVal.mChild2pp[pRes.DateArrival.Day - 1]);
                                            lQty = (lBaseQty * pRes.Child2);
                                            lExtraDesc = " - per " + (string.IsNullOrEmpty(child2) ? "child" : child2);
                                            lAmt += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                        }

                                        if (pRes.Child3 > 0)
                                        {
                                            lPPPU = (lRateVal.mChild3pp[pRes.DateArrival.Day - 1]);
                                            lQty = (lBaseQty * pRes.Child3);
                                            lExtraDesc = " - per " + (string.IsNullOrEmpty(child3) ? "child" : child3);
                                            lAmt += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                        }
                                    }
                                }
                            }
                        }

                        if (lSaveProduct)
                            lTotalCharged += lAmt;
                    }
                }
            }

            // Commission is charged on room rows plus package rows; ChargeCommission writes
            // nothing when the total is not positive.
            ChargeCommission(pRes, lChargeTo_Row_ReservationID, lTotalCharged, pCommTax, pIsLiteChannel);
        }
        /// <summary>
        /// Builds, levies and saves one package product row dated on arrival and charged to the
        /// master room when the group charges it; tax applies only when the product is taxed.
        /// Returns the saved Amount, which for levy rate type 3 includes the levies, or 0 when Save
        /// fails.
        /// </summary>
        private static decimal chargePackageProduct(SdlReservation pRes, int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pDescription, int pQuantity, decimal pPrice, int pProductID)
        {
            SdlProduct.PackageProduct lProd = SdlProduct.GetPackageProduct(pProductID);

            int lCharge_Row_ReservationID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) lCharge_Row_ReservationID = pRes.CRS_GroupID;

            SdlQuoteTransaction lTran = new SdlQuoteTransaction();
            lTran.DateEffective = pRes.DateArrival;
            lTran.ChannelID = pRes.ChannelID;
            lTran.VenueID = pRes.VenueID;
            lTran.Comments = lProd.Description + pDescription;
            lTran.Quantity = (short)pQuantity;
            lTran.ProductID = pProductID;
            lTran.UserID = pUserID;
            lTran.Amount = pPrice * (decimal)lTran.Quantity;
            lTran.OnAccount = pOnAccount;
            lTran.RateNameID = pRes.RateNameID;
            lTran.Row_ReservationID = lCharge_Row_ReservationID;
            lTran.Original_Row_ReservationID = pRes.Row_ReservationID;
            // Levies are worked out only for a non-zero amount, a real product, a positive levy
            // rate and a product flagged for that levy; the arithmetic matches
            // generateRoomTranLevies, with the product's levy flags in place of IsAccommodation.
            if (!lTran.Amount.Equals(0))
            {
                if (lTran.ProductID > 0)
                {
                    if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                    {
                        if (lProd.Levy1Applied || lProd.Levy2Applied)
                        {
                            float lTaxPerc = (lProd.Taxed ? pTaxPerc : 0);
                            double lTotalPercentage = 0;

                            //This is just a percentage of the total tran Amount
                            if (pLevy1Percentage > 0 && lProd.Levy1Applied)
                            {
                                if (lTran.Amount >= 0)
                                {
                                    lTran.Levy1Total = (decimal)pLevy1Percentage;
                                    switch (pLevy1RateType)
                                    {
                                        case 1: lTran.Levy1Total = lTran.Amount * lTran.Levy1Total / 100; break;
                                        case 2: lTotalPercentage += pLevy1Percentage; break;
                                        case 3: lTran.Levy1Total = lTran.Amount * lTran.Levy1Total / 100; break;
                                    }
                                }
                            }
                            if (pLevy2Percentage > 0 && lProd.Levy2Applied)
                            {
                                if (lTran.Amount >= 0)
                                {
                                    lTran.Levy2Total = (decimal)pLevy2Percentage;
                                    switch (pLevy2RateType)
                                    {
                                        case 1: lTran.Levy2Total = lTran.Amount * lTran.Levy2Total / 100; break;
                                        case 2: lTotalPercentage += pLevy2Percentage; break;
                                        case 3: lTran.Levy2Total = lTran.Amount * lTran.Levy2Total / 100; break;
                                    }
                                }
                            }

                            //This is just a percentage of the Amount minus tax (if tax was used)
                            //Must just be sure that this will be used at the end after tax was calculated.
                            if (pLevy1RateType == 2)
                            {
                                decimal lNett = lTran.Amount;
                                lTotalPercentage += lTaxPerc;
                                lNett = lTran.Amount - ((lTran.Amount * Convert.ToDecimal(lTotalPercentage)) / Convert.ToDecimal(lTotalPercentage + 100));
                                if (pLevy1Percentage > 0 && lProd.Levy1Applied) lTran.Levy1Total = (lNett * (decimal)pLevy1Percentage) / 100;
                                if (pLevy2Percentage > 0 && lProd.Levy2Applied) lTran.Levy2Total = (lNett * (decimal)pLevy2Percentage) / 100;
                            }
                            //after levies are calcultated... Just add the levies into the total amount
                            else if (pLevy1RateType == 3) lTran.Amount += lTran.LevyTotal;
                        }
                    }
                }
            }
            if (lTran.Save(lProd.Taxed ? pTaxPerc : 0)) return lTran.Amount; else return 0;
        }
        /// <summary>
        /// Same construction and levy arithmetic as chargePackageProduct, but the row is returned
        /// unsaved for the quotes of GetRateTransactions. TaxPerc is not set on the row, so the tax
        /// rate only feeds the levy calculation.
        /// </summary>
        private static SdlQuoteTransaction getPackageProductTrans(SdlReservation pRes, int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pDescription, int pQuantity, decimal pPrice, int pProductID)
        {
            SdlProduct.PackageProduct lProd = SdlProduct.GetPackageProduct(pProductID);

            int lCharge_Row_ReservationID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom) lCharge_Row_ReservationID = pRes.CRS_GroupID;

            SdlQuoteTransaction lTran = new SdlQuoteTransaction();
            lTran.DateEffective = pRes.DateArrival;
            lTran.ChannelID = pRes.ChannelID;
            lTran.VenueID = pRes.VenueID;
            lTran.Comments = lProd.Description + pDescription;
            lTran.Quantity = (short)pQuantity;
            lTran.ProductID = pProductID;
            lTran.UserID = pUserID;
            lTran.Amount = pPrice * (decimal)lTran.Quantity;
            lTran.OnAccount = pOnAccount;
            lTran.RateNameID = pRes.RateNameID;
            lTran.Row_ReservationID = lCharge_Row_ReservationID;
            lTran.Original_Row_ReservationID = pRes.Row_ReservationID;
            if (!lTran.Amount.Equals(0))
            {
                if (lTran.ProductID > 0)
                {
                    if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                    {
                        if (lProd.Levy1Applied || lProd.Levy2Applied)
                        {
                            float lTaxPerc = (lProd.Taxed ? pTaxPerc : 0);
                            double lTotalPercentage = 0;

                            //This is just a percentage of the total tran Amount
                            if (pLevy1Percentage > 0 && lProd.Levy1Applied)
                            {
                                if (lTran.Amount >= 0)
                                {
                                    lTran.Levy1Total = (decimal)pLevy1Percentage;
                                    switch (pLevy1RateType)
                                    {
                                        case 1: lTran.Levy1Total = lTran.Amount * lTran.Levy1Total / 100; break;
                                        case 2: lTotalPercentage += pLevy1Percentage; break;
                                        case 3: lTran.Levy1Total = lTran.Amount * lTran.Levy1Total / 100; break;
                                    }
                                }
                            }
                            if (pLevy2Percentage > 0 && lProd.Levy2Applied)
                            {
                                if (lTran.Amount >= 0)
                                {
                                    lTran.Levy2Total = (decimal)pLevy2Percentage;
                                    switch (pLevy2RateType)
                                    {
                                        case 1: lTran.Levy2Total = lTran.Amount * lTran.Levy2Total / 100; break;
                                        case 2: lTotalPercentage += pLevy2Percentage; break;
                                        case 3: lTran.Levy2Total = lTran.Amount * lTran.Levy2Total / 100; break;
                                    }
                                }
                            }

                            //This is just a percentage of the Amount minus tax (if tax was used)
                            //Must just be sure that this will be used at the end after tax was calculated.
                            if (pLevy1RateType == 2)
                            {
                                decimal lNett = lTran.Amount;
                                lTotalPercentage += lTaxPerc;
                                lNett = lTran.Amount - ((lTran.Amount * Convert.ToDecimal(lTotalPercentage)) / Convert.ToDecimal(lTotalPercentage + 100));
                                if (pLevy1Percentage > 0 && lProd.Levy1Applied) lTran.Levy1Total = (lNett * (decimal)pLevy1Percentage) / 100;
                                if (pLevy2Percentage > 0 && lProd.Levy2Applied) lTran.Levy2Total = (lNett * (decimal)pLevy2Percentage) / 100;
                            }
                            //after levies are calcultated... Just add the levies into the total amount
                            else if (pLevy1RateType == 3) lTran.Amount += lTran.LevyTotal;
                        }
                    }
                }
            }
            return lTran;
        }
        /// <summary>
        /// Builds a room row through getRoomCharge, saves it at the accommodation tax and returns
        /// its Amount whether or not Save succeeded; for levy rate type 3 that amount includes the
        /// levies.
        /// </summary>
        private static decimal saveRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax
            , string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1 = "", string child2 = "", string child3 = "")
        {
            SdlQuoteTransaction lQuoteTran = getRoomCharge(pUnitPrice, pAdults, pChild1, pChild2, pChild3, pNights, pPerUnit, pDateArrival, pChargeTo_Row_ReservationID, pOriginal_Row_ReservationID, pProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRateNameID, pCurrSymbol, child1, child2, child3);
            lQuoteTran.Save(pAccomTax);
            return lQuoteTran.Amount;
        }
        /// <summary>
        /// Builds an unsaved room row for one guest category. The first positive count among
        /// adults, Child1, Child2 and Child3 decides the row, so callers pass one non-zero count.
        /// Example: 2 adults sharing at 500 for 3 nights gives Amount 3000, Quantity 6 and a
        /// comment of the room type name followed by for 2 adults for 3 nights @, the currency
        /// symbol, 500.00 pppn sharing.
        /// </summary>
        private static SdlQuoteTransaction getRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax
            , string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1 = "", string child2 = "", string child3 = "")
        {
            string lExtraDesc = "";
            string lUnit = "";
            decimal lTotAmount = pUnitPrice;

            // Per-unit rooms use the price as the nightly total and carry no head counts, so
            // Quantity below works out to 0 and Save later stores it as 1 with UnitPrice equal to
            // the whole amount.
            if (pPerUnit)
            {
                lUnit = "pupn";
            }
            else
            {
                if (pAdults > 0)
                {
                    lTotAmount = (pAdults * pUnitPrice);
                    lExtraDesc = " for " + pAdults + " " + (pAdults > 1 ? "adults" : "adult");
                    if (pAdults == 1) lUnit = "pppn single";
                    else if (pAdults == 2) lUnit = "pppn sharing";
                    else if (pAdults >= 3) lUnit = "pppn";

                }
                else if (pChild1 > 0)
                {
                    lTotAmount = (pChild1 * pUnitPrice);
                    // A non-empty child label replaces the default child or children wording,
                    // without plural handling.
                    lExtraDesc = " for " + pChild1 + " " + (string.IsNullOrEmpty(child1) ? (pChild1 > 1 ? "children" : "child") : child1);
                    lUnit = "pppn";

                }
                else if (pChild2 > 0)
                {
                    lTotAmount = (pChild2 * pUnitPrice);
                    lExtraDesc = " for " + pChild2 + " " + (string.IsNullOrEmpty(child2) ? (pChild2 > 1 ? "children" : "child") : child2);
                    lUnit = "pppn";

                }
                else if (pChild3 > 0)
                {
                    lTotAmount = (pChild3 * pUnitPrice);
                    lExtraDesc = " for " + pChild3 + " " + (string.IsNullOrEmpty(child3) ? (pChild3 > 1 ? "children" : "child") : child3);
                    lUnit = "pppn";

                }

            }

            lExtraDesc += " for " + pNights + " " + (pNights > 1 ? "nights" : "night") + " @ " + pCurrSymbol + pUnitPrice.ToString("0.00") + " " + lUnit;
            lTotAmount *= pNights;

            SdlQuoteTransaction lQuoteTran;

            lQuoteTran = new SdlQuoteTransaction();
            lQuoteTran.DateEffective = pDateArrival;
            lQuoteTran.ChannelID = pChannelID;
            lQuoteTran.VenueID = pVenueID;
            lQuoteTran.Row_ReservationID = pChargeTo_Row_ReservationID;
            lQuoteTran.Comments = SdlRoomType.getProductTypeName(pProductID, pVenueID) + lExtraDesc;
            // Quantity counts person-nights, cast to short; UnitPrice is set to the per-person
            // price so an unsaved quote shows it, while Save recomputes it as Amount / Quantity.
            lQuoteTran.Quantity = (short)(pNights * (pAdults + pChild1 + pChild2 + pChild3));
            lQuoteTran.ProductID = pProductID;
            lQuoteTran.UserID = pUserID;
            lQuoteTran.UnitPrice = pUnitPrice;
            lQuoteTran.Amount = lTotAmount;
            lQuoteTran.IsAccommodation = true;
            lQuoteTran.OnAccount = pOnAccount;
            lQuoteTran.TaxPerc = pAccomTax;
            lQuoteTran.RateNameID = pRateNameID;
            lQuoteTran.Nights = (short)pNights;
            lQuoteTran.Adults = pAdults;
            lQuoteTran.Child1 = pChild1;
            lQuoteTran.Child2 = pChild2;
            lQuoteTran.Child3 = pChild3;

            // TaxPerc is set above first because the rate-type-2 levy calculation strips tax using
            // it.
            generateRoomTranLevies(ref lQuoteTran, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType);
            lQuoteTran.Original_Row_ReservationID = pOriginal_Row_ReservationID;
            return lQuoteTran;
        }
        /// <summary>
        /// Sets Levy1Total and Levy2Total on a room row. They are cleared first and stay 0 for a
        /// zero amount, a row without product or no positive levy rate; only accommodation rows
        /// with a non-negative amount get levies. Rate types 1 and 3 take the percentage of the
        /// gross amount, and type 3 also adds the levies to Amount: 1000 at 1% becomes 1010 with
        /// Levy1Total 10, which calcTax subtracts again before taking tax. Type 2 works from the
        /// net amount below.
        /// </summary>
        private static void generateRoomTranLevies(ref SdlQuoteTransaction pSourceTran, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType)
        {
            pSourceTran.Levy1Total = 0;
            pSourceTran.Levy2Total = 0;
            if (pSourceTran.Amount.Equals(0)) return;
            if (!(pSourceTran.ProductID > 0)) return;
            if (pLevy1Percentage <= 0 && pLevy2Percentage <= 0) return;

            double lTaxPerc = pSourceTran.TaxPerc;
            double lTotalPercentage = 0;

            //This is just a percentage of the total tran Amount
            if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation)
            {
                if (pSourceTran.Amount >= 0)
                {
                    // The levy total briefly holds the raw percentage, which cases 1 and 3 turn
                    // into an amount and the rate-type-2 branch below replaces. Example for type 1
                    // or 3: Amount 1000 at 1% gives 10.
                    pSourceTran.Levy1Total = (decimal)pLevy1Percentage;
                    switch (pLevy1RateType)
                    {
                        case 1: pSourceTran.Levy1Total = pSourceTran.Amount * pSourceTran.Levy1Total / 100; break;
                        case 2: lTotalPercentage += pLevy1Percentage; break;
                        case 3: pSourceTran.Levy1Total = pSourceTran.Amount * pSourceTran.Levy1Total / 100; break;
                    }
                }
            }
            if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation)
            {
                if (pSourceTran.Amount >= 0)
                {
                    pSourceTran.Levy2Total = (decimal)pLevy2Percentage;
                    switch (pLevy2RateType)
                    {
                        case 1: pSourceTran.Levy2Total = pSourceTran.Amount * pSourceTran.Levy2Total / 100; break;
                        case 2: lTotalPercentage += pLevy2Percentage; break;
                        case 3: pSourceTran.Levy2Total = pSourceTran.Amount * pSourceTran.Levy2Total / 100; break;
                    }
                }
            }

            //This is just a percentage of the Amount minus tax (if tax was used)
            //Must just be sure that this will be used at the end after tax was calculated.
            if (pLevy1RateType == 2)
            {
                // Net base for type 2: the gross amount minus its share of tax plus type-2 levy
                // percentages. Example: Amount 1000, tax 15% and one 1% type-2 levy give a total
                // of 16, net = 1000 − 1000 × 16 / 116 = 862.07 and a levy of 8.62. Levy1's rate
                // type alone decides whether this branch or the type-3 addition runs.
                decimal lNett = pSourceTran.Amount;
                lTotalPercentage += lTaxPerc;
                lNett = pSourceTran.Amount - ((pSourceTran.Amount * Convert.ToDecimal(lTotalPercentage)) / Convert.ToDecimal(lTotalPercentage + 100));
                if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation) pSourceTran.Levy1Total = (lNett * (decimal)pLevy1Percentage) / 100;
                if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation) pSourceTran.Levy2Total = (lNett * (decimal)pLevy2Percentage) / 100;
            }
            //after levies are calcultated... Just add the levies into the total amount
            else if (pLevy1RateType == 3) pSourceTran.Amount += pSourceTran.LevyTotal;
        }

        /// <summary>
        /// Builds, without saving, the room and package rows a set of reservations would be
        /// charged, for quoting. All rows are guest-side. Room rows stay on the reservation, and a
        /// per-unit room row gets Row_ReservationID -1; package rows follow the master-room
        /// setting. Child room rows and package rows use the default child wording.
        /// </summary>
        public static SdlQuoteTransaction[] GetRateTransactions(SdlReservation[] pResers, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol)
        {
            List<SdlQuoteTransaction> lTrans = new List<SdlQuoteTransaction>();
            SdlQuoteTransaction lQuoteTran = new SdlQuoteTransaction();

            foreach (SdlReservation lRes in pResers)
            {
                int lNights = (lRes.DateDeparture.Date - lRes.DateArrival.Date).Days;

                if (lRes.PricePerDayUnit > 0)
                {
                    lTrans.Add(
                    getRoomCharge(lRes.PricePerDayUnit, 0, 0, 0, 0, lNights, true, lRes.DateArrival, -1, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol));
                }
                else
                {
                    if (lRes.Adults == 1)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDaySingle, lRes.Adults, 0, 0, 0, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }
                    else if (lRes.Adults == 2)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDaySharing, lRes.Adults, 0, 0, 0, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }
                    else if (lRes.Adults >= 3)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDayExtraAdult, lRes.Adults, 0, 0, 0, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }

                    if (lRes.Child1 > 0)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDayChild1, 0, lRes.Child1, 0, 0, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }
                    if (lRes.Child2 > 0)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDayChild2, 0, 0, lRes.Child2, 0, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }
                    if (lRes.Child3 > 0)
                    {
                        lQuoteTran = getRoomCharge(lRes.PricePerDayChild3, 0, 0, 0, lRes.Child3, lNights, false, lRes.DateArrival, lRes.Row_ReservationID, lRes.Row_ReservationID, lRes.ProductID, false, lRes.VenueID, lRes.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lRes.RateNameID, pCurrSymbol);
                        lTrans.Add(lQuoteTran);
                    }
                }

                if (lRes.RateNameID > 0)
                {
                    BrameviaRate lRate = new BrameviaRate(lRes.VenueID, lRes.ChannelID, lRes.DateArrival.Month, lRes.DateArrival.Year, lRes.RateNameID);
                    if (lRate.mRateVals != null)
                    {
                        if (lRate.mRateVals[0].mIsPackage)
                        {
                            int lQty = 0;
                            decimal lPPPU = 0;
                            string lExtraDesc = "";

                            foreach (BrameviaRate.RateValues lRateVal in lRate.mRateVals)
                            {
                                if (lRateVal.mProductID > 0)
                                {
                                    if (lRateVal.mIsActive && lRateVal.mIsPackage)
                                    {
                                        // Same per-day lookups as generateRoomCharges: index
                                        // DateArrival.Day - 1, with a stored quantity of 0 meaning
                                        // the number of nights.
                                        lQty = (lRateVal.mQuantity[lRes.DateArrival.Day - 1] == 0 ? (lRes.DateDeparture.Date - lRes.DateArrival.Date).Days : lRateVal.mQuantity[lRes.DateArrival.Day - 1]);

                                        if (lRateVal.mRateType == 0)
                                        {
                                            lPPPU = lRateVal.mUnit[lRes.DateArrival.Day - 1];
                                            lExtraDesc = "";

                                            lQuoteTran = getPackageProductTrans(lRes, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                            lTrans.Add(lQuoteTran);
                                        }
                                        else
                                        {
                                            int lBaseQty = lQty;
                                            if (lRes.Adults > 0)
                                            {
                                                lPPPU = (lRateVal.mAdultpp[lRes.DateArrival.Day - 1]);
                                                lQty = (lBaseQty * lRes.Adults);
                                                lExtraDesc = " - per Adult";

                                                lQuoteTran = getPackageProductTrans(lRes, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                                lTrans.Add(lQuoteTran);
                                            }

                                            if (lRes.Child1 > 0)
                                            {
                                                lPPPU = (lRateVal.mChild1pp[lRes.DateArrival.Day - 1]);
                                                lQty = (lBaseQty * lRes.Child1);
                                                lExtraDesc = " - per child";

                                                lQuoteTran = getPackageProductTrans(lRes, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                                lTrans.Add(lQuoteTran);
                                            }

                                            if (lRes.Child2 > 0)
                                            {
                                                lPPPU = (lRateVal.mChild2pp[lRes.DateArrival.Day - 1]);
                                                lQty = (lBaseQty * lRes.Child2);
                                                lExtraDesc = " - per child";

                                                lQuoteTran = getPackageProductTrans(lRes, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                                lTrans.Add(lQuoteTran);
                                            }

                                            if (lRes.Child3 > 0)
                                            {
                                                lPPPU = (lRateVal.mChild3pp[lRes.DateArrival.Day - 1]);
                                                lQty = (lBaseQty * lRes.Child3);
                                                lExtraDesc = " - per child";

                                                lQuoteTran = getPackageProductTrans(lRes, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, lExtraDesc, lQty, lPPPU, lRateVal.mProductID);
                                                lTrans.Add(lQuoteTran);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return lTrans.ToArray();
        }
        public static void UpdateBalances(int pRow_ReservationID)
        {
            decimal lGuestBalance = 0;
            decimal lAccountBalance = 0;

            UpdateBalances(pRow_ReservationID, out lGuestBalance, out lAccountBalance);
        }
        /// <summary>
        /// Writes the guest and account balances from CalcReservationBalance to the reservation row
        /// and hands them back; a non-positive id yields zero balances. Errors from the UPDATE
        /// reach the caller as thrown by SqlClient, without logging.
        /// </summary>
        public static void UpdateBalances(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = 0;
            accountBalance = 0;
            string lSQL;
            SqlCommand lCom;
            SqlConnection lConn = SdlDB.newConnection();

            CalcReservationBalance(pRow_ReservationID, out guestBalance, out accountBalance);

            lSQL = "UPDATE SdReservations SET BalanceGuest=@BalanceGuest,BalanceCompany=@BalanceCompany WHERE Row_ReservationID=" + pRow_ReservationID;
            lConn.Open();
            lCom = new SqlCommand(lSQL, lConn);
            lCom.Parameters.Add("@BalanceGuest", System.Data.SqlDbType.Money).Value = guestBalance;
            lCom.Parameters.Add("@BalanceCompany", System.Data.SqlDbType.Money).Value = accountBalance;
            lCom.ExecuteNonQuery();
            lConn.Close();
        }
        /// <summary>
        /// Sums the live amounts of one reservation in a single query, split by OnAccount. Both
        /// sides of a cancelled pair carry Cancel_TransactionID, so a cancellation drops the
        /// original and its reversal from the sums instead of netting them. Example: guest-side
        /// charges of 3000 and a payment of -1000 give a guest balance of 2000.
        /// </summary>
        public static void CalcReservationBalance(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = 0;
            accountBalance = 0;
            string lResSQL, lAccSQL;
            SqlDataReader lReader;
            string lSQL;
            SqlConnection lConn = SdlDB.newConnection();

            if (!(pRow_ReservationID > 0))
                return;

            try
            {
                lConn.Open();
                // Payments count on the side given by their own OnAccount flag, so a guest-side
                // payment reduces the guest balance.
                lResSQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" + pRow_ReservationID.ToString() + " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
                lAccSQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" + pRow_ReservationID.ToString() + " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL";

                lSQL = "SELECT (" + lResSQL + ") AS resBalance,(" + lAccSQL + ") AS accBalance";

                // CommandTimeout 0 lets the query run without a time limit. A SUM over no rows is
                // NULL, and both values are read through SdlDB.SQLGetDecimal.
                lReader = new System.Data.SqlClient.SqlCommand(lSQL, lConn) { CommandTimeout = 0 }.ExecuteReader();
                if (lReader.Read())
                {
                    guestBalance = SdlDB.SQLGetDecimal(lReader, 0);
                    accountBalance = SdlDB.SQLGetDecimal(lReader, 1);
                }
                lReader.Close();

                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("Could not calculate balance", lEx);
            }
        }
        /// <summary>
        /// Tax contained in the tax-inclusive amount, levies excluded, not rounded. Example: Amount
        /// 1150 with no levies at TaxPerc 15 gives 150; with a 50 levy inside the same amount, 1100
        /// × 15 / 115 = 143.478...
        /// </summary>
        private void calcTax()
        {
            mTax = ((mAmount - LevyTotal) * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc);
        }
        #endregion
        #region Cancel And Edit Transaction
        /// <summary>
        /// Cancels each listed row with default options (commission reversal and invoice check on)
        /// and carries on after failures. A null list counts as success.
        /// </summary>
        public static bool CancelTransactions(List<SdlQuoteTransaction> pTrans, string pReason, int pActiveUserID)
        {
            bool lSuccess = true;//only not successful if any single trans fails to cancel

            if (pTrans != null)
            {
                foreach (SdlQuoteTransaction lTran in pTrans)
                {
                    if (!lTran.CancelTransaction(pReason, pActiveUserID))
                        lSuccess = false;
                }
            }

            return lSuccess;
        }
        public bool CancelTransaction(string pReason, int pActiveUserID)
        {
            return CancelTransaction(pReason, pActiveUserID, true);
        }
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions)
        {
            return CancelTransaction(pReason, pActiveUserID, pReverseCommissions, true);
        }
        /// <summary>
        /// Cancels this row by inserting a negated copy and stamping the original with the copy's
        /// id. Refuses invoiced rows unless pCheckIfInvoiced is false, and rows already cancelled,
        /// checking both this instance and a fresh load. After a successful stamp it reverses
        /// commissions for accommodation rows when asked and calls
        /// SdlReservation.SetWebUpdatedToFalse. Returns false whenever no row was stamped.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced)
        {
            if (pCheckIfInvoiced && OnInvoice)
                return false;

            bool lSuccess = false;
            string lSQL = "";
            SqlConnection lConn;
            SqlCommand lCom;
            SdlQuoteTransaction cancelTran = new SdlQuoteTransaction();

            if (!(mCancelTransactionID > 0))
            {
                // The reversal is built from the stored row, not this instance, so unsaved edits
                // on this instance never reach it; EditTransaction relies on this to cancel the
                // stored values and then save the edited ones.
                if (cancelTran.Load(mTransactionID))
                {
                    if (!(cancelTran.CancelTransactionID > 0))
                    {
                        // Example: a stored charge of 3000 gets a reversal of -3000; a payment of
                        // -500 gets a reversal of +500, which Save keeps positive because the row
                        // is marked cancelled.
                        cancelTran.Amount = cancelTran.Amount * -1;
                        cancelTran.Tax = cancelTran.Tax * -1;
                        cancelTran.DateChanged = DateTime.Now;
                        cancelTran.ChangeByUserID = pActiveUserID;
                        cancelTran.ChangeReason = pReason;
                        cancelTran.CancelTransactionID = mTransactionID;
                        // Saved at the original's own tax rate; Save inserts it with
                        // Cancel_TransactionID already set, so the reversal never counts in
                        // balances.
                        if (cancelTran.Save((float)cancelTran.TaxPerc))
                        {
                            lConn = SdlDB.newConnection();
                            try
                            {
                                // The IS NULL guard means only the first of two concurrent
                                // cancellations stamps the original, and the affected row count
                                // decides the result.
                                lSQL = "UPDATE SdTransactions SET Cancel_TransactionID=" + cancelTran.TransactionID + ",DateChanged=@DateChanged,Change_UserID=" + pActiveUserID + ",ChangeReason=" + SdlDB.setString(pReason, true) + " WHERE TransactionID=" + mTransactionID + " AND Cancel_TransactionID IS NULL";
                                lConn.Open();
                                lCom = new SqlCommand(lSQL, lConn);
                                lCom.Parameters.Add("@DateChanged", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                                lSuccess = lCom.ExecuteNonQuery() > 0;
                                lConn.Close();

                                // Recomputed after the stamp, so the balances reflect the original
                                // as well as its reversal being excluded.
                                UpdateBalances(mRow_ReservationID);

                                if (lSuccess)
                                {
                                    if (mIsAccommodation && pReverseCommissions)
                                        reverseCommission(mTransactionID, mOriginal_Row_ReservationID, pReason, pActiveUserID);

                                    SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
                                }

                            }
                            catch (Exception lEx)
                            {
                                lConn.Close();
                                SdlDB.WriteLog(lEx, mVenueID, SdlDB.LogType.System);
                                throw new Exception("Could not update the transaction", lEx);
                            }
                        }
                    }
                }

            }

            return lSuccess;

        }
        /// <summary>
        /// Cancels live rows raised for the reservation whose product belongs to the venue's add-on
        /// product type, under a fixed reason and SdlDB's default user.
        /// </summary>
        public static bool CancelAddOnProducts(int pRow_ResID, int pVenueID)
        {
            int lAddOnProductTypeID = SdlProduct.GetAddOnProductTypeID(pVenueID);
            string lWhere = " Original_Row_ReservationID=" + pRow_ResID + " AND ProductID IN (SELECT P.ProductID FROM SdProducts P WHERE P.ProductTypeID=" + lAddOnProductTypeID + " AND P.VenueID=" + pVenueID + ")";
            return CancelAllTransactions(pRow_ResID, "Reservation updated by integrator", SdlDB.LordaliaUserID, false, lWhere);
        }
        /// <summary>
        /// Cancels every live row raised for the reservation wherever charged, cancellation fees
        /// included.
        /// </summary>
        public static bool CancelAllOriginalTransactions(int pRow_ResID, string pReason, int pActiveUserID)
        {
            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, false, " Original_Row_ReservationID=" + pRow_ResID);
        }
        /// <summary>
        /// By default covers rows charged to or raised for the reservation. With pEntireGroup, when
        /// the master does not pay, it covers instead the rows charged to any active reservation of
        /// the group whose master id is pRow_ResID.
        /// </summary>
        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, bool pEntireGroup)
        {
            string lWhere = " (Row_ReservationID=" + pRow_ResID + " OR Original_Row_ReservationID=" + pRow_ResID + ")";
            if (pEntireGroup && !SdlReservation.MasterPays(pRow_ResID)) lWhere = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, pExludingCancellationFees, lWhere);
        }
        /// <summary>
        /// Selects ids of live rows matching pWhere, a bare condition that starts with a space, and
        /// cancels each through Load and CancelTransaction with default options, so invoiced rows
        /// are skipped. Returns true whether or not individual rows cancelled, and false only for a
        /// non-positive id.
        /// </summary>
        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, string pWhere)
        {
            if (!(pRow_ResID > 0))
                return false;

            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn;
            SdlQuoteTransaction lQuoteTransaction = new SdlQuoteTransaction();

            lConn = SdlDB.newConnection();
            try
            {


                // Keeps rows with a product other than CancellationFee or an expense type other
                // than Refund; rows whose ProductID and ExpenseTypeID are both NULL match neither
                // side and are also left alone.
                if (pExludingCancellationFees)
                    pWhere += " AND ((ProductID IS NOT NULL AND ProductID<>" + (int)Products.CancellationFee + ") OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + (int)ExpenseTypes.Refund + "))";

                lConn.Open();
                lSQL = "SELECT TransactionID FROM SdTransactions WHERE " + pWhere + " AND Cancel_TransactionID IS NULL";
                lCom = new SqlCommand(lSQL, lConn);
                lReader = lCom.ExecuteReader();

                // One instance is reused, each Load overwriting its fields with the next row. The
                // reader stays open on this connection while Load and CancelTransaction open their
                // own.
                while (lReader.Read())
                    if (lQuoteTransaction.Load(SdlDB.SQLGetId(lReader, 0)))
                        lQuoteTransaction.CancelTransaction(pReason, pActiveUserID);

                lReader.Close();
                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("Could not cancel transactions", lEx);
            }


            return true;
        }
        /// <summary>
        /// Moves live rows between the guest side and the account side by re-saving each with the
        /// new OnAccount flag through EditTransaction, then, when moving to the account, charges
        /// commission on the total moved. Invoiced rows are skipped, as are Commissions rows when
        /// moving to the guest side. pAccomOnly limits the move to room rows and rows priced from a
        /// rate (positive RateNameID).
        /// </summary>
        public static bool TransferAllTransactions(int pRow_ResID, int pActiveUserID, bool pToAccount, bool pAccomOnly, bool pIsLiteChannel, float pCommTax, bool pReverseCommissions)
        {
            if (!(pRow_ResID > 0))
                return false;

            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn;
            SdlQuoteTransaction lQuoteTransaction;
            string lWhere = "";
            decimal lTotalTran;

            // When the master pays, only rows charged to this reservation move; otherwise rows
            // charged to any active reservation of the group with this master id.
            if (SdlReservation.MasterPays(pRow_ResID))
            {
                lWhere = " Row_ReservationID=" + pRow_ResID;
            }
            else
            {
                lWhere = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
            }
            if (pAccomOnly) lWhere += " AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";

            // Only rows currently on the other side are picked, so a second run in the same
            // direction moves nothing.
            lSQL = "SELECT TransactionID FROM SdTransactions WHERE " + lWhere + " AND OnAccount=" + SdlDB.SQLBoolean(!pToAccount) + " AND Cancel_TransactionID IS NULL";
            lQuoteTransaction = new SdlQuoteTransaction();


            lConn = SdlDB.newConnection();
            try
            {
                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);
                lReader = lCom.ExecuteReader();
                lTotalTran = 0;
                while (lReader.Read())
                {
                    if (lQuoteTransaction.Load(SdlDB.SQLGetId(lReader, 0)))
                    {
                        if (!lQuoteTransaction.OnInvoice)
                        {
                            if (!pToAccount && lQuoteTransaction.ExpenseTypeID == (int)ExpenseTypes.Commissions)
                            {
                                continue;
                            }

                            // Setting OnAccount on the loaded copy and calling EditTransaction
                            // cancels the stored row and saves this edited one as a new row.
                            // Amounts are summed only for successful edits, and payments, being
                            // negative, reduce the total.
                            lQuoteTransaction.OnAccount = pToAccount;

                            //Must get the total amount of transactions that are moved...
                            //This amount will be used in the ChargeCommission method
                            if (lQuoteTransaction.EditTransaction("Pay By Changed", pActiveUserID, pReverseCommissions)) lTotalTran += lQuoteTransaction.Amount;
                        }
                    }
                }

                lReader.Close();
                lConn.Close();

                // Example: moving room rows worth 3000 to the account gives lTotalTran 3000, and
                // commission on it is charged to the master room when the group charges it.
                if (pToAccount && lTotalTran > 0)
                {
                    SdlReservation lRes = new SdlReservation();
                    if (lRes.load(pRow_ResID))
                    {
                        //charge any commissions you want (for wholesale agents for instance)
                        int lChargeTo_Row_ReservationID = lRes.Row_ReservationID;
                        if (lRes.CRS_GroupID> 0 && lRes.ChargeMasterRoom) lChargeTo_Row_ReservationID = lRes.CRS_GroupID;
                        ChargeCommission(lRes, lChargeTo_Row_ReservationID, lTotalTran, pCommTax, pIsLiteChannel);
                    }
                }
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", lEx);
            }

            return true;
        }
        /// <summary>
        /// Switches a group between charging the master room and charging each room itself. It sets
        /// ChargeMasterRoom on every reservation of the group, then re-saves live room, Commissions
        /// and rate-priced rows: towards the master, rows on group rooms move to the master id;
        /// away from it, rows on the master move back to their Original_Row_ReservationID. Invoiced
        /// rows stay, and commissions are not reversed.
        /// </summary>
        public static bool TransferGroupTransactions(int pCRS_GroupID, int pActiveUserID, bool pToMaster)
        {
            if (!(pCRS_GroupID > 0))
                return false;

            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn;

            lConn = SdlDB.newConnection();
            try
            {
                lSQL = "UPDATE SdReservations SET ChargeMasterRoom = " + SdlDB.SQLBoolean(pToMaster) + " WHERE CRS_GroupReservationID = " + pCRS_GroupID;//must be done first!
                SdlReservation.SetLastSaved(pCRS_GroupID);

                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);
                // If no reservation carries this group id, the flag update touches nothing and no
                // transaction moves.
                if (lCom.ExecuteNonQuery() > 0)
                {

                    lSQL = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + (int)ExpenseTypes.Commissions + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";
                    if (pToMaster)
                        lSQL += " AND Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID + ")";
                    else
                        lSQL += " AND Row_ReservationID = " + pCRS_GroupID;

                    SdlQuoteTransaction lTran = new SdlQuoteTransaction();
                    lCom = new SqlCommand(lSQL, lConn);
                    lReader = lCom.ExecuteReader();
                    while (lReader.Read())
                    {
                        if (lTran.Load(SdlDB.SQLGetId(lReader, 0)))
                        {
                            if (!lTran.OnInvoice)
                            {
                                if (pToMaster)
                                {
                                    if (!(lTran.Row_ReservationID == pCRS_GroupID))
                                    {
                                        lTran.Row_ReservationID = pCRS_GroupID;
                                        lTran.EditTransaction("Group Allocation Changed", pActiveUserID, false);
                                    }
                                }
                                else
                                {
                                    if (!(lTran.Row_ReservationID == lTran.Original_Row_ReservationID))
                                    {
                                        lTran.Row_ReservationID = lTran.Original_Row_ReservationID;
                                        lTran.EditTransaction("Group Allocation Changed", pActiveUserID, false);
                                    }
                                }
                            }
                        }
                    }
                    lReader.Close();
                }

                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", lEx);
            }

            return true;
        }
        /// <summary>
        /// Re-saves the live room rows charged to the reservation under a new product, replacing
        /// the old room type name with the new one in each comment; rows already on the new product
        /// are skipped. EditTransaction runs without commission reversal and without the invoice
        /// check, so invoiced rows change too and their invoice link moves to the new row. Returns
        /// false only for the guard checks.
        /// </summary>
        public static bool ChangeTransactionProduct(int pRow_ReservationID, int pProductID, string pNewProductName, string pOldProductName, string pNewProductTypeName, string pOldProductTypeName, int pActiveUserID)
        {
            if (!(pRow_ReservationID > 0))
                return false;

            if (!(pProductID > 0))
                return false;

            if (string.IsNullOrEmpty(pNewProductTypeName))
                return false;

            if (string.IsNullOrEmpty(pOldProductTypeName))
                return false;

            string lSQL;
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn;

            lConn = SdlDB.newConnection();
            try
            {
                lSQL = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND Row_ReservationID = " + pRow_ReservationID;

                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);
                lReader = lCom.ExecuteReader();
                while (lReader.Read())
                {
                    SdlQuoteTransaction lTran = new SdlQuoteTransaction();
                    if (lTran.Load(SdlDB.SQLGetId(lReader, 0)))
                    {
                        if (!(lTran.ProductID == pProductID))
                        {
                            // Replace changes every occurrence and is case-sensitive; a comment
                            // without the old name keeps its text.
                            lTran.Comments = lTran.Comments.Replace(pOldProductTypeName, pNewProductTypeName);
                            lTran.ProductID = pProductID;
                            lTran.EditTransaction("Accomodation product changed", pActiveUserID, false, false);
                        }
                    }
                }
                lReader.Close();

                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", lEx);
            }

            return true;
        }
        public bool EditTransaction(string pReason, int pActiveUserID)
        {
            return EditTransaction(pReason, pActiveUserID, true, true);
        }
        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions)
        {
            return EditTransaction(pReason, pActiveUserID, pReverseCommissions, true);
        }
        /// <summary>
        /// Replaces the stored row with this instance's current fields: it loads the stored copy by
        /// TransactionID, cancels it, then saves this instance as a new row with a new id. Returns
        /// false when the load or the cancel fails.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced)
        {
            SdlQuoteTransaction lQuoteTransaction;
            lQuoteTransaction = new SdlQuoteTransaction();

            if (lQuoteTransaction.Load(TransactionID))
            {
                if (lQuoteTransaction.CancelTransaction(pReason, pActiveUserID, pReverseCommissions, pCheckIfInvoiced))
                {
                    // Saved at this instance's own TaxPerc; CancelTransaction has already
                    // refreshed balances for the old row, and Save refreshes them again with the
                    // new one.
                    bool lSuccess = Save((float)mTaxPerc);

                    // With the invoice check off, an invoiced row's link in SxInvoiceTransaction
                    // is moved from the old id to the new one so the invoice keeps pointing at the
                    // live row. A failure here is only logged, and the method still returns the
                    // Save result.
                    if (lSuccess && !pCheckIfInvoiced && InvoiceID > 0)
                    {
                        //Make sure the new transaction is linked to the original invoice...
                        string lSQL;
                        SqlCommand lCom;
                        SqlConnection lConn = SdlDB.newConnection();
                        try
                        {
                            lSQL = "UPDATE SxInvoiceTransaction SET TransactionID = " + TransactionID + " WHERE TransactionID = " + lQuoteTransaction.TransactionID + " AND InvoiceID = " + InvoiceID + " AND VenueID = " + VenueID;
                            lConn.Open();
                            lCom = new SqlCommand(lSQL, lConn);
                            lCom.ExecuteNonQuery();
                            lConn.Close();
                        }
                        catch (Exception lEx)
                        {
                            lConn.Close();
                            SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                        }
                    }

                    return lSuccess;
                }
            }

            return false;
        }

        #endregion
        #region CRSDA Shared Functions
        /// <summary>
        /// One report line; GetCRSTransReport fills the fields in the order of its SELECT columns.
        /// </summary>
        [Serializable]
        public struct CRSreportInfo
        {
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
        /// Lists live rows in a date range for one venue or, when pVenueID is not positive, for
        /// every venue linked to pChannelID. Payments are filtered on BankDate and other rows on
        /// DateEffective, both inclusive and on date parts only. pSQLWhere is appended as raw text,
        /// so it must start with a space and AND. Returns null when the start is after the end or
        /// on any error, which is logged instead of thrown.
        /// </summary>
        public static ArrayList GetCRSTransReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere)
        {
            int i;
            CRSreportInfo lCRSreportInfo;

            string lSQL = "";
            SqlCommand lCom;
            SqlDataReader lReader;
            SqlConnection lConn = SdlDB.newConnection();
            ArrayList lArrayList = new ArrayList();

            if (pStartDate > pEndDate)
                return null;

            try
            {
                lSQL = "SELECT SdTransactions.VenueID ,SdTransactions.Row_ReservationID ,SdTransactions.Comments ,SdTransactions.Tax ,SdTransactions.Amount ,SdTransactions.DateEffective ,SdTransactions.BankDate ,SdTransactions.DateCreated "
                    + "FROM SdTransactions "
                    + "WHERE SdTransactions.Cancel_TransactionID IS NULL "
                    + "AND ((SdTransactions.PaymentTypeID is not null and SdTransactions.BankDate>=@StartDate and SdTransactions.BankDate<=@EndDate) "
                    + "or (SdTransactions.PaymentTypeID is null and SdTransactions.DateEffective>=@StartDate and SdTransactions.DateEffective<=@EndDate))";


                if (pVenueID > 0)
                    lSQL += " AND VenueID=" + pVenueID;
                else
                    lSQL += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WHERE ChannelID=" + pChannelID + ")";

                if (pSQLWhere.Trim().Length > 0)
                    lSQL += pSQLWhere;

                lConn.Open();
                lCom = new SqlCommand(lSQL, lConn);
                lCom.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
                lCom.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
                lReader = lCom.ExecuteReader();
                while (lReader.Read())
                {
                    i = 0;
                    lCRSreportInfo = new CRSreportInfo();
                    lCRSreportInfo.VenueID = lReader.GetInt32(i++);
                    lCRSreportInfo.mRow_ReservationID = SdlDB.SQLGetId(lReader, i++);
                    lCRSreportInfo.mComments = SdlDB.SQLGetString(lReader, i++);
                    lCRSreportInfo.mTax = SdlDB.SQLGetDecimal(lReader, i++);
                    lCRSreportInfo.mAmount = SdlDB.SQLGetDecimal(lReader, i++);
                    lCRSreportInfo.mDateEffective = lReader.GetDateTime(i++);
                    lCRSreportInfo.mBankDate = lReader.GetDateTime(i++);
                    lCRSreportInfo.mDateCreated = lReader.GetDateTime(i++);
                    lArrayList.Add(lCRSreportInfo);
                }
                lReader.Close();
                lConn.Close();
            }
            catch (Exception lEx)
            {
                lConn.Close();
                SdlDB.WriteLog(lEx, pVenueID, SdlDB.LogType.System);
                return null;
            }


            return lArrayList;
        }
        #endregion

    }
}
#endregion
