/*
 * Holds the CRM's records as plain serializable data with no behaviour: a client with its
 * contacts, remarks and product codes, plus remark, prospect and follow-up message records. String
 * fields start as "" and ID fields as -1. This matches DBCommands, where SQLGetId returns -1 for a
 * database NULL and SQLSetIdParm writes NULL for any ID of zero or below, so an unset ID becomes
 * NULL in the database and -1 again when read back.
 */
using System;
using System.Collections.Generic;

namespace LanteLio
{
    /// <summary>
    /// A client (venue) of the support CRM as the LANBERIX service keeps it. Passed between the CRM and the
    /// service with BinaryFormatter, so both sides share this type.
    /// </summary>
    [Serializable]
    public partial class Client
    {
        /// <summary>
        /// Contact is a value type. Assigning through Contacts[i] changes the array element in
        /// place, but a copy taken into a local variable must be stored back into the array for the
        /// change to stay.
        /// </summary>
        [Serializable]
        public struct Contact
        {
            public int ContactID;
            public int ContactTypeID;
            public bool Invoices;
            public bool IsDeleted;
            public string FirstName;
            public string LastName;
            public string Tel;
            public string Cell;
            public string Fax;
            public string Email;
        }

        /// <summary>
        /// -1 means no ID; SQLSetIdParm turns it into NULL.
        /// </summary>
        public int ClientID = -1;
        public string Name = "";
        /// <summary>
        /// Starts as an empty array, not null, so a new client can be enumerated straight away.
        /// </summary>
        public Contact[] Contacts = new Contact[0];
        public List<Remarks> Remarks = new List<Remarks>();
        // Codes of the products the client has.
        public List<string> Products = new List<string>();

        public string Website = "", TEL = "", Message = "", Remark = "", Version = "", WCFURL = "", PMS2WEBUrl = "";
        public string CompanyGroup = "", CurrencySymbol = "", Industry = "", TaxNumber = "", PastelAccountNumber = "", VCSTerminalID = "";
        public string CancelReason = "", Frequency = "", VenueStatus = "", SupportAreaName = "", ProspectStatusName = "", ProductLead = "";
        public string PhysicalAddress = "", PhysicalCity = "", PhysicalCode = "", PhysicalProvince = "";
        public string PostalAddress = "", PostalCity = "", PostalCode = "", PostalProvince = "";
        public int PhysicalCountryID = -1, PostalCountryID = -1;
        public int VenueStatusID = -1, SupportAreaID = -1, ResponsibleUserID = -1, ProspectStatusID = -1;
        /// <summary>
        /// Rooms, ConfRooms and NumTickets have no initialiser, so they start at 0 rather than the
        /// -1 used for the IDs.
        /// </summary>
        public int CreatedUser = -1, SavedUserID = -1, Rooms, ConfRooms, NumTickets;
        /// <summary>
        /// Joined and DemoExpireDate start at midnight today and DateSaved at the current time.
        /// DateCancelled has no initialiser, so it starts at DateTime.MinValue.
        /// </summary>
        public DateTime Joined = DateTime.Today, DateSaved = DateTime.Now, DateCancelled, DemoExpireDate = DateTime.Today;
        public bool Archive, Consent, OnlineTermsRecieved, DEMO, IsDebug, IsLite, IsProspect, IsUnlimited, DisallowUpgrade, RequestBackup;
        public bool CMS, CRM, CSS, GOA, NBINT, POSI, SBE, SMS, LordaliaPOS, Is100Trans, ExportInvoice, IntellimetrixxInterface, MajesticInterface;

        // Debit order.
        public decimal DebitOrderAmount;
        public string DebitOrderAccHolder = "", DebitOrderAccNo = "", DebitOrderActiveMonth = "", DebitOrderBankName = "", DebitOrderBranchName = "";
        /// <summary>
        /// The branch code is an int with -1 for unset, unlike the other debit-order details, which
        /// are strings starting empty.
        /// </summary>
        public int DebitOrderBranchCode = -1;
        public bool IsCurrentAcc, IsSavingsAcc, IsTransAcc;

        // Online payments (eCommerce) and card-not-present (MOTO) payments.
        public string BankingRedirectURL = "", BankingUserGroup = "", BankingCode = "", BankingPassword = "", BankingUsername = "";
        public string BankingMotoCode = "", BankingMotoPassword = "", BankingMotoUsername = "";
        /// <summary>
        /// These four IDs use -1 for unset, like every other ID field here.
        /// </summary>
        public int BankingCurrencyID = -1, BankingProductID = -1, BankingMotoCurrencyID = -1, BankingMotoProductID = -1;
        public decimal BankingPerc, BankingMotoPerc;
        public bool BankingSMS;

        // Invoicing of the central reservations (CRS), online (OW) and PMS products.
        public decimal CRSAccomTotalOneMonth, CRSAccomTotalThreeMonths, CRSAccomTotalSixMonths, CRSAccomTotalYear;
        public decimal CRSAgentAmount, CRSAgentPerc, CRSAmount, CRSMonthlyAmount, CRSPerc;
        public int CRSAgentID = -1, CRSPaymentMethodID = -1;
        /// <summary>
        /// These dates and the other invoice dates below have no initialiser, so they start at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CRSCommencementDate, CRSNextInvoiceDate;
        public decimal OWAccomTotalOneMonth, OWAccomTotalThreeMonths, OWAccomTotalSixMonths, OWAccomTotalYear;
        public decimal OWAgentAmount, OWAmount, OWMonthlyAmount, OWPerc;
        public int OWAgentID = -1, OWPaymentMethodID = -1;
        public DateTime OWCommencementDate, OWNextInvoiceDate;
        public decimal PMSAgentAmount, PMSAgentPerc, PMSCompanyAmount, PMSCompanyPerc;
        public int PMSAgentID = -1, PMSGroupCompanyID = -1, PMSPartnerID = -1, PMSPaymentMethodID = -1;
        public DateTime PMSCommencementDate, PMSCompanyEndDate, PMSNextInvoiceDate;
        public string InvoiceLogoURL = "", InvoiceText = "";
        public int SupportMonthsOutstanding, SupportOtherMonthsOutstanding;
        public decimal SupportOtherAmount;
    }

    /// <summary>
    /// A remark kept on a client: the current one is active, earlier ones are its history.
    /// </summary>
    [Serializable]
    public class Remarks
    {
        public int RemarksID = -1;
        public int UserID = -1;
        public DateTime RemarksDateTime = DateTime.Now;
        public string Remark = "";
        /// <summary>
        /// A new remark starts active.
        /// </summary>
        public bool IsActive = true;
    }

    /// <summary>
    /// Adds no members; the separate type lets Prospect.Remarks accept only prospect remarks.
    /// </summary>
    [Serializable]
    public class ProspectRemarks : Remarks
    {
    }

    /// <summary>
    /// A possible client (lead) with its remarks.
    /// </summary>
    [Serializable]
    public class Prospect
    {
        public int ProspectID = -1;
        public string Name = "";
        public List<ProspectRemarks> Remarks = new List<ProspectRemarks>();
    }

    /// <summary>
    /// An action (follow-up message) due on a client at MessageDate, for the user UserID.
    /// </summary>
    [Serializable]
    public class Message
    {
        public int MessageID = -1;
        public int ClientID = -1;
        public int UserID = -1;
        public int SavedUserID = -1;
        public string MessageString = "";
        public DateTime MessageDate = DateTime.Today;
        public DateTime DateSaved = DateTime.Now;
    }

    /// <summary>
    /// Adds ProspectID to the inherited fields, which keep their -1 and date defaults.
    /// </summary>
    [Serializable]
    public class ProspectMessage : Message
    {
        public int ProspectID = -1;
    }
}
