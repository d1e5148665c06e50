/*
 * Holds one reservation's booking, guest, pricing, commission, tax, levy, payment and balance
 * values as a serializable object, and offers static helpers that read and update the
 * SdReservations table through SqlClient. Most members are plain property wrappers over m-prefixed
 * fields. A few add rules of their own: RatePerNight derives a nightly rate from the per-day
 * prices and guest counts, the two payment amounts are kept negative, and Held_UserID will not let
 * a set holder be cleared. ConvertToCalndrBooking and LoadAllCalndrReservations both produce
 * CalndrBooking objects carrying CalndrContact arrays. The first builds one from an object in
 * memory; the second builds many from a joined query over reservations, the reservation-contact
 * link table and contacts. Each database helper opens its own connection from SdlDB.newConnection
 * and reports errors through SdlDB logging.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Data;
using System.Text;


namespace LANREVO
{
    [Serializable()]
    public partial class SdlReservation
    {
        /// <summary>
        /// These no-charge flags are only stored and exposed here. RatePerNight does not read them,
        /// so the rate it returns still includes a component even when its flag is set.
        /// </summary>
        private bool mFromOwnWebsite;
        private bool mNoChargeUnitPrice;
        private bool mNoChargeSingleAdult;
        private bool mNoChargeSharingAdult;
        private bool mNoChargeExtraAdult;
        private bool mNoChargeChild1;
        private bool mNoChargeChild2;
        private bool mNoChargeChild3;
        private int mReservationStatusID;
        /// <summary>
        /// Guest counts are shorts and are multiplied by decimal per-day prices in RatePerNight. A
        /// child count of zero or less adds nothing. An adult count of zero gives no adult charge
        /// on the per-person path and matches none of the single, sharing or extra-adult branches.
        /// </summary>
        private short mAdults;
        private short mChild1;
        private short mChild2;
        private short mChild3;
        private bool mPayByChannel;
        private bool mCommissionDeducted;
        private bool mLevyIncluded;
        /// <summary>
        /// Percentages are float while every money amount is decimal. C# has no implicit conversion
        /// from float to decimal, so any code combining the two needs an explicit cast.
        /// </summary>
        private float mCommissionPerc;
        private float mTaxPerc;
        private float mLevyPerc;
        private decimal mCommissionAmount;
        private decimal mAccommodationTotal;
        private decimal mTaxAmount;
        private decimal mLevyAmount;
        /// <summary>
        /// RatePerNight reads the single, sharing, extra-adult, per-person, unit and three child
        /// prices. The Adult4 to Adult9p prices are not used in that calculation.
        /// </summary>
        private decimal mPricePerDaySingle;
        private decimal mPricePerDayExtraAdult;
        private decimal mPricePerDayAdult4;
        private decimal mPricePerDayAdult5;
        private decimal mPricePerDayAdult6;
        private decimal mPricePerDayAdult7;
        private decimal mPricePerDayAdult8;
        private decimal mPricePerDayAdult9p;
        private decimal mPricePerDayChild1;
        private decimal mPricePerDayChild2;
        private decimal mPricePerDayChild3;
        private decimal mPricePerDayUnit;
        private int mReservationActionID;
        private decimal mDepositTotal;
        private bool mWebUpdated;
        private decimal mPricePerDaySharing;
        private bool mCRS_MustBeCanceled;
        /// <summary>
        /// This array may be null. ConvertToCalndrBooking and GetMainContact both check for null
        /// before indexing it.
        /// </summary>
        private SdlContact[] mContacts;
        private bool mIsTempStorage;
        private decimal mPricePerDayPerPerson;
        private bool mNoShow;
        private bool mIsInvoiced;
        private SdlExtraProduct[] mExtraProducts;
        private decimal mOnlineAccommodationTotal;
        private decimal mBalanceGuest;
        private decimal mBalanceCompany;
        private bool mLockCommission;
        private bool mNoMove;
        private float mDepositPerc;
        private bool mSurveyUploaded;
        private bool mSurveyManualControl;
        public List<AddOn> AddOns
        {
            get { return mAddOns; }
            set { mAddOns = value; }
        }
        public string ReservationText1
        {
            get { return mReservationText1; }
            set { mReservationText1 = value; }
        }
        public string ReservationText2
        {
            get { return mReservationText2; }
            set { mReservationText2 = value; }
        }
        public string ReservationText3
        {
            get { return mReservationText3; }
            set { mReservationText3 = value; }
        }
        public string ReservationText4
        {
            get { return mReservationText4; }
            set { mReservationText4 = value; }
        }
        public bool NoMove
        {
            get { return mNoMove; }
            set { mNoMove = value; }
        }
        public bool SurveyUploaded
        {
            get { return mSurveyUploaded; }
            set { mSurveyUploaded = value; }
        }
        public bool SurveyManualControl
        {
            get { return mSurveyManualControl; }
            set { mSurveyManualControl = value; }
        }
        /// <summary>
        /// This property is write-only: callers can set the reference but this property offers no
        /// getter to read it back.
        /// </summary>
        public string VCSReference { set { mVCSReference = value; } }
        public decimal OnlineAccommodationTotal
        {
            get
            {
                return mOnlineAccommodationTotal;
            }
            set
            {
                mOnlineAccommodationTotal = value;
            }
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        public int PayByID
        {
            get { return mPayByID; }
            set { mPayByID = value; }
        }

        public bool LockCommission
        {
            get { return mLockCommission; }
            set { mLockCommission = value; }
        }

        public string LocalGroundHandler
        {
            get { return mLocalGroundHandler; }
            set { mLocalGroundHandler = value; }
        }

        public int CancelAmendedUserID
        {
            get { return mCancelAmendedUserID; }
            set { mCancelAmendedUserID = value; }
        }
        public DateTime UploadedBookingCom
        {
            get { return mUploadedBookingCom; }
            set { mUploadedBookingCom = value; }
        }
        public string BookingComMarketCode
        {
            get { return mBookingComMarketCode; }
            set { mBookingComMarketCode = value; }
        }

        /// <summary>
        /// The total balance outstanding against a booking, the total of the BalanceCompany and BalanceGuest 
        /// fields...
        /// </summary>
        public decimal BalanceTotal { get { return BalanceCompany + BalanceGuest; } }

        /// <summary>
        /// The balance still outstanding against a reservation, that should be paid by the
        /// guest
        /// </summary>
        public decimal BalanceGuest
        {
            get { return mBalanceGuest; }
            set { mBalanceGuest = value; }
        }
        /// <summary>
        /// The balance still outstanding against a reservation, that should be paid by the
        /// company
        /// </summary>
        public decimal BalanceCompany
        {
            get { return mBalanceCompany; }
            set { mBalanceCompany = value; }
        }

        public bool FromOwnWebsite
        {
            get { return mFromOwnWebsite; }
            set { mFromOwnWebsite = value; }
        }
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }
        public string BookedByEmail
        {
            get { return mBookedByEmail; }
            set { mBookedByEmail = value; }
        }

        public int FromVenueID
        {
            get { return mFromVenueID; }
            set { mFromVenueID = value; }
        }

        public int FromChannelID
        {
            get { return mFromChannelID; }
            set { mFromChannelID = value; }
        }

        public int Held_UserID
        {
            get { return mHeld_UserID; }
            set
            {
                // Once a positive holder ID is stored, zero or negative values are silently
                // ignored. For example, if 12 is stored, setting 0 or -1 leaves 12 in place. A
                // positive value always replaces the old one, and a non-positive value is only
                // stored while no positive holder exists.
                if (value <= 0 && mHeld_UserID > 0)
                {
                    /* Do not overwrite... */
                    return;
                }
                mHeld_UserID = value;
            }
        }

        public string Referral
        {
            get { return mReferral; }
            set { mReferral = value; }
        }

        public string CancelUser
        {
            get { return mCancelUser; }
            set { mCancelUser = value; }
        }

        public SdlExtraProduct[] ExtraProducts
        {
            get { return mExtraProducts; }
            set { mExtraProducts = value; }
        }

        /// <summary>
        /// The nightly rate is derived without touching any stored total, and it returns 0 when no
        /// price applies. A unit price wins over all adult prices. Otherwise a per-person price
        /// times the adult count is used. Otherwise one of the single, sharing or extra-adult
        /// prices is chosen by adult count. Child prices are then added on top in every case.
        /// Example: unit 0, per-person 0, sharing 400, 2 adults and 1 Child1 at 150 gives 400 * 2 +
        /// 150 = 950.
        /// </summary>
        public decimal RatePerNight
        {
            get
            {
                decimal Rate = 0;
                // The unit price is a flat room charge, so the adult count is ignored on this
                // path; only child charges are added afterwards.
                if (mPricePerDayUnit > 0)
                {
                    Rate = mPricePerDayUnit;
                }
                else
                {
                    if (mPricePerDayPerPerson > 0)
                    {
                        Rate = mPricePerDayPerPerson * mAdults;
                    }
                    else if (mPricePerDaySingle > 0 || mPricePerDaySharing > 0 || mPricePerDayExtraAdult > 0)
                    {
                        // This branch is entered when any one of the three prices is set, but the
                        // price picked depends only on the adult count. For example, 2 adults with
                        // only a single price set gives 0 * 2 = 0. A single adult pays the single
                        // price unmultiplied, and 3 or more adults pay the extra-adult price for
                        // every adult: 3 adults at 300 gives 900.
                        if (mAdults == 1)
                        {
                            Rate = mPricePerDaySingle;
                        }
                        else if (mAdults == 2)
                        {
                            Rate = mPricePerDaySharing * mAdults;
                        }
                        else if (mAdults >= 3)
                        {
                            Rate = mPricePerDayExtraAdult * mAdults;
                        }
                    }
                }
                // Each child band adds only when both its count and its price are positive, and
                // this happens after whichever adult path was taken.
                if (mChild1 > 0 && mPricePerDayChild1 > 0)
                {
                    Rate += mPricePerDayChild1 * mChild1;
                }
                if (mChild2 > 0 && mPricePerDayChild2 > 0)
                {
                    Rate += mPricePerDayChild2 * mChild2;
                }
                if (mChild3 > 0 && mPricePerDayChild3 > 0)
                {
                    Rate += mPricePerDayChild3 * mChild3;
                }

                return Rate;
            }
        }

        /// <summary>
        /// Payments are held as negative numbers. The setter negates positive input, so setting 250
        /// stores -250, while -250 and 0 are stored unchanged. The getter repeats the check and
        /// writes the negated value back to the field, so a read can change the stored value if a
        /// positive number reached the field by another route.
        /// </summary>
        public decimal Payment1Amount
        {
            get
            {
                if (mPayment1Amount > 0)
                {
                    mPayment1Amount *= -1; /* Convert payment to minus... */
                }
                return mPayment1Amount;
            }
            set
            {
                mPayment1Amount = value;
                if (mPayment1Amount > 0)
                {
                    mPayment1Amount *= -1; /* Convert payment to minus... */
                }
            }
        }
        public DateTime Payment1BankDate
        {
            get { return mPayment1BankDate; }
            set { mPayment1BankDate = value; }
        }
        public string Payment1Type
        {
            get { return mPayment1Type; }
            set { mPayment1Type = value; }
        }

        /// <summary>
        /// Follows the same sign rule as Payment1Amount: positive values are negated both on set
        /// and on get, and the getter writes the result back to the field.
        /// </summary>
        public decimal Payment2Amount
        {
            get
            {
                if (mPayment2Amount > 0)
                {
                    mPayment2Amount *= -1; /* Convert payment to minus... */
                }
                return mPayment2Amount;
            }
            set
            {
                mPayment2Amount = value;
                if (mPayment2Amount > 0)
                {
                    mPayment2Amount *= -1; /* Convert payment to minus... */
                }
            }
        }
        public DateTime Payment2BankDate
        {
            get { return mPayment2BankDate; }
            set { mPayment2BankDate = value; }
        }
        public string Payment2Type
        {
            get { return mPayment2Type; }
            set { mPayment2Type = value; }
        }

        public string CancelReason
        {
            get { return mCancelReason; }
            set { mCancelReason = value; }
        }
        public bool IsInvoiced
        {
            get { return mIsInvoiced; }
            set { mIsInvoiced = value; }
        }
        public bool NoShow
        {
            get { return mNoShow; }
            set { mNoShow = value; }
        }

        public bool ChargeMasterRoom
        {
            get { return mChargeMasterRoom; }
            set { mChargeMasterRoom = value; }
        }

        public int CRSContactID
        {
            get { return mCRSContactID; }
            set { mCRSContactID = value; }
        }

        /// <summary>
        /// If pLastName is empty use the pFirstName as the Booking Contacts LastName...
        /// </summary>
        /// <param name="pFirstName">FirstName...</param>
        /// <param name="pLastName">LastName...</param>
        public static string SetLastName(string pFirstName, string pLastName)
        {
            // A non-empty last name is returned as given. Otherwise the first name is used, and if
            // both are null or empty the fixed text "Unspecified" is returned. For example, a
            // first name "X" with a null last name returns "X".
            if (!String.IsNullOrEmpty(pLastName))
            {
                return pLastName;
            }
            if (!String.IsNullOrEmpty(pFirstName))
            {
                return pFirstName;
            }
            return "Unspecified";
        }

        public int PMSContactID
        {
            get { return mPMSContactID; }
            set { mPMSContactID = value; }
        }

        public bool IsTempStorage
        {
            get { return mIsTempStorage; }
            set { mIsTempStorage = value; }
        }

        /// <summary>
        /// Used to calculate if an reservation should be canceled completly in the CRS
        /// </summary>
        public bool CRS_MustBeCanceled
        {
            get { return mCRS_MustBeCanceled; }
            set { mCRS_MustBeCanceled = value; }
        }

        public int CRS_GlobalGroupID
        {
            get { return mCRS_GlobalGroupID; }
            set { mCRS_GlobalGroupID = value; }
        }

        public int CRS_GroupID
        {
            get { return mCRS_GroupID; }
            set { mCRS_GroupID = value; }
        }

        public bool NoChargeChild3
        {
            get { return mNoChargeChild3; }
            set { mNoChargeChild3 = value; }
        }

        public bool NoChargeChild2
        {
            get { return mNoChargeChild2; }
            set { mNoChargeChild2 = value; }
        }

        public bool NoChargeChild1
        {
            get { return mNoChargeChild1; }
            set { mNoChargeChild1 = value; }
        }

        public bool NoChargeExtraAdult
        {
            get { return mNoChargeExtraAdult; }
            set { mNoChargeExtraAdult = value; }
        }

        public bool NoChargeSharingAdult
        {
            get { return mNoChargeSharingAdult; }
            set { mNoChargeSharingAdult = value; }
        }

        public bool NoChargeSingleAdult
        {
            get { return mNoChargeSingleAdult; }
            set { mNoChargeSingleAdult = value; }
        }

        public bool NoChargeUnitPrice
        {
            get { return mNoChargeUnitPrice; }
            set { mNoChargeUnitPrice = value; }
        }

        public string TimeArive
        {
            get { return mTimeArive; }
            set { mTimeArive = value; }
        }

        public string TimeDepart
        {
            get { return mTimeDepart; }
            set { mTimeDepart = value; }
        }

        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }

        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }

        public bool WebUpdated
        {
            get { return mWebUpdated; }
            set { mWebUpdated = value; }
        }

        public int Row_ReservationID
        {
            get { return mRow_ReservationID; }
            set { mRow_ReservationID = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ReservationStatusID
        {
            get { return mReservationStatusID; }
            set { mReservationStatusID = value; }
        }

        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public int GroupFolio
        {
            get { return mGroupFolio; }
            set { mGroupFolio = value; }
        }

        public string PayByName
        {
            get { return mPayByName; }
            set { mPayByName = value; }
        }

        public string BookedByName
        {
            get { return mBookedByName; }
            set { mBookedByName = value; }
        }

        public string BookedByTell
        {
            get { return mBookedByTell; }
            set { mBookedByTell = value; }
        }

        public string BookedByContactPerson
        {
            get { return mBookedByContactPerson; }
            set { mBookedByContactPerson = value; }
        }

        public short Adults
        {
            get { return mAdults; }
            set { mAdults = value; }
        }

        public short Child1
        {
            get { return mChild1; }
            set { mChild1 = value; }
        }

        public short Child2
        {
            get { return mChild2; }
            set { mChild2 = value; }
        }

        public short Child3
        {
            get { return mChild3; }
            set { mChild3 = value; }
        }

        public bool PayByChannel
        {
            get { return mPayByChannel; }
            set { mPayByChannel = value; }
        }

        public bool CommissionDeducted
        {
            get { return mCommissionDeducted; }
            set { mCommissionDeducted = value; }
        }

        public bool LevyIncluded
        {
            get { return mLevyIncluded; }
            set { mLevyIncluded = value; }
        }

        public float CommissionPerc
        {
            get { return mCommissionPerc; }
            set { mCommissionPerc = value; }
        }

        public float TaxPerc
        {
            get { return mTaxPerc; }
            set { mTaxPerc = value; }
        }

        public float LevyPerc
        {
            get { return mLevyPerc; }
            set { mLevyPerc = value; }
        }

        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }

        public string WebResNumber
        {
            get { return mWebResNumber; }
            set { mWebResNumber = value; }
        }

        public string RoomReservationID
        {
            get { return mRoomReservationID; }
            set { mRoomReservationID = value; }
        }

        public string RateName
        {
            get { return mRateName; }
            set { mRateName = value; }
        }

        public string Voucher
        {
            get { return mVoucher; }
            set { mVoucher = value; }
        }

        public string SourceCode
        {
            get { return mSourceCode; }
            set { mSourceCode = value; }
        }

        public string MarketCode
        {
            get { return mMarketCode; }
            set { mMarketCode = value; }
        }

        public decimal CommissionAmount
        {
            get { return mCommissionAmount; }
            set { mCommissionAmount = value; }
        }

        public decimal AccommodationTotal
        {
            get { return mAccommodationTotal; }
            set { mAccommodationTotal = value; }
        }

        public decimal TaxAmount
        {
            get { return mTaxAmount; }
            set { mTaxAmount = value; }
        }

        public decimal LevyAmount
        {
            get { return mLevyAmount; }
            set { mLevyAmount = value; }
        }

        public decimal PricePerDaySingle
        {
            get { return mPricePerDaySingle; }
            set { mPricePerDaySingle = value; }
        }

        public decimal PricePerDaySharing
        {
            get { return mPricePerDaySharing; }
            set { mPricePerDaySharing = value; }
        }

        public decimal PricePerDayExtraAdult
        {
            get { return mPricePerDayExtraAdult; }
            set { mPricePerDayExtraAdult = value; }
        }

        public decimal PricePerDayAdult4
        {
            get { return mPricePerDayAdult4; }
            set { mPricePerDayAdult4 = value; }
        }

        public decimal PricePerDayAdult5
        {
            get { return mPricePerDayAdult5; }
            set { mPricePerDayAdult5 = value; }
        }

        public decimal PricePerDayAdult6
        {
            get { return mPricePerDayAdult6; }
            set { mPricePerDayAdult6 = value; }
        }

        public decimal PricePerDayAdult7
        {
            get { return mPricePerDayAdult7; }
            set { mPricePerDayAdult7 = value; }
        }

        public decimal PricePerDayAdult8
        {
            get { return mPricePerDayAdult8; }
            set { mPricePerDayAdult8 = value; }
        }

        public decimal PricePerDayAdult9p
        {
            get { return mPricePerDayAdult9p; }
            set { mPricePerDayAdult9p = value; }
        }

        public decimal PricePerDayChild1
        {
            get { return mPricePerDayChild1; }
            set { mPricePerDayChild1 = value; }
        }

        public decimal PricePerDayChild2
        {
            get { return mPricePerDayChild2; }
            set { mPricePerDayChild2 = value; }
        }

        public decimal PricePerDayChild3
        {
            get { return mPricePerDayChild3; }
            set { mPricePerDayChild3 = value; }
        }

        public decimal PricePerDayUnit
        {
            get { return mPricePerDayUnit; }
            set { mPricePerDayUnit = value; }
        }

        public DateTime DateArrival
        {
            get { return mDateArrival; }
            set { mDateArrival = value; }
        }

        public DateTime DateDeparture
        {
            get { return mDateDeparture; }
            set { mDateDeparture = value; }
        }

        public int ReservationActionID
        {
            get { return mReservationActionID; }
            set { mReservationActionID = value; }
        }

        public string InternationalGroundHandler
        {
            get { return mInternationalGroundHandler; }
            set { mInternationalGroundHandler = value; }
        }

        public DateTime CancelAmendedDate
        {
            get { return mCancelAmendedDate; }
            set { mCancelAmendedDate = value; }
        }

        public decimal DepositTotal
        {
            get { return mDepositTotal; }
            set { mDepositTotal = value; }
        }

        public ArrayList RateDetails
        {
            get { return mRateDetails; }
            set { mRateDetails = value; }
        }

        public List<SdlAccount.AccountInfo> AccountInfos
        {
            get { return mAccountInfos; }
            set { mAccountInfos = value; }
        }

        public SdlContact[] Contacts
        {
            get { return mContacts; }
            set { mContacts = value; }
        }

        public string ProductTypeName
        {
            get { return mProductTypeName; }
            set { mProductTypeName = value; }
        }

        public string CreatedBy
        {
            get { return mCreatedBy; }
            set { mCreatedBy = value; }
        }

        public DateTime CreatedOn
        {
            get { return mCreatedOn; }
            set { mCreatedOn = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public string Confirmation
        {
            get { return mConfirmation; }
            set { mConfirmation = value; }
        }

        public string HotelCode
        {
            get { return mHotelCode; }
            set { mHotelCode = value; }
        }
        public DateTime LastModified
        {
            get { return mLastModified; }
            set { mLastModified = value; }
        }

        public float DepositPerc
        {
            get { return mDepositPerc; }
            set { mDepositPerc = value; }
        }

        /// <summary>
        /// Copies the identifying, status, guest-count, date, group, cancellation and flag fields
        /// into a new CalndrBooking. Prices, payments and balances are not carried over. Each
        /// SdlContact becomes a new CalndrContact holding only its row ID, first name and last
        /// name. A null contact array produces an empty array, so the returned booking's Contacts
        /// is never null.
        /// </summary>
        public CalndrBooking ConvertToCalndrBooking()
        {
            CalndrBooking Booking = new CalndrBooking();

            Booking.Row_ReservationID = mRow_ReservationID;
            Booking.ProductID = mProductID;
            Booking.CRSContactID = mCRSContactID;
            Booking.CRS_GroupID = mCRS_GroupID;
            Booking.GroupFolio = mGroupFolio;
            Booking.VenueID = mVenueID;
            Booking.CRS_GlobalGroupID = mCRS_GlobalGroupID;
            Booking.ReservationStatusID = mReservationStatusID;
            Booking.Adults = mAdults;
            Booking.Child1 = mChild1;
            Booking.Child2 = mChild2;
            Booking.Child3 = mChild3;
            Booking.DateArrival = mDateArrival;
            Booking.DateDeparture = mDateDeparture;
            Booking.CancelAmendedDate = mCancelAmendedDate;
            Booking.GroupName = mGroupName;
            Booking.CancelUser = mCancelUser;
            Booking.CancelReason = mCancelReason;
            Booking.CRS_MustBeCanceled = mCRS_MustBeCanceled;
            Booking.WebUpdated = mWebUpdated;
            Booking.IsActive = mIsActive;
            Booking.IsTempStorage = mIsTempStorage;

            CalndrContact CalndrContact;
            List<CalndrContact> ContactList = new List<CalndrContact>();
            if (mContacts != null)
            {
                for (int i = 0; i < mContacts.Length; i++)
                {
                    CalndrContact = new CalndrContact();
                    CalndrContact.Row_ContactID = mContacts[i].Row_ContactID;
                    CalndrContact.FirstName = mContacts[i].FirstName;
                    CalndrContact.LastName = mContacts[i].LastName;
                    ContactList.Add(CalndrContact);
                }
            }
            Booking.Contacts = ContactList.ToArray();

            return Booking;
        }

        /// <summary>
        /// Never returns null. When there are no contacts, or several contacts and none match
        /// CRSContactID, a freshly constructed SdlContact is returned instead, so callers cannot
        /// tell "not found" from the result being null.
        /// </summary>
        public SdlContact GetMainContact()
        {
            SdlContact Contact = new SdlContact();
            if (mContacts != null)
            {
                // With exactly one contact, that contact is the main one whatever CRSContactID
                // holds. The ID match below is only used when there are zero or several contacts.
                if (mContacts.Length == 1)
                {
                    Contact = mContacts[0];
                }
                else
                {
                    for (int i = 0; i < mContacts.Length; i++)
                    {
                        // The first contact whose row ID equals CRSContactID is taken, and the
                        // loop stops there. Later contacts with the same ID are never considered.
                        if (mCRSContactID == mContacts[i].Row_ContactID)
                        {
                            Contact = mContacts[i];
                            break;
                        }
                    }
                }
            }
            return Contact;
        }

        /// <summary>
        /// Any channel ID of zero or below counts as coming from the PMS. A new object whose
        /// channel was never set has 0 and so reports true.
        /// </summary>
        public bool FromPMS()
        {
            return (mChannelID <= 0);
        }

        /// <summary>
        /// A method to mark all reservations of a venue that departed more than a month ago as uploaded to the survey...
        /// </summary>
        /// <param name="pVenueID">The VenueID...</param>
        public static void ResetSurveyReservations(int pVenueID)
        {
            // Marks old departures of one venue as already uploaded to the survey. Errors are
            // written to the venue's log and not rethrown, so callers get no signal that the
            // update failed.
            SqlConnection DB = SdlDB.newConnection();
            string SQLText = "";
            try
            {
                // The boolean is embedded through SdlDB.SQLBoolean while the date and venue are
                // passed as parameters. The comparison is strict, so a departure exactly on the
                // cutoff day is left unchanged.
                SQLText = "UPDATE SdReservations SET SurveyUploaded=" + SdlDB.SQLBoolean(true) + " " + "WHERE SdReservations.DateDeparture<@DateDepart " + "AND SdReservations.VenueID=@VenueID";
                DB.Open();
                // The cutoff is today's date minus one calendar month, at midnight. For example,
                // if run on the 15th, reservations that departed before the 15th of the previous
                // month are updated.
                SqlCommand DBCommand = new SqlCommand(SQLText, DB);
                /* Add the Parameters... */
                DBCommand.Parameters.Add("@DateDepart", SqlDbType.DateTime).Value = DateTime.Today.AddMonths(-1).Date;
                DBCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;


                /* Execute the command... */
                DBCommand.ExecuteNonQuery();
                DB.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed here because the Close in the try block is skipped when
                // ExecuteNonQuery throws.
                DB.Close();
                SdlDB.APIWriteLog(pVenueID, ex, SdlDB.LogType.System);
            }
        }

        /// <summary>
        /// Returns true as soon as any reservation row carries the given value in
        /// CRS_GroupReservationID. No row returns false. Any exception is logged with venue -1 and
        /// also returns true, so on a database failure the ID is reported as already in use.
        /// </summary>
        public static bool CheckIfGroupIDExists(int pCRS_GroupID)
        {
            SqlConnection DB = SdlDB.newConnection();
            try
            {
                string SQLText = "Select Row_ReservationID From SdReservations (NOLOCK) Where CRS_GroupReservationID = @CRS_GroupReservationID";
                SqlCommand DBCommand = new SqlCommand(SQLText, DB);
                DBCommand.CommandType = CommandType.Text;
                /* Add the Parameters... */
                DB.Open();
                // Parameters are added after Open; this is fine because only ExecuteReader needs
                // them to be present.
                DBCommand.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = pCRS_GroupID;
                SqlDataReader DBReader = DBCommand.ExecuteReader();
                if (DBReader.Read())
                {
                    // The reader is closed before the connection on both branches, so neither
                    // result path leaves an open reader on the connection.
                    DBReader.Close();
                    DB.Close();
                    return true;
                }
                else
                {
                    DBReader.Close();
                    DB.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                DB.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return true;
            }
        }

        /// <summary>
        /// A method to return all the calendar reservations...
        /// </summary>
        /// <param name="startDate">The start date of the period from which to load the reservations...</param>
        /// <param name="EndDate">The end date of the period from which to load the reservations...</param>
        /// <param name="VenueID">The VenueID from the which to load the reservations...</param>
        public static CalndrBooking[] LoadAllCalndrReservations(DateTime startDate, DateTime EndDate, int VenueID)
        {
            // Loads the active calendar bookings of one venue that overlap a date window,
            // including each booking's contacts. Rows come from an inner join of reservations, the
            // contact link table and contacts. Rows of the same reservation arrive together and
            // are folded into one CalndrBooking. Errors are logged and rethrown wrapped, so
            // callers receive either the full array or an exception.
            List<CalndrBooking> ReservationsList = new List<CalndrBooking>();
            string SQLText = "";
            try
            {
                // VenueID is an int concatenated into the SQL text, while both dates are
                // parameters. Overlap rule example: with a start on the 10th and an end on the
                // 12th, a stay arriving on the 12th is included because arrival <= end. A stay
                // departing on the 10th is excluded because departure must be after the start.
                SQLText = "WHERE R.VenueID=" + VenueID + " " + "AND R.DateDeparture>@DateDeparture " + "AND R.DateArrival<=@DateArrival " + "AND R.IsActive=" + SdlDB.SQLBoolean(true);
                SQLText += " AND R.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + VenueID + ")"; /* Make sure no other ProductID's are taken in... */
                // Temporary-storage and no-show reservations are left out of the calendar, as are
                // inactive ones through the IsActive condition above.
                SQLText += " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false);
                SQLText += " AND R.NoShow=" + SdlDB.SQLBoolean(false);
                // Sorting is by departure day and then by reservation, which also orders the
                // returned array and keeps the rows of one reservation together.
                SQLText += " ORDER BY R.DateDeparture, R.Row_ReservationID";
                SqlParameter paramSearch;
                List<SqlParameter> SQLParamsList = new List<SqlParameter>();
                paramSearch = new SqlParameter("@DateDeparture", SqlDbType.DateTime);
                paramSearch.Value = startDate.Date;
                SQLParamsList.Add(paramSearch);
                paramSearch = new SqlParameter("@DateArrival", SqlDbType.DateTime);
                paramSearch.Value = EndDate.Date;
                SQLParamsList.Add(paramSearch);
                // R and ContactList begin as placeholders. Retrieved records whether R holds a
                // real reservation yet, so the placeholder is never added to the result.
                CalndrBooking R = new CalndrBooking();
                CalndrContact Contact = new CalndrContact();
                List<CalndrContact> ContactList = new List<CalndrContact>();
                int tmpRow_ReservationID;
                bool Retrieved = false;
                SqlDataReader DBReader;
                SqlConnection DB = SdlDB.newConnection();
                // The inner joins yield one row per linked contact. A reservation with no contact
                // link, or whose linked contact row is missing, is therefore not returned at all.
                string SQLTextSearch = "SELECT R.Row_ReservationID,R.VenueID,R.ReservationStatusID,R.ProductID,R.GroupFolio,R.Adults,R.Child1,R.Child2,R.Child3,R.DateArrival,R.DateDeparture,R.WebUpdated," +
                                        "R.IsActive,R.GroupName,R.CRS_GroupReservationID,R.CRS_GlobalGroupID,R.CRS_MustBeCanceled,R.IsTempStorage,R.CRSContactID,R.CancelAmendedDate,R.CancelUser,R.CancelReason," +
                                        "C.Row_ContactID,C.FirstName,C.LastName " +
                                        "FROM SdReservations R (NOLOCK) INNER JOIN SxReservationContacts X (NOLOCK) ON R.Row_ReservationID=X.Row_ReservationID " +
                                        "INNER JOIN SdContacts C (NOLOCK) ON X.Row_ContactID=C.Row_ContactID " + SQLText;
                DB.Open();
                SqlCommand DBCommand = new SqlCommand(SQLTextSearch, DB);
                DBCommand.Parameters.AddRange(SQLParamsList.ToArray());
                DBReader = DBCommand.ExecuteReader();
                while (DBReader.Read())
                {
                    tmpRow_ReservationID = SdlDB.SQLGetId(DBReader, 0);
                    // When the reservation ID changes, the previous reservation is finished and
                    // stored with its gathered contacts. This depends on the ORDER BY keeping a
                    // reservation's rows adjacent. Example: rows for IDs 7, 7, 9 add reservation 7
                    // with two contacts when the row for 9 is read.
                    if (Retrieved == true && R.Row_ReservationID != tmpRow_ReservationID)
                    {
                        /* Fill in all the contacts...
                         * Add it to the Reservations List... */
                        R.Contacts = ContactList.ToArray();
                        ReservationsList.Add(R);
                        ContactList = new List<CalndrContact>();
                    }
                    Retrieved = true;
                    // A new booking is built for every row, so the reservation fields kept are
                    // those of the last row in each group. These are the same for every row of one
                    // reservation, while contacts keep accumulating in ContactList.
                    R = new CalndrBooking();
                    R.Row_ReservationID = tmpRow_ReservationID;
                    R.VenueID = SdlDB.SQLGetId(DBReader, 1);
                    R.ReservationStatusID = SdlDB.SQLGetId(DBReader, 2);
                    R.ProductID = SdlDB.SQLGetId(DBReader, 3);
                    R.GroupFolio = SdlDB.SQLGetId(DBReader, 4);
                    R.Adults = DBReader.IsDBNull(5) ? (short)0 : DBReader.GetInt16(5);
                    R.Child1 = DBReader.IsDBNull(6) ? (short)0 : DBReader.GetInt16(6);
                    R.Child2 = DBReader.IsDBNull(7) ? (short)0 : DBReader.GetInt16(7);
                    R.Child3 = DBReader.IsDBNull(8) ? (short)0 : DBReader.GetInt16(8);
                    // Null columns get defaults: a missing date becomes the current time, missing
                    // text becomes empty, missing group IDs become -1 and a missing CRSContactID
                    // becomes 0.
                    R.DateArrival = DBReader.IsDBNull(9) ? DateTime.Now : DBReader.GetDateTime(9);
                    R.DateDeparture = DBReader.IsDBNull(10) ? DateTime.Now : DBReader.GetDateTime(10);
                    R.WebUpdated = !DBReader.IsDBNull(11) && DBReader.GetBoolean(11);
                    // Unlike the other flags, a null IsActive is read as true. A null WebUpdated,
                    // CRS_MustBeCanceled or IsTempStorage is read as false.
                    R.IsActive = DBReader.IsDBNull(12) || DBReader.GetBoolean(12);
                    R.GroupName = DBReader.IsDBNull(13) ? "" : DBReader.GetString(13);
                    R.CRS_GroupID = DBReader.IsDBNull(14) ? -1 : DBReader.GetInt32(14);
                    R.CRS_GlobalGroupID = DBReader.IsDBNull(15) ? -1 : DBReader.GetInt32(15);
                    R.CRS_MustBeCanceled = !DBReader.IsDBNull(16) && DBReader.GetBoolean(16);
                    R.IsTempStorage = !DBReader.IsDBNull(17) && DBReader.GetBoolean(17);
                    R.CRSContactID = DBReader.IsDBNull(18) ? 0 : DBReader.GetInt32(18);
                    R.CancelAmendedDate = DBReader.IsDBNull(19) ? DateTime.Now : DBReader.GetDateTime(19);
                    R.CancelUser = DBReader.IsDBNull(20) ? "" : DBReader.GetString(20);
                    R.CancelReason = DBReader.IsDBNull(21) ? "" : DBReader.GetString(21);
                    Contact = new CalndrContact();
                    Contact.Row_ContactID = SdlDB.SQLGetId(DBReader, 22);
                    Contact.FirstName = DBReader.IsDBNull(23) ? "" : DBReader.GetString(23);
                    Contact.LastName = DBReader.IsDBNull(24) ? "" : DBReader.GetString(24);
                    ContactList.Add(Contact);
                }/* END OF while (DBReader.Read()) { */
                DBReader.Close();
                DB.Close();
                // The last reservation has no following row to trigger the flush in the loop, so
                // it is added here. If no rows were read, nothing is added and an empty array is
                // returned.
                if (Retrieved == true)
                {
                    /* Fill in all the contacts...
                     * Add it to the Reservations List... */
                    R.Contacts = ContactList.ToArray();
                    ReservationsList.Add(R);
                }
            }
            catch (Exception ex)
            {
                // The error is logged against the venue and then rethrown wrapped in a new
                // exception with the original as its inner exception.
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", ex);
            }
            return ReservationsList.ToArray();
        }

        public bool load(Int32 pRow_ReservationID)
        {
            // Zero and negative IDs are rejected without querying the database.
            if (pRow_ReservationID <= 0)
            {
                return false;
            }
            // Delegates to the load overload that takes a WHERE clause. It reports success only
            // when exactly one row matches, so both zero and several matches return false.
            return (load("WHERE Row_ReservationID = " + pRow_ReservationID.ToString()).Count == 1);
        }
    }
}
