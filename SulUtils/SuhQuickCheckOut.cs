/*
 * Lists the active venue's in-house reservations (status 2) that depart before the end of the
 * picked day, with guest and company balances summed, and checks out the selected ones. Each
 * selected reservation is reloaded and saved with status 3 when its balances sum to zero, or 4
 * otherwise. Save failures and non-zero balances are reported in the message label. After the
 * loop, the static refresh event lets a host redraw, then the list reloads.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Check-out (right 303): the guests in house who are due to leave by a day (today unless another is
    /// picked), with what they owe. Check out checks the selected ones out, save a guest whose folio does
    /// not balance, who is made Active Out instead. A double-click opens the reservation.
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
            // There is no lower bound on DateDepart, so overdue stays also show: picking day D
            // sets @Next to midnight after D, which includes a stay that was due out two days
            // earlier.
            DataTable dt = Query(ResSelect(",R.BalanceGuest,R.BalanceCompany")
                                 + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND R.ReservationStatusID=2 AND R.DateDepart<@Next ORDER BY R.DateDepart,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID, "@Next", DayPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, SdlDB.SQLGetDecimal(dr["BalanceGuest"]) + SdlDB.SQLGetDecimal(dr["BalanceCompany"]));
        }

        protected override void OpenItem(int pID)
        {
            // The list reloads after the host's handler returns, because the opened reservation
            // may have changed status.
            if (callerClickFunc != null) callerClickFunc(pID);
            RefreshList();
        }

        private void CheckOutButton_Click(object sender, EventArgs e)
        {
            Message.Text = "";
            foreach (int id in SelectedIDs)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(id);
                // The reservation is reloaded so that one checked out since the list loaded is
                // skipped silently instead of saved again.
                if (res == null || res.ReservationStatusID != 2) continue;
                decimal balance = res.BalanceGuest + res.BalanceCompany;
                // Guest 150.00 and company -150.00 sum to 0, giving status 3. Guest 20.00 alone
                // gives status 4 and a "balance of 20.00" note; a negative sum is reported as a
                // credit.
                res.ReservationStatusID = balance == 0 ? 3 : 4;
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                    Message.Text += "Reservation " + id + " could not be checked out. ";
                else if (balance != 0)
                    Message.Text += "Folio " + id + " has a " + (balance > 0 ? "balance" : "credit") + " of " + balance.ToString("0.00") + ": made Active Out. ";
            }
            // The event is static, so every subscriber is called, whichever window subscribed.
            if (callerRefreshFunc != null) callerRefreshFunc();
            RefreshList();
        }
    }
}
