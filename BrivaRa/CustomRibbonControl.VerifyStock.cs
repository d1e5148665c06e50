/*
 * Handles a ribbon command that cancels stock transactions: it queries each uncancelled
 * stock-issue transaction (or ExpenseTypeID 25), voids a linked uncancelled invoice if one is
 * found, then cancels the transaction itself. A wait dialog shows per-row progress and is closed
 * before the result message. Dispose releases the designer components.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Elegant.Ui;

using JalvaVel;
using JalvaVel.LordaliaWCF;

using SuhCalndr;

namespace BrivaRa
{
    public partial class CustomRibbonControl : UserControl
    {
        private void VerifyStock_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulWaitDiag waitDialog = new SulWaitDiag("Verifying Stock Transactions...", "Verify Transactions");
            try
            {
                string Reason = "Stock Transaction Fix";

                // Loaded once and reused for every void in the loop below.
                BrameviaInvoice Invoice = SdlDB.DBServer.LoadInvoice();

                // Each row pairs a TransactionID with at most one uncancelled InvoiceID from
                // SxInvoiceTransaction, chosen by TOP 1.
                string qry = "SELECT T.TransactionID,(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction S WHERE S.TransactionID=T.TransactionID AND S.IsCancelled="
                    + SdlDB.SQLBoolean(false) + ") AS InvoiceID FROM SdTransactions T WHERE ((Comments LIKE 'Stock Issued - %' AND ProductID IS NOT NULL) OR (ExpenseTypeID="
                    + 25 + ")) AND Cancel_TransactionID IS NULL";

                DataTable transactionsTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(qry));

                for (int i = 0; i < transactionsTable.Rows.Count; i++)
                {
                    // The counter is zero-based, so the first of 10 rows shows "0 of 10".
                    waitDialog.changeLabel("Updating Stock Transaction " + i + " of " + transactionsTable.Rows.Count + "...");
                    int TransactionID = SdlDB.SQLGetId(transactionsTable.Rows[i].ItemArray[0]);
                    int InvoiceID = SdlDB.SQLGetId(transactionsTable.Rows[i].ItemArray[1]);

                    bool Successful = true;

                    // Only a positive invoice ID triggers a void; otherwise Successful stays true
                    // and the transaction is cancelled directly.
                    if (InvoiceID > 0)
                        Successful = SdlDB.DBServer.VoidInvoice(Invoice, InvoiceID, Reason, SdlCache.ActiveUserID, true);

                    // A failed void leaves that transaction uncancelled and moves on silently.
                    if (Successful)
                    {
                        BrameviaTransaction transaction = null;
                        // The transaction is filled through the ref argument before cancelling.
                        SdlDB.DBServer.LoadTransaction1(ref transaction, TransactionID);
                        SdlDB.DBServer.CancelTransaction(transaction, Reason, SdlCache.ActiveUserID);
                    }
                }

                waitDialog.kill();
                MessageBox.Show(this, "Stock Issued and Stock Take transactions were verified successfully !", "Verify Stock", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // An exception stops the loop; rows already processed stay voided and cancelled.
                waitDialog.kill();
                MessageBox.Show(this, "Stock Issued and Stock Take transactions were not verified successfully !\n\n" + ex.Message, "Verify Stock", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
