/*
 * Collects entries describing which room and date ranges went out in rate and availability
 * messages, then writes them in bulk to the RateLogs or AvailabilityLogs table through
 * SdlDB.NewLogConnection. Callers build a list with the AddLogData overloads, one call per
 * message, and pass it to the matching save method. That method supplies the venue, channel and
 * log date used for every row. The per-entry LogID, LogDate, VenueID and ChannelID properties are
 * never read by the save methods, which take those values from their parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// One log entry: a room code and product type with the date range it covered, plus the rate
    /// name ID and rate code for rate logs.
    /// </summary>
    public class LordaliaLogs
    {        
        private int mLogID;
        private DateTime mLogDate;
        private int mVenueID;
        private int mChannelID;
        private int mProductTypeID;
        private String mRoomCode;
        private int mRateNameID;
        private String mRateCode;
        private DateTime mStartDate;
        private DateTime mEndDate;
        public int LogID
        {
            get { return mLogID; }
            set { mLogID = value; }
        }

        public DateTime LogDate
        {
            get { return mLogDate; }
            set { mLogDate = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }
        public String RoomCode
        {
            get { return mRoomCode; }
            set { mRoomCode = value; }
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }
        public String RateCode
        {
            get { return mRateCode; }
            set { mRateCode = value; }
        }
        public DateTime StartDate
        {
            get { return mStartDate; }
            set { mStartDate = value; }
        }
        public DateTime EndDate
        {
            get { return mEndDate; }
            set { mEndDate = value; }
        }

        /// <summary>
        /// Availability overload: copies the message dates, room code and product type, leaving
        /// RateCode null and RateNameID 0. pLogs is passed by ref, so a null list is created here
        /// and handed back to the caller.
        /// </summary>
        public static void AddLogData(ref List<LordaliaLogs> pLogs, SdlReservation.BundleMessage pRateMessage, SdlRoomType.RoomInfo pRoomInfo)
        {
            if (pLogs == null)
            {
                pLogs = new List<LordaliaLogs>();
            }
            
            LordaliaLogs lordaliaLog = new LordaliaLogs();
            lordaliaLog.StartDate = pRateMessage.StartDate;
            lordaliaLog.EndDate = pRateMessage.EndDate;
            lordaliaLog.RoomCode = pRoomInfo.RoomCode;
            lordaliaLog.ProductTypeID = pRoomInfo.ProductTypeID;
            
            pLogs.Add(lordaliaLog);
        }

        /// <summary>
        /// Rate overload: same as above, but the rate name ID and rate code come from the
        /// parameters, not from the message.
        /// </summary>
        public static void AddLogData(ref List<LordaliaLogs> pLogs, BrameviaRate.BundleMessage pRateMessage, SdlRoomType.RoomInfo pRoomInfo, int pRateNameID, String pRateCode)
        {
            if (pLogs == null)
            {
                pLogs = new List<LordaliaLogs>();
            }

            LordaliaLogs lordaliaLog = new LordaliaLogs();
            lordaliaLog.StartDate = pRateMessage.StartDate;
            lordaliaLog.EndDate = pRateMessage.EndDate;
            lordaliaLog.RoomCode = pRoomInfo.RoomCode;
            lordaliaLog.ProductTypeID = pRoomInfo.ProductTypeID;
            lordaliaLog.RateCode = pRateCode;
            lordaliaLog.RateNameID = pRateNameID;

            pLogs.Add(lordaliaLog);
        }

        /// <summary>
        /// Inserts one RateLogs row per entry over a single open connection, with a new command
        /// each time. The result reflects only the last insert, so an empty list returns false. The
        /// loop stops at the first failing insert, which is logged and rethrown with a
        /// table-specific message.
        /// </summary>
        public static bool SaveRateLogs(List<LordaliaLogs> pLogs, int pVenueID, int pChannelID, DateTime pLogDate)
        {
            bool res = false;
            try
            {
                String strSQL = "INSERT INTO RateLogs "
                                + " ( "
                                + "  LogDate,VenueID,ChannelID,ProductTypeID,RoomCode,RateNameID,RateCode,StartDate,EndDate"
                                + " ) "
                                + " VALUES ( "
                                + "  @LogDate,@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@RateNameID,@RateCode,@StartDate,@EndDate"
                                + " )";
                using (SqlConnection conn = SdlDB.NewLogConnection())
                {
                    conn.Open();
                    for (int s = 0; s < pLogs.Count; s++)
                    {
                        using (SqlCommand cmd = new SqlCommand(strSQL, conn))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                            // Entries built with the availability overload reach here with
                            // RateNameID 0 and RateCode null, and pass through the same SdlDB
                            // helpers as filled ones.
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[s].ProductTypeID);
                            cmd.Parameters.Add("@RoomCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[s].RoomCode);
                            cmd.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[s].RateNameID);
                            cmd.Parameters.Add("@RateCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[s].RateCode);                            
                            cmd.Parameters.Add("@LogDate", SqlDbType.DateTime).Value = pLogDate;
                            cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pLogs[s].StartDate;
                            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pLogs[s].EndDate;
                            res = cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("RateLogs : Error in RateLogs table, could not save Rate Log", e);
            }
            return res;
        }

        /// <summary>
        /// Same pattern as SaveRateLogs, against AvailabilityLogs and without the rate columns.
        /// Entries from either AddLogData overload can be saved here, and any rate fields are
        /// ignored.
        /// </summary>
        public static bool SaveAvailabilityLogs(List<LordaliaLogs> pLogs, int pVenueID, int pChannelID, DateTime pLogDate)
        {
            bool res = false;
            try
            {
                String strSQL = "INSERT INTO AvailabilityLogs "
                                + " ( "
                                + "  LogDate,VenueID,ChannelID,ProductTypeID,RoomCode,StartDate,EndDate"
                                + " ) "
                                + " VALUES ( "
                                + "  @LogDate,@VenueID,@ChannelID,@ProductTypeID,@RoomCode,@StartDate,@EndDate"
                                + " )";
                using (SqlConnection conn = SdlDB.NewLogConnection())
                {
                    conn.Open();
                    for (int s = 0; s < pLogs.Count; s++)
                    {
                        using (SqlCommand cmd = new SqlCommand(strSQL, conn))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pLogs[s].ProductTypeID);
                            cmd.Parameters.Add("@RoomCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pLogs[s].RoomCode);                            
                            cmd.Parameters.Add("@LogDate", SqlDbType.DateTime).Value = pLogDate;
                            cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pLogs[s].StartDate;
                            cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pLogs[s].EndDate;
                            res = cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("AvailabilityLogs : Error in AvailabilityLogs table, could not save Availability Log", e);
            }
            return res;
        }
    }
}
