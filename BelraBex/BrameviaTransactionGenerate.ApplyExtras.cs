using System;
using System.Data.SqlClient;

namespace BelraBex
{
    public partial class BrameviaTransactionGenerate
    {

        private void ApplyExtras(dynamic extra, BrameviaReservation res)
        {
            // The rate type is looked up for the arrival date of the stay, and
            // applies to every night.
            Enums.RateTypeConsts rateType = BrameviaMonthRates.GetRateType(extra.mProductID, extra.mRateNameID, res.DateArrival);

            // A departure on the arrival date gives zero nights, so nothing is deducted.
            for (int night = 1; night <= (res.DateDeparture - res.DateArrival).Days; night++)
            {
                // The arrays are indexed by day of month, 0 to 30. The dates used run from the
                // arrival date through the last night. For example, arriving on the 31st for
                // two nights uses the 31st and then the 1st, which gives indices 30 and 0.
                int dayIndex = res.DateArrival.AddDays(night - 1).Day - 1;

                switch (rateType)
                {
                    case Enums.RateTypeConsts.perUnit:

                        // extra is dynamic, so member names and array types are resolved only at
                        // runtime.
                        res.AccommodationTotal -= extra.mUnit[dayIndex];

                        break;

                    case Enums.RateTypeConsts.Sliding:
                        //Adult1
                        if (res.Adults == 1)
                            res.AccommodationTotal -= extra.mAdult1[dayIndex];
                        // One adult takes the mAdult1 rate once. From two adults on, the rate is
                        // multiplied by the adult count. Zero adults deducts no adult amount.
                        if (res.Adults == 2)
                            res.AccommodationTotal -= extra.mAdult2[dayIndex] * res.Adults;

                        if (res.Adults == 3)
                            res.AccommodationTotal -= extra.mAdult3[dayIndex] * res.Adults;

                        if (res.Adults == 4)
                            res.AccommodationTotal -= extra.mAdult4[dayIndex] * res.Adults;
                        if (res.Adults == 5)
                            res.AccommodationTotal -= extra.mAdult5[dayIndex] * res.Adults;

                        if (res.Adults == 6)
                            res.AccommodationTotal -= extra.mAdult6[dayIndex] * res.Adults;

                        if (res.Adults == 7)
                            res.AccommodationTotal -= extra.mAdult7[dayIndex] * res.Adults;

                        if (res.Adults == 8)
                            res.AccommodationTotal -= extra.mAdult8[dayIndex] * res.Adults;

                        // Nine or more adults all use mAdult9.
                        if (res.Adults >= 9)
                            res.AccommodationTotal -= extra.mAdult9p[dayIndex] * res.Adults;

                        //Child1
                        if (res.Child1 >= 1)
                            res.AccommodationTotal -= extra.mChild1[dayIndex] * res.Child1;

                        //Child2
                        if (res.Child2 >= 1)
                            res.AccommodationTotal -= extra.mChild2[dayIndex] * res.Child2;

                        //Child3
                        if (res.Child3 >= 1)
                            res.AccommodationTotal -= extra.mChild3[dayIndex] * res.Child3;

                        break;

                    case Enums.RateTypeConsts.perPerson:
                        //Adult1
                        res.AccommodationTotal -= (extra.mAdultpp[dayIndex] * res.Adults);

                        //Child1
                        res.AccommodationTotal -= (extra.mChild1pp[dayIndex] * res.Child1);

                        //Child2
                        res.AccommodationTotal -= (extra.mChild2pp[dayIndex] * res.Child2);

                        //Child3
                        res.AccommodationTotal -= (extra.mChild3pp[dayIndex] * res.Child3);

                        break;
                }
            }
        }
    }
}
