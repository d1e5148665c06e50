/*
 * Declares the fields, default values and nested data structs and enums of SdlReservation. It also
 * holds static helpers for billing checks, the web-updated flag, availability bundling and contact
 * names. AccountInvoiced first calls MasterPays to decide whether to look at the reservation's own
 * invoices or at those of the active reservations grouped under it. bundleReservations merges
 * adjacent availStruct entries of the same product type into one span. bundleAvailability then
 * turns one such span into BundleMessage runs of equal daily availability, using counts from
 * SdlVenues.CountAvailProducts. Each database helper opens and closes its own connection and logs
 * failures through SdlDB.WriteLog.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Timers;


using System.Management;

#endregion

namespace LANREVO
{
    public partial class SdlReservation
    {
        #region Properties

        /// <summary>
        /// No field starts as null. IDs start at -1, text at an empty string and collections as
        /// empty lists, so a new reservation has no null members to guard against.
        /// </summary>
        private List<SdlAccount.AccountInfo> mAccountInfos = new List<SdlAccount.AccountInfo>();
        private List<AddOn> mAddOns = new List<AddOn>();
        private string mReservationText1 = "";
        private string mReservationText2 = "";
        private string mReservationText3 = "";
        private string mReservationText4 = "";
        private int mHeld_UserID = -1;
        private string mReferral = "";
        private int mCRS_GlobalGroupID = -1;
        private int mRow_ReservationID = -1;
        private int mReservationID = -1;
        private int mVenueID = -1;
        private int mProductID = -1;
        private int mChannelID = -1;
        private int mGroupFolio = -1;
        private string mPayByName = "";
        private string mBookedByName = "";
        private string mBookedByTell = "";
        private string mBookedByEmail = "";
        private string mBookedByContactPerson = "";
        private int mPayByID = -1;
        private string mRemarks = "";
        private string mWebResNumber = "";
        private string mRoomReservationID = "";
        private string mRateName = "";
        private int mRateNameID = -1;
        private string mVoucher = "";
        private string mSourceCode = "";
        private string mMarketCode = "";
        /// <summary>
        /// Dates default to the moment of construction. The exceptions are mUploadedBookingCom and
        /// mLastModified, which start at DateTime.MinValue, and the payment bank dates, which start
        /// at today with no time part.
        /// </summary>
        private DateTime mDateArrival = DateTime.Now;
        private DateTime mDateDeparture = DateTime.Now;
        private string mLocalGroundHandler = "";
        private string mInternationalGroundHandler = "";
        private DateTime mCancelAmendedDate = DateTime.Now;
        private int mCancelAmendedUserID = -1;
        private int mProductTypeID = -1;
        private string mProductTypeName = "";
        private string mCreatedBy = "";
        private DateTime mCreatedOn = DateTime.Now;
        private string mGroupName = "";
        /// <summary>
        /// Arrival and departure times are held as text rather than as part of the DateTime fields.
        /// </summary>
        private string mTimeArive = "12:00";
        private string mTimeDepart = "10:30";
        private int mCRS_GroupID = -1;
        private DateTime mUploadedBookingCom = DateTime.MinValue;
        private string mBookingComMarketCode = string.Empty;
        private ArrayList mRateDetails = new ArrayList();
        private bool mIsActive = true;
        private int mCRSContactID = -1;
        private int mPMSContactID = -1;
        private bool mChargeMasterRoom = true;
        private decimal mPayment1Amount = 0.00M;
        private DateTime mPayment1BankDate = DateTime.Today;
        private string mPayment1Type = "";
        private decimal mPayment2Amount = 0.00M;
        private DateTime mPayment2BankDate = DateTime.Today;
        private string mPayment2Type = "";
        private string mCancelReason = "";
        private string mCancelUser = "";
        private int mFromVenueID = -1;
        private int mFromChannelID = -1;
        private int mAccountID = -1;
        private string mVCSReference = "";
        private string mConfirmation = "";
        private string mHotelCode = "";
        private DateTime mLastModified = DateTime.MinValue;

        #endregion

        #region Structs & Enums

        [Serializable]
        public struct AddOn
        {
            public string name;
            public int nights;
            public int persons;
            public int price_mode;
            public decimal price_per_unit;
            public decimal totalprice;
            public int type;
            public int productID;
            public DateTime EffectiveDate;
        }

        private struct BillingAccountDetails
        {
            public decimal Balance;
            public string Name;
            public bool IsAllInvoiced;
            public int Row_ReservationID;
        }

        /// <summary>
        /// In this file, bundleAvailability fills only TypeCount, StartDate, EndDate and
        /// ProductTypeID. The price fields keep zero and the arrays stay null there. StartDate and
        /// EndDate are both inclusive days.
        /// </summary>
        public struct BundleMessage
        {
            public int TypeCount;
            public bool Closed;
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
            public DateTime StartDate;
            public DateTime EndDate;
            public int RateType;
            public int ProductTypeID;
            public int VenueID;
        }

        [Serializable]
        public struct CalndrBooking
        {
            public int Row_ReservationID;
            public int ProductID;
            public int CRSContactID;
            public int CRS_GroupID;
            public int GroupFolio;
            public int VenueID;
            public int CRS_GlobalGroupID;
            public int ReservationStatusID;
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public DateTime CancelAmendedDate;
            public string GroupName;
            public string CancelUser;
            public string CancelReason;
            public bool CRS_MustBeCanceled;
            public bool WebUpdated;
            public bool IsActive;
            public bool IsTempStorage;
            public CalndrContact[] Contacts;
        }

        [Serializable]
        public struct CalndrContact
        {
            public int Row_ContactID;
            public string FirstName;
            public string LastName;
        }

        [Serializable]
        public struct CancelledRes
        {
            public int Folio;
            public string Guest;
            public string Product;
            public DateTime Arrival;
            public DateTime Departure;
            public DateTime CancelDate;
            public string CancelReason;
            public string CancelledUser;
            public string Venue;
        }

        public struct CommDetails
        {
            public bool CommissionDeducted;
            public float CommissionPerc;
            public decimal CommissionAmount;
        }

        [Serializable]
        public struct GroupReserStatus
        {
            public int Folio;
            public int ReservationStatusID;
            public bool IsActive;
        }

        [Serializable]
        public struct HeldRes
        {
            public int Folio;
            public string Venue;
            public string Guest;
            public string Product;
            public string Group;
            public string HeldBy;
            public DateTime HeldFrom;
            public DateTime Arrival;
            public DateTime Departure;
        }

        public struct Inventory
        {
            public DateTime EffectiveDate;
            public int Physical;
            public int DefinitiveAvailability;
            public int TentativeAvailability;
            public int DefinitiveSold;
            public int TentativeSold;
            public int OutOfOrder;
        }

        public struct MyAllocatorQuery
        {
            public string UpdateID;
            public string HotelCode;
        }

        public struct ReservationContacts
        {
            public int ContactID;
            public int Row_ReservationID;
            public string Nationality;
        }

        [Serializable]
        public struct SearchResult
        {
            public int VenueID;
            public string VenueName;
            public string FirstName;
            public string LastName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string ProductTypeName;
            public string GroupName;
            public int Row_ReservationID;
            public int ReservationID;
            public int CRS_GroupID;
            public string BookedBy;
            public decimal TotalPayments;
            public decimal TotalAccommodation;
            public decimal TotalExtras;
            public bool IsActive;
            public DateTime CancelDate;
            public string CancelReason;
            public string CancelledUser;
            public int StatusID;
        }

        /// <summary>
        /// Members have implicit values, None being 0 up to GroupActiveOut being 3. Reordering them
        /// changes any value stored as a number.
        /// </summary>
        public enum StatusChangeAllowed
        {
            None,
            Allowed,
            ActiveOut,
            GroupActiveOut
        }

        /// <summary>
        /// Implicit values run from In1 as 0 to HostelWorld as 13. Appending a member keeps the
        /// existing numbers, while inserting one shifts every later value.
        /// </summary>
        public enum SyncType
        {
            In1,
            eRes,
            Staah,
            SiteMinder,
            BookingCom,
            NBridge,
            Expedia,
            TripAdvisor,
            Agoda,
            BookingSuite,
            Sabre,
            MyAllocator,
            TravelBook,
            HostelWorld
        }

        [Serializable]
        public struct TempStorage
        {
            public int Folio;
            public string Guest;
            public string Product;
            public DateTime Arrival;
            public DateTime Departure;
            public string Venue;
        }

        /// <summary>
        /// bundleReservations reads ProductTypeID and DateDeparture and carries every other field
        /// from the first entry of a run. bundleAvailability uses DateArrival, DateDeparture,
        /// VenueID and ProductTypeID.
        /// </summary>
        public struct availStruct
        {
            public int AvailabilityID;
            public int ProductID;
            public int VenueID;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public int BookingLimit;
            public int ProductTypeID;
            public DateTime OrigDateArrival;
            public DateTime OrigDateDeparture;
        }

        [Serializable]
        public struct groupInfo
        {
            public int CRS_GlobalGroupID;
            public int CRS_GroupReservationID;
            public int GroupFolio;
            public string GroupName;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public string InternationalGroundHandler;
            public string LocalGroundHandler;
            public int ReservationStatusID;
            public string BookedByName;
            public string BookedByContactPerson;
            public string BookedByTell;
            public string PayByName;
        }

        [Serializable]
        public struct reportInfo
        {
            public int VenueID;
            public int PMSFolio;
            public int CRSFolio;
            public string Room;
            public string RoomType;
            public string GuestName;
            public string BookedBy;
            public string IntTourOp;
            public string PaymentResponsibility;
            public DateTime ArrivalDate;
            public DateTime DepartureDate;
            public string Status;
            public decimal SingleRate;
            public decimal SharingRate;
            public decimal ExtraRate;
            public decimal UnitRate;
            public decimal Child1Rate;
            public decimal Child2Rate;
            public decimal Child3Rate;
            public decimal VatAmount;
            public decimal AccomInclVAT;
            public decimal AccomExclVAT;
            public decimal Extras;
            public decimal Payment1;
            public decimal Payment2;
            public decimal Balance;
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true when at least one uncancelled invoice with a positive InvoiceID exists. If
        /// MasterPays is true for the reservation, only its own invoices count; otherwise the
        /// invoices of every active reservation whose CRS_GroupReservationID equals pRow_ResID
        /// count. pOnAccount chooses between invoices raised to an account and invoices raised to a
        /// contact.
        /// </summary>
        public static bool AccountInvoiced(int pRow_ResID, bool pOnAccount)
        {
            bool mResult = false;
            SqlConnection Conn = SdlDB.newConnection();
            try
            {
                SqlDataReader Rd;
                string SQL;
                string mInResStr = "";

                // This runs a separate query on its own connection before the main one. Any
                // exception it throws is caught below and rethrown as the invoice error.
                if (MasterPays(pRow_ResID))
                {
                    mInResStr = " I.Row_ReservationID = @ResID";
                }
                else
                {
                    mInResStr = " I.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R (NOLOCK) WHERE R.CRS_GroupReservationID=@ResID AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
                }

                SQL = "DECLARE @invoiced AS bit; SET @invoiced = ( SELECT CASE WHEN ((ISNULL((SELECT TOP 1 I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE " + mInResStr + " AND I.Cancel_UserID IS NULL";
                if (pOnAccount)
                {
                    SQL = SQL + " AND I.AccountID IS NOT NULL";
                }
                else
                {
                    SQL = SQL + " AND I.ContactID IS NOT NULL";
                }
                // ISNULL turns "no invoice" into -1, which fails the greater-than-zero test. So no
                // matching invoice yields 0, while an invoice with ID 57 yields 1.
                SQL = SQL + "), -1)) > 0 ) THEN 1 ELSE 0 END ) SELECT @invoiced";
                Conn.Open();
                SqlCommand Cmd = new SqlCommand(SQL, Conn);
                Cmd.Parameters.Add("@ResID", SqlDbType.Int).Value = pRow_ResID;
                Rd = Cmd.ExecuteReader();
                if (Rd.Read()) {
                    mResult = Rd.GetBoolean(0);
                }
                Rd.Close();
                Conn.Close();
            }
            catch (Exception ex)
            {
                Conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get invoice details", ex);
            }
            return mResult;
        }

        /// <summary>
        /// Reports true when the reservation's CRS_GroupReservationID is negative; otherwise it
        /// returns the row's ChargeMasterRoom flag. A NULL group ID becomes 0 and so falls through
        /// to the flag. When no row has that ID, the flag lookup is NULL, GetBoolean cannot read
        /// it, and the wrapped exception is thrown.
        /// </summary>
        public static bool MasterPays(int pRow_ResID)
        {
            bool mResult = true;
            SqlConnection Conn = SdlDB.newConnection();
            try
            {
                string SQL;
                SQL = "DECLARE @mastarPays AS bit; SET @mastarPays = ( SELECT CASE WHEN ((ISNULL((SELECT R.CRS_GroupReservationID FROM SdReservations AS R (NOLOCK) WHERE R.Row_ReservationID = @ResID), 0)) < 0 ) THEN 1 ELSE (SELECT R.ChargeMasterRoom FROM SdReservations AS R (NOLOCK) WHERE R.Row_ReservationID = @ResID) END ) SELECT @mastarPays";
                Conn.Open();
                SqlCommand Cmd = new SqlCommand(SQL, Conn);
                Cmd.Parameters.Add("@ResID", SqlDbType.Int).Value = pRow_ResID;
                SqlDataReader Rd = Cmd.ExecuteReader();
                if (Rd.Read())
                {
                    mResult = Rd.GetBoolean(0);
                }
                Rd.Close();
                Conn.Close();
            }
            catch (Exception ex)
            {
                Conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get group details", ex);
            }
            return mResult;
        }

        public static bool SetWebUpdatedToFalse(int row_ResID, int origRow_ResID)
        {
            // Only change the webupdated flag if the user's access level allows it
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // Only an explicit false in the session blocks the update. A missing flag, a
                // missing session or no HTTP context lets it proceed.
                if (HttpContext.Current.Session["MayEditWebUpdated"] != null && Convert.ToBoolean(HttpContext.Current.Session["MayEditWebUpdated"]) == false)
                {
                    return false;
                }
            }

            // Both IDs share one IN list, so a single positive ID is enough. The result is true
            // when at least one row was updated.
            if (row_ResID <= 0 && origRow_ResID <= 0)
            {
                return false;
            }
            bool mResult = false;
            SqlConnection Conn = SdlDB.newConnection();
            try
            {
                string SQL = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(false) + ",LastSaved=@LastSaved" + " WHERE Row_ReservationID IN (" + row_ResID + "," + origRow_ResID + ")";
                Conn.Open();
                SqlCommand Cmd = new SqlCommand(SQL, Conn);
                // LastSaved takes the local clock of the process running this code, not the
                // database clock.
                Cmd.Parameters.Add("@LastSaved", SqlDbType.DateTime).Value = DateTime.Now;
                mResult = (Cmd.ExecuteNonQuery() > 0);
                Conn.Close();

            }
            catch (Exception ex)
            {
                // Failures here are logged and reported as false instead of being rethrown.
                Conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return mResult;
        }

        /// <summary>
        /// Merges runs of adjacent entries that share a ProductTypeID into one entry, which ends at
        /// the latest departure in the run. Only neighbours are compared, so equal types separated
        /// by another type stay apart. Example: [type 1 from day 1 to day 3, type 1 to day 5, type
        /// 2 from day 4 to day 6] gives [type 1 from day 1 to day 5, type 2 from day 4 to day 6]. A
        /// null or empty input gives an empty list.
        /// </summary>
        public static List<availStruct> bundleReservations(List<availStruct> pReservations)
        {
            int ProductTypeID = -1;
            bool mFind = true;
            List<availStruct> bundledReservations = new List<availStruct>();

            if (pReservations != null && pReservations.Count > 0)
            {
                // availStruct is a struct, so mRes is a copy. Widening its departure never changes
                // the entries in pReservations.
                availStruct mRes = new availStruct();

                for (int i = 0; i < pReservations.Count; i++)
                {
                    if (mFind == true) //set first reservation
                    {
                        mRes = new availStruct();
                        mRes = pReservations[i];
                        mFind = false;
                    }

                    // The last entry always closes the current run, whatever its type.
                    if (i + 1 >= pReservations.Count) //make sure we will not exceed the array's bounds
                    {
                        mFind = true;
                    }
                    else
                    {
                        ProductTypeID = pReservations[i + 1].ProductTypeID;

                        if (mRes.ProductTypeID != ProductTypeID)
                        {
                            mFind = true;
                        }
                    }

                    // A finished run is added without looking ahead, so the departure update below
                    // is skipped for it.
                    if (mFind == true) //add finished reservation
                    {
                        bundledReservations.Add(mRes);
                        continue;
                    }

                    // The next entry has the same type here, so the run's departure grows to the
                    // later of the two. Arrival and all other fields remain those of the run's
                    // first entry.
                    if (mRes.DateDeparture < pReservations[i + 1].DateDeparture)
                    {
                        mRes.DateDeparture = pReservations[i + 1].DateDeparture;
                    }
                }
            }
            return bundledReservations;
        }

        /// <summary>
        /// Splits the span of pRes into consecutive runs of days with the same available count,
        /// each emitted as a BundleMessage. Example: arriving on day D with counts [2, 2, 3] gives
        /// D to D+1 with 2, then D+2 to D+2 with 3; counts [2, 2] give a single message, D to D+1
        /// with 2. An arrival beyond today plus pMaxDays, or an empty count list, gives an empty
        /// list.
        /// </summary>
        public static List<BundleMessage> bundleAvailability(availStruct pRes, int pChannelID, int pMaxDays = 0)
        {
            // A pMaxDays of 0 means the channel's own limit from RateRule.getMaxDays is used.
            if (pMaxDays == 0) {
                pMaxDays = RateRule.getMaxDays(pChannelID);
            }
            List<BundleMessage> bundledAvailability = new List<BundleMessage>();

            // Check if availRequest has dates exceeding max allowed days
            if (pRes.DateArrival > DateTime.Today.AddDays(pMaxDays))
            {
                return bundledAvailability;
            }

            BundleMessage mAvailabilityMsg = new BundleMessage();
            bool mFirstTime = true;
            List<int> mCounts = new List<int>();

            // Departures beyond the horizon are cut to today plus pMaxDays, so the counts stop
            // there.
            if (pRes.DateDeparture > DateTime.Today.AddDays(pMaxDays))
            {
                mCounts = SdlVenues.CountAvailProducts(pRes.DateArrival, DateTime.Today.AddDays(pMaxDays), pRes.VenueID, pRes.ProductTypeID, pChannelID);
            }
            else
            {
                mCounts = SdlVenues.CountAvailProducts(pRes.DateArrival, pRes.DateDeparture, pRes.VenueID, pRes.ProductTypeID, pChannelID);
            }

            if (mCounts.Count <= 0)
            {
                return bundledAvailability;
            }
            // Count i is treated as the figure for DateArrival plus i days.
            for (int i = 0; i < mCounts.Count; i++)
            {
                // Days before today are skipped, so the first run can start later than the arrival
                // date, and an entirely past span yields no messages.
                if (pRes.DateArrival.AddDays(i).Date < DateTime.Today.Date)
                    continue;

                int mCount = mCounts[i];
                // Negative counts are reported as 0.
                if (mCount < 0)
                {
                    mCount = 0;
                }

                // The first day not in the past opens the run. If it is also the final day, its
                // one-day message is emitted here and nothing else follows.
                if (mFirstTime == true)
                {
                    mAvailabilityMsg.TypeCount = mCount;
                    mAvailabilityMsg.StartDate = pRes.DateArrival.AddDays(i);
                    mFirstTime = false;

                    if (i + 1 >= mCounts.Count) // only one available and the last one too
                    {
                        mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i);
                        mAvailabilityMsg.ProductTypeID = pRes.ProductTypeID;
                        bundledAvailability.Add(mAvailabilityMsg);
                    }

                    continue;
                }

                // On the final day, the open run is always emitted. If the count changed, the run
                // ending the day before is emitted first and this day becomes a one-day run, which
                // the shared code below then emits. If the count is equal, the run simply extends
                // to this day.
                if (i + 1 >= mCounts.Count) // last one will always trigger a new message
                {
                    if (mAvailabilityMsg.TypeCount != mCount)
                    {
                        mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i - 1);
                        mAvailabilityMsg.ProductTypeID = pRes.ProductTypeID;
                        bundledAvailability.Add(mAvailabilityMsg);

                        mAvailabilityMsg.TypeCount = mCount;
                        mAvailabilityMsg.StartDate = pRes.DateArrival.AddDays(i);
                        mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i);
                    }
                    else
                    {
                        mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i);
                    }
                }
                else if (pChannelID == 512 && (pRes.DateArrival.AddDays(i - 1) - mAvailabilityMsg.StartDate).Days > 360)
                {
                    // For channel 512 only, a run whose span from StartDate to the previous day
                    // exceeds 360 days is closed at the previous day, even though the count has
                    // not changed.
                    mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i - 1);
                }
                else if (mAvailabilityMsg.TypeCount == mCount)
                {
                    // An unchanged count extends the current run without emitting anything.
                    continue;
                }
                else
                {
                    // A changed count closes the current run at the previous day.
                    mAvailabilityMsg.EndDate = pRes.DateArrival.AddDays(i - 1);
                }

                // Every closing branch reaches this point. The finished run is emitted and a new
                // run starts on day i with the current count; after the final day, that reset is
                // never used.
                mAvailabilityMsg.ProductTypeID = pRes.ProductTypeID;
                bundledAvailability.Add(mAvailabilityMsg);
                mAvailabilityMsg.StartDate = pRes.DateArrival.AddDays(i);
                mAvailabilityMsg.TypeCount = mCount;
            }
            return bundledAvailability;
        }

        /// <summary>
        /// Returns false for null, for names that are empty once trimmed and stripped of '?', and
        /// for placeholder words. Example: " Guest? " becomes "Guest" and is rejected.
        /// </summary>
        public static bool ValidateContactName(ref string pName)
        {
            if (pName == null)
            {
                return false;
            }
            // The cleaned value is written back through ref even when the method goes on to return
            // false.
            pName = pName.Trim().Replace("?", "");
            if (String.IsNullOrEmpty(pName))
            {
                return false;
            }
            // Placeholder words are matched after lower-casing, so "GUEST" and "LastName" are
            // rejected too.
            if (pName.ToLower() == "guest" || pName.ToLower() == "name" || pName.ToLower() == "firstname" || pName.ToLower() == "lastname")
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
