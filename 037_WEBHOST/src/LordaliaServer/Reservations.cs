using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>
    /// Reservations (SdReservations) with their guests (SxReservationContacts): the booking chart's stays, loading,
    /// saving with the room's availability check, groups, and the counts of stays on a room.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>The reservation's members kept under other column names.</summary>
        private static readonly string[] cResMap = { "AgentID=Agent_AccountID", "OtherAccID=Other_AccountID", "GroupReservationFolio=Group_ReservationID",
            "BookedByContactID=Account_ContactID", "PaymentContactID=Payment_ContactID", "ConfResID=Conf_ReservationID", "DateDeparture=DateDepart",
            "DepositDate=ResDepositDate", "UserText1=UserField1", "UserText3=UserField3", "CancelByUserID=Cancel_UserID", "MarketCatID=MarketCategoryID",
            "CRS_MustCancelBooking=CRS_MustCancell", "IsTempStorage=TempStorage", "AccommodationTotal=AccomodationTotal" };

        /// <summary>Statuses of a stay (ReservationStatusID): 5 is cancelled.</summary>
        internal const int cStatusInHouse = 2, cStatusCheckedOut = 3, cStatusCancelled = 5;

        public BrameviaReservation LoadReservation()
        {
            BrameviaReservation res = new BrameviaReservation();
            InitialiseReservation(ref res);
            return res;
        }

        /// <summary>A new reservation with BelraBex's defaults for the venue (its default rate, arrival and departure times).</summary>
        public void InitialiseReservation(ref BrameviaReservation pRes)
        {
            venue();
            pRes = copy<BrameviaReservation>(new BX.BrameviaReservation());
            pRes.VenueID = venueID;
            pRes.RateNameID = venue().DefaultReservationRateNameID;
            pRes.ETA = venue().TimeArrive;
            pRes.ETD = venue().TimeDepart;
            pRes.Contacts = new List<SdlContact>();
        }

        public BrameviaReservation LoadReservation1(int pResID)
        {
            return loadReservations("WHERE ReservationID=@p0", pResID).FirstOrDefault();
        }

        private List<BrameviaReservation> loadReservations(string pWhere, params object[] pArgs)
        {
            List<BrameviaReservation> list = load<BrameviaReservation>("SELECT * FROM SdReservations " + pWhere, cResMap, pArgs);
            foreach (BrameviaReservation res in list) res.Contacts = reservationContacts(res);
            return list;
        }

        /// <summary>The guest (the reservation's ContactID) first, then the other guests linked to the stay.</summary>
        private List<SdlContact> reservationContacts(BrameviaReservation pRes)
        {
            List<SdlContact> contacts = loadContacts("WHERE ContactID IN (SELECT ContactID FROM SxReservationContacts WHERE ReservationID=@p0) OR ContactID=@p1", pRes.ReservationID, pRes.ContactID);
            return contacts.OrderBy(c => c.ContactID == pRes.ContactID ? 0 : 1).ThenBy(c => c.ContactID).ToList();
        }

        /// <summary>
        /// The venue's active stays on at least one day from pFrom up to pTo, each with its guest first.
        /// </summary>
        public List<BrameviaReservation> LoadCalendarReservations(DateTime pFrom, DateTime pTo)
        {
            return loadReservations("WHERE ISNULL(IsActive,1)=1 AND ISNULL(ReservationStatusID,0)<>@p2 AND DateArrival<@p1 AND DateDepart>@p0 ORDER BY DateArrival",
                pFrom.Date, pTo.Date, cStatusCancelled);
        }

        /// <summary>The group's active stays; null for no group (a folio of 0 or less) or none, as BelraBex's getGroupResers answers.</summary>
        public List<BrameviaReservation> GetGroupReservations(int pGroupReservationFolio)
        {
            List<BrameviaReservation> list = pGroupReservationFolio > 0 ? loadReservations("WHERE Group_ReservationID=@p0 AND ISNULL(IsActive,1)=1 ORDER BY ReservationID", pGroupReservationFolio) : null;
            return list != null && list.Count > 0 ? list : null;
        }

        public bool SaveReservation(ref BrameviaReservation pRes)
        {
            return SaveReservation(ref pRes, pRes.UserID);
        }

        /// <summary>
        /// Stores the reservation (a new one takes the next folio number) with its guests, whose new contacts are
        /// stored first. As BelraBex's BrameviaReservation.save does, a stay is refused (false) when another active stay
        /// holds its room on one of its nights, unless it is a no-show or in temporary storage; a single guest is the
        /// main guest; a stay in no group (folio 0 or less) is stored with no group folio (NULL). The balances stay as the
        /// transactions left them (UpdateBalances), and only a cancelled stay keeps a cancel date.
        /// </summary>
        public bool SaveReservation(ref BrameviaReservation pRes, int pActiveUserID)
        {
            BrameviaReservation res = pRes;
            if (res.Contacts != null)
            {
                for (int i = 0; i < res.Contacts.Count; i++)
                {
                    SdlContact c = res.Contacts[i];
                    if (c.ContactID <= 0) SaveContact(ref c, pActiveUserID);
                    res.Contacts[i] = c;
                }
                if (res.Contacts.Count == 1 || (res.ContactID <= 0 && res.Contacts.Count > 0)) res.ContactID = res.Contacts[0].ContactID;
            }
            if (!res.NoShow && !res.IsTempStorage && CountReservationsOnProduct1(res.DateArrival, res.DateDeparture, "", "", res.ProductID, res.ReservationID) > 0)
                return false;
            bool isNew = res.ReservationID <= 0;
            if (isNew)
            {
                res.DateCreated = DateTime.Now;
                if (res.UserID <= 0) res.UserID = pActiveUserID;
                if (res.VenueID <= 0) res.VenueID = venueID;
            }
            else foreach (DataRow stored in table("SELECT BalanceGuest,BalanceCompany FROM SdReservations WHERE ReservationID=@p0", res.ReservationID).Rows) fill(res, stored);
            bool active = res.IsActive && res.ReservationStatusID != cStatusCancelled;
            res.ReservationID = store("SdReservations", "ReservationID", res.ReservationID, res, cResMap, "Is24Hours", !res.IsConfRoom, "NoShow", res.NoShow,
                "TempStorage", res.IsTempStorage, "IsActive", active, "CancelDate", active ? null : (object)res.CancelDate,
                "Group_ReservationID", res.GroupReservationFolio > 0 ? (object)res.GroupReservationFolio : null);
            if (isNew && res.IsConference && res.ConfResID <= 0)
            {
                res.ConfResID = res.ReservationID;
                exec("UPDATE SdReservations SET Conf_ReservationID=@p0 WHERE ReservationID=@p0", res.ReservationID);
            }
            saveReservationContacts(res);
            pRes = LoadReservation1(res.ReservationID);
            return true;
        }

        private void saveReservationContacts(BrameviaReservation pRes)
        {
            exec("DELETE FROM SxReservationContacts WHERE ReservationID=@p0", pRes.ReservationID);
            if (pRes.Contacts == null) return;
            foreach (SdlContact c in pRes.Contacts.Where(c => c.ContactID > 0).GroupBy(c => c.ContactID).Select(g => g.First()))
                exec("INSERT INTO SxReservationContacts (ReservationID,ContactID,HaveAccount) VALUES (@p0,@p1,@p2)", pRes.ReservationID, c.ContactID, c.ContactID == pRes.ContactID);
        }

        public void AddContact(ref BrameviaReservation pReservation, int pContactID)
        {
            if (pReservation.Contacts == null) pReservation.Contacts = new List<SdlContact>();
            if (pReservation.Contacts.Any(c => c.ContactID == pContactID)) return;
            SdlContact contact = LoadContact(pContactID);
            if (contact != null) pReservation.Contacts.Add(contact);
        }

        public void DeleteAllContacts(ref BrameviaReservation pRes)
        {
            pRes.Contacts = new List<SdlContact>();
            pRes.ContactID = -1;
        }

        public int GetContactID(int pReservationID)
        {
            return scalarInt("SELECT ContactID FROM SdReservations WHERE ReservationID=@p0", pReservationID);
        }

        public string GetGuestName(int pReservationID)
        {
            return scalarString("SELECT ISNULL(C.FirstName,'')+' '+ISNULL(C.LastName,'') FROM SdReservations R INNER JOIN SdContacts C ON C.ContactID=R.ContactID WHERE R.ReservationID=@p0", pReservationID);
        }

        public void ChangeGroupFolio(int pReservationID, int pGroupReservationFolio)
        {
            exec("UPDATE SdReservations SET Group_ReservationID=@p0 WHERE ReservationID=@p1", pGroupReservationFolio > 0 ? (object)pGroupReservationFolio : null, pReservationID);
        }

        /// <summary>
        /// The other active stays (not no-shows, not in temporary storage) on pProductID on a night from pDateArrival
        /// to the night before pDateDeparture, as BelraBex's SdlVenueInfo.countReservationsOnProduct counts them;
        /// pWhere and pStatusIDs narrow them further when given.
        /// </summary>
        public int CountReservationsOnProduct1(DateTime pDateArrival, DateTime pDateDeparture, string pWhere, string pStatusIDs, int pProductID, int pReservationID)
        {
            if (pProductID <= 0) return 0;
            List<object> args = new List<object> { pDateArrival.Date, pDateDeparture.Date.AddDays(-1), pProductID, pReservationID };
            return scalarInt("SELECT COUNT(ReservationID) FROM SdReservations WHERE ISNULL(IsActive,1)=1 AND ISNULL(NoShow,0)=0 AND ISNULL(TempStorage,0)=0"
                + " AND DateDepart>@p0 AND DateArrival<=@p1 AND ProductID=@p2 AND ReservationID<>@p3"
                + (string.IsNullOrEmpty(pStatusIDs) ? "" : " AND ReservationStatusID IN (" + idList(pStatusIDs.Split(',').Select(s => int.Parse(s.Trim())), args) + ")")
                + (string.IsNullOrEmpty(pWhere) ? "" : " AND " + pWhere), args.ToArray());
        }

        public List<DateTime> GetDates1(DateTime pDateArrival, DateTime pDateDeparture, bool pIsConfRoom)
        {
            return (BX.BrameviaReservation.getDates(pDateArrival, pDateDeparture, pIsConfRoom) ?? new DateTime[0]).ToList();
        }

        public int GetFirstVenueProductIDFromConference(int pReservationID)
        {
            return BX.BrameviaReservation.GetFirstVenueProductIDFromConference(pReservationID);
        }
    }
}
