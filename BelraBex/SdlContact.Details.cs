/*
 * Loads and saves the contact details kept outside the core columns. loadDetails reads SdContacts'
 * extra columns and, unless the load is contact-only, the user columns of SdUsers. saveDetails
 * saves the card, updates those SdContacts columns, and inserts or updates the SdUsers row when
 * there is a login name. Both work on the IDatabase that load and save in SdlContact.cs open, and
 * they run after the core row has been read or written. IDs of zero or less mean "none" and are
 * stored as NULL through idOrNull. The known flags decide whether the two dates are stored or left
 * NULL.
 */
using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
	/// <summary>
	/// The rest of a contact's details, as the LorreRex converter (JalriTro) fills them in: type, country, home
	/// address, comment, birth and anniversary dates, identity number, work telephone, car registrations and
	/// credit card (SdContacts, SdCCards); and for a user, a contact with a login name, its SdUsers row with
	/// venue, last venue, nickname and super user flag.
	/// </summary>
	public partial class SdlContact
	{
		/// <summary>
		/// -1 means no type or country; saveDetails writes it as NULL.
		/// </summary>
		public int ContactTypeID = -1;
		public int CountryID = -1;
		public string AddressHomeAddress = "";
		public string Comment = "";
		public string IDNo = "";
		public string TelNumberWork = "";
		public string CarRegistration1 = "";
		public string CarRegistration2 = "";
		/// <summary>Stored only when birthDateKnown.</summary>
		public DateTime Birthdate = DateTime.Today;
		/// <summary>
		/// Set by loadDetails from whether BirthDate is NULL. While it is false, Birthdate is only
		/// a placeholder of today's date.
		/// </summary>
		public bool birthDateKnown;
		/// <summary>Stored only when anniversaryKnown.</summary>
		public DateTime anniversary = DateTime.Today;
		public bool anniversaryKnown;
		/// <summary>Saved with the contact when it has a card number.</summary>
		public GarletorCCardAccount CCard = new GarletorCCardAccount();
		/// <summary>
		/// Read from SdUsers only when the load is not contact-only. Written only when the contact
		/// has a login name.
		/// </summary>
		public int VenueID = -1;
		public int LastVenueID = -1;
		public string Nickname = "";

		/// <summary>
		/// Blanks every detail, for the next new contact.
		/// </summary>
		public void initNew()
		{
			// Also resets the core fields declared with SdlContact. ContactID -1 makes the next
			// save insert a contact, and UserID -1 makes saveDetails insert a new SdUsers row.
			ContactID = UserID = TitleID = ContactTypeID = CountryID = VenueID = LastVenueID = -1;
			Firstname = Lastname = AddressPostalAddress = AddressPostalCity = AddressPostalCode = AddressPostalProv = AddressPostalCntry = "";
			TelNumberHome = TelNumberCell = TelNumberWork = FaxNumberHome = AddressHomeAddress = Comment = IDNo = "";
			CarRegistration1 = CarRegistration2 = LoginName = LoginPassword = Nickname = "";
			IsActive = true;
			HaveAccount = IsSuperUser = birthDateKnown = anniversaryKnown = false;
			Birthdate = anniversary = DateTime.Today;
			// New objects, so the next contact shares no e-mail or card object with the one before
			// it.
			emailAddress = new GarletorEmailAddress();
			CCard = new GarletorCCardAccount();
		}

		/// <summary>
		/// The order fixes the reader indexes in loadDetails: 8 is BirthDate, 9 is AnniversaryDate
		/// and 10 is CCardID. Changing the order means changing those indexes too.
		/// </summary>
		private const string cDetailColumns = "ContactTypeID,CountryID,AddressHomeAddress,Comment,IdentityNumber,TellWork,CarReg,CarRegistration2,BirthDate,AnniversaryDate,CCardID";
		private const string cUserColumns = "IsSuperUser,VenueID,LastVenueID,Nickname";

		private void loadDetails(IDatabase db, bool pContactOnly)
		{
			// Stays -1 when there is no row, and the card object is then built from -1.
			int cardID = -1;
			db.CreateCommand("SELECT " + cDetailColumns + " FROM SdContacts WHERE ContactID=@ContactID");
			db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
			using (DbDataReader dr = db.ExecuteReader())
			{
				if (dr.Read())
				{
					ContactTypeID = db.SQLGetId(dr, 0);
					CountryID = db.SQLGetId(dr, 1);
					AddressHomeAddress = db.SQLGetString(dr, 2);
					Comment = db.SQLGetString(dr, 3);
					IDNo = db.SQLGetString(dr, 4);
					TelNumberWork = db.SQLGetString(dr, 5);
					CarRegistration1 = db.SQLGetString(dr, 6);
					CarRegistration2 = db.SQLGetString(dr, 7);
					// A NULL date clears the flag and puts today's date in its place, so the value
					// read back is never MinValue.
					birthDateKnown = !dr.IsDBNull(8);
					Birthdate = birthDateKnown ? db.SQLGetDateTime(dr, 8) : DateTime.Today;
					anniversaryKnown = !dr.IsDBNull(9);
					anniversary = anniversaryKnown ? db.SQLGetDateTime(dr, 9) : DateTime.Today;
					cardID = db.SQLGetId(dr, 10);
				}
			}
			CCard = new GarletorCCardAccount(cardID);
			// A contact-only load stops here, so the user fields keep whatever values they already
			// held.
			if (pContactOnly) return;
			db.CreateCommand("SELECT " + cUserColumns + " FROM SdUsers WHERE ContactID=@ContactID");
			db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
			using (DbDataReader dr = db.ExecuteReader())
			{
				if (dr.Read())
				{
					// A NULL flag reads as false here, whereas a NULL IsActive reads as true.
					IsSuperUser = !dr.IsDBNull(0) && db.SQLGetBoolean(dr, 0);
					VenueID = db.SQLGetId(dr, 1);
					LastVenueID = db.SQLGetId(dr, 2);
					Nickname = db.SQLGetString(dr, 3);
				}
			}
		}

		private void saveDetails(IDatabase db)
		{
			// The card is saved before the UPDATE reads CCard.CCardID. A card without a number is
			// not saved, but its ID is still written if positive.
			if (CCard != null && !string.IsNullOrEmpty(CCard.CardNumber)) CCard.save();
			// Only an UPDATE, so the SdContacts row must already exist; save inserts it before
			// calling this.
			db.CreateCommand("UPDATE SdContacts SET ContactTypeID=@ContactTypeID,CountryID=@CountryID,AddressHomeAddress=@AddressHomeAddress,Comment=@Comment,IdentityNumber=@IdentityNumber,TellWork=@TellWork,CarReg=@CarReg,CarRegistration2=@CarRegistration2,BirthDate=@Birthdate,AnniversaryDate=@Anniversary,CCardID=@CCardID WHERE ContactID=@ContactID");
			db.AddParameter("@ContactTypeID", DbType.Int32, idOrNull(ContactTypeID), ParameterDirection.Input);
			db.AddParameter("@CountryID", DbType.Int32, idOrNull(CountryID), ParameterDirection.Input);
			// Names and values pair by position. Null strings are stored as empty strings.
			string[] names = { "AddressHomeAddress", "Comment", "IdentityNumber", "TellWork", "CarReg", "CarRegistration2" };
			string[] values = { AddressHomeAddress, Comment, IDNo, TelNumberWork, CarRegistration1, CarRegistration2 };
			for (int i = 0; i < names.Length; i++)
				db.AddParameter("@" + names[i], DbType.String, values[i] ?? "", ParameterDirection.Input);
			db.AddParameter("@Birthdate", DbType.DateTime, birthDateKnown ? (object)Birthdate : DBNull.Value, ParameterDirection.Input);
			db.AddParameter("@Anniversary", DbType.DateTime, anniversaryKnown ? (object)anniversary : DBNull.Value, ParameterDirection.Input);
			db.AddParameter("@CCardID", DbType.Int32, idOrNull(CCard == null ? -1 : CCard.CCardID), ParameterDirection.Input);
			db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
			db.ExecuteNonQuery();

			// Without a login name no SdUsers row is written, and an existing one is left as it
			// is.
			if (string.IsNullOrEmpty(LoginName)) return;
			// A new user takes its UserID from the database identity through SCOPE_IDENTITY (SQL
			// Server). Contacts instead get their IDs from SdlSequence.
			bool isNew = UserID <= 0;
			db.CreateCommand(isNew
				? "INSERT INTO SdUsers (ContactID,Firstname,Lastname,LoginName,LoginPassword,IsActive," + cUserColumns + ") VALUES (@ContactID,@Firstname,@Lastname,@LoginName,@LoginPassword,@IsActive,@IsSuperUser,@VenueID,@LastVenueID,@Nickname); SELECT CAST(SCOPE_IDENTITY() AS int)"
				: "UPDATE SdUsers SET ContactID=@ContactID,Firstname=@Firstname,Lastname=@Lastname,LoginName=@LoginName,LoginPassword=@LoginPassword,IsActive=@IsActive,IsSuperUser=@IsSuperUser,VenueID=@VenueID,LastVenueID=@LastVenueID,Nickname=@Nickname WHERE UserID=@UserID");
			db.AddParameter("@ContactID", DbType.Int32, ContactID, ParameterDirection.Input);
			db.AddParameter("@Firstname", DbType.String, Firstname ?? "", ParameterDirection.Input);
			db.AddParameter("@Lastname", DbType.String, Lastname ?? "", ParameterDirection.Input);
			db.AddParameter("@LoginName", DbType.String, LoginName, ParameterDirection.Input);
			db.AddParameter("@LoginPassword", DbType.String, LoginPassword ?? "", ParameterDirection.Input);
			db.AddParameter("@IsActive", DbType.Boolean, IsActive, ParameterDirection.Input);
			db.AddParameter("@IsSuperUser", DbType.Boolean, IsSuperUser, ParameterDirection.Input);
			db.AddParameter("@VenueID", DbType.Int32, idOrNull(VenueID), ParameterDirection.Input);
			db.AddParameter("@LastVenueID", DbType.Int32, idOrNull(LastVenueID), ParameterDirection.Input);
			db.AddParameter("@Nickname", DbType.String, Nickname ?? "", ParameterDirection.Input);
			if (isNew)
				UserID = Convert.ToInt32(db.ExecuteScalar());
			else
			{
				// Added only for the update, because the insert statement has no @UserID.
				db.AddParameter("@UserID", DbType.Int32, UserID, ParameterDirection.Input);
				db.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Example: idOrNull(5) gives 5, while idOrNull(0) and idOrNull(-1) give DBNull.Value.
		/// </summary>
		private static object idOrNull(int pID)
		{
			return pID > 0 ? (object)pID : DBNull.Value;
		}
	}
}
