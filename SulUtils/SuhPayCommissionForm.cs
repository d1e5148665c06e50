/*
 * Lists unpaid agent commissions and settles the selected ones by booking a reversing expense for
 * each. The constructor fills the agent filter and keeps mAccountIDs in step with its items.
 * LoadList reads that filter into its query. pay works through SelectedIDs, saving each reversal
 * through the server before two updates mark the pair paid, then refreshes the list. Write off and
 * Pay differ only in the expense type given to the reversal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using ExpenseTypes = BelraBex.BrameviaTransaction.ExpenseTypes;
using Statuses = BelraBex.BrameviaReservation.Statuses;

namespace SulUtils
{
    /// <summary>
    /// Commission management: the agents' commissions not yet paid (sales commission raised on reservations
    /// checked out or cancelled, where the agent does not deduct it, not cancelled and on no invoice), for one
    /// agent (pAccountID) or all. Pay, or Write off, books an expense against each selected commission that
    /// reverses it, with the reference given, and marks both paid.
    /// </summary>
    public class SuhPayCommissionForm : SulListForm
    {
        private readonly List<int> mAccountIDs = new List<int> { -1 };
        private ComboBox AgentComboBox;
        private TextBox ReferenceTextBox;

        public SuhPayCommissionForm(int pAccountID)
            : base("Commission management", 0, "Agent|180", "Folio|60", "Date|90", "Commission|90")
        {
            AgentComboBox = AddFilter("Agent", new ComboBox(), 180);
            AgentComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AgentComboBox.Items.Add("All agents");
            foreach (AccountsStruct account in SdlCache.Accounts.Where(a => a.mIsActive).OrderBy(a => a.mName))
            {
                mAccountIDs.Add(account.mAccountID);
                AgentComboBox.Items.Add(account.mName);
            }
            // IndexOf gives -1 when pAccountID is not an active agent (for example 0), so Math.Max
            // falls back to All agents.
            AgentComboBox.SelectedIndex = Math.Max(0, mAccountIDs.IndexOf(pAccountID));
            // Attached after the initial selection, so setting that selection does not trigger a
            // refresh.
            AgentComboBox.SelectedIndexChanged += delegate { RefreshList(); };
            ReferenceTextBox = AddFilter("Reference", new TextBox(), 160);
            List.MultiSelect = true;
            AddButton("Write off", delegate { pay(true); });
            AddButton("Pay", delegate { pay(false); });
        }

        protected override void LoadList()
        {
            // A row qualifies through one of two branches. In the first, the reservation has
            // another account but no agent, and the agent rate for this account and rate name has
            // CommDeducted 0; with no rate row the subquery gives NULL, which fails the test. In
            // the second, the reservation has both accounts and they differ. Cancelled
            // transactions and those on a live invoice line are left out.
            DataTable dt = Query("SELECT T.TransactionID,T.AccountID,T.ReservationID,T.DateEffective,T.Amount FROM SdTransactions T INNER JOIN SdReservations R ON R.ReservationID=T.ReservationID"
                                 + " WHERE ISNULL(T.IsIncome,0)=0 AND T.ExpenseTypeID=@Sales AND ISNULL(T.CommissionPaid,0)=0"
                                 + " AND ((R.Other_AccountID IS NOT NULL AND R.Agent_AccountID IS NULL AND (SELECT TOP 1 G.CommDeducted FROM SdlAgentRates G WHERE G.AccountID=T.AccountID AND G.RateNameID=R.RateNameID)=0)"
                                 + " OR (R.Other_AccountID IS NOT NULL AND R.Agent_AccountID IS NOT NULL AND R.Other_AccountID<>R.Agent_AccountID))"
                                 + " AND R.ReservationStatusID IN (@CheckedOut,@Cancelled) AND T.Cancel_TransactionID IS NULL"
                                 + " AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction X WHERE X.IsCancelled=0 AND X.TransactionID IS NOT NULL)"
                                 + " AND (@AccountID<=0 OR T.AccountID=@AccountID) ORDER BY T.AccountID,T.ReservationID,T.DateEffective",
                                 "@Sales", (int)ExpenseTypes.Sales, "@CheckedOut", (int)Statuses.Checkedout,
                                 "@Cancelled", (int)Statuses.Cancelled, "@AccountID", mAccountIDs[Math.Max(0, AgentComboBox.SelectedIndex)]);
            foreach (DataRow dr in dt.Rows)
                AddRow(SdlDB.SQLGetId(dr["TransactionID"]), SdlCache.GetAccountName(SdlDB.SQLGetId(dr["AccountID"])), dr["ReservationID"], dr["DateEffective"], SdlDB.SQLGetDecimal(dr["Amount"]));
        }

        /// <summary>
        /// Books the reversing expense (commission paid, or its adjustment when written off) for each selected
        /// commission still unpaid, then marks the commission and the expense paid.
        /// </summary>
        private void pay(bool pWriteOff)
        {
            int paid = 0;
            decimal total = 0;
            foreach (int id in SelectedIDs)
            {
                // Re-read from the table, so a commission already marked paid since the list was
                // loaded is not reversed again.
                if (SdlDB.SQLGetBoolean(Query("SELECT CommissionPaid FROM SdTransactions WHERE TransactionID=@ID", "@ID", id).Rows.Cast<DataRow>().Select(r => r[0]).FirstOrDefault()))
                    continue;
                BrameviaTransaction commission = SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
                if (!SdlDB.DBServer.LoadTransaction1(ref commission, id)) continue;
                BrameviaTransaction payment = SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
                payment.ExpenseTypeID = (int)(pWriteOff ? ExpenseTypes.Commission_Adjustment : ExpenseTypes.Commission);
                // Negating amount and tax makes the expense cancel the commission: 150.00 with
                // 19.50 tax books -150.00 and -19.50.
                payment.Amount = commission.Amount * -1;
                payment.Tax1 = commission.Tax1 * -1;
                payment.Tax1ID = commission.Tax1ID;
                payment.Tax1Perc = commission.Tax1Perc;
                payment.AccountID = commission.AccountID;
                payment.ReservationID = commission.ReservationID;
                payment.ProductID = commission.ProductID;
                payment.PaymentTypeID = commission.PaymentTypeID;
                // The reversal is dated today, not on the commission's date; the trimmed
                // reference, which may be empty, becomes its comments.
                payment.DateEffective = DateTime.Today;
                payment.Comments = ReferenceTextBox.Text.Trim();
                payment.UserID = SdlCache.ActiveUserID;
                // Nothing is marked until the save succeeds, so a failed save leaves the
                // commission listed for another try.
                if (!SdlDB.DBServer.SaveNewTransaction(ref payment, -1, -1, -1, -1, false, SdlCache.ActiveUserID)) continue;
                // The new expense is flagged paid and linked back to the commission it reverses
                // through Comm_TransactionID, using the ID the save filled in.
                Execute("UPDATE SdTransactions SET CommissionPaid=@Paid,Comm_TransactionID=@CommissionID WHERE TransactionID=@ID",
                        "@Paid", true, "@CommissionID", id, "@ID", payment.TransactionID);
                Execute("UPDATE SdTransactions SET CommissionPaid=@Paid WHERE TransactionID=@ID", "@Paid", true, "@ID", id);
                paid++;
                // The total adds the commissions' own positive amounts: paying 100.00 and 50.00
                // reports "2 commission(s) paid: 150.00".
                total += commission.Amount;
            }
            Message.Text = paid + " commission(s) " + (pWriteOff ? "written off" : "paid") + ": " + total.ToString("0.00");
            RefreshList();
        }
    }
}
