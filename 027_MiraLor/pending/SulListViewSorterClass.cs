// Placeholder for JalvaVel's SulListViewSorterClass (sorts a list view by a column; issue 10 / JalvaVel):
// what 027 calls, until it comes into the library; then delete this file.
using System;
using System.Collections;
using System.Windows.Forms;

namespace JalvaVel
{
    public class SulListViewSorterClass : IComparer
    {
        public enum dataType { eString, eInt, eDate }

        private readonly int mColumn;
        private readonly dataType mType;
        private readonly int mOrder;

        private SulListViewSorterClass(int pColumn, dataType pType, int pOrder)
        {
            mColumn = pColumn;
            mType = pType;
            mOrder = pOrder;
        }

        /// <summary>Sorts the list view by the column, ascending, or descending when it is sorted by it already.</summary>
        public static void SortListView(object pListView, int pColumn, dataType pType)
        {
            ListView lv = (ListView)pListView;
            SulListViewSorterClass old = lv.ListViewItemSorter as SulListViewSorterClass;
            lv.ListViewItemSorter = new SulListViewSorterClass(pColumn, pType, old != null && old.mColumn == pColumn ? -old.mOrder : 1);
            lv.Sort();
        }

        public int Compare(object x, object y)
        {
            string a = text((ListViewItem)x), b = text((ListViewItem)y);
            int result;
            if (mType == dataType.eInt) { decimal da, db; decimal.TryParse(a, out da); decimal.TryParse(b, out db); result = da.CompareTo(db); }
            else if (mType == dataType.eDate) { DateTime da, db; DateTime.TryParse(a, out da); DateTime.TryParse(b, out db); result = da.CompareTo(db); }
            else result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            return result * mOrder;
        }

        private string text(ListViewItem pItem)
        {
            return mColumn < pItem.SubItems.Count ? pItem.SubItems[mColumn].Text : "";
        }
    }
}
