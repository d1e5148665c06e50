/*
 * Lists reservations by arrival day through the shared list form and lets staff change their
 * no-show state for several at once. LoadList fills the list with one query limited by the two
 * date pickers. Each button loads every selected reservation from the server, changes it and saves
 * it one at a time, then raises the static refresh event and reloads the list. A double-click goes
 * to the static click event, so the class-level subscriber opens the reservation.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// No-shows (right 306): the reservations due to arrive between two days that are recorded as no-shows, or
    /// were due by today and have not arrived. No-show marks the selected guests as no-shows (the NoShow flag and
    /// the no-show status, which the arrivals and availability leave out; a Booking.com stay is reported to it);
    /// Reinstate puts the selected no-shows back as expected guests; both have the chart redrawn. A double-click opens
    /// the reservation, where a no-show is charged or cancelled.
    /// </summary>
    public class SuhNoShow : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        /// <summary>
        /// Static, so every instance raises the same subscribers; with none attached a double-click
        /// does nothing.
        /// </summary>
        public static event doubleClickFunc callerClickFunc;
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        /// <summary>
        /// Marking sets this status, and reinstating turns only this status back to 0.
        /// </summary>
        private const int cNoShowStatus = 8;

        public SuhNoShow()
            : base("No-shows", 306, ResColumns("Status|90", "Deposit|80", "Balance|80"))
        {
            FromPicker = AddDateFilter("Arriving from", DateTime.Today.AddDays(-30));
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton();
            List.MultiSelect = true;
            AddButton("Reinstate", new EventHandler(ReinstateButton_Click));
            AddButton("No-show", new EventHandler(NoShowButton_Click));
        }

        protected override void LoadList()
        {
            // The no-show test sits in one bracket, so the arrival range applies to both cases.
            // Adding a day makes the To day inclusive: To on the 10th queries DateArrival before
            // the 11th.
            DataTable dt = Query(ResSelect(",R.NoShow,R.DepositAmount,R.BalanceGuest,R.BalanceCompany") + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND (R.NoShow=1"
                                 + " OR ((R.NoShow IS NULL OR R.NoShow=0) AND R.ContactID>0 AND R.ReservationStatusID IN (0,1) AND R.DateArrival<@Tomorrow))"
                                 + " AND R.DateArrival>=@From AND R.DateArrival<@To ORDER BY R.DateArrival,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID, "@Tomorrow", DateTime.Today.AddDays(1), "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            // The balance shown is the guest and company balances added together, so 100 and 250
            // show as 350.
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, SdlDB.SQLGetBoolean(dr["NoShow"]) ? "No-show" : StatusName(SdlDB.SQLGetZeroId(dr["ReservationStatusID"])),
                          SdlDB.SQLGetDecimal(dr["DepositAmount"]), SdlDB.SQLGetDecimal(dr["BalanceGuest"]) + SdlDB.SQLGetDecimal(dr["BalanceCompany"]));
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }

        private void NoShowButton_Click(object sender, EventArgs e)
        {
            // Cleared so the message holds only this click's failures, with one sentence added for
            // each reservation.
            Message.Text = "";
            foreach (int id in SelectedIDs)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(id);
                // Only reservations with status 0 or 1 that are not yet flagged are changed; the
                // others are skipped without a message.
                if (res == null || res.NoShow || res.ReservationStatusID > 1) continue;
                res.NoShow = true;
                res.ReservationStatusID = cNoShowStatus;
                // The Booking.com report is sent only after a successful save, and only when the
                // server allows that report.
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                    Message.Text += "Reservation " + id + " could not be marked a no-show. ";
                else if (res.ChannelID == (int)SdlConstants.Channels.Booking && SdlDB.DBServer.CanReportToBookingCom(res, BookingComReportType.NoShow, DateTime.MinValue))
                    SdlDB.DBServer.ReportToBookingCom(res, BookingComReportType.NoShow, false);
            }
            // The chart is redrawn before the list reloads, even when some saves failed.
            if (callerRefreshFunc != null) callerRefreshFunc();
            RefreshList();
        }

        private void ReinstateButton_Click(object sender, EventArgs e)
        {
            Message.Text = "";
            foreach (int id in SelectedIDs)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(id);
                if (res == null || !res.NoShow) continue;
                res.NoShow = false;
                // Any other status is kept; only the flag is cleared.
                if (res.ReservationStatusID == cNoShowStatus) res.ReservationStatusID = 0;
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                    Message.Text += "Reservation " + id + " could not be reinstated. ";
            }
            if (callerRefreshFunc != null) callerRefreshFunc();
            RefreshList();
        }
    }
}
