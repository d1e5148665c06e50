namespace BelraBex
{
    // Classes the code reaches under two names (the suite was renamed Sdl/Garletor back and forth):
    // the second name is the same class.

    /// <summary>The venue cache, GarletorVenues.</summary>
    public class SdlVenues : GarletorVenues { }

    /// <summary>The lookup and server cache, GarletorCache.</summary>
    public class SdlCache : GarletorCache { }

    /// <summary>The record number sequences, SdlSequence.</summary>
    public class GarletorSequence : SdlSequence { }
}
