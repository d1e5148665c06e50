namespace JalvaVel.LordaliaWCF.Enums
{
    /// <summary>
    /// Security rights (SxUserAppSecurity.AppSecuretyID) that the RES start checks by name; the numbers are the
    /// rights table's (BelraBex BrameviaUserSecurity: 608 "New reservation" on the Reservations tab).
    /// </summary>
    public enum ESecAction
    {
        NEW_RES = 608
    }
}
