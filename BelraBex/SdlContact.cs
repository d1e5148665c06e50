/*
 * Core contact record. load reads the SdContacts row, the lowest-numbered e-mail address, the
 * details through loadDetails and, unless contact-only, the SdUsers login. save inserts or updates
 * the row, then the e-mail address, then the details. New contacts and addresses get their IDs
 * from SdlSequence before the insert. Each call does all its reads and writes on one IDatabase,
 * and wraps any exception with a message and throws it again. Fields start at -1 or empty, which
 * marks an unsaved contact.
 */
using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
	/// <summary>
	/// A contact (SdContacts): a guest, a supplier's person or, with its SdUsers row, a user of the
	/// system. Its e-mail address is its first SdEmailAddresses row.
	/// </summary>
	public partial class SdlContact
	{
		/// <summary>
		/// Zero or less means not yet stored, and save then inserts.
		/// </summary>
		public int ContactID = -1;
		public int UserID = -1;
		public int TitleID = -1;
		public string Firstname = "";
		public string Lastname = "";
		public bool IsActive = true;
		public bool HaveAccount;
		public string AddressPostalAddress = "";
		public string AddressPostalCity = "";
		public string AddressPostalCode = "";
		public string AddressPostalProv = "";
		public string AddressPostalCntry = "";
		public string TelNumberHome = "";
		public string TelNumberCell = "";
		public string FaxNumberHome = "";
		/// <summary>
		/// Only the first address by EmailAddressID is loaded, and save writes only this one.
		/// </summary>
		public GarletorEmailAddress emailAddress = new GarletorEmailAddress();
		public string LoginName = "";
		public string LoginPassword = "";
		/// <summary>Stored with the user; also set for the session when the user logged on with the super password.</summary>
		public bool IsSuperUser;

		/// <summary>
		/// The order matches reader indexes 0–12 in load and the VALUES list of the insert in save.
		/// </summary>
		private const string cColumns = "ContactID,TitleID,FirstName,LastName,IsActive,AddressPostalAddress,AddressPostalCity,AddressPostalCode,AddressPostalProv,AddressPostalCntry,TelNumberHome,TelNumberCell,FaxNumberHome";

		public SdlContact()
		{
		}

		/// <summary>
		/// Loads the contact; pContactOnly leaves out its user details (SdUsers).
		/// </summary>
		public SdlContact(int pContactID, bool pContactOnly)
		{
			load(pContactID, pContactOnly);
		}

		/// <summary>"Firstname Lastname".</summary>
		public string getDisplayName()
		{
			// Trim drops the spare space: "Ann" with an empty surname gives "Ann", and two empty
			// names give "".
			return (Firstname + " " + Lastname).Trim();
		}

		public static string getNameSurname(int pContactID)
		{
			// A non-positive ID gives "" without touching the database. An unknown ID also gives
			// "", because the new instance keeps its empty names.
			return pContactID > 0 ? new SdlContact(pContactID, true).getDisplayName() : "";
		}

		/// <summary>
		/// False when there is no such contact; the fields are then left blank.
		/// </summary>
		public bool load(int pContactID, bool pContactOnly)
		{
			bool found = false;
			// Identity and address are reset before any check, so a failed load never keeps the
			// previous contact's IDs.
			ContactID = -1;
			UserID = -1;
			emailAddress = new GarletorEmailAddress();
			// A non-positive ID returns false without opening a database.
			if (pContactID <= 0) return false;
			try
			{
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand("SELECT " + cColumns + " FROM SdContacts WHERE ContactID=@ContactID");
					db.AddParameter("@ContactID", DbType.Int32, pContactID, ParameterDirection.Input);
					using (DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							found = true;
							ContactID = db.SQLGetId(dr, 0);
							TitleID = db.SQLGetId(dr, 1);
							Firstname = db.SQLGetString(dr, 2);
							Lastname = db.SQLGetString(dr, 3);
							// A NULL IsActive counts as active.
							IsActive = dr.IsDBNull(4) || db.SQLGetBoolean(dr, 4);
							AddressPostalAddress = db.SQLGetString(dr, 5);
							AddressPostalCity = db.SQLGetString(dr, 6);
							AddressPostalCode = db.SQLGetString(dr, 7);
							AddressPostalProv = db.SQLGetString(dr, 8);
							AddressPostalCntry = db.SQLGetString(dr, 9);
							TelNumberHome = db.SQLGetString(dr, 10);
							TelNumberCell = db.SQLGetString(dr, 11);
							FaxNumberHome = db.SQLGetString(dr, 12);
						}
					}
					// Returning inside the using block still disposes the database.
					if (!found) return false;
					db.CreateCommand("SELECT TOP 1 EmailAddressID,EmailAddress FROM SdEmailAddresses WHERE ContactID=@ContactID ORDER BY EmailAddressID");
					db.AddParameter("@ContactID", DbType.Int32, pContactID, ParameterDirection.Input);
					using (DbDataReader dr = db.ExecuteReader())
					{
						// ContactID is set even when there is no address, so an address added
						// later is saved under this contact.
						emailAddress.ContactID = ContactID;
						if (dr.Read())
						{
							emailAddress.EmailAddressID = db.SQLGetId(dr, 0);
							emailAddress.EmailAddress = db.SQLGetString(dr, 1);
						}
					}
					// Reads the details on the same connection. When not contact-only, it also
					// reads the SdUsers venue and nickname columns.
					loadDetails(db, pContactOnly);
					if (pContactOnly) return true;
					db.CreateCommand("SELECT UserID,LoginName,LoginPassword,IsActive FROM SdUsers WHERE ContactID=@ContactID");
					db.AddParameter("@ContactID", DbType.Int32, pContactID, ParameterDirection.Input);
					using (DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							UserID = db.SQLGetId(dr, 0);
							LoginName = db.SQLGetString(dr, 1);
							LoginPassword = db.SQLGetString(dr, 2);
							// When a user row exists, its IsActive replaces the contact's value.
							IsActive = dr.IsDBNull(3) || db.SQLGetBoolean(dr, 3);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The original exception is kept as the inner exception.
				throw new Exception("Could not load the contact", ex);
			}
			return found;
		}

		/// <summary>
		/// Inserts a new contact (giving it its ContactID) or updates this one, with its e-mail
		/// address.
		/// </summary>
		public bool save()
		{
			try
			{
				bool isNew = ContactID <= 0;
				// The ID is taken from the sequence before the insert, so the INSERT names
				// ContactID explicitly.
				if (isNew) ContactID = SdlSequence.GetNextValue("SdContacts");
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(isNew
						? "INSERT INTO SdContacts (" + cColumns + ") VALUES (@ContactID,@TitleID,@FirstName,@LastName,@IsActive,@AddressPostalAddress,@AddressPostalCity,@AddressPostalCode,@AddressPostalProv,@AddressPostalCntry,@TelNumberHome,@TelNumberCell,@FaxNumberHome)"
						: "UPDATE SdContacts SET TitleID=@TitleID,FirstName=@FirstName,LastName=@LastName,IsActive=@IsActive,AddressPostalAddress=@AddressPostalAddress,AddressPostalCity=@AddressPostalCity,AddressPostalCode=@AddressPostalCode,AddressPostalProv=@AddressPostalProv,AddressPostalCntry=@AddressPostalCntry,TelNumberHome=@TelNumberHome,TelNumberCell=@TelNumberCell,FaxNumberHome=@FaxNumberHome WHERE ContactID=@ContactID");
					db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
					// A TitleID of zero or less is stored as NULL.
					db.AddParameter("@TitleID", DbType.Int32, TitleID > 0 ? (object)TitleID : DBNull.Value, ParameterDirection.Input);
					db.AddParameter("@IsActive", DbType.Boolean, IsActive, ParameterDirection.Input);
					string[] names = { "FirstName", "LastName", "AddressPostalAddress", "AddressPostalCity", "AddressPostalCode", "AddressPostalProv", "AddressPostalCntry", "TelNumberHome", "TelNumberCell", "FaxNumberHome" };
					string[] values = { Firstname, Lastname, AddressPostalAddress, AddressPostalCity, AddressPostalCode, AddressPostalProv, AddressPostalCntry, TelNumberHome, TelNumberCell, FaxNumberHome };
					for (int i = 0; i < names.Length; i++)
						db.AddParameter("@" + names[i], DbType.String, values[i] ?? "", ParameterDirection.Input);
					db.ExecuteNonQuery();

					// The address is written only when it is non-empty. Clearing it leaves the
					// stored row unchanged.
					if (emailAddress != null && !string.IsNullOrEmpty(emailAddress.EmailAddress))
					{
						bool newAddress = emailAddress.EmailAddressID <= 0;
						if (newAddress) emailAddress.EmailAddressID = SdlSequence.GetNextValue("SdEmailAddresses");
						emailAddress.ContactID = ContactID;
						db.CreateCommand(newAddress
							? "INSERT INTO SdEmailAddresses (EmailAddressID,ContactID,EmailAddress) VALUES (@EmailAddressID,@ContactID,@EmailAddress)"
							: "UPDATE SdEmailAddresses SET ContactID=@ContactID,EmailAddress=@EmailAddress WHERE EmailAddressID=@EmailAddressID");
						db.AddParameter("@EmailAddressID", DbType.Int32, emailAddress.EmailAddressID, ParameterDirection.Input);
						db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
						db.AddParameter("@EmailAddress", DbType.String, emailAddress.EmailAddress, ParameterDirection.Input);
						db.ExecuteNonQuery();
					}
					// Runs last, because saveDetails only updates SdContacts and needs the row
					// inserted above.
					saveDetails(db);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not save the contact", ex);
			}
			// Returns true whenever no exception was thrown; failures surface only as exceptions.
			return true;
		}
	}
}
