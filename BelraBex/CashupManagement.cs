/*
 * Reads cash-up totals from the transactions table and turns them into rows for the back-office
 * review screens: a user picker, per-day or whole-range lists of who cashed up, one grid row per
 * cash-up, per-user summaries over a range, and an itemised breakdown of one cash-up. The grid
 * loaders share one SQL builder, getCashupTotalFields, and every reader loop depends on its fixed
 * column positions. For each cash-up they read, they run a second query through the same builder
 * for rows reversed into that cash-up, and they add that query's first row to the figures. Short
 * or over for each cash-up sets the declared cash and payout from CashupPayments against system
 * sums from getPaymentAmount, and getComputerUserValues fetches both. Money stays decimal until
 * the last step, where it is formatted with "0.00". A nested DayEndPicker lists day-end
 * reconciliations.
 */
using System;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using SBase;

using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using GarletorLib;
using GarletorLib.Enums;

namespace BelraBex
{
    /// <summary>
    /// Reads the cash-up figures for the back-office review screens. Every method is static, and
    /// each query opens its own database handler.
    /// </summary>
    public class CashupManagement
    {
        /// <summary>
        /// Static state is shared by all callers of this class. loadSummarizedCashUps sets this
        /// flag and nothing shown here ever resets it.
        /// </summary>
        static bool mSummarizeCashups = false;
        static DateTime mCashupDate;
        static int mUserID;
        static string mCashupID;

        #region Structs
        /// <summary>
        /// One entry in the user picker. ID -1 together with the text "&lt; ALL &gt;" stands for
        /// every user.
        /// </summary>
        public struct SearchUserComboModel
        {
            public int ID { get; set; }
            public string Description { get; set; }
        }
        /// <summary>
        /// One row per day, or one row per range, listing who cashed up. EmployeeCount is text
        /// because it is shown directly.
        /// </summary>
        public struct CashupManagementUsers
        {
            public string Date { get; set; }
            /// <summary>
            /// In loadCashUpManagement every entry is given the same list object, so all entries
            /// show the same users. In loadSummarizedCashUps the single entry holds every distinct
            /// user accepted in the range.
            /// </summary>
            public List<int> Employees { get; set; }
            public string EmployeeCount { get; set; }
        }

        /// <summary>
        /// Screen filter state. The module checks only take effect when the four Enabled flags are
        /// all set and ShowAllChecked is clear.
        /// </summary>
        public struct CashUpManagementData
        {
            /// <summary>
            /// Every loader compares this with the literal "&lt; ALL &gt;". Any other text,
            /// including an empty string, makes the query filter on UserID.
            /// </summary>
            public string UserDesc { get; set; }
            public int UserID { get; set; }
            /// <summary>
            /// loadCashUpManagement binds FromDate and ToDate exactly as they are, while
            /// loadSummarizedCashUps first widens them to whole days. The same screen values can
            /// therefore select different cash-ups in the two loaders.
            /// </summary>
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public bool ShowAllChecked { get; set; }
            public bool AccomChecked { get; set; }
            public bool ConfChecked { get; set; }
            public bool POSChecked { get; set; }
            /// <summary>
            /// The four Enabled flags only decide whether module filtering runs at all.
            /// AccomChecked, ConfChecked and POSChecked then pick which modules keep a row.
            /// Example: with all four enabled, ShowAllChecked clear and only POSChecked set, only
            /// users whose AuthApps has the POS bit are kept.
            /// </summary>
            public bool ShowAllEnabled { get; set; }
            public bool AccomEnabled { get; set; }
            public bool ConfEnabled { get; set; }
            public bool POSEnabled { get; set; }
        }

        /// <summary>
        /// One grid row. Money values are already formatted with "0.00". SubRow marks a single
        /// cash-up row under a user's summary row.
        /// </summary>
        public struct ManagementUsersData
        {
            public string User { get; set; }
            public int UserID { get; set; }
            public int CashupNumberID { get; set; }
            /// <summary>
            /// Set only on summary rows, as cash-up numbers joined with ", ". Single cash-up rows
            /// use CashupNumberID instead and leave this null.
            /// </summary>
            public string CashupNumberIDs { get; set; }
            /// <summary>
            /// Holds only the time as "HH:mm:ss" on single cash-up rows, or "N/A" on summary rows.
            /// The day itself is not part of the row.
            /// </summary>
            public string CashupDate { get; set; }
            public string Sales { get; set; }
            public string Posting { get; set; }
            public string Returns { get; set; }
            public string Expenses { get; set; }
            public string Revenue { get; set; }
            public string Cash { get; set; }
            public string CreditCard { get; set; }
            public string Transfer { get; set; }
            public string OtherTotalPayment { get; set; }
            public string Payout { get; set; }
            public string Grautities { get; set; }
            /// <summary>
            /// On single cash-up rows this is the formatted Balance formula worked out in
            /// LoadPerUserCashUp. On summary rows it is the sum of those per-cash-up balances.
            /// </summary>
            public string Balance { get; set; }
            public string EmployeeCommissions { get; set; }
            public string floatReceived { get; set; }
            public string cashupTotal { get; set; }
            /// <summary>
            /// Zero whenever no payment list is found for the cash-up, because
            /// getComputerUserValues then returns four zeros. On summary rows it is the sum of the
            /// per-cash-up values.
            /// </summary>
            public string Over { get; set; }
            public string PostedExpenses { get; set; }
            public string CashOnHand { get; set; }
            public string TotalPayments { get; set; }
            public string PostedPayments { get; set; }
            public string GratuitiesPosted { get; set; }
            /// <summary>
            /// Set to true only in the all-users path of LoadSummarizedUserCashUps. Rows from
            /// LoadPerUserCashUp, and every summary row, keep it false.
            /// </summary>
            public bool SubRow { get; set; }
        }

        /// <summary>
        /// Running totals for one user across several cash-ups, used to build that user's summary
        /// row.
        /// </summary>
        public struct DisplaySummarizedCashupModel
        {
            public string displayName { get; set; }
            public int userID { get; set; }
            /// <summary>
            /// Filled after the read loop, in the order the query returned the numbers, which is
            /// CashUpNumber order. The list is then joined into CashupNumberIDs.
            /// </summary>
            public List<int> cashupNumbers { get; set; }
            /// <summary>
            /// Set to "N/A" on every accepted row and copied into CashupDate of the summary row.
            /// </summary>
            public string time { get; set; }
            public decimal salesIncl { get; set; }
            public decimal returns { get; set; }
            public decimal expenses { get; set; }
            public decimal revenue { get; set; }

            public decimal postedSales { get; set; }
            public decimal postedExpense { get; set; }

            public decimal cash { get; set; }
            public decimal payoutPayments { get; set; }
            public decimal cashOnHand { get; set; }
            public decimal creditCard { get; set; }
            public decimal transfers { get; set; }
            public decimal otherPayments { get; set; }
            /// <summary>
            /// Grows by the other, cash, credit card and transfer amounts of each cash-up. Payout
            /// is left out, matching TotalPayments on the single rows.
            /// </summary>
            public decimal totalPayments { get; set; }

            public decimal postedPayments { get; set; }
            public decimal gratuities { get; set; }
            public decimal gratuitiesPosted { get; set; }
            public decimal Balance { get; set; }
            public decimal employeeCommissions { get; set; }
            public decimal floatReceived { get; set; }
            /// <summary>
            /// The sum of the Over values of the cash-ups, each worked out from its own declared
            /// and system figures, not one comparison made on the totals. Example: overs of -10.00
            /// and 4.00 give -6.00.
            /// </summary>
            public decimal shortOver { get; set; }
            public decimal cashupTotal { get; set; }
          
        }

        /// <summary>
        /// One line of an itemised cash-up. TransTypeID groups the lines and marks the total rows.
        /// </summary>
        public struct CashUpManagementDetailedModel 
        {
            public string Product { get; set; }
            public string Description { get; set; }
            public decimal Amount { get; set; }
            /// <summary>
            /// Takes charges, alteredtransactions, expenses, payments and the three total markers.
            /// Reversed lines from every group share alteredtransactions, so a reversed line's
            /// group is known only from where it sits in the list, before that group's total row.
            /// </summary>
            public Cashup.tranType TransTypeID { get; set; }
        }
        #endregion

        #region Load Users
        /// <summary>
        /// The first entry is always the "&lt; ALL &gt;" choice with ID -1, followed by the active
        /// users in cache order. Filtering code compares the description text, not this ID.
        /// </summary>
        public static List<SearchUserComboModel> loadCashupUsers()
        {
            // The list is never empty: the all-users entry goes in before the cache is read, so an
            // empty cache or one with no active users still gives that one entry.
            List<SearchUserComboModel> usersList = new List<SearchUserComboModel>();
            SearchUserComboModel user;
            user = new SearchUserComboModel();
            user.ID = -1;
            user.Description = "< ALL >";
            usersList.Add(user);
            foreach (var u in GarletorCache.Users.Where(U => U.IsActive))
            {
                user = new SearchUserComboModel();
                user.ID = u.UserID;
                // The text comes from UserDisplayName for the ID, not from a field of u, so the
                // picker shows the same names as the grid rows, which use the same call.
                user.Description = GarletorCache.UserDisplayName(u.UserID);
                usersList.Add(user);
            }

            return usersList;
        }
        #endregion

        #region Load Data 

        /// <summary>
        /// Returns one entry per calendar day in the range that has cash-ups, in date order.
        /// FromDate and ToDate are bound exactly as given, so their time parts limit the range.
        /// </summary>
        public static List<CashupManagementUsers> loadCashUpManagement(CashUpManagementData pData)
        {
            // Created before the try so that the catch below can still return it.
            List<CashupManagementUsers> tDataList = new List<CashupManagementUsers>();
            try
            {
                int empCount = 0;
                // new DateTime() equals DateTime.MinValue. Both variables keep that value until
                // the first accepted row, which the day-change checks and the final check after
                // the loop rely on.
                DateTime transDate = new DateTime();
                DateTime transDateHolder = new DateTime();
                // Declared once outside the loop and never replaced, so it collects the distinct
                // users of the whole range, not those of one day.
                List<int> users = new List<int>();
                CashupManagementUsers entry;

                // Each result row is one cash-up: the day, the user's AuthApps flags and the
                // UserID. Grouping by CashUpNumber means a user with two cash-ups on one day gives
                // two rows.
                string sqlString = "SELECT CAST(datediff(d,0,DateCashedUp) as datetime),(SELECT AuthApps FROM SdUsers WHERE SdUsers.UserID=SdTransactions.UserID),UserID FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND DateCashedUp >= @DateStart AND DateCashedUp <= @EndDate" + (pData.UserDesc != "< ALL >" ? " AND UserID=" + (SBase.Utils.SQLSetIdParm(pData.UserID)) : "")
                                        + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CAST(datediff(d,0,DateCashedUp) as datetime)";

                // The user filter is written into the SQL text, so only the two dates are bound as
                // parameters below. With "< ALL >" no user condition is added.
                using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
                {
                    cmd.CreateCommand(sqlString, null);
                    // Bound unchanged, and DateCashedUp keeps its time in the WHERE clause.
                    // Example: a ToDate at 00:00 keeps a cash-up made at 00:00 that day but drops
                    // one made at 09:00.
                    cmd.AddParameter("@DateStart", DbType.DateTime, pData.FromDate, ParameterDirection.Input);
                    cmd.AddParameter("@EndDate", DbType.DateTime, pData.ToDate, ParameterDirection.Input);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            // A new entry is made for every row read. It is filled and added only
                            // when that row starts a new day, and it then carries the previous
                            // day's figures, not its own.
                            entry = new CashupManagementUsers();
                             
                            // Rows are filtered by module only when every option is available and
                            // "show all" is off. A row is kept if its user has at least one of the
                            // checked modules set in AuthApps.
                            if (!pData.ShowAllChecked && pData.AccomEnabled && pData.ConfEnabled && pData.POSEnabled && pData.ShowAllEnabled )
                            {
                                int flags;
                                // Column 1 holds the user's AuthApps bit flags. They are read as
                                // an integer so that each module bit can be tested with a bitwise
                                // and.
                                flags = cmd.SQLGetId(reader, 1);

                                bool cashupIsThisModule = false;
                                // One match is enough. Example: flags with only the POS bit set,
                                // with only AccomChecked ticked, fail all three tests and the row
                                // is skipped. Ticking POSChecked as well keeps the row.
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.Reservations) != 0 && pData.AccomChecked)
                                {
                                    cashupIsThisModule = true;
                                }
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.Conferences) != 0 && pData.ConfChecked)
                                {
                                    cashupIsThisModule = true;
                                }
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.POS) != 0 && pData.POSChecked)
                                {
                                    cashupIsThisModule = true;
                                }                                

                                // A skipped row changes neither the users list, the count nor the
                                // day being built, because everything after this point is
                                // bypassed.
                                if (!cashupIsThisModule) continue;
                            }    

                            int userID;
                            userID = cmd.SQLGetId(reader, 2);
                            // One users list is shared by every day entry, so each entry's
                            // Employees holds the distinct users seen so far, not just that day's
                            // users.
                            if (!users.Contains(userID))
                            {
                                users.Add(userID);
                            }

                            // Column 0 has already had its time removed by the datediff cast, so
                            // rows of the same day compare equal here.
                            transDate = cmd.SQLGetDateTime(reader, 0);

                            // DateTime.MinValue means no row has been accepted yet. The count is
                            // therefore of cash-ups per day, not of distinct users.
                            if (transDateHolder == DateTime.MinValue)
                            {
                                transDateHolder = transDate;
                                // The first accepted row opens the first day with a count of one.
                                empCount = empCount + 1;
                            }
                            else if (transDate == transDateHolder)
                            {
                                // A row on the same day as the one before only raises the count.
                                // The rows arrive sorted by day, which keeps each day's rows
                                // together.
                                transDateHolder = transDate;
                                empCount = empCount + 1;
                            }
                            else
                            {
                                // A new day closes the previous one. Example: accepted rows on
                                // days A, A and B. At the B row an entry for A is added with count
                                // 2, and counting restarts at 1 for B.
                                entry.Employees = users;
                                entry.EmployeeCount = empCount.ToString();
                                entry.Date = transDateHolder.ToString("yyyy/MM/dd");
                                tDataList.Add(entry);
                                transDateHolder = transDate;
                                empCount = 1;
                            }
                        }
                        // The last day is added after the loop. If no row was accepted, transDate
                        // is still MinValue and the list stays empty.
                        if (transDate != DateTime.MinValue)
                        {                             
                            // Writes the day still open when the loop ends. transDate now equals
                            // the holder, because every accepted row sets both. In the example
                            // above this adds B with count 1.
                            entry = new CashupManagementUsers();
                            entry.Employees = users;
                            entry.EmployeeCount = empCount.ToString();
                            entry.Date = transDate.ToString("yyyy/MM/dd");
                            tDataList.Add(entry);
                        }
                    }
                }
                return tDataList;
            }
            catch (Exception ex)
            {
                // Errors are logged, and whatever entries were already added are returned. A
                // failure part-way through therefore gives a shorter list instead of an exception.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SystemAuthentication);
            }
            return tDataList;
        }

        /// <summary>
        /// Returns a single entry for the whole range, labelled "dd/MM/yyyy - dd/MM/yyyy". The
        /// entry is added even when nothing matches, with count "0" and an empty list.
        /// </summary>
        public static List<CashupManagementUsers> loadSummarizedCashUps(CashUpManagementData pData)
        {
            List<CashupManagementUsers> tDataList = new List<CashupManagementUsers>();
            mSummarizeCashups = true;            

            try
            {
                // Grows only when a user is seen for the first time, so it ends equal to the
                // number of entries in users.
                int empCount = 0;
                List<int> users = new List<int>();
                CashupManagementUsers entry;

                // Same query text and column layout as in loadCashUpManagement. Only the date
                // binding and the counting differ.
                string sqlString = "SELECT CAST(datediff(d,0,DateCashedUp) as datetime),(SELECT AuthApps FROM SdUsers WHERE SdUsers.UserID=SdTransactions.UserID),UserID FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND DateCashedUp >= @DateStart AND DateCashedUp <= @EndDate" + (pData.UserDesc != "< ALL >" ? " AND UserID=" + (SBase.Utils.SQLSetIdParm(pData.UserID)) : "")
                                        + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CAST(datediff(d,0,DateCashedUp) as datetime)";

                using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
                {
                    cmd.CreateCommand(sqlString, null);

                    // The range is stretched to whole days: the start from midnight, the end to
                    // one millisecond before the next midnight. Example: 5 to 7 March becomes
                    // 05/03 00:00:00.000 to 07/03 23:59:59.999.
                    cmd.AddParameter("@DateStart", DbType.DateTime, pData.FromDate.Date, ParameterDirection.Input);
                    cmd.AddParameter("@EndDate", DbType.DateTime, pData.ToDate.Date.AddDays(1).AddMilliseconds(-1), ParameterDirection.Input);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        string UserDesc;
                        while (reader.Read())
                        {
                            // The same module test as in loadCashUpManagement. A row that fails it
                            // adds nothing to users or to the count.
                            if (!pData.ShowAllChecked && pData.AccomEnabled && pData.ConfEnabled && pData.POSEnabled && pData.ShowAllEnabled)
                            {
                                int flags;
                                flags = cmd.SQLGetId(reader, 1);

                                bool cashupIsThisModule = false;
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.Reservations) != 0 && pData.AccomChecked)
                                {
                                    cashupIsThisModule = true;
                                }
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.Conferences) != 0 && pData.ConfChecked)
                                {
                                    cashupIsThisModule = true;
                                }
                                if ((flags & (int)GarletorLib.Enums.Users.Modules.POS) != 0 && pData.POSChecked)
                                {
                                    cashupIsThisModule = true;
                                }                                

                                if (!cashupIsThisModule) continue;
                            }    

                            int userID;
                            
                            // Column 0, the day, is not read here, so cash-ups by one user on
                            // different days still count as one.
                            userID = cmd.SQLGetId(reader, 2);
                            // Here the count is of distinct users, unlike loadCashUpManagement,
                            // which counts cash-ups.
                            if (!users.Contains(userID))
                            {
                                users.Add(userID);
                                // Example: rows for users 4, 7 and 4 give users [4, 7] and a count
                                // of 2.
                                empCount = empCount + 1;
                            }
                        }

                        // The label is built from the requested dates with their time dropped, not
                        // from any row, so it shows the whole range even when no row matched.
                        UserDesc = pData.FromDate.Date.ToString("dd/MM/yyyy") + " - " + pData.ToDate.Date.ToString("dd/MM/yyyy");
                        entry = new CashupManagementUsers();
                        entry.Employees = users;
                        entry.EmployeeCount = empCount.ToString();
                        entry.Date = UserDesc;
                        tDataList.Add(entry);
                    }
                }
                return tDataList;
            }
            catch (Exception ex)
            {
                // An error before the entry is built leaves the returned list empty. This differs
                // from the no-match case, which returns the zero entry.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SystemAuthentication);
            }
            return tDataList;
        }

        /// <summary>
        /// Builds the one SQL text that every cash-up total comes from. The reader code fetches
        /// columns by position: 0 UserID, 1 CashUpNumber, 2 DateCashedUp, then 3 CashedUpSales, 4
        /// postings, 5 Expenses, 6 Cash, 7 CreditCard, 8 Transfer, 9 OtherPayments, 10
        /// PayoutPayments, 11 Gratuities, 12 EmployeeComissions, 13 float received, 14 cash-up
        /// total, 15 Expensepostings, 16 Paymentpostings, 17 GratuitiesPosting, 18 ReturnsAmount.
        /// Any column added, removed or moved here has to be matched in every reader loop in this
        /// class.
        /// </summary>
        static string getCashupTotalFields(bool pSummarisedData, int pUserID =-1, string pUserDesc = "", int pCashupNumber = -1, string pUserSelected = "")
        {
            // The four posting columns (postings, Expensepostings, Paymentpostings,
            // GratuitiesPosting) take only rows that have a PosTabID. That tab must carry an
            // external reservation or account, or the row itself must carry a ReservationID or an
            // AccountID. ReturnsAmount takes tab rows whose ReturnedDate is later than the SQL
            // Server minimum.
            string sqlString = "";
            // SQL SUM over no rows gives NULL, not 0. A money column with nothing to add is
            // therefore NULL in the result.
            string csTotalAddition = "";
            // OtherPayments takes every non-null payment type outside the IDs listed for Cash,
            // CreditCard, Transfer and PayoutPayments. Transfer also takes rows with ExpenseTypeID
            // 6. Expenses leaves out that ID as well as the ExpenseTypeID lists used by Gratuities
            // and EmployeeComissions.
            try
            {
                // With a cash-up number, each sub-select sums the rows reversed into that cash-up
                // and flips their sign, so they offset what was first cashed up. Otherwise it sums
                // the rows of the outer row's own CashUpNumber. Each csTotalAddition leaves its
                // bracket open, and every column below closes it with "))".
                if (pCashupNumber > 0)
                {
                    // A reversed amount of 25.00 shows up here as -25.00, so adding it to the
                    // original cash-up's 25.00 leaves 0.00.
                    csTotalAddition = ",(SELECT SUM(Amount * -1) FROM SdTransactions TT WHERE TT.Reversed_CashUpNumber IS NOT NULL AND TT.Reversed_CashUpNumber=" + pCashupNumber;
                }
                else
                {
                    // The alias TT names the inner rows, so TT.CashUpNumber = T.CashUpNumber ties
                    // each sum to the cash-up of the outer row.
                    csTotalAddition = ",(SELECT SUM(Amount) FROM SdTransactions TT WHERE TT.CashUpNumber IS NOT NULL AND TT.CashUpNumber = T.CashUpNumber";
                }

                // Columns 0 and 1 come straight from the outer row. Each money column after the
                // time is a correlated sub-select, so a result row's sums cover the whole cash-up
                // (or all its reversal rows), not just the rows grouped under it. In the normal
                // form, columns 13 and 14 sum FloatReceived and Total from the SXCashUps rows of
                // the same cash-up number.
                sqlString =
                    "SELECT UserID,T.CashUpNumber";

                // With a cash-up number the time shown comes from a reversed row of that cash-up,
                // because its original rows may belong to another cash-up.
                if (pCashupNumber > 0)
                {
                    // In this form, columns 13 and 14 later become the literal NULL, NULL. The
                    // float and the SXCashUps total therefore come only from the main query.
                    sqlString += ",(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.Reversed_CashUpNumber=" + pCashupNumber + ")";
                }
                else
                {
                    sqlString += ",(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber)";
                }


                // CashedUpSales counts only unreturned product or levy rows that are tied to
                // neither a reservation nor an account, either directly or through an external
                // reference on the POS tab. The 1753-01-01 comparison treats the SQL Server
                // datetime minimum the same as NULL, meaning not returned.
                sqlString +=

                            csTotalAddition + " AND (TT.ReturnedDate IS NULL OR TT.ReturnedDate = CAST('1753-1-1' AS DATETIME))" + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL)" +
                            " AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)" +
                            " AND ((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)) AS CashedUpSales" +

                                  csTotalAddition + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL)" +
                                  " AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL)" +
                                  " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS postings" +

                                  csTotalAddition + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26)) AS Expenses" +

                                  csTotalAddition + " AND ((TT.PaymentTypeID=" + (int)PaymentModel.PaymentTypes.cash + "))) AS Cash" +

                                  csTotalAddition + " AND ((TT.PaymentTypeID IN (" + (int)PaymentModel.PaymentTypes.creditcard + ",17)))) AS CreditCard" +

                                  csTotalAddition + " AND ((TT.PaymentTypeID IN (" + (int)PaymentModel.PaymentTypes.debittransfer + "," + (int)PaymentModel.PaymentTypes.eftpos + "," + (int)PaymentModel.PaymentTypes.onlinepayment + ")) OR (TT.ExpenseTypeID IN (6)))) AS Transfer" +

                                  csTotalAddition + " AND TT.PaymentTypeID IS NOT NULL AND TT.PaymentTypeID NOT IN (" + (int)PaymentModel.PaymentTypes.cash + "," + (int)PaymentModel.PaymentTypes.creditcard + ",17"
                                                                                                                         + "," + (int)PaymentModel.PaymentTypes.debittransfer + "," + (int)PaymentModel.PaymentTypes.eftpos + "," + (int)PaymentModel.PaymentTypes.onlinepayment + "," + (int)PaymentModel.PaymentTypes.Payout +"))" + " AS OtherPayments" +

                                  csTotalAddition + " AND ((TT.PaymentTypeID IN (" + (int)PaymentModel.PaymentTypes.Payout + ")))) AS PayoutPayments "+

                                  csTotalAddition + " AND ((TT.ExpenseTypeID IN (19,17,18,26)))) AS Gratuities " +

                                 csTotalAddition + " AND ((TT.ExpenseTypeID  IN (27,29,28)))) AS EmployeeComissions " +

                                 (pCashupNumber > 0 ? ",NULL,NULL" :
                                 ",(SELECT SUM(FloatReceived) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" +
                                 ",(SELECT SUM(Total) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)") +

                                         csTotalAddition + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26)" +
                                         " AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL)" +
                                         " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Expensepostings" +

                                 csTotalAddition + " AND TT.PaymentTypeID IS NOT NULL" +
                                         " AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL)" +
                                         " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Paymentpostings" +

                                        csTotalAddition + " AND TT.ExpenseTypeID IS NOT NULL" +
                                         " AND ((TT.ExpenseTypeID IN (19,17,18,26)))" +
                                         " AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL)" +
                                         " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS GratuitiesPosting " +

                                        csTotalAddition + " AND TT.PosTabID IS NOT NULL" +
                                         " AND TT.ReturnedDate IS NOT NULL AND TT.ReturnedDate > CAST('1753-1-1' AS DATETIME)) AS ReturnsAmount " +

                    " FROM SdTransactions T";

                // The WHERE clause has three forms. Reversal rows for one cash-up; a day range,
                // where @FromDate and @ToDate must be bound; or one day, where @Date must be
                // bound. The datediff cast drops the time of day, so the range takes whole days.
                if (pCashupNumber > 0)
                {
                    // In the reversal form every outer row is a reversal row. The cash-up number
                    // itself is matched further down, after the user filter has been added.
                    sqlString += " WHERE T.Reversed_CashUpNumber IS NOT NULL";
                }
                else if (pSummarisedData)
                {
                    // BETWEEN includes both ends, and the day value sits at midnight. Example:
                    // @FromDate on day 1 and @ToDate on day 3 cover days 1, 2 and 3, and a @ToDate
                    // with a time of day still includes its own day.
                    sqlString += " WHERE T.CashUpNumber IS NOT NULL AND (CAST(datediff(d,0,T.DateCashedUp) as datetime)BETWEEN @FromDate AND @ToDate)";
                }
                else
                {
                    sqlString += " WHERE T.CashUpNumber IS NOT NULL AND CAST(datediff(d,0,T.DateCashedUp) as datetime)=@Date";
                }

                // pUserSelected is appended unchanged, so callers must pass a fragment that
                // already starts with " AND ".
                if (!string.IsNullOrEmpty(pUserSelected))
                {
                    sqlString += pUserSelected;
                }

                // "< ALL >" must match the text set in loadCashupUsers exactly. For any other text
                // the query filters on pUserID.
                sqlString += pUserDesc != "< ALL >" ? " AND T.UserID=" + (SBase.Utils.SQLSetIdParm(pUserID)) : "";

                // Appended after the user filter, so in the reversal form the reversal rows are
                // limited to the same user condition as the main query.
                if(pCashupNumber > 0)
                {
                    sqlString = sqlString + " AND T.Reversed_CashUpNumber IS NOT NULL AND T.Reversed_CashUpNumber=" + pCashupNumber;
                }

                // The grouping by day, number and user gives one result row per cash-up, and the
                // rows come back in cash-up number order.
                sqlString += " GROUP BY CAST(datediff(d,0,T.DateCashedUp) as datetime), T.CashUpNumber, T.UserID ORDER BY T.CashUpNumber";
            }
            catch (Exception e)
            {
                throw e;
            }
            return sqlString;
        }

        /// <summary>
        /// Returns one row per cash-up on pDate for the users in pUsers. pDate must be a midnight
        /// value, because it is compared with the cash-up day after its time has been removed.
        /// </summary>
        public static List<ManagementUsersData> LoadPerUserCashUp(int pUserID, string pUserDesc, DateTime pDate, List<int> pUsers)
        {
            try
            {
                List<ManagementUsersData> details = new List<ManagementUsersData>();
                ManagementUsersData data;

                // With no cash-up number the builder uses the one-day WHERE form, so @Date is the
                // only parameter the main query needs.
                string sqlString = getCashupTotalFields(false, pUserID, pUserDesc);

                using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
                {
                    cmd.CreateCommand(sqlString, null);
                    cmd.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            data = new ManagementUsersData();
                            // The query can return users outside pUsers, for example under "< ALL
                            // >". Only users picked by the day list are kept.
                            if (pUsers.Contains(cmd.SQLGetId(reader, 0)))
                            {
                                Decimal CashedUpSalesAmount;
                                Decimal PostedSalesAmount;
                                Decimal CashedUpSalesReturns;
                                Decimal CashPaymentAmount;
                                Decimal CreditCardPaymentAmount;
                                Decimal Transfer;
                                Decimal OtherPaymentAmount;
                                Decimal PayoutPayment;
                                Decimal Gratuities;
                                Decimal employeeComissions;
                                Decimal falotReceived;
                                Decimal cashupTotal;
                                Decimal PostedExpenses;
                                Decimal PostedPayments;
                                Decimal GratuitiesPosted;
                                Decimal Expenses, id, fc, cs, ps;
                                string CashedupNumberGenerated;

                                data.UserID = cmd.SQLGetId(reader, 0);
                                data.User = GarletorCache.UserDisplayName(cmd.SQLGetId(reader, 0)); 
                                int cashupID;
                                // The cash-up number read here drives both the reversal query
                                // below and the short-or-over lookup near the end of this row.
                                cashupID = cmd.SQLGetId(reader, 1);
                                data.CashupNumberID = cashupID;
                                // Only the time is kept, because every row of this call shares the
                                // day pDate.
                                data.CashupDate = cmd.SQLGetDateTime(reader, 2).ToString("HH:mm:ss");                                                                 
                                CashedUpSalesAmount = cmd.SQLGetDecimal(reader, 3);
                                PostedSalesAmount = cmd.SQLGetDecimal(reader, 4);
                                Expenses = cmd.SQLGetDecimal(reader, 5);
                                CashPaymentAmount = cmd.SQLGetDecimal(reader, 6);
                                CreditCardPaymentAmount = cmd.SQLGetDecimal(reader, 7);
                                Transfer = cmd.SQLGetDecimal(reader, 8);
                                OtherPaymentAmount = cmd.SQLGetDecimal(reader, 9);
                                PayoutPayment = cmd.SQLGetDecimal(reader, 10);
                                Gratuities = cmd.SQLGetDecimal(reader, 11);
                                employeeComissions = cmd.SQLGetDecimal(reader, 12);
                                // The float is always shown as negative whatever sign it is stored
                                // with. Example: 200.00 or -200.00 both become -200.00.
                                falotReceived = -Math.Abs(cmd.SQLGetDecimal(reader, 13));
                                cashupTotal = cmd.SQLGetDecimal(reader, 14);
                                PostedExpenses = cmd.SQLGetDecimal(reader, 15);
                                PostedPayments = cmd.SQLGetDecimal(reader, 16);
                                GratuitiesPosted = cmd.SQLGetDecimal(reader, 17);
                                CashedUpSalesReturns = cmd.SQLGetDecimal(reader, 18);

                                // A second query adds in the rows reversed into this cash-up. Its
                                // columns are already negated in SQL, so they are simply added.
                                // Only the first row is read, and with no reversals nothing
                                // changes.
                                CashedupNumberGenerated =  getCashupTotalFields(false, pUserID, pUserDesc, cashupID, "");
                                if (!String.IsNullOrEmpty(CashedupNumberGenerated))
                                {
                                    // A second handler is used here, since cmd is still busy with
                                    // the open outer reader.
                                    using (IDatabase cmdSales = DatabaseHandler.GetDatabaseHandler())
                                    {
                                        // The reversal query was built with the same pUserID and
                                        // pUserDesc, so its rows are limited by the same user
                                        // filter as the main query.
                                        cmdSales.CreateCommand(CashedupNumberGenerated, null);
                                        // The reversal query has no @Date in its WHERE text. The
                                        // value is still bound, so the parameter list matches the
                                        // other calls.
                                        cmdSales.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);
                                        using (DbDataReader readerSales = cmdSales.ExecuteReader())
                                        {
                                            if (readerSales.Read())
                                            {
                                                // Reversal figures add onto the cashed-up ones.
                                                // Example: cashed-up sales of 70.00 and a reversal
                                                // column of -25.00 give 45.00 before posted sales
                                                // are added.
                                                CashedUpSalesAmount += cmdSales.SQLGetDecimal(readerSales, 3);
                                                PostedSalesAmount += cmdSales.SQLGetDecimal(readerSales, 4);
                                                Expenses += cmdSales.SQLGetDecimal(readerSales, 5);
                                                CashPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 6);
                                                CreditCardPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 7);
                                                Transfer += cmdSales.SQLGetDecimal(readerSales, 8);
                                                OtherPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 9);
                                                PayoutPayment += cmdSales.SQLGetDecimal(readerSales, 10);
                                                Gratuities += cmdSales.SQLGetDecimal(readerSales, 11);
                                                employeeComissions += cmdSales.SQLGetDecimal(readerSales, 12);
                                                // Reversed float amounts are forced negative in the
                                                // same way as the main float.
                                                falotReceived += -Math.Abs(cmdSales.SQLGetDecimal(readerSales, 13));
                                                cashupTotal += cmdSales.SQLGetDecimal(readerSales, 14);
                                                PostedExpenses += cmdSales.SQLGetDecimal(readerSales, 15);
                                                PostedPayments += cmdSales.SQLGetDecimal(readerSales, 16);
                                                GratuitiesPosted += cmdSales.SQLGetDecimal(readerSales, 17);
                                                CashedUpSalesReturns += cmdSales.SQLGetDecimal(readerSales, 18);

                                            }
                                        }
                                    }
                                }
                                Decimal CashSales, Total;
                                // Sales include posted sales. Revenue then adds expenses to that.
                                // Example: cashed-up 70.00 and posted 30.00 give Sales 100.00;
                                // with expenses -10.00, Revenue is 90.00.
                                CashSales = CashedUpSalesAmount + PostedSalesAmount;                                
                                Total = CashSales + Expenses;

                                // Example of cash on hand: cash 480.00 with payout 20.00 gives
                                // 500.00.
                                Decimal CashOnHand = CashPaymentAmount + PayoutPayment;
                                data.Sales = CashSales.ToString("0.00");
                                data.Expenses = Expenses.ToString("0.00");
                                // Returns is shown, but it takes no part in Revenue or Balance.
                                data.Returns = CashedUpSalesReturns.ToString("0.00");
                                data.Revenue = Total.ToString("0.00");
                                data.PostedExpenses = PostedExpenses.ToString("0.00");
                                // Postings are shown with the opposite sign to the stored amount.
                                data.Posting = (-PostedSalesAmount).ToString("0.00");
                                // Cash is shown as read. Payout appears on its own and again
                                // inside CashOnHand.
                                data.Cash = CashPaymentAmount.ToString("0.00");
                                data.Payout = PayoutPayment.ToString("0.00");
                                data.CashOnHand = (CashOnHand).ToString("0.00");
                                data.CreditCard = CreditCardPaymentAmount.ToString("0.00");
                                data.Transfer = Transfer.ToString("0.00");
                                data.OtherTotalPayment = OtherPaymentAmount.ToString("0.00");
                                // Payout is not part of TotalPayments. Example: cash 480.00,
                                // credit card 50.00, transfer 10.00 and other 0.00 give 540.00.
                                data.TotalPayments = (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer).ToString("0.00");
                                data.PostedPayments = PostedPayments.ToString("0.00");
                                data.Grautities = Gratuities.ToString("0.00");
                                data.GratuitiesPosted = GratuitiesPosted.ToString("0.00");
                                // Balance is Revenue plus the four payment groups plus gratuities,
                                // less everything posted. Example: Revenue 90.00 and payments
                                // 60.00 give 150.00; with no gratuities and 30.00 posted in total,
                                // Balance is 120.00. Payout, commissions and float are not part of
                                // it.
                                data.Balance = (Total + (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer) + Gratuities - (PostedSalesAmount + PostedExpenses + PostedPayments + GratuitiesPosted)).ToString("0.00");
                                // Commissions, float and cash-up total are shown as read, and they
                                // enter no other figure on this row.
                                data.EmployeeCommissions = employeeComissions.ToString("0.00");
                                data.floatReceived = falotReceived.ToString("0.00");
                                // Column 14 is the SXCashUps total for the cash-up. The reversal
                                // query has NULL in that column.
                                data.cashupTotal = cashupTotal.ToString("0.00");
                                // id and fc are the user's declared cash and payout; cs and ps are
                                // the system's cash and payout. Over compares their absolute sums.
                                // Example: declared 480 + 20 = 500 and system -510 + 0 gives 500 -
                                // 510 = -10.00.
                                getComputerUserValues(cashupID, false, out id, out fc, out cs, out ps);
                                var over = Math.Abs(id + fc) - Math.Abs(cs + ps);
                                data.Over = over.ToString("0.00");
                                 

                                // Only rows whose user passed the pUsers check reach here, one per
                                // cash-up, in cash-up number order.
                                details.Add(data);
                            }
                        }
                    }
                }

                return details;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// All four outputs are zero when LoadUserCashPayments returns null. The system figures
        /// come only from users under float control.
        /// </summary>
        static void getComputerUserValues(int pCashUpID,bool pIsConsolidated, out decimal userCashAmount, out decimal userPayoutAmount, out decimal computerCashAmount, out decimal computerPayoutAmount)
        {
            // Zeroed first so that the outputs are defined even when no payment list is returned.
            userCashAmount = 0;
            userPayoutAmount = 0;
            computerCashAmount = 0;
            computerPayoutAmount = 0;

            // pIsConsolidated is passed on unchanged to the payment list and to both system sums.
            // Every caller in this class passes false.
            List<UserCashupPayments> tUserCashupePayments = CashupPayments.LoadUserCashPayments(pCashUpID, pIsConsolidated);
            if (tUserCashupePayments != null)
            {
                // Entries of any other type add 0. Example: cash entries of 300.00 and 180.00 and
                // a credit card entry of 50.00 give a declared cash of 480.00.
                userCashAmount = tUserCashupePayments.Sum(p => p.PaymentTypeID>0 && p.PaymentTypeID == (int)PaymentModel.PaymentTypes.cash ? p.Amount : 0);
                // Declared payout is summed the same way, from entries of the Payout type.
                userPayoutAmount = tUserCashupePayments.Sum(p => p.PaymentTypeID>0 && p.PaymentTypeID == (int)PaymentModel.PaymentTypes.Payout ? p.Amount : 0);
                // System cash comes back negated when its sum is positive, so callers take
                // absolute values before comparing it with the declared figures.
                computerCashAmount = getPaymentAmount((int)PaymentModel.PaymentTypes.cash, Convert.ToInt32(pCashUpID), pIsConsolidated);
                computerPayoutAmount = getPaymentAmount((int)PaymentModel.PaymentTypes.Payout, Convert.ToInt32(pCashUpID), pIsConsolidated);
            }
        }

        /// <summary>
        /// Sums one payment type within one cash-up, counting only users whose FloatControl is set.
        /// A positive sum of any type other than Payout is made negative. Example: cash 510.00
        /// becomes -510.00, while payout 20.00 stays 20.00.
        /// </summary>
        static decimal getPaymentAmount(int payTypeID, int cashupID, bool pConsolidated = false)
        {
            // Stays 0 unless the query returns a row.
            decimal paymentTypeAmount = 0;

            // Only transactions of users with FloatControl set are summed, so payments taken by
            // other users do not enter the system figure.
            string sql = "SELECT SUM (Amount) FROM SdTransactions WHERE PaymentTypeID=" + payTypeID 
                        + " AND UserID IN (SELECT UserID FROM SdUsers (NOLOCK) WHERE FloatControl=" + DatabaseHandler.SQLBoolean(true) + ")";
            
            // The cash-up number goes into the text as an integer. No date or reversal condition
            // is applied, so reversed rows are not part of this sum.
            sql = sql + " AND CashUpNumber=" + cashupID;
             

            using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
            {
                cmd.CreateCommand(sql, null);

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // A single aggregate row is expected; if more came back, the last one would
                    // win.
                    while (reader.Read())
                    {
                        paymentTypeAmount = cmd.SQLGetDecimal(reader, 0);
                    }
                }
            }
            // A sum that is already zero or negative is returned as it is. Example: a cash sum of
            // -30.00 stays -30.00.
            if (paymentTypeAmount > 0 && payTypeID != (int)PaymentModel.PaymentTypes.Payout)
            {
                paymentTypeAmount = paymentTypeAmount * (-1);
            }

            return paymentTypeAmount;

        }

        /// <summary>
        /// Builds the summarised grid for a day range. Under "&lt; ALL &gt;", each user in pUsers
        /// gets one SubRow per cash-up followed by a summary row. For one user, only the summary
        /// row is built, and it is always added, even if blank.
        /// </summary>
        public static List<ManagementUsersData> LoadSummarizedUserCashUps(int pUserID, string pUserDesc, DateTime pFromDate, DateTime pToDate, List<int> pUsers)
        {            
            try
            {
                List<ManagementUsersData> details = new List<ManagementUsersData>();
                ManagementUsersData data;
                // An empty string here means "< ALL >". It is then reused as the per-user filter
                // text passed to getCashupTotalFields.
                string csUserDesc = pUserDesc != "< ALL >" ? " AND T.UserID=" + (SBase.Utils.SQLSetIdParm(pUserID)) : "";

                // The empty text stands for the all-users case. csUserDesc is overwritten inside
                // the loop, so this test is made once, before the loop.
                if (csUserDesc == "")
                {
                    //Get individual user's cashup numbers
                    foreach (int userid in pUsers)
                    {
                        // These are reset for each user, so one user's totals and numbers never
                        // carry into the next summary row.
                        string selectedCashupNumbers = "";
                        DisplaySummarizedCashupModel userSummary = new DisplaySummarizedCashupModel();
                        data = new ManagementUsersData();
                        List<int> cashupNumbers = new List<int>();
                        // userid comes from pUsers as an int, so it goes into the SQL text as a
                        // number.
                        csUserDesc = " AND T.UserID=" + userid;
                        // The summed query uses the day range, so @FromDate and @ToDate must be
                        // bound. They are compared with the day value after its time is removed.
                        string sqlString = getCashupTotalFields(true, pUserID, pUserDesc, -1, csUserDesc);

                        // pUserDesc is "< ALL >" on this path, so the builder adds no filter from
                        // pUserID. The user is limited only by csUserDesc, which names userid.
                        using (IDatabase cmdSummed = DatabaseHandler.GetDatabaseHandler())
                        {
                            cmdSummed.CreateCommand(sqlString, null);
                            // Bound as given. The range form compares them with day values at
                            // midnight, so a pToDate later in the day still includes that whole
                            // day.
                            cmdSummed.AddParameter("@FromDate", DbType.DateTime, pFromDate, ParameterDirection.Input);
                            cmdSummed.AddParameter("@ToDate", DbType.DateTime, pToDate, ParameterDirection.Input);

                            using (DbDataReader readerSummed = cmdSummed.ExecuteReader())
                            {
                                while (readerSummed.Read())
                                {
                                    if (pUsers.Contains(cmdSummed.SQLGetId(readerSummed, 0)))
                                    {
                                        Decimal CashedUpSalesAmount;
                                        Decimal PostedSalesAmount;
                                        Decimal Expenses;
                                        Decimal CashPaymentAmount;
                                        Decimal CreditCardPaymentAmount;
                                        Decimal Transfer;
                                        Decimal OtherPaymentAmount;
                                        Decimal PayoutPayment;
                                        Decimal Gratuities;
                                        Decimal employeeComissions;
                                        Decimal falotReceived;
                                        Decimal cashupTotal;
                                        Decimal PostedExpenses;
                                        Decimal PostedPayments;
                                        Decimal GratuitiesPosted;
                                        Decimal CashedUpSalesReturns;
                                        int cashupNumberID;

                                        cashupNumberID = cmdSummed.SQLGetId(readerSummed, 1);
                                        // Numbers are collected in the order the query returns
                                        // them, which is cash-up number order, and they later
                                        // become CashupNumberIDs.
                                        cashupNumbers.Add(cashupNumberID);
                                        CashedUpSalesAmount = cmdSummed.SQLGetDecimal(readerSummed, 3);
                                        PostedSalesAmount = cmdSummed.SQLGetDecimal(readerSummed, 4);
                                        Expenses = cmdSummed.SQLGetDecimal(readerSummed, 5);
                                        CashPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 6);
                                        CreditCardPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 7);
                                        Transfer = cmdSummed.SQLGetDecimal(readerSummed, 8);
                                        OtherPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 9);
                                        PayoutPayment = cmdSummed.SQLGetDecimal(readerSummed, 10);
                                        Gratuities = cmdSummed.SQLGetDecimal(readerSummed, 11);
                                        employeeComissions = cmdSummed.SQLGetDecimal(readerSummed, 12);
                                        falotReceived = -Math.Abs(cmdSummed.SQLGetDecimal(readerSummed, 13));
                                        cashupTotal = cmdSummed.SQLGetDecimal(readerSummed, 14);
                                        PostedExpenses = cmdSummed.SQLGetDecimal(readerSummed, 15);
                                        PostedPayments = cmdSummed.SQLGetDecimal(readerSummed, 16);
                                        GratuitiesPosted = cmdSummed.SQLGetDecimal(readerSummed, 17);
                                        CashedUpSalesReturns = cmdSummed.SQLGetDecimal(readerSummed, 18);
                                        // This call fetches the reversal rows for the cash-up just
                                        // read and adds them in, with the same column order and
                                        // signs as in LoadPerUserCashUp.
                                        string CashedupNumberGenerated = getCashupTotalFields(true, userid, pUserDesc, cashupNumberID, csUserDesc);
                                        if (!String.IsNullOrEmpty(CashedupNumberGenerated))
                                        {
                                            // This reversal query uses the same csUserDesc, so
                                            // only the current user's reversal rows are added to
                                            // this cash-up.
                                            using (IDatabase cmdSales = DatabaseHandler.GetDatabaseHandler())
                                            {
                                                cmdSales.CreateCommand(CashedupNumberGenerated, null);
                                                cmdSales.AddParameter("@FromDate", DbType.DateTime, pFromDate, ParameterDirection.Input);
                                                cmdSales.AddParameter("@ToDate", DbType.DateTime, pToDate, ParameterDirection.Input);
                                                using (DbDataReader readerSales = cmdSales.ExecuteReader())
                                                {
                                                    if (readerSales.Read())
                                                    {
                                                        CashedUpSalesAmount += cmdSales.SQLGetDecimal(readerSales, 3);
                                                        PostedSalesAmount += cmdSales.SQLGetDecimal(readerSales, 4);
                                                        Expenses += cmdSales.SQLGetDecimal(readerSales, 5);
                                                        CashPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 6);
                                                        CreditCardPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 7);
                                                        Transfer += cmdSales.SQLGetDecimal(readerSales, 8);
                                                        OtherPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 9);
                                                        PayoutPayment += cmdSales.SQLGetDecimal(readerSales, 10);
                                                        Gratuities += cmdSales.SQLGetDecimal(readerSales, 11);
                                                        employeeComissions += cmdSales.SQLGetDecimal(readerSales, 12);
                                                        falotReceived += -Math.Abs(cmdSales.SQLGetDecimal(readerSales, 13));
                                                        cashupTotal += cmdSales.SQLGetDecimal(readerSales, 14);
                                                        PostedExpenses += cmdSales.SQLGetDecimal(readerSales, 15);
                                                        PostedPayments += cmdSales.SQLGetDecimal(readerSales, 16);
                                                        GratuitiesPosted += cmdSales.SQLGetDecimal(readerSales, 17);
                                                        CashedUpSalesReturns += cmdSales.SQLGetDecimal(readerSales, 18);
                                                    }
                                                }
                                            }
                                        }
                                        Decimal CashSales, Total;
                                        CashSales = CashedUpSalesAmount + PostedSalesAmount;                                       
                                        Total = CashSales + Expenses;
                                        data = new ManagementUsersData();
                                        data.UserID = cmdSummed.SQLGetId(readerSummed, 0);
                                        data.User = GarletorCache.UserDisplayName(cmdSummed.SQLGetId(readerSummed, 0));
                                        data.CashupNumberID = cashupNumberID;
                                        // Only the time is shown, so sub rows from different days
                                        // of the range carry no date.
                                        DateTime tempDateTimeValue = cmdSummed.SQLGetDateTime(readerSummed, 2);
                                        data.CashupDate = tempDateTimeValue.ToString("HH:mm:ss");
                                        data.Sales = CashSales.ToString("0.00");
                                        data.Expenses = (Expenses).ToString("0.00");
                                        data.Returns = (CashedUpSalesReturns).ToString("0.00");
                                        data.Revenue = (Total).ToString("0.00");
                                        data.Posting = ((-PostedSalesAmount)).ToString("0.00");
                                        data.PostedExpenses = (PostedExpenses).ToString("0.00");
                                        data.Cash = CashPaymentAmount.ToString("0.00");
                                        data.Payout = PayoutPayment.ToString("0.00");
                                        Decimal CashOnHand = CashPaymentAmount + PayoutPayment;
                                        data.CashOnHand = CashOnHand.ToString("0.00");
                                        data.CreditCard = CreditCardPaymentAmount.ToString("0.00");
                                        data.Transfer = Transfer.ToString("0.00");
                                        data.OtherTotalPayment = (OtherPaymentAmount).ToString("0.00");
                                        data.TotalPayments = (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer).ToString("0.00");
                                        data.PostedPayments = (PostedPayments).ToString("0.00");
                                        data.Grautities = (Gratuities).ToString("0.00");
                                        data.GratuitiesPosted = (GratuitiesPosted).ToString("0.00");
                                        data.Balance = (Total + (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer) + Gratuities - (PostedSalesAmount + PostedExpenses + PostedPayments + GratuitiesPosted)).ToString("0.00");
                                        data.EmployeeCommissions = (employeeComissions).ToString("0.00");
                                        data.floatReceived = (falotReceived).ToString("0.00");
                                        decimal id, fc, cs, ps;
                                        getComputerUserValues(cashupNumberID, false, out id, out fc, out cs, out ps);
                                        // Short or over is worked out per cash-up and then added
                                        // up into the user's total.
                                        var over = Math.Abs(id + fc) - Math.Abs(cs + ps);
                                        data.Over = over.ToString("0.00");
                                        // Each user's sub rows go in first. That user's summary
                                        // row is added after the read loop ends, so it follows
                                        // them in details.
                                        data.SubRow = true;
                                        details.Add(data);
                                        //get DisplayRow info
                                        userSummary.userID = cmdSummed.SQLGetId(readerSummed, 0);
                                        // userID and displayName are overwritten with the same
                                        // values on every row of this user.
                                        userSummary.displayName = GarletorCache.UserDisplayName(cmdSummed.SQLGetId(readerSummed, 0));
                                        userSummary.time = "N/A";
                                        userSummary.salesIncl += CashSales;
                                        userSummary.expenses += Expenses;
                                        userSummary.returns += CashedUpSalesReturns;
                                        userSummary.revenue += Total;
                                        userSummary.postedSales += PostedSalesAmount;
                                        userSummary.postedExpense += PostedExpenses;
                                        userSummary.cash += CashPaymentAmount;
                                        userSummary.payoutPayments += PayoutPayment;
                                        // Example: cash-ups with cash 480.00 and payout 20.00, and
                                        // cash 300.00 with no payout, give a CashOnHand of 800.00.
                                        userSummary.cashOnHand += CashOnHand;
                                        userSummary.creditCard += CreditCardPaymentAmount;
                                        userSummary.transfers += Transfer;
                                        userSummary.otherPayments += OtherPaymentAmount;
                                        // Example: cash-ups with payment groups totalling 540.00
                                        // and 60.00 give 600.00. Payout is not included.
                                        userSummary.totalPayments = userSummary.totalPayments + OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer;
                                        userSummary.postedPayments += PostedPayments;
                                        userSummary.gratuities += Gratuities;
                                        userSummary.gratuitiesPosted += GratuitiesPosted;
                                        // Each cash-up's balance is added as worked out for its
                                        // own row. Example: balances of 120.00 and -5.00 leave the
                                        // summary at 115.00.
                                        userSummary.Balance += Total + (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer) + Gratuities - (PostedSalesAmount + PostedExpenses + PostedPayments + GratuitiesPosted);
                                        userSummary.employeeCommissions += employeeComissions;
                                        userSummary.floatReceived += falotReceived;
                                        userSummary.cashupTotal += cashupTotal;
                                        userSummary.shortOver += over;
                                    }
                                }
                                // With no accepted rows this list is empty and the join below
                                // gives "", so no summary row is written for the user.
                                userSummary.cashupNumbers = cashupNumbers;
                                // Joins the numbers as "12, 15, 19", with no separator after the
                                // last one.
                                for (int n = 0; n < userSummary.cashupNumbers.Count; n++)
                                {
                                    if (n == userSummary.cashupNumbers.Count - 1)
                                    {
                                        selectedCashupNumbers = selectedCashupNumbers + userSummary.cashupNumbers[n];
                                    }
                                    else
                                    {
                                        selectedCashupNumbers = selectedCashupNumbers + userSummary.cashupNumbers[n] + ", ";
                                    }
                                }
                            }
                        }
                        //generate the DisplayRow
                        if (!String.IsNullOrEmpty(selectedCashupNumbers))
                        {
                            data = new ManagementUsersData();
                            data.UserID = userSummary.userID;
                            data.User = userSummary.displayName;
                            // The summary row carries the joined numbers in CashupNumberIDs and
                            // leaves CashupNumberID at 0.
                            data.CashupNumberIDs = selectedCashupNumbers;
                            data.CashupDate = userSummary.time;
                            data.Sales = userSummary.salesIncl.ToString("0.00");
                            data.Expenses = userSummary.expenses.ToString("0.00");
                            data.Returns = userSummary.returns.ToString("0.00");
                            data.Revenue = userSummary.revenue.ToString("0.00");
                            data.PostedExpenses = userSummary.postedExpense.ToString("0.00");
                            // Negated as on the single rows, so the summary Posting equals the sum
                            // of the sub rows' Posting values.
                            data.Posting = (-userSummary.postedSales).ToString("0.00");
                            data.Cash = userSummary.cash.ToString("0.00");
                            data.Payout = userSummary.payoutPayments.ToString("0.00");
                            data.CashOnHand = userSummary.cashOnHand.ToString("0.00");
                            data.CreditCard = userSummary.creditCard.ToString("0.00");
                            data.Transfer = userSummary.transfers.ToString("0.00");
                            data.OtherTotalPayment = userSummary.otherPayments.ToString("0.00");
                            data.TotalPayments = userSummary.totalPayments.ToString("0.00");
                            data.PostedPayments = userSummary.postedPayments.ToString("0.00");
                            data.Grautities = userSummary.gratuities.ToString("0.00");
                            data.GratuitiesPosted = userSummary.gratuitiesPosted.ToString("0.00");
                            data.Balance = userSummary.Balance.ToString("0.00");
                            data.EmployeeCommissions = userSummary.employeeCommissions.ToString("0.00");
                            data.floatReceived = userSummary.floatReceived.ToString("0.00");
                            data.cashupTotal = userSummary.cashupTotal.ToString("0.00");
                            data.Over = userSummary.shortOver.ToString("0.00");
                            data.SubRow = false;
                            details.Add(data);
                        }
                    }
                }
                else
                {
                    // Single-user path. This produces the same totals as the loop above but
                    // without the SubRows.
                    string selectedCashupNumbers = "";
                    // Only one summary row is built on this path, so no per-cash-up row objects
                    // are made.
                    DisplaySummarizedCashupModel userSummary = new DisplaySummarizedCashupModel();
                    data = new ManagementUsersData();
                    List<int> cashupNumbers = new List<int>();
                    // Here pUserDesc is not "< ALL >", so the builder appends its own T.UserID
                    // filter as well as csUserDesc. Both name pUserID.
                    string sqlString = getCashupTotalFields(true, pUserID, pUserDesc, -1, csUserDesc);

                    using (IDatabase cmdSummed = DatabaseHandler.GetDatabaseHandler())
                    {
                        cmdSummed.CreateCommand(sqlString, null);
                        cmdSummed.AddParameter("@FromDate", DbType.DateTime, pFromDate, ParameterDirection.Input);
                        cmdSummed.AddParameter("@ToDate", DbType.DateTime, pToDate, ParameterDirection.Input);                                            

                        using (DbDataReader readerSummed = cmdSummed.ExecuteReader())
                        {
                            while (readerSummed.Read())
                            {
                                // If pUsers does not contain pUserID, every row fails this test
                                // and the method still returns one blank summary row.
                                if (pUsers.Contains(cmdSummed.SQLGetId(readerSummed, 0)))
                                {
                                    Decimal CashedUpSalesAmount;
                                    Decimal PostedSalesAmount;
                                    Decimal Expenses;
                                    Decimal CashPaymentAmount;
                                    Decimal CreditCardPaymentAmount;
                                    Decimal Transfer;
                                    Decimal OtherPaymentAmount;
                                    Decimal PayoutPayment;
                                    Decimal Gratuities;
                                    Decimal employeeComissions;
                                    Decimal falotReceived;
                                    Decimal cashupTotal;
                                    Decimal PostedExpenses;
                                    Decimal PostedPayments;
                                    Decimal GratuitiesPosted;
                                    Decimal CashedUpSalesReturns;
                                    int cashupNumberID;

                                    cashupNumberID = cmdSummed.SQLGetId(readerSummed, 1);
                                    cashupNumbers.Add(cashupNumberID);
                                    CashedUpSalesAmount = cmdSummed.SQLGetDecimal(readerSummed, 3);
                                    PostedSalesAmount = cmdSummed.SQLGetDecimal(readerSummed, 4);
                                    Expenses = cmdSummed.SQLGetDecimal(readerSummed, 5);
                                    CashPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 6);
                                    CreditCardPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 7);
                                    Transfer = cmdSummed.SQLGetDecimal(readerSummed, 8);
                                    OtherPaymentAmount = cmdSummed.SQLGetDecimal(readerSummed, 9);
                                    PayoutPayment = cmdSummed.SQLGetDecimal(readerSummed, 10);
                                    Gratuities = cmdSummed.SQLGetDecimal(readerSummed, 11);
                                    employeeComissions = cmdSummed.SQLGetDecimal(readerSummed, 12);
                                    falotReceived = -Math.Abs(cmdSummed.SQLGetDecimal(readerSummed, 13));
                                    cashupTotal = cmdSummed.SQLGetDecimal(readerSummed, 14);
                                    PostedExpenses = cmdSummed.SQLGetDecimal(readerSummed, 15);
                                    PostedPayments = cmdSummed.SQLGetDecimal(readerSummed, 16);
                                    GratuitiesPosted = cmdSummed.SQLGetDecimal(readerSummed, 17);
                                    CashedUpSalesReturns = cmdSummed.SQLGetDecimal(readerSummed, 18);
                                    // The reversal query uses pUserID and the same csUserDesc, so
                                    // it is limited to the selected user.
                                    string CashedupNumberGenerated = getCashupTotalFields(true, pUserID, pUserDesc, cashupNumberID, csUserDesc);
                                    if (!String.IsNullOrEmpty(CashedupNumberGenerated))
                                    {
                                        using (IDatabase cmdSales = DatabaseHandler.GetDatabaseHandler())
                                        {
                                            cmdSales.CreateCommand(CashedupNumberGenerated, null);
                                            cmdSales.AddParameter("@FromDate", DbType.DateTime, pFromDate, ParameterDirection.Input);
                                            cmdSales.AddParameter("@ToDate", DbType.DateTime, pToDate, ParameterDirection.Input);
                                            using (DbDataReader readerSales = cmdSales.ExecuteReader())
                                            {
                                                if (readerSales.Read())
                                                {
                                                    CashedUpSalesAmount += cmdSales.SQLGetDecimal(readerSales, 3);
                                                    PostedSalesAmount += cmdSales.SQLGetDecimal(readerSales, 4);
                                                    Expenses += cmdSales.SQLGetDecimal(readerSales, 5);
                                                    CashPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 6);
                                                    CreditCardPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 7);
                                                    Transfer += cmdSales.SQLGetDecimal(readerSales, 8);
                                                    OtherPaymentAmount += cmdSales.SQLGetDecimal(readerSales, 9);
                                                    PayoutPayment += cmdSales.SQLGetDecimal(readerSales, 10);
                                                    Gratuities += cmdSales.SQLGetDecimal(readerSales, 11);
                                                    employeeComissions += cmdSales.SQLGetDecimal(readerSales, 12);
                                                    falotReceived += -Math.Abs(cmdSales.SQLGetDecimal(readerSales, 13));
                                                    cashupTotal += cmdSales.SQLGetDecimal(readerSales, 14);
                                                    PostedExpenses += cmdSales.SQLGetDecimal(readerSales, 15);
                                                    PostedPayments += cmdSales.SQLGetDecimal(readerSales, 16);
                                                    GratuitiesPosted += cmdSales.SQLGetDecimal(readerSales, 17);
                                                    CashedUpSalesReturns += cmdSales.SQLGetDecimal(readerSales, 18);
                                                }
                                            }
                                        }
                                    }
                                    //get DisplayRow info
                                    userSummary.userID = cmdSummed.SQLGetId(readerSummed, 0);
                                    userSummary.displayName = GarletorCache.UserDisplayName(cmdSummed.SQLGetId(readerSummed, 0));
                                    userSummary.time = "N/A";
                                    userSummary.salesIncl += (CashedUpSalesAmount + PostedSalesAmount);
                                    userSummary.expenses += Expenses;
                                    userSummary.returns += CashedUpSalesReturns;
                                    // Revenue is written out in full here rather than taken from a
                                    // local variable, but the formula is the same: cashed-up plus
                                    // posted plus expenses.
                                    userSummary.revenue += (CashedUpSalesAmount + PostedSalesAmount + Expenses);
                                    userSummary.postedSales += PostedSalesAmount;
                                    userSummary.postedExpense += PostedExpenses;
                                    userSummary.cash += CashPaymentAmount;
                                    userSummary.payoutPayments += PayoutPayment;
                                    userSummary.cashOnHand += (CashPaymentAmount + PayoutPayment);
                                    userSummary.creditCard += CreditCardPaymentAmount;
                                    userSummary.transfers += Transfer;
                                    userSummary.otherPayments += OtherPaymentAmount;
                                    userSummary.totalPayments = userSummary.totalPayments + OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer;
                                    userSummary.postedPayments += PostedPayments;
                                    userSummary.gratuities += Gratuities;
                                    userSummary.gratuitiesPosted += GratuitiesPosted;
                                    // Same Balance formula as in LoadPerUserCashUp, written out in
                                    // full for each cash-up and added to the running total.
                                    userSummary.Balance += (CashedUpSalesAmount + PostedSalesAmount + Expenses) + (OtherPaymentAmount + CashPaymentAmount + CreditCardPaymentAmount + Transfer) + Gratuities - (PostedSalesAmount + PostedExpenses + PostedPayments + GratuitiesPosted);
                                    userSummary.employeeCommissions += employeeComissions;
                                    userSummary.floatReceived += falotReceived;
                                    userSummary.cashupTotal += cashupTotal;
                                    decimal id, fc, cs, ps;
                                    getComputerUserValues(cashupNumberID, false, out id, out fc, out cs, out ps);
                                    // Worked out per cash-up and then summed, as in the all-users
                                    // path.
                                    var over = Math.Abs(id + fc) - Math.Abs(cs + ps);
                                    userSummary.shortOver += over;
                                }
                            }
                            // Assigned and joined inside the handler's using block. With no
                            // accepted rows the joined text stays "".
                            userSummary.cashupNumbers = cashupNumbers;
                            for (int n = 0; n < userSummary.cashupNumbers.Count; n++)
                            {
                                if (n == userSummary.cashupNumbers.Count - 1)
                                {
                                    selectedCashupNumbers = selectedCashupNumbers + userSummary.cashupNumbers[n];
                                }
                                else
                                {
                                    selectedCashupNumbers = selectedCashupNumbers + userSummary.cashupNumbers[n] + ", ";
                                }
                            }
                        }
                    }

                    // This row is added even when no cash-up matched. In that case UserID is 0,
                    // the user text is null and every amount is 0.00.
                    data = new ManagementUsersData();
                    data.UserID = userSummary.userID;
                    data.User = userSummary.displayName;
                    // An empty text here marks a summary with no cash-ups.
                    data.CashupNumberIDs = selectedCashupNumbers;
                    data.CashupDate = userSummary.time;
                    data.Sales = userSummary.salesIncl.ToString("0.00");
                    data.Expenses = userSummary.expenses.ToString("0.00");
                    data.Returns = userSummary.returns.ToString("0.00");
                    data.Revenue = userSummary.revenue.ToString("0.00");
                    data.PostedExpenses = userSummary.postedExpense.ToString("0.00");
                    data.Posting = (-userSummary.postedSales).ToString("0.00");
                    data.Cash = userSummary.cash.ToString("0.00");
                    data.Payout = userSummary.payoutPayments.ToString("0.00");
                    data.CashOnHand = userSummary.cashOnHand.ToString("0.00");
                    data.CreditCard = userSummary.creditCard.ToString("0.00");
                    data.Transfer = userSummary.transfers.ToString("0.00");
                    data.OtherTotalPayment = userSummary.otherPayments.ToString("0.00");
                    data.TotalPayments = userSummary.totalPayments.ToString("0.00");
                    data.PostedPayments = userSummary.postedPayments.ToString("0.00");
                    data.Grautities = userSummary.gratuities.ToString("0.00");
                    data.GratuitiesPosted = userSummary.gratuitiesPosted.ToString("0.00");
                    data.Balance = userSummary.Balance.ToString("0.00");
                    data.EmployeeCommissions = userSummary.employeeCommissions.ToString("0.00");
                    data.floatReceived = userSummary.floatReceived.ToString("0.00");
                    data.cashupTotal = userSummary.cashupTotal.ToString("0.00");
                    data.Over = userSummary.shortOver.ToString("0.00");
                    details.Add(data);
                }                

                return details;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Itemises one cash-up into groups: charges, levies, reversed charges and levies, then a
        /// Sales total; expenses and reversed expenses, then an Expenses total; payments and
        /// reversed payments, then a Payments total. A number of zero or less returns an empty
        /// list.
        /// </summary>
        public static List<CashUpManagementDetailedModel> loadDetailedCashUpManagement(int pcashUpID)
        {
            // Lines are added in a fixed order, with each total row placed right after its group,
            // so callers can tell the groups apart by position and TransTypeID.
            List<CashUpManagementDetailedModel> tDataList = new List<CashUpManagementDetailedModel>();
            // Each group keeps its own running total. Reversed lines are added with their sign
            // already flipped.
            decimal TotalPayments = 0;
            decimal TotalSales = 0;
            decimal TotalExpenses = 0;
            decimal TotalGeneral = 0;

            string sqlString = "";
            CashUpManagementDetailedModel tModel;

            int cashUpNum = pcashUpID;

            if (cashUpNum <= 0)
                return tDataList;

            try
            {
                //POSTED CHARGES
                sqlString = "SELECT GarletorProducts.ProductID, GarletorProducts.Name, GarletorProducts.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorProducts ON GarletorProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.CashUpNumber="+cashUpNum +
                            " ORDER BY GarletorProducts.Name";

                // The same handler is reused for each query in turn. Each reader is disposed
                // before the next CreateCommand.
                using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
                {
                    // The cash-up number is an int written into the SQL text. Every query of this
                    // method uses it the same way.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            // Charges enter with their stored sign and are added to TotalSales.
                            Amount = cmd.SQLGetDecimal(reader, 3);
                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.charges;

                            tDataList.Add(tModel);
                            TotalSales += Amount;

                        }
                    }
                    //POSTED LEVIES
                    sqlString = "SELECT GarletorLevies.LevyID, GarletorLevies.Name, GarletorLevies.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorLevies ON GarletorLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL AND SdTransactions.CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorLevies.Name";

                    // Levies come from their own table, but they are marked as charges and added
                    // to the same TotalSales as products.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = cmd.SQLGetDecimal(reader, 3);
                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.charges;

                            tDataList.Add(tModel);
                            TotalSales += Amount;

                        }
                    }
                    //ALTERED CHARGES
                    sqlString = "SELECT GarletorProducts.ProductID, GarletorProducts.Name, GarletorProducts.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorProducts ON GarletorProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorProducts.Name";

                    // Same product query as for the charges, but matched on Reversed_CashUpNumber.
                    // It lists rows reversed into this cash-up, not rows cashed up in it.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;

                            // Rows reversed into this cash-up carry the opposite sign, so they
                            // reduce the group total. Example: charges of 100.00 with a 15.00
                            // reversal give Total Sales 85.00.
                            Amount = -cmd.SQLGetDecimal(reader, 3);
                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.alteredtransactions;

                            tDataList.Add(tModel);
                            TotalSales += Amount;

                        }
                    }
                    //ALTERED LEVIES
                    sqlString = "SELECT GarletorLevies.LevyID, GarletorLevies.Name, GarletorLevies.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorLevies ON GarletorLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorLevies.Name"; 

                    // Reversed levies follow the reversed charges and are negated the same way
                    // before they reach TotalSales.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = -cmd.SQLGetDecimal(reader, 3);
                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.alteredtransactions;                            

                            tDataList.Add(tModel);
                            TotalSales += Amount;
                        }
                        //TOTAL SALES
                        tModel = new CashUpManagementDetailedModel();
                        // The Sales total is added once, whether or not any line was read.
                        // Example: no charges and no reversals give a Total Sales line of 0.
                        tModel.Product = "Sales";
                        tModel.Description = "Total Sales";
                        tModel.Amount = TotalSales;
                        tModel.TransTypeID = Cashup.tranType.totalsales;
                        tDataList.Add(tModel);
                    }
                    //POSTED EXPENSES
                    sqlString = "SELECT SdTransactions.ExpenseTypeID, GarletorExpenseTypes.Name, GarletorExpenseTypes.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorExpenseTypes ON GarletorExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN "+ GarletorCache.GetExpensePayments() +" AND SdTransactions.CashUpNumber=" + cashUpNum +
                                " ORDER BY GarletorExpenseTypes.Name";

                    // Expense types in the GarletorCache.GetExpensePayments list are left out here
                    // and shown under payments instead. The list is placed straight after NOT IN,
                    // so it has to come with its own brackets.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = cmd.SQLGetDecimal(reader, 3);

                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.expenses;

                            tDataList.Add(tModel);
                            TotalExpenses += Amount;
                        }
                    }
                    //ALTERED EXPENSES
                    sqlString = "SELECT SdTransactions.ExpenseTypeID, GarletorExpenseTypes.Name, GarletorExpenseTypes.Description,SdTransactions.Amount FROM SdTransactions INNER JOIN GarletorExpenseTypes ON GarletorExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN "+ GarletorCache.GetExpensePayments() +" AND SdTransactions.Reversed_CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorExpenseTypes.Name";

                    // Reversed expenses are negated and take alteredtransactions, like reversed
                    // charges.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = -cmd.SQLGetDecimal(reader, 3);

                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.alteredtransactions;

                            tDataList.Add(tModel);
                            TotalExpenses += Amount;
                        }
                    }

                    // Added after both expense readers have closed. With no expense lines the
                    // total is 0.
                    tModel = new CashUpManagementDetailedModel();
                    tModel.Product = "Expenses";
                    tModel.Description = "Expenses Made";
                    tModel.Amount = TotalExpenses;
                    tModel.TransTypeID = Cashup.tranType.totalexpenses;
                    tDataList.Add(tModel);

                    //POSTED PAYMENTS
                    sqlString = "SELECT SdTransactions.PaymentTypeID, isnull(GarletorPaymentTypes.Name,GarletorExpenseTypes.Name), isnull(GarletorPaymentTypes.Description,GarletorExpenseTypes.Description),SdTransactions.Amount FROM SdTransactions LEFT JOIN GarletorPaymentTypes ON GarletorPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID LEFT JOIN GarletorExpenseTypes ON GarletorExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN "+ GarletorCache.GetExpensePayments() +")) AND SdTransactions.CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorPaymentTypes.Name,GarletorExpenseTypes.Name";

                    // Takes rows with a payment type, plus expense rows whose type is in the
                    // GetExpensePayments list. Both joins are LEFT JOINs, and isnull takes the
                    // payment type's name and description first, falling back to the expense
                    // type's.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = cmd.SQLGetDecimal(reader, 3);

                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.payments;

                            tDataList.Add(tModel);
                            TotalPayments += Amount;
                        }
                    }
                    //ALTERED PAYMENTS
                    sqlString = "SELECT SdTransactions.PaymentTypeID, isnull(GarletorPaymentTypes.Name,GarletorExpenseTypes.Name), isnull(GarletorPaymentTypes.Description,GarletorExpenseTypes.Description),SdTransactions.Amount FROM SdTransactions LEFT JOIN GarletorPaymentTypes ON GarletorPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID LEFT JOIN GarletorExpenseTypes ON GarletorExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN "+ GarletorCache.GetExpensePayments() +")) AND SdTransactions.Reversed_CashUpNumber="+cashUpNum +
                                " ORDER BY GarletorPaymentTypes.Name,GarletorExpenseTypes.Name";

                    // Same payment query, matched on Reversed_CashUpNumber. Amounts are negated
                    // before they go into TotalPayments.
                    cmd.CreateCommand(sqlString, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tModel = new CashUpManagementDetailedModel();
                            decimal Amount = 0;
                            Amount = -cmd.SQLGetDecimal(reader, 3);

                            tModel.Product = cmd.SQLGetString(reader, 1).Trim();
                            tModel.Description = cmd.SQLGetString(reader, 2).Trim();
                            tModel.Amount = Amount;
                            tModel.TransTypeID = Cashup.tranType.alteredtransactions;

                            tDataList.Add(tModel);
                            TotalPayments += Amount;
                        }
                        // The Payments total is added inside the last reader's block, after its
                        // loop, so it is written even when no payment line exists.
                        tModel = new CashUpManagementDetailedModel();
                        tModel.Product = "Payments";
                        tModel.Description = "Total Payments Received";
                        tModel.Amount = TotalPayments;
                        tModel.TransTypeID = Cashup.tranType.totalpayments;
                        tDataList.Add(tModel);
                    }
                }
                return tDataList;
            }
            catch (Exception e)
            {
                // Any error from the queries is wrapped with a fixed message, and the original
                // exception stays available as the inner exception.
                throw new Exception("Could not load transactions", e);
            }
        }
        #endregion

        #region Day End Picker Classes

        /// <summary>
        /// Lists day-end reconciliations for selection, newest first.
        /// </summary>
        public class DayEndPicker
        {
            /// <summary>
            /// Runs one query in one pass. An empty table, or one with no positive IDs, gives an
            /// empty list.
            /// </summary>
            public static List<DayEndInfo> GetDayEndList()
            {
                List<DayEndInfo> tDayEndList = new List<DayEndInfo>();
                // Sorted by SalesReconID in descending order. The dates are returned as read and
                // play no part in the ordering.
                string sql = "SELECT SalesReconID, SalesReconDate FROM SdSalesRecon ORDER BY SalesReconID DESC";
                int tSalesReconID = 0;

                using (IDatabase cmd = DatabaseHandler.GetDatabaseHandler())
                {
                    cmd.CreateCommand(sql, null);

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tSalesReconID = cmd.SQLGetId(reader, 0);
                            // Rows with an ID of zero or less are skipped.
                            if (tSalesReconID > 0)
                            {
                                DateTime tSalesReconDate = cmd.SQLGetDateTime(reader, 1);
                                tDayEndList.Add(new DayEndInfo() { SalesReconID = tSalesReconID, SalesReconDate = tSalesReconDate });
                            }
                        }
                    }
                }

                return tDayEndList;
            }

            /// <summary>
            /// Public fields rather than properties. Each item pairs a reconciliation ID with its
            /// date.
            /// </summary>
            public struct DayEndInfo
            {
                public int SalesReconID;
                public DateTime SalesReconDate;
            }
        }

        #endregion
    }
}
