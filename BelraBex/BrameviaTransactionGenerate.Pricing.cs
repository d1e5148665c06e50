using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using RateType = BelraBex.Enums.RateTypeConsts;

namespace BelraBex
{
    /// <summary>
    /// The charging itself: each date of a stay priced from the month rates of its rate name (or its
    /// custom rate, or the nightly amounts agreed for it), taxed, and saved when asked.
    /// </summary>
    public partial class BrameviaTransactionGenerate
    {
        /// <summary>A levy charged for a reservation and day.</summary>
        public struct checkLevyGenerated
        {
            public int ReservationID;
            public int LevyID;
            public DateTime DateEffective;
        }

        private int mNights;
        private List<ReservationRate> mReservationRates;
        private decimal mExchangeRate = 1;

        /// <summary>Charges the stay pChargeInfo describes (saved when its DoSave is set).</summary>
        public List<BrameviaTransaction> ChargeReservation(ChargeInfo pChargeInfo, int pActiveUserID, bool pCheckTranExist, bool pNoLongStay)
        {
            return genTrans(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
        }

        /// <summary>
        /// Prices every date of the stay that has no charge yet (when pCheckTranExist). Lines hold
        /// unit amounts and taxes; saving (DoSave, not for a quote) turns them into line totals and
        /// saves each with the levies of its rate. A stay with no guests is not saved.
        /// </summary>
        private List<BrameviaTransaction> genTrans(ChargeInfo pInfo, int pActiveUserID, bool pCheckTranExist, bool pNoLongStay)
        {
            mTrans = null;
            mIsQuote = pInfo.IsQuote;
            mOriginalResID = pInfo.Original_ReservationID;
            if (pInfo.DoSave && !pInfo.IsQuote && pInfo.Adults + pInfo.Child1 + pInfo.Child2 + pInfo.Child3 == 0) return new List<BrameviaTransaction>();
            if (pInfo.RateNameID == 0 || pInfo.RateNameID == -1) pInfo.RateNameID = GarletorCache.ActiveVenue.DefaultReservationRateNameID;
            DateTime[] dates = BrameviaReservation.getDates(pInfo.DateArrival.Date, pInfo.DateDeparture.Date, pInfo.IsConfRoom);
            int counter = 0;
            foreach (DateTime date in dates)
            {
                if (pCheckTranExist && tranExist(pInfo.ProductID, pInfo.IsQuote ? mQuoteID : pInfo.Original_ReservationID, date, pInfo.IsQuote)) continue;
                genTrans(pInfo, date, true, counter++, pNoLongStay);
            }
            mReservationRates = null;
            List<BrameviaTransaction> result = mTrans ?? new List<BrameviaTransaction>();
            if (pInfo.DoSave && !pInfo.IsQuote)
            {
                foreach (BrameviaTransaction tran in result)
                {
                    tran.Tax1 *= tran.Quantity; tran.Tax2 *= tran.Quantity; tran.Tax3 *= tran.Quantity; tran.Tax4 *= tran.Quantity; tran.Tax5 *= tran.Quantity;
                    tran.Amount *= tran.Quantity;
                    tran.SaveTipTran(false, DateTime.Now, tran.AccountID, tran.ReservationID, pInfo.Original_ReservationID, tran.ProductID, -1, false, false, false, false, pActiveUserID);
                }
            }
            return result;
        }

        /// <summary>
        /// Prices one date into mChargeTransactions and adds its lines (quantity above 0) to mTrans
        /// for the account and reservation charged. Accommodation, conferences and packages take
        /// their rows' own rate types; other products are priced as their rate type says unless
        /// pAutoBill.
        /// </summary>
        private void genTrans(ChargeInfo pInfo, DateTime pEffectiveDate, bool pAutoBill, int pCounter, bool pNoLongStay)
        {
            int rateNameID = pInfo.RateNameID;
            if (rateNameID <= 0 && rateNameID != (int)Constants.RateNameIDs.CustomRate) return;
            mReservationRates = pInfo.ReservationRates;
            mExchangeRate = pInfo.ApplyExchangeRate && pInfo.ExchangeRate != 0 ? pInfo.ExchangeRate : 1;
            mNights = pNoLongStay ? 0 : pInfo.ForceLongStayRule ? int.MaxValue : (pInfo.DateDeparture.Date - pInfo.DateArrival.Date).Days;
            if (pInfo.CustomRateID <= 0) mCustomRate = null;
            else if (mCustomRate == null || mCustomRate.CustomRateID != pInfo.CustomRateID) mCustomRate = new BrameviaCustomRate(pInfo.CustomRateID);
            if (pAutoBill || BrameviaRateNames.IsPackage(rateNameID) || GarletorCache.IsAccommodation(pInfo.ProductID) || GarletorCache.IsConference(pInfo.ProductID))
                getPrice(rateNameID, pInfo.ProductID, pEffectiveDate, pInfo.Adults, pInfo.Child1, pInfo.Child2, pInfo.Child3, pCounter);
            else if (BrameviaMonthRates.GetRateType(pInfo.ProductID, rateNameID, pEffectiveDate) == RateType.perUnit)
                getPrice(rateNameID, pInfo.ProductID, pEffectiveDate, 1, 0, 0, 0, 0);
            else
                getPrice(rateNameID, pInfo.ProductID, pEffectiveDate, pInfo.Adults, pInfo.Child1, pInfo.Child2, pInfo.Child3, pCounter);
            if (mChargeTransactions == null) return;
            foreach (BrameviaTransaction tran in mChargeTransactions.Where(t => t.Quantity > 0))
            {
                tran.AccountID = pInfo.ChargeTo_AccountID;
                tran.ReservationID = pInfo.ChargeTo_ReservationID;
                tran.OriginalReservationID = pInfo.Original_ReservationID;
                tran.ConfResID = pInfo.ConfResID;
                BrameviaTransaction.AddTranToTranArray(tran, ref mTrans);
            }
        }

        public void GetPerPersonPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pAdults, int pChild1, int pChild2, int pChild3, bool pSummarize, int pReservationID, int pCustomRateID)
        {
            GetPerPersonPrice(pRateNameID, pProductID, pEffectiveDate, pAdults, pChild1, pChild2, pChild3, pReservationID, pCustomRateID, false);
        }

        /// <summary>The price lines of the product for the guests on the date (mChargeTransactions).</summary>
        public void GetPerPersonPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pAdults, int pChild1, int pChild2, int pChild3, int pReservationID, int pCustomRateID, bool pIsFromCasualSaleWizard)
        {
            priceFor(pRateNameID, pProductID, pEffectiveDate, pAdults, pChild1, pChild2, pChild3, 0, pReservationID, pCustomRateID, pIsFromCasualSaleWizard);
        }

        /// <summary>The price line of one unit of the product on the date (mChargeTransactions).</summary>
        public void GetPerUnitPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pReservationID, int pCustomRateID, bool pIsFromCasualSaleWizard = false)
        {
            priceFor(pRateNameID, pProductID, pEffectiveDate, 1, 0, 0, 0, 0, pReservationID, pCustomRateID, pIsFromCasualSaleWizard);
        }

        /// <summary>As GetPerPersonPrice; pCounter above 0 leaves out a package's once-only extras.</summary>
        public void GetSlidingPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pAdults, int pChild1, int pChild2, int pChild3, int pCounter, int pReservationID, int pCustomRateID)
        {
            priceFor(pRateNameID, pProductID, pEffectiveDate, pAdults, pChild1, pChild2, pChild3, pCounter, pReservationID, pCustomRateID, false);
        }

        /// <summary>
        /// Prices outside a stay; a casual sale of a product its rate does not price is sold at the
        /// product's own price.
        /// </summary>
        private void priceFor(int pRateNameID, int pProductID, DateTime pDate, int pAdults, int pChild1, int pChild2, int pChild3, int pCounter, int pReservationID, int pCustomRateID, bool pIsFromCasualSaleWizard)
        {
            mCustomRate = pCustomRateID > 0 ? new BrameviaCustomRate(pCustomRateID) : null;
            mReservationRates = null;
            mNights = 0;
            getPrice(pRateNameID, pProductID, pDate, pAdults, pChild1, pChild2, pChild3, pCounter);
            if (pIsFromCasualSaleWizard && mChargeTransactions == null && pProductID > 0)
            {
                BrameviaProduct product = GarletorCache.GetProduct(pProductID);
                if (product != null) addTran(false, product.Price, 1, pProductID, pRateNameID, pDate);
            }
            if (mChargeTransactions != null && pReservationID > 0)
                foreach (BrameviaTransaction tran in mChargeTransactions) tran.ReservationID = pReservationID;
        }

        /// <summary>
        /// The lines of one date into mChargeTransactions (null when none). A nightly amount agreed
        /// for the stay prices its room as one unit; a custom rate prices the room by its own rate
        /// type. Otherwise the month's rows of the rate name: a package prices the room from its
        /// product type's row, then each extra (a fixed quantity only on the first date, else per
        /// guest); other rate names price accommodation and conferences from their product type's
        /// row and other products from their own row. Per-unit rows give one line, the others a line
        /// per guest band at its count.
        /// </summary>
        private void getPrice(int pRateNameID, int pProductID, DateTime pDate, int pAdults, int pChild1, int pChild2, int pChild3, int pCounter)
        {
            mChargeTransactions = null;
            if (pProductID <= 0) return;
            bool isAccom = GarletorCache.IsAccommodation(pProductID) || GarletorCache.IsConference(pProductID);
            if (isAccom && mReservationRates != null && mReservationRates.Any(r => r.EffectiveDate.Date == pDate.Date))
            {
                addTran(true, mReservationRates.First(r => r.EffectiveDate.Date == pDate.Date).Amount * mExchangeRate, 1, pProductID, pRateNameID, pDate);
                return;
            }
            if (pRateNameID == (int)Constants.RateNameIDs.CustomRate)
            {
                if (mCustomRate != null && mCustomRate.CustomRateID > 0) chargeRow(true, customRateVals(mCustomRate), pDate, pAdults, pChild1, pChild2, pChild3, 1, pProductID, pRateNameID);
                return;
            }
            if (mMonthRates == null || mMonthRates.mRateVals == null || mRateNameID != pRateNameID || mMonthRates.mRateVals[0].mMonth != pDate.Month || mMonthRates.mRateVals[0].mYear != pDate.Year)
            {
                mMonthRates = new BrameviaMonthRates();
                mMonthRates.Load(pRateNameID, pDate.Month, pDate.Year);
                mRateNameID = pRateNameID;
            }
            if (mMonthRates.mRateVals == null) return;
            int typeID = BrameviaProducts.GetProductTypeID(pProductID);
            BrameviaMonthRates.kRateVals[] rows = mMonthRates.mRateVals.Where(r => r.mMonth == pDate.Month && r.mYear == pDate.Year).ToArray();
            if (BrameviaRateNames.IsPackage(pRateNameID))
            {
                if (isAccom)
                    foreach (BrameviaMonthRates.kRateVals row in rows.Where(r => r.mProductTypeID > 0 && r.mProductTypeID == typeID).Take(1))
                        chargeRow(true, row, pDate, pAdults, pChild1, pChild2, pChild3, 1, pProductID, pRateNameID);
                foreach (BrameviaMonthRates.kRateVals row in rows.Where(r => r.mProductID > 0))
                {
                    int quantity = row.mQuantity[pDate.Day - 1];
                    if (quantity == 0) chargeRow(false, row, pDate, pAdults, pChild1, pChild2, pChild3, 1, row.mProductID, pRateNameID);
                    else if (pCounter < 1) chargeRow(false, row, pDate, pAdults, pChild1, pChild2, pChild3, quantity, row.mProductID, pRateNameID);
                }
                return;
            }
            foreach (BrameviaMonthRates.kRateVals row in rows)
            {
                if (isAccom ? row.mProductTypeID > 0 && row.mProductTypeID == typeID : row.mProductID > 0 && row.mProductID == pProductID)
                {
                    chargeRow(isAccom, row, pDate, pAdults, pChild1, pChild2, pChild3, 1, pProductID, pRateNameID);
                    return;
                }
            }
        }

        /// <summary>The lines of one rate row: one per unit (pQuantity units), or one per guest band (pQuantity each).</summary>
        private void chargeRow(bool pIsAccom, BrameviaMonthRates.kRateVals pRow, DateTime pDate, int pAdults, int pChild1, int pChild2, int pChild3, int pQuantity, int pProductID, int pRateNameID)
        {
            decimal adult, child1, child2, child3;
            getRateAmount(pAdults, pDate, pRow, out adult, out child1, out child2, out child3);
            if (adult + child1 + child2 + child3 < 0) return;
            if ((RateType)pRow.mRateType == RateType.perUnit)
            {
                addTran(pIsAccom, adult, (short)pQuantity, pProductID, pRateNameID, pDate);
                return;
            }
            if (pAdults > 0) addTran(pIsAccom, adult, (short)(pAdults * pQuantity), pProductID, pRateNameID, pDate);
            if (pChild1 > 0) addTran(pIsAccom, child1, (short)(pChild1 * pQuantity), pProductID, pRateNameID, pDate);
            if (pChild2 > 0) addTran(pIsAccom, child2, (short)(pChild2 * pQuantity), pProductID, pRateNameID, pDate);
            if (pChild3 > 0) addTran(pIsAccom, child3, (short)(pChild3 * pQuantity), pProductID, pRateNameID, pDate);
        }

        /// <summary>
        /// The per-guest prices of a row on the date: per unit in the adult slot; per person by
        /// band; sliding by the adult count (nine or more share one column) and the child bands.
        /// </summary>
        public static void getRateAmount(int pAdults, DateTime pDate, BrameviaMonthRates.kRateVals pRow, out decimal pAdult, out decimal pChild1, out decimal pChild2, out decimal pChild3)
        {
            int day = pDate.Day - 1;
            pAdult = pChild1 = pChild2 = pChild3 = 0;
            switch ((RateType)pRow.mRateType)
            {
                case RateType.perUnit:
                    pAdult = pRow.mUnit[day];
                    break;
                case RateType.perPerson:
                    pAdult = pRow.mAdultpp[day]; pChild1 = pRow.mChild1pp[day]; pChild2 = pRow.mChild2pp[day]; pChild3 = pRow.mChild3pp[day];
                    break;
                case RateType.Sliding:
                    decimal[][] adults = { pRow.mAdult1, pRow.mAdult2, pRow.mAdult3, pRow.mAdult4, pRow.mAdult5, pRow.mAdult6, pRow.mAdult7, pRow.mAdult8, pRow.mAdult9p };
                    if (pAdults > 0) pAdult = adults[Math.Min(pAdults, 9) - 1][day];
                    pChild1 = pRow.mChild1[day]; pChild2 = pRow.mChild2[day]; pChild3 = pRow.mChild3[day];
                    break;
            }
        }

        /// <summary>A custom rate as a rate row with the same amounts every day.</summary>
        private static BrameviaMonthRates.kRateVals customRateVals(BrameviaCustomRate pRate)
        {
            Func<decimal, decimal[]> days = v => Enumerable.Repeat(v, 31).ToArray();
            return new BrameviaMonthRates.kRateVals
            {
                mRateType = pRate.RateType, mUnit = days(pRate.Unit), mAdultpp = days(pRate.Adultpp), mChild1pp = days(pRate.Child1pp), mChild2pp = days(pRate.Child2pp), mChild3pp = days(pRate.Child3pp),
                mAdult1 = days(pRate.Adult1), mAdult2 = days(pRate.Adult2), mAdult3 = days(pRate.Adult3), mAdult4 = days(pRate.Adult4), mAdult5 = days(pRate.Adult5), mAdult6 = days(pRate.Adult6),
                mAdult7 = days(pRate.Adult7), mAdult8 = days(pRate.Adult8), mAdult9p = days(pRate.Adult9p), mChild1 = days(pRate.Child1), mChild2 = days(pRate.Child2), mChild3 = days(pRate.Child3)
            };
        }

        /// <summary>A line of the product at the unit amount, taxed by its product type (long-stay rates past their days).</summary>
        private void addTran(bool pIsAccom, decimal pAmount, short pQuantity, int pProductID, int pRateNameID, DateTime pDate)
        {
            BrameviaTransaction tran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
            tran.ProductID = pProductID;
            tran.Comments = BrameviaProducts.GetProductDescription(pProductID);
            tran.DateEffective = pDate;
            tran.Amount = pAmount;
            tran.Quantity = pQuantity;
            tran.LevyID = -1;
            tran.RateNameID = pRateNameID;
            tran.TerminalID = mTerminalID;
            if (BrameviaRateNames.IsPackage(pRateNameID)) tran.PackageID = pRateNameID;
            BrameviaTransaction.setTaxes(tran, GarletorCache.GetTaxInfos(BrameviaProducts.GetProductTypeID(pProductID)), pIsAccom ? mNights : 0);
            if (mChargeTransactions == null) mChargeTransactions = new List<BrameviaTransaction>();
            mChargeTransactions.Add(tran);
        }

        /// <summary>
        /// Whether the product is already charged on the date: on the quote's lines; on a no-show
        /// folio, on that folio; otherwise on any folio that is not a no-show (conferences on this
        /// folio only). A folio with no NoShow value finds nothing.
        /// </summary>
        private bool tranExist(int pProductID, int pResID, DateTime pDate, bool pIsQuote)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                object noShow = null;
                if (!pIsQuote)
                {
                    db.CreateCommand("SELECT NoShow FROM SdReservations WHERE ReservationID=@ResID");
                    db.AddParameter("@ResID", DbType.Int32, pResID, ParameterDirection.Input);
                    noShow = db.ExecuteScalar();
                    if (noShow == null || noShow == DBNull.Value) return false;
                }
                db.CreateCommand(pIsQuote ? "SELECT COUNT(*) FROM SdQuoteTransactions WHERE DateEffective=@Date AND QuoteID=@ResID AND ProductID=@ProductID"
                    : "SELECT COUNT(*) FROM SdTransactions WHERE DateEffective=@Date AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL AND ProductID=@ProductID"
                    + (Convert.ToBoolean(noShow) ? " AND ReservationID=@ResID"
                        : " AND (SELECT NoShow FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID)=0" + (GarletorCache.IsConference(pProductID) ? " AND ReservationID=@ResID" : "")));
                db.AddParameter("@Date", DbType.DateTime, pDate.Date, ParameterDirection.Input);
                db.AddParameter("@ResID", DbType.Int32, pResID, ParameterDirection.Input);
                db.AddParameter("@ProductID", DbType.Int32, pProductID, ParameterDirection.Input);
                return Convert.ToInt32(db.ExecuteScalar()) > 0;
            }
        }

        /// <summary>The active reservations of the group (by its folio) or of the conference, with the conference itself.</summary>
        private List<ReserInfo> getGroupResers(BrameviaReservation pRes)
        {
            List<int> ids = new List<int>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT ReservationID FROM SdReservations WHERE IsActive=1 AND ((Group_ReservationID=@GroupID AND @GroupID>0) OR (@ConfID>0 AND (Conf_ReservationID=@ConfID OR ReservationID=@ConfID))) ORDER BY ReservationID");
                db.AddParameter("@GroupID", DbType.Int32, pRes.GroupReservationFolio, ParameterDirection.Input);
                db.AddParameter("@ConfID", DbType.Int32, pRes.IsConference ? pRes.ReservationID : -1, ParameterDirection.Input);
                using (var dr = db.ExecuteReader())
                    while (dr.Read()) ids.Add(db.SQLGetId(dr, 0));
            }
            return ids.Select(id => new BrameviaReservation(id)).Select(r => new ReserInfo
            {
                ReservationID = r.ReservationID, AgentID = r.AgentID, ProductID = r.ProductID, RateNameID = r.RateNameID, CustomRateID = r.CustomRateID, ConfResID = r.ConfResID,
                Adults = r.Adults, Child1 = r.Child1, Child2 = r.Child2, Child3 = r.Child3, DateArrival = r.DateArrival, DateDeparture = r.DateDeparture,
                IsConference = r.IsConference, IsConfRoom = r.IsConfRoom, IsTempStorage = r.IsTempStorage, Is24Hours = r.Is24Hours, ReservationRates = r.ReservationRates
            }).ToList();
        }

        /// <summary>Saves one charge of the room per night at pAmount (an agreed stay total spread over its nights).</summary>
        public void CreateAndSaveAccomTransactions(BrameviaReservation pRes, decimal pAmount, int pActiveUserID)
        {
            mNights = pRes.ForceLongStayRule ? int.MaxValue : (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days;
            mChargeTransactions = null;
            foreach (DateTime date in BrameviaReservation.getDates(pRes.DateArrival.Date, pRes.DateDeparture.Date, pRes.IsConfRoom))
                addTran(true, pAmount, 1, pRes.ProductID, pRes.RateNameID, date);
            foreach (BrameviaTransaction tran in mChargeTransactions)
                tran.SaveTipTran(false, DateTime.Now, pRes.AgentID, pRes.ReservationID, pRes.ReservationID, pRes.ProductID, -1, false, false, false, false, pActiveUserID);
        }
    }
}
