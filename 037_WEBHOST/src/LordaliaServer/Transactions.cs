/*
 * Every read of SdTransactions goes through loadTrans, and every new row goes through saveTran;
 * both use cTranMap to match property names to columns. Rows are never altered in place. A cancel
 * adds a reversal and points the original at it, and an edit cancels and then saves a fresh row.
 * Rows marked this way fail cLive, and cLive is the filter that balances, invoice checks and
 * totals all apply. Each write ends with updateBalances, so the folio's stored balances always
 * follow its live rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Transactions (SdTransactions): charges, payments, expenses and levies of reservations, accounts and POS tabs.
    /// New ones are saved as BelraBex's BrameviaTransaction saves them (payments stored negative, a product charge
    /// with the levies of its rate from BelraBex, a receipt for a payment, the folio's balances after); a change
    /// cancels the stored row with a reversal and saves the changed one anew.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Pairs each property name with the SdTransactions column it is stored in. The SQL in this
        /// class uses Cancel_TransactionID and Levy_SourceID where the objects use
        /// CancelTransactionID and LevySource_TransactionID.
        /// </summary>
        private static readonly string[] cTranMap = { "CancelTransactionID=Cancel_TransactionID", "ConfResID=Conf_ReservationID",
            "OriginalReservationID=TransferedFrom_ReservationID", "PackageID=Package_RateNameID", "Tax1ID=Tax1_TaxID",
            "LevySource_TransactionID=Levy_SourceID", "POSTerminalID=POSTerminalIDs" };

        /// <summary>A live (not cancelled, not a reversal) row.</summary>
        internal const string cLive = "Cancel_TransactionID IS NULL";

        internal static List<BrameviaTransaction> loadTrans(string pWhere, params object[] pArgs)
        {
            // pWhere is appended as given, so it must start with WHERE or ORDER.
            return load<BrameviaTransaction>("SELECT * FROM SdTransactions " + pWhere, cTranMap, pArgs);
        }

        internal static BrameviaTransaction loadTran(int pTransactionID)
        {
            // Returns null when no row has the ID.
            return loadTrans("WHERE TransactionID=@p0", pTransactionID).FirstOrDefault();
        }

        public BrameviaTransaction LoadTransaction()
        {
            return LoadTransaction(TransactionTypes.Normal);
        }

        public BrameviaTransaction LoadTransaction(TransactionTypes pTransactionType)
        {
            BrameviaTransaction tran = new BrameviaTransaction();
            InitialiseTransaction(ref tran, pTransactionType);
            return tran;
        }

        /// <summary>A new transaction: no IDs, one unit, created and effective now.</summary>
        public void InitialiseTransaction(ref BrameviaTransaction pTran, TransactionTypes pTransactionType)
        {
            // The object pTran refers to is replaced, not edited. Every int property whose name
            // ends in ID is set to -1, the value the save code reads as "unset", and every string
            // is set to "".
            BrameviaTransaction t = new BrameviaTransaction();
            foreach (var p in typeof(BrameviaTransaction).GetProperties())
            {
                if (p.PropertyType == typeof(int) && p.Name.EndsWith("ID", StringComparison.OrdinalIgnoreCase)) p.SetValue(t, -1, null);
                else if (p.PropertyType == typeof(string)) p.SetValue(t, "", null);
            }
            t.Quantity = 1;
            t.DateCreated = t.DateEffective = t.BankDate = DateTime.Now;
            t.RecipeExclusions = new List<int>();
            pTran = t;
        }

        public bool LoadTransaction(ref BrameviaTransaction pTrans, int pTransID)
        {
            return LoadTransaction1(ref pTrans, pTransID);
        }

        public bool LoadTransaction1(ref BrameviaTransaction pTran, int pTranID)
        {
            BrameviaTransaction tran = loadTran(pTranID);
            // On a miss, pTran is left as it was and false is returned.
            if (tran == null) return false;
            pTran = tran;
            return true;
        }

        /// <summary>The transactions the client's WHERE clause selects, in the order they were made.</summary>
        public List<BrameviaTransaction> LoadTransactions(BrameviaTransaction pTrans, string pWhereStatement)
        {
            // Normalises the client's clause. Example: "ReservationID=5" becomes "WHERE
            // ReservationID=5 ORDER BY TransactionID". A clause that starts with ORDER gets no
            // WHERE. An empty clause still gets the ID ordering.
            string where = (pWhereStatement ?? "").Trim();
            if (where.Length > 0 && !where.StartsWith("WHERE", StringComparison.OrdinalIgnoreCase) && !where.StartsWith("ORDER", StringComparison.OrdinalIgnoreCase)) where = "WHERE " + where;
            return loadTrans(where + (where.IndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase) >= 0 ? "" : " ORDER BY TransactionID"));
        }

        public List<BrameviaTransaction> GetReservationGroupTransactions(BrameviaTransaction pTran, int pReservationID, bool pIncludeCancelled)
        {
            // The group is the reservation itself plus every reservation whose Group_ReservationID
            // names it.
            return loadTrans("WHERE ReservationID IN (SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=@p0 OR ReservationID=@p0)"
                + (pIncludeCancelled ? "" : " AND " + cLive) + " ORDER BY TransactionID", pReservationID);
        }

        #region Saving

        /// <summary>A product line's text: the product's description, else its name.</summary>
        internal static string productText(int pProductID)
        {
            // An empty or null Description falls back to Name.
            return scalarString("SELECT CASE WHEN ISNULL(Description,'')='' THEN Name ELSE Description END FROM SdlProducts WHERE ProductID=@p0", pProductID);
        }

        /// <summary>
        /// Saves pTran as a new row for pUserID: one unit at least, its unit price from its amount, a payment stored
        /// negative (a payout or a refund with its reason, money out, positive), its comment the product's or payment type's name when it has none. A product charge first takes
        /// the levies of its rate (BelraBex's BrameviaTransaction.GenerateLevyTrans): those in the price lower its
        /// amount and tax, and each is saved after it on the same folio. A payment gets its receipt. The folio's balances
        /// are worked out again.
        /// </summary>
        internal BrameviaTransaction saveTran(BrameviaTransaction pTran, int pUserID, bool pWithLevies)
        {
            BrameviaTransaction t = pTran;
            // Forcing at least one unit also keeps the unit-price division further down from
            // dividing by zero.
            if (t.Quantity <= 0) t.Quantity = 1;
            if (t.UserID <= 0) t.UserID = pUserID;
            // Only an empty comment is filled. The product's text comes first, then the payment
            // type's. Commission (ExpenseTypeID 2) gets a folio note.
            if (string.IsNullOrEmpty(t.Comments))
                t.Comments = t.ProductID > 0 ? productText(t.ProductID)
                    : t.PaymentTypeID > 0 ? scalarString("SELECT CASE WHEN ISNULL(Description,'')='' THEN Name ELSE Description END FROM SdlPaymentTypes WHERE PaymentTypeID=@p0", t.PaymentTypeID)
                    : t.ExpenseTypeID == 2 ? "Commission on Folio " + t.ReservationID : "";
            // Only a positive, live payment is flipped. Example: a 100.00 payment is stored as
            // -100.00, with its tax flipped too. A reversal of that payment skips this step and is
            // stored as +100.00, which cancels it out.
            if (t.PaymentTypeID > 0 && t.PaymentTypeID != (int)PaymentMethod.PayOut && string.IsNullOrEmpty(t.PayoutReason) && t.ExpenseTypeID <= 0 && t.Amount > 0 && t.CancelTransactionID <= 0)
            {
                t.Amount = -t.Amount;
                t.Tax1 = -t.Tax1;
            }
            List<BX.BrameviaTransaction> levies = null;
            // Levies are generated only for a live product charge when the caller asks. Levy rows
            // are saved with pWithLevies false, so they never produce levies of their own.
            if (pWithLevies && t.ProductID > 0 && t.CancelTransactionID <= 0)
            {
                // venue() is called before BelraBex's levy code, as GenerateLevyTransaction also
                // does.
                venue();
                BX.BrameviaTransaction bx = (BX.BrameviaTransaction)copyInto(new BX.BrameviaTransaction(), t);
                decimal price = t.Amount, tax = t.Tax1;
                // The copy goes to BelraBex. price and tax come back lowered by any levies
                // included in the price, and those adjusted values replace the charge's own.
                levies = BX.BrameviaTransaction.GenerateLevyTrans(bx, ref price, ref tax);
                t.Amount = price;
                t.Tax1 = tax;
            }
            // Worked out after the levies are taken off. Example: 90.00 over 3 units gives 30.00.
            t.UnitPrice = t.Amount / t.Quantity;
            // A transaction keeps the folio it was first charged to. The folio is only filled in
            // when none is set.
            if (t.OriginalReservationID <= 0) t.OriginalReservationID = t.ReservationID;
            t.DateCreated = DateTime.Now;
            // A non-payment always gets today's bank date. A payment keeps its own unless it is
            // unset.
            if (t.PaymentTypeID <= 0 || t.BankDate == DateTime.MinValue) t.BankDate = DateTime.Today;
            if (t.DateEffective == DateTime.MinValue) t.DateEffective = DateTime.Now;
            // The -1 ID makes this a new row every time, even for a loaded transaction.
            // DateEffective is stored as its date only.
            t.TransactionID = store("SdTransactions", "TransactionID", -1, t, cTranMap, "IsIncome", t.ExpenseTypeID <= 0, "VenueID", venueID,
                "DateEffective", t.DateEffective.Date);
            // A receipt is written only for a live payment that is not an expense. A reversal gets
            // none.
            if (t.PaymentTypeID > 0 && t.CancelTransactionID <= 0 && t.ExpenseTypeID <= 0)
                save("SdReceipts", "ReceiptID", -1, "TransactionID", t.TransactionID, "DateCreated", DateTime.Now, "UserID", t.UserID, "VenueID", venueID,
                    "Comments", "Payment Receipt on Folio " + t.ReservationID);
            if (levies != null)
            {
                foreach (BX.BrameviaTransaction l in levies)
                {
                    // Each levy starts from a blank transaction, takes BelraBex's values, and then
                    // takes its folio, account, tab and terminal from the charge. Its levy source
                    // is the charge's new ID.
                    BrameviaTransaction levy = LoadTransaction();
                    copyInto(levy, l);
                    levy.ReservationID = t.ReservationID; levy.OriginalReservationID = t.OriginalReservationID; levy.AccountID = t.AccountID; levy.ContactID = t.ContactID;
                    levy.PosTabID = t.PosTabID; levy.ConfResID = t.ConfResID; levy.TerminalID = t.TerminalID; levy.POSTerminalID = t.POSTerminalID;
                    levy.IsCashSale = t.IsCashSale; levy.LevySource_TransactionID = t.TransactionID; levy.DateEffective = t.DateEffective;
                    // Each save overwrites LevyTrans, so the charge is left holding the last levy
                    // saved.
                    t.LevyTrans = saveTran(levy, pUserID, false);
                }
            }
            // Runs after the levies are saved, so the balances include them.
            updateBalances(t.ReservationID);
            return t;
        }

        /// <summary>
        /// Saves a new transaction (as saveTran) for pOverwriteUserID when given, else its own user; a POS charge is
        /// charged by that user.
        /// </summary>
        public bool SaveNewTransaction(ref BrameviaTransaction pTrans, int chargeTransactionID, int chargePlatedTransactionID, int pProductID, int pOrderFieldID, bool pIsPOSTran, int pOverwriteUserID)
        {
            if (pProductID > 0) pTrans.ProductID = pProductID;
            if (pOverwriteUserID > 0) pTrans.UserID = pOverwriteUserID;
            // For a POS charge with no charger, the user who saved it is recorded as the one who
            // charged it.
            if (pIsPOSTran && pTrans.ChargedByUserID <= 0) pTrans.ChargedByUserID = pTrans.UserID;
            pTrans = saveTran(pTrans, pTrans.UserID, true);
            // A stored row has a positive ID, so a successful save returns true.
            return pTrans.TransactionID > 0;
        }

        public bool SaveCRSInterface(ref BrameviaTransaction pTran, int pReservationID)
        {
            // Set before saving, so saveTran keeps this folio as the original instead of copying
            // ReservationID. No levies are generated.
            pTran.OriginalReservationID = pReservationID;
            pTran = saveTran(pTran, pTran.UserID, false);
            return pTran.TransactionID > 0;
        }

        public BrameviaTransaction GenerateLevyTransaction(BrameviaTransaction pTrans)
        {
            venue();
            decimal price = pTrans.Amount, tax = pTrans.Tax1;
            // Works on a BelraBex copy, so pTrans is left unchanged and nothing is saved. The
            // lowered price and tax are discarded.
            List<BX.BrameviaTransaction> levies = BX.BrameviaTransaction.GenerateLevyTrans((BX.BrameviaTransaction)copyInto(new BX.BrameviaTransaction(), pTrans), ref price, ref tax);
            if (levies == null || levies.Count == 0) return null;
            BrameviaTransaction levy = LoadTransaction();
            // Only the first levy is returned. The result is null when the rate has none.
            copyInto(levy, levies[0]);
            return levy;
        }

        /// <summary>The reservation's balances (SdReservations.BalanceGuest, BalanceCompany) from its live transactions, as BelraBex works them out.</summary>
        public void UpdateBalances(int pReservationID)
        {
            updateBalances(pReservationID);
        }

        internal static void updateBalances(int pReservationID)
        {
            // A transaction without a folio (ID 0 or less) has no balances to update.
            if (pReservationID <= 0) return;
            // The guest balance is the live rows with no account, leaving out commission
            // (ExpenseTypeID 2). The company balance is the live rows with an account. Example: a
            // charge of 200.00 and a payment stored as -150.00 give a guest balance of 50.00.
            exec("UPDATE SdReservations SET BalanceGuest=(SELECT ISNULL(SUM(Amount),0) FROM SdTransactions WHERE ReservationID=@p0 AND AccountID IS NULL AND " + cLive
                + " AND ISNULL(ExpenseTypeID,0)<>2),BalanceCompany=(SELECT ISNULL(SUM(Amount),0) FROM SdTransactions WHERE ReservationID=@p0 AND AccountID IS NOT NULL AND " + cLive
                + ") WHERE ReservationID=@p0", pReservationID);
        }

        #endregion

        #region Cancel and edit

        /// <summary>
        /// Cancels the stored transaction: a reversal (amounts negated, pointing at it) is saved and the original is
        /// marked with it, so neither counts any more. A transaction on an invoice, or cancelled already, is refused.
        /// Its levies go with it.
        /// </summary>
        internal bool cancelTran(int pTransactionID, string pReason, int pActiveUserID, bool pChangeInvoice)
        {
            BrameviaTransaction stored = loadTran(pTransactionID);
            // A cancelled original and a reversal both carry CancelTransactionID, so neither can
            // be cancelled again.
            if (stored == null || stored.CancelTransactionID > 0) return false;
            // The invoice check is skipped when the caller moves the invoice link itself, as
            // editTran does.
            if (!pChangeInvoice && IsInvoiced(pTransactionID)) return false;
            BrameviaTransaction rev = stored;
            // The reversal is built from the loaded row: the same folio and product with amount
            // and tax negated. CancelTransactionID makes saveTran skip the payment flip, the
            // levies and the receipt.
            rev.Amount = -rev.Amount; rev.Tax1 = -rev.Tax1; rev.CancelTransactionID = pTransactionID; rev.DateChanged = DateTime.Now; rev.LevyTrans = null;
            rev = saveTran(rev, pActiveUserID, false);
            // The reason is written only after saveTran, because the reversal's ID exists only
            // once the row is stored.
            exec("UPDATE SdTransactions SET ChangeReason=@p1,Change_UserID=@p2 WHERE TransactionID=@p0", rev.TransactionID, pReason, pActiveUserID);
            // The cLive guard makes this a no-op if the row was cancelled in the meantime. From
            // here on, both rows fail cLive.
            exec("UPDATE SdTransactions SET Cancel_TransactionID=@p0,DateChanged=@p1,Change_UserID=@p2,ChangeReason=@p3 WHERE TransactionID=@p4 AND " + cLive,
                rev.TransactionID, DateTime.Now, pActiveUserID, pReason ?? "", pTransactionID);
            // The charge's live levies are cancelled with it, under the same invoice rule. A
            // refusal there does not undo the charge's cancel.
            foreach (BrameviaTransaction levy in loadTrans("WHERE Levy_SourceID=@p0 AND " + cLive, pTransactionID))
                cancelTran(levy.TransactionID, pReason, pActiveUserID, pChangeInvoice);
            updateBalances(stored.ReservationID);
            return true;
        }

        public bool CancelTransaction(BrameviaTransaction pTran, string pReason, int pActiveUserID)
        {
            // Uses the ordinary rule, so an invoiced transaction is refused.
            return cancelTran(pTran.TransactionID, pReason, pActiveUserID, false);
        }

        public bool SupervisorCancelTransaction(BrameviaTransaction pTran, string pReason, int pActiveUserID, int pSuperVisorUserID)
        {
            // The supervisor's user ID is only appended to the reason text. The active user is
            // recorded as the one who made the change.
            return cancelTran(pTran.TransactionID, pReason + (pSuperVisorUserID > 0 ? " (supervisor " + pSuperVisorUserID + ")" : ""), pActiveUserID, false);
        }

        /// <summary>
        /// Saves the changed transaction in place of the stored one, as BelraBex's editTransaction does: the stored row
        /// (with its levies) is cancelled and pTran saved anew with the levies of its new amount, its invoice link moving
        /// with it; nothing happens (false) when nothing changed or the cancel is refused.
        /// </summary>
        internal bool editTran(ref BrameviaTransaction pTran, string pReason, int pActiveUserID, bool pChangeInvoice)
        {
            BrameviaTransaction stored = loadTran(pTran.TransactionID);
            // An unchanged transaction, or an ID with no stored row, returns false before anything
            // is written.
            if (stored == null || sameTran(stored, pTran)) return false;
            int oldID = pTran.TransactionID;
            // Read before the cancel. An invoiced transaction may then be cancelled, and its link
            // is moved to the new row below.
            bool invoiced = IsInvoiced(oldID);
            if (!cancelTran(oldID, pReason, pActiveUserID, pChangeInvoice || invoiced)) return false;
            BrameviaTransaction t = pTran;
            // The ID is reset to -1 and LevyTrans cleared, so the changed transaction is saved as
            // a new row with levies worked out from its new amount.
            t.TransactionID = -1;
            t.LevyTrans = null;
            t = saveTran(t, t.UserID > 0 ? t.UserID : pActiveUserID, true);
            // The invoice link now points at the new row, so the invoice keeps the transaction
            // under its new ID.
            if (invoiced) exec("UPDATE SxInvoiceTransaction SET TransactionID=@p0 WHERE TransactionID=@p1", t.TransactionID, oldID);
            pTran = t;
            return true;
        }

        private static bool sameTran(BrameviaTransaction a, BrameviaTransaction b)
        {
            // Compares every property by reflection, skipping LevyTrans and the created and
            // changed dates. Lists of ints are compared element by element, with null as empty.
            // Strings are compared trimmed, with null as "". Dates are compared by day only, so a
            // change of time alone counts as no change.
            foreach (var p in typeof(BrameviaTransaction).GetProperties())
            {
                if (p.Name == "LevyTrans" || p.Name == "DateCreated" || p.Name == "DateChanged") continue;
                object x = p.GetValue(a, null), y = p.GetValue(b, null);
                if (x is List<int> || y is List<int>) { if (!((x as List<int>) ?? new List<int>()).SequenceEqual((y as List<int>) ?? new List<int>())) return false; }
                else if (x is string || y is string) { if (((x as string) ?? "").Trim() != ((y as string) ?? "").Trim()) return false; }
                else if (x is DateTime && y is DateTime) { if (((DateTime)x).Date != ((DateTime)y).Date) return false; }
                else if (!Equals(x, y)) return false;
            }
            return true;
        }

        public bool EditTransaction(ref BrameviaTransaction pTran, string pReason, int pActiveUserID)
        {
            // Every edit overload goes through editTran with pChangeInvoice false. editTran still
            // lets an invoiced transaction through when it finds it invoiced.
            return editTran(ref pTran, pReason, pActiveUserID, false);
        }

        public bool EditTransaction3(ref BrameviaTransaction pTran, string pReason, int pActiveUserID)
        {
            return editTran(ref pTran, pReason, pActiveUserID, false);
        }

        public bool EditTransaction3(ref BrameviaTransaction pTran, string pReason, int pActiveUserID, bool updateDataset)
        {
            return editTran(ref pTran, pReason, pActiveUserID, false);
        }

        public bool SupervisorEditTransaction3(ref BrameviaTransaction pTran, string pReason, int pActiveUserID, bool pUpdateStock, int pSuperVisorUserID)
        {
            // As with cancelling, the supervisor only appears in the reason text.
            return editTran(ref pTran, pReason + (pSuperVisorUserID > 0 ? " (supervisor " + pSuperVisorUserID + ")" : ""), pActiveUserID, false);
        }

        /// <summary>Cancels every live transaction of the reservation (its payments too when pCancelPayments).</summary>
        public bool CancelAllTransactions(int pReservationID, bool pCancelPayments, string pReason, int pActiveUserID, bool pRefund)
        {
            bool all = true;
            // Levy rows are left out because cancelTran cancels them with their charge. The list
            // is read once, so the reversals made during the loop are not picked up.
            foreach (BrameviaTransaction t in loadTrans("WHERE ReservationID=@p0 AND " + cLive + " AND Levy_SourceID IS NULL" + (pCancelPayments ? "" : " AND PaymentTypeID IS NULL"), pReservationID))
                all &= cancelTran(t.TransactionID, pReason, pActiveUserID, false);
            return all;
        }

        public void CancelAllTransactions1(int pReservationID, bool pCancelPayments, string pReason, bool pRefund, int pActiveUserID)
        {
            CancelAllTransactions(pReservationID, pCancelPayments, pReason, pActiveUserID, pRefund);
        }

        public void DeleteCRSTransactions(int pReservationID, int pUserID)
        {
            // Only live rows with a CRS_TransactionID are cancelled. They are reversed rather than
            // deleted, and refusals are ignored.
            foreach (BrameviaTransaction t in loadTrans("WHERE ReservationID=@p0 AND CRS_TransactionID IS NOT NULL AND " + cLive, pReservationID))
                cancelTran(t.TransactionID, "CRS transactions removed", pUserID, false);
        }

        #endregion

        #region Moving

        public bool ChangeTransactionResposible(ref BrameviaTransaction pTran, int pOldAccountID, int pNewAccountID, BrameviaReservation pRes, int pActiveUserID)
        {
            // The charge and its levies (Levy_SourceID) move together. An ID of 0 or less is
            // stored as NULL, and a NULL account means the guest pays.
            exec("UPDATE SdTransactions SET AccountID=@p0,Original_AccountID=@p1,DateChanged=@p2,Change_UserID=@p3 WHERE TransactionID=@p4 OR Levy_SourceID=@p4",
                pNewAccountID > 0 ? (object)pNewAccountID : null, pOldAccountID > 0 ? (object)pOldAccountID : null, DateTime.Now, pActiveUserID, pTran.TransactionID);
            pTran.AccountID = pNewAccountID;
            // Moving between guest and account shifts the amount between BalanceGuest and
            // BalanceCompany.
            updateBalances(pTran.ReservationID);
            return true;
        }

        public void UpdateID(BrameviaTransaction.UpdateType pUpdateType, int pTransactionID, int pID, int pReservationID)
        {
            // The column is named after the enum member's name. An ID of 0 or less is stored as
            // NULL.
            exec("UPDATE SdTransactions SET " + pUpdateType + "=@p0 WHERE TransactionID=@p1", pID > 0 ? (object)pID : null, pTransactionID);
            updateBalances(pReservationID);
        }

        #endregion

        #region Questions

        public bool TransactionExist(BrameviaTransaction pTran, int pProductID, int pReservationID, DateTime pDateEffective, bool pIncludeCancelled)
        {
            // Matches any time on that day, from midnight up to the next midnight.
            return scalarInt("SELECT COUNT(*) FROM SdTransactions WHERE ProductID=@p0 AND ReservationID=@p1 AND DateEffective>=@p2 AND DateEffective<@p3" + (pIncludeCancelled ? "" : " AND " + cLive),
                pProductID, pReservationID, pDateEffective.Date, pDateEffective.Date.AddDays(1)) > 0;
        }

        public bool IsInvoiced(int pTransactionID)
        {
            // Uses the same conditions as cInvoiced: a live link on a live invoice that is not a
            // pro forma.
            return scalarInt("SELECT COUNT(*) FROM SxInvoiceTransaction X INNER JOIN SdInvoices I ON I.InvoiceID=X.InvoiceID WHERE X.TransactionID=@p0 AND ISNULL(X.IsCancelled,0)=0 AND ISNULL(I.IsCancelled,0)=0 AND ISNULL(I.IsProforma,0)=0", pTransactionID) > 0;
        }

        public bool IsReservationTransactionInvoiced(BrameviaReservation pRes)
        {
            // True when any transaction of the folio is on such an invoice, whether or not the
            // transaction itself is live.
            return scalarInt("SELECT COUNT(*) FROM SdTransactions T INNER JOIN SxInvoiceTransaction X ON X.TransactionID=T.TransactionID INNER JOIN SdInvoices I ON I.InvoiceID=X.InvoiceID "
                + "WHERE T.ReservationID=@p0 AND ISNULL(X.IsCancelled,0)=0 AND ISNULL(I.IsCancelled,0)=0 AND ISNULL(I.IsProforma,0)=0", pRes.ReservationID) > 0;
        }

        public int GetReceiptID(int pTransactionID)
        {
            return scalarInt("SELECT TOP 1 ReceiptID FROM SdReceipts WHERE TransactionID=@p0", pTransactionID);
        }

        private decimal sum(int pReservationID, string pWhat, string pColumn)
        {
            // Sums only the folio's live rows. pWhat and pColumn are pasted into the SQL as
            // written.
            return scalarDecimal("SELECT SUM(" + pColumn + ") FROM SdTransactions WHERE ReservationID=@p0 AND " + cLive + " AND " + pWhat, pReservationID);
        }

        /// <summary>
        /// A charge is a row with neither a payment type nor an expense type.
        /// </summary>
        private const string cCharges = "PaymentTypeID IS NULL AND ExpenseTypeID IS NULL", cPayments = "PaymentTypeID IS NOT NULL", cExpenses = "ExpenseTypeID IS NOT NULL";

        /// <summary>The reservation's charges, with their tax or without it.</summary>
        public decimal CalculateChargesOnReservation(int pReservationID, bool pInclTax)
        {
            // Without tax, each row counts Amount minus Tax1, with a missing tax counted as 0.
            return sum(pReservationID, cCharges, pInclTax ? "Amount" : "Amount-ISNULL(Tax1,0)");
        }

        public decimal CalculateExpensesOnReservation(int pReservationID, bool pInclTax)
        {
            return sum(pReservationID, cExpenses, pInclTax ? "Amount" : "Amount-ISNULL(Tax1,0)");
        }

        public decimal CalculatePaymentsOnReservation(int pReservationID, bool pInclTax, bool pDepositsOnly)
        {
            // Payments are stored negative, so this total is normally negative too.
            return sum(pReservationID, cPayments + (pDepositsOnly ? " AND IsDeposit=1" : ""), pInclTax ? "Amount" : "Amount-ISNULL(Tax1,0)");
        }

        public decimal CalculateTaxOnCharges(int pReservationID, bool pInclTax)
        {
            return sum(pReservationID, cCharges, "Tax1");
        }

        public decimal CalculateTaxOnExpenses(int pReservationID, bool pInclTax)
        {
            return sum(pReservationID, cExpenses, "Tax1");
        }

        public decimal CalculateTaxOnPayments(int pReservationID, bool pInclTax)
        {
            return sum(pReservationID, cPayments, "Tax1");
        }

        public decimal CalculateTaxOnReservation(int pReservationID, bool pInclTax)
        {
            // 1=1 leaves only the live-row filter, so tax from every kind of row is summed.
            return sum(pReservationID, "1=1", "Tax1");
        }

        private decimal groupSum(int pGroup, string pWhat)
        {
            // The group is the reservation and every reservation whose Group_ReservationID names
            // it, as in GetReservationGroupTransactions.
            return scalarDecimal("SELECT SUM(Amount) FROM SdTransactions WHERE " + cLive + " AND " + pWhat
                + " AND ReservationID IN (SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=@p0 OR ReservationID=@p0)", pGroup);
        }

        public decimal CalculateBalanceOnGroup(int pGroupReservationFolio)
        {
            // Payments are stored negative, so this sum is the group's balance still to pay.
            return groupSum(pGroupReservationFolio, "1=1");
        }

        public decimal CalculateBalanceGuestOnGroup(int pGroupReservationFolio)
        {
            // Only rows with no account, the guest's share.
            return groupSum(pGroupReservationFolio, "AccountID IS NULL");
        }

        public decimal CalculateBalanceCompanyOnGroup(int pGroupReservationFolio)
        {
            // Only rows charged to an account, the company's share.
            return groupSum(pGroupReservationFolio, "AccountID IS NOT NULL");
        }

        #endregion
    }
}
