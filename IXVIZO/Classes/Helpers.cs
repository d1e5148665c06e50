using System;
using System.Collections;
using System.Windows.Forms;

namespace IXVIZO.Classes
{
    /// <summary>
    /// Sorts a ListView in ascending order of a column, as text or as numbers.
    /// </summary>
    public class ListViewSorterClass : IComparer
    {
        public int pSortColumn;
        public bool pIsNumeric;

        public ListViewSorterClass(int pColumn)
        {
            pSortColumn = pColumn;
        }

        public int Compare(object x, object y)
        {
            string lX = cellText((ListViewItem)x), lY = cellText((ListViewItem)y);
            decimal lNumX, lNumY;
            return pIsNumeric && decimal.TryParse(lX, out lNumX) && decimal.TryParse(lY, out lNumY)
                ? lNumX.CompareTo(lNumY) : string.Compare(lX, lY, StringComparison.CurrentCultureIgnoreCase);
        }

        private string cellText(ListViewItem pItem)
        {
            return pSortColumn < pItem.SubItems.Count ? pItem.SubItems[pSortColumn].Text : "";
        }
    }

    /// <summary>
    /// The client's own mail program (Simple MAPI, JalvaVel.SdlMapiEmail).
    /// </summary>
    public class MapiEmail : JalvaVel.SdlMapiEmail
    {
        public bool sendClient(string pSubject, string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments)
        {
            return sendDirect(pSubject, pBody, pTo, pCC, pBCC, pAttachments);
        }
    }

    /// <summary>
    /// A workbook written by DorraVan's Excel export.
    /// </summary>
    public class ExcelExport : DorraVan.SulExcelApplication1
    {
        public ExcelExport(string pReportName) : base(pReportName)
        {
        }
    }
}
