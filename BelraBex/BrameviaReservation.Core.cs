/*
 * Keeps one SdReservations row in private fields behind properties, and adds static helpers that
 * read or update reservations, their guest links in SxReservationContacts and their transactions
 * in SdTransactions. Loading builds a SELECT from getQueryString, and doLoad reads its columns by
 * ordinal and then reads the guest links. save and insertFromConvertion share doSave, which writes
 * an INSERT or UPDATE, checks through the active venue that the product is free, then calls the
 * static evBlockRoomTell handlers, may flag the row for CRS resend and rewrites the guest links.
 * Many members read shared static state: GarletorVenues.ActiveVenue, GarletorUsers.ActiveUser and
 * the cached GarletorDB.ReservationBalances list. Group and conference helpers tie rows together
 * through Group_ReservationID and Conf_ReservationID.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

using System.Data.OleDb;
using System.Windows.Forms;

using JalvaVel;
using GarletorVenueInfo = BelraBex.SdlVenueInfo;
using GarletorUsers = BelraBex.SdlUsers;
using GarletorContact = BelraBex.SdlContact;
using System.Linq;
using static BelraBex.Structs;

namespace BelraBex
{
	[Serializable]
	public partial class BrameviaReservation
	{
		//a new delegate
		public delegate void delBlockRoomTell(int pProdID, bool pBlock);

		/// <summary>
		/// Static, so every instance shares it. Each successful doSave calls all subscribed
		/// handlers with the saved product ID, and pBlock is false only when the reservation's
		/// status is 2. Null means no handler is subscribed, and doSave checks for that before
		/// calling it.
		/// </summary>
		static delBlockRoomTell mBlockRoomTell = null;
		public static event BrameviaReservation.delBlockRoomTell evBlockRoomTell
		{
			// MethodImplOptions.Synchronized on a static accessor locks on the type, so concurrent
			// subscribe and unsubscribe calls cannot lose each other's delegate combination.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { mBlockRoomTell += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { mBlockRoomTell -= value; }
		}
		//=============================
		// A struct that is used by Conferences in Global data
		// to hold information about the group reservations for a conference
		//==============================================
		public struct groupInfo
		{
			/// <summary>
			/// initGroupInfo gives each entry -1, an empty name and DateTime.MinValue dates, then
			/// loadGroups fills it from a group's master row. GroupList hands the entries out boxed
			/// in an ArrayList.
			/// </summary>
			public int		mGroupReservationID;
			public string	mGroupName;
			public DateTime	mArrivalDate;
			public DateTime	mDepartureDate;
		};


		/// <summary>
		/// Stays null until GroupList is first read, which calls loadGroups. Neither initialise nor
		/// doLoad clears it, so the list is loaded at most once per instance.
		/// </summary>
		private ArrayList mGroups;
		private int mChannelID;
		private string mCreatedBy;
		/// <summary>
		/// Holds -1 after initialise or after a doLoad that found no row. doSave treats any value
		/// of 0 or less as a new row and draws the next number from the SdReservations sequence.
		/// </summary>
		private int mReservationID;
		private int mResTypeID;
		private int mResReasonID;
		private int mConferenceTypeID;
		private int mVenueID;
		private int mContactID;
		private int mBookedByContactID;
		private int mPaymentContactID;
		private int mOtherAccID;
		private int mAgentID;
		private int mAgentID2;
		/// <summary>
		/// Stored as Group_ReservationID. loadGroups treats a row whose ReservationID equals this
		/// value as the group's master.
		/// </summary>
		private int mGroupResID;
		private int mUserID;
		private int mProductID;
		private int mReservationStatusID;
		private int mReferalID;
		private int mRateNameID;
		/// <summary>
		/// Stored as Conf_ReservationID. When a new row with mIsConference set has no value here,
		/// doSave copies the new ReservationID into it, so the conference master carries its own
		/// ID.
		/// </summary>
		private int mConfResID;
		private DateTime mDateCreated;
		private DateTime mDateArrival;
		private DateTime mDateDeparture;
		private DateTime mCancelDate;
		/// <summary>
		/// doSave writes DBNull when this equals DateTime.MaxValue, and doLoad maps a null
		/// HoldExpire back to MaxValue. Unlike the other dates it is saved with its time of day,
		/// which deleteHold and isOnHold compare against DateTime.Now.
		/// </summary>
		private DateTime mHoldExpire;
		private string mCancelReason;
		private int mCancelByUserID;
		private int mResponsibleUserID;
		/// <summary>
		/// Null when no guests are linked. When the array has exactly one entry, doSave,
		/// loadReservationContacts, addContact and changeContact copy its ContactID into
		/// mContactID.
		/// </summary>
		private GarletorContact[] mContacts;
		/// <summary>
		/// The BalanceGuest and BalanceCompany getters return these fields only when
		/// GarletorDB.ReservationBalances has no entry for this reservation. doLoad fills them from
		/// the row, or from BrameviaTransaction.updateBalances when either column is null.
		/// </summary>
		private decimal mBalanceGuest;
		private decimal mBalanceCompany;
		private DateTime mResDepositDate;
		private decimal mResDepositAmount;
		private float mResDepositPercentage;
		private DateTime mConfDepositDate;
		private decimal mConfDepositAmount;
		private float mConfDepositPercentage;
		private DateTime mConfPaymentDate;
		private decimal mConfPaymentAmount;
		private float mConfPaymentPercentage;
		/// <summary>
		/// Guest counts are short because doLoad reads them with GetInt16. willChangeAvailability
		/// compares all four.
		/// </summary>
		private short mAdults;
		private short mChild1;
		private short mChild2;
		private short mChild3;
		private string mVATRegNo;
		private string mWebResNumber;
		private Guid mWebGroupGUID;
		private Guid mWebGUID;
		private string mAttention;
		private string mVoucher;
		private string mRemarks;
		private string mUserText1;
		private string mUserText2;
		private string mUserText3;
		private bool mIsSpecialColor;
		private bool mIsTempStorage;
		private bool mIsActive;
		private bool mIsConference;
		private bool mIsConfRoom;
		private bool mIsTentative;
		private bool mIntChecked;
		private bool mCommRecalc;
		/// <summary>
		/// The colour channels are kept as separate bytes so doSave can write its six columns.
		/// Forecolor and Backcolor combine them into a Color.
		/// </summary>
		private byte mColorForeR;
		private byte mColorForeG;
		private byte mColorForeB;
		private byte mColorBackR;
		private byte mColorBackG;
		private byte mColorBackB;
		/// <summary>
		/// Both times default to "08:00" and "17:00", from initialise or from doLoad when the
		/// column is blank. doSave passes them to the availability check only when mIs24Hours is
		/// false.
		/// </summary>
		private string mStartTime;
		private string mEndTime;
		/// <summary>
		/// Chooses which time pair doSave hands to countReservationsOnProduct: ETA and ETD for
		/// full-day bookings, StartTime and EndTime otherwise.
		/// </summary>
		private bool mIs24Hours;
		private bool mAgentAsked;
		private bool mGuestPays;
		private bool mIsConverted;
		private bool mIgnoreAuto;
		private int mMarketCatID;
		/// <summary>
		/// doLoad maps a null CRS_GroupID to -1. initialise does not touch this field, so a new
		/// instance starts at 0.
		/// </summary>
		private int mCRS_GroupID;

		/// <summary>
		/// The seven NoCharge flags come from nullable columns 104 to 110, where null reads as
		/// false. initialise resets them to false, and every insert and update writes them back.
		/// </summary>
		public bool NoChargeSingleAdult
		{
			get { return mNoChargeSingleAdult; }
			set { mNoChargeSingleAdult = value; }
		}

		public bool NoChargeSharingAdult
		{
			get { return mNoChargeSharingAdult; }
			set { mNoChargeSharingAdult = value; }
		}

		public bool NoChargeExtraAdult
		{
			get { return mNoChargeExtraAdult; }
			set { mNoChargeExtraAdult = value; }
		}

		public bool NoChargeUnitPrice
		{
			get { return mNoChargeUnitPrice; }
			set { mNoChargeUnitPrice = value; }
		}

		public bool NoChargeChild1
		{
			get { return mNoChargeChild1; }
			set { mNoChargeChild1 = value; }
		}

		public bool NoChargeChild2
		{
			get { return mNoChargeChild2; }
			set { mNoChargeChild2 = value; }
		}

		public bool NoChargeChild3
		{
			get { return mNoChargeChild3; }
			set { mNoChargeChild3 = value; }
		}

		#region Properties

		/// <summary>
		/// Holds -1 after initialise. doLoad reads it through GarletorDB.SQLGetId, and doSave
		/// writes it through SQLSetIdStr.
		/// </summary>
		public int ChannelID
		{
			get { return mChannelID; }
			set { mChannelID = value; }
		}

		/// <summary>
		/// The accounts system user who created the reservation
		/// </summary>
		public string CreatedBy
		{
			get { return mCreatedBy; }
			set { mCreatedBy = value; }
		}
			
		/// <summary>
		/// If sharing rate has been used its the value that will be applied per caharging
		/// </summary>
		public decimal PricePerDaySharing
		{
			// doLoad reads a null PricePerDaySharing as -1, while the other per-day prices read
			// null as 0. initialise does not reset this field, so a new instance keeps the
			// initializer's 0.
			get { return mPricePerDaySharing; }
			set { mPricePerDaySharing = value; }
		}

		/// <summary>
		/// Automates group charges
		/// </summary>
		public bool AutomateGroupCharges
		{
			get { return mAutomateGroupCharges; }
			set { mAutomateGroupCharges = value; }
		}

		/// <summary>
		/// Indicates if this CRS reservation should be canceled in the integrated CRS
		/// </summary>
		public bool CRS_MustCancelBooking
		{
			get { return mCRS_MustCancelBooking; }
			set { mCRS_MustCancelBooking = value; }
		}

		public int CRS_GroupID
		{
			get { return mCRS_GroupID; }
			set { mCRS_GroupID = value; }
		}

		/// <summary>
		/// Holds -1 until it is loaded or set. setCRSStatus can write CRSFolio straight to the
		/// database, and this instance sees that value only after a reload.
		/// </summary>
		public int CRSFolio
		{
			get {return mCRSFolio;}
			set {mCRSFolio=value;}
		}

		public bool DisableMovingRooms
		{
			get {return mDisableMovingRooms;}
			set {mDisableMovingRooms=value;}
		}

		public bool DisableADdates
		{
			get {return mDisableADdates;}
			set {mDisableADdates=value;}
		}

		public int ReservationID
		{
			get {return this.mReservationID;}
			set {this.mReservationID=value;}
		}
		public int ConfResID
		{
			get {return mConfResID;}
			set {mConfResID=value;}
		}

		public int ResTypeID
		{
			get {return this.mResTypeID;}
			set {this.mResTypeID=value;}
		}

		public int ResReasonID
		{
			get {return this.mResReasonID;}
			set {this.mResReasonID=value;}
		}

		public int ConferenceTypeID
		{
			get {return this.mConferenceTypeID;}
			set {this.mConferenceTypeID=value;}
		}

		/// <summary>
		/// Which venue has the reservation been made for
		/// </summary>
		public int VenueID
		{
			get {return this.mVenueID;}
			set {this.mVenueID=value;}
		}

		public int ContactID
		{
			get {return this.mContactID;}
			set {this.mContactID=value;}
		}

		public DateTime CancelDate
		{
			get {return this.mCancelDate;}
			set {this.mCancelDate=value;}
		}

		public DateTime HoldExpireDate
		{
			get {return this.mHoldExpire;}
			set{this.mHoldExpire = value;}
		}

		public string CancelReason
		{
			get {return this.mCancelReason;}
			set {this.mCancelReason=value;}
		}

		public int CancelByUserID
		{
			get {return this.mCancelByUserID;}
			set {this.mCancelByUserID=value;}
		}

		/// <summary>
		/// An ID of the leadsource reference
		/// </summary>
		public int ReferalID
		{
			get {return this.mReferalID;}
			set {this.mReferalID=value;}
		}

		/// <summary>
		/// The default reservation rate for this venue
		/// </summary>
		public int RateNameID
		{
			// Reading this getter can change the field. A value of 0 or less is replaced by the
			// active venue's default reservation rate and kept, so GarletorVenues.ActiveVenue must
			// be set whenever the field is still unset. willChangeAvailability compares through
			// this getter, so both sides receive the default.
			get 
			{
				// Check rateNameID assigned, if not set it to venues defualt

				if (mRateNameID <= 0)
				{
					mRateNameID = GarletorVenues.ActiveVenue.DefaultReservationRateNameID;
				}
				return this.mRateNameID;
			}
			set {this.mRateNameID=value;}
		}
		/// <summary>
		/// Use if booking is specially billed (ie. hotel bill, hospital bill, etc.)
		/// </summary>
		public int OtherAccID
		{
			get {return this.mOtherAccID;}
			set {this.mOtherAccID=value;}
		}

		/// <summary>
		/// Account that will be responsible for the reservation charges primary
		/// </summary>
		public int AgentID
		{
			get {return this.mAgentID;}
			set {this.mAgentID=value;}
		}

		/// <summary>
		/// Account that will be responsible for the reservation charges secondry
		/// </summary>
		public int AgentID2
		{
			get {return this.mAgentID2;}
			set {this.mAgentID2=value;}
		}

		/// <summary>
		/// If this reservation is part of a group of reservations, the GroupReservation is the
		/// reservation number of the reservation that started the group
		/// </summary>
		public int GroupReservationFolio
		{
			// This property reads and writes the field stored as Group_ReservationID in the table.
			get {return mGroupResID;}
			set {mGroupResID=value;}
		}

		/// <summary>
		/// UserID of person that made this reservation
		/// </summary>
		public int UserID
		{
			get {return this.mUserID;}
			set {this.mUserID=value;}
		}

		/// <summary>
		/// UserID of person with responsibility towards this reservation
		/// </summary>
		public int ResponsibleUserID
		{
			get {return this.mResponsibleUserID;}
			set {this.mResponsibleUserID=value;}
		}

		/// <summary>
		/// An array of GarletorContact's being the guests for this reservation
		/// </summary>
		public GarletorContact[] Contacts
		{
			// Returns the internal array itself, so edits to its elements are what
			// saveReservationContacts writes on the next save. There is no setter; the list
			// changes only through addContact, changeContact, removeContact and deleteAllContacts.
			get {return this.mContacts;}
		}

		public int ProductID
		{
			get {return this.mProductID;}
			set {this.mProductID=value;}
		}

		public int ReservationStatusID
		{
			get {return this.mReservationStatusID;}
			set {this.mReservationStatusID=value;}
		}

		public DateTime DateCreated
		{
			// initialise sets this to DateTime.Now, doLoad sets it from the row, and doSave sets
			// it to its created argument when it inserts.
			get {return this.mDateCreated;}
		}

		public DateTime DateArrival
		{
			get {return this.mDateArrival;}
			set {this.mDateArrival=value;}
		}

		public DateTime DateDeparture
		{
			get {return this.mDateDeparture;}
			set {this.mDateDeparture=value;}
		}

		/// <summary>
		/// The date for the deposit. (true deposit, db not hard data)
		/// </summary>
		public DateTime ResDepositDate
		{
			get
			{
				// Every read recomputes the date through BrameviaDeposits.getDepositDate and
				// overwrites the field, so a value given to the setter lasts only until the next
				// read. doSave writes the field directly, not through this getter.
				mResDepositDate=BrameviaDeposits.getDepositDate(this);
				return mResDepositDate;
			}
			set {mResDepositDate=value;}
		}

		public decimal ResDepositAmount
		{
			get {return mResDepositAmount;}

			set {mResDepositAmount=value;}
		}

		public float ResDepositPercentage
		{
			get {return mResDepositPercentage;}
			set {mResDepositPercentage=value;}
		}

		public DateTime ConfDepositDate
		{
			get {return this.mConfDepositDate;}
			set {this.mConfDepositDate=value;}
		}

		public decimal ConfDepositAmount
		{
			get 
			{
				return this.mConfDepositAmount;
			}
			set {this.mConfDepositAmount=value;}
		}

		public float ConfDepositPercentage
		{
			get 
			{
				return this.mConfDepositPercentage;
			}
			set {this.mConfDepositPercentage=value;}
		}

		#region Balances

		public decimal BalanceGuest
		{
			get
			{
				//loop thru and find reservation
				if( (GarletorDB.ReservationBalances!=null) &&(GarletorDB.ReservationBalances.Count >0))
				{
	
					// Scans the cached GarletorDB.ReservationBalances list in order and returns
					// the first entry with this ReservationID. For example, an entry with
					// ReservationID 1234 and BalanceGuest 50 makes this return 50 whatever
					// mBalanceGuest holds. The stored field is used only when the cache is null,
					// empty or has no matching entry.
					foreach (GarletorDB.ReservationBalance rb in GarletorDB.ReservationBalances)
					{
						if (rb.ReservationID == this.mReservationID)
							return rb.BalanceGuest;
					}
				}
				return this.mBalanceGuest;
			}
			set	{mBalanceGuest = value;}
		}

		public decimal BalanceCompany
		{
			get
			{
				//loop thru and find reservation
				if( (GarletorDB.ReservationBalances!=null) && (GarletorDB.ReservationBalances.Count>0))
				{

					// Runs the same lookup as BalanceGuest, as a separate scan, so reading
					// BalanceTotal walks the cache twice.
					foreach (GarletorDB.ReservationBalance rb in GarletorDB.ReservationBalances)
					{
						if (rb.ReservationID == this.mReservationID)
							return rb.BalanceCompany;
					}
				}
				return this.mBalanceCompany;
			}
			set {mBalanceCompany=value;}
		}

		public decimal BalanceTotal
		{
			// Adds the two getters' results. With a cached guest balance of 50 and a company
			// balance of 120, it returns 170.
			get {return this.BalanceCompany+this.BalanceGuest;}
		}
		#endregion  //Balances

		public string ETA
		{
			// The setter calls Trim on its value, so the value must not be null. The getter trims
			// again because doLoad fills the field straight from the column without trimming.
			get {return this.mETA.Trim();}
			set {this.mETA=value.Trim();}
		}

		public string ETD
		{
			get {return this.mETD.Trim();}
			set {this.mETD=value.Trim();}
		}

		public string GroupName
		{
			get {return this.mGroupName.Trim();}
			set {this.mGroupName = value.Trim();}
		}

		public string VATRegNo
		{
			get {return this.mVATRegNo.Trim();}
			set {this.mVATRegNo=value.Trim();}
		}

		public short Adults
		{
			get {return this.mAdults;}
			set {this.mAdults=value;}
		}

		public short Child1
		{
			get {return this.mChild1;}
			set {this.mChild1=value;}
		}

		public short Child2
		{
			get {return this.mChild2;}
			set {this.mChild2=value;}
		}

		public short Child3
		{
			get {return this.mChild3;}
			set {this.mChild3=value;}
		}

		/// <summary>
		/// The number sent by the web
		/// </summary>
		public string WebResNumber
		{
			get {return this.mWebResNumber.Trim();}
			set {this.mWebResNumber=value.Trim();}
		}

		public bool AcceptPrice
		{
			get 
			{
				// A web number that is blank after trimming makes this return true whatever the
				// stored flag says; for example, WebResNumber "  " gives true. Only reservations
				// that carry a web number report the stored mAcceptPrice.
				if (WebResNumber.Trim() == "") return true; else return this.mAcceptPrice;
			}
			set {this.mAcceptPrice=value;}
		}

		public Guid WebGUID
		{
			get {return this.mWebGUID;}
			set {this.mWebGUID=value;}
		}

		public Guid WebGroupGUID
		{
			get {return this.mWebGroupGUID;}
			set {this.mWebGroupGUID=value;}
		}

		public string Attention
		{
			get {return this.mAttention.Trim();}
			set {this.mAttention=value.Trim();}
		}

		public string Voucher
		{
			get {return this.mVoucher.Trim();}
			set {this.mVoucher=value.Trim();}
		}

		public string UserText1
		{
			get {return this.mUserText1.Trim();}
			set {this.mUserText1=value.Trim();}
		}

		public string UserText2
		{
			get {return this.mUserText2.Trim();}
			set {this.mUserText2=value.Trim();}
		}

		public string UserText3
		{
			get {return this.mUserText3.Trim();}
			set {this.mUserText3=value.Trim();}
		}

		public string Remarks
		{
			get 
			{
				// This is the only string getter that accepts a null field: it replaces null with
				// "" before trimming. The setter still needs a non-null value.
				if (mRemarks == null) mRemarks = "";
				return this.mRemarks.Trim();
			}
			set {this.mRemarks=value.Trim();}
		}

		public int BookedByContactID
		{
			get {return this.mBookedByContactID;}
			set {this.mBookedByContactID=value;}
		}

		public int PaymentContactID
		{
			get {return this.mPaymentContactID;}
			set {this.mPaymentContactID=value;}
		}

		public bool IsSpecialColor
		{
			get {return this.mIsSpecialColor;}
			set {this.mIsSpecialColor=value;}
		}

		public bool IsTentative
		{
			get {return this.mIsTentative;}
			set {this.mIsTentative=value;}
		}

		public bool IntChecked
		{
			get {return this.mIntChecked;}
			set {this.mIntChecked=value;}
		}

		public bool CommRecalc
		{
			get {return this.mCommRecalc;}
			set {this.mCommRecalc=value;}
		}

		public bool DepositRecalc
		{
			get {return this.mDepositRecalc;}
			set {this.mDepositRecalc=value;}
		}

		public bool CommissionRecalc
		{
			get {return this.mCommissionRecalc;}
			set {this.mCommissionRecalc=value;}
		}

		public bool IsActive
		{
			get {return this.mIsActive;}
			set {this.mIsActive=value;}
		}

		public bool IsConference
		{
			get {return this.mIsConference;}
			set {this.mIsConference=value;}
		}

		public bool IsConfRoom
		{
			get {return this.mIsConfRoom;}
			set {this.mIsConfRoom=value;}
		}

		public bool IsTempStorage
		{
			get {return this.mIsTempStorage;}
			set {this.mIsTempStorage=value;}
		}

		public Color Forecolor
		{
			// Color.FromArgb with three channels gives an opaque colour. The setter keeps only R,
			// G and B, so any alpha value is dropped.
			get {return Color.FromArgb(this.mColorForeR, this.mColorForeG, this.mColorForeB);}
			set {this.mColorForeR=value.R; this.mColorForeG=value.G; this.mColorForeB=value.B;}
		}

		public byte ForecolorR
		{
			get {return this.mColorForeR;}
			set {this.mColorForeR=value;}
		}

		public byte ForecolorG
		{
			get {return this.mColorForeG;}
			set {this.mColorForeG=value;}
		}

		public byte ForecolorB
		{
			get {return this.mColorForeB;}
			set {this.mColorForeB=value;}
		}

		public Color Backcolor
		{
			get {return Color.FromArgb(this.mColorBackR, this.mColorBackG, this.mColorBackB);}
			set {this.mColorBackR=value.R; this.mColorBackG=value.G; this.mColorBackB=value.B;}
		}

		public byte BackcolorR
		{
			get {return this.mColorBackR;}
			set{this.mColorBackR=value;}
		}

		public byte BackcolorG
		{
			get {return this.mColorBackG;}
			set {this.mColorBackG=value;}
		}

		public byte BackcolorB
		{
			get {return this.mColorBackB;}
			set {this.mColorBackB=value;}
		}

		public string StartTime
		{
			get {return this.mStartTime.Trim();}
			// A null value is ignored and the old time stays in place. The EndTime setter, by
			// contrast, trims its value with no null check.
			set {if (value != null) this.mStartTime=value.Trim();}
		}

		public string EndTime
		{
			get {return this.mEndTime.Trim();}
			set {this.mEndTime=value.Trim();}
		}

		public bool Is24Hours
		{
			get {return this.mIs24Hours;}
			set {this.mIs24Hours=value;}
		}

		public bool NoMove
		{
			get {return this.mNoMove;}
			set {this.mNoMove=value;}
		}

		public bool NoShow
		{
			get {return this.mNoShow;}
			set {this.mNoShow=value;}
		}

		public bool AgentAsked
		{
			get {return this.mAgentAsked;}
			set {this.mAgentAsked=value;}
		}

		public bool GuestPays
		{
			get {return this.mGuestPays;}
			set {this.mGuestPays=value;}
		}

		public bool IsConverted
		{
			get {return this.mIsConverted;}
			set {this.mIsConverted=value;}
		}

		public bool IgnoreAuto
		{
			get {return this.mIgnoreAuto;}
			set {this.mIgnoreAuto=value;}
		}

		public int MarketCatID
		{
			get {return this.mMarketCatID;}
			set {this.mMarketCatID=value;}
		}

		public ArrayList GroupList
		{
			get
			{
				// The first read triggers loadGroups. The list is then reused for the life of the
				// instance and is not refreshed by later loads or saves.
				if (mGroups == null) loadGroups();
				return this.mGroups;
			}
		}

		public int DepositDateType
		{
			get {return mDepositDateType;}
			set {mDepositDateType = value;}
		}

		public int DepositAccType
		{
			get { return mDepositAccType;}
			set { mDepositAccType = value;}
		}

		public bool DepositLessComm
		{
			get { return mDepositLessComm; }
			set { mDepositLessComm = value;}
		}

		public int DepositNoDays
		{
			get {return mDepositNoDays;}
			set {mDepositNoDays = value;}
		}

		public bool ChargeMaster
		{
			get {return mChargeMaster;}
			set {mChargeMaster = value;}
		}
		#endregion  //Properties

		/// <summary>
		/// Always starts from initialise's defaults, so the new instance has ReservationID -1 and
		/// its first save inserts it.
		/// </summary>
		public BrameviaReservation(GarletorVenueInfo pVenueInfo)
		{
			initialise();
		}

		public BrameviaReservation(GarletorVenueInfo pVenueInfo, int pResID)
		{

			// An ID above zero is loaded. If the row is missing or the database is inactive, load
			// returns false and the instance is reset to defaults, so after construction a
			// ReservationID of -1 shows that nothing was loaded.
			if (pResID > 0)
			{
				//load the res if it fails initialise new


				if (!this.load(pResID)) initialise();
			}
			else
			{
				//initialise new
				initialise();
			}
		}

		/// <summary>
		/// Field initializers run before the constructor body, so these strings are non-null even
		/// before initialise or doLoad assigns them.
		/// </summary>
		private string mETA = "";
		private string mETD = "";

		private string mGroupName = "";

		// Deposit recalculation manual override.
		private bool mDepositRecalc=true;
		private bool mNoMove = false;
		private bool mNoShow = false;
		private bool mAcceptPrice = false;
		private bool mCommissionRecalc = true;


		private int mDepositDateType = 0;
		private int mDepositAccType = 0;
		private bool mDepositLessComm = false;
		private int mDepositNoDays = 0;
		private bool mChargeMaster = true;
		private bool mDisableMovingRooms = false;
		private bool mDisableADdates = false;
		/// <summary>
		/// -1 means no CRS folio. doLoad reads the column through SQLGetId and doSave writes it
		/// through SQLSetIdStr.
		/// </summary>
		private int mCRSFolio = -1;
		private string mLocalGroundHandler = "";
		private string mInternationalGroundHandler = "";

		/// <summary>
		/// The per-day prices come from nullable columns 90 to 95, read as 0 when null, and
		/// initialise resets them to 0.
		/// </summary>
		private decimal mPricePerDayChild1 = 0;
		private decimal mPricePerDayChild2 = 0;
		private decimal mPricePerDayChild3 = 0;
		private decimal mPricePerDayExtraAdult = 0;
		private decimal mPricePerDaySingle = 0;
		private decimal mPricePerDayUnit = 0;
		private decimal mPricePerDaySharing = 0;
		/// <summary>
		/// doSave writes this field to AccomodationTotal, but the AccommodationTotal getter never
		/// returns it.
		/// </summary>
		private decimal mAccommodationTotal = 0;

		private bool mCRS_MustCancelBooking = false;
		private bool mAutomateGroupCharges = false;

		private bool mNoChargeSingleAdult = false;
		private bool mNoChargeSharingAdult = false;
		private bool mNoChargeExtraAdult = false;
		private bool mNoChargeUnitPrice = false;
		private bool mNoChargeChild1 = false;
		private bool mNoChargeChild2 = false;
		private bool mNoChargeChild3 = false;

		public string InterNationalGroundHandler
		{	
			get { return mInternationalGroundHandler; }
			set { mInternationalGroundHandler = value; }
		}

		public string LocalGroundHandler
		{	
			get { return mLocalGroundHandler; }
			set { mLocalGroundHandler = value; }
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

		public decimal PricePerDayExtraAdult
		{
			get { return mPricePerDayExtraAdult; }
			set { mPricePerDayExtraAdult = value; }
		}

		public decimal PricePerDaySingle
		{
			get { return mPricePerDaySingle; }
			set { mPricePerDaySingle = value; }
		}

		public decimal PricePerDayUnit
		{
			get { return mPricePerDayUnit; }
			set { mPricePerDayUnit = value; }
		}

		public decimal AccommodationTotal
		{
			// returns the balance of reservation net not total accomodation amount
			get { return BalanceTotal; }
			// The getter above returns BalanceTotal, while doSave writes the value kept by this
			// setter, so the saved total can differ from what the property reports.
			set { mAccommodationTotal = value; }
		}

		/// <summary>
		/// Resets the fields to new-reservation defaults. Unset IDs get -1, except ResTypeID,
		/// ReferalID and the status, which get 0. Dates get DateTime.Now and the hold expiry gets
		/// DateTime.MaxValue. Strings become empty, and most flags become false, though GuestPays,
		/// Is24Hours, IsActive, ChargeMaster and the recalc flags become true. mCRS_GroupID,
		/// mPricePerDaySharing and mGroups are not touched.
		/// </summary>
		public void initialise()
		{
			// Local value used for every ID that starts out unset.
			int mNullInt = -1;
			this.mChannelID = -1;
			this.mReservationID = -1;
			this.mResTypeID = 0;
			this.mResReasonID = -1;
			this.mConferenceTypeID = -1;
			this.mConfResID = mNullInt;
			this.mVenueID = GarletorVenues.ActiveVenueID;
			this.mContactID = mNullInt;
			this.mContacts = null;
			this.mOtherAccID = mNullInt;
			this.mAgentID = mNullInt;
			this.mAgentID2 = mNullInt;
			this.mGroupResID = mNullInt;
			this.mBookedByContactID = mNullInt;
			this.mPaymentContactID = mNullInt;
			this.mProductID = mNullInt;
			this.mReferalID = 0;
			this.mRateNameID = mNullInt;
			this.mReservationStatusID = 0;
			this.mDateCreated = DateTime.Now;
			this.mDateArrival = DateTime.Now;
			this.mDateDeparture = DateTime.Now;
			this.mCancelDate = DateTime.Now;
			this.mHoldExpire = DateTime.MaxValue;
			this.mCancelReason = "";
			this.mCancelByUserID = mNullInt;
			this.mConfDepositDate = DateTime.Now;
			this.mConfPaymentDate = DateTime.Now;
			this.mConfDepositAmount = 0;
			this.mConfPaymentAmount = 0;
			this.mConfDepositPercentage = 0;
			this.mConfPaymentPercentage = 0;
			this.mResDepositDate = DateTime.Now;
			this.mResDepositAmount = 0;
			this.mResDepositPercentage = 0;
			this.mAdults = 0;
			this.mChild1 = 0;
			this.mChild2 = 0;
			this.mChild3 = 0;
			this.mGroupName = "";
			this.mVATRegNo = "";
			this.mWebResNumber = "";
			this.mWebGroupGUID = Guid.Empty;
			this.mWebGUID = Guid.Empty;
			this.mAttention = "";
			this.mVoucher = "";
			this.mRemarks = "";

			this.mETA = "";
			this.mETD= "";
			this.mUserText1 = "";
			this.mUserText2 = "";
			this.mUserText3 = "";
			this.CreatedBy = "";

			this.mIsSpecialColor = false;
			this.mIsTempStorage = false;
			this.mIsTentative = false;
			this.mIntChecked = false;
			this.mCommRecalc = true;
			this.mDepositRecalc = true;
			this.mCommissionRecalc = true;
			this.mAgentAsked = false;
			this.mGuestPays = true;
			this.mIsConverted = false;
			this.mIs24Hours = true;
			this.mNoMove = false;
			this.mNoShow = false;
			this.mAcceptPrice = false;

			this.mIsActive = true;
			this.mIsConfRoom = false;
			this.mIsConference = false;
			this.mIgnoreAuto=false;
			this.mBalanceGuest = 0;
			this.mBalanceCompany = 0;

			this.mMarketCatID = 0;

			// Runs only when users are loaded and one is active. Otherwise mUserID and
			// mResponsibleUserID keep their earlier values, which are 0 on a fresh instance.
			if ((GarletorUsers.Users != null) && (GarletorUsers.ActiveUser != null))
				this.mResponsibleUserID = this.mUserID = GarletorUsers.ActiveUser.UserID;

			// Without an active venue, ETA and ETD stay "" and the deposit percentage stays 0.
			if (GarletorVenues.ActiveVenue != null)
			{
				this.mETA = GarletorVenues.ActiveVenue.TimeArrive;
				this.mETD = GarletorVenues.ActiveVenue.TimeDepart;
				this.mResDepositPercentage = GarletorVenues.ActiveVenue.DepositPercentage;
			}

			this.mStartTime = "08:00";
			this.mEndTime = "17:00";
			this.mReservationStatusID = 0;

			this.mDepositDateType = 0;
			// Gives a new reservation a deposit account type of 1, overriding the field
			// initializer's 0.
			this.mDepositAccType = 1;
			this.mDepositLessComm = false;
			this.mDepositNoDays = 0;
			this.mAutomateGroupCharges = false;
			this.mChargeMaster = true;
			this.mDisableADdates = false;
			this.mDisableMovingRooms = false;
			this.mCRSFolio = -1;
			this.mLocalGroundHandler = "";
			this.mInternationalGroundHandler = "";

			this.mPricePerDayChild1 = 0;
			this.mPricePerDayChild2 = 0;
			this.mPricePerDayChild3 = 0;
			this.mPricePerDayExtraAdult = 0;
			this.mPricePerDaySingle = 0;
			this.mPricePerDayUnit = 0;
			this.mAccommodationTotal = 0;

			this.mNoChargeSingleAdult = false;
			this.mNoChargeSharingAdult = false;
			this.mNoChargeExtraAdult = false;
			this.mNoChargeUnitPrice = false;
			this.mNoChargeChild1 = false;
			this.mNoChargeChild2 = false;
			this.mNoChargeChild3 = false;
		}

		/// <summary>
		/// Returns the ID of every row with this web group GUID, boxed as int in reader order, or
		/// an empty list when none match. The GUID goes into the WHERE clause in its default string
		/// form, which is the form doSave writes.
		/// </summary>
		public ArrayList getResersFromGroupGUID(Guid bookGUID)
		{
			ArrayList toReturn = new ArrayList();
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				string sqlQS = "SELECT ReservationID FROM SdReservations WHERE WebGroupGUIDno='" + bookGUID.ToString() +"'";
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlQS, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
					toReturn.Add(dr.GetInt32(0));
				dr.Close();

				con.Close();
			}
			catch
			{
				// Closes the connection and rethrows the original exception unchanged.
				con.Close();
				throw;
			}
			return toReturn;
		}

		/// <summary>
		/// Load reservation based on it's web guid
		/// </summary>
		public bool load(Guid pWebGUID)
		{
			// Guid.Empty returns false without a query and leaves every field as it was.
			if (pWebGUID == Guid.Empty) return false;
			return doLoad(selectQueryString(pWebGUID));
		}

		/// <summary>
		/// Load reservation based on it's ID
		/// </summary>
		public bool load(int pResID)
		{
			// A non-positive ID returns false without a query. Unlike a missing row, this path
			// does not reset ReservationID.
			if (pResID <= 0) return false;

			return doLoad(selectQueryString(pResID));
		}

		/// <summary>
		/// Runs the given SELECT, whose columns must be in getQueryString's order, and copies the
		/// first row into the fields by ordinal, turning nulls into defaults. It then reads the
		/// guest links and fills blank times from the venue or fixed values. Returns true only when
		/// a row was read. Any exception closes the connection and is rethrown.
		/// </summary>
		private bool doLoad(string sqlStr)
		{
			bool toReturn = false;
			string sqlQS;
			OleDbCommand cmd;
			OleDbDataReader dr;

			OleDbConnection con = GarletorDB.newConnection();
			// Returns false before touching any field when the database is inactive.
			if (!GarletorDB.Active) return false;
			// Reset before the query so that a query returning no row leaves the instance marked
			// unsaved, while every other field keeps its old value. For example, load(999) with no
			// such row returns false and leaves ReservationID at -1.
			mReservationID = -1;
			try
			{
				sqlQS = sqlStr;
				con.Open();
				cmd = new OleDbCommand(sqlQS, con);
				dr = cmd.ExecuteReader();
				// Only the first row is read; the TOP 1 in getQueryString already limits the
				// result to one row.
				if (dr.Read())
				{
					toReturn = true;

					// Ordinals 0, 2, 7 and 11 use direct typed getters and need non-null values.
					// SQLGetId reads the nullable ID columns.
					this.mReservationID = dr.GetInt32(0);
					this.mResTypeID = GarletorDB.SQLGetId(dr, 1);
					this.mVenueID = dr.GetInt32(2);
					this.mContactID = GarletorDB.SQLGetId(dr, 3);
					this.mOtherAccID = GarletorDB.SQLGetId(dr, 4);
					this.mAgentID = GarletorDB.SQLGetId(dr, 5);
					this.mGroupResID = GarletorDB.SQLGetId(dr, 6);
					this.mUserID = dr.GetInt32(7); // NOTE: there is no mNullInt
					this.mProductID = GarletorDB.SQLGetId(dr, 8);
					this.mReferalID = GarletorDB.SQLGetId(dr, 9);
					this.mRateNameID = GarletorDB.SQLGetId(dr, 10);

					// Check RateNameID assigned, if not set it to Venues default

					if (mRateNameID <= 0)
					{
						// Applies the same default as the RateNameID getter, at load time rather
						// than on first read.
						mRateNameID = GarletorVenues.ActiveVenue.DefaultReservationRateNameID;
					}

					this.mReservationStatusID = dr.GetInt32(11);
					this.mDateCreated = dr.GetDateTime(12);
					this.mDateArrival = dr.GetDateTime(13);
					this.mDateDeparture = dr.GetDateTime(14);
					this.mAdults = dr.GetInt16(15);
					this.mChild1 = dr.GetInt16(16);
					this.mChild2 = dr.GetInt16(17);
					this.mChild3 = dr.GetInt16(18);
					this.mResDepositAmount = dr.GetDecimal(19);
					this.mGroupName = "";
					// Each nullable text column is reset to "" first and replaced only when the
					// column holds a value.
					if (!dr.IsDBNull(20)) this.mGroupName = dr.GetString(20);
					this.mVATRegNo = "";
					if (!dr.IsDBNull(21)) this.mVATRegNo = dr.GetString(21);
					this.mWebResNumber = "";
					if (!dr.IsDBNull(22)) this.mWebResNumber = dr.GetString(22);
					this.mAttention = "";
					if (!dr.IsDBNull(23)) this.mAttention = dr.GetString(23);
					this.mVoucher = "";
					if (!dr.IsDBNull(24)) this.mVoucher = dr.GetString(24);
					this.mRemarks = "";
					if (!dr.IsDBNull(25)) this.mRemarks = dr.GetString(25);
					this.mETA = "";
					if (!dr.IsDBNull(26)) this.mETA = dr.GetString(26);
					this.mETD = "";
					if (!dr.IsDBNull(27)) this.mETD = dr.GetString(27);
					// A null deposit percentage becomes 0.
					if (dr.IsDBNull(28)) this.mResDepositPercentage = 0; else this.mResDepositPercentage = dr.GetFloat(28);
					this.mIsSpecialColor = dr.GetBoolean(29);
					this.mIsTempStorage = dr.GetBoolean(30);
					// The colours go through the byte properties, which simply set the matching
					// fields.
					this.ForecolorR = dr.GetByte(31);
					this.ForecolorG = dr.GetByte(32);
					this.ForecolorB = dr.GetByte(33);
					this.BackcolorR = dr.GetByte(34);
					this.BackcolorG = dr.GetByte(35);
					this.BackcolorB = dr.GetByte(36);
					this.mStartTime = "";
					this.mEndTime = "";
					if (!dr.IsDBNull(37)) this.mStartTime = dr.GetString(37);
					if (!dr.IsDBNull(38)) this.mEndTime = dr.GetString(38);
					this.mIsActive = dr.GetBoolean(39);
					this.mIs24Hours = dr.GetBoolean(40);
					this.mAgentAsked = dr.GetBoolean(41);
					this.mGuestPays = dr.GetBoolean(42);
					this.mIsConverted = dr.GetBoolean(43);
					this.mIgnoreAuto = dr.GetBoolean(44);
					this.mBookedByContactID = GarletorDB.SQLGetId(dr, 45);

					// A null cancel date becomes DateTime.Now, which doSave later writes back as
					// today's date.
					if (dr.IsDBNull(46)) this.mCancelDate = DateTime.Now; else this.mCancelDate = dr.GetDateTime(46);
					this.mCancelReason = GarletorDB.SQLGetString(dr, 47);
					this.mCancelByUserID = GarletorDB.SQLGetId(dr, 48);
					this.mNoMove = dr.GetBoolean(49);
					this.mUserText1 = "";
					this.mUserText2 = "";
					this.mUserText3 = "";

					if (!dr.IsDBNull(50)) this.mUserText1 = dr.GetString(50);
					if (!dr.IsDBNull(51)) this.mUserText2 = dr.GetString(51);
					if (!dr.IsDBNull(52)) this.mUserText3 = dr.GetString(52);
					this.mMarketCatID = GarletorDB.SQLGetId(dr, 53);

					this.mConfResID = GarletorDB.SQLGetId(dr, 54);
					this.mIsConfRoom = dr.GetBoolean(55);
					this.mIsTentative = dr.GetBoolean(56);
					this.mConferenceTypeID = GarletorDB.SQLGetId(dr, 57);
					this.mIsConference = dr.GetBoolean(58);
					this.mCommRecalc = dr.GetBoolean(59);
					if (dr.IsDBNull(60)) this.mConfDepositDate = DateTime.Now; else this.mConfDepositDate = dr.GetDateTime(60);
					if (dr.IsDBNull(61)) this.mConfPaymentDate = DateTime.Now; else this.mConfPaymentDate = dr.GetDateTime(61);
					if (dr.IsDBNull(62)) this.mConfDepositAmount = 0; else this.mConfDepositAmount = dr.GetDecimal(62);
					if (dr.IsDBNull(63)) this.mConfPaymentAmount = 0; else this.mConfPaymentAmount = dr.GetDecimal(63);
					if (dr.IsDBNull(64)) this.mConfDepositPercentage = 0; else this.mConfDepositPercentage = dr.GetFloat(64);
					if (dr.IsDBNull(65)) this.mConfPaymentPercentage = 0; else this.mConfPaymentPercentage = dr.GetFloat(65);
					this.mIntChecked=dr.GetBoolean(66);
					this.mDepositRecalc=dr.GetBoolean(67);
					this.mPaymentContactID=GarletorDB.SQLGetId(dr, 68);
					// If either stored balance is null, both are taken from
					// BrameviaTransaction.updateBalances, so the two values always come from the
					// same source.
					if (dr.IsDBNull(69) || dr.IsDBNull(70))
					{
						decimal guestBal = 0;
						decimal compBal = 0;

						BrameviaTransaction.updateBalances(mReservationID, out guestBal, out compBal);
						this.mBalanceGuest = guestBal;
						this.mBalanceCompany = compBal;
					}
					else
					{
						this.mBalanceGuest = dr.GetDecimal(69);
						this.mBalanceCompany = dr.GetDecimal(70);
					}
					this.mResponsibleUserID = GarletorDB.SQLGetId(dr, 71);
					// Null GUIDs become Guid.Empty, the same value initialise uses.
					if (dr.IsDBNull(72)) this.mWebGUID = Guid.Empty; else this.mWebGUID = dr.GetGuid(72);
					if (dr.IsDBNull(73)) this.mWebGroupGUID = Guid.Empty; else this.mWebGroupGUID = dr.GetGuid(73);
					// A null hold expiry maps to DateTime.MaxValue, which doSave turns back into
					// DBNull.
					if (dr.IsDBNull(74)) this.mHoldExpire = DateTime.MaxValue; else this.mHoldExpire = dr.GetDateTime(74);
					this.mDepositDateType = dr.GetInt32(75);
					this.mDepositAccType = dr.GetInt32(76);
					this.mDepositLessComm = dr.GetBoolean(77);
					this.mDepositNoDays = dr.GetInt32(78);
					this.mChargeMaster = dr.GetBoolean(79);
					this.mResReasonID = GarletorDB.SQLGetId(dr, 80);
					this.mNoShow = dr.GetBoolean(81);
					this.mAcceptPrice = dr.GetBoolean(82);
					this.mCommissionRecalc = dr.GetBoolean(83);
					// A null ResDepositDate becomes DateTime.Now. The ResDepositDate getter
					// recomputes the date on every read anyway.
					if (dr.IsDBNull(84))
					{
						this.mResDepositDate = DateTime.Now;
					}
					else
					{
						this.mResDepositDate = dr.GetDateTime(84);
					}
					this.mDisableMovingRooms = dr.GetBoolean(85);
					this.mDisableADdates = dr.GetBoolean(86);
					this.mCRSFolio = GarletorDB.SQLGetId(dr, 87);
					this.mInternationalGroundHandler = dr.IsDBNull(88) ? "" : dr.GetString(88);
					this.mLocalGroundHandler = dr.IsDBNull(89) ? "" : dr.GetString(89);
					this.mPricePerDayChild1 = dr.IsDBNull(90) ? 0 : dr.GetDecimal(90);
					this.mPricePerDayChild2 = dr.IsDBNull(91) ? 0 : dr.GetDecimal(91);
					this.mPricePerDayChild3 = dr.IsDBNull(92) ? 0 : dr.GetDecimal(92);
					this.mPricePerDayExtraAdult = dr.IsDBNull(93) ? 0 : dr.GetDecimal(93);
					this.mPricePerDaySingle = dr.IsDBNull(94) ? 0 : dr.GetDecimal(94);
					this.mPricePerDayUnit = dr.IsDBNull(95) ? 0 : dr.GetDecimal(95);
					this.mAccommodationTotal = dr.IsDBNull(96) ? 0 : dr.GetDecimal(96);
					this.mAgentID2 = GarletorDB.SQLGetId(dr, 97);
					// A null CRS group maps to -1, and the nullable boolean columns that follow
					// read null as false.
					this.mCRS_GroupID = dr.IsDBNull(98) ? -1 : dr.GetInt32(98);
					this.mCRS_MustCancelBooking = ((!dr.IsDBNull(99)) && (dr.GetBoolean(99)));
					this.mAutomateGroupCharges = ((!dr.IsDBNull(100)) && (dr.GetBoolean(100)));
					this.mPricePerDaySharing = dr.IsDBNull(101) ? -1 : dr.GetDecimal(101);
					this.mCreatedBy = dr.IsDBNull(102) ? "" : dr.GetString(102);
					this.mChannelID = GarletorDB.SQLGetId(dr, 103);
					this.mNoChargeChild1 = ((!dr.IsDBNull(104)) && (dr.GetBoolean(104)));
					this.mNoChargeChild2 = ((!dr.IsDBNull(105)) && (dr.GetBoolean(105)));
					this.mNoChargeChild3 = ((!dr.IsDBNull(106)) && (dr.GetBoolean(106)));
					this.mNoChargeSingleAdult = ((!dr.IsDBNull(107)) && (dr.GetBoolean(107)));
					this.mNoChargeSharingAdult = ((!dr.IsDBNull(108)) && (dr.GetBoolean(108)));
					this.mNoChargeExtraAdult = ((!dr.IsDBNull(109)) && (dr.GetBoolean(109)));
					this.mNoChargeUnitPrice = ((!dr.IsDBNull(110)) && (dr.GetBoolean(110)));
				}
				// The reader and connection are closed before the guest links load, because
				// loadReservationContacts opens its own connection. This also runs when no row was
				// found, so the link query then uses ReservationID -1.
				dr.Close();
				con.Close();

				// Replaces the in-memory guest list with the stored links. When there is exactly
				// one link, it also sets mContactID from it.
				this.mContacts = this.loadReservationContacts();

				// Status values below 1 become 0.
				if (!(this.ReservationStatusID > 0)) this.ReservationStatusID = 0;
				if (GarletorVenues.ActiveVenue != null)
				{
					// Blank arrival and departure times fall back to the active venue's times, and
					// blank start and end times fall back to "08:00" and "17:00".
					if ((mETA == null) || (mETA == "")) mETA = GarletorVenues.ActiveVenue.TimeArrive;
					if ((mETD == null) || (mETD == "")) mETD = GarletorVenues.ActiveVenue.TimeDepart;
				}
				if ((mStartTime == null) || (mStartTime == "")) mStartTime = "08:00";
				if ((mEndTime == null) || (mEndTime == "")) mEndTime = "17:00";
			}
			catch
			{
				con.Close();
				throw;
			}
			return toReturn;
		}

		/// <summary>
		/// Inserts this reservation under a folio chosen by the caller instead of one from the
		/// sequence, with the given creation date. The insert path skips GarletorSequence when
		/// forceInsert is set, but still runs the hold check.
		/// </summary>
		public bool insertFromConvertion(int folio, DateTime created)
		{
			this.mReservationID = folio;
			return this.doSave(true, created);
		}

		/// <summary>
		/// Inserts when ReservationID is 0 or less and updates otherwise. A new row is stamped with
		/// the current time as its creation date.
		/// </summary>
		public bool save()
		{
			return this.doSave(false, DateTime.Now);
		}

		/// <summary>
		/// Writes the instance as one INSERT or UPDATE with its dates bound as OleDb parameters,
		/// executed only when the product passes the availability rules below. Returns true when
		/// exactly one row changed. After a successful write it notifies evBlockRoomTell handlers,
		/// may flag the row for CRS resend and rewrites the guest links. Any exception is wrapped
		/// as "Could not save reservation", with the original as the inner exception.
		/// </summary>
		private bool doSave(bool forceInsert, DateTime created)
		{
			// Captured before an insert can assign a new ID, so willChangeAvailability can tell a
			// new row, which always counts as a change, from an edited one.
			int oldReservationID = this.mReservationID;
			bool toReturn = false;
			bool isNew = false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			// An inactive database returns false before anything is written.
			if (!GarletorDB.Active) return false;
			try
			{
				// A single guest is the main guest: its ID becomes ContactID, and its HaveAccount
				// flag is set before the contacts are saved.
				if (mContacts != null)
				{
					if (mContacts.Length == 1)
					{
						mContactID = mContacts[0].ContactID;
						mContacts[0].HaveAccount = true;
					}
				}

				// Evaluated before the write, because it reloads the stored row to compare
				// against.
				bool willAffectAvailability = willChangeAvailability(oldReservationID);

				// forceInsert is true only for calls from insertFromConvertion, which has already
				// placed the caller's folio in mReservationID.
				if ((forceInsert) || (this.mReservationID <= 0))
				{
					// A new booking that overlaps an unexpired status-5 row on the same product is
					// refused. False is returned before the connection opens and before any number
					// is drawn from the sequence.
					if ( isOnHold(ProductID, mDateArrival, mDateDeparture))
					{
						return false;
					}

					isNew = true;
					// Draws the new ID before the SQL is built and before the availability check
					// below runs.
					if (!forceInsert) this.mReservationID = GarletorSequence.getNextValue(con, "SdReservations");

					
					// A new conference master without a conference ID takes its own new
					// ReservationID as Conf_ReservationID. getConferenceReservationID and
					// getConfResers find conferences by that column.
					if (mIsConference)
					{
						if (mConfResID <= 0)
						{
							mConfResID = mReservationID;
						}
					}
					// The column list and the VALUES list are in the same order. Each "?" is a
					// positional OleDb parameter bound in the order parameters are added, not by
					// name. The eight here are DateCreated, DateArrival, DateDepart, HoldExpire,
					// CancelDate, ResDepositDate, ConfDepositDate and ConfPaymentdate, matching
					// the Add calls below. Numbers use the invariant culture so the decimal
					// separator is always a dot, and the deposit amount uses "0.00", so 1234.5 is
					// written as 1234.50.
					sqlStr = "INSERT INTO SdReservations (ReservationID,ReservationTypeID,ReservationReasonID,ConferenceTypeID,"+
						"VenueID,ContactID,Other_AccountID,Agent_AccountID,Agent2_AccountID,Group_ReservationID,Account_ContactID,"+
						"Payment_ContactID,UserID,Responsible_UserID,ProductID,ReferalID,RateNameID,ReservationStatusID,Conf_ReservationID,"+
						"DateCreated,DateArrival,DateDepart,DepositAmount,DepositPercentage,Adults,Child1,Child2,Child3,SpecialColor,"+
						"TempStorage,ColForeR,ColForeG,ColForeB,ColBackR,ColBackG,ColBackB,WebGUIDno,WebGroupGUIDno,WebResNumber,"+
						"Attention,Voucher," +
						"UserField1,UserField2,UserField3,GroupName,VATRegNo,ETA,ETD,Remarks,StartTime,EndTime,"+
						"IsActive,IsConference,IsConfRoom,Is24Hours,NoMove,NoShow,AcceptPrice,CommissionRecalc,AgentAsked,"+
						"GuestPays,IsConverted,IsTentative,IgnoreAuto,CommRecalc,HoldExpire,CancelDate,CancelReason,Cancel_UserID,MarketCategoryID,"+
						"ResDepositDate,ConfDepositDate,ConfPaymentdate,ConfDepositAmount,ConfPaymentAmount,"+
						"ConfDepositPercentage,ConfPaymentPercentage,IntChecked,DepositRecalc,DepositDateType,DepositAccType,DepositLessComm," +
						"DepositNoDays,ChargeMaster,DisableMovingRooms,DisableADdates,CRSFolio," +
						"InternationalGroundHandler,LocalGroundHandler,PricePerdayChild1,PricePerdayChild2,PricePerdayChild3," +
						"PricePerdayExtraAdult,PricePerdaySingle,PricePerdayUnit,AccomodationTotal,CRS_GroupID," +
						"CRS_MustCancell,AutomateGroupCharges,PricePerDaySharing,CreatedBy,ChannelID," +
						"NoChargeChild1,NoChargeChild2,NoChargeChild3,NoChargeSingleAdult,NoChargeSharingAdult,NoChargeExtraAdult,NoChargeUnitPrice"+
						") VALUES (" +
						GarletorDB.SQLSetIdStr(mReservationID) + "," + GarletorDB.SQLSetIdStr(mResTypeID) + "," + GarletorDB.SQLSetIdStr(mResReasonID) + "," + GarletorDB.SQLSetIdStr(mConferenceTypeID) + "," +
						GarletorDB.SQLSetIdStr(mVenueID) + "," + GarletorDB.SQLSetIdStr(mContactID) + "," + GarletorDB.SQLSetIdStr(mOtherAccID) + "," + 
						GarletorDB.SQLSetIdStr(mAgentID) + "," + GarletorDB.SQLSetIdStr(mAgentID2) + "," + GarletorDB.SQLSetIdStr(mGroupResID) + "," +
						GarletorDB.SQLSetIdStr(mBookedByContactID) + "," + GarletorDB.SQLSetIdStr(mPaymentContactID) + "," + 
						GarletorDB.SQLSetIdStr(mUserID) + "," + GarletorDB.SQLSetIdStr(mResponsibleUserID)  + "," + GarletorDB.SQLSetIdStr(mProductID) + "," +
						GarletorDB.SQLSetIdStr(mReferalID) + "," + GarletorDB.SQLSetIdStr(mRateNameID) + "," + GarletorDB.SQLSetIdStr(mReservationStatusID) + "," +
						GarletorDB.SQLSetIdStr(mConfResID) + ",?,?,?," + 
						this.mResDepositAmount.ToString("0.00", CultureInfo.InvariantCulture) + "," + this.mResDepositPercentage.ToString(CultureInfo.InvariantCulture) + "," + 
						this.mAdults.ToString() + "," + this.mChild1.ToString() + "," +
						this.mChild2.ToString() + "," + this.mChild3.ToString() + "," + GarletorDB.SQLBoolean(this.mIsSpecialColor) + "," + 
						GarletorDB.SQLBoolean(this.mIsTempStorage) + "," + this.mColorForeR.ToString() + "," + this.mColorForeG.ToString() + "," + 
						this.mColorForeB.ToString() + "," + this.mColorBackR.ToString() + "," + this.mColorBackG.ToString() + "," + 
						this.mColorBackB.ToString() + ",'" + this.mWebGUID.ToString() + "','" + this.mWebGroupGUID.ToString() + "'," +
						VelreNix.Tables.SQLString("SdReservations", "WebResNumber", mWebResNumber, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "Attention", mAttention, true) + "," + VelreNix.Tables.SQLString("SdReservations", "Voucher", mVoucher, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "UserField1", mUserText1, true) + "," + VelreNix.Tables.SQLString("SdReservations", "UserField2", mUserText2, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "UserField3", mUserText3, true) + "," + VelreNix.Tables.SQLString("SdReservations", "GroupName", mGroupName, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "VATRegNo", mVATRegNo, true) + "," + VelreNix.Tables.SQLString("SdReservations", "ETA", mETA, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "ETD", mETD, true) + "," + VelreNix.Tables.SQLString("SdReservations", "Remarks", mRemarks, true) + "," +
						VelreNix.Tables.SQLString("SdReservations", "StartTime", mStartTime, true) + "," + 
						VelreNix.Tables.SQLString("SdReservations", "EndTime", mEndTime, true) + "," + GarletorDB.SQLBoolean(mIsActive) + "," +
						GarletorDB.SQLBoolean(mIsConference) + "," + GarletorDB.SQLBoolean(mIsConfRoom) + "," + GarletorDB.SQLBoolean(mIs24Hours) + "," +
						GarletorDB.SQLBoolean(mNoMove) + "," + GarletorDB.SQLBoolean(mNoShow) + "," + GarletorDB.SQLBoolean(mAcceptPrice) + "," +
						GarletorDB.SQLBoolean(mCommissionRecalc) + "," + GarletorDB.SQLBoolean(mAgentAsked) + "," + GarletorDB.SQLBoolean(mGuestPays) + "," +
						GarletorDB.SQLBoolean(mIsConverted) + "," + GarletorDB.SQLBoolean(mIsTentative) + "," + GarletorDB.SQLBoolean(mIgnoreAuto) + "," +
						GarletorDB.SQLBoolean(mCommRecalc) + ",?,?," +
						VelreNix.Tables.SQLString("SdReservations","CancelReason",mCancelReason,true) + "," + 
						GarletorDB.SQLSetIdStr(mCancelByUserID) + "," + GarletorDB.SQLSetIdStr(mMarketCatID) + ",?,?,?," +
						mConfDepositAmount.ToString("0.00", CultureInfo.InvariantCulture) + "," + mConfPaymentAmount.ToString("0.00", CultureInfo.InvariantCulture) + "," + 
						mConfDepositPercentage.ToString(CultureInfo.InvariantCulture) + "," + mConfPaymentPercentage.ToString(CultureInfo.InvariantCulture) + "," + 
						GarletorDB.SQLBoolean(mIntChecked) + "," + GarletorDB.SQLBoolean(mDepositRecalc) + "," + mDepositDateType + "," + 
						mDepositAccType + "," + GarletorDB.SQLBoolean(mDepositLessComm) + "," + mDepositNoDays + "," +
						GarletorDB.SQLBoolean(mChargeMaster) + "," + GarletorDB.SQLBoolean(DisableMovingRooms) + "," +
						GarletorDB.SQLBoolean(DisableADdates) + "," + GarletorDB.SQLSetIdStr(mCRSFolio) + "," +
						VelreNix.Tables.SQLString("SdReservations","InternationalGroundHandler",mInternationalGroundHandler,true) + "," +
						VelreNix.Tables.SQLString("SdReservations","LocalGroundHandler",mLocalGroundHandler,true) + "," +
						mPricePerDayChild1.ToString(CultureInfo.InvariantCulture) + "," +
						mPricePerDayChild2.ToString(CultureInfo.InvariantCulture) + "," + mPricePerDayChild3.ToString(CultureInfo.InvariantCulture) + "," +
						mPricePerDayExtraAdult.ToString(CultureInfo.InvariantCulture) + "," + mPricePerDaySingle.ToString(CultureInfo.InvariantCulture) + "," +
						mPricePerDayUnit.ToString(CultureInfo.InvariantCulture) + "," + mAccommodationTotal.ToString(CultureInfo.InvariantCulture) + "," +
						mCRS_GroupID + "," + GarletorDB.SQLBoolean(mCRS_MustCancelBooking) + "," + GarletorDB.SQLBoolean(mAutomateGroupCharges) + "," +
						mPricePerDaySharing.ToString(CultureInfo.InvariantCulture) + "," + VelreNix.Tables.SQLString("SdReservations", "CreatedBy", mCreatedBy, true) + "," + GarletorDB.SQLSetIdStr(mChannelID) + "," +
						GarletorDB.SQLBoolean(mNoChargeChild1) + "," + GarletorDB.SQLBoolean(mNoChargeChild2) + "," + GarletorDB.SQLBoolean(mNoChargeChild3) + "," +
						GarletorDB.SQLBoolean(mNoChargeSingleAdult) + "," + GarletorDB.SQLBoolean(mNoChargeSharingAdult) + "," + GarletorDB.SQLBoolean(mNoChargeExtraAdult) + "," + 
						GarletorDB.SQLBoolean(mNoChargeUnitPrice) +
						")";
				} 
				else
				{
					// Writes the same columns as the INSERT except ReservationID and DateCreated,
					// which leaves seven positional parameters: DateArrival, DateDepart,
					// HoldExpire, CancelDate, ResDepositDate, ConfDepositDate and ConfPaymentdate.
					// Amounts here use plain invariant formatting, so 1234.5 is written as 1234.5
					// rather than 1234.50.
					sqlStr ="UPDATE SdReservations SET ReservationTypeID=" + GarletorDB.SQLSetIdStr(mResTypeID) + 
						",ReservationReasonID=" + GarletorDB.SQLSetIdStr(mResReasonID) + ",ConferenceTypeID=" + GarletorDB.SQLSetIdStr(mConferenceTypeID) +
						",VenueID=" + GarletorDB.SQLSetIdStr(mVenueID) + ",ContactID=" + GarletorDB.SQLSetIdStr(mContactID)+ ",Other_AccountID=" + 
						GarletorDB.SQLSetIdStr(mOtherAccID) +",Agent_AccountID=" + GarletorDB.SQLSetIdStr(mAgentID) + ",Agent2_AccountID=" + 
						GarletorDB.SQLSetIdStr(mAgentID2) + ",Group_ReservationID=" + GarletorDB.SQLSetIdStr(mGroupResID) +
						",Account_ContactID=" + GarletorDB.SQLSetIdStr(mBookedByContactID) + ",Payment_ContactID=" + GarletorDB.SQLSetIdStr(mPaymentContactID) + 
						",UserID=" + GarletorDB.SQLSetIdStr(mUserID) + ",Responsible_UserID=" + GarletorDB.SQLSetIdStr(mResponsibleUserID) + 
						",ProductID=" + GarletorDB.SQLSetIdStr(mProductID) + ",ReferalID=" + GarletorDB.SQLSetIdStr(mReferalID) + ",RateNameID=" + GarletorDB.SQLSetIdStr(mRateNameID) +
						",ReservationStatusID=" + GarletorDB.SQLSetIdStr(mReservationStatusID) + ",Conf_ReservationID=" + GarletorDB.SQLSetIdStr(mConfResID) + 
						",DateArrival=?,DateDepart=?,DepositAmount=" + this.mResDepositAmount.ToString(CultureInfo.InvariantCulture) + 
						",DepositPercentage=" + this.mResDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",Adults=" + this.mAdults.ToString() + 
						",Child1=" + this.mChild1.ToString() + ",Child2=" + this.mChild2.ToString() + ",Child3=" + this.mChild3.ToString() + 
						",SpecialColor=" + GarletorDB.SQLBoolean(this.mIsSpecialColor) + ",TempStorage=" + GarletorDB.SQLBoolean(this.mIsTempStorage) + 
						",ColForeR=" + this.mColorForeR.ToString() + ",ColForeG=" + this.mColorForeG.ToString() + ",ColForeB=" + this.mColorForeB.ToString() + 
						",ColBackR=" + this.mColorBackR.ToString() + ",ColBackG=" + this.mColorBackG.ToString() + ",ColBackB=" + this.mColorBackB.ToString() + 
						",GroupName=" + VelreNix.Tables.SQLString("SdReservations", "GroupName", mGroupName, true) + ",VATRegNo=" +VelreNix.Tables.SQLString("SdReservations", "VATRegNo", mVATRegNo, true) + 
						",WebGUIDno='" + this.mWebGUID.ToString() + "',WebGroupGUIDno='" + this.mWebGroupGUID.ToString() + "'" + 
						",WebResNumber=" + VelreNix.Tables.SQLString("SdReservations", "WebResNumber", mWebResNumber, true) + 
						",Attention=" + VelreNix.Tables.SQLString("SdReservations", "Attention", mAttention, true) + 
						",Voucher=" + VelreNix.Tables.SQLString("SdReservations", "Voucher", mVoucher, true) + 
						",UserField1=" + VelreNix.Tables.SQLString("SdReservations", "UserField1", mUserText1, true) + 
						",UserField2=" + VelreNix.Tables.SQLString("SdReservations", "UserField2", mUserText2, true) + 
						",UserField3=" + VelreNix.Tables.SQLString("SdReservations", "UserField3", mUserText3, true) + 
						",ETA=" + VelreNix.Tables.SQLString("SdReservations", "ETA", mETA, true) + 
						",ETD=" + VelreNix.Tables.SQLString("SdReservations", "ETD", mETD, true) +
						",Remarks=" + VelreNix.Tables.SQLString("SdReservations", "Remarks", mRemarks, true) + 
						",StartTime=" + VelreNix.Tables.SQLString("SdReservations", "StartTime", mStartTime, true) +
						",EndTime=" + VelreNix.Tables.SQLString("SdReservations", "EndTime", mEndTime, true) + 
						",IsActive=" + GarletorDB.SQLBoolean(mIsActive) + ",IsConference=" + GarletorDB.SQLBoolean(mIsConference) + ",IsConfRoom=" + GarletorDB.SQLBoolean(mIsConfRoom) + 
						",IsTentative=" + GarletorDB.SQLBoolean(mIsTentative) + ",CommRecalc=" + GarletorDB.SQLBoolean(mCommRecalc) + ",Is24Hours=" + GarletorDB.SQLBoolean(mIs24Hours)+ 
						",NoMove=" + GarletorDB.SQLBoolean (mNoMove) +
						",NoShow=" + GarletorDB.SQLBoolean(mNoShow) + ",AcceptPrice=" + GarletorDB.SQLBoolean(mAcceptPrice) + 
						",CommissionRecalc=" + GarletorDB.SQLBoolean(mCommissionRecalc)+ ",AgentAsked=" + GarletorDB.SQLBoolean(mAgentAsked) + ",GuestPays=" + GarletorDB.SQLBoolean(mGuestPays) + 
						",IsConverted=" + GarletorDB.SQLBoolean(mIsConverted)+ ",IgnoreAuto=" + GarletorDB.SQLBoolean(mIgnoreAuto) +",HoldExpire=?,CancelDate=?,CancelReason=" + VelreNix.Tables.SQLString("SdReservations","CancelReason",mCancelReason,true) +
						",Cancel_UserID=" + GarletorDB.SQLSetIdStr(mCancelByUserID) + ",MarketCategoryID=" + GarletorDB.SQLSetIdStr(mMarketCatID) +
						",ResDepositDate=?,ConfDepositDate=?,ConfPaymentdate=?,ConfDepositAmount=" + mConfDepositAmount.ToString(CultureInfo.InvariantCulture) +
						",ConfPaymentAmount=" + mConfPaymentAmount.ToString(CultureInfo.InvariantCulture) +
						",ConfDepositPercentage=" + mConfDepositPercentage.ToString(CultureInfo.InvariantCulture) + ",ConfPaymentPercentage=" + mConfPaymentPercentage.ToString(CultureInfo.InvariantCulture) + 
						",IntChecked=" + GarletorDB.SQLBoolean(mIntChecked) + ",DepositRecalc=" + GarletorDB.SQLBoolean(mDepositRecalc) + ",DepositDateType=" + mDepositDateType+
						",DepositAccType=" + mDepositAccType + ",DepositLessComm=" + GarletorDB.SQLBoolean(mDepositLessComm) + ",DepositNoDays=" + mDepositNoDays + ",ChargeMaster=" + GarletorDB.SQLBoolean(mChargeMaster) +
						",DisableMovingRooms=" + GarletorDB.SQLBoolean(DisableMovingRooms)+ ",DisableADdates=" + GarletorDB.SQLBoolean(DisableADdates)+
						",CRSFolio=" + GarletorDB.SQLSetIdStr(mCRSFolio)+
						",InternationalGroundHandler =" + VelreNix.Tables.SQLString("SdReservations","InternationalGroundHandler",mInternationalGroundHandler,true) +
						",LocalGroundHandler =" + VelreNix.Tables.SQLString("SdReservations","LocalGroundHandler",mLocalGroundHandler,true) +
						",PricePerdayChild1 =" + mPricePerDayChild1.ToString(CultureInfo.InvariantCulture) + ",PricePerdayChild2 =" + mPricePerDayChild2.ToString(CultureInfo.InvariantCulture)  +
						",PricePerdayChild3 =" + mPricePerDayChild3.ToString(CultureInfo.InvariantCulture) + ",PricePerdayExtraAdult =" + mPricePerDayExtraAdult.ToString(CultureInfo.InvariantCulture) +
						",PricePerdaySingle =" + mPricePerDaySingle.ToString(CultureInfo.InvariantCulture) + ",PricePerdayUnit =" + mPricePerDayUnit.ToString(CultureInfo.InvariantCulture) + 
						",AccomodationTotal =" + mAccommodationTotal.ToString(CultureInfo.InvariantCulture) + ",CRS_GroupID=" + mCRS_GroupID + 
						",CRS_MustCancell=" + GarletorDB.SQLBoolean(mCRS_MustCancelBooking) +
						",AutomateGroupCharges=" + GarletorDB.SQLBoolean(mAutomateGroupCharges) +
						",PricePerDaySharing=" + mPricePerDaySharing.ToString(CultureInfo.InvariantCulture) +
						",CreatedBy=" + VelreNix.Tables.SQLString("SdReservations", "CreatedBy", mCreatedBy, true) + 
						",ChannelID=" + GarletorDB.SQLSetIdStr(mChannelID) + 
						",NoChargeChild1=" + GarletorDB.SQLBoolean(mNoChargeChild1) + ",NoChargeChild2=" + GarletorDB.SQLBoolean(mNoChargeChild2) +
						",NoChargeChild3=" + GarletorDB.SQLBoolean(mNoChargeChild3) + ",NoChargeSingleAdult=" + GarletorDB.SQLBoolean(mNoChargeSingleAdult) +
						",NoChargeSharingAdult=" + GarletorDB.SQLBoolean(mNoChargeSharingAdult) + ",NoChargeExtraAdult=" + GarletorDB.SQLBoolean(mNoChargeExtraAdult) +
						",NoChargeUnitPrice=" + GarletorDB.SQLBoolean(mNoChargeUnitPrice) +
						" WHERE ReservationID=" + this.mReservationID.ToString();
				}

				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				// DateCreated is added only for an insert, because only the INSERT has a
				// placeholder for it; adding it for an update would shift every later value by one
				// position. mDateCreated takes the created value at this point, before the
				// statement runs.
				if (isNew)
				{
					mDateCreated = created;
					cmd.Parameters.Add("DateCreated", OleDbType.Date).Value = created;
				}
				// .Date drops the time of day from every stored date except HoldExpire, which
				// keeps its time so holds can expire against DateTime.Now.
				cmd.Parameters.Add("DateArrival", OleDbType.Date).Value = mDateArrival.Date;
				cmd.Parameters.Add("DateDepart", OleDbType.Date).Value = mDateDeparture.Date;
				// DateTime.MaxValue is written as DBNull. Each branch adds exactly one parameter,
				// so the positions stay aligned.
				if (mHoldExpire == DateTime.MaxValue) cmd.Parameters.Add("HoldExpire", OleDbType.Date).Value = System.DBNull.Value; else cmd.Parameters.Add("HoldExpire", OleDbType.Date).Value = mHoldExpire;
				cmd.Parameters.Add("CancelDate", OleDbType.Date).Value = mCancelDate.Date;
				cmd.Parameters.Add("ResDepositDate", OleDbType.Date).Value = mResDepositDate.Date;
 				cmd.Parameters.Add("ConfDepositDate", OleDbType.Date).Value = mConfDepositDate.Date;
				cmd.Parameters.Add("ConfPaymentDate", OleDbType.Date).Value = mConfPaymentDate.Date;

				//only save if there is no other reservation on the same product
				if (GarletorVenues.ActiveVenue != null)
				{
					// This block runs only with an active venue; without one nothing is executed
					// and false is returned. No-show bookings and full-day temporary-storage
					// bookings are written without an availability check. Every other booking is
					// written only when countReservationsOnProduct, given this reservation's ID,
					// dates, times and product, returns 0 or less.
					if (mNoShow)
					{	// NoShows don't check room availability
						toReturn = (cmd.ExecuteNonQuery()==1);
					}
					else
					{
						if (mIs24Hours)
						{
							if (this.mIsTempStorage)
							{
								toReturn = (cmd.ExecuteNonQuery()==1);
							}
							else
							{
								// Full-day bookings are checked against the product using ETA and
								// ETD.
								if (GarletorVenues.ActiveVenue.countReservationsOnProduct(con, mDateArrival, mDateDeparture, mIs24Hours, mETA, mETD, mProductID, mReservationID) <= 0)
									toReturn = (cmd.ExecuteNonQuery()==1);
							}
						}
						else
						{
							// Part-day bookings are checked against the same product using
							// StartTime and EndTime.
							if (GarletorVenues.ActiveVenue.countReservationsOnProduct(con, mDateArrival, mDateDeparture, mIs24Hours, mStartTime, mEndTime, mProductID, mReservationID) <= 0)
								toReturn = (cmd.ExecuteNonQuery()==1);
						}
					}
				}

				// Closed before the follow-up steps, each of which opens its own connection.
				con.Close();
				//===============================
				// if the item has been saved notify the listeners
				//===============================
				if (toReturn == true)
				{
					if (mBlockRoomTell != null) 
					{
						// pBlock is false only when the saved status is 2, and true for every
						// other status.
						mBlockRoomTell(mProductID, !(this.ReservationStatusID == 2));
					}

					//need to set the CRS bit to resend this reservation
					if (willAffectAvailability) setCRSStatus(mReservationID, false);
					
					// The WebUpdated reset above runs only when willChangeAvailability found a
					// relevant difference. Guest links are rewritten only after a successful
					// write, while GarletorDB.appsBookingsChanged below runs whether or not
					// anything was written.
					this.saveReservationContacts();
				}
				// app notification
				GarletorDB.appsBookingsChanged(mVenueID);	
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not save reservation",e);
			}
			return toReturn;
		}

		/// <summary>
		/// Loads a fresh copy of the reservation from the database and recalculates its deposit.
		/// forceRecalc true ignores the reservation's DepositRecalc flag. IDs of 0 or less do
		/// nothing.
		/// </summary>
		public static void recalcDeposit(int pResID, bool forceRecalc)
		{
			if (!(pResID > 0)) return;
			recalcDeposit(new BrameviaReservation(GarletorVenues.ActiveVenue, pResID), forceRecalc);
		}

		/// <summary>
		/// Recalculates only when the reservation's own DepositRecalc flag allows it.
		/// </summary>
		public static void recalcDeposit(BrameviaReservation pRes)
		{
			recalcDeposit(pRes, false);
		}

		private static void recalcDeposit(BrameviaReservation pRes, bool forceRecalc)
		{
			// Skips a null or unsaved reservation, and also a reservation whose DepositRecalc flag
			// is off unless the recalculation is forced.
			if (pRes == null || pRes.ReservationID <= 0) return;
			if (!forceRecalc) if (!pRes.DepositRecalc) return;

			// Sets the percentage, date and amount in that order, and each BrameviaDeposits call
			// receives pRes after the previous property has changed. Because the ResDepositDate
			// getter recomputes on every read, a later read returns a freshly computed date rather
			// than the one set here.
			pRes.ResDepositPercentage = BrameviaDeposits.getDepositPerc(pRes);
			pRes.ResDepositDate = BrameviaDeposits.getDepositDate(pRes);
			pRes.ResDepositAmount = BrameviaDeposits.getDepositAmount(pRes);

			// Deposits already received are added to the calculated amount: a calculated 300 with
			// 100 received stores 400. save goes through the full doSave path, including the
			// availability check, and its result is not checked.
			decimal dRec = getDepositReceived(pRes.ReservationID);
			pRes.ResDepositAmount += dRec;
			pRes.save();
		}
		/// <summary>
		/// Sums Amount over the reservation's non-cancelled deposit transactions that carry a
		/// payment type. SUM over no rows returns DBNull, which gives 0. Otherwise the scalar is
		/// cast to decimal, so the Amount column must come back as a decimal.
		/// </summary>
		private static decimal getDepositReceived (int pResID)
		{
			object sum;
			decimal dRet = 0;

			string sql;
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(pResID > 0)) return 0;

			try
			{
				con.Open();
				sql = "SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=" + pResID.ToString() + 
					" AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL "+ 
					"AND IsDeposit=" + GarletorDB.SQLBoolean(true);
				cmd = new OleDbCommand(sql, con);
				sum = cmd.ExecuteScalar();
				con.Close();

				if (!(sum == DBNull.Value))
				{
					dRet = (decimal)sum;
				}
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not calculate deposit value",e);
			}
			return dRet;
		}

		/// <summary>
		/// Returns true for a new row, or when any compared field differs from the stored row: the
		/// four guest counts, product, other and agent accounts, rate, status, arrival and
		/// departure dates, and the NoShow, IsActive, Is24Hours and IsTempStorage flags. The stored
		/// row is loaded through the constructor, so if it is missing, initialise's defaults are
		/// compared instead.
		/// </summary>
		private bool willChangeAvailability(int oldReservationID)
		{
			if (!(oldReservationID > 0)) return true;
			BrameviaReservation old = new BrameviaReservation(GarletorVenues.ActiveVenue, oldReservationID);
			if (!(old.Adults == this.Adults)) return true;
			if (!(old.Child1 == this.Child1)) return true;
			if (!(old.Child2 == this.Child2)) return true;
			if (!(old.Child3 == this.Child3)) return true;
			if (!(old.ProductID == this.ProductID)) return true;
			if (!(old.OtherAccID == this.OtherAccID)) return true;
			if (!(old.AgentID == this.AgentID)) return true;
			if (!(old.RateNameID == this.RateNameID)) return true;
			if (!(old.ReservationStatusID == this.ReservationStatusID)) return true;
			// Dates are compared by day only, so moving a departure's time of day alone does not
			// count as a change.
			if (old.DateArrival.Date != this.DateArrival.Date) return true;
			if (old.DateDeparture.Date != this.DateDeparture.Date) return true;
			if (!(old.NoShow == this.NoShow)) return true;
			if (!(old.IsActive == this.IsActive)) return true;
			if (!(old.Is24Hours == this.Is24Hours)) return true;
			if (!(old.IsTempStorage == this.IsTempStorage)) return true;
			return false;
		}

		/// <summary>
		/// Reads the guest links into two parallel lists, then builds one GarletorContact per
		/// ContactID, constructed with true as the second argument, and sets HaveAccount from the
		/// link row. Returns null when there are no links or the database is inactive. With exactly
		/// one link it also sets mContactID.
		/// </summary>
		private GarletorContact[] loadReservationContacts()
		{
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			ArrayList contactIDs = new ArrayList();
			ArrayList haveAccounts = new ArrayList();
			GarletorContact[] toReturn = null;

			if (!GarletorDB.Active) return toReturn;
			try
			{
				sqlStr = "SELECT ContactID,HaveAccount FROM SxReservationContacts WHERE ReservationID=" + this.mReservationID;
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					contactIDs.Add(GarletorDB.SQLGetId(dr, 0));
					haveAccounts.Add(dr.GetBoolean(1));
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load contacts",e);
			}

			if (contactIDs.Count > 0)
			{
				toReturn = new GarletorContact[contactIDs.Count];
				for (int i = 0; i < contactIDs.Count; i++)
				{
					toReturn[i] = new GarletorContact((int)contactIDs[i],true);
					toReturn[i].HaveAccount = Convert.ToBoolean(haveAccounts[i]);
				}
				if (toReturn.Length == 1)
				{
					mContactID = toReturn[0].ContactID;
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Replaces the stored guest links with mContacts, then calls save on each contact after
		/// the link connection is closed. When mContacts is null but mContactID is positive, a
		/// one-entry list is built from the main guest first, so that reservation still gets one
		/// link. The delete and the inserts are separate statements with no transaction around
		/// them.
		/// </summary>
		private void saveReservationContacts()
		{
			int nextLinkID = -1;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return;
			try
			{
				//========================
				// if no mContacts then make it one
				//========================
				if (mContacts == null)
					{
						if (mContactID > 0)
						{
							mContacts = new GarletorContact[1];
							mContacts[0] = new GarletorContact(mContactID,true);
						}
					}

				con.Open();
				// Every stored link for this reservation is removed before the current list is
				// inserted, so contacts dropped from mContacts lose their links.
				sqlStr = "DELETE FROM SxReservationContacts WHERE ReservationID=" + this.mReservationID;
				cmd = new OleDbCommand(sqlStr, con);
				cmd.ExecuteNonQuery();

				if (this.mContacts != null)
				{
					for (int i = 0; i < this.mContacts.Length; i++)
					{
						// Each link gets its own LinkID from the SxReservationContacts sequence.
						nextLinkID = GarletorSequence.getNextValue(con,"SxReservationContacts");
						sqlStr = "INSERT INTO SxReservationContacts (LinkID,ReservationID,ContactID,HaveAccount) VALUES (" +
							GarletorDB.SQLSetIdStr(nextLinkID) + "," + GarletorDB.SQLSetIdStr(this.mReservationID) + "," + 
							GarletorDB.SQLSetIdStr(this.mContacts[i].ContactID) + "," + GarletorDB.SQLBoolean(this.mContacts[i].HaveAccount) + ")";
						cmd = new OleDbCommand(sqlStr, con);
						cmd.ExecuteNonQuery();	
					}
				}
				con.Close();
				if (this.mContacts != null)
				{
					for (int i = 0; i < this.mContacts.Length; i++)
					{
						this.mContacts[i].save();
					}
				}
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not save contacts",e);
			}
		}

		/// <summary>
		/// Appends a contact to the in-memory list only; nothing is written until save. A contact
		/// already in the list is ignored. Otherwise the array is replaced by a copy one element
		/// longer, so references to the old array do not see the addition. For example, [5, 7] plus
		/// 9 gives a new [5, 7, 9], while [5, 7] plus 7 changes nothing.
		/// </summary>
		public void addContact(int contactID)
		{
			GarletorContact[] newContacts;
			if (!(contactID > 0)) newContacts = null;
			//first time they run - create array
			if (this.mContacts == null)
			{
				newContacts = new GarletorContact[1];
				newContacts[0] = new GarletorContact(contactID,true);
			} 
			else
			{
				//firstly we'll lets check that this contact does not already exist
				for (int i = 0; i < this.mContacts.Length; i++)
					if (this.mContacts[i].ContactID == contactID) return;
				//contact doesn't exist, create a new array
				newContacts = new GarletorContact[this.mContacts.Length + 1];
				//copy the old array to the first part of the new array
				for (int i = 0; i < this.mContacts.Length; i++)
				{
					newContacts[i] = this.mContacts[i];
				}
				//add the new value into the last part of the new array
				newContacts[this.mContacts.Length] = new GarletorContact(contactID,true);
			}			
			//now save the reference to the new array
			this.mContacts = newContacts;

			//========================================
			// Main Guest
			//========================================
			if (mContacts != null)
			{
				// Only a list of exactly one makes that contact the main guest; adding a second
				// contact leaves mContactID as it was.
				if (mContacts.Length == 1)
				{
					mContactID = mContacts[0].ContactID;
				}
			}
		}

		/// <summary>
		/// Clears only the in-memory list. On the next save, saveReservationContacts deletes the
		/// stored links and, if mContactID is positive, rebuilds a one-entry list from it.
		/// </summary>
		public void deleteAllContacts()
		{
			mContacts = null;
		}


		//========================
		// if only one contact then it is the reservation's main guest
		// so main guest ID = contactID
		//========================
		public void changeContact(int oldContactID, int newContactID)
		{
			// xfer any transactions involved based on the old and new contacts

			if (BrameviaTransaction.tranInvoicedOnBillAccount(this.mReservationID, -1, oldContactID))
			{
				// If any of the old guest's transactions are invoiced on a bill account, the user
				// is asked to cancel the invoices first and nothing else changes.
				MessageBox.Show("There are transactions that are invoiced for this guest.\nPlease cancel invoice/s first...", "Transactions Invoiced", MessageBoxButtons.OK,  MessageBoxIcon.Error);
			}
			else
			{
				// Transactions move to the new contact before newContactID is checked, so a
				// non-positive new ID still moves them and then returns with the guest list
				// unchanged.
				BrameviaTransaction.transferContactTransactions(this.mReservationID, oldContactID, newContactID);
				if (!(newContactID > 0)) return;
				GarletorContact[] newContacts;
				if (this.mContacts == null)
				{
					newContacts = new GarletorContact[1];
					newContacts[0] = new GarletorContact(newContactID,true);
				} 
				else
				{
					// The old contact is removed first. When it was the only one, removeContact
					// leaves mContacts null and the branch below starts a new one-entry list. For
					// example, [10] changed to 20 gives [20] and makes 20 the main guest, while
					// [10, 11] changed to 20 gives [11, 20].
					if (oldContactID > 0)
					{
						for (int i = 0; i < this.mContacts.Length; i++)
						{
							if (this.mContacts[i].ContactID == oldContactID)
							{
								this.removeContact(oldContactID);
								break;
							}
						}
					}

					if (this.mContacts == null)
					{
						newContacts = new GarletorContact[1];
						newContacts[0] = new GarletorContact(newContactID,true);
					} 
					else
					{
						//firstly we'll lets check that this contact does not already exist
						for (int i = 0; i < this.mContacts.Length; i++)
							if (this.mContacts[i].ContactID == newContactID) 
								return;

						//contact doesn't exist, create a new array
						newContacts = new GarletorContact[this.mContacts.Length + 1];
						//copy the old array to the first part of the new array
						for (int i = 0; i < this.mContacts.Length; i++)
						{
							newContacts[i] = this.mContacts[i];
						}
						//add the new value into the last part of the new array
						newContacts[this.mContacts.Length] = new GarletorContact(newContactID,true);
					}
				}			

				//now save the reference to the new array
				this.mContacts = newContacts;

				//========================================
				// Main Guest
				//========================================
				if (mContacts != null)
				{
					if (mContacts.Length == 1)
					{
						mContactID = mContacts[0].ContactID;
					}
				}
			}

		}

		/// <summary>
		/// Removes a contact from the in-memory list by copying the others into an array one
		/// element shorter, so the contact is expected to be in the list. A one-entry list becomes
		/// null whatever ID is passed. For example, [5, 7, 9] without 7 gives [5, 9]. mContactID is
		/// not changed here.
		/// </summary>
		public void removeContact(int contactID)
		{
			int newIndex=0;
			GarletorContact[] newContacts;
			if (!(contactID > 0)) newContacts = null;

			//no contacts? - Get outta here!
			if (this.mContacts == null) return;
			//only one contact?  we must delete the whole list then!
			if (this.mContacts.Length == 1) 
			{
				newContacts=null;
			}
				//create new array
			else
			{
				newContacts = new GarletorContact[this.mContacts.Length - 1];
				for (int i = 0; i < this.mContacts.Length; i++)
				{
					if (this.mContacts[i].ContactID != contactID)
					{
						newContacts[newIndex] = this.mContacts[i];
						newIndex++;
					}
				}
			}
			//now save the reference to the new array
			this.mContacts = newContacts;
		}

		/// <summary>
		/// Counts the active, non cancelled and non transferred accommodation
		/// transactions of the given reservation in the active venue.
		/// </summary>
		/// <returns></returns>
		public int getActiveAccomTransactions(int pResID)
		{
			// The filter is handed as a join-and-where fragment to GarletorDB.countRows, which
			// builds the rest of the query. Only transactions whose product type has
			// ProductTypeType 0 are counted.
			string totalDueQS;

			totalDueQS = " INNER JOIN GarletorProducts ON SdTransactions.ProductID=GarletorProducts.ProductID" +
				" INNER JOIN GarletorProductTypes ON GarletorProducts.ProductTypeID=GarletorProductTypes.ProductTypeID" +
				" WHERE GarletorProductTypes.ProductTypeType=" + 0 + " AND SdTransactions.ReservationID=" + pResID +
				" AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.VenueID=" + GarletorVenues.ActiveVenueID +
				" AND SdTransactions.IsTransferred=" + GarletorDB.SQLBoolean(false) +
				" AND SdTransactions.Cancel_TransactionID IS NULL";
			return GarletorDB.countRows("SdTransactions", totalDueQS);
		}

		/// <summary>
		/// Get the name of the group that this reservation belongs to
		/// </summary>
		/// <returns></returns>
		public string getGroupName(int pGroupFolio)
		{
			// Returns the trimmed GroupName of the first row found with this Group_ReservationID,
			// which need not be the master. Returns "" for a non-positive folio, an inactive
			// database, no row or a null name.
			string toReturn = "";
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(pGroupFolio > 0)) return "";
			if (!GarletorDB.Active) return "";
			try
			{
				sqlStr = "SELECT GroupName FROM SdReservations WHERE Group_ReservationID=" + pGroupFolio.ToString();
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					if (dr.IsDBNull(0))
					{
						toReturn = "";
					}
					else
					{
						toReturn = dr.GetString(0).Trim();
					}
				}
				dr.Close();
				con.Close();
			}
			catch
			{
				con.Close();
				throw;
			}
			return toReturn;
		}

		/// <summary>
		/// Get the group reservation ID of the group that this reservation belongs to
		/// </summary>
		/// <returns></returns>
		public static int getGroupID(int resID)
		{
			// Returns -1 for a non-positive ID, an inactive database or no row; otherwise the
			// stored group ID as read by SQLGetId.
			int toReturn = -1;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(resID > 0)) return -1;
			if (!GarletorDB.Active) return -1;
			try
			{
				sqlStr = "SELECT Group_ReservationID FROM SdReservations WHERE ReservationID=" + resID;
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn = GarletorDB.SQLGetId(dr, 0);
				}
				dr.Close();
				con.Close();
			}
			catch
			{
				con.Close();
				throw;
			}
			return toReturn;
		}
		/// <summary>
		/// Get all the guests for today, or that arrive later today and will be here tonight
		/// </summary>
		/// <returns></returns>
		public static DataSet getTodaysGuests(DateTime today)
		{
			// Fills one "Contacts" table with the active venue's active reservations at status 2
			// on any date, plus those at status 1 arriving on the given date. The LEFT JOINs keep
			// a reservation even when it has no contact or title. The two "?" values are bound by
			// position, venue first and then the date, and Fill opens and closes the connection
			// itself.
			DataSet todayGuests = new DataSet("Contacts");	
			OleDbDataAdapter adap;
			OleDbConnection con = GarletorDB.newConnection();
			string sqlStr;

			sqlStr = "select t1.ReservationStatusID, t1.DateDepart, c.ContactID, c.FirstName, c.LastName, d.name " +
				"AS Title " +
				"from SdReservations t1 "+
				" LEFT JOIN SdContacts c ON c.ContactID = t1.ContactID" +
				" LEFT JOIN GarletorTitles d ON d.TitleID = c.TitleID" +
				" WHERE t1.VenueID = ? AND t1.IsActive=" + GarletorDB.SQLBoolean(true) +
				" AND (t1.ReservationStatusID=" + 2 + " OR (t1.ReservationStatusID=" + 
				1 + " AND t1.DateArrival = ?))";

			todayGuests.Tables.Add("Contacts");
			adap = new OleDbDataAdapter(sqlStr, con);
			
			// add used parameters, assigning values being used
			adap.SelectCommand.Parameters.Add("venue", OleDbType.Integer).Value = GarletorVenues.ActiveVenueID;
			adap.SelectCommand.Parameters.Add("today", OleDbType.Date).Value = today.Date;

			adap.Fill(todayGuests.Tables["Contacts"]);

			return todayGuests;
		}

		/// <summary>
		/// Uses the same query shape as getTodaysGuests but returns a plain DataTable, adds
		/// ReservationID and DateArrival, and widens the date test to every arrival on or after the
		/// given date.
		/// </summary>
		public static DataTable GetGuests(DateTime today)
		{
			DataTable guests = new DataTable("Guests");
			OleDbDataAdapter adap;
			OleDbConnection con = GarletorDB.newConnection();
			string sqlStr;

			sqlStr = "select t1.ReservationID, t1.ReservationStatusID, t1.DateArrival, t1.DateDepart, c.ContactID, c.FirstName, c.LastName, d.name " +
				"AS Title " +
				"from SdReservations t1 "+
				" LEFT JOIN SdContacts c ON c.ContactID = t1.ContactID" +
				" LEFT JOIN GarletorTitles d ON d.TitleID = c.TitleID" +
				" WHERE t1.VenueID = ? AND t1.IsActive=" + GarletorDB.SQLBoolean(true) +
				" AND (t1.ReservationStatusID=" + 2 + " OR t1.DateArrival >= ?)";

			adap = new OleDbDataAdapter(sqlStr, con);

			// add used parameters, assigning values being used
			adap.SelectCommand.Parameters.Add("venue", OleDbType.Integer).Value = GarletorVenues.ActiveVenueID;
			adap.SelectCommand.Parameters.Add("today", OleDbType.Date).Value = today.Date;

			adap.Fill(guests);

			return guests;
		}

		/// <summary>
		/// Get the name of the account responsible for paying this reservation
		/// </summary>
		/// <returns></returns>
		public static string getPayRespName(int pResID)
		{
			// Returns the name of the primary agent account. The inner join yields no row, and so
			// "", when the reservation has no agent account.
			string toReturn = "";
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return "";
			try
			{
				sqlStr = "SELECT Name FROM SdReservations INNER JOIN SdAccounts ON SdReservations.Agent_AccountID=SdAccounts.AccountID WHERE ReservationID = " + 
					pResID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn = dr.IsDBNull(0) ? "" : dr.GetString(0).Trim();
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the account details", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Joins the trimmed first and last names with a space, so "Ann" and "Lee" give "Ann Lee".
		/// Returns "" when the reservation has no matching contact.
		/// </summary>
		public static string getGuestName(int pResID)
		{
			string toReturn = "";
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return "";
			try
			{
				sqlStr = "SELECT Firstname,Lastname FROM SdReservations INNER JOIN SdContacts ON SdReservations.ContactID=SdContacts.ContactID WHERE ReservationID = " + 
							pResID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn = dr.IsDBNull(0) ? "" : dr.GetString(0).Trim();
					toReturn += dr.IsDBNull(1) ? "" : " " + dr.GetString(1).Trim();
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the guest details", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Sets Agent_AccountID on every reservation that shares the conference ID, whether active
		/// or not.
		/// </summary>
		public static void setAllPayRespID(int confID, int payRespID)
		{
			string sqlStr = "";
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "UPDATE SdReservations SET Agent_AccountID=" + GarletorDB.SQLSetIdStr(payRespID) +
					" WHERE Conf_ReservationID=" + confID;
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the reservation responsibility", e);
			}
		}

		/// <summary>
		/// Works on the caller's connection, which must already be open, and leaves it open; a null
		/// or closed connection returns without doing anything. On failure it closes the caller's
		/// connection before throwing.
		/// </summary>
		public static void setWebChecked(int resID, OleDbConnection SQLcon)
		{
			string sqlStr = "";
			if (SQLcon == null) return;
			if (SQLcon.State != ConnectionState.Open) return;
			try
			{
				sqlStr = "UPDATE SdReservations SET IntChecked=" + GarletorDB.SQLBoolean(true)+
					" WHERE ReservationID=" + resID;
				OleDbCommand cmd = new OleDbCommand(sqlStr, SQLcon);
				cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				SQLcon.Close();
				throw new Exception("Could not change the web reservation", e);
			}
		}

		/// <summary>
		/// Updates only the database row; a loaded instance keeps its old CommissionRecalc until it
		/// is reloaded.
		/// </summary>
		public static void setCommissionRecalc(int resID, bool mayRecalc)
		{
			string sqlStr = "";
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "UPDATE SdReservations SET CommissionRecalc=" + GarletorDB.SQLBoolean(mayRecalc) +
					" WHERE ReservationID=" + resID;
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the commission setting for the reservation", e);
			}
		}

		/// <summary>
		/// Get the reservationID of the group that this reservation belongs to
		/// </summary>
		/// <returns></returns>
		public static int isGroupBooking(int pResID)
		{
			// Returns 0 when the database is inactive or the reservation is missing, -1 when its
			// Group_ReservationID is null, and otherwise that group ID. getGroupID uses -1 for a
			// missing row instead.
			int toReturn = 0;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return 0;
			try
			{
				sqlStr = "SELECT Group_ReservationID FROM SdReservations WHERE ReservationID = " + pResID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the guest details", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Gets the query string that can be used to select reservations
		/// </summary>
		/// <returns></returns>
		private static string getQueryString()
		{
			// The column order here defines the ordinals that doLoad reads. ResDepositDate, at
			// ordinal 84, is read into mResDepositDate. TOP
			// 1 means a WebGUID shared by several rows loads only the first.
			string sql = "SELECT TOP 1 ReservationID,ReservationTypeID,VenueID,ContactID,Other_AccountID,Agent_AccountID,Group_ReservationID,UserID,"+
				"ProductID,ReferalID,RateNameID,ReservationStatusID,DateCreated,DateArrival,DateDepart,Adults,Child1,Child2,Child3,DepositAmount,GroupName,"+
				"VATRegNo,WebResNumber,Attention,Voucher,Remarks,ETA,ETD,DepositPercentage,SpecialColor,TempStorage,ColForeR,ColForeG,ColForeB,"+
				"ColBackR,ColBackG,ColBackB,StartTime,EndTime,IsActive" +
				",Is24Hours,AgentAsked,GuestPays,IsConverted,IgnoreAuto,Account_ContactID,CancelDate,CancelReason,"+
				"Cancel_UserID,NoMove,UserField1,UserField2,UserField3,MarketCategoryID,Conf_ReservationID,IsConfRoom,IsTentative,ConferenceTypeID," +
				"IsConference,CommRecalc,ConfDepositDate,ConfPaymentdate,ConfDepositAmount,ConfPaymentAmount,ConfDepositPercentage," +
				"ConfPaymentPercentage,IntChecked,DepositRecalc,Payment_ContactID,BalanceGuest,BalanceCompany,Responsible_UserID,WebGUIDno,WebGroupGUIDno,"+
				"HoldExpire,DepositDateType,DepositAccType,DepositLessComm,DepositNoDays,ChargeMaster,ReservationReasonID,NoShow,AcceptPrice,"+
				"CommissionRecalc,ResDepositDate,DisableMovingRooms,DisableADdates,CRSFolio,"+
				"InternationalGroundHandler,LocalGroundHandler,PricePerdayChild1,PricePerdayChild2,PricePerdayChild3," +
				"PricePerdayExtraAdult,PricePerdaySingle,PricePerdayUnit,AccomodationTotal,Agent2_AccountID,CRS_GroupID," +
				"CRS_MustCancell,AutomateGroupCharges,PricePerDaySharing," +
				"CreatedBy,ChannelID,NoChargeChild1,NoChargeChild2,NoChargeChild3,NoChargeSingleAdult,NoChargeSharingAdult," +
				"NoChargeExtraAdult,NoChargeUnitPrice";
			// Lists 111 columns, ordinals 0 to 110, with no FROM clause; callers append FROM and
			// WHERE. doLoad reads by position, so a new column belongs at the end here with a
			// matching read of the next ordinal in doLoad.
			return sql;
		}

		/// <summary>
		/// Gets the query string that can be used to select a reservation based on its ID
		/// </summary>
		/// <param name="pResID"></param>
		/// <returns></returns>
		public static string selectQueryString(int pResID)
		{
			// Used by load(int); the ID is appended as a plain number.
			return getQueryString() + " FROM SdReservations WHERE ReservationID=" + pResID.ToString();
		}

		/// <summary>
		/// Gets the query string that can be used to select reservations based on their web guid
		/// </summary>
		public static string selectQueryString(Guid pWebGUID)
		{
			// Used by load(Guid). The GUID is quoted in its default string form, which is the form
			// doSave writes to WebGUIDno.
			return getQueryString() + " FROM SdReservations WHERE WebGUIDno='" + pWebGUID.ToString() + "'";
		}

		/// <summary>
		/// Gets the reservationID  of a conference with the given conferene ID
		/// </summary>
		public static int getConferenceReservationID(int ConfResID)
		{
			// The conference master is the row with this Conf_ReservationID and IsConference set.
			// If several rows match, the last one read wins; -1 is returned when none match.
			int resID = -1;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT ReservationID FROM SdReservations WHERE Conf_ReservationID=" + ConfResID + " AND IsConference=" + GarletorDB.SQLBoolean(true);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					resID = GarletorDB.SQLGetId(dr, 0);
				}
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get reservationID",e);
			}
			return resID;
		}


		/// <summary>
		/// Gets the reservations conference type that applies to the group that this reservation
		/// is a member of
		/// </summary>
		/// <param name="ConfResID"></param>
		/// <returns></returns>
		public static int getConferenceTypeID(int ConfResID)
		{
			// Performs the same lookup as getConferenceReservationID but returns the master's
			// ConferenceTypeID; the local named resID holds that type ID.
			int resID = -1;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT ConferenceTypeID FROM SdReservations WHERE Conf_ReservationID=" + ConfResID + " AND IsConference=" + GarletorDB.SQLBoolean(true);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					resID = GarletorDB.SQLGetId(dr, 0);
				}
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get Conference Type ID",e);
			}
			return resID;
		}

		/// <summary>
		/// Sums Amount over the conference's non-cancelled transactions in the active venue that
		/// have no payment type, which leaves payments out. An empty SUM returns DBNull, which
		/// gives 0.
		/// </summary>
		public static decimal calcChargesOnConference(int confID)
		{
			object sum;
			decimal dRet = 0;

			string sql;
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(confID > 0)) return 0;

			try
			{
				con.Open();
				sql = "SELECT SUM(Amount) FROM SdTransactions WHERE Conf_ReservationID=" + confID.ToString() +
					" AND VenueID=" + GarletorVenues.ActiveVenueID.ToString() + 
					" AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NULL";
				cmd = new OleDbCommand(sql, con);
				sum = cmd.ExecuteScalar();
				con.Close();

				if (!(sum == DBNull.Value))
				{
					dRet = (decimal)sum;
				}
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not calculate value",e);
			}
			return dRet;
		}

		//=============================
		// Make static so it can be used by the conference manager
		//=============================
		public static string getConferenceName(int pConfID)
		{
			// Returns GroupName, untrimmed, from the first row with this conference ID. Returns ""
			// for a non-positive ID, an inactive database, no row or a null name.
			string toReturn = "";
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(pConfID > 0)) return "";
			if (!GarletorDB.Active) return "";
			try
			{
				sqlStr = "SELECT GroupName FROM SdReservations WHERE Conf_ReservationID=" + pConfID.ToString();
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn = dr.IsDBNull(0) ? "" : dr.GetString(0);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get name",e);
			}
			return toReturn;
		
		}

		/// <summary>
		/// Returns the raw stored RateNameID, without the venue default that the RateNameID
		/// property applies, or -1 when the row is missing.
		/// </summary>
		public static int getRateNameID(int reservationID)
		{
			int toRet = -1;

			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT RateNameID FROM SdReservations WHERE ReservationID=" + reservationID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					toRet = GarletorDB.SQLGetId(dr, 0);
				}
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get RateNameID",e);
			}

			return toRet;
		}

		/// <summary>
		/// Returns the stored ProductID, or -1 when the row is missing.
		/// </summary>
		public static int getProductID(int reservationID)
		{
			int toRet = -1;

			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT productID FROM SdReservations WHERE ReservationID=" + reservationID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					toRet = GarletorDB.SQLGetId(dr, 0);
				}
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not see if converted",e);
			}

			return toRet;
		}

		/// <summary>
		/// Returns true when the row is missing, because the default is replaced only by a row that
		/// is read.
		/// </summary>
		public static bool getIsActiveStatus(int reservationID)
		{
			bool toRet = true;

			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT IsActive FROM SdReservations WHERE ReservationID=" + reservationID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					toRet = dr.GetBoolean(0);
				}
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Good not see if converted",e);
			}

			return toRet;
		}


		/// <summary>
		/// Cancels all conference reservations made with the same conference reservation ID
		/// as this one
		/// </summary>
		public void cancelConference()
		{
			// Marks every reservation with this instance's conference ID inactive, with today's
			// date as the cancel date, the active user as the cancelling user and the fixed reason
			// "Conference Cancelled". Works only in the database: this instance's fields, the CRS
			// flags and the evBlockRoomTell handlers are untouched. GarletorUsers.ActiveUser must
			// be set.
			if (!GarletorDB.Active) return;
			if (!(this.mConfResID > 0)) return;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET IsActive=" + GarletorDB.SQLBoolean(false) + 
					",CancelDate=?" + ",Cancel_UserID=" + GarletorUsers.ActiveUser.UserID + ",CancelReason=" + 
					GarletorDB.SQLString("Conference Cancelled",true) + " WHERE Conf_ReservationID=" + this.mConfResID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("CancelDate", OleDbType.Date).Value = DateTime.Now.Date;
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not cancel conference reservations",e);
			}
		}

		/// <summary>
		/// Does the same as the other overload, with the cancel reason supplied by the caller.
		/// </summary>
		public void cancelConference(string reason)
		{
			if (!GarletorDB.Active) return;
			if (!(this.mConfResID > 0)) return;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET IsActive=" + GarletorDB.SQLBoolean(false) + 
					",CancelDate=?" + ",Cancel_UserID=" + GarletorUsers.ActiveUser.UserID + ",CancelReason=" + 
					GarletorDB.SQLString(reason,true) + " WHERE Conf_ReservationID=" + this.mConfResID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("CancelDate", OleDbType.Date).Value = DateTime.Now.Date;
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not cancel conference reservations",e);
			}
		}


		

		/// <summary>
		/// Checks each of the conference reservations in a given conference reservation folio.
		/// Returns a vector of productID's for any of the reservations in the conference that
		/// could not be reactivated because the product was taken.
		/// This way the conference is only reactivated if all the products are currently available
		/// </summary>
		public int[] restoreConference(int confID)
		{
			
			// Reactivates a conference's reservations one by one. The master row, which has
			// IsConference set, is always reactivated. Every other row is reactivated only when
			// its product is free in the array returned by countReservationsOnAllProducts;
			// otherwise its ProductID is added to the returned array. Returns null when nothing
			// conflicted or confID is not positive. Each reactivation goes through save, which
			// runs doSave's own availability check as well.
			int[] hasConflict = null;
			int[] productUnavailable = null;
			if (!(confID > 0)) return hasConflict;

			BrameviaReservation[] confRes = this.getConfResers(confID);
			if (confRes != null)
			{

				for (int i = 0; i < confRes.Length; i++)
				{
					// Computed separately for each reservation, using that reservation's dates,
					// times and ID. A null array leaves a non-master row neither reactivated nor
					// reported.
					productUnavailable=GarletorVenues.ActiveVenue.countReservationsOnAllProducts(confRes[i].DateArrival, confRes[i].DateDeparture, confRes[i].Is24Hours, confRes[i].StartTime, confRes[i].EndTime, confRes[i].ReservationID);

					//Conference Room
					if (!confRes[i].IsConference)
					{
						if (productUnavailable != null)
						{
							// The availability array is indexed in the same order as
							// BrameviaProducts.mProducts.
							for (int x = 0; x < BrameviaProducts.mProducts.Length; x++) 
							{
								if (BrameviaProducts.mProducts[x].ProductID == confRes[i].ProductID)
								{
									// A 0 at the product's position means the product is free. Any
									// other value adds the ProductID to the conflict array and
									// leaves that reservation inactive.
									if (productUnavailable[x] == 0)
									{
										//product available
										confRes[i].IsActive = true; confRes[i].save();
									}
									else
									{
										addResIDToResIDArray(confRes[i].ProductID, ref hasConflict);
									}
								}

							}
						}
					}
					else 
						// Parent Conf record
					{
						confRes[i].IsActive = true;
						confRes[i].save();
					}

				}
			}
			return hasConflict;
		}

		//========================
		// The ad dates' lock
		// These 2 methods found in reservation manager event
		//========================
		public static bool IsDatesLockedFromConferences(int ConfferenceId)
		{
			// Reads DisableADdates from the first conference master row found; returns false when
			// there is no master row.
			bool toRet = false;
			string sqlStr = "SELECT DisableADdates From SdReservations Where Conf_ReservationID = " + ConfferenceId.ToString() +
				" AND IsConference = " +  GarletorDB.SQLBoolean(true);

			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = Convert.ToBoolean(dr[0]);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the conference details", e);
			}

			return toRet;
		}
		/// <summary>
		/// Reads DisableMovingRooms from the conference master in the same way, returning false
		/// when there is no master row.
		/// </summary>
		public static bool IsRoomsLocked(int ConfferenceId)
		{
			bool toRet = false;
			string sqlStr = "SELECT DisableMovingRooms FROM SdReservations WHERE Conf_ReservationID = " + ConfferenceId.ToString() +
				" AND IsConference = " +  GarletorDB.SQLBoolean(true);

			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = Convert.ToBoolean(dr[0]);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the conference details", e);
			}

			return toRet;
		}
		/// <summary>
		/// Gets all of the reservations that make up the conference that has been made with the given ID
		/// There should only ever be one conferenceResID that matches one conferenceReservation
		/// </summary>
		/// <param name="confID"></param>
		public BrameviaReservation[] getConfResers(int confID)
		{
			// Loads every reservation with this conference ID, active or not, as full instances in
			// reader order. Each constructor opens its own connection while this reader is still
			// open. Returns null for a non-positive ID or when no rows match.
			BrameviaReservation[] confResers = null;
			BrameviaReservation confRes = null;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(confID > 0)) return confResers;
			try
			{
				sqlStr = "SELECT ReservationID FROM SdReservations WHERE Conf_ReservationID=" + confID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					//now load the reservation and add it to the vector
					confRes = new BrameviaReservation(GarletorVenues.ActiveVenue, GarletorDB.SQLGetId(dr, 0));
					this.addGroupRes(confRes, ref confResers);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the reservation details", e);
			}
			return confResers;
		}

		/// <summary>
		/// Fills the ref arguments from the reservation's row. With no row they keep the caller's
		/// values, and with several rows the last one wins.
		/// </summary>
		public void getGroupResDetails(int resID, ref int productID, ref bool is24Hours, ref string startTime, ref string endTime)
		{
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT ProductID,Is24Hours,StartTime,EndTime FROM SdReservations WHERE ReservationID=" + 
				resID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					productID =  GarletorDB.SQLGetId(dr, 0);
					is24Hours = dr.GetBoolean(1);
					startTime = GarletorDB.SQLGetString(dr,2);
					endTime = GarletorDB.SQLGetString(dr,3);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the reservation details", e);
			}
		
		}

		/// <summary>
		/// Gets all the reservations that make up the group booking
		/// of which this reservation is a member.
		/// If this reservation is the top row of the group then
		/// reservation.groupReservationFolio will be set to the same
		/// value as reservation.reservationID.
		/// Top row = master.
		/// All other rows are detail of the master
		/// The master holds the group name.
		/// The groups have to abide to a couple of rules
		/// mainly that they can't change date, set a product for a room, etc.
		/// </summary>
		public BrameviaReservation[] getGroupResers(BrameviaReservation res)
		{
			// Loads every active member of the given reservation's group as full instances,
			// including the master and res itself when they are active. Returns null when the
			// folio is not positive or nothing matches.
			BrameviaReservation[] groupResers = null;
			BrameviaReservation groupRes = null;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!(res.GroupReservationFolio > 0)) return groupResers;
			try
			{
				sqlStr = "SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=" + res.GroupReservationFolio + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					//now load the reservation and add it to the vector
					groupRes = new BrameviaReservation(GarletorVenues.ActiveVenue, GarletorDB.SQLGetId(dr, 0));
					this.addGroupRes(groupRes, ref groupResers);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load the reservation details", e);
			}
			return groupResers;
		}

		/// <summary>
		/// Appends by copying into a new array one element longer and replacing the caller's
		/// reference through ref, so building a group of n members copies the array n times.
		/// Starting from null gives a one-element array.
		/// </summary>
		private void addGroupRes(BrameviaReservation res, ref BrameviaReservation[] group)
		{

			BrameviaReservation[] result = null;
			if (group == null)
			{
				group = new BrameviaReservation[1];
				group[0] = res;
			}
			else
			{
				result = new BrameviaReservation[group.Length + 1];
				for (int i = 0; i < group.Length; i++)
				{
					result[i] = group[i];
				}
				result[group.Length] = res;
			}
			if (result != null) group =  result;
		}

		/// <summary>
		/// Change default allocation
		/// </summary>
		/// <param name="groupResID"></param>
		/// <param name="pChargeMaster"></param>
		/// <returns></returns>
		public static bool changeGroupAllocation(int groupResID, bool pChargeMaster)
		{
			// Sets ChargeMaster on every active member of the group; returns true when at least
			// one row changed.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET ChargeMaster=" + GarletorDB.SQLBoolean(pChargeMaster) +
					" WHERE Group_ReservationID=" + groupResID + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change allocation for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change group name
		/// </summary>
		/// <param name="groupResID"></param>
		/// <param name="groupName"></param>
		/// <returns></returns>
		public static bool changeGroupName(int groupResID, string groupName)
		{
			// Renames every active member of the group, the master included; returns true when at
			// least one row changed.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET GroupName=" + VelreNix.Tables.SQLString("SdReservations", "GroupName", groupName, true) +
					" WHERE Group_ReservationID=" + groupResID +
					" AND IsActive=" + GarletorDB.SQLBoolean(true);
					
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change name for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change group colours
		/// </summary>
		public static bool changeGroupColor(int groupResID, bool specialColor, Color foreColor, Color backColor)
		{
			// Sets the colour flag and six channels on every active member; only the R, G and B of
			// each colour are written.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET SpecialColor=" + GarletorDB.SQLBoolean(specialColor) + 
					",ColForeR=" + foreColor.R.ToString() + ",ColForeG=" + foreColor.G.ToString() + ",ColForeB=" + foreColor.B.ToString() +
					",ColBackR=" + backColor.R.ToString() + ",ColBackG=" + backColor.G.ToString() + ",ColBackB=" + backColor.B.ToString() +
					" WHERE Group_ReservationID=" + groupResID +
					" AND IsActive=" + GarletorDB.SQLBoolean(true);
					
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change name for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change voucher no
		/// </summary>
		/// <param name="groupResID"></param>
		/// <param name="pVoucher"></param>
		/// <returns></returns>
		public static bool changeGroupVoucher(int groupResID, string pVoucher)
		{
			// Sets Voucher on every active member of the group; returns true when at least one row
			// changed.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET Voucher=" + VelreNix.Tables.SQLString("SdReservations","Voucher", pVoucher, true) +
					" WHERE Group_ReservationID=" + groupResID +
					" AND IsActive=" + GarletorDB.SQLBoolean(true);
					
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change voucher for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change group reservation status
		/// </summary>
		/// <returns></returns>
		public static bool changeReservationStatus(int resID, int groupResID, int statusID)
		{
			// Sets the status on every other active member of the group; the row resID itself is
			// excluded.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET ReservationStatusID=" + GarletorDB.SQLSetIdStr(statusID) +
					" WHERE Group_ReservationID=" + groupResID + " AND ReservationID<>" +
					resID + " AND IsActive=" + GarletorDB.SQLBoolean(true);
					
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change details for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change group details
		/// </summary>
		/// <param name="resID"></param>
		/// <param name="groupResID"></param>
		/// <param name="field"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public bool changeGroupVals(int resID, int groupResID, string field, int val, bool change)
		{
			// Sets the named column to val, through SQLSetIdStr, on every other active group
			// member. field is placed in the SQL as the column name exactly as given, so it must
			// be an existing SdReservations column. When change is true, AgentAsked is also set on
			// those rows.
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				//==============================
				// Field agent asked used for remarks in CRS
				//==============================
				if (change)
				{
					sqlStr = "UPDATE SdReservations SET " + field + "=" + GarletorDB.SQLSetIdStr(val) +
						",AgentAsked=" + GarletorDB.SQLBoolean(true)+
						" WHERE Group_ReservationID=" + groupResID + 
						" AND ReservationID<>" + resID + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				}
				else
				{
					sqlStr = "UPDATE SdReservations SET " + field + "=" + GarletorDB.SQLSetIdStr(val) +
						" WHERE Group_ReservationID=" + groupResID + 
						" AND ReservationID<>" + resID + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				}

				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change details for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Change group details -> noShow
		/// </summary>
		/// <param name="resID"></param>
		/// <param name="groupResID"></param>
		/// <param name="isNoShow"></param>
		/// <returns></returns>
		public bool changeGroupNoShow(int resID, int groupResID, bool isNoShow)
		{
			// Non-positive IDs return false without a query. Otherwise sets NoShow on every other
			// active member and returns true when at least one row changed.
			bool toReturn = false;
			if (!(resID > 0)) return false;
			if (!(groupResID > 0)) return false;

			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET NoShow=" + GarletorDB.SQLBoolean(isNoShow) +
					" WHERE Group_ReservationID=" + groupResID + 
					" AND ReservationID<>" + resID + " AND IsActive=" + GarletorDB.SQLBoolean(true);
					
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change details for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Sets IsTentative on the other active members in the same way, but without the ID checks.
		/// </summary>
		public bool changeGroupTentative(int resID, int groupResID, bool isTentative)
		{
			bool toReturn = false;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET IsTentative=" + GarletorDB.SQLBoolean(isTentative) +
					" WHERE Group_ReservationID=" + groupResID + 
					" AND ReservationID<>" + resID + " AND IsActive=" + GarletorDB.SQLBoolean(true);

				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				toReturn = (cmd.ExecuteNonQuery() > 0);
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change details for this group", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Get reservation status ID.
		/// </summary>
		public int getReservationStatus(int resID)
		{
			// Returns 0 when the database is inactive or the row is missing, and -1 when the
			// status is null.
			int toRet=0;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return 0;
			try
			{
				sqlStr = "SELECT ReservationStatusID FROM SdReservations WHERE ReservationID=" + resID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get the reservation status", e);
			}
			return toRet;
		}

		/// <summary>
		/// Returns true if there are any transactions in this
		/// reservation that should be refunded (ie amounts offset
		/// internally).
		/// This is to determine if refunds happen when a reservation
		/// is cancelled or not
		/// </summary>
		public static bool checkRefund(int resID)
		{
			// The fragment selects the venue's own account rows on this reservation that are not
			// cancelled, with a HAVING test on a non-zero Amount sum. It is handed to
			// GarletorDB.countRows, and any count above 0 gives true. An active venue is needed
			// for its AccountID.
			string sqlStr;
			sqlStr = " INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID=" + GarletorVenues.ActiveVenue.AccountID + 
				" AND SdTransactions.ReservationID=" + resID + 
				" HAVING SUM(SdTransactions.Amount) <> 0";

			return GarletorDB.countRows("SdTransactions", sqlStr) > 0;
		}

		/// <summary>
		/// check if a group has any charges on it.
		/// </summary>
		/// <param name="resID"></param>
		/// <returns></returns>
		public static bool checkGroupResCharges(int resID)
		{
			// Returns true when the reservation has at least one non-cancelled transaction of any
			// kind.
			bool toReturn = true;
			int count = 0;

			count = GarletorDB.countRows("SdTransactions", " WHERE ReservationID=" + resID + " AND Cancel_TransactionID IS NULL");

			if (!(count > 0)) toReturn = false;
			return toReturn;
		}

		/// <summary>
		/// Returns true if the Contact in question has already stayed at the hotel.
		/// Used to determine if rates should be visible or not
		/// </summary>
		/// <param name="contactID"></param>
		/// <returns></returns>
		public static bool checkReturningGuest(int contactID)
		{
			// Counts every active reservation of the contact with no date or status filter, so the
			// current booking counts too when it is active.
			bool toReturn = true;
			int count = 0;
			count = GarletorDB.countRows("SdReservations", " WHERE ContactID=" + 
				contactID + " AND IsActive=" + GarletorDB.SQLBoolean(true));
			if (!(count > 0)) toReturn = false;
			return toReturn;
		}

		/// <summary>
		/// Returns weather the group reservation id is 24Hour
		/// </summary>
		/// <param name="groupResID"></param>
		/// <returns></returns>
		public static bool groupIs24Hours(int groupResID)
		{
			// Reads Is24Hours from the row whose ReservationID is the given group ID, which is the
			// group's master. Returns true when the row is missing or the value is null.
			bool toReturn=true;
			string sqlStr;
			OleDbCommand cmd;
			object val=null;
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "SELECT Is24Hours FROM SdReservations WHERE ReservationID=" + groupResID;
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				val=cmd.ExecuteScalar();
				if ((val != System.DBNull.Value ) && (val != null)) toReturn = (bool)val;
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get 24 Hour value",e);
			}
			return toReturn;
		}

		/// <summary>
		/// Returns the reservation's departure date, or DateTime.Now when the row is missing or the
		/// date is null.
		/// </summary>
		public static DateTime getDepartureDate(int resID)
		{
			DateTime toRet=DateTime.Now;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT DateDepart FROM SdReservations WHERE ReservationID=" + resID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = dr.IsDBNull(0) ? DateTime.Now : dr.GetDateTime(0);
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get the reservation status", e);
			}
			return toRet;
		}
		/// <summary>
		/// Finds the active reservation occupying the product on the given date: one that arrived
		/// on or before that date and departs after it, with both "?" bound to the same date. For a
		/// stay from day 10 to day 13, day 12 matches and day 13 does not. Returns DateTime.Now
		/// when nothing matches; with several matches, the first row read is used.
		/// </summary>
		public static DateTime getArrivalDate(int pProductID, DateTime pDateEffective)
		{
			DateTime toRet=DateTime.Now;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				//======================================
				// if a 24 hour room you cannot book thru transfer rates in a non full day reservation
				// Moved because of auto transfers.
				//======================================

				sqlStr = "SELECT DateArrival FROM SdReservations WHERE ProductID=" + pProductID.ToString() +
					" AND DateDepart>? AND DateArrival<=? AND IsActive=" + GarletorDB.SQLBoolean(true);

				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("DateEffective", OleDbType.Date).Value = pDateEffective.Date;
				cmd.Parameters.Add("DateEffective", OleDbType.Date).Value = pDateEffective.Date;

				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = dr.IsDBNull(0) ? DateTime.Now : dr.GetDateTime(0);
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get the reservation date", e);
			}
			return toRet;
		}
		/// <summary>
		/// Uses the same occupancy test as getArrivalDate and returns that reservation's departure
		/// date instead.
		/// </summary>
		public static DateTime getDepartureDate(int pProductID, DateTime pDateEffective)
		{
			DateTime toRet=DateTime.Now;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				//======================================
				// if a 24 hour room you cannot book thru transfer rates in a non full day reservation
				// Moved because of auto transfers.
				//======================================

				sqlStr = "SELECT DateDepart FROM SdReservations WHERE ProductID=" + pProductID.ToString() +
					" AND DateDepart>? AND DateArrival<=? AND IsActive=" + GarletorDB.SQLBoolean(true);

				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("DateEffective", OleDbType.Date).Value = pDateEffective.Date;
				cmd.Parameters.Add("DateEffective", OleDbType.Date).Value = pDateEffective.Date;

				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toRet = dr.IsDBNull(0) ? DateTime.Now : dr.GetDateTime(0);
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get the reservation date", e);
			}
			return toRet;
		}

		/// <summary>
		/// Gets the displayName to be used for this reservation
		/// if the contact is part of this reservation.
		/// If not part of this reservation the name
		/// will be retrieved from the Contacts table
		/// directly.
		/// </summary>
		/// <param name="pContactID"></param>
		/// <returns></returns>
		public string getContactDisplayName(int pContactID)
		{
			// Looks in the loaded guest list first and joins first and last names. A contact that
			// is not in the list is looked up through GarletorContact.getNameSurname.
			bool found=false;
			string toReturn="";
			if (this.mContacts != null)
			{
				for (int i=0; i < this.mContacts.Length; i++)
				{
					if (this.mContacts[i].ContactID == pContactID)
					{
						found=true;
						toReturn=this.mContacts[i].Firstname + " " + this.mContacts[i].Lastname;
						break;
					}
				}
			}
			if (!found) toReturn = GarletorContact.getNameSurname(pContactID);
			return toReturn;
		}




		/// <summary>
		/// Returns the main guest contact ID of the given reservation,
		/// or -1 if nothing is found.
		/// </summary>
		public static int getContactID(int pResID)
		{
			// Non-positive IDs return -1 without a query; otherwise returns the stored main guest
			// ID, or -1 when the row is missing.
			if (!(pResID > 0)) return -1;

			int toReturn=-1;
			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "SELECT ContactID FROM SdReservations WHERE ReservationID=" + pResID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					toReturn=GarletorDB.SQLGetId(dr, 0);
				}
				con.Close();	
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception(e.Message,e);
			}

			return toReturn;
		}

		/// <summary>
		/// useful as an external function may needto check which contacts
		/// a reservation is for.
		/// This static function returns an ArrayList of strings which are
		/// the contact names for the guests.
		/// If nothing is foudn an empty ArrayList is returned.
		/// </summary>
		public static ArrayList getContactsArray(int pResID)
		{
			// Builds "title first last" in SQL for every linked guest. The inner joins leave out a
			// guest without a matching title row. Each name is trimmed, and a null result adds "".
			ArrayList toReturn = new ArrayList();
			if (!(pResID > 0)) return toReturn;

			string sqlStr;
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "SELECT (GarletorTitles.Name + ' ' + SdContacts.Firstname + ' ' + SdContacts.Lastname) FROM SdContacts INNER JOIN GarletorTitles ON " + 
					"SdContacts.TitleID=GarletorTitles.TitleID INNER JOIN SxReservationContacts ON SdContacts.ContactID=SxReservationContacts.ContactID " +
					"WHERE SxReservationContacts.ReservationID=" + pResID;
				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				OleDbDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					toReturn.Add(dr.IsDBNull(0) ? "" : dr.GetString(0).Trim());
				}
				con.Close();	
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception(e.Message,e);
			}

			return toReturn;
		}

		/// <summary>
		/// Returns true when any non-cancelled ProductTypeType 0 transaction on this reservation,
		/// or transferred from it, is on a product other than productID.
		/// </summary>
		public static bool otherRoomChg(int resID, int productID)
		{
			bool toRet=false;
			string sqlStr;
			sqlStr = " INNER JOIN GarletorProducts ON SdTransactions.ProductID=GarletorProducts.ProductID" +
				" INNER JOIN GarletorProductTypes ON GarletorProducts.ProductTypeID=GarletorProductTypes.ProductTypeID" +
				" WHERE GarletorProductTypes.ProductTypeType=" + 0 + 
				" AND SdTransactions.ProductID<>" + productID +
				" AND (SdTransactions.ReservationID=" + resID + " OR TransferedFrom_ReservationID=" + resID + ")" +
				" AND SdTransactions.Cancel_TransactionID IS NULL";
			if (GarletorDB.countRows("SdTransactions", sqlStr) > 0) toRet = true;
			return toRet;
		}

		/// <summary>
		/// Writes Restored_ReservationID on one row, with restoredID inserted as a raw number.
		/// </summary>
		public static void updateRestoredID(int resID, int restoredID)
		{
			string sqlStr = "";
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "UPDATE SdReservations SET Restored_ReservationID=" + restoredID + 
					" WHERE ReservationID=" + resID;
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the reservationID", e);
			}
		}

		/// <summary>
		/// Moves a full-day reservation to another product after a chain of checks; most show a
		/// message box and return false. The target must be full-day, have no other checked-in
		/// booking, be free for the stay and have the reservation's rate. The reservation must be
		/// full-day and not locked. A room type change asks for confirmation, and doRates can
		/// regenerate or re-point the charges. Ends by setting ProductID and saving.
		/// </summary>
		public static bool moveReservationTo(BrameviaReservation moveRes, int prodID, bool doRates)
		{
			if (moveRes == null) return false;
			//check for valid product type
			int productTypeID = BrameviaProducts.getProductTypeID(moveRes.ProductID);
			// The current product's type is used below to detect a room type change. An unknown
			// current type or a non-positive target returns false without any message.
			if (!(productTypeID > 0) || !(prodID > 0))
				return false;
			//=======================
			//can't move non full day
			//=======================
			if (!moveRes.Is24Hours)
			{
				MessageBox.Show("May not move a non full day reservation !", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			//system does not allow 2x inhouse reservations in the same room
			if (moveRes.ReservationStatusID == (int)Statuses.Checkedin)
			{
				// A checked-in booking cannot move to a product that already has another
				// checked-in booking; this reservation's own ID is passed to the count.
				if (GarletorVenues.ActiveVenue.countReservationStatusOnProduct(prodID, (int)Statuses.Checkedin, moveRes.ReservationID) > 0)
				{
					MessageBox.Show("System does not allow you to have two InHouse reservations in the same room !", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			// No move filter
			if (moveRes.NoMove)
			{
				// The move is refused only when both NoMove and NoShow are set; NoMove alone does
				// not stop it here.
				if (moveRes.NoShow)
				{
					MessageBox.Show("This Reservation is locked, may not move to another Product !", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return false;
				}
			}

			BrameviaProduct moveProd = BrameviaProducts.getProduct(prodID);
			// The target product's type must also be full-day.
			BrameviaProductType newTypeInfo = BrameviaProductTypes.getProductType(moveProd.ProductTypeID);
			if (!newTypeInfo.Is24Hours)
			{
				MessageBox.Show("May not move reservation to a non full day Product !", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Any reservation on the target product within the stay's dates blocks the move. This
			// overload is called without times and without this reservation's ID.
			if (GarletorVenues.ActiveVenue.countReservationsOnProduct(moveRes.DateArrival, moveRes.DateDeparture, true, "", "", prodID) > 0)
			{
				MessageBox.Show("Room already reserved, select an empty room...", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}


							
			//==================================
			// check for a room type change
			//==================================
			bool roomTypeChange = false;
			// Looks for the target among active, visible products. If the target is inactive or
			// hidden, no room type change is detected and no prompt appears.
			for (int i = 0; i < BrameviaProducts.mProducts.Length; i++)
			{
				BrameviaProduct prod = BrameviaProducts.mProducts[i];

				//=============================
				// Added visibility check
				//=============================
				if ((prod.IsActive) && (!prod.IsHidden))
				{
					if (prod.ProductID == prodID)
					{
						if (prod.ProductTypeID != productTypeID)
						{
							BrameviaProduct currentProd = BrameviaProducts.getProduct(moveRes.ProductID);
							
							if (MessageBox.Show("You are moving Reservation " + moveRes.ReservationID + " from a " + currentProd.Name + " (" + currentProd.Description + ") to a " + prod.Name + " (" + prod.Description + ")\n\nContinue?", "Move Booking", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return false;
							roomTypeChange = true;
						}
						break;
					}
				}
			}

			// The reservation's rate must have a month rate defined for the target product.
			if (!(BrameviaMonthRates.productExist(prodID, moveRes.RateNameID))) 
			{
				MessageBox.Show("Rate not valid for this room. Please select a different room", "Move Booking", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Rates change only when doRates is set and otherRoomChg finds accommodation charges
			// on another product. A confirmed room type change with nothing invoiced reverses and
			// regenerates the accommodation charges; every other case moves the old product's
			// charges through changeRoomCharges.
			if (doRates)
			{
				// if there has already been another room change then leave rate
				//=============================
				// Added if room type has changed
				//=============================
			
				if (otherRoomChg(moveRes.ReservationID, prodID))
				{
					if (roomTypeChange)
					{
						if (!BrameviaInvoice.isResTransInvoiced(moveRes))
						{
							if (MessageBox.Show("The rate of the target room may differ.\n\nDo you want to apply the target room rate ?", "Move Booking", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								ArrayList reversed;
								// reverseAccom must succeed before the product is changed and
								// saved here; the final save below then runs again with the same
								// product.
								if (BrameviaTransaction.reverseAccom(moveRes, out reversed))
								{
									moveRes.ProductID = prodID;
									if (moveRes.save())
									{
										//new transactions
										BrameviaTransaction[] generated=null;
										BrameviaTransactionGenerate gen = new BrameviaTransactionGenerate();

										// Group members are charged through
										// ChargeGroupReservations, and this reservation's new
										// transactions are then read back. A single reservation is
										// charged directly, and the null-conditional call leaves
										// generated null when no list comes back.
										if (moveRes.GroupReservationFolio > 0)
										{
											gen.ChargeGroupReservations(moveRes.GroupReservationFolio, moveRes.ChargeMaster, SdlUsers.ActiveUser.UserID, moveRes.DateArrival);
											BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
											generated = trans.getResGroupTrans(moveRes.ReservationID, false, true);
										}
										else 
										{
											generated = gen.ChargeReservation(moveRes, true, moveRes.RateNameID, SdlUsers.ActiveUser.UserID, true)?.ToArray();

										}
											
										if (generated != null)
										{
											//need to check if invoice needs to be created
											bool blnNoRate = false;
											string msgRate = "No rate has been defined for the following:\n";
											// Every generated line with Amount 0 is listed by date
											// (day, full month name and year), product name and
											// description, and one warning shows them all.
											for (int i = 0; i < generated.Length; i++)
											{
												if (generated[i].Amount == 0)
												{
													blnNoRate=true;
													msgRate = msgRate + "\n" + generated[i].DateEffective.ToString("dd MMMM yyyy") + " - " +
														BrameviaProducts.getProductName(generated[i].ProductID) + " - " + 
														BrameviaProducts.getProductDescription(generated[i].ProductID);
												}
											}
											if (blnNoRate)
											{
												MessageBox.Show(msgRate, "Rates", MessageBoxButtons.OK, MessageBoxIcon.Warning);
											}
										}
									}

								} // reverse accom
							}  // yesno
							else
							{
								// changeRoomCharges runs while moveRes.ProductID still holds the
								// old product, which it needs: it selects transactions by that
								// product and returns at once when the two IDs are equal.
								changeRoomCharges(moveRes, prodID);	// On the fly fix for room specific charges
							}
							
						}
						else
						{
							changeRoomCharges(moveRes, prodID);	// On the fly fix for room specific charges
						}
					}	// roomTypeChange
					else
					{
						changeRoomCharges(moveRes, prodID);	// On the fly fix for room specific charges
					}
				}  // other room charges
			}  // doRates
			// Set here because most paths above still leave the old product on the reservation.
			moveRes.ProductID = prodID;
			return moveRes.save();
		}

		//===============================================
		// change transactions that are room specific
		//===============================================

		private static void changeRoomCharges(BrameviaReservation pRes, int productID)
		{
			// Moves every non-cancelled transaction on the reservation's current product,
			// including those transferred from it, onto productID. Each one gets the new product's
			// description as its comment and an edit note naming the new product. A null
			// reservation, a non-positive target or an unchanged product returns at once.
			if (pRes == null) return;
			if (!(productID > 0)) return;
			if (pRes.ProductID == productID) return;

			//========================================
			// room specific incomes
			//========================================
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con;
			// One transaction object is reused and reloaded for each ID; rows that fail to load
			// are skipped.
			BrameviaTransaction trans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			con = GarletorDB.newConnection();
			try
			{
				con.Open();
				sqlStr = "SELECT TransactionID FROM SdTransactions WHERE ProductID=" + pRes.ProductID +
					" AND (ReservationID=" + pRes.ReservationID + " OR TransferedFrom_ReservationID=" + pRes.ReservationID +
					") AND Cancel_TransactionID IS NULL";
				cmd = new OleDbCommand(sqlStr, con);
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					if (trans.load(GarletorDB.SQLGetId(dr,0)))
					{
						trans.ProductID = productID;
						trans.Comments = BrameviaProducts.getProductDescription(productID);
						trans.editTransaction("Product changed to " + BrameviaProducts.getProductName(productID), true);
					}
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change transactions", e);
			}
		}

		/// <summary>
		/// Used to get all the full full dates of a reservation held in an array.
		/// Account of conference rooms disclosed.
		/// </summary>
		public static DateTime[] getDates(BrameviaReservation res)
		{
			// Passes the reservation's arrival, departure and conference-room flag to the overload
			// below.
			return getDates(res.DateArrival, res.DateDeparture, res.IsConfRoom);
		}

		/// <summary>
		/// Used to get all the full full dates of a reservation held in an array.
		/// Account of conference rooms disclosed.
		/// </summary>
		public static DateTime[] getDates(DateTime arrivalDate, DateTime departDate, bool isConfRoom)
		{
			// Conference rooms include the departure day. The range counts whole days of the
			// difference, so arrival on day 1 and departure on day 4 give days 1, 2 and 3, or days
			// 1 to 4 for a conference room. A range of 0 or less still returns one element, the
			// arrival date, and each element keeps the arrival's time of day.
			if (isConfRoom) departDate = departDate.AddDays(1);
			int range = (departDate - arrivalDate).Days;
			DateTime[] dates = null;
			if (range > 0)
			{
				dates = new DateTime[range];
				for(int i=0; i < range; i++)
				{
					dates[i] = arrivalDate.AddDays(i);
				}
			}
			else
			{
				dates = new DateTime[1];
				dates[0] = arrivalDate;
			}
			return dates;
		}

		// CRS reservations still to be sent
		public static BrameviaReservation[] getCRSReservations()
		{
			// Returns every full-day, non-conference reservation in the active venue that has
			// WebUpdated false and departs after today, ordered by departure and loaded as full
			// instances. Returns null when there are none or the database is inactive. The local
			// count holds each ReservationID.
			int count = -1;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con;
			BrameviaReservation[] resers = null;
			if (!GarletorDB.Active) return null;

			con = GarletorDB.newConnection();
			try
			{
				sqlStr = "SELECT ReservationID FROM SdReservations WHERE VenueID=" + 
					GarletorVenues.ActiveVenueID + " AND Is24Hours=" + GarletorDB.SQLBoolean(true) + " AND WebUpdated=" +
					GarletorDB.SQLBoolean(false) + " AND IsConfRoom=" + GarletorDB.SQLBoolean(false) + " AND IsConference="
					+ GarletorDB.SQLBoolean(false) + " AND DateDepart>? ORDER BY DateDepart";
				con.Open();
				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("DateDepart", OleDbType.Date).Value = DateTime.Today.Date;
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					count = GarletorDB.SQLGetId(dr, 0);
					if (count > 0)
					{
						addResToResArray( new BrameviaReservation(GarletorVenues.ActiveVenue, count), ref resers);
					}
				}
				dr.Close();
				con.Close();

			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get web reservations", e);
			}
			return resers;
		}

		public static void resendCRSReservations()
		{
			// Sets WebUpdated false on every active reservation departing after today, in any
			// venue, so getCRSReservations lists the active venue's matching rows again.
			setCRSStatus(-1, -1, false);
		}

		public static void setCRSStatus(int pResID, bool webUpdated)
		{
			setCRSStatus(pResID, -1, webUpdated);
		}

		/// <summary>
		/// A non-positive pResID updates every active row departing after today. Otherwise only
		/// that row is updated, and pCRSResID is also stored as CRSFolio when it is positive. Each
		/// mode adds exactly the one parameter its SQL contains.
		/// </summary>
		public static void setCRSStatus(int pResID, int pCRSResID, bool webUpdated)
		{
			string sqlStr = "";
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				sqlStr = "UPDATE SdReservations SET WebUpdated=" + GarletorDB.SQLBoolean(webUpdated);
				if (!(pResID > 0))
				{
					//Resend all 
					sqlStr += " WHERE IsActive=" + GarletorDB.SQLBoolean(true) + " AND DateDepart>?";
				}
				else
				{
					if (pCRSResID > 0) sqlStr += ",CRSFolio=?";
					sqlStr += " WHERE ReservationID=" + pResID;
				}

				con.Open();
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				if (!(pResID > 0)) cmd.Parameters.Add("DateDepart", OleDbType.Date).Value = DateTime.Today.Date;
				if (pResID > 0 && pCRSResID > 0) cmd.Parameters.Add("CRSFolio", OleDbType.Integer).Value = pCRSResID;
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the reservation web status", e);
			}
		}

		/// <summary>
		/// Appends with the same copy-and-grow pattern as addGroupRes.
		/// </summary>
		private static void addResToResArray(BrameviaReservation res, ref BrameviaReservation[] resers)
		{
			BrameviaReservation[] result = null;
			if (resers == null)
			{
				resers = new BrameviaReservation[1];
				resers[0] = res;
			}
			else
			{
				result = new BrameviaReservation[resers.Length + 1];
				for (int i = 0; i < resers.Length; i++)
				{
					result[i] = resers[i];
				}
				result[resers.Length] = res;
			}
			if (result != null) resers = result;
		}


		/// <summary>
		/// Active reservations of the group (or in house) that stay between from and to.
		/// </summary>
		public static int[] getOtherReservations(int resID, int groupResID, DateTime from, DateTime to, bool groupOnly)
		{
			// Returns the active reservations that overlap the range, meaning those departing
			// after from and arriving before to. groupOnly limits the result to the group;
			// otherwise only status 2 rows are returned. For a range from day 10 to day 12, a stay
			// from day 8 to day 10 is excluded and one from day 11 to day 14 is included. Returns
			// null when none match.
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			int[] resIDs = null;
			OleDbConnection con = GarletorDB.newConnection();
			if (!GarletorDB.Active) return null;
			try
			{
				sqlStr = "SELECT ReservationID FROM SdReservations WHERE IsActive=" + GarletorDB.SQLBoolean(true);
				if (groupOnly) 
				{
					sqlStr += " AND Group_ReservationID=" + groupResID;
				}
				else
				{
					//otherwise find all the inhouse reservations
					sqlStr += " AND ReservationStatusID=" + 2;
				}
				sqlStr += " AND DateDepart>? AND DateArrival<?";
				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("Arrival", OleDbType.Date).Value = from.Date;
				cmd.Parameters.Add("Depart", OleDbType.Date).Value = to.Date;


				con.Open();
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					if (GarletorDB.SQLGetId(dr, 0) > 0)
					{
						addResIDToResIDArray(GarletorDB.SQLGetId(dr, 0), ref resIDs);
					}
				}
				dr.Close();
				cmd.Connection.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not get other reservations", e);
			}
			return resIDs;
		}

		/// <summary>
		/// Uses the same append for int arrays; restoreConference also uses it to collect product
		/// IDs.
		/// </summary>
		private static void addResIDToResIDArray(int resID, ref int[] resers)
		{
			int[] result = null;
			if (resers == null)
			{
				resers = new int[1];
				resers[0] = resID;
			}
			else
			{
				result = new int[resers.Length + 1];
				for (int i = 0; i < resers.Length; i++)
				{
					result[i] = resers[i];
				}
				result[resers.Length] = resID;
			}
			if (result != null) resers = result;
		}

		/// <summary>
		/// Sets the starting values for a groupInfo before loadGroups fills it.
		/// </summary>
		private groupInfo initGroupInfo()
		{
			groupInfo toReturn;
			toReturn.mGroupReservationID=-1;
			toReturn.mGroupName=string.Empty;
			toReturn.mArrivalDate=DateTime.MinValue;
			toReturn.mDepartureDate=DateTime.MinValue;
			return toReturn;
		}

		/// <summary>
		/// Loads all of the reservation groups into it's own array
		/// </summary>
		private void loadGroups()
		{
			// A group master is a row whose ReservationID equals its Group_ReservationID. Only
			// active masters not at status 3 are listed, across all venues, each with its name and
			// dates. mGroups is created before the query runs.
			mGroups = new ArrayList();
			groupInfo gInf;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();
			try
			{
				//==================================
				// Do not display cancelled groups.
				//==================================
				sqlStr = "SELECT Group_ReservationID,GroupName,DateArrival,DateDepart FROM SdReservations WHERE ReservationID=Group_ReservationID" +
					" AND IsActive=" + GarletorDB.SQLBoolean(true) + " AND ReservationStatusID<>" + 3;	// don't select cancelled
				cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					gInf = this.initGroupInfo();
					gInf.mGroupReservationID= GarletorDB.SQLGetId(dr,0);
					gInf.mGroupName = GarletorDB.SQLGetString(dr,1);
					gInf.mArrivalDate = dr.GetDateTime(2);
					gInf.mDepartureDate = dr.GetDateTime(3);
					mGroups.Add(gInf);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load all groups", e);
			}
		}

		/// <summary>
		/// Retrieves the product IDs of the active reservations
		/// in the given group for the active venue.
		/// </summary>
		public static int[] getGroupProducts(int groupResID)
		{
			// Counts the matching rows first to size the array, then reads the ProductIDs in a
			// second query, so slots not reached stay 0. Returns null when no rows match or the
			// database is inactive.
			int count = 0;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			int[] groupProducts = null;
			OleDbConnection con = GarletorDB.newConnection();
			if (!GarletorDB.Active) return groupProducts;
			try
			{
				sqlStr = "WHERE Group_ReservationID=" + groupResID.ToString() +
					" AND VenueID=" + GarletorVenues.ActiveVenueID.ToString() + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				count = GarletorDB.countRows("SdReservations", sqlStr);
				if (count > 0)
				{
					int k = 0;
					groupProducts = new int[count];
					sqlStr = "SELECT ProductID FROM SdReservations WHERE Group_ReservationID=" + groupResID.ToString() +
						" AND VenueID=" + GarletorVenues.ActiveVenueID.ToString() + " AND IsActive=" + GarletorDB.SQLBoolean(true);
					cmd = new OleDbCommand(sqlStr, con);
					con.Open();
					dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						groupProducts[k] = GarletorDB.SQLGetId(dr,0);
						k++;
					}
					dr.Close();
					cmd.Connection.Close();
				}
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load group products", e);
			}
			return groupProducts;
		}

		/// <summary>
		/// Retrieves and returns the active reservations of the given group
		/// for the active venue.
		/// </summary>
		public BrameviaReservation[] getGroupInfo(int groupResID, ref BrameviaReservation res)
		{
			// Uses the same count-then-read steps as getGroupProducts to collect ReservationIDs,
			// then loads each one as a full instance after the reader is closed. Returns null when
			// the group has no active member in the active venue.
			int count;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			BrameviaReservation[] toReturn = null;
			OleDbConnection con = GarletorDB.newConnection();
			if (!GarletorDB.Active) return toReturn;

			//===================
			//first find out how many reservations there are for this group
			//===================
			count = 0;
			try
			{
				int i, x;
				int[] resIDs;
				sqlStr = "WHERE Group_ReservationID=" + groupResID.ToString() +
					" AND VenueID=" + GarletorVenues.ActiveVenueID.ToString() + " AND IsActive=" + GarletorDB.SQLBoolean(true);
				count = GarletorDB.countRows("SdReservations", sqlStr);

				sqlStr = "";
				if (count > 0)
				{
					//===================
					// then select them into the array
					//===================
					x = 0;
					resIDs = new int[count];
					sqlStr = "SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=" + groupResID.ToString() +
						" AND VenueID=" + GarletorVenues.ActiveVenueID.ToString() + " AND IsActive=" + GarletorDB.SQLBoolean(true);
					cmd = new OleDbCommand(sqlStr, con);
					con.Open();
					dr = cmd.ExecuteReader();
					while (dr.Read())
					{
						i=GarletorDB.SQLGetId(dr,0);
						resIDs[x] = i;
						x++;
					}
					dr.Close();
					cmd.Connection.Close();
					//now we have all the reservations, create new instances of each
					toReturn = new BrameviaReservation[count];
					x=0;

					//load each one
					for (i=0; i < count; i++)
					{
						toReturn[i] = new BrameviaReservation(GarletorVenues.ActiveVenue, resIDs[i]);
					}
				}
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not load group details", e);
			}
			return toReturn;
		}

		/// <summary>
		/// Chang the group folio on the reservation
		/// </summary>
		/// <param name="pResID"></param>
		/// <param name="pGroupFolioID"></param>
		public static void changeGroupFolio(int pResID, int pGroupFolioID)
		{
			// Sets Group_ReservationID on one row only; a loaded instance is not updated.
			string sqlStr = "";
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "UPDATE SdReservations SET Group_ReservationID=" + GarletorDB.SQLSetIdStr(pGroupFolioID)+
					" WHERE ReservationID=" + pResID;
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the reservation details", e);
			}
		}

		/// <summary>
		/// Sets the status on one row directly, without doSave's availability check, notifications
		/// or contact rewrite.
		/// </summary>
		public static void changeStatus(int pResID, int pStatusID)
		{
			string sqlStr = "";
			OleDbConnection con = GarletorDB.newConnection();

			try
			{
				sqlStr = "UPDATE SdReservations SET ReservationStatusID=" + GarletorDB.SQLSetIdStr(pStatusID)+
					" WHERE ReservationID=" + pResID;
				OleDbCommand cmd = new OleDbCommand(sqlStr, con);
				con.Open();
				cmd.ExecuteNonQuery();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Could not change the reservation status", e);
			}
		}

		//==============================
		// Delete all the on hold reservations.
		// If you only  want to delete one hold use the pResID
		//==============================
		public static void deleteHold(int pResID, bool issueRedraw)
		{
			// Deletes status-5 rows whose HoldExpire is at or before now, and also the row pResID
			// when it is at status 5; the parentheses keep the status filter on both tests. Rows
			// with a null HoldExpire do not match the time test. The redraw notice is sent only
			// when at least one row was deleted and issueRedraw is set.
			bool any=false;
			string sqlStr;
			OleDbCommand cmd;
			OleDbConnection con = GarletorDB.newConnection();

			if (!GarletorDB.Active) return;
			try
			{
				con.Open();
				sqlStr = "DELETE FROM SdReservations WHERE ReservationStatusID=" + 5 + " AND (HoldExpire<=? ";
				if (pResID > 0)
					sqlStr = sqlStr + " OR ReservationID=" + pResID.ToString();
				
				sqlStr += ")";
				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("ExpiryDate", OleDbType.Date).Value = DateTime.Now;
				any = (cmd.ExecuteNonQuery() > 0);
				con.Close();
				if ((any) && (issueRedraw))
				{
					GarletorDB.appsBookingsChanged(GarletorVenues.ActiveVenueID);
				}
			}
			catch (Exception er)
			{
				con.Close();
				throw new Exception("Error deleting Hold", er);
			}
		}

		//=============================
		// Checks if there are on hold resrevations for the given period
		//==============================
		public static bool isOnHold(int pProductID, DateTime pFromDate, DateTime pToDate)
		{
			// Counts unexpired status-5 rows on the product that overlap the stay: the hold
			// departs after the from date and arrives no later than the day before the to date, so
			// the departure day is free. Checking day 10 to day 13, a hold from day 12 to day 14
			// blocks and one from day 13 to day 15 does not. A non-positive product or an inactive
			// database gives false.
			int count = 0;
			string sqlStr;
			OleDbCommand cmd;
			OleDbDataReader dr;
			OleDbConnection con = GarletorDB.newConnection();
			if (!(pProductID > 0)) return false;
			if (!GarletorDB.Active) return false;
			try
			{
				con.Open();
				sqlStr = "SELECT COUNT(*) FROM SdReservations WHERE ReservationStatusID=" + 5 + 
					" AND DateDepart>? AND DateArrival<=? AND HoldExpire>? AND ProductID=" + pProductID.ToString();
				cmd = new OleDbCommand(sqlStr, con);
				cmd.Parameters.Add("DateDepart", OleDbType.Date).Value = pFromDate.Date;
				cmd.Parameters.Add("DateArrival", OleDbType.Date).Value = pToDate.AddDays(-1).Date;
				cmd.Parameters.Add("HoldExpire", OleDbType.Date).Value = DateTime.Now;

				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					count = dr.GetInt32(0);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception e)
			{
				con.Close();
				throw new Exception("Error checking Hold", e);
			}
			return (count > 0);
		}
	}
}
