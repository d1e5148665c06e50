/*
 * Loads the activities between two picked days and lists them. Each row's ID is its position plus
 * one in mActivities, which OpenItem uses to find the activity again. Reservation links go
 * straight to openResFunc; transaction links are first resolved to their reservation and then go
 * to openTransFunc.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    /// <summary>
    /// The activity log: what the users did between two days, the latest first. A double-click on a
    /// reservation's activity opens the reservation, on a transaction's activity the transactions of its
    /// reservation.
    /// </summary>
    public class SulActivityLog : SulListForm
    {
        public delegate void openRes(int reservationID);
        public static event openRes openResFunc;
        public delegate void openTrans(int reservationID);
        public static event openTrans openTransFunc;

        private DateTimePicker FromPicker;
        private DateTimePicker ToPicker;
        private List<SdlActivity> mActivities = new List<SdlActivity>();

        public SulActivityLog()
            : base("Activity log", 0, "When|120", "User|120", "Category|110", "Activity|330", "Link|60")
        {
            FromPicker = AddDateFilter("From", DateTime.Today);
            ToPicker = AddDateFilter("to", DateTime.Today);
            AddRefreshButton();
        }

        protected override void LoadList()
        {
            // The end is the day after To, so both picked days are included: picking the same day
            // for both loads that day from midnight to the next midnight. A null result becomes an
            // empty list.
            mActivities = SdlDB.DBServer.LoadActivities(FromPicker.Value.Date, ToPicker.Value.Date.AddDays(1)) ?? new List<SdlActivity>();
            for (int i = 0; i < mActivities.Count; i++)
            {
                SdlActivity a = mActivities[i];
                AddRow(i + 1, a.DateCreated.ToString("dd/MM/yyyy HH:mm"), SdlCache.DisplayName(a.UserID), a.Category, a.Activity, a.LinkID > 0 ? a.LinkID.ToString() : "");
            }
        }

        protected override void OpenItem(int pID)
        {
            // Row IDs index the list loaded last, so they stay valid only until the next LoadList.
            SdlActivity a = mActivities[pID - 1];
            // Activities without a link show a blank Link and open nothing; activities in other
            // categories open nothing either.
            if (a.LinkID <= 0) return;
            if (a.Category == ActivityCategory.Reservation || a.Category == ActivityCategory.GuestCategory)
            {
                if (openResFunc != null) openResFunc(a.LinkID);
            }
            else if (a.Category == ActivityCategory.TRANSACTION || a.Category == ActivityCategory.TransactionCancelled)
            {
                BrameviaTransaction tran = new BrameviaTransaction();
                if (SdlDB.DBServer.LoadTransaction1(ref tran, a.LinkID) && tran.ReservationID > 0 && openTransFunc != null) openTransFunc(tran.ReservationID);
            }
        }
    }
}
