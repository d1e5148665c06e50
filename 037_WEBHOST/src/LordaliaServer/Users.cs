using System;
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>Users (SdUsers), their log-out, notes (SdNotes) and the activity log (SdlActivityLog).</summary>
    public partial class LordaliaServer
    {
        private const string cUserSelect = "SELECT * FROM SdUsers";

        public SdlUser LoadUser(int pUserID)
        {
            SdlUser user = one<SdlUser>(cUserSelect + " WHERE UserID=@p0", pUserID);
            if (user != null) user.DoSave = true;
            return user;
        }

        public SdlUser LoadUser2()
        {
            return new SdlUser { UserID = -1, IsActive = true, DoSave = true, Firstname = "", Lastname = "", LoginName = "", LoginPassword = "" };
        }

        public bool SaveUser(ref SdlUser pUser)
        {
            return SaveUser(ref pUser, true);
        }

        /// <summary>Stores the user unless pDoSave is off (a session that keeps its changes to itself).</summary>
        public bool SaveUser(ref SdlUser pUser, bool pDoSave)
        {
            if (!pDoSave) return true;
            SdlUser u = pUser;
            u.UserID = save("SdUsers", "UserID", u.UserID, "Firstname", u.Firstname, "Lastname", u.Lastname, "LoginName", u.LoginName, "LoginPassword", u.LoginPassword,
                "IsActive", u.IsActive, "IsSuperUser", u.IsSuperUser, "AuthApps", u.AuthApps.ToString(), "FloatControl", u.FloatControl ? "1" : "0", "FloatAmount", u.FloatAmount,
                "RibbonSettings", u.RibbonSettings, "RibbonSettingsCMS", u.RibbonSettingsCMS, "ThemeSelection", u.ThemeSelection, "Fingerprint3", u.Fingerprint3,
                "CommCalculateExclTaxes", u.CommCalculateExclTaxes, "CommDeductCCPerc", u.CommDeductCCPerc, "CommInclConfExtras", u.CommInclConfExtras,
                "CommInclResExtras", u.CommInclResExtras, "CommPercOnAccomSales", u.CommPercOnAccomSales, "CommPercOnConfSales", u.CommPercOnConfSales,
                "CommPercOnPosSales", u.CommPercOnPosSales);
            BX.GarletorCache.Reset();
            return true;
        }

        /// <summary>The user leaves the application: the reservations the user held open are free again.</summary>
        public void LogOut(int pUserID, ShAppTypes pCurrentApp)
        {
            exec("DELETE FROM SsOpenReservations WHERE UserID=@p0", pUserID);
        }

        /// <summary>The user of a CRS login name and password; -1 when there is none.</summary>
        public int CRSUserExist(string pUserName, string pPassword)
        {
            return scalarInt("SELECT TOP 1 UserID FROM SdUsers WHERE LoginName=@p0 AND LoginPassword=@p1 AND ISNULL(IsActive,1)=1", pUserName ?? "", pPassword ?? "");
        }

        #region Activity log

        public void AddActivity(string pActivity, ActivityCategory pCategory)
        {
            AddActivity(pActivity, pCategory, -1, -1);
        }

        /// <summary>Logs the activity (SdlActivityLog): its text, category, link and user, now.</summary>
        public void AddActivity(string pActivity, ActivityCategory pCategory, int pLinkID, int pActiveUserID)
        {
            save("SdlActivityLog", "ActivityID", -1, "VenueID", venueID, "UserID", pActiveUserID, "Category", (int)pCategory, "Description", pActivity ?? "",
                "ReferenceID", pLinkID, "DateCreated", DateTime.Now);
        }

        /// <summary>The activities logged from pFrom up to pTo, the latest first.</summary>
        public List<SdlActivity> LoadActivities(DateTime pFrom, DateTime pTo)
        {
            return list<SdlActivity>("SELECT DateCreated,UserID,Category,Description AS Activity,ReferenceID AS LinkID FROM SdlActivityLog WHERE DateCreated>=@p0 AND DateCreated<@p1 "
                + "ORDER BY DateCreated DESC,ActivityID DESC", pFrom, pTo);
        }

        #endregion

        #region Notes

        /// <summary>
        /// The notes of pUserID, done or still to do, only those due by now when pDueOnly; of a folio (reservation
        /// pEntityID) or, for POS, those on no reservation; null when there are none (RES and POS open their notes
        /// window for any list).
        /// </summary>
        public List<SdlNote> LoadAllNotes(int pUserID, bool pCompleted, bool pDueOnly, NoteEntity pEntity, int pEntityID)
        {
            string entity = pEntity == NoteEntity.POS ? " AND ReservationID IS NULL" : pEntityID > 0 ? " AND ReservationID=@p2" : "";
            List<SdlNote> notes = list<SdlNote>("SELECT * FROM SdNotes WHERE UserID=@p0 AND ISNULL(Reminded,0)=@p1" + entity + (pDueOnly ? " AND DueDate<=@p3" : "") + " ORDER BY DueDate",
                pUserID, pCompleted, pEntityID, DateTime.Now);
            return notes.Count > 0 ? notes : null;
        }

        public SdlNote LoadNote()
        {
            return new SdlNote { Description = "", DueDate = DateTime.Now, ReservationID = -1 };
        }

        public void SaveNote(ref SdlNote pNote, int pActiveUserID)
        {
            save("SdNotes", "NoteID", -1, "Description", pNote.Description, "DueDate", pNote.DueDate, "ReservationID", pNote.ReservationID,
                "UserID", pActiveUserID, "UserCreatedID", pActiveUserID, "Reminded", false);
        }

        #endregion
    }
}
