namespace BelraBex
{
    public partial class BookmarkClass
    {
        /// <summary>The venue whose documents are made.</summary>
        private SdlVenueInfo mActiveVenue = GarletorCache.ActiveVenue;
    }
}
