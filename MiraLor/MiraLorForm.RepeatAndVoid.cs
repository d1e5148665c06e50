/*
 * Repeats or voids the transactions checked in the form's transaction list. Repeat reloads the
 * checked rows and, for each one, charges the product again, doubles its quantity, or adds one to
 * its quantity. Void has three paths. A Credit Note path runs for SmartCash or ThermalPrinter
 * devices. A single checked payment can have its payment type changed. The general path cancels
 * unprinted rows at once; printed rows need permission, confirmation and possibly a reason before
 * they are cancelled, and their stock is re-entered or logged as a loss. Both handlers stamp
 * mProductCharged on entry and clear it to DateTime.MinValue when they run to their end. They also
 * gather mChargedCategoryIDs before calling chargePosRateRules and loadTransactions.
 */
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        #region Event Handlers

        /// <summary>
        /// Repeats every checked transaction, then re-applies rate rules once and reloads the list.
        /// </summary>
        private void buttonRepeat_Click(object sender, EventArgs e)
        {
            // A user without right 1024 can still repeat if getSupervisor approves; a refusal
            // leaves the handler before anything changes.
            if (!SdlCache.ActiveUserMayExecute(1024))//Repeat All
                if (!getSupervisor()) return;

            // Holds the time of this repeat until the reset at the end of the handler.
            mProductCharged = DateTime.Now;
            if (TransactionsListView.CheckedItems.Count > 0)
            {
                // The selected IDs become an IN list; IDs 5 and 9 give "WHERE
                // SdTransactions.TransactionID IN (5,9)".
                List<int> pTranList = getSelectedTrans();

                // Starts a fresh list of the categories touched by this repeat. It is filled in
                // the loop and consumed by chargePosRateRules after the loop.
                mChargedCategoryIDs = new List<int>();
                List<BrameviaTransaction> transList = DBServer.LoadTransactions(new BrameviaTransaction(),
                    @"WHERE SdTransactions.TransactionID IN (" +
                    string.Join(",", pTranList.Select(x => x.ToString()).ToArray()) +
                    @")");
                for (int i = 0; i < transList.Count; i++)
                {
                    BrameviaTransaction t = transList[i];
                    // Prefers the levy-inclusive amount when it is positive; with AmountInclLevies
                    // 0 and Amount 50, pAmt is 50.
                    decimal pAmt = t.AmountInclLevies > 0 ? t.AmountInclLevies : t.Amount;
                    // Adds only positive category IDs, and each ID only once.
                    if (mChargedCategoryIDs != null && t.CategoryID > 0) if (!mChargedCategoryIDs.Contains(t.CategoryID))
                            mChargedCategoryIDs.Add(t.CategoryID);
                    // For an unprinted row, a product with modifiers is charged as a new product
                    // with no parent modifier (-1). Any other unprinted row is edited to twice its
                    // quantity, so a quantity of 3 becomes 6.
                    if (!t.IsPOSPrinted)
                    {
                        if (t.ProductID > 0 && hasModifiers(t))
                            chargeProduct(t.ProductID, t.StorageAreaID, t.Room_ProductID, t.Quantity, pAmt,
                                          -1, t.CategoryID, false, t.SubCategoryID);
                        else editTran(true, t.Quantity * 2, t.TransactionID, -1);
                    }
                    else
                    {
                        // For a printed row, a product is charged again and keeps its original
                        // Modifier_TransactionID. A non-product row is incremented in place.
                        if (t.ProductID > 0)
                            chargeProduct(t.ProductID, t.StorageAreaID, t.Room_ProductID, t.Quantity, pAmt,
                                t.Modifier_TransactionID, t.CategoryID, false, t.SubCategoryID);
                        else
                        {
                            // Amount is rebuilt from UnitPrice; Quantity 2 at UnitPrice 15 becomes
                            // Quantity 3 and Amount 45.
                            t.Quantity += 1;
                            t.Amount = t.Quantity * t.UnitPrice;
                            // setChargedByUserID receives t by reference before EditTransaction3,
                            // so whatever it sets on t is saved with the edit.
                            int chargedByUserID = setChargedByUserID(ref t, true);
                            DBServer.EditTransaction3(ref t, "Qty changed", SdlCache.ActiveUserID, false);
                        }
                    }
                    // Logs one activity per repeated row, against its tab when PosTabID is
                    // positive and -1 otherwise.
                    addActivity(@"Qty changed", t.PosTabID > 0 ? t.PosTabID : -1);
                }
                chargePosRateRules(true, false);
                loadTransactions(false);
            }
            mProductCharged = DateTime.MinValue;
        }

        /// <summary>
        /// A POSComment starting with "*" counts as having modifiers without a database query.
        /// Otherwise the method counts uncancelled rows whose Modifier_TransactionID points at this
        /// transaction.
        /// </summary>
        private bool hasModifiers(BrameviaTransaction pTran)
        {
            if (pTran.POSComment.StartsWith("*"))
                return true;
            else
            {
                int mTrans = DBServer.CountRows("SdTransactions",
                                                    @"WHERE Cancel_TransactionID IS NULL AND Modifier_TransactionID=" +
                                                    SdlDB.SQLSetIdStr(pTran.TransactionID));
                return (mTrans > 0);
            }
        }

        /// <summary>
        /// Cancels depth-first every uncancelled transaction linked to pTranID through either
        /// Modifier_TransactionID or ModifierExpenseTranID. It adds each loaded row to pModefiers
        /// before cancelling it, so the caller can later adjust stock and send orders for it.
        /// </summary>
        private void voidModifierTransactions(int pTranID, string pReason, ref List<BrameviaTransaction> pModefiers)
        {
            DataTable dtModTran = SdlDB.GetDataSetTable(DBServer.GetDataSet1(@"SELECT TransactionID FROM SdTransactions (NOLOCK) WHERE Cancel_TransactionID IS NULL AND (Modifier_TransactionID=" +
                                                                            SdlDB.SQLSetIdStr(pTranID) + " OR ModifierExpenseTranID = " +
                                                                            SdlDB.SQLSetIdStr(pTranID) + ")"));
            foreach (DataRow Row in dtModTran.Rows)
            {
                int mTranID = SdlDB.SQLGetId(Row[0]);
                BrameviaTransaction mModTran = new BrameviaTransaction();
                DBServer.LoadTransaction1(ref mModTran, mTranID);
                pModefiers.Add(mModTran);
                // The cancel is recorded under the supervisor when one was obtained
                // (mSuperVisorUserID > 0), and under the active user otherwise.
                DBServer.CancelTransaction(mModTran, pReason,
                    mSuperVisorUserID > 0 ? mSuperVisorUserID : SdlCache.ActiveUserID);
                // Recursing on the child's ID also cancels modifiers attached to modifiers.
                voidModifierTransactions(mTranID, pReason, ref pModefiers);
            }
        }


        /// <summary>
        /// Entry point for voiding. The Credit Note, payment-type and general void paths are tried
        /// in that order, and each earlier path can end the handler.
        /// </summary>
        private void buttonVoid_Click(object sender, EventArgs e)
        {
            bool pRequirePin = false;
            // The Credit Note path runs only while the button reads "Credit Note" and the ESD
            // device is SmartCash or ThermalPrinter. In any other case control falls through to
            // the void logic.
            if (TransactionsListView.CheckedItems.Count > 0 && buttonVoid.Text == "Credit Note")
            {
                if ((SdlCache.Interfaces.ESDDeviceID == (int)SmartDeviceInterface.SmartCash) || (SdlCache.Interfaces.ESDDeviceID == (int)SmartDeviceInterface.ThermalPrinter))
                {
                    List<int> pTranList = getSelectedTrans();
                    if (!(pTranList.Count > 0))
                        return;
                    List<BrameviaTransaction> transList = DBServer.LoadTransactions(DBServer.LoadTransaction(TransactionTypes.None),
                    @"WHERE SdTransactions.TransactionID IN (" +
                    string.Join(",", pTranList.Select(x => x.ToString()).ToArray()) +
                    @")");
                    // Tables closed to a reservation or an account are refused before any
                    // supervisor prompt.
                    if (transList.Any(T => T.ReservationID > 0))
                    {
                        MessageBox.Show("A table closed to a reservation cannot be Credit Noted from the Point of Sale system." +
                                        "\nTo Credit Note the table, go to Reservation.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (transList.Any(T => T.AccountID > 0))
                    {
                        MessageBox.Show("A table closed to an account cannot be Credit Noted from the Point of Sale system." +
                                        "\nTo Credit Note the table, go to Account.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if (!getSupervisor())
                        return;

                    // Sums the amounts and keeps the first positive InvoiceID; amounts 30 and 20
                    // with invoice IDs -1 and 77 give pAmount 50 and pInvoiceID 77.
                    Decimal pAmount = 0; int pInvoiceID = -1;
                    for (int i = 0; i < transList.Count; i++)
                    {
                        pAmount += transList[i].Amount;
                        if (!(pInvoiceID > 0))
                            pInvoiceID = transList[i].InvoiceID;
                    }
                    // The tab comes from mSelectedPosTabID, not from the loaded transactions.
                    BrameviaPosTab posTab = DBServer.LoadPosTab2(mSelectedPosTabID);
                    var SharedCN = new CreditNoteDetails(posTab, pAmount, pInvoiceID);
                    SharedCN.ShowDialog();
                    if (SharedCN.DialogResult != DialogResult.OK)
                        return;

                    BrameviaInvoice pCreditInvoice = null; string pSmartPay = null;
                    // On success, GeneratePOSCreditNote fills pCreditInvoice by reference, and
                    // that invoice is what printDocket prints.
                    if (DBServer.GeneratePOSCreditNote(ref pCreditInvoice, ref pSmartPay, SharedCN.PosTab, pTranList, SdlCache.ActiveUserID, SharedCN.Reason))
                    {
                        mCreditNoteCreated = true;
                        MessageBox.Show("Credit Note successfully created!", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        printDocket(pCreditInvoice);
                        loadTransactions(false);
                    }
                    else
                        MessageBox.Show("Error creating Credit Note!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The Credit Note path ends here whether or not the note was created.
                    return;
                }
            }
            mProductCharged = DateTime.Now;
            // Exactly one checked payment row opens a choice dialog. ButtonTag -1 cancels and
            // ButtonTag 2 changes the payment type; any other tag falls through to the general
            // void below.
            if (TransactionsListView.CheckedItems.Count == 1)
            {
                ListViewItem item = TransactionsListView.CheckedItems[0];
                // The list item's Tag holds the transaction ID.
                int pTranID = (int)item.Tag;
                if (pTranID > 0)
                {
                    BrameviaTransaction t = DBServer.LoadTransaction(TransactionTypes.None);
                    DBServer.LoadTransaction1(ref t, pTranID);
                    if (t.PaymentTypeID > 0)
                    {
                        if (!mShowDeletedTables)
                        {
                            var VoidOptionForm = new SuhSelectionForm("Void", "Payment Type", "", true);
                            VoidOptionForm.ShowDialog(this);
                            if (VoidOptionForm.ButtonTag == -1)
                                return;
                            if (VoidOptionForm.ButtonTag == 2)
                            {
                                // Changing a payment type needs POS admin, right 1007 or
                                // SupportManagerFunctions; failing those, a supervisor must
                                // approve.
                                if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1007) && !SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions))
                                {
                                    if (!getSupervisor()) { return; }
                                }
                                // The type can change only while the payment is not exported, not
                                // in a month end and not in a sales reconciliation, meaning all
                                // three IDs are below 1.
                                if (t.Pastel_ExportID < 1 && t.MonthEndID < 1 && t.SalesReconID < 1)
                                {
                                    var PaymentTypeForm = new SuhPaymentTypes();
                                    PaymentTypeForm.ShowDialog(this);
                                    int pPaymentTypeID = PaymentTypeForm.PaymentTypeId;
                                    // A PaymentTypeId of zero or less leaves the payment
                                    // untouched, but the handler still returns below.
                                    if (pPaymentTypeID > 0)
                                        editTranPayment(pTranID, pPaymentTypeID);
                                }
                                else
                                {
                                    string Message = "Cannot Change Payment Type of Payment on DayEnd or MonthEnd";
                                    var AlertBox = new ErrorAlertBox(Message, "Semper", "OK", ErrorAlertBox.Type.Information);
                                    AlertBox.ShowDialog();
                                    return;
                                }
                                return;
                            }
                        }
                        else
                        {
                            var VoidOptionForm = new SuhSelectionForm("Void", "Payment Type", "", true);
                            // When deleted tables are shown, the same dialog opens with button1
                            // disabled; everything after the choice matches the branch above.
                            VoidOptionForm.button1.Enabled = false;
                            VoidOptionForm.ShowDialog(this);
                            if (VoidOptionForm.ButtonTag == -1)
                                return;
                            if (VoidOptionForm.ButtonTag == 2)
                            {
                                if (!isPosAdmin() && !SdlCache.ActiveUserMayExecute(1007) && !SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions))
                                {
                                    if (!getSupervisor())
                                    {
                                        return;
                                    }
                                }
                                if (t.Pastel_ExportID < 1 && t.MonthEndID < 1 && t.SalesReconID < 1)
                                {
                                    var PaymentTypeForm = new SuhPaymentTypes();
                                    PaymentTypeForm.ShowDialog(this);
                                    int pPaymentTypeID = PaymentTypeForm.PaymentTypeId;
                                    if (pPaymentTypeID > 0)
                                        editTranPayment(pTranID, pPaymentTypeID);
                                }
                                else
                                {
                                    string Message = "Cannot Change Payment Type of Payment on DayEnd or MonthEnd";
                                    var AlertBox = new ErrorAlertBox(Message, "Semper", "OK", ErrorAlertBox.Type.Information);
                                    AlertBox.ShowDialog();
                                    return;
                                }
                                return;
                            }
                        }
                    }
                }
            }
            // General void: unprinted rows are cancelled straight away, and printed rows are
            // gathered into TransList for the guarded void.
            if (TransactionsListView.CheckedItems.Count > 0)
            {

                List<BrameviaTransaction> pVoidTrans = new List<BrameviaTransaction>();
                List<BrameviaTransaction> TransList = new List<BrameviaTransaction>();
                string voidedComments = "";
                // The tab owner's ID is written as ChargedByUserID when someone else voids. It is
                // also compared with the active user in the permission check.
                int pPosTabUserID = getPosTabUserID();
                List<int> pTranList = getSelectedTrans();
                if (!(pTranList.Count > 0))
                    return;
                mChargedCategoryIDs = new List<int>();
                List<BrameviaTransaction> transList = DBServer.LoadTransactions(DBServer.LoadTransaction(TransactionTypes.None),
                @"WHERE SdTransactions.TransactionID IN (" +
                string.Join(",", pTranList.Select(x => x.ToString()).ToArray()) +
                @")");

                // Rows with a paid tip are skipped with a message and neither cancelled nor
                // collected.
                foreach (BrameviaTransaction tran in transList)
                {
                    if (tran.TransactionID > 0)
                    {
                        if (tran.TipPaid)
                        {
                            var AlertBox = new ErrorAlertBox("Gratuity has been processed and may not be changed.", "Semper", "OK", ErrorAlertBox.Type.Information);
                            AlertBox.ShowDialog();

                            continue;
                        }
                        // Only rows with a nonzero amount add their category for the rate rules.
                        if(tran.Amount != 0)
                        {
                            if (tran.CategoryID > 0)
                                if (!mChargedCategoryIDs.Contains(tran.CategoryID)) mChargedCategoryIDs.Add(tran.CategoryID);
                        }
                        // Unprinted rows are cancelled without any permission check. A row with a
                        // Modifier_TransactionID passes that ID to
                        // CancelModifierExpenseTransaction and keeps the rows returned. Any other
                        // row has its own modifiers cancelled by the recursive walk.
                        if (!tran.IsPOSPrinted)
                        {
                            // Comments are joined with ", " and the trailing two characters are
                            // removed when logged; "Burger, Chips, " is logged as "Burger, Chips".
                            voidedComments = voidedComments + tran.Comments + ", ";
                            if (SdlCache.ActiveUserID != pPosTabUserID) tran.ChargedByUserID = pPosTabUserID;
                            DBServer.CancelTransaction(tran, "Cancelled (Unprocessed)", SdlCache.ActiveUserID);
                            if (tran.Modifier_TransactionID > 0)
                            {
                                List<BrameviaTransaction> pModifiers = DBServer.CancelModifierExpenseTransaction(
                                    tran.Modifier_TransactionID, "Cancelled (Unprocessed)", SdlCache.ActiveUserID);
                                if (pModifiers != null && pModifiers.Count > 0)
                                    pVoidTrans.AddRange(pModifiers.ToArray());
                            }
                            else
                                voidModifierTransactions(tran.TransactionID, "Cancelled (Unprocessed)", ref pVoidTrans);
                        }
                        else
                            TransList.Add(tran);
                    }
                }
                // With no printed rows left, the handler logs the unprocessed void with the
                // modifiers' comments, refreshes and returns.
                if (!(TransList.Count > 0))
                {
                    if (pVoidTrans != null && pVoidTrans.Count > 0)
                    {
                        foreach (BrameviaTransaction ModifierTran in pVoidTrans)
                            voidedComments = voidedComments + ModifierTran.Comments + ", ";
                    }
                    addActivity(@"Void Unprocessed Transaction(s)" +
                                ((voidedComments.Length > 2) ? @": " + voidedComments.Remove(voidedComments.Length - 2) : ""),
                                mSelectedPosTabID > 0 ? mSelectedPosTabID : -1);
                    chargePosRateRules(true, false);
                    loadTransactions(true);
                    return;
                }
                else
                {
                    // Non-admins must hold right 1004 and own the tab; failing either, a
                    // supervisor must approve, and pRequirePin records the override.
                    if (!isPosAdmin())
                    {
                        if (!SdlCache.ActiveUserMayExecute(1004)
                            || !(pPosTabUserID == SdlCache.ActiveUserID))
                        {
                            if (!getSupervisor()) return;
                            pRequirePin = true;
                        }
                    }
                    var confirmVoid = new PosMessageBox("Void selected transaction(s) ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                    confirmVoid.ShowDialog();
                    if (confirmVoid.DialogResult == DialogResult.Yes)
                    {

                        string pReason = string.Empty;
                        // A reason is asked only when the venue demands it. Any row that is not a
                        // payment, product 2 or expense type 26 opens SuhPOSComments, where an
                        // empty answer aborts. If every row is product 2 or expense type 26, the
                        // reason is "Void Gratuity". Otherwise SulReason asks, and Cancel aborts.
                        // With the setting off, pReason stays empty.
                        if (SdlCache.ActiveVenuePromptReason)
                        {
                            bool pPrompt = TransList.Any(a => a.PaymentTypeID <= 0
                                                              && a.ProductID != 2
                                                              && !(a.ExpenseTypeID == 26));
                            if (!pPrompt)
                            {
                                bool pGratuityTranVoid = TransList.All(a => a.ProductID == 2 
                                || a.ExpenseTypeID == 26);
                                if (pGratuityTranVoid)
                                    pReason = "Void Gratuity";
                                else
                                {
                                    var pCmts = new SharedUtils.SulReason(SdlResources.getValue("strReasonRev"));
                                    pCmts.ShowDialog(this);
                                    if (pCmts.Cancel)
                                    {
                                        return;
                                    }
                                    else
                                        pReason = pCmts.ReasonString;
                                }
                            }
                            else
                            {
                                var pCmts = new SuhPOSComments(SuhPOSComments.POSType.Reason);
                                pCmts.ShowDialog(this);
                                if (string.IsNullOrEmpty(pCmts.POSComments))
                                    return;
                                pReason = pCmts.POSComments;
                            }
                        }
                        bool pReEnterStock = false;
                        int pGratuityExcludedTransCount = 0;
                        // Reset so it collects only the modifiers cancelled in this printed-row
                        // phase.
                        pVoidTrans = new List<BrameviaTransaction>();
                        if (TransList != null && TransList.Count > 0)
                        {
                            // Counts rows with a negative ProductID, ProductID 2 or ExpenseTypeID
                            // 26. With 3 rows of which 1 is product 2, the count is 1, which
                            // differs from 3, so the stock question may be asked.
                            pGratuityExcludedTransCount = (TransList.Count(T =>
                            !(T.ProductID >= 0 &&
                            T.ProductID != 2)
                            || T.ExpenseTypeID == 26));
                        }
                        if (pGratuityExcludedTransCount != TransList.Count)
                        {
                            // A single answer to this question applies to every row and modifier
                            // voided below.
                            if (TransList.Any(T => reEnterStock(T.TransactionID, T.ProductID)))
                            {
                                var confirmReEnterStock = new PosMessageBox("Re-enter processed items into stock ?", "Semper", "Yes", "No", HorizontalAlignment.Left);
                                confirmReEnterStock.ShowDialog();
                                pReEnterStock = (confirmReEnterStock.DialogResult == DialogResult.Yes);
                            }
                        }
                        foreach (BrameviaTransaction tran in TransList)
                        {
                            // Skips a row that was already cancelled as a modifier earlier in this
                            // loop.
                            if (pVoidTrans.Any(T => T.TransactionID == tran.TransactionID)) continue;
                            // Both stock flags are set before the cancel; stock is then adjusted
                            // by this method below according to pReEnterStock.
                            tran.StockUpdated = true;
                            tran.StockExcluded = true;
                            voidedComments = voidedComments + tran.Comments + ", ";
                            if (SdlCache.ActiveUserID != pPosTabUserID) tran.ChargedByUserID = pPosTabUserID;
                            // Modifiers and stock are handled only when
                            // SupervisorCancelTransaction returns true. The expense-modifier call
                            // uses the fixed reason "Cancelled (Unprocessed)", while the recursive
                            // walk uses pReason.
                            if (DBServer.SupervisorCancelTransaction(tran, pReason, SdlCache.ActiveUserID, mSuperVisorUserID))
                            {
                                if (tran.Modifier_TransactionID > 0)
                                {
                                    List<BrameviaTransaction> pModifiers = DBServer.CancelModifierExpenseTransaction(
                                        tran.Modifier_TransactionID, "Cancelled (Unprocessed)", SdlCache.ActiveUserID);
                                    if (pModifiers != null && pModifiers.Count > 0)
                                        pVoidTrans.AddRange(pModifiers.ToArray());
                                }
                                else
                                    voidModifierTransactions(tran.TransactionID, pReason, ref pVoidTrans);
                                // Only positive products other than product 2 and expense type 26
                                // touch stock. When stock is re-entered, recipes go through
                                // UpdateRecipeStockOnHand with deduct set to false and other
                                // products are added back at their cost price. Otherwise a stock
                                // loss is saved with the void reason.
                                if (tran.ProductID > 0 && tran.ProductID != 2
                                    && !(tran.ExpenseTypeID == 26))
                                {
                                    if (pReEnterStock)
                                    {
                                        BrameviaProduct product = SdlCache.GetProduct(tran.ProductID);
                                        if (product != null)
                                        {
                                            if (product.IsRecipe)
                                            {
                                                UpdateRecipeStockOnHand(tran.StorageAreaID, tran.Quantity, product.ProductID, false, tran.TransactionID);
                                            }
                                            else
                                            {
                                                DBServer.UpdateStockOnHand(tran.ProductID, tran.StorageAreaID, tran.Quantity, false, SdlCache.ActiveUserID, tran.CostPrice, "");
                                            }

                                        }
                                    }
                                    else
                                        DBServer.SaveStockLoss(tran.TransactionID, tran.ProductID, tran.StorageAreaID, tran.SalesDepartmentID,
                                                                tran.PosTabID, tran.Quantity, pReason);
                                }
                            }
                        }

                        // Expense and payment rows are dropped before the list is sent as orders.
                        TransList = TransList.Where(T => !(T.ExpenseTypeID > 0 || T.PaymentTypeID > 0)).ToList();

                        // Applies the same stock rule to the cancelled modifiers, except that
                        // non-recipe items are added back with a cost of 0.
                        if (pVoidTrans != null && pVoidTrans.Count > 0)
                        {
                            foreach (BrameviaTransaction mTran in pVoidTrans)
                            {
                                if (mTran.ProductID > 0 && mTran.ProductID != 2
                                    && !(mTran.ExpenseTypeID == 26))
                                {
                                    if (pReEnterStock)
                                    {
                                        BrameviaProduct product = SdlCache.GetProduct(mTran.ProductID);
                                        if (product != null)
                                        {
                                            if (product.IsRecipe)
                                            {
                                                UpdateRecipeStockOnHand(mTran.StorageAreaID, mTran.Quantity, product.ProductID, false, mTran.TransactionID);
                                            }
                                            else
                                            {
                                                DBServer.UpdateStockOnHand(mTran.ProductID, mTran.StorageAreaID, mTran.Quantity, false, SdlCache.ActiveUserID, 0, "");
                                            }
                                        }
                                    }
                                    else
                                        DBServer.SaveStockLoss(mTran.TransactionID, mTran.ProductID, mTran.StorageAreaID, mTran.SalesDepartmentID,
                                                                mTran.PosTabID, mTran.Quantity, pReason);
                                }
                            }
                        }
                        // Modifier comments join the log text, and each modifier is added once to
                        // the list sent as orders.
                        if (pVoidTrans != null && pVoidTrans.Count > 0)
                        {
                            foreach (BrameviaTransaction ModifierTran in pVoidTrans)
                            {
                                voidedComments = voidedComments + ModifierTran.Comments + ", ";
                                if (!TransList.Any(T => T.TransactionID == ModifierTran.TransactionID))
                                    TransList.Add(ModifierTran);
                            }
                        }
                        sendOrders(TransList, true, false, true);
                        // The supervisor's name is logged only when an override was actually
                        // required in this void.
                        if (mSuperVisorUserID > 0 & pRequirePin)
                        {
                            SdlUser mSuperVisor = SdlCache.GetUserFromUserID(mSuperVisorUserID);

                            addActivity(@"Void Transaction(s)" +
                                        ((voidedComments.Length > 2) ? @" : " + voidedComments.Remove(voidedComments.Length - 2) : "") +
                                        @". Supervisor Override by " + mSuperVisor.Firstname + @" " + mSuperVisor.Lastname, mSelectedPosTabID);
                        }
                        else
                            addActivity(@"Void Transaction(s)" + ((voidedComments.Length > 2) ?
                                                                    @" : " + voidedComments.Remove(voidedComments.Length - 2) : ""),
                                        mSelectedPosTabID > 0 ? mSelectedPosTabID : -1);
                        // Rate rules are re-applied with the stock choice passed through, and then
                        // the list reloads.
                        chargePosRateRules(true, pReEnterStock);
                        loadTransactions(true);
                    }
                }
            }

            mProductCharged = DateTime.MinValue;
        }

        /// <summary>
        /// Returns false for a non-positive ID, an unknown product, or a transaction that some row
        /// references as its recipe credit. Otherwise it returns true only for stock items, recipes
        /// and small products.
        /// </summary>
        private static bool reEnterStock(int pTransactionID, int pProductID)
        {
            if (!(pProductID > 0))
                return false;
            BrameviaProduct product = SdlCache.GetProduct(pProductID);
            if (product == null)
                return false;
            if (isRecipeExclusionCreditTran(pTransactionID))
                return false;
            return (product.IsStockItem || product.IsRecipe || product.IsSmallProduct);
        }

        /// <summary>
        /// Returns true when any SdTransactions row has RecipeCredit_TransactionID equal to this
        /// ID.
        /// </summary>
        private static bool isRecipeExclusionCreditTran(int pTransactionID)
        {
            bool pRet = false;
            BrameviaTransaction pTran = DBServer.LoadTransaction(TransactionTypes.None);
            pRet = DBServer.CountRows("SdTransactions", @"WHERE RecipeCredit_TransactionID=" + pTransactionID.ToString()) > 0;
            return pRet;
        }

        /// <summary>
        /// Loads the transaction and returns its TipPaid flag.
        /// </summary>
        private bool isGratuityPaid(int pTranID)
        {
            BrameviaTransaction pTran = DBServer.LoadTransaction(TransactionTypes.None);
            DBServer.LoadTransaction1(ref pTran, pTranID);
            return pTran.TipPaid;
        }

        /// <summary>
        /// Adjusts stock for every component of a recipe sale and expands nested recipes in place.
        /// rcpStockStructlist records, for each inserted component, the intermediate recipe it came
        /// from, so its quantity can be scaled through that recipe.
        /// </summary>
        private void UpdateRecipeStockOnHand(int pStorageAreaID, int pQty, int pRecipeProductID, bool pIsDeductStock,
          int pRecipeTransactionID)
        {
            int pTempStorageAreaID = pStorageAreaID;
            List<int> pRecipeProducts = DBServer.GetRecipeProducts(pRecipeProductID, DateTime.Now);
            decimal pCostPrice = 0;
            List<RecipeProductStockStruct> rcpStockStructlist = new List<RecipeProductStockStruct>();

            // The loop re-reads Count on every pass, so components inserted by the expansion below
            // are visited in their turn.
            for (int i = 0; i < pRecipeProducts.Count; i++)
            {
                decimal rcpQty = pQty;
                int pProdID = pRecipeProducts[i];

                pCostPrice = DBServer.GetChargedRecipeProductTransactionCostPrice(pRecipeTransactionID, pProdID);
                BrameviaProduct recipeProduct = SdlCache.GetProduct(pProdID);
                decimal pSalesQty = 0;
                RecipeProductStockStruct rcpStockStruct = new RecipeProductStockStruct();
                // Only components inserted by the expansion have an entry here; for those,
                // RecipeID holds the intermediate recipe.
                rcpStockStruct = rcpStockStructlist.Where(x => x.ProductID.Equals(recipeProduct.ProductID)).FirstOrDefault();
                // For a nested component, rcpQty becomes the intermediate recipe's quantity in the
                // top recipe times pQty, and pSalesQty is the component's quantity within the
                // intermediate recipe. For a top-level component, rcpQty stays pQty and pSalesQty
                // is its quantity in the top recipe.
                if (rcpStockStruct.RecipeID > 0)//child product
                {
                    rcpQty = DBServer.GetRecipeProductQuantity(pRecipeProductID, rcpStockStruct.RecipeID, DateTime.Now) * pQty;
                    pSalesQty = DBServer.GetRecipeProductQuantity(rcpStockStruct.RecipeID, pProdID, DateTime.Now);
                }
                else
                {
                    pSalesQty = DBServer.GetRecipeProductQuantity(pRecipeProductID, pProdID, DateTime.Now);
                }

                pTempStorageAreaID = pStorageAreaID;
                // Converts the recipe quantity into stock units. The code divides by SalesQuantity
                // when it is positive; otherwise bulk products are divided by 1000 for
                // KilogramGram or 1000000 for LiterMilliliter. For example, 250 of a KilogramGram
                // product becomes 0.25.
                if (recipeProduct.SalesQuantity > 0)
                    pSalesQty = pSalesQty / recipeProduct.SalesQuantity;
                else if (recipeProduct.IsBulkProduct)
                {
                    if (recipeProduct.MeasurementTypeID == (int)MeasurementTypes.KilogramGram)
                        pSalesQty = pSalesQty / 1000;
                    else if (recipeProduct.MeasurementTypeID == (int)MeasurementTypes.LiterMilliliter)
                        pSalesQty = pSalesQty / 1000000;
                }
                // Turns the charged cost into a per-unit cost; a cost of 5 over 0.25 gives 20.
                pCostPrice = pCostPrice / pSalesQty;

                if (recipeProduct != null)
                {
                    // A CategoryStoragePrinter on this terminal matching the product type
                    // overrides the storage area, and the last match wins. With no match, the
                    // caller's area is used.
                    foreach (CategoryStoragePrinter pCSP in mPosTerm.CategoryStoragePrinterList.Where(a => a.CategoryID == recipeProduct.ProductTypeID))
                        pTempStorageAreaID = pCSP.StorageAreaID;
                    // The change is rcpQty × pSalesQty, negated when deducting; pQty 2 with
                    // pSalesQty 0.25 adds back 0.5.
                    DBServer.UpdateStockOnHand(recipeProduct.ProductID, pTempStorageAreaID, rcpQty * pSalesQty * (pIsDeductStock ? -1 : 1)
                        , false, SdlCache.ActiveUserID, pCostPrice, "");
                }

                // A component that is itself a recipe has its children inserted right after it, in
                // order. Children already in the list are not added again. A list [A, B], where A
                // has children C and D, becomes [A, C, D, B].
                if (recipeProduct.IsRecipe)
                {
                    List<int> childRecipeProducts =
                        DBServer.GetRecipeProducts(recipeProduct.ProductID, DateTime.Now);
                    List<int> recursiveRecipeProducts = new List<int>();
                    // Works on a copy and then swaps it in, so the outer for loop continues over
                    // the expanded list.
                    recursiveRecipeProducts.AddRange(pRecipeProducts);
                    int newIndex = i;
                    foreach (int childProductID in childRecipeProducts)
                    {
                        if (!pRecipeProducts.Contains(childProductID))
                        {
                            ++newIndex;
                            RecipeProductStockStruct childChildRcpStockStruct = new RecipeProductStockStruct();
                            childChildRcpStockStruct.RecipeID = recipeProduct.ProductID;
                            childChildRcpStockStruct.ProductID = childProductID;
                            recursiveRecipeProducts.Insert(newIndex, childProductID);
                            rcpStockStructlist.Add(childChildRcpStockStruct);
                        }
                    }
                    pRecipeProducts = recursiveRecipeProducts;
                }
            }
        }
        #endregion

    }
}
