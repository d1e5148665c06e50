using System;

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
    }
}
