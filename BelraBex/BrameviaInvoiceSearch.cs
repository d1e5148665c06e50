/*
 * Finds invoices in the database and returns them as fully loaded BrameviaInvoice objects. The
 * criteria struct carries the filters and initCriteria supplies its "not set" defaults.
 * searchInvoices turns those defaults into a WHERE clause, while searchCasualInvoices uses a fixed
 * query for invoices with no account and no reservation. Both methods run their query, then pass
 * each returned InvoiceID to buildInvArr, which loads the invoice and grows the result array by
 * one. Both return null when nothing matches, and they wrap any failure in an Exception after
 * closing the connection.
 */
using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	public class BrameviaInvoiceSearch
	{
		/// <summary>
		/// Filter set for searchInvoices. An ID counts as set only when it is above zero, and a
		/// name counts only when it is non-empty after trimming. The date range applies only when
		/// mOnDate is true.
		/// </summary>
		public struct criteria
		{
			public int mInvoiceID;
			public int mReservationID;
			public int mAccountID;
			public string mFirstName;
			public string mLastName;
			public bool mOnDate;
			public DateTime mFromDate;
			public DateTime mToDate;
		}

		public BrameviaInvoiceSearch()
		{
		}

		/// <summary>
		/// Returns criteria that filter nothing: -1 IDs, empty names and mOnDate false. Set only
		/// the fields you need, because an uninitialised struct field would not compile into this
		/// local.
		/// </summary>
		public BrameviaInvoiceSearch.criteria initCriteria()
		{
			BrameviaInvoiceSearch.criteria temp;
			temp.mAccountID = -1;
			temp.mInvoiceID = -1;
			temp.mReservationID = -1;
			temp.mFirstName = "";
			temp.mLastName = "";
			temp.mOnDate = false;
			temp.mFromDate = DateTime.Now;
			temp.mToDate = DateTime.Now;
			return temp;		
		}

		public BrameviaInvoice[] searchCasualInvoices(DateTime start, DateTime end)
		{
			BrameviaInvoice[] mInvoices = null;
			OleDbConnection conn = SdlDB.newConnection();
			try{
				string sqlText = "SELECT SdInvoices.InvoiceID FROM SdInvoices LEFT OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID LEFT OUTER JOIN SdContacts ON SdReservations.ContactID=SdContacts.ContactID WHERE SdInvoices.InvoiceID IS NOT NULL AND SdInvoices.AccountID IS NULL" + 
					" AND SdInvoices.ReservationID IS NULL" +
					" AND SdInvoices.IssueDate>=? AND SdInvoices.IssueDate<=?";
				conn.Open();
				OleDbCommand command = new OleDbCommand(sqlText, conn);
				// The start is cut to midnight, but the end keeps its time of day. An end of 14:30
				// therefore excludes invoices issued later that day.
				command.Parameters.Add("FromDate", OleDbType.Date).Value = start.Date;
				command.Parameters.Add("ToDate", OleDbType.Date).Value = end;
				OleDbDataReader reader = command.ExecuteReader();
				// Each row loads a full invoice through buildInvArr while the reader stays open.
				while(reader.Read()){
					buildInvArr(SdlDB.SQLGetId(reader,0),ref mInvoices);
				}
				reader.Close();
				conn.Close();
			}catch(Exception exc){
				conn.Close();
				throw new Exception("Could not search for invoices",exc);
			}
			return mInvoices;
		}

		public BrameviaInvoice[] searchInvoices(BrameviaInvoiceSearch.criteria search)
		{
			BrameviaInvoice[] mInvoices = null;
			OleDbConnection conn = SdlDB.newConnection();
			try{
				string sqlText;
				// A positive invoice ID makes every other criterion irrelevant, because the query
				// then matches only that ID.
				if(search.mInvoiceID > 0){
					sqlText = "SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.InvoiceID=" + search.mInvoiceID;
				}else{
					sqlText = "SELECT SdInvoices.InvoiceID FROM SdInvoices LEFT OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID LEFT OUTER JOIN SdContacts ON SdReservations.ContactID=SdContacts.ContactID WHERE SdInvoices.InvoiceID IS NOT NULL";
					if(search.mFirstName.Trim().Length>0){
						sqlText+= " AND SdContacts.Firstname LIKE ?";
					}
					if(search.mLastName.Trim().Length>0)
					{
						sqlText+= " AND SdContacts.LastName LIKE ?";
					}
					if(search.mAccountID > 0){
						sqlText+=" AND SdInvoices.AccountID=" + search.mAccountID;
					}
					if(search.mReservationID > 0){
						sqlText+=" AND SdInvoices.ReservationID=" + search.mReservationID;
					}
					if(search.mOnDate){
						sqlText+=" AND SdInvoices.IssueDate>=? AND SdInvoices.IssueDate<=?";
					}
				}
				OleDbCommand command = new OleDbCommand(sqlText, conn);
				// OleDb binds "?" placeholders by position, so parameters must be added in the
				// same order the placeholders were appended: first name, last name, then from and
				// to dates. Account and reservation IDs are written into the SQL text and take no
				// parameter.
				if(search.mInvoiceID <= 0){
					if(search.mFirstName.Trim().Length>0)
						command.Parameters.Add("FirstName", OleDbType.VarWChar).Value = "%" + search.mFirstName.Trim() + "%";
					if(search.mLastName.Trim().Length>0)
						command.Parameters.Add("LastName", OleDbType.VarWChar).Value = "%" + search.mLastName.Trim() + "%";
				}
				if(search.mOnDate && search.mInvoiceID <= 0){
					command.Parameters.Add("FromDate", OleDbType.Date).Value = search.mFromDate.Date;
					command.Parameters.Add("ToDate", OleDbType.Date).Value = search.mToDate;
				}
				conn.Open();
				OleDbDataReader reader = command.ExecuteReader();
				while(reader.Read()){
					buildInvArr(SdlDB.SQLGetId(reader,0),ref mInvoices);
				}
				reader.Close();
				conn.Close();
			}catch(Exception exc){
				conn.Close();
				throw new Exception("Could not search for invoices",exc);
			}
			return mInvoices;
		}

		/// <summary>
		/// Loads the invoice and returns through invArr an array one element longer. A null array
		/// becomes a one-element array. Otherwise every existing element is copied into a new array
		/// with the invoice last, so n results cost n copies of growing size.
		/// </summary>
		private void buildInvArr(int invID, ref BrameviaInvoice[] invArr){
			BrameviaInvoice[] tempArr = null;
			BrameviaInvoice newInv = new BrameviaInvoice();
			newInv.load(invID);
			if(invArr == null){
				invArr = new BrameviaInvoice[1];
				invArr[0] = newInv;
			}else{
				tempArr = new BrameviaInvoice[invArr.Length + 1];
				for(int i=0;i<invArr.Length;i++){
					tempArr[i] = invArr[i];
				}
				tempArr[invArr.Length] = newInv;
			}
			if(tempArr != null){
				invArr = tempArr;
			}
		}
	}
}
