/*
 * One list dialog serves four pickers, chosen by FormType. The constructor fills rows whose Tag is
 * an int id: the product's selling options, the table's rooms, the other open tables or the active
 * users. Only the selling-options list has checkboxes, so ok reads the checked rows there and the
 * selected rows everywhere else. Skip and Skip All close with Cancel and leave SelectedIDs empty,
 * each setting a flag the caller checks to decide what to skip next.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using static JalvaVel.SdlDB;

namespace MiraLor
{
    /// <summary>
    /// Picks from a list: a product's selling options of one group (several may be ticked; Skip leaves the
    /// product's other groups, Skip All the remaining products'), the rooms of a table, the other open tables,
    /// or the staff. SelectedIDs holds the ids picked, none when closed.
    /// </summary>
    public class SuhSellingOptions : PosDialog
    {
        public enum FormType { SellingOptions, Rooms, Tables, Users }

        private readonly ListView mList;
        private readonly FormType mFormType;

        public List<int> SelectedIDs { get; private set; }
        public List<SdlModifierRules> ModifierRules { get; set; }
        public List<int> PrevSelected { get; private set; }
        public bool SkipAll { get; private set; }
        public bool SkipProduct { get; private set; }

        /// <summary>
        /// pID is the product (selling options), the table (rooms; the table not to combine with) or unused
        /// (users); pSelectedID is ticked first.
        /// </summary>
        public SuhSellingOptions(int pID, FormType pFormType, int pGroupID = -1, int pSelectedID = -1, List<int> pPrevSelected = null)
            : base(pFormType == FormType.SellingOptions ? "Selling Options" : pFormType == FormType.Rooms ? "Select Room"
                   : pFormType == FormType.Tables ? "Combine with Table" : "Select Staff", 500, 520)
        {
            mFormType = pFormType;
            SelectedIDs = new List<int>();
            PrevSelected = pPrevSelected;
            // Checkboxes are turned on only for selling options, which is what lets several
            // options be picked at once.
            mList = addList("listViewOptions", 16, 16, 468, 400, pFormType == FormType.SellingOptions, "Name:330", "Price:110");
            mList.Font = new System.Drawing.Font("Arial", 14F);
            switch (pFormType)
            {
                case FormType.SellingOptions:
                    BrameviaProduct product = SdlCache.GetProduct(pID);
                    // An option is listed only when it is active, in the requested group and among
                    // the product's own options. An unknown product, or one without options, lists
                    // nothing.
                    foreach (SellingOptions so in SdlCache.SellingOptions.Where(o => o.IsActive && o.GroupID == pGroupID
                                                                               && product != null && product.SellingOptions != null && product.SellingOptions.Contains(o.CommentID)))
                        add(so.CommentID, so.Comment, so.Price > 0 ? so.Price.ToString("0.00") : "");
                    addButton("buttonSkip", "Skip", 16, 430, 110, 74, (s, e) => { SkipProduct = true; DialogResult = DialogResult.Cancel; });
                    addButton("buttonSkipAll", "Skip All", 132, 430, 110, 74, (s, e) => { SkipAll = true; DialogResult = DialogResult.Cancel; });
                    break;
                case FormType.Rooms:
                    BrameviaPosTab tab = new BrameviaPosTab();
                    DBServer.LoadPosTab1(ref tab, pID);
                    // A table with no rooms lists nothing. Each room costs one query to fetch its
                    // product name.
                    foreach (int resID in tab.Rooms ?? new List<int>())
                    {
                        DataTable room = SdlDB.GetDataSetTable(DBServer.GetDataSet2("SELECT (SELECT P.Name FROM SdlProducts P (NOLOCK) WHERE P.ProductID=R.ProductID)" +
                                           " FROM SdReservations R (NOLOCK) WHERE R.ReservationID=@ResID", new List<DBParam> { param("@ResID", resID) }));
                        // Shows the room's product name followed by the reservation id, such as
                        // "Deluxe (4051)". A reservation that is not found still shows " (4051)".
                        add(resID, (room.Rows.Count > 0 ? SQLGetString(room.Rows[0][0]) : "") + " (" + resID + ")", "");
                    }
                    break;
                case FormType.Tables:
                    // Lists every open table except the one given in pID, sorted by name.
                    foreach (DataRow r in SdlDB.GetDataSetTable(DBServer.GetDataSet2("SELECT PosTabID, Name FROM SdPosTabs (NOLOCK) WHERE Closed=" + SQLBoolean(false) +
                                           " AND PosTabID<>@PosTabID ORDER BY Name", new List<DBParam> { param("@PosTabID", pID) })).Rows)
                        add(SQLGetId(r[0]), SQLGetString(r[1]), "");
                    break;
                case FormType.Users:
                    foreach (SdlUser u in SdlCache.Users.Where(u => u.IsActive))
                        add(u.UserID, SdlCache.DisplayName(u), "");
                    break;
            }
            foreach (ListViewItem item in mList.Items)
                if ((int)item.Tag == pSelectedID) { item.Selected = true; item.Checked = mList.CheckBoxes; }
            // A double-click confirms only in single-pick lists, so it cannot end a multi-pick
            // early.
            mList.DoubleClick += (s, e) => { if (!mList.CheckBoxes) ok(); };
            AcceptButton = addButton("buttonOK", "OK", 248, 430, 115, 74, (s, e) => ok());
            CancelButton = addButton("buttonClose", "Close", 369, 430, 115, 74, DialogResult.Cancel);
        }

        /// <summary>
        /// Builds an integer SQL parameter for the rooms and tables queries.
        /// </summary>
        private static DBParam param(string pName, int pValue)
        {
            return new DBParam { Name = pName, DBType = SqlDbType.Int, Value = pValue };
        }

        private void add(int pID, string pName, string pPrice)
        {
            mList.Items.Add(new ListViewItem(new[] { pName, pPrice }) { Tag = pID });
        }

        private void ok()
        {
            IEnumerable<ListViewItem> picked = mList.CheckBoxes ? mList.CheckedItems.Cast<ListViewItem>() : mList.SelectedItems.Cast<ListViewItem>();
            // The ids come from each row's Tag, which add always sets to an int.
            SelectedIDs = picked.Select(i => (int)i.Tag).ToList();
            DialogResult = DialogResult.OK;
        }
    }
}
