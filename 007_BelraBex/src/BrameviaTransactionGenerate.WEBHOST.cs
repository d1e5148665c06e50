using System;
using System.Collections.Generic;

namespace BelraBex
{
    /// <summary>
    /// The forms of the charge and price calls that WEBHOST's actions make.
    /// </summary>
    public partial class BrameviaTransactionGenerate
    {
        /// <summary>
        /// Charge from charge details the caller filled in (ChargeTo_ReservationID, ProductID, RateNameID, pax, dates...).
        /// </summary>
        public List<BrameviaTransaction> ChargeReservation(Structs.ChargeInfo pChargeInfo, int pActiveUserID, bool pCheckTranExist, bool pNoLongStay)
        {
            return genTrans(pChargeInfo, pActiveUserID, pCheckTranExist, pNoLongStay);
        }

        /// <summary>
        /// The per person price of a product on one date, left in mChargeTransactions.
        /// </summary>
        public void GetPerPersonPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pAdults, short pChild1, short pChild2, short pChild3, int pReservationID, int pCustomRateID, bool pIsFromCasualSaleWizard)
        {
            GetPerPersonPrice(pRateNameID, pProductID, pEffectiveDate, (short)pAdults, pChild1, pChild2, pChild3, false, pReservationID, pCustomRateID);
        }

        /// <summary>
        /// The per unit price of a product on one date, left in mChargeTransactions.
        /// </summary>
        public void GetPerUnitPrice(int pRateNameID, int pProductID, DateTime pEffectiveDate, int pReservationID, int pCustomRateID, bool pIsFromCasualSaleWizard)
        {
            GetPerUnitPrice(pRateNameID, pProductID, pEffectiveDate, pReservationID, pCustomRateID);
        }
    }
}
