using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// The layout the front-desk lists share: filters on top, the list (each row tagged with its id) and the
    /// buttons below it. The list loads when the window opens and again on Refresh; a double-click opens the
    /// row. A screen guarded by a security right closes at once for a user without it.
    /// </summary>
    public class SulListForm : FormTemplate
    {
        protected readonly ListView List = new ListView();
        protected readonly FlowLayoutPanel Filters = new FlowLayoutPanel();
        /// <summary>What an action could not do, shown beside the buttons.</summary>
        protected readonly Label Message = new Label();
        private readonly FlowLayoutPanel mButtons = new FlowLayoutPanel();
        private readonly int mSecurityID;
        private static readonly string[] mStatusNames = { "Confirmed", "Provisional", "In house", "Checked out", "Active out" };

        /// <summary>pColumns: each column's heading, optionally followed by "|" and its width.</summary>
        protected SulListForm(string pTitle, int pSecurityID, params string[] pColumns)
        {
            mSecurityID = pSecurityID;
            Text = pTitle;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            List.View = View.Details;
            List.FullRowSelect = true;
            List.HideSelection = false;
            List.Dock = DockStyle.Fill;
            foreach (string c in pColumns)
            {
                string[] parts = c.Split('|');
                List.Columns.Add(parts[0], parts.Length > 1 ? Convert.ToInt32(parts[1]) : 100);
            }
            ClientSize = new Size(Math.Max(640, List.Columns.Cast<ColumnHeader>().Sum(h => h.Width) + 30), 440);
            List.DoubleClick += new EventHandler(List_DoubleClick);
            Filters.Dock = DockStyle.Top;
            Filters.Height = 34;
            Filters.Padding = new Padding(4, 4, 4, 0);
            Panel foot = new Panel();
            foot.Dock = DockStyle.Bottom;
            foot.Height = 38;
            mButtons.Dock = DockStyle.Right;
            mButtons.AutoSize = true;
            mButtons.WrapContents = false;
            mButtons.FlowDirection = FlowDirection.RightToLeft;
            mButtons.Padding = new Padding(4);
            Message.Dock = DockStyle.Fill;
            Message.TextAlign = ContentAlignment.MiddleLeft;
            Message.ForeColor = Color.Firebrick;
            foot.Controls.Add(Message);
            foot.Controls.Add(mButtons);
            CancelButton = AddButton("Close", delegate { Close(); });
            Controls.Add(List);
            Controls.Add(Filters);
            Controls.Add(foot);
        }

        /// <summary>A button at the foot, placed left of those added before it.</summary>
        protected Button AddButton(string pText, EventHandler pClick)
        {
            Button b = new Button();
            b.Text = pText;
            b.AutoSize = true;
            b.MinimumSize = new Size(80, 26);
            b.Click += pClick;
            mButtons.Controls.Add(b);
            return b;
        }

        /// <summary>A caption and a control among the filters on top.</summary>
        protected T AddFilter<T>(string pCaption, T pControl, int pWidth) where T : Control
        {
            if (!string.IsNullOrEmpty(pCaption))
            {
                Label l = new Label();
                l.Text = pCaption;
                l.AutoSize = true;
                l.Margin = new Padding(3, 6, 0, 0);
                Filters.Controls.Add(l);
            }
            pControl.Width = pWidth;
            Filters.Controls.Add(pControl);
            return pControl;
        }

        protected DateTimePicker AddDateFilter(string pCaption, DateTime pValue)
        {
            DateTimePicker picker = AddFilter(pCaption, new DateTimePicker(), 110);
            picker.Format = DateTimePickerFormat.Short;
            picker.Value = pValue;
            return picker;
        }

        /// <summary>A button after the filters that loads the list again.</summary>
        protected Button AddRefreshButton(string pText = "Refresh")
        {
            Button b = AddFilter("", new Button(), 80);
            b.Text = pText;
            b.Click += delegate { RefreshList(); };
            return b;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!SdlCache.ActiveUserMayExecute(mSecurityID, this))
            {
                Close();
                return;
            }
            RefreshList();
        }

        protected void RefreshList()
        {
            Cursor.Current = Cursors.WaitCursor;
            List.BeginUpdate();
            List.Items.Clear();
            LoadList();
            List.EndUpdate();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>Fills the list through AddRow.</summary>
        protected virtual void LoadList()
        {
        }

        /// <summary>A double-click on the row of pID.</summary>
        protected virtual void OpenItem(int pID)
        {
        }

        private void List_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedID > 0) OpenItem(SelectedID);
        }

        protected ListViewItem AddRow(int pID, params object[] pCells)
        {
            ListViewItem item = new ListViewItem(pCells.Select(c => CellText(c)).ToArray());
            item.Tag = pID;
            List.Items.Add(item);
            return item;
        }

        protected static string CellText(object pValue)
        {
            if (pValue == null || pValue is DBNull) return "";
            if (pValue is DateTime) return ((DateTime)pValue).Year <= 1753 ? "" : ((DateTime)pValue).ToString(((DateTime)pValue).TimeOfDay.Ticks == 0 ? "dd/MM/yyyy" : "dd/MM/yyyy HH:mm");
            if (pValue is decimal) return ((decimal)pValue).ToString("0.00");
            return pValue.ToString();
        }

        protected int SelectedID
        {
            get { return List.SelectedItems.Count == 0 ? -1 : (int)List.SelectedItems[0].Tag; }
        }

        protected List<int> SelectedIDs
        {
            get { return List.SelectedItems.Cast<ListViewItem>().Select(i => (int)i.Tag).ToList(); }
        }

        /// <summary>Runs pSql with its parameters, given as name and value pairs.</summary>
        protected static DataTable Query(string pSql, params object[] pParams)
        {
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSql, Params(pParams)));
        }

        /// <summary>Runs the statement pSql with its parameters, given as name and value pairs.</summary>
        protected static int Execute(string pSql, params object[] pParams)
        {
            return SdlDB.DBServer.SetDataSet2(pSql, Params(pParams));
        }

        private static List<DBParam> Params(object[] pParams)
        {
            List<DBParam> list = new List<DBParam>();
            for (int i = 0; i + 1 < pParams.Length; i += 2)
            {
                DBParam p = new DBParam();
                p.Name = (string)pParams[i];
                p.Value = pParams[i + 1] ?? DBNull.Value;
                p.DBType = p.Value is DateTime ? SqlDbType.DateTime : p.Value is int ? SqlDbType.Int : p.Value is bool ? SqlDbType.Bit : SqlDbType.NVarChar;
                list.Add(p);
            }
            return list;
        }

        /// <summary>The guest's name from a row's FirstName and LastName columns.</summary>
        protected static string Name(DataRow pRow)
        {
            return (SdlDB.SQLGetString(pRow["FirstName"]).Trim() + " " + SdlDB.SQLGetString(pRow["LastName"]).Trim()).Trim();
        }

        protected static string StatusName(int pStatusID)
        {
            string name = SdlCache.GetReservationStatus(pStatusID).Description;
            if (string.IsNullOrEmpty(name) && pStatusID >= 0 && pStatusID < mStatusNames.Length) name = mStatusNames[pStatusID];
            return name ?? "";
        }

        /// <summary>The columns of a reservation row that the lists show, with its guest's names, and pMore.</summary>
        protected static string ResSelect(string pMore)
        {
            return "SELECT R.ReservationID,R.ProductID,R.ReservationStatusID,R.DateArrival,R.DateDepart,C.FirstName,C.LastName" + pMore
                   + " FROM SdReservations R LEFT JOIN " + SdlCache.ContactTableName + " C ON C.ContactID=R.ContactID ";
        }

        /// <summary>The headings of the columns AddResRow fills, then pMore.</summary>
        protected static string[] ResColumns(params string[] pMore)
        {
            return new string[] { "Folio|60", "Guest|170", "Room|90", "Arrival|90", "Departure|90" }.Concat(pMore).ToArray();
        }

        /// <summary>A row of a reservation read through ResSelect, then the cells pMore.</summary>
        protected ListViewItem AddResRow(DataRow pRow, params object[] pMore)
        {
            object[] cells = { pRow["ReservationID"], Name(pRow), SdlCache.GetProductName(SdlDB.SQLGetId(pRow["ProductID"])), pRow["DateArrival"], pRow["DateDepart"] };
            return AddRow(SdlDB.SQLGetId(pRow["ReservationID"]), cells.Concat(pMore).ToArray());
        }
    }
}
