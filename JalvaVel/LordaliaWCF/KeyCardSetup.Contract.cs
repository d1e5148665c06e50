using System.ServiceModel;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>What the venue settings screens (key cards, general, invoice layout, interfaces) save.</summary>
    public partial interface ILordaliaServer
    {
        /// <summary>Stores the venue's settings as given (pVenueInfo.VenueID names the venue); false when they were not stored.</summary>
        [OperationContract] bool SaveVenueInfo(ref SdlVenueInfo pVenueInfo, int pActiveUserID);
    }
}
