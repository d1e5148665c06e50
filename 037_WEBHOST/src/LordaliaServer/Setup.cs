using JalvaVel.LordaliaWCF;

namespace LordaliaServer
{
    /// <summary>The operations the RES setup screens save through: the venue's settings and the currencies.</summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Stores the venue's settings into its row of SdVenues (each setting its column of the same name, as
        /// GetActiveVenue reads them), and its address and numbers into the venue's own account.
        /// </summary>
        public bool SaveVenueInfo(ref SdlVenueInfo pVenueInfo, int pActiveUserID)
        {
            if (pVenueInfo == null || pVenueInfo.VenueID <= 0) return false;
            store("SdVenues", "VenueID", pVenueInfo.VenueID, pVenueInfo, new[] { "DefaultRateNameID=RateNameID", "LogoImageID=Logo_ImageID" });
            if (pVenueInfo.AccountID > 0)
                exec("UPDATE SdAccounts SET AddressWorkAddress=@p0,AddressWorkCity=@p1,AddressWorkCntryID=@p2,AddressWorkCode=@p3,AddressWorkProv=@p4,TelNumberWork=@p5,"
                    + "FaxNumberWork=@p6,Email=@p7,VATRegNo=@p8,CompanyRegNo=@p9,AddrWebURL=@p10 WHERE AccountID=@p11", pVenueInfo.AddressWorkAddress, pVenueInfo.AddressWorkCity,
                    pVenueInfo.AddressWorkCntryID > 0 ? (object)pVenueInfo.AddressWorkCntryID : null, pVenueInfo.AddressWorkCode, pVenueInfo.AddressWorkProv, pVenueInfo.TelBusiness,
                    pVenueInfo.TelFax, pVenueInfo.EmailManager, pVenueInfo.VATRegNo, pVenueInfo.CompanyRegNumber, pVenueInfo.WebSite, pVenueInfo.AccountID);
            return true;
        }

        /// <summary>Stores a currency as a row of SdlCurrencies, a new one when its CurrencyID is not above 0.</summary>
        public bool SaveCurrency(ref BrameviaCurrency pCurrency, int pActiveUserID)
        {
            if (pCurrency == null) return false;
            pCurrency.CurrencyID = store("SdlCurrencies", "CurrencyID", pCurrency.CurrencyID, pCurrency, null);
            return pCurrency.CurrencyID > 0;
        }
    }
}
