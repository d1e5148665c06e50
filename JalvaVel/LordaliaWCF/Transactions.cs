/*
 * Data contracts for debtor accounts, invoices and individual charge and payment transactions.
 * BrameviaTransaction is the central record: BrameviaInvoice, BrameviaDebtor and
 * BrameviaTransactionGenerate carry lists of it. The layout classes carry lists of its nested
 * sTransDispInfo display struct, which can itself nest further transactions. The types hold no
 * logic; the data contract serializer writes only [DataMember] members, so member names, member
 * types and the contract namespace form the wire format that both sides must agree on.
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
    /// Every contract here and in Venue.cs uses the same contract namespace. The serializer matches
    /// types by name plus namespace, so changing it on one side stops the contracts from matching.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaDebtor
    {
        /// <summary>
        /// No member sets Name or Order, so each element name is the property name and the default
        /// write order is ordinal alphabetical, which is the order members are listed in. Renaming
        /// a property changes the wire format.
        /// </summary>
        [DataMember] public int AccountID { get; set; }
        /// <summary>
        /// A list whose element is missing from an incoming message stays null rather than empty,
        /// because the serializer does not run constructors, so check it before iterating.
        /// </summary>
        [DataMember] public List<DebtorCommTrans> DebtorCommisionsPaid { get; set; }
        /// <summary>
        /// Expenses, payments and allocations share the DebtorTrans element type; only the member
        /// holding them tells them apart.
        /// </summary>
        [DataMember] public List<DebtorTrans> DebtorExpenses { get; set; }
        [DataMember] public List<DebtorInvoice> DebtorInvoices { get; set; }
        [DataMember] public List<DebtorTrans> DebtorPayments { get; set; }
        [DataMember] public List<DebtorTrans> PaymentAllocations { get; set; }
        [DataMember] public int ReservationID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaHTMLDoc
    {
        [DataMember] public int HTMLDocID { get; set; }
        /// <summary>
        /// HTMLText is a plain string, so its markup is escaped as text rather than embedded as
        /// XML.
        /// </summary>
        [DataMember] public string HTMLText { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaInvoice
    {
        [DataMember] public int AccountID { get; set; }
        [DataMember] public string BuyerAddress { get; set; }
        [DataMember] public string BuyerLPONumber { get; set; }
        [DataMember] public string BuyerRegName { get; set; }
        [DataMember] public string BuyerTPIN { get; set; }
        [DataMember] public string BuyerTaxAccName { get; set; }
        [DataMember] public int BuyerType { get; set; }
        [DataMember] public string Comments { get; set; }
        [DataMember] public int ContactID { get; set; }
        /// <summary>
        /// An absent date element leaves DateTime.MinValue, not the current time.
        /// </summary>
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public string ESDInvoiceCode { get; set; }
        [DataMember] public string ESDInvoiceNumber { get; set; }
        [DataMember] public bool ESDPrinted { get; set; }
        [DataMember] public string ESDVerificationCode { get; set; }
        [DataMember] public string FiscalCode { get; set; }
        [DataMember] public int InvoiceID { get; set; }
        [DataMember] public DateTime IssueDate { get; set; }
        [DataMember] public int ReservationID { get; set; }
        /// <summary>
        /// Each item is a full BrameviaTransaction, so serializing an invoice writes every line
        /// with all of its members.
        /// </summary>
        [DataMember] public List<BrameviaTransaction> Transactions { get; set; }
        [DataMember] public int VenueID { get; set; }
    }

    /// <summary>
    /// One transaction line. Value-type members read as zero, false or DateTime.MinValue when
    /// absent, so a zero ID looks the same as one that was never sent.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaTransaction
    {
        /// <summary>
        /// As a struct, a row is copied on assignment and when read from a List, so changing a
        /// field of list[i] means reading the element, editing the copy and writing it back.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public struct sTransDispInfo
        {
            /// <summary>
            /// Here the data members are fields, so the m-prefixed field names are the element
            /// names on the wire.
            /// </summary>
            [DataMember] public int mAccountID;
            [DataMember] public decimal mAmount;
            /// <summary>
            /// The short-date strings sit beside the DateTime mDateEffective as preformatted text;
            /// nothing keeps the two in step.
            /// </summary>
            [DataMember] public string mBankDateShort;
            [DataMember] public int mContactID;
            [DataMember] public DateTime mDateEffective;
            [DataMember] public string mDateEffectiveShort;
            [DataMember] public string mDescription;
            [DataMember] public int mExpenseTypeID;
            [DataMember] public decimal mLevies;
            [DataMember] public int mLevyID;
            [DataMember] public int mLevyTaxes;
            [DataMember] public int mOriginalReservationID;
            [DataMember] public int mPackageID;
            [DataMember] public int mPaymentTypeID;
            [DataMember] public int mProductID;
            /// <summary>
            /// mQuantity, like Quantity, is a short, so counts are limited to -32768 through 32767.
            /// </summary>
            [DataMember] public short mQuantity;
            [DataMember] public int mRateNameID;
            [DataMember] public string mReceipt;
            [DataMember] public int mReservationID;
            [DataMember] public decimal mTax;
            /// <summary>
            /// mTransacts lets a display row nest whole transactions, and those can nest further
            /// through LevyTrans.
            /// </summary>
            [DataMember] public List<BrameviaTransaction> mTransacts;
            [DataMember] public decimal mUnitPrice;
        }
        /// <summary>
        /// An enum marked [DataContract] serializes only members that carry [EnumMember]. Any other
        /// value throws at serialization, so a new member needs the attribute too.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public enum UpdateType
        {
            [EnumMember] PaymentTypeID
        }
        /// <summary>
        /// Members are written by name, not by number, so reordering them is harmless but renaming
        /// one breaks the other side.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
        public enum mTransType
        {
            [EnumMember] BarPackage, [EnumMember] Breakfast, [EnumMember] CateringMealPackage,
            [EnumMember] EquipmentRequired, [EnumMember] Flowers, [EnumMember] Linen,
            [EnumMember] OtherRequirements, [EnumMember] RunningOrder, [EnumMember] Setup,
            [EnumMember] SpecialInstructions, [EnumMember] StaffRequired
        }
        [DataMember] public int AccountID { get; set; }
        [DataMember] public int Adults { get; set; }
        /// <summary>
        /// Amount and AmountInclLevies are stored separately; nothing here computes either one from
        /// the other or from UnitPrice and Quantity.
        /// </summary>
        [DataMember] public decimal Amount { get; set; }
        [DataMember] public decimal AmountInclLevies { get; set; }
        [DataMember] public DateTime BankDate { get; set; }
        [DataMember] public string Barcode { get; set; }
        [DataMember] public DateTime CRS_DateCreated { get; set; }
        [DataMember] public int CRS_TransactionID { get; set; }
        [DataMember] public int CancelTransactionID { get; set; }
        [DataMember] public int CategoryID { get; set; }
        [DataMember] public int ChargedByUserID { get; set; }
        [DataMember] public int Child1 { get; set; }
        [DataMember] public int Child2 { get; set; }
        [DataMember] public int Child3 { get; set; }
        [DataMember] public string Comments { get; set; }
        [DataMember] public int ConfResID { get; set; }
        [DataMember] public bool ConsumedIndicator { get; set; }
        [DataMember] public int ContactID { get; set; }
        [DataMember] public decimal CostPrice { get; set; }
        [DataMember] public DateTime DateChanged { get; set; }
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public DateTime DateEffective { get; set; }
        [DataMember] public int ExpenseTypeID { get; set; }
        [DataMember] public string ForexSymbol { get; set; }
        [DataMember] public bool HasBeenPlated { get; set; }
        [DataMember] public int InvoiceID { get; set; }
        [DataMember] public bool IsCashSale { get; set; }
        [DataMember] public bool IsLongStay { get; set; }
        [DataMember] public bool IsPOSDouble { get; set; }
        [DataMember] public bool IsPOSPrinted { get; set; }
        [DataMember] public bool IsStockProcessed { get; set; }
        [DataMember] public int LevyID { get; set; }
        [DataMember] public int LevySource_TransactionID { get; set; }
        /// <summary>
        /// LevyTrans holds another transaction of this type. The contract does not set IsReference,
        /// so the graph must be a tree, and a transaction that reaches itself through LevyTrans
        /// cannot be serialized.
        /// </summary>
        [DataMember] public BrameviaTransaction LevyTrans { get; set; }
        [DataMember] public int ModifierExpenseTranID { get; set; }
        [DataMember] public int ModifierRuleID { get; set; }
        [DataMember] public int Modifier_TransactionID { get; set; }
        [DataMember] public int MonthEndID { get; set; }
        [DataMember] public int OriginalReservationID { get; set; }
        [DataMember] public string POSComment { get; set; }
        [DataMember] public int POSRateRuleID { get; set; }
        [DataMember] public int POSRateRuleLinkID { get; set; }
        [DataMember] public string POSTerminalID { get; set; }
        [DataMember] public int PackageID { get; set; }
        [DataMember] public int Pastel_ExportID { get; set; }
        [DataMember] public int PaymentTypeID { get; set; }
        [DataMember] public string PayoutReason { get; set; }
        [DataMember] public int PosTabID { get; set; }
        [DataMember] public string ProcessMessage { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public decimal PromotionalValue { get; set; }
        [DataMember] public short Quantity { get; set; }
        [DataMember] public int RateNameID { get; set; }
        [DataMember] public int RecipeCredit_TransactionID { get; set; }
        [DataMember] public List<int> RecipeExclusions { get; set; }
        [DataMember] public int ReservationID { get; set; }
        [DataMember] public int Room_ProductID { get; set; }
        [DataMember] public int SalesDepartmentID { get; set; }
        [DataMember] public int SalesReconID { get; set; }
        [DataMember] public bool StockExcluded { get; set; }
        [DataMember] public bool StockUpdated { get; set; }
        [DataMember] public int StorageAreaID { get; set; }
        [DataMember] public int SubCategoryID { get; set; }
        [DataMember] public decimal Tax1 { get; set; }
        [DataMember] public int Tax1ID { get; set; }
        /// <summary>
        /// Tax1Perc is a double while Tax1 is a decimal, so the rate carries binary floating-point
        /// rounding that the amount does not.
        /// </summary>
        [DataMember] public double Tax1Perc { get; set; }
        [DataMember] public string TaxLabel { get; set; }
        [DataMember] public string TerminalID { get; set; }
        [DataMember] public bool TipPaid { get; set; }
        [DataMember] public int TipPaid_TransactionID { get; set; }
        [DataMember] public int Tip_AccountID { get; set; }
        [DataMember] public int Tip_UserID { get; set; }
        [DataMember] public int TransactionID { get; set; }
        [DataMember] public decimal UnitPrice { get; set; }
        [DataMember] public int UserID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaTransactionGenerate
    {
        /// <summary>
        /// This is the only member, so the class sends a list of transactions as one named
        /// contract.
        /// </summary>
        [DataMember] public List<BrameviaTransaction> mChargeTransactions { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaTransactionLayout
    {
        /// <summary>
        /// This class and ConfTransactionLayout wrap the same row list and differ only by contract
        /// name.
        /// </summary>
        [DataMember] public List<BrameviaTransaction.sTransDispInfo> Transactions { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class ConfTransactionLayout
    {
        [DataMember] public List<BrameviaTransaction.sTransDispInfo> Transactions { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class TaxInfo
    {
        /// <summary>
        /// These m-prefixed names are properties, not fields, yet the element names still include
        /// the prefix.
        /// </summary>
        [DataMember] public bool mIsActive { get; set; }
        [DataMember] public double mPercentage { get; set; }
        [DataMember] public int mTaxID { get; set; }
    }
}
