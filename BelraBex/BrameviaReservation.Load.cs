using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;

namespace BelraBex
{
    /// <summary>
    /// A reservation as the newer classes use it: read over SqlClient (the stay, its guests, rate,
    /// accounts, group and conference), with its own custom rate, agreed nightly amounts and
    /// currency.
    /// </summary>
    public partial class BrameviaReservation
    {
        private const string cNewColumns = "ReservationID,VenueID,ContactID,Other_AccountID,Agent_AccountID,Group_ReservationID,ProductID,RateNameID,ReservationStatusID,"
            + "DateArrival,DateDepart,Adults,Child1,Child2,Child3,WebResNumber,TempStorage,IsActive,Is24Hours,Conf_ReservationID,IsConfRoom,IsConference,ChargeMaster,"
            + "AccomodationTotal,CustomRateID,ForceLongStayRule,ChargeConference,CurrencyNumber,CurrencyRate,GroupName,Remarks";

        /// <summary>The custom rate (SdCustomRates) pricing the stay when RateNameID is Constants.RateNameIDs.CustomRate.</summary>
        public int CustomRateID { get; set; } = -1;
        /// <summary>Tax every night at the long-stay rate, whatever the stay's length.</summary>
        public bool ForceLongStayRule { get; set; }
        /// <summary>Charges of this booking go to its conference reservation.</summary>
        public bool ChargeConference { get; set; }
        /// <summary>The currency the agent was charged in, and its rate; 0 for the venue's own.</summary>
        public int CurrencyNumber { get; set; }
        public decimal CurrencyRate { get; set; }
        /// <summary>Agreed amounts per night (SdReservationRates) that replace the rate table's.</summary>
        public List<ReservationRate> ReservationRates { get; set; }

        public BrameviaReservation()
        {
            initialise();
        }

        public BrameviaReservation(int pResID)
        {
            if (!Load(pResID)) initialise();
        }

        /// <summary>Reads the reservation; false (ReservationID -1) when there is none.</summary>
        public bool Load(int pResID)
        {
            initialise();
            mReservationID = -1;
            if (pResID <= 0) return false;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT " + cNewColumns + " FROM SdReservations WHERE ReservationID=@ResID");
                db.AddParameter("@ResID", DbType.Int32, pResID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    if (!dr.Read()) return false;
                    read(db, dr);
                }
                ReservationRates = loadReservationRates(db, mReservationID);
            }
            return true;
        }

        /// <summary>The reservations pWhere ("WHERE ...") selects, each read in full.</summary>
        public List<BrameviaReservation> LoadReservations(string pWhere)
        {
            List<BrameviaReservation> reservations = new List<BrameviaReservation>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT " + cNewColumns + " FROM SdReservations " + pWhere);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        BrameviaReservation res = new BrameviaReservation();
                        res.read(db, dr);
                        reservations.Add(res);
                    }
                }
                foreach (BrameviaReservation res in reservations)
                    res.ReservationRates = loadReservationRates(db, res.mReservationID);
            }
            return reservations;
        }

        private void read(IDatabase db, DbDataReader dr)
        {
            mReservationID = db.SQLGetId(dr, 0);
            mVenueID = db.SQLGetId(dr, 1);
            mContactID = db.SQLGetId(dr, 2);
            mOtherAccID = db.SQLGetId(dr, 3);
            mAgentID = db.SQLGetId(dr, 4);
            mGroupResID = db.SQLGetId(dr, 5);
            mProductID = db.SQLGetId(dr, 6);
            mRateNameID = db.SQLGetId(dr, 7);
            if (mRateNameID <= 0 && GarletorCache.ActiveVenue != null) mRateNameID = GarletorCache.ActiveVenue.DefaultReservationRateNameID;
            mReservationStatusID = Math.Max(0, db.SQLGetId(dr, 8));
            mDateArrival = db.SQLGetDateTime(dr, 9);
            mDateDeparture = db.SQLGetDateTime(dr, 10);
            mAdults = (short)Math.Max(0, db.SQLGetId(dr, 11));
            mChild1 = (short)Math.Max(0, db.SQLGetId(dr, 12));
            mChild2 = (short)Math.Max(0, db.SQLGetId(dr, 13));
            mChild3 = (short)Math.Max(0, db.SQLGetId(dr, 14));
            mWebResNumber = db.SQLGetString(dr, 15);
            mIsTempStorage = db.SQLGetBoolean(dr, 16);
            mIsActive = dr.IsDBNull(17) || db.SQLGetBoolean(dr, 17);
            mIs24Hours = db.SQLGetBoolean(dr, 18);
            mConfResID = db.SQLGetId(dr, 19);
            mIsConfRoom = db.SQLGetBoolean(dr, 20);
            mIsConference = db.SQLGetBoolean(dr, 21);
            mChargeMaster = db.SQLGetBoolean(dr, 22);
            mAccommodationTotal = db.SQLGetDecimal(dr, 23);
            CustomRateID = db.SQLGetId(dr, 24);
            ForceLongStayRule = db.SQLGetBoolean(dr, 25);
            ChargeConference = db.SQLGetBoolean(dr, 26);
            CurrencyNumber = Math.Max(0, db.SQLGetId(dr, 27));
            CurrencyRate = db.SQLGetDecimal(dr, 28);
            mGroupName = db.SQLGetString(dr, 29);
            mRemarks = db.SQLGetString(dr, 30);
        }

        /// <summary>The agreed nightly amounts of a reservation, by date; null when it has none.</summary>
        private static List<ReservationRate> loadReservationRates(IDatabase db, int pResID)
        {
            List<ReservationRate> rates = new List<ReservationRate>();
            db.CreateCommand("SELECT EffectiveDate,Amount FROM SdReservationRates WHERE Row_ReservationID=@ResID ORDER BY EffectiveDate");
            db.AddParameter("@ResID", DbType.Int32, pResID, ParameterDirection.Input);
            using (DbDataReader dr = db.ExecuteReader())
                while (dr.Read())
                    rates.Add(new ReservationRate { EffectiveDate = db.SQLGetDateTime(dr, 0), Amount = db.SQLGetDecimal(dr, 1) });
            return rates.Count > 0 ? rates : null;
        }
    }
}
