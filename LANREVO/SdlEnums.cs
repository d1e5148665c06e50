using System;
using System.Collections.Generic;

namespace LANREVO
{
    // The ID values the CRS tables hold, shared with the PMS (ShCRSInterface copies
    // ReservationStatusID both ways): 0 yet to arrive, 1 provisional, 2 in house, 3 checked out,
    // 4 active out (checked out with a balance), 5 deleted, 6 a room out of service.

    /// <summary>Reservation status IDs as constants, for switch labels and SQL text.</summary>
    public static class Row_ReservationStatus
    {
        public const int Confirmed = 0;
        public const int Provisional = 1;
        public const int InHouse = 2;
        public const int CheckedOut = 3;
        public const int ActiveOut = 4;
        public const int OutOfService = 6;
    }

    public enum SdlReservationStatus { Deleted = 5 }

    public static class SdlEnums
    {
        public enum ReservationStatus { Confirmed = 0, Provisional = 1, InHouse = 2, CheckedOut = 3, ActiveOut = 4 }

        /// <summary>The RateType of a month rate (SdMonthRates), as SdlDB.RateTypeConsts.</summary>
        public enum RateType { PerUnit = 0, PerPerson = 1, PerRoomOccupa = 2 }

        public enum ExpenseType { AdhocCharge = 8 }
    }

    public static class Cls
    {
        public static class ResNumGlobals
        {
            public enum ResStatus { CheckedOut = 3, Cancelled = 5 }

            /// <summary>Expense types of SdTransactions, as SdlTransaction.ExpenseTypes.</summary>
            public enum ExpenseTypesPOS { Refund = 1, Commissions = 2, PayableCommissions = 6 }
        }
    }

    public static class Accom
    {
        public static class ProductID
        {
            /// <summary>The product ID of a cancellation fee transaction (SdlTransaction.Products.CancellationFee).</summary>
            public const int Cancellation = -2;
        }
    }

    public static class SdlVenueConfig
    {
        public enum LevyRateTypes { Value = 1, Percentage = 2, ShowHotelLevies = 3 }
    }

    public static class CommunicationEnums
    {
        public enum ChannelIDs { Expedia = 157 }
    }

    public enum AccountType { IntTourOperator }

    public partial class SdlReservation
    {
        /// <summary>
        /// Status values of GetReservationReport, as the status IDs; a checked-in guest who has
        /// checked out with a balance is CheckedOut | CheckedIn.
        /// </summary>
        public enum ReservationStatus { Confirmed = 0, ProvisionalOpen = 1, Arrived = 2, CheckedOut = 3, CheckedIn = 4, ProvisionalCancelled = 5 }

        /// <summary>AddOn.price_mode values (2: the price counts once per person).</summary>
        public static class PriceMode
        {
            public const int perperson = 2;
        }

        /// <summary>SpecialID values of SdChannelVenueSpecials.</summary>
        public enum Specials { Package = 1 }
    }

    [Serializable]
    public struct rateInfo
    {
        public DateTime EffectiveDate;
        public decimal AmountAfterTax;
    }

    [Serializable]
    public class CRSCompare
    {
        public int CRS_ReservationID;
        public int CRS_GroupReservationID;
        public int PMS_ReservationID;
        public int PMS_Group_ReservationID;
        public string Firstname;
        public string Lastname;
        public decimal Charges;
        public decimal Payments;
        public decimal Expenses;
        public string Room;
        public string RoomType;
        public DateTime DateCreated;
        public DateTime DateArrival;
        public DateTime DateDepart;
        public bool IsActive;
        public bool IsTempStorage;
        public bool NoShow;
    }

    [Serializable]
    public class CRSCompareRoom
    {
        public int ProductTypeID;
        public string RoomType;
        public int Rooms;
        public string Channel;
    }

    /// <summary>A PMS group folio saved for a CRS group.</summary>
    [Serializable]
    public struct CRSGroupInfo
    {
        public int CRSGroupID;
        public int PMSGroupID;
        public int VenueID;
    }

    /// <summary>One downloaded reservation with its transactions, as the CRS hands it to the PMS.</summary>
    [Serializable]
    public class DownloadInfo
    {
        public SdlReservation Reservation;
        public SdlTransaction[] Transactions;
        public int RateNameID;
    }

    public struct VenueChannelRatesStruct
    {
        public int VenueID;
        public int ChannelID;
        public string RateName;
        public int RateNameID;
    }
}

// Namespaces the files name in a using directive and take nothing from.
namespace SiteUtils { }
namespace SharedFunctions { }
namespace SdlDB_SHC_HDSPA { }
namespace HDSJson { }
