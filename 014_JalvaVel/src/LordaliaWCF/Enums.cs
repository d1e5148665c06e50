using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF.Enums
{
    public enum ActivityCategory
    {
        ApplicationChange, Budget, GuestCategory, Maintenance, NightsBridge, POS, Pos, PosOperations, Posting,
        Report, ReportAccessed, Reservation, Staff_Accounts, StockAdjustment, StockTake, StockTakeDone,
        TRANSACTION, TransactionCancelled
    }

    public enum App
    {
        SOS = ShAppTypes.ShCSS, POS = ShAppTypes.POS
    }

    public static class ApplicationName
    {
        public const ShAppTypes ConferenceManager = ShAppTypes.ShCMS;
    }

    public enum BookingComReportType
    {
        CCInvalid = 1, StayChanged = 2, NoShow = 3, Delete
    }

    public static class ESIIAPP
    {
        public const ShAppTypes ESEMPER = ShAppTypes.ShCMS;
    }

    public enum ExpenseTypeConsts
    {
        ConferenceCommission, Gratuity, PosCommission, ReservationCommission
    }

    public enum HTMLDocType
    {
        CASH_SALE, CashSale, CasualInvoice, CasualProforma, ConfInvoice, ConfProForma, Confirmation,
        DEPOSIT_PAYMENT_REQUEST, DebtorInvoice, DebtorProForma, Deposit, DepositForm, INVOICE, Invoice,
        InvoiceStandAlone, POS, PROFORMA, Pdf, ProForma, ProFormaRes, ProFormaStandAlone, Pro_Forma, Proforma,
        Quotation, Quote, QuoteScreen, RateCard, RateQuote, Tax, TaxDeposit, VenueQuotation, WaitList,
        Waitlist, WaitlistAgent, WebConfirmation, WebRequest, WebRequestApproval, casualInvoice,
        casualProforma, deposit, eMail, email, fidelioOrHSFolioInvoice, invoice, proforma, quotation,
        unpaidInvoice, waitlist
    }

    public static class InvoiceConsts
    {
        public const int WORD = 1, WORD_VER_6 = 2, HTML = 3, PDF = 4;
    }

    public enum InvoiceTypeConsts
    {
        FOR_ACCOUNT, FOR_GROUP_GUESTS, FOR_GROUP_RESPONSIBLE, FOR_GUEST, FOR_RESPONSIBLE_PERSON
    }

    public enum MeasurementTypes
    {
        Unit = 0, Units = Unit, Count = Unit, ByQuantity = Unit, Weight = 1, KG = Weight, Kilograms = Weight,
        ByWeight = Weight, KilogramGram = Weight, Volume = 2, Litre = Volume, Litres = Volume,
        Liters = Volume, ByVolume = Volume, LiterMilliliter = Volume, Size = 3
    }

    public enum NoteEntity
    {
        Folio, POS
    }

    public enum PayBayTransactionType
    {
        Sale, Refund
    }

    public enum PosTableType
    {
        CashSale, Closed, Delivery, Room, Sitting, TakeOut
    }

    public enum ProductTypeTypes
    {
        Accomodation, GolfCourse, Main, Product, Stock, SubCategory, cPTypeProduct
    }

    public enum RateConsts
    {
        FoodBeverages
    }

    public enum RateTypeConsts
    {
        NonAccommodation, perDay, perPerson
    }

    public enum RemoteResTypeEnum
    {
        NightsBridge, Semper
    }

    public enum ReportAccountingType
    {
        DayEnd, MonthEnd, CloseAndPost
    }

    public enum SdlExpenseTypes
    {
        Refund = 1, Commission = 2, FullPayment
    }

    public enum SdlPaymentTypes
    {
        Cash = 1, CreditCard = 2, Cheque = 3
    }

    public enum ShAppTypes
    {
        ShTests = 0, ShBOS = 1, ShRES = 2, ShCRM = 4, ShBANK = 8, ShINT = 0x10, ShDBMaint = 0x20,
        ShCSales = 0x40, ShCMS = 0x80, ShCSS = 0x100, ShServer = 0x200, ShNBint = 0x400, POS = 0x800,
        ShRESTORE = 0x1000, LordaliaWeb = 0x2000, Activites = 0x4000, appMonkey = 0x8000, APP_ACCOMM = ShRES,
        Reservations = ShRES, HotelReservations = ShRES, APP_CMS = ShCMS, Conferences = ShCMS,
        appConferenceCentre = ShCMS, APP_REST = POS, appLordaliaPOS = POS
    }

    public enum TransactionTypes
    {
        Charge, ChargeTran, Credit, DeAssignStock, Debit, Expense, Generic, None, Normal, OtherExpense,
        POSTransaction, Product, ProductCharge, RestaurantTransaction, Sale, Standard, pos
    }

    public enum TransactionViewConsts
    {
        ACCOUNTING_PROFORMA, ALL_DISPLAY, CashierView, Debtors, GroupView, Guest, TaxInvoice
    }

    public enum WaitListTypeConsts
    {
        OnWaitlist
    }
}
