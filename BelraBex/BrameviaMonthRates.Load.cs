/*
 * Reads month rates through the DatabaseHandler interface into the mRateVals array. Each stored
 * row becomes one kRateVals, and each of its price columns becomes 31 daily decimals. Load and
 * getPackageExtras share loadWhere, which takes a WHERE clause and always binds the same four
 * parameters. GetRateType loads a month and picks the rate type for a product. AddNewProductRates
 * inserts a zeroed row for the current month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The month rates as the newer classes read them: over SqlClient, into the same mRateVals the
    /// older loader fills.
    /// </summary>
    public partial class BrameviaMonthRates
    {
        /// <summary>
        /// The order matters. loadWhere reads ten header columns at 0 to 9, seventeen price columns
        /// at 10 to 26 and Quantity at 27. AddNewProductRates supplies its values in the same
        /// order.
        /// </summary>
        private const string cColumns = "MonthRateID,ProductID,ProductTypeID,VenueID,MonthVal,YearVal,RateType,RateNameID,IsActive,IsPackage,Adult1,Adult2,Adult3,Adult4,Adult5,Adult6,Adult7,Adult8,Adult9p,Child1,Child2,Child3,Unit,Adultpp,Child1pp,Child2pp,Child3pp,Quantity";

        /// <summary>An empty set of rates, to Load or to add to.</summary>
        public BrameviaMonthRates()
        {
            // -1 marks that no rate name is loaded.
            mRateNameID = -1;
            mRateVals = null;
        }

        /// <summary>
        /// Loads one month of one rate name, ordered by product type then product. mRateVals is
        /// null when there are none. Each price column holds 31 comma-separated values, one per day.
        /// </summary>
        public bool Load(int pRateNameID, int pMonth, int pYear)
        {
            return loadWhere("RateNameID=@RateNameID AND MonthVal=@Month AND YearVal=@Year", pRateNameID, pMonth, pYear);
        }

        private bool loadWhere(string pWhere, int pRateNameID, int pMonth, int pYear, int pVenueID = 0)
        {
            // Cleared first, so a failed or empty load always leaves mRateVals null.
            mRateVals = null;
            // No query is run for a rate name id of zero or below.
            if (pRateNameID <= 0) return false;
            List<kRateVals> rates = new List<kRateVals>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Only pWhere is joined into the text; every value it refers to comes from the
                // parameters below.
                db.CreateCommand("SELECT " + cColumns + " FROM SdMonthRates WHERE " + pWhere + " ORDER BY YearVal,MonthVal,ProductTypeID,ProductID");
                db.AddParameter("@RateNameID", DbType.Int32, pRateNameID, ParameterDirection.Input);
                db.AddParameter("@Month", DbType.Int32, pMonth, ParameterDirection.Input);
                db.AddParameter("@Year", DbType.Int32, pYear, ParameterDirection.Input);
                // All four parameters are added whatever pWhere uses. Load never refers to
                // @VenueID, and getPackageExtras never refers to @Month or @Year.
                db.AddParameter("@VenueID", DbType.Int32, pVenueID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        kRateVals rate = new kRateVals
                        {
                            mMonthRateID = db.SQLGetId(dr, 0),
                            mProductID = db.SQLGetId(dr, 1),
                            mProductTypeID = db.SQLGetId(dr, 2),
                            mVenueID = db.SQLGetId(dr, 3),
                            mMonth = db.SQLGetId(dr, 4),
                            mYear = db.SQLGetId(dr, 5),
                            mRateType = db.SQLGetId(dr, 6),
                            mRateNameID = db.SQLGetId(dr, 7),
                            mIsActive = db.SQLGetBoolean(dr, 8),
                            mIsPackage = db.SQLGetBoolean(dr, 9)
                        };
                        // The seventeen price columns run from Adult1 at index 10 to Child3pp at
                        // index 26, in cColumns order.
                        decimal[][] days = new decimal[17][];
                        for (int col = 0; col < 17; col++)
                            days[col] = parseDays(db.SQLGetString(dr, 10 + col));
                        rate.mAdult1 = days[0]; rate.mAdult2 = days[1]; rate.mAdult3 = days[2]; rate.mAdult4 = days[3];
                        rate.mAdult5 = days[4]; rate.mAdult6 = days[5]; rate.mAdult7 = days[6]; rate.mAdult8 = days[7];
                        rate.mAdult9p = days[8]; rate.mChild1 = days[9]; rate.mChild2 = days[10]; rate.mChild3 = days[11];
                        rate.mUnit = days[12]; rate.mAdultpp = days[13]; rate.mChild1pp = days[14]; rate.mChild2pp = days[15]; rate.mChild3pp = days[16];
                        // Quantity is parsed as decimals and cast to int, which truncates toward
                        // zero, so "2.7" becomes 2.
                        rate.mQuantity = Array.ConvertAll(parseDays(db.SQLGetString(dr, 27)), d => (int)d);
                        rates.Add(rate);
                    }
                }
            }
            if (rates.Count == 0) return false;
            mRateVals = rates.ToArray();
            // The rate name and package flag come from the first row. Every row matches the same
            // RateNameID parameter, so the name is shared.
            mRateNameID = mRateVals[0].mRateNameID;
            mIsPackage = mRateVals[0].mIsPackage;
            return true;
        }

        /// <summary>The 31 daily values of a comma-separated column; missing or empty days are 0.</summary>
        private static decimal[] parseDays(string pValues)
        {
            decimal[] days = new decimal[31];
            // A null column becomes one empty entry and so 31 zeros. For example, "10,,12" gives
            // 10, 0, 12 and then zeros.
            string[] list = (pValues ?? "").Split(',');
            for (int idx = 0; idx < 31 && idx < list.Length; idx++)
                if (list[idx].Trim().Length > 0) days[idx] = Convert.ToDecimal(list[idx], System.Globalization.CultureInfo.InvariantCulture);
            return days;
        }

        /// <summary>
        /// How the rate name prices the product on the date: accommodation and conference by their
        /// product type's row, other products by their own row (per unit when they have none).
        /// </summary>
        public static Enums.RateTypeConsts GetRateType(int pProductID, int pRateNameID, DateTime pDate)
        {
            BrameviaMonthRates rates = new BrameviaMonthRates();
            // A month with no rows for the rate name counts as Sliding.
            if (!rates.Load(pRateNameID, pDate.Month, pDate.Year)) return Enums.RateTypeConsts.Sliding;
            if (GarletorCache.IsAccommodation(pProductID) || GarletorCache.IsConference(pProductID))
            {
                // An unknown product gives -1 here. The rate.mProductTypeID > 0 test then keeps it
                // from matching rows that have no type.
                int typeID = BrameviaProducts.GetProductTypeID(pProductID);
                foreach (kRateVals rate in rates.mRateVals)
                    if (rate.mProductTypeID > 0 && rate.mProductTypeID == typeID) return (Enums.RateTypeConsts)rate.mRateType;
                return Enums.RateTypeConsts.Sliding;
            }
            foreach (kRateVals rate in rates.mRateVals)
                if (rate.mProductID > 0 && rate.mProductID == pProductID) return (Enums.RateTypeConsts)rate.mRateType;
            return Enums.RateTypeConsts.perUnit;
        }

        /// <summary>The extras a package rate name charges (its rows of products), for every month.</summary>
        public static BrameviaMonthRates getPackageExtras(int pVenueID, int pRateNameID)
        {
            BrameviaMonthRates rates = new BrameviaMonthRates();
            // Month and year are passed as 0 but this clause never uses them, so every month is
            // read. The loadWhere result is ignored, so an instance with null mRateVals comes back
            // when nothing matches.
            rates.loadWhere("RateNameID=@RateNameID AND ProductID IS NOT NULL AND IsPackage=" + DatabaseHandler.SQLBoolean(true)
                + (pVenueID > 0 ? " AND (VenueID IS NULL OR VenueID=@VenueID)" : ""), pRateNameID, 0, 0, pVenueID);
            return rates;
        }

        /// <summary>
        /// Adds the current month's rate row of a product (or product type) to the rate name, per
        /// unit with every day at 0.
        /// </summary>
        public bool AddNewProductRates(int pProductID, int pProductTypeID, int pRateNameID)
        {
            // A column of 31 "0" entries, one per day.
            string zeros = string.Join(",", Enumerable.Repeat("0", 31));
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // IsActive and IsPackage go in as the literals 1 and 0. The 18 copies of @Zeros
                // fill the 17 price columns and Quantity.
                db.CreateCommand("INSERT INTO SdMonthRates (MonthRateID," + cColumns.Substring("MonthRateID,".Length) + ") VALUES (@MonthRateID,@ProductID,@ProductTypeID,@VenueID,@Month,@Year,@RateType,@RateNameID,1,0"
                    + string.Concat(Enumerable.Repeat(",@Zeros", 18)) + ")");
                // The row id comes from SdlSequence's next value for SdMonthRates, not from the
                // database on insert.
                db.AddParameter("@MonthRateID", DbType.Int32, SdlSequence.GetNextValue("SdMonthRates"), ParameterDirection.Input);
                db.AddParameter("@ProductID", DbType.Int32, pProductID > 0 ? (object)pProductID : DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@ProductTypeID", DbType.Int32, pProductTypeID > 0 ? (object)pProductTypeID : DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@VenueID", DbType.Int32, GarletorCache.ActiveVenue == null ? (object)DBNull.Value : GarletorCache.ActiveVenue.VenueID, ParameterDirection.Input);
                // Month and year come from the clock at the time of the call, so the row always
                // starts in the current month.
                db.AddParameter("@Month", DbType.Byte, (byte)DateTime.Now.Month, ParameterDirection.Input);
                db.AddParameter("@Year", DbType.Int16, (short)DateTime.Now.Year, ParameterDirection.Input);
                db.AddParameter("@RateType", DbType.Byte, (byte)Enums.RateTypeConsts.perUnit, ParameterDirection.Input);
                db.AddParameter("@RateNameID", DbType.Int32, pRateNameID, ParameterDirection.Input);
                db.AddParameter("@Zeros", DbType.String, zeros, ParameterDirection.Input);
                // True when the insert reports at least one row.
                return db.ExecuteNonQuery() > 0;
            }
        }
    }
}
