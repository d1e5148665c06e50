/*
 * Compares ListView rows by the text of one sub-item column, read as a string, a decimal number or
 * a date. SortListView is the entry point: it builds a new comparer for the clicked column, sets
 * it on the list view and sorts. It reads the previous comparer to decide the direction, so the
 * sort direction is kept only in the comparer attached to the list view.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// Sorts a list view by one column, as text, number or date: a click on the sorted column turns
    /// the order round, a click on another sorts it ascending.
    /// </summary>
    public class SulListViewSorterClass : IComparer
    {
        /// <summary>
        /// Text and DateTime are aliases with the same values as eString and eDate, so either name
        /// selects the same branch in Compare.
        /// </summary>
        public enum dataType { eString, eInt, eDate, Text = eString, DateTime = eDate }

        private readonly int mColumn;
        private readonly dataType mType;
        /// <summary>
        /// Holds 1 for ascending or -1 for descending; Compare multiplies its result by it.
        /// </summary>
        private readonly int mOrder;

        private SulListViewSorterClass(int pColumn, dataType pType, int pOrder)
        {
            mColumn = pColumn;
            mType = pType;
            mOrder = pOrder;
        }

        public static void SortListView(object pListView, int pColumn, dataType pType)
        {
            ListView lv = pListView as ListView;
            // Any object that is not a ListView is ignored.
            if (lv == null) return;
            SulListViewSorterClass old = lv.ListViewItemSorter as SulListViewSorterClass;
            // Clicking the same column again negates the stored order, and any other column starts
            // at 1. For example, clicking column 2 three times gives 1, -1, 1, and then clicking
            // column 0 gives 1.
            lv.ListViewItemSorter = new SulListViewSorterClass(pColumn, pType, old != null && old.mColumn == pColumn ? -old.mOrder : 1);
            lv.Sort();
        }

        public int Compare(object x, object y)
        {
            string a = text(x as ListViewItem), b = text(y as ListViewItem);
            int result;
            if (mType == dataType.eInt)
            {
                decimal da, db;
                // TryParse leaves 0 when parsing fails, so blank or non-numeric cells sort as
                // zero. Unparsable dates, handled the same way below, sort as DateTime.MinValue,
                // the earliest date.
                decimal.TryParse(a, NumberStyles.Any, CultureInfo.CurrentCulture, out da);
                decimal.TryParse(b, NumberStyles.Any, CultureInfo.CurrentCulture, out db);
                result = da.CompareTo(db);
            }
            else if (mType == dataType.eDate)
            {
                System.DateTime da, db;
                System.DateTime.TryParse(a, out da);
                System.DateTime.TryParse(b, out db);
                result = da.CompareTo(db);
            }
            else
                result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            return result * mOrder;
        }

        private string text(ListViewItem pItem)
        {
            // A null item, or a row with fewer sub-items than mColumn + 1, compares as an empty
            // string.
            return pItem != null && mColumn < pItem.SubItems.Count ? pItem.SubItems[mColumn].Text : "";
        }
    }
}
