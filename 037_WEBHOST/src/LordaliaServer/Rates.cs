using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Rates and charging, through BelraBex: month rates (SdMonthRates), custom rates, rate names, and the charges a
    /// stay or a product is priced at by BelraBex's BrameviaTransactionGenerate (the stay's nights from its rate's
    /// month rates, taxed; saved here with their levies when asked).
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>The contract's reservation as BelraBex's class, for its charging.</summary>
        private static BX.BrameviaReservation toBelraBex(BrameviaReservation pRes)
        {
            venue();
            BX.BrameviaReservation res = (BX.BrameviaReservation)copyInto(new BX.BrameviaReservation(), pRes);
            if (pRes.ReservationID > 0) res.ReservationRates = new BX.BrameviaReservation(pRes.ReservationID).ReservationRates;
            return res;
        }

        private static List<BrameviaTransaction> fromBelraBex(IEnumerable<BX.BrameviaTransaction> pTrans)
        {
            return (pTrans ?? new List<BX.BrameviaTransaction>()).Select(t => (BrameviaTransaction)copyInto(new LordaliaServer().LoadTransaction(), t)).ToList();
        }

        public BrameviaTransactionGenerate LoadTransactionGenerate()
        {
            return new BrameviaTransactionGenerate { mChargeTransactions = new List<BrameviaTransaction>() };
        }

        public BrameviaTransactionGenerate LoadTransactionGenerate(string pTerminalNo)
        {
            return LoadTransactionGenerate();
        }

        /// <summary>
        /// The stay's charges at pRateNameID (the reservation's own when not given) for each night not charged yet, priced
        /// by BelraBex; unless pCalcOnly they are saved on the folio, each a line of its quantity, with their levies.
        /// </summary>
        public List<BrameviaTransaction> ChargeReservation3(ref BrameviaTransactionGenerate pRateInfo, BrameviaReservation pRes, bool pCalcOnly, int pRateNameID, int pUserID)
        {
            List<BX.BrameviaTransaction> charges = new BX.BrameviaTransactionGenerate().ChargeReservation(toBelraBex(pRes), false, pRateNameID > 0 ? pRateNameID : pRes.RateNameID, pUserID, !pCalcOnly);
            List<BrameviaTransaction> trans = fromBelraBex(charges);
            if (!pCalcOnly && pRes.Adults + pRes.Child1 + pRes.Child2 + pRes.Child3 > 0)
                for (int i = 0; i < trans.Count; i++)
                {
                    trans[i].Amount *= trans[i].Quantity;
                    trans[i].Tax1 *= trans[i].Quantity;
                    trans[i] = saveTran(trans[i], pUserID, true);
                }
            pRateInfo.mChargeTransactions = trans;
            return trans;
        }

        /// <summary>The stay's accommodation total at its rate (BelraBex's pricing of every night).</summary>
        public decimal GetReservationRateAmount(ref BrameviaTransactionGenerate pRateInfo, BrameviaReservation pRes)
        {
            List<BX.BrameviaTransaction> charges = new BX.BrameviaTransactionGenerate().ChargeReservation(toBelraBex(pRes), false, pRes.RateNameID, pRes.UserID, false);
            pRateInfo.mChargeTransactions = fromBelraBex(charges);
            return charges.Sum(t => t.Amount * t.Quantity);
        }

        /// <summary>The price lines of a product for the guests on the date (BelraBex's GetPerPersonPrice).</summary>
        public void GetPerPersonPrice(ref BrameviaTransactionGenerate pTGen, int pRateNameID, int pProductID, DateTime pDate, int pAdults, int pChild1, int pChild2, int pChild3)
        {
            venue();
            BX.BrameviaTransactionGenerate gen = new BX.BrameviaTransactionGenerate();
            gen.GetPerPersonPrice(pRateNameID, pProductID, pDate, pAdults, pChild1, pChild2, pChild3, -1, -1, true);
            pTGen.mChargeTransactions = fromBelraBex(gen.mChargeTransactions);
            // A row's lines come one per band above zero, adults first (chargeRow): each carries its count (Quantity) in its band's field.
            int[] bands = new[] { pAdults, pChild1, pChild2, pChild3 }.Select((n, b) => n > 0 ? b : -1).Where(b => b >= 0).ToArray();
            for (int i = 0; i < pTGen.mChargeTransactions.Count && bands.Length > 0; i++)
            {
                BrameviaTransaction t = pTGen.mChargeTransactions[i];
                int b = bands[i % bands.Length];
                t.Adults = b == 0 ? t.Quantity : 0; t.Child1 = b == 1 ? t.Quantity : 0; t.Child2 = b == 2 ? t.Quantity : 0; t.Child3 = b == 3 ? t.Quantity : 0;
            }
        }

        /// <summary>The price line of a unit of a product on the date (BelraBex's GetPerUnitPrice); a repeated charge keeps its amount.</summary>
        public void GetPerUnitPrice(ref BrameviaTransactionGenerate pTGen, int pRateNameID, int pProductID, DateTime pDate, bool pIsAccom, int pReservationID, int pAccountID, decimal pRepeatAmount, short pQuantity)
        {
            venue();
            BX.BrameviaTransactionGenerate gen = new BX.BrameviaTransactionGenerate();
            gen.GetPerUnitPrice(pRateNameID, pProductID, pDate, pReservationID, -1, true);
            pTGen.mChargeTransactions = fromBelraBex(gen.mChargeTransactions);
            foreach (BrameviaTransaction t in pTGen.mChargeTransactions)
            {
                if (pRepeatAmount > 0) t.Amount = pRepeatAmount;
                if (pQuantity > 0) t.Quantity = pQuantity;
                t.AccountID = pAccountID;
                t.ReservationID = pReservationID;
            }
        }

        #region Month and custom rates

        private static BrameviaMonthRates fromBelraBex(BX.BrameviaMonthRates pRates)
        {
            return new BrameviaMonthRates { mRateVals = (pRates.mRateVals ?? new BX.BrameviaMonthRates.kRateVals[0]).Select(v => (BrameviaMonthRates.kRateVals)copyInto(new BrameviaMonthRates.kRateVals(), v)).ToList() };
        }

        public BrameviaMonthRates LoadMonthRate()
        {
            return new BrameviaMonthRates { mRateVals = new List<BrameviaMonthRates.kRateVals>() };
        }

        /// <summary>One month of a rate name's rates, by product type and product (BelraBex's BrameviaMonthRates).</summary>
        public BrameviaMonthRates LoadAllMonthRates1(int pMonth, int pYear, int pRateNameID)
        {
            BX.BrameviaMonthRates rates = new BX.BrameviaMonthRates();
            rates.Load(pRateNameID, pMonth, pYear);
            return fromBelraBex(rates);
        }

        public void LoadMonthRates(ref BrameviaMonthRates pRates, int pPackageID, int pMonth, int pYear)
        {
            pRates = LoadAllMonthRates1(pMonth, pYear, pPackageID);
        }

        public BrameviaCustomRate LoadCustomRates(int pCustomRateID)
        {
            return copy<BrameviaCustomRate>(new BX.BrameviaCustomRate(pCustomRateID));
        }

        /// <summary>Stores the custom rate through BelraBex's BrameviaCustomRate (a new one numbered from SdCustomRates).</summary>
        public bool SaveCustomRates(ref BrameviaCustomRate pCustomRate)
        {
            BX.BrameviaCustomRate rate = pCustomRate.CustomRateID > 0 ? new BX.BrameviaCustomRate(pCustomRate.CustomRateID) : new BX.BrameviaCustomRate();
            copyInto(rate, pCustomRate);
            ensureSequence("SdCustomRates", "CustomRateID");
            bool saved = rate.Save();
            pCustomRate.CustomRateID = rate.CustomRateID;
            return saved;
        }

        /// <summary>Stores the rate name through BelraBex's BrameviaRateName (its new products get a rate row); a new one is added first.</summary>
        public void SaveRateName(ref BrameviaRateName pRateName)
        {
            if (pRateName.RateNameID <= 0)
                pRateName.RateNameID = save("SdlRateNames", "RateNameID", -1, "Name", pRateName.Name, "VenueID", venueID, "IsMonthRate", pRateName.IsMonthRate);
            BX.BrameviaRateName name = (BX.BrameviaRateName)copyInto(new BX.BrameviaRateName(), pRateName);
            name.Description = pRateName.PackageDetails ?? "";
            name.ProductIDs = pRateName.ProductIDs ?? new List<int>();
            ensureSequence("SdMonthRates", "MonthRateID");
            name.Save();
            exec("UPDATE SdlRateNames SET IsMonthRate=@p0 WHERE RateNameID=@p1", pRateName.IsMonthRate, pRateName.RateNameID);
            BX.GarletorCache.Reset();
        }

        /// <summary>The rate names that price the product (or product type): active ones, packages only, as asked.</summary>
        public List<int> GetRateNames(int pProductID, int pProductTypeID, RateConsts pRateType, bool pActiveOnly, bool pPackagesOnly, ShAppTypes pCurrentApp)
        {
            return LoadAllRateNames().Where(r => (!pActiveOnly || r.IsActive) && (!pPackagesOnly || r.IsPackage)
                && (pProductID <= 0 && pProductTypeID <= 0 || (r.ProductIDs ?? new List<int>()).Contains(pProductID)
                    || scalarInt("SELECT COUNT(*) FROM SdMonthRates WHERE RateNameID=@p0 AND ProductTypeID=@p1", r.RateNameID, pProductTypeID) > 0))
                .Select(r => r.RateNameID).ToList();
        }

        public bool IsPackage(int pPackageID)
        {
            venue();
            return BX.BrameviaRateNames.IsPackage(pPackageID);
        }

        /// <summary>A package rate, or a custom rate that prices per person (a package's way).</summary>
        public bool IsPackage1(int pRateNameID, int pCustomRateID)
        {
            return pCustomRateID > 0 ? new BX.BrameviaCustomRate(pCustomRateID).RateType == (short)BX.Enums.RateTypeConsts.perPerson : IsPackage(pRateNameID);
        }

        /// <summary>The reservation's nightly prices (per unit, single, sharing, extra adult, children) from its rate on arrival, and its accommodation total.</summary>
        public void SetCRSRateDetails(ref BrameviaReservation pRes)
        {
            BrameviaTransactionGenerate gen = LoadTransactionGenerate();
            pRes.AccommodationTotal = GetReservationRateAmount(ref gen, pRes);
            int nights = Math.Max(1, (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days);
            pRes.PricePerDayUnit = Math.Round(pRes.AccommodationTotal / nights, 2);
            BrameviaMonthRates rates = LoadAllMonthRates1(pRes.DateArrival.Month, pRes.DateArrival.Year, pRes.RateNameID);
            int product = pRes.ProductID, type = scalarInt("SELECT ProductTypeID FROM SdlProducts WHERE ProductID=@p0", pRes.ProductID), day = pRes.DateArrival.Day - 1;
            BrameviaMonthRates.kRateVals row = rates.mRateVals.FirstOrDefault(v => v.mProductID == product) ?? rates.mRateVals.FirstOrDefault(v => v.mProductTypeID == type);
            if (row == null) return;
            Func<decimal[], decimal> at = a => a != null && a.Length > day ? a[day] : 0;
            pRes.PricePerDaySingle = pRes.PricePerDaySharing = pRes.PricePerDayExtraAdult = at(row.mAdultpp);
            pRes.PricePerDayChild1 = at(row.mChild1pp);
            pRes.PricePerDayChild2 = at(row.mChild2pp);
            pRes.PricePerDayChild3 = at(row.mChild3pp);
        }

        #endregion
    }
}
