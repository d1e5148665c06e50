/*
 * Defines value-type data contracts, plus one class, RecipeStruct, that group values for
 * transport. Types in the first namespace serialize under BelraBex and those in Structs under
 * BelraBex.Structs, so moving a type between the two changes its XML namespace on the wire. Most
 * are structs and are copied on assignment, but their List members are references, so a copy still
 * shares the same list as the original. Some nest other contracts: POSPrintDetails holds
 * POSProductsPerPrinter entries, and each of those holds ProductForPrint items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// This is the element type of BrameviaAccountRates.AgentRates. mCommission is a double, so
    /// multiplying it with a decimal amount needs a cast.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public struct AccountRatesInfo
    {
        [DataMember] public int mAccountID;
        [DataMember] public int mAgentRateID;
        [DataMember] public bool mCommDeducted;
        [DataMember] public double mCommission;
        [DataMember] public bool mIsDefaultRate;
        [DataMember] public int mRateNameID;
    }

    /// <summary>
    /// Cell and Email arrive as null when absent, and ContactID and ResID arrive as 0.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public struct GuesobleNorAccountGuestsStruct
    {
        [DataMember] public string Cell;
        [DataMember] public int ContactID;
        [DataMember] public string Email;
        [DataMember] public int ResID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial struct LevyInfo
    {
        [DataMember] public bool mAccomOnly;
        [DataMember] public bool mIsActive;
    }
}

namespace JalvaVel.LordaliaWCF.Structs
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct AccountingReconStruct
    {
        /// <summary>
        /// These are opening figures held as decimal. When the element is absent, IsMonthEnd is
        /// false and every amount is 0.
        /// </summary>
        [DataMember] public decimal DepositLedgerOpening;
        [DataMember] public decimal InHouseLedgerOpening;
        [DataMember] public bool IsMonthEnd;
        [DataMember] public decimal OpeningBalance;
        [DataMember] public int ReconID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public partial struct AccountsStruct
    {
        [DataMember] public int mAccountID;
        [DataMember] public int mAccountTypeID;
        [DataMember] public bool mIsActive;
        [DataMember] public string mName;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct BillAccount
    {
        [DataMember] public int AccountID;
        [DataMember] public int ContactID;
        [DataMember] public string DisplayText;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct CategoryStoragePrinter
    {
        [DataMember] public int CategoryID;
        [DataMember] public bool CombinedPrint;
        [DataMember] public string Printer;
        [DataMember] public string Printer2;
        [DataMember] public int StorageAreaID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DBParam
    {
        /// <summary>
        /// SqlDbType comes from System.Data and is serialized as its enum member name. Value is
        /// typed object, so the serializer must be able to resolve its runtime type: primitives
        /// resolve, and other types must be registered as known types.
        /// </summary>
        [DataMember] public SqlDbType DBType;
        [DataMember] public string Name;
        [DataMember] public object Value;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DBScriptInfo
    {
        [DataMember] public string mName;
        [DataMember] public bool mReplicationOnly;
        [DataMember] public string mScript;
        [DataMember] public int mScriptID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DebtorCommTrans
    {
        [DataMember] public decimal mAmount;
        /// <summary>
        /// mDatePaid is a non-nullable DateTime beside mIsPaid, so an unpaid entry still carries a
        /// date, DateTime.MinValue by default.
        /// </summary>
        [DataMember] public DateTime mDate;
        [DataMember] public DateTime mDatePaid;
        [DataMember] public string mDescription;
        [DataMember] public bool mIsPaid;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DebtorInvoice
    {
        /// <summary>
        /// This is the only member here without the m prefix. Its wire name is exactly balance, so
        /// the peer's member must match that spelling and case.
        /// </summary>
        [DataMember] public decimal balance;
        [DataMember] public DateTime mDate;
        [DataMember] public string mDescription;
        [DataMember] public int mInvoiceID;
        [DataMember] public decimal mTotal;
        [DataMember] public string mVoucher;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DebtorTrans
    {
        [DataMember] public decimal mAmount;
        [DataMember] public bool mCreditNotePaid;
        [DataMember] public DateTime mDate;
        [DataMember] public string mDescription;
        [DataMember] public int mInvoiceID;
        [DataMember] public int mTransactionID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct DetailsStruct
    {
        [DataMember] public int MeasurementID;
        [DataMember] public string OrderNumber;
        [DataMember] public int ProductID;
        /// <summary>
        /// This is an int, while GoodsReceivedHeader.TaxPercentage is a double. Assigning from that
        /// member needs an explicit cast that drops the fraction, so 15.5 becomes 15.
        /// </summary>
        [DataMember] public int TaxPercentage;
        [DataMember] public decimal TotalGoodsOnHand;
        /// <summary>
        /// TotalUnits is an int while UnitsReceived and TotalGoodsOnHand are decimal. A fractional
        /// value such as 2.5 cannot go into TotalUnits without a cast that truncates it to 2.
        /// </summary>
        [DataMember] public int TotalUnits;
        [DataMember] public decimal UnitPrice;
        [DataMember] public decimal UnitsReceived;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct GOSWebLinkData
    {
        [DataMember] public string VenueActivationText;
        [DataMember] public string WebLink;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct POSNightsBridgeInHouseRoom
    {
        [DataMember] public int BookingID;
        /// <summary>
        /// The contacts are serialized inline, and the list is null when it is not sent.
        /// </summary>
        [DataMember] public List<SdlContact> Clients;
        [DataMember] public string RoomName;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct POSPrintDetails
    {
        [DataMember] public string CombinedPrinter;
        [DataMember] public bool EnablePlateControl;
        [DataMember] public bool IsVoid;
        /// <summary>
        /// Each POSProductsPerPrinter holds its own mProducts list of ProductForPrint, so one
        /// message carries the whole printer-by-product breakdown. Any of these lists is null when
        /// it is not sent.
        /// </summary>
        [DataMember] public List<POSProductsPerPrinter> PosProductsPerPrinterList;
        [DataMember] public int PosTabId;
        /// <summary>
        /// The terminal is embedded whole in the message rather than referenced by ID, so the
        /// receiver gets whatever state it had when it was serialized.
        /// </summary>
        [DataMember] public BrameviaTerminal PosTerminal;
        [DataMember] public bool ProcessWithMessage;
        [DataMember] public string TableName;
        [DataMember] public List<BrameviaTransaction> Trans;
        [DataMember] public List<PosTransactionListViewDetails> TransactionListViewDetails;
        [DataMember] public int UserId;
        [DataMember] public bool UsingLocalPrinting;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct POSProductsPerPrinter
    {
        [DataMember] public string mComment;
        [DataMember] public int mId;
        [DataMember] public string mPrinter;
        [DataMember] public string mPrinter2;
        [DataMember] public List<ProductForPrint> mProducts;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct POSRemoteResAccount
    {
        [DataMember] public int AccountID;
        [DataMember] public string AccountName;
        [DataMember] public string AccountNumber;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct POSRemoteResInHouseGuests
    {
        [DataMember] public int AccountID;
        [DataMember] public int ContactID;
        [DataMember] public string LastName;
        [DataMember] public List<ReservationProductDetails> Products;
        [DataMember] public int ReservationID;
        [DataMember] public string RoomName;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct PosPlateDetails
    {
        [DataMember] public int ActiveUserID;
        /// <summary>
        /// AllTrans and TransToPlate are separate lists. A transaction placed in both is written
        /// twice and comes back as two distinct objects, because the serializer does not preserve
        /// references by default.
        /// </summary>
        [DataMember] public List<BrameviaTransaction> AllTrans;
        [DataMember] public int PosTabID;
        [DataMember] public BrameviaTerminal PosTerminal;
        [DataMember] public List<BrameviaTransaction> TransToPlate;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct PosRateRulesStruct
    {
        [DataMember] public int AccountID;
        [DataMember] public int ActiveUserID;
        /// <summary>
        /// CategoryIDs and SubCategoryIDs are plain int lists. An empty list and a null list
        /// (element not sent) are different values, and code must check for both.
        /// </summary>
        [DataMember] public List<int> CategoryIDs;
        [DataMember] public DateTime DateEffective;
        [DataMember] public bool IsCashSale;
        [DataMember] public string POSTerminalID;
        [DataMember] public List<SdlPOSRateRules> PosRateRules;
        [DataMember] public int PosTabID;
        [DataMember] public int ReservationID;
        [DataMember] public List<int> SubCategoryIDs;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct PosRulesTabDetails
    {
        /// <summary>
        /// Amount is a decimal total beside two int counts, and this type ties neither count to the
        /// other or to Amount.
        /// </summary>
        [DataMember] public decimal Amount;
        [DataMember] public int CountChargedProducts;
        [DataMember] public int CountFreeProducts;
        [DataMember] public List<int> DiscountsApplied;
        [DataMember] public int TransactionID;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct PosTransactionListViewDetails
    {
        [DataMember] public bool IsProcessed;
        [DataMember] public int Quantity;
        [DataMember] public int SubItemsCount;
        [DataMember] public string Text;
        [DataMember] public int TransactionId;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct ProcessCancellationStruct
    {
        [DataMember] public int ActiveUserID;
        [DataMember] public string CancelReason;
        /// <summary>
        /// The fee, refund, pay-now and refund-type members come in independent pairs suffixed 1
        /// and 2. Res holds a BrameviaReservation class instance, so copying this struct shares the
        /// same reservation object.
        /// </summary>
        [DataMember] public decimal CancellationFee1;
        [DataMember] public decimal CancellationFee2;
        [DataMember] public bool PayNow1;
        [DataMember] public bool PayNow2;
        /// <summary>
        /// The wire names follow the member names exactly, so RefundAmmount1 and RefundAmmount2
        /// must be matched as spelled.
        /// </summary>
        [DataMember] public decimal RefundAmmount1;
        [DataMember] public decimal RefundAmmount2;
        [DataMember] public int RefundTypeID1;
        [DataMember] public int RefundTypeID2;
        [DataMember] public BrameviaReservation Res;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct ProductCostPrices
    {
        [DataMember] public decimal AverageCostPrice;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct ProductForPrint
    {
        [DataMember] public int CategoryID;
        [DataMember] public string Comment;
        [DataMember] public int ProductID;
        /// <summary>
        /// Quantity is an int, so a fractional quantity cannot be sent for printing.
        /// </summary>
        [DataMember] public int Quantity;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct PurchaseOrderDetailsStruct
    {
        [DataMember] public bool ExcludeTax;
        /// <summary>
        /// PriceIncl sits beside an ExcludeTax flag. The struct stores both as given and does no
        /// tax arithmetic.
        /// </summary>
        [DataMember] public decimal PriceIncl;
        [DataMember] public int ProductID;
        [DataMember] public string Remarks;
        [DataMember] public decimal UnitsOrdered;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct RecipeProductDetails
    {
        [DataMember] public decimal CostPrice;
        [DataMember] public DateTime CostPriceDate;
        [DataMember] public bool IsRecipe;
        [DataMember] public string Measurement;
        [DataMember] public int MeasurementTypeId;
        [DataMember] public int ProductId;
        [DataMember] public string ProductName;
        [DataMember] public int ProductTypeId;
        /// <summary>
        /// Qty and Units are both decimal and held independently; neither is derived from the other
        /// here.
        /// </summary>
        [DataMember] public decimal Qty;
        [DataMember] public decimal Units;
    }

    /// <summary>
    /// Despite its name, RecipeStruct is a class, so its instances are shared by reference. Its
    /// Products entries are RecipeProductDetails structs, so Products[i].Qty = x does not compile,
    /// and an entry must be copied, changed and written back.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public class RecipeStruct
    {
        [DataMember] public decimal CostPrice { get; set; }
        [DataMember] public DateTime CostPriceDate { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int ProductTypeID { get; set; }
        [DataMember] public List<RecipeProductDetails> Products { get; set; }
        [DataMember] public int RecipeID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct ReservationDetails
    {
        [DataMember] public int AccountID;
        [DataMember] public int ContactID;
        [DataMember] public int ReservationID;
        /// <summary>
        /// A 0 ID and a null RoomName are what an absent element gives.
        /// </summary>
        [DataMember] public string RoomName;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Structs")]
    public struct ReservationProductDetails
    {
        [DataMember] public int AccountID;
        [DataMember] public bool BlockPOS;
        [DataMember] public int ContactID;
        [DataMember] public DateTime EffectiveDate;
        [DataMember] public bool IsPOSPrinted;
        [DataMember] public int ProductID;
        [DataMember] public string ProductName;
        [DataMember] public string ProductTypeName;
        [DataMember] public int Quantity;
        [DataMember] public int ReservationID;
        [DataMember] public string RoomName;
        /// <summary>
        /// TotalPrice and UnitPrice are stored separately, and nothing here keeps TotalPrice equal
        /// to UnitPrice times Quantity. For Quantity 3 and UnitPrice 10, a TotalPrice other than 30
        /// is still carried as sent.
        /// </summary>
        [DataMember] public decimal TotalPrice;
        [DataMember] public int TransactionID;
        [DataMember] public decimal UnitPrice;
    }
}
