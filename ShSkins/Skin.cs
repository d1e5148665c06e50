using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace ShSkins
{
    /// <summary>
    /// What the reservation screens (ShSkins, ShWizards) share: laying out their controls, and the bookings
    /// work they all do through LordaliaServer (free rooms, the guest, a new reservation, its charges).
    /// </summary>
    internal static class Skin
    {
        // Reservation statuses as the booking chart colours them.
        public const int Confirmed = 0, Provisional = 1, InHouse = 2, CheckedOut = 3, ActiveOut = 4;
        private static readonly string[] sStatusNames = { "Confirmed", "Provisional", "In house", "Checked out", "Active out" };

        #region Layout

        public static void Dialog(Form pForm, string pTitle, int pWidth, int pHeight)
        {
            pForm.Text = pTitle;
            pForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            pForm.StartPosition = FormStartPosition.CenterParent;
            pForm.MaximizeBox = pForm.MinimizeBox = false;
            pForm.ShowInTaskbar = false;
            pForm.ClientSize = new Size(pWidth, pHeight);
        }

        public static T Put<T>(Control pParent, T pControl, string pName, int pX, int pY, int pWidth, int pHeight = 22) where T : Control
        {
            pControl.Name = pName ?? "";
            pControl.SetBounds(pX, pY, pWidth, pHeight);
            pParent.Controls.Add(pControl);
            return pControl;
        }

        public static Label Label(Control pParent, string pText, int pX, int pY, int pWidth = 100)
        {
            Label l = Put(pParent, new Label(), null, pX, pY + 3, pWidth, 18);
            l.Text = pText;
            return l;
        }

        public static TextBox Text(Control pParent, string pName, int pX, int pY, int pWidth)
        {
            return Put(pParent, new TextBox(), pName, pX, pY, pWidth);
        }

        public static Button Button(Control pParent, string pName, string pText, int pX, int pY, EventHandler pClick, int pWidth = 90)
        {
            Button b = Put(pParent, new Button(), pName, pX, pY, pWidth, 26);
            b.Text = pText;
            if (pClick != null) b.Click += pClick;
            return b;
        }

        public static ComboBox Combo(Control pParent, string pName, int pX, int pY, int pWidth)
        {
            ComboBox c = Put(pParent, new ComboBox(), pName, pX, pY, pWidth);
            c.DropDownStyle = ComboBoxStyle.DropDownList;
            return c;
        }

        public static DateTimePicker Date(Control pParent, string pName, int pX, int pY, DateTime pValue)
        {
            DateTimePicker d = Put(pParent, new DateTimePicker(), pName, pX, pY, 150);
            d.Format = DateTimePickerFormat.Custom;
            d.CustomFormat = "ddd dd MMM yyyy";
            d.Value = pValue.Date;
            return d;
        }

        public static NumericUpDown Number(Control pParent, string pName, int pX, int pY, decimal pValue, int pDecimals = 0, decimal pMax = 999)
        {
            NumericUpDown n = Put(pParent, new NumericUpDown(), pName, pX, pY, 80);
            n.DecimalPlaces = pDecimals;
            n.Maximum = pMax;
            n.Minimum = pDecimals > 0 ? -pMax : 0;
            n.Value = pValue;
            FormTemplate.ReadTyping(n);
            return n;
        }

        /// <summary>A details list; each column given as "Title:width".</summary>
        public static ListView List(Control pParent, string pName, int pX, int pY, int pWidth, int pHeight, params string[] pColumns)
        {
            ListView lv = Put(pParent, new ListView(), pName, pX, pY, pWidth, pHeight);
            lv.View = View.Details;
            lv.FullRowSelect = true;
            lv.HideSelection = false;
            lv.MultiSelect = false;
            foreach (string col in pColumns)
            {
                string[] p = col.Split(':');
                lv.Columns.Add(p[0], p.Length > 1 ? int.Parse(p[1]) : 100);
            }
            return lv;
        }

        public static ListViewItem Row(ListView pList, object pTag, params object[] pCells)
        {
            ListViewItem item = new ListViewItem(pCells.Select(c => c is decimal ? Money((decimal)c) : c is DateTime ? ((DateTime)c).ToString("dd MMM yyyy") : (c ?? "").ToString()).ToArray());
            item.Tag = pTag;
            pList.Items.Add(item);
            return item;
        }

        /// <summary>A list of reservations: folio, guest, room, stay and status.</summary>
        public static ListView ResList(Control pParent, string pName, int pX, int pY, int pWidth, int pHeight)
        {
            return List(pParent, pName, pX, pY, pWidth, pHeight, "Folio:60", "Guest:180", "Room:90", "Arrival:95", "Departure:95", "Status:90");
        }

        public static void ShowReservations(ListView pList, IEnumerable<BrameviaReservation> pReservations)
        {
            pList.Items.Clear();
            foreach (BrameviaReservation r in pReservations)
                Row(pList, r, r.ReservationID, GuestName(r), SdlCache.GetProductName(r.ProductID), r.DateArrival, r.DateDeparture, r.IsActive ? StatusName(r.ReservationStatusID) : "Cancelled");
        }

        public static void OpenFolio(int pResID)
        {
            if (pResID > 0) SdlDB.OpenResForm(new SuhReserSkin1(pResID), pResID);
        }

        public static T Selected<T>(ListView pList) where T : class
        {
            return pList.SelectedItems.Count == 0 ? null : pList.SelectedItems[0].Tag as T;
        }

        /// <summary>Fills a combo with the items' texts and selects the one whose ID is pSelectedID.</summary>
        public static void Fill<T>(ComboBox pCombo, IEnumerable<T> pItems, Func<T, int> pID, Func<T, string> pName, int pSelectedID)
        {
            pCombo.Items.Clear();
            foreach (T item in pItems) pCombo.Items.Add(new SdlCache.ComboStruct { mID = pID(item), mDesc = pName(item) ?? "" });
            for (int i = 0; i < pCombo.Items.Count; i++)
                if (((SdlCache.ComboStruct)pCombo.Items[i]).mID == pSelectedID) pCombo.SelectedIndex = i;
        }

        public static int ComboID(ComboBox pCombo)
        {
            return pCombo.SelectedItem == null ? -1 : ((SdlCache.ComboStruct)pCombo.SelectedItem).mID;
        }

        public static string Money(decimal pAmount)
        {
            return pAmount.ToString("#,##0.00");
        }

        #endregion

        #region Lookups

        public static string StatusName(int pStatusID)
        {
            SdlReservationStatus status = SdlCache.GetReservationStatus(pStatusID);
            if (status != null && !string.IsNullOrEmpty(status.Description)) return status.Description;
            return pStatusID >= 0 && pStatusID < sStatusNames.Length ? sStatusNames[pStatusID] : "";
        }

        /// <summary>The guest staying (the first contact), else the group's name, else the folio number.</summary>
        public static string GuestName(BrameviaReservation pRes)
        {
            string name = pRes.Contacts != null && pRes.Contacts.Count > 0 ? SdlCache.DisplayName(pRes.Contacts[0]) : "";
            if (name == "") name = pRes.GroupName ?? "";
            return name == "" ? "#" + pRes.ReservationID : name;
        }

        /// <summary>The active room types that are booked by the night or by the hour (accommodation, conference).</summary>
        public static List<BrameviaProductType> RoomTypes()
        {
            return (SdlCache.ProductTypes ?? new List<BrameviaProductType>()).Where(t => t.IsActive && (t.IsAccommodation || t.IsConference)).OrderBy(t => t.Name).ToList();
        }

        /// <summary>The active rooms of a room type, or of all room types when pTypeID is -1.</summary>
        public static List<BrameviaProduct> Rooms(int pTypeID)
        {
            List<int> types = RoomTypes().Select(t => t.ProductTypeID).ToList();
            return (SdlCache.Products ?? new List<BrameviaProduct>())
                .Where(p => p.IsActive && (pTypeID < 0 ? types.Contains(p.ProductTypeID) : p.ProductTypeID == pTypeID))
                .OrderBy(p => SdlCache.GetProductTypesName(p.ProductTypeID)).ThenBy(p => p.Name).ToList();
        }

        /// <summary>
        /// The rooms of a type (-1: all types) that no active reservation other than pIgnoreResID takes on any
        /// night from pArrival to pDeparture (a no-show takes none, as the service's availability has it).
        /// </summary>
        public static List<BrameviaProduct> FreeRooms(int pTypeID, DateTime pArrival, DateTime pDeparture, int pIgnoreResID)
        {
            List<BrameviaReservation> taken = SdlDB.DBServer.LoadCalendarReservations(pArrival.Date, pDeparture.Date > pArrival.Date ? pDeparture.Date : pArrival.Date.AddDays(1))
                ?? new List<BrameviaReservation>();
            return Rooms(pTypeID).Where(p => !taken.Any(r => r.ProductID == p.ProductID && r.ReservationID != pIgnoreResID && !r.NoShow)).ToList();
        }

        public static List<BrameviaRateName> Rates()
        {
            return (SdlCache.RateNames ?? new List<BrameviaRateName>()).Where(r => r.IsActive).OrderBy(r => r.Name).ToList();
        }

        #endregion

        #region Bookings

        /// <summary>
        /// The venue's contact of that name and e-mail address, or a new contact saved with the details given.
        /// Returns its ContactID (-1 when no name is given or the contact cannot be saved).
        /// </summary>
        public static int Guest(string pFirstname, string pLastname, string pEmail, string pTel)
        {
            pFirstname = (pFirstname ?? "").Trim();
            pLastname = (pLastname ?? "").Trim();
            pEmail = (pEmail ?? "").Trim();
            if (pFirstname == "" && pLastname == "") return -1;
            SdlContact contact = SdlDB.DBServer.LoadContact();
            if (SdlDB.DBServer.SearchGuest(ref contact, pFirstname, pLastname, pEmail) && contact != null && contact.ContactID > 0) return contact.ContactID;
            contact = SdlDB.DBServer.LoadContact();
            SdlDB.DBServer.InitNewContact(ref contact);
            contact.Firstname = pFirstname;
            contact.Lastname = pLastname;
            contact.EmailAddress = pEmail;
            contact.TelNumberCell = (pTel ?? "").Trim();
            contact.VenueID = SdlCache.ActiveVenueID;
            return SdlDB.DBServer.SaveContact(ref contact, SdlCache.ActiveUserID) ? contact.ContactID : -1;
        }

        /// <summary>A new reservation of a room for a stay, with its guest (pContactID, -1 for none).</summary>
        public static BrameviaReservation NewReservation(int pProductID, DateTime pArrival, DateTime pDeparture, int pContactID)
        {
            BrameviaReservation res = SdlDB.DBServer.LoadReservation();
            SdlDB.DBServer.InitialiseReservation(ref res);
            res.ReservationID = -1;
            res.VenueID = SdlCache.ActiveVenueID;
            res.ProductID = pProductID;
            res.DateArrival = pArrival.Date;
            res.DateDeparture = pDeparture.Date;
            res.IsActive = true;
            res.ReservationStatusID = Provisional;
            res.RateNameID = SdlCache.ActiveVenueDefaultRateNameID;
            res.GroupReservationFolio = -1;
            res.UserID = SdlCache.ActiveUserID;
            res.DateCreated = DateTime.Now;
            res.IsConfRoom = SdlCache.IsConference(pProductID);
            res.ContactID = pContactID;
            if (pContactID > 0) SdlDB.DBServer.AddContact(ref res, pContactID);
            return res;
        }

        /// <summary>
        /// Saves a reservation when its room is free for the stay; the message says why not otherwise.
        /// </summary>
        public static bool Save(ref BrameviaReservation pRes, out string pMessage)
        {
            pMessage = "";
            if (pRes.ProductID <= 0) pMessage = "Choose a room.";
            else if (pRes.DateDeparture.Date < pRes.DateArrival.Date || (pRes.DateDeparture.Date == pRes.DateArrival.Date && !pRes.IsConfRoom))
                pMessage = "The departure must be after the arrival.";
            else if (pRes.IsActive && SdlDB.DBServer.CountReservationsOnProduct1(pRes.DateArrival.Date, pRes.DateDeparture.Date, "", "", pRes.ProductID, pRes.ReservationID) > 0)
                pMessage = SdlCache.GetProductName(pRes.ProductID) + " is booked on some of these days.";
            if (pMessage != "") return false;
            bool isNew = pRes.ReservationID <= 0;
            if (!SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID))
            {
                pMessage = "The reservation could not be saved.";
                return false;
            }
            SdlDB.DBServer.AddActivity(isNew ? "Reservation made" : "Reservation changed", ActivityCategory.Reservation, pRes.ReservationID, SdlCache.ActiveUserID);
            return true;
        }

        /// <summary>
        /// Books rooms for one stay, each a reservation; as a group (pGroup) they join the group of folio
        /// pGroupFolio, or with none the group whose folio is its first room's. Returns the reservations saved;
        /// pMessage says why a room could not be.
        /// </summary>
        public static List<BrameviaReservation> Book(IEnumerable<int> pRooms, DateTime pArrival, DateTime pDeparture, int pContactID, bool pGroup, string pGroupName,
                                                     short pAdults, int pRateNameID, int pGroupFolio, out string pMessage)
        {
            List<int> rooms = pRooms.ToList();
            List<BrameviaReservation> saved = new List<BrameviaReservation>();
            bool group = pGroup;
            pMessage = rooms.Count == 0 ? "Choose the rooms to book." : "";
            foreach (int room in rooms)
            {
                BrameviaReservation res = NewReservation(room, pArrival, pDeparture, pContactID);
                res.Adults = pAdults;
                if (pRateNameID > 0) res.RateNameID = pRateNameID;
                res.GroupName = group ? (pGroupName ?? "").Trim() : "";
                res.GroupReservationFolio = pGroupFolio;
                if (!Save(ref res, out pMessage)) break;
                if (group)
                {
                    if (pGroupFolio <= 0) pGroupFolio = res.ReservationID;
                    JoinGroup(res, pGroupFolio);
                }
                saved.Add(res);
            }
            return saved;
        }

        /// <summary>Makes a saved reservation part of the group whose folio is pGroupFolio (its own ID for the group's first room).</summary>
        public static void JoinGroup(BrameviaReservation pRes, int pGroupFolio)
        {
            pRes.GroupReservationFolio = pGroupFolio;
            SdlDB.DBServer.ChangeGroupFolio(pRes.ReservationID, pGroupFolio);
        }

        /// <summary>
        /// Checks a reservation in (pIn) or out, and saves it; out with a balance, when the user agrees, leaves it
        /// active out. Returns null when done, else why not ("" when the user declined).
        /// </summary>
        public static string CheckInOut(IWin32Window pOwner, BrameviaReservation pRes, bool pIn)
        {
            if (pIn && !(pRes.ReservationStatusID == Confirmed || pRes.ReservationStatusID == Provisional))
                return "Only a confirmed or provisional reservation can be checked in.";
            if (pIn && pRes.DateArrival.Date > DateTime.Today)
                return "The guest arrives on " + pRes.DateArrival.ToString("dd MMM yyyy") + ".";
            if (!pIn && pRes.ReservationStatusID != InHouse)
                return "Only an in-house reservation can be checked out.";
            int status = pIn ? InHouse : CheckedOut;
            if (!pIn)
            {
                SdlDB.DBServer.UpdateBalances(pRes.ReservationID);
                decimal balance = Balance(pRes.ReservationID);
                if (!SdlCache.IsZero(balance))
                {
                    if (MessageBox.Show(pOwner, "The folio has a balance of " + Money(balance) + ". Check out and leave the balance open (active out)?", "Check out",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return "";
                    status = ActiveOut;
                }
            }
            int old = pRes.ReservationStatusID;
            pRes.ReservationStatusID = status;
            if (!SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID))
            {
                pRes.ReservationStatusID = old;
                return "The reservation could not be saved.";
            }
            SdlDB.DBServer.AddActivity((pIn ? "Checked in" : "Checked out") + " folio " + pRes.ReservationID, ActivityCategory.Reservation, pRes.ReservationID, SdlCache.ActiveUserID);
            return null;
        }

        /// <summary>The transactions of a folio, cancelled ones included.</summary>
        public static List<BrameviaTransaction> Transactions(int pResID)
        {
            BrameviaTransaction tran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Normal);
            return SdlDB.DBServer.GetReservationGroupTransactions(tran, pResID, true) ?? new List<BrameviaTransaction>();
        }

        /// <summary>What a folio owes: its charges less its payments, leaving out what was cancelled.</summary>
        public static decimal Balance(int pResID)
        {
            return Transactions(pResID).Where(t => !Cancelled(t)).Sum(t => t.Amount);
        }

        /// <summary>A transaction that was cancelled, or the entry that cancels one.</summary>
        public static bool Cancelled(BrameviaTransaction pTran)
        {
            return pTran.CancelTransactionID > 0;
        }

        /// <summary>A charge of pQuantity of a product at pUnitPrice on a folio, its tax worked out, ready to post.</summary>
        public static BrameviaTransaction Charge(BrameviaReservation pRes, int pAccountID, int pProductID, short pQuantity, decimal pUnitPrice, DateTime pDate)
        {
            BrameviaTransaction tran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Charge);
            tran.ReservationID = pRes.ReservationID;
            tran.ContactID = pRes.ContactID;
            tran.AccountID = pAccountID > 0 ? pAccountID : -1;
            tran.ProductID = pProductID;
            tran.Quantity = pQuantity;
            tran.UnitPrice = pUnitPrice;
            tran.Amount = pQuantity * pUnitPrice;
            tran.DateEffective = pDate.Date;
            tran.Comments = SdlCache.GetProductName(pProductID);
            tran.RateNameID = -1;
            tran.PackageID = -1;
            tran.UserID = SdlCache.ActiveUserID;
            Tax(tran);
            return tran;
        }

        /// <summary>The tax held in a charge, by its product's tax.</summary>
        public static void Tax(BrameviaTransaction pTran)
        {
            pTran.Tax1ID = SdlDB.DBServer.GetProductTaxID(pTran.ProductID);
            TaxInfo tax = SdlCache.GetTaxInfo(pTran.Tax1ID);
            pTran.Tax1Perc = tax == null ? 0 : tax.mPercentage;
            pTran.Tax1 = SdlCache.CalculateTax(pTran.Amount, pTran.Tax1ID);
        }

        /// <summary>Posts transactions to their folio and brings its balances up to date.</summary>
        public static bool Post(IEnumerable<BrameviaTransaction> pTrans, int pResID)
        {
            bool ok = true;
            foreach (BrameviaTransaction t in pTrans)
            {
                BrameviaTransaction tran = t;
                ok &= SdlDB.DBServer.SaveNewTransaction(ref tran, -1, -1, tran.ProductID, -1, false, SdlCache.ActiveUserID);
            }
            SdlDB.DBServer.UpdateBalances(pResID);
            return ok;
        }

        /// <summary>
        /// Puts the lines of pTrans not invoiced yet (nor cancelled) on invoices, one for the guest and one for each
        /// account, of a folio (pRes) or a group (pGroup: pRes its group folio, pReses its rooms), and produces
        /// each in the venue's invoice format. Returns the invoices made; pMessage says what went wrong.
        /// </summary>
        public static List<int> Invoice(BrameviaReservation pRes, List<BrameviaReservation> pReses, List<BrameviaTransaction> pTrans, bool pGroup, out string pMessage)
        {
            List<int> made = new List<int>();
            List<BrameviaTransaction> open = pTrans.Where(t => !Cancelled(t) && t.InvoiceID <= 0).ToList();
            pMessage = open.Count == 0 ? "Every line is invoiced already." : "";
            foreach (IGrouping<int, BrameviaTransaction> side in open.GroupBy(t => t.AccountID > 0 ? t.AccountID : -1))
            {
                BrameviaInvoice inv = SdlDB.DBServer.LoadInvoice();
                inv.ReservationID = pRes.ReservationID;
                inv.AccountID = side.Key;
                inv.ContactID = side.Key > 0 ? -1 : pRes.ContactID;
                inv.VenueID = SdlCache.ActiveVenueID;
                inv.DateCreated = inv.IssueDate = DateTime.Now;
                inv.Comments = (pGroup ? "Group folio: " : "Folio: ") + pRes.ReservationID + " - " + (side.Key > 0 ? SdlCache.GetAccountName(side.Key) : pGroup ? pRes.GroupName : GuestName(pRes));
                inv.Transactions = side.ToList();
                string error;
                if (!SdlDB.DBServer.SaveInvoice(ref inv, out error, SdlCache.ActiveUserID))
                {
                    pMessage = "The invoice could not be saved. " + error;
                    break;
                }
                made.Add(inv.InvoiceID);
                SdlAccount account = side.Key > 0 ? SdlDB.DBServer.LoadAccount(side.Key) : null;
                InvoiceTypeConsts type = side.Key > 0 ? InvoiceTypeConsts.FOR_ACCOUNT : pGroup ? InvoiceTypeConsts.FOR_GROUP_RESPONSIBLE : InvoiceTypeConsts.FOR_GUEST;
                new DorraVan.SulWordInvoiceClass(inv.InvoiceID, false, false, pRes, inv.ContactID, account, inv.Transactions, pReses, type, false, pGroup);
            }
            return made;
        }

        #endregion
    }
}
