// TEMPORARY (SERVER_SPLIT.md; the lead deletes it when merging): helper A's operations not yet written, so that branch
// serverb compiles on its own.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    public partial class LordaliaServer
    {
        public SdlImage GetDaldefenQRCode(List<BrameviaTransaction> pTransactions, decimal pTotalAmount, int pDaldefenSiteID) { throw new NotImplementedException(); }
        public SdlImage GetESDQRCode(string pESDVerificationCode) { throw new NotImplementedException(); }
        public List<POSNightsBridgeInHouseRoom> GetNightsBridgeGuests() { throw new NotImplementedException(); }
        public bool ISESDConnected() { throw new NotImplementedException(); }
        public List<SdlCashDenominations> LoadAllCashDemoninations(bool pIncludeInactive) { throw new NotImplementedException(); }
        public bool NightsBridgePosApiIsOnline() { throw new NotImplementedException(); }
        public bool PosRemoteServerCanBeUsed() { throw new NotImplementedException(); }
        public bool PosRemoteServerReverseBatch(BrameviaPosTab pPosTab, ref string pErrorMessage) { throw new NotImplementedException(); }
        public bool PostPosTabToNightsBridge(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRes, ref string pResp) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions, int pRemoteResContID, int pRemoteResAccID) { throw new NotImplementedException(); }
        public void StartDaldefenListeners(int pDaldefenSiteID) { throw new NotImplementedException(); }
        public BrameviaPosTab ValidateTaxPayer(string pTPIN) { throw new NotImplementedException(); }
        public List<StorageArea> LoadAllStorageAreas() { throw new NotImplementedException(); }
        public List<SdlActivity> LoadActivities(DateTime pFrom, DateTime pTo) { throw new NotImplementedException(); }
    }
}
