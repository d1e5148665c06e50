using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// The point of sale: terminals (SdPosTerminals, with their categories' storage areas and printers), tabs and
    /// tables (SdPosTabs) with their transactions, moving transactions between tabs, folios and accounts, and the
    /// slips the POS prints (orders, dockets, pay-outs, cash-ups) through the slip printers of 017_PrintingService.
    /// </summary>
    public partial class LordaliaServer
    {
        #region Terminals

        private List<BrameviaTerminal> loadTerminals(string pSql, params object[] pArgs)
        {
            List<BrameviaTerminal> terminals = list<BrameviaTerminal>(pSql, pArgs);
            foreach (BrameviaTerminal t in terminals)
                t.CategoryStoragePrinterList = list<CategoryStoragePrinter>("SELECT * FROM SxCategoryStorageArea WHERE PosTerminalID=@p0 ORDER BY CategoryID", t.PosTerminalID);
            return terminals;
        }

        public BrameviaTerminal LoadTerminal(int pPOSTerminalID)
        {
            return loadTerminals("SELECT *,TerminalName AS TermName,TerminalNo AS TermNo FROM SdPosTerminals WHERE PosTerminalID=@p0", pPOSTerminalID).FirstOrDefault();
        }

        /// <summary>Stores the terminal and the storage area and printers of each of its categories.</summary>
        public bool SaveTerminal(ref BrameviaTerminal pPosTerminal)
        {
            BrameviaTerminal t = pPosTerminal;
            t.PosTerminalID = save("SdPosTerminals", "PosTerminalID", t.PosTerminalID, "TerminalName", t.TermName, "TerminalNo", t.TermNo, "RevGroup", t.RevGroup,
                "IsActive", t.IsActive, "VenueID", t.VenueID > 0 ? t.VenueID : venueID, "Printer", t.Printer, "ProductTypes", t.ProductTypes);
            exec("DELETE FROM SxCategoryStorageArea WHERE PosTerminalID=@p0", t.PosTerminalID);
            foreach (CategoryStoragePrinter c in t.CategoryStoragePrinterList ?? new List<CategoryStoragePrinter>())
                exec("INSERT INTO SxCategoryStorageArea (PosTerminalID,CategoryID,StorageAreaID,Printer,Printer2,CombinedPrint) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)",
                    t.PosTerminalID, c.CategoryID, c.StorageAreaID > 0 ? (object)c.StorageAreaID : null, c.Printer, c.Printer2, c.CombinedPrint);
            return true;
        }

        /// <summary>The terminal's categories (SdPosTerminals.ProductTypes), by name.</summary>
        public List<BrameviaProductType> GetCategoryDisplaySequences(int pPOSTerminalID)
        {
            List<int> types = (LoadTerminal(pPOSTerminalID) ?? new BrameviaTerminal()).ProductTypes ?? new List<int>();
            return LoadAllProductTypes1().Where(t => types.Contains(t.ProductTypeID)).ToList();
        }

        public List<SubCategory> GetSubCategoryDisplaySequences(int pPOSTerminalID, int pProductTypeID)
        {
            return LoadAllSubCategories().Where(s => s.ProductTypeID == pProductTypeID).ToList();
        }

        /// <summary>The products of the category (and of the sub-category, when given), by name.</summary>
        public List<BrameviaProduct> GetProductDisplaySequences(int pPOSTerminalID, int pProductTypeID, int pSubCategoryID)
        {
            return LoadAllProducts().Where(p => p.ProductTypeID == pProductTypeID && (pSubCategoryID <= 0 || new[] { p.SubCategoryID, p.SubCategoryID2, p.SubCategoryID3,
                p.SubCategoryID4, p.SubCategoryID5 }.Contains(pSubCategoryID))).ToList();
        }

        #endregion

        #region Tabs

        /// <summary>A new open tab: no IDs, no rooms.</summary>
        public void InitialisePosTab(ref BrameviaPosTab pPosTab)
        {
            pPosTab = new BrameviaPosTab { PosTabID = -1, AccountID = -1, ContactID = -1, UserID = -1, CNOrigPosTabID = -1, ExternalAccountID = -1, ExternalReservationID = -1,
                ExternalResAccountID = -1, ExternalResContactID = -1, HeldByUserID = -1, Closed_UserID = -1, Name = "", OpenTerminalID = "", TakeOutContactDetails = "",
                Rooms = new List<int>(), SeparatorIndexes = new List<int>() };
        }

        public void LoadPosTab1(ref BrameviaPosTab pTab, int pSelectedPosTabID)
        {
            BrameviaPosTab tab = LoadPosTab2(pSelectedPosTabID);
            if (tab != null) pTab = tab;
        }

        public BrameviaPosTab LoadPosTab2(int pSelectedPosTabID)
        {
            return one<BrameviaPosTab>("SELECT * FROM SdPosTabs WHERE PosTabID=@p0", pSelectedPosTabID);
        }

        /// <summary>Stores the tab (a new one is created now); closing it records who closed it and when.</summary>
        public bool SavePosTab(ref BrameviaPosTab pPosTab)
        {
            BrameviaPosTab t = pPosTab;
            bool isNew = t.PosTabID <= 0;
            if (t.Closed && t.Closed_Date == DateTime.MinValue) t.Closed_Date = DateTime.Now;
            if (t.Closed && t.Closed_UserID <= 0) t.Closed_UserID = t.UserID;
            t.PosTabID = store("SdPosTabs", "PosTabID", t.PosTabID, t, null, "Covers", t.Covers.ToString());
            if (isNew) exec("UPDATE SdPosTabs SET DateCreated=@p0 WHERE PosTabID=@p1", DateTime.Now, t.PosTabID);
            pPosTab = LoadPosTab2(t.PosTabID);
            return true;
        }

        public void UpdatePosTabHeldByUserID(int pPosTabID, bool pTakeHold, int pActiveUserID)
        {
            exec("UPDATE SdPosTabs SET HeldByUserID=@p0 WHERE PosTabID=@p1", pTakeHold ? (object)pActiveUserID : null, pPosTabID);
        }

        /// <summary>The tab's live lines are marked as sent to the kitchen.</summary>
        public void UpdatePOSPrinted(int pPosTabID)
        {
            exec("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE PosTabID=@p0 AND " + cLive, pPosTabID);
        }

        /// <summary>Lines that are no product (payments, discounts) are marked as printed.</summary>
        public void UpdateNonProductPOSPrinted(int pSelectedPosTabID)
        {
            exec("UPDATE SdTransactions SET IsPOSPrinted=1 WHERE PosTabID=@p0 AND ProductID IS NULL AND " + cLive, pSelectedPosTabID);
        }

        /// <summary>The tab has a live line of a category under plate control.</summary>
        public bool PosTabHasPlateControlItem(int pPosTabID)
        {
            return scalarInt("SELECT COUNT(*) FROM SdTransactions T INNER JOIN SdlProducts P ON P.ProductID=T.ProductID INNER JOIN SdlProductTypes PT ON PT.ProductTypeID=P.ProductTypeID "
                + "WHERE T.PosTabID=@p0 AND T." + cLive + " AND PT.PlateControl IN ('1','true','True')", pPosTabID) > 0;
        }

        /// <summary>The second tab's live lines move to the first, which takes its covers; the second is closed.</summary>
        public bool CombinePOSTables(int pSelectedPosTabID, int pCombineWithPosTabID, int pActiveUserID)
        {
            BrameviaPosTab from = LoadPosTab2(pCombineWithPosTabID), to = LoadPosTab2(pSelectedPosTabID);
            if (from == null || to == null || from.Closed || to.Closed) return false;
            exec("UPDATE SdTransactions SET PosTabID=@p0 WHERE PosTabID=@p1", pSelectedPosTabID, pCombineWithPosTabID);
            to.Covers += from.Covers;
            SavePosTab(ref to);
            from.Closed = true;
            from.Closed_UserID = pActiveUserID;
            SavePosTab(ref from);
            AddActivity("Table : " + from.Name + " combined with " + to.Name, JalvaVel.LordaliaWCF.Enums.ActivityCategory.POS, pSelectedPosTabID, pActiveUserID);
            return true;
        }

        /// <summary>Moves the lines to another tab.</summary>
        public void TransferPOSTrans(List<int> pTransIDs, int pPosTabID, int pActiveUserID, int pSuperVisorUserID)
        {
            exec("UPDATE SdTransactions SET PosTabID=@p0,DateChanged=@p1,Change_UserID=@p2 WHERE TransactionID IN (" + idList(pTransIDs) + ") OR Levy_SourceID IN (" + idList(pTransIDs) + ")",
                pPosTabID, DateTime.Now, pActiveUserID);
        }

        /// <summary>Posts the lines to an account (a tip to the account's tip).</summary>
        public void TransferPOSToAccount(List<int> pTransIDs, int pAccountID, int pActiveUserID, bool pIsTip, string pLocation)
        {
            TransferPOSTransactions(pTransIDs, -1, pAccountID, -1, pActiveUserID, pIsTip, pLocation);
        }

        /// <summary>
        /// Posts the lines to a guest's folio (pResID) or an account: they leave the cash sale and are charged there; the
        /// folio's balances follow.
        /// </summary>
        public void TransferPOSTransactions(List<int> pTransIDs, int pContactID, int pAccountID, int pResID, int pActiveUserID, bool pIsTip, string pLocation)
        {
            string ids = idList(pTransIDs);
            exec("UPDATE SdTransactions SET ReservationID=@p0,TransferedFrom_ReservationID=ISNULL(TransferedFrom_ReservationID,@p0),AccountID=@p1,ContactID=@p2,IsCashSale=0,IsTransferred=1,"
                + "DateChanged=@p3,Change_UserID=@p4" + (pIsTip ? ",Tip_AccountID=@p1" : "") + " WHERE TransactionID IN (" + ids + ") OR Levy_SourceID IN (" + ids + ")",
                pResID > 0 ? (object)pResID : null, pAccountID > 0 ? (object)pAccountID : null, pContactID > 0 ? (object)pContactID : null, DateTime.Now, pActiveUserID);
            updateBalances(pResID);
        }

        /// <summary>The staff price of a product: its cost price for the storage area (what the venue paid) times the quantity.</summary>
        public decimal GetPosStaffAmount(BrameviaProduct pProduct, decimal pAmountPrice, int pQty, int pSelectedPosTabID, int pStorageAreaID)
        {
            decimal cost = GetProductCurrentCostPrice(pProduct, pQty, pStorageAreaID);
            return cost > 0 ? Math.Round(cost * pQty, 2) : pAmountPrice;
        }

        /// <summary>Every live product line of a staff tab is repriced at the staff price.</summary>
        public bool ApplyPosStaffAmountToTable(BrameviaPosTab pPosTab, int pActiveUserID)
        {
            foreach (BrameviaTransaction t in loadTrans("WHERE PosTabID=@p0 AND ProductID IS NOT NULL AND " + cLive, pPosTab.PosTabID))
            {
                BrameviaProduct product = LoadAllProducts().FirstOrDefault(p => p.ProductID == t.ProductID);
                if (product == null) continue;
                BrameviaTransaction edit = t;
                decimal staff = GetPosStaffAmount(product, t.Amount, t.Quantity, pPosTab.PosTabID, t.StorageAreaID);
                if (staff == t.Amount) continue;
                edit.Tax1 = t.Amount == 0 ? 0 : t.Tax1 * staff / t.Amount;
                edit.Amount = staff;
                editTran(ref edit, "Staff account price", pActiveUserID, false);
            }
            return true;
        }

        /// <summary>The reservation has an open tab on one of its rooms.</summary>
        public bool ReservationHasInHouseTables(BrameviaReservation pRes)
        {
            return table("SELECT Rooms FROM SdPosTabs WHERE ISNULL(Closed,0)=0 AND Rooms IS NOT NULL").Rows.Cast<DataRow>()
                .Any(r => ((List<int>)convert(r[0], typeof(List<int>), "")).Contains(pRes.ReservationID));
        }

        #endregion

        #region Slips

        private static readonly PrintingService.SlipPrinters.UnformattedPrinting mSlipPrinter = new PrintingService.SlipPrinters.UnformattedPrinting();

        /// <summary>Prints the text on the slip printer, unless the terminal prints itself (then the text is handed back).</summary>
        private static bool printSlip(string pPrinter, string pText, bool pPrintLocal)
        {
            if (pPrintLocal) return true;
            return string.IsNullOrEmpty(mSlipPrinter.Print(pPrinter, pText));
        }

        private static string slipLine(string pLeft, string pRight)
        {
            pLeft = pLeft ?? "";
            int room = 40 - pRight.Length - 1;
            if (pLeft.Length > room) pLeft = pLeft.Substring(0, Math.Max(0, room));
            return pLeft.PadRight(room) + " " + pRight + "\n";
        }

        private string slipHeader(string pTitle)
        {
            SdlVenueInfo v = GetActiveVenue() ?? new SdlVenueInfo();
            string name = v.Name ?? "";
            return name.PadLeft((40 + name.Length) / 2) + "\n" + pTitle.PadLeft((40 + pTitle.Length) / 2) + "\n" + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + "\n";
        }

        /// <summary>
        /// The docket (pro forma, or the invoice when pInvoiceID is given) of the tab's lines: each line's quantity,
        /// description and amount, the total and what is still due. Printed on the terminal's printer, or handed back
        /// in pLocalText when the terminal prints itself.
        /// </summary>
        public bool PosPrintDocket(ref string pLocalText, List<BrameviaTransaction> pTrans, BrameviaTerminal pPosTerm, string pTableNumber, bool pShowDeletedTables, string pUserName, string pRoomName, int pReservationID, int pInvoiceID, int pDaldefenSiteID, bool pExcludeResSystem, int pPosAdminUserID, int pActiveUserID, bool pPrintLocal)
        {
            StringBuilder sb = new StringBuilder(slipHeader(pInvoiceID > 0 ? "Tax Invoice " + pInvoiceID : "Pro Forma"));
            sb.Append(pTableNumber + "\n" + "Operator : " + pUserName + "\n");
            if (!string.IsNullOrEmpty(pRoomName)) sb.Append("Room : " + pRoomName + "\n");
            sb.Append(new string('-', 40) + "\n");
            List<BrameviaTransaction> trans = (pTrans ?? new List<BrameviaTransaction>()).Where(t => t.CancelTransactionID <= 0).ToList();
            foreach (BrameviaTransaction t in trans.Where(t => t.PaymentTypeID <= 0))
                sb.Append(slipLine(t.Quantity + " " + t.Comments, t.Amount.ToString("0.00")));
            decimal charges = trans.Where(t => t.PaymentTypeID <= 0).Sum(t => t.Amount), paid = -trans.Where(t => t.PaymentTypeID > 0).Sum(t => t.Amount);
            sb.Append(new string('-', 40) + "\n" + slipLine("Total", charges.ToString("0.00")));
            if (paid != 0) sb.Append(slipLine("Paid", paid.ToString("0.00")));
            sb.Append(slipLine("Due", (charges - paid).ToString("0.00")));
            pLocalText = sb.ToString();
            return printSlip(pPosTerm == null ? "" : pPosTerm.Printer, pLocalText, pPrintLocal);
        }

        /// <summary>
        /// The order slips of the tab's new lines, one per category printer (and the combined printer when set): each
        /// product's quantity and name with its comment. The flags say whether a category had no printer or the
        /// combined printer was missing; with local printing the slips come back in pLocalText.
        /// </summary>
        public void PosPrintOrders(ref bool pRealPosForm, ref bool pCombinedPosForm, ref List<string> pLocalText, POSPrintDetails pPrintDetails)
        {
            pLocalText = new List<string>();
            string head = slipHeader(pPrintDetails.IsVoid ? "*** VOID ***" : "Order") + pPrintDetails.TableName + "\n" + new string('-', 40) + "\n";
            List<BrameviaProduct> products = LoadAllProducts();
            StringBuilder combined = new StringBuilder();
            foreach (POSProductsPerPrinter printer in pPrintDetails.PosProductsPerPrinterList ?? new List<POSProductsPerPrinter>())
            {
                StringBuilder sb = new StringBuilder();
                foreach (ProductForPrint p in printer.mProducts ?? new List<ProductForPrint>())
                {
                    BrameviaProduct product = products.FirstOrDefault(x => x.ProductID == p.ProductID);
                    sb.Append(p.Quantity + " x " + (product == null ? "" : product.Name) + "\n" + (string.IsNullOrEmpty(p.Comment) ? "" : "   " + p.Comment + "\n"));
                }
                if (sb.Length == 0) continue;
                combined.Append(sb);
                if (string.IsNullOrEmpty(printer.mPrinter)) { pRealPosForm = true; continue; }
                pLocalText.Add(head + sb);
                printSlip(printer.mPrinter, head + sb, pPrintDetails.UsingLocalPrinting);
                if (!string.IsNullOrEmpty(printer.mPrinter2)) printSlip(printer.mPrinter2, head + sb, pPrintDetails.UsingLocalPrinting);
            }
            if (!string.IsNullOrEmpty(pPrintDetails.CombinedPrinter) && combined.Length > 0 && !printSlip(pPrintDetails.CombinedPrinter, head + combined, pPrintDetails.UsingLocalPrinting))
                pCombinedPosForm = true;
        }

        /// <summary>The pay-out slip (amount, reason, who); the file name of its text when printed locally.</summary>
        public void PosPrintPayOut(out string pPrintFilename, BrameviaTransaction pTran, BrameviaTerminal pTerminal, string pUserName, bool pPrintLocal)
        {
            string text = slipHeader("Pay Out") + "Operator : " + pUserName + "\n" + new string('-', 40) + "\n" + slipLine(pTran.PayoutReason, Math.Abs(pTran.Amount).ToString("0.00"));
            pPrintFilename = "";
            if (pPrintLocal)
            {
                pPrintFilename = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PayOut" + pTran.TransactionID + ".txt");
                System.IO.File.WriteAllText(pPrintFilename, text);
            }
            else printSlip(pTerminal == null ? "" : pTerminal.Printer, text, false);
        }

        public bool PrintPosCashUp(BrameviaTerminal pPosTerm, List<string> pLines)
        {
            return printSlip(pPosTerm == null ? "" : pPosTerm.Printer, string.Join("\n", pLines ?? new List<string>()) + "\n", false);
        }

        #endregion
    }
}
