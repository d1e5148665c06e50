/*
 * Offers fixed tables numbered 1 to 30 and disables any whose name matches a table that is still
 * open. Touches build mPicked in touch order. Only OK copies it into tableNames, so a cancelled
 * dialog hands back an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// The terminal's numbered tables as buttons; tables already open are not offered. Each touch picks or
    /// drops a table, and OK hands the picked names back in tableNames (none when cancelled).
    /// </summary>
    public class SuhPredefinedTables : PosDialog
    {
        public const int TableCount = 30;

        public List<string> tableNames = new List<string>();

        private readonly List<string> mPicked = new List<string>();

        public SuhPredefinedTables() : base("Pre-Defined Tables", 690, 520)
        {
            // Open table names are trimmed before matching, so a stored name padded with spaces
            // still disables its button.
            List<string> open = SdlDB.GetDataSetTable(DBServer.GetDataSet1("SELECT Name FROM SdPosTabs (NOLOCK) WHERE Closed=" + SQLBoolean(false)))
                                     .Rows.Cast<DataRow>().Select(r => SQLGetString(r[0]).Trim()).ToList();
            for (int i = 1; i <= TableCount; i++)
            {
                string name = i.ToString();
                // Buttons go six per row, so table 8 lands in column 1 of row 1, at 126, 96.
                PosButton b = addButton("buttonTable" + i, name, 16 + (i - 1) % 6 * 110, 16 + (i - 1) / 6 * 80, 104, 74, (s, e) => toggle((PosButton)s));
                b.Enabled = !open.Contains(name);
            }
            AcceptButton = addButton("buttonOK", "OK", 390, 430, 140, 74, (s, e) => { tableNames.AddRange(mPicked); DialogResult = DialogResult.OK; });
            CancelButton = addButton("buttonClose", "Cancel", 536, 430, 140, 74, DialogResult.Cancel);
        }

        private void toggle(PosButton pButton)
        {
            // A second touch removes the name and greys the button again. Otherwise the name is
            // added and the button turns green.
            if (mPicked.Remove(pButton.Text))
                pButton.BackColor = Color.FromArgb(229, 229, 229);
            else
            {
                mPicked.Add(pButton.Text);
                pButton.BackColor = Color.FromArgb(51, 153, 102);
            }
        }
    }
}
