/*
 * Keeps invoices and their links to transactions in step with the transactions themselves. A
 * transaction counts as invoiced only through a live link on a live invoice that is not a pro
 * forma. That one rule (cInvoiced here, IsInvoiced in the transaction code) decides both which
 * transactions SaveInvoice refuses and which ones a pro forma still lists. Saving rewrites every
 * link of the invoice and stamps each transaction with the InvoiceID. Voiding flags the invoice
 * and its links and clears those stamps, so the transactions can go on a new invoice. The layout
 * methods only read: they turn a list of transactions into display lines and fold each levy into
 * the line of the charge it came from.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    /// <summary>
    /// Invoices (SdInvoices) and their transactions (SxInvoiceTransaction): issuing, voiding, moving to the company
    /// account, and the lines of a folio's documents.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// The IDs of transactions held by a live link on a live, non-pro-forma invoice. It uses
        /// the same conditions as IsInvoiced. SaveInvoice adds an invoice filter to it, and
        /// GetProFormaTransactions uses it as a NOT IN subquery.
        /// </summary>
        private const string cInvoiced = "SELECT X.TransactionID FROM SxInvoiceTransaction X INNER JOIN SdInvoices I ON I.InvoiceID=X.InvoiceID "
            + "WHERE ISNULL(X.IsCancelled,0)=0 AND ISNULL(I.IsCancelled,0)=0 AND ISNULL(I.IsProforma,0)=0";

        public BrameviaInvoice LoadInvoice()
        {
            // A blank, unsaved invoice. Its -1 IDs mark it as new: SaveInvoice treats an InvoiceID
            // of 0 or less as new and stamps DateCreated.
            return new BrameviaInvoice { InvoiceID = -1, AccountID = -1, ContactID = -1, ReservationID = -1, VenueID = venueID, DateCreated = DateTime.Now,
                IssueDate = DateTime.Now, Comments = "", Transactions = new List<BrameviaTransaction>() };
        }

        /// <summary>The invoice with the transactions on it.</summary>
        public void LoadInvoice1(ref BrameviaInvoice pInvoice, int pInvoiceID)
        {
            // When no row has the ID, pInvoice is left as the caller passed it.
            BrameviaInvoice inv = one<BrameviaInvoice>("SELECT * FROM SdInvoices WHERE InvoiceID=@p0", pInvoiceID);
            if (inv == null) return;
            // Only live links are followed. The transactions come back in ID order.
            inv.Transactions = loadTrans("WHERE TransactionID IN (SELECT TransactionID FROM SxInvoiceTransaction WHERE InvoiceID=@p0 AND ISNULL(IsCancelled,0)=0) ORDER BY TransactionID", pInvoiceID);
            pInvoice = inv;
        }

        /// <summary>Puts the live transactions pTransIDs on the invoice (saved with it).</summary>
        public void AddInvoiceTransactions(ref BrameviaInvoice pInvoice, List<int> pTransIDs)
        {
            // Already-loaded transactions are kept. Nothing is stored until SaveInvoice.
            if (pInvoice.Transactions == null) pInvoice.Transactions = new List<BrameviaTransaction>();
            // IDs already on the invoice are skipped below, so adding the same transaction twice
            // leaves one copy.
            List<int> have = pInvoice.Transactions.Select(t => t.TransactionID).ToList();
            List<object> args = new List<object>();
            // idList builds the IN list and fills args, so the two have to be passed to the query
            // together.
            string ids = idList(pTransIDs, args);
            // Only live transactions (cLive) are added, so a cancelled row or a reversal never
            // reaches the invoice.
            pInvoice.Transactions.AddRange(loadTrans("WHERE TransactionID IN (" + ids + ") AND " + cLive + " ORDER BY TransactionID", args.ToArray()).Where(t => !have.Contains(t.TransactionID)));
        }

        /// <summary>
        /// Issues the invoice: its row (a new one numbered from SdInvoices), a link to each of its transactions with
        /// the amount, and the transactions marked with it. A transaction on another live invoice is refused (false,
        /// pError naming it).
        /// </summary>
        public bool SaveInvoice(ref BrameviaInvoice pInvoice, out string pError, int pActiveUserID)
        {
            pError = "";
            BrameviaInvoice inv = pInvoice;
            List<BrameviaTransaction> trans = inv.Transactions ?? new List<BrameviaTransaction>();
            // The check excludes this invoice's own links, so saving it again does not trip over
            // its own transactions. A new invoice has ID -1, so nothing is excluded.
            HashSet<int> invoiced = new HashSet<int>(table(cInvoiced + " AND X.InvoiceID<>@p0", inv.InvoiceID).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            // The check runs before any write, so a refusal leaves the database untouched.
            BrameviaTransaction taken = trans.FirstOrDefault(t => invoiced.Contains(t.TransactionID));
            if (taken != null)
            {
                pError = "Transaction " + taken.TransactionID + " (" + taken.Comments + ") is on another invoice.";
                return false;
            }
            if (inv.VenueID <= 0) inv.VenueID = venueID;
            if (inv.IssueDate == DateTime.MinValue) inv.IssueDate = DateTime.Now;
            if (inv.InvoiceID <= 0) inv.DateCreated = DateTime.Now;
            // The invoice row is stored first because the links below need its InvoiceID. store
            // returns that ID, which is new when the invoice was unsaved.
            inv.InvoiceID = store("SdInvoices", "InvoiceID", inv.InvoiceID, inv, null, "UserID", pActiveUserID, "IsCancelled", false);
            // All links are deleted and written again from the current list. A transaction dropped
            // from the list loses its link this way.
            exec("DELETE FROM SxInvoiceTransaction WHERE InvoiceID=@p0", inv.InvoiceID);
            foreach (BrameviaTransaction t in trans)
            {
                // The amount is copied onto the link. IsPayment is true when the transaction has a
                // payment type.
                exec("INSERT INTO SxInvoiceTransaction (InvoiceID,TransactionID,Amount,IsPayment,IsCancelled,DateCreated,VenueID) VALUES (@p0,@p1,@p2,@p3,0,@p4,@p5)",
                    inv.InvoiceID, t.TransactionID, t.Amount, t.PaymentTypeID > 0, DateTime.Now, inv.VenueID);
                exec("UPDATE SdTransactions SET InvoiceID=@p0 WHERE TransactionID=@p1", inv.InvoiceID, t.TransactionID);
            }
            // Reloading returns the stored invoice with only its live links, rather than the list
            // the caller sent.
            LoadInvoice1(ref inv, inv.InvoiceID);
            pInvoice = inv;
            return true;
        }

        public bool VoidInvoice(BrameviaInvoice pInvoice, int pInvoiceID, string pReason, int pActiveUserID)
        {
            // Voids without the e-mail flag.
            return VoidInvoice(pInvoice, pInvoiceID, pReason, pActiveUserID, false);
        }

        /// <summary>The invoice is cancelled: its transactions are free to go on another.</summary>
        public bool VoidInvoice(BrameviaInvoice pInvoice, int pInvoiceID, string pReason, int pActiveUserID, bool pSendEmail)
        {
            // Guarded by the not-cancelled condition. exec's row count is 0 when the invoice is
            // missing or already void, and then nothing else is changed. For example, the reason
            // "typo" appends " (void: typo)" to Comments.
            if (exec("UPDATE SdInvoices SET IsCancelled=1,Cancel_UserID=@p0,Cancel_Date=@p1,Comments=ISNULL(Comments,'')+@p2 WHERE InvoiceID=@p3 AND ISNULL(IsCancelled,0)=0",
                pActiveUserID, DateTime.Now, string.IsNullOrEmpty(pReason) ? "" : " (void: " + pReason + ")", pInvoiceID) == 0) return false;
            // Cancelled links drop out of cInvoiced and IsInvoiced, which frees the transactions
            // for another invoice.
            exec("UPDATE SxInvoiceTransaction SET IsCancelled=1 WHERE InvoiceID=@p0", pInvoiceID);
            exec("UPDATE SdTransactions SET InvoiceID=NULL WHERE InvoiceID=@p0", pInvoiceID);
            return true;
        }

        /// <summary>The invoice (and its transactions) leave the folio for the company account: they are the account's alone.</summary>
        public void MoveInvoice(int pInvID, int pActiveUserID)
        {
            // The transactions are detached from the folio. ISNULL keeps the earliest
            // TransferedFrom_ReservationID, so a second move does not overwrite where a
            // transaction first came from.
            exec("UPDATE SdTransactions SET TransferedFrom_ReservationID=ISNULL(TransferedFrom_ReservationID,ReservationID),ReservationID=NULL,IsTransferred=1,DateChanged=@p1,Change_UserID=@p2 "
                + "WHERE TransactionID IN (SELECT TransactionID FROM SxInvoiceTransaction WHERE InvoiceID=@p0 AND ISNULL(IsCancelled,0)=0)", pInvID, DateTime.Now, pActiveUserID);
            // The folio is read before the invoice's ReservationID is cleared on the next line.
            // Without this order, updateBalances would get no reservation to recompute.
            int res = scalarInt("SELECT ReservationID FROM SdInvoices WHERE InvoiceID=@p0", pInvID);
            exec("UPDATE SdInvoices SET ReservationID=NULL WHERE InvoiceID=@p0", pInvID);
            // The moved transactions now have no ReservationID, so they drop out of the folio's
            // guest and company balances.
            updateBalances(res);
        }

        /// <summary>The company account's invoice holding the reservation's transactions; -1 when there is none.</summary>
        public int CommissionInvoiced(BrameviaReservation pRes)
        {
            // Only transactions charged to an account (AccountID set) count. TOP 1 has no ORDER
            // BY, so with several matches any one of them may be returned.
            return scalarInt("SELECT TOP 1 I.InvoiceID FROM SdInvoices I INNER JOIN SxInvoiceTransaction X ON X.InvoiceID=I.InvoiceID INNER JOIN SdTransactions T ON T.TransactionID=X.TransactionID "
                + "WHERE T.ReservationID=@p0 AND T.AccountID IS NOT NULL AND ISNULL(I.IsCancelled,0)=0 AND ISNULL(X.IsCancelled,0)=0 AND ISNULL(I.IsProforma,0)=0", pRes.ReservationID);
        }

        /// <summary>The reservation's live invoice (or pro forma); -1 when there is none.</summary>
        public int GetInvoiceIDOnReservation(int pReservationID, bool pProForma)
        {
            // An invoice counts when it names the reservation itself or when any of its live links
            // holds one of the reservation's transactions. The newest matching invoice wins.
            return scalarInt("SELECT TOP 1 I.InvoiceID FROM SdInvoices I WHERE ISNULL(I.IsCancelled,0)=0 AND ISNULL(I.IsProforma,0)=@p1 AND (I.ReservationID=@p0 OR I.InvoiceID IN "
                + "(SELECT X.InvoiceID FROM SxInvoiceTransaction X INNER JOIN SdTransactions T ON T.TransactionID=X.TransactionID WHERE T.ReservationID=@p0 AND ISNULL(X.IsCancelled,0)=0)) ORDER BY I.InvoiceID DESC",
                pReservationID, pProForma);
        }

        /// <summary>How often the invoice was printed before; the count goes up by this call.</summary>
        public int GetInvoicePrintCount(int pInvoiceID)
        {
            // Negative results are raised to 0, so the stored count starts from 1.
            int count = Math.Max(0, scalarInt("SELECT ISNULL(PrintCount,0) FROM SdInvoices WHERE InvoiceID=@p0", pInvoiceID));
            // Example: with PrintCount 2 stored, the call returns 2 and leaves 3.
            exec("UPDATE SdInvoices SET PrintCount=@p0 WHERE InvoiceID=@p1", count + 1, pInvoiceID);
            return count;
        }

        /// <summary>
        /// The lines of a pro forma for the bill account: the folio's live transactions for the account (or the guest's),
        /// those on no live invoice, with pTrans (charges not saved yet) after them.
        /// </summary>
        public List<BrameviaTransaction> GetProFormaTransactions(int pInvoiceID, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, BillAccount pBillAccount, int pActiveUserID, DateTime pDateArrival)
        {
            // A bill account with an ID takes that account's rows. Otherwise only guest rows
            // (AccountID IS NULL) are taken. @p1 is passed in both cases and only used in the
            // first. Anything already on a live invoice is excluded.
            List<BrameviaTransaction> trans = loadTrans("WHERE ReservationID=@p0 AND " + cLive + (pBillAccount.AccountID > 0 ? " AND AccountID=@p1" : " AND AccountID IS NULL")
                + " AND TransactionID NOT IN (" + cInvoiced + ") ORDER BY DateEffective,TransactionID", pRes.ReservationID, pBillAccount.AccountID);
            // Only unsaved entries (ID 0 or less) are taken from pTrans. The saved ones were
            // already loaded from the database above.
            if (pTrans != null) trans.AddRange(pTrans.Where(t => t.TransactionID <= 0));
            return trans;
        }

        public List<BrameviaHTMLDoc> LoadHTMLDocs(bool pActiveOnly)
        {
            // A document with no IsActive value counts as active.
            return list<BrameviaHTMLDoc>("SELECT * FROM SdHTMLDocs" + (pActiveOnly ? " WHERE ISNULL(IsActive,1)=1" : "") + " ORDER BY Name");
        }

        #region Document lines

        /// <summary>
        /// The display lines of the folio's transactions: one per transaction, or per product and day for the guest's
        /// and group views, with its amount, tax and levies; cancelled ones and reversals are left out.
        /// </summary>
        public BrameviaTransactionLayout LoadTransactionLayout(TransactionViewConsts pView, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, HTMLDocType pDocType, bool pDoSort)
        {
            // Lines are summarised in every view except ALL_DISPLAY and CashierView, which show
            // one line per transaction.
            return new BrameviaTransactionLayout { Transactions = layout(pTrans, pView != TransactionViewConsts.ALL_DISPLAY && pView != TransactionViewConsts.CashierView, pDoSort) };
        }

        public ConfTransactionLayout LoadConfTransactionLayout(TransactionViewConsts pView, BrameviaReservation pRes, List<BrameviaTransaction> pTrans, HTMLDocType pDocType, bool pDoSort)
        {
            // Uses the same rule as LoadTransactionLayout, wrapped in the conference layout type.
            return new ConfTransactionLayout { Transactions = layout(pTrans, pView != TransactionViewConsts.ALL_DISPLAY && pView != TransactionViewConsts.CashierView, pDoSort) };
        }

        /// <summary>
        /// Builds the lines in three steps: drop non-live rows, group the charges, and attach each
        /// levy to the line of its source. When pSummarise is false, every line holds exactly one
        /// transaction.
        /// </summary>
        private static List<BrameviaTransaction.sTransDispInfo> layout(List<BrameviaTransaction> pTrans, bool pSummarise, bool pDoSort)
        {
            // Both a cancelled original and its reversal have CancelTransactionID set, so this
            // drops both.
            List<BrameviaTransaction> live = (pTrans ?? new List<BrameviaTransaction>()).Where(t => t.CancelTransactionID <= 0).ToList();
            // A levy is taken out of the main grouping only when it names a source transaction. A
            // levy with LevyID but no source stays an ordinary line.
            List<BrameviaTransaction> levies = live.Where(t => t.LevyID > 0 && t.LevySource_TransactionID > 0).ToList();
            // Summarised product rows share a line when product, package, day and unit price all
            // match. Other rows get a key unique to them. Example: two 50.00 breakfasts on the
            // same day become one line with quantity 2 and amount 100.00.
            IEnumerable<IGrouping<string, BrameviaTransaction>> groups = live.Except(levies).GroupBy(t => pSummarise && t.ProductID > 0
                ? t.ProductID + "|" + t.PackageID + "|" + t.DateEffective.Date.Ticks + "|" + t.UnitPrice : "T" + t.TransactionID);
            List<BrameviaTransaction.sTransDispInfo> lines = groups.Select(g =>
            {
                // Descriptive fields come from the first transaction of the group. Quantity,
                // amount and tax are summed over the whole group.
                BrameviaTransaction f = g.First();
                List<int> ids = g.Select(t => t.TransactionID).ToList();
                // A levy is attached to the line whose group holds its source transaction. Its
                // amount and tax go into mLevies and mLevyTaxes, and it is listed in mTransacts.
                List<BrameviaTransaction> itsLevies = levies.Where(l => ids.Contains(l.LevySource_TransactionID)).ToList();
                return new BrameviaTransaction.sTransDispInfo
                {
                    mAccountID = f.AccountID, mContactID = f.ContactID, mDateEffective = f.DateEffective, mDateEffectiveShort = f.DateEffective.ToString("dd/MM/yyyy"),
                    mBankDateShort = f.BankDate.ToString("dd/MM/yyyy"), mDescription = f.Comments, mExpenseTypeID = f.ExpenseTypeID, mLevyID = f.LevyID,
                    mOriginalReservationID = f.OriginalReservationID, mPackageID = f.PackageID, mPaymentTypeID = f.PaymentTypeID, mProductID = f.ProductID,
                    mRateNameID = f.RateNameID, mReservationID = f.ReservationID, mReceipt = f.TransactionID.ToString(), mUnitPrice = f.UnitPrice,
                    mQuantity = (short)g.Sum(t => t.Quantity), mAmount = g.Sum(t => t.Amount), mTax = g.Sum(t => t.Tax1),
                    mLevies = itsLevies.Sum(l => l.Amount), mLevyTaxes = (int)itsLevies.Sum(l => l.Tax1), mTransacts = g.Concat(itsLevies).ToList()
                };
            }).ToList();
            // A levy whose source is not among the live transactions still gets a line of its own,
            // so its amount is not lost from the display.
            lines.AddRange(levies.Where(l => !live.Any(t => t.TransactionID == l.LevySource_TransactionID)).Select(l => new BrameviaTransaction.sTransDispInfo
            {
                mAccountID = l.AccountID, mDateEffective = l.DateEffective, mDateEffectiveShort = l.DateEffective.ToString("dd/MM/yyyy"), mDescription = l.Comments,
                mLevyID = l.LevyID, mQuantity = l.Quantity, mAmount = l.Amount, mTax = l.Tax1, mUnitPrice = l.UnitPrice, mReservationID = l.ReservationID,
                mTransacts = new List<BrameviaTransaction> { l }
            }));
            // OrderBy is stable, so lines on the same date keep their order, with charges before
            // payments.
            return pDoSort ? lines.OrderBy(l => l.mDateEffective).ThenBy(l => l.mPaymentTypeID > 0 ? 1 : 0).ToList() : lines;
        }

        #endregion
    }
}
