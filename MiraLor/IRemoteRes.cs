using System.Collections.Generic;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace MiraLor
{
    /// <summary>
    /// A remote reservation system the POS posts its tables to through the server: the venue's own
    /// (SemperRemoteRes) or NightsBridge (NightsBridgeRemoteRes).
    /// </summary>
    interface IRemoteRes
    {
        RemoteResTypeEnum SystemType { get; }
        bool IsActive();
        bool CanAccessServer();
        List<T> GetInHouseGuests<T>();
        List<MiraLorForm.RoomTag> InHouseBtn(object pInHouseTablesTag);
        void ViewAccounts();
        bool CloseToAccount(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails, ref SuhPostForm.ReserTagInfo pReserTag);
        bool CloseToReservation(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails);
        bool CloseTable(BrameviaPosTab pPosTab);
        bool ReverseBatch(ref BrameviaPosTab pPosTab);
    }
}
