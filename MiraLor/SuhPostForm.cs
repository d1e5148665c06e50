/*
 * Lets the user choose where a table's bill is posted. Each constructor fills the same list
 * through build and add, storing a ReserTagInfo or a remote item in each row's Tag. post copies
 * the one selected Tag into ReserTag when it is a ReserTagInfo, otherwise into SelectedRemoteItem,
 * and closes with OK. Callers read ReserTag, SelectedRemoteItem, CloseToLocalAccount and
 * mCloseButtonPressed after the dialog returns.
 */
using System.Collections;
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
    /// Picks where a table is posted: an in-house reservation (closing to a room), an account, a staff
    /// account (with the table's balance), or an item of a remote reservation system's list. Post fills
    /// ReserTag (or SelectedRemoteItem); Close sets mCloseButtonPressed and leaves them empty.
    /// </summary>
    public class SuhPostForm : PosDialog
    {
        /// <summary>
        /// Carries what a list row posts to. Ids that do not apply to that kind of row are -1, so a
        /// room row has AccountID -1, and an account row has ResID and ContactID -1.
        /// </summary>
        public struct ReserTagInfo
        {
            public int ResID;
            public int AccountID;
            public int ContactID;
            public string Name;
            public string Room;
            public bool IsConference;
        }

        /// <summary>
        /// Starts with every id at -1 and empty text, which is what callers see when nothing is
        /// posted.
        /// </summary>
        public ReserTagInfo ReserTag = new ReserTagInfo { ResID = -1, AccountID = -1, ContactID = -1, Name = "", Room = "" };
        /// <summary>
        /// Set only by the Close button, not when the window is closed any other way.
        /// </summary>
        public bool mCloseButtonPressed = false;
        public object SelectedRemoteItem { get; private set; }
        /// <summary>The remote system's account list was swapped for the venue's own accounts.</summary>
        public bool CloseToLocalAccount { get; private set; }

        private ListView mList;
        private PosButton mPostButton;

        /// <summary>In-house reservations when closing to a room, else the venue's accounts.</summary>
        public SuhPostForm(bool closingRoom) : this(closingRoom, -1, 0) { }

        /// <summary>The staff accounts, for a table with the given balance.</summary>
        public SuhPostForm(decimal pBalance) : base("Employee Accounts", 560, 520)
        {
            build(pBalance, "Account:380", "Number:120");
            // Lists only active accounts whose type id is 7, showing the account id as the number.
            foreach (AccountsStruct a in SdlCache.Accounts.Where(a => a.mIsActive && a.mAccountTypeID == 7))
                add(new ReserTagInfo { AccountID = a.mAccountID, ResID = -1, ContactID = -1, Name = a.mName, Room = "" }, a.mName, a.mAccountID.ToString());
        }

        public SuhPostForm(bool pClosingRoom, int pResID, decimal pBalance) : base(pClosingRoom ? "Post to Reservation" : "Post to Account", 560, 520)
        {
            if (pClosingRoom)
            {
                build(pBalance, "Room:150", "Name:250", "Folio:100");
                // Lists reservations in the in-house status. Each row shows the name of the
                // reservation's product as the room, the guest's first and last name, and the
                // reservation id as the folio.
                DBParam status = new DBParam { Name = "@Status", DBType = SqlDbType.Int, Value = LANREVO.Row_ReservationStatus.InHouse };
                string sql = "SELECT R.ReservationID, R.ContactID, (SELECT P.Name FROM SdlProducts P (NOLOCK) WHERE P.ProductID=R.ProductID)," +
                             " (SELECT ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'') FROM " + SdlCache.ContactTableName + " C (NOLOCK) WHERE C.ContactID=R.ContactID), R.IsConference" +
                             " FROM SdReservations R (NOLOCK) WHERE R.ReservationStatusID=@Status ORDER BY R.ReservationID";
                foreach (DataRow r in SdlDB.GetDataSetTable(DBServer.GetDataSet2(sql, new List<DBParam> { status })).Rows)
                {
                    // Columns are read by position, in the order the query selects them. The name
                    // is trimmed because a missing first or last name leaves a space at one end.
                    ReserTagInfo tag = new ReserTagInfo { ResID = SQLGetId(r[0]), ContactID = SQLGetId(r[1]), AccountID = -1, Room = SQLGetString(r[2]),
                                                          Name = SQLGetString(r[3]).Trim(), IsConference = SQLGetBoolean(r[4]) };
                    // A pResID of zero or less lists every in-house reservation, and the
                    // single-argument constructor passes -1. Any other value lists only the
                    // reservation with that id.
                    if (pResID <= 0 || tag.ResID == pResID) add(tag, tag.Room, tag.Name, tag.ResID.ToString());
                }
            }
            else
            {
                build(pBalance, "Account:380", "Number:120");
                // Every active account is listed, with the number taken from the server rather
                // than the account id.
                foreach (AccountsStruct a in SdlCache.Accounts.Where(a => a.mIsActive))
                    add(new ReserTagInfo { AccountID = a.mAccountID, ResID = -1, ContactID = -1, Name = a.mName, Room = "" }, a.mName, DBServer.GetAccountNumber(a.mAccountID));
            }
        }

        /// <summary>
        /// A remote reservation system's in-house guests or accounts; pBalance is shown when given, and when
        /// posting to an account the venue's own accounts can be chosen instead (CloseToLocalAccount).
        /// </summary>
        public SuhPostForm(IList pRemoteItems, decimal? pBalance = null) : base("Remote Reservations", 560, 520)
        {
            build(pBalance ?? 0, "Name:300", "Room / Number:200");
            // The Local Accounts button is offered only when a balance was given and the items are
            // remote accounts, not guests.
            if (pBalance.HasValue && pRemoteItems is List<POSRemoteResAccount>)
                addButton("buttonLocal", "Local Accounts", 16, 430, 140, 74, (s, e) =>
                {
                    CloseToLocalAccount = true;
                    // Replaces the remote rows with the venue's accounts, each wrapped as a
                    // POSRemoteResAccount. post therefore still puts the pick in
                    // SelectedRemoteItem rather than ReserTag.
                    mList.Items.Clear();
                    foreach (AccountsStruct a in SdlCache.Accounts.Where(a => a.mIsActive))
                        add(new POSRemoteResAccount { AccountID = a.mAccountID, AccountName = a.mName, AccountNumber = a.mAccountID.ToString() }, a.mName, a.mAccountID.ToString());
                });
            // Items of any other type are left out of the list.
            foreach (object item in pRemoteItems)
            {
                if (item is POSRemoteResInHouseGuests) { var g = (POSRemoteResInHouseGuests)item; add(item, g.LastName, g.RoomName); }
                else if (item is POSRemoteResAccount) { var a = (POSRemoteResAccount)item; add(item, a.AccountName, a.AccountNumber); }
                else if (item is POSNightsBridgeInHouseRoom)
                {
                    var n = (POSNightsBridgeInHouseRoom)item;
                    // Shows the first client's display name, or an empty name when the room has no
                    // clients.
                    add(item, n.Clients != null && n.Clients.Count > 0 ? SdlCache.DisplayName(n.Clients[0]) : "", n.RoomName);
                }
            }
        }

        private void build(decimal pBalance, params string[] pColumns)
        {
            // The balance label appears only for a non-zero balance, so the remote constructor
            // called without one shows no label.
            if (pBalance != 0) addLabel("labelBalance", "Balance : " + pBalance.ToString("0.00"), 16, 12, 520, 28);
            mList = addList("listViewPost", 16, 44, 528, 370, false, pColumns);
            mList.Font = new System.Drawing.Font("Arial", 12F);
            mPostButton = addButton("buttonPost", "Post", 258, 430, 140, 74, (s, e) => post());
            addButton("buttonClose", "Close", 404, 430, 140, 74, (s, e) => { mCloseButtonPressed = true; DialogResult = DialogResult.Cancel; });
        }

        private void add(object pTag, params string[] pTexts)
        {
            mList.Items.Add(new ListViewItem(pTexts) { Tag = pTag });
        }

        private void post()
        {
            // Nothing happens unless exactly one row is selected.
            if (mList.SelectedItems.Count != 1) return;
            object tag = mList.SelectedItems[0].Tag;
            if (tag is ReserTagInfo) ReserTag = (ReserTagInfo)tag; else SelectedRemoteItem = tag;
            DialogResult = DialogResult.OK;
        }

        /// <summary>Leaves the list to be browsed only.</summary>
        public void DisablePostButton()
        {
            // Close still works, so the dialog can then only return Cancel.
            mPostButton.Enabled = false;
        }
    }
}
