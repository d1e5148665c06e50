// Temporary (SERVER_SPLIT.md): the operations of the other LordaliaServer helper (branch serverb: POS, stock, recipes,
// products), so that this branch compiles until that work lands; the lead deletes this file when merging both.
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
        public void AddProductToStockList(int pScheduleID, int pActiveUserID, int pProductID) { throw new NotImplementedException(); }
        public bool ApplyPosStaffAmountToTable(BrameviaPosTab pPosTab, int pActiveUserID) { throw new NotImplementedException(); }
        public List<BrameviaTransaction> CancelModifierExpenseTransaction(int pTransactionID, string pReason, int pActiveUserID) { throw new NotImplementedException(); }
        public void ChargePosRateRules(PosRateRulesStruct pPosRateRules) { throw new NotImplementedException(); }
        public bool CheckActiveRecipes() { throw new NotImplementedException(); }
        public bool CombinePOSTables(int pSelectedPosTabID, int pCombineWithPosTabID, int pActiveUserID) { throw new NotImplementedException(); }
        public bool CompleteStockTakeSchedule(int pStockTakeScheduleID, int pActiveUserID) { throw new NotImplementedException(); }
        public void CompleteStockTakeSchedule1(int pScheduleID, int pActiveUserID, DateTime pRecordedAt) { throw new NotImplementedException(); }
        public bool DeleteStockTakeSchedule(int pScheduleID) { throw new NotImplementedException(); }
        public bool GeneratePOSCreditNote(ref BrameviaInvoice pCreditInvoice, ref string pSmartPay, BrameviaPosTab pPosTab, List<int> pTranList, int pActiveUserID, string pReason) { throw new NotImplementedException(); }
        public List<RecipeProductDetails> GetAllRecipeProducts(int pRecipeID) { throw new NotImplementedException(); }
        public List<BrameviaProductType> GetCategoryDisplaySequences(int pPOSTerminalID) { throw new NotImplementedException(); }
        public decimal GetChargedRecipeProductTransactionCostPrice(int pRecipeTransactionID, int pProdID) { throw new NotImplementedException(); }
        public Dictionary<int, ProductCostPrices> GetCostPricesForProductInStorageArea(List<int> pProducts, int pStorageAreaID) { throw new NotImplementedException(); }
        public decimal GetCurrentBalanceInStorageAreaForSmaillerUnit(int pProductID, int pStorageAreaID) { throw new NotImplementedException(); }
        public SdlImage GetDaldefenQRCode(List<BrameviaTransaction> pTransactions, decimal pTotalAmount, int pDaldefenSiteID) { throw new NotImplementedException(); }
        public SdlImage GetESDQRCode(string pESDVerificationCode) { throw new NotImplementedException(); }
        public List<POSNightsBridgeInHouseRoom> GetNightsBridgeGuests() { throw new NotImplementedException(); }
        public int GetOpenRecipeUserID(int pRecipeID, int pActiveUserID) { throw new NotImplementedException(); }
        public PosRulesTabDetails GetPosRulesTabDetails(SdlPOSRateRules pRule, int pSelectedPosTabID, DateTime pProductCharged) { throw new NotImplementedException(); }
        public decimal GetPosStaffAmount(BrameviaProduct pProduct, decimal pAmountPrice, int pQty, int pSelectedPosTabID, int pStorageAreaID) { throw new NotImplementedException(); }
        public List<BrameviaTransaction> GetPosTableTransactionsWeb(int pPosTabID) { throw new NotImplementedException(); }
        public decimal GetProductAveragePrice(int pProductID) { throw new NotImplementedException(); }
        public decimal GetProductBalanceInStorageArea(int pProductID, int pStorageAreaID) { throw new NotImplementedException(); }
        public decimal GetProductCurrentCostPrice(BrameviaProduct pProduct, decimal pSales, int pStorageAreaID) { throw new NotImplementedException(); }
        public List<BrameviaProduct> GetProductDisplaySequences(int pPOSTerminalID, int pProductTypeID, int pSubCategoryID) { throw new NotImplementedException(); }
        public int GetProductIDFromTransaction(int pSelectedTransactionID) { throw new NotImplementedException(); }
        public decimal GetProductLastPrice(int pProductID) { throw new NotImplementedException(); }
        public int GetProductTaxID(int pProductID) { throw new NotImplementedException(); }
        public decimal GetRecipeProductQuantity(int pRecipeProductID, int pProdID, DateTime pDate) { throw new NotImplementedException(); }
        public List<int> GetRecipeProducts(int pProductID, DateTime pDate) { throw new NotImplementedException(); }
        public decimal GetStockOnHandForProductForDate(int pProductID, int pStorageAreaID, DateTime pForDate, int pIgnoreScheduleID) { throw new NotImplementedException(); }
        public DataTable GetStockTakesDataTable(bool pActiveOnly) { throw new NotImplementedException(); }
        public List<SubCategory> GetSubCategoryDisplaySequences(int pPOSTerminalID, int pProductTypeID) { throw new NotImplementedException(); }
        public List<SdlPOSRateRules> GetValidPosRateRules(PosRateRulesStruct pRateRulesStruct) { throw new NotImplementedException(); }
        public bool ISESDConnected() { throw new NotImplementedException(); }
        public void InitialisePosTab(ref BrameviaPosTab pPosTab) { throw new NotImplementedException(); }
        public bool IsStockTakeCompleted(int pScheduleID) { throw new NotImplementedException(); }
        public List<SdlCashDenominations> LoadAllCashDemoninations(bool pIncludeInactive) { throw new NotImplementedException(); }
        public GoodsReceivedHeader LoadGoodsReceivedHeader() { throw new NotImplementedException(); }
        public void LoadPosTab1(ref BrameviaPosTab pTab, int pSelectedPosTabID) { throw new NotImplementedException(); }
        public BrameviaPosTab LoadPosTab2(int pSelectedPosTabID) { throw new NotImplementedException(); }
        public BrameviaProduct LoadProduct2() { throw new NotImplementedException(); }
        public BrameviaProductType LoadProductType() { throw new NotImplementedException(); }
        public RecipeStruct LoadRecipe(int pRecipeID, DateTime pDate) { throw new NotImplementedException(); }
        public List<RecipeStruct> LoadRecipes(bool pActiveOnly, DateTime pDate) { throw new NotImplementedException(); }
        public SubCategory LoadSubCategory() { throw new NotImplementedException(); }
        public bool NightsBridgePosApiIsOnline() { throw new NotImplementedException(); }
        public void PosPlateNow(ref string pResp, PosPlateDetails pPlateDetails) { throw new NotImplementedException(); }
        public bool PosPrintDocket(ref string pLocalText, List<BrameviaTransaction> pTrans, BrameviaTerminal pPosTerm, string pTableNumber, bool pShowDeletedTables, string pUserName, string pRoomName, int pReservationID, int pInvoiceID, int pDaldefenSiteID, bool pExcludeResSystem, int pPosAdminUserID, int pActiveUserID, bool pPrintLocal) { throw new NotImplementedException(); }
        public void PosPrintOrders(ref bool pRealPosForm, ref bool pCombinedPosForm, ref List<string> pLocalText, POSPrintDetails pPrintDetails) { throw new NotImplementedException(); }
        public void PosPrintPayOut(out string pPrintFilename, BrameviaTransaction pTran, BrameviaTerminal pTerminal, string pUserName, bool pPrintLocal) { throw new NotImplementedException(); }
        public bool PosRemoteServerCanBeUsed() { throw new NotImplementedException(); }
        public bool PosRemoteServerReverseBatch(BrameviaPosTab pPosTab, ref string pErrorMessage) { throw new NotImplementedException(); }
        public bool PosTabHasPlateControlItem(int pPosTabID) { throw new NotImplementedException(); }
        public bool PostPosTabToNightsBridge(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRes, ref string pResp) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions) { throw new NotImplementedException(); }
        public bool PostPosTabToRemoteServer(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, ref string pErrorMessage, Dictionary<int, int> pSwappedTransactions, int pRemoteResContID, int pRemoteResAccID) { throw new NotImplementedException(); }
        public bool PrintPosCashUp(BrameviaTerminal pPosTerm, List<string> pLines) { throw new NotImplementedException(); }
        public bool RecipeExist(int pRecipeID, int pUserID, bool pRetryHoldRecipe, int pActiveUserID) { throw new NotImplementedException(); }
        public bool RemoveProductFromStockList(int pScheduleID, int pProductID) { throw new NotImplementedException(); }
        public void RemoveRecipe(int pRecipeID, int pActiveUserID) { throw new NotImplementedException(); }
        public bool RemoveRecipeHeader(int pRecipeID) { throw new NotImplementedException(); }
        public bool ReservationHasInHouseTables(BrameviaReservation pRes) { throw new NotImplementedException(); }
        public void SaveAllRecipes(List<RecipeStruct> pRecipesList) { throw new NotImplementedException(); }
        public void SaveGoodsReceivedDetails(List<DetailsStruct> pProducts) { throw new NotImplementedException(); }
        public void SaveGoodsReceivedHeader(ref GoodsReceivedHeader pGoodsHeader, string pInvoiceNumber) { throw new NotImplementedException(); }
        public bool SavePosTab(ref BrameviaPosTab pPosTab) { throw new NotImplementedException(); }
        public bool SaveProduct(ref BrameviaProduct pProduct) { throw new NotImplementedException(); }
        public bool SaveProductType(ref BrameviaProductType pProductType) { throw new NotImplementedException(); }
        public void SaveRecipe(RecipeStruct pRecipe) { throw new NotImplementedException(); }
        public void SaveRecipeNew(int pRecipeID, decimal pTotCost, List<RecipeProductDetails> pRecipeProducts) { throw new NotImplementedException(); }
        public void SaveStockLoss(int pTransactionID, int pProductID, int pStorageAreaID, int pSalesDepartmentID, int pPosTabID, short pQuantity, string pReason) { throw new NotImplementedException(); }
        public void SaveStockTakeList(int pScheduleID, int pActiveUserID, int pStorageAreasID) { throw new NotImplementedException(); }
        public bool SaveStockTakeRecording(int pStockTakeScheduleID, int pProductID, int pActiveUserID, DateTime pDate, decimal pAmount, int pStorageAreaID) { throw new NotImplementedException(); }
        public void SaveSubCategory(ref SubCategory pSubCategory) { throw new NotImplementedException(); }
        public void StartDaldefenListeners(int pDaldefenSiteID) { throw new NotImplementedException(); }
        public void TransferPOSToAccount(List<int> pTransIDs, int pAccountID, int pActiveUserID, bool pIsTip, string pLocation) { throw new NotImplementedException(); }
        public void TransferPOSTrans(List<int> pTransIDs, int pPosTabID, int pActiveUserID, int pSuperVisorUserID) { throw new NotImplementedException(); }
        public void TransferPOSTransactions(List<int> pTransIDs, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pIsTip, string pLocation) { throw new NotImplementedException(); }
        public void TransferToReservation(int pTranID, int pResID, int pActiveUserID) { throw new NotImplementedException(); }
        public void UpdateNonProductPOSPrinted(int pSelectedPosTabID) { throw new NotImplementedException(); }
        public void UpdateOrderTotals(string pOrderNumber, double pTotalCost, int pStatus) { throw new NotImplementedException(); }
        public void UpdatePOSPrinted(int pPosTabID) { throw new NotImplementedException(); }
        public void UpdatePosTabHeldByUserID(int pPosTabID, bool pTakeHold, int pActiveUserID) { throw new NotImplementedException(); }
        public void UpdateProductMonthRate(int pProductID, int pProductTypeID, int pRateNameID, int pMonths, decimal pPrice) { throw new NotImplementedException(); }
        public void UpdateStockOnHand(int pProductID, int pStorageAreaID, decimal pQuantity, bool pAdd, int pActiveUserID, decimal pCostPrice) { throw new NotImplementedException(); }
        public void UpdateStockOnHand(int pProductID, int pStorageAreaID, decimal pQuantity, bool pAdd, int pActiveUserID, decimal pCostPrice, string pOrderNumber) { throw new NotImplementedException(); }
        public BrameviaPosTab ValidateTaxPayer(string pTPIN) { throw new NotImplementedException(); }
        public List<StorageArea> LoadAllStorageAreas() { throw new NotImplementedException(); }
    }
}
