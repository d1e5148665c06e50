using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	/// <summary>
	/// One invoice (SdInvoices) and the links of transactions to invoices (SxInvoiceTransaction).
	/// </summary>
	public partial class BrameviaInvoice
	{
		public int InvoiceID = -1;
		public int ReservationID = -1;
		public int AccountID = -1;
		public int ContactID = -1;
		public int UserID = -1;
		public DateTime IssueDate;
		public DateTime DateCreated;
		public string Comments = "";
		public bool IsCancelled;
		public bool IsProforma;

		/// <summary>
		/// Loads the invoice; false (and the fields left at their defaults) when there is no such
		/// invoice.
		/// </summary>
		public bool load(int pInvoiceID)
		{
			bool found = false;
			InvoiceID = -1;
			if (pInvoiceID <= 0) return false;
			OleDbConnection conn = SdlDB.newConnection();
			if (!SdlDB.Active) return false;
			try
			{
				OleDbCommand cmd = new OleDbCommand("SELECT InvoiceID,ReservationID,AccountID,ContactID,UserID,IssueDate,DateCreated,Comments,IsCancelled,IsProforma FROM SdInvoices WHERE InvoiceID=?", conn);
				cmd.Parameters.Add("InvoiceID", OleDbType.Integer).Value = pInvoiceID;
				conn.Open();
				OleDbDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					found = true;
					InvoiceID = SdlDB.SQLGetId(dr, 0);
					ReservationID = SdlDB.SQLGetId(dr, 1);
					AccountID = SdlDB.SQLGetId(dr, 2);
					ContactID = SdlDB.SQLGetId(dr, 3);
					UserID = SdlDB.SQLGetId(dr, 4);
					IssueDate = dr.IsDBNull(5) ? DateTime.MinValue : dr.GetDateTime(5);
					DateCreated = dr.IsDBNull(6) ? DateTime.MinValue : dr.GetDateTime(6);
					Comments = SdlDB.SQLGetString(dr, 7);
					IsCancelled = !dr.IsDBNull(8) && dr.GetBoolean(8);
					IsProforma = !dr.IsDBNull(9) && dr.GetBoolean(9);
				}
				dr.Close();
				conn.Close();
			}
			catch (Exception ex)
			{
				conn.Close();
				throw new Exception("Could not load the invoice", ex);
			}
			return found;
		}

		/// <summary>
		/// True when any transaction of the reservation is on an invoice that is not cancelled.
		/// </summary>
		public static bool isResTransInvoiced(BrameviaReservation pRes)
		{
			if (pRes == null || pRes.ReservationID <= 0) return false;
			using (OleDbConnection conn = SdlDB.newConnection())
			{
				OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM SxInvoiceTransaction WHERE IsCancelled=" + SdlDB.SQLBoolean(false)
					+ " AND TransactionID IN (SELECT TransactionID FROM SdTransactions WHERE ReservationID=?)", conn);
				cmd.Parameters.Add("ReservationID", OleDbType.Integer).Value = pRes.ReservationID;
				conn.Open();
				return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
			}
		}

		/// <summary>
		/// Moves the invoice links of a transaction that was replaced (cancelled and re-created) to
		/// its replacement.
		/// </summary>
		public static bool changeInvoiceTransaction(int pOldTransactionID, int pNewTransactionID)
		{
			if (pOldTransactionID <= 0 || pNewTransactionID <= 0) return false;
			OleDbConnection conn = SdlDB.newConnection();
			if (!SdlDB.Active) return false;
			try
			{
				OleDbCommand cmd = new OleDbCommand("UPDATE SxInvoiceTransaction SET TransactionID=? WHERE TransactionID=? AND IsCancelled=" + SdlDB.SQLBoolean(false), conn);
				cmd.Parameters.Add("NewID", OleDbType.Integer).Value = pNewTransactionID;
				cmd.Parameters.Add("OldID", OleDbType.Integer).Value = pOldTransactionID;
				conn.Open();
				bool changed = cmd.ExecuteNonQuery() > 0;
				conn.Close();
				return changed;
			}
			catch (Exception ex)
			{
				conn.Close();
				throw new Exception("Could not move the invoice transaction", ex);
			}
		}
	}
}
