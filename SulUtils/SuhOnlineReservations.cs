/*
 * Lists the venue's reservations that came from a channel or the venue's own website, or that
 * carry a web number, and tracks through the IntChecked column which ones staff have seen.
 * LoadList picks its filter from the check box. Mark as seen writes the column straight to the
 * database and then reloads, so marked rows leave the unseen list at once.
 */
using System;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// New Internet reservations (right 607): the bookings received from the venue's website or a channel
    /// that nobody has marked as seen yet (or all of them received between two days). Mark as seen takes the
    /// selected ones off the new list; a double-click opens the reservation.
    /// </summary>
    public class SuhOnlineReservations : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        /// <summary>
        /// Static and shared by all instances; without a subscriber a double-click does nothing.
        /// </summary>
        public static event doubleClickFunc callerClickFunc;

        private CheckBox SeenCheckBox;
        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;

        public SuhOnlineReservations()
            : base("New Internet reservations", 607, ResColumns("Web number|100", "Received|110", "Status|90"))
        {
            SeenCheckBox = AddFilter("", new CheckBox(), 190);
            SeenCheckBox.Text = "Also those seen, received from";
            FromPicker = AddDateFilter("", DateTime.Today.AddDays(-7));
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton();
            List.MultiSelect = true;
            AddButton("Mark as seen", new EventHandler(SeenButton_Click));
        }

        protected override void LoadList()
        {
            // With the box unchecked, only unseen rows show, with no date limit. With it checked,
            // seen and unseen rows created from the From day through the To day show; adding one
            // day makes the To day inclusive. There is no IsActive test, so cancelled bookings
            // stay in the list.
            DataTable dt = Query(ResSelect(",R.WebResNumber,R.DateCreated,R.IsActive") + "WHERE R.VenueID=@VenueID"
                                 + " AND ((R.ChannelID IS NOT NULL AND R.ChannelID>0) OR R.FromOwnWebsite=1 OR (R.WebResNumber IS NOT NULL AND R.WebResNumber<>''))"
                                 + (SeenCheckBox.Checked ? " AND R.DateCreated>=@From AND R.DateCreated<@To" : " AND (R.IntChecked IS NULL OR R.IntChecked=0)")
                                 + " ORDER BY R.DateCreated DESC", "@VenueID", SdlCache.ActiveVenueID, "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            // Inactive reservations show as Cancelled in place of their status.
            foreach (DataRow dr in dt.Rows)
                AddResRow(dr, dr["WebResNumber"], dr["DateCreated"], SdlDB.SQLGetBoolean(dr["IsActive"]) ? StatusName(SdlDB.SQLGetZeroId(dr["ReservationStatusID"])) : "Cancelled");
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }

        private void SeenButton_Click(object sender, EventArgs e)
        {
            // Runs one update per selected reservation, whatever the check box holds, so marking
            // also works in the dated view.
            foreach (int id in SelectedIDs)
                Execute("UPDATE SdReservations SET IntChecked=1 WHERE ReservationID=@ReservationID", "@ReservationID", id);
            RefreshList();
        }
    }
}
