/*
 * Reads users from SdUsers, preferring the linked contact's name, and writes activity-log and
 * month-end rows. SdlUser reuses the SdlContact fields; its constructor and LoadAll share one
 * SELECT and one row reader, so cSelect's column order is fixed by read. SdlActivityLog and
 * SdlMonthEnds each insert one row and return whether a row was written. Non-positive IDs are
 * stored as NULL, and each row is stamped with local time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// A user of the system (SdUsers), with the name of its contact.
    /// </summary>
    public partial class SdlUser : SdlContact
    {
        /// <summary>
        /// The LEFT JOIN keeps users with no contact. ISNULL then falls back to the user's own name
        /// columns, and also does so when the contact's name is NULL. Columns 0–5 are the ones read
        /// reads.
        /// </summary>
        private const string cSelect = "SELECT U.UserID,U.ContactID,ISNULL(C.FirstName,U.Firstname),ISNULL(C.LastName,U.Lastname),U.IsActive,U.LoginName FROM SdUsers U LEFT JOIN SdContacts C ON C.ContactID=U.ContactID";

        public SdlUser()
        {
        }

        /// <summary>Loads the user with this ID; UserID stays -1 when there is none.</summary>
        public SdlUser(int pUserID)
        {
            // A non-positive ID returns without a database call, leaving UserID at -1.
            if (pUserID <= 0) return;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(cSelect + " WHERE U.UserID=@UserID");
                db.AddParameter("@UserID", DbType.Int32, pUserID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                    if (dr.Read()) read(db, dr, this);
            }
        }

        /// <summary>Every user, by surname.</summary>
        public static List<SdlUser> LoadAll()
        {
            List<SdlUser> users = new List<SdlUser>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Sorts by the fourth and third selected columns, that is surname then first name.
                db.CreateCommand(cSelect + " ORDER BY 4,3");
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read()) users.Add(read(db, dr, new SdlUser()));
            }
            return users;
        }

        /// <summary>
        /// Fills only these six fields; the password and the details keep their defaults. It
        /// returns the same object so the caller can add it in one step.
        /// </summary>
        private static SdlUser read(IDatabase db, DbDataReader dr, SdlUser user)
        {
            user.UserID = db.SQLGetId(dr, 0);
            user.ContactID = db.SQLGetId(dr, 1);
            user.Firstname = db.SQLGetString(dr, 2);
            user.Lastname = db.SQLGetString(dr, 3);
            // A NULL flag counts as active.
            user.IsActive = dr.IsDBNull(4) || db.SQLGetBoolean(dr, 4);
            user.LoginName = db.SQLGetString(dr, 5);
            return user;
        }
    }

    /// <summary>
    /// The activity log (SdlActivityLog): what a user did, when, in which category.
    /// </summary>
    public class SdlActivityLog
    {
        public static bool AddActivity(string pDescription, Enums.ActivityCategory pCategory, int pReferenceID, int pUserID)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("INSERT INTO SdlActivityLog (VenueID,UserID,Category,Description,ReferenceID,DateCreated) VALUES (@VenueID,@UserID,@Category,@Description,@ReferenceID,@DateCreated)");
                // With no active venue in GarletorCache the row is stored with a NULL venue.
                db.AddParameter("@VenueID", DbType.Int32, GarletorCache.ActiveVenue == null ? (object)DBNull.Value : GarletorCache.ActiveVenue.VenueID, ParameterDirection.Input);
                db.AddParameter("@UserID", DbType.Int32, pUserID > 0 ? (object)pUserID : DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@Category", DbType.Int32, (int)pCategory, ParameterDirection.Input);
                db.AddParameter("@Description", DbType.String, pDescription ?? "", ParameterDirection.Input);
                db.AddParameter("@ReferenceID", DbType.Int32, pReferenceID > 0 ? (object)pReferenceID : DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                // True when at least one row was inserted.
                return db.ExecuteNonQuery() > 0;
            }
        }
    }

    /// <summary>The activity log, SdlActivityLog.</summary>
    public class GarletorActivityLog : SdlActivityLog { }

    /// <summary>The month-ends (SdlMonthEnds).</summary>
    public static class SdlMonthEnds
    {
        /// <summary>Records a month-end with its date, creation time and user.</summary>
        public static bool UpdateMonthEndID(int pMonthEndID, DateTime pMonthEndDate, SdlUser pUser)
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Always inserts and never updates an existing month-end row.
                db.CreateCommand("INSERT INTO SdlMonthEnds (MonthEndID,MonthEndDate,DateCreated,UserID) VALUES (@MonthEndID,@MonthEndDate,@DateCreated,@UserID)");
                db.AddParameter("@MonthEndID", DbType.Int32, pMonthEndID, ParameterDirection.Input);
                db.AddParameter("@MonthEndDate", DbType.DateTime, pMonthEndDate, ParameterDirection.Input);
                db.AddParameter("@DateCreated", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                // A null user or a non-positive UserID is stored as NULL.
                db.AddParameter("@UserID", DbType.Int32, pUser != null && pUser.UserID > 0 ? (object)pUser.UserID : DBNull.Value, ParameterDirection.Input);
                return db.ExecuteNonQuery() > 0;
            }
        }
    }
}
