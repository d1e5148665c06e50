using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// The online channels the venue takes bookings from in real time: per channel the rate it sells, the commission
    /// it takes, the deposit it asks and the text of what the price includes. Channels are added from those known,
    /// edited in place and saved.
    /// </summary>
    public class SuhInternetForm : FormTemplate
    {
        private DataGridView ChannelsGrid;
        private ComboBox NewChannelList;
        private Label MessageLabel;

        public SuhInternetForm()
        {
            InitializeComponent();
            loadChannels();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Internet channels", 700, 400);
            ChannelsGrid = ScreenData.Grid(this, 12, 12, 676, 300);
            ChannelsGrid.ReadOnly = false;
            ChannelsGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            ChannelsGrid.DataError += (s, e) => { MessageLabel.Text = "Not a valid value."; e.ThrowException = false; };
            ScreenData.Label(this, "Add", 12, 322, 35).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            NewChannelList = ScreenData.List(this, 50, 322, 200);
            NewChannelList.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Add", 260, 320, AddButton_Click, 70).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            MessageLabel = ScreenData.Label(this, "", 12, 366, 480);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Save", 502, 362, SaveButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 598, 362, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadChannels()
        {
            DataTable table = ScreenData.Table("SELECT VC.ChannelID, C.Name AS Channel, VC.RateNameID, VC.CommissionPerc AS [Commission %], VC.DepositPerc AS [Deposit %], VC.IncludedPriceText AS [Price includes] " +
                "FROM SdVenueChannels VC JOIN SdChannels C ON C.ChannelID=VC.ChannelID WHERE VC.VenueID=@VenueID ORDER BY C.Name", "@VenueID", SdlCache.ActiveVenueID);
            table.Columns["Channel"].ReadOnly = true;
            ScreenData.Names(table, "RateNameID", "Rate", SdlCache.RateNames.Where(r => r.IsActive).Select(r => new KeyValuePair<int, string>(r.RateNameID, r.Name)));
            ChannelsGrid.DataSource = table;
            List<int> linked = table.Rows.Cast<DataRow>().Select(r => SdlDB.SQLGetId(r["ChannelID"])).ToList();
            ScreenData.Fill(NewChannelList, ScreenData.Table("SELECT ChannelID, Name FROM SdChannels ORDER BY Name").Rows.Cast<DataRow>()
                .Where(r => !linked.Contains(SdlDB.SQLGetId(r[0]))).Select(r => new KeyValuePair<int, string>(SdlDB.SQLGetId(r[0]), SdlDB.SQLGetString(r[1]))));
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            if (ScreenData.Id(NewChannelList) <= 0) return;
            ScreenData.Execute("INSERT INTO SdVenueChannels (VenueID, ChannelID, CommissionPerc, DepositPerc) VALUES (@VenueID, @ChannelID, 0, 0)", "@VenueID", SdlCache.ActiveVenueID, "@ChannelID", ScreenData.Id(NewChannelList));
            loadChannels();
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            ChannelsGrid.EndEdit();
            int saved = 0;
            foreach (DataRow row in ((DataTable)ChannelsGrid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Modified))
                saved += ScreenData.Execute("UPDATE SdVenueChannels SET RateNameID=@RateNameID, CommissionPerc=@Commission, DepositPerc=@Deposit, IncludedPriceText=@Includes WHERE VenueID=@VenueID AND ChannelID=@ChannelID",
                    "@RateNameID", row["RateNameID"] == DBNull.Value ? null : row["RateNameID"], "@Commission", row["Commission %"] == DBNull.Value ? 0f : row["Commission %"],
                    "@Deposit", row["Deposit %"] == DBNull.Value ? 0f : row["Deposit %"], "@Includes", SdlDB.SQLGetString(row["Price includes"]), "@VenueID", SdlCache.ActiveVenueID, "@ChannelID", row["ChannelID"]);
            loadChannels();
            MessageLabel.Text = saved + " channels saved.";
        }
    }
}
