using System;
using System.Collections.Generic;

namespace BelraBex
{
    /// <summary>
    /// The structs that only WEBHOST's actions and their BelraBex members take (the rest of Structs is with the
    /// business classes).
    /// </summary>
    public static partial class Structs
    {
        /// <summary>A rate a venue offers on a channel (ChannelManagement.Rates).</summary>
        public struct RatesSetup
        {
            public int RateNameID;
            public string RateName;
            public string Description;
            public bool IsPackage;
            public string CurrencySymbol;
        }

        /// <summary>A channel a venue sells on, with its commission and default rate (ChannelManagement.Venue).</summary>
        public struct UploadVenueChannelModel
        {
            public int ChannelID;
            public int IntegratorID;
            public float CommissionPerc;
            public decimal CommAmount;
            public decimal CommMonthly;
            public float DepositPerc;
            public string CurrencySymbol;
            public int RateNameID;
            public string RateName;
        }

        /// <summary>A reservation's deposit terms (BrameviaReservation.SaveDepositValues).</summary>
        public struct ReservationDepositValues
        {
            public int ReservationID;
            public decimal DepositAmount;
            public decimal DepositPercentage;
            public DateTime DepositDate;
            public decimal DepositNoDays;
            public bool DepositLessComm;
            public bool DepositRecalc;
        }

        /// <summary>A product's unit cost in a storage area (GoodsOnHand.GetCostPricesForProducts).</summary>
        public struct ProductCostPrices
        {
            public decimal AverageCostPrice;
            public decimal LastCostPrice;
        }

        /// <summary>Units of a product to move out of a storage area (GoodsOnHand.SaveStockTransferInfoList).</summary>
        public struct StockTransferInfo
        {
            public int ProductID;
            public int FromStorageAreaID;
            public decimal Units;
        }

        /// <summary>What a price list look-up prices (WEBHOST's GetPerPersonPrice and GetPerUnitPrice actions).</summary>
        public struct PriceParamsStruct
        {
            public string ActiveTerminalID;
            public int RateNameID;
            public int ProductID;
            public DateTime EffectiveDate;
            public int Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public int ReservationID;
            public int CustomRateID;
            public bool IsFromCasualSaleWizard;
        }

        /// <summary>An update script of SsScripts (WEBHOST's UpdateDB.xml, SdlDBScripts).</summary>
        public struct DBScriptInfo
        {
            public int mScriptID;
            public string mName;
            public bool mReplicationOnly;
            public string mScript;
        }

        /// <summary>Transactions to split: each gets a copy holding Percentage of it on another contact or account.</summary>
        public struct SplitTransData
        {
            public List<int> TransactionIDs;
            public float Percentage;
            public int ContactID;
            public int AccountID;
            public short Quantity;
            public DateTime DateArrival;
            public DateTime DateDeparture;
        }

        /// <summary>Transactions to move to a billing account (and its reservation).</summary>
        public struct ReAllocateTransData
        {
            public List<int> TransactionIDs;
            public int AccountID;
            public int ReservationID;
        }

        /// <summary>A card payment made on the internet through the vendor's banking service.</summary>
        public struct IXVIZOBankingTransaction
        {
            public int ReservationID;
            public int AccountID;
            public int PaymentTypeID;
            public decimal Amount;
            public string Reference;
            public DateTime DateEffective;
            public int UserID;
        }

        /// <summary>A reservation to move to another product (room).</summary>
        public struct MoveReservationStruct
        {
            public int ReservationID;
            public int ProductID;
            public bool DoRates;
        }

        /// <summary>A product charged to an account or reservation; with repeat charges, once a day from DateFrom to DateTo.</summary>
        public struct ChargeProductTransStruct
        {
            public int ProductID;
            public int ReservationID;
            public short Quantity;
            public decimal UnitPrice;
            public DateTime DateFrom;
            public DateTime DateTo;
            public string Comments;
        }

        /// <summary>One line of goods returned on a goods received note.</summary>
        public struct GoodsReturnDetailsStruct
        {
            public int GoodsID;
            public string OrderNumber;
            public int ProductID;
            public decimal UnitsReturned;
            public decimal UnitPrice;
            public decimal TaxPercentage;
            public decimal TotalUnits;
            public int MeasurementID;
        }

        /// <summary>The units of a product on hand in one storage area (BrameviaProducts.GetGRVProductUnitsInAllStorageAreas).</summary>
        public struct UnitsInStorageAreaStruct
        {
            public int StorageAreaID;
            public decimal Units;
        }
    }
}
