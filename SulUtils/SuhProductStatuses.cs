/*
 * Shows the accommodation rooms with their current status and lets the user set a new status on
 * several at once. The constructor loads the active statuses into a combo box, keeping mStatusIDs
 * in the same order. LoadList joins each cached room to its status row through two lookups and
 * paints the row in that status's colours. SetButton_Click updates SdlProducts for each selected
 * room, then refreshes and reselects the same rooms.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Room status (clean, dirty, out of order...: GarletorProductStatuses): the rooms (SdlProducts) with their present
    /// status, in its colours. Set status gives the selected rooms the status chosen. From the chart it opens
    /// on one room (pProductID), else on all rooms.
    /// </summary>
    public class SuhProductStatuses : SulListForm
    {
        /// <summary>
        /// Positive to show just that room, preselected; 0 or less shows every active accommodation
        /// product.
        /// </summary>
        private readonly int mProductID;
        /// <summary>
        /// Status IDs in the same order as the StatusComboBox items, so a selected index maps
        /// straight to its ID.
        /// </summary>
        private readonly List<int> mStatusIDs = new List<int>();
        private ComboBox StatusComboBox;

        public SuhProductStatuses(int pProductID)
            : base("Room status", 0, "Room|120", "Room type|140", "Status|120", "Description|220")
        {
            mProductID = pProductID;
            List.MultiSelect = true;
            StatusComboBox = AddFilter("Status", new ComboBox(), 200);
            StatusComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (DataRow dr in Query("SELECT ProductStatusID,Code,Description FROM GarletorProductStatuses WHERE IsActive=1 ORDER BY Code").Rows)
            {
                mStatusIDs.Add(SdlDB.SQLGetId(dr["ProductStatusID"]));
                StatusComboBox.Items.Add(SdlDB.SQLGetString(dr["Code"]).Trim() + " - " + SdlDB.SQLGetString(dr["Description"]).Trim());
            }
            AddButton("Set status", new EventHandler(SetButton_Click));
        }

        protected override void LoadList()
        {
            // Grouping first keeps the first row for a repeated ID instead of throwing on a
            // duplicate key. All statuses, inactive ones too, are read, so a room still shows a
            // status that is no longer offered.
            Dictionary<int, DataRow> statuses = Query("SELECT * FROM GarletorProductStatuses").Rows.Cast<DataRow>()
                .GroupBy(r => SdlDB.SQLGetId(r["ProductStatusID"])).ToDictionary(g => g.Key, g => g.First());
            Dictionary<int, int> roomStatus = Query("SELECT ProductID,ProductStatusID FROM SdlProducts WHERE ProductStatusID IS NOT NULL").Rows.Cast<DataRow>()
                .GroupBy(r => SdlDB.SQLGetId(r["ProductID"])).ToDictionary(g => g.Key, g => SdlDB.SQLGetId(g.First()["ProductStatusID"]));
            foreach (BrameviaProduct room in SdlCache.Products.Where(p => mProductID > 0 ? p.ProductID == mProductID : p.IsActive && SdlCache.IsAccommodation(p.ProductID)).OrderBy(p => p.Name))
            {
                int statusID;
                // A room with no status, or with a status ID that has no row, shows blank text in
                // default colours.
                DataRow status = roomStatus.TryGetValue(room.ProductID, out statusID) && statuses.ContainsKey(statusID) ? statuses[statusID] : null;
                ListViewItem item = AddRow(room.ProductID, room.Name, SdlCache.GetProductTypeNameFromProductID(room.ProductID),
                                           status == null ? "" : status["Code"], status == null ? "" : status["Description"]);
                item.Selected = room.ProductID == mProductID;
                if (status == null) continue;
                item.UseItemStyleForSubItems = true;
                item.ForeColor = colour(status, "ColFore");
                item.BackColor = colour(status, "ColBack");
            }
        }

        /// <summary>
        /// Reads the components from columns named by the prefix plus R, G and B, such as ColForeR;
        /// a NULL counts as 0, and each value must lie within 0 to 255 for Color.FromArgb.
        /// </summary>
        private static Color colour(DataRow pStatus, string pPrefix)
        {
            return Color.FromArgb(SdlDB.SQLGetZeroId(pStatus[pPrefix + "R"]), SdlDB.SQLGetZeroId(pStatus[pPrefix + "G"]), SdlDB.SQLGetZeroId(pStatus[pPrefix + "B"]));
        }

        private void SetButton_Click(object sender, EventArgs e)
        {
            if (StatusComboBox.SelectedIndex < 0 || SelectedIDs.Count == 0)
            {
                Message.Text = "Select the rooms and the status to give them.";
                return;
            }
            int statusID = mStatusIDs[StatusComboBox.SelectedIndex];
            List<int> rooms = SelectedIDs;
            // A room for which Execute returns 0 is listed by name as not found; the others take
            // the status.
            List<string> missed = rooms.Where(id => Execute("UPDATE SdlProducts SET ProductStatusID=@StatusID WHERE ProductID=@ProductID",
                                                             "@StatusID", statusID, "@ProductID", id) == 0).Select(id => SdlCache.GetProductName(id)).ToList();
            Message.Text = missed.Count == 0 ? "" : "Not found in the products table: " + string.Join(", ", missed) + ".";
            RefreshList();
            // Selection is restored from the saved ID list after the refresh, so the rooms just
            // changed stay selected.
            foreach (ListViewItem item in List.Items) item.Selected = rooms.Contains((int)item.Tag);
        }
    }
}
