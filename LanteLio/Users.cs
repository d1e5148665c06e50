/*
 * Users.mUsers holds every user and stays empty until loaded. getUser walks it in order and
 * returns the first user with the ID, or null. The static getters on User each look a user up by
 * ID. When the user is missing they return a fallback instead of throwing: -1 for the type, false
 * for administrator, an empty string for text fields, and DateTime.MinValue for the status date.
 */
using System;
using System.Collections;

namespace LanteLio
{
    /// <summary>
    /// A user of the support CRM (agent or administrator) with the support areas assigned to him.
    /// </summary>
    [Serializable]
    public class User
    {
        [Serializable]
        public struct UserAreasStruct
        {
            public int UserID;
            public int SupportAreaID;
        }

        public int UserID = -1;
        public string Username = "";
        public string FirstName = "";
        public string LastName = "";
        public string Tel = "";
        public string Email = "";
        // 0 administrator, 1 agent.
        public int UserType = 1;
        /// <summary>
        /// isAdministrator reads this flag directly rather than testing UserType for 0. Nothing
        /// here keeps the two in step.
        /// </summary>
        public bool IsAdministrator;
        public string Status = "";
        /// <summary>
        /// DateTime.Today is read when each User is constructed, so a new user's status date is
        /// midnight of the day it was created.
        /// </summary>
        public DateTime StatusDate = DateTime.Today;
        public string Notes = "";
        /// <summary>
        /// Every user starts with its own empty list, never null.
        /// </summary>
        public ArrayList UserAreas = new ArrayList();

        public string getDisplayName()
        {
            // A missing name part leaves a stray space. FirstName "Ann" with an empty LastName
            // gives "Ann ".
            return FirstName + " " + LastName;
        }

        public static int getUserType(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            // -1 cannot be confused with the stored types 0 and 1.
            return lUser != null ? lUser.UserType : -1;
        }

        public static bool isAdministrator(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null && lUser.IsAdministrator;
        }

        public static string getUserTel(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null ? lUser.Tel : "";
        }

        public static string getUserEmail(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null ? lUser.Email : "";
        }

        public static string getStatus(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null ? lUser.Status : "";
        }

        public static string getNotes(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null ? lUser.Notes : "";
        }

        public static DateTime getStatusDate(int pUserID)
        {
            User lUser = Users.getUser(pUserID);
            return lUser != null ? lUser.StatusDate : DateTime.MinValue;
        }
    }

    /// <summary>
    /// The users as loaded from the service at start (IXVIZO.Classes.Base.LoadUsersCache).
    /// </summary>
    public class Users
    {
        public static User[] mUsers = new User[0];

        public static User getUser(int pUserID)
        {
            // This scans the whole array on every call, and the first match wins if IDs repeat.
            foreach (User lUser in mUsers)
            {
                if (lUser.UserID == pUserID)
                    return lUser;
            }
            return null;
        }
    }
}
