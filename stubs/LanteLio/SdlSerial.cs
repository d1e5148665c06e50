// Stand-in for the licence client of the LanteLio module (the maker's licence service, absent):
// it answers every product-licence question with "not licensed", so the checks stay in force.
namespace LanteLio.SdlSerial
{
    public enum ShAppTypes
    {
        LordaliaProductSMS
    }

    public static class Client
    {
        public static bool VenueAuthorisedForProduct(int pVenueID, ShAppTypes pProduct)
        {
            return false;
        }
    }
}
