using System;
using System.Windows.Forms;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// The menu of a reservation (the booking chart shows it on a right-click): its transactions, a charge,
    /// a copy to a new stay and the guest's history, and for a reservation in a group its group folio, the
    /// group's list and the group's management. The host window opens the screens of the static events.
    /// </summary>
    public class SulCustomContextMenu : ContextMenuStrip
    {
        public delegate void openChargeFunc(BrameviaReservation pRes, int pAccountID, bool pAutoCharge);
        public static event openChargeFunc callerChargeFunc;
        public delegate void openGroupFunc(int groupResID);
        public static event openGroupFunc callerGroupFunc;
        public delegate void openGroupListFunc(int reservationID);
        public static event openGroupListFunc callerGroupListFunc;
        public delegate void openTranFunc(int reservationID);
        public static event openTranFunc callerTranFunc;
        public delegate void manageGroupFunc(int groupResID);
        public static event manageGroupFunc callerManageGroupFunc;

        public SulCustomContextMenu(BrameviaReservation pRes)
        {
            int resID = pRes.ReservationID, groupID = pRes.GroupReservationFolio;
            int contactID = pRes.ContactID > 0 || pRes.Contacts == null || pRes.Contacts.Count == 0 ? pRes.ContactID : pRes.Contacts[0].ContactID;
            Items.Add("Transactions", null, delegate { if (callerTranFunc != null) callerTranFunc(resID); });
            Items.Add("Charge...", null, delegate { if (callerChargeFunc != null) callerChargeFunc(pRes, -1, false); });
            Items.Add("Copy reservation...", null, delegate { new SulCopyRes(resID).ShowDialog(SourceControl); });
            if (contactID > 0) Items.Add("Guest history...", null, delegate { new SulReservationHistory(contactID).ShowDialog(SourceControl); });
            if (groupID > 0)
            {
                Items.Add(new ToolStripSeparator());
                Items.Add("Group folio", null, delegate { if (callerGroupFunc != null) callerGroupFunc(groupID); });
                Items.Add("Group list", null, delegate { if (callerGroupListFunc != null) callerGroupListFunc(resID); });
                Items.Add("Manage group", null, delegate { if (callerManageGroupFunc != null) callerManageGroupFunc(groupID); });
            }
        }
    }
}
