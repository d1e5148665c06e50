using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using SDL = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// The slips the POS prints (orders, dockets, pay-outs, cash-ups, plating): 40-character lines sent raw to the
    /// printer through PrintingService's UnformattedPrinting, or handed back when the terminal prints them itself.
    /// </summary>
    public partial class LordaliaServer
    {
        private static readonly PrintingService.SlipPrinters.UnformattedPrinting mSlipPrinter = new PrintingService.SlipPrinters.UnformattedPrinting();

        /// <summary>Sends the text to the printer; what went wrong, or "".</summary>
        private static string printSlip(string pPrinter, string pText)
        {
            return mSlipPrinter.Print(pPrinter, pText);
        }

        /// <summary>The terminal's slip printer: as the client sent it, else as stored.</summary>
        private static string terminalPrinter(BrameviaTerminal pTerminal)
        {
            if (pTerminal == null) return "";
            if (!string.IsNullOrEmpty(pTerminal.Printer)) return pTerminal.Printer;
            SDL.BrameviaTerminal stored = SDL.BrameviaTerminals.Load(pTerminal.PosTerminalID);
            return stored == null ? "" : stored.Printer;
        }

        private static string slipLine(string pLeft, string pRight)
        {
            pLeft = (pLeft ?? "").Replace("\n", " ");
            int room = 40 - pRight.Length - 1;
            if (pLeft.Length > room) pLeft = pLeft.Substring(0, Math.Max(0, room));
            return pLeft.PadRight(room) + " " + pRight + "\n";
        }

        private static string centre(string pText)
        {
            pText = pText ?? "";
            return pText.PadLeft((40 + pText.Length) / 2) + "\n";
        }

        private string slipHeader(string pTitle)
        {
            SDL.SdlVenueInfo v = venue();
            return centre(v.Name) + centre(pTitle) + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + "\n";
        }

        /// <summary>
        /// The docket (pro forma, or the invoice when pInvoiceID is given) of the lines: each one's quantity, description
        /// and amount, the total, what was paid and what is still due; the tab's docket count goes up. Printed on the
        /// terminal's printer, or handed back in pLocalText when the terminal prints itself.
        /// </summary>
        public bool PosPrintDocket(ref string pLocalText, List<BrameviaTransaction> pTrans, BrameviaTerminal pPosTerm, string pTableNumber, bool pShowDeletedTables, string pUserName, string pRoomName, int pReservationID, int pInvoiceID, int pDaldefenSiteID, bool pExcludeResSystem, int pPosAdminUserID, int pActiveUserID, bool pPrintLocal)
        {
            List<BrameviaTransaction> trans = (pTrans ?? new List<BrameviaTransaction>()).Where(t => t.CancelTransactionID <= 0).ToList();
            StringBuilder sb = new StringBuilder(slipHeader(pInvoiceID > 0 ? "Tax Invoice " + pInvoiceID : "Pro Forma"));
            sb.Append(pTableNumber + "\nOperator : " + pUserName + "\n");
            if (!string.IsNullOrEmpty(pRoomName)) sb.Append("Room : " + pRoomName + (pReservationID > 0 ? " (folio " + pReservationID + ")" : "") + "\n");
            if (pPosAdminUserID > 0) sb.Append("Reprint authorised by : " + scalarString("SELECT Firstname+' '+Lastname FROM SdUsers WHERE UserID=@p0", pPosAdminUserID) + "\n");
            sb.Append(new string('-', 40) + "\n");
            foreach (BrameviaTransaction t in trans.Where(t => t.PaymentTypeID <= 0))
                sb.Append(slipLine(t.Quantity + " " + t.Comments, t.Amount.ToString("0.00")));
            decimal charges = trans.Where(t => t.PaymentTypeID <= 0).Sum(t => t.Amount), paid = -trans.Where(t => t.PaymentTypeID > 0).Sum(t => t.Amount);
            sb.Append(new string('-', 40) + "\n" + slipLine("Total", charges.ToString("0.00")));
            if (paid != 0) sb.Append(slipLine("Paid", paid.ToString("0.00")));
            sb.Append(slipLine("Due", (charges - paid).ToString("0.00")));
            foreach (int tabID in trans.Select(t => t.PosTabID).Where(id => id > 0).Distinct())
                exec("UPDATE SdPosTabs SET DocketPrintCount=ISNULL(DocketPrintCount,0)+1 WHERE PosTabID=@p0", tabID);
            pLocalText = sb.ToString();
            return pPrintLocal || printSlip(terminalPrinter(pPosTerm), pLocalText) == "";
        }

        /// <summary>
        /// The order slips of the lines, one per printer of their categories (the groups the client made, with their
        /// message, else by the terminal's category printers), and all of them on the combined printer when it has
        /// one. pRealPosForm tells that a category had no printer, pCombinedPosForm that the combined printer could
        /// not be printed on; with local printing the slips come back in pLocalText.
        /// </summary>
        public void PosPrintOrders(ref bool pRealPosForm, ref bool pCombinedPosForm, ref List<string> pLocalText, POSPrintDetails pPrintDetails)
        {
            pLocalText = new List<string>();
            string head = slipHeader(pPrintDetails.IsVoid ? "*** VOID ***" : "Order") + pPrintDetails.TableName + "\n" + new string('-', 40) + "\n";
            List<BrameviaTransaction> trans = pPrintDetails.Trans ?? new List<BrameviaTransaction>();
            List<CategoryStoragePrinter> printers = pPrintDetails.PosTerminal == null ? new List<CategoryStoragePrinter>() : pPrintDetails.PosTerminal.CategoryStoragePrinterList ?? new List<CategoryStoragePrinter>();
            List<POSProductsPerPrinter> groups = pPrintDetails.PosProductsPerPrinterList ?? new List<POSProductsPerPrinter>();
            if (groups.Count == 0)
                foreach (BrameviaTransaction t in trans.Where(t => t.ProductID > 0 && (pPrintDetails.IsVoid || !(t.Comments ?? "").StartsWith("*"))))
                {
                    CategoryStoragePrinter cp = printers.FirstOrDefault(c => c.CategoryID == t.CategoryID && !string.IsNullOrEmpty(c.Printer) && c.Printer.Replace(" ", "") != "<None>");
                    if (cp.Printer == null) { pRealPosForm = true; continue; }
                    int index = groups.FindIndex(g => g.mPrinter == cp.Printer);
                    if (index < 0) groups.Add(new POSProductsPerPrinter { mId = groups.Count, mPrinter = cp.Printer, mPrinter2 = cp.Printer2, mProducts = new List<ProductForPrint>() });
                    groups[index < 0 ? groups.Count - 1 : index].mProducts.Add(new ProductForPrint { ProductID = t.ProductID, CategoryID = t.CategoryID, Quantity = t.Quantity,
                        Comment = t.Quantity + " X " + t.Comments + orderComments(trans, t, pPrintDetails.IsVoid) });
                }
            StringBuilder combined = new StringBuilder();
            foreach (POSProductsPerPrinter g in groups)
            {
                string lines = string.Concat((g.mProducts ?? new List<ProductForPrint>()).Select(p => p.Comment + "\n")) + (string.IsNullOrEmpty(g.mComment) ? "" : "\n" + g.mComment + "\n");
                if (lines.Length == 0) continue;
                combined.Append(lines);
                pLocalText.Add(head + lines);
                if (pPrintDetails.UsingLocalPrinting) continue;
                printSlip(g.mPrinter, head + lines);
                if (!string.IsNullOrEmpty(g.mPrinter2) && g.mPrinter2.Replace(" ", "") != "<None>") printSlip(g.mPrinter2, head + lines);
            }
            if (combined.Length > 0 && printers.Any(c => c.CombinedPrint))
                pCombinedPosForm = string.IsNullOrEmpty(pPrintDetails.CombinedPrinter) || (!pPrintDetails.UsingLocalPrinting && printSlip(pPrintDetails.CombinedPrinter, head + combined) != "");
        }

        /// <summary>The line's own comments and, under it, its modifiers (each with theirs).</summary>
        private static string orderComments(List<BrameviaTransaction> pTrans, BrameviaTransaction pTran, bool pIsVoid)
        {
            string text = string.Concat((pTran.POSComment ?? "").Split('\n').Where(l => l.Trim().Length > 0).Select(l => "\n" + (pIsVoid ? "VOID " : "") + l.Trim()));
            foreach (BrameviaTransaction m in pTrans.Where(m => m.Modifier_TransactionID == pTran.TransactionID && m.TransactionID != pTran.TransactionID))
                text += "\n   " + m.Quantity + " X " + m.Comments + orderComments(pTrans, m, pIsVoid);
            return text;
        }

        /// <summary>The pay-out slip (amount, reason, who); its text comes back in pPrintFilename when the terminal prints itself.</summary>
        public void PosPrintPayOut(out string pPrintFilename, BrameviaTransaction pTran, BrameviaTerminal pTerminal, string pUserName, bool pPrintLocal)
        {
            string text = slipHeader("Pay Out") + "Operator : " + pUserName + "\n" + new string('-', 40) + "\n" + slipLine(pTran.PayoutReason, Math.Abs(pTran.Amount).ToString("0.00"));
            pPrintFilename = pPrintLocal ? text : "";
            if (!pPrintLocal) printSlip(terminalPrinter(pTerminal), text);
        }

        /// <summary>The notes and coins counted at a cash-up (CashDenominationType 1 coins, 2 notes).</summary>
        public List<SdlCashDenominations> LoadAllCashDemoninations(bool pIncludeInactive)
        {
            return list<SdlCashDenominations>("SELECT * FROM SdlCashDenominations WHERE @p0=1 OR ISNULL(IsActive,1)=1 ORDER BY CashDenominationType,Value DESC", pIncludeInactive);
        }

        /// <summary>The cash-up report's lines on the terminal's printer.</summary>
        public bool PrintPosCashUp(BrameviaTerminal pPosTerm, List<string> pLines)
        {
            return pLines != null && pLines.Count > 0 && printSlip(terminalPrinter(pPosTerm), string.Join("\n", pLines)) == "";
        }
    }
}
