using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// The point of sale's tabs and tables (SdPosTabs) and their transactions: opening, holding, combining, moving
    /// lines between tabs, folios and accounts, sending orders (stock taken out), plating, staff prices and credit notes.
    /// </summary>
    public partial class LordaliaServer
    {
        #region Tabs

        /// <summary>A new open tab: no IDs, no rooms, an ordinary (sitting) table.</summary>
        public void InitialisePosTab(ref BrameviaPosTab pPosTab)
        {
            pPosTab = blank<BrameviaPosTab>();
            pPosTab.TableTypeID = (int)PosTableType.Sitting;
        }

        public void LoadPosTab1(ref BrameviaPosTab pTab, int pSelectedPosTabID)
        {
            BrameviaPosTab tab = LoadPosTab2(pSelectedPosTabID);
            if (tab != null) pTab = tab;
        }

        /// <summary>The tab; null when there is none.</summary>
        public BrameviaPosTab LoadPosTab2(int pSelectedPosTabID)
        {
            return one<BrameviaPosTab>("SELECT * FROM SdPosTabs WHERE PosTabID=@p0", pSelectedPosTabID);
        }

        /// <summary>Stores the tab (a new one gets its ID and creation time); closing it records who closed it and when.</summary>
        public bool SavePosTab(ref BrameviaPosTab pPosTab)
        {
            BrameviaPosTab tab = pPosTab;
            bool isNew = tab.PosTabID <= 0;
            if (tab.Closed && tab.Closed_Date == DateTime.MinValue) tab.Closed_Date = DateTime.Now;
            if (tab.Closed && tab.Closed_UserID <= 0) tab.Closed_UserID = tab.UserID;
            tab.PosTabID = store("SdPosTabs", "PosTabID", tab.PosTabID, tab, null);
            if (isNew) exec("UPDATE SdPosTabs SET DateCreated=@p0 WHERE PosTabID=@p1", DateTime.Now, tab.PosTabID);
            return tab.PosTabID > 0;
        }

        /// <summary>The user takes the table (it is open at their terminal) or lets it go.</summary>
        public void UpdatePosTabHeldByUserID(int pPosTabID, bool pTakeHold, int pActiveUserID)
        {
            if (pTakeHold) exec("UPDATE SdPosTabs SET HeldByUserID=@p0 WHERE PosTabID=@p1", pActiveUserID, pPosTabID);
            else exec("UPDATE SdPosTabs SET HeldByUserID=NULL WHERE PosTabID=@p1 AND HeldByUserID=@p0", pActiveUserID, pPosTabID);
        }

        /// <summary>
        /// The selected tab is merged into pCombineWithPosTabID: its live lines, covers and rooms move there and it is
        /// closed.
        /// </summary>
        public bool CombinePOSTables(int pSelectedPosTabID, int pCombineWithPosTabID, int pActiveUserID)
        {
            BrameviaPosTab from = LoadPosTab2(pSelectedPosTabID), to = LoadPosTab2(pCombineWithPosTabID);
            if (from == null || to == null || from.Closed || to.Closed || from.PosTabID == to.PosTabID) return false;
            exec("UPDATE SdTransactions SET PosTabID=@p0,DateChanged=@p2,Change_UserID=@p3 WHERE PosTabID=@p1 AND " + cLive, to.PosTabID, from.PosTabID, DateTime.Now, pActiveUserID);
            to.Covers += from.Covers;
            to.Rooms = to.Rooms.Union(from.Rooms).ToList();
            SavePosTab(ref to);
            from.Closed = true;
            from.Closed_UserID = pActiveUserID;
            from.HeldByUserID = -1;
            return SavePosTab(ref from);
        }

        /// <summary>The reservation has an open tab on one of its rooms.</summary>
        public bool ReservationHasInHouseTables(BrameviaReservation pRes)
        {
            return pRes != null && list<BrameviaPosTab>("SELECT PosTabID,Rooms FROM SdPosTabs WHERE ISNULL(Closed,0)=0 AND Rooms IS NOT NULL").Any(t => t.Rooms.Contains(pRes.ReservationID));
        }

        /// <summary>The tab's live lines.</summary>
        public List<BrameviaTransaction> GetPosTableTransactionsWeb(int pPosTabID)
        {
            return loadTrans("WHERE PosTabID=@p0 AND " + cLive + " ORDER BY TransactionID", pPosTabID);
        }

        #endregion

        #region Moving lines

        /// <summary>Moves the lines (and their levies) to another tab.</summary>
        public void TransferPOSTrans(List<int> pTransIDs, int pPosTabID, int pActiveUserID, int pSuperVisorUserID)
        {
            List<object> args = new List<object> { pPosTabID, DateTime.Now, pActiveUserID, "POS Tab changed" + (pSuperVisorUserID > 0 ? " (supervisor " + pSuperVisorUserID + ")" : "") };
            string ids = idList(pTransIDs, args);
            exec("UPDATE SdTransactions SET PosTabID=@p0,DateChanged=@p1,Change_UserID=@p2,ChangeReason=@p3 WHERE (TransactionID IN (" + ids + ") OR Levy_SourceID IN (" + ids + ")) AND " + cLive, args.ToArray());
        }

        public void TransferPOSToAccount(List<int> pTransIDs, int pAccountID, int pActiveUserID, bool pIsTip, string pLocation)
        {
            TransferPOSTransactions(pTransIDs, -1, pAccountID, -1, pActiveUserID, pIsTip, pLocation);
        }

        /// <summary>
        /// Posts the lines (and their levies) to a folio (pResID; a conference's when pLocation is "Conf") for the
        /// account or else the contact, or to an account alone: they stop being a cash sale, and the folio's balances follow.
        /// </summary>
        public void TransferPOSTransactions(List<int> pTransIDs, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pIsTip, string pLocation)
        {
            List<object> args = new List<object> { pResID > 0 ? (object)pResID : null, pAccountID > 0 ? (object)pAccountID : null, pContactID > 0 ? (object)pContactID : null, DateTime.Now, pActiveUserID, pLocation ?? "" };
            string ids = idList(pTransIDs, args);
            exec("UPDATE SdTransactions SET ReservationID=@p0,TransferedFrom_ReservationID=ISNULL(TransferedFrom_ReservationID,@p0),AccountID=@p1,ContactID=@p2,IsCashSale=0,IsTransferred=1,"
                + "Conf_ReservationID=CASE WHEN @p5='Conf' THEN @p0 ELSE Conf_ReservationID END,DateChanged=@p3,Change_UserID=@p4" + (pIsTip ? ",Tip_AccountID=@p1" : "")
                + " WHERE (TransactionID IN (" + ids + ") OR Levy_SourceID IN (" + ids + ")) AND " + cLive, args.ToArray());
            updateBalances(pResID);
        }

        /// <summary>Posts one line to the folio of pResID, for whoever pays for it there.</summary>
        public void TransferToReservation(int pTranID, int pResID, int pActiveUserID)
        {
            if (pTranID <= 0 || pResID <= 0) return;
            TransferPOSTransactions(new List<int> { pTranID }, -1, -1, pResID, pActiveUserID, false, "Acc");
        }

        /// <summary>Cancels the modifier discounts (expenses) of the line and hands them back.</summary>
        public List<BrameviaTransaction> CancelModifierExpenseTransaction(int pTransactionID, string pReason, int pActiveUserID)
        {
            List<BrameviaTransaction> cancelled = new List<BrameviaTransaction>();
            foreach (BrameviaTransaction t in loadTrans("WHERE ModifierExpenseTranID=@p0 AND " + cLive, pTransactionID))
                if (cancelTran(t.TransactionID, pReason, pActiveUserID, true)) cancelled.Add(t);
            return cancelled;
        }

        #endregion

        #region Orders and plating

        /// <summary>
        /// The tab's lines are sent (to the kitchen and bar): each product line not sent before takes its stock out of
        /// its storage area (a recipe's ingredients, with what they cost recorded), once.
        /// </summary>
        public void UpdatePOSPrinted(int pPosTabID)
        {
            foreach (BrameviaTransaction t in loadTrans("WHERE PosTabID=@p0 AND ProductID IS NOT NULL AND ISNULL(StockUpdated,'0') NOT IN ('1','True') AND ISNULL(StockExcluded,0)=0 AND "
                + cLive + " AND Quantity>0", pPosTabID))
                takeStock(t);
            exec("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE PosTabID=@p0 AND " + cLive, pPosTabID);
        }

        /// <summary>Lines that are no product (payments, discounts) are marked as sent.</summary>
        public void UpdateNonProductPOSPrinted(int pSelectedPosTabID)
        {
            exec("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE PosTabID=@p0 AND ProductID IS NULL AND " + cLive, pSelectedPosTabID);
        }

        private void takeStock(BrameviaTransaction pTran)
        {
            venue();
            SDL.BrameviaProduct product = SDL.GarletorCache.GetProduct(pTran.ProductID);
            if (product == null || pTran.StorageAreaID <= 0) return;
            decimal cost = 0;
            if (product.IsRecipe)
            {
                sequence("SxTransactionRecipeProducts", "LinkID");
                SDL.Recipes.SaveRecipeSalesData(pTran.TransactionID, product.ProductID, pTran.StorageAreaID, pTran.Quantity);
                foreach (int ingredient in SDL.Recipes.GetRecipeProductIDs(product.ProductID, DateTime.Now))
                {
                    SDL.BrameviaProduct item = SDL.GarletorCache.GetProduct(ingredient);
                    if (item == null) continue;
                    decimal units = SDL.Recipes.GetRecipeProductQty(product.ProductID, ingredient, DateTime.Now) / stockFactor(item);
                    UpdateStockOnHand(ingredient, pTran.StorageAreaID, -units * pTran.Quantity, false, pTran.UserID, 0, "");
                    cost += SDL.Recipes.GetChargedRecipeProductTransactionCostPrice(pTran.TransactionID, ingredient);
                }
            }
            else if (product.IsStockItem || (product.IsSmallProduct && product.MasterProductID > 0))
            {
                UpdateStockOnHand(product.ProductID, pTran.StorageAreaID, -pTran.Quantity, false, pTran.UserID, 0, "");
                cost = product.CostPrice * pTran.Quantity;
            }
            exec("UPDATE SdTransactions SET StockUpdated='1',IsStockProcessed=1,CostPrice=@p1 WHERE TransactionID=@p0", pTran.TransactionID, cost);
        }

        /// <summary>The tab has a live line, sent but not yet plated, of a category under plate control.</summary>
        public bool PosTabHasPlateControlItem(int pPosTabID)
        {
            return scalarInt("SELECT COUNT(*) FROM SdTransactions T INNER JOIN SdlProductTypes PT ON PT.ProductTypeID=T.CategoryID WHERE T.PosTabID=@p0 AND T." + cLive
                + " AND ISNULL(T.IsPOSPrinted,0)=1 AND ISNULL(T.HasBeenPlated,0)=0 AND PT.PlateControl IN ('1','true','True')", pPosTabID) > 0;
        }

        /// <summary>The lines are served: marked plated, and the plating slip goes to the terminal's printer. pResp tells what failed.</summary>
        public void PosPlateNow(ref string pResp, PosPlateDetails pPlateDetails)
        {
            List<BrameviaTransaction> trans = pPlateDetails.TransToPlate ?? new List<BrameviaTransaction>();
            List<object> args = new List<object>();
            exec("UPDATE SdTransactions SET HasBeenPlated=1 WHERE TransactionID IN (" + idList(trans.Select(t => t.TransactionID), args) + ")", args.ToArray());
            string slip = slipHeader("Plated") + "Table : " + scalarString("SELECT Name FROM SdPosTabs WHERE PosTabID=@p0", pPlateDetails.PosTabID) + "\n" + new string('-', 40) + "\n"
                + string.Concat(trans.Select(t => t.Quantity + " X " + t.Comments + "\n"));
            pResp = trans.Count == 0 ? "" : printSlip(terminalPrinter(pPlateDetails.PosTerminal), slip);
        }

        #endregion

        #region Staff accounts

        /// <summary>
        /// On a tab of a staff account (account type 7) with a rate of its own, the product's price at that rate for
        /// the quantity; else pAmountPrice.
        /// </summary>
        public decimal GetPosStaffAmount(BrameviaProduct pProduct, decimal pAmountPrice, int pQty, int pSelectedPosTabID, int pStorageAreaID)
        {
            DataRow account = table("SELECT A.AccountTypeID,A.RateNameID FROM SdPosTabs T INNER JOIN SdAccounts A ON A.AccountID=T.AccountID WHERE T.PosTabID=@p0", pSelectedPosTabID)
                .Rows.Cast<DataRow>().FirstOrDefault();
            if (pProduct == null || account == null || account[0] == DBNull.Value || Convert.ToInt32(account[0]) != 7 || account[1] == DBNull.Value) return pAmountPrice;
            venue();
            SDL.BrameviaTransactionGenerate price = new SDL.BrameviaTransactionGenerate();
            price.GetPerUnitPrice(Convert.ToInt32(account[1]), pProduct.ProductID, DateTime.Now, -1, -1);
            if (price.mChargeTransactions == null || price.mChargeTransactions.Count == 0) return pAmountPrice;
            return price.mChargeTransactions.Sum(t => t.Amount) * Math.Max(pQty, 1);
        }

        /// <summary>Every live product line of the tab is repriced at the staff price (the changed ones replaced, as an edit).</summary>
        public bool ApplyPosStaffAmountToTable(BrameviaPosTab pPosTab, int pActiveUserID)
        {
            List<BrameviaProduct> products = LoadAllProducts();
            foreach (BrameviaTransaction t in loadTrans("WHERE PosTabID=@p0 AND ProductID IS NOT NULL AND Amount<>0 AND " + cLive, pPosTab.PosTabID))
            {
                decimal staff = GetPosStaffAmount(products.FirstOrDefault(p => p.ProductID == t.ProductID), t.Amount, t.Quantity, pPosTab.PosTabID, t.StorageAreaID);
                if (staff == t.Amount) continue;
                BrameviaTransaction edit = t;
                edit.Tax1 = t.Tax1 * staff / t.Amount;
                edit.Amount = staff;
                editTran(ref edit, "Staff account price", pActiveUserID, false);
            }
            return true;
        }

        #endregion

        #region Credit notes

        /// <summary>
        /// The credit note of the lines on the credit-note tab pPosTab (made from the original tab): each line reversed
        /// on it and on one invoice carrying the buyer's details, which comes back in pCreditInvoice. pSmartPay is what a
        /// SmartCash fiscal device needs, which is not here ("").
        /// </summary>
        public bool GeneratePOSCreditNote(ref BrameviaInvoice pCreditInvoice, ref string pSmartPay, BrameviaPosTab pPosTab, List<int> pTranList, int pActiveUserID, string pReason)
        {
            pSmartPay = "";
            List<object> args = new List<object>();
            string ids = idList(pTranList, args);
            List<BrameviaTransaction> trans = loadTrans("WHERE TransactionID IN (" + ids + ") AND " + cLive, args.ToArray());
            if (pPosTab == null || pPosTab.PosTabID <= 0 || trans.Count == 0) return false;
            List<BrameviaTransaction> reversals = new List<BrameviaTransaction>();
            foreach (BrameviaTransaction t in trans)
            {
                BrameviaTransaction rev = t;
                rev.TransactionID = -1; rev.Amount = -t.Amount; rev.Tax1 = -t.Tax1; rev.PosTabID = pPosTab.PosTabID; rev.InvoiceID = -1; rev.LevyTrans = null;
                rev.Comments = "Credit Note : " + t.Comments;
                rev = saveTran(rev, pActiveUserID, false);
                exec("UPDATE SdTransactions SET ChangeReason=@p1,Change_UserID=@p2,StockUpdated='1' WHERE TransactionID=@p0", rev.TransactionID, pReason, pActiveUserID);
                reversals.Add(rev);
            }
            BrameviaInvoice inv = copy<BrameviaInvoice>(pPosTab);
            inv.InvoiceID = save("SdInvoices", "InvoiceID", -1, "AccountID", pPosTab.AccountID, "ContactID", pPosTab.ContactID, "IssueDate", DateTime.Now, "DateCreated", DateTime.Now,
                "UserID", pActiveUserID, "VenueID", venueID, "Comments", pReason, "IsProforma", false, "BuyerAddress", pPosTab.BuyerAddress, "BuyerLPONumber", pPosTab.BuyerLPONumber,
                "BuyerRegName", pPosTab.BuyerRegName, "BuyerTPIN", pPosTab.BuyerTPIN, "BuyerTaxAccName", pPosTab.BuyerTaxAccName, "BuyerType", pPosTab.BuyerType);
            foreach (BrameviaTransaction rev in reversals)
                exec("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,Amount,IsPayment,IsCancelled,DateCreated,VenueID) VALUES (@p0,@p1,@p2,0,0,@p3,@p4)",
                    inv.InvoiceID, rev.TransactionID, rev.Amount, DateTime.Now, venueID);
            exec("UPDATE SdTransactions SET InvoiceID=@p0 WHERE TransactionID IN (SELECT TransactionID FROM SxInvoiceTransaction WHERE InvoiceID=@p0)", inv.InvoiceID);
            reversals.ForEach(r => r.InvoiceID = inv.InvoiceID);
            inv.Transactions = reversals;
            inv.IssueDate = inv.DateCreated = DateTime.Now;
            inv.Comments = pReason;
            pPosTab.Closed = true;
            pPosTab.Closed_UserID = pActiveUserID;
            SavePosTab(ref pPosTab);
            pCreditInvoice = inv;
            return true;
        }

        #endregion

        /// <summary>Units of the product in its stored measure (ml, mg or units): what the POS's unit counts are multiplied by.</summary>
        private static decimal stockFactor(SDL.BrameviaProduct pProduct)
        {
            if (pProduct.IsBulkProduct) return pProduct.MeasurementTypeID == 1 ? 1000 : pProduct.MeasurementTypeID == 2 ? 1000000 : 1;
            return pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : 1;
        }
    }
}
