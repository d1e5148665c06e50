/*
 * Stores the room types of each venue in SdRoomTypes and the related link and setup tables, and
 * maps each type to the codes used by booking channels. An instance is filled by load(), by one of
 * the LoadAll methods or by getVenueRoomTypes, and written back by save() or
 * updateRoomTypeFromChannel(). Both write methods choose between insert and update by checking the
 * database, allocate a ProductTypeID when none is set, and then relink facilities. Channel room,
 * rate and hotel codes are written only by the static set... methods and SetHotelCode, and read
 * back by the get... lookups, GetRoomInfo and GetRoomInfos. Every static method opens its own
 * connection and wraps failures in a new Exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    /// <summary>
    /// Room type record with its channel room, rate and hotel codes
    /// </summary>
    [Serializable]
    public class SdlRoomType
    {
        /// <summary>
        /// Negative one marks an ID that has not been read from or written to SdRoomTypes yet.
        /// save() treats any value of zero or less as "not stored".
        /// </summary>
        private int mProductTypeID = -1;
        /// <summary>
        /// Every write path requires this to be positive. save() and updateRoomTypeFromChannel()
        /// return false before touching the database when it is not.
        /// </summary>
        private int mVenueID = -1;
        /// <summary>
        /// Defaults to true both in new objects and when the column is NULL.
        /// </summary>
        private bool mAlwaysVisible = true;
        /// <summary>
        /// This is the display time used when the column is null. load() and both LoadAll methods
        /// fall back to the same value.
        /// </summary>
        private string mDisplayTime = "06:00";
        /// <summary>
        /// Both save methods pass the name with pNullable false, so an empty name is stored as "".
        /// save() stores an empty description, display time, child policy or video link as NULL
        /// instead.
        /// </summary>
        private string mProductTypeName = "";
        /// <summary>
        /// The channel code fields are read as plain strings with NULL mapped to "", and the
        /// setters store "" as "", so from the object a missing code and an empty one cannot be
        /// told apart.
        /// </summary>
        private string meResRoomCode = "";
        private string meResRate1Code = "";
        private string meResRate2Code = "";
        private string meResRate3Code = "";
        private string mIn1RoomCode = "";
        private string mStaahRoomCode = "";
        private string mAgodaRoomCode = "";
        private string mAgodaRate1Code = "";
        private string mAgodaRate2Code = "";
        private string mAgodaRate3Code = "";
        private string mSabreRoomCode = "";
        private string mSabreHotelCode = "";
        private string mMyAllocatorRoomCode = "";
        private string mMyAllocatorHotelCode = "";
        private string mHostelWorldRoomCode = "";
        private string mHostelWorldHotelCode = "";
        private string mSiteMinderRoomCode = "";
        private string mSiteMinderRate1Code = "";
        private string mSiteMinderRate2Code = "";
        private string mSiteMinderRate3Code = "";
        private string mProductTypeDescription = "";
        /// <summary>
        /// New objects start with MaxPax 0, while load() and LoadAll use 2 for a NULL column.
        /// SQLSetIdParm writes 0 as 0, and only a negative value as NULL.
        /// </summary>
        private int mMaxPax = 0;
        private int mMaxPaxAdults = 0;
        private int mMaxPaxChild1 = 0;
        private int mMaxPaxChild2 = 0;
        private int mMaxPaxChild3 = 0;
        /// <summary>
        /// Holds image slot numbers (1 to 4) whose image column is not null. It never holds the
        /// image data itself.
        /// </summary>
        private List<int> mImagesLoaded = new List<int>();
        private bool mShowCRS = true;
        private bool mShowWebsite = true;
        private bool mShowIntegrator = true;
        /// <summary>
        /// LoadAll and LoadAllWithoutRoomCodes sort by this value and then by ProductTypeID, so
        /// types with equal sequences fall back to product type order.
        /// </summary>
        private int mDisplaySequence = 0;
        /// <summary>
        /// Primary key of the SdRoomTypes row. Before writing, save() resolves it: when unset it is
        /// looked up by ProductTypeID and VenueID, and when set it is checked for existence.
        /// </summary>
        private int mRoomTypeID = -1;
        /// <summary>
        /// -1 is written as NULL by SQLSetIdParm and read back as -1 by SQLGetId.
        /// </summary>
        private int mBookingComRoomTypeID = -1;
        private string mBookingComName = String.Empty;
        private string mBookingComRoomCode = "";
        private string mBookingComRate1Code = "";
        private string mBookingComRate2Code = "";
        private string mBookingComRate3Code = "";
        private string mNBridgeRoomCode = "";
        private string mExpediaRoomCode = "";
        private string mExpediaRate1Code = "";
        private string mExpediaRate2Code = "";
        private string mExpediaRate3Code = "";
        private string mTripAdvisorRoomCode = "";
        private string mTripAdvisorRate1Code = "";
        private string mTripAdvisorRate2Code = "";
        private string mTripAdvisorRate3Code = "";
        private string mAgodaHotelCode = "";
        private string mBookingComHotelCode = "";
        private string meResHotelCode = "";
        private string mExpediaHotelCode = "";
        private string mIn1HotelCode = "";
        private string mNBridgeHotelCode = "";
        private string mSiteMinderHotelCode = "";
        private string mStaahHotelCode = "";
        private string mTripAdvisorHotelCode = "";
        /// <summary>
        /// Read-only in effect. save() never writes this value; the database recomputes RoomCount
        /// from SdRooms on every insert or update.
        /// </summary>
        private int mRoomCount = 0;
        private string mChildPolicy = "";
        /// <summary>
        /// linkFacilitiesToRoomType uses only each entry's RoomTypeFacilityID, so the Description
        /// and channel facility IDs carried in this list are ignored when saving.
        /// </summary>
        private List<RoomTypeFacility> mFacilities = new List<RoomTypeFacility>();
        /// <summary>
        /// Filled only by LoadAll, with one GetRoomTypeBedSetups call per type. load(),
        /// LoadAllWithoutRoomCodes and getVenueRoomTypes leave it empty, and neither save method
        /// writes it; SaveRoomTypeBedSetups does that separately.
        /// </summary>
        private List<RoomTypeBedSetup> mBedSetups = new List<RoomTypeBedSetup>();
        private string mVideoLink = "";
        private bool mSmoking = false;
        /// <summary>
        /// Held as a double, but sent to the database as a Decimal parameter and read back through
        /// decimal.
        /// </summary>
        private double mFloorSize = 0;

        #region public properties
        /// <summary>
        /// The properties are plain pass-throughs with no validation. Setters accept null for
        /// strings and lists, and the save paths turn a null string into NULL through setStringPar.
        /// </summary>
        public string BookingComRoomCode
        {
            get { return mBookingComRoomCode; }
            set { mBookingComRoomCode = value; }
        }
        public int BookingComRoomTypeID
        {
            get { return mBookingComRoomTypeID; }
            set { mBookingComRoomTypeID = value; }
        }
        public string BookingComName
        {
            get { return mBookingComName; }
            set { mBookingComName = value; }
        }
        public string BookingComRate1Code
        {
            get { return mBookingComRate1Code; }
            set { mBookingComRate1Code = value; }
        }
        public string BookingComRate2Code
        {
            get { return mBookingComRate2Code; }
            set { mBookingComRate2Code = value; }
        }
        public string BookingComRate3Code
        {
            get { return mBookingComRate3Code; }
            set { mBookingComRate3Code = value; }
        }
        public int RoomCount
        {
            get { return mRoomCount; }
            set { mRoomCount = value; }
        }
        public int RoomTypeID
        {
            get { return mRoomTypeID; }
            set { mRoomTypeID = value; }
        }
        public int DisplaySequence
        {
            get { return mDisplaySequence; }
            set { mDisplaySequence = value; }
        }
        public bool ShowCRS
        {
            get { return mShowCRS; }
            set { mShowCRS = value; }
        }
        public bool ShowWebsite
        {
            get { return mShowWebsite; }
            set { mShowWebsite = value; }
        }
        public bool ShowIntegrator
        {
            get { return mShowIntegrator; }
            set { mShowIntegrator = value; }
        }
        /// <summary>
        /// The getter returns the live list, so adding to it changes this object.
        /// </summary>
        public List<int> ImagesLoaded
        {
            get { return mImagesLoaded; }
            set { mImagesLoaded = value; }
        }
        public bool AlwaysVisible
        {
            get { return mAlwaysVisible; }
            set { mAlwaysVisible = value; }
        }
        /// <summary>
        /// Kept as text and never parsed here. save() stores "" as NULL, which load() then reads
        /// back as "06:00".
        /// </summary>
        public string DisplayTime
        {
            get { return mDisplayTime; }
            set { mDisplayTime = value; }
        }
        public string ProductTypeDescription
        {
            get { return mProductTypeDescription; }
            set { mProductTypeDescription = value; }
        }
        public int MaxPax
        {
            get { return mMaxPax; }
            set { mMaxPax = value; }
        }

        public int MaxPaxAdults
        {
            get { return mMaxPaxAdults; }
            set { mMaxPaxAdults = value; }
        }

        public int MaxPaxChild1
        {
            get { return mMaxPaxChild1; }
            set { mMaxPaxChild1 = value; }
        }

        public int MaxPaxChild2
        {
            get { return mMaxPaxChild2; }
            set { mMaxPaxChild2 = value; }
        }

        public int MaxPaxChild3
        {
            get { return mMaxPaxChild3; }
            set { mMaxPaxChild3 = value; }
        }
        /// <summary>
        /// eRes Room Type Code / Description
        /// </summary>
        public string eResRoomCode
        {
            get { return meResRoomCode; }
            set { meResRoomCode = value; }
        }
        /// <summary>
        /// eRes Rate1
        /// </summary>
        public string eResRate1Code
        {
            get { return meResRate1Code; }
            set { meResRate1Code = value; }
        }
        /// <summary>
        /// eRes Rate2
        /// </summary>
        public string eResRate2Code
        {
            get { return meResRate2Code; }
            set { meResRate2Code = value; }
        }
        /// <summary>
        /// eRes Rate3
        /// </summary>
        public string eResRate3Code
        {
            get { return meResRate3Code; }
            set { meResRate3Code = value; }
        }
        /// <summary>
        /// Agoda Room Code
        /// </summary>
        public string AgodaRoomCode
        {
            get { return mAgodaRoomCode; }
            set { mAgodaRoomCode = value; }
        }

        public string AgodaRate1Code
        {
            get { return mAgodaRate1Code; }
            set { mAgodaRate1Code = value; }
        }

        public string AgodaRate2Code
        {
            get { return mAgodaRate2Code; }
            set { mAgodaRate2Code = value; }
        }

        public string AgodaRate3Code
        {
            get { return mAgodaRate3Code; }
            set { mAgodaRate3Code = value; }
        }

        public string SabreRoomCode
        {
            get { return mSabreRoomCode; }
            set { mSabreRoomCode = value; }
        }

        public string MyAllocatorRoomCode
        {
            get { return mMyAllocatorRoomCode; }
            set { mMyAllocatorRoomCode = value; }
        }

        public string HostelWorldRoomCode
        {
            get { return mHostelWorldRoomCode; }
            set { mHostelWorldRoomCode = value; }
        }

        /// <summary>
        /// In1 Room Code / Description
        /// </summary>
        public string In1RoomCode
        {
            get { return mIn1RoomCode; }
            set { mIn1RoomCode = value; }
        }
        /// <summary>
        /// Staah Room Code / Description
        /// </summary>
        public string StaahRoomCode
        {
            get { return mStaahRoomCode; }
            set { mStaahRoomCode = value; }
        }
        /// <summary>
        /// SiteMinder Room Code / Description
        /// </summary>
        public string SiteMinderRoomCode
        {
            get { return mSiteMinderRoomCode; }
            set { mSiteMinderRoomCode = value; }
        }
        /// <summary>
        /// SiteMinder Rate1
        /// </summary>
        public string SiteMinderRate1Code
        {
            get { return mSiteMinderRate1Code; }
            set { mSiteMinderRate1Code = value; }
        }
        /// <summary>
        /// SiteMinder Rate2
        /// </summary>
        public string SiteMinderRate2Code
        {
            get { return mSiteMinderRate2Code; }
            set { mSiteMinderRate2Code = value; }
        }
        /// <summary>
        /// SiteMinder Rate3
        /// </summary>
        public string SiteMinderRate3Code
        {
            get { return mSiteMinderRate3Code; }
            set { mSiteMinderRate3Code = value; }
        }
        /// <summary>
        /// NBridge Room Code / Description
        /// </summary>
        public string NBridgeRoomCode
        {
            get { return mNBridgeRoomCode; }
            set { mNBridgeRoomCode = value; }
        }
        /// <summary>
        /// Expedia Room Code
        /// </summary>
        public string ExpediaRoomCode
        {
            get { return mExpediaRoomCode; }
            set { mExpediaRoomCode = value; }
        }
        /// <summary>
        /// Expedia Rate1
        /// </summary>
        public string ExpediaRate1Code
        {
            get { return mExpediaRate1Code; }
            set { mExpediaRate1Code = value; }
        }
        /// <summary>
        /// Expedia Rate2
        /// </summary>
        public string ExpediaRate2Code
        {
            get { return mExpediaRate2Code; }
            set { mExpediaRate2Code = value; }
        }
        /// <summary>
        /// Expedia Rate3
        /// </summary>
        public string ExpediaRate3Code
        {
            get { return mExpediaRate3Code; }
            set { mExpediaRate3Code = value; }
        }
        /// <summary>
        /// TripAdvisor Room Code
        /// </summary>
        public string TripAdvisorRoomCode
        {
            get { return mTripAdvisorRoomCode; }
            set { mTripAdvisorRoomCode = value; }
        }
        /// <summary>
        /// TripAdvisor Rate1
        /// </summary>
        public string TripAdvisorRate1Code
        {
            get { return mTripAdvisorRate1Code; }
            set { mTripAdvisorRate1Code = value; }
        }
        /// <summary>
        /// TripAdvisor Rate2
        /// </summary>
        public string TripAdvisorRate2Code
        {
            get { return mTripAdvisorRate2Code; }
            set { mTripAdvisorRate2Code = value; }
        }
        /// <summary>
        /// TripAdvisor Rate3
        /// </summary>
        public string TripAdvisorRate3Code
        {
            get { return mTripAdvisorRate3Code; }
            set { mTripAdvisorRate3Code = value; }
        }

        public string AgodaHotelCode
        {
            get { return mAgodaHotelCode; }
            set { mAgodaHotelCode = value; }
        }

        public string SabreHotelCode
        {
            get { return mSabreHotelCode; }
            set { mSabreHotelCode = value; }
        }
        public string MyAllocatorHotelCode
        {
            get { return mMyAllocatorHotelCode; }
            set { mMyAllocatorHotelCode = value; }
        }
        public string HostelWorldHotelCode
        {
            get { return mHostelWorldHotelCode; }
            set { mHostelWorldHotelCode = value; }
        }
        public string BookingComHotelCode
        {
            get { return mBookingComHotelCode; }
            set { mBookingComHotelCode = value; }
        }

        /// <summary>
        /// Gets or Sets the eRes Hotel Code
        /// </summary>
        public string eResHotelCode
        {
            get { return meResHotelCode; }
            set { meResHotelCode = value; }
        }

        public string ExpediaHotelCode
        {
            get { return mExpediaHotelCode; }
            set { mExpediaHotelCode = value; }
        }

        public string In1HotelCode
        {
            get { return mIn1HotelCode; }
            set { mIn1HotelCode = value; }
        }

        public string NBridgeHotelCode
        {
            get { return mNBridgeHotelCode; }
            set { mNBridgeHotelCode = value; }
        }

        public string SiteMinderHotelCode
        {
            get { return mSiteMinderHotelCode; }
            set { mSiteMinderHotelCode = value; }
        }

        public string StaahHotelCode
        {
            get { return mStaahHotelCode; }
            set { mStaahHotelCode = value; }
        }
        public string TripAdvisorHotelCode
        {
            get { return mTripAdvisorHotelCode; }
            set { mTripAdvisorHotelCode = value; }
        }
        /// <summary>
        /// The channel setters and lookups identify a type by this value and VenueID rather than by
        /// RoomTypeID. When a save finds it unset, it is allocated per venue as the highest
        /// existing value plus one.
        /// </summary>
        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public string ProductTypeName
        {
            get { return mProductTypeName; }
            set { mProductTypeName = value; }
        }
        public string ChildPolicy
        {
            get { return mChildPolicy; }
            set { mChildPolicy = value; }
        }
        /// <summary>
        /// Setting it to null is accepted; both save methods then skip the link step.
        /// </summary>
        public List<RoomTypeFacility> Facilities
        {
            get { return mFacilities; }
            set { mFacilities = value; }
        }
        public List<RoomTypeBedSetup> BedSetups
        {
            get { return mBedSetups; }
            set { mBedSetups = value; }
        }
        public string VideoLink
        {
            get { return mVideoLink; }
            set { mVideoLink = value; }
        }
        public bool Smoking
        {
            get { return mSmoking; }
            set { mSmoking = value; }
        }
        public double FloorSize
        {
            get { return mFloorSize; }
            set { mFloorSize = value; }
        }
        #endregion

        #region room type methods

        /// <summary>
        /// A new object is unsaved. RoomTypeID, ProductTypeID and VenueID are -1, so save() will
        /// insert unless these IDs are set first.
        /// </summary>
        public SdlRoomType()
        {
            // The field initialisers have already set these values. initNew() repeats them so that
            // load() can return an existing object to the same state.
            initNew();
        }

        /// <summary>
        /// initialise the object
        /// </summary>
        private void initNew()
        {
            // Only these fields are reset here. The channel hotel, room and rate code fields, and
            // the booking.com ID and name, keep whatever they held until load() reads a row.
            mRoomTypeID = -1;
            mProductTypeID = -1;
            mVenueID = -1;
            mProductTypeName = "";
            mProductTypeDescription = "";
            mMaxPax = 0;
            mMaxPaxAdults = 0;
            mMaxPaxChild1 = 0;
            mMaxPaxChild2 = 0;
            mMaxPaxChild3 = 0;
            mAlwaysVisible = true;
            mDisplayTime = "06:00";
            mImagesLoaded = new List<int>();
            mShowCRS = true;
            mShowWebsite = true;
            mShowIntegrator = true;
            mDisplaySequence = 0;
            mRoomCount = 0;
            mChildPolicy = "";
            mFacilities = new List<RoomTypeFacility>();
            mBedSetups = new List<RoomTypeBedSetup>();
            mVideoLink = "";
            mSmoking = false;
            mFloorSize = 0d;
        }

        /// <summary>
		/// load a Room Type record from the database
        /// </summary>
        /// <param name="RoomTypeID"></param>
        /// <returns></returns>
        public bool load(int RoomTypeID)
        {
            // Resetting first means a failed or missing load leaves the object in its default
            // state rather than half-filled from an earlier record.
            initNew();

            // IDs of zero or less return false without touching the database.
            if (RoomTypeID <= 0)
                return false;
            // Stays false unless a row is read, so a missing ID returns false with the object in
            // its initNew() state.
            bool valid = false;
            SqlDataReader dr;
            // The connection is not in a using block. Both the normal path and the catch close it
            // explicitly.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // The reader below reads by ordinal, so the column order in this SELECT must match
                // the indexes used in the mapping. Adding or moving a column means renumbering
                // every later GetXxx call.
                SqlCommand cmd = new SqlCommand("SELECT " +
                    "RoomTypeID" +
                    ",ProductTypeID" +
                    ",VenueID" +
                    ",ProductTypeName" +
                    ",eResRoomCode" +
                    ",In1RoomCode" +
                    ",MaxPax" +
                    ",StaahRoomCode" +
                    ",ProductTypeDescription" +
                    ",AlwaysVisible" +
                    ",DisplayTime" +
                    ",(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded" +
                    ",(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded" +
                    ",(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded" +
                    ",(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded" +
                    ",SiteMinderRoomCode" +
                    ",MaxPaxChild1" +
                    ",MaxPaxChild2" +
                    ",MaxPaxChild3" +
                    ",MaxPaxAdult" +
                    ",ShowCRS" +
                    ",ShowWebsite" +
                    ",ShowIntegrator" +
                    ",DisplaySequence" +
                    ",(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID)" +
                    ",BookingComRoomCode" +
                    ",BookingComRate1Code" +
                    ",BookingComRate2Code" +
                    ",BookingComRate3Code" +
                    ",NBridgeRoomCode" +
                    ",ExpediaRoomCode" +
                    ",ExpediaRate1Code" +
                    ",ExpediaRate2Code" +
                    ",ExpediaRate3Code" +
                    ",TripAdvisorRoomCode" +
                    ",TripAdvisorRate1Code" +
                    ",TripAdvisorRate2Code" +
                    ",TripAdvisorRate3Code" +
                    ",SiteMinderRate1Code" +
                    ",SiteMinderRate2Code" +
                    ",SiteMinderRate3Code" +
                    ",ChildPolicy" +
                    ",VideoLink" +
                    ",eResRate1Code" +
                    ",eResRate2Code" +
                    ",eResRate3Code" +
                    ",AgodaRoomCode" +
                    ",AgodaRate1Code" +
                    ",AgodaRate2Code" +
                    ",AgodaRate3Code" +
                    ",BookingComRoomTypeID" +
                    ",AgodaHotelCode" +
                    ",BookingComHotelCode" +
                    ",eResHotelCode" +
                    ",ExpediaHotelCode" +
                    ",In1HotelCode" +
                    ",NBridgeHotelCode" +
                    ",SiteMinderHotelCode" +
                    ",StaahHotelCode" +
                    ",TripAdvisorHotelCode" +
                    ",SabreRoomCode" +
                    ",SabreHotelCode" +
                    ",MyAllocatorRoomCode" +
                    ",MyAllocatorHotelCode" +
                    ",HostelWorldRoomCode" +
                    ",HostelWorldHotelCode" +
                    ",Smoking" +
                    ",FloorSize" +
                    ",BookingComName" +
                    " FROM SdRoomTypes (NOLOCK) WHERE RoomTypeID=" + RoomTypeID.ToString(), dbc);
                // The ID is an int concatenated as text, so only digits and a possible sign can
                // appear there.
                dbc.Open();
                // The reader is not in a using block; it is closed explicitly below, or with the
                // connection in the catch.
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    valid = true;
                    // SQLGetId is used for ID columns. Plain string columns use the IsDBNull guard
                    // and fall back to "".
                    mRoomTypeID = SdlDB.SQLGetId(dr, 0);
                    mProductTypeID = SdlDB.SQLGetId(dr, 1);
                    mVenueID = SdlDB.SQLGetId(dr, 2);
                    // GetString needs a character column. Any other column type throws
                    // InvalidCastException, which the catch logs and rethrows.
                    mProductTypeName = dr.IsDBNull(3) ? "" : dr.GetString(3);
                    meResRoomCode = dr.IsDBNull(4) ? "" : dr.GetString(4);
                    mIn1RoomCode = dr.IsDBNull(5) ? "" : dr.GetString(5);
                    // MaxPax is read as a 16-bit value, so the column is expected to be smallint.
                    // A null MaxPax becomes 2 here, while the LoadAll methods use 0 for the child
                    // and adult limits.
                    mMaxPax = dr.IsDBNull(6) ? 2 : dr.GetInt16(6);
                    mStaahRoomCode = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    mProductTypeDescription = dr.IsDBNull(8) ? "" : dr.GetString(8);

                    mAlwaysVisible = dr.IsDBNull(9) ? true : dr.GetBoolean(9);
                    // Uses the same "06:00" fallback as the field default and initNew(), so a NULL
                    // column and an unset object read the same.
                    mDisplayTime = dr.IsDBNull(10) ? "06:00" : dr.GetString(10);
                    // The CASE expressions return 0 or 1 as int, so GetInt32 is safe without a
                    // null check. For example, with Image1 and Image3 filled the list becomes [1,
                    // 3].
                    mImagesLoaded = new List<int>();
                    if (dr.GetInt32(11) > 0) mImagesLoaded.Add(1);
                    if (dr.GetInt32(12) > 0) mImagesLoaded.Add(2);
                    if (dr.GetInt32(13) > 0) mImagesLoaded.Add(3);
                    if (dr.GetInt32(14) > 0) mImagesLoaded.Add(4);
                    mSiteMinderRoomCode = dr.IsDBNull(15) ? "" : dr.GetString(15);
                    mMaxPaxChild1 = dr.IsDBNull(16) ? 2 : dr.GetInt16(16);
                    mMaxPaxChild2 = dr.IsDBNull(17) ? 2 : dr.GetInt16(17);
                    mMaxPaxChild3 = dr.IsDBNull(18) ? 2 : dr.GetInt16(18);
                    mMaxPaxAdults = dr.IsDBNull(19) ? 2 : dr.GetInt16(19);
                    // There is no IsDBNull guard here. These bit columns must be non-null or the
                    // read throws and load() rethrows.
                    mShowCRS = dr.GetBoolean(20);
                    mShowWebsite = dr.GetBoolean(21);
                    mShowIntegrator = dr.GetBoolean(22);
                    // DisplaySequence goes through SQLGetId here, whereas the LoadAll methods read
                    // it with GetInt32 and default to 0.
                    mDisplaySequence = SdlDB.SQLGetId(dr, 23);
                    // This is the subquery count of SdRooms rows with the same ProductTypeID and
                    // VenueID. It is computed live, not read from the stored RoomCount column.
                    mRoomCount = dr.IsDBNull(24) ? 0 : dr.GetInt32(24);
                    // From here the string columns are channel codes, read with the same
                    // NULL-to-"" rule. Their ordinals must match the SELECT list, which orders
                    // them differently from the field declarations.
                    mBookingComRoomCode = dr.IsDBNull(25) ? "" : dr.GetString(25);
                    mBookingComRate1Code = dr.IsDBNull(26) ? "" : dr.GetString(26);
                    mBookingComRate2Code = dr.IsDBNull(27) ? "" : dr.GetString(27);
                    mBookingComRate3Code = dr.IsDBNull(28) ? "" : dr.GetString(28);
                    mNBridgeRoomCode = dr.IsDBNull(29) ? "" : dr.GetString(29);
                    mExpediaRoomCode = dr.IsDBNull(30) ? "" : dr.GetString(30);
                    mExpediaRate1Code = dr.IsDBNull(31) ? "" : dr.GetString(31);
                    mExpediaRate2Code = dr.IsDBNull(32) ? "" : dr.GetString(32);
                    mExpediaRate3Code = dr.IsDBNull(33) ? "" : dr.GetString(33);
                    mTripAdvisorRoomCode = dr.IsDBNull(34) ? "" : dr.GetString(34);
                    mTripAdvisorRate1Code = dr.IsDBNull(35) ? "" : dr.GetString(35);
                    mTripAdvisorRate2Code = dr.IsDBNull(36) ? "" : dr.GetString(36);
                    mTripAdvisorRate3Code = dr.IsDBNull(37) ? "" : dr.GetString(37);
                    mSiteMinderRate1Code = dr.IsDBNull(38) ? "" : dr.GetString(38);
                    mSiteMinderRate2Code = dr.IsDBNull(39) ? "" : dr.GetString(39);
                    mSiteMinderRate3Code = dr.IsDBNull(40) ? "" : dr.GetString(40);
                    mChildPolicy = dr.IsDBNull(41) ? "" : dr.GetString(41);
                    mVideoLink = dr.IsDBNull(42) ? "" : dr.GetString(42);
                    meResRate1Code = dr.IsDBNull(43) ? "" : dr.GetString(43);
                    meResRate2Code = dr.IsDBNull(44) ? "" : dr.GetString(44);
                    meResRate3Code = dr.IsDBNull(45) ? "" : dr.GetString(45);
                    mAgodaRoomCode = dr.IsDBNull(46) ? "" : dr.GetString(46);
                    mAgodaRate1Code = dr.IsDBNull(47) ? "" : dr.GetString(47);
                    mAgodaRate2Code = dr.IsDBNull(48) ? "" : dr.GetString(48);
                    mAgodaRate3Code = dr.IsDBNull(49) ? "" : dr.GetString(49);
                    // A NULL BookingComRoomTypeID reads as -1, the same value save() writes as
                    // NULL.
                    mBookingComRoomTypeID = SdlDB.SQLGetId(dr, 50);
                    // Facilities are fetched on a separate connection while this reader is still
                    // open. A row with no valid RoomTypeID keeps the empty list set by initNew().
                    if (mRoomTypeID > 0)
                    {
                        mFacilities = getRoomTypeFacilities(mRoomTypeID);
                    }
                    // Reading resumes at ordinal 51 after the facility query. The open reader
                    // keeps its position because the facilities use their own connection.
                    mAgodaHotelCode = dr.IsDBNull(51) ? "" : dr.GetString(51);
                    mBookingComHotelCode = dr.IsDBNull(52) ? "" : dr.GetString(52);
                    meResHotelCode = dr.IsDBNull(53) ? "" : dr.GetString(53);
                    mExpediaHotelCode = dr.IsDBNull(54) ? "" : dr.GetString(54);
                    mIn1HotelCode = dr.IsDBNull(55) ? "" : dr.GetString(55);
                    mNBridgeHotelCode = dr.IsDBNull(56) ? "" : dr.GetString(56);
                    mSiteMinderHotelCode = dr.IsDBNull(57) ? "" : dr.GetString(57);
                    mStaahHotelCode = dr.IsDBNull(58) ? "" : dr.GetString(58);
                    mTripAdvisorHotelCode = dr.IsDBNull(59) ? "" : dr.GetString(59);
                    mSabreRoomCode = dr.IsDBNull(60) ? "" : dr.GetString(60);
                    mSabreHotelCode = dr.IsDBNull(61) ? "" : dr.GetString(61);
                    mMyAllocatorRoomCode = dr.IsDBNull(62) ? "" : dr.GetString(62);
                    mMyAllocatorHotelCode = dr.IsDBNull(63) ? "" : dr.GetString(63);
                    mHostelWorldRoomCode = dr.IsDBNull(64) ? "" : dr.GetString(64);
                    mHostelWorldHotelCode = dr.IsDBNull(65) ? "" : dr.GetString(65);
                    // Smoking is another non-null bit column read without a guard.
                    mSmoking = dr.GetBoolean(66);
                    // FloorSize is read as decimal and widened to double. A value like 23.50
                    // becomes 23.5.
                    mFloorSize = dr.IsDBNull(67) ? 0d : Convert.ToDouble(dr.GetDecimal(67));
                    // BookingComName is the last column, at ordinal 68.
                    mBookingComName = dr.IsDBNull(68) ? "" : dr.GetString(68);
                }
                // The reader is closed before the connection. Reaching this line without a
                // matching row still returns false.
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed before logging. The rethrown exception carries the
                // requested ID, not the one in mRoomTypeID, which initNew() has already reset.
                dbc.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in RoomTypes table, could not load RoomType (" + RoomTypeID.ToString() + ")'s details...", ex);
            }
            // True only when a row matched; an exception never reaches this line.
            return valid;
        }

        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns></returns>
        public SdlRoomType Clone()
        {
            // This is a shallow copy. ImagesLoaded, Facilities and BedSetups are the same list
            // instances in both objects, so changing one changes the other.
            return (SdlRoomType)this.MemberwiseClone();
        }


        /// <summary>
        /// Get the RoomTypeID for the current venueID and productID
        /// </summary>
        /// <returns></returns>
        private int getRoomTypeID()
        {
            // Returns the RoomTypeID of the first row for this ProductTypeID and VenueID, or -1
            // when there is none. save() uses this to decide between insert and update.
            int valid = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                // The keys are concatenated ints. When save() calls this for a new type,
                // mProductTypeID has just been allocated, so no row matches and the result is -1.
                SqlCommand cmd = new SqlCommand("SELECT RoomTypeID FROM SdRoomTypes WHERE ProductTypeID="
                    + mProductTypeID + " AND VenueID=" + mVenueID, dbc);
                dr = cmd.ExecuteReader();
                // Only the first row is read, and the query has no ORDER BY.
                if (dr.Read())
                {
                    valid = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // The message shows mRoomTypeID, which is zero or less whenever save() calls this
                // method.
                throw new Exception("SdlRoom Types : Error in Room Types table, could not load Room Type (" + mRoomTypeID + ")'s details...", ex);
            }
            return valid;
        }

        /// <summary>
		/// save the current record to the database - null strings are removed before db update
        /// </summary>
        /// <returns></returns>
        public bool save()
        {
            bool ok = false;
            string sqlstr;
            SqlCommand cmd;
            // The connection object exists before the venue check. On that early return it is
            // never opened.
            SqlConnection dbc = SdlDB.newConnection();
            bool inserting = false;
            // A venue is required. Without one, save() returns false before any ID is allocated.
            if (mVenueID <= 0)
                return false;

            try
            {
                // A missing ProductTypeID is drawn from the per-venue sequence before the row
                // exists. A new room type therefore gets its product type number even if the
                // insert later fails.
                if (mProductTypeID <= 0)
                {
                    // getNextValue finds dbc closed, so it opens and closes it itself. For a venue
                    // whose highest ProductTypeID is 5, the new type gets 6.
                    mProductTypeID = SdlDB.getNextValue(dbc, "ProductTypeID", "SdRoomTypes", mVenueID);
                }
                if (mProductTypeID < 0)
                {
                    // Error invalid sequence return
                    throw new Exception("SdlRoom Type : Error: Room  Types Sequence returned -1 for ProductTypeID");
                }
                // With no RoomTypeID, the row is looked up by ProductTypeID and VenueID. With a
                // RoomTypeID, the row must still exist; otherwise the ID is cleared so the record
                // is inserted again.
                if (mRoomTypeID <= 0)
                    mRoomTypeID = getRoomTypeID();
                else // check it exists
                {
                    // countRows gets its own new connection because dbc is not open yet at this
                    // point.
                    if (SdlDB.countRows("SdRoomTypes", " WHERE RoomTypeID=" + mRoomTypeID, SdlDB.newConnection()) <= 0)
                    {
                        // Cleared so the branch below inserts; the stale ID is then replaced by
                        // the one the insert returns.
                        mRoomTypeID = -1;
                    }
                }

                // From here on, RoomTypeID of zero or less means insert; anything else means
                // update by RoomTypeID.
                if (mRoomTypeID <= 0)
                {
                    // Everything above used other connections or opened and closed dbc itself, so
                    // dbc is closed when the statement is chosen.
                    inserting = true;
                    // Channel room, rate and hotel codes are not part of this insert or the update
                    // below. They are written only by the static set...RoomCodes and SetHotelCode
                    // methods.
                    sqlstr = "INSERT INTO SdRoomTypes (" +
                        "VenueID" +
                        ",ProductTypeName" +
                        ",MaxPax" +
                        ",ProductTypeDescription" +
                        ",AlwaysVisible" +
                        ",DisplayTime" +
                        ",MaxPaxChild1" +
                        ",MaxPaxChild2" +
                        ",MaxPaxChild3" +
                        ",MaxPaxAdult" +
                        ",ShowCRS" +
                        ",ShowWebsite" +
                        ",ShowIntegrator" +
                        ",ProductTypeID" +
                        ",DisplaySequence" +
                        ",RoomCount" +
                        ",ChildPolicy" +
                        ",VideoLink" +
                        ",BookingComRoomTypeID" +
                        ",Smoking" +
                        ",FloorSize" +
                        ",BookingComName" +
                        " ) OUTPUT inserted.RoomTypeID VALUES (@VenueID"+
                        ",@ProductTypeName,@MaxPax,@ProductTypeDescription" +
                        ",@AlwaysVisible,@DisplayTime" +
                        ",@MaxPaxChild1,@MaxPaxChild2" +
                        ",@MaxPaxChild3,@MaxPaxAdult,@ShowCRS,@ShowWebsite" +
                        ",@ShowIntegrator,@ProductTypeID,@DisplaySequence" +
                        ",(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=@ProductTypeID AND P.VenueID = @VenueID)" +
                        ",@ChildPolicy,@VideoLink,@BookingComRoomTypeID,@Smoking" +
                        ",@FloorSize,@BookingComName)";
                }
                else
                {
                    // The update also rewrites VenueID and ProductTypeID, so changing either on
                    // the object moves the existing row to the new venue or product type number.
                    sqlstr = "UPDATE SdRoomTypes SET " +
                        "VenueID=@VenueID" +
                        ",ProductTypeName=@ProductTypeName" +
                        ",MaxPax=@MaxPax" +
                        ",ProductTypeDescription=@ProductTypeDescription" +
                        ",AlwaysVisible=@AlwaysVisible" +
                        ",DisplayTime=@DisplayTime"+
                        ",MaxPaxChild1=@MaxPaxChild1" +
                        ",MaxPaxChild2=@MaxPaxChild2" +
                        ",MaxPaxChild3=@MaxPaxChild3" +
                        ",MaxPaxAdult=@MaxPaxAdult" +
                        ",ShowCRS=@ShowCRS" +
                        ",ShowWebsite=@ShowWebsite" +
                        ",ShowIntegrator=@ShowIntegrator" +
                        ",ProductTypeID=@ProductTypeID" +
                        ",DisplaySequence=@DisplaySequence" +
                        ",RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID)" +
                        ",ChildPolicy=@ChildPolicy" +
                        ",VideoLink=@VideoLink" +
                        ",BookingComRoomTypeID=@BookingComRoomTypeID" +
                        ",Smoking=@Smoking" +
                        ",FloorSize=@FloorSize" +
                        ",BookingComName=@BookingComName" +
                        " WHERE RoomTypeID=@RoomTypeID";
                }
                // dbc is opened only now, after the lookups on other connections have finished.
                dbc.Open();
                cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@ProductTypeName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeName, false);
                // MaxPax and the child and adult limits go through SQLSetIdParm, so 0 is stored as
                // 0 and only a negative limit becomes NULL.
                cmd.Parameters.Add("@MaxPax", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPax);
                cmd.Parameters.Add("@ProductTypeDescription", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeDescription, true);
                cmd.Parameters.Add("@AlwaysVisible", SqlDbType.Bit).Value = mAlwaysVisible;
                // An empty DisplayTime is stored as NULL, which load() turns back into "06:00".
                cmd.Parameters.Add("@DisplayTime", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDisplayTime, true);
                cmd.Parameters.Add("@MaxPaxChild1", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPaxChild1);
                cmd.Parameters.Add("@MaxPaxChild2", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPaxChild2);
                cmd.Parameters.Add("@MaxPaxChild3", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPaxChild3);
                cmd.Parameters.Add("@MaxPaxAdult", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPaxAdults);
                cmd.Parameters.Add("@ShowCRS", SqlDbType.Bit).Value = mShowCRS;
                cmd.Parameters.Add("@ShowWebsite", SqlDbType.Bit).Value = mShowWebsite;
                cmd.Parameters.Add("@ShowIntegrator", SqlDbType.Bit).Value = mShowIntegrator;
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                // A negative sequence becomes NULL. load() then reads it as -1 through SQLGetId,
                // while LoadAll reads the same NULL as 0.
                cmd.Parameters.Add("@DisplaySequence", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mDisplaySequence);
                cmd.Parameters.Add("@ChildPolicy", SqlDbType.VarChar).Value = SdlDB.setStringPar(mChildPolicy, true);
                cmd.Parameters.Add("@VideoLink", SqlDbType.VarChar).Value = SdlDB.setStringPar(mVideoLink, true);
                cmd.Parameters.Add("@BookingComRoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookingComRoomTypeID);
                // @RoomTypeID is added on both paths. The INSERT text does not reference it, so on
                // insert it has no effect.
                cmd.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomTypeID);
                cmd.Parameters.Add("@Smoking", SqlDbType.Bit).Value = mSmoking;
                // A double is assigned to a Decimal parameter, and SqlClient converts it when the
                // command runs.
                cmd.Parameters.Add("@FloorSize", SqlDbType.Decimal).Value = mFloorSize;
                cmd.Parameters.Add("@BookingComName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBookingComName, true);

                if (inserting)
                {
                    // ExecuteScalar returns the RoomTypeID from the OUTPUT clause. ok is true only
                    // for a positive new ID.
                    mRoomTypeID = (int)cmd.ExecuteScalar();
                    ok = (mRoomTypeID > 0 ? true : false);
                }
                else
                    ok = (cmd.ExecuteNonQuery() > 0 ? true : false);
                // Closed before linking, since linkFacilitiesToRoomType opens its own connection.
                dbc.Close();

                // Facility links are rewritten only when the list has entries. An empty or null
                // list leaves the existing links in SxRoomTypeFacilities unchanged.
                if (ok && (mFacilities != null) && (mFacilities.Count > 0))
                {
                    // The result of the link step is not used; ok reflects only the row write.
                    linkFacilitiesToRoomType();
                }
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // The message carries ProductTypeID, not RoomTypeID.
                throw new Exception("Error saving SdRoomType, ID " + mProductTypeID.ToString(), ex);
            }
            // False means the write affected nothing or returned no positive ID; every error path
            // throws instead.
            return ok;
        }

        /// <summary>
		/// save the channel fields of the current record to the database - null strings are removed before db update
        /// </summary>
        /// <returns></returns>
        public bool updateRoomTypeFromChannel()
        {
            // Writes only the columns a channel import supplies: venue, product type, name,
            // MaxPax, room count, and the Booking.com ID and name. On update every other column
            // keeps its stored value. On insert the other columns take whatever the table gives
            // unlisted columns.
            bool ok = false;
            string sqlstr;
            SqlCommand cmd;
            SqlConnection dbc = SdlDB.newConnection();
            bool inserting = false;
            if (mVenueID <= 0)
                return false;

            try
            {
                // As in save(), a new ProductTypeID is allocated before the row is known to exist.
                if (mProductTypeID <= 0)
                {
                    mProductTypeID = SdlDB.getNextValue(dbc, "ProductTypeID", "SdRoomTypes", mVenueID);
                }
                if (mProductTypeID < 0)
                {
                    // Error invalid sequence return
                    throw new Exception("SdlRoom Type : Error: Room  Types Sequence returned -1 for ProductTypeID");
                }
                if (mRoomTypeID <= 0)
                    mRoomTypeID = getRoomTypeID();
                else // check it exists
                {
                    if (SdlDB.countRows("SdRoomTypes", " WHERE RoomTypeID=" + mRoomTypeID, SdlDB.newConnection()) <= 0)
                    {
                        mRoomTypeID = -1;
                    }
                }

                if (mRoomTypeID <= 0)
                {
                    inserting = true;
                    // The insert lists ProductTypeID explicitly, so the number allocated above is
                    // stored even on this reduced column set.
                    sqlstr = "INSERT INTO SdRoomTypes (" +
                        "VenueID" +
                        ",ProductTypeID" +
                        ",ProductTypeName" +
                        ",MaxPax" +
                        ",RoomCount" +
                        ",BookingComRoomTypeID" +
                        ",BookingComName" +
                        " ) OUTPUT inserted.RoomTypeID VALUES (@VenueID" +
                        ",@ProductTypeID,@ProductTypeName,@MaxPax" +
                        ",(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=@ProductTypeID AND P.VenueID = @VenueID)" +
                        ",@BookingComRoomTypeID,@BookingComName)";
                }
                else
                {
                    sqlstr = "UPDATE SdRoomTypes SET " +
                        "VenueID=@VenueID" +
                        ",ProductTypeID=@ProductTypeID" +
                        ",ProductTypeName=@ProductTypeName" +
                        ",MaxPax=@MaxPax" +
                        ",RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID)" +
                        ",BookingComRoomTypeID=@BookingComRoomTypeID" +
                        ",BookingComName=@BookingComName" +
                        " WHERE RoomTypeID=@RoomTypeID";
                }
                dbc.Open();
                cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                // As in save(), an empty name is stored as "" rather than NULL.
                cmd.Parameters.Add("@ProductTypeName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductTypeName, false);
                cmd.Parameters.Add("@MaxPax", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mMaxPax);
                cmd.Parameters.Add("@BookingComRoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBookingComRoomTypeID);
                cmd.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomTypeID);
                // BookingComName is passed with false here, while save() passes true for the same
                // field.
                cmd.Parameters.Add("@BookingComName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mBookingComName, false);

                if (inserting)
                {
                    // Same OUTPUT read as save(): the new RoomTypeID stays on the object, so a
                    // later call updates instead of inserting.
                    mRoomTypeID = (int)cmd.ExecuteScalar();
                    ok = (mRoomTypeID > 0 ? true : false);
                }
                else
                    ok = (cmd.ExecuteNonQuery() > 0 ? true : false);
                dbc.Close();

                // Facilities are relinked only when the in-memory list is non-empty, as in save().
                if (ok && (mFacilities != null) && (mFacilities.Count > 0))
                {
                    // The facility list is usually still empty on an object built from channel
                    // data, so this step normally does not run.
                    linkFacilitiesToRoomType();
                }
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdRoomType, ID " + mProductTypeID.ToString(), ex);
            }
            return ok;
        }

        /// <summary>
        /// Updates the room count for all room types of a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static bool UpdateRoomTypesCount(int pVenueID)
        {
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // Returning false here happens inside the try. The connection was created but
                // never opened.
                if (pVenueID <= 0)
                    return false;
                // The subquery is correlated to each row's own product type. A venue with types 1
                // and 2 holding four rooms and no rooms gets RoomCount 4 and 0 in one statement.
                string sqlstr = "UPDATE SdRoomTypes SET RoomCount=(SELECT COUNT(*) FROM SdRooms P WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = @VenueID) WHERE VenueID=@VenueID";


                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                // The affected row count is not checked, so a venue with no room types still
                // returns true.
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom ID", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the eRes room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool seteResRoomCodes(int pVenueID, int pProductTypeID, string peResTypeCode, string peResRate1Code, string peResRate2Code, string peResRate3Code)
        {
            // Identifies the type by ProductTypeID and VenueID. pVenueID is not checked: a
            // negative venue becomes NULL through SQLSetIdParm, and under the default ANSI_NULLS
            // setting "VenueID=NULL" matches no row, while the method still returns true.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                // All four codes are replaced together, so passing null for a rate clears it to
                // NULL even when only the room code was meant to change.
                string sqlstr = "UPDATE SdRoomTypes SET eResRoomCode=@eResRoomCode, eResRate1Code=@eResRate1Code, eResRate2Code=@eResRate2Code, eResRate3Code=@eResRate3Code WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                // pNullable is false, so null becomes NULL but "" is stored as "". An empty code
                // therefore still passes the IS NOT NULL filters of GetRoomInfos.
                cmd.Parameters.Add("@eResRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(peResTypeCode, false);
                cmd.Parameters.Add("@eResRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(peResRate1Code, false);
                cmd.Parameters.Add("@eResRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(peResRate2Code, false);
                cmd.Parameters.Add("@eResRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(peResRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                // Returns true whether or not a row matched.
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom ID", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the Agoda room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setAgodaRoomCodes(int pVenueID, int pProductTypeID, string pAgodaTypeCode, string pAgodaRate1Code, string pAgodaRate2Code, string pAgodaRate3Code)
        {
            // Same pattern as seteResRoomCodes for the Agoda columns. The four codes are replaced
            // together, and true is returned whether or not a row matched.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET AgodaRoomCode=@AgodaRoomCode, AgodaRate1Code=@AgodaRate1Code, AgodaRate2Code=@AgodaRate2Code, AgodaRate3Code=@AgodaRate3Code WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                // The argument named pAgodaTypeCode is written to the AgodaRoomCode column.
                cmd.Parameters.Add("@AgodaRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pAgodaTypeCode, false);
                cmd.Parameters.Add("@AgodaRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pAgodaRate1Code, false);
                cmd.Parameters.Add("@AgodaRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pAgodaRate2Code, false);
                cmd.Parameters.Add("@AgodaRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pAgodaRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom ID", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the In1 room code on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setIn1RoomCodes(int pVenueID, int pProductTypeID, string pIn1TypeCode)
        {
            // Only the room code is set; there are no In1 rate columns in this table, and
            // In1HotelCode is written by SetHotelCode.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET In1RoomCode=@In1RoomCode WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                // getIn1RoomCode and getIn1ProductTypeID read this column back; the second matches
                // a null code as "".
                cmd.Parameters.Add("@In1RoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pIn1TypeCode, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the Staah room code on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setStaahRoomCodes(int pVenueID, int pProductTypeID, string pStaahTypeCode)
        {
            // Sets only StaahRoomCode. GetStaahRoomCode and GetStaahProductTypeID read this column
            // back by product type and by code.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET StaahRoomCode=@StaahRoomCode WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                // As in the other setters, "" is stored as "", which GetStaahProductTypeID then
                // matches for a null search code.
                cmd.Parameters.Add("@StaahRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pStaahTypeCode, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the SiteMinder room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setSiteMinderRoomCodes(int pVenueID, int pProductTypeID, string pSiteMinderTypeCode, string pSiteMinderRate1Code, string pSiteMinderRate2Code, string pSiteMinderRate3Code)
        {
            // Built with a StringBuilder, but the statement and parameters follow the same pattern
            // as the other channel setters.
            StringBuilder sqlstr = new StringBuilder();
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // The ID check runs inside the try, and on that early return the connection is
                // never opened.
                if (pProductTypeID <= 0)
                    return false;
                sqlstr.Append("UPDATE SdRoomTypes");
                sqlstr.Append(" SET SiteMinderRoomCode = @SiteMinderRoomCode");
                sqlstr.Append(", SiteMinderRate1Code = @SiteMinderRate1Code");
                sqlstr.Append(", SiteMinderRate2Code = @SiteMinderRate2Code");
                sqlstr.Append(", SiteMinderRate3Code = @SiteMinderRate3Code");
                sqlstr.Append(" WHERE ProductTypeID = @ProductTypeID AND VenueID = @VenueID");

                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr.ToString(), dbc);
                cmd.Parameters.Add("@SiteMinderRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pSiteMinderTypeCode, false);
                cmd.Parameters.Add("@SiteMinderRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pSiteMinderRate1Code, false);
                cmd.Parameters.Add("@SiteMinderRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pSiteMinderRate2Code, false);
                cmd.Parameters.Add("@SiteMinderRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pSiteMinderRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                // Returns true whether or not a type with this ProductTypeID exists for the venue.
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the NBridge room code on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setNBridgeRoomCodes(int pVenueID, int pProductTypeID, string pNBridgeTypeCode)
        {
            // Sets only NBridgeRoomCode. getNBridgeRoomCode and getNBrideProductTypeID read it
            // back.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET NBridgeRoomCode=@NBridgeRoomCode WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@NBridgeRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pNBridgeTypeCode, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// delete a room type
        /// </summary>
        /// <param name="pRoomTypeID"></param>
        /// <returns></returns>
        public static bool Delete(int pRoomTypeID)
        {
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // Deletes by primary key only. This statement does not touch facility links in
                // SxRoomTypeFacilities or rows in SdlRoomTypeSetups.
                if (pRoomTypeID <= 0)
                    return false;
                string sqlstr = "DELETE FROM SdRoomTypes WHERE RoomTypeID = " + pRoomTypeID;

                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                // Returns true whether or not a row existed.
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                // No venue is known here, so -1 is logged as the venue.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Error deleting Roomtype " + "\n", ex);
            }
            return true;
        }

        /// <summary>
        /// delete a room type of a venue
        /// </summary>
        /// <param name="pProdTypeID"></param>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static bool Delete(int pProdTypeID, int pVenueID)
        {
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // Both IDs must be positive, or false is returned with no statement run.
                if (pProdTypeID <= 0 || pVenueID <= 0)
                    return false;
                // Every row with this ProductTypeID in the venue is removed, so duplicates are
                // removed together.
                string sqlstr = "DELETE FROM SdRoomTypes WHERE ProductTypeID = " + pProdTypeID + " AND VenueID = " + pVenueID;

                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Roomtype " + "\n", ex);
            }
            return true;
        }

        /// <summary>
        /// delete all room types for a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static bool deleteAll(int pVenueID)
        {
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0)
                    return false;
                // Removes every room type of the venue in one statement, and returns true even
                // when there were none.
                string sqlstr = "DELETE FROM SdRoomTypes WHERE VenueID = " + pVenueID;

                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting SdRoomTypes " + "\n", ex);
            }
            return true;
        }

        /// <summary>
        /// Load all room types of a venue from the database
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID">Channel whose rooms are counted and returned</param>
        /// <param name="pRoomType"></param>
        /// <param name="pCheckOldData"></param>
        /// <returns></returns>
        public static SdlRoomType[] LoadAll(int pVenueID, int pChannelID, string pRoomType = "", bool pCheckOldData = true)
        {
            // Builds one object per room type of the venue, optionally restricted by name and by
            // channel mapping, ordered for display. When a channel is given and nothing matches,
            // it either returns an empty array or retries for the whole venue. Only the
            // non-fallback path loads bed setups, with one extra query per type.
            SdlRoomType room = null;
            List<SdlRoomType> rooms = new List<SdlRoomType>();
            SqlConnection dbc = SdlDB.newConnection();

            try
            {
                // Column 24 counts only the type's rooms mapped to the channel. Say type 2 has
                // five rooms and SxChannelRooms maps three of them to the channel: the count is 3.
                // If the venue has no mapping rows for that channel at all, the OR branch makes it
                // count all five.
                string sqlstr = "SELECT RoomTypeID" +
                    ",ProductTypeID" +
                    ",VenueID" +
                    ",ProductTypeName" +
                    ",eResRoomCode" +
                    ",In1RoomCode" +
                    ",MaxPax" +
                    ",StaahRoomCode" +
                    ",ProductTypeDescription" +
                    ",AlwaysVisible" +
                    ",DisplayTime" +
                    ",(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded" +
                    ",(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded" +
                    ",(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded" +
                    ",(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded" +
                    ",SiteMinderRoomCode" +
                    ",MaxPaxChild1" +
                    ",MaxPaxChild2" +
                    ",MaxPaxChild3" +
                    ",MaxPaxAdult" +
                    ",ShowCRS" +
                    ",ShowWebsite" +
                    ",ShowIntegrator" +
                    ",DisplaySequence" +
                    ",(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID AND (ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID +
                            " AND SxChannelRooms.ChannelID=" + pChannelID + ") OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=SdRoomTypes.VenueID AND SxChannelRooms.ChannelID=" + pChannelID + ") = 0)))" +
                    ",BookingComRoomCode" +
                    ",BookingComRate1Code" +
                    ",BookingComRate2Code" +
                    ",BookingComRate3Code" +
                    ",NBridgeRoomCode" +
                    ",ExpediaRoomCode" +
                    ",ExpediaRate1Code" +
                    ",ExpediaRate2Code" +
                    ",ExpediaRate3Code" +
                    ",TripAdvisorRoomCode" +
                    ",TripAdvisorRate1Code" +
                    ",TripAdvisorRate2Code" +
                    ",TripAdvisorRate3Code" +
                    ",SiteMinderRate1Code" +
                    ",SiteMinderRate2Code" +
                    ",SiteMinderRate3Code" +
                    ",ChildPolicy" +
                    ",VideoLink" +
                    ",eResRate1Code" +
                    ",eResRate2Code" +
                    ",eResRate3Code" +
                    ",AgodaRoomCode" +
                    ",AgodaRate1Code" +
                    ",AgodaRate2Code" +
                    ",AgodaRate3Code" +
                    ",BookingComRoomTypeID" +
                    ",AgodaHotelCode" +
                    ",BookingComHotelCode" +
                    ",eResHotelCode" +
                    ",ExpediaHotelCode" +
                    ",In1HotelCode" +
                    ",NBridgeHotelCode" +
                    ",SiteMinderHotelCode" +
                    ",StaahHotelCode" +
                    ",TripAdvisorHotelCode" +
                    ",SabreRoomCode" +
                    ",SabreHotelCode" +
                    ",MyAllocatorRoomCode" +
                    ",MyAllocatorHotelCode" +
                    ",HostelWorldRoomCode" +
                    ",HostelWorldHotelCode" +
                    ",Smoking" +
                    ",FloorSize" +
                    ",BookingComName" +
                    " FROM SdRoomTypes (NOLOCK)" +
                    " WHERE VenueID=" + pVenueID.ToString();
                // Both sides of the comparison are lower-cased, LOWER() in SQL and ToLower()
                // below, so "Double" and "DOUBLE" match the same type.
                if (!String.IsNullOrEmpty(pRoomType))
                {
                    sqlstr += " AND LOWER(ProductTypeName) = @RoomType";
                }
                // An inner-join style filter. Types with no channel-mapped room drop out entirely,
                // even though the count above would fall back to all rooms.
                if (pChannelID > 0)
                {
                    sqlstr += " AND ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID +
                        " AND SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID +
                        " AND SxChannelRooms.ChannelID=" + pChannelID + "))";
                }
                // Types with equal DisplaySequence are ordered by ProductTypeID, and a NULL
                // sequence sorts before any number.
                sqlstr += " ORDER BY DisplaySequence, ProductTypeID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                if (!String.IsNullOrEmpty(pRoomType))
                {
                    // The parameter is added only when the name filter was appended. The two
                    // IsNullOrEmpty checks must stay in step.
                    cmd.Parameters.Add("@RoomType", SqlDbType.VarChar).Value = pRoomType.ToLower();
                }
                // Closing dbc, in the normal path or the catch, also ends this reader.
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Create and initialise a room object
                    room = new SdlRoomType();
                    // A new object starts from the field initialisers, so codes not set below
                    // would stay "" and BookingComRoomTypeID would stay -1.
                    room.RoomTypeID = SdlDB.SQLGetId(dr, 0);
                    room.ProductTypeID = SdlDB.SQLGetId(dr, 1);
                    room.VenueID = SdlDB.SQLGetId(dr, 2);
                    room.ProductTypeName = dr.IsDBNull(3) ? "" : dr.GetString(3);
                    room.eResRoomCode = dr.IsDBNull(4) ? "" : dr.GetString(4);
                    room.In1RoomCode = dr.IsDBNull(5) ? "" : dr.GetString(5);
                    // Defaults differ from load(): MaxPax falls back to 2, but the child and adult
                    // limits fall back to 0 here.
                    room.MaxPax = dr.IsDBNull(6) ? 2 : dr.GetInt16(6);
                    room.StaahRoomCode = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    room.ProductTypeDescription = dr.IsDBNull(8) ? "" : dr.GetString(8);

                    room.AlwaysVisible = dr.IsDBNull(9) ? true : dr.GetBoolean(9);
                    room.DisplayTime = dr.IsDBNull(10) ? "06:00" : dr.GetString(10);
                    room.ImagesLoaded = new List<int>();
                    // Image flags are read exactly as in load(), giving slot numbers rather than
                    // image data.
                    if (dr.GetInt32(11) > 0) room.ImagesLoaded.Add(1);
                    if (dr.GetInt32(12) > 0) room.ImagesLoaded.Add(2);
                    if (dr.GetInt32(13) > 0) room.ImagesLoaded.Add(3);
                    if (dr.GetInt32(14) > 0) room.ImagesLoaded.Add(4);
                    room.SiteMinderRoomCode = dr.IsDBNull(15) ? "" : dr.GetString(15);
                    room.MaxPaxChild1 = dr.IsDBNull(16) ? 0 : dr.GetInt16(16);
                    room.MaxPaxChild2 = dr.IsDBNull(17) ? 0 : dr.GetInt16(17);
                    room.MaxPaxChild3 = dr.IsDBNull(18) ? 0 : dr.GetInt16(18);
                    room.MaxPaxAdults = dr.IsDBNull(19) ? 0 : dr.GetInt16(19);
                    // The three Show bits and Smoking are read without a null guard here as well.
                    room.ShowCRS = dr.GetBoolean(20);
                    room.ShowWebsite = dr.GetBoolean(21);
                    room.ShowIntegrator = dr.GetBoolean(22);
                    // Unlike load(), a NULL sequence reads as 0, and GetInt32 requires an int
                    // column.
                    room.DisplaySequence = dr.IsDBNull(23) ? 0 : dr.GetInt32(23);
                    // This is the channel-filtered count from the subquery, not the venue-wide
                    // count that load() reads.
                    room.RoomCount = dr.IsDBNull(24) ? 0 : dr.GetInt32(24);
                    room.BookingComRoomCode = dr.IsDBNull(25) ? "" : dr.GetString(25);
                    room.BookingComRate1Code = dr.IsDBNull(26) ? "" : dr.GetString(26);
                    room.BookingComRate2Code = dr.IsDBNull(27) ? "" : dr.GetString(27);
                    room.BookingComRate3Code = dr.IsDBNull(28) ? "" : dr.GetString(28);
                    room.NBridgeRoomCode = dr.IsDBNull(29) ? "" : dr.GetString(29);
                    room.ExpediaRoomCode = dr.IsDBNull(30) ? "" : dr.GetString(30);
                    room.ExpediaRate1Code = dr.IsDBNull(31) ? "" : dr.GetString(31);
                    room.ExpediaRate2Code = dr.IsDBNull(32) ? "" : dr.GetString(32);
                    room.ExpediaRate3Code = dr.IsDBNull(33) ? "" : dr.GetString(33);
                    room.TripAdvisorRoomCode = dr.IsDBNull(34) ? "" : dr.GetString(34);
                    room.TripAdvisorRate1Code = dr.IsDBNull(35) ? "" : dr.GetString(35);
                    room.TripAdvisorRate2Code = dr.IsDBNull(36) ? "" : dr.GetString(36);
                    room.TripAdvisorRate3Code = dr.IsDBNull(37) ? "" : dr.GetString(37);
                    room.SiteMinderRate1Code = dr.IsDBNull(38) ? "" : dr.GetString(38);
                    room.SiteMinderRate2Code = dr.IsDBNull(39) ? "" : dr.GetString(39);
                    room.SiteMinderRate3Code = dr.IsDBNull(40) ? "" : dr.GetString(40);
                    room.ChildPolicy = dr.IsDBNull(41) ? "" : dr.GetString(41);
                    room.VideoLink = dr.IsDBNull(42) ? "" : dr.GetString(42);
                    room.eResRate1Code = dr.IsDBNull(43) ? "" : dr.GetString(43);
                    room.eResRate2Code = dr.IsDBNull(44) ? "" : dr.GetString(44);
                    room.eResRate3Code = dr.IsDBNull(45) ? "" : dr.GetString(45);
                    room.AgodaRoomCode = dr.IsDBNull(46) ? "" : dr.GetString(46);
                    room.AgodaRate1Code = dr.IsDBNull(47) ? "" : dr.GetString(47);
                    room.AgodaRate2Code = dr.IsDBNull(48) ? "" : dr.GetString(48);
                    room.AgodaRate3Code = dr.IsDBNull(49) ? "" : dr.GetString(49);
                    // A NULL Booking.com type ID reads as -1, as in load().
                    room.BookingComRoomTypeID = SdlDB.SQLGetId(dr, 50);
                    // Each row opens a further connection for its facilities while this reader is
                    // still open.
                    if (room.RoomTypeID > 0)
                    {
                        room.Facilities = getRoomTypeFacilities(room.RoomTypeID);
                    }
                    room.AgodaHotelCode = dr.IsDBNull(51) ? "" : dr.GetString(51);
                    room.BookingComHotelCode = dr.IsDBNull(52) ? "" : dr.GetString(52);
                    room.eResHotelCode = dr.IsDBNull(53) ? "" : dr.GetString(53);
                    room.ExpediaHotelCode = dr.IsDBNull(54) ? "" : dr.GetString(54);
                    room.In1HotelCode = dr.IsDBNull(55) ? "" : dr.GetString(55);
                    room.NBridgeHotelCode = dr.IsDBNull(56) ? "" : dr.GetString(56);
                    room.SiteMinderHotelCode = dr.IsDBNull(57) ? "" : dr.GetString(57);
                    room.StaahHotelCode = dr.IsDBNull(58) ? "" : dr.GetString(58);
                    room.TripAdvisorHotelCode = dr.IsDBNull(59) ? "" : dr.GetString(59);
                    room.SabreRoomCode = dr.IsDBNull(60) ? "" : dr.GetString(60);
                    room.SabreHotelCode = dr.IsDBNull(61) ? "" : dr.GetString(61);
                    room.MyAllocatorRoomCode = dr.IsDBNull(62) ? "" : dr.GetString(62);
                    room.MyAllocatorHotelCode = dr.IsDBNull(63) ? "" : dr.GetString(63);
                    room.HostelWorldRoomCode = dr.IsDBNull(64) ? "" : dr.GetString(64);
                    room.HostelWorldHotelCode = dr.IsDBNull(65) ? "" : dr.GetString(65);
                    room.Smoking = dr.GetBoolean(66);
                    room.FloorSize = dr.IsDBNull(67) ? 0d : Convert.ToDouble(dr[67]);
                    room.BookingComName = dr.IsDBNull(68) ? "" : dr.GetString(68);
                    // The object is added only after every column has been read, so a failing read
                    // adds nothing for that row.
                    rooms.Add(room);
                }
                dr.Close();
                dbc.Close();

            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
            }
            // Fallback when a channel filter found nothing. Integrator channels get an empty
            // array. Any other channel is retried with no channel filter (-1), which ends the
            // recursion because -1 is not positive.
            if (pCheckOldData && (rooms.Count <= 0) && (pChannelID > 0))
            {
                if (isIntegratorChannel(pChannelID))
                    return (new List<SdlRoomType>().ToArray());
                // The retry loads its own bed setups through the else branch of that call, so no
                // setups are loaded on this path.
                return (LoadAll(pVenueID, -1, pRoomType, true));
            }
            else
            {
                try
                {
                    // Bed setups are looked up per type by VenueID and ProductTypeID, one query
                    // per room type.
                    if (rooms != null && rooms.Count > 0)
                    {
                        // Runs on every path except the retry and the integrator return, including
                        // when pCheckOldData is false and the channel matched nothing; in that
                        // case the list is empty and no query runs.
                        for (int i = 0; i < rooms.Count; i++)
                        {
                            // Each type's own VenueID and ProductTypeID are used, both read from
                            // its row.
                            rooms[i].BedSetups = GetRoomTypeBedSetups(rooms[i].VenueID, rooms[i].ProductTypeID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
                }
            }
            // On this path the array holds the filled list, which is empty when the venue has no
            // matching types.
            return (rooms.ToArray());
        }

        /// <summary>
        ///  Load all records without their channel room codes
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <param name="pRoomType"></param>
        /// <param name="pCheckOldData"></param>
        /// <returns></returns>
        public static SdlRoomType[] LoadAllWithoutRoomCodes(int pVenueID, int pChannelID, string pRoomType = "", bool pCheckOldData = true)
        {
            // Same filters and ordering as LoadAll, but only the descriptive columns are selected.
            // Every channel code stays "", BookingComRoomTypeID stays -1 and BookingComName stays
            // empty from the field initialisers, and bed setups are never loaded.
            SdlRoomType room = null;
            List<SdlRoomType> rooms = new List<SdlRoomType>();
            SqlConnection dbc = SdlDB.newConnection();

            try
            {
                // Ordinals run from 0 to 24, and the trailing numbers on the last four column
                // lines are their ordinals.
                string sqlstr = "SELECT RoomTypeID" +
                    ",ProductTypeID" +
                    ",VenueID" +
                    ",ProductTypeName" +
                    ",MaxPax" +
                    ",ProductTypeDescription" +
                    ",AlwaysVisible" +
                    ",DisplayTime" +
                    ",(CASE WHEN (Image1 IS NULL) THEN 0 ELSE 1 end) AS Image1Loaded" +
                    ",(CASE WHEN (Image2 IS NULL) THEN 0 ELSE 1 end) AS Image2Loaded" +
                    ",(CASE WHEN (Image3 IS NULL) THEN 0 ELSE 1 end) AS Image3Loaded" +
                    ",(CASE WHEN (Image4 IS NULL) THEN 0 ELSE 1 end) AS Image4Loaded" +
                    ",MaxPaxChild1" +
                    ",MaxPaxChild2" +
                    ",MaxPaxChild3" +
                    ",MaxPaxAdult" +
                    ",ShowCRS" +
                    ",ShowWebsite" +
                    ",ShowIntegrator" +
                    ",DisplaySequence" +
                    ",(SELECT COUNT(*) FROM SdRooms P (NOLOCK) WHERE P.ProductTypeID=SdRoomTypes.ProductTypeID AND P.VenueID = SdRoomTypes.VenueID" +
                            " AND (ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID + " AND SxChannelRooms.ChannelID=" + pChannelID + ")" +
                            " OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=SdRoomTypes.VenueID AND SxChannelRooms.ChannelID=" + pChannelID + ")" +
                            " = 0)))" +
                    ",ChildPolicy" + //21
                    ",VideoLink" +  //22
                    ",Smoking" + //23
                    ",FloorSize" + //24
                    " FROM SdRoomTypes (NOLOCK)" +
                    " WHERE VenueID=" + pVenueID.ToString();
                if (!String.IsNullOrEmpty(pRoomType))
                {
                    sqlstr += " AND LOWER(ProductTypeName) = @RoomType";
                }
                if (pChannelID > 0)
                {
                    sqlstr += " AND ProductTypeID IN (SELECT ProductTypeID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID +
                        " AND SdRooms.ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" + pVenueID +
                        " AND SxChannelRooms.ChannelID=" + pChannelID + "))";
                }
                // Same display order as LoadAll.
                sqlstr += " ORDER BY DisplaySequence, ProductTypeID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                if (!String.IsNullOrEmpty(pRoomType))
                {
                    cmd.Parameters.Add("@RoomType", SqlDbType.VarChar).Value = pRoomType.ToLower();
                }
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Create and initialise a room object
                    room = new SdlRoomType();
                    // The three ID columns go through SQLGetId, so NULL reads as -1.
                    room.RoomTypeID = SdlDB.SQLGetId(dr, 0);
                    room.ProductTypeID = SdlDB.SQLGetId(dr, 1);
                    room.VenueID = SdlDB.SQLGetId(dr, 2);
                    room.ProductTypeName = dr.IsDBNull(3) ? "" : dr.GetString(3);
                    // Column positions here differ from LoadAll because the code columns are
                    // absent. MaxPax is ordinal 4, not 6.
                    room.MaxPax = dr.IsDBNull(4) ? 2 : dr.GetInt16(4);
                    room.ProductTypeDescription = dr.IsDBNull(5) ? "" : dr.GetString(5);

                    // AlwaysVisible and DisplayTime use the same fallbacks as load(): true and
                    // "06:00".
                    room.AlwaysVisible = dr.IsDBNull(6) ? true : dr.GetBoolean(6);
                    room.DisplayTime = dr.IsDBNull(7) ? "06:00" : dr.GetString(7);
                    room.ImagesLoaded = new List<int>();
                    if (dr.GetInt32(8) > 0) room.ImagesLoaded.Add(1);
                    if (dr.GetInt32(9) > 0) room.ImagesLoaded.Add(2);
                    if (dr.GetInt32(10) > 0) room.ImagesLoaded.Add(3);
                    if (dr.GetInt32(11) > 0) room.ImagesLoaded.Add(4);
                    // Child and adult limits fall back to 0 here, as in LoadAll.
                    room.MaxPaxChild1 = dr.IsDBNull(12) ? 0 : dr.GetInt16(12);
                    room.MaxPaxChild2 = dr.IsDBNull(13) ? 0 : dr.GetInt16(13);
                    room.MaxPaxChild3 = dr.IsDBNull(14) ? 0 : dr.GetInt16(14);
                    room.MaxPaxAdults = dr.IsDBNull(15) ? 0 : dr.GetInt16(15);
                    room.ShowCRS = dr.GetBoolean(16);
                    room.ShowWebsite = dr.GetBoolean(17);
                    room.ShowIntegrator = dr.GetBoolean(18);
                    room.DisplaySequence = dr.IsDBNull(19) ? 0 : dr.GetInt32(19);
                    // Ordinal 20 is the same channel-filtered room count as LoadAll's ordinal 24.
                    room.RoomCount = dr.IsDBNull(20) ? 0 : dr.GetInt32(20);
                    room.ChildPolicy = dr.IsDBNull(21) ? "" : dr.GetString(21);
                    room.VideoLink = dr.IsDBNull(22) ? "" : dr.GetString(22);
                    // Facilities are loaded per row on a second connection while this reader is
                    // open, as in LoadAll.
                    if (room.RoomTypeID > 0)
                    {
                        room.Facilities = getRoomTypeFacilities(room.RoomTypeID);
                    }
                    room.Smoking = dr.GetBoolean(23);
                    // Unlike LoadAll, GetDecimal requires the column to be decimal.
                    room.FloorSize = dr.IsDBNull(24) ? 0d : Convert.ToDouble(dr.GetDecimal(24));
                    rooms.Add(room);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms without room codes...", ex);
            }
            // Unlike LoadAll, there is no integrator check. Any positive channel with no matching
            // types falls back to the venue's full list.
            if (pCheckOldData && (rooms.Count <= 0) && (pChannelID > 0))
            {
                return (LoadAllWithoutRoomCodes(pVenueID, -1, pRoomType, true));
            }
            return (rooms.ToArray());
        }

        /// <summary>
        /// Is this an Integrator channel - return true if it is
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        private static bool isIntegratorChannel(int pChannelID)
        {
            // The listed IDs include the ChannelID values for In1, eRes, Staah, BookingCom,
            // NBridge, Expedia, Agoda and HostelWorld. SiteMinder (53) and MyAllocator (491) from
            // that enum are not listed, so LoadAll retries venue-wide for them.
            switch (pChannelID)
            {
                case 11:
                case 12:
                case 42:
                case 52:
                case 84:
                case 156:
                case 157:
                case 293:
                case 492:
                case 493:
                case 494:
                case 512:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the In1 Room Code for the product type
        /// </summary>
        /// <param name="productTypeID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string getIn1RoomCode(int productTypeID, int venueID)
        {
            // Returns "" both when no row matches and when the code is NULL. Both IDs are ints
            // concatenated into the statement.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT In1RoomCode" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND ProductTypeID=" + productTypeID.ToString(), dbc);
                dr = cmd.ExecuteReader();
                // Only the first matching row is read.
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productName;
        }

        /// <summary>
        /// Gets the eRes Room Code for the product type
        /// </summary>
        /// <param name="productTypeID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string geteResRoomCode(int productTypeID, int venueID)
        {
            // Same pattern as getIn1RoomCode for the eRes column: "" when there is no row or no
            // code.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT eResRoomCode" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND ProductTypeID=" + productTypeID.ToString(), dbc);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productName;
        }

        /// <summary>
        /// Gets the Site Minder Room Code for the product type
        /// </summary>
        /// <param name="productTypeID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string getSiteMinderRoomCode(int productTypeID, int venueID)
        {
            // Same pattern for SiteMinderRoomCode, read by ProductTypeID and VenueID.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT SiteMinderRoomCode" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND ProductTypeID=" + productTypeID.ToString(), dbc);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productName;
        }


        /// <summary>
        /// Gets the product type ID from the Site Minder Room Code
        /// </summary>
        /// <param name="siteMinderRoomCode"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static int getSiteMinderProductTypeID(string siteMinderRoomCode, int venueID)
        {
            // Reverse lookup that returns -1 when no type of the venue carries the code. A null
            // code is searched as "", so it matches types whose code was stored as "" rather than
            // NULL.
            int productID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND SiteMinderRoomCode=@RoomCode", dbc);
                // Coalescing avoids passing a null .NET value, which would leave the parameter
                // unset. This is the documented SqlParameter behaviour for null.
                cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = siteMinderRoomCode ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // With several types sharing a code, only the first row read is used.
                    productID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productID;
        }


        /// <summary>
        /// Gets the NBridge Room Code for the product type
        /// </summary>
        /// <param name="productTypeID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string getNBridgeRoomCode(int productTypeID, int venueID)
        {
            // Same pattern for NBridgeRoomCode: "" when there is no row or no code.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT NBridgeRoomCode" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND ProductTypeID=" + productTypeID.ToString(), dbc);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productName;
        }

        /// <summary>
        /// Gets the product type ID from the NBridge Room Code
        /// </summary>
        /// <param name="NBrideRoomCode"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static int getNBrideProductTypeID(string NBrideRoomCode, int venueID)
        {
            // Reverse lookup on NBridgeRoomCode: -1 when no type matches, with a null code
            // searched as "".
            int productID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND NBridgeRoomCode=@RoomCode", dbc);
                cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = NBrideRoomCode ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productID;
        }

        /// <summary>
        /// Gets the product type ID from the Staah Room Code
        /// </summary>
        /// <param name="StaahRoomCode"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static int GetStaahProductTypeID(string StaahRoomCode, int venueID)
        {
            // Reverse lookup on StaahRoomCode with the same -1 and null-as-"" rules.
            int productID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND StaahRoomCode=@RoomCode", dbc);
                cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = StaahRoomCode ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productID;
        }

        /// <summary>
        /// Gets the Staah Room Code for the product type
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string GetStaahRoomCode(int productID, int venueID)
        {
            // productID is used as a ProductTypeID here, not as an SdRooms key.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT StaahRoomCode" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND ProductTypeID=" + productID.ToString(), dbc);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productName;
        }

        /// <summary>
        /// Gets the product type ID from the In1 Room Code
        /// </summary>
        /// <param name="In1RoomCode"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static int getIn1ProductTypeID(string In1RoomCode, int venueID)
        {
            // Reverse lookup on In1RoomCode with the same -1 and null-as-"" rules.
            int productID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND In1RoomCode=@RoomCode", dbc);
                cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = In1RoomCode ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productID;
        }

        /// <summary>
        /// Gets the product type ID from the eRes Room Code
        /// </summary>
        /// <param name="eResRoomCode"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static int geteResProductTypeID(string eResRoomCode, int venueID)
        {
            // Reverse lookup on eResRoomCode with the same -1 and null-as-"" rules.
            int productID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID=" + venueID.ToString() + " AND eResRoomCode=@RoomCode", dbc);
                cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = eResRoomCode ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return productID;
        }

        /// <summary>
        /// Load all product types for a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static List<SdlRoomType> getVenueRoomTypes(int pVenueID)
        {
            // Lists the venue's RoomTypeIDs and then calls load() once per ID, so each type costs
            // two more connections, for its row and its facilities. Bed setups are not loaded on
            // this path.
            List<SdlRoomType> roomTypes = new List<SdlRoomType>();
            // This initial instance is replaced on every row. It only matters if the loop never
            // runs, and in that case it is not added.
            SdlRoomType roomType = new SdlRoomType();
            int RoomTypeID = -1;
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                // The venue is quoted as text, and SQL Server converts it to the column's type for
                // the comparison.
                SqlCommand cmd = new SqlCommand("SELECT RoomTypeID" +
                    " FROM SdRoomTypes" +
                    " WHERE VenueID='" + pVenueID.ToString() + "'", dbc);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    RoomTypeID = SdlDB.SQLGetId(dr, 0);
                    roomType = new SdlRoomType();
                    // The result of load() is not checked, so the object is added even if its row
                    // disappeared between the two reads.
                    roomType.load(RoomTypeID);
                    roomTypes.Add(roomType);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypes : Error in RoomTypes table, could not load RoomType details...", ex);
            }
            return roomTypes;
        }

        /// <summary>
        /// Sets the BookingComRoomCode on the SdRoomTypes table for the venue and room type
        /// </summary>
        /// <returns></returns>
        public static bool setBookingComRoomCodes(int pVenueID, int pRoomTypeID, string pBookingComRoomCode)
        {
            // Keyed by RoomTypeID, unlike the six-argument overload, which is keyed by
            // ProductTypeID. The two are told apart only by their argument counts.
            try
            {
                if (pRoomTypeID <= 0)
                    return false;

                // Both IDs are concatenated ints; only the code goes in as a parameter.
                string sqlstr = "UPDATE SdRoomTypes SET BookingComRoomCode = @BookingComRoomCode " +
                                        " WHERE RoomTypeID = " + pRoomTypeID +
                                        " AND VenueID = " + pVenueID;
                // The using block closes the connection on both success and failure, so the catch
                // does not need to close it.
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                    // A null code makes ToString throw, which the catch logs and rethrows wrapped.
                    // An empty code is stored as "".
                    cmd.Parameters.Add("@BookingComRoomCode", SqlDbType.VarChar).Value = pBookingComRoomCode.ToString();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Gets the product type id using the booking.com roomcode
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pRoomCode"></param>
        /// <returns></returns>
        public static int GetProductTypeID(int pVenueID, string pRoomCode)
        {
            // Returns -1 without a query for an empty code or a venue of zero or less. Otherwise
            // it gives the ProductTypeID of the first type whose Booking.com room code matches.
            string sqlstr = "";
            int valid = -1;

            try
            {
                if (String.IsNullOrEmpty(pRoomCode) || pVenueID <= 0)
                    return valid;
                // The venue is concatenated; the code is a parameter.
                sqlstr = "SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE BookingComRoomCode = @RoomCode AND VenueID = " + pVenueID;

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = pRoomCode;
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // GetInt32 without a null guard means ProductTypeID must be
                                // non-null in any matching row.
                                valid = dr.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error getting ProductTypeID", ex);
            }
            return valid;
        }

        /// <summary>
        /// Sets the Booking.com room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <returns></returns>
        public static bool setBookingComRoomCodes(int pVenueID, int pProductTypeID, string pBookingComRoomCode, string pBookingComRate1Code, string pBookingComRate2Code, string pBookingComRate3Code)
        {
            // Keyed by ProductTypeID and VenueID, and replaces the room code and all three rate
            // codes together. Returns true whether or not a row matched.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET BookingComRoomCode=@BookingComRoomCode, BookingComRate1Code=@BookingComRate1Code, BookingComRate2Code=@BookingComRate2Code, BookingComRate3Code=@BookingComRate3Code WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@BookingComRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookingComRoomCode, false);
                cmd.Parameters.Add("@BookingComRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookingComRate1Code, false);
                cmd.Parameters.Add("@BookingComRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookingComRate2Code, false);
                cmd.Parameters.Add("@BookingComRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookingComRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the Expedia room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pExpediaRoomCode"></param>
        /// <param name="pExpediaRate1Code"></param>
        /// <param name="pExpediaRate2Code"></param>
        /// <param name="pExpediaRate3Code"></param>
        /// <returns></returns>
        public static bool setExpediaRoomCodes(int pVenueID, int pProductTypeID, string pExpediaRoomCode, string pExpediaRate1Code,
                                               string pExpediaRate2Code, string pExpediaRate3Code)
        {
            // Same pattern for the Expedia columns: the four codes are replaced together, null
            // becomes NULL, "" stays "", and true is returned whether or not a row matched.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET ExpediaRoomCode=@ExpediaRoomCode, ExpediaRate1Code=@ExpediaRate1Code, ExpediaRate2Code=@ExpediaRate2Code, ExpediaRate3Code=@ExpediaRate3Code WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@ExpediaRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExpediaRoomCode, false);
                cmd.Parameters.Add("@ExpediaRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExpediaRate1Code, false);
                cmd.Parameters.Add("@ExpediaRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExpediaRate2Code, false);
                cmd.Parameters.Add("@ExpediaRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExpediaRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the TripAdvisor room and rate codes on the SdRoomTypes table for the venue and product type
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pTripAdvisorRoomCode"></param>
        /// <param name="pTripAdvisorRate1Code"></param>
        /// <param name="pTripAdvisorRate2Code"></param>
        /// <param name="pTripAdvisorRate3Code"></param>
        /// <returns></returns>
        public static bool setTripAdvisorRoomCodes(int pVenueID, int pProductTypeID, string pTripAdvisorRoomCode, string pTripAdvisorRate1Code,
                                                   string pTripAdvisorRate2Code, string pTripAdvisorRate3Code)
        {
            // Same pattern for the TripAdvisor columns, keyed by ProductTypeID and VenueID.
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                if (pProductTypeID <= 0)
                    return false;
                string sqlstr = "UPDATE SdRoomTypes SET TripAdvisorRoomCode=@TripAdvisorRoomCode, TripAdvisorRate1Code=@TripAdvisorRate1Code, TripAdvisorRate2Code=@TripAdvisorRate2Code, TripAdvisorRate3Code=@TripAdvisorRate3Code WHERE ProductTypeID=@ProductTypeID AND VenueID=@VenueID";
                dbc.Open();
                SqlCommand cmd = new SqlCommand(sqlstr, dbc);
                cmd.Parameters.Add("@TripAdvisorRoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pTripAdvisorRoomCode, false);
                cmd.Parameters.Add("@TripAdvisorRate1Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pTripAdvisorRate1Code, false);
                cmd.Parameters.Add("@TripAdvisorRate2Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pTripAdvisorRate2Code, false);
                cmd.Parameters.Add("@TripAdvisorRate3Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pTripAdvisorRate3Code, false);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.ExecuteNonQuery();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlRoom", ex);
            }
            return true;
        }

        /// <summary>
        /// Room filter
        /// </summary>
        public enum RoomFilter : int
        {
            All = 0,
            CRS = 1,
            Website = 2,
            Integrator = 3,
        }

        /// <summary>
        /// Product type name, description and capacity
        /// </summary>
        [Serializable]
        public struct RoomType
        {
            public string Name;
            public string WebDescription;
            public int MaxPax;
            /// <summary>
            /// GetProductTypes fills this from the ProductTypeID column, so here it holds a product
            /// type number, not an SdRoomTypes key.
            /// </summary>
            public int RoomTypeID;
        }

        /// <summary>
        /// Get list of product ids and names for a venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static List<RoomType> GetProductTypes(int pVenueID)
        {
            List<RoomType> valid = new List<RoomType>();
            // The struct is a value type, so each Add stores a copy. Reusing the variable across
            // rows does not alias earlier entries.
            RoomType product;
            SqlConnection dbc = SdlDB.newConnection();
            // GROUP BY collapses rows with the same product type, name, MaxPax and description;
            // rows that differ in any of these appear as separate entries. The query does not
            // order the results.
            SqlCommand cmd = new SqlCommand("SELECT ProductTypeName, MaxPax, ProductTypeDescription,ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=@VenueID " +
                "GROUP BY ProductTypeID, ProductTypeName, MaxPax, ProductTypeDescription", dbc);
            try
            {
                dbc.Open();
                // The parameter is typed Int and set after opening; it is sent only when the
                // command executes.
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    product.Name = SdlDB.SQLGetString(dr, 0);
                    // MaxPax is read as a 16-bit value, matching load(). Null becomes 0 here
                    // rather than 2.
                    product.MaxPax = dr.IsDBNull(1) ? 0 : dr.GetInt16(1);
                    product.WebDescription = (dr.IsDBNull(2) ? "" : dr.GetString(2));
                    // A NULL ProductTypeID becomes 0 here rather than the -1 that SQLGetId would
                    // give.
                    product.RoomTypeID = (dr.IsDBNull(3) ? 0 : dr.GetInt32(3));
                    valid.Add(product);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                // The connection is not closed on this path. The exception is logged and rethrown.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Product typeID...", ex);
            }
            return valid;
        }

        //======================================================================
        /// <summary>
        /// Booking.com image tag ids of a room type
        /// </summary>
        public struct BDCImageTags
        {
            /// <summary>
            /// A NULL tag column reads as -1 through SQLGetId, while a missing row leaves every
            /// field at 0, so the two cases can be told apart.
            /// </summary>
            public int Image1TagID;
            public int Image2TagID;
            public int Image3TagID;
            public int Image4TagID;
        }

        /// <summary>
        /// Returns the four Booking.com image tag IDs for the product type. With no matching row
        /// every field stays 0, the struct default.
        /// </summary>
        public static BDCImageTags GetBookingComImageTagIDs(int pVenueID, int pProductTypeID)
        {
            BDCImageTags valid = new BDCImageTags();
            try
            {
                string sqlstr = "SELECT BDCImage1TagID,BDCImage2TagID,BDCImage3TagID,BDCImage4TagID FROM SdRoomTypes (NOLOCK) WHERE VenueID=@VenueID AND ProductTypeID=@ProductTypeID";
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                        cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = pProductTypeID;
                        dbc.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // Tags are read by ordinal in the order of the SELECT, so the
                                // first slot maps to BDCImage1TagID.
                                valid.Image1TagID = SdlDB.SQLGetId(dr, 0);
                                valid.Image2TagID = SdlDB.SQLGetId(dr, 1);
                                valid.Image3TagID = SdlDB.SQLGetId(dr, 2);
                                valid.Image4TagID = SdlDB.SQLGetId(dr, 3);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load BDC image tag IDs...", ex);
            }
            return (valid);
        }
        //======================================================================================================================
        /// <summary>
        /// Channel hotel, room and rate codes of a room type
        /// </summary>
        public struct RoomInfo
        {
            /// <summary>
            /// GetRoomInfo fills only the code fields and MaxPax, while GetRoomInfos also fills
            /// VenueID, ProductTypeID and ProductTypeName.
            /// </summary>
            public int VenueID;
            public string HotelCode;
            public string RoomCode;
            public string Rate1Code;
            public string Rate2Code;
            public string Rate3Code;
            public int MaxPax;
            public int ProductTypeID;
            public string ProductTypeName;
        }
        /// <summary>
        /// Returns the channel hotel, room and rate codes for one product type. Invalid IDs are
        /// logged and return a default struct whose strings are null, not "". VenueID,
        /// ProductTypeID and ProductTypeName are never filled here.
        /// </summary>
        public static RoomInfo GetRoomInfo(int productTypeID, int venueID, SdlReservation.SyncType pSyncType)
        {
            RoomInfo valid = new RoomInfo();
            StringBuilder sqlstr = new StringBuilder();

            if (productTypeID <= 0 || venueID <= 0)
            {
                SdlDB.WriteLog(new Exception("ProductTypeID = " + productTypeID + "venueID = " + venueID),
                                venueID, SdlDB.LogType.System);
                return (valid);
            }

            try
            {
                sqlstr.Append("SELECT ");
                // Only the sync types listed here build a column list. TripAdvisor and SiteMinder
                // select five columns without MaxPax.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        sqlstr.Append("BookingComHotelCode,BookingComRoomCode, BookingComRate1Code, BookingComRate2Code, BookingComRate3Code, MaxPax");
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlstr.Append("ExpediaHotelCode,ExpediaRoomCode, ExpediaRate1Code, ExpediaRate2Code, ExpediaRate3Code, MaxPax");
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlstr.Append("TripAdvisorHotelCode,TripAdvisorRoomCode, TripAdvisorRate1Code, TripAdvisorRate2Code, TripAdvisorRate3Code");
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        sqlstr.Append("SiteMinderHotelCode,SiteMinderRoomCode, SiteMinderRate1Code, SiteMinderRate2Code, SiteMinderRate3Code");
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlstr.Append("eResHotelCode,eResRoomCode, eResRate1Code, eResRate2Code, eResRate3Code, MaxPax");
                        break;
                    case SdlReservation.SyncType.Agoda:
                        sqlstr.Append("AgodaHotelCode,AgodaRoomCode, AgodaRate1Code, AgodaRate2Code, AgodaRate3Code, MaxPax");
                        break;
                }
                // For a sync type not in the switch, the statement becomes "SELECT  FROM
                // SdRoomTypes", which the server rejects. The error is logged and rethrown
                // wrapped.
                sqlstr.Append(" FROM SdRoomTypes");
                sqlstr.Append(" (NOLOCK) WHERE VenueID = " + venueID.ToString());

                // Both IDs are ints checked as positive above and concatenated as text.
                sqlstr.Append(" AND ProductTypeID = " + productTypeID);
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr.ToString(), dbc))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            // With no matching row the struct keeps null strings. Callers must
                            // allow for null as well as "".
                            if (dr.Read())
                            {
                                // Within a matching row, NULL codes become "" while the struct's
                                // other strings keep their values.
                                valid.HotelCode = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                                valid.RoomCode = (dr.IsDBNull(1) ? "" : dr.GetString(1));
                                valid.Rate1Code = (dr.IsDBNull(2) ? "" : dr.GetString(2));
                                valid.Rate2Code = (dr.IsDBNull(3) ? "" : dr.GetString(3));
                                valid.Rate3Code = (dr.IsDBNull(4) ? "" : dr.GetString(4));
                                // Ordinal 5 exists only for the four types whose column list ends
                                // in MaxPax. Reading it for TripAdvisor or SiteMinder would go
                                // past the last column.
                                if (pSyncType == SdlReservation.SyncType.eRes || pSyncType == SdlReservation.SyncType.Expedia
                                    || pSyncType == SdlReservation.SyncType.Agoda || pSyncType == SdlReservation.SyncType.BookingCom)
                                {
                                    // MaxPax is read as a 16-bit value, as in load().
                                    valid.MaxPax = (dr.IsDBNull(5) ? 0 : dr.GetInt16(5));
                                }
                                // "?" is removed from rate codes, so a stored "?BAR" is returned
                                // as "BAR" and a lone "?" as "". The room and hotel codes keep any
                                // "?".
                                valid.Rate1Code = valid.Rate1Code.Replace("?", "");
                                valid.Rate2Code = valid.Rate2Code.Replace("?", "");
                                valid.Rate3Code = valid.Rate3Code.Replace("?", "");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }
            return (valid);
        }

        //======================================================================================================================
        /// <summary>
        /// Gets the channel hotel code of a venue
        /// </summary>
        /// <param name="venueID"></param>
        /// <param name="pSyncType"></param>
        /// <param name="productTypeID"></param>
        /// <returns></returns>
        public static string getHotelCode(int venueID, SdlReservation.SyncType pSyncType, int productTypeID = -1)
        {
            // Returns "" when no row matches or the code is NULL. A sync type not in the switch
            // leaves "SELECT FROM ...", which the server rejects, and the error is logged and
            // rethrown.
            string valid = "";

            try
            {
                string sqlstr = "SELECT ";
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Agoda:
                        sqlstr += "AgodaHotelCode ";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        sqlstr += "BookingComHotelCode ";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlstr += "eResHotelCode ";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlstr += "ExpediaHotelCode ";
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlstr += "In1HotelCode ";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlstr += "NBridgeHotelCode ";
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        sqlstr += "SiteMinderHotelCode ";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlstr += "StaahHotelCode ";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlstr += "TripAdvisorHotelCode ";
                        break;
                    case SdlReservation.SyncType.Sabre:
                        sqlstr += "SabreHotelCode ";
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        sqlstr += "MyAllocatorHotelCode ";
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        sqlstr += "HostelWorldHotelCode ";
                        break;
                }
                sqlstr += "FROM SdRoomTypes WITH (NOLOCK) WHERE VenueID=" + venueID.ToString();
                // With a product type the query reads that type's code. Without one it takes the
                // code of any type that has one, chosen by the ordering below.
                if (productTypeID > 0)
                {
                    sqlstr += " AND ProductTypeID = " + productTypeID;
                }
                else
                {
                    switch (pSyncType)
                    {
                        case SdlReservation.SyncType.Agoda:
                            sqlstr += " AND AgodaHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.BookingCom:
                            sqlstr += " AND BookingComHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.eRes:
                            sqlstr += " AND eResHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.Expedia:
                            sqlstr += " AND ExpediaHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.In1:
                            sqlstr += " AND In1HotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.NBridge:
                            sqlstr += " AND NBridgeHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.SiteMinder:
                            sqlstr += " AND SiteMinderHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.Staah:
                            sqlstr += " AND StaahHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.TripAdvisor:
                            sqlstr += " AND TripAdvisorHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.Sabre:
                            sqlstr += " AND SabreHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.MyAllocator:
                            sqlstr += " AND MyAllocatorHotelCode IS NOT NULL";
                            break;
                        case SdlReservation.SyncType.HostelWorld:
                            sqlstr += " AND HostelWorldHotelCode IS NOT NULL";
                            break;
                    }
                    // Descending order makes the newest product type's hotel code the one chosen
                    // when types hold different codes.
                    sqlstr += " ORDER BY ProductTypeID DESC";
                }
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        dbc.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // Only the first row is used, with NULL read as "".
                                valid = (dr.IsDBNull(0) ? "" : dr.GetString(0));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not load Venue details...", ex);
            }
            return (valid);
        }

        /// <summary>
        /// Sets the channel hotel code of a venue
        /// </summary>
        /// <param name="venueID"></param>
        /// <param name="pHotelCode"></param>
        /// <param name="pSyncType"></param>
        /// <param name="productTypeID"></param>
        /// <returns></returns>
        public static bool SetHotelCode(int venueID, string pHotelCode, SdlReservation.SyncType pSyncType, int productTypeID = -1)
        {
            // Without a positive productTypeID, every type of the venue gets the same hotel code.
            // Returns true when at least one row changed.
            bool valid = false;

            try
            {
                string sqlstr = "Update SdRoomTypes SET ";
                // A sync type not in the switch leaves "SET = @HotelCode", which the server
                // rejects, and the error is logged and rethrown.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.Agoda:
                        sqlstr += "AgodaHotelCode ";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        sqlstr += "BookingComHotelCode ";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlstr += "eResHotelCode ";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlstr += "ExpediaHotelCode ";
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlstr += "In1HotelCode ";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlstr += "NBridgeHotelCode ";
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        sqlstr += "SiteMinderHotelCode ";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlstr += "StaahHotelCode ";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlstr += "TripAdvisorHotelCode ";
                        break;
                    case SdlReservation.SyncType.Sabre:
                        sqlstr += "SabreHotelCode ";
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        sqlstr += "MyAllocatorHotelCode ";
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        sqlstr += "HostelWorldHotelCode ";
                        break;
                }

                sqlstr += "= @HotelCode WHERE VenueID=" + venueID.ToString();
                // The product type filter is added only for positive IDs, so -1 means the whole
                // venue.
                if (productTypeID > 0)
                {
                    sqlstr += " AND ProductTypeID = " + productTypeID;
                }
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        // A null code is stored as "" rather than NULL. getHotelCode's IS NOT NULL
                        // filter therefore still picks such rows.
                        cmd.Parameters.Add("@HotelCode", SqlDbType.VarChar).Value = pHotelCode ?? "";
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            valid = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not set HotelCode...", ex);
            }
            return (valid);
        }

        /// <summary>
        /// Gets the venueID for a channel hotel code
        /// </summary>
        /// <param name="pHotelCode"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static int getVenueIDFromHotelCode(string pHotelCode, int pChannelID)
        {
            // Only channels 84 and 156, the ChannelID values of BookingCom and NBridge, are
            // supported. Any other channel returns -1 without a query.
            int valid = -1;
            string sqlstr = "SELECT TOP 1 (VenueID) FROM SdRoomTypes WITH (NOLOCK) WHERE ";
            switch (pChannelID)
            {
                case 84:
                    sqlstr += "BookingComHotelCode = ";
                    break;
                case 156:
                    sqlstr += "NBridgeHotelCode = ";
                    break;
                default:
                    return -1;
            }

            // If several venues share a code, the row with the lowest ProductTypeID decides which
            // venue is returned.
            sqlstr += "@HotelCode ORDER BY ProductTypeID";

            try
            {
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        // A null code is searched as "", matching rows whose hotel code was stored
                        // as "" by SetHotelCode.
                        cmd.Parameters.Add("@HotelCode", SqlDbType.VarChar).Value = pHotelCode ?? "";
                        dbc.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                valid = SdlDB.SQLGetId(dr, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // valid is still -1 unless the read succeeded, so the log entry carries -1 as the
                // venue.
                SdlDB.WriteLog(ex, valid, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Venue table, could not load Venue details...", ex);
            }
            return (valid);
        }
        //======================================================================================================================
        /// <summary>
        /// Gets the channel room settings
        /// </summary>
        /// <param name="pSyncType"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pInclRoomCodes"></param>
        /// <returns></returns>
        public static List<RoomInfo> GetRoomInfos(SdlReservation.SyncType pSyncType, int pVenueID, bool pInclRoomCodes)
        {
            // Passes -1, so no product type filter is applied. A call with an int venue and a bool
            // resolves to this overload, because a bool cannot convert to the product type
            // argument.
            return GetRoomInfos(pSyncType, pVenueID, -1, pInclRoomCodes);
        }

        /// <summary>
        /// Gets the channel room settings
        /// </summary>
        /// <param name="pSyncType"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <param name="pInclRoomCodes"></param>
        /// <returns></returns>
        public static List<RoomInfo> GetRoomInfos(SdlReservation.SyncType pSyncType, int pVenueID = -1, int pProductTypeID = -1, bool pInclRoomCodes = true)
        {
            // Returns one entry per matching room type. Unlike GetRoomInfo, it gives back an empty
            // list for a sync type it does not list, without any query.
            List<RoomInfo> valid = new List<RoomInfo>();
            RoomInfo room = new RoomInfo();
            StringBuilder sqlstr = new StringBuilder();

            try
            {
                // VenueID is always ordinal 0 and the hotel code ordinal 1, so every sync type
                // reads those two the same way.
                sqlstr.Append("SELECT VenueID,");
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        sqlstr.Append("BookingComHotelCode,BookingComRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    // BookingSuite selects no room code or MaxPax. Its ProductTypeID sits at
                    // ordinal 2, which is why the reader branches on it below.
                    case SdlReservation.SyncType.BookingSuite:
                        // SiteMinder includes MaxPax in this method's column list, while
                        // GetRoomInfo's SiteMinder list leaves it out.
                        sqlstr.Append("BookingComHotelCode,ProductTypeID,ProductTypeName");
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlstr.Append("ExpediaHotelCode,ExpediaRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlstr.Append("TripAdvisorHotelCode,TripAdvisorRoomCode,ProductTypeID,ProductTypeName");
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        sqlstr.Append("SiteMinderHotelCode,SiteMinderRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlstr.Append("eResHotelCode,eResRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.Agoda:
                        sqlstr.Append("AgodaHotelCode,AgodaRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.In1:
                        sqlstr.Append("In1HotelCode,In1RoomCode,ProductTypeID,ProductTypeName");
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlstr.Append("StaahHotelCode,StaahRoomCode,ProductTypeID,ProductTypeName");
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlstr.Append("NBridgeHotelCode,NBridgeRoomCode,ProductTypeID,ProductTypeName");
                        break;
                    case SdlReservation.SyncType.Sabre:
                        sqlstr.Append("SabreHotelCode,SabreRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        sqlstr.Append("MyAllocatorHotelCode,MyAllocatorRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        sqlstr.Append("HostelWorldHotelCode,HostelWorldRoomCode,ProductTypeID,ProductTypeName, MaxPax");
                        break;
                    default:
                        return (valid);
                }
                sqlstr.Append(" FROM SdRoomTypes");
                sqlstr.Append(" (NOLOCK) WHERE ");
                // Every sync type reaching this switch was listed in the one above, so a WHERE
                // condition is always appended.
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.BookingCom:
                        if (pInclRoomCodes)
                        {
                            // "?" is treated as an unset placeholder, so such rows are skipped
                            // just like nulls.
                            sqlstr.Append("(BookingComRoomCode IS NOT NULL AND BookingComRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(BookingComHotelCode IS NOT NULL AND BookingComHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.BookingSuite:
                        sqlstr.Append("(BookingComHotelCode IS NOT NULL AND BookingComHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.Expedia:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(ExpediaRoomCode IS NOT NULL AND ExpediaRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(ExpediaHotelCode IS NOT NULL AND ExpediaHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(TripAdvisorRoomCode IS NOT NULL AND TripAdvisorRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(TripAdvisorHotelCode IS NOT NULL AND TripAdvisorHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(SiteMinderRoomCode IS NOT NULL AND SiteMinderRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(SiteMinderHotelCode IS NOT NULL AND SiteMinderHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.eRes:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(eResRoomCode IS NOT NULL AND eResRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(eResHotelCode IS NOT NULL AND eResHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.Agoda:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(AgodaRoomCode IS NOT NULL AND AgodaRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(AgodaHotelCode IS NOT NULL AND AgodaHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.In1:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(In1RoomCode IS NOT NULL AND In1RoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(In1HotelCode IS NOT NULL AND In1HotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.Staah:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(StaahRoomCode IS NOT NULL AND StaahRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(StaahHotelCode IS NOT NULL AND StaahHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.NBridge:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(NBridgeRoomCode IS NOT NULL AND NBridgeRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(NBridgeHotelCode IS NOT NULL AND NBridgeHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.Sabre:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(SabreRoomCode IS NOT NULL AND SabreRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(SabreHotelCode IS NOT NULL AND SabreHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(MyAllocatorRoomCode IS NOT NULL AND MyAllocatorRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(MyAllocatorHotelCode IS NOT NULL AND MyAllocatorHotelCode <> '?')");
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        if (pInclRoomCodes)
                        {
                            sqlstr.Append("(HostelWorldRoomCode IS NOT NULL AND HostelWorldRoomCode <> '?') AND ");
                        }
                        sqlstr.Append("(HostelWorldHotelCode IS NOT NULL AND HostelWorldHotelCode <> '?')");
                        break;
                }
                // Both filters are optional. With neither, rows for every venue that satisfy the
                // code conditions are returned.
                if (pProductTypeID > 0)
                {
                    sqlstr.Append(" AND ProductTypeID = " + pProductTypeID.ToString());
                }
                // The IDs are appended only when positive; both are concatenated ints.
                if (pVenueID > 0)
                {
                    sqlstr.Append(" AND VenueID = " + pVenueID.ToString());
                }
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr.ToString(), dbc))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // The struct is reused across rows. Add stores a copy, but a field
                                // not set for a type, such as MaxPax for Staah, keeps its default
                                // of 0.
                                room.VenueID = SdlDB.SQLGetId(dr, 0);
                                room.HotelCode = SdlDB.SQLGetString(dr, 1);
                                // For BookingSuite, RoomCode and ProductTypeName stay null and
                                // MaxPax stays 0 in every entry, because the reused struct never
                                // has them set.
                                if (pSyncType != SdlReservation.SyncType.BookingSuite)
                                {
                                    room.RoomCode = SdlDB.SQLGetString(dr, 2);
                                    room.ProductTypeID = SdlDB.SQLGetId(dr, 3);
                                    room.ProductTypeName = SdlDB.SQLGetString(dr, 4);
                                    // These are the types whose SELECT ends in MaxPax. The list
                                    // must match the column lists above, or ordinal 5 will not
                                    // exist.
                                    if (pSyncType == SdlReservation.SyncType.eRes || pSyncType == SdlReservation.SyncType.Expedia
                                    || pSyncType == SdlReservation.SyncType.Agoda || pSyncType == SdlReservation.SyncType.BookingCom
                                    || pSyncType == SdlReservation.SyncType.SiteMinder || pSyncType == SdlReservation.SyncType.MyAllocator
                                    || pSyncType == SdlReservation.SyncType.HostelWorld || pSyncType == SdlReservation.SyncType.Sabre)
                                    {
                                        // No null guard here. A null MaxPax on any returned row
                                        // throws and aborts the whole list.
                                        room.MaxPax = dr.GetInt16(5);
                                    }
                                }
                                else
                                {
                                    // BookingSuite's ProductTypeID is at ordinal 2, since its
                                    // SELECT has no room code.
                                    room.ProductTypeID = SdlDB.SQLGetId(dr, 2);
                                }
                                // Add stores a copy of the struct, so later rows do not change
                                // earlier entries.
                                valid.Add(room);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under venue -1, not pVenueID.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Room details...", ex);
            }
            return (valid);
        }

        /// <summary>
        /// Gets the ProductTypeID using the channel roomcode                                          
        /// </summary>
        /// <param name="pRoomCode"></param>
        /// <param name="venueID"></param>
        /// <param name="pSyncType"></param>
        /// <returns></returns>
        public static int GetProductTypeID(string pRoomCode, int venueID, SdlReservation.SyncType pSyncType)
        {
            // Returns -1 when no type of the venue carries the code, and the first matching row's
            // ProductTypeID otherwise.
            int productTypeID = -1;

            try
            {
                // The venue is concatenated and the code column comes from the switch; only the
                // code value is a parameter.
                string sqlstr = "SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + venueID.ToString() + " AND ";
                switch (pSyncType)
                {
                    case SdlReservation.SyncType.In1:
                        sqlstr += "In1RoomCode";
                        break;
                    case SdlReservation.SyncType.eRes:
                        sqlstr += "eResRoomCode";
                        break;
                    case SdlReservation.SyncType.Staah:
                        sqlstr += "StaahRoomCode";
                        break;
                    case SdlReservation.SyncType.SiteMinder:
                        sqlstr += "SiteMinderRoomCode";
                        break;
                    case SdlReservation.SyncType.BookingCom:
                        sqlstr += "BookingComRoomCode";
                        break;
                    case SdlReservation.SyncType.NBridge:
                        sqlstr += "NBridgeRoomCode";
                        break;
                    case SdlReservation.SyncType.Expedia:
                        sqlstr += "ExpediaRoomCode";
                        break;
                    case SdlReservation.SyncType.TripAdvisor:
                        sqlstr += "TripAdvisorRoomCode";
                        break;
                    case SdlReservation.SyncType.Agoda:
                        sqlstr += "AgodaRoomCode";
                        break;
                    case SdlReservation.SyncType.Sabre:
                        sqlstr += "SabreRoomCode";
                        break;
                    case SdlReservation.SyncType.MyAllocator:
                        sqlstr += "MyAllocatorRoomCode";
                        break;
                    case SdlReservation.SyncType.HostelWorld:
                        sqlstr += "HostelWorldRoomCode";
                        break;
                }
                // The column name comes from the switch above. For a sync type not listed there,
                // the statement has no column before "=@RoomCode" and the query raises an error
                // that is rethrown.
                sqlstr += "=@RoomCode";

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        // A null code is searched as "", matching codes stored as "".
                        cmd.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = pRoomCode ?? "";
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                productTypeID = SdlDB.SQLGetId(dr, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return productTypeID;
        }

        /// <summary>
        /// Gets the Product Type Name for the current ProductID
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="venueID"></param>
        /// <returns></returns>
        public static string getProductTypeName(int productID, int venueID)
        {
            // productID is an SdRooms key. For a ProductID whose SdRooms row has ProductTypeID 3,
            // this returns the name of type 3.
            string productName = "";
            SqlDataReader dr;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                dbc.Open();
                // When no room matches, the subquery yields NULL, "ProductTypeID = NULL" matches
                // nothing, and the result is "".
                SqlCommand cmd = new SqlCommand("SELECT ProductTypeName FROM SdRoomTypes WHERE VenueID=" + venueID.ToString()
                    + " AND ProductTypeID = (SELECT TOP 1 R.ProductTypeID FROM SdRooms R WHERE R.VenueID=" + venueID.ToString()
                    + " AND R.ProductID=" + productID.ToString() + ")", dbc);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    productName = dr.IsDBNull(0) ? "" : dr.GetString(0);
                }
                dr.Close();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return productName;
        }


        //======================================================================================================================
        /// <summary>
        /// RoomType Facility
        /// </summary>
        [Serializable]
        public struct RoomTypeFacility
        {
            /// <summary>
            /// One entry of the facility catalogue in SdlRoomTypeFacilities. The channel IDs read
            /// -1 when NULL, through SQLGetId.
            /// </summary>
            public int BookingComFacilityID;
            public int TripAdvisorFacilityID;
            public int RoomTypeFacilityID;
            public string Description;
        }
        
        /// <summary>
        /// Get all
        /// </summary>
        /// <returns></returns>
        public static List<RoomTypeFacility> getAllRoomTypeFacilities()
        {
            // Reads the whole catalogue, not only the facilities linked to one room type. Errors
            // are rethrown without being logged.
            List<RoomTypeFacility> valid = new List<RoomTypeFacility>();
            RoomTypeFacility facility = new RoomTypeFacility();

            try
            {
                string sqlstr = "SELECT RoomTypeFacilityID " +
                      ",Description " +
                      ",BookingComFacilityID " +
                      ",TripAdvisorFacilityID " +
                      "FROM SdlRoomTypeFacilities (NOLOCK)";

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                facility = new RoomTypeFacility();
                                facility.RoomTypeFacilityID = SdlDB.SQLGetId(dr, 0);
                                facility.Description = SdlDB.SQLGetString(dr, 1);
                                facility.BookingComFacilityID = SdlDB.SQLGetId(dr, 2);
                                facility.TripAdvisorFacilityID = SdlDB.SQLGetId(dr, 3);
                                valid.Add(facility);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message names the room types table although the query reads the facility
                // catalogue.
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return valid;
        }

        /// <summary>
        /// save the room type facilities to the DB
        /// </summary>
        /// <returns></returns>
        private bool linkFacilitiesToRoomType()
        {
            // Replaces this type's links with one row per list entry. The delete and the inserts
            // are separate statements with no transaction in this code, so a failure part way
            // leaves the links deleted or only partly reinserted.
            bool valid;
            SqlCommand cmd;
            SqlConnection dbc = SdlDB.newConnection();
            try
            {
                // Without a stored RoomTypeID there is nothing to link to, so the existing links
                // are left alone.
                if (mRoomTypeID <= 0)
                    return false;

                // Runs only for a positive RoomTypeID; the early return above leaves the
                // connection unopened.
                dbc.Open();
                // The delete runs first, so a list repeating a facility ID produces duplicate rows
                // rather than being rejected.
                cmd = new SqlCommand("DELETE FROM SxRoomTypeFacilities WHERE RoomTypeID=" + mRoomTypeID, dbc);
                cmd.ExecuteNonQuery();
                // The delete counts as success even when no links existed.
                valid = true;

                if (mFacilities != null)
                {
                    if (mFacilities.Count > 0)
                    {
                        foreach (RoomTypeFacility facility in mFacilities)
                        {
                            // The first insert that returns no positive ID stops the loop, and
                            // valid stays false.
                            if (!valid)
                                break;
                            cmd = new SqlCommand("INSERT INTO SxRoomTypeFacilities (RoomTypeID,RoomTypeFacilityID ) " +
                                "OUTPUT inserted.RoomTypeID VALUES (@RoomTypeID,@RoomTypeFacilityID)", dbc);
                            cmd.Parameters.Add("@RoomTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomTypeID);
                            cmd.Parameters.Add("@RoomTypeFacilityID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(facility.RoomTypeFacilityID);
                            // A negative facility ID is inserted as NULL through SQLSetIdParm. The
                            // unboxing cast needs an int from the OUTPUT clause.
                            valid = ((int)cmd.ExecuteScalar() > 0 ? true : false);
                        }
                    }
                }
                // cmd is either the delete command or the last insert. Earlier insert commands are
                // not disposed individually.
                cmd.Dispose();
                dbc.Close();
            }
            catch (Exception ex)
            {
                dbc.Close();
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return valid;
        }

        /// <summary>
        /// Get the facilities of a room type
        /// </summary>
        /// <returns></returns>
        public static List<RoomTypeFacility> getRoomTypeFacilities(int pRoomTypeID)
        {
            // Returns the catalogue entries linked to the room type, or an empty list when it has
            // no links or does not exist. Errors are rethrown without being logged.
            List<RoomTypeFacility> valid = new List<RoomTypeFacility>();
            RoomTypeFacility facility = new RoomTypeFacility();

            try
            {
                // Because the link table is used through IN, a facility linked twice still appears
                // once in the result.
                string sqlstr = "SELECT RoomTypeFacilityID " +
                      ",Description " +
                      ",BookingComFacilityID " +
                      ",TripAdvisorFacilityID " +                      
                      "FROM SdlRoomTypeFacilities (NOLOCK) " +
                      "WHERE RoomTypeFacilityID " +
                      "IN (SELECT RoomTypeFacilityID FROM SxRoomTypeFacilities WHERE RoomTypeID="+pRoomTypeID+")";

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    dbc.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                facility = new RoomTypeFacility();
                                facility.RoomTypeFacilityID = SdlDB.SQLGetId(dr, 0);
                                facility.Description = SdlDB.SQLGetString(dr, 1);
                                facility.BookingComFacilityID = SdlDB.SQLGetId(dr, 2);
                                facility.TripAdvisorFacilityID = SdlDB.SQLGetId(dr, 3);
                                valid.Add(facility);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomType : Error in Room Types table, could not load Room Type details...", ex);
            }
            return valid;
        }

        //======================================================================================================================
        /// <summary>
        /// RoomType Bed Setup
        /// </summary>
        [Serializable]
        public struct RoomTypeBedSetup
        {
            /// <summary>
            /// One bed setup row. Quantity, Pax and SubRoomNo are read through SQLGetId, so a NULL
            /// in any of them appears as -1, or as "-1" for SubRoomNo.
            /// </summary>
            public int BedSetupID;
            public int VenueID;
            public int ProductTypeID;
            public string Description;
            public int Quantity;
            public int Pax;
            public string SubRoomNo;
            public string SubRoomType;
            public bool PrivateBathroom;
        }

        /// <summary>
        /// Gets bed setups for the venue and or product type
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pProductTypeID"></param>
        /// <returns></returns>
        public static List<RoomTypeBedSetup> GetRoomTypeBedSetups(int pVenueID, int pProductTypeID = -1)
        {
            // With pProductTypeID of zero or less, every setup of the venue is returned; each
            // entry still carries its own ProductTypeID. Errors are rethrown without being logged.
            List<RoomTypeBedSetup> valid = new List<RoomTypeBedSetup>();
            RoomTypeBedSetup setup = new RoomTypeBedSetup();

            try
            {
                string sqlstr = "SELECT BedSetupID " +
                      ",Description " +
                      ",Quantity " +
                      ",Pax " +
                      ",SubRoomNo " +
                      ",SubRoomType " +
                      ",PrivateBathroom " +
                      ",ProductTypeID " +
                      "FROM SdlRoomTypeSetups (NOLOCK) " +
                      "WHERE VenueID=" + pVenueID;

                if(pProductTypeID > 0)
                {
                    sqlstr += " AND ProductTypeID=" + pProductTypeID;
                }

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        dbc.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                setup = new RoomTypeBedSetup();
                                // VenueID comes from the argument rather than the row, since the
                                // query does not select it.
                                setup.VenueID = pVenueID;
                                setup.ProductTypeID = SdlDB.SQLGetId(dr, 7);
                                setup.BedSetupID = SdlDB.SQLGetId(dr, 0);
                                setup.Description = SdlDB.SQLGetString(dr, 1);
                                // A NULL Quantity or Pax reads as -1, and SaveRoomTypeBedSetups
                                // then writes that -1 back as NULL through SQLSetIdParm.
                                setup.Quantity = SdlDB.SQLGetId(dr, 2);
                                setup.Pax = SdlDB.SQLGetId(dr, 3);
                                // SubRoomNo is read as an ID and turned into text.
                                // SaveRoomTypeBedSetups writes it back as NVarChar.
                                setup.SubRoomNo = SdlDB.SQLGetId(dr, 4).ToString();
                                setup.SubRoomType = SdlDB.SQLGetString(dr, 5);
                                // Convert.ToBoolean accepts bit or numeric columns, and a null
                                // value becomes false.
                                setup.PrivateBathroom = (dr.IsDBNull(6) ? false : Convert.ToBoolean(dr[6]));
                                valid.Add(setup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlRoomTypeSetups : Error in Room Types table, could not load Room Type details...", ex);
            }
            return valid;
        }

        /// <summary>
        /// save list of RoomTypeBedSetup to the DB
        /// </summary>
        /// <returns></returns>
        public static bool SaveRoomTypeBedSetups(List<RoomTypeBedSetup> pRoomTypeBedSetup, int pVenueID, int pProductTypeID = -1)
        {
            // Replaces the stored setups: it deletes those of the venue, or of one product type
            // when pProductTypeID is positive, and then inserts the list. A null or empty list
            // only deletes and returns true.
            string sqlstr;
            bool valid = false;

            try
            {
                // Delete existing setups
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    // Without a positive pProductTypeID, the delete covers every setup of the
                    // venue, even when the list holds setups of only one type.
                    sqlstr = "DELETE FROM SdlRoomTypeSetups WHERE VenueID=" + pVenueID;
                    if(pProductTypeID > 0)
                    {
                        sqlstr += " AND ProductTypeID=" + pProductTypeID;
                    }
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        dbc.Open();
                        // This result is overwritten by the inserts. It only reaches the caller if
                        // the list has entries and the loop is never entered, which cannot happen
                        // past the check below.
                        valid = (cmd.ExecuteNonQuery() > 0 ? true : false);
                    }
                    // This check comes after the delete, so passing an empty list clears the
                    // stored setups.
                    if (pRoomTypeBedSetup == null || pRoomTypeBedSetup.Count <= 0)
                        return true;
                    for (int i = 0; i < pRoomTypeBedSetup.Count; i++)
                    {
                        sqlstr = "INSERT INTO SdlRoomTypeSetups ( " +
                                      "ProductTypeID " +
                                      ",VenueID " +
                                      ",Description " +
                                      ",Quantity " +
                                      ",Pax " +
                                      ",SubRoomNo " +
                                      ",SubRoomType " +
                                      ",PrivateBathroom " +
                                      ") VALUES ( " +
                                      "@ProductTypeID " +
                                      ",@VenueID " +
                                      ",@Description " +
                                      ",@Quantity " +
                                      ",@Pax " +
                                      ",@SubRoomNo " +
                                      ",@SubRoomType " +
                                      ",@PrivateBathroom " +
                                      ")";
                        using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            // Each setup's own ProductTypeID is stored, not pProductTypeID. Setups
                            // loaded venue-wide carry the ProductTypeID read from their own row.
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomTypeBedSetup[i].ProductTypeID);
                            // Description and SubRoomNo are passed as they are, without
                            // setStringPar. A null value leaves the parameter unset, so the insert
                            // fails and is logged and rethrown.
                            cmd.Parameters.Add("@Description", SqlDbType.NVarChar).Value = pRoomTypeBedSetup[i].Description;
                            cmd.Parameters.Add("@Quantity", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomTypeBedSetup[i].Quantity);
                            cmd.Parameters.Add("@Pax", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomTypeBedSetup[i].Pax);
                            cmd.Parameters.Add("@SubRoomNo", SqlDbType.NVarChar).Value = pRoomTypeBedSetup[i].SubRoomNo;
                            // SubRoomType is passed the same way, so it also needs a non-null
                            // string.
                            cmd.Parameters.Add("@SubRoomType", SqlDbType.VarChar).Value = pRoomTypeBedSetup[i].SubRoomType;
                            cmd.Parameters.Add("@PrivateBathroom", SqlDbType.Bit).Value = pRoomTypeBedSetup[i].PrivateBathroom;

                            // Inserting stops at the first row that affects nothing, and rows
                            // inserted before it remain.
                            valid = (cmd.ExecuteNonQuery() > 0 ? true : false);
                            if (!valid)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoomTypeSetups : Error in Room Types setup table, could not save Room Type details...", ex);
            }
            return valid;
        }
        //======================================================================================================================
        /// <summary>
        /// Policy Setup
        /// </summary>
        [Serializable]
        public struct PolicySetup
        {
            /// <summary>
            /// A cancellation and meal-plan setting per venue, product type and rate name. The text
            /// fields are read with NULL mapped to "".
            /// </summary>
            public int PolicySetupID;
            public int VenueID;
            public int ProductTypeID;
            public int RateNameID;
            public string CancelChargeBefore;
            public string CancelUntil;
            public string CancelChargeAfter;
            public string MealPlan;
        }

        /// <summary>
        /// Gets policy setups for the venue
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <returns></returns>
        public static List<PolicySetup> GetPolicySetups(int pVenueID)
        {
            // Returns every policy setup of the venue with no product type filter. Errors are
            // rethrown without being logged.
            List<PolicySetup> valid = new List<PolicySetup>();
            PolicySetup setup = new PolicySetup();

            try
            {
                string sqlstr = "SELECT PolicySetupID " +
                      ",ProductTypeID " +
                      ",RateNameID " +
                      ",CancelChargeBefore " +
                      ",CancelUntil " +
                      ",CancelChargeAfter " +
                      ",MealPlan " +
                      "FROM SdlPolicySetups (NOLOCK) " +
                      "WHERE VenueID=" + pVenueID;

                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sqlstr, dbc))
                    {
                        dbc.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                setup = new PolicySetup();
                                setup.VenueID = pVenueID;
                                setup.PolicySetupID = SdlDB.SQLGetId(dr, 0);
                                setup.ProductTypeID = SdlDB.SQLGetId(dr, 1);
                                setup.RateNameID = SdlDB.SQLGetId(dr, 2);
                                setup.CancelChargeBefore = SdlDB.SQLGetString(dr, 3);
                                setup.CancelUntil = SdlDB.SQLGetString(dr, 4);
                                setup.CancelChargeAfter = SdlDB.SQLGetString(dr, 5);
                                setup.MealPlan = SdlDB.SQLGetString(dr, 6);
                                valid.Add(setup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlPolicySetups : Error in SdlPolicySetups table, could not load policy setup details...", ex);
            }
            return valid;
        }

        /// <summary>
        /// save list of PolicySetup to the DB
        /// </summary>
        /// <returns></returns>
        public static bool SavePolicySetups(List<PolicySetup> pPolicySetups, int pVenueID)
        {
            // Replaces all policy setups of the venue. It deletes them, then inserts the list, and
            // a null or empty list only deletes and returns true. Unlike SaveRoomTypeBedSetups,
            // errors are not logged before being rethrown.
            bool valid = false;

            try
            {
                // Delete existing setups
                using (SqlConnection dbc = SdlDB.newConnection())
                {
                    // The delete is always venue-wide; no product type narrows it.
                    using (SqlCommand cmd = new SqlCommand("DELETE FROM SdlPolicySetups WHERE VenueID=" + pVenueID, dbc))
                    {
                        dbc.Open();
                        valid = (cmd.ExecuteNonQuery() > 0 ? true : false);
                    }
                    if (pPolicySetups == null || pPolicySetups.Count <= 0)
                        return true;
                    for (int i = 0; i < pPolicySetups.Count; i++)
                    {
                        using (SqlCommand cmd = new SqlCommand("INSERT INTO SdlPolicySetups ( " +
                                                                "VenueID " +
                                                                ",ProductTypeID " +
                                                                ",RateNameID " +
                                                                ",CancelChargeBefore " +
                                                                ",CancelUntil " +
                                                                ",CancelChargeAfter " +
                                                                ",MealPlan " +
                                                                ") VALUES ( " +
                                                                "@VenueID " +
                                                                ",@ProductTypeID " +
                                                                ",@RateNameID " +
                                                                ",@CancelChargeBefore " +
                                                                ",@CancelUntil " +
                                                                ",@CancelChargeAfter " +
                                                                ",@MealPlan " +
                                                                ")", dbc))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            // Negative product type or rate name IDs are stored as NULL, and
                            // GetPolicySetups reads them back as -1.
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pPolicySetups[i].ProductTypeID);
                            cmd.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pPolicySetups[i].RateNameID);
                            // The text fields use pNullable true, so an empty string is stored as
                            // NULL and reads back as "".
                            cmd.Parameters.Add("@CancelChargeBefore", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelChargeBefore, true);
                            cmd.Parameters.Add("@CancelUntil", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelUntil, true);
                            cmd.Parameters.Add("@CancelChargeAfter", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].CancelChargeAfter, true);
                            cmd.Parameters.Add("@MealPlan", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pPolicySetups[i].MealPlan, true);

                            // Inserting stops at the first row that affects nothing, and rows
                            // already inserted remain.
                            valid = (cmd.ExecuteNonQuery() > 0 ? true : false);
                            if (!valid)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlPolicySetups : Error in SdlPolicySetups table, could not save policy setup details...", ex);
            }
            return valid;
        }
        #endregion
    }
}
