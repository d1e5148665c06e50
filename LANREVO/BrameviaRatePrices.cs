using System;
using System.Collections.Generic;

namespace LANREVO
{
    /// <summary>Prices of a stay from the month rates of a rate name.</summary>
    public class BrameviaRatePrices
    {
        /// <summary>
        /// The average price per night of each price column over the nights from arrival to the
        /// night before departure (one night at least), from the room type's month rates
        /// (SdMonthRates rows of the room type itself, not package products). pRateType gives the
        /// rate's type (SdlDB.RateTypeConsts: 0 per unit, 1 per person, 2 per occupancy). A night
        /// with no rate counts as 0. With no rate at all every price is 0 and pRateType stays 2.
        /// </summary>
        public static void getAveragePrice(DateTime pArrival, DateTime pDeparture, int pRateNameID, int pVenueID, int pChannelID, int pProductTypeID,
            out decimal pSingle, out decimal pSharing, out decimal pExtraAdult, out decimal pAdult4, out decimal pAdult5, out decimal pAdult6,
            out decimal pAdult7, out decimal pAdult8, out decimal pAdult9p, out decimal pPerPerson, out decimal pChild1, out decimal pChild2,
            out decimal pChild3, out decimal pUnit, out int pRateType, bool pFromBookNow, bool pIsCompanyRate, bool pVenueOnlyRates)
        {
            decimal[] lSum = new decimal[14];
            pRateType = (int)SdlDB.RateTypeConsts.Sliding;
            bool lTypeSet = false;
            int lNights = Math.Max(1, (pDeparture.Date - pArrival.Date).Days);
            Dictionary<int, BrameviaRate.RateValues?> lMonths = new Dictionary<int, BrameviaRate.RateValues?>();

            for (int n = 0; n < lNights; n++)
            {
                DateTime lNight = pArrival.Date.AddDays(n);
                int lKey = lNight.Year * 100 + lNight.Month;
                if (!lMonths.ContainsKey(lKey))
                {
                    BrameviaRate lRate = new BrameviaRate();
                    lRate.load(pRateNameID, pVenueID, pChannelID, lNight.Month, lNight.Year, pIsCompanyRate, pFromBookNow, pVenueOnlyRates);
                    BrameviaRate.RateValues? lFound = null;
                    if (lRate.mRateVals != null)
                        foreach (BrameviaRate.RateValues v in lRate.mRateVals)
                            if (v.mProductTypeID == pProductTypeID && v.mProductID <= 0 && v.mRateNameID == pRateNameID)
                            {
                                lFound = v;
                                break;
                            }
                    lMonths[lKey] = lFound;
                }
                if (!lMonths[lKey].HasValue)
                    continue;
                BrameviaRate.RateValues r = lMonths[lKey].Value;
                if (!lTypeSet)
                {
                    pRateType = r.mRateType;
                    lTypeSet = true;
                }
                int d = lNight.Day - 1;
                bool lPP = r.mRateType == (int)SdlDB.RateTypeConsts.PP;
                decimal[] lNightPrices = { r.mSingle[d], r.mSharing[d], r.mExtraAdult[d], r.mAdult4[d], r.mAdult5[d], r.mAdult6[d], r.mAdult7[d],
                    r.mAdult8[d], r.mAdult9p[d], r.mAdultpp[d], lPP ? r.mChild1pp[d] : r.mChild1[d], lPP ? r.mChild2pp[d] : r.mChild2[d],
                    lPP ? r.mChild3pp[d] : r.mChild3[d], r.mUnit[d] };
                for (int i = 0; i < lSum.Length; i++)
                    lSum[i] += lNightPrices[i];
            }

            for (int i = 0; i < lSum.Length; i++)
                lSum[i] = Math.Round(lSum[i] / lNights, 2);
            pSingle = lSum[0]; pSharing = lSum[1]; pExtraAdult = lSum[2]; pAdult4 = lSum[3]; pAdult5 = lSum[4]; pAdult6 = lSum[5]; pAdult7 = lSum[6];
            pAdult8 = lSum[7]; pAdult9p = lSum[8]; pPerPerson = lSum[9]; pChild1 = lSum[10]; pChild2 = lSum[11]; pChild3 = lSum[12]; pUnit = lSum[13];
        }
    }
}
