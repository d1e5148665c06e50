/*
 * Reads a debtor account's ledger from an OLE DB database and works out aged-debt figures for one
 * account or for every debtor. The instance side runs a fixed sequence of loaders from the account
 * constructor. Each loader opens its own connection, builds one SELECT by concatenation, maps rows
 * onto default-filled structs and appends them to a private array that stays null until the first
 * row arrives. The static side builds one query per category and age bucket and binds positional
 * date parameters. Each command then goes to getdebtors, which folds every result row into a
 * shared ArrayList of debtorAgeing entries keyed by account or, for guests, by reservation. Loader
 * failures close the connection and are rethrown wrapped with a short message.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using JalvaVel;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class BrameviaDebtor
    {
        /// <summary>
        /// Tags each loaded transaction with its category; the loaders here set Charge, Pay or
        /// Expense, and the init helpers start every record at Unspecified.
        /// </summary>
        public enum TransType
        {
            Unspecified,
            /// <summary>
            /// Given to account-level product or levy transactions by loadTransactions.
            /// </summary>
            Charge,
            /// <summary>
            /// Given to payments, payment allocations and reservation deposits.
            /// </summary>
            Pay,
            /// <summary>
            /// Given to account-level expense transactions by loadExpenses.
            /// </summary>
            Expense,
            Invoice,
            Reservation,
            Refund
        }



        /// <summary>
        /// A transaction tied to a reservation, carrying the reservation's identity and status
        /// alongside the money fields; loadDepositTransactions fills these for deposit rows,
        /// starting from the defaults in initResTrans.
        /// </summary>
        public struct ResTrans
        {
            /// <summary>
            /// -1 until set; for deposits, the reservation the deposit was taken against.
            /// </summary>
            public int mReservationID;
            /// <summary>
            /// Filled with the reservation contact's first and last name joined by a single space.
            /// </summary>
            public string mResDetails;
            /// <summary>
            /// The reservation's ReservationStatusID as read from the database; -1 until set.
            /// </summary>
            public int mResStatusID;
            public int mTransactionID;

            public TransType mType;
            public string mDescription;
            public DateTime mDate;
            public decimal mAmount;
        }



        /// <summary>
        /// Invoice list for the account in issue-date order. It is null when the constructor was
        /// not given a positive ID or the query returned no rows, so readers must check for null
        /// rather than for an empty array.
        /// </summary>
        private DebtorInvoice[] mDebtorInvoices;
        /// <summary>
        /// Uninvoiced account-level charges. Like the other loader-filled arrays below, it grows by
        /// exactly one slot per appended row and is null while empty.
        /// </summary>
        private DebtorTrans[] mDebtorTrans;
        /// <summary>
        /// Account-level payments dated by BankDate, excluding those tied to an unallocated invoice
        /// link.
        /// </summary>
        private DebtorTrans[] mDebtorPayments;
        /// <summary>
        /// Allocated payment or expense amounts linked to the account's invoices, with the invoice
        /// ID recorded on each entry.
        /// </summary>
        private DebtorTrans[] mPaymentAllocations;
        private DebtorTrans[] mPaymentRefunds;
        /// <summary>
        /// Account-level expense transactions, including each one's CreditNotePaid flag.
        /// </summary>
        private DebtorTrans[] mDebtorExpenses;
        /// <summary>
        /// Reservation-linked commission transactions for the account, with paid date and paid
        /// flag.
        /// </summary>
        private DebtorCommTrans[] mDebtorCommisionsPaid;
        private DebtorTrans[] mInvoiceRefunds;
        /// <summary>
        /// Deposits on the account's reservations dated today or later; replaced, not appended to,
        /// whenever loadDepositTransactions runs.
        /// </summary>
        private ResTrans[] mDepositTrans;

        /// <summary>
        /// Each getter hands out the field's own array reference. Callers therefore share the array
        /// with this instance, may receive null, and see any change made to its elements.
        /// </summary>
        public DebtorTrans[] InvoiceRefunds { get { return mInvoiceRefunds; } }
        public DebtorTrans[] PaymentAllocations { get { return mPaymentAllocations; } }
        public DebtorTrans[] PaymentRefunds { get { return mPaymentRefunds; } }
        public ResTrans[] DepositTrans { get { return mDepositTrans; } }
        public DebtorInvoice[] DebtorInvoices { get { return mDebtorInvoices; } }
        public DebtorTrans[] DebtorPayments { get { return mDebtorPayments; } }
        public DebtorTrans[] DebtorTransactions { get { return mDebtorTrans; } }
        public DebtorTrans[] DebtorExpenses { get { return mDebtorExpenses; } }
        public DebtorCommTrans[] DebtorCommisionsPaid { get { return mDebtorCommisionsPaid; } }

        /// <summary>
        /// Loads every ledger list for accountID in a fixed order. A loader that fails throws the
        /// wrapped exception out of the constructor, so no partly built instance is returned. A
        /// zero or negative ID skips all loading and leaves every array null.
        /// </summary>
        public BrameviaDebtor(int accountID)
        {
            if (accountID > 0)
            {
                // loadInvoices is static and returns its array, so it is assigned here. The other
                // loaders append to their fields directly and rely on those fields still being
                // null on a new instance, so each list starts empty.
                mDebtorInvoices = loadInvoices(accountID);
                loadTransactions(accountID);
                loadPayments(accountID);
                loadExpenses(accountID);
                loadCommsPaid(accountID);
                loadPaymentAllocations(accountID);
                // Being public, this loader can also be called later to refresh the deposits
                // alone; it clears its field first.
                loadDepositTransactions(accountID);
            }
        }

        /// <summary>
        /// Leaves every array null; suits callers that need only the static ageing methods or a
        /// later loadDepositTransactions call.
        /// </summary>
        public BrameviaDebtor()
        {

        }
        /// <summary>
        /// Returns an invoice with -1 IDs marking no invoice and no reservation, MinValue dates for
        /// a missing stay, empty strings and zero amounts, so fields the query leaves unfilled
        /// never hold garbage. mDate starts at the current time and is overwritten from IssueDate.
        /// </summary>
        private static DebtorInvoice initDebtorInvoice()
        {
            DebtorInvoice invoice = new DebtorInvoice();
            invoice.mInvoiceID = -1;
            invoice.mReservationID = -1;
            invoice.mDate = System.DateTime.Now;
            invoice.mArrivalDate = System.DateTime.MinValue;
            invoice.mDateDeparture = System.DateTime.MinValue;
            invoice.mDescription = string.Empty;
            invoice.mGuestName = string.Empty;
            invoice.mTotal = 0;
            invoice.mCharges = 0;
            invoice.mPayments = 0;
            invoice.mExpenses = 0;
            return invoice;
        }

        /// <summary>
        /// Default transaction: -1 for every ID, not paid by credit note, Unspecified type, the
        /// current time, empty text and zero amount. Loaders overwrite only the columns they
        /// select, so mInvoiceID, for example, stays -1 everywhere except in payment allocations.
        /// </summary>
        private DebtorTrans initDebtorTrans()
        {
            DebtorTrans debtorTran = new DebtorTrans();
            debtorTran.mInvoiceID = -1;
            debtorTran.mTransactionID = -1;
            debtorTran.mReservationID = -1;
            debtorTran.mCreditNotePaid = false;
            debtorTran.mType = TransType.Unspecified;
            debtorTran.mDate = System.DateTime.Now;
            debtorTran.mDescription = string.Empty;
            debtorTran.mAmount = 0;
            return debtorTran;
        }

        /// <summary>
        /// Default reservation transaction with -1 IDs and status, Unspecified type, the current
        /// time, empty strings and zero amount, overwritten field by field in
        /// loadDepositTransactions.
        /// </summary>
        private ResTrans initResTrans()
        {
            ResTrans debtorTran = new ResTrans();
            debtorTran.mReservationID = -1;
            debtorTran.mResDetails = string.Empty;
            debtorTran.mResStatusID = -1;
            debtorTran.mTransactionID = -1;
            debtorTran.mType = TransType.Unspecified;
            debtorTran.mDate = System.DateTime.Now;
            debtorTran.mDescription = string.Empty;
            debtorTran.mAmount = 0;
            return debtorTran;
        }

        /// <summary>
        /// Returns the account's non-cancelled invoices with per-invoice sums computed in SQL, or
        /// null when none match. Being static, it can be used without an instance. It opens and
        /// closes its own connection, and any failure closes the connection and throws a new
        /// Exception wrapping the original.
        /// </summary>
        public static DebtorInvoice[] loadInvoices(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();
            DebtorInvoice[] debtorInvoices = null;

            try
            {
                string statement = "SELECT ";
                statement += "SdInvoices.InvoiceID,";
                statement += "SdInvoices.IssueDate,";
                statement += "SdInvoices.Comments,";
                // Charges sums only links whose transaction is neither a payment nor an expense.
                // Unlike the next three columns it has no IsNULL, so an invoice without such links
                // yields a database null in this column.
                statement += "(SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NULL AND t.ExpenseTypeID IS NULL) AS Charges,";
                // Payments and Expenses split the same non-cancelled links by PaymentTypeID or
                // ExpenseTypeID, each defaulting to 0 when nothing matches.
                statement += "IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.PaymentTypeID IS NOT NULL), 0) AS Payments,";
                statement += "IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID AND t.ExpenseTypeID IS NOT NULL), 0) AS Expenses,";
                // Total adds every non-cancelled link that is not yet allocated, whatever its
                // transaction type. For example, links of 200 in charges, -150 in payments and an
                // allocated -50 give a Total of 50, because the allocated link is left out.
                statement += "IsNULL((SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND i.IsAllocated=" + SdlDB.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID), 0) AS Total,";
                statement += "SdReservations.DateArrival,";
                statement += "SdReservations.DateDepart,";
                // Guest name is the reservation contact's first and last names joined by a space.
                // With no reservation, the correlated subquery finds no contact and column 9 is
                // null.
                statement += "(SELECT C.FirstName + ' ' + C.LastName FROM SdContacts C WHERE ContactID=SdReservations.ContactID),";
                statement += "SdInvoices.ReservationID ";
                // The WHERE below tests SdInvoices columns, so it drops the rows the full outer
                // join produces for reservations without an invoice; each result row is one
                // invoice.
                statement += "FROM SdInvoices  FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID ";
                // Keeps invoices with no reservation and invoices whose reservation is active.
                // Ordering by IssueDate makes the returned array chronological.
                statement += "WHERE SdInvoices.AccountID=" + accountID + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND (SdInvoices.ReservationID IS NULL OR (SdInvoices.ReservationID IS NOT NULL AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + ")) ORDER BY SdInvoices.IssueDate";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                // The column indexes below follow the SELECT order exactly; inserting a column
                // above shifts every later index.
                while (rdr.Read())
                {
                    DebtorInvoice debtorInvoice = initDebtorInvoice();
                    debtorInvoice.mInvoiceID = SdlDB.SQLGetId(rdr, 0);
                    // IssueDate is read without a null check, so a null issue date throws and
                    // surfaces as the wrapped "Could not load invoices" exception.
                    debtorInvoice.mDate = rdr.GetDateTime(1);
                    debtorInvoice.mDescription = SdlDB.SQLGetString(rdr, 2);
                    debtorInvoice.mCharges = SdlDB.SQLGetDecimal(rdr, 3);
                    debtorInvoice.mPayments = SdlDB.SQLGetDecimal(rdr, 4);
                    debtorInvoice.mExpenses = SdlDB.SQLGetDecimal(rdr, 5);
                    debtorInvoice.mTotal = SdlDB.SQLGetDecimal(rdr, 6);
                    // A null arrival or departure, as for an invoice without a reservation,
                    // becomes DateTime.MinValue.
                    debtorInvoice.mArrivalDate = rdr.IsDBNull(7) ? System.DateTime.MinValue : rdr.GetDateTime(7);
                    debtorInvoice.mDateDeparture = rdr.IsDBNull(8) ? System.DateTime.MinValue : rdr.GetDateTime(8);
                    debtorInvoice.mGuestName = SdlDB.SQLGetString(rdr, 9);
                    debtorInvoice.mReservationID = SdlDB.SQLGetId(rdr, 10);

                    // Passed by ref because addInvoiceToArray replaces the local array with a
                    // longer copy on every call.
                    addInvoiceToArray(ref debtorInvoices, debtorInvoice);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                // The connection is closed before rethrowing, and the original exception is kept
                // as the inner exception.
                conn.Close();
                throw new Exception("Could not load invoices", exp);
            }

            // Still null when the reader returned no rows.
            return debtorInvoices;
        }

        /// <summary>
        /// Appends the account's uninvoiced charges to mDebtorTrans as Charge entries, in
        /// DateEffective order; failures close the connection and are rethrown wrapped.
        /// </summary>
        private void loadTransactions(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();
            try
            {
                string statement = "SELECT ";
                statement += "SdTransactions.TransactionID,";
                statement += "SdTransactions.DateEffective,";
                statement += "SdTransactions.Comments,";
                statement += "SdTransactions.Amount,";
                statement += "SdTransactions.ReservationID ";
                statement += "FROM SdTransactions WHERE SdTransactions.AccountID=" + accountID;
                // Charges here are account-level (no reservation), not cancelled, tied to a
                // product or levy, and not linked to any non-cancelled invoice link, allocated or
                // not.
                statement += " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") ORDER BY DateEffective";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    DebtorTrans debtorTran = initDebtorTrans();
                    debtorTran.mTransactionID = SdlDB.SQLGetId(rdr, 0);
                    debtorTran.mDate = rdr.GetDateTime(1);
                    debtorTran.mDescription = SdlDB.SQLGetString(rdr, 2);
                    debtorTran.mAmount = SdlDB.SQLGetDecimal(rdr, 3);
                    debtorTran.mReservationID = SdlDB.SQLGetId(rdr, 4);
                    debtorTran.mType = TransType.Charge;

                    addTransToArray(debtorTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load transactions", exp);
            }
        }


        /// <summary>
        /// Builds the invoice query for one age bucket, returning one row per invoice with its
        /// balance so that getdebtors can merge the rows per account. The first positional
        /// parameter is the upper IssueDate bound, and bounded buckets add a second for the lower
        /// bound. Callers must add parameters in that order, because OLE DB binds ? markers by
        /// position, not by name.
        /// </summary>
        private static string invoicesSQL(totAgeing pAgeing, int pAccountID)
        {
            string statement = "";
            string balance = "";
            // Balance sums every non-cancelled link on the invoice whose transaction is not
            // cancelled, with no IsAllocated filter.
            balance = "SELECT SUM(i.Amount) FROM SxInvoiceTransaction AS i INNER JOIN SdTransactions AS t ON i.TransactionID=t.TransactionID WHERE i.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND t.Cancel_TransactionID IS NULL AND i.InvoiceID=SdInvoices.InvoiceID";
            statement = "SELECT ";
            statement += "SdInvoices.AccountID,";
            statement += "SdInvoices.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdInvoices.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
            statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdInvoices.AccountID),";
            statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
            statement += "(" + balance + ") AS Balance ";
            statement += "FROM SdInvoices  FULL OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID ";
            statement += "WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SdInvoices.IssueDate<=?";
            // balance and days120 have no lower limit, so they take only one parameter. days120
            // binds four months ago and covers everything older; balance binds now and covers
            // everything to date.
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                statement += " AND SdInvoices.IssueDate>?";
            // With an account, only that account's invoices are kept. With none, any invoice that
            // has an account is kept, plus guest invoices whose reservation is active. Both forms
            // group by account, reservation and invoice and sort by account, then reservation.
            if (pAccountID > 0)
                statement += " AND SdInvoices.AccountID IS NOT NULL AND SdInvoices.AccountID = " + pAccountID +
                             " GROUP BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.InvoiceID ORDER BY SdInvoices.AccountID, SdInvoices.ReservationID";
            else
                statement += " AND (SdInvoices.AccountID IS NOT NULL OR (SdInvoices.ReservationID IS NOT NULL AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + ")) GROUP BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.InvoiceID ORDER BY SdInvoices.AccountID, SdInvoices.ReservationID";
            return statement;
        }

        /// <summary>
        /// Builds the query for reservation-linked transactions billed to an account that are not
        /// yet invoiced, on active reservations with status prosp or waitlist, giving one row per
        /// account and reservation pair. Unlike invoicesSQL, the date filter sits only inside the
        /// Balance subquery. A pair with nothing in the window therefore still returns a row, with
        /// a null Balance that getdebtors reads as 0 and skips.
        /// </summary>
        private static string reservationsSQL(totAgeing pAgeing, int pAccountID)
        {
            string statement = "";
            string accountStr = "";

            // Balance sums the pair's non-cancelled transactions. Given SQL's AND-before-OR
            // precedence, CommissionOwing rows count only when the CommDeducted flag of the first
            // agent rate for this account and the reservation's rate name equals false. The rows
            // with CommDeducted true are reported by deductedDepositCommissionSQL instead.
            string balance = "SELECT SUM(Amount) AS Expr1 FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ((ExpenseTypeID IS NULL OR (ExpenseTypeID IS NOT NULL AND (ExpenseTypeID<>" + (int)EditDebtors.DepAdjustments.CommissionOwing + "))) OR (ExpenseTypeID IS NULL OR (ExpenseTypeID IS NOT NULL AND (ExpenseTypeID=" + (int)EditDebtors.DepAdjustments.CommissionOwing + ")) AND (SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions_1.AccountID AND SdlAgentRates.RateNameID=(SELECT RateNameID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID))=" + SdlDB.SQLBoolean(false) + ")) AND AccountID IS NOT NULL";
            if (pAccountID > 0)
                balance += " AND AccountID = " + pAccountID + " ";
            // Correlates the subquery to the outer row's account and reservation. Only
            // transactions not linked to any non-cancelled invoice link are summed, and
            // DateEffective must be strictly before the first parameter.
            balance += " AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID AND ReservationID=SdTransactions_1.ReservationID AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AND DateEffective<?";
            // Adds the second parameter, a strict lower bound, only for bounded buckets.
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                balance += " AND DateEffective>?";
            // accountStr narrows the outer query to the same account the subquery already filters
            // on.
            if (pAccountID > 0)
                accountStr = " AND SdTransactions_1.AccountID = " + pAccountID + " ";
            
            statement = "SELECT ";
            statement += "SdTransactions_1.AccountID,";
            statement += "SdTransactions_1.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
            statement += "(" + balance + ") AS Balance ";
            statement += "FROM SdTransactions AS SdTransactions_1 WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) AND ((SELECT IsActive FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) = " + SdlDB.SQLBoolean(true) + ") AND (SdTransactions_1.AccountID IS NOT NULL)" + accountStr; // Checks in the subquery

            // Only reservations whose status is prosp or waitlist are listed, and transactions
            // already on a non-cancelled invoice link are ignored.
            statement += "AND (SdTransactions_1.ReservationID IS NOT NULL) AND SdTransactions_1.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AND ((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.prosp + " OR (SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.waitlist + ") GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";
            
            return statement;
        }

        /// <summary>
        /// Builds the per-account sum of uninvoiced, non-cancelled product or levy charges with no
        /// reservation, dated strictly between the bound parameters. These are the same kind of
        /// rows that loadTransactions lists for one account.
        /// </summary>
        private static string chargesSQL(totAgeing pAgeing, int pAccountID)
        {
            string statement = "";
            string balance = "";
            // Here balance holds only the optional account filter, which is spliced into the WHERE
            // clause.
            if (pAccountID > 0)
                balance = " AND SdTransactions.AccountID = " + pAccountID + " ";

            statement = "SELECT ";
            statement += "SdTransactions.AccountID,";
            statement += "SdTransactions.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
            statement += "(SUM(Amount)) AS Balance ";
            // ReservationID is null on every row, so the GROUP BY yields one row per account. The
            // date filter is in the outer WHERE, so a bucket with no charges returns no row at
            // all.
            statement += "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL" + balance + " AND SdTransactions.ReservationID IS NULL AND DateEffective<?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                statement += " AND DateEffective>?";
            statement += " AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID";
            return statement;
        }

        /// <summary>
        /// Builds the per-account sum of non-cancelled payments with no reservation, bounded by
        /// DateEffective in the same way as chargesSQL.
        /// </summary>
        private static string paymentsSQL(totAgeing pAgeing, int pAccountID)
        {
            string statement = "";
            string balance = "";
            if (pAccountID > 0)
                balance = " AND SdTransactions.AccountID = " + pAccountID + " ";

            statement = "SELECT ";
            statement += "SdTransactions.AccountID,";
            statement += "SdTransactions.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
			statement += "(SUM(Amount)) AS Balance ";
            statement += "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL" + balance + " AND SdTransactions.ReservationID IS NULL AND DateEffective<?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                statement += " AND DateEffective>?";
            // Only payments linked to an unallocated, non-cancelled invoice link are left out, so
            // allocated payments remain in this sum. allocationsSQL separately reports the
            // allocated amounts with their sign reversed.
            statement += " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID";
            return statement;
        }

        /// <summary>
        /// Same shape as paymentsSQL, applied to account-level expense transactions, which are
        /// those with ExpenseTypeID set.
        /// </summary>
        private static string expensesSQL(totAgeing pAgeing, int pAccountID)
        {
            string statement = "";
            string balance = "";
            if (pAccountID > 0)
                balance = " AND SdTransactions.AccountID = " + pAccountID + " ";

            statement = "SELECT ";
            statement += "SdTransactions.AccountID,";
            statement += "SdTransactions.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),";
            statement += "(SUM(Amount)) AS Balance ";
            statement += "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL" + balance + " AND SdTransactions.ReservationID IS NULL AND DateEffective<?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                statement += " AND DateEffective>?";
            statement += " AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID";
            return statement;
        }

        /// <summary>
        /// Allocations for any reservation: passes -1, which the string overload treats as no
        /// reservation filter.
        /// </summary>
        private static string allocationsSQL(totAgeing pAgeing, int pAccountID)
        {
            return allocationsSQL(pAgeing, pAccountID, -1);
        }

        /// <summary>
        /// Turns the account ID into a WHERE fragment. Zero or negative accepts any invoice that
        /// has an account; a positive ID matches that account only.
        /// </summary>
        private static string allocationsSQL(totAgeing pAgeing, int pAccountID, int pResID)
        {
            string accountStr = "";
            if (pAccountID <= 0)
                accountStr = " AND SdInvoices.AccountID IS NOT NULL";
            else
                accountStr = " AND SdInvoices.AccountID = " + pAccountID;

            return allocationsSQL(pAgeing, accountStr, pResID);
        }

        /// <summary>
        /// Builds the allocated-payment query. It sums allocated invoice links flagged IsPayment
        /// whose transaction is a payment or expense, grouped by invoice account and reservation,
        /// with the sum negated. The account fragment is spliced into the WHERE twice, once in each
        /// half of the clause.
        /// </summary>
        private static string allocationsSQL(totAgeing pAgeing, string pAccountStr, int pResID)
        {
            string statement = "";

            // A positive pResID narrows the query to invoices for that reservation; for example,
            // pResID 57 appends a ReservationID = 57 condition.
            if (pResID > 0)
                pAccountStr = pAccountStr + " AND SdInvoices.ReservationID IS NOT NULL AND SdInvoices.ReservationID = " + pResID + " ";

            statement = "SELECT ";
            statement += "SdInvoices.AccountID,";
            statement += "SdInvoices.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdInvoices.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdInvoices.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),";
            // Negation flips the sign of the stored link amounts; links summing to -120 report a
            // balance of 120.
            statement += "(SUM(SxInvoiceTransaction.Amount) * -1) AS Balance ";
            // Filters on non-cancelled invoices, non-cancelled links flagged as payments and
            // non-cancelled transactions, with DateEffective strictly before the first parameter.
            statement += "FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.AccountID IS NOT NULL" + pAccountStr + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND DateEffective<?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                statement += " AND DateEffective>?";
            statement += " AND (SdTransactions.PaymentTypeID IS NOT NULL OR SdTransactions.ExpenseTypeID IS NOT NULL) AND IsAllocated=" + SdlDB.SQLBoolean(true) + " AND SdInvoices.AccountID IS NOT NULL" + pAccountStr + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true) + " GROUP BY SdInvoices.AccountID, SdInvoices.ReservationID ORDER BY SdInvoices.AccountID, SdInvoices.ReservationID";
            return statement;
        }

        /// <summary>
        /// Builds the query for guest debt: transactions with a reservation but no account, on
        /// active reservations with status prosp or waitlist, summed per reservation. The date
        /// bounds sit in the Balance subquery, with &lt;= for the upper bound, so reservations with
        /// nothing in range come back with a null Balance that getdebtors skips.
        /// </summary>
        private static string univoicedGuestsSQL(totAgeing pAgeing)
        {
            string statement = "";
            string balance = "";

            // Excludes only transactions on unallocated non-cancelled invoice links, so allocated
            // ones still count toward the guest's balance.
            balance = "SELECT SUM(Amount) AS Expr1 FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND AccountID IS NULL AND ReservationID IS NOT NULL AND ReservationID=SdTransactions_1.ReservationID AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") AND DateEffective<=?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                balance += " AND DateEffective>?";

            statement = "SELECT ";
            statement += "SdTransactions_1.AccountID,";
            statement += "SdTransactions_1.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
			statement += "(" + balance + ") AS Balance ";
            // AccountID is null on every row here, so each group is one reservation and getdebtors
            // keys it by reservation ID.
            statement += "FROM SdTransactions AS SdTransactions_1 WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) AND ((SELECT IsActive FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) = " + SdlDB.SQLBoolean(true) + ") AND (SdTransactions_1.AccountID IS NULL) AND (SdTransactions_1.ReservationID IS NOT NULL) AND"; // Checks in the subquery
            statement += " SdTransactions_1.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") AND";
            statement += " (((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.prosp + ")" +
					  " OR ((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.waitlist + "))";
            statement += " GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";
            return statement;
        }

        /// <summary>
        /// Builds the query for CommissionOwing expenses on an account's active prosp or waitlist
        /// reservation whose first matching agent rate has CommDeducted true; these are the rows
        /// reservationsSQL leaves out. Grouping is by account and reservation, but getDebtorAgeing
        /// passes pForceGuest, so each row is filed under the reservation rather than under the
        /// agent account.
        /// </summary>
        private static string deductedDepositCommissionSQL(totAgeing pAgeing)
        {
            string statement = "";
            string balance = "";

            // Balance sums those commission rows for the reservation within the date bounds,
            // excluding rows on unallocated non-cancelled invoice links. The upper bound is
            // inclusive and the lower bound strict.
            balance = "SELECT SUM(Amount) AS Expr1 FROM SdTransactions WHERE AccountID IS NOT NULL AND Cancel_TransactionID IS NULL AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID=" + (int)EditDebtors.DepAdjustments.CommissionOwing + " AND (SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions.AccountID AND SdlAgentRates.RateNameID=(SELECT RateNameID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID))=" + SdlDB.SQLBoolean(true) + " AND ReservationID IS NOT NULL AND ReservationID=SdTransactions_1.ReservationID AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") AND DateEffective<=?";
            if (pAgeing != totAgeing.balance && pAgeing != totAgeing.days120)
                balance += " AND DateEffective>?";

            statement = "SELECT ";
            statement += "SdTransactions_1.AccountID,";
            statement += "SdTransactions_1.ReservationID,";
			statement += "(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)),";
            statement += "(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
            statement += "(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
			statement += "(SELECT Comment FROM SdAccounts WHERE AccountID = SdTransactions_1.AccountID),";
			statement += "(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),";
			statement += "(" + balance + ") AS Balance ";
            statement += "FROM SdTransactions AS SdTransactions_1 WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) AND ((SELECT IsActive FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) = " + SdlDB.SQLBoolean(true) + ") AND (SdTransactions_1.AccountID IS NOT NULL) AND (SdTransactions_1.ReservationID IS NOT NULL) AND SdTransactions_1.ExpenseTypeID IS NOT NULL AND SdTransactions_1.ExpenseTypeID=" + (int)EditDebtors.DepAdjustments.CommissionOwing + " AND (SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions_1.AccountID AND SdlAgentRates.RateNameID=(SELECT RateNameID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID))=" + SdlDB.SQLBoolean(true) + " AND"; // Checks in the subquery
            statement += " SdTransactions_1.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") AND";
            statement += " (((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.prosp + ")" +
                      " OR ((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + (int)BrameviaReservations.ResStatus.waitlist + "))";
            statement += " GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";
            return statement;
        }


        /// <summary>
        /// Ageing report for every debtor, including the reservation and guest sections.
        /// pAgeAnalasys true fills the age buckets as well as balance; false fills balance only.
        /// </summary>
        public static ArrayList getDebtorAgeing(bool pAgeAnalasys)
        {
            return getDebtorAgeing(pAgeAnalasys, -1, false);
        }

        /// <summary>
        /// Statement figures for one account. It runs the full bucket analysis but only the
        /// invoice, payment, expense and allocation sections. With any result count other than
        /// exactly one, a default debtorAgeing with zero amounts and accountID 0 is returned.
        /// </summary>
        public static debtorAgeing getDebtorAgeingStatement(int pAccountID)
        {
            debtorAgeing debAging = new debtorAgeing();

            // All rows carrying the same positive account merge into one entry, so a positive
            // pAccountID normally yields one entry, or none when every sum rounds to 0.00.
            ArrayList debs = getDebtorAgeing(true, pAccountID, true);
            if (debs.Count == 1)
            {
                debAging = (debtorAgeing)debs[0];
            }

            return debAging;
        }

        /// <summary>
        /// Allocated-payment total for a reservation under any account.
        /// </summary>
        public static decimal getDebtorAlloctions(int pResID)
        {
            return getDebtorAlloctions(-1, pResID);
        }

        /// <summary>
        /// Returns the allocated amount for the account and reservation as a value no greater than
        /// zero. It runs allocationsSQL for the balance bucket bound to now and merges the rows
        /// through getdebtors. Exactly one merged entry is used; otherwise the result is 0. Rows
        /// for different positive accounts do not merge, so a reservation with allocations under
        /// two accounts yields two entries and returns 0.
        /// </summary>
        public static decimal getDebtorAlloctions(int pAccountID, int pResID)
        {
            OleDbCommand SQLcmd;
            debtorAgeing deb = new debtorAgeing();
            ArrayList debts = new ArrayList();

            SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.balance, pAccountID, pResID));
            // Only one parameter, because the balance bucket adds no lower bound.
            SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
            getdebtors(ref debts, SQLcmd, totAgeing.balance);
            if (debts.Count == 1)
            {
                deb = (debtorAgeing)debts[0];
            }
            // Forces the sign to negative: a merged balance of 150 returns -150, while -150 or 0
            // is returned unchanged.
            if (deb.balance > 0) deb.balance = deb.balance * -1;
            return deb.balance;
        }


        /// <summary>
        /// Builds the full ageing list by running one query per section and bucket against the same
        /// ArrayList, so later sections merge into entries created earlier. Sections run in this
        /// order: invoices, reservations, charges, payments, expenses, allocations, uninvoiced
        /// guests and deducted commissions. pStatement skips reservations, charges, uninvoiced
        /// guests and deducted commissions, and the last two also run only when pAccountID is zero
        /// or negative. Each getdebtors call opens its own connection.
        /// </summary>
        private static ArrayList getDebtorAgeing(bool pAgeAnalasys, int pAccountID, bool pStatement)
        {
            OleDbCommand SQLcmd;
            System.DateTime startDate;
            System.DateTime endDate;
            ArrayList debts = new ArrayList();

            #region Invoices

            // Bucket queries run only for an age analysis; the balance query after this block
            // always runs.
            if (pAgeAnalasys)
            {

                // CURRENT
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now;
                startDate = System.DateTime.Now;
                // current binds now as the upper IssueDate bound and one month ago as the lower
                // bound, so it takes invoices issued in the last month.
                endDate = System.DateTime.Now.AddMonths(-1);
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.current, pAccountID));
                // The upper bound must be added first, because invoicesSQL places IssueDate<=?
                // before IssueDate>? and the ? markers bind by position. That both parameters
                // share a name therefore has no effect.
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.current);


                // 7 DAYS
                startDate = System.DateTime.Now;
                // days7 binds now as the upper bound and seven days ago as the lower bound.
                endDate = System.DateTime.Now.AddDays(-7);
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.days7, pAccountID));
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days7);

                // 30 DAYS
                startDate = System.DateTime.Now.AddMonths(-1);
                // days30 covers issue dates after two months ago up to one month ago; days60 and
                // days90 each step back a further month in the same way.
                endDate = System.DateTime.Now.AddMonths(-2);
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.days30, pAccountID));
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days30);

                // 60 DAYS
                startDate = System.DateTime.Now.AddMonths(-2);
                endDate = System.DateTime.Now.AddMonths(-3);
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.days60, pAccountID));
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days60);

                // 90 DAYS
                startDate = System.DateTime.Now.AddMonths(-3);
                endDate = System.DateTime.Now.AddMonths(-4);
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.days90, pAccountID));
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days90);

                // 120+ DAYS
                SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.days120, pAccountID));
                // days120 has a single upper bound of four months ago, so it takes every older
                // invoice.
                SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                getdebtors(ref debts, SQLcmd, totAgeing.days120);

            }

            // balance binds now as its only bound, covering every qualifying invoice up to the
            // present.
            SQLcmd = new OleDbCommand(invoicesSQL(totAgeing.balance, pAccountID));
            SQLcmd.Parameters.Add("IssueDate", OleDbType.Date).Value = System.DateTime.Now;
            getdebtors(ref debts, SQLcmd, totAgeing.balance);

            #endregion

            // The reservation-linked and charge sections feed only the all-debtor report;
            // statements skip them.
            if (!pStatement)
            {
                #region Reservations

                // Same bucket windows as the invoice section, but reservationsSQL applies them
                // inside its Balance subquery with a strict upper bound.
                if (pAgeAnalasys)
                {

                    // CURRENT
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now;
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now.AddMonths(-1);
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.current, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.current);

                    // 7 DAYS
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now.AddDays(-7);
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.days7, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days7);

                    // 30 DAYS
                    startDate = System.DateTime.Now.AddMonths(-1);
                    endDate = System.DateTime.Now.AddMonths(-2);
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.days30, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days30);

                    // 60 DAYS
                    startDate = System.DateTime.Now.AddMonths(-2);
                    endDate = System.DateTime.Now.AddMonths(-3);
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.days60, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days60);

                    // 90 DAYS
                    startDate = System.DateTime.Now.AddMonths(-3);
                    endDate = System.DateTime.Now.AddMonths(-4);
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.days90, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days90);

				    // 120+ DAYS
                    SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.days120, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                    getdebtors(ref debts, SQLcmd, totAgeing.days120);
                }
                // Balance row for each account and reservation pair; getdebtors drops pairs whose
                // uninvoiced total formats as 0.00.
                SQLcmd = new OleDbCommand(reservationsSQL(totAgeing.balance, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
                getdebtors(ref debts, SQLcmd, totAgeing.balance);
                #endregion

                #region Charges

                // Charges use the same windows on DateEffective, with both bounds strict.
                if (pAgeAnalasys)
                {

                    // CURRENT
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now;
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now.AddMonths(-1);
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.current, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.current);

                    // 7 DAYS
                    startDate = System.DateTime.Now;
                    endDate = System.DateTime.Now.AddDays(-7);
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.days7, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days7);

                    // 30 DAYS
                    startDate = System.DateTime.Now.AddMonths(-1);
                    endDate = System.DateTime.Now.AddMonths(-2);
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.days30, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days30);

                    // 60 DAYS
                    startDate = System.DateTime.Now.AddMonths(-2);
                    endDate = System.DateTime.Now.AddMonths(-3);
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.days60, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days60);

                    // 90 DAYS
                    startDate = System.DateTime.Now.AddMonths(-3);
                    endDate = System.DateTime.Now.AddMonths(-4);
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.days90, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                    getdebtors(ref debts, SQLcmd, totAgeing.days90);

                    // 120+ DAYS
                    SQLcmd = new OleDbCommand(chargesSQL(totAgeing.days120, pAccountID));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                    getdebtors(ref debts, SQLcmd, totAgeing.days120);
                }
                // Balance of account-level charges dated before now.
                SQLcmd = new OleDbCommand(chargesSQL(totAgeing.balance, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
                getdebtors(ref debts, SQLcmd, totAgeing.balance);
                #endregion

            }

            #region Payments

            // Payments run for statements too, since this section is outside the pStatement check.
            if (pAgeAnalasys)
            {

                // CURRENT
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now;
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddMonths(-1);
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.current, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.current);

                // 7 DAYS
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddDays(-7);
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.days7, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days7);

                // 30 DAYS
                startDate = System.DateTime.Now.AddMonths(-1);
                endDate = System.DateTime.Now.AddMonths(-2);
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.days30, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days30);

                // 60 DAYS
                startDate = System.DateTime.Now.AddMonths(-2);
                endDate = System.DateTime.Now.AddMonths(-3);
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.days60, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days60);

                // 90 DAYS
                startDate = System.DateTime.Now.AddMonths(-3);
                endDate = System.DateTime.Now.AddMonths(-4);
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.days90, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days90);

                // 120+ DAYS
                SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.days120, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                getdebtors(ref debts, SQLcmd, totAgeing.days120);
            }
            // Adds each account's payment sum into the entry already created for that account, or
            // appends a new entry when there is none.
            SQLcmd = new OleDbCommand(paymentsSQL(totAgeing.balance, pAccountID));
            SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
            getdebtors(ref debts, SQLcmd, totAgeing.balance);


            #endregion


            #region Expenses

            // Expenses repeat the payment pattern using expensesSQL, again for statements as well.
            if (pAgeAnalasys)
            {
                // CURRENT
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now;
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddMonths(-1);
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.current, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.current);

                // 7 DAYS
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddDays(-7);
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.days7, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days7);

                // 30 DAYS
                startDate = System.DateTime.Now.AddMonths(-1);
                endDate = System.DateTime.Now.AddMonths(-2);
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.days30, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days30);

                // 60 DAYS
                startDate = System.DateTime.Now.AddMonths(-2);
                endDate = System.DateTime.Now.AddMonths(-3);
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.days60, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days60);

                // 90 DAYS
                startDate = System.DateTime.Now.AddMonths(-3);
                endDate = System.DateTime.Now.AddMonths(-4);
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.days90, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days90);

                // 120+ DAYS
                SQLcmd = new OleDbCommand(expensesSQL(totAgeing.days120, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                getdebtors(ref debts, SQLcmd, totAgeing.days120);
            }
            SQLcmd = new OleDbCommand(expensesSQL(totAgeing.balance, pAccountID));
            SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
            getdebtors(ref debts, SQLcmd, totAgeing.balance);

            #endregion

            #region Allocations

            // Allocations use the int overload of allocationsSQL, so no reservation filter
            // applies.
            if (pAgeAnalasys)
            {
                // CURRENT
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now;
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddMonths(-1);
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.current, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.current);

                // 7 DAYS
                startDate = System.DateTime.Now;
                endDate = System.DateTime.Now.AddDays(-7);
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.days7, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days7);

                // 30 DAYS
                startDate = System.DateTime.Now.AddMonths(-1);
                endDate = System.DateTime.Now.AddMonths(-2);
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.days30, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days30);

                // 60 DAYS
                startDate = System.DateTime.Now.AddMonths(-2);
                endDate = System.DateTime.Now.AddMonths(-3);
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.days60, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days60);

                // 90 DAYS
                startDate = System.DateTime.Now.AddMonths(-3);
                endDate = System.DateTime.Now.AddMonths(-4);
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.days90, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                getdebtors(ref debts, SQLcmd, totAgeing.days90);

                // 120+ DAYS
                SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.days120, pAccountID));
                SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                getdebtors(ref debts, SQLcmd, totAgeing.days120);
            }
            // The negated allocation sums are added to the same account entries as the invoice and
            // payment totals.
            SQLcmd = new OleDbCommand(allocationsSQL(totAgeing.balance, pAccountID));
            SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
            getdebtors(ref debts, SQLcmd, totAgeing.balance);

            #endregion

            #region Reservations not invoiced

            // The guest and deducted-commission sections apply only to the all-debtor report
            // without an account filter, and their SQL builders take no account ID.
            if (!pStatement)
            {
                if (pAccountID <= 0)
                {
                    if (pAgeAnalasys)
                    {
                        // CURRENT
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now;
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now.AddMonths(-1);
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.current));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.current);

                        // 7 DAYS
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now.AddDays(-7);
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.days7));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days7);

                        // 30 DAYS
                        startDate = System.DateTime.Now.AddMonths(-1);
                        endDate = System.DateTime.Now.AddMonths(-2);
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.days30));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days30);

                        // 60 DAYS
                        startDate = System.DateTime.Now.AddMonths(-2);
                        endDate = System.DateTime.Now.AddMonths(-3);
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.days60));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days60);

                        // 90 DAYS
                        startDate = System.DateTime.Now.AddMonths(-3);
                        endDate = System.DateTime.Now.AddMonths(-4);
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.days90));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days90);

                        // 120+ DAYS
                        SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.days120));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                        getdebtors(ref debts, SQLcmd, totAgeing.days120);
                    }
                    SQLcmd = new OleDbCommand(univoicedGuestsSQL(totAgeing.balance));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
                    getdebtors(ref debts, SQLcmd, totAgeing.balance);
                }
            }
            #endregion

            #region Commissions deducted
            if (!pStatement)
            {
                if (pAccountID <= 0)
                {
                    if (pAgeAnalasys)
                    {
                        // CURRENT
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now;
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now.AddMonths(-1);
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.current));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        // pForceGuest true makes getdebtors set accountID to -1, so these rows
                        // merge by reservation with the guest entries instead of with the agent
                        // account.
                        getdebtors(ref debts, SQLcmd, totAgeing.current, true);

                        // 7 DAYS
                        startDate = System.DateTime.Now;
                        endDate = System.DateTime.Now.AddDays(-7);
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.days7));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days7, true);

                        // 30 DAYS
                        startDate = System.DateTime.Now.AddMonths(-1);
                        endDate = System.DateTime.Now.AddMonths(-2);
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.days30));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days30, true);

                        // 60 DAYS
                        startDate = System.DateTime.Now.AddMonths(-2);
                        endDate = System.DateTime.Now.AddMonths(-3);
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.days60));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days60, true);

                        // 90 DAYS
                        startDate = System.DateTime.Now.AddMonths(-3);
                        endDate = System.DateTime.Now.AddMonths(-4);
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.days90));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = startDate;
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = endDate;
                        getdebtors(ref debts, SQLcmd, totAgeing.days90, true);

                        // 120+ DAYS
                        SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.days120));
                        SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now.AddMonths(-4);
                        getdebtors(ref debts, SQLcmd, totAgeing.days120, true);
                    }
                    SQLcmd = new OleDbCommand(deductedDepositCommissionSQL(totAgeing.balance));
                    SQLcmd.Parameters.Add("DateEffective", OleDbType.Date).Value = System.DateTime.Now;
                    getdebtors(ref debts, SQLcmd, totAgeing.balance, true);
                }
            }
            #endregion

            // Entries stay in the order they were first created, so debtors found by the invoice
            // queries come first; no sorting is applied.
            return debts;
        }

        /// <summary>
        /// Names the bucket a query fills. getdebtors writes the result column into the matching
        /// debtorAgeing field, and the SQL builders add a lower date bound for every value except
        /// days120 and balance.
        /// </summary>
        private enum totAgeing
        {
            current,
            days7,
            days30,
            days60,
            days90,
            days120,
            balance
        }



        /// <summary>
        /// One line of the ageing report. The identity and descriptive fields come from the first
        /// row that created the entry, and each amount field accumulates that bucket's sums across
        /// every section.
        /// </summary>
        public struct debtorAgeing
        {
            /// <summary>
            /// Positive for account debtors and -1 for rows forced to guest; otherwise it is the
            /// value SdlDB.SQLGetId reads from the row's account column.
            /// </summary>
            public int accountID;
            public int reservationID;
            /// <summary>
            /// Account name when the row has one, otherwise the reservation contact's full name,
            /// otherwise empty.
            /// </summary>
            public string debtorName;
			public string groupName;
            /// <summary>
            /// Each bucket field holds the sum of that bucket's query results across all sections.
            /// </summary>
            public decimal current;
            public decimal days7;
            public decimal days30;
            public decimal days60;
            public decimal days90;
            public decimal days120;
            /// <summary>
            /// Total to date, taken from the balance queries.
            /// </summary>
            public decimal balance;
            /// <summary>
            /// Reservation arrival date, or DateTime.MinValue when the row has no reservation.
            /// </summary>
            public DateTime arrival;
            /// <summary>
            /// Account Comment when present, otherwise the reservation's Remarks, otherwise empty.
            /// </summary>
            public string comments;
        }


        /// <summary>
        /// Normal merge, keyed by the row's own account ID.
        /// </summary>
        private static void getdebtors(ref ArrayList debtors, OleDbCommand SQLcmd, totAgeing pAgeing)
        {
            getdebtors(ref debtors, SQLcmd, pAgeing, false);
        }

        /// <summary>
        /// Runs the prepared command on a fresh connection and merges each row into debtors. Every
        /// query here returns the same nine columns: account, reservation, account name, contact
        /// name, group name, arrival, account comment, reservation remarks and amount. Rows whose
        /// amount rounds to 0.00 are skipped. Other rows join the entry with the same positive
        /// account, or, for rows without one, the entry with the same positive reservation;
        /// otherwise they are appended.
        /// </summary>
        private static void getdebtors(ref ArrayList debtors, OleDbCommand SQLcmd, totAgeing pAgeing, bool pForceGuest)
        {
            int accountid = -1;
            int resid = -1;
            bool addNew = false;
            debtorAgeing debtor = new debtorAgeing();
            debtorAgeing tempDebtor = new debtorAgeing();
            OleDbDataReader rdr;

            OleDbConnection SQLconn = SdlDB.newConnection();
            SQLconn.Open();

            // Commands arrive without a connection and it is attached here, so callers build only
            // the SQL and its parameters.
            SQLcmd.Connection = SQLconn;
            // A CommandTimeout of 0 removes the time limit on the query.
            SQLcmd.CommandTimeout = 0;
            rdr = SQLcmd.ExecuteReader();

            accountid = -1;
            resid = -1;
            addNew = false;
            debtor = new debtorAgeing();
            tempDebtor = new debtorAgeing();

             while (rdr.Read())
            {
                accountid = SdlDB.SQLGetId(rdr, 0);
                resid = SdlDB.SQLGetId(rdr, 1);

                // A fresh struct per row keeps earlier values from carrying into this row, so only
                // one amount field is set.
                debtor = new debtorAgeing();

                // With pForceGuest, the row's account is discarded and the match below goes by
                // reservation ID.
                if (pForceGuest)
                    debtor.accountID = -1;
                else
                    debtor.accountID = accountid;

                debtor.reservationID = resid;
                // The account name takes priority; the contact name is used only when the account
                // column is null.
                debtor.debtorName = rdr.IsDBNull(2) ? (rdr.IsDBNull(3) ? "" : rdr.GetString(3)) : rdr.GetString(2);
				debtor.groupName = rdr.IsDBNull(4) ? "" : rdr.GetString(4);
				debtor.arrival = rdr.IsDBNull(5) ? System.DateTime.MinValue : rdr.GetDateTime(5);
                debtor.comments = rdr.IsDBNull(6) ? (rdr.IsDBNull(7) ? "" : rdr.GetString(7)) : rdr.GetString(6);

                // Column 8 goes into the field that matches pAgeing. A null amount becomes 0,
                // which the check below then skips.
                if (pAgeing == totAgeing.balance)
                    debtor.balance = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.current)
                    debtor.current = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.days7)
                    debtor.days7 = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.days30)
                    debtor.days30 = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.days60)
                    debtor.days60 = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.days90)
                    debtor.days90 = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                else if (pAgeing == totAgeing.days120)
                    debtor.days120 = rdr.IsDBNull(8) ? 0 : rdr.GetDecimal(8);
                // Compares the two-decimal text so that tiny remainders count as zero: 0.004
                // formats as 0.00 and the row is skipped, while 12.5 formats as 12.50 and is kept.
                if (pAgeing == totAgeing.balance)
                {
                    if (debtor.balance.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.current)
                {
                    if (debtor.current.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.days7)
                {
                    if (debtor.days7.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.days30)
                {
                    if (debtor.days30.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.days60)
                {
                    if (debtor.days60.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.days90)
                {
                    if (debtor.days90.ToString("0.00") == "0.00")
                        continue;
                }
                else if (pAgeing == totAgeing.days120)
                {
                    if (debtor.days120.ToString("0.00") == "0.00")
                        continue;
                }

                // addNew becomes true when the row merged into an existing entry, so true means
                // nothing is appended.
                addNew = false;
                // Linear search over the entries gathered so far; the first match wins.
                for (int d = 0; d < debtors.Count; d++)
                {

                    tempDebtor = (debtorAgeing)debtors[d];
                    // A positive account matches the entry with that account, whatever its
                    // reservation. A row without a positive account matches only an entry that
                    // also lacks one and has the same positive reservation ID. Guest rows with no
                    // reservation never match and are always appended.
                    if ((debtor.accountID > 0 && tempDebtor.accountID == debtor.accountID) || (debtor.accountID <= 0 && tempDebtor.accountID <= 0 && debtor.reservationID > 0 && tempDebtor.reservationID == debtor.reservationID))
                    {
                        addNew = true;
                        // Adding all seven buckets changes only the one the new row set, because
                        // the others are zero. For example, an entry at balance 80 from one
                        // invoice becomes 100 after a second invoice row of 20, then 70 after a
                        // payment balance row of -30.
                        tempDebtor.current = tempDebtor.current + debtor.current;
                        tempDebtor.days7 = tempDebtor.days7 + debtor.days7;
                        tempDebtor.days30 = tempDebtor.days30 + debtor.days30;
                        tempDebtor.days60 = tempDebtor.days60 + debtor.days60;
                        tempDebtor.days90 = tempDebtor.days90 + debtor.days90;
                        tempDebtor.days120 = tempDebtor.days120 + debtor.days120;
                        tempDebtor.balance = tempDebtor.balance + debtor.balance;
                        // debtorAgeing is a struct, so tempDebtor is a copy; writing it back is
                        // what updates the list.
                        debtors[d] = tempDebtor;
                        break;
                    }
                }
                // An unmatched row becomes a new entry and keeps its own descriptive fields.
                if (!addNew)
                    debtors.Add(debtor);
            }


            // Close the reader and the database connection 
            rdr.Close();
            SQLconn.Close();
        }


        /// <summary>
        /// Appends the account's account-level payments to mDebtorPayments as Pay entries in
        /// BankDate order; failures close the connection and are rethrown wrapped.
        /// </summary>
        private void loadPayments(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();

            try
            {
                string statement = "SELECT ";
                statement += "SdTransactions.TransactionID,";
                // Payments are dated by BankDate, which is read without a null check, so a null
                // bank date fails the whole load.
                statement += "SdTransactions.BankDate,";
                statement += "SdTransactions.Comments,";
                statement += "SdTransactions.Amount,";
                statement += "SdTransactions.ReservationID ";
                statement += "FROM SdTransactions WHERE SdTransactions.AccountID=" + accountID;
                // Drops payments tied to an unallocated non-cancelled invoice link; allocated
                // payments stay in the list, as they do in paymentsSQL.
                statement += " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") ORDER BY BankDate";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    DebtorTrans debtorTran = initDebtorTrans();
                    debtorTran.mTransactionID = SdlDB.SQLGetId(rdr, 0);
                    debtorTran.mDate = rdr.GetDateTime(1);
                    debtorTran.mDescription = SdlDB.SQLGetString(rdr, 2);
                    debtorTran.mAmount = SdlDB.SQLGetDecimal(rdr, 3);
                    debtorTran.mReservationID = SdlDB.SQLGetId(rdr, 4);
                    debtorTran.mType = TransType.Pay;

                    addPaymentToArray(debtorTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load payments", exp);
            }
        }

        /// <summary>
        /// Appends to mPaymentAllocations each allocated payment link on the account's
        /// non-cancelled invoices, keeping the link's invoice ID and amount rather than the
        /// transaction's. The query has no ORDER BY, so entries come in whatever order the database
        /// returns.
        /// </summary>
        private void loadPaymentAllocations(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();
            try
            {
                string statement = "SELECT";
                statement += " SxInvoiceTransaction.TransactionID,";
                statement += " SxInvoiceTransaction.InvoiceID,";
                statement += " SxInvoiceTransaction.Amount,";
                statement += " SdTransactions.Comments ";
                // Same conditions as allocationsSQL for one account, without date bounds.
                statement += "FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.AccountID=" + accountID + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.PaymentTypeID IS NOT NULL OR  (SdTransactions.ExpenseTypeID IS NOT NULL)) AND IsAllocated=" + SdlDB.SQLBoolean(true) + " AND SdInvoices.AccountID=" + accountID + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true);
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    DebtorTrans debtorTran = initDebtorTrans();
                    debtorTran.mTransactionID = SdlDB.SQLGetId(rdr, 0);
                    // No date column is selected, so every allocation gets DateTime.MinValue in
                    // place of the default current time.
                    debtorTran.mDate = System.DateTime.MinValue;
                    debtorTran.mDescription = SdlDB.SQLGetString(rdr, 3);
                    // Columns are read out of SELECT order: 2 is the link amount, 1 the invoice ID
                    // and 3 the transaction comments.
                    debtorTran.mAmount = SdlDB.SQLGetDecimal(rdr, 2);
                    debtorTran.mInvoiceID = SdlDB.SQLGetId(rdr, 1);
                    debtorTran.mType = TransType.Pay;

                    addPaymentAllocationToArray(debtorTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load payments", exp);
            }
        }

        /// <summary>
        /// Appends account-level expenses to mDebtorExpenses in DateEffective order, with the same
        /// invoice-link exclusion as payments.
        /// </summary>
        private void loadExpenses(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();

            try
            {
                string statement = "SELECT ";
                statement += "SdTransactions.TransactionID,";
                statement += "SdTransactions.DateEffective,";
                statement += "SdTransactions.Comments,";
                statement += "SdTransactions.Amount,";
                statement += "SdTransactions.ReservationID,";
                statement += "SdTransactions.CreditNotePaid ";
                statement += "FROM SdTransactions WHERE SdTransactions.AccountID=" + accountID;
                statement += " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") ORDER BY DateEffective";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    DebtorTrans debtorTran = initDebtorTrans();
                    debtorTran.mTransactionID = SdlDB.SQLGetId(rdr, 0);
                    debtorTran.mDate = rdr.GetDateTime(1);
                    debtorTran.mDescription = SdlDB.SQLGetString(rdr, 2);
                    debtorTran.mAmount = SdlDB.SQLGetDecimal(rdr, 3);
                    debtorTran.mReservationID = SdlDB.SQLGetId(rdr, 4);
                    // GetBoolean throws on a null CreditNotePaid, which ends the load with the
                    // wrapped exception.
                    debtorTran.mCreditNotePaid = rdr.GetBoolean(5);
                    debtorTran.mType = TransType.Expense;

                    addExpenseToArray(debtorTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load expenses", exp);
            }
        }

        /// <summary>
        /// Appends the account's reservation-linked commission rows to mDebtorCommisionsPaid,
        /// ordered by transaction ID. CommissionOwing and CommissionAdjust rows are always
        /// included, and CommissionDeducted rows only when CommissionPaid is true. Rows on
        /// unallocated invoice links are excluded.
        /// </summary>
        private void loadCommsPaid(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();

            try
            {
                string statement = "SELECT ";
                statement += "SdTransactions.DateEffective,";
                // The paid date is the DateCreated of the transaction whose Comm_TransactionID
                // points back at this one.
                statement += "(SELECT p.DateCreated FROM SdTransactions AS p WHERE p.Comm_TransactionID=SdTransactions.TransactionID),";
                statement += "SdTransactions.Comments,";
                statement += "SdTransactions.Amount,";
                statement += "SdTransactions.CommissionPaid ";
                statement += "FROM SdTransactions WHERE SdTransactions.AccountID=" + accountID;
                statement += " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.ExpenseTypeID = " + (int)EditDebtors.DepAdjustments.CommissionOwing + " OR SdTransactions.ExpenseTypeID = " + (int)EditDebtors.DepAdjustments.CommissionAdjust + " OR (SdTransactions.ExpenseTypeID = " + (int)EditDebtors.DepAdjustments.CommissionDeducted + " AND CommissionPaid=" + SdlDB.SQLBoolean(true) + ")) AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(false) + ") ORDER BY SdTransactions.TransactionID";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    // Declared without new, so the compiler requires every field to be assigned
                    // before the struct is passed on; any field added to DebtorCommTrans must be
                    // set here too.
                    DebtorCommTrans debtorTran;
                    debtorTran.mDate = rdr.GetDateTime(0);
                    // With no such transaction, the paid date falls back to today's date with no
                    // time part.
                    debtorTran.mDatePaid = rdr.IsDBNull(1) ? System.DateTime.Today : rdr.GetDateTime(1);
                    debtorTran.mDescription = SdlDB.SQLGetString(rdr, 2);
                    debtorTran.mAmount = SdlDB.SQLGetDecimal(rdr, 3);
                    debtorTran.mIsPaid = rdr.GetBoolean(4);

                    addCommsPaidToArray(debtorTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load expenses", exp);
            }
        }

        /// <summary>
        /// Replaces mDepositTrans with the deposits on the account's reservations that are dated
        /// today or later and are not on any non-cancelled invoice link. Each row gets type Pay,
        /// the reservation ID and status, and the contact's name. Failures close the connection and
        /// are rethrown wrapped.
        /// </summary>
        public void loadDepositTransactions(int accountID)
        {
            OleDbConnection conn = SdlDB.newConnection();

            // Cleared before the query, so a repeat call rebuilds the list instead of appending to
            // it, and a failed call leaves it null or partly filled.
            mDepositTrans = null;
            try
            {
                string statement = "SELECT ";
                statement += "SdTransactions.TransactionID,";
                statement += "SdTransactions.DateEffective,";
                statement += "SdTransactions.Comments,";
                statement += "SdTransactions.Amount,";
                statement += "SdTransactions.PaymentTypeID,";
                statement += "SdReservations.ReservationID,";
                statement += "SdReservations.ReservationStatusID,";
                statement += "SdContacts.Firstname,";
                statement += "SdContacts.Lastname ";
                // The inner joins drop deposits whose reservation or contact row is missing.
                // Grouping by every selected column returns each distinct combination once.
                statement += "FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID INNER JOIN SdContacts ON SdReservations.ContactID=SdContacts.ContactID WHERE SdTransactions.AccountID=" + accountID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.IsDeposit=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.DateEffective>=? AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") GROUP BY SdReservations.ReservationID,SdTransactions.DateEffective,SdTransactions.TransactionID,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.PaymentTypeID,SdReservations.ReservationStatusID,SdContacts.Firstname,SdContacts.Lastname";
                OleDbCommand myCommand = new OleDbCommand(statement, conn);
                // Bound to today's date at midnight, so deposits effective earlier today still
                // count.
                myCommand.Parameters.Add("Date", OleDbType.Date).Value = System.DateTime.Now.Date;
                conn.Open();
                OleDbDataReader rdr = myCommand.ExecuteReader();

                while (rdr.Read())
                {
                    ResTrans resTran = initResTrans();
                    resTran.mTransactionID = SdlDB.SQLGetId(rdr, 0);
                    resTran.mDate = rdr.GetDateTime(1);
                    resTran.mDescription = SdlDB.SQLGetString(rdr, 2);
                    resTran.mAmount = SdlDB.SQLGetDecimal(rdr, 3);
                    resTran.mType = TransType.Pay;
                    resTran.mReservationID = SdlDB.SQLGetId(rdr, 5);
                    resTran.mResStatusID = SdlDB.SQLGetId(rdr, 6);
                    // The contact name is the first name, a space, then the last name.
                    resTran.mResDetails = SdlDB.SQLGetString(rdr, 7) + " " + SdlDB.SQLGetString(rdr, 8);

                    addResDepositToArray(resTran);
                }

                rdr.Close();
                conn.Close();
            }
            catch (Exception exp)
            {
                conn.Close();
                throw new Exception("Could not load transactions", exp);
            }
        }


        /// <summary>
        /// Appends by allocating a new array one element longer and copying every existing element,
        /// so the array length always equals the number of items added and there are no spare
        /// slots. A null array becomes a one-element array, and ref lets the caller's variable
        /// receive the replacement.
        /// </summary>
        private static void addInvoiceToArray(ref DebtorInvoice[] invoiceArray, DebtorInvoice invoice)
        {
            if (invoiceArray == null)
            {
                invoiceArray = new DebtorInvoice[1];
                invoiceArray[0] = invoice;
            }
            else
            {
                DebtorInvoice[] tmpInvoiceArray = new DebtorInvoice[invoiceArray.Length + 1];
                for (int i = 0; i < invoiceArray.Length; i++)
                {
                    tmpInvoiceArray[i] = invoiceArray[i];
                }
                tmpInvoiceArray[invoiceArray.Length] = invoice;
                invoiceArray = tmpInvoiceArray;
            }
        }

        /// <summary>
        /// Same grow-by-one append as addInvoiceToArray, applied to the mDebtorTrans field.
        /// </summary>
        private void addTransToArray(DebtorTrans trans)
        {
            if (mDebtorTrans == null)
            {
                mDebtorTrans = new DebtorTrans[1];
                mDebtorTrans[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mDebtorTrans.Length + 1];
                for (int i = 0; i < mDebtorTrans.Length; i++)
                {
                    tmpTransArray[i] = mDebtorTrans[i];
                }
                tmpTransArray[mDebtorTrans.Length] = trans;
                mDebtorTrans = tmpTransArray;
            }
        }

        private void addInvRefundToArray(DebtorTrans trans)
        {
            if (mInvoiceRefunds == null)
            {
                mInvoiceRefunds = new DebtorTrans[1];
                mInvoiceRefunds[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mInvoiceRefunds.Length + 1];
                for (int i = 0; i < mInvoiceRefunds.Length; i++)
                {
                    tmpTransArray[i] = mInvoiceRefunds[i];
                }
                tmpTransArray[mInvoiceRefunds.Length] = trans;
                mInvoiceRefunds = tmpTransArray;
            }
        }

        /// <summary>
        /// Grow-by-one append onto mDebtorPayments; a null field becomes a one-element array.
        /// </summary>
        private void addPaymentToArray(DebtorTrans trans)
        {
            if (mDebtorPayments == null)
            {
                mDebtorPayments = new DebtorTrans[1];
                mDebtorPayments[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mDebtorPayments.Length + 1];
                for (int i = 0; i < mDebtorPayments.Length; i++)
                {
                    tmpTransArray[i] = mDebtorPayments[i];
                }
                tmpTransArray[mDebtorPayments.Length] = trans;
                mDebtorPayments = tmpTransArray;
            }
        }

        /// <summary>
        /// Grow-by-one append onto mPaymentAllocations; a null field becomes a one-element array.
        /// </summary>
        private void addPaymentAllocationToArray(DebtorTrans trans)
        {
            if (mPaymentAllocations == null)
            {
                mPaymentAllocations = new DebtorTrans[1];
                mPaymentAllocations[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mPaymentAllocations.Length + 1];
                for (int i = 0; i < mPaymentAllocations.Length; i++)
                {
                    tmpTransArray[i] = mPaymentAllocations[i];
                }
                tmpTransArray[mPaymentAllocations.Length] = trans;
                mPaymentAllocations = tmpTransArray;
            }
        }

        private void addPaymentRefundsToArray(DebtorTrans trans)
        {
            if (mPaymentRefunds == null)
            {
                mPaymentRefunds = new DebtorTrans[1];
                mPaymentRefunds[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mPaymentRefunds.Length + 1];
                for (int i = 0; i < mPaymentRefunds.Length; i++)
                {
                    tmpTransArray[i] = mPaymentRefunds[i];
                }
                tmpTransArray[mPaymentRefunds.Length] = trans;
                mPaymentRefunds = tmpTransArray;
            }
        }

        /// <summary>
        /// Grow-by-one append onto mDebtorExpenses; a null field becomes a one-element array.
        /// </summary>
        private void addExpenseToArray(DebtorTrans trans)
        {
            if (mDebtorExpenses == null)
            {
                mDebtorExpenses = new DebtorTrans[1];
                mDebtorExpenses[0] = trans;
            }
            else
            {
                DebtorTrans[] tmpTransArray = new DebtorTrans[mDebtorExpenses.Length + 1];
                for (int i = 0; i < mDebtorExpenses.Length; i++)
                {
                    tmpTransArray[i] = mDebtorExpenses[i];
                }
                tmpTransArray[mDebtorExpenses.Length] = trans;
                mDebtorExpenses = tmpTransArray;
            }
        }

        /// <summary>
        /// Grow-by-one append onto mDebtorCommisionsPaid; a null field becomes a one-element array.
        /// </summary>
        private void addCommsPaidToArray(DebtorCommTrans trans)
        {
            if (mDebtorCommisionsPaid == null)
            {
                mDebtorCommisionsPaid = new DebtorCommTrans[1];
                mDebtorCommisionsPaid[0] = trans;
            }
            else
            {
                DebtorCommTrans[] tmpTransArray = new DebtorCommTrans[mDebtorCommisionsPaid.Length + 1];
                for (int i = 0; i < mDebtorCommisionsPaid.Length; i++)
                {
                    tmpTransArray[i] = mDebtorCommisionsPaid[i];
                }
                tmpTransArray[mDebtorCommisionsPaid.Length] = trans;
                mDebtorCommisionsPaid = tmpTransArray;
            }
        }

        /// <summary>
        /// Grow-by-one append onto mDepositTrans; loadDepositTransactions nulls the field first, so
        /// each load starts a new array here.
        /// </summary>
        private void addResDepositToArray(ResTrans trans)
        {
            if (mDepositTrans == null)
            {
                mDepositTrans = new ResTrans[1];
                mDepositTrans[0] = trans;
            }
            else
            {
                ResTrans[] tmpTransArray = new ResTrans[mDepositTrans.Length + 1];
                for (int i = 0; i < mDepositTrans.Length; i++)
                {
                    tmpTransArray[i] = mDepositTrans[i];
                }
                tmpTransArray[mDepositTrans.Length] = trans;
                mDepositTrans = tmpTransArray;
            }
        }


    }
}
