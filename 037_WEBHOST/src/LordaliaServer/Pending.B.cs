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
        public void AddInvoiceTransactions(ref BrameviaInvoice pInvoice, List<int> pTransIDs) { throw new NotImplementedException(); }
        public void AddSRSAvailability(int pReservationID) { throw new NotImplementedException(); }
        public bool CanReportToBookingCom(BrameviaReservation pRes, BookingComReportType pReportType, DateTime pDate) { throw new NotImplementedException(); }
        public void CancelChannelReservation(out string pResNumber, CancelChannelRes pCancel) { throw new NotImplementedException(); }
        public List<BrameviaTransaction> ChargeReservation3(ref BrameviaTransactionGenerate pRateInfo, BrameviaReservation pRes, bool pCalcOnly, int pRateNameID, int pUserID) { throw new NotImplementedException(); }
        public int CommissionInvoiced(BrameviaReservation pRes) { throw new NotImplementedException(); }
        public void CreatePayments(BrameviaReservation pRes, int pActiveUserID) { throw new NotImplementedException(); }
        public bool DataBaseBackup(out string pFileName, out string pStatusMessage, int pVenueID) { throw new NotImplementedException(); }
        public void DownloadBackupFile(string pBackupName) { throw new NotImplementedException(); }
        public bool ExecuteScripts(ref SdlDBScripts pScripts, int pVenueID) { throw new NotImplementedException(); }
        public void GetAccountingReconBalances(ref AccountingReconStruct pReconStruct) { throw new NotImplementedException(); }
        public List<AirbnbCancelReason> GetAirbnbCancelReasons(int pVenueID, int pReasonID, string pWebResNumber) { throw new NotImplementedException(); }
        public List<FileInfo> GetBackups(int pVenueID) { throw new NotImplementedException(); }
        public string GetConferenceTypeName(int pConferenceTypeID) { throw new NotImplementedException(); }
        public SdlImage GetDaldefenQRCode(List<BrameviaTransaction> pTransactions, decimal pTotalAmount, int pDaldefenSiteID) { throw new NotImplementedException(); }
        public SdlImage GetESDQRCode(string pESDVerificationCode) { throw new NotImplementedException(); }
        public GOSWebLinkData GetGOSWebLinkData(int pReservationID, int pContactID, bool pIsRegForm) { throw new NotImplementedException(); }
        public int GetInvoiceIDOnReservation(int pReservationID, bool pProForma) { throw new NotImplementedException(); }
        public int GetInvoicePrintCount(int pInvoiceID) { throw new NotImplementedException(); }
        public List<POSNightsBridgeInHouseRoom> GetNightsBridgeGuests() { throw new NotImplementedException(); }
        public void GetPerPersonPrice(ref BrameviaTransactionGenerate pTGen, int pRateNameID, int pProductID, DateTime pDate, int pAdults, int pChild1, int pChild2, int pChild3) { throw new NotImplementedException(); }
        public void GetPerUnitPrice(ref BrameviaTransactionGenerate pTGen, int pRateNameID, int pProductID, DateTime pDate, bool pIsAccom, int pReservationID, int pAccountID, decimal pRepeatAmount, short pQuantity) { throw new NotImplementedException(); }
        public decimal GetPosRemoteAccountBalance(int pAccID) { throw new NotImplementedException(); }
        public List<POSRemoteResAccount> GetPosRemoteAccounts() { throw new NotImplementedException(); }
        public List<POSRemoteResInHouseGuests> GetPosRemoteInHouseReservations() { throw new NotImplementedException(); }
        public List<BrameviaTransaction> GetProFormaTransactions(int pInvoiceID, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, BillAccount pBillAccount, int pActiveUserID, DateTime pDateArrival) { throw new NotImplementedException(); }
        public List<BrameviaTransaction> GetQuoteTransactions(int pQuoteID) { throw new NotImplementedException(); }
        public List<int> GetRateNames(int pProductID, int pProductTypeID, RateConsts pRateType, bool pActiveOnly, bool pPackagesOnly, ShAppTypes pCurrentApp) { throw new NotImplementedException(); }
        public decimal GetReservationRateAmount(ref BrameviaTransactionGenerate pRateInfo, BrameviaReservation pRes) { throw new NotImplementedException(); }
        public List<ReservationProductDetails> GetReservationsUnProcessedProducts(int pReservationID) { throw new NotImplementedException(); }
        public List<int> GetSRSReservations() { throw new NotImplementedException(); }
        public string GetWebBackups(int pVenueID) { throw new NotImplementedException(); }
        public int GetnextValueSequence(string pSequenceName) { throw new NotImplementedException(); }
        public bool ISESDConnected() { throw new NotImplementedException(); }
        public bool IsDisableCancelRooms(int pConfResID) { throw new NotImplementedException(); }
        public bool IsPackage(int pPackageID) { throw new NotImplementedException(); }
        public bool IsPackage1(int pRateNameID, int pCustomRateID) { throw new NotImplementedException(); }
        public List<SdlCashDenominations> LoadAllCashDemoninations(bool pIncludeInactive) { throw new NotImplementedException(); }
        public BrameviaMonthRates LoadAllMonthRates1(int pMonth, int pYear, int pRateNameID) { throw new NotImplementedException(); }
        public SdlAttachment LoadAttachment(int pAttachmentID) { throw new NotImplementedException(); }
        public ConfTransactionLayout LoadConfTransactionLayout(TransactionViewConsts pView, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, HTMLDocType pDocType, bool pDoSort) { throw new NotImplementedException(); }
        public BrameviaCustomRate LoadCustomRates(int pCustomRateID) { throw new NotImplementedException(); }
        public List<BrameviaHTMLDoc> LoadHTMLDocs(bool pActiveOnly) { throw new NotImplementedException(); }
        public SdlImage LoadImage(int pLogoImageID) { throw new NotImplementedException(); }
        public BrameviaInvoice LoadInvoice() { throw new NotImplementedException(); }
        public void LoadInvoice1(ref BrameviaInvoice pInvoice, int pInvoiceID) { throw new NotImplementedException(); }
        public BrameviaMonthRates LoadMonthRate() { throw new NotImplementedException(); }
        public void LoadMonthRates(ref BrameviaMonthRates pRates, int pPackageID, int pMonth, int pYear) { throw new NotImplementedException(); }
        public int LoadScripts(ref SdlDBScripts pScripts) { throw new NotImplementedException(); }
        public BrameviaTransactionGenerate LoadTransactionGenerate() { throw new NotImplementedException(); }
        public BrameviaTransactionGenerate LoadTransactionGenerate(string pTerminalNo) { throw new NotImplementedException(); }
        public BrameviaTransactionLayout LoadTransactionLayout(TransactionViewConsts pView, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, HTMLDocType pDocType, bool pDoSort) { throw new NotImplementedException(); }
        public void MoveInvoice(int pInvID, int pActiveUserID) { throw new NotImplementedException(); }
        public bool MustRefundReservation(int pReservationID, bool pIsNoShow) { throw new NotImplementedException(); }
        public bool NightsBridgePosApiIsOnline() { throw new NotImplementedException(); }
        public bool PosRemoteServerCanBeUsed() { throw new NotImplementedException(); }
        public bool PosRemoteServerReverseBatch(BrameviaPosTab pPosTab, ref string pErrorMessage) { throw new NotImplementedException(); }
        public bool PostPosTabToNightsBridge(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRes, ref string pResp) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions, int pRemoteResContID, int pRemoteResAccID) { throw new NotImplementedException(); }
        public void ProcessCancellation(ProcessCancellationStruct pProcessCancellationStruct) { throw new NotImplementedException(); }
        public void RemoveSRSAvailability(int pReservationID) { throw new NotImplementedException(); }
        public void ReportToBookingCom(BrameviaReservation pRes, BookingComReportType pReportType, bool pWaivePenalty) { throw new NotImplementedException(); }
        public string RestoreDatabase(out bool pDoRestart, string pFile, bool pFromInternet) { throw new NotImplementedException(); }
        public bool RetrieveBDCGRPropertyScores(out string pPropertyScoresJson) { throw new NotImplementedException(); }
        public bool SaveAttachment(ref SdlAttachment pAttachment) { throw new NotImplementedException(); }
        public bool SaveCustomRates(ref BrameviaCustomRate pCustomRate) { throw new NotImplementedException(); }
        public DevicesDeviceExecuteInfo SaveDeviceInfo(DevicesDeviceInfo pDeviceInfo) { throw new NotImplementedException(); }
        public bool SaveInvoice(ref BrameviaInvoice pInvoice, out string pError, int pActiveUserID) { throw new NotImplementedException(); }
        public void SaveRateName(ref BrameviaRateName pRateName) { throw new NotImplementedException(); }
        public bool SendGOANotification(ref string pMsg, GuesobleNorAccountGuestsStruct pGuest, bool pSendSMS, int pActiveUserID, bool pSendEmail) { throw new NotImplementedException(); }
        public void SetCRSRateDetails(ref BrameviaReservation pRes) { throw new NotImplementedException(); }
        public void SetSRSID(int pReservationID, int pMsgID) { throw new NotImplementedException(); }
        public void StartDaldefenListeners(int pDaldefenSiteID) { throw new NotImplementedException(); }
        public void UploadBackupFile(string pFilePath, string pFileName) { throw new NotImplementedException(); }
        public BrameviaPosTab ValidateTaxPayer(string pTPIN) { throw new NotImplementedException(); }
        public bool VoidInvoice(BrameviaInvoice pInvoice, int pInvoiceID, string pReason, int pActiveUserID) { throw new NotImplementedException(); }
        public bool VoidInvoice(BrameviaInvoice pInvoice, int pInvoiceID, string pReason, int pActiveUserID, bool pSendEmail) { throw new NotImplementedException(); }
        public List<StorageArea> LoadAllStorageAreas() { throw new NotImplementedException(); }
        public List<SdlActivity> LoadActivities(DateTime pFrom, DateTime pTo) { throw new NotImplementedException(); }
    }
}
