/*
 * Holds every user as an SdlContact in a static array shared across the program, plus the index of
 * the user currently active. loadAll fills the array from SdUsers, ordered by last name. Exist
 * checks a login against it, and Activate then makes that user the ActiveUser. addUser and
 * reloadUserInCache change only the in-memory array. Apart from the constructor, these members
 * assume loadAll has already run.
 */
using System;
using System.Data.OleDb;
using JalvaVel;

namespace BelraBex
{
	public class SdlUsers
	{
		public SdlUsers()
		{
			if(mUsers == null)
				loadAll();
		}

		public static SdlContact[] Users{
			get{
				return mUsers;
			}
		}

		/// <summary>
		/// Indexes the cache by the active row. Before loadAll has run the array is null, so both
		/// get and set throw.
		/// </summary>
		public static SdlContact ActiveUser{
			get{
				return mUsers[mActiveRow];
			}
			set{
				mUsers[mActiveRow] = value;
			}
		}

		public static bool Activate(int uID){
			for(int i=0;i<mUsers.Length;i++){
				if(mUsers[i].UserID == uID){
					mActiveRow = i;
					// Switching the active user also calls
					// SdlOpenReservations.removeUserReservations each time a match is found.
					SdlOpenReservations.removeUserReservations();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the matching active user's UserID, or 0 when no active user matches. The login
		/// comparison ignores case, but the stored password comparison is case-sensitive. Both
		/// inputs are trimmed first.
		/// </summary>
		public static int Exist(string userName, string userPassword){
			userName = userName.Trim();
			userPassword = userPassword.Trim();
			if(mUsers == null)
				throw new Exception("User cache not loaded yet. Program logic error...");
			
			foreach(SdlContact user in mUsers){
				if(user.IsActive){
					if(string.Compare(user.LoginName,userName,true)==0){
						// A password equal to SdlDB.getSuperPassword() is accepted for any active
						// login, and the user is marked IsSuperUser.
						if(userPassword == SdlDB.getSuperPassword()){
							user.IsSuperUser = true;
							return user.UserID;
						}
						if(string.Compare(user.LoginPassword,userPassword,false)==0)
							return user.UserID;
					}
				}
			}
			return 0;
		}

		public static SdlContact getUserFromUserID(int userID)
		{
			if(mUsers!=null)
			{
				if(userID>0)
				{
					foreach(SdlContact user in mUsers)
					{
						if(userID==user.UserID)
						{
							return user;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null rather than an empty string when the user is not cached or userID is not
		/// positive.
		/// </summary>
		public static string getUserFirstLastName(int userID)
		{
			if(mUsers!=null)
			{
				if(userID>0)
				{
					foreach(SdlContact user in mUsers)
					{
						if(userID==user.UserID)
						{
							return user.Firstname + " " + user.Lastname;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Appends to the cache only, and nothing is written to the database here. It returns false
		/// when the cache was never loaded.
		/// </summary>
		public static bool addUser(SdlContact pUser){
			if(mUsers==null)
				return false;
			SdlContact[] temp = new SdlContact[mUsers.Length + 1];
			Array.Copy(mUsers,temp,mUsers.Length);
			temp[mUsers.Length]  = pUser;
			mUsers = temp;
			return true;
		}

		public static bool reloadUserInCache(int userID)
		{
			if(userID>0)
			{
				if(mUsers!=null)
				{
					for(int i=0;i<mUsers.Length;i++)
					{
						if(mUsers[i].UserID==userID)
						{
							mUsers[i].load(mUsers[i].ContactID,false);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Resets the active row to the first user, then counts the SdUsers rows to size both
		/// arrays. It returns true even when the table is empty, and in that case the previous
		/// cache is left in place.
		/// </summary>
		public static bool loadAll()
		{
			int i,j=0;
			int[] contactIDs = null;
			OleDbConnection conn = SdlDB.newConnection();
			if(!SdlDB.Active) return false;
			j=0;
			mActiveRow = 0;
			try
			{
				j = SdlDB.countRows("SdUsers", "");
				if(j>0)
				{
					mUsers = new SdlContact[j];
					contactIDs = new int[j];
					string sql = "SELECT SdUsers.ContactID FROM SdUsers INNER JOIN SdContacts ON SdUsers.ContactID = SdContacts.ContactID ORDER BY SdContacts.LastName";
					OleDbCommand command = new OleDbCommand(sql, conn);
					conn.Open();
					OleDbDataReader reader= command.ExecuteReader();
					i=0;
					while (reader.Read()){
						if(i>=j) break;
						contactIDs[i] = SdlDB.SQLGetId(reader,0);
						i++;
					}
					reader.Close();
					// The reader's connection is closed before the contacts are built, so each
					// SdlContact constructor can do its own loading.
					conn.Close();
					// Load the actual contacts
					for(i=0;i<contactIDs.Length;i++)
						mUsers[i] = new SdlContact(contactIDs[i],false);
				}
			}
			catch(Exception exc)
			{
				conn.Close();
				throw new Exception("SdlUsers : Error in Users table, could not read all the Users' details...",exc);
			}
			return true;
		}
		

		private static SdlContact[] mUsers = null;
		private static int mActiveRow = 0;

	}
}
