/*
 * Data contracts for a venue's configuration: currency, POS terminals, devices, cash
 * denominations, database scripts, expense types, modifier and POS rate rules, payment types, and
 * the large SdlVenueInfo settings record with its nested ConfInvoiceSetup. Like the transaction
 * contracts, they are passive property bags that share one contract namespace, and their property
 * names are the element names. Rule ranges, weekdays and times are kept as strings, so nothing
 * here parses or checks them; both ends must agree on their format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class BrameviaCurrency
    {
        /// <summary>
        /// ExchangeRate is a decimal; Name and Symbol are free text with no format enforced.
        /// </summary>
        [DataMember] public decimal ExchangeRate { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string Symbol { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaTerminal
    {
        /// <summary>
        /// Both lists stay null when omitted, so a terminal with no entries may arrive as null
        /// rather than as an empty list.
        /// </summary>
        [DataMember] public List<CategoryStoragePrinter> CategoryStoragePrinterList { get; set; }
        [DataMember] public bool IsActive { get; set; }
        /// <summary>
        /// PosTerminalID is the numeric key while TermNo is a string, as is TerminalNo in
        /// SdlPOSRateRules.
        /// </summary>
        [DataMember] public int PosTerminalID { get; set; }
        [DataMember] public string Printer { get; set; }
        [DataMember] public List<int> ProductTypes { get; set; }
        [DataMember] public int RevGroup { get; set; }
        [DataMember] public string TermName { get; set; }
        [DataMember] public string TermNo { get; set; }
        [DataMember] public int VenueID { get; set; }
    }

    /// <summary>
    /// It declares no data members, so it serializes as an empty element and carries only its type.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class DevicesDeviceExecuteInfo
    {
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class DevicesDeviceInfo
    {
        [DataMember] public int AppType { get; set; }
        /// <summary>
        /// MacAddress is free text; no format is enforced here.
        /// </summary>
        [DataMember] public string MacAddress { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlCashDenominations
    {
        /// <summary>
        /// Each record is a type-and-amount pair; no ordering or uniqueness is kept across a list
        /// of them.
        /// </summary>
        [DataMember] public int CashDenominationType { get; set; }
        [DataMember] public decimal Value { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlDBScripts
    {
        /// <summary>
        /// Scripts keeps the order the sender wrote, because collections serialize in sequence.
        /// </summary>
        [DataMember] public List<DBScriptInfo> Scripts { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class SdlExpenseType
    {
        [DataMember] public int ExpenseTypeID { get; set; }
        /// <summary>
        /// IsTaxable reads as false when the element is absent, so an expense type sent without it
        /// counts as non-taxable.
        /// </summary>
        [DataMember] public bool IsTaxable { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlModifierRules
    {
        [DataMember] public int ActiveRuleID { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public int ModifierRuleID { get; set; }
        [DataMember] public int ProductID { get; set; }
        /// <summary>
        /// The two decimal replacement values go with the string fields ValueFrom, ValueTo and
        /// WeekDays. Those strings are not parsed here, so their format is set by whoever writes
        /// and reads them.
        /// </summary>
        [DataMember] public decimal ReplaceValueX { get; set; }
        [DataMember] public decimal ReplaceValueY { get; set; }
        [DataMember] public string ValueFrom { get; set; }
        [DataMember] public string ValueTo { get; set; }
        [DataMember] public string WeekDays { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlPOSRateRules
    {
        /// <summary>
        /// This has the same string range and weekday fields as SdlModifierRules, but it is scoped
        /// by ProductID, ProductTypeID, RateID and TerminalNo and carries three replacement values.
        /// </summary>
        [DataMember] public int ActiveRuleID { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public int POSRateRuleID { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public int ProductTypeID { get; set; }
        [DataMember] public int RateID { get; set; }
        [DataMember] public decimal ReplaceValue1 { get; set; }
        [DataMember] public decimal ReplaceValue2 { get; set; }
        [DataMember] public decimal ReplaceValue3 { get; set; }
        [DataMember] public string TerminalNo { get; set; }
        [DataMember] public string ValueFrom { get; set; }
        [DataMember] public string ValueTo { get; set; }
        [DataMember] public string WeekDays { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlPaymentType
    {
        /// <summary>
        /// IsActive and PosSelectable are independent flags; both read as false when absent.
        /// </summary>
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int PaymentTypeID { get; set; }
        [DataMember] public bool PosSelectable { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class SdlVenueInfo
    {
        /// <summary>
        /// Each document kind (invoice, pro forma, deposit, quotation, waitlist, and the casual and
        /// debtor variants) has its own Banking, Cancel and Package flags. Most kinds also have
        /// Header, Message, Format and Word template members, so adding a document kind means
        /// adding a matching set.
        /// </summary>
        [DataMember] public string AddressWorkAddress { get; set; }
        [DataMember] public string AddressWorkCity { get; set; }
        [DataMember] public int AddressWorkCntryID { get; set; }
        [DataMember] public string AddressWorkCode { get; set; }
        [DataMember] public string AddressWorkProv { get; set; }
        [DataMember] public bool AutoInvPostedDebtorsFromPOS { get; set; }
        [DataMember] public string BankAccountHolder { get; set; }
        [DataMember] public string BankAccountNumber { get; set; }
        [DataMember] public string BankBranchCode { get; set; }
        [DataMember] public string BankBranchName { get; set; }
        [DataMember] public string BankName { get; set; }
        [DataMember] public string BankSwiftCode { get; set; }
        [DataMember] public bool CasualInvoiceBanking { get; set; }
        [DataMember] public bool CasualInvoiceCancel { get; set; }
        [DataMember] public bool CasualInvoicePackage { get; set; }
        [DataMember] public bool CasualProformaBanking { get; set; }
        [DataMember] public bool CasualProformaCancel { get; set; }
        [DataMember] public bool CasualProformaPackage { get; set; }
        /// <summary>
        /// This nested contract is null when the sender leaves it out, so check it before reading
        /// ConfPackagesSummariseBy.
        /// </summary>
        [DataMember] public ConfInvoiceSetup ConfInvoiceSetup { get; set; }
        [DataMember] public bool CRSActive { get; set; }
        [DataMember] public bool CancelReservationWithPayments { get; set; }
        [DataMember] public string CancellationPolicy { get; set; }
        [DataMember] public string CancellationPolicyConference { get; set; }
        [DataMember] public string CompanyRegNumber { get; set; }
        [DataMember] public string ContactText1 { get; set; }
        [DataMember] public string ContactText2 { get; set; }
        [DataMember] public bool ConvertCustomDocsPDF { get; set; }
        [DataMember] public string CurrencySymbol { get; set; }
        /// <summary>
        /// DaldefenKey and DaldefenToken are Guids written in their standard text form; the
        /// matching merchant and site IDs are ints.
        /// </summary>
        [DataMember] public Guid DaldefenKey { get; set; }
        [DataMember] public int DaldefenMerchantID { get; set; }
        [DataMember] public int DaldefenSiteID { get; set; }
        [DataMember] public Guid DaldefenToken { get; set; }
        [DataMember] public bool DebtorInvoiceBanking { get; set; }
        [DataMember] public bool DebtorInvoiceCancel { get; set; }
        [DataMember] public bool DebtorInvoicePackage { get; set; }
        [DataMember] public bool DebtorProformaBanking { get; set; }
        [DataMember] public bool DebtorProformaCancel { get; set; }
        [DataMember] public bool DebtorProformaPackage { get; set; }
        [DataMember] public bool DepositBanking { get; set; }
        [DataMember] public bool DepositCancel { get; set; }
        /// <summary>
        /// The Format members are ints whose values are not defined in this contract.
        /// </summary>
        [DataMember] public int DepositFormat { get; set; }
        [DataMember] public string DepositHeader { get; set; }
        [DataMember] public string DepositMessage { get; set; }
        [DataMember] public bool DepositPackage { get; set; }
        [DataMember] public string EmailManager { get; set; }
        [DataMember] public int InterfaceUserID { get; set; }
        [DataMember] public bool InvoiceBanking { get; set; }
        [DataMember] public bool InvoiceCancel { get; set; }
        [DataMember] public int InvoiceFormat { get; set; }
        [DataMember] public string InvoiceHeader { get; set; }
        [DataMember] public string InvoiceMessage { get; set; }
        [DataMember] public bool InvoicePackage { get; set; }
        [DataMember] public bool InvoiceStandardSummary { get; set; }
        /// <summary>
        /// InvoiceSummarisePackages and InvoiceSummarisePackagesByDay are separate flags; nothing
        /// here stops both from being set.
        /// </summary>
        [DataMember] public bool InvoiceSummarisePackages { get; set; }
        [DataMember] public bool InvoiceSummarisePackagesByDay { get; set; }
        [DataMember] public string KeyCardApplicationName { get; set; }
        [DataMember] public string KeyCardHostName { get; set; }
        [DataMember] public string KeyCardLicenseCode { get; set; }
        /// <summary>
        /// KeyCardPortNumber and KeyCardProvider are ints and read as 0 when absent; the other
        /// KeyCard settings are strings.
        /// </summary>
        [DataMember] public int KeyCardPortNumber { get; set; }
        [DataMember] public int KeyCardProvider { get; set; }
        [DataMember] public string KeyCardUserGroup { get; set; }
        [DataMember] public string KeyCardUserType { get; set; }
        [DataMember] public string LevyHeading { get; set; }
        [DataMember] public int LogoImageID { get; set; }
        [DataMember] public string ManualReservationText { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string OnlineReservationText { get; set; }
        [DataMember] public bool ProFormaBanking { get; set; }
        [DataMember] public bool ProFormaCancel { get; set; }
        [DataMember] public string ProFormaHeader { get; set; }
        [DataMember] public string ProFormaMessage { get; set; }
        [DataMember] public bool ProFormaPackage { get; set; }
        [DataMember] public int ProformaFormat { get; set; }
        [DataMember] public bool PromptCashup { get; set; }
        [DataMember] public bool ProtectReports { get; set; }
        [DataMember] public bool QuotationBanking { get; set; }
        [DataMember] public bool QuotationCancel { get; set; }
        [DataMember] public int QuotationFormat { get; set; }
        [DataMember] public string QuotationHeader { get; set; }
        [DataMember] public string QuotationMessage { get; set; }
        [DataMember] public bool QuotationPackage { get; set; }
        [DataMember] public string ReservationText2 { get; set; }
        [DataMember] public string ReservationText3 { get; set; }
        /// <summary>
        /// ReviewTotalScore is its own member; nothing here derives it from the other four scores.
        /// </summary>
        [DataMember] public decimal ReviewCleanScore { get; set; }
        [DataMember] public decimal ReviewComfortScore { get; set; }
        [DataMember] public decimal ReviewLocationScore { get; set; }
        [DataMember] public decimal ReviewTotalScore { get; set; }
        [DataMember] public decimal ReviewValueScore { get; set; }
        [DataMember] public int ScaleEANCode { get; set; }
        [DataMember] public bool ShowCustomHeader { get; set; }
        [DataMember] public bool ShowSubTotals { get; set; }
        [DataMember] public bool ShowSummary { get; set; }
        [DataMember] public string TelBusiness { get; set; }
        [DataMember] public string TelFax { get; set; }
        /// <summary>
        /// TimeArrive and TimeDepart are strings, not DateTime or TimeSpan, so they pass through
        /// unparsed.
        /// </summary>
        [DataMember] public string TimeArrive { get; set; }
        [DataMember] public string TimeDepart { get; set; }
        [DataMember] public string VATRegNo { get; set; }
        [DataMember] public int VenueID { get; set; }
        [DataMember] public bool WaitlistBanking { get; set; }
        [DataMember] public bool WaitlistCancel { get; set; }
        [DataMember] public int WaitlistFormat { get; set; }
        [DataMember] public string WaitlistHeader { get; set; }
        [DataMember] public string WaitlistMessage { get; set; }
        [DataMember] public bool WaitlistPackage { get; set; }
        [DataMember] public string WebSite { get; set; }
        /// <summary>
        /// There is one int template identifier per document kind, parallel to the Format members.
        /// </summary>
        [DataMember] public int WordDepositTemplate { get; set; }
        [DataMember] public int WordInvoiceTemplate { get; set; }
        [DataMember] public int WordProformaTemplate { get; set; }
        [DataMember] public int WordQuotationTemplate { get; set; }
        [DataMember] public int WordWaitlistTemplate { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class ConfInvoiceSetup
    {
        /// <summary>
        /// This is an int selector whose values are not defined in this contract.
        /// </summary>
        [DataMember] public int ConfPackagesSummariseBy { get; set; }
    }
}
