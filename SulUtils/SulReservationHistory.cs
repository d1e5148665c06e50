/*
 * Lists every reservation of one contact, latest arrival first and cancelled ones included, and
 * hands a double-clicked one to whatever the host attached to callerClickFunc.
 */
using System;
using System.Data;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// A guest's history: every reservation of the contact, the latest first, cancelled ones included. A
    /// double-click opens the reservation.
    /// </summary>
    public class SulReservationHistory : SulListForm
    {
        public delegate void doubleClickFunc(int reservationID);
        public static event doubleClickFunc callerClickFunc;

        private int mContactID;

        public SulReservationHistory(int pContactID)
            : base("Reservation history", 0, ResColumns("Status|90", "Booked|90"))
        {
            mContactID = pContactID;
            Filters.Visible = false;
        }

        protected override void LoadList()
        {
            DataTable dt = Query(ResSelect(",R.IsActive,R.NoShow,R.DateCreated") + "WHERE R.ContactID=@ContactID ORDER BY R.DateArrival DESC", "@ContactID", mContactID);
            // The title takes the guest's name from the first row; with no rows, the base title
            // stays.
            if (dt.Rows.Count > 0) Text = "Reservation history - " + Name(dt.Rows[0]);
            foreach (DataRow dr in dt.Rows)
            {
                // A cancelled reservation shows Cancelled even if it was also a no-show, and only
                // active ones show their status name.
                AddResRow(dr, !SdlDB.SQLGetBoolean(dr["IsActive"]) ? "Cancelled" : SdlDB.SQLGetBoolean(dr["NoShow"]) ? "No-show" : StatusName(SdlDB.SQLGetZeroId(dr["ReservationStatusID"])),
                          SdlDB.SQLGetDateTime(dr["DateCreated"]).Date);
            }
        }

        protected override void OpenItem(int pID)
        {
            if (callerClickFunc != null) callerClickFunc(pID);
        }
    }
}
