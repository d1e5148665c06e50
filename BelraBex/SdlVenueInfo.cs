/*
 * Holds one venue's configuration in memory and moves it to and from the SdVenues table, with
 * company, contact, bank and card details delegated to the SdlAccount kept in mAccount. initAll
 * puts defaults in place, and load calls it and then overwrites the fields from one joined
 * SdVenues and SdAccounts row. create and save both pass through doSave, which builds either an
 * INSERT or an UPDATE from the same fields and then saves the account. Single-setting methods such
 * as setDefaultRate, the updateCRS methods, updateExportPath, updatePortNo and updateVenueSupport
 * change one field and write that column at once, without going through doSave. The support string
 * is parsed to decide whether functions are allowed or the venue is suspended, and the count
 * methods query SdReservations for overlapping bookings per product, per product type and per day.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using JalvaVel;
using SdlCCardAccount = BelraBex.GarletorCCardAccount;
using SdlBankAccount = BelraBex.GarletorBankAccount;

namespace BelraBex {

	public partial class SdlVenueInfo {
		/// <summary>
		/// Bit mask of the apps this venue may run, tested with a bitwise AND in mayRunApp. It
		/// starts as the serial helper's default set, initAll restores that set, load replaces it
		/// with the integer in the MayRun column, and doSave writes it back as that integer.
		/// </summary>
		public TorbeTec.GarletorSerial.ShAppTypes mVenueApps = (TorbeTec.GarletorSerial.ShAppTypes)TorbeTec.GarletorSerial.defaultApps;
		/// <summary>
		/// When initAll runs from load, mVenueID has just been cleared to 0, so a placeholder tax
		/// built there carries venue id 0 rather than the id being loaded, because load assigns the
		/// id only after initAll returns.
		/// </summary>
		private BrameviaTaxes.TaxInfo mDefaultTax;
		/// <summary>
		/// Both flags come from the IsLite and IsTrail columns. initAll leaves them as they are, so
		/// on a reused object they keep the last loaded values until the next successful load.
		/// </summary>
		private bool mIsLite = false;
		private bool mIsTrail = false;
		/// <summary>
		/// Both BOS flags start true on a new object and initAll does not reset them. load reads
		/// both from boolean columns with no null check.
		/// </summary>
		private bool mBOSinRES = true;
		private bool mBOSinCMS = true;
		private bool mActiveOutsInPOS = false;
		private bool mPrintNotePad = false;
		/// <summary>
		/// Support string laid out as a two-digit code, one separator character and optional
		/// message text. The default "00," is code 0 with no message, which counts as supported and
		/// as not suspended. initAll does not reset it.
		/// </summary>
		private string mVenueSupport = "00,";
		/// <summary>
		/// Read from and written to the SuppOpt1 column. initAll leaves it unchanged.
		/// </summary>
		private bool mHasSupport1 = false;

		/// <summary>
		/// This initializer is never seen from outside: the parameterless constructor and the id-0
		/// constructor both reach initAll, which sets 0, and every other id goes through load,
		/// which stores the requested id.
		/// </summary>
		private int mVenueID = 1;
		/// <summary>
		/// All eight image ids start at -1. initAll restores -1 for each, load replaces them from
		/// the *_ImageID columns through SdlDB.SQLGetId, and doSave writes them with
		/// SdlDB.SQLSetIdStr.
		/// </summary>
		private int mLogoImageID = -1;
		private int mBrochureImageID = -1;
		private int mMapImageID = -1;
		private int mWatermarkImageID = -1;
		private int mMainImageID = -1;
		private int mSmallImageID = -1;
		private int mRoomsImageID = -1;
		private int mFacilitiesImageID = -1;
		/// <summary>
		/// The website colours have no initializer, so on a new object each is the default Color,
		/// whose R, G and B are 0. doSave writes the three channels of every colour without looking
		/// at the matching Loaded flag, so a colour that was never set or loaded is stored as
		/// 0,0,0.
		/// </summary>
		private Color mWebsiteBackgroundColor;
		private Color mWebsiteVenueNameColor;
		private Color mWebsitePanelColor;
		private Color mWebsitePanelFontColor;
		private Color mWebsiteGridHeaderColor;
		private Color mWebsiteGridHeaderFontColor;
		/// <summary>
		/// initAll does not assign the name, so after re-initialisation it keeps either this
		/// initializer or the last loaded name. load reads it with GetString and no null check, and
		/// the name is also passed to encryptSerial when load has to build a fallback expiry value.
		/// </summary>
		private string mName = "Demonstration Lodge";
		/// <summary>
		/// The three times are kept as text such as "12:00". initAll leaves them unchanged. load
		/// turns a null arrival or departure into an empty string rather than these initializers,
		/// and a null day end into "8:00", without the leading zero used here.
		/// </summary>
		private string mTimeArrive="12:00";
		private string mTimeDepart="10:30";
		private string mTimeDayEnd="08:00";
		/// <summary>
		/// initAll replaces this 0 with 50, and load also uses 50 when DepositPercentage is null,
		/// so every constructor path and a null column both give 50.
		/// </summary>
		private float mDepositPercentage = 0;
		/// <summary>
		/// Stored in the DepositDays column and read with GetInt16, so a loaded value fits in 16
		/// bits. -30 is both the initializer and load's fallback for a null column. initAll does
		/// not reset it.
		/// </summary>
		private int mDepositDue = -30;
		/// <summary>
		/// DepositDateType and DepositAccType are plain integers read with GetInt32 and no null
		/// check. initAll sets the account type to 1, not the initializer 0.
		/// </summary>
		private int mDepositDateType = 0;
		private int mDepositAccType = 0;
		private bool mDepositLessComm = false;
		/// <summary>
		/// The two confirmation percentages are floats that initAll resets to 15. The due values
		/// beside them are not reset there and are read with GetInt16 on load.
		/// </summary>
		private float mConfDepositPercentage = 15;
		private int mConfDepositDue = -30;
		private float mConfPaymentPercentage = 15;
		private int mConfPaymentDue = -30;
		/// <summary>
		/// Rate name ids, -1 until set, and initAll touches neither. Their properties have no
		/// setter, so the general id changes only through load or setDefaultRate, and the
		/// reservation id only through load or setDefaultReservationRate.
		/// </summary>
		private int mDefaultRateNameID = -1;
		private int mDefaultReservationRateNameID = -1;
		/// <summary>
		/// TomsaPercentage is a float read with GetFloat and written by plain concatenation.
		/// TomsaDisplay and RateIncludeTomsa are read from boolean columns. initAll resets the
		/// first two but leaves RateIncludeTomsa as it is.
		/// </summary>
		private float mTomsaPercentage = 0;
		private bool mTomsaDisplay = true;
		private bool mRateIncludeTomsa = true;
		/// <summary>
		/// The property trims on set and get, but initAll and load assign this field directly, so
		/// the stored text may carry spaces that only the getter removes.
		/// </summary>
		private string mCurrencySymbol = "";
		/// <summary>
		/// Contact ids default to -1 and are written through SdlDB.SQLSetIdStr, like the other id
		/// fields.
		/// </summary>
		private int mReservationistContactID = -1;
		private int mManagerContactID = -1;
		private int mInterfaceUserID = 1;
		/// <summary>
		/// Coordinates default to 0. load keeps 0 for null columns and reads doubles otherwise, and
		/// doSave writes them by plain concatenation.
		/// </summary>
		private double mLatitude = 0;
		private double mLongitude = 0;

		/// <summary>
		/// Read with GetByte, so a loaded value lies between 0 and 255.
		/// </summary>
		private int mAllocDays = 7;
		private bool mForceDeposit = false;
		private bool mForceDepositPayment = false;
		/// <summary>
		/// Set either through the ExportPath property, which waits for doSave, or through
		/// updateExportPath, which writes the column at once.
		/// </summary>
		private string mExportPath = "";
		/// <summary>
		/// YearEnd and PastelCatagory are read with GetByte, so loaded values lie between 0 and
		/// 255.
		/// </summary>
		private int mYearEnd = 2;
		private int mPastelCatagory = 0;
		private string mPastelDebtorControlAccount = "";
		private string mPastelGuestControlAccount = "";
		/// <summary>
		/// The template number and CRS timer speed are read through SdlDB.SQLGetId and written
		/// through SdlDB.SQLSetIdStr, the same helpers used for ids.
		/// </summary>
		private int mWordTemplate = 1;
		private int mCRSTimerSpeed = 5;
		/// <summary>
		/// Has only a getter, so it changes through load or updateCRSActive.
		/// </summary>
		private bool mCRSActive = false;

		private SdlDB.SkinTypes mSkinType = SdlDB.SkinTypes.Standard;
		/// <summary>
		/// Reset to false by initAll and read from a boolean column on load.
		/// </summary>
		private bool mAllowSMSWebservice = false;

		/// <summary>
		/// The initializers of these label texts are also load's fallbacks for null columns: a null
		/// Child2Text column, for example, gives "Child2".
		/// </summary>
		private string mChild1Text = "Child1";
		private string mChild2Text = "Child2";
		private string mChild3Text = "Child3";
		private string mReservationText1 = "ReservationText1";
		private string mReservationText2 = "ReservationText2";
		private string mReservationText3 = "ReservationText3";
		private string mReservationText4 = "ReservationText4";
		private string mContactText1 = "ContactText1";
		private string mContactText2 = "ContactText2";

		/// <summary>
		/// Every Enforce flag is read from a boolean column with no null check and written back by
		/// doSave. initAll does not reset any of them.
		/// </summary>
		private bool mEnforceContactText1 = false;
		private bool mEnforceContactText2 = false;
		private bool mEnforceBussinessSource = false;
		private bool mEnforceCarReg1 = false;
		private bool mEnforceEmail = false;
		private bool mEnforceFax = false;
		private bool mEnforceFname = false;
		private bool mEnforceLname = false;
		private bool mEnforceMobile = false;
		private bool mEnforceNationality = false;
		private bool mEnforceReason = false;
		private bool mEnforceReservationText1 = false;
		private bool mEnforceReservationText2 = false;
		private bool mEnforceReservationText3 = false;
		private bool mEnforceReservationText4 = false;
		private bool mEnforceType = false;
		private bool mEnforceVoucherNumber = false;
		private bool mEnforceTelNo = false;

		/// <summary>
		/// Reset to false by initAll and read with GetBoolean on load.
		/// </summary>
		private bool mUseOLDDocs = false;

		//Messages
		private bool mUseHTMLInvoices = true;
		/// <summary>
		/// initAll fills defaults for the cancellation policy, the deposit and waitlist messages
		/// and all five headers. load replaces every one of them through SdlDB.SQLGetString, and
		/// doSave writes them through VelreNix.Tables.SQLString with the table and column name.
		/// </summary>
		private string mCancellationPolicy = "";
		private string mInvoiceMessage = "";
		private string mProFormaMessage = "";
		private string mDepositMessage = "";
		private string mWaitlistMessage = "";
		private string mQuotationMessage = "";
		private string mInvoiceHeader = "";
		private string mProFormaHeader = "";
		private string mDepositHeader = "";
		private string mWaitlistHeader = "";
		private string mQuotationHeader = "";
		/// <summary>
		/// One Banking flag and one Cancel flag for each of the five document kinds. All ten are
		/// false after initAll and are read from boolean columns on load.
		/// </summary>
		private bool mInvoiceBanking = false;
		private bool mProFormaBanking = false;
		private bool mDepositBanking = false;
		private bool mWaitlistBanking = false;
		private bool mQuotationBanking = false;
		private bool mInvoiceCancel = false;
		private bool mProFormaCancel = false;
		private bool mDepositCancel = false;
		private bool mWaitlistCancel = false;
		private bool mQuotationCancel = false;
		/// <summary>
		/// Stored in the CheckOutWithoutInvoice column, whose name differs from the field.
		/// </summary>
		private bool mAllowCheckOutWithoutInvoice = true;

		/// <summary>
		/// LinesToSkip is read with GetByte, so it lies between 0 and 255 after load.
		/// </summary>
		private int mLinesToSkip = 0;
		private bool mPrintStdHeader = true;
		/// <summary>
		/// The AutomateTrans property only sets this field. Readers go through
		/// AutomateTransactions, which can override it per reservation.
		/// </summary>
		private bool mAutomateTransactions = true;
		/// <summary>
		/// Saved to RoundAccAmnts and exposed as RoundAccommAmounts.
		/// </summary>
		private bool mRoundAccAmnts = false;
		private bool mPromptReason = true;
		/// <summary>
		/// Stored in the CancelResWithPayments column.
		/// </summary>
		private bool mCancelReservationWithPayments = true;
		private bool mAllowTransEditAny = true;
		private bool mAllowTransReverseAny = true;
		private bool mAllowInvoiceCancel = true;
		private bool mUseProductTypeRate = true;
		/// <summary>
		/// ShowUserTasks and ResetReserColor are read on load, but initAll leaves both as they are.
		/// </summary>
		private bool mShowUserTasks = false;
		private bool mPromptCashup = false;
		private bool mProtectReports = false;
		private bool mResetReserColor = true;
		/// <summary>
		/// The by-category and by-day flags are stored in InvDoByCat and InvDoByDay.
		/// </summary>
		private bool mInvSummariseByCat = false;
		private bool mInvSummariseByDay = false;
		private bool mInvSummarisePOSTrans = false;
		private bool mInvSummarisePackages = true;
		private int mInvoiceDisplay = 0;
		private int mInvoiceDisplayNonAcc = 0;
		private bool mExclLevyFromPackage = false;


		/// <summary>
		/// The ExpireValue getter and doSave both trim this text. initAll leaves it unchanged, so a
		/// fresh object keeps the empty initializer until load fills it.
		/// </summary>
		private string mExpiryValue = "";
		/// <summary>
		/// Serial helper used by load to build a fallback expiry value.
		/// </summary>
		private TorbeTec.GarletorSerial mEncrypt = null;
		/// <summary>
		/// Room, site and workstation counts are read as 32-bit integers, with null fallbacks of 1,
		/// 0 and 0 that match initAll.
		/// </summary>
		private int mNumberOfRooms = 1;
		private int mNumberOfSites = 0;
		private int mNumberOfWorkstations = 0;
		/// <summary>
		/// Support type, version and support remarks are trimmed before doSave writes them, so edge
		/// spaces in these fields never reach the stored row.
		/// </summary>
		private string mSupportType = "";
		private string mVersion = "";
		private bool mIsRental = false;
		/// <summary>
		/// Written by plain concatenation in doSave. A null column loads as 0.
		/// </summary>
		private decimal mAmountAcquired = 0;
		private string mSupportRemarks = "";
		/// <summary>
		/// True by default and after initAll. load reads it from a boolean column.
		/// </summary>
		private bool mForceRateAsk = true;

		/// <summary>
		/// A null TentativeText column loads as an empty string, while a null ResResponsibleText
		/// falls back to "Responsible Employee".
		/// </summary>
		private string mTentativeText = "Tentative";
		private string mResResponsibleText = "Responsible Employee";

		// Let the gui update own flag
		private bool mRoomDispChanged = false;
		private bool mBookDispChanged = false;

		/// <summary>
		/// The commission flags all start true and are read from boolean columns with no null
		/// check.
		/// </summary>
		private bool mCommAutomate = true;

		private bool mCommOnInvoice = true;
		private bool mCommOnAccomOnly = true;

		/// <summary>
		/// Kept in SrvPortNo, default 1500 here and in initAll. The property only changes the
		/// field, while updatePortNo writes the column at once.
		/// </summary>
		private int mSrvPortNo = 1500;
		#region Web Service

		/// <summary>
		/// WebPortNo, WebCheckIPDelay and WebPingHostDelay in this group are loaded through
		/// SdlDB.SQLGetId and saved through SdlDB.SQLSetIdStr.
		/// </summary>
		private string mWebService = "";
		private string mWebDescription = "";
		private int mWebPortNo = 8000;
		private int mWebCheckIPDelay = 5;
		private int mWebPingHostDelay = 1;
		/// <summary>
		/// Both GUIDs default to Guid.Empty, which load also uses for a null column. doSave writes
		/// them as quoted text in both the INSERT and the UPDATE, never as NULL.
		/// </summary>
		private Guid mWebHolderGUID = Guid.Empty;
		private Guid mWebVenueGUID = Guid.Empty;
		#endregion

		/// <summary>
		/// WlistAsQuotes and UseDebtors are true after initAll and are read from boolean columns
		/// with no null check.
		/// </summary>
		private bool mWlistAsQuotes = true;

		private bool mUseDebtors = true;

		/// <summary>
		/// Both flags are false by default and are read from boolean columns on load.
		/// </summary>
		private bool mShowRateName = false;
		private bool mShowRateNameNonAcc = false;


		/// <summary>
		/// initAll creates this account, load sets its id from the first column of the venue row
		/// and then calls its own load, and doSave saves it after the venue row. Every
		/// account-backed property dereferences it.
		/// </summary>
		private	SdlAccount	mAccount = null;


		#region Web Service Fields

		private string mCRSAddress = "";
		/// <summary>
		/// MaxGuests is loaded with SdlDB.SQLGetId and saved with SdlDB.SQLSetIdStr.
		/// </summary>
		private int mMaxGuests = 0;
		/// <summary>
		/// Each list holds strings and is stored in one column as comma-joined text. The Location
		/// property returns this same list object, so items a caller adds through it are what
		/// doSave writes.
		/// </summary>
		private ArrayList mLocation = new ArrayList();

		private string mVenueType = "";

		private decimal mSinglesFrom = 0; // Default to $0
		private decimal mDormsFrom = 0; // Default to $0
		private decimal mSharingFrom = 0; // Default to $0
		private string mChildPolicy = "";
		/// <summary>
		/// StarGrading goes through the same id helpers as MaxGuests.
		/// </summary>
		private int mStarGrading = 0;
		private string mWebDescriptionShort = "";
		private string mAttractions = "";
		private string mEventsActivities = "";
		private ArrayList mFacilitiesProvided = new ArrayList();
		private string mLanguagesSpoken = "";
		private string mDirections = "";
		private string mWebCancellationPolicy = ""; // Defaults to ""
		private string mDistFromAirport = "";
		private string mAirportName = "";
		private ArrayList mExtWebsites = new ArrayList();
		/// <summary>
		/// After load or doSave it holds the text of the last list handled, which is ExtWebsites in
		/// both.
		/// </summary>
		private string tmpStr = "";

		/// <summary>
		/// These start true, so a new object reports its colours as loaded. load clears a flag when
		/// any channel of that colour is null, and only the property setters below turn one back to
		/// true.
		/// </summary>
		private bool mWebsiteBackgroundColorLoaded = true;
		private bool mWebsiteVenueNameColorLoaded = true;
		private bool mWebsitePanelColorLoaded = true;
		private bool mWebsitePanelFontColorLoaded = true;
		private bool mWebsiteGridHeaderColorLoaded = true;
		private bool mWebsiteGridHeaderFontColorLoaded = true;

		public bool WebsiteBackgroundColorLoaded { get { return mWebsiteBackgroundColorLoaded; } set { mWebsiteBackgroundColorLoaded = value; } }
		public bool WebsiteVenueNameColorLoaded { get { return mWebsiteVenueNameColorLoaded; } set { mWebsiteVenueNameColorLoaded = value; } }
		public bool WebsitePanelColorLoaded { get { return mWebsitePanelColorLoaded; } set { mWebsitePanelColorLoaded = value; } }
		public bool WebsitePanelFontColorLoaded { get { return mWebsitePanelFontColorLoaded; } set { mWebsitePanelFontColorLoaded = value; } }
		public bool WebsiteGridHeaderColorLoaded { get { return mWebsiteGridHeaderColorLoaded; } set { mWebsiteGridHeaderColorLoaded = value; } }
		public bool WebsiteGridHeaderFontColorLoaded { get { return mWebsiteGridHeaderFontColorLoaded; } set { mWebsiteGridHeaderFontColorLoaded = value; } }

		/// <summary>
		/// Setting a colour leaves its Loaded flag unchanged.
		/// </summary>
		public Color WebsiteBackgroundColor { get { return mWebsiteBackgroundColor; } set { mWebsiteBackgroundColor = value; } }
		public Color WebsiteVenueNameColor { get { return mWebsiteVenueNameColor; } set { mWebsiteVenueNameColor = value; } }
		public Color WebsitePanelColor { get { return mWebsitePanelColor; } set { mWebsitePanelColor = value; } }
		public Color WebsitePanelFontColor { get { return mWebsitePanelFontColor; } set { mWebsitePanelFontColor = value; } }
		public Color WebsiteGridHeaderColor { get { return mWebsiteGridHeaderColor; } set { mWebsiteGridHeaderColor = value; } }
		public Color WebsiteGridHeaderFontColor { get { return mWebsiteGridHeaderFontColor; } set { mWebsiteGridHeaderFontColor = value; } }

		public int MaxGuests { get { return mMaxGuests; } set { mMaxGuests = value; } }
		/// <summary>
		/// Replacing the list swaps the object doSave iterates, so the new value must not be null.
		/// </summary>
		public ArrayList Location { get { return mLocation; } set { mLocation = value; } }
		public string VenueType { get { return mVenueType; } set { mVenueType = value; } }
		public decimal SinglesFrom { get { return mSinglesFrom; } set { mSinglesFrom = value; } }
		public decimal DormsFrom { get { return mDormsFrom; } set { mDormsFrom = value; } }
		public decimal SharingFrom { get { return mSharingFrom; } set { mSharingFrom = value; } }
		public string ChildPolicy { get { return mChildPolicy; } set { mChildPolicy = value; } }
		public int StarGrading { get { return mStarGrading; } set { mStarGrading = value; } }
		public string WebDescriptionShort { get { return mWebDescriptionShort; } set { mWebDescriptionShort = value; } }
		public string Attractions { get { return mAttractions; } set { mAttractions = value; } }
		public string EventsActivities { get { return mEventsActivities; } set { mEventsActivities = value; } }
		public ArrayList FacilitiesProvided { get { return mFacilitiesProvided; } set { mFacilitiesProvided = value; } }
		public string LanguagesSpoken { get { return mLanguagesSpoken; } set { mLanguagesSpoken = value; } }
		public string Directions { get { return mDirections; } set { mDirections = value; } }
		public string WebCancellationPolicy { get { return mWebCancellationPolicy; } set { mWebCancellationPolicy = value; } }
		public string DistFromAirport { get { return mDistFromAirport; } set { mDistFromAirport = value; } }
		public string AirportName { get { return mAirportName; } set { mAirportName = value; } }
		public ArrayList ExtWebsites { get { return mExtWebsites; } set { mExtWebsites = value; } }


		/// <summary>
		/// An empty or blank stored address falls back to the built-in service address. Saving
		/// writes the raw field, so a blank value stays blank in the database.
		/// </summary>
		public string CRSAddress {
			get { if (mCRSAddress == null || mCRSAddress.Trim() == "")
					return "http://crs.example/crs/pms2web.asmx";
				else
					return mCRSAddress; 
			} 
			set { mCRSAddress = value; } 
		}
		#endregion

		public bool IsLite { get { return mIsLite; } set { mIsLite = value; } }
		public bool EnforceContactText1 { get { return mEnforceContactText1; } set { mEnforceContactText1 = value; } }
		public bool EnforceContactText2 { get { return mEnforceContactText2; } set { mEnforceContactText2 = value; } }
		public bool EnforceBussinessSource { get { return mEnforceBussinessSource; } set { mEnforceBussinessSource = value; } }
		public bool EnforceCarReg1 { get { return mEnforceCarReg1; } set { mEnforceCarReg1 = value; } }
		public bool EnforceEmail { get { return mEnforceEmail; } set { mEnforceEmail = value; } }
		public bool EnforceFax { get { return mEnforceFax; } set { mEnforceFax = value; } }
		public bool EnforceFname { get { return mEnforceFname; } set { mEnforceFname = value; } }
		public bool EnforceLname { get { return mEnforceLname; } set { mEnforceLname = value; } }
		public bool EnforceMobile { get { return mEnforceMobile; } set { mEnforceMobile = value; } }
		public bool EnforceNationality { get { return mEnforceNationality; } set { mEnforceNationality = value; } }
		public bool EnforceReason { get { return mEnforceReason; } set { mEnforceReason = value; } }
		public bool EnforceReservationText1 { get { return mEnforceReservationText1; } set { mEnforceReservationText1 = value; } }
		public bool EnforceReservationText2 { get { return mEnforceReservationText2; } set { mEnforceReservationText2 = value; } }
		public bool EnforceReservationText3 { get { return mEnforceReservationText3; } set { mEnforceReservationText3 = value; } }
		public bool EnforceReservationText4 { get { return mEnforceReservationText4; } set { mEnforceReservationText4 = value; } }
		public bool EnforceVoucherNumber { get { return mEnforceVoucherNumber; } set { mEnforceVoucherNumber = value; } }
		public bool EnforceTelNo { get { return mEnforceTelNo; } set { mEnforceTelNo = value; } }
		public bool RoomDispChanged { get { return mRoomDispChanged; } set { mRoomDispChanged = value; } }
		public bool BookDispChanged { get { return mBookDispChanged; } set { mBookDispChanged = value; } }
		public int ReservationistContactID { get { return mReservationistContactID; } set { mReservationistContactID = value; } }
		public int ManagerContactID { get { return mManagerContactID; } set { mManagerContactID = value; } }
		public int InterfaceUserID { get { return mInterfaceUserID; } set { mInterfaceUserID = value; } }
		public double Latitude { get { return mLatitude; } set { mLatitude = value; } }
		public double Longitude { get { return mLongitude; } set { mLongitude = value; } }
		public bool BOSinRES { get { return mBOSinRES; } set { mBOSinRES = value; } }
		public bool BOSinCMS { get { return mBOSinCMS; } set { mBOSinCMS = value; } }
		public bool ActiveOutsInPOS { get { return mActiveOutsInPOS; } set { mActiveOutsInPOS = value; } }
		public bool PrintNotePad { get { return mPrintNotePad; } set { mPrintNotePad = value; } }
		public bool IsTrail { get { return mIsTrail; } set { mIsTrail = value; } }
		public bool HasSupport1 { get { return mHasSupport1; } set { mHasSupport1 = value; } }
		public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
		public int DefaultRateNameID { get { return mDefaultRateNameID; } }
		/// <summary>
		/// A reservation default of 0 or less means none was set, so the general default rate is
		/// used instead.
		/// </summary>
		public int DefaultReservationRateNameID {
			get {
				// With a general default of 12 and a reservation id of -1 or 0, this returns 12.
				// With a reservation id of 7 it returns 7.
				if (mDefaultReservationRateNameID > 0)
					return mDefaultReservationRateNameID;
				else
					return mDefaultRateNameID;
			}
		}
		/// <summary>
		/// The setter stores the value as given and only the getter trims, while doSave writes the
		/// untrimmed field through SdlDB.SQLString, so edge spaces set here reach the database.
		/// </summary>
		public string PastelDebtorControlAccount { get { return mPastelDebtorControlAccount.Trim(); } set { mPastelDebtorControlAccount = value; } }
		public string PastelGuestControlAccount { get { return mPastelGuestControlAccount.Trim(); } set { mPastelGuestControlAccount = value; } }
		/// <summary>
		/// Account-backed properties need mAccount, which initAll always creates, so they are
		/// usable after either constructor.
		/// </summary>
		public int AccountID { get { return mAccount.accountID; } set { mAccount.accountID = value; } }
		public int LogoImageID { get { return mLogoImageID; } set { mLogoImageID = value; } }
		public int BrochureImageID { get { return mBrochureImageID; } set { mBrochureImageID = value; } }
		public int WatermarkImageID { get { return mWatermarkImageID; } set { mWatermarkImageID = value; } }
		public int MapImageID { get { return mMapImageID; } set { mMapImageID = value; } }
		public int MainImageID { get { return mMainImageID; } set { mMainImageID = value; } }
		public int SmallImageID { get { return mSmallImageID; } set { mSmallImageID = value; } }
		public int RoomsImageID { get { return mRoomsImageID; } set { mRoomsImageID = value; } }
		public int FacilitiesImageID { get { return mFacilitiesImageID; } set { mFacilitiesImageID = value; } }
		/// <summary>
		/// Returns the trimmed expiry text. The setter stores it as given.
		/// </summary>
		public string ExpireValue { get { return mExpiryValue.Trim(); } set { mExpiryValue = value; } }
		public BrameviaTaxes.TaxInfo DefaultTax { get { return mDefaultTax; } set { mDefaultTax = value; } }
		public string Name { get { return mName; } set { mName = value; } }
		public bool CommOnAccomOnly { get { return mCommOnAccomOnly; } set { mCommOnAccomOnly = value; } }
		public bool CommAutomate { get { return mCommAutomate; } set { mCommAutomate = value; } }
		public int YearEnd { get { return mYearEnd; } set { mYearEnd = value; } }
		public int PastelCatagory { get { return mPastelCatagory; } set { mPastelCatagory = value; } }
		public int WordTemplate { get { return mWordTemplate; } set { mWordTemplate = value; } }
		public int CRSTimerSpeed { get { return mCRSTimerSpeed; } set { mCRSTimerSpeed = value; } }
		public bool CRSActive { get { return mCRSActive; } }
		public SdlDB.SkinTypes SkinType { get { return mSkinType; } set { mSkinType = value; } }
		public int LinesToSkip { get { return mLinesToSkip; } set { mLinesToSkip = value; } }
		public int AllocationDays { get { return mAllocDays; } set { mAllocDays = value; } }
		public bool ForceDeposit { get { return mForceDeposit; } set { mForceDeposit = value; } }
		public bool ForceDepositPayment { get { return mForceDepositPayment; } set { mForceDepositPayment = value; } }
		public bool AutomateTrans { set { mAutomateTransactions = value; } }
		/// <summary>
		/// Text settings are trimmed on both set and get, so leading and trailing spaces are never
		/// kept.
		/// </summary>
		public string CurrencySymbol { get { return mCurrencySymbol.Trim(); } set { mCurrencySymbol = value.Trim(); } }
		public bool AllowSMSWebservice { get { return mAllowSMSWebservice; } set { mAllowSMSWebservice = value; } }
		/// <summary>
		/// Like CurrencySymbol, these setters call Trim on the value, so passing null throws a
		/// NullReferenceException.
		/// </summary>
		public string Child1Text { get { return mChild1Text.Trim(); } set { mChild1Text = value.Trim(); } }
		public string Child2Text { get { return mChild2Text.Trim(); } set { mChild2Text = value.Trim(); } }
		public string Child3Text { get { return mChild3Text.Trim(); } set { mChild3Text = value.Trim(); } }
		public string ReservationText1 { get { return mReservationText1.Trim(); } set { mReservationText1 = value.Trim(); } }
		public string ReservationText2 { get { return mReservationText2.Trim(); } set { mReservationText2 = value.Trim(); } }
		public string ReservationText3 { get { return mReservationText3.Trim(); } set { mReservationText3 = value.Trim(); } }
		public string ReservationText4 { get { return mReservationText4.Trim(); } set { mReservationText4 = value.Trim(); } }
		public string ContactText1 { get { return mContactText1.Trim(); } set { mContactText1 = value.Trim(); } }
		public string ContactText2 { get { return mContactText2.Trim(); } set { mContactText2 = value.Trim(); } }
		public bool UseOLDDocs { get { return mUseOLDDocs; } set { mUseOLDDocs = value; } }
		public bool UseHTMLInvoices { get { return mUseHTMLInvoices; } set { mUseHTMLInvoices = value; } }
		/// <summary>
		/// Trim removes only leading and trailing spaces. Inner line breaks, such as those in the
		/// default cancellation policy, are kept.
		/// </summary>
		public string CancellationPolicy { get { return mCancellationPolicy.Trim(); } set { mCancellationPolicy = value.Trim(); } }
		public string InvoiceMessage { get { return mInvoiceMessage.Trim(); } set { mInvoiceMessage = value.Trim(); } }
		public string ProFormaMessage { get { return mProFormaMessage.Trim(); } set { mProFormaMessage = value.Trim(); } }
		public string DepositMessage { get { return mDepositMessage.Trim(); } set { mDepositMessage = value.Trim(); } }
		public string WaitlistMessage { get { return mWaitlistMessage.Trim(); } set { mWaitlistMessage = value.Trim(); } }
		public string QuotationMessage { get { return mQuotationMessage.Trim(); } set { mQuotationMessage = value.Trim(); } }
		public string InvoiceHeader { get { return mInvoiceHeader.Trim(); } set { mInvoiceHeader = value.Trim(); } }
		public string ProFormaHeader { get { return mProFormaHeader.Trim(); } set { mProFormaHeader = value.Trim(); } }
		public string DepositHeader { get { return mDepositHeader.Trim(); } set { mDepositHeader = value.Trim(); } }
		public string WaitlistHeader { get { return mWaitlistHeader.Trim(); } set { mWaitlistHeader = value.Trim(); } }
		public string QuotationHeader { get { return mQuotationHeader.Trim(); } set { mQuotationHeader = value.Trim(); } }
		public bool InvoiceBanking { get { return mInvoiceBanking; } set { mInvoiceBanking = value; } }
		public bool ProFormaBanking { get { return mProFormaBanking; } set { mProFormaBanking = value; } }
		public bool DepositBanking { get { return mDepositBanking; } set { mDepositBanking = value; } }
		public bool WaitlistBanking { get { return mWaitlistBanking; } set { mWaitlistBanking = value; } }
		public bool QuotationBanking { get { return mQuotationBanking; } set { mQuotationBanking = value; } }
		public bool InvoiceCancel { get { return mInvoiceCancel; } set { mInvoiceCancel = value; } }
		public bool ProFormaCancel { get { return mProFormaCancel; } set { mProFormaCancel = value; } }
		public bool DepositCancel { get { return mDepositCancel; } set { mDepositCancel = value; } }
		public bool WaitlistCancel { get { return mWaitlistCancel; } set { mWaitlistCancel = value; } }
		public bool QuotationCancel { get { return mQuotationCancel; } set { mQuotationCancel = value; } }
		public bool AllowCheckOutWithoutInvoice { get { return mAllowCheckOutWithoutInvoice; } set { mAllowCheckOutWithoutInvoice = value; } }
		public float TomsaPercentage { get { return mTomsaPercentage; } set { mTomsaPercentage = value; } }
		public bool TomsaDisplay { get { return mTomsaDisplay; } set { mTomsaDisplay = value; } }
		public bool RateIncludeTomsa { get { return mRateIncludeTomsa; } set { mRateIncludeTomsa = value; } }
		/// <summary>
		/// Not trimmed here, unlike the label and message properties. updateExportPath and doSave
		/// trim only the text they write.
		/// </summary>
		public string ExportPath { get { return mExportPath; } set { mExportPath = value; } }
		public bool RoundAccommAmounts { get { return mRoundAccAmnts; } set { mRoundAccAmnts = value; } }
		public bool PrintStdHeader { get { return mPrintStdHeader; } set { mPrintStdHeader = value; } }
		/// <summary>
		/// Returns the live account object, so changes made through it are saved by doSave when the
		/// account has a type id and an account id above 0.
		/// </summary>
		public SdlAccount VenueAccount { get { return mAccount; } }
		/// <summary>
		/// These forward to fields of mAccount. initAll, and therefore load, replaces mAccount with
		/// a new object, so values set here before a load are lost.
		/// </summary>
		public string CompanyName { get { return mAccount.CompanyName; } set { mAccount.CompanyName = value; } }
		public string MerchantNumber { get { return mAccount.MerchantNumber; } set { mAccount.MerchantNumber = value; } }
		public string CompanyRegNumber { get { return mAccount.companyRegNumber; } set { mAccount.companyRegNumber = value; } }
		public string VATRegNo { get { return mAccount.vATRegNumber; } set { mAccount.vATRegNumber = value; } }
		public string TelBusiness { get { return mAccount.telNo; } set { mAccount.telNo = value; } }
		public string TelAfterHours { get { return mAccount.cellNo; } set { mAccount.cellNo = value; } }
		public string TelFax { get { return mAccount.faxNo; } set { mAccount.faxNo = value; } }
		/// <summary>
		/// Trims in both directions, so the account's emailAddress must not be null when read and
		/// the value must not be null when set.
		/// </summary>
		public string EmailManager { get { return mAccount.emailAddress.Trim(); } set { mAccount.emailAddress = value.Trim(); } }
		public string WebSite { get { return mAccount.webURL; } set { mAccount.webURL = value; } }
		/// <summary>
		/// These reach through mAccount.bankAccount and mAccount.cCardAccount, so those objects
		/// must exist before the ids are read or set.
		/// </summary>
		public int BankInfoID { get { return mAccount.bankAccount.BankID; } set { mAccount.bankAccount.BankID = value; } }
		public int CCardInfoID { get { return mAccount.cCardAccount.CCardID; } set { mAccount.cCardAccount.CCardID = value; } }
		public float DepositPercentage { get { return mDepositPercentage; } set { mDepositPercentage = value; } }
		public int DepositDateType { get { return mDepositDateType; } set { mDepositDateType = value; } }
		public int DepositAccType { get { return mDepositAccType; } set { mDepositAccType = value; } }
		public bool DepositLessComm { get { return mDepositLessComm; } set { mDepositLessComm = value; } }
		public int DepositDue { get { return mDepositDue; } set { mDepositDue = value; } }
		public float ConfDepositPercentage { get { return mConfDepositPercentage; } set { mConfDepositPercentage = value; } }
		public int ConfDepositDue { get { return mConfDepositDue; } set { mConfDepositDue = value; } }
		public string TimeArrive { get { return mTimeArrive; } set { mTimeArrive = value; } }
		/// <summary>
		/// Returns the raw support string. getVenueSupport and IsVenueSuspended trim the field
		/// itself when they run.
		/// </summary>
		public string VenueSupport { get { return mVenueSupport; } set { mVenueSupport = value; } }
		public string TimeDepart { get { return mTimeDepart; } set { mTimeDepart = value; } }
		public string TimeDayEnd { get { return mTimeDayEnd; } set { mTimeDayEnd = value; } }
		/// <summary>
		/// Replaces the account's card or bank object itself, not only its id.
		/// </summary>
		public SdlCCardAccount CCardInfo { get { return mAccount.cCardAccount; } set { mAccount.cCardAccount = value; } }
		public SdlBankAccount BankInfo { get { return mAccount.bankAccount; } set { mAccount.bankAccount = value; } }
		public int NumberOfSites { get { return mNumberOfSites; } set { mNumberOfSites = value; } }
		public int NumberOfWorkstations { get { return mNumberOfWorkstations; } set { mNumberOfWorkstations = value; } }
		public string SupportType { get { return mSupportType; } set { mSupportType = value; } }
		public string Version { get { return mVersion; } set { mVersion = value; } }
		public bool IsRental { get { return mIsRental; } set { mIsRental = value; } }
		public decimal AmountAcquired { get { return mAmountAcquired; } set { mAmountAcquired = value; } }
		public string SupportRemarks { get { return mSupportRemarks; } set { mSupportRemarks = value; } }
		public bool PromptReason { get { return mPromptReason; } set { mPromptReason = value; } }
		public bool CancelReservationWithPayments { get { return mCancelReservationWithPayments; } set { mCancelReservationWithPayments = value; } }
		public bool AllowTransEditAny { get { return mAllowTransEditAny; } set { mAllowTransEditAny = value; } }
		public bool AllowTransReverseAny { get { return mAllowTransReverseAny; } set { mAllowTransReverseAny = value; } }
		public bool AllowInvoiceCancel { get { return mAllowInvoiceCancel; } set { mAllowInvoiceCancel = value; } }
		public bool UseProductTypeRate { get { return mUseProductTypeRate; } set { mUseProductTypeRate = value; } }
		public bool PromptCashup { get { return mPromptCashup; } set { mPromptCashup = value; } }
		public bool ProtectReports { get { return mProtectReports; } set { mProtectReports = value; } }
		public bool InvSummarisePackages { get { return mInvSummarisePackages; } set { mInvSummarisePackages = value; } }
		public int InvoiceDisplay { get { return mInvoiceDisplay; } set { mInvoiceDisplay = value; } }
		public int InvoiceDisplayNonAcc { get { return mInvoiceDisplayNonAcc; } set { mInvoiceDisplayNonAcc = value; } }
		public bool ShowRateName { get { return mShowRateName; } set { mShowRateName = value; } }
		public bool ShowRateNameNonAcc { get { return mShowRateNameNonAcc; } set { mShowRateNameNonAcc = value; } }
		public bool ExclLevyFromPackage { get { return mExclLevyFromPackage; } set { mExclLevyFromPackage = value; } }
		public bool InvSummariseByDay { get { return mInvSummariseByDay; } set { mInvSummariseByDay = value; } }
		public bool InvSummariseByCat { get { return mInvSummariseByCat; } set { mInvSummariseByCat = value; } }
		public bool InvSummarisePOSTrans { get { return mInvSummarisePOSTrans; } set { mInvSummarisePOSTrans = value; } }
		public bool ForceRateAsk { get { return mForceRateAsk; } set { mForceRateAsk = value; } }
		public string TentativeText { get { return mTentativeText; } set { mTentativeText = value; } }
		public string ResResponsibleText { get { return mResResponsibleText; } set { mResResponsibleText = value; } }
		public bool ShowUserTasks { get { return mShowUserTasks; } set { mShowUserTasks = value; } }
		public bool ResetReserColor { get { return mResetReserColor; } set { mResetReserColor = value; } }
		public int SrvPortNo { get { return mSrvPortNo; } set { mSrvPortNo = value; } }
		public string WebService { get { return mWebService; } set { mWebService = value; } }
		public string WebDescription { get { return mWebDescription; } set { mWebDescription = value; } }
		public int WebPortNo { get { return mWebPortNo; } set { mWebPortNo = value; } }
		public int WebCheckIPDelay { get { return mWebCheckIPDelay; } set { mWebCheckIPDelay = value; } }
		public int WebPingHostDelay { get { return mWebPingHostDelay; } set { mWebPingHostDelay = value; } }
		public Guid WebVenueGUID { get { return mWebVenueGUID; } set { mWebVenueGUID = value; } }
		public Guid WebHolderGUID { get { return mWebHolderGUID; } set { mWebHolderGUID = value; } }

		/// <summary>
		/// Defaults here come from initAll, which leaves the venue id at 0 until create or load
		/// sets it.
		/// </summary>
		public SdlVenueInfo() {//make sure that new venues' defaults are in this constructor too
			initAll();
		}
		/// <summary>
		/// An id of 0 builds a fresh venue with defaults and no database read. Any other id,
		/// including negative ones, goes through load, which leaves defaults for ids below 1.
		/// </summary>
		public SdlVenueInfo(int pVenueID) {
			if (pVenueID == 0)
				initAll();
			else {
				// The boolean result of load is dropped here, so a missing row still gives an
				// object whose mVenueID is the requested id and whose other fields hold defaults.
				// Database errors escape as the wrapped exception load throws.
				load(pVenueID);
			}
		}

		/// <summary>
		/// Apps are bit flags. The venue may run an app when any of its bits is set in the stored
		/// mask.
		/// </summary>
		public bool mayRunApp(TorbeTec.GarletorSerial.ShAppTypes app) {
			// A stored mask of 5 has the bits 1 and 4 set: asking for an app flag of 4 gives true,
			// 2 gives false, and a combined argument of 6 gives true because bit 4 overlaps.
			return ((mVenueApps&app)!=0);
		}

		/// <summary>
		/// Cancelled or closed-type statuses 3 and 4 never automate. Group members follow the
		/// group's own setting, and everything else, including a null reservation, uses the venue
		/// setting.
		/// </summary>
		public bool AutomateTransactions(BrameviaReservation pRes) {
			// The status test runs before the group test, so a group member in status 3 or 4
			// returns false even when its group automates charges.
			if (pRes == null) return mAutomateTransactions;
			else if (pRes.ReservationStatusID == 4 || pRes.ReservationStatusID == 3) return false;
			else if (pRes.GroupReservationFolio > 0) return pRes.AutomateGroupCharges;
			else return mAutomateTransactions;
		}

		#region init, load
		/// <summary>
		/// Puts new-venue defaults in place: clears the venue id, resets most settings, creates a
		/// fresh account and empty lists, and chooses a default tax. Several fields are left as
		/// they are, among them the name, the arrival, departure and day-end times, the deposit and
		/// confirmation due days, both default rate ids, the Enforce flags, the support string, the
		/// expiry value, the CRS address and the website colours, so they keep earlier values until
		/// load reads them.
		/// </summary>
		public void initAll() {
			mVenueID = 0;
			mLogoImageID = -1;
			mBrochureImageID = -1;
			mMapImageID = -1;
			mWatermarkImageID = -1;
			mMainImageID = -1;
			mSmallImageID = -1;
			mRoomsImageID = -1;
			mFacilitiesImageID = -1;
			mDepositPercentage = 50;
			mForceDeposit = false;
			mForceDepositPayment = false;
			mDepositDateType = 0;
			mDepositAccType = 1;
			mDepositLessComm = false;
			mConfDepositPercentage = 15;
			mConfPaymentPercentage = 15;
			mCurrencySymbol = "";
			mAllocDays = 7;
			mTomsaPercentage = 0;
			mTomsaDisplay = true;
			mYearEnd = 2;
			mPastelCatagory = 0;
			mWordTemplate = 1;
			mCRSTimerSpeed = 5;
			mCRSActive = false;
			mSkinType = SdlDB.SkinTypes.Standard;
			mExportPath = "";
			mSrvPortNo = 1500;
			#region Web Service
			mWebService = "";
			mWebDescription = "";
			mWebPortNo = 8000;
			mWebCheckIPDelay = 5;
			mWebPingHostDelay = 1;
			mWebHolderGUID = Guid.Empty;
			mWebVenueGUID = Guid.Empty;
			#endregion

			mReservationistContactID = -1;
			mManagerContactID = -1;
			mInterfaceUserID = 1;
			mLatitude = 0;
			mLongitude = 0;

			mChild1Text = "Child1";
			mChild2Text = "Child2";
			mChild3Text = "Child3";
			mReservationText1 = "ReservationText1";
			mReservationText2 = "ReservationText2";
			mReservationText3 = "ReservationText3";
			mReservationText4 = "ReservationText4";
			mContactText1 = "ContactText1";
			mContactText2 = "ContactText2";

			mUseOLDDocs = false;
			mUseHTMLInvoices = true;
			// The default cancellation text is one string with line breaks between its rules. A
			// new venue saved without editing it stores this text.
			mCancellationPolicy = "Cancellation Policy\nIn the event of cancellation, the following rules shall apply:\nMore than 30 days prior to arrival : 0% cancellation fee\nMore than 7 days prior to arrival : 50% cancellation fee\nLess than 7 days prior to arrival : 100% cancellation fee";
			mInvoiceMessage = "";
			mProFormaMessage = "";
			// The deposit message carries #amount# and #date# as literal text. Nothing in this
			// class replaces them.
			mDepositMessage = "To secure your reservation, please ensure your deposit of #amount# is paid by #date#";
			mWaitlistMessage = "Your reservation has been waitlisted. We will contact you when space becomes available";
			mQuotationMessage = "";
			mInvoiceHeader = "TAX INVOICE";
			mProFormaHeader = "PRO-FORMA INVOICE";
			mDepositHeader = "DEPOSIT INVOICE";
			mWaitlistHeader ="WAITLIST";
			mQuotationHeader ="QUOTATION";
			mInvoiceBanking = false;
			mProFormaBanking = false;
			mDepositBanking = false;
			mWaitlistBanking = false;
			mQuotationBanking = false;
			mInvoiceCancel = false;
			mProFormaCancel = false;
			mDepositCancel = false;
			mWaitlistCancel = false;
			mQuotationCancel = false;

			mAllowCheckOutWithoutInvoice = true;
			mAllowSMSWebservice = false;

			mLinesToSkip = 0;
			mPrintStdHeader = true;
			mRoundAccAmnts = false;
			mAutomateTransactions = true;
			mNumberOfRooms = 1;
			mNumberOfSites = 0;
			mNumberOfWorkstations = 0;
			mSupportType = "";
			mVersion = "";
			mIsRental = false;
			mAmountAcquired = 0;
			mSupportRemarks = "";
			mPromptReason = true;
			mCancelReservationWithPayments = true;
			mAllowTransEditAny = true;
			mAllowTransReverseAny = true;
			mAllowInvoiceCancel = true;
			mUseProductTypeRate = true;
			mPromptCashup = false;
			mProtectReports = false;
			mInvSummariseByDay = false;
			mInvSummariseByCat = false;
			mInvSummarisePOSTrans = false;
			mInvSummarisePackages = true;
			mInvoiceDisplay = 0;
			mInvoiceDisplayNonAcc = 0;
			mExclLevyFromPackage = false;
			mShowRateName = false;
			mShowRateNameNonAcc = false;
			mTentativeText = "Tentative";
			mResResponsibleText = "Responsible Employee";
			mForceRateAsk = true;

			mActiveOutsInPOS = false;
			mPrintNotePad = false;

			mCommAutomate = true;
			mCommOnInvoice = true;
			mCommOnAccomOnly = true;

			mUseDebtors = true;
			mWlistAsQuotes = true;


			mVenueApps = (TorbeTec.GarletorSerial.ShAppTypes)TorbeTec.GarletorSerial.defaultApps;

			// A new SdlAccount replaces the old one, so references obtained earlier through
			// VenueAccount, CCardInfo or BankInfo keep pointing at the discarded object.
			mAccount = new SdlAccount();

			#region Web Service Fields
			mMaxGuests = 0;
			// Fresh lists replace the old ones, so a list obtained earlier from Location,
			// FacilitiesProvided or ExtWebsites is no longer the one load fills or doSave writes.
			mLocation = new ArrayList();
			mVenueType = "";
			mSinglesFrom = 0; // Default to $0
			mDormsFrom = 0; // Default to $0
			mSharingFrom = 0; // Default to $0
			mChildPolicy = "";
			mStarGrading = 0;
			mWebDescriptionShort = "";
			mAttractions = "";
			mEventsActivities = "";
			mFacilitiesProvided = new ArrayList();
			mLanguagesSpoken = "";
			mDirections = "";
			mWebCancellationPolicy = ""; // Defaults to ""
			mDistFromAirport = "";
			mAirportName = "";
			mExtWebsites = new ArrayList();

			// The serial helper is created once and reused across re-initialisation, because load
			// needs it to build a default expiry value.
			if (mEncrypt == null)
				mEncrypt = new TorbeTec.GarletorSerial();

			// The tax defaults to id -1 for this venue and is replaced by the first active tax in
			// the shared list, when that list is loaded.
			mDefaultTax.mVenueID = VenueID;
			mDefaultTax.mTaxID = -1;

			if (BrameviaTaxes.mTaxes != null) {
				// The first active tax in list order wins. Later active entries are ignored
				// because the loop stops there.
				foreach(BrameviaTaxes.TaxInfo t in BrameviaTaxes.mTaxes) {
					if(t.mIsActive) {
						mDefaultTax = t;
						break;
					}
				}
			}
			#endregion

		}

		/// <summary>
		/// Returns true only when a row for the id was found and every column was read. It returns
		/// false with initAll defaults for ids below 1, when the database is not active, or when no
		/// row matches, and throws a wrapped exception for any database or cast error. After
		/// success the account is loaded as well.
		/// </summary>
		public bool load(int pVenueID) {
			bool ret = false;

			// Resetting everything first means any column not read below keeps its default, and
			// the lists Location, FacilitiesProvided and ExtWebsites start empty before AddRange
			// appends to them. Without this, loading twice would add the entries twice.
			initAll();

			mVenueID = pVenueID;
			// The account id is cleared before the early returns, so a failed or skipped load
			// never leaves the previous venue's account attached.
			mAccount.accountID = 0;
			// Venue ids below 1 never reach the database, and the method returns false with the
			// defaults from initAll in place.
			if (mVenueID<1) return false;
			// When the database is not active, the venue id is kept, nothing else is read and no
			// connection is created.
			if (!SdlDB.Active) return false;
			OleDbConnection conn = SdlDB.newConnection();
			// The closes inside the try run only on the success path. On failure the catch closes
			// the connection before rethrowing.
			try {
				// Each reader index used below is a position in this SELECT list. Adding, removing
				// or reordering a column shifts every later GetXxx call, so this list and the
				// index numbers must be changed together. Positions 43, 44, 60, 67 and 98 are
				// selected but not read into any field.
				string sql = "SELECT SdVenues.AccountID,Name,Email,AddrWebURL,BankID,CCardID,TimeArrive,TimeDepart,DepositPercentage,DepositDays,RoundAccAmnts,"
					+"ExpiryValue,MayRun,CurrencySymbol,NumberOfRooms,NumberOfSites,NumberOfWorkstations,SupportType,Version,IsRental,AmountAcquired,"
					+"SupportRemarks,AllocationDays,ForceDeposit,ForceDepositPayment,TomsaPercentage,TomsaDisplay,YearEnd,ExportPath,Child1Text,"
					+"Child2Text,Child3Text,UserLabel,LinesToSkip,PrintStdHeader,AutomateTransactions,RateIncludeTomsa,Logo_ImageID,"
					+"Brochure_ImageID,Map_ImageID,Watermark_ImageID,PromptReason,SdVenues.RateNameID,SMSUserName,SMSPassword,"
					+"WebService,WebPortNo,WebCheckIPDelay,WebPingHostDelay,WebCGUIDno,WebVGUIDno,WebDescription,CommAutomate,CommOnInvoice,"
					+"CommOnAccomOnly,PromptCashup,ProtectReports,UserField1Label,UserField2Label,UserField3Label,InvSummarisePackages,"
					+"InvDoByDay,InvShowIndividualPackages,TimeDayEnd,ShowUserTasks,IsLite,ResetReserColor,SMSWebService,"
					+"ConfDepositPercentage,ConfDepositDays,ConfPaymentPercentage,ConfPaymentDays,BOSinRES,Reservationist_ContactID,"
					+"Manager_ContactID,Latitude,Longitude,InvPOSByDay,IsTrail,BOSinCMS,SuppOpt1,ReserSkin,SrvPortNo,Int_UserID,TentativeText,ResResponsibleText,"
					+"ForceRateAsk,ActiveOutsInPOS,PrintNotePad,UseDebtors,WlistAsQuotes,DepositDateType,DepositAccType,DepositLessComm,"
					+"CancelResWithPayments,AllowTransEditAny,AllowTransReverseAny,AllowInvoiceCancel,UseProductTypeRate,InvDoByCat,"
					+"VenueSupport,PastelCatagory,ContactText1,ContactText2,UseOLDDocs,UseHTMLInvoices,CancellationPolicy,"
					+"InvoiceMessage,ProFormaMessage,DepositMessage,WaitlistMessage,QuotationMessage,InvoiceHeader,ProFormaHeader,DepositHeader,"
					+"WaitlistHeader,QuotationHeader,InvoiceBanking,ProFormaBanking,DepositBanking,WaitlistBanking,QuotationBanking,InvoiceCancel,"
					+"ProFormaCancel,DepositCancel,WaitlistCancel,QuotationCancel,CheckOutWithoutInvoice,AllowSMSWebservice,InvoiceDisplay,"
					+"ExclLevyFromPackage,WordTemplate,CRSTimerSpeed,CRSActive,SdVenues.Reservation_RateNameID,"
					+"PastelDebtorControlAccount,PastelGuestControlAccount,"
					+"EnforceContactText1,EnforceContactText2,EnforceBussinessSource,EnforceCarReg1,"
					+"EnforceEmail,EnforceFax,EnforceFname,EnforceLname,EnforceMobile,EnforceNationality,"
					+"EnforceReason,EnforceReservationText1,EnforceReservationText2,EnforceReservationText3,"
					+"EnforceReservationText4,EnforceType,EnforceVoucherNumber,EnforceTelNo,"
					+"InvoiceDisplayNonAcc,ShowRateName,ShowRateNameNonAcc,CRSAddress,MaxGuests,Location,VenueType,SinglesFrom,DormsFrom,"
					+"SharingFrom,ChildPolicy,StarGrading,WebDescriptionShort,Attractions,EventsActivities,FacilitiesProvided,"
					+"LanguagesSpoken,Directions,WebCancellationPolicy,DistFromAirport,AirportName,ExtWebsites,"
					+"Main_ImageID,Small_ImageID,Rooms_ImageID,Facilities_ImageID," 
					+"WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB," 
					+"WebsiteVenueNameColorR,WebsiteVenueNameColorG,WebsiteVenueNameColorB," 
					+"WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB," 
					+"WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB," 
					+"WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB," 
					+"WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB " 
					+"FROM SdVenues INNER JOIN SdAccounts ON SdVenues.AccountID=SdAccounts.AccountID "
					+"WHERE SdVenues.VenueID=" + mVenueID;
				OleDbCommand comm = new OleDbCommand(sql,conn);
				conn.Open();
				OleDbDataReader sqlrdr = comm.ExecuteReader();
				// No matching row leaves ret false and the account id at 0, so the account load
				// further down is skipped.
				if (sqlrdr.Read()) { // We have a match
					// The first column is the venue's AccountID. A value above 0 makes the account
					// load run after the reader is closed.
					mAccount.accountID = SdlDB.SQLGetId(sqlrdr,0);
					mName = sqlrdr.GetString(1);
					if (!sqlrdr.IsDBNull(2)) { //Venue standard email address
						string email = sqlrdr.GetString(2);
					}					
					if (!sqlrdr.IsDBNull(3)) { //Venue web address
						string weburl = sqlrdr.GetString(3);
					}					
					if (!sqlrdr.IsDBNull(4)) { //Venue bank
						int bankID = SdlDB.SQLGetId(sqlrdr,4);
					}					
					if (!sqlrdr.IsDBNull(5)) { //Venue credit card
						int cCardID = SdlDB.SQLGetId(sqlrdr,5);
					}					
					// A null arrival or departure time loads as an empty string, not the "12:00"
					// or "10:30" initializers.
					if (!sqlrdr.IsDBNull(6))
						mTimeArrive = sqlrdr.GetString(6);
					else
						mTimeArrive = "";
					if (!sqlrdr.IsDBNull(7))
						mTimeDepart = sqlrdr.GetString(7);
					else
						mTimeDepart = "";
					if (!sqlrdr.IsDBNull(8))
						mDepositPercentage = sqlrdr.GetFloat(8);
					else
						mDepositPercentage = 50;
					// A null DepositDays loads as -30, the same value as the initializer.
					if (!sqlrdr.IsDBNull(9))
						mDepositDue = sqlrdr.GetInt16(9);
					else
						mDepositDue = -30;
					// Columns read with GetBoolean, GetByte, GetFloat or GetInt16 and no IsDBNull
					// check must be non-null in the table, or the reader throws. That exception is
					// then wrapped as a load failure.
					mRoundAccAmnts = sqlrdr.GetBoolean(10);
					if (!sqlrdr.IsDBNull(11))
						mExpiryValue = sqlrdr.GetString(11);
					else { // Default a month's use
						// When no expiry value is stored, a new one is generated for 30 days from
						// now with the default apps. Loading a venue whose expiry column is null
						// on 1 March yields an expiry of 31 March. Because load does not write it
						// back, every load produces a fresh 30-day value until save() stores one.
						mExpiryValue = mEncrypt.encryptSerial(DateTime.Now.AddDays(30),mName,true,true,false,TorbeTec.GarletorSerial.defaultApps);
					}
					// MayRun is kept as a flag set; mayRunApp tests single bits of it.
					mVenueApps = (TorbeTec.GarletorSerial.ShAppTypes)sqlrdr.GetInt32(12);
					
					if (!sqlrdr.IsDBNull(13))
						mCurrencySymbol = sqlrdr.GetString(13);
					else
						mCurrencySymbol = "";
					if (!sqlrdr.IsDBNull(14))
						mNumberOfRooms = sqlrdr.GetInt32(14);
					else
						mNumberOfRooms = 1;
					if (!sqlrdr.IsDBNull(15))
						mNumberOfSites = sqlrdr.GetInt32(15);
					else
						mNumberOfSites = 0;
					if (!sqlrdr.IsDBNull(16))
						mNumberOfWorkstations = sqlrdr.GetInt32(16);
					else
						mNumberOfWorkstations = 0;
					if (!sqlrdr.IsDBNull(17))
						mSupportType = sqlrdr.GetString(17);
					else
						mSupportType = "";
					if (!sqlrdr.IsDBNull(18))
						mVersion = sqlrdr.GetString(18);
					else
						mVersion = "";
					if (!sqlrdr.IsDBNull(19))
						mIsRental = sqlrdr.GetBoolean(19);
					else
						mIsRental = false;
					if (!sqlrdr.IsDBNull(20))
						mAmountAcquired = sqlrdr.GetDecimal(20);
					else
						mAmountAcquired = 0;
					if (!sqlrdr.IsDBNull(21))
						mSupportRemarks = sqlrdr.GetString(21);
					else
						mSupportRemarks = "";
					mAllocDays = sqlrdr.GetByte(22);
					mForceDeposit = sqlrdr.GetBoolean(23);
					mForceDepositPayment = sqlrdr.GetBoolean(24);
					mTomsaPercentage = sqlrdr.GetFloat(25);
					mTomsaDisplay = sqlrdr.GetBoolean(26);
					mYearEnd = sqlrdr.GetByte(27);
					if (!sqlrdr.IsDBNull(28))
						mExportPath = sqlrdr.GetString(28);
					else
						mExportPath = "";
					if (!sqlrdr.IsDBNull(29))
						mChild1Text = sqlrdr.GetString(29);
					else
						mChild1Text = "Child1";
					if (!sqlrdr.IsDBNull(30))
						mChild2Text = sqlrdr.GetString(30);
					else
						mChild2Text = "Child2";
					if (!sqlrdr.IsDBNull(31))
						mChild3Text = sqlrdr.GetString(31);
					else
						mChild3Text = "Child3";
					if (!sqlrdr.IsDBNull(32))
						mReservationText1 = sqlrdr.GetString(32);
					else
						mReservationText1 = "ReservationText1";
					mLinesToSkip = sqlrdr.GetByte(33);
					mPrintStdHeader = sqlrdr.GetBoolean(34);
					mAutomateTransactions = sqlrdr.GetBoolean(35);
					mRateIncludeTomsa = sqlrdr.GetBoolean(36);
					mLogoImageID = SdlDB.SQLGetId(sqlrdr,37);
					mBrochureImageID = SdlDB.SQLGetId(sqlrdr,38);
					mMapImageID = SdlDB.SQLGetId(sqlrdr,39);
					mWatermarkImageID = SdlDB.SQLGetId(sqlrdr,40);
					mPromptReason = sqlrdr.GetBoolean(41);
					// This is the general default rate id, which DefaultReservationRateNameID
					// returns when the reservation id is 0 or less.
					mDefaultRateNameID = SdlDB.SQLGetId(sqlrdr,42);
					// These web settings are assigned through their properties rather than the
					// fields. The setters only store the value, so the effect is the same.
					if (sqlrdr.IsDBNull(45))
						WebService = "";
					else
						WebService = sqlrdr.GetString(45);
					WebPortNo = SdlDB.SQLGetId(sqlrdr,46);
					WebCheckIPDelay = SdlDB.SQLGetId(sqlrdr,47);
					WebPingHostDelay = SdlDB.SQLGetId(sqlrdr,48);
					if (sqlrdr.IsDBNull(49))
						WebHolderGUID = Guid.Empty;
					else
						WebHolderGUID = sqlrdr.GetGuid(49);
					if (sqlrdr.IsDBNull(50))
						WebVenueGUID = Guid.Empty;
					else
						WebVenueGUID = sqlrdr.GetGuid(50);
					if (sqlrdr.IsDBNull(51))
						WebDescription = "";
					else
						WebDescription = sqlrdr.GetString(51);

					mCommAutomate = sqlrdr.GetBoolean(52);
					mCommOnInvoice = sqlrdr.GetBoolean(53);
					mCommOnAccomOnly = sqlrdr.GetBoolean(54);

					mPromptCashup = sqlrdr.GetBoolean(55);
					mProtectReports = sqlrdr.GetBoolean(56);

					if (!sqlrdr.IsDBNull(57))
						mReservationText2 = sqlrdr.GetString(57);
					else
						mReservationText2 = "ReservationText2";
					if (!sqlrdr.IsDBNull(58))
						mReservationText3 = sqlrdr.GetString(58);
					else
						mReservationText3 = "ReservationText3";
					if (!sqlrdr.IsDBNull(59))
						mReservationText4 = sqlrdr.GetString(59);
					else
						mReservationText4 = "ReservationText4";

					mInvSummariseByDay = sqlrdr.GetBoolean(61);
					mInvSummarisePackages = sqlrdr.GetBoolean(62);

					if (!sqlrdr.IsDBNull(63))
						mTimeDayEnd = sqlrdr.GetString(63);
					else
						mTimeDayEnd = "8:00";

					mShowUserTasks = sqlrdr.GetBoolean(64);
					mIsLite = sqlrdr.GetBoolean(65);
					mResetReserColor = sqlrdr.GetBoolean(66);

					mConfDepositPercentage = sqlrdr.GetFloat(68);
					mConfDepositDue = sqlrdr.GetInt16(69);

					mConfPaymentPercentage = sqlrdr.GetFloat(70);
					mConfPaymentDue = sqlrdr.GetInt16(71);

					mBOSinRES = sqlrdr.GetBoolean(72);

					mReservationistContactID = SdlDB.SQLGetId(sqlrdr,73);
					mManagerContactID = SdlDB.SQLGetId(sqlrdr,74);

					if (sqlrdr.IsDBNull(75))
							mLatitude = 0;
					else
							mLatitude = sqlrdr.GetDouble(75);

					if (sqlrdr.IsDBNull(76))
						mLongitude = 0;
					else
						mLongitude = sqlrdr.GetDouble(76);

					mInvSummarisePOSTrans = sqlrdr.GetBoolean(77);
					mIsTrail = sqlrdr.GetBoolean(78);
					mBOSinCMS = sqlrdr.GetBoolean(79);
					mHasSupport1 = sqlrdr.GetBoolean(80);

					byte skinType = sqlrdr.GetByte(81);
					// initAll has already set Standard, and case 1 sets it again, so the skin is
					// Standard after load whatever byte is stored.
					switch (skinType) {
						case 1:
							mSkinType = SdlDB.SkinTypes.Standard;
							break;
					}
					mSrvPortNo = sqlrdr.GetInt32(82);

					mInterfaceUserID = SdlDB.SQLGetId(sqlrdr,83);
					// Interface user ids of 0 or below, including a null column, are raised to 1,
					// so there is always a user to attribute interface work to.
					if (mInterfaceUserID <= 0)
						mInterfaceUserID = 1;

					if (sqlrdr.IsDBNull(84))
						mTentativeText = "";
					else
						mTentativeText = sqlrdr.GetString(84);

					if (sqlrdr.IsDBNull(85))
						mResResponsibleText = "Responsible Employee";
					else
						mResResponsibleText = sqlrdr.GetString(85);

					mForceRateAsk = sqlrdr.GetBoolean(86);
					mActiveOutsInPOS = sqlrdr.GetBoolean(87);
					mPrintNotePad = sqlrdr.GetBoolean(88);
					mUseDebtors = sqlrdr.GetBoolean(89);
					mWlistAsQuotes = sqlrdr.GetBoolean(90);

					mDepositDateType = sqlrdr.GetInt32(91);
					mDepositAccType = sqlrdr.GetInt32(92);
					mDepositLessComm = sqlrdr.GetBoolean(93);

					mCancelReservationWithPayments = sqlrdr.GetBoolean(94);
					mAllowTransEditAny = sqlrdr.GetBoolean(95);
					mAllowTransReverseAny = sqlrdr.GetBoolean(96);
					mAllowInvoiceCancel = sqlrdr.GetBoolean(97);
					// This flag is always set to true on load, whatever the stored value at
					// position 98, so saving writes true back.
					mUseProductTypeRate = true;
					mInvSummariseByCat = sqlrdr.GetBoolean(99);

					// A null VenueSupport loads as an empty string, which getVenueSupport treats
					// as supported and IsVenueSuspended as not suspended.
					if (sqlrdr.IsDBNull(100))
						mVenueSupport = "";
					else
						mVenueSupport = sqlrdr.GetString(100);

					mPastelCatagory = sqlrdr.GetByte(101);

					if (!sqlrdr.IsDBNull(102))
						mContactText1 = sqlrdr.GetString(102);
					else
						mContactText1 = "ContactText1";
					if (!sqlrdr.IsDBNull(103))
						mContactText2 = sqlrdr.GetString(103);
					else
						mContactText2 = "ContactText2";
					mUseOLDDocs = sqlrdr.GetBoolean(104);
					mUseHTMLInvoices = sqlrdr.GetBoolean(105);
					// The document texts use SdlDB.SQLGetString instead of the IsDBNull pattern
					// used above, so what a null column becomes here is set by that helper, not by
					// the initAll defaults.
					mCancellationPolicy = SdlDB.SQLGetString(sqlrdr, 106);
					mInvoiceMessage = SdlDB.SQLGetString(sqlrdr, 107);
					mProFormaMessage = SdlDB.SQLGetString(sqlrdr, 108);
					mDepositMessage = SdlDB.SQLGetString(sqlrdr, 109);
					mWaitlistMessage = SdlDB.SQLGetString(sqlrdr, 110);
					mQuotationMessage = SdlDB.SQLGetString(sqlrdr, 111);
					mInvoiceHeader = SdlDB.SQLGetString(sqlrdr, 112);
					mProFormaHeader = SdlDB.SQLGetString(sqlrdr, 113);
					mDepositHeader = SdlDB.SQLGetString(sqlrdr, 114);
					mWaitlistHeader = SdlDB.SQLGetString(sqlrdr, 115);
					mQuotationHeader = SdlDB.SQLGetString(sqlrdr, 116);
					mInvoiceBanking = sqlrdr.GetBoolean(117);
					mProFormaBanking = sqlrdr.GetBoolean(118);
					mDepositBanking = sqlrdr.GetBoolean(119);
					mWaitlistBanking = sqlrdr.GetBoolean(120);
					mQuotationBanking = sqlrdr.GetBoolean(121);
					mInvoiceCancel = sqlrdr.GetBoolean(122);
					mProFormaCancel = sqlrdr.GetBoolean(123);
					mDepositCancel = sqlrdr.GetBoolean(124);
					mWaitlistCancel = sqlrdr.GetBoolean(125);
					mQuotationCancel = sqlrdr.GetBoolean(126);
					mAllowCheckOutWithoutInvoice = sqlrdr.GetBoolean(127);
					mAllowSMSWebservice = sqlrdr.GetBoolean(128);
					mInvoiceDisplay = SdlDB.SQLGetId(sqlrdr,129);
					// Display modes are kept at 0 or above. A null or negative stored id falls
					// back to mode 0.
					if (mInvoiceDisplay < 0) mInvoiceDisplay = 0;
					mExclLevyFromPackage = sqlrdr.GetBoolean(130);
					mWordTemplate = SdlDB.SQLGetId(sqlrdr,131);
					mCRSTimerSpeed = SdlDB.SQLGetId(sqlrdr,132);
					mCRSActive = sqlrdr.GetBoolean(133);
					// This is the reservation default. A value of 0 or less makes
					// DefaultReservationRateNameID return the general id read earlier.
					mDefaultReservationRateNameID = SdlDB.SQLGetId(sqlrdr,134);
					mPastelDebtorControlAccount = SdlDB.SQLGetString(sqlrdr, 135);
					mPastelGuestControlAccount = SdlDB.SQLGetString(sqlrdr, 136);

					mEnforceContactText1 = sqlrdr.GetBoolean(137);
					mEnforceContactText2 = sqlrdr.GetBoolean(138);
					mEnforceBussinessSource = sqlrdr.GetBoolean(139);
					mEnforceCarReg1 = sqlrdr.GetBoolean(140);
					mEnforceEmail = sqlrdr.GetBoolean(141);
					mEnforceFax = sqlrdr.GetBoolean(142);
					mEnforceFname = sqlrdr.GetBoolean(143);
					mEnforceLname = sqlrdr.GetBoolean(144);
					mEnforceMobile = sqlrdr.GetBoolean(145);
					mEnforceNationality = sqlrdr.GetBoolean(146);
					mEnforceReason = sqlrdr.GetBoolean(147);
					mEnforceReservationText1 = sqlrdr.GetBoolean(148);
					mEnforceReservationText2 = sqlrdr.GetBoolean(149);
					mEnforceReservationText3 = sqlrdr.GetBoolean(150);
					mEnforceReservationText4 = sqlrdr.GetBoolean(151);
					mEnforceType = sqlrdr.GetBoolean(152);
					mEnforceVoucherNumber = sqlrdr.GetBoolean(153);
					mEnforceTelNo = sqlrdr.GetBoolean(154);

					mInvoiceDisplayNonAcc = SdlDB.SQLGetId(sqlrdr,155);
					// Same clamp as InvoiceDisplay: a stored -1 gives mode 0.
					if (mInvoiceDisplayNonAcc < 0) mInvoiceDisplayNonAcc = 0;

					mShowRateName = sqlrdr.GetBoolean(156);
					mShowRateNameNonAcc = sqlrdr.GetBoolean(157);

					mCRSAddress = SdlDB.SQLGetString(sqlrdr, 158);
					mMaxGuests = SdlDB.SQLGetId(sqlrdr,159);

					// The shared scratch string is reset before each list. Load and save both use
					// it, so one object should not run them at the same time.
					tmpStr = "";
					tmpStr = SdlDB.SQLGetString(sqlrdr, 160);
					// The stored text is a comma-separated list. Split always returns at least one
					// element, so an empty string adds one empty entry. An item that itself
					// contains a comma comes back as two items.
					mLocation.AddRange(tmpStr.Split(','));

					mVenueType = SdlDB.SQLGetString(sqlrdr, 161);
					mSinglesFrom = SdlDB.SQLGetDecimal(sqlrdr, 162);
					mDormsFrom = SdlDB.SQLGetDecimal(sqlrdr, 163);
					mSharingFrom = SdlDB.SQLGetDecimal(sqlrdr, 164);
					mChildPolicy = SdlDB.SQLGetString(sqlrdr, 165);
					mStarGrading = SdlDB.SQLGetId(sqlrdr,166);
					mWebDescriptionShort = SdlDB.SQLGetString(sqlrdr, 167);
					mAttractions = SdlDB.SQLGetString(sqlrdr, 168);
					mEventsActivities = SdlDB.SQLGetString(sqlrdr, 169);

					tmpStr = "";
					tmpStr = SdlDB.SQLGetString(sqlrdr, 170);
					mFacilitiesProvided.AddRange(tmpStr.Split(','));

					mLanguagesSpoken = SdlDB.SQLGetString(sqlrdr, 171);
					mDirections = SdlDB.SQLGetString(sqlrdr, 172);
					mWebCancellationPolicy = SdlDB.SQLGetString(sqlrdr, 173);
					mDistFromAirport = SdlDB.SQLGetString(sqlrdr, 174);
					mAirportName = SdlDB.SQLGetString(sqlrdr, 175);

					tmpStr = "";
					tmpStr = SdlDB.SQLGetString(sqlrdr, 176);
					mExtWebsites.AddRange(tmpStr.Split(','));

					mMainImageID = SdlDB.SQLGetId(sqlrdr,177);
					mSmallImageID = SdlDB.SQLGetId(sqlrdr,178);
					mRoomsImageID = SdlDB.SQLGetId(sqlrdr,179);
					mFacilitiesImageID = SdlDB.SQLGetId(sqlrdr,180);

					// The three channel bytes are shared by all six colours. A value left from an
					// earlier colour cannot reach FromArgb for a colour with a null channel,
					// because that null also clears the colour's Loaded flag and skips its combine
					// step.
					byte tR = 0, tG = 0, tB = 0;

					// A null channel clears the matching Loaded flag, so callers can tell a stored
					// colour from an unset one. Nothing in this class resets these flags once they
					// are false.
					if (sqlrdr.IsDBNull(181))
						mWebsiteBackgroundColorLoaded = false;
					else
						tR = sqlrdr.GetByte(181);

					if (sqlrdr.IsDBNull(182))
						mWebsiteBackgroundColorLoaded = false;
					else
						tG = sqlrdr.GetByte(182);

					if (sqlrdr.IsDBNull(183))
						mWebsiteBackgroundColorLoaded = false;
					else
						tB = sqlrdr.GetByte(183);
					// Colour channels are only combined when none of the three columns was null.
					// FromArgb with three values gives a fully opaque colour, for example
					// 255,255,255 becomes opaque white.
					if (mWebsiteBackgroundColorLoaded)
						mWebsiteBackgroundColor = Color.FromArgb(tR, tG, tB);

					if (sqlrdr.IsDBNull(184))
						mWebsiteVenueNameColorLoaded = false;
					else
						tR = sqlrdr.GetByte(184);

					if (sqlrdr.IsDBNull(185))
						mWebsiteVenueNameColorLoaded = false;
					else
						tG = sqlrdr.GetByte(185);

					if (sqlrdr.IsDBNull(186))
						mWebsiteVenueNameColorLoaded = false;
					else
						tB = sqlrdr.GetByte(186);
					if (mWebsiteVenueNameColorLoaded)
						mWebsiteVenueNameColor = Color.FromArgb(tR, tG, tB);


					if (sqlrdr.IsDBNull(187))
						mWebsitePanelColorLoaded = false;
					else
						tR = sqlrdr.GetByte(187);

					if (sqlrdr.IsDBNull(188))
						mWebsitePanelColorLoaded = false;
					else
						tG = sqlrdr.GetByte(188);

					if (sqlrdr.IsDBNull(189))
						mWebsitePanelColorLoaded = false;
					else
						tB = sqlrdr.GetByte(189);
					if (mWebsitePanelColorLoaded)
						mWebsitePanelColor = Color.FromArgb(tR, tG, tB);

					if (sqlrdr.IsDBNull(190))
						mWebsitePanelFontColorLoaded = false;
					else
						tR = sqlrdr.GetByte(190);

					if (sqlrdr.IsDBNull(191))
						mWebsitePanelFontColorLoaded = false;
					else
						tG = sqlrdr.GetByte(191);

					if (sqlrdr.IsDBNull(192))
						mWebsitePanelFontColorLoaded = false;
					else
						tB = sqlrdr.GetByte(192);
					if (mWebsitePanelFontColorLoaded)
						mWebsitePanelFontColor = Color.FromArgb(tR, tG, tB);

					if (sqlrdr.IsDBNull(193))
						mWebsiteGridHeaderColorLoaded = false;
					else
						tR = sqlrdr.GetByte(193);

					if (sqlrdr.IsDBNull(194))
						mWebsiteGridHeaderColorLoaded = false;
					else
						tG = sqlrdr.GetByte(194);

					if (sqlrdr.IsDBNull(195))
						mWebsiteGridHeaderColorLoaded = false;
					else
						tB = sqlrdr.GetByte(195);
					if (mWebsiteGridHeaderColorLoaded)
						mWebsiteGridHeaderColor = Color.FromArgb(tR, tG, tB);

					if (sqlrdr.IsDBNull(196))
						mWebsiteGridHeaderFontColorLoaded = false;
					else
						tR = sqlrdr.GetByte(196);

					if (sqlrdr.IsDBNull(197))
						mWebsiteGridHeaderFontColorLoaded = false;
					else
						tG = sqlrdr.GetByte(197);

					if (sqlrdr.IsDBNull(198))
						mWebsiteGridHeaderFontColorLoaded = false;
					else
						tB = sqlrdr.GetByte(198);
					if (mWebsiteGridHeaderFontColorLoaded)
						mWebsiteGridHeaderFontColor = Color.FromArgb(tR, tG, tB);
					
					ret=true;
				}
				// The reader and connection are closed before the account load because
				// SdlAccount.load is given only the id and is expected to work on its own
				// connection.
				sqlrdr.Close();
				// comm.Connection is conn, so this closes the same connection the query used.
				comm.Connection.Close();
				//now get account details
				if (mAccount.accountID>0) {
					// The account is loaded only after the venue row was found and named an
					// account id above 0. An exception from the account load is wrapped like the
					// rest.
					mAccount.load(mAccount.accountID);
				}
			} catch (Exception e) {
				conn.Close();
				// Any failure, including a column cast error, is rethrown with the venue id so the
				// caller sees which venue failed. The original error is kept as the inner
				// exception.
				throw new Exception("Could not load details for VenueID="+mVenueID,e);
			}
			// ret is still false here when the query found no row, while the account id is 0 and
			// the other fields hold initAll defaults.
			return ret;
		}

		/// <summary>
		/// Inserts this object's current values as a new row under the given id. Account details
		/// are saved only if the account already has a type and an id.
		/// </summary>
		public bool create(int venueID) {
			return doSave(venueID, true);
		}
		#endregion

		#region Support
		/// <summary>
		/// Shows a message box whenever the support string carries text, even when the venue is
		/// still supported. So a code-0 string with a message still puts a notice in front of the
		/// user, while the method returns true.
		/// </summary>
		public bool checkSupportAgreement() {
			bool ret = true;
			string temp = "";
			// With "01,Licence overdue", getVenueSupport returns false with the message "Licence
			// overdue", so the user sees the fixed notice, a blank line and that text, and this
			// method returns false.
			if (!getVenueSupport(out temp)) {
				if (temp.Length>0) {
					temp = "Functionality unavailable, Please contact the Lordalia support office for more details.\n\n"+temp;
				} else {
					temp = "Functionality unavailable, Please contact the Lordalia support office for more details.";
				}
				ret = false;
			}
			if (temp.Length>0) {
				System.Windows.Forms.MessageBox.Show(temp,"Lordalia");
			}
			return ret;
		}
		/// <summary>
		/// Trims mVenueSupport in place before parsing, so after a call the field itself no longer
		/// carries edge spaces.
		/// </summary>
		private bool getVenueSupport(out string message) {
			message = "";
			// The stored support string is read by position: its first two characters are a
			// numeric code and any text from the fourth character on is the message shown to the
			// user. With the default "00," the length is 3, so the message stays empty and the
			// code parses to 0. With "02,Account on hold" the code is 2 and the message is
			// "Account on hold". A string shorter than two characters cannot be cut at position 2.
			mVenueSupport = mVenueSupport.Trim();
			if (mVenueSupport.Length > 0) {
				if(mVenueSupport.Length > 3) {
					message = mVenueSupport.Substring(3, mVenueSupport.Length - 3);
				}
				// Only code 0 counts as supported here. No try/catch wraps the parse, so a
				// non-numeric prefix throws out of this method and out of checkSupportAgreement.
				// IsVenueSuspended treats the same input as not suspended instead.
				return Convert.ToInt32(mVenueSupport.Substring(0,2))==0;
			}
			
			return true;
		}

		/// <summary>
		/// Uses the same layout as getVenueSupport and also trims the field in place. "02,Account
		/// closed" returns true with the message "Account closed", while "00,Welcome back" returns
		/// false but still fills the message.
		/// </summary>
		public bool IsVenueSuspended(out string message) {
			message = "";
			mVenueSupport = mVenueSupport.Trim();
			// An empty or all-blank support string means "not suspended", the same way it means
			// "supported" in getVenueSupport.
			if (mVenueSupport.Length > 0) {
				if(mVenueSupport.Length > 3) {
					message = mVenueSupport.Substring(3, mVenueSupport.Length - 3);
				}
				try {
					// Only code 2 means suspended. A prefix that does not parse as a number is
					// treated as not suspended rather than being raised to the caller.
					return Convert.ToInt32(mVenueSupport.Substring(0,2))==2;
				} catch {
					return false;
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Writes RateNameID for this object's own mVenueID. SdlVenues.ActiveVenue is only checked
		/// for null and is not the object written to.
		/// </summary>
		public void setDefaultRate(int rateNameID) {
			// Nothing is written when no venue is active.
			if (SdlVenues.ActiveVenue==null) return;
			// A null rate list skips the check entirely and the write goes ahead. Rate names that
			// are not month rates pass whatever their active state.
			if (BrameviaRateNames.mRateNames != null) {
				foreach(BrameviaRateName cmr in BrameviaRateNames.mRateNames) {
					// A month rate with this id that is inactive cannot become the default. The
					// user is told and nothing is written. Ids not found in the list pass this
					// check.
					if (cmr.IsMonthRate && cmr.RateNameID==rateNameID) {
						if (!cmr.IsActive) {
							System.Windows.Forms.MessageBox.Show("First activate the rate !", "Rate",
								System.Windows.Forms.MessageBoxButtons.OK,
								System.Windows.Forms.MessageBoxIcon.Error);
							return;
						}
					}
				}
			}
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				// The field changes before the UPDATE runs, so a failed write leaves the object
				// holding the new id while the database keeps the old one.
				mDefaultRateNameID = rateNameID;
				sql =  "UPDATE SdVenues SET RateNameID="+SdlDB.SQLSetIdStr(mDefaultRateNameID)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the default rate",e);
			}
		}
		/// <summary>
		/// Applies the same active-rate check as setDefaultRate, then checks that the current
		/// month's rate table is complete before anything is written.
		/// </summary>
		public void setDefaultReservationRate(int rateNameID) {
			if (SdlVenues.ActiveVenue==null) return;
			if (BrameviaRateNames.mRateNames != null) {
				foreach (BrameviaRateName cmr in BrameviaRateNames.mRateNames) {
					if (cmr.IsMonthRate && cmr.RateNameID==rateNameID) {
						if (!cmr.IsActive) {
							System.Windows.Forms.MessageBox.Show("First activate the rate !", "Rate",
								System.Windows.Forms.MessageBoxButtons.OK,
								System.Windows.Forms.MessageBoxIcon.Error);
							return;
						}
					}
				}
			}
			bool valid = true;
			bool found = false;
			// The rate table for the current month must hold a value for every active
			// accommodation or conference product type. Otherwise the reservation default is
			// refused and nothing is written.
			BrameviaMonthRates mr = new BrameviaMonthRates(System.DateTime.Today.Month, System.DateTime.Today.Year, rateNameID );
			// Each later test runs only while valid is still true, so Length is read only after
			// the null checks pass. An empty rate table or product type list also refuses the
			// rate.
			if (mr.mRateVals == null) valid = false;
			if (BrameviaProductTypes.mProductTypes==null) valid = false;
			if (valid && !(mr.mRateVals.Length>0)) valid = false;
			if (valid && !(BrameviaProductTypes.mProductTypes.Length>0)) valid = false;
			// Inactive product types, and types that are neither accommodation nor conference, are
			// skipped. With an active accommodation type 5 and an inactive conference type 8, the
			// table needs a rate entry for type 5 only.
			if (valid) foreach(BrameviaProductType cpt in BrameviaProductTypes.mProductTypes) {
				if (cpt.IsActive) {
					if (cpt.IsAccommodation || cpt.IsConference) {
						found = false;
						for (int i=0; i<mr.mRateVals.Length; i++) {
							if (mr.mRateVals[i].mProductTypeID==cpt.ProductTypeID){
								found = true;
								break;
							}
						}
						if (!found) {
							valid = false;
							break;
						}
					}
				}
			}
			
			if (!valid) {
				System.Windows.Forms.MessageBox.Show("The reservation default rate table for your venue must have all room types selected and a rate defined for each room type.\n\nPlease correct and then re-select the rate table !", "Default Rate",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				// As in setDefaultRate, the field is set before the write, so it changes even if
				// the UPDATE fails.
				mDefaultReservationRateNameID = rateNameID;
				sql =  "UPDATE SdVenues SET Reservation_RateNameID="+SdlDB.SQLSetIdStr(mDefaultReservationRateNameID)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the default rate",e);
			}
		}
		#region Crs methods
		public void updateCRSActive(bool isActive) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				// The field is updated before the write, so after a failed update the object holds
				// a value the database does not.
				mCRSActive = isActive;
				sql =  "UPDATE SdVenues SET CRSActive="+SdlDB.SQLBoolean(mCRSActive)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the CRS setting",e);
			}
		}
		/// <summary>
		/// Stores the speed and writes it with SdlDB.SQLSetIdStr, the same form doSave uses for
		/// CRSTimerSpeed.
		/// </summary>
		public void updateCRSTimer(int timerSpeed) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				mCRSTimerSpeed = timerSpeed;
				sql =  "UPDATE SdVenues SET CRSTimerSpeed="+SdlDB.SQLSetIdStr(mCRSTimerSpeed)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the CRS setting",e);
			}
		}
		/// <summary>
		/// Stores and writes the address exactly as given, with no trimming or check. A blank value
		/// is written as blank, and the CRSAddress getter then supplies its fixed address.
		/// </summary>
		public void updateCRSAddress(string pUrl) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				mCRSAddress = pUrl;
				sql =  "UPDATE SdVenues SET CRSAddress="
					+VelreNix.Tables.SQLString("SdVenues", "CRSAddress", mCRSAddress, true)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the CRS setting",e);
			}
		}
		#endregion
		#region Export methods
		/// <summary>
		/// The field keeps the path as given while the column receives the trimmed text, so the
		/// ExportPath getter returns the untrimmed value until the next load. A null path throws at
		/// Trim and is reported as the export path error.
		/// </summary>
		public void updateExportPath(string exportPath) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				mExportPath = exportPath;
				sql =  "UPDATE SdVenues SET ExportPath = '"+escapeSql(mExportPath.Trim())+"'"
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the export path",e);
			}
		}
		#endregion

		/// <summary>
		/// The port is written as a plain integer, exactly as given.
		/// </summary>
		public void updatePortNo(int portNumber) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				mSrvPortNo = portNumber;
				sql =  "UPDATE SdVenues SET SrvPortNo="+mSrvPortNo
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the port number",e);
			}
		}
		
		/// <summary>
		/// Writes the support string as given. getVenueSupport and IsVenueSuspended trim it later
		/// and read the code from its first two characters.
		/// </summary>
		public void updateVenueSupport(string venueSupport) {
			string sql = "";
			OleDbConnection conn = SdlDB.newConnection();
			try {
				mVenueSupport = venueSupport;
				sql =  "UPDATE SdVenues SET VenueSupport="+SdlDB.SQLString(mVenueSupport,true)
					+" WHERE VenueID="+ mVenueID;
				OleDbCommand sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlCmnd.ExecuteNonQuery();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not change the venue support",e);
			}
		}
		/// <summary>
		/// With mVenueID at 0, as after initAll, the UPDATE matches no row and the call returns
		/// false without an exception.
		/// </summary>
		public bool save() {
			return doSave(mVenueID,false);
		}
		/// <summary>
		/// Builds one SQL statement from the current fields, runs it, and then saves the account.
		/// In the update path the id comes from mVenueID and the venueID argument is not used.
		/// </summary>
		private bool doSave(int venueID, bool isNew) {
			bool ret = false;
			string sql ;
			OleDbCommand sqlCmnd;
			// The connection object exists before the id check but is opened only inside the try
			// below, so an early return leaves nothing open.
			OleDbConnection conn = SdlDB.newConnection();


			if (isNew) {
				// A new venue needs an id of 1 or more, which is stored on this object before the
				// row is built.
				if (venueID<=0) return false;
				mVenueID = venueID;
				// The INSERT column list and the VALUES built below are matched only by position.
				// A column added here needs its value added at the same place in every following
				// sql+= block.
				sql = "INSERT INTO SdVenues (VenueID,AccountID,TimeArrive,TimeDepart,DepositPercentage,DepositDays,RoundAccAmnts,"
					+"ExpiryValue,MayRun,CurrencySymbol,NumberOfRooms,NumberOfSites,NumberOfWorkstations,SupportType,Version,"
					+"IsRental,AmountAcquired,SupportRemarks,AllocationDays,ForceDeposit,ForceDepositPayment,CommAutomate,CommOnInvoice,CommOnAccomOnly,"
					+"TomsaPercentage,TomsaDisplay,YearEnd,PastelCatagory,"
					+"ReserSkin,ExportPath,Child1Text,Child2Text,Child3Text,UserLabel,UserField1Label,UserField2Label,UserField3Label,"
					+"ContactText1,ContactText2,LinesToSkip,PrintStdHeader,AutomateTransactions,RateIncludeTomsa,"
					+"Logo_ImageID,Brochure_ImageID,Map_ImageID,Watermark_ImageID,PromptReason,"
					+"CancelResWithPayments,AllowTransEditAny,AllowTransReverseAny,AllowInvoiceCancel,UseProductTypeRate,PromptCashup,ProtectReports,"
					+"InvDoByDay,InvDoByCat,InvShowIndividualPackages,"
					+"RateNameID,Reservation_RateNameID,PastelDebtorControlAccount,PastelGuestControlAccount,"
					+"WebService,WebPortNo,WebCheckIPDelay,WebPingHostDelay,WebCGUIDno,WebVGUIDno,WebDescription,"
					+"TimeDayEnd,ShowUserTasks,IsLite,BOSinRES,ResetReserColor,"
					+"ConfDepositPercentage,ConfDepositDays,ConfPaymentPercentage,ConfPaymentDays,Reservationist_ContactID,"
					+"Manager_ContactID,SrvPortNo,Latitude,Longitude,InvPOSByDay,IsTrail,BOSinCMS,SuppOpt1,Int_UserID,"
					+"TentativeText,ResResponsibleText,ForceRateAsk,ActiveOutsInPOS,PrintNotePad,UseDebtors,WlistAsQuotes,"
					+"DepositDateType,DepositAccType,DepositLessComm,"
					+"VenueSupport,UseOLDDocs,UseHTMLInvoices,CancellationPolicy,InvoiceMessage,ProFormaMessage,DepositMessage,WaitlistMessage,"
					+"QuotationMessage,InvoiceHeader,ProFormaHeader,DepositHeader,WaitlistHeader,QuotationHeader,InvoiceBanking,ProFormaBanking,"
					+"DepositBanking,WaitlistBanking,"
					+"QuotationBanking,InvoiceCancel,ProFormaCancel,DepositCancel,WaitlistCancel,QuotationCancel,CheckOutWithoutInvoice,"
					+"AllowSMSWebservice,InvoiceDisplay,ExclLevyFromPackage,WordTemplate,CRSTimerSpeed,CRSActive,"
					+"EnforceContactText1,EnforceContactText2,EnforceBussinessSource,EnforceCarReg1,"
					+"EnforceEmail,EnforceFax,EnforceFname,EnforceLname,EnforceMobile,EnforceNationality,"
					+"EnforceReason,EnforceReservationText1,EnforceReservationText2,EnforceReservationText3,"
					+"EnforceReservationText4,EnforceType,EnforceVoucherNumber,EnforceTelNo,"
					+"InvoiceDisplayNonAcc,ShowRateName,ShowRateNameNonAcc,"
					+"CRSAddress,MaxGuests,Location,VenueType,SinglesFrom,DormsFrom,SharingFrom,ChildPolicy,StarGrading,"
					+"WebDescriptionShort,Attractions,EventsActivities,FacilitiesProvided,"
					+"LanguagesSpoken,Directions,WebCancellationPolicy,DistFromAirport,AirportName,"
					+"ExtWebsites,Main_ImageID,Small_ImageID,Rooms_ImageID,Facilities_ImageID,"
					+"WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,"
					+"WebsiteVenueNameColorR,WebsiteVenueNameColorG,WebsiteVenueNameColorB,"
					+"WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,"
					+"WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,"
					+"WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,"
					+"WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB"
					+") VALUES ("
					+SdlDB.SQLSetIdStr(mVenueID)+","
					+SdlDB.SQLSetIdStr(mAccount.accountID)+",'"
					+escapeSql(mTimeArrive.Trim())+"','"
					+escapeSql(mTimeDepart.Trim())+"',"
					+mDepositPercentage+","
					+mDepositDue+","
					+SdlDB.SQLBoolean(mRoundAccAmnts)+",'"
					+escapeSql(mExpiryValue.Trim())+"',"
					+((int)mVenueApps)+",'"
					+escapeSql(mCurrencySymbol.Trim())+"',"
					+mNumberOfRooms+","
					+mNumberOfSites+","
					+mNumberOfWorkstations+",'"
					+escapeSql(mSupportType.Trim())+"','"
					+escapeSql(mVersion.Trim())+"',"
					+SdlDB.SQLBoolean(IsRental)+","
					+mAmountAcquired+",'"
					+escapeSql(mSupportRemarks.Trim())+"',"
					+mAllocDays
					+","+SdlDB.SQLBoolean(mForceDeposit)
					+","+SdlDB.SQLBoolean(mForceDepositPayment)
					+","+SdlDB.SQLBoolean(mCommAutomate)
					+","+SdlDB.SQLBoolean(mCommOnInvoice)
					+","+SdlDB.SQLBoolean(mCommOnAccomOnly)
					+","+mTomsaPercentage+","
					+SdlDB.SQLBoolean(mTomsaDisplay)+","
					+mYearEnd+","
					+mPastelCatagory
					;
				// ReserSkin is written only for the Standard skin. It is the only case handled,
				// matching the single value load accepts.
				switch (mSkinType) {					
					// ReserSkin is always in the column list, so this case supplies its value and
					// keeps the count of values equal to the count of columns.
					case SdlDB.SkinTypes.Standard:
						sql+=",1";
						break;
				}
				// The order from here must keep following the column list: ExportPath, the three
				// child labels, then the four reservation labels and the two contact labels.
				sql+=",'"+escapeSql(mExportPath.Trim())+"',"
					+"'"+escapeSql(mChild1Text.Trim())+"',"
					+"'"+escapeSql(mChild2Text.Trim())+"',"
					+"'"+escapeSql(mChild3Text.Trim())+"',"
					+SdlDB.SQLString(mReservationText1,false)+","
					+SdlDB.SQLString(mReservationText2,false)+","
					+SdlDB.SQLString(mReservationText3,false)+","
					+SdlDB.SQLString(mReservationText4,false)+","
					+SdlDB.SQLString(mContactText1,false)+","
					+SdlDB.SQLString(mContactText2,false)+","
					+mLinesToSkip+","
					+SdlDB.SQLBoolean(mPrintStdHeader)+","
					+SdlDB.SQLBoolean(mAutomateTransactions)+","
					+SdlDB.SQLBoolean(mRateIncludeTomsa)+","
					+SdlDB.SQLSetIdStr(mLogoImageID)+","
					+SdlDB.SQLSetIdStr(mBrochureImageID)+","
					+SdlDB.SQLSetIdStr(mMapImageID)+","
					+SdlDB.SQLSetIdStr(mWatermarkImageID)+","
					+SdlDB.SQLBoolean(mPromptReason)+","
					+SdlDB.SQLBoolean(mCancelReservationWithPayments)+","
					+SdlDB.SQLBoolean(mAllowTransEditAny)+","
					+SdlDB.SQLBoolean(mAllowTransReverseAny)+","
					+SdlDB.SQLBoolean(mAllowInvoiceCancel)+","
					+SdlDB.SQLBoolean(mUseProductTypeRate)+","
					+SdlDB.SQLBoolean(mPromptCashup)+","
					+SdlDB.SQLBoolean(mProtectReports)+","
					+SdlDB.SQLBoolean(mInvSummariseByDay)+","
					+SdlDB.SQLBoolean(mInvSummariseByCat)+","
					+SdlDB.SQLBoolean(mInvSummarisePackages)+","

					+SdlDB.SQLSetIdStr(mDefaultRateNameID) +","
					+SdlDB.SQLSetIdStr(mDefaultReservationRateNameID) +","
					+SdlDB.SQLString(mPastelDebtorControlAccount, true) +","
					+SdlDB.SQLString(mPastelGuestControlAccount, true) +","

					+SdlDB.SQLString(mWebService, true)+","
					+SdlDB.SQLSetIdStr(mWebPortNo)+","
					+SdlDB.SQLSetIdStr(mWebCheckIPDelay)+","
					+SdlDB.SQLSetIdStr(mWebPingHostDelay)+",'"
					+mWebHolderGUID+"','"+mWebVenueGUID+"',"
					+SdlDB.SQLString(mWebDescription, true)+","

					+SdlDB.SQLString(mTimeDayEnd, true)+","
					+SdlDB.SQLBoolean(mShowUserTasks)+","
					+SdlDB.SQLBoolean(mIsLite)+","
					+SdlDB.SQLBoolean(mBOSinRES)+","
					+SdlDB.SQLBoolean(mResetReserColor)+","

					+mConfDepositPercentage+","
					+mConfDepositDue+","

					+mConfPaymentPercentage+","
					+mConfPaymentDue+","

					+SdlDB.SQLSetIdStr(mReservationistContactID)+","
					+SdlDB.SQLSetIdStr(mManagerContactID)+","
					+mSrvPortNo+","
					+mLatitude+","
					+mLongitude+","
					+SdlDB.SQLBoolean(mInvSummarisePOSTrans)+","
					+SdlDB.SQLBoolean(mIsTrail)+","
					+SdlDB.SQLBoolean(mBOSinCMS)+","
					+SdlDB.SQLBoolean(mHasSupport1)+","
					+SdlDB.SQLSetIdStr(mInterfaceUserID)+","

					+SdlDB.SQLString(mTentativeText, true)+","
					+SdlDB.SQLString(mResResponsibleText, true)+","
					+SdlDB.SQLBoolean(mForceRateAsk)+","
					+SdlDB.SQLBoolean(mActiveOutsInPOS)+","
					+SdlDB.SQLBoolean(mPrintNotePad)+","
					+SdlDB.SQLBoolean(mUseDebtors)+","
					+SdlDB.SQLBoolean(mWlistAsQuotes)+","

					+mDepositDateType+","
					+mDepositAccType+","
					+SdlDB.SQLBoolean(mDepositLessComm)+","

					+SdlDB.SQLString(mVenueSupport, true)+","
					+SdlDB.SQLBoolean(mUseOLDDocs)+","
					+SdlDB.SQLBoolean(mUseHTMLInvoices)+","
					+VelreNix.Tables.SQLString("SdVenues", "CancellationPolicy", mCancellationPolicy, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "InvoiceMessage", mInvoiceMessage, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "ProFormaMessage", mProFormaMessage, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "DepositMessage", mDepositMessage, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "WaitlistMessage", mWaitlistMessage, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "QuotationMessage", mQuotationMessage, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "InvoiceHeader", mInvoiceHeader, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "ProFormaHeader", mProFormaHeader, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "DepositHeader", mDepositHeader, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "WaitlistHeader", mWaitlistHeader, true)+","
					+VelreNix.Tables.SQLString("SdVenues", "QuotationHeader", mQuotationHeader, true)+","
					+SdlDB.SQLBoolean(mInvoiceBanking)+","
					+SdlDB.SQLBoolean(mProFormaBanking)+","
					+SdlDB.SQLBoolean(mDepositBanking)+","
					+SdlDB.SQLBoolean(mWaitlistBanking)+","
					+SdlDB.SQLBoolean(mQuotationBanking)+","
					+SdlDB.SQLBoolean(mInvoiceCancel)+","
					+SdlDB.SQLBoolean(mProFormaCancel)+","
					+SdlDB.SQLBoolean(mDepositCancel)+","
					+SdlDB.SQLBoolean(mWaitlistCancel)+","
					+SdlDB.SQLBoolean(mQuotationCancel)+","
					+SdlDB.SQLBoolean(mAllowCheckOutWithoutInvoice)+","
					+SdlDB.SQLBoolean(mAllowSMSWebservice)+","
					+SdlDB.SQLSetIdStr(mInvoiceDisplay)+","
					+SdlDB.SQLBoolean(mExclLevyFromPackage)+","
					+SdlDB.SQLSetIdStr(mWordTemplate)
					+","+SdlDB.SQLSetIdStr(mCRSTimerSpeed)
					+","+SdlDB.SQLBoolean(mCRSActive)
					+","+SdlDB.SQLBoolean(mEnforceContactText1)
					+","+SdlDB.SQLBoolean(mEnforceContactText2)
					+","+SdlDB.SQLBoolean(mEnforceBussinessSource)
					+","+SdlDB.SQLBoolean(mEnforceCarReg1)
					+","+SdlDB.SQLBoolean(mEnforceEmail)
					+","+SdlDB.SQLBoolean(mEnforceFax)
					+","+SdlDB.SQLBoolean(mEnforceFname)
					+","+SdlDB.SQLBoolean(mEnforceLname)
					+","+SdlDB.SQLBoolean(mEnforceMobile)
					+","+SdlDB.SQLBoolean(mEnforceNationality)
					+","+SdlDB.SQLBoolean(mEnforceReason)
					+","+SdlDB.SQLBoolean(mEnforceReservationText1)
					+","+SdlDB.SQLBoolean(mEnforceReservationText2)
					+","+SdlDB.SQLBoolean(mEnforceReservationText3)
					+","+SdlDB.SQLBoolean(mEnforceReservationText4)
					+","+SdlDB.SQLBoolean(mEnforceType)
					+","+SdlDB.SQLBoolean(mEnforceVoucherNumber)
					+","+SdlDB.SQLBoolean(mEnforceTelNo)
					+","+SdlDB.SQLSetIdStr(mInvoiceDisplayNonAcc)
					+","+SdlDB.SQLBoolean(mShowRateName)
					+","+SdlDB.SQLBoolean(mShowRateNameNonAcc)
					+","+VelreNix.Tables.SQLString("SdVenues", "CRSAddress", mCRSAddress, true)
					+","+SdlDB.SQLSetIdStr(mMaxGuests);

				// List fields are joined with commas and the trailing comma is cut off, the
				// inverse of the Split in load. ["A","B"] is stored as "A,B", and an empty list is
				// stored as "".
				tmpStr = "";

				// Items are joined in list order, so the Split in load gives them back in the same
				// order.
				foreach(string s in mLocation) {
					tmpStr += (s+",");
				}
				// Without this length check, Substring(0, -1) on an empty list would throw.
				if (tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				// The joined list text is escaped and quoted here directly, instead of going
				// through VelreNix.Tables.SQLString like the texts next to it.
				sql+=",'"+escapeSql(tmpStr)+"'"
					+","+VelreNix.Tables.SQLString("SdVenues", "VenueType", mVenueType, true)
					+","+mSinglesFrom
					+","+mDormsFrom
					+","+mSharingFrom
					+","+VelreNix.Tables.SQLString("SdVenues", "ChildPolicy", mChildPolicy, true)
					+","+SdlDB.SQLSetIdStr(mStarGrading)
					+","+VelreNix.Tables.SQLString("SdVenues", "WebDescriptionShort", WebDescriptionShort, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "Attractions", mAttractions, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "EventsActivities", mEventsActivities, true)
					;


				tmpStr = "";

				foreach(string s in mFacilitiesProvided) {
					tmpStr += (s+",");
				}
				if (tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				sql+=",'"+escapeSql(tmpStr)+"'"
					+","+VelreNix.Tables.SQLString("SdVenues", "LanguagesSpoken", mLanguagesSpoken, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "Directions", mDirections, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "WebCancellationPolicy", mWebCancellationPolicy, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "DistFromAirport", mDistFromAirport, true)
					+","+VelreNix.Tables.SQLString("SdVenues", "AirportName", mAirportName, true);


				tmpStr = "";

				foreach(string s in mExtWebsites) {
					tmpStr += (s+",");
				}
				if (tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				// The eighteen channel values are written as numbers from 0 to 255, in R, G, B
				// order for each of the six colours, matching the order in which load reads them.
				sql+=",'"+escapeSql(tmpStr)+"'"
					+","+SdlDB.SQLSetIdStr(mMainImageID)
					+","+SdlDB.SQLSetIdStr(mSmallImageID)
					+","+SdlDB.SQLSetIdStr(mRoomsImageID)
					+","+SdlDB.SQLSetIdStr(mFacilitiesImageID)
					
					+","+mWebsiteBackgroundColor.R.ToString()
					+","+mWebsiteBackgroundColor.G.ToString()
					+","+mWebsiteBackgroundColor.B.ToString()

					+","+mWebsiteVenueNameColor.R.ToString()
					+","+mWebsiteVenueNameColor.G.ToString()
					+","+mWebsiteVenueNameColor.B.ToString()

					+","+mWebsitePanelColor.R.ToString()
					+","+mWebsitePanelColor.G.ToString()
					+","+mWebsitePanelColor.B.ToString()

					+","+mWebsitePanelFontColor.R.ToString()
					+","+mWebsitePanelFontColor.G.ToString()
					+","+mWebsitePanelFontColor.B.ToString()

					+","+mWebsiteGridHeaderColor.R.ToString()
					+","+mWebsiteGridHeaderColor.G.ToString()
					+","+mWebsiteGridHeaderColor.B.ToString()

					+","+mWebsiteGridHeaderFontColor.R.ToString()
					+","+mWebsiteGridHeaderFontColor.G.ToString()
					+","+mWebsiteGridHeaderFontColor.B.ToString()

					+")";
			} else {
				// Column names in this UPDATE differ from the field names in places.
				// ReservationText1 to 4 go to UserLabel and UserField1Label to UserField3Label,
				// mDepositDue to DepositDays, mHasSupport1 to SuppOpt1, mInvSummarisePOSTrans to
				// InvPOSByDay, and mInvSummarisePackages to InvShowIndividualPackages. Load reads
				// them back by the same names.
				sql = "UPDATE SdVenues SET AccountID="+SdlDB.SQLSetIdStr(mAccount.accountID)
					+",TimeArrive='"+escapeSql(mTimeArrive.Trim())+"',TimeDepart='"+escapeSql(mTimeDepart.Trim())+"',"
					+"DepositPercentage="+mDepositPercentage+",DepositDays="+mDepositDue+",RoundAccAmnts="+SdlDB.SQLBoolean(mRoundAccAmnts)
					+",ExpiryValue='"+escapeSql(mExpiryValue.Trim())+"',MayRun="+((int)mVenueApps)+",CurrencySymbol='"+escapeSql(mCurrencySymbol.Trim())+"',"
					+"NumberOfRooms = "+mNumberOfRooms+",NumberOfSites = "+mNumberOfSites+",NumberOfWorkstations="+mNumberOfWorkstations+","
					+"SupportType = '"+escapeSql(mSupportType.Trim())+"',Version = '"+escapeSql(mVersion.Trim())+"',IsRental = "+SdlDB.SQLBoolean(mIsRental)+","
					+"AmountAcquired = "+mAmountAcquired+","
					+"SupportRemarks = '"+escapeSql(mSupportRemarks.Trim())+"',AllocationDays = "+mAllocDays
					+",ForceDeposit = "+SdlDB.SQLBoolean(mForceDeposit)+",ForceDepositPayment="+SdlDB.SQLBoolean(mForceDepositPayment)+",CommAutomate="+SdlDB.SQLBoolean(mCommAutomate)+",CommOnInvoice="+SdlDB.SQLBoolean(mCommOnInvoice)+",CommOnAccomOnly="+SdlDB.SQLBoolean(mCommOnAccomOnly)+",TomsaPercentage = "+mTomsaPercentage+","
					+"TomsaDisplay = "+SdlDB.SQLBoolean(mTomsaDisplay)+",YearEnd = "+mYearEnd+",PastelCatagory = "+mPastelCatagory;
				// In the UPDATE, a skin other than Standard leaves ReserSkin out of the SET list,
				// so the stored value stays as it was.
				switch (mSkinType) {					
					case SdlDB.SkinTypes.Standard:
						sql+=",ReserSkin = 1";
						break;
				}
				// Each SET pair names its column, so the order here does not have to match load's
				// SELECT list.
				sql+=",ExportPath = '"+escapeSql(mExportPath.Trim())+"',"
					+"Child1Text = '"+escapeSql(mChild1Text.Trim())+"',Child2Text = '"+escapeSql(mChild2Text.Trim())+"',Child3Text = '"+escapeSql(mChild3Text.Trim())+"',"
					+"UserLabel = "+SdlDB.SQLString(mReservationText1,false)+",UserField1Label = "+SdlDB.SQLString(mReservationText2,false)+",UserField2Label = "+SdlDB.SQLString(mReservationText3,false)+",UserField3Label = "+SdlDB.SQLString(mReservationText4,false)+",ContactText1 = "+SdlDB.SQLString(mContactText1,false)+",ContactText2 = "+SdlDB.SQLString(mContactText2,false)+","
					+"LinesToSkip = "+mLinesToSkip+",PrintStdHeader = "+SdlDB.SQLBoolean(mPrintStdHeader)+",AutomateTransactions="+SdlDB.SQLBoolean(mAutomateTransactions)+","
					+"RateIncludeTomsa="+SdlDB.SQLBoolean(mRateIncludeTomsa)+",Logo_ImageID="+SdlDB.SQLSetIdStr(mLogoImageID)+",Brochure_ImageID="+SdlDB.SQLSetIdStr(mBrochureImageID)+",Map_ImageID="+SdlDB.SQLSetIdStr(mMapImageID)
					+",Watermark_ImageID="+SdlDB.SQLSetIdStr(mWatermarkImageID)
					+",PromptReason="+SdlDB.SQLBoolean(mPromptReason)
					+",CancelResWithPayments="+SdlDB.SQLBoolean(mCancelReservationWithPayments)
					+",AllowTransEditAny="+SdlDB.SQLBoolean(mAllowTransEditAny)
					+",AllowTransReverseAny="+SdlDB.SQLBoolean(mAllowTransReverseAny)
					+",AllowInvoiceCancel="+SdlDB.SQLBoolean(mAllowInvoiceCancel)
					+",UseProductTypeRate="+SdlDB.SQLBoolean(mUseProductTypeRate)
					+",PromptCashup="+SdlDB.SQLBoolean(mPromptCashup)
					+",ProtectReports="+SdlDB.SQLBoolean(mProtectReports)
					+",InvDoByDay="+SdlDB.SQLBoolean(mInvSummariseByDay)
					+",InvDoByCat="+SdlDB.SQLBoolean(mInvSummariseByCat)
					+",InvShowIndividualPackages="+SdlDB.SQLBoolean(mInvSummarisePackages)
					+",RateNameID="+SdlDB.SQLSetIdStr(mDefaultRateNameID)
					+",Reservation_RateNameID="+SdlDB.SQLSetIdStr(mDefaultReservationRateNameID)
					+",PastelDebtorControlAccount="+SdlDB.SQLString(mPastelDebtorControlAccount, true) 
					+",PastelGuestControlAccount="+SdlDB.SQLString(mPastelGuestControlAccount, true)
					+",WebService="+SdlDB.SQLString(mWebService, true)
					+",WebPortNo="+SdlDB.SQLSetIdStr(mWebPortNo)
					+",WebCheckIPDelay="+SdlDB.SQLSetIdStr(mWebCheckIPDelay)
					+",WebPingHostDelay="+SdlDB.SQLSetIdStr(mWebPingHostDelay)
					+",WebCGUIDno='"+mWebHolderGUID+"',WebVGUIDno='"+mWebVenueGUID+"',"
					+"WebDescription="+SdlDB.SQLString(mWebDescription, true)
					+",TimeDayEnd="+SdlDB.SQLString(mTimeDayEnd, true)
					+",ShowUserTasks="+SdlDB.SQLBoolean(mShowUserTasks)
					+",IsLite="+SdlDB.SQLBoolean(mIsLite)
					+",BOSinRES="+SdlDB.SQLBoolean(mBOSinRES)
					+",ResetReserColor="+SdlDB.SQLBoolean(mResetReserColor)
					+",ConfDepositPercentage="+mConfDepositPercentage
					+",ConfDepositDays="+mConfDepositDue
					+",ConfPaymentPercentage="+mConfPaymentPercentage
					+",ConfPaymentDays="+mConfPaymentDue
					+",Reservationist_ContactID="+SdlDB.SQLSetIdStr(mReservationistContactID)
					+",Manager_ContactID="+SdlDB.SQLSetIdStr(mManagerContactID)
					+",SrvPortNo="+mSrvPortNo
					+",Latitude="+mLatitude
					+",Longitude="+mLongitude
					+",InvPOSByDay="+SdlDB.SQLBoolean(mInvSummarisePOSTrans)
					+",IsTrail="+SdlDB.SQLBoolean(mIsTrail)
					+",BOSinCMS="+SdlDB.SQLBoolean(mBOSinCMS)
					+",SuppOpt1="+SdlDB.SQLBoolean(mHasSupport1)
					+",TentativeText="+SdlDB.SQLString(mTentativeText, true)
					+",ResResponsibleText="+SdlDB.SQLString(mResResponsibleText, true)
					+",ForceRateAsk="+SdlDB.SQLBoolean(mForceRateAsk)
					+",ActiveOutsInPOS="+SdlDB.SQLBoolean(mActiveOutsInPOS)
					+",PrintNotePad="+SdlDB.SQLBoolean(mPrintNotePad)
					+",UseDebtors="+SdlDB.SQLBoolean(mUseDebtors)
					+",WlistAsQuotes="+SdlDB.SQLBoolean(mWlistAsQuotes)
					+",Int_UserID="+SdlDB.SQLSetIdStr(mInterfaceUserID)
					+",DepositDateType="+mDepositDateType
					+",DepositAccType="+mDepositAccType
					+",DepositLessComm="+SdlDB.SQLBoolean(mDepositLessComm)
					+",VenueSupport="+SdlDB.SQLString(mVenueSupport, true)
					+",UseOLDDocs="+SdlDB.SQLBoolean(mUseOLDDocs)
					+",UseHTMLInvoices="+SdlDB.SQLBoolean(mUseHTMLInvoices)
					+",CancellationPolicy="+VelreNix.Tables.SQLString("SdVenues", "CancellationPolicy", mCancellationPolicy, true)
					+",InvoiceMessage="+VelreNix.Tables.SQLString("SdVenues", "InvoiceMessage", mInvoiceMessage, true)
					+",ProFormaMessage="+VelreNix.Tables.SQLString("SdVenues", "ProFormaMessage", mProFormaMessage, true)
					+",DepositMessage="+VelreNix.Tables.SQLString("SdVenues", "DepositMessage", mDepositMessage, true)
					+",WaitlistMessage="+VelreNix.Tables.SQLString("SdVenues", "WaitlistMessage", mWaitlistMessage, true)
					+",QuotationMessage="+VelreNix.Tables.SQLString("SdVenues", "QuotationMessage", mQuotationMessage, true)
					+",InvoiceHeader="+VelreNix.Tables.SQLString("SdVenues", "InvoiceHeader", mInvoiceHeader, true)
					+",ProFormaHeader="+VelreNix.Tables.SQLString("SdVenues", "ProFormaHeader", mProFormaHeader, true)
					+",DepositHeader="+VelreNix.Tables.SQLString("SdVenues", "DepositHeader", mDepositHeader, true)
					+",WaitlistHeader="+VelreNix.Tables.SQLString("SdVenues", "WaitlistHeader", mWaitlistHeader, true)
					+",QuotationHeader="+VelreNix.Tables.SQLString("SdVenues", "QuotationHeader", mQuotationHeader, true)
					+",InvoiceBanking="+SdlDB.SQLBoolean(mInvoiceBanking)
					+",ProFormaBanking="+SdlDB.SQLBoolean(mProFormaBanking)
					+",DepositBanking="+SdlDB.SQLBoolean(mDepositBanking)
					+",WaitlistBanking="+SdlDB.SQLBoolean(mWaitlistBanking)
					+",QuotationBanking="+SdlDB.SQLBoolean(mQuotationBanking)
					+",InvoiceCancel="+SdlDB.SQLBoolean(mInvoiceCancel)
					+",ProFormaCancel="+SdlDB.SQLBoolean(mProFormaCancel)
					+",DepositCancel="+SdlDB.SQLBoolean(mDepositCancel)
					+",WaitlistCancel="+SdlDB.SQLBoolean(mWaitlistCancel)
					+",QuotationCancel="+SdlDB.SQLBoolean(mQuotationCancel)
					+",CheckOutWithoutInvoice="+SdlDB.SQLBoolean(mAllowCheckOutWithoutInvoice)
					+",AllowSMSWebservice="+SdlDB.SQLBoolean(mAllowSMSWebservice)
					+",InvoiceDisplay="+SdlDB.SQLSetIdStr(mInvoiceDisplay)
					+",ExclLevyFromPackage="+SdlDB.SQLBoolean(mExclLevyFromPackage)
					+",WordTemplate="+SdlDB.SQLSetIdStr(mWordTemplate)
					+",CRSTimerSpeed="+SdlDB.SQLSetIdStr(mCRSTimerSpeed)
					+",CRSActive="+SdlDB.SQLBoolean(mCRSActive)
					+",EnforceContactText1="+SdlDB.SQLBoolean(mEnforceContactText1)
					+",EnforceContactText2="+SdlDB.SQLBoolean(mEnforceContactText2)
					+",EnforceBussinessSource="+SdlDB.SQLBoolean(mEnforceBussinessSource)
					+",EnforceCarReg1="+SdlDB.SQLBoolean(mEnforceCarReg1)
					+",EnforceEmail="+SdlDB.SQLBoolean(mEnforceEmail)
					+",EnforceFax="+SdlDB.SQLBoolean(mEnforceFax)
					+",EnforceFname="+SdlDB.SQLBoolean(mEnforceFname)
					+",EnforceLname="+SdlDB.SQLBoolean(mEnforceLname)
					+",EnforceMobile="+SdlDB.SQLBoolean(mEnforceMobile)
					+",EnforceNationality="+SdlDB.SQLBoolean(mEnforceNationality)
					+",EnforceReason="+SdlDB.SQLBoolean(mEnforceReason)
					+",EnforceReservationText1="+SdlDB.SQLBoolean(mEnforceReservationText1)
					+",EnforceReservationText2="+SdlDB.SQLBoolean(mEnforceReservationText2)
					+",EnforceReservationText3="+SdlDB.SQLBoolean(mEnforceReservationText3)
					+",EnforceReservationText4="+SdlDB.SQLBoolean(mEnforceReservationText4)
					+",EnforceType="+SdlDB.SQLBoolean(mEnforceType)
					+",EnforceVoucherNumber="+SdlDB.SQLBoolean(mEnforceVoucherNumber)
					+",EnforceTelNo="+SdlDB.SQLBoolean(mEnforceTelNo)
					+",InvoiceDisplayNonAcc="+SdlDB.SQLSetIdStr(mInvoiceDisplayNonAcc)
					+",ShowRateName="+SdlDB.SQLBoolean(mShowRateName)
					+",ShowRateNameNonAcc="+SdlDB.SQLBoolean(mShowRateNameNonAcc)
					+",CRSAddress="+VelreNix.Tables.SQLString("SdVenues", "CRSAddress", mCRSAddress, true)
					+",MaxGuests="+SdlDB.SQLSetIdStr(mMaxGuests);

				// Same joining as in the INSERT branch. The three lists go to Location,
				// FacilitiesProvided and ExtWebsites.
				tmpStr = "";
				foreach(string s in mLocation) {
					tmpStr += (s+",");
				}
				if (tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				sql+=",Location='"+escapeSql(tmpStr)+"'"
					+",VenueType="+VelreNix.Tables.SQLString("SdVenues", "VenueType", mVenueType, true)
					+",SinglesFrom="+mSinglesFrom
					+",DormsFrom="+mDormsFrom
					+",SharingFrom="+mSharingFrom
					+",ChildPolicy="+VelreNix.Tables.SQLString("SdVenues", "ChildPolicy", mChildPolicy, true)
					+",StarGrading="+SdlDB.SQLSetIdStr(mStarGrading)
					+",WebDescriptionShort="+VelreNix.Tables.SQLString("SdVenues", "WebDescriptionShort", mWebDescriptionShort, true)
					+",Attractions="+VelreNix.Tables.SQLString("SdVenues", "Attractions", mAttractions, true)
					+",EventsActivities="+VelreNix.Tables.SQLString("SdVenues", "EventsActivities", mEventsActivities, true)
				;

				tmpStr = "";

				foreach(string s in mFacilitiesProvided) {
					tmpStr += (s+",");
				}
				if(tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				// Directions is written here without VelreNix.Tables.SQLString: a null field
				// becomes SQL NULL, and any other value is quoted after its single quotes are
				// doubled.
				sql+=",FacilitiesProvided='"+escapeSql(tmpStr)+"'"
					+",LanguagesSpoken="+VelreNix.Tables.SQLString("SdVenues", "LanguagesSpoken", mLanguagesSpoken, true)
					+",Directions="+((mDirections == null) ? "NULL" : "'"+escapeSql(mDirections)+"'")
					+",WebCancellationPolicy="+VelreNix.Tables.SQLString("SdVenues", "WebCancellationPolicy", mWebCancellationPolicy, true)
					+",DistFromAirport="+VelreNix.Tables.SQLString("SdVenues", "DistFromAirport", mDistFromAirport, true)
					+",AirportName="+VelreNix.Tables.SQLString("SdVenues", "AirportName", mAirportName, true);


				tmpStr = "";

				foreach(string s in mExtWebsites) {
					tmpStr += (s+",");
				}
				if(tmpStr.Length >= 1)
					tmpStr = tmpStr.Substring(0, tmpStr.Length-1);

				sql+=",ExtWebsites='"+escapeSql(tmpStr)+"'"
					+",Main_ImageID="+SdlDB.SQLSetIdStr(mMainImageID)
					+",Small_ImageID="+SdlDB.SQLSetIdStr(mSmallImageID)
					+",Rooms_ImageID="+SdlDB.SQLSetIdStr(mRoomsImageID)
					+",Facilities_ImageID="+SdlDB.SQLSetIdStr(mFacilitiesImageID)
					
					+",WebsiteBackgroundColorR="+mWebsiteBackgroundColor.R.ToString()
					+",WebsiteBackgroundColorG="+mWebsiteBackgroundColor.G.ToString()
					+",WebsiteBackgroundColorB="+mWebsiteBackgroundColor.B.ToString()

					+",WebsiteVenueNameColorR="+mWebsiteVenueNameColor.R.ToString()
					+",WebsiteVenueNameColorG="+mWebsiteVenueNameColor.G.ToString()
					+",WebsiteVenueNameColorB="+mWebsiteVenueNameColor.B.ToString()

					+",WebsitePanelColorR="+mWebsitePanelColor.R.ToString()
					+",WebsitePanelColorG="+mWebsitePanelColor.G.ToString()
					+",WebsitePanelColorB="+mWebsitePanelColor.B.ToString()

					+",WebsitePanelFontColorR="+mWebsitePanelFontColor.R.ToString()
					+",WebsitePanelFontColorG="+mWebsitePanelFontColor.G.ToString()
					+",WebsitePanelFontColorB="+mWebsitePanelFontColor.B.ToString()

					+",WebsiteGridHeaderColorR="+mWebsiteGridHeaderColor.R.ToString()
					+",WebsiteGridHeaderColorG="+mWebsiteGridHeaderColor.G.ToString()
					+",WebsiteGridHeaderColorB="+mWebsiteGridHeaderColor.B.ToString()

					+",WebsiteGridHeaderFontColorR="+mWebsiteGridHeaderFontColor.R.ToString()
					+",WebsiteGridHeaderFontColorG="+mWebsiteGridHeaderFontColor.G.ToString()
					+",WebsiteGridHeaderFontColorB="+mWebsiteGridHeaderFontColor.B.ToString()

					+" WHERE VenueID="+ mVenueID;
			}
			// Opening the connection inside this try means a failed open is also wrapped with the
			// venue id.
			try {
				conn.Open();
				sqlCmnd = new OleDbCommand(sql,conn);
				// Success means exactly one row was written. An UPDATE for a venue id with no row
				// returns false instead of throwing.
				ret = sqlCmnd.ExecuteNonQuery()==1;
				conn.Close();
				//now save account details
				if (mAccount.accountTypeID > 0 && mAccount.accountID > 0) {
					mAccount.save();
				}
			} catch (Exception e) {
				conn.Close();
				// Every failure is wrapped with the venue id. The inner exception holds the
				// database error.
				throw new Exception("Could not save Venue information for VenueID="+mVenueID,e);
			}
			return ret;
		}

		/// <summary>
		/// The product and status checks run after the connection object is made but before it is
		/// opened, so an early 0 opens nothing.
		/// </summary>
		public int countReservationStatusOnProduct(int prodID, int resStatusID, int ignoreResID) {
			int ret = -1;
			string sql ;
			OleDbCommand sqlCmnd;
			OleDbDataReader sqlRdr;
			OleDbConnection conn = SdlDB.newConnection();
			if (prodID<=0 || resStatusID<0) return 0;
			try {
				// Counts active, non-no-show reservations for one product in one status, leaving
				// out ignoreResID so a booking being edited does not count against itself. A
				// product id of 0 or less, or a negative status, gives 0 without a query. -1 is
				// returned only if the query gives no row.
				sql = "SELECT COUNT(ReservationID) FROM SdReservations WHERE SdReservations.IsActive="
					+SdlDB.SQLBoolean(true)
					+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
					+" AND SdReservations.VenueID="+VenueID
					+" AND ProductID="+prodID
					+" AND ReservationStatusID="+resStatusID
					+" AND ReservationID<>"+ignoreResID;
				sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlRdr = sqlCmnd.ExecuteReader();
				if (sqlRdr.Read())
					ret = sqlRdr.GetInt32(0);
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not get reservation statuses on ProductID="+prodID+" for ReservationStatusID="+resStatusID,e);
			}
			return ret;
		}
		public int countReservationsOnProduct(System.DateTime arrive, System.DateTime depart, bool is24Hours, string startTime, string endTime, int prodID) {
			// Passes -1 as the reservation to leave out, which excludes only a reservation whose
			// id is -1.
			return countReservationsOnProduct(arrive,depart, is24Hours, startTime, endTime, prodID, -1);
		}
		/// <summary>
		/// Opens a fresh connection for the overload below. That overload only opens and closes a
		/// connection it found closed.
		/// </summary>
		public int countReservationsOnProduct(System.DateTime arrive, System.DateTime depart, bool is24Hours, string startTime, string endTime, int prodID, int ignoreResID) {
			return countReservationsOnProduct(SdlDB.newConnection(), arrive, depart, is24Hours, startTime, endTime, prodID, ignoreResID);
		}
		/// <summary>
		/// Returns how many bookings on one product overlap the request. Overnight requests compare
		/// dates, same-day timed requests compare the HH:MM time text, and timed requests across
		/// several days are handed to availProducts. A product id of 0 or less gives 0 at once.
		/// </summary>
		public int countReservationsOnProduct(OleDbConnection conn, System.DateTime arrive, System.DateTime depart, bool is24Hours, string startTime, string endTime, int prodID, int ignoreResID) {
			int ret = 0;
			string sql ;
			OleDbCommand sqlCmnd;
			OleDbDataReader sqlRdr;
			bool opened = false;
			if (prodID<=0) return 0;
			if (!is24Hours) {
				if (startTime!=null && endTime!=null) {
					// Times such as "09:30:00" are cut to "09:30" so they compare with the stored
					// HH:MM text. Shorter strings are left as given.
					if (startTime.Length>=5 && endTime.Length>=5) {
						startTime = startTime.Substring(0,5).Trim();
						endTime = endTime.Substring(0,5).Trim();
					}
				}
			}
			try {
				if (is24Hours) {
					// Overnight overlap test: a stay counts when it departs after the requested
					// arrival and arrives on or before the last requested night (depart minus one
					// day). A query for 11 to 13 counts a stay from 10 to 12, but not one that
					// departs on the 11th, because that room is free that night.
					sql = "SELECT COUNT(ReservationID) FROM SdReservations WHERE SdReservations.IsActive="
						+SdlDB.SQLBoolean(true)
						+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
						+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
						+" AND SdReservations.VenueID="+VenueID
						+" AND DateDepart>? AND DateArrival<=? AND Is24Hours="
						+SdlDB.SQLBoolean(true)
						+" AND ProductID="+prodID
						+" AND ReservationID<>"+ignoreResID;
					sqlCmnd = new OleDbCommand(sql, conn);
					// OleDb binds the ? markers by position, not by name, so the arrival fills the
					// DateDepart test and the adjusted departure fills the DateArrival test
					// because they are added in that order.
					sqlCmnd.Parameters.Add("DateDepart", OleDbType.Date).Value = arrive.Date;
					sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = depart.AddDays(-1).Date;
				} else {
					// Only the date parts are compared, so the same day with different times still
					// takes the same-day branch.
					if (arrive.Date==depart.Date) {
						// The times are compared as text, which matches time order only when both
						// sides are zero-padded HH:MM: "09:30" sorts before "10:00", but "9:30"
						// sorts after it. The tests are strict, so a booking ending at 10:00 does
						// not clash with a request starting at 10:00.
						sql = "SELECT COUNT(ReservationID) FROM SdReservations WHERE SdReservations.IsActive="
							+SdlDB.SQLBoolean(true)
							+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
							+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
							+" AND SdReservations.VenueID="+VenueID
							+" AND DateArrival=? AND   (EndTime>'"+escapeSql(startTime)
							+"' AND StartTime<'"+escapeSql(endTime)
							+"') AND Is24Hours="
							+SdlDB.SQLBoolean(false)
							+" AND ProductID="+prodID
							+" AND ReservationID<>"+ignoreResID;
						sqlCmnd = new OleDbCommand(sql, conn);
						sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = arrive.Date;
					} else {
						// Timed bookings spanning several days are counted by availProducts on its
						// own connection, and the connection passed in is not used for that case.
						return availProducts(arrive,depart,is24Hours,startTime,endTime,prodID,ignoreResID);
					}
				}
				// A connection the caller already opened is left open, so several counts can share
				// one connection. Only a connection opened here is closed here.
				if (conn.State == ConnectionState.Closed) {
					conn.Open();
					opened = true;
				}
				// The reader runs on whichever connection was passed in. With the shorter
				// overloads that is a new connection made just for this call.
				sqlRdr = sqlCmnd.ExecuteReader();
				if (sqlRdr.Read())
					ret = sqlRdr.GetInt32(0);
				sqlRdr.Close();
				if (opened) conn.Close();
			} catch (Exception e) {
				if (opened) conn.Close();
				throw new Exception("Could not get reservations for ProductID="+prodID,e);
			}
			return ret;
		}
		/// <summary>
		/// Fills per-day booking counts for one month, with index 0 for day 1. Both arrays need at
		/// least 31 entries, and days beyond the month's length stay 0. A booking with a
		/// WebResNumber counts as an internet booking, and one without counts as a non-internet
		/// booking. Returns true only if at least one reservation was read.
		/// </summary>
		public bool countReservationOnProductType(int productTypeID, int month, int year, int[] nonInternetBookings, int[] internetBookings) {
			bool success = true;
			bool ret = false;
			int i;
			string sql;
			DateTime arr, dpt, tdate;
			OleDbCommand sqlCmnd;
			OleDbConnection conn = SdlDB.newConnection();
			// The arrays are cleared first, so counts from an earlier call do not carry over.
			for(i=0;i<31;i++) nonInternetBookings[i] = internetBookings[i] = 0;
			
			try  {
				conn.Open();
				sql =  "SELECT DateArrival,DateDepart,WebResNumber FROM SdReservations WHERE SdReservations.IsActive="
					+SdlDB.SQLBoolean(true)
					+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
					+" AND SdReservations.VenueID="+VenueID
					+" AND DateDepart>=? AND DateArrival<=? AND Is24Hours="
					+SdlDB.SQLBoolean(true)
					+" AND SdReservations.NoShow="
					+SdlDB.SQLBoolean(false)
					+" AND (";
					
				// Builds an OR list of every product of this type. If none match, success stays
				// true and the method returns false before running the query.
				foreach (BrameviaProduct pp in BrameviaProducts.mProducts) {
					if (pp.ProductTypeID==productTypeID) {
						if (success) {
							success= false;
							// success also serves as the "no product added yet" marker, switching
							// from the first ProductID term to the OR terms.
							sql += "ProductID=" + pp.ProductID;
						} else
							sql += " OR ProductID=" + pp.ProductID;
					}
				}
				sql +=")";

				// With no matching products the condition would end in "AND ()", so the query is
				// never run.
				if (success) { conn.Close(); return false; }
				// The window runs from day 1 to the last day of the month: AddMonths(1) and then
				// AddDays(-1) gives day 30 for month 4 and day 31 for month 1.
				tdate = new DateTime(year,month,1);
				sqlCmnd = new OleDbCommand(sql, conn);
				sqlCmnd.Parameters.Add("DateDepart", OleDbType.Date).Value = tdate;
				sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value= tdate.AddMonths(1).AddDays(-1);
				OleDbDataReader sqlRdr = sqlCmnd.ExecuteReader();
				while (sqlRdr.Read()) {
					arr = sqlRdr.GetDateTime(0);
					dpt = sqlRdr.GetDateTime(1);
					//get the earliest date rep in current month
					if (arr.Month!=month) {
						// An arrival in an earlier month is moved to day 1 of the requested month,
						// so a stay from the 28th of the previous month starts counting at day 1.
						arr = new DateTime(arr.Year, arr.Month,1);
						arr = arr.AddMonths(1);
						while (arr.Month!=month) {
							arr = arr.AddMonths(1);
						}
					}
					// Each night from arrival up to, but not including, departure adds one to that
					// day. A stay from 30 March to 2 April counted for March adds to days 30 and
					// 31 and then stops at the month change.
					for (tdate=arr; tdate<dpt; tdate=tdate.AddDays(1)) {
						if (tdate.Month==month) {
							if (sqlRdr.IsDBNull(2))
								nonInternetBookings[tdate.Day-1]++;
							else
								internetBookings[tdate.Day-1]++;
						} else {
							break;
						}
					}
					// ret becomes true for every row read, including a stay that departs on day 1
					// and so adds no night to the month.
					ret = true;
				}
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not get Internet reservations for ProductTypeID="+productTypeID,e);
			}
			return ret;
		}
		/// <summary>
		/// Counts timed (non-24-hour) bookings on one product that overlap the requested span from
		/// the start time on arrival to the end time on departure. Both ends are inclusive, so a
		/// booking ending exactly when the request starts is counted.
		/// </summary>
		private int availProducts(System.DateTime arrive, System.DateTime depart, bool is24Hours, string startTime, string endTime, int prodID, int ignoreResID) {
			int ret = 0;
			string sql ;
			DateTime arr, ddt, startdate, enddate;
			OleDbCommand sqlCmnd;
			OleDbConnection conn = SdlDB.newConnection();
			if (prodID<=0) return 0;
			if (!is24Hours) {
				if (startTime!=null && endTime!=null) {
					if (startTime.Length>=5 && endTime.Length>=5) {
						startTime = startTime.Substring(0,5).Trim();
						endTime = endTime.Substring(0,5).Trim();
					}
				}
			}
			// Date and time are joined as text and parsed back using the current culture. The
			// short date format and Parse must agree, which holds when both run under the same
			// culture.
			startdate = DateTime.Parse(arrive.ToShortDateString()+" "+startTime+":00");
			// These parses run before the try block, so a start or end time that does not parse
			// reaches the caller unwrapped.
			enddate = DateTime.Parse(depart.ToShortDateString()+" "+endTime+":00");
			try {
				conn.Open();
				sql = "SELECT DateArrival,StartTime,DateDepart,EndTime FROM SdReservations WHERE SdReservations.IsActive="
					+SdlDB.SQLBoolean(true)
					+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
					+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
					+" AND SdReservations.VenueID="+VenueID
					+" AND DateDepart>=? AND DateArrival<=? AND Is24Hours="+SdlDB.SQLBoolean(false)
					+" AND ProductID="+prodID
					+" AND ReservationID<>"+ignoreResID;
				sqlCmnd = new OleDbCommand(sql, conn);
				// The SQL narrows rows by whole dates only. The loop below applies the exact start
				// and end times.
				sqlCmnd.Parameters.Add("DateDepart", OleDbType.Date).Value = arrive.Date;
				sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = depart.Date;
				OleDbDataReader sqlRdr = sqlCmnd.ExecuteReader();
				while (sqlRdr.Read())	{
					// Each booking's start and end are built the same way, from its date column
					// and its HH:MM text.
					arr = DateTime.Parse(sqlRdr.GetDateTime(0).ToShortDateString()+" "+SdlDB.SQLGetString(sqlRdr,1)+":00");
					ddt = DateTime.Parse(sqlRdr.GetDateTime(2).ToShortDateString()+" "+SdlDB.SQLGetString(sqlRdr,3)+":00");
					// For a request from 10:00 on day 1 to 12:00 on day 2, a booking starting at
					// 12:00 on day 2 is counted, because its start equals the requested end.
					if (ddt>=startdate && arr<=enddate) {
						ret++;
					}
				}
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not get reservations for ProductID="+prodID,e);
			}
			return ret;
		}
		/// <summary>
		/// Returns one count per entry of BrameviaProducts.mProducts, indexed by position in that array,
		/// not by product id. The array must be loaded before the call.
		/// </summary>
		public int[] countReservationsOnAllProducts(System.DateTime arrive, System.DateTime depart, bool is24Hours, string startTime, string endTime, int ignoreResID) {
			if (!is24Hours) {
				if (startTime!=null && endTime!=null) {
					if (startTime.Length>=5 && endTime.Length>=5) {
						startTime = startTime.Substring(0,5).Trim();
						endTime = endTime.Substring(0,5).Trim();
					}
				}
			}
			int x, iArr, i, j;
			int[] ret;
			string sql ;
			OleDbCommand sqlCmnd;
			OleDbConnection conn = SdlDB.newConnection();
			// BrameviaProducts.mProducts must be non-null here. The result has one slot for every
			// product, including products with no bookings.
			ret = new int[BrameviaProducts.mProducts.Length];
			for (x=0; x<BrameviaProducts.mProducts.Length; x++)
				ret[x] = 0;
			try {
				if (is24Hours) {
					sql = "SELECT ProductID FROM SdReservations WHERE SdReservations.IsActive="
						+SdlDB.SQLBoolean(true)
						+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
						+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
						+" AND SdReservations.VenueID="+VenueID
						+" AND DateDepart>? AND DateArrival<=? AND Is24Hours="
						+SdlDB.SQLBoolean(true)
						+" AND ReservationID<>"+ignoreResID
						+" ORDER BY ProductID";
					sqlCmnd = new OleDbCommand(sql, conn);
					sqlCmnd.Parameters.Add("DateDepart", OleDbType.Date).Value = arrive.Date;
					sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = depart.AddDays(-1).Date;
				} else {
					// This compares full values, time included, unlike the .Date comparison in
					// countReservationsOnProduct. Two equal dates with different times go to the
					// per-product path.
					if (arrive==depart) {
						sql = "SELECT ProductID FROM SdReservations WHERE SdReservations.IsActive="
							+SdlDB.SQLBoolean(true)
							+" AND SdReservations.NoShow="+SdlDB.SQLBoolean(false)
							+" AND SdReservations.TempStorage="+SdlDB.SQLBoolean(false)
							+" AND SdReservations.VenueID="+VenueID
							+" AND DateArrival=? AND (EndTime>'"+escapeSql(startTime)
							+"' AND StartTime<'"+escapeSql(endTime)
							+"') AND Is24Hours="
							+SdlDB.SQLBoolean(false)
							+" AND ReservationID<>"+ignoreResID
							+" ORDER BY ProductID";
						sqlCmnd = new OleDbCommand(sql, conn);
						sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = arrive.Date;
					} else {
						for (x=0; x <BrameviaProducts.mProducts.Length; x++) {
							// The per-product fallback passes -1 as the ignore id, so in this path
							// ignoreResID is not applied.
							ret[x] = availProducts(arrive,depart,is24Hours,startTime,endTime,BrameviaProducts.mProducts[x].ProductID,-1);
						}
						return ret;
					}
				}
				conn.Open();
				// Only the overnight and same-day queries reach this point. The multi-day timed
				// case has already returned.
				OleDbDataReader sqlRdr = sqlCmnd.ExecuteReader();
				// Rows come ordered by ProductID, so the array index found for one id is reused
				// for each following row with the same id. i holds the matched id and j its
				// position. i stays -1 for ids not in the product list, and those rows are
				// skipped.
				i = j = -1;
				
				while (sqlRdr.Read()) {
					iArr = SdlDB.SQLGetId(sqlRdr,0);
					if (!(i==iArr)) { //if not same id as previous record find its' index within products list
						i = -1;
						for (j=0; j <BrameviaProducts.mProducts.Length; j++) {
							if (BrameviaProducts.mProducts[j].ProductID==iArr) {
								i = iArr;
								break;
							}
						}
					}
					if (!(i<0)) { //only if ok
						// After a match, the search loop stopped with j on that position, and
						// later rows with the same id skip the search and reuse this j.
						ret[j]++;
					}
				}
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not get reservations for all the Products from "+arrive.ToShortDateString()+" to "+depart.ToShortDateString(),e);
			}
			return ret;
		}
		/// <summary>
		/// One entry per accommodation product type: how many of its products are free in the
		/// requested period.
		/// </summary>
		public struct availProdType {
			/// <summary>
			/// The number of free products of this type in the requested period.
			/// </summary>
			public int Count;
			/// <summary>
			/// Always above 0 in the entries getAvailProductTypes adds.
			/// </summary>
			public int ProductTypeID;
		}
		/// <summary>
		/// Returns boxed availProdType values in ascending type order. A type with no free product
		/// is absent from the list rather than present with a count of 0.
		/// </summary>
		public ArrayList getAvailProductTypes(System.DateTime startDate, System.DateTime endDate) {
			int productTypeID = 0;
			ArrayList pts = new ArrayList();
			availProdType prod;

			string sql;
			OleDbCommand sqlCmnd;
			OleDbDataReader sqlRdr;

			OleDbConnection conn = SdlDB.newConnection();
			try {
				prod.Count = 0;
				prod.ProductTypeID = -1;

				// A product is free when it is active, not hidden, and has no active, non-no-show,
				// non-temporary overnight booking that overlaps. The overlap uses the same rule as
				// countReservationsOnProduct: it departs after the start and arrives on or before
				// the last night. Only active 24-hour accommodation types are included.
				sql = "SELECT ProductTypeID FROM SdlProducts WHERE VenueID = " + VenueID
					+" AND IsActive = "+SdlDB.SQLBoolean(true)
					+" AND IsHidden = "+SdlDB.SQLBoolean(false)
					+" AND ProductID NOT IN"
					+" (SELECT ProductID FROM SdReservations"
					+" WHERE DateDepart > ?"
					+" AND DateArrival <= ? AND VenueID = "+VenueID+" AND Is24Hours="+SdlDB.SQLBoolean(true)
					+" AND TempStorage = "+SdlDB.SQLBoolean(false)
					+" AND NoShow = "+SdlDB.SQLBoolean(false)
					+" AND IsActive = "+SdlDB.SQLBoolean(true)+")"
					+" AND ProductTypeID IN"
					+" (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = "+(int)BrameviaProductType.ProductTypeTypes.IsAccommodation
					+" AND VenueID = "+VenueID
					+" AND Is24Hours="+SdlDB.SQLBoolean(true)
					+" AND IsActive = "+SdlDB.SQLBoolean(true)+")"
					+" ORDER BY ProductTypeID";
				sqlCmnd = new OleDbCommand(sql, conn);
				sqlCmnd.Parameters.Add("DateDepart", OleDbType.Date).Value = startDate.Date;
				// A request from day 10 to day 13 checks nights 10, 11 and 12: a booking departing
				// on day 10 does not block a product, but one arriving on day 12 does.
				sqlCmnd.Parameters.Add("DateArrival", OleDbType.Date).Value = endDate.AddDays(-1).Date;
				conn.Open();
				sqlRdr = sqlCmnd.ExecuteReader();
				while (sqlRdr.Read()) {
					productTypeID = SdlDB.SQLGetId(sqlRdr,0);
					// Rows are ordered by type, so a change of id closes the previous group. The
					// struct is boxed into the ArrayList as a copy, so resetting it afterwards
					// does not change the stored entry. Type ids of 0 or less are never added.
					if (prod.ProductTypeID > 0 && prod.ProductTypeID != productTypeID)
					{
						pts.Add(prod);
						prod.Count = 0;
						prod.ProductTypeID = -1;
					}
					
					// Count grows by one for each free product row of the current type.
					prod.Count++;
					prod.ProductTypeID = productTypeID;
				}
				// Adds the final group, which the loop only closes when a different id follows.
				if (prod.ProductTypeID > 0)
				{
					pts.Add(prod);
				}
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not count product types",e);
			}
			return pts;
		}
		/// <summary>
		/// Static lookup by id that does not depend on any loaded object. It returns an empty
		/// string when no row matches or VenueType is null.
		/// </summary>
		public static string getVenueType(int pVenueID) {
			string type = "";
			string sql;
			OleDbCommand sqlCmnd;
			OleDbDataReader sqlRdr;
			OleDbConnection conn = SdlDB.newConnection();
			try {
				sql = "SELECT VenueType FROM SdVenues WHERE VenueID="+pVenueID;
				sqlCmnd = new OleDbCommand(sql, conn);
				conn.Open();
				sqlRdr = sqlCmnd.ExecuteReader();
				if (sqlRdr.Read()) {
					type = sqlRdr.IsDBNull(0) ? "" : sqlRdr.GetString(0);
				}
				sqlRdr.Close();
				conn.Close();
			} catch (Exception e) {
				conn.Close();
				throw new Exception("Could not load venueType",e);
			}
			return type;
		}

		/// <summary>
		/// Doubles single quotes for values placed inside quoted SQL literals. O'Brien becomes
		/// O''Brien. Null is passed through as null.
		/// </summary>
		private static string escapeSql(string value) {
			return (value == null) ? value : value.Replace("'", "''");
		}
	}
}
