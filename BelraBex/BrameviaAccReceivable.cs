/*
 * Reads and writes accounts-receivable figures through OleDb: ageing totals per debtor, invoice
 * lists with commission and payment sums, guest and reservation balances, unallocated payments and
 * expenses, and new payment allocations. Most query methods open their own connection from
 * SdlDB.newConnection, close it on success and in the catch, and rethrow any failure wrapped in a
 * new Exception that keeps the inner one. Several methods nest queries. debtorAgeing calls
 * getAgeing five times per account, getInvoices calls the commission and payment lookups once per
 * invoice, and getUnallocatedPayments appends expense rows through getExpenseTypes. Each inner
 * call uses a separate connection while the outer reader is still open. Some results are returned
 * and others are kept in fields behind read-only properties, so debtorAgeing, getGuestAgeing and
 * getGuestBalance must run before DebtorAgeing, ReservationAgeing and GuestAmount hold data.
 */
namespace BelraBex {
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.Services;
	using System.Windows;
	using JalvaVel;
	/// <summary>
	/// Instances carry two kinds of state. The single-record values are reset by initialise, and
	/// the result arrays and totals are filled by the query methods and read back through the
	/// properties.
	/// </summary>
	public class BrameviaAccReceivable {
		private int mARTranID;
		private int mAccID;
		private int mInvID;
		private int mVenueID;
		private int mPayTypeID;
		private DateTime mDateCreated;
		private string mComments;
		private decimal mAmount;
		/// <summary>
		/// mResTotal and mDebtorTotal start at 0 and change only through their setters; initialise
		/// does not touch them.
		/// </summary>
		private decimal mResTotal=0;
		private decimal mDebtorTotal=0;
		private int mTranID;
		private decimal mGuestAmounts;
		/// <summary>
		/// Filled by debtorAgeing with one entry per active account and null until then.
		/// </summary>
		private mAgeing[] mDebtorAgeing;
		/// <summary>
		/// Filled by getGuestAgeing with one entry per reservation group read.
		/// </summary>
		private GuestAgeing[] mGuestAgeing;
		/// <summary>
		/// Filled by getDebtors, either when it is called directly or on the first read of
		/// DebtorIDs.
		/// </summary>
		private Debtors[] mDebtors;

		/// <summary>
		/// Null until getGuestAgeing has run; each later call replaces the whole array.
		/// </summary>
		public GuestAgeing[] ReservationAgeing {
			get { return mGuestAgeing;	}
		}
		public mAgeing[] DebtorAgeing {
			get { return mDebtorAgeing;	}
		}
		public Debtors[] DebtorIDs {
			get	{
				// Loads lazily. getDebtors clears mDebtors first and leaves it null when the
				// database is inactive, so in that case every read of this property runs
				// getDebtors again.
				if (mDebtors == null) getDebtors();
				return mDebtors;
			}
		}
		public int ARTranID {
			get { return mARTranID;	}
			set	{ mARTranID = value;	}
		}
		public int AccID {
			get	{ return mAccID; }
			set { mAccID = value; }
		}
		public int InvID {
			get	{ return mInvID; }
			set { mInvID = value; }
		}
		public int VenueID {
			get { return mVenueID; }
			set { mVenueID = value; }
		}
		public int PayTypeID {
			get { return mPayTypeID; }
			set { mPayTypeID = value; }
		}
		public decimal Amount {
			get	{ return mAmount; }
			set { mAmount = value; }
		}
		public decimal ResTotal {
			get { return mResTotal; }
			set { mResTotal = value; }
		}
		public decimal DebtorTotal {
			get { return mDebtorTotal; }
			set { mDebtorTotal = value; }
		}
		public string Comments {
			get	{ return mComments; }
			set	{ mComments = value; }
		}
		public int TranID {
			get { return mTranID; }
			set { mTranID = value; }
		}
		public decimal GuestAmount {
			get {	return mGuestAmounts;	}
			set { mGuestAmounts = value; }
		}

		public BrameviaAccReceivable() {
			initialise();
		}

		/// <summary>
		/// Resets the single-record fields: ARTranID, PayTypeID and TranID become -1, the other IDs
		/// and the amounts become 0, comments become empty and the creation time becomes the
		/// current local time. The totals and result arrays keep their values.
		/// </summary>
		public void initialise() {
			mARTranID = -1;
			mAccID = 0;
			mInvID = 0;
			mVenueID = 0;
			mPayTypeID = -1;
			mAmount = 0;
			mDateCreated = System.DateTime.Now;
			mComments = "";
			mTranID = -1;
			mGuestAmounts = 0;
		}

		#region AR Ageing
		/// <summary>
		/// Total of debtors for an ageing period
		/// </summary>
		/// <param name="includeRes">Add reservation amounts on account for current and total due</param>
		/// <param name="accountID">AccountID of debtor</param>
		/// <param name="age">Ageing period</param>
		/// <param name="total">total of debtors due</param>
		public void getAgeing(bool includeRes, int accountID, ageingDays age, out decimal total) {
			DateTime now;
			DateTime past;
			string query;
			OleDbCommand OleCmd = null;
			// Each case below builds a SUM over invoice-to-transaction links that skips cancelled
			// invoices and cancelled transactions. An accountID of 0 or below adds no account
			// filter, so the sum then covers every account.
			total = 0;
			OleDbDataReader OleRead;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();
			try {
				switch (age)	{
					case ageingDays.current :						
						// Current covers invoices issued in the last 30 days: if today is day 100,
						// only issue dates after day 70 count. The bound is a full timestamp, so
						// the time of day of the call also moves the edge.
						now = DateTime.Now;
						past = now.AddDays(-30);
						query = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate>? AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL";
						if (accountID > 0)	{
							query += " AND SdInvoices.AccountID="+accountID;
							OleCmd = new OleDbCommand(query, OleCon);
							// OleDb binds ? markers by position, not by name, so this single
							// parameter fills the IssueDate>? marker.
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						} else {
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						}								
						break;
					case ageingDays.days30 :
						// Example for days30: if today is day 100, the window is issue dates after
						// day 40 up to and including day 70. days60 shifts this 30-day window back
						// by another 30 days; days90plus has no lower bound.
						now = DateTime.Now.AddDays(-30);
						past = now.AddDays(-30);
						query = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=? AND SdInvoices.IssueDate>? AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL";
						if (accountID > 0)	{
							query += " AND SdInvoices.AccountID="+accountID;
							OleCmd = new OleDbCommand(query, OleCon);
							// Order matters: the first parameter fills IssueDate<=? and the second
							// fills IssueDate>?. The repeated name has no effect on binding.
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						} else {
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						}								
						break;
					case ageingDays.days60 :						
						// If today is day 100, this counts issue dates after day 10 up to and
						// including day 40.
						now = DateTime.Now.AddDays(-60);
						past = now.AddDays(-30);
						query = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=? AND SdInvoices.IssueDate>? AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL";
						if (accountID > 0)	{
							query += " AND SdInvoices.AccountID="+accountID;
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						} else {
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = past;
						}								
						break;
					case ageingDays.days90plus :						
						// If today is day 100, every invoice issued on or before day 10 counts,
						// however old it is.
						now = DateTime.Now.AddDays(-90);
						past = now.AddDays(-30);
						query = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=? AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL";
						if (accountID > 0)	{
							query += " AND SdInvoices.AccountID="+accountID;
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
						} else {
							OleCmd = new OleDbCommand(query, OleCon);
							OleCmd.Parameters.Add("IssueDate", OleDbType.Date).Value = now;
						}								
						break;
					case ageingDays.unallocPayments :						
						now = DateTime.Now;
						break;
					case ageingDays.totalDue :
						now = DateTime.Now;
						// No date filter: this is the whole outstanding sum for the account, or
						// for all accounts when accountID is 0 or below.
						query = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL";
						if (accountID > 0) {
							query += " WHERE SdInvoices.AccountID="+accountID;
							OleCmd = new OleDbCommand(query, OleCon);
						} else {
							OleCmd = new OleDbCommand(query, OleCon);
						}
						break;
				}
				// The connection is opened only after a case has built its command, so one
				// connection serves whichever case ran.
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();

				// A SUM query yields a single row. A NULL sum, as when no rows match, adds 0.
				while (OleRead.Read())	{
					total += (OleRead.IsDBNull(0)) ? 0 : OleRead.GetDecimal(0);
				}
				// The test age == 0 is the same as ageingDays.current, so reservation amounts are
				// added only to the current and totalDue figures, and only when includeRes is set.
				// Example: invoice links of 800 plus reservations of 200 give 1000 for both
				// figures.
				if (((age == ageingDays.totalDue) || (age == 0)) && (includeRes)) {
					total += getResOnAccountAmount(accountID);
				}
				OleRead.Close();
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception("Could not load AR Transactions", OleExc);
			}
		}
		/// <summary>
		/// Get total of reservation amounts on account
		/// </summary>
		private decimal getResOnAccountAmount(int accountID) {
			// Sums non-cancelled transactions on this account that belong to a reservation whose
			// status is not 3 and that carry no payment type. It uses its own connection, so
			// getAgeing can call it while its own reader is still open.
			decimal total = 0;
			string query;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				query = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdTransactions.AccountID="+accountID+" AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.ReservationStatusID<>"+3+" AND PaymentTypeID IS NULL";
				OleCmd = new OleDbCommand(query, OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
					total += (OleRead.IsDBNull(0)) ? 0 : OleRead.GetDecimal(0);
				}
				OleRead.Close();
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception("Could not load AR Transactions", OleExc);
			}
			return total;
		}

		#endregion
		#region Account Invoices
		/// <summary>
		/// Returns null, not an empty array, when the account has no invoices, because addInvoice
		/// creates the array only on the first add.
		/// </summary>
		public BrameviaInvoice[] getDebtorInvoices(int accountID) {
			string query;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			OleDbConnection OleCon;
			BrameviaInvoice invoice;
			BrameviaInvoice[] invoices = null;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// No IsCancelled filter is applied, so cancelled invoices are listed too. Each one
				// is loaded through BrameviaInvoice.load while this reader is still open.
				query = "SELECT InvoiceID FROM SdInvoices WHERE AccountID="+accountID;
				OleCmd = new OleDbCommand(query, OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
					invoice = new BrameviaInvoice();
					invoice.load(JalvaVel.SdlDB.SQLGetId(OleRead, 0));
					addInvoice(invoice, ref invoices);
				}
				OleRead.Close();
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception("Could not load AR Transactions", OleExc);
			}
			return invoices;
		}
		/// <summary>
		/// Grows the array by one slot per call by copying into a new array one longer, so building
		/// n invoices copies about n*n/2 references. Example: an array of length 2 becomes length 3
		/// with the new invoice at index 2, and a null array becomes a one-element array.
		/// </summary>
		private void addInvoice(BrameviaInvoice invoice, ref BrameviaInvoice[] invoiceArray) {
			BrameviaInvoice[] newInvoiceArray = null;
			if (invoiceArray == null) {
				invoiceArray = new BrameviaInvoice[1];
				invoiceArray[0] = invoice;
			} else {
				newInvoiceArray = new BrameviaInvoice[invoiceArray.Length + 1];
				for (int i=0; i<invoiceArray.Length; i++) {
					newInvoiceArray[i] = invoiceArray[i];
				}
				newInvoiceArray[invoiceArray.Length] = invoice;
			}
			// Only the grow path sets newInvoiceArray, so the first-add path keeps the array it
			// has just built.
			if (newInvoiceArray != null) {
				invoiceArray = newInvoiceArray;
			}
		}
		/// <summary>
		/// True when the account has at least one non-cancelled transaction with no reservation
		/// that no non-cancelled invoice link points at. The count comes from SdlDB.countRows over
		/// SdTransactions.
		/// </summary>
		public bool hasUnInvoicedTrans(int accountID) {
			bool result = false;
			int tranCount = 0;
			string table = "SdTransactions";
			string Where = " WHERE AccountID="+accountID+" AND Cancel_TransactionID IS NULL AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled="+JalvaVel.SdlDB.SQLBoolean(false)+") AND ReservationID IS NULL";
			tranCount = JalvaVel.SdlDB.countRows(table, Where);
			if (tranCount > 0) result = true;
			return result;
		}
		#endregion
		#region Debtor Ageing
		/// <summary>
		/// Age of debtors that is due
		/// </summary>
		public void debtorAgeing(bool addRes) {
			int debtorCount = 0;
			int arrayCounter = 0;
			string Where;
			string query;
			// Returns at once when the database is inactive, which leaves DebtorAgeing as it was.
			if (!JalvaVel.SdlDB.Active) return;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();

			// Selects active accounts other than account 0 and the active venue's own account. The
			// same filter sizes the array and drives the SELECT, so the read loop fills the array
			// by index.
			Where = " WHERE AccountID<>0 AND AccountID<>"+SdlVenues.ActiveVenue.AccountID+" AND IsActive="+SdlDB.SQLBoolean(true);
			debtorCount = JalvaVel.SdlDB.countRows("SdAccounts", Where);
			
			// mAgeing is a struct, so the new array already holds zeroed entries, and the loop
			// writes into them field by field.
			mDebtorAgeing = new mAgeing[debtorCount];
			try	{
				query = "SELECT AccountID,Name FROM SdAccounts"+Where;
				OleCon.Open();
				OleCmd = new OleDbCommand(query, OleCon);
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
					mDebtorAgeing[arrayCounter].AccID		= JalvaVel.SdlDB.SQLGetId(OleRead, 0);
					mDebtorAgeing[arrayCounter].AccName	= JalvaVel.SdlDB.SQLGetString(OleRead, 1);
					// Elements of a struct array are variables, so each out argument writes
					// straight into the entry. Each of the five calls opens its own connection
					// while this reader stays open on OleCon. With addRes set, both Total and
					// Current include reservation amounts.
					getAgeing(addRes, JalvaVel.SdlDB.SQLGetId(OleRead, 0), ageingDays.totalDue, out mDebtorAgeing[arrayCounter].Total);
					getAgeing(addRes, JalvaVel.SdlDB.SQLGetId(OleRead, 0), ageingDays.current, out mDebtorAgeing[arrayCounter].Current);
					getAgeing(addRes, JalvaVel.SdlDB.SQLGetId(OleRead, 0), ageingDays.days30, out mDebtorAgeing[arrayCounter].Days30);
					getAgeing(addRes, JalvaVel.SdlDB.SQLGetId(OleRead, 0), ageingDays.days60, out mDebtorAgeing[arrayCounter].Days60);
					getAgeing(addRes, JalvaVel.SdlDB.SQLGetId(OleRead, 0), ageingDays.days90plus, out mDebtorAgeing[arrayCounter].Days90);
					arrayCounter++;
				}
				OleRead.Close();
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception("Could not load Outstanding Amounts", OleExc);
			}
		}
		
		public bool getDebtors() {
			mDebtors = null;
			string query;
			string Where;
			OleDbCommand  OleCmd;
			OleDbDataReader OleRead;
			int counter;
			int debtorCount;
			bool result = false;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();
			// Selects accounts with AccountTypeID of 2 or more that are flagged as debtors and
			// belong to the active venue. Because mDebtors is cleared above, an inactive database
			// leaves it null and the method returns false.
			Where = " WHERE AccountTypeID>="+2+" AND IsDebtor="+JalvaVel.SdlDB.SQLBoolean(true)+" AND VenueID ="+SdlVenues.ActiveVenueID;
			if (!JalvaVel.SdlDB.Active) return result;

			debtorCount = JalvaVel.SdlDB.countRows("SdAccounts", Where);
			// Sized from a count with the same filter as the SELECT below, so each row read has
			// its slot.
			mDebtors = new Debtors[debtorCount];

			try	{
				query = "SELECT AccountID, Name FROM SdAccounts"+Where;
				OleCon.Open();
				OleCmd = new OleDbCommand(query, OleCon);
				OleRead = OleCmd.ExecuteReader();
				counter = 0;
				while (OleRead.Read()) {
					mDebtors[counter].mAccountID		= JalvaVel.SdlDB.SQLGetId(OleRead, 0);
					// A NULL name becomes an empty string.
					mDebtors[counter].mName				= (OleRead.IsDBNull(1)) ? "" : OleRead.GetString(1);
					counter++;
				}
				OleRead.Close();
				OleCon.Close();
				result = true;
			}	catch (Exception OleExc)	{
				result = false;
				OleCon.Close();
				throw new Exception(OleExc.Message, OleExc);
			}
			return result;
		}
		#endregion
		#region Guest AR
		public bool getGuestBalance() {
			object resAmt;
			bool result = false;
			string query;
			string Where;
			
			OleDbCommand OleCmd;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();

			// Sums the active venue's non-cancelled transactions that carry no account. The result
			// goes to mGuestAmounts and is read through GuestAmount.
			Where = " WHERE AccountID IS NULL AND Cancel_TransactionID IS NULL AND VenueID = "+SdlVenues.ActiveVenueID;
			if (!JalvaVel.SdlDB.Active) return result;

			try	{
				query = "SELECT SUM(Amount) FROM SdTransactions"+Where;
				OleCon.Open();
				OleCmd = new OleDbCommand(query, OleCon);
				resAmt = OleCmd.ExecuteScalar();
				OleCon.Close();
				// A SUM over no rows returns DBNull, and in that case mGuestAmounts keeps its
				// earlier value instead of becoming 0.
				if (resAmt != DBNull.Value) mGuestAmounts = (decimal)resAmt;
				result = true;
			}	catch (Exception OleExc)	{
				result = false;
				OleCon.Close();
				throw new Exception(OleExc.Message, OleExc);
			}
			return result;
		}
		public void getReservationTransactions(int pResID, out decimal total) {
			total = 0;
			object totalAmt;
			string query;
			string Where;
			OleDbCommand OleCmd;
			OleDbConnection OleCon;
			// Same sum as getGuestBalance, narrowed to one reservation and returned through total.
			// total stays 0 when the database is inactive or no rows match.
			Where = " WHERE AccountID IS NULL AND ReservationID="+pResID+" AND Cancel_TransactionID IS NULL AND VenueID = "+SdlVenues.ActiveVenueID;
			if (!JalvaVel.SdlDB.Active) return;

			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				query = "SELECT SUM(Amount) FROM SdTransactions"+Where;
				OleCon.Open();
				OleCmd = new OleDbCommand(query, OleCon);
				totalAmt = OleCmd.ExecuteScalar();
				if (totalAmt != DBNull.Value) total = (decimal)totalAmt;
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception(OleExc.Message, OleExc);
			}
		}
		public bool getGuestAgeing(int accountID) {
			int guestCount;
			int counter = 0;
			string query;
			string Where;
			string addWhere;
			DateTime now = System.DateTime.Now;
						
			if (!JalvaVel.SdlDB.Active) return false;

			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			OleDbConnection OleCon = JalvaVel.SdlDB.newConnection();

			// Joins reservations to their transactions and contacts and keeps the active venue's
			// non-cancelled income transactions on reservations whose status is not 3. The GROUP
			// BY then gives one row per reservation with the summed amount.
			Where = " INNER JOIN SdTransactions ON SdReservations.ReservationID=SdTransactions.ReservationID INNER JOIN SdContacts ON SdReservations.ContactID=SdContacts.ContactID WHERE SdReservations.ReservationStatusID<>"+3+" AND SdTransactions.Cancel_TransactionID IS NULL AND IsIncome="+JalvaVel.SdlDB.SQLBoolean(true)+" AND SdTransactions.VenueID = "+SdlVenues.ActiveVenueID;			
			// An accountID above 0 limits the rows to that account's transactions; otherwise only
			// transactions with no account are used.
			if (accountID > 0) {
				addWhere = " AND SdTransactions.AccountID="+accountID;
			} else {
				addWhere = " AND SdTransactions.AccountID IS NULL";
			}
			string Group = " GROUP BY SdReservations.ReservationID,SdContacts.LastName,SdContacts.FirstName,SdReservations.ReservationStatusID";
			// countRows counts the joined rows before grouping, so the array can start longer than
			// the number of groups read. Example: two reservations with three transactions each
			// count 6 but read 2, and the trim below cuts the array to 2.
			guestCount = JalvaVel.SdlDB.countRows("SdReservations",Where+addWhere);
			mGuestAgeing = new GuestAgeing[guestCount];

			try	{
				query = "SELECT SdReservations.ReservationID,SdContacts.LastName,SdContacts.FirstName,SUM(SdTransactions.Amount),SdReservations.ReservationStatusID FROM SdReservations"+Where+addWhere+Group;
				OleCon.Open();
				OleCmd = new OleDbCommand(query, OleCon);
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
					mGuestAgeing[counter].mResID		= JalvaVel.SdlDB.SQLGetId(OleRead, 0);
					mGuestAgeing[counter].mResName		= JalvaVel.SdlDB.SQLGetString(OleRead, 1);
					// The stored name is the last name, a comma and space, then the first name.
					mGuestAgeing[counter].mResName		+= ", "+JalvaVel.SdlDB.SQLGetString(OleRead, 2);
					mGuestAgeing[counter].mTotal		= (OleRead.IsDBNull(3)) ? 0 : OleRead.GetDecimal(3);
					mGuestAgeing[counter].mResStatus	= JalvaVel.SdlDB.SQLGetId(OleRead, 4);
					counter++;
				}
				OleRead.Close();
				GuestAgeing[] trimmedAgeing = new GuestAgeing[counter];
				// Copies only the filled slots, so ReservationAgeing has exactly one entry per
				// group read.
				Array.Copy(mGuestAgeing, trimmedAgeing, counter);
				mGuestAgeing = trimmedAgeing;
				OleCon.Close();
			}	catch (Exception OleExc)	{
				OleCon.Close();
				throw new Exception(OleExc.Message, OleExc);
			}
			return true;
		}
		#endregion
		#region Debtors Invoices
		/// <summary>
		/// Gives a DebtorInvoices value with -1 IDs, an empty description, zero amounts and the
		/// current time. getInvoices overwrites it for each row it reads.
		/// </summary>
		public DebtorInvoices initDebtorInvoice() {
			DebtorInvoices di;
			di.mAccountID			= -1;
			di.mInvoiceID			= -1;
			di.mDate				= DateTime.Now;
			di.mDescription			= "";
			di.mAmount				= 0;	
			di.mCommission			= 0;
			di.mPayments			= 0;
			return di;
		}
		/// <summary>
		/// Get all invoices for a debtor
		/// </summary>
		/// <param name="accountID">Debtors account</param>
		public DebtorInvoices[] getInvoices(int accountID) {
			DebtorInvoices[] dbArray = null;
			OleDbConnection con = JalvaVel.SdlDB.newConnection();
			try	{				
				OleDbCommand cmd;
				OleDbDataReader dr;
				string query;
				DebtorInvoices bi;
				// An invoice's amount is the sum of its non-payment links where neither the
				// transaction nor the invoice is cancelled. The grouping gives one row per
				// invoice, so an invoice with only payment links does not appear.
				query = "SELECT SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments,SUM(SxInvoiceTransaction.Amount) FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsPayment="+SdlDB.SQLBoolean(false)+" AND SdInvoices.AccountID="+accountID+" AND SdTransactions.Cancel_TransactionID IS NULL AND SdInvoices.IsCancelled="+SdlDB.SQLBoolean(false)+" GROUP BY SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments";
				cmd = new OleDbCommand(query, con);
				con.Open();
				dr = cmd.ExecuteReader();			

				// For each invoice, two more queries fetch its commission and its payments, each
				// on its own connection while this reader is still open on con.
				while (dr.Read()) {
					bi = initDebtorInvoice();
					bi.mAccountID		= accountID;
					bi.mInvoiceID		= JalvaVel.SdlDB.SQLGetId(dr, 0);
					bi.mDate			= dr.GetDateTime(1);
					bi.mDescription		= JalvaVel.SdlDB.SQLGetString(dr, 2);
					bi.mAmount			= (dr.IsDBNull(3)) ? 0 : dr.GetDecimal(3);
					bi.mCommission		= getInvoiceCommission(JalvaVel.SdlDB.SQLGetId(dr, 0));
					bi.mPayments		= getInvoicePayments(JalvaVel.SdlDB.SQLGetId(dr, 0));
					addDebtorInvoice(bi, ref dbArray);
				}
				dr.Close();
				con.Close();
			}	catch (Exception exc) {
				con.Close();
				throw new Exception("Could not get Debtors Invoices", exc);
			}
			// Null when no rows were read, as with getDebtorInvoices.
			return dbArray;
		}
		/// <summary>
		/// Uses the same grow-by-one copy as addInvoice. DebtorInvoices is filled field by field
		/// without new, so it is a struct and each slot holds its own copy.
		/// </summary>
		private void addDebtorInvoice(DebtorInvoices invoice, ref DebtorInvoices[] invoiceArray) {
			DebtorInvoices[] newInvoiceArray = null;
			if (invoiceArray == null) {
				invoiceArray = new DebtorInvoices[1];
				invoiceArray[0] = invoice;
			} else {
				newInvoiceArray = new DebtorInvoices[invoiceArray.Length + 1];
				for (int i=0; i<invoiceArray.Length; i++) {
					newInvoiceArray[i] = invoiceArray[i];
				}
				newInvoiceArray[invoiceArray.Length] = invoice;
			}
			if( newInvoiceArray != null){ 
				invoiceArray = newInvoiceArray;
			}
		}
		/// <summary>
		/// Get Commission on an invoice
		/// </summary>
		/// <param name="invoiceID">Invoice ID</param>
		private decimal getInvoiceCommission(int invoiceID) {
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleDR;
			string SQL;
			decimal amount = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try {
				// Sums non-income, non-cancelled transactions whose Comm_TransactionID points at a
				// transaction linked to this invoice. The WHERE needs a matching InvoiceID, so
				// only matched rows of the outer join count. Returns 0 when nothing matches.
				SQL = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.Comm_TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.IsIncome="+SdlDB.SQLBoolean(false)+" AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID="+invoiceID;
				OleCmd = new OleDbCommand(SQL, OleCon);
				OleCon.Open();
				OleDR = OleCmd.ExecuteReader();
				while (OleDR.Read()) {
					 amount += (OleDR.IsDBNull(0)) ? 0 : OleDR.GetDecimal(0);
				}
				OleDR.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Invoices", OleExc);
			}
			return amount;
		}
		/// <summary>
		/// Get payments made on an invoice
		/// </summary>
		/// <param name="invoiceID">Invoice ID</param>
		private decimal getInvoicePayments(int invoiceID) {
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleDR;
			string SQL;
			decimal amount = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try {
				// Sums the payment links on the invoice whose transaction has a payment type, or
				// an expense type other than 2. In SQL, AND binds tighter than OR, so the two
				// expense tests form one group. Links written by savePaymentAllocation carry
				// IsPayment true, so they count here when their transaction qualifies.
				SQL = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsPayment="+SdlDB.SQLBoolean(true)+" AND (SdTransactions.PaymentTypeID IS NOT NULL OR SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>"+2+") AND SxInvoiceTransaction.InvoiceID="+invoiceID;
				OleCmd = new OleDbCommand(SQL, OleCon);
				OleCon.Open();
				OleDR = OleCmd.ExecuteReader();
				while (OleDR.Read()) {
					amount += (OleDR.IsDBNull(0)) ? 0 : OleDR.GetDecimal(0);
				}
				OleDR.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Payments", OleExc);
			}
			return amount;
		}
		#endregion
		#region Debtors Payments
		/// <summary>
		/// Defaults for one unallocated entry: no transaction yet, marked as a payment, zero
		/// amount.
		/// </summary>
		public UnallocatedPayment initUnallocPaym() {
			UnallocatedPayment up;
			up.mTransactionID		= -1;
			up.mIsPayment			= true;
			up.mDateCreated			= System.DateTime.Now;
			up.mComments			= "";
			up.mAmount				= 0;
			return up;
		}
		public BrameviaTransaction[] getUnallocatedPaymentsArray(int accountID, bool includeExpenses) {
			BrameviaTransaction[] acctTrans = null;
			BrameviaTransaction acctTran = null;
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			string query;
			decimal unAllocAmt = 0;
			decimal amt = 0;
			decimal alloc = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// The left join repeats a transaction once per allocation link, and SUM(DISTINCT
				// Amount) keeps the transaction's own amount from being multiplied. Example: a
				// payment of 500 linked to two invoices for 200 and 100 gives two joined rows,
				// column 3 as 500 and column 4 as 300.
				query = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID="+accountID+" AND (SdTransactions.PaymentTypeID IS NOT NULL";
				// With includeExpenses, non-cancelled expense transactions whose type is not 2 are
				// listed too. AND binds tighter than OR, and the closing bracket ends the group
				// around both tests.
				if (includeExpenses) query += " OR SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>"+2+")";
				else query += ")";
				query += " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.Comments";
				OleCmd = new OleDbCommand(query,OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
					amt = SdlDB.SQLGetDecimal(OleRead, 3);
					alloc = SdlDB.SQLGetDecimal(OleRead, 4);
					// Signed difference: in the example above, 500 less 300 leaves 200
					// unallocated. A fully allocated transaction leaves 0 and is skipped.
					unAllocAmt = amt - alloc;
					if (unAllocAmt != 0) {
						acctTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);
						acctTran.TransactionID = SdlDB.SQLGetId(OleRead, 0);
						acctTran.DateEffective = OleRead.GetDateTime(1);
						acctTran.Comments = JalvaVel.SdlDB.SQLGetString(OleRead, 2);
						acctTran.Amount = unAllocAmt;
						BrameviaTransaction.addTranToTranArray(acctTran, ref acctTrans);
					}
				}
				OleRead.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Invoices", OleExc);
			}
			// Null when no transaction has an unallocated remainder.
			return acctTrans;
		}
		public UnallocatedPayment[] getUnallocatedPayments(int accountID) {
			// One struct variable is reused for every row. Passing it to addUnallocPaym stores a
			// copy, so later rows do not change entries already added.
			UnallocatedPayment unallocPaym = initUnallocPaym();
			UnallocatedPayment[] unallocPaymArray = null;
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			string query;
			decimal unAllocAmt = 0;
			decimal amt = 0;
			decimal alloc = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// Uses the same duplicate-safe sums as getUnallocatedPaymentsArray but takes only
				// payment-type transactions; expense transactions are added afterwards by
				// getExpenseTypes.
				query = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID="+accountID+" AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.Comments";
				OleCmd = new OleDbCommand(query,OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
				   amt = alloc = unAllocAmt = 0;
					amt = (OleRead.IsDBNull(3)) ? 0 : OleRead.GetDecimal(3);
					alloc = (OleRead.IsDBNull(4)) ? 0 : OleRead.GetDecimal(4);
					// Compares magnitudes, so the result does not depend on sign. Example: an
					// amount of -500 with links of -300 gives 500 - 300 = 200, and 500 with 300
					// gives the same.
					unAllocAmt = (amt < 0 ? amt*-1 : amt)-(alloc < 0 ? alloc*-1 : alloc);
					if (unAllocAmt != 0) {
						unallocPaym.mTransactionID = JalvaVel.SdlDB.SQLGetId(OleRead, 0);					
						unallocPaym.mIsPayment = true; 
						unallocPaym.mDateCreated = OleRead.GetDateTime(1);										
						unallocPaym.mComments = JalvaVel.SdlDB.SQLGetString(OleRead, 2);				
						// Stored negated, so unallocated payments come out below zero: the 200
						// above is stored as -200.
						unallocPaym.mAmount = -unAllocAmt;		
						addUnallocPaym(unallocPaym, ref unallocPaymArray);
					}
				}
				OleRead.Close();
				OleCon.Close();
				// Expense rows are appended to the same array after the payment reader has closed.
				getExpenseTypes(accountID, ref unallocPaymArray);
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Invoices", OleExc);
			}
			return unallocPaymArray;
		}
		/// <summary>
		/// Get unallocated expense transactions of an account
		/// </summary>
		/// <param name="accountID"></param>
		/// <param name="unallocArray"></param>
		private void getExpenseTypes(int accountID, ref UnallocatedPayment[] unallocArray) {
			UnallocatedPayment unallocPaym = initUnallocPaym();
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			string query;
			decimal unAllocAmt = 0;
			decimal amt = 0;
			decimal alloc = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// Selects non-cancelled expense transactions on the account whose type is not 2
				// and that have no reservation, with the same duplicate-safe sums as the payment
				// query.
				query = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID="+accountID+" AND (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>"+2+") AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.Comments";
				OleCmd = new OleDbCommand(query,OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				while (OleRead.Read()) {
				   amt = alloc = unAllocAmt = 0;
					amt = (OleRead.IsDBNull(3)) ? 0 : OleRead.GetDecimal(3);
					alloc = (OleRead.IsDBNull(4)) ? 0 : OleRead.GetDecimal(4);
					// Keeps the sign of the transaction and shrinks its size by the allocated
					// magnitude. Example: -150 with 50 allocated gives -100, and 150 with -50
					// allocated gives 100.
					if (amt < 0) {
						unAllocAmt = amt+(alloc < 0 ? alloc*-1 : alloc);
					} else {
						unAllocAmt = amt-(alloc < 0 ? alloc*-1 : alloc);
					}
					if (unAllocAmt != 0) {
						unallocPaym.mTransactionID = JalvaVel.SdlDB.SQLGetId(OleRead, 0);					
						// mIsPayment false is what tells expense entries apart from the payment
						// entries in the same array.
						unallocPaym.mIsPayment = false; 
						unallocPaym.mDateCreated = OleRead.GetDateTime(1);										
						unallocPaym.mComments = JalvaVel.SdlDB.SQLGetString(OleRead, 2);				
						unallocPaym.mAmount = unAllocAmt;	
						addUnallocPaym(unallocPaym, ref unallocArray);
					}
				}
				OleRead.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Invoices", OleExc);
			}
		}
		/// <summary>
		/// Same grow-by-one copy as addInvoice. UnallocatedPayment values are structs, so each slot
		/// holds its own copy.
		/// </summary>
		private void addUnallocPaym(UnallocatedPayment unallocPayment, ref UnallocatedPayment[] unallocPaymentArray) {
			UnallocatedPayment[] tempUnallocPaymentArray = null;
			if (unallocPaymentArray == null) {
				unallocPaymentArray = new UnallocatedPayment[1];
				unallocPaymentArray[0] = unallocPayment;
			} else {
				tempUnallocPaymentArray = new UnallocatedPayment[unallocPaymentArray.Length + 1];
				for (int i=0; i<unallocPaymentArray.Length; i++) {
					tempUnallocPaymentArray[i] = unallocPaymentArray[i];
				}
				tempUnallocPaymentArray[unallocPaymentArray.Length] = unallocPayment;
			}
			if (tempUnallocPaymentArray != null) {
				unallocPaymentArray = tempUnallocPaymentArray;
			}
		}
		public bool isNegativeAmount(int tranID) {
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			string query;
			bool result = false;
			decimal amount=0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// Returns false when the transaction does not exist, when its amount is NULL, or
				// when the amount is zero or above.
				query = "SELECT Amount FROM SdTransactions WHERE TransactionID="+tranID;
				OleCmd = new OleDbCommand(query,OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				if (OleRead.Read()) {
					amount = (OleRead.IsDBNull(0)) ? 0 : OleRead.GetDecimal(0);
					if (amount < 0) result = true;
					else result = false;
				}
				OleRead.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Payments", OleExc);
			}
			return result;
		}
		public bool savePaymentAllocation(int transactionID, int invoiceID, decimal amount) {
			bool result = false;
			string query;
			OleDbCommand OleCmd;
			OleDbConnection OleCon;
			int linkID = -1;
			// Nothing is written when the database is inactive, and the method returns false.
			if (!JalvaVel.SdlDB.Active) return false;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// The new LinkID comes from SdlSequence for SxInvoiceTransaction before the insert
				// runs.
				linkID	= SdlSequence.getNextValue(OleCon, "SxInvoiceTransaction");
				// The link is written with both IsAllocated and IsPayment set, which is what
				// getInvoicePayments sums.
				query = "INSERT INTO SxInvoiceTransaction (LinkID,InvoiceID,TransactionID,IsAllocated,IsPayment,Amount) VALUES ("+linkID+","+invoiceID+","+transactionID+","+JalvaVel.SdlDB.SQLBoolean(true)+","+JalvaVel.SdlDB.SQLBoolean(true)+",?)";
				OleCon.Open();
				OleCmd = new OleDbCommand(query,OleCon);
				// Only the amount goes in as a parameter, typed as Currency; the IDs are written
				// into the SQL text.
				OleCmd.Parameters.Add("Amount", OleDbType.Currency).Value = amount;
				// True when at least one row was inserted.
				result = (OleCmd.ExecuteNonQuery() > 0);
				OleCon.Close();
			}	catch (Exception exc)	{
				OleCon.Close();
				throw new Exception("Could not allocate payment", exc);
			}
			return result;
		}
		/// <summary>
		/// Get the total unallocated payments for an account
		/// </summary>
		/// <param name="accountID">Account ID</param>
		public decimal getUnallocatedPaymentsTotal(int accountID) {
			OleDbConnection OleCon;
			OleDbCommand OleCmd;
			OleDbDataReader OleRead;
			string query;
			decimal amount = 0;
			OleCon = JalvaVel.SdlDB.newConnection();
			try	{
				// Takes all non-cancelled payment-type transactions of the account and subtracts
				// every link amount on those transactions; ISNULL turns a missing link sum into 0.
				// Example: payments of 500 and 300 with 200 allocated give 600. With no payments
				// at all the outer SUM is NULL and the method returns 0.
				query = "SELECT (SUM(SdTransactions.Amount) - ISNULL((SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdTransactions AS lt ON SxInvoiceTransaction.TransactionID=lt.TransactionID WHERE lt.PaymentTypeID IS NOT NULL AND lt.AccountID="+accountID+" AND lt.Cancel_TransactionID IS NULL), 0)) as paym FROM SdTransactions WHERE SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.AccountID="+accountID+" AND SdTransactions.Cancel_TransactionID IS NULL";
				OleCmd = new OleDbCommand(query,OleCon);
				OleCon.Open();
				OleRead = OleCmd.ExecuteReader();
				if (OleRead.Read()) {
					amount = (OleRead.IsDBNull(0)) ? 0 : OleRead.GetDecimal(0);
				}
				OleRead.Close();
				OleCon.Close();
			} catch (Exception OleExc) {
				OleCon.Close();
				throw new Exception("Could not get Debtors Payments", OleExc);
			}
			return amount;
		}
		#endregion 
		#region Structures
		public struct AllDebtors {
			public int mResID;
			public int mAccountID;
			public string mGuestName;
			public string mAccountName;
			public DateTime mArrivalDate;
			public DateTime mDepartureDate;
			public decimal mAmount;
			public int mResStatusID;
			public string mResStatus;
		}
		/// <summary>
		/// current is 0, which the age == 0 test in getAgeing relies on.
		/// </summary>
		public enum ageingDays { current=0, days30, days60, days90plus, unallocPayments, totalDue }
		public struct mARTrans {
			public int ARTransactionID;
			public int AccountID;
			public int InvoiceID;
			public int PayTypeID;
			public int UserID;
			public DateTime DateCreated;
			public decimal Amount;
			public string Descrip;
		}
		/// <summary>
		/// One debtor row written by debtorAgeing. Days90 holds the days90plus bucket and Total
		/// holds the totalDue sum.
		/// </summary>
		public struct mAgeing {
			public int AccID;
			public string AccName;
			public decimal Total;
			public decimal Current;
			public decimal Days30;
			public decimal Days60;
			public decimal Days90;
		}
		public struct mPayments {
			public int LinkID;
			public int InvID;
            public DateTime DateCreated;
			public decimal Amount;
		}
		public struct mUnallocPay {
			public int TranID;
			public int PayTypeID;
			public DateTime DateCreated;
			public string Desc;
			public decimal Amount;
		}
		#endregion
	}
}
