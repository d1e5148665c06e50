namespace BelraBex
{
    /// <summary>Fixed values of the rate tables.</summary>
    public static class Constants
    {
        /// <summary>Rate names with a fixed meaning: a reservation priced by its own custom rate.</summary>
        public enum RateNameIDs { CustomRate = -2 }

        /// <summary>How a rate prices (SdMonthRates.RateType, BrameviaCustomRate.RateType).</summary>
        public enum RateTypes : short { UNIT = 0, PP = 1, PAX = 2 }

        /// <summary>Numbers of adults that have a price of their own; nine or more share NINE.</summary>
        public enum AdultAmounts : short { ONE = 1, TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE }

        /// <summary>The kinds of product type (SdlProductTypes.ProductTypeType).</summary>
        public enum ProductTypeType { PRODUCT = 0, ACCOMMODATION = 1, CONFERENCE = 2, INVENTORY = 3 }
    }

    /// <summary>Payment types of the cash-up, by their SdlPaymentTypes IDs.</summary>
    public static class PaymentModel
    {
        public enum PaymentTypes { cash = 1, creditcard = 2, cheque = 3, debittransfer = 4, eftpos = 5, onlinepayment = 7, Payout = 20 }
    }

    /// <summary>The sections of a cash-up review.</summary>
    public static class Cashup
    {
        public enum tranType { charges, totalsales, expenses, totalexpenses, payments, totalpayments, alteredtransactions }
    }

    /// <summary>The kinds of statement an HTML document prints.</summary>
    public static class BrameviaHTMLDoc
    {
        public enum StatementType { Current, Full, Custom }
    }
}

namespace GarletorLib.Enums
{
    /// <summary>The user rights flags (SdUsers.AuthApps): one bit per module a user may cash up in.</summary>
    public static class Users
    {
        public enum Modules { Reservations = 0x2, Conferences = 0x80, POS = 0x800 }
    }
}
