using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// No-shows (right 306): the reservations recorded as no-shows that were due to arrive between two days.
    /// Reinstate puts the selected ones back as expected guests; a double-click opens the reservation, where a
    /// no-show is charged or cancelled.
    /// </summary>
    public class SuhNoShow : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;

        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;

        public SuhNoShow()
            : base("No-shows", 306, ResColumns("Deposit|80", "Balance|80"))
        {
            FromPicker = AddDateFilter("Arriving from", DateTime.Today.AddDays(-30));
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton();
            AddButton("Reinstate", new EventHandler(ReinstateButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query(ResSelect(",R.DepositAmount,R.BalanceGuest,R.BalanceCompany") + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND R.NoShow=1"
                                 + " AND R.DateArrival>=@From AND R.DateArrival<@To ORDER BY R.DateArrival,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, SdlDB.SQLGetDecimal(dr["DepositAmount"]), SdlDB.SQLGetDecimal(dr["BalanceGuest"]) + SdlDB.SQLGetDecimal(dr["BalanceCompany"]));
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }

        private void ReinstateButton_Click(object sender, EventArgs e)
        {
            BrameviaReservation res = SelectedID > 0 ? SdlDB.DBServer.LoadReservation1(SelectedID) : null;
            if (res == null) return;
            res.NoShow = false;
            Message.Text = SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID) ? "" : "Reservation " + res.ReservationID + " could not be reinstated.";
            RefreshList();
        }
    }
}
