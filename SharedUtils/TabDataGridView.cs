/*
 * Makes Tab move forward through the grid past hidden and read-only cells. Both key hooks send
 * plain Tab to processTabKey. It takes one step with the grid's own tab handling and keeps
 * stepping while the current cell is hidden or read-only. getMaxMinIndexes finds the last editable
 * row and column so the loop knows where the end is, and setCurrentCellToStart then wraps to the
 * first editable cell.
 */
using System.Windows.Forms;

namespace SharedUtils
{
    public class TabDataGridView : DataGridView    //A DataGridView that will skip off invisible and ReadOnly fields.
    {
        public TabDataGridView()
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // keyData carries modifier flags, so only an unmodified Tab is taken over here;
            // returning true marks the key as handled.
            if (keyData == Keys.Tab)
            {
                processTabKey();
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Takes Tab in the same way when it arrives through the grid's own key handling.
            if (e.KeyCode == Keys.Tab)
            {
                processTabKey();
                return true;
            }
            else
            {
                return base.ProcessDataGridViewKey(e);
            }
        }

        protected void processTabKey()
        {
            bool result = ProcessTabKey(Keys.Tab);
            if (!Enabled)
                return;

            int minRowIndex = -1;
            int maxRowIndex = 0;
            int minColIndex = -1;
            int maxColIndex = 0;
            // Stops when no row or no column is both visible and editable, since the loop below
            // would have no cell to land on.
            if (!getMaxMinIndexes(ref minRowIndex, ref maxRowIndex, ref minColIndex, ref maxColIndex))
                return;

            while (!CurrentCell.Visible || CurrentCell.ReadOnly)
            {
                // Reaching the last editable row at or past the last editable column ends the
                // search by wrapping to the first editable cell.
                if ((CurrentCell.RowIndex >= maxRowIndex) && (CurrentCell.ColumnIndex >= maxColIndex))
                {
                    setCurrentCellToStart();
                    return;
                }
                result = ProcessTabKey(Keys.Tab);
            }
        }

        /// <summary>
        /// Each minimum is the first matching index and each maximum the highest; for example,
        /// columns that are hidden, editable, read-only and editable give a minimum of 1 and a
        /// maximum of 3. Returns false if any value stays -1.
        /// </summary>
        private bool getMaxMinIndexes(ref int pMinRowIndex, ref int pMaxRowIndex,
                                      ref int pMinColIndex, ref int pMaxColIndex)
        {
            pMinRowIndex = -1;
            pMaxRowIndex = -1;
            pMinColIndex = -1;
            pMaxColIndex = -1;
            for (int i = 0; i < Rows.Count; i++)
            {
                if (Rows[i].Visible && !Rows[i].ReadOnly)
                {
                    if (pMinRowIndex == -1)
                        pMinRowIndex = Rows[i].Index;
                    if (Rows[i].Index > pMaxRowIndex)
                        pMaxRowIndex = Rows[i].Index;
                }
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i].Visible && !Columns[i].ReadOnly)
                {
                    if (pMinColIndex == -1)
                        pMinColIndex = Columns[i].Index;
                    if (Columns[i].Index > pMaxColIndex)
                        pMaxColIndex = Columns[i].Index;
                }
            }
            return (pMinRowIndex != -1 && pMaxRowIndex != -1 && pMinColIndex != -1 && pMaxColIndex != -1);
        }

        private void setCurrentCellToStart()
        {
            // Rows are scanned in order, and the first visible, non-read-only cell of the first
            // such row becomes current.
            for (int i = 0; i < Rows.Count; i++)
            {
                if (Rows[i].Visible && !Rows[i].ReadOnly)
                {
                    for (int j = 0; j < Rows[i].Cells.Count; j++)
                    {
                        if (Rows[i].Cells[j].Visible && !Rows[i].Cells[j].ReadOnly)
                        {
                            CurrentCell = Rows[i].Cells[j];
                            return;
                        }
                    }
                }
            }
        }
    }
}
