using System;
using System.Data;
using System.Data.OleDb;

using JalvaVel;
using GarletorUsers = BelraBex.SdlUsers;

namespace BelraBex
{
	/// <summary>
	/// Summary description for BrameviaCreditNote.
	/// </summary>
	public class BrameviaCreditNote
	{
		private int mCreditNoteID=-1;
		private int mInvoiceID=-1;
		private int mUserID = -1;
		private int mVenueID = -1;
		private DateTime mDateCreated;
		private string mComments = "";

		private BrameviaInvoice mInvoice = null;
		private BrameviaTransaction mTrans = null;

		/// <summary>
		/// Creates a Credit Note that shows that some of an invocie has
		/// been removed or cancelled
		/// </summary>
		public int CreditNoteID
		{
			get
			{
				return mCreditNoteID;
			}
			set
			{
				mCreditNoteID=value;
			}
		}
		/// <summary>
		/// The id of the Invoice this is linked to
		/// </summary>
		public int InvoiceID
		{
			get
			{
				return mInvoiceID;
			}
			set
			{
				mInvoiceID=value;
			}
		}

		/// <summary>
		/// The User that issued the note
		/// </summary>
		public int UserID
		{
			get
			{
				return mUserID;
			}
			set
			{
				mUserID=value;
			}
		}
		/// <summary>
		/// The Venue that issued the note
		/// </summary>
		public int VenueID
		{
			get
			{
				return mVenueID;
			}
			set
			{
				mVenueID=value;
			}
		}
		/// <summary>
		/// The Date the note was issued
		/// </summary>
		public DateTime DateCreated
		{
			get
			{
				return mDateCreated;
			}
			set
			{
				mDateCreated=value;
			}
		}
		/// <summary>
		/// Comments as to why the note was issued
		/// </summary>
		public string Comments
		{
			get
			{
				return mComments;
			}
			set
			{
				mComments=value;
			}
		}

		/// <summary>
		/// Creates a new Credit Note on an invoice
		/// </summary>
		public BrameviaCreditNote()
		{
			initialise(-1);
		}
		/// <summary>
		/// Loads a credit note when neccessary
		/// </summary>
		/// <param name="pCreditNoteID"></param>
		public BrameviaCreditNote(int pCreditNoteID)
		{
			initialise(pCreditNoteID);
		}
		/// <summary>
		/// Wipes the credit note with details
		/// </summary>
		/// <param name="pCreditNoteID"></param>
		public void initialise(int pCreditNoteID)
		{
			// -1 marks a note that has not been saved; DateCreated defaults to the current time.
			mCreditNoteID=pCreditNoteID;
			mInvoiceID=-1;
			mUserID=-1;
			mVenueID=-1;
			mDateCreated=DateTime.Now;
			mComments="";
		}
		/// <summary>
		/// Loads an Credit Note
		/// </summary>
		/// <param name="pCreditNoteID"></param>
		public void load(int pCreditNoteID)
		{
			string vString;

			OleDbCommand vAccessCommand;
			OleDbDataReader vAccessDReader;

			OleDbConnection vAccessConnection = GarletorDB.newConnection();

			try
			{
				vString="SELECT InvoiceID,DateCreated,UserID,VenueID,Comments FROM SdCreditNotes WHERE CreditNoteID=" + pCreditNoteID;

				vAccessConnection.Open();
				vAccessCommand = new OleDbCommand(vString, vAccessConnection);

				vAccessDReader=vAccessCommand.ExecuteReader();

				// If no row matches, every field keeps its previous value, because they are only
				// assigned inside the loop.
				while (vAccessDReader.Read())
				{
					mCreditNoteID = pCreditNoteID;

					mInvoiceID = GarletorDB.SQLGetId(vAccessDReader,0);
					mUserID = GarletorDB.SQLGetId(vAccessDReader,2);
					mVenueID = GarletorDB.SQLGetId(vAccessDReader,3);
					mDateCreated = vAccessDReader.GetDateTime(1);
					mComments = (vAccessDReader.IsDBNull(4) ? "" :vAccessDReader.GetString(4));
				}

				vAccessDReader.Close();
				vAccessConnection.Close();
			}

			catch (Exception vException)
			{
				vAccessConnection.Close();

				throw new Exception("Could not load AR Transactions", vException);
			}
		}

		/// <summary>
		/// Save a Credit Note, and update the invoice balance
		/// </summary>
		/// <param name="pCreditNoteID"></param>
		/// <param name="pInvoiceID"></param>
		/// <param name="pDate"></param>
		/// <param name="pUserID"></param>
		/// <param name="pVenueID"></param>
		/// <param name="pComments"></param>
		/// <param name="pTrans"></param>
		public void save(int pCreditNoteID,int pInvoiceID,DateTime pDate,int pUserID,
			int pVenueID,string pComments, int[] pTrans)
		{
			// A fresh Income transaction object is created on every save and used to post each
			// credited transaction.
			mTrans = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income);

			string vString;

			OleDbCommand vAccessCommand;

			OleDbConnection vAccessConnection;

			int vI;
			int vCreditedRows = 0;

			vAccessConnection = GarletorDB.newConnection();

			// An empty transaction list or an invoice ID of 0 or less returns at once, and nothing
			// is written.
			if (pTrans.Length <= 0)
				return;

			if (pInvoiceID <= 0)
				return;

			mInvoiceID=pInvoiceID;
			mComments=pComments;
			mDateCreated=pDate;

			// A user or venue ID of 0 or less falls back to the active user or venue.
			if (pUserID <= 0)
				mUserID=GarletorUsers.ActiveUser.UserID;
			else
				mUserID=pUserID;

			if (pVenueID <= 0)
				mVenueID = GarletorVenues.ActiveVenueID;
			else
				mVenueID = pVenueID;

			// The invoice is only loaded when a new note is being created.
			if (pCreditNoteID <= 0)
			{
				mInvoice = new BrameviaInvoice();

				mInvoice.load(pInvoiceID);
			}
			try
			{
				if (pCreditNoteID > 0)
				{
					mCreditNoteID = pCreditNoteID;
					// The update takes the invoice and comments from the arguments, the user and venue
					// as resolved above, and only the date is bound as a parameter.
					vString = "UPDATE SdCreditNotes SET InvoiceID=" + GarletorDB.SQLSetIdStr(pInvoiceID) +
						",DateCreated=?," +
						"UserID=" + GarletorDB.SQLSetIdStr(mUserID) +
						",VenueID=" + GarletorDB.SQLSetIdStr(mVenueID) +
						",Comments=" + GarletorDB.SQLString(pComments,true) +
						" WHERE  CreditNoteID=" +  pCreditNoteID;
				}
				else
				{
					mCreditNoteID = GarletorSequence.getNextValue(vAccessConnection,"SdReceipts");

					vString = "INSERT INTO SdCreditNotes (" +
						"CreditNoteID,InvoiceID,DateCreated,UserID,VenueID,Comments) VALUES (" +
						GarletorDB.SQLSetIdStr(mCreditNoteID) + "," +
						GarletorDB.SQLSetIdStr(mInvoiceID) +
						",?," +
						GarletorDB.SQLSetIdStr(mUserID) + "," +
						GarletorDB.SQLSetIdStr(mVenueID) + "," +
						GarletorDB.SQLString(mComments,true) +						
						")";
				}
				
				vAccessConnection.Open();
				vAccessCommand = new OleDbCommand(vString,vAccessConnection);

				// DateCreated is the only ? placeholder in both statements, so this single
				// parameter is bound to it by position.
				vAccessCommand.Parameters.Add("DateCreated",OleDbType.Date).Value =mDateCreated;

				// The count of affected rows decides whether any transactions are posted; an
				// update that matches no CreditNoteID posts nothing.
				vCreditedRows = vAccessCommand.ExecuteNonQuery();
				vAccessConnection.Close();

				// Update the receipt understanding

				if (vCreditedRows > 0)
				{
					// Each ID in pTrans is posted against mCreditNoteID, one call per entry.
					for (vI=0; vI < pTrans.Length; vI++)
					{
						mTrans.saveCreditNoteTransactions(mCreditNoteID,pTrans[vI]);
					}
				};
			}

			catch (Exception vException)
			{
				vAccessConnection.Close();

				throw new Exception("Could not load AR Transactions", vException);
			}
		}
	}
}
