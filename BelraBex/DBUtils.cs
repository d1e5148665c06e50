/*
 * Stores bank-account and credit-card details in the SdBanks and SdCCards tables, works out
 * reservation deposits, and keeps a shared list of reservation types. Each account class starts
 * blank through initialise, is filled by load from the row matching its ID, and is written back by
 * save. save inserts a row under a new ID from GarletorSequence when the ID is not positive, and
 * updates the row otherwise. BrameviaDeposits keeps no state: its overloads pass a reservation ID
 * or object down to methods that total transactions in one query and apply a percentage taken from
 * the agent or the active venue. GarletorReservationType writes its row and then reloads the
 * static array in GarletorReservationTypes, so that shared list shows the change.
 */
namespace BelraBex {
	using System;
	using System.Data;
	using System.Web;
	using JalvaVel;
	using System.Data.OleDb;
    using System.Xml.Serialization;

	/// <summary>
	/// Class to represent a bank account 
	/// </summary>
    [Serializable()]
	public class GarletorBankAccount {

        /// <summary>
        /// A value of -1 means the account has not been stored yet; save treats any value of zero
        /// or less as new and replaces it with a sequence value.
        /// </summary>
        public int BankID {
			
            get { return mBankID; }
            set { mBankID = value; }
        }

        public int BankAccountTypeID {
			
            get { return mBankAccountTypeID; }
            set { mBankAccountTypeID = value; }
        }

        public string BankName {
			
            get { return mBankName; }
            set { mBankName = value; }
        }

        public string BranchName {
			
            get { return mBranchName; }
            set { mBranchName = value; }
        }

        public string BranchCode {
			
            get { return mBranchCode; }
            set { mBranchCode = value; }
        }

        public string AccountHolder {
			
            get { return mAccountHolder; }
            set { mAccountHolder = value; }
        }

        public string AccountNumber {
            
            get { return mAccountNumber; }
            set { mAccountNumber = value; }
        }

        public string SwiftCode {

            get { return mSwiftCode; }
            set { mSwiftCode = value; }
        }

        /// <summary>
        /// These defaults match what initialise sets, so a newly built object and a reset one are
        /// the same.
        /// </summary>
        private int mBankID = -1;
		private int mBankAccountTypeID = 0;	// 0=current, 1=saving, 2=cheque
		private string mBankName = "";
		private string mBranchName = "";
		private string mBranchCode = "";
		private string mAccountHolder = "";
		private string mAccountNumber = "";
		private string mSwiftCode= "";

		/// <summary>
		/// constructor
		/// </summary>
		public GarletorBankAccount() {
			
            // Sets the same defaults the field initialisers already gave, leaving a blank account
            // with BankID -1.
            initialise();
		}

		/// <summary>
		/// Create an object for an existing bank account - loads the detaisl from the databse
		/// based on the bankAccountID provided.  
		/// </summary>
		/// <param name="bankAccountID"> ID of the back account (as per SdBanks.BankID)</param>
		public GarletorBankAccount(int bankAccountID) {
			// A negative ID gives a blank account. Zero is passed to load, which returns false
			// before changing anything, so the object stays blank. The result of load is
			// discarded, so a caller cannot tell from the constructor whether a row was found.
			if (bankAccountID < 0) initialise(); else load(bankAccountID);
		}
		
        /// <summary>
        /// Initialise the bank account object to a new account
        /// </summary>
        public void initialise() {
			
            mBankID = -1;
			mBankAccountTypeID = 0;	// 0=current, 1=saving, 2=cheque
			mBankName = "";
			mBranchName = "";
			mBranchCode = "";
			mAccountHolder = "";
			mAccountNumber = "";
			mSwiftCode = "";
		}

		/// <summary>
		/// Load the details for a bank account
		/// </summary>
		/// <param name="bankAccountID">the bank account ID</param>
		/// <returns>true if the account was loaded correctly</returns>
		public bool load(int bankAccountID) {
			
            string sqlstmt;
			OleDbCommand cmd;
			OleDbDataReader reader;
			// The connection is created before the guard checks; on an early return it is never
			// opened.
			OleDbConnection conn = GarletorDB.newConnection();
            bool success = false;
			
            // The database state is checked before the ID, so with no active database every call
            // returns false and leaves the fields unchanged.
            if (!JalvaVel.GarletorDB.Active) {
                // no database connection
				return false;
			}
			
            // IDs of zero or less never reach the query, and mBankID keeps its earlier value.
            if (bankAccountID <= 0) {
                // no account number
				return false;
			}

            // mBankID is set before the query runs. If no row matches, the object carries the
            // requested ID while the other fields keep their earlier values, and load returns
            // false.
            mBankID = bankAccountID;

			// get fields
			sqlstmt = "SELECT BankName,BranchName,BranchCode,AccountHolder,AccountNumber,BankAccountTypeID,SwiftCode "  + 
                " FROM SdBanks WHERE BankID=" + mBankID;
			
            cmd = new OleDbCommand(sqlstmt, conn);
			// The connection is opened outside the try block, so a failure to open escapes without
			// the wrapping message and the ID.
			conn.Open();
			
            try {
				reader = cmd.ExecuteReader();
				if (reader.Read()) {
					// Null columns become empty strings, so the string properties never hold null
					// after a successful read.
					mBankName = (reader.IsDBNull(0))? "":reader.GetString(0);
					mBranchName = (reader.IsDBNull(1))? "":reader.GetString(1);
					mBranchCode = (reader.IsDBNull(2))? "":reader.GetString(2);
					mAccountHolder = (reader.IsDBNull(3))? "":reader.GetString(3);
					mAccountNumber = (reader.IsDBNull(4))? "":reader.GetString(4);
					// The account type column is read through GarletorDB.SQLGetId, the same helper
					// this file uses for every ID column, instead of a direct integer read.
					mBankAccountTypeID = GarletorDB.SQLGetId(reader, 5);
					mSwiftCode = (reader.IsDBNull(6))? "":reader.GetString(6);
					// success becomes true only when a row is read; an ID with no matching row
					// returns false.
					success = true;
				}

				reader.Close();
				conn.Close();
			} 
            catch (System.Exception e) {
				// The connection is closed before the error is rethrown. The new exception names
				// the account ID and keeps the original error as its inner exception.
				conn.Close();
				throw new Exception("Error loading account details " + bankAccountID, e);
			}
			
            return success;
		}

		/// <summary>
		/// save an bank account to the database 
		/// </summary>
		/// <returns>true if the account was updated</returns>
		public bool save()  {
			// Any account whose mBankID is zero or less is inserted; the rest are updated by ID.
			string sqlstmt;
			OleDbCommand cmd;
			OleDbConnection conn = GarletorDB.newConnection();

			try {

				// insert or update
				if (mBankID <= 0) {
					// insert
					mBankID = GarletorSequence.getNextValue(conn, "SdBanks");
					// mBankID now holds the new sequence value before the INSERT runs. The object
					// keeps that ID from this point on, even if the statement later fails.
					sqlstmt = "INSERT INTO SdBanks " +
								"(BankAccountTypeID,BankName,BranchName,BranchCode,AccountHolder,AccountNumber,SwiftCode,BankID) " +
								"VALUES (?,?,?,?,?,?,?,?)";
				}
				else {
					// update
					sqlstmt = "UPDATE SdBanks SET BankAccountTypeID=?,BankName=?,BranchName=?,BranchCode=?,AccountHolder=?,AccountNumber=?,SwiftCode=? " +
								"WHERE BankID=?";
				}

				// get fields
				conn.Open();
				// OleDb fills the ? placeholders by position, not by parameter name. The order of
				// the Add calls below must therefore match both the INSERT column list and the
				// UPDATE SET list, with BankID last in each.
				cmd = new OleDbCommand(sqlstmt, conn);
				cmd.Parameters.Add("BankAccountTypeID", OleDbType.Integer).Value	= GarletorDB.SQLSetIdParm(mBankAccountTypeID);
				cmd.Parameters.Add("BankName", OleDbType.VarChar).Value				= VelreNix.Tables.SQLStringParm("SdBanks", "BankName", mBankName, false);
				// This reads the BranchName property, which returns mBranchName, so it passes the
				// same value as the field.
				cmd.Parameters.Add("BranchName", OleDbType.VarChar).Value			= VelreNix.Tables.SQLStringParm("SdBanks", "BranchName", BranchName, false);
				cmd.Parameters.Add("BranchCode", OleDbType.VarChar).Value			= VelreNix.Tables.SQLStringParm("SdBanks", "BranchCode", mBranchCode, false);
				cmd.Parameters.Add("AccountHolder", OleDbType.VarChar).Value		= VelreNix.Tables.SQLStringParm("SdBanks", "AccountHolder", mAccountHolder, false);
				cmd.Parameters.Add("AccountNumber", OleDbType.VarChar).Value		= VelreNix.Tables.SQLStringParm("SdBanks", "AccountNumber", mAccountNumber, false);
				// SwiftCode is the only column passed with true as the last argument of
				// VelreNix.Tables.SQLStringParm; every other string column passes false.
				cmd.Parameters.Add("SwiftCode", OleDbType.VarChar).Value			= VelreNix.Tables.SQLStringParm("SdBanks", "SwiftCode", mSwiftCode, true);
                // Added last, BankID fills the final VALUES slot on insert and the WHERE clause on
                // update.
                cmd.Parameters.Add("BankID", OleDbType.Integer).Value				= GarletorDB.SQLSetIdParm(mBankID);
				cmd.ExecuteNonQuery();
				conn.Close();
			} 
            catch (System.Exception e) {
				conn.Close();
				throw new System.Exception("Error updating Bank details " + mBankID, e);
			}
			
            // The method returns true whenever no exception was thrown; every failure shows up as
            // an exception, never as false.
            return true;
		}
		
    }

	/// <summary>
	/// Class to represent a credit card account details
	/// </summary>
    [Serializable()]
    public class GarletorCCardAccount {
		
        /// <summary>
        /// A value of -1 marks a card that has not been stored; save treats any value of zero or
        /// less as new.
        /// </summary>
        public int CCardID{
			set {
                mCCardID = value;
            }
            get{
				return mCCardID;
			}
		}

		public int CCardTypeID {
			set {
                mCardTypeID = value;
            }
            get {
				return mCardTypeID;
			}
		}
		
        public string CardNumber {
			set {
                mCardNumber = value;
            }
			get {
				return mCardNumber;
			}
		}

		public string HolderName {
			set {
                mHolderName = value;
            }
			get {
				return mHolderName;
			}
		}

		public string CVVCode {
			set {
                mCVVCode = value;
            }
			get {
				return mCVVCode;
			}
		}

		public int ExpMonth { 
			set {
                mExpMonth = value;
            }
			get {
				return mExpMonth;
			}
		}

		public int ExpYear {
			set {
                mExpYear = value;
            }
			get {
				return mExpYear;
			}
		}

        private int mCCardID = -1;
		private int mCardTypeID = 0;		// depends on credit card type id
		private string mCardNumber = "";
		private string mHolderName = "";
		private string mCVVCode = "";
		private int mExpMonth = 1;	// expiry month, 1. to 12
		private int mExpYear = 2004;	// expiry year

		/// <summary>
		/// constructor
		/// </summary>
		public GarletorCCardAccount() {
			// Resets every field to the blank-card values, leaving CCardID at -1.
			initialise();
		}

		/// <summary>
		/// Create a card object for an existing credit card
		/// </summary>
		/// <param name="cardID">the card ID for the object.. -1 will create blank card</param>
		public GarletorCCardAccount(int cardID) {
			// Any ID of zero or less gives a blank card, and the result of load is discarded.
			if (cardID <= 0) initialise(); else load(cardID);
		}

		/// <summary>
		/// initialize the cc to a blank account.  
		/// </summary>
		public void initialise() {

            // set to a blank account
            mCCardID = -1;
			mCardTypeID = 0;
			mCardNumber = "";
			mHolderName = "";
			mCVVCode = "";
			mExpMonth = 1;	// expiry month, 1. to 12
			mExpYear = 2004;	// expiry year
		}

		/// <summary>
		/// Load the CC details from a card account
		/// </summary>
		/// <param name="cardID">credit card account to load</param>
		/// <returns>true if account was loaded correctly</returns>
		public bool load(int cardID) {

            string sqlstmt;
			OleDbCommand cmd;
			OleDbDataReader reader;
			OleDbConnection conn = GarletorDB.newConnection();

            // The ID is stored before the database check, so the card keeps the requested ID even
            // when nothing is loaded.
            mCCardID = cardID;

            // load the CC fields
			if (!JalvaVel.GarletorDB.Active) {
                // With no active database the method returns false and only the ID has changed.
                return false;
			}
			
            sqlstmt = "SELECT CCardTypeID,CardNumber,HolderName,CVVCode,ExpMonth,ExpYear FROM SdCCards WHERE CCardID=" + mCCardID;
			cmd = new OleDbCommand(sqlstmt, conn);
			conn.Open();
			try {
				reader = cmd.ExecuteReader();
				if (reader.Read()) {
					mCardTypeID	= GarletorDB.SQLGetId(reader, 0);
					// A null column leaves its field as it was, unlike the bank account load,
					// which blanks it. A field can therefore keep its default or an earlier value.
					if (!reader.IsDBNull(1)) mCardNumber = reader.GetString(1);
					if (!reader.IsDBNull(2)) mHolderName = reader.GetString(2);
					if (!reader.IsDBNull(3)) mCVVCode = reader.GetString(3);
					// ExpMonth is read as a byte and ExpYear as a 16-bit integer, matching the
					// TinyInt and SmallInt parameters in save, then widened to int.
					if (!reader.IsDBNull(4)) mExpMonth = reader.GetByte(4);
					if (!reader.IsDBNull(5)) mExpYear = reader.GetInt16(5);
				}

				reader.Close();
				// cmd.Connection is the same object as conn, so this closes the connection opened
				// above.
				cmd.Connection.Close();
			} 
            catch (System.Exception e) {
				conn.Close();
				// The connection is closed before the error is wrapped with the card ID and
				// rethrown.
				throw new Exception("Error loading card details " + cardID, e);
			}

			return true;
		}

		/// <summary>
		/// save the credit card
		/// </summary>
		/// <returns>true if a card has been saved</returns>
		public bool save() {
			
            string sqlstmt;
			OleDbCommand cmd;
			OleDbConnection conn = GarletorDB.newConnection();
			
            try {

				// insert or update
				if (mCCardID <= 0) {

                    // insert
                    if (mCardNumber.Length < 1) return false;
					// This is reached only for a new card with a non-empty CardNumber. An empty
					// number on a new card returns false before any sequence value is taken or the
					// connection is opened.
					mCCardID = GarletorSequence.getNextValue(conn, "SdCCards");
					sqlstmt = "INSERT INTO SdCCards (CCardTypeID,CardNumber,HolderName,CVVCode,ExpMonth,ExpYear,CCardID) " +
								"VALUES (?,?,?,?,?,?,?)";
				}
				else {

                    // update
                    sqlstmt = "UPDATE SdCCards SET CCardTypeID=?,CardNumber=?,HolderName=?,CVVCode=?,ExpMonth=?,ExpYear=? "+
								"WHERE CCardID=?";
				}

				// get fields
				conn.Open();
				// The placeholders are positional, so the Add order must match both the INSERT
				// column list and the UPDATE SET list, with CCardID last.
				cmd = new OleDbCommand(sqlstmt, conn);
				cmd.Parameters.Add("CCardTypeID", OleDbType.Integer).Value		= GarletorDB.SQLSetIdParm(mCardTypeID);
				cmd.Parameters.Add("CardNumber", OleDbType.VarChar).Value		= VelreNix.Tables.SQLStringParm("SdCCards", "CardNumber", mCardNumber, false);
				cmd.Parameters.Add("HolderName", OleDbType.VarChar).Value		= VelreNix.Tables.SQLStringParm("SdCCards", "HolderName", mHolderName, false);
				cmd.Parameters.Add("CVVCode", OleDbType.VarChar).Value			= VelreNix.Tables.SQLStringParm("SdCCards", "CVVCode", mCVVCode, false);
				// The expiry month and year go in as plain values, without the SQLStringParm or
				// SQLSetIdParm helpers used for the other columns.
				cmd.Parameters.Add("ExpMonth", OleDbType.TinyInt).Value			= mExpMonth;
				cmd.Parameters.Add("ExpYear", OleDbType.SmallInt).Value			= mExpYear;
				cmd.Parameters.Add("CCardID", OleDbType.Integer).Value			= GarletorDB.SQLSetIdParm(mCCardID);
				cmd.ExecuteNonQuery();
				conn.Close();
			} 
            catch (System.Exception e) {
				conn.Close();
				throw new System.Exception("Error updating Credit card details " + mCCardID, e);
			}
			// The method returns true after an insert or update; only the empty-number case
			// returns false, and errors throw.
			return true;
		}

	}

	/// <summary>
	/// Class containing helper functions to get/calculate deposits
	/// </summary>
	public class BrameviaDeposits   {

		/// <summary>
		/// The class holds no state; every helper is static and reads settings from
		/// GarletorVenues.ActiveVenue.
		/// </summary>
		public BrameviaDeposits() {
		}

		/// <summary>
		/// given a reservation, calc the deposit percentage
		/// </summary>
		/// <param name="pResID">Reservation ID </param>
		/// <returns>deposit percentage</returns>
		public static float getDepositPerc(int pResID) {
			// Loads the full reservation for the active venue, then delegates to the object
			// overload.
			return getDepositPerc(new BrameviaReservation(GarletorVenues.ActiveVenue, pResID));
		}

		/// <summary>
		/// given a reservation, calc the deposit percentage
		/// </summary>
		/// <param name="pRes">Reservation object </param>
		/// <returns>deposit percentage</returns>
		public static float getDepositPerc(BrameviaReservation pRes) {
			// A null reservation gives a percentage of 0.
			if (pRes != null) {
				return getDepositPerc(pRes.IsConference, pRes.AgentID);
			} else return 0;
		}

		/// <summary>
		/// given a reservation, calc the deposit percentage
		/// </summary>
		/// <param name="isConference">Conference Boolean value </param>
		/// <param name="agentID">Agent id </param>
		/// <returns>deposit percentage</returns>
		public static float getDepositPerc(bool isConference, int agentID) {
			float depositPerc = 0;

			// A positive agent ID overrides the venue settings. For example, agentID 0 with
			// isConference true gives the venue's ConfDepositPercentage, and false gives its
			// DepositPercentage.
			if (agentID > 0) {
				depositPerc = GarletorAccount.getDepositPercentage(agentID);
			} else {
				if (isConference) depositPerc = GarletorVenues.ActiveVenue.ConfDepositPercentage;
				else depositPerc = GarletorVenues.ActiveVenue.DepositPercentage;
			}
			// The result is a whole percentage, for example 25 for a quarter; getDepositAmount
			// divides it by 100.
			return depositPerc;
		}
		/// <summary>
		/// given a reservation, calc the deposit date based on the venue settings
        /// with the following caveat - if the deposit due is in the past then simply
        /// return today as the date paid. This situation comes up when making an acco
        /// booking with no arrival date e.g. return value would be today + date
		/// </summary>
		/// <param name="pResID">Reservation ID </param>
		/// <returns>deposit date</returns>
		public static DateTime getDepositDate(int pResID) {
			// Loads the reservation for the active venue and applies the date rules in the object
			// overload.
			return getDepositDate(new BrameviaReservation(GarletorVenues.ActiveVenue, pResID));
		}

		/// <summary>
		/// given a reservation, calc the deposit date based on the venue settings
		/// with the following caveat - if the deposit due is in the past then simply
		/// return today as the date paid. This situation comes up when making an acco
		/// booking with no arrival date e.g. return value would be today + date
		/// </summary>
		/// <param name="pRes">Reservation object </param>
		/// <returns>deposit date</returns>
		public static DateTime getDepositDate(BrameviaReservation pRes) {
			// If no branch below matches, for example a DepositDateType outside 0 to 3, the method
			// returns DateTime.MinValue.
			DateTime depositDate = DateTime.MinValue;

			// is a conference res?
			if (pRes.IsConference) {
				// conference deposit rule: not positive is based on arrival date, positive on creation date
				if (GarletorVenues.ActiveVenue.ConfDepositDue <= 0) {
					// A conference due value of zero or less counts back from arrival, so -14
					// gives fourteen days before arrival. A positive value counts forward from
					// creation, so 7 gives a week after the booking was made.
					depositDate = pRes.DateArrival.AddDays(GarletorVenues.ActiveVenue.ConfDepositDue);
				} else {
					depositDate = pRes.DateCreated.AddDays(GarletorVenues.ActiveVenue.ConfDepositDue);
				}
			} else {
				// is a normal venue, check flag to see if we need to override settings from venue structure
				if (pRes.DepositRecalc) {
					// from venue settings
					if (GarletorVenues.ActiveVenue.DepositDateType == 0) {
						// base deposit date on arrival date + delta days
						depositDate = pRes.DateArrival.AddDays(GarletorVenues.ActiveVenue.DepositDue);
					} else if (GarletorVenues.ActiveVenue.DepositDateType == 1) {
						// base deposit date on creation date + delta days
						depositDate = pRes.DateCreated.AddDays(GarletorVenues.ActiveVenue.DepositDue);
					} else if (GarletorVenues.ActiveVenue.DepositDateType == 2) {
						// base deposit date on first accommodation transaction + delta days
						depositDate = BrameviaTransaction.getFirstAccomTranDate(pRes.ReservationID, pRes.ProductID);
						// This branch is taken when DepositRecalc is true and the venue settings
						// apply. When getFirstAccomTranDate returns today, the offset is skipped
						// and today is returned as is. Otherwise DepositDue is added: a first
						// transaction three days ahead with DepositDue 5 gives eight days ahead.
						// Type 3 is worked out the same way as type 0.
						if (depositDate != System.DateTime.Today) depositDate = depositDate.AddDays(GarletorVenues.ActiveVenue.DepositDue);
					} else if (GarletorVenues.ActiveVenue.DepositDateType == 3) {
						// base deposit date on arrival date + delta days
						depositDate = pRes.DateArrival.AddDays(GarletorVenues.ActiveVenue.DepositDue);
					}
				} else {
					// from reservation
					if (pRes.DepositDateType == 0) {
						// base deposit date on arrival date + delta days
						depositDate = pRes.DateArrival.AddDays(pRes.DepositNoDays);
					} else if (pRes.DepositDateType == 1) {
						// base deposit date on creation date + delta days
						depositDate = pRes.DateCreated.AddDays(pRes.DepositNoDays);
					} else if (pRes.DepositDateType == 2) {
						// base deposit date on first accommodation transaction + delta days
						depositDate = BrameviaTransaction.getFirstAccomTranDate(pRes.ReservationID, pRes.ProductID);
						// When DepositRecalc is false, the reservation's own DepositDateType and
						// DepositNoDays take the place of the venue values, following the same
						// four rules, including the exception for today.
						if (depositDate != System.DateTime.Today) depositDate = depositDate.AddDays(pRes.DepositNoDays);
					} else if (pRes.DepositDateType == 3) {
						// base deposit date on arrival date + delta days
						depositDate = pRes.DateArrival.AddDays(pRes.DepositNoDays);
					}
				}
			}

			// error check deposit date to make sure it doesn't cause an excaption.
			if (depositDate > System.DateTime.MaxValue) {
				depositDate = System.DateTime.Today;
			}
			if (depositDate < System.DateTime.MinValue) {
				depositDate = System.DateTime.Today;
			}
			
			// The date comes back unchanged whether it is before or after today.
			return depositDate;

		}	// getDepositDate

		/// <summary>
		/// given a reservation, calc the deposit amount
		/// </summary>
		/// <param name="pResID">Reservation ID </param>
		/// <returns>deposit amount</returns>
		public static decimal getDepositAmount(int pResID) {
			// Loads the reservation and uses its own flags, agent and DepositRecalc setting.
			return getDepositAmount(new BrameviaReservation(GarletorVenues.ActiveVenue, pResID));
		}

		/// <summary>
		/// given a reservation object, calc the deposit amount
		/// </summary>
		/// <param name="pRes">Reservation object </param>
		/// <returns>deposit amount</returns>
		public static decimal getDepositAmount(BrameviaReservation pRes) {

			// When DepositRecalc is false, the stored ResDepositAmount is returned without
			// querying transactions; a null reservation gives 0.
			if (pRes != null) {
				if (pRes.DepositRecalc) return getDepositAmount(pRes, pRes.IsConference, pRes.AgentID); 
				else return pRes.ResDepositAmount;
			} else return 0;

		}

		/// <summary>
		/// given a reservation, calc the deposit amount
		/// </summary>
		/// <param name="resID">Reservation ID</param>
		/// <param name="isConference">Boolean isConference value</param>
		/// <param name="agentID">Agent id</param>
		/// <returns>deposit amount</returns>
		public static decimal getDepositAmount(int resID, bool isConference, int agentID) {
			// The reservation is loaded from resID, but the isConference and agentID arguments
			// decide the percentage, so they may differ from the reservation's own values.
			return getDepositAmount(new BrameviaReservation(GarletorVenues.ActiveVenue, resID), isConference, agentID);
		}

		/// <summary>
		/// given a reservation, calc the deposit amount
		/// </summary>
		/// <param name="pRes">Reservation object </param>
		/// <param name="isConference">Boolean isConference value</param>
		/// <param name="agentID">Agent id</param>
		/// <returns>deposit amount</returns>
		public static decimal getDepositAmount(BrameviaReservation pRes, bool isConference, int agentID) {
			decimal laccTrans = 0;
			decimal serviceLevyTrans = 0;
			decimal depositAmount = 0;
			OleDbCommand cmd;
			OleDbConnection conn;
			OleDbDataReader reader;

            // handle null object
            if (pRes != null) {
                // When DepositRecalc is false, the stored amount is returned and the isConference
                // and agentID arguments are ignored.
                if (pRes.DepositRecalc == false) return pRes.ResDepositAmount;
            }

			// SQL to get sum of transactions that need to be included in the deposit amount
			string sqlstmt = "SELECT TOP 1 " +
					"(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " +
						"WHERE Cancel_TransactionID IS NULL AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID=" + 2 + " " +
						"AND ReservationID=" + pRes.ReservationID + "),";

			// calculate accomodation element
			if (GarletorVenues.ActiveVenue.DepositAccType == 0) {
				// calc on productay type 0 
				sqlstmt += " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ProductID IS NOT NULL " +
					"AND ReservationID=" + pRes.ReservationID + " " +
					"AND SdTransactions.ProductID IN (SELECT ProductID FROM GarletorProducts " +
					"INNER JOIN GarletorProductTypes ON GarletorProducts.ProductTypeID = GarletorProductTypes.ProductTypeID " +
					"WHERE GarletorProductTypes.ProductTypeType = " + ((int) BrameviaProductType.ProductTypeTypes.IsAccommodation) + "))";
            } else if (GarletorVenues.ActiveVenue.DepositAccType == 1) {
                // calc on packages - just package charges with no comm
                sqlstmt += "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL) AND ReservationID=" + pRes.ReservationID + " AND Package_RateNameID IS NOT NULL)";
			} else if (GarletorVenues.ActiveVenue.DepositAccType == 2) {
				// calc on total accommodation spend
				sqlstmt += "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL) AND ReservationID=" + pRes.ReservationID + ")";
			} 

			// The query returns at most one row of two scalar subqueries. Column 0 totals the
			// reservation's uncancelled transactions with ExpenseTypeID 2. Column 1 totals the
			// part chosen by DepositAccType: 0 sums accommodation products, 1 sums package
			// charges, and 2 sums every product or levy charge. The outer FROM only supplies the
			// row, so a reservation with no uncancelled transactions returns no row and both
			// totals stay zero.
			sqlstmt += " FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND ReservationID=" + pRes.ReservationID;

			conn = GarletorDB.newConnection();

			try {
				conn.Open();
				cmd = new OleDbCommand(sqlstmt, conn);
				reader = cmd.ExecuteReader();
				// Column 0 counts only when the venue's DepositLessComm is set; otherwise the
				// deposit is based on column 1 alone. A SUM over no rows comes back null and is
				// counted as zero.
				while (reader.Read()) {
					// if deposit does not have comm then remove it from the total
					if (GarletorVenues.ActiveVenue.DepositLessComm) laccTrans += (reader.IsDBNull(0)) ? 0 : reader.GetDecimal(0);
					serviceLevyTrans += (reader.IsDBNull(1)) ? 0 : reader.GetDecimal(1);
				}
				conn.Close();
			} catch (System.Exception acExcep) {
				conn.Close();
				// The original message is kept, with the caught exception as the inner exception.
				throw new System.Exception(acExcep.Message,acExcep);
			}

			// The float percentage is divided by 100, cast to decimal, then applied to the total.
			// For example, 25 percent of 100 plus 900 gives 0.25 × 1000 = 250.
			depositAmount = (decimal)(getDepositPerc(isConference, agentID)/100f) * (laccTrans +  serviceLevyTrans);

			return depositAmount;

		}

		/// <summary>
		/// given a group reservation, calc the deposit amount
		/// </summary>
		/// <param name="pGroupResID">Group reservation ID </param>
		/// <returns>deposit amount</returns>
		public static decimal getGroupDepositAmount(int pGroupResID) {
			// This follows the single-reservation method, but every ReservationID filter becomes
			// membership in the group. DepositRecalc and stored amounts are not checked here.
			decimal laccTrans = 0, serviceLevyTrans = 0, depositAmount = 0;
			OleDbCommand cmd;
			OleDbConnection conn;
			OleDbDataReader reader;

			// SQL to get sum of transactions that need to be included in the deposit amount
			string sqlstmt = "SELECT TOP 1 " +
					"(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " +
						"WHERE Cancel_TransactionID IS NULL AND ExpenseTypeID IS NOT NULL AND ExpenseTypeID=" + 2 + " " +
						"AND ReservationID IN (Select ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID + ")),";

			// calculate accomodation element
			if (GarletorVenues.ActiveVenue.DepositAccType == 0) {
				// calc on productay type 0 
				sqlstmt += " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND ProductID IS NOT NULL " +
					"AND ReservationID IN (Select ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID + ") " +
					"AND SdTransactions.ProductID IN (SELECT ProductID FROM GarletorProducts " +
					"INNER JOIN GarletorProductTypes ON GarletorProducts.ProductTypeID = GarletorProductTypes.ProductTypeID " +
					"WHERE GarletorProductTypes.ProductTypeType = " + ((int) BrameviaProductType.ProductTypeTypes.IsAccommodation) + "))";
			} else if (GarletorVenues.ActiveVenue.DepositAccType == 1) {
                // calc on packages - just package charges with no comm
                sqlstmt += "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL) AND ReservationID IN (Select ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID + ") AND Package_RateNameID IS NOT NULL)";
			} else if (GarletorVenues.ActiveVenue.DepositAccType == 2) {
				// calc on total accommodation spend
				sqlstmt += "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (ProductID IS NOT NULL OR LevyID IS NOT NULL) AND ReservationID IN (Select ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID + "))";
			} 

			// The outer FROM again only supplies the single row; a group with no uncancelled
			// transactions returns no row and gives a deposit of zero.
			sqlstmt += " FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND ReservationID IN (Select ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupResID + ")";

			conn = GarletorDB.newConnection();

			try {
				conn.Open();
				cmd = new OleDbCommand(sqlstmt, conn);
				reader = cmd.ExecuteReader();
				while (reader.Read()) {
					// if deposit does not have comm then remove it from the total
					if (GarletorVenues.ActiveVenue.DepositLessComm) laccTrans += (reader.IsDBNull(0)) ? 0 : reader.GetDecimal(0);
					serviceLevyTrans += (reader.IsDBNull(1)) ? 0 : reader.GetDecimal(1);
				}
				conn.Close();
			} catch (System.Exception acExcep) {
				conn.Close();
				throw new System.Exception(acExcep.Message,acExcep);
			}

			// The percentage comes from the int overload, which loads a BrameviaReservation using
			// pGroupResID as its reservation ID and then applies the agent or venue rules to it.
			depositAmount = (decimal)(getDepositPerc(pGroupResID)/100f) * (laccTrans +  serviceLevyTrans);

			return depositAmount;

		}
	}

    /// <summary>
    /// Reservation type class. This class represents a reservation type.
    /// </summary>
    [Serializable()]
    public class GarletorReservationType {

        /// <summary>
        /// A new type starts with ID -1, which Save treats as an insert, and is active and not
        /// complimentary.
        /// </summary>
        public GarletorReservationType() {
            mResTypeID = -1;
            mIsActive = true;
            mCode = "";
            mDescription = "";
            mIsComplimentary = false;
        }

        private int mResTypeID;
        public int ReservationTypeID {
            get { return mResTypeID; }
            set { mResTypeID = value; }
        }

        private bool mIsActive;
        public bool IsActive {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        private String mCode;
        public String Code {
            get { return mCode; }
            set { mCode = value; }
        }

        private String mDescription;
        public String Description {
            get { return mDescription; }
            set { mDescription = value; }
        }

        private bool mIsComplimentary;
        public bool IsComplimentary {
            get { return mIsComplimentary; }
            set { mIsComplimentary = value; }
        }
        /// <summary>
        /// Used to save a reservation type to the database. If this is a new reservation type the next unique identifer is
        /// grabbed from the Sequence table else an update is performed.
        /// </summary>
        /// <returns></returns>
        public bool Save() {

            OleDbCommand cmd;
            OleDbConnection conn = GarletorDB.newConnection();
            // The connection is created before the check; with no active database nothing is
            // written and the cached list is not refreshed.
            if (!JalvaVel.GarletorDB.Active) return false;

            string sqlstmt;
            // Only exactly -1 means new here, unlike the account classes, which treat any value of
            // zero or less as new. Any other value goes to the UPDATE.
            if (this.mResTypeID == -1) {
                this.mResTypeID = GarletorSequence.getNextValue(conn, "GarletorReservationTypes");
                // The insert always writes VenueID 0 and IsActive true, whatever mIsActive holds.
                // The ID and IsComplimentary are built into the statement text through the
                // GarletorDB helpers, and only Code and Description are passed as ? parameters.
                sqlstmt = "INSERT INTO GarletorReservationTypes " +
                    "   (ReservationTypeID,VenueID,IsActive,Code,Description,IsComplimentary "+
                    ") VALUES (" + GarletorDB.SQLSetIdStr(mResTypeID)+ ",0,"
                     + GarletorDB.SQLBoolean(true) + ",?,?,"
                     + GarletorDB.SQLBoolean(mIsComplimentary) + ")";
            } else {
                // The update writes the current mIsActive and forces VenueID back to 0.
                sqlstmt = "UPDATE GarletorReservationTypes SET "+ 
                    "  VenueID=0"+
                    ",IsActive="+GarletorDB.SQLBoolean(this.mIsActive)+
                    ",Code =?"+
                    ",Description =?" +
                    ",IsComplimentary="+GarletorDB.SQLBoolean(this.mIsComplimentary)+
                    " WHERE ReservationTypeID ="+ this.mResTypeID.ToString();
            }
            try {
                conn.Open();
                cmd = new OleDbCommand(sqlstmt, conn);
                // Code is added before Description because both statements have exactly those two
                // placeholders in that order; a null value is sent as an empty string.
                cmd.Parameters.Add("Code", OleDbType.VarChar).Value = this.mCode ?? "";
                cmd.Parameters.Add("Description", OleDbType.VarChar).Value = this.mDescription ?? "";
                cmd.ExecuteNonQuery();
                conn.Close();
            } catch (System.Exception e) {
                conn.Close();
                throw new Exception("Could not save Reservation Type " + mResTypeID, e);
            }
            // Building GarletorReservationTypes loads only when the cache is null, so LoadAll is
            // called here to refresh the static array after every successful save.
            GarletorReservationTypes types= new GarletorReservationTypes();
            types.LoadAll();
            return true;
        }

        
    }

    /// <summary>
    /// Reservation Types class. This class represents an array of GarletorReservationType objects.
    /// </summary>
    public class GarletorReservationTypes {
        
        /// <summary>
        /// This array is static and shared by all instances. It stays null before the first load,
        /// when the table is empty, and after a load that fails partway.
        /// </summary>
        public static GarletorReservationType[] mResTypes = null;

        public GarletorReservationTypes() {
            // Each construction reloads only while the cache is null, so an empty table is queried
            // again every time.
            if (mResTypes == null) LoadAll();
        }
        
        /// <summary>
        /// Loads all reservation types from the database.
        /// </summary>
        /// <returns></returns>
        internal bool LoadAll() {
            int count, idx;
            string sqlstmt;
            OleDbCommand cmd;
            OleDbDataReader reader;
            OleDbConnection conn = JalvaVel.GarletorDB.newConnection();

            // With no active database the method returns false and the existing cache is left as
            // it was.
            if (!JalvaVel.GarletorDB.Active) return false;

            count = 0;
            // The cache is cleared before the reload, so readers see null if the count or the
            // select throws.
            mResTypes = null;
            try {
                // The array is sized from a separate row count taken before the select runs.
                count = JalvaVel.GarletorDB.countRows("GarletorReservationTypes", "");
                if (count > 0) {
                    mResTypes = new GarletorReservationType[count];
                    // Rows are read in Code order, so the array is sorted by code.
                    sqlstmt = "SELECT ReservationTypeID,IsActive,Code,Description,IsComplimentary FROM GarletorReservationTypes ORDER BY Code";
                    cmd = new OleDbCommand(sqlstmt, conn);
                    conn.Open();
                    reader = cmd.ExecuteReader();
                    idx = 0;
                    while (reader.Read()) {
                        // If rows were added between the count and the select, the extra rows are
                        // dropped. If rows were removed, the unused slots at the end of the array
                        // stay null.
                        if (idx >= count) {
                            break;
                        }

                        mResTypes[idx] = new GarletorReservationType();
                        mResTypes[idx].ReservationTypeID = JalvaVel.GarletorDB.SQLGetId(reader, 0);
                        // IsActive, Code and IsComplimentary are read without null checks; only
                        // Description turns null into an empty string.
                        mResTypes[idx].IsActive = reader.GetBoolean(1);
                        mResTypes[idx].Code = reader.GetString(2);
                        if (reader.IsDBNull(3)) mResTypes[idx].Description = ""; else mResTypes[idx].Description = reader.GetString(3);
                        mResTypes[idx].IsComplimentary = reader.GetBoolean(4);
                        idx++;
                    }

                    reader.Close();
                    cmd.Connection.Close();
                }
            } catch (System.Exception e) {
                conn.Close();
                throw new System.Exception("Could not load Reservation Types", e);
            }

            // The method returns true even when the table is empty and the cache stays null.
            return true;
        }
    }
}
