/*
 * Code kinds whose explicit integer values are what gets stored and compared.
 */
namespace Daldefen.QRCode.Enums
{
    public enum DaldefenCodeType
    {
Invoice = 4,
Restaurant = 6
    }
}
