/*
 * Models one clock-in/clock-out entry in SdTimeAndAttendance, with who closed or changed it, when,
 * the original times and a rate. The two static loaders open a connection from DatabaseHandler for
 * each call and fill instances by column ordinal, so the SELECT column order and the reader
 * indexes must stay in step. Unset values are sentinels: IDs are -1, start-type dates
 * DateTime.MinValue and end-type dates DateTime.MaxValue. SaveUserTimeAndAttendance maps those
 * sentinels onto the SqlDateTime range before writing. Load failures are wrapped and rethrown,
 * while save failures are logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Data;
using System.Data.Common;
using System.Diagnostics.Contracts;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

using SBase;

namespace BelraBex {
    public class TimeAndAttendance {
        #region Properties

        /// <summary>
        /// Primary key of the row; -1 until loaded. On insert this value is not used, since the key
        /// comes from SdlSequence, and the instance is not given the new key.
        /// </summary>
        public int TimeAndAttendanceID {
            get;
            set;
        }

        public int UserID {
            get;
            set;
        }

        public DateTime DateTimeClockin {
            get;
            set;
        }

        /// <summary>
        /// DateTime.MaxValue here is the unset value; on save both MaxValue and MinValue are
        /// written as SqlDateTime.MaxValue.
        /// </summary>
        public DateTime DateTimeClockout {
            get;
            set;
        }

        public int ClockOutUserID {
            get;
            set;
        }

        public int ChangedClockInUserID {
            get;
            set;
        }

        public int ChangedClockOutUserID {
            get;
            set;
        }

        public DateTime ClockinChangedDate {
            get;
            set;
        }

        public DateTime ClockoutChangedDate {
            get;
            set;
        }

        public DateTime OriginalClockInDate {
            get;
            set;
        }

        public DateTime OriginalClockOutDate {
            get;
            set;
        }

        /// <summary>
        /// Negative values are stored as 0 on save; LoadAllClockedInUsers substitutes the user's
        /// PerHourRate from SdUsers when the column is NULL.
        /// </summary>
        public decimal Rate {
            get;
            set;
        }

        #endregion Properties

        /// <summary>
        /// Defaults are the sentinels the rest of the class relies on. GetClockInOutPerUsers
        /// returns such an instance untouched when the user has no rows, so callers can test
        /// TimeAndAttendanceID == -1.
        /// </summary>
        public TimeAndAttendance() {
            TimeAndAttendanceID = -1;
            UserID = -1;
            DateTimeClockin = DateTime.MinValue;
            DateTimeClockout = DateTime.MaxValue;
            ClockOutUserID = -1;
            ChangedClockInUserID = -1;
            ChangedClockOutUserID = -1;
            ClockinChangedDate = DateTime.MinValue;
            ClockoutChangedDate = DateTime.MaxValue;
            OriginalClockInDate = DateTime.MinValue;
            OriginalClockOutDate = DateTime.MaxValue;
            Rate = 0m;
        }

        /// <summary>
        /// Get last pushed on user.
        /// </summary>
        public static TimeAndAttendance GetClockInOutPerUsers(int pUserID) {
            string    xCommand;
            TimeAndAttendance xTimeInAndOut = new TimeAndAttendance();
            try {
                // TOP 1 combined with ORDER BY DateTimeClockin DESC selects the newest clock-in;
                // pUserID is an int, so its ToString yields only a signed number.
                xCommand = "SELECT TOP 1 " +
                            "TimeAndAttendanceID," +
                            "UserID " +
                            ",DateTimeClockin " +
                            ",DateTimeClockout " +
                            ",ClockOutUserID " +
                            ",ChangedClockInUserID " +
                            ",ChangedClockOutUserID " +
                            ",ClockinChangedDate " +
                            ",ClockoutChangedDate " +
                            ",OriginalClockInDate " +
                            ",OriginalClockOutDate " +
                            ",Rate " +
                            " FROM SdTimeAndAttendance " +
                            "WHERE UserID=" + pUserID.ToString()+ " " +
                            "ORDER BY DateTimeClockin DESC";
                // The using blocks dispose the reader before the connection, so both are released
                // even when reading throws.
                using (IDatabase xDbConn = DatabaseHandler.GetDatabaseHandler()) {
                    xDbConn.CreateCommand(xCommand);
                    using (DbDataReader dr = xDbConn.ExecuteReader()) {
                        // Only the first row is read, and a missing row leaves the constructor
                        // defaults in place.
                        if (dr.Read()) {
                            // Indexes 0 to 11 follow the SELECT list order exactly; inserting or
                            // reordering a column there shifts every index below.
                            xTimeInAndOut.TimeAndAttendanceID = dr.GetInt32(0);
                            xTimeInAndOut.UserID = dr.GetInt32(1);
                            xTimeInAndOut.DateTimeClockin = xDbConn.SQLGetDateTime(dr, 2);
                            xTimeInAndOut.DateTimeClockout = xDbConn.SQLGetDateTime(dr, 3);
                            xTimeInAndOut.ClockOutUserID = dr.GetInt32(4);
                            xTimeInAndOut.ChangedClockInUserID = dr.GetInt32(5);
                            xTimeInAndOut.ChangedClockOutUserID = dr.GetInt32(6);
                            xTimeInAndOut.ClockinChangedDate = xDbConn.SQLGetDateTime(dr, 7);
                            xTimeInAndOut.ClockoutChangedDate = xDbConn.SQLGetDateTime(dr, 8);
                            xTimeInAndOut.OriginalClockInDate = xDbConn.SQLGetDateTime(dr, 9);
                            xTimeInAndOut.OriginalClockOutDate = xDbConn.SQLGetDateTime(dr, 10);
                            xTimeInAndOut.Rate = xDbConn.SQLGetDecimal(dr, 11);
                        }
                    }
                }
            } catch (Exception e) {
                // Any failure, including a connection failure, surfaces as this generic exception
                // with the real cause in InnerException.
                throw new Exception("Error loading data", e);
            }
            return xTimeInAndOut;
        }

        /// <summary>
        /// Returns every entry whose clock-in falls within whole calendar days from pStartDate
        /// through pEndDate, newest first. The list is empty, never null, when nothing matches.
        /// </summary>
        public static List<TimeAndAttendance> LoadAllClockedInUsers(DateTime pStartDate, DateTime pEndDate) {
            string xCommand;
            List<TimeAndAttendance> xTimeInAndOutList = new List<TimeAndAttendance>();

            try {
                // The ISNULL with a correlated subquery fills a missing Rate from
                // SdUsers.PerHourRate. If the user row is also missing, the value stays NULL and
                // is handed to SQLGetDecimal.
                xCommand = "SELECT U.TimeAndAttendanceID,U.UserID " +
                                       ",U.DateTimeClockin " +
                                       ",U.DateTimeClockout " +
                                       ",U.ClockOutUserID " +
                                       ",U.ChangedClockInUserID " +
                                       ",U.ChangedClockOutUserID " +
                                       ",U.ClockinChangedDate " +
                                       ",U.ClockoutChangedDate " +
                                       ",U.OriginalClockInDate " +
                                       ",U.OriginalClockOutDate " +
                                       ",ISNULL(U.Rate, (SELECT SdUsers.PerHourRate FROM SdUsers WHERE SdUsers.UserID=U.UserID)) " +
                                " FROM SdTimeAndAttendance U " +
                                " WHERE U.DateTimeClockin != @MaxDate AND U.DateTimeClockin >= @StartDate AND U.DateTimeClockin <= @EndDate" +
                                " ORDER BY U.DateTimeClockin DESC";
                using (IDatabase xDbConn = DatabaseHandler.GetDatabaseHandler()) {
                    xDbConn.CreateCommand(xCommand);
                    // @MaxDate lets the WHERE clause drop rows whose clock-in was stored as the
                    // SqlDateTime.MaxValue sentinel.
                    xDbConn.AddParameter("@MaxDate", DbType.DateTime, SqlDateTime.MaxValue, ParameterDirection.Input);
                    // .Date drops the time part, so the range starts at midnight of the start day.
                    xDbConn.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    // The end is stretched to the last whole second of its day, so an end of 14:10
                    // becomes 23:59:59 on the same day. A clock-in with a fraction of a second
                    // after 23:59:59 falls outside the range.
                    xDbConn.AddParameter("@EndDate", DbType.DateTime, pEndDate.Date.AddHours(23).AddMinutes(59).AddSeconds(59), ParameterDirection.Input);
                    using (DbDataReader dr = xDbConn.ExecuteReader()) {
                        while (dr.Read()) {
                            // A fresh instance per row is needed, since each one is kept in the
                            // list.
                            TimeAndAttendance xTimeInAndOut = new TimeAndAttendance();
                            xTimeInAndOut.TimeAndAttendanceID = dr.GetInt32(0);
                            xTimeInAndOut.UserID = dr.GetInt32(1);
                            xTimeInAndOut.DateTimeClockin = xDbConn.SQLGetDateTime(dr, 2);
                            xTimeInAndOut.DateTimeClockout = xDbConn.SQLGetDateTime(dr, 3);
                            xTimeInAndOut.ClockOutUserID = dr.GetInt32(4);
                            xTimeInAndOut.ChangedClockInUserID = dr.GetInt32(5);
                            xTimeInAndOut.ChangedClockOutUserID = dr.GetInt32(6);
                            xTimeInAndOut.ClockinChangedDate = xDbConn.SQLGetDateTime(dr, 7);
                            xTimeInAndOut.ClockoutChangedDate = xDbConn.SQLGetDateTime(dr, 8);
                            xTimeInAndOut.OriginalClockInDate = xDbConn.SQLGetDateTime(dr, 9);
                            xTimeInAndOut.OriginalClockOutDate = xDbConn.SQLGetDateTime(dr, 10);
                            xTimeInAndOut.Rate = xDbConn.SQLGetDecimal(dr, 11);

                            xTimeInAndOutList.Add(xTimeInAndOut);
                        }
                    }
                }
            } catch (Exception e) {
                throw new Exception("Error loading data", e);
            }
            return xTimeInAndOutList;
        }

        /// <summary>
        /// Inserts when pUpdate is false and updates when it is true. It returns true only if the
        /// command affected at least one row. It returns false without touching the database when
        /// UserID is zero or negative.
        /// </summary>
        public static bool SaveUserTimeAndAttendance(TimeAndAttendance pUserInfo, bool pUpdate) {
            String xCommand = String.Empty;
            bool xSaved = false;
            if (pUserInfo.UserID <=0) {
                return xSaved;
            }
            try {
                if (pUpdate) {
                    // The UPDATE rewrites every column, so fields left at their sentinels
                    // overwrite stored values. The row is matched on both UserID and
                    // TimeAndAttendanceID.
                    xCommand = "UPDATE SdTimeAndAttendance SET UserID=" + Utils.SQLSetIdStr(pUserInfo.UserID) 
                                                        + " ,DateTimeClockin=@DateTimeClockin" 
                                                        + " ,DateTimeClockout=@DateTimeClockout" 
                                                        + " ,ClockOutUserID=" + Utils.SQLSetIdStr(pUserInfo.ClockOutUserID)
                                                        + " ,ChangedClockInUserID=" + Utils.SQLSetIdStr(pUserInfo.ChangedClockInUserID)
                                                        + " ,ChangedClockOutUserID=" + Utils.SQLSetIdStr(pUserInfo.ChangedClockOutUserID)
                                                        + " ,ClockinChangedDate=@ClockinChangedDate" 
                                                        + " ,ClockoutChangedDate=@ClockoutChangedDate"
                                                        + " ,OriginalClockInDate=@OriginalClockInDate"
                                                        + " ,OriginalClockOutDate=@OriginalClockOutDate"
                                                        + " ,Rate=@Rate"
                                                        + " WHERE UserID=" + pUserInfo.UserID.ToString() + "AND TimeAndAttendanceID=" + pUserInfo.TimeAndAttendanceID.ToString();
                } else {
                    // The key is fetched from SdlSequence while the string is built, so the
                    // sequence advances even if the insert later fails.
                    xCommand = "INSERT INTO SdTimeAndAttendance (TimeAndAttendanceID,UserID" + 
                                                ",DateTimeClockin"+
                                                ",DateTimeClockout" +
                                                ",ClockOutUserID" +
                                                ",ChangedClockInUserID" +
                                                ",ChangedClockOutUserID" +
                                                ",ClockinChangedDate" +
                                                ",ClockoutChangedDate" +
                                                ",OriginalClockInDate" +
                                                ",OriginalClockOutDate" +
                                                ",Rate" +
                                                ") VALUES (" +
                            SdlSequence.GetNextValue("SdTimeAndAttendance").ToString() + "," +
                                                Utils.SQLSetIdStr(pUserInfo.UserID) + ",@DateTimeClockin"+
                                                ",@DateTimeClockout" +
                                                "," +Utils.SQLSetIdStr(pUserInfo.ClockOutUserID) +
                                                "," +Utils.SQLSetIdStr(pUserInfo.ChangedClockInUserID) +
                                                "," + Utils.SQLSetIdStr(pUserInfo.ChangedClockOutUserID) +
                                                ",@ClockinChangedDate" +
                                                ",@ClockoutChangedDate" +
                                                ",@OriginalClockInDate" +
                                                ",@OriginalClockOutDate" +
                                                ",@Rate" +
                                                ")";
                }
                using (IDatabase xDbConn = DatabaseHandler.GetDatabaseHandler()) {
                    xDbConn.CreateCommand(xCommand);
                    // DateTime.MinValue lies below the SqlDateTime range, so a direct cast would
                    // throw; the sentinel is therefore mapped to SqlDateTime.MinValue first.
                    xDbConn.AddParameter("@DateTimeClockin", DbType.DateTime, pUserInfo.DateTimeClockin == DateTime.MinValue ? SqlDateTime.MinValue : (SqlDateTime)pUserInfo.DateTimeClockin, ParameterDirection.Input);
                    // End-type dates treat both MinValue and MaxValue as unset and store
                    // SqlDateTime.MaxValue. DateTime.MaxValue is also outside the SqlDateTime
                    // range, and casting it would throw.
                    xDbConn.AddParameter("@DateTimeClockout", DbType.DateTime, pUserInfo.DateTimeClockout == DateTime.MinValue || pUserInfo.DateTimeClockout == DateTime.MaxValue ? SqlDateTime.MaxValue : (SqlDateTime)pUserInfo.DateTimeClockout, ParameterDirection.Input);
                    xDbConn.AddParameter("@ClockinChangedDate", DbType.DateTime, pUserInfo.ClockinChangedDate == DateTime.MinValue ? SqlDateTime.MinValue : (SqlDateTime)pUserInfo.ClockinChangedDate, ParameterDirection.Input);
                    xDbConn.AddParameter("@ClockoutChangedDate", DbType.DateTime, pUserInfo.ClockoutChangedDate == DateTime.MinValue || pUserInfo.ClockoutChangedDate == DateTime.MaxValue ? SqlDateTime.MaxValue : (SqlDateTime)pUserInfo.ClockoutChangedDate, ParameterDirection.Input);
                    xDbConn.AddParameter("@OriginalClockInDate", DbType.DateTime, pUserInfo.OriginalClockInDate == DateTime.MinValue ? SqlDateTime.MinValue : (SqlDateTime)pUserInfo.OriginalClockInDate, ParameterDirection.Input);
                    xDbConn.AddParameter("@OriginalClockOutDate", DbType.DateTime, pUserInfo.OriginalClockOutDate == DateTime.MinValue || pUserInfo.OriginalClockOutDate == DateTime.MaxValue ? SqlDateTime.MaxValue : (SqlDateTime)pUserInfo.OriginalClockOutDate, ParameterDirection.Input);
                    // A negative rate is clamped, so -5 is stored as 0 while 12.5 is stored
                    // unchanged.
                    xDbConn.AddParameter("@Rate", DbType.Decimal, pUserInfo.Rate < 0m ? 0m : pUserInfo.Rate, ParameterDirection.Input);

                    // Zero affected rows, such as an UPDATE whose key matches nothing, yields
                    // false rather than an exception.
                    xSaved = xDbConn.ExecuteNonQuery() > 0;
                }
            } catch (Exception e) {
                // Unlike the loaders, the exception is swallowed after logging, so the caller sees
                // only a false result.
                Utils.WriteLog(e, Utils.LogType.Error);
            }
            return xSaved;
        }
    }
}
