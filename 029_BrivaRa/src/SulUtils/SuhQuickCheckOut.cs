using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Check-out (right 303): the guests in house who are due to leave by a day (today unless another is
    /// picked), with what they owe. Check out checks the selected ones out; a guest whose folio does not
    /// balance may only be made Active Out. A double-click opens the reservation.
    /// </summary>
    public class SuhQuickCheckOut : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private DateTimePicker DayPicker;

        public SuhQuickCheckOut()
            : base("Check-out", 303, ResColumns("Balance|90"))
        {
            DayPicker = AddDateFilter("Leaving by", DateTime.Today);
            DayPicker.ValueChanged += delegate { RefreshList(); };
            List.MultiSelect = true;
            AddButton("Check out", new EventHandler(CheckOutButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query(ResSelect(",R.BalanceGuest,R.BalanceCompany")
                                 + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND R.ReservationStatusID=2 AND R.DateDepart<@Next ORDER BY R.DateDepart,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID, "@Next", DayPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, SdlDB.SQLGetDecimal(dr["BalanceGuest"]) + SdlDB.SQLGetDecimal(dr["BalanceCompany"]));
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
            RefreshList();
        }

        private void CheckOutButton_Click(object sender, EventArgs e)
        {
            foreach (int id in SelectedIDs)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(id);
                if (res == null || res.ReservationStatusID != 2) continue;
                decimal balance = res.BalanceGuest + res.BalanceCompany;
                if (balance != 0)
                {
                    if (MessageBox.Show(this, "Folio " + id + " has a " + (balance > 0 ? "balance outstanding" : "credit balance") + " of " + balance.ToString("0.00")
                                        + ": the guest cannot be checked out.\nChange the status to Active Out?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        continue;
                    res.ReservationStatusID = 4;
                }
                else res.ReservationStatusID = 3;
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                    MessageBox.Show(this, "Reservation " + id + " could not be checked out.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (callerRefreshFunc != null) callerRefreshFunc();
            RefreshList();
        }
    }
}
