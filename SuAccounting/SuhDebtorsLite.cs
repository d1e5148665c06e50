/*
 * Lists active debtor accounts that match a search, with each balance split into age buckets, and
 * books payments received against the selected account. loadDebtors rebuilds the grid from one
 * joined query, and every action finds its account through selectedAccountID. After a payment, and
 * after the reservation debtors dialog closes, callerRefreshFunc is raised so subscribers can
 * refresh. Details reloads the list when its dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SuAccounting
{
    /// <summary>
    /// The debtor accounts with what each owes, aged by month (current, 30, 60, 90 days and more). A payment
    /// received is booked on the selected account; Details opens its transactions, Statement makes its statement,
    /// and Reservations lists the guests who owe on their reservations.
    /// </summary>
    public class SuhDebtorsLite : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        /// <summary>
        /// The event is static, so one subscription covers every instance of this form.
        /// </summary>
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private TextBox SearchTextBox;
        private CheckBox OwingCheckBox;
        private DataGridView DebtorsGrid;
        private NumericUpDown AmountUpDown;
        private ComboBox PaymentTypeList;
        private TextBox ReferenceTextBox;
        private Label MessageLabel;

        public SuhDebtorsLite()
        {
            InitializeComponent();
            loadDebtors();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Debtors", 800, 500);
            ScreenData.Label(this, "Search", 12, 12, 50);
            SearchTextBox = ScreenData.Add(this, new TextBox(), 65, 12, 200);
            OwingCheckBox = ScreenData.Add(this, new CheckBox(), 280, 12, 160);
            OwingCheckBox.Text = "Only accounts that owe";
            ScreenData.Button(this, "Show", 450, 10, (s, e) => loadDebtors());
            DebtorsGrid = ScreenData.Grid(this, 12, 45, 776, 340);
            DebtorsGrid.CellDoubleClick += (s, e) => DetailsButton_Click(s, e);
            Panel payment = new Panel();
            payment.SetBounds(12, 392, 776, 70);
            payment.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(payment);
            ScreenData.Label(payment, "Payment", 0, 2, 60);
            AmountUpDown = ScreenData.Add(payment, new NumericUpDown(), 62, 2, 100);
            AmountUpDown.DecimalPlaces = 2;
            AmountUpDown.Maximum = 100000000;
            PaymentTypeList = ScreenData.List(payment, 170, 2, 140);
            ScreenData.Label(payment, "Reference", 320, 2, 65);
            ReferenceTextBox = ScreenData.Add(payment, new TextBox(), 388, 2, 160);
            ScreenData.Button(payment, "Receive", 556, 0, ReceiveButton_Click);
            MessageLabel = ScreenData.Label(payment, "", 0, 36, 770);
            ScreenData.Fill(PaymentTypeList, SdlCache.Payments.Where(p => p.IsActive).Select(p => new KeyValuePair<int, string>(p.PaymentTypeID, p.Name)));
            int x = 12;
            foreach (KeyValuePair<string, EventHandler> b in new Dictionary<string, EventHandler> {
                { "Details", DetailsButton_Click }, { "Statement", StatementButton_Click }, { "Reservations", ReservationsButton_Click } })
            {
                ScreenData.Button(this, b.Key, x, 466, b.Value).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                x += 96;
            }
            ScreenData.Button(this, "Close", 698, 466, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadDebtors()
        {
            // The LEFT JOIN gives one row per uncancelled transaction, or a single row with null
            // transaction columns for an account that has none. An empty search becomes "%%",
            // which matches every account.
            DataTable rows = ScreenData.Table("SELECT A.AccountID, A.AccountNumber, A.Name, T.Amount, T.DateEffective FROM SdAccounts A " +
                "LEFT JOIN SdTransactions T ON T.AccountID=A.AccountID AND T.Cancel_TransactionID IS NULL " +
                "WHERE A.IsActive=1 AND A.IsDebtor=1 AND (A.Name LIKE @Search OR A.AccountNumber LIKE @Search) ORDER BY A.Name",
                "@Search", "%" + SearchTextBox.Text.Trim() + "%");
            DataTable table = new DataTable();
            table.Columns.Add("AccountID", typeof(int));
            table.Columns.Add("Account", typeof(string));
            table.Columns.Add("Name", typeof(string));
            foreach (string c in new[] { "Balance", "Current", "30 days", "60 days", "90 days +" }) table.Columns.Add(c, typeof(decimal));
            foreach (IGrouping<int, DataRow> account in rows.Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetId(r["AccountID"])))
            {
                // due[0] is the whole balance, and due[1] to due[4] are current, 30, 60 and 90+
                // days.
                decimal[] due = new decimal[5];
                foreach (DataRow r in account)
                {
                    decimal amount = SdlDB.SQLGetDecimal(r["Amount"]);
                    DateTime date = SdlDB.SQLGetDateTime(r["DateEffective"]);
                    int months = 0;
                    while (months < 3 && date <= DateTime.Today.AddMonths(-(months + 1))) months++;
                    due[0] += amount;
                    due[months + 1] += amount;
                }
                // The owing filter is applied after the sums, so accounts at zero or in credit are
                // skipped only when the box is ticked.
                if (OwingCheckBox.Checked && due[0] <= 0) continue;
                DataRow first = account.First();
                table.Rows.Add(account.Key, SdlDB.SQLGetString(first["AccountNumber"]), SdlDB.SQLGetString(first["Name"]), due[0], due[1], due[2], due[3], due[4]);
            }
            DebtorsGrid.DataSource = table;
            // The total is net across the shown accounts, so accounts in credit reduce it.
            MessageLabel.Text = table.Rows.Count + " accounts owe " + SdlCache.GetCurrencyString(table.Rows.Cast<DataRow>().Sum(r => (decimal)r["Balance"]));
        }

        private int selectedAccountID()
        {
            object id = ScreenData.Selected(DebtorsGrid, "AccountID");
            if (id == null) MessageLabel.Text = "Choose an account.";
            // Returns -1 when nothing is selected and sets the message here, so callers only need
            // to return.
            return id == null ? -1 : (int)id;
        }

        private void ReceiveButton_Click(object sender, EventArgs e)
        {
            int accountID = selectedAccountID();
            if (accountID <= 0) return;
            if (AmountUpDown.Value <= 0 || ScreenData.Id(PaymentTypeList) < 0)
            {
                MessageLabel.Text = "Enter the amount received and how it was paid.";
                return;
            }
            BrameviaTransaction payment = SdlDB.DBServer.LoadTransaction(TransactionTypes.Credit);
            payment.AccountID = accountID;
            // ReservationID -1 books the payment on the account alone.
            payment.ReservationID = -1;
            // Payments are stored negative, which is what lowers the balances summed in
            // loadDebtors.
            payment.Amount = -AmountUpDown.Value;
            payment.PaymentTypeID = ScreenData.Id(PaymentTypeList);
            payment.Comments = ReferenceTextBox.Text.Trim() == "" ? "Payment received" : ReferenceTextBox.Text.Trim();
            payment.DateEffective = DateTime.Now;
            payment.UserID = SdlCache.ActiveUserID;
            if (!SdlDB.DBServer.SaveNewTransaction(ref payment, -1, -1, -1, -1, false, SdlCache.ActiveUserID))
            {
                MessageLabel.Text = "The payment was not saved.";
                return;
            }
            // The inputs are cleared only after a successful save, so a failed entry stays on
            // screen to try again.
            AmountUpDown.Value = 0;
            ReferenceTextBox.Text = "";
            loadDebtors();
            if (callerRefreshFunc != null) callerRefreshFunc();
        }

        private void DetailsButton_Click(object sender, EventArgs e)
        {
            int accountID = selectedAccountID();
            if (accountID <= 0) return;
            using (SuhDebtorDetails details = new SuhDebtorDetails(accountID)) details.ShowDialog(this);
            loadDebtors();
        }

        private void StatementButton_Click(object sender, EventArgs e)
        {
            int accountID = selectedAccountID();
            // DateTime.MinValue asks for a statement of all the account's transactions, and the
            // result message is shown.
            if (accountID > 0) MessageLabel.Text = SuhDebtorDetails.MakeStatement(accountID, DateTime.MinValue, DateTime.Today);
        }

        private void ReservationsButton_Click(object sender, EventArgs e)
        {
            using (SuhReservationDebtors debtors = new SuhReservationDebtors()) debtors.ShowDialog(this);
            if (callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
