/*
 * Asks for a new table's name and covers and lets the user tick in-house rooms to attach to it.
 * The public constructor fills the list from local reservations. The two guest-list constructors
 * chain to a private list-only layout and fill it from the guests they are given. Every row
 * carries a RoomTag in its Tag; ok() collects the ticked tags, loads any missing products, and
 * sets the outputs before closing.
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
    /// A new table's name and covers, and the in-house rooms it is for (ticked in the list). With pRoomsOnly
    /// only rooms are picked; given a remote reservation system's guests, those are listed instead of the
    /// venue's in-house reservations. OK hands back TabName, Covers and Rooms; Cancel leaves them empty.
    /// </summary>
    public class SuhAddTab : PosDialog
    {
        private readonly TextBox mName;
        private readonly NumericUpDown mCovers;
        private readonly ListView mRooms;

        public string TabName { get; private set; }
        public int Covers { get; private set; }
        public List<MiraLorForm.RoomTag> Rooms { get; private set; }

        public SuhAddTab(bool pRoomsOnly, bool pShowRooms, string pName = "", int pCovers = 0) : base(pRoomsOnly ? "In-House Tables" : "Table", 520, 560)
        {
            TabName = "";
            Rooms = new List<MiraLorForm.RoomTag>();
            addLabel("labelName", "Table :", 16, 20, 90, 28);
            mName = addTextBox("textBoxName", pName, 110, 16, 250);
            addLabel("labelCovers", "Covers :", 370, 20, 70, 28);
            // Object initialisers run in order, so Maximum is raised to 999 before Value is set; a
            // pCovers below 0 or above 999 throws.
            mCovers = new NumericUpDown { Name = "numericCovers", Location = new System.Drawing.Point(440, 16), Width = 64, Maximum = 999, Value = pCovers,
                                          Font = new System.Drawing.Font("Arial", 14F) };
            ReadTyping(mCovers);
            Controls.Add(mCovers);
            // In rooms-only mode the name and covers stay visible but cannot be edited.
            mName.Enabled = mCovers.Enabled = !pRoomsOnly;
            mRooms = addList("listViewRooms", 16, 60, 488, 400, true, "Room:150", "Guest:230", "Folio:90");
            // The list appears when only rooms are picked, or when rooms were asked for and the
            // active terminal does not exclude the reservation system.
            bool showRooms = pRoomsOnly || (pShowRooms && !SdlCache.ActiveTerminal.ExcludeResSystem);
            mRooms.Visible = showRooms;
            if (showRooms)
            {
                DBParam status = new DBParam { Name = "@Status", DBType = SqlDbType.Int, Value = LANREVO.Row_ReservationStatus.InHouse };
                // The five columns are read by position below: reservation, contact, room product
                // name, guest name and group. ISNULL keeps a missing name part from nulling the
                // whole guest name, and the later Trim drops the stray space: a null first name
                // with last name Smith gives Smith.
                string sql = "SELECT R.ReservationID, R.ContactID, (SELECT P.Name FROM SdlProducts P (NOLOCK) WHERE P.ProductID=R.ProductID)," +
                             " (SELECT ISNULL(C.Firstname,'') + ' ' + ISNULL(C.Lastname,'') FROM " + SdlCache.ContactTableName + " C (NOLOCK) WHERE C.ContactID=R.ContactID), R.GroupName" +
                             " FROM SdReservations R (NOLOCK) WHERE R.ReservationStatusID=@Status ORDER BY R.ReservationID";
                // Local rows have no account, so AccountID is -1, and their products are loaded
                // only in ok().
                foreach (DataRow r in SdlDB.GetDataSetTable(DBServer.GetDataSet2(sql, new List<DBParam> { status })).Rows)
                    addRoom(new MiraLorForm.RoomTag { ReservationID = SQLGetId(r[0]), ContactID = SQLGetId(r[1]), AccountID = -1, RoomName = SQLGetString(r[2]),
                                                      GuestName = SQLGetString(r[3]).Trim(), GroupName = SQLGetString(r[4]) });
            }
            buttons();
        }

        /// <summary>
        /// The trailing false selects the private constructor. Each guest's products come with it,
        /// so ok() reloads them only when g.Products is null; only the last name is shown.
        /// </summary>
        public SuhAddTab(List<POSRemoteResInHouseGuests> pGuests) : this(true, true, "", 0, false)
        {
            foreach (POSRemoteResInHouseGuests g in pGuests ?? new List<POSRemoteResInHouseGuests>())
                addRoom(new MiraLorForm.RoomTag { ReservationID = g.ReservationID, ContactID = g.ContactID, AccountID = g.AccountID, RoomName = g.RoomName,
                                                  GuestName = g.LastName, GroupName = "", UnProcessedProductsDetail = g.Products });
        }

        /// <summary>
        /// Bookings carry no contact, account or products, so ok() loads the products by BookingID;
        /// the guest shown is the first client, or blank when there is none.
        /// </summary>
        public SuhAddTab(List<POSNightsBridgeInHouseRoom> pGuests) : this(true, true, "", 0, false)
        {
            foreach (POSNightsBridgeInHouseRoom g in pGuests ?? new List<POSNightsBridgeInHouseRoom>())
                addRoom(new MiraLorForm.RoomTag { ReservationID = g.BookingID, ContactID = -1, AccountID = -1, RoomName = g.RoomName, GroupName = "",
                                                  GuestName = g.Clients != null && g.Clients.Count > 0 ? SdlCache.DisplayName(g.Clients[0]) : "" });
        }

        /// <summary>
        /// Lays out only the list and the buttons. The hidden name box and the NumericUpDown, which
        /// is never added to the form, keep ok() working unchanged, so it yields an empty TabName
        /// and 0 covers.
        /// </summary>
        private SuhAddTab(bool pRoomsOnly, bool pShowRooms, string pName, int pCovers, bool pLocalRooms) : base("In-House Tables", 520, 560)
        {
            TabName = "";
            Rooms = new List<MiraLorForm.RoomTag>();
            mName = addTextBox("textBoxName", pName, 110, 16, 250);
            mName.Visible = false;
            mCovers = new NumericUpDown();
            mRooms = addList("listViewRooms", 16, 16, 488, 444, true, "Room:150", "Guest:230", "Folio:90");
            buttons();
        }

        private void buttons()
        {
            // Enter runs ok() through AcceptButton, and Escape closes with Cancel through
            // CancelButton, which leaves the outputs at their empty defaults.
            AcceptButton = addButton("buttonOK", "OK", 218, 470, 140, 74, (s, e) => ok());
            CancelButton = addButton("buttonClose", "Cancel", 364, 470, 140, 74, DialogResult.Cancel);
        }

        private void addRoom(MiraLorForm.RoomTag pRoom)
        {
            // The Folio column shows the reservation ID; the Tag is what ok() reads back.
            mRooms.Items.Add(new ListViewItem(new[] { pRoom.RoomName, pRoom.GuestName, pRoom.ReservationID.ToString() }) { Tag = pRoom });
        }

        private void ok()
        {
            foreach (ListViewItem item in mRooms.CheckedItems)
            {
                MiraLorForm.RoomTag room = (MiraLorForm.RoomTag)item.Tag;
                if (room.UnProcessedProductsDetail == null)
                    room.UnProcessedProductsDetail = GetUnProcessedProducts(room.ReservationID, room.AccountID, room.ContactID);
                Rooms.Add(room);
            }
            TabName = mName.Text.Trim();
            Covers = (int)mCovers.Value;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The reservation's products not yet put through the POS and not blocked from it, for its account
        /// or guest.
        /// </summary>
        public static List<ReservationProductDetails> GetUnProcessedProducts(int pResID, int pAccountID, int pContactID)
        {
            // A reservation ID of zero or less skips the database and, like a null result, gives
            // an empty list.
            List<ReservationProductDetails> products = pResID > 0 ? DBServer.GetReservationsUnProcessedProducts(pResID) : null;
            if (products == null) return new List<ReservationProductDetails>();
            // Select stamps each kept product in place with the given account and contact, so the
            // products of a local room get AccountID -1.
            return products.Where(p => !p.IsPOSPrinted && !p.BlockPOS).Select(p => { p.AccountID = pAccountID; p.ContactID = pContactID; return p; }).ToList();
        }
    }
}
