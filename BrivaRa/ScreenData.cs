using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Structs;

namespace BrivaRa
{
    /// <summary>
    /// What the ribbon's setup, accounting, report and stock screens share: their SQL through LordaliaServer's
    /// GetDataSet2/SetDataSet2 with the values as parameters (given as name, value pairs), and the few controls
    /// they all lay out. A grid's columns named ...ID are the rows' keys, not shown;
    /// the others are headed by their names in words (IsActive: Active), amounts with two decimals.
    /// </summary>
    internal static class ScreenData
    {
        public static DataTable Table(string pSql, params object[] pParams)
        {
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(pSql, Params(pParams)));
        }

        public static int Execute(string pSql, params object[] pParams)
        {
            return SdlDB.DBServer.SetDataSet2(pSql, Params(pParams));
        }

        /// <summary>
        /// The next number of a sequence of LordaliaServer's (SsSequences, as the server numbers its tables' keys): a
        /// sequence not there yet (or behind) starts after the highest of pFirst (an SQL expression of the numbers used so far).
        /// </summary>
        public static int Next(string pSequence, string pFirst)
        {
            Execute("INSERT INTO SsSequences (TableName, NextValue, Increment) SELECT @Sequence, ISNULL((" + pFirst + "),0)+1, 1 WHERE NOT EXISTS (SELECT 1 FROM SsSequences WHERE TableName=@Sequence)",
                "@Sequence", pSequence);
            Execute("UPDATE SsSequences SET NextValue=(" + pFirst + ")+1 WHERE TableName=@Sequence AND NextValue<=(" + pFirst + ")", "@Sequence", pSequence);
            return SdlDB.DBServer.GetnextValueSequence(pSequence);
        }

        /// <summary>The first column of the first row, or null.</summary>
        public static object Scalar(string pSql, params object[] pParams)
        {
            DataTable t = Table(pSql, pParams);
            return t.Rows.Count > 0 && t.Columns.Count > 0 ? t.Rows[0][0] : null;
        }

        public static List<DBParam> Params(object[] pParams)
        {
            List<DBParam> list = new List<DBParam>();
            for (int i = 0; i + 1 < pParams.Length; i += 2)
            {
                object v = pParams[i + 1] ?? DBNull.Value;
                SqlDbType type = v is int ? SqlDbType.Int : v is decimal ? SqlDbType.Decimal : v is DateTime ? SqlDbType.DateTime
                    : v is bool ? SqlDbType.Bit : v is double ? SqlDbType.Float : v is float ? SqlDbType.Real : v is short ? SqlDbType.SmallInt
                    : v is byte ? SqlDbType.TinyInt : v is long ? SqlDbType.BigInt : SqlDbType.NVarChar;
                list.Add(new DBParam { Name = (string)pParams[i], DBType = type, Value = v is DBNull ? null : v });
            }
            return list;
        }

        /// <summary>A read-only grid of whole rows, one selected at a time (pGrid, when given, is the grid so set up).</summary>
        public static DataGridView Grid(Control pParent, int pX, int pY, int pWidth, int pHeight, DataGridView pGrid = null)
        {
            DataGridView grid = pGrid ?? new DataGridView();
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = SystemColors.Window;
            grid.DataBindingComplete += (s, e) =>
            {
                DataTable table = grid.DataSource as DataTable;
                foreach (DataGridViewColumn c in grid.Columns.Cast<DataGridViewColumn>().ToList())
                {
                    string[] names = table == null || !table.Columns.Contains(c.DataPropertyName) ? null : table.Columns[c.DataPropertyName].ExtendedProperties["Names"] as string[];
                    if (names == null) continue;
                    // A table bound again (after a save) keeps the list column, which takes the names as they are now.
                    if (c is DataGridViewComboBoxColumn) { ((DataGridViewComboBoxColumn)c).Items.Clear(); ((DataGridViewComboBoxColumn)c).Items.AddRange(names); continue; }
                    DataGridViewComboBoxColumn list = new DataGridViewComboBoxColumn { Name = c.Name, HeaderText = c.HeaderText, DataPropertyName = c.DataPropertyName };
                    list.Items.AddRange(names);
                    int at = grid.Columns[table.Columns[c.DataPropertyName].ExtendedProperties["IDColumn"].ToString()].DisplayIndex;
                    grid.Columns.Remove(c);
                    grid.Columns.Add(list);
                    list.DisplayIndex = at;
                }
                foreach (DataGridViewColumn c in grid.Columns)
                {
                    if (c.Name.EndsWith("ID")) c.Visible = false;
                    if (c.ValueType == typeof(decimal)) c.DefaultCellStyle.Format = "0.00";
                    else if (c.HeaderText == c.DataPropertyName) c.HeaderText = System.Text.RegularExpressions.Regex.Replace(c.HeaderText.StartsWith("Is") && c.HeaderText.Length > 2 && char.IsUpper(c.HeaderText[2]) ? c.HeaderText.Substring(2) : c.HeaderText, "(?<=[a-z0-9])(?=[A-Z])", " ");
                }
            };
            grid.SetBounds(pX, pY, pWidth, pHeight);
            grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pParent.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// Shows a table's column of ids of another list (pIDColumn) by the list's names: a column pTitle of names, kept in
        /// step with the ids, that a grid of the table shows as a list to pick from (in the place of the ids).
        /// </summary>
        public static void Names(DataTable pTable, string pIDColumn, string pTitle, IEnumerable<KeyValuePair<int, string>> pItems)
        {
            List<KeyValuePair<int, string>> items = pItems.ToList();
            DataColumn names = pTable.Columns.Add(pTitle, typeof(string));
            names.ExtendedProperties["Names"] = items.Select(i => i.Value).ToArray();
            names.ExtendedProperties["IDColumn"] = pIDColumn;
            bool loaded = pTable.GetChanges() == null;
            foreach (DataRow r in pTable.Rows) r[names] = items.Where(i => i.Key == SdlDB.SQLGetId(r[pIDColumn])).Select(i => i.Value).FirstOrDefault();
            if (loaded) pTable.AcceptChanges();
            pTable.ColumnChanged += (s, e) =>
            {
                if (e.Column == names) e.Row[pIDColumn] = items.Where(i => i.Value == e.ProposedValue as string).Select(i => (object)i.Key).FirstOrDefault() ?? DBNull.Value;
            };
        }

        /// <summary>
        /// An editable grid of lines of stock products (an order, a delivery): the table's ProductID column is picked
        /// by product name, its other columns typed in; a new line is added at the bottom.
        /// </summary>
        public static DataGridView LinesGrid(Control pParent, int pX, int pY, int pWidth, int pHeight, DataTable pLines)
        {
            Names(pLines, "ProductID", "Product", StockProducts());
            DataGridView grid = Grid(pParent, pX, pY, pWidth, pHeight, new SheetGrid());
            grid.ReadOnly = false;
            grid.AllowUserToAddRows = true;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.DataError += (s, e) => e.ThrowException = false;
            grid.DataSource = pLines;
            return grid;
        }

        /// <summary>The value in column pColumn of the selected row, or null when no row is selected.</summary>
        public static object Selected(DataGridView pGrid, string pColumn)
        {
            if (pGrid.CurrentRow == null || !(pGrid.CurrentRow.DataBoundItem is DataRowView)) return null;
            return ((DataRowView)pGrid.CurrentRow.DataBoundItem).Row[pColumn];
        }

        public static Label Label(Control pParent, string pText, int pX, int pY, int pWidth = 100)
        {
            Label l = new Label();
            l.Text = pText;
            l.SetBounds(pX, pY + 3, pWidth, 20);
            pParent.Controls.Add(l);
            return l;
        }

        public static Button Button(Control pParent, string pText, int pX, int pY, EventHandler pClick, int pWidth = 90)
        {
            Button b = new Button();
            b.Text = pText;
            b.SetBounds(pX, pY, pWidth, 26);
            if (pClick != null) b.Click += pClick;
            pParent.Controls.Add(b);
            return b;
        }

        public static T Add<T>(Control pParent, T pControl, int pX, int pY, int pWidth) where T : Control
        {
            pControl.SetBounds(pX, pY, pWidth, pControl.Height);
            if (pControl is NumericUpDown box) FormTemplate.ReadTyping(box);
            pParent.Controls.Add(pControl);
            return pControl;
        }

        /// <summary>A window of the given size that keeps to its owner and closes on Escape.</summary>
        public static void Window(Form pForm, string pText, int pWidth, int pHeight)
        {
            pForm.Text = pText;
            pForm.StartPosition = FormStartPosition.CenterParent;
            pForm.ShowInTaskbar = false;
            pForm.MinimizeBox = false;
            pForm.ClientSize = new Size(pWidth, pHeight);
            pForm.KeyPreview = true;
            pForm.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) pForm.Close(); };
        }

        public static ComboBox List(Control pParent, int pX, int pY, int pWidth)
        {
            ComboBox c = new ComboBox();
            c.DropDownStyle = ComboBoxStyle.DropDownList;
            c.DisplayMember = "Value";
            c.ValueMember = "Key";
            return Add(pParent, c, pX, pY, pWidth);
        }

        /// <summary>Fills a list with id/name pairs; the list's SelectedValue is then the id.</summary>
        public static void Fill(ComboBox pList, IEnumerable<KeyValuePair<int, string>> pItems)
        {
            pList.DataSource = new List<KeyValuePair<int, string>>(pItems);
        }

        /// <summary>The venue's active stock products, by name.</summary>
        public static IEnumerable<KeyValuePair<int, string>> StockProducts()
        {
            return SdlCache.Products.Where(p => p.IsActive && p.IsStockItem).OrderBy(p => p.Name).Select(p => new KeyValuePair<int, string>(p.ProductID, p.Name));
        }

        /// <summary>The venue's active storage areas (stores), by name.</summary>
        public static IEnumerable<KeyValuePair<int, string>> Stores()
        {
            return SdlCache.StorageAreas.Where(a => a.IsActive).OrderBy(a => a.Name).Select(a => new KeyValuePair<int, string>(a.AreaID, a.Name));
        }

        /// <summary>The stock of each product in each store: its goods on hand added up.</summary>
        public static decimal OnHand(int pProductID, int pStorageAreaID)
        {
            return SdlDB.SQLGetDecimal(Scalar("SELECT SUM(BalanceAvail) FROM SdlGoodsOnHand WHERE ProductID=@ProductID AND StorageAreaID=@StorageAreaID",
                "@ProductID", pProductID, "@StorageAreaID", pStorageAreaID));
        }

        /// <summary>Shows a table in Excel (DorraVan's workbook), a header row and a row per row, keys left out.</summary>
        public static void Excel(string pName, DataTable pTable)
        {
            List<DataColumn> columns = pTable.Columns.Cast<DataColumn>().Where(c => !c.ColumnName.EndsWith("ID")).ToList();
            DorraVan.ClosedXML excel = new DorraVan.ClosedXML(pName);
            for (int c = 0; c < columns.Count; c++) excel.setCellValue(1, c + 1, columns[c].ColumnName);
            excel.setRowFontBold(1);
            for (int r = 0; r < pTable.Rows.Count; r++)
                for (int c = 0; c < columns.Count; c++) excel.setCellValue(r + 2, c + 1, pTable.Rows[r][columns[c]] == DBNull.Value ? "" : pTable.Rows[r][columns[c]]);
            excel.showExcel();
        }

        public static int Id(ComboBox pList)
        {
            return pList.SelectedValue is int ? (int)pList.SelectedValue : -1;
        }
    }
}
