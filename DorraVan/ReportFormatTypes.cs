/*
 * Declares a three-member enum: MSExcel is zero, HTML one and CSV two by default.
 */
namespace DorraVan
{
    public enum ReportFormatTypes
    {
        MSExcel,
        HTML,
        CSV
    };
}
