using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// The commission owed to agents on stays that are over or cancelled: the commission transactions not yet paid,
    /// for one agent's account or all (-1). Pay books against each selected one an equal and opposite transaction on
    /// the agent's account (a write-off when so marked), with the reference, and marks both paid.
    /// </summary>
    public class SuhPayCommissionForm : FormTemplate
    {
        private static readonly int[] mCommissions = { (int)ExpenseTypeConsts.ReservationCommission, (int)ExpenseTypeConsts.ConferenceCommission };
        private ComboBox AgentList;
        private DataGridView CommissionGrid;
        private TextBox ReferenceTextBox;
        private CheckBox WriteOffCheckBox;
        private Label MessageLabel;

        public SuhPayCommissionForm(int pAccountID)
        {
            InitializeComponent();
            ScreenData.Fill(AgentList, new[] { new KeyValuePair<int, string>(-1, "All agents") }.Concat(ScreenData.Table("SELECT DISTINCT A.AccountID, A.Name FROM SdAccounts A JOIN SdTransactions T ON T.AccountID=A.AccountID " +
                "WHERE T.ExpenseTypeID IN (" + string.Join(",", mCommissions) + ") ORDER BY A.Name").Rows.Cast<DataRow>().Select(r => new KeyValuePair<int, string>(SdlDB.SQLGetId(r[0]), SdlDB.SQLGetString(r[1])))));
            AgentList.SelectedValue = pAccountID;
            if (AgentList.SelectedIndex < 0) AgentList.SelectedIndex = 0;
            AgentList.SelectedIndexChanged += (s, e) => loadCommission();
            loadCommission();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Pay commission", 680, 460);
            ScreenData.Label(this, "Agent", 12, 12, 45);
            AgentList = ScreenData.List(this, 60, 12, 250);
            CommissionGrid = ScreenData.Grid(this, 12, 45, 656, 320);
            CommissionGrid.MultiSelect = true;
            ScreenData.Label(this, "Reference", 12, 376, 65).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ReferenceTextBox = ScreenData.Add(this, new TextBox(), 80, 376, 250);
            WriteOffCheckBox = ScreenData.Add(this, new CheckBox { Text = "Write off" }, 340, 376, 90);
            Button pay = ScreenData.Button(this, "Pay", 440, 374, PayButton_Click);
            foreach (Control c in new Control[] { ReferenceTextBox, WriteOffCheckBox, pay }) c.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 424, 550);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 578, 422, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadCommission()
        {
            int agent = ScreenData.Id(AgentList);
            DataTable table = ScreenData.Table("SELECT T.TransactionID, A.Name AS Agent, T.ReservationID AS Folio, T.DateEffective AS Date, T.Comments AS Description, T.Amount " +
                "FROM SdTransactions T JOIN SdAccounts A ON A.AccountID=T.AccountID JOIN SdReservations R ON R.ReservationID=T.ReservationID " +
                "WHERE T.ExpenseTypeID IN (" + string.Join(",", mCommissions) + ") AND ISNULL(T.CommissionPaid,0)=0 AND T.Cancel_TransactionID IS NULL AND T.Amount>0 " +
                "AND (R.DateDepart<=@Today OR R.CancelDate IS NOT NULL)" + (agent > 0 ? " AND T.AccountID=@AccountID" : "") + " ORDER BY A.Name, T.ReservationID",
                "@Today", DateTime.Today.AddDays(1), "@AccountID", agent);
            CommissionGrid.DataSource = table;
            MessageLabel.Text = table.Rows.Count + " commissions owed, " + SdlCache.GetCurrencyString(table.Rows.Cast<DataRow>().Sum(r => SdlDB.SQLGetDecimal(r["Amount"]))) + ".";
        }

        private void PayButton_Click(object sender, EventArgs e)
        {
            List<int> selected = CommissionGrid.SelectedRows.Cast<DataGridViewRow>().Concat(CommissionGrid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow))
                .Select(r => SdlDB.SQLGetId(((DataRowView)r.DataBoundItem)["TransactionID"])).Distinct().ToList();
            if (selected.Count == 0 || ReferenceTextBox.Text.Trim() == "") { MessageLabel.Text = "Select the commissions and give the payment's reference."; return; }
            decimal paid = 0;
            foreach (int transactionID in selected)
            {
                BrameviaTransaction commission = SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
                if (!SdlDB.DBServer.LoadTransaction1(ref commission, transactionID)) continue;
                BrameviaTransaction payment = SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
                payment.ExpenseTypeID = commission.ExpenseTypeID;
                payment.AccountID = commission.AccountID;
                payment.ReservationID = commission.ReservationID;
                payment.Amount = -commission.Amount;
                payment.Tax1 = -commission.Tax1;
                payment.Tax1ID = commission.Tax1ID;
                payment.DateEffective = DateTime.Today;
                payment.Comments = (WriteOffCheckBox.Checked ? "Commission written off: " : "Commission paid: ") + ReferenceTextBox.Text.Trim();
                payment.UserID = SdlCache.ActiveUserID;
                if (!SdlDB.DBServer.SaveNewTransaction(ref payment, -1, -1, -1, -1, false, SdlCache.ActiveUserID)) continue;
                ScreenData.Execute("UPDATE SdTransactions SET CommissionPaid=1, Comm_TransactionID=@PaymentID WHERE TransactionID=@TransactionID", "@PaymentID", payment.TransactionID, "@TransactionID", transactionID);
                ScreenData.Execute("UPDATE SdTransactions SET CommissionPaid=1, Comm_TransactionID=@TransactionID WHERE TransactionID=@PaymentID", "@PaymentID", payment.TransactionID, "@TransactionID", transactionID);
                paid += commission.Amount;
            }
            loadCommission();
            MessageLabel.Text = (WriteOffCheckBox.Checked ? "Written off " : "Paid ") + SdlCache.GetCurrencyString(paid) + ".";
        }
    }
}
