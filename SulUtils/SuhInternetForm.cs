/*
 * Shows every booking channel with the venue's terms, using a LEFT JOIN so channels the venue is
 * not linked to still appear with blank terms. mChannels keeps each loaded row by ChannelID so
 * selecting a channel fills the editors from memory, while its offered rooms are read fresh. Rate
 * and room choices are positional: combo index i stands for mRateNameIDs[i] and checklist index i
 * for mRoomIDs[i], both built together in the constructor. Save rewrites the channel's room rows
 * and either removes or updates-or-inserts its terms, then reloads and reselects the channel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SulUtils
{
    /// <summary>
    /// Internet real-time: the booking channels (SdChannels) and the venue's terms on each. A channel is
    /// active for the venue while it has a row in SdVenueChannels (commission and deposit percentages, rate),
    /// which the real-time booking system reads; the rooms ticked are the ones offered on it (SxChannelRooms;
    /// none ticked offers every room). Save stores the selected channel's terms and rooms.
    /// </summary>
    public class SuhInternetForm : SulListForm
    {
        private readonly Dictionary<int, DataRow> mChannels = new Dictionary<int, DataRow>();
        /// <summary>
        /// The leading -1 stands for the "(none)" entry at combo index 0.
        /// </summary>
        private readonly List<int> mRateNameIDs = new List<int> { -1 };
        /// <summary>
        /// Same order as RoomsListBox items, since both come from the one sorted list.
        /// </summary>
        private readonly List<int> mRoomIDs;
        private CheckBox ActiveCheckBox;
        private NumericUpDown CommissionUpDown;
        private NumericUpDown DepositUpDown;
        private ComboBox RateComboBox;
        private CheckedListBox RoomsListBox = new CheckedListBox();

        public SuhInternetForm()
            : base("Internet real-time", 0, "Channel|180", "Active|60", "Commission %|90", "Deposit %|80", "Rate|150")
        {
            // Widens the form for the 180-pixel rooms panel docked on the right.
            Width += 180;
            ActiveCheckBox = AddFilter("", new CheckBox(), 70);
            ActiveCheckBox.Text = "Active";
            CommissionUpDown = AddFilter("Commission %", new NumericUpDown(), 70);
            DepositUpDown = AddFilter("Deposit %", new NumericUpDown(), 70);
            CommissionUpDown.DecimalPlaces = DepositUpDown.DecimalPlaces = 2;
            RateComboBox = AddFilter("Rate", new ComboBox(), 160);
            RateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            RateComboBox.Items.Add("(none)");
            foreach (BrameviaRateName rate in SdlCache.RateNames.Where(r => r.IsActive))
            {
                mRateNameIDs.Add(rate.RateNameID);
                RateComboBox.Items.Add(rate.Name ?? "");
            }
            List<BrameviaProduct> rooms = SdlCache.Products.Where(p => p.IsActive && SdlCache.IsAccommodation(p.ProductID)).OrderBy(p => p.Name).ToList();
            mRoomIDs = rooms.Select(p => p.ProductID).ToList();
            RoomsListBox.Items.AddRange(rooms.Select(p => (object)p.Name).ToArray());
            RoomsListBox.CheckOnClick = true;
            RoomsListBox.Dock = DockStyle.Fill;
            Label roomsLabel = new Label();
            roomsLabel.Text = "Rooms offered (none: all)";
            roomsLabel.Dock = DockStyle.Top;
            Panel roomsPanel = new Panel();
            roomsPanel.Dock = DockStyle.Right;
            roomsPanel.Width = 180;
            roomsPanel.Controls.Add(RoomsListBox);
            roomsPanel.Controls.Add(roomsLabel);
            Controls.Add(roomsPanel);
            // Bringing the panel and then the list to the front sets the order WinForms docking
            // uses, so the right-docked panel takes its strip before the list gets the space left.
            roomsPanel.BringToFront();
            List.BringToFront();
            List.SelectedIndexChanged += new EventHandler(List_SelectedIndexChanged);
            AddButton("Save", new EventHandler(SaveButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query("SELECT C.ChannelID,C.Name,V.VenueID AS Linked,V.CommissionPerc,V.DepositPerc,V.RateNameID FROM SdChannels C"
                                 + " LEFT JOIN SdVenueChannels V ON V.ChannelID=C.ChannelID AND V.VenueID=@VenueID ORDER BY C.Name", "@VenueID", SdlCache.ActiveVenueID);
            mChannels.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                int id = SdlDB.SQLGetId(dr["ChannelID"]);
                mChannels[id] = dr;
                // Linked is V.VenueID, DBNull when the venue has no SdVenueChannels row for the
                // channel, so the channel shows as inactive with blank terms.
                bool active = !(dr["Linked"] is DBNull);
                AddRow(id, dr["Name"], active ? "Yes" : "", active ? percent(dr["CommissionPerc"]) : "", active ? percent(dr["DepositPerc"]) : "",
                       active ? SdlCache.GetRateName(SdlDB.SQLGetId(dr["RateNameID"])) : "");
            }
        }

        private static string percent(object pValue)
        {
            // DBNull gives an empty cell; 12.5 gives "12.50".
            return pValue is DBNull ? "" : Convert.ToDecimal(pValue).ToString("0.00");
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedID <= 0) return;
            DataRow dr = mChannels[SelectedID];
            ActiveCheckBox.Checked = !(dr["Linked"] is DBNull);
            // A stored percentage must lie within the NumericUpDown's range, 0 to 100 by default,
            // for this assignment to succeed.
            CommissionUpDown.Value = dr["CommissionPerc"] is DBNull ? 0 : Convert.ToDecimal(dr["CommissionPerc"]);
            DepositUpDown.Value = dr["DepositPerc"] is DBNull ? 0 : Convert.ToDecimal(dr["DepositPerc"]);
            // A rate ID not in mRateNameIDs (an inactive rate or no rate) gives IndexOf -1, which
            // Math.Max turns into index 0, "(none)".
            RateComboBox.SelectedIndex = Math.Max(0, mRateNameIDs.IndexOf(SdlDB.SQLGetId(dr["RateNameID"])));
            HashSet<int> offered = new HashSet<int>(Query("SELECT ProductID FROM SxChannelRooms WHERE VenueID=@VenueID AND ChannelID=@ChannelID",
                                                          "@VenueID", SdlCache.ActiveVenueID, "@ChannelID", SelectedID).Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetId(r[0])));
            // Rooms are ticked by ID; stored rooms not in the active list are simply not shown.
            for (int i = 0; i < mRoomIDs.Count; i++) RoomsListBox.SetItemChecked(i, offered.Contains(mRoomIDs[i]));
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            int channelID = SelectedID;
            if (channelID <= 0)
            {
                Message.Text = "Select the channel to save.";
                return;
            }
            object[] keys = { "@VenueID", SdlCache.ActiveVenueID, "@ChannelID", channelID };
            // Room rows always go first; an unticked Active box then also removes the terms,
            // leaving the channel with no rows for the venue.
            Execute("DELETE FROM SxChannelRooms WHERE VenueID=@VenueID AND ChannelID=@ChannelID", keys);
            if (!ActiveCheckBox.Checked)
                Execute("DELETE FROM SdVenueChannels WHERE VenueID=@VenueID AND ChannelID=@ChannelID", keys);
            else
            {
                // Percentages are passed as invariant-culture strings, so the decimal separator is
                // a dot whatever the local culture.
                object[] terms = keys.Concat(new object[] { "@Commission", CommissionUpDown.Value.ToString(CultureInfo.InvariantCulture), "@Deposit",
                                                            DepositUpDown.Value.ToString(CultureInfo.InvariantCulture), "@RateNameID",
                                                            SdlDB.SQLSetIdParm(mRateNameIDs[Math.Max(0, RateComboBox.SelectedIndex)]) }).ToArray();
                // Update first; when no row was changed the venue is not linked yet, so the row is
                // inserted.
                if (Execute("UPDATE SdVenueChannels SET CommissionPerc=@Commission,DepositPerc=@Deposit,RateNameID=@RateNameID WHERE VenueID=@VenueID AND ChannelID=@ChannelID", terms) == 0)
                    Execute("INSERT INTO SdVenueChannels (VenueID,ChannelID,CommissionPerc,DepositPerc,RateNameID) VALUES (@VenueID,@ChannelID,@Commission,@Deposit,@RateNameID)", terms);
                // With no room ticked no rows are written, which offers every room on the channel.
                foreach (int index in RoomsListBox.CheckedIndices)
                    Execute("INSERT INTO SxChannelRooms (ChannelID,ProductID,VenueID) VALUES (@ChannelID,@ProductID,@VenueID)", keys.Concat(new object[] { "@ProductID", mRoomIDs[index] }).ToArray());
            }
            Message.Text = "";
            RefreshList();
            // RefreshList rebuilds the items, so the saved channel is selected again by the ID
            // held in each item's Tag.
            foreach (ListViewItem item in List.Items) item.Selected = (int)item.Tag == channelID;
        }
    }
}
