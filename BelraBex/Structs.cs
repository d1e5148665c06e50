/*
 * Plain value types that the business classes and the web host pass to each other. They cover
 * charges, debtor statements, recipes, stock movements and accounting export lines; only
 * BillAccount and DebtorInvoice carry any logic. Being structs, they are copied on assignment and
 * when passed, so changing a copy leaves the original as it was. List fields are references,
 * though, and every copy shares them. A default instance has zero IDs, false flags,
 * DateTime.MinValue dates and null strings and lists, so the lists must be created before anything
 * is added.
 */
using System;
using System.Collections.Generic;

namespace BelraBex
{
    /// <summary>
    /// The data structures the business classes and the web host exchange. The first ones moved
    /// here from the classes they were nested in (BrameviaReservation, BrameviaDebtor,
    /// BrameviaTransactionLayout).
    /// </summary>
    public static partial class Structs
    {
        /// <summary>
        /// ToString returns DisplayText, so anything that formats the value shows that text. A
        /// default instance returns null.
        /// </summary>
        public struct BillAccount
        {
            public int ContactID;
            public int AccountID;
            public string DisplayText;
            public override string ToString()
            {
                return DisplayText;
            }
        }

        public struct DebtorCommTrans
        {
            public bool mIsPaid;
            public string mDescription;
            public decimal mAmount;
            public DateTime mDate;
            public DateTime mDatePaid;
        }

        /// <summary>
        /// mType takes its values from BrameviaDebtor.TransType.
        /// </summary>
        public struct DebtorTrans
        {
            public int mInvoiceID;
            public int mTransactionID;
            public int mReservationID;
            public bool mCreditNotePaid;

            public BrameviaDebtor.TransType mType;
            public string mDescription;
            public DateTime mDate;
            public decimal mAmount;
        }

        public struct DebtorInvoice
        {
            public int mInvoiceID;
            public int mReservationID;
            public string mDescription;
            public string mGuestName;
            public DateTime mDate;
            public DateTime mDateDeparture;
            public DateTime mArrivalDate;
            /// <summary>
            /// mTotal is stored on its own and is not derived from the balance below.
            /// </summary>
            public decimal mTotal;
            public decimal mCharges;
            public decimal mPayments;
            public decimal mExpenses;
            public string mVoucher;

            /// <summary>
            /// The three parts are added, not netted, so the sign of payments and expenses comes
            /// from the stored amounts. For example, if payments are stored as -300, charges of 500
            /// give 200.
            /// </summary>
            public decimal balance
            {
                get { return mCharges + mPayments + mExpenses; }
            }
        }

        /// <summary>
        /// Pairs a reservation with a product.
        /// </summary>
        public struct groupDetails {
            public int mResID;
            public int mProductID;
        }
        /// <summary>What to charge: a product for a stay, to whom, and how.</summary>
        public struct ChargeInfo
        {
            public int ChargeTo_AccountID;
            public int ChargeTo_ReservationID;
            public int Original_ReservationID;
            public int ProductID;
            public int RateNameID;
            public int CustomRateID;
            public int ConfResID;
            /// <summary>
            /// Guest counts are short, which limits each to 32767.
            /// </summary>
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public DateTime EffectiveDate;
            public bool IsConfRoom;
            public bool IsTempStorage;
            public bool ChargeConference;
            public bool ForceLongStayRule;
            public bool DoSave;
            public bool IsQuote;
            public bool ApplyExchangeRate;
            public decimal ExchangeRate;
            /// <summary>Agreed amounts per night that replace the rate table's.</summary>
            public List<ReservationRate> ReservationRates;
        }

        /// <summary>An agreed amount for one night of a reservation (SdReservationRates).</summary>
        public struct ReservationRate
        {
            public DateTime EffectiveDate;
            public decimal Amount;
        }

        /// <summary>A member of a group or conference, as charging needs it.</summary>
        public struct ReserInfo
        {
            /// <summary>
            /// Holds the same stay fields as ChargeInfo, plus agent, conference and 24-hour flags,
            /// but no charge-to IDs.
            /// </summary>
            public int ReservationID;
            public int AgentID;
            public int ProductID;
            public int RateNameID;
            public int CustomRateID;
            public int ConfResID;
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public bool IsConference;
            public bool IsConfRoom;
            public bool IsTempStorage;
            public bool Is24Hours;
            public List<ReservationRate> ReservationRates;
        }

        /// <summary>
        /// One line of a recipe: a product or a sub-recipe with its quantity, units and cost as at
        /// CostPriceDate.
        /// </summary>
        public struct RecipeProductDetails
        {
            public int ProductId;
            public int RecipeId;
            public int ProductTypeId;
            public int MeasurementTypeId;
            public decimal Qty;
            public decimal Units;
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public bool IsRecipe;
            public string ProductName;
            public string Measurement;
        }

        public struct RecipeStruct
        {
            public int RecipeID;
            public int ProductTypeID;
            public string Name;
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public bool NeverIssued;
            public bool NeverSold;
            public bool CanBeSoldAsDouble;
            /// <summary>
            /// The ingredient lines; copies of the recipe share this list.
            /// </summary>
            public List<RecipeProductDetails> Products;
        }

        /// <summary>
        /// RecipeStruct without the Products list.
        /// </summary>
        public struct WebRecipeStruct
        {
            public int RecipeID;
            public int ProductTypeID;
            public string Name;
            public decimal CostPrice;
            public DateTime CostPriceDate;
            public bool NeverIssued;
            public bool NeverSold;
            public bool CanBeSoldAsDouble;
        }

        public struct RecipeCostingsStruct
        {
            public int RecipeID;
            public int ProductTypeID;
            public string RecipeName;
            public decimal CostPrice;
            public decimal SellingPrice;
            public decimal SellingPriceExcl;
            /// <summary>
            /// Profit and the margin are stored values; nothing here computes them from the prices.
            /// </summary>
            public decimal Profit;
            public decimal ProfitMarginPercent;
            public bool IsTaxable;
            /// <summary>
            /// Embedded by value, so copying the costing copies the recipe, but both copies share
            /// its Products list.
            /// </summary>
            public RecipeStruct Recipe;
        }

        public struct RecipeCostingsResult
        {
            public int RecipeID;
            public bool Saved;
            public string ResultMessage;
        }

        /// <summary>One product (or recipe) to take out of a storage area.</summary>
        public struct IssueStockStruct
        {
            public int ProductID;
            /// <summary>
            /// Both ProductID and RecipeID are carried, so the struct can name either a product or
            /// a recipe.
            /// </summary>
            public int RecipeID;
            public int StorageAreaID;
            public decimal Quantity;
            public string Measurement;
        }

        /// <summary>The outcome of a check or an action, with the text to show.</summary>
        public struct ResponseStruct
        {
            public int ID;
            public bool Result;
            public string MessageText;
            public string CaptionText;
        }

        /// <summary>One line of a goods-received (or returned) voucher.</summary>
        public struct DetailsStruct
        {
            public int GoodsID;
            public string OrderNumber;
            public int ProductID;
            public decimal UnitsReceived;
            public decimal UnitPrice;
            public decimal TaxPercentage;
            public decimal TotalUnits;
            public int MeasurementID;
            /// <summary>
            /// TotalGoodsOnHand is carried with the line; nothing here computes it.
            /// </summary>
            public decimal TotalGoodsOnHand;
        }

        /// <summary>A transaction as the accounting export sees it.</summary>
        public struct AccountingTransStruct
        {
            public int TransactionID;
            public int InvoiceID;
            public int ReconID;
            public int PaymentTypeID;
            public int ExpenseTypeID;
            public int LevyID;
            public int TaxID;
            /// <summary>
            /// A double beside decimal amounts: C# has no implicit conversion between them, so any
            /// arithmetic mixing the two needs an explicit cast.
            /// </summary>
            public double TaxPercentage;
            public decimal Amount;
            public decimal TaxAmount;
            public string GLCode;
            public string GLDescription;
            public DateTime EffectiveDate;
            public DateTime CreatedDate;
            /// <summary>
            /// DateTime.MinValue unless it is set.
            /// </summary>
            public DateTime ReturnedDate;
            public bool IsReversal;
            public bool IsReFund;
            public bool ExcludeFromOthers;
        }

        /// <summary>The debtor and the closing date of an export.</summary>
        public struct AccountingBalanceStruct
        {
            public string Debtor;
            public DateTime CloseDate;
        }

        /// <summary>The transactions of one export and its debtor.</summary>
        public struct AccountingExportStruct
        {
            public List<AccountingTransStruct> Transactions;
            public AccountingBalanceStruct Balances;
        }

        /// <summary>One ledger line of an export.</summary>
        public struct AccountingLineItem
        {
            public string GLCode;
            public string GLDescription;
            public string Debtor;
            public int TaxID;
            /// <summary>
            /// A double, like TaxPercentage above, so it needs a cast before use with the decimal
            /// amounts.
            /// </summary>
            public double TaxPerc;
            public int ExpenseTypeID;
            public decimal Amount;
            public decimal AmountExl;
            public decimal TaxAmount;
            public bool IsWriteOff;
            public bool IsRefund;
            public bool IsReturns;
            public bool IsCreditNote;
            public bool IsPayment;
            public bool IsPaymentMade;
            public bool IsDepositPayment;
            public bool IsAllocation;
            public DateTime EffectiveDate;
            public DateTime DateCreated;
            /// <summary>
            /// Null in a default instance, so it must be created before IDs are added.
            /// </summary>
            public List<int> CredNoteTransIds;
        }

        /// <summary>Which transactions of an export one ledger line sums.</summary>
        public struct BalanceStruct
        {
            /// <summary>
            /// The transactions from which this line's total is taken.
            /// </summary>
            public List<AccountingTransStruct> Transactions;
            public string GLCode;
            public int ReconID;
            public Enums.ReportAccountingType AccountingType;
            /// <summary>
            /// Int key and double value, the same types as AccountingTransStruct.TaxID and
            /// TaxPercentage.
            /// </summary>
            public KeyValuePair<int, double> Tax;
            public DateTime CloseDate;
            public bool IsExpenseType;
            public bool ExcludeOthers;
            public bool IsReturns;
            public bool IsLevies;
            public bool IsCreditNotes;
            public bool IsDeposit;
            public bool PaymentsMade;
            public bool AllTaxes;
            public bool Invoiced;
        }
    }
}
