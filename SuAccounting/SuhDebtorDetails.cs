/*
 * Shows one debtor account's uncancelled transactions over a period as a running ledger, and makes
 * a Word statement for the account. The account is loaded once in the constructor for the title
 * and header. loadTransactions and MakeStatement both read rows through transactions(), which
 * orders them by effective date and then id. MakeStatement is static and internal so the debtor
 * list can call it as well. Its returned message is shown in the balance label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using DorraVan;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace SuAccounting
{
    /// <summary>
    /// One debtor account: its details and its transactions over a period, from the balance brought forward to
    /// the balance owing, and its statement (DorraVan's Word statement) of its invoices and payments.
    /// </summary>
    public class SuhDebtorDetails : FormTemplate
    {
        private int mAccountID;
        private SdlAccount mAccount;
        private Label AccountLabel;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private DataGridView TransactionsGrid;
        private Label BalanceLabel;

        public SuhDebtorDetails(int pAccountID)
        {
            mAccountID = pAccountID;
            // An account that cannot be loaded becomes an empty SdlAccount, so building the title
            // and header does not dereference null.
            mAccount = SdlDB.DBServer.LoadAccount(pAccountID) ?? new SdlAccount();
            InitializeComponent();
            FromPicker.Value = DateTime.Today.AddMonths(-3);
            ToPicker.Value = DateTime.Today;
            loadTransactions();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Debtor " + mAccount.name, 720, 470);
            AccountLabel = ScreenData.Label(this, mAccount.AccountNumber + "  " + mAccount.name + "   Tel " + mAccount.telNo + "   " + mAccount.emailAddress, 12, 8, 690);
            ScreenData.Label(this, "From", 12, 36, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 55, 36, 130);
            ScreenData.Label(this, "To", 195, 36, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 222, 36, 130);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            ScreenData.Button(this, "Show", 365, 34, (s, e) => loadTransactions());
            ScreenData.Button(this, "Statement", 460, 34, (s, e) => BalanceLabel.Text = MakeStatement(mAccountID, FromPicker.Value.Date, ToPicker.Value.Date));
            TransactionsGrid = ScreenData.Grid(this, 12, 68, 696, 355);
            BalanceLabel = ScreenData.Label(this, "", 12, 432, 560);
            BalanceLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 618, 432, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        /// <summary>The account's transactions that stand (not cancelled), oldest first.</summary>
        private static DataTable transactions(int pAccountID)
        {
            return ScreenData.Table("SELECT TransactionID, DateEffective, Comments, InvoiceID, Amount FROM SdTransactions " +
                "WHERE AccountID=@AccountID AND Cancel_TransactionID IS NULL ORDER BY DateEffective, TransactionID", "@AccountID", pAccountID);
        }

        private void loadTransactions()
        {
            // The upper bound is the day after To, so the < test includes the whole To day.
            // Example: To 31 Mar gives 1 Apr 00:00, so a transaction at 31 Mar 17:00 is shown.
            DateTime from = FromPicker.Value.Date, to = ToPicker.Value.Date.AddDays(1);
            DataTable table = new DataTable();
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Invoice", typeof(string));
            foreach (string c in new[] { "Debit", "Credit", "Balance" }) table.Columns.Add(c, typeof(decimal));
            decimal balance = 0;
            DataRow[] rows = transactions(mAccountID).Select();
            // The brought-forward balance is the sum of every amount dated before From. Charges
            // are positive and payments negative.
            balance = rows.Where(r => SdlDB.SQLGetDateTime(r["DateEffective"]) < from).Sum(r => SdlDB.SQLGetDecimal(r["Amount"]));
            table.Rows.Add(from, "Balance brought forward", "", null, null, balance);
            foreach (DataRow r in rows.Where(r => SdlDB.SQLGetDateTime(r["DateEffective"]) >= from && SdlDB.SQLGetDateTime(r["DateEffective"]) < to))
            {
                decimal amount = SdlDB.SQLGetDecimal(r["Amount"]);
                balance += amount;
                int invoiceID = SdlDB.SQLGetId(r["InvoiceID"]);
                // An InvoiceID of zero or less shows as a blank invoice cell.
                table.Rows.Add(SdlDB.SQLGetDateTime(r["DateEffective"]), SdlDB.SQLGetString(r["Comments"]), invoiceID > 0 ? invoiceID.ToString() : "",
                    amount > 0 ? (object)amount : null, amount < 0 ? (object)(-amount) : null, balance);
            }
            TransactionsGrid.DataSource = table;
            // This is the balance after the last row shown, so anything dated after To is not
            // counted.
            BalanceLabel.Text = "Balance owing " + SdlCache.GetCurrencyString(balance);
        }

        /// <summary>
        /// Makes the account's statement in Word: its invoices (a charge not yet invoiced counts as an invoice of
        /// its own) and its payments, from pFrom to pTo, or all of them when pFrom is DateTime.MinValue.
        /// </summary>
        internal static string MakeStatement(int pAccountID, DateTime pFrom, DateTime pTo)
        {
            SdlAccount account = SdlDB.DBServer.LoadAccount(pAccountID);
            // A missing account returns a message instead of throwing, because callers put the
            // result straight into a label.
            if (account == null) return "The account was not found.";
            BrameviaDebtor debtor = new BrameviaDebtor { AccountID = pAccountID, DebtorInvoices = new List<DebtorInvoice>(), DebtorPayments = new List<DebtorTrans>(),
                DebtorExpenses = new List<DebtorTrans>(), PaymentAllocations = new List<DebtorTrans>(), DebtorCommisionsPaid = new List<DebtorCommTrans>() };
            DataRow[] rows = transactions(pAccountID).Select();
            // Charges are grouped by InvoiceID. A charge with no invoice is keyed by its negated
            // TransactionID, so it forms its own group and cannot collide with a real invoice.
            // Example: 40 and 60 on invoice 12 give one invoice of 100; an uninvoiced charge on
            // transaction 7 gets key -7.
            foreach (IGrouping<int, DataRow> invoice in rows.Where(r => SdlDB.SQLGetDecimal(r["Amount"]) > 0)
                .GroupBy(r => SdlDB.SQLGetId(r["InvoiceID"]) > 0 ? SdlDB.SQLGetId(r["InvoiceID"]) : -SdlDB.SQLGetId(r["TransactionID"])))
            {
                decimal total = invoice.Sum(r => SdlDB.SQLGetDecimal(r["Amount"]));
                // Math.Max turns an uninvoiced key into invoice id 0. Date and description come
                // from the group's first row, its earliest by query order, and each invoice's
                // balance starts at its full total.
                debtor.DebtorInvoices.Add(new DebtorInvoice { mInvoiceID = Math.Max(invoice.Key, 0), mDate = SdlDB.SQLGetDateTime(invoice.First()["DateEffective"]),
                    mDescription = SdlDB.SQLGetString(invoice.First()["Comments"]), mTotal = total, balance = total });
            }
            // Payments keep their negative sign, and each payment keeps its own InvoiceID.
            foreach (DataRow r in rows.Where(r => SdlDB.SQLGetDecimal(r["Amount"]) < 0))
                debtor.DebtorPayments.Add(new DebtorTrans { mTransactionID = SdlDB.SQLGetId(r["TransactionID"]), mAmount = SdlDB.SQLGetDecimal(r["Amount"]),
                    mDate = SdlDB.SQLGetDateTime(r["DateEffective"]), mDescription = SdlDB.SQLGetString(r["Comments"]), mInvoiceID = SdlDB.SQLGetId(r["InvoiceID"]) });
            SdlContact contact = account.defaultContactID > 0 ? SdlDB.DBServer.LoadContact(account.defaultContactID) : null;
            // Every row is gathered whatever the dates. DateTime.MinValue picks the
            // StatementType.All constructor; any other pFrom passes the range instead.
            if (pFrom == DateTime.MinValue)
                new SulWordStatementClass(account, debtor, contact, true, false, SulWordStatementClass.StatementType.All);
            else
                new SulWordStatementClass(account, debtor, contact, pFrom, pTo, true, false, null);
            // The counts cover all invoices and payments gathered, not only those inside the
            // range.
            return "The statement of " + account.name + " is made (" + debtor.DebtorInvoices.Count + " invoices, " + debtor.DebtorPayments.Count + " payments).";
        }
    }
}
