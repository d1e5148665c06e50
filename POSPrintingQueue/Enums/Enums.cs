/*
 * Nests an enum of six slip kinds, numbered zero to five, inside a serializable holder class.
 */
using System;

namespace POSPrintingQueue.Enums
{
    [Serializable]
    public class Enums
    {
        public enum SlipTypes
        {
            Order = 0,
            Docket = 1,
            Cashup = 2,
            Payout = 3,
            PlateControl = 4,
            CashDrawer = 5
        }
    }
}
