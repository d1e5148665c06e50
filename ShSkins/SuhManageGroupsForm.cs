/*
 * Lists the groups that have reservations in a date window and opens them. loadGroups searches
 * reservations from the From date through the To date and keeps those with a group folio. It
 * groups them by folio, orders the groups by earliest arrival and shows one row per group, tagged
 * with the folio id. Manage and Group folio read that tag, open their dialog and reload the list
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace ShSkins
{
    /// <summary>
    /// The groups staying over a period (each by its group folio, the first room booked) with their rooms.
    /// Manage opens a group's rooms, Group folio its details and account; New group books one.
    /// </summary>
    public class SuhManageGroupsForm : FormTemplate
    {
        public delegate void SuhCalndrRefreshFunc();
        public static event SuhCalndrRefreshFunc callerRefreshFunc;

        private DateTimePicker FromPicker, ToPicker;
        private ListView GroupsList;

        public SuhManageGroupsForm()
        {
            InitializeComponent();
            loadGroups();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Manage groups", 600, 400);
            Skin.Label(this, "From", 10, 10, 40);
            FromPicker = Skin.Date(this, "FromPicker", 50, 10, DateTime.Today.AddDays(-7));
            Skin.Label(this, "To", 210, 10, 25);
            ToPicker = Skin.Date(this, "ToPicker", 235, 10, DateTime.Today.AddMonths(3));
            Skin.Button(this, "ShowButton", "Show", 400, 9, delegate { loadGroups(); });
            GroupsList = Skin.List(this, "GroupsList", 10, 44, 580, 300, "Folio:60", "Group:170", "Booked by:130", "Arrival:80", "Departure:80", "Rooms:50");
            GroupsList.DoubleClick += delegate { manage(); };
            Skin.Button(this, "ManageButton", "Manage...", 10, 360, delegate { manage(); });
            Skin.Button(this, "GroupFolioButton", "Group folio...", 110, 360, new EventHandler(GroupFolioButton_Click), 100);
            Skin.Button(this, "NewGroupButton", "New group...", 220, 360, new EventHandler(NewGroupButton_Click), 100);
            Button close = Skin.Button(this, "CloseButton", "Close", 500, 360, delegate { Close(); });
            CancelButton = close;
        }

        private void loadGroups()
        {
            // The end passed is the day after To, so the To day itself is inside the window.
            List<BrameviaReservation> found = SdlDB.DBServer.SearchReservations("", FromPicker.Value.Date, ToPicker.Value.Date.AddDays(1), false) ?? new List<BrameviaReservation>();
            GroupsList.Items.Clear();
            foreach (IGrouping<int, BrameviaReservation> g in found.Where(r => r.GroupReservationFolio > 0).GroupBy(r => r.GroupReservationFolio).OrderBy(g => g.Min(r => r.DateArrival)))
            {
                // The row whose id equals the folio gives the name and booker; if it is outside
                // the window, the first room found is used.
                BrameviaReservation first = g.FirstOrDefault(r => r.ReservationID == g.Key) ?? g.First();
                string booker = first.Contacts != null && first.Contacts.Count > 0 ? SdlCache.DisplayName(first.Contacts[0]) : "";
                // The folio id is the row's tag, which selectedGroup reads back.
                Skin.Row(GroupsList, g.Key, g.Key, first.GroupName, booker, g.Min(r => r.DateArrival), g.Max(r => r.DateDeparture), g.Count());
            }
        }

        private int selectedGroup()
        {
            // Returns -1 when nothing is selected; callers treat any non-positive value as no
            // choice.
            return GroupsList.SelectedItems.Count == 0 ? -1 : (int)GroupsList.SelectedItems[0].Tag;
        }

        private void manage()
        {
            int folio = selectedGroup();
            if (folio <= 0) return;
            new SuhManageGroupForm(folio).ShowDialog(this);
            loadGroups();
        }

        private void GroupFolioButton_Click(object sender, EventArgs e)
        {
            int folio = selectedGroup();
            if (folio <= 0) return;
            new SuhGroupSkin2(folio).ShowDialog(this);
            loadGroups();
        }

        private void NewGroupButton_Click(object sender, EventArgs e)
        {
            // Only a booked new group raises the static refresh event; Manage and Group folio just
            // reload the list.
            if (new SuhGroupBookForm().ShowDialog(this) != DialogResult.OK) return;
            loadGroups();
            if (callerRefreshFunc != null) callerRefreshFunc();
        }
    }
}
