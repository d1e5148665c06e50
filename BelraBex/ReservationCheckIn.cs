/*
 * Handles the guest-facing reservation steps: check-in details saved onto the guest's contact, a
 * text summary of the guests attached to the reservation, check-out, device registration and the
 * reservation calendar. Each method opens its own database handler, runs its statements and
 * returns, sharing no state except the object it is called on. Contacts and reservations are
 * updated in place. Devices and calendar settings are rewritten by a delete followed by an insert,
 * keeping one row per MAC address or per user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// A guest's details taken at check-in (the check-in app, the eGuest registration form): stored on the guest's
    /// contact, and the reservation booked in-house at a check-in.
    /// </summary>
    public class BrameviaReservationCheckIn
    {
        /// <summary>
        /// Used only by a full check-in, to set this reservation's status.
        /// </summary>
        public int ReservationID { get; set; }
        /// <summary>
        /// Save overwrites it with the in-house status on a full check-in, so the object shows the
        /// status it wrote.
        /// </summary>
        public int ReservationStatusID { get; set; }
        /// <summary>
        /// The SdContacts row that Save updates, and the value Save returns on success.
        /// </summary>
        public int ContactID { get; set; }
        public int TitleID { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string IDNo { get; set; }
        public string PassportNo { get; set; }
        public string EmailAddress { get; set; }
        public string TelNumberCell { get; set; }
        public string TelNumberHome { get; set; }
        public string AddressPostalAddress { get; set; }
        public string AddressPostalCode { get; set; }
        public int CountryID { get; set; }
        public string CarRegistration1 { get; set; }
        public int ContactText1ID { get; set; }
        public int ContactText2ID { get; set; }
        /// <summary>The guest's photo (SdImages), -1 for none.</summary>
        public int Photo { get; set; } = -1;
        /// <summary>The photo as sent, base64.</summary>
        public string PhotoString { get; set; }
        /// <summary>
        /// Becomes true only after the contact update hits a row. A failed save returns -1 and
        /// leaves it as it was.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>Stores the details on the contact; a check-in (not a pre-check-in or eGuest form) books the guest in. Answers the contact.</summary>
        public int Save(bool pPreCheckIn, bool pIsEGuest)
        {
            // The contact update and the reservation update share this one handler, each with its
            // own command.
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdContacts SET TitleID=@TitleID,FirstName=@FirstName,LastName=@LastName,IdentityNumber=@IDNo,PassPortNumber=@PassportNo,Email=@Email," +
                                  "TelNumberCell=@Cell,TelNumberHome=@Home,AddressPostalAddress=@Address,AddressPostalCode=@Code,CountryID=@CountryID,CarReg=@CarReg," +
                                  "ContactText1ID=@Text1,ContactText2ID=@Text2,Photo=@Photo WHERE ContactID=@ContactID");
                // The values and names arrays are paired by position, so a new field has to go
                // into both at the same place and into the SQL. The parameter type comes from each
                // value's runtime type: ints such as CountryID become Int32, and everything else,
                // strings and nulls included, is sent as String.
                object[] lValues = { TitleID, Firstname, Lastname, IDNo, PassportNo, EmailAddress, TelNumberCell, TelNumberHome, AddressPostalAddress, AddressPostalCode, CountryID, CarRegistration1, ContactText1ID, ContactText2ID, Photo, ContactID };
                string[] lNames = { "@TitleID", "@FirstName", "@LastName", "@IDNo", "@PassportNo", "@Email", "@Cell", "@Home", "@Address", "@Code", "@CountryID", "@CarReg", "@Text1", "@Text2", "@Photo", "@ContactID" };
                for (int i = 0; i < lNames.Length; i++)
                    lDb.AddParameter(lNames[i], lValues[i] is int ? DbType.Int32 : DbType.String, lValues[i], ParameterDirection.Input);
                // When no contact row matched, -1 is returned, the reservation is not touched and
                // Saved stays false.
                if (lDb.ExecuteNonQuery() <= 0)
                    return -1;
                // Pre-check-in and the eGuest form save only the contact. Only a full check-in
                // also books the guest in-house.
                if (!pPreCheckIn && !pIsEGuest)
                {
                    ReservationStatusID = (int)Enums.ReservationStatus.Inhouse;
                    lDb.CreateCommand("UPDATE SdReservations SET ReservationStatusID=@Status WHERE ReservationID=@ReservationID");
                    lDb.AddParameter("@Status", DbType.Int32, ReservationStatusID, ParameterDirection.Input);
                    lDb.AddParameter("@ReservationID", DbType.Int32, ReservationID, ParameterDirection.Input);
                    lDb.ExecuteNonQuery();
                }
            }
            Saved = true;
            return ContactID;
        }

        /// <summary>Attaches to the reservation a document of the guests' details as taken at (pre-)check-in or on the eGuest form.</summary>
        public static bool GenerateGuestDetailsDocument(int pReservationID, List<int> pContactIDs, bool pIsPreCheckIn, bool pIsEGuest)
        {
            // eGuest is tested first, so when both flags are set the heading reads eGuest
            // registration. Lines end with CRLF.
            StringBuilder lText = new StringBuilder((pIsEGuest ? "eGuest registration" : pIsPreCheckIn ? "Pre-check-in" : "Check-in") + " of reservation " + pReservationID + "\r\n");
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                foreach (int lContactID in pContactIDs ?? new List<int>())
                {
                    lDb.CreateCommand("SELECT FirstName,LastName,IdentityNumber,PassPortNumber,Email,TelNumberCell,AddressPostalAddress,AddressPostalCode,CarReg FROM SdContacts WHERE ContactID=@ContactID");
                    lDb.AddParameter("@ContactID", DbType.Int32, lContactID, ParameterDirection.Input);
                    using (DbDataReader lDr = lDb.ExecuteReader())
                        if (lDr.Read())
                            lText.Append("\r\nGuest: " + lDb.SQLGetString(lDr, 0) + " " + lDb.SQLGetString(lDr, 1) + "\r\nID: " + lDb.SQLGetString(lDr, 2) + "\r\nPassport: " + lDb.SQLGetString(lDr, 3) +
                                         "\r\nE-mail: " + lDb.SQLGetString(lDr, 4) + "\r\nCell: " + lDb.SQLGetString(lDr, 5) + "\r\nAddress: " + lDb.SQLGetString(lDr, 6) + " " + lDb.SQLGetString(lDr, 7) +
                                         "\r\nCar registration: " + lDb.SQLGetString(lDr, 8) + "\r\n");
                }
            // The text is stored as UTF-8 bytes under a file name built from the reservation
            // number. The result is whatever SdlAttachment.Save answers.
            return SdlAttachment.Save(new SdlAttachment { ReservationID = pReservationID, fileName = "GuestDetails_" + pReservationID + ".txt", FileData = Encoding.UTF8.GetBytes(lText.ToString()) });
        }
    }

    /// <summary>A guest checking out: the reservation booked out.</summary>
    public class BrameviaReservationCheckOut
    {
        /// <summary>
        /// The reservation to close, and the user recorded as Responsible_UserID.
        /// </summary>
        public int ReservationID { get; set; }
        public int UserID { get; set; }

        /// <summary>
        /// Sets the checked-out status whatever the current status is, and answers true when a
        /// reservation row was updated.
        /// </summary>
        public bool Save()
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdReservations SET ReservationStatusID=@Status,Responsible_UserID=@UserID WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@Status", DbType.Int32, (int)Enums.ReservationStatus.CheckedOut, ParameterDirection.Input);
                lDb.AddParameter("@UserID", DbType.Int32, UserID, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, ReservationID, ParameterDirection.Input);
                return lDb.ExecuteNonQuery() > 0;
            }
        }
    }

    /// <summary>The devices (PCs, tablets) the programs run on, known by their MAC address (SdlDevices).</summary>
    public static class Devices
    {
        /// <summary>
        /// MacAddress is the device's key in SdlDevices, and AppType records which program reported
        /// it.
        /// </summary>
        public class DeviceInfo
        {
            public int AppType { get; set; }
            public string MacAddress { get; set; }
        }

        public class DeviceExecuteInfo
        {
        }

        /// <summary>Records the device and the program it last ran.</summary>
        public static DeviceExecuteInfo Save(DeviceInfo pDeviceInfo)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Delete then insert keeps a single row per MAC address and refreshes AppType and
                // LastSeen, which is the local time of this machine. A null address becomes an
                // empty string, so all devices without one share a single row.
                lDb.CreateCommand("DELETE FROM SdlDevices WHERE MacAddress=@MacAddress; INSERT INTO SdlDevices (MacAddress,AppType,LastSeen) VALUES (@MacAddress,@AppType,@Now)");
                lDb.AddParameter("@MacAddress", DbType.String, pDeviceInfo.MacAddress ?? "", ParameterDirection.Input);
                lDb.AddParameter("@AppType", DbType.Int32, pDeviceInfo.AppType, ParameterDirection.Input);
                lDb.AddParameter("@Now", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            return new DeviceExecuteInfo();
        }
    }

    /// <summary>The reservation calendar: the bookings it shows, and each user's calendar settings.</summary>
    public static class CalendarClass
    {
        /// <summary>
        /// Stored as an int in the user settings, so by declaration order Rooms is 0 and
        /// Conferences is 1. LoadAllReservations maps Conferences to the IsConference flag.
        /// </summary>
        public enum CalendarType { Rooms, Conferences }

        /// <summary>
        /// One reservation as the calendar shows it, with the guest's name joined from the contact.
        /// </summary>
        public class CalendarReservation
        {
            public int ReservationID { get; set; }
            public int GroupReservationID { get; set; }
            public int ProductID { get; set; }
            public int ReservationStatusID { get; set; }
            public string GuestName { get; set; }
            public DateTime DateArrival { get; set; }
            public DateTime DateDeparture { get; set; }
        }

        public class CalendarProperties
        {
            public int UserID { get; set; }
            public CalendarType CalendarType { get; set; }
            public int DaysShown { get; set; }
        }

        /// <summary>The active reservations (or conferences) over the period, on the given products or all.</summary>
        public static List<CalendarReservation> LoadAllReservations(DateTime pStartDate, DateTime pEndDate, CalendarType pCalendarType, List<int> pProductIDs)
        {
            List<CalendarReservation> lReservations = new List<CalendarReservation>();
            string lProducts = "";
            // Builds one placeholder per product so that the IDs go in as parameters; three IDs
            // give "@Product0,@Product1,@Product2". A null or empty list leaves the string empty,
            // and the query then covers all products.
            for (int i = 0; pProductIDs != null && i < pProductIDs.Count; i++) lProducts += (i == 0 ? "" : ",") + "@Product" + i;
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // A reservation is included when it overlaps the period: arrival before the end
                // and departure after the start, both strict. A stay departing exactly at
                // pStartDate is therefore left out. ISNULL puts reservations with no IsConference
                // value on the rooms calendar, and the LEFT JOIN keeps reservations that have no
                // contact.
                lDb.CreateCommand("SELECT R.ReservationID,R.Group_ReservationID,R.ProductID,R.ReservationStatusID,C.FirstName,C.LastName,R.DateArrival,R.DateDepart FROM SdReservations R LEFT JOIN SdContacts C ON C.ContactID=R.ContactID " +
                                  "WHERE R.IsActive=1 AND R.DateArrival<@End AND R.DateDepart>@Start AND ISNULL(R.IsConference,0)=@Conference" +
                                  (lProducts.Length > 0 ? " AND R.ProductID IN (" + lProducts + ")" : "") + " ORDER BY R.DateArrival,R.ReservationID");
                lDb.AddParameter("@Start", DbType.DateTime, pStartDate, ParameterDirection.Input);
                lDb.AddParameter("@End", DbType.DateTime, pEndDate, ParameterDirection.Input);
                // True selects conferences and false selects rooms, matching
                // ISNULL(R.IsConference,0).
                lDb.AddParameter("@Conference", DbType.Boolean, pCalendarType == CalendarType.Conferences, ParameterDirection.Input);
                // Names must match the placeholders built above, so both loops run over the same
                // list in the same order.
                for (int i = 0; pProductIDs != null && i < pProductIDs.Count; i++) lDb.AddParameter("@Product" + i, DbType.Int32, pProductIDs[i], ParameterDirection.Input);
                // Rows are read in arrival order. Trim removes the joining space when either name
                // part comes back empty.
                using (DbDataReader lDr = lDb.ExecuteReader())
                    while (lDr.Read())
                        lReservations.Add(new CalendarReservation
                        {
                            ReservationID = lDb.SQLGetId(lDr, 0), GroupReservationID = lDb.SQLGetId(lDr, 1), ProductID = lDb.SQLGetId(lDr, 2), ReservationStatusID = lDb.SQLGetId(lDr, 3),
                            GuestName = (lDb.SQLGetString(lDr, 4) + " " + lDb.SQLGetString(lDr, 5)).Trim(), DateArrival = lDb.SQLGetDateTime(lDr, 6), DateDeparture = lDb.SQLGetDateTime(lDr, 7)
                        });
            }
            return lReservations;
        }

        public static bool SaveUsersCalendarProperties(CalendarProperties pCalendarSettings)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // Keeps one settings row per user: the old row is deleted and the new one inserted
                // in a single batch. The result is true when the batch reports affected rows.
                lDb.CreateCommand("DELETE FROM SdlUserCalendarProperties WHERE UserID=@UserID; INSERT INTO SdlUserCalendarProperties (UserID,CalendarType,DaysShown) VALUES (@UserID,@CalendarType,@DaysShown)");
                lDb.AddParameter("@UserID", DbType.Int32, pCalendarSettings.UserID, ParameterDirection.Input);
                lDb.AddParameter("@CalendarType", DbType.Int32, (int)pCalendarSettings.CalendarType, ParameterDirection.Input);
                lDb.AddParameter("@DaysShown", DbType.Int32, pCalendarSettings.DaysShown, ParameterDirection.Input);
                return lDb.ExecuteNonQuery() > 0;
            }
        }
    }
}
