/*
 * Builds the data for a set of venue reports by running SQL Server queries against the
 * reservation, transaction, contact, room, account and invoice tables, and returns the rows as
 * DataSets. Every public method follows the same path. It gets a connection from
 * SdlDB.newConnection and builds the query text, with fixed flags and status numbers concatenated
 * in and caller values passed as parameters. It then fills a scratch DataSet and copies each
 * filled table into the result after stamping it with a report-specific Namespace. On failure most
 * methods close the connection, log through SdlDB.WriteLog with the venue ID and rethrow a wrapped
 * exception, while GetReservationReport returns null instead. The two private helpers work only on
 * values passed in and never touch the database.
 */
namespace LANREVO {
	/// <summary>
	/// Holds only static members and no shared state, so each call creates and releases its own
	/// connection, and calls do not depend on one another or on any order.
	/// </summary>
	public class LiteReports {
		/// <summary>
		/// Members take sequential values starting from 1, so ArrivalsDepartures is 1,
		/// BusinessSource is 2 and CRSBookedBy is 17. Inserting or reordering a member shifts the
		/// number of every member after it, which changes the value seen by any code that stores or
		/// compares the numbers.
		/// </summary>
		public enum Reports {
			ArrivalsDepartures = 1,
			BusinessSource,
			Cancelled,
			CashFlow,
			CommissionsDue,
			CompanyIncome,
			OutstandingBalances,
			PaymentReceived,
			ReservationsIncome,
            Invoices,
            Reservations,
            ReservationsAnalysis,
			ReservationsByStatus,
			CommissionsPaid,
			DepositsDue,
			CRSReservations,
			CRSBookedBy
		}

		/// <summary>
		/// Returns up to three tables for one day at one venue, in the order Arrivals, StayOvers,
		/// Departures, each carrying that Namespace. All three share the same select list and the
		/// same venue, room, active and non-cancelled filters; only the appended date clause
		/// differs. For a reservation arriving on day 5 and leaving on day 8, a call for day 5
		/// lists it as an arrival, day 6 or 7 as a stay-over, and day 8 as a departure.
		/// </summary>
		public static System.Data.DataSet ArrivalsDepartures(int pVenueID, System.DateTime pDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			// Scratch set for Fill; result only ever receives copies of its tables, never the
			// tables themselves.
			System.Data.DataSet tmpData = new System.Data.DataSet();
			// The connection is created before the try block, so anything thrown while creating it
			// reaches the caller directly, without being logged or wrapped.
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// The four Trans columns split a reservation's non-cancelled transactions into
				// accommodation charges (IsAccommodation set, no expense or payment type), other
				// charges, expenses (any ExpenseTypeID) and payments (any PaymentTypeID). Each sum
				// is wrapped in ISNULL so a reservation with no matching rows shows 0 rather than
				// null. Guest joins first and last name with a space, treating a missing part as
				// empty text.
				string sqlQuery = ""
					+ "SELECT"
					+ "	(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"
					+ "	(SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName,"
					+ "	res.Row_ReservationID,"
					+ "	res.ReservationStatusID,"
					+ "	res.DateArrival,"
					+ "	res.DateDeparture,"
                    + " (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"
					+ "	res.BookedByName,"
					+ "	res.GroupName,"
					+ "	res.Adults,"
					+ "	(res.Child1 + res.Child2 + res.Child3) AS Children,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay,"
					+ "	(SELECT con.UserText1 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText1,"
					+ "	(SELECT con.UserText2 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText2,"
					+ "	res.Remarks"
					+ "	FROM SdReservations AS res"
					+ "	WHERE res.VenueID = @VenueID"
					+ "	AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + "";

				// Opened once and shared by all three commands; it stays open until the Close
				// after the last section or the Close in the catch block.
				sqlConn.Open();


				// The base query ends without a trailing space, so every appended clause must
				// begin with one. The time part of pDate is dropped below, so this equality
				// compares against midnight of that day.
				string date_where_condition = " AND res.DateArrival=@Date"; // Arrivals
				string who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				// Each section gets its own command because the full text differs. The parameters
				// are rebuilt for each command because a SqlParameter can belong to only one
				// command's collection at a time.
				System.Data.SqlClient.SqlCommand sqlCommRslt = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommRslt.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommRslt.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = pDate.Date;
				// Fill names its first result table "Table"; all three sections produce that same
				// name, which is why each copy is given a distinct Namespace before it goes into
				// the shared result.
				new System.Data.SqlClient.SqlDataAdapter(sqlCommRslt).Fill(tmpData);

				// Copies every table Fill produced rather than only the first; with a single
				// SELECT there is exactly one.
				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						// A DataSet accepts several tables with the same TableName only when their
						// Namespace differs. This stamp is what lets the three "Table" copies sit
						// side by side in result; without it the second Add would throw a
						// duplicate-name error.
						dt.Namespace = "Arrivals";
						// A DataTable can belong to only one DataSet, so a copy is added and
						// tmpData keeps the original.
						result.Tables.Add(dt.Copy());
					}
				}

				// Both comparisons are strict, so this section holds only guests who arrived
				// before pDate and leave after it; anyone arriving or departing on pDate itself is
				// excluded here.
				date_where_condition = " AND res.DateDeparture>@Date AND res.DateArrival<@Date"; // Stay Overs
				who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				System.Data.SqlClient.SqlCommand sqlCommDptr = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommDptr.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommDptr.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = pDate.Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaDptr = new System.Data.SqlClient.SqlDataAdapter(sqlCommDptr);
				// A fresh scratch DataSet, so this Fill does not append stay-over rows to the
				// arrivals table, which would otherwise be filled again under the same name.
				tmpData = new System.Data.DataSet();
				sqlDaDptr.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "StayOvers";
						result.Tables.Add(dt.Copy());
					}
				}

				// Exact match on the departure day. A reservation whose arrival and departure both
				// equal pDate appears in both Arrivals and Departures.
				date_where_condition = " AND res.DateDeparture=@Date"; // Departures
				who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				System.Data.SqlClient.SqlCommand sqlCommOvrs = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommOvrs.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommOvrs.Parameters.Add("@Date", System.Data.SqlDbType.DateTime).Value = pDate.Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaOvrs = new System.Data.SqlClient.SqlDataAdapter(sqlCommOvrs);
				tmpData = new System.Data.DataSet();
				sqlDaOvrs.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "Departures";
						result.Tables.Add(dt.Copy());
					}
				}

				// Close is called again in the catch block; calling Close on an already closed
				// SqlConnection does nothing, so either path leaves the connection released.
				sqlConn.Close();
			} catch (System.Exception ex) {
				// Runs before logging, so the connection is released even if WriteLog itself
				// throws.
				sqlConn.Close();
				// The original exception is logged with the venue before being wrapped; callers
				// receive the wrapper, with the original available as InnerException.
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			// On success, result holds the three sections in the order they were added, even when
			// a section has no rows, because Fill still creates an empty table with the selected
			// columns.
			return result;
		}
		/// <summary>
		/// Totals a venue's transaction values over a date range, grouped by the reservation's
		/// Referral, with a null referral reported as Unspecified. Only reservations that have a
		/// room, are active, are not cancelled and overlap the range are counted, and of their
		/// transactions only the non-cancelled ones effective within the range.
		/// </summary>
		public static System.Data.DataSet BusinessSource(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// The derived table innerTrans makes one row per transaction. Each of its four
				// correlated subqueries looks the same transaction up again by TransactionID and
				// yields Amount minus Tax only when the transaction belongs to that bucket,
				// otherwise 0. A payment of 100 with 15 tax therefore adds 85 to the fourth column
				// and 0 to the others. In this report the expense bucket also requires
				// PaymentTypeID to be null. The five outer expressions have no aliases, so callers
				// read them by position.
				string sqlQuery = ""
					+ "SELECT ISNULL(res.Referral,'Unspecified'), SUM(ISNULL(tmpTransAccom,0)), SUM(ISNULL(tmpTransExtra,0)), SUM(ISNULL(tmpTransExpense,0)), SUM(ISNULL(tmpTransPay,0)) "
					+ "FROM SdReservations AS res "
					+ "INNER JOIN (SELECT "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) "
					+ " FROM SdTransactions as accom "
					+ " WHERE accom.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransAccom, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) "
					+ " FROM SdTransactions as accom "
					+ " WHERE accom.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransExtra, "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) "
					+ " FROM SdTransactions as accom "
					+ " WHERE accom.ExpenseTypeID IS NOT NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransExpense, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) "
					+ " FROM SdTransactions as accom "
					+ " WHERE accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NOT NULL AND accom.TransactionID = trans.TransactionID) as tmpTransPay, "
					+ "	trans.Row_ReservationID as transRowResID "
					+ "	FROM SdTransactions as trans "
					+ "	WHERE trans.Cancel_TransactionID IS NULL "
					+ "	AND trans.DateEffective >= @startDate "
					+ "	AND trans.DateEffective <=@endDate "
					+ "	GROUP BY trans.Row_ReservationID, trans.TransactionID"
					+ ") AS innerTrans ON innerTrans.transRowResID = res.Row_ReservationID "
					+ "WHERE res.VenueID = @VenueID "
					+ "AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + ""
					+ " AND res.DateDeparture>@startDate AND res.DateArrival<=@endDate "
					+ "GROUP BY res.Referral "
					+ "ORDER BY res.Referral";

				// The outer filter keeps reservations whose stay overlaps the range (departure
				// after the start, arrival on or before the end bound). Transactions are filtered
				// separately by DateEffective inside innerTrans, so a long stay contributes only
				// its in-range transactions.
				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// Moves the end to the last second of the end day: an end on the 10th at any time
				// becomes the 10th at 23:59:59, so every transaction effective during that day
				// passes the <= test.
				sqlComm.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				// The grouped result is a single table, stamped BusinessSource.
				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "BusinessSource";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Business Source", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists venue reservations with a room whose IsActive flag is false, whose status is not
		/// the cancelled status, and which depart after pStartDate. Each row carries a computed
		/// accommodation total plus sums of payments, cancellation charges and refunds, with the
		/// last two split by whether they were posted on account.
		/// </summary>
		public static System.Data.DataSet Cancelled(int pVenueID, System.DateTime pStartDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// AccomTotal takes the first matching case. A positive unit price is multiplied by
				// nights. Otherwise one adult uses the single rate, two adults the sharing rate
				// doubled, and more than two the extra-adult rate times adults, each multiplied by
				// nights and then increased by each child rate times its child count; zero adults
				// gives 0. With no unit price, 2 adults, sharing 500, 3 nights and one Child1 at
				// 100, the total is 500*2*3 + 100*1 = 3100.
				string sqlQuery = ""
					+ "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName,'') + ' ' + ISNULL(con.LastName,''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, "
					+ "	res.BookedByName, res.GroupName, (SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum, "
					+ " res.Adults, (res.Child1 + res.Child2 + res.Child3) AS Children, "
					+ " CASE WHEN (res.PricePerDayUnit > 0) THEN (res.PricePerDayUnit * DATEDIFF(DAY, res.DateArrival, res.DateDeparture)) ELSE CASE WHEN (res.Adults = 1) THEN (((res.PricePerDaySingle * DATEDIFF(DAY, res.DateArrival, res.DateDeparture))) + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2) + (res.PricePerDayChild3 * res.Child3)) ELSE CASE WHEN (res.Adults = 2) THEN (((res.PricePerDaySharing * 2) * DATEDIFF(DAY, res.DateArrival, res.DateDeparture)) + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2) + (res.PricePerDayChild3 * res.Child3)) ELSE CASE WHEN (res.Adults > 2) THEN (((res.PricePerDayExtraAdult * res.Adults) * DATEDIFF(DAY, res.DateArrival, res.DateDeparture)) + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2) + (res.PricePerDayChild3 * res.Child3)) ELSE 0 END END END END AS AccomTotal, "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ProductID IS NOT NULL AND trans.ProductID= " + Accom.ProductID.Cancellation + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransCancel, "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.ExpenseTypeID= " + (int)Cls.ResNumGlobals.ExpenseTypesPOS.Refund + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransRefund, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ProductID IS NOT NULL AND trans.ProductID= " + Accom.ProductID.Cancellation + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransCancelAccount, "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.ExpenseTypeID= " + (int)Cls.ResNumGlobals.ExpenseTypesPOS.Refund + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransRefundAccount, "
					+ "	res.PayByName "
					+ "	FROM SdReservations AS res "
					+ "	WHERE res.VenueID = @VenueID "
					+ "	AND res.ProductID IS NOT NULL "
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(false) + "" 
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + ""
					+ "	AND res.DateDeparture>@startDate" + (pStartDate.Date < System.DateTime.Now.Date ? " AND res.DateArrival<GETDATE()" : "") + " ORDER BY res.DateArrival";
				// When pStartDate is before today on the application's clock, the text also gets
				// "res.DateArrival<GETDATE()", which compares against the database server's clock.
				// For a start of today or later, no arrival limit is added.
				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				// Only the start bound is a parameter; the arrival limit, when present, is part of
				// the query text.
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "Cancelled";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Reports payments for the calendar month containing pStartDate, as three tables added in
		/// the order CashFlowCurrent, CashFlowFuture, CashFlowPrevious. Payments are sorted into
		/// phases by where their BankDate and DateEffective fall relative to that month. Only
		/// non-cancelled payment transactions on reservations of the venue are considered.
		/// </summary>
		public static System.Data.DataSet CashFlow(int pVenueID, System.DateTime pStartDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			string sqlQuery;
			// Shared by all three queries, so every section comes back ordered by effective date
			// and then by reservation.
			string orderByQry = " ORDER BY trans.DateEffective, res.Row_ReservationID";
			string dateQryNow = "";
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			// The day and time of pStartDate are discarded, so any date within a month selects
			// that whole month.
			pStartDate = new System.DateTime(pStartDate.Year, pStartDate.Month, 1);
			// The last day comes from DaysInMonth, so February in a leap year ends on the 29th.
			System.DateTime pEndDate = new System.DateTime(pStartDate.Year, pStartDate.Month, System.DateTime.DaysInMonth(pStartDate.Year, pStartDate.Month));
			pEndDate = pEndDate.AddDays(1);
			// pEndDate now stands at 23:59:59 on the month's last day. The parameters below pass
			// pEndDate.Date, which truncates it back to midnight at the start of that last day.
			pEndDate = pEndDate.AddSeconds(-1);

			try {
				// Joined to reservations only to filter by venue and to show reservation and guest
				// columns. The inner join drops payments whose Row_ReservationID matches no
				// reservation, and PaymentTypeID not null limits the rows to payments.
				sqlQuery = "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName, res.GroupName, trans.Comments, trans.Amount, trans.DateCreated, trans.BankDate, trans.DateEffective FROM SdTransactions AS trans INNER JOIN SdReservations as res ON trans.Row_ReservationID = res.Row_ReservationID WHERE trans.PaymentTypeID IS NOT NULL AND trans.Cancel_TransactionID IS NULL AND res.VenueID=@VenueID";

				sqlConn.Open();
				/* Select Current period - both the Bank Date and the DateEffective are within the selected month */
				dateQryNow = " AND (trans.BankDate>=@startDate AND trans.BankDate<=@endDate AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate)";
				// All three phases reuse this select text and the same three parameters, differing
				// only in the appended date clause.
				System.Data.SqlClient.SqlCommand sqlCommNow = new System.Data.SqlClient.SqlCommand(sqlQuery + dateQryNow + orderByQry, sqlConn);
				sqlCommNow.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommNow.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// pEndDate.Date is midnight at the start of the month's last day, so the <= tests
				// against @endDate reach only values at or before that moment.
				sqlCommNow.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaNow = new System.Data.SqlClient.SqlDataAdapter(sqlCommNow);
				// The same scratch DataSet is reused for every phase. Clear empties the rows but
				// keeps the tables, so the next Fill refills the existing "Table" with only this
				// phase's rows.
				tmpData.Clear();
				sqlDaNow.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "CashFlowCurrent";
						// Copy takes the rows and the Namespace as they are now, so the later
						// Clear and re-stamping of the same scratch table do not change what has
						// already been added to result.
						result.Tables.Add(dt.Copy());
					}
				}

				/* Select Future period - the DateEffective is in a future month, but the Bank Date still within the current selected month  */
				dateQryNow = " AND (trans.BankDate>=@startDate AND trans.BankDate<=@endDate AND trans.DateEffective>@endDate)";
				// Because @endDate is midnight at the start of the last day, a payment banked in
				// the month and effective later on that last day counts here rather than as
				// current.
				System.Data.SqlClient.SqlCommand sqlCommFture = new System.Data.SqlClient.SqlCommand(sqlQuery + dateQryNow + orderByQry, sqlConn);
				sqlCommFture.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommFture.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				sqlCommFture.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaFture = new System.Data.SqlClient.SqlDataAdapter(sqlCommFture);
				tmpData.Clear();
				sqlDaFture.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "CashFlowFuture";
						result.Tables.Add(dt.Copy());
					}
				}

				/* Select Previous period - the Effective Date could be in the current month Bank Date is in a previous month  */
				dateQryNow = " AND (trans.BankDate<@startDate AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate)";
				// A payment banked and effective before the month, or banked after the month,
				// matches none of the three phases and appears in no table.
				System.Data.SqlClient.SqlCommand sqlCommPrev = new System.Data.SqlClient.SqlCommand(sqlQuery + dateQryNow + orderByQry, sqlConn);
				sqlCommPrev.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommPrev.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				sqlCommPrev.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaPrev = new System.Data.SqlClient.SqlDataAdapter(sqlCommPrev);
				tmpData.Clear();
				sqlDaPrev.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "CashFlowPrevious";
						result.Tables.Add(dt.Copy());
					}
				}

				sqlConn.Close();
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists reservations with commission expenses booked on account. With pPaid true it
		/// reports Commissions expenses effective within the range; with false it reports
		/// PayableCommissions expenses with no date limit. The result table is stamped
		/// CompanyIncome, the same Namespace the CompanyIncome report uses.
		/// </summary>
		public static System.Data.DataSet Commissions(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate, bool pPaid) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();

			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();


			try {
				// CommAmount sums the chosen commission type over the whole reservation with no
				// date limit, so for a paid reservation with commissions both inside and outside
				// the range, it includes both. BookedBy shows Guest when BookedByName is null.
				string sqlQuery = ""
					+ "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, ISNULL(res.BookedByName, 'Guest') AS BookedBy, res.GroupName, (SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0) FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL AND comm.ExpenseTypeID = " + ((pPaid) ? (int)Cls.ResNumGlobals.ExpenseTypesPOS.Commissions : (int)Cls.ResNumGlobals.ExpenseTypesPOS.PayableCommissions) + ") AS CommAmount, res.BalanceCompany "
					+ "FROM SdReservations AS res "
					+ "WHERE res.VenueID = @VenueID "
					+ "AND res.ProductID IS NOT NULL "
					+ "AND res.IsActive = " + SdlDB.SQLBoolean(true) + "";
				// Unpaid commissions are further limited to checked-out reservations booked by
				// someone other than the payer, where a null PayByName counts as empty text, and
				// whose company balance is below zero.
				if (pPaid == false) {
					sqlQuery += " AND res.ReservationStatusID = " + (int)Cls.ResNumGlobals.ResStatus.CheckedOut + " AND res.BookedByName IS NOT NULL AND (res.BookedByName != ISNULL(res.PayByName,'')) AND res.BalanceCompany < 0";
				}
				// A reservation qualifies only when its in-range, non-cancelled Commissions
				// expenses on account do not sum to zero, so amounts that offset each other
				// exclude it.
				if (pPaid == true) {
					sqlQuery += " AND ((SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0) FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL AND comm.DateEffective >= @StartDate AND comm.DateEffective <= @EndDate AND comm.ExpenseTypeID = " + (int)Cls.ResNumGlobals.ExpenseTypesPOS.Commissions + ") != 0)";
				} else {
					// Same non-zero test for PayableCommissions, across all dates.
					sqlQuery += " AND ((SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0) FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL AND comm.ExpenseTypeID = " + (int)Cls.ResNumGlobals.ExpenseTypesPOS.PayableCommissions + ") != 0)";
				}
				sqlQuery += " ORDER BY res.BookedByName, res.DateArrival";
				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				// @StartDate and @EndDate appear in the text only in the paid branch, so they are
				// added only then. Both are cut to midnight, so the end bound reaches only the
				// start of the end day.
				if (pPaid) {
					sqlComm.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
					sqlComm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
				}
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						// Stamped with the same Namespace as the CompanyIncome report, so the two
						// results cannot be told apart by Namespace alone.
						dt.Namespace = "CompanyIncome";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists active, non-cancelled venue reservations that have a room and overlap the range,
		/// with the four transaction bucket totals and BalanceCompany, ordered by booker and then
		/// arrival.
		/// </summary>
		public static System.Data.DataSet CompanyIncome(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Overlap is strict on both sides: departure after the start and arrival before
				// the end bound. A reservation departing exactly at the start bound is left out.
				string sqlQuery = ""
					+ "SELECT res.Row_ReservationID, res.ReservationStatusID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName, res.GroupName, (SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum, res.Adults, (res.Child1 + res.Child2 + res.Child3) AS Children, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay, "
					+ "	res.BalanceCompany "
					+ "	FROM SdReservations AS res "
					+ "	WHERE res.VenueID = @VenueID "
					+ "	AND res.ProductID IS NOT NULL "
					+ "	AND res.IsActive = " + SdlDB.SQLBoolean(true) + " "
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " "
					+ "	AND res.DateDeparture>@startDate AND res.DateArrival<@endDate ORDER BY res.BookedByName, res.DateArrival";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// .Date is applied last, so the bound falls back to a midnight. An end of the 10th
				// at midnight becomes 23:59:59 on the 10th and then midnight of the 10th. An end
				// of the 10th at noon becomes 11:59:59 on the 11th and then midnight of the 11th.
				// In the first case, the strict arrival test leaves out arrivals at midnight on
				// the 10th.
				sqlComm.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.AddDays(1).AddSeconds(-1).Date;
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "CompanyIncome";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists non-cancelled reservations that are either checked out, or departed before the
		/// server's current time with a non-zero guest or company balance. Each row splits the four
		/// transaction buckets into guest (OnAccount false) and company (OnAccount true) totals and
		/// adds guest and company contact details. Checked-out reservations appear even when both
		/// balances are zero.
		/// </summary>
		public static System.Data.DataSet OutstandingBalances(int pVenueID) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Company contact, phone, cell and email are found by matching
				// SdAccounts.CompanyName against the BookedByName text. TOP 1 picks an unspecified
				// one when several accounts share that name, and the columns are null when none
				// does. CompanyContact takes a contact whose CompanyID equals that account's
				// Row_AccountID.
				string sqlQuery = ""
					+ "SELECT res.Row_ReservationID, res.ReservationStatusID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName, res.GroupName, (SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum, res.Adults, (res.Child1 + res.Child2 + res.Child3) AS Children, "
					+ "	res.BalanceGuest, (SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest, "
					+ "	res.BalanceCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany, "
					+ "	(SELECT con.TellWork FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestTell, "
					+ "	(SELECT con.Cell FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestCell, "
					+ "	(SELECT con.Email FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestEmail, "
					+ "	(SELECT TOP 1 (ISNULL(compCon.FirstName,'') + ' ' + ISNULL(compCon.LastName, '')) FROM SdContacts as compCon WHERE compCon.CompanyID = (SELECT TOP 1 acc.Row_AccountID FROM SdAccounts AS acc WHERE acc.CompanyName = res.BookedByName)) AS CompanyContact, "
					+ "	(SELECT TOP 1 Tell FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompTell, "
					+ "	(SELECT TOP 1 Cell FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompCell, "
					+ "	(SELECT TOP 1 Email FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompEmail "
					+ "	FROM SdReservations AS res "
					+ "	WHERE res.VenueID = @VenueID "
					+ "	AND res.ProductID IS NOT NULL "
					+ "	AND res.IsActive = " + SdlDB.SQLBoolean(true) + " "
					+ "	AND (res.ReservationStatusID = " + (int)Cls.ResNumGlobals.ResStatus.CheckedOut + " OR ((res.BalanceGuest != 0 OR res.BalanceCompany != 0) AND res.DateDeparture < GETDATE()))"
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " ORDER BY res.Row_ReservationID";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.CommandTimeout = 0; // No limit
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "OutstandingBalances";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists non-cancelled payment transactions on the venue's reservations whose BankDate
		/// falls in the range, ordered by creation time. DateEffective is returned but not
		/// filtered.
		/// </summary>
		public static System.Data.DataSet PaymentReceived(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// VenueID is checked on the joined reservation, not on the transaction, and the
				// inner join drops payments with no matching reservation.
				string sqlQuery = ""
					+ "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName, trans.Comments, trans.Amount, trans.DateCreated, trans.BankDate, trans.DateEffective "
					+ "	FROM SdTransactions AS trans INNER JOIN SdReservations as res ON trans.Row_ReservationID = res.Row_ReservationID "
					+ "	WHERE trans.PaymentTypeID IS NOT NULL "
					+ "	AND trans.Cancel_TransactionID IS NULL AND (trans.BankDate >= @startDate AND trans.BankDate <= @endDate) AND res.VenueID = @VenueID ORDER BY trans.DateCreated, res.Row_ReservationID";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// The start is midnight of the start day and the end is 23:59:59 on the end day,
				// so every BankDate during either day is included.
				sqlComm.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "PaymentReceived";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists reservations overlapping the range with eight totals: the four buckets for guest
		/// transactions (OnAccount false) and for on-account transactions (OnAccount true). Each
		/// total counts only transactions effective within the range, so a reservation with none in
		/// range still appears, with zeros.
		/// </summary>
		public static System.Data.DataSet ReservationsIncome(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Correlation and date filter shared by every subquery below; changing it changes
				// all eight columns together.
				string dateQry = "trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate";
				// Here charges are recognised by ProductID not null plus the IsAccommodation flag,
				// not by the absence of expense and payment types, so a transaction carrying both
				// a product and an expense type counts in a charge column and in the expense
				// column. Overlap is inclusive: departure on or after the start, and arrival on or
				// before the end bound.
				string sqlQuery = ""
 					+ "SELECT"
					+ "	res.Row_ReservationID,"
					+ "	res.ReservationStatusID,"
					+ "	res.DateArrival,"
					+ "	res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"
					+ "	res.BookedByName,"
					+ "	res.GroupName,"
					+ "	(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"
					+ "	res.Adults,"
					+ "	(res.Child1 + res.Child2 + res.Child3) AS Children, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany"
					+ "	FROM SdReservations AS res"
					+ "	WHERE res.VenueID = @VenueID"
					+ "	AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " AND res.DateDeparture>=@startDate AND res.DateArrival<=@endDate ORDER BY res.DateArrival,res.Row_ReservationID";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// The 23:59:59 end bound is used both for the reservation overlap and for each
				// transaction's DateEffective.
				sqlComm.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "ReservationsIncome";
						result.Tables.Add(dt.Copy());
					}
				}
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Lists the venue's invoices created in the range, plus those cancelled in the range with
		/// a recorded reason, ordered by creation. An invoice created before the range and
		/// cancelled within it therefore appears too.
		/// </summary>
		public static System.Data.DataSet Invoices(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Every total reaches the invoice's transactions through SxInvoiceTransaction,
				// matched on both InvoiceID and VenueID. Sales are transactions with neither an
				// expense nor a payment type, Expenses and Payments those with the respective
				// type, Levies the sum of Levy1Total and Levy2Total, and Tax the Tax column.
				// UserName and CancelUser are null when no user matches; Company falls back to
				// empty text.
				string sqlQuery = ""
					+ "SELECT inv.InvoiceID, inv.DateCreated, (SELECT (ISNULL(u.Firstname, '') + ' ' + ISNULL(u.Lastname, '')) FROM SdUsers as u WHERE u.UserID = inv.UserID) as UserName	, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID FROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID) AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS Sales, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID FROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID) AND trans.ExpenseTypeID IS NOT NULL) AS Expenses, "
					+ " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID FROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID) AND trans.PaymentTypeID IS NOT NULL) AS Payments, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0) + ISNULL(trans.Levy2Total,0)),0) FROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID FROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)) AS Levies, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID FROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)) AS Tax, "
					+ "	 (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = inv.ContactID) AS Guest, "
					+ " ISNULL((SELECT a.CompanyName FROM SdAccounts as a WHERE a.Row_AccountID = inv.AccountID), '') as Company, "
					+ " (SELECT (ISNULL(u.Firstname, '') + ' ' + ISNULL(u.Lastname, '')) FROM SdUsers as u WHERE u.UserID = inv.Cancel_UserID) as CancelUser, inv.Cancel_Date, inv.Cancel_Reason, inv.Row_ReservationID FROM SdInvoices as inv WHERE ((inv.DateCreated>= @startDate AND inv.DateCreated <= @endDate) OR (inv.Cancel_Date>= @startDate AND inv.Cancel_Date <= @endDate AND Cancel_Reason IS NOT NULL)) AND inv.VenueID = @VenueID ORDER BY inv.DateCreated, inv.InvoiceID";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@startDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// Covers the whole end day up to 23:59:59, for both the creation and the
				// cancellation test.
				sqlComm.Parameters.Add("@endDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "Invoices";
						result.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// The range version of ArrivalsDepartures, with the same select list, returning Arrivals,
		/// StayOvers and Departures tables in that order.
		/// </summary>
		public static System.Data.DataSet Reservations(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				string sqlQuery = ""
					+ "SELECT"
					+ "	(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"
					+ "	(SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName,"
					+ "	res.Row_ReservationID,"
					+ "	res.ReservationStatusID,"
					+ "	res.DateArrival,"
					+ "	res.DateDeparture,"
                    + " (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"
					+ "	res.BookedByName,"
					+ "	res.GroupName,"
					+ "	res.Adults,"
					+ "	(res.Child1 + res.Child2 + res.Child3) AS Children,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay,"
					+ "	(SELECT con.UserText1 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText1,"
					+ "	(SELECT con.UserText2 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText2,"
					+ "	res.Remarks"
					+ "	FROM SdReservations AS res"
					+ "	WHERE res.VenueID = @VenueID"
					+ "	AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + "";

				sqlConn.Open();


				// Arrivals: arrival on or after the start and on or before the end bound.
				string date_where_condition = " AND res.DateArrival>=@StartDate AND res.DateArrival<=@EndDate"; // Arrivals
				string who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				System.Data.SqlClient.SqlCommand sqlCommRslt = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommRslt.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommRslt.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// The end bound is computed as in CompanyIncome and lands on a midnight. For an
				// end passed at midnight, an arrival at midnight on the end day passes the <= test
				// but a later time that day does not. All three commands use the same bound.
				sqlCommRslt.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.AddDays(1).AddSeconds(-1).Date;
				new System.Data.SqlClient.SqlDataAdapter(sqlCommRslt).Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "Arrivals";
						result.Tables.Add(dt.Copy());
					}
				}

				// Stay-overs arrived before the range and leave after it, so the whole range lies
				// inside their stay.
				date_where_condition = " AND res.DateDeparture>@EndDate AND res.DateArrival<@StartDate"; // Stay Overs
				who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				System.Data.SqlClient.SqlCommand sqlCommDptr = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommDptr.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommDptr.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				sqlCommDptr.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.AddDays(1).AddSeconds(-1).Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaDptr = new System.Data.SqlClient.SqlDataAdapter(sqlCommDptr);
				tmpData = new System.Data.DataSet();
				sqlDaDptr.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "StayOvers";
						result.Tables.Add(dt.Copy());
					}
				}

				// A reservation arriving and departing within the range shows in both Arrivals and
				// Departures. One arriving before the range and departing within it shows only
				// here, and one arriving within it and departing after it shows only in Arrivals.
				date_where_condition = " AND res.DateDeparture<=@EndDate AND res.DateDeparture>=@StartDate"; // Departures
				who_order_condition = " ORDER BY res.DateArrival, res.ReservationID";
				System.Data.SqlClient.SqlCommand sqlCommOvrs = new System.Data.SqlClient.SqlCommand(sqlQuery + date_where_condition + who_order_condition, sqlConn);
				sqlCommOvrs.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlCommOvrs.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				sqlCommOvrs.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.AddDays(1).AddSeconds(-1).Date;
				System.Data.SqlClient.SqlDataAdapter sqlDaOvrs = new System.Data.SqlClient.SqlDataAdapter(sqlCommOvrs);
				tmpData = new System.Data.DataSet();
				sqlDaOvrs.Fill(tmpData);

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "Departures";
						result.Tables.Add(dt.Copy());
					}
				}

				sqlConn.Close();
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}
		/// <summary>
		/// Like ReservationsIncome, but also totals tax, levy 1 and levy 2 for each guest and
		/// company charge bucket, and tax for the guest and company expense buckets, all limited to
		/// transactions effective in the range.
		/// </summary>
		public static System.Data.DataSet ReservationsAnalysis(int pVenueID, System.DateTime pStartDate, System.DateTime pEndDate) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Correlation and DateEffective range shared by every subquery, so all amount, tax
				// and levy columns cover the same transactions.
				string dateQry = " trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate ";
				// Columns follow the string order: the eight amount totals, then tax and the two
				// levies for guest accommodation and guest extras, tax for guest expenses, the
				// same three for company accommodation and company extras, and finally tax for
				// company expenses.
				string sqlQuery = ""

					+ "SELECT"
					+ "	res.Row_ReservationID,"
					+ "	res.ReservationStatusID,"
					+ "	res.DateArrival,"
					+ "	res.DateDeparture, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"
					+ "	res.BookedByName,"
					+ "	res.GroupName,"
					+ "	(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"
					+ "	res.Adults,"
					+ "	(res.Child1 + res.Child2 + res.Child3) AS Children, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestTax, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestLevy1, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestLevy2, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestTax, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestLevy1, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestLevy2, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuestTax, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyTax, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyLevy1, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyLevy2, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyTax, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyLevy1, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyLevy2, "

					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany"

					+ "	FROM SdReservations AS res"
					+ "	WHERE res.VenueID = @VenueID"
					+ "	AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " AND res.DateDeparture>=@StartDate AND res.DateArrival<=@EndDate ORDER BY res.DateArrival,res.Row_ReservationID";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// The end bound is 23:59:59 on the end day, used both for the overlap and for
				// DateEffective.
				sqlComm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "ReservationsAnalysis";
						result.Tables.Add(dt.Copy());
					}
				}
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Arrivals and Departures", ex);
			}

			return result;
		}

		

		/// <summary>
		/// Returns one table, stamped CRSReservations, of venue reservations overlapping the range
		/// that are active, not no-shows and not in temporary storage, ordered by ReservationID. It
		/// returns null instead of throwing, both when pStartDate is after pEndDate and after any
		/// failure, so callers must check for null.
		/// </summary>
		public static System.Data.DataSet GetReservationReport(System.DateTime pStartDate, System.DateTime pEndDate, int pVenueID, string pSQLWhere) {
			string sqlSelect = "";
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();
			System.Data.DataSet dataSetResults = new System.Data.DataSet(); // result
			System.Data.DataSet tmpData = new System.Data.DataSet();

			// Returns before any query runs. The comparison uses full date and time, so the same
			// day with a later start time also returns null.
			if (pStartDate > pEndDate)
				return null;

			try {

				// pVenueID is written into the text as an integer rather than bound as a
				// parameter. Several selected subqueries have no alias, so callers read those
				// columns by position. The extras column is null for a reservation with no
				// SdExtraProducts rows.
				sqlSelect = "SELECT ReservationID,Row_ReservationID,(SELECT TOP 1 ProductName FROM SdRooms WHERE ProductID=SdReservations.ProductID AND VenueID=" + pVenueID + "),(SELECT TOP 1 ProductTypeName FROM SdRooms WHERE ProductID=SdReservations.ProductID AND VenueID=" + pVenueID + "),(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),BookedByName,PayByName,DateArrival,DateDeparture,ReservationStatusID,Adults,Child1,Child2,Child3,PricePerDaySingle,PricePerDaySharing,PricePerDayExtraAdult,PricePerDayUnit,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,(SELECT SUM((Price * Quantity)) FROM SdExtraProducts WHERE Row_ReservationID=SdReservations.Row_ReservationID),Payment1Amount,Payment2Amount,AccommodationTotal FROM SdReservations WHERE DateDeparture>@StartDate AND DateArrival<=@EndDate AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND VenueID=" + pVenueID + "";

				// pSQLWhere is appended directly after the venue test, so a non-blank value must
				// start with its own leading space and AND. A null value throws inside the try,
				// which makes the method return null.
				if (pSQLWhere.Trim().Length > 0) {
					sqlSelect += pSQLWhere;
				}
				sqlSelect += " ORDER BY ReservationID";
				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlSelect, sqlConn);
				sqlComm.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
				// The end bound is midnight of the end day, so arrivals later that day fail
				// DateArrival<=@EndDate.
				sqlComm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();


				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "CRSReservations";
						dataSetResults.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				// The failure is logged and swallowed, so no exception reaches the caller.
				return null;
			}
			return dataSetResults;
		}

		/// <summary>
		/// Builds the CRS booked-by report for one venue and channel over a date range. Summary
		/// mode returns blocked room and bed nights (RNBlockedBNBlocked), then per-booker turnover
		/// with averages (BookedByOtherData); detailed mode returns one row per reservation
		/// (BookedByDetailed). Both modes keep only reservations of the venue, where the venue is
		/// linked to pChannelID, that are active, not temporary, not cancelled, overlap the range
		/// and pass the product filter.
		/// </summary>
		public static System.Data.DataSet GetCRSBookedBy(System.DateTime pStartDate, System.DateTime pEndDate, int pVenueID, int pChannelID, string pProductString, bool isDetailed) {
			System.Data.DataSet dataSetResults = new System.Data.DataSet();
			System.Data.DataTable dataTableTmp = new System.Data.DataTable();
			// The connection is never opened explicitly. SqlDataAdapter.Fill opens a closed
			// connection itself and closes it again afterwards, so the Close calls below find it
			// already closed.
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			string sql = string.Empty;
			string sqlWhere = string.Empty;
			// A venue ID of zero or below returns an empty DataSet, without querying or logging.
			if (pVenueID <= 0)
				return dataSetResults;

			// A non-blank pProductString is inserted as written inside parentheses, so it must be
			// a valid SQL condition on the R alias; a blank one limits the report to reservations
			// with no ProductID. A null pProductString throws here, outside the try, so the
			// exception reaches the caller unlogged.
			sqlWhere = (!string.IsNullOrEmpty(pProductString.Trim())) ? " AND(" + pProductString + ")" : " AND R.ProductID IS NULL";

			try {


				// The first summary query counts, per reservation on a room of the venue, the
				// nights inside the range. A stay wholly inside counts departure minus arrival.
				// One spanning the range counts range days plus one. One arriving inside and
				// leaving after counts from arrival to the end plus one. One arriving before
				// counts from the start to departure. With the range day 3 to day 10, a stay 8→12
				// counts 3 nights and a stay 1→5 counts 2. Bed nights multiply by adults plus all
				// children, so 3 nights for 2 adults and 1 child give 9.
				if (!isDetailed) {

					// Rooms and Bed Booked
					sql = ""
					+ " SELECT ISNULL(SUM(singleRN),0) AS TotalBlockedRoomNights,"
					+ " ISNULL(SUM(singleBN),0) AS TotalBlockedBedNights"
					+ " FROM SdReservations AS R INNER JOIN (SELECT rnR.Row_ReservationID,"
					+ " CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture )) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) ELSE"
					+ " CASE WHEN ((@StartDate  > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture )) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE"
					+ " CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) ELSE"
					+ " CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDeparture )) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) END END END END AS singleRN,"

					+ " CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture )) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) ELSE"
					+ " CASE WHEN ((@StartDate  > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture )) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE"
					+ " CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) ELSE"
					+ " CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDeparture )) ELSE"
					+ " SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) END END END END AS singleBN"
					+ " FROM SdReservations AS rnR INNER JOIN"
					+ " (SELECT SdRooms.ProductID ,SdRooms.MaxPax FROM SdRooms WHERE SdRooms.VenueID = @venueID) AS Room"
					+ " ON rnR.ProductID = Room.ProductID GROUP BY rnR.DateArrival, rnR.DateDeparture , rnR.Row_ReservationID) AS rnR ON rnR.Row_ReservationID=R.Row_ReservationID"
					+ " WHERE R.DateArrival <= @EndDate AND R.DateDeparture >= @StartDate AND R.ReservationStatusID <>" + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND R.VenueID=@venueID AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID) " + sqlWhere;

					// @StartDate is cut to midnight while @EndDate keeps pEndDate's time, so the
					// range comparisons in the CASE tests and the WHERE clause use the end exactly
					// as passed.
					System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sql, sqlConn);
					sqlComm.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
					sqlComm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate;
					sqlComm.Parameters.Add("@venueID", System.Data.SqlDbType.Int).Value = pVenueID;
					sqlComm.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
					System.Data.DataSet dsTmp = new System.Data.DataSet();
					// Only the first table is copied below, since this query returns a single
					// aggregate row.
					new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(dsTmp);
					sqlConn.Close();

					if (dsTmp != null && dsTmp.Tables != null && dsTmp.Tables.Count > 0) {
						System.Data.DataTable dt = dsTmp.Tables[0];
						dt.Namespace = "RNBlockedBNBlocked";
						dataSetResults.Tables.Add(dt.Copy());
					}

					// Empties the first scratch set; the turnover query fills its own new DataSet.
					dsTmp.Clear();
					// Turnover section. Accommodation amounts are transactions effective in the
					// range on room products of the venue, matched by Original_Row_ReservationID;
					// other amounts are transactions on products of the channel, matched by
					// Row_ReservationID. Each average returns 0 instead of dividing when its night
					// total is 0. With 3000 accommodation, 600 other and 6 room nights,
					// totalAvgRoomRate is 500, turnOver 3600 and avgSpentRoom 600.
					string groupByClause = string.Empty;
					// TurnOver and Average
					sql = " SELECT ISNULL( (SELECT R.BookedByName), 'Guest') AS AccName, ISNULL(SUM(singleAccomAmount), 0) AS totalAccomAmount, ISNULL(SUM(singleNonAccomAmount), 0) AS totalNonAccomAmount, ISNULL(SUM(singleRN), 0) AS totalRN, ISNULL(SUM(singleBN), 0) AS totalBN,"
						+ " ( CASE WHEN (ISNULL(SUM(singleRN), 0) = 0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount), 0) / SUM(singleRN)) END) AS totalAvgRoomRate, ( CASE WHEN (ISNULL(SUM(singleBN), 0) = 0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount), 0) / SUM(singleBN)) END) AS totalAvgBedRate,"
						+ " ( ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) AS turnOver,"
						+ " ( CASE WHEN (ISNULL(SUM(singleRN), 0) = 0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) / SUM(singleRN)) END) AS avgSpentRoom, ( CASE WHEN (ISNULL(SUM(singleBN), 0) = 0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) / SUM(singleBN)) END) AS avgSpentBed "

						+ " FROM SdReservations AS R"
						+ " INNER JOIN ("
						+ " SELECT rnR.Row_ReservationID, (SELECT SUM(T.Amount)AS Accom FROM SdTransactions AS T WHERE"
						+ " (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WHERE SdRooms.VenueID = @venueID AND SdRooms.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)) AND T.Cancel_TransactionID IS NULL AND T.Original_Row_ReservationID = rnR.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND T.VenueID = @venueID) AS singleAccomAmount,"
						+ " (SELECT SUM(T.Amount) AS NonAccom FROM SdTransactions AS T WHERE"
						+ " (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdProducts.ProductID FROM SdProducts WHERE SdProducts.ChannelID=@ChannelID) AND T.Cancel_TransactionID IS NULL AND T.Row_ReservationID = rnR.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND T.VenueID = @venueID ) AS singleNonAccomAmount,"
						+ " CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture)) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) ELSE"
						+ " CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture)) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE"
						+ " CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) ELSE"
						+ " CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDeparture)) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture))"
						+ " END END END END AS singleRN,"
						+ " CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) ELSE"
						+ " CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE"
						+ " CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) ELSE"
						+ " CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDeparture)) ELSE"
						+ " SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture))"
						+ " END END END END AS singleBN"
						+ " FROM SdReservations AS rnR"
						+ " GROUP BY rnR.DateArrival, rnR.DateDeparture, rnR.Row_ReservationID) AS rnR ON rnR.Row_ReservationID = R.Row_ReservationID"
						+ " WHERE R.DateArrival <= @EndDate AND R.DateDeparture >= @StartDate AND R.ReservationStatusID <>" + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND R.VenueID = @venueID AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)" + sqlWhere;
					// Grouping by BookedByName alone merges all reservations of one booker into
					// one row, and the ISNULL in the select list shows a null booker as Guest.
					groupByClause = "R.BookedByName";
					sql += " GROUP BY " + groupByClause + "";
					// rnR in this query joins no room table, so it spans every reservation. The
					// outer WHERE then limits rows to the venue, channel, state, range and product
					// filter, and the night counts follow the same four cases as the first query.
					System.Data.SqlClient.SqlCommand sqlComm1 = new System.Data.SqlClient.SqlCommand(sql, sqlConn);
					sqlComm1.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
					sqlComm1.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate;
					sqlComm1.Parameters.Add("@venueID", System.Data.SqlDbType.Int).Value = pVenueID;
					sqlComm1.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
					System.Data.DataSet dsTmp1 = new System.Data.DataSet();
					new System.Data.SqlClient.SqlDataAdapter(sqlComm1).Fill(dsTmp1);
					sqlConn.Close();

					// Copied as BookedByOtherData after RNBlockedBNBlocked, so the summary result
					// has those two tables in that order.
					if (dsTmp1 != null && dsTmp1.Tables != null && dsTmp1.Tables.Count > 0) {
						System.Data.DataTable dt = dsTmp1.Tables[0];
						dt.Namespace = "BookedByOtherData";
						dataSetResults.Tables.Add(dt.Copy());
					}



				} else {

					// Detailed mode. Lookups fall back to '??' for room and room type, 'none' for
					// group and '<Guest>' for booker and payer. The name is Lastname then
					// Firstname; under SQL Server's default null handling a missing part makes it
					// null, and ISNULL turns that into empty text. Phone, cell and email come from
					// the guest's contact unless an account whose CompanyName equals BookedByName
					// is found while the reservation's ChannelID equals pChannelID; in that case
					// they come from that account's contact.
					sql = " SELECT  R.Row_ReservationID, ISNULL( (SELECT RM.ProductName FROM SdRooms AS RM WHERE RM.ProductID = R.ProductID AND RM.ProductTypeID = R.ProductTypeID AND RM.VenueID=@VenueID AND RM.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)), '??') AS RoomName, ISNULL( (SELECT RT.ProductTypeName FROM SdRoomTypes AS RT WHERE RT.ProductTypeID = R.ProductTypeID AND RT.VenueID=@VenueID AND RT.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)), '??') AS RoomTypeName, ISNULL( (SELECT R.GroupName), 'none') AS GroupName, ISNULL( (SELECT R.BookedByName), '<Guest>') AS BookedByName, ISNULL( (SELECT R.PayByName), '<Guest>') AS PayByName,R.DateCreated, R.DateArrival, R.DateDeparture,"
						+ " ISNULL(( SELECT TOP 1( SdContacts.Lastname + ' ' + SdContacts.Firstname) FROM SdContacts WHERE SdContacts.Row_ContactID = R.CRSContactID) ,'' )AS Name,"
						+ " (SELECT TOP 1 SdContacts.TellWork FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND"
						+ " (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID ="
						+ " (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL))AS TellWork, "
						+ " (SELECT TOP 1 SdContacts.Cell FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND"
						+ " (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID ="
						+ " (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL) )AS Cell, "
						+ " (SELECT TOP 1 SdContacts.Email FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND"
						+ " (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID ="
						+ " (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL ) )AS Email, "
						+ " CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDeparture)) THEN (DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) ELSE"
						+ " CASE WHEN ((@StartDate  > R.DateArrival) AND (@EndDate < R.DateDeparture)) THEN (DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE"
						+ " CASE WHEN (@StartDate <= R.DateArrival) THEN (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1) ELSE"
						+ " CASE WHEN (@EndDate >= R.DateArrival) THEN (DATEDIFF(DAY, @StartDate, R.DateDeparture)) ELSE (DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) END END END END AS singleRN,"
						+ " CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDeparture)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) ELSE"
						+ " CASE WHEN ((@StartDate  > R.DateArrival) AND (@EndDate < R.DateDeparture)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE"
						+ " CASE WHEN (@StartDate <= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1)) ELSE"
						+ " CASE WHEN (@EndDate >= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, @StartDate, R.DateDeparture )) ELSE"
						+ " ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDeparture )) END END END END AS singleBN, (R.Adults + R.Child1 + R.Child2 + R.Child3) AS Pax,"
						+ " (SELECT SUM(T.Amount)AS Accom FROM SdTransactions AS T WHERE"
						+ " (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WHERE SdRooms.VenueID = @venueID AND SdRooms.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)) AND T.Cancel_TransactionID IS NULL AND T.Original_Row_ReservationID = R.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND T.VenueID = @venueID) AS singleAccomAmount,"
						+ " (SELECT SUM(T.Amount) AS NonAccom FROM SdTransactions AS T WHERE"
						+ " (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdProducts.ProductID FROM SdProducts WHERE SdProducts.ChannelID=@ChannelID) AND T.Cancel_TransactionID IS NULL AND T.Row_ReservationID = R.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND T.VenueID = @venueID) AS singleNonAccomAmount"
						+ " FROM SdReservations AS R"
						+ " WHERE R.DateArrival <= @EndDate AND R.DateDeparture >=@StartDate AND R.ReservationStatusID <>" + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND R.VenueID = @venueID AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID) " + sqlWhere
						+ " ORDER BY R.BookedByName";

					// singleRN and singleBN use the four overlap cases per reservation without
					// SUM. singleAccomAmount and singleNonAccomAmount are null, not 0, for a
					// reservation with no matching transactions, because SUM over no rows is null
					// and nothing wraps it here.
					System.Data.SqlClient.SqlCommand sqlComm1 = new System.Data.SqlClient.SqlCommand(sql, sqlConn);
					sqlComm1.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
					sqlComm1.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate;
					sqlComm1.Parameters.Add("@venueID", System.Data.SqlDbType.Int).Value = pVenueID;
					sqlComm1.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
					System.Data.DataSet dsTmp1 = new System.Data.DataSet();
					new System.Data.SqlClient.SqlDataAdapter(sqlComm1).Fill(dsTmp1);
					sqlConn.Close();

					// A single table, stamped BookedByDetailed.
					if (dsTmp1 != null && dsTmp1.Tables != null && dsTmp1.Tables.Count > 0) {
						System.Data.DataTable dt = dsTmp1.Tables[0];
						dt.Namespace = "BookedByDetailed";
						dataSetResults.Tables.Add(dt.Copy());
					}
				}

			} catch (System.Exception ex) {
				// Logged and wrapped like the other reports, so unlike GetReservationReport this
				// method throws.
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not query CRS Booked By Report Data", ex);
			}

			return dataSetResults;

		}
		/// <summary>
		/// Computes an accommodation amount for the nights of a reservation that fall inside the
		/// range, from the rates and guest counts held in pInfo. Nights come from the first
		/// matching case. A stay matching no case, such as one wholly outside the range, gets 0
		/// nights and so a total of 0.
		/// </summary>
		private static decimal getReportAccomAmount(SdlReservation.reportInfo pInfo, System.DateTime pStartDate, System.DateTime pEndDate) {
			decimal accomTotal = new decimal(0);
			int Nights = 0;

			// Check specifically which time period that should be excluded from income.
			if (pInfo.ArrivalDate <= pStartDate && pInfo.DepartureDate > pStartDate && pInfo.DepartureDate <= pEndDate) {	// Arrival outside search range, in before
				// Nights run from the start day to departure. An arrival exactly on the start day
				// lands here too, which gives the same count as the next case.
				Nights = (pInfo.DepartureDate.Date - pStartDate.Date).Days;
			} else if (pInfo.ArrivalDate >= pStartDate && pInfo.DepartureDate <= pEndDate) { // All dates in search range
				// Wholly inside the range: arrival on day 3 and departure on day 6 give 3 nights.
				Nights = (pInfo.DepartureDate.Date - pInfo.ArrivalDate.Date).Days;
			} else if (pInfo.ArrivalDate >= pStartDate && pInfo.ArrivalDate <= pEndDate && pInfo.DepartureDate > pEndDate) { // Departure outside search range, in before 
				// With the range ending on day 10 and arrival on day 8, this gives 2 + 1 = 3
				// nights.
				Nights = (pEndDate.Date - pInfo.ArrivalDate.Date).Days + 1;	// +1 because reservation includes last night.
			} else if (pInfo.ArrivalDate < pStartDate && pInfo.DepartureDate > pEndDate) { // Both arrival and departure outside search range, in before and overlapped
				// A range from day 1 to day 10 gives 9 + 1 = 10 nights.
				Nights = (pEndDate.Date - pStartDate.Date).Days + 1;	// +1 because reservation includes last night.
			}
			// A positive unit rate is the whole price per night and ignores the adult and child
			// counts.
			if (pInfo.UnitRate > 0) {
				accomTotal = pInfo.UnitRate * Nights;
			} else {
				// Otherwise the first positive rate among single, sharing and extra is charged per
				// adult per night; if none is positive, the adult part stays 0.
				if (pInfo.SingleRate > 0) {
					accomTotal = pInfo.SingleRate * pInfo.Adults * Nights;
				} else if (pInfo.SharingRate > 0) {
					accomTotal = pInfo.SharingRate * pInfo.Adults * Nights;
				} else if (pInfo.ExtraRate > 0) {
					accomTotal = pInfo.ExtraRate * pInfo.Adults * Nights;
				}

				// Child charges are added per child per night. With sharing 400, 2 adults, 3
				// nights and one Child1 at 100, the total is 400*2*3 + 100*1*3 = 2700.
				accomTotal += pInfo.Child1Rate * pInfo.Child1 * Nights;
				accomTotal += pInfo.Child2Rate * pInfo.Child2 * Nights;
				accomTotal += pInfo.Child3Rate * pInfo.Child3 * Nights;
			}

			return accomTotal;
		}	// getReportAccomAmount
		/// <summary>
		/// Extracts the tax part contained in a tax-inclusive amount, taking 14 parts in 114: an
		/// amount of 1140 gives 140. The decimal result is not rounded, so 100 gives about 12.2807.
		/// </summary>
		private static decimal getReportVATAmount(decimal pAccomTotal) {
			return (pAccomTotal * 14) / 114;
		}	// getReportVATAmount
		/// <summary>
		/// Lists active reservations on a room at the venue that have the given status, with the
		/// eight guest and company bucket totals across all dates. Passing the cancelled status
		/// number returns no rows, because the query also excludes that status.
		/// </summary>
		public static System.Data.DataSet ReservationsByStatus(int pVenueID, int pStatusID) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// Ties each transaction to the reservation and drops cancelled transactions; it
				// has no date condition, so the totals cover the reservation's whole history.
				string dateQry = " trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL ";
				string sqlQuery = ""
 					+ "SELECT"
					+ "	res.Row_ReservationID,"
					+ "	res.DateArrival,"
					+ "	res.DateDeparture, (SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum, (SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName, (SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))  FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"
					+ "	res.GroupName,"
					+ "	res.BookedByName,"
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ProductID IS NOT NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany, "
					+ "	(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0) FROM SdTransactions as trans WHERE " + dateQry + " AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany"
					+ "	FROM SdReservations AS res"
					+ "	WHERE res.VenueID = @VenueID AND res.ReservationStatusID = @StatusID"
					+ "	AND res.ProductID IS NOT NULL"
					+ "	AND res.IsActive=" + SdlDB.SQLBoolean(true) + ""
					+ "	AND res.ReservationStatusID <> " + (int)Cls.ResNumGlobals.ResStatus.Cancelled + " ORDER BY res.Row_ReservationID,res.DateArrival";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				// The status is bound as a parameter, so any integer is accepted; a status with no
				// reservations gives an empty table.
				sqlComm.Parameters.Add("@StatusID", System.Data.SqlDbType.Int).Value = pStatusID;
				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						dt.Namespace = "ReservationByStatus";
						result.Tables.Add(dt.Copy());
					}
				}
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Reservations", ex);
			}

			return result;
		}
		/// <summary>
		/// Runs the DepositReport stored procedure with the venue, channel, venue deposit
		/// percentage and lite-channel flag, and returns every result set it produces, each stamped
		/// DepositsDue. The selection and the calculations happen inside the procedure, not here.
		/// </summary>
		public static System.Data.DataSet DepositsDue(int pVenueID, int pChannelID, float pVenueDepositPerc, bool pIsLiteChannel) {
			System.Data.DataSet result = new System.Data.DataSet();
			System.Data.DataSet tmpData = new System.Data.DataSet();
			System.Data.SqlClient.SqlConnection sqlConn = SdlDB.newConnection();

			try {
				// The command text is a stored procedure name, and it works only together with the
				// CommandType set below.
				string sqlQuery = "DepositReport";

				sqlConn.Open();
				System.Data.SqlClient.SqlCommand sqlComm = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConn);
				sqlComm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pVenueID;
				sqlComm.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pChannelID;
				sqlComm.Parameters.Add("@VenueDepositPerc", System.Data.SqlDbType.Float).Value = pVenueDepositPerc;
				sqlComm.Parameters.Add("@IsLiteChannel", System.Data.SqlDbType.Bit).Value = pIsLiteChannel;
				// Setting CommandType after the parameters is fine because it only has to be in
				// place before Fill runs the command. Without it, the name would run as a text
				// batch rather than as a procedure call that receives these parameters.
				sqlComm.CommandType = System.Data.CommandType.StoredProcedure;

				new System.Data.SqlClient.SqlDataAdapter(sqlComm).Fill(tmpData);
				sqlConn.Close();

				if (tmpData != null && tmpData.Tables != null && tmpData.Tables.Count > 0) {
					foreach (System.Data.DataTable dt in tmpData.Tables) {
						// Fill names multiple result sets Table, Table1 and so on, so they can all
						// share this Namespace without clashing.
						dt.Namespace = "DepositsDue";
						result.Tables.Add(dt.Copy());
					}
				}
			} catch (System.Exception ex) {
				sqlConn.Close();
				SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new System.Exception("Could not load Reservations", ex);
			}

			return result;
		}
	}
}
