using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Check-in (right 302): the reservations due to arrive on a day (today unless another is picked) that are
    /// not yet in house (not the rooms held out of service or for an account, which have no guest); Check in sets the selected ones in house (and
    /// encodes their key cards on the venue's encoder, BelsaTro.CheckInGuestOnEncoder) and has the chart redrawn. A double-click
    /// opens the reservation.
    /// </summary>
    public class SuhQuickCheckIn : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private DateTimePicker DayPicker;

        public SuhQuickCheckIn()
            : base("Check-in", 302, ResColumns("Status|90"))
        {
            DayPicker = AddDateFilter("Arriving on", DateTime.Today);
            DayPicker.ValueChanged += delegate { RefreshList(); };
            List.MultiSelect = true;
            AddButton("Check in", new EventHandler(CheckInButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query(ResSelect("") + "WHERE R.VenueID=@VenueID AND R.IsActive=1 AND (R.NoShow IS NULL OR R.NoShow=0)"
                                 + " AND R.ContactID>0 AND R.ReservationStatusID IN (0,1) AND R.DateArrival>=@Day AND R.DateArrival<@Next ORDER BY R.DateArrival,R.ReservationID",
                                 "@VenueID", SdlCache.ActiveVenueID, "@Day", DayPicker.Value.Date, "@Next", DayPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, StatusName(SdlDB.SQLGetZeroId(dr["ReservationStatusID"])));
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
            RefreshList();
        }

        private void CheckInButton_Click(object sender, EventArgs e)
        {
            Message.Text = "";
            foreach (int id in SelectedIDs)
            {
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(id);
                if (res == null || res.ReservationStatusID > 1) continue;
                res.ReservationStatusID = 2;
                if (!SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID))
                    Message.Text += "Reservation " + id + " could not be checked in. ";
                else
                    BelsaTro.BelsaTro.CheckInGuestOnEncoder(id);
            }
            if (callerRefreshFunc != null) callerRefreshFunc();
            RefreshList();
        }
    }
}
