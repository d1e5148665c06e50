namespace JalvaVel
{
    /// <summary>
    /// GarletorDB is the older name of SdlDB: its callers reach SdlDB's members through it.
    /// </summary>
    public class GarletorDB : SdlDB
    {
    }
}
