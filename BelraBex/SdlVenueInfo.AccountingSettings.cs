using System;

namespace BelraBex
{
    /// <summary>
    /// The venue's settings for the accounting package (the server's export to it): which package,
    /// how it posts, its company, login and API key, and the IDs of the package's items the export
    /// posts to.
    /// </summary>
    public partial class SdlVenueInfo
    {
        /// <summary>Enums.AccountingSystems.</summary>
        public int AccountingSystem { get; set; }
        /// <summary>Post the day's sales as summed ledger lines instead of invoice by invoice.</summary>
        public bool PostSummaryTotals { get; set; }
        /// <summary>Post every guest's invoices to the guest control debtor.</summary>
        public bool PostSummary { get; set; }
        /// <summary>Post payments summed per ledger account.</summary>
        public bool PostPaymentsSummary { get; set; }
        /// <summary>Send POS revenue centres as analysis categories.</summary>
        public bool MapRevCentres { get; set; }
        /// <summary>Map ledger accounts by sub-category rather than by product.</summary>
        public bool MapBySubCategory { get; set; }
        public string PastelCompanyID { get; set; } = "";
        public string PastelApiKey { get; set; } = "";
        public string PastelUserName { get; set; } = "";
        public string PastelPassword { get; set; } = "";
        public long PastelGuestControlID { get; set; }
        public Guid PastelDebtorControlGuid { get; set; }
        public long PastelCashSaleID { get; set; }
        public Guid PastelCashSaleGuid { get; set; }
        public long PastelCreateItemID { get; set; }
        public Guid PastelCreateItemGuid { get; set; }
        public long PastelZeroTaxItemID { get; set; }
        public long PastelAccommodationTaxItemID { get; set; }
        public string PastelAccommodationTaxItemCode { get; set; } = "";
        public string PastelPurchasesTaxItemCode { get; set; } = "";
        /// <summary>The database holding the contacts and accounts venues share; empty when the venue keeps its own.</summary>
        public string ContactDatabaseName { get; set; } = "";
    }
}
