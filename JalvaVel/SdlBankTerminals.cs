namespace JalvaVel
{
    /// <summary>
    /// SdlBankTerminals is the other name of GarletorBankTerminals: its callers reach that class's members
    /// through it.
    /// </summary>
    public class SdlBankTerminals : GarletorBankTerminals
    {
    }
}
