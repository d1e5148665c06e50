using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace SharedUtils
{
    public partial class SuhCashUpManagement
    {
        /// <summary>
        /// The cash-ups done between the two dates: number, user and time, for the chosen user
        /// and, for all users, only those holding transactions of the ticked sources (rooms, with
        /// the walk-in receipts as the cash-up report counts them, POS tables, conferences).
        /// </summary>
        private DataTable getCashUps(DateTime pFrom, DateTime pTo)
        {
            List<DBParam> lParams = new List<DBParam>
            {
                new DBParam { Name = "@FromDate", DBType = SqlDbType.DateTime, Value = pFrom.Date },
                new DBParam { Name = "@ToDate", DBType = SqlDbType.DateTime, Value = pTo.Date.AddDays(1) }
            };
            string sql = "SELECT DISTINCT CashUpNumber, UserID, DateCashedUp FROM SdTransactions WHERE CashUpNumber IS NOT NULL AND DateCashedUp >= @FromDate AND DateCashedUp < @ToDate";
            int lUserID = UsersComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)UsersComboBox.SelectedItem).mID : -1;
            if (lUserID > 0)
            {
                sql += " AND UserID=@UserID";
                lParams.Add(new DBParam { Name = "@UserID", DBType = SqlDbType.Int, Value = lUserID });
            }
            else if (!ShowAllCheckBox.Checked && SdlDB.CurrentApp != SdlDB.enApp.Conference && SdlDB.CurrentApp != SdlDB.enApp.Room)
            {
                List<string> lSources = new List<string>();
                if (AccomCheckBox.Checked) lSources.Add("(T.Conf_ReservationID IS NULL AND (T.ReservationID IS NOT NULL OR (T.PosTabID IS NULL AND T.AccountID IS NULL)))");
                if (POSCheckBox.Checked) lSources.Add("T.PosTabID IS NOT NULL");
                if (ConfCheckBox.Checked) lSources.Add("T.Conf_ReservationID IS NOT NULL");
                if (lSources.Count == 0) return new DataTable();
                sql += " AND CashUpNumber IN (SELECT T.CashUpNumber FROM SdTransactions T WHERE T.CashUpNumber IS NOT NULL AND T.DateCashedUp >= @FromDate AND T.DateCashedUp < @ToDate AND ("
                       + string.Join(" OR ", lSources) + "))";
            }
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql + " ORDER BY DateCashedUp", lParams));
            return dt ?? new DataTable();
        }

        /// <summary>
        /// Lists each day of the range with cash-ups, newest first, with the number of users who
        /// cashed up; the item's Tag is the day.
        /// </summary>
        private void loadCashUps()
        {
            if (mIgnore || !SdlDB.Active) return;
            DataTable dt = getCashUps(FromDateTimePicker.Value, ToDateTimePicker.Value);
            mShowUserIDs = dt.Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetId(r[1])).Distinct().ToList();
            CashUpListView.BeginUpdate();
            CashUpListView.Items.Clear();
            foreach (var day in dt.Rows.Cast<DataRow>().GroupBy(r => SdlDB.SQLGetDateTime(r[2]).Date).OrderByDescending(g => g.Key))
            {
                ListViewItem item = new ListViewItem(day.Key.ToString("dd/MM/yyyy")) { Tag = day.Key };
                item.SubItems.Add(day.Select(r => SdlDB.SQLGetId(r[1])).Distinct().Count().ToString());
                CashUpListView.Items.Add(item);
            }
            CashUpListView.EndUpdate();
            GenerateButton.Enabled = false;
        }

        /// <summary>
        /// Lists the cash-ups of the chosen day, one row a cash-up, with its figures in the
        /// columns' order (see CashUpFigures); the Tag is the cash-up number and user ID.
        /// </summary>
        private void loadPerUserCashUp()
        {
            DateTime lDay = (DateTime)CashUpListView.SelectedItems[0].Tag;
            UsersListView.BeginUpdate();
            UsersListView.Items.Clear();
            foreach (DataRow row in getCashUps(lDay, lDay).Rows)
            {
                int lCashUpID = SdlDB.SQLGetId(row[0]), lUserID = SdlDB.SQLGetId(row[1]);
                ListViewItem item = new ListViewItem(SdlCache.GetUserFirstLastName(lUserID)) { Tag = new KeyValuePair<int, int>(lCashUpID, lUserID) };
                item.SubItems.Add(lCashUpID.ToString());
                item.SubItems.Add(SdlDB.SQLGetDateTime(row[2]).ToString("HH:mm:ss"));
                foreach (decimal d in CashUpFigures(lCashUpID))
                    item.SubItems.Add(d.ToString("0.00"));
                UsersListView.Items.Add(item);
            }
            UsersListView.EndUpdate();
            UsersOpenButton.Enabled = false;
        }

        /// <summary>
        /// The figures of one cash-up: sales, postings (sales a POS table posted to a room or an
        /// account), expenses, revenue (those three), cash, credit card, transfer, other payments,
        /// payouts, gratuities, balance (revenue, payments and gratuities) and employee commissions.
        /// Payments are sorted by type as the cash-up report does.
        /// </summary>
        public static decimal[] CashUpFigures(int pCashUpID)
        {
            decimal[] figures = new decimal[12];
            List<int> lExpensePayments = SdlCache.GetExpensePayments().Trim('(', ')').Split(',').Select(int.Parse).ToList();
            int[] lCommissions = { (int)ExpenseTypeConsts.PosCommission, (int)ExpenseTypeConsts.ReservationCommission, (int)ExpenseTypeConsts.ConferenceCommission };
            string sql = "SELECT ProductID, LevyID, PosTabID, ReservationID, AccountID, ExpenseTypeID, PaymentTypeID, Amount FROM SdTransactions WHERE CashUpNumber=@CashUpNumber";
            List<DBParam> lParams = new List<DBParam> { new DBParam { Name = "@CashUpNumber", DBType = SqlDbType.Int, Value = pCashUpID } };
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, lParams));
            foreach (DataRow r in (dt ?? new DataTable()).Rows)
            {
                decimal amount = SdlDB.SQLGetDecimal(r[7]);
                int expense = SdlDB.SQLGetId(r[5]), payment = SdlDB.SQLGetId(r[6]);
                if (SdlDB.SQLGetId(r[0]) > 0 || SdlDB.SQLGetId(r[1]) > 0)
                    figures[SdlDB.SQLGetId(r[2]) > 0 && (SdlDB.SQLGetId(r[3]) > 0 || SdlDB.SQLGetId(r[4]) > 0) ? 1 : 0] += amount;
                else if (payment > 0 || (expense >= 0 && lExpensePayments.Contains(expense)))
                {
                    if (payment <= 0 && expense == 6) figures[6] += amount;
                    else if (payment == (int)PaymentMethod.Cash) figures[4] += amount;
                    else if (payment == (int)PaymentMethod.CreditCard) figures[5] += amount;
                    else if (payment == (int)PaymentMethod.PayOut) figures[8] += amount;
                    else if (payment == 4 || payment == 8 || payment == 9) figures[6] += amount;
                    else figures[7] += amount;
                }
                else if (expense == (int)ExpenseTypeConsts.Gratuity) figures[9] += amount;
                else if (lCommissions.Contains(expense)) figures[11] += amount;
                else if (expense >= 0) figures[2] += amount;
            }
            figures[3] = figures[0] + figures[1] + figures[2];
            figures[10] = figures[3] + figures[4] + figures[5] + figures[6] + figures[7] + figures[8] + figures[9];
            return figures;
        }
    }
}
