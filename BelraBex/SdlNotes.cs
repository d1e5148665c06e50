/*
 * Stores and reads notes in the SdNotes table. Each note links to a reservation, contact or
 * account and may name a user. save inserts a new row or updates an existing one, depending on
 * whether NoteID is positive. Load and loadAll run the same fourteen-column query and map its
 * columns the same way. Besides the note columns, the query returns the user's first and last name
 * and a display text for the linked record. NoteTypes appends the filter on the linked ID. Load
 * copies the first unreminded match into the current instance. loadAll counts matches first and
 * then fills an array of that size.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Data.OleDb;

namespace BelraBex
{
	public class SdlNotes
	{
		/// <summary>
		/// A value of -1 or below means the note has not been saved yet, so save takes the insert
		/// path.
		/// </summary>
		private int mNoteID = -1;
		/// <summary>
		/// For this and the other ID fields, -1 means no link. Each ID passes through
		/// SdlDB.SQLSetIdParm before it is written.
		/// </summary>
		private int mUserID = -1;
		private int mReservationID = -1;
		private int mNoteTypeID = -1;
		private string mDescription = "";
		private DateTime mDueDate;
		private bool mIsReminded = false;
		private int mContactID = -1;
		private int mAccountID = -1;
		/// <summary>
		/// Filled only by Load and loadAll from the note user's contact record, and exposed
		/// read-only.
		/// </summary>
		private string mFirstName;
		private string mLastName;
		/// <summary>
		/// Display text for whichever record the note is linked to. It is set only when a note is
		/// loaded, so a note that was only built and saved keeps null here.
		/// </summary>
		private string mEntityText;
		private int mUserCreatedID = -1;

		public int UserCreatedID
		{
			get{return mUserCreatedID;}
			set{mUserCreatedID = value;}
		}

		public string EntityText
		{
			get{return mEntityText;}
		}

		public int NoteTypeID
		{
			get{return mNoteTypeID;}
			set{mNoteTypeID = value;}
		}

		public int AccountID
		{
			get{return mAccountID;}
			set{mAccountID = value;}
		}

		public int ContactID
		{
			get{return mContactID;}
			set{mContactID = value;}
		}

		public bool IsReminded
		{
			get{return mIsReminded;}
			set{mIsReminded = value;}
		}
		
		public int NoteID
		{
			get{return mNoteID;}
			set{mNoteID = value;}
		}

		public string Description
		{
			get{return mDescription;}
			set{mDescription = value;}
		}

		public int UserID
		{
			get{return mUserID;}
			set{mUserID = value;}
		}

		public int ReservationID
		{
			get{return mReservationID;}
			set{mReservationID = value;}
		}

		public DateTime DueDate
		{
			get{return mDueDate;}
			set{mDueDate = value;}
		}

		public string FirstName
		{
			get{return mFirstName;}
		}

		public string Lastname
		{
			get{return mLastName;}
		}
		
		public SdlNotes()
		{
		}

		/// <summary>
		/// Returns true when at least one row was written. An update whose NoteID matches no row
		/// returns false rather than throwing. Any database failure is rethrown wrapped in a new
		/// Exception.
		/// </summary>
		public bool save()
		{
			string SQL="";
			bool stat=false;
			OleDbConnection conn=SdlDB.newConnection();

			try
			{
				if(mNoteID<=0)
				{
					//New...
					mNoteID=SdlSequence.getNextValue(conn,"SdNotes");
					// The creator is stamped only on insert. An update writes back whatever
					// UserCreatedID the object already holds.
					mUserCreatedID = SdlUsers.ActiveUser.UserID;
					// NoteID comes last in the column list so that the insert and the update,
					// which ends with WHERE NoteID=?, share one parameter order.
					SQL="Insert Into SdNotes(Description,UserID,ReservationID,DueDate,Reminded,ContactID,AccountID,UserCreatedID,NoteID)VALUES(?,?,?,?,?,?,?,?,?)";
				}
				else
				{
					SQL="Update SdNotes Set Description=?,UserID=?,ReservationID=?,DueDate=?,Reminded=?,ContactID=?,AccountID=?,UserCreatedID=?";
					SQL+=" Where NoteID=?";
				}

				OleDbCommand cmd=new OleDbCommand(SQL,conn);
				cmd.CommandType=System.Data.CommandType.Text;
				conn.Open();
				// OleDb binds ? placeholders by position, not by name. The nine Add calls must
				// therefore follow the column order of both SQL strings above.
				cmd.Parameters.Add("Description",OleDbType.VarChar).Value=mDescription;
				cmd.Parameters.Add("UserID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mUserID); 
				cmd.Parameters.Add("ReservationID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mReservationID);
				cmd.Parameters.Add("DueDate",OleDbType.Date).Value=mDueDate;
				cmd.Parameters.Add("Reminded",OleDbType.Boolean).Value=mIsReminded;
				cmd.Parameters.Add("ContactID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mContactID);
				cmd.Parameters.Add("AccountID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mAccountID);
				cmd.Parameters.Add("UserCreatedID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mUserCreatedID);
				cmd.Parameters.Add("NoteID",OleDbType.Integer).Value=SdlDB.SQLSetIdParm(mNoteID);
				stat=(cmd.ExecuteNonQuery()>0);
				conn.Close();
				return(stat);
			}
			catch(Exception err)
			{
				stat=false;
				conn.Close();
				throw new Exception("Could not save the note to the database...",err);
			}
		}

		/// <summary> Loads details of an unreminded note
		/// <param name="pNoteTypeID">Pass reservationID,ContactID or AccountID</param>
		/// <param name="pUserID">Pass UserID (optional)</param>
		/// <param name="pNoteType">Pass NoteType</param>
		/// </summary>
		public bool LoadNote(int pNoteTypeID,int pUserID,NoteType pNoteType)
		{
			// Passes the user ID through unchanged; Load applies it only when it is positive.
			return(Load(pNoteTypeID, pUserID, pNoteType));
		}

		/// <summary> Loads details of an unreminded note
		/// <param name="pNoteTypeID">Pass reservationID,ContactID or AccountID</param>
		/// <param name="pNoteType">Pass NoteType</param>
		/// </summary>
		public bool LoadNote(int pNoteTypeID, NoteType pNoteType)
		{
			// Passing -1 means Load adds no user filter, so any user's note can match.
			return(Load(pNoteTypeID, -1 , pNoteType));
		}

		/// <summary> Loads details of an unreminded note
		/// <param name="pNoteTypeID">Pass reservationID,ContactID or AccountID</param>
		/// <param name="pUserID">Pass UserID (optional)</param>
		/// <param name="pNoteType">Pass NoteType</param>  
		/// </summary>
		public bool Load(int pNoteTypeID, int pUserID, NoteType pNoteType)
		{
			string SQL="";
			OleDbConnection conn=SdlDB.newConnection();
			
			try
			{
				// The WHERE clause is already open here, because NoteTypes and the user filter
				// below only append " AND ..." clauses.
				SQL="Select NoteID,Description,UserID,ReservationID,DueDate,(SELECT C.Firstname FROM SdContacts AS C INNER JOIN SdUsers AS U ON C.ContactID = U.ContactID WHERE U.UserID = SdNotes.UserID),(SELECT C.Lastname FROM SdContacts AS C INNER JOIN SdUsers AS U ON C.ContactID = U.ContactID WHERE U.UserID = SdNotes.UserID),Reminded,ContactID,AccountID,' - Room ' + (SELECT Name FROM SdlProducts WHERE ProductID = (SELECT ProductID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)) + ' ' + (SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)),(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = SdNotes.ContactID),(SELECT Name FROM SdAccounts WHERE AccountID = SdNotes.AccountID),UserCreatedID From SdNotes Where Reminded=?";
				
				// With NoteType.All nothing is appended, so the first unreminded note of any link
				// type can match.
				NoteTypes(pNoteType, ref SQL, pNoteTypeID);

				if(pUserID > 0)
				{
					SQL += " AND UserID = " + pUserID;
				}

				conn.Open();
																	
				OleDbCommand cmd=new OleDbCommand(SQL,conn);
				cmd.CommandType=System.Data.CommandType.Text; 
				// Reminded is the only placeholder, and it is bound to false, so only unreminded
				// notes are returned.
				cmd.Parameters.Add("Reminded",OleDbType.Boolean).Value=false; 

				OleDbDataReader rdr=cmd.ExecuteReader();						
																				
				// Only the first row is read. The query has no ORDER BY, so when several notes
				// match, it does not fix which one is loaded.
				bool found=rdr.Read();
				if(found)
				{																	
					mNoteID=(rdr.IsDBNull(0)==true ? -1 : rdr.GetInt32(0));
					mDescription=(rdr.IsDBNull(1)==true ? "" : rdr.GetString(1));
					mUserID=(rdr.IsDBNull(2)==true ? -1 : rdr.GetInt32(2));
					mReservationID=(rdr.IsDBNull(3)==true ? -1 : rdr.GetInt32(3));
					mDueDate=(rdr.GetDateTime(4));
					mFirstName=(rdr.IsDBNull(5)==true ? "" : rdr.GetString(5));
					mLastName=(rdr.IsDBNull(6)==true ? "" : rdr.GetString(6));
					// A null Reminded column is read as false.
					IsReminded = (!rdr.IsDBNull(7) && rdr.GetBoolean(7));
					mContactID=(rdr.IsDBNull(8)==true ? -1 : rdr.GetInt32(8));
					mAccountID=(rdr.IsDBNull(9)==true ? -1 : rdr.GetInt32(9));
					
					// The entity text comes from the first positive link, in the order
					// reservation, then contact, then account. A note with none of them gets an
					// empty string.
					if(mReservationID > 0)
					{
						// The reservation ID is prefixed to the room and guest text. For example,
						// ID 42 and column 10 " - Room <room> <guest>" give "42 - Room <room>
						// <guest>". If column 10 is null, the text is just "42".
						mEntityText=(rdr.IsDBNull(10)==true ? mReservationID+"" : mReservationID+rdr.GetString(10));
					}
					else if(mContactID > 0)
					{
						mEntityText=(rdr.IsDBNull(11)==true ? "" : rdr.GetString(11));
					}
					else if(mAccountID > 0)
					{
						mEntityText=(rdr.IsDBNull(12)==true ? "" : rdr.GetString(12));
					}
					else
					{
						mEntityText="";
					}

					mUserCreatedID=(rdr.IsDBNull(13)==true ? -1 : rdr.GetInt32(13));	
				}

				rdr.Close();
				conn.Close();
				return(found);

			}
			catch
			{
				conn.Close();
				return(false);
			}
		}

		/// <summary>
		/// Filters on the Reminded flag and, when pUserID is positive, on that user or notes with
		/// no user. It can also filter on the linked record and on a due date up to today. Returns
		/// null when nothing matches, and throws a wrapped Exception if reading fails.
		/// </summary>
		public static SdlNotes[] loadAll(int pUserID, bool pReminded, bool pDailyReminder, NoteType pNoteType, int pNoteTypeID)
		{
			int i=0;
			string SQL="";
			string SQLWhere="";
			SdlNotes[] myArray=null;

			// Notes with a null UserID are included, so notes without an assigned user appear in
			// every user's list.
			if(pUserID>0)
				SQLWhere=" WHERE (UserID ="+pUserID.ToString()+" OR UserID IS NULL) AND Reminded = "+SdlDB.SQLBoolean(pReminded);
			else
				SQLWhere=" WHERE Reminded = "+SdlDB.SQLBoolean(pReminded);

			// The same SQLWhere string feeds both the row count and the select, so the array size
			// comes from the same filter.
			if (!pNoteType.Equals(NoteType.All))
				NoteTypes(pNoteType, ref SQLWhere, pNoteTypeID);
			
			if(pDailyReminder)
			{
				// Daily-reminder mode keeps only notes due today or earlier. Today's date is bound
				// both to the count here and to the select below.
				SQLWhere += " AND DueDate <= ?";
				i=SdlDB.countRows("SdNotes",DateTime.Now.Date,SQLWhere); 
			}
			else
			{
				i=SdlDB.countRows("SdNotes",SQLWhere); 
			}
			
			// A null return, not an empty array, signals that no notes matched.
			if(i<=0)
				return(null);

			myArray=new SdlNotes[i];

			OleDbConnection conn=SdlDB.newConnection();

			try
			{
				
				SQL = "Select NoteID,Description,UserID,ReservationID,DueDate,(SELECT C.Firstname FROM SdContacts AS C INNER JOIN SdUsers AS U ON C.ContactID = U.ContactID WHERE U.UserID = SdNotes.UserID),(SELECT C.Lastname FROM SdContacts AS C INNER JOIN SdUsers AS U ON C.ContactID = U.ContactID WHERE U.UserID = SdNotes.UserID),Reminded,ContactID,AccountID,' - Room ' + (SELECT Name FROM SdlProducts WHERE ProductID = (SELECT ProductID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)) + ' ' + (SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdNotes.ReservationID)),(SELECT Firstname + ' ' + Lastname FROM SdContacts WHERE ContactID = SdNotes.ContactID),(SELECT Name FROM SdAccounts WHERE AccountID = SdNotes.AccountID),UserCreatedID From SdNotes"+SQLWhere;
				conn.Open();
																	
				OleDbCommand cmd=new OleDbCommand(SQL,conn);
				cmd.CommandType=System.Data.CommandType.Text; 

				if(pDailyReminder)
				{
					// Binds the single ? that the daily-reminder clause added to SQLWhere.
					cmd.Parameters.Add("DueDate",OleDbType.Date).Value=DateTime.Now.Date;
				}

				OleDbDataReader rdr=cmd.ExecuteReader();						
																				
				int idx=0;
																				
				// Maps each row with the same column rules as Load, including the reservation,
				// contact, account order for the entity text.
				while(rdr.Read())
				{																	
					myArray[idx]=new SdlNotes();
					myArray[idx].mNoteID=(rdr.IsDBNull(0)==true ? -1 : rdr.GetInt32(0));
					myArray[idx].mDescription=(rdr.IsDBNull(1)==true ? "" : rdr.GetString(1));
					myArray[idx].mUserID=(rdr.IsDBNull(2)==true ? -1 : rdr.GetInt32(2));
					myArray[idx].mReservationID=(rdr.IsDBNull(3)==true ? -1 : rdr.GetInt32(3));
					myArray[idx].mDueDate=(rdr.GetDateTime(4));
					myArray[idx].mFirstName=(rdr.IsDBNull(5)==true ? "" : rdr.GetString(5));
					myArray[idx].mLastName=(rdr.IsDBNull(6)==true ? "" : rdr.GetString(6));
					myArray[idx].mIsReminded = (!rdr.IsDBNull(7) && rdr.GetBoolean(7));
					myArray[idx].mContactID=(rdr.IsDBNull(8)==true ? -1 : rdr.GetInt32(8));
					myArray[idx].mAccountID=(rdr.IsDBNull(9)==true ? -1 : rdr.GetInt32(9));
					
					if(myArray[idx].mReservationID > 0)
					{
						myArray[idx].mEntityText=(rdr.IsDBNull(10)==true ? myArray[idx].mReservationID + "" : myArray[idx].mReservationID+rdr.GetString(10));
					}
					else if(myArray[idx].mContactID > 0)
					{
						myArray[idx].mEntityText=(rdr.IsDBNull(11)==true ? "" : rdr.GetString(11));
					}
					else if(myArray[idx].mAccountID > 0)
					{
						myArray[idx].mEntityText=(rdr.IsDBNull(12)==true ? "" : rdr.GetString(12));
					}
					else
					{
						myArray[idx].mEntityText="";
					}

					myArray[idx].mUserCreatedID=(rdr.IsDBNull(13)==true ? -1 : rdr.GetInt32(13));	

					idx++;
				}

				rdr.Close();
				conn.Close();

				return myArray;
			}
			catch (Exception err)
			{
				conn.Close();
				throw new Exception("Could not load the notes out of the database...",err);
			}
		}

		/// <summary>
		/// Appends " AND &lt;column&gt; = &lt;id&gt;" for a reservation, contact or company note.
		/// Any other value, including All, leaves the string unchanged. Callers must pass a clause
		/// that already contains WHERE, and the ID is inserted into the SQL as text.
		/// </summary>
		private static void NoteTypes(NoteType pNoteType, ref string pSQLWhere, int pNoteTypeID)
		{
			switch(pNoteType)
			{
				case NoteType.Reservation:
                    pSQLWhere += " AND ReservationID = "+pNoteTypeID;
					break;

				case NoteType.Contact:
					pSQLWhere += " AND ContactID = "+pNoteTypeID;
					break;

				case NoteType.Company:
					pSQLWhere += " AND AccountID = "+pNoteTypeID;
					break;
			}
		}

		/// <summary>
		/// Company notes are matched on the AccountID column.
		/// </summary>
		public enum NoteType{Reservation, Contact, Company, All}
	}
}
