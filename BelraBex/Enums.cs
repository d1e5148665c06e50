namespace BelraBex
{
    /// <summary>
    /// The codes the business classes store and compare: accounting systems, activity log
    /// categories, units of measure, product type kinds, rate types, reservation statuses...
    /// </summary>
    public static partial class Enums
    {
        /// <summary>The accounting package the venue exports to (SdVenues.AccountingSystem).</summary>
        public enum AccountingSystems { none = 0, Pastel = 1, pastelODBC = 2, Sage = 3, Sage300ERP = 4, xero = 5, zeroAccounting = 6 }

        /// <summary>The kind of export the ledger lines are built for.</summary>
        public enum ReportAccountingType { DayEnd, MonthEnd, CloseAndPost }

        /// <summary>What an activity log entry is about (SdlActivityLog.Category).</summary>
        public enum ActivityCategory { System, Reservation, Quotes, Stock, ActivityPrintingSlips }

        /// <summary>The products every venue has, by their fixed IDs; IDs below Cancellation are the system's own.</summary>
        public enum CoreProduct { Cancellation = 100 }

        /// <summary>Generic products with fixed IDs.</summary>
        public enum EGenericProductIDs { Tip = 101 }

        /// <summary>Expense types with fixed IDs (SdlExpenseTypes).</summary>
        public enum ExpenseType { Tip = 27 }

        /// <summary>Expense types of the POS.</summary>
        public enum ExpenseTypes { TablePersonnel = 28 }

        /// <summary>How a stock product is measured: small units of weight are grams, of volume millilitres.</summary>
        public enum MeasurementTypes { Unit = 0, Gram = 1, Milliletre = 2 }

        /// <summary>The kind of a product type (SdlProductTypes.ProductTypeType, SdTransactions.ProductTypeType).</summary>
        public enum ProductTypeTypes { Product = 0, Accommodation = 1, Conference = 2, Inventory = 3 }

        /// <summary>The same kinds, as transactions carry them.</summary>
        public enum ProductType { Product = 0, Accommodation = 1, Conference = 2, Inventory = 3 }

        /// <summary>How a month rate prices (SdMonthRates.RateType): per unit, per person, or by the number of adults.</summary>
        public enum RateTypeConsts { perUnit = 0, perPerson = 1, Sliding = 2 }

        /// <summary>SdReservations.ReservationStatusID.</summary>
        public enum ReservationStatus { Confirmed = 0, Booked = 0, Provisional = 1, Inhouse = 2, CheckedOut = 3, ActiveOut = 4, Cancelled = 5, Prospect = 6, Waitlist = 7, NoShow = 8, NoShowOnBalance = 9 }

        /// <summary>Payment types with fixed IDs (SdlPaymentTypes).</summary>
        public enum SdPaymentType { Cash = 1, CreditCard = 2, Payout = 20 }

        /// <summary>Month-end list filters.</summary>
        public enum MonthEndFilter { All, Open, Closed }

        /// <summary>The documents printed as HTML.</summary>
        public enum HTMLDocType { Invoice, ProForma, Deposit, Quotation, Statement, Confirmation, CashSale }
    }
}
