using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using SuAccounting;

namespace SulUtils
{
    /// <summary>
    /// The gratuities left for staff over a period (only those still open, when asked): each with its staff member,
    /// amount and whether it was paid out or retained. Open shows the chosen tip (SuhTipTrans), where it is paid to
    /// the staff member or retained.
    /// </summary>
    public class SuhTipsManagement : FormTemplate
    {
        private DateTimePicker FromPicker, ToPicker;
        private CheckBox OpenCheckBox;
        private DataGridView TipsGrid;
        private Label MessageLabel;

        public SuhTipsManagement()
        {
            InitializeComponent();
            loadTips();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Tips management", 660, 460);
            ScreenData.Label(this, "From", 12, 12, 40);
            FromPicker = ScreenData.Add(this, new DateTimePicker(), 55, 12, 120);
            ScreenData.Label(this, "To", 185, 12, 25);
            ToPicker = ScreenData.Add(this, new DateTimePicker(), 212, 12, 120);
            FromPicker.Format = ToPicker.Format = DateTimePickerFormat.Short;
            FromPicker.Value = DateTime.Today.AddMonths(-1);
            ToPicker.Value = DateTime.Today;
            OpenCheckBox = ScreenData.Add(this, new CheckBox { Text = "Only open tips", Checked = true }, 345, 12, 120);
            ScreenData.Button(this, "Show", 470, 10, (s, e) => loadTips(), 70);
            TipsGrid = ScreenData.Grid(this, 12, 45, 636, 370);
            TipsGrid.CellDoubleClick += (s, e) => OpenButton_Click(s, e);
            MessageLabel = ScreenData.Label(this, "", 12, 426, 440);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Open", 462, 424, OpenButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 558, 424, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void loadTips()
        {
            DataTable rows = ScreenData.Table("SELECT TransactionID, DateEffective, Tip_UserID, Comments, Amount, TipPaid, TipPaid_TransactionID FROM SdTransactions " +
                "WHERE Tip_UserID>0 AND Amount>0 AND Cancel_TransactionID IS NULL AND DateEffective>=@From AND DateEffective<@To" + (OpenCheckBox.Checked ? " AND ISNULL(TipPaid,0)=0" : "") +
                " ORDER BY DateEffective", "@From", FromPicker.Value.Date, "@To", ToPicker.Value.Date.AddDays(1));
            DataTable table = new DataTable();
            table.Columns.Add("TransactionID", typeof(int));
            table.Columns.Add("Date", typeof(DateTime));
            foreach (string c in new[] { "Staff member", "Comments" }) table.Columns.Add(c, typeof(string));
            table.Columns.Add("Amount", typeof(decimal));
            table.Columns.Add("Status", typeof(string));
            foreach (DataRow r in rows.Rows)
                table.Rows.Add(SdlDB.SQLGetId(r[0]), SdlDB.SQLGetDateTime(r[1]), SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(r[2])), SdlDB.SQLGetString(r[3]), SdlDB.SQLGetDecimal(r[4]),
                    !SdlDB.SQLGetBoolean(r[5]) ? "Open" : SdlDB.SQLGetId(r[6]) > 0 ? "Paid out" : "Retained");
            TipsGrid.DataSource = table;
            MessageLabel.Text = "Open tips: " + SdlCache.GetCurrencyString(table.Rows.Cast<DataRow>().Where(r => (string)r["Status"] == "Open").Sum(r => (decimal)r["Amount"]));
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            object tip = ScreenData.Selected(TipsGrid, "TransactionID");
            if (tip == null) return;
            using (SuhTipTrans trans = new SuhTipTrans((int)tip)) trans.ShowDialog(this);
            loadTips();
        }
    }
}
