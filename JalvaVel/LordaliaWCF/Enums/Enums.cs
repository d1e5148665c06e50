/*
 * Define the enumerations and constant groups that both sides of the service use for app types,
 * document kinds, transaction kinds and lookup codes. Enums marked with DataContract go on the
 * wire under their EnumMember names, so renaming a marked member changes the message, while
 * members without EnumMember are not part of the contract. Most enums number their members
 * implicitly from 0 in declaration order. Inserting or reordering members therefore renumbers
 * every later value wherever those numbers are stored or cast. The static classes hold plain
 * constants that are never serialized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF.Enums
{
    /// <summary>
    /// Implicit values run from 0 to 17; POS (5) and Pos (6) are separate categories that differ
    /// only in case, not aliases.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum ActivityCategory
    {
        [EnumMember] ApplicationChange, [EnumMember] Budget, [EnumMember] GuestCategory,
        [EnumMember] Maintenance, [EnumMember] NightsBridge, [EnumMember] POS, [EnumMember] Pos,
        [EnumMember] PosOperations, [EnumMember] Posting, [EnumMember] Report, [EnumMember] ReportAccessed,
        [EnumMember] Reservation, [EnumMember] Staff_Accounts, [EnumMember] StockAdjustment,
        [EnumMember] StockTake, [EnumMember] StockTakeDone, [EnumMember] TRANSACTION,
        [EnumMember] TransactionCancelled
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum App
    {
        /// <summary>
        /// Each member takes its value from ShAppTypes, so SOS is 0x100 (256) and POS is 0x800
        /// (2048), and a cast between App and ShAppTypes keeps the same number.
        /// </summary>
        [EnumMember] SOS = ShAppTypes.ShCSS, [EnumMember] POS = ShAppTypes.POS
    }

    public static class ApplicationName
    {
        /// <summary>
        /// ConferenceManager is ShCMS (0x80), the same value as ESIIAPP.ESEMPER and
        /// ShAppTypes.Conferences.
        /// </summary>
        public const ShAppTypes ConferenceManager = ShAppTypes.ShCMS;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum BookingComReportType
    {
        /// <summary>
        /// Delete has no explicit value and follows NoShow = 3, so it is 4; no member has the value
        /// 0.
        /// </summary>
        [EnumMember] CCInvalid = 1, [EnumMember] StayChanged = 2, [EnumMember] NoShow = 3, [EnumMember] Delete
    }

    public static class ESIIAPP
    {
        public const ShAppTypes ESEMPER = ShAppTypes.ShCMS;
    }

    /// <summary>
    /// Implicit values 0 to 3; this is a separate enum from SdlExpenseTypes, whose numbering starts
    /// at 1.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum ExpenseTypeConsts
    {
        [EnumMember] ConferenceCommission, [EnumMember] Gratuity, [EnumMember] PosCommission,
        [EnumMember] ReservationCommission
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum HTMLDocType
    {
        /// <summary>
        /// Marked members are numbered 0 to 33 in declaration order, for example Invoice is 11 and
        /// Quote is 19, so adding one mid-list shifts every later number.
        /// </summary>
        [EnumMember] CashSale, [EnumMember] CasualInvoice, [EnumMember] CasualProforma,
        [EnumMember] ConfInvoice, [EnumMember] ConfProForma, [EnumMember] Confirmation,
        [EnumMember] DEPOSIT_PAYMENT_REQUEST, [EnumMember] DebtorInvoice, [EnumMember] DebtorProForma,
        [EnumMember] Deposit, [EnumMember] DepositForm, [EnumMember] Invoice, [EnumMember] InvoiceStandAlone,
        [EnumMember] POS, [EnumMember] Pdf, [EnumMember] ProForma, [EnumMember] ProFormaRes,
        [EnumMember] ProFormaStandAlone, [EnumMember] Quotation, [EnumMember] Quote, [EnumMember] QuoteScreen,
        [EnumMember] RateCard, [EnumMember] RateQuote, [EnumMember] Tax, [EnumMember] TaxDeposit,
        [EnumMember] VenueQuotation, [EnumMember] Waitlist, [EnumMember] WaitlistAgent,
        [EnumMember] WebConfirmation, [EnumMember] WebRequest, [EnumMember] WebRequestApproval,
        [EnumMember] eMail, [EnumMember] fidelioOrHSFolioInvoice, [EnumMember] unpaidInvoice,
        // Other spellings of the same documents, used by older and newer callers alike.
        CASH_SALE = CashSale, casualInvoice = CasualInvoice, casualProforma = CasualProforma,
        /// <summary>
        /// These spellings compare equal to their targets: invoice and INVOICE are both 11, and
        /// Enum.Parse accepts them. ToString on a shared value may return any of the names, so
        /// compare values rather than strings.
        /// </summary>
        deposit = Deposit, email = eMail, INVOICE = Invoice, invoice = Invoice, PROFORMA = ProForma,
        /// <summary>
        /// quotation maps to Quotation (18), not to Quote (19), which is a separate document type.
        /// </summary>
        Pro_Forma = ProForma, Proforma = ProForma, proforma = ProForma, quotation = Quotation,
        WaitList = Waitlist, waitlist = Waitlist
    }

    public static class InvoiceConsts
    {
        /// <summary>
        /// Plain int constants from 1 to 4; an int left at 0 matches none of them.
        /// </summary>
        public const int WORD = 1, WORD_VER_6 = 2, HTML = 3, PDF = 4;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum InvoiceTypeConsts
    {
        [EnumMember] FOR_ACCOUNT, [EnumMember] FOR_GROUP_GUESTS, [EnumMember] FOR_GROUP_RESPONSIBLE,
        [EnumMember] FOR_GUEST, [EnumMember] FOR_RESPONSIBLE_PERSON
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum MeasurementTypes
    {
        /// <summary>
        /// Four values carry many names: Unit, Units, Count and ByQuantity are all 0, and KG,
        /// Kilograms, ByWeight and KilogramGram all equal Weight (1). Unlike the HTMLDocType
        /// spellings, these aliases are marked EnumMember.
        /// </summary>
        [EnumMember] Unit = 0, [EnumMember] Units = Unit, [EnumMember] Count = Unit,
        [EnumMember] ByQuantity = Unit, [EnumMember] Weight = 1, [EnumMember] KG = Weight,
        [EnumMember] Kilograms = Weight, [EnumMember] ByWeight = Weight, [EnumMember] KilogramGram = Weight,
        [EnumMember] Volume = 2, [EnumMember] Litre = Volume, [EnumMember] Litres = Volume,
        [EnumMember] Liters = Volume, [EnumMember] ByVolume = Volume, [EnumMember] LiterMilliliter = Volume,
        [EnumMember] Size = 3
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum NoteEntity
    {
        [EnumMember] Folio, [EnumMember] POS
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum PayBayTransactionType
    {
        /// <summary>
        /// Sale is 0, so an unset PayBayTransactionType reads as Sale.
        /// </summary>
        [EnumMember] Sale, [EnumMember] Refund
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum PosTableType
    {
        // SdPosTabs.TableTypeID. A table the POS names itself from the room and guest is 4, which Rename Table
        // refuses; an ordinary table (New Table, a split-off table) is 0.
        [EnumMember] Sitting = 0, [EnumMember] TakeOut = 1, [EnumMember] Delivery = 2, [EnumMember] CashSale = 3,
        /// <summary>
        /// Values are explicit, so reordering members leaves stored TableTypeID codes unchanged.
        /// </summary>
        [EnumMember] Room = 4, [EnumMember] Closed = 5
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum ProductTypeTypes
    {
        // SdlProductTypes.ProductTypeType as BelraBex stores it: 0 product, 1 accommodation, 2 conference, 3 inventory.
        [EnumMember] Product = 0, [EnumMember] Accomodation = 1, [EnumMember] Conference = 2, [EnumMember] Stock = 3,
        /// <summary>
        /// GolfCourse (4) and SubCategory (5) follow the four stored types; Main and cPTypeProduct
        /// equal Product (0) but carry no EnumMember.
        /// </summary>
        [EnumMember] GolfCourse = 4, [EnumMember] SubCategory = 5, Main = Product, cPTypeProduct = Product
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum RateConsts
    {
        [EnumMember] FoodBeverages
    }

    /// <summary>
    /// perDay, perPerson and Sliding take their values implicitly after NonAccommodation = -1, so
    /// inserting a member before perDay would shift the stored codes.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum RateTypeConsts
    {
        // SdMonthRates.RateType as BelraBex reads it: 0 per unit, 1 per person, 2 sliding; NonAccommodation when no row prices it.
        [EnumMember] NonAccommodation = -1, [EnumMember] perDay, [EnumMember] perPerson, [EnumMember] Sliding
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum RemoteResTypeEnum
    {
        /// <summary>
        /// NightsBridge here is 0 and has no tie to ActivityCategory.NightsBridge (4); the two
        /// enums share a name, not a value.
        /// </summary>
        [EnumMember] NightsBridge, [EnumMember] Semper
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum ReportAccountingType
    {
        [EnumMember] DayEnd, [EnumMember] MonthEnd, [EnumMember] CloseAndPost
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum SdlExpenseTypes
    {
        /// <summary>
        /// FullPayment follows Commission = 2, so it is 3; no member is 0, so
        /// default(SdlExpenseTypes) names none of them.
        /// </summary>
        [EnumMember] Refund = 1, [EnumMember] Commission = 2, [EnumMember] FullPayment
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum SdlPaymentTypes
    {
        /// <summary>
        /// Codes start at 1, so an unset value (0) is not a payment type.
        /// </summary>
        [EnumMember] Cash = 1, [EnumMember] CreditCard = 2, [EnumMember] Cheque = 3
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum ShAppTypes
    {
        /// <summary>
        /// From ShBOS upward each distinct value is a single bit, so values can be OR-ed without
        /// overlap: ShRES | ShCMS is 0x82 (130). With no Flags attribute such a combination has no
        /// member name, and ShTests (0) has no bit.
        /// </summary>
        [EnumMember] ShTests = 0, [EnumMember] ShBOS = 1, [EnumMember] ShRES = 2, [EnumMember] ShCRM = 4,
        [EnumMember] ShBANK = 8, [EnumMember] ShINT = 0x10, [EnumMember] ShDBMaint = 0x20,
        [EnumMember] ShCSales = 0x40, [EnumMember] ShCMS = 0x80, [EnumMember] ShCSS = 0x100,
        [EnumMember] ShServer = 0x200, [EnumMember] ShNBint = 0x400, [EnumMember] POS = 0x800,
        [EnumMember] ShRESTORE = 0x1000, [EnumMember] LordaliaWeb = 0x2000, [EnumMember] Activites = 0x4000,
        /// <summary>
        /// From APP_ACCOMM on, the members are aliases: APP_ACCOMM, Reservations and
        /// HotelReservations are all ShRES (2), and the conference names below are ShCMS (0x80).
        /// </summary>
        [EnumMember] appMonkey = 0x8000, [EnumMember] APP_ACCOMM = ShRES, [EnumMember] Reservations = ShRES,
        [EnumMember] HotelReservations = ShRES, [EnumMember] APP_CMS = ShCMS,
        [EnumMember] Conferences = ShCMS, [EnumMember] appConferenceCentre = ShCMS,
        /// <summary>
        /// APP_REST and appLordaliaPOS equal POS (0x800), the same value App.POS uses.
        /// </summary>
        [EnumMember] APP_REST = POS, [EnumMember] appLordaliaPOS = POS
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum TransactionTypes
    {
        /// <summary>
        /// Implicit values run from 0 to 16 in declaration order. None is 7, not 0, so an unset
        /// TransactionTypes reads as Charge, and POSTransaction (10) and pos (16) are distinct
        /// members.
        /// </summary>
        [EnumMember] Charge, [EnumMember] ChargeTran, [EnumMember] Credit, [EnumMember] DeAssignStock,
        [EnumMember] Debit, [EnumMember] Expense, [EnumMember] Generic, [EnumMember] None,
        [EnumMember] Normal, [EnumMember] OtherExpense, [EnumMember] POSTransaction, [EnumMember] Product,
        [EnumMember] ProductCharge, [EnumMember] RestaurantTransaction, [EnumMember] Sale,
        [EnumMember] Standard, [EnumMember] pos
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum TransactionViewConsts
    {
        /// <summary>
        /// Implicit values 0 to 6, so ACCOUNTING_PROFORMA is the default.
        /// </summary>
        [EnumMember] ACCOUNTING_PROFORMA, [EnumMember] ALL_DISPLAY, [EnumMember] CashierView,
        [EnumMember] Debtors, [EnumMember] GroupView, [EnumMember] Guest, [EnumMember] TaxInvoice
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex.Enums")]
    public enum WaitListTypeConsts
    {
        /// <summary>
        /// OnWaitlist is the only member and has the value 0.
        /// </summary>
        [EnumMember] OnWaitlist
    }
}
