/*
 * Declares a two-member enum; its members take the default values zero and one.
 */
namespace DorraVan
{
    public enum ChartTypes
    {
        xl3DPie,
        xlLineStacked100,
    };
}
