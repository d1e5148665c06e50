/*
 * Handles month-end records in SdlMonthEnds. It lists them in pages for display, computes and
 * saves their opening and closing balances, checks whether a month may be closed, and runs the
 * close itself. A month-end's opening balance is the saved closing balance of the nearest earlier
 * month-end that has transactions. Its movement for the month is built from transaction sums whose
 * filters come from SdlPastelExport for that month-end. Closing zeroes duplicate reversals first,
 * then allocates a new month-end ID if needed and writes an activity log entry. Every database
 * failure is rethrown wrapped in a message naming the step that failed.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;

namespace BelraBex
{
    public class MonthEndAnalysisClass
    {
        static decimal mTotal = 0;

        /// <summary>
        /// One display row of the month-end list. The amounts are preformatted strings, and Tag
        /// carries the month-end ID so a selected row can be traced back to its record.
        /// </summary>
        public struct MonthEndDataTableModel
        {
            public string Details { get; set; }
            public string OpeningBalance { get; set; }
            public string MonthTotal { get; set; }
            public string CloseBalance { get; set; }
            public string DateExported { get; set; }
            public int Tag { get; set; }
        }

        /// <summary>
        /// A negative pFrom returns every month-end, newest first. Otherwise it returns rows
        /// numbered from pFrom up to but not including pFrom + 30, so pFrom = 1 gives the 30
        /// newest.
        /// </summary>
        public static List<MonthEndDataTableModel> loadMonthEnds(int pFrom)
        {
            int mMonthEndID = -1;
            decimal openBalance = 0;
            decimal closeBalance = 0;
            string closedBy = "";
            string SQL;
            List<MonthEndDataTableModel> monthEnds = new List<MonthEndDataTableModel>();

            try
            {
                SQL = "SELECT MonthEndID,MonthEndDate,DateCreated,UserID,OpenBalance,CloseBalance,GLOpenBalance,GLCloseBalance,DateExported";
                if (pFrom >= 0)
                {
                    SQL += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY MonthEndDate DESC) AS RowNum, * FROM SdlMonthEnds) AS MonthEnds  WHERE RowNum >= @FromRow AND RowNum < @ToRow ORDER BY RowNum";
                }
                else
                {
                    SQL += " FROM SdlMonthEnds ORDER BY MonthEndDate DESC";
                }
                MonthEndDataTableModel monthEnd;

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    if (pFrom >= 0)
                    {
                        DB.AddParameter("@FromRow", DbType.Int32, pFrom, ParameterDirection.Input);
                        DB.AddParameter("@ToRow", DbType.Int32, pFrom + 30, ParameterDirection.Input);
                    }
                    using (DbDataReader MonthEnds = DB.ExecuteReader())
                    {
                        while (MonthEnds.Read())
                        {
                            monthEnd = new MonthEndDataTableModel();
                            mMonthEndID = DB.SQLGetId(MonthEnds, 0);
                            openBalance = DB.SQLGetDecimal(MonthEnds, 4);
                            closeBalance = DB.SQLGetDecimal(MonthEnds, 5);
                            closedBy = SdlCache.GetUserFirstLastName(DB.SQLGetId(MonthEnds, 3));

                            // The format is ID, then month and year of the month-end, then the
                            // name of the user who closed it, then the creation date.
                            monthEnd.Details = mMonthEndID.ToString() + " - " + DB.SQLGetDateTime(MonthEnds, 1).ToString("MMMM yyyy") + "    /    " + closedBy + "  -  " + DB.SQLGetDateTime(MonthEnds, 2).ToString("dd MMMM yyyy");
                            monthEnd.OpeningBalance = openBalance.ToString("0.00");
                            // The month total is derived rather than stored. For example, an
                            // opening of 1000 and a closing of 1250 show "250.00".
                            monthEnd.MonthTotal = (closeBalance - openBalance).ToString("0.00");
                            monthEnd.CloseBalance = closeBalance.ToString("0.00");
                            // A stored export date that is not later than SqlDateTime.MinValue is
                            // shown as blank, meaning the month-end has not been exported.
                            if (DB.SQLGetDateTime(MonthEnds, 8) > SqlDateTime.MinValue.Value)
                            {
                                monthEnd.DateExported = DB.SQLGetDateTime(MonthEnds, 8).ToString();
                            }
                            else
                            {
                                monthEnd.DateExported = "";
                            }
                            monthEnd.Tag = mMonthEndID;

                            monthEnds.Add(monthEnd);
                        }
                    }
                }
                return monthEnds;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Month-ends", ex);
            }
        }

        /// <summary>
        /// Recomputes both figures from the database: the opening balance from the previous
        /// month-end and the month's movement from its transactions.
        /// </summary>
        public static bool GenerateBalances(int pMonthEndID)
        {
            return GenerateBalances(pMonthEndID, getPreviousClosingBalance(pMonthEndID), calculateClosingBalance(pMonthEndID));
        }

        /// <summary>
        /// When pIsOpenBalance is true, pBalance overrides the opening balance and the movement is
        /// computed. Otherwise pBalance is used as the movement and the opening balance is looked
        /// up. A call with only an ID and an amount binds here with pIsOpenBalance false.
        /// </summary>
        public static bool GenerateBalances(int pMonthEndID, decimal pBalance, bool pIsOpenBalance = false)
        {
            if (pIsOpenBalance)
            {
                // Both remaining arguments are decimal, so this call binds to the private overload
                // rather than to this one.
                return GenerateBalances(pMonthEndID, pBalance, calculateClosingBalance(pMonthEndID));
            }
            else
            {
                return GenerateBalances(pMonthEndID, getPreviousClosingBalance(pMonthEndID), pBalance);
            }
        }

        /// <summary>
        /// pCloseBalance is the month's movement, not the final balance. The stored CloseBalance is
        /// the opening balance plus that movement.
        /// </summary>
        private static bool GenerateBalances(int pMonthEndID, decimal pOpenBalance, decimal pCloseBalance)
        {
            string SQL;
            bool result = false;

            try
            {
                SQL = "UPDATE SdlMonthEnds SET OpenBalance=@OpenBalance,CloseBalance=@CloseBalance WHERE MonthEndID=@MonthEndID";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@OpenBalance", DbType.Decimal, Math.Round(pOpenBalance, 2, MidpointRounding.AwayFromZero), ParameterDirection.Input);
                    // For example, an opening of 1000 plus a movement of 250.005 is stored as
                    // 1250.01, because midpoints round away from zero.
                    DB.AddParameter("@CloseBalance", DbType.Decimal, Math.Round(pOpenBalance + pCloseBalance, 2, MidpointRounding.AwayFromZero), ParameterDirection.Input);
                    DB.AddParameter("@MonthEndID", DbType.Int32, pMonthEndID, ParameterDirection.Input);
                    DB.ExecuteNonQuery();
                    // This is reached only after the update runs. A database failure throws
                    // instead, so the method returns true or throws.
                    result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save balances", ex);
            }
        }

        private static decimal getPreviousClosingBalance(int pMonthEndID)
        {
            decimal result = 0;
            string SQL;

            try
            {
                int previousMonthEndID = getPreviousMonthEndID(pMonthEndID);
                // With no earlier month-end that has transactions, the opening balance is 0.
                if (previousMonthEndID <= 0)
                {
                    return result;
                }

                SQL = "SELECT CloseBalance FROM SdlMonthEnds WHERE MonthEndID=@MonthEndID";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@MonthEndID", DbType.Int32, previousMonthEndID, ParameterDirection.Input);
                    using (DbDataReader MonthEnd = DB.ExecuteReader())
                    {

                        if (MonthEnd.Read())
                        {
                            result = DB.SQLGetDecimal(MonthEnd, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get closing balance", ex);
            }

            return result;
        }

        private static int getPreviousMonthEndID(int pMonthEndID)
        {
            int result = -1;

            try
            {
                // This takes the highest lower ID that has at least one transaction, so month-ends
                // without transactions are skipped. With no such row the result stays -1.
                string SQL = "SELECT MonthEndID FROM SdlMonthEnds WHERE MonthEndID<@MonthEndID AND MonthEndID IN (SELECT MonthEndID FROM SdTransactions) ORDER BY MonthEndID DESC";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@MonthEndID", DbType.Int32, pMonthEndID, ParameterDirection.Input);
                    using (DbDataReader MonthEnd = DB.ExecuteReader())
                    {
                        if (MonthEnd.Read())
                        {
                            result = DB.SQLGetId(MonthEnd, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Month-end ID", ex);
            }

            return result;
        }

        /// <summary>
        /// Sums the month's charges, levies, expenses and payments and subtracts reversals. Each
        /// sum uses a WHERE clause built by SdlPastelExport for this month-end and its date.
        /// </summary>
        private static decimal calculateClosingBalance(int pMonthEndID)
        {
            decimal feesBalance = 0;
            decimal expensesBalance = 0;
            decimal paymentsBalance = 0;
            decimal reversalsBalance = 0;
            SdlPastelExport pastelExport = new SdlPastelExport();
            decimal result = 0;
            string SQL = "";

            try
            {
                DateTime monthEndDateTime = getMonthEndDate(pMonthEndID);
                pastelExport = new SdlPastelExport(pMonthEndID, monthEndDateTime, false);

                // Accommodation 
                SQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions ";
                SQL += pastelExport.GetChargesSQLWhere();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    using (DbDataReader TransactionTypes = DB.ExecuteReader())
                    {

                        if (TransactionTypes.Read())
                        {
                            feesBalance = DB.SQLGetDecimal(TransactionTypes, 0);
                        }
                    }
                }

                //Levies
                SQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions ";
                // Levies are added to the same fees total as the charges above.
                SQL += pastelExport.GetLeviesSQLWhere();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    using (DbDataReader TransactionTypes = DB.ExecuteReader())
                    {
                        if (TransactionTypes.Read())
                        {
                            feesBalance += DB.SQLGetDecimal(TransactionTypes, 0);
                        }
                    }
                }

                // Pos Expenses
                SQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions ";
                SQL += pastelExport.GetExpensesSQLWhere();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    using (DbDataReader TransactionTypes = DB.ExecuteReader())
                    {

                        if (TransactionTypes.Read())
                        {
                            expensesBalance = DB.SQLGetDecimal(TransactionTypes, 0);
                        }
                    }
                }

                //Payments
                SQL = "SELECT SUM((SdTransactions.Amount)) FROM SdTransactions ";
                SQL += pastelExport.GetPaymentsSQLWhere();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    using (DbDataReader TransactionTypes = DB.ExecuteReader())
                    {

                        if (TransactionTypes.Read())
                        {
                            paymentsBalance = DB.SQLGetDecimal(TransactionTypes, 0);
                        }
                    }
                }

                //Reversals
                SQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions ";
                SQL += pastelExport.GetReversalsSQLWhere();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    // Only the reversals query binds @DateChanged, set to the month-end date.
                    DB.AddParameter("@DateChanged", DbType.DateTime, monthEndDateTime, ParameterDirection.Input);
                    using (DbDataReader TransactionTypes = DB.ExecuteReader())
                    {

                        if (TransactionTypes.Read())
                        {
                            reversalsBalance = DB.SQLGetDecimal(TransactionTypes, 0);
                        }
                    }
                }

                // The multiplication binds first, so only the reversals are subtracted. For
                // example, fees 500, expenses -50, payments -300 and reversals 20 give 130.
                result = feesBalance + expensesBalance + paymentsBalance + reversalsBalance * -1;

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get closing balance", ex);
            }
        }

        /// <summary>
        /// Built on the 1st of last month, so one month later less one second is the last second
        /// of that month.
        /// </summary>
        public static DateTime getCurrentMonthEndDate()
        {
            DateTime result;
            // Year and month are taken from the date one month back, so in January this rolls back
            // to December of the previous year.
            result = new DateTime(DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month, 1);
            result = result.AddMonths(1);
            result = result.AddSeconds(-1);

            return result;
        }

        /// <summary>
        /// Moves to the last day of pDate's month at midnight, then adds one day and subtracts one
        /// second to reach 23:59:59 on that last day. Any time of day in pDate is dropped.
        /// </summary>
        public static DateTime getMonthEndDateTime(DateTime pDate)
        {
            pDate = new DateTime(pDate.Year, pDate.Month, DateTime.DaysInMonth(pDate.Year, pDate.Month));
            pDate = pDate.AddDays(1);
            pDate = pDate.AddSeconds(-1);

            return pDate;
        }

        private static DateTime getMonthEndDate(int pMonthEndID)
        {
            // This value is returned when no month-end has this ID.
            DateTime result = DateTime.Now;

            try
            {
                string SQL = "SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID=@MonthEndID";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@MonthEndID", DbType.Int32, pMonthEndID, ParameterDirection.Input);
                    using (DbDataReader MonthEnd = DB.ExecuteReader())
                    {
                        // If several rows matched, the last one read would win.
                        while (MonthEnd.Read())
                        {
                            result = DB.SQLGetDateTime(MonthEnd, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Month-end Date", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the date of the month-end with the highest ID, not the latest date. When the
        /// table is empty it returns SqlDateTime.MinValue.
        /// </summary>
        public static DateTime GetLastMonthEndDate()
        {
            DateTime result;
            string SQL;

            result = SqlDateTime.MinValue.Value;

            try
            {
                SQL = "SELECT MonthEndDate FROM SdlMonthEnds ORDER BY MonthEndID DESC";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    using (DbDataReader MonthEnd = DB.ExecuteReader())
                    {
                        if (MonthEnd.Read())
                        {
                            result = DB.SQLGetDateTime(MonthEnd, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Month-end Date", ex);
            }

            return result;
        }

        /// <summary>
        /// One query returns two values. The first is the sum of uncancelled reservation
        /// transactions on the active venue's account. The second is the count of unpaid,
        /// uncancelled tips effective on or before pCompareMonthDate. When preCheck is false,
        /// neither value is tested and the success response is returned.
        /// </summary>
        public static Structs.ResponseStruct allowMonthEndPreCheckLoadData(DateTime pCompareMonthDate,bool preCheck)
        {
            Structs.ResponseStruct response = new Structs.ResponseStruct { ID = 1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
            try
            {
                string SQL;
                SdlVenueInfo venueInfo = SdlCache.ActiveVenue;


                SQL = "SELECT";
                // ISNULL turns an empty sum into 0, so a venue with no such transactions passes.
                SQL += " (SELECT ISNULL(SUM(SdTransactions.Amount), 0) FROM SdTransactions INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID  WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID=@AccountID)";
                SQL += ",(SELECT COUNT(TransactionID) FROM SdTransactions WHERE ((SdTransactions.ProductID = " + ((int)Enums.EGenericProductIDs.Tip).ToString() + ") OR (SdTransactions.ExpenseTypeID = " + ((int)Enums.ExpenseType.Tip).ToString() + ")) AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TipPaid=" + DatabaseHandler.SQLBoolean(false) + " AND DateEffective <= @StartDate)";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);
                    DB.AddParameter("@AccountID", DbType.Int32, venueInfo.AccountID, ParameterDirection.Input);
                    DB.AddParameter("@StartDate", DbType.DateTime, pCompareMonthDate, ParameterDirection.Input);
                    using (DbDataReader Records = DB.ExecuteReader())
                    {
                        if (Records.Read())
                        {
                            if (preCheck)
                            {
                                // Any positive balance left on reservations blocks the close. This
                                // test runs before the tip check, so the refunds message takes
                                // precedence.
                                if (DB.SQLGetDecimal(Records, 0) > 0)
                                {
                                    response = new Structs.ResponseStruct { ID = 1, Result = false, MessageText = "Please process all refunds before closing the month", CaptionText = "Error" };
                                    return response;
                                }

                                int unpaidTipCount = 0;
                                // A -1 from SQLGetId is treated as no unpaid tips.
                                if (DB.SQLGetId(Records, 1) == -1)
                                {
                                    unpaidTipCount = 0;
                                }
                                else
                                {
                                    unpaidTipCount = DB.SQLGetId(Records, 1);
                                }
                                if (unpaidTipCount > 0)
                                {
                                    response = new Structs.ResponseStruct { ID = 1, Result = false, MessageText = "Please process all gratuities before closing the month", CaptionText = "Error" };
                                    return response;
                                }
                            }

                        }
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(response.MessageText, Utils.LogType.Exception);
                throw new Exception("Could not check Month-end", ex);
            }
        }

        /// <summary>
        /// Blocks the close while POS tabs are open. Otherwise it reports, with Result still true,
        /// when active bookings are due by the end of the month. The caller has to tell this
        /// informational response apart from plain success by its message or caption.
        /// </summary>
        public static Structs.ResponseStruct allowMonthEndNotPreCheckLoadData(DateTime pCompareMonthDate, bool preCheck)
        {
            Structs.ResponseStruct response = new Structs.ResponseStruct { ID = 1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
            string SQL;
            SdlVenueInfo venueInfo = SdlCache.ActiveVenue;

            try
            {
                DateTime mEndDate;

                string tablename = "SdPosTabs";

                // The cut-off is one month later less one day. From the 1st of a month, that is
                // the last day of the same month.
                mEndDate = pCompareMonthDate.AddMonths(1);
                if (SBase.Utils.CountRows(tablename, mEndDate.AddDays(-1), "WHERE DateCreated < @Date AND Closed=" + DatabaseHandler.SQLBoolean(false), "@Date") > 0)
                {
                    response = new Structs.ResponseStruct { ID = 1, Result = false, MessageText = "Please close all open POS tables before closing the month !", CaptionText = "Error" };
                    return response;
                }
                // Three counts of active reservations arriving by @EndDate are added together:
                // non-no-show reservations that are booked or in-house, no-shows that are booked
                // or in-house, and no-shows not yet checked out or marked NoShowOnBalance.
                SQL = "SELECT (SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + ((int)Enums.ReservationStatus.Booked).ToString() + " OR ReservationStatusID = " + ((int)Enums.ReservationStatus.Inhouse).ToString() + ")) +(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + ((int)Enums.ReservationStatus.Booked).ToString() + " OR ReservationStatusID = " + ((int)Enums.ReservationStatus.Inhouse).ToString() + "))";
                SQL += "+(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND DateArrival<=@EndDate AND ReservationStatusID <> " + ((int)Enums.ReservationStatus.CheckedOut).ToString() + " AND ReservationStatusID <> " + ((int)Enums.ReservationStatus.NoShowOnBalance).ToString() + ")";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(SQL);

                    // This gives 23:59:59 on the last day of the compared month, by the same steps
                    // as getMonthEndDateTime.
                    mEndDate = new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, DateTime.DaysInMonth(pCompareMonthDate.Year, pCompareMonthDate.Month));
                    mEndDate = mEndDate.AddDays(1);
                    DateTime EndDate = mEndDate.AddSeconds(-1);

                    DB.AddParameter("@StartDate", DbType.DateTime, new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, 1), ParameterDirection.Input);
                    DB.AddParameter("@EndDate", DbType.DateTime, EndDate, ParameterDirection.Input);
                    using (DbDataReader Records = DB.ExecuteReader())
                    {
                        if (Records.Read())
                        {
                            if (DB.SQLGetId(Records, 0) > 0)
                            {
                                response = new Structs.ResponseStruct { ID = 1, Result = true, MessageText = "There are Provisional, Confirmed and/or No-show reservation that will be included in this month-end (" + pCompareMonthDate.ToString("MMMM yyyy") + ").\n\nWould you like to process these reservations now ? ", CaptionText = "Information" };
                                return response;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not check Month-end", ex);
            }

            return response;
        }

        /// <summary>
        /// Returns true or throws. A non-positive pMonthEndID is replaced through the ref parameter
        /// with a newly allocated ID, so the caller receives the ID of the month-end it created.
        /// </summary>
        public static bool doMonthEnd(ref int pMonthEndID, DateTime pMonthEndDate, bool pDetailedRadioButton, Enums.MonthEndFilter pMonthEndFilter, bool pAccountSummaryButton, int pActiveUserID)
        {
            try
            {
                DateTime monthEndDateTime;

                monthEndDateTime = MonthEndAnalysisClass.getMonthEndDateTime(pMonthEndDate);
                SdlUser user = new SdlUser(pActiveUserID);

                // Duplicate reversals are neutralised before any month-end ID is allocated, and
                // this runs even when an existing ID is reused.
                CheckReversals();

                if (pMonthEndID <= 0)
                {
                    // Takes the next value of the SdlMonthEnds sequence and saves it with the
                    // month-end time and the closing user.
                    pMonthEndID = SdlSequence.GetNextValue("SdlMonthEnds");
                    SdlMonthEnds.UpdateMonthEndID(pMonthEndID, monthEndDateTime, user);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Exception);
                throw new Exception("Could not run Month-end", ex);
            }
            // This sits outside the try block, so it runs only when the steps above did not throw.
            SdlActivityLog.AddActivity("User performed Month-end", Enums.ActivityCategory.System, -1, pActiveUserID);

            return true;
        }

        /// <summary>
        /// Finds transactions that share a cancelled transaction with at least one other row. Each
        /// one is zeroed in amount and all taxes and excluded from month-ends, except the row that
        /// the cancelled transaction points back to.
        /// </summary>
        public static void CheckReversals()
        {
            string sql = "";
            try
            {
                sql = "UPDATE SdTransactions SET Amount=0,Tax=0";
                sql += ",Tax1=0";
                sql += ",Tax2=0";
                sql += ",Tax3=0";
                sql += ",Tax4=0";
                sql += ",Tax5=0";
                sql += ",ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(true);
                // For example, if rows 20 and 21 both cancel row 10 and row 10's
                // Cancel_TransactionID is 20, only row 21 is zeroed. If row 10's
                // Cancel_TransactionID is NULL, the comparison is unknown in SQL and neither row
                // is updated.
                sql += " WHERE Cancel_TransactionID IN (SELECT x.Cancel_TransactionID FROM SdTransactions x WHERE x.Cancel_TransactionID IS NOT NULL GROUP BY x.Cancel_TransactionID HAVING (count(*)>1)) AND TransactionID <> (SELECT t.Cancel_TransactionID FROM SdTransactions t WHERE t.TransactionID = SdTransactions.Cancel_TransactionID)";

                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(sql);
                    DB.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not verify Month-end reversals", ex);
            }
        }
    }
}
