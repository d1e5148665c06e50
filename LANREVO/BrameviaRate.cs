/*
 * Keeps monthly room rates and prepares them for channel sync. Rates are stored as one
 * SdMonthRates row per room type or product per month, each column holding 31 comma-separated day
 * prices. An instance reads rows into mRateVals through load, can narrow them with Update, grows
 * them through add, and save deletes and reinserts the month. Static getRate overloads select rows
 * for one sync type, optionally only rows not yet sent, and the setRateUpdated overloads set the
 * matching Updated flags afterwards. bundleRatesPerRateCode joins month rows into date ranges, and
 * bundleRates splits a range into runs of equal prices, adds package extras and clips the result
 * to the channel's window.
 */
namespace LANREVO{
using System;
using System.Web;
using System.Collections.Generic;
using System.Data;
	using System.Data.SqlClient;
	using System.Text;
	using System.Security.Cryptography;
	using System.Net.Mail;
	using System.Net.Mime;
    using System.Windows.Forms;
	using Microsoft.Reporting.WinForms;
    using sharpPDF;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

/// <summary>
/// Holds one loaded set of month rows in mRateVals, plus the rate name and package flag of the
/// first row. The Serializable attribute on the class and the nested structs lets instances and
/// their rate arrays go through .NET serialization together.
/// </summary>
[Serializable]
public class BrameviaRate{
	/// <summary>
	/// -1 until a loading constructor finds rows, then the RateNameID of mRateVals[0]. Only the
	/// constructors set it. A later call to load or Update replaces mRateVals but leaves this value
	/// as it was.
	/// </summary>
	private int mRateNameID = -1;
	/// <summary>
	/// Copied from the first loaded row by the loading constructors. It stays false when nothing
	/// loads.
	/// </summary>
	private bool mIsPackage;
	
	/// <summary>
	/// Month rows for this instance, one per product or room type per month. The field is null
	/// until load, add or getCRSRates fills it. add always appends at the end, so index Length - 1
	/// is the row just created, and addValues and the private loader rely on that.
	/// </summary>
	public RateValues[] mRateVals;
	
	[Serializable]
	public struct APIRateValues{
		public int MonthRateID;
		public string RateName;
		public string RoomTypeName;
		public int RoomTypeID;
		public int Month;
		public int Year;
		public string RateType;
		public decimal[] Single ;
		public decimal[] Sharing;
		/// <summary>
		/// Filled from the ExtraAdult column of the table. It is the three-adult price that
		/// RateValues calls mExtraAdult.
		/// </summary>
		public decimal[] Adult3;
		public decimal[] Adult4;
		public decimal[] Adult5;
		public decimal[] Adult6;
		public decimal[] Adult7;
		public decimal[] Adult8;
		public decimal[] Adult9p;
		public decimal[] Child1;
		public decimal[] Child2;
		public decimal[] Child3;
		public decimal[] Unit;
		public decimal[] Adultpp;
		public decimal[] Child1pp;
		public decimal[] Child2pp;
		public decimal[] Child3pp;
		}

	[Serializable]
	public struct RateValuePrices{
		public int ProductTypeID;
		public int VenueID;
		public int ChannelID;
		public int RateType;
		public int RateNameID;
		public decimal PricePerDaySingle;
		public decimal PricePerDaySharing;
		public decimal PricePerDayExtraAdult;
		public decimal PricePerDayAdult4;
		public decimal PricePerDayAdult5;
		public decimal PricePerDayAdult6;
		public decimal PricePerDayAdult7;
		public decimal PricePerDayAdult8;
		public decimal PricePerDayAdult9p;
		public decimal PricePerDayPerAdult;
		public decimal PricePerDayChild1;
		public decimal PricePerDayChild2;
		public decimal PricePerDayChild3;
		public decimal PricePerDayUnit;
		public decimal ProductPricePerDayPerAdult;
		public decimal ProductPricePerDayChild1;
		public decimal ProductPricePerDayChild2;
		public decimal ProductPricePerDayChild3;
		public decimal ProductPricePerDayUnit;
		}
	
	[Serializable]
	public struct RateValues{
		/// <summary>
		/// -1 until the row is read from the table or inserted. save writes back the id returned by
		/// OUTPUT inserted.MonthRateID, and the RateValues overload of setRateUpdated uses it as an
		/// upper bound.
		/// </summary>
		public int mMonthRateID;
		public int mProductID;
		public int mProductTypeID;
		public int mVenueID;
		public int mChannelID;
		public int mMonth;
		public int mYear;
		/// <summary>
		/// Byte RateTypeConsts value. It decides which arrays carry prices: Rack uses mUnit, PP
		/// uses mAdultpp and the child pp arrays, and Sliding uses the occupancy and child columns,
		/// as APILoadRates shows.
		/// </summary>
		public int mRateType;
		public int mRateNameID;
		public bool mIsActive;
		public bool mIsPackage;
		/// <summary>
		/// Integer counts per day. They are saved and loaded like the price arrays but parsed with
		/// Convert.ToInt32, so the column must hold whole numbers.
		/// </summary>
		public int[] mQuantity;
		public decimal[] mSingle ;
		public decimal[] mSharing;
		/// <summary>
		/// Three-adult price. APIRateValues exposes it as Adult3, and getExtraProductAmounts reads
		/// it when the reservation has three adults.
		/// </summary>
		public decimal[] mExtraAdult;
		public decimal[] mAdult4;
		public decimal[] mAdult5;
		public decimal[] mAdult6;
		public decimal[] mAdult7;
		public decimal[] mAdult8;
		/// <summary>
		/// Price for nine or more adults. getExtraProductAmounts falls back to it for any adult
		/// count above eight.
		/// </summary>
		public decimal[] mAdult9p;
		public decimal[] mChild1;
		public decimal[] mChild2;
		public decimal[] mChild3;
		public decimal[] mUnit;
		/// <summary>
		/// Per-adult price. getExtraProductAmounts reads it for rate type 1, and
		/// convertPPRateToSliding copies it into every occupancy column.
		/// </summary>
		public decimal[] mAdultpp;
		public decimal[] mChild1pp;
		public decimal[] mChild2pp;
		public decimal[] mChild3pp;
		}
		
	/// <summary>
	/// One mapping row from SxRateCodes, produced by getRateCodeInfos. The list overload of getRate
	/// reads only RateNameID and ProductTypeID from it.
	/// </summary>
	public struct RateCodeInfo {
		public int VenueID;
		public int ChannelID;
		public int RateNameID;
		public int ProductTypeID;
		public string RateCode;
		public string RateName;
		}
		
	public struct RateStruct{
		public int RateID;
		public int RateNameID;
		public int ProductID;
		public int VenueID;
		public DateTime DateArrival;
		public DateTime DateDeparture;
		}

	/// <summary>
	/// One price shared by a set of weekdays inside a weekday bundle. Only one of Unit and Adultpp
	/// is filled: Rack entries set Unit and leave Adultpp at 0, and PP entries do the reverse.
	/// DayOfWeeks is a reference list, so adding to it through the copy that a List indexer returns
	/// still changes the entry stored in the bundle.
	/// </summary>
	public struct WeekDayRates {
        public List<DayOfWeek> DayOfWeeks;
        public decimal Unit;
        public decimal Adultpp;
    }
    /// <summary>
    /// A run of dates with its prices. Scalar price fields hold one price for the whole run, and
    /// the m-prefixed arrays hold one price per day counted from StartDate. The bundling methods
    /// read the arrays and write the scalars or WeekDayRates. A StartDate equal to
    /// DateTime.MinValue, which is the default, marks an unopened bundle in the private
    /// bundleRates.
    /// </summary>
    public struct BundleMessage {
        public decimal Unit;
        public decimal Single;

        public decimal Sharing;

        public decimal ExtraAdult;

        public decimal Adult4;

        public decimal Adult5;

        public decimal Adult6;

        public decimal Adult7;

        public decimal Adult8;

        public decimal Adultpp;

        public decimal Adult9p;

        /// <summary>
        /// Indexed by days from StartDate. The public bundleRates reads it for every day from
        /// StartDate to EndDate, so it must hold at least that many entries.
        /// </summary>
        public decimal[] mUnit;

        public decimal[] mSingle;

        public decimal[] mSharing;

        public decimal[] mExtraAdult;

        public decimal[] mAdult4;

        public decimal[] mAdult5;

        public decimal[] mAdult6;

        public decimal[] mAdult7;

        public decimal[] mAdult8;

        public decimal[] mAdultpp;

        public decimal[] mAdult9p;

        /// <summary>
        /// StartDate and EndDate are both inclusive. bundleRates counts EndDate - StartDate + 1
        /// days.
        /// </summary>
        public DateTime StartDate;

        public DateTime EndDate;

        /// <summary>
        /// RateTypeConsts value as an int. It chooses which arrays the bundling code reads and
        /// which scalars it fills.
        /// </summary>
        public int RateType;

        public int ProductTypeID;

        public int RateNameID;

        public int VenueID;

        public int ChannelID;

        public bool UploadMaxLOS;

        public bool UploadMinLOS;

        /// <summary>
        /// Closed, COA, COD, MaxLos and MinLos are copied unchanged by the day-based
        /// setRateBundleMessage into every bundle cut from this rate. No other code here reads
        /// them.
        /// </summary>
        public bool Closed;

        public int MaxLos;

        public int MinLos;

        public bool COA;

        public bool COD;

        public bool IsPackage;

        /// <summary>
        /// Filled only by weekday bundling. Its entries replace the scalar prices there.
        /// </summary>
        public List<WeekDayRates> WeekDayRates;
    }

	/// <summary>
	/// Creates an empty instance with no rows and rate name -1. getCRSRates starts from this and
	/// assigns mRateVals directly.
	/// </summary>
	public BrameviaRate(){
		mRateNameID=-1;
        mRateVals = null;
		}

    /// <summary>
    /// This is a shallow copy, so the clone shares the mRateVals array.
    /// </summary>
    public BrameviaRate Clone()
    {
        // MemberwiseClone copies the array reference, and each RateValues element holds array
        // references too. Editing day prices through the clone therefore changes this instance,
        // while assigning a new mRateVals on either object does not affect the other.
        return (BrameviaRate)this.MemberwiseClone();
    }
    //! Constructor for single product rate
    public BrameviaRate(int pVenueID, int pChannelID, int pMonth, int pYear, int rateNameID) {
        mRateNameID = -1;
        mRateVals = null;
        // mRateNameID and mIsPackage are taken from the first loaded row.
        if (!(rateNameID <= 0)) {
            // Passes false for the company and book-now flags, so only venue, month, year and rate
            // name filter the rows, and the channel id is not used.
            load(rateNameID, pVenueID, pChannelID, pMonth, pYear,false,false);
            // load leaves mRateVals null when no row matches, so index 0 is read only after a
            // non-empty result.
            if (mRateVals != null) {
                mRateNameID = this.mRateVals[0].mRateNameID;
                mIsPackage = this.mRateVals[0].mIsPackage;
            }
        }
    }

    
	   /// <summary>
	   /// Returns null for a rate name of zero or less without querying. Otherwise it returns
	   /// active, non-package room-type rows for one month. The result is also null when nothing
	   /// matches, because APILoadRates creates the array only on its first row.
	   /// </summary>
	   public static APIRateValues[] GetAPIRate(int pVenueID, int pMonth, int pYear, int pRateNameID) {
        if (pRateNameID <= 0)
            return null;
        // ProductTypeID IS NOT NULL leaves out rows kept for single products, so only room-type
        // rows reach the API.
        return APILoadRates(" WHERE VenueID=" + pVenueID + " AND MonthVal=" + pMonth + " AND YearVal=" + pYear + " AND RateNameID=" + pRateNameID + " AND ProductTypeID IS NOT NULL"
                                            + " AND IsActive = " + SdlDB.SQLBoolean(true) + " AND IsPackage = " + SdlDB.SQLBoolean(false));
    }

    /// <summary>
    /// Same as the five-argument constructor, but the company and book-now flags pass on to load.
    /// With book-now set, the row must also have a rate name linked to the channel or a package
    /// special.
    /// </summary>
    public BrameviaRate(int pVenueID, int pChannelID, int pMonth, int pYear, int rateNameID, bool pIsCompanyRate, bool pFromBookNow) {
        mRateNameID = -1;
        mRateVals = null;
        if (!(rateNameID <= 0)) {
            load(rateNameID, pVenueID, pChannelID, pMonth, pYear, pIsCompanyRate, pFromBookNow);
            if (mRateVals != null) {
                mRateNameID = this.mRateVals[0].mRateNameID;
                mIsPackage = this.mRateVals[0].mIsPackage;
            }
        }
    }

    /// <summary>
    /// Writes one flat price over a date range that spans at most two months. Indexes are
    /// zero-based day slots, end exclusive. Example: 28 Jan–3 Feb writes January slots 27..30 and
    /// February slots 0..2.
    /// </summary>
    public static void AddRate(ref RateValues[] pRateVals, BundleMessage pUpdatedRate) {
        // Each branch first calls add for the month, which appends a zeroed 31-slot row keyed by
        // room type, with product -1 and mMonthRateID -1. addValues then writes into that appended
        // row.
        if (pUpdatedRate.EndDate.Month != pUpdatedRate.StartDate.Month) {
            // First month row, keyed to the start date's month and year.
            add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.StartDate.Month, pUpdatedRate.StartDate.Year);
            // Days are one-based and slots zero-based. Example: the 28th gives slot 27.
            int start = pUpdatedRate.StartDate.Day - 1;
            // Ends at the real month length, so slots past the last day stay untouched.
            int end = System.DateTime.DaysInMonth(pUpdatedRate.StartDate.Year, pUpdatedRate.StartDate.Month);
            addValues(ref pRateVals, pUpdatedRate, start, end);

            // Second month row. Because add appends it after the first, addValues now writes here
            // and not into the first month.
            add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.EndDate.Month, pUpdatedRate.EndDate.Year);
            start = 0;
            // EndDate.Day is the exclusive bound, so slots 0 up to Day - 1 are written and the end
            // day itself is included. Example: an end on the 3rd gives end 3, writing slots 0, 1
            // and 2.
            end = pUpdatedRate.EndDate.Day;
            addValues(ref pRateVals, pUpdatedRate, start, end);
        } else {
            add(ref pRateVals, -1, pUpdatedRate.ProductTypeID, pUpdatedRate.VenueID, pUpdatedRate.RateNameID, pUpdatedRate.RateType, pUpdatedRate.StartDate.Month, pUpdatedRate.StartDate.Year);
            int start = pUpdatedRate.StartDate.Day - 1;
            // Example: the 5th to the 7th of one month gives start 4 and end 7, so slots 4, 5 and
            // 6 are written. The end day is included.
            int end = pUpdatedRate.EndDate.Day;
            addValues(ref pRateVals, pUpdatedRate, start, end);
        }
    }

    /// <summary>
    /// Writes into the last element of pRateVals, which is the one add appends.
    /// </summary>
    private static void addValues(ref RateValues[] pRateVals, BundleMessage pUpdatedRate, int pStart, int pEnd) {
        // Copies the message's Unit, Single, Sharing, ExtraAdult and Adult4 to Adult9p scalars
        // into each slot from pStart up to pEnd - 1. The mAdultpp, child, per-person child and
        // quantity slots keep the values add gave them. pEnd never exceeds 31 on the AddRate
        // paths, because it comes from a day of the month or DaysInMonth.
        for (int i = pStart; i < pEnd; i++) {
            pRateVals[pRateVals.Length - 1].mUnit[i] = pUpdatedRate.Unit;
            pRateVals[pRateVals.Length - 1].mSingle[i] = pUpdatedRate.Single;
            pRateVals[pRateVals.Length - 1].mSharing[i] = pUpdatedRate.Sharing;
            pRateVals[pRateVals.Length - 1].mExtraAdult[i] = pUpdatedRate.ExtraAdult;
            pRateVals[pRateVals.Length - 1].mAdult4[i] = pUpdatedRate.Adult4;
            pRateVals[pRateVals.Length - 1].mAdult5[i] = pUpdatedRate.Adult5;
            pRateVals[pRateVals.Length - 1].mAdult6[i] = pUpdatedRate.Adult6;
            pRateVals[pRateVals.Length - 1].mAdult7[i] = pUpdatedRate.Adult7;
            pRateVals[pRateVals.Length - 1].mAdult8[i] = pUpdatedRate.Adult8;
            pRateVals[pRateVals.Length - 1].mAdult9p[i] = pUpdatedRate.Adult9p;
        }
    }
    
    
	/// <summary>
	/// Appends a room-type row (product -1) dated to the current month and year. An equal row
	/// already present is not duplicated.
	/// </summary>
	public void addProductType(int pProdTypeID, int pRateType, int pVenueID, int pRateNameID){
        add(-1, pProdTypeID, pVenueID, pRateNameID, pRateType);
		}
		
	/// <summary>
	/// Appends a single-product row (room type -1) dated to the current month and year. An equal
	/// row already present is not duplicated.
	/// </summary>
	public void addProduct(int pProdID, int pVenueID, int pRateNameID, int rateType){
        add(pProdID, -1, pVenueID, pRateNameID, rateType);
		}
		
	//! Adds a field to the product structure
    private void add(int pProdID, int pProdTypeID, int pVenueID, int pRateNameID, int pRateType){
		// Uses the current month and year.
		add(ref mRateVals, pProdID, pProdTypeID, pVenueID, pRateNameID, pRateType, System.DateTime.Now.Month, System.DateTime.Now.Year);
		}
    

    //! Adds a field to the product structure
    private static void add(ref RateValues[] pVals, int pProdID, int pProdTypeID, int pVenueID, int pRateNameID, int pRateType, int pMonth, int pYear) {
        // Appends a fresh row unless an equal one exists. Product rows match on product, month,
        // year, venue and rate name, and room-type rows match on room type plus the same fields.
        // Rate type is not part of the match, so an existing row keeps its rate type and the call
        // changes nothing.
        if (pVals != null) {
            for (int i = 0; i < pVals.Length; i++) {
                // A row with a product id is compared only as a product row, and its room type is
                // ignored.
                if (pVals[i].mProductID > 0) {
                    if (pVals[i].mProductID == pProdID && pVals[i].mMonth == pMonth && pVals[i].mYear == pYear && pVals[i].mVenueID == pVenueID && pVals[i].mRateNameID == pRateNameID) {
                        return;
                    }
                } else if (pVals[i].mProductTypeID > 0 && pVals[i].mProductTypeID == pProdTypeID && pVals[i].mMonth == pMonth && pVals[i].mYear == pYear && pVals[i].mVenueID == pVenueID && pVals[i].mRateNameID == pRateNameID) {
                    return;
                }
            }
        }

        // Grows the array by one element by copying it into a new array, so each append costs a
        // full copy. The ref parameter is how the new array reaches the caller. Any other
        // reference to the old array does not see the new row.
        if (pVals == null) {
            pVals = new RateValues[1];
        } else {
            RateValues[] tempVals = new RateValues[pVals.Length + 1];
            // Copies the struct values. Their day arrays are references, so the old and new arrays
            // point at the same day data.
            Array.Copy(pVals, tempVals, pVals.Length);
            pVals = tempVals;
        }

        // The new last element is a default struct with null arrays, so every field the rest of
        // the class reads is set here.
        if (pVals != null) {
            // -1 marks a row not yet stored. The loader and save overwrite it with the table id.
            pVals[pVals.Length - 1].mMonthRateID = -1;
            pVals[pVals.Length - 1].mProductID = pProdID;
            pVals[pVals.Length - 1].mProductTypeID = pProdTypeID;
            pVals[pVals.Length - 1].mVenueID = pVenueID;
            pVals[pVals.Length - 1].mMonth = pMonth;
            pVals[pVals.Length - 1].mYear = pYear;
            pVals[pVals.Length - 1].mRateType = pRateType;
            pVals[pVals.Length - 1].mRateNameID = pRateNameID;
            // New rows start active and not a package. The loader overwrites both from the table,
            // while AddRate and addProduct keep these values.
            pVals[pVals.Length - 1].mIsActive = true;
            pVals[pVals.Length - 1].mIsPackage = false;
            // Every day array gets 31 slots whatever the month length, matching the 31 values the
            // table keeps per column and the loops in the loader and save.
            pVals[pVals.Length - 1].mQuantity = new int[31];
            pVals[pVals.Length - 1].mSingle = new decimal[31];
            pVals[pVals.Length - 1].mSharing = new decimal[31];
            pVals[pVals.Length - 1].mExtraAdult = new decimal[31];
            pVals[pVals.Length - 1].mAdult4 = new decimal[31];
            pVals[pVals.Length - 1].mAdult5 = new decimal[31];
            pVals[pVals.Length - 1].mAdult6 = new decimal[31];
            pVals[pVals.Length - 1].mAdult7 = new decimal[31];
            pVals[pVals.Length - 1].mAdult8 = new decimal[31];
            pVals[pVals.Length - 1].mAdult9p = new decimal[31];
            pVals[pVals.Length - 1].mChild1 = new decimal[31];
            pVals[pVals.Length - 1].mChild2 = new decimal[31];
            pVals[pVals.Length - 1].mChild3 = new decimal[31];
            pVals[pVals.Length - 1].mUnit = new decimal[31];
            pVals[pVals.Length - 1].mAdultpp = new decimal[31];
            pVals[pVals.Length - 1].mChild1pp = new decimal[31];
            pVals[pVals.Length - 1].mChild2pp = new decimal[31];
            pVals[pVals.Length - 1].mChild3pp = new decimal[31];
            for (int i = 0; i < 31; i++) {
                pVals[pVals.Length - 1].mQuantity[i] = 0;
                pVals[pVals.Length - 1].mSingle[i] = 0;
                pVals[pVals.Length - 1].mSharing[i] = 0;
                pVals[pVals.Length - 1].mExtraAdult[i] = 0;
                pVals[pVals.Length - 1].mAdult4[i] = 0;
                pVals[pVals.Length - 1].mAdult5[i] = 0;
                pVals[pVals.Length - 1].mAdult6[i] = 0;
                pVals[pVals.Length - 1].mAdult7[i] = 0;
                pVals[pVals.Length - 1].mAdult8[i] = 0;
                pVals[pVals.Length - 1].mAdult9p[i] = 0;
                pVals[pVals.Length - 1].mChild1[i] = 0;
                pVals[pVals.Length - 1].mChild2[i] = 0;
                pVals[pVals.Length - 1].mChild3[i] = 0;
                pVals[pVals.Length - 1].mUnit[i] = 0;
                pVals[pVals.Length - 1].mAdultpp[i] = 0;
                pVals[pVals.Length - 1].mChild1pp[i] = 0;
                pVals[pVals.Length - 1].mChild2pp[i] = 0;
                pVals[pVals.Length - 1].mChild3pp[i] = 0;
            }
        }
    }

    /// <summary>
    /// Picks reservations that were never uploaded (active and not no-show), that carry the
    /// SqlDateTime.MinValue marker, or that changed since upload. Paid-in-full reservations are
    /// left out. Each day keeps only its highest-Amount accommodation transaction, and only nights
    /// from arrival up to, but not including, departure.
    /// </summary>
    public static List<SdlTransaction> GetResTransactions(int pVenueID, List<int> pProductTypeIDs) {
        List<SdlTransaction> pTransactions = new List<SdlTransaction>();
        string sqlstr = string.Empty;
        try {
            // NOLOCK hints read without shared locks, so rows being written at the same time can
            // show up or be missed in one run.
            sqlstr = "SELECT T.Row_ReservationID,T.DateEffective,T.Amount,T.Quantity,T.Tax FROM SdTransactions T (NOLOCK) INNER JOIN SdReservations R (NOLOCK) ON R.Row_ReservationID=T.Row_ReservationID WHERE R.VenueID=" + pVenueID;
            // A reservation qualifies in one of three ways. Either it was never uploaded and is
            // still active and not a no-show, or it carries the marker value bound below, or it
            // was saved again after its last upload.
            sqlstr += " AND ((R.UploadedBookingCom IS NULL AND R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.NoShow=" + SdlDB.SQLBoolean(false) + ") OR R.UploadedBookingCom=@UploadedBookingCom OR R.UploadedBookingCom < R.LastSaved)";
            sqlstr += " AND R.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID;
            // A null or empty list applies no room-type filter, so all rooms of the venue count.
            // Example: ids 3 and 7 give "SdRooms.ProductTypeID IN ( 3 , 7 )".
            if (pProductTypeIDs != null && pProductTypeIDs.Count > 0) {
                sqlstr += " AND SdRooms.ProductTypeID IN ( ";
                for (int i = 0; i < pProductTypeIDs.Count; i++) {
                    if (i > 0) {
                        sqlstr += " , ";
                    }
                    sqlstr += pProductTypeIDs[i];
                }
                sqlstr += " )";
            }
            sqlstr += ") AND R.ReservationStatusID <> " + (int)SdlDB.ReservationStatusIDs.PaidInFull + " AND R.ReservationID IS NOT NULL";
            // The correlated TOP 1 keeps the highest-Amount transaction per reservation and
            // effective date. Cancelled rows and rows with a payment type are left out of both the
            // outer query and the subquery, so a cancelled higher charge never wins. Ties fall to
            // whichever row the server returns first.
            sqlstr += " AND T.Cancel_TransactionID IS NULL AND T.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND T.PaymentTypeID IS NULL AND T.TransactionID = (SELECT TOP 1 S.TransactionID FROM SdTransactions S (NOLOCK) WHERE S.DateEffective = T.DateEffective AND Row_ReservationID = T.Row_ReservationID AND Cancel_TransactionID IS NULL AND IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND PaymentTypeID IS NULL ORDER BY S.Amount DESC) AND DateEffective >= R.DateArrival AND DateEffective < R.DateDeparture";
            using (SqlConnection pConn = SdlDB.newConnection()) {
                using (SqlCommand pDBComm = new SqlCommand(sqlstr, pConn)) {
                    // SqlDateTime.MinValue is the marker value matched in UploadedBookingCom.
                    pDBComm.Parameters.Add("@UploadedBookingCom", SqlDbType.DateTime).Value = System.Data.SqlTypes.SqlDateTime.MinValue;
                    pConn.Open();
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        while (pDBRead.Read()) {
                            SdlTransaction pLineTrans = new SdlTransaction();
                            pLineTrans.Row_ReservationID = SdlDB.SQLGetId(pDBRead, 0);
                            pLineTrans.DateEffective = SdlDB.SQLGetDateTime(pDBRead[1]);
                            pLineTrans.Amount = SdlDB.SQLGetDecimal(pDBRead, 2);
                            // Quantity is read as a 16-bit integer, and a NULL becomes 0.
                            pLineTrans.Quantity = pDBRead.IsDBNull(3) ? Convert.ToInt16(0) : pDBRead.GetInt16(3);
                            pLineTrans.Tax = SdlDB.SQLGetDecimal(pDBRead, 4);
                            pTransactions.Add(pLineTrans);
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            // The error is logged against the venue and rethrown wrapped, so callers find the
            // original in InnerException.
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get reservation transactions", ex);
        }
        return pTransactions;
    }
    //! Adds a field to the product structure
    private static void add(ref APIRateValues[] pVals, int pProdTypeID, string pRateType, int pMonth, int pYear) {
        // Uses the same append pattern as the RateValues add, but a duplicate matches only on room
        // type, month and year. Rows with a room type of zero or less never match, so they are
        // always appended.
        if (pVals != null) {
            for (int i = 0; i < pVals.Length; i++) {                    
                if (pVals[i].RoomTypeID > 0 && pVals[i].RoomTypeID == pProdTypeID && pVals[i].Month == pMonth && pVals[i].Year == pYear) {
                    return;
                }
            }
        }

        if (pVals == null) {
            pVals = new APIRateValues[1];
        } else {
            APIRateValues[] tempVals = new APIRateValues[pVals.Length + 1];
            Array.Copy(pVals, tempVals, pVals.Length);
            pVals = tempVals;
        }

        if (pVals != null) {
            // -1 until APILoadRates copies in the row's MonthRateID.
            pVals[pVals.Length - 1].MonthRateID = -1;
            pVals[pVals.Length - 1].RoomTypeID = pProdTypeID;
            pVals[pVals.Length - 1].Month = pMonth;
            pVals[pVals.Length - 1].Year = pYear;
            // RateType arrives as the enum member name text built in APILoadRates.
            pVals[pVals.Length - 1].RateType = pRateType;
            pVals[pVals.Length - 1].Single = new decimal[31];
            pVals[pVals.Length - 1].Sharing = new decimal[31];
            pVals[pVals.Length - 1].Adult3 = new decimal[31];
            pVals[pVals.Length - 1].Adult4 = new decimal[31];
            pVals[pVals.Length - 1].Adult5 = new decimal[31];
            pVals[pVals.Length - 1].Adult6 = new decimal[31];
            pVals[pVals.Length - 1].Adult7 = new decimal[31];
            pVals[pVals.Length - 1].Adult8 = new decimal[31];
            pVals[pVals.Length - 1].Adult9p = new decimal[31];
            pVals[pVals.Length - 1].Child1 = new decimal[31];
            pVals[pVals.Length - 1].Child2 = new decimal[31];
            pVals[pVals.Length - 1].Child3 = new decimal[31];
            pVals[pVals.Length - 1].Unit = new decimal[31];
            pVals[pVals.Length - 1].Adultpp = new decimal[31];
            pVals[pVals.Length - 1].Child1pp = new decimal[31];
            pVals[pVals.Length - 1].Child2pp = new decimal[31];
            pVals[pVals.Length - 1].Child3pp = new decimal[31];
            for (int i = 0; i < 31; i++) {
                pVals[pVals.Length - 1].Single[i] = 0;
                pVals[pVals.Length - 1].Sharing[i] = 0;
                pVals[pVals.Length - 1].Adult3[i] = 0;
                pVals[pVals.Length - 1].Adult4[i] = 0;
                pVals[pVals.Length - 1].Adult5[i] = 0;
                pVals[pVals.Length - 1].Adult6[i] = 0;
                pVals[pVals.Length - 1].Adult7[i] = 0;
                pVals[pVals.Length - 1].Adult8[i] = 0;
                pVals[pVals.Length - 1].Adult9p[i] = 0;
                pVals[pVals.Length - 1].Child1[i] = 0;
                pVals[pVals.Length - 1].Child2[i] = 0;
                pVals[pVals.Length - 1].Child3[i] = 0;
                pVals[pVals.Length - 1].Unit[i] = 0;
                pVals[pVals.Length - 1].Adultpp[i] = 0;
                pVals[pVals.Length - 1].Child1pp[i] = 0;
                pVals[pVals.Length - 1].Child2pp[i] = 0;
                pVals[pVals.Length - 1].Child3pp[i] = 0;
            }
        }
    }
    
    
    /// <summary>
    /// Marks every row of the venue with MonthRateID up to and including pMonthRateID as sent for
    /// one channel. Optional filters narrow this to one rate name or room type.
    /// </summary>
    public static bool setRateUpdated(int pMonthRateID, int pVenueID, SdlReservation.SyncType pSyncType, int pRatenameID = -1, int pProductTypeID = -1) {
        // The connection is created before the try and closed by hand on both the success and the
        // error path.
        bool rtn = false;
		System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
		SqlConnection pConn = SdlDB.newConnection();
		try {
            pSqlStr.Append("UPDATE SdMonthRates SET ");
            // Each case names the flag column for one channel. That column takes the @Updated
            // parameter, which is bound to true below.
            switch (pSyncType) {
                case SdlReservation.SyncType.In1: {
                        pSqlStr.Append("Updated_In1 = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.eRes: {
                        pSqlStr.Append("Updated_eRes = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Staah: {
                        pSqlStr.Append("Updated_Staah = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder: {
                        pSqlStr.Append("Updated_SiteMinder = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.BookingCom: {
                        pSqlStr.Append("Updated_BookingCom = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.NBridge: {
                        pSqlStr.Append("Updated_NBridge = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Expedia: {
                        pSqlStr.Append("Updated_Expedia = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.TripAdvisor: {
                        pSqlStr.Append("Updated_TripAdvisor = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Agoda: {
                        pSqlStr.Append("Updated_Agoda = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Sabre: {
                        pSqlStr.Append("Updated_Sabre = @Updated");
                        break;
                    }
            }
            // The <= bound also marks every older row of the venue. Example: pMonthRateID 120
            // marks row 120 and any lower MonthRateID of that venue that passes the optional
            // filters.
            pSqlStr.Append(" WHERE MonthRateID <= " + pMonthRateID + " AND VenueID = " + pVenueID);
            // Zero or negative ids switch each optional filter off, which is why the defaults are
            // -1.
            if (pRatenameID > 0) {
                pSqlStr.Append(" AND RatenameID = " + pRatenameID);
            }
            if (pProductTypeID > 0) {
                pSqlStr.Append(" AND ProductTypeID = " + pProductTypeID);
            }
            pConn.Open();
            SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn);
            // A timeout of 0 lets the update run without a time limit.
            pDBComm.CommandTimeout = 0;
            pDBComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
            // True when at least one row matched. Rows already flagged count too, because the
            // UPDATE writes them again.
            rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
            pConn.Close();
		}
		catch(Exception ex){
			// Closing here as well releases the connection when the update throws. The exception
			// is then logged and rethrown wrapped.
			pConn.Close();
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
			throw new Exception("Could not update Rate", ex);
		}
		return rtn;
		}

    /// <summary>
    /// Removes package extras from the nightly amount and adds each extra product as a per-person
    /// add-on. Rate type 1 uses the per-adult price. Rate type 2 uses the occupancy column for the
    /// adult count, with 9 or more using Adult9p and 0 adults adding nothing. Example: unit price
    /// 50 with 2 adults takes 100 off AmountAfterTax. The amount never goes below 0.
    /// </summary>
    public static void getExtraProductAmounts(RateValues[] packages, ref SdlReservation newRes, ref rateInfo rate) {
        // Sum, over all matching extras, of each extra's day price times the adult count. It is
        // subtracted once, after the loop.
        decimal packageTotalAmount = 0;
        // Stays at 1 night unless both dates are set and departure is after arrival.
        int nights = 1;
        if (newRes.DateArrival > DateTime.MinValue) {
            if (newRes.DateDeparture > DateTime.MinValue && newRes.DateDeparture > newRes.DateArrival) {
                // Whole days between the two dates. Example: the 10th to the 13th gives 3. It is
                // stored on each new add-on but does not scale the amount removed, which covers
                // only the single effective day.
                nights = (newRes.DateDeparture - newRes.DateArrival).Days;
            }
        }
        // Nothing is removed or added without extras, a rate name and a positive amount. The final
        // clamp below still runs.
        if (packages != null && packages.Length > 0 && newRes.RateNameID > 0 && rate.AmountAfterTax > 0) {
            foreach (RateValues rateValue in packages) {
                // Only extras for the effective date's month and year count. The day index is that
                // date's day minus 1, so one of slots 0 to 30 is read.
                if (rateValue.mMonth == rate.EffectiveDate.Month && rateValue.mYear == rate.EffectiveDate.Year) {
                    decimal packageUnitPrice = 0;
                    // Rate types other than 1 and 2 leave the unit price at 0, so they remove no
                    // amount and create no add-on.
                    switch (rateValue.mRateType) {
                        case 1:
                            packageUnitPrice += rateValue.mAdultpp[rate.EffectiveDate.Day - 1];
                            break;
                        case 2:
                            // The occupancy column follows the adult count. Example: 3 adults read
                            // mExtraAdult, and 12 adults fall to the default and read mAdult9p.
                            switch (newRes.Adults) {
                                case 0: 
                                    break;
                                case 1:
                                    packageUnitPrice += rateValue.mSingle[rate.EffectiveDate.Day - 1];
                                    break;
                                case 2:
                                    packageUnitPrice += rateValue.mSharing[rate.EffectiveDate.Day - 1];
                                    break;
                                case 3:
                                    packageUnitPrice += rateValue.mExtraAdult[rate.EffectiveDate.Day - 1];
                                    break;
                                case 4:
                                    packageUnitPrice += rateValue.mAdult4[rate.EffectiveDate.Day - 1];
                                    break;
                                case 5:
                                    packageUnitPrice += rateValue.mAdult5[rate.EffectiveDate.Day - 1];
                                    break;
                                case 6:
                                    packageUnitPrice += rateValue.mAdult6[rate.EffectiveDate.Day - 1];
                                    break;
                                case 7:
                                    packageUnitPrice += rateValue.mAdult7[rate.EffectiveDate.Day - 1];
                                    break;
                                case 8:
                                    packageUnitPrice += rateValue.mAdult8[rate.EffectiveDate.Day - 1];
                                    break;
                                default:
                                    packageUnitPrice += rateValue.mAdult9p[rate.EffectiveDate.Day - 1];
                                    break;
                            }
                            break;
                    }
                    // The day price is multiplied by the adult count for both rate types. Example:
                    // a sharing price of 40 with 2 adults removes 80.
                    packageTotalAmount += (packageUnitPrice * newRes.Adults);
                    // Only product rows become add-ons. Room-type rows, with mProductID -1, lower
                    // the amount but add nothing to AddOns.
                    if (packageUnitPrice > 0 && rateValue.mProductID > 0) {
                        bool containsProduct = false;
                        // An add-on is only added when the reservation does not already hold that
                        // product.
                        if (newRes.AddOns != null && newRes.AddOns.Count > 0) {
                            foreach (SdlReservation.AddOn resAddon in newRes.AddOns) {
                                // Matching is by product id only. The price and persons of an
                                // add-on already present are left as they are.
                                if (resAddon.productID == rateValue.mProductID) {
                                    containsProduct = true;
                                    break;
                                }
                            }
                        }
                        if (!containsProduct) {
                            // The list is created here when the reservation has no AddOns yet.
                            if (newRes.AddOns == null) {
                                newRes.AddOns = new List<SdlReservation.AddOn>();
                            }
                            SdlReservation.AddOn newAddOn = new SdlReservation.AddOn();
                            newAddOn.productID = rateValue.mProductID;
                            // Unit and total price are both the single-day price. Persons and
                            // nights are stored beside it on the add-on.
                            newAddOn.price_per_unit = packageUnitPrice;
                            newAddOn.totalprice = packageUnitPrice;
                            newAddOn.price_mode = SdlReservation.PriceMode.perperson;
                            newAddOn.persons = newRes.Adults;
                            newAddOn.nights = nights;
                            newRes.AddOns.Add(newAddOn);
                        }
                    }
                }
            }
        }
        if (packageTotalAmount > 0) {
            rate.AmountAfterTax -= packageTotalAmount;
        }
        if (rate.AmountAfterTax < 0) {
            rate.AmountAfterTax = 0;
        }
    }

    /// <summary>
    /// Stores the UpdateId from the JSON response on the room type's rows, so
    /// getMyAllocatorUpdateIDs can query them later. An empty response or a missing UpdateId
    /// changes nothing and returns false.
    /// </summary>
    public static bool SetMyAllocatorUpdateID(int pVenueID, string pResponse, int pProductTypeID, int pRateNameID) {
        bool rtn = false;
        // Returns false without parsing when the venue or room type is not positive or the
        // response is empty.
        if (pVenueID <= 0 || pProductTypeID <= 0 || string.IsNullOrEmpty(pResponse)) return rtn;
        try {
            // JObject.Parse throws on text that is not a JSON object. That lands in the catch,
            // which logs and rethrows, so a malformed response surfaces as an exception rather
            // than false.
            JToken updateId = JObject.Parse(pResponse)["UpdateId"];
            // A response without an UpdateId property gives null here and returns false.
            if (updateId != null) {
                string myAllocatorHotelCode = updateId.ToString();
                if (!string.IsNullOrEmpty(myAllocatorHotelCode)) {
                    // Every row of the room type gets the id, across all months and, without a
                    // rate name, across all rate names of the venue.
                    string pSqlStr = "UPDATE SdMonthRates SET MyAllocatorUpdateID = @UpdateID WHERE VenueID = " + pVenueID + " AND ProductTypeID = " + pProductTypeID;
                    if (pRateNameID > 0) {
                        pSqlStr += " AND RateNameID = " + pRateNameID;
                    }
                    using (SqlConnection pConn = SdlDB.newConnection()) {
                        using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                            // AddWithValue sends the text as an nvarchar parameter.
                            pDBComm.Parameters.AddWithValue("@UpdateID", myAllocatorHotelCode);
                            pConn.Open();
                            rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
                        }
                    }
                }
            }
        } catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not update Rate", ex);
        }
        return rtn;
    }

    /// <summary>
    /// Returns null for a non-positive venue, and otherwise a possibly empty list. Each entry pairs
    /// a pending UpdateId with the hotel code of its room type from SdRoomTypes.
    /// </summary>
    public static List<SdlReservation.MyAllocatorQuery> getMyAllocatorUpdateIDs(int pVenueID) {
        if (pVenueID <= 0) return null;
        List<SdlReservation.MyAllocatorQuery> rtn = new List<SdlReservation.MyAllocatorQuery>();
        try {
            // Rows are grouped so each pending UpdateId is returned once per room type. Pairs with
            // an empty id or hotel code are dropped.
            string pSqlStr = "SELECT MyAllocatorUpdateID,(SELECT MyAllocatorHotelCode FROM SdRoomTypes (NOLOCK) WHERE SdRoomTypes.VenueID = SdMonthRates.VenueID AND SdRoomTypes.ProductTypeID = SdMonthRates.ProductTypeID) FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IS NOT NULL AND Updated_MyAllocator=@Updated GROUP BY MyAllocatorUpdateID, VenueID, ProductTypeID";
            using (SqlConnection pConn = SdlDB.newConnection()) {
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                    // False selects rows not yet confirmed. The id-list overload of setRateUpdated
                    // sets them to true once the ids succeed.
                    pDBComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = false;
                    pConn.Open();
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        while (pDBRead.Read()) {
                            SdlReservation.MyAllocatorQuery pQuery = new SdlReservation.MyAllocatorQuery();
                            pQuery.UpdateID = SdlDB.SQLGetString(pDBRead, 0);
                            pQuery.HotelCode = SdlDB.SQLGetString(pDBRead, 1);
                            if (!string.IsNullOrEmpty(pQuery.UpdateID) && !string.IsNullOrEmpty(pQuery.HotelCode)) {
                                rtn.Add(pQuery);
                            }
                        }
                    }
                }
            }
        } catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not load MyAllocator UpdateID's", ex);
        }
        return rtn;
    }

    /// <summary>
    /// Successful ids mark their rows as sent. Failed ids clear MyAllocatorUpdateID, so the getRate
    /// MyAllocator filter, which requires a null id, picks those rows up again. The return value
    /// reflects only the last update that ran.
    /// </summary>
    public static bool setRateUpdated(int pVenueID, List<string> pSuccessIDs, List<string> pErrorIDs) {
        bool rtn = false;
        string pSqlStr = "";
        try {
            // Each id gets its own parameter, @SuccessID0, @SuccessID1 and so on, so its text
            // never enters the SQL. Example: two ids give "IN ( @SuccessID0 , @SuccessID1 )".
            if (pSuccessIDs != null && pSuccessIDs.Count > 0) {
                pSqlStr = "UPDATE SdMonthRates SET ";
                pSqlStr += "Updated_MyAllocator=@Updated WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IN ( ";
                for (int i = 0; i < pSuccessIDs.Count; i++) {
                    if (i > 0) {
                        pSqlStr += " , ";
                    }
                    pSqlStr += "@SuccessID" + i;
                }
                pSqlStr += " )";
                // Each list runs on its own connection and command. The success update finishes
                // before the error update starts.
                using (SqlConnection pConn = SdlDB.newConnection()) {
                    using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                        pDBComm.CommandTimeout = 0;
                        pDBComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                        for (int i = 0; i < pSuccessIDs.Count; i++) {
                            // A null entry binds DBNull, which never matches IN, so it marks
                            // nothing.
                            pDBComm.Parameters.AddWithValue("@SuccessID" + i, (object)pSuccessIDs[i] ?? DBNull.Value);
                        }
                        pConn.Open();
                        rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
                    }
                }
            }
            // Error ids are bound the same way as @ErrorID0, @ErrorID1 and so on. Clearing the id
            // lets the MyAllocator getRate filter select those rows again.
            if (pErrorIDs != null && pErrorIDs.Count > 0) {
                pSqlStr = "UPDATE SdMonthRates SET ";
                pSqlStr += "MyAllocatorUpdateID = NULL WHERE VenueID = " + pVenueID + " AND MyAllocatorUpdateID IN ( ";
                for (int i = 0; i < pErrorIDs.Count; i++) {
                    if (i > 0) {
                        pSqlStr += " , ";
                    }
                    pSqlStr += "@ErrorID" + i;
                }
                pSqlStr += " )";
                using (SqlConnection pConn = SdlDB.newConnection()) {
                    using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                        pDBComm.CommandTimeout = 0;
                        for (int i = 0; i < pErrorIDs.Count; i++) {
                            pDBComm.Parameters.AddWithValue("@ErrorID" + i, (object)pErrorIDs[i] ?? DBNull.Value);
                        }
                        pConn.Open();
                        rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
                    }
                }
            }
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not update availability", ex);
        }
        return rtn;
    }

    
    /// <summary>
    /// Builds one OR clause per rate, covering MonthRateID up to that rate's ID for the same rate
    /// name and room type. An empty array runs no update and returns false.
    /// </summary>
    public static bool setRateUpdated(RateValues[] pRates, int pVenueID, SdlReservation.SyncType pSyncType) {
		bool rtn=false;
		System.Text.StringBuilder pSqlStr=new System.Text.StringBuilder();
		SqlConnection pConn=SdlDB.newConnection();
		try{
            pSqlStr.Append("UPDATE SdMonthRates SET ");
            // This switch also covers MyAllocator, and it returns false for any other sync type
            // before any SQL runs.
            switch (pSyncType)
            {
                case SdlReservation.SyncType.In1:
                    {
                        pSqlStr.Append("Updated_In1 = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.eRes:
                    {
                        pSqlStr.Append("Updated_eRes = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Staah:
                    {
                        pSqlStr.Append("Updated_Staah = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder:
                    {
                        pSqlStr.Append("Updated_SiteMinder = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.BookingCom:
                    {
                        pSqlStr.Append("Updated_BookingCom = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.NBridge:
                    {
                        pSqlStr.Append("Updated_NBridge = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Expedia:
                    {
                        pSqlStr.Append("Updated_Expedia = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.TripAdvisor:
                    {
                        pSqlStr.Append("Updated_TripAdvisor = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Agoda:
                    {
                        pSqlStr.Append("Updated_Agoda = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.Sabre:
                    {
                        pSqlStr.Append("Updated_Sabre = @Updated");
                        break;
                    }
                case SdlReservation.SyncType.MyAllocator:
                    {
                        pSqlStr.Append("Updated_MyAllocator = @Updated");
                        break;
                    }
                default: {
                    return false;
                }
            }
            pSqlStr.Append(" WHERE (");
            // One bracketed clause per rate, joined with OR. Example: two rates give "WHERE (
            // (MonthRateID <= 10 AND …) OR (MonthRateID <= 25 AND …))".
            for (int i = 0; i < pRates.Length; i++) {
                if (i > 0) {
                    pSqlStr.Append(" OR");
                }
                // Each rate contributes its own bound, rate name and room type, so the venue's
                // rows of other rate names in the same id range stay untouched.
                pSqlStr.Append(" (MonthRateID <= " + pRates[i].mMonthRateID + " AND VenueID = " + pVenueID +
                                " AND RatenameID = " + pRates[i].mRateNameID + " AND ProductTypeID = " + pRates[i].mProductTypeID + ")");
			}
			// The closing parenthesis is added and the query runs only when there is at least one
			// rate.
			if(pRates.Length!=0){
                pSqlStr.Append(")");
                pConn.Open();
                SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn);
                pDBComm.CommandTimeout = 0;
                pDBComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
				}
			pConn.Close();
			}
		catch(Exception ex){
			pConn.Close();
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
			throw new Exception("Could not update Rate", ex);
			}
		return rtn;
		}

    /// <summary>
    /// Marks a whole month of one rate name as sent to Semper.
    /// </summary>
    public static bool setRateUpdated(int pRateNameID, int pMonth, int pYear, int pVenueID) {
        bool rtn = false;
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            pSqlStr.Append("UPDATE SdMonthRates SET ");
            pSqlStr.Append("Updated_Semper = @Updated ");
            // Matches every row of the month for that rate name and venue, products and room types
            // alike, with no MonthRateID bound.
            pSqlStr.Append("WHERE RateNameID = " + pRateNameID + " AND MonthVal = " + pMonth + " AND YearVal = " + pYear + " AND VenueID = " + pVenueID);
            using (SqlConnection pConn = SdlDB.newConnection()) {
                pConn.Open();
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn)) {
                    pDBComm.CommandTimeout = 0;
                    pDBComm.Parameters.Add("@Updated", SqlDbType.Bit).Value = true;
                    // True when any row matched. Rows already flagged for Semper count too.
                    rtn = pDBComm.ExecuteNonQuery() > 0 ? true : false;
                }
            }
        } catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not update Rate", ex);
        }
        return rtn;
    }
		
	
	//! Updates a structure copied from the database with a list of product IDs
	public void Update(List<int> pIDs, bool pIsAccom){
		// Keeps a subset of mRateVals. With pIsAccom, all product rows are kept and room-type rows
		// only when their id is in pIDs. Without it, all room-type rows are kept and product rows
		// only when listed. Rows with neither id set are dropped either way. A null mRateVals
		// stays null, and pIDs is walked for each row that needs the list check.
		if(mRateVals!=null){
		List<RateValues> pRateVals=new List<RateValues>();
		for(int i=0; i<mRateVals.Length;i++){
            if (pIsAccom) {
                if (mRateVals[i].mProductID > 0) {
                    pRateVals.Add(mRateVals[i]);
                }
                else if(mRateVals[i].mProductTypeID > 0){
                    foreach (int pID in pIDs) {
                        if (mRateVals[i].mProductTypeID == pID) {
                            pRateVals.Add(mRateVals[i]);
                            break;
                        }
                    }
                }
            }
            else {
                if (mRateVals[i].mProductID > 0) {
                    foreach (int pID in pIDs) {
                        if (mRateVals[i].mProductID == pID) {
                            pRateVals.Add(mRateVals[i]);
                            break;
                        }
                    }
                }
                else {
                    if (mRateVals[i].mProductTypeID > 0) {
                        pRateVals.Add(mRateVals[i]);
                    }
                }
            }
			}
		// Replaces the array and keeps the order of the kept rows. An empty result gives an empty
		// array rather than null.
		mRateVals=pRateVals.ToArray();
		}
	}
		
	//! Loads a previously saved Product rate structure
	public bool load(int pRateNameID, int pVenueID, int pChannelID, int pMonth, int pYear, bool pIsCompanyRate, bool pFromBookNow) {
        // Passes VenueOnlyRates false, so the rate name filter applies.
        return load(pRateNameID, pVenueID, pChannelID, pMonth, pYear, pIsCompanyRate, pFromBookNow, false);
    }

    /// <summary>
    /// Clears mRateVals first, so a failed or empty load leaves null. VenueOnlyRates loads every
    /// rate name of the venue for the month.
    /// </summary>
    public bool load(int pRateNameID, int pVenueID, int pChannelID, int pMonth, int pYear, bool pIsCompanyRate, bool pFromBookNow, bool VenueOnlyRates) {
        mRateVals = null;
        // A positive rate name is required even when VenueOnlyRates leaves it out of the filter.
        if (pRateNameID <= 0) return false;
        try {
            String pWhereSTR = " WHERE VenueID=" + pVenueID + " AND MonthVal=" + pMonth + " AND YearVal=" + pYear;
            if (!VenueOnlyRates) {
                pWhereSTR += " AND RateNameID=" + pRateNameID;
                // For book-now, this limits the load to rate names linked to the channel in slots
                // 1–4 (the company columns when pIsCompanyRate is set) or to package specials.
                if (pFromBookNow) {
                    // The four subqueries each read one slot column of SdVenueChannels for this
                    // venue and channel, using the Company columns for company rates. The whole
                    // group is ANDed with the rate name added above, so the row's rate name must
                    // equal pRateNameID and also be linked.
                    pWhereSTR += " AND (RateNameID IN (SELECT SdVenueChannels." + (pIsCompanyRate ? "CompanyRateNameID" : "RateNameID") + " FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=" + pVenueID + " AND SdVenueChannels.ChannelID=" + pChannelID + ")";
                    pWhereSTR += " OR RateNameID IN (SELECT SdVenueChannels." + (pIsCompanyRate ? "CompanyRateNameID2" : "RateNameID2") + " FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=" + pVenueID + " AND SdVenueChannels.ChannelID=" + pChannelID + ")";
                    pWhereSTR += " OR RateNameID IN (SELECT SdVenueChannels." + (pIsCompanyRate ? "CompanyRateNameID3" : "RateNameID3") + " FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=" + pVenueID + " AND SdVenueChannels.ChannelID=" + pChannelID + ")";
                    pWhereSTR += " OR RateNameID IN (SELECT SdVenueChannels." + (pIsCompanyRate ? "CompanyRateNameID4" : "RateNameID4") + " FROM SdVenueChannels (NOLOCK) WHERE SdVenueChannels.VenueID=" + pVenueID + " AND SdVenueChannels.ChannelID=" + pChannelID + ")";
                    // Package specials count when the month and the year of their StartDate are
                    // each at least the requested ones.
                    pWhereSTR += " OR RateNameID IN (SELECT RateNameID FROM SdChannelVenueSpecials WHERE SdChannelVenueSpecials.VenueID=" + pVenueID + " AND SdChannelVenueSpecials.RateNameID IS NOT NULL AND SdChannelVenueSpecials.SpecialID=" + (int)SdlReservation.Specials.Package + " AND (MONTH(SdChannelVenueSpecials.StartDate)>=" + pMonth + " AND YEAR(SdChannelVenueSpecials.StartDate)>=" + pYear + "))";
                    pWhereSTR += ")";
                }
            }
            // The private loader returns null for no rows, which becomes the false result below.
            mRateVals = load(pWhereSTR);
        }
        catch (Exception ex) {
            // Logged against the venue and rethrown wrapped.
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not load the Rate", ex);
        }
        return mRateVals == null ? false : true;
    }

    //! Loads a previously saved Product rate structure
    private static RateValues[] load(String pWhere, List<SqlParameter> pParms = null) {
        // Runs one SELECT over SdMonthRates with the caller's WHERE text and optional parameters,
        // and turns each row into a RateValues. The result is ordered by room type, rate name,
        // product, year and month, which bundleRatesPerRateCode depends on. Returns null when no
        // row matches.
        int i = 0;
        int pMonthRateID = 0;
        int pRateNameID = 0;
        int pProductID = 0;
        int pProductTypeID = 0;
        int pVenueID = 0;
        // Only the starting value. Each row sets it from column 6.
        int pRateType = (int)SdlDB.RateTypeConsts.Sliding;
        // Day values inside one column are separated by commas.
        char[] pSpliter = { ',' };
        string[] pDays = null;
        String pDataStrSingle = "";
        String pDataStrSharing = "";
        String pDataStrExtra = "";
        String pDataStrAdult4 = "";
        String pDataStrAdult5 = "";
        String pDataStrAdult6 = "";
        String pDataStrAdult7 = "";
        String pDataStrAdult8 = "";
        String pDataStrAdult9p = "";
        String pDataStrChild1 = "";
        String pDataStrChild2 = "";
        String pDataStrChild3 = "";
        String pDataStrUnit = "";
        String pDataStrAdultpp = "";
        String pDataStrChild1pp = "";
        String pDataStrChild2pp = "";
        String pDataStrChild3pp = "";
        String pDataStrQuantity = "";
        RateValues[] pRatePAXs = null;
        try {
            // The positions in this column list are the indexes the reader calls use below, so
            // reordering it means renumbering every GetX and SQLGetString call.
            String pSqlStr = "SELECT MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,IsActive,IsPackage,Single,Sharing,ExtraAdult,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,ChannelID,RateNameID FROM SdMonthRates (NOLOCK) " + pWhere;
            using (SqlConnection pConn = SdlDB.newConnection()) {
                pConn.Open();
                // ProductTypeID first keeps each room type's months together. In SQL Server's
                // ascending order, product rows with a NULL room type come first.
                pSqlStr += " ORDER BY ProductTypeID,RateNameID,ProductID,YearVal,MonthVal";
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                    // Each SqlParameter is attached to this command. An SqlParameter can belong to
                    // only one collection at a time, so every list passed in must be built fresh,
                    // as the callers do.
                    if (pParms != null) {
                        foreach (SqlParameter pParm in pParms) {
                            pDBComm.Parameters.Add(pParm);
                        }
                    }
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        while (pDBRead.Read()) {
                            // MonthVal is read as a byte and YearVal as a 16-bit integer, matching
                            // the byte and Int16 values that save writes.
                            int mMonth = pDBRead.GetByte(4);
                            int mYear = pDBRead.GetInt16(5);
                            pMonthRateID = SdlDB.SQLGetId(pDBRead, 0);
                            pProductID = SdlDB.SQLGetId(pDBRead, 1);
                            pProductTypeID = SdlDB.SQLGetId(pDBRead, 2);
                            pVenueID = SdlDB.SQLGetId(pDBRead, 3);
                            pRateType = pDBRead.GetByte(6);
                            // RateNameID is the last selected column, at index 28.
                            pRateNameID = SdlDB.SQLGetId(pDBRead, 28);
                            // Appends a zeroed row, and the statements after it copy this record's
                            // values into the last element.
                            add(ref pRatePAXs, pProductID, pProductTypeID, pVenueID, pRateNameID, pRateType, mMonth, mYear);
                            pRatePAXs[pRatePAXs.Length - 1].mMonthRateID = pMonthRateID;
                            pRatePAXs[pRatePAXs.Length - 1].mProductID = pProductID;
                            pRatePAXs[pRatePAXs.Length - 1].mProductTypeID = pProductTypeID;
                            pRatePAXs[pRatePAXs.Length - 1].mVenueID = pVenueID;
                            pRatePAXs[pRatePAXs.Length - 1].mMonth = pDBRead.GetByte(4);
                            pRatePAXs[pRatePAXs.Length - 1].mYear = pDBRead.GetInt16(5);
                            pRatePAXs[pRatePAXs.Length - 1].mRateType = pRateType;
                            pRatePAXs[pRatePAXs.Length - 1].mRateNameID = pRateNameID;
                            pRatePAXs[pRatePAXs.Length - 1].mIsActive = pDBRead.GetBoolean(7);
                            pRatePAXs[pRatePAXs.Length - 1].mIsPackage = pDBRead.GetBoolean(8);
                            // Each price column is a single string of comma-separated day values.
                            pDataStrSingle = SdlDB.SQLGetString(pDBRead, 9);
                            pDataStrSharing = SdlDB.SQLGetString(pDBRead, 10);
                            pDataStrExtra = SdlDB.SQLGetString(pDBRead, 11);
                            pDataStrAdult4 = SdlDB.SQLGetString(pDBRead, 12);
                            pDataStrAdult5 = SdlDB.SQLGetString(pDBRead, 13);
                            pDataStrAdult6 = SdlDB.SQLGetString(pDBRead, 14);
                            pDataStrAdult7 = SdlDB.SQLGetString(pDBRead, 15);
                            pDataStrAdult8 = SdlDB.SQLGetString(pDBRead, 16);
                            pDataStrAdult9p = SdlDB.SQLGetString(pDBRead, 17);
                            pDataStrChild1 = SdlDB.SQLGetString(pDBRead, 18);
                            pDataStrChild2 = SdlDB.SQLGetString(pDBRead, 19);
                            pDataStrChild3 = SdlDB.SQLGetString(pDBRead, 20);
                            pDataStrUnit = SdlDB.SQLGetString(pDBRead, 21);
                            pDataStrAdultpp = SdlDB.SQLGetString(pDBRead, 22);
                            pDataStrChild1pp = SdlDB.SQLGetString(pDBRead, 23);
                            pDataStrChild2pp = SdlDB.SQLGetString(pDBRead, 24);
                            pDataStrChild3pp = SdlDB.SQLGetString(pDBRead, 25);
                            pDataStrQuantity = SdlDB.SQLGetString(pDBRead, 26);
                            // ChannelID is column 27. It is read after the price strings.
                            pRatePAXs[pRatePAXs.Length - 1].mChannelID = SdlDB.SQLGetId(pDBRead, 27);
                            // Split on commas and parsed with the invariant culture, so "12.50"
                            // reads as 12.5 whatever the server locale is. The first 31 pieces are
                            // used and any extra pieces are ignored. A column with fewer than 31
                            // values throws IndexOutOfRangeException, which is logged and wrapped
                            // below.
                            pDays = pDataStrSingle.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mSingle[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrSharing.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mSharing[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrExtra.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mExtraAdult[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            // Adult4 to Adult9p may be NULL or empty in the table. In that case
                            // the arrays keep the zeros from add.
                            if (!string.IsNullOrEmpty(pDataStrAdult4)) {
                                pDays = pDataStrAdult4.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult4[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult5)) {
                                pDays = pDataStrAdult5.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult5[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult6)) {
                                pDays = pDataStrAdult6.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult6[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult7)) {
                                pDays = pDataStrAdult7.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult7[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult8)) {
                                pDays = pDataStrAdult8.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult8[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult9p)) {
                                pDays = pDataStrAdult9p.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].mAdult9p[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            pDays = pDataStrChild1.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild1[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild2.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild2[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild3.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild3[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrUnit.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mUnit[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrAdultpp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mAdultpp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild1pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild1pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild2pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild2pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild3pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].mChild3pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrQuantity.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                // Quantity is parsed as whole numbers.
                                pRatePAXs[pRatePAXs.Length - 1].mQuantity[i] = Convert.ToInt32(pDays[i]);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            // Logged under venue -1, as this loader takes no venue id, then rethrown wrapped.
            SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            throw new Exception("Could not load the Rate", ex);
        }
        return pRatePAXs;
    }

    

    /// <summary>
    /// Only the columns of the row's rate type are parsed. All other arrays stay at zero.
    /// </summary>
    private static APIRateValues[] APILoadRates(String pWhereSTR) {
        // Works like the RateValues loader with a shorter column list. The caller's WHERE text is
        // appended as given.
        int i = 0;
        int pMonthRateID = 0;
        int pProductTypeID = 0;
        // Only the starting value. Each row sets it from column 4.
        string pRateType = SdlDB.RateTypeConsts.Sliding.ToString();
        char[] pSpliter = { ',' };
        string[] pDays = null;
        String pDataStrSingle = "";
        String pDataStrSharing = "";
        String pDataStrExtra = "";
        String pDataStrAdult4 = "";
        String pDataStrAdult5 = "";
        String pDataStrAdult6 = "";
        String pDataStrAdult7 = "";
        String pDataStrAdult8 = "";
        String pDataStrAdult9p = "";
        String pDataStrChild1 = "";
        String pDataStrChild2 = "";
        String pDataStrChild3 = "";
        String pDataStrUnit = "";
        String pDataStrAdultpp = "";
        String pDataStrChild1pp = "";
        String pDataStrChild2pp = "";
        String pDataStrChild3pp = "";
        SqlConnection pConn = SdlDB.newConnection();
        SqlDataReader pDBRead;
        APIRateValues[] pRatePAXs = null;
        try {
            String pSqlStr = "SELECT MonthRateID,ProductTypeID,MonthVal,YearVal,RateType,Single,Sharing,ExtraAdult,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp FROM SdMonthRates (NOLOCK) " + pWhereSTR;
            pConn.Open();
            // Uses the same ORDER BY as the RateValues loader, although RateNameID and ProductID
            // are not among the selected columns.
            SqlCommand pDBComm = new SqlCommand(pSqlStr + " ORDER BY ProductTypeID,RateNameID,ProductID,YearVal,MonthVal", pConn);
            pDBRead = pDBComm.ExecuteReader();
            while (pDBRead.Read()) {
                int mMonth = pDBRead.GetByte(2);
                int mYear = pDBRead.GetInt16(3);
                pMonthRateID = SdlDB.SQLGetId(pDBRead, 0);
                pProductTypeID = SdlDB.SQLGetId(pDBRead,1);
                // The byte is cast to RateTypeConsts and stored by name. A value with no enum
                // member becomes its digits as text.
                pRateType = ((SdlDB.RateTypeConsts)pDBRead.GetByte(4)).ToString();
                add(ref pRatePAXs, pProductTypeID, pRateType, mMonth, mYear);
                pRatePAXs[pRatePAXs.Length - 1].MonthRateID = pMonthRateID;
                pRatePAXs[pRatePAXs.Length - 1].RoomTypeID = pProductTypeID;
                pRatePAXs[pRatePAXs.Length - 1].Month = mMonth;
                pRatePAXs[pRatePAXs.Length - 1].Year = mYear;
                pRatePAXs[pRatePAXs.Length - 1].RateType = pRateType;
                pDataStrSingle = SdlDB.SQLGetString(pDBRead, 5);
                pDataStrSharing = SdlDB.SQLGetString(pDBRead, 6);
                pDataStrExtra = SdlDB.SQLGetString(pDBRead, 7);
                pDataStrAdult4 = SdlDB.SQLGetString(pDBRead, 8);
                pDataStrAdult5 = SdlDB.SQLGetString(pDBRead, 9);
                pDataStrAdult6 = SdlDB.SQLGetString(pDBRead, 10);
                pDataStrAdult7 = SdlDB.SQLGetString(pDBRead, 11);
                pDataStrAdult8 = SdlDB.SQLGetString(pDBRead, 12);
                pDataStrAdult9p = SdlDB.SQLGetString(pDBRead, 13);
                pDataStrChild1 = SdlDB.SQLGetString(pDBRead, 14);
                pDataStrChild2 = SdlDB.SQLGetString(pDBRead, 15);
                pDataStrChild3 = SdlDB.SQLGetString(pDBRead, 16);
                pDataStrUnit = SdlDB.SQLGetString(pDBRead, 17);
                pDataStrAdultpp = SdlDB.SQLGetString(pDBRead, 18);
                pDataStrChild1pp = SdlDB.SQLGetString(pDBRead, 19);
                pDataStrChild2pp = SdlDB.SQLGetString(pDBRead, 20);
                pDataStrChild3pp = SdlDB.SQLGetString(pDBRead, 21);
                int rateType = pDBRead.GetByte(4);
                // A rate type that matches no case leaves every array at zero.
                switch (rateType) {
                    case (int)SdlDB.RateTypeConsts.Sliding: {
                            pDays = pDataStrSingle.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Single[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrSharing.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Sharing[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrExtra.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                // The ExtraAdult column fills Adult3.
                                pRatePAXs[pRatePAXs.Length - 1].Adult3[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult4)) {
                                pDays = pDataStrAdult4.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult4[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult5)) {
                                pDays = pDataStrAdult5.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult5[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult6)) {
                                pDays = pDataStrAdult6.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult6[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult7)) {
                                pDays = pDataStrAdult7.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult7[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult8)) {
                                pDays = pDataStrAdult8.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult8[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            if (!string.IsNullOrEmpty(pDataStrAdult9p)) {
                                pDays = pDataStrAdult9p.Split(pSpliter);
                                for (i = 0; i < 31; i++) {
                                    pRatePAXs[pRatePAXs.Length - 1].Adult9p[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            pDays = pDataStrChild1.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child1[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild2.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child2[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild3.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child3[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.Rack: {
                            pDays = pDataStrUnit.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Unit[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.PP: {
                            pDays = pDataStrAdultpp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Adultpp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild1pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child1pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild2pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child2pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            pDays = pDataStrChild3pp.Split(pSpliter);
                            for (i = 0; i < 31; i++) {
                                pRatePAXs[pRatePAXs.Length - 1].Child3pp[i] = Convert.ToDecimal(pDays[i], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                }
            }
            pDBRead.Close();
            pConn.Close();
        }
        catch (Exception ex) {
            pConn.Close();
            SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            throw new Exception("Could not load the Rate", ex);
        }
        return pRatePAXs;
    }
    //! Saves a Product rate structure to the database
    //! \return true if successful
    public bool save(bool pUpdatedSemper = true) {
		// Replaces the stored month. It deletes every row for the first element's month, year,
		// rate name and venue, then inserts each element that has a product or room type, writing
		// back the new MonthRateID. All elements are expected to share that month and rate name,
		// since only element 0 drives the delete. A null mRateVals returns false.
		int i=0;
        string pSqlStr;
        SqlCommand pDBComm;
		SqlConnection pConn=SdlDB.newConnection();
		if(mRateVals == null) {
            return false;
        }
        try {
			pConn.Open();
			
			// An empty array deletes nothing and inserts nothing, yet still returns true.
			if(mRateVals.Length>0){
                // Returns false only when both the venue and the channel are not positive.
                if(mRateVals[0].mVenueID<=0 && mRateVals[0].mChannelID<=0) {
                    return false;
                }
                // The delete ignores channel and product, so rows of every channel and product for
                // that month and rate name are removed before the inserts.
                pSqlStr = "DELETE FROM SdMonthRates WHERE MonthVal=" + mRateVals[0].mMonth + " AND YearVal=" + mRateVals[0].mYear + " AND RateNameID=" + mRateVals[0].mRateNameID + " AND VenueID=" + mRateVals[0].mVenueID;
                pDBComm = new SqlCommand(pSqlStr, pConn);
                pDBComm.ExecuteNonQuery();
            }
			
			for(int j=0; j<mRateVals.Length; j++) {
                // Rows with neither a product nor a room type are not saved.
                if (mRateVals[j].mProductTypeID <= 0 && mRateVals[j].mProductID <= 0) {
                    continue;
                }
				// The Adult4 to Adult9p columns are listed only when their array is non-null, and
				// the VALUES text below makes the same checks, so column and value counts stay
				// equal.
				pSqlStr="INSERT INTO SdMonthRates (ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Single,Sharing,ExtraAdult";
                pSqlStr += (mRateVals[j].mAdult4 == null ? "" : ",Adult4");
                pSqlStr += (mRateVals[j].mAdult5 == null ? "" : ",Adult5");
                pSqlStr += (mRateVals[j].mAdult6 == null ? "" : ",Adult6");
                pSqlStr += (mRateVals[j].mAdult7 == null ? "" : ",Adult7");
                pSqlStr += (mRateVals[j].mAdult8 == null ? "" : ",Adult8");
                pSqlStr += (mRateVals[j].mAdult9p == null ? "" : ",Adult9p");
                // Nine channel flags are written. Every one except Updated_Semper is false, so
                // getRate picks the new rows up again for those channels. Updated_Semper takes
                // pUpdatedSemper. Flag columns not in this list, such as Updated_In1,
                // Updated_TripAdvisor and Updated_MyAllocator, get the table defaults.
                pSqlStr += ",Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity,ChannelID,Updated_eRes,Updated_Staah,Updated_SiteMinder,Updated_BookingCom,Updated_NBridge,Updated_Expedia,Updated_Agoda,Updated_Semper,Updated_Sabre) OUTPUT inserted.MonthRateID VALUES (" + 
				SdlDB.SQLSetIdStr(mRateVals[j].mProductID)+","+
				SdlDB.SQLSetIdStr(mRateVals[j].mProductTypeID)+","+
				SdlDB.SQLSetIdStr(mRateVals[j].mVenueID)+","+
				(byte)mRateVals[j].mMonth+","+
				(Int16)mRateVals[j].mYear+","+
				(byte)mRateVals[j].mRateType+","+
                SdlDB.SQLSetIdStr(mRateVals[j].mRateNameID)+","+
                SdlDB.SQLBoolean(mRateVals[j].mIsActive)+","+
                SdlDB.SQLBoolean(mRateVals[j].mIsPackage);
				// Each array becomes a quoted comma list. The loop adds a trailing comma and
				// Substring cuts it. Example: prices 10 and 12.5 give '10,12.5'.
				pSqlStr+=",'";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mSingle[i].ToString()+",";
					}
					// Cuts the trailing comma left by the loop.
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mSharing[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mExtraAdult[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
                    // The optional Adult columns follow the same pattern, but only when present.
                    if (mRateVals[j].mAdult4 != null) {
                        pSqlStr += "','";
                        for (i = 0; i < 31; i++) {
                            pSqlStr += mRateVals[j].mAdult4[i].ToString() + ",";
                        }
                        pSqlStr = pSqlStr.Substring(0, pSqlStr.Length - 1);
                    }
                    if (mRateVals[j].mAdult5 != null) {
                    pSqlStr+="','";
				    for(i=0;i<31;i++){
					    pSqlStr+=mRateVals[j].mAdult5[i].ToString()+",";
					    }
					    pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
				    }
                    if (mRateVals[j].mAdult6 != null) {
                    pSqlStr+="','";
				    for(i=0;i<31;i++){
					    pSqlStr+=mRateVals[j].mAdult6[i].ToString()+",";
					    }
					    pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
				    }
                    if (mRateVals[j].mAdult7 != null) {
                    pSqlStr+="','";
				    for(i=0;i<31;i++){
					    pSqlStr+=mRateVals[j].mAdult7[i].ToString()+",";
					    }
					    pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
				    }
                    if (mRateVals[j].mAdult8 != null) {
                    pSqlStr+="','";
				    for(i=0;i<31;i++){
					    pSqlStr+=mRateVals[j].mAdult8[i].ToString()+",";
					    }
					    pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
				    }
                    if (mRateVals[j].mAdult9p != null) {
                    pSqlStr+="','";
				    for(i=0;i<31;i++){
					    pSqlStr+=mRateVals[j].mAdult9p[i].ToString()+",";
					    }
					    pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
				    }
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild1[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild2[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild3[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mUnit[i].ToString()+",";
					}
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mAdultpp[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild1pp[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild2pp[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mChild3pp[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
																// Quantity
					pSqlStr+="','";
				for(i=0;i<31;i++){
					pSqlStr+=mRateVals[j].mQuantity[i].ToString()+",";
					}
					pSqlStr=pSqlStr.Substring(0,pSqlStr.Length-1);
                // Closes the VALUES list with the channel id and the nine flags, in the order of
                // the column list above.
                pSqlStr += "'," + SdlDB.SQLSetIdStr(mRateVals[j].mChannelID) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(false) + "," + SdlDB.SQLBoolean(pUpdatedSemper) + "," + SdlDB.SQLBoolean(false) + ")";
				pDBComm=new SqlCommand(pSqlStr,pConn);
                // OUTPUT inserted.MonthRateID makes ExecuteScalar return the new identity. It is
                // stored back on the element, so a later setRateUpdated call can use it as its
                // bound.
                mRateVals[j].mMonthRateID = (int)pDBComm.ExecuteScalar();
				
			}
            
			pConn.Close();
			}
		catch(Exception ex){
			pConn.Close();
            SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
			throw new Exception("Could not save the Rate", ex);
			}
		return true;
		}

    /// <summary>
    /// Returns future months not yet sent to Semper, but only when the venue has
    /// BookingSuiteAuthorised set.
    /// </summary>
    public static BrameviaRate getCRSRates(int pVenueID) {
        BrameviaRate pBrameviaRate = new BrameviaRate();
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            pSqlStr.Append(" WHERE VenueID = " + pVenueID);
            // The venue check is a scalar subquery evaluated in the WHERE clause. When the venue
            // is not authorised, no rows match and mRateVals stays null.
            pSqlStr.Append(" AND ((SELECT BookingSuiteAuthorised FROM SdVenues (NOLOCK) WHERE VenueID = " + pVenueID + ") = " + SdlDB.SQLBoolean(true) + ")");
            pSqlStr.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
            pSqlStr.Append(" AND Updated_Semper = " + SdlDB.SQLBoolean(false));
            // Uses the application clock for the current month. The getRate overloads use the
            // database's GETDATE() instead.
            pSqlStr.Append(" AND ((Yearval = " + DateTime.Now.Year + " AND MonthVal >= " + DateTime.Now.Month + ") OR YearVal > " + DateTime.Now.Year + ")");
            pBrameviaRate.mRateVals = load(pSqlStr.ToString());
        } catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get CRS Rates", ex);
        }
        // An instance is returned even when nothing loads, so callers check mRateVals for null.
        return pBrameviaRate;
    }

    
    
    /// <summary>
    /// Returns the first day of each saved month. Months before the current one are dropped.
    /// </summary>
    public static List<DateTime> getAccomSavedDates(int pRateNameID, int pVenueID) {
		DateTime pDT;
        List<DateTime> pDates = new List<DateTime>();
        SqlConnection pConn = SdlDB.newConnection();
		// A non-positive rate name returns the empty list without opening the connection.
		if(pRateNameID <= 0) {
            return pDates;
        }
        try {
			pConn.Open();
            // Grouping by year and month gives one entry per saved month of room-type rows, oldest
            // first.
            SqlCommand pDBComm = new SqlCommand("SELECT YearVal, MonthVal FROM SdMonthRates (NOLOCK) WHERE RateNameID=" + pRateNameID + " AND ProductTypeID IS NOT NULL AND VenueID = " + pVenueID + " GROUP BY YearVal, MonthVal ORDER BY YearVal, MonthVal", pConn);
            SqlDataReader pDBRead = pDBComm.ExecuteReader();
            while (pDBRead.Read()) {
                // The year is read as smallint and the month as tinyint, and the day is fixed at
                // 1.
                pDT = new DateTime(pDBRead.GetInt16(0),pDBRead.GetByte(1),1);
                // Example: when today is in May, earlier years and this year's January to April
                // are skipped, and this May and every later month are kept.
                if (DateTime.Now.Year <= pDT.Year) {
                    if (DateTime.Now.Year == pDT.Year) {
                        if (DateTime.Now.Month > pDT.Month) {
                            continue;
                        } 
                    }
                    pDates.Add(pDT);
                }
            }
            pDBRead.Close();
            pConn.Close();
        }
        catch (Exception ex) {
            pConn.Close();
                // Rethrows wrapped, without a WriteLog call.
                throw new Exception("Could not load the Dates", ex);
        }
        return pDates;
    }


    /// <summary>
    /// On failure this logs the problem and returns Sliding instead of throwing. It also returns
    /// Sliding when no row matches.
    /// </summary>
    public static SdlDB.RateTypeConsts getRateType(int pProductTypeID, int pRateNameID, DateTime pDate, int pVenueID, int pChannelID, bool pIsLiteChannel) {
        SdlDB.RateTypeConsts rtn = SdlDB.RateTypeConsts.Sliding;
        // A non-positive rate name, room type or venue returns Sliding without a query.
        if (pRateNameID <= 0) {
            return rtn;
        }
        if (pProductTypeID <= 0 || pVenueID <= 0) {
            return rtn;
        }
        try {
            using (SqlConnection pConn = SdlDB.newConnection()) {
                // Only the first row is read when several match.
                using (SqlCommand pDBComm = new SqlCommand("SELECT RateType FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID + " AND RateNameID=" + pRateNameID + " AND MonthVal=" + pDate.Month + " AND YearVal=" + pDate.Year + " AND ProductTypeID=" + pProductTypeID, pConn)) {
                    pConn.Open();
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        if (pDBRead.Read() && !pDBRead.IsDBNull(0)) {
                            // Convert.ToInt32 accepts the tinyint that arrives as a byte. The cast
                            // does not check that the value is a defined enum member.
                            rtn = (SdlDB.RateTypeConsts)Convert.ToInt32(pDBRead.GetValue(0));
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            // The channel id and the lite flag are used only in this log text and do not affect
            // the query.
            string pMessage = "Could not get RateType" + "\nProductTypeID=" + pProductTypeID + "\nRateNameID=" + pRateNameID + "\nDate=" + pDate + "\nChannelID=" + pChannelID + "\nIsLiteChannel=" + (pIsLiteChannel ? "True" : "False") + "\nDefaulting to Sliding Rate";
            
            SdlDB.APIWriteLog(pVenueID, new Exception(pMessage, ex), SdlDB.LogType.System);
        }
        return rtn;
    }



    public static bool deleteAll(int pVenueID) {
        return true;
    }
    
    
    //! Gets a rate from the database
    //! \return RateValues structure
    public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType) {
        // Builds a filter for rows due for one sync type. Rows must be active and pass the package
        // rule, the allowed rate types, a rate name linked in SdVenueChannels, a room type with
        // that channel's codes set, and a month from the current one on. With pCheckWebUpdated,
        // only rows whose flag for that channel is still false are kept. Returns null when no row
        // matches.
        RateValues[] retRV = null;
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            pSqlStr.Append(" WHERE VenueID = " + pVenueID);
            pSqlStr.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
            // Package rows are included unless they are Rack rates.
            pSqlStr.Append(" AND ((IsPackage = " + SdlDB.SQLBoolean(false) + ")");
            pSqlStr.Append(" OR (IsPackage = " + SdlDB.SQLBoolean(true) + " AND RateType <> " + (int)SdlDB.RateTypeConsts.Rack + "))");
            // Sync types without a case here add no rate-type limit.
            switch (pSyncType) {
                case SdlReservation.SyncType.Expedia:
                case SdlReservation.SyncType.Agoda:{
                    // SyncType.Expedia and SyncType.Agoda accept Rack or Sliding rows.
                    pSqlStr.Append(" AND (RateType = " + (int)SdlDB.RateTypeConsts.Rack + " OR RateType = " + (int)SdlDB.RateTypeConsts.Sliding + ")");
                    break;
                }
                case SdlReservation.SyncType.SiteMinder: {
                    // SyncType.SiteMinder and SyncType.Staah accept only Rack rows.
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
                case SdlReservation.SyncType.Staah: {
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
            }
            // Only the RateNameID column of SdVenueChannels is checked here, not the RateNameID2
            // to 4 or the company slots.
            pSqlStr.Append(" AND RateNameID IN (SELECT RateNameID FROM SdVenueChannels WHERE VenueID = " + pVenueID);
            switch (pSyncType) {
                case SdlReservation.SyncType.BookingCom: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.BookingCom + ")");
                        break;
                    }
                case SdlReservation.SyncType.Expedia: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.Expedia + ")");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.SiteMinder + ")");
                        break;
                    }
                case SdlReservation.SyncType.Staah: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.Staah + ")");
                        break;
                    }
                case SdlReservation.SyncType.Agoda: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.Agoda + ")");
                        break;
                    }
                case SdlReservation.SyncType.eRes: {
                        pSqlStr.Append(" AND ChannelID = " + (int)SdlDB.ChannelID.eReservations + ")");
                        break;
                    }
                // Other sync types accept rate names linked to any channel of the venue.
                default: {
                        pSqlStr.Append(")");
                        break;
                    }
            }
            // The room type must belong to the venue and, for the listed sync types, have its room
            // and hotel codes set. BookingCom, Expedia, SiteMinder, Agoda and eRes also need a
            // Rate1 code.
            pSqlStr.Append(" AND ProductTypeID IN (SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID = " + pVenueID);
            switch (pSyncType) {
                case SdlReservation.SyncType.In1: {
                        // '?' counts as an unset code, just like NULL.
                        pSqlStr.Append(" AND (In1RoomCode IS NOT NULL AND In1RoomCode <> '?' AND In1HotelCode IS NOT NULL AND In1HotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.NBridge: {
                        pSqlStr.Append(" AND (NBridgeRoomCode IS NOT NULL AND NBridgeRoomCode <> '?' AND NBridgeHotelCode IS NOT NULL AND NBridgeHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Staah: {
                        pSqlStr.Append(" AND (StaahRoomCode IS NOT NULL AND StaahRoomCode <> '?' AND StaahHotelCode IS NOT NULL AND StaahHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.BookingCom: {
                        pSqlStr.Append(" AND (BookingComRoomCode IS NOT NULL AND BookingComRoomCode <> '?' AND BookingComRate1Code IS NOT NULL AND BookingComRate1Code <> '?' AND BookingComHotelCode IS NOT NULL AND BookingComHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Expedia: {
                        pSqlStr.Append(" AND (ExpediaRoomCode IS NOT NULL AND ExpediaRoomCode <> '?' AND ExpediaRate1Code IS NOT NULL AND ExpediaRate1Code <> '?' AND ExpediaHotelCode IS NOT NULL AND ExpediaHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder: {
                        pSqlStr.Append(" AND (SiteMinderRoomCode IS NOT NULL AND SiteMinderRoomCode <> '?' AND SiteMinderRate1Code IS NOT NULL AND SiteMinderRate1Code <> '?' AND SiteMinderHotelCode IS NOT NULL AND SiteMinderHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Agoda: {
                        pSqlStr.Append(" AND (AgodaRoomCode IS NOT NULL AND AgodaRoomCode <> '?' AND AgodaRate1Code IS NOT NULL AND AgodaRate1Code <> '?' AND AgodaHotelCode IS NOT NULL AND AgodaHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.eRes: {
                        pSqlStr.Append(" AND (eResRoomCode IS NOT NULL AND eResRoomCode <> '?' AND eResRate1Code IS NOT NULL AND eResRate1Code <> '?' AND eResHotelCode IS NOT NULL AND eResHotelCode <> '?'))");
                        break;
                    }
                // Sync types without a case only need the room type to belong to the venue.
                default: {
                        pSqlStr.Append(")");
                        break;
                    }
            }
            // Months before the database server's current month are left out.
            pSqlStr.Append(" AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");
            // A sync type without a case here adds no flag check, so every future row passing the
            // other filters is returned.
            if (pCheckWebUpdated) {
                switch (pSyncType) {
                    case SdlReservation.SyncType.In1: {
                            pSqlStr.Append(" AND Updated_In1 = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.eRes: {
                            pSqlStr.Append(" AND Updated_eRes = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Staah: {
                            pSqlStr.Append(" AND Updated_Staah = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.SiteMinder: {
                            pSqlStr.Append(" AND Updated_SiteMinder = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.BookingCom: {
                            pSqlStr.Append(" AND Updated_BookingCom = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.NBridge: {
                            pSqlStr.Append(" AND Updated_NBridge = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Expedia: {
                            pSqlStr.Append(" AND Updated_Expedia = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Agoda: {
                            pSqlStr.Append(" AND Updated_Agoda = @Updated");
                            break;
                        }
                }
                
            }
            // @Updated is always bound, even when no condition uses it, and SQL Server accepts a
            // parameter the text never names.
            List<SqlParameter> pParms = new List<SqlParameter>();
            pParms.Add(new SqlParameter("@Updated", SqlDbType.Bit));
            pParms[0].Value = false;
            retRV = load(pSqlStr.ToString(), pParms);
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get web reservations", ex);
        }
        return retRV;
    }
    
    //! Gets a rate from the database
    //! \return RateValues structure
    public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType, List<RateCodeInfo> pRateNameCodes) {
        // Has the same filter shape as the first overload, but the rate names and room types come
        // from pRateNameCodes rather than the channel tables. The list must be non-null with at
        // least one entry, since an empty list leaves "IN ( )" in the text.
        RateValues[] retRV=null;
		System.Text.StringBuilder pSqlStr=new System.Text.StringBuilder();
		try{
            pSqlStr.Append(" WHERE VenueID = " + pVenueID);
            pSqlStr.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
            pSqlStr.Append(" AND ((IsPackage = " + SdlDB.SQLBoolean(false) + ")");
            pSqlStr.Append(" OR (IsPackage = " + SdlDB.SQLBoolean(true) + " AND RateType <> " + (int)SdlDB.RateTypeConsts.Rack + "))");
            switch (pSyncType) {
                case SdlReservation.SyncType.Expedia:
                case SdlReservation.SyncType.Agoda:{
                    pSqlStr.Append(" AND (RateType = " + (int)SdlDB.RateTypeConsts.Rack + " OR RateType = " + (int)SdlDB.RateTypeConsts.Sliding + ")");
                    break;
                }
                case SdlReservation.SyncType.SiteMinder: {
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
                case SdlReservation.SyncType.Staah: {
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
                // SyncType.MyAllocator accepts Rack or PP rows.
                case SdlReservation.SyncType.MyAllocator: {
                    pSqlStr.Append(" AND (RateType = " + (int)SdlDB.RateTypeConsts.Rack + " OR RateType = " + (int)SdlDB.RateTypeConsts.PP + ")");
                    break;
                }
            }
            // ProductTypeIDs are only skipped when equal to the previous entry, so duplicates
            // further apart are listed again. They do not change the result of IN.
            pSqlStr.Append(" AND RateNameID IN ( ");
            // Rate name ids are listed as given, and repeats do not change the IN result.
            for (int i = 0; i < pRateNameCodes.Count; i++) {
                if (i > 0) {
                    pSqlStr.Append(" , ");
                }
                pSqlStr.Append(pRateNameCodes[i].RateNameID);
            }
            pSqlStr.Append(" ) AND ProductTypeID IN ( ");
            for (int i = 0; i < pRateNameCodes.Count; i++) {
                if (i > 0 && pRateNameCodes[i].ProductTypeID == pRateNameCodes[i - 1].ProductTypeID) {
                    continue;
                }
                if (i > 0) {
                    pSqlStr.Append(" , ");
                }
                pSqlStr.Append(pRateNameCodes[i].ProductTypeID);
            }
            // The same date cut as the other overloads, based on the server's GETDATE().
            pSqlStr.Append(" ) AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");
            if (pCheckWebUpdated) {
                switch (pSyncType) {
                    case SdlReservation.SyncType.In1: {
                            pSqlStr.Append(" AND Updated_In1 = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.eRes: {
                            pSqlStr.Append(" AND Updated_eRes = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Staah: {
                            pSqlStr.Append(" AND Updated_Staah = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.SiteMinder: {
                            pSqlStr.Append(" AND Updated_SiteMinder = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.BookingCom: {
                            pSqlStr.Append(" AND Updated_BookingCom = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.NBridge: {
                            pSqlStr.Append(" AND Updated_NBridge = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Expedia: {
                            pSqlStr.Append(" AND Updated_Expedia = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.TripAdvisor: {
                            pSqlStr.Append(" AND Updated_TripAdvisor = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Agoda: {
                            pSqlStr.Append(" AND Updated_Agoda = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Sabre: {
                            pSqlStr.Append(" AND Updated_Sabre = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.MyAllocator: {
                            // MyAllocator rows still waiting on an UpdateId are held back.
                            pSqlStr.Append(" AND Updated_MyAllocator = @Updated AND MyAllocatorUpdateID IS NULL");
                            break;
                        }
                    case SdlReservation.SyncType.HostelWorld: {
                            pSqlStr.Append(" AND Updated_HostelWorld = @Updated");
                            break;
                        }
                    // With the web check on, any other sync type returns null without querying.
                    default:
                        return retRV;
                }                
            }
            // A fresh parameter list for each call, which load attaches to its command.
            List<SqlParameter> pParms = new List<SqlParameter>();
            pParms.Add(new SqlParameter("@Updated", SqlDbType.Bit));
            pParms[0].Value = false;
            retRV = load(pSqlStr.ToString(), pParms);
		}
		catch(Exception ex){
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
			throw new Exception("Could not get web reservations", ex);
			}
		return retRV;
		}
    //! Gets a rate from the database
    //! \return RateValues structure
    public static RateValues[] getRate(int pVenueID, bool pCheckWebUpdated, SdlReservation.SyncType pSyncType, int pRateNameID, int pProductTypeID) {
        // Returns null without a query for a non-positive rate name or room type. Unlike the other
        // getRate overloads, package rows are excluded entirely. SyncType.BookingCom joins Expedia
        // and Agoda in allowing Rack or Sliding rows.
        RateValues[] retRV = null;
        if (pRateNameID <= 0 || pProductTypeID <= 0) {
            return retRV;
        }
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            pSqlStr.Append(" WHERE VenueID = " + pVenueID);
            pSqlStr.Append(" AND IsActive = " + SdlDB.SQLBoolean(true));
            pSqlStr.Append(" AND IsPackage = " + SdlDB.SQLBoolean(false));
            switch (pSyncType) {
                case SdlReservation.SyncType.BookingCom:
                case SdlReservation.SyncType.Expedia:
                case SdlReservation.SyncType.Agoda:
                    {
                        pSqlStr.Append(" AND (RateType = " + (int)SdlDB.RateTypeConsts.Rack + " OR RateType = " + (int)SdlDB.RateTypeConsts.Sliding + ")");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder: {
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
                case SdlReservation.SyncType.Staah: {
                    pSqlStr.Append(" AND RateType = " + (int)SdlDB.RateTypeConsts.Rack);
                    break;
                }
            }
            pSqlStr.Append(" AND RateNameID = " + pRateNameID);
            pSqlStr.Append(" AND ProductTypeID = " + pProductTypeID);
            pSqlStr.Append(" AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");
            // Sync types without a case here, such as MyAllocator, add no flag check.
            if (pCheckWebUpdated) {
                switch (pSyncType) {
                    case SdlReservation.SyncType.In1: {
                            pSqlStr.Append(" AND Updated_In1 = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.eRes: {
                            pSqlStr.Append(" AND Updated_eRes = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Staah: {
                            pSqlStr.Append(" AND Updated_Staah = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.SiteMinder: {
                            pSqlStr.Append(" AND Updated_SiteMinder = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.BookingCom: {
                            pSqlStr.Append(" AND Updated_BookingCom = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.NBridge: {
                            pSqlStr.Append(" AND Updated_NBridge = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Expedia: {
                            pSqlStr.Append(" AND Updated_Expedia = @Updated");
                            break;
                        }

                    case SdlReservation.SyncType.TripAdvisor: {
                            pSqlStr.Append(" AND Updated_TripAdvisor = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Agoda: {
                            pSqlStr.Append(" AND Updated_Agoda = @Updated");
                            break;
                        }
                    case SdlReservation.SyncType.Sabre: {
                            pSqlStr.Append(" AND Updated_Sabre = @Updated");
                            break;
                        }
                }

            }
            List<SqlParameter> pParms = new List<SqlParameter>();
            pParms.Add(new SqlParameter("@Updated", SqlDbType.Bit));
            pParms[0].Value = false;
            retRV = load(pSqlStr.ToString(), pParms);
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get web reservations", ex);
        }
        return retRV;
    }

    /// <summary>
    /// Lists the channel names linked to each rate name stored for the venue. A link comes through
    /// SxChannelRates, or through an own-website channel whose rate slots in SdVenueChannels hold
    /// that rate name.
    /// </summary>
    public static List<string> GetVenueRateChannels(int pVenueID) {
        List<string> rtn = new List<string>();
        try {
            // SUBSTRING from position 4 drops the leading " , " separator. Entries read
            // "RateNameID-Name A , Name B".
            string pSqlStr = "SELECT  M.RateNameID,(SUBSTRING((SELECT ' , ' + (REPLACE(C.Name,' - All Channels','')) FROM SdChannels C (NOLOCK) WHERE ChannelID IN (SELECT X.ChannelID FROM SxChannelRates X (NOLOCK) WHERE X.RateNameID=M.RateNameID AND X.VenueID=M.VenueID) OR ChannelID IN (SELECT S.ChannelID FROM SdVenueChannels S (NOLOCK) INNER JOIN SdChannels (NOLOCK) ON SdChannels.ChannelID= S.ChannelID WHERE SdChannels.OwnWebsiteChannel=" + SdlDB.SQLBoolean(true) + " AND ((S.RateNameID=M.RateNameID) OR (S.RateNameID2=M.RateNameID) OR (S.RateNameID3=M.RateNameID) OR (S.RateNameID4=M.RateNameID) OR (S.CompanyRateNameID=M.RateNameID) OR (S.CompanyRateNameID2=M.RateNameID) OR (S.CompanyRateNameID3=M.RateNameID) OR (S.CompanyRateNameID4=M.RateNameID)) AND S.VenueID=M.VenueID) FOR XML PATH ('')), 4, 1000)) FROM SdMonthRates M (NOLOCK) WHERE M.VenueID=" + pVenueID + " GROUP BY M.VenueID,M.RateNameID ORDER BY M.RateNameID";
            using (SqlConnection pConn = SdlDB.newConnection()) {
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr, pConn)) {
                    pConn.Open();
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        while (pDBRead.Read()) {
                            int pRateNameID = SdlDB.SQLGetId(pDBRead, 0);
                            string pRateName = SdlDB.SQLGetString(pDBRead, 1);
                            // A rate name with no linked channel yields NULL or blank text and is
                            // left out.
                            if (pRateNameID > 0 && !string.IsNullOrEmpty(pRateName) && !string.IsNullOrEmpty(pRateName.Trim())) {
                                rtn.Add(pRateNameID + "-" + pRateName.Trim());
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get Venue Channel Rates", ex);
        }
        return rtn;
    }

    /// <summary>
    /// Package extras are package rows with no room type, for the month of pStartDate onward.
    /// </summary>
    public static RateValues[] getPackageExtras(int pVenueID, int pRateNameID, DateTime pStartDate) {
        RateValues[] retRV = null;
        // A non-positive venue or rate name returns null without a query. Inactive package rows
        // are not filtered out.
        if (pRateNameID <= 0 || pVenueID <= 0) {
            return retRV;
        }
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        pSqlStr.Append(" WHERE VenueID = " + pVenueID);
        pSqlStr.Append(" AND RateNameID = " + pRateNameID);
        pSqlStr.Append(" AND IsPackage = " + SdlDB.SQLBoolean(true));
        pSqlStr.Append(" AND ProductTypeID IS NULL");
        // The start date is bound as a parameter and split with DATEPART on the server. Example: a
        // start in March keeps March onward in that year and every month of later years.
        pSqlStr.Append(" AND (YearVal>DATEPART(YEAR, @StartDate) OR (YearVal=DATEPART(YEAR, @StartDate) AND MonthVal>= DATEPART(MONTH, @StartDate)))");
        List<SqlParameter> pParms = new List<SqlParameter>();
        pParms.Add(new SqlParameter("@StartDate", SqlDbType.DateTime));
        pParms[0].Value = pStartDate;
        // No try block here, because the loader already logs and wraps its own failures.
        retRV = load(pSqlStr.ToString(), pParms);
        return retRV;
    }


    /// <summary>
    /// Resolves a channel rate code to a rate name for one room type, falling back to the channel's
    /// default rate name. Returns -1 when the code is empty or neither lookup finds a rate name
    /// that has rows in SdMonthRates for the venue.
    /// </summary>
    public static int getRateNameID(int pVenueID, string pRateCode, int pProductTypeID, SdlDB.ChannelID pChannelID) {
        int pRateNameID = -1;
        if (string.IsNullOrEmpty(pRateCode)) {
            return pRateNameID;
        }
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            using (SqlConnection pConn = SdlDB.newConnection()) {
                pConn.Open();
                pSqlStr.Append("SELECT RateNameID FROM SXRateCodes (NOLOCK)");
                pSqlStr.Append(" WHERE VenueID = " + pVenueID);
                pSqlStr.Append(" AND ChannelID = " + (int)pChannelID);
                pSqlStr.Append(" AND ProductTypeID = " + pProductTypeID);
                pSqlStr.Append(" AND RateCode = @RateCode");
				// Rate names with no stored month rows for the venue are not returned.
				pSqlStr.Append(" AND RateNameID IN (SELECT RateNameID FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID + ")");
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn)) {
                    pDBComm.Parameters.AddWithValue("@RateCode", pRateCode);
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        // Only the first match is taken when several rows match.
                        if (pDBRead.Read()) {
                            pRateNameID = SdlDB.SQLGetId(pDBRead, 0);
                        }
                    }
                }
                // Falls back to the channel's default rate name when no rate code matches.
                if (pRateNameID <= 0) {
                    // Reuses the open connection. The first reader has already been disposed,
                    // which a second command on the same connection needs.
                    pSqlStr = new System.Text.StringBuilder();
                    pSqlStr.Append("SELECT RateNameID FROM SdVenueChannels (NOLOCK)");
                    pSqlStr.Append(" WHERE VenueID = " + pVenueID);
                    pSqlStr.Append(" AND ChannelID = " + (int)pChannelID);
					pSqlStr.Append(" AND RateNameID IN (SELECT RateNameID FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID + ")");
                    using (SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn)) {
                        using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                            if (pDBRead.Read()) {
                                pRateNameID = SdlDB.SQLGetId(pDBRead, 0);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Error getting RateNameID", ex);
        }
        return pRateNameID;
    }

    /// <summary>
    /// Returns the rate codes mapped for the channel of pSyncType, each with its rate name from
    /// SxChannelRates, for room types that have that channel's codes set. An unknown channel or an
    /// unhandled sync type gives an empty list.
    /// </summary>
    public static List<RateCodeInfo> getRateCodeInfos(int pVenueID, SdlReservation.SyncType pSyncType) {
        List<RateCodeInfo> pRateCodeInfo = new List<RateCodeInfo>();
        System.Text.StringBuilder pSqlStr = new System.Text.StringBuilder();
        try {
            // A non-positive channel id means the sync type has no channel, so an empty list is
            // returned.
            int pChannelID = SdlReservation.GetChannelID(pSyncType);
            if (pChannelID <= 0) {
                return pRateCodeInfo;
            }
            // @ChannelID appears three times in the text but is bound once.
            pSqlStr.Append("SELECT RateNameID,ProductTypeID,RateCode,(SELECT TOP 1 RateName FROM SxChannelRates (NOLOCK) WHERE SxChannelRates.VenueID=SxRateCodes.VenueID AND SxChannelRates.RateNameID=SxRateCodes.RateNameID AND ChannelID = @ChannelID) FROM SxRateCodes (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = @ChannelID");
            pSqlStr.Append(" AND RateNameID IN (SELECT RateNameID FROM SXChannelRates (NOLOCK) WHERE VenueID = " + pVenueID + " AND ChannelID = @ChannelID)");
            // MyAllocator allows a null RateCode in the query, but rows with an empty code are
            // still dropped below.
            if (pSyncType != SdlReservation.SyncType.MyAllocator) {
                pSqlStr.Append(" AND RateCode IS NOT NULL ");
            }
            // Unlike getRate, no Rate1 code is required for the room types here.
            pSqlStr.Append(" AND ProductTypeID IN (SELECT ProductTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID = " + pVenueID);
            switch (pSyncType) {
                case SdlReservation.SyncType.In1: {
                        pSqlStr.Append(" AND (In1RoomCode IS NOT NULL AND In1RoomCode <> '?' AND (In1HotelCode IS NOT NULL AND In1HotelCode <> '?')))");
                        break;
                    }
                case SdlReservation.SyncType.NBridge: {
                        pSqlStr.Append(" AND (NBridgeRoomCode IS NOT NULL AND NBridgeRoomCode <> '?' AND (NBridgeHotelCode IS NOT NULL AND NBridgeHotelCode <> '?')))");
                        break;
                    }
                case SdlReservation.SyncType.Staah: {
                        pSqlStr.Append(" AND (StaahRoomCode IS NOT NULL AND StaahRoomCode <> '?' AND (StaahHotelCode IS NOT NULL AND StaahHotelCode <> '?')))");
                        break;
                    }
                case SdlReservation.SyncType.BookingCom: {
                        pSqlStr.Append(" AND (BookingComRoomCode IS NOT NULL AND BookingComRoomCode <> '?') AND (BookingComHotelCode IS NOT NULL AND BookingComHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Expedia: {
                        pSqlStr.Append(" AND (ExpediaRoomCode IS NOT NULL AND ExpediaRoomCode <> '?') AND (ExpediaHotelCode IS NOT NULL AND ExpediaHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.SiteMinder: {
                        pSqlStr.Append(" AND (SiteMinderRoomCode IS NOT NULL AND SiteMinderRoomCode <> '?') AND (SiteMinderHotelCode IS NOT NULL AND SiteMinderHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Agoda: {
                        pSqlStr.Append(" AND (AgodaRoomCode IS NOT NULL AND AgodaRoomCode <> '?') AND (AgodaHotelCode IS NOT NULL AND AgodaHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.eRes: {
                        pSqlStr.Append(" AND (eResRoomCode IS NOT NULL AND eResRoomCode <> '?') AND (eResHotelCode IS NOT NULL AND eResHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.Sabre: {
                        pSqlStr.Append(" AND (SabreRoomCode IS NOT NULL AND SabreRoomCode <> '?') AND (SabreHotelCode IS NOT NULL AND SabreHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.MyAllocator: {
                        pSqlStr.Append(" AND (MyAllocatorRoomCode IS NOT NULL AND MyAllocatorRoomCode <> '?') AND (MyAllocatorHotelCode IS NOT NULL AND MyAllocatorHotelCode <> '?'))");
                        break;
                    }
                case SdlReservation.SyncType.HostelWorld: {
                        pSqlStr.Append(" AND (HostelWorldRoomCode IS NOT NULL AND HostelWorldRoomCode <> '?') AND (HostelWorldHotelCode IS NOT NULL AND HostelWorldHotelCode <> '?'))");
                        break;
                    }
                default: {
                        // Returns before any connection opens.
                        return pRateCodeInfo;
                    }
            }
            using (SqlConnection pConn = SdlDB.newConnection()) {
                pConn.Open();
                using (SqlCommand pDBComm = new SqlCommand(pSqlStr.ToString(), pConn)) {
                    pDBComm.Parameters.Add(new SqlParameter("@ChannelID", SqlDbType.Int));
                    pDBComm.Parameters[0].Value = pChannelID;
                    using (SqlDataReader pDBRead = pDBComm.ExecuteReader()) {
                        while (pDBRead.Read()) {
                            // Rows with an empty code are skipped whatever the sync type.
                            string rateCode = SdlDB.SQLGetString(pDBRead, 2);
                            if (!string.IsNullOrEmpty(rateCode)) {
                                // Every field is assigned before the struct is used, so no
                                // constructor call is needed.
                                RateCodeInfo pRetVal;
                                pRetVal.VenueID = pVenueID;
                                pRetVal.ChannelID = pChannelID;
                                pRetVal.RateNameID = SdlDB.SQLGetId(pDBRead, 0);
                                pRetVal.ProductTypeID = SdlDB.SQLGetId(pDBRead, 1);
                                pRetVal.RateCode = rateCode;
                                pRetVal.RateName = SdlDB.SQLGetString(pDBRead, 3);
                                pRateCodeInfo.Add(pRetVal);
                            }
                        }
                    }
                }
            }
        } catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Could not get RateNameID's", ex);
        }
        return pRateCodeInfo;
    }

    /// <summary>
    /// Replaces the Booking.com codes of a rate name with one row per active room type of that
    /// rate, all carrying pRateCode cast to varchar(20).
    /// </summary>
    public static bool saveBookingComRateCodes(int pVenueID, int pRateNameID, string pRateCode) {
        // Refuses a negative rate name or an empty code with false.
        if ( pRateNameID < 0 || string.IsNullOrEmpty(pRateCode)) {
            return false;
        }
        try {
            using (SqlConnection pConn = SdlDB.newConnection()) {
                pConn.Open();
                // Removes the rate name's current codes for that channel before the inserts.
                string pSql = "DELETE FROM SxRateCodes WHERE VenueID=" + pVenueID + " AND ChannelID=" + (int)SdlDB.ChannelID.BookingCom + " AND RateNameID=" + pRateNameID;
                using (SqlCommand pDBComm = new SqlCommand(pSql, pConn)) {
                    pDBComm.ExecuteNonQuery();
                }
                // A T-SQL cursor walks the distinct active room types of the rate and inserts one
                // SxRateCodes row for each. @@FETCH_STATUS -1 ends the loop, and -2 skips a row
                // deleted since the cursor opened.
                pSql = "BEGIN "
                + "SET NOCOUNT ON; "
                + "DECLARE tnames_cursor CURSOR FOR SELECT ProductTypeID FROM SdMonthRates (NOLOCK) WHERE VenueID = " + pVenueID + " AND RateNameID = " + pRateNameID + " AND IsActive = " + SdlDB.SQLBoolean(true) + " AND ProductTypeID IS NOT NULL GROUP BY ProductTypeID "
                + "OPEN tnames_cursor "
                + "DECLARE @ProductTypeID INT "
                + "FETCH NEXT FROM tnames_cursor INTO @ProductTypeID "
                + "WHILE(@@FETCH_STATUS <> -1) "
                + "BEGIN "
                + "IF(@@FETCH_STATUS <> -2) "
                + "BEGIN "
                + "INSERT INTO SxRateCodes (VenueID, ChannelID, RateNameID, ProductTypeID, RateCode) VALUES (" + pVenueID + "," + (int)SdlDB.ChannelID.BookingCom + "," + pRateNameID + ",@ProductTypeID,CAST(@RateCode AS varchar(20))) "
                + "END "
                + "FETCH NEXT FROM tnames_cursor INTO @ProductTypeID "
                + "END "
                + "CLOSE tnames_cursor "
                + "DEALLOCATE tnames_cursor "
                + "END";
                using (SqlCommand pDBComm = new SqlCommand(pSql, pConn)) {
                    // The code is the only parameter, and the CAST truncates it to 20 characters.
                    pDBComm.Parameters.AddWithValue("@RateCode", pRateCode);
                    pDBComm.ExecuteNonQuery();
                }
            }
            return true;
        }
        catch (Exception ex) {
            SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            throw new Exception("Error saving Booking.Com Rate Codes", ex);
        }
    }

    /// <summary>
    /// Joins consecutive monthly rows into date-range bundles no longer than the channel's maxDays.
    /// This relies on pRates being ordered by ProductTypeID and RateNameID, then by year and month,
    /// which is the ORDER BY in load.
    /// </summary>
    public static List<BundleMessage> bundleRatesPerRateCode(RateValues[] pRates, int pChannelID) {
        // maxDays comes from RateRule.getMaxDays for the channel and caps each bundle's span in
        // days.
        int maxDays = RateRule.getMaxDays(pChannelID);
        List<BundleMessage> pRateBundles = new List<BundleMessage>();
        BundleMessage pRateBundle = new BundleMessage();
        // True means the next accepted row opens a bundle. False means the current bundle is still
        // collecting months.
        bool newBundle = true;
        // Rows are walked once. The inner while looks ahead at i + 1 to decide whether the open
        // bundle can take the next month.
        for (int i = 0; i < pRates.Length; i++) {
            // Skips months of the current year that have already passed. Rows from earlier years
            // fail the year check below.
            if (pRates[i].mMonth < DateTime.Today.Month && pRates[i].mYear == DateTime.Today.Year) {
                continue;
            }
            if (pRates[i].mYear >= DateTime.Today.Year) {
                if (newBundle) {
                    // A fresh message, so nothing from the previous bundle carries over.
                    pRateBundle = new BundleMessage();
                    setRateBundleMessage(ref pRateBundle, pRates[i], true, maxDays);
                    newBundle = false;
                }
                while (!newBundle) {
                    // The last row closes the bundle.
                    if (i + 1 >= pRates.Length) {
                        newBundle = true;
                        break;
                    }
                    // A bundle never crosses a change of room type, rate name or rate type, and
                    // never skips a month.
                    if ((pRates[i + 1].mProductTypeID != pRateBundle.ProductTypeID) 
                        || (pRates[i + 1].mRateNameID != pRateBundle.RateNameID)) {
                        newBundle = true;
                        break;
                    }
                    if (pRates[i + 1].mRateType != pRateBundle.RateType) {
                        newBundle = true;
                        break;
                    }
                    DateTime currDate = new DateTime(pRates[i + 1].mYear, pRates[i + 1].mMonth, 1);
                    // Compares months only. Example: a bundle ending on 31 Jan and a next row for
                    // February give 1 Feb equal to 1 Jan plus one month, so the bundle continues.
                    DateTime prevDate = new DateTime(pRateBundle.EndDate.Year, pRateBundle.EndDate.Month, 1);
                    if (currDate.Date != prevDate.AddMonths(1).Date) {
                        newBundle = true;
                        break;
                    }
                    // Extends the bundle by the next month only if the whole span still fits
                    // within maxDays. Example: a bundle of 1 Jan–31 Jan with maxDays 60, and
                    // February has 28 days: 31 Jan + 28 days = 28 Feb, which is 58 days after 1
                    // Jan, so February is added.
                    if ((pRateBundle.EndDate.AddDays(DateTime.DaysInMonth(pRates[i + 1].mYear, pRates[i + 1].mMonth)) - pRateBundle.StartDate).Days <= maxDays) {
                        break;
                    }
                    // Even when the whole next month does not fit, a bundle shorter than maxDays
                    // still takes part of it. setRateBundleMessage then trims the appended days to
                    // the room left.
                    if ((pRateBundle.EndDate - pRateBundle.StartDate).Days < maxDays) {
                        break;
                    }
                    // The bundle is full and cannot be extended, so it closes.
                    newBundle = true;
                }
                // Closes this bundle. The next index then opens a fresh one.
                if (newBundle) {
                    pRateBundles.Add(pRateBundle);
                    continue;
                }
                // Appends month i+1. The loop's i++ then lands on that month, and because
                // newBundle is still false the while block checks i+2 against the same bundle.
                setRateBundleMessage(ref pRateBundle, pRates[i + 1], false, maxDays);
            }
        }
        // Each bundle is added once, when it closes. A bundle still open at the last row is closed
        // by the i + 1 >= Length check.
        return pRateBundles;
    }

    /// <summary>
    /// Adds package extras to the daily prices, splits the range into bundles of equal prices, then
    /// applies the channel's booking window.
    /// </summary>
    public static List<BundleMessage> bundleRates(BundleMessage pRate, int pChannelID, bool pWeekDayRates=false) {
        // Only the struct is copied. The day arrays are shared with pRate, so the package
        // additions below also change the caller's arrays.
        BundleMessage pBundleRate = pRate;
        // The day count includes both ends. Example: 1 Mar to 3 Mar gives 3.
        int pDays = (pRate.EndDate - pRate.StartDate).Days + 1;

        // Package extras are fetched only for package rates that are not Rack.
        if (pRate.IsPackage && pRate.RateType != (int)SdlDB.RateTypeConsts.Rack) {
            // getPackageExtras returns extras from the range's start month onward.
            RateValues[] packages = getPackageExtras(pRate.VenueID, pRate.RateNameID, pRate.StartDate);
            if (packages != null && packages.Length > 0) {
                for (int i = 0; i < pDays; i++) {
                    foreach (RateValues package in packages) {
                        // Each day of the range is matched to the extra for its own month, so a
                        // range crossing months reads each month's extra in turn.
                        if (package.mMonth == pRate.StartDate.AddDays(i).Month && package.mYear == pRate.StartDate.AddDays(i).Year) {
                            // This is the zero-based day index into the package month's 31-slot
                            // arrays. Index i counts from pRate.StartDate, so each bundle array
                            // must hold at least pDays entries.
                            int dayOfMonth = (pRate.StartDate.AddDays(i) - new DateTime(pRate.StartDate.AddDays(i).Year, pRate.StartDate.AddDays(i).Month, 1)).Days;
                            if (dayOfMonth < 0) {
                                continue;
                            }
                            // Rack rates, and extra rate types other than PP and Sliding, add
                            // nothing.
                            switch (pRate.RateType) {
                                case (int)SdlDB.RateTypeConsts.Sliding: {
                                        switch (package.mRateType) {
                                            case (int)SdlDB.RateTypeConsts.PP: {
                                                    // A per-person package price is added to every
                                                    // occupancy column of a sliding rate.
                                                    pBundleRate.mSingle[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mSharing[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mExtraAdult[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult4[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult5[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult6[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult7[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult8[i] += package.mAdultpp[dayOfMonth];
                                                    pBundleRate.mAdult9p[i] += package.mAdultpp[dayOfMonth];
                                                    break;
                                                }
                                            case (int)SdlDB.RateTypeConsts.Sliding: {
                                                    pBundleRate.mSingle[i] += package.mSingle[dayOfMonth];
                                                    pBundleRate.mSharing[i] += package.mSharing[dayOfMonth];
                                                    pBundleRate.mExtraAdult[i] += package.mExtraAdult[dayOfMonth];
                                                    pBundleRate.mAdult4[i] += package.mAdult4[dayOfMonth];
                                                    pBundleRate.mAdult5[i] += package.mAdult5[dayOfMonth];
                                                    pBundleRate.mAdult6[i] += package.mAdult6[dayOfMonth];
                                                    pBundleRate.mAdult7[i] += package.mAdult7[dayOfMonth];
                                                    pBundleRate.mAdult8[i] += package.mAdult8[dayOfMonth];
                                                    pBundleRate.mAdult9p[i] += package.mAdult9p[dayOfMonth];
                                                    break;
                                                }
                                            default: {
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                                case (int)SdlDB.RateTypeConsts.PP: {
                                    switch (package.mRateType) {
                                        case (int)SdlDB.RateTypeConsts.PP: {
                                                pBundleRate.mAdultpp[i] += package.mAdultpp[dayOfMonth];
                                                break;
                                            }
                                        case (int)SdlDB.RateTypeConsts.Sliding: {
                                                // A per-person rate combined with a sliding package
                                                // becomes Sliding. Each occupancy column is rebuilt
                                                // from mAdultpp before the package prices are added.
                                                if (pBundleRate.RateType == (int)SdlDB.RateTypeConsts.PP) {
                                                    convertPPRateToSliding(ref pBundleRate, pDays);
                                                }
                                                pBundleRate.mSingle[i] += package.mSingle[dayOfMonth];
                                                pBundleRate.mSharing[i] += package.mSharing[dayOfMonth];
                                                pBundleRate.mExtraAdult[i] += package.mExtraAdult[dayOfMonth];
                                                pBundleRate.mAdult4[i] += package.mAdult4[dayOfMonth];
                                                pBundleRate.mAdult5[i] += package.mAdult5[dayOfMonth];
                                                pBundleRate.mAdult6[i] += package.mAdult6[dayOfMonth];
                                                pBundleRate.mAdult7[i] += package.mAdult7[dayOfMonth];
                                                pBundleRate.mAdult8[i] += package.mAdult8[dayOfMonth];
                                                pBundleRate.mAdult9p[i] += package.mAdult9p[dayOfMonth];
                                                break;
                                            }
                                        default: {
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                default: {
                                        break;
                                    }
                                }
                        }
                    }
                }
            }
        }

        // pRateBundle is reused below as a scratch copy while bundles are cut.
        List<BundleMessage> pBundleRates = new List<BundleMessage>();
        BundleMessage pRateBundle = new BundleMessage();
        // Weekday bundling groups repeating weekly prices, while the default joins runs of equal
        // daily prices.
        if (pWeekDayRates) {
            pBundleRates = bundleWeekDayRates(pBundleRate, pDays, pChannelID);
        } else {
            pBundleRates = bundleRates(pBundleRate, pDays, pChannelID);
        }
        List<BundleMessage> pTempBundleRates = new List<BundleMessage>();
        int maxDays = RateRule.getMaxDays(pChannelID);
        // When maxDays is 0 or less there is no window, and the bundles are returned as built.
        if (maxDays > 0) {
            for (int i = 0; i < pBundleRates.Count; i++) {
                // Bundles starting after today + maxDays are dropped. Bundles that cross that date
                // are cut at it.
                if (pBundleRates[i].StartDate > DateTime.Today.AddDays(maxDays)) {
                    continue;
                }
                // Example: with maxDays 365, a bundle ending 400 days from today gets EndDate
                // today + 365.
                if (pBundleRates[i].EndDate > DateTime.Today.AddDays(maxDays)) {
                    pRateBundle = pBundleRates[i];
                    pRateBundle.EndDate = DateTime.Today.AddDays(maxDays);
                    // For this channel a range is sent in pieces covering at most 361 days each,
                    // StartDate through StartDate + 360.
                    if (pChannelID == (int)SdlDB.ChannelID.ShDotEU) {
                        DateTime pTempEndDate = pRateBundle.EndDate;
                        // Example: a cut bundle spanning 500 days after its start gives StartDate
                        // to StartDate + 360 first, then StartDate + 361 to the end, which is 140
                        // days.
                        while ((pTempEndDate - pRateBundle.StartDate).Days > 360) {
                            pRateBundle.EndDate = pRateBundle.StartDate.AddDays(360);
                            // Each full piece is added, and the next piece starts the day after
                            // it.
                            pTempBundleRates.Add(pRateBundle);
                            pRateBundle.StartDate = pRateBundle.EndDate.AddDays(1);
                        }
                        // The remainder up to the cut date is added when it holds at least one
                        // day.
                        if ((pTempEndDate - pRateBundle.StartDate).Days >= 0) {
                            pRateBundle.EndDate = pTempEndDate;
                            pTempBundleRates.Add(pRateBundle);
                        }
                    } else {
                        pTempBundleRates.Add(pRateBundle);
                    }
                    continue;
                }
                // Splits an uncut bundle that is longer than 360 days in the same way. A remainder
                // that starts after EndDate is not added.
                if (pChannelID == (int)SdlDB.ChannelID.ShDotEU && (pBundleRates[i].EndDate - pBundleRates[i].StartDate).Days > 360) {
                    pRateBundle = pBundleRates[i];
                    while ((pBundleRates[i].EndDate - pRateBundle.StartDate).Days > 360) {
                        pRateBundle.EndDate = pRateBundle.StartDate.AddDays(360);
                        pTempBundleRates.Add(pRateBundle);
                        pRateBundle.StartDate = pRateBundle.EndDate.AddDays(1);
                    }

                    if ((pBundleRates[i].EndDate - pRateBundle.StartDate).Days < 0) {
                        continue;
                    }
                    pRateBundle.EndDate = pBundleRates[i].EndDate;
                    pTempBundleRates.Add(pRateBundle);
                    continue;
                }
                // Bundles that fit the window are kept as built.
                pTempBundleRates.Add(pBundleRates[i]);
            }
        }
        else {
            pTempBundleRates = pBundleRates;
        }
        return pTempBundleRates;
    }

    /// <summary>
    /// Turns a per-person rate into sliding columns. Each occupancy price for a day equals that
    /// day's per-adult price.
    /// </summary>
    private static void convertPPRateToSliding(ref BundleMessage rate, int pDays) {
        // Setting RateType to Sliding makes the check in bundleRates skip this conversion for
        // later days and extras.
        rate.RateType = (int)SdlDB.RateTypeConsts.Sliding;
        // New arrays sized to pDays replace the sliding columns, dropping any earlier values. Each
        // starts at zero, so += copies mAdultpp, which must hold at least pDays entries.
        rate.mSingle = new decimal[pDays];
        rate.mSharing = new decimal[pDays];
        rate.mExtraAdult = new decimal[pDays];
        rate.mAdult4 = new decimal[pDays]; 
        rate.mAdult5 = new decimal[pDays]; 
        rate.mAdult6 = new decimal[pDays]; 
        rate.mAdult7 = new decimal[pDays]; 
        rate.mAdult8 = new decimal[pDays]; 
        rate.mAdult9p = new decimal[pDays]; 
        for (int i = 0; i < pDays; i++) {
            rate.mSingle[i] += rate.mAdultpp[i];
            rate.mSharing[i] += rate.mAdultpp[i];
            rate.mExtraAdult[i] += rate.mAdultpp[i];
            rate.mAdult4[i] += rate.mAdultpp[i];
            rate.mAdult5[i] += rate.mAdultpp[i];
            rate.mAdult6[i] += rate.mAdultpp[i];
            rate.mAdult7[i] += rate.mAdultpp[i];
            rate.mAdult8[i] += rate.mAdultpp[i];
            rate.mAdult9p[i] += rate.mAdultpp[i];
        }
    }

    /// <summary>
    /// Groups days by weekday. Each WeekDayRates entry holds one price and the weekdays that carry
    /// it. A bundle closes when a weekday already seen comes back with a different price. Sliding
    /// rates are not handled and give an empty list.
    /// </summary>
    private static List<BundleMessage> bundleWeekDayRates(BundleMessage pRate, int pDays, int pChannelID) {
        // True means the next priced day opens a bundle.
        bool newBundle = true;
        // The last priced day seen, used to close the open bundle after the loop.
        int lastDay = -1;
        List<BundleMessage> pBundleRates = new List<BundleMessage>();
        if (pRate.RateType == (int)SdlDB.RateTypeConsts.Sliding) {
            return pBundleRates;
        }
        BundleMessage pBundleRate = new BundleMessage();
        pBundleRate.StartDate = pRate.StartDate;
        DateTime startDate = pRate.StartDate;
        // Day i is the i-th day from the range start and indexes the day arrays directly.
        for (int i = 0; i < pDays; i++) {
            // Past days and days with a zero price are skipped and never open or extend a bundle.
            if (startDate.AddDays(i).Date < DateTime.Today.Date) {
                continue;
            }
            switch (pRate.RateType) {
                case (int)SdlDB.RateTypeConsts.Rack: {
                        if (pRate.mUnit[i] == 0) {
                            continue;
                        }
                        break;
                    }
                case (int)SdlDB.RateTypeConsts.PP: {
                        if (pRate.mAdultpp[i] == 0) {
                            continue;
                        }
                        break;
                    }
                case (int)SdlDB.RateTypeConsts.Sliding: {
                        if (pRate.mSingle[i] == 0 && pRate.mSharing[i] == 0 && pRate.mExtraAdult[i] == 0 && pRate.mAdult4[i] == 0 && pRate.mAdult5[i] == 0 && pRate.mAdult6[i] == 0 && pRate.mAdult7[i] == 0 && pRate.mAdult8[i] == 0) {
                            continue;
                        }
                        break;
                    }
            }
            // This loop repeats for the same day i when a bundle was just closed, so that the day
            // opens the next bundle.
            while (true) {
                if (newBundle) {
                    // Opens with one weekday entry holding day i's price. The entry's weekday is
                    // StartDate plus i, which is the day's own weekday because pRate.StartDate is
                    // the range start.
                    setRateBundleMessage(ref pBundleRate, pRate, i, true);
                    newBundle = false;
                    pBundleRate.StartDate = startDate.AddDays(i);
                    // A bundle opened on the final day is closed at once as a one-day bundle.
                    if (i + 1 >= pDays) {
                        pBundleRate.EndDate = startDate.AddDays(i);
                        pBundleRates.Add(pBundleRate);
                    }
                } else {
                    bool addToWeekDay = false;
                    switch (pRate.RateType) {
                        case (int)SdlDB.RateTypeConsts.Rack: {
                                if (pBundleRate.WeekDayRates != null && pBundleRate.WeekDayRates.Count > 0) {
                                    for (int j = 0; j < pBundleRate.WeekDayRates.Count; j++) {
                                        // Example: Monday at 80 is already listed and day i is a
                                        // Monday at 90. The bundle ends the day before, and the
                                        // loop reopens with this Monday.
                                        if (pBundleRate.WeekDayRates[j].DayOfWeeks.Exists(delegate(DayOfWeek D) { return D == startDate.AddDays(i).DayOfWeek; })) {
                                            addToWeekDay = true;
                                            if (pBundleRate.WeekDayRates[j].Unit != pRate.mUnit[i]) {
                                                // The day's price differs for a weekday already in
                                                // the bundle, so the bundle ends the day before. Day
                                                // i goes to the new bundle.
                                                pBundleRate.EndDate = startDate.AddDays(i - 1);
                                                pBundleRates.Add(pBundleRate);
                                                newBundle = true;
                                                break;
                                            }
                                            // The last day with a matching price closes the bundle
                                            // here.
                                            if (i + 1 >= pDays) {
                                                pBundleRate.EndDate = startDate.AddDays(i);
                                                pBundleRates.Add(pBundleRate);
                                            }
                                            break;
                                        } else {
                                            // This weekday is not listed yet but has the same
                                            // price as an entry, so it joins that entry.
                                            if (pBundleRate.WeekDayRates[j].Unit == pRate.mUnit[i]) {
                                                addToWeekDay = true;
                                                pBundleRate.WeekDayRates[j].DayOfWeeks.Add(startDate.AddDays(i).DayOfWeek);
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (addToWeekDay) {
                                    break;
                                }
                                // A new price for an unseen weekday starts its own entry.
                                if (pBundleRate.WeekDayRates == null || pBundleRate.WeekDayRates.Count <= 0) {
                                    pBundleRate.WeekDayRates = new List<WeekDayRates>();
                                }
                                WeekDayRates pWeekDayRate;
                                // Every field is assigned before use, so the struct needs no
                                // constructor.
                                pWeekDayRate.Unit = pRate.mUnit[i];
                                pWeekDayRate.Adultpp = 0;
                                pWeekDayRate.DayOfWeeks = new List<DayOfWeek>();
                                pWeekDayRate.DayOfWeeks.Add(startDate.AddDays(i).DayOfWeek);
                                pBundleRate.WeekDayRates.Add(pWeekDayRate);
                                break;
                            }
                        // Follows the same rules as Rack, comparing Adultpp instead of Unit.
                        case (int)SdlDB.RateTypeConsts.PP: {
                                if (pBundleRate.WeekDayRates != null && pBundleRate.WeekDayRates.Count > 0) {
                                    for (int j = 0; j < pBundleRate.WeekDayRates.Count; j++) {
                                        if (pBundleRate.WeekDayRates[j].DayOfWeeks.Exists(delegate(DayOfWeek D) { return D == startDate.AddDays(i).DayOfWeek; })) {
                                            addToWeekDay = true;
                                            if (pBundleRate.WeekDayRates[j].Adultpp != pRate.mAdultpp[i]) {
                                                pBundleRate.EndDate = startDate.AddDays(i - 1);
                                                pBundleRates.Add(pBundleRate);
                                                newBundle = true;
                                                break;
                                            }
                                            if (i + 1 >= pDays) {
                                                pBundleRate.EndDate = startDate.AddDays(i);
                                                pBundleRates.Add(pBundleRate);
                                            }
                                            break;
                                        } else {
                                            if (pBundleRate.WeekDayRates[j].Adultpp == pRate.mAdultpp[i]) {
                                                addToWeekDay = true;
                                                pBundleRate.WeekDayRates[j].DayOfWeeks.Add(startDate.AddDays(i).DayOfWeek);
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (!addToWeekDay) {
                                    if (pBundleRate.WeekDayRates == null || pBundleRate.WeekDayRates.Count <= 0) {
                                        pBundleRate.WeekDayRates = new List<WeekDayRates>();
                                    }
                                    WeekDayRates pWeekDayRate;
                                    pWeekDayRate.Unit = 0;
                                    pWeekDayRate.Adultpp = pRate.mAdultpp[i];
                                    pWeekDayRate.DayOfWeeks = new List<DayOfWeek>();
                                    pWeekDayRate.DayOfWeeks.Add(startDate.AddDays(i).DayOfWeek);
                                    pBundleRate.WeekDayRates.Add(pWeekDayRate);
                                }
                                break;
                            }
                    }
                }
                // After a close, the while loop runs again for the same day so that it opens the
                // next bundle. Otherwise the loop exits.
                if (newBundle) {
                    continue;
                }
                break;
            }
            // Records this day only after it has been placed in a bundle.
            lastDay = i;
        }
        // Adds the bundle still open when the loop ends, unless it was already added on the last
        // day. The StartDate comparison detects that case.
        if (!newBundle && (pBundleRates.Count == 0 || pBundleRates[pBundleRates.Count - 1].StartDate != pBundleRate.StartDate)) {
            pBundleRate.EndDate = startDate.AddDays(lastDay);
            pBundleRates.Add(pBundleRate);
        }
        return pBundleRates; 
    }

    /// <summary>
    /// Merges consecutive days with equal prices into one bundle. A bundle ends when the next day
    /// is unpriced (zero or less) or when the price changes. Sliding compares Single through Adult8
    /// and ignores Adult9p.
    /// </summary>
    private static List<BundleMessage> bundleRates(BundleMessage pRate, int pDays, int pChannelID) {
        // newBundle stays true only until the first priced day opens the first bundle. Later
        // bundles reopen through the StartDate checks.
        bool newBundle = true;
        List<BundleMessage> pBundleRates = new List<BundleMessage>();
        BundleMessage pBundleRate = new BundleMessage();
        // StartDate begins at the range start, not MinValue, so the first priced day goes through
        // the newBundle branch.
        pBundleRate.StartDate = pRate.StartDate;
        DateTime startDate = pRate.StartDate;
        for (int i = 0; i < pDays; i++) {
            // Past days are skipped.
            if (startDate.AddDays(i).Date < DateTime.Today.Date) {
                continue;
            }
            switch (pRate.RateType) {
                case (int)SdlDB.RateTypeConsts.Rack: {
                        if (pRate.mUnit[i] == 0) {
                            continue;
                        }
                        break;
                    }
                case (int)SdlDB.RateTypeConsts.PP: {
                        if (pRate.mAdultpp[i] == 0) {
                            continue;
                        }
                        break;
                    }
                case (int)SdlDB.RateTypeConsts.Sliding: {
                        // A Sliding day counts as unpriced only when Single through Adult8 are all
                        // zero. Adult9p is not checked.
                        if (pRate.mSingle[i] == 0 && pRate.mSharing[i] == 0 && pRate.mExtraAdult[i] == 0 && pRate.mAdult4[i] == 0 && pRate.mAdult5[i] == 0 && pRate.mAdult6[i] == 0 && pRate.mAdult7[i] == 0 && pRate.mAdult8[i] == 0) {
                            continue;
                        }
                        break;
                    }
            }
            // A StartDate of MinValue means no bundle is open. It is set again after a bundle
            // closes because the next day was unpriced.
            if (pBundleRate.StartDate == DateTime.MinValue) {
                //! First Day
                setRateBundleMessage(ref pBundleRate, pRate, i, false);
                pBundleRate.StartDate = startDate.AddDays(i);
                if (i + 1 >= pDays) {
                    pBundleRate.EndDate = startDate.AddDays(i);
                    pBundleRates.Add(pBundleRate);
                }
            }
            // newBundle is true only for the first priced day. If the next day is unpriced, the
            // bundle is a single day.
            if (newBundle && i + 1 < pDays) {
                //! Start New Bundle Rate
                setRateBundleMessage(ref pBundleRate, pRate, i, false);
                pBundleRate.StartDate = startDate.AddDays(i);
                newBundle = false;
                switch (pRate.RateType) {
                    case (int)SdlDB.RateTypeConsts.Rack: {
                            if (pRate.mUnit[i + 1] <= 0) {
                                pBundleRate.EndDate = startDate.AddDays(i);
                                pBundleRates.Add(pBundleRate);
                            }
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.PP: {
                            if (pRate.mAdultpp[i + 1] <= 0) {
                                pBundleRate.EndDate = startDate.AddDays(i);
                                pBundleRates.Add(pBundleRate);
                            }
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.Sliding: {
                            if (pRate.mSingle[i + 1] == 0 && pRate.mSharing[i + 1] == 0 && pRate.mExtraAdult[i + 1] == 0 && pRate.mAdult4[i + 1] == 0 && pRate.mAdult5[i + 1] == 0 && pRate.mAdult6[i + 1] == 0 && pRate.mAdult7[i + 1] == 0 && pRate.mAdult8[i + 1] == 0) {
                                pBundleRate.EndDate = startDate.AddDays(i);
                                pBundleRates.Add(pBundleRate);
                            }
                            break;
                        }
                }
            } else {
                // An open bundle compares day i with its price and looks one day ahead.
                switch (pRate.RateType) {
                    case (int)SdlDB.RateTypeConsts.Rack: {
                            if (i + 1 < pDays) {
                                // Example: prices 50, 50, 60, 60. Day 1 matches and day 2 is
                                // priced, so the bundle stays open. Day 2 differs, so the bundle
                                // closes on day 1 and one at 60 opens on day 2. Day 3 matches on
                                // the last day, so the bundle ends there.
                                if (pRate.mUnit[i] == pBundleRate.Unit) {
                                    if (pRate.mUnit[i + 1] <= 0) {
                                        pBundleRate.EndDate = startDate.AddDays(i);
                                        pBundleRates.Add(pBundleRate);
                                        // MinValue marks no open bundle, so the next priced day
                                        // reopens through the first-day branch.
                                        pBundleRate.StartDate = DateTime.MinValue;
                                    }
                                    // Same price and the next day is priced, so the bundle stays
                                    // open.
                                    continue;
                                } else {
                                    // The price changed, so the open bundle ends the day before.
                                    // It is added below and a new bundle is opened at day i.
                                    pBundleRate.EndDate = startDate.AddDays(i - 1);
                                }
                            } else {
                                // On the last day of the range, a matching price extends the open
                                // bundle to this day before it is added below.
                                if (pRate.mUnit[i] == pBundleRate.Unit) {
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                } else {
                                    // On the last day with a changed price, the previous bundle is
                                    // closed and day i becomes a one-day bundle.
                                    if (pDays > 1) {
                                        pBundleRate.EndDate = startDate.AddDays(i - 1);
                                        pBundleRates.Add(pBundleRate);
                                        pBundleRate.StartDate = startDate.AddDays(i);
                                    }
                                    setRateBundleMessage(ref pBundleRate, pRate, i, false);
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                }
                            }
                            // Adds the bundle closed above.
                            pBundleRates.Add(pBundleRate);
                            // Reopens at day i with that day's prices, unless this was the last
                            // day.
                            if (i + 1 < pDays) {
                                pBundleRate.StartDate = startDate.AddDays(i);
                                setRateBundleMessage(ref pBundleRate, pRate, i, false);
                            }
                            break;
                        }
                    // Follows the same steps as Rack, comparing Adultpp.
                    case (int)SdlDB.RateTypeConsts.PP: {
                            if (i + 1 < pDays) {
                                if (pRate.mAdultpp[i] == pBundleRate.Adultpp) {
                                    if (pRate.mAdultpp[i + 1] <= 0) {
                                        pBundleRate.EndDate = startDate.AddDays(i);
                                        pBundleRates.Add(pBundleRate);
                                        pBundleRate.StartDate = DateTime.MinValue;
                                    }
                                    continue;
                                } else {
                                    pBundleRate.EndDate = startDate.AddDays(i - 1);
                                }
                            } else {
                                if (pRate.mAdultpp[i] == pBundleRate.Adultpp) {
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                } else {
                                    if (pDays > 1) {
                                        pBundleRate.EndDate = startDate.AddDays(i - 1);
                                        pBundleRates.Add(pBundleRate);
                                        pBundleRate.StartDate = startDate.AddDays(i);
                                    }
                                    setRateBundleMessage(ref pBundleRate, pRate, i, false);
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                }
                            }
                            pBundleRates.Add(pBundleRate);
                            if (i + 1 < pDays) {
                                pBundleRate.StartDate = startDate.AddDays(i);
                                setRateBundleMessage(ref pBundleRate, pRate, i, false);
                            }
                            break;
                        }
                    // Follows the same steps, comparing Single through Adult8 together.
                    case (int)SdlDB.RateTypeConsts.Sliding: {
                            if (i + 1 < pDays) {
                                if (pRate.mSingle[i] == pBundleRate.Single
                                    && pRate.mSharing[i] == pBundleRate.Sharing
                                    && pRate.mExtraAdult[i] == pBundleRate.ExtraAdult
                                    && pRate.mAdult4[i] == pBundleRate.Adult4
                                    && pRate.mAdult5[i] == pBundleRate.Adult5
                                    && pRate.mAdult6[i] == pBundleRate.Adult6
                                    && pRate.mAdult7[i] == pBundleRate.Adult7
                                    && pRate.mAdult8[i] == pBundleRate.Adult8) {
                                    // The next day counts as unpriced only when all eight columns
                                    // are zero or less.
                                    if (pRate.mSingle[i + 1] <= 0 && pRate.mSharing[i + 1] <= 0 && pRate.mExtraAdult[i + 1] <= 0 && pRate.mAdult4[i + 1] <= 0 && pRate.mAdult5[i + 1] <= 0 && pRate.mAdult6[i + 1] <= 0 && pRate.mAdult7[i + 1] <= 0 && pRate.mAdult8[i + 1] <= 0) {
                                        pBundleRate.EndDate = startDate.AddDays(i);
                                        pBundleRates.Add(pBundleRate);
                                        pBundleRate.StartDate = DateTime.MinValue;
                                    }
                                    continue;
                                } else {
                                    pBundleRate.EndDate = startDate.AddDays(i - 1);
                                }
                            } else {
                                if (pRate.mSingle[i] == pBundleRate.Single
                                    && pRate.mSharing[i] == pBundleRate.Sharing
                                    && pRate.mExtraAdult[i] == pBundleRate.ExtraAdult
                                    && pRate.mAdult4[i] == pBundleRate.Adult4
                                    && pRate.mAdult5[i] == pBundleRate.Adult5
                                    && pRate.mAdult6[i] == pBundleRate.Adult6
                                    && pRate.mAdult7[i] == pBundleRate.Adult7
                                    && pRate.mAdult8[i] == pBundleRate.Adult8) {
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                } else {
                                    if (pDays > 1) {
                                        pBundleRate.EndDate = startDate.AddDays(i - 1);
                                        pBundleRates.Add(pBundleRate);
                                        pBundleRate.StartDate = startDate.AddDays(i);
                                    }
                                    setRateBundleMessage(ref pBundleRate, pRate, i, false);
                                    pBundleRate.EndDate = startDate.AddDays(i);
                                }
                            }
                            pBundleRates.Add(pBundleRate);
                            if (i + 1 < pDays) {
                                pBundleRate.StartDate = startDate.AddDays(i);
                                setRateBundleMessage(ref pBundleRate, pRate, i, false);
                            }
                            break;
                        }
                }
            }
        }
        return pBundleRates;
    }

    /// <summary>
    /// Copies day i's price into the message, either as a weekday entry or as the scalar price.
    /// Sliding always uses the scalars.
    /// </summary>
    private static void setRateBundleMessage(ref BundleMessage message, BundleMessage rate, int i, bool pWeekDayRates) {
        // With the weekday flag, WeekDayRates is replaced by a new list holding only day i, so any
        // earlier entries are dropped.
        switch (rate.RateType) {
            case (int)SdlDB.RateTypeConsts.Rack: {
                    if (pWeekDayRates) {
                        message.WeekDayRates = new List<WeekDayRates>();
                        WeekDayRates weekDayRate;
                        weekDayRate.Unit = rate.mUnit[i];
                        weekDayRate.Adultpp = 0;
                        weekDayRate.DayOfWeeks = new List<DayOfWeek>();
                        weekDayRate.DayOfWeeks.Add(rate.StartDate.AddDays(i).DayOfWeek);
                        message.WeekDayRates.Add(weekDayRate);
                    } else {
                        message.Unit = rate.mUnit[i];
                    }
                    break;
                }
            case (int)SdlDB.RateTypeConsts.PP: {
                    if (pWeekDayRates) {
                        message.WeekDayRates = new List<WeekDayRates>();
                        WeekDayRates weekDayRate;
                        weekDayRate.Unit = 0;
                        weekDayRate.Adultpp = rate.mAdultpp[i];
                        weekDayRate.DayOfWeeks = new List<DayOfWeek>();
                        weekDayRate.DayOfWeeks.Add(rate.StartDate.AddDays(i).DayOfWeek);
                        message.WeekDayRates.Add(weekDayRate);
                    } else {
                        message.Adultpp = rate.mAdultpp[i];
                    }
                    break;
                }
            case (int)SdlDB.RateTypeConsts.Sliding: {
                    message.Single = rate.mSingle[i];
                    message.Sharing = rate.mSharing[i];
                    message.ExtraAdult = rate.mExtraAdult[i];
                    message.Adult4 = rate.mAdult4[i];
                    message.Adult5 = rate.mAdult5[i];
                    message.Adult6 = rate.mAdult6[i];
                    message.Adult7 = rate.mAdult7[i];
                    message.Adult8 = rate.mAdult8[i];
                    message.Adult9p = rate.mAdult9p[i];
                    break;
                }
        }
        // Length-of-stay and closing flags, rate type, room type and venue come from the source on
        // every call.
        message.Closed = rate.Closed;
        message.COA = rate.COA;
        message.COD = rate.COD;
        message.MaxLos = rate.MaxLos;
        message.MinLos = rate.MinLos;
        message.RateType = rate.RateType;
        message.ProductTypeID = rate.ProductTypeID;
        message.VenueID = rate.VenueID;
    }
    
    /// <summary>
    /// Starts a bundle from one month row, or appends that month's days to an open bundle. On a new
    /// bundle the month is cut at today. On an append it is cut to fit pMaxDays.
    /// </summary>
    private static void setRateBundleMessage(ref BundleMessage message, RateValues pRate, bool pNewBundle, int pMaxDays) {
        // The first slot of the month row to take. It moves only when a new bundle's month has
        // already begun.
        int startIndex = 0;
        // The real month length, so the trailing unused slots of the 31 are never taken.
        int daysInMonth = DateTime.DaysInMonth(pRate.mYear, pRate.mMonth);
        if (!pNewBundle) {
            // Trims the appended month to the days still allowed. Example: the span is already 58
            // days and pMaxDays is 60, so only 2 days of this month are appended.
            if ((message.EndDate.AddDays(daysInMonth) - message.StartDate).Days > pMaxDays) {
                daysInMonth = pMaxDays - (message.EndDate - message.StartDate).Days;
            } 
        } else {
            message.StartDate = new DateTime(pRate.mYear, pRate.mMonth, 1);
            if (message.StartDate.Date < DateTime.Today.Date) {
                message.StartDate = DateTime.Today.Date;
                // A month that has already started is cut at today. Example: today is 10 Mar, so
                // startIndex is 9, 31 - 9 leaves 22 days, and StartDate becomes 10 Mar.
                startIndex = (DateTime.Today.Date - new DateTime(pRate.mYear, pRate.mMonth, 1)).Days;
                daysInMonth = daysInMonth - startIndex;
            }
        }
        // Appends only when at least one day fits and the span stays within pMaxDays. Otherwise
        // the bundle is left unchanged.
        if (pNewBundle || ((message.EndDate.AddDays(daysInMonth) - message.StartDate).Days <= pMaxDays && daysInMonth > 0)) {
            if (pNewBundle) {
                // A new bundle takes its identity fields from its first month row, and appended
                // months do not change them.
                message.RateType = pRate.mRateType;
                message.ProductTypeID = pRate.mProductTypeID;
                message.RateNameID = pRate.mRateNameID;
                message.VenueID = pRate.mVenueID;
                message.ChannelID = pRate.mChannelID;
                message.IsPackage = pRate.mIsPackage;
                switch (pRate.mRateType) {
                    case (int)SdlDB.RateTypeConsts.Rack:
                        message.mUnit = new decimal[daysInMonth];
                        // For a full 31-day slice the stored array itself is assigned rather than
                        // copied. The bundle and the RateValues then share one array, so writing
                        // to either changes both.
                        if (daysInMonth != 31) {
                            for (int i = 0; i < daysInMonth; i++) {
                                message.mUnit[i] = pRate.mUnit[i + startIndex];
                            }
                        } else {
                            message.mUnit = pRate.mUnit;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.PP:
                        message.mAdultpp = new decimal[daysInMonth];
                        if (daysInMonth != 31) {
                            for (int i = 0; i < daysInMonth; i++) {
                                message.mAdultpp[i] = pRate.mAdultpp[i + startIndex];
                            }
                        } else {
                            message.mAdultpp = pRate.mAdultpp;
                        }
                        break;
                    case (int)SdlDB.RateTypeConsts.Sliding:
                        message.mSingle = new decimal[daysInMonth];
                        message.mSharing = new decimal[daysInMonth];
                        message.mExtraAdult = new decimal[daysInMonth];
                        message.mAdult4 = new decimal[daysInMonth];
                        message.mAdult5 = new decimal[daysInMonth];
                        message.mAdult6 = new decimal[daysInMonth];
                        message.mAdult7 = new decimal[daysInMonth];
                        message.mAdult8 = new decimal[daysInMonth];
                        message.mAdult9p = new decimal[daysInMonth];
                        if (daysInMonth != 31) {
                            for (int i = 0; i < daysInMonth; i++) {
                                message.mSingle[i] = pRate.mSingle[i + startIndex];
                                message.mSharing[i] = pRate.mSharing[i + startIndex];
                                message.mExtraAdult[i] = pRate.mExtraAdult[i + startIndex];
                                message.mAdult4[i] = pRate.mAdult4[i + startIndex];
                                message.mAdult5[i] = pRate.mAdult5[i + startIndex];
                                message.mAdult6[i] = pRate.mAdult6[i + startIndex];
                                message.mAdult7[i] = pRate.mAdult7[i + startIndex];
                                message.mAdult8[i] = pRate.mAdult8[i + startIndex];
                                message.mAdult9p[i] = pRate.mAdult9p[i + startIndex];
                            }
                        } else {
                            message.mSingle = pRate.mSingle;
                            message.mSharing = pRate.mSharing;
                            message.mExtraAdult = pRate.mExtraAdult;
                            message.mAdult4 = pRate.mAdult4;
                            message.mAdult5 = pRate.mAdult5;
                            message.mAdult6 = pRate.mAdult6;
                            message.mAdult7 = pRate.mAdult7;
                            message.mAdult8 = pRate.mAdult8;
                            message.mAdult9p = pRate.mAdult9p;
                        }
                        break;
                }
            } else {
                // Appending builds a longer array, copies the old days into it, then adds the new
                // month's first daysInMonth days.
                switch (pRate.mRateType) {
                    case (int)SdlDB.RateTypeConsts.Rack: {
                            // Example: a 31-day January bundle plus 28 February days makes a
                            // 59-slot array, with February in slots 31 to 58.
                            decimal[] tempUnit = new decimal[message.mUnit.Length + daysInMonth];
                            decimal[] mUnit = new decimal[daysInMonth];
                            if (daysInMonth != 31) {
                                for (int i = 0; i < daysInMonth; i++) {
                                    mUnit[i] = pRate.mUnit[i];
                                }
                            } else {
                                // A full 31-day month is taken by reference here, but Array.Copy
                                // below copies its values into the new array, so nothing is shared
                                // after the append.
                                mUnit = pRate.mUnit;
                            }
                            Array.Copy(message.mUnit, 0, tempUnit, 0, message.mUnit.Length);
                            Array.Copy(mUnit, 0, tempUnit, message.mUnit.Length, mUnit.Length);
                            message.mUnit = tempUnit;                            
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.PP: {
                            // PP appends the same way, using mAdultpp.
                            decimal[] tempAdultpp = new decimal[message.mAdultpp.Length + daysInMonth];
                            decimal[] mAdultpp = new decimal[daysInMonth];
                            if (daysInMonth != 31) {
                                for (int i = 0; i < daysInMonth; i++) {
                                    mAdultpp[i] = pRate.mAdultpp[i];
                                }
                            } else {
                                mAdultpp = pRate.mAdultpp;
                            }
                            Array.Copy(message.mAdultpp, 0, tempAdultpp, 0, message.mAdultpp.Length);
                            Array.Copy(mAdultpp, 0, tempAdultpp, message.mAdultpp.Length, mAdultpp.Length);
                            message.mAdultpp = tempAdultpp;                            
                            break;
                        }
                    case (int)SdlDB.RateTypeConsts.Sliding: {
                            decimal[] mSingle = new decimal[daysInMonth];
                            decimal[] mSharing = new decimal[daysInMonth];
                            decimal[] mExtraAdult = new decimal[daysInMonth];
                            decimal[] mAdult4 = new decimal[daysInMonth];
                            decimal[] mAdult5 = new decimal[daysInMonth];
                            decimal[] mAdult6 = new decimal[daysInMonth];
                            decimal[] mAdult7 = new decimal[daysInMonth];
                            decimal[] mAdult8 = new decimal[daysInMonth];
                            decimal[] mAdult9p = new decimal[daysInMonth];
                            if (daysInMonth != 31) {
                                for (int i = 0; i < daysInMonth; i++) {
                                    mSingle[i] = pRate.mSingle[i];
                                    mSharing[i] = pRate.mSharing[i];
                                    mExtraAdult[i] = pRate.mExtraAdult[i];
                                    mAdult4[i] = pRate.mAdult4[i];
                                    mAdult5[i] = pRate.mAdult5[i];
                                    mAdult6[i] = pRate.mAdult6[i];
                                    mAdult7[i] = pRate.mAdult7[i];
                                    mAdult8[i] = pRate.mAdult8[i];
                                    mAdult9p[i] = pRate.mAdult9p[i];
                                }
                            } else {
                                mSingle = pRate.mSingle;
                                mSharing = pRate.mSharing;
                                mExtraAdult = pRate.mExtraAdult;
                                mAdult4 = pRate.mAdult4;
                                mAdult5 = pRate.mAdult5;
                                mAdult6 = pRate.mAdult6;
                                mAdult7 = pRate.mAdult7;
                                mAdult8 = pRate.mAdult8;
                                mAdult9p = pRate.mAdult9p;
                            }

                            // Each sliding column is extended the same way.
                            decimal[] tempSingle = new decimal[message.mSingle.Length + daysInMonth];
                            Array.Copy(message.mSingle, 0, tempSingle, 0, message.mSingle.Length);
                            Array.Copy(mSingle, 0, tempSingle, message.mSingle.Length, mSingle.Length);
                            message.mSingle = tempSingle;

                            decimal[] tempSharing = new decimal[message.mSharing.Length + daysInMonth];
                            Array.Copy(message.mSharing, 0, tempSharing, 0, message.mSharing.Length);
                            Array.Copy(mSharing, 0, tempSharing, message.mSharing.Length, mSharing.Length);
                            message.mSharing = tempSharing;

                            decimal[] tempExtraAdult = new decimal[message.mExtraAdult.Length + daysInMonth];
                            Array.Copy(message.mExtraAdult, 0, tempExtraAdult, 0, message.mExtraAdult.Length);
                            Array.Copy(mExtraAdult, 0, tempExtraAdult, message.mExtraAdult.Length, mExtraAdult.Length);
                            message.mExtraAdult = tempExtraAdult;

                            decimal[] tempAdult4 = new decimal[message.mAdult4.Length + daysInMonth];
                            Array.Copy(message.mAdult4, 0, tempAdult4, 0, message.mAdult4.Length);
                            Array.Copy(mAdult4, 0, tempAdult4, message.mAdult4.Length, mAdult4.Length);
                            message.mAdult4 = tempAdult4;

                            decimal[] tempAdult5 = new decimal[message.mAdult5.Length + daysInMonth];
                            Array.Copy(message.mAdult5, 0, tempAdult5, 0, message.mAdult5.Length);
                            Array.Copy(mAdult5, 0, tempAdult5, message.mAdult5.Length, mAdult5.Length);
                            message.mAdult5 = tempAdult5;

                            decimal[] tempAdult6 = new decimal[message.mAdult6.Length + daysInMonth];
                            Array.Copy(message.mAdult6, 0, tempAdult6, 0, message.mAdult6.Length);
                            Array.Copy(mAdult6, 0, tempAdult6, message.mAdult6.Length, mAdult6.Length);
                            message.mAdult6 = tempAdult6;

                            decimal[] tempAdult7 = new decimal[message.mAdult7.Length + daysInMonth];
                            Array.Copy(message.mAdult7, 0, tempAdult7, 0, message.mAdult7.Length);
                            Array.Copy(mAdult7, 0, tempAdult7, message.mAdult7.Length, mAdult7.Length);
                            message.mAdult7 = tempAdult7;

                            decimal[] tempAdult8 = new decimal[message.mAdult8.Length + daysInMonth];
                            Array.Copy(message.mAdult8, 0, tempAdult8, 0, message.mAdult8.Length);
                            Array.Copy(mAdult8, 0, tempAdult8, message.mAdult8.Length, mAdult8.Length);
                            message.mAdult8 = tempAdult8;

                            decimal[] tempAdult9p = new decimal[message.mAdult9p.Length + daysInMonth];
                            Array.Copy(message.mAdult9p, 0, tempAdult9p, 0, message.mAdult9p.Length);
                            Array.Copy(mAdult9p, 0, tempAdult9p, message.mAdult9p.Length, mAdult9p.Length);
                            message.mAdult9p = tempAdult9p;
                            break;
                        }
                }
            }
            // A bundle starting on the 1st ends on day daysInMonth of this month. That is the
            // month end, or the trimmed day when fewer days were appended.
            if (startIndex == 0) {
                // Example: appending a February of 28 days leaves daysInMonth at 28, so EndDate
                // becomes the 28th.
                message.EndDate = new DateTime(pRate.mYear, pRate.mMonth, daysInMonth);
            }    
            else {
                // A bundle opened mid-month ends daysInMonth - 1 days after its start. Example:
                // start 10 Mar with 22 days ends on 31 Mar.
                message.EndDate = message.StartDate.AddDays(daysInMonth - 1);
            }
        }
    }

    /// <summary>
    /// Copies pLength days starting at pIndex. Array.Copy throws if pIndex + pLength is past the
    /// source array's end.
    /// </summary>
    public static void setRateBundleMessage(ref BundleMessage message, BundleMessage pRate, int pIndex, int pLength) {
        // Unlike the other overloads, this one sets RateNameID and IsPackage. It leaves
        // ProductTypeID, the dates and the restriction fields for the caller to set.
        switch (pRate.RateType) {
            case (int)SdlDB.RateTypeConsts.Rack: {
                        message.mUnit = new decimal[pLength];
                        // Example: pIndex 5 and pLength 3 copy source days 5, 6 and 7 into slots 0
                        // to 2.
                        Array.Copy(pRate.mUnit, pIndex, message.mUnit, 0, pLength);
                        break;
                    }
            case (int)SdlDB.RateTypeConsts.PP: {
                        message.mAdultpp = new decimal[pLength];
                        Array.Copy(pRate.mAdultpp, pIndex, message.mAdultpp, 0, pLength);
                        break;
                    }
            case (int)SdlDB.RateTypeConsts.Sliding: {
                        message.mSingle = new decimal[pLength];
                        message.mSharing = new decimal[pLength];
                        message.mExtraAdult = new decimal[pLength];
                        message.mAdult4 = new decimal[pLength];
                        message.mAdult5 = new decimal[pLength];
                        message.mAdult6 = new decimal[pLength];
                        message.mAdult7 = new decimal[pLength];
                        message.mAdult8 = new decimal[pLength];
                        message.mAdult9p = new decimal[pLength];
                        Array.Copy(pRate.mSingle, pIndex, message.mSingle, 0, pLength);
                        Array.Copy(pRate.mSharing, pIndex, message.mSharing, 0, pLength);
                        Array.Copy(pRate.mExtraAdult, pIndex, message.mExtraAdult, 0, pLength);
                        Array.Copy(pRate.mAdult4, pIndex, message.mAdult4, 0, pLength);
                        Array.Copy(pRate.mAdult5, pIndex, message.mAdult5, 0, pLength);
                        Array.Copy(pRate.mAdult6, pIndex, message.mAdult6, 0, pLength);
                        Array.Copy(pRate.mAdult7, pIndex, message.mAdult7, 0, pLength);
                        Array.Copy(pRate.mAdult8, pIndex, message.mAdult8, 0, pLength);
                        Array.Copy(pRate.mAdult9p, pIndex, message.mAdult9p, 0, pLength);
                        break;
                    }
        }
        message.RateType = pRate.RateType;
        message.VenueID = pRate.VenueID;
        message.RateNameID = pRate.RateNameID;
        message.IsPackage = pRate.IsPackage;
    }

    
	
	}
}
