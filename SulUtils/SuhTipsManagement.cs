using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Gratuities management: the tips taken for staff members between two days (transactions naming the
    /// staff member in Tip_UserID; the negative payouts of tips are left out), with who took them, the amount
    /// and whether each is paid to the staff member, retained by the venue or still owed. Open, or a
    /// double-click, shows the tip in SuAccounting's SuhTipTrans, where it is paid out or retained.
    /// </summary>
    public class SuhTipsManagement : SulListForm
    {
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private CheckBox OwedCheckBox;

        public SuhTipsManagement()
            : base("Gratuities management", 0, "Date|120", "Staff member|140", "Taken by|140", "Comments|160", "Amount|80", "Status|80")
        {
            FromPicker = AddDateFilter("From", DateTime.Today.AddDays(-30));
            ToPicker = AddDateFilter("to", DateTime.Today);
            OwedCheckBox = AddFilter("", new CheckBox(), 100);
            OwedCheckBox.Text = "Owed only";
            AddRefreshButton();
            AddButton("Open", delegate { if (SelectedID > 0) OpenItem(SelectedID); });
        }

        protected override void LoadList()
        {
            DataTable dt = Query("SELECT TransactionID,DateEffective,Tip_UserID,UserID,Comments,Amount,TipPaid,TipPaid_TransactionID FROM SdTransactions"
                                 + " WHERE Tip_UserID>0 AND Amount>0 AND Cancel_TransactionID IS NULL AND DateEffective>=@From AND DateEffective<@To"
                                 + (OwedCheckBox.Checked ? " AND ISNULL(TipPaid,0)=0" : "") + " ORDER BY DateEffective,TransactionID",
                                 "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
                AddRow(SdlDB.SQLGetId(dr["TransactionID"]), dr["DateEffective"], SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(dr["Tip_UserID"])),
                       SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(dr["UserID"])), dr["Comments"], SdlDB.SQLGetDecimal(dr["Amount"]),
                       !SdlDB.SQLGetBoolean(dr["TipPaid"]) ? "Owed" : SdlDB.SQLGetId(dr["TipPaid_TransactionID"]) > 0 ? "Paid" : "Retained");
        }

        protected override void OpenItem(int pID)
        {
            new SuAccounting.SuhTipTrans(pID).ShowDialog(this);
            RefreshList();
        }
    }
}
