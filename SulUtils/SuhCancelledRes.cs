/*
 * Lists the active venue's inactive reservations whose cancel date falls in the chosen days, and
 * reinstates the selected one. The base list calls LoadList to fill rows and OpenItem on a
 * double-click, which only passes the ID to whatever handler is attached to the static event.
 * Restore reloads the reservation from the server and, for rooms, checks the calendar for a clash
 * before clearing the cancel fields, saving and reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Cancelled reservations (right 603): the reservations cancelled between two days, with when, why and by
    /// whom. Restore makes the selected one active again when its room is still free for the stay. With
    /// pActivities (the Activities program) it lists the bookings by the hour, with their times. A double-click
    /// opens the reservation.
    /// </summary>
    public class SuhCancelledRes : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        /// <summary>
        /// Static, so one handler serves every instance; with none attached a double-click does
        /// nothing.
        /// </summary>
        public static event doubleClickFunc callerClickFunc;

        private bool mActivities;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;

        public SuhCancelledRes()
            : this(false)
        {
        }

        public SuhCancelledRes(bool pActivities)
            : base(pActivities ? "Cancelled activities" : "Cancelled reservations", 603,
                   ResColumns(pActivities ? new[] { "From|50", "To|50", "Cancelled|90", "Reason|150", "By|100" } : new[] { "Cancelled|90", "Reason|150", "By|100" }))
        {
            mActivities = pActivities;
            FromPicker = AddDateFilter("Cancelled from", DateTime.Today.AddDays(-30));
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton();
            AddButton("Restore", new EventHandler(RestoreButton_Click));
        }

        protected override void LoadList()
        {
            // The upper bound is the day after ToPicker with "<", so the whole last day counts:
            // From 1 May and To 31 May query CancelDate>=1 May and <1 June. In activities mode
            // only rows with Is24Hours=1 are kept.
            DataTable dt = Query(ResSelect(",R.StartTime,R.EndTime,R.CancelDate,R.CancelReason,R.Cancel_UserID") + "WHERE R.VenueID=@VenueID AND R.IsActive=0"
                                 + (mActivities ? " AND R.Is24Hours=1" : "") + " AND R.CancelDate>=@From AND R.CancelDate<@To ORDER BY R.CancelDate DESC",
                                 "@VenueID", SdlCache.ActiveVenueID, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            foreach (DataRow dr in dt.Rows)
            {
                List<object> cells = new List<object>();
                // Cells must follow the column order passed to the base constructor, so the two
                // time cells come first only in activities mode.
                if (mActivities) cells.AddRange(new object[] { dr["StartTime"], dr["EndTime"] });
                cells.AddRange(new object[] { SdlDB.SQLGetDateTime(dr["CancelDate"]).Date, dr["CancelReason"], SdlCache.DisplayName(SdlDB.SQLGetId(dr["Cancel_UserID"])) });
                AddResRow(dr, cells.ToArray());
            }
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }

        private void RestoreButton_Click(object sender, EventArgs e)
        {
            BrameviaReservation res = SelectedID > 0 ? SdlDB.DBServer.LoadReservation1(SelectedID) : null;
            if (res == null) return;
            if (!mActivities)
            {
                // A stay that does not reach a later day is checked as one night: arrival 3 June
                // with departure 3 June gives the window 3 to 4 June.
                DateTime to = res.DateDeparture.Date > res.DateArrival.Date ? res.DateDeparture.Date : res.DateArrival.Date.AddDays(1);
                List<BrameviaReservation> stays = SdlDB.DBServer.LoadCalendarReservations(res.DateArrival.Date, to) ?? new List<BrameviaReservation>();
                // Any other reservation on the same product in that window blocks the restore; the
                // reservation's own ID is excluded so it cannot block itself.
                if (stays.Any(r => r.ProductID == res.ProductID && r.ReservationID != res.ReservationID))
                {
                    Message.Text = SdlCache.GetProductName(res.ProductID) + " is no longer free for this stay: reservation " + res.ReservationID + " cannot be restored.";
                    return;
                }
            }
            res.IsActive = true;
            res.CancelDate = DateTime.MinValue;
            res.CancelReason = "";
            res.CancelByUserID = -1;
            // The list is reloaded whether or not the save succeeded; a restored reservation is
            // now active and so drops out of this list.
            Message.Text = SdlDB.DBServer.SaveReservation(ref res, SdlCache.ActiveUserID) ? "" : "Reservation " + res.ReservationID + " could not be restored.";
            RefreshList();
        }
    }
}
