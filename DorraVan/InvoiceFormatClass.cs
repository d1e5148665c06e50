using JalvaVel.LordaliaWCF.Enums;

namespace DorraVan
{
    /// <summary>
    /// The venue's document formats (SdlVenueInfo.InvoiceFormat, ProformaFormat, DepositFormat) under the
    /// names the casual documents use (the same codes as QuotationFormat and WaitlistFormat).
    /// </summary>
    public static class InvoiceFormatClass
    {
        public const int InvWord = InvoiceConsts.WORD;
        public const int InvVer6Word = InvoiceConsts.WORD_VER_6;
        public const int InvNewHTML = InvoiceConsts.HTML;
        public const int InvPDF = InvoiceConsts.PDF;
    }

    // Older names of the conference application that DorraVan compares SdlDB.CurrentApp with.
    public static class ApplicationConsts { public const ShAppTypes CONFERENCE = ShAppTypes.Conferences; }
    public static class AppTypes { public const ShAppTypes Kconf = ShAppTypes.Conferences; }
    public static class AppIdentification { public const ShAppTypes LordaliaConferenceSUL = ShAppTypes.Conferences; }
    public static class Apps { public const ShAppTypes Conference = ShAppTypes.Conferences; }
    public static class eShadow { public enum Apps { Conference = ShAppTypes.Conferences } }
}
