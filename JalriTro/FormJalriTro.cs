/*
 * Converts a LorreRex SQL Server database into the target system's tables through one Windows
 * form. Clicking Install tests the source connection and the serial, then runs a fixed chain of
 * steps. The chain cleans the target database, creates the venue with its bank, card and account
 * records and a first user, and adds tax and levy records. It then seeds the invoice number and
 * creates product types with zero rates, products, employees, reservations with their contacts,
 * and other contacts, finishing with the update and reindex procedures. Each import step opens the
 * shared source connection, walks one reader, saves through reused domain objects and closes the
 * connection again. Later steps match names against lists that earlier steps reload, so the order
 * of the chain matters.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using BelraBex;
using JalvaVel;
using TorbeTec;
// The older names of the classes this converter was written against.
using SdlBankAccount = BelraBex.GarletorBankAccount;
using SdlCCardAccount = BelraBex.GarletorCCardAccount;
using SdlLookupElement = BelraBex.GarletorLookupElement;

namespace JalriTro
{
	/// <summary>
	/// Summary description for FormJalriTro.
	/// </summary>
	public class FormJalriTro : System.Windows.Forms.Form
	{
		/// <summary>
		/// Venue ID parsed from the Venue ID box on Install; it is stamped on the venue, tax, levy,
		/// rate, product type, product and employee records.
		/// </summary>
		int mVenueID;
		/// <summary>
		/// Rebuilt before doVenue and again after it, once the static venue list has been cleared.
		/// </summary>
		BrameviaProject mProject = null;
		static SdlResources mResources = null;
		/// <summary>
		/// Serial helper used twice: to accept or reject the serial before any change is made, and
		/// in doVenue to decode the licence flags stored on the venue.
		/// </summary>
		SdlSerial mEncrypt = null;

		//private data members
		private System.Windows.Forms.GroupBox groupBoxLorreRex;
		private System.Windows.Forms.TextBox textBoxTSDB;
		private System.Windows.Forms.TextBox textBoxTSServer;
		private System.Windows.Forms.Label labelTSServer;
		private System.Windows.Forms.Label labelTSDB;
		private System.Windows.Forms.Button buttonInstall;
		private System.Windows.Forms.GroupBox groupBoxVenue;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxLOnumber;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxSerial;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxVenueName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox InvoiceTextBox;
		private System.Windows.Forms.Label InvoiceLabel;
		private System.Windows.Forms.RichTextBox richTextBox;
		/// <summary>
		/// Source LorreRex connection built by setConnection. Each import method opens it around
		/// its own reader and closes it on success and on failure, so only one reader is ever open
		/// on it.
		/// </summary>
		private System.Data.OleDb.OleDbConnection	mConnection = null;
		private System.ComponentModel.IContainer components = null;

		public FormJalriTro()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// mResources is static, so every new form replaces the shared instance.
			mResources = new SdlResources();
			mEncrypt = new SdlSerial();
			
			// Registers the three venue boxes with SulValidateText, passing a length and a
			// character set. Name and serial get 50 and the listed letters and punctuation; the
			// Venue ID box gets 5 and digits only.
			SulValidateText.initialise(textBoxVenueName,50,	"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",false);
			SulValidateText.initialise(textBoxSerial,50,	"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",false);
			SulValidateText.initialise(textBoxLOnumber,5,	"0-9",false);
		}
		#region User Interfaces

		/// <summary>
		/// Convert the LorreRex database
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonInstall_Click(object sender, System.EventArgs e)
		{
			// The log is emptied at the start of each attempt, so a retry after an error starts
			// with a clean log.
			richTextBox.Text = "";
			// Both checks return before doEnable(false), so a bad server name or serial leaves the
			// form usable for correction.
			if (setConnection()==false)
				return;
			if (mEncrypt.checkSerial(textBoxSerial.Text.Trim(),
				textBoxVenueName.Text.Trim(),
				0)==false)
				return;

			doEnable(false);
			try
			{
				// Convert.ToInt32 throws on empty or non-numeric text; the catch below reports
				// that and re-enables the form before anything is written.
				mVenueID = Convert.ToInt32(textBoxLOnumber.Text.Trim());
				// Cleaning runs before any save because it resets target tables and may drop
				// indexes; the closing doMetaUpdate(true) reindexes.
				doCleanDB();   
				mProject = new BrameviaProject();

				doVenue();
				
				// Runs only after doVenue has saved the venue; later steps read
				// SdlVenues.ActiveVenue.
				SdlVenues.mVenues = null;
				mProject = new BrameviaProject();
				
				doSystemInfo();
				doInvoice();
				// Product types come before rooms because doRooms matches unit type names against
				// the list reloaded here. Rooms and employees come before reservations, which map
				// unit numbers to products and receptionist logins to users.
				doRoomTypesAndRates();
				doRooms();
				doEmployees();
				
				doReservations();	
			
				doNonResContacts();

				doMetaUpdate(true);
				
			}
			catch (Exception x)
			{
				// Every step wraps its error as "Could not convert data" with the cause as
				// InnerException, so the inner message is the one worth showing. doInvoice's
				// number parse happens outside its try and arrives unwrapped.
				if (x.InnerException == null)
					MessageBox.Show(this,x.Message, "ERROR");
				else
					MessageBox.Show(this,x.InnerException.Message, "ERROR"); 
				updateText("Error converting LorreRex !");
				doEnable(true);
				// Records saved by the steps that already finished stay in the target database;
				// only the server launch and exit are skipped.
				return;
			}

			updateText("LorreRex converted successfully !");
			System.Windows.Forms.MessageBox.Show(this,"LorreRex converted successfully, Lordalia server will now start.", "Success !",MessageBoxButtons.OK,MessageBoxIcon.Information);
			doEnable(true);
			// The server executable is started by relative name, so it is resolved from the
			// current directory; the converter then exits.
			System.Diagnostics.Process.Start("ShServer.exe");
			Application.Exit();
		}

		/// <summary>
		/// Convert all non-reservation contacts
		/// </summary>
		private void doNonResContacts()
		{
			string	myPhone;
			// One contact object serves every row; initNew is called at the top of each row and
			// ContactID is set to -1 just before the save.
			SdlContact	myContact = new SdlContact(-1,false);
			
			try
			{
				mConnection.Open();

				//Contact
				//Title,FirstName,LastName,Address,City,State,Zip,Country,EMail,Phone1,
				//Birthdate,Anniversary
				string sqlString = "SELECT " +
					"Title," +
					"FirstName," +
					"LastName," +
					"Address," +
					"City," +
					"State," +
					"Zip," +
					"Country," +
					"EMail," +
					"Phone1,"+
					"Birthdate,"+
					"Anniversary"+
					" FROM Contacts";
			
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
			
				updateText("Loading non-reservation contacts");
				while (reader.Read())
				{
					myContact.initNew();
					// Dots are removed and the comparison is trimmed and case-insensitive, so
					// "Mr." matches a lookup named "MR". With no match, TitleID stays as initNew
					// left it.
					string title = reader.IsDBNull(0) ? "" : reader.GetString(0);
					title = title.Replace(".","");
					foreach(SdlLookupElement lookupElement in BrameviaProject.cache.LuTitles.list)
					{
						if (lookupElement.name.ToUpper().Trim() == title.ToUpper().Trim())
						{
							myContact.TitleID =  lookupElement.ID;
							break;
						}
					}
					myContact.Firstname = reader.IsDBNull(1) ? "" : doReplace(reader.GetString(1));
					myContact.Lastname = reader.IsDBNull(2) ? "" : doReplace(reader.GetString(2));

					// Address, City, State, Zip and Country are joined with CRLF, and null parts
					// are skipped. For example, a null Address with City "Durban" gives
					// "\r\nDurban", starting with a line break.
					string homeAddress = reader.IsDBNull(3) ? "" : doReplace(reader.GetString(3));
					homeAddress += reader.IsDBNull(4) ? "" : "\r\n" + doReplace(reader.GetString(4));
					homeAddress += reader.IsDBNull(5) ? "" : "\r\n" + doReplace(reader.GetString(5));
					homeAddress += reader.IsDBNull(6) ? "" : "\r\n" + doReplace(reader.GetString(6));
					homeAddress += reader.IsDBNull(7) ? "" : "\r\n" + doReplace(reader.GetString(7));
					myContact.AddressHomeAddress = homeAddress;
					
					myContact.emailAddress.EmailAddress = reader.IsDBNull(8) ? "" : doReplace(reader.GetString(8));
					myPhone = reader.IsDBNull(9) ? "" : doReplace(reader.GetString(9));
					// A number longer than the SdTelNos.Number column is kept in Comment instead
					// of the phone field, so it is never cut short.
					if (myPhone.Length > VelreNix.Tables.DBColumnLength("SdTelNos","Number"))
					{
						myContact.Comment = myContact.Comment + myPhone + "\n";
					}
					else
					{
						myContact.TelNumberHome = myPhone;
					}
					// A null date becomes today, and the matching Known flag records that the
					// value was absent.
					myContact.Birthdate = reader.IsDBNull(10) ? DateTime.Today : reader.GetDateTime(10);
					myContact.birthDateKnown = !reader.IsDBNull(10);
					myContact.anniversary = reader.IsDBNull(11) ? DateTime.Today : reader.GetDateTime(11);
					myContact.anniversaryKnown = !reader.IsDBNull(11);
					myContact.ContactID = -1;
					myContact.save();
				}
			
				reader.Close();
				mConnection.Close();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Convert all reservations and link them to the right contacts
		/// </summary>
		private void doReservations()
		{
			int		myResID;
			string	myCell;
			string	myHome;
			string	myWork;
			string	myFax;
			string	myExp;

			SdlContact	myContact = new SdlContact(-1,false);
			// The reservation is bound to SdlVenues.ActiveVenue and reused for every row;
			// initialise is called at the top of each new row.
			BrameviaReservation myRes = new BrameviaReservation(SdlVenues.ActiveVenue);

			try
			{
				mConnection.Open();

				//Reservation
				//ReservationID, Type of Reservation, Arrival Date, Departure Date, Arrival Time, Departure Time, Adult, Child,GuestHistoryID,Title,Initial,Name,Surname,ID,Postal Address 2,Postal Address 3,Postal Address 4,Cell,Tel Work,Tel Home,Fax,Email,Credit Card,Expire,Unit Number,Receptionist,[Travel Agent],Date,Comments
				string sqlString = "SELECT DISTINCT(ReservationID),"+
					"[Type of Reservation],"+
					"[Arrival Date],"+
					"[Departure Date],"+
					"[Arrival Time],"+
					"[Departure Time],"+
					"Adult,"+
					"Child,"+
					"GuestHistoryID,"+
					"Title,"+
					"Initial,"+
					"Name,"+
					"Surname,"+
					"ID,"+
					"[Postal Address 2],"+
					"[Postal Address 3],"+
					"[Postal Address 4],"+
					"Cell,"+
					"[Tel Work],"+
					"[Tel Home],"+
					"Fax,"+
					"Email,"+
					"[Credit Card],"+
					"Expire,"+
					"[Unit Number],"+
					"Receptionist,"+
					"[Travel Agent],"+
					"Date,"+
					"Comments," +
					"(SELECT TOP 1 Description FROM ReservationNotes WHERE [Reservation ID] = Reservations.ReservationID),"+
					"Vehicle,Trailer,[Booked In],[Booked Out],[Postal Address 1]" +
					" FROM Reservations WHERE [Arrival Date] IS NOT NULL AND [Departure Date] IS NOT NULL";
			
				// Reader indexes below follow the select list. 0–28 are the listed Reservations
				// columns, 29 is one ReservationNotes description, 30–33 are Vehicle, Trailer,
				// Booked In and Booked Out, and 34 is Postal Address 1.
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
			
				updateText("Loading Reservations and Contacts");
				while (reader.Read())
				{
					// A null source ID becomes 0.
					myResID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
					// A row is skipped when its source ReservationID already appears in
					// SdReservations; the saved reservation itself gets ID -1 further down.
					if (SdlDB.rowsExist("SdReservations", "ReservationID", "WHERE ReservationID=" + myResID.ToString()) == false)
					{
						myContact.initNew();
						myRes.initialise();
						myRes.ReservationID = myResID;
						// No IsDBNull check is needed here because the WHERE clause excludes null
						// arrival and departure dates. checkDate swaps any year before 1990 for
						// the current time.
						myRes.DateArrival = checkDate(reader.GetDateTime(2));
						myRes.DateDeparture = checkDate(reader.GetDateTime(3));
						// Only hours and minutes are kept, so 14:30:15 becomes "14:30".
						myRes.ETA = reader.IsDBNull(4) ? "" : doReplace(reader.GetDateTime(4).ToString("HH:mm"));
						myRes.ETD = reader.IsDBNull(5) ? "" : doReplace(reader.GetDateTime(5).ToString("HH:mm"));
						
						try
						{
							// Read with GetString and converted to Int16. Any failure, such as a
							// non-text column, "2a", or a value above 32767, gives 0 instead of
							// aborting the row.
							myRes.Adults = reader.IsDBNull(6) ? (short)0 : System.Convert.ToInt16(reader.GetString(6));
						}
						catch
						{
							myRes.Adults = (short)0;	
						}
						
						try
						{
							myRes.Child1 = reader.IsDBNull(7) ? (short)0 : System.Convert.ToInt16(reader.GetString(7));
						}
						catch
						{
							myRes.Child1 = (short)0;
						}
						//ignore GuestHistoryID

						//title
						string title = reader.IsDBNull(9) ? "" : reader.GetString(9);
						title = title.Replace(".","");
						foreach(SdlLookupElement lookupElement in BrameviaProject.cache.LuTitles.list)
						{
							if (lookupElement.name.ToUpper().Trim() == title.ToUpper().Trim())
							{
								myContact.TitleID =  lookupElement.ID;
								break;
							}
						}

						//names
						string firstName = reader.IsDBNull(10) ? "" : doReplace(reader.GetString(10));
						// Index 10 is Initial and 11 is Name. Firstname becomes "Initial Name"
						// when both are present, for example "J" and "Peter" give "J Peter", or
						// whichever one exists. Surname goes to Lastname.
						string surName = reader.IsDBNull(11) ? "" : doReplace(reader.GetString(11));

						if (firstName != "" && surName != "")
							myContact.Firstname = firstName + " " + surName;
						else if (firstName != "" && surName == "")
							myContact.Firstname = firstName;
						else if (firstName == "" && surName != "")
							myContact.Firstname = surName;

						myContact.Lastname = reader.IsDBNull(12) ? "" : doReplace(reader.GetString(12));
						myContact.IDNo = reader.IsDBNull(13) ? "" : doReplace(reader.GetString(13));

						//Postal Address
						string myAddress = reader.IsDBNull(34) ? "" : doReplace(reader.GetString(34));
						myAddress += reader.IsDBNull(14) ? "" : "\r\n" + doReplace(reader.GetString(14));
						myAddress += reader.IsDBNull(15) ? "" : "\r\n" + doReplace(reader.GetString(15));
						myAddress += reader.IsDBNull(16) ? "" : "\r\n" + doReplace(reader.GetString(16));
						myContact.AddressPostalAddress = myAddress;

						//Telephones
						myCell = reader.IsDBNull(17) ? "" : doReplace(reader.GetString(17));				//Cell
						myWork = reader.IsDBNull(18) ? "" : doReplace(reader.GetString(18));				//Tel Work
						myHome = reader.IsDBNull(19) ? "" : doReplace(reader.GetString(19));				//Tel Home
						myFax = reader.IsDBNull(20) ? "" : doReplace(reader.GetString(20));				//Fax

						// Each number longer than the SdTelNos.Number column goes into Comment
						// with a CRLF. The fax, added last, gets no trailing CRLF.
						if (myCell.Length > VelreNix.Tables.DBColumnLength("SdTelNos","Number"))
							myContact.Comment = myContact.Comment + myCell+"\r\n";
						else
							myContact.TelNumberCell = myCell;


						if (myHome.Length > VelreNix.Tables.DBColumnLength("SdTelNos","Number"))
							myContact.Comment = myContact.Comment + myHome+"\r\n";
						else
							myContact.TelNumberHome = myHome;

						if (myWork.Length > VelreNix.Tables.DBColumnLength("SdTelNos","Number"))
							myContact.Comment = myContact.Comment + myWork+"\r\n";
						else
							myContact.TelNumberWork = myWork;

						if (myFax.Length > VelreNix.Tables.DBColumnLength("SdTelNos","Number"))
							myContact.Comment = myContact.Comment + myFax;
						else
							myContact.FaxNumberHome = myFax;
												
						myContact.emailAddress.EmailAddress = reader.IsDBNull(21) ? "" : doReplace(reader.GetString(21));
						
						myContact.CCard.CardNumber = reader.IsDBNull(22) ? "" : doReplace(reader.GetString(22));
						myExp = reader.IsDBNull(23) ? "" : doReplace(reader.GetString(23));
						// Only five-character values are parsed. The first two characters give the
						// month and the last two the year, so "08/27" gives month 8 and year 27;
						// the middle character is not checked. A parse failure sets month 1 and
						// year 2004. Any other length leaves the expiry as initNew set it.
						if (myExp.Length == 5)
						{
							try
							{
								myContact.CCard.ExpMonth = System.Convert.ToInt32(myExp.Substring(0,2));
								myContact.CCard.ExpYear = System.Convert.ToInt32(myExp.Substring(3,2));
							}
							catch
							{
								myContact.CCard.ExpMonth = 1; 
								myContact.CCard.ExpYear = 2004;
							}
						}
						
						// The unit number is matched exactly, case-sensitive, against product
						// names saved by doRooms. With no match, ProductID stays as initialise
						// left it.
						BrameviaProduct[]	myProducts = BrameviaProducts.mProducts;
						string myProduct = reader.IsDBNull(24) ? "" : doReplace(reader.GetString(24));
						foreach(BrameviaProduct lproduct in myProducts)
						{
							if (lproduct.Name == myProduct)
							{
								myRes.ProductID = lproduct.ProductID;
								break;
							}
						}
						
						string myLogin = reader.IsDBNull(25) ? "" : doReplace(reader.GetString(25));
						// Logins are cut to 16 characters, the same limit doEmployees applies to
						// the login names it creates.
						if (myLogin.Trim().Length > 16)
							myLogin=myLogin.Substring(0,16); 

						string myAgent = reader.IsDBNull(26) ? "" : doReplace(reader.GetString(26));
						// Both names are upper-cased and the account name is also trimmed, so
						// "acme tours" matches "ACME TOURS ". A match sets both AgentID and
						// OtherAccID to that account.
						foreach(SdlAccount.AccountsStruct myAccount in SdlAccount.Accounts)
						{
							if (myAccount.mName.ToUpper().Trim() == myAgent.ToUpper())
							{
								myRes.AgentID =  myAccount.mAccountID;
								myRes.OtherAccID =  myAccount.mAccountID;
								break;
							}
						}
												
						// Comments and the first reservation note are joined with CRLF without
						// doReplace, so quotes and semicolons in them are kept.
						string myRemarks = reader.IsDBNull(28) ? "" : reader.GetString(28);
						myRemarks += reader.IsDBNull(29) ? "" : "\r\n" + reader.GetString(29);
						myRes.Remarks = myRemarks;

						myContact.CarRegistration1 = reader.IsDBNull(30) ? "" : reader.GetString(30);
						myContact.CarRegistration2 = reader.IsDBNull(31) ? "" : reader.GetString(31);
						
						//Reservation Status
						bool isBookedIn = reader.IsDBNull(32) ? false : reader.GetBoolean(32);
						bool isBookedOut = reader.IsDBNull(33) ? false : reader.GetBoolean(33);
						
						// Booked In plus Booked Out gives 3 and Booked In alone gives 2. Every
						// other combination, including Booked Out alone, gives 0.
						if (isBookedIn == true && isBookedOut == true)
						{
							myRes.ReservationStatusID = 3;	//checked out
						}
						else if (isBookedIn == true && isBookedOut == false)
						{
							myRes.ReservationStatusID = 2;	//checked in
						}
						else
						{
							myRes.ReservationStatusID = 0;	//yet to arrive
						}

						// User 1 is used when no loaded user's trimmed login equals the
						// receptionist login.
						myRes.UserID = 1;
						foreach(SdlContact myUser in SdlUsers.Users)
						{
							if (myUser.LoginName.Trim() == myLogin)
							{
								myRes.UserID = myUser.UserID;
								break;
							}
						}
						
						myContact.ContactID = -1;
						// Both IDs are set to -1 after the duplicate check and before saving, the
						// same value the other steps set before each save.
						myRes.ReservationID = -1;

						//save contact and link to res
						
						if (myContact.save())
						{
							// The reservation is saved only when the contact save returns true,
							// and it is linked through the ContactID the contact holds after that
							// save.
							myRes.addContact(myContact.ContactID);
							myRes.save();
						}

					}
				}
			
				reader.Close();
				mConnection.Close();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Set up the LorreRex database connection
		/// </summary>
		private bool setConnection() 
		{
			// Returns true only when a test open and close both succeed. Any failure shows a
			// message box and returns false.
			bool myResult = false;
			try
			{
				//Setup SQL Server connection
				// Mono has no OLE DB: its OleDbConnection throws from the constructor and again from the
				// finalizer, which ends the process, so none is made there.
				if (Type.GetType("Mono.Runtime") != null)
					throw new NotSupportedException("OLE DB connections are not available on this runtime.");
				mConnection = new OleDbConnection();
				// Provider and login are fixed in the base string; only the server and catalog
				// come from the two LorreRex text boxes.
				OleDbConnectionStringBuilder connectionBuilder = new OleDbConnectionStringBuilder("Provider=SQLOLEDB.1;User ID=sa;Password=YOUR_PASSWORD");
				connectionBuilder.DataSource = textBoxTSServer.Text;
				connectionBuilder["Initial Catalog"] = textBoxTSDB.Text;
				mConnection.ConnectionString = connectionBuilder.ConnectionString;
				
				// Open and Close here only test reachability; each import method reopens the
				// connection for its own query.
				mConnection.Open();
				mConnection.Close();
				myResult = true;
			}
			catch
			{
				MessageBox.Show("Unable to connect.\nPlease check server and database names.","Lordalia",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			return myResult;
		}

		/// <summary>
		/// Convert Venue details and create a default root
		/// </summary>
		private void doVenue()
		{
			TreeView				myMenuTreeView = null;
			TreeNode				myRoot = null;
			BrameviaTreeNodes			myTreeNodes = null;

			updateText("Creating Venue - "+textBoxVenueName.Text.Trim());
			try
			{
				mConnection.Open();

				//Venue
				string sqlString = "SELECT [Bank Name], [Bank Code], [Bank Account No], [Address 1], [Address 2], [Address 3], Telephone, Cell, Email, [VAT No]"+ 
									 " FROM ResortInfo";
			
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
				
				// Only the first ResortInfo row is used. When the table is empty, no venue records
				// or first user are created and no error is raised.
				if (reader.Read())
				{
					//BANK INFO
					SdlBankAccount myBankAccount = new SdlBankAccount();
					myBankAccount.BankName = reader.IsDBNull(0) ? "" : reader.GetString(0);
					// The Bank Code column is stored as the branch name.
					myBankAccount.BranchName = reader.IsDBNull(1) ? "" : reader.GetString(1);
					myBankAccount.AccountHolder = textBoxVenueName.Text.Trim();
					myBankAccount.AccountNumber = reader.IsDBNull(2) ? "" : reader.GetString(2);
					myBankAccount.save();

					// Create FORTRESS CC RECORD (to prevent RES BOS 
					// crashing with missing CC records)
					SdlCCardAccount aCCCCard = new SdlCCardAccount();
					aCCCCard.HolderName = textBoxVenueName.Text.Trim();
					aCCCCard.save();

					//ACCOUNT
					SdlAccount myAccount = new SdlAccount();
					myAccount.accountTypeID = 1;
					myAccount.name = textBoxVenueName.Text.Trim();
					myAccount.countryID = 223; //South Africa
					myAccount.cCardAccount = aCCCCard;
					myAccount.bankAccount = myBankAccount;
					// The account is saved before the venue info because the venue info needs
					// AccountID. VenueID is filled in and the account saved again once the venue
					// exists.
					myAccount.VenueID = -1; //add later
					// Address 1 goes to the postal address and Address 2 to the city.
					myAccount.AddressPostalAddress = reader.IsDBNull(3) ? "" : reader.GetString(3);
					myAccount.AddressPostalCity = reader.IsDBNull(4) ? "" : reader.GetString(4);
					myAccount.telNo = reader.IsDBNull(6) ? "" : reader.GetString(6);
					myAccount.cellNo = reader.IsDBNull(7) ? "" : reader.GetString(7);
					myAccount.emailAddress = reader.IsDBNull(8) ? "" : reader.GetString(8);
					myAccount.vATRegNumber = reader.IsDBNull(9) ? "" : reader.GetString(9); 
					myAccount.save();

					SdlVenueInfo myVenueInfo = new SdlVenueInfo();
					myVenueInfo.VenueID = mVenueID;
					myVenueInfo.AccountID = myAccount.accountID;
					myVenueInfo.BankInfoID = myBankAccount.BankID;
					myVenueInfo.CCardInfoID = aCCCCard.CCardID;
					myVenueInfo.CurrencySymbol = "R";
					string serialText;
					bool isLite;
					bool isTrial;
					int appTypes;
					bool hasSupport;
					DateTime expiryDate = DateTime.Now;
					// The serial is decoded through out parameters. Its lite, trial, support and
					// app type values are copied onto the venue, and the whole serial text is
					// stored as ExpireValue.
					mEncrypt.decryptSerial(textBoxSerial.Text.Trim(),out expiryDate,out serialText,out isLite,out isTrial,out hasSupport,out appTypes);
					myVenueInfo.ExpireValue = textBoxSerial.Text.Trim();
					// The decoded int is cast straight to the ShAppTypes enum.
					myVenueInfo.mVenueApps = (TorbeTec.GarletorSerial.ShAppTypes)appTypes; 
					myVenueInfo.IsLite = isLite;
					myVenueInfo.IsTrail = isTrial;
					myVenueInfo.HasSupport1 = hasSupport;
					myVenueInfo.BOSinRES = true;
					myVenueInfo.BOSinCMS = true;
					myVenueInfo.create(mVenueID);
					myAccount.VenueID = mVenueID;
					myAccount.save();
						
					//Save In Tree
					myMenuTreeView = new TreeView();
					// The nodes are built on a TreeView that is never shown, loaded for the base
					// venue, given a root named after the venue by newRoot, and persisted by save.
					myTreeNodes = new BrameviaTreeNodes(mVenueID, textBoxVenueName.Text.Trim(), myMenuTreeView); //base venue
					myTreeNodes.loadAll(0,"");

					// First user: an employee super user for the new venue with placeholder names
					// and a fixed login.
					SdlContact myContact = new SdlContact(-1,false);
					//first user
					myContact.ContactTypeID = 2;	//employee
					myContact.UserID = -1;
					myContact.ContactID = -1;
					myContact.IsSuperUser = true;
					myContact.VenueID = mVenueID;
					myContact.LastVenueID = mVenueID;
					myContact.CountryID = 223;
					myContact.LoginName = "NewUser";
					myContact.Firstname = "Name";
					myContact.Lastname = "Surname";
					myContact.Nickname = "Nickname";
					myContact.LoginPassword = "1111";
					myContact.save();

					myRoot = myTreeNodes.newRoot(mVenueID,textBoxVenueName.Text.Trim());

					myTreeNodes.save();
				}

				reader.Close();
				mConnection.Close();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Fix invoice number
		/// </summary>
		private void doInvoice()
		{
			string strSQL;
			OleDbConnection conn = SdlDB.newConnection();
			// Inserts one proforma, cancelled invoice whose ID is one below the number entered, so
			// entering 1000 gives InvoiceID 999. The parse happens before the try, so non-numeric
			// text throws an unwrapped FormatException.
			strSQL = "INSERT INTO SdInvoices (InvoiceID,UserID,VenueID,IssueDate,DateCreated,IsProforma,IsCancelled) VALUES (" + (Convert.ToInt32(InvoiceTextBox.Text.Trim()) - 1) + ",1,0,?,?," + SdlDB.SQLBoolean(true) +  "," + SdlDB.SQLBoolean(true) + ")";

			try
			{
				updateText("Updating Invoice Numbers");

				conn.Open();
				OleDbCommand cmd = new OleDbCommand(strSQL, conn);
				// OleDb parameters are positional, so the two ? marks are filled in the order of
				// these Add calls.
				cmd.Parameters.Add("IssueDate", OleDbType.Date).Value = System.DateTime.Now;
				cmd.Parameters.Add("DateCreated", OleDbType.Date).Value = System.DateTime.Now;
				cmd.ExecuteNonQuery();
				conn.Close();
			}
			catch(Exception x)
			{
				conn.Close();
				throw new Exception("Could not convert data",x);
			}

		}

		/// <summary>
		/// Create default room type and rates
		/// </summary>
		private void doRoomTypesAndRates()
		{
			int	count = 0;
			bool	rateNameSaved = false;

			string	unitType;
			// One product type object is reused; ProductTypeID is set to -1 before each save and
			// read back afterwards for the rate entry.
			BrameviaProductType	myRoomType = new BrameviaProductType();
	

			try
			{
				mConnection.Open();

				//Room Unit Type
				string sqlString = "SELECT DISTINCT([Unit Type]) FROM UnitDetails";
				
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
			
				// Rates are built for the current month and year only.
				BrameviaMonthRates myRates = new BrameviaMonthRates(false,System.DateTime.Now.Month,System.DateTime.Now.Year);
				BrameviaRateName myRateName = new BrameviaRateName();
				updateText("Loading Product Types");
				while (reader.Read())
				{
					// A null unit type becomes "?". A value that is empty after doReplace is
					// skipped and adds no rate entry.
					unitType = reader.IsDBNull(0) ? "?" : doReplace(reader.GetString(0));
					if (unitType.Length >0)
					{
						// The single "Default Rate" name is saved once, at the first non-empty
						// unit type. With no such type it is never saved, yet the venue defaults
						// below are still set from myRateName.
						if (rateNameSaved==false)
						{
							rateNameSaved=true;
							myRateName.Name = "Default Rate";
							myRateName.Description = "This is the default rate";
							myRateName.IsMonthRate = true;
							myRateName.IsInternet = false;
							myRateName.IsPackage = false;
							myRateName.HasChanged = true;
							myRateName.IsActive = true;
							myRateName.VenueID = mVenueID;
							myRateName.save();
						}
						myRoomType.Name = unitType;
						myRoomType.Description = unitType;
						myRoomType.ProductTypeID = -1;
						myRoomType.VenueID = mVenueID;
						myRoomType.ProductTypeType = 0;
						myRoomType.save();

						// count advances once per product type added and is used as its index into
						// mRateVals, so the first type uses entry 0, the second entry 1, and so
						// on.
						myRates.addProductType(myRoomType.ProductTypeID,2);
						myRates.mRateVals[count].mIsActive = true;
						myRates.mRateVals[count].mIsPackage = false;
						myRates.mRateVals[count].mMonthRateID = -1;
						myRates.mRateVals[count].mMonth = System.DateTime.Now.Month;
						myRates.mRateVals[count].mYear = System.DateTime.Now.Year;
						myRates.mRateVals[count].mVenueID = mVenueID;
						myRates.mRateVals[count].mRateNameID = myRateName.RateNameID;
						// Slots 0–30, 31 in all, cover each day of a month; every price column and
						// the quantity are zeroed.
						for (int x=0; x<=30; x++)
						{
							myRates.mRateVals[count].mAdult1[x] = 0;
							myRates.mRateVals[count].mAdult2[x] = 0;
							myRates.mRateVals[count].mAdult3[x] = 0;
							myRates.mRateVals[count].mAdult4[x] = 0;
							myRates.mRateVals[count].mAdult5[x] = 0;
							myRates.mRateVals[count].mAdult6[x] = 0;
							myRates.mRateVals[count].mAdult7[x] = 0;
							myRates.mRateVals[count].mAdult8[x] = 0;
							myRates.mRateVals[count].mAdult9p[x] = 0;
							myRates.mRateVals[count].mChild1[x] = 0;
							myRates.mRateVals[count].mChild2[x] = 0;
							myRates.mRateVals[count].mChild3[x] = 0;
							myRates.mRateVals[count].mUnit[x] = 0;
							myRates.mRateVals[count].mAdultpp[x] = 0;
							myRates.mRateVals[count].mChild1pp[x] = 0;
							myRates.mRateVals[count].mChild2pp[x] = 0;
							myRates.mRateVals[count].mChild3pp[x] = 0;
							myRates.mRateVals[count].mQuantity[x] = 0;
						}
						count++;
					}
				}
				// All rate entries are saved together after the loop. The venue is saved before
				// its default rates are pointed at the new rate name.
				myRates.save(true);
				// Set VENUE Default Rates
				SdlVenues.ActiveVenue.save();
				SdlVenues.ActiveVenue.setDefaultRate(myRateName.RateNameID);
				SdlVenues.ActiveVenue.setDefaultReservationRate(myRateName.RateNameID);
				reader.Close();
				mConnection.Close();
				// Reloaded so doRooms can match unit types against the types just created.
				BrameviaProductTypes.reload();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}

		}

		/// <summary>
		/// Convert all rooms and link them to the unit type
		/// </summary>
		private void doRooms()
		{
			int				aProductTypeID = -1;
			string			myLast = "";
			string			RoomType;
			string			RoomTypeDesc;
			BrameviaProduct		myRoom = new BrameviaProduct();

			try
			{
				mConnection.Open();

				//Room
				string sqlString = "SELECT [Unit Number],[Unit Type],Name FROM UnitDetails";
			
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
			
				updateText("Loading Products");
				while (reader.Read())
				{
					// RoomType holds the unit number and RoomTypeDesc holds the unit type; a null
					// in either becomes "?".
					RoomType = reader.IsDBNull(0) ? "?" : doReplace(reader.GetString(0));
					if (RoomType.Length > 0)
					{
						RoomTypeDesc = reader.IsDBNull(1) ? "?" : doReplace(reader.GetString(1));
						// myLast skips the scan when consecutive rows share a type. When no type
						// name matches, aProductTypeID keeps its previous value (-1 at first) and
						// myLast is not updated.
						if (myLast != RoomTypeDesc)
						{
							foreach(BrameviaProductType aProductType in BrameviaProductTypes.mProductTypes)
							{
								// Stored names are trimmed but the comparison is case-sensitive.
								if (aProductType.Name.Trim() == RoomTypeDesc)
								{
									aProductTypeID = aProductType.ProductTypeID;
									myLast = RoomTypeDesc;
									break;
								}
							}
						}
						myRoom.ProductTypeID = aProductTypeID;
						myRoom.Name = RoomType;
						// With no Name, the unit number is also used as the description.
						myRoom.Description = reader.IsDBNull(2) ? RoomType : doReplace(reader.GetString(2));
						myRoom.ProductID = -1;
						myRoom.VenueID = mVenueID;
						myRoom.save();
					}
				}
			
				reader.Close();
				mConnection.Close();
				// Reloaded so doReservations can map unit numbers to these products.
				BrameviaProducts.reload();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Convert all employees
		/// </summary>
		private void doEmployees()
		{
			string			NewName;
			SdlContact		aNewUser = new SdlContact(-1, false);
			
			try
			{
				mConnection.Open();

				//Employees
				string sqlString = "SELECT UserName,Password FROM Password";
			
				OleDbCommand	cmd = new OleDbCommand(sqlString,mConnection);
				OleDbDataReader reader = cmd.ExecuteReader();
			
				updateText("Loading Employees");
				while (reader.Read())
				{

					// A null user name becomes "?". Names are cut to 16 characters, and an empty
					// name is skipped.
					NewName = reader.IsDBNull(0) ? "?" : doReplace(reader.GetString(0)); 
					if (NewName.Trim().Length > 16)
						NewName=NewName.Substring(0,16); 
					if (NewName.Length > 0)
					{
						aNewUser.initNew();
						aNewUser.Firstname = NewName;
						// The user name fills first name, last name and login alike.
						aNewUser.Lastname = NewName;
						aNewUser.LoginName = NewName;
						// A null password becomes "?".
						aNewUser.LoginPassword = reader.IsDBNull(1) ? "?" : doReplace(reader.GetString(1));
						aNewUser.IsSuperUser = false;
						aNewUser.ContactTypeID = 2;	//employee
						aNewUser.VenueID = mVenueID;
						aNewUser.ContactID = -1;
						aNewUser.UserID = -1;
						aNewUser.save();
					}
				}
			
				reader.Close();
				mConnection.Close();
				// Reloaded so doReservations can match receptionist logins to these users.
				SdlUsers.loadAll();
			}
			catch(Exception x)
			{
				mConnection.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Insert tax schedule entry into database
		/// </summary>
		private void doSystemInfo()
		{
			updateText("Creating System Info");
		
			//TAX RECORD & LEVY RECORD
			BrameviaTaxes.TaxInfo myTax;
			myTax.mName = "VAT";
			myTax.mDescription = "South African VAT";
			myTax.mIsActive = true;
			myTax.mPercentage = 14.0;
			myTax.mTaxID = -1;
			myTax.mTaxNumber = "";
			myTax.mRuleActive = true;
			myTax.mRuleDays = 27;
			myTax.mRulePercentage = 8.4;
			myTax.mVenueID = mVenueID;
			// Saved with -1 as the first argument and mTaxID also -1.
			BrameviaTaxes.save(-1,myTax);

			//LEVY RECORD
			BrameviaLevies.LevyInfo myLevy;
			myLevy.mAccomOnly = true;
			myLevy.mAmount = 1.0;
			myLevy.mAmountType = BrameviaLevies.LevyAmountTypes.PerProduct;
			myLevy.mDescription = "TOMSA Levy";
			myLevy.mIsActive = true;
			myLevy.mLevyID = -1;
			myLevy.mName = "TOMSA";
			myLevy.mVenueID = mVenueID;
			// mLevyID is passed as out, so save writes the new ID into this local; the struct
			// passed beside it is a copy taken at the call.
			BrameviaLevies.save(out myLevy.mLevyID,myLevy);
		}

		#endregion

		/// <summary>
		/// Clean up the target database
		/// </summary>
		private void doCleanDB()
		{
			bool	bResult = true;
			OleDbCommand	cmd;
			OleDbConnection	conn = SdlDB.newConnection();
		
			try
			{
				updateText("Checking DataBase");
				conn.Open();

				//Update database
				cmd = new OleDbCommand("UPDATE SdlReservationStatuses SET VenueID=0",conn);
				cmd.ExecuteNonQuery();

				cmd = new OleDbCommand("UPDATE SdlReservationTypes SET VenueID=0",conn);
				cmd.ExecuteNonQuery();
				
				cmd = new OleDbCommand("DELETE FROM SdlAgentRates",conn);
				cmd.ExecuteNonQuery();
				
				conn.Close();
				

				updateText("Cleaning DataBase");
				conn.Open();

				cmd = new OleDbCommand("MetaCleanDB",conn);
				cmd.CommandType = CommandType.StoredProcedure;
				// Rows affected greater than 0 counts as success. Zero, or -1 as ExecuteNonQuery
				// returns when the procedure suppresses row counts, skips the update and index
				// drop.
				if (cmd.ExecuteNonQuery()>0)
					bResult = true;
				else
					bResult=false;

				conn.Close();

				if (bResult==true)
				{
					// doMetaUpdate opens its own connection, so conn is closed before this call.
					doMetaUpdate(false);
					updateText("Clearing Indexes");
					conn.Open();
					
					cmd = new OleDbCommand("MetaDropIndexes",conn);
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.ExecuteNonQuery();

					conn.Close();
				}
						
							
			}
			catch(Exception x)
			{
				conn.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		/// <summary>
		/// Update database and optionally reindex
		/// </summary>
		/// <param name="doReindex"></param>
		private void doMetaUpdate(bool doReindex)
		{
			bool	bResult = true;
			OleDbCommand	cmd;
			OleDbConnection	conn = SdlDB.newConnection();
		
			try
			{
				updateText("Updating Database");
				
				conn.Open();
				cmd = new OleDbCommand("MetaUpdate",conn);
				cmd.CommandType = CommandType.StoredProcedure;
				// Allows each procedure up to 1200 seconds, 20 minutes, instead of the default
				// timeout.
				cmd.CommandTimeout = 1200;
				if (cmd.ExecuteNonQuery()>0)
					bResult = true;
				else
					bResult=false;

				// MetaReindex runs only when asked for and when MetaUpdate reported affected rows.
				if (doReindex==true)
				{
					if (bResult==true)
					{
						cmd = new OleDbCommand("MetaReindex",conn);
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.CommandTimeout = 1200;
						cmd.ExecuteNonQuery();
					}
				}

				conn.Close();
			}
			catch(Exception x)
			{
				conn.Close();
				throw new Exception("Could not convert data",x);
			}
		}

		void FormJalriTro_Load(object sender, System.EventArgs e)
		{
			// On one named machine the form is prefilled with test values; everywhere else the
			// fields start as the designer set them.
			if (System.Environment.MachineName == "DEVELOPMENT-PC")
			{
				this.textBoxVenueName.Text = "Development Server";
				this.textBoxSerial.Text = "YOUR_SERIAL_NUMBER";
				this.textBoxLOnumber.Text = "4";
				this.InvoiceTextBox.Text = "1";
				this.textBoxTSServer.Text = "DEVELOPMENT-PC";
				this.textBoxTSDB.Text = "LorreRex";
			}

		}

		#region Data Conversion Functions

		/// <summary>
		/// Replaces unwanted characters
		/// </summary>
		/// <param name="pStr">The string to replace</param>
		/// <returns>A string with the characters replaced</returns>
		private string doReplace(string pStr)
		{
			// Runs of spaces shrink but do not always reach one. For example, five spaces become
			// three after the first Replace and two after the second, so "a     b" gives "a  b".
			// Backticks and apostrophes become ’, semicolons are removed, and the result is
			// trimmed.
			pStr = pStr.Replace("   "," ");
			pStr = pStr.Replace("  "," ");
			pStr = pStr.Replace("`","’");
			pStr = pStr.Replace(";","");
			pStr = pStr.Replace("'","’");
			return pStr.Trim();
		}

		/// <summary>
		/// A year before 1990 is replaced by the current time; for example, 1980-01-01 returns now.
		/// Any other date is returned unchanged.
		/// </summary>
		private DateTime checkDate(DateTime myDate)
		{
			DateTime aDateTime = System.DateTime.Now;
			try
			{
				aDateTime = myDate;
				if (aDateTime.Year < 1990)
				{
					aDateTime = System.DateTime.Now;
				}
				else if (aDateTime < System.DateTime.MinValue)
				{
					aDateTime = System.DateTime.MinValue;
				}
				else if (aDateTime > System.DateTime.MaxValue)
				{
					aDateTime = System.DateTime.MaxValue;
				}

			}
			catch
			{
				aDateTime = System.DateTime.Now;
			}
			return aDateTime;
		}

		#endregion

		private void updateText(String message)
		{
			// Focus moves to the log before text is added.
			this.richTextBox.Focus();
			if (this.richTextBox.Lines!=null)
			{
				// At 1000 lines the log is emptied before the new message is added, which keeps
				// its size bounded.
				if (this.richTextBox.Lines.Length >= 1000)
				{
					this.richTextBox.Text="";
				}
			}
			this.richTextBox.AppendText(message+"\n");
			this.richTextBox.Refresh();
			richTextBox.ScrollToCaret();
			// Lets the form repaint while the conversion runs on the UI thread.
			Application.DoEvents();
		}

		/// <summary>
		/// Enable or disable all controls and set the cursor
		/// </summary>
		/// <param name="pEnabled"></param>
		private void doEnable(bool pEnabled)
		{
			// Only top-level controls are switched; the group boxes carry their child controls
			// with them, and the log box is disabled too.
			foreach(System.Windows.Forms.Control aControl in this.Controls)
				aControl.Enabled = pEnabled;

			if (pEnabled==true)
			{
				this.Cursor = Cursors.Default;
			}
			else
			{
				this.Cursor = Cursors.WaitCursor;
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Disposes the designer component container, then the form itself.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxLorreRex = new System.Windows.Forms.GroupBox();
			this.labelTSDB = new System.Windows.Forms.Label();
			this.labelTSServer = new System.Windows.Forms.Label();
			this.textBoxTSDB = new System.Windows.Forms.TextBox();
			this.textBoxTSServer = new System.Windows.Forms.TextBox();
			this.buttonInstall = new System.Windows.Forms.Button();
			this.groupBoxVenue = new System.Windows.Forms.GroupBox();
			this.InvoiceTextBox = new System.Windows.Forms.TextBox();
			this.InvoiceLabel = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxLOnumber = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxSerial = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxVenueName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.richTextBox = new System.Windows.Forms.RichTextBox();
			this.groupBoxLorreRex.SuspendLayout();
			this.groupBoxVenue.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxLorreRex
			// 
			this.groupBoxLorreRex.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.groupBoxLorreRex.Controls.Add(this.labelTSDB);
			this.groupBoxLorreRex.Controls.Add(this.labelTSServer);
			this.groupBoxLorreRex.Controls.Add(this.textBoxTSDB);
			this.groupBoxLorreRex.Controls.Add(this.textBoxTSServer);
			this.groupBoxLorreRex.Location = new System.Drawing.Point(137, 147);
			this.groupBoxLorreRex.Name = "groupBoxLorreRex";
			this.groupBoxLorreRex.Size = new System.Drawing.Size(229, 77);
			this.groupBoxLorreRex.TabIndex = 0;
			this.groupBoxLorreRex.TabStop = false;
			this.groupBoxLorreRex.Text = "LorreRex";
			// 
			// labelTSDB
			// 
			this.labelTSDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTSDB.AutoSize = true;
			this.labelTSDB.Location = new System.Drawing.Point(8, 48);
			this.labelTSDB.Name = "labelTSDB";
			this.labelTSDB.Size = new System.Drawing.Size(59, 13);
			this.labelTSDB.TabIndex = 3;
			this.labelTSDB.Text = "Database :";
			// 
			// labelTSServer
			// 
			this.labelTSServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTSServer.AutoSize = true;
			this.labelTSServer.Location = new System.Drawing.Point(23, 22);
			this.labelTSServer.Name = "labelTSServer";
			this.labelTSServer.Size = new System.Drawing.Size(44, 13);
			this.labelTSServer.TabIndex = 2;
			this.labelTSServer.Text = "Server :";
			// 
			// textBoxTSDB
			// 
			this.textBoxTSDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTSDB.Location = new System.Drawing.Point(73, 45);
			this.textBoxTSDB.Name = "textBoxTSDB";
			this.textBoxTSDB.Size = new System.Drawing.Size(150, 20);
			this.textBoxTSDB.TabIndex = 1;
			// 
			// textBoxTSServer
			// 
			this.textBoxTSServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxTSServer.Location = new System.Drawing.Point(73, 19);
			this.textBoxTSServer.Name = "textBoxTSServer";
			this.textBoxTSServer.Size = new System.Drawing.Size(150, 20);
			this.textBoxTSServer.TabIndex = 0;
			// 
			// buttonInstall
			// 
			this.buttonInstall.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buttonInstall.Location = new System.Drawing.Point(210, 230);
			this.buttonInstall.Name = "buttonInstall";
			this.buttonInstall.Size = new System.Drawing.Size(75, 23);
			this.buttonInstall.TabIndex = 1;
			this.buttonInstall.Text = "Install";
			this.buttonInstall.UseVisualStyleBackColor = true;
			this.buttonInstall.Click += new System.EventHandler(this.buttonInstall_Click);
			// 
			// groupBoxVenue
			// 
			this.groupBoxVenue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxVenue.Controls.Add(this.InvoiceTextBox);
			this.groupBoxVenue.Controls.Add(this.InvoiceLabel);
			this.groupBoxVenue.Controls.Add(this.label8);
			this.groupBoxVenue.Controls.Add(this.label7);
			this.groupBoxVenue.Controls.Add(this.textBoxLOnumber);
			this.groupBoxVenue.Controls.Add(this.label6);
			this.groupBoxVenue.Controls.Add(this.textBoxSerial);
			this.groupBoxVenue.Controls.Add(this.label5);
			this.groupBoxVenue.Controls.Add(this.label4);
			this.groupBoxVenue.Controls.Add(this.textBoxVenueName);
			this.groupBoxVenue.Controls.Add(this.label3);
			this.groupBoxVenue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBoxVenue.Location = new System.Drawing.Point(12, 12);
			this.groupBoxVenue.Name = "groupBoxVenue";
			this.groupBoxVenue.Size = new System.Drawing.Size(478, 129);
			this.groupBoxVenue.TabIndex = 2;
			this.groupBoxVenue.TabStop = false;
			this.groupBoxVenue.Text = "Venue Information";
			// 
			// InvoiceTextBox
			// 
			this.InvoiceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.InvoiceTextBox.Location = new System.Drawing.Point(206, 99);
			this.InvoiceTextBox.Name = "InvoiceTextBox";
			this.InvoiceTextBox.Size = new System.Drawing.Size(50, 20);
			this.InvoiceTextBox.TabIndex = 21;
			this.InvoiceTextBox.Text = "1";
			this.InvoiceTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// InvoiceLabel
			// 
			this.InvoiceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.InvoiceLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.InvoiceLabel.Location = new System.Drawing.Point(6, 98);
			this.InvoiceLabel.Name = "InvoiceLabel";
			this.InvoiceLabel.Size = new System.Drawing.Size(188, 20);
			this.InvoiceLabel.TabIndex = 22;
			this.InvoiceLabel.Text = "Starting Invoice Number :";
			this.InvoiceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label8.Location = new System.Drawing.Point(262, 102);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(163, 13);
			this.label8.TabIndex = 8;
			this.label8.Text = "<--- You receive this from Lordalia";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label7.Location = new System.Drawing.Point(307, 76);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(163, 13);
			this.label7.TabIndex = 7;
			this.label7.Text = "<--- You receive this from Lordalia";
			// 
			// textBoxLOnumber
			// 
			this.textBoxLOnumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxLOnumber.Location = new System.Drawing.Point(206, 47);
			this.textBoxLOnumber.MaxLength = 10;
			this.textBoxLOnumber.Name = "textBoxLOnumber";
			this.textBoxLOnumber.Size = new System.Drawing.Size(97, 20);
			this.textBoxLOnumber.TabIndex = 3;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(164, 50);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(21, 13);
			this.label6.TabIndex = 6;
			this.label6.Text = "LO";
			// 
			// textBoxSerial
			// 
			this.textBoxSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxSerial.Location = new System.Drawing.Point(206, 73);
			this.textBoxSerial.MaxLength = 50;
			this.textBoxSerial.Name = "textBoxSerial";
			this.textBoxSerial.Size = new System.Drawing.Size(95, 20);
			this.textBoxSerial.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 74);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(189, 16);
			this.label5.TabIndex = 5;
			this.label5.Text = "Enter your Serial Number :";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(153, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "Enter your Venue ID :";
			// 
			// textBoxVenueName
			// 
			this.textBoxVenueName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxVenueName.Location = new System.Drawing.Point(206, 21);
			this.textBoxVenueName.MaxLength = 200;
			this.textBoxVenueName.Name = "textBoxVenueName";
			this.textBoxVenueName.Size = new System.Drawing.Size(266, 20);
			this.textBoxVenueName.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(179, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter your Venue Name :";
			// 
			// richTextBox
			// 
			this.richTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.richTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.richTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.richTextBox.Location = new System.Drawing.Point(12, 259);
			this.richTextBox.Name = "richTextBox";
			this.richTextBox.ReadOnly = true;
			this.richTextBox.Size = new System.Drawing.Size(478, 104);
			this.richTextBox.TabIndex = 3;
			this.richTextBox.TabStop = false;
			this.richTextBox.Text = "";
			// 
			// FormJalriTro
			// 
			this.AcceptButton = this.buttonInstall;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(502, 375);
			this.Controls.Add(this.richTextBox);
			this.Controls.Add(this.groupBoxVenue);
			this.Controls.Add(this.buttonInstall);
			this.Controls.Add(this.groupBoxLorreRex);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormJalriTro";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " LorreRex Convert";
			this.Load += new System.EventHandler(this.FormJalriTro_Load);
			this.groupBoxLorreRex.ResumeLayout(false);
			this.groupBoxLorreRex.PerformLayout();
			this.groupBoxVenue.ResumeLayout(false);
			this.groupBoxVenue.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


	}
}
