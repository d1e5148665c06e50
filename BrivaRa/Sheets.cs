using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;

namespace BrivaRa
{
    /// <summary>
    /// One editable list of a setup screen: its rows as a table (the key column first), shown in a grid where rows
    /// are changed and added, and how a changed or new row is stored. A column of ids of another list (Lookups)
    /// shows and takes that list's names (ScreenData.Names).
    /// </summary>
    internal abstract class Sheet
    {
        public string Title;
        public string Key;
        public Dictionary<string, Func<IEnumerable<KeyValuePair<int, string>>>> Lookups = new Dictionary<string, Func<IEnumerable<KeyValuePair<int, string>>>>();
        public abstract DataTable Load();
        public abstract void Save(DataRow pRow);

        public DataGridView Grid(Control pParent)
        {
            DataGridView grid = ScreenData.Grid(pParent, 0, 0, 100, 100, new SheetGrid());
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = false;
            grid.AllowUserToAddRows = true;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.Tag = this;
            return grid;
        }

        public void Load(DataGridView pGrid)
        {
            DataTable table = Load();
            foreach (KeyValuePair<string, Func<IEnumerable<KeyValuePair<int, string>>>> lookup in Lookups) ScreenData.Names(table, lookup.Key, "Type", lookup.Value());
            pGrid.DataSource = table;
        }

        private static IEnumerable<DataRow> changed(DataGridView pGrid)
        {
            pGrid.EndEdit();
            return ((DataTable)pGrid.DataSource).Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added && r.ItemArray.Any(v => v != DBNull.Value) || r.RowState == DataRowState.Modified).ToList();
        }

        /// <summary>Why the grid's changes cannot be saved (a row without its name), or null.</summary>
        public string Refused(DataGridView pGrid)
        {
            foreach (DataRow row in changed(pGrid))
                if (row.Table.Columns.Cast<DataColumn>().Any(c => c.DataType == typeof(string) && (c.ColumnName == "Name" || c.ColumnName.Equals("LastName", StringComparison.OrdinalIgnoreCase) || c.ColumnName == "Reason"
                    || c.ColumnName == "Code" || c.ColumnName == "Description" && !row.Table.Columns.Contains("Name")) && SdlDB.SQLGetString(row[c]).Trim() == ""))
                    return "A row of " + Title + " needs a name.";
            return null;
        }

        /// <summary>Stores the grid's changed and new rows (a new row is active unless said otherwise); how many.</summary>
        public int SaveChanges(DataGridView pGrid)
        {
            int saved = 0;
            foreach (DataRow row in changed(pGrid))
            {
                foreach (DataColumn c in row.Table.Columns) if (c.DataType == typeof(bool) && row[c] == DBNull.Value) row[c] = row.RowState == DataRowState.Added && c.ColumnName == "IsActive";
                Save(row);
                saved++;
            }
            return saved;
        }
    }

    /// <summary>
    /// A sheet's grid, and the lines grid of an order or a delivery (ScreenData.LinesGrid). Mono's grid keeps a row typed
    /// into its new row as the table view's pending new row and cancels it (and loses step with its rows) as the edit
    /// moves on; under Mono the new row, once entered, is a row of the table from the start. A row left as it was entered
    /// (nothing typed) is no change of the sheet, and no line.
    /// </summary>
    internal class SheetGrid : DataGridView
    {
        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            DataTable table = DataSource as DataTable;
            if (table == null || Type.GetType("Mono.Runtime") == null) { base.OnUserAddedRow(e); return; }
            DataRow last = table.Rows.Count > 0 ? table.Rows[table.Rows.Count - 1] : null;
            if (last == null || last.RowState != DataRowState.Added || last.ItemArray.Any(v => v != DBNull.Value)) table.Rows.Add(table.NewRow());
            CurrentCell = Rows[NewRowIndex - 1].Cells[CurrentCellAddress.X];
        }
    }

    /// <summary>A list kept as rows of a table; a new row takes the next number of the table's sequence unless the table numbers it.</summary>
    internal class SqlSheet : Sheet
    {
        public string Table, Where = "1=1";
        public bool Identity = true;
        public string[] Columns;
        public object[] Fixed = new object[0];

        public override DataTable Load()
        {
            return ScreenData.Table("SELECT " + Key + ", " + string.Join(", ", Columns) + " FROM " + Table + " WHERE " + Where + " ORDER BY " + Columns[0], Fixed);
        }

        public override void Save(DataRow pRow)
        {
            List<object> values = new List<object>(Fixed);
            foreach (string c in Columns) { values.Add("@" + c); values.Add(pRow[c] == DBNull.Value ? null : pRow[c]); }
            if (pRow.RowState == DataRowState.Modified)
            {
                values.Add("@Key"); values.Add(pRow[Key]);
                ScreenData.Execute("UPDATE " + Table + " SET " + string.Join(", ", Columns.Select(c => c + "=@" + c)) + " WHERE " + Key + "=@Key", values.ToArray());
                return;
            }
            string[] names = Columns.Concat(Enumerable.Range(0, Fixed.Length / 2).Select(i => ((string)Fixed[2 * i]).Substring(1))).ToArray();
            if (!Identity)
            {
                names = new[] { Key }.Concat(names).ToArray();
                values.Add("@" + Key);
                values.Add(ScreenData.Next(Table, "SELECT MAX(" + Key + ") FROM " + Table));
            }
            ScreenData.Execute("INSERT INTO " + Table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", names.Select(n => "@" + n)) + ")", values.ToArray());
        }
    }

    /// <summary>A list that the server loads and saves as objects; the columns are the objects' properties.</summary>
    internal class ObjectSheet<T> : Sheet where T : class, new()
    {
        public Func<IEnumerable<T>> LoadAll;
        public Action<T> SaveOne;
        public string[] Properties;
        private List<T> mItems;

        public override DataTable Load()
        {
            mItems = (LoadAll() ?? new T[0]).ToList();
            DataTable table = new DataTable();
            foreach (string p in new[] { Key }.Concat(Properties))
            {
                Type type = typeof(T).GetProperty(p).PropertyType;
                table.Columns.Add(p, type.IsEnum ? typeof(int) : type);
            }
            foreach (T item in mItems) table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => typeof(T).GetProperty(c.ColumnName).GetValue(item, null)).ToArray());
            table.AcceptChanges();
            return table;
        }

        public override void Save(DataRow pRow)
        {
            PropertyInfo key = typeof(T).GetProperty(Key);
            T item = pRow.RowState == DataRowState.Added ? new T() : mItems.First(i => key.GetValue(i, null).Equals(pRow[Key]));
            if (pRow.RowState == DataRowState.Added) key.SetValue(item, -1, null);
            foreach (string p in Properties)
                typeof(T).GetProperty(p).SetValue(item, pRow[p] == DBNull.Value ? null : pRow[p], null);
            SaveOne(item);
        }
    }
}
