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
    /// The room statuses of housekeeping (clean, dirty, out of order...), each with its code and whether a check-in
    /// or check-out sets it; they are edited and added in place. Opened for a room (from the booking chart), it shows
    /// the room's status and sets it to the one chosen.
    /// </summary>
    public class SuhProductStatuses : FormTemplate
    {
        private int mProductID;
        private SqlSheet mStatuses;
        private DataGridView StatusesGrid;
        private ComboBox StatusList;
        private Label MessageLabel;

        public SuhProductStatuses(int pProductID)
        {
            mProductID = pProductID;
            mStatuses = new SqlSheet { Title = "Statuses", Table = "GarletorProductStatuses", Key = "ProductStatusID", Identity = false, Columns = new[] { "Code", "Description", "OnCheckIn", "OnCheckOut", "IsActive" } };
            InitializeComponent();
            loadStatuses();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, mProductID > 0 ? "Status of room " + SdlCache.GetProductName(mProductID) : "Room statuses", 560, 420);
            Panel statuses = new Panel();
            statuses.SetBounds(12, 12, 536, 300);
            statuses.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(statuses);
            StatusesGrid = mStatuses.Grid(statuses);
            StatusesGrid.DataError += (s, e) => { MessageLabel.Text = "Not a valid value."; e.ThrowException = false; };
            ScreenData.Button(this, "Save statuses", 438, 318, SaveButton_Click, 110).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Label(this, "Room's status", 12, 352, 90).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            StatusList = ScreenData.List(this, 105, 352, 200);
            Button set = ScreenData.Button(this, "Set", 315, 350, SetButton_Click, 70);
            StatusList.Anchor = set.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            StatusList.Enabled = set.Enabled = mProductID > 0;
            MessageLabel = ScreenData.Label(this, "", 12, 388, 420);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 458, 384, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadStatuses()
        {
            mStatuses.Load(StatusesGrid);
            ScreenData.Fill(StatusList, ((DataTable)StatusesGrid.DataSource).Rows.Cast<DataRow>().Where(r => SdlDB.SQLGetBoolean(r["IsActive"]))
                .Select(r => new KeyValuePair<int, string>(SdlDB.SQLGetId(r["ProductStatusID"]), SdlDB.SQLGetString(r["Code"]) + " " + SdlDB.SQLGetString(r["Description"]))));
            if (mProductID > 0)
            {
                StatusList.SelectedValue = SdlDB.SQLGetId(ScreenData.Scalar("SELECT ProductStatusID FROM GarletorProducts WHERE ProductID=@ProductID", "@ProductID", mProductID));
                if (ScreenData.Id(StatusList) < 0) StatusList.SelectedIndex = -1;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            string refused = mStatuses.Refused(StatusesGrid);
            if (refused != null) { MessageLabel.Text = refused; return; }
            MessageLabel.Text = mStatuses.SaveChanges(StatusesGrid) + " statuses saved.";
            loadStatuses();
        }

        private void SetButton_Click(object sender, EventArgs e)
        {
            if (ScreenData.Id(StatusList) < 0) { MessageLabel.Text = "Choose the room's status."; return; }
            int rows = ScreenData.Execute("UPDATE GarletorProducts SET ProductStatusID=@StatusID WHERE ProductID=@ProductID", "@StatusID", ScreenData.Id(StatusList), "@ProductID", mProductID);
            MessageLabel.Text = rows > 0 ? "Room " + SdlCache.GetProductName(mProductID) + " is now " + StatusList.Text + "." : "The room was not found.";
        }
    }
}
